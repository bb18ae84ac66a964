/*
 * Calls Program.Install and Program.Uninstall in-process against Azurite blob containers. Each
 * test first builds a new container of "<version>.zip" blobs and then sets the install scope
 * through Globals.SetInstallPluginPath. Files land under the XDG_CONFIG_HOME that StandIns'
 * constructor points at a new temp folder. The checks cover which version is chosen, re-install
 * skipping, the registry entries, path escape from a zip entry, a failed download, and the
 * all-users run-as-admin flag.
 */
using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace V1Installer.Tests
{
    /// <summary>
    /// Program.Install and Program.Uninstall against Azurite, as they run once the license check
    /// has passed.
    /// </summary>
    [Collection("StandIns")]
    public class InstallTests
    {
        /// <summary>
        /// This key holds per-executable compatibility flags as values named by the executable's
        /// full path.
        /// </summary>
        private const string LayersKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers";

        /// <summary>
        /// Install writes DisplayVersion and UninstallString under this fixed GUID, and Uninstall
        /// must delete the whole key.
        /// </summary>
        private const string UninstallEntry = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{ab56d941-1d2d-4bf2-b7d3-13e20033f976}";

        [Fact]
        public async Task Install_TakesTheNewestVersion_SkipsItOnceInstalled_AndUninstallRemovesIt()
        {
            // This test assembly has file version 1.0.0.10: it stands for version 10's DLL.
            var dll = File.ReadAllBytes(typeof(InstallTests).Assembly.Location);
            // Versions "7" then "10" are uploaded in that order. As strings "10" sorts before "7",
            // so choosing 10 shows the newest is not found by a plain text sort.
            var containerUri = await CreateContainer(new Dictionary<string, byte[]> { { "TORNEREX.bundle/Contents/TORNEREX.dll", dll } }, "7", "10");
            Globals.SetInstallPluginPath(false);
            // A stored registration id lets the test confirm that Uninstall clears it, since
            // GetKey must be null at the end.
            Program.SetKey("registration-id");

            var status = new List<string>();
            await Program.Install(containerUri, status.Add);

            // Lines containing " - " are dropped so only the stage messages are compared, in
            // order.
            Assert.Equal(new[] { "Version 10 Found", "Version 10 Downloading", "Version 10 Installing", "Creating Uninstaller", "Version 10 Installed" }, status.FindAll(s => !s.Contains(" - ")));
            Assert.Equal("10", Program.GetInstallationVersion());
            Assert.True(File.Exists(Path.Combine(Globals.PluginPathCurrentUser, "V1Installer.exe")));
            using (var entry = Registry.CurrentUser.OpenSubKey(UninstallEntry))
            {
                Assert.Equal("10", entry.GetValue("DisplayVersion"));
                // The registered uninstall command runs the copied exe with uninstall -d Y, so an
                // uninstall from the system also deletes the program copy.
                Assert.EndsWith("V1Installer.exe\" uninstall -d Y", (string)entry.GetValue("UninstallString"));
            }

            status.Clear();
            await Program.Install(containerUri, status.Add);

            // The installed version already equals the newest, so the second run goes from Found
            // straight to Installed with no download.
            Assert.Equal(new[] { "Version 10 Found", "Version 10 Installed" }, status);

            Assert.True(await Program.Uninstall());

            Assert.False(Directory.Exists(Globals.BundlePathCurrentUser));
            Assert.False(File.Exists(Path.Combine(Globals.PluginPathCurrentUser, "V1Installer.exe")));
            Assert.Null(Registry.CurrentUser.OpenSubKey(UninstallEntry));
            Assert.Null(Program.GetKey());
        }

        [Fact]
        public async Task Install_RefusesAnEntryOutsideThePluginFolder()
        {
            // The entry "../outside.txt" would resolve one folder above the plugin folder. Install
            // must throw IOException and leave no file there.
            var containerUri = await CreateContainer(new Dictionary<string, byte[]> { { "../outside.txt", new byte[1] } }, "1");
            Globals.SetInstallPluginPath(false);

            await Assert.ThrowsAsync<IOException>(() => Program.Install(containerUri, s => { }));

            Assert.False(File.Exists(Path.Combine(Globals.PluginPathCurrentUser, "..", "outside.txt")));
        }

        [Fact]
        public async Task Install_KeepsTheInstalledBundle_WhenTheDownloadFails()
        {
            var containerUri = await CreateContainer(new Dictionary<string, byte[]> { { "TORNEREX.bundle/Contents/TORNEREX.dll", new byte[1] } }, "2");
            // The URI path is "/devstoreaccount1/<name>", so Segments is "/", "devstoreaccount1/",
            // "<name>", and index 2 is the container name.
            var blob = new BlobClient("UseDevelopmentStorage=true", containerUri.Segments[2], "2.zip");
            Globals.SetInstallPluginPath(false);
            Directory.CreateDirectory(Path.GetDirectoryName(Globals.TestDllPathCurrentUser));
            // A one-byte DLL marks an existing installation that a failed update must keep.
            File.WriteAllBytes(Globals.TestDllPathCurrentUser, new byte[1]);

            // The version is removed from storage as its download starts.
            await Assert.ThrowsAsync<RequestFailedException>(() => Program.Install(containerUri, s => { if (s == "Version 2 Downloading") blob.Delete(); }));

            // The old DLL survives, so the installed bundle is not removed before the new version
            // has been downloaded.
            Assert.True(File.Exists(Globals.TestDllPathCurrentUser));
            // This deletes the bundle so the other tests start with no current-user installation.
            Directory.Delete(Globals.BundlePathCurrentUser, true);
        }

        [Fact]
        public async Task Uninstall_ForAllUsers_RemovesTheRunAsAdminFlag()
        {
            var dll = File.ReadAllBytes(typeof(InstallTests).Assembly.Location);
            var containerUri = await CreateContainer(new Dictionary<string, byte[]> { { "TORNEREX.bundle/Contents/TORNEREX.dll", dll } }, "10");
            Globals.SetInstallPluginPath(true);
            await Program.Install(containerUri, s => { });
            // The value name is built with a backslash, the same way
            // Globals.UninstallerPathAllUsers builds it, so it matches the name Install wrote.
            var uninstaller = Globals.PluginPathAllUsers + "\\V1Installer.exe";
            using (var layers = Registry.CurrentUser.OpenSubKey(LayersKey))
            {
                Assert.Equal("^ RUNASADMIN", layers.GetValue(uninstaller));
            }

            await Program.Uninstall();

            Assert.False(Directory.Exists(Globals.BundlePathAllUsers));
            using (var layers = Registry.CurrentUser.OpenSubKey(LayersKey))
            {
                Assert.Null(layers.GetValue(uninstaller));
                // GetValue(null) reads the key's unnamed default value, which must also be absent
                // after the uninstall.
                Assert.Null(layers.GetValue(null));
            }
        }

        /// <summary>
        /// A public container holding the same zip as each version, uploaded in the order given.
        /// </summary>
        private static async Task<Uri> CreateContainer(Dictionary<string, byte[]> entries, params string[] versions)
        {
            var zip = new MemoryStream();
            // leaveOpen is true, so disposing the archive writes the zip's central directory but
            // keeps the MemoryStream usable for ToArray below.
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                foreach (var entry in entries)
                {
                    using (var stream = archive.CreateEntry(entry.Key).Open())
                    {
                        stream.Write(entry.Value, 0, entry.Value.Length);
                    }
                }
            }

            // A random container name keeps tests apart, because the in-memory Azurite keeps every
            // test's blobs for the whole run.
            var container = new BlobServiceClient("UseDevelopmentStorage=true").GetBlobContainerClient(Guid.NewGuid().ToString("N"));
            // BlobContainer access lets anonymous clients list and read blobs, so the installer
            // needs no credentials.
            await container.CreateAsync(PublicAccessType.BlobContainer);
            foreach (var version in versions)
            {
                // Creation times are kept to the second.
                Thread.Sleep(1100);
                await container.UploadBlobAsync(version + ".zip", new BinaryData(zip.ToArray()));
            }
            // This builds the path-style Azurite address: the account name is the first path
            // segment and the port is the fixed BlobPort.
            return new Uri("http://127.0.0.1:" + StandIns.BlobPort + "/devstoreaccount1/" + container.Name);
        }
    }
}
