using static FennoVan.BfVehicleDash.ButtonTypes;
using static FennoVan.BfVehicleDash.GaugeTypes;
using static FennoVan.BfVehicleDash.TextTypes;


namespace FennoVan
	{
	public partial class BfVehicleDash
		{
		/// <summary>
		/// Values are implicit ordinals from 0, so inserting a member renumbers every later one.
		/// </summary>
		public enum ButtonTypes  // index for BfCommonData.BfButtonsCountOld
			{
			Dimmer,			// Carousell 66x66
			NightMode,		// same
			FuelFillUp,
			TripReset,
			BackPage,		// Carousell 125
			NextPage,
			PrevPage,
			HomePage,
			TripPage,
			DrivePage,
			FaultsPage,
			TPMSPage,
			Reconnect,
			CloseApp,
			/// <summary>
			/// NA is -1, outside the 0 to 13 range of the real buttons.
			/// </summary>
			NA = -1,
			}

		// Add New Text at the end, but BEFORE MaxTexts
		// indexes match Show_Text_...[] in FennoVanCAL.cs
		public enum TextTypes
			{
			RPM,
			Speedometer,
			Odometer,
			TripDistance,
			FuelLevel,
			DistanceToEmpty,
			CruiseState,
			CruiseControl,
			CruiseSetSpeed,
			CurrentGear,
			FuelTank1,
			FuelTank2,
			DefLevel,
			Battery,
			OilTemp,
			CoolantTemp,
			ExhaustTemp,
			TransTemp,
			OilPressure,
			IntakePressure,
			AirPressure1,
			AirPressure2,
			OutsideTemp,
			BarPressure,
			EngineStatus,
			LocalTime,
			HomeTime,
			DualTime,
			FuelRemaining,
			FanState,
			FuelUsed,
			AvgFuelEcon,
			InstFuelEcon,
			TripFuelEcon,
			EngineLoad,
			EngineTorque,
			DriverTorque,
			IntakeTemp,
			TotalHours,
			SelectedGear,
			CoolantLevel,
			TripFuelUsed,
			FanSpeed,
			BrakeAppPressure,
			FuelRate,
			CoolantPressure,
			RetarderTemp,
			RetarderPercent,
			TPMS,
			Map,
			Direction,
			Elevation,
			DefTemp,
			DefConcentration,
			Compass,
			DPFIntakeTemp,
			DPFExhaustTemp,
			Text,
			/// <summary>
			/// Button has no GaugeTypes counterpart, so from here on a TextTypes value is one
			/// higher than the GaugeTypes member of the same name. FuelPressure is 59 here and 58
			/// in GaugeTypes, so past Text convert between the two by name, not by number.
			/// </summary>
			Button,
			FuelPressure,
			RegenState,
			TripMeter,
			TripDefUsed,
			TripDefEcon,
			DefUsed,
			DefEconomy,
			DefRemaining,
			DefDistRemaining,
			InputBuffer,
			HoursRemaining,
			Throttle,
			AccelPedal,
			BrakePedal,
			DPFIntakePressure,
			TireTemp,
			TirePressure,
			TripDistRemaining,
			TripDefDistRemaining,
			CrankcasePressure,
			RetarderState,
			MilesCounter,
			HoursCounter,
			TorqueMode,
			Horsepower,
			// add new gauge enums here, before MaxTexts


			MaxTexts,
			/// <summary>
			/// RegenStatus follows MaxTexts, so its value of 85 lies outside any range counted by
			/// MaxTexts (84).
			/// </summary>
			RegenStatus,
			// add new texts here
			None = -1,
			}


		/// <summary>
		/// Members from RPM through Text have the same numbers as in TextTypes (0 to 57).
		/// </summary>
		public enum GaugeTypes
			{
			RPM,			// 0 - Data match to Dash Gauge Show_[] array in FennoVanCAL.cs
			Speedometer,
			Odometer,
			TripDistance,
			FuelLevel,
			DistanceToEmpty,
			CruiseState,
			CruiseControl,
			CruiseSetSpeed,
			CurrentGear,
			FuelTank1,
			FuelTank2,
			DefLevel,
			Battery,
			OilTemp,
			CoolantTemp,
			ExhaustTemp,
			TransTemp,
			OilPressure,
			IntakePressure,
			AirPressure1,
			AirPressure2,
			OutsideTemp,
			BarPressure,
			EngineStatus,
			LocalTime,
			HomeTime,
			DualTime,
			FuelRemaining,
			FanState,
			FuelUsed,
			AvgFuelEcon,
			InstFuelEcon,
			TripFuelEcon,
			EngineLoad,
			EngineTorque,
			DriverTorque,
			IntakeTemp,
			TotalHours,
			SelectedGear,
			CoolantLevel,
			TripFuelUsed,
			FanSpeed,
			BrakeAppPressure,
			FuelRate,
			CoolantPressure,
			RetarderTemp,
			RetarderPercent,
			TPMS,
			Map,
			Direction,
			Elevation,
			DefTemp,
			DefConcentration,
			Compass,
			DPFIntakeTemp,
			DPFExhaustTemp,
			Text,
			FuelPressure,
			RegenState,
			TripMeter,
			TripDefUsed,
			TripDefEcon,
			DefUsed,
			DefEconomy,
			DefRemaining,
			DefDistRemaining,
			InputBuffer,
			HoursRemaining,
			Throttle,
			AccelPedal,
			BrakePedal,
			DPFIntakePressure,
			TireTemp,
			TirePressure,
			TripDistRemaining,
			TripDefDistRemaining,
			CrankcasePressure,
			RetarderState,
			MilesCounter,
			HoursCounter,
			TorqueMode,
			Horsepower,


			/// <summary>
			/// Dimmer is 83 here but 0 in ButtonTypes. The button members keep their ButtonTypes
			/// order, but NextPage and PrevPage are absent, so HomePage is Dimmer + 5 here and
			/// Dimmer + 7 in ButtonTypes.
			/// </summary>
			Dimmer,			// 83
			NightMode,
			FuelFillUp,
			TripReset,
			BackPage,    // add new gauge enums here
			HomePage,
			TripPage,
			DrivePage,
			FaultsPage,
			TPMSPage,
			Reconnect,
			CloseApp,		// add new gauge enums here
			DPFAshPercent,
			DPFSootPercent, // 96 // add new gauge enums here
			/// <summary>
			/// LastGauge is 97, and RegenStatus, SignalStrength and OldReconnect are numbered above
			/// it, so a loop bounded by LastGauge skips them.
			/// </summary>
			LastGauge,
			RegenStatus,

			// these Gauges are just obsolete or don't exist in data anymore
			SignalStrength,
			OldReconnect,

			/// <summary>
			/// The gauge without a type (None), whose values are kept times 100; it shares None's
			/// value so its ranges and its scale divide alike.
			/// </summary>
			Gauge1 = None,



			/// <summary>
			/// None is -1, so it never collides with a real gauge value, which starts at 0.
			/// </summary>
			None = -1,
			// !!! Add New Gauges here at the end !!!

			}

		// Per Vehicle
		public partial class GaugesParameter
			{
			public string O = "------------------------------- Obsolete Data -------------------------------";
			public string P = "------------------------------ Production Data ------------------------------";
			public GaugeTypes GaugeType = GaugeTypes.None;  // Which Gauge type to display  
			public bool IsNew = true;				// set to false each time a new layout is loaded
			public BFPIDs Pid = BFPIDs.NA;			// which FennoVan PID to use as input for the gauge
													// defined in FennoVanCAl.BfDecodeIndex

			public double TripMeterSetDistance = App.ID.NotSet;
			public double TripMeterSetFuelUsed = App.ID.NotSet;

			// Name/Unit Data
			public string Name = "";
			/// <summary>
			/// -999 cannot be a real decimal count, so it stays distinguishable from a deliberate
			/// 0.
			/// </summary>
			public int Decimals = App.ID.NotSet;  // number of decimal places to display in the center - DEFAULT , EXCEPT for tmetTextTyp which uses this for the limit field length
			public double NameFontSize = 24;
			public double ValueFontSize = 24;
			public bool ShowName = true;
			bool _ShowValueLabels = true;
			public bool ShowUM = true;
			public TextAlignment VerticalAlignment = TextAlignment.Center;
			public TextAlignment HorizontalAlignment = TextAlignment.Center;


			public double BorderWidth = 2;		// width of outside gauge border	
			public double GaugePercent = 100;


			// Image Gauge
			public string DayImage = "";      // relative pathname of the gauge needle image
			public string DayGoodImage = ""; // day (good) image
			public string DayWarningImage = "";    // warning image
			public string DayDangerImage = "";    // danger image

			public string NightImage = "";      // relative pathname of the gauge needle image
			public string NightGoodImage = ""; // night (good) image
			public string NightWarningImage = "";    // warning image
			public string NightDangerImage = "";    // danger image
			public double ImageOpacity = 1;     // 0-1



			// Radial Gauge
			public double StartAngle = 140;
			/// <summary>
			/// EndAngle is below StartAngle, so a clockwise sweep wraps past 360 degrees: 140 to 40
			/// covers 260 degrees.
			/// </summary>
			public double EndAngle = 40;
			public double KnobRadius = 20;
			public double NeedleLength = 8;
			public double NeedleThickness = 14;
			/// <summary>
			/// Evaluated once per instance with GaugeTypes.None, so setting GaugeType afterwards
			/// leaves this default unchanged.
			/// </summary>
			public double ScaleLabelFontSize = ScaleLabelFontSizeDefault(false, GaugeTypes.None);
			// Radial and Linear Gauge
			public double BarWidth = 20;    // width (thickness) of the Gauge's inside or "fill"
			public double RimWidth = 5;		// width (thickness) of the Gauge's rim, use 0 to eliminate the rim
			public double RangeWidth = 20;   // width (thickness) of the Gauge's color range
			public bool ShowStartPoint = true;
			public bool ShowEndPoint = true;
			public bool ShowLabels = true;
			public bool ShowRanges = true;
			public bool ShowGoodGreen = true; // If False uses the Day/Night_WColorName

			public double GaugeScale = 1.0;			// A single number to apply to all things inside the Gauge (border, negative space, text, etc.
													// Gauge should scale to fit the Container Width and Height

			// Range Colors
			public Range WarningLowRange = new Range();		// Low warning range  
			/// <summary>
			/// Each instance starts with its own four Range objects, so new gauges do not share
			/// range settings.
			/// </summary>
			public Range WarningHighRange = new Range();		// High warning range
			public Range DangerLowRange = new Range();		// Low danger range
			public Range DangerHighRange = new Range();		// High danger range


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

			public string Notes = "";
			}
		}
	}
