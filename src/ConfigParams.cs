using System;
using Microsoft.Win32;

namespace eDocPluginCopyToFolder
{
    /// <summary>
    /// Per-printer settings, kept under HKCU in a subkey named by MyUtils.argPrinterAlt below
    /// MyUtils.regPath.
    /// </summary>
    public class ConfigParams
    {
        public string outputFolder = "";

        public void ReadParams()
        {
            string o_Path = MyUtils.regPath + "\\" +
                MyUtils.argPrinterAlt;
            string cDProfPath;
            try
            {
                using (RegistryKey o_R = Registry.CurrentUser.OpenSubKey(o_Path))
                {
                    if (o_R != null)
                    {
                        try
                        {
                            // A value of another registry type fails the cast, and the catch keeps
                            // the previous value.
                            outputFolder = (string)o_R.GetValue("outputFolder", "");
                        }
                        catch
                        {
                        }
                        o_R.Close();
                    }
                }
            }
            catch
            {
            }

            cDProfPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // A missing, empty or blank value falls back to the user's Documents folder.
            if (outputFolder.Trim().Length == 0)
            {
                outputFolder = cDProfPath;
            }
        }

        public void SaveParams()
        {
            string o_Path = MyUtils.regPath + "\\" +
                MyUtils.argPrinterAlt;
            try
            {
                // CreateSubKey also opens an existing key, so the first save for a printer needs
                // no separate create step.
                using (RegistryKey o_R = Registry.CurrentUser.CreateSubKey(o_Path))
                {
                    try
                    {
                        o_R.SetValue("outputFolder", outputFolder);
                    }
                    catch
                    {
                    }
                    o_R.Close();
                }
            }
            catch
            {
            }
        }
    }
}
