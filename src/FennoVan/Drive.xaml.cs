/*
 * Shows a live driving dashboard for the connected vehicle: engine performance, fuel economy,
 * engine hours, and either a transmission section or a Def/aftertreatment section, with a button
 * to switch between them. ConnectData registers the PIDs to request through App.CommData.
 * UpdateGUI copies the current values from App.Vehicle into this page's fields, and RefreshUI,
 * ShowTransLayout and ShowDefLayout turn those fields into formatted, colored text. The IsVisible
 * flags of TransLayout and DefLayout are shared state: GetDefTransData, ClearDefTransData and both
 * Show methods branch on them, so the visibility must be flipped before the PID sets are swapped.
 */
using Microsoft.Maui.Controls;
using System;
using System.Threading.Tasks;

namespace FennoVan
{
    public partial class Drive : BasePage
    {
        #region Fields

        /// <summary>
        /// Snapshot fields filled by UpdateGUI from App.Vehicle and read by the refresh methods, so
        /// a single refresh formats one consistent set of values.
        /// </summary>
        private short RPM;
        private double Speed;
        private double MaxSpeed;
        private double CruiseSpeed;
        private SwitchStates CruiseSwitch;
        private double IntakeTemp;
        private double ExhaustTemp;
        private double BoostPressure;
        private short EngineLoad;
        private short EngineTorque;
        private short DriverTorque;
        private TorqueModes TorqueMode;
        private double Horsepower;
        private short AcceleratorPosition;
        private short RetarderPercent;
        private double Odometer;
        private double FuelGauge1;
        private double FuelGauge2;
        private double FuelRate;
        /// <summary>
        /// Instant economy as read from App.Vehicle.ECMInstFuelEcon; the Calc variant below comes
        /// from App.Vehicle.InstFuelEcon instead, and its row is shown only when the
        /// CalculateInstantFuelEconomy setting is on.
        /// </summary>
        private double InstantFuelEconomy;
        private double CalcInstantFuelEconomy;
        /// <summary>
        /// Average economy from App.Vehicle.ECMAvgFuelEcon; the Calc variant comes from AvgFuelEcon
        /// and is shown only when the CalculateFuelEconomy setting is on.
        /// </summary>
        private double AverageFuelEconomy;
        private double CalcAverageFuelEconomy;
        /// <summary>
        /// Displayed by weight when the UsesGaseousFuel setting is on and by volume otherwise,
        /// matching which fuel-used PID ConnectData requested.
        /// </summary>
        private double FuelUsed;
        private double IdleFuelUsed;
        private double FuelLevel;
        private double FuelCapacity;
        private double Distance;
        private double FuelRemaining;
        private double HoursRemaining;
        private double DistanceRemaining;
        private double TotalHours;
        private double IdleHours;
        private SwitchStates TransShiftInProcess;
        private string TransSelectedGear;
        private string TransCurrentGear;
        private short TransInShaftSpeed;
        private short TransOutShaftSpeed;
        private double TransTemp;
        private SwitchStates TransTorqueLockup;
        /// <summary>
        /// Source number that ShowTransLayout turns into text through
        /// FaultCodes.GetSourceDescription.
        /// </summary>
        private short TransControllingSource;
        private double DefTemp;
        private double DefLevel;
        private double DefConcentration;
        private double DefUsed;
        private double DefEconomy;
        private double DefCapacity;
        private double DefRemaining;
        private double DefDistRemaining;
        private double DPFIntakePressure;
        private double DPFIntakeTemp;
        private double DPFExhaustTemp;
        private short DPFAshPercent;
        private short DPFSootPercent;
        /// <summary>
        /// A duration in seconds, formatted by Helper.FormatDurationSeconds.
        /// </summary>
        private int RegenTime;
        private double RegenDistance;
        private RegenStates RegenState;
        /// <summary>
        /// Used as the one-second interval for automatic requests (MaxSpeed, CruiseControl,
        /// Transmission2), and tripled to 3000 for the lower-priority AfterTreatmentInfo request.
        /// </summary>
        private const int RequestInterval = 1000;
        #endregion

        #region Constructors

