// STAND-IN for the virtual printer port's interop assembly (Interop.eDocPort), which can't be had
// here: it is not the port, only what the plugin calls of it. Each printer's state lives in plain
// text files in a folder of its own below the folder named by the environment variable
// PORT_STUB_DIR (else "eDocPortStub" in the user's application data):
//   <printer>/chains.txt   the printer's chains, written by hand or by the plugin:
//                              current=Office
//                              [Office]
//                              SomePlugin
//                              [Archive]
//                          "current=" names the current chain; each [chain] line starts a chain,
//                          and the lines below it name its plugins in order; # starts a comment.
//   <printer>/plugins.txt  "enabled=yes" or "enabled=no", the printer's plugins switch.
//   <printer>/plugins/     the printer's plugins folder, where the plugins' description files go.
// A backslash, slash or other character that a file name can't hold stands as "_" in <printer>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Interop.eDocPort
{
    public class Port
    {
        private readonly string root;

        public Port()
        {
            root = Environment.GetEnvironmentVariable("PORT_STUB_DIR");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "eDocPortStub");
            }
        }

        private string PrinterFolder(string printer)
        {
            char[] bad = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/' }).ToArray();
            return Path.Combine(root, new string(printer.Select(c => bad.Contains(c) ? '_' : c).ToArray()));
        }

        public ChainsManager GetChainsManager(string printer)
        {
            return new ChainsManager(Path.Combine(PrinterFolder(printer), "chains.txt"));
        }

        public PluginsPage GetPluginsPage(string printer)
        {
            return new PluginsPage(Path.Combine(PrinterFolder(printer), "plugins.txt"));
        }

        public string GetPluginsFolder(string printer)
        {
            return Path.Combine(PrinterFolder(printer), "plugins");
        }
    }

    public class ChainsManager
    {
        private readonly string file;
        // Each chain's name and its plugins, in the file's order.
        private List<KeyValuePair<string, List<string>>> chains = new List<KeyValuePair<string, List<string>>>();

        public string currentChain = "";

        internal ChainsManager(string file)
        {
            this.file = file;
        }

        public void ReadSettings()
        {
            chains.Clear();
            currentChain = "";
            if (!File.Exists(file)) return;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                    chains.Add(new KeyValuePair<string, List<string>>(line.Substring(1, line.Length - 2), new List<string>()));
                else if (chains.Count == 0 && line.StartsWith("current="))
                    currentChain = line.Substring("current=".Length).Trim();
                else if (chains.Count > 0)
                    chains[chains.Count - 1].Value.Add(line);
            }
        }

        public void WriteSettings()
        {
            List<string> lines = new List<string> { "current=" + currentChain };
            foreach (KeyValuePair<string, List<string>> chain in chains)
            {
                lines.Add("[" + chain.Key + "]");
                lines.AddRange(chain.Value);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, lines.ToArray());
        }

        public int GetChainsCount()
        {
            return chains.Count;
        }

        public string GetChainName(short index)
        {
            return chains[index].Key;
        }

        public string[] GetChainPlugins(string chainName)
        {
            return Find(chainName).ToArray();
        }

        public void AppendChainPlugin(string chainName, string pluginName)
        {
            Find(chainName).Add(pluginName);
        }

        /// <summary>The description is not kept: nothing here reads it back.</summary>
        public void CreateChain(string chainName, string description)
        {
            chains.Add(new KeyValuePair<string, List<string>>(chainName, new List<string>()));
        }

        private List<string> Find(string chainName)
        {
            foreach (KeyValuePair<string, List<string>> chain in chains)
            {
                if (chain.Key == chainName) return chain.Value;
            }
            throw new ArgumentException("No chain named \"" + chainName + "\".");
        }
    }

    public class PluginsPage
    {
        private readonly string file;

        public bool pluginsEnabled = false;

        internal PluginsPage(string file)
        {
            this.file = file;
        }

        public void ReadSettings()
        {
            pluginsEnabled = File.Exists(file) && File.ReadAllLines(file).Any(l => l.Trim().ToLower() == "enabled=yes");
        }

        public void WriteSettings()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "enabled=" + (pluginsEnabled ? "yes" : "no") + Environment.NewLine);
        }
    }
}
