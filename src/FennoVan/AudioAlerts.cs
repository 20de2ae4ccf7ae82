/*
 * Drives a settings page that edits one audio alert: whether it shows, warm-up time, repeat count,
 * duration, a sound file with its volume, and text-to-speech text, pitch and volume. Query
 * attributes supply the page title, gauge id, the AudioAlert being edited and the app-wide or
 * whole-dash mode. ShowAlertData copies the alert into fields and controls, each Edit_ method
 * parses, defaults and clamps one control back into its field, and CheckForUpdates compares the
 * fields with the loaded Range and RangeAlert to enable Update and Restore. UpdateAlerts writes
 * the fields back and then saves to app settings, to every dash gauge, or leaves the change on
 * AudioAlert for a single gauge.
 */
namespace FennoVan;

using System.Globalization;

#nullable disable

public partial class AudioAlerts : BasePage, IQueryAttributable
{
    /// <summary>
    /// Gauge looked up from GaugeId, used when resetting a single gauge's alert; it stays unset
    /// when GaugeId is negative.
    /// </summary>
    private BfVehicleDash.GaugesParameter GaugesParameter;
    private string PageTitleText = "";
    /// <summary>
    /// Working copies of AudioAlert.Range and its Alert taken by GetAlertData; CheckForUpdates
    /// compares edits against them and UpdateAlerts writes edits into them.
    /// </summary>
    private Audio.Alert RangeAlert = new Audio.Alert();
    private Range Range = new Range();
    private string TTSGaugeName = "";

    /// <summary>
    /// Negative values mean no single gauge is being edited, so no gauge parameter is fetched.
    /// </summary>
    private long GaugeId;
    private bool ShowAlert;
    private string AudioFileName = "";
    private int WarmUpTime;
    private int AlertCount;
    private double AlertDuration;
    private double AudioVolume;
    private string TTSText = "";
    private double TTSPitch;
    private double TTSVolume;

    /// <summary>
    /// True while PlayAlert is running, so a second press of the play button stops playback instead
    /// of starting another.
    /// </summary>
    private bool IsPlayingAlert;
    /// <summary>
    /// Mode flags: app-wide alerts, alerts for all dash gauges, or, when neither is set, the alert
    /// of the single gauge named by GaugeId.
    /// </summary>
    private bool IsAppAlerts;
    private bool IsDashAlerts;
    private bool IsEditingPage;
    /// <summary>
    /// Set by CheckForUpdates when any edited field differs from the loaded alert; OnNavigate uses
    /// it to offer a save.
    /// </summary>
    private bool IsUpdated;
    /// <summary>
    /// Result of the last file browse, read by BrowseAudioFile after BrowseFile succeeds.
    /// </summary>
    private App.FileDataContents AudioFileData;
    private AudioAlert AudioAlert = new AudioAlert();

    /// <summary>
    /// Placeholders in localized help text that ShowPage replaces with the default duration (30)
    /// and the default sound file name.
    /// </summary>
    private const string DefaultDurationToken = "#DefaultDuration#";
    private const string DefaultAudioFileToken = "#DefaultAudioFile#";

    public AudioAlerts()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Expects the parameter object under the "AudioAlerts" key. Clearing the dictionary at the end
    /// makes a later call with the same dictionary return at the count check, so these values are
    /// not reapplied over the page's state.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> Parameters)
    {
        if (Parameters.Count == 0)
        {
            return;
        }

        var Parms = Parameters["AudioAlerts"] as AudioAlertsParms;
        PageTitleText = Parms.PageTitle;
        GaugeId = Parms.GaugeId;
        AudioAlert = Parms.AudioAlert;
        IsAppAlerts = Parms.IsAppAlerts;
        IsDashAlerts = Parms.IsDashAlerts;

        if (GaugeId >= 0)
        {
            GaugesParameter = App.VehicleDash.GetParameter(GaugeId);
        }

        Parameters.Clear();
    }

    public override async Task<bool> OnStart()
    {
        if (!await base.OnStart())
        {
            return false;
        }

        ShowAlertData();
        return true;
    }

