#region Using Directives


#endregion

namespace FennoVan
{
    public class HomeBase : ContentPage
    {
        #region Public Properties

        public bool IsNewPage;
        public bool IsPageRotating;
        public bool IsPageEnabled;

        public bool IsPageLoading
        {
            get => App.IsPageLoading;
            set => App.IsPageLoading = value;
        }

        public bool IsPageLoaded
        {
            get => App.IsPageLoaded;
            set => App.IsPageLoaded = value;
        }

        public bool IsPageShown
        {
            get => App.IsPageShown;
            set => App.IsPageShown = value;
        }

        #endregion

        #region Private Declarations

        private const int PageLoadInterval = 500;

        private CommStates CommState;

        private bool IsLandscape;
        public bool IsOrientationChanged;
        public bool IgnoreOrientationChange;
        public double PageWidth = -1;
        public double PageHeight = -1;

        private event DeviceBase.DeviceRotatedEventHandler DeviceRotatedHandlerEvent;

        private View AnimateView;
        private Timer AnimateTimer;
        private const int AnimateFadeTime = 500;
        private const int AnimateTimerDelay = AnimateFadeTime + 100;

        #endregion

        #region Public Declarations

        public bool IsDisappearing;

        public Alerts Alert => App.Alert;

        #endregion

        #region Private Declarations

        private bool IsConnectingData;
        private bool IsUpdatingGUI;
        private bool IgnoreCANFilterFull;
        private bool AppIsEnding;
        public BFPIDs[] Pids;
        private const string DemoToken = "#Demo#";
        private bool IsConstructed;
        private bool IsAnimatingFaults;
        private bool IsEmailingFaults;

        #endregion

        #region HomeBase

        public HomeBase()
        {
            IsNewPage = true;
            IsPageShown = false;
            IsPageLoaded = false;
            IsPageLoading = false;
            ClassId = App.NavigateAppPage.ToString();
        }

        #endregion

        #region Construction / Startup / Shutdown

        public virtual async Task<bool> OnConstruct()
        { return await Task.Run(() => true); }

        public virtual async Task<bool> OnStart()
        {
            if (IsPageCancelled())
            { return await Task.Run(() => false); }

            //*** clear old data ***
            if (!App.IsStarting)
            { await App.CommData.ClearAdapterData(); }

            //*** start showing alerts ***
            App.Alert.AllowAlerts();

            //*** ensure buttons/scrollview aren't disabled from previous page ***
            await ShowPage(null, null, true);

            return await Task.Run(() => true);
        }

        public virtual async Task OnStartup(bool IgnoreAlerts = false)
        {
            //*** only update gui if page has loaded ***
            if (!App.IsStarting)
            { await UpdateGUI(true); }
            
            //*** save dashboard ***
            if (App.AutoSaveDash)
            {
                App.AutoSaveDash = false;
                await AutoSaveDash();
            }

            //*** page is shown ***
            IsPageShown = true;
        }

        protected override async void OnAppearing()
        {
            if (App.IsEnding) return;
            if (App.IsForceClosing) return;

            //*** this prevents the alerts in a doc viewer from showing twice ***
            if (App.IgnoreOnAppearing)
            {
                // One-shot flag: consumed here so only the next appearance is skipped.
                App.IgnoreOnAppearing = false;
                return;
            }

            //*** allow current page to be set ***
            if (!IsConstructed)
            {
                // OnConstruct runs once per page instance; if it returns false the page stays
                // unconstructed and it is retried on the next appearance.
                if (!await OnConstruct())
                { return; }

                IsConstructed = true;
            }

            try
            {
                //*** ensure previous page is done disappearing before setting current page ***
                await App.DisablePage(this);
                
                //*** set the current page ***
                App.CurrentPage = this;

                //*** has the user navigated to a page ***
                if (App.NavigateAppPage != App.Pages.None)
                {
                    //*** navigate to another page ***
                    if (App.NavigateAppPage != App.CurrentAppPage)
                    {
                        // Previous/current pages are only shifted on a real change of page, so
                        // re-showing the same page keeps the earlier PreviousAppPage for
                        // WaitForDisappearing.
                        App.PreviousAppPage = App.CurrentAppPage;
                        App.CurrentAppPage = App.NavigateAppPage;
                    }
                }

                //*** wait until page is done disappearing (top of the page) ***
                await WaitForDisappearing();

                //*** wait for any other pages to finish their startup ***
                IsPageLoaded = false;
                // Recording which page is loading lets IsPageCancelled detect a later navigation
                // that overtakes this one during the async start-up.
                App.LoadingAppPage = App.CurrentAppPage;

                //*** call the startup events ***
                if (!await OnAppearingAsync(true))
                { return; }

                //*** allow buttons and scrollviews to be enabled ***
                await App.EnablePage();

                //*** update the page ***
                await OnStartup();
            }
            catch (Exception e)
            {
                await App.RaiseSystemError("HomeBase OnAppearing - App.CurrentAppPage=" + App.CurrentAppPage.ToString(), e, Helper.GetMethodTrace());
            }
            finally
            { IsNewPage = false; }
        }

