/*
 * Shared lookup data and settings classes for the dashboard's gauges. Static fields hold folder
 * paths, icon file names, localized gauge names and three ordered lists that sort gauge types into
 * text, button and graphic kinds. TextParameter holds the settings of a text or button gauge and
 * GaugeParameter those of a drawn gauge. GaugesParameter joins both sets of fields in one object
 * and picks its kind from stored flags. Most fields are public and have defaults, and the derived
 * properties work out their answer on every read, so a change to a field shows up on the next
 * read.
 */
using Microsoft.Maui.Layouts;
using System.Runtime.CompilerServices;
using static FennoVan.Language;

namespace FennoVan
{
    public partial class BfVehicleDash
    {
        #region "Generic data"

        /// <summary>
        /// Static paths shared by every dash. Each one starts as an empty string and keeps that
        /// value until some code assigns it at run time.
        /// </summary>
        public static string DashesAppPath = "";
        public static string GaugesPath = "";
        public static string GaugesAppPath = "";
        public static string GaugesImagePath = "";
        public static string ScreenShotPath = "";

        /// <summary>
        /// Icon file names in a fixed order. The state variants of one indicator sit next to each
        /// other, such as the na, good, warning and danger images for engine and tires. The array
        /// is private, so only this class reads it.
        /// </summary>
        private static string[] IconList = new string[]
        {
            "trip.png",
            "tpms.png",
            "drive.png",
            "faults.png",
            "home.png",
            "back.png",
            "fuel.png",
            "reconnect.png",
            "close.png",
            "dimmer.png",
            "night_mode.png",
            "trip_reset.png",
            "cruise_day.png",
            "cruise_night.png",
            "brake_light_on.png",
            "brake_light_off.png",
            "regen_na.png",
            "regen_active.png",
            "regen_inactive.png",
            "retarder_na.png",
            "retarder_engaged.png",
            "retarder_disengaged.png",
            "engine_na.png",
            "engine_good.png",
            "engine_warning.png",
            "engine_danger.png",
            "tires_na.png",
            "tires_good.png",
            "tires_warning.png",
            "tires_danger.png",
            "no_image.png"
        };

        /// <summary>
        /// Pairs a file name with its raw image bytes. Image starts as an empty array rather than
        /// null, so an unloaded image reads as Length 0.
        /// </summary>
        public class DashImageClass
        {
            public string FileName = "";
            public byte[] Image = new byte[0];
        }

