/*
 * Holds the latest vehicle readings as public fields, each starting at the App.ID.NotSet sentinel
 * or an NA enum value until a reading is written. Tire readings live in nested TireClass objects,
 * which store metric values and convert them to imperial on read when App.Vehicle.IsMetric is
 * false. Initialize resets the readings, rebuilds the fault, freeze-frame and tire collections,
 * and recounts TPMS axles and tires into App.Vehicle from App.Settings. The constructor runs
 * Initialize, so App.Vehicle and App.Settings must exist before a VehicleData is created.
 * InitializeKeyOff zeroes or restores only readings already received, and AddDemoFaults fills
 * sample faults, each with a matching freeze frame.
 */
namespace FennoVan
{
  public class VehicleData
  {
    /// <summary>
    /// One tire's readings. The backing fields keep metric units (pressure in kPa, temperature in
    /// Celsius, leakage in Pa, going by the conversion constants), and each getter converts on
    /// every read, so changing App.Vehicle.IsMetric changes the returned values without rewriting
    /// anything.
    /// </summary>
    public class TireClass
    {
      public bool IsTrailer = false;
      public bool IsFrontTrailerAxle = false;
      public int Axle = App.ID.NotSet;
      public int Number = App.ID.NotSet;

      /// <summary>
      /// These start at App.ID.NotSet, an integer sentinel stored in a double; the getters compare
      /// against it exactly, so a real reading must never equal it.
      /// </summary>
      private double _Pressure = App.ID.NotSet;
      private double _Temperature = App.ID.NotSet;
      private double _LeakageRate = App.ID.NotSet;
      public double Pressure
      {
        get
        {
          // The sentinel is returned unconverted, so callers can still test for NotSet in imperial
          // mode; scaling it would turn "no data" into a plausible-looking number.
          if (_Pressure == App.ID.NotSet) return App.ID.NotSet;

          if ((App.Vehicle.IsMetric)) return _Pressure;

          // For example, a stored 100 kPa comes back as 100 * Const.KpaToPsi when the vehicle is
          // not metric. The setter stores the value as given, so writers must always supply kPa.
          return (_Pressure * Const.KpaToPsi);
        }
        set { _Pressure = value; }
      }

      public double Temperature
      {
        get
        {
          if (_Temperature == App.ID.NotSet) return App.ID.NotSet;

          if ((App.Vehicle.IsMetric)) return _Temperature;
          // The stored value is treated as Celsius and converted through Helper only when not
          // metric, so writers must supply Celsius.
          return Helper.CelciusToFarenheit(_Temperature);
        }
        set { _Temperature = value; }
      }

      public double LeakageRate
      {
        get
        {
          if (_LeakageRate == App.ID.NotSet) return App.ID.NotSet;
          if ((App.Vehicle.IsMetric)) return _LeakageRate;
          // Same pattern as Pressure, but with Const.PaToPsi, so the stored leakage rate is
          // expected in Pa.
          return (_LeakageRate * Const.PaToPsi);
        }
        set { _LeakageRate = value; }
      }

      public TireStatuses Status = TireStatuses.NA;
      public TireSensorStatuses SensorStatus = TireSensorStatuses.NA;
      public TireTemperatureStatuses TemperatureStatus = TireTemperatureStatuses.NA;
      public TireElectricalFaults ElectricalFault = TireElectricalFaults.NA;
      public TirePressureLevels PressureLevel = TirePressureLevels.NA;
    }

    #region VehicleData Properties

    //Tires
    public Vehicle.Identification Engine;
    public Vehicle.Identification CabBody;
    public Vehicle.Identification Brakes;
    public Vehicle.Identification Transmission;
    /// <summary>
    /// Created in Initialize with a fixed 24 entries, all already constructed, whatever the TPMS
    /// axle settings say, so indexing up to 23 never hits null.
    /// </summary>
    public TireClass[] Tires;
    /// <summary>
    /// Cleared to false by Initialize; nothing in this class sets it true.
    /// </summary>
    public bool IsTireDataError = false;

    //Speeds and Distances/Odometers
    public short RPM = App.ID.NotSet;
    public double Speed = App.ID.NotSet;
    public short LoResMaxSpeed = App.ID.NotSet;
    public short HiResMaxSpeed = App.ID.NotSet;
    public double LoResDistance = App.ID.NotSet;
    public double HiResDistance = App.ID.NotSet;
    public double HiResOdometer = App.ID.NotSet;
    public double LoResOdometer = App.ID.NotSet;
    public short CruiseSpeed = App.ID.NotSet;