        public Drive() : base()
        {
            // Set before InitializeComponent builds the page's controls, giving label prefixes
            // half the row width.
            Controls.PrefixWidthPercent = 50;

            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts the page. It returns false as soon as the base start fails, and otherwise hides
        /// the sections that settings exclude and decides whether the transmission/Def switch
        /// button is offered.
        /// </summary>
        public override async Task<bool> OnStart()
        {
            if (!await base.OnStart())
            {
                return false;
            }

            // Hiding a layout here is what later makes GetDefTransData skip that section's PIDs,
            // because it branches on IsVisible.
            if (App.Settings.Data.IgnoreTransData)
            {
                TransLayout.IsVisible = false;
            }

            if (App.IgnoreDEF)
            {
                DefLayout.IsVisible = false;
            }

            // The button is offered only when both sections are allowed and the adapter is not
            // J1708-only. In every other case the layouts keep whatever visibility they already
            // have, and GetDefTransData requests the Def set in preference to the transmission
            // set.
            if (App.Settings.Data.IgnoreTransData || App.IgnoreDEF || Adapter.IsJ1708Only)
            {
                TransDefButton.IsVisible = false;
            }
            else
            {
                // ShowTransDefButton flips whichever of the two layouts is currently visible, so
                // the section that starts visible depends on DefLayout's visibility at this point.
                await ShowTransDefButton();
            }

            // In demo mode no refresh happens here; ShowPage still calls UpdateGUI on its own.
            if (!App.IsDemoMode)
            {
                await UpdateGUI();
            }

            return true;
        }

        public override async Task OnStartup(bool IgnoreAlerts = false)
        {
            // Base startup always receives false.
            await base.OnStartup(false);

            await App.CheckFreightlinerWarning(Language.Base.Logging_FuelUsed);

            // Refresh GPS
            App.GPS.UpdateGUI = true;
        }

        /// <summary>
        /// Applies the localized label text to every row and section title, colors the separators,
        /// and then fills the values once. The labels must exist before UpdateGUI, because
        /// RefreshUI edits the FuelGauge prefixes that SetProperties sets up.
        /// </summary>
        public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
        {
            // The page passes itself and its own scroll view to the base class.
            await base.ShowPage(this, this.PageScrollView, true);

            PageTitle.SetProperties(Title);
            PerformanceTitle.SetProperties(Language.Base.Drive_Performance);
            RPMText.SetProperties(Language.Base.Drive_RPM);
            SpeedText.SetProperties(Language.Base.Drive_Speed);
            MaxSpeedText.SetProperties(Language.Base.Drive_MaxSpeed);
            CruiseSpeedText.SetProperties(Language.Base.Drive_CruiseSpeed);
            CruiseSwitchText.SetProperties(Language.Base.Drive_CruiseSwitch);
            IntakeTempText.SetProperties(Language.Base.Drive_IntakeTemp);
            ExhaustTempText.SetProperties(Language.Base.Drive_ExhaustTemp);
            BoostPressureText.SetProperties(Language.Base.Drive_BoostPressure);
            EngineLoadText.SetProperties(Language.Base.Drive_EngineLoad);
            EngineTorqueText.SetProperties(Language.Base.Drive_EngineTorque);
            DriverTorqueText.SetProperties(Language.Base.Drive_DriverTorque);
            TorqueModeText.SetProperties(Language.Base.Drive_TorqueMode);
            HorsepowerText.SetProperties(Language.Base.Drive_Horsepower);
            AcceleratorText.SetProperties(Language.Base.Drive_Accelerator);
            RetarderPercentText.SetProperties(Language.Base.Drive_RetarderPercent);
            OdometerText.SetProperties(Language.Base.Repair_Odometer);
            FuelEconomyTitle.SetProperties(Language.Base.Drive_FuelEconomy);
            FuelGauge1Text.SetProperties(Language.Base.Drive_FuelGauge1);
            FuelGauge2Text.SetProperties(Language.Base.Drive_FuelGauge2);
            FuelRateText.SetProperties(Language.Base.Drive_FuelRate);
            InstantFuelEconomyText.SetProperties(Language.Base.Drive_InstantFuelEconomy);
            CalcInstantFuelEconomyText.SetProperties(Language.Base.Drive_CalcInstantFuelEconomy);
            AverageFuelEconomyText.SetProperties(Language.Base.Drive_AverageFuelEconomy);
            CalcAverageFuelEconomyText.SetProperties(Language.Base.Drive_CalcAverageFuelEconomy);
            FuelUsedText.SetProperties(Language.Base.Drive_FuelUsed);
            IdleFuelUsedText.SetProperties(Language.Base.Drive_IdleFuelUsed);
            FuelLevelText.SetProperties(Language.Base.Drive_FuelLevel);
            FuelCapacityText.SetProperties(Language.Base.Drive_FuelCapacity);
            FuelRemainingText.SetProperties(Language.Base.Drive_FuelRemaining);
            HoursRemainingText.SetProperties(Language.Base.Drive_HoursRemaining);
            DistanceRemainingText.SetProperties(Language.Base.Drive_DistanceRemaining);
            EngineHoursTitle.SetProperties(Language.Base.Drive_EngineHours);
            TotalHoursText.SetProperties(Language.Base.Drive_TotalHours);
            IdleHoursText.SetProperties(Language.Base.Drive_IdleHours);
            TransmissionTitle.SetProperties(Language.Base.Drive_Transmission);
            TransShiftInProcessText.SetProperties(Language.Base.Drive_TransShiftInProcess);
            TransSelectedGearText.SetProperties(Language.Base.Drive_TransSelectedGear);
            TransCurrentGearText.SetProperties(Language.Base.Drive_TransCurrentGear);
            TransInShaftSpeedText.SetProperties(Language.Base.Drive_TransInShaftSpeed);
            TransOutShaftSpeedText.SetProperties(Language.Base.Drive_TransOutShaftSpeed);
            TransTempText.SetProperties(Language.Base.Drive_TransTemperature);
            TransTorqueLockupText.SetProperties(Language.Base.Drive_TransTorqueLockup);
            TransControllingSourceText.SetProperties(Language.Base.Drive_TransControllingSource);
            AftertreatmentTitle.SetProperties(Language.Base.Drive_Aftertreatment);
            DefTempText.SetProperties(Language.Base.Drive_DefTemp);
            DefLevelText.SetProperties(Language.Base.Drive_DefLevel);
            DefConcentrationText.SetProperties(Language.Base.Drive_DefConcentration);
            DefUsedText.SetProperties(Language.Base.Drive_DefUsed);
            DefEconomyText.SetProperties(Language.Base.Drive_DefEconomy);
            DefCapacityText.SetProperties(Language.Base.Drive_DefCapacity);
            DefRemainingText.SetProperties(Language.Base.Drive_DefRemaining);
            DefDistRemainingText.SetProperties(Language.Base.Drive_DefDistRemaining);
            DPFPressureText.SetProperties(Language.Base.Drive_DPFPressure);
            DPFIntakeTempText.SetProperties(Language.Base.Drive_DPFIntakeTemp);
            DPFExhaustTempText.SetProperties(Language.Base.Drive_DPFExhaustTemp);
            DPFAshPercentText.SetProperties(Language.Base.Drive_DPFAshPercent);
            DPFSootPercentText.SetProperties(Language.Base.Drive_DPFSootPercent);
            RegenStateText.SetProperties(Language.Base.Drive_RegenState);
            RegenTimeText.SetProperties(Language.Base.Drive_RegenTime);
            RegenDistanceText.SetProperties(Language.Base.Drive_RegenDistance);
            TransDefButton.SetProperties(Language.Base.Drive_DefButton);

            // Colors
            LineSeparator01.SetColors();
            // Separators are colored individually; each one added to the XAML needs its own call
            // here.
            LineSeparator02.SetColors();
            LineSeparator03.SetColors();
            LineSeparator04.SetColors();
            LineSeparator05.SetColors();
            LineSeparator06.SetColors();
            LineSeparator07.SetColors();

            // Fills the values immediately, so the page does not show empty rows while it waits
            // for the next data update.
            await UpdateGUI();
        }

        /// <summary>
        /// Registers every PID the page needs. If the base connection fails, it returns false
        /// before any PID is sent. Otherwise the result comes from DataConnected once all requests
        /// are queued.
        /// </summary>
        public async override Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect))
            {
                return false;
            }

