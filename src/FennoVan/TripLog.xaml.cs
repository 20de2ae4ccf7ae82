/*
 * Runs the trip log page, where the user starts, ends, cancels or branches a trip, browses saved
 * trips, and records fuel that the engine did not burn. ConnectData loads trip data through
 * App.Trip. DisplayData calls ShowTrip to choose which trip view to show. UpdateUI turns live
 * vehicle readings and stored start and end readings into trip totals, and RefreshUI writes those
 * totals into the labels and colors them. While a trip runs, a location timer looks up the GPS
 * address every 30 seconds on the main thread. Each button handler first commits pending edits
 * through CheckButtonEdit and EditPage, and acts only if they are valid. SelectedTripName,
 * CurrentTripName, ShowingPreviousTrip and the four button flags carry the page state between
 * these steps.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace FennoVan
{
    public partial class TripLog : BasePage
    {
        #region Members

        /// <summary>
        /// Each editing flag is set by a Focused handler and cleared once its edit is committed.
        /// While a flag is set, the refresh and location code leaves that entry's text alone, so a
        /// timer update cannot overwrite what the user is typing.
        /// </summary>
        private bool IsEditingTripName = false;
        private bool IsEditingTruckNo = false;

        /// <summary>
        /// StartLocationEntry and TripFromEntry share IsEditingStartLocation, and
        /// CurrentLocationEntry and TripToEntry share IsEditingEndLocation. GetUserLocation clears
        /// both flags, whichever entry was committed.
        /// </summary>
        private bool IsEditingStartLocation = false;
        private bool IsEditingEndLocation = false;
        /// <summary>
        /// Takes the IsFirstTime argument of UpdateUI. While it is true, ShowTripInfoLayout
        /// refreshes only the start location and leaves the trip name, VIN, truck number and notes
        /// untouched.
        /// </summary>
        private bool IsUpdatingVehicleData = false;

        /// <summary>
        /// Created on first use by StartLocationTimer and then reused. Helper.StartTimer and
        /// Helper.StopTimer take it by reference.
        /// </summary>
        private Timer LocationTimer = null;
        private const int LocationInterval = 30000; // 30 seconds

        /// <summary>
        /// Measured in ticks, because it is a difference of tick counts. One hour is 36,000,000,000
        /// ticks. ShowCurrentTripLayout turns it back into a TimeSpan to choose the display unit.
        /// </summary>
        private long TripDuration = 0;
        /// <summary>
        /// Parsed and rounded by PartialFuelFilledEntry_Edit during EditPage.
        /// UpdatePartialFuelFilled then adds it to the settings when the partial fill button is
        /// pressed.
        /// </summary>
        private double PartialFuelFilled = 0;
        /// <summary>
        /// Copies App.Trip.Data.IsSideTrip. SetNewTrip resets both to false, and StartSideTrip sets
        /// both to true afterwards.
        /// </summary>
        private bool IsSideTrip = false;
        /// <summary>
        /// Set by ShowButtons only when the chosen main button changes, or when the email button
        /// must be hidden. Only then are the button visibilities rebuilt.
        /// </summary>
        private bool IsShowButtons = false;

        /// <summary>
        /// Backing fields for the four main-button modes. The property setters below keep at most
        /// one of them true.
        /// </summary>
        private bool _IsNewButton = false;
        private bool _IsStartButton = false;
        private bool _IsCancelButton = false;
        private bool _IsEndButton = false;
        /// <summary>
        /// Position of the shown saved trip in App.Trip.TripNames. EndTrip, CancelTrip and the
        /// delete path use it to choose which trip to show next.
        /// </summary>
        private int SelectedTripIndex = 0;
        /// <summary>
        /// True while a saved trip loaded by ShowPreviousTrip is on screen. ShowLocation then
        /// returns at once, so GPS lookups do not replace that trip's stored locations.
        /// DeselectTrip clears it.
        /// </summary>
        private bool ShowingPreviousTrip = false;

        /// <summary>
        /// Resets all four modes without choosing one. Every "== false" test in ShowButtons then
        /// passes, so the next ShowButtons call rebuilds the buttons.
        /// </summary>
        private void ClearButtons()
        {
            _IsNewButton = false;
            _IsStartButton = false;
            _IsCancelButton = false;
            _IsEndButton = false;
        }

        /// <summary>
        /// Each setter clears all four flags before storing its value. For example, IsEndButton =
        /// true leaves only End set, and assigning false to any of them leaves none set.
        /// </summary>
        private bool IsNewButton { get { return _IsNewButton; } set { ClearButtons(); _IsNewButton = value; } }
        private bool IsStartButton { get { return _IsStartButton; } set { ClearButtons(); _IsStartButton = value; } }
        private bool IsCancelButton { get { return _IsCancelButton; } set { ClearButtons(); _IsCancelButton = value; } }
        private bool IsEndButton { get { return _IsEndButton; } set { ClearButtons(); _IsEndButton = value; } }

        /// <summary>
        /// Placeholders that are replaced inside localized message strings before they are shown.
        /// </summary>
        private const string LocationToken = "#Location#";
        private const string IgnoreTripLocationToken = "#IgnoreTripLocation#";

        /// <summary>
        /// Text for the trip's start. When the GPS start location is used and no city is known, it
        /// shows the coordinates from App.GPS.LatLongString, or the NotAvailable text while
        /// latitude is still 0. Otherwise it shows "City, State", or the city alone when the state
        /// is empty. That city can be empty, which CheckStartLocation tests for.
        /// </summary>
        private string TripStartLocation
        {
            get
            {
                if (App.Trip.IgnoreGPSStartLocation == false && App.Trip.Data.StartCity == "")
                {
                    if (App.Trip.Data.StartLatitude == 0) { return App.Settings.Data.NotAvailable; }

                    return App.GPS.LatLongString(App.Trip.Data.StartLatitude, App.Trip.Data.StartLongitude, 6);
                }

                if (App.Trip.Data.StartState == "") { return App.Trip.Data.StartCity; }

                return App.Trip.Data.StartCity + ", " + App.Trip.Data.StartState;
            }
        }

        /// <summary>
        /// End-side copy of TripStartLocation, built from the End fields and IgnoreGPSEndLocation
        /// in the same way.
        /// </summary>
        private string TripEndLocation
        {
            get
            {
                if (App.Trip.IgnoreGPSEndLocation == false && App.Trip.Data.EndCity == "")
                {
                    if (App.Trip.Data.EndLatitude == 0) { return App.Settings.Data.NotAvailable; }

                    return App.GPS.LatLongString(App.Trip.Data.EndLatitude, App.Trip.Data.EndLongitude, 6);
                }

                if (App.Trip.Data.EndState == "") { return App.Trip.Data.EndCity; }

                return App.Trip.Data.EndCity + ", " + App.Trip.Data.EndState;
            }
        }

        private const int RequestInterval = 1000;

        /// <summary>
        /// Per-trip figures. They start at the NotSet sentinel, and UpdateUI replaces each one only
        /// when both readings it depends on are set. InitializeTrip puts most of them back to
        /// NotSet.
        /// </summary>
        private double TripDistance = App.ID.NotSet;
        private double TripDefUsed = App.ID.NotSet;
        private double TripFuelUsed = App.ID.NotSet;
        private double TripIdleFuelUsed = App.ID.NotSet;
        private double TripTotalHours = App.ID.NotSet;
        private double TripIdleHours = App.ID.NotSet;
        private double TripFuelEconomy = App.ID.NotSet;
        private double TripDriveEconomy = App.ID.NotSet;
        private double TripDefEconomy = App.ID.NotSet;

        /// <summary>
        /// Vehicle readings. UpdateUI copies them from App.Vehicle. The cumulative counters keep
        /// their last known value when the vehicle reports NotSet. UpdateUI also copies them into
        /// the trip's Last fields outside demo mode.
        /// </summary>
        private double Odometer = App.ID.NotSet;
        private double TotalFuelUsed = App.ID.NotSet;
        private double IdleFuelUsed = App.ID.NotSet;
        private double TotalHours = App.ID.NotSet;
        private double IdleHours = App.ID.NotSet;
        private double DefUsed = App.ID.NotSet;
        private double DefEconomy = App.ID.NotSet;
        private double AvgFuelEcon = App.ID.NotSet;
        private double FuelRemaining = App.ID.NotSet;
        private double DistanceRemaining = App.ID.NotSet;
        private double DefRemaining = App.ID.NotSet;
        private double DefDistanceRemaining = App.ID.NotSet;

        /// <summary>
        /// CurrentTripName holds the name of the running trip while it is shown, and "" otherwise.
        /// SelectedTripName holds the saved trip picked from the list, and "" when none is picked.
        /// OnNavigate compares the two to decide whether to reload the running trip.
        /// </summary>
        private string CurrentTripName = "";
        private string SelectedTripName = "";

        #endregion
        #region Page Constructor

        public TripLog()
        {
            // Set before InitializeComponent builds the page's controls.
            Controls.PrefixWidthPercent = 34;

            InitializeComponent();
        }

        #endregion
        #region Page Startup

        /// <summary>
        /// Puts the vehicle readings back to NotSet, so the page does not show values from an
        /// earlier visit before new vehicle data arrives. It returns false, and does nothing, when
        /// the base start fails.
        /// </summary>
        public override async Task<bool> OnStart()
        {
            if (await base.OnStart() == false) { return false; }

            Odometer = App.ID.NotSet;
            TotalHours = App.ID.NotSet;
            IdleHours = App.ID.NotSet;
            TotalFuelUsed = App.ID.NotSet;
            IdleFuelUsed = App.ID.NotSet;
            DefUsed = App.ID.NotSet;
            AvgFuelEcon = App.ID.NotSet;
            DefEconomy = App.ID.NotSet;

            return true;
        }

        public override async Task OnStartup(bool IgnoreAlerts = false)
        {
            await base.OnStartup(false);

            // The location notice keeps coming back until the user acknowledges it, because the
            // setting is stored only when ShowConfirmAlertGotIt returns true.
            if (App.Settings.Data.TripShowLocationNotice == false)
            {
                if (await Alert.ShowConfirmAlertGotIt(Language.Base.Trip_Locations, Language.Base.Trip_ShowLocationNotice, 0, 0))
                {
                    App.Settings.Data.TripShowLocationNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }

            App.GPS.UpdateGUI = true;
        }

        #endregion
        #region Page Control

        public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
        {
            // The location timer is stopped in OnNavigate, so it is started again here if a trip
            // is running when the page comes back.
            if (await base.OnAppearingAsync() == false) { return false; }

            if (App.Trip.IsStarted)
            {
                StartLocationTimer();
            }

            return true;
        }

        /// <summary>
        /// Commits pending edits first. An invalid edit, such as a trip name that is not a valid
        /// file name, blocks navigation. After that it stops the location timer and vehicle
        /// polling. If a saved trip other than the running one was on screen, it reloads the
        /// running trip into App.Trip before leaving.
        /// </summary>
        public override async Task<bool> OnNavigate()
        {
            if (await EditPage() == false) { return false; }

            await base.OnNavigate();
            StopLocationTimer();
            await App.Vehicle.StopVehicleInfo();

            if (SelectedTripName != "" && CurrentTripName != "" && CurrentTripName != SelectedTripName)
            {
                await App.Trip.GetTrip(CurrentTripName, false);
            }

            return true;
        }

        public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
        {
            // Always passes this page and its own scroll view to the base, whatever arguments were
            // given.
            await base.ShowPage(this, this.PageScrollView);

            PageTitle.SetProperties(Title);

            TripNameEntry.SetProperties("", Language.Base.Trip_Name);

            AutoEmailCheckBox.SetProperties(Language.Base.Trip_AutoEmail);
            DeleteTripCheckBox.SetProperties(Language.Base.Trip_DeleteTrip);
            IgnoreOdometerCheckBox.SetProperties(Language.Base.Trip_IgnoreOdometer);
            IgnoreLocationCheckBox.SetProperties(Language.Base.Trip_IgnoreLocation);
            VINText.SetProperties(Language.Base.Trip_VIN);
            TruckNoEntry.SetProperties("", Language.Base.Trip_TruckNo);
            StartNotesEditor.SetProperties(Language.Base.Trip_TripNotes);
            StartLocationEntry.SetProperties("", Language.Base.Trip_Location);

            TripVINText.SetProperties(Language.Base.Trip_VIN);
            TripTruckNoText.SetProperties(Language.Base.Trip_TruckNo);
            TripNotesEditor.SetProperties(Language.Base.Trip_Notes);
            TripStartDateText.SetProperties(Language.Base.Trip_StartDate);
            TripStartOdometerText.SetProperties(Language.Base.Trip_Odometer);
            TripFromEntry.SetProperties("", Language.Base.Trip_Location);
            TripEndDateText.SetProperties(Language.Base.Trip_EndDate);
            TripEndOdometerText.SetProperties(Language.Base.Trip_Odometer);
            TripToEntry.SetProperties("", Language.Base.Trip_Location);
            TripDistanceText.SetProperties(Language.Base.Trip_Distance);
            TripDurationText.SetProperties(Language.Base.Trip_EndDate);
            CurrentLocationEntry.SetProperties("", Language.Base.Trip_Location);
            TripTotalHoursText.SetProperties(Language.Base.Trip_TotalHours);
            TripIdleHoursText.SetProperties(Language.Base.Trip_IdleHours);
            TripFuelUsedText.SetProperties(Language.Base.Trip_FuelUsed);
            TripIdleFuelUsedText.SetProperties(Language.Base.Trip_IdleFuelUsed);
            TripDefUsedText.SetProperties(Language.Base.Trip_DefUsed);
            TripFuelEconomyText.SetProperties(Language.Base.Trip_TripEconomy);
            TripDriveEconomyText.SetProperties(Language.Base.Trip_DriveEconomy);
            AvgFuelEconomyText.SetProperties(Language.Base.Trip_FuelEconomy);
            TripDefEconomyText.SetProperties(Language.Base.Trip_DefEconomy);

            LifeToDateTitle.SetProperties(Language.Base.Trip_LifeToDate);
            OdometerText.SetProperties(Language.Base.Trip_Odometer);
            FuelUsedText.SetProperties(Language.Base.Trip_FuelUsed);
            IdleFuelUsedText.SetProperties(Language.Base.Trip_IdleFuelUsed);
            TotalHoursText.SetProperties(Language.Base.Trip_TotalHours);
            IdleHoursText.SetProperties(Language.Base.Trip_IdleHours);
            DefUsedText.SetProperties(Language.Base.Trip_DefUsed);

            FuelLevelsTitle.SetProperties(Language.Base.Trip_FuelRemaining);
            FuelRemainingText.SetProperties(Language.Base.Trip_FuelRemaining);
            DistanceRemainingText.SetProperties(Language.Base.Trip_DistanceRemaining);
            DefLevelsTitle.SetProperties(Language.Base.Trip_DefRemaining);
            DefRemainingText.SetProperties(Language.Base.Trip_DefRemaining);
            DefDistRemainingText.SetProperties(Language.Base.Trip_DistanceRemaining);

            NonEngineFuelUsedTitle.SetProperties(Language.Base.Trip_NonEngineFuelUsed);
            NonEngineFuelUsedEntry.SetProperties("", Language.Base.Trip_Enter);

            // Read-only field that shows the trip's running total. New amounts are typed into
            // NonEngineFuelUsedEntry and added by NonEngineFuelUsedEntry_Edit.
            NonEngineFuelUsedTotalEntry.SetProperties("", null, Language.Base.Trip_Total);
            NonEngineFuelUsedTotalEntry.IsEnabled = false;

            PartialFuelFilledEntry.SetProperties("", Language.Base.Trip_Add);
            PartialFuelFilledButton.SetProperties(Language.Base.Trip_PartialFuelFilledButton);

            PreviousTripsTitle.SetProperties(Language.Base.Trip_PreviousTrips);

            LineSeparator01.SetColors(); LineSeparator02.SetColors(); LineSeparator03.SetColors(); LineSeparator04.SetColors();
            LineSeparator05.SetColors(); LineSeparator06.SetColors(); LineSeparator07.SetColors(); LineSeparator08.SetColors();
            LineSeparator09.SetColors(); LineSeparator10.SetColors(); LineSeparator11.SetColors(); LineSeparator12.SetColors();
            LineSeparator13.SetColors(); LineSeparator14.SetColors(); LineSeparator15.SetColors(); LineSeparator16.SetColors();

            StartButton.SetProperties(Language.Base.Trip_StartButton);
            EmailButton.SetProperties(Language.Base.Trip_EmailButton);
            DeleteButton.SetProperties(Language.Base.Trip_DeleteButton);
            SideTripButton.SetProperties(Language.Base.Trip_SideTripButton);
            FillUpButton.SetProperties(Language.Base.Trip_FillUpButton);

            // Clears the button modes, so the first ShowButtons call after the page is shown
            // rebuilds every button.
            ClearButtons();

            if (App.FennoVanApp != FennoVanApps.Logbook) { TruckNoEntry.IsVisible = false; }

            // The VIN row stays visible while vehicle data is in use. When vehicle data is
            // ignored, it shows only if the vehicle reports a VIN that is neither empty nor "NA".
            VINText.IsVisible = App.Settings.Data.IgnoreVehicleData == false || (App.Vehicle.VIN != "" && App.Vehicle.VIN != "NA");
            TripVINText.IsVisible = VINText.IsVisible;
        }

        public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            // Passes true for ForceShowVehicleVIN and false for ForceMonitoring, whatever the
            // caller gave. It then loads trip data before returning the result of DataConnected.
            if (await base.ConnectData(false, true, IsReconnectingData, IsMoreDataToConnect) == false) { return false; }

            await App.Trip.GetData();

            return await DataConnected();
        }

        #endregion
        #region Timer

        /// <summary>
        /// Creates the timer only once. Each later call restarts it through Helper.StartTimer with
        /// LocationInterval, so the many callers (appearing, the location checks, the
        /// ignore-location toggle) never add a second timer.
        /// </summary>
        private void StartLocationTimer()
        {
            if (LocationTimer == null)
            {
                LocationTimer = new Timer(LocationTimerUpdate);
            }
            Helper.StartTimer(ref LocationTimer, 0, LocationInterval, false);
        }

        private void StopLocationTimer()
        {
            Helper.StopTimer(ref LocationTimer, false);
        }

        /// <summary>
        /// System.Threading.Timer calls back on a thread-pool thread, so the work is posted to the
        /// main thread, which owns the controls. BeginInvokeOnMainThread does not wait for that
        /// work to finish.
        /// </summary>
        private void LocationTimerUpdate(object nullobj) { MainThread.BeginInvokeOnMainThread(async () => { await LocationTimerUI(); }); }

        private async Task LocationTimerUI()
        {
            // Skips the tick until the GPS has a valid fix. A valid tick refreshes the location
            // text and labels but passes false, so the buttons are not rebuilt every 30 seconds.
            if (App.GPS.IsValidLocation() == false) { return; }

            await ShowLocation();
            RefreshUI(false);
        }

        #endregion
        #region Data Processing

        public override async Task ShowDemo()
        {
            await base.ShowDemo();

            // Fills App.Trip with demo values and recalculates all figures from them.
            App.Trip.InitializeDemoData();
            await UpdateUI(false);
        }

        public override async Task DisplayData()
        {
            await base.DisplayData();

            // Every data display starts from the first entry of the trip list. ShowTrip then
            // decides what is actually shown.
            SelectedTripIndex = 0;

            await ShowTrip();

            // The fuel levels section is always shown. The non-engine fuel and partial fill
            // sections appear only when fuel level calculation is turned on in settings.
            ShowFuelLevelsLayout();
            if (App.Settings.Data.CalculateFuelLevel)
            {
                ShowNonEngineFuelUsedLayout();
                PartialFuelFilledLayout.IsVisible = true;
            }

            ShowPreviousTrips();

            RefreshUI(true);

            // Runs only for a trip in progress, after the page has been drawn.
            if (App.Trip.IsStarted)
            {
                await App.Trip.CheckConnected();
            }
        }

        public override async Task UpdateUI(bool IsFirstTime = false)
        {
            // When this is the first update, ShowTripInfoLayout leaves user-facing fields such as
            // the trip name alone while vehicle data is being loaded.
            IsUpdatingVehicleData = IsFirstTime;

            if (!App.Settings.Data.IgnoreVehicleData) { await App.Vehicle.GetVehicleInfo(false); }

            // An "NA" VIN or truck number in the trip is a placeholder, and is replaced once the
            // vehicle supplies a real value.
            if (App.Trip.Data.VIN == "NA") { App.Trip.Data.VIN = App.Vehicle.VIN; }

            if (App.Trip.Data.TruckNo == "NA" && App.Vehicle.Engine.UnitNo != "NA")
            {
                App.Trip.Data.TruckNo = App.Vehicle.Engine.UnitNo;
            }

            // With the odometer ignored, Odometer stays NotSet, and trip distance comes from
            // App.Trip.CalcDistance instead.
            if (App.Settings.Data.TripIgnoreOdometer)
            {
                Odometer = App.ID.NotSet;
            }
            else
            {
                Odometer = App.Vehicle.OdometerDistance;
            }

            // These four values are copied even when NotSet. The cumulative counters below change
            // only when the vehicle reports a value, so their last good reading persists.
            AvgFuelEcon = App.Vehicle.AvgFuelEcon;
            DefEconomy = App.Vehicle.DefEconomy;
            FuelRemaining = App.Vehicle.FuelRemaining;
            DefRemaining = App.Vehicle.DefRemaining;

            if (App.Vehicle.TotalFuelUsed != App.ID.NotSet) { TotalFuelUsed = App.Vehicle.TotalFuelUsed; }
            if (App.Vehicle.TotalHours != App.ID.NotSet) { TotalHours = App.Vehicle.TotalHours; }
            if (App.Vehicle.IdleHours != App.ID.NotSet) { IdleHours = App.Vehicle.IdleHours; }
            if (App.Vehicle.IdleFuelUsed != App.ID.NotSet) { IdleFuelUsed = App.Vehicle.IdleFuelUsed; }
            if (App.Vehicle.DefUsed != App.ID.NotSet) { DefUsed = App.Vehicle.DefUsed; }

            // For a running trip, each total is the current reading minus the reading stored at
            // the start. For example, Odometer 125,430.5 and StartOdometer 125,200.0 give
            // TripDistance 230.5. A total is skipped, keeping its previous value, when either
            // reading is NotSet.
            if (App.Trip.IsStarted)
            {
                // SetStartData runs first, so a start reading above the current reading is lowered
                // before any subtraction.
                await SetStartData();

                // Elapsed time since the start in ticks, using the app's home time zone, because
                // StartDate is stored as ticks.
                TripDuration = Helper.GetHomeTime().Ticks - App.Trip.Data.StartDate;

                if (App.Settings.Data.TripIgnoreOdometer)
                {
                    TripDistance = App.Trip.CalcDistance;
                }
                else
                {
                    if (Odometer != App.ID.NotSet && App.Trip.Data.StartOdometer != App.ID.NotSet)
                    {
                        TripDistance = Odometer - App.Trip.Data.StartOdometer;
                    }
                }

                // A demo trip ignores the odometer and takes its distance from
                // App.Trip.GetDemoDistance.
                if (App.Trip.Data.IsDemoTrip) { TripDistance = App.Trip.GetDemoDistance(); }

                if (TotalFuelUsed != App.ID.NotSet && App.Trip.Data.StartFuelUsed != App.ID.NotSet) { TripFuelUsed = TotalFuelUsed - App.Trip.Data.StartFuelUsed; }
                if (IdleFuelUsed != App.ID.NotSet && App.Trip.Data.StartIdleFuelUsed != App.ID.NotSet) { TripIdleFuelUsed = IdleFuelUsed - App.Trip.Data.StartIdleFuelUsed; }
                if (TotalHours != App.ID.NotSet && App.Trip.Data.StartTotalHours != App.ID.NotSet) { TripTotalHours = TotalHours - App.Trip.Data.StartTotalHours; }
                if (IdleHours != App.ID.NotSet && App.Trip.Data.StartIdleHours != App.ID.NotSet) { TripIdleHours = IdleHours - App.Trip.Data.StartIdleHours; }

                if (App.IgnoreDEF == false && DefUsed != App.ID.NotSet && App.Trip.Data.StartDefUsed != App.ID.NotSet)
                {
                    TripDefUsed = DefUsed - App.Trip.Data.StartDefUsed;
                }

                DistanceRemaining = App.Trip.FuelDistRemaining();
                DefDistanceRemaining = App.Trip.DefDistRemaining();
                TripFuelEconomy = App.Trip.FuelEconomy(true);
                TripDriveEconomy = App.Trip.DriveEconomy();
                TripDefEconomy = App.Trip.DefEconomy();

                // Until trip economy is positive, the vehicle's own average fuel economy and DEF
                // economy are shown in its place.
                if (TripFuelEconomy <= 0) { TripFuelEconomy = AvgFuelEcon; }
                if (TripDefEconomy <= 0) { TripDefEconomy = DefEconomy; }
            }
            else if (SelectedTripName != "")
            {
                await SetStartData();

                TripDuration = App.Trip.Data.EndDate - App.Trip.Data.StartDate;

                if (App.Settings.Data.TripIgnoreOdometer)
                {
                    TripDistance = App.Trip.CalcDistance;
                }
                else
                {
                    if (App.Trip.Data.EndOdometer != App.ID.NotSet && App.Trip.Data.StartOdometer != App.ID.NotSet)
                    {
                        TripDistance = App.Trip.Data.EndOdometer - App.Trip.Data.StartOdometer;
                    }
                }

                if (App.Trip.Data.IsDemoTrip) { TripDistance = App.Trip.GetDemoDistance(App.Trip.Data.EndLatitude, App.Trip.Data.EndLongitude); }

                if (App.Trip.Data.EndFuelUsed != App.ID.NotSet && App.Trip.Data.StartFuelUsed != App.ID.NotSet) { TripFuelUsed = App.Trip.Data.EndFuelUsed - App.Trip.Data.StartFuelUsed; }
                if (App.Trip.Data.EndIdleFuelUsed != App.ID.NotSet && App.Trip.Data.StartIdleFuelUsed != App.ID.NotSet) { TripIdleFuelUsed = App.Trip.Data.EndIdleFuelUsed - App.Trip.Data.StartIdleFuelUsed; }
                if (App.Trip.Data.EndTotalHours != App.ID.NotSet && App.Trip.Data.StartTotalHours != App.ID.NotSet) { TripTotalHours = App.Trip.Data.EndTotalHours - App.Trip.Data.StartTotalHours; }
                if (App.Trip.Data.EndIdleHours != App.ID.NotSet && App.Trip.Data.StartIdleHours != App.ID.NotSet) { TripIdleHours = App.Trip.Data.EndIdleHours - App.Trip.Data.StartIdleHours; }

                if ((App.IgnoreDEF == false && App.Trip.Data.EndDefUsed != App.ID.NotSet && App.Trip.Data.StartDefUsed != App.ID.NotSet))
                {
                    TripDefUsed = App.Trip.Data.EndDefUsed - App.Trip.Data.StartDefUsed;
                }

                // For a saved trip, the remaining distances are worked out from the vehicle's tank
                // capacity, remaining amount and average economy, not from the trip.
                DistanceRemaining = App.Vehicle.GetDistDefRemaining(App.Vehicle.FuelCapacity, FuelRemaining, AvgFuelEcon);
                DefDistanceRemaining = App.Vehicle.GetDistDefRemaining(App.Vehicle.DefCapacity, DefRemaining, DefEconomy);

                TripFuelEconomy = App.Trip.FuelEconomy(false);
                TripDriveEconomy = App.Trip.DriveEconomy();
                TripDefEconomy = App.Trip.DefEconomy();

                // Falls back to the economy stored when the trip ended. DEF economy has no such
                // fallback here.
                if (TripFuelEconomy <= 0) { TripFuelEconomy = App.Trip.Data.EndFuelEconomy; }
            }

            // Outside demo mode, every reading that is set is stored in the trip's Last fields.
            if (!App.IsDemoMode)
            {
                if (Odometer != App.ID.NotSet) { App.Trip.Data.LastOdometer = Odometer; }
                if (TotalHours != App.ID.NotSet) { App.Trip.Data.LastTotalHours = TotalHours; }
                if (IdleHours != App.ID.NotSet) { App.Trip.Data.LastIdleHours = IdleHours; }
                if (TotalFuelUsed != App.ID.NotSet) { App.Trip.Data.LastFuelUsed = TotalFuelUsed; }
                if (IdleFuelUsed != App.ID.NotSet) { App.Trip.Data.LastIdleFuelUsed = IdleFuelUsed; }
                if (DefUsed != App.ID.NotSet) { App.Trip.Data.LastDefUsed = DefUsed; }
                if (AvgFuelEcon != App.ID.NotSet) { App.Trip.Data.LastAvgFuelEcon = AvgFuelEcon; }
                if (DefEconomy != App.ID.NotSet) { App.Trip.Data.LastDefEconomy = DefEconomy; }
            }

            RefreshUI(true);
        }

        /// <summary>
        /// Calls App.Trip.SetStartData, then makes sure no start reading is above the matching live
        /// reading. Any such start value is lowered to the current reading. For example, a stored
        /// start of 500.0 hours with a current 480.0 becomes 480.0, so TripTotalHours shows 0 and
        /// not -20. The trip is saved only when at least one value changed. Demo mode stops after
        /// the first call.
        /// </summary>
        private async Task SetStartData()
        {
            bool UpdateTripData = false;
            App.Trip.SetStartData();

            if (App.IsDemoMode) { return; };

            if (Odometer != App.ID.NotSet && App.Trip.Data.StartOdometer != App.ID.NotSet && Odometer < App.Trip.Data.StartOdometer)
            {
                UpdateTripData = true;
                App.Trip.Data.StartOdometer = Odometer;
            }

            if (TotalFuelUsed != App.ID.NotSet && App.Trip.Data.StartFuelUsed != App.ID.NotSet && TotalFuelUsed < App.Trip.Data.StartFuelUsed)
            {
                UpdateTripData = true;
                App.Trip.Data.StartFuelUsed = TotalFuelUsed;
            }

            if (IdleFuelUsed != App.ID.NotSet && App.Trip.Data.StartIdleFuelUsed != App.ID.NotSet && IdleFuelUsed < App.Trip.Data.StartIdleFuelUsed)
            {
                UpdateTripData = true;
                App.Trip.Data.StartIdleFuelUsed = IdleFuelUsed;
            }

            if (TotalHours != App.ID.NotSet && App.Trip.Data.StartTotalHours != App.ID.NotSet && TotalHours < App.Trip.Data.StartTotalHours)
            {
                UpdateTripData = true;
                App.Trip.Data.StartTotalHours = TotalHours;
            }

            if (IdleHours != App.ID.NotSet && App.Trip.Data.StartIdleHours != App.ID.NotSet && IdleHours < App.Trip.Data.StartIdleHours)
            {
                UpdateTripData = true;
                App.Trip.Data.StartIdleHours = IdleHours;
            }

            if (App.IgnoreDEF == false && DefUsed != App.ID.NotSet && App.Trip.Data.StartDefUsed != App.ID.NotSet && DefUsed < App.Trip.Data.StartDefUsed)
            {
                UpdateTripData = true;
                App.Trip.Data.StartDefUsed = DefUsed;
            }

            if (UpdateTripData)
            {
                await App.Trip.SaveTrip();
            }
        }

        /// <summary>
        /// Declared async void, so callers continue without waiting for it. It refreshes only the
        /// sections already visible, and those methods only fill in text. The location refresh is
        /// awaited before the color calls, so the location entries are colored after they are
        /// updated.
        /// </summary>
        private async void RefreshUI(bool IsUpdateButtons = false)
        {
            if (TripInfoLayout.IsVisible) ShowTripInfoLayout();
            if (CurrentTripLayout.IsVisible) ShowCurrentTripLayout();
            if (LifeToDateLayout.IsVisible) ShowLifeToDateLayout();
            if (FuelLevelsLayout.IsVisible) ShowFuelLevelsLayout();
            if (NonEngineFuelUsedLayout.IsVisible) ShowNonEngineFuelUsedLayout();

            await ShowLocation();

            Controls.SetTextColorNA(StartLocationEntry);
            Controls.SetTextColorNA(CurrentLocationEntry);
            Controls.SetTextColorNA(TripFromEntry);
            Controls.SetTextColorNA(TripToEntry);
            Controls.SetTextColorNA(VINText);
            Controls.SetTextColorNA(TripVINText);

            // Controls.SetTextColor picks each label's color from the value it shows, whether that
            // is a stored trip value or a computed total.
            Controls.SetTextColor(App.Trip.Data.StartDate, TripStartDateText);
            Controls.SetTextColor(App.Trip.Data.EndDate, TripEndDateText);
            Controls.SetTextColor(App.Trip.Data.StartOdometer, TripStartOdometerText);
            Controls.SetTextColor(App.Trip.Data.EndOdometer, TripEndOdometerText);
            Controls.SetTextColor(TripDuration, TripDurationText);

            Controls.SetTextColor(TripDistance, TripDistanceText);
            Controls.SetTextColor(TripTotalHours, TripTotalHoursText);
            Controls.SetTextColor(TripIdleHours, TripIdleHoursText);

            Controls.SetTextColor(TripFuelUsed, TripFuelUsedText);
            Controls.SetTextColor(TripIdleFuelUsed, TripIdleFuelUsedText);
            Controls.SetTextColor(TripDefUsed, TripDefUsedText);

            Controls.SetTextColor(TripFuelEconomy, TripFuelEconomyText);
            Controls.SetTextColor(TripDriveEconomy, TripDriveEconomyText);
            Controls.SetTextColor(AvgFuelEcon, AvgFuelEconomyText);
            Controls.SetTextColor(TripDefEconomy, TripDefEconomyText);

            Controls.SetTextColor(Odometer, OdometerText);
            Controls.SetTextColor(TotalFuelUsed, FuelUsedText);
            Controls.SetTextColor(IdleFuelUsed, IdleFuelUsedText);
            Controls.SetTextColor(DefUsed, DefUsedText);
            Controls.SetTextColor(TotalHours, TotalHoursText);
            Controls.SetTextColor(IdleHours, IdleHoursText);

            Controls.SetTextColor(FuelRemaining, FuelRemainingText);
            Controls.SetTextColor(DistanceRemaining, DistanceRemainingText);
            Controls.SetTextColor(DefRemaining, DefRemainingText);
            Controls.SetTextColor(DefDistanceRemaining, DefDistRemainingText);

            // The buttons are rebuilt only on request. The timer refresh passes false.
            if (IsUpdateButtons) { await ShowButtons(); }
        }

        /// <summary>
        /// Fills the new-trip form. The start location is refreshed unless the user is typing in
        /// it. During a first vehicle update it stops there.
        /// </summary>
        private void ShowTripInfoLayout()
        {
            TripInfoLayout.IsVisible = true;

            if (IsEditingStartLocation == false) { StartLocationEntry.Text = TripStartLocation; }

            if (IsUpdatingVehicleData == true) { return; }

            if (IsEditingTripName == false) { TripNameEntry.Text = App.Trip.TripName; }

            VINText.Text = Helper.FormatStringNA(App.Trip.Data.VIN);

            // Fills the truck number only into an empty entry, so a value the user has already
            // typed is never replaced.
            if (IsEditingTruckNo == false && TruckNoEntry.Text == "" && App.Trip.Data.TruckNo != "") { TruckNoEntry.Text = App.Trip.Data.TruckNo; }

            StartNotesEditor.Text = App.Trip.Data.Notes;
        }

        private void ShowCurrentTripLayout()
        {
            // DEF row visibility is set only the first time the section becomes visible.
            if (CurrentTripLayout.IsVisible == false)
            {
                CurrentTripLayout.IsVisible = true;
                TripDefUsedText.IsVisible = !App.IgnoreDEF;
                TripDefEconomyText.IsVisible = !App.IgnoreDEF;
            }

            TripVINText.Text = Helper.FormatStringNA(App.Trip.Data.VIN);

            string DurationUM = Helper.GetUM(UnitOfMeasures.Time, false);
            // Switches to the day-and-time unit once the duration reaches a full day. For example,
            // 30 hours gives TimeSpan.Days 1.
            if (new TimeSpan(TripDuration).Days > 0) { DurationUM = Helper.GetUM(UnitOfMeasures.DayTime, false); }

            TripStartDateText.Text = Helper.FormatDate(App.Trip.Data.StartDate, true);
            TripEndDateText.Text = Helper.FormatDate(App.Trip.Data.EndDate, true);
            TripDurationText.Text = Helper.FormatDuration(TripDuration, true) + DurationUM;
            TripDistanceText.Text = Helper.FormatNumber(TripDistance, 1, true) + Helper.GetUM(UnitOfMeasures.Distance, false);

            // Writes both start entries, TripFromEntry and StartLocationEntry, together, because
            // they share one editing flag. The end entries below work the same way.
            if (IsEditingStartLocation == false)
            {
                TripFromEntry.Text = TripStartLocation;
                StartLocationEntry.Text = TripStartLocation;
            }

            if (IsEditingEndLocation == false)
            {
                TripToEntry.Text = TripEndLocation;
                CurrentLocationEntry.Text = TripEndLocation;
            }

            TripStartOdometerText.Text = Helper.FormatNumber(App.Trip.Data.StartOdometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance, false);
            TripEndOdometerText.Text = Helper.FormatNumber(App.Trip.Data.EndOdometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance, false);

            TripTotalHoursText.Text = Helper.FormatNumber(TripTotalHours, 1, true);
            TripIdleHoursText.Text = Helper.FormatNumber(TripIdleHours, 1, true);

            // Fuel used is shown as weight for gaseous fuel and as volume otherwise. Idle fuel and
            // DEF are always shown as volume.
            if (App.Settings.Data.UsesGaseousFuel)
            {
                TripFuelUsedText.Text = Helper.FormatNumber(TripFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Weight, false);
            }
            else
            {
                TripFuelUsedText.Text = Helper.FormatNumber(TripFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
            }

            TripIdleFuelUsedText.Text = Helper.FormatNumber(TripIdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);

            AvgFuelEconomyText.Text = Helper.FormatNumber(AvgFuelEcon, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon, false);

            // Economy figures appear only once App.Trip.IsFuelEconomyReady accepts the distance so
            // far. Until then, each shows "calculating" while the key is on, or "waiting" while it
            // is off.
            if (App.Trip.IsFuelEconomyReady(TripDistance))
            {
                TripFuelEconomyText.Text = Helper.FormatNumber(TripFuelEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon, false);
                TripDriveEconomyText.Text = Helper.FormatNumber(TripDriveEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon, false);
                TripDefEconomyText.Text = Helper.FormatNumber(TripDefEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon, false);
            }
            else
            {
                string DemoMsg;
                if (App.Vehicle.IsKeyOn)
                {
                    DemoMsg = Language.Base.Trip_Calculating;
                }
                else
                {
                    DemoMsg = Language.Base.Trip_Waiting;
                }
                TripFuelEconomyText.Text = DemoMsg;
                TripDriveEconomyText.Text = DemoMsg;
                TripDefEconomyText.Text = DemoMsg;
            }

            if (!App.IgnoreDEF)
            {
                TripDefUsedText.Text = Helper.FormatNumber(TripDefUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
            }

            // The truck number row is hidden, and the method ends, when the trip has no truck
            // number.
            if (App.Trip.Data.TruckNo == "")
            {
                TripTruckNoText.IsVisible = false;
                return;
            }

            TripTruckNoText.IsVisible = true;
            TripTruckNoText.Text = App.Trip.Data.TruckNo;
        }

        private void ShowLifeToDateLayout()
        {
            LifeToDateLayout.IsVisible = true;

            OdometerText.Text = Helper.FormatNumber(Odometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance, false);

            TotalHoursText.Text = Helper.FormatNumber(TotalHours, 1, true);
            IdleHoursText.Text = Helper.FormatNumber(IdleHours, 1, true);
            // Uses the same unit rule as the per-trip fuel figure: weight for gaseous fuel, volume
            // otherwise.
            if (App.Settings.Data.UsesGaseousFuel)
            {
                FuelUsedText.Text = Helper.FormatNumber(TotalFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Weight, false);
            }
            else
            {
                FuelUsedText.Text = Helper.FormatNumber(TotalFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
            }

            IdleFuelUsedText.Text = Helper.FormatNumber(IdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
            DefUsedText.Text = Helper.FormatNumber(DefUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
        }

        private void ShowFuelLevelsLayout()
        {
            // DEF rows are shown or hidden only when the section first appears.
            if (FuelLevelsLayout.IsVisible == false)
            {
                FuelLevelsLayout.IsVisible = true;
                DefUsedText.IsVisible = !App.IgnoreDEF;
                DefRemainingLayout.IsVisible = !App.IgnoreDEF;
            }

            FuelRemainingText.Text = Helper.FormatNumber(FuelRemaining, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
            DistanceRemainingText.Text = Helper.FormatNumber(DistanceRemaining) + Helper.GetUM(UnitOfMeasures.Distance, false);

            if (!App.IgnoreDEF)
            {
                DefRemainingText.Text = Helper.FormatNumber(DefRemaining, 1, true) + Helper.GetUM(UnitOfMeasures.Volume, false);
                DefDistRemainingText.Text = Helper.FormatNumber(DefDistanceRemaining) + Helper.GetUM(UnitOfMeasures.Distance, false);
            }

            // While economy is not ready, both distance-remaining labels show "calculating" or
            // "waiting".
            if (App.Trip.IsFuelEconomyReady(TripDistance) == false)
            {
                string DemoMsg;
                if (App.Vehicle.IsKeyOn)
                {
                    DemoMsg = Language.Base.Trip_Calculating;
                }
                else
                {
                    DemoMsg = Language.Base.Trip_Waiting;
                }
                DistanceRemainingText.Text = DemoMsg;
                DefDistRemainingText.Text = DemoMsg;
            }

            // Without fuel level calculation, the fuel distance number is written back over that
            // message. Only the DEF distance keeps the wait text in that case.
            if (App.Settings.Data.CalculateFuelLevel == false)
            {
                DistanceRemainingText.Text = Helper.FormatNumber(DistanceRemaining) + Helper.GetUM(UnitOfMeasures.Distance, false);
            }
        }

        private void ShowNonEngineFuelUsedLayout()
        {
            NonEngineFuelUsedLayout.IsVisible = true;

            // Shows the trip's accumulated non-engine fuel total.
            NonEngineFuelUsedTotalEntry.Text = App.Trip.Data.NonEngineFuelUsed.ToString();
        }

        /// <summary>
        /// Chooses the trip view. IsShowingCurrentTrip is a one-shot request: it is cleared before
        /// ShowPreviousTrip runs, because ShowPreviousTrip calls ShowTrip again and would otherwise
        /// repeat endlessly. The chain then shows, in order, a running trip, the new-trip form if
        /// the page has not loaded yet, the selected saved trip, or the first saved trip. It falls
        /// back to the new-trip form when no trips exist.
        /// </summary>
        private async Task ShowTrip()
        {
            if (App.Trip.IsShowingCurrentTrip)
            {
                App.Trip.IsShowingCurrentTrip = false;
                await ShowPreviousTrip(App.Trip.TripNames[0]);
            }

            if (App.Trip.IsStarted)
            {
                await ShowCurrentTrip();
                await UpdateUI();
            }
            else if (IsPageLoaded == false)
            {
                await SetNewTrip();
                RefreshUI(true);
            }
            else if (SelectedTripName != "")
            {
                ShowExistingTrip();
                await UpdateUI();
            }
            else if (await ShowLastTrip(0) == false)
            {
                await SetNewTrip();
                RefreshUI(true);
            }

            // Scrolls on the main thread. ScrollToTop also re-enables the buttons.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ScrollToTop();
            });
        }

        /// <summary>
        /// Prepares the new-trip form. A name set in advance, such as a side trip name, is placed
        /// in the entry and then normalized by TripNameEntry_Edit. An invalid name stops here,
        /// before any defaults are filled in.
        /// </summary>
        private async Task ShowNewTrip()
        {
            ShowNewTripPage();
            SetTripName();
            CurrentTripName = "";

            if (App.Trip.TripName != "")
            {
                TripNameEntry.Text = App.Trip.TripName;
            }

            if (await TripNameEntry_Edit(false) == false) { return; }

            App.Trip.Data.VIN = App.Vehicle.VIN;

            // Truck number comes from the trip itself, then the settings default, and last the
            // engine unit number, with "NA" turned into an empty value.
            if (App.Trip.Data.TruckNo == "")
            {
                if (App.Settings.Data.TruckNo == "")
                {
                    App.Trip.Data.TruckNo = App.Vehicle.Engine.UnitNo;
                    if (App.Trip.Data.TruckNo == "NA") { App.Trip.Data.TruckNo = ""; }
                }
                else
                {
                    App.Trip.Data.TruckNo = App.Settings.Data.TruckNo;
                }
            }

            await ShowLocation();

            // A new trip starts from the running non-engine fuel total kept in settings.
            App.Trip.Data.NonEngineFuelUsed = App.Settings.Data.NonEngineFuelUsed;

            AutoEmailCheckBox.IsChecked = App.Settings.Data.TripAutoEmail;
            DeleteTripCheckBox.IsChecked = App.Settings.Data.TripDeleteTrip;
            IgnoreOdometerCheckBox.IsChecked = App.Settings.Data.TripIgnoreOdometer;

            // With GPS turned off, location is always ignored, and the checkbox is disabled so it
            // cannot be turned back on here.
            if (App.Settings.Data.UseGPS == false) { App.Settings.Data.TripIgnoreLocation = true; }

            IgnoreLocationCheckBox.IsChecked = App.Settings.Data.TripIgnoreLocation;
            IgnoreLocationCheckBox.IsEnabled = App.Settings.Data.UseGPS;

            RefreshUI(false);
        }

        private async Task ShowCurrentTrip()
        {
            IsSideTrip = App.Trip.Data.IsSideTrip;
            // True only for a demo trip that is running.
            App.Trip.Demo_IsStarted = App.Trip.IsStarted && App.Trip.Data.IsDemoTrip;

            SetTripName();

            // Records the running trip's name, so OnNavigate and ShowButtons can tell it apart
            // from a selected saved trip.
            CurrentTripName = App.Trip.Data.Name;
            TripNameEntry.Text = CurrentTripName;

            await ShowLocation();

            TripNotesEditor.Text = App.Trip.Data.Notes;
            NonEngineFuelUsedTotalEntry.Text = App.Trip.Data.NonEngineFuelUsed.ToString();

            // A running trip hides the new-trip form, life-to-date values and end-trip section,
            // and shows the current location row.
            TripInfoLayout.IsVisible = false;
            LifeToDateLayout.IsVisible = false;
            FuelLevelsTitle.IsVisible = false;
            DefLevelsTitle.IsVisible = false;
            EndTripLayout.IsVisible = false;

            ShowCurrentTripLayout();

            CurrentLocationLayout.IsVisible = true;
        }

        /// <summary>
        /// Shows a saved trip. CurrentTripName is cleared, and the end-trip section is shown, which
        /// enables TripToEntry_Edit. The live current-location row is hidden.
        /// </summary>
        private void ShowExistingTrip()
        {
            SetTripName();

            CurrentTripName = "";

            TripNotesEditor.Text = App.Trip.Data.Notes;
            NonEngineFuelUsedTotalEntry.Text = App.Trip.Data.NonEngineFuelUsed.ToString();

            TripInfoLayout.IsVisible = false;
            LifeToDateLayout.IsVisible = false;
            FuelLevelsTitle.IsVisible = true;
            DefLevelsTitle.IsVisible = true;
            EndTripLayout.IsVisible = true;

            ShowCurrentTripLayout();

            CurrentLocationLayout.IsVisible = false;
        }

        private void ShowNewTripPage()
        {
            CurrentTripLayout.IsVisible = false;

            ShowTripInfoLayout();
            ShowLifeToDateLayout();

            FuelLevelsTitle.IsVisible = true;
            DefLevelsTitle.IsVisible = true;
        }

        private void SetTripName()
        {
            // The header shows the trip's name for a running or selected trip, and the "new trip"
            // text otherwise.
            if (App.Trip.IsStarted || SelectedTripName != "")
            {
                TripName.Text = App.Trip.Data.Name;
            }
            else
            {
                TripName.Text = Language.Base.Trip_NewTrip;
            }
        }

        /// <summary>
        /// Resets App.Trip and the local per-trip figures. It also clears the button modes, so the
        /// next ShowButtons call rebuilds the buttons.
        /// </summary>
        private void InitializeTrip()
        {
            App.Trip.InitializeTrip();

            CurrentTripName = "";

            TripDuration = App.ID.NotSet;
            TripDistance = App.ID.NotSet;
            TripDefUsed = App.ID.NotSet;
            TripFuelUsed = App.ID.NotSet;
            TripIdleFuelUsed = App.ID.NotSet;
            TripTotalHours = App.ID.NotSet;
            TripIdleHours = App.ID.NotSet;
            TripFuelEconomy = App.ID.NotSet;
            TripDriveEconomy = App.ID.NotSet;

            ClearButtons();
        }

        /// <summary>
        /// While a saved trip is selected, the main button is labeled New (see ShowButtons), so
        /// this opens a fresh new-trip form instead of starting anything.
        /// </summary>
        private async Task StartTrip()
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ScrollToTop();
            });

            if (SelectedTripName != "")
            {
                await SetNewTrip();
                return;
            }

            await CheckIgnoreLocation();

            // The user can still decline at the location confirmation, and then nothing is
            // started.
            if (await CheckStartLocation() == false) { return; }

            // The truck number is taken from the entry just before starting, so a value typed
            // without pressing Completed is still used.
            App.Trip.Data.TruckNo = TruckNoEntry.Text.Trim();
            SetTripName();
            await App.Trip.StartTrip();

            if (App.IsDemoMode) { await UpdateUI(); }

            // The trip list is reloaded before ShowTrip, which then takes its running-trip branch.
            ShowPreviousTrips();
            await ShowTrip();
        }

        /// <summary>
        /// Saves the running trip, then opens a new-trip form named after it. The name gets a
        /// home-time stamp formatted as "-STHHmm", so "Route 5" at 14:07 becomes "Route 5-ST1407".
        /// The side-trip flag is set after SetNewTrip, because SetNewTrip resets it to false.
        /// </summary>
        private async Task StartSideTrip()
        {
            await App.Trip.SaveTrip();

            await SetNewTrip(App.Trip.Data.Name + Helper.GetHomeTime().ToString("-STHHmm"));

            IsSideTrip = true;
            App.Trip.Data.IsSideTrip = IsSideTrip;

            await ShowButtons();

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ScrollToTop();
            });
        }

        /// <summary>
        /// Commits pending edits, ignoring whether they were valid, then drops the selection and
        /// resets the trip. Any earlier ignore-location choice is turned off, so each new trip
        /// starts out using GPS. CheckIgnoreLocation then starts the location timer.
        /// </summary>
        private async Task SetNewTrip(string NewTripName = "")
        {
            await EditPage();
            DeselectTrip();

            InitializeTrip();
            App.Trip.TripName = NewTripName;
            IsSideTrip = false;
            App.Trip.Data.IsSideTrip = IsSideTrip;

            SelectedTripIndex = 0;

            if (App.Settings.Data.TripIgnoreLocation)
            {
                IgnoreLocationCheckBox.IsChecked = false;
                App.Settings.Data.TripIgnoreLocation = false;
                App.Settings.IsUpdated = true;
            }

            await CheckIgnoreLocation();

            // In demo mode the form is filled directly from the demo trip.
            if (App.IsDemoMode)
            {
                App.Trip.InitializeDemoTrip();

                VINText.Text = App.Trip.Data.VIN;
                TruckNoEntry.Text = App.Trip.Data.TruckNo;
                StartNotesEditor.Text = App.Trip.Data.Notes;
            }

            await ShowNewTrip();
            RefreshUI(true);

            if (App.IsDemoMode)
            {
                await Alert.ShowAlert(Language.Base.Trip_NewTrip, Language.Base.Trip_NewDemoTrip, 0);
            }

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ScrollToTop();
            });
        }

        /// <summary>
        /// When the main button is in Cancel mode, the trip is deleted instead of ended. Otherwise
        /// the end location must be confirmed, and App.Trip.EndTrip must succeed, before anything
        /// else happens.
        /// </summary>
        private async Task EndTrip()
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ScrollToTop();
            });

            if (IsCancelButton)
            {
                await CancelTrip();
                return;
            }

            if (await CheckEndLocation() == false) { return; }

            if (await App.Trip.EndTrip() == false) { return; }

            // With both auto-email and delete-after turned on, the ended trip is deleted only
            // while the network is available. Otherwise the first saved trip is shown, unless this
            // was a side trip, and a saved message appears.
            if (App.Settings.Data.TripAutoEmail && App.Settings.Data.TripDeleteTrip)
            {
                if (App.Network.IsAvailable)
                {
                    await DeleteTrip(App.Trip.Data.Name, true);
                }
            }
            else
            {
                if (App.Trip.Data.IsSideTrip == false) { await ShowLastTrip(0); };
                await Alert.ShowQuickSuccessMessage(Language.Base.Trip_Saved);
            }

            // An ended side trip moves the view to the entry after SelectedTripIndex in the trip
            // list.
            if (App.Trip.Data.IsSideTrip) { await ShowLastTrip(SelectedTripIndex + 1); }

            RefreshUI(true);
        }

        /// <summary>
        /// Deletes the running trip by name. A side trip returns to the list entry at
        /// SelectedTripIndex. A normal trip goes back to an empty new-trip form.
        /// </summary>
        private async Task CancelTrip()
        {
            App.Trip.DeleteTrip(CurrentTripName);
            ShowPreviousTrips();

            if (App.Trip.Data.IsSideTrip)
            {
                await ShowLastTrip(SelectedTripIndex);
                RefreshUI(true);
            }
            else
            {
                InitializeTrip();
                await ShowNewTrip();
                await ShowButtons();
            }

            await Alert.ShowQuickSuccessMessage(Language.Base.Trip_Canceled);

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ScrollToTop();
            });
        }

        /// <summary>
        /// Emails the selected saved trip. When the delete-after setting is on, it then deletes
        /// that trip and shows the first remaining one.
        /// </summary>
        private async Task EmailTrip()
        {
            await App.Trip.EmailTrip(SelectedTripName);

            if (App.Settings.Data.TripDeleteTrip)
            {
                await DeleteTrip(SelectedTripName, true);
            }
        }

        private async Task DeleteTrip()
        {
            // Does nothing unless a saved trip is selected.
            if (SelectedTripName == "") { return; }

            await DeleteTrip(SelectedTripName, false);

            await ShowButtons();
        }

        /// <summary>
        /// After deleting, the view falls back to the new-trip form when no trips remain. Otherwise
        /// it shows the first trip when asked, or the trip that now sits at the deleted one's
        /// index. For example, deleting index 2 of 3 trips leaves 2, so SelectNextTrip wraps to
        /// index 0.
        /// </summary>
        private async Task DeleteTrip(string TripName, bool DoShowLastTrip)
        {
            App.Trip.DeleteTrip(TripName);

            InitializeTrip();

            DeselectTrip();

            ShowPreviousTrips();

            if (App.Trip.NofTrips == 0)
            {
                await ShowNewTrip();
            }
            else if (DoShowLastTrip)
            {
                await ShowLastTrip(0);
            }
            else
            {
                await SelectNextTrip(SelectedTripIndex);
            }

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ScrollToTop();
            });

            await Alert.ShowQuickSuccessMessage(Language.Base.Trip_Deleted);
        }

        private async Task ScrollToTop()
        {
            // Waits 100 ms before scrolling. The buttons are re-enabled after the scroll.
            await Helper.SleepAsync(100);
            await Controls.ScrollToTop(PageScrollView, false);
            EnableButtons(true);
        }

        private async Task ShowLocation()
        {
            // A saved trip keeps its stored locations.
            if (ShowingPreviousTrip) { return; }

            // Before a trip starts, the GPS address goes to the start location. Once a trip is
            // running or ended, it goes to the end location. Neither happens while that location
            // is being edited or its GPS use is ignored.
            if (App.Trip.IsStarted == false && App.Trip.IsEnded == false && IsEditingStartLocation == false && App.Trip.IgnoreGPSStartLocation == false)
            {
                await App.Trip.GetAddress(true);
            }

            if (App.Trip.IsStarted || App.Trip.IsEnded)
            {
                if (IsEditingEndLocation == false && App.Trip.IgnoreGPSEndLocation == false)
                {
                    await App.Trip.GetAddress(false);
                }
            }

            // The entries are written only when the shown text differs, which leaves unchanged
            // fields alone on every timer tick.
            if (IsEditingStartLocation == false && StartLocationEntry.Text != TripStartLocation)
            {
                TripFromEntry.Text = TripStartLocation;
                StartLocationEntry.Text = TripStartLocation;
            }

            if (IsEditingEndLocation == false && CurrentLocationEntry.Text != TripEndLocation)
            {
                TripToEntry.Text = TripEndLocation;
                CurrentLocationEntry.Text = TripEndLocation;
            }
        }

        /// <summary>
        /// Offers to open the stored start or end point in an external map. It returns silently
        /// when the coordinates are not a valid location, which includes locations the user typed,
        /// since GetUserLocation sets their coordinates to 0.
        /// </summary>
        private async Task ShowTripLocation(bool ShowStartLocation, string Title)
        {
            string TripCity, TripState, TripCountry;
            double TripLatitude, TripLongitude;

            if (ShowStartLocation)
            {
                TripCity = App.Trip.Data.StartCity;
                TripState = App.Trip.Data.StartState;
                TripCountry = App.Trip.Data.StartCountry;
                TripLatitude = App.Trip.Data.StartLatitude;
                TripLongitude = App.Trip.Data.StartLongitude;
            }
            else
            {
                TripCity = App.Trip.Data.EndCity;
                TripState = App.Trip.Data.EndState;
                TripCountry = App.Trip.Data.EndCountry;
                TripLatitude = App.Trip.Data.EndLatitude;
                TripLongitude = App.Trip.Data.EndLongitude;
            }

            if (App.GPS.IsValidLocation(TripLatitude, TripLongitude) == false) { return; }

            string ConfirmMsg = Language.Base.Alert_ShowMap
                .Replace("#City#", TripCity)
                .Replace("#State#", TripState)
                .Replace("#Country#", TripCountry)
                .Replace("#Latitude#", App.GPS.ToString(TripLatitude))
                .Replace("#Longitude#", App.GPS.ToString(TripLongitude));

            if (await Alert.ShowConfirmAlertYesNo(Title, ConfirmMsg))
            {
                await App.ShowExternalMap(Title, TripLatitude, TripLongitude, false);
            }
        }

        /// <summary>
        /// With GPS off or location ignored, it shows a notice explaining that locations can be
        /// typed in, until the user acknowledges it. The wording differs depending on which of the
        /// two applies. When GPS is in use, it starts the location timer instead.
        /// </summary>
        private async Task CheckIgnoreLocation()
        {
            if (App.Settings.Data.UseGPS == false || App.Settings.Data.TripIgnoreLocation)
            {
                if (App.Settings.Data.IgnoreLocationNotice == false)
                {
                    string AlertMsg;
                    if (App.Settings.Data.UseGPS == false)
                    {
                        AlertMsg = Language.Base.Alert_GPSIgnoreLocation.Replace("#UseGPS#", Language.Base.Settings_UseGPS);
                    }
                    else
                    {
                        AlertMsg = Language.Base.Trip_IgnoreLocationNotice.Replace("#UseGPS#", Language.Base.Settings_UseGPS);
                    }

                    if (await Alert.ShowConfirmAlertGotIt(Language.Base.Trip_Locations, AlertMsg + Language.Base.Trip_ManualLocations, 0, 0))
                    {
                        App.Settings.Data.IgnoreLocationNotice = true;
                        App.Settings.IsUpdated = true;
                    }
                }
            }
            else
            {
                StartLocationTimer();
            }
        }

        /// <summary>
        /// Accepts the entered name only if no saved trip already uses it. A clash shows an edit
        /// alert and returns focus to the name entry. Because the caller then skips clearing
        /// IsEditingTripName, refreshes keep leaving the entry alone.
        /// </summary>
        private async Task<bool> CheckTripName()
        {
            if (await TripNameEntry_Edit(true) == false) { return false; }

            if (App.Trip.TripExists(App.Trip.TripName))
            {
                SetTripName();
                if (App.Trip.TripExists(App.Trip.TripName))
                {
                    await Controls.ShowEditAlert(Language.Base.Trip_NewTrip, Language.Base.Trip_Exists);
                    TripNameEntry.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true at once when the GPS start location is ignored. For a GPS location, it
        /// waits for a fix and builds a confirmation that names the found location, or shows the
        /// no-location notice when none exists. The final Yes/No answer decides whether the trip
        /// starts. Message parts are separated by a blank line.
        /// </summary>
        private async Task<bool> CheckStartLocation()
        {
            if (App.Trip.IgnoreGPSStartLocation) { return true; }

            string ConfirmPrefix = "";

            if (App.Trip.Data.IsUserStartLocation == false)
            {
                await Alert.ShowLongInfoMessage(Language.Base.Trip_LocationWait);
                StartLocationTimer();

                if (await App.Trip.LocationExists(true) == false)
                {
                    await ShowNoLocationNotice(Language.Base.Trip_StartLocation);
                }
                else
                {
                    await ShowLocation();
                    ConfirmPrefix = Language.Base.Trip_StartingLocation.Replace(LocationToken, TripStartLocation) + "\r\n\r\n";
                }
            }
            else if (TripStartLocation == "")
            {
                ConfirmPrefix = Language.Base.Trip_NoStartLocation + "\r\n\r\n";
            }

            if (await Alert.ShowConfirmAlertYesNo(Language.Base.Trip_NewTrip, ConfirmPrefix + Language.Base.Trip_StartConfirm) == false) { return false; }

            return true;
        }

        /// <summary>
        /// End-side version of CheckStartLocation. When no GPS fix exists but an end location is
        /// already shown, it shows a short alert in place of the longer notice. It also adds a
        /// warning when the app is not connected.
        /// </summary>
        private async Task<bool> CheckEndLocation()
        {
            if (App.Trip.IgnoreGPSEndLocation) { return true; }

            string ConfirmPrefix = "";

            if (App.Trip.Data.IsUserEndLocation == false)
            {
                await Alert.ShowLongInfoMessage(Language.Base.Trip_LocationWait);
                StartLocationTimer();

                if (await App.Trip.LocationExists(false) == false)
                {
                    if (TripEndLocation != "")
                    {
                        await Alert.ShowAlert(Title, Language.Base.Trip_NoLocation1);
                    }
                    else
                    {
                        await ShowNoLocationNotice(Language.Base.Trip_EndLocation);
                    }
                }
                else
                {
                    await ShowLocation();
                    ConfirmPrefix = Language.Base.Trip_EndingLocation.Replace(LocationToken, TripEndLocation) + "\r\n\r\n";
                }
            }
            else if (TripEndLocation == "")
            {
                ConfirmPrefix = Language.Base.Trip_NoEndLocation + "\r\n\r\n";
            }

            if (App.IsConnected == false) { ConfirmPrefix += Language.Base.Trip_EndNotConnected + "\r\n\r\n"; }

            if (await Alert.ShowConfirmAlertYesNo(Language.Base.Trip_NewTrip, ConfirmPrefix + Language.Base.Trip_EndConfirm) == false) { return false; }

            return true;
        }

        /// <summary>
        /// Shown until the user acknowledges it once. After that, the setting suppresses it.
        /// </summary>
        private async Task ShowNoLocationNotice(string Title)
        {
            if (App.Settings.Data.NoLocationNotice == false)
            {
                if (await Alert.ShowConfirmAlertGotIt(Title, Language.Base.Trip_NoLocation2.Replace(IgnoreTripLocationToken, Language.Base.Trip_IgnoreLocation).Replace("#UseGPS#", Language.Base.Settings_UseGPS), 0, 0))
                {
                    App.Settings.Data.NoLocationNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Reloads trip names into the list. The list section appears only when at least one trip
        /// exists.
        /// </summary>
        private void ShowPreviousTrips()
        {
            App.Trip.GetTripNames(false);

            PreviousTripsList.ItemsSource = App.Trip.TripNames;
            PreviousTripsLayout.IsVisible = App.Trip.NofTrips > 0;
        }

        /// <summary>
        /// Resets the trip, then loads the named saved trip, or the already selected one when no
        /// name is given. ShowLastTrip relies on that by setting SelectedTripName first.
        /// ShowingPreviousTrip is set before ShowTrip, so ShowLocation keeps the stored locations.
        /// </summary>
        private async Task ShowPreviousTrip(string TripName = "")
        {
            InitializeTrip();

            if (TripName != "") { SelectedTripName = TripName; }
            if (SelectedTripName == "") { return; }

            ShowingPreviousTrip = true;

            await App.Trip.GetTrip(SelectedTripName, false);
            IsSideTrip = App.Trip.Data.IsSideTrip;

            // If setting SelectedItem raises PreviousTrips_Clicked, that handler returns at once,
            // because the name equals SelectedTripName.
            PreviousTripsList.SelectedItem = SelectedTripName;

            await ShowTrip();

            if (App.Settings.Data.TripUpdateNotesNotice == false)
            {
                if (await Alert.ShowConfirmAlertGotIt(Language.Base.Trip_TripNotes, Language.Base.Trip_UpdateNotesNotice, 0, 0))
                {
                    App.Settings.Data.TripUpdateNotesNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Shows entry Index of App.Trip.TripNames. It returns false when there are no trips, and
        /// callers then fall back to the new-trip form.
        /// </summary>
        private async Task<bool> ShowLastTrip(int Index = 0)
        {
            if (App.Trip.NofTrips == 0) { return false; }

            SelectedTripName = App.Trip.TripNames[Index];
            await ShowPreviousTrip();

            return true;
        }

        private async Task SelectNextTrip(int Index)
        {
            // An index equal to the trip count wraps to 0. This happens when the deleted trip was
            // the last entry.
            if (Index == App.Trip.NofTrips) { Index = 0; }
            await ShowLastTrip(Index);
        }

        /// <summary>
        /// Linear search of the trip names. It returns NofTrips when the name is not found.
        /// </summary>
        private int GetSelectedTripIndex(string TripName)
        {
            int i = 0;

            for (; i < App.Trip.NofTrips; i++)
            {
                if (App.Trip.TripNames[i] == TripName)
                {
                    break;
                }
            }

            return i;
        }

        private async void PreviousTrips_Clicked(object sender, EventArgs e)
        {
            string TripName = PreviousTripsList.SelectedItem;

            // Picking the trip already shown does nothing.
            if (TripName == SelectedTripName) { return; }

            // When pending edits are invalid, the list is reset to null and then back to
            // SelectedTripName, so it highlights the trip still on screen.
            if (await EditPage() == false)
            {
                PreviousTripsList.SelectedItem = null;
                PreviousTripsList.SelectedItem = SelectedTripName;
                return;
            }

            // Takes the position from the list control before loading, so later deletes and side
            // trips know where this trip sits.
            SelectedTripIndex = PreviousTripsList.Index;
            await ShowPreviousTrip(TripName);

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await ScrollToTop();
            });
        }

        private void DeselectTrip()
        {
            SelectedTripName = "";
            ShowingPreviousTrip = false;
            PreviousTripsList.SelectedItem = null;
        }

        /// <summary>
        /// Chooses the main button's mode and changes a flag only when the choice differs from the
        /// current one. Repeated refreshes therefore rebuild nothing. A running trip shows End when
        /// its distance is a valid trip, or Cancel otherwise. Without vehicle data, a trip already
        /// in Start or Cancel mode stays Cancel. A shown saved trip gets New, and an empty form
        /// gets Start.
        /// </summary>
        private async Task ShowButtons()
        {
            IsShowButtons = false;

            if (App.Trip.IsStarted)
            {
                if (await App.Trip.IsVehicleDataAvailable())
                {
                    if (App.Trip.IsValidTrip(TripDistance))
                    {
                        if (IsEndButton == false)
                        {
                            IsEndButton = true;
                            IsShowButtons = true;
                        }
                    }
                    else
                    {
                        if (IsCancelButton == false)
                        {
                            IsCancelButton = true;
                            IsShowButtons = true;
                        }
                    }
                }
                else
                {
                    if (IsStartButton || IsCancelButton || App.Trip.IsValidTrip(TripDistance) == false)
                    {
                        if (IsCancelButton == false)
                        {
                            IsCancelButton = true;
                            IsShowButtons = true;
                        }
                    }
                    else
                    {
                        if (IsEndButton == false)
                        {
                            IsEndButton = true;
                            IsShowButtons = true;
                        }
                    }
                }

                // An email button left visible from a saved trip forces a rebuild, which hides it.
                if ((IsCancelButton || IsEndButton) && EmailButton.IsVisible)
                {
                    IsShowButtons = true; // Show Email button;
                }
            }
            else if (ShowingPreviousTrip)
            {
                if (CurrentTripName != "" && (IsCancelButton || IsEndButton))
                {
                    if (CurrentTripName != SelectedTripName)
                    {
                        IsShowButtons = true;
                    }
                }
                else
                {
                    if (IsNewButton == false)
                    {
                        IsNewButton = true;
                        IsShowButtons = true;
                    }
                }
            }
            else
            {
                if (IsStartButton == false)
                {
                    IsStartButton = true;
                    IsShowButtons = true;
                }
            }

            // Hides every button, then shows the main button with the label for the chosen mode.
            // End mode also offers a side trip.
            if (IsShowButtons)
            {
                StartButton.IsVisible = false;
                EmailButton.IsVisible = false;
                DeleteButton.IsVisible = false;
                SideTripButton.IsVisible = false;
                EmailButton.IsVisible = false;
                FillUpButton.IsVisible = false;

                if (IsNewButton)
                {
                    StartButton.Text = Language.Base.Trip_NewButton;
                    StartButton.IsVisible = true;
                }
                else if (IsStartButton)
                {
                    StartButton.Text = Language.Base.Trip_StartButton;
                    StartButton.IsVisible = true;
                }
                else if (IsCancelButton)
                {
                    StartButton.Text = Language.Base.Trip_CancelButton;
                    StartButton.IsVisible = true;
                }
                else if (IsEndButton)
                {
                    StartButton.Text = Language.Base.Trip_EndButton;
                    StartButton.IsVisible = true;
                    SideTripButton.IsVisible = true;
                }

                // For a saved trip that is not the running one, the main button is hidden in
                // Cancel or End mode, and Delete and Email are offered.
                if (ShowingPreviousTrip)
                {
                    if (CurrentTripName != SelectedTripName)
                    {
                        if (IsCancelButton || IsEndButton) { StartButton.IsVisible = false; }
                        DeleteButton.IsVisible = true;
                        EmailButton.IsVisible = true;
                    }
                    else
                    {
                        StartButton.IsVisible = true;
                    }
                }

                // Fill-up is available only when fuel level calculation is turned on.
                FillUpButton.IsVisible = App.Settings.Data.CalculateFuelLevel;
            }
        }

        private void EnableButtons(bool IsEnabled)
        {
            StartButton.IsEnabled = IsEnabled;
            DeleteButton.IsEnabled = IsEnabled;
            SideTripButton.IsEnabled = IsEnabled;
            EmailButton.IsEnabled = IsEnabled;
            FillUpButton.IsEnabled = IsEnabled;
        }

        /// <summary>
        /// Refuses a fill-up until a fuel tank capacity is set. After a fill-up with no trip
        /// running, the trip's non-engine fuel total is reset to 0.
        /// </summary>
        private async Task FuelFillUp()
        {
            if (App.Vehicle.FuelCapacity == App.ID.NotSet)
            {
                await Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Alert_FuelTankNotice.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks));
                return;
            }

            await App.Trip.FuelFillUp();

            if (App.Trip.IsStarted == false)
            {
                App.Trip.Data.NonEngineFuelUsed = 0;
            }

            await UpdateUI();
        }

        /// <summary>
        /// Reads the typed amount. Controls.EditDouble returns NotSet for bad input, and that false
        /// result stops EditPage. The value is rounded to two places, so 3.456 becomes 3.46. A zero
        /// adds nothing. A signed value is accepted, and it is added to both the trip total and the
        /// running settings total. IsDataUpdated lets EditPage save the trip.
        /// </summary>
        private async Task<bool> NonEngineFuelUsedEntry_Edit()
        {
            double NonEngineFuelUsed = await Controls.EditDouble(NonEngineFuelUsedEntry, Language.Base.Trip_NonEngineFuelUsed, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint);
            if (NonEngineFuelUsed == App.ID.NotSet) { return false; }
            NonEngineFuelUsedEntry.Text = "";

            NonEngineFuelUsed = Math.Round(NonEngineFuelUsed, 2);
            if (NonEngineFuelUsed == 0) { return true; }

            NonEngineFuelUsedTotalEntry.Text = App.Trip.Data.NonEngineFuelUsed.ToString();

            if (App.IsDemoMode)
            {
                await Alert.ShowAlert(Language.Base.Trip_NonEngineFuelUsed, Language.Base.Trip_DemoNonEngineFuelNotice);
            }

            App.Trip.Data.NonEngineFuelUsed += NonEngineFuelUsed;
            App.Trip.IsDataUpdated = true;

            App.Settings.Data.NonEngineFuelUsed += NonEngineFuelUsed;
            await Alert.ShowAlert(Language.Base.Trip_NonEngineFuelUsed, Language.Base.Trip_NonEngineFuelRemoved.Replace("#DemoData#", App.Trip.DemoData));

            await UpdateUI();
            return true;
        }

        /// <summary>
        /// Only parses and rounds the amount into PartialFuelFilled. It is applied when the partial
        /// fill button is pressed.
        /// </summary>
        private async Task<bool> PartialFuelFilledEntry_Edit()
        {
            PartialFuelFilled = await Controls.EditDouble(PartialFuelFilledEntry, Language.Base.Trip_PartialFuelFilledButton, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint);
            if (PartialFuelFilled == App.ID.NotSet) { return false; }

            PartialFuelFilled = Math.Round(PartialFuelFilled, 2);

            return true;
        }

        /// <summary>
        /// Runs after CheckButtonEdit, so PartialFuelFilled already holds the freshly parsed
        /// amount. The entry is cleared, a zero does nothing, and any other amount is added to the
        /// settings before the figures are recalculated.
        /// </summary>
        private async Task UpdatePartialFuelFilled()
        {
            PartialFuelFilledEntry.Text = "";

            if (PartialFuelFilled == 0) { return; }

            if (App.IsDemoMode)
            {
                await Alert.ShowAlert(Language.Base.Trip_PartialFuelFilledButton, Language.Base.Trip_DemoFillUpNotice);
            }

            App.Settings.Data.PartialFuelTankFilled += PartialFuelFilled;
            App.Settings.IsUpdated = true;

            await Alert.ShowAlert(Language.Base.Trip_PartialFuelFilledButton, Language.Base.Trip_PartialFuelTankFilled.Replace("#DemoData#", App.Trip.DemoData));

            await UpdateUI();
        }

        /// <summary>
        /// Commits every pending edit in a fixed order: the trip name, which can fail, then the
        /// text and location entries, which cannot, then the two numeric entries, which can. A
        /// false result stops the caller, whether that is navigation, a button or the trip list.
        /// Only a trip that already exists and has changes is saved.
        /// </summary>
        private async Task<bool> EditPage()
        {
            // Before the page is loaded there is nothing to commit.
            if (IsPageLoaded == false) { return true; }

            if (await TripNameEntry_Edit() == false) { return false; }

            TruckNoEntry_Edit();
            StartLocationEntry_Edit();
            CurrentLocationEntry_Edit();

            TripFromEntry_Edit();
            TripToEntry_Edit();
            TripNotesEditor_Edit();

            if (await NonEngineFuelUsedEntry_Edit() == false) { return false; }
            if (await PartialFuelFilledEntry_Edit() == false) { return false; }

            App.Trip.SetStartData();

            if (App.Trip.IsNew == false && App.Trip.IsDataUpdated) { await App.Trip.SaveTrip(); };

            return true;
        }

        /// <summary>
        /// Applies only while the new-trip form is visible. A non-empty name must be a valid file
        /// name. Otherwise it sets App.IsEditError, shows an alert and returns false. An accepted
        /// name is passed to App.Trip.GetTripName, and the entry then shows the resulting
        /// App.Trip.TripName.
        /// </summary>
        private async Task<bool> TripNameEntry_Edit(bool AllowSameName = false)
        {
            if (TripInfoLayout.IsVisible == false) { return true; }

            string TripName = TripNameEntry.Text.Trim();
            if (TripName != "" && Helper.IsValidFileName(TripName) == false)
            {
                App.IsEditError = true;
                await App.Alert.ShowAlert(Language.Base.Trip_NewTrip, Language.Base.Trip_InvalidFileName);
                return false;
            }

            App.Trip.GetTripName(TripName, AllowSameName);
            TripNameEntry.Text = App.Trip.TripName;

            return true;
        }

        private void TruckNoEntry_Edit()
        {
            if (TripInfoLayout.IsVisible == false) { return; }

            // The trip is marked as updated only when the trimmed value actually differs.
            string TruckNo = TruckNoEntry.Text.Trim();
            if (TruckNo == App.Trip.Data.TruckNo) { return; }
            App.Trip.Data.TruckNo = TruckNo;
            TruckNoEntry.Text = TruckNo;
            App.Trip.IsDataUpdated = true;
        }

        /// <summary>
        /// Each location entry is committed only while its section is visible. TripToEntry belongs
        /// to the end-trip section, which only saved trips show.
        /// </summary>
        private void StartLocationEntry_Edit()
        {
            if (TripInfoLayout.IsVisible == false) { return; }

            GetUserLocation(StartLocationEntry, true);
        }

        private void CurrentLocationEntry_Edit()
        {
            if (CurrentLocationLayout.IsVisible == false) { return; }

            GetUserLocation(CurrentLocationEntry, false);
        }

        private void TripFromEntry_Edit()
        {
            if (CurrentTripLayout.IsVisible == false) { return; }

            GetUserLocation(TripFromEntry, true);
        }

        private void TripToEntry_Edit()
        {
            if (EndTripLayout.IsVisible == false) { return; }

            GetUserLocation(TripToEntry, false);
        }

        private void TripNotesEditor_Edit()
        {
            if (CurrentTripLayout.IsVisible == false) { return; }

            // The trip is marked as updated only when the trimmed notes differ from the stored
            // ones.
            string TripNotes = TripNotesEditor.Text.Trim();
            if (TripNotes == App.Trip.Data.Notes) { return; }
            App.Trip.Data.Notes = TripNotes;
            TripNotesEditor.Text = TripNotes;
            App.Trip.IsDataUpdated = true;
        }

        /// <summary>
        /// Parses "City, State" text into the start or end location. For plain text, "Austin TX"
        /// becomes City "Austin" and State "TX", "Austin, tx" becomes "Austin, TX", and "New York"
        /// keeps an empty state, because "York" is not two letters. A changed location clears the
        /// country and coordinates and marks the location as user-entered when the city is
        /// non-empty.
        /// </summary>
        private void GetUserLocation(DataEntryRow UserLocation, bool IsStartLocation)
        {
            // The appended comma guarantees a second element, so reading UserLocations[1] does not
            // fail when the text has no comma.
            string[] UserLocations = (UserLocation.Text.Trim() + ",").Split(',');

            string City = UserLocations[0].Trim();
            string State = UserLocations[1].Trim();

            // The NotAvailable placeholder text is treated as no city, not as a city name.
            if (City == App.Settings.Data.NotAvailable)
            {
                City = "";
            }
            else
            {
                City = Helper.WebToEnglish(City);
            }

            if (State == "")
            {
                UserLocations = City.Split(' ');

                if (UserLocations.Length > 1)
                {
                    if (UserLocations[UserLocations.Length - 1].Length == 2)
                    {
                        State = UserLocations[UserLocations.Length - 1];
                        // Cuts the space and the two-letter state from the end. For "Austin TX", 9
                        // - 3 leaves "Austin".
                        City = City.Substring(0, City.Length - 3);
                    }
                }
            }

            if (State.Length == 2) { State = State.ToUpper(); }

            UserLocation.Text = City;
            if (State != "") { UserLocation.Text = UserLocation.Text + ", " + State; }

            if (IsStartLocation)
            {
                // The editing flag is cleared before the comparison, so refreshes resume even when
                // nothing changed.
                IsEditingStartLocation = false;

                if (City == App.Trip.Data.StartCity && State == App.Trip.Data.StartState) { return; }

                App.Trip.Data.StartCity = City;
                App.Trip.Data.StartState = State;
                App.Trip.Data.StartCountry = "";
                App.Trip.Data.StartLatitude = 0;
                App.Trip.Data.StartLongitude = 0;
                App.Trip.Data.IsUserStartLocation = City != "";
            }
            else
            {
                IsEditingEndLocation = false;

                if (City == App.Trip.Data.EndCity && State == App.Trip.Data.EndState) { return; }

                App.Trip.Data.EndCity = City;
                App.Trip.Data.EndState = State;
                App.Trip.Data.EndCountry = "";
                App.Trip.Data.EndLatitude = 0;
                App.Trip.Data.EndLongitude = 0;
                App.Trip.Data.IsUserEndLocation = City != "";
            }

            App.Trip.IsDataUpdated = true;
        }

        #endregion
        #region Events

        private void TripNameEntry_Focused(object sender, EventArgs e) { IsEditingTripName = true; }
        /// <summary>
        /// IsEditingTripName is cleared only after the name is accepted, so a rejected name stays
        /// in the entry.
        /// </summary>
        private async void TripNameEntry_Completed(object sender, EventArgs e)
        {
            if (TripInfoLayout.IsVisible == false) { return; }

            if (await CheckTripName() == false) { return; }

            IsEditingTripName = false;
        }

        private void TruckNoEntry_Focused(object sender, EventArgs e) { IsEditingTruckNo = true; }
        private void TruckNoEntry_Completed(object sender, EventArgs e)
        {
            if (TripInfoLayout.IsVisible == false) { return; }

            TruckNoEntry_Edit();
            IsEditingTruckNo = false;
        }

        private void StartLocationEntry_Focused(object sender, EventArgs e) { IsEditingStartLocation = true; }
        private void StartLocationEntry_Completed(object sender, EventArgs e) { StartLocationEntry_Edit(); }
        /// <summary>
        /// Only a GPS-derived start location can be opened on a map. The GPS is restarted and a
        /// wait message is shown first.
        /// </summary>
        private async void StartLocation_DoubleClicked(object sender, EventArgs e)
        {
            if (App.Trip.Data.IsUserStartLocation) { return; }

            await App.GPS.RestartGPS();
            await Alert.ShowLongInfoMessage(Language.Base.Trip_LocationWait);
            await ShowTripLocation(true, Language.Base.Trip_StartLocation);
        }

        private void CurrentLocationEntry_Focused(object sender, EventArgs e) { IsEditingEndLocation = true; }
        private void CurrentLocationEntry_Completed(object sender, EventArgs e) { CurrentLocationEntry_Edit(); }
        private async void CurrentLocation_DoubleClicked(object sender, EventArgs e)
        {
            if (App.Trip.Data.IsUserEndLocation) { return; }

            await App.GPS.RestartGPS();
            await Alert.ShowLongInfoMessage(Language.Base.Trip_LocationWait);
            await ShowTripLocation(false, Language.Base.Trip_CurrentLocation);
        }

        private void TripFromEntry_Focused(object sender, EventArgs e) { IsEditingStartLocation = true; }
        private void TripFromEntry_Completed(object sender, EventArgs e) { TripFromEntry_Edit(); }
        /// <summary>
        /// Uses the stored start coordinates directly, without restarting the GPS.
        /// </summary>
        private async void TripFrom_DoubleClicked(object sender, EventArgs e)
        {
            if (App.Trip.Data.IsUserStartLocation) { return; }

            await ShowTripLocation(true, Language.Base.Trip_StartLocation);
        }

        private void TripToEntry_Focused(object sender, EventArgs e) { IsEditingEndLocation = true; }
        private void TripToEntry_Completed(object sender, EventArgs e) { TripToEntry_Edit(); }
        private async void TripTo_DoubleClicked(object sender, EventArgs e)
        {
            if (App.Trip.Data.IsUserEndLocation) { return; }

            await ShowTripLocation(false, Language.Base.Trip_EndLocation);
        }

        /// <summary>
        /// Copies the trimmed notes into the trip, and mirrors them into the trip notes editor, so
        /// both views show the same text.
        /// </summary>
        private void StartNotesEditor_Completed(object sender, EventArgs e)
        {
            if (TripInfoLayout.IsVisible == false) { return; }

            App.Trip.Data.Notes = StartNotesEditor.Text.Trim();
            StartNotesEditor.Text = App.Trip.Data.Notes;
            TripNotesEditor.Text = App.Trip.Data.Notes;
        }

        private void TripNotesEditor_Completed(object sender, EventArgs e) { TripNotesEditor_Edit(); }

        /// <summary>
        /// Ignored while the page is disabled. Otherwise the page is disabled for the whole edit,
        /// so no other input can run at the same time.
        /// </summary>
        private async void NonEngineFuelUsedEntry_Completed(object sender, EventArgs e)
        {
            if (IsPageEnabled == false) { return; }

            await App.DisablePage();
            await NonEngineFuelUsedEntry_Edit();
            await App.EnablePage();
        }

        private async void PartialFuelFilledEntry_Completed(object sender, EventArgs e)
        {
            if (IsPageEnabled == false) { return; }

            await App.DisablePage();
            await PartialFuelFilledEntry_Edit();
            await App.EnablePage();
        }

        /// <summary>
        /// Each checkbox writes its setting and marks the settings for saving.
        /// </summary>
        private void AutoEmail_Checked(object sender, EventArgs e)
        {
            App.Settings.Data.TripAutoEmail = AutoEmailCheckBox.IsChecked;
            App.Settings.IsUpdated = true;
        }

        private void DeleteTrip_Checked(object sender, EventArgs e)
        {
            App.Settings.Data.TripDeleteTrip = DeleteTripCheckBox.IsChecked;
            App.Settings.IsUpdated = true;
        }

        private async void IgnoreOdometer_Checked(object sender, EventArgs e)
        {
            App.Settings.Data.TripIgnoreOdometer = IgnoreOdometerCheckBox.IsChecked;
            App.Settings.IsUpdated = true;

            // Changing the odometer choice asks App.Trip to check for speed again.
            await App.Trip.CheckForSpeed();
        }

        private void IgnoreLocation_Checked(object sender, EventArgs e)
        {
            App.Settings.Data.TripIgnoreLocation = IgnoreLocationCheckBox.IsChecked;
            App.Settings.IsUpdated = true;

            // Follows App.Trip.IgnoreGPSLocation, not only the checkbox, to decide whether
            // location polling should run.
            if (App.Trip.IgnoreGPSLocation)
            {
                StopLocationTimer();
            }
            else
            {
                StartLocationTimer();
            }
        }

        /// <summary>
        /// One button starts, ends, cancels or creates a trip. A running trip is routed to EndTrip,
        /// which handles the Cancel mode too. Anything else goes to StartTrip, which handles the
        /// New mode.
        /// </summary>
        private async void StartButton_Clicked(object sender, EventArgs e)
        {
            if (await CheckButtonEdit() == false) { return; }

            if (App.Trip.IsStarted)
            {
                await EndTrip();
            }
            else
            {
                await StartTrip();
            }

            EnableButtons(true);
        }

        private async void EmailButton_Clicked(object sender, EventArgs e)
        {
            if (await CheckButtonEdit() == false) { return; }

            await EmailTrip();

            EnableButtons(true);
        }

        private async void DeleteButton_Clicked(object sender, EventArgs e)
        {
            if (await CheckButtonEdit() == false) { return; }

            await DeleteTrip();

            EnableButtons(true);
        }

        private async void SideTripButton_Clicked(object sender, EventArgs e)
        {
            if (await CheckButtonEdit() == false) { return; }

            await StartSideTrip();

            EnableButtons(true);
        }

        private async void FillUpButton_Clicked(object sender, EventArgs e)
        {
            if (await CheckButtonEdit() == false) { return; }

            await FuelFillUp();

            EnableButtons(true);
        }

        private async void PartialFuelFilledButton_Clicked(object sender, EventArgs e)
        {
            if (await CheckButtonEdit() == false) { return; }

            await UpdatePartialFuelFilled();

            EnableButtons(true);
        }

        /// <summary>
        /// Disables the page while pending edits are committed. When they are valid, the buttons
        /// stay disabled, so a second tap cannot repeat the action until the handler or ScrollToTop
        /// enables them again. When they are invalid, the buttons are enabled so the user can fix
        /// the input and try again.
        /// </summary>
        private async Task<bool> CheckButtonEdit()
        {
            await App.DisablePage();
            bool ValidEdit = await EditPage();
            await App.EnablePage();
            EnableButtons(ValidEdit == false);

            return ValidEdit;
        }

        #endregion
    }
}