        /// <summary>
        /// Localized display names from the statically imported Language.Base, one for each gauge;
        /// the trailing comments give the gauge type each entry stands for. The array holds 97
        /// names, which is the same as TextParameter.MaxGauges. Its order is not the display order
        /// used by TextOrder, ButtonOrder or GraphicOrder.
        /// </summary>
        public static string[] GaugeNames = new string[]
        {
            Base.Gauges_RPM,                    //RPM
            Base.Gauges_Speedometer,            //Speedometer
            Base.Gauges_Odometer,               //Odometer
            Base.Gauges_TripDistance,           //TripDistance
            Base.Gauges_FuelLevel,              //FuelLevel
            Base.Gauges_DistanceRemaining,      //DistanceToEmpty
            Base.Gauges_CruiseState,            //CruiseState
            Base.Gauges_CruiseControl,          //CruiseControl
            Base.Gauges_CruiseSetSpeed,         //CruiseSetSpeed
            Base.Gauges_CurrentGear,            //CurrentGear
            Base.Gauges_FuelTank1,              //FuelTank1
            Base.Gauges_FuelTank2,              //FuelTank2
            Base.Gauges_DefLevel,               //DefLevel
            Base.Gauges_Battery,                //Battery
            Base.Gauges_OilTemp,                //OilTemp
            Base.Gauges_CoolantTemp,            //CoolantTemp
            Base.Gauges_ExhaustTemp,            //ExhaustTemp
            Base.Gauges_TransTemp,              //TransTemp
            Base.Gauges_OilPressure,            //OilPressure
            Base.Gauges_IntakePressure,         //IntakePressure
            Base.Gauges_AirPressure1,           //AirPressure1
            Base.Gauges_AirPressure2,           //AirPressure2
            Base.Gauges_OutsideTemp,            //OutsideTemp
            Base.Gauges_BarPressure,            //BarPressure
            Base.Gauges_EngineStatus,           //EngineStatus
            Base.Gauges_LocalTime,              //LocalTime
            Base.Gauges_HomeTime,               //HomeTime
            Base.Gauges_DualTime,               //DualTime
            Base.Gauges_FuelRemaining,          //FuelRemaining
            Base.Gauges_FanState,               //FanState
            Base.Gauges_FuelUsed,               //FuelUsed
            Base.Gauges_AvgFuelEcon,            //AvgFuelEcon
            Base.Gauges_InstFuelEcon,           //InstFuelEcon
            Base.Gauges_TripFuelEcon,           //TripFuelEcon
            Base.Gauges_EngineLoad,             //EngineLoad
            Base.Gauges_EngineTorque,           //EngineTorque
            Base.Gauges_DriverTorque,           //DriverTorque
            Base.Gauges_IntakeTemp,             //IntakeTemp
            Base.Gauges_TotalHours,             //TotalHours
            Base.Gauges_SelectedGear,           //SelectedGear
            Base.Gauges_CoolantLevel,           //CoolantLevel
            Base.Gauges_TripFuelUsed,           //TripFuelUsed
            Base.Gauges_FanSpeed,               //FanSpeed
            Base.Gauges_BrakeAppPressure,       //BrakeAppPressure
            Base.Gauges_FuelRate,               //FuelRate
            Base.Gauges_CoolantPressure,        //CoolantPressure
            Base.Gauges_RetarderTemp,           //RetarderTemp
            Base.Gauges_RetarderPercent,        //RetarderPercent
            Base.Gauges_TPMS,                   //TPMS
            Base.Gauges_Map,                    //Map
            Base.Gauges_Direction,              //Direction
            Base.Gauges_Elevation,              //Elevation
            Base.Gauges_DefTemp,                //DefTemp
            Base.Gauges_DefConcentration,       //DefConcentration
            Base.Gauges_Compass,                //Compass
            Base.Gauges_DPFIntakeTemp,          //DPFIntakeTemp
            Base.Gauges_DPFExhaustTemp,         //DPFExhaustTemp
            Base.Gauges_Text,                   //Text
            Base.Gauges_FuelPressure,           //FuelPressure
            Base.Gauges_RegenState,             //RegenState
            Base.Gauges_TripMeter,              //TripMeter
            Base.Gauges_TripDefUsed,            //TripDefUsed
            Base.Gauges_TripDefEcon,            //TripDefEcon
            Base.Gauges_DefUsed,                //DefUsed                
            Base.Gauges_DefEconomy,             //DefEconomy
            Base.Gauges_DefRemaining,           //DefRemaining
            Base.Gauges_DefDistRemaining,       //DefDistRemaining
            Base.Gauges_InputBuffer,            //InputBuffer
            Base.Gauges_HoursRemaining,         //HoursRemaining
            Base.Gauges_Throttle,               //Throttle
            Base.Gauges_AccelPedal,             //AccelPedal
            Base.Gauges_BrakePedal,             //BrakePedal
            Base.Gauges_DPFIntakePressure,      //DPFIntakePressure
            Base.Gauges_TireTemp,               //TireTemp
            Base.Gauges_TirePressure,           //TirePressure
            Base.Gauges_TripDistRemaining,      //TripDistRemaining
            Base.Gauges_TripDefDistRemaining,   //TripDefDistRemaining
            Base.Gauges_CrankcasePressure,      //CrankcasePressure
            Base.Gauges_RetarderState,          //RetarderState
            Base.Gauges_MilesCounter,           //MilesCounter
            Base.Gauges_HoursCounter,           //HoursCounter
            Base.Gauges_TorqueMode,             //TorqueMode
            Base.Gauges_Horsepower,             //Horsepower
            Base.Gauges_Dimmer,                 //Dimmer
            Base.Gauges_NightMode,              //NightMode
            Base.Gauges_FuelFillUp,             //FuelFillUp
            Base.Gauges_TripReset,              //TripReset
            Base.Gauges_BackPage,               //BackPage
            Base.Gauges_HomePage,               //HomePage
            Base.Gauges_TripPage,               //TripPage
            Base.Gauges_DrivePage,              //DrivePage
            Base.Gauges_FaultsPage,             //FaultsPage
            Base.Gauges_TPMSPage,               //TPMSPage
            Base.Gauges_Reconnect,              //Reconnect
            Base.Gauges_CloseApp,               //CloseApp
            Base.Gauges_DPFAshPercent,          //DPFAshPercent
            Base.Gauges_DPFSootPercent,         //DPFSootPercent
        };

