using System;
using System.Windows.Forms;

namespace V1Installer
{
    /// <summary>
    /// A modal dialog showing a text, or any control such as a LinkLabel, above an OK button.
    /// </summary>
    public class CustomMessageBox : Form
    {
        private CustomMessageBox(Control content, string caption)
        {
            Text = caption;

            FormBorderStyle = FormBorderStyle.FixedDialog;

            StartPosition = FormStartPosition.CenterScreen;

            MinimizeBox = false;

            MaximizeBox = false;

            var btnOk = MyButton.Set("OK");

            btnOk.DialogResult = DialogResult.OK;

            AcceptButton = btnOk;

            content.Size = content.PreferredSize;

            btnOk.Top = content.Bottom + 10;

            ClientSize = new System.Drawing.Size(Math.Max(content.Width, 200), btnOk.Bottom + 15);

            DesignHelper.CenterControl(this, btnOk);

            Controls.Add(content);

            Controls.Add(btnOk);
        }

        public static void Show(string text, string caption)
        {
            var label = MyLabel.Set(text);

            label.Padding = new Padding(20);

            Show(label, caption);
        }

        public static void Show(Control content, string caption)
        {
            using (var messageBox = new CustomMessageBox(content, caption))
            {
                messageBox.ShowDialog();
            }
        }
    }
}
