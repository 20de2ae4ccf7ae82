/*
 * Backs a settings page that shows system, adapter, bus, data-queue, recording and application
 * options, writes user edits into App.Settings.Data, and can push the changed values to a
 * connected adapter. ShowPage fills every control from the stored settings and adapter state, and
 * the Checked, Clicked, Completed and SelectedIndexChanged handlers write changes back as they
 * happen. Handlers that change adapter-side values set UpdateAdapterVariables. When the user
 * leaves, OnNavigate closes the expandable sections, re-runs the numeric edits through EditPage,
 * and sends the adapter variables once if that flag is set. Recording, playback, share and import
 * go through App.CommData and the ECMData.rec file.
 */
using System.Diagnostics.CodeAnalysis;

namespace FennoVan;

public partial class Settings2 : SettingsPage
{
    // Defines

    private DataPicker OBD2CANSettingPicker;

    /// <summary>
    /// Last app chosen in the change-app picker. It is written to App.Settings.Data.SelectedApp
    /// only when it differs from the running app.
    /// </summary>
    private Apps SelectedApp;
    /// <summary>
    /// Picker taken from ChangeAppLink each time the page is shown. Its index is read as an Apps
    /// value.
    /// </summary>
    private DataPicker ChangeAppPicker;

    /// <summary>
    /// Result of the last Helper.Browse call. BrowseRecording fills it and ImportRecording writes
    /// its DataArray to disk, so the two must run in that order.
    /// </summary>
    private App.FileDataContents RecordingFileData;

    /// <summary>
    /// Set by any handler that changes a value the adapter holds. OnStart clears it, and OnNavigate
    /// reads it to decide whether to resend the adapter variables before leaving.
    /// </summary>
    private bool UpdateAdapterVariables;

    private const string AssemblyTestPassword = "<assembly-test-password>";

    /// <summary>
    /// Placeholders inside localized help strings. ShowPage and the edit methods swap them for the
    /// current or limit values with string.Replace.
    /// </summary>
    private const string EmailTimeoutToken = "#EmailTimeout#";
    private const string NetworkTimeoutToken = "#NetworkTimeout#";
    private const string DatabaseTimeoutToken = "#DatabaseTimeout#";
    private const string DataQueuesMaxToken = "#DataQueuesMax#";
    private const string J1708BusTimeoutMinToken = "#J1708BusTimeoutMin#";
    private const string J1708BusTimeoutMaxToken = "#J1708BusTimeoutMax#";
    private const string PauseHeartbeatTimeoutDefaultToken = "#PauseHeartbeatTimeoutDefault#";



    // Shared Methods

    public Settings2()
    {
        // Builds the XAML-defined controls that the rest of the class reaches by name.
        InitializeComponent();
    }

    public override async Task<bool> OnStart()
    {
        if (!await base.OnStart())
        {
            return false;
        }

        // Each page start begins with no pending adapter update, so only changes made during this
        // visit trigger a resend.
        UpdateAdapterVariables = false;

        return true;
    }

    public override async Task<bool> OnAppearingAsync( bool SetBackgroundColor = true )
    {
        // Coming back from Settings3 counts as returning, and ShowPage then keeps the scroll
        // position instead of jumping to the top.
        IsPageReturning = false;

        if (App.PreviousAppPage == App.Pages.Settings3)
        {
            IsPageReturning = true;
        }

        return await base.OnAppearingAsync();
    }

    public override async Task<bool> OnNavigate()
    {
        // Sections are collapsed first, so the page is left with no expanded Data Queues, Record
        // Data or Change App panel.
        ClosePage();

        // Pending entry text is committed here in case the user leaves without pressing Enter. If
        // any edit is rejected, navigation stops and the page stays open so the value can be
        // corrected.
        if (!await EditPage())
        {
            return false;
        }

        // A single batch send covers all flagged changes made during the visit. It only happens
        // while connected.
        if (UpdateAdapterVariables && App.IsConnected)
        {
            // Firmware 4.0 and later takes the version 4 variable message, and older firmware
            // takes the version 3 one.
            if (Adapter.IsFWVersion_4_0_Plus)
            {
                await App.CommData.SendAdapterVariables4();
            }
            else
            {
                await App.CommData.SendAdapterVariables3();
            }
        }

        await base.OnNavigate();

        return true;
    }



    // Page Methods

