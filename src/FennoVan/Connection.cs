/*
 * Runs the connection to the adapter and shows its progress in a popup. Connect first checks
 * location services and permission and resets the App flags. It opens a fresh popup and starts the
 * comm layer, then waits for the popup to end, registers the adapter if needed and starts the data
 * connection. Each comm state passes through ProcessState onto the main thread, where
 * ProcessStateUI updates the popup text and countdown. For failure states it builds AlertStatus
 * through SetAlertStatus and its helpers, then offers a reconnect. The discovery and connection
 * countdowns are also used to learn how long each phase took, and that result is written back into
 * the stored timeout settings.
 */
namespace FennoVan
{
    /// <summary>
    /// ConnectPopup is replaced by CreatePopup whenever a new alert is needed, so code that holds a
    /// reference across an await may be looking at an earlier popup.
    /// </summary>
    public class Connection
    {
        //**************************************************************************
        //* Purpose: Handles connecting to the Adapter.
        //**************************************************************************

        private AlertPopup ConnectPopup;
        /// <summary>
        /// Reset on every ProcessStateUI call. Only RetrievedData sets it, and that makes the popup
        /// close after the status has been shown for a moment.
        /// </summary>
        private bool EndAlert;
        /// <summary>
        /// Set when the LostBluetooth state arrives and consumed once by CheckLostBluetooth. Until
        /// it is consumed, the lost-Bluetooth text replaces the NoAdapter and NotResponding alert
        /// text.
        /// </summary>
        private bool ShowLostBluetooth;
        /// <summary>
        /// Built by the SetAlertStatus helpers and shown in the failure alert. It keeps its last
        /// value until a helper overwrites it, so a case that sets nothing shows whatever text was
        /// there before.
        /// </summary>
        private string AlertStatus = "";
        /// <summary>
        /// True only while Reconnect is disconnecting and waiting. ProcessState drops every state
        /// in that window, so the deliberate disconnect raises no failure alerts.
        /// </summary>
        private bool IsReconnecting;

        /// <summary>
        /// Passed as the last ShowAlert argument in Reconnect, and through SaveWaitTime in
        /// ShowSavingData, so the popup counts down this long before closing.
        /// </summary>
        private const int ReconnectWaitTime = 5;  //The Number of Seconds to wait for the Power Off before Reconnecting.

        /// <summary>
        /// Countdown length in seconds for the current discovery, taken from settings and raised to
        /// at least 18 on a reconnect. SetDiscoveryTimeout subtracts the popup's remaining time
        /// from it to find how long discovery actually took.
        /// </summary>
        public int DiscoveryTimeoutSet;
        /// <summary>
        /// Countdown length in seconds for the connecting phase, raised to at least 30 on a
        /// reconnect. SetConnectionTimeout works out the elapsed connect time from it the same way.
        /// </summary>
        public int ConnectionTimeoutSet;

                    
        /// <summary>
        /// Used as the pause after a completed step in ProcessStateUI, and as the time the
        /// user-disconnect popup stays open.
        /// </summary>
        private const int ShortDuration = 1000;  //Indicates 1 Second.
        public bool IsDiscoveryPaused;

        /// <summary>
        /// Prefix for every failure entry written to EventLog. It ends in a space so that the
        /// specific reason can be appended directly.
        /// </summary>
        public const string ConnectionFailed = "The Adapter Connection Failed. ";

        /// <summary>
        /// Placeholders inside the localized strings. Each is replaced with the display name of the
        /// matching setting before the text is shown.
        /// </summary>
        private const string ShowDemoToken = "#ShowDemo#";
        private const string BFDeviceNameToken = "#BFDeviceName#";
        private const string RecycleAttemptToken = "#RecycleAttempt#";
        private const string RecycleBluetoothToken = "#RecycleBluetooth#";
        /// <summary>
        /// Replaced in Alert_NoAdapter and Alert_AppTimedOut respectively, so the message names the
        /// setting the user can change.
        /// </summary>
        private const string DiscoveryTimeoutToken = "#DiscoveryTimeout#";
        private const string ConnectionTimeoutToken = "#ConnectionTimeout#";

        //***********************************************************************
        //*
        //* The Constructor
        //*
        //***********************************************************************

        public Connection()
        {
            // A popup exists from the start, so CreatePopup and ProcessStateUI can call EndAlert
            // or set Title before the first Connect.
            ConnectPopup = new AlertPopup();
        }

        //**************************************************************************
        //* Create a New Connection Popup
        //**************************************************************************
        private async Task CreatePopup()
        {
            // The old popup is closed before it is replaced, so a previous alert is not left on
            // screen.
            await ConnectPopup.EndAlert();
            ConnectPopup = new AlertPopup();
            // The custom layout is used for the connect popup. Connect turns it off again once the
            // popup has ended and CheckButtons has read the result.
            ConnectPopup.IsCustom = true;
        }

        //**************************************************************************
        //* Connects to the Adapter
        //**************************************************************************
        public async Task Connect()
        {
            // The finally clears IsAdapterConnecting on every exit, including the early returns
            // and any exception.
            try
            {
                // Either check failing ends Connect before any flag, popup or comm state has been
                // touched.
                if (!await App.CheckLocationServices()) { return; }
                if (!await App.CheckLocationPermission()) { return; }

                // IsUserDisconnecting is cleared here, so the state handlers treat the states from
                // this attempt as a normal connection and not a user disconnect.
                App.IsAdapterConnecting = true;
                App.IsUserDisconnecting = false;
                await CreatePopup();
                // The state is reset to NA so that the wait loops and TimerExpired do not act on a
                // state left over from an earlier session.
                App.CommData.State = CommStates.NA;

                // Demo mode is turned off and the user is told why before a real adapter
                // connection starts.
                if (App.IsDemoMode)
                {
                    await App.SetDemoModeOff();
                    await App.Alert.ShowAlert(Language.Base.Common_DemoMode, Language.Base.Alert_DemoModeOn.Replace(ShowDemoToken, Language.Base.Settings_DemoMode));
                }

                // This is not awaited. The connection runs on while the popup below is shown, and
                // state changes update that popup.
                App.CommData.ConnectAdapter();

                // This await ends only when the popup ends, either through EndAlert (for example
                // at RetrievedData) or through a button, whose text CheckButtons then reads.
                await ConnectPopup.ShowAlert(Language.Base.Alert_ConnectionTitle, Language.Base.Status_CheckingBluetooth, "", Language.Base.Home_Disconnect, "");
                // If the user pressed Disconnect or cancelled, this stops the connection.
                // IsConnected should then be false, and the return below is taken.
                await CheckButtons();

                ConnectPopup.IsCustom = false;

                // A connection that failed or was abandoned leaves the Connect button visible and
                // skips registration and data setup.
                if (!App.IsConnected)
                {
                    App.HomePage.ShowConnectButton();
                    return;
                }

                // An unregistered adapter must be registered first. If registration fails, the
                // connection is stopped and no data connection starts.
                if (!Adapter.IsRegistered)
                {
                    //We need to Register if the Adapter is not Registered.
                    if (!await App.UpdateRegistration()) { await App.CommData.StopConnection(); return; }
                }

                App.HomePage.ShowDisconnectButton();
                // Runs only after the popup has closed and registration has succeeded; this is the
                // step that loads the live data.
                await StartDataConnection();
            }
            finally
            {
                App.IsAdapterConnecting = false;
            }
        }

