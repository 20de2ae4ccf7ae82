/*
 * Lets the user set up, start and stop data logging: file name, truck number, sample interval,
 * email and date options, and 50 selectable data items kept as bits in a 64-bit mask. ShowPage
 * builds the item rows, DisplayData loads saved settings into the controls, and UpdateGUI polls
 * vehicle info and the logger state. SetStartStopLogging and SetStartStopButton lock or unlock the
 * inputs and choose the button's text and availability. The edit helpers validate fields, then
 * StartStopLogging saves settings through SaveData and starts or stops App.Logging. App.Logging is
 * shared: it is created on appearing and released on leaving unless logging runs or the file list
 * is opened, so UpdateGUI and SetStartStopLogging return early when it is null.
 */
using System.Globalization;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Internals;

namespace FennoVan;

public partial class DataLog : BasePage
{
    /// <summary>
    /// Number of data items checked on this visit. PIDCheckBox_Checked adds or subtracts one per
    /// toggle, and zero hides the start button.
    /// </summary>
    private int CheckCount;
    /// <summary>
    /// Seconds between samples. EditInterval rejects negative input and turns zero into 10, and
    /// zero here hides the start button.
    /// </summary>
    private double Interval;
    private int EmailInterval;
    /// <summary>
    /// Bit n is set when item n is checked. For example, checking item 3 ORs in 8 (1 &lt;&lt; 3).
    /// It is copied from settings in ShowPage and written back by SaveData.
    /// </summary>
    private ulong LoggingPIDs;
    /// <summary>
    /// Latched true by UpdateGUI once the VIN is known or vehicle info is off. Only
    /// VehicleInfo_Checked resets it. While vehicle info is checked and this or EngineIdExists is
    /// false, the button shows the wait text.
    /// </summary>
    private bool VinExists;
    private bool EngineIdExists;
    private bool IsSelectedGPS;
    /// <summary>
    /// Last logger state seen by UpdateGUI, so controls are refreshed only when IsLogging changes,
    /// including when logging starts or stops without the button.
    /// </summary>
    private bool LoggingStarted;
    /// <summary>
    /// Set just before opening the log file list so OnNavigate keeps App.Logging. It is cleared on
    /// every departure.
    /// </summary>
    private bool IsShowingLogFiles;

    /// <summary>
    /// Empty outside demo mode, so prefixing a name then leaves it unchanged.
    /// </summary>
    private string FileNamePrefix => App.IsDemoMode ? Language.Base.Demo_Prefix : "";

    private string FileName = "";
    private string TruckNo = "";

    public DataLog()
    {
        Controls.PrefixWidthPercent = 27;
        InitializeComponent();
    }

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        // The IgnoreAlerts argument is not passed on; base startup always runs with alerts
        // enabled.
        await base.OnStartup(IgnoreAlerts: false);

