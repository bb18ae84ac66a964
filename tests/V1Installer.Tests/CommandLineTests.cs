/*
 * Runs the built executable under Mono through StandIns.Run, each test with a fresh home folder,
 * and checks the exit code and the combined stdout and stderr text. The two constants are the
 * exact lines the list verb prints for the departments and roles that stubs/api.js serves. The
 * tests cover listing, a refused license, a missing license or bad arguments, an update with no
 * registration, and an uninstall that cannot delete every file.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace V1Installer.Tests
{
    /// <summary>
    /// The verbs, run as the built exe against the stand-ins.
    /// </summary>
    [Collection("StandIns")]
    public class CommandLineTests
    {
        /// <summary>
        /// The names, their order and the separators must match the served data exactly, because
        /// Assert.Contains compares the whole line.
        /// </summary>
        private const string Departments = "Available Departments: Architecture, Structural Engineering, MEP Engineering, Construction";

        private const string Roles = "Available Roles: Designer, Engineer, BIM Manager, Project Manager";

        private readonly StandIns standIns;

        public CommandLineTests(StandIns standIns)
        {
            this.standIns = standIns;
        }

        [Fact]
        public void List_PrintsTheServedDepartmentsAndRoles()
        {
            var (exitCode, output) = standIns.Run(StandIns.NewFolder(), null, "list");

            Assert.Equal(0, exitCode);
            Assert.Contains(Departments, output);
            Assert.Contains(Roles, output);
        }

        [Fact]
        public void List_WithTheApiDown_ExitsWithTheError()
        {
            // The API base points at port 1 on the loopback address, where the test expects
            // nothing to answer; the program must exit with 1 and print RevitIsOpenErrorMessage
            // instead of the lists.
            var (exitCode, output) = standIns.Run(StandIns.NewFolder(), "http://127.0.0.1:1", "list");

            Assert.Equal(1, exitCode);
            Assert.Contains(ApiUrls.RevitIsOpenErrorMessage, output);
            Assert.DoesNotContain("Available Departments", output);
        }

        [Fact]
        public void Install_RefusedLicense_ShowsTheReasonTheListsAndSupport()
        {
            // The API server in stubs refuses this key. The output must give the reason, repeat
            // both lists so the user can pick valid values, and show the support text, but never
            // report an install.
            var (_, output) = standIns.Run(StandIns.NewFolder(), null, "install -l KEY-1 -d Construction -r Engineer -e user@example.com -a Y");

            Assert.Contains("The license key could not be verified", output);
            Assert.Contains(Departments, output);
            Assert.Contains(Roles, output);
            Assert.Contains("Need help?", output);
            Assert.DoesNotContain("Installed", output);
        }

        /// <summary>
        /// A missing license key and an unknown option both end with the support text alone and no
        /// lists.
        /// </summary>
        [Theory]
        [InlineData("install -d Construction -r Engineer")]
        [InlineData("install --bogus")]
        public void Install_WithoutLicenseOrWithBadArguments_ShowsSupportOnly(string args)
        {
            var (_, output) = standIns.Run(StandIns.NewFolder(), null, args);

            Assert.Contains("Need help?", output);
            Assert.DoesNotContain("Available Departments", output);
        }

        [Fact]
        public void Update_WithoutAValidRegistration_IsRefused()
        {
            // A fresh home holds no stored registration, so the update is refused with both the
            // API's reason and the program's own message.
            var (_, output) = standIns.Run(StandIns.NewFolder(), null, "update");

            Assert.Contains("The registration could not be verified", output);
            Assert.Contains("Could not validate current installation. Please install before updating.", output);
        }

        [Fact]
        public void Uninstall_DeletesTheBundle_AndPassesAnInstallerThatCannotBeDeleted()
        {
            var home = StandIns.NewFolder();
            // Under Mono, ApplicationData resolves to XDG_CONFIG_HOME, which Run sets to
            // home/.config, so this is the current user's plugin folder.
            var plugins = Path.Combine(home, ".config", "Autodesk", "ApplicationPlugins");
            Directory.CreateDirectory(Path.Combine(plugins, "TORNEREX.bundle", "Contents"));
            File.WriteAllText(Path.Combine(plugins, "TORNEREX Revit Installer.exe"), "");
            var locked = Path.Combine(plugins, "TORNEREX Old Installer.exe");
            File.WriteAllText(locked, "");
            // chattr +i marks the file immutable, so the uninstall's delete of it fails; setting
            // the flag needs root or CAP_LINUX_IMMUTABLE.
            Process.Start("chattr", "+i \"" + locked + "\"").WaitForExit();
            try
            {
                var (exitCode, output) = standIns.Run(home, null, "uninstall");

                Assert.Equal(0, exitCode);
                Assert.Contains("Uninstall Complete", output);
                // Only the locked file is left: the bundle and the other installer are gone, and
                // the failed delete still lets the uninstall exit with 0.
                Assert.Equal(new[] { locked }, Directory.GetFileSystemEntries(plugins));
            }
            finally
            {
                // The flag is cleared in finally so the file can be removed later even when an
                // assertion fails.
                Process.Start("chattr", "-i \"" + locked + "\"").WaitForExit();
            }
        }
    }
}
