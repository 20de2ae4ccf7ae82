/*
 * Holds every app setting in one SettingsData object that SettingsBase loads and saves, with this
 * class supplying the data type, the file name and the load-time hooks. Initialize passes
 * typeof(SettingsData) and SettingsFileName to the base, InitializeSettings fills in a new
 * install, and InitializeData repairs the TPMS axle list of an older file. Code that changes a
 * setting sets IsUpdated, and IsUpdatedDash as well when the dash is affected. CheckSaveSettings
 * then either keeps the changes through Save, which clears IsUpdated only on success, or discards
 * them through Restore. AllowRestore decides whether the user is asked at all.
 */
namespace FennoVan
{
	/// <summary>
	/// The app settings (App.Settings): one XML file, Settings.xml, in the app folder, written and
	/// read through SettingsBase's serializer, with Settings.xml.bak as its backup.
	/// </summary>
	public class SettingsXml : SettingsBase
	{
		/// <summary>
		/// Passed to the base Initialize as the settings file name, together with
		/// typeof(SettingsData).
		/// </summary>
		public const string SettingsFileName = "Settings";
		/// <summary>
		/// Same value as the initial SettingsData.FuelEconDistance; the two are separate fields, so
		/// changing one leaves the other as it is.
		/// </summary>
		public readonly int FuelEconDistanceDefault = 10;

		/// <summary>
		/// Set by any code that changes a setting; Save clears it.
		/// </summary>
		public bool IsUpdated;
		/// <summary>
		/// A settings page changed something the dash shows (units, fuel volumes).
		/// </summary>
		public bool IsUpdatedDash;
		/// <summary>
		/// While a settings page is open, declined changes may be undone from the backup taken when
		/// the page started. Cleared when files were replaced on purpose (restore, app change).
		/// </summary>
		public bool AllowRestore;

		/// <summary>
		/// Hides the base Data with a typed view. The cast assumes the base holds a SettingsData,
		/// which is the type Initialize passes; a null base value comes back as null, and any other
		/// type throws InvalidCastException.
		/// </summary>
		public new SettingsData Data { get { return (SettingsData)base.Data; } }

		/// <summary>
		/// One entry per axle slot of SettingsData.TPMSAxles, holding the axle's tire count and
		/// whether it is a trailer axle; a new one has 0 tires and is not a trailer.
		/// </summary>
		public class TPMSAxle
		{
			public int Tires = 0;
			public bool IsTrailer = false;
		}

		/// <summary>
		/// Every setting the app reads or writes. The defaults are those of a new install.
		/// </summary>
		public class SettingsData
		{
			// App
			public Apps SelectedApp = Apps.Apps;
			/// <summary>
			/// Language, FontSize and FontSizeBase each sit beside a New value and a Changed flag,
			/// so the current value and a newly chosen one are stored apart.
			/// </summary>
			public Languages Language = Languages.English;
			public Languages NewLanguage = Languages.English;
			public bool LanguageChanged = false;
			/// <summary>
			/// Version and date arrays are created at their fixed lengths with every element 0, so
			/// they are never null in a new instance.
			/// </summary>
			public int[] SoftwareVersion = new int[App.SWVersionLength];
			public int[] CurrentSWVersion = new int[App.SWVersionLength];
			public bool ShowEULA = true;
			public bool ShowWhatsNew = false;
			public bool ShowNewVersion10 = false;
			public bool AppWasClosed = false;
			public FontSizes FontSize = FontSizes.Default;
			public FontSizes NewFontSize = FontSizes.Default;
			public bool FontSizeChanged = false;
			public int FontSizeBase = 0;
			public int NewFontSizeBase = 0;
			public bool FontSizeBaseChanged = false;
			public string NotAvailable = Const.DataNA;
			public bool Metric = false;
			public bool IsMilitaryTime = false;
			public int TimeZoneIndex = 0;
			public bool IsDemoMode = false;
			public bool IsAssemblyTesting = false;
			public bool CheckedAssemblyTest = false;
			public bool IsAutoSendEventLog = false;
			public bool KeepScreenOn = false;
			public bool AppBrightness = false;
			public double DimChangeLevel = App.BrightnessChangeDefault;
			public bool LockOrientation = false;
			public bool SilentBackground = false;
			public bool HideDescriptions = false;
			public bool ShowLogo = true;
			public bool HideStartupAlerts = false;

