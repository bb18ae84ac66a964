/*
 * Provides factory methods that build labels, buttons and picture boxes with default colors and
 * sizes, and a helper that centers controls horizontally in a form's client area. The Set methods
 * return plain WinForms controls ready to be added to a form. CenterControl needs the form's final
 * width, which is why BaseWindow calls it on Load.
 */
using System.Drawing;

namespace V1Installer
{
    using System.Windows.Forms;

    public class MyLabel : Label
    {
        public static Label Set(string Text = "", Font Font = null, Color ForeColor = default, Color BackColor = default)
        {
            // An unset color is Color.Empty, which these checks replace with black text on the
            // system control background. The label sizes itself to its text.
            return new Label
            {
                Text = Text,

                Font = Font,

                ForeColor = ForeColor == default ? Color.Black : ForeColor,

                BackColor = BackColor == default ? SystemColors.Control : BackColor,

                AutoSize = true
            };
        }
    }

    public class MyButton : Button
    {
        public static Button Set(string Text = "", int Width = 102, int Height = 30, Font Font = null, Color ForeColor = default, Color BackColor = default)
        {
            var btn = new Button
            {
                Text = Text,

                Font = Font,

                Width = Width,

                Height = Height
            };

            btn.ForeColor = ForeColor == default ? Color.Black : ForeColor;

            btn.BackColor = BackColor == default ? SystemColors.Control : BackColor;

            // Visual styles stay on only for the default background, because otherwise they would
            // draw over a custom BackColor.
            btn.UseVisualStyleBackColor = btn.BackColor == SystemColors.Control;

            return btn;
        }
    }

    public class MyImage : PictureBox
    {
        public static PictureBox Set(string ImagePath = null, int Width = 60, int Height = 60)
        {
            var picturebox = new PictureBox();

            if (ImagePath != null)
            {
                picturebox.BackgroundImageLayout = ImageLayout.Zoom;

                picturebox.Location = new Point(9, 9);

                picturebox.Margin = new Padding(3, 3, 2, 3);

                picturebox.Size = new Size(Width, Height);

                picturebox.TabStop = false;

                picturebox.Visible = true;

                picturebox.BackgroundImage = System.Drawing.Image.FromFile(ImagePath);
            }

            else
            {
                // Without a path, the box is a visible 0 x 0 control, so it takes no room in a
                // layout.
                picturebox.Visible = true;

                picturebox.Size = new Size(0, 0);
            }

            return picturebox;
        }
    }

    public static class DesignHelper
    {
        public static void CenterControl(Form form, Control control)
        {
            // Uses integer division: a 102-wide control in a 300-wide client area gets (300 - 102)
            // / 2 = 99. A control wider than the form gets a negative Left.
            var leftPadding = (form.ClientSize.Width - control.Width) / 2;

            control.Left = leftPadding;
        }

        public static void CenterControl(Form form, Control[] controls)
        {
            foreach(var control in controls)
            {
                CenterControl(form,control);
            }
        }
    }
}
