using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Controls;

namespace FennoVan
{
	/// <summary>
	/// The App Settings page: fills the controls built in Settings1.xaml.cs with their texts and
	/// values, and saves each change into App.Settings.Data.
	/// </summary>
	public partial class Settings1
	{
		/// <summary>
		/// Set by any edit that must reach the adapter, and sent once in OnNavigate while connected.
		/// Reset on each start.
		/// </summary>
		private bool UpdateAdapterVariables;

		/// <summary>
		/// Holds FontSizeLink.Picker and is assigned only while that picker is still empty, inside
		/// the first-show block of ShowPage. ShowPage's SelectedIndex assignment and
		/// FontSize_SelectedIndexChanged both use it, so it must be set before either of them runs.
		/// </summary>
		private DataPicker FontSizePicker;

		/// <summary>
		/// These tokens are replaced inside localized texts with current values or limits.
		/// </summary>
		private const string MetricToken = "#Metric#";
		/// <summary>
		/// Each token appears inside a localized text, and the matching Replace call puts a title,
		/// a limit or a current value in its place before the text is shown.
		/// </summary>
		private const string EngineStatusToken = "#EngineStatus#";
		private const string RetrieveVehicleDataToken = "#RetrieveVehicleData#";
		private const string SecurityToken = "#Security#";
		private const string DefaultGPSIntervalToken = "#DefaultGPSInterval#";
		private const string MinGPSIntervalToken = "#MinGPSInterval#";
		private const string DiscoveryTimeoutMaxToken = "#DiscoveryTimeoutMax#";
		private const string DiscoveryTimeoutMinToken = "#DiscoveryTimeoutMin#";
		private const string ConnectionTimeoutMaxToken = "#ConnectionTimeoutMax#";
		private const string ConnectionTimeoutMinToken = "#ConnectionTimeoutMin#";
		private const string MinPerformanceIntervalToken = "#MinPerformanceInterval#";
		private const string MaxPerformanceIntervalToken = "#MaxPerformanceInterval#";
		private const string LightSensorLevelToken = "#LightSensorLeve#";
		private const string LightSensorQueueSizeToken = "#LightSensorQueueSize#";
		private const string SilentBackgroundToken = "#SilentBackground#";
		private const string AlertDurationToken = "#AlertDuration#";
		private const string DimChangeLevelToken = "#DimChangeLevel#";
		private const string CurrentDimLevelToken = "#CurrentDimLevel#";
		private const string MinSpeedometerRatioToken = "#MinSpeedometerRatio#";
		private const string MaxSpeedometerRatioToken = "#MaxSpeedometerRatio#";
		private const string EventLogMaxSizeToken = "#EventLogMaxSize#";
		private const string GotItToken = "#GotIt#";
		private const string RemindMeToken = "#RemindMe#";
		private const string FileNameToken = "#FileName#";
		private const string FriendlyNameToken = "#FriendlyName#";

		/// <summary>
		/// Defaults and limits that the setting texts name.
		/// </summary>
		private const int DefaultGPSInterval = 1;
		/// <summary>
		/// GPSInterval_Edit refuses positive intervals below this, and its alert names the limit
		/// through MinGPSIntervalToken.
		/// </summary>
		private const int MinGPSInterval = 1;
		/// <summary>
		/// The floor SetMinimumInterval raises the minimum interval to when fault monitoring or
		/// vehicle data retrieval is turned on; a saved interval of 300 or more is left alone.
		/// </summary>
		private const int DefaultMinInterval = 300;
		/// <summary>
		/// Replaces a zero light sensor level entry.
		/// </summary>
		private const int LightSensorLevelDefault = 10;
		private const int LightSensorQueueSizeDefault = 10;
		/// <summary>
		/// Replaces a zero alert duration, and the row's text names it through AlertDurationToken.
		/// </summary>
		private const int AlertDurationDefault = 10;
		/// <summary>
		/// SpeedometerRatio_Edit accepts ratios from 0.5 to 2.0, both ends included, and names both
		/// limits in its error text.
		/// </summary>
		private const double MinSpeedometerRatio = 0.5;
		private const double MaxSpeedometerRatio = 2.0;
		/// <summary>
		/// The font size base entry accepts -10 to 20, both ends included.
		/// </summary>
		private const int MinFontSizeBase = -10;
		private const int MaxFontSizeBase = 20;
		/// <summary>
		/// Stands in for an empty Not Available entry, so that text is never saved empty.
		/// </summary>
		private const string NotAvailableDefault = "NA";



		// Page Events

		public override async Task<bool> OnStart()
		{
			// The flag below is reset only after the base start succeeds; a false from the base
			// stops the start at once.
			if (!await base.OnStart())
				return false;

			// Cleared at each start so adapter changes from an earlier visit are not sent again
			// when this visit navigates away.
			UpdateAdapterVariables = false;

			return true;
		}

		public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
		{
			// Coming back from a page opened here keeps the scroll position, so the user keeps
			// their place in the list.
			IsPageReturning = false;
			// Any previous page not listed here leaves IsPageReturning false, which makes ShowPage
			// scroll the list back to the top.
			switch (App.PreviousAppPage)
			{
				case App.Pages.Settings2:
				case App.Pages.Settings3:
				case App.Pages.AppColors:
				case App.Pages.AudioAlerts:
				case App.Pages.FuelTanks:
				case App.Pages.TPMSConfig:
				case App.Pages.DealerOrder:
				case App.Pages.SignalStrength:
					IsPageReturning = true;
					break;
			}

			return await base.OnAppearingAsync(SetBackgroundColor);
		}

		/// <summary>
		/// Open views are closed and every numeric entry is checked before leaving; a failed edit
		/// keeps the user on the page. Adapter settings changed while connected are sent once.
		/// </summary>
		public override async Task<bool> OnNavigate()
		{
			// Runs before the entry checks, so the expandable views are closed even when a check
			// fails and navigation stops.
			ClosePage();

			// A false cancels the navigation; the failing edit method has already shown its alert
			// or refocused the entry. In that case nothing is sent to the adapter either.
			if (!await EditPage())
				return false;

			// While disconnected the flag is simply dropped; the changed values themselves remain
			// in App.Settings.Data.
			if (UpdateAdapterVariables && App.IsConnected)
			{
				// The adapter's firmware version picks which form of the variables message is
				// sent.
				if (Adapter.IsFWVersion_4_0_Plus)
					await App.CommData.SendAdapterVariables4();
				else
					await App.CommData.SendAdapterVariables3();
			}

			// The base navigation runs only after every entry check passed and any adapter send
			// has finished.
			await base.OnNavigate();

			return true;
		}