        /// <summary>
        /// Gauge types in the order they are offered as text gauges. Its 85 entries plus the 12 in
        /// ButtonOrder make up the 97 names in GaugeNames. BrakePedal, for example, appears here
        /// but not in GraphicOrder.
        /// </summary>
        public static GaugeTypes[] TextOrder = new GaugeTypes[]
        {
            GaugeTypes.RPM,
            GaugeTypes.Speedometer,
            GaugeTypes.Odometer,
            GaugeTypes.FuelRate,
            GaugeTypes.FuelLevel,
            GaugeTypes.FuelTank1,
            GaugeTypes.FuelTank2,
            GaugeTypes.FuelUsed,
            GaugeTypes.InstFuelEcon,
            GaugeTypes.AvgFuelEcon,
            GaugeTypes.FuelRemaining,
            GaugeTypes.DistanceToEmpty,
            GaugeTypes.HoursRemaining,
            GaugeTypes.FanState,
            GaugeTypes.FanSpeed,
            GaugeTypes.EngineLoad,
            GaugeTypes.EngineTorque,
            GaugeTypes.DriverTorque,
            GaugeTypes.TorqueMode,
            GaugeTypes.Horsepower,
            GaugeTypes.EngineStatus,
            GaugeTypes.Battery,
            GaugeTypes.TotalHours,
            GaugeTypes.CruiseState,
            GaugeTypes.CruiseControl,
            GaugeTypes.CruiseSetSpeed,
            GaugeTypes.CurrentGear,
            GaugeTypes.SelectedGear,
            GaugeTypes.CoolantLevel,
            GaugeTypes.CoolantTemp,
            GaugeTypes.OilTemp,
            GaugeTypes.IntakeTemp,
            GaugeTypes.ExhaustTemp,
            GaugeTypes.TransTemp,
            GaugeTypes.OutsideTemp,
            GaugeTypes.RetarderTemp,
            GaugeTypes.RetarderPercent,
            GaugeTypes.RetarderState,
            GaugeTypes.OilPressure,
            GaugeTypes.FuelPressure,
            GaugeTypes.IntakePressure,
            GaugeTypes.CrankcasePressure,
            GaugeTypes.CoolantPressure,
            GaugeTypes.BrakeAppPressure,
            GaugeTypes.AirPressure1,
            GaugeTypes.AirPressure2,
            GaugeTypes.BarPressure,
            GaugeTypes.Throttle,
            GaugeTypes.AccelPedal,
            GaugeTypes.BrakePedal,
            GaugeTypes.DefTemp,
            GaugeTypes.DefLevel,
            GaugeTypes.DefUsed,
            GaugeTypes.DefEconomy,
            GaugeTypes.DefRemaining,
            GaugeTypes.DefDistRemaining,
            GaugeTypes.DefConcentration,
            GaugeTypes.DPFIntakeTemp,
            GaugeTypes.DPFExhaustTemp,
            GaugeTypes.DPFIntakePressure,
            GaugeTypes.DPFAshPercent,
            GaugeTypes.DPFSootPercent,
            GaugeTypes.RegenState,
            GaugeTypes.TripMeter,
            GaugeTypes.TripDistance,
            GaugeTypes.TripFuelUsed,
            GaugeTypes.TripDefUsed,
            GaugeTypes.TripFuelEcon,
            GaugeTypes.TripDefEcon,
            GaugeTypes.TripDistRemaining,
            GaugeTypes.TripDefDistRemaining,
            GaugeTypes.Map,
            GaugeTypes.TPMS,
            GaugeTypes.TireTemp,
            GaugeTypes.TirePressure,
            GaugeTypes.Compass,
            GaugeTypes.Direction,
            GaugeTypes.Elevation,
            GaugeTypes.LocalTime,
            GaugeTypes.HomeTime,
            GaugeTypes.DualTime,
            GaugeTypes.MilesCounter,
            GaugeTypes.HoursCounter,
            GaugeTypes.InputBuffer,
            GaugeTypes.Text,
        };

        /// <summary>
        /// The 12 gauge types that act as buttons, such as page changes, dimmer, night mode, trip
        /// reset, reconnect and close. None of them is in TextOrder or GraphicOrder.
        /// </summary>
        public static GaugeTypes[] ButtonOrder = new GaugeTypes[]
        {
            GaugeTypes.FuelFillUp,
            GaugeTypes.TripReset,
            GaugeTypes.Dimmer,
            GaugeTypes.NightMode,
            GaugeTypes.BackPage,
            GaugeTypes.HomePage,
            GaugeTypes.TripPage,
            GaugeTypes.DrivePage,
            GaugeTypes.FaultsPage,
            GaugeTypes.TPMSPage,
            GaugeTypes.Reconnect,
            GaugeTypes.CloseApp,
        };

        /// <summary>
        /// Gauge types that can be drawn as graphic gauges, 43 entries. Every entry also appears in
        /// TextOrder. Both IsGraphicGauge and IsGraphicTextGauge test membership in this array.
        /// </summary>
        public static GaugeTypes[] GraphicOrder = new GaugeTypes[]
        {
            GaugeTypes.RPM,
            GaugeTypes.Speedometer,
            GaugeTypes.EngineLoad,
            GaugeTypes.EngineTorque,
            GaugeTypes.DriverTorque,
            GaugeTypes.Horsepower,
            GaugeTypes.FanSpeed,
            GaugeTypes.Battery,
            GaugeTypes.FuelLevel,
            GaugeTypes.FuelTank1,
            GaugeTypes.FuelTank2,
            GaugeTypes.CoolantLevel,
            GaugeTypes.OilTemp,
            GaugeTypes.CoolantTemp,
            GaugeTypes.IntakeTemp,
            GaugeTypes.ExhaustTemp,
            GaugeTypes.TransTemp,
            GaugeTypes.OutsideTemp,
            GaugeTypes.RetarderTemp,
            GaugeTypes.RetarderPercent,
            GaugeTypes.OilPressure,
            GaugeTypes.FuelPressure,
            GaugeTypes.IntakePressure,
            GaugeTypes.CrankcasePressure,
            GaugeTypes.CoolantPressure,
            GaugeTypes.BrakeAppPressure,
            GaugeTypes.AirPressure1,
            GaugeTypes.AirPressure2,
            GaugeTypes.BarPressure,
            GaugeTypes.Throttle,
            GaugeTypes.AccelPedal,
            GaugeTypes.DefTemp,
            GaugeTypes.DefLevel,
            GaugeTypes.DefConcentration,
            GaugeTypes.DPFIntakePressure,
            GaugeTypes.DPFIntakeTemp,
            GaugeTypes.DPFExhaustTemp,
            GaugeTypes.DPFAshPercent,
            GaugeTypes.DPFSootPercent,
            GaugeTypes.Compass,
            GaugeTypes.MilesCounter,
            GaugeTypes.HoursCounter,
            GaugeTypes.InputBuffer,
        };

        /// <summary>
        /// Works out to 43 + 1 = 44 when the type is initialized. Static initializers in one file
        /// run in written order, so this line must stay below GraphicOrder or the array would still
        /// be null when Length is read. The value is computed once, so assigning a new array to
        /// GraphicOrder later does not change it.
        /// </summary>
        public static int MaxGraphicGauges = GraphicOrder.Length + 1;