			// Night mode
			public bool IsManualNightMode = false;
			public bool IsTimeNightMode = false;
			public bool IsLightSensorMode = false;
			public TimeSpan NightBeginTime = new TimeSpan(20, 0, 0);
			public TimeSpan NightEndTime = new TimeSpan(6, 0, 0);
			public int LightSensorLevel = 10;
			public int LightSensorQueueSize = 10;

			// User and registration
			public string EmailAddress = "";
			public string LastEmailAddress = "";
			public string StoreEmailAddress = "";
			public string AmazonOrderId = "";
			public string UserName = "";
			public string Password = "";
			/// <summary>
			/// Starts as an empty array rather than null, as DealerOrder does below.
			/// </summary>
			public byte[] UserNamePassword = new byte[0];
			public string DeviceId = "";
			public bool SecureDevice = false;
			public bool SecureAdapter = false;
			public bool ResetSecurity = false;
			public bool ShowResetSecurity = false;
			public bool ShowUnRegisteredAdapter = false;
			public string TruckNo = "";

			// Device
			public DeviceTypes DeviceType = DeviceTypes.Unknown;
			public string DeviceMake = "";
			public string DeviceModel = "";
			public string DeviceName = "";
			public string DeviceSerialNo = "";
			public string DeviceVersion = "";

			// Adapter
			public string AdapterAddress = "";
			public string AdapterName = "";
			public bool IsAdapterRegistered = false;
			public int[] HardwareVersion = new int[App.SWVersionLength];
			public int[] FirmwareVersion = new int[App.SWVersionLength];
			public int[] FirmwareDate = new int[Adapter.FWDateLength];
			public int[] BuildDate = new int[Adapter.BuildDateLength];
			public BuildLocations BuildLocation = BuildLocations.NA;
			public TestStatuses TestStatus = TestStatuses.NA;
			public bool Is41Board = false;
			public int[] ShowHWVersion = new int[App.SWVersionLength];
			public int[] ShowFWVersion = new int[App.SWVersionLength];
			public bool ShowNewHardwareNotice = false;
			public bool ShowNewFirmwareNotice = false;
			public byte AdapterConnectionTimeout = Adapter.ConnectionTimeoutDefault;
			public byte AdapterDisconnectionTimeout = Adapter.DisconnectionTimeoutDefault;
			public SleepModes SleepMode = SleepModes.NoSleep;
			public byte LedBrightness = 100;
			public bool IsNotificationsOn = true;
			public bool IsPerformanceModeOn = false;
			public bool IsPerformanceModeOn1 = false;
			public bool IsPerformanceModeOn2 = false;
			public UInt16 PerformanceInterval = App.PerformanceInterval1Default;
			public byte SendDataInterval = 0;
			public UInt16 SendBufferSize = Adapter.SendBufferSizeDefault;
			public double J1708IdleTime = Adapter.J1708IdleTimeDefault;
			public UInt16 J1708BufferSize = Adapter.J1708BufferSizeDefault;
			public double J1708BusTimeout = Adapter.J1708BusTimeoutDefault;
			public bool J1708KeepPortOpen = false;
			public byte J1939Source = 43;
			public byte J1708MID = 180;
			public UInt16 CANAvailablePGN = (UInt16)J1939.CANAvailablePGN;
			public byte OBDAvailablePID = 0;
			public OBD2.CANSettings OBD2CANSetting = OBD2.DefaultCANSetting;
			public bool Force1MBus = false;
			public bool Force500KBus = false;
			public bool Show500KDatabus = false;

			// Connection
			public bool UseBLE = false;
			public bool UseBT2 = false;
			public bool AutoConnect = false;
			public bool RecycleBluetooth = true;
			public int BluetoothRecycleAttempt = App.BluetoothRecycleAttemptDefault;
			public int MaxConnectAttempts = App.ConnectAttemptsDefault;
			public int ConnectionTimeout = 30;
			public int DiscoveryTimeout = 18;
			public bool IsUserConnectionTimeout = false;
			public bool IsUserDiscoveryTimeout = false;
			public int MinInterval = 300;
			public bool OptimizeDataRetrieval = true;
			public bool QueueAdapterData = true;
			public bool SendAllPackets = false;
			public int MessageQueueMax = 100;
			public int PacketQueueMax = 100;
			public int SendQueueMax = 100;
			public int SignalStrengthClosest = SignalStrength.SignalStrengthClosestDefault;
			public int SignalStrengthFurthest = SignalStrength.SignalStrengthFurthestDefault;
			public bool IsCalibrationDone = false;
			public bool ShowPoorSignalAlert = false;
			public bool ShowFairSignalAlert = false;
			public bool ShowDataReconnection = false;
			public bool ShowAdapterBufferFullNotice = false;