		public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
		{
			// The round trip through the Reload page shows this same page again; its controls are
			// built anew, as they read some settings (Hide Descriptions) only when built.
			if (IsReloadingPage)
				InitializeComponent();

			// This page and its own scroll view are passed instead of the parameters, and the
			// scroll choice comes from IsPageReturning, set in OnAppearingAsync, rather than from
			// the caller's ScrollToTop.
			await base.ShowPage(this, this.PageScrollView, !IsPageReturning);

			// The vehicle type fills App.VehicleToken in many of the texts below; some texts use
			// it lowercased.
			string Vehicle = App.VehicleType;

			PageTitle.SetProperties(Title);

			// Every row below is filled from the saved settings each time the page is shown, so a
			// value changed elsewhere shows here on the next visit.
			SettingsTitle.SetProperties(Language.Base.Settings_AppTitle);

			// General

			MetricCheckBox.SetProperties(App.Settings.Data.Metric, Language.Base.Settings_Metric, Language.Base.Settings_MetricText, "");

			AutoConnectCheckBox.SetProperties(App.Settings.Data.AutoConnect, Language.Base.Settings_AutoConnect, Language.Base.Settings_AutoConnectText, "");

			AppBrightnessCheckBox.SetProperties(App.Settings.Data.AppBrightness, Language.Base.Settings_AppBrightness, Language.Base.Settings_AppBrightnessText, "");

			KeepScreenOnCheckBox.SetProperties(App.Settings.Data.KeepScreenOn, Language.Base.Settings_KeepScreenOn, Language.Base.Settings_KeepScreenOnText, "");

			ShowEULACheckBox.SetProperties(App.Settings.Data.ShowEULA, Language.Base.Settings_ShowEULA, Language.Base.Settings_ShowEULAText, "");

			ShowLogoCheckBox.SetProperties(App.Settings.Data.ShowLogo, Language.Base.Settings_ShowLogo, Language.Base.Settings_ShowLogoText, "");

			ShowKeyOnOffCheckBox.SetProperties(App.Settings.Data.ShowKeyOnOff, Language.Base.Settings_ShowKeyOnOff, Language.Base.Settings_ShowKeyOnOffText, "");

			DemoModeCheckBox.SetProperties(App.Settings.Data.IsDemoMode, Language.Base.Settings_DemoMode, Language.Base.Settings_DemoModeText, "");

			// GPS

			UseGPSCheckBox.SetProperties(App.Settings.Data.UseGPS, Language.Base.Settings_UseGPS, Language.Base.Settings_UseGPSText, "");

			// The GPS interval text names the default that a zero entry picks.
			GPSIntervalLink.SetProperties(Language.Base.Settings_GPSInterval, Language.Base.Settings_GPSIntervalText.Replace(DefaultGPSIntervalToken, DefaultGPSInterval.ToString()), App.Settings.Data.GPSInterval);

			IgnoreGPSDetectionCheckBox.SetProperties(App.Settings.Data.IgnoreGPSDetection, Language.Base.Settings_IgnoreGPSDetection, Language.Base.Settings_IgnoreGPSDetectionText, "");

			UseGPSCompassCheckBox.SetProperties(App.Settings.Data.UseGPSCompass, Language.Base.Settings_UseGPSCompass, Language.Base.Settings_UseGPSCompassText, "");

			UseGPSSpeedCheckBox.SetProperties(App.Settings.Data.UseGPSSpeed, Language.Base.Settings_UseGPSSpeed, Language.Base.Settings_UseGPSSpeedText, "");

			ShowSpeedInKnotsCheckBox.SetProperties(App.Settings.Data.ShowSpeedInKnots, Language.Base.Settings_ShowSpeedInKnots, Language.Base.Settings_ShowSpeedInKnotsText, "");

			ShowGoogleMapsCheckBox.SetProperties(App.Settings.Data.ShowGoogleMaps, Language.Base.Settings_ShowGoogleMaps, Language.Base.Settings_ShowGoogleMapsText, "");

			LockOrientationCheckBox.SetProperties(App.Settings.Data.LockOrientation, Language.Base.Settings_LockOrientation, Language.Base.Settings_LockOrientationText, "");

			// Faults

			MonitorFaultsCheckBox.SetProperties(App.Settings.Data.MonitorFaults, Language.Base.Settings_MonitorFaults, Language.Base.Settings_MonitorFaultsText, "");

			AutoEmailFaultsCheckBox.SetProperties(App.Settings.Data.AutoEmailFaults, Language.Base.Settings_AutoEmailFaults, Language.Base.Settings_AutoEmailFaultsText, "");

			ShowInfoFaultsCheckBox.SetProperties(App.Settings.Data.ShowInfoFaults, Language.Base.Settings_ShowShowInfoFaults, Language.Base.Settings_ShowShowInfoFaultsText, "");

			ShowFaultsOnStartupCheckBox.SetProperties(App.Settings.Data.ShowFaultsOnStartup, Language.Base.Settings_ShowFaultsOnStartup, Language.Base.Settings_ShowFaultsOnStartupText, "");

			// The dependent fault options are shown only while fault monitoring is on;
			// MonitorFaults_Checked keeps this in step when the box changes.
			FaultsLayout.IsVisible = App.Settings.Data.MonitorFaults;

			ShowDashOnStartupCheckBox.SetProperties(App.Settings.Data.ShowDashOnStartup, Language.Base.Settings_ShowDashOnStartup, Language.Base.Settings_ShowDashOnStartupText, "");

			// Vehicle info

			RetrieveVehicleDataCheckBox.SetProperties(!App.Settings.Data.IgnoreVehicleData, Language.Base.Settings_RetrieveVehicleData.Replace(App.VehicleToken, Vehicle), Language.Base.Settings_RetrieveVehicleDataText.Replace(App.VehicleToken, Vehicle), "");

			// The VIN row shows the saved VIN of whichever source ShowCabBodyVIN selects, with NA
			// shown as an empty entry.
			VINLink.SetProperties(Language.Base.Settings_VehicleVIN.Replace(App.VehicleToken, Vehicle), Language.Base.Settings_VehicleVINText.Replace(App.VehicleToken, Vehicle.ToLower()), GetSavedVIN());

			ShowEngineVINCheckBox.SetProperties(App.Settings.Data.ShowEngineVIN, Language.Base.Settings_ShowEngineVIN, Language.Base.Settings_ShowEngineVINText.Replace(App.VehicleToken, Vehicle), "");

			ShowCabBodyVINCheckBox.SetProperties(App.Settings.Data.ShowCabBodyVIN, Language.Base.Settings_ShowCabBodyVIN.Replace(App.VehicleToken, Vehicle), Language.Base.Settings_ShowCabBodyVINText.Replace(App.VehicleToken, Vehicle), "");

			// The save text carries the Retrieve Vehicle Data title, itself with the vehicle type
			// filled in, in place of RetrieveVehicleDataToken, so the two rows refer to each other
			// by their shown names.
			SaveVehicleDataCheckBox.SetProperties(App.Settings.Data.SaveVehicleData, Language.Base.Settings_SaveVehicleInfo.Replace(App.VehicleToken, Vehicle), Language.Base.Settings_SaveVehicleInfoText.Replace(App.VehicleToken, Vehicle.ToLower()).Replace(RetrieveVehicleDataToken, Language.Base.Settings_RetrieveVehicleData.Replace(App.VehicleToken, Vehicle)), "");

			// Bluetooth

			UseBT2CheckBox.SetProperties(App.Settings.Data.UseBT2, Language.Base.Settings_UseBT2, Language.Base.Settings_UseBT2Text + " " + Language.Base.Settings_ResetBTText.Replace(SecurityToken, Language.Base.Settings_Security), "");

			// A zero entry restores Adapter.DiscoveryTimeoutMax, which this text names.
			DiscoveryTimeoutLink.SetProperties(Language.Base.Settings_DiscoveryTimeout, Language.Base.Settings_DiscoveryTimeoutText.Replace(DiscoveryTimeoutMaxToken, Adapter.DiscoveryTimeoutMax.ToString()), App.Settings.Data.DiscoveryTimeout);

			ConnectionTimeoutLink.SetProperties(Language.Base.Settings_ConnectionTimeout, Language.Base.Settings_ConnectionTimeoutText.Replace(ConnectionTimeoutMaxToken, Adapter.ConnectionTimeoutMax.ToString()), App.Settings.Data.ConnectionTimeout);

			// These two attempt counts are kept in step: the recycle attempt must stay below the
			// maximum attempts, as both edit methods check.
			MaxConnectAttemptsLink.SetProperties(Language.Base.Settings_MaxConnectAttempts, Language.Base.Settings_MaxConnectAttemptsText, App.Settings.Data.MaxConnectAttempts);

			BluetoothRecycleAttemptLink.SetProperties(Language.Base.Settings_BluetoothRecycleAttempt, Language.Base.Settings_BluetoothRecycleAttemptText, App.Settings.Data.BluetoothRecycleAttempt);

			RecycleBluetoothCheckBox.SetProperties(App.Settings.Data.RecycleBluetooth, Language.Base.Settings_RecycleBluetooth, Language.Base.Settings_RecycleBluetoothText, "");

			// Rows given null have no value entry; they act as links to other pages or actions.
			SignalStrengthLink.SetProperties(Language.Base.Settings_SignalStrength, Language.Base.Settings_SignalStrengthText, null);

			// Adapter data

			MinIntervalLink.SetProperties(Language.Base.Settings_MinInterval, Language.Base.Settings_MinIntervalText, App.Settings.Data.MinInterval);

			// ViewLayout attaches the expandable view that holds both performance modes; ClosePage
			// closes it again.
			PerformanceLink.ViewLayout = PerformanceView;

			PerformanceLink.SetProperties(Language.Base.Settings_Performance, Language.Base.Settings_PerformanceText);

			Performance1Link.SetProperties(Language.Base.Settings_Performance1, Language.Base.Settings_Performance1Text);

			Performance1CheckBox.SetProperties(App.Settings.Data.IsPerformanceModeOn1, Language.Base.Settings_PerformanceIntervalText);

			// Example: with mode 1 on and a saved PerformanceInterval of 250, entry 1 shows 250
			// while entry 2, whose mode is off, shows App.PerformanceInterval2Default.
			Performance1IntervalEntry.SetProperties(GetPerformanceInterval(App.Settings.Data.IsPerformanceModeOn1, App.PerformanceInterval1Default), "", Language.Base.Settings_PerformanceInterval_Milliseconds);

			Performance2Link.SetProperties(Language.Base.Settings_Performance2, Language.Base.Settings_Performance2Text);

			Performance2CheckBox.SetProperties(App.Settings.Data.IsPerformanceModeOn2, Language.Base.Settings_PerformanceIntervalText);

			Performance2IntervalEntry.SetProperties(GetPerformanceInterval(App.Settings.Data.IsPerformanceModeOn2, App.PerformanceInterval2Default), "", Language.Base.Settings_PerformanceInterval_Milliseconds);

			// Data buses

			ConnectJ1939CheckBox.SetProperties(!App.Settings.Data.IgnoreJ1939, Language.Base.Settings_ConnectJ1939, Language.Base.Settings_ConnectJ1939Text.Replace(App.VehicleToken, Vehicle.ToLower()), "");

			// The bus boxes show the inverse of the Ignore flags: a checked box means the bus is
			// read.
			ConnectJ1708CheckBox.SetProperties(!App.Settings.Data.IgnoreJ1708, Language.Base.Settings_ConnectJ1708, Language.Base.Settings_ConnectJ1708Text.Replace(App.VehicleToken, Vehicle.ToLower()), "");

			ConnectOBD2CheckBox.SetProperties(!App.Settings.Data.IgnoreOBD2, Language.Base.Settings_ConnectOBD2, Language.Base.Settings_ConnectOBD2Text, "");

			// The OBD-II odometer and total hours rows are hidden by SetIgnoreBuses when OBD-II is
			// ignored.
			OBD2OdometerLink.SetProperties(Language.Base.Settings_OBD2Odometer, Language.Base.Settings_OBD2OdometerText, App.Settings.Data.OBD2Odometer);

			OBD2TotalHoursLink.SetProperties(Language.Base.Settings_OBD2TotalHours, Language.Base.Settings_OBD2TotalHoursText, App.Settings.Data.OBD2TotalHours);

			OptimizeDataRetrievalCheckBox.SetProperties(App.Settings.Data.OptimizeDataRetrieval, Language.Base.Settings_OptimizeDataRetrieval, Language.Base.Settings_OptimizeDataRetrievalText, "");

			QueueAdapterDataCheckBox.SetProperties(App.Settings.Data.QueueAdapterData, Language.Base.Settings_QueueAdapterData, Language.Base.Settings_QueueAdapterDataText, "");

			// The LED brightness is a percent, checked against 1 to 100 by LedBrightness_Edit.
			LedBrightnessLink.SetProperties(Language.Base.Settings_LedBrightness, Language.Base.Settings_LedBrightnessText, App.Settings.Data.LedBrightness);

			// Only WakeOnApp checks the box; any other saved sleep mode shows it clear, and
			// SleepMode_Checked writes back either WakeOnApp or NoSleep.
			SleepModeCheckBox.SetProperties(App.Settings.Data.SleepMode == SleepModes.WakeOnApp, Language.Base.Settings_AllowSleep, Language.Base.Settings_AllowSleepText, "");

			// Security

			SecurityLink.ViewLayout = SecurityView;

			SecurityLink.SetProperties(Language.Base.Settings_Security, Language.Base.Settings_SecurityText);

			SecureDeviceCheckBox.SetProperties(App.Settings.Data.SecureDevice, Language.Base.Settings_SecurityDevice);

			SecureAdapterCheckBox.SetProperties(App.Settings.Data.SecureAdapter, Language.Base.Settings_SecurityAdapter);

			// The name and password are held only as one encrypted value; DecryptUserNamePassword
			// fills these two locals, which start empty.
			string UserName = "";
			string Password = "";
			Encryption.DecryptUserNamePassword(ref UserName, ref Password);

			SecurityNameEntry.SetProperties(UserName, Language.Base.Settings_SecurityUserName);

			SecurityPasswordEntry.SetProperties(Password, Language.Base.Settings_SecurityPassword);

			// Vehicle data

			IgnoreDEFCheckBox.SetProperties(App.Settings.Data.IgnoreDEF, Language.Base.Settings_IgnoreDEF, Language.Base.Settings_IgnoreDEFText.Replace(App.VehicleToken, Vehicle.ToLower()), "");

			IgnoreTransDataCheckBox.SetProperties(App.Settings.Data.IgnoreTransData, Language.Base.Settings_IgnoreTransData, Language.Base.Settings_IgnoreTransDataText.Replace(App.VehicleToken, Vehicle.ToLower()), "");

			// Both torque texts name the Max Torque row by its localized title through
			// App.MaxTorqueToken.
			ShowTorqueCheckBox.SetProperties(App.Settings.Data.ShowTorque, Language.Base.Settings_ShowTorque, Language.Base.Settings_ShowTorqueText.Replace(App.MaxTorqueToken, Language.Base.Settings_MaxTorque), "");

			MaxTorqueLink.SetProperties(Language.Base.Settings_MaxTorque, Language.Base.Settings_MaxTorqueText.Replace(App.MaxTorqueToken, Language.Base.Settings_MaxTorque), App.Settings.Data.MaxTorque);

			// Night mode

			NightModeLink.ViewLayout = NightModeView;

			NightModeLink.SetProperties(Language.Base.Settings_NightMode, Language.Base.Settings_NightModeText);

			LightSensorCheckBox.SetProperties(App.Settings.Data.IsLightSensorMode, Language.Base.Settings_LightSensor);

			// The three night mode boxes are loaded as saved; their handlers keep at most one of
			// them checked.
			TimeNightModeCheckBox.SetProperties(App.Settings.Data.IsTimeNightMode, Language.Base.Settings_NightModeTime, Language.Base.Settings_NightModeTimeText);

			ManualNightModeCheckBox.SetProperties(App.Settings.Data.IsManualNightMode, Language.Base.Settings_NightModeManual, Language.Base.Settings_NightModeManualText);

			// The light sensor option is offered only when the device has one.
			LightSensorCheckBox.IsVisible = App.LightSensor != null && App.LightSensor.IsAvailable;

			// Shows the sensor's current average, or the Not Available text before readings
			// arrive.
			ShowLightSensorCurrent();

			// The sensor level and queue size entries are not part of EditPage; each saves only
			// when its own entry is completed.
			LightSensorLevelEntry.SetProperties(App.Settings.Data.LightSensorLevel, Language.Base.Settings_LightSensorLevel);

			LightSensorQueueSizeEntry.SetProperties(App.Settings.Data.LightSensorQueueSize, Language.Base.Settings_LightSensorQueueSize);

			// The saved begin and end times are shown from their Ticks in 12 or 24 hour form, as
			// IsMilitaryTime chooses.
			NightBeginEntry.SetProperties(GetNightTimeText(App.Settings.Data.NightBeginTime.Ticks), Language.Base.Settings_NightBegin);

			NightEndEntry.SetProperties(GetNightTimeText(App.Settings.Data.NightEndTime.Ticks), Language.Base.Settings_NightEnd);

			// Called after the night mode boxes are set, since the sensor and time views follow
			// their checked state.
			SetNightModeViews();

			// App

			TruckNoLink.SetProperties(Language.Base.Settings_TruckNo, Language.Base.Settings_TruckNoText, App.Settings.Data.TruckNo);

			// Rows given null here open other pages or run an action when tapped.
			CustomColorsLink.SetProperties(Language.Base.Settings_CustomColors, Language.Base.Settings_CustomColorsText, null);

			AudioAlertLink.SetProperties(Language.Base.Settings_AudioAlert, Language.Base.Settings_AudioAlertText.Replace(SilentBackgroundToken, Language.Base.Settings_SilentBackground), null);

			AlertDurationLink.SetProperties(Language.Base.Settings_AlertDuration, Language.Base.Settings_AlertDurationText.Replace(AlertDurationToken, AlertDurationDefault.ToString()), App.Settings.Data.AlertDuration);

			// DimChangeLevel is kept as a fraction and shown as a whole percent: a saved 0.25
			// shows as 25.
			DimChangeLevelLink.SetProperties(Language.Base.Settings_DimChangeLevel, GetDimChangeLevelText(), Math.Round(App.Settings.Data.DimChangeLevel * 100));

			FuelTanksLink.SetProperties(Language.Base.Settings_FuelTanks, Language.Base.Settings_FuelTanksText, null);

			ClearPersistentDataLink.SetProperties(Language.Base.Settings_ClearPersistentData, Language.Base.Settings_ClearPersistentDataText, null);

			TPMSLink.SetProperties(Language.Base.Settings_TPMS, Language.Base.Settings_TPMSText, null);

			DealerOrderLink.SetProperties(Language.Base.Settings_DealerSearch, Language.Base.Settings_DealerSearchText, null);

			// Offsets

			OdometerOffsetLink.SetProperties(Language.Base.Settings_OdometerOffset, Language.Base.Settings_OdometerOffsetText, App.Settings.Data.OdometerOffset);

			SpeedometerRatioLink.SetProperties(Language.Base.Settings_SpeedometerRatio, Language.Base.Settings_SpeedometerRatioText, App.Settings.Data.SpeedometerRatio);

			TotalHoursOffsetLink.SetProperties(Language.Base.Settings_TotalHoursOffset, Language.Base.Settings_TotalHoursOffsetText, App.Settings.Data.TotalHoursOffset);

			OutsideTempOffsetLink.SetProperties(Language.Base.Settings_OutsideTempOffset, Language.Base.Settings_OutsideTempOffsetText, App.Settings.Data.OutsideTempOffset);

			// The GPS-based offsets share one extra sentence about correcting GPS errors, appended
			// to each text.
			GPSSpeedOffsetLink.SetProperties(Language.Base.Settings_GPSSpeedOffset, Language.Base.Settings_GPSSpeedOffsetText + Language.Base.Settings_CorrectGPSErrors, App.Settings.Data.GPSSpeedOffset);

			ElevationOffsetLink.SetProperties(Language.Base.Settings_ElevationOffset, Language.Base.Settings_ElevationOffsetText + Language.Base.Settings_CorrectGPSErrors, App.Settings.Data.ElevationOffset);

			HeadingOffsetLink.SetProperties(Language.Base.Settings_HeadingOffset, Language.Base.Settings_HeadingOffsetText + Language.Base.Settings_CorrectGPSErrors, App.Settings.Data.HeadingOffset);

			// The Not Available text is what rows show when a value is missing, including the
			// light sensor reading.
			NotAvailableLink.SetProperties(Language.Base.Settings_NotAvailable, Language.Base.Settings_NotAvailableText, App.Settings.Data.NotAvailable);

			// Font size

			// The picker keeps its items between visits, so they are added only on the first show.
			if (FontSizeLink.Picker.Count == 0)
			{
				// Set only on the first show, because the items added below stay in the picker
				// between visits.
				FontSizeLink.SetProperties(Language.Base.Settings_FontSize, Language.Base.Settings_FontSizeText);

				FontSizePicker = FontSizeLink.Picker;

				FontSizePicker.SetProperties(Language.Base.Settings_FontSizeSelectSize, Language.Base.Settings_FontSizeSelect);

				// Items stay in FontSizes order, so the picker index is the enum value.
				FontSizePicker.Add(Language.Base.Settings_FontSizeDefault);

				FontSizePicker.Add(Language.Base.Settings_FontSizeSmall);

				FontSizePicker.Add(Language.Base.Settings_FontSizeNormal);

				FontSizePicker.Add(Language.Base.Settings_FontSizeLarge);

				FontSizePicker.Add(Language.Base.Settings_FontSizeXLarge);
			}

			// A size chosen this session but not yet applied wins over the size in use, so the
			// picker shows what the next start will use. The cast relies on the item order above
			// matching FontSizes.
			FontSizePicker.SelectedIndex = (int)(App.Settings.Data.FontSizeChanged ? App.Settings.Data.NewFontSize : App.Settings.Data.FontSize);

			// As with the size, a pending font size base is shown in preference to the one in use.
			FontSizeBaseLink.SetProperties(Language.Base.Settings_FontSizeBase, Language.Base.Settings_FontSizeBaseText, App.Settings.Data.FontSizeBaseChanged ? App.Settings.Data.NewFontSizeBase : App.Settings.Data.FontSizeBase);

			// Time zone

			TimeZoneLink.ViewLayout = TimeZoneView;

			TimeZoneLink.SetProperties(Language.Base.Settings_TimeZone, Language.Base.Settings_TimeZoneText);

			// Time zones are listed only once. TimeZoneIndex is a position in App.TimeZones, so
			// the list order has to match the order the index was saved with.
			if (TimeZonePicker.Count == 0)
			{
				TimeZonePicker.SetProperties(Language.Base.Settings_TimeZoneSelectZone, Language.Base.Settings_TimeZoneSelect);

				foreach (var Zone in App.TimeZones)
					TimeZonePicker.Add(Zone.DisplayName);
			}

			// Assigning the index here also raises TimeZone_SelectedIndexChanged, which
			// IsPageLoaded keeps from saving it.
			TimeZonePicker.SelectedIndex = App.Settings.Data.TimeZoneIndex;

			// The military time box also sets how the night begin and end times are written.
			MilitaryTimeCheckBox.SetProperties(App.Settings.Data.IsMilitaryTime, Language.Base.Settings_MilitaryTime, Language.Base.Settings_MilitaryTimeText);

			// Email and registration

			EmailAddressLink.SetProperties(Language.Base.Settings_EmailAddress, Language.Base.Settings_EmailAddressText + Language.Base.Settings_EmailAddressText1 + " " + Language.Base.Settings_EmailAddressText2, App.Settings.Data.EmailAddress);

			UseLocalEmailCheckBox.SetProperties(App.Settings.Data.UseLocalEmailApp, Language.Base.Settings_UseLocalEmail, Language.Base.Settings_UseLocalEmailText, "");

			// The registration view holds the store address and the order id entries, refilled
			// each time it opens.
			RegisterLink.ViewLayout = RegisterView;

			RegisterLink.SetProperties(Language.Base.Settings_Registration, Language.Base.Settings_RegistrationText + Language.Base.Common_ContactSupport);

			RegisterStoreEntry.SetProperties(App.Settings.Data.StoreEmailAddress, Language.Base.Settings_RegistrationStore);

			RegisterAmazonEntry.SetProperties(App.Settings.Data.AmazonOrderId, Language.Base.Settings_RegistrationAmazon);

			// Support

			SendEventLogLink.SetProperties(Language.Base.Settings_SendEventLog, Language.Base.Settings_SendEventLogText, null);

			ClearEventLogLink.SetProperties(Language.Base.Settings_ClearEventLog, Language.Base.Settings_ClearEventLogText.Replace(EventLogMaxSizeToken, EventLog.MaxSize.ToString()), null);

			// The reset text names the Got It and Remind Me buttons by their localized texts.
			ResetAlertsLink.SetProperties(Language.Base.Settings_ResetAlerts, Language.Base.Settings_ResetAlertsText.Replace(GotItToken, Language.Base.Alert_GotIt).Replace(RemindMeToken, Language.Base.Alert_RemindMe), null);

			ResetAppLink.SetProperties(Language.Base.Settings_ResetApp, Language.Base.Settings_ResetAppText + Language.Base.Settings_ResetAppDeleteText, null);

			TestAdapterLink.SetProperties(Language.Base.Settings_TestAdapter, Language.Base.Settings_TestAdapterText, null);

			ResetAdapterLink.SetProperties(Language.Base.Settings_ResetAdapter, Language.Base.Settings_ResetAdapterText + Language.Base.Settings_ResetAdapterTextConnected, null);

			HideStartupAlertsCheckBox.SetProperties(App.Settings.Data.HideStartupAlerts, Language.Base.Settings_HideStartupAlerts, Language.Base.Settings_HideStartupAlertsText, "");

			// Hide Descriptions takes effect only when the controls are built, which is why its
			// handler reloads the page.
			HideDescriptionsCheckBox.SetProperties(App.Settings.Data.HideDescriptions, Language.Base.Settings_HideDescriptions, Language.Base.Settings_HideDescriptionsText, "");

			BackupRestoreLink.ViewLayout = BackupRestoreView;

			BackupRestoreLink.SetProperties(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_BackupRestoreText);

			// The backup and restore buttons have plain texts, not row properties.
			BackupButton.Text = Language.Base.Settings_BackupFiles;

			RestoreButton.Text = Language.Base.Settings_RestoreFiles;

			SystemLink.SetProperties(Language.Base.Settings_System, Language.Base.Settings_SystemText, null);

			// Each separator takes the current app colors.
			LineSeparator01.SetColors();
			LineSeparator02.SetColors();
			LineSeparator03.SetColors();
			LineSeparator04.SetColors();
			LineSeparator05.SetColors();
			LineSeparator06.SetColors();

			// Runs after the bus boxes are filled; it hides the rows whose bus J1939, J1708 or
			// OBD2 ignores.
			SetIgnoreBuses();

			// Runs last so the connection-dependent rows end up enabled or locked to match
			// App.IsConnected.
			SetConnectedControls();

			// The navigation bar is shown only after every row is filled.
			NavLayout.IsVisible = true;
		}

