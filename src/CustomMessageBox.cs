using System;
using System.Drawing;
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

            // The content's padding becomes the space around it: Mono draws no text in a LinkLabel
            // that has padding of its own.
            var margin = content.Padding;

            content.Padding = Padding.Empty;

            content.Size = content.PreferredSize;

            content.Location = new Point(margin.Left, margin.Top);

            btnOk.Top = content.Bottom + margin.Bottom;

            ClientSize = new Size(Math.Max(content.Right + margin.Right, 200), btnOk.Bottom + 15);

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
