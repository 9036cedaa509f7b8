using System;
using System.Collections.Generic;
using System.IO;

namespace eDocPluginCopyToFolder
{
    /// <summary>
    /// What the command line gave and what the jobs share.
    /// </summary>
    public static class MyUtils
    {
        /// <summary>HKCU key below which each printer's settings have a subkey.</summary>
        public static string regPath = "Software\\eDocPluginCopyToFolder\\Printers";
        /// <summary>HKCU key of the settings dialog's position and size.</summary>
        public static string posCoords = "Software\\eDocPluginCopyToFolder\\FConfig";

        /// <summary>The first printer of the command line.</summary>
        public static string argPrinter = "";
        public static List<string> printerNames = new List<string>();
        public static Interop.eDocPort.Port ePort = null;

        public static PCItemList chainsWithPlugin = new PCItemList();
        public static PCItemList chainsWithoutPlugin = new PCItemList();
        /// <summary>The chains ticked in InstallEDocPlugin_Form.</summary>
        public static PCItemList chainsToAdd = new PCItemList();

        /// <summary>
        /// argPrinter as a registry subkey name: a backslash would start a further subkey, so it
        /// stands as "!", which a printer name can't hold.
        /// </summary>
        public static string argPrinterAlt
        {
            get { return argPrinter.Replace('\\', '!'); }
        }

        /// <summary>The plugin's description file in the printer's plugins folder of the port.</summary>
        public static string GetIniPath(Interop.eDocPort.Port port, string printer)
        {
            return Path.Combine(port.GetPluginsFolder(printer), Properties.Resources.PluginName + ".ini");
        }

        /// <summary>
        /// A correct path is absolute, holds no invalid character and names an existing folder.
        /// </summary>
        public static bool IsCorrectPath(string path, out string errMsg)
        {
            errMsg = "";
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                errMsg = "The path holds invalid characters.";
            else if (!Path.IsPathRooted(path))
                errMsg = "The path is not absolute.";
            else if (!Directory.Exists(path))
                errMsg = "The folder does not exist.";
            return errMsg.Length == 0;
        }

        /// <summary>
        /// Sorts every chain of every printer in printerNames into chainsWithPlugin or
        /// chainsWithoutPlugin, by whether it holds this plugin.
        /// </summary>
        public static void ReadPrintersChains()
        {
            chainsWithPlugin = new PCItemList();
            chainsWithoutPlugin = new PCItemList();
            chainsToAdd = new PCItemList();
            if (ePort == null) return;
            foreach (string printerName in printerNames)
            {
                Interop.eDocPort.ChainsManager chainMgr = ePort.GetChainsManager(printerName);
                if (chainMgr == null) continue;
                chainMgr.ReadSettings();
                for (int i = 0; i < chainMgr.GetChainsCount(); i++)
                {
                    PCItem pci = new PCItem();
                    pci.printer = printerName;
                    pci.chain = chainMgr.GetChainName((short)i);
                    bool hasPlugin = Array.Exists(chainMgr.GetChainPlugins(pci.chain),
                        p => p.ToLower() == Properties.Resources.PluginName.ToLower());
                    (hasPlugin ? chainsWithPlugin : chainsWithoutPlugin).Add(pci);
                }
            }
        }
    }
}
