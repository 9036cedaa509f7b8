/*
 * Runs /install and /uninstall through Program.Main against per-printer chain files under
 * temp\port, where TestBase points the port, then reads back chains.txt, plugins.txt and each
 * printer's description file. The tests cover a forced silent install over three printers in
 * different states, /ui:2, /silent without /force, the chain selection form with its ticks and
 * Close, and uninstall. Expected chain text is compared with "\n" line ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace eDocPluginCopyToFolder.Tests
{
    public class InstallTests : TestBase
    {
        private const string Plugin = "eDocPluginCopyToFolder";

        private string PrinterFile(string printer, string file)
        {
            // The printer names used here hold no character the port would replace with "_" in a
            // folder name.
            return Path.Combine(temp, "port", printer, file);
        }

        private void GiveChains(string printer, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PrinterFile(printer, "chains.txt")));
            File.WriteAllText(PrinterFile(printer, "chains.txt"), text);
        }

        private string Chains(string printer)
        {
            // WriteAllLines writes the platform's line end, so "\r" is dropped before comparing.
            return File.ReadAllText(PrinterFile(printer, "chains.txt")).Replace("\r", "");
        }

        private string Ini(string printer)
        {
            // A new Port finds the same folder because PORT_STUB_DIR is set for the whole test.
            return MyUtils.GetIniPath(new Interop.eDocPort.Port(), printer);
        }

        [Fact]
        public void ForcedSilentInstallWritesDescriptionsAndGivesEachPrinterTheSelectedChains()
        {
            // Home has chains but no current= line; Shop's only chain already holds the plugin,
            // written in lower case.
            GiveChains("Home", "[Draft]\nOther\n[Final]\n");
            GiveChains("Shop", "current=Main\n[Main]\n" + Plugin.ToLower() + "\n");

            // Office has no chains file at all.
            Assert.Equal(0, Program.Main(new[] { "/Install", "/SILENT", "/force", "/printer:Office", "/printer:Home", "/printer:Shop" }));

            foreach (string printer in new[] { "Office", "Home", "Shop" })
            {
                Assert.Equal(Plugin + ".ini", Path.GetFileName(Ini(printer)));
                Assert.Contains("Path=" + Application.ExecutablePath, File.ReadAllLines(Ini(printer)));
            }
            // Shop's chain counts as holding the plugin despite the case, because
            // ReadPrintersChains compares lowered names.
            Assert.Equal(new[] { "Home/Draft", "Home/Final" }, MyUtils.chainsWithoutPlugin.List.Select(p => p.printer + "/" + p.chain));
            Assert.Equal(new[] { "Shop/Main" }, MyUtils.chainsWithPlugin.List.Select(p => p.printer + "/" + p.chain));
            // With no chains, Office gets a new chain named after the plugin that holds it and is
            // current, and its plugins switch is turned on.
            Assert.Equal("current=" + Plugin + "\n[" + Plugin + "]\n" + Plugin + "\n", Chains("Office"));
            Assert.Equal("enabled=yes", File.ReadAllText(PrinterFile("Office", "plugins.txt")).Trim());
            // Home's plugin goes into its first chain only, which becomes current, and its plugins
            // switch file is not written.
            Assert.Equal("current=Draft\n[Draft]\nOther\n" + Plugin + "\n[Final]\n", Chains("Home"));
            Assert.False(File.Exists(PrinterFile("Home", "plugins.txt")));
            // Shop's chain is left as it was, with no second entry for the plugin.
            Assert.Equal("current=Main\n[Main]\n" + Plugin.ToLower() + "\n", Chains("Shop"));
        }

        [Fact]
        public void UiLevel2ForcesSilently_SilentWithoutForceChangesNoChain()
        {
            GiveChains("Home", "current=Final\n[Draft]\n[Final]\n");
            // /ui:2 with /force but no /silent shows no form, and the plugin goes into the current
            // chain, Final, rather than the first.
            Program.Main(new[] { "/install", "/ui:2", "/force", "/printer:Home" });
            Assert.Equal("current=Final\n[Draft]\n[Final]\n" + Plugin + "\n", Chains("Home"));

            GiveChains("Office", "[Draft]\n");
            // /silent without /force changes no chain but still writes the description file.
            Program.Main(new[] { "/install", "/silent", "/printer:Office" });
            Assert.Equal("[Draft]\n", Chains("Office"));
            Assert.True(File.Exists(Ini("Office")));
        }

        [Fact]
        public void SelectionFormAddsThePluginToTheTickedChainsOnly_CloseAddsNothing()
        {
            GiveChains("Home", "[Draft]\n[Final]\n");
            // Closing the form without Add must change no chain.
            WhenShown<InstallEDocPlugin_Form>(f => f.Close());
            Program.Main(new[] { "/install", "/printer:Home" });
            Assert.Equal("[Draft]\n[Final]\n", Chains("Home"));

            WhenShown<InstallEDocPlugin_Form>(f =>
            {
                DataGridView grid = Find<DataGridView>(f, "dgvPrintersChains");
                // OnCellContentClick is protected, so it is called by reflection to raise the
                // grid's event as a click would: row 0 is ticked once and row 1 ticked then
                // unticked.
                MethodInfo click = typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (int row in new[] { 0, 1, 1 })
                    click.Invoke(grid, new object[] { new DataGridViewCellEventArgs(2, row) });
                // A click on a header's text comes with row -1 (Mono's grid does not raise it).
                typeof(InstallEDocPlugin_Form).GetMethod("dgvPrintersChains_CellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(f, new object[] { grid, new DataGridViewCellEventArgs(2, -1) });
                // A header click has just come in with row -1 and must tick nothing, so Add has
                // only Draft to take.
                Find<Button>(f, "btAdd").PerformClick();
            });
            Program.Main(new[] { "/install", "/printer:Home" });
            Assert.Equal(new[] { "Home/Draft" }, MyUtils.chainsToAdd.List.Select(p => p.printer + "/" + p.chain));
            // Home had no current chain and the form's path writes current= empty.
            Assert.Equal("current=\n[Draft]\n" + Plugin + "\n[Final]\n", Chains("Home"));
        }

        [Fact]
        public void UninstallRemovesTheDescriptionsAndLeavesTheChains()
        {
            // Installs first so there are description files to remove.
            Program.Main(new[] { "/install", "/silent", "/force", "/printer:Office", "/printer:Home" });
            string chains = Chains("Office");

            // A printer with no folder at all must not make uninstall fail.
            Assert.Equal(0, Program.Main(new[] { "/UNINSTALL", "/printer:Office", "/printer:Home", "/printer:None" }));
            Assert.False(File.Exists(Ini("Office")));
            Assert.False(File.Exists(Ini("Home")));
            // Uninstall leaves the chain file exactly as install wrote it.
            Assert.Equal(chains, Chains("Office"));
        }
    }
}
