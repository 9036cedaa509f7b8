/*
 * Settings dialog that edits the output folder held in a caller-supplied ConfigParams and shows an
 * about tab with title, version and two links. On load the text box is filled from cfg, and OK
 * validates it with MyUtils.IsCorrectPath and copies it back into cfg. The form never calls
 * SaveParams, so persisting the value is left to whoever shows it. Window position is restored on
 * load and saved on OK or Cancel through WindowsPosition under "Coords". The form is made TopMost
 * briefly on load so it appears in front of other windows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace eDocPluginCopyToFolder
{
    public class FConfig : Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbOutFolder;
        private System.Windows.Forms.Button btOutFolder;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label LAppVers;
        private System.Windows.Forms.PictureBox pictBox;
        private System.Windows.Forms.LinkLabel LLMay;
        private System.Windows.Forms.LinkLabel LLPrinter;
        private System.Windows.Forms.Label LAppTitle;

        /// <summary>
        /// Must be set before the form loads to be read. When it is null, the box shows the
        /// Documents folder and OK stores nothing.
        /// </summary>
        public ConfigParams cfg = null;
        private string applicationTitle = "";
        private string applicationVersion = "";
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The owner is set only when the parent handle belongs to a WinForms Form. Any other
        /// handle gives null from the "as" cast, and an exception such as a null pparent is
        /// swallowed, so the form still opens without an owner.
        /// </summary>
        public FConfig(IWin32Window pparent)
		{
			InitializeComponent();

			try
			{
				if (pparent.Handle != System.IntPtr.Zero)
				{
					this.Owner = Control.FromHandle(pparent.Handle) as Form;
				}
			}
			catch
			{
			}

			WindowState = System.Windows.Forms.FormWindowState.Normal;
			this.BringToFront();
		}

        /// <summary>
        /// Null values are turned into empty strings, and an empty value shows a single space. For
        /// example, version "1.4.2" is shown as "v. 1.4.2".
        /// </summary>
        private void SetLabels()
        {
            if (applicationTitle == null) applicationTitle = "";
            if (applicationVersion == null) applicationVersion = "";

            if (applicationTitle.Length > 0)
            {
                this.LAppTitle.Text = applicationTitle;
            }
            else
            {
                this.LAppTitle.Text = " ";
            }

            if (applicationVersion.Length > 0)
            {
                this.LAppVers.Text = "v. " + applicationVersion;
            }
            else
            {
                this.LAppVers.Text = " ";
            }
        }

        #region public properties
        /// <summary>
        /// Each setter calls SetLabels at once, so assigning these properties during Load updates
        /// the about tab immediately.
        /// </summary>
        public string ApplicationTitle { get { return applicationTitle; } set { applicationTitle = value; SetLabels(); } }
        public string ApplicationVersion { get { return applicationVersion; } set { applicationVersion = value; SetLabels(); } }
        #endregion
        //============================================================

        private void FConfig_Load(object sender, EventArgs e)
        {
            string sDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string sErrMsg = "";
            if (cfg != null)
            {
                // When cfg exists but its folder is empty, neither branch runs, and the box keeps
                // whatever text the designer resources gave it.
                if (cfg.outputFolder.Length > 0)
                {
                    // A stored path that fails validation is replaced in the box by the Documents
                    // folder; cfg itself is only changed on OK.
                    if (MyUtils.IsCorrectPath(cfg.outputFolder, out sErrMsg))
                    {
                        tbOutFolder.Text = cfg.outputFolder;
                    }
                    else
                    {
                        tbOutFolder.Text = sDocumentsPath;
                    }
                }
            }
            else
            {
                tbOutFolder.Text = sDocumentsPath;
            }
            if (MyUtils.argPrinter.Length > 0)
            {
                // The window caption gets the printer name appended, for example "<caption> -
                // <printer>".
                this.Text += " - " + MyUtils.argPrinter;
            }
            this.ApplicationTitle = eDocPluginCopyToFolder.Properties.Resources.pluginTitle;
            this.ApplicationVersion = GetVersion();
            WindowsPosition.LoadPosition(MyUtils.posCoords, "Coords", this, this.Width, this.Height);
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            // TopMost stays on for a single 333 ms timer tick; topTimer_Tick then turns it off, so
            // the form does not stay above other windows.
            TopMost = true;
            Timer t = new Timer();
            t.Interval = 333;
            t.Tick += new EventHandler(topTimer_Tick);
            t.Start();
        }

        private void topTimer_Tick(object sender, EventArgs e)
        {
            // The sender is the timer created in FConfig_Load. It stops and disposes itself, so
            // the handler runs only once.
            Timer t = (Timer)sender;
            t.Stop();
            t.Dispose();
            TopMost = false;
        }

        static public string GetVersion()
        {
            try
            {
                return System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(3);
            }
            catch
            {
                return "";
            }

        }

        //------------------------------ BUTTONS ------------------------------

        private void btOk_Click(object sender, EventArgs e)
        {
            // An empty box leaves cfg.outputFolder unchanged. An invalid path shows the error and
            // returns with the dialog still open, before the position is saved or DialogResult is
            // set.
            if (cfg != null)
            {
                string sErrMsg = "";
                if (tbOutFolder.Text.Length > 0)
                {
                    if (!MyUtils.IsCorrectPath(tbOutFolder.Text, out sErrMsg))
                    {
                        MessageBox.Show(sErrMsg + "\r\n\r\n" + tbOutFolder.Text,
                            eDocPluginCopyToFolder.Properties.Resources.pluginTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        tbOutFolder.Focus();
                        return;
                    }
                    cfg.outputFolder = tbOutFolder.Text;
                }
            }
            WindowsPosition.SavePosition(MyUtils.posCoords, "Coords", this);
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The browser starts at the typed path if it is valid, or at Documents if the box is
        /// empty. A non-empty invalid path is reported instead and the browser does not open. fbd
        /// is disposed on both exits.
        /// </summary>
        private void btOutFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            string sDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string sErrMsg = "";
            if (tbOutFolder.Text.Length > 0)
            {
                if (!MyUtils.IsCorrectPath(tbOutFolder.Text, out sErrMsg))
                {
                    MessageBox.Show("ERROR: " + sErrMsg + "\n<<" + tbOutFolder.Text + ">>",
                        eDocPluginCopyToFolder.Properties.Resources.pluginTitle);
                    tbOutFolder.Focus();
                    fbd.Dispose();
                    return;
                }
                sDocumentsPath = tbOutFolder.Text;
            }

            // The chosen folder replaces the box text only on OK; it is checked again by
            // IsCorrectPath when the main OK button is pressed.
            fbd.SelectedPath = sDocumentsPath;
            fbd.ShowNewFolderButton = true;
            fbd.Description = "eDoc Plugin CopyToFolder";

            if (fbd.ShowDialog() == DialogResult.OK)
            {
                tbOutFolder.Text = fbd.SelectedPath;
            }
            fbd.Dispose();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            // The designer also gives btCancel a DialogResult of Cancel. This handler additionally
            // saves the window position before closing.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            WindowsPosition.SavePosition(MyUtils.posCoords, "Coords", this);
            this.Close();
        }
        //------------------------------ LINKS ------------------------------
        private void LLPrinter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (LLPrinter.Text.ToLower().IndexOf("http://") < 0 && LLPrinter.Text.ToLower().IndexOf("https://") < 0)
                {
                    Process.Start("http://" + LLPrinter.Text);
                }
                else
                {
                    Process.Start(LLPrinter.Text);
                }
            }
            catch (Exception xcpt)
            {
                // ForeWnd makes the current foreground window the owner of the message box.
                MessageBox.Show(new ForeWnd(), xcpt.Message, eDocPluginCopyToFolder.Properties.Resources.pluginTitle);
            }
        }

        private void LLMay_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Text without the "mailto:" prefix gets it added, so the shell opens the mail
                // client.
                if (LLMay.Text.ToLower().IndexOf("mailto:") < 0)
                {
                    Process.Start("mailto:" + LLMay.Text);
                }
                else
                {
                    Process.Start(LLMay.Text);
                }
            }
            catch (Exception xcpt)
            {
                MessageBox.Show(new ForeWnd(), xcpt.Message, eDocPluginCopyToFolder.Properties.Resources.pluginTitle);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and text for every control come from the form's resource file through
        /// ApplyResources. AcceptButton and CancelButton bind Enter to OK and Escape to Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FConfig));
            this.label1 = new System.Windows.Forms.Label();
            this.tbOutFolder = new System.Windows.Forms.TextBox();
            this.btOutFolder = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.LAppVers = new System.Windows.Forms.Label();
            this.pictBox = new System.Windows.Forms.PictureBox();
            this.LLMay = new System.Windows.Forms.LinkLabel();
            this.LLPrinter = new System.Windows.Forms.LinkLabel();
            this.LAppTitle = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbOutFolder
            // 
            resources.ApplyResources(this.tbOutFolder, "tbOutFolder");
            this.tbOutFolder.Name = "tbOutFolder";
            // 
            // btOutFolder
            // 
            resources.ApplyResources(this.btOutFolder, "btOutFolder");
            this.btOutFolder.Name = "btOutFolder";
            this.btOutFolder.UseVisualStyleBackColor = true;
            this.btOutFolder.Click += new System.EventHandler(this.btOutFolder_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOk
            // 
            resources.ApplyResources(this.btOk, "btOk");
            this.btOk.Name = "btOk";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.tbOutFolder);
            this.tabPage1.Controls.Add(this.btOutFolder);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage2.Controls.Add(this.LAppVers);
            this.tabPage2.Controls.Add(this.pictBox);
            this.tabPage2.Controls.Add(this.LLMay);
            this.tabPage2.Controls.Add(this.LLPrinter);
            this.tabPage2.Controls.Add(this.LAppTitle);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            // 
            // LAppVers
            // 
            resources.ApplyResources(this.LAppVers, "LAppVers");
            this.LAppVers.Name = "LAppVers";
            // 
            // pictBox
            // 
            this.pictBox.Image = global::eDocPluginCopyToFolder.Properties.Resources.logo_edoc;
            resources.ApplyResources(this.pictBox, "pictBox");
            this.pictBox.Name = "pictBox";
            this.pictBox.TabStop = false;
            // 
            // LLMay
            // 
            resources.ApplyResources(this.LLMay, "LLMay");
            this.LLMay.Name = "LLMay";
            this.LLMay.TabStop = true;
            this.LLMay.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LLMay_LinkClicked);
            // 
            // LLPrinter
            // 
            resources.ApplyResources(this.LLPrinter, "LLPrinter");
            this.LLPrinter.Name = "LLPrinter";
            this.LLPrinter.TabStop = true;
            this.LLPrinter.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LLPrinter_LinkClicked);
            // 
            // LAppTitle
            // 
            resources.ApplyResources(this.LAppTitle, "LAppTitle");
            this.LAppTitle.Name = "LAppTitle";
            // 
            // FConfig
            // 
            this.AcceptButton = this.btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FConfig";
            this.Load += new System.EventHandler(this.FConfig_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictBox)).EndInit();
            this.ResumeLayout(false);

        }


    }

    /// <summary>
    /// Its Handle is read fresh from GetForegroundWindow on each access, so it gives whichever
    /// window is in front when a message box reads it.
    /// </summary>
    class ForeWnd : IWin32Window
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        static extern IntPtr GetForegroundWindow();

        public IntPtr Handle { get { return GetForegroundWindow(); } }
    }
}