		public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
		{
			// The base call always receives IsMoreDataToConnect as false, whatever the caller
			// passed.
			if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
				return false;

			// A new connection changes which rows may be edited, so they are set again.
			SetConnectedControls();

			return true;
		}

		/// <summary>
		/// The adapter's answer to a test. CommData calls this from its receive thread, so it
		/// re-enters itself on the main thread before touching the page.
		/// </summary>
		public async Task ShowStatus(TestStatuses Status)
		{
			if (!MainThread.IsMainThread)
			{
				// The awaited call finishes only after the re-entered ShowStatus has run, so the
				// calling thread waits for it.
				await MainThread.InvokeOnMainThreadAsync(async () =>
				{
					await ShowStatus(Status);
				});
				return;
			}

			string Message;

			// Each bus has a testing and a tester failure status that share one message; any
			// status not listed here reports both buses as failed.
			switch (Status)
			{
				case TestStatuses.TestSuccess:
					Message = Language.Base.Settings_TestAdapterSuccessful;
					break;
				case TestStatuses.TestingJ1939Failed:
				case TestStatuses.TesterJ1939Failed:
					Message = Language.Base.Settings_TestAdapterJ1939Failed;
					break;
				case TestStatuses.TestingJ1708Failed:
				case TestStatuses.TesterJ1708Failed:
					Message = Language.Base.Settings_TestAdapterJ1708Failed;
					break;
				default:
					Message = Language.Base.Settings_TestAdapterJ1939Failed + "\n\n" + Language.Base.Settings_TestAdapterJ1708Failed;
					break;
			}

			// The raw status name is logged, which keeps apart the statuses that share a message.
			EventLog.LogMessage("Settings1 Adapter Test - Status=" + Status.ToString(), false);

			await Alert.ShowAlert(Language.Base.Settings_TestingAdapter, Message);
		}



		// User Interface Methods

		private void ClosePage()
		{
			// Every expandable row is closed, the font size row included, so none is left open on
			// the next page.
			PerformanceLink.Close();
			SecurityLink.Close();
			NightModeLink.Close();
			TimeZoneLink.Close();
			RegisterLink.Close();
			BackupRestoreLink.Close();
			FontSizeLink.Close();
		}

		/// <summary>
		/// Settings that are sent to the adapter, or that only make sense with one, follow the
		/// connection.
		/// </summary>
		private void SetConnectedControls()
		{
			// Test and reset act on the adapter, so they need a connection. The Bluetooth kind,
			// the three buses and the email address can change only while disconnected.
			TestAdapterLink.IsEnabled = App.IsConnected;
			ResetAdapterLink.IsEnabled = App.IsConnected;
			UseBT2CheckBox.IsEnabled = !App.IsConnected;
			ConnectJ1939CheckBox.IsEnabled = !App.IsConnected;
			ConnectJ1708CheckBox.IsEnabled = !App.IsConnected;
			ConnectOBD2CheckBox.IsEnabled = !App.IsConnected;
			EmailAddressLink.IsEnabled = !App.IsConnected;
		}

		/// <summary>
		/// Bus-dependent rows are shown only for the buses in use.
		/// </summary>
		private void SetIgnoreBuses()
		{
			// The OBD-II odometer and hours rows only apply while OBD-II is read.
			OBD2OdometerLink.IsVisible = !OBD2.IgnoreBus;
			OBD2TotalHoursLink.IsVisible = !OBD2.IgnoreBus;
			// Optimize data retrieval is shown only when both J1939 and J1708 are read.
			OptimizeDataRetrievalCheckBox.IsVisible = !J1939.IgnoreBus && !J1708.IgnoreBus;
			// The performance modes, DEF and transmission rows need J1939.
			PerformanceLink.IsVisible = !J1939.IgnoreBus;
			IgnoreDEFCheckBox.IsVisible = !J1939.IgnoreBus;
			IgnoreTransDataCheckBox.IsVisible = !J1939.IgnoreBus;
		}

		private void SetNightModeViews()
		{
			// Manual night mode has no settings view, so only the sensor and time views follow
			// their boxes.
			LightSensorView.IsVisible = LightSensorCheckBox.IsChecked;
			TimeNightModeView.IsVisible = TimeNightModeCheckBox.IsChecked;
		}

		/// <summary>
		/// Called on show, when the night mode view opens and when the sensor box changes, so the
		/// value is a snapshot at those moments, rounded to one decimal: an average of 12.46 shows
		/// as 12.5.
		/// </summary>
		private void ShowLightSensorCurrent()
		{
			// The level reads NA until the sensor has sent readings.
			if (App.LightSensor != null && App.LightSensor.IsStarted && App.LightSensor.AvgValue > 0)
				LightSensorCurrent.SetProperties(Math.Round(App.LightSensor.AvgValue, 1), Language.Base.Settings_LightSensorCurrent);
			else
				LightSensorCurrent.SetProperties(App.Settings.Data.NotAvailable, Language.Base.Settings_LightSensorCurrent);
		}

		private string GetDimChangeLevelText()
		{
			// Where screen brightness is not supported, the page Opacity stands in as the current
			// level.
			double CurrentLevel = App.IsBrightnessSupported ? App.CurrentBrightness : Opacity;

			// Both fractions become whole percents: a default of 0.2 and a current level of 0.6
			// fill the text with 20 and 60.
			return Language.Base.Settings_DimChangeLevelText.Replace(DimChangeLevelToken, Math.Round(App.BrightnessChangeDefault * 100).ToString()).Replace(CurrentDimLevelToken, Math.Round(CurrentLevel * 100).ToString());
		}

		/// <summary>
		/// Both performance modes share one interval; the mode that is off shows its default.
		/// </summary>
		private int GetPerformanceInterval(bool IsPerformanceModeOn, int DefaultInterval)
		{
			// A saved interval of zero also falls back to the default, so a mode that is on but
			// has no interval yet shows its default.
			if (IsPerformanceModeOn && App.Settings.Data.PerformanceInterval > 0)
				return App.Settings.Data.PerformanceInterval;

			return DefaultInterval;
		}

		/// <summary>
		/// The VIN entered here is the one kept in settings for the VIN source chosen below it.
		/// </summary>
		private string GetSavedVIN()
		{
			// With ShowCabBodyVIN off, including when neither VIN box is checked, the engine VIN
			// is used.
			string VIN = App.Settings.Data.ShowCabBodyVIN ? App.Settings.Data.CabBody_VIN : App.Settings.Data.Engine_VIN;

			// NA is how VIN_Edit stores no VIN, so it and null both show as an empty entry.
			if (VIN == null || VIN == "NA")
				return "";

			return VIN;
		}

		private string GetNightTimeText(long Ticks)
		{
			// The ticks count from midnight and must be below one full day; TimeOnly throws for
			// negative ticks or 24 hours and more.
			var Time = new TimeOnly(Ticks);

			// App.Culture_USA fixes the AM and PM designators regardless of the device culture:
			// 21:30 shows as 21:30 here, or as 9:30 PM below.
			if (App.Settings.Data.IsMilitaryTime)
				return Time.ToString("HH:mm", App.Culture_USA);

			return Time.ToString("h:mm tt", App.Culture_USA);
		}

		/// <summary>
		/// Accepts 24 hour "hh:mm" or 12 hour "hh:mm am/pm".
		/// </summary>
		private static bool TryParseNightTime(string Text, out TimeOnly Time)
		{
			// The text is trimmed and upper-cased first, so ' 9:30 pm ' matches 'h:mm tt',
			// '9:30PM' matches 'h:mmtt' and '21:30' matches 'H:mm'.
			string[] Formats = { "H:mm", "HH:mm", "h:mm tt", "hh:mm tt", "h:mmtt", "hh:mmtt" };

			return TimeOnly.TryParseExact(Text.Trim().ToUpper(), Formats, App.Culture_USA, DateTimeStyles.None, out Time);
		}

		private async Task SendSecurity()
		{
			// Disconnected changes stay only in the settings; nothing is queued here.
			if (!App.IsConnected)
				return;

			// Firmware 4.0 and later take the security in one command; older firmware takes two,
			// separated by Helper.SleepAsync(100).
			if (Adapter.IsFWVersion_4_0_Plus)
			{
				await App.CommData.SendSecurity(PIDCommands.SetSecurity);
			}
			else
			{
				await App.CommData.SendSecurity1(PIDCommands.SetSecurity1);
				await Helper.SleepAsync(100);
				await App.CommData.SendSecurity2(PIDCommands.SetSecurity2);
			}
		}

		/// <summary>
		/// A checkbox that needs the adapter disconnected is put back and the user told why.
		/// </summary>
		private async Task<bool> CheckDisconnected(CheckBox CheckBox, string Title)
		{
			if (!App.IsConnected)
				return true;

			// Called from a Checked handler after the box already changed, so flipping it restores
			// the state it had before the tap.
			CheckBox.IsChecked = !CheckBox.IsChecked;

			await Alert.ShowAlert(Title, Language.Base.Settings_Disconnected.Trim());

			// False tells the handler to stop without saving anything.
			return false;
		}

		/// <summary>
		/// Each numeric entry is checked in screen order, and the first failure stops the rest.
		/// </summary>
		private async Task<bool> EditPage()
		{
			if (!await GPSInterval_Edit())
				return false;

			if (!await DiscoveryTimeout_Edit())
				return false;

			if (!await ConnectionTimeout_Edit())
				return false;

			if (!await MaxConnectAttempts_Edit())
				return false;

			if (!await BluetoothRecycleAttempt_Edit())
				return false;

			if (!await MinInterval_Edit())
				return false;

			// The OBD-II entries are checked only while their rows are shown, so a bad hidden
			// value cannot block leaving the page.
			if (!OBD2.IgnoreBus)
			{
				if (!await OBD2Odometer_Edit())
					return false;

				if (!await OBD2TotalHours_Edit())
					return false;
			}

			if (!await LedBrightness_Edit())
				return false;

			if (!await MaxTorque_Edit())
				return false;

			if (!await AlertDuration_Edit())
				return false;

			if (!await DimChangeLevel_Edit())
				return false;

			if (!await OdometerOffset_Edit())
				return false;

			if (!await SpeedometerRatio_Edit())
				return false;

			if (!await TotalHoursOffset_Edit())
				return false;

			if (!await OutsideTempOffset_Edit())
				return false;

			if (!await GPSSpeedOffset_Edit())
				return false;

			if (!await ElevationOffset_Edit())
				return false;

			if (!await HeadingOffset_Edit())
				return false;

			return true;
		}



		// General