    public override async Task ShowPage( ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true )
    {
        // The method's own arguments are ignored. The page always passes itself and its scroll
        // view, and it only scrolls to the top when it is not returning from Settings3.
        await base.ShowPage(this, this.PageScrollView, !IsPageReturning);

        PageTitle.SetProperties(Title);

        SettingsTitle.SetProperties(Language.Base.Settings_SystemTitle);

        // The help text has the current value substituted for its token. For example, an
        // EmailTimeout of 5 replaces #EmailTimeout# with "5".
        EmailTimeoutLink.SetProperties(Language.Base.Settings_EmailTimeout, Language.Base.Settings_EmailTimeoutText.Replace(EmailTimeoutToken, App.Settings.Data.EmailTimeout.ToString()), App.Settings.Data.EmailTimeout);

        NetworkTimeoutLink.SetProperties(Language.Base.Settings_NetworkTimeout, Language.Base.Settings_NetworkTimeoutText.Replace(NetworkTimeoutToken, App.Settings.Data.NetworkTimeout.ToString()), App.Settings.Data.NetworkTimeout);

        DatabaseTimeoutLink.SetProperties(Language.Base.Settings_DatabaseTimeout, Language.Base.Settings_DatabaseTimeoutText.Replace(DatabaseTimeoutToken, App.Settings.Data.DatabaseTimeout.ToString()), App.Settings.Data.DatabaseTimeout);

        SendDataIntervalLink.SetProperties(Language.Base.Settings_SendDataInterval, Language.Base.Settings_SendDataIntervalText, App.Settings.Data.SendDataInterval);

        SendBufferSizeLink.SetProperties(Language.Base.Settings_SendBufferSize, Language.Base.Settings_SendBufferSizeText, App.Settings.Data.SendBufferSize);

        ConnectionTimeoutLink.SetProperties(Language.Base.Settings_AdapterConnectionTimeout, Language.Base.Settings_AdapterConnectionTimeoutText, App.Settings.Data.AdapterConnectionTimeout);

        DisconnectionTimeoutLink.SetProperties(Language.Base.Settings_AdapterDisconnectionTimeout, Language.Base.Settings_AdapterDisconnectionTimeoutText, App.Settings.Data.AdapterDisconnectionTimeout);

        // J1708BusTimeout is stored in milliseconds but shown in seconds. A stored 2500 displays
        // as 2.5, and J1708BusTimeout_Edit multiplies by 1000 when saving.
        J1708BusTimeoutLink.SetProperties(Language.Base.Settings_J1708BusTimeout, Language.Base.Settings_J1708BusTimeoutText, App.Settings.Data.J1708BusTimeout / 1000);

        J1708BufferSizeLink.SetProperties(Language.Base.Settings_J1708BufferSize, Language.Base.Settings_J1708BufferSizeText, App.Settings.Data.J1708BufferSize);

        J1708IdleTimeLink.SetProperties(Language.Base.Settings_J1708IdleTime, Language.Base.Settings_J1708IdleTimeText, App.Settings.Data.J1708IdleTime);

        CANAvailablePGNLink.SetProperties(Language.Base.Settings_CANAvailablePGN, Language.Base.Settings_CANAvailablePGNText, App.Settings.Data.CANAvailablePGN);

        OBDAvailablePIDLink.SetProperties(Language.Base.Settings_OBDAvailablePID, Language.Base.Settings_OBDAvailablePIDText, App.Settings.Data.OBDAvailablePID);

        // The memory value is filled in later by ShowStats after bus statistics arrive.
        AdapterMemoryLink.SetProperties(Language.Base.Settings_AdapterMemory, Language.Base.Settings_AdapterMemoryText, "");

        FlashFirmwareLink.SetProperties(Language.Base.Settings_FlashFirmware, Language.Base.Settings_FlashFirmwareText, null);

        AdvancedFunctionsLink.SetProperties(Language.Base.Settings_AdvancedFunctions, Language.Base.Settings_AdvancedFunctionsText, null);

        IgnoreJ1708FilteringCheckBox.SetProperties(App.Settings.Data.IgnoreJ1708Filtering, Language.Base.Settings_IgnoreJ1708Filtering, Language.Base.Settings_IgnoreJ1708FilteringText, "");

        J1708KeepPortOpenCheckBox.SetProperties(App.Settings.Data.J1708KeepPortOpen, Language.Base.Settings_J1708KeepPortOpen, Language.Base.Settings_J1708KeepPortOpenText, "");

        RequestJ1708OdometerCheckBox.SetProperties(App.Settings.Data.RequestJ1708Odometer, Language.Base.Settings_RequestJ1708Odometer, Language.Base.Settings_RequestJ1708OdometerText, "");

        SendAllPacketsCheckBox.SetProperties(App.Settings.Data.SendAllPackets, Language.Base.Settings_SendAllPackets, Language.Base.Settings_SendAllPacketsText, "");

        Force500KBusCheckBox.SetProperties(App.Settings.Data.Force500KBus, Language.Base.Settings_Force500KBus, Language.Base.Settings_Force500KBusText, "");

        Force1MBusCheckBox.SetProperties(App.Settings.Data.Force1MBus, Language.Base.Settings_Force1MBus, Language.Base.Settings_Force1MBusText, "");

        IgnoreCANFilteringCheckBox.SetProperties(App.Settings.Data.IgnoreCANFiltering, Language.Base.Settings_IgnoreCANFiltering, Language.Base.Settings_IgnoreCANFilteringText, "");

        NotificationsCheckBox.SetProperties(App.Settings.Data.IsNotificationsOn, Language.Base.Settings_Notifications, Language.Base.Settings_NotificationsText, "");

        AutoSendEventLogCheckBox.SetProperties(App.Settings.Data.IsAutoSendEventLog, Language.Base.Settings_AutoSendEventLog, Language.Base.Settings_AutoSendEventLogText, "");

        AssemblyTestCheckBox.SetProperties(App.Settings.Data.IsAssemblyTesting, Language.Base.Settings_AssemblyTest, Language.Base.Settings_AssemblyTestText, "");

        DataQueuesLink.ViewLayout = DataQueuesView;

        // The data-queue help text always shows 100 as its maximum token value, which is the same
        // number the queue edits use as their default for zero.
        DataQueuesLink.SetProperties(Language.Base.Settings_DataQueues, Language.Base.Settings_DataQueuesText.Replace(DataQueuesMaxToken, 100.ToString()));

        PacketQueueMaxEntry.SetProperties(App.Settings.Data.PacketQueueMax, Language.Base.Settings_PacketQueueMax);

        MessageQueueMaxEntry.SetProperties(App.Settings.Data.MessageQueueMax, Language.Base.Settings_MessageQueueMax);

        SendQueueMaxEntry.SetProperties(App.Settings.Data.SendQueueMax, Language.Base.Settings_SendQueueMax);

        RecordDataLink.ViewLayout = RecordDataView;

        RecordDataLink.SetProperties(Language.Base.Settings_RecordData, Language.Base.Settings_RecordDataText);

        // Each showing of the page resets the new-recording option to on before its checkbox is
        // bound.
        App.CommData.IsNewRecording = true;

        NewRecordingCheckBox.SetProperties(App.CommData.IsNewRecording, Language.Base.Settings_NewRecordingText);

        StartRecordingCheckBox.SetProperties(App.CommData.IsRecordingData, Language.Base.Settings_StartRecordingText);

        StartPlaybackCheckBox.SetProperties(App.CommData.IsPlayingData, Language.Base.Settings_StartPlaybackText);

        ShareButton.Text = Language.Base.Settings_ShareRecording;

        ImportButton.Text = Language.Base.Settings_ImportRecording;

        // The CAN options are added only on the first showing. On later showings the picker
        // already has its four items, so adding them again would duplicate them. The field set
        // here is then reused.
        if (OBD2CANSettingLink.Picker.Count == 0)
        {
            OBD2CANSettingLink.SetProperties(Language.Base.Settings_OBD2CANSetting, Language.Base.Settings_OBD2CANSettingText);

            OBD2CANSettingPicker = OBD2CANSettingLink.Picker;

            OBD2CANSettingPicker.SetProperties(Language.Base.Settings_OBD2CANSettingSelectSetting, Language.Base.Settings_OBD2CANSettingSelect);

            // The item order must match the OBD2.CANSettings values, because both this method and
            // OBD2CANSetting_SelectedIndexChanged convert between picker index and enum by a byte
            // cast.
            OBD2CANSettingPicker.Items.Add(Language.Base.Settings_OBD2CANSettingNoEID500K);

            OBD2CANSettingPicker.Items.Add(Language.Base.Settings_OBD2CANSettingNoEID250K);

            OBD2CANSettingPicker.Items.Add(Language.Base.Settings_OBD2CANSettingEID500K); // Enables Extended ID

            OBD2CANSettingPicker.Items.Add(Language.Base.Settings_OBD2CANSettingEID250K); // Enables Extended ID
        }

        OBD2CANSettingPicker.SelectedIndex = (byte)App.Settings.Data.OBD2CANSetting;

        ChangeAppLink.SetProperties(Language.Base.Settings_ChangeApp, Language.Base.Settings_ChangeAppText);

        ChangeAppPicker = ChangeAppLink.Picker;

        ChangeAppPicker.SetProperties(Language.Base.Settings_ChangeAppSelectApp, Language.Base.Settings_ChangeAppSelect);

        // App.SetAppPicker fills the items. The index set below is read back as an Apps value, so
        // the item order must follow the enum.
        App.SetAppPicker(ChangeAppPicker);

        // Trucks maps to index 0, Yachts to 1, Motorhomes to 2 and Firefighters to 3. For any
        // other app the picker keeps whatever selection it had.
        if (App.FennoVanApp == Apps.Trucks)
        {
            ChangeAppPicker.SelectedIndex = 0;
        }

        if (App.FennoVanApp == Apps.Yachts)
        {
            ChangeAppPicker.SelectedIndex = 1;
        }

        if (App.FennoVanApp == Apps.Motorhomes)
        {
            ChangeAppPicker.SelectedIndex = 2;
        }

        if (App.FennoVanApp == Apps.Firefighters)
        {
            ChangeAppPicker.SelectedIndex = 3;
        }

        LineSeparator01.SetColors();
        LineSeparator02.SetColors();
        LineSeparator03.SetColors();

        // The CAN setting and the forced bus speeds can only be changed while disconnected, and
        // they reach the adapter through the variables sent later.
        OBD2CANSettingLink.IsEnabled = !App.IsConnected;

        SetRecordingControls();

        // Firmware flashing is offered only on hardware version 4.1, and it only works while
        // connected.
        FlashFirmwareLink.IsVisible = Adapter.IsHWVersion4_1;

        FlashFirmwareLink.IsEnabled = App.IsConnected;

        Force500KBusCheckBox.IsEnabled = !App.IsConnected;

        Force1MBusCheckBox.IsEnabled = !App.IsConnected;

        // The box is shown checked when the adapter already reports this bus speed, even if it was
        // not forced. Setting IsChecked in code raises no Checked event (see CheckBox.IsChecked), so
        // the value is not saved as forced.
        if (Adapter.Is500KCanBus || App.Settings.Data.Force500KBus)
        {
            Force500KBusCheckBox.IsChecked = true;
        }

        if (Adapter.Is1MBus || App.Settings.Data.Force1MBus)
        {
            Force1MBusCheckBox.IsChecked = true;
        }

        // This runs last so that hiding controls for ignored buses overrides the visibility set
        // above.
        SetIgnoreCANJ1708();

        NavLayout.IsVisible = true;
    }



