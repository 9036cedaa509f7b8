/*
 * Stores an output folder per printer, then runs the copy job through Program.Main. The tests
 * check that each printer's files land in its own folder, that a same-named file is overwritten
 * while the source stays, and that a missing source or target folder gives exit code 1 and a
 * message on standard error.
 */
using System.IO;
using Xunit;

namespace eDocPluginCopyToFolder.Tests
{
    public class CopyTests : TestBase
    {
        /// <summary>
        /// Sets argPrinter first so the save goes under that printer, and returns the folder so a
        /// call can feed a variable directly.
        /// </summary>
        private string Store(string printer, string folder)
        {
            MyUtils.argPrinter = printer;
            new ConfigParams { outputFolder = folder }.SaveParams();
            return folder;
        }

        private string Printed(string name, string text)
        {
            // NewFolder returns the existing folder on a second call, so every printed file shares
            // one spool folder.
            string path = Path.Combine(NewFolder("spool"), name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void EachPrinterGetsItsFilesInItsOwnFolder()
        {
            string office = Store("Office", NewFolder("office")), home = Store("Home", NewFolder("home"));
            // An older a.pdf, there to show that the copy overwrites it.
            File.WriteAllText(Path.Combine(office, "a.pdf"), "old");
            string a = Printed("a.pdf", "A"), b = Printed("b.pdf", "B");

            Assert.Equal(0, Program.Main(new[] { "/printer:Office", a, b }));
            Assert.Equal(0, Program.Main(new[] { "/printer:Home", b }));
            Assert.Equal("A", File.ReadAllText(Path.Combine(office, "a.pdf")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(office, "b.pdf")));
            // Home's folder holds only b.pdf, so Office's files never reach it.
            Assert.Equal(new[] { Path.Combine(home, "b.pdf") }, Directory.GetFiles(home));
            Assert.True(File.Exists(a));
        }

        [Fact]
        public void AMissingFileOrFolderIsReportedWithAnExitCode()
        {
            Store("Office", NewFolder("office"));
            // A folder never created, so every copy to it fails.
            Store("Gone", Path.Combine(temp, "gone"));
            StringWriter err = new StringWriter();
            // Standard error is captured to check the message and restored in finally, so later
            // tests write to the real stream again.
            System.Console.SetError(err);
            try
            {
                Assert.Equal(1, Program.Main(new[] { "/printer:Office", Path.Combine(temp, "missing.pdf") }));
                Assert.Contains("missing.pdf", err.ToString());
                // A missing target folder fails the same way as a missing source.
                Assert.Equal(1, Program.Main(new[] { "/printer:Gone", Printed("a.pdf", "A") }));
            }
            finally
            {
                System.Console.SetError(new StreamWriter(System.Console.OpenStandardError()) { AutoFlush = true });
            }
        }
    }
}
