/*
 * Builds the settings page's whole control tree in code, with no markup. It is a three-row grid: a
 * title block on top, a scrollable vertical list of setting rows in the middle, and a navigation
 * bar at the bottom. Each interactive row is created, has its Checked, Completed, Clicked or
 * SelectedIndexChanged event wired to a handler of this class, and is added to the list. The order
 * of the Children.Add calls is the on-screen order. Six sub-sections are nested stacks that start
 * hidden.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace FennoVan
{
	public partial class Settings1 : SettingsPage
	{
		/// <summary>
		/// Root layout of the page. Row 0 holds the title, row 1 the scroll view and row 2 the
		/// navigation bar.
		/// </summary>
		private Grid PageGrid;
		private StackLayout TitleLayout;
		private PageTitle PageTitle;
		private RowHeader SettingsTitle;
		private LineSeparator LineSeparator01;
		private ScrollView PageScrollView;
		private CheckBoxRight MetricCheckBox;
		private CheckBoxRight AutoConnectCheckBox;
		private CheckBoxRight AppBrightnessCheckBox;
		private CheckBoxRight KeepScreenOnCheckBox;
		private CheckBoxRight ShowEULACheckBox;
		private CheckBoxRight ShowLogoCheckBox;
		private CheckBoxRight ShowKeyOnOffCheckBox;
		private CheckBoxRight DemoModeCheckBox;
		private CheckBoxRight UseGPSCheckBox;
		private LinkEntry GPSIntervalLink;
		private CheckBoxRight IgnoreGPSDetectionCheckBox;
		private CheckBoxRight UseGPSCompassCheckBox;
		private CheckBoxRight UseGPSSpeedCheckBox;
		private CheckBoxRight ShowSpeedInKnotsCheckBox;
		private CheckBoxRight ShowGoogleMapsCheckBox;
		private CheckBoxRight LockOrientationCheckBox;
		private CheckBoxRight MonitorFaultsCheckBox;
		/// <summary>
		/// Holds the three fault-related checkboxes as a single child of the list, placed directly
		/// after MonitorFaultsCheckBox, so the group moves or hides as one element.
		/// </summary>
		private StackLayout FaultsLayout;
		private CheckBoxRight AutoEmailFaultsCheckBox;
		private CheckBoxRight ShowInfoFaultsCheckBox;
		private CheckBoxRight ShowFaultsOnStartupCheckBox;
		private CheckBoxRight ShowDashOnStartupCheckBox;
		private CheckBoxRight RetrieveVehicleDataCheckBox;
		private LinkEntry VINLink;
		private CheckBoxRight ShowEngineVINCheckBox;
		private CheckBoxRight ShowCabBodyVINCheckBox;
		private CheckBoxRight SaveVehicleDataCheckBox;
		private CheckBoxRight UseBT2CheckBox;
		private LinkEntry DiscoveryTimeoutLink;
		private LinkEntry ConnectionTimeoutLink;
		private LinkEntry MaxConnectAttemptsLink;
		private LinkEntry BluetoothRecycleAttemptLink;
		private CheckBoxRight RecycleBluetoothCheckBox;
		private LinkTask SignalStrengthLink;
		private LinkEntry MinIntervalLink;
		private LinkView PerformanceLink;
		/// <summary>
		/// Starts with IsVisible false. So do SecurityView, NightModeView, TimeZoneView,
		/// RegisterView and BackupRestoreView, which is why they take no space until they are made
		/// visible.
		/// </summary>
		private StackLayout PerformanceView;
		private LinkView Performance1Link;
		private CheckBoxRow Performance1CheckBox;
		private DataEntryRow Performance1IntervalEntry;
		private LinkView Performance2Link;
		private CheckBoxRow Performance2CheckBox;
		private DataEntryRow Performance2IntervalEntry;
		private LineSeparator LineSeparator02;
		private CheckBoxRight ConnectJ1939CheckBox;
		private CheckBoxRight ConnectJ1708CheckBox;
		private CheckBoxRight ConnectOBD2CheckBox;
		private LinkEntry OBD2OdometerLink;
		private LinkEntry OBD2TotalHoursLink;
		private CheckBoxRight OptimizeDataRetrievalCheckBox;
		private CheckBoxRight QueueAdapterDataCheckBox;
		private LinkEntry LedBrightnessLink;
		private CheckBoxRight SleepModeCheckBox;
		private LinkView SecurityLink;
		private StackLayout SecurityView;
		private CheckBoxLeft SecureDeviceCheckBox;
		private CheckBoxLeft SecureAdapterCheckBox;
		/// <summary>
		/// Nested inside SecurityView. Both the name and password entries raise the same
		/// SecurityEntry_Completed handler, so that handler has to read both fields itself.
		/// </summary>
		private StackLayout SecureUserLayout;
		private DataEntry SecurityNameEntry;
		private DataEntry SecurityPasswordEntry;
		private LineSeparator LineSeparator03;
		private CheckBoxRight IgnoreDEFCheckBox;
		private CheckBoxRight IgnoreTransDataCheckBox;
		private CheckBoxRight ShowTorqueCheckBox;
		private LinkEntry MaxTorqueLink;
		private LinkView NightModeLink;
		private StackLayout NightModeView;
		private CheckBoxLeft LightSensorCheckBox;
		private CheckBoxLeft TimeNightModeCheckBox;
		private CheckBoxLeft ManualNightModeCheckBox;
		/// <summary>
		/// LightSensorView and TimeNightModeView sit inside NightModeView beneath its three mode
		/// checkboxes. NightBeginEntry and NightEndEntry share NightModeEntry_Completed.
		/// </summary>
		private StackLayout LightSensorView;
		private DataText LightSensorCurrent;
		private DataEntryRow LightSensorLevelEntry;
		private DataEntryRow LightSensorQueueSizeEntry;
		private StackLayout TimeNightModeView;
		private DataEntryRow NightBeginEntry;
		private DataEntryRow NightEndEntry;
		private LineSeparator LineSeparator04;
		private LinkEntry TruckNoLink;
		private LinkTask CustomColorsLink;
		private LinkTask AudioAlertLink;
		private LinkEntry AlertDurationLink;
		private LinkEntry DimChangeLevelLink;
		private LinkTask FuelTanksLink;
		private LinkTask ClearPersistentDataLink;
		private LinkTask TPMSLink;
		private LinkTask DealerOrderLink;
		private LinkEntry OdometerOffsetLink;
		private LinkEntry SpeedometerRatioLink;
		private LinkEntry TotalHoursOffsetLink;
		private LinkEntry OutsideTempOffsetLink;
		private LinkEntry GPSSpeedOffsetLink;
		private LinkEntry ElevationOffsetLink;
		private LinkEntry HeadingOffsetLink;
		private LinkEntry NotAvailableLink;
		private LinkPicker FontSizeLink;
		private LinkEntry FontSizeBaseLink;
		private LinkView TimeZoneLink;
		private StackLayout TimeZoneView;
		private DataPicker TimeZonePicker;
		private CheckBoxLeft MilitaryTimeCheckBox;
		private LinkEntry EmailAddressLink;
		private CheckBoxRight UseLocalEmailCheckBox;
		private LinkView RegisterLink;
		private StackLayout RegisterView;
		private DataEntry RegisterStoreEntry;
		private DataEntry RegisterAmazonEntry;
		private LineSeparator LineSeparator05;
		private LinkTask SendEventLogLink;
		private LinkTask ClearEventLogLink;
		private LinkTask ResetAlertsLink;
		private LinkTask ResetAppLink;
		private LinkTask TestAdapterLink;
		private LinkTask ResetAdapterLink;
		private CheckBoxRight HideStartupAlertsCheckBox;
		private CheckBoxRight HideDescriptionsCheckBox;
		private LinkView BackupRestoreLink;
		private StackLayout BackupRestoreView;
		private AppButtonRow BackupButton;
		private AppButtonRow RestoreButton;
		private LineSeparator LineSeparator06;
		private LinkTask SystemLink;
		private NavigationBar NavLayout;

		/// <summary>
		/// Every control field stays null until InitializeComponent returns, so nothing in the
		/// constructor path may touch them earlier.
		/// </summary>
		public Settings1() =>
			InitializeComponent();

		/// <summary>
		/// The title and navigation rows are Auto height, and the scroll row is Star, so the
		/// settings list gets whatever height is left over and scrolls within it. Grid.SetRow is
		/// called before each child is added. Content is assigned only at the end, once the full
		/// tree exists.
		/// </summary>
		private void InitializeComponent()
		{
			PageGrid = new Grid
			{
				RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Auto),
					new RowDefinition(GridLength.Star),
					new RowDefinition(GridLength.Auto)),
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(GridLength.Star))
			};

			// Title
			TitleLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(TitleLayout, 0);

			PageTitle = new PageTitle();
			TitleLayout.Children.Add(PageTitle);

			SettingsTitle = new RowHeader { Margin = new Thickness(0, -5, 0, 5) };
			TitleLayout.Children.Add(SettingsTitle);

			LineSeparator01 = new LineSeparator();
			TitleLayout.Children.Add(LineSeparator01);

			PageGrid.Children.Add(TitleLayout);

			// Settings list
			PageScrollView = new ScrollView
			{
				Orientation = ScrollOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill,
				IsClippedToBounds = true
			};
			Grid.SetRow(PageScrollView, 1);

			StackLayout content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill,
				Padding = new Thickness(5, 0, 0, 0)
			};

			MetricCheckBox = new CheckBoxRight();
			MetricCheckBox.Checked += Metric_Checked;
			content.Children.Add(MetricCheckBox);

			AutoConnectCheckBox = new CheckBoxRight();
			AutoConnectCheckBox.Checked += AutoConnect_Checked;
			content.Children.Add(AutoConnectCheckBox);

			AppBrightnessCheckBox = new CheckBoxRight();
			AppBrightnessCheckBox.Checked += AppBrightness_Checked;
			content.Children.Add(AppBrightnessCheckBox);

			KeepScreenOnCheckBox = new CheckBoxRight();
			KeepScreenOnCheckBox.Checked += KeepScreenOn_Checked;
			content.Children.Add(KeepScreenOnCheckBox);

			ShowEULACheckBox = new CheckBoxRight();
			ShowEULACheckBox.Checked += ShowEULA_Checked;
			content.Children.Add(ShowEULACheckBox);

			ShowLogoCheckBox = new CheckBoxRight();
			ShowLogoCheckBox.Checked += ShowLogo_Checked;
			content.Children.Add(ShowLogoCheckBox);

			ShowKeyOnOffCheckBox = new CheckBoxRight();
			ShowKeyOnOffCheckBox.Checked += ShowKeyOnOff_Checked;
			content.Children.Add(ShowKeyOnOffCheckBox);

			DemoModeCheckBox = new CheckBoxRight();
			DemoModeCheckBox.Checked += DemoMode_Checked;
			content.Children.Add(DemoModeCheckBox);

			UseGPSCheckBox = new CheckBoxRight();
			UseGPSCheckBox.Checked += UseGPS_Checked;
			content.Children.Add(UseGPSCheckBox);

			GPSIntervalLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			GPSIntervalLink.Completed += GPSIntervalEntry_Completed;
			content.Children.Add(GPSIntervalLink);

			IgnoreGPSDetectionCheckBox = new CheckBoxRight();
			IgnoreGPSDetectionCheckBox.Checked += IgnoreGPSDetection_Checked;
			content.Children.Add(IgnoreGPSDetectionCheckBox);

			UseGPSCompassCheckBox = new CheckBoxRight();
			UseGPSCompassCheckBox.Checked += UseGPSCompass_Checked;
			content.Children.Add(UseGPSCompassCheckBox);

			UseGPSSpeedCheckBox = new CheckBoxRight();
			UseGPSSpeedCheckBox.Checked += UseGPSSpeed_Checked;
			content.Children.Add(UseGPSSpeedCheckBox);

			ShowSpeedInKnotsCheckBox = new CheckBoxRight();
			ShowSpeedInKnotsCheckBox.Checked += ShowSpeedInKnots_Checked;
			content.Children.Add(ShowSpeedInKnotsCheckBox);

			ShowGoogleMapsCheckBox = new CheckBoxRight();
			ShowGoogleMapsCheckBox.Checked += ShowGoogleMaps_Checked;
			content.Children.Add(ShowGoogleMapsCheckBox);

			LockOrientationCheckBox = new CheckBoxRight();
			LockOrientationCheckBox.Checked += LockOrientation_Checked;
			content.Children.Add(LockOrientationCheckBox);

			MonitorFaultsCheckBox = new CheckBoxRight();
			MonitorFaultsCheckBox.Checked += MonitorFaults_Checked;
			content.Children.Add(MonitorFaultsCheckBox);

			// Faults
			FaultsLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			AutoEmailFaultsCheckBox = new CheckBoxRight();
			AutoEmailFaultsCheckBox.Checked += AutoEmailFaults_Checked;
			FaultsLayout.Children.Add(AutoEmailFaultsCheckBox);

			ShowInfoFaultsCheckBox = new CheckBoxRight();
			ShowInfoFaultsCheckBox.Checked += ShowInfoFaults_Checked;
			FaultsLayout.Children.Add(ShowInfoFaultsCheckBox);

			ShowFaultsOnStartupCheckBox = new CheckBoxRight();
			ShowFaultsOnStartupCheckBox.Checked += ShowFaultsOnStartup_Checked;
			FaultsLayout.Children.Add(ShowFaultsOnStartupCheckBox);

			content.Children.Add(FaultsLayout);

			ShowDashOnStartupCheckBox = new CheckBoxRight();
			ShowDashOnStartupCheckBox.Checked += ShowDashOnStartup_Checked;
			content.Children.Add(ShowDashOnStartupCheckBox);

			RetrieveVehicleDataCheckBox = new CheckBoxRight();
			RetrieveVehicleDataCheckBox.Checked += RetrieveVehicleData_Checked;
			content.Children.Add(RetrieveVehicleDataCheckBox);

			VINLink = new LinkEntry { KeyboardType = KeyboardTypes.Text };
			VINLink.Completed += VINEntry_Completed;
			content.Children.Add(VINLink);

			ShowEngineVINCheckBox = new CheckBoxRight();
			ShowEngineVINCheckBox.Checked += ShowEngineVIN_Checked;
			content.Children.Add(ShowEngineVINCheckBox);

			ShowCabBodyVINCheckBox = new CheckBoxRight();
			ShowCabBodyVINCheckBox.Checked += ShowCabBodyVIN_Checked;
			content.Children.Add(ShowCabBodyVINCheckBox);

			SaveVehicleDataCheckBox = new CheckBoxRight();
			SaveVehicleDataCheckBox.Checked += SaveVehicleData_Checked;
			content.Children.Add(SaveVehicleDataCheckBox);

			UseBT2CheckBox = new CheckBoxRight();
			UseBT2CheckBox.Checked += UseBT2_Checked;
			content.Children.Add(UseBT2CheckBox);

			DiscoveryTimeoutLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			DiscoveryTimeoutLink.Completed += DiscoveryTimeoutEntry_Completed;
			content.Children.Add(DiscoveryTimeoutLink);

			ConnectionTimeoutLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			ConnectionTimeoutLink.Completed += ConnectionTimeoutEntry_Completed;
			content.Children.Add(ConnectionTimeoutLink);

			MaxConnectAttemptsLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			MaxConnectAttemptsLink.Completed += MaxConnectAttemptsEntry_Completed;
			content.Children.Add(MaxConnectAttemptsLink);

			BluetoothRecycleAttemptLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			BluetoothRecycleAttemptLink.Completed += BluetoothRecycleAttemptEntry_Completed;
			content.Children.Add(BluetoothRecycleAttemptLink);

			RecycleBluetoothCheckBox = new CheckBoxRight();
			RecycleBluetoothCheckBox.Checked += RecycleBluetooth_Checked;
			content.Children.Add(RecycleBluetoothCheckBox);

			SignalStrengthLink = new LinkTask();
			SignalStrengthLink.Clicked += SignalStrength_Clicked;
			content.Children.Add(SignalStrengthLink);

			MinIntervalLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			MinIntervalLink.Completed += MinIntervalEntry_Completed;
			content.Children.Add(MinIntervalLink);

			PerformanceLink = new LinkView();
			content.Children.Add(PerformanceLink);

			// Performance
			PerformanceView = new StackLayout
			{
				IsVisible = false,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			Performance1Link = new LinkView { HideSeparator = true };
			PerformanceView.Children.Add(Performance1Link);

			StackLayout performance1Layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Start
			};

			Performance1CheckBox = new CheckBoxRow();
			Performance1CheckBox.Checked += Performance1_Checked;
			performance1Layout.Children.Add(Performance1CheckBox);

			Performance1IntervalEntry = new DataEntryRow { KeyboardType = KeyboardTypes.Numeric };
			Performance1IntervalEntry.Completed += Performance1IntervalEntry_Completed;
			performance1Layout.Children.Add(Performance1IntervalEntry);

			PerformanceView.Children.Add(performance1Layout);

			Performance2Link = new LinkView { HideSeparator = true };
			PerformanceView.Children.Add(Performance2Link);

			StackLayout performance2Layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Start
			};

			Performance2CheckBox = new CheckBoxRow();
			Performance2CheckBox.Checked += Performance2_Checked;
			performance2Layout.Children.Add(Performance2CheckBox);

			Performance2IntervalEntry = new DataEntryRow { KeyboardType = KeyboardTypes.Numeric };
			Performance2IntervalEntry.Completed += Performance2IntervalEntry_Completed;
			performance2Layout.Children.Add(Performance2IntervalEntry);

			PerformanceView.Children.Add(performance2Layout);

			LineSeparator02 = new LineSeparator();
			PerformanceView.Children.Add(LineSeparator02);

			content.Children.Add(PerformanceView);

			ConnectJ1939CheckBox = new CheckBoxRight();
			ConnectJ1939CheckBox.Checked += ConnectJ1939_Checked;
			content.Children.Add(ConnectJ1939CheckBox);

			ConnectJ1708CheckBox = new CheckBoxRight();
			ConnectJ1708CheckBox.Checked += ConnectJ1708_Checked;
			content.Children.Add(ConnectJ1708CheckBox);

			ConnectOBD2CheckBox = new CheckBoxRight();
			ConnectOBD2CheckBox.Checked += ConnectOBD2_Checked;
			content.Children.Add(ConnectOBD2CheckBox);

			OBD2OdometerLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			OBD2OdometerLink.Completed += OBD2OdometerEntry_Completed;
			content.Children.Add(OBD2OdometerLink);

			OBD2TotalHoursLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			OBD2TotalHoursLink.Completed += OBD2TotalHoursEntry_Completed;
			content.Children.Add(OBD2TotalHoursLink);

			OptimizeDataRetrievalCheckBox = new CheckBoxRight();
			OptimizeDataRetrievalCheckBox.Checked += OptimizeDataRetrieval_Checked;
			content.Children.Add(OptimizeDataRetrievalCheckBox);

			QueueAdapterDataCheckBox = new CheckBoxRight();
			QueueAdapterDataCheckBox.Checked += QueueAdapterData_Checked;
			content.Children.Add(QueueAdapterDataCheckBox);

			LedBrightnessLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			LedBrightnessLink.Completed += LedBrightnessEntry_Completed;
			content.Children.Add(LedBrightnessLink);

			SleepModeCheckBox = new CheckBoxRight();
			SleepModeCheckBox.Checked += SleepMode_Checked;
			content.Children.Add(SleepModeCheckBox);

			SecurityLink = new LinkView();
			content.Children.Add(SecurityLink);

			// Security
			SecurityView = new StackLayout
			{
				IsVisible = false,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			SecureDeviceCheckBox = new CheckBoxLeft { HideSeparator = true };
			SecureDeviceCheckBox.Checked += SecureDevice_Checked;
			SecurityView.Children.Add(SecureDeviceCheckBox);

			SecureAdapterCheckBox = new CheckBoxLeft { HideSeparator = true };
			SecureAdapterCheckBox.Checked += SecureAdapter_Checked;
			SecurityView.Children.Add(SecureAdapterCheckBox);

			SecureUserLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			SecurityNameEntry = new DataEntry { KeyboardType = KeyboardTypes.Text };
			SecurityNameEntry.Completed += SecurityEntry_Completed;
			SecureUserLayout.Children.Add(SecurityNameEntry);

			SecurityPasswordEntry = new DataEntry { KeyboardType = KeyboardTypes.Text };
			SecurityPasswordEntry.Completed += SecurityEntry_Completed;
			SecureUserLayout.Children.Add(SecurityPasswordEntry);

			SecurityView.Children.Add(SecureUserLayout);

			LineSeparator03 = new LineSeparator { Padding = new Thickness(0, 5, 0, 0) };
			SecurityView.Children.Add(LineSeparator03);

			content.Children.Add(SecurityView);

			IgnoreDEFCheckBox = new CheckBoxRight();
			IgnoreDEFCheckBox.Checked += IgnoreDEF_Checked;
			content.Children.Add(IgnoreDEFCheckBox);

			IgnoreTransDataCheckBox = new CheckBoxRight();
			IgnoreTransDataCheckBox.Checked += IgnoreTransData_Checked;
			content.Children.Add(IgnoreTransDataCheckBox);

			ShowTorqueCheckBox = new CheckBoxRight();
			ShowTorqueCheckBox.Checked += ShowTorque_Checked;
			content.Children.Add(ShowTorqueCheckBox);

			MaxTorqueLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			MaxTorqueLink.Completed += MaxTorqueEntry_Completed;
			content.Children.Add(MaxTorqueLink);

			NightModeLink = new LinkView();
			NightModeLink.Clicked += NightMode_Clicked;
			content.Children.Add(NightModeLink);

			// Night mode
			NightModeView = new StackLayout
			{
				IsVisible = false,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			LightSensorCheckBox = new CheckBoxLeft { HideSeparator = true };
			LightSensorCheckBox.Checked += LightSensor_Checked;
			NightModeView.Children.Add(LightSensorCheckBox);

			TimeNightModeCheckBox = new CheckBoxLeft { HideSeparator = true };
			TimeNightModeCheckBox.Checked += TimeNightMode_Checked;
			NightModeView.Children.Add(TimeNightModeCheckBox);

			ManualNightModeCheckBox = new CheckBoxLeft { HideSeparator = true };
			ManualNightModeCheckBox.Checked += ManualNightMode_Checked;
			NightModeView.Children.Add(ManualNightModeCheckBox);

			LightSensorView = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			LightSensorCurrent = new DataText { PrefixWidthPercent = 40 };
			LightSensorView.Children.Add(LightSensorCurrent);

			LightSensorLevelEntry = new DataEntryRow { KeyboardType = KeyboardTypes.Numeric, PrefixWidthPercent = 40 };
			LightSensorLevelEntry.Completed += LightSensorLevelEntry_Completed;
			LightSensorView.Children.Add(LightSensorLevelEntry);

			LightSensorQueueSizeEntry = new DataEntryRow { KeyboardType = KeyboardTypes.Numeric, PrefixWidthPercent = 40 };
			LightSensorQueueSizeEntry.Completed += LightSensorQueueSizeEntry_Completed;
			LightSensorView.Children.Add(LightSensorQueueSizeEntry);

			NightModeView.Children.Add(LightSensorView);

			TimeNightModeView = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Start
			};

			NightBeginEntry = new DataEntryRow { KeyboardType = KeyboardTypes.Text, PrefixWidthPercent = 35 };
			NightBeginEntry.Completed += NightModeEntry_Completed;
			TimeNightModeView.Children.Add(NightBeginEntry);

			NightEndEntry = new DataEntryRow { KeyboardType = KeyboardTypes.Text, PrefixWidthPercent = 35 };
			NightEndEntry.Completed += NightModeEntry_Completed;
			TimeNightModeView.Children.Add(NightEndEntry);

			NightModeView.Children.Add(TimeNightModeView);

			LineSeparator04 = new LineSeparator();
			NightModeView.Children.Add(LineSeparator04);

			content.Children.Add(NightModeView);

			TruckNoLink = new LinkEntry { KeyboardType = KeyboardTypes.Text };
			TruckNoLink.Completed += TruckNoEntry_Completed;
			content.Children.Add(TruckNoLink);

			CustomColorsLink = new LinkTask();
			CustomColorsLink.Clicked += CustomColors_Clicked;
			content.Children.Add(CustomColorsLink);

			AudioAlertLink = new LinkTask();
			AudioAlertLink.Clicked += AudioAlert_Clicked;
			content.Children.Add(AudioAlertLink);

			AlertDurationLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			AlertDurationLink.Completed += AlertDurationEntry_Completed;
			content.Children.Add(AlertDurationLink);

			DimChangeLevelLink = new LinkEntry { KeyboardType = KeyboardTypes.Numeric };
			DimChangeLevelLink.Completed += DimChangeLevelEntry_Completed;
			content.Children.Add(DimChangeLevelLink);

			FuelTanksLink = new LinkTask();
			FuelTanksLink.Clicked += FuelTanks_Clicked;
			content.Children.Add(FuelTanksLink);

			ClearPersistentDataLink = new LinkTask();
			ClearPersistentDataLink.Clicked += ClearPersistentData_Clicked;
			content.Children.Add(ClearPersistentDataLink);

			TPMSLink = new LinkTask();
			TPMSLink.Clicked += TPMS_Clicked;
			content.Children.Add(TPMSLink);

			DealerOrderLink = new LinkTask();
			DealerOrderLink.Clicked += DealerOrder_Clicked;
			content.Children.Add(DealerOrderLink);

			OdometerOffsetLink = new LinkEntry { KeyboardType = KeyboardTypes.NumericMinusSign };
			OdometerOffsetLink.Completed += OdometerOffsetEntry_Completed;
			content.Children.Add(OdometerOffsetLink);

			SpeedometerRatioLink = new LinkEntry { KeyboardType = KeyboardTypes.NumericMinusSign };
			SpeedometerRatioLink.Completed += SpeedometerRatioEntry_Completed;
			content.Children.Add(SpeedometerRatioLink);

			TotalHoursOffsetLink = new LinkEntry { KeyboardType = KeyboardTypes.NumericMinusSign };
			TotalHoursOffsetLink.Completed += TotalHoursOffsetEntry_Completed;
			content.Children.Add(TotalHoursOffsetLink);

			OutsideTempOffsetLink = new LinkEntry { KeyboardType = KeyboardTypes.NumericMinusSign };
			OutsideTempOffsetLink.Completed += OutsideTempOffsetEntry_Completed;
			content.Children.Add(OutsideTempOffsetLink);

			GPSSpeedOffsetLink = new LinkEntry { KeyboardType = KeyboardTypes.NumericMinusSign };
			GPSSpeedOffsetLink.Completed += GPSSpeedOffsetEntry_Completed;
			content.Children.Add(GPSSpeedOffsetLink);

			ElevationOffsetLink = new LinkEntry { KeyboardType = KeyboardTypes.NumericMinusSign };
			ElevationOffsetLink.Completed += ElevationOffsetEntry_Completed;
			content.Children.Add(ElevationOffsetLink);

			HeadingOffsetLink = new LinkEntry { KeyboardType = KeyboardTypes.NumericMinusSign };
			HeadingOffsetLink.Completed += HeadingOffsetEntry_Completed;
			content.Children.Add(HeadingOffsetLink);

			NotAvailableLink = new LinkEntry { KeyboardType = KeyboardTypes.Text };
			NotAvailableLink.Completed += NotAvailableEntry_Completed;
			content.Children.Add(NotAvailableLink);

			FontSizeLink = new LinkPicker { WidthPercent = 25 };
			FontSizeLink.SelectedIndexChanged += FontSize_SelectedIndexChanged;
			content.Children.Add(FontSizeLink);

			FontSizeBaseLink = new LinkEntry { KeyboardType = KeyboardTypes.NumericMinusSign };
			FontSizeBaseLink.Completed += FontSizeBaseEntry_Completed;
			content.Children.Add(FontSizeBaseLink);

			TimeZoneLink = new LinkView();
			content.Children.Add(TimeZoneLink);

			// Time zone
			TimeZoneView = new StackLayout
			{
				IsVisible = false,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			TimeZonePicker = new DataPicker { WidthPercent = 25, HorizontalOptions = LayoutOptions.Start };
			TimeZonePicker.SelectedIndexChanged += TimeZone_SelectedIndexChanged;
			TimeZoneView.Children.Add(TimeZonePicker);

			MilitaryTimeCheckBox = new CheckBoxLeft();
			MilitaryTimeCheckBox.Checked += MilitaryTime_Checked;
			TimeZoneView.Children.Add(MilitaryTimeCheckBox);

			content.Children.Add(TimeZoneView);

			EmailAddressLink = new LinkEntry { KeyboardType = KeyboardTypes.Text };
			EmailAddressLink.Completed += EmailAddressEntry_Completed;
			content.Children.Add(EmailAddressLink);

			UseLocalEmailCheckBox = new CheckBoxRight();
			UseLocalEmailCheckBox.Checked += UseLocalEmail_Checked;
			content.Children.Add(UseLocalEmailCheckBox);

			RegisterLink = new LinkView();
			RegisterLink.Clicked += Register_Clicked;
			content.Children.Add(RegisterLink);

			// Registration
			RegisterView = new StackLayout
			{
				IsVisible = false,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			RegisterStoreEntry = new DataEntry { KeyboardType = KeyboardTypes.Text };
			RegisterStoreEntry.Completed += RegisterStoreEntry_Completed;
			RegisterView.Children.Add(RegisterStoreEntry);

			RegisterAmazonEntry = new DataEntry { KeyboardType = KeyboardTypes.Text };
			RegisterAmazonEntry.Completed += RegisterAmazonEntry_Completed;
			RegisterView.Children.Add(RegisterAmazonEntry);

			LineSeparator05 = new LineSeparator { Padding = new Thickness(0, 5, 0, 0) };
			RegisterView.Children.Add(LineSeparator05);

			content.Children.Add(RegisterView);

			SendEventLogLink = new LinkTask();
			SendEventLogLink.Clicked += SendEventLog_Clicked;
			content.Children.Add(SendEventLogLink);

			ClearEventLogLink = new LinkTask();
			ClearEventLogLink.Clicked += ClearEventLog_Clicked;
			content.Children.Add(ClearEventLogLink);

			ResetAlertsLink = new LinkTask();
			ResetAlertsLink.Clicked += ResetAlerts_Clicked;
			content.Children.Add(ResetAlertsLink);

			ResetAppLink = new LinkTask();
			ResetAppLink.Clicked += ResetApp_Clicked;
			content.Children.Add(ResetAppLink);

			TestAdapterLink = new LinkTask();
			TestAdapterLink.Clicked += TestAdapter_Clicked;
			content.Children.Add(TestAdapterLink);

			ResetAdapterLink = new LinkTask();
			ResetAdapterLink.Clicked += ResetAdapter_Clicked;
			content.Children.Add(ResetAdapterLink);

			HideStartupAlertsCheckBox = new CheckBoxRight();
			HideStartupAlertsCheckBox.Checked += HideStartupAlerts_Checked;
			content.Children.Add(HideStartupAlertsCheckBox);

			HideDescriptionsCheckBox = new CheckBoxRight();
			HideDescriptionsCheckBox.Checked += HideDescriptions_Checked;
			content.Children.Add(HideDescriptionsCheckBox);

			BackupRestoreLink = new LinkView();
			content.Children.Add(BackupRestoreLink);

			// Backup and restore
			BackupRestoreView = new StackLayout
			{
				IsVisible = false,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Fill
			};

			BackupButton = new AppButtonRow
			{
				Color = ButtonColors.Green,
				WidthPercent = 40,
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness(0, 5, 0, 5)
			};
			BackupButton.Clicked += BackupButton_Clicked;
			BackupRestoreView.Children.Add(BackupButton);

			RestoreButton = new AppButtonRow
			{
				Color = ButtonColors.Blue,
				WidthPercent = 40,
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness(0, 5, 0, 5)
			};
			RestoreButton.Clicked += RestoreButton_Clicked;
			BackupRestoreView.Children.Add(RestoreButton);

			LineSeparator06 = new LineSeparator { Padding = new Thickness(0, 5, 0, 0) };
			BackupRestoreView.Children.Add(LineSeparator06);

			content.Children.Add(BackupRestoreView);

			SystemLink = new LinkTask();
			SystemLink.Clicked += System_Clicked;
			content.Children.Add(SystemLink);

			PageScrollView.Content = content;
			PageGrid.Children.Add(PageScrollView);

			// Navigation
			NavLayout = new NavigationBar();
			Grid.SetRow(NavLayout, 2);
			PageGrid.Children.Add(NavLayout);

			Content = PageGrid;
		}
	}
}
