/*
 * Base class for pages that are embedded inside a parent form. ShowWindow replaces the parent's
 * controls with this page. AddStacked lays out controls vertically and centers them once the page
 * loads.
 */
using System.Windows.Forms;

namespace V1Installer
{
    public class BaseWindow : Form
    {
        protected Panel containerPanel;

        public BaseWindow(Panel containerPanel)
        {
            this.containerPanel = containerPanel;
        }

        public virtual void ShowWindow(Form parentForm)
        {
            this.TopLevel = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Dock = DockStyle.Fill;

            parentForm.Controls.Clear();
            parentForm.Controls.Add(this);
            this.Show();
        }

        /// <summary>
        /// Adds the controls one below the other, each centered once the page has its final width.
        /// </summary>
        protected void AddStacked(params Control[] controls)
        {
            // Stacks controls from y = 15 with a 10-pixel gap, so heights 30 and 20 give tops 15
            // and 55.
            var top = 15;

            foreach (var control in controls)
            {
                control.Top = top;

                top += control.Height + 10;
            }

            Controls.AddRange(controls);

            // Each call adds another Load handler, so calling AddStacked twice centers both sets.
            Load += (sender, e) => DesignHelper.CenterControl(this, controls);
        }
    }
}