    public SwitchStates CruiseActive = SwitchStates.NA;

    // cruise button switches
    public SwitchStates CruiseSwitch = SwitchStates.NA;
    public SwitchStates CruiseSet = SwitchStates.NA;
    public SwitchStates CruiseCoast = SwitchStates.NA;
    public SwitchStates CruiseResume = SwitchStates.NA;
    public SwitchStates CruiseAccel = SwitchStates.NA;
    public CruiseStates CruiseState = CruiseStates.NA;

    //Fuel Usage - Light Fuel
    public double IdleFuelUsed = App.ID.NotSet;
    public double LoResFuelUsed = App.ID.NotSet;
    public double HiResFuelUsed = App.ID.NotSet;
    public double GaseousFuelUsed = App.ID.NotSet;
    public double DefUsed = App.ID.NotSet;
    public double PrimaryFuelLevel = App.ID.NotSet;
    public double SecondaryFuelLevel = App.ID.NotSet;
    public double DefLevel = App.ID.NotSet;
    public double InstFuelEcon = App.ID.NotSet;
    public double AvgFuelEcon = App.ID.NotSet;
    public double FuelRate = App.ID.NotSet;

    //Idle Fuel Usage
    public double TotalHours = App.ID.NotSet;
    public double IdleHours = App.ID.NotSet;

    //Temperatures
    public double OilTemp = App.ID.NotSet;
    public double CoolantTemp = App.ID.NotSet;
    public double RetarderTemp = App.ID.NotSet;
    public double TransTemp = App.ID.NotSet;
    public double ExhaustTemp = App.ID.NotSet;
    public double IntakeTemp = App.ID.NotSet;
    public double AirInputTemp = App.ID.NotSet;
    public double AmbientTemp = App.ID.NotSet;

    //Pressures
    public double FuelPressure = App.ID.NotSet;
    public double OilPressure = App.ID.NotSet;
    public double CrankcasePressure = App.ID.NotSet;
    public double IntakePressure = App.ID.NotSet;
    public double CoolantPressure = App.ID.NotSet;
    public double BarPressure = App.ID.NotSet;
    public double BrakeAppPressure = App.ID.NotSet;
    public double BrakePrimaryPressure = App.ID.NotSet;
    public double BrakeSecondaryPressure = App.ID.NotSet;

    //Percentages
    public short EngineLoad = App.ID.NotSet;
    public short EngineTorque = App.ID.NotSet;
    public short DriverTorque = App.ID.NotSet;
    public short MaxTorque = App.ID.NotSet;
    public TorqueModes TorqueMode = TorqueModes.NA;
    public short ExhaustBrake = App.ID.NotSet;
    public short RetarderPercent = App.ID.NotSet;

    //Switches
    public SwitchStates BrakeSwitch = SwitchStates.NA;
    public SwitchStates ClutchSwitch = SwitchStates.NA;
    public SwitchStates ParkBrakeSwitch = SwitchStates.NA;

    //Coolant/Gen Set
    public double CoolantLevel = App.ID.NotSet;
    public short ThrottlePos = App.ID.NotSet;
    public short AccPedalPos = App.ID.NotSet;

    //Voltage
    public double BatteryPotential = App.ID.NotSet;

    //Fans
    public FanStates FanState = FanStates.NA;
    public short FanSpeed = App.ID.NotSet;

