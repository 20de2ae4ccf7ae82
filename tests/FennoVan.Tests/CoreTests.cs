/*
 * Tests saving and reloading the settings file, its recovery from a backup or from defaults, the
 * event log file and the credential encoding, each in a fresh temporary app folder. InFolder
 * points App.AppPath at a new unique folder and, in a finally block, puts back the path,
 * App.Settings and EventLog.FilePath, so even a failing test leaves the shared static state as it
 * found it. Start builds a SettingsXml and awaits Initialize as a cold start does, so calling it
 * twice in one folder models a restart that reads what the first instance saved. Tests that need
 * App.Settings assign it themselves, because InFolder only restores the old value afterwards.
 */
using FennoVan;
using Xunit;

namespace FennoVan.Tests;

/// <summary>
/// The app's settings file, its backup and the event log, each in a fresh app folder. The app's
/// folder and settings are put back afterwards for the other tests of the collection.
/// </summary>
[Collection("App")]
public class CoreTests
{
    /// <summary>
    /// The Guid keeps repeated or concurrent runs from sharing a settings file; the folder is
    /// created here and not deleted afterwards.
    /// </summary>
    static async Task InFolder(Func<Task> Test)
    {
        // These values are captured before the swap so the finally block can restore them; the log
        // path is included so a test that opens the log cannot leave it pointing into the temp
        // folder.
        string SavedPath = App.AppPath;
        SettingsXml SavedSettings = App.Settings;
        string SavedLog = EventLog.FilePath;
        App.AppPath = Path.Combine(Path.GetTempPath(), "FennoVanCoreTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(App.AppPath);
        try
        {
            await Test();
        }
        finally
        {
            App.AppPath = SavedPath;
            App.Settings = SavedSettings;
            EventLog.FilePath = SavedLog;
        }
    }

    static async Task<SettingsXml> Start()
    {
        var Settings = new SettingsXml();
        await Settings.Initialize();
        return Settings;
    }

    [Fact]
    public Task SettingsSurviveARestart() => InFolder(async () =>
    {
        var Settings = await Start();
        Assert.Equal(Apps.Apps, Settings.Data.SelectedApp);     // a new install asks for the app
        Assert.True(Settings.Data.ShowEULA);

        Settings.Data.SelectedApp = Apps.Yachts;
        Settings.Data.EmailAddress = "skipper@example.com";
        Settings.Data.NightBeginTime = new TimeSpan(21, 30, 0);
        Settings.Data.TPMSAxles[1].Tires = 4;
        // IsUpdated is set by hand so the assertion after Save can show that a successful
        // Save(false) clears it.
        Settings.IsUpdated = true;
        Assert.True(await Settings.Save(false));
        Assert.False(Settings.IsUpdated);

        // A second instance in the same folder reads the file written above. Its DeviceId must
        // equal the first one's, so the id comes from the file rather than being made anew.
        var Restarted = await Start();
        Assert.Equal(Apps.Yachts, Restarted.Data.SelectedApp);
        Assert.Equal("skipper@example.com", Restarted.Data.EmailAddress);
        Assert.Equal(new TimeSpan(21, 30, 0), Restarted.Data.NightBeginTime);
        Assert.Equal(4, Restarted.Data.TPMSAxles[1].Tires);
        Assert.Equal(Settings.Data.DeviceId, Restarted.Data.DeviceId);
        Assert.False(Restarted.IsCorrupted);
    });

    [Fact]
    public Task CorruptedSettingsAreRestoredFromTheBackup() => InFolder(async () =>
    {
        var Settings = await Start();
        Settings.Data.EmailAddress = "driver@example.com";
        Assert.True(await Settings.Save(false));

        // The saved file is overwritten with truncated XML. The restart below still gets the email
        // back, so Save must also have written a backup. The broken file is kept aside under a
        // .corrupted suffix.
        File.WriteAllText(Settings.FilePath, "<SettingsData><EmailAddress>broken");

        var Restarted = await Start();
        Assert.True(Restarted.IsRestored);
        Assert.False(Restarted.IsCorrupted);
        Assert.Equal("driver@example.com", Restarted.Data.EmailAddress);
        Assert.True(File.Exists(Settings.FilePath + ".corrupted"));
    });

    [Fact]
    public Task CorruptedSettingsWithoutABackupStartAgainFromDefaults() => InFolder(async () =>
    {
        // An unparsable file is written under SettingsFileName plus .xml with no backup beside it.
        // Initialize has nothing to restore, so it falls back to defaults and SelectedApp is back
        // at Apps.Apps.
        File.WriteAllText(Path.Combine(App.AppPath, SettingsXml.SettingsFileName + ".xml"), "not xml");

        var Settings = await Start();
        Assert.True(Settings.IsCorrupted);      // the user is told the settings were reset
        Assert.Equal(Apps.Apps, Settings.Data.SelectedApp);

        // A dash file is never deleted, so without a backup it is rebuilt once and reported.
        Directory.CreateDirectory(Path.Combine(App.AppPath, "Dashes"));
        File.WriteAllText(Path.Combine(App.AppPath, "Dashes", "Dash.xml"), "<tf><GaugesParametersArray>broken");
        var Dash = new DashXml();
        await Dash.Initialize(typeof(DashXml.tf), Path.Combine("Dashes", "Dash"), true);
        Assert.True(Dash.IsCorrupted);
    });

    [Fact]
    public Task AnAlertWithNothingAudibleReturnsAtOnce() => InFolder(async () =>
    {
        // App.Settings is replaced and its alert text and file are emptied, so the configured
        // alert has neither speech text nor a sound file.
        App.Settings = await Start();
        App.Settings.Data.AudioAlert.TTSText = "";
        App.Settings.Data.AudioAlert.File = "";
        var Player = new Audio();

        // Muted file with no speech text, then speech text at volume 0 with no file: nothing plays.
        var Play = Task.Run(() => Player.Play("Ringtone.mp3", 1, 0, "", Audio.PitchDefault, 50));
        // Play runs on a pool thread and races a 5 second delay. Assert.Same passes only if Play
        // finished first, so a call that waits for playback fails the test instead of hanging it.
        Assert.Same(Play, await Task.WhenAny(Play, Task.Delay(5000)));
        Play = Task.Run(() => Player.Play("", 1, 50, "Hello", Audio.PitchDefault, 0));
        Assert.Same(Play, await Task.WhenAny(Play, Task.Delay(5000)));
    });

    [Fact]
    public Task TheEventLogRecordsAMessageInItsFile() => InFolder(async () =>
    {
        EventLog.Open();
        Assert.Equal("", EventLog.ErrorMessage);

        // AllowTimer: false keeps this entry independent of the timer that writes the second one.
        EventLog.LogMessage("Core test - adapter found", false, AllowTimer: false);
        EventLog.LogMessage("Core test - save failed", new IOException("disk full"), true, true, true, true);
        await Task.Delay(500);  // the second entry is written by the log's timer

        string[] Lines = File.ReadAllLines(Path.Combine(App.AppPath, Const.EventLogName));
        // Info entries end with the message. Error entries add the exception message after a
        // further " - ", so they are matched with Contains.
        Assert.Contains(Lines, Line => Line.EndsWith(" Info - Core test - adapter found"));
        Assert.Contains(Lines, Line => Line.Contains(" Error - Core test - save failed - disk full"));

        // Clear must empty the file rather than delete it, because FileInfo.Length on the same
        // path is expected to be 0.
        Assert.True(EventLog.Clear());
        Assert.Equal(0, new FileInfo(EventLog.FilePath).Length);
    });

    [Fact]
    public Task TheAdapterCredentialIsEncodedReversibly() => InFolder(async () =>
    {
        App.Settings = await Start();
        App.Settings.Data.UserNamePassword = Encryption.EncryptUserNamePassword("fleet", "p:ss");
        // The stored bytes must differ from the plain UTF-8 of "name:password", so the pair is not
        // kept as plain text.
        Assert.NotEqual(System.Text.Encoding.UTF8.GetBytes("fleet:p:ss"), App.Settings.Data.UserNamePassword);

        string UserName = "", Password = "";
        // The only inputs are empty ref strings, so the values come from the stored
        // App.Settings.Data.UserNamePassword. The password contains a colon, so the pair must be
        // split at the first colon only.
        Encryption.DecryptUserNamePassword(ref UserName, ref Password);
        Assert.Equal("fleet", UserName);
        Assert.Equal("p:ss", Password);
        // Encrypting the rejoined pair gives the stored bytes again, so the encoding is
        // deterministic. An empty name and password join to an empty string, not to a lone colon.
        Assert.Equal(App.Settings.Data.UserNamePassword, Encryption.EncryptBytes(Encryption.GetUserNamePassword(UserName, Password)));
        Assert.Equal("", Encryption.GetUserNamePassword("", ""));
    });
}
