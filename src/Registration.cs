/*
 * Builds the registration page. Its constructor fills the department and role lists from the API
 * synchronously, so building the page waits on the network and can throw. Register checks that a
 * license key was typed, then hands all four fields to
 * Program.ValidateInstallWithLicenseKeyDepartmentAndRole with cli set to false. Only a true result
 * moves on to the download page. Back returns to the previous page through
 * MainForm.Instance.BackWindow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace V1Installer
{
    /// <summary>
    /// The window's registration page: the install verb's license, department, role and email.
    /// Departments and roles come from the installer API when the page is made.
    /// </summary>
    public class Registration : BaseWindow
    {
        public Size FormSize = new Size(300, 360);

        private readonly TextBox txtLicense = new TextBox { Width = 200 };

        /// <summary>
        /// DropDownList prevents typing, so Text is either empty when nothing is picked or one of
        /// the items loaded from the API.
        /// </summary>
        private readonly ComboBox cmbDepartment = new ComboBox { Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };

        private readonly ComboBox cmbRole = new ComboBox { Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };

        private readonly TextBox txtEmail = new TextBox { Width = 200 };

        public Registration(Panel containerPanel) : base(containerPanel)
        {
            cmbDepartment.Items.AddRange(ApiLoader.LoadData(ApiUrls.DepartmentsApi).ToArray());

            cmbRole.Items.AddRange(ApiLoader.LoadData(ApiUrls.RolesApi).ToArray());

            var btnRegister = MyButton.Set("Register");

            var btnBack = MyButton.Set("Back");

            btnRegister.Click += BtnRegister_Click;

            btnBack.Click += (sender, e) => MainForm.Instance.BackWindow();

            // Enter presses Register and Escape presses Back, through the standard Form accept and
            // cancel buttons.
            AcceptButton = btnRegister;

            CancelButton = btnBack;

            AddStacked(MyLabel.Set("License Key"), txtLicense, MyLabel.Set("Department"), cmbDepartment, MyLabel.Set("Role"), cmbRole, MyLabel.Set("Email"), txtEmail, btnRegister, btnBack);
        }

        /// <summary>
        /// Without a license key nothing is sent, as on the command line.
        /// </summary>
        private async void BtnRegister_Click(object sender, EventArgs e)
        {
            // A whitespace-only key counts as missing, so " " is rejected here and never sent.
            if (string.IsNullOrWhiteSpace(txtLicense.Text))
            {
                Program.ShowUIError();
                return;
            }

            // Department and role are passed as their text, which is empty when no item was
            // picked.
            if (await Program.ValidateInstallWithLicenseKeyDepartmentAndRole(txtLicense.Text, cmbDepartment.Text, cmbRole.Text, txtEmail.Text, null, null, null, null, cli: false))
            {
                var downloadProcessing = new DownloadProcessing(false);
                MainForm.Instance.ShowWindow(downloadProcessing, downloadProcessing.FormSize);
            }
        }
    }
}
