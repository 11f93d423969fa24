/*
 * Shows a settings dialog for a ServerList instance. On load it copies that list's public settings
 * and the presence of a Startup-folder shortcut into the controls. On save it turns the controls
 * back into one comma-separated line and overwrites the list's options file with it, creating or
 * deleting the shortcut along the way. The Detect button hands path lookup to the ServerList and
 * shows its result. Every handler goes through _openForm, so the form must be built with the
 * owning ServerList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
namespace MOHQueryLauncher
{
    public class Options : Form
    {
        private IContainer components;
        private CheckBox skipIntroCB;
        private TextBox mohPathTxt;
        private FolderBrowserDialog folderBrowserDialog;
        private Button saveButton;
        private Label mohPathLabel;
        private Button browseButton;
        private OpenFileDialog openFileDialog;
        private PictureBox pictureBox1;
        private Label label1;
        private TextBox refreshMinutes;
        private Label refreshMinutesLabel;
        private Button detectMOHAAPathFromRegistryButton;
        private CheckBox startCB;
        private CheckBox showEmptyCB;
        private CheckBox disableAutoRefreshCB;
        private CheckBox showOfflineCB;
        private CheckBox showLocalIPCB;
        private Label label2;
        private TextBox addCmdTxt;
        private Label addCmdLabel;
        private TextBox queryTimeoutTxt;
        private Label label3;
        private CheckBox enableLogCB;
        /// <summary>
        /// Owning server list; Load reads its setting fields, Save uses its optionsFile and
        /// isInteger, and Detect calls its detectMOHAAPath, so a null here makes those handlers
        /// throw.
        /// </summary>
        private ServerList _openForm;
        protected override void Dispose(bool disposing)
        {
        	if (disposing && (this.components != null)) {
        		this.components.Dispose();
        	}
        	base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
        	this.skipIntroCB = new System.Windows.Forms.CheckBox();
        	this.mohPathTxt = new System.Windows.Forms.TextBox();
        	this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
        	this.saveButton = new System.Windows.Forms.Button();
        	this.mohPathLabel = new System.Windows.Forms.Label();
        	this.browseButton = new System.Windows.Forms.Button();
        	this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
        	this.label1 = new System.Windows.Forms.Label();
        	this.refreshMinutes = new System.Windows.Forms.TextBox();
        	this.refreshMinutesLabel = new System.Windows.Forms.Label();
        	this.detectMOHAAPathFromRegistryButton = new System.Windows.Forms.Button();
        	this.startCB = new System.Windows.Forms.CheckBox();
        	this.showEmptyCB = new System.Windows.Forms.CheckBox();
        	this.disableAutoRefreshCB = new System.Windows.Forms.CheckBox();
        	this.showOfflineCB = new System.Windows.Forms.CheckBox();
        	this.showLocalIPCB = new System.Windows.Forms.CheckBox();
        	this.label2 = new System.Windows.Forms.Label();
        	this.pictureBox1 = new System.Windows.Forms.PictureBox();
        	this.addCmdTxt = new System.Windows.Forms.TextBox();
        	this.addCmdLabel = new System.Windows.Forms.Label();
        	this.queryTimeoutTxt = new System.Windows.Forms.TextBox();
        	this.label3 = new System.Windows.Forms.Label();
        	this.enableLogCB = new System.Windows.Forms.CheckBox();
        	((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        	this.SuspendLayout();
        	// 
        	// skipIntroCB
        	// 
        	this.skipIntroCB.AutoSize = true;
        	this.skipIntroCB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.skipIntroCB.Location = new System.Drawing.Point(26, 114);
        	this.skipIntroCB.Name = "skipIntroCB";
        	this.skipIntroCB.Size = new System.Drawing.Size(291, 24);
        	this.skipIntroCB.TabIndex = 6;
        	this.skipIntroCB.Text = "Skip Intros When Launching MOHAA";
        	this.skipIntroCB.UseVisualStyleBackColor = true;
        	// 
        	// mohPathTxt
        	// 
        	this.mohPathTxt.Location = new System.Drawing.Point(26, 76);
        	this.mohPathTxt.Name = "mohPathTxt";
        	this.mohPathTxt.ReadOnly = true;
        	this.mohPathTxt.Size = new System.Drawing.Size(291, 20);
        	this.mohPathTxt.TabIndex = 4;
        	// 
        	// saveButton
        	// 
        	this.saveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.saveButton.Location = new System.Drawing.Point(26, 516);
        	this.saveButton.Name = "saveButton";
        	this.saveButton.Size = new System.Drawing.Size(183, 38);
        	this.saveButton.TabIndex = 20;
        	this.saveButton.Text = "&Save Changes";
        	this.saveButton.UseVisualStyleBackColor = true;
        	this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
        	// 
        	// mohPathLabel
        	// 
        	this.mohPathLabel.AutoSize = true;
        	this.mohPathLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.mohPathLabel.Location = new System.Drawing.Point(22, 39);
        	this.mohPathLabel.Name = "mohPathLabel";
        	this.mohPathLabel.Size = new System.Drawing.Size(109, 20);
        	this.mohPathLabel.TabIndex = 2;
        	this.mohPathLabel.Text = "MOHAA Path:";
        	// 
        	// browseButton
        	// 
        	this.browseButton.Location = new System.Drawing.Point(323, 74);
        	this.browseButton.Name = "browseButton";
        	this.browseButton.Size = new System.Drawing.Size(75, 23);
        	this.browseButton.TabIndex = 5;
        	this.browseButton.Text = "&Browse...";
        	this.browseButton.UseVisualStyleBackColor = true;
        	this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
        	// 
        	// openFileDialog
        	// 
        	this.openFileDialog.FileName = "MOHAA.exe";
        	this.openFileDialog.RestoreDirectory = true;
        	// 
        	// label1
        	// 
        	this.label1.AutoSize = true;
        	this.label1.Font = new System.Drawing.Font("Market", 15.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.label1.Location = new System.Drawing.Point(170, 9);
        	this.label1.Name = "label1";
        	this.label1.Size = new System.Drawing.Size(94, 24);
        	this.label1.TabIndex = 1;
        	this.label1.Text = "Options";
        	// 
        	// refreshMinutes
        	// 
        	this.refreshMinutes.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.refreshMinutes.Location = new System.Drawing.Point(240, 179);
        	this.refreshMinutes.Name = "refreshMinutes";
        	this.refreshMinutes.Size = new System.Drawing.Size(63, 26);
        	this.refreshMinutes.TabIndex = 8;
        	// 
        	// refreshMinutesLabel
        	// 
        	this.refreshMinutesLabel.AutoSize = true;
        	this.refreshMinutesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.refreshMinutesLabel.Location = new System.Drawing.Point(22, 182);
        	this.refreshMinutesLabel.Name = "refreshMinutesLabel";
        	this.refreshMinutesLabel.Size = new System.Drawing.Size(202, 20);
        	this.refreshMinutesLabel.TabIndex = 7;
        	this.refreshMinutesLabel.Text = "Refresh Every Nth Minutes:";
        	// 
        	// detectMOHAAPathFromRegistryButton
        	// 
        	this.detectMOHAAPathFromRegistryButton.Location = new System.Drawing.Point(323, 45);
        	this.detectMOHAAPathFromRegistryButton.Name = "detectMOHAAPathFromRegistryButton";
        	this.detectMOHAAPathFromRegistryButton.Size = new System.Drawing.Size(75, 23);
        	this.detectMOHAAPathFromRegistryButton.TabIndex = 3;
        	this.detectMOHAAPathFromRegistryButton.Text = "&Detect";
        	this.detectMOHAAPathFromRegistryButton.UseVisualStyleBackColor = true;
        	this.detectMOHAAPathFromRegistryButton.Click += new System.EventHandler(this.detectMOHAAPathFromRegistryButton_Click);
        	// 
        	// startCB
        	// 
        	this.startCB.AutoSize = true;
        	this.startCB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.startCB.Location = new System.Drawing.Point(26, 217);
        	this.startCB.Name = "startCB";
        	this.startCB.Size = new System.Drawing.Size(163, 24);
        	this.startCB.TabIndex = 9;
        	this.startCB.Text = "Start with Windows";
        	this.startCB.UseVisualStyleBackColor = true;
        	// 
        	// showEmptyCB
        	// 
        	this.showEmptyCB.AutoSize = true;
        	this.showEmptyCB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.showEmptyCB.Location = new System.Drawing.Point(26, 247);
        	this.showEmptyCB.Name = "showEmptyCB";
        	this.showEmptyCB.Size = new System.Drawing.Size(175, 24);
        	this.showEmptyCB.TabIndex = 10;
        	this.showEmptyCB.Text = "Show Empty Servers";
        	this.showEmptyCB.UseVisualStyleBackColor = true;
        	// 
        	// disableAutoRefreshCB
        	// 
        	this.disableAutoRefreshCB.AutoSize = true;
        	this.disableAutoRefreshCB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.disableAutoRefreshCB.Location = new System.Drawing.Point(26, 306);
        	this.disableAutoRefreshCB.Name = "disableAutoRefreshCB";
        	this.disableAutoRefreshCB.Size = new System.Drawing.Size(180, 24);
        	this.disableAutoRefreshCB.TabIndex = 12;
        	this.disableAutoRefreshCB.Text = "Disable Auto Refresh";
        	this.disableAutoRefreshCB.UseVisualStyleBackColor = true;
        	// 
        	// showOfflineCB
        	// 
        	this.showOfflineCB.AutoSize = true;
        	this.showOfflineCB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.showOfflineCB.Location = new System.Drawing.Point(26, 277);
        	this.showOfflineCB.Name = "showOfflineCB";
        	this.showOfflineCB.Size = new System.Drawing.Size(176, 24);
        	this.showOfflineCB.TabIndex = 11;
        	this.showOfflineCB.Text = "Show Offline Servers";
        	this.showOfflineCB.UseVisualStyleBackColor = true;
        	// 
        	// showLocalIPCB
        	// 
        	this.showLocalIPCB.AutoSize = true;
        	this.showLocalIPCB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.showLocalIPCB.Location = new System.Drawing.Point(26, 336);
        	this.showLocalIPCB.Name = "showLocalIPCB";
        	this.showLocalIPCB.Size = new System.Drawing.Size(290, 24);
        	this.showLocalIPCB.TabIndex = 13;
        	this.showLocalIPCB.Text = "Show Local / Private Network Servers";
        	this.showLocalIPCB.UseVisualStyleBackColor = true;
        	// 
        	// label2
        	// 
        	this.label2.AutoSize = true;
        	this.label2.Location = new System.Drawing.Point(36, 363);
        	this.label2.Name = "label2";
        	this.label2.Size = new System.Drawing.Size(300, 13);
        	this.label2.TabIndex = 14;
        	this.label2.Text = "(Show Servers With IPs Like 192.168.X.X or 127.0.0.1:12203)";
        	// 
        	// pictureBox1
        	// 
        	this.pictureBox1.Image = global::MOHQueryLauncher.Properties.Resources.bw_Cross;
        	this.pictureBox1.Location = new System.Drawing.Point(318, 163);
        	this.pictureBox1.Name = "pictureBox1";
        	this.pictureBox1.Size = new System.Drawing.Size(82, 89);
        	this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        	this.pictureBox1.TabIndex = 5;
        	this.pictureBox1.TabStop = false;
        	// 
        	// addCmdTxt
        	// 
        	this.addCmdTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.addCmdTxt.Location = new System.Drawing.Point(26, 410);
        	this.addCmdTxt.Name = "addCmdTxt";
        	this.addCmdTxt.Size = new System.Drawing.Size(310, 26);
        	this.addCmdTxt.TabIndex = 16;
        	// 
        	// addCmdLabel
        	// 
        	this.addCmdLabel.AutoSize = true;
        	this.addCmdLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.addCmdLabel.Location = new System.Drawing.Point(22, 387);
        	this.addCmdLabel.Name = "addCmdLabel";
        	this.addCmdLabel.Size = new System.Drawing.Size(336, 20);
        	this.addCmdLabel.TabIndex = 15;
        	this.addCmdLabel.Text = "Additional Default Command Line Parameters:";
        	// 
        	// queryTimeoutTxt
        	// 
        	this.queryTimeoutTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.queryTimeoutTxt.Location = new System.Drawing.Point(240, 442);
        	this.queryTimeoutTxt.Name = "queryTimeoutTxt";
        	this.queryTimeoutTxt.Size = new System.Drawing.Size(63, 26);
        	this.queryTimeoutTxt.TabIndex = 18;
        	// 
        	// label3
        	// 
        	this.label3.AutoSize = true;
        	this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.label3.Location = new System.Drawing.Point(22, 445);
        	this.label3.Name = "label3";
        	this.label3.Size = new System.Drawing.Size(201, 20);
        	this.label3.TabIndex = 17;
        	this.label3.Text = "Query Timeout In Seconds:";
        	// 
        	// enableLogCB
        	// 
        	this.enableLogCB.AutoSize = true;
        	this.enableLogCB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.enableLogCB.Location = new System.Drawing.Point(27, 474);
        	this.enableLogCB.Name = "enableLogCB";
        	this.enableLogCB.Size = new System.Drawing.Size(139, 24);
        	this.enableLogCB.TabIndex = 19;
        	this.enableLogCB.Text = "Enable Logging";
        	this.enableLogCB.UseVisualStyleBackColor = true;
        	// 
        	// Options
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.ClientSize = new System.Drawing.Size(423, 566);
        	this.Controls.Add(this.enableLogCB);
        	this.Controls.Add(this.label3);
        	this.Controls.Add(this.queryTimeoutTxt);
        	this.Controls.Add(this.addCmdLabel);
        	this.Controls.Add(this.addCmdTxt);
        	this.Controls.Add(this.label2);
        	this.Controls.Add(this.showLocalIPCB);
        	this.Controls.Add(this.showOfflineCB);
        	this.Controls.Add(this.disableAutoRefreshCB);
        	this.Controls.Add(this.showEmptyCB);
        	this.Controls.Add(this.startCB);
        	this.Controls.Add(this.detectMOHAAPathFromRegistryButton);
        	this.Controls.Add(this.refreshMinutesLabel);
        	this.Controls.Add(this.refreshMinutes);
        	this.Controls.Add(this.label1);
        	this.Controls.Add(this.pictureBox1);
        	this.Controls.Add(this.browseButton);
        	this.Controls.Add(this.mohPathLabel);
        	this.Controls.Add(this.saveButton);
        	this.Controls.Add(this.mohPathTxt);
        	this.Controls.Add(this.skipIntroCB);
        	this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        	this.MaximumSize = new System.Drawing.Size(431, 600);
        	this.Name = "Options";
        	this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        	this.Text = "MOH Query Options";
        	this.Load += new System.EventHandler(this.Options_Load);
        	((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        	this.ResumeLayout(false);
        	this.PerformLayout();
        }
		/// <summary>
		/// Startup folder of the current user; the shortcut path is built from it in three places
		/// (create, delete, existence check), and all three must produce the same string for the
		/// checkbox to round-trip.
		/// </summary>
		private string pathToStartUp = Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);
        public Options(ServerList OpenForm)
        {
            InitializeComponent();
            this._openForm = OpenForm;
        }
        private void exitButton_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void browseButton_Click(object sender, EventArgs e)
        {
            // Accepts a folder only if it directly contains MOHAA.exe; on cancel or a failed check
            // the text box keeps its previous value.
            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string mohPath = folderBrowserDialog.SelectedPath;

                if (!System.IO.File.Exists(mohPath + "\\MOHAA.exe"))
                {
                    MessageBox.Show(mohPath + " is not a valid MOHAA directory. No binary found.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    mohPathTxt.Text = mohPath;
                }
            }
        }
        private void saveButton_Click(object sender, System.EventArgs e)
        {

            // Field order is fixed: path, skip intro, refresh minutes, show empty, disable auto
            // refresh, show offline, show local IP, extra parameters, query timeout, logging. That
            // makes 10 fields and 9 commas. An empty field means the value was blank or rejected.
            // A comma in the path or the parameters is written as %2C, and % as %25.
            string optionsLine = "";

            // PATH
            if (mohPathTxt.Text != string.Empty)
            {
                // Escaping % before the comma keeps the encoding reversible: "C:\a,b%" becomes
                // "C:\a%2Cb%25", and a literal "%2C" in the path becomes "%252C" rather than
                // looking like an escaped comma.
                optionsLine += mohPathTxt.Text.Replace("%", "%25").Replace(",", "%2C") + ",";
            }
            else
            {
                optionsLine += ",";
            }

            // Skip Intro
            if (skipIntroCB.Checked)
            {
                optionsLine += "1" + ",";
            }
            else
            {
                optionsLine += ",";
            }

            // Refresh List Every Nth Minutes
            if (refreshMinutes.Text != string.Empty)
            {
                int numCheck;

                // TryParse filters out non-numbers; anything that parses but is below 5 (including
                // "0" or "-3") also leaves the field empty and shows the 5-minute notice, so only
                // "5" and up are stored.
                if (int.TryParse(refreshMinutes.Text, out numCheck))
                {
                    if (Convert.ToInt32(refreshMinutes.Text) >= 5)
                    {
                        optionsLine += refreshMinutes.Text + ",";
                    }
                    else
                    {
                        optionsLine += ",";
                        MessageBox.Show("Minutes must be greater than or equal to 5.  The list will refresh in 5 minutes by default.  Try another number.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    optionsLine += ",";
                    MessageBox.Show(refreshMinutes.Text + " is not a valid number!  The list will refresh in 5 minutes by default.  Try another number", "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                optionsLine += ",";
            }

            // Start With Windows
            if (startCB.Checked == true)
            {

                // ADD TO WINDOWS START UP
                using (ShellLinkNS.ShellLink shellLink = new ShellLinkNS.ShellLink())
                {
                    // The shortcut is not part of the options line; it is written to disk right
                    // away, before the options file, whenever the box is checked, overwriting any
                    // existing one.
                    shellLink.Target = Application.ExecutablePath;
                    shellLink.WorkingDirectory = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                    shellLink.Description = "Medal of Honor: Query Client";
                    shellLink.DisplayMode = ShellLinkNS.ShellLink.LinkDisplayMode.edmNormal;
                    shellLink.Save(pathToStartUp + "\\\\mohquery.lnk");
                }
            }
            else if (System.IO.File.Exists(pathToStartUp + "\\\\mohquery.lnk"))
            {
                // Deletion only happens when the box is unchecked and the shortcut exists, so
                // unchecking twice shows the confirmation once.
                System.IO.File.Delete(pathToStartUp + "\\\\mohquery.lnk");
                success deleteSuccess = new success("The startup entry for the Medal of Honor: Query Client was successfully deleted.\n\nMedal of Honor: Query Client will NOT start with Windows!");
                deleteSuccess.ShowDialog();
            }

            // SHOW EMPTY SERVERS
            if (showEmptyCB.Checked == true)
            {
                // Unlike skip intro, these flags always write an explicit 0 when unchecked, so
                // their fields are never empty.
                optionsLine += "1" + ",";
            }
            else
            {
                optionsLine += "0" + ",";
            }

            // DISABLE AUTO REFRESH
            if (disableAutoRefreshCB.Checked == true)
            {
                optionsLine += "1" + ",";
            }
            else
            {
                optionsLine += "0" + ",";
            }

            // SHOW OFFLINE SERVERS
            if (showOfflineCB.Checked == true)
            {
                optionsLine += "1" + ",";
            }
            else
            {
                optionsLine += "0" + ",";
            }

            // SHOW LOCAL IP SERVERS
            if (showLocalIPCB.Checked == true)
            {
                optionsLine += "1" + ",";
            }
            else
            {
                optionsLine += "0" + ",";
            }

            // ADDITIONAL COMMAND LINE PARAMETERS
            if (addCmdTxt.Text != string.Empty)
            {
                optionsLine += addCmdTxt.Text.Replace("%", "%25").Replace(",", "%2C") + ",";
            }
            else
            {
                optionsLine += ",";
            }

            // QUERY TIMEOUT
            if (queryTimeoutTxt.Text != string.Empty && _openForm.isInteger(queryTimeoutTxt.Text))
            {
                // Only integers of 2 or more are stored, as seconds; empty or non-integer text
                // leaves the field empty with no message, while 1 or less shows the notice.
                if (Convert.ToInt32(queryTimeoutTxt.Text) > 1)
                {
                    optionsLine += queryTimeoutTxt.Text + ",";
                }
                else
                {
                    optionsLine += ",";
                    MessageBox.Show(queryTimeoutTxt.Text + " is not a valid number!  The valid range is above 2 seconds.  Try another number.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                optionsLine += ",";
            }

            // LOG FILE
            if (enableLogCB.Checked == true)
            {
                // The last field gets no trailing comma, which is what keeps the count at nine
                // separators.
                optionsLine += "1";
            }
            else
            {
                optionsLine += "0";
            }

            // WRITE OUT THE FILE
            System.IO.File.WriteAllText(_openForm.optionsFile, optionsLine);

            // The success dialog and Close run only after WriteAllText returns; if the write
            // throws, the form stays open and nothing is confirmed.
            success saveSuccess = new success("Your options have been successfully saved!");
            saveSuccess.ShowDialog();
            this.Close();
        }
        /// <summary>
        /// Fills controls from the owning list; the designer leaves all checkboxes unchecked, so
        /// the flags below only need setting when true.
        /// </summary>
        private void Options_Load(object sender, EventArgs e)
        {
            // Skip Intro
            if (_openForm.skipIntro == 1)
            {
                skipIntroCB.Checked = true;
            }
            else
            {
                skipIntroCB.Checked = false;
            }

            // MOH PATH
            mohPathTxt.Text = _openForm.MOHAAPath;

            // REFRESH MINUTES
            refreshMinutes.Text = _openForm.timerCurrentMinutes.ToString();

            // Start With Windows
            if (System.IO.File.Exists(pathToStartUp + "\\\\mohquery.lnk"))
            {
                // Checkbox state reflects the shortcut on disk, not a saved option, since the
                // options line has no field for it.
                startCB.Checked = true;
            }
            else
            {
                startCB.Checked = false;
            }

            // Show Empty Servers
            if (_openForm.showEmptyServers == 1)
            {
                showEmptyCB.Checked = true;
            }
            else
            {
                showEmptyCB.Checked = false;
            }

            // Auto Refresh Enabled / Disabled
            if (_openForm.timerEnabledOption == 0)
            {
                // timerEnabledOption of 0 means auto refresh is off, so the checkbox is the
                // inverse of that value.
                disableAutoRefreshCB.Checked = true;
            }

            // Show Offline Servers
            if (_openForm.showOfflineServers == 1)
            {
                showOfflineCB.Checked = true;
            }

            // Show LocalIP Servers
            if (_openForm.showPrivateServers == 1)
            {
                showLocalIPCB.Checked = true;
            }

            // Additional Command Line Options
            if (_openForm.addDefaultParams != string.Empty)
            {
                // Shows the parameters as held by the list; Save re-escapes % and commas, so text
                // must arrive here already unescaped to avoid double encoding.
                addCmdTxt.Text = _openForm.addDefaultParams;
            }

            // Query Timeout
            if (_openForm.queryTimeout != 1500)
            {
                // queryTimeout is read as milliseconds and shown as whole seconds by integer
                // division, e.g. 2500 shows "2"; a value of exactly 1500 leaves the box empty,
                // which Save then writes as an empty field.
                queryTimeoutTxt.Text = (_openForm.queryTimeout / 1000).ToString();
            }

            // Log file
            if (_openForm.useLogFile == 1)
            {
                enableLogCB.Checked = true;
            }

        }

        private void detectMOHAAPathFromRegistryButton_Click(object sender, EventArgs e)
        {
            // The path comes from whatever detectMOHAAPath stores in MOHAAPath; unlike Browse, no
            // MOHAA.exe check happens here.
            _openForm.detectMOHAAPath();
            mohPathTxt.Text = _openForm.MOHAAPath;
        }
    }
}
