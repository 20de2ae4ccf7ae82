/*
 * Shared enumerations for adapter results, vehicle data parameters, adapter command codes, UI
 * colors and sizes, device details and tire, fan and cruise states. The types hold no logic or
 * state and only name integer or byte values. Many enums pin explicit numbers. BFPIDs and
 * PIDCommands are byte-backed, so each of their members fits in 0 to 255. Where NA is not the zero
 * member, a field left at its default holds the zero member, not NA.
 */
namespace FennoVan;
#pragma warning restore CA1069
#pragma warning restore IDE1006


/// <summary>
/// NA is -1 rather than 0, so an uninitialized field of this type reads as RegisteredStoreEmail,
/// and NA must be assigned explicitly.
/// </summary>
public enum AdapterRegistration
{
    NA = -1,
    RegisteredStoreEmail = 0,
    RegisteredAmazonOrder = 1,
    RegistrationUpdated = 2,
    UnRegistered = 3,
    InvalidStoreEmail = 4,
    AlreadyUsedStoreEmail = 5,
    InvalidAmazonOrder = 6,
    AlreadyUsedAmazonOrder = 7,
    /// <summary>
    /// No member has the number 8, so casting 8 to this type gives an unnamed value, and
    /// Enum.IsDefined returns false for it.
    /// </summary>
    InvalidAdapter = 9,
    InvalidEmail = 10,
    /// <summary>
    /// The last three members sit at 253, 254 and 255, apart from the low run of results from 0 to
    /// 10.
    /// </summary>
    NotSupported = 253,
    BannedForLife = 254,
    OtherIssues = 255
}


public enum AlertMessageTypes
{
    Info,
    Error,
    Success,
}


/// <summary>
/// Members take implicit values 0 through 53 in declaration order, so inserting a member in the
/// middle renumbers every member after it.
/// </summary>
public enum AppColor
{
    PageForeground,
    PageBackground,
    PageButton,
    ProgressBar,
    LineSeparator,
    DropDownText,
    DropDownBorder,
    DropDownBackground,
    ListItemBorder,
    ListItemSelected,
    ListItemInDash,
    ListItemReorder,
    ListItemNotInDash,
    RowHeader,
    TextTitle,
    TextData,
    TextInfo,
    TextLink,
    TextHint,
    TextHilite,
    EditForeground,
    EditBackground,
    DataOk,
    DataNA,
    DataWarning,
    DataCritical,
    GaugeRim,
    GaugeName,
    GaugeTick,
    GaugeKnob,
    GaugeNeedle,
    GaugeBorders,
    GaugeGood,
    GaugeDanger,
    GaugeWarning,
    GaugeScale,
    GaugeLabel,
    GaugeValue,
    GaugeValueWarning,
    DashBackground,
    GaugeBackground,
    ButtonBorder,
    RedButtonEnabledText,
    RedButtonDisabledText,
    RedButtonEnabledBackground,
    RedButtonDisabledBackground,
    BlueButtonEnabledText,
    BlueButtonDisabledText,
    BlueButtonEnabledBackground,
    BlueButtonDisabledBackground,
    GreenButtonEnabledText,
    GreenButtonDisabledText,
    GreenButtonEnabledBackground,
    GreenButtonDisabledBackground
}


public enum AppEventIds
{
    IsInactive,
    IsForeground,
    IsBackground,
    IsSuspending,
    IsDeactivated,
    IsClosing
}


/// <summary>
/// One member is also named Apps, the same as the type, so it is written Apps.Apps.
/// </summary>
public enum Apps
{
    Trucks,
    Yachts,
    Motorhomes,
    Firefighters,
    Apps
}


public enum AudioEvents
{
    Started,
    Paused,
    Ended
}


