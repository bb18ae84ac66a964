/*
 * Drives the window in-process: CreateMainWindow pushes the options page onto MainForm.FormStack,
 * and clicking buttons by their text moves between pages. Each step checks that the top of the
 * stack is also MainForm's first control. Building the registration page fetches lists from the
 * API, so the class joins the StandIns collection.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace V1Installer.Tests
{
    /// <summary>
    /// The window as the run verb builds it; needs a display.
    /// </summary>
    [Collection("StandIns")]
    public class WindowTests
    {
        [Fact]
        public void Run_InstallOpensTheRegistration_AndBackReturnsToTheOptions()
        {
            Program.CreateMainWindow();
            var programOptions = Assert.IsType<ProgramOptions>(MainForm.FormStack.Peek());

            Click(programOptions, "Install for Me");

            var registration = Assert.IsType<Registration>(MainForm.FormStack.Peek());
            Assert.Same(registration, MainForm.Instance.Controls[0]);
            Assert.Equal("TORNEREX Revit Installer", MainForm.Instance.Text);
            // The first ComboBox is the department list, filled from the API in the order served.
            Assert.Equal(new[] { "Architecture", "Structural Engineering", "MEP Engineering", "Construction" }, registration.Controls.OfType<ComboBox>().First().Items.Cast<string>());

            Click(registration, "Back");

            Assert.Same(programOptions, MainForm.FormStack.Peek());
            Assert.Same(programOptions, MainForm.Instance.Controls[0]);
            MainForm.Instance.Close();
        }

        private static void Click(Form page, string text)
        {
            // Single throws when no button or more than one button has this text. PerformClick
            // runs the handlers synchronously.
            page.Controls.OfType<Button>().Single(button => button.Text == text).PerformClick();
        }
    }
}