        public virtual async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
        {
            try
            {
                if (App.IsEnding) return false;
                if (App.IsForceClosing) return false;

                //*** add screen size event ***
                DeviceRotatedHandlerEvent += OnRotationChanged;
                // The handler is added each time the page appears and the event is never
                // unsubscribed here, so repeated appearances add OnRotationChanged again.
                App.DeviceHelper.SetDeviceRotatedEvent(DeviceRotatedHandlerEvent);

                //*** if a reloading page, wait for it to finish disappearing ***
                while (App.IsPageReloading)
                { await Helper.SleepAsync(10); }

                //*** check night mode ***
                await App.CheckNightMode();

                //*** set colors for day or night ***
                await App.Colors.SetDayNightColors();

                //*** set the background colors ***
                if (SetBackgroundColor)
                { await App.Colors.SetBackgroundColors(this); }

                //*** page is not disappearing ***
                IsDisappearing = false;

                //*** make sure new page wasn't already shown ***
                if (IsPageCancelled())
                { return false; }

                //*** don't use sensor to rotate pages ***
                if (App.IsHomePage && App.IsOrientationFlat)
                { OnRotationChanged(); }

                //*** show app title ***
                Controls.ShowTitle(this);

                //*** set as page has finished navigating ***
                App.IsNavigatingPage = false;

                //*** perform page specific starting tasks ***
                if (!await OnStart())
                { return false; }

                //*** wait for the page to be loaded before proceeding ***
                if (!await WaitForPageLoad())
                { return false; }

                //*** don't continue if app is ending ***
                if (App.IsEnding) return false;

                //*** make sure new page wasn't already shown ***
                if (IsPageCancelled())
                { return false; }

                //*** get the landscape setting ***
                IsLandscape = App.IsLandscape;

                //*** are we refreshing the current page ***
                if (App.CurrentAppPage == App.RefreshAppPage)
                {
                    // Clearing RefreshAppPage makes the refresh apply once; a later normal
                    // appearance of the same page does not cancel alerts.
                    App.RefreshAppPage = App.Pages.None;
                    await Alert.CancelAlert();
                }

                //*** page has been loaded ***
                IsPageLoaded = true;

                //*** reset user edit error flag ***
                App.IsEditError = false;
                App.IsRotatingPage = false;                         //*** ensure screen size events are working ***
                App.IsReloadingPage = false;                        //*** page has been reloaded ***

                return true;
            }
            catch (Exception e)
            {
                await App.RaiseSystemError("HomeBase OnAppearingAsync - App.CurrentAppPage=" + App.CurrentAppPage.ToString(), e, Helper.GetMethodTrace());
                return false;
            }
            finally
            { App.IsReloadingPage = false; }
        }

        public virtual async Task<bool> OnNavigate()
        {
            //*** don't update the gui ***
            App.GPS.UpdateGUI = false;

            //*** clear old data ***
            await App.CommData.ClearAdapterData();

            //*** stop vin request ***
            await App.Vehicle.StopVINRequest();

            //*** save all settings ***
            if (App.Settings.IsUpdated)
            { await App.Settings.Save(); }

            return await Task.Run(() => true);
        }

        protected override async void OnDisappearing()
        {
            try
            {
                if (App.IsEnding) return;

                if (App.IsForceClosing) return;

                //*** ignore if any alert is showing - ios may have selected the top bar ***
                if (Alert.IsAnyAlertToastShowing)
                { return; }

                //*** this tells sendpid not to continue ***
                IsDisappearing = true;

                //*** don't let alerts mess up the current and previous pages ***
                bool ChangedAppPage = false;

                App.Pages CurrentAppPage = App.CurrentAppPage;
                App.Pages PreviousAppPage = App.PreviousAppPage;

                // An alert can change App.CurrentPage while this page disappears; the
                // current/previous pages are temporarily set from the ClassIds and then restored
                // below so the stored navigation state ends as it began.
                if (App.CurrentPage.ClassId != this.ClassId)
                {
                    ChangedAppPage = true;

                    // Enum.Parse throws if a ClassId is not a name in App.Pages; ClassId is
                    // assigned from App.NavigateAppPage in the constructor, so it normally parses.
                    App.PreviousAppPage = (App.Pages)(Enum.Parse(typeof(App.Pages), App.CurrentPage.ClassId));
                    App.CurrentAppPage = (App.Pages)(Enum.Parse(typeof(App.Pages), ClassId));
                }

                //*** in case this page was cancelled from alert timer ***
                IsPageLoading = false;

                //*** restore the pages ***
                if (ChangedAppPage)
                {
                    App.CurrentAppPage = CurrentAppPage;
                    App.PreviousAppPage = PreviousAppPage;
                }

                //*** called when leaving this page ***
                if (!App.IsReloadingPage)
                { App.DisappearedAppPage = (App.Pages)(Enum.Parse(typeof(App.Pages), ClassId)); }
            }
            catch (Exception e)
            {
                //*** show error ***
                await App.RaiseSystemError("HomeBase OnDisappearing - App.CurrentAppPage=" + App.CurrentAppPage.ToString(), e, Helper.GetMethodTrace());
            }
        }