    // User Interface Methods

    private void SetRecordingControls()
    {
        // With J1939 ignored, every recording control is disabled, whatever the connection or file
        // state.
        if (App.Settings.Data.IgnoreJ1939)
        {
            NewRecordingCheckBox.IsEnabled = false;
            StartRecordingCheckBox.IsEnabled = false;
            StartPlaybackCheckBox.IsEnabled = false;
            ShareButton.IsEnabled = false;
            ImportButton.IsEnabled = false;
            return;
        }

        // True only for a recording file that exists and is not empty. Playback and sharing depend
        // on it.
        var RecordingExists = RecordingFileExists();

        // Recording needs a live connection and cannot overlap playback. Playback needs the
        // adapter disconnected, no recording in progress and a non-empty file.
        StartRecordingCheckBox.IsEnabled = App.IsConnected && !App.CommData.IsPlayingData;

        // The new-recording choice can only change before a recording starts.
        NewRecordingCheckBox.IsEnabled = StartRecordingCheckBox.IsEnabled && !StartRecordingCheckBox.IsChecked;

        StartPlaybackCheckBox.IsEnabled = !App.IsConnected && !App.CommData.IsRecordingData && RecordingExists;

        ShareButton.IsEnabled = !App.CommData.IsRecordingData && RecordingExists;

        // Import stays available while playing or disconnected, but not during a recording that
        // could be writing the same file.
        ImportButton.IsEnabled = !App.CommData.IsRecordingData;
    }

    private void ClosePage()
    {
        DataQueuesLink.Close();
        RecordDataLink.Close();
        ChangeAppLink.Close();
    }