        await App.CheckFreightlinerWarning(Language.Base.Logging_FuelUsed);
    }

    public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
    {
        // Kept across visits while logging runs or the log file list is shown; otherwise
        // OnNavigate disposes and nulls it, so this recreates it.
        App.Logging ??= new(); 

        return await base.OnAppearingAsync(SetBackgroundColor: true);
    }

    public override async Task<bool> OnNavigate()
    {
        await base.OnNavigate();

        // If page is going back and vehicle has variable data (Home/Send screen), stop getting vehicle info
        await App.Vehicle.StopVehicleInfo();

        // Settings are saved before the logger may be disposed, so the page's current values are
        // kept.
        SaveData();

        // The logger stays alive while it is logging or when the file list is being opened;
        // otherwise it is disposed and OnAppearingAsync makes a new one next visit.
        if (IsShowingLogFiles == false && App.Logging.IsLogging == false)
        {
            await App.Logging.Dispose();
            App.Logging = null!;
        }

        IsShowingLogFiles = false;

        return true;
    }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        await base.ShowPage(this, this.PageScrollView);

        PageTitle.SetProperties(Title);
        FileInfoTitle.SetProperties(Language.Base.Logging_Title);
        FileNameEntry.SetProperties("", Language.Base.Logging_FileName);
        TruckNoEntry.SetProperties("", Language.Base.Logging_TruckNo);
        IntervalEntry.SetProperties("", Language.Base.Logging_Interval, Language.Base.Seconds);
        VehicleInfoCheckBox.SetProperties(Language.Base.Logging_VehicleInfo.Replace("#Vehicle#", App.VehicleType));
        EmailOptionsTitle.SetProperties(Language.Base.Logging_EmailOptions);
        AutoEmailCheckBox.SetProperties(Language.Base.Logging_AutoEmail);
        EmailIntervalEntry.SetProperties("", "", Language.Base.Minutes);
        EmailStopCheckBox.SetProperties(Language.Base.Logging_EmailSaved);
        DeleteLogCheckBox.SetProperties(Language.Base.Logging_DeleteFile);
        TimeOptionsTitle.SetProperties(Language.Base.Logging_TimeOptions);
        UTCDateCheckBox.SetProperties(Language.Base.Logging_UTCDate);
        LocalDateCheckBox.SetProperties(Language.Base.Logging_LocalDate);
        HomeDateCheckBox.SetProperties(Language.Base.Logging_HomeDate);
        DataOptionsTitle.SetProperties(Language.Base.Logging_DataOptions);

        // Checkbox events edit this copy of the mask, and SaveData writes it back.
        LoggingPIDs = App.Settings.Data.LoggingPIDs;

        LogOptionsLayout.Children.Clear();
        CheckCount = 0;

        // One row per Logging.PID index 0 to 49. Each row is a StackLayout whose first child is
        // the CheckBoxLeft; EnableCheckboxes and PIDCheckBox_Checked depend on this shape and on
        // Index matching the bit number.
        for (int Index = 0; Index < 50; Index++)
        {
            var StackLayout = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Fill };
            var CheckBoxLeft = new CheckBoxLeft { HideSeparator = true };
            // The handler is attached only after the initial state is set, so that state never
            // reaches PIDCheckBox_Checked; the count is taken just below instead.
            CheckBoxLeft.SetProperties(App.Logging.IsLoggingPID(Index), App.Logging.GetDescription((Logging.PID)Index));
            CheckBoxLeft.Checked += PIDCheckBox_Checked;
            CheckBoxLeft.Index = Index;

            // CheckCount is reset above, so it counts only the options checked on this visit.
            if (CheckBoxLeft.IsChecked) { CheckCount++; }

            StackLayout.Add(CheckBoxLeft);
            LogOptionsLayout.Children.Add(StackLayout);
        }

        LineSeparator01.SetColors();
        LineSeparator02.SetColors();
        LineSeparator03.SetColors();
        LineSeparator04.SetColors();

        StartStopButton.SetProperties(Language.Base.Logging_StartButton, 40);
        ShowLogsButton.SetProperties(Language.Base.Logging_ShowLogsButton, 40);

        // The truck number field is shown only in the Trucks app.
        if (App.FennoVanApp != Apps.Trucks)
        {
            TruckNoEntry.IsVisible = false;
        }

        // With vehicle data ignored and no VIN, the vehicle info option is hidden and its setting
        // cleared, so DisplayData leaves it unchecked and it cannot hold the button in the wait
        // state.
        if (App.Settings.Data.IgnoreVehicleData && App.Vehicle.VINExists == false)
        {
            VehicleInfoCheckBox.IsVisible = false;
            App.Settings.Data.LoggingVehicleInfo = false;
        }

        SetStartStopLogging();
    }

    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        // The base call always asks to show the VIN and never forces monitoring, whatever the
        // arguments are.
        if (await base.ConnectData(false, true, IsReconnectingData, IsMoreDataToConnect) == false)
        {
            return false;
        }

        return await DataConnected();
    }

    public override async Task DisplayData()
    {
        FileName = App.Logging.GetFileName();

        // In demo mode a generated name lacking the demo prefix gets it added in front.
        if (FileName.StartsWith(FileNamePrefix) == false)
        {
            FileName = $"{FileNamePrefix}{FileName}";
        }

        // The app-wide truck number wins. Otherwise the last logging truck number is used unless
        // it is "NA". Otherwise the field keeps its value, which UpdateGUI may later fill from the
        // engine unit number.
        if (App.Settings.Data.TruckNo != "")
        {
            TruckNo = App.Settings.Data.TruckNo;
        }
        else if (App.Settings.Data.LoggingTruckNo != "NA")
        {
            TruckNo = App.Settings.Data.LoggingTruckNo;
        }

        Interval = App.Settings.Data.LoggingInterval;
        IntervalEntry.Text = Interval.ToString();

        EmailInterval = App.Settings.Data.LoggingEmailInterval;
        EmailIntervalEntry.Text = EmailInterval.ToString();

        // Update Controls
        FileNameEntry.Text = FileName;
        TruckNoEntry.Text = TruckNo;
        IntervalEntry.Text = Interval.ToString();
        AutoEmailCheckBox.IsChecked = App.Settings.Data.LoggingAutoEmail;
        EmailStopCheckBox.IsChecked = App.Settings.Data.LoggingStopLoggingEmail;
        DeleteLogCheckBox.IsChecked = App.Settings.Data.LoggingDeleteFile;
        VehicleInfoCheckBox.IsChecked = App.Settings.Data.LoggingVehicleInfo;
        UTCDateCheckBox.IsChecked = App.Settings.Data.LoggingUTCDate;
        LocalDateCheckBox.IsChecked = App.Settings.Data.LoggingLocalDate;
        HomeDateCheckBox.IsChecked = App.Settings.Data.LoggingHomeDate;

        SetStartStopLogging();
    }

    public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
    {
        if (await base.UpdateGUI(IsFirstTime) == false)
        {
            return false;
        }

        // An update can still arrive after OnNavigate released App.Logging.
        if (App.Logging == null) { return false; }

        // Requesting vehicle info on every update is what lets the VIN and engine id arrive and
        // release the wait state.
        if (VehicleInfoCheckBox.IsChecked)
        {
            // SPN & PID Request
            await App.Vehicle.GetVehicleInfo(false);
        }

        // If logging status changed due to auto logging
        if (LoggingStarted == false && App.Logging.IsLogging)
        {
            LoggingStarted = true; 
            SetStartStopLogging();
        }
        else if (LoggingStarted && App.Logging.IsLogging == false)
        {
            LoggingStarted = false;
            SetStartStopLogging();
        }

        // Wait to enable logging if logging vehicle info and VIN exists
        if (App.Vehicle.VINExists || VehicleInfoCheckBox.IsChecked == false)
        {
            if (VinExists == false)
            {
                VinExists = true;
                SetStartStopLogging();
            }
        }

        // Wait to enable logging if logging vehicle info and Engine Id exists
        if (App.Vehicle.Engine.IdExists || VehicleInfoCheckBox.IsChecked == false)
        {
            if (EngineIdExists == false)
            {
                EngineIdExists = true;

                // In case smart truck ignition failed to grab truck no
                if (App.Vehicle.Engine.UnitNo != "NA" && TruckNo == "")
                {
                    TruckNo = App.Vehicle.Engine.UnitNo;
                    TruckNoEntry.Text = TruckNo;
                }

                SetStartStopLogging();
            }
        }

        return true;
    }

    private void SetStartStopLogging()
    {
        if (App.Logging == null) { return; }

        // While logging, every input is locked and the button becomes an always-enabled Stop.
        // Otherwise inputs unlock, SetStartStopButton picks the start state, and Show Logs is
        // enabled only when at least one log file exists.
        if (App.Logging.IsLogging)
        {
            FileNameEntry.IsEnabled = false;
            TruckNoEntry.IsEnabled = false;
            IntervalEntry.IsEnabled = false;
            EmailIntervalEntry.IsEnabled = false;
            AutoEmailCheckBox.IsEnabled = false;
            EmailStopCheckBox.IsEnabled = false;
            DeleteLogCheckBox.IsEnabled = false;
            VehicleInfoCheckBox.IsEnabled = false;
            UTCDateCheckBox.IsEnabled = false;
            LocalDateCheckBox.IsEnabled = false;
            HomeDateCheckBox.IsEnabled = false;

            EnableCheckboxes(false);

            StartStopButton.Text = Language.Base.Logging_StopButton;
            StartStopButton.IsVisible = true;
            StartStopButton.IsEnabled = true;

            ShowLogsButton.IsVisible = false;
        }
        else
        {
            FileNameEntry.IsEnabled = true;
            TruckNoEntry.IsEnabled = true;
            IntervalEntry.IsEnabled = true;
            EmailIntervalEntry.IsEnabled = true;
            AutoEmailCheckBox.IsEnabled = true;
            EmailStopCheckBox.IsEnabled = true;
            DeleteLogCheckBox.IsEnabled = true;
            VehicleInfoCheckBox.IsEnabled = true;
            UTCDateCheckBox.IsEnabled = true;
            LocalDateCheckBox.IsEnabled = true;
            HomeDateCheckBox.IsEnabled = true;

            EnableCheckboxes(true);

            SetStartStopButton();

            ShowLogsButton.IsVisible = true;
            ShowLogsButton.IsEnabled = (App.Logging.GetLogFileCount() > 0);
        }
    }

    private void EnableCheckboxes(bool IsEnabled)
    {
        // Enable/Disable checkboxes
        for (int Index = 0; Index < 50; Index++)
        {
            // Relies on the 50 rows ShowPage adds; the casts follow that row shape.
            var StackLayout = (StackLayout)LogOptionsLayout.Children[Index];
            var CheckBoxLeft = (CheckBoxLeft)StackLayout.Children[0];

            CheckBoxLeft.IsEnabled = IsEnabled;
        }
    }

    private void SetStartStopButton()
    {
        // For example, with CheckCount 3, Interval 10, vehicle info checked, VinExists true and
        // EngineIdExists false, the button shows the wait text and is disabled.
        if (CheckCount == 0 || Interval == 0)
        {
            StartStopButton.IsVisible = false;
        }
        else
        {
            StartStopButton.IsVisible = true;
            StartStopButton.Text = Language.Base.Logging_StartButton;

            if (VehicleInfoCheckBox.IsChecked)
            {
                if (VinExists == false || EngineIdExists == false)
                {
                    StartStopButton.Text = Language.Base.Logging_WaitButton;
                    StartStopButton.IsEnabled = false;
                    return;
                }
            }

            StartStopButton.IsEnabled = true;     
        }
    }

    private async Task StartStopLogging()
    {
        try
        {
            if (App.Logging.IsLogging == false)
            {
                // If a check below returns early, the click handler's SetStartStopLogging call
                // shows this button again.
                ShowLogsButton.IsVisible = false;

                // The intervals are validated again here; a negative result means rejected input
                // and cancels the start.
                if (await EditInterval() == false) { return; }

                if (await EditEmailInterval() == false) { return; }

                // Easy way to check is Battery or External Power (sleep kills logging)
                if (App.DeviceHelper.IsPowered == false)
                {
                    await Alert.ShowAlert(Language.Base.Logging_Title, Language.Base.Logging_BatteryPower);
                }

                FileName = FileNameEntry.Text.Trim();

                // An empty entry falls back to the generated default name with the demo prefix.
                if (FileName == "")
                {
                    FileName = $"{FileNamePrefix}{App.Logging.FileNameDefault}";
                }

                // A generated name that clashes is silently replaced with the default. A name the
                // user typed is kept, and the start is cancelled so the user can change it.
                if (App.Logging.LogFileExists(FileName)) // Does user name conflict with existing name?
                {
                    if (App.Settings.Data.LoggingIsUserFileName == false)
                    {
                        FileName = $"{FileNamePrefix}{App.Logging.FileNameDefault}";
                    }
                    else
                    {
                        await Alert.ShowAlert(Language.Base.Logging_Title, Language.Base.Logging_File_Exists);
                        FileNameEntry.Focus();
                        return;
                    }
                }

                FileNameEntry.Text = FileName;

                // The truck number is read from the entry only here, because its Completed handler
                // does nothing.
                TruckNo = TruckNoEntry.Text.Trim();

                if (App.Settings.Data.LoggingAutoEmail)
                {
                    await Email.CheckNetwork();
                }

                // Settings are saved before StartLogging is awaited, so the stored options match
                // the run being started.
                SaveData();

                await App.Logging.StartLogging();
            }
            else
            {
                // Save options
                SaveData();

                await App.Logging.StopLogging(true);

                ShowLogsButton.IsVisible = true;
            }
        }
        catch (Exception Ex)
        {
            await Email.SendNotification("DataLog Failed to Start/Stop Data Logging", Ex, Helper.GetMethodTrace());
        }
    }

    private void SaveData()
    {
        // These fields must be current first; EditFileName, EditInterval and EditEmailInterval
        // update them from the entries.
        App.Settings.Data.LoggingFileName = FileName;
        App.Settings.Data.LoggingTruckNo = TruckNo;
        App.Settings.Data.LoggingInterval = Interval;
        App.Settings.Data.LoggingEmailInterval = EmailInterval;
        App.Settings.Data.LoggingPIDs = LoggingPIDs;
        App.Settings.Data.LoggingAutoEmail = AutoEmailCheckBox.IsChecked;
        App.Settings.Data.LoggingStopLoggingEmail = EmailStopCheckBox.IsChecked;
        App.Settings.Data.LoggingDeleteFile = DeleteLogCheckBox.IsChecked;
        App.Settings.Data.LoggingVehicleInfo = VehicleInfoCheckBox.IsChecked;
        App.Settings.Data.LoggingUTCDate = UTCDateCheckBox.IsChecked;
        App.Settings.Data.LoggingLocalDate = LocalDateCheckBox.IsChecked;
        App.Settings.Data.LoggingHomeDate = HomeDateCheckBox.IsChecked;

        // Flags the settings as changed.
        App.Settings.IsUpdated = true;
    }

    private async Task<bool> EditPage() 
    {
        // Before the page is loaded there is nothing to validate, so the check passes.
        if (IsPageLoaded == false) 
        {
            return true;
        }

        // Its result is not checked because EditFileName always returns true.
        EditFileName();

        if (await EditInterval() == false) { return false; }

        if (await EditEmailInterval() == false) { return false; }

        return true;
    }

    private bool EditFileName()
    {
        var EditUserFileName = FileNameEntry.Text.Trim();

        // A name counts as the user's own when it is non-empty and lacks the default prefix;
        // otherwise a freshly generated name replaces it. For example, in demo mode "trip" is
        // marked as a user name and becomes the demo prefix followed by "trip".
        if (EditUserFileName != "" && EditUserFileName.StartsWith(App.Logging.DefaultNamePrefix) == false)
        {
            App.Settings.Data.LoggingIsUserFileName = true;
        }
        else
        {
            App.Settings.Data.LoggingIsUserFileName = false;
            EditUserFileName = App.Logging.GetFileName();
            FileNameEntry.Text = EditUserFileName;
        }

        if (App.IsDemoMode && EditUserFileName.StartsWith(FileNamePrefix) == false && EditUserFileName.StartsWith(App.Logging.DefaultNamePrefix) == false)
        {
            EditUserFileName = $"{FileNamePrefix}{EditUserFileName}";
            FileNameEntry.Text = EditUserFileName;
        }

        FileName = EditUserFileName;

        return true;
    }

    private async Task<bool> EditInterval()
    {
        // AllowDecimalPoint permits fractional seconds such as 0.5 but no sign.
        Interval = await Controls.EditDouble(IntervalEntry, Language.Base.Logging_Interval, NumberStyles.AllowDecimalPoint);

        if (Interval < 0) { return false; }

        // A zero or cleared interval becomes 10 seconds.
        if (Interval == 0)
        {
            Interval = 10;
        }

        IntervalEntry.Text = Interval.ToString();

        return true;
    }

    private async Task<bool> EditEmailInterval()
    {
        // With auto email off, nothing is validated and the previous EmailInterval is kept.
        if (AutoEmailCheckBox.IsChecked == false) { return true; }

        EmailInterval = await Controls.EditInt32(EmailIntervalEntry, Language.Base.Logging_EmailInterval);

        if (EmailInterval < 0) { return false; }

        // Zero minutes becomes 5.
        if (EmailInterval == 0)
        {
            EmailInterval = 5;
        }

        EmailIntervalEntry.Text = EmailInterval.ToString();

        return true;
    }

    private async void AutoEmail_Checked(object? sender, EventArgs e)
    {
        if (AutoEmailCheckBox.IsChecked)
        {
            // Turning auto email on requires a network; the box is unchecked if that check fails.
            // Turning it off does nothing here.
            if (await Email.CheckNetwork() == false)
            {
                AutoEmailCheckBox.IsChecked = false;
                return;
            }

            if (await EditEmailInterval() == false)
            {
                EmailIntervalEntry.Focus();
            }
        }
    }

    private void VehicleInfo_Checked(object? sender, EventArgs e)
    {
        // Both latches are cleared so the next UpdateGUI checks again; if vehicle info was
        // unchecked, UpdateGUI sets them true at once.
        VinExists = false;
        EngineIdExists = false;
        SetStartStopButton();
    }

    private async void PIDCheckBox_Checked(object? sender, EventArgs e)
    {
        // The sender is the inner CheckBox. Its parent Grid's parent is the CheckBoxLeft that
        // holds the row index.
        var CheckBoxLeft = (CheckBoxLeft)(((Grid)((Microsoft.Maui.Controls.CheckBox)sender!).Parent!).Parent)!;
        int Index = CheckBoxLeft.Index;

        // For example, Index 5 gives 32. Indexes go up to 49, which fits in a ulong.
        ulong Value = (ulong)1 << Index; // PID index

        if (CheckBoxLeft.IsChecked) // Add
        {
            CheckCount++;
            LoggingPIDs |= Value;
        }
        else // Remove
        {
            CheckCount--;
            LoggingPIDs &= ~Value;
        }

        // Does user want to log GPS data?
        if (Index == 49)
        {
            IsSelectedGPS = CheckBoxLeft.IsChecked;

            if (IsSelectedGPS && App.GPS.IsAvailable == false)
            {
                await Alert.ShowAlert(Language.Base.Logging_Title, Language.Base.Alert_GPSRequired.Replace("#UseGPS#", Language.Base.Settings_UseGPS));
            }
        }

        SetStartStopButton();
    }

    private void FileNameEntry_Completed(object? sender, EventArgs e)
    {
        EditFileName();
    }

    private void TruckNoEntry_Completed(object? sender, EventArgs e)
    {
    }

    private async void IntervalEntry_Completed(object? sender, EventArgs e)
    {
        if (await EditInterval() == false)
        {
            IntervalEntry.Focus();
        }

        // The interval may have changed, so the start button is re-evaluated.
        SetStartStopButton();
    }

    private async void EmailIntervalEntry_Completed(object? sender, EventArgs e)
    {
        if (await EditEmailInterval() == false)
        {
            EmailIntervalEntry.Focus();
        }
    }

    private async void StartStopButton_Clicked(object? sender, EventArgs e)
    {
        // Fields are validated and stored first; after the toggle, the controls are refreshed to
        // the logger's new state.
        if (await EditPage() == false) { return; }

        await StartStopLogging();
        SetStartStopLogging();
    }

    private async void ShowLogsButton_Clicked(object? sender, EventArgs e)
    {
        if (await EditPage() == false) { return; }

        // Set before navigating so OnNavigate keeps App.Logging when this page is left.
        IsShowingLogFiles = true;
        await App.Navigate(App.Pages.DataLogFiles);
    }
}
