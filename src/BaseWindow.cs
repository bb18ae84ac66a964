using System.Windows.Forms;

namespace V1Installer
{
    public class BaseWindow : Form
    {
        protected Panel containerPanel;

        /// <summary>
        /// Pages share the host's panel.
        /// </summary>
        public BaseWindow(Panel containerPanel)
        {
            this.containerPanel = containerPanel;
        }

        public virtual void ShowWindow(Form parentForm)
        {
            this.TopLevel = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Dock = DockStyle.Fill;

            // TopLevel must be false before a Form can be added as a child control. Clear leaves
            // only this page in the parent.
            parentForm.Controls.Clear();
            parentForm.Controls.Add(this);
            this.Show();
        }
    }
}
