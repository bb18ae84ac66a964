/*
 * An xUnit collection fixture. Its constructor picks a free API port, exports the API base and a
 * temp config folder for in-process code, and starts the node API server and Azurite from the
 * repository root. It waits until both ports accept connections, and Dispose kills both processes.
 * Run launches the built exe under Mono with its own environment, and NewFolder gives each caller
 * an empty temp folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace V1Installer.Tests
{
    /// <summary>
    /// Starts the installer API stand-in and Azurite from stubs/ once for all tests, which share
    /// one collection so that they run one at a time.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        /// <summary>
        /// This is fixed, not picked at random, because InstallTests builds container URIs from it.
        /// </summary>
        public const int BlobPort = 10000;

        public static readonly string Root = FindRoot();

        public readonly string ApiBase;

        private readonly Process api;

        private readonly Process azurite;

        public StandIns()
        {
            // Binding port 0 makes the OS choose a free port. The listener is stopped at once so
            // the node server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var apiPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ApiBase = "http://127.0.0.1:" + apiPort;
            // Setting these in this process means in-process Program calls reach the same API and
            // write under a temp folder instead of the real config home.
            Environment.SetEnvironmentVariable("V1INSTALLER_API_BASE", ApiBase);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());

            // The script path is relative and resolves against Root, the working directory that
            // Start sets.
            api = Start("node", "stubs/api.js " + apiPort);
            // Azurite keeps blobs in memory, listens only on loopback at BlobPort and writes no
            // logs.
            azurite = Start(Path.Combine(Root, "stubs", "node_modules", ".bin", "azurite-blob"), "--inMemoryPersistence --blobHost 127.0.0.1 --blobPort " + BlobPort + " --disableTelemetry --silent");
            WaitForPort(apiPort);
            WaitForPort(BlobPort);
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Runs the built exe as a user would, with its own HOME for files and registry.
        /// </summary>
        public (int ExitCode, string Output) Run(string home, string apiBase, string args)
        {
            // The installer exe is the assembly that holds Globals. args is appended unquoted, so
            // it splits into separate arguments at spaces.
            var info = new ProcessStartInfo("mono", "\"" + typeof(Globals).Assembly.Location + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // MONO_IOMAP=all makes Mono accept backslash separators and ignore case in paths,
            // which the installer's "\\"-joined paths need.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["HOME"] = home;
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            // A null apiBase means the API server this fixture started.
            info.EnvironmentVariables["V1INSTALLER_API_BASE"] = apiBase ?? ApiBase;
            using (var process = Process.Start(info))
            {
                // stderr is drained asynchronously while stdout is read, so neither pipe can fill
                // and block the child.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output + error.Result);
            }
        }

        public void Dispose()
        {
            api.Kill();
            azurite.Kill();
        }

        private static Process Start(string fileName, string args)
        {
            return Process.Start(new ProcessStartInfo(fileName, args) { UseShellExecute = false, WorkingDirectory = Root });
        }

        private static void WaitForPort(int port)
        {
            // The loop tries up to 101 times, 200 ms apart, for about 20 seconds. After the last
            // try the filter is false and the SocketException fails fixture construction.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException) when (tries < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        private static string FindRoot()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // The loop walks up from the test binaries to the first ancestor with a stubs folder.
            // If none exists, Parent eventually returns null and the loop throws.
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }
    }

    /// <summary>
    /// Every class marked [Collection("StandIns")] shares one StandIns instance, and xUnit runs
    /// those classes one after another instead of in parallel.
    /// </summary>
    [CollectionDefinition("StandIns")]
    public class StandInsCollection : ICollectionFixture<StandIns>
    {
    }
}
