/*
 * Parses the command line into job switches, a UI level, printer names and file paths, then runs
 * one job. Install wins over uninstall, uninstall over config, and with none of these switches the
 * leftover arguments are copied. The printer names go to MyUtils.printerNames, and the first
 * becomes MyUtils.argPrinter, the printer whose settings config and copy work on. Main returns 0
 * except when a copy fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace eDocPluginCopyToFolder
{
    /// <summary>
    /// The port starts the exe for each job:
    ///   /config /printer:NAME                                    the settings dialog
    ///   /install [/ui:N] [/silent] [/force] /printer:A [...]     add the plugin to the chains
    ///   /uninstall /printer:A [...]                              remove the description files
    ///   /printer:NAME FILE [FILE ...]                            copy the print output
    /// Switches are case-insensitive.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            bool config = false, install = false, uninstall = false, silent = false, force = false;
            // Used when no /ui: switch is given; a /ui: value that doesn't parse leaves 0 here,
            // because TryParse sets its out value to 0 on failure.
            int uiLevel = 5;
            List<string> files = new List<string>();
            // Reset on each call because MyUtils is static and would keep names from an earlier
            // Main call in the same process, as the tests make.
            MyUtils.printerNames = new List<string>();
            foreach (string arg in args)
            {
                // Only the switch test uses the lowered text; printer names and the UI value are
                // cut from the original arg, so "/PRINTER:Office" keeps "Office" as typed. Any
                // other argument, even an unknown "/x", is taken as a file.
                string low = arg.ToLower();
                if (low == "/config") config = true;
                else if (low == "/install") install = true;
                else if (low == "/uninstall") uninstall = true;
                else if (low == "/silent") silent = true;
                else if (low == "/force") force = true;
                else if (low.StartsWith("/ui:")) int.TryParse(arg.Substring(4), out uiLevel);
                else if (low.StartsWith("/printer:")) MyUtils.printerNames.Add(arg.Substring(9));
                else files.Add(arg);
            }
            // Empty when no /printer: switch is given; any later printers stay only in
            // printerNames.
            MyUtils.argPrinter = MyUtils.printerNames.Count > 0 ? MyUtils.printerNames[0] : "";

            if (install)
            {
                // The port has to exist before ReadPrintersChains, which otherwise leaves all
                // three chain lists empty.
                MyUtils.ePort = new Interop.eDocPort.Port();
                MyUtils.ReadPrintersChains();
                new InstallEDocPlugin(uiLevel, silent, force).InstallPlugin();
            }
            else if (uninstall)
            {
                MyUtils.ePort = new Interop.eDocPort.Port();
                new InstallEDocPlugin().UninstallPlugin();
            }
            else if (config)
            {
                Application.EnableVisualStyles();
                ConfigParams cfg = new ConfigParams();
                cfg.ReadParams();
                // Only OK saves the settings read above, so Cancel or closing the dialog leaves
                // the stored values as they were.
                using (FConfig fc = new FConfig(null))
                {
                    fc.cfg = cfg;
                    if (fc.ShowDialog() == DialogResult.OK) cfg.SaveParams();
                }
            }
            else
            {
                // Also reached with no arguments at all, which copies nothing and returns 0.
                return CopyFiles(files);
            }
            return 0;
        }

        /// <summary>Copies each file under its own name into argPrinter's output folder.</summary>
        private static int CopyFiles(List<string> files)
        {
            // Read once for all files, so every file goes to the same folder.
            ConfigParams cfg = new ConfigParams();
            cfg.ReadParams();
            int exitCode = 0;
            foreach (string file in files)
            {
                try
                {
                    // Overwrites a same-named file and leaves the source in place: with
                    // outputFolder C:\out, C:\spool\a.pdf becomes C:\out\a.pdf.
                    File.Copy(file, Path.Combine(cfg.outputFolder, Path.GetFileName(file)), true);
                }
                catch (Exception x)
                {
                    // A failed file is reported and the loop goes on to the next, so one missing
                    // source or folder doesn't stop the rest but still makes the exit code 1.
                    Console.Error.WriteLine("Copying " + file + " to " + cfg.outputFolder + " failed: " + x.Message);
                    exitCode = 1;
                }
            }
            return exitCode;
        }
    }
}