        #endregion "Generic data"

        #region "Text classes"

        /// <summary>
        /// Settings for one text or button gauge, held in plain public fields with defaults. The
        /// string fields P and O only hold divider text. They split the production fields from the
        /// obsolete ones at the end and carry no setting.
        /// </summary>
        public class TextParameter
        {
            public string P = "------------------------------ Production Data ------------------------------";

            /// <summary>
            /// The kind of gauge this entry shows. None until it is assigned.
            /// </summary>
            public GaugeTypes GaugeType = GaugeTypes.None;

            public bool IsTemplate = false;

            /// <summary>
            /// True on a new instance, until code clears it.
            /// </summary>
            public bool IsNew = true;

            /// <summary>
            /// Equal to the number of entries in GaugeNames. Because this is a const, its value is
            /// compiled into every place that uses it.
            /// </summary>
            public const int MaxGauges = 97; //never decrease, only increase if necessary

            /// <summary>
            /// No initializer, so it starts at 0.
            /// </summary>
            public long GaugeId;
            /// <summary>
            /// The data identifier the gauge reads. It starts at BFPIDs.NA.
            /// </summary>
            public BFPIDs Pid = BFPIDs.NA;
            public bool IsButton = false;

            /// <summary>
            /// Both trip set points start at the App.ID.NotSet sentinel rather than 0, so a real
            /// zero reading can be told apart from no value.
            /// </summary>
            public double TripMeterSetDistance = App.ID.NotSet;
            public double TripMeterSetFuelUsed = App.ID.NotSet;

            /// <summary>
            /// Kind flags. All start false, and several derived properties below combine
            /// IsTextOnly, IsIconOnly and IsMapGauge.
            /// </summary>
            public bool IsTextOnly = false;
            public bool IsIconOnly = false;
            public bool IsAlertIcon = false;
            public bool IsTimeGauge = false;
            public bool IsAlertGauge = false;
            public bool IsTPMSGauge = false;
            public bool IsCompass = false;
            public bool IsMapGauge = false;
            public bool IsTorqueGauge = false;
            public bool IsDirectionGauge = false;
            public bool IsElevationGauge = false;
            public bool IsSpeedometerGauge = false;
            public bool IsFuelEconomyGauge = false;
            public bool IsMetric = false;
            public bool IsGPSRequired = false;
            public bool IsTripMeter = false;
            public bool IsFullTripMeter = false;
            public bool IsCountDown = false;
            public bool IsCounterGauge = false;
            public bool IsMilesCounter = false;
            public bool IsAdapterBuffer = false;
            public string Name = "";
            /// <summary>
            /// Starts at the App.ID.NotSet sentinel rather than a digit count.
            /// </summary>
            public int Decimals = App.ID.NotSet;
            public double NameFontSize = 24.0;
            public double ValueFontSize = 24.0;
            /// <summary>
            /// No initializer, so both take the enum's default, FontAttributes.None.
            /// </summary>
            public FontAttributes NameFontAttribute;
            public FontAttributes ValueFontAttribute;
            public bool HideCruise = false;
            public bool ShowVolume = false;
            public bool ShowTorque = false;
            public bool ShowSeconds = false;
            public bool ShowECMFuel = false;
            public bool ShowECMSpeed = false;
            public bool ShowHeading = false;
            public bool ShowDirection = false;
            /// <summary>
            /// ShowUM and ShowName are the only Show flags here that default to true.
            /// </summary>
            public bool ShowUM = true;
            public bool ShowName = true;
            /// <summary>
            /// Both alignments default to Center, so IsMiddleAlignment and IsCenterAlignment are
            /// true on a new instance.
            /// </summary>
            public TextAlignment VerticalAlignment = TextAlignment.Center;
            public TextAlignment HorizontalAlignment = TextAlignment.Center;
            public bool AlertBackground = false;
            /// <summary>
            /// No initializer, so these are 0 here. GaugesParameter starts them at 10 and 80.
            /// </summary>
            public double MapZoomLevel;
            public double MarkerPercent;
            public bool ShowBorderTop = false;
            public bool ShowBorderBottom = false;
            public bool ShowBorderLeft = false;
            public bool ShowBorderRight = false;
            public double BorderWidth = 2.0;
            public bool ShowLabelColors = false;
            public bool ShowVisibleAlert = false;
            public bool ShowDrivingAlert = false;
            public bool IsLocked = false;
            public double MarginLeft = 0;
            public double MarginRight = 0;
            public double MarginTop = 0;
            public double MarginMiddle = 0;
            public double MarginBottom = 0;
            public double FrameMarginTop = 0;
            public double FrameMarginLeft = 0;
            public double FrameMarginRight = 0;
            public double FrameMarginBottom = 0;
            public int TireNo = 0;
            public int GroupNo = 0;
            /// <summary>
            /// Defaults to false here, while GaugesParameter starts it at true.
            /// </summary>
            public bool SnapToGrid;
            public bool SizeToGrid = false;
            public double FrameWidth = 0;
            public double FrameHeight = 0;
            public double BackDropWidth = 0;
            public double BackDropHeight = 0;
            public double AbsoluteX = 0;
            public double AbsoluteY = 0;
            /// <summary>
            /// IsBehind defaults to false here but to true in GaugesParameter, so copying fields
            /// between the two must set it explicitly.
            /// </summary>
            public bool IsBehind;
            public bool IsResizeAR = false;
            public bool IsBackDrop = false;
            public bool IsResizeBackDrop = false;