        public async Task WaitForDisappearing()
        {
            //*** don't wait for home page when reloading ***
            //*** makes data clearing much faster when changing units 'C/'F ***
            if (!App.IsReloadingPage)
            {
                //*** wait for previous page to call OnDisappearing before next page is called in OnAppearing ***
                //*** make sure we don't continue if comm port apps are being reloaded ***
                int WaitTime = 0;
                // Waits for the previous page's OnDisappearing to record DisappearedAppPage,
                // polling every 10 ms and giving up once WaitTime passes 1000, so at most about
                // 101 polls (roughly 1 second) before continuing anyway.
                while (App.PreviousAppPage != App.DisappearedAppPage)
                {
                    if (App.IsEnding) break;
                    await Helper.SleepAsync(10);

                    WaitTime += 10;
                    if (WaitTime > 1000) break;
                }
            }
        }

        #endregion

        #region Enable/Disable Pages / ShowPage

        public virtual async Task EnablePage()
        { await App.EnablePage(); }

        public virtual async Task DisablePage()
        { await App.DisablePage(); }

        private bool IsPageCancelled()
        {
            //*** was this page cancelled already? ***
            if (App.LoadingAppPage != App.Pages.None && App.LoadingAppPage != App.CurrentAppPage)
            {
                EventLog.LogMessage("Returning to the " + App.LoadingAppPage.ToString() + " page before the " + App.CurrentAppPage.ToString() + " page was shown.");
                return true;
            }

            return false;
        }

        public virtual async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
        { await Task.Delay(0); }

        #endregion

        #region Screen Size/Orientation

        protected override async void OnSizeAllocated(double Width, double Height)
        {
            try
            {
                // The base layout call is skipped too when DoSizeAllocated refuses, so no layout
                // runs while ending or in the background.
                if (!DoSizeAllocated()) return;
                base.OnSizeAllocated(Width, Height);

                /**********************************************
                // android bug:
                // When the device starts, this method is sometimes called before OnAppearingAsync.
                // For each page, the first OnAppearing is delayed from FennovanPage,
                // but this method shouldn't be allowed to be called until after OnAppearingAsync,
                // so set IsPageLoading to true.
                **********************************************/
                if (!IsPageLoaded) IsPageLoading = true;

                //*** get orientation changed ***
                CheckOrientation();
            }
            catch (Exception e)
            {
                await App.RaiseSystemError("HomeBase OnSizeAllocated - " + App.CurrentAppPage.ToString(), e, Helper.GetMethodTrace());
            }
        }

        public virtual bool DoSizeAllocated()
        {
            //*** just in case this are called one last time when app is ending ***
            if (App.IsEnding) return false;

            // and after app is suspended on android 9
            // note:  only do the check if app is actually in the background.  sometimes
            // android 9 calls this while returning back to the app from the background
            if (App.IsBackground) return false;

            return true;
        }

        public async Task<bool> WaitForPageLoad()
        {
            //*** assume page has been loaded ***
            IsPageLoading = true;

            //*** wait until the page/gui is ready for oninitial or onreset ***
            while (IsPageLoading)
            {
                // Cleared before each sleep so that any caller setting IsPageLoading back to true
                // during the wait (OnSizeAllocated does this while the page is not yet loaded)
                // forces another 500 ms pass; the loop only ends after a full interval with no
                // such signal.
                IsPageLoading = false;
                if (App.IsEnding) return false;

                //*** is this page already being exited ***
                if (IsPageCancelled()) 
                { return false; }

                await Helper.SleepAsync(PageLoadInterval);
            }

            return true;
        }