		/// <summary>
		/// Changing units resets every custom gauge to the new units and clears persistent data,
		/// so it asks first; a declined change puts the box back.
		/// </summary>
		private async void Metric_Checked(object sender, EventArgs e)
		{
			// Read once before the confirm alert, while the box already shows the new state.
			bool IsMetric = MetricCheckBox.IsChecked;

			string Title = IsMetric ? Language.Base.Settings_MetricTitle : Language.Base.Settings_ImperialTitle;
			string Units = IsMetric ? Language.Base.Settings_Metric : Language.Base.Settings_Imperial;

			// The units word fills MetricToken, so the question names the units being switched to.
			if (!await Alert.ShowConfirmAlertYesNo(Title, Language.Base.Settings_MetricGauges.Replace(MetricToken, Units)))
			{
				// A declined change puts the box back to the units still saved.
				MetricCheckBox.IsChecked = !IsMetric;
				return;
			}

			App.Settings.Data.Metric = IsMetric;
			// Saved only after the user agrees.
			App.Settings.IsUpdated = true;

			// The dash gauges are converted only when a dash with data is loaded, and
			// IsUpdatedDash marks that dash as changed.
			if (App.VehicleDash != null && App.VehicleDash.Data != null)
			{
				App.VehicleDash.UpdateMetric();
				App.Settings.IsUpdatedDash = true;
			}

			// Saved fuel and DEF data are cleared after any accepted switch, in either direction.
			await App.Vehicle.ClearLastFuelData();
			await App.Vehicle.ClearLastDefFuelData();
		}

		private void AutoConnect_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.AutoConnect = AutoConnectCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void AppBrightness_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.AppBrightness = AppBrightnessCheckBox.IsChecked;
			App.Settings.IsUpdated = true;

			// The brightness is applied at once, not only saved.
			App.SetAppBrightness(App.Settings.Data.AppBrightness, true);
		}

		private void KeepScreenOn_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.KeepScreenOn = KeepScreenOnCheckBox.IsChecked;
			App.Settings.IsUpdated = true;

