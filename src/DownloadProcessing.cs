using System;
using System.Windows.Forms;

namespace V1Installer
{
    public partial class DownloadProcessing : Form
    {
        public DownloadProcessing(bool isUpdate)
        {
            InitializeComponent();

        }

        private void DownloadProcessing_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Invoke runs the update on the UI thread and waits for it, so a background download can
        /// call this. The form's handle must already exist.
        /// </summary>
        public void UpdateLabelStatus(string status)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                lblStatus.Text = status;
            }));
        }
    }
}