			// Servers
			public int EmailTimeout = App.EmailTimeoutDefault;
			public int NetworkTimeout = App.NetworkTimeoutDefault;
			public int DatabaseTimeout = App.DatabaseTimeoutDefault;
			public bool UseLocalEmailApp = false;

			// Data buses
			public bool IgnoreJ1939 = false;
			public bool IgnoreJ1708 = false;
			public bool IgnoreOBD2 = true;
			public bool IgnoreCANFiltering = false;
			public bool IgnoreJ1708Filtering = false;
			public bool RequestJ1708Odometer = false;
			public bool IgnoreDEF = false;
			public bool IgnoreTransData = false;
			public bool IgnoreVehicleData = false;
			public bool UsesGaseousFuel = false;
			public bool ShowJ1708NotNeededNotice = false;

			// Vehicle
			public bool SaveVehicleData = true;
			/// <summary>
			/// Vehicle identity strings start as the literal text "NA" rather than empty.
			/// </summary>
			public string Engine_Make = "NA";
			public string Engine_Model = "NA";
			public string Engine_SerialNo = "NA";
			public string Engine_SoftwareId = "NA";
			public string Engine_UnitNo = "NA";
			public string Engine_VIN = "NA";
			public string Transmission_Make = "NA";
			public string Transmission_Model = "NA";
			public string Transmission_SerialNo = "NA";
			public string Transmission_SoftwareId = "NA";
			public string Transmission_UnitNo = "NA";
			public string Brakes_Make = "NA";
			public string Brakes_Model = "NA";
			public string Brakes_SerialNo = "NA";
			public string Brakes_SoftwareId = "NA";
			public string Brakes_UnitNo = "NA";
			public string CabBody_Make = "NA";
			public string CabBody_Model = "NA";
			public string CabBody_SerialNo = "NA";
			public string CabBody_SoftwareId = "NA";
			public string CabBody_UnitNo = "NA";
			public string CabBody_VIN = "NA";
			public bool ShowEngineVIN = true;
			public bool ShowCabBodyVIN = false;
			public double MaxTorque = 0;
			public bool ShowTorque = false;
			public double OdometerOffset = 0;
			public double TotalHoursOffset = 0;
			public double SpeedometerRatio = 1;
			public double OutsideTempOffset = 0;
			public int HeadingOffset = 0;
			public double OBD2Odometer = 0;
			public double OBD2TotalHours = 0;
			/// <summary>
			/// The Last and Prev values, and CalcDefEconomy, start at PID.NA, while accumulated
			/// amounts such as CalcDefUsed and NonEngineFuelUsed start at 0.
			/// </summary>
			public double LastOdometer = PID.NA;
			public bool ShowSpeedInKnots = false;
			public bool ShowKeyOnOff = false;

			// Fuel and DEF
			public FuelTankTypes FuelTankType = FuelTankTypes.Single;
			/// <summary>
			/// With the Single tank type above, the secondary capacity starts at 0 and the primary
			/// capacity equals FuelCapacity (100).
			/// </summary>
			public double FuelCapacity = 100;
			public double PrimaryFuelCapacity = 100;
			public double SecondaryFuelCapacity = 0;
			public double DefCapacity = 10;
			public double FuelEconDistance = 10;
			public double FuelUsedOffset = 0;
			public double FuelUsedOffsetPct = 0;
			public bool CalculateFuelEconomy = false;
			public bool CalculateInstantFuelEconomy = false;
			public bool CalculateFuelLevel = false;
			public bool CalculateDefUsed = false;
			public bool ConfirmFuelFillUp = true;
			public bool FuelTankFilled = false;
			public double PartialFuelTankFilled = 0;
			public double PartialFuelTankFilledReal = 0;
			public double NonEngineFuelUsed = 0;
			public double NonEngineFuelUsedReal = 0;
			public double LastTankFuelUsed = PID.NA;
			public double LastTotalFuelUsed = PID.NA;
			public double LastPrimaryFuelLevel = PID.NA;
			public double LastSecondaryFuelLevel = PID.NA;
			public double LastAvgFuelEcon = PID.NA;
			public double LastDefLevel = PID.NA;
			public double LastDefEconomy = PID.NA;
			public double PrevDefLevel = PID.NA;
			public double PrevDefOdometer = PID.NA;
			public double CalcDefUsed = 0;
			public double CalcDefEconomy = PID.NA;
			public bool FuelTankNotice = false;
			public bool DefTankNotice = false;
			public bool FreightlinerFuelDataWarning = false;