    //Transmission
    public short TransCurrentGear = App.ID.NotSet;
    /// <summary>
    /// Backing text for the current gear. An empty string combined with a NotSet gear number is
    /// what makes the getter report "not available".
    /// </summary>
    private string _TransCurrentGearText = "";
    public string TransCurrentGearText
    {
      get
      {
        // The NotAvailable text is returned only when both the numeric gear and the text are
        // unset; if either one was written, the stored text (possibly empty) is returned.
        if (TransCurrentGear == App.ID.NotSet && _TransCurrentGearText == "")
        {
          return App.Settings.Data.NotAvailable;
        }
        return _TransCurrentGearText;
      }
      // Trim is called on the incoming value, so assigning null throws a NullReferenceException
      // instead of clearing the text.
      set { _TransCurrentGearText = value.Trim(); }
    }
    public short TransSelectedGear = App.ID.NotSet;
    private string _TransSelectedGearText = "";
    public string TransSelectedGearText
    {
      get
      {
        // Same rule as TransCurrentGearText: NotAvailable only when both the gear number and the
        // text are unset.
        if ((TransSelectedGear == App.ID.NotSet && _TransSelectedGearText == ""))
        {
          return App.Settings.Data.NotAvailable;
        }
        return _TransSelectedGearText;
      }
      set { _TransSelectedGearText = value.Trim(); }
    }
    public SwitchStates TransShiftInProcess = SwitchStates.NA;
    public short TransInShaftSpeed = App.ID.NotSet;
    public short TransOutShaftSpeed = App.ID.NotSet;
    public SwitchStates TransTorqueLockup = SwitchStates.NA;
    public short TransControllingSource = App.ID.NotSet;

    //DEF
    public double DefTemp = App.ID.NotSet;
    public double DefFluidTemp = App.ID.NotSet;
    public double DefConcentration = App.ID.NotSet;

    //DPF
    public short DPFSootPercent = App.ID.NotSet;
    public short DPFAshPercent = App.ID.NotSet;
    public double DPFIntakeTemp = App.ID.NotSet;
    public double DPFExhaustTemp = App.ID.NotSet;
    public double DPFIntakePressureLoRes = App.ID.NotSet;
    public double DPFIntakePressureHiRes = App.ID.NotSet;
    public RegenStates RegenState = RegenStates.NA;
    public int RegenTime = App.ID.NotSet;
    public double RegenDistance = App.ID.NotSet;
    public SwitchStates RegenInhibitSwitch = SwitchStates.NA;
    public SwitchStates RegenForceSwitch = SwitchStates.NA;

    //Faults
    public FaultCodes ActiveFaults = new FaultCodes();
    public FaultCodes InActiveFaults = new FaultCodes();
    public FreezeFrames FreezeFrames = new FreezeFrames();
    #endregion VehicleData Properties

    /// <summary>
    /// Field initializers have already set the sentinels, but Initialize also builds the
    /// identification objects and the tire array and updates shared App.Vehicle counters, so it
    /// must run here.
    /// </summary>
    public VehicleData()
    {
      Initialize();
    }