        private void OnRotationChanged()
        {
            // The dash view can lock its orientation, in which case rotation events are ignored
            // there.
            if (App.CurrentAppPage == App.Pages.DashView && App.VehicleDash.Data.LockOrientation) return;

            IsOrientationChanged = App.DeviceHelper.IsOrientationChanged;
            if (IsOrientationChanged) CheckOrientation();
        }

        public void CheckOrientation()
        {
            App.GetScreenSize(this);
            // While a page rotation is in progress the changed flag is left set for the rotation
            // code to consume.
            if (App.IsRotatingPage) return;

            IsOrientationChanged = false;
        }

        #endregion

        #region HandleEvent

        public async void HandleEvent(AppEventIds EventId)
        {
            //*** is event already being handled? ***
            if (EventId == App.LastEventId) return;
            App.LastEventId = EventId;

            switch (EventId)
            {
                case AppEventIds.IsForeground:
                    //*** app is in the foreground ***
                    if (App.IsForceClosing) return;

                    //*** get the brightness setting, this can be changed by other apps. ***
                    App.DeviceHelper.GetBrightness();

                    //*** set brightness ***
                    App.SetAppBrightness(true);
                    break;

                case AppEventIds.IsBackground:  //*** running in background ***
                case AppEventIds.IsSuspending:  //*** service is suspending app ***
                case AppEventIds.IsDeactivated: //*** not in use ***
                    //*** app is going to the background ***
                    if (App.IsEnding) return;
                    if (App.IsForceClosing) return;

                    //*** restore brightness ***
                    App.RestoreBrightness();
                    break;

                // Shutdown runs only from this event or CloseApp; EndApplication guards against
                // running twice at once.
                case AppEventIds.IsClosing:
                    //*** app is closing / never called from android 13 or higher ***
                    await EndApplication();
                    break;
            }
        }

        #endregion

        #region ShowDataMessage / InitialConnection / ReconnectData

        public async Task ShowDataMessage()
        {
            //*** if connected, don't show message ***
            if (App.IsConnected || App.IsReloadingPage || App.Settings.Data.IsAssemblyTesting) return;

            //*** ensure trip data exists ***
            if (App.Trip.Data == null)
            {
                App.Trip.Data = new Trip.TripData();
                await Email.SendNotification("HomeBase ShowDataMessage - Trip Data is null", true);
            }

            //*** show a demo or trip warning ***
            if (App.IsDemoMode)
            { await Alert.ShowQuickInfoMessage(Language.Base.Alert_DemoWarning); }
            else if (App.HasBeenConnected)
            { await Alert.ShowQuickInfoMessage(Language.Base.Alert_StaticWarning); }
            else if (App.Trip.IsStarted)
            { await Alert.ShowQuickInfoMessage(Language.Base.Alert_TripWarning); }
            else if (!App.Settings.Data.IsDemoMode)
            { await Alert.ShowQuickInfoMessage(Language.Base.Alert_NoDemoWarning); }
        }

        public void ShowCANFilterFullAlert()
        {
            //*** don't overlap more than one alert ***
            if (!IgnoreCANFilterFull)
            {
                // The flag is never reset here, so this alert shows at most once per page
                // instance.
                IgnoreCANFilterFull = true;
                App.Alert.ShowAlert(Language.Base.Alert_CANFilterFull, 0, 0, false);
            }
        }

        private async Task Check500KDatabus()
        {
            //*** exit if using 250K ***
            if (Adapter.Is250KCanBus) return;

            //*** check preferences for a 500k/1m data bus ***
            if (App.Settings.Data.MinInterval < 300)
            {
                //*** show one time message about 500K/Minimim Interval setting ***
                if (App.Settings.Data.Show500KDatabus == false)
                {
                    string Message = Language.Base.Alert_500KBus;
                    Message = Message.Replace("#MinimumInterval#", Language.Base.Settings_MinInterval);
                    if (await Alert.ShowConfirmAlertGotIt(Language.Base.Alert_ConnectionTitle, Message))
                    {
                        App.Settings.Data.Show500KDatabus = true;
                        App.Settings.IsUpdated = true;
                    }
                }

                //*** set normal minimum interval ***
                App.Settings.Data.MinInterval = 300;
                App.Settings.IsUpdated = true;
                EventLog.LogMessage("Setting the Adapter Minimum Interval to 300 for a 500K/1M Data Bus.");
            }
        }

        public virtual async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            if (App.IsEnding) return false;

            if (App.CommData.IsRecordingData || App.CommData.IsPlayingData)
            {
                string Message;
                if (App.CommData.IsRecordingData)
                { Message = Language.Base.Settings_RecordingData; }
                else
                { Message = Language.Base.Settings_PlayingBackData; }

                Alert.ShowLongInfoMessage(Message);
                return false;
            }