			// Faults
			public bool MonitorFaults = true;
			public bool ShowFaultsOnStartup = true;
			public bool ShowInfoFaults = false;
			public bool AutoEmailFaults = false;
			public int AutoEmailFaultCount = 0;
			public bool AutoEmailedDemoFaults = false;
			public bool ClearFaultsNotice = false;
			public bool ResetFaultsNotice = false;
			public bool InActiveFaultsNotice = false;
			public bool ResetCycleNotice = false;
			public int[] DealerOrder = new int[0];
			public double DealerSearchRadius = 50;

			// GPS and maps
			public bool UseGPS = true;
			public bool UseGPSCompass = false;
			public bool UseGPSSpeed = false;
			public int GPSInterval = 1;		// seconds
			public double GPSSpeedOffset = 0;
			public double ElevationOffset = 0;
			public bool IgnoreGPSDetection = false;
			public bool HasCompass = false;
			public bool ShowGoogleMaps = false;
			public bool NoLocationNotice = false;
			public bool IgnoreLocationNotice = false;
			public bool ShowGPSDirectionNotice = false;
			public bool ShowGPSElevationNotice = false;
			public bool ShowGPSHeadingNotice = false;
			public bool ShowGPSMapNotice = false;

			// Trips
			public bool TripAutoEmail = false;
			public bool TripDeleteTrip = false;
			public bool TripIgnoreLocation = false;
			public bool TripIgnoreOdometer = false;
			public bool TripShowLocationNotice = false;
			public bool TripUpdateNotesNotice = false;

			// Data logging
			public string LoggingFileName = "";
			public bool LoggingIsUserFileName = false;
			public double LoggingInterval = Logging.IntervalDefault;
			public int LoggingEmailInterval = Logging.EmailIntervalDefault;
			public ulong LoggingPIDs = 0;
			public string LoggingTruckNo = Const.DataNA;
			public bool LoggingAutoEmail = false;
			public bool LoggingStopLoggingEmail = false;
			public bool LoggingDeleteFile = false;
			public bool LoggingHomeDate = false;
			public bool LoggingLocalDate = true;
			public bool LoggingUTCDate = false;
			public bool LoggingVehicleInfo = true;

			// Dash and gauges
			public int DownloadCount = 10;
			/// <summary>
			/// Each SettingsData gets its own Audio.Alert instance, so two instances never share
			/// alert settings.
			/// </summary>
			public Audio.Alert AudioAlert = new Audio.Alert();
			public int AlertDuration = (int)Audio.AlertDefaultDuration;
			public bool ShowDashOnStartup = false;
			public bool ShowDashGettingStarted = false;
			public bool ShowDashSaveNotice = false;
			public bool ShowDashCompassNotice = false;
			public bool ShowDashConnectedNotice = false;
			public bool ShowDashConnectedNotLockedNotice = false;
			public bool ShowDashNotFullyLockedNotice = false;
			public bool ShowDashGPSRequiredNotice1 = false;
			public bool ShowDashGPSRequiredNotice2 = false;
			public bool ShowDashRangeAlertNotice = false;
			public bool ShowGaugesChangeFontSize = false;
			public bool ShowGaugesConnectedNotice = false;
			public bool ShowGaugesFontSizeNotice = false;
			public bool ShowGaugesNoticeAbsolute = false;
			public bool ShowGaugesNoticeStacked = false;
			public bool ShowGaugesSelectionNotice = false;
			public bool ShowResizeDashNote = false;
			public bool ShowSnapSizeToGridAlert = false;
			public bool ShowAndroidScrollPanNotice = false;
			public bool ShowCloseAppNotice = false;

			// TPMS
			public bool TPMSEnabled = false;
			public TPMSVendors TPMSVendor = TPMSVendors.None;
			/// <summary>
			/// The initializer calls NewAxles, so each SettingsData gets its own array of
			/// Vehicle.MaxAxles non-null axles rather than a shared one.
			/// </summary>
			public TPMSAxle[] TPMSAxles = NewAxles();
			/// <summary>
			/// Starts at -1, below the first index (0) of TPMSAxles.
			/// </summary>
			public int TrailerFirstAxle = -1;

			/// <summary>
			/// Builds a full axle array with a fresh TPMSAxle in every slot, so no element is null.
			/// It is used both for new data and to rebuild a short or gapped list in
			/// InitializeData.
			/// </summary>
			public static TPMSAxle[] NewAxles()
			{
				var Axles = new TPMSAxle[Vehicle.MaxAxles];
				for (int i = 0; i < Axles.Length; i++) Axles[i] = new TPMSAxle();
				return Axles;
			}
		}

