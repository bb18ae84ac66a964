/*
 * Provides the single shell window that hosts each installer page as a child control. ShowWindow
 * pushes a page and its size onto two parallel stacks, and BackWindow returns to the previous
 * pair. Both go through HandleNavigation, which embeds the page, resizes and recenters the shell,
 * and takes over the page's accept and cancel buttons.
 */
namespace V1Installer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using V1Installer.Properties;

    public partial class MainForm : Form
    {
        public const string Title = "TORNEREX Revit Installer";

        /// <summary>
        /// Set by the constructor, so pages can use it only after a MainForm exists.
        /// </summary>
        public static MainForm Instance { get; set; }

        public static Stack<Form> FormStack { get; set; }

        /// <summary>
        /// Kept in step with FormStack: every push and pop changes both, so the same depth holds a
        /// page and its size.
        /// </summary>
        public static Stack<Size> SizeStack { get; set; }

        public Dictionary<Form, Size> FormDictionary { get; set; }

        public MainForm()
        {
            InitializeComponent();
            
            SetTitle();

            Icon = Resources.TORNEREX_icon;

            Instance = this;

            FormStack = new Stack<Form>();

            SizeStack = new Stack<Size>();

            FormBorderStyle = FormBorderStyle.FixedSingle;

            MinimizeBox = false;

            MaximizeBox = false;

            this.Show();
        }

        /// <summary>
        /// A status of "Downloading" gives "TORNEREX Revit Installer | Downloading". Null or
        /// whitespace shows the plain title.
        /// </summary>
        public void SetTitle(string status = null) =>
            Text = string.IsNullOrWhiteSpace(status) ? Title : $"{Title} | {status}";

        public void ShowWindow(Form targetForm, Size formSize)
        {
            FormStack.Push(targetForm);

            SizeStack.Push(formSize);

            HandleNavigation(targetForm, formSize);
        }

        public void BackWindow()
        {
            // Needs at least two pages on the stack, because Peek on an emptied stack throws
            // InvalidOperationException. The current page is dropped and the one below it is shown
            // again.
            FormStack.Pop();
            SizeStack.Pop();

            var targetForm = FormStack.Peek();     
            var formSize = SizeStack.Peek();

            HandleNavigation(targetForm, formSize);
        }

        public void HandleNavigation(Form targetForm, Size formSize)
        {
            targetForm.TopLevel = false;

            targetForm.FormBorderStyle = FormBorderStyle.None;

            targetForm.Dock = DockStyle.Fill;

            Instance.Controls.Clear();

            Instance.Size = formSize;

            Instance.Controls.Add(targetForm);

            this.CenterToScreen();

            targetForm.TopLevel = false;

            targetForm.FormBorderStyle = FormBorderStyle.None;

            targetForm.WindowState = FormWindowState.Normal;

            // Lets Enter and Escape reach the embedded page's buttons, since only the top-level
            // form handles those keys.
            AcceptButton = targetForm.AcceptButton;

            CancelButton = targetForm.CancelButton;

            targetForm.Show();
        }

        public void CloseWindow()
        {
            MainForm.Instance.Close();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {

        }
    }
}