/// <summary>
/// The values are byte-sized and run without gaps from 0 to 109. NA sits at 255, so new parameters
/// must take numbers below it and stay within a byte.
/// </summary>
public enum BFPIDs : byte
{
    EngineId = 0,
    VehicleId = 1,
    TransId = 2,
    BrakesId = 3,
    EngineSoftwareId = 4,
    VehicleSoftwareId = 5,
    TransSoftwareId = 6,
    BrakesSoftwareId = 7,
    VIN = 8,
    EngineVIN = 9,
    CabBodyVIN = 10,
    RPM = 11,
    Speed = 12,
    MaxSpeed = 13,
    CruiseControl = 14,
    Odometer = 15,
    Distance = 16,
    HiResDistance = 17,
    FuelUsed = 18,
    HiResFuelUsed = 19,
    GaseousFuelUsed = 20,
    IdleFuelUsed = 21,
    DefTemp = 22,
    DefLevel = 23,
    DefConcentration = 24,
    DPFPressureLoRes = 25,
    DPFPressureHiRes = 26,
    AfterTreatmentInfo = 27,
    DPFSootAsh = 28,
    AvgFuelEcon = 29,
    InstFuelEcon = 30,
    FuelRate = 31,
    FuelLevel = 32,
    FuelLevelTank1 = 33,
    FuelLevelTank2 = 34,
    TotalHours = 35,
    IdleHours = 36,
    TPMS = 37,
    CoolantLevel = 38,
    CoolantPressure = 39,
    OilTemp = 40,
    TransTemp = 41,
    CoolantTemp = 42,
    RetarderTemp = 43,
    ExhaustTemp = 44,
    IntakeTemp = 45,
    AmbientAirTemp = 46,
    OilPressure = 47,
    BarPressure = 48,
    IntakePressure = 49,
    BrakeAirPressure = 50,
    BrakeSwitch = 51,
    ParkingBrake = 52,
    ClutchSwitch = 53,
    FanState = 54,
    FanSpeed = 55,
    RegenInhibit = 56,
    RegenForce = 57,
    EngineLoad = 58,
    EngineTorque = 59,
    DriverTorque = 60,
    TorqueMode = 61,
    AccPedalPos = 62,
    ThrottlePos = 63,
    BatteryVoltage = 64,
    Transmission1 = 65,
    Transmission2 = 66,
    TirePressure = 67,
    TrailerPressure = 68,
    RetarderPercent = 69,
    ExhaustBrake = 70,
    DPFIntakeTemp = 71,
    DPFExhaustTemp = 72,
    FuelPressure = 73,
    RegenState = 74,
    DefUsed = 75,
    CrankcasePressure = 76,
    PTOInfo = 77,
    ActiveFaults = 78,
    FreezeFrames = 79,
    InActiveFaults = 80,
    J2012Faults = 81,
    DEFTank = 82,
    AfterTreatmentFuel = 83,
    RegenStatus = 84,
    MaxTorque = 85,
    AirInputTemp = 86,
    Horsepower = 87,
    ClutchTemp = 88,
    Selectspeed = 89,
    CurrentGear = 90,
    RequestedGear = 91,
    RetLevel = 92,
    EngOilLevel = 93,
    DesiredRPM = 94,
    ResumeRPM = 95,
    CCSet = 96,
    CCEnabled = 97,
    SetRPM = 98,
    LPH = 99,
    IntakeVisDiff = 100,
    CabPassMessages = 101,
    CabWarningMessages = 102,
    DisplayLightFlash = 103,
    WaitToStart = 104,
    IntakeHeaterCtrl = 105,
    DefTempCtrl = 106,
    DPFDist = 107,
    MaxRange = 108,
    GetUserPids = 109,
    // Other names callers use for the members above.
    PctLoad = EngineLoad,
    /// <summary>
    /// Each alias shares its target's number, so a switch cannot list both an alias and its target
    /// as case labels, and ToString on such a value may return either name.
    /// </summary>
    Throttle = AccPedalPos,
    CruiseSpeed = CruiseControl,
    ParkBrakeSwitch = ParkingBrake,
    BrakeAppPressure = BrakeAirPressure,
    TransSelectedGear = Transmission2,
    CabBodyECUID = VehicleId,
    CabBodySWID = VehicleSoftwareId,
    Faults = ActiveFaults,
    Faults2 = InActiveFaults,
    DPFSootPercent = DPFSootAsh,
    Speedometer = Speed,
    /// <summary>
    /// MaxRPM resolves to 11, the same number as RPM, so the two cannot be told apart once held in
    /// a variable.
    /// </summary>
    MaxRPM = RPM,
    NA = 255
}