    /// <summary>
    /// Passes true for IgnoreAlerts to the base whatever the caller gave.
    /// </summary>
    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        await base.OnStartup(true);
    }

    /// <summary>
    /// Mode is also inferred from the page the user came from, in addition to the query values;
    /// these flags are only ever set here, never cleared.
    /// </summary>
    public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
    {
        if (App.CurrentAppPage == App.Pages.Settings1)
        {
            IsAppAlerts = true;
        }
        else if (App.CurrentAppPage == App.Pages.DashCustomize)
        {
            IsDashAlerts = true;
        }

        if (!await base.OnAppearingAsync(true))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Leaving the page first validates every field; any invalid entry keeps the user on the page.
    /// After navigation, unsaved changes are offered for saving with app-wide or range wording
    /// depending on the mode.
    /// </summary>
    public override async Task<bool> OnNavigate()
    {
        if (!await EditPage())
        {
            return false;
        }

        ClosePage();
        await base.OnNavigate();

        if (IsUpdated)
        {
            string Description;

            if (IsAppAlerts)
            {
                Description = Language.Base.AudioAlert_AudioAlertsSave;
            }
            else
            {
                Description = Language.Base.AudioAlert_RangeAlertsSave;
            }

            if (await Alert.ShowConfirmAlertYesNo(PageTitleText, Description))
            {
                await UpdateAlerts();
            }
        }

        return true;
    }

    /// <summary>
    /// Fills labels, help text and values for every control. IsUpdated is cleared before
    /// SetControlLayouts so Restore starts disabled. On any exception the error is reported by
    /// email, noting a null AudioAlert if that is the case, and the page navigates back.
    /// </summary>
    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        try
        {
            await base.ShowPage(this, this.PageScrollView);

            //Set page text and size
            Controls.PageTextSize = TextSizes.TextSettings;
            this.PageTitle.SetProperties(PageTitleText);

            AlertShowCheckBox.SetProperties(ShowAlert, Language.Base.AudioAlert_Show, AudioAlert.AlertShowText);

            AlertWarmUpLink.SetProperties(Language.Base.AudioAlert_WarmUp, Language.Base.AudioAlert_WarmUpText, WarmUpTime);

            var Text = Language.Base.AudioAlert_CountText;
            Text += Language.Base.AudioAlert_CountText1;
            AlertCountLink.SetProperties(Language.Base.AudioAlert_Count, Text, AlertCount);

            // The duration help text shows 30, the same default that Edit_AlertDuration and
            // GetAlertData apply.
            AlertDurationLink.SetProperties(Language.Base.AudioAlert_Duration, Language.Base.AudioAlert_DurationText.Replace(DefaultDurationToken, 30d.ToString()), AlertDuration);

            AudioFileLink.ViewLayout = AudioFileView;
            Text = Language.Base.AudioAlert_FileText;
            Text += Language.Base.AudioAlert_FileTextDefault.Replace(DefaultAudioFileToken, "Ringtone.mp3");
            AudioFileLink.SetProperties(Language.Base.AudioAlert_File, Text);

            AudioFileEntry.SetProperties(AudioFileName);

            AudioVolumeLink.SetProperties(Language.Base.AudioAlert_Volume, Language.Base.AudioAlert_VolumeText, AudioVolume);

            TTSTextLink.SetProperties(Language.Base.AudioAlert_TTS, Language.Base.AudioAlert_TTSText);
            TTSTextLink.Placeholder = Language.Base.AudioAlert_TTSPlaceHolder;

            TTSPitchLink.SetProperties(Language.Base.AudioAlert_TTSPitch, Language.Base.AudioAlert_TTSPitchText, TTSPitch);

            TTSVolumeLink.SetProperties(Language.Base.AudioAlert_TTSVolume, Language.Base.AudioAlert_TTSVolumeText, TTSVolume);

            SilentBackgroundCheckBox.SetProperties(App.Settings.Data.SilentBackground, Language.Base.Settings_SilentBackground, Language.Base.Settings_SilentBackgroundText);

            LineSeparator01.SetColors();
            LineSeparator02.SetColors();

            //Set page buttons
            AudioBrowse.Text = Language.Base.AudioAlert_BrowseButton;
            UpdateButton.Text = Language.Base.AudioAlert_UpdateButton;
            AlertPlay.Text = Language.Base.AudioAlert_PlayButton;
            AlertReset.Text = Language.Base.AudioAlert_ResetButton;
            AlertRestore.Text = Language.Base.AudioAlert_RestoreButton;

            IsUpdated = false;
            UpdateButton.IsEnabled = false;
            SetControlLayouts();
        }
        catch (Exception ex)
        {
            var ExMessage = $"{nameof(AudioAlerts)} ShowPage - GaugeId={GaugeId.ToString()}";
            if (AudioAlert == null)
            {
                ExMessage += ", AudioAlert is null";
            }

            await Email.SendException(ExMessage, ex, Helper.GetMethodTrace());

            await App.NavigateBack();
        }
    }

    private void ClosePage()
    {
        AudioFileLink.Close();
    }

    /// <summary>
    /// Passes false for IsMoreDataToConnect to the base, whatever the caller gave.
    /// </summary>
    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// App-wide alerts hide warm-up, count and duration, and only they show the silent-background
    /// option; dash alerts also hide warm-up. The show checkbox is always visible for a TPMS icon
    /// gauge; otherwise it is hidden only for app alerts whose Range.Value equals App.ID.NotSet.
    /// </summary>
    private void SetControlLayouts()
    {
        if (IsAppAlerts)
        {
            AlertWarmUpLink.IsVisible = false;
            AlertCountLink.IsVisible = false;
            AlertDurationLink.IsVisible = false;
        }
        else
        {
            SilentBackgroundCheckBox.IsVisible = false;

            if (IsDashAlerts)
            {
                AlertWarmUpLink.IsVisible = false;
            }
        }

        if (AudioAlert.IsAlertIconTPMSGauge)
        {
            AlertShowCheckBox.IsVisible = true;
        }
        else
        {
            AlertShowCheckBox.IsVisible = !IsAppAlerts || AudioAlert.Range.Value != App.ID.NotSet;
        }

        AlertPlay.IsEnabled = AudioFileName != "" || TTSText != "";
        AlertRestore.IsEnabled = IsUpdated;
    }

    public override async Task DisplayData()
    {
        SetPlayButton();
    }

    /// <summary>
    /// Runs every field edit in a fixed order and stops at the first failure, so fields after the
    /// failing one keep their earlier values. IsEditingPage is true only while this runs. When
    /// App.ResetApp is set, nothing is edited and true is returned.
    /// </summary>
    private async Task<bool> EditPage()
    {
        try
        {
            IsEditingPage = true;

            if (App.ResetApp)
            {
                return true;
            }

            Edit_AlertShow();

            if (!await Edit_AlertWarmUp())
            {
                return false;
            }

            if (!await Edit_AlertCount())
            {
                return false;
            }

            if (!await Edit_AlertDuration())
            {
                return false;
            }

            if (!await Edit_AudioFile())
            {
                return false;
            }

            if (!await Edit_AudioVolume())
            {
                return false;
            }

            Edit_TTSText();

            if (!await Edit_TTSPitch())
            {
                return false;
            }

            if (!await Edit_TTSVolume())
            {
                return false;
            }

            CheckForUpdates();

            return true;

        }
        finally
        {
            IsEditingPage = false;
        }
    }

    private void Edit_AlertShow()
    {
        ShowAlert = AlertShowCheckBox.IsChecked;
    }

    private async Task<bool> Edit_AlertWarmUp()
    {
        // A blank entry takes the dash-wide default warm-up time. A negative result from EditInt32
        // counts as a failed edit.
        if (AlertWarmUpLink.EntryText.Trim() == "")
        {
            WarmUpTime = App.VehicleDash.Data.RangeAlert.WarmUpTime;
        }
        else
        {
            WarmUpTime = await Controls.EditInt32(AlertWarmUpLink, Language.Base.AudioAlert_WarmUp);

            if (WarmUpTime < 0)
            {
                return false;
            }
        }

        // Writes the accepted value back so the control shows the defaulted or parsed number.
        AlertWarmUpLink.EntryText = WarmUpTime.ToString();
        return true;
    }

    private async Task<bool> Edit_AlertCount()
    {
        // Blank gives 1 and a parsed 0 is raised to 1, so the count is at least 1: "0" becomes 1,
        // "3" stays 3.
        if (AlertCountLink.EntryText.Trim() == "")
        {
            AlertCount = 1;
        }
        else
        {
            AlertCount = await Controls.EditInt32(AlertCountLink, Language.Base.AudioAlert_Count);

            if (AlertCount < 0)
            {
                return false;
            }
        }

        if (AlertCount < 1)
        {
            AlertCount = 1;
        }

        AlertCountLink.EntryText = AlertCount.ToString();
        return true;
    }

    private async Task<bool> Edit_AlertDuration()
    {
        // Blank or 0 both become 30, while a negative result from EditDouble fails the edit: ""
        // gives 30, "0" gives 30, "12.5" stays 12.5.
        if (AlertDurationLink.EntryText.Trim() == "")
        {
            AlertDuration = 30;
        }
        else
        {
            AlertDuration = await Controls.EditDouble(AlertDurationLink, Language.Base.AudioAlert_Duration, NumberStyles.AllowDecimalPoint);

            if (AlertDuration < 0)
            {
                return false;
            }

            if (AlertDuration == 0)
            {
                AlertDuration = 30;
            }
        }

        AlertDurationLink.EntryText = AlertDuration.ToString();
        return true;
    }

    /// <summary>
    /// A blank name falls back to the bundled "Ringtone.mp3" and is written into the entry. Any
    /// other name must already exist in the alert folder, or the user is told and the edit fails.
    /// </summary>
    private async Task<bool> Edit_AudioFile()
    {
        AudioFileName = AudioFileEntry.Text.Trim();

        if (AudioFileName == "")
        {
            AudioFileName = "Ringtone.mp3";
            AudioFileEntry.Text = AudioFileName;
            return true;
        }

        if (!Helper.FileExists(Audio.AlertFilePath, AudioFileName))
        {
            await Alert.ShowAlert(Language.Base.AudioAlert_File, Language.Base.AudioAlert_FileMissing);
            return false;
        }

        return true;
    }

    private async Task<bool> Edit_AudioVolume()
    {
        // Blank gives 100 and anything above 100 is capped: "150" becomes 100. A volume of 0 is
        // kept, which disables play when there is no usable TTS.
        if (AudioVolumeLink.EntryText.Trim() == "")
        {
            AudioVolume = 100;
        }
        else
        {
            AudioVolume = await Controls.EditDouble(AudioVolumeLink, Language.Base.AudioAlert_Volume, NumberStyles.AllowDecimalPoint);

            if (AudioVolume < 0)
            {
                return false;
            }
        }

        if (AudioVolume > 100)
        {
            AudioVolume = 100;
        }

        AudioVolumeLink.EntryText = AudioVolume.ToString();
        return true;
    }

    private void Edit_TTSText()
    {
        TTSText = TTSTextLink.EntryText.Trim();
    }

    private async Task<bool> Edit_TTSPitch()
    {
        // Blank, 0 or anything above 20 becomes 10, so valid pitches run from just above 0 to 20:
        // "25" gives 10, not 20.
        if (TTSPitchLink.EntryText.Trim() == "")
        {
            TTSPitch = 10;
        }
        else
        {
            TTSPitch = await Controls.EditDouble(TTSPitchLink, Language.Base.AudioAlert_TTSPitch, NumberStyles.AllowDecimalPoint);

            if (TTSPitch < 0)
            {
                return false;
            }
        }

        if (TTSPitch == 0 || TTSPitch > 20)
        {
            TTSPitch = 10;
        }

        TTSPitchLink.EntryText = TTSPitch.ToString();
        return true;
    }

    private async Task<bool> Edit_TTSVolume()
    {
        // Same handling as the audio volume: blank gives 100, values above 100 are capped,
        // negative results fail.
        if (TTSVolumeLink.EntryText.Trim() == "")
        {
            TTSVolume = 100;
        }
        else
        {
            TTSVolume = await Controls.EditDouble(TTSVolumeLink, Language.Base.AudioAlert_TTSVolume, NumberStyles.AllowDecimalPoint);

            if (TTSVolume < 0)
            {
                return false;
            }
        }

        if (TTSVolume > 100)
        {
            TTSVolume = 100;
        }

        TTSVolumeLink.EntryText = TTSVolume.ToString();
        return true;
    }

    /// <summary>
    /// Copies the stored alert into the editing fields. A stored duration of 0 is shown as 30.
    /// </summary>
    private void GetAlertData()
    {
        TTSGaugeName = AudioAlert.TTSGaugeName;
        Range = AudioAlert.Range;
        RangeAlert = Range.Alert;

        ShowAlert = Range.Show;
        WarmUpTime = Range.WarmUpTime;
        AlertCount = RangeAlert.AlertCount;
        AlertDuration = RangeAlert.AlertDuration;

        if (AlertDuration == 0)
        {
            AlertDuration = 30;
        }

        AudioFileName = RangeAlert.File;
        AudioVolume = RangeAlert.AudioVolume;
        TTSText = RangeAlert.TTSText;
        TTSPitch = RangeAlert.Pitch;
        TTSVolume = RangeAlert.TTSVolume;
    }

    /// <summary>
    /// Loads the alert and pushes each field into its control, then recomputes the play button;
    /// used on start, after a reset, and by Restore.
    /// </summary>
    private void ShowAlertData()
    {
        GetAlertData();

        AlertShowCheckBox.IsChecked = ShowAlert;
        AlertWarmUpLink.EntryText = Helper.NumericToString(WarmUpTime, 2, false);
        AlertCountLink.EntryText = Helper.NumericToString(AlertCount, 2, false);
        AlertDurationLink.EntryText = Helper.NumericToString(AlertDuration, 2, false);

        AudioFileEntry.Text = AudioFileName;
        AudioVolumeLink.EntryText = AudioVolume.ToString();

        TTSTextLink.EntryText = TTSText;
        TTSPitchLink.EntryText = TTSPitch.ToString();
        TTSVolumeLink.EntryText = TTSVolume.ToString();

        SetPlayButton();
    }

    /// <summary>
    /// Asks for confirmation first, with an extra warning for app alerts, then resets the app, dash
    /// or single-gauge alert depending on the mode flags.
    /// </summary>
    private async Task ResetAlerts()
    {
        string Message;

        if (IsAppAlerts)
        {
            Message = Language.Base.AudioAlert_ResetAppWarning + Language.Base.AudioAlert_ResetWarning;
        }
        else
        {
            Message = Language.Base.AudioAlert_ResetWarning;
        }

        if (!await Alert.ShowConfirmAlertYesNo(Language.Base.AudioAlert_ResetButton, Message))
        {
            return;
        }

        if (IsAppAlerts)
        {
            await ResetAppAlerts();
        }
        else if (IsDashAlerts)
        {
            await ResetDashAlerts();
        }
        else
        {
            await ResetGaugeAlerts();
        }
    }

    /// <summary>
    /// Besides resetting the alert, deletes every file in the alert folder except "Ringtone.mp3",
    /// then saves to app settings.
    /// </summary>
    private async Task ResetAppAlerts()
    {
        AudioAlert.Range.Alert.Reset();

        foreach (var FileName in Helper.GetFileNames(Audio.AlertFilePath, "", false, Helper.GetFilesOrderBy.Name))
        {
            if (FileName != "Ringtone.mp3")
            {
                Helper.DeleteFile(Audio.AlertFilePath, FileName, false);
            }
        }

        await UpdateAppAlerts();
    }

    /// <summary>
    /// Hides the alert and copies the app-wide sound and TTS settings into it, then applies the
    /// result to every dash gauge and saves.
    /// </summary>
    private async Task ResetDashAlerts()
    {
        AudioAlert.Range.Show = false;
        AudioAlert.Range.Alert.AlertCount = App.Settings.Data.AudioAlert.AlertCount;
        AudioAlert.Range.Alert.AlertDuration = App.Settings.Data.AudioAlert.AlertDuration;
        AudioAlert.Range.Alert.File = App.Settings.Data.AudioAlert.File;
        AudioAlert.Range.Alert.AudioVolume = App.Settings.Data.AudioAlert.AudioVolume;
        AudioAlert.Range.Alert.TTSText = App.Settings.Data.AudioAlert.TTSText;
        AudioAlert.Range.Alert.Pitch = App.Settings.Data.AudioAlert.Pitch;
        AudioAlert.Range.Alert.TTSVolume = App.Settings.Data.AudioAlert.TTSVolume;

        await UpdateDashAlerts();
    }

    /// <summary>
    /// Copies the dash-wide range alert into this gauge's alert, applies it to the one gauge looked
    /// up by GaugeId, and saves the dash.
    /// </summary>
    private async Task ResetGaugeAlerts()
    {
        AudioAlert.Range.Show = App.VehicleDash.Data.RangeAlert.Show;
        AudioAlert.Range.Alert.AlertCount = App.VehicleDash.Data.RangeAlert.Alert.AlertCount;
        AudioAlert.Range.Alert.AlertDuration = App.VehicleDash.Data.RangeAlert.Alert.AlertDuration;
        AudioAlert.Range.Alert.File = App.VehicleDash.Data.RangeAlert.Alert.File;
        AudioAlert.Range.Alert.AudioVolume = App.VehicleDash.Data.RangeAlert.Alert.AudioVolume;
        AudioAlert.Range.Alert.TTSText = App.VehicleDash.Data.RangeAlert.Alert.TTSText;
        AudioAlert.Range.Alert.Pitch = App.VehicleDash.Data.RangeAlert.Alert.Pitch;
        AudioAlert.Range.Alert.TTSVolume = App.VehicleDash.Data.RangeAlert.Alert.TTSVolume;

        App.VehicleDash.UpdateGaugeRanges(GaugesParameter, AudioAlert.Range, AudioAlert, false, false, false);

        await App.VehicleDash.Save(false, false);
    }

    /// <summary>
    /// Records per field on AudioAlert whether the edit differs from the loaded value; AudioAlert
    /// is later passed to UpdateGaugeRanges along with the range. The overall result drives
    /// IsUpdated and the Update and Restore buttons.
    /// </summary>
    private bool CheckForUpdates()
    {
        AudioAlert.UpdateAlertShow = ShowAlert != Range.Show;
        AudioAlert.UpdateAlertWarmUp = WarmUpTime != Range.WarmUpTime;
        AudioAlert.UpdateAlertCount = AlertCount != RangeAlert.AlertCount;
        AudioAlert.UpdateAlertTimeout = AlertDuration != RangeAlert.AlertDuration;
        AudioAlert.UpdateAudioFile = AudioFileName != RangeAlert.File;
        AudioAlert.UpdateAudioVolume = AudioVolume != RangeAlert.AudioVolume;
        AudioAlert.UpdateTTSText = TTSText != RangeAlert.TTSText;
        AudioAlert.UpdateTTSPitch = TTSPitch != RangeAlert.Pitch;
        AudioAlert.UpdateTTSVolume = TTSVolume != RangeAlert.TTSVolume;

        IsUpdated = AudioAlert.UpdateAlertShow || AudioAlert.UpdateAlertWarmUp || AudioAlert.UpdateAlertCount || AudioAlert.UpdateAlertTimeout ||
            AudioAlert.UpdateAudioFile || AudioAlert.UpdateAudioVolume || AudioAlert.UpdateTTSText || AudioAlert.UpdateTTSPitch || AudioAlert.UpdateTTSVolume;

        UpdateButton.IsEnabled = IsUpdated;
        AlertRestore.IsEnabled = IsUpdated;

        return IsUpdated;
    }

    /// <summary>
    /// Writes the edited fields into Range and RangeAlert and assigns them back onto AudioAlert,
    /// then persists only for app or dash mode. The flags are cleared directly, because the loaded
    /// values now match the edits.
    /// </summary>
    private async Task UpdateAlerts()
    {
        Range.Show = ShowAlert;
        Range.WarmUpTime = WarmUpTime;
        RangeAlert.AlertCount = AlertCount;
        RangeAlert.AlertDuration = AlertDuration;
        RangeAlert.File = AudioFileName;
        RangeAlert.AudioVolume = AudioVolume;
        RangeAlert.TTSText = TTSText;
        RangeAlert.Pitch = TTSPitch;
        RangeAlert.TTSVolume = TTSVolume;

        AudioAlert.Range = Range;
        AudioAlert.Range.Alert = RangeAlert;

        if (IsAppAlerts)
        {
            await UpdateAppAlerts();
        }
        else if (IsDashAlerts)
        {
            await UpdateDashAlerts();
        }

        IsUpdated = false;
        UpdateButton.IsEnabled = false;
        AlertRestore.IsEnabled = false;
    }

    /// <summary>
    /// Only the sound file, volume and TTS settings go to app settings; show, warm-up, count and
    /// duration are not copied.
    /// </summary>
    private async Task UpdateAppAlerts()
    {
        App.Settings.Data.AudioAlert.File = AudioAlert.Range.Alert.File;
        App.Settings.Data.AudioAlert.AudioVolume = AudioAlert.Range.Alert.AudioVolume;
        App.Settings.Data.AudioAlert.TTSText = AudioAlert.Range.Alert.TTSText;
        App.Settings.Data.AudioAlert.Pitch = AudioAlert.Range.Alert.Pitch;
        App.Settings.Data.AudioAlert.TTSVolume = AudioAlert.Range.Alert.TTSVolume;

        await App.Settings.Save(false);
    }

    /// <summary>
    /// Applies the range to each gauge, then stores it as the dash-wide default that
    /// ResetGaugeAlerts copies from, and saves once at the end.
    /// </summary>
    private async Task UpdateDashAlerts()
    {
        for (var i = 0; i < App.VehicleDash.GaugesCount; i++)
        {
            App.VehicleDash.UpdateGaugeRanges(App.VehicleDash.GaugesParameters[i], AudioAlert.Range, AudioAlert, false, false, false);
        }

        App.VehicleDash.Data.RangeAlert.Copy(AudioAlert.Range);

        await App.VehicleDash.Save(false, false);
    }

    private void AlertShow_Checked(object sender, EventArgs e)
    {
        Edit_AlertShow();
        CheckForUpdates();
    }

    /// <summary>
    /// Each Completed handler validates only its own field and refreshes the change state only when
    /// that field is valid.
    /// </summary>
    private async void AlertWarmUpEntry_Completed(object sender, EventArgs e)
    {
        if (!await Edit_AlertWarmUp())
        {
            return;
        }

        CheckForUpdates();
    }

    private async void AlertCountEntry_Completed(object sender, EventArgs e)
    {
        if (!await Edit_AlertCount())
        {
            return;
        }

        CheckForUpdates();
    }

    private async void AlertDurationEntry_Completed(object sender, EventArgs e)
    {
        if (!await Edit_AlertDuration())
        {
            return;
        }

        CheckForUpdates();
    }

    /// <summary>
    /// The browse button follows the entry's visibility; when the entry is hidden, any playback is
    /// stopped and the play button text reset.
    /// </summary>
    private void AudioFile_Clicked(object sender, EventArgs e)
    {
        AudioBrowse.IsVisible = AudioFileEntry.IsVisible;

        if (AudioFileEntry.IsVisible)
        {
            AudioFileEntry.Focus();
            AlertPlay.Text = Language.Base.AudioAlert_PlayButton;
        }
        else
        {
            StopPlayingAlert(AlertPlay);
        }
    }

    private async void AudioFileEntry_Completed(object sender, EventArgs e)
    {
        if (!await Edit_AudioFile())
        {
            // Keeps the file section open so the invalid name stays in view.
            AudioFileLink.IsVisible = true;
            return;
        }

        CheckForUpdates();
    }

    private async Task BrowseAudioFile()
    {
        // Play is disabled during the browse and recomputed by SetPlayButton afterwards, whatever
        // the result.
        AlertPlay.IsEnabled = false;

        if (await BrowseFile(AudioFileEntry))
        {
            AudioFileName = AudioFileData.FileName;
        }

        SetPlayButton();
        CheckForUpdates();
    }

    /// <summary>
    /// Rejects, in order, a cancel, a browse error, an empty file, an extension not in
    /// Audio.AlertExtensions, and the reserved "Ringtone.mp3" name. An accepted file is copied into
    /// the alert folder under its own name. The finally block always syncs AudioFileName with the
    /// entry text, so a rejected pick keeps the previous name.
    /// </summary>
    private async Task<bool> BrowseFile(DataEntry AudioFileEntry)
    {
        try
        {
            StopPlayingAlert();

            AudioFileData = await Helper.Browse();

            if (AudioFileData.Status == App.FileDataStatus.Cancel)
            {
                return false;
            }

            if (AudioFileData.Status == App.FileDataStatus.Error)
            {
                await Alert.ShowAlert(Language.Base.AudioAlert_BrowseError + Language.Base.Common_ContactSupportNewLine);
                return false;
            }

            if (AudioFileData.DataArray.Length == 0)
            {
                await Alert.ShowAlert(Language.Base.AudioAlert_FileEmpty);
                return false;
            }

            if (!Audio.AlertExtensions.Contains(AudioFileData.FileExt))
            {
                await Alert.ShowAlert(Language.Base.AudioAlert_FileExtension);
                return false;
            }

            if (AudioFileData.FileName == "Ringtone.mp3")
            {
                await Alert.ShowAlert(Language.Base.AudioAlert_FileReserved.Replace("#AlertName#", "Ringtone.mp3"));
                return false;
            }

            AudioFileEntry.Text = AudioFileData.FileName;
            Helper.WriteFileBytes(Audio.AlertFilePath, AudioFileData.FileName, AudioFileData.DataArray, true);
            return true;
        }
        catch (Exception ex)
        {
            await App.RaiseSystemError("DashAlerts BrowseAudioFile", ex, Helper.GetMethodTrace());
            return false;
        }
        finally
        {
            AudioFileName = AudioFileEntry.Text;
        }
    }

    private async void AudioVolumeEntry_Completed(object sender, EventArgs e)
    {
        if (!await Edit_AudioVolume())
        {
            return;
        }

        CheckForUpdates();
    }

    private void TTSTextEntry_Completed(object sender, EventArgs e)
    {
        Edit_TTSText();
        CheckForUpdates();
    }

    private async void TTSPitchEntry_Completed(object sender, EventArgs e)
    {
        if (!await Edit_TTSPitch())
        {
            return;
        }

        CheckForUpdates();
    }

    private async void TTSVolumeEntry_Completed(object sender, EventArgs e)
    {
        if (!await Edit_TTSVolume())
        {
            return;
        }

        CheckForUpdates();
    }

    /// <summary>
    /// Writes straight to app settings and marks them updated; it is outside this page's own change
    /// tracking, so Update and Restore do not react to it.
    /// </summary>
    private void SilentBackground_Checked(object sender, EventArgs e)
    {
        App.Settings.Data.SilentBackground = SilentBackgroundCheckBox.IsChecked;
        App.Settings.IsUpdated = true;
    }

    private async void AudioBrowse_Clicked(object sender, EventArgs e)
    {
        await BrowseAudioFile();
    }

    /// <summary>
    /// Play needs a file with volume above 0 or TTS text with volume above 0: file "Ringtone.mp3"
    /// at volume 0 with empty TTS text leaves it disabled.
    /// </summary>
    private void SetPlayButton()
    {
        AlertPlay.IsEnabled = (AudioFileName != "" && AudioVolume > 0) || (TTSText != "" && TTSVolume > 0);
    }

    private async void AlertPlay_Clicked(object sender, EventArgs e)
    {
        await PlayAlert(RangeAlert, AudioVolumeLink, TTSVolumeLink, AlertPlay);
    }

    /// <summary>
    /// While already playing, a press only stops. Otherwise the file, volume and TTS values are
    /// validated first, then the file path and the spoken text built by the passed alert's
    /// GetTTSText are handed to the player. StopPlayingAlert runs after the try, so the flag and
    /// button text are reset on success, failure and exception alike.
    /// </summary>
    private async Task PlayAlert(Audio.Alert AudioAlert, LinkEntry AudioVolumeEntry, LinkEntry TTSAudioVolumeEntry, AppButton AlertPlayButton)
    {
        try
        {
            if (IsPlayingAlert)
            {
                StopPlayingAlert(AlertPlayButton);
                return;
            }

            if (!await Edit_AudioFile())
            {
                AudioVolumeEntry.Focus();
                return;
            }

            if (!await Edit_AudioVolume())
            {
                AudioVolumeEntry.Focus();
                return;
            }

            if (!await Edit_TTSPitch())
            {
                TTSAudioVolumeEntry.Focus();
                return;
            }

            if (!await Edit_TTSVolume())
            {
                TTSAudioVolumeEntry.Focus();
                return;
            }

            IsPlayingAlert = true;
            AlertPlayButton.Text = Language.Base.AudioAlert_StopButton;
            var File = Helper.GetPath(Audio.AlertFilePath, AudioFileName);

            if (!await App.AudioPlayer.Play(File, AudioVolume, AudioAlert.GetTTSText(TTSGaugeName, TTSText), TTSPitch, TTSVolume))
            {
                await Alert.ShowAlert(Language.Base.AudioAlert_PlayError);
            }
        }
        catch (Exception ex)
        {
            await App.RaiseSystemError("DashAlerts PlayAlert", ex, Helper.GetMethodTrace());
        }

        StopPlayingAlert(AlertPlayButton);
    }

    /// <summary>
    /// Safe to call with no button, as the browse, reset and restore paths do; only the flag is
    /// reset then.
    /// </summary>
    private void StopPlayingAlert(AppButton AlertPlayButton = null)
    {
        App.AudioPlayer.Stop();
        IsPlayingAlert = false;

        if (AlertPlayButton != null)
        {
            AlertPlayButton.Text = Language.Base.AudioAlert_PlayButton;
        }
    }

    /// <summary>
    /// Validates all fields, then warns when the alert would show but has neither sound (file with
    /// volume) nor TTS (text with volume); the warning does not stop the save.
    /// </summary>
    private async void UpdateButton_Clicked(object sender, EventArgs e)
    {
        if (!await EditPage())
        {
            return;
        }

        if (!AlertShowCheckBox.IsVisible || (AlertShowCheckBox.IsVisible && ShowAlert))
        {
            if (AudioFileName == "" || AudioVolume == 0)
            {
                if (TTSText == "" || TTSVolume == 0)
                {
                    await Alert.ShowAlert(Language.Base.AudioAlert_Show, Language.Base.AudioAlert_ShowOnly);
                }
            }
        }

        await UpdateAlerts();
    }

    /// <summary>
    /// Stops playback, resets per mode after confirmation, then reloads the controls from
    /// AudioAlert; errors are reported rather than thrown from the async void handler.
    /// </summary>
    private async void AlertReset_Clicked(object sender, EventArgs e)
    {
        try
        {
            StopPlayingAlert();
            await ResetAlerts();
            ShowAlertData();
        }
        catch (Exception ex)
        {
            await App.RaiseSystemError("DashAlerts ResetAlerts", ex, Helper.GetMethodTrace());
        }
    }

    /// <summary>
    /// Discards unsaved edits by reloading from AudioAlert, then recomputes the change state so
    /// Update and Restore follow the reloaded values.
    /// </summary>
    private void AlertRestore_Clicked(object sender, EventArgs e)
    {
        StopPlayingAlert();
        ShowAlertData();
        CheckForUpdates();
    }
}
