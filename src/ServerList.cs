using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
namespace MOHQueryLauncher
{
    /// <summary>
    /// Main window. It holds the options that Options shows and edits, read from the options file
    /// in the program's folder.
    /// </summary>
    public class ServerList : Form
    {
        private Button optionsButton;
        public string optionsFile = Path.Combine(Application.StartupPath, "options.txt");
        public string MOHAAPath;
        public int skipIntro;
        public int timerCurrentMinutes;
        public int showEmptyServers;
        public int timerEnabledOption;
        public int showOfflineServers;
        public int showPrivateServers;
        public string addDefaultParams;
        public int queryTimeout;
        public int useLogFile;
        private void InitializeComponent()
        {
            this.optionsButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // optionsButton
            // 
            this.optionsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.optionsButton.Location = new System.Drawing.Point(12, 12);
            this.optionsButton.Name = "optionsButton";
            this.optionsButton.Size = new System.Drawing.Size(120, 38);
            this.optionsButton.TabIndex = 0;
            this.optionsButton.Text = "&Options";
            this.optionsButton.UseVisualStyleBackColor = true;
            this.optionsButton.Click += new System.EventHandler(this.optionsButton_Click);
            // 
            // ServerList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(this.optionsButton);
            this.Name = "ServerList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MOH Query";
            this.ResumeLayout(false);
        }
        public ServerList()
        {
            InitializeComponent();
            readOptions();
        }
        private void optionsButton_Click(object sender, EventArgs e)
        {
            using (Options options = new Options(this))
            {
                options.ShowDialog();
            }
            readOptions();
        }

        /// <summary>
        /// Reads the line that Options writes: path, skip intro, refresh minutes, show empty,
        /// disable auto refresh, show offline, show local IP, extra parameters, query timeout in
        /// seconds, logging. An empty field, or no file at all, gives the default. The path and the
        /// parameters hold a comma as %2C and % as %25.
        /// </summary>
        private void readOptions()
        {
            string[] field = File.Exists(optionsFile) ? File.ReadAllText(optionsFile).Split(',') : new string[10];
            MOHAAPath = (field[0] ?? string.Empty).Replace("%2C", ",").Replace("%25", "%");
            skipIntro = intField(field[1], 0);
            timerCurrentMinutes = intField(field[2], 5);
            showEmptyServers = intField(field[3], 0);
            timerEnabledOption = intField(field[4], 0) == 1 ? 0 : 1;
            showOfflineServers = intField(field[5], 0);
            showPrivateServers = intField(field[6], 0);
            addDefaultParams = (field[7] ?? string.Empty).Replace("%2C", ",").Replace("%25", "%");
            queryTimeout = string.IsNullOrEmpty(field[8]) ? 1500 : Convert.ToInt32(field[8]) * 1000;
            useLogFile = intField(field[9], 0);
        }
        private static int intField(string text, int defaultValue)
        {
            return string.IsNullOrEmpty(text) ? defaultValue : Convert.ToInt32(text);
        }
        public bool isInteger(string text)
        {
            int number;
            return int.TryParse(text, out number);
        }

        /// <summary>
        /// Reads the game's folder from its App Paths entry in the registry into MOHAAPath.
        /// </summary>
        public void detectMOHAAPath()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\MOHAA.exe"))
            {
                object path = (key == null) ? null : key.GetValue("Path");
                if (path == null)
                {
                    MessageBox.Show("MOHAA was not found in the registry. Use Browse to choose its folder.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MOHAAPath = path.ToString();
                }
            }
        }
    }
}