		/// <summary>
		/// Hands the base the type to create or read into and the file name; this is what the cast
		/// in Data relies on.
		/// </summary>
		public async Task Initialize()
		{
			await Initialize(typeof(SettingsData), SettingsFileName);
		}

		/// <summary>
		/// A new install gets its own device id, which SecureDevice ties the adapter to.
		/// </summary>
		public override async Task<bool> InitializeSettings(object SettingsData)
		{
			((SettingsData)SettingsData).DeviceId = Guid.NewGuid().ToString("N");
			// Always reports success. The "N" format above gives 32 hex digits with no hyphens or
			// braces.
			return true;
		}

		/// <summary>
		/// A file written before the axle list grew is given the full list of axles.
		/// </summary>
		public override async Task<bool> InitializeData(object SettingsData)
		{
			// The cast throws InvalidCastException if the base passes any other type.
			var Settings = (SettingsData)SettingsData;
			// Rebuilds the list when it is missing, shorter than Vehicle.MaxAxles, or holds a null
			// slot; a longer list with no null slot is left as loaded. Example: a saved array of 3
			// axles whose second is null keeps slots 0 and 2, while slot 1 and every slot from 3
			// up get fresh TPMSAxle objects.
			if (Settings.TPMSAxles == null || Settings.TPMSAxles.Length < Vehicle.MaxAxles || Settings.TPMSAxles.Contains(null))
			{
				// Qualified with SettingsXml because inside this method the bare name SettingsData
				// refers to the object parameter.
				var Axles = SettingsXml.SettingsData.NewAxles();
				// Copies loaded axles into the new array by index and skips nulls; because the
				// loop is bounded by both lengths, slots beyond Vehicle.MaxAxles in a longer saved
				// list are dropped.
				if (Settings.TPMSAxles != null)
					for (int i = 0; i < Settings.TPMSAxles.Length && i < Axles.Length; i++)
						if (Settings.TPMSAxles[i] != null) Axles[i] = Settings.TPMSAxles[i];
				Settings.TPMSAxles = Axles;
				// Set only when the list was rebuilt, marking the loaded data as changed from what
				// the file held.
				IsConverted = true;
			}
			// Returns true whether or not a repair was needed.
			return true;
		}

		/// <summary>
		/// Saves and backs up the settings. With show set, a failed save is reported to the user.
		/// </summary>
		public override async Task<bool> Save(bool show = true)
		{
			// The base is called with false so that it shows nothing itself; reporting a failure
			// is left to this method and its show argument.
			bool Result = await base.Save(false);
			// IsUpdated is cleared only on success, so a failed save leaves the changes marked for
			// the next CheckSaveSettings.
			if (Result)
				IsUpdated = false;
			else if (show && App.Alert != null)
				await App.Alert.ShowAlert(Language.Base.Alert_SystemError + Language.Base.Common_ContactSupportNewLine);
			return Result;
		}

		/// <summary>
		/// Run when a settings page is left. Changed settings are kept (saved) or, when the user
		/// declines and restoring is allowed, put back from the backup taken when the page started.
		/// </summary>
		public async Task<bool> CheckSaveSettings()
		{
			// When nothing is flagged and DataChanged finds no difference, it returns true without
			// prompting, saving or restoring.
			if (!IsUpdated && !DataChanged())
				return true;

			// Because || short-circuits, the prompt appears only when AllowRestore is set; without
			// it, changes are always saved. Answering yes saves, and answering no falls through to
			// Restore.
			if (!AllowRestore || await App.Alert.ShowConfirmAlertYesNo(Language.Base.Settings_AppTitle, Language.Base.Settings_Changed))
			{
				// The dash is saved first, and only when a dash-visible setting changed and a dash
				// exists.
				if (IsUpdatedDash && App.VehicleDash != null)
					await App.VehicleDash.Save(false, false);
				// Cleared even when there was no dash to save, so the next call does not try
				// again.
				IsUpdatedDash = false;
				// Passes true so a failed save is shown to the user; the result of the save
				// becomes this method's result.
				return await Save(true);
			}

			// Both flags are cleared before Restore, since the changes they mark are being
			// discarded.
			IsUpdated = false;
			IsUpdatedDash = false;
			// The result of Restore is returned in place of a save result.
			return await Restore();
		}
	}
}