            /// <summary>
            /// Runs a linear search of GraphicOrder on each read. For example, Speedometer gives
            /// true, while BrakePedal gives false even though it is a text gauge.
            /// </summary>
            public bool IsGraphicGauge => GraphicOrder.Contains(GaugeType);

            /// <summary>
            /// True only for a text-only gauge with an empty Name that is neither a map nor an
            /// image. For example, with IsTextOnly true, Name "" and both images "", it is true.
            /// Setting DayImage to "a.png" makes IsImageOnly true, so this turns false.
            /// </summary>
            public bool IsBorderOnly => IsTextOnly && Name == "" && !IsMapGauge && !IsImageOnly;

            /// <summary>
            /// Needs IsTextOnly and at least one image name other than "". A null image name also
            /// counts, because null != "" is true.
            /// </summary>
            public bool IsImageOnly => IsTextOnly && (DayImage != "" || NightImage != "");

            /// <summary>
            /// Scale bounds for the gauge. EndPoint and GoodRange have no initializer, so both
            /// start at 0, which is an empty span until they are set.
            /// </summary>
            public double StartPoint = 0;
            public double EndPoint;
            public double GoodRange;
            /// <summary>
            /// Stored as a percentage, 100 by default. ImageOpacity starts at full, 1.
            /// </summary>
            public double GaugePercent = 100;
            public double ImageOpacity = 1;

            /// <summary>
            /// Image file names for day and night and for each alert level. An empty string means
            /// no image, which is what IsImageOnly tests for DayImage and NightImage.
            /// </summary>
            public string DayImage = "";
            public string DayGoodImage = "";
            public string DayWarningImage = "";
            public string DayDangerImage = "";
            public string NightImage = "";
            public string NightGoodImage = "";
            public string NightWarningImage = "";
            public string NightDangerImage = "";

            /// <summary>
            /// Counter values and the odometer or total-hours readings stored next to them. All
            /// start at 0.
            /// </summary>
            public double MilesCounter = 0;
            public double HoursCounter = 0;
            public double MilesCounterOdometer = 0;
            public double HoursCounterTotalHours = 0;

            /// <summary>
            /// Color names for day and night themes. Each starts empty.
            /// </summary>
            public string Day_NameColorName = "";
            public string Day_ValueColorName = "";
            public string Day_BordersColorName = "";
            public string Day_GoodColorName = "";
            public string Day_WarningColorName = "";
            public string Day_ValueWarningColorName = "";
            public string Day_DangerColorName = "";
            public string Day_GaugeBackgroundColorName = "";
            public string Night_NameColorName = "";
            public string Night_ValueColorName = "";
            public string Night_BordersColorName = "";
            public string Night_GoodColorName = "";
            public string Night_WarningColorName = "";
            public string Night_ValueWarningColorName = "";
            public string Night_DangerColorName = "";
            public string Night_GaugeBackgroundColorName = "";

            /// <summary>
            /// Each range field gets its own new Range, so two parameter objects never start out
            /// sharing one instance.
            /// </summary>
            public Range WarningLowRange = new Range();
            public Range WarningHighRange = new Range();
            public Range DangerLowRange = new Range();
            public Range DangerHighRange = new Range();
            public double StartRange = 0;  //used by YTD TripDefUsed and YTD TripDefEcon
            public double EndRange = 0;  //used by YTD TripDefUsed and YTD TripDefEcon

            /// <summary>
            /// Free text, empty by default.
            /// </summary>
            public string Notes = "";

            public double ActualWidth = 0;  //Radial minimum
            public double ActualHeight = 0; //Radial minimum
            public double GaugeWidth = 0;   //Linear minimum
            public double GaugeHeight = 0;  //Linear miniumm

            /// <summary>
            /// These six helpers map the two TextAlignment fields to yes or no. A vertical value
            /// outside Start, End and Center, such as Justify, leaves all three vertical helpers
            /// false.
            /// </summary>
            public bool IsTopAlignment => VerticalAlignment == TextAlignment.Start;

            public bool IsBottomAlignment => VerticalAlignment == TextAlignment.End;

            public bool IsMiddleAlignment => VerticalAlignment == TextAlignment.Center;

            public bool IsLeftAlignment => HorizontalAlignment == TextAlignment.Start;

            public bool IsRightAlignment => HorizontalAlignment == TextAlignment.End;

            public bool IsCenterAlignment => HorizontalAlignment == TextAlignment.Center;

            /// <summary>
            /// False when the gauge is text-only, icon-only or a map. This matches the rule
            /// GaugesParameter.ShowValueLabels applies to text and button gauges.
            /// </summary>
            public bool ShowTextValueLabels => !IsTextOnly && !IsIconOnly && !IsMapGauge;

            /// <summary>
            /// Fields below this divider are grouped as obsolete.
            /// </summary>
            public string O = "------------------------------- Obsolete Data -------------------------------";

            /// <summary>
            /// Older type fields, starting at None and NA.
            /// </summary>
            public TextTypes TextType = TextTypes.None;
            public ButtonTypes ButtonType = ButtonTypes.NA;
            public string Day_BackgroundColorName = "";
            public string Night_BackgroundColorName = "";

        } //End TextParameter