    private void SetIgnoreCANJ1708()
    {
        // Hides every CAN-only control when J1939 is ignored and shows them otherwise.
        if (J1939.IgnoreBus)
        {
            RecordDataLink.IsVisible = false;
            CANAvailablePGNLink.IsVisible = false;
            Force500KBusCheckBox.IsVisible = false;
            Force1MBusCheckBox.IsVisible = false;
            SendAllPacketsCheckBox.IsVisible = false;
            IgnoreCANFilteringCheckBox.IsVisible = false;
        }
        else
        {
            RecordDataLink.IsVisible = true;
            CANAvailablePGNLink.IsVisible = true;
            Force500KBusCheckBox.IsVisible = true;
            Force1MBusCheckBox.IsVisible = true;
            SendAllPacketsCheckBox.IsVisible = true;
            IgnoreCANFilteringCheckBox.IsVisible = true;
        }

        if (J1708.IgnoreBus)
        {
            J1708IdleTimeLink.IsVisible = false;
            J1708BufferSizeLink.IsVisible = false;
            J1708BusTimeoutLink.IsVisible = false;
            J1708KeepPortOpenCheckBox.IsVisible = false;
            RequestJ1708OdometerCheckBox.IsVisible = false;
            IgnoreJ1708FilteringCheckBox.IsVisible = false;
        }
        else
        {
            J1708IdleTimeLink.IsVisible = true;
            J1708BufferSizeLink.IsVisible = true;
            // The J1708 bus timeout is shown only when both J1708 and J1939 are active.
            J1708BusTimeoutLink.IsVisible = !J1939.IgnoreBus;
            J1708KeepPortOpenCheckBox.IsVisible = true;
            RequestJ1708OdometerCheckBox.IsVisible = true;
            IgnoreJ1708FilteringCheckBox.IsVisible = true;
        }

        if (OBD2.IgnoreBus)
        {
            OBD2CANSettingLink.IsVisible = false;
            OBDAvailablePIDLink.IsVisible = false;
        }
        else
        {
            OBD2CANSettingLink.IsVisible = true;
            OBDAvailablePIDLink.IsVisible = true;
            // Because this runs after the J1939 block, an active OBD2 bus shows the CAN filtering
            // box again even when J1939 is ignored.
            IgnoreCANFilteringCheckBox.IsVisible = true;
        }
    }

