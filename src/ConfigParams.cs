/*
 * Keeps one setting, the output folder, in a per-user registry key built from MyUtils.regPath plus
 * MyUtils.argPrinterAlt, so each argPrinterAlt value has its own key. ReadParams loads it and
 * falls back to the user's Documents folder. SaveParams writes it back and creates the key if it
 * is missing. Registry errors are swallowed in both, so a failed read or write leaves the field as
 * it was.
 */
using System;
using Microsoft.Win32;

namespace eDocPluginCopyToFolder
{
    public class ConfigParams
    {
        public string outputFolder = "";

        public void ReadParams()
        {
            string keyPath = MyUtils.regPath + "\\" +
                MyUtils.argPrinterAlt;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
                {
                    if (key != null)
                    {
                        try
                        {
                            // A stored value that is not a string makes the cast throw, and the
                            // empty catch keeps the current value.
                            outputFolder = (string)key.GetValue("outputFolder", "");
                        }
                        catch
                        {
                        }
                        key.Close();
                    }
                }
            }
            catch
            {
            }

            // Covers a missing key, a missing value and a blank or whitespace-only value, so
            // ReadParams never leaves outputFolder blank.
            if (outputFolder.Trim().Length == 0)
            {
                outputFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        public void SaveParams()
        {
            string keyPath = MyUtils.regPath + "\\" +
                MyUtils.argPrinterAlt;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
                {
                    try
                    {
                        key.SetValue("outputFolder", outputFolder);
                    }
                    catch
                    {
                    }
                    key.Close();
                }
            }
            catch
            {
            }
        }
    }
}