        #endregion "Text classes"

        #region "Gauge classes"

        /// <summary>
        /// Settings for one drawn gauge, dial or linear. It uses the same P/O style divider
        /// strings, named Px and Ox, to mark production and obsolete fields.
        /// </summary>
        public class GaugeParameter
        {
            public string Px = "------------------------------ Production Data ------------------------------";

            public GaugeTypes GaugeType = GaugeTypes.None;

            public long GaugeId;

            public bool IsTemplate = false;

            public bool IsNew = true;

            public BFPIDs Pid = BFPIDs.NA;

            /// <summary>
            /// Chooses between the linear and dial layout. False by default.
            /// </summary>
            public bool IsLinearGauge = false;

            public bool IsCompass = false;

            public bool IsTorqueGauge = false;

            public bool IsSpeedometerGauge = false;

            public bool IsCountDown = false;

            public bool IsCounterGauge = false;

            public bool IsMilesCounter = false;

            public bool IsAdapterBuffer = false;

            public bool IsMetric = false;

            public bool IsGPSRequired = false;

            public bool IsCircle;

            public string Name = "";

            public int Decimals = App.ID.NotSet;

            /// <summary>
            /// Default angles 140 and 40, the pair IsDefaultGauge checks for on EndAngle.
            /// </summary>
            public double StartAngle = 140.0;

            public double EndAngle = 40.0;

            public double KnobRadius = 20.0;

            public double NeedleLength = 8.0;

            public double NeedleThickness = 14.0;

            /// <summary>
            /// Filled on each construction by calling ScaleLabelFontSizeDefault with false and
            /// GaugeTypes.None, not from a literal value.
            /// </summary>
            public double ScaleLabelFontSize = ScaleLabelFontSizeDefault(false, GaugeTypes.None);

            public bool ScaleOnTop = false;

            public bool GradientBar = false;

            public double BarWidth = 20.0;

            public double RimWidth = 5.0;

            public double RangeWidth = 20.0;

            public double StartPoint = 0;

            /// <summary>
            /// No initializer, so EndPoint, Interval and SubInterval all start at 0.
            /// GaugesParameter gives them 100, 10 and 5.
            /// </summary>
            public double EndPoint;

            public double Interval;

            public double SubInterval;

            public bool ShowStartPoint = true;

            public bool ShowEndPoint = true;

            public bool CounterClockwise = false;

            public bool VerticalOrientation = false;

            public double GoodRange;

            public double NameFontSize = 24.0;

            public double ValueFontSize = 24.0;

            public FontAttributes NameFontAttribute;

            public FontAttributes ValueFontAttribute;

            /// <summary>
            /// Color is a reference type, so with no initializer this is null here. GaugesParameter
            /// starts it at Colors.Red.
            /// </summary>
            public Color NeedleColor;

            /// <summary>
            /// Defaults to false here but to true in GaugesParameter.
            /// </summary>
            public bool ShowTail;

            public bool MatchNeedleColor = false;

            public bool ShowRim = false;

            public TextAlignment VerticalAlignment = TextAlignment.Center;

            public TextAlignment HorizontalAlignment = TextAlignment.Center;

            public bool ShowVisibleAlert = false;

            public bool ShowDrivingAlert = false;

            public bool ShowVolume = false;

            public bool ShowTorque = false;

            public bool ShowECMFuel = false;
            public bool ShowECMSpeed = false;

            /// <summary>
            /// Labels, ranges, good-range green and value labels all default to shown.
            /// </summary>
            public bool ShowLabels = true;

            public bool ShowRanges = true;

            public bool ShowGoodGreen = true;

            public bool ShowValueLabels = true;

            public bool ShowUM = true;

            public bool ShowName = true;

            public double BorderWidth = 2.0;

            public bool ShowBorderTop = false;

            public bool ShowBorderBottom = false;

            public bool ShowBorderLeft = false;

            public bool ShowBorderRight = false;

            public bool IsLocked = false;

            public bool ShowHeading = false;

            public bool RotateCompass = false;

            public double MarginTop = 0;

            public double MarginBottom = 0;

            public double MarginMiddle = 0;

            public double MarginLeft = 0;

            public double MarginRight = 0;

            public double FrameMarginTop = 0;

            public double FrameMarginLeft = 0;

            public double FrameMarginRight = 0;

            public double FrameMarginBottom = 0;

            /// <summary>
            /// Filler counts for portrait and landscape. Both start at 0.
            /// </summary>
            public int PortraitFiller = 0;

            public int LandscapeFiller = 0;

            public int GroupNo = 0;

            public bool SnapToGrid;

            public bool SizeToGrid = false;

            public double FrameWidth = 0;

            public double FrameHeight = 0;

            public double GaugeWidth = 0;

            public double GaugeHeight = 0;

            public double ActualWidth = 0;

            public double ActualHeight = 0;

            public double AbsoluteX = 0;

            public double AbsoluteY = 0;

            /// <summary>
            /// Compares StartAngle exactly with DefTemp_DangerHigh and EndAngle exactly with 40
            /// using floating-point equality, so an angle of 40.0001 counts as not default.
            /// </summary>
            public bool IsDefaultGauge => StartAngle == DefTemp_DangerHigh && EndAngle == 40;

            public bool IsTopAlignment => VerticalAlignment == TextAlignment.Start;