/// <summary>
/// The type is int-backed even though NA is 255; the numbers 6 to 254 have no name.
/// </summary>
public enum BuildLocations
{
    FennoVan_App = 0,
    Tate_Spokane = 1,
    API = 2,
    SOLRETOR_Renton = 3,
    NotUsed = 4,
    Adapter = 5,
    NA = 255,
}


/// <summary>
/// NA is the zero member, so a default value of this type reads as NA.
/// </summary>
public enum BusStates
{
    NA,
    Connected,
    NotConnected
}


public enum ButtonColors
{
    Red,
    Green,
    Blue    
}


/// <summary>
/// NA is 0 and Error is 4, with the three speeds at 1, 2 and 3 between them.
/// </summary>
public enum CanBusSpeeds
{
    NA,
    K250,
    K500,
    M1,
    Error
}


/// <summary>
/// The 29 members run 0 to 28 in declaration order with NA at 0; inserting a member shifts the
/// numbers of all later ones.
/// </summary>
public enum CommStates
{
    NA,
    CheckingBluetooth,
    Discovering,
    Discovered,
    Connecting,
    Connected,
    Authenticating,
    Authenticated,
    NotAuthenticated,
    RetrievingData,
    RetrievedData,
    Disconnecting,
    Disconnected,
    Reconnecting,
    SaveWaiting,
    AppTimedOut,
    AdapterTimedOut,
    NotResponding,
    DifferentAdapter,
    IncompatibleAdapter,
    InvalidAdapterVersion,
    NoAdapter,
    NoBluetooth,
    LostBluetooth,
    BluetoothTurnedOff,
    BluetoothInUse,
    BluetoothNotOn,
    BluetoothNotAllowed,
    Cleaning
}


public enum CommTypes
{
    USB,
    WiFi,
    Ethernet,
    BlueTooth
}


public enum ComponentTypes
{
    Engine,
    CabBody,
    Brakes,
    Transmission
}


/// <summary>
/// NA falls in the middle at 7, so On, Ready and Pause take 8, 9 and 10. A check such as value &lt;
/// NA would keep Off through AccelOverride, 0 to 6, and drop those three.
/// </summary>
public enum CruiseStates
{
    Off,
    Hold,
    Accelerate,
    Decelerate,
    Resume,
    Set,
    AccelOverride,
    NA,
    On,
    Ready,
    Pause
}


public enum DashUtility
{
    Load,
    Save,
    Share,
    Import,
    Backup,
    Restore,
}


public enum DeviceOrientations
{
    Unknown,
    Portrait,
    PortraitUpsideDown,
    LandscapeLeft,
    LandscapeRight
}


public enum DeviceSubTypes
{
    Phone,
    Tablet,
    Computer,
    Unknown,
}


public enum DeviceTypes
{
    Android,
    Apple,
    Windows,
    WindowsPC,
    Browser,
    Unknown,
}


/// <summary>
/// NA is last at 15, so a default value reads as Off rather than NA.
/// </summary>
public enum FanStates
{
    Off,
    Engine,
    AirTemp,
    OilTemp,
    CoolTemp,
    TransTemp,
    HydraTemp,
    Normal,
    ND,
    Manual,
    Retarder,
    AC,
    Timer,
    Jake,
    Other,
    NA,
}


public enum FontSizes
{
    Default,
    Small,
    Medium,
    Large,
    Xlarge
}


public enum FuelTankTypes
{
    Single,
    Dual,
    Different
}


/// <summary>
/// NA is last at 3; a default value reads as HW_1_1.
/// </summary>
public enum HardwareTypes
{
    HW_1_1,
    HW_6_Pin,
    HW_9_Pin,
    NA
}


public enum KeyStates
{
    NA,
    On,
    Off
}


public enum KeyboardTypes
{
    Text,
    Email,
    Numeric,
    NumericMinusSign
}

public enum LampTypes
{
    Malfunction,
    RedStop,
    AmberWarn,
    Protect,
    Info,
    NA,
}