    #region Initializers
    /// <summary>
    /// Puts the object back to a no-data state and can be called again later to reset. Each
    /// Vehicle.Identification is recreated with its component type, and each reading goes back to
    /// NotSet or NA.
    /// </summary>
    public void Initialize()
    {
      //Numeric Values
      Engine = new Vehicle.Identification(ComponentTypes.Engine);
      CabBody = new Vehicle.Identification(ComponentTypes.CabBody);
      Brakes = new Vehicle.Identification(ComponentTypes.Brakes);
      Transmission = new Vehicle.Identification(ComponentTypes.Transmission);
      RPM = App.ID.NotSet;
      Speed = App.ID.NotSet;
      LoResDistance = App.ID.NotSet;
      HiResDistance = App.ID.NotSet;
      HiResOdometer = App.ID.NotSet;
      LoResOdometer = App.ID.NotSet;
      CruiseSpeed = App.ID.NotSet;
      CruiseActive = SwitchStates.NA;
      CruiseSwitch = SwitchStates.NA;
      CruiseSet = SwitchStates.NA;
      CruiseCoast = SwitchStates.NA;
      CruiseResume = SwitchStates.NA;
      CruiseAccel = SwitchStates.NA;
      CruiseState = CruiseStates.NA;
      HiResMaxSpeed = App.ID.NotSet;
      LoResMaxSpeed = App.ID.NotSet;
      IdleFuelUsed = App.ID.NotSet;
      HiResFuelUsed = App.ID.NotSet;
      LoResFuelUsed = App.ID.NotSet;
      GaseousFuelUsed = App.ID.NotSet;
      PrimaryFuelLevel = App.ID.NotSet;
      SecondaryFuelLevel = App.ID.NotSet;
      CoolantLevel = App.ID.NotSet;
      InstFuelEcon = App.ID.NotSet;
      AvgFuelEcon = App.ID.NotSet;
      FuelRate = App.ID.NotSet;
      TotalHours = App.ID.NotSet;
      IdleHours = App.ID.NotSet;
      OilTemp = App.ID.NotSet;
      TransTemp = App.ID.NotSet;
      CoolantTemp = App.ID.NotSet;
      ExhaustTemp = App.ID.NotSet;
      RetarderTemp = App.ID.NotSet;
      IntakeTemp = App.ID.NotSet;
      AirInputTemp = App.ID.NotSet;
      AmbientTemp = App.ID.NotSet;
      OilPressure = App.ID.NotSet;
      BarPressure = App.ID.NotSet;
      FuelPressure = App.ID.NotSet;
      CoolantPressure = App.ID.NotSet;
      IntakePressure = App.ID.NotSet;
      BrakeAppPressure = App.ID.NotSet;
      BrakePrimaryPressure = App.ID.NotSet;
      BrakeSecondaryPressure = App.ID.NotSet;
      BrakeSwitch = SwitchStates.NA;
      ClutchSwitch = SwitchStates.NA;
      ParkBrakeSwitch = SwitchStates.NA;
      EngineLoad = App.ID.NotSet;
      EngineTorque = App.ID.NotSet;
      DriverTorque = App.ID.NotSet;
      MaxTorque = App.ID.NotSet;
      TorqueMode = TorqueModes.NA;
      ThrottlePos = App.ID.NotSet;
      AccPedalPos = App.ID.NotSet;
      FanSpeed = App.ID.NotSet;
      FanState = FanStates.NA;
      RetarderPercent = App.ID.NotSet;
      BatteryPotential = App.ID.NotSet;

      //Strings
      TransCurrentGearText = App.Settings.Data.NotAvailable;
      TransSelectedGearText = App.Settings.Data.NotAvailable;

      //Numerics and Enums
      TransCurrentGear = App.ID.NotSet;
      TransSelectedGear = App.ID.NotSet;
      TransInShaftSpeed = App.ID.NotSet;
      TransOutShaftSpeed = App.ID.NotSet;
      TransControllingSource = App.ID.NotSet;
      TransShiftInProcess = SwitchStates.NA;
      DefLevel = App.ID.NotSet;
      DefUsed = App.ID.NotSet;
      DefTemp = App.ID.NotSet;
      DefConcentration = App.ID.NotSet;
      DPFAshPercent = App.ID.NotSet;
      DPFSootPercent = App.ID.NotSet;
      DPFIntakeTemp = App.ID.NotSet;
      DPFExhaustTemp = App.ID.NotSet;
      DefConcentration = App.ID.NotSet;
      DPFIntakePressureLoRes = App.ID.NotSet;
      DPFIntakePressureHiRes = App.ID.NotSet;
      RegenTime = App.ID.NotSet;
      RegenDistance = App.ID.NotSet;
      RegenState = RegenStates.NA;
      RegenForceSwitch = SwitchStates.NA;
      RegenInhibitSwitch = SwitchStates.NA;

      //Complex Types
      ActiveFaults = new FaultCodes();
      InActiveFaults = new FaultCodes();
      FreezeFrames = new FreezeFrames();

      // The totals are rebuilt from zero on every call, so calling Initialize again does not
      // double-count.
      App.Vehicle.TPMSAxles = 0;
      App.Vehicle.TPMSTires = 0;
      // Only axles with a positive tire count are counted. For example, settings axles with 4, 0
      // and 2 tires give TPMSAxles = 2 and TPMSTires = 6.
      for (int i = 0; i < App.Settings.Data.TPMSAxles.Length; i++)
      {
        if (App.Settings.Data.TPMSAxles[i].Tires > 0)
        {
          App.Vehicle.TPMSAxles += 1;
          App.Vehicle.TPMSTires += App.Settings.Data.TPMSAxles[i].Tires;
        }
      }

     Tires = new TireClass[24];
      for (int i = 0; i < Tires.Length; i++)
      {
        Tires[i] = new TireClass();
      }

      IsTireDataError = false;
    }