            public bool IsBottomAlignment => VerticalAlignment == TextAlignment.End;

            public bool IsMiddleAlignment => VerticalAlignment == TextAlignment.Center;

            public bool IsLeftAlignment => HorizontalAlignment == TextAlignment.Start;

            public bool IsRightAlignment => HorizontalAlignment == TextAlignment.End;

            public bool IsCenterAlignment => HorizontalAlignment == TextAlignment.Center;

            public double MilesCounter = 0;

            public double HoursCounter = 0;

            public double MilesCounterOdometer = 0;

            public double HoursCounterTotalHours = 0;

            /// <summary>
            /// Starts at 0. GaugeScale starts at 1.0.
            /// </summary>
            public double SweepAngle = 0;

            public double GaugeScale = 1.0;

            public double GaugePercent = 100;

            /// <summary>
            /// Turns the percentage into a multiplier on each read. For example, 100 gives 1.0, 75
            /// gives 0.75 and 0 gives 0.
            /// </summary>
            public double SizeFactor => GaugePercent / 100.0;

            /// <summary>
            /// Day and night color names for each drawn part. Each starts empty.
            /// </summary>
            public string Day_RimColorName = "";
            public string Day_NameColorName = "";
            public string Day_ValueColorName = "";
            public string Day_BordersColorName = "";
            public string Day_ScaleColorName = "";
            public string Day_LabelColorName = "";
            public string Day_TickColorName = "";
            public string Day_KnobColorName = "";
            public string Day_NeedleColorName = "";
            public string Day_GoodColorName = "";
            public string Day_WarningColorName = "";
            public string Day_ValueWarningColorName = "";
            public string Day_DangerColorName = "";
            public string Day_GaugeBackgroundColorName = "";

            public string Night_RimColorName = "";
            public string Night_NameColorName = "";
            public string Night_ValueColorName = "";
            public string Night_BordersColorName = "";
            public string Night_ScaleColorName = "";
            public string Night_LabelColorName = "";
            public string Night_TickColorName = "";
            public string Night_KnobColorName = "";
            public string Night_NeedleColorName = "";
            public string Night_GoodColorName = "";
            public string Night_WarningColorName = "";
            public string Night_ValueWarningColorName = "";
            public string Night_DangerColorName = "";
            public string Night_GaugeBackgroundColorName = "";

            public Range WarningLowRange = new Range();
            public Range WarningHighRange = new Range();
            public Range DangerLowRange = new Range();
            public Range DangerHighRange = new Range();
            /// <summary>
            /// The trailing comments name what these two values are for.
            /// </summary>
            public double StartRange = 0;  //used by YTD TripDefUsed and YTD TripDefEcon
            public double EndRange = 0;  //used by YTD TripDefUsed and YTD TripDefEcon

            public string Notes = "";

            /// <summary>
            /// Divider text only. The two background color names below it are grouped as obsolete.
            /// </summary>
            public string Ox = "------------------------------- Obsolete Data -------------------------------";
            public string Day_BackgroundColorName = "";
            public string Night_BackgroundColorName = "";

        } //End GaugeParameter

        #endregion "Gauge classes"

        #region "Combined classes"

        public partial class GaugesParameter
        {
            //Gauges properties
            public bool IsButton = false;
            /// <summary>
            /// Stored flags that set which kind of gauge this object holds. IsGraphicGauge is a
            /// plain field here, unlike TextParameter.IsGraphicGauge, so it can differ from
            /// IsGraphicTextGauge.
            /// </summary>
            public bool IsTextGauge = false;
            public bool IsButtonGauge = false;
            public bool IsGraphicGauge = false;
            public long GaugeId;
            public bool IsTemplate = false;
            /// <summary>
            /// Stacking order value, 0.0 by default.
            /// </summary>
            public double ZOrder = 0.0;

            //TextOnly properties
            public bool IsTextOnly = false;
            /// <summary>
            /// Text-side flags, copied in name from TextParameter. Here the metric flag exists
            /// twice, as IsMetricGauge and IsMetric.
            /// </summary>
            public bool IsIconOnly = false;
            public bool IsAlertIcon = false;
            public bool IsTimeGauge = false;
            public bool IsAlertGauge = false;
            public bool IsTPMSGauge = false;
            public bool IsCompass = false;
            public bool IsMapGauge = false;
            public bool IsMetricGauge = false;
            public bool IsTorqueGauge = false;
            public bool IsLinearGauge = false;
            public bool IsCircleGauge = false;
            public bool IsDirectionGauge = false;
            public bool IsElevationGauge = false;
            public bool IsSpeedometerGauge = false;
            public bool IsMetric = false;
            public bool IsGPSRequired = false;
            public bool IsTripMeter = false;
            public bool IsFullTripMeter = false;
            public bool IsCountDown = false;
            public bool IsCounterGauge = false;
            public bool IsMilesCounter = false;
            public bool IsAdapterBuffer = false;
            public FontAttributes NameFontAttribute;
            public FontAttributes ValueFontAttribute;
            public bool HideCruise = false;
            public bool ShowTorque = false;
            public bool ShowVolume = false;
            public bool ShowSeconds = false;
            public bool ShowECMSpeed = false;
            /// <summary>
            /// The economy flag is named ShowECMFuelEconomy here rather than ShowECMFuel as in the
            /// other two classes.
            /// </summary>
            public bool ShowECMFuelEconomy = false;
            public bool ShowHeading = false;
            public bool ShowDirection = false;
            public bool AlertBackground = false;
            /// <summary>
            /// Non-zero defaults of 10 and 80, where TextParameter leaves both at 0.
            /// </summary>
            public double MapZoomLevel = 10.0;
            public double MarkerPercent = 80.0;
            public bool ShowBorderTop = false;
            public bool ShowBorderBottom = false;
            public bool ShowBorderLeft = false;
            public bool ShowBorderRight = false;
            public bool ShowLabelColors = false;
            public bool ShowVisibleAlert = false;
            public bool ShowDrivingAlert = false;
            public bool IsLocked = false;
            public double MarginLeft = 0;
            public double MarginRight = 0;
            public double MarginTop = 0;
            public double MarginMiddle = 0;
            public double MarginBottom = 0;
            public double FrameMarginTop = 0;
            public double FrameMarginLeft = 0;
            public double FrameMarginRight = 0;
            public double FrameMarginBottom = 0;
            public int TireNo = 0;
            public int GroupNo = 0;
            /// <summary>
            /// SnapToGrid and IsBehind both default to true here.
            /// </summary>
            public bool SnapToGrid = true;
            public bool SizeToGrid = false;
            public double FrameWidth = 0;
            public double FrameHeight = 0;
            public double AbsoluteX = 0;
            public double AbsoluteY = 0;
            public bool IsBehind = true;
            public bool IsResizeAR = false;
            public bool IsBackDrop = false;
            public bool IsResizeBackDrop = false;

