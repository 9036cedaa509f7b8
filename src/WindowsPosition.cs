/*
 * Stores a form's bounds as one string value in an HKCU key and sets them back on the next load,
 * falling back to a default size when the value is absent or malformed. LoadPosition has to run
 * before the form is shown, since StartPosition only takes effect then.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace eDocPluginCopyToFolder
{
    /// <summary>
    /// Keeps a form's place and size in an HKCU value as "left,top,width,height".
    /// </summary>
    public static class WindowsPosition
    {
        /// <summary>Without a stored value the form keeps its place and gets the default size.</summary>
        public static void LoadPosition(string key, string valueName, Form form, int defWidth, int defHeight)
        {
            form.Size = new Size(defWidth, defHeight);
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(key))
            {
                // A missing key, a missing value or a non-string value all become "", which splits
                // into one part and fails the count check below.
                string[] parts = ((rk == null ? null : rk.GetValue(valueName)) as string ?? "").Split(',');
                int[] v = new int[4];
                if (parts.Length != 4) return;
                for (int i = 0; i < 4; i++)
                {
                    // A part that isn't a whole number leaves the default size and the place the
                    // system chooses.
                    if (!int.TryParse(parts[i], out v[i])) return;
                }
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = new Rectangle(v[0], v[1], v[2], v[3]);
            }
        }

        public static void SavePosition(string key, string valueName, Form form)
        {
            // A maximized or minimized form stores its restored bounds, so the next load opens at
            // normal size rather than filling the screen or sitting at the minimized place.
            Rectangle b = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(key))
            {
                rk.SetValue(valueName, b.Left + "," + b.Top + "," + b.Width + "," + b.Height);
            }
        }
    }
}
