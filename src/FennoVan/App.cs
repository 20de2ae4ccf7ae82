/*
 * Holds the app's process-wide state and the shared helpers that pages call: global service
 * instances, connection and page flags, version and registration checks, signal-strength math,
 * night mode and brightness, permission checks and Shell navigation. Initialize creates the
 * settings-free services before InitializeAppPath adds the audio player and alerts, and most other
 * members read Settings.Data directly, so Settings must be loaded before they run. Navigation
 * keeps its own stack of Pages in AppPages: Navigate pushes, NavigateBack pops, IsNavigating keeps
 * calls from overlapping, and ReloadPage is built from one call of each. Several checks show an
 * alert once and record that in Settings.Data, setting Settings.IsUpdated so the change is saved.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using System.Reflection;
using CommunityToolkit.Maui.Converters;
using System.Diagnostics;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

// This file contains miscellaneous methods/functions used throughout the System.
namespace FennoVan
	{
	/// <summary>
	/// Every member of App outside the nested types is static or const, so all state here is shared
	/// by the whole process.
	/// </summary>
	public class App
		{
		/// <summary>
		/// PageRoute turns member names into Shell routes and ClassId returns them as strings, and
		/// GetPagesEnum parses them back, so renaming a member changes its route and its parsed
		/// value.
		/// </summary>
		public enum Pages
			{
			None,
			About,
			AppColors,
			AppAlerts,
			SignalStrength,
			DashColors,
			AudioAlerts,
			DashCustomize,
			DashDownload,
			DashGauges,
			DashUtilities,
			DashView,
			DataLog,
			DataLogFiles,
			Dealer,
			DealerOrder,
			Dealers,
			Drive,
			EULA,
			Fault,
			Faults,
			FuelTanks,
			GaugeColors,
			GaugeCustomize,
			Home,
			Info,
			Repair,
			Settings1,
			Settings2,
			Settings3,
			Setup,
			SetupGauges,
			Startup,
			Testing,
			TPMS,
			TPMSConfig,
			TripLog,
			WebView,
			// HiddenPages
			Reload,			// Hidden
			Back,			// Hidden
			Connect,		// Hidden
			Close,			// Hidden
			Test,			// Hidden
			}

		public enum FileDataStatus
			{
			NA,
			Ok,
			Cancel,
			Error,
			}

		/// <summary>
		/// Held in an array, so InitializeTimeZones assigns fields through the array element in
		/// place rather than through a copy of the struct.
		/// </summary>
		public struct TimeZone
			{
			public string StandardName;
			public string DisplayName;
			public TimeZoneInfo Info;
			}

		/// <summary>
		/// Marker values for data not received.
		/// </summary>
		public static class ID
			{
			public const int NotSet = -999;
			}

		/// <summary>
		/// Carries a file's bytes with its name, folder and extension, plus a status saying how
		/// reading it ended.
		/// </summary>
		public class FileDataContents
			{
			public FileDataStatus Status;
			/// <summary>
			/// Removes every occurrence of FileExt, not only a trailing one: FileName "trip.csv"
			/// with FileExt ".csv" gives "trip". An empty FileExt returns FileName unchanged, which
			/// also keeps string.Replace from being called with an empty search value, which would
			/// throw.
			/// </summary>
			public string FileShortName
				{
				get
					{
					if (string.IsNullOrEmpty(FileExt))
						return FileName;
					return FileName.Replace(FileExt, "");
					}
				}
			public string FileName = "";
			public string FilePath = "";
			public string FileExt = "";
			public byte[] DataArray = new byte[0];
			}

		/// <summary>
		/// GetScreenSize fills the base sizes in device-independent units, and the Width and Height
		/// methods widen them to a page's laid-out content when that is larger.
		/// </summary>
		public class BfScreenSize
			{
			public double BaseWidth;
			public double BaseHeight;
			public double PositionX;
			public double PositionY;
			public double Density;
			public DisplayRotation Rotation;
			public DisplayOrientation Orientation;

			/// <summary>
			/// Compares the current page's usable width and height, so the answer follows laid-out
			/// content sizes rather than the reported DisplayOrientation.
			/// </summary>
			public bool IsLandscape()
				{
				return (Width() > Height());
				}
			public bool IsLandscape(ContentPage AppPage)
				{
				return (Width(AppPage) > Height(AppPage));
				}
			public double Width()
				{
				return Width(App.CurrentPage);
				}
			/// <summary>
			/// Takes the larger of the display width and the content's measured width. A page whose
			/// Content is null falls back to BaseWidth.
			/// </summary>
			public double Width(ContentPage AppPage)
				{
				if (AppPage.Content == null)
					return BaseWidth;
				return Math.Max(BaseWidth, AppPage.Content.Width);
				}
			public double Height()
				{
				return Height(App.CurrentPage);
				}
			/// <summary>
			/// Takes off StatusBarHeight in both branches: BaseHeight 800, content height 780 and a
			/// status bar of 24 give 776.
			/// </summary>
			public double Height(ContentPage AppPage)
				{
				if (AppPage.Content == null)
					return BaseHeight - App.StatusBarHeight;
				return Math.Max(BaseHeight, AppPage.Content.Height) - App.StatusBarHeight;
				}
			}

		/// <summary>
		/// InitializeVersion reads the assembly from this instance's type, so it must be set before
		/// that call.
		/// </summary>
		public static Application Application = null;
		public static string Name = "";
		public static string Version = "";
		public static Assembly Assembly = null;
		public const string Namespace = "FennoVan";
		/// <summary>
		/// Fixed culture for parsing BuildDate.txt, so the date text is read the same way whatever
		/// the device locale.
		/// </summary>
		public static CultureInfo Culture_USA = new CultureInfo("en-US");
		/// <summary>
		/// Reads Settings.Data, so it needs Settings loaded; Title and VehicleType depend on it.
		/// </summary>
		public static Apps FennoVanApp { get { return Settings.Data.SelectedApp; } }
		/// <summary>
		/// With Trucks selected and a fourth version part above zero, this gives "FennoVan for
		/// Trucks Beta".
		/// </summary>
		public static string Title { get { var BetaText = ""; if (IsBetaVersion) { BetaText = " Beta"; } return "FennoVan for " + FennoVanApp.ToString() + BetaText; } }
		public static string AppPath = "";
		public static string ConnectionString = "";
		public const string FilesFolder = "Files";
		public const string TripsFolder = "Trips";
		public const string FaultsFolder = "Faults";
		public const string LoggingFolder = "Logging";
		public const string DashesFolder = "Dashes";
		public const string GaugesFolder = "Gauges";
		public const string ImagesFolder = "Images";
		public const string AlertFileFolder = "Ringtones";
		public const string RecordingFolder = "Recordings";
		public const string TemplatesFolder = "Templates";

		/// <summary>
		/// UserEmailAddress is the only member here that checks Settings for null; the rest read
		/// Settings.Data directly.
		/// </summary>
		public static SettingsXml Settings = null;
		/// <summary>
		/// CheckVersion sets these three, and UpdateRegistration reads them and clears them when it
		/// reaches the end of its normal path.
		/// </summary>
		public static bool IsRegistrationChanged = false;
		public static bool SendRegistrationEmail = false;
		public static string RegistrationChangeText = "";
		/// <summary>
		/// Reentry guard for UpdateRegistration, cleared in its finally block.
		/// </summary>
		static bool IsUpdatingRegistration = false;
		public static Alerts Alert = null;
		public static Audio AudioPlayer = null;
		public static Network Network = null;
		public static Database Database = null;
		public static Trip Trip = null;
		public static Vehicle Vehicle = null;
		public static BfVehicleDash VehicleDash = null;
		public static Logging Logging = null;
		public static GPS GPS = null;
		public static Compass Compass = null;
		public static LightSensor LightSensor = null;
		public static ColorsXml Colors = null;
		public static CommData CommData = null;
		public static NavigationBar NavBar = null;
		public static Page FirstNavPage = null;
		public static Home HomePage = null;
		public static BasePage BasePage = null;
		public static ContentPage AlertPage = null;	// encase an alert is shown before page set
		public static ContentPage CurrentPage = null;
		public static CommunityToolkit.Maui.Converters.ByteArrayToImageSourceConverter ImageSourceConverter = new ByteArrayToImageSourceConverter();

		public static DeviceHelper DeviceHelper = new DeviceHelper();
		public static bool IsBetaVersion { get { return SoftwareVersion[3] > 0; } }
		public static int[] SWVersion { get { return SoftwareVersion; } }
		public static bool IsiOS { get { return DeviceInfo.Current.Platform == DevicePlatform.iOS; } }
		public static Platforms Platform { get { if (DeviceHelper.IsAmazonApp) return Platforms.Amazon; return Platforms.Android; } }
		public static bool IsLogging { get { return (Logging != null && Logging.IsLogging); } }

		// Screen Data
		public static double ScrollBarWidth { get { return 0; } }
		/// <summary>
		/// Width of the current page as BfScreenSize measures it, so CurrentPage must be set.
		/// </summary>
		public static double PageWidth { get { return ScreenSize.Width(CurrentPage); } }
		public static double PageHeight { get { return ScreenSize.Height(CurrentPage) - StatusBarHeight; } }
		/// <summary>
		/// All four start at 0 and are put back to 0 by InitialzeStaticVariables.
		/// </summary>
		public static double StatusBarHeight = 0, TitleBarHeight = 0, NextPrevHeight = 0, NavBarHeight = 0;
		public const int ConnectAttemptsDefault = 5;
		public static Color TitleBarColor = Microsoft.Maui.Graphics.Colors.White;
		public static Color TitleBarTextColor = Microsoft.Maui.Graphics.Colors.Black;
		public const int BluetoothRecycleAttemptDefault = 2;
		public const int MinIntervalIncrement = 100;
		public const int MinIntervalIncrementMax = 2000;
		public const UInt16 PerformanceInterval1Default = 500;
		public const UInt16 PerformanceInterval2Default = 1000;
		public const UInt16 MinPerformanceInterval1 = 100;
		public const UInt16 MinPerformanceInterval2 = 500;
		public const UInt16 MinPerformanceInterval1J1708 = 200;
		public const UInt16 MaxPerformanceInterval1 = 5000;
		public const UInt16 MaxPerformanceInterval2 = 5000;
		public static int NotificationsCount = 0;
		public const int MaxExceptions = 10;
		public const int MaxNotifications = 10;
		public const int DashGridSizeDefault = 10;
		public const int LowDensityBug = 3;
		/// <summary>
		/// Set by UpdateRegistration for the three refused registration results and by
		/// CheckMaxSystemErrors.
		/// </summary>
		public static bool KillApp = false;
		public static int SyncDataTimeout = 1000;
		public const int DefaultSyncTimeout = 1000;
		public const int RTSTimeoutProd = 3000;		// SendClearEchoBuffer 3000, should be way more than needed
		public const int RTSTimeoutTest = 15000;	// for testing
		public const int EmailTimeoutDefault = 5;		// seconds

		public const int NetworkTimeoutDefault = 5;		// seconds

		public const int DatabaseTimeoutDefault = 20;	// seconds
		public const int DefUsedInterval = 3;
		public const int SimulatingInterval = 3000;

		// Screen Sizes
		public static Pages RefreshAppPage = Pages.None;
		public static Pages LoadingAppPage = Pages.None;

		// Backlight Brightness
		public const double MaxBrightnessLevel = 1.0;
		public const double MinBrightnessLevel = 0.01;
		public const double MaxOpacityLevel = 1.0;
		public const double MinOpacityLevel = 0.1;
		public const double BrightnessChangeDefault = 0.25;
		public static double CurrentBrightness = 0;
		public static bool IsBrightnessSupported = false;
		public static double _OriginalBrightness = 0;
		/// <summary>
		/// A stored 0 means no level was captured yet, so readers get full brightness, 1.0, instead
		/// of a black screen level.
		/// </summary>
		public static double OriginalBrightness
			{
			get { if (_OriginalBrightness == 0) return 1.0; return _OriginalBrightness; }
			set { _OriginalBrightness = value; }
			}

		public static AppEventIds LastEventId = AppEventIds.IsInactive;
		public static DeviceOrientations DeviceOrientation = DeviceOrientations.Unknown;
		public static bool IsForeground = true;
		public static bool IsSimulating = false;
		public static int FullScreenOffsetY = 0;
		public static int FullScreenOffsetX = 0;
		public static bool WasScreenOn = false;


		// Exception Handling
		public static int ExceptionCount = 0;
		public static string LastException = "";
		public static string CurrentFunction = "";
		public static bool IsNavigating = false;

		// *************************************

		public const int Bulletin_Version10 = 1001;

		public class Bulletin
			{
			public int Number;
			public bool NewUser;
			public string Title;
			public string Text;
			}

		public static Bulletin Single_Bulletin;  // No longer read in from file

		public static Bulletin[] Bulletins;

		/// <summary>
		/// Null until Initialize creates it; GetScreenSize and PageWidth need it.
		/// </summary>
		public static BfScreenSize ScreenSize = null;

		/// <summary>
		/// Filled by InitializeTimeZones with one entry per display name.
		/// </summary>
		public static TimeZone[] TimeZones;

		// Signal Strength
		// v10.0.26.8 Added the following so it's easier to see what is happening in the code
		public const int NoSignal = -127;			// -127 in FFFFFF81 (System is NOT Connected)	// Not Connected (or RTS may be Off) if -127
		public const int ErrSignal = -128;		// or less, I do not want someone to mistake it for a Signal strengh
		public const int FairSignal = -85;		// Fair
		public const int GoodSignal = -70;		// Good
		public const int ExcellentSignal = -52;	// Excellent
		/// <summary>
		/// End points of the percentage scale in SignalStrengthPercent: -40 maps to 100 and -100 to
		/// 0. Nothing clamps the result, so -30 gives 117 and -110 gives -17.
		/// </summary>
		const int SignalMin = -40;
		public const int SignalMax = -100;
		public static int SignalStrength = NoSignal;	// Should be in dBm, 0 is better, -40 max signal
		public static int RawSignalStrength = NoSignal;	// Value passed to RaiseEvent
		/// <summary>
		/// Threshold used by CheckSignalOutOfRange on the calibrated figure from
		/// PercentSignalStrength, not on SignalStrengthPercent.
		/// </summary>
		public const int LowSignalStrengthPercent = 25;
		/// <summary>
		/// Count of low readings in a row and a flag that silences the out-of-range alert until the
		/// signal rises again, both managed by CheckSignalOutOfRange.
		/// </summary>
		static int OutOfRangeCount = 0;
		static bool IgnoreOutOfRange = false;
		/// <summary>
		/// Placeholders written into Language.Base texts. Callers swap them with string.Replace, so
		/// each one must appear in the text exactly as written here.
		/// </summary>
		const string PoorFairToken = "#PoorFair#";
		const string RiskLostToken = "#RiskLost#";
		public const string SignalStrengthToken = "#SignalStrength#";
		public const string SignalStrengthPercentToken = "#SignalStrengthPercent#";

		internal const string TelephoneUri = "tel://";
		public const string DemoToken = "#Demo#";
		public const string VehicleToken = "#Vehicle#";
		public const string ReasonToken = "#Reason#";
		public const string FennoVanToken = "#FennoVanApp#";
		public const string ConnectLastToken = "#ConnectLast#";
		public const string MinimumIntervalToken = "#MinimumInterval#";
		public const string FuelTanksToken = "#FuelTanks#";
		public const string MaxTorqueToken = "#MaxTorque#";
		public const string EmailAddressToken = "#EmailAddress#";
		public const string CalculateFuelLevelToken = "#CalculateFuelLevel#";
		public const string ImportDashToken = "#ImportDash#";
		public const string UseGPSToken = "#UseGPS#";
		public const string IgnoreVehicleDataToken = "#IgnoreVehicleData#";
		public const string UseGaugeTemplateToken = "#UseGaugeTemplate#";
		public const string ConnectJ1708Token = "#ConnectJ1708#";
		public const string DayNightColorsToken = "#DayNightColors#";
		public const string DashCountToken = "#DashCount#";
		public const string RangeToken = "#Range#";
		public const string GaugeNameToken = "#GaugeName#";
		public const string TPMSGaugeToken = "#TPMSGauge#";
		public const string TPMSSettingsToken = "#TPMSSettings#";
		public const string AppVersionToken = "#AppVersion#";
		const string AdapterHardwareToken = "#AdapterHardware#";
		const string AdapterFirmwareToken = "#AdapterFirmware#";
		const string NavigationV9Token = "#NavigationV9#";
		const string NavigationV9AlertToken = "#NavigationV9Alert#";
		const string ToAddrToken = "#ToAddr#";
		/// <summary>
		/// GoogleMapsDirections contains this exact value, so the two must change together.
		/// </summary>
		const string FromAddrToken = "#FromAdddr#";
		const string GoogleMapsURL = "https://maps.google.com/maps";
		/// <summary>
		/// Query string for a route from the device position to a target, with both tokens replaced
		/// in ShowExternalMap.
		/// </summary>
		const string GoogleMapsDirections = "?saddr=#FromAdddr#&daddr=#ToAddr#";
		internal const string GoogleMapsQuery = "https://maps.google.com/maps?q=";

		/// <summary>
		/// Latest major, minor and release read back after Database.GetCurrentVersions. A major of
		/// 0 means nothing was read, and GetCurrentVersions and IsNewAppVersion both treat that as
		/// nothing to compare.
		/// </summary>
		public static int[] DBAppVersion = new int[3];
		public static ExceptionHandler ExHandler = null;
		public static bool IsPreviousVersion10Plus = false;
		public const int SWVersionLength = 4;			// major.minor.release.beta
		/// <summary>
		/// Filled by InitializeVersion; index 3 is the beta number copied into BetaVersion.
		/// </summary>
		public static int[] SoftwareVersion = new int[SWVersionLength];
		public static int BetaVersion = 0;

		// Vehicle Data
		public static bool IsNewUser = false;
		public static bool IsNewRegisteredUser = false;
		public static bool IsConnectingAdapter = false;
		public static bool IsAdapterConnecting = false;
		public static bool IsConnecting = false;
		public static bool IsBTConnected = false;
		public static bool IsConnected = false;
		public static bool IsAuthenticated = false;
		public static bool IsDataRetrieved = false;
		public static bool IsDataConnected = false;
		public static bool IsReconnecting = false;
		public static bool IsDisconnecting = false;
		public static bool IsDisconnected = false;
		public static bool WasConnected = false;
		public static bool HasBeenConnected = false;
		public static bool WasAuthenticated = false;
		public static bool LostBluetooth = false;
		public static bool IsFirstConnection = false;
		public static bool IsConnectionStopped = false;
		public static bool IsConnectionTimedOut = false;
		public static bool IsDiscoveringTimedOut = false;
		public static bool IsRetrievingSignalStrength = false;
		public static bool CheckBufferFull = false;
		public static bool IsStarting = false;
		public static bool IsEnding = false;
		public static bool HasEnded = false;
		public static bool IsClosing = false;
		public static bool IsForceClosing = false;
		public static bool IsBackground = false;
		public static bool ResetApp = false;
		public static bool RestartApp = false;
		public static bool IsResettingAdapter = false;
		public static bool IsPageShown = false;
		public static bool IsPageLoaded = false;
		public static bool IsPageLoading = false;
		public static bool IsRotatingPage = false;
		public static bool IsReloadingPage = false;
		public static bool IsPageReloading = false;
		public static bool IsNavigatingPage = false;
		public static bool IsReturningPage = false;
		public static bool IsUserConnecting = false;
		public static bool IsUserDisconnecting = false;
		public static bool AutoSaveDash = false;
		public static bool IsEditError = false;
		public static bool IsFlashingFirmware = false;

		// App Data
		public static Pages CurrentAppPage = Pages.None;
		public static Pages PreviousAppPage = Pages.None;
		public static Pages NavigateAppPage = Pages.None;
		public static Pages DisappearedAppPage = Pages.None;
		/// <summary>
		/// Its top is the page being shown. Navigate pushes, NavigateBack pops, and First() on a
		/// Stack returns the top entry.
		/// </summary>
		public static Stack<Pages> AppPages = new();
		/// <summary>
		/// One dictionary reused by Navigate and NavigateBack and cleared on each use, so a caller
		/// that keeps it will see its contents change.
		/// </summary>
		public static Dictionary<string, object> NavigateParameters = new();
		public static string EncryptedPassword = "";
		public static string DecryptedPassword = "";

		/// <summary>
		/// Lower-cased so comparisons ignore case; empty while Settings or its data is not loaded.
		/// </summary>
		public static string UserEmailAddress
			{
			get
				{
				if (Settings == null || Settings.Data == null)
					return "";
				return Settings.Data.EmailAddress.ToLower();
				}
			}

		/// <summary>
		/// When J1939.IgnoreBus is set, both ignore flags are on whatever the settings say.
		/// </summary>
		public static bool IgnoreDEF { get { return (Settings.Data.IgnoreDEF || J1939.IgnoreBus); } }
		public static bool IgnoreTransData { get { return (Settings.Data.IgnoreTransData || J1939.IgnoreBus); } }
		public static bool IgnoreOnAppearing = false;
		/// <summary>
		/// A page should ignore its disappearing event while the app closes, ends or sits in the
		/// background, or when the page never finished loading.
		/// </summary>
		public static bool IgnoreDisappearing(bool IsPageLoaded)
			{
			return (IsClosing || IsEnding || IsBackground || !IsPageLoaded);
			}

		public static bool IsHomePage { get { return (CurrentAppPage == Pages.Home); } }
		/// <summary>
		/// Uses HomePage when Home is showing and set, otherwise casts CurrentPage to HomeBase, so
		/// any current page must derive from HomeBase. The global Alert and the page's own Alert
		/// are both checked.
		/// </summary>
		public static bool IsAlertShowing
			{
			get
				{
				HomeBase hPage = null;

				if (IsHomePage && HomePage != null)
					hPage = HomePage;
				if (hPage == null) hPage = (HomeBase)CurrentPage;

				return (Alert.IsAnyAlertShowing || hPage.Alert.IsAnyAlertShowing);
				}
			}

		/// <summary>
		/// Picks the page the same way as IsAlertShowing.
		/// </summary>
		public static bool IsAppPageEnabled
			{
			get
				{
				HomeBase hPage = null;

				if (IsHomePage && HomePage != null)
					hPage = HomePage;
				if (hPage == null) hPage = (HomeBase)CurrentPage;
				return (hPage.IsEnabled);
				}
			}

		/// <summary>
		/// The leading slashes make an absolute Shell route, such as "//Home", so Shell replaces
		/// the stack rather than pushing onto it.
		/// </summary>
		public static string PageRoute(Pages AppPage)
			{
			return "//" + AppPage.ToString();
			}

		/// <summary>
		/// Reads the file version from the assembly of Application's type and splits it into the
		/// four ints of SoftwareVersion.
		/// </summary>
		public static void InitializeVersion()
			{
			Assembly = Application.GetType().GetTypeInfo().Assembly;
			Name = AppInfo.Current.Name;
			Version = Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
			string[] VersionParts = Version.Split('.');
			if (VersionParts.Length == 3)
				{
				Version += ".0";
				VersionParts = Version.Split('.');
				}
			else if (VersionParts.Length == 2)
				{
				Version += ".0.0";
				VersionParts = Version.Split('.');
				}
			for (int i = 0; i < SWVersionLength; i++)
				SoftwareVersion[i] = int.Parse(VersionParts[i]);
			BetaVersion = SoftwareVersion[3];
			}

		/// <summary>
		/// Compares the running version with the one stored in settings. On a change it records the
		/// change, stores the new version and flags a registration email for UpdateRegistration to
		/// send.
		/// </summary>
		public static void CheckVersion()
			{
			// Read before the copy below, so it describes the version that ran before this start.
			IsPreviousVersion10Plus = (Settings.Data.SoftwareVersion[0] >= 10);
			if (Helper.ArrayEquals(SoftwareVersion, Settings.Data.SoftwareVersion, 0))
				return;

			IsRegistrationChanged = true;
			// Appended rather than assigned, so several changes found before UpdateRegistration
			// runs end up in one email text.
			RegistrationChangeText += "App Version: " + Helper.GetVersion(Settings.Data.SoftwareVersion, true) + " -> " + Helper.GetVersion(SoftwareVersion, true) + "\r\n\r\n";
			Array.Copy(SoftwareVersion, Settings.Data.SoftwareVersion, SWVersionLength);
			Settings.IsUpdated = true;
			SendRegistrationEmail = true;
			}

		/// <summary>
		/// Puts the shared flags, counters and service references back to their start values so a
		/// restart in the same process begins clean. Trip, LightSensor, ScreenSize, TimeZones,
		/// Application, AppPages, NavigateParameters and IsNavigating are not touched here.
		/// </summary>
		public static void InitialzeStaticVariables()
			{
			Name = "";
			Version = "";
			AppPath = "";
			RefreshAppPage = Pages.None;
			LoadingAppPage = Pages.None;
			LastException = "";
			CurrentFunction = "";
			FullScreenOffsetY = 0;
			FullScreenOffsetX = 0;
			ExceptionCount = 0;
			NotificationsCount = 0;
			CurrentBrightness = 0;
			OriginalBrightness = 0;
			SensorOrientationX = 0;
			SensorOrientationY = 0;
			StatusBarHeight = 0;
			NextPrevHeight = 0;
			TitleBarHeight = 0;
			NavBarHeight = 0;

			IgnoreOnAppearing = false;
			IsNewUser = false;
			IsUpdatingRegistration = false;
			IsBrightnessSupported = false;
			IsOrientationFlat = false;
			WasOrientationFlat = false;
			IsDeviceOrientationFlat = false;
			IsConnectingAdapter = false;
			IsAdapterConnecting = false;
			IsConnecting = false;
			IsBTConnected = false;
			IsConnected = false;
			IsAuthenticated = false;
			IsDataRetrieved = false;
			IsDataConnected = false;
			IsDisconnecting = false;
			IsDisconnected = false;
			WasAuthenticated = false;
			WasConnected = false;
			HasBeenConnected = false;
			CheckBufferFull = false;
			IsReconnecting = false;
			LostBluetooth = false;
			IsConnectionStopped = false;
			IsConnectionTimedOut = false;
			IsDiscoveringTimedOut = false;
			IsFirstConnection = false;
			IsRetrievingSignalStrength = false;
			IsEnding = false;
			HasEnded = false;
			IsClosing = false;
			IsForceClosing = false;
			AutoSaveDash = false;
			IsResettingAdapter = false;
			IsFlashingFirmware = false;
			ResetApp = false;
			RestartApp = false;
			IsPageShown = false;
			IsPageLoaded = false;
			IsPageLoading = false;
			IsRotatingPage = false;
			IsReloadingPage = false;
			IsPageReloading = false;
			IsNavigatingPage = false;
			IsReturningPage = false;
			IsUserConnecting = false;
			IsUserDisconnecting = false;
			IsEditError = false;
			IsSimulating = false;
			IsForeground = true;
			IsBackground = false;
			KillApp = false;

			DeviceOrientation = DeviceOrientations.Unknown;
			BuildDate = Const.DefaultDateTime;
			TitleBarColor = Microsoft.Maui.Graphics.Colors.Black;
			LastEventId = AppEventIds.IsInactive;

			Assembly = null;
			Settings = null;
			Alert = null;
			AudioPlayer = null;
			Network = null;
			Database = null;
			Vehicle = null;
			VehicleDash = null;
			GPS = null;
			Compass = null;
			Colors = null;
			CommData = null;
			NavBar = null;
			HomePage = null;
			BasePage = null;
			CurrentPage = null;

			CurrentAppPage = Pages.None;
			PreviousAppPage = Pages.None;
			NavigateAppPage = Pages.None;
			DisappearedAppPage = Pages.None;

			SignalStrength = NoSignal;
			RawSignalStrength = NoSignal;
			OutOfRangeCount = 0;
			IgnoreOutOfRange = false;

			CommBase.ErrorMessage = "";
			CommBase.ErrorException = null;
			Audio.AlertFilePath = "";
			EventLog.FilePath = "";
			}

		/// <summary>
		/// Builds the fixed list of zones from two parallel arrays that must stay the same length
		/// and order.
		/// </summary>
		public static void InitializeTimeZones()
			{
			string[] DisplayNames = { "Universal", "Eastern", "Central", "Mountain", "Pacific", "Alaska", "Hawaii" };
			string[] StandardNames = { "Etc/UTC", "America/New_York", "America/Chicago", "America/Denver", "America/Los_Angeles", "America/Anchorage", "Pacific/Honolulu" };

			TimeZones = new TimeZone[DisplayNames.Length];
			for (int i = 0; i < TimeZones.Length; i++)
				{
				TimeZones[i].DisplayName = DisplayNames[i];
				TimeZones[i].StandardName = StandardNames[i];
				}
			// FindSystemTimeZoneById throws TimeZoneNotFoundException when the device lacks an ID,
			// which stops this method and leaves later Info fields unset.
			for (int i = 0; i < TimeZones.Length; i++)
				TimeZones[i].Info = TimeZoneInfo.FindSystemTimeZoneById(TimeZones[i].StandardName);
			}

		/// <summary>
		/// Creates the app's services that need neither the settings nor the app folder. Run from
		/// the Setup page's constructor, before InitializeAppPath.
		/// </summary>
		public static void Initialize()
			{
			ScreenSize = new BfScreenSize();
			InitializeTimeZones();
			// GetBuildDate rethrows when BuildDate.txt cannot be read or parsed, so Initialize
			// stops before Network and the services after it are created.
			GetBuildDate();
			Network = new Network();
			Database = new Database();
			Trip = new Trip();
			Compass = new Compass();
			LightSensor = new LightSensor();
			GPS = new GPS();
			}

		public static void InitializeAppPath()
			{
			AppPath = ExternalStorage.GetPath();
			Helper.CreateDirectory(AppPath);
			// The app's database as the device names it (the host's --database); unset, the app runs without it.
			ConnectionString = Environment.GetEnvironmentVariable("FENNOVAN_DATABASE") ?? "";
			// The audio player and alerts keep their ringtone folder under the app folder.
			AudioPlayer = new Audio();
			Alert = new Alerts();
			}

		/// <summary>
		/// Only English assigns Language.Base; any other value leaves the current language object
		/// as it was.
		/// </summary>
		public static void SetLanguage(Languages CurrentLanguage = Languages.English)
			{
			if (CurrentLanguage == Languages.English)
				Language.Base = new Language_English();
			}

		/// <summary>
		/// Firefighters has a text here, although SetAppPicker offers only Trucks, Yachts and
		/// Motorhomes.
		/// </summary>
		public static string VehicleType
			{
			get
				{
				switch (FennoVanApp)
					{
					case Apps.Trucks:
						return Language.Base.Truck;
					case Apps.Yachts:
						return Language.Base.Yacht;
					case Apps.Motorhomes:
						return Language.Base.Motorhome;
					case Apps.Firefighters:
						return Language.Base.FireTruck;
					default:
						return Language.Base.Apps;
					}
				}
			}

		/// <summary>
		/// Converts the main display from pixels to device-independent units by dividing by
		/// density: 1080 by 2340 pixels at density 2.625 gives about 411 by 891.
		/// </summary>
		public static void GetScreenSize(ContentPage AppPage = null)
			{
			DeviceHelper.GetScreenSize();
			var DisplayInfo = DeviceDisplay.MainDisplayInfo;
			ScreenSize.Density = DisplayInfo.Density;
			ScreenSize.BaseWidth = DisplayInfo.Width / DisplayInfo.Density;
			ScreenSize.BaseHeight = DisplayInfo.Height / DisplayInfo.Density;
			ScreenSize.Rotation = DisplayInfo.Rotation;
			ScreenSize.Orientation = DisplayInfo.Orientation;
			}

		/// <summary>
		/// For a SignalStrength of -70 it holds -70, the Good text and 50.
		/// </summary>
		public static string SignalStrengthLog { get { return " (" + SignalStrength.ToString() + ") is " + SignalStrengthText + " (" + SignalStrengthPercent().ToString() + ")"; } }
		/// <summary>
		/// Maps dBm onto 0 to 100 using (Signal + 100) / 60 * 100, rounded: -70 gives 50 and -85
		/// gives 25. Passing NoSignal, the default, measures the current SignalStrength instead.
		/// </summary>
		public static int SignalStrengthPercent(int Signal = NoSignal)
			{
			if (Signal == NoSignal)
				Signal = SignalStrength;
			return (Int32)(Math.Round((Double)((Signal - SignalMax) / (double)(SignalMin - SignalMax) * 100.0)));
			}
		/// <summary>
		/// Bands by threshold: below -85 is poor, -85 up to -71 is fair, -70 up to -53 is good, and
		/// -52 or higher is excellent. For example, -75 is fair.
		/// </summary>
		public static string SignalStrengthText
			{
			get
				{
				if (SignalStrength < FairSignal)
					return Language.Base.Settings_SignalStrengthPoor;
				if (SignalStrength < GoodSignal)
					return Language.Base.Settings_SignalStrengthFair;
				if (SignalStrength < ExcellentSignal)
					return Language.Base.Settings_SignalStrengthGood;
				return Language.Base.Settings_SignalStrengthExcellent;
				}
			}

		/// <summary>
		/// Returns true when there is no signal (-127 or lower) or it is at least fair (-85 or
		/// higher). Otherwise it logs the reading, builds the low-signal message and returns false.
		/// </summary>
		public static async Task<bool> CheckSignal()
			{
			if (SignalStrength <= NoSignal || SignalStrength >= FairSignal)
				return true;

			EventLog.LogMessage("App CheckSignal - Bluetooth Signal Strength" + SignalStrengthLog, false);

			string PoorFair;
			if (SignalStrength < FairSignal)
				PoorFair = Language.Base.SignalStrength_Poor;
			else
				PoorFair = Language.Base.SignalStrength_Fair;

			string Msg = Language.Base.SignalStrength_Low.Replace(PoorFairToken, PoorFair)
														.Replace(SignalStrengthPercentToken, SignalStrengthPercent().ToString())
														.Replace(SignalStrengthToken, Language.Base.Settings_SignalStrength);

			// The alert repeats on every check until the user confirms it with Got It, which is
			// then saved in ShowPoorSignalAlert.
			if (SignalStrength < FairSignal)
				{
				if (!Settings.Data.ShowPoorSignalAlert)
					{
					if (await Alert.ShowConfirmAlertGotIt(Language.Base.Alert_ConnectionTitle, Msg, 1, 0, "", -1, "", -1, -1))
						{
						Settings.Data.ShowPoorSignalAlert = true;
						Settings.IsUpdated = true;
						}
					}
				}
			else if (!Settings.Data.ShowFairSignalAlert)
				{
				if (await Alert.ShowConfirmAlertGotIt(Language.Base.Alert_ConnectionTitle, Msg, 1, 0, "", -1, "", -1, -1))
					{
					Settings.Data.ShowFairSignalAlert = true;
					Settings.IsUpdated = true;
					}
				}

			return false;
			}

		/// <summary>
		/// Scales SignalStrength against the user's calibrated closest and furthest readings.
		/// Closest -50 and furthest -90 give a range of 40, so -70 is 50 percent. A reading below
		/// furthest, such as -95, gives -12.5, which returns ErrSignal unless calibrating.
		/// </summary>
		public static double PercentSignalStrength(bool IsCalibrating)
			{
			if (SignalStrength == NoSignal)
				return NoSignal;

			int Range = Settings.Data.SignalStrengthClosest - Settings.Data.SignalStrengthFurthest;
			// A range of 0, when both calibration readings are equal, is treated as 1 so the
			// division below cannot be by zero.
			if (Range == 0)
				Range = 1;

			double Percent = (double)(SignalStrength - Settings.Data.SignalStrengthFurthest) / (double)Range * 100.0;
			if (Percent < 0 && !IsCalibrating)
				return ErrSignal;
			return Math.Round(Percent);
			}

		/// <summary>
		/// Shows the out-of-range alert after three low readings in a row at or below 25 percent,
		/// then stays silent until a reading goes above 25 again. ErrSignal, -128, counts as a low
		/// reading.
		/// </summary>
		public static async Task CheckSignalOutOfRange(bool IsCalibrating)
			{
			if (!Settings.Data.IsCalibrationDone)
				return;
			if (!IsCalibrating && !IsDataConnected)
				return;

			double Percent = PercentSignalStrength(IsCalibrating);
			if (Percent == NoSignal)
				return;

			if (Percent > LowSignalStrengthPercent)
				{
				OutOfRangeCount = 0;
				IgnoreOutOfRange = false;
				return;
				}

			if (IgnoreOutOfRange)
				return;

			// Readings 1 and 2 only count; the third shows the alert and resets the count.
			OutOfRangeCount++;
			if (OutOfRangeCount < 3)
				return;

			OutOfRangeCount = 0;
			IgnoreOutOfRange = true;
			await Alert.ShowAlert(Language.Base.Settings_SignalStrength, Language.Base.SignalStrength_OutOfRange + Language.Base.SignalStrength_OutOfRangeCancel, 0, 0, false, "", false);
			}

		/// <summary>
		/// Built from DBAppVersion, so it reads "0.0.0" before any version is read.
		/// </summary>
		public static string CurrentAppVersion { get { return DBAppVersion[0].ToString() + "." + DBAppVersion[1] + "." + DBAppVersion[2]; } }
		/// <summary>
		/// Compares major, then minor, then release, stopping at the first difference: a database
		/// 10.1.5 against running 10.1.3 is newer, while 10.2.0 against 10.3.1 is not. Equal
		/// versions and an unread database version both give false.
		/// </summary>
		public static bool IsNewAppVersion
			{
			get
				{
				if (DBAppVersion[0] == 0) return false;
				if (DBAppVersion[0] > SoftwareVersion[0]) return true;
				if (DBAppVersion[0] < SoftwareVersion[0]) return false;
				if (DBAppVersion[1] > SoftwareVersion[1]) return true;
				if (DBAppVersion[1] < SoftwareVersion[1]) return false;
				if (DBAppVersion[2] > SoftwareVersion[2]) return true;
				if (DBAppVersion[2] < SoftwareVersion[2]) return false;
				return false;
				}
			}

		public static string ClassId(Pages Page)
			{
			return Page.ToString();
			}

		/// <summary>
		/// Parses case-sensitively and gives None for any unknown name. Enum.Parse also accepts a
		/// numeric string, so "3" maps to the fourth member.
		/// </summary>
		public static Pages GetPagesEnum(string PageName)
			{
			try
				{
				return (Pages)(Enum.Parse(typeof(Pages), PageName));
				}
			catch
				{
				return Pages.None;
				}
			}

		public static bool IsPortrait { get { return (!IsLandscape); } }
		/// <summary>
		/// A device lying flat counts as landscape, even when DeviceHelper reports portrait.
		/// </summary>
		public static bool IsLandscape { get { return (DeviceHelper.IsLandscape || IsOrientationFlat); } }

		public static double SensorOrientationX = 0, SensorOrientationY = 0;
		public static bool IsOrientationFlat = false;
		public static bool WasOrientationFlat = false;
		public static bool IsDeviceOrientationFlat = false;
		/// <summary>
		/// Flat is checked first, because IsLandscape is also true when flat.
		/// </summary>
		public static string OrientationText
			{
			get
				{
				if (IsOrientationFlat)
					return "Flat";
				else if (IsLandscape)
					return "Landscape";
				return "Portrait";
				}
			}

		/// <summary>
		/// The setter copies the value into the dash data, except during startup, when VehicleDash
		/// may not be ready.
		/// </summary>
		public static bool IsNightTime
			{
			get { return _IsNightTime; }
			set
				{
				_IsNightTime = value;
				if (!IsStarting)
					VehicleDash.Data.IsNightTime = value;
				}
			} static bool _IsNightTime = false;

		public static bool IsDashNightTime
			{
			get { return (VehicleDash != null && VehicleDash.Data != null && VehicleDash.Data.IsNightTime); }
			}
		public static bool IsDashDayTime
			{
			get { return (!IsDashNightTime); }
			}

		/// <summary>
		/// At most one timer exists: StartNightModeTimer returns while this is set, and
		/// StopNightModeTimer clears it through Helper.StopTimer.
		/// </summary>
		static Timer NightModeTimer = null;
		const int NightModeInterval = 1000; // one second
		public static bool PauseNightModeTimer = false;
		public static void StopNightModeTimer()
			{
			Helper.StopTimer(ref NightModeTimer);
			}
		/// <summary>
		/// Modes are checked in priority order: light sensor (started here), then time-based
		/// (timer), then manual night, then day. The colour-editing pages are also excluded by
		/// IgnoreNightMode, so the branch for them below runs only when this method is reached in
		/// other ways.
		/// </summary>
		public static async Task CheckNightMode()
			{
			if (IgnoreNightMode)
				return;
			if (Settings.Data.IsLightSensorMode)
				{
				if (LightSensor.IsAvailable)
					LightSensor.StartSensor();
				return;
				}
			if (Settings.Data.IsTimeNightMode)
				{
				StartNightModeTimer();
				return;
				}
			if (Settings.Data.IsManualNightMode)
				{
				// Manual night turns off the time-based timer, and only a change from day triggers
				// a colour reload.
				StopNightModeTimer();
				if (IsNightTime)
					return;
				IsNightTime = true;
				await NightModeChanged();
				return;
				}
			// On colour-editing pages, a reload happens only when IsNightTime differs from
			// PrevNightTime.
			if (CurrentAppPage == Pages.AppColors || CurrentAppPage == Pages.DashColors || CurrentAppPage == Pages.GaugeColors)
				{
				if (IsNightTime != PrevNightTime)
					{
					await NightModeChanged();
					return;
					}
				}

			// must be Day Colors set
			StopNightModeTimer();
			// The day check reads the dash's flag rather than IsNightTime, so a dash left in night
			// mode is switched back even when IsNightTime is already false.
			if (IsDashDayTime)
				return;
			IsNightTime = false;
			await NightModeChanged();
			}
		/// <summary>
		/// Starts the once-a-second time check, doing nothing when a timer is already running.
		/// </summary>
		static void StartNightModeTimer()
			{
			if (NightModeTimer != null)
				return;
			NightModeTimer = new Timer(CheckNightModeTimer);
			Helper.StartTimer(ref NightModeTimer, NightModeInterval);
			}

		/// <summary>
		/// Runs on a timer thread and posts colour changes to the main thread. Nothing changes
		/// while the app is ending, the timer is paused or IgnoreNightMode holds.
		/// </summary>
		static void CheckNightModeTimer(object nullobj)
			{
			if (IsEnding)
				return;
			if (PauseNightModeTimer)
				return;
			if (IgnoreNightMode)
				return;
			bool _NightTime = false;
			TimeOnly CurrentTime = TimeOnly.FromDateTime(DateTime.Now);
			// The stored begin and end times are converted through their tick counts, which the
			// TimeOnly constructor accepts only when they fall within one day.
			TimeOnly NightBegins = new TimeOnly(Settings.Data.NightBeginTime.Ticks);
			TimeOnly NightEnds = new TimeOnly(Settings.Data.NightEndTime.Ticks);
			// IsBetween wraps past midnight when begin is later than end, and it includes the
			// start but not the end: with night from 22:00 to 06:00, 23:30 and 05:59 are night,
			// and 06:00 is not.
			if (CurrentTime.IsBetween(NightBegins, NightEnds))
				_NightTime = true;
			// Only a change in day or night state reaches the UI, so unchanged ticks cost nothing.
			if (_NightTime == IsNightTime)
				return;
			IsNightTime = _NightTime;
			MainThread.BeginInvokeOnMainThread(async () => await NightModeChanged());
			}
		/// <summary>
		/// Blocks night mode changes while the adapter connects, while a page other than Home is
		/// disabled, while an alert shows, on the colour-editing pages, or during a reload.
		/// </summary>
		public static bool IgnoreNightMode
			{
			get
				{
				if (IsAdapterConnecting)
					return true;
				if (!IsAppPageEnabled && !IsHomePage)
					return true;
				if (IsAlertShowing)
					return true;
				if (CurrentAppPage == Pages.AppColors || CurrentAppPage == Pages.DashColors || CurrentAppPage == Pages.GaugeColors)
					return true;
				if (IsReloadingPage)
					return true; 
				return false;
				}
			}
		/// <summary>
		/// Only read in this class, where CheckNightMode compares it with IsNightTime on the colour
		/// pages.
		/// </summary>
		public static bool PrevNightTime = false;
		/// <summary>
		/// Colours are applied first, and the page is then reloaded so it redraws with them.
		/// </summary>
		public static async Task NightModeChanged()
			{
			await Colors.SetDayNightColors();
			await NightModeReloadPage();
			}
		public static async Task NightModeReloadPage()
			{
			var NightMode = Language.Base.Alert_NightModeChange;
			if (IsNightTime || IsDashNightTime)
				NightMode = Language.Base.Alert_NightModeNight;
			else
				NightMode = Language.Base.Alert_NightModeDay;
			// Alert_NightModeChange is the template, with the night or day text put in place of
			// DayNightToken.
			NightMode = Language.Base.Alert_NightModeChange.Replace(DayNightToken, NightMode);

			await ReloadPage(false, NightMode);
			}
		/// <summary>
		/// Lowers the screen one step of DimChangeLevel times OriginalBrightness. With current 0.8,
		/// a step of 0.25 and original 1.0, the new level is 0.55. A result below 0 jumps back to
		/// the original level, so repeated dimming cycles, and one between 0 and 0.01 is raised to
		/// 0.01.
		/// </summary>
		public static void DimBrightness()
			{
			double Level;
			if (IsBrightnessSupported)
				{
				Level = CurrentBrightness - (Settings.Data.DimChangeLevel * OriginalBrightness);
				var iLevel = Level * 255;
				var minBrightness = MinBrightnessLevel * 255;
				if (iLevel < 0)
					iLevel = OriginalBrightness * 255;
				else if (iLevel < minBrightness)
					iLevel = minBrightness;
				Level = iLevel / 255;
				DeviceHelper.SetBrightness(Level);
				return;
				}

			// Dim App
			Level = CurrentPage.Opacity - Settings.Data.DimChangeLevel;
			if (Level < 0)
				Level = 1;
			else if (Level < MinOpacityLevel)
				Level = MinOpacityLevel;
			CurrentPage.Opacity = Level;

			}
		/// <summary>
		/// Does nothing where device brightness cannot be set; opacity dimming is not undone here.
		/// </summary>
		public static void RestoreBrightness()
			{
			if (IsBrightnessSupported)
				DeviceHelper.SetBrightness(OriginalBrightness, true);
			}
		public static void SetAppBrightness(bool IsSetAppBrightness)
			{
			SetAppBrightness(IsSetAppBrightness, false);
			}
		/// <summary>
		/// Unless forced, this does nothing while the app brightness setting is off. In daytime it
		/// sets full brightness; at night, or when asked to unset, it restores the original level.
		/// </summary>
		public static void SetAppBrightness(bool IsSetAppBrightness, bool ForceUpdate)
			{
			if (!ForceUpdate && !Settings.Data.AppBrightness)
				return;

			if (IsSetAppBrightness && !IsNightTime)
				DeviceHelper.SetBrightness(App.MaxBrightnessLevel);
			else
				RestoreBrightness();
			}
		/// <summary>
		/// Shows an arrow image saying which way more content lies. With ScrollY 0, a view of 500
		/// and a layout of 1200, the bottom at 500 is below 1200, so only down shows. At ScrollY
		/// 700 the bottom reaches 1200, so only up shows.
		/// </summary>
		public static void SetMoreUpDown(ScrollView ScrollView, double ScrollY, double LayoutHeight, Image MoreImage)
			{
			// v10.0.7.3 - Using Measured Height because of rotation
			double YPosition = Math.Round(ScrollY); // Position from top before scrolling
			double ViewHeight = Math.Round(ScrollView.Height); // Measured Height
			double ItemHeight = Math.Round(LayoutHeight); // Full Layout Height
			string MoreName;
			double ItemBottom = YPosition + ViewHeight; // Position from top after scrolling
			bool setMoreUp = false;
			bool setMoreDown = false;
			if (YPosition > 0)
				setMoreUp = true;
			if (ItemBottom < ItemHeight)
				setMoreDown = true;
			if (setMoreUp || setMoreDown)
				{
				if (setMoreUp && setMoreDown)
					MoreName = "more_both.png";
				else if (setMoreUp)
					MoreName = "more_up.png";
				else
					MoreName = "more_down.png";
				// A file image source prints as "File: " plus its name, so this compare skips
				// resetting the source and sizes when the right image is already set.
				if (MoreImage.Source == null || (MoreImage.Source != null && MoreImage.Source.ToString() != "File: " + MoreName))
					{
					MoreImage.Source = MoreName;
					// Size and margin scale with Controls.GetImageSizeFactor so the arrow matches
					// other images at the current size.
					MoreImage.WidthRequest = 20 * Controls.GetImageSizeFactor();
					MoreImage.HeightRequest = MoreImage.WidthRequest;
					var Gap = 3 * Controls.GetImageSizeFactor();
					MoreImage.Margin = new Thickness(0, Gap, Gap, 0);
					MoreImage.VerticalOptions = LayoutOptions.Start;
					MoreImage.HorizontalOptions = LayoutOptions.End;
					}
				MoreImage.IsVisible = true;
				}
			else
				MoreImage.IsVisible = false;
			}

		/// <summary>
		/// Returns true only when the device compass is usable. If GPS heading is chosen and a GPS
		/// provider exists, the compass sensor is stopped and the method returns false.
		/// </summary>
		public static async Task<bool> CheckCompass()
			{
			if (Settings.Data.UseGPSCompass && GPS.HasGPSProvider)
				{
				Compass.Stop();
				return false;
				}

			Compass.Start(true);
			// Sensor availability is stored on every check, so a device that loses its compass is
			// recorded as having none.
			Settings.Data.HasCompass =  Compass.IsAvailable;
			Settings.IsUpdated = true;

			if (Compass.IsAvailable)
				return true;


			// The alert shows only while GPS heading is off. When a GPS provider exists, GPS
			// heading is switched on, so this alert does not come back on later checks.
			if (!Settings.Data.UseGPSCompass)
				{
				string Msg = Language.Base.Alert_CompassNotAvailable;
				if (GPS.HasGPSProvider)
					{
					Msg += Language.Base.Alert_CompassNotAvailableGPS;
					Settings.Data.UseGPSCompass = true;
					Settings.IsUpdated = true;
					}
				else
					Msg += Language.Base.Alert_CompassNotAvailableNoGPS;

				await Alert.ShowAlert(Language.Base.Settings_UseGPSCompass, Msg, 0, 0, false, "", false);
				}

			return false;
			}

		public static DateTime BuildDate;
		public static void GetBuildDate()
			{
			try
				{
				// Takes the first line of BuildDate.txt and parses it in en-US format. On failure
				// the default date is kept for the exception handler before the error is thrown
				// on.
				BuildDate = DateTime.Parse(Helper.GetAppFileData("BuildDate.txt")[0], Culture_USA);
				}
			catch(Exception ex)
				{
				BuildDate = Const.DefaultDateTime; // used in ExceptionHandler
				throw new Exception("App GetBuildDate", ex);
				}
			}

		/// <summary>
		/// Does nothing when the latest version cannot be read or is not newer than the running
		/// one; otherwise it offers to open the updates page in the browser.
		/// </summary>
		public static async Task CheckAppVersion()
			{

			if (!GetCurrentVersions())
				return;

			// Check to see if they need a new SW version
			if (!IsNewAppVersion)
				return;
			string Msg = Language.Base.Alert_NewSWVersion.Replace(AppVersionToken, CurrentAppVersion);

			if (await Alert.ShowConfirmAlertYesNo(Language.Base.Alert_NewSWVersionTitle, Msg +
																Language.Base.Alert_NewSWVersionUpdates,
																0, 0, "", -1, "", -1, -1))
				await OpenBrowser("https://vendor.example/store/boards/forum/10/application-updates");
			}

		/// <summary>
		/// Each notice shows once per new database version. Storing the announced version in
		/// ShowHWVersion or ShowFWVersion resets the shown flag when the database moves on. The
		/// About page always shows the notices and never marks them as shown.
		/// </summary>
		public static async Task CheckAdapterVersion(bool IsAboutPage = false)
			{
			bool Showing41HardwareUpgrade = false;

			// Check to make sure adapter exists
			if (!Adapter.Exists)
				return;

			Database.GetHardwareVersions();

			// A newer Hardware Version is available
			if (Adapter.IsNewHWVersion)
				{
				// Check to see if a newer HW Version is Available
				if (Settings.Data.ShowHWVersion != Adapter.DBHWVersion)
					{
					Settings.Data.ShowNewHardwareNotice = false;
					Settings.Data.ShowHWVersion = Adapter.DBHWVersion;
					Settings.IsUpdated = true;
					}

				string Msg;
				// A newer HW version is available, but the hw type is the same
				if (!Settings.Data.ShowNewHardwareNotice || IsAboutPage)
					{
					// V4.1 Hardware
					if (Adapter.IsHWVersion2_1)
						{
						// This overrides the showing of both HW and FW Warnings
						Showing41HardwareUpgrade = true;
						Msg = Language.Base.Alert_Bluetooth21;
						}
					else
						Msg = Language.Base.Alert_NewHWVersion.Replace(AdapterHardwareToken, Adapter.DatabaseHardwareVersion);
					if (!IsAboutPage)
						Msg += Language.Base.Alert_NewVersionAbout;
					await Alert.ShowAlert(Language.Base.Alert_NewHWVersionTitle, Msg, -1, 0, false, "", false);

					// Set Notice that warning has been shown, will not show again until a newer version is available
					if (!IsAboutPage)
						{
						Settings.Data.ShowNewHardwareNotice = true;
						Settings.IsUpdated = true;
						}
					}
				}

			if (Adapter.IsNewFWVersion && !Showing41HardwareUpgrade)
				{
				// Check to see if a newer FW Version is Available
				if (Settings.Data.ShowFWVersion != Adapter.DBFWVersion)
					{
					Settings.Data.ShowNewFirmwareNotice = false;
					Settings.Data.ShowFWVersion = Adapter.DBFWVersion;
					Settings.IsUpdated = true;
					}

				// A newer Firmware Version is available, but Adapter is outdated
				if (!Settings.Data.ShowNewFirmwareNotice || IsAboutPage)
					{
					var Msg = Language.Base.Alert_NewFWVersion.Replace(AdapterFirmwareToken, Adapter.DatabaseFirmwareVersion);
					if (!IsAboutPage)
						Msg += Language.Base.Alert_NewVersionAbout;
					await Alert.ShowAlert(Language.Base.Alert_NewFWVersionTitle, Msg, 0, 0, false, "", false);
					// Set Notice that warning has been shown, will not show again until a newer version is available
					if (!IsAboutPage)
						{
						Settings.Data.ShowNewFirmwareNotice = true;
						Settings.IsUpdated = true;
						}
					}
				}
			}


		/// <summary>
		/// True only when the database reported a major version above 0.
		/// </summary>
		public static bool GetCurrentVersions()
			{
			Database.GetCurrentVersions();
			return (DBAppVersion[0] > 0);
			}



		/// <summary>
		/// Refuses to change the address while a vehicle is connected. Otherwise it validates the
		/// address and then refreshes the registration.
		/// </summary>
		public static async Task<bool> ValidateEmailAddress(string EmailAddress, bool ShowUnRegisteredAdapter = false, bool IsAppEmail = true)
			{
			if (IsConnected)
				{
				await Alert.ShowAlert(Language.Base.Settings_EmailAddress, Language.Base.Settings_EmailAddressConnected, 0, 0, false, "", false);
				return false;
				}

			if (!await Email.IsValidAddress(EmailAddress, true, IsAppEmail))
				{
				return false;
				}
			await UpdateRegistration(ShowUnRegisteredAdapter);
			return true;
			}

		/// <summary>
		/// Registers the user with the database and turns the result into a message, a registered
		/// flag and, for refused users, a shutdown. It returns whether the adapter is registered,
		/// true when the database is unavailable or the user email is invalid, and false after a
		/// logged exception.
		/// </summary>
		public static async Task<bool> UpdateRegistration(bool ShowUnRegisteredAdapter = true)
			{
			try
				{
				string Msg = "";
				if (IsUpdatingRegistration)
					return true;
				IsUpdatingRegistration = true;

				if (!Database.IsAvailable)
					return true;

				// Taken before RegisterUser so a change of registration can be detected and
				// reported below.
				bool WasAdapterRegistered = Database.IsAdapterRegistered(Settings.Data.LastEmailAddress);

				AdapterRegistration Registration = Database.RegisterUser();
				// Reset before the switch, so results with no case, or cases that do not set it,
				// leave the adapter unregistered.
				Adapter.IsRegistered = false;
				switch (Registration)
					{
					case AdapterRegistration.RegisteredStoreEmail:
					case AdapterRegistration.RegisteredAmazonOrder:
						Adapter.IsRegistered = true;
						Msg = Language.Base.Settings_RegistrationRegistered;
						break;
					case AdapterRegistration.RegistrationUpdated:
						Adapter.IsRegistered = true;
						break;
					case AdapterRegistration.UnRegistered:
						Msg = Language.Base.Settings_RegistrationUnRegistered;
						break;
					case AdapterRegistration.InvalidStoreEmail:
						if (Settings.Data.StoreEmailAddress != "")
							Msg = Language.Base.Settings_RegistrationStore;
						else
							Msg = Language.Base.Settings_EmailAddress;
						Msg = Language.Base.Settings_RegistrationEmailError.Replace(EmailAddressToken, Msg);
						break;
					case AdapterRegistration.AlreadyUsedStoreEmail:
						if (Settings.Data.StoreEmailAddress != "")
							Msg = Language.Base.Settings_RegistrationStore;
						else
							Msg = Language.Base.Settings_EmailAddress;
						Msg = Language.Base.Settings_RegistrationAlreadyUsedEmailError.Replace(EmailAddressToken, Msg);
						break;
					case AdapterRegistration.InvalidAmazonOrder:
						Msg = Language.Base.Settings_RegistrationAmazonError;
						break;
					case AdapterRegistration.AlreadyUsedAmazonOrder:
						Msg = Language.Base.Settings_RegistrationAlreadyUsedAmazonError;
						break;
					case AdapterRegistration.InvalidAdapter:
						Msg = Language.Base.Alert_InvalidAdapter + Language.Base.Common_ContactSupportNewLine;
						break;
					case AdapterRegistration.InvalidEmail:
						await Alert.ShowAlert(Language.Base.Alert_InvalidUserEmail, 0, 0, false, "", false);
						return true;
					case AdapterRegistration.NotSupported:
						Msg = Language.Base.Alert_InvalidUserAdapter;
						KillApp = true;
						break;
					case AdapterRegistration.OtherIssues:
						Msg = Language.Base.Alert_InvalidUserOther;
						KillApp = true;
						break;
					case AdapterRegistration.BannedForLife:
						Msg = Language.Base.Alert_InvalidUserBanned;
						KillApp = true;
						break;
					case AdapterRegistration.NA:
						Msg = Language.Base.Settings_RegistrationNotAvailable;
						break;
					}

				// The refused results end the app after telling the user and emailing the reason,
				// so the flag resets below do not run.
				if (KillApp)
				{
					await Alert.ShowAlert(Title, Msg + Language.Base.Alert_InvalidUserSupport, 0, 0, false, "", false);
					await Email.SendRegistration($"User cannot be validated, Reason is '{Helper.FormatEnum(Registration)}'");
					await KillApplication();
					return false;
				}


				// Show unregistered alert only once, unless they select Unregistered Adapter from About Screen
				if (ShowUnRegisteredAdapter && !Adapter.IsRegistered && Registration != AdapterRegistration.InvalidAdapter)
					{
					if (!Settings.Data.ShowUnRegisteredAdapter)
						{
						if (await Alert.ShowConfirmAlertGotIt(Language.Base.Alert_AdapterRegistrationTitle, Language.Base.Alert_UnRegisteredAdapter, 0, 0, "", -1, "", -1, -1))
							{
							Settings.Data.ShowUnRegisteredAdapter = true;
							Settings.IsUpdated = true;
							}
						Msg = "";
						}

					// During startup the registration message is held back, so nothing shows on
					// the opening screen.
					if (IsStarting)
						Msg = "";
					}
				// Settings are saved before any alert, so flags set above stay stored even if the
				// user leaves during the alert.
				await Settings.Save(false);

				if (Msg != "")
					{
					await Alert.ShowAlert(Language.Base.Settings_Registration, Msg, 0, 0, false, "", false);
					// A change is logged, and emailed for every result except NA, naming the store
					// address when set and the user address otherwise.
					if (Adapter.IsRegistered != WasAdapterRegistered)
						{
						var EmailAddress = Settings.Data.StoreEmailAddress;
						if (EmailAddress == "")
							EmailAddress = Settings.Data.EmailAddress;
						var tmpMsg = $"Adapter Registration changed by User to '{Helper.FormatEnum(Registration)}', Store Email='{EmailAddress}', Amazon Order='{Settings.Data.AmazonOrderId}'";
						EventLog.LogMessage(tmpMsg);
						if (Registration != AdapterRegistration.NA)
							await Email.SendRegistration(tmpMsg);
						}
					}

				// A registered user gets the pending version or settings change email; an
				// unregistered one has the adapter data cleared.
				if (Adapter.IsRegistered)
					{
					if (SendRegistrationEmail)
						{
						if (IsNewRegisteredUser)
							Msg = "New User has been Registered.";
						else
							{
							if (RegistrationChangeText == "")
								Msg = "";
							else
								Msg = "User Updated the following:\r\n\r\n" + RegistrationChangeText;
							}
						if (Msg != "")
							await Email.SendRegistration(Msg);
						}
					}
				else
					{
					Adapter.ClearData();
					}

				// Clears the pending registration state so the same change is not emailed twice.
				IsNewRegisteredUser = false;
				SendRegistrationEmail = false;
				IsRegistrationChanged = false;
				RegistrationChangeText = "";

				return Adapter.IsRegistered;
				}
			catch (Exception ex)
				{
				EventLog.LogMessage("App UpdateRegistration", ex, Helper.GetMethodTrace(""));
				return false;
				}
			finally { IsUpdatingRegistration = false; }
			}
		/// <summary>
		/// Rebuilds the picker with three app choices in a fixed order.
		/// </summary>
		public static void SetAppPicker(DataPicker SelectAppPicker)
			{
			SelectAppPicker.Clear();
			SelectAppPicker.Add(Apps.Trucks.ToString());
			SelectAppPicker.Add(Apps.Yachts.ToString());
			SelectAppPicker.Add(Apps.Motorhomes.ToString());
			}

		// Demo Mode
		public static bool IsDemoMode { get { return Settings.Data.IsDemoMode; } }
		public static async Task SetDemoModeOn(bool ShowAlert = false)
			{
			await SetDemoMode(true, ShowAlert);
			}
		public static async Task SetDemoModeOff()
			{
			await SetDemoMode(false, false);
			}
		/// <summary>
		/// Does nothing when the mode is unchanged. Otherwise it stores the mode, loads or clears
		/// the demo data, shows the data notice when asked and restarts GPS.
		/// </summary>
		public static async Task SetDemoMode(bool DemoMode, bool ShowAlert = false)
			{
			if (DemoMode == Settings.Data.IsDemoMode)
				return;

			Settings.Data.IsDemoMode = DemoMode;
			Settings.IsUpdated = true;

			InitializeDemoMode();

			if (DemoMode && ShowAlert)
				await ShowDataMessage();

			await GPS.RestartGPS();
			}
		/// <summary>
		/// Vehicle is checked for null only when demo mode is turned on; turning it off calls
		/// Vehicle directly.
		/// </summary>
		public static void InitializeDemoMode()
			{

			if (Settings.Data.IsDemoMode)
				{
				if (Vehicle != null)
					Vehicle.InitializeDemoData();
				}
			else
				{
				Vehicle.ClearDemoData();

				// This causes a problem since, it seems like this might only occur when they
				// deactivate demo mode using the toggle, in which case it should close the started
				// trip session.  For now, check to see if it's not started, otherwise, it gets
				// cleared and when they come back in it doesn't start it, seems like, it's in 
				// settings and number of DemoTrip folders are 0, even though they deleted them all.
				if (Trip.Demo_IsStarted)
					Trip.ClearDemoData();
				}
			}
		/// <summary>
		/// Shows one notice, chosen by the first match in order: demo mode, connected before, trip
		/// started, or no demo mode. Nothing shows while connected, reloading or in assembly
		/// testing.
		/// </summary>
		public static async Task ShowDataMessage()
			{
			if (IsConnected || IsReloadingPage || Settings.Data.IsAssemblyTesting)
				return;

			if (Trip.Data == null) // didn't see it, don't want a paused message in HOME from running the GUI
				{
				Trip.Data = new Trip.TripData();  // We need this instance when we show the Home Page
				await Email.SendNotification("HomeBase ShowDataMessage - Trip Data is null", true, "");
				}

			if (IsDemoMode)
				await Alert.ShowQuickInfoMessage(Language.Base.Alert_DemoWarning);
			else if (HasBeenConnected)
				await Alert.ShowQuickInfoMessage(Language.Base.Alert_StaticWarning);
			else if (Trip.IsStarted)
				await Alert.ShowQuickInfoMessage(Language.Base.Alert_TripWarning);
			else if (!Settings.Data.IsDemoMode)
				await Alert.ShowQuickInfoMessage(Language.Base.Alert_NoDemoWarning);
			}
		/// <summary>
		/// Latitude and longitude both 0 mean use the current GPS position. With Google Maps
		/// chosen, it opens a search, or a route from the current position, in the browser;
		/// otherwise it uses the platform map, with driving mode for directions. Invalid positions
		/// and any errors end the call quietly.
		/// </summary>
		public static async Task ShowExternalMap(string Title, double Latitude = 0, double Longitude = 0, bool ShowDirections = false)
			{
			try
				{
				if (Latitude == 0 && Longitude == 0)
					{
					Latitude = GPS.Latitude;
					Longitude = GPS.Longitude;
					}

				// Validate
				if (!GPS.IsValidLocation(Latitude, Longitude))
					return;

				string Uri;
				if (App.Settings.Data.ShowGoogleMaps)
					{
					if (!ShowDirections)
						Uri = GoogleMapsQuery + GPS.LatLongString(Latitude, Longitude);
					else
						Uri = GoogleMapsURL + GoogleMapsDirections.Replace(FromAddrToken, GPS.LatLongString(GPS.Latitude, GPS.Longitude)).Replace(ToAddrToken, GPS.LatLongString(Latitude, Longitude));
					await OpenBrowser(Uri);
					return;
					}

				var options = new MapLaunchOptions();
				if (ShowDirections)
					options.NavigationMode = NavigationMode.Driving;
				await Map.OpenAsync(Latitude, Longitude, options);
				}
			catch
				{}
			}
		/// <summary>
		/// Appends the parameters as a query string, so "a=1" becomes "?a=1", and returns false
		/// when opening the URI throws.
		/// </summary>
		public static async Task<bool> StartApp(string Uri, string Parameters = "")
			{
			try
				{
				await Launcher.CanOpenAsync(Uri);
				if (Parameters != "")
					Parameters = "?" + Parameters;
				await Launcher.OpenAsync(Uri + Parameters);
				return true;
				}
			catch (Exception)
				{
				// No handler was registered to capture the URI.
				return false;
				}
			}
		// Navigates to a page with indexed parameters
		public static async Task Navigate(Pages AppPage, string Key, object Parameters)
			{
			NavigateParameters.Clear();
			NavigateParameters.Add(Key, Parameters);
			await Navigate(AppPage, NavigateParameters);
			}
		// Navigates to a page with named Parameters
		public static async Task Navigate(Pages AppPage, Dictionary<string, object> Parameters = null)
			{
			if (IsNavigating)
				return;

			IsNavigating = true;

			try
				{

				if (IsEnding) // this has thrown an exception, shouldn't happen, leaving here for safety
					return;

				// During a reload the pages are not asked, so a page cannot block its own reload.
				if (!IsReloadingPage)
					{
					if (BasePage != null)
						{
						if (!await BasePage.OnNavigate())
							return;
						}
					if (HomePage != null)
						{
						if (!await HomePage.OnNavigate()) // should never happen, but stop if it does
							return;
						}
					}

				await DisablePage();

				if (IsReconnecting && AppPage != Pages.Home && AppPage != Pages.Reload)
					return;


				Alert.IgnoreAlerts();
				await Alert.CancelAllAlerts();

				// Remove the page, it will be pushed at the end of this method
				if (AppPages.Contains(AppPage))
					{
					// Use ReStack to rebuild the Navigation Stack from the specific page up, instead of just popping those not needed
					// This could occur when they Edit a Dash within DashUtilites for instance, and would create a jump in the NavigationBar
					// App pages, for instance Home, DashView => DashUtilities
					var newAppPages = new Stack<Pages>();
					// Reverse gives the entries bottom first, so pushing them again keeps their
					// order without the target. Home, DashView, DashUtilities going to DashView
					// becomes Home, DashUtilities, then DashView is pushed on top.
					foreach (Pages Page in AppPages.Reverse())
						{
						if (Page != AppPage)
							newAppPages.Push(Page);
						}
					AppPages = newAppPages;
					}

				// DashView goes to DashCustomize when no gauges exist, and EULA clears the stack
				// so it becomes the only entry.
				switch (AppPage)
					{
					case Pages.DashView:
						// In case they delete the current Gauge
						if (!VehicleDash.GaugesExist)
							AppPage = Pages.DashCustomize;
						break;
					case Pages.EULA:
						AppPages.Clear();
						break;
					}

				NavigateAppPage = AppPage;

				AppPages.Push(NavigateAppPage);


				// Both routes are absolute, so Shell shows the page without keeping a Shell back
				// stack; AppPages alone tracks history.
				if (Parameters == null)
					await Shell.Current.GoToAsync(PageRoute(NavigateAppPage));
				else
					await Shell.Current.GoToAsync(PageRoute(NavigateAppPage), Parameters);

				return;
				}
			catch (Exception ex)
				{
				EventLog.LogMessage("App Navigate", ex, Helper.GetMethodTrace(""));
				return;
				}
			finally
				{
				IsNavigating = false;
				}
			}
		/// <summary>
		/// Pops the current page and shows the one below it, which stays on the stack as the new
		/// top. Fewer than two entries, an ending app, another navigation or a reconnect end the
		/// call; an exception is logged and sends the user Home.
		/// </summary>
		public static async Task NavigateBack(string Key = "", object Parameters = null)
			{
			try
				{
				if (IsEnding)
					return;
				if (AppPages.Count <= 1)
					return; // should have at least two items in navigation when going back

				if (IsNavigating)
					return;
				IsNavigating = true;

				if (!IsReloadingPage)
					{
					if (BasePage != null)
						{
						if (!await BasePage.OnNavigate())
							return;
						}
					}

				await DisablePage();

				if (IsReconnecting)
					return;

				Alert.IgnoreAlerts();
				await Alert.CancelAllAlerts();
				AppPages.Pop();
				NavigateAppPage = AppPages.First();
				// Leaving DashCustomize for DashView skips DashView too and goes one page further
				// down.
				if (NavigateAppPage == Pages.DashView && CurrentAppPage == Pages.DashCustomize)
					{
					AppPages.Pop();
					NavigateAppPage = AppPages.First();
					}

				if (Parameters == null)
					await Shell.Current.GoToAsync(PageRoute(NavigateAppPage));
				else
					{
					NavigateParameters.Clear();
					NavigateParameters.Add(Key, Parameters);
					await Shell.Current.GoToAsync(PageRoute(NavigateAppPage), NavigateParameters);
					}

				return;
				}
			catch (Exception ex)
				{
				EventLog.LogMessage("App NavigateBack", ex, Helper.GetMethodTrace(""));
				await NavigateHome();
				return;
				}
			finally
				{
				IsNavigating = false;
				}
			}
		/// <summary>
		/// Clearing the stack first leaves Home as its only entry once Navigate pushes it.
		/// </summary>
		public static async Task NavigateHome()
			{
			if (IsEnding)
				return;
			if (IsHomePage)
				return;
			AppPages.Clear();
			await Navigate(Pages.Home, null);
			}

		/// <summary>
		/// Reloads the current page by going to Reload and then back, so the page below Reload is
		/// built again. Nothing happens during startup or while a reload is running.
		/// </summary>
		public static async Task ReloadPage(bool IsEditReload = false, string Reason = "")
			{
			if (IsReloadingPage)
				return;

			if (IsStarting)
				return;

			IsReloadingPage = true;

			// An edit reload pushes the previous page back onto the stack, so NavigateBack returns
			// to it instead of the current page.
			if (IsEditReload)
				{
				AppPages.Push(PreviousAppPage);
				CurrentAppPage = PreviousAppPage;
				}
			else
				{
				if (Reason == "")
					Reason = Language.Base.Alert_ReloadingPage;
				await Alert.ShowQuickInfoMessage(Reason);
				}

			// Current and previous are shifted so later code sees Reload as current and the real
			// page as previous.
			PreviousAppPage = CurrentAppPage;
			CurrentAppPage = Pages.Reload;

			await Navigate(Pages.Reload);
			await NavigateBack();
			}
		/// <summary>
		/// Sent to HomePage when Home is showing or no BasePage exists, otherwise to BasePage.
		/// </summary>
		public static async Task ReconnectData()
			{
			if (IsHomePage || BasePage == null)
				await HomePage.ReconnectData();
			else
				await BasePage.ReconnectData();
			}

		/// <summary>
		/// Runs on the main thread because it changes page properties.
		/// </summary>
		public static async Task EnablePage(HomeBase AppPage = null)
			{
			await MainThread.InvokeOnMainThreadAsync(async () =>
				{ await EnablePageUI(AppPage); });
			}
		/// <summary>
		/// Full opacity is set before the short wait, and the page takes input again only after it.
		/// </summary>
		private static async Task EnablePageUI(HomeBase AppPage = null)
			{
			if (AppPage == null)
				AppPage = (HomeBase)CurrentPage;

			AppPage.Opacity = 1;
			await WaitForPage();

			AppPage.IsPageEnabled = true;
			AppPage.IsEnabled = true;
			}

		public static async Task DisablePage(HomeBase AppPage = null)
			{
			await MainThread.InvokeOnMainThreadAsync(async () =>
				{ await DisablePageUI(AppPage); });
			}
		/// <summary>
		/// On Home, HomePage is used even when another page is passed in.
		/// </summary>
		private static async Task DisablePageUI(HomeBase AppPage = null)
			{
			if (IsHomePage && HomePage != null)
				AppPage = HomePage;
			else if (AppPage == null)
				AppPage = (HomeBase)CurrentPage;

			AppPage.Opacity = 0.75;
			await WaitForPage();
			AppPage.IsPageEnabled = false; //set to false here to prevent them from tapping screen
			AppPage.IsEnabled = false;
			}

		/// <summary>
		/// A 50 ms pause between the opacity change and the enabled-state change in EnablePageUI
		/// and DisablePageUI.
		/// </summary>
		public static async Task WaitForPage()
			{
			await Helper.SleepAsync(50);
			}

		public static bool IsScreenOn { get { return DeviceDisplay.KeepScreenOn; } }
		/// <summary>
		/// Posted to the main thread without waiting, so IsScreenOn may still show the old value
		/// right after this returns.
		/// </summary>
		public static void KeepScreenOn(bool _KeepScreenOn)
			{
			MainThread.BeginInvokeOnMainThread(() =>
				{
				DeviceDisplay.KeepScreenOn = _KeepScreenOn;
				});
			}
		/// <summary>
		/// Runs on the main thread and updates Home when it shows, otherwise BasePage.
		/// </summary>
		public static async Task UpdateGUI(bool IsFirstTime = false)
			{
			await MainThread.InvokeOnMainThreadAsync(async () =>
			{
				if (IsHomePage)
					await HomePage.UpdateGUI(IsFirstTime);
				else if (BasePage != null)
					await BasePage.UpdateGUI(IsFirstTime);
			});
			}

		const string DayNightToken = "#DayNight#";
		/// <summary>
		/// HomePage gets the event whenever it exists, even when another page is showing; BasePage
		/// gets it only when HomePage is null.
		/// </summary>
		public static void RaiseEvent(AppEventIds EventId)
			{
			if (HomePage != null)
				HomePage.HandleEvent(EventId);
			else if (BasePage != null)
				BasePage.HandleEvent(EventId);
			}

		public static async Task RestartBluetooth()
			{
			await CommData.Comm.EnableBluetooth(true);
			}

		/// <summary>
		/// Maps the Bluetooth state to a message and always appends the permissions text; unlisted
		/// states get the unknown text.
		/// </summary>
		public static string CheckBluetoothState()
			{
			var alertMsg = "";
			switch (CommData.State)
				{
				case CommStates.NoBluetooth:
					alertMsg = Language.Base.Alert_BluetoothNotAvailable;
					break;
				case CommStates.BluetoothInUse:
					alertMsg = Language.Base.Alert_BluetoothInUse;
					break;
				case CommStates.BluetoothNotOn:
					alertMsg = Language.Base.Alert_BluetoothNotOn;
					break;
				case CommStates.BluetoothNotAllowed:
					alertMsg = Language.Base.Alert_BluetoothNotAllowed;
					alertMsg = alertMsg + Language.Base.Alert_BluetoothNotAllowedAndroid;
					break;
				case CommStates.BluetoothTurnedOff:
					alertMsg = Language.Base.Alert_BluetoothTurnedOff;
					break;
				default:
					alertMsg = Language.Base.Alert_BluetoothUnknown;
					break;
				}
			alertMsg += Language.Base.Alert_BluetoothPermissions;
			return alertMsg;
			}

		/// <summary>
		/// Checks always-on location, then while-in-use, without asking. If neither is granted, it
		/// explains why, requests always-on, and checks while-in-use once more.
		/// </summary>
		public static async Task<bool> CheckLocationPermission()
			{
			if (await CheckPermission<Permissions.LocationAlways>())
				return true;
			// v10.0.16.2 dropped down one and waited for another permission, no longer works on minSDK 31
			if (await CheckPermission<Permissions.LocationWhenInUse>())
				return true;

			var DialogMessage = Language.Base.Startup_PermissionLocation + Language.Base.Startup_PermissionLocationAlways;
			if (DeviceHelper.IsVersion10Plus)
				DialogMessage += Language.Base.Startup_PermissionLocationDowngrade;
			await Alert.ShowAlert(Language.Base.Startup_CheckingPermissions, DialogMessage, 0, 0, false, "", false);
			if (await CheckPermission<Permissions.LocationAlways>(true))
				return true;

			// v10.0.16.2 dropped down one and waited for another permission, no longer works on minSDK 31
			if (await CheckPermission<Permissions.LocationWhenInUse>())
				return true;
			return false;
			}

		/// <summary>
		/// Only checks the status unless RequestPermission is true. After a request it waits 100 ms
		/// and reads the status again. Granted and Unknown both count as allowed.
		/// </summary>
		public static async Task<bool> CheckPermission<TPermission>(bool RequestPermission = false) where TPermission : Permissions.BasePermission, new()
			{
			try
				{
				var status = PermissionStatus.Unknown;

				status = await Permissions.CheckStatusAsync<TPermission>();

				if (status == PermissionStatus.Granted)
					return true;

				if (!RequestPermission)
					return false;

				status = await Permissions.RequestAsync<TPermission>();
				await Task.Delay(100);
				status = await Permissions.CheckStatusAsync<TPermission>();
				switch (status)
					{
					case PermissionStatus.Unknown:
						break;
					case PermissionStatus.Denied:
						break;
					case PermissionStatus.Disabled:
						break;
					case PermissionStatus.Granted:
						break;
					case PermissionStatus.Restricted:
						break;
					case PermissionStatus.Limited:
						break;
					}

				if (status == PermissionStatus.Granted || status == PermissionStatus.Unknown)
					return true;

				return false;
				}
			finally
				{
				// The finally block waits in 10 ms steps until the app is in the foreground again,
				// since the system dialog can move it to the background, and it runs even when the
				// check throws.
				while (IsBackground)
					await Helper.SleepAsync(10);
				}
			}

		/// <summary>
		/// Shows the denial alert and ends the app.
		/// </summary>
		public static async Task PermissonDenied()
			{
			await Alert.ShowAlert(Language.Base.Startup_PermissionDenied, 0, 0, false, "", false);
			await KillApplication();
			}

		/// <summary>
		/// The Alert parameter hides App.Alert, so callers can pass their own. When location
		/// services are off, GPS use is switched off in settings and the alert explains why.
		/// </summary>
		public static async Task<bool> CheckLocationServices(Alerts Alert = null)
			{
			if (await DeviceHelper.CheckLocationServices())
				return true;

			if (Alert == null)
				Alert = App.Alert;

			var Msg = Language.Base.Alert_LocationServicesNA.Replace(App.ReasonToken, Language.Base.Alert_GPSReasonNotEnabled);
			if (Settings.Data.UseGPS)
				{
				Msg += Language.Base.Alert_GPSTurnedOff.Replace(App.UseGPSToken, Language.Base.Settings_UseGPS);
				Settings.Data.UseGPS = false;
				Settings.IsUpdated = true;
				}

			Msg = Msg + Language.Base.Alert_LocationServicesNotEnabled + Language.Base.Alert_LocationServicesNotEnabledDevice;
			await Alert.ShowAlert(Language.Base.Alert_LocationServices, Msg, 0, 0, false, "", false);
			return false;
			}

		/// <summary>
		/// The first ten calls only count; the eleventh disconnects, shows the limit alert, goes
		/// Home and starts the count again.
		/// </summary>
		public static async Task<bool> CheckMaxNotifications()
			{
			NotificationsCount++;
			if (NotificationsCount <= MaxNotifications)
				return false;
			NotificationsCount = 0;
			await CommData.Disconnect(false);
			await Alert.ShowAlert(Language.Base.Alert_MaxNotifications + Language.Base.Common_ContactSupportNewLine, 0, 0, false, "", false);
			await NavigateHome();
			return true;
			}

		/// <summary>
		/// Same limit of ten as notifications, but it also sets KillApp and logs, disconnecting
		/// only when connected.
		/// </summary>
		public static async Task<bool> CheckMaxSystemErrors()
			{
			ExceptionCount++;
			if (ExceptionCount <= MaxExceptions)
				return false;
			ExceptionCount = 0;
			if (IsConnected)
				await CommData.Disconnect(false);
			KillApp = true;
			EventLog.LogMessage("Exceeded the maximum system errors, killing the App.");
			await Alert.ShowAlert(Language.Base.Alert_MaxExceptions + Language.Base.Common_ContactSupportNewLine, 0, 0, false, "", false);
			await NavigateHome();
			return true;
			}
		public static async Task DashDownloadOutOfMemory()
			{
			await Alert.ShowAlert(Language.Base.Dash_DownLoad_Title, Language.Base.Dash_Download_OutOfMemory + Language.Base.Dash_Download_DashCountError, 0, 0, false, "", false);
			}

		/// <summary>
		/// Shown only in the trucks app, and repeated until the user confirms it with Got It.
		/// </summary>
		public static async Task CheckFreightlinerWarning(string Title)
			{
			if (App.FennoVanApp == Apps.Trucks && !Settings.Data.FreightlinerFuelDataWarning)
				{
				// Show the warning only once
				if (await Alert.ShowConfirmAlertGotIt(Title, Language.Base.Alert_FreightlinerFuelData, 0, 0, "", -1, "", -1, -1))
					{
					Settings.Data.FreightlinerFuelDataWarning = true;
					Settings.IsUpdated = true;
					}
				}
			}


		/// <summary>
		/// Returns false when the browser cannot be opened.
		/// </summary>
		public static async Task<bool> OpenBrowser(string Uri)
			{
			try
				{
				await Browser.OpenAsync(Uri, BrowserLaunchMode.SystemPreferred);
				return true;
				}
			catch
			{
				/* An unexpected error occured. No browser may be installed on the device. */
				return false;
				}
			}

		/// <summary>
		/// Returns false when the dialer cannot be opened.
		/// </summary>
		public static bool DialPhoneNo(string PhoneNo)
			{
			try
				{
				PhoneDialer.Open(PhoneNo);
				return true;
				}
			catch
				{
				return false;
				}
			}

		public static async Task HandleUncaughtException(string ExceptionType, Exception ex)
			{
			await RaiseSystemError("Unhandled" + ExceptionType + " Exception", ex, Helper.GetMethodTrace(""));
			}
		static bool IsShowingSystemError = false;
		/// <summary>
		/// Runs the error report on the main thread so its alert and navigation happen there.
		/// </summary>
		public static async Task RaiseSystemError(string Message, Exception ex = null, string MethodTrace = "")
			{
			await MainThread.InvokeOnMainThreadAsync(async () =>
			{ await RaiseSystemErrorUI(Message, ex, MethodTrace); });
			}
		/// <summary>
		/// One error is handled at a time. The report is emailed and the connection closed, with
		/// failures there ignored, and alerts are allowed again so this message can show. On Home
		/// the app then ends; on other pages the user is sent Home.
		/// </summary>
		static async Task RaiseSystemErrorUI(string Message, Exception ex = null, string MethodTrace = "")
			{
			if (IsShowingSystemError)
				return;

			IsShowingSystemError = true;
			try
				{
				await Email.SendException(Message, ex, MethodTrace);
				if (CommData != null)
					await CommData.Disconnect(false);
				if (App.Alert != null)
					App.Alert.AllowAlerts();
				}
			catch
				{ }
			var AlertMsg = Language.Base.Alert_SystemError;
			if (App.CurrentAppPage == Pages.Home)
				AlertMsg = AlertMsg + Language.Base.Alert_SystemErrorClose + Language.Base.Common_ContactSupportNewLine;
			else
				AlertMsg = AlertMsg + Language.Base.Alert_SystemErrorContinue + Language.Base.Common_ContactSupport;

			if (App.Alert != null)
				await App.Alert.ShowAlert(AlertMsg, 0, 0, false, "", false);

			if (App.CurrentAppPage == Pages.Home)
				await KillApplication();
			else
				await NavigateHome();
			IsShowingSystemError = false;
			}

		/// <summary>
		/// IsEnding is set before waiting, so Navigate, the night mode timer and other checks stop
		/// at once while DeviceHelper.KillApp runs; HasEnded follows once it returns.
		/// </summary>
		public static async Task KillApplication()
			{
			// Used to prevent other async events from stopping
			IsEnding = true;

			await DeviceHelper.KillApp();

			HasEnded = true;
			}
		}
	}