        //**************************************************************************
        //* Show the State of the Connection
        //**************************************************************************
        public async Task ProcessState(CommStates CommState)
        {

            // States are dropped while the App is ending, and also during Reconnect's own
            // disconnect, so no alerts appear for it.
            if (App.IsEnding) { return; }
            if (IsReconnecting) { return; }

            // Popup and page changes must run on the main thread. The await makes the caller wait
            // until the UI handling, including its one-second pauses, has finished.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ProcessStateUI(CommState);
            });
        }

        //************************************************
        //*Show the State of the Connection - Called From the Main Thread
        //************************************************
        private async Task ProcessStateUI(CommStates CommState)
        {
            try
            {
                // Only RetrievedData sets EndAlert again, so a stale true from an earlier call
                // cannot close the popup.
                EndAlert = false;
                string Status = "";
                int Duration;
                bool WaitShortDuration = false;
                bool ShowPreviousDuration = false;

                // Only Discovering and Connecting give a real countdown. CheckingBluetooth,
                // RetrievedData, Disconnected and LostBluetooth reach SetDuration with -1.
                Duration = -1;

                // Shows the attempt count in the title; the second of three allowed attempts reads
                // "… 2/3".
                ConnectPopup.Title = Language.Base.Alert_ConnectionTitle + " " + App.CommData.ConnectAttempts + "/" + App.Settings.Data.MaxConnectAttempts;

                switch (CommState)
                {
                    case CommStates.CheckingBluetooth:

                        // Any countdown left from an earlier attempt is stopped while Bluetooth is
                        // checked.
                        ConnectPopup.StopDurationTimer();
                        WaitShortDuration = true;

                        Status = Language.Base.Status_CheckingBluetooth;

                        break;

                    case CommStates.Discovering:

                        // This sets DiscoveryTimeoutSet before the next line reads it as the popup
                        // countdown.
                        StartDiscoveryTimer();
                        Duration = DiscoveryTimeoutSet;
                        Status = Language.Base.Status_Discovering;
                        // This text is what CheckButtons compares ReturnText against, so pressing
                        // this button counts as a user disconnect.
                        ConnectPopup.CustomButton2.Text = Language.Base.Home_Disconnect;

                        break;

                    case CommStates.Discovered:

                        // This must run before the countdown is changed, because it reads the
                        // popup's remaining time to learn how long discovery took.
                        // ShowPreviousDuration then keeps that countdown untouched.
                        SetDiscoveryTimeout();
                        WaitShortDuration = true;
                        ShowPreviousDuration = true;
                        Status = Language.Base.Status_Discovered;

                        break;

                    case CommStates.Connecting:

                        // The return value is ignored. When it returns false (ending or user
                        // disconnecting), ConnectionTimeoutSet keeps its previous value and that
                        // value is used below.
                        StartConnectionTimer();
                        Duration = ConnectionTimeoutSet;

                        if (App.IsReconnecting)
                        {
                            Status = Language.Base.Status_Reconnecting;
                        }
                        else
                        {
                            Status = Language.Base.Status_Connecting;
                        }

                        break;

                    case CommStates.Reconnecting:

                        Status = Language.Base.Status_Reconnecting;
                        // Only the lost-connection message is shown; the method returns before the
                        // popup text or duration is changed.
                        await ShowLostConnection();

                        return;

                    case CommStates.Connected:

                        // The connect countdown keeps running through Connected, Authenticating
                        // and RetrievingData, because TimerExpired treats all of these as the same
                        // connection phase.
                        WaitShortDuration = true;
                        ShowPreviousDuration = true;
                        Status = Language.Base.Status_Connected;

                        break;

                    case CommStates.Authenticating:

                        ShowPreviousDuration = true;
                        Status = Language.Base.Status_Authenticating;

                        break;

                    case CommStates.Authenticated:

                        WaitShortDuration = true;
                        ShowPreviousDuration = true;
                        Status = Language.Base.Status_Authenticated;

                        break;

                    case CommStates.RetrievingData:

                        ShowPreviousDuration = true;
                        Status = Language.Base.Status_RetrievingData;

                        break;

                    case CommStates.RetrievedData:

                        // The remaining connect countdown is read here, before the popup closes,
                        // to tune the stored ConnectionTimeout. EndAlert then closes the popup
                        // after the pause, which lets Connect's ShowAlert return.
                        SetConnectionTimeout();
                        EndAlert = true;
                        WaitShortDuration = true;
                        Status = Language.Base.Status_RetrievedData;

                        break;

                    case CommStates.Disconnecting:

                        Status = Language.Base.Status_Disconnecting;
                        // ShowDisconnecting handles its own popup, so the shared text, duration
                        // and pause steps below are skipped.
                        await ShowDisconnecting();

                        return;

                    case CommStates.Disconnected:

                        Status = Language.Base.Status_Disconnected;

                        // If the App was never connected, the only effect is showing the
                        // Disconnected status.
                        if (App.WasConnected)
                        {
                            if (App.IsUserDisconnecting)
                            {
                                // On a user disconnect the code falls through, so the Disconnected
                                // status is still shown in the popup afterwards.
                                await UserDisconnected();
                            }
                            else
                            {
                                // When the link drops without the user asking, the vehicle is
                                // reset to key-off and no status text is shown.
                                await LostConnection();

                                return;
                            }
                        }

                        break;

                    case CommStates.SaveWaiting:

                        // ShowSavingData sets up and times its own popup, so this returns without
                        // the shared popup steps.
                        await ShowSavingData();

                        return;

                    case CommStates.DifferentAdapter:

                        await CheckDifferentAdapter();

                        return;

                    case CommStates.LostBluetooth:

                        Status = Language.Base.Status_LostBluetooth;
                        // Only flags are set here. The lost-Bluetooth alert text is produced
                        // later, when a NoAdapter or NotResponding state triggers
                        // CheckLostBluetooth.
                        App.LostBluetooth = true;
                        ShowLostBluetooth = true;

                        break;

                    // All of these are failures. Each one builds an alert message, closes the
                    // popup and, away from the Home page, offers a reconnect.
                    case CommStates.AppTimedOut:
                    case CommStates.AdapterTimedOut:
                    case CommStates.NotResponding:
                    case CommStates.NotAuthenticated:
                    case CommStates.IncompatibleAdapter:
                    case CommStates.InvalidAdapterVersion:
                    case CommStates.NoAdapter:

                    case CommStates.NoBluetooth:
                    case CommStates.BluetoothTurnedOff:
                    case CommStates.BluetoothInUse:
                    case CommStates.BluetoothNotOn:
                    case CommStates.BluetoothNotAllowed:

                        Status = Language.Base.Status_NotConnected;

                        // While a connection attempt is still running, a failure does not close
                        // the popup or alert the user.
                        if (App.IsConnecting) { return; }   //Already Connecting, Do not alert the user of anything yet.
                        if (App.CommData.AttemptingToConnect) { return; }   //Doing Initial Connection, Do not alert the user of anything yet.

                        // AlertStatus must be built before the alert is shown. The popup is closed
                        // first so that the two alerts do not overlap.
                        await SetAlertStatus(CommState);

                        await ConnectPopup.EndAlert();
                        await App.Alert.ShowAlert(Language.Base.Alert_ConnectionTitle, AlertStatus, Language.Base.Alert_OK, false);

                        if (App.IsHomePage) { return; }     //Do not show reconnect on the Home Page. User needs to see what happened first before reconnecting.

                        // The new Connect is started without await, so this UI handler finishes
                        // instead of waiting for the whole new connection.
                        if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Alert_ConnectionTitle, Language.Base.Status_Reconnect))
                        {
                            _ = Connect();
                        }
                        else { App.HomePage.ShowConnectButton(); }

                        return;
                }

                // A state that matched no case, or a case that set no text, still shows something
                // in the popup.
                if (Status == "") { Status = "No Status"; }                    

                ConnectPopup.Text = Status;

                // A new duration is set only for states that start or clear a countdown.
                // Discovered, Connected, Authenticating, Authenticated and RetrievingData keep the
                // countdown already running.
                if (!ShowPreviousDuration)
                {
                    ShowPreviousDuration = false;
                    ConnectPopup.SetDuration(Duration);
                }

                // Keeps a completed step readable for a moment before the next state replaces it.
                if (WaitShortDuration)
                {
                    await Helper.SleepAsync(ShortDuration);            //Display Status of What was Just Completed
                }

                if (EndAlert)
                {
                    await ConnectPopup.EndAlert();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported through RaiseSystemError instead of reaching ProcessState's
                // caller.
                await App.RaiseSystemError("Connection ProcessStateUI", ex, Helper.GetMethodTrace());
            }
        }

        //**************************************************************************
        //* Sets the Alert Status
        //**************************************************************************
        private async Task SetAlertStatus(CommStates CommState)
        {
            // Each case writes AlertStatus and a log entry for its failure. Cases skipped because
            // of a user disconnect leave AlertStatus as it was.
            switch (CommState)
            {
                case CommStates.NotAuthenticated:
                    if (!App.IsUserDisconnecting)
                    {
                        // When ResetSecurity is set, nothing is written here, and the alert shows
                        // whatever AlertStatus already held.
                        if (!App.Settings.Data.ResetSecurity) { await SetNotAuthenticated(); }
                    }
                    break;

                case CommStates.IncompatibleAdapter:
                    AlertStatus = Language.Base.Alert_IncompatibleAdapter;
                    break;

                case CommStates.InvalidAdapterVersion:
                    AlertStatus = Language.Base.Alert_InvalidAdapterVersion + Language.Base.Common_ContactSupportNewLine;
                    break;

                case CommStates.NotResponding:
                    // The user-disconnect flag is used up by this state, so later failures alert
                    // normally again.
                    if (App.IsUserDisconnecting)
                    {
                        App.IsUserDisconnecting = false;
                    }
                    else
                    {
                        await SetAdapterNotRespondingAlert();
                    }
                    break;

                case CommStates.NoAdapter:
                    if (!App.IsUserDisconnecting)
                    {
                        await SetNoAdapterAlert();
                    }
                    break;

                case CommStates.AppTimedOut:
                case CommStates.AdapterTimedOut:
                    if (!App.IsUserDisconnecting)
                    {
                        // The two timeout states share one helper, and the flag chooses between
                        // the App-side and the adapter-side message.
                        await SetTimedOutAlert((CommState == CommStates.AppTimedOut) ? true : false);
                    }
                    break;

                case CommStates.LostBluetooth:

                    CheckLostBluetooth();
                    break;

                case CommStates.NoBluetooth:

                    if (!App.IsUserDisconnecting)
                    {
                        SetBluetoothNotAvailableAlert();
                    }
                    break;

                case CommStates.BluetoothInUse:
                    SetBluetoothInUseAlert();
                    break;

                case CommStates.BluetoothNotOn:
                    SetBluetoothNotOnAlert();
                    break;

                case CommStates.BluetoothNotAllowed:
                    SetBluetoothNotAllowedAlert();
                    break;

                case CommStates.BluetoothTurnedOff:
                    SetBluetoothTurnedOffAlert();
                    break;
            }
        }

        //**************************************************************************
        //* Sets No Adapter Alert Status
        //**************************************************************************
        private async Task SetNoAdapterAlert()
        {
            // During assembly testing, Bluetooth is restarted and a repair message replaces the
            // usual text.
            if (App.Settings.Data.IsAssemblyTesting) { await SetAssemblyTestFailedAlert(); return; }

            // A pending lost-Bluetooth message takes priority over the no-adapter text.
            if (CheckLostBluetooth()) { return; }

            // Fills in the vehicle type in lower case and the name of the discovery timeout
            // setting.
            AlertStatus = Language.Base.Alert_NoAdapter.Replace("#Vehicle#", App.VehicleType.ToLower()).Replace(DiscoveryTimeoutToken, Language.Base.Settings_DiscoveryTimeout);

            // Each recycle tip is added only when that option is off or set to zero, so the user
            // is pointed to settings that could help.
            if (App.Settings.Data.BluetoothRecycleAttempt == 0)
            {
                AlertStatus += Language.Base.Alert_NoAdapterRecycle1.Replace(RecycleAttemptToken, Language.Base.Settings_BluetoothRecycleAttempt);
            }

            if (!App.Settings.Data.RecycleBluetooth)
            {
                AlertStatus += Language.Base.Alert_NoAdapterRecycle2.Replace(RecycleBluetoothToken, Language.Base.Settings_RecycleBluetooth);
            }

            // The getting-started pointer always ends the message, after any tips that were added.
            AlertStatus = AlertStatus + Language.Base.Alert_SeeGettingStarted;
            EventLog.LogMessage(ConnectionFailed + "Cannot Find the Adapter.");
        }

        //**************************************************************************
        //* Sets the Not Authenticated Alert Status
        //**************************************************************************
        private async Task SetNotAuthenticated()
        {
            // If the user was asked about clearing security, AlertStatus is left unchanged and
            // nothing is logged.
            if (await App.HomePage.CheckResetSecurity()) { return; }    //They were asked if they want to Clear Security.

            EventLog.LogMessage(ConnectionFailed + "The Adapter is Not Authenticated.");                          

            AlertStatus = Language.Base.Alert_NotAuthenticated;
        }

        
        //**************************************************************************
        //* Sets the Adapter Not Responding Alert SetStatus
        //**************************************************************************
        private async Task SetAdapterNotRespondingAlert()
        {
            // Assembly testing and a pending lost-Bluetooth message take priority, in that order,
            // as in SetNoAdapterAlert.
            if (App.Settings.Data.IsAssemblyTesting) { await SetAssemblyTestFailedAlert(); return; }

            if (CheckLostBluetooth()) { return; }

            EventLog.LogMessage(ConnectionFailed + "The Adapter is Not Responding.");

            // With UseBT2, a note about pairing is inserted before the turn-Bluetooth-off-and-on
            // advice.
            if (App.Settings.Data.UseBT2)
            {
                AlertStatus = Language.Base.Alert_AdapterNotResponding + Language.Base.Alert_BT2NotPaired + Language.Base.Alert_TurnBluetoothOffOnTryAlso + Language.Base.Alert_TurnBluetoothOffOn + Language.Base.Alert_SeeGettingStarted;
            }
            else
            {
                AlertStatus = Language.Base.Alert_AdapterNotResponding + Language.Base.Alert_TurnBluetoothOffOnTryAlso + Language.Base.Alert_TurnBluetoothOffOn + Language.Base.Alert_SeeGettingStarted;
            }
        }

        //**************************************************************************
        //* Sets the Timed Out Alert Status
        //**************************************************************************
        private async Task SetTimedOutAlert(bool IsAppTimeout)
        {
            // Assembly testing replaces the timeout text with the repair message and writes no log
            // entry.
            if (App.Settings.Data.IsAssemblyTesting) { await SetAssemblyTestFailedAlert(); return; }

            string AlertMessage;

            if (IsAppTimeout)
            {
                AlertMessage = "The App Timed Out Connecting to the Adapter.";
                // The App-side timeout message names the connection timeout setting, so the user
                // can lengthen it.
                AlertStatus = Language.Base.Alert_AppTimedOut.Replace(ConnectionTimeoutToken, Language.Base.Settings_ConnectionTimeout).Replace(ConnectionTimeoutToken, Language.Base.Settings_ConnectionTimeout) + Language.Base.Alert_TurnBluetoothOffOnTryAlso + Language.Base.Alert_TurnBluetoothOffOn + Language.Base.Alert_SeeGettingStarted;
            }
            else
            {
                AlertMessage = "The Adapter Timed Out Connecting to the App.";

                // The adapter-side message uses the "Try" lead-in where the App-side one uses
                // "TryAlso", and it names no setting.
                AlertStatus = Language.Base.Alert_AdapterTimedOut + Language.Base.Alert_TurnBluetoothOffOnTry + Language.Base.Alert_TurnBluetoothOffOn + Language.Base.Alert_SeeGettingStarted;
            }

            // Both timeout directions are logged with the shared failure prefix.
            EventLog.LogMessage(ConnectionFailed + AlertMessage);
        }


        //**************************************************************************
        //* Checks for Lost Bluetooth
        //**************************************************************************
        private bool CheckLostBluetooth()
        {
            // It returns false, and leaves AlertStatus unchanged, unless a LostBluetooth state is
            // waiting to be reported.
            if (!ShowLostBluetooth) { return false; }

            AlertStatus = Language.Base.Alert_BluetoothLost;

            // With BLE, a hint naming the signal strength setting is added.
            if (App.Settings.Data.UseBLE) { AlertStatus += Language.Base.Alert_BluetoothLostSignal.Replace("#SignalStrength#", Language.Base.Settings_SignalStrength); }

            EventLog.LogMessage(ConnectionFailed + "The Bluetooth Connection was Lost.");

            // Both flags are cleared, so the lost-Bluetooth message is shown for one failure only.
            ShowLostBluetooth = false;
            App.LostBluetooth = false;

            return true;
        }

        //**************************************************************************
        //* Sets the Bluetooth In Use Alert Status
        //**************************************************************************
        private void SetBluetoothInUseAlert()
        {
            // The Bluetooth cases all take their text from App.CheckBluetoothState and differ only
            // in the reason written to the log.
            AlertStatus = App.CheckBluetoothState();
            EventLog.LogMessage(ConnectionFailed + "Bluetooth is in Use by another App.");
        }

        //**************************************************************************
        //* Sets the Bluetooth Not On Alert Status
        //**************************************************************************
        private void SetBluetoothNotOnAlert()
        {
            AlertStatus = App.CheckBluetoothState();
            EventLog.LogMessage(ConnectionFailed + "Bluetooth is Not On.");
        }

        //**************************************************************************
        //* Sets the Bluetooth Turned Off Alert Status
        //**************************************************************************
        private void SetBluetoothTurnedOffAlert()
        {
            AlertStatus = App.CheckBluetoothState();
            EventLog.LogMessage(ConnectionFailed + "Bluetooth was Turned Off.");
        }

        //**************************************************************************
        //* Sets the Bluetooth Not Authorized Alert Status
        //**************************************************************************
        private void SetBluetoothNotAllowedAlert()
        {
            AlertStatus = App.CheckBluetoothState();
            EventLog.LogMessage(ConnectionFailed + "The App is Not Authorized to use Bluetooth.");
        }

        //**************************************************************************
        //* Sets the Bluetooth Not Available Alert Status
        //**************************************************************************
        private void SetBluetoothNotAvailableAlert()
        {
            AlertStatus = App.CheckBluetoothState();
            EventLog.LogMessage(ConnectionFailed + "Bluetooth is Not Available.");
        }

        

        //**************************************************************************
        //* Sets the Assembly Test Failed Alert Status
        //**************************************************************************
        private async Task SetAssemblyTestFailedAlert()
        {
            // Bluetooth is restarted before the message is set, so the user's retry starts from a
            // fresh Bluetooth state.
            await App.RestartBluetooth();
            AlertStatus = "Unable to connect Bluetooth to the Adapter. Try again or restart the App.\n\nIf this continues, Note this Error and send the Adapter to Repair.";
        }

        //**************************************************************************
        //* Check Buttons
        //**************************************************************************
        private async Task CheckButtons()
        {
            // Runs after the connect popup has ended. It is a user disconnect if the Disconnect
            // button closed the popup or if the popup was cancelled.
            if ((ConnectPopup.ReturnText == ConnectPopup.CustomButton2.Text) || (ConnectPopup.ReturnText == Language.Base.Alert_Cancelled))
            {
                // Set before the disconnect, so the states that StopConnection produces are
                // handled as a user disconnect: no failure alert text, ignored timeouts, and the
                // UserDisconnected path.
                App.IsUserDisconnecting = true;

                await Disconnect();
                EventLog.LogMessage("User Disconnected the Adapter, Comm.State=" + App.CommData.State);
            }
        }

        //**************************************************************************
        //* Show Disconnecting
        //**************************************************************************
        private async Task ShowDisconnecting()
        {
            // Nothing is shown while the App is closing.
            if (App.IsClosing) { return; }

            // The connection is always stopped; the popup below appears only when the user asked
            // for the disconnect.
            await Disconnect();

            if (!App.IsUserDisconnecting) { return; }
            
            await CreatePopup();

            // This is not awaited, because ShowAlert would wait for the popup to end. Instead the
            // popup stays up for one pause and is then closed explicitly.
            _ = ConnectPopup.ShowAlert(Language.Base.Alert_ConnectionTitle, Language.Base.Status_Disconnecting, "", "", "");
            await Helper.SleepAsync(ShortDuration);
            await ConnectPopup.EndAlert();
        }

        //**************************************************************************
        //* UserDisconnected
        //**************************************************************************
        private async Task UserDisconnected()
        {
            // Resets the page and the connecting flag, then refreshes the registration and the
            // data message.
            App.HomePage.ShowConnectButton();
            App.IsUserConnecting = false;
            await App.UpdateRegistration();
            await App.ShowDataMessage();
        }

        //**************************************************************************
        //* Show Saving Data
        //**************************************************************************
        private async Task ShowSavingData()
        {
            if (App.IsClosing) { return; }
            // Skipped for an attempt that never connected and is no longer trying. Only a real or
            // ongoing session shows the saving wait.
            if (!App.WasConnected && !App.CommData.AttemptingToConnect) { return; }     //This was the Initial UI Connect Attempt.

            // The state is set here so that TimerExpired recognises the countdown that follows and
            // closes this popup.
            App.CommData.State = CommStates.SaveWaiting;
            Adapter.IsSavingData = false;
            await CreatePopup();

            // The popup counts down SaveWaitTime seconds, or until Close is pressed, before the
            // code continues.
            await ConnectPopup.ShowAlert(Language.Base.Alert_ConnectionTitle, Language.Base.Status_SavingData, "", Language.Base.Home_Close, "", SaveWaitTime);
            await ConnectPopup.EndAlert();

            // During a reconnect the connection is left for the reconnect flow to handle;
            // otherwise it is stopped once the wait ends.
            if (!App.IsReconnecting) { await Disconnect(); }
        }

        //**************************************************************************
        //* Show Save Wait Time
        //**************************************************************************
        private int SaveWaitTime
        {
            get
            {
                // Both branches currently give 5 seconds, because ReconnectWaitTime is 5.
                if (App.Settings.Data.UseBLE) return 5;
                return ReconnectWaitTime;
            }
        }

        //**************************************************************************
        //* Initiates a Reconnection
        //**************************************************************************
        public async Task Reconnect()
        {
            // Set before anything else, so ProcessState ignores the states this disconnect
            // produces.
            IsReconnecting = true;
            await CreatePopup();
            // Disconnects without stopping the whole connection flow; the popup then waits
            // ReconnectWaitTime seconds before the new attempt.
            App.CommData.Disconnect(false);
            await ConnectPopup.ShowAlert(Language.Base.Alert_ConnectionTitle, Language.Base.Status_Disconnecting, "", Language.Base.Home_Close, "", ReconnectWaitTime);
            await ConnectPopup.EndAlert();

            Adapter.IsSavingData = false;
            // Cleared before Connect, so the states from the new attempt are shown again.
            IsReconnecting = false;
            await Connect();
        }

        //**************************************************************************
        //* Disconnect
        //**************************************************************************
        private async Task Disconnect()
        {
            // Stops the comm connection first, then puts the Connect button back on the Home page.
            await App.CommData.StopConnection();
            App.HomePage.ShowConnectButton();
        }

        //**************************************************************************
        //* Lost a Connection
        //**************************************************************************
        private async Task LostConnection()
        {
            // Treats a dropped link as the vehicle switching off, so the vehicle state is reset.
            await App.Vehicle.InitializeKeyOff();
        }

        //**************************************************************************
        //* Show Lost Connection
        //**************************************************************************
        private async Task ShowLostConnection()
        {
            // Nothing is shown while the App is ending.
            if (App.IsEnding) { return; }

            await App.UpdateGUI(true);
            // Refreshes the GUI and plays the fault sound before the quick error message appears.
            App.AudioPlayer.Play(AudioFiles.Fault, 1);

            string Message;

            // The message is chosen in order: lost Bluetooth, then a connection timeout, then a
            // general lost connection.
            if (App.LostBluetooth)
            {
                Message = Language.Base.Alert_LostBluetooth;
            }
            else if (App.IsConnectionTimedOut)
            {
                Message = Language.Base.Alert_ConnectionTimedOut;
            }
            else
            {
                Message = Language.Base.Alert_LostConnection;
            }

            await App.Alert.ShowQuickErrorMessage(Message);          
        }

        //**************************************************************************
        //* Wait For Discovery
        //**************************************************************************
        public async Task<bool> WaitForDiscovery()
        {
            while ((App.CommData.State == CommStates.Discovering) && (!App.IsDiscoveringTimedOut)) { await Helper.SleepAsync(10); };
            // Polls every 10 ms while the state is Discovering and discovery has not timed out.
            // DiscoveryTimedOut sets NoAdapter, which ends the loop, and the result is true only
            // if the state reached Discovered.
            return (App.CommData.State == CommStates.Discovered);
        }

        //**************************************************************************
        //* Check Different Adapter
        //**************************************************************************
        private async Task CheckDifferentAdapter()
        {
            // The popup is closed before the question, so that the two do not overlap.
            await ConnectPopup.EndAlert();

            if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Status_Discovering, Language.Base.Alert_DifferentAdapter))
            {
                // On yes, the adapter just found becomes the stored adapter, and a new connection
                // to it starts without await.
                Adapter.DeviceName = App.CommData.Comm.BTDeviceName;
                Adapter.DeviceAddress = App.CommData.Comm.BTDeviceAddress;
                _ = Connect();
            }
        }

        //**************************************************************************
        //* Wait For Connection
        //**************************************************************************
        public async Task<bool> WaitForConnection()
        {
            while ((App.CommData.State == CommStates.Connecting) && (App.CommData.State != CommStates.Connected) && (!App.IsConnectionTimedOut)) { await Helper.SleepAsync(10); };
            // Polls every 10 ms until the state leaves Connecting or ConnectionTimedOut sets the
            // flag; the result is true only if the state is Connected.
            return (App.CommData.State == CommStates.Connected);
        }

        //**************************************************************************
        //* Wait For Data Retrieved
        //**************************************************************************
        public async Task<bool> WaitForDataRetrieved()
        {
            while ((!App.IsDataRetrieved) && (!App.IsConnectionTimedOut) && (App.CommData.State != CommStates.NotAuthenticated)) { await Helper.SleepAsync(10); };
            // The loop ends on IsDataRetrieved, a timeout or a refused sign-in, but success is
            // judged by the state alone.
            return (App.CommData.State == CommStates.RetrievedData);
        }

        //**************************************************************************
        //* Timer Expired
        //**************************************************************************
        public async Task TimerExpired()
        {
            // The countdown is stopped first, so it cannot fire again while the expiry is being
            // handled.
            ConnectPopup.StopDurationTimer();

            // Which handler runs depends on the current state. SaveWaiting and Disconnected close
            // the popup, Discovering is a discovery timeout, and the four connecting-phase states
            // are a connection timeout. Any other state only stops the timer.
            if (App.CommData.State == CommStates.SaveWaiting) { await ConnectPopup.EndAlert(); }
            else if (App.CommData.State == CommStates.Disconnected) { await ConnectPopup.EndAlert(); }
            else if (App.CommData.State == CommStates.Discovering) { await DiscoveryTimedOut(true); }
            else if ((App.CommData.State == CommStates.Connecting) || (App.CommData.State == CommStates.Connected) ||
                     (App.CommData.State == CommStates.Authenticating) || (App.CommData.State == CommStates.RetrievingData)) { await ConnectionTimedOut(true); }
        }

        /**************************** Discovering Comm State - Adapter Connection ********************************/

        //**************************************************************************
        //* Start the Discovery Timer
        //**************************************************************************
        private void StartDiscoveryTimer()
        {
            // The old countdown is stopped before the new length is chosen.
            ConnectPopup.StopDurationTimer();

            DiscoveryTimeoutSet = App.Settings.Data.DiscoveryTimeout;

            // A reconnect needs more time. With a setting of 10 on a reconnect, the countdown
            // becomes 18.
            if (App.IsReconnecting && DiscoveryTimeoutSet < 18) { DiscoveryTimeoutSet = 18; }   //Give it More Time on Reconnect

            // Starts the comm layer's scan timer alongside the popup countdown.
            App.CommData.Comm.InitializeScanTimer();
        }

        //**************************************************************************
        //* The Discovery Duration Timer Expired
        //**************************************************************************
        private async Task DiscoveryTimedOut(bool IsTimedOut = false)
        {
            try
            {
                // A discovery timeout is ignored while the App is ending or the user is
                // disconnecting; the finally still stops scanning.
                if (App.IsEnding || App.IsUserDisconnecting) { return; }          //Main is Ending

                // This flag ends the WaitForDiscovery loop, and NoAdapter then leads to the
                // no-adapter alert.
                App.IsDiscoveringTimedOut = true;
                await App.CommData.SetState(CommStates.NoAdapter);
                // IsTimedOut tells SetDiscoveryTimeout to use the whole 18 seconds when it tunes
                // the setting.
                SetDiscoveryTimeout(IsTimedOut);
            }
            catch (Exception ex)
            {
                await App.RaiseSystemError("Connection DiscoveryTimedOut", ex, Helper.GetMethodTrace());
            }
            finally
            {
                // Scanning is stopped on every exit, including the early return and an exception.
                await App.CommData.Comm.StopScanning();
            }
        }

        //**************************************************************************
        //* Set the Discovery Timeout
        //**************************************************************************
        private void SetDiscoveryTimeout(bool IsTimedOut = false)
        {
            // The setting is not changed while ending or disconnecting, or when the user has
            // chosen the timeout.
            if (App.IsEnding || App.IsUserDisconnecting) { return; }          //Main is Ending
            if (App.Settings.Data.IsUserDiscoveryTimeout) { return; }     //The User Sets this.

            // RemainingDuration is in milliseconds. With a countdown of 12 and 7000 ms left,
            // Duration is 7, so discovery took 5 seconds.
            double Duration = (double)this.ConnectPopup.RemainingDuration / 1000;
            double NewTimeout = DiscoveryTimeoutSet - Duration;

            // The elapsed time is clamped to between 1 and 18 seconds.
            if (NewTimeout < 1) { NewTimeout = 1; }
            else if (NewTimeout > 18) { NewTimeout = 18; }

            //NOTE: If we are reconnecting we have quite a bit more time than we usually do because 
            //of a disconnect and reconnect, which may take more time. So we are capping the timeout at
            //at the DiscoveryTimeout Setting. This allows an adapter with a lower timeout to still work
            //if the user chose to set the time lower than the minimum. They will see it on the Settings
            //page, but it will automatically increase on the home page, so they will not realize it.

            if ((App.IsReconnecting) && (NewTimeout < App.Settings.Data.DiscoveryTimeout)) { return; }

            // A timeout means discovery used the whole time, so 18 is taken as the measured time.
            if (IsTimedOut) { NewTimeout = 18; }  //Use the Whole Time

            // The setting is adjusted only if the measured time differs. With a setting of 10 and
            // a measure of 5, the average is 7.5, and the value rounded by Helper.RoundUp is then
            // clamped.
            if (NewTimeout != App.Settings.Data.DiscoveryTimeout)
            {
                //Use the Average of the Two to Prevent accidentially going below or lower than the actual Adapter Needs.
                //We need to round to the nearest five to give a little buffer.

                NewTimeout = (int)Helper.RoundUp((NewTimeout + App.Settings.Data.DiscoveryTimeout) / 2);

                // The stored discovery timeout is always kept between 5 and 18 seconds.
                if (NewTimeout < 5) { NewTimeout = 5; }
                else if (NewTimeout > 18) { NewTimeout = 18; }

                // The setting is written, and marked as updated, only when the rounded and clamped
                // value really changed.
                if (NewTimeout != App.Settings.Data.DiscoveryTimeout)
                {
                    App.Settings.Data.DiscoveryTimeout = (int)NewTimeout;
                    App.Settings.IsUpdated = true;
                }
            }
        }


        /**************************** Connecting Comm State - Adapter Connection ********************************/

        //**************************************************************************
        //* Start Connection Timer
        //**************************************************************************
        private bool StartConnectionTimer()
        {
            // Returns false, without touching the countdown or ConnectionTimeoutSet, while the App
            // is ending or the user is disconnecting.
            if (App.IsEnding || App.IsUserDisconnecting) { return false; }   //Main is Ending

            ConnectPopup.StopDurationTimer();

            // With a setting of 20 on a reconnect the countdown stays 20; a setting of 12 on a
            // reconnect becomes 30.
            ConnectionTimeoutSet = App.Settings.Data.ConnectionTimeout;

            if (App.IsReconnecting && ConnectionTimeoutSet < 30) { ConnectionTimeoutSet = 30; }   //Give it More Time on Reconnect

            // Reaching the connecting phase clears IsFirstConnection.
            App.IsFirstConnection = false;

            return true;
        }

        //**************************************************************************
        //* The Connection Duration Timer Expired
        //**************************************************************************
        private async Task ConnectionTimedOut(bool IsTimedOut = false)
        {
            try
            {
                // A connection timeout is ignored while the App is ending or the user is
                // disconnecting.
                if (App.IsEnding || App.IsUserDisconnecting) { return; }            //Main is Ending

                // This flag ends the WaitForConnection and WaitForDataRetrieved loops.
                App.IsConnectionTimedOut = true;

                // The AppTimedOut state is set only when no connection attempt is running. During
                // an attempt, the flag alone reports the timeout.
                if (!App.CommData.AttemptingToConnect)
                {
                    await App.CommData.SetState(CommStates.AppTimedOut);
                }
                // The setting is tuned even when the state was not changed.
                SetConnectionTimeout(IsTimedOut);
            }
            catch (Exception ex)
            {
                await App.RaiseSystemError("CommBase ConnectionTimedOut", ex, Helper.GetMethodTrace());
            }                    
        }

        //**************************************************************************
        //* Sets the Connection Timeout
        //**************************************************************************
        private void SetConnectionTimeout(bool IsTimedOut = false)
        {
            // The same learning scheme as SetDiscoveryTimeout, with limits of 1 to 30 seconds for
            // the measure and 10 to 30 for the stored value.
            if (App.IsEnding || App.IsUserDisconnecting) { return; }          //Main is Ending
            if (App.Settings.Data.IsUserConnectionTimeout) { return; }     //The User Sets this.

            // With a countdown of 20 and 12000 ms left, 8 seconds were used to connect and
            // retrieve data.
            double Duration = (double)this.ConnectPopup.RemainingDuration / 1000;
            double NewTimeout = ConnectionTimeoutSet - Duration;

            if (NewTimeout < 1) { NewTimeout = 1; }
            else if (NewTimeout > 30) { NewTimeout = 30; }

            //NOTE: If we are reconnecting we have quite a bit more time than we usually do because 
            //of a disconnect and reconnect, which may take more time. So we are capping the timeout at
            //at the ConnectionTimeout Setting. This allows an adapter with a lower timeout to still work
            //if the user chose to set the time lower than the minimum. They will see it on the Settings
            //page, but it will automatically increase on the home page, so they will not realize it.

            if ((App.IsReconnecting) && (NewTimeout < App.Settings.Data.ConnectionTimeout)) { return; }

            // A timeout means the whole time was used, so 30 is taken as the measured time.
            if (IsTimedOut) { NewTimeout = 30; }  //Use the Whole Time

            // With a setting of 20 and a measure of 8, the average is 14. Helper.RoundUp of that
            // is stored only if it still differs after clamping.
            if (NewTimeout != App.Settings.Data.ConnectionTimeout)
            {
                //Use the Average of the Two to Prevent accidentially going below or lower than the actual Adapter Needs.
                //We need to round to the nearest five to give a little buffer.

                NewTimeout = (int)Helper.RoundUp((NewTimeout + App.Settings.Data.ConnectionTimeout) / 2);

                // The stored connection timeout is always kept between 10 and 30 seconds.
                if (NewTimeout < 10) { NewTimeout = 10; }
                else if (NewTimeout > 30) { NewTimeout = 30; }

                if (NewTimeout != App.Settings.Data.ConnectionTimeout)
                {
                    App.Settings.Data.ConnectionTimeout = (int)NewTimeout;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        

        //***********************************************************************
        //*
        //* Starts the Connection with the Adapter.
        //*
        //***********************************************************************

        private async Task StartDataConnection()
        {
            try
            {
                // Reaching this point ends any reconnect or user-connect phase.
                App.IsReconnecting = false;
                App.IsUserConnecting = false;

                string Message = "App is Connected to the Adapter";

                // With BLE, the signal strength is read first and added to the log message.
                if (App.Settings.Data.UseBLE)
                {
                    //Need to Refresh the Signal Strength, but we must be quick because the Adapter will
                    //timeout very quickly without a connection, since it is seeking a paired device.

                    await App.CommData.Comm.GetSignalStrength();
                    Message += ", Name=" + Adapter.DeviceName + ", Bluetooth Signal Strength" + App.SignalStrengthLog;
                }

                // The adapter information is appended to the log entry for this connection.
                Message += ".\r\n\r\n" + Helper.GetAdapterInfo(false);
                EventLog.LogMessage(Message);

                // With BLE, the signal is checked after logging, and the fault animation is
                // stopped on whichever page is showing.
                if (App.Settings.Data.UseBLE) { await App.CheckSignal(); }

                if (App.IsHomePage) { App.HomePage.StopAnimatingFaults(); }
                else { App.BasePage.StopAnimatingFaults(); }

                // If a disconnect started during the steps above, the data setup stops here.
                if (App.IsDisconnecting || App.IsDisconnected) { return; }

                //On iOS this will not send the battery level and will use the old battery image
                //because the battery monitoring hasn not sent back the actual battery level yet,
                //which it can only do after we pair to the adapter. This does not appear to cause
                //any problems on iOS, but we will let the timer retrieve the actual battery level.

                bool Status;
                // The data is connected on whichever page is showing; a false result ends the
                // setup.
                if (App.IsHomePage) { Status = await App.HomePage.ConnectData(false, false, false, true); }
                else { Status = await App.BasePage.ConnectData(false, false, false, true); }

                if (!Status) { return; }

                if (Status)
                {
                    // Runs only after ConnectData has succeeded; a false result ends the setup
                    // before the version and key checks.
                    if (App.IsHomePage) { Status = await App.HomePage.DataConnected(); }
                    else { Status = await App.BasePage.DataConnected(); }
                }

                if (!Status) { return; }

                // Checks the adapter version; the assembly test results are checked only on the
                // Home page.
                await App.CheckAdapterVersion();

                if (App.IsHomePage) { await CheckAdapterTest(); }

                // Reads the key state, so that faults are animated only when the key is on.
                await App.Vehicle.CheckKeyOnOff(true);

                if (App.Vehicle.IsKeyOn)
                {
                    if (App.IsHomePage) { App.HomePage.AnimateFaults(); }
                    else { App.BasePage.AnimateFaults(); }
                }

                // Auto email runs on the page that is showing; auto navigation runs only from the
                // Home page.
                if (App.IsHomePage) { await App.HomePage.CheckAutoEmailFaults(); }
                else { await App.BasePage.CheckAutoEmailFaults(); }

                if (App.IsHomePage) { await CheckAutoNavigate(); }                   
            }
            catch (Exception ex)
            {
                await App.RaiseSystemError("Connection StartAdapterConnection", ex, Helper.GetMethodTrace());
            }
        }


        //**************************************************************************
        //* Check Auto Navigate
        //**************************************************************************
        private async Task CheckAutoNavigate()
        {
            // During assembly testing the Testing page opens and no other start-up page is
            // considered.
            if (App.Settings.Data.IsAssemblyTesting)
            {
                await App.Navigate(App.Pages.Testing);
                return;
            }

            // When fault monitoring with faults-on-startup is on, the Faults page opens only if
            // there are active faults, and the Dash is not tried. The Dash opens only when that
            // faults option is off.
            if (App.Settings.Data.MonitorFaults && App.Settings.Data.ShowFaultsOnStartup)
            {
                //The Vehicle could have turned on and off very quickly before Data was Connected,
                //so we need to check if we have Faults on connection.

                if (App.Vehicle.HasActiveFaults) { await App.Navigate(App.Pages.Faults); }
            }
            else if (App.Settings.Data.ShowDashOnStartup)
            {
                await App.Navigate(App.Pages.DashView);
            }
        }

        //**************************************************************************
        //* Check Adapter Test
        //**************************************************************************
        private async Task CheckAdapterTest()
        {
            // Skipped during assembly testing, and when the adapter passed its test.
            if (App.Settings.Data.IsAssemblyTesting) { return; }
            if (Adapter.TestStatus == TestStatuses.TestSuccess) { return; }

            // For adapters from this build location the missing or failed test is reported once.
            // CheckedAssemblyTest is saved, so later connections fall to the else branch.
            if (Adapter.BuildLocation == BuildLocations.SOLRETOR_Renton && !App.Settings.Data.CheckedAssemblyTest)
            {
                // The flag is set before the alert and email, so they are not repeated even if
                // either of them fails.
                App.Settings.Data.CheckedAssemblyTest = true;
                App.Settings.IsUpdated = true;

                string Message;
                string Notification;

                // A TestStatus of NA means no test was recorded; any other status that reaches
                // here is treated as a failure.
                if (Adapter.TestStatus == TestStatuses.NA)
                {
                    Message = Language.Base.Alert_NoAdapterTest;
                    Notification = "did not go through";
                }
                else
                {
                    Message = Language.Base.Alert_FailedAdapterTest;
                    Notification = "failed";
                }

                await App.Alert.ShowAlert(Message);

                // An email notification reports the adapter's test result.
                await Email.SendNotification("The Adapter " + Notification + " OBMFG Assembly Test.");
            }
            else if (Adapter.TestStatus == TestStatuses.TestFailed)
            {
                // On later connections a failed test is shown again each time, with no email.
                await App.Alert.ShowAlert(Language.Base.Settings_TestAdapter, Language.Base.Alert_FailedAdapterTest);
            }
        }
    }
}
