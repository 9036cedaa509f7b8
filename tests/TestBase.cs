using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using eDocPluginCopyToFolder;
using Microsoft.Win32;
using Xunit;

// The jobs share MyUtils' static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace eDocPluginCopyToFolder.Tests
{
    /// <summary>
    /// Each test gets its own registry key, its own port stand-in folder and a temporary folder.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        protected readonly string temp = Path.Combine(Path.GetTempPath(), "eDocPluginTests-" + Guid.NewGuid().ToString("N"));
        private readonly string regRoot = "Software\\eDocPluginCopyToFolder.Tests\\" + Guid.NewGuid().ToString("N");

        protected TestBase()
        {
            Directory.CreateDirectory(temp);
            MyUtils.regPath = regRoot + "\\Printers";
            MyUtils.posCoords = regRoot + "\\FConfig";
            Environment.SetEnvironmentVariable("PORT_STUB_DIR", Path.Combine(temp, "port"));
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(regRoot, false);
            Directory.Delete(temp, true);
        }

        protected string NewFolder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(temp, name)).FullName;
        }

        /// <summary>Runs act on the newest shown form of type T, from the dialog's own message loop.</summary>
        protected static void WhenShown<T>(Action<T> act) where T : Form
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
                if (form == null) return;
                Application.Idle -= idle;
                act(form);
            };
            Application.Idle += idle;
        }

        protected static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        protected static string StoredFolder(string printer)
        {
            MyUtils.argPrinter = printer;
            ConfigParams cfg = new ConfigParams();
            cfg.ReadParams();
            return cfg.outputFolder;
        }
    }
}