    /// <summary>
    /// Called for a key-off state. Live readings that were seen before drop to zero, while fields
    /// still at NotSet are left alone so the display keeps showing them as unavailable rather than
    /// as 0.
    /// </summary>
    public void InitializeKeyOff()
    {
      if (RPM != App.ID.NotSet) RPM = 0;
      if (Speed != App.ID.NotSet) Speed = 0;
      if (EngineLoad != App.ID.NotSet) EngineLoad = 0;
      if (EngineTorque != App.ID.NotSet) EngineTorque = 0;
      if (DriverTorque != App.ID.NotSet) DriverTorque = 0;
      if (ExhaustBrake != App.ID.NotSet) ExhaustBrake = 0;
      if (RetarderPercent != App.ID.NotSet) RetarderPercent = 0;
      if (ThrottlePos != App.ID.NotSet) ThrottlePos = 0;
      if (AccPedalPos != App.ID.NotSet) AccPedalPos = 0;
      if (FanSpeed != App.ID.NotSet) FanSpeed = 0;
      if (BatteryPotential != App.ID.NotSet) BatteryPotential = 0;
      if (DPFAshPercent != App.ID.NotSet) DPFAshPercent = 0;
      if (DPFSootPercent != App.ID.NotSet) DPFSootPercent = 0;
      // Levels are restored from the last values saved in settings instead of being zeroed, so the
      // gauges keep showing the remembered fuel and DEF levels.
      if (PrimaryFuelLevel != App.ID.NotSet) PrimaryFuelLevel = App.Settings.Data.LastPrimaryFuelLevel;
      if (SecondaryFuelLevel != App.ID.NotSet) SecondaryFuelLevel = App.Settings.Data.LastSecondaryFuelLevel;
      if (DefLevel != App.ID.NotSet) DefLevel = App.Settings.Data.LastDefLevel;
      // The saved average is multiplied by Const.MpgToKpl before being stored, so the setting
      // holds mpg while this field holds km per litre.
      if (AvgFuelEcon != App.ID.NotSet) AvgFuelEcon = (App.Settings.Data.LastAvgFuelEcon * Const.MpgToKpl);
      if (InstFuelEcon != App.ID.NotSet) InstFuelEcon = 0.0;
      if (FuelRate != App.ID.NotSet) FuelRate = 0.0;
      if (CoolantLevel != App.ID.NotSet) CoolantLevel = 0;
      if (TransInShaftSpeed != App.ID.NotSet) TransInShaftSpeed = 0;
      if (TransOutShaftSpeed != App.ID.NotSet) TransOutShaftSpeed = 0;

      // Each previously seen temperature is reset to the value InitializeKeyOffTemp derives from
      // 0.
      if (OilTemp != App.ID.NotSet) OilTemp = InitializeKeyOffTemp(0);
      if (CoolantTemp != App.ID.NotSet) CoolantTemp = InitializeKeyOffTemp(0);
      if (RetarderTemp != App.ID.NotSet) RetarderTemp = InitializeKeyOffTemp(0);
      if (TransTemp != App.ID.NotSet) TransTemp = InitializeKeyOffTemp(0);
      if (ExhaustTemp != App.ID.NotSet) ExhaustTemp = InitializeKeyOffTemp(0);
      if (IntakeTemp != App.ID.NotSet) IntakeTemp = InitializeKeyOffTemp(0);
      if (AirInputTemp != App.ID.NotSet) AirInputTemp = InitializeKeyOffTemp(0);
      if (AmbientTemp != App.ID.NotSet) AmbientTemp = InitializeKeyOffTemp(0);
      if (DefTemp != App.ID.NotSet) DefTemp = InitializeKeyOffTemp(0);
      if (DefFluidTemp != App.ID.NotSet) DefFluidTemp = InitializeKeyOffTemp(0);
      if (DPFIntakeTemp != App.ID.NotSet) DPFIntakeTemp = InitializeKeyOffTemp(0);
      if (DPFExhaustTemp != App.ID.NotSet) DPFExhaustTemp = InitializeKeyOffTemp(0);

      if (OilPressure != App.ID.NotSet) OilPressure = 0;
      if (FuelPressure != App.ID.NotSet) FuelPressure = 0;
      if (CoolantPressure != App.ID.NotSet) CoolantPressure = 0;
      if (BarPressure != App.ID.NotSet) BarPressure = 0;
      if (IntakePressure != App.ID.NotSet) IntakePressure = 0;
      if (BrakeAppPressure != App.ID.NotSet) BrakeAppPressure = 0;
      if (BrakePrimaryPressure != App.ID.NotSet) BrakePrimaryPressure = 0;
      if (BrakeSecondaryPressure != App.ID.NotSet) BrakeSecondaryPressure = 0;
      if (DPFIntakePressureLoRes != App.ID.NotSet) DPFIntakePressureLoRes = 0;
      if (DPFIntakePressureHiRes != App.ID.NotSet) DPFIntakePressureHiRes = 0;
    }