    public override async Task<bool> ConnectData( bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true )
    {
        if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect))
        {
            return false;
        }

        // The recording control is updated before the connection check, so it also becomes
        // disabled when the connection attempt leaves the app disconnected.
        StartRecordingCheckBox.IsEnabled = App.IsConnected && !App.CommData.IsPlayingData;

        // Returns false when base.ConnectData succeeded but the app is still not connected, so
        // callers do not treat the page as live.
        if (!App.IsConnected)
        {
            return false;
        }

        // Requests bus statistics. The answer is expected to refresh Adapter.Memory, which
        // DisplayData then shows through ShowStats.
        await App.CommData.SendPid(PIDCommands.BUS_STATS, false); // Bus Statistics

        return true;
    }

    public override async Task DisplayData()
    {
        ShowStats();
    }

    private void ShowStats()
    {
        // The memory figure is appended to the label in parentheses. For example, a memory of 512
        // gives the label followed by " (512)".
        AdapterMemoryLink.EntryText = Language.Base.Settings_AdapterMemory + " (" + Adapter.Memory.ToString() + ")";
    }



    // Action Methods

    private async Task ShareRecording()
    {
        string Message;

        try
        {
            // The network check happens before the page is disabled. A failed check returns
            // without the final alert and without EnablePage.
            await Alert.ShowQuickInfoMessage(Language.Base.Settings_ShareSending);

            if (!await Email.CheckNetwork())
            {
                return;
            }

            await App.DisablePage();

            string SendEmailSubject = Language.Base.Settings_ShareEmailSubject;

            string SendEmailBody = Language.Base.Settings_ShareEmailBody;

            // Shares the fixed recording file ECMData.rec under AppPath/Recordings.
            string SendEmailAttachment = Helper.GetPath(Helper.GetPath(App.AppPath, "Recordings"), "ECMData.rec");

            await Email.SendUserEmail("", SendEmailSubject, SendEmailBody, SendEmailAttachment);
            
            // When sending fails, the email helper's own alert message is shown instead of the
            // sent text.
            if (await Email.IsSent())
            {
                Message = Language.Base.Settings_ShareSent;
            }
            else
            {
                Message = Email.AlertMessage;
            }
        }
        catch (Exception Ex)
        {
            // Any exception is logged as a system error and turned into a generic email-failed
            // message, so the alert and EnablePage below still run.
            await App.RaiseSystemError("Settings2 ShareRecording", Ex, Helper.GetMethodTrace(""));

            Message = Language.Base.Alert_EmailFailed + Language.Base.Common_ContactSupportNewLine;
        }

        await Alert.ShowAlert(Language.Base.Settings_ShareTitle, Message);

        await App.EnablePage();
    }

    private bool RecordingFileExists()
    {
        // A zero-length file counts as no recording.
        return File.Exists(App.CommData.RecordingFilePath) && App.CommData.GetRecordingFileSize() != 0;
    }

    private async Task ImportRecording()
    {
        // Importing replaces the current recording, so the user must confirm first.
        if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_ImportTitle, Language.Base.Settings_ImportWarning))
        {
            return;
        }

        var Message = await BrowseRecording();

        // BrowseRecording returns an empty string only on success. Any other string is the message
        // to show.
        if (Message != "")
        {
            await Alert.ShowAlert(Language.Base.Settings_ImportTitle, Message);

            return;
        }

        // Saved under the fixed name ECMData.rec in the recording folder, the same name that
        // sharing and playback use.
        Helper.WriteFileBytes(App.CommData.RecordingPath, "ECMData.rec", RecordingFileData.DataArray, true);

        await Alert.ShowAlert(Language.Base.Settings_ImportTitle, Language.Base.Settings_ImportSuccess);
    }

    private async Task<string> BrowseRecording()
    {
        try
        {
            RecordingFileData = await Helper.Browse();

            // Cancel and browse errors are checked first. After that, only a file named exactly
            // ECMData.rec is accepted, and the comparison is case-sensitive.
            if (RecordingFileData.Status == App.FileDataStatus.Cancel)
            {
                return Language.Base.Settings_ImportCanceled;
            }

            if (RecordingFileData.Status == App.FileDataStatus.Error)
            {
                return Language.Base.Settings_ImportBrowseError + Language.Base.Common_ContactSupportNewLine;
            }

            if (RecordingFileData.FileName != "ECMData.rec")
            {
                return Language.Base.Settings_ImportFileError;
            }

            return "";
        }
        catch (Exception Ex)
        {
            // Exceptions from browsing are logged and turned into an import-failed message. They
            // do not propagate to the caller.
            await App.RaiseSystemError("Settings2 BrowseRecording", Ex, Helper.GetMethodTrace(""));

            return Language.Base.Settings_ImportFailed;
        }
    }

    private async Task<bool> EditPage()
    {
        // Commits the visible entries one by one in this order and stops at the first edit that
        // fails. Edits that ran before the failure have already been saved.
        if (!await EmailTimeout_Edit())
        {
            return false;
        }

        if (!await NetworkTimeout_Edit())
        {
            return false;
        }

        if (!await PacketQueueMax_Edit())
        {
            return false;
        }

        if (!await MessageQueueMax_Edit())
        {
            return false;
        }

        if (!await SendQueueMax_Edit())
        {
            return false;
        }

        if (!await SendDataInterval_Edit())
        {
            return false;
        }

        if (!await SendBufferSize_Edit())
        {
            return false;
        }

        if (!await J1708BusTimeout_Edit())
        {
            return false;
        }

        if (!await J1708BufferSize_Edit())
        {
            return false;
        }

        if (!await J1708IdleTime_Edit())
        {
            return false;
        }

        if (!await CANAvailablePGN_Edit())
        {
            return false;
        }

        if (!await OBDAvailablePID_Edit())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Each checkbox handler writes its value straight into App.Settings.Data. Only the handlers
    /// that also set UpdateAdapterVariables reach the adapter, at the next OnNavigate.
    /// </summary>
    private void IgnoreJ1708Filtering_Checked( object sender, EventArgs e )
    {
        App.Settings.Data.IgnoreJ1708Filtering = IgnoreJ1708FilteringCheckBox.IsChecked;
    }

    private void SendAllPackets_Checked( object sender, EventArgs e )
    {
        App.Settings.Data.SendAllPackets = SendAllPacketsCheckBox.IsChecked;
    }

    private void Force500KBus_Checked( object sender, EventArgs e )
    {
        // A forced bus speed changes adapter configuration, so it is marked for resending.
        App.Settings.Data.Force500KBus = Force500KBusCheckBox.IsChecked;

        UpdateAdapterVariables = true;
    }

    private void Force1MBus_Checked( object sender, EventArgs e )
    {
        App.Settings.Data.Force1MBus = Force1MBusCheckBox.IsChecked;

        UpdateAdapterVariables = true;
    }

    private void J1708KeepPortOpen_Checked( object sender, EventArgs e )
    {
        App.Settings.Data.J1708KeepPortOpen = J1708KeepPortOpenCheckBox.IsChecked;

        UpdateAdapterVariables = true;
    }

    private void RequestJ1708Odometer_Checked( object sender, EventArgs e )
    {
        App.Settings.Data.RequestJ1708Odometer = RequestJ1708OdometerCheckBox.IsChecked;
    }

    private void AutoSendEventLog_Checked( object sender, EventArgs e )
    {
        App.Settings.Data.IsAutoSendEventLog = AutoSendEventLogCheckBox.IsChecked;
    }

    /// <summary>
    /// CAN filtering is switched on the adapter right away with a command while connected, rather
    /// than through the deferred variable update. When disconnected, only the setting changes.
    /// </summary>
    private async void IgnoreCANFiltering_Checked( object sender, EventArgs e )
    {
        App.Settings.Data.IgnoreCANFiltering = IgnoreCANFilteringCheckBox.IsChecked;

        if (App.IsConnected)
        {
            if (App.Settings.Data.IgnoreCANFiltering)
            {
                await App.CommData.SendPid(PIDCommands.StopCANFiltering, false);
            }
            else
            {
                await App.CommData.SendPid(PIDCommands.RestartCANFiltering, false);
            }
        }
    }

    private void Notifications_Checked( object sender, EventArgs e )
    {
        App.Settings.Data.IsNotificationsOn = NotificationsCheckBox.IsChecked;

        // Notifications are part of the adapter variables, so this also flags a resend.
        UpdateAdapterVariables = true;
    }

    /// <summary>
    /// Starts or stops recording to match the box, then refreshes the other controls, because
    /// recording state decides what playback, share and import may do.
    /// </summary>
    private async void StartRecording_Checked( object sender, EventArgs e )
    {
        if (StartRecordingCheckBox.IsChecked)
        {
            await App.CommData.StartDataRecording();
        }
        else
        {
            await App.CommData.StopDataRecording();
        }

        SetRecordingControls();
    }

    private void NewRecording_Checked( object sender, EventArgs e )
    {
        // Read by App.CommData when a recording starts.
        App.CommData.IsNewRecording = NewRecordingCheckBox.IsChecked;
    }

    /// <summary>
    /// Like recording, playback changes which recording controls are allowed, so they are refreshed
    /// afterwards.
    /// </summary>
    private async void StartPlayback_Checked( object sender, EventArgs e )
    {
        if (StartPlaybackCheckBox.IsChecked)
        {
            await App.CommData.StartDataPlayback();
        }
        else
        {
            await App.CommData.StopDataPlayback();
        }

        SetRecordingControls();
    }

    private async void AssemblyTest_Checked( object sender, EventArgs e )
    {
        // Turning assembly testing on requires the password prompt. Turning it off does not.
        var IsAssemblyTesting = AssemblyTestCheckBox.IsChecked;

        if (IsAssemblyTesting)
        {
            var Text = await Alert.Prompt(Language.Base.Settings_AssemblyTest, Language.Base.Settings_AssemblyTestPassword, "", KeyboardTypes.Text);

            // A null prompt result is treated as a cancel, and the setting stays unchanged.
            if (Text == null)
            {
                return;
            }

            if (Text.ToLower() != AssemblyTestPassword)
            {
                return;
            }
        }

        // On success the setting is saved. When testing is turned on, the app goes straight to the
        // home page.
        App.Settings.Data.IsAssemblyTesting = IsAssemblyTesting;

        if (IsAssemblyTesting)
        {
            await App.NavigateHome();
        }
        else
        {
            AssemblyTestCheckBox.IsChecked = IsAssemblyTesting;
        }
    }

    private async void ShareButton_Clicked( object? sender, EventArgs e )
    {
        await ShareRecording();
    }

    private async void ImportButton_Clicked( object? sender, EventArgs e )
    {
        await ImportRecording();
    }

    private async void FlashFirmware_Clicked( object? sender, EventArgs e )
    {
        // Set before the confirmation so the rest of the app sees a flash in progress. It is
        // cleared again only if the user declines.
        App.IsFlashingFirmware = true;

        if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_FlashFirmware, Language.Base.Settings_FlashFirmwareAlert))
        {
            App.IsFlashingFirmware = false;
            await App.EnablePage();
            return;
        }

        // The flash command is sent synchronously before disconnecting, so the adapter has it
        // before the link closes. The app then returns home.
        await App.CommData.SendSyncPid(PIDCommands.FlashFirmware);

        await App.CommData.Disconnect(false);

        await App.NavigateHome();
    }

    private async void AdvancedFunctions_Clicked( object? sender, EventArgs e )
    {
        // Opens the advanced page. When it comes back, OnAppearingAsync marks this page as
        // returning.
        await App.Navigate(App.Pages.Settings3);
    }

    private async void RequestedPGNs_Clicked( object? sender, EventArgs e )
    {
        if (!App.IsConnected)
        {
            return;
        }

        // Both this handler and AdapterMemory_Clicked request fresh bus statistics and redisplay
        // them. Nothing happens while disconnected.
        await App.CommData.SendPid(PIDCommands.BUS_STATS, false);

        ShowStats();
    }

    private async void AdapterMemory_Clicked( object? sender, EventArgs e )
    {
        if (!App.IsConnected)
        {
            return;
        }

        await App.CommData.SendPid(PIDCommands.BUS_STATS, false);

        ShowStats();
    }

    private async void EmailTimeoutEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        if (!await EmailTimeout_Edit(sender, e))
        {
            // On a rejected value the entry is shown again so the user can correct it.
            EmailTimeoutLink.IsEntryVisible = true;
        }
    }

    private async Task<bool> EmailTimeout_Edit( object? sender = null, EventArgs? e = null )
    {
        // A negative result from Controls.EditInt32 is treated as a rejected edit.
        var DataInt = await Controls.EditInt32(EmailTimeoutLink, Language.Base.Settings_EmailTimeout);

        if (DataInt < 0)
        {
            return false;
        }

        // Zero selects the default of 5. An unchanged value returns without writing. This timeout
        // is app-side only and does not flag an adapter update.
        if (DataInt == 0)
        {
            DataInt = 5;
        }

        if (App.Settings.Data.EmailTimeout == DataInt)
        {
            return true;
        }

        App.Settings.Data.EmailTimeout = (int)DataInt;

        EmailTimeoutLink.EntryText = DataInt.ToString();

        return true;
    }

    private async void NetworkTimeoutEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        if (!await NetworkTimeout_Edit(sender, e))
        {
            NetworkTimeoutLink.IsEntryVisible = true;
        }
    }

    private async Task<bool> NetworkTimeout_Edit( object? sender = null, EventArgs? e = null )
    {
        var DataInt = await Controls.EditInt32(NetworkTimeoutLink, Language.Base.Settings_NetworkTimeout);

        if (DataInt < 0)
        {
            return false;
        }

        if (DataInt == 0)
        {
            DataInt = 5;
        }

        if (App.Settings.Data.NetworkTimeout == DataInt)
        {
            return true;
        }

        App.Settings.Data.NetworkTimeout = (int)DataInt;

        NetworkTimeoutLink.EntryText = DataInt.ToString();

        return true;
    }

    private async void DatabaseTimeoutEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        if (!await DatabaseTimeout_Edit(sender, e))
        {
            DatabaseTimeoutLink.IsEntryVisible = true;
        }
    }

    private async Task<bool> DatabaseTimeout_Edit( object? sender = null, EventArgs? e = null )
    {
        var DataInt = await Controls.EditInt32(DatabaseTimeoutLink, Language.Base.Settings_DatabaseTimeout);

        if (DataInt < 0)
        {
            return false;
        }

        // Zero selects the default of 20.
        if (DataInt == 0)
        {
            DataInt = 20;
        }

        if (App.Settings.Data.DatabaseTimeout == DataInt)
        {
            return true;
        }

        App.Settings.Data.DatabaseTimeout = (int)DataInt;

        DatabaseTimeoutLink.EntryText = DataInt.ToString();

        return true;
    }

    private async void OBD2CANSetting_SelectedIndexChanged( object? sender, EventArgs e )
    {
        // The picker index is cast to the enum, so index 2 selects the third CANSettings value.
        var SelectedOBD2CANSetting = (OBD2.CANSettings)(byte)OBD2CANSettingPicker.SelectedIndex;

        // Also exits when the picker is set back to the stored value, so reverting after a
        // declined warning ends here.
        if (App.Settings.Data.OBD2CANSetting == SelectedOBD2CANSetting)
        {
            return;
        }

        // Changing the CAN setting needs confirmation. On refusal the picker goes back to the
        // saved value.
        if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_OBD2CANSetting, Language.Base.Settings_OBD2CANSettingWarning))
        {
            OBD2CANSettingPicker.SelectedIndex = (byte)App.Settings.Data.OBD2CANSetting;
            return;
        }

        App.Settings.Data.OBD2CANSetting = SelectedOBD2CANSetting;

        // The new CAN setting only reaches the adapter through the variable update at the next
        // OnNavigate.
        UpdateAdapterVariables = true;
    }

    private async void SendDataIntervalEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        await SendDataInterval_Edit();
    }

    private async Task<bool> SendDataInterval_Edit()
    {
        var DataInt = await Controls.EditInt32(SendDataIntervalLink, Language.Base.Settings_SendDataInterval);

        if (DataInt < 0)
        {
            return false;
        }

        // Intervals above 10 are rejected with an alert. Zero is accepted as is, unlike most
        // fields here.
        if (DataInt > 10)
        {
            await Alert.ShowAlert(Language.Base.Settings_SendDataIntervalMax);
            return false;
        }

        App.Settings.Data.SendDataInterval = (byte)DataInt;

        SendDataIntervalLink.EntryText = DataInt.ToString();

        UpdateAdapterVariables = true;

        return true;
    }

    private async void SendBufferSizeEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        if (!await SendBufferSize_Edit())
        {
            SendBufferSizeLink.IsEntryVisible = true;
        }
    }

    private async Task<bool> SendBufferSize_Edit()
    {
        var DataInt = await Controls.EditInt32(SendBufferSizeLink, Language.Base.Settings_SendBufferSize);

        if (DataInt < 0)
        {
            return false;
        }

        // Zero selects the default buffer size of 100.
        if (DataInt == 0)
        {
            DataInt = 100;
        }

        App.Settings.Data.SendBufferSize = (ushort)DataInt;

        SendBufferSizeLink.EntryText = DataInt.ToString();

        UpdateAdapterVariables = true;

        return true;
    }

    private async void ConnectionTimeoutEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        if (!await ConnectionTimeoutMax_Edit())
        {
            ConnectionTimeoutLink.IsEntryVisible = true;
        }
    }

    private async Task<bool> ConnectionTimeoutMax_Edit()
    {
        var DataInt = await Controls.EditInt32(ConnectionTimeoutLink, Language.Base.Settings_AdapterConnectionTimeout);

        if (DataInt < 0)
        {
            return false;
        }

        // Zero selects the default connection timeout of 20.
        if (DataInt == 0)
        {
            DataInt = 20;
        }

        App.Settings.Data.AdapterConnectionTimeout = (byte)DataInt;

        ConnectionTimeoutLink.EntryText = DataInt.ToString();

        UpdateAdapterVariables = true;

        return true;
    }

    private async void DisconnectionTimeoutEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        if (!await DisconnectionTimeoutMax_Edit())
        {
            DisconnectionTimeoutLink.IsEntryVisible = true;
        }
    }

    private async Task<bool> DisconnectionTimeoutMax_Edit()
    {
        var DataInt = await Controls.EditInt32(DisconnectionTimeoutLink, Language.Base.Settings_AdapterDisconnectionTimeout);

        if (DataInt < 0)
        {
            return false;
        }

        // Zero selects the default disconnection timeout of 10.
        if (DataInt == 0)
        {
            DataInt = 10;
        }

        App.Settings.Data.AdapterDisconnectionTimeout = (byte)DataInt;

        DisconnectionTimeoutLink.EntryText = DataInt.ToString();

        UpdateAdapterVariables = true;

        return true;
    }

    private async void J1708BusTimeoutEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        await J1708BusTimeout_Edit();
    }

    private async Task<bool> J1708BusTimeout_Edit()
    {
        var DataDouble = await Controls.EditDouble(J1708BusTimeoutLink, Language.Base.Settings_J1708BusTimeout);

        // The value is in seconds. Zero selects 2.5, and any other value must lie between 2.5 and
        // 10 inclusive. For example, 12 shows the range alert, and 4 is stored as 4000 ms.
        if (DataDouble < 0)
        {
            return false;
        }

        if (DataDouble == 0)
        {
            DataDouble = 2.5;
        }
        else if (DataDouble < 2.5 || DataDouble > 10)
        {
            await Alert.ShowAlert(Language.Base.Settings_J1708BusTimeout, Language.Base.Settings_J1708BusTimeoutEdit.Replace(J1708BusTimeoutMinToken, 2.5.ToString()).Replace(J1708BusTimeoutMaxToken, 10d.ToString()));
            return false;
        }

        App.Settings.Data.J1708BusTimeout = DataDouble * 1000; // Back to milliseconds to save

        J1708BusTimeoutLink.EntryText = DataDouble.ToString();

        UpdateAdapterVariables = true;

        return true;
    }

    private async void J1708BufferSizeEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        await J1708BufferSize_Edit();
    }

    private async Task<bool> J1708BufferSize_Edit()
    {
        var DataInt = await Controls.EditInt32(J1708BufferSizeLink, Language.Base.Settings_J1708BufferSize);

        if (DataInt < 0)
        {
            return false;
        }

        // Zero selects the default J1708 buffer size of 1024.
        if (DataInt == 0)
        {
            DataInt = 1024;
        }

        App.Settings.Data.J1708BufferSize = (ushort)DataInt;

        J1708BufferSizeLink.EntryText = DataInt.ToString();

        UpdateAdapterVariables = true;

        return true;
    }

    private async void J1708IdleTimeEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        await J1708IdleTime_Edit();
    }

    private async Task<bool> J1708IdleTime_Edit()
    {
        var DataDouble = await Controls.EditDouble(J1708IdleTimeLink, Language.Base.Settings_J1708IdleTime);

        if (DataDouble < 0)
        {
            return false;
        }

        // Zero selects the default idle time of 10.4, stored exactly as entered with no unit
        // conversion.
        if (DataDouble == 0)
        {
            DataDouble = 10.4;
        }

        App.Settings.Data.J1708IdleTime = DataDouble;

        J1708IdleTimeLink.EntryText = DataDouble.ToString();

        UpdateAdapterVariables = true;

        return true;
    }

    private async void CANAvailablePGNEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        await CANAvailablePGN_Edit();
    }

    private async Task<bool> CANAvailablePGN_Edit()
    {
        var DataInt = await Controls.EditInt32(CANAvailablePGNLink, Language.Base.Settings_CANAvailablePGN);

        if (DataInt < 0)
        {
            return false;
        }

        // Zero selects PGN 65265. Any other number must be a value defined in J1939.PGNs, or an
        // error alert is shown.
        if (DataInt == 0)
        {
            DataInt = 65265;
        }
        else if (!Enum.IsDefined(typeof(J1939.PGNs), (J1939.PGNs)DataInt))
        {
            await Alert.ShowAlert(Language.Base.Settings_CANAvailablePGN, Language.Base.Settings_CANAvailablePGNError);
            return false;
        }

        CANAvailablePGNLink.EntryText = DataInt.ToString();

        // The adapter update is flagged only when the PGN actually changes, although the display
        // is always normalised.
        if (App.Settings.Data.CANAvailablePGN != DataInt)
        {
            App.Settings.Data.CANAvailablePGN = (ushort)DataInt;

            UpdateAdapterVariables = true;
        }

        return true;
    }

    private async void OBDAvailablePIDEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        await OBDAvailablePID_Edit();
    }

    private async Task<bool> OBDAvailablePID_Edit()
    {
        int DataInt;

        // A blank entry skips Controls.EditInt32 and uses PID 1. That default still goes through
        // the same J1939-style enum check below.
        if (OBDAvailablePIDLink.EntryText.Trim() == "")
        {
            DataInt = 1; // Default
        }
        else
        {
            DataInt = await Controls.EditInt32(OBDAvailablePIDLink, Language.Base.Settings_OBDAvailablePID);

            if (DataInt < 0)
            {
                return false;
            }
        }

        // Only values defined in OBD2.PIDs are accepted, whether typed or defaulted.
        if (!Enum.IsDefined(typeof(OBD2.PIDs), (OBD2.PIDs)DataInt))
        {
            await Alert.ShowAlert(Language.Base.Settings_OBDAvailablePID, Language.Base.Settings_OBDAvailablePIDError);
            return false;
        }

        OBDAvailablePIDLink.EntryText = DataInt.ToString();

        if (App.Settings.Data.OBDAvailablePID != DataInt)
        {
            App.Settings.Data.OBDAvailablePID = (byte)DataInt;

            UpdateAdapterVariables = true;
        }

        return true;
    }

    private async void PacketQueueMaxEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        if (!await PacketQueueMax_Edit())
        {
            // On a rejected queue size, focus goes back to the entry for correction.
            PacketQueueMaxEntry.Focus();
        }
    }

    private async Task<bool> PacketQueueMax_Edit()
    {
        // The queue limits sit inside the DataQueues section, so this EditInt32 overload also
        // receives that section's link. Zero becomes 100.
        var DataInt = await Controls.EditInt32(DataQueuesLink, PacketQueueMaxEntry, Language.Base.Settings_PacketQueueMax);

        if (DataInt < 0)
        {
            return false;
        }

        if (DataInt == 0)
        {
            DataInt = 100;
        }

        App.Settings.Data.PacketQueueMax = DataInt;

        PacketQueueMaxEntry.Text = DataInt.ToString();

        return true;
    }

    private async void MessageQueueMaxEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        if (!await MessageQueueMax_Edit())
        {
            MessageQueueMaxEntry.Focus();
        }
    }

    private async Task<bool> MessageQueueMax_Edit()
    {
        var DataInt = await Controls.EditInt32(DataQueuesLink, MessageQueueMaxEntry, Language.Base.Settings_MessageQueueMax);

        if (DataInt < 0)
        {
            return false;
        }

        if (DataInt == 0)
        {
            DataInt = 100;
        }

        App.Settings.Data.MessageQueueMax = DataInt;

        MessageQueueMaxEntry.Text = DataInt.ToString();

        return true;
    }

    private async void SendQueueMaxEntry_Completed( object? sender = null, EventArgs? e = null )
    {
        if (!await SendQueueMax_Edit())
        {
            SendQueueMaxEntry.Focus();
        }
    }

    private async Task<bool> SendQueueMax_Edit()
    {
        var DataInt = await Controls.EditInt32(DataQueuesLink, SendQueueMaxEntry, Language.Base.Settings_SendQueueMax);

        if (DataInt < 0)
        {
            return false;
        }

        if (DataInt == 0)
        {
            DataInt = 100;
        }

        App.Settings.Data.SendQueueMax = DataInt;

        SendQueueMaxEntry.Text = DataInt.ToString();

        return true;
    }

    private async void ChangeApp_SelectedIndexChanged( object? sender, EventArgs e )
    {
        // Selection changes are ignored until the page is loaded, so the binding in ShowPage
        // cannot trigger an app switch.
        if (!IsPageLoaded)
        {
            return;
        }

        if (ChangeAppPicker.SelectedIndex < 0)
        {
            return;
        }

        // The picker position is read as an Apps value, matching the mapping used in ShowPage.
        SelectedApp = (Apps)ChangeAppPicker.SelectedIndex;

        if (SelectedApp == App.FennoVanApp)
        {
            return;
        }

        App.Settings.Data.SelectedApp = SelectedApp;
        // The dealer order belongs to the old app and is cleared. The switch takes effect when the
        // app restarts, which is requested through RestartApp.
        App.Settings.Data.DealerOrder = new int[0]; // Reset to use new application

        App.RestartApp = true;

        await Alert.ShowAlert(Language.Base.Settings_ChangeApp, Language.Base.Settings_ChangeAppComplete);

        // Restore is disabled after the switch so that saved settings are not applied over the new
        // app choice.
        App.Settings.AllowRestore = false;
    }
}
