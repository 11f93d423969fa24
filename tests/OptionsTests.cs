/*
 * Drives the options dialog end to end through the real forms. Each test writes or deletes the
 * options file, builds a ServerList and clicks its Options button, which opens the dialog modally.
 * Work on the dialog runs from a timer tick inside that modal loop. A second timer accepts every
 * other dialog that appears and records its caption and text in dialogs for assertions. Private
 * controls are reached by reflection on their field names, and the constructor and Dispose reset
 * the options file, game folder and registry key around each test, since xUnit builds a new
 * instance per test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using MOHQueryLauncher;
using Xunit;

// The tests share the options file, the registry and the startup shortcut: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OptionsTests : IDisposable
{
    const string AppPathsKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\MOHAA.exe";
    /// <summary>
    /// Building a ServerList here also runs readOptions against whatever file exists; only the path
    /// is kept.
    /// </summary>
    readonly string optionsFile = new ServerList().optionsFile;
    readonly string gameDir = Path.Combine(Path.GetTempPath(), "moh-test-game");
    readonly List<string> dialogs = new List<string>();
    /// <summary>
    /// A Windows Forms timer ticks on the UI thread, so it still fires inside the message loop that
    /// a modal ShowDialog runs.
    /// </summary>
    readonly Timer dismisser = new Timer { Interval = 50 };

    public OptionsTests()
    {
        // Every test starts with no options file, so readOptions falls back to its defaults unless
        // the test writes one.
        File.Delete(optionsFile);
        Directory.CreateDirectory(gameDir);
        DismissDialogs();
    }

    public void Dispose()
    {
        dismisser.Dispose();
        // The list is copied first because closing a form removes it from OpenForms while it is
        // being walked.
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
        File.Delete(optionsFile);
        Directory.Delete(gameDir, true);
        // Passing false means no exception is thrown when the key was never created.
        Registry.LocalMachine.DeleteSubKey(AppPathsKey, false);
    }

    static T Get<T>(object owner, string field)
    {
        // Reads a private instance field by name; with a wrong name GetField returns null and the
        // GetValue call throws.
        return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    // Mono has no Startup folder: point the dialog at a temporary one.
    string Shortcut(Options options)
    {
        // This must run before saving, so that the save writes or deletes the shortcut in gameDir.
        options.GetType().GetField("pathToStartUp", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(options, gameDir);
        return Path.Combine(gameDir, "mohquery.lnk");
    }

    // Clicks Options on the server list and runs act on the dialog once it shows; a failure in
    // act closes the dialog and is thrown once the click returns.
    static void WithOptions(ServerList list, Action<Options> act)
    {
        Exception failure = null;
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            Options options = Application.OpenForms.OfType<Options>().FirstOrDefault(f => f.Visible);
            // Until the dialog shows, ticks find nothing and wait for the next one.
            if (options == null) return;
            // The timer is stopped before act runs, so a slow act, or a dialog it opens, does not
            // enter this handler twice.
            timer.Stop();
            try { act(options); }
            catch (Exception ex) { failure = ex; options.Close(); }
        };
        timer.Start();
        list.Show();
        // Returns only after the dialog closes, because the click handler blocks in ShowDialog;
        // act must end by closing or saving, or the test hangs.
        Get<Button>(list, "optionsButton").PerformClick();
        timer.Dispose();
        // Rethrown here, after the click has returned, so the failure reaches xUnit from the
        // test's own call.
        if (failure != null) throw failure;
    }

    // Accepts every MessageBox, success and folder dialog that shows, noting "caption: text".
    void DismissDialogs()
    {
        // Each form is clicked once: Add returns false for a form already handled.
        HashSet<Form> handled = new HashSet<Form>();
        dismisser.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // Only visible forms with an accept button are dismissed, which leaves out the
                // main window and the dialog under test.
                if (form is Options || form is ServerList || !form.Visible || form.AcceptButton == null || !handled.Add(form)) continue;
                // If the form has a private msgbox_text field, its value is recorded; otherwise
                // the label texts are joined with spaces.
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                dialogs.Add(form.Text + ": " + (text != null ? text.GetValue(form) : string.Join(" ", form.Controls.OfType<Label>().Select(l => l.Text))));
                form.AcceptButton.PerformClick();
            }
        };
        dismisser.Start();
    }

    [Fact]
    public void Start_ReadsOptionsFile()
    {
        // Fields in order: path, 1, 10, 1, disable auto refresh 1, 1, 1, parameters, timeout 3,
        // logging 1.
        File.WriteAllText(optionsFile, gameDir + ",1,10,1,1,1,1,+set fps 1,3,1");
        ServerList list = new ServerList();
        Assert.Equal(gameDir, list.MOHAAPath);
        // Disable auto refresh 1 inverts to timerEnabledOption 0, and a 3-second timeout becomes
        // 3000.
        Assert.Equal(new[] { 1, 10, 1, 0, 1, 1, 3000, 1 }, new[] { list.skipIntro, list.timerCurrentMinutes, list.showEmptyServers, list.timerEnabledOption, list.showOfflineServers, list.showPrivateServers, list.queryTimeout, list.useLogFile });
        Assert.Equal("+set fps 1", list.addDefaultParams);
    }

    [Fact]
    public void Start_EmptyFieldsAndNoFileGiveDefaults()
    {
        // Empty fields 1, 2 and 8 take the defaults 0, 5 and 1500; field 4 is 0, which inverts to
        // timerEnabledOption 1.
        File.WriteAllText(optionsFile, ",,,0,0,0,0,,,0");
        ServerList fromEmptyFields = new ServerList();
        File.Delete(optionsFile);
        // The second ServerList reads with no file, so every one of its ten fields is null.
        foreach (ServerList list in new[] { fromEmptyFields, new ServerList() })
        {
            Assert.Equal("", list.MOHAAPath);
            Assert.Equal("", list.addDefaultParams);
            Assert.Equal(new[] { 0, 5, 0, 1, 0, 0, 1500, 0 }, new[] { list.skipIntro, list.timerCurrentMinutes, list.showEmptyServers, list.timerEnabledOption, list.showOfflineServers, list.showPrivateServers, list.queryTimeout, list.useLogFile });
        }
    }

    [Fact]
    public void OpenOptions_ShowsServerListValues()
    {
        File.WriteAllText(optionsFile, gameDir + ",1,10,1,1,1,1,+set fps 1,3,1");
        WithOptions(new ServerList(), options =>
        {
            // The timeout shows in seconds, 3, although ServerList holds 3000.
            Assert.Equal(new[] { gameDir, "10", "+set fps 1", "3" }, new[] { "mohPathTxt", "refreshMinutes", "addCmdTxt", "queryTimeoutTxt" }.Select(n => Get<TextBox>(options, n).Text));
            Assert.All(new[] { "skipIntroCB", "showEmptyCB", "disableAutoRefreshCB", "showOfflineCB", "showLocalIPCB", "enableLogCB" }, n => Assert.True(Get<CheckBox>(options, n).Checked, n));
            // Start with Windows is not among the file's ten fields, so setting every flag leaves
            // it unticked.
            Assert.False(Get<CheckBox>(options, "startCB").Checked);
            options.Close();
        });
    }

    [Fact]
    public void Save_WritesLineAndNextOpeningShowsIt()
    {
        ServerList list = new ServerList();
        Options saved = null;
        WithOptions(list, options =>
        {
            saved = options;
            Get<TextBox>(options, "mohPathTxt").Text = "C:\\Games\\MOH, AA";
            Get<TextBox>(options, "refreshMinutes").Text = "7";
            Get<TextBox>(options, "addCmdTxt").Text = "+set fps 1,+set name 50%";
            Get<TextBox>(options, "queryTimeoutTxt").Text = "4";
            Get<CheckBox>(options, "disableAutoRefreshCB").Checked = true;
            Get<CheckBox>(options, "enableLogCB").Checked = true;
            Get<Button>(options, "saveButton").PerformClick();
        });
        // Commas become %2C and % becomes %25, so the line still splits into ten fields; disable
        // auto refresh writes 1 into the fifth field, and boxes left empty stay empty.
        Assert.Equal("C:\\Games\\MOH%2C AA,,7,0,1,0,0,+set fps 1%2C+set name 50%25,4,1", File.ReadAllText(optionsFile));
        Assert.Equal(new[] { "Success: Your options have been successfully saved!" }, dialogs);
        // The using block in optionsButton_Click disposed the dialog after ShowDialog returned.
        Assert.True(saved.IsDisposed);
        WithOptions(list, options =>
        {
            // readOptions decodes %2C before %25, which gives back the typed text.
            Assert.Equal(new[] { "C:\\Games\\MOH, AA", "7", "+set fps 1,+set name 50%", "4" }, new[] { "mohPathTxt", "refreshMinutes", "addCmdTxt", "queryTimeoutTxt" }.Select(n => Get<TextBox>(options, n).Text));
            Assert.True(Get<CheckBox>(options, "disableAutoRefreshCB").Checked);
            Assert.True(Get<CheckBox>(options, "enableLogCB").Checked);
            options.Close();
        });
    }

    [Theory]
    [InlineData("3", "", "Info: Minutes must be greater than or equal to 5.  The list will refresh in 5 minutes by default.")]
    [InlineData("abc", "", "Info: abc is not a valid number!")]
    [InlineData("", "1", "Info: 1 is not a valid number!")]
    [InlineData("", "2.5", null)]
    public void Save_RejectedValuesGiveEmptyFields(string minutes, string timeout, string message)
    {
        WithOptions(new ServerList(), options =>
        {
            Get<TextBox>(options, "refreshMinutes").Text = minutes;
            Get<TextBox>(options, "queryTimeoutTxt").Text = timeout;
            Get<Button>(options, "saveButton").PerformClick();
        });
        // The rejected text is saved as an empty field, which reads back as the default of 5
        // minutes or 1500 ms.
        Assert.Equal(",,,0,0,0,0,,,0", File.ReadAllText(optionsFile));
        // A rejected value gives two entries, the info box and then the success box; 2.5 is
        // refused without a message, leaving only the success box.
        Assert.Equal(message == null ? 1 : 2, dialogs.Count);
        if (message != null) Assert.StartsWith(message, dialogs[0]);
    }

    [Fact]
    public void Detect_FillsPathFromRegistry()
    {
        // Creating a key under HKLM needs write rights there; Dispose removes the key afterwards.
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(AppPathsKey))
        {
            key.SetValue("Path", gameDir);
        }
        WithOptions(new ServerList(), options =>
        {
            Get<Button>(options, "detectMOHAAPathFromRegistryButton").PerformClick();
            Assert.Equal(gameDir, Get<TextBox>(options, "mohPathTxt").Text);
            options.Close();
        });
        Assert.Empty(dialogs);
    }

    [Fact]
    public void Detect_WithoutRegistryEntrySaysSoAndKeepsPath()
    {
        // Removes any key left behind by an earlier run.
        Registry.LocalMachine.DeleteSubKey(AppPathsKey, false);
        // The preloaded path shows that a failed detection leaves the box unchanged.
        File.WriteAllText(optionsFile, gameDir + ",,,0,0,0,0,,,0");
        WithOptions(new ServerList(), options =>
        {
            Get<Button>(options, "detectMOHAAPathFromRegistryButton").PerformClick();
            Assert.Equal(gameDir, Get<TextBox>(options, "mohPathTxt").Text);
            options.Close();
        });
        Assert.Equal(new[] { "Error: MOHAA was not found in the registry. Use Browse to choose its folder." }, dialogs);
    }

    [Fact]
    public void Browse_TakesFolderHoldingGame()
    {
        // An empty file named MOHAA.exe is enough for the folder to be accepted.
        File.WriteAllText(Path.Combine(gameDir, "MOHAA.exe"), "");
        WithOptions(new ServerList(), options =>
        {
            // Preset so that the folder dialog, once the dismisser accepts it, returns gameDir.
            Get<FolderBrowserDialog>(options, "folderBrowserDialog").SelectedPath = gameDir;
            Get<Button>(options, "browseButton").PerformClick();
            Assert.Equal(gameDir, Get<TextBox>(options, "mohPathTxt").Text);
            options.Close();
        });
        // The single entry is the folder dialog itself.
        Assert.Single(dialogs);
    }

    [Fact]
    public void Browse_RefusesFolderWithoutGame()
    {
        WithOptions(new ServerList(), options =>
        {
            Get<FolderBrowserDialog>(options, "folderBrowserDialog").SelectedPath = gameDir;
            Get<Button>(options, "browseButton").PerformClick();
            Assert.Equal("", Get<TextBox>(options, "mohPathTxt").Text);
            options.Close();
        });
        // Last, because the folder dialog is recorded before the error.
        Assert.Equal("Error: " + gameDir + " is not a valid MOHAA directory. No binary found.", dialogs.Last());
    }

    [Fact]
    public void StartWithWindows_WritesShortcutAndUntickingDeletesIt()
    {
        ServerList list = new ServerList();
        string shortcut = null;
        WithOptions(list, options =>
        {
            shortcut = Shortcut(options);
            Get<CheckBox>(options, "startCB").Checked = true;
            Get<Button>(options, "saveButton").PerformClick();
        });
        byte[] link = File.ReadAllBytes(shortcut);
        // The header size is at offset 0 and the shell link CLSID occupies offsets 4 to 19.
        Assert.Equal(0x4C, BitConverter.ToInt32(link, 0));
        Assert.Equal(new Guid("00021401-0000-0000-C000-000000000046"), new Guid(link.Skip(4).Take(16).ToArray()));
        // The string data after the header decodes as UTF-16, and each 16-bit count becomes one
        // stray character, so only containment is checked.
        Assert.Contains(Application.ExecutablePath, Encoding.Unicode.GetString(link, 0x4C, link.Length - 0x4C));
        WithOptions(list, options =>
        {
            Shortcut(options);
            Get<CheckBox>(options, "startCB").Checked = false;
            Get<Button>(options, "saveButton").PerformClick();
        });
        Assert.False(File.Exists(shortcut));
        // dialogs[0] is the success message from the first save.
        Assert.StartsWith("Success: The startup entry for the Medal of Honor: Query Client was successfully deleted.", dialogs[1]);
    }
}