            if (!App.IsConnected) return false;
            if (!IsPageLoaded) return false;
            // Re-entrancy guard; IsConnectingData is cleared only in DataConnected or on the
            // disconnect path below, so an exception in between leaves it set and blocks later
            // calls.
            if (IsConnectingData) return false;

            IsConnectingData = true;

            //*** clear requested j1708 vids ***
            App.CommData.ClearJ1708RequestedPIDs();

            //*** clear old data ***
            await App.CommData.ClearAdapterData();

            //*** start sending data ***
            await App.CommData.StartSendingData(false);

            //*** adapter config response is not processed if streaming of data has already began ***
            if (!App.IsDataConnected)
            {
                // Buffer status is requested only before streaming starts, because the adapter
                // config response is not processed once data is streaming.
                App.CheckBufferFull = false;
                await App.CommData.SendPid(PIDCommands.GetVariables, false);
            }

            //*** get J1939 monitoring faults - do not include if going to repair/drive page ***
            if (!J1939.IgnoreBus && App.CurrentAppPage != App.Pages.Drive && App.CurrentAppPage != App.Pages.Repair)
            {
                //*** is vin is not being ignored, get it ***
                if (!App.Settings.Data.IgnoreVehicleData && !ForceShowVehicleVIN)
                { await App.Vehicle.GetVIN(); }

                //*** monitor faults ***
                if (App.Settings.Data.MonitorFaults || ForceMonitoring)
                { await App.CommData.MonitorFaults(ForceMonitoring); }
            }

            //*** get sent/received torque if needed ***
            if (App.Settings.Data.ShowTorque && App.Vehicle.MaxTorque == 0)    //*** don't override max torque ***
            {
                await App.CommData.AddBAMRTS(J1939.Sources.Global);
                await App.CommData.SendPid(BFPIDs.MaxTorque);
            }

            //*** send special pids ***
            if (App.Logging != null)
            { await App.Logging.SendPids(); }

            //*** send user pids ***
            await App.CommData.SendPid(BFPIDs.GetUserPids, 1000, RequestTypes.Auto);

            //*** ios was called again and received a response after cancelling loading page ***
            if (App.IsDisconnecting || App.IsDisconnected)
            {
                IsConnectingData = false;
                return false;
            }

            //*** done with data connect ***
            //*** don't call when reconnecting because more data is being collected ***
            return IsMoreDataToConnect || await DataConnected();
        }

        public async Task<bool> DataConnected()
        {
            //*** show that data is connected ***
            App.IsDataConnected = true;

            //*** done connecting data ***
            IsConnectingData = false;

            //*** check for 500k/1M databus ***
            await Check500KDatabus();

            //*** done with data connect ***
            await App.CommData.StartSendingData(true);

            //*** ios was called again and received a response after cancelling loading page ***
            if (App.IsDisconnecting || App.IsDisconnected)
            {
                return false;
            }

            return true;
        }

        public async Task<bool> ReconnectData()
        {
            // Argument order: ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData,
            // IsMoreDataToConnect.
            return await ConnectData(false, false, true, false);
        }

        #endregion

        #region AnimateFaults/StartAnimation/StopAnimation/AnimateItem

        public  void AnimateFaults()
        {
            // IsAnimatingFaults is never set true in this class, so this early return depends on
            // derived code setting it.
            if (IsAnimatingFaults)
            { return; }

            //*** get the faults button ***
            View FaultsButton;
            if (App.IsHomePage)
            { FaultsButton = App.HomePage.FaultsButton; }
            else
            {
                //*** has the navbar been loaded ***
                if (App.NavBar is null || !App.NavBar.IsVisible)
                { return; }

                FaultsButton = App.NavBar.FaultsButton;
            }

            //*** stop animation if no active faults ***
            if (!App.Vehicle.HasActiveFaults || !App.Settings.Data.MonitorFaults)
            {
                StopAnimatingFaults();
                return;
            }

            StartAnimation(FaultsButton);
        }

        public void StopAnimatingFaults()
        {
            //*** stop animation ***
            IsAnimatingFaults = false;
            StopAnimation();
        }

        public void StartAnimation(View AnimateView)
        {
            this.AnimateView = AnimateView;

            if (AnimateTimer == null)
            { AnimateTimer = new Timer(AnimatingView); }
            // The delay is the fade time plus 100 ms (600 ms) so each fade finishes before the
            // next one starts.
            Helper.StartTimer(ref AnimateTimer, AnimateTimerDelay, false);
        }

