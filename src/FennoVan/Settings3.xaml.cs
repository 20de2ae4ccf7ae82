/*
 * Provides a diagnostics page where the user picks J1939 or J1708, enters a PGN/PID, source and
 * interval, then either watches for matching vehicle messages or sends an 8-byte J1939 message.
 * The entry handlers write the live fields PGNPID, Source and Interval. GetData copies them into
 * the User* snapshot when monitoring starts or a send happens. That snapshot is what
 * DisplayPGN/DisplayPID match incoming data against, and what StopMonitoringData passes when
 * stopping. UpdateGUI enables the buttons while the key is on, shows matched data while
 * monitoring, and stops monitoring once the key goes off.
 */
namespace FennoVan;

public partial class Settings3 : BasePage
{
    /// <summary>
    /// Set from the J1939 check box in SetData; selects the PGN or the PID path in UpdateGUI,
    /// StartMonitoringData and StopMonitoringData.
    /// </summary>
    bool IsJ1939;
    Int32 PGNPID;
    byte Source;
    byte DataPage;
    Int32 Interval;
    /// <summary>
    /// Snapshot taken by GetData. Entry edits only change the live fields, so editing during
    /// monitoring does not change what is matched or what StopMonitoringData stops.
    /// </summary>
    Int32 UserPGNPID;
    byte UserSource;
    Int32 UserInterval;
    bool IsMonitoringData;
    /// <summary>
    /// Limits logging to the first matching data of each monitoring session; StartMonitoringData
    /// resets it to false.
    /// </summary>
    bool IsDataLogged;
    bool IsEditing;

    byte[] SendData = new byte[8];
    /// <summary>
    /// Passed to CommData.SendPGN with every send; nothing on this page changes it.
    /// </summary>
    byte Priority = 6;
    /// <summary>
    /// A single space, passed in the argument position where the J1939 check box gets its Monitor
    /// label.
    /// </summary>
    string DummyPrefix = " ";

    public Settings3()
    {
        // Set before InitializeComponent, so it is already in place when the XAML controls are
        // created.
        Controls.PrefixWidthPercent = 24;

        InitializeComponent();
    }

    public override async Task<bool> OnStart()
    {
        if (!await base.OnStart())
            return false;

        Controls.ScrollViewHeight = PageScrollView.ContentSize.Height;

        return true;
    }

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        await base.OnStartup();