public enum Languages
{
    English,
    French,
    Spanish,
    Portuguese
}


public enum MapTemplates
{
    Open,
    Bing,
    Google
}



public enum MessageIds
{
    None,
    Reboot,
    Notification,
    DebugNotification
}


/// <summary>
/// The four locations take 0 to 3, and NA jumps to 255.
/// </summary>
public enum OBD2Locations
{ 
    Powertrain = 0,
    Chassis = 1,
    Body = 2,
    Network = 3,
    NA = 255
}


/// <summary>
/// Named values fall in four bands: 0 to 10, 128 to 179, 196 to 227, and 253 to 255. Numbers
/// between the bands, such as 11 to 127, have no member.
/// </summary>
public enum PIDCommands : byte
{
    GetVersion = 0,
    GetCANAvailable = 1,
    GetSleepMode = 2,
    GetLedBrightness = 3,
    GetPerformanceMode = 4,
    CANStarting = 5,
    GetMessages = 6,
    GetJ1708Available = 7,
    AppIsConnected = 8,
    AppVersion = 9,
    SetBuildDate = 10,

    /// <summary>
    /// The second band opens here at 128.
    /// </summary>
    _EZSerialEventId = 128,
    NotUsed_14 = 129,
    Authenticate1 = 130,
    BusyWait = 131,
    NotUsed_30 = 132,
    SendPGN = 133,
    ClearData = 134,
    SetPerformanceMode = 135,
    StopCANFiltering = 136,
    RestartCANFiltering = 137,
    SetSerialNo = 138,
    SetSecurity1 = 139,
    SetSleepMode = 140,
    SetLedBrightness = 141,
    NotUsed_10 = 142,
    GetAdapterSource = 143,
    SetAdapterSource = 144,
    NotUsed_15 = 145,
    NotUsed_16 = 146,
    NotUsed_17 = 147,
    AddPGN = 148,
    RemovePGN = 149,
    Platform = 150,
    PGNData = 151,
    SendPID = 152,
    SendData = 153,
    PIDData = 154,
    AddPID = 155,
    RemovePID = 156,
    NotUsed_4 = 157,
    FilterBAMPGNs = 158,
    FilterBAMSources = 159,
    NotUsed_18 = 160,
    NotUsed_19 = 161,
    NotUsed_20 = 162,
    NotUsed_21 = 163,
    NotUsed_22 = 164,
    NotUsed_23 = 165,
    NotUsed_24 = 166,
    NotUsed_25 = 167,
    SetSecurity = 168,
    Authenticate = 169,
    SetSecurity2 = 170,
    Authenticate2 = 171,
    AddOBD = 172,
    RemoveOBD = 173,
    OBDData = 174,
    SendOBD = 175,
    SetOBDBus = 176,
    GetBuildDate = 177,
    SavingData = 178,

    /// <summary>
    /// _FirstExt names 196, the first value of the third band.
    /// </summary>
    _FirstExt = 196,
    NotUsed_28 = 197,
    NotUsed_29 = 198,
    GetNotificationsOnOff = 199,
    SetNotificationsOnOff = 200,
    ArbId = 201,
    GetStats = 202,
    /// <summary>
    /// BUS_STATS is another name for 202, so it equals GetStats in any comparison.
    /// </summary>
    BUS_STATS = GetStats,
    NotUsed_1 = 203,
    NotUsed_2 = 204,
    NotUsed_3 = 205,
    GetVariables = 206,
    SetVariables = 207,
    NotUsed_6 = 208,
    SetIgnoreDataBus = 209,
    AddValidMIDs = 210,
    ResetFactorySettings = 211,
    NotUsed_5 = 212,
    SetCanAvailableOBDPGN = 213,
    J1708Restarting = 214,
    Reboot = 215,
    IsRebooting = 216,
    Get500kBus = 217,
    Set500kBus = 218,
    AdapterTest = 219,
    GetJ1708KeepPortOpen = 220,
    SetJ1708KeepPortOpen = 221,
    SuspendJ1708 = 222,
    NotUsed_7 = 223,
    NotUsed_8 = 224,
    AssemblyTest = 225,
    TestStatus = 226,
    FlashFirmware = 227,

