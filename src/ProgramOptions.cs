/*
 * Builds the main window's first page: a logo, a prompt and four buttons stacked in the container
 * panel. Each click moves to the next page through MainForm.Instance.ShowWindow. The install
 * buttons set the install scope in Globals before the registration page is built, so later steps
 * use that scope. Failures while building the registration page or uninstalling are passed to
 * Program.HandleRevitIsOpenUiException instead of escaping the click handler.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace V1Installer
{
    /// <summary>
    /// The window's first page: what the command line's install, update and uninstall verbs do.
    /// </summary>
    public class ProgramOptions : BaseWindow
    {
        public Size FormSize = new Size(300, 300);

        public ProgramOptions(Panel containerPanel) : base(containerPanel)
        {
            // The logo is read from a Resources folder next to the running assembly, not from
            // embedded resources, so that file must sit beside the exe.
            var logo = MyImage.Set(Path.Combine(Path.GetDirectoryName(Globals.AssemblyPath), "Resources", "TORNEREXLogo.png"), 120, 47);

            var btnInstall = MyButton.Set("Install for Me", 200);

            var btnInstallAllUsers = MyButton.Set("Install for All Users", 200);

            var btnUpdate = MyButton.Set("Update", 200);

            var btnUninstall = MyButton.Set("Uninstall", 200);

            // false selects the current user's plugin folder and true selects the all-users
            // folder, through Globals.SetInstallPluginPath.
            btnInstall.Click += (sender, e) => ShowRegistration(false);

            btnInstallAllUsers.Click += (sender, e) => ShowRegistration(true);

            btnUpdate.Click += BtnUpdate_Click;

            btnUninstall.Click += BtnUninstall_Click;

            AddStacked(logo, MyLabel.Set("What would you like to do?"), btnInstall, btnInstallAllUsers, btnUpdate, btnUninstall);
        }

        private void ShowRegistration(bool allUsers)
        {
            try
            {
                Globals.SetInstallPluginPath(allUsers);
                // The Registration constructor loads departments and roles from the API, so a
                // failure there lands in the catch and the page is not shown.
                var registration = new Registration(containerPanel);
                MainForm.Instance.ShowWindow(registration, registration.FormSize);
            }
            catch (Exception ex)
            {
                Program.HandleRevitIsOpenUiException(ex);
            }
        }

        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            // This is the same page the registration page opens, but built with true where
            // registration passes false.
            var downloadProcessing = new DownloadProcessing(true);
            MainForm.Instance.ShowWindow(downloadProcessing, downloadProcessing.FormSize);
        }

        /// <summary>
        /// The handler is async void, so the try/catch is the only place an exception from
        /// Uninstall can be handled; the confirmation page appears only when Uninstall returns
        /// without throwing.
        /// </summary>
        private async void BtnUninstall_Click(object sender, EventArgs e)
        {
            try
            {
                await Program.Uninstall();
                var confirmation = new PostInstallConfirmation("Uninstall Completed!");
                MainForm.Instance.ShowWindow(confirmation, confirmation.FormSize);
            }
            catch (Exception ex)
            {
                Program.HandleRevitIsOpenUiException(ex);
            }
        }
    }
}
