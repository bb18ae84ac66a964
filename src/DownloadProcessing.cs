/*
 * Shows progress while the plugin installs. On load it runs the install, reports status through
 * the label, then switches to the confirmation page. For an update it first sets the update path
 * and checks the stored registration. Any exception from these steps is passed to
 * Program.HandleRevitIsOpenUiException.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace V1Installer
{
    public partial class DownloadProcessing : Form
    {
        private readonly bool isUpdate;

        public Size FormSize = new Size(312, 210);

        public DownloadProcessing(bool isUpdate)
        {
            InitializeComponent();

            this.isUpdate = isUpdate;
        }

        /// <summary>
        /// An update first checks the stored registration, as the update verb does; a refusal goes
        /// back to the previous page.
        /// </summary>
        private async void DownloadProcessing_Load(object sender, EventArgs e)
        {
            try
            {
                if (isUpdate)
                {
                    Globals.SetUpdatePluginPath();
                    var isRegistered = await Program.ValidateCurrentRegistrationId(Program.GetKey());
                    // The registration counts as valid only when both Success and Result are true,
                    // so a failed call and a false answer are both refused.
                    if (!(isRegistered.Success && isRegistered.Result))
                    {
                        Program.ShowUIError(isRegistered.Message);
                        MainForm.Instance.BackWindow();
                        return;
                    }
                }

                await Program.Install(Globals.BlobUrl, UpdateLabelStatus);

                var confirmation = new PostInstallConfirmation(isUpdate ? "Update Completed!" : "Install Completed!");
                MainForm.Instance.ShowWindow(confirmation, confirmation.FormSize);
            }
            catch (Exception ex)
            {
                Program.HandleRevitIsOpenUiException(ex);
            }
        }

        public void UpdateLabelStatus(string status)
        {
            // Invoke runs the update on the thread that owns the label, so the callback can be
            // raised from any thread. It waits until the text is set.
            this.Invoke((MethodInvoker)(() =>
            {
                lblStatus.Text = status;
            }));
        }
    }
}