            // The inherited Pids field is replaced by a new array for each batch. Each array must
            // be sized to exactly the number of entries filled in, or the unset slots would be
            // sent along with the rest.
            Pids = new BFPIDs[24];
            Pids[0] = BFPIDs.RPM;
            Pids[1] = BFPIDs.Speed;
            Pids[2] = BFPIDs.EngineLoad;
            Pids[3] = BFPIDs.AccPedalPos;
            Pids[4] = BFPIDs.EngineTorque;
            Pids[5] = BFPIDs.DriverTorque;
            Pids[6] = BFPIDs.TorqueMode;
            Pids[7] = BFPIDs.AvgFuelEcon;
            Pids[8] = BFPIDs.InstFuelEcon;
            Pids[9] = BFPIDs.HiResFuelUsed;
            Pids[10] = BFPIDs.IntakeTemp;
            Pids[11] = BFPIDs.AirInputTemp;
            Pids[12] = BFPIDs.ExhaustTemp;
            Pids[13] = BFPIDs.IntakePressure;
            Pids[14] = BFPIDs.FuelRate;
            Pids[15] = BFPIDs.FuelLevel;
            Pids[16] = BFPIDs.Distance;
            Pids[17] = BFPIDs.HiResDistance;
            Pids[18] = BFPIDs.TransTemp;
            Pids[19] = BFPIDs.RetarderPercent;
            Pids[20] = BFPIDs.IdleFuelUsed;
            Pids[21] = BFPIDs.IdleHours;
            Pids[22] = BFPIDs.TotalHours;

            // Slot 23 holds one of two fuel-used PIDs. This choice has to match the
            // weight-or-volume unit that RefreshUI picks from the same setting.
            if (App.Settings.Data.UsesGaseousFuel)
            {
                Pids[23] = BFPIDs.GaseousFuelUsed;
            }
            else
            {
                Pids[23] = BFPIDs.FuelUsed;
            }

            // Send PIDs
            await App.CommData.SendPids(Pids);

            // These two PIDs go in a separate batch because they are polled on a timer
            // (RequestTypes.Auto) rather than sent with the plain call used above.
            Pids = new BFPIDs[2];
            Pids[0] = BFPIDs.MaxSpeed;
            Pids[1] = BFPIDs.CruiseControl;

            // Send PIDs with request interval of 1 second
            await App.CommData.SendPids(Pids, RequestInterval, RequestTypes.Auto);

            // Trans/DEF data
            await GetDefTransData();

