/*
 * Registers the running executable as a plugin for each printer in MyUtils.printerNames and
 * removes it again. InstallPlugin first writes one INI per printer describing the executable. It
 * then hooks the plugin into processing chains through MyUtils.ePort's chains manager, either via
 * a selection dialog, by creating a new chain, or by only informing the user, depending on
 * uiLevel, silentPlugin and forceAddPlugin. The MyUtils state it reads (ePort, printerNames,
 * chainsWithPlugin, chainsWithoutPlugin, chainsToAdd) must be filled before InstallPlugin runs.
 * UninstallPlugin deletes the INIs but leaves chains unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;

namespace eDocPluginCopyToFolder
{
    public class InstallEDocPlugin
    {
        public bool silentPlugin = false;
        /// <summary>
        /// Only the value 2 is treated specially: it forces silent handling. Any other value,
        /// including the default 5, takes the path that can show dialogs.
        /// </summary>
        public int uiLevel = 5;
        public bool forceAddPlugin = false;

        public InstallEDocPlugin()
        {
        }

        public InstallEDocPlugin(int uiLevel, bool silentPlugin, bool forceAddPlugin)
        {
            this.silentPlugin = silentPlugin;
            this.uiLevel = uiLevel;
            this.forceAddPlugin = forceAddPlugin;
        }

        /// <summary>
        /// Path= names the executable that is running now, so the INI always points at the
        /// installing binary. A failure for one printer is ignored and the remaining printers are
        /// still written.
        /// </summary>
        private void AddINIs()
        {
            foreach (string printerName in MyUtils.printerNames)
            {
                List<string> iniData = new List<string>();
                string iniPath = MyUtils.GetIniPath(MyUtils.ePort, printerName);
                iniData.Add("[Params]");
                iniData.Add("Description=Copy print output to a configured folder");
                iniData.Add("Type=exe");
                iniData.Add("Path=" + Application.ExecutablePath);
                iniData.Add("Extensions=*");
                iniData.Add("HasUI=yes");
                iniData.Add("PageTimeout=15");
                iniData.Add("Timeout=1000");
                try
                {
                    // The INI's folder is created first because WriteAllLines does not create
                    // folders; CreateDirectory does nothing when the folder already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(iniPath));
                    File.WriteAllLines(iniPath, iniData.ToArray());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// For each PCItem it reads the printer's chains and appends the plugin to every chain
        /// whose name matches case-insensitively, so "Default" matches "default". Settings are
        /// written back even when no chain matched.
        /// </summary>
        private void AddPluginToChains(List<PCItem> chains)
        {
            if (MyUtils.ePort == null) return;
            if (chains == null) return;
            foreach (PCItem pci in chains)
            {
                Interop.eDocPort.ChainsManager chainMgr = MyUtils.ePort.GetChainsManager(pci.printer);
                if (chainMgr != null)
                {
                    chainMgr.ReadSettings();
                    for (int i = 0; i < chainMgr.GetChainsCount(); i++)
                    {
                        string chainName = chainMgr.GetChainName((short)i);
                        if (chainName.ToLower() == pci.chain.ToLower())
                        {
                            chainMgr.AppendChainPlugin(chainName, eDocPluginCopyToFolder.Properties.Resources.PluginName);
                        }
                    }
                    chainMgr.WriteSettings();
                }
            }
        }

        /// <summary>
        /// With the dialog, the rows the user ticks arrive in MyUtils.chainsToAdd. If the user
        /// closes the dialog any other way, no chain is touched.
        /// </summary>
        private void AddPlugin_ToSelectedChains(bool showDialog)
        {
            List<PCItem> chains = null;
            if (showDialog)
            {
                InstallEDocPlugin_Form fi = new InstallEDocPlugin_Form();
                if (fi.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                chains = MyUtils.chainsToAdd.List;
            }
            else
            {
                chains = MyUtils.chainsWithoutPlugin.List;
            }
            if (chains != null) AddPluginToChains(chains);
        }

        /// <summary>
        /// Runs per printer. If the printer has chains but MyUtils.chainsWithPlugin lists none for
        /// it, the plugin is appended to the current chain, or to the first chain when none is
        /// current. If the printer has no chains, a chain named after the plugin is created, gets
        /// the plugin, becomes current, and plugins are switched on in its plugins page. Printers
        /// that already have the plugin in a chain get their settings rewritten unchanged. An
        /// exception stops the remaining printers and is shown to the user.
        /// </summary>
        private void AddNewChain_Plugin()
        {
            try
            {
                if (MyUtils.ePort != null)
                {
                    foreach (string printerName in MyUtils.printerNames)
                    {
                        bool pluginsOn = false;
                        Interop.eDocPort.ChainsManager chainMgr = MyUtils.ePort.GetChainsManager(printerName);
                        if (chainMgr != null)
                        {
                            chainMgr.ReadSettings();
                            if (chainMgr.GetChainsCount() > 0)
                            {
                                List<PCItem> printerChainsWithPlugin = MyUtils.chainsWithPlugin.ListPrinter(printerName);
                                if (printerChainsWithPlugin.Count == 0)
                                {
                                    if (chainMgr.currentChain == "") 
                                        chainMgr.currentChain = chainMgr.GetChainName(0);
                                    chainMgr.AppendChainPlugin(chainMgr.currentChain, eDocPluginCopyToFolder.Properties.Resources.PluginName);
                                }
                            }
                            else
                            {
                                chainMgr.CreateChain(eDocPluginCopyToFolder.Properties.Resources.PluginName, eDocPluginCopyToFolder.Properties.Resources.PluginName);
                                chainMgr.AppendChainPlugin(eDocPluginCopyToFolder.Properties.Resources.PluginName, eDocPluginCopyToFolder.Properties.Resources.PluginName);
                                chainMgr.currentChain = eDocPluginCopyToFolder.Properties.Resources.PluginName;
                                pluginsOn = true;
                            }
                            chainMgr.WriteSettings();
                        }
                        // pluginsEnabled is changed only for a printer whose chain was just
                        // created here.
                        if (pluginsOn)
                        {
                            Interop.eDocPort.PluginsPage pPage = MyUtils.ePort.GetPluginsPage(printerName);
                            if (pPage != null)
                            {
                                pPage.ReadSettings();
                                pPage.pluginsEnabled = true;
                                pPage.WriteSettings();
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
        }

        /// <summary>
        /// When not silent, existing chains without the plugin lead to the selection dialog. If
        /// there are none, forceAddPlugin creates a chain and shows a notice; otherwise only an
        /// information message appears. When silent, the only action is the forced chain creation.
        /// </summary>
        private void AddPlugin_UiLevel_Non2()
        {
            if (uiLevel == 2) return;
            if (!silentPlugin)
            {
                if (MyUtils.chainsWithoutPlugin.List.Count > 0)
                {
                    AddPlugin_ToSelectedChains(true);
                }
                else
                {
                    if (forceAddPlugin)
                    {
                        AddNewChain_Plugin();
                        MessageBox.Show(new ForeWnd(),eDocPluginCopyToFolder.Properties.Resources.NewChainWithPlugin, 
                            eDocPluginCopyToFolder.Properties.Resources.pluginTitle);
                    }
                    else
                    {
                        MessageBox.Show(new ForeWnd(),eDocPluginCopyToFolder.Properties.Resources.NonSilentPluginMsg, 
                            eDocPluginCopyToFolder.Properties.Resources.pluginTitle);
                    }
                }
            }
            else
            {
                if (forceAddPlugin)
                {
                    AddNewChain_Plugin();
                }
            }
        }

        private void AddPlugin_UiLevel_2()
        {
            if (uiLevel != 2) return;
            // silentPlugin is set to true as a side effect, so later reads of this instance see
            // silent mode after a level-2 install.
            silentPlugin = true;
            if (!forceAddPlugin) return;
            AddNewChain_Plugin();
         }

        private void AddPlugin()
        {
            if (uiLevel == 2)
            {
                AddPlugin_UiLevel_2();
            }
            else
            {
                AddPlugin_UiLevel_Non2();
            }
        }

        public void InstallPlugin()
        {
            AddINIs();
            AddPlugin();
        }

        public void UninstallPlugin()
        {
            // When no port object exists yet, the COM class is created from its CLSID. If that
            // fails, the method returns without deleting anything.
            if (MyUtils.ePort == null)
            {
                try
                {
                    MyUtils.ePort =
                        (Interop.eDocPort.Port)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid("34023581-E0C5-4605-B27E-7DDD5602342B")));
                }
                catch
                {
                }
            }
            if (MyUtils.ePort == null)
            {
                return;
            }
            foreach (string printerName in MyUtils.printerNames)
            {
                // Each existing INI is deleted on its own, and a failed delete does not stop the
                // other printers.
                string iniPath = MyUtils.GetIniPath(MyUtils.ePort, printerName);
                if (File.Exists(iniPath))
                {
                    try
                    {
                        File.Delete(iniPath);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }

}
