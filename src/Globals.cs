using System;
using System.IO;
using System.Reflection;

namespace V1Installer
{
    /// <summary>
    /// Install locations and the choices made for this run. PluginPath and IsAllUsers follow the
    /// last SetInstallPluginPath or SetUpdatePluginPath.
    /// </summary>
    public static class Globals
    {
        public static readonly Uri BlobUrl = new Uri("https://installer-storage.example/versions");

        public static bool IsAllUsers { get; private set; }

        public static string PluginPath { get; private set; }

        public static bool DeleteAfterUninstall { get; set; }

        public static string AssemblyPath => Assembly.GetExecutingAssembly().Location;

        /// <summary>
        /// Revit's add-in folders. They are read anew each time, from the application data of the
        /// user running the program.
        /// </summary>
        public static string PluginPathCurrentUser => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", "ApplicationPlugins");

        public static string PluginPathAllUsers => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "ApplicationPlugins");

        public static string BundlePathCurrentUser => Path.Combine(PluginPathCurrentUser, BundleName);

        public static string BundlePathAllUsers => Path.Combine(PluginPathAllUsers, BundleName);

        /// <summary>
        /// Where an install for all users copies this program as its uninstaller.
        /// </summary>
        public static string UninstallerPathAllUsers => PluginPathAllUsers + "\\" + Path.GetFileName(AssemblyPath);

        /// <summary>
        /// The bundle folder of the scope that this run does not install to.
        /// </summary>
        public static string UnusedBundlePath => IsAllUsers ? BundlePathCurrentUser : BundlePathAllUsers;

        /// <summary>
        /// The last part of this DLL's file version is the installed version number.
        /// </summary>
        public static string TestDllPathCurrentUser => Path.Combine(BundlePathCurrentUser, TestDllName);

        public static string TestDllPathAllUsers => Path.Combine(BundlePathAllUsers, TestDllName);

        private const string BundleName = "TORNEREX.bundle";

        private static readonly string TestDllName = Path.Combine("Contents", "TORNEREX.dll");

        public static void SetInstallPluginPath(bool allUsers)
        {
            IsAllUsers = allUsers;
            PluginPath = allUsers ? PluginPathAllUsers : PluginPathCurrentUser;
        }

        /// <summary>
        /// Updates where the installation is: for all users only when there is none for the current
        /// user.
        /// </summary>
        public static void SetUpdatePluginPath()
        {
            SetInstallPluginPath(!Directory.Exists(BundlePathCurrentUser) && Directory.Exists(BundlePathAllUsers));
        }
    }
}