    /// <summary>
    /// Returns Temp unchanged when the vehicle is metric; otherwise it passes Temp through
    /// Helper.FarenheitToCelcius before returning it.
    /// </summary>
    private double InitializeKeyOffTemp(float Temp)
    {
      if (App.Vehicle.IsMetric) return Temp;
      return Helper.FarenheitToCelcius(Temp);
    }

    /// <summary>
    /// Appends sample active faults, each marked IsDemoData, and after each one adds a freeze frame
    /// with the same Source, SPN and FMI through AddDemoFreezeFrame.
    /// </summary>
    public void AddDemoFaults()
    {
      FaultItems Item;
      // Index counts up by one per fault and forms the low part of SourceIndex.
      int Index = 0;

      Index += 1;
      Item = new FaultItems();
      Item.IsDemoData = true;
      Item.Source = 0;
      Item.SPN = 97;
      Item.FMI = 0;
      Item.Occurrence = 0;
      Item.LampType = LampTypes.RedStop;
      // SourceIndex = Source * 100 + Index, so this first item (Source 0, Index 1) gets 1, and the
      // third (Source 11, Index 3) gets 1103. Index stays below 100 here, so the two parts don't
      // overlap.
      Item.SourceIndex = ((byte)Item.Source * 100) + Index;
      ActiveFaults.Items.Add(Item);

      AddDemoFreezeFrame(Item.Source, Item.SPN, Item.FMI);

      Index += 1;
      Item = new FaultItems();
      Item.IsDemoData = true;
      Item.Source = 0;
      Item.SPN = 629;
      Item.FMI = 19;
      Item.Occurrence = 1;
      Item.LampType = LampTypes.Info;
      Item.SourceIndex = ((byte)Item.Source * 100) + Index;
      ActiveFaults.Items.Add(Item);

      AddDemoFreezeFrame(Item.Source, Item.SPN, Item.FMI);

      Index += 1;
      Item = new FaultItems();
      Item.IsDemoData = true;
      Item.Source = 11;
      Item.SPN = 77;
      Item.FMI = 3;
      Item.Occurrence = 2;
      Item.LampType = LampTypes.AmberWarn;
      Item.SourceIndex = ((byte)Item.Source * 100) + Index;
      ActiveFaults.Items.Add(Item);

      AddDemoFreezeFrame(Item.Source, Item.SPN, Item.FMI);

      Index += 1;
      Item.IsDemoData = true;
      Item.SourceIndex = ((byte)Item.Source * 100) + Index;
      ActiveFaults.Items.Add(Item);

      AddDemoFreezeFrame(Item.Source, Item.SPN, Item.FMI);

      // Called once, after all items have been added, so that whatever GetCounts derives sees the
      // complete list.
      ActiveFaults.GetCounts();
    }

    /// <summary>
    /// Builds a freeze frame with fixed engine values and with speed, coolant temperature and
    /// intake pressure taken from the Vehicle demo constants, converted to metric.
    /// </summary>
    private void AddDemoFreezeFrame(int Source, int SPN, int FMI)
    {

      FFItems Item = new FFItems();
      Item.Source = Source;
      Item.SPN = SPN;
      Item.FMI = FMI;
      Item.RPM = 1730;
      Item.PctLoad = 54;
      Item.TorqueMode = TorqueModes.AccelPedal;
      // The mph demo speed is multiplied by Const.MphToKph, and the cast to short drops the
      // fractional part.
      Item.Speed = (short)(Vehicle.Demo_Speed * Const.MphToKph);
      Item.CoolantTemp = Helper.FarenheitToCelcius(Vehicle.Demo_CoolantTemp);
      // The psi demo value is converted with Const.PsiToKpa, and the cast to short truncates the
      // result to whole kPa.
      Item.IntakePressure = (short)(Vehicle.Demo_IntakePressure * Const.PsiToKpa);

      // The frame is appended to this instance's FreezeFrames, so after a later Initialize it is
      // gone along with the replaced collection.
      this.FreezeFrames.Items.Add(Item);
    }
    #endregion Initializers
  }
}
