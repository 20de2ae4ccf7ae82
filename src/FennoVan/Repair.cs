/*
 * Shows a repair page of live engine, vehicle, coolant, brake and cruise-control readings taken
 * from App.Vehicle. ConnectData asks App.CommData for the readings in two groups. UpdateGUI copies
 * the current App.Vehicle values into the page's fields, and RefreshUI turns those fields into
 * label text with units and a status colour. ShowPage sets each label from the language strings
 * and then calls UpdateGUI, so values are filled in as soon as the page appears. Each override
 * calls its base method first and stops with false if that fails.
 */
namespace FennoVan;

public partial class Repair : BasePage
{
  /// <summary>
  /// temporary storage of variables
  /// </summary>
  int RPM; double Speed; short PctLoad; double OilPressure; double FuelPressure;
  double BoostPressure; double CrankcasePressure; double OilTemp; double TransTemp; 
  double IntakeTemp; double AmbientTemp; double ExhaustTemp; double RetarderTemp; double BarPressure;
  SwitchStates ClutchSwitch; SwitchStates BrakeSwitch;
  short AcceleratorPosition; short ThrottlePosition;
  SwitchStates ParkBrakeSwitch;
  double BatteryPotential;
  double Distance; double Odometer;
  double CoolantLevel; double CoolantTemp; double CoolantPressure;
  FanStates FanState; short FanSpeed;
  double BrakeAppPressure; double BrakePrimaryPressure; double BrakeSecondaryPressure;
  short CruiseSpeed; SwitchStates CruiseActive; SwitchStates CruiseSwitch; SwitchStates CruiseSet; 
  SwitchStates CruiseCoast; SwitchStates CruiseResume; SwitchStates CruiseAccel; CruiseStates CruiseState;
  /// <summary>
  /// Controls.PrefixWidthPercent is set before InitializeComponent, so the value is already in
  /// place while the page's controls are built.
  /// </summary>
  public Repair()
  {
    Controls.PrefixWidthPercent= 50;
    InitializeComponent();
  }
  /// <summary>
  /// Returns false without touching the page when the base start fails. Outside demo mode the
  /// labels are filled at once. App.GPS.UpdateGUI is set on every successful start, demo or not.
  /// </summary>
  public override async Task<bool> OnStart()
  {
    if (!await base.OnStart()) { return false; }
    // In demo mode this first refresh is skipped, but ShowPage still calls UpdateGUI.
    if (!App.IsDemoMode) {  await UpdateGUI(); }
    App.GPS.UpdateGUI= true;
    return true;
  }
  /// <summary>
  /// The passed page and scroll view are ignored; the base always gets this page and its own
  /// PageScrollView, with ScrollToTop left at its default.
  /// </summary>
  public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
  {
    await base.ShowPage(this, this.PageScrollView);
    PageTitle.SetProperties(Title);
    EngineTitle.SetProperties(Language.Base.Repair_Engine);
    RPMText.SetProperties(Language.Base.Repair_RPM);
    SpeedText.SetProperties(Language.Base.Repair_Speed);
    PCTLoadText.SetProperties(Language.Base.Repair_EngineLoad);
    OilPressureText.SetProperties(Language.Base.Repair_OilPressure);
    FuelPressureText.SetProperties(Language.Base.Repair_FuelPressure);
    BoostPressureText.SetProperties(Language.Base.Repair_BoostPressure);
    CrankcasePressureText.SetProperties(Language.Base.Repair_CrankcasePressure);
    OilTempText.SetProperties(Language.Base.Repair_OilTemp);
    TransTempText.SetProperties(Language.Base.Repair_TransTemp);
    IntakeTempText.SetProperties(Language.Base.Repair_IntakeTemp);
    AmbientTempText.SetProperties(Language.Base.Repair_AmbientTemp);
    ExhaustTempText.SetProperties(Language.Base.Repair_ExhaustTemp);
    RetarderTempText.SetProperties(Language.Base.Repair_RetarderTemp);
    BarPressureText.SetProperties(Language.Base.Repair_BarPressure);
    // The vehicle title comes from a template: the "#Vehicle#" token is replaced with
    // App.VehicleType, and the rest of the string is kept.
    VehicleTitle.SetProperties(Language.Base.Repair_Vehicle.Replace("#Vehicle#", App.VehicleType));
    ClutchSwitchText.SetProperties(Language.Base.Repair_Clutch);
    BrakeSwitchText.SetProperties(Language.Base.Repair_Brake);
    AcceleratorText.SetProperties(Language.Base.Repair_Accelerator);
    ThrottleText.SetProperties(Language.Base.Repair_Throttle);
    ParkBrakeText.SetProperties(Language.Base.Repair_ParkBrake);
    BatteryText.SetProperties(Language.Base.Repair_Battery);
    DistanceText.SetProperties(Language.Base.Repair_Distance);
    OdometerText.SetProperties(Language.Base.Repair_Odometer);
    CoolantTitle.SetProperties(Language.Base.Repair_Coolant);
    CoolantTempText.SetProperties(Language.Base.Repair_CoolantTemp);
    CoolantLevelText.SetProperties(Language.Base.Repair_CoolantLevel);
    CoolantPressureText.SetProperties(Language.Base.Repair_CoolantPressure);
    FanStateText.SetProperties(Language.Base.Repair_FanState);
    FanSpeedText.SetProperties(Language.Base.Repair_FanSpeed);
    BrakesTitle.SetProperties(Language.Base.Repair_Brakes);
    BrakePressureText.SetProperties(Language.Base.Repair_BrakePressure);
    BrakePrimaryText.SetProperties(Language.Base.Repair_BrakePrimary);
    BrakeSecondaryText.SetProperties(Language.Base.Repair_BrakeSecondary);
    CruiseTitle.SetProperties(Language.Base.Repair_Cruise);
    CruiseSpeedText.SetProperties(Language.Base.Repair_CruiseSpeed);
    CruiseActiveText.SetProperties(Language.Base.Repair_CruiseActive);
    CruiseSwitchText.SetProperties(Language.Base.Repair_CruiseOn);
    CruiseSetText.SetProperties(Language.Base.Repair_CruiseSet);
    CruiseCoastText.SetProperties(Language.Base.Repair_CruiseCoast);
    CruiseResumeText.SetProperties(Language.Base.Repair_CruiseResume);
    CruiseAccelText.SetProperties(Language.Base.Repair_CruiseAccel);
    CruiseStateText.SetProperties(Language.Base.Repair_CruiseState);
    // The four separators get their colours here, alongside the label setup.
    LineSeparator01.SetColors(); LineSeparator02.SetColors(); LineSeparator03.SetColors(); LineSeparator04.SetColors();
    // Runs after every label is set up, so the value text from RefreshUI is written last.
    await UpdateGUI();
  }
  /// <summary>
  /// Subscribes to readings only after the base connection succeeds, in two batches. The first
  /// batch holds the 26 measured values and uses SendPids' default settings. The second holds the
  /// five on/off and state values, sent with 1000 and RequestTypes.Auto. The result comes from
  /// DataConnected.
  /// </summary>
  public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect= true)
  {
    if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect)) { return false; }
    // The array size must match the highest index used below, 0 to 25. Adding an id means growing
    // the size as well, or the assignment throws IndexOutOfRangeException.
    Pids = new BFPIDs[26];
    Pids [0] = BFPIDs.RPM; Pids[1] = BFPIDs.Speed; Pids[2] = BFPIDs.EngineLoad; Pids[3] = BFPIDs.FanSpeed; Pids[4] = BFPIDs.OilTemp;
    Pids[5] = BFPIDs.CoolantLevel; Pids[6] = BFPIDs.CoolantTemp; Pids[7] = BFPIDs.CoolantPressure; Pids[8] = BFPIDs.OilPressure;
    Pids[9] = BFPIDs.FuelPressure; Pids[10] = BFPIDs.BarPressure; Pids[11] = BFPIDs.IntakePressure; Pids[12] = BFPIDs.CrankcasePressure;
    Pids[13] = BFPIDs.IntakeTemp; Pids[14] = BFPIDs.AirInputTemp; Pids[15] = BFPIDs.TransTemp; Pids[16] = BFPIDs.ExhaustTemp;
    Pids[17] = BFPIDs.RetarderTemp; Pids[18] = BFPIDs.AmbientAirTemp; Pids[19] = BFPIDs.AccPedalPos; Pids[20] = BFPIDs.ThrottlePos;
    Pids[21] = BFPIDs.BatteryVoltage; Pids[22] = BFPIDs.BrakeAirPressure;  Pids[23] = BFPIDs.Odometer;
    Pids[24] = BFPIDs.Distance; Pids[25] = BFPIDs.HiResDistance;
    await App.CommData.SendPids(Pids);
    // The shared Pids field is replaced here, so after this method it holds only the five-entry
    // second batch.
    Pids= new BFPIDs[5];
    Pids [0] = BFPIDs.FanState; Pids [1] = BFPIDs.BrakeSwitch; Pids[2] = BFPIDs.ClutchSwitch; Pids[3] = BFPIDs.ParkingBrake; Pids[4] = BFPIDs.CruiseControl;
    await App.CommData.SendPids(Pids, 1000, RequestTypes.Auto);
    return await DataConnected();
  }
  /// <summary>
  /// If the base refresh returns false, the fields keep their old values and RefreshUI is not
  /// called.
  /// </summary>
  public override async Task<bool> UpdateGUI(bool IsFirstTime= false)
  {
    if (!await base.UpdateGUI(IsFirstTime)) { return false; }
    // App.Vehicle.EngineLoad is stored in a short, App.Vehicle.AccPedPos and ThrottlePos likewise
    // in shorts, so RefreshUI formats these as whole numbers.
    RPM = App.Vehicle.RPM; Speed = App.Vehicle.Speed; PctLoad= App.Vehicle.EngineLoad; 
    OilPressure= App.Vehicle.OilPressure; FuelPressure = App.Vehicle.FuelPressure; BoostPressure = App.Vehicle.BoostPressure; 
    CrankcasePressure= App.Vehicle.CrankcasePressure;
    OilTemp= App.Vehicle.OilTemp; TransTemp= App.Vehicle.TransTemp; IntakeTemp= App.Vehicle.IntakeTemp; AmbientTemp= App.Vehicle.AmbientTemp;
    ExhaustTemp= App.Vehicle.ExhaustTemp; RetarderTemp= App.Vehicle.RetarderTemp; BarPressure= App.Vehicle.BarPressure;
    ClutchSwitch = App.Vehicle.ClutchSwitch; BrakeSwitch = App.Vehicle.BrakeSwitch;
    AcceleratorPosition= App.Vehicle.AccPedPos; ThrottlePosition= App.Vehicle.ThrottlePos;
    ParkBrakeSwitch = App.Vehicle.ParkBrakeSwitch;
    BatteryPotential = App.Vehicle.BatteryPotential;
    Distance = App.Vehicle.Distance; Odometer= App.Vehicle.Odometer;
    CoolantLevel = App.Vehicle.CoolantLevel; CoolantTemp= App.Vehicle.CoolantTemp; CoolantPressure= App.Vehicle.CoolantPressure;
    FanState = App.Vehicle.FanState; FanSpeed = App.Vehicle.FanSpeed;
    BrakeAppPressure = App.Vehicle.BrakeAppPressure; BrakePrimaryPressure= App.Vehicle.BrakePrimaryPressure;
    BrakeSecondaryPressure = App.Vehicle.BrakeSecondaryPressure;
    CruiseSpeed = App.Vehicle.CruiseSpeed; CruiseActive= App.Vehicle.CruiseActive; CruiseSwitch= App.Vehicle.CruiseSwitch;
    CruiseSet = App.Vehicle.CruiseSet; CruiseCoast= App.Vehicle.CruiseCoast; CruiseResume= App.Vehicle.CruiseResume;
    CruiseAccel= App.Vehicle.CruiseAccel; CruiseState= App.Vehicle.CruiseState;
    RefreshUI();
    return true;
  }
  /// <summary>
  /// First writes every value label with its unit text from Helper.GetUM. Then it sets a default
  /// colour for each numeric label through Controls.SetTextColor, and afterwards overrides those
  /// colours for readings of zero or out of range. That order matters: the overrides must come
  /// after SetTextColor, or the defaults would cover them.
  /// </summary>
  void RefreshUI()
  {
    RPMText.Text = Helper.FormatNumber(RPM, true);
    SpeedText.Text = Helper.FormatNumber(Speed) + Helper.GetUM(UnitOfMeasures.Speed);
    PCTLoadText.Text = Helper.FormatNumber(PctLoad, true) + Helper.GetUM(UnitOfMeasures.Percent);
    OilPressureText.Text = Helper.FormatNumber(OilPressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
    FuelPressureText.Text= Helper.FormatNumber(FuelPressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
    BoostPressureText.Text = Helper.FormatNumber(BoostPressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
    CrankcasePressureText.Text = Helper.FormatNumber(CrankcasePressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
    OilTempText.Text = Helper.FormatNumber(OilTemp) + Helper.GetUM(UnitOfMeasures.Temp);
    TransTempText.Text = Helper.FormatNumber(TransTemp) + Helper.GetUM(UnitOfMeasures.Temp);
    IntakeTempText.Text = Helper.FormatNumber(IntakeTemp, true, true) + Helper.GetUM(UnitOfMeasures.Temp);
    AmbientTempText.Text= Helper.FormatNumber(AmbientTemp, true, true) + Helper.GetUM(UnitOfMeasures.Temp);
    ExhaustTempText.Text= Helper.FormatNumber(ExhaustTemp) + Helper.GetUM(UnitOfMeasures.Temp);
    RetarderTempText.Text= Helper.FormatNumber(RetarderTemp) + Helper.GetUM(UnitOfMeasures.Temp);
    BarPressureText.Text= Helper.FormatNumber(BarPressure, 2, true) + Helper.GetUM(UnitOfMeasures.Barometer);
    // Metric units show the barometric value with Helper's default formatting. Otherwise it uses
    // two decimals, for example a stored 29.92 shows as 29.92 rather than rounded. This branch
    // decides the final text, whatever the line above wrote.
    if (App.Vehicle.IsMetric) {  BarPressureText.Text = Helper.FormatNumber(BarPressure) + Helper.GetUM(UnitOfMeasures.Barometer); }
    else { BarPressureText.Text = Helper.FormatNumber(BarPressure, 2, true) + Helper.GetUM(UnitOfMeasures.Barometer); }
    ClutchSwitchText.Text = Helper.FormatEnum(ClutchSwitch);
    BrakeSwitchText.Text = Helper.FormatEnum(BrakeSwitch);
    AcceleratorText.Text= Helper.FormatNumber(AcceleratorPosition, true) + Helper.GetUM(UnitOfMeasures.Percent);
    ThrottleText.Text= Helper.FormatNumber(ThrottlePosition, true) + Helper.GetUM(UnitOfMeasures.Percent);
    ParkBrakeText.Text = Helper.FormatEnum(ParkBrakeSwitch);
    BatteryText.Text = Helper.FormatNumber(BatteryPotential, 1, true) + Helper.GetUM(UnitOfMeasures.Volts);
    DistanceText.Text = Helper.FormatNumber(Distance, 1, true) + Helper.GetUM(UnitOfMeasures.Distance);
    OdometerText.Text = Helper.FormatNumber(Odometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance);
    CoolantTempText.Text = Helper.FormatNumber(CoolantTemp) + Helper.GetUM(UnitOfMeasures.Temp);
    CoolantLevelText.Text = Helper.FormatNumber(CoolantLevel) + Helper.GetUM(UnitOfMeasures.Percent);
    CoolantPressureText.Text = Helper.FormatNumber(CoolantPressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
    FanStateText.Text = Helper.FormatEnum(FanState);
    FanSpeedText.Text= Helper.FormatNumber(FanSpeed, true) + Helper.GetUM(UnitOfMeasures.Percent);
    BrakePressureText.Text = Helper.FormatNumber(BrakeAppPressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
    BrakePrimaryText.Text= Helper.FormatNumber(BrakePrimaryPressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
    BrakeSecondaryText.Text = Helper.FormatNumber(BrakeSecondaryPressure, 1, true) + Helper.GetUM(UnitOfMeasures.Pressure);
    CruiseSpeedText.Text = Helper.FormatNumber(CruiseSpeed, true) + Helper.GetUM(UnitOfMeasures.Speed);
    CruiseActiveText.Text = Helper.FormatEnum(CruiseActive);
    CruiseSwitchText.Text = Helper.FormatEnum(CruiseSwitch);
    CruiseSetText.Text= Helper.FormatEnum(CruiseSet);
    CruiseCoastText.Text = Helper.FormatEnum(CruiseCoast);
    CruiseResumeText.Text = Helper.FormatEnum(CruiseResume);
    CruiseAccelText.Text = Helper.FormatEnum(CruiseAccel);
    CruiseStateText.Text = Helper.FormatEnum(CruiseState);
    // These calls set only the base colour of each numeric label; the zero checks below may change
    // it again.
    Controls.SetTextColor(RPM, RPMText); Controls.SetTextColor(Speed, SpeedText);
    Controls.SetTextColor(CruiseSpeed, CruiseSpeedText);
    Controls.SetTextColor(CoolantTemp, CoolantTempText); Controls.SetTextColor(CoolantLevel, CoolantLevelText);
    Controls.SetTextColor(CoolantPressure, CoolantPressureText);
    Controls.SetTextColor(AcceleratorPosition, AcceleratorText); Controls.SetTextColor(ThrottlePosition, ThrottleText);
    Controls.SetTextColor(BatteryPotential, BatteryText);
    Controls.SetTextColor(OilPressure, OilPressureText); Controls.SetTextColor(FuelPressure, FuelPressureText);
    Controls.SetTextColor(BoostPressure, BoostPressureText); Controls.SetTextColor(CrankcasePressure, CrankcasePressureText);
    Controls.SetTextColor(OilTemp, OilTempText); Controls.SetTextColor(TransTemp, TransTempText); 
    Controls.SetTextColor(IntakeTemp, IntakeTempText); Controls.SetTextColor(AmbientTemp, AmbientTempText);
    Controls.SetTextColor(ExhaustTemp, ExhaustTempText); Controls.SetTextColor(RetarderTemp, RetarderTempText); 
    Controls.SetTextColor(BarPressure, BarPressureText); Controls.SetTextColor(BrakeAppPressure, BrakePressureText);
    Controls.SetTextColor(BrakePrimaryPressure, BrakePrimaryText); Controls.SetTextColor(BrakeSecondaryPressure, BrakeSecondaryText);
    Controls.SetTextColor(PctLoad, PCTLoadText);
    Controls.SetTextColor(Distance, DistanceText); Controls.SetTextColor(Odometer, OdometerText);
    Controls.SetTextColor(FanSpeed, FanSpeedText);
    // A reading of exactly zero is marked DataWarning. Coolant level at zero is marked
    // DataCritical instead.
    if (RPM==0) { RPMText.TextColor= App.Colors.DataWarning; }
    if (Speed==0) { SpeedText.TextColor= App.Colors.DataWarning;}
    if (CruiseSpeed==0) { CruiseSpeedText.TextColor= App.Colors.DataWarning; }
    if (CoolantLevel==0) { CoolantLevelText.TextColor= App.Colors.DataCritical; }
    if (CoolantPressure==0) { CoolantPressureText.TextColor= App.Colors.DataWarning; }
    if (AcceleratorPosition ==0) { AcceleratorText.TextColor= App.Colors.DataWarning; }
    if (ThrottlePosition==0) { ThrottleText.TextColor= App.Colors.DataWarning; }
    // Battery voltage from 0 up to, but not including, 12 is critical. For example, 11.8 turns
    // DataCritical, while 12.0 keeps its SetTextColor colour, and so does any negative value,
    // which this check skips.
    if (BatteryPotential>=0 && BatteryPotential<12) { BatteryText.TextColor= App.Colors.DataCritical; }
    if (OilPressure==0) { OilPressureText.TextColor= App.Colors.DataWarning; }
    if (FuelPressure==0) { FuelPressureText.TextColor= App.Colors.DataWarning; }
    if (BoostPressure==0) { BoostPressureText.TextColor= App.Colors.DataWarning; }
    if (BrakeAppPressure==0) { BrakePressureText.TextColor= App.Colors.DataWarning; }
    if (BrakePrimaryPressure==0) { BrakePrimaryText.TextColor= App.Colors.DataWarning; }
    if (BrakeSecondaryPressure==0) { BrakeSecondaryText.TextColor= App.Colors.DataWarning; }
    if (PctLoad ==0 ) { PCTLoadText.TextColor= App.Colors.DataWarning; }
    // The odometer check runs only for non-negative readings. It compares the odometer with the
    // Distance reading, ignoring which one is larger. Example: Odometer 120000 and Distance 114500
    // give a gap of 5500, which is above 4000, so the label turns DataWarning. A gap of 12000
    // would be DataCritical. A gap of exactly 4000 keeps its earlier colour.
    if (Odometer>=0) 
    { 
      double DistBetween= Math.Abs(Odometer- Distance);
      if (DistBetween> 10000) { OdometerText.TextColor= App.Colors.DataCritical; }
      else if (DistBetween > 4000) { OdometerText.TextColor = App.Colors.DataWarning; }
    }
    // Each switch-style label is passed to SetSwitchStateColor only after its text was written
    // above, so its text is already up to date.
    Controls.SetSwitchStateColor(BrakeSwitchText);
    Controls.SetSwitchStateColor(ClutchSwitchText);
    Controls.SetSwitchStateColor(ParkBrakeText);
    Controls.SetSwitchStateColor(CruiseActiveText);
    Controls.SetSwitchStateColor(CruiseSwitchText);
    Controls.SetSwitchStateColor(CruiseSetText);
    Controls.SetSwitchStateColor(CruiseCoastText);
    Controls.SetSwitchStateColor(CruiseResumeText);
    Controls.SetSwitchStateColor(CruiseAccelText);
    // Cruise state has only two colours: DataNA for CruiseStates.NA, and DataOk for every other
    // state.
    if (CruiseState== CruiseStates.NA) { CruiseStateText.TextColor= App.Colors.DataNA; }
    else { CruiseStateText.TextColor= App.Colors.DataOk;}
    // Fan state is coloured by comparing the label's displayed text with Helper.FormatEnum output,
    // not by the enum value. Off gives DataWarning, text equal to the formatted SwitchStates.NA
    // gives DataNA, and anything else gives DataOk, so any change to FormatEnum's output changes
    // this result.
    if (FanStateText.Text == Helper.FormatEnum(FanStates.Off)) { FanStateText.TextColor= App.Colors.DataWarning; }
    else if (FanStateText.Text == Helper.FormatEnum(SwitchStates.NA)) { FanStateText.TextColor= App.Colors.DataNA; }
    else { FanStateText.TextColor= App.Colors.DataOk;}
  }
}
