/*
 * Runs a Windows plugin installer from the command line or a window. Main parses one of five
 * option types and routes to one of four actions: listing departments and roles, registration and
 * install, uninstall and update, or the options window. Registration posts the license and user
 * details to a web API and stores the returned id in a per-user registry key, and update later
 * sends that id back for validation. Install picks the newest zip blob in a storage container and
 * compares its name with the last part of the installed DLL's file version; on a mismatch it
 * downloads, clears old bundles, extracts, copies this executable beside the plugin and writes the
 * Windows uninstall entry. Uninstall reverses these steps, and the install and update branches set
 * the plugin path in Globals before Install reads it.
 */
using CommandLine;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using V1Installer.Models;
using V1Installer.Models.ApiModels;

namespace V1Installer
{
    /// <summary>
    /// Must be static and non-generic because TryGetCreateSubKey is declared as an extension method
    /// with this.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Detaches the process from its console, so the window opened by the run branch shows
        /// without a console attached.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool FreeConsole();
        /// <summary>
        /// Key name under the per-user Uninstall registry path; install writes that subkey and
        /// uninstall deletes it, so both rely on this one value.
        /// </summary>
        private static Guid UninstallGuid = new Guid("ab56d941-1d2d-4bf2-b7d3-13e20033f976");

        /// <summary>
        /// Windows Forms needs a single-threaded apartment, both for the run window and for the
        /// error dialogs.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Exceptions from every branch except run land here, including those rethrown by CLI
            // registration and those wrapped in AggregateException by .Result and .Wait(); the
            // handler prints them and exits with code 1.
            try
            {
                // The parser matches the arguments to one of the five option types and calls only
                // that type's WithParsed callback; unknown or malformed arguments go to
                // WithNotParsed.
                Parser.Default.ParseArguments<ListOptions, InstallOptions, UninstallOptions, UpdateOptions, RunOptions>(args)
                .WithParsed<ListOptions>(options =>
                {
                    DisplayDepartmentsAndRoles();
                })
                .WithParsed<InstallOptions>(options =>
                {
                    // Trimmed and upper-cased, so " y " also selects all users; any other text
                    // passes false to Globals, which picks the plugin path from that flag.
                    Globals.SetInstallPluginPath(options.AllUsers.Trim().ToUpper() == "Y");
                    // A blank license stops here, before any network call or registry write.
                    if (string.IsNullOrWhiteSpace(options.License))
                    {
                        WriteConsoleError();
                        return;
                    }

                    // Passing cli true makes rejections print the server message and makes
                    // exceptions rethrow to the outer catch instead of opening a dialog; the trial
                    // fields are not used on the command line.
                    if (ValidateInstallWithLicenseKeyDepartmentAndRole(options.License, options.Department, options.Role, options.Email, null, null, null, null, true).Result)
                    {
                        // With Y the registration id is stored but nothing is downloaded or
                        // extracted.
                        if (options.PersistRegisterOnly.Trim().ToUpper() == "Y")
                        {
                            Write("Registered");
                        }
                        else
                        {
                            Install(Globals.BlobUrl, s => Write(s)).Wait();
                        }
                    }
                    else
                    {
                        // After a rejection, the valid department and role names are listed so the
                        // user can retry with correct values.
                        DisplayDepartmentsAndRoles();
                        WriteConsoleError();
                    }
                })
                .WithParsed<UninstallOptions>(options =>
                {
                    // Must be set before Uninstall runs, because Uninstall reads this flag to
                    // decide whether to delete this executable.
                    if (options.DeleteAfterUninstall.Trim().ToUpper() == "Y")
                    {
                        Globals.DeleteAfterUninstall = true;
                    }
                    Uninstall().Wait();
                    Write("Uninstall Complete");
                })
                .WithParsed<UpdateOptions>(options =>
                {
                    Globals.SetUpdatePluginPath();
                    // Uses the id stored by an earlier registration; GetKey gives null when none
                    // exists, and the server decides. The call must succeed and its result must be
                    // true before Install runs.
                    var isRegistered = ValidateCurrentRegistrationId(GetKey()).Result;
                    if (isRegistered.Success && isRegistered.Result)
                    {
                        Install(Globals.BlobUrl, s => Write(s)).Wait();
                    }
                    else
                    {
                        // The server message may be null, so an empty string is printed in its
                        // place.
                        Write(isRegistered.Message ?? "");
                        Write(Environment.NewLine + "Could not validate current installation. Please install before updating.");
                        WriteConsoleError();
                    }
                })
                .WithParsed<RunOptions>(options =>
                {
                    try
                    {
                        // Set before the window opens, so an uninstall started from the window
                        // also deletes this executable.
                        if (options.DeleteAfterUninstall.Trim().ToUpper() == "Y")
                        {
                            Globals.DeleteAfterUninstall = true;
                        }
                        // The console is released first, so only the window remains for the user.
                        FreeConsole();
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        // Must run before Application.Run, because it assigns MainForm.Instance.
                        CreateMainWindow();

                        Application.Run(MainForm.Instance);
                    }
                    catch (Exception e)
                    {
                        // Any exception while building or running the window is shown in a dialog,
                        // and the process ends with code 1.
                        HandleRevitIsOpenUiException(e);
                    }
                })
                .WithNotParsed(errors =>
                {
                    WriteConsoleError();
                });
            }
            catch (Exception e)
            {
                HandleRevitIsOpenCliException(e);
            }
        }

        /// <summary>
        /// The window that run shows: MainForm hosting the options page.
        /// </summary>
        public static void CreateMainWindow()
        {
            // The panel is handed to ProgramOptions before it is docked and added to the form, and
            // the form's size comes from ProgramOptions.FormSize.
            var content = new Panel();

            var programOptions = new ProgramOptions(content);
            MainForm.Instance = new MainForm();
            MainForm.Instance.ShowWindow(programOptions, programOptions.FormSize);

            content.Dock = DockStyle.Fill;
            MainForm.Instance.Controls.Add(content);
        }

        /// <summary>
        /// Prints the fixed error message followed by the exception text, then exits with code 1,
        /// so no code after a call to it runs.
        /// </summary>
        public static void HandleRevitIsOpenCliException(Exception e)
        {
            Write(Environment.NewLine + Environment.NewLine + ApiUrls.RevitIsOpenErrorMessage + Environment.NewLine + Environment.NewLine + e.Message);
            Environment.Exit(1);
        }

        /// <summary>
        /// Dialog version of the console handler above; it also exits with code 1 once the dialog
        /// closes.
        /// </summary>
        public static void HandleRevitIsOpenUiException(Exception e)
        {
            CustomMessageBox.Show(ApiUrls.RevitIsOpenErrorMessage + Environment.NewLine + Environment.NewLine + e.Message,
            "Error");
            Environment.Exit(1);
        }

        /// <summary>
        /// Prints the generic failure message used by every command-line error path.
        /// </summary>
        public static void WriteConsoleError()
        {
            Write(ApiUrls.SomethingWentWrongMessageCLI);
        }

        /// <summary>
        /// Shows the server message, or the generic message when none is given, in a link label;
        /// LinkArea makes only the 11 characters from index 154 clickable, and clicking them opens
        /// the support form.
        /// </summary>
        public static void ShowUIError(string message = null)
        {
            LinkLabel mylink = new LinkLabel() { AutoSize = true };
            mylink.LinkClicked += new LinkLabelLinkClickedEventHandler(UILinkClicked);
            mylink.Text = message ?? ApiUrls.SomethingWentWrongMessage;
            mylink.LinkArea = new LinkArea(154, 11);
            mylink.Padding = new Padding(20);
            mylink.Font = new System.Drawing.Font("Calibri", 11);
            CustomMessageBox.Show(mylink, "Error");
        }
        /// <summary>
        /// Opens the support form address through the shell, so the default browser handles it.
        /// </summary>
        private static void UILinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(ApiUrls.SupportFormUrl);
        }

        /// <summary>
        /// Reads the registration id first, because the registry key holding it is deleted at the
        /// end. Files are removed first, then the uninstall entry and compatibility flag, then the
        /// optional self-deletion is scheduled. Returns true only when an id was stored, which is
        /// also the only case in which the key is deleted.
        /// </summary>
        public static async Task<bool> Uninstall()
        {
            var registrationId = GetKey();
            await DeleteBundlePaths();
            UpdateUninstaller(Globals.UninstallerPathAllUsers, null, true, Globals.IsAllUsers);

            if (Globals.DeleteAfterUninstall)
            {
                DeleteThisExe();
            }

            if (registrationId != null)
            {
                Registry.CurrentUser.DeleteSubKeyTree(ApiUrls.SubKey);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears both the current-user and the all-users locations, whatever mode was installed.
        /// Installer executables are removed before their bundle folders. Only the last two
        /// single-file deletes ignore errors; a failing folder delete goes up to the caller.
        /// </summary>
        public static async Task DeleteBundlePaths()
        {
            await TryDeleteInstallerExe(Globals.BundlePathCurrentUser);
            await TryDeleteInstallerExe(Globals.BundlePathAllUsers);
            await DeleteDirectory(Globals.BundlePathCurrentUser);
            await DeleteDirectory(Globals.BundlePathAllUsers);
            try
            {
                File.Delete(Globals.PluginPathCurrentUser + "\\" + Path.GetFileName(Globals.AssemblyPath));
            }
            catch
            {
            }

            try
            {
                File.Delete(Globals.UninstallerPathAllUsers);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Looks in the bundle's parent folder for files matching the installer name pattern. The
        /// running executable is skipped, compared by full path ignoring case, so it never tries to
        /// delete itself. The matches are deleted in parallel, and every error is ignored,
        /// including a missing parent folder.
        /// </summary>
        public static async Task TryDeleteInstallerExe(string bundlePath)
        {
            await Task.Run(async () =>
            {
                try
                {
                    await Task.WhenAll(Directory.GetParent(bundlePath).GetFiles("TORNEREX*Installer*.exe").Where(file => !string.Equals(file.FullName, Application.ExecutablePath, StringComparison.OrdinalIgnoreCase)).Select(file => DeleteFile(file.FullName)));
                }
                catch { }
            });
        }

        /// <summary>
        /// Deletes the folder recursively on a worker thread; a missing folder does nothing, but a
        /// locked file makes it throw to the caller.
        /// </summary>
        public static async Task DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                await Task.Run(() =>
                {
                    Directory.Delete(path, true);
                });
            }
        }
        /// <summary>
        /// A missing file does nothing; other failures throw to the caller.
        /// </summary>
        public static async Task DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                await Task.Run(() =>
                {
                    File.Delete(path);
                });
            }
        }

        /// <summary>
        /// The current-user DLL is checked first. Null from both paths means nothing is installed,
        /// which makes Install download.
        /// </summary>
        public static string GetInstallationVersion()
        {
            return GetInstallationVersion(Globals.TestDllPathCurrentUser) ?? GetInstallationVersion(Globals.TestDllPathAllUsers);
        }
        public static string GetInstallationVersion(string path)
        {
            try
            {
                var fullVersion = FileVersionInfo.GetVersionInfo(path).FileVersion;
                var split = fullVersion.Split('.');
                return split[split.Length - 1];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the subkey when absent, overwrites the value, and returns the value it was
        /// given.
        /// </summary>
        public static string SetKey(string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ApiUrls.SubKey))
            {
                key.SetValue(ApiUrls.KeyName, value);
            }
            return value;
        }

        /// <summary>
        /// Returns null when either the subkey or the value is missing.
        /// </summary>
        public static string GetKey()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(ApiUrls.SubKey))
            {
                var value = key?.GetValue(ApiUrls.KeyName);
                return value != null ? value.ToString() : null;
            }
        }

        /// <summary>
        /// Returns true only when the server accepts the registration, after storing the returned
        /// id. On the command line, rejections print and exceptions rethrow; in the window,
        /// rejections show ShowUIError, exceptions show a message box, and the method returns
        /// false.
        /// </summary>
        public static async Task<bool> ValidateInstallWithLicenseKeyDepartmentAndRole(string enteredLicenseKey, string enteredDepartment, string enteredRole, string enteredEmail, string enteredTrialName, string enteredTrialCompany, string enteredTrialAddress, string enteredTrialAgreementUrl, bool cli = false)
        {
            try
            {
                var registration = await ApiPostRegister(enteredLicenseKey, enteredDepartment, enteredRole, enteredEmail, enteredTrialName, enteredTrialCompany, enteredTrialAddress, enteredTrialAgreementUrl);
                if (registration.Success)
                {
                    SetKey(registration.Result.Id);
                    return true;
                }
                else
                {
                    if (cli) { Write(registration.Message); }
                    else { ShowUIError(registration.Message); }
                    return false;
                }
            }
            catch (Exception e)
            {
                if (cli) { throw e; }
                else
                {
                    MessageBox.Show("An error occurred: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return false;
        }

        /// <summary>
        /// Posts the id as JSON and deserializes the body whatever the HTTP status is; a null id is
        /// sent as JSON null.
        /// </summary>
        public static async Task<ApiResponse<bool>> ValidateCurrentRegistrationId(string regId)
        {
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(new { regId }), Encoding.UTF8, "application/json");
            var response = await ApiUrls.ApiClient.PostAsync(ApiUrls.ValidateRegistrationApi, httpContent);
            return JsonConvert.DeserializeObject<ApiResponse<bool>>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// The anonymous object's property names become the JSON field names, so renaming a
        /// parameter changes the request. The machine name carries a MAC address suffix.
        /// </summary>
        public static async Task<RegistrationResponse> ApiPostRegister(string enteredLicenseKey, string enteredDepartment, string enteredRole, string enteredEmail, string enteredTrialName, string enteredTrialCompany, string enteredTrialAddress, string enteredTrialAgreementUrl)
        {
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(new { enteredLicenseKey, enteredDepartment, enteredRole, enteredEmail, Environment.UserName, MachineName = Environment.MachineName + "-" + GetMacAddress(), enteredTrialName, enteredTrialAddress, enteredTrialCompany, enteredTrialAgreementUrl }), Encoding.UTF8, "application/json");
            var response = await ApiUrls.ApiClient.PostAsync(ApiUrls.RegistrationApi, httpContent);
            return JsonConvert.DeserializeObject<RegistrationResponse>(await response.Content.ReadAsStringAsync());
        }
        /// <summary>
        /// Takes the first interface that is up and is not loopback, in the order the OS lists
        /// them. It returns hex digits with no separators, or UnknownMAC when no interface
        /// qualifies.
        /// </summary>
        static string GetMacAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up &&
                              nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .FirstOrDefault()?.GetPhysicalAddress().ToString() ?? "UnknownMAC";
        }

        /// <summary>
        /// The container URI must allow listing blobs. The version is the blob name without .zip,
        /// so "57.zip" gives "57", and nothing is downloaded when this equals
        /// GetInstallationVersion. The title and status updates report each step.
        /// </summary>
        public static async Task Install(Uri installerUri, Action<string> statusUpdate)
        {
            var blobContainerClient = new Azure.Storage.Blobs.BlobContainerClient(installerUri);
            // First throws when the container holds no blob whose name contains .zip; the newest
            // blob by creation time wins.
            var installerBlob = blobContainerClient.GetBlobs().Where(b => b.Name.Contains(".zip")).OrderByDescending(b => b.Properties.CreatedOn).First();
            var latestVersionNumber = installerBlob.Name.Replace(".zip", "");
            if (MainForm.Instance != null)
            {
                MainForm.Instance.SetTitle("Version " + latestVersionNumber);
            }
            statusUpdate("Version " + latestVersionNumber + " Found");
            var versionNumber = GetInstallationVersion();
            if (versionNumber == null || versionNumber != latestVersionNumber)
            {
                //download installer 
                statusUpdate("Version " + latestVersionNumber + " Downloading");
                var blobClient = blobContainerClient.GetBlobClient(installerBlob.Name);
                // GetTempFileName creates an empty file, which the download then overwrites.
                var dl = Path.GetTempFileName();
                var blockBlob = new Azure.Storage.Blobs.Specialized.BlockBlobClient(blobClient.Uri);

                // The ticker reports elapsed seconds until the download ends; WhenAny returns on
                // completion or failure, the ticker is then cancelled, and awaiting the download
                // rethrows any error.
                var cts = new CancellationTokenSource();
                var download = blockBlob.DownloadToAsync(dl);
                await Task.WhenAny(
                PrintTime(DateTime.Now, cts.Token, "Version " + latestVersionNumber + " Downloading - ", statusUpdate),
                download);
                cts.Cancel();
                await download;

                // The installed version is read from the bundle, so it is removed only to be replaced.
                await DeleteBundlePaths();

                //extract to v1 plugin folder
                statusUpdate("Version " + latestVersionNumber + " Installing");
                // Extracts with overwrite, so files from an older version are replaced in place.
                await Task.Run(() =>
                {
                    using (ZipArchive archive = ZipFile.OpenRead(dl))
                    {
                        ExtractToDirectory(archive, Globals.PluginPath, true);
                    }
                });

                // Removes the temporary zip and a bundle folder the plugin no longer uses.
                await DeleteFile(dl);
                await DeleteDirectory(Globals.UnusedBundlePath);

                // This executable is copied into the plugin folder, and that copy becomes the
                // uninstaller.
                var uninstallerExePath = Globals.PluginPath + "\\" + Path.GetFileName(Globals.AssemblyPath);

                //copy program exe to registration path and set registry values
                statusUpdate("Creating Uninstaller");
                // The copy overwrites an earlier uninstaller; the registry entry then points at it
                // and records the new version.
                await Task.Run(() =>
                {
                    File.Copy(Globals.AssemblyPath, uninstallerExePath, true);
                    UpdateUninstaller(uninstallerExePath, latestVersionNumber, false, Globals.IsAllUsers);
                });
            }

            statusUpdate("Version " + latestVersionNumber + " Installed");
        }

        /// <summary>
        /// Polls the clock on a worker thread and reports once for each whole second that passes,
        /// for example the prefix followed by 3s. It stops only when the token is cancelled.
        /// </summary>
        private static Task PrintTime(DateTime start, CancellationToken ct, string prefix, Action<string> statusUpdate)
        {
            return Task.Run(() =>
            {
                var elapsed = DateTime.Now - start;

                while (true)
                {

                    if (ct.IsCancellationRequested) break;
                    if ((int)elapsed.TotalSeconds != (int)(DateTime.Now - start).TotalSeconds)
                        statusUpdate($"{prefix}{(int)(elapsed = DateTime.Now - start).TotalSeconds}s");
                }
            });
        }

        /// <summary>
        /// Without overwrite, the library method is used, and it fails on files that already exist.
        /// With overwrite, each entry is resolved to a full path first and extracted only if that
        /// path stays under the destination.
        /// </summary>
        private static void ExtractToDirectory(ZipArchive archive, string destinationDirPath, bool overwrite)
        {
            if (!overwrite)
            {
                archive.ExtractToDirectory(destinationDirPath);
                return;
            }

            string destinationRoot = Path.GetFullPath(string.IsNullOrEmpty(destinationDirPath) ? "." : destinationDirPath);
            // The trailing separator stops a sibling folder from passing the prefix test: root
            // C:\P gives prefix C:\P\, so C:\P2\a.dll fails it.
            string destinationPrefix = destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? destinationRoot
                : destinationRoot + Path.DirectorySeparatorChar;

            foreach (ZipArchiveEntry file in archive.Entries)
            {
                string completeFileName = Path.GetFullPath(Path.Combine(destinationRoot, file.FullName));
                // An entry such as ..\x.dll under C:\P resolves to C:\x.dll and throws
                // IOException. The second test lets an entry that resolves to the root itself
                // through.
                if (!completeFileName.StartsWith(destinationPrefix, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(completeFileName.TrimEnd(Path.DirectorySeparatorChar), destinationRoot.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException("Extracting the entry '" + file.FullName + "' would place it outside the destination directory.");
                }
                // Directory entries have an empty Name, so only their folder is created.
                if (string.IsNullOrEmpty(file.Name))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));
                    continue;
                }

                // Parent folders are created first, because ExtractToFile does not create them.
                Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));
                file.ExtractToFile(completeFileName, true);
            }
        }

        /// <summary>
        /// Fetches both lists from the API and prints them comma-separated.
        /// </summary>
        private static void DisplayDepartmentsAndRoles()
        {
            var departments = ApiLoader.LoadData(ApiUrls.DepartmentsApi);
            var roles = ApiLoader.LoadData(ApiUrls.RolesApi);
            Write("Available Departments: " + string.Join(", ", departments));
            Write("Available Roles: " + string.Join(", ", roles));
        }

        /// <summary>
        /// Each message is preceded by a blank line.
        /// </summary>
        private static void Write(string text)
        {
            Console.WriteLine(Environment.NewLine + text);
        }

        /// <summary>
        /// A running executable cannot delete its own file, so a temporary batch file retries del
        /// until the file is gone and then deletes itself. It runs hidden and keeps running after
        /// this process exits.
        /// </summary>
        private static void DeleteThisExe()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cmd");
            var pathtodelete = Application.ExecutablePath;

            StreamWriter cmdDeleteMyself = new StreamWriter(file);

            cmdDeleteMyself.WriteLine(":Repeat");
            cmdDeleteMyself.WriteLine("del \"" + pathtodelete + "\"");
            cmdDeleteMyself.WriteLine("if exist \"" + pathtodelete + "\" goto Repeat");
            cmdDeleteMyself.WriteLine("del \"" + file + "\"");
            cmdDeleteMyself.Close();

            Process.Start(new ProcessStartInfo()
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = file,
                WindowStyle = ProcessWindowStyle.Hidden
            });
        }

        /// <summary>
        /// With remove set, it deletes the uninstall subkey and the compatibility value for the
        /// given path, whatever runAsAdmin says. Otherwise it writes the entry with the given
        /// version, and adds the run-as-admin flag only when runAsAdmin is true.
        /// </summary>
        private static void UpdateUninstaller(string uninstallerExePath, string version, bool remove, bool runAsAdmin)
        {
            using (var rk = TryGetCreateSubKey(Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
            {
                try
                {
                    // The B format puts braces around the GUID.
                    var regGuid = UninstallGuid.ToString("B");
                    if (remove)
                    {
                        // With false, a missing subkey is not an error.
                        rk.DeleteSubKey(regGuid, false);
                    }
                    else
                    {
                        RegistryKey subkey = null;
                        try
                        {
                            // An existing entry is reused, so a reinstall overwrites its values
                            // instead of adding a second entry.
                            subkey = rk.OpenSubKey(regGuid, true) ?? rk.CreateSubKey(regGuid);

                            if (subkey == null)
                            {
                                throw new Exception(string.Format("Unable to create uninstaller '{0}\\{1}'", subkey, regGuid));
                            }
                            var assembly = Assembly.GetExecutingAssembly();
                            var assemblyVersion = assembly.GetName().Version;

                            subkey.SetValue("DisplayName", "TORNEREX Collection for Autodesk Revit");
                            subkey.SetValue("ApplicationVersion", assemblyVersion.ToString());
                            subkey.SetValue("Publisher", assembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company);
                            subkey.SetValue("DisplayIcon", uninstallerExePath);
                            subkey.SetValue("DisplayVersion", version);
                            subkey.SetValue("URLInfoAbout", "https://www.vendor.example/software-solutions/");
                            subkey.SetValue("Contact", "support@vendor.example");
                            // Written as an eight-digit year-month-day string.
                            subkey.SetValue("InstallDate", DateTime.Now.ToString("yyyyMMdd"));
                            // Windows runs these commands from its installed-apps list; they
                            // relaunch the copied executable with the run or uninstall verb.
                            subkey.SetValue("ModifyPath", "\"" + uninstallerExePath + "\" run -d Y");
                            subkey.SetValue("UninstallString", "\"" + uninstallerExePath + "\" uninstall -d Y");
                        }
                        finally
                        {
                            if (subkey != null) { subkey.Close(); }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Wraps every failure in one exception with a fixed message and keeps the
                    // cause as the inner exception.
                    throw new Exception("An error occurred writing uninstall information to the registry.  The service is fully installed but can only be uninstalled manually through the command line.", ex);
                }
            }

            // Run as admin:  place the EXE path in 'AppCompatFlags\Layers' and set the 'RUNASADMIN' flag. Removing takes it out again.
            using (var ak = TryGetCreateSubKey(Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers"))
            {
                try
                {
                    if (remove)
                    {
                        // With false, a value that is already missing is ignored.
                        ak.DeleteValue(uninstallerExePath, false);
                    }
                    else if (runAsAdmin)
                    {
                        ak.SetValue(uninstallerExePath, "^ RUNASADMIN");
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("An error occurred writing uninstall information to the registry. The uninstaller cannot be set to run as admin.", ex);
                }
            }
        }

        /// <summary>
        /// Opens the key writable and creates it when it is absent. Every failure, including the
        /// not-created case, is wrapped with the key path. Callers dispose the returned key with
        /// using.
        /// </summary>
        private static RegistryKey TryGetCreateSubKey(this RegistryKey parent, string subkeyPath)
        {
            try
            {
                var key = parent.OpenSubKey(subkeyPath, true);
                if (key == null)
                {
                    key = parent.CreateSubKey(subkeyPath, true);

                    if (key == null)
                    {
                        throw new Exception("'" + subkeyPath + "' registry key not found and could not be created.");
                    }
                }

                return key;
            }
            catch (Exception e)
            {
                throw new Exception("Error obtaining '" + subkeyPath + "' registry key.", e);
            }
        }
    }
}