        // Only warns; the page still opens, and UpdateGUI keeps the buttons disabled while the key
        // is off.
        if (!Adapter.IsAuthenticated || App.Vehicle.IsKeyOff)
            await Alert.ShowAlert(Language.Base.Settings_AdvancedFunctions, Language.Base.Settings_AdvancedKeyOff);
    }

    public override async Task<bool> OnNavigate()
    {
        await base.OnNavigate();

        // Leaving the page stops any active monitoring so the adapter is not left streaming data
        // for this page.
        await StopMonitoringData();

        return true;
    }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView,
        bool ScrollToTop = true)
    {
        // The parameters are ignored; this page and its own scroll view are always passed to the
        // base.
        await base.ShowPage(this, this.PageScrollView);

        PageTitle.SetProperties(Title);
        SettingsTitle.SetProperties(Language.Base.Settings_AdvancedTitle);
        J1939CheckBox.SetProperties(false, Language.Base.Settings_AdvancedJ1939,
            "", Language.Base.Settings_AdvancedMonitor);
        J1708CheckBox.SetProperties(false, Language.Base.Settings_AdvancedJ1708);

        PGNEntry.SetProperties("", Language.Base.Settings_AdvancedPGN);
        SourceEntry.SetProperties("", Language.Base.Settings_AdvancedSource);
        IntervalEntry.SetProperties("", Language.Base.Settings_AdvancedInterval);
        SendPGNDataEntry.SetProperties("", Language.Base.Settings_AdvancedSendPGNData);

        RequestCheckBox.SetProperties(false, Language.Base.Settings_AdvancedRequest, 
            "", DummyPrefix);
        MultiPacketCheckBox.SetProperties(false, Language.Base.Settings_AdvancedMultiPacket);

        PGNSource.SetProperties("", Language.Base.Settings_AdvancedPGNSource);
        PGNData.SetProperties("", Language.Base.Settings_AdvancedPGNData);

        SendWarning.SetProperties(Language.Base.Settings_AdvancedWarning.Replace(
            "#Vehicle#", App.VehicleType.ToLower()), "");

        LineSeparator01.SetColors();
        LineSeparator02.SetColors();
        LineSeparator03.SetColors();

        SendButton.Text = Language.Base.Settings_AdvancedSendButton;
        MonitorButton.Text = Language.Base.Settings_AdvancedMonitorButton;

        // Both buttons start disabled and are enabled only by UpdateGUI once the key is on.
        SendButton.IsEnabled = false;
        MonitorButton.IsEnabled = false;

        // Cases: neither protocol ignored gives J1939 checked, both boxes enabled. J1939 ignored
        // gives J1708 checked and both disabled. J1708 ignored gives J1939 checked and both
        // disabled, so a single allowed protocol is locked in.
        if (App.Settings.Data.IgnoreJ1939)
            J1939CheckBox.IsEnabled = false;
        else
        {
            J1939CheckBox.IsChecked = true;
            J1939CheckBox.IsEnabled = App.Settings.Data.IgnoreJ1708 ? false : true;
        }

        if (App.Settings.Data.IgnoreJ1708)
            J1708CheckBox.IsEnabled = false;
        else
        {
            J1708CheckBox.IsChecked = App.Settings.Data.IgnoreJ1939;
            J1708CheckBox.IsEnabled = App.Settings.Data.IgnoreJ1939 ? false : true;
        }

        IsEditing = false;
        // Must run after the check boxes are set, because SetData reads J1939CheckBox to choose
        // the protocol and default source.
        SetData();
    }

    public override async Task<bool> ConnectData(bool ForceMonitoring = false,
        bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        // Always passes false for IsMoreDataToConnect, whatever the caller supplied.
        if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
            return false;

        return true;
    }

    public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
    {
        if (!await base.UpdateGUI(IsFirstTime))
            return false;

        if (App.Vehicle.IsKeyOn)
        {
            SendButton.IsEnabled = true;
            MonitorButton.IsEnabled = true;

            if (IsMonitoringData)
            {
                if (IsJ1939)
                {
                    // No match yet returns true without logging, so the log entry waits for the
                    // first matching message.
                    if (!await DisplayPGN()) return true;
                }
                else if (!await DisplayPID()) return true;

                if (IsDataLogged == false)
                {
                    IsDataLogged = true;

                    EventLog.LogMessage("Advanced Functions Monitoring - Data Returned, Source=" +
                        PGNSource.Text + ", Data=" + PGNData.Text + ", Ext=" + PGNDataExt.Text);
                }
            }
        }
        else
        {
            // if this is the first time vehicle was keyed off send a stop command to module
            SendButton.IsEnabled = false;

            // MonitorButton.IsEnabled is true only after a key-on pass, so the stop command is
            // sent once per key-off rather than on every update.
            if (MonitorButton.IsEnabled)
            {
                await StopMonitoringData();
                MonitorButton.IsEnabled = false;
            }
        }

        return true;
    }

    async Task<bool> DisplayPGN()
    {
        // A PGN match alone is not enough; the source must also match unless UserSource is 255,
        // which accepts any source. For example, UserSource 255 accepts sources 0 and 3, while
        // UserSource 0 accepts only 0.
        if (J1939.PGN == (J1939.PGNs)UserPGNPID)
        {
            if (UserSource == 255 || UserSource == (byte)J1939.Source)
            {
                PGNSource.Text = ((byte)J1939.Source).ToString() + "-" +
                    FaultCodes.GetSourceDescription((byte)J1939.Source);

                // Shows at most 8 bytes on the first line. A 12-byte payload puts bytes 0 to 7 in
                // PGNData and the remaining 4 in PGNDataExt.
                if (J1939.PGNData.Length <= 8)
                    PGNData.Text = BitConverter.ToString(J1939.PGNData);
                else
                {
                    PGNData.Text = BitConverter.ToString(J1939.PGNData, 0, 8);
                    PGNDataExt.Text = BitConverter.ToString(J1939.PGNData, 8, J1939.PGNData.Length - 8);
                }

                if (MultiPacketCheckBox.IsChecked)
                    // advaced function monitoring should only get initial packet
                    await StopMonitoringData();

                await Controls.ScrollRefresh(PageScrollView);

                // True tells UpdateGUI that data was shown, so it may log it.
                return true;
            }
        }

        return false;
    }

    async Task<bool> DisplayPID()
    {
        // Same as DisplayPGN, but for J1708 a UserSource of 0 accepts any MID.
        if ((Int32)J1708.PID == UserPGNPID)
        {
            if (UserSource == 0 || UserSource == (Int32)J1708.MID)
            {
                // The extra true argument asks for the J1708 form of the source description.
                PGNSource.Text = ((Int32)J1708.MID).ToString() + "-" +
                    FaultCodes.GetSourceDescription((Int32)J1708.MID, true);

                if (J1708.MIDData.Length <= 8)
                    PGNData.Text = BitConverter.ToString(J1708.MIDData);
                else
                {
                    PGNData.Text = BitConverter.ToString(J1708.MIDData, 0, 8);
                    PGNDataExt.Text = BitConverter.ToString(J1708.MIDData, 8, J1708.MIDData.Length - 8);
                }

                if (MultiPacketCheckBox.IsChecked)
                    // advaced function monitoring should only get initial packet
                    await StopMonitoringData();

                await Controls.ScrollRefresh(PageScrollView);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Called right before a start or a send, so both use the same values afterwards.
    /// </summary>
    void GetData()
    {
        UserPGNPID = PGNPID;
        UserSource = Source;
        UserInterval = Interval;
    }

    void SetData()
    {
        IsJ1939 = J1939CheckBox.IsChecked;

        PGNEntry.Text = "";
        // The default source is the wildcard value that DisplayPGN (255) or DisplayPID (0) treats
        // as "any source".
        if (IsJ1939)
            Source = 255;
        else
            Source = 0;
        SourceEntry.Text = Source.ToString();

        // Sending is offered only for J1939; the J1708 page shows only monitoring.
        SendPGNDataEntry.IsVisible = J1939CheckBox.IsChecked;
        SendButton.IsVisible = J1939CheckBox.IsChecked;
        SendWarning.IsVisible = J1939CheckBox.IsChecked;

        ClearReturnData();
    }

    void ClearReturnData()
    {
        PGNSource.Text = "";
        PGNData.Text = "";
        PGNDataExt.Text = "";
    }

    async void StartMonitoringData()
    {
        // A PGN/PID of 0 is rejected before anything is snapshotted or sent.
        if (PGNPID == 0)
        {
            await Alert.ShowAlert(Language.Base.Settings_AdvancedPGN,
                Language.Base.Settings_AdvancedInvalidPGN);
            PGNEntry.Focus();
            return;
        }

        GetData();

        IsDataLogged = false;
        IsMonitoringData = true;
        // Sending is blocked while monitoring; StopMonitoringData re-enables it.
        SendButton.IsEnabled = false;
        ClearReturnData();
        PGNSource.Text = Language.Base.Settings_AdvancedWaiting;
        MonitorButton.Text = Language.Base.Settings_AdvancedStopMonitorButton;

        EventLog.LogMessage("Advanced Functions Monitoring - IsJ1939=" + IsJ1939 + ", PGN/PID=" +
            UserPGNPID + ", Request=" + RequestCheckBox.IsChecked + ", MultiPacket=" + 
            MultiPacketCheckBox.IsChecked + ", Interval=" + UserInterval);
        
        // Request and MultiPacket are read from the check boxes at start time; MultiPacket applies
        // only to J1939.
        if (IsJ1939)
            await App.CommData.StartMonitoringPGN(UserSource, UserPGNPID,
                RequestCheckBox.IsChecked, MultiPacketCheckBox.IsChecked, UserInterval);
        else
            await App.CommData.StartMonitoringPID(UserSource, UserPGNPID,
                RequestCheckBox.IsChecked, UserInterval);
    }

    async Task StopMonitoringData()
    {
        // When not connected, nothing changes, including IsMonitoringData.
        if (!App.IsConnected) return;

        IsMonitoringData = false;

        // Uses the User* snapshot from the start, plus the current MultiPacket state, to stop the
        // same request.
        if (IsJ1939)
            await App.CommData.StopMonitoringPGN(UserSource, UserPGNPID, MultiPacketCheckBox.IsChecked);
        else
            await App.CommData.StopMonitoringPID(UserSource, UserPGNPID);

        // If no data arrived, this clears the "waiting" text left by StartMonitoringData.
        if (PGNData.Text == "")
            PGNSource.Text = "";

        MonitorButton.Text = Language.Base.Settings_AdvancedMonitorButton;
        SendButton.IsEnabled = true;

        EventLog.LogMessage("Advanced Functions Monitoring - Stop Monitoring");
    }

    async Task SendPGN()
    {
        // same interface for both j1939 and j1708
        await App.CommData.SendPGN((J1939.Sources)UserSource, (J1939.PGNs)UserPGNPID,
            SendData, Priority, DataPage, Interval);

        // The sent Interval equals the logged UserInterval here, because SendButton_Clicked calls
        // GetData first.
        EventLog.LogMessage("Advanced Functions SendPGN - Source=" + UserSource.ToString() + 
            ", PGN=" + UserPGNPID + ", SendData=" + BitConverter.ToString(SendData) + ", Priority=" + Priority +
            ", DataPage=" + DataPage + ", Interval=" + UserInterval);
    }

    async void J1939_Checked(System.Object sender, EventArgs e)
    {
        // Stops before SetData changes IsJ1939, so the stop goes to the protocol that was actually
        // started.
        if (IsMonitoringData)
            await StopMonitoringData();

        // Keeps the two protocol boxes mutually exclusive.
        J1708CheckBox.IsChecked = !J1939CheckBox.IsChecked;

        SetData();
    }

    async void J1708_Checked(System.Object sender, EventArgs e)
    {
        if (IsMonitoringData)
            await StopMonitoringData();

        J1939CheckBox.IsChecked = !J1708CheckBox.IsChecked;

        SetData();
    }

    void Request_Checked(System.Object sender, EventArgs e)
    {
    }
    void MultiPacket_Checked(System.Object sender, EventArgs e)
    {
    }


    async void PGNEntry_Completed(System.Object sender, EventArgs e)
    {
        if (IsEditing) return;

        // PGNPID takes the returned value even when it is not positive; the text updates only for
        // positive values, and StartMonitoringData rejects 0.
        PGNPID = await Controls.EditInt32(PGNEntry, Language.Base.Settings_AdvancedPGN);
        if (PGNPID > 0)
            PGNEntry.Text = PGNPID.ToString();

        IsEditing = false;
    }

    async void SourceEntry_Completed(System.Object sender, EventArgs e)
    {
        if (IsEditing) return;

        // This local UserSource hides the field of the same name, so only Source is updated;
        // negative results are ignored.
        Int32 UserSource = await Controls.EditInt32(SourceEntry, Language.Base.Settings_AdvancedSource);
        if (UserSource >= 0)
        {
            SourceEntry.Text = UserSource.ToString();
            Source = (byte)UserSource;
        }

        IsEditing = false;
    }

    async void IntervalEntry_Completed(System.Object sender, EventArgs e)
    {
        if (IsEditing) return;

        Int32 UserInterval = await Controls.EditInt32(IntervalEntry, Language.Base.Settings_AdvancedInterval);
        // Zero is accepted as an interval; only negative results are ignored.
        if (UserInterval >= 0)
        {
            IntervalEntry.Text = UserInterval.ToString();
            Interval = UserInterval;
        }

        IsEditing = false;
    }

    async void MonitorButton_Clicked(System.Object sender, EventArgs e)
    {
        // Toggles between stopping and starting; the button text is switched by the start and stop
        // methods.
        if (IsMonitoringData)
            await StopMonitoringData();
        else
            StartMonitoringData();
    }

    async void SendButton_Clicked(System.Object sender, EventArgs e)
    {
        GetData();

        // With spaces removed, the first 16 hex characters become the 8 bytes. For example, "FF 00
        // 12 34 56 78 9A BC" gives FF, 00, 12, ... BC. Characters past the 16th are ignored.
        string PGNString = SendPGNDataEntry.Text.Trim().Replace(" ", "");

        try
        {
            // it is ok to throw an exception indicating a problem parsing
            for (int index = 0; index < 8; index++)
                SendData[index] = byte.Parse(PGNString.Substring(index * 2, 2),
                    System.Globalization.NumberStyles.HexNumber);
        }
        catch
        {
            // Input shorter than 16 characters (Substring) or non-hex characters (byte.Parse) land
            // here, and nothing is sent.
            await Alert.ShowAlert(Language.Base.Settings_AdvancedFunctions,
                Language.Base.Settings_AdvancedInvalidData);

            return;
        }

        await SendPGN();

        return;
    }
}