            //LinearGauge properties
            public double StartPoint = 0;
            /// <summary>
            /// Defaults give a 0 to 100 scale with Interval 10 and SubInterval 5, where
            /// GaugeParameter leaves these at 0.
            /// </summary>
            public double EndPoint = 100;
            public bool ScaleOnTop = false;
            public bool GradientBar = false;
            public bool CounterClockwise = false;
            public bool VerticalOrientation = false;
            public double Interval = 10;
            public double SubInterval = 5;
            /// <summary>
            /// Starts non-null, unlike GaugeParameter.NeedleColor.
            /// </summary>
            public Color NeedleColor = Colors.Red;
            public bool ShowTail = true;
            public bool MatchNeedleColor = false;
            public bool ShowRim = false;
            public bool RotateCompass = false;
            public int PortraitFiller = 0;
            public int LandscapeFiller = 0;
            public double MilesCounter = 0;
            public double HoursCounter = 0;
            public double MilesCounterOdometer = 0;
            public double HoursCounterTotalHours = 0;
            /// <summary>
            /// Starts at 1024, while both other classes leave GoodRange at 0.
            /// </summary>
            public double GoodRange = 1024;

            /// <summary>
            /// True for either text or button gauges. ShowValueLabels uses it to decide whether its
            /// text-gauge rule applies.
            /// </summary>
            public bool IsTextButtonGauge => IsTextGauge || IsButtonGauge;

            /// <summary>
            /// Computed from membership of GaugeType in GraphicOrder, separate from the stored
            /// IsGraphicGauge flag.
            /// </summary>
            public bool IsGraphicTextGauge => GraphicOrder.Contains(GaugeType);

            /// <summary>
            /// Same rule as TextParameter.IsBorderOnly: text-only, empty Name, not a map and no
            /// image.
            /// </summary>
            public bool IsBorderOnly => IsTextOnly && Name == "" && !IsMapGauge && !IsImageOnly;

            public bool IsImageOnly => IsTextOnly && (DayImage != "" || NightImage != "");

            /// <summary>
            /// Reading gives false for a text or button gauge that is text-only, icon-only or a
            /// map. Otherwise, including for graphic gauges, it returns the stored value.
            /// </summary>
            public bool ShowValueLabels
            {
                // For example, IsTextGauge true with IsIconOnly true gives false whatever was
                // stored. With IsTextGauge and IsButtonGauge both false, the stored value is
                // returned as is.
                get
                {
                    if (IsTextButtonGauge)
                    {
                        if (IsTextOnly || IsIconOnly || IsMapGauge)
                        {
                            return false;
                        }
                    }

                    //== Graphic Gauges

                    return _ShowValueLabels;
                }
                // Always stores the value, even when the getter would hide it. If the flags change
                // later, the stored value shows through again.
                set
                {
                    _ShowValueLabels = value;
                }
            }

            /// <summary>
            /// The same alignment helpers as the other classes. A value outside Start, End and
            /// Center leaves the matching three false.
            /// </summary>
            public bool IsTopAlignment => VerticalAlignment == TextAlignment.Start;

            public bool IsBottomAlignment => VerticalAlignment == TextAlignment.End;

            public bool IsMiddleAlignment => VerticalAlignment == TextAlignment.Center;

            public bool IsLeftAlignment => HorizontalAlignment == TextAlignment.Start;

            public bool IsRightAlignment => HorizontalAlignment == TextAlignment.End;

            public bool IsCenterAlignment => HorizontalAlignment == TextAlignment.Center;

            /// <summary>
            /// Exact floating-point comparison against DefTemp_DangerHigh and 40, the same test as
            /// GaugeParameter.IsDefaultGauge.
            /// </summary>
            public bool IsDefaultGauge => StartAngle == DefTemp_DangerHigh && EndAngle == 40;

        } //End GaugesParameter

        #endregion "Combined classes"
    }
}
