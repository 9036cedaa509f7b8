/*
 * Holds printer-and-chain pairs in one flat list, the form MyUtils.ReadPrintersChains fills, so a
 * caller can take one printer's chains through ListPrinter.
 */
using System.Collections.Generic;

namespace eDocPluginCopyToFolder
{
    /// <summary>One chain of one printer.</summary>
    public class PCItem
    {
        public string printer = "";
        public string chain = "";
    }

    public class PCItemList
    {
        public List<PCItem> List = new List<PCItem>();

        public void Add(PCItem pci)
        {
            List.Add(pci);
        }

        /// <summary>The items of one printer.</summary>
        public List<PCItem> ListPrinter(string printer)
        {
            // The printer name must match exactly, case included; a printer with no chains gives
            // an empty list.
            return List.FindAll(pci => pci.printer == printer);
        }
    }
}
