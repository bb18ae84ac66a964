/*
 * Shows the final completion message and closes the installer when its button is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace V1Installer
{
    public partial class PostInstallConfirmation : Form
    {
        public string _confirmationMessage;

        public PostInstallConfirmation(string confirmationMessage)
        {
            this._confirmationMessage = confirmationMessage;

            InitializeComponent();
        }

        private void PostInstallConfirmation_Load(object sender, EventArgs e)
        {
            // Applied on Load, after InitializeComponent has set the designer text, so the message
            // from the constructor replaces it.
            lblDownloadCompleted.Text = this._confirmationMessage;

            DesignHelper.CenterControl(this, new Control[] { this.TORNEREXLogo, this.lblDownloadCompleted, this.btnClose });
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closes the whole shell window, not just this page.
            MainForm.Instance.Close();
        }

        public Size FormSize = new Size(300, 220);
    }
}