			// The screen is kept on only while connected; the connection turns it on otherwise.
			if (App.IsConnected)
				App.KeepScreenOn(App.Settings.Data.KeepScreenOn);
		}

		private void ShowEULA_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowEULA = ShowEULACheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void ShowLogo_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowLogo = ShowLogoCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void ShowKeyOnOff_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowKeyOnOff = ShowKeyOnOffCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		/// <summary>
		/// Demo data cannot start while a real trip is running.
		/// </summary>
		private async void DemoMode_Checked(object sender, EventArgs e)
		{
			bool IsDemoMode = DemoModeCheckBox.IsChecked;

			// Only turning demo mode on is blocked; turning it off while a trip runs goes through.
			if (IsDemoMode && App.Trip != null && App.Trip.IsStarted)
			{
				DemoModeCheckBox.IsChecked = false;
				await Alert.ShowAlert(Language.Base.Settings_DemoMode, Language.Base.Settings_DemoModeNotice);
				return;
			}

			// App.SetDemoMode takes over from here; this handler writes no setting itself.
			await App.SetDemoMode(IsDemoMode, true);
		}



		// GPS

		private async void UseGPS_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.UseGPS = UseGPSCheckBox.IsChecked;
			App.Settings.IsUpdated = true;

			// The GPS is restarted so the new setting is used at once.
			await App.GPS.RestartGPS();
		}

		private async void GPSIntervalEntry_Completed(object sender, EventArgs e)
		{
			// A failed edit leaves the entry open so it can be corrected; the edit method has
			// already shown why.
			if (!await GPSInterval_Edit())
				GPSIntervalLink.IsEntryVisible = true;
		}

		private async Task<bool> GPSInterval_Edit()
		{
			// A negative result marks an entry that was not accepted, and this method adds no
			// alert of its own.
			var DataInt = await Controls.EditInt32(GPSIntervalLink, Language.Base.Settings_GPSInterval);

			if (DataInt < 0)
				return false;

			// Zero picks the default interval.
			if (DataInt == 0)
				DataInt = DefaultGPSInterval;
			else if (DataInt < MinGPSInterval)
			{
				await Alert.ShowAlert(Language.Base.Settings_GPSInterval, Language.Base.Settings_GPSIntervalEdit.Replace(MinGPSIntervalToken, MinGPSInterval.ToString()));
				return false;
			}

			// The entry is rewritten with the final value, so a zero entry shows as 1.
			GPSIntervalLink.EntryText = DataInt.ToString();

			// An unchanged interval returns before RestartGPS, so EditPage on leaving does not
			// restart the GPS each time.
			if (App.Settings.Data.GPSInterval == DataInt)
				return true;

			App.Settings.Data.GPSInterval = DataInt;
			App.Settings.IsUpdated = true;

			// Restarted only for a real change, after the new interval is saved.
			await App.GPS.RestartGPS();

			return true;
		}

		private void IgnoreGPSDetection_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.IgnoreGPSDetection = IgnoreGPSDetectionCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		/// <summary>
		/// The GPS heading needs a GPS provider; without one the box goes back and the device
		/// compass stays in use.
		/// </summary>
		private async void UseGPSCompass_Checked(object sender, EventArgs e)
		{
			// IgnoreGPSDetection lets the box be checked even when no GPS provider is detected.
			if (UseGPSCompassCheckBox.IsChecked && !App.GPS.HasGPSProvider && !App.Settings.Data.IgnoreGPSDetection)
			{
				UseGPSCompassCheckBox.IsChecked = false;
				await Alert.ShowAlert(Language.Base.Settings_UseGPSCompass, Language.Base.Settings_UseGPSNoGPS);
				return;
			}

			App.Settings.Data.UseGPSCompass = UseGPSCompassCheckBox.IsChecked;
			App.Settings.IsUpdated = true;

			// CheckCompass reads the saved setting, so it runs after the save.
			await App.CheckCompass();

			// CheckCompass turns the GPS compass on when the device has no compass.
			UseGPSCompassCheckBox.IsChecked = App.Settings.Data.UseGPSCompass;
		}

		private async void UseGPSSpeed_Checked(object sender, EventArgs e)
		{
			// Same rule as the GPS compass: no detected provider refuses the box unless detection
			// is ignored.
			if (UseGPSSpeedCheckBox.IsChecked && !App.GPS.HasGPSProvider && !App.Settings.Data.IgnoreGPSDetection)
			{
				UseGPSSpeedCheckBox.IsChecked = false;
				await Alert.ShowAlert(Language.Base.Settings_UseGPSSpeed, Language.Base.Settings_UseGPSNoGPS);
				return;
			}

			App.Settings.Data.UseGPSSpeed = UseGPSSpeedCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void ShowSpeedInKnots_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowSpeedInKnots = ShowSpeedInKnotsCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void ShowGoogleMaps_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowGoogleMaps = ShowGoogleMapsCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void LockOrientation_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.LockOrientation = LockOrientationCheckBox.IsChecked;
			App.Settings.IsUpdated = true;

			// The lock is applied at once as well as saved.
			App.DeviceHelper.LockRotation(App.Settings.Data.LockOrientation);
		}



		// Faults

		/// <summary>
		/// Monitoring faults adds adapter traffic, so turning it on asks first and raises the
		/// minimum interval to 300 ms when it is lower.
		/// </summary>
		private async void MonitorFaults_Checked(object sender, EventArgs e)
		{
			bool MonitorFaults = MonitorFaultsCheckBox.IsChecked;

			if (MonitorFaults)
			{
				// The warning names the Minimum Interval row and the Engine Status gauge by their
				// localized titles.
				string Warning = Language.Base.Settings_MonitorFaultsWarning.Replace(App.MinimumIntervalToken, Language.Base.Settings_MinInterval).Replace(EngineStatusToken, Language.Base.Gauges_EngineStatus);

				if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_MonitorFaults, Warning))
				{
					MonitorFaultsCheckBox.IsChecked = false;
					return;
				}

				// Raised only after the user agrees; turning monitoring off leaves the minimum
				// interval as it is.
				SetMinimumInterval();
			}

			App.Settings.Data.MonitorFaults = MonitorFaults;
			App.Settings.IsUpdated = true;

			FaultsLayout.IsVisible = MonitorFaults;

			// While connected, the adapter's fault monitoring is updated at once.
			if (App.IsConnected)
				await App.CommData.MonitorFaults();
		}

		private void SetMinimumInterval()
		{
			// Example: a saved interval of 100 becomes 300, while 500 stays 500.
			if (App.Settings.Data.MinInterval >= DefaultMinInterval)
				return;

			App.Settings.Data.MinInterval = DefaultMinInterval;
			App.Settings.IsUpdated = true;

			// The entry is updated too, so MinInterval_Edit, run by EditPage on leaving, reads 300
			// instead of writing the old value back.
			MinIntervalLink.EntryText = DefaultMinInterval.ToString();
		}

		private void AutoEmailFaults_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.AutoEmailFaults = AutoEmailFaultsCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void ShowInfoFaults_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowInfoFaults = ShowInfoFaultsCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void ShowFaultsOnStartup_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowFaultsOnStartup = ShowFaultsOnStartupCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void ShowDashOnStartup_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowDashOnStartup = ShowDashOnStartupCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}



		// Vehicle Info

		/// <summary>
		/// Retrieving vehicle info slows the adapter, so turning it on asks first, raises the
		/// minimum interval and clears the info saved before.
		/// </summary>
		private async void RetrieveVehicleData_Checked(object sender, EventArgs e)
		{
			bool RetrieveVehicleData = RetrieveVehicleDataCheckBox.IsChecked;

			if (RetrieveVehicleData)
			{
				string Vehicle = App.VehicleType;
				string Warning = Language.Base.Settings_RetrieveVehicleDataWarning.Replace(App.VehicleToken, Vehicle.ToLower()).Replace(App.MinimumIntervalToken, Language.Base.Settings_MinInterval);

				if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_RetrieveVehicleData.Replace(App.VehicleToken, Vehicle), Warning))
				{
					RetrieveVehicleDataCheckBox.IsChecked = false;
					return;
				}

				SetMinimumInterval();

				// Runs before the VIN row is read again, so the row shows the settings as they are
				// after the reset.
				App.Vehicle.ResetSavedInfo();

				VINLink.EntryText = GetSavedVIN();
			}

			// Stored inverted: the box means retrieve, the setting means ignore. Turning retrieval
			// off needs no confirmation.
			App.Settings.Data.IgnoreVehicleData = !RetrieveVehicleData;
			App.Settings.IsUpdated = true;
		}

		private async void VINEntry_Completed(object sender, EventArgs e)
		{
			// The VIN is not part of EditPage, so it is saved only when this entry is completed.
			await VIN_Edit();
		}

		/// <summary>
		/// An empty entry clears the saved VIN back to NA.
		/// </summary>
		private async Task<bool> VIN_Edit()
		{
			// Trimmed and upper-cased, and the entry shows the result: ' 1abc ' is saved as
			// '1ABC'.
			string VIN = VINLink.EntryText.Trim().ToUpper();

			VINLink.EntryText = VIN;

			if (VIN == "")
				VIN = "NA";

			// Written to the same source GetSavedVIN reads, so the entry and the saved value stay
			// paired.
			if (App.Settings.Data.ShowCabBodyVIN)
				App.Settings.Data.CabBody_VIN = VIN;
			else
				App.Settings.Data.Engine_VIN = VIN;

			// IsUpdated is set even when the VIN did not change.
			App.Settings.IsUpdated = true;

			return true;
		}

		/// <summary>
		/// The engine and vehicle VIN choices exclude each other.
		/// </summary>
		private void ShowEngineVIN_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowEngineVIN = ShowEngineVINCheckBox.IsChecked;

			// Only turning one box on clears the other; both may be off, in which case the engine
			// VIN is used.
			if (App.Settings.Data.ShowEngineVIN && App.Settings.Data.ShowCabBodyVIN)
			{
				App.Settings.Data.ShowCabBodyVIN = false;
				ShowCabBodyVINCheckBox.IsChecked = false;
			}

			App.Settings.IsUpdated = true;

			// The VIN row switches to the saved VIN of the source now chosen.
			VINLink.EntryText = GetSavedVIN();
		}

		private void ShowCabBodyVIN_Checked(object sender, EventArgs e)
		{
			// Mirror of ShowEngineVIN_Checked with the roles swapped.
			App.Settings.Data.ShowCabBodyVIN = ShowCabBodyVINCheckBox.IsChecked;

			if (App.Settings.Data.ShowCabBodyVIN && App.Settings.Data.ShowEngineVIN)
			{
				App.Settings.Data.ShowEngineVIN = false;
				ShowEngineVINCheckBox.IsChecked = false;
			}

			App.Settings.IsUpdated = true;

			VINLink.EntryText = GetSavedVIN();
		}

		private void SaveVehicleData_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.SaveVehicleData = SaveVehicleDataCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}



		// Bluetooth

		/// <summary>
		/// Changing the Bluetooth kind needs the adapter disconnected. It resets the discovery and
		/// connection timeouts to their defaults and clears the adapter security settings.
		/// </summary>
		private async void UseBT2_Checked(object sender, EventArgs e)
		{
			// A connected adapter puts the box back, and nothing below runs.
			if (!await CheckDisconnected(UseBT2CheckBox, Language.Base.Settings_UseBT2))
				return;

			App.Settings.Data.UseBT2 = UseBT2CheckBox.IsChecked;

			// BT2 and BLE exclude each other; turning BT2 off leaves UseBLE as it is.
			if (App.Settings.Data.UseBT2)
				App.Settings.Data.UseBLE = false;

			// Both timeouts go back to their maxima and are marked as not the user's, the same
			// state a zero entry gives.
			App.Settings.Data.DiscoveryTimeout = Adapter.DiscoveryTimeoutMax;
			App.Settings.Data.ConnectionTimeout = Adapter.ConnectionTimeoutMax;
			App.Settings.Data.IsUserDiscoveryTimeout = false;
			App.Settings.Data.IsUserConnectionTimeout = false;

			// Security set up for the old Bluetooth kind is dropped, and the encrypted name and
			// password are emptied.
			App.Settings.Data.SecureDevice = false;
			App.Settings.Data.SecureAdapter = false;
			App.Settings.Data.UserNamePassword = [];

			App.Settings.IsUpdated = true;

			// The rows are updated to match, so EditPage on leaving reads the reset values instead
			// of writing the old ones back.
			DiscoveryTimeoutLink.EntryText = App.Settings.Data.DiscoveryTimeout.ToString();
			ConnectionTimeoutLink.EntryText = App.Settings.Data.ConnectionTimeout.ToString();

			SecureDeviceCheckBox.IsChecked = false;
			SecureAdapterCheckBox.IsChecked = false;
			SecurityNameEntry.Text = "";
			SecurityPasswordEntry.Text = "";
		}

		private async void DiscoveryTimeoutEntry_Completed(object sender, EventArgs e)
		{
			if (!await DiscoveryTimeout_Edit())
				DiscoveryTimeoutLink.IsEntryVisible = true;
		}

		/// <summary>
		/// Zero hands the timeout back to the app, which averages it over connections; a changed
		/// value is the user's and is kept. A low value only warns.
		/// </summary>
		private async Task<bool> DiscoveryTimeout_Edit()
		{
			var DataInt = await Controls.EditInt32(DiscoveryTimeoutLink, Language.Base.Settings_DiscoveryTimeout);

			if (DataInt < 0)
				return false;

			// Zero is the only entry that hands the timeout back; any other value, even one equal
			// to the maximum, is the user's.
			bool IsUserTimeout = DataInt != 0;

			if (DataInt == 0)
				DataInt = Adapter.DiscoveryTimeoutMax;

			DiscoveryTimeoutLink.EntryText = DataInt.ToString();

			// Example: with a maximum of 20 and a saved user timeout of 20, a zero entry still
			// saves, because it clears IsUserDiscoveryTimeout.
			if (App.Settings.Data.DiscoveryTimeout == DataInt && (IsUserTimeout || !App.Settings.Data.IsUserDiscoveryTimeout))
				return true;

			// Below the minimum, the alert is shown and the value is then saved anyway.
			if (DataInt < Adapter.DiscoveryTimeoutMin)
				await Alert.ShowAlert(Language.Base.Settings_DiscoveryTimeout, Language.Base.Settings_DiscoveryTimeoutMin.Replace(DiscoveryTimeoutMinToken, Adapter.DiscoveryTimeoutMin.ToString()));

			App.Settings.Data.DiscoveryTimeout = DataInt;
			App.Settings.Data.IsUserDiscoveryTimeout = IsUserTimeout;
			App.Settings.IsUpdated = true;

			return true;
		}

		private async void ConnectionTimeoutEntry_Completed(object sender, EventArgs e)
		{
			if (!await ConnectionTimeout_Edit())
				ConnectionTimeoutLink.IsEntryVisible = true;
		}

		private async Task<bool> ConnectionTimeout_Edit()
		{
			var DataInt = await Controls.EditInt32(ConnectionTimeoutLink, Language.Base.Settings_ConnectionTimeout);

			if (DataInt < 0)
				return false;

			// Same rules as DiscoveryTimeout_Edit, with the connection limits and
			// IsUserConnectionTimeout.
			bool IsUserTimeout = DataInt != 0;

			if (DataInt == 0)
				DataInt = Adapter.ConnectionTimeoutMax;

			ConnectionTimeoutLink.EntryText = DataInt.ToString();

			// Skipped only when the value is the same and the ownership would not change.
			if (App.Settings.Data.ConnectionTimeout == DataInt && (IsUserTimeout || !App.Settings.Data.IsUserConnectionTimeout))
				return true;

			if (DataInt < Adapter.ConnectionTimeoutMin)
				await Alert.ShowAlert(Language.Base.Settings_ConnectionTimeout, Language.Base.Settings_ConnectionTimeoutMin.Replace(ConnectionTimeoutMinToken, Adapter.ConnectionTimeoutMin.ToString()));

			App.Settings.Data.ConnectionTimeout = DataInt;
			App.Settings.Data.IsUserConnectionTimeout = IsUserTimeout;
			App.Settings.IsUpdated = true;

			return true;
		}

		private async void MaxConnectAttemptsEntry_Completed(object sender, EventArgs e)
		{
			if (!await MaxConnectAttempts_Edit())
				MaxConnectAttemptsLink.IsEntryVisible = true;
		}

		/// <summary>
		/// The attempts must stay at least one above the Bluetooth recycle attempt.
		/// </summary>
		private async Task<bool> MaxConnectAttempts_Edit()
		{
			var DataInt = await Controls.EditInt32(MaxConnectAttemptsLink, Language.Base.Settings_MaxConnectAttempts);

			if (DataInt < 0)
				return false;

			// Zero takes App.ConnectAttemptsDefault, which is then checked like any other entry.
			if (DataInt == 0)
				DataInt = App.ConnectAttemptsDefault;

			// A recycle attempt of zero turns the rule off. Example: with recycling at attempt 3,
			// at least 4 attempts are needed, so 3 is refused.
			if (App.Settings.Data.BluetoothRecycleAttempt > 0 && DataInt <= App.Settings.Data.BluetoothRecycleAttempt)
			{
				await Alert.ShowAlert(Language.Base.Settings_MaxConnectAttempts, Language.Base.Settings_MaxConnectAttemptsError);
				return false;
			}

			MaxConnectAttemptsLink.EntryText = DataInt.ToString();

			if (App.Settings.Data.MaxConnectAttempts == DataInt)
				return true;

			App.Settings.Data.MaxConnectAttempts = DataInt;
			App.Settings.IsUpdated = true;

			return true;
		}

		private async void BluetoothRecycleAttemptEntry_Completed(object sender, EventArgs e)
		{
			if (!await BluetoothRecycleAttempt_Edit())
				BluetoothRecycleAttemptLink.IsEntryVisible = true;
		}

		private async Task<bool> BluetoothRecycleAttempt_Edit()
		{
			var DataInt = await Controls.EditInt32(BluetoothRecycleAttemptLink, Language.Base.Settings_BluetoothRecycleAttempt);

			if (DataInt < 0)
				return false;

			// Zero takes App.BluetoothRecycleAttemptDefault, so a zero entry is replaced rather
			// than saved.
			if (DataInt == 0)
				DataInt = App.BluetoothRecycleAttemptDefault;

			// Example: with 5 maximum attempts, 4 is the highest recycle attempt accepted. This is
			// the same rule MaxConnectAttempts_Edit keeps from the other side.
			if (DataInt >= App.Settings.Data.MaxConnectAttempts)
			{
				await Alert.ShowAlert(Language.Base.Settings_BluetoothRecycleAttempt, Language.Base.Settings_BluetoothRecycleAttemptError);
				return false;
			}

			BluetoothRecycleAttemptLink.EntryText = DataInt.ToString();

			if (App.Settings.Data.BluetoothRecycleAttempt == DataInt)
				return true;

			App.Settings.Data.BluetoothRecycleAttempt = DataInt;
			App.Settings.IsUpdated = true;

			return true;
		}

		private void RecycleBluetooth_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.RecycleBluetooth = RecycleBluetoothCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private async void SignalStrength_Clicked(object sender, EventArgs e)
		{
			await App.Navigate(App.Pages.SignalStrength);
		}



		// Adapter Data

		private async void MinIntervalEntry_Completed(object sender, EventArgs e)
		{
			if (!await MinInterval_Edit())
				MinIntervalLink.IsEntryVisible = true;
		}

		private async Task<bool> MinInterval_Edit()
		{
			// The value is saved as entered, zero included; there is no default substitution here.
			var DataInt = await Controls.EditInt32(MinIntervalLink, Language.Base.Settings_MinInterval);

			if (DataInt < 0)
				return false;

			// Rewritten from the parsed number, as the other numeric rows are.
			MinIntervalLink.EntryText = DataInt.ToString();

			if (App.Settings.Data.MinInterval == DataInt)
				return true;

			App.Settings.Data.MinInterval = DataInt;
			App.Settings.IsUpdated = true;

			return true;
		}

		/// <summary>
		/// The two performance modes exclude each other and share the one interval the adapter
		/// keeps.
		/// </summary>
		private async void Performance1_Checked(object sender, EventArgs e)
		{
			// Clearing the other box first means SetPerformanceMode saves at most one mode as on.
			if (Performance1CheckBox.IsChecked && Performance2CheckBox.IsChecked)
				Performance2CheckBox.IsChecked = false;

			await SetPerformanceMode();
		}

		private async void Performance2_Checked(object sender, EventArgs e)
		{
			if (Performance2CheckBox.IsChecked && Performance1CheckBox.IsChecked)
				Performance1CheckBox.IsChecked = false;

			await SetPerformanceMode();
		}

		private async Task SetPerformanceMode()
		{
			App.Settings.Data.IsPerformanceModeOn1 = Performance1CheckBox.IsChecked;
			App.Settings.Data.IsPerformanceModeOn2 = Performance2CheckBox.IsChecked;
			// The combined flag is on when either mode is.
			App.Settings.Data.IsPerformanceModeOn = App.Settings.Data.IsPerformanceModeOn1 || App.Settings.Data.IsPerformanceModeOn2;

			// The entry of the mode now on is checked so its value becomes the shared interval; if
			// that check fails, the old interval stays.
			if (App.Settings.Data.IsPerformanceModeOn1)
				await Performance1Interval_Edit();
			else if (App.Settings.Data.IsPerformanceModeOn2)
				await Performance2Interval_Edit();

			// Saved and flagged for the adapter even when both modes are now off.
			App.Settings.IsUpdated = true;

			UpdateAdapterVariables = true;
		}

		private async void Performance1IntervalEntry_Completed(object sender, EventArgs e)
		{
			await Performance1Interval_Edit();
		}

		private async Task<bool> Performance1Interval_Edit()
		{
			// Reading J1708 data needs a longer interval than J1939 alone.
			int MinInterval = J1708.IgnoreBus ? App.MinPerformanceInterval1 : App.MinPerformanceInterval1J1708;

			// The check runs inside the Performance view, with mode 1's limits chosen above.
			return await PerformanceInterval_Edit(Performance1IntervalEntry, Performance1CheckBox, Language.Base.Settings_Performance1, App.PerformanceInterval1Default, MinInterval, App.MaxPerformanceInterval1);
		}

		private async void Performance2IntervalEntry_Completed(object sender, EventArgs e)
		{
			await Performance2Interval_Edit();
		}

		private async Task<bool> Performance2Interval_Edit()
		{
			return await PerformanceInterval_Edit(Performance2IntervalEntry, Performance2CheckBox, Language.Base.Settings_Performance2, App.PerformanceInterval2Default, App.MinPerformanceInterval2, App.MaxPerformanceInterval2);
		}

		/// <summary>
		/// Zero picks the mode's default. The interval is saved only for the mode that is on.
		/// </summary>
		private async Task<bool> PerformanceInterval_Edit(DataEntryRow IntervalEntry, CheckBoxRow ModeCheckBox, string Title, int DefaultInterval, int MinInterval, int MaxInterval)
		{
			// The entry sits inside the Performance view, so EditInt32 gets the view's link as
			// well as the entry.
			var DataInt = await Controls.EditInt32(PerformanceLink, IntervalEntry, Title);

			if (DataInt < 0)
				return false;

			// The default replaces zero before the limit checks, so it must itself lie within the
			// limits to be accepted.
			if (DataInt == 0)
				DataInt = DefaultInterval;

			// Example: with limits of 100 and 1000, entries of 50 and 1500 are refused and the
			// entry is focused again.
			if (DataInt < MinInterval)
			{
				await Alert.ShowAlert(Title, Language.Base.Settings_PerformanceIntervalMinEdit.Replace(MinPerformanceIntervalToken, MinInterval.ToString()));
				PerformanceLink.Focus(IntervalEntry);
				return false;
			}

			if (DataInt > MaxInterval)
			{
				await Alert.ShowAlert(Title, Language.Base.Settings_PerformanceIntervalMaxEdit.Replace(MaxPerformanceIntervalToken, MaxInterval.ToString()));
				PerformanceLink.Focus(IntervalEntry);
				return false;
			}

			IntervalEntry.Text = DataInt.ToString();

			// A mode that is off keeps the shown text but does not write the interval; turning
			// that mode on later checks the entry again through SetPerformanceMode.
			if (!ModeCheckBox.IsChecked || App.Settings.Data.PerformanceInterval == DataInt)
				return true;

			// The setting holds a ushort, so the checked value is narrowed here.
			App.Settings.Data.PerformanceInterval = (ushort)DataInt;
			App.Settings.IsUpdated = true;

			UpdateAdapterVariables = true;

			return true;
		}



		// Data Buses

		private async void ConnectJ1939_Checked(object sender, EventArgs e)
		{
			if (!await CheckDisconnected(ConnectJ1939CheckBox, Language.Base.Settings_ConnectJ1939))
				return;

			// J1939.IgnoreBus is set directly, and the bus-dependent rows are shown or hidden to
			// match.
			J1939.IgnoreBus = !ConnectJ1939CheckBox.IsChecked;

			SetIgnoreBuses();
		}

		private async void ConnectJ1708_Checked(object sender, EventArgs e)
		{
			if (!await CheckDisconnected(ConnectJ1708CheckBox, Language.Base.Settings_ConnectJ1708))
				return;

			J1708.IgnoreBus = !ConnectJ1708CheckBox.IsChecked;

			SetIgnoreBuses();
		}

		/// <summary>
		/// OBD-II on a J1939 bus can raise ECM faults, so turning it on asks first.
		/// </summary>
		private async void ConnectOBD2_Checked(object sender, EventArgs e)
		{
			if (!await CheckDisconnected(ConnectOBD2CheckBox, Language.Base.Settings_ConnectOBD2))
				return;

			// Asked only after the disconnect check, so a connected adapter puts the box back
			// without the warning.
			if (ConnectOBD2CheckBox.IsChecked && !await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_ConnectOBD2, Language.Base.Settings_ConnectOBD2Warning))
			{
				ConnectOBD2CheckBox.IsChecked = false;
				return;
			}

			// Only a confirmed or an unchecked box reaches here.
			OBD2.IgnoreBus = !ConnectOBD2CheckBox.IsChecked;

			SetIgnoreBuses();
		}

		private async void OBD2OdometerEntry_Completed(object sender, EventArgs e)
		{
			if (!await OBD2Odometer_Edit())
				OBD2OdometerLink.IsEntryVisible = true;
		}

		private async Task<bool> OBD2Odometer_Edit()
		{
			// Any negative result means the entry was refused, so these values cannot be entered
			// below zero.
			var DataDouble = await Controls.EditDouble(OBD2OdometerLink, Language.Base.Settings_OBD2Odometer);

			if (DataDouble < 0)
				return false;

			// Rewritten from the parsed number, so '012.50' shows as '12.5' where the culture uses
			// a decimal point.
			OBD2OdometerLink.EntryText = DataDouble.ToString();

			if (App.Settings.Data.OBD2Odometer == DataDouble)
				return true;

			App.Settings.Data.OBD2Odometer = DataDouble;
			App.Settings.IsUpdated = true;

			return true;
		}

		private async void OBD2TotalHoursEntry_Completed(object sender, EventArgs e)
		{
			if (!await OBD2TotalHours_Edit())
				OBD2TotalHoursLink.IsEntryVisible = true;
		}

		private async Task<bool> OBD2TotalHours_Edit()
		{
			// Same rules as the OBD-II odometer entry.
			var DataDouble = await Controls.EditDouble(OBD2TotalHoursLink, Language.Base.Settings_OBD2TotalHours);

			if (DataDouble < 0)
				return false;

			OBD2TotalHoursLink.EntryText = DataDouble.ToString();

			if (App.Settings.Data.OBD2TotalHours == DataDouble)
				return true;

			App.Settings.Data.OBD2TotalHours = DataDouble;
			App.Settings.IsUpdated = true;

			return true;
		}

		private void OptimizeDataRetrieval_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.OptimizeDataRetrieval = OptimizeDataRetrievalCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void QueueAdapterData_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.QueueAdapterData = QueueAdapterDataCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private async void LedBrightnessEntry_Completed(object sender, EventArgs e)
		{
			if (!await LedBrightness_Edit())
				LedBrightnessLink.IsEntryVisible = true;
		}

		/// <summary>
		/// Brightness is a percent from 1 to 100.
		/// </summary>
		private async Task<bool> LedBrightness_Edit()
		{
			var DataInt = await Controls.EditInt32(LedBrightnessLink, Language.Base.Settings_LedBrightness);

			if (DataInt < 0)
				return false;

			// Zero is refused here instead of being replaced by a default: 0 and 101 fail, while 1
			// and 100 pass.
			if (DataInt < 1 || DataInt > 100)
			{
				await Alert.ShowAlert(Language.Base.Settings_LedBrightness, Language.Base.Settings_LedBrightnessError);
				return false;
			}

			LedBrightnessLink.EntryText = DataInt.ToString();

			if (App.Settings.Data.LedBrightness == DataInt)
				return true;

			// The 1 to 100 check keeps the byte cast from losing anything.
			App.Settings.Data.LedBrightness = (byte)DataInt;
			App.Settings.IsUpdated = true;

			// Sent to the adapter when the page is left while connected.
			UpdateAdapterVariables = true;

			return true;
		}

		private void SleepMode_Checked(object sender, EventArgs e)
		{
			// Unchecking writes NoSleep whatever mode was saved before.
			App.Settings.Data.SleepMode = SleepModeCheckBox.IsChecked ? SleepModes.WakeOnApp : SleepModes.NoSleep;
			App.Settings.IsUpdated = true;

			UpdateAdapterVariables = true;
		}



		// Security

		/// <summary>
		/// Securing warns first. While connected the new security goes to the adapter at once;
		/// while disconnected it is kept for reaching an adapter already secured this way.
		/// </summary>
		private async void SecureDevice_Checked(object sender, EventArgs e)
		{
			// Only turning security on asks; turning it off is saved and sent without a question.
			if (SecureDeviceCheckBox.IsChecked && !await Alert.ShowConfirmAlertOkCancel(Language.Base.Settings_Security, Language.Base.Settings_SecurityDeviceWarning))
			{
				SecureDeviceCheckBox.IsChecked = false;
				return;
			}

			App.Settings.Data.SecureDevice = SecureDeviceCheckBox.IsChecked;
			App.Settings.IsUpdated = true;

			// Goes out at once while connected, unlike the variables sent on leaving.
			await SendSecurity();
		}

		private async void SecureAdapter_Checked(object sender, EventArgs e)
		{
			if (SecureAdapterCheckBox.IsChecked && !await Alert.ShowConfirmAlertOkCancel(Language.Base.Settings_Security, Language.Base.Settings_SecurityAdapterWarning))
			{
				SecureAdapterCheckBox.IsChecked = false;
				return;
			}

			App.Settings.Data.SecureAdapter = SecureAdapterCheckBox.IsChecked;

			// The adapter's address is what it is secured with.
			if (App.Settings.Data.SecureAdapter && App.IsConnected)
				App.Settings.Data.AdapterAddress = Adapter.DeviceAddress;

			// Saved after the address is taken, so both are written together.
			App.Settings.IsUpdated = true;

			await SendSecurity();
		}

		/// <summary>
		/// The name and password are kept only in encrypted form.
		/// </summary>
		private async void SecurityEntry_Completed(object sender, EventArgs e)
		{
			// Both entries are read together, so completing either one saves the pair.
			string UserName = SecurityNameEntry.Text.Trim();
			string Password = SecurityPasswordEntry.Text.Trim();

			// Only two empty entries clear the pair; a name with an empty password is still
			// encrypted and kept.
			if (UserName == "" && Password == "")
				App.Settings.Data.UserNamePassword = [];
			else
				App.Settings.Data.UserNamePassword = Encryption.EncryptUserNamePassword(UserName, Password);

			App.Settings.IsUpdated = true;

			// The new name and password are sent while connected.
			await SendSecurity();
		}



		// Vehicle Data

		private void IgnoreDEF_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.IgnoreDEF = IgnoreDEFCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void IgnoreTransData_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.IgnoreTransData = IgnoreTransDataCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void ShowTorque_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.ShowTorque = ShowTorqueCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private async void MaxTorqueEntry_Completed(object sender, EventArgs e)
		{
			if (!await MaxTorque_Edit())
				MaxTorqueLink.IsEntryVisible = true;
		}

		/// <summary>
		/// Zero asks the engine ECM for the maximum torque on the next connection.
		/// </summary>
		private async Task<bool> MaxTorque_Edit()
		{
			var DataInt = await Controls.EditInt32(MaxTorqueLink, Language.Base.Settings_MaxTorque);

			// Zero is saved as entered; the summary above describes what it means.
			if (DataInt < 0)
				return false;

			MaxTorqueLink.EntryText = DataInt.ToString();

			if (App.Settings.Data.MaxTorque == DataInt)
				return true;

			App.Settings.Data.MaxTorque = DataInt;
			App.Settings.IsUpdated = true;

			return true;
		}



		// Night Mode

		private void NightMode_Clicked(object sender, EventArgs e)
		{
			// Opening the night mode view refreshes the sensor reading, which ShowPage showed only
			// once.
			ShowLightSensorCurrent();
		}

		/// <summary>
		/// The three night modes exclude each other. The light sensor runs only while its mode is
		/// on.
		/// </summary>
		private async void LightSensor_Checked(object sender, EventArgs e)
		{
			bool IsLightSensorMode = LightSensorCheckBox.IsChecked;

			// Checking the sensor clears the other two boxes; unchecking it leaves the others
			// alone, so all three can end up off.
			if (IsLightSensorMode)
			{
				TimeNightModeCheckBox.IsChecked = false;
				ManualNightModeCheckBox.IsChecked = false;
			}

			// Saved before the sensor is started or stopped and before CheckNightMode reads the
			// settings.
			SaveNightModes();

			if (IsLightSensorMode)
			{
				// The time-based timer is stopped so that only the sensor drives night mode.
				App.StopNightModeTimer();
				App.LightSensor.StartSensor();
			}
			else
			{
				App.LightSensor.StopSensor();
			}

			ShowLightSensorCurrent();

			// Night mode is checked again under the new settings.
			await App.CheckNightMode();
		}

		private async void TimeNightMode_Checked(object sender, EventArgs e)
		{
			if (TimeNightModeCheckBox.IsChecked)
			{
				// StopLightSensorMode stops the sensor only when its box was checked.
				StopLightSensorMode();
				ManualNightModeCheckBox.IsChecked = false;
			}

			SaveNightModes();

			// The timer is stopped when time mode ends up off; this handler never starts it.
			if (!App.Settings.Data.IsTimeNightMode)
				App.StopNightModeTimer();

			await App.CheckNightMode();
		}

		private async void ManualNightMode_Checked(object sender, EventArgs e)
		{
			// Same exclusion as time mode, with the time box cleared instead.
			if (ManualNightModeCheckBox.IsChecked)
			{
				StopLightSensorMode();
				TimeNightModeCheckBox.IsChecked = false;
			}

			SaveNightModes();

			await App.CheckNightMode();
		}

		private void StopLightSensorMode()
		{
			if (!LightSensorCheckBox.IsChecked)
				return;

			LightSensorCheckBox.IsChecked = false;
			App.LightSensor.StopSensor();
		}

		private void SaveNightModes()
		{
			// All three are saved from the boxes at once, so the saved modes match what is shown,
			// and the views follow.
			App.Settings.Data.IsLightSensorMode = LightSensorCheckBox.IsChecked;
			App.Settings.Data.IsTimeNightMode = TimeNightModeCheckBox.IsChecked;
			App.Settings.Data.IsManualNightMode = ManualNightModeCheckBox.IsChecked;
			App.Settings.IsUpdated = true;

			SetNightModeViews();
		}

		private async void LightSensorLevelEntry_Completed(object sender, EventArgs e)
		{
			// Not part of EditPage, so a value is saved only when this entry is completed; a
			// refused entry just returns.
			var DataInt = await Controls.EditInt32(NightModeLink, LightSensorLevelEntry, Language.Base.Settings_LightSensor);

			if (DataInt < 0)
				return;

			if (DataInt == 0)
				DataInt = LightSensorLevelDefault;

			LightSensorLevelEntry.Text = DataInt.ToString();

			// Saved even when unchanged.
			App.Settings.Data.LightSensorLevel = DataInt;
			App.Settings.IsUpdated = true;
		}

		private async void LightSensorQueueSizeEntry_Completed(object sender, EventArgs e)
		{
			var DataInt = await Controls.EditInt32(NightModeLink, LightSensorQueueSizeEntry, Language.Base.Settings_LightSensor);

			if (DataInt < 0)
				return;

			// Zero is saved as entered, with no default put in its place.
			LightSensorQueueSizeEntry.Text = DataInt.ToString();

			App.Settings.Data.LightSensorQueueSize = DataInt;
			App.Settings.IsUpdated = true;

			// The sensor's queue is cleared after the size changes.
			App.LightSensor.ClearQueue();
		}

		/// <summary>
		/// Both times are checked together. Night normally begins after noon and ends before it,
		/// so other times are confirmed first.
		/// </summary>
		private async void NightModeEntry_Completed(object sender, EventArgs e)
		{
			// Completing either time entry runs this, and both times are parsed each time.
			if (!TryParseNightTime(NightBeginEntry.Text, out TimeOnly BeginTime))
			{
				await Alert.ShowAlert(Language.Base.Settings_NightModeBeginTime, Language.Base.Settings_NightTimeError);
				NightModeLink.Focus(NightBeginEntry);
				return;
			}

			if (!TryParseNightTime(NightEndEntry.Text, out TimeOnly EndTime))
			{
				await Alert.ShowAlert(Language.Base.Settings_NightModeEndTime, Language.Base.Settings_NightTimeError);
				NightModeLink.Focus(NightEndEntry);
				return;
			}

			// Example: 21:00 to 6:00 saves without asking, while 9:00 to 17:00, or 21:00 to 12:30
			// (hour 12), asks first.
			if (BeginTime.Hour < 12 || EndTime.Hour >= 12)
			{
				// Declining saves nothing; the typed texts stay in the entries.
				if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_NightModeTime, Language.Base.Settings_NightBeginEndEdit))
					return;
			}

			// Saved from the parsed ticks, the same ticks GetNightTimeText reads back.
			App.Settings.Data.NightBeginTime = new(BeginTime.Ticks);
			App.Settings.Data.NightEndTime = new(EndTime.Ticks);
			App.Settings.IsUpdated = true;

			// Rewritten in the current form: '21:00' typed with 12 hour display shows as '9:00
			// PM'.
			NightBeginEntry.Text = GetNightTimeText(BeginTime.Ticks);
			NightEndEntry.Text = GetNightTimeText(EndTime.Ticks);

			// Night mode is checked again with the new times.
			await App.CheckNightMode();
		}



		// App

		private async void TruckNoEntry_Completed(object sender, EventArgs e)
		{
			// Trimmed before the compare, so added spaces alone do not count as a change.
			string TruckNo = TruckNoLink.EntryText.Trim();

			TruckNoLink.EntryText = TruckNo;

			if (App.Settings.Data.TruckNo == TruckNo)
				return;

			App.Settings.Data.TruckNo = TruckNo;
			App.Settings.IsUpdated = true;
		}

		private async void CustomColors_Clicked(object sender, EventArgs e)
		{
			await App.Navigate(App.Pages.AppColors);
		}

		private async void AudioAlert_Clicked(object sender, EventArgs e)
		{
			AudioAlertsParms AudioAlertsParm = new AudioAlertsParms();

			AudioAlertsParm.PageTitle = Language.Base.AudioAlert_AppTitle;
			// The parameters travel under AudioAlertsParms.Key, with IsAppAlerts set and the app
			// alerts title.
			AudioAlertsParm.IsAppAlerts = true;

			await App.Navigate(App.Pages.AudioAlerts, AudioAlertsParms.Key, AudioAlertsParm);
		}

		private async void AlertDurationEntry_Completed(object sender, EventArgs e)
		{
			if (!await AlertDuration_Edit())
				AlertDurationLink.IsEntryVisible = true;
		}

		private async Task<bool> AlertDuration_Edit()
		{
			var DataInt = await Controls.EditInt32(AlertDurationLink, Language.Base.Settings_AlertDuration);

			if (DataInt < 0)
				return false;

			// Zero takes the default; there is no upper limit.
			if (DataInt == 0)
				DataInt = AlertDurationDefault;

			AlertDurationLink.EntryText = DataInt.ToString();

			if (App.Settings.Data.AlertDuration == DataInt)
				return true;

			App.Settings.Data.AlertDuration = DataInt;
			App.Settings.IsUpdated = true;

			return true;
		}

		private async void DimChangeLevelEntry_Completed(object sender, EventArgs e)
		{
			if (!await DimChangeLevel_Edit())
				DimChangeLevelLink.IsEntryVisible = true;
		}

		/// <summary>
		/// The entry is a percent; the setting keeps it as a fraction of full brightness.
		/// </summary>
		private async Task<bool> DimChangeLevel_Edit()
		{
			var DataInt = await Controls.EditInt32(DimChangeLevelLink, Language.Base.Settings_DimChangeLevel);

			if (DataInt < 0)
				return false;

			// Zero and anything over 100 fall back to the default instead of being refused: 150
			// becomes Math.Round(BrightnessChangeDefault * 100).
			if (DataInt == 0 || DataInt > 100)
				DataInt = (int)Math.Round(App.BrightnessChangeDefault * 100);

			DimChangeLevelLink.EntryText = DataInt.ToString();

			// Example: 35 is saved as 0.35.
			double DimChangeLevel = DataInt / 100d;

			// Compared as fractions, the same way they are stored.
			if (App.Settings.Data.DimChangeLevel == DimChangeLevel)
				return true;

			App.Settings.Data.DimChangeLevel = DimChangeLevel;
			App.Settings.IsUpdated = true;

			return true;
		}

		private async void FuelTanks_Clicked(object sender, EventArgs e)
		{
			await App.Navigate(App.Pages.FuelTanks);
		}

		private async void ClearPersistentData_Clicked(object sender, EventArgs e)
		{
			if (await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_ClearPersistentData, Language.Base.Settings_ClearPersistentDataWarning))
			{
				await App.Vehicle.ClearLastFuelData(true);
				await App.Vehicle.ClearLastDefFuelData();
			}

			// Runs whether or not the user confirmed.
			await App.EnablePage();
		}

		private async void TPMS_Clicked(object sender, EventArgs e)
		{
			await App.Navigate(App.Pages.TPMSConfig);
		}

		private async void DealerOrder_Clicked(object sender, EventArgs e)
		{
			// Dealer names must load before the page lists them. A failed lookup stays on this page.
			if (!await DealerSearch.GetDealerNames())
			{
				await Alert.ShowAlert(Language.Base.Settings_DealerSearch, Language.Base.Settings_DealerSearchError);
				await App.EnablePage();
				return;
			}

			await App.Navigate(App.Pages.DealerOrder);
		}



		// Offsets

		private async void OdometerOffsetEntry_Completed(object sender, EventArgs e)
		{
			if (!await OdometerOffset_Edit())
				OdometerOffsetLink.IsEntryVisible = true;
		}

		private async Task<bool> OdometerOffset_Edit()
		{
			var DataDouble = await EditOffset(OdometerOffsetLink, Language.Base.Settings_OdometerOffset);

			// NaN is EditOffset's failure mark; zero and negative offsets are valid values.
			if (double.IsNaN(DataDouble))
				return false;

			if (App.Settings.Data.OdometerOffset != DataDouble)
			{
				App.Settings.Data.OdometerOffset = DataDouble;
				App.Settings.IsUpdated = true;
			}

			return true;
		}

		private async void SpeedometerRatioEntry_Completed(object sender, EventArgs e)
		{
			if (!await SpeedometerRatio_Edit())
				SpeedometerRatioLink.IsEntryVisible = true;
		}

		/// <summary>
		/// Zero or an empty entry picks a ratio of 1, which leaves the speed as it is.
		/// </summary>
		private async Task<bool> SpeedometerRatio_Edit()
		{
			var DataDouble = await EditOffset(SpeedometerRatioLink, Language.Base.Settings_SpeedometerRatio);

			if (double.IsNaN(DataDouble))
				return false;

			if (DataDouble == 0)
				DataDouble = 1;

			// Both ends are included: 0.5 and 2 pass, 0.49 and 2.1 fail, and negative ratios fail
			// too.
			if (DataDouble < MinSpeedometerRatio || DataDouble > MaxSpeedometerRatio)
			{
				await Alert.ShowAlert(Language.Base.Settings_SpeedometerRatio, Language.Base.Settings_SpeedometerRatioError.Replace(MinSpeedometerRatioToken, MinSpeedometerRatio.ToString()).Replace(MaxSpeedometerRatioToken, MaxSpeedometerRatio.ToString()));
				SpeedometerRatioLink.Focus();
				return false;
			}

			// EditOffset already wrote the entry; it is written again so a zero shows as 1.
			SpeedometerRatioLink.EntryText = DataDouble.ToString();

			if (App.Settings.Data.SpeedometerRatio != DataDouble)
			{
				App.Settings.Data.SpeedometerRatio = DataDouble;
				App.Settings.IsUpdated = true;
			}

			return true;
		}

		private async void TotalHoursOffsetEntry_Completed(object sender, EventArgs e)
		{
			if (!await TotalHoursOffset_Edit())
				TotalHoursOffsetLink.IsEntryVisible = true;
		}

		private async Task<bool> TotalHoursOffset_Edit()
		{
			var DataDouble = await EditOffset(TotalHoursOffsetLink, Language.Base.Settings_TotalHoursOffset);

			if (double.IsNaN(DataDouble))
				return false;

			if (App.Settings.Data.TotalHoursOffset != DataDouble)
			{
				App.Settings.Data.TotalHoursOffset = DataDouble;
				App.Settings.IsUpdated = true;
			}

			return true;
		}

		private async void OutsideTempOffsetEntry_Completed(object sender, EventArgs e)
		{
			if (!await OutsideTempOffset_Edit())
				OutsideTempOffsetLink.IsEntryVisible = true;
		}

		private async Task<bool> OutsideTempOffset_Edit()
		{
			var DataDouble = await EditOffset(OutsideTempOffsetLink, Language.Base.Settings_OutsideTempOffset);

			if (double.IsNaN(DataDouble))
				return false;

			if (App.Settings.Data.OutsideTempOffset != DataDouble)
			{
				App.Settings.Data.OutsideTempOffset = DataDouble;
				App.Settings.IsUpdated = true;
			}

			return true;
		}

		private async void GPSSpeedOffsetEntry_Completed(object sender, EventArgs e)
		{
			if (!await GPSSpeedOffset_Edit())
				GPSSpeedOffsetLink.IsEntryVisible = true;
		}

		private async Task<bool> GPSSpeedOffset_Edit()
		{
			var DataDouble = await EditOffset(GPSSpeedOffsetLink, Language.Base.Settings_GPSSpeedOffset);

			if (double.IsNaN(DataDouble))
				return false;

			if (App.Settings.Data.GPSSpeedOffset != DataDouble)
			{
				App.Settings.Data.GPSSpeedOffset = DataDouble;
				App.Settings.IsUpdated = true;
			}

			return true;
		}

		private async void ElevationOffsetEntry_Completed(object sender, EventArgs e)
		{
			if (!await ElevationOffset_Edit())
				ElevationOffsetLink.IsEntryVisible = true;
		}

		private async Task<bool> ElevationOffset_Edit()
		{
			var DataDouble = await EditOffset(ElevationOffsetLink, Language.Base.Settings_ElevationOffset);

			if (double.IsNaN(DataDouble))
				return false;

			if (App.Settings.Data.ElevationOffset != DataDouble)
			{
				App.Settings.Data.ElevationOffset = DataDouble;
				App.Settings.IsUpdated = true;
			}

			return true;
		}

		private async void HeadingOffsetEntry_Completed(object sender, EventArgs e)
		{
			if (!await HeadingOffset_Edit())
				HeadingOffsetLink.IsEntryVisible = true;
		}

		private async Task<bool> HeadingOffset_Edit()
		{
			var DataDouble = await EditOffset(HeadingOffsetLink, Language.Base.Settings_HeadingOffset);

			if (double.IsNaN(DataDouble))
				return false;

			// The heading offset is stored as an int; the cast drops any fraction toward zero, so
			// 12.7 is compared and saved as 12.
			if (App.Settings.Data.HeadingOffset != (int)DataDouble)
			{
				App.Settings.Data.HeadingOffset = (int)DataDouble;
				App.Settings.IsUpdated = true;
			}

			return true;
		}

		/// <summary>
		/// Offsets may be negative, so the -999 that Controls.EditDouble returns cannot mark a bad
		/// entry here; NaN does instead. An empty entry is zero.
		/// </summary>
		private async Task<double> EditOffset(LinkEntry OffsetLink, string EntryName)
		{
			// AllowLeadingSign lets '-5' through.
			if (!Controls.IsEntryNumeric(OffsetLink, out double DataDouble, NumberStyles.AllowLeadingSign))
			{
				await Controls.ShowEditAlert(EntryName, Language.Base.Settings_NumericError);
				OffsetLink.Focus();
				return double.NaN;
			}

			// The parsed number is written back, so '-05' shows as '-5'.
			OffsetLink.EntryText = DataDouble.ToString();

			return DataDouble;
		}

		private async void NotAvailableEntry_Completed(object sender, EventArgs e)
		{
			string NotAvailable = NotAvailableLink.EntryText.Trim();

			// Data that is missing must always show something.
			if (NotAvailable == "")
				NotAvailable = NotAvailableDefault;

			// The entry shows the trimmed text, or the default that replaced an empty one.
			NotAvailableLink.EntryText = NotAvailable;

			if (App.Settings.Data.NotAvailable == NotAvailable)
				return;

			App.Settings.Data.NotAvailable = NotAvailable;
			App.Settings.IsUpdated = true;
		}



		// Font Size

		/// <summary>
		/// Font changes apply on the next start, where Setup copies the new size over.
		/// </summary>
		private async void FontSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Setting SelectedIndex in ShowPage fires this handler; the loaded check keeps that
			// from being treated as a user choice.
			if (!IsPageLoaded || FontSizePicker.SelectedIndex < 0)
				return;

			// The index casts straight to FontSizes because ShowPage added the items in that
			// order.
			var FontSize = (FontSizes)FontSizePicker.SelectedIndex;

			// Compared with the pending size when there is one, so picking the same pending size
			// again does nothing.
			if (FontSize == (App.Settings.Data.FontSizeChanged ? App.Settings.Data.NewFontSize : App.Settings.Data.FontSize))
				return;

			App.Settings.Data.NewFontSize = FontSize;
			// FontSizeChanged is set only when the choice differs from the size in use: with
			// Normal in use, picking Large and then Normal leaves NewFontSize at Normal and
			// FontSizeChanged false.
			App.Settings.Data.FontSizeChanged = FontSize != App.Settings.Data.FontSize;
			App.Settings.IsUpdated = true;

			// The alert says the change applies later; nothing is resized now.
			await Alert.ShowAlert(Language.Base.Settings_FontSize, Language.Base.Settings_FontSizeCompleted);
		}

		private async void FontSizeBaseEntry_Completed(object sender, EventArgs e)
		{
			int FontSizeBase;

			// Parsed here rather than through Controls because the base may be negative; an empty
			// entry counts as 0.
			if (!int.TryParse(FontSizeBaseLink.EntryText.Trim() == "" ? "0" : FontSizeBaseLink.EntryText.Trim(), NumberStyles.AllowLeadingSign, null, out FontSizeBase))
			{
				await Controls.ShowEditAlert(Language.Base.Settings_FontSizeBase, Language.Base.Settings_NumericError);
				FontSizeBaseLink.Focus();
				return;
			}

			// Example: -10 and 20 pass, while -11 and 21 fail.
			if (FontSizeBase < MinFontSizeBase || FontSizeBase > MaxFontSizeBase)
			{
				await Alert.ShowAlert(Language.Base.Settings_FontSizeBase, Language.Base.Settings_FontSizeBaseError);
				FontSizeBaseLink.Focus();
				return;
			}

			FontSizeBaseLink.EntryText = FontSizeBase.ToString();

			// Compared with the pending base when there is one, as with the font size.
			if (FontSizeBase == (App.Settings.Data.FontSizeBaseChanged ? App.Settings.Data.NewFontSizeBase : App.Settings.Data.FontSizeBase))
				return;

			App.Settings.Data.NewFontSizeBase = FontSizeBase;
			// Returning to the base in use clears the pending change.
			App.Settings.Data.FontSizeBaseChanged = FontSizeBase != App.Settings.Data.FontSizeBase;
			App.Settings.IsUpdated = true;

			await Alert.ShowAlert(Language.Base.Settings_FontSizeBase, Language.Base.Settings_FontSizeBaseCompleted);
		}



		// Time

		private void TimeZone_SelectedIndexChanged(object sender, EventArgs e)
		{
			// IsPageLoaded keeps the assignment in ShowPage from being saved as a user choice.
			if (!IsPageLoaded || TimeZonePicker.SelectedIndex < 0)
				return;

			if (App.Settings.Data.TimeZoneIndex == TimeZonePicker.SelectedIndex)
				return;

			// Saved as a position in App.TimeZones.
			App.Settings.Data.TimeZoneIndex = TimeZonePicker.SelectedIndex;
			App.Settings.IsUpdated = true;
		}

		private void MilitaryTime_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.IsMilitaryTime = MilitaryTimeCheckBox.IsChecked;
			App.Settings.IsUpdated = true;

			// The night time entries are rewritten at once in the new form.
			NightBeginEntry.Text = GetNightTimeText(App.Settings.Data.NightBeginTime.Ticks);
			NightEndEntry.Text = GetNightTimeText(App.Settings.Data.NightEndTime.Ticks);
		}



		// Email and Registration

		/// <summary>
		/// The address can change only while disconnected; a valid one is saved and the adapter
		/// registration checked again.
		/// </summary>
		private async void EmailAddressEntry_Completed(object sender, EventArgs e)
		{
			// A false keeps the entry open for correction.
			if (!await App.ValidateEmailAddress(EmailAddressLink.EntryText, true))
			{
				EmailAddressLink.IsEntryVisible = true;
				return;
			}

			// The entry shows the address as App.ValidateEmailAddress left it in the settings,
			// which may differ from what was typed.
			EmailAddressLink.EntryText = App.Settings.Data.EmailAddress;
		}

		private void UseLocalEmail_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.UseLocalEmailApp = UseLocalEmailCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		private void Register_Clicked(object sender, EventArgs e)
		{
			// Opening the registration view refills both entries from the settings, dropping any
			// unsaved text left in them.
			RegisterStoreEntry.Text = App.Settings.Data.StoreEmailAddress;
			RegisterAmazonEntry.Text = App.Settings.Data.AmazonOrderId;
		}

		/// <summary>
		/// A cleared field resets that registration. The check itself is the app's registration.
		/// </summary>
		private async void RegisterStoreEntry_Completed(object sender, EventArgs e)
		{
			// Lower-cased and trimmed before the check and the compare.
			string StoreEmailAddress = RegisterStoreEntry.Text.Trim().ToLower();

			// A refused address puts the cursor back in the entry and saves nothing.
			if (!await Email.IsValidAddress(StoreEmailAddress, true, false))
			{
				RegisterLink.Focus(RegisterStoreEntry);
				return;
			}

			RegisterStoreEntry.Text = StoreEmailAddress;

			if (App.Settings.Data.StoreEmailAddress == StoreEmailAddress)
				return;

			App.Settings.Data.StoreEmailAddress = StoreEmailAddress;
			App.Settings.IsUpdated = true;
			// IsRegistrationChanged is raised before UpdateRegistration, and both happen only on a
			// real change.
			App.IsRegistrationChanged = true;

			await App.UpdateRegistration();
		}

		private async void RegisterAmazonEntry_Completed(object sender, EventArgs e)
		{
			// The order id is trimmed but keeps its case, unlike the store address.
			string AmazonOrderId = RegisterAmazonEntry.Text.Trim();

			RegisterAmazonEntry.Text = AmazonOrderId;

			if (App.Settings.Data.AmazonOrderId == AmazonOrderId)
				return;

			App.Settings.Data.AmazonOrderId = AmazonOrderId;
			App.Settings.IsUpdated = true;
			App.IsRegistrationChanged = true;

			await App.UpdateRegistration();
		}



		// Support

		private async void SendEventLog_Clicked(object sender, EventArgs e)
		{
			string Message;

			try
			{
				// With no network the handler re-enables the page and returns without an alert of
				// its own.
				if (!await Email.CheckNetwork())
				{
					await App.EnablePage();
					return;
				}

				await Alert.ShowQuickInfoMessage(Language.Base.Alert_EmailSupport);

				await EventLog.Send(true, true, Language.Base.Settings_SendEventLog, "");

				// Email.IsSent decides the message; on failure Email.AlertMessage supplies it.
				if (await Email.IsSent())
					Message = Language.Base.Alert_EmailSuccess;
				else
					Message = Email.AlertMessage;
			}
			catch (Exception Ex)
			{
				// Any exception is reported through App.RaiseSystemError and replaced by a general
				// failure message.
				await App.RaiseSystemError("Settings1 SendEventLog", Ex, Helper.GetMethodTrace(""));

				Message = Language.Base.Alert_EmailFailed + Language.Base.Common_ContactSupportNewLine;
			}

			await Alert.ShowAlert(Language.Base.Settings_SendEventLog, Message);

			// The page is re-enabled on every path, including after an exception.
			await App.EnablePage();
		}

		private async void ClearEventLog_Clicked(object sender, EventArgs e)
		{
			if (await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_ClearEventLog, Language.Base.Settings_ClearEventLogConfirm))
			{
				// A failed clear also sends a notification email before telling the user.
				if (EventLog.Clear())
				{
					await Alert.ShowAlert(Language.Base.Settings_ClearEventLog, Language.Base.Settings_ClearEventLogSuccess);
				}
				else
				{
					await Email.SendNotification("Settings1 ClearEventLog - The Event Log was not cleared.");
					await Alert.ShowAlert(Language.Base.Settings_ClearEventLog, Language.Base.Settings_ClearEventLogFailed);
				}
			}

			// Runs whether or not the user confirmed.
			await App.EnablePage();
		}

		/// <summary>
		/// Every notice the user hid with Got It is shown again.
		/// </summary>
		private async void ResetAlerts_Clicked(object sender, EventArgs e)
		{
			var Data = App.Settings.Data;

			// Setting each flag to false brings its notice back; a new notice flag has to be added
			// to this list to be reset by this row.
			Data.ClearFaultsNotice = false;
			Data.DefTankNotice = false;
			Data.FreightlinerFuelDataWarning = false;
			Data.FuelTankNotice = false;
			Data.IgnoreLocationNotice = false;
			Data.InActiveFaultsNotice = false;
			Data.NoLocationNotice = false;
			Data.ResetCycleNotice = false;
			Data.ResetFaultsNotice = false;
			Data.Show500KDatabus = false;
			Data.ShowAdapterBufferFullNotice = false;
			Data.ShowAndroidScrollPanNotice = false;
			Data.ShowCloseAppNotice = false;
			Data.ShowDashCompassNotice = false;
			Data.ShowDashConnectedNotLockedNotice = false;
			Data.ShowDashConnectedNotice = false;
			Data.ShowDashGettingStarted = false;
			Data.ShowDashGPSRequiredNotice1 = false;
			Data.ShowDashGPSRequiredNotice2 = false;
			Data.ShowDashNotFullyLockedNotice = false;
			Data.ShowDashRangeAlertNotice = false;
			Data.ShowDashSaveNotice = false;
			Data.ShowDataReconnection = false;
			Data.ShowFairSignalAlert = false;
			Data.ShowGPSDirectionNotice = false;
			Data.ShowGPSElevationNotice = false;
			Data.ShowGPSHeadingNotice = false;
			Data.ShowGPSMapNotice = false;
			Data.ShowGaugesChangeFontSize = false;
			Data.ShowGaugesConnectedNotice = false;
			Data.ShowGaugesFontSizeNotice = false;
			Data.ShowGaugesNoticeAbsolute = false;
			Data.ShowGaugesNoticeStacked = false;
			Data.ShowGaugesSelectionNotice = false;
			Data.ShowJ1708NotNeededNotice = false;
			Data.ShowPoorSignalAlert = false;
			Data.ShowResizeDashNote = false;
			Data.ShowSnapSizeToGridAlert = false;
			Data.ShowUnRegisteredAdapter = false;
			Data.TripShowLocationNotice = false;
			Data.TripUpdateNotesNotice = false;

			// One IsUpdated covers all the flags.
			App.Settings.IsUpdated = true;

			await Alert.ShowQuickSuccessMessage(Language.Base.Settings_ResetAlerts);

			await App.EnablePage();
		}

		/// <summary>
		/// A confirmed reset closes the app, which deletes all app data on its way out.
		/// </summary>
		private async void ResetApp_Clicked(object sender, EventArgs e)
		{
			if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_ResetApp, Language.Base.Settings_ResetAppAlert + Language.Base.Settings_ResetAppDeleteText + Language.Base.Settings_ResetAppConfirm))
			{
				await App.EnablePage();
				return;
			}

			// Logged before the flag is set and the app closes.
			EventLog.LogMessage("Settings1 ResetApp - The user reset the App.");

			// Must be set before CloseApp runs.
			App.ResetApp = true;

			await CloseApp();
		}

		/// <summary>
		/// The adapter test needs the adapter connected and the ignition on. The result comes back
		/// from the adapter through ShowStatus.
		/// </summary>
		private async void TestAdapter_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (!App.IsConnected)
				{
					await Alert.ShowAlert(Language.Base.Settings_TestAdapter, Language.Base.Settings_ResetAdapterTextConnected.Trim());
					return;
				}

				// The test is refused with the key off, before any question is asked.
				if (App.Vehicle.IsKeyOff)
				{
					await Alert.ShowAlert(Language.Base.Settings_TestAdapter, Language.Base.Settings_TestAdapterKeyOff);
					return;
				}

				if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Settings_TestAdapter, Language.Base.Settings_TestAdapterAlert))
					return;

				EventLog.LogMessage("Settings1 TestAdapter - Testing the Adapter.", false);

				// A failed send is reported as both buses failing; a successful send only starts
				// the test, and the alert says the result follows.
				if (!await App.CommData.SendSyncPid(PIDCommands.AdapterTest))
				{
					await Alert.ShowAlert(Language.Base.Settings_TestAdapter, Language.Base.Settings_TestAdapterJ1939Failed + "\n\n" + Language.Base.Settings_TestAdapterJ1708Failed);
					return;
				}

				await Alert.ShowAlert(Language.Base.Settings_TestingAdapter, Language.Base.Settings_TestAdapterResult);
			}
			finally
			{
				// The page is re-enabled on every return, including the early ones.
				await App.EnablePage();
			}
		}

		/// <summary>
		/// The adapter disconnects itself after a factory reset.
		/// </summary>
		private async void ResetAdapter_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (!App.IsConnected)
				{
					await Alert.ShowAlert(Language.Base.Settings_ResetAdapter, Language.Base.Settings_ResetAdapterTextConnected.Trim());
					return;
				}

				if (!await Alert.ShowConfirmAlertOkCancel(Language.Base.Settings_ResetAdapter, Language.Base.Settings_ResetAdapterAlert))
					return;

				EventLog.LogMessage("Settings1 ResetAdapter - The user reset the Adapter.");

				// Sent only after an OK; a cancel returns through finally.
				await App.CommData.ResetFactorySettings();

				// The rows are set again to match App.IsConnected after the reset.
				SetConnectedControls();
			}
			finally
			{
				await App.EnablePage();
			}
		}

		private void HideStartupAlerts_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.HideStartupAlerts = HideStartupAlertsCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
		}

		/// <summary>
		/// The page is rebuilt so the descriptions show or hide at once.
		/// </summary>
		private async void HideDescriptions_Checked(object sender, EventArgs e)
		{
			App.Settings.Data.HideDescriptions = HideDescriptionsCheckBox.IsChecked;
			App.Settings.IsUpdated = true;

			// The reload comes back through ShowPage, which calls InitializeComponent when
			// IsReloadingPage is set.
			await App.ReloadPage();
		}



		// Backup and Restore

		private async void BackupButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_BackupRestoreAbout);

				await Alert.ShowQuickInfoMessage(Language.Base.Settings_Backup_Settings);

				// The order is settings, colors, the custom dash if loaded, then trips and dashes;
				// the first failure stops the rest, while a cancelled file does not.
				if (!await BackupFile(App.Settings.FolderPath, App.Settings.FileFullName, Language.Base.Settings_Backup_AppSettings))
					return;

				if (!await BackupFile(App.Colors.FolderPath, App.Colors.FileFullName, Language.Base.Settings_Backup_AppColors))
					return;

				// The custom dash is backed up only when a dash is loaded.
				if (App.VehicleDash != null && App.VehicleDash.Dash != null)
				{
					if (!await BackupFile(App.VehicleDash.Dash.FolderPath, App.VehicleDash.Dash.FileFullName, Language.Base.Settings_Backup_CustomDash))
						return;
				}

				if (!await BackupFolder(App.TripsFolder, Language.Base.Settings_Backup_SavedTrips, Language.Base.Settings_Backup_SavedTrip, Language.Base.Settings_Backup_NoTrips))
					return;

				if (!await BackupFolder(App.DashesFolder, Language.Base.Settings_Backup_SavedDashes, Language.Base.Settings_Backup_SavedDash, Language.Base.Settings_Backup_NoDashes))
					return;

				// Reached only when every step returned true, cancelled files included.
				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Backup_Complete);
			}
			catch (Exception Ex)
			{
				// Any exception is reported through App.RaiseSystemError and replaced by a general
				// error message.
				await App.RaiseSystemError("Settings1 Backup", Ex, Helper.GetMethodTrace(""));

				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Backup_SystemError + Language.Base.Common_ContactSupport);
			}
		}

		/// <summary>
		/// Saved trips and dashes are backed up one file at a time; an empty folder is only
		/// reported.
		/// </summary>
		private async Task<bool> BackupFolder(string FolderName, string FolderFriendlyName, string FileFriendlyName, string NoFilesMessage)
		{
			// Folder names are relative to App.AppPath.
			string FolderPath = Helper.GetPath(App.AppPath, FolderName);

			// A missing folder counts as empty, and only .xml files are taken.
			string[] FileNames = Directory.Exists(FolderPath) ? Helper.GetFileNames(FolderPath, ".xml") : [];

			if (FileNames.Length == 0)
			{
				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, NoFilesMessage);
				// An empty folder is not a failure, so the backup moves on to the next step.
				return true;
			}

			await Alert.ShowQuickInfoMessage(Language.Base.Settings_Backup_BackingUp + FolderFriendlyName);

			foreach (string FileName in FileNames)
			{
				// The friendly name quotes the file name without its extension, so trip1.xml is
				// named 'trip1'.
				if (!await BackupFile(FolderPath, FileName, FileFriendlyName + " '" + Path.GetFileNameWithoutExtension(FileName) + "'"))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Each file goes through the device's save dialog. Returns false when the backup should
		/// stop after an error.
		/// </summary>
		private async Task<bool> BackupFile(string FolderPath, string FileName, string FriendlyName)
		{
			// The stream is disposed when the method returns, after the save dialog has finished
			// with it.
			using var BackupStream = Helper.GetInputStream(FolderPath, FileName);

			if (BackupStream == null)
			{
				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Backup_Error.Replace(FileNameToken, FriendlyName) + Language.Base.Common_ContactSupport);
				return false;
			}

			// No token is passed, so the save ends only through the dialog itself.
			var Result = await FileSaver.Default.SaveAsync(FileName, BackupStream, CancellationToken.None);

			if (Result.IsSuccessful)
				return true;

			// A cancel in the dialog is reported and counted as success, so the remaining files
			// are still offered.
			if (Result.Exception is OperationCanceledException)
			{
				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Backup_Cancelled.Replace(FileNameToken, FriendlyName));
				return true;
			}

			// Any other failure is logged with its exception and stops the backup.
			EventLog.LogMessage("Settings1 BackupFile - " + FileName, Result.Exception, Helper.GetMethodTrace(""));

			await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Backup_Error.Replace(FileNameToken, FriendlyName) + Language.Base.Common_ContactSupport);

			return false;
		}

		/// <summary>
		/// Restored files are recognised by name (settings, colours, custom dash) or by content
		/// (saved trip, saved dash). Restoring the settings, colours or custom dash closes the app
		/// so it starts again from the restored files.
		/// </summary>
		private async void RestoreButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_Confirm);

				// Files[0] carries the status of the whole pick, so a cancel or an error there
				// ends the restore.
				var Files = await Helper.BrowseMultiple();

				if (Files[0].Status == App.FileDataStatus.Cancel)
				{
					await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_Cancelled);
					return;
				}

				if (Files[0].Status == App.FileDataStatus.Error)
				{
					await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_Error + Language.Base.Common_ContactSupport);
					return;
				}

				// Gathers across all files whether any restore needs the app to close.
				bool IsCloseApp = false;

				foreach (var File in Files)
				{
					// Files that could not be read are skipped without a message.
					if (File.Status != App.FileDataStatus.Ok)
						continue;

					// Name checks come first, so an app file is never tried as a trip or a dash.
					if (File.FileName == App.Settings.FileFullName)
					{
						// The |= keeps IsCloseApp true once any app file has been restored.
						IsCloseApp |= await RestoreAppFile(App.Settings, File);
					}
					else if (File.FileName == App.Colors.FileFullName)
					{
						IsCloseApp |= await RestoreAppFile(App.Colors, File);
					}
					else if (App.VehicleDash != null && App.VehicleDash.Dash != null && File.FileName == App.VehicleDash.Dash.FileFullName)
					{
						IsCloseApp |= await RestoreAppFile(App.VehicleDash.Dash, File);
					}
					else if (IsFileOfType(File, new XmlSerializer(typeof(Trip.TripData))))
					{
						// A file that reads back as a trip is written into the trips folder under
						// its picked name, and no restart is needed.
						Helper.WriteFileBytes(Helper.GetPath(App.AppPath, App.TripsFolder), File.FileName, File.DataArray, true);
						await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_Restored.Replace(FriendlyNameToken, Language.Base.Settings_Restore_Trip).Replace(FileNameToken, File.FileShortName));
					}
					else if (IsFileOfType(File, new XmlSerializer(typeof(DashXml.tf))))
					{
						// Dashes are written the same way into the dashes folder.
						Helper.WriteFileBytes(Helper.GetPath(App.AppPath, App.DashesFolder), File.FileName, File.DataArray, true);
						await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_Restored.Replace(FriendlyNameToken, Language.Base.Settings_Restore_Dash).Replace(FileNameToken, File.FileShortName));
					}
					else
					{
						// A file that matches no name and no kind is reported and skipped.
						await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_Invalid.Replace(FileNameToken, File.FileName));
					}
				}

				// Closing waits until every picked file is handled, so all of them are restored
				// before the app closes.
				if (IsCloseApp)
				{
					await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_CloseApp);

					await CloseApp();
					return;
				}

				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_Complete);
			}
			catch (Exception Ex)
			{
				await App.RaiseSystemError("Settings1 Restore", Ex, Helper.GetMethodTrace(""));

				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_SystemError + Language.Base.Common_ContactSupportNewLine);
			}
		}

		/// <summary>
		/// Returns true when the file was restored over one the app has loaded.
		/// </summary>
		private async Task<bool> RestoreAppFile(SettingsBase AppFile, App.FileDataContents File)
		{
			// The content must match too, so a renamed file of another kind is refused.
			if (!IsFileOfType(File, AppFile.DataSerializer))
			{
				await Alert.ShowAlert(Language.Base.Settings_BackupRestoreTitle, Language.Base.Settings_Restore_Invalid.Replace(FileNameToken, File.FileName));
				return false;
			}

			// Written over the app's own file in the app's own folder.
			Helper.WriteFileBytes(AppFile.FolderPath, AppFile.FileFullName, File.DataArray, true);

			// The close saves the settings in memory, so they are read back from the restored file.
			if (AppFile == App.Settings)
				await App.Settings.Initialize();

			// True makes the caller close the app.
			return true;
		}

		/// <summary>
		/// A file is taken as a given kind only when it reads back as that kind.
		/// </summary>
		private static bool IsFileOfType(App.FileDataContents File, XmlSerializer Serializer)
		{
			try
			{
				// Parsed from the bytes in memory; nothing is written until this returns true.
				using var Stream = new MemoryStream(File.DataArray);
				using var Reader = XmlReader.Create(Stream);

				// CanDeserialize checks the root element, and the full Deserialize then has to
				// succeed as well.
				if (!Serializer.CanDeserialize(Reader))
					return false;

				return Serializer.Deserialize(Reader) != null;
			}
			catch
			{
				// Any read or parse error means the file is not this kind.
				return false;
			}
		}



		// System

		private async void System_Clicked(object sender, EventArgs e)
		{
			// The System row opens the second settings page.
			await App.Navigate(App.Pages.Settings2);
		}
	}
}