    /// <summary>
    /// The three closing members take the top of the byte range, 253 to 255.
    /// </summary>
    NA = 253,
    Debug = 254,
    Heartbeat = 255,
}


/// <summary>
/// NA is 0, so a default value reads as NA.
/// </summary>
public enum Platforms
{
    NA,
    Apple,
    Android,
    Microsoft,
    Amazon
}


public enum RebootReasons
{
    User,
    LowMemory,
    Heartbeat,
    CommError,
    Exception,
    InputChecksum,
    ReplyBufferFull,
    CANSendTimeout,
    CANFilterOverflow,
    J1708CommBufferFull,
    J1708MessageBufferFull,
    MaxNotifications,
    IgnoreBusChange,
    WatchDog,
}


public enum RegenStates
{
    InActive,
    Active,
    Reserved,
    NA,
}


/// <summary>
/// The numbers are written out as 0 to 4, so reordering the members keeps each value fixed.
/// </summary>
public enum RequestTypes
{
    Always = 0,
    OnceOnly = 1,
    OnInterval = 2,
    OnChange = 3,
    Auto = 4,
}


public enum RetarderStates
{
    Disengaged,
    Engaged,
    NA,
}


public enum ServiceEventIds
{
    Stop,
    Start,
    Restart
}


public enum SleepModes
{
    NoSleep,
    WakeOnApp,
}


/// <summary>
/// Off is 0 and NA is 3, so a default value reads as Off.
/// </summary>
public enum SwitchStates
{
    Off,
    On,
    Error,
    NA
}


public enum TPMSVendors
{
    None,
    PressurePro,
}


/// <summary>
/// NA is the zero member here, so an unset status reads as NA. The failure cases take 2 to 6.
/// </summary>
public enum TestStatuses
{
    NA = 0, 
    TestSuccess = 1,
    TestFailed = 2,
    TestingJ1939Failed = 3,
    TestingJ1708Failed = 4,
    TesterJ1939Failed = 5,
    TesterJ1708Failed = 6
}


public enum TextSizes
{
    TitleBar,
    AppTitle, 
    TextHint,
    TextData,
    TextBody,
    TextToast,
    AlertTitle,
    AlertText,
    AlertButton,
    TextButton,
    PageButton,
    TextSettings,
    TextPickerItem,
    TextPickerTitle
}


public enum TireElectricalFaults
{
    OK,
    Faulted,   
    Error,
    NA,
}


/// <summary>
/// The pressure members run from ExtremeOver at 0 to ExtremeUnder at 4. AcrossAxle, Error and NA
/// follow at 5, 6 and 7.
/// </summary>
public enum TirePressureLevels
{
    ExtremeOver,
    Over,
    OK,
    Under,
    ExtremeUnder,
    AcrossAxle,
    Error,
    NA
}


public enum TireSensorStatuses
{
    Off,
    On,
    NA,
}


public enum TireStatuses
{
    OK,
    Leaking,
    Error,
    NA
}


public enum TireTemperatureStatuses
{
    OK,
    Over,
    Error,
    NA
}


/// <summary>
/// LowIdle through Other take 0 to 14 implicitly, and NA jumps to 255, leaving 15 to 254 unnamed.
/// </summary>
public enum TorqueModes
{
    LowIdle,
    AccelPedal,
    CruiseControl,
    PTO,
    RoadSpeed,
    ASR,
    Transmission,
    ABS,
    TorqueLimiting, 
    HighSpeed,
    Braking,
    RemoteAccel,
    Service,
    NotDefined,
    Other,
    NA = 255
}


/// <summary>
/// The 20 members take 0 to 19 in declaration order.
/// </summary>
public enum UnitOfMeasures
{
    RPM,
    Speed,
    Distance,
    FuelEcon,
    Weight,
    Percent,
    Volume,
    FuelRate,
    Hours,
    Temp,
    Pressure,
    Barometer,
    Torque,
    Horsepower,
    Volts,
    Inches,
    PerMinute,
    Time,
    DayTime,
    Elevation,
}