            // Runs only after the PIDs for whichever Trans or Def section is visible have been
            // added.
            return await DataConnected();
        }

        /// <summary>
        /// Requests the PIDs for whichever section is visible, checking DefLayout first, so at most
        /// one section's set is added. When neither layout is visible, nothing is sent. The Def
        /// branch sends nine PIDs in one batch, then AfterTreatmentInfo on a 3000 ms automatic
        /// interval.
        /// </summary>
        private async Task GetDefTransData()
        {
            if (DefLayout.IsVisible)
            {
                Pids = new BFPIDs[9];
                Pids[0] = BFPIDs.DefTemp;
                Pids[1] = BFPIDs.DefLevel;
                Pids[2] = BFPIDs.DefConcentration;
                Pids[3] = BFPIDs.DPFPressureLoRes;
                Pids[4] = BFPIDs.DPFPressureHiRes;
                Pids[5] = BFPIDs.DPFIntakeTemp;
                Pids[6] = BFPIDs.DPFExhaustTemp;
                Pids[7] = BFPIDs.RegenState;
                Pids[8] = BFPIDs.DPFSootAsh;

                // Send PIDs
                await App.CommData.SendPids(Pids);

                // Send low priority PID
                await App.CommData.SendPid(BFPIDs.AfterTreatmentInfo, RequestInterval * 3, RequestTypes.Auto);
            }
            else if (TransLayout.IsVisible)
            {
                // Transmission1 is sent once as a plain request, while Transmission2 is polled
                // every second.
                await App.CommData.SendPid(BFPIDs.Transmission1);
                await App.CommData.SendPid(BFPIDs.Transmission2, RequestInterval, RequestTypes.Auto);
            }
        }

        /// <summary>
        /// Removes the PIDs of the section that is now hidden. It is meant to run after
        /// ShowTransDefButton has flipped visibility: if DefLayout is now visible, the transmission
        /// PIDs are dropped, and if TransLayout is visible, all ten Def/aftertreatment PIDs are
        /// dropped. It does nothing when neither layout is visible.
        /// </summary>
        private async Task ClearDefTransData()
        {
            if (DefLayout.IsVisible)
            {
                await App.CommData.RemovePid(BFPIDs.Transmission1);
                await App.CommData.RemovePid(BFPIDs.Transmission2);
            }
            else if (TransLayout.IsVisible)
            {
                await App.CommData.RemovePid(BFPIDs.DefTemp);
                await App.CommData.RemovePid(BFPIDs.DefLevel);
                await App.CommData.RemovePid(BFPIDs.DefConcentration);
                await App.CommData.RemovePid(BFPIDs.DPFPressureLoRes);
                await App.CommData.RemovePid(BFPIDs.DPFPressureHiRes);
                await App.CommData.RemovePid(BFPIDs.DPFIntakeTemp);
                await App.CommData.RemovePid(BFPIDs.DPFExhaustTemp);
                await App.CommData.RemovePid(BFPIDs.RegenState);
                await App.CommData.RemovePid(BFPIDs.DPFSootAsh);
                await App.CommData.RemovePid(BFPIDs.AfterTreatmentInfo);
            }
        }

        /// <summary>
        /// Refreshes the page. It returns false without touching anything when the base update
        /// fails. Otherwise it copies every vehicle value into the snapshot fields, awaits the fuel
        /// tank capacity check, and then redraws.
        /// </summary>
        public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
        {
            if (!await base.UpdateGUI(IsFirstTime))
            {
                return false;
            }

            // Get data
            RPM = App.Vehicle.RPM;
            // Every field is copied, including the transmission and Def values whose section may
            // be hidden; ShowTransLayout and ShowDefLayout decide what is actually drawn.
            Speed = App.Vehicle.Speed;
            MaxSpeed = App.Vehicle.MaxSpeed;
            CruiseSpeed = App.Vehicle.CruiseSpeed;
            CruiseSwitch = App.Vehicle.CruiseSwitch;
            ExhaustTemp = App.Vehicle.ExhaustTemp;
            IntakeTemp = App.Vehicle.IntakeTemp;
            BoostPressure = App.Vehicle.BoostPressure;
            EngineLoad = App.Vehicle.EngineLoad;
            EngineTorque = App.Vehicle.EngineTorque;
            DriverTorque = App.Vehicle.DriverTorque;
            TorqueMode = App.Vehicle.TorqueMode;
            Horsepower = App.Vehicle.Horsepower;
            AcceleratorPosition = App.Vehicle.AccPedPos;
            RetarderPercent = App.Vehicle.RetarderPercent;
            Odometer = App.Vehicle.OdometerDistance;

            FuelGauge1 = App.Vehicle.PrimaryFuelLevel;
            FuelGauge2 = App.Vehicle.SecondaryFuelLevel;
            FuelRate = App.Vehicle.FuelRate;
            InstantFuelEconomy = App.Vehicle.ECMInstFuelEcon;
            CalcInstantFuelEconomy = App.Vehicle.InstFuelEcon;
            AverageFuelEconomy = App.Vehicle.ECMAvgFuelEcon;
            CalcAverageFuelEconomy = App.Vehicle.AvgFuelEcon;
            FuelUsed = App.Vehicle.TotalFuelUsed;
            IdleFuelUsed = App.Vehicle.IdleFuelUsed;
            Distance = App.Vehicle.Distance;
            FuelLevel = App.Vehicle.FuelLevel;
            // FuelCapacity is copied before CheckFuelTankCapacity runs below, so any capacity that
            // call sets on App.Vehicle reaches this field only on the next UpdateGUI. The gauge
            // rows in RefreshUI read the Primary and Secondary capacities from App.Vehicle
            // directly.
            FuelCapacity = App.Vehicle.FuelCapacity;
            FuelRemaining = App.Vehicle.FuelRemaining;
            HoursRemaining = App.Vehicle.HoursRemaining;
            DistanceRemaining = App.Vehicle.DistanceRemaining;

            TotalHours = App.Vehicle.TotalHours;
            IdleHours = App.Vehicle.IdleHours;

            TransShiftInProcess = App.Vehicle.TransShiftInProcess;
            TransCurrentGear = App.Vehicle.TransCurrentGear;
            TransSelectedGear = App.Vehicle.TransSelectedGear;
            TransInShaftSpeed = App.Vehicle.TransInShaftSpeed;
            TransOutShaftSpeed = App.Vehicle.TransOutShaftSpeed;
            TransTemp = App.Vehicle.TransTemp;
            TransTorqueLockup = App.Vehicle.TransTorqueLockup;
            TransControllingSource = App.Vehicle.TransControllingSource;

            DefTemp = App.Vehicle.DefTemp;
            DefLevel = App.Vehicle.DefLevel;
            DefConcentration = App.Vehicle.DefConcentration;
            DefUsed = App.Vehicle.DefUsed;
            DefEconomy = App.Vehicle.DefEconomy;
            DefCapacity = App.Vehicle.DefCapacity;
            DefRemaining = App.Vehicle.DefRemaining;
            DefDistRemaining = App.Vehicle.DefDistRemaining;
            DPFIntakePressure = App.Vehicle.DPFIntakePressure;
            DPFIntakeTemp = App.Vehicle.DPFIntakeTemp;
            DPFExhaustTemp = App.Vehicle.DPFExhaustTemp;
            DPFAshPercent = App.Vehicle.DPFAshPercent;
            DPFSootPercent = App.Vehicle.DPFSootPercent;
            RegenState = App.Vehicle.RegenState;
            RegenTime = App.Vehicle.RegenDuration;
            RegenDistance = App.Vehicle.RegenDistance;

            // Set fuel tank capacity
            await App.Vehicle.CheckFuelTankCapacity();

            // Update UI
            RefreshUI();

            return true;
        }

        /// <summary>
        /// Formats each snapshot value with its unit, fills the visible Trans or Def section, and
        /// then applies colors. Several special cases come after the generic SetTextColor calls so
        /// that they override them: regen state, torque mode, horsepower and zero RPM.
        /// </summary>
        private void RefreshUI()
        {
            RPMText.Text = Helper.FormatNumber(RPM, true);
            SpeedText.Text = Helper.FormatNumber(Speed) + Helper.GetUM(UnitOfMeasures.Speed);
            MaxSpeedText.Text = Helper.FormatNumber(MaxSpeed) + Helper.GetUM(UnitOfMeasures.Speed);
            CruiseSpeedText.Text = Helper.FormatNumber(CruiseSpeed) + Helper.GetUM(UnitOfMeasures.Speed);
            CruiseSwitchText.Text = Helper.FormatEnum(CruiseSwitch);
            IntakeTempText.Text = Helper.FormatNumber(IntakeTemp) + Helper.GetUM(UnitOfMeasures.Temp);
            ExhaustTempText.Text = Helper.FormatNumber(ExhaustTemp) + Helper.GetUM(UnitOfMeasures.Temp);
            BoostPressureText.Text = Helper.FormatNumber(BoostPressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
            EngineLoadText.Text = Helper.FormatNumber(EngineLoad, true) + Helper.GetUM(UnitOfMeasures.Percent);
            AcceleratorText.Text = Helper.FormatNumber(AcceleratorPosition, true) + Helper.GetUM(UnitOfMeasures.Percent);
            RetarderPercentText.Text = Helper.FormatNumber(RetarderPercent, true) + Helper.GetUM(UnitOfMeasures.Percent);
            OdometerText.Text = Helper.FormatNumber(Odometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance);
            EngineTorqueText.Text = Helper.FormatNumber(EngineTorque, true) + Helper.GetUM(UnitOfMeasures.Percent);

            // Double check torque range - some calculations are off on the BF
            if (App.Vehicle.MaxTorque > 0)
            {
                // When the vehicle reports a maximum torque, the percentage is followed by an
                // absolute torque in parentheses, computed by App.Vehicle.GetActualTorque.
                EngineTorqueText.Text += " (" + Helper.FormatNumber(App.Vehicle.GetActualTorque(EngineTorque)) + Helper.GetUM(UnitOfMeasures.Torque) + ")";
            }

            // Double check torque range - some calculations are off on the BF
            DriverTorqueText.Text = Helper.FormatNumber(DriverTorque, true) + Helper.GetUM(UnitOfMeasures.Percent);
            if (App.Vehicle.MaxTorque > 0)
            {
                DriverTorqueText.Text += " (" + Helper.FormatNumber(App.Vehicle.GetActualTorque(DriverTorque)) + Helper.GetUM(UnitOfMeasures.Torque) + ")";
            }

            TorqueModeText.Text = Helper.FormatEnum(TorqueMode);
            HorsepowerText.Text = Helper.FormatNumber(Horsepower) + Helper.GetUM(UnitOfMeasures.Horsepower);
            // Gauge 1 shows a percentage, or NotAvailable when PrimaryFuelCapacity is 0 or NotSet,
            // through GetFuelLevel.
            FuelGauge1Text.Text = GetFuelLevel(FuelGauge1, App.Vehicle.PrimaryFuelCapacity);

            // A negative secondary level marks a vehicle without a second gauge. In that case the
            // second row is hidden and " 1" is stripped from its prefix.
            if (FuelGauge2 < 0)
            {
                FuelGauge2Text.IsVisible = false;
                FuelGauge2Text.Prefix = FuelGauge2Text.Prefix.Replace(" 1", "");
            }
            else
            {
                // Any existing " 1" is removed before it is appended, so repeated refreshes do not
                // pile it up. For example, "Fuel Gauge 1" becomes "Fuel Gauge" and then "Fuel
                // Gauge 1" again, rather than "Fuel Gauge 1 1".
                FuelGauge1Text.Prefix = FuelGauge1Text.Prefix.Replace(" 1", "") + " 1";
                FuelGauge2Text.IsVisible = true;
                FuelGauge2Text.Text = GetFuelLevel(FuelGauge2, App.Vehicle.SecondaryFuelCapacity);
            }

            FuelRateText.Text = Helper.FormatNumber(FuelRate, 1, true) + Helper.GetUM(UnitOfMeasures.FuelRate);
            InstantFuelEconomyText.Text = Helper.FormatNumber(InstantFuelEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon);
            CalcInstantFuelEconomyText.Text = Helper.FormatNumber(CalcInstantFuelEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon);
            AverageFuelEconomyText.Text = Helper.FormatNumber(AverageFuelEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon);
            CalcAverageFuelEconomyText.Text = Helper.FormatNumber(CalcAverageFuelEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon);
            // Visibility is reapplied on every refresh, so a change to the Calculate settings
            // shows up at the next update without rebuilding the page.
            CalcInstantFuelEconomyText.IsVisible = App.Settings.Data.CalculateInstantFuelEconomy;
            CalcAverageFuelEconomyText.IsVisible = App.Settings.Data.CalculateFuelEconomy;

            if (App.Settings.Data.UsesGaseousFuel)
            {
                FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Weight);
            }
            else
            {
                FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume);
            }

            IdleFuelUsedText.Text = Helper.FormatNumber(IdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume);
            // The main fuel level uses the snapshot FuelCapacity, so it reads NotAvailable while
            // that capacity is 0 or NotSet.
            FuelLevelText.Text = GetFuelLevel(FuelLevel, FuelCapacity);
            FuelCapacityText.Text = Helper.FormatNumber(FuelCapacity) + Helper.GetUM(UnitOfMeasures.Volume);
            FuelRemainingText.Text = Helper.FormatNumber(FuelRemaining, 1, true) + Helper.GetUM(UnitOfMeasures.Volume);
            HoursRemainingText.Text = Helper.FormatNumber(HoursRemaining, 1, true) + Helper.GetUM(UnitOfMeasures.Hours);
            DistanceRemainingText.Text = Helper.FormatNumber(DistanceRemaining, 1, true) + Helper.GetUM(UnitOfMeasures.Distance);

            // The hour totals are shown as bare numbers, without a unit suffix.
            TotalHoursText.Text = Helper.FormatNumber(TotalHours, 1, true);
            IdleHoursText.Text = Helper.FormatNumber(IdleHours, 1, true);

            // Both calls return at once when their layout is hidden, so only the visible section's
            // text and colors are updated.
            ShowTransLayout();
            ShowDefLayout();

            // Text colors
            Controls.SetTextColor(RPM, RPMText);
            Controls.SetTextColor(Speed, SpeedText);
            Controls.SetTextColor(MaxSpeed, MaxSpeedText);
            Controls.SetTextColor(CruiseSpeed, CruiseSpeedText);
            Controls.SetSwitchStateColor(CruiseSwitchText);
            Controls.SetTextColor(IntakeTemp, IntakeTempText);
            Controls.SetTextColor(ExhaustTemp, ExhaustTempText);
            Controls.SetTextColor(BoostPressure, BoostPressureText);
            Controls.SetTextColor(EngineLoad, EngineLoadText);
            Controls.SetTextColor(EngineTorque, EngineTorqueText);
            Controls.SetTextColor(DriverTorque, DriverTorqueText);
            Controls.SetTextColor(AcceleratorPosition, AcceleratorText);
            Controls.SetTextColor(RetarderPercent, RetarderPercentText);
            Controls.SetTextColor(Odometer, OdometerText);
            Controls.SetTextColor(FuelGauge1, FuelGauge1Text);
            Controls.SetTextColor(FuelGauge2, FuelGauge2Text);
            Controls.SetTextColor(FuelRate, FuelRateText);
            Controls.SetTextColor(FuelLevel, FuelLevelText);
            Controls.SetTextColor(FuelCapacity, FuelCapacityText);
            Controls.SetTextColor(InstantFuelEconomy, InstantFuelEconomyText);
            Controls.SetTextColor(CalcInstantFuelEconomy, CalcInstantFuelEconomyText);
            Controls.SetTextColor(AverageFuelEconomy, AverageFuelEconomyText);
            Controls.SetTextColor(CalcAverageFuelEconomy, CalcAverageFuelEconomyText);
            Controls.SetTextColor(FuelUsed, FuelUsedText);
            Controls.SetTextColor(IdleFuelUsed, IdleFuelUsedText);
            Controls.SetTextColor(FuelRemaining, FuelRemainingText);
            Controls.SetTextColor(HoursRemaining, HoursRemainingText);
            Controls.SetTextColor(DistanceRemaining, DistanceRemainingText);
            Controls.SetTextColor(TotalHours, TotalHoursText);
            Controls.SetTextColor(IdleHours, IdleHoursText);

            // Regen state handled differently than other switch state properties
            if (RegenState == RegenStates.NA)
            {
                // Regen state is colored only by whether it is NA; every other state counts as
                // valid data.
                RegenStateText.TextColor = App.Colors.DataNA;
            }
            else
            {
                RegenStateText.TextColor = App.Colors.DataOk;
            }

            // Same for torque mode...
            if (TorqueModeText.Text == Helper.FormatEnum(SwitchStates.NA))
            {
                TorqueModeText.TextColor = App.Colors.DataNA;
            }
            else
            {
                TorqueModeText.TextColor = App.Colors.DataOk;
            }

            // Horsepower is dependent on other data
            if (EngineTorque == App.ID.NotSet) // N/A
            {
                // When engine torque is NotSet, the horsepower figure copied from the vehicle is
                // replaced by the NotAvailable text. This overrides the text set earlier in this
                // method.
                HorsepowerText.Text = App.Settings.Data.NotAvailable + Helper.GetUM(UnitOfMeasures.Horsepower);
                HorsepowerText.TextColor = App.Colors.DataNA;
            }
            else
            {
                Controls.SetTextColor(Horsepower, HorsepowerText);
            }

            // Zero RPM is flagged with the warning color, overriding the color SetTextColor gave
            // the RPM row above.
            if (RPM == 0)
            {
                RPMText.TextColor = App.Colors.DataWarning;
            }
        }

        /// <summary>
        /// Uses the capacity only as a gate: it returns the NotAvailable setting when the capacity
        /// is 0 or NotSet, and otherwise formats the level itself as a percentage. For example, a
        /// level of 40 with a capacity of 0 gives NotAvailable, while the same level with a
        /// capacity of 150 gives 40 formatted with the percent unit.
        /// </summary>
        private string GetFuelLevel(double FuelLevel, double FuelCapacity)
        {
            if (FuelCapacity == 0 || FuelCapacity == App.ID.NotSet)
            {
                return App.Settings.Data.NotAvailable;
            }

            return Helper.FormatNumber(FuelLevel) + Helper.GetUM(UnitOfMeasures.Percent);
        }

        /// <summary>
        /// Fills and colors the Def/aftertreatment rows. It returns at once when DefLayout is
        /// hidden, which keeps refreshes cheap while the transmission section is shown.
        /// </summary>
        private void ShowDefLayout()
        {
            if (!DefLayout.IsVisible)
            {
                return;
            }

            DefLayout.IsVisible = true;
            // The level gate uses App.Vehicle.DefCapacity directly rather than the snapshot field,
            // so it reflects any capacity set by CheckDefTankCapacity since the last UpdateGUI.
            DefLevelText.Text = GetFuelLevel(DefLevel, App.Vehicle.DefCapacity);
            DefTempText.Text = Helper.FormatNumber(DefTemp) + Helper.GetUM(UnitOfMeasures.Temp);
            DefConcentrationText.Text = Helper.FormatNumber(DefConcentration, 1, true) + Helper.GetUM(UnitOfMeasures.Percent);
            DefUsedText.Text = Helper.FormatNumber(DefUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume);
            DefEconomyText.Text = Helper.FormatNumber(DefEconomy, 1, true) + Helper.GetUM(UnitOfMeasures.FuelEcon);
            DefCapacityText.Text = Helper.FormatNumber(DefCapacity) + Helper.GetUM(UnitOfMeasures.Volume);
            DefRemainingText.Text = Helper.FormatNumber(DefRemaining, 1, true) + Helper.GetUM(UnitOfMeasures.Volume);
            DefDistRemainingText.Text = Helper.FormatNumber(DefDistRemaining, 1, true) + Helper.GetUM(UnitOfMeasures.Distance);
            DPFPressureText.Text = Helper.FormatNumber(DPFIntakePressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
            DPFIntakeTempText.Text = Helper.FormatNumber(DPFIntakeTemp) + Helper.GetUM(UnitOfMeasures.Temp);
            DPFExhaustTempText.Text = Helper.FormatNumber(DPFExhaustTemp) + Helper.GetUM(UnitOfMeasures.Temp);
            // The short ash and soot percentages are cast to double to use the overload that takes
            // decimal places.
            DPFAshPercentText.Text = Helper.FormatNumber((double)DPFAshPercent, 1, true) + Helper.GetUM(UnitOfMeasures.Percent);
            DPFSootPercentText.Text = Helper.FormatNumber((double)DPFSootPercent, 1, true) + Helper.GetUM(UnitOfMeasures.Percent);
            RegenStateText.Text = Helper.FormatEnum(RegenState);
            // RegenTime is a count of seconds, which FormatDurationSeconds turns into a duration
            // text before the time unit is added.
            RegenTimeText.Text = Helper.FormatDurationSeconds(RegenTime) + Helper.GetUM(UnitOfMeasures.Time);
            RegenDistanceText.Text = Helper.FormatNumber(RegenDistance) + Helper.GetUM(UnitOfMeasures.Distance);

            // Text colors
            Controls.SetTextColor(DefTemp, DefTempText);
            Controls.SetTextColor(DefLevel, DefLevelText);
            Controls.SetTextColor(DefConcentration, DefConcentrationText);
            Controls.SetTextColor(DefUsed, DefUsedText);
            Controls.SetTextColor(DefEconomy, DefEconomyText);
            Controls.SetTextColor(DefCapacity, DefCapacityText);
            Controls.SetTextColor(DefRemaining, DefRemainingText);
            Controls.SetTextColor(DefDistRemaining, DefDistRemainingText);
            Controls.SetTextColor(DPFIntakePressure, DPFPressureText);
            Controls.SetTextColor(DPFIntakeTemp, DPFIntakeTempText);
            Controls.SetTextColor(DPFExhaustTemp, DPFExhaustTempText);
            Controls.SetTextColor(DPFAshPercent, DPFAshPercentText);
            Controls.SetTextColor(DPFSootPercent, DPFSootPercentText);
            Controls.SetTextColor(RegenTime, RegenTimeText);
            Controls.SetTextColor(RegenDistance, RegenDistanceText);
        }

        /// <summary>
        /// Fills and colors the transmission rows, returning at once when TransLayout is hidden.
        /// </summary>
        private void ShowTransLayout()
        {
            if (!TransLayout.IsVisible)
            {
                return;
            }

            TransLayout.IsVisible = true;
            TransShiftInProcessText.Text = Helper.FormatEnum(TransShiftInProcess);
            // Gear strings go through FormatStringNA, and SetTextColorNA below colors those rows
            // from the resulting text rather than from a number.
            TransCurrentGearText.Text = Helper.FormatStringNA(TransCurrentGear);
            TransSelectedGearText.Text = Helper.FormatStringNA(TransSelectedGear);
            TransInShaftSpeedText.Text = Helper.FormatNumber(TransInShaftSpeed, true);
            TransOutShaftSpeedText.Text = Helper.FormatNumber(TransOutShaftSpeed, true);
            TransTempText.Text = Helper.FormatNumber(TransTemp) + Helper.GetUM(UnitOfMeasures.Temp);
            TransTorqueLockupText.Text = Helper.FormatEnum(TransTorqueLockup);
            // The controlling source number is shown as the source description from FaultCodes
            // rather than as a raw number.
            TransControllingSourceText.Text = FaultCodes.GetSourceDescription(TransControllingSource, false);

            // Text colors
            Controls.SetSwitchStateColor(TransShiftInProcessText);
            Controls.SetTextColorNA(TransCurrentGearText);
            Controls.SetTextColorNA(TransSelectedGearText);
            Controls.SetTextColor(TransInShaftSpeed, TransInShaftSpeedText);
            Controls.SetTextColor(TransOutShaftSpeed, TransOutShaftSpeedText);
            Controls.SetTextColor(TransTemp, TransTempText);
            Controls.SetSwitchStateColor(TransTorqueLockupText);
            // The color is still based on the raw source number, not on the description text.
            Controls.SetTextColor(TransControllingSource, TransControllingSourceText);
        }

        /// <summary>
        /// Shows the button and flips which section is visible. The button text names the other
        /// section, so it always offers a switch away from the current one. When the Def section
        /// becomes visible, the DEF tank capacity is checked so that GetFuelLevel has a capacity to
        /// test against.
        /// </summary>
        private async Task ShowTransDefButton()
        {
            TransDefButton.IsVisible = true;

            if (DefLayout.IsVisible)
            {
                DefLayout.IsVisible = false;
                TransLayout.IsVisible = true;
                // Changing to the transmission view makes the button offer the Def view.
                TransDefButton.Text = Language.Base.Drive_DefButton;
            }
            else
            {
                TransLayout.IsVisible = false;
                DefLayout.IsVisible = true;
                TransDefButton.Text = Language.Base.Drive_TransButton;

                // Set capacity for DEF
                await App.Vehicle.CheckDefTankCapacity();
            }
        }

        /// <summary>
        /// The order matters. The visibility flip must come first, because ClearDefTransData then
        /// removes the now-hidden section's PIDs and GetDefTransData adds the now-visible one's.
        /// For example, leaving the Def view removes the ten Def/aftertreatment PIDs and sends
        /// Transmission1, plus Transmission2 polled every second.
        /// </summary>
        private async void TransDefButton_Clicked(object sender, EventArgs e)
        {
            await ShowTransDefButton();
            await ClearDefTransData();
            await GetDefTransData();
        }

        #endregion
    }
}
