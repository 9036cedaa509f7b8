/*
 * Runs the /config job through Program.Main, driving the dialog from its own message loop through
 * WhenShown, since ShowDialog blocks until it closes. The tests check that OK stores the folder
 * for the named printer alone, that the dialog reopens at its last place, that an incorrect folder
 * is refused while Cancel and an empty box keep the stored one, IsCorrectPath's messages, and that
 * a missing or blank stored folder reads as Documents.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace eDocPluginCopyToFolder.Tests
{
    public class ConfigTests : TestBase
    {
        /// <summary>
        /// Personal is the user's Documents folder, the value expected whenever no usable folder is
        /// stored.
        /// </summary>
        private static readonly string documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        [Fact]
        public void OkStoresTheFolderForThatPrinterOnly_AndTheNextRunShowsItAtTheSamePlace()
        {
            // A folder stored for another printer first shows that OK for one printer leaves the
            // other's value alone.
            string other = NewFolder("other"), mine = NewFolder("mine");
            MyUtils.argPrinter = "Other";
            new ConfigParams { outputFolder = other }.SaveParams();

            // Registered before Main starts, because the handler can only run once the dialog's
            // loop is idle and the dialog is visible.
            WhenShown<FConfig>(f =>
            {
                // The title ends with the printer name exactly as the command line gave it.
                Assert.EndsWith(" - \\\\server\\printer", f.Text);
                Find<TextBox>(f, "tbOutFolder").Text = mine;
                // This place is expected back when the dialog opens on the second run below.
                f.Location = new Point(40, 50);
                Find<Button>(f, "btOk").PerformClick();
            });
            // Upper-case /CONFIG checks that switches are case-insensitive, and the backslashes in
            // the name are ones a registry subkey name can't hold as they are.
            Assert.Equal(0, Program.Main(new[] { "/CONFIG", "/printer:\\\\server\\printer" }));
            Assert.Equal(mine, StoredFolder("\\\\server\\printer"));
            Assert.Equal(other, StoredFolder("Other"));

            string shown = null;
            Point place = Point.Empty;
            WhenShown<FConfig>(f =>
            {
                shown = Find<TextBox>(f, "tbOutFolder").Text;
                place = f.Location;
                Find<Button>(f, "btCancel").PerformClick();
            });
            Program.Main(new[] { "/config", "/printer:\\\\server\\printer" });
            Assert.Equal(mine, shown);
            Assert.Equal(new Point(40, 50), place);
        }

        [Fact]
        public void IncorrectFolderIsRefused_EmptyBoxAndCancelKeepTheStoredOne()
        {
            // Never created, so the stored folder names a folder that doesn't exist.
            string gone = Path.Combine(temp, "gone");
            MyUtils.argPrinter = "Office";
            new ConfigParams { outputFolder = gone }.SaveParams();

            string shown = null;
            bool keptOpen = false;
            WhenShown<FConfig>(f =>
            {
                // The stored folder doesn't exist, so the box is expected to show Documents
                // (asserted below).
                shown = Find<TextBox>(f, "tbOutFolder").Text;
                Find<TextBox>(f, "tbOutFolder").Text = "relative";
                // The error message opens inside the click; close it when it shows.
                WhenShown<Form>(box => box.Close());
                Find<Button>(f, "btOk").PerformClick();
                // After the refused OK the dialog must still be visible with no result set.
                keptOpen = f.Visible && f.DialogResult == DialogResult.None;
                Find<TextBox>(f, "tbOutFolder").Text = "";
                // An empty box with OK has to close the dialog, or Main would never return, and
                // still leaves "gone" stored.
                Find<Button>(f, "btOk").PerformClick();
            });
            Program.Main(new[] { "/config", "/printer:Office" });
            Assert.Equal(documents, shown);
            Assert.True(keptOpen);
            Assert.Equal(gone, StoredFolder("Office"));

            WhenShown<FConfig>(f =>
            {
                // A correct folder followed by Cancel must not be stored either.
                Find<TextBox>(f, "tbOutFolder").Text = NewFolder("other");
                Find<Button>(f, "btCancel").PerformClick();
            });
            Program.Main(new[] { "/config", "/printer:Office" });
            Assert.Equal(gone, StoredFolder("Office"));
        }

        [Fact]
        public void IsCorrectPathNamesWhatIsWrong()
        {
            string msg;
            Assert.True(MyUtils.IsCorrectPath(temp, out msg));
            Assert.Equal("", msg);
            // The invalid character is caught by the first check, before rootedness or existence
            // are tested.
            Assert.False(MyUtils.IsCorrectPath(temp + Path.GetInvalidPathChars()[0], out msg));
            Assert.Contains("invalid", msg);
            Assert.False(MyUtils.IsCorrectPath("relative", out msg));
            Assert.Contains("not absolute", msg);
            // Rooted and free of invalid characters, so only the existence check fails.
            Assert.False(MyUtils.IsCorrectPath(Path.Combine(temp, "gone"), out msg));
            Assert.Contains("does not exist", msg);
        }

        [Fact]
        public void BlankOrMissingFolderReadsAsDocuments()
        {
            // Nothing was ever saved for this printer.
            Assert.Equal(documents, StoredFolder("Nothing stored"));
            MyUtils.argPrinter = "Blank";
            // Whitespace alone counts as no folder.
            new ConfigParams { outputFolder = "   " }.SaveParams();
            Assert.Equal(documents, StoredFolder("Blank"));
        }
    }
}