        public void StopAnimation()
        {
            //*** may not be called from main thread ***
            MainThread.BeginInvokeOnMainThread(() =>
            {
                StopAnimationUI();
            });
        }

        public void StopAnimationUI()
        {
            Helper.StopTimer(ref AnimateTimer);

            if (AnimateView != null)
            {
                // A disabled view rests at 0.75 opacity rather than full so it still looks
                // disabled after flashing stops.
                if (AnimateView.IsEnabled)
                { AnimateView.Opacity = 1; }
                else
                { AnimateView.Opacity = 0.75; }
            }
        }

        private void AnimatingView(object obj)
        {
            if (App.IsEnding)
            {
                StopAnimation();
                return;
            }

            // The timer callback runs off the UI thread; a disabled view ends the flashing instead
            // of fading.
            if (!AnimateView.IsEnabled)
            {
                StopAnimation();
                return;
            }

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await AnimatingViewUI();
            });
        }

        private async Task AnimatingViewUI()
        {
            double NewOpacity = AnimateView.Opacity;

            //*** flash the text/button ***
            if (AnimateView.Opacity == 1)
            { NewOpacity = 0.5; }
            else
            { NewOpacity = 1; }

            await AnimateView.FadeTo(NewOpacity, AnimateFadeTime);
        }

        #endregion

        #region UpdateGUI/UpdateUI/AutoSaveDash/AutoEmailFaults

        public virtual async Task<bool> UpdateGUI(bool IsFirstTime = false)
        {
            bool StartedUpdate = false;
            try
            {
                if (IsFirstTime)
                {
                    if (App.IsEnding) return false;
                    if (IsDisappearing) return false;
                    if (!IsPageLoaded) return false;

                    //*** get vehicle identification number ***
                    await App.Vehicle.CheckVIN();
                }

                //*** don't update while this page is busy updating or a confirmation is showing ***
                if (IsUpdatingGUI || App.Alert.IsConfirmShowing) return false;

                //*** start updategui code ***
                IsUpdatingGUI = true;
                StartedUpdate = true;

                //*** update the page ***
                await UpdateUI(IsFirstTime);

                return true;
            }
            catch (Exception e)
            {
                await App.RaiseSystemError("HomeBase UpdateGUI", e, Helper.GetMethodTrace());
                return false;
            }
            finally
            { if (StartedUpdate) IsUpdatingGUI = false; }
        }

        public virtual async Task UpdateUI(bool IsFirstTime = false)
        { await Task.Delay(0); }

        public async Task<bool> AutoSaveDash()
        {
            try
            {
                //*** don't auto-save if preference not set ***
                if (!App.VehicleDash.Data.AutoSaveDash)
                { return true; }

                //*** don't save if there aren't any gauges ***
                if (!App.VehicleDash.GaugesExist)
                { return true; }

                //*** don't save if the dash is already being saved ***
                if (App.VehicleDash.Dash.IsSavingDash)
                { return true; }

                //*** start the saving process ***
                await Alert.ShowQuickInfoMessage(Language.Base.Dash_Customize_AutoSaveMessage);

                //*** copy the dash file to the auto saved dash ***
                if (!Helper.CopyFile(App.VehicleDash.Dash.FolderPath, App.VehicleDash.Dash.FileFullName,
                    BfVehicleDash.DashesAppPath, "Auto Saved" + App.VehicleDash.Dash.FileExt))
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // File-locking errors are sent only as a notification, while other failures raise
                // a system error; both return false.
                if (e.Message.Contains("Sharing violation") || e.Message.Contains("process cannot access the file"))
                { await Email.SendNotification("BasePage AutoSaveDash", e, true, false, "", Helper.GetMethodTrace()); }
                else
                { await App.RaiseSystemError("BasePage AutoSaveDash", e, Helper.GetMethodTrace()); }

                return false;
            }
        }

        public async Task CheckAutoEmailFaults()
        {
            try
            {
                //*** don't check demo faults after emailing them 1 time ***
                if (App.Settings.Data.AutoEmailedDemoFaults) return;

                //*** don't email faults if there is no communication ***
                if (!App.IsConnected && !App.Settings.Data.IsDemoMode) return;

                //*** make sure we are monitoring faults ***
                if (!App.Settings.Data.MonitorFaults) return;

                //*** make sure we should be auto-emailing faults ***
                if (!App.Settings.Data.AutoEmailFaults || !App.Settings.Data.MonitorFaults)
                { return; }

                //*** should we email faults ***
                if (IsEmailingFaults)
                { return; }
                IsEmailingFaults = true;

                //*** get current active faults ***
                int ActiveFaultsCount = 0;
                FaultCodes J1939Faults = null;
                FaultCodes J1708Faults = null;
                // When the vehicle reports no active faults both lists stay null and the count
                // stays 0; the loops below are reached only with a count above 0.
                if (App.Vehicle.ActiveFaultsCount > 0)
                {
                    //*** get a copy of the faults so they aren't continuously lookedup ***
                    J1939Faults = J1939.Data.ActiveFaults.Copy();
                    J1708Faults = J1708.Data.ActiveFaults.Copy();

                    ActiveFaultsCount = J1939Faults.Count + J1708Faults.Count;
                }

                //*** don't send faults if count hasn't changed ***
                if (App.Settings.Data.AutoEmailFaultCount == ActiveFaultsCount) return;

                //*** save active fault count ***
                App.Settings.Data.AutoEmailFaultCount = ActiveFaultsCount;
                App.Settings.IsUpdated = true;

                //*** faults have been reset ***
                if (ActiveFaultsCount == 0)
                {
                    await Email.SendMail(App.Settings.Data.EmailAddress, Language.Base.Faults_AutoEmail + " - " + Language.Base.Faults_Reset, Language.Base.Faults_Reset, false);
                    return;
                }

                //*** email faults ***
                string SuffixText = "";
                if (App.IsDemoMode) { SuffixText = " " + Language.Base.Common_Demo; }
                Alert.ShowLongInfoMessage(Language.Base.Faults_AutoEmailing.Replace(DemoToken, SuffixText));

                //*** show active j1939 faults ***
                string CurrentFaults = "";
                foreach (FaultItems Fault in J1939Faults.Items)
                { CurrentFaults += EmailFault(Fault); }

                //*** show active j1708 faults ***
                foreach (FaultItems Fault in J1708Faults.Items)
                { CurrentFaults += EmailFault(Fault); }

                await Email.SendMail(App.Settings.Data.EmailAddress, Language.Base.Faults_AutoEmail, CurrentFaults, false);
                if (App.IsDemoMode) App.Settings.Data.AutoEmailedDemoFaults = true;
                App.Settings.IsUpdated = true;
            }
            catch (Exception e)
            { EventLog.LogMessage("HomeBase CheckAutoEmailFaults", e, Helper.GetMethodTrace()); }
            finally
            { IsEmailingFaults = false; }
        }

        private string EmailFault(FaultItems FaultItem)
        {
            // Returns an empty entry once the app is ending, so a message built during shutdown
            // may list fewer faults.
            if (App.IsEnding) return "";

            string Code = FaultItem.Code;
            if (App.IsDemoMode) { Code += Language.Base.Faults_DemoSuffix; }

            return
                /**/    Language.Base.Date + ": " + DateTime.Now.ToString("MM/dd/yy HH:mm") + " (" + Language.Base.LocalTime + "), " + DateTime.UtcNow.ToString("MM/dd/yy HH:mm") + " (UTC)\r\n\r\n" +
                /**/    Language.Base.Info_VIN + ": " + App.Vehicle.VIN + "\r\n" +
                /**/    Language.Base.Info_UnitNo + ": " + App.Vehicle.Engine.UnitNo + "\r\n" +
                /**/    Language.Base.Info_SerialNo + ": " + App.Vehicle.Engine.SerialNo + "\r\n\r\n" +
                /**/    Language.Base.Faults_FaultCode + " " + Code + "\r\n" +
                /**/    Language.Base.Faults_Source + ": " + FaultItem.SourceDescription + "\r\n" +
                /**/    Language.Base.Faults_SPN + ": " + FaultItem.SPN.ToString() + "\r\n" +
                /**/    Language.Base.Faults_FMI + ": " + FaultItem.FMI.ToString() + "\r\n" +
                /**/    Language.Base.Faults_Lamp + ": " + FaultCodes.LampDescription(FaultItem.LampType) + "\r\n" +
                /**/    Language.Base.Faults_Occurrence + ": " + FaultItem.Occurrence.ToString() + "\r\n" +
                /**/    Language.Base.Faults_Desc + ": " + FaultItem.Description + "\r\n\r\n" +
                /**/    new string('-', 100) + "\r\n\r\n";
        }

        #endregion

        #region EndApplication / CloseApp

        public async Task CloseApp()
        {
            App.KillApp = true;
            await EndApplication();
        }

        public virtual async Task EndApplication()
        {
            //*** is ending all ready starting ***
            if (AppIsEnding) return;
            // The guard is reset in finally, but the app is killed there anyway, so it only blocks
            // overlapping calls.
            AppIsEnding = true;

            // try/finally because the system throws an error when trying to save settings 
            // file if changing the color system from light to dark too late.
            try
            {
                //*** this variable keeps new pages loaded too early from happening ***
                //*** being used at end of application ***
                App.IsClosing = true;

                EventLog.LogMessage("App is ending.");

                //*** cancel all alerts and toasts ***
                await Alert.CancelAllAlerts();

                //*** send logging data and close the port ***
                if (App.Logging != null)
                { await App.Logging.Dispose(); }

                //*** show low memory flags ***
                if (App.CommData.J1708LowMemory > 0)
                { EventLog.LogMessage("J1708 Low Memory Count=" + App.CommData.J1708LowMemory.ToString()); }

                //*** show max queued packets/messages ***
                if (App.CommData.Comm.MaxPackets > 0 || App.CommData.Comm.MaxMessages > 0 || App.CommData.Comm.MaxSentData > 0
                    || App.CommData.Comm.ReconnectDataRetrievalCount > 0)
                { EventLog.LogMessage("Maximum Queued Packets=" + App.CommData.Comm.MaxPackets.ToString() + ", Messages=" + App.CommData.Comm.MaxMessages.ToString()
                        + ", Sent=" + App.CommData.Comm.MaxSentData.ToString() + ", Reconnect Data Count=" + App.CommData.Comm.ReconnectDataRetrievalCount.ToString()); }

                //*** show any notification messages ***
                if (EventLog.NotificationMessage.Count > 0)
                {
                    string Message = "";
                    foreach (string Item in EventLog.NotificationMessage)
                    { Message += Item + "\r\n\r\n"; }
                    await EventLog.Send(true, true, "Check Event Log", Message);
                    EventLog.NotificationMessage.Clear();
                }

                //*** dispose of comm data ***
                await App.CommData.Dispose(true);

                //*** app is ending now ***
                App.IsEnding = true;

                //*** do not change rotation when ending application ***
                App.DeviceHelper.LockRotation(true);

                //*** stop night mode timer ***
                App.StopNightModeTimer();

                //*** stop the light sensor ***
                if (App.LightSensor != null)
                { App.LightSensor.StopSensor(); }

                //*** dispose of audio player ***
                App.AudioPlayer.Dispose();

                //*** dispose of the alert message timer ***
                App.Alert.Dispose();

                //*** dispose of the compass ***
                if (App.Compass != null) { App.Compass.Stop(); }

                //*** dispose of GPS ***
                if (App.GPS != null) { App.GPS.Dispose(); }

                //*** dispose of the vehicle, email and network ***
                App.Vehicle.ClearFaults();
                App.Vehicle.Dispose();
                Email.Dispose();
                App.Network.Dispose();

                //*** save the current dash file ***
                if (App.VehicleDash.IsDataConverted)
                { await App.VehicleDash.Save(false, false); }

                //*** save all settings on exit ***
                App.Settings.Data.AppWasClosed = true;
                bool SettingsSaved = await App.Settings.Save(false);
                if (!SettingsSaved)
                {
                    //*** try again ***
                    SettingsSaved = await App.Settings.Save(false);
                    if (!SettingsSaved)
                    {
                        await Email.SendNotification("HomeBase EndApplication - Saving Settings Failed.", true);
                    }
                }

                //*** only reinitialize or restore if settings were saved correctly ***
                if (SettingsSaved)
                {
                    //*** ensure a little time has passed and file is released ***
                    await Helper.SleepAsync(100);

                    //*** nuke and pave so a corrupted settings file isn't left behind ***
                    await App.Settings.Initialize();
                    if (App.Settings.IsCorrupted)
                    {
                        //*** restore the settings if file is corrupted ***
                        await App.Settings.Restore();
                        await Email.SendNotification("HomeBase EndApplication - Settings File is Corrupted, Restoring Settings.", true);
                    }
                }

                //*** restore brightness setting ***
                App.RestoreBrightness();
                App.KeepScreenOn(App.WasScreenOn);

                //*** delete all app data if full app reset is enabled ***
                if (App.ResetApp)
                {
                    // Deletion runs after settings are saved, so a full reset also removes the
                    // settings file just written.
                    Helper.DeleteDirectory(App.AppPath);
                    App.ResetApp = false;
                }
            }
            catch (Exception e)
            {
                EventLog.LogMessage("HomeBase EndApplication", e, Helper.GetMethodTrace());
            }
            finally
            {
                App.HasEnded = true;
                AppIsEnding = false;
                // The 500 ms pause before KillApp gives pending writes and notifications time to
                // finish; the finally block means the app is killed even after an exception.
                await Helper.SleepAsync(500);
                await App.DeviceHelper.KillApp();
            }
        }
        #endregion
    }
}
