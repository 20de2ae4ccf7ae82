using System.Collections;
using System.Globalization;
using Microsoft.VisualBasic;

namespace FennoVan;


// All the code for this page (DashCustomize)
public partial class DashCustomize : BasePage, IQueryAttributable
	{

	#region Constructors and Destructors ***************************************

	public DashCustomize()
		{

		Controls.PageTextSize = TextSizes.TextSettings;

		InitializeComponent();
		}

	#endregion
	#region Properties **********************************************************

	// Adjusted Group Number
	int GroupNo = -1;


	// Gauges exists
    bool GaugesExists { get { return App.VehicleDash != null && App.VehicleDash.GaugesExist; } }


	// Resize dash
	int ResizeGroupNo = 0;

	double ResizeFactor = 1;

	bool IsResizeAppLandscape = true;

	ArrayList ResizeAppDevices = new ArrayList();		// AppDevices List


	// Page Update
	bool UpdateDash = false;
	bool UpdateGroupNo = false;
	bool UpdateLockGauges = false;
	bool UpdateSnapToGrid = false;
	bool UpdateSizeToGrid = false;

	// Is Editing
	bool IsEditing = false;


	// Save Screenshot when returning from Dash View
	byte[] ScreenCapture;
	bool TakenScreenShot = false;


	// Gauge Customize parameters
	GaugeCustomizeParms GaugeCustomizeParm;


	// Graphic Gauges List

	public class GraphicGaugeList
		{
		public int Index = 0;
		public bool IsSelected = false;

		public long GaugeId { get; set; }
		public BfVehicleDash.GaugeTypes GaugeType { get; set; }
		public string GaugeName { get; set; }

		public Color BackgroundColor { get; set; }
		}


	// Properties

	//Text Gauges

	bool IsTextGauge
		{
		get { return _IsTextGauge; }
		// The two flags are kept opposite through these setters. Initialize sets both fields to
		// false directly, bypassing that rule.
		set { _IsTextGauge = value; _IsGraphicGauge = IsTextGauge ? false : true; }
		}

	bool _IsTextGauge = false;

	bool IsGraphicGauge
		{
		get { return _IsGraphicGauge; }
		set { _IsGraphicGauge = value; _IsTextGauge = IsGraphicGauge ? false : true; }
		}

	bool _IsGraphicGauge = false;

	// Page Is Loaded
	bool IsPageLoaded = false;

	// Audio Alarm
	AudioAlert AudioAlert;

	// Query Attributes

	// AutoSave Dash
	const string AutoSaveToken = "#AutoSaveDash#";

	// Auto Resize
    const string AutoResizeToken = "#AutoResize#";

	// Font size tokens
	const string MinFontSizeToken = "#MinFontSize#";
	/// <summary>
	/// The token value "#MasFontSize#" differs from its name, so any text using it must match this
	/// exact spelling.
	/// </summary>
	const string MaxFontSizeToken = "#MasFontSize#";

	// Dash download
    const string DownloadDashToken = "#DownloadDash#";


	// App Device

	int AppWidth = 0;
	int AppHeight = 0;


	// Resize Factor
	double ResizeAppFactor = 1;

	// App Devices
	AppDevices AppDevice;

	#endregion
	#region Page Methods ********************************************************

	//* IQueryAttributable

	public void ApplyQueryAttributes(IDictionary<string, object> Parameters)
		{
		// Check for page parameters

		if (Parameters.Count == 0)
			{
			return;
			}


		// The key is read directly, so this throws if there are parameters but none named
		// "DashCustomize".
		DashCustomizeParms DashCustomizeParm = Parameters["DashCustomize"] as DashCustomizeParms;

		if (DashCustomizeParm == null)
			{
			return;
			}


		// Get the screen capture flag
		// Get Screen Capture

		TakenScreenShot = DashCustomizeParm.TakenScreenShot;
		ScreenCapture = DashCustomizeParm.ScreenCapture;


		// Clear the query attributes
		// So the page is loaded with fresh gauges

		Parameters.Clear();
		}


	//* OnStart

	public override async Task<bool> OnStart()
		{

		if (!await base.OnStart())
			return false;


		// Initialize
		Initialize();


		// Disable buttons
		SetButtons(false);


		// Show page data
		ShowPageData();


		// Enable buttons
		SetButtons();

		SetResizeButtons();


		IsPageLoaded = true;

		await EnablePage();

		return true;
		}


	//* OnStartup

	public override async Task OnStartup(bool IgnoreAlerts = false)
		{
		// Base

		await base.OnStartup(false);


		// Show dash getting started tips
		if (!App.Settings.Data.ShowDashGettingStarted && !App.VehicleDash.GaugesExist)
			{
			if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title + Language.Base.Dash_Customize_GettingStarted, Language.Base.Dash_Customize_GettingStartedText.Replace(
																																			DownloadDashToken, Language.Base.Dash_Customize_Download).Replace(
																																				"#ImportDash#", Language.Base.Dash_Customize_Import)))
				{
				App.Settings.Data.ShowDashGettingStarted = true;
				App.Settings.IsUpdated = true;
				}
			}


		// Notices

		if (App.IsConnected)
			{
			if (!App.Settings.Data.ShowDashConnectedNotice)
				{
				if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title, Language.Base.Gauges_Common_ConnectedWarning))
					{
					App.Settings.Data.ShowDashConnectedNotice = true;
					App.Settings.IsUpdated = true;
					}
				}
			}

		else
			{
			if (!App.Settings.Data.ShowDashSaveNotice)
				{
				if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title, Language.Base.Dash_Customize_SaveDashNotice))
					{
					App.Settings.Data.ShowDashSaveNotice = true;
					App.Settings.IsUpdated = true;
					}
				}
			}
		}


	//* OnAppearingAsync

	public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
		{
		// Page is Returning
		IsPageReturning = false;


		// Check for a Screenshot

		if (TakenScreenShot)
			{
			TakenScreenShot = false;

			await App.DisablePage(null);

			// Upload Dash
			await UploadDash();
			}


		// Check if returning pages

		// Page Return
		// If the page is resuming after showing another page;
		// then don't go to the top of the page, so the controls
		// remain at the same postion before navigating

		App.Pages PreviousAppPage = App.PreviousAppPage;

		// Returning from these pages keeps the scroll position instead of jumping to the top.
		if (PreviousAppPage == App.Pages.DashView ||
			PreviousAppPage == App.Pages.GaugeCustomize ||

		// From Dash Utilities
			PreviousAppPage == App.Pages.DashColors ||
			PreviousAppPage == App.Pages.DashUtilities ||
			PreviousAppPage == App.Pages.DashDownload)
			IsPageReturning = true;



		return await base.OnAppearingAsync();
		}


	//* OnNavigate

	public override async Task<bool> OnNavigate()
		{

		// Invalid entries stop navigation so the user can correct them. The dash is saved only
		// after the base navigation has run.
		if (!await EditPage())
			return false;


		ClosePage();


		await base.OnNavigate();


		await SaveDash();

		return true;
		}


	//* Initialize

	void Initialize()
		{
		// Initialize Variables

		GroupNo = -1;
		ResizeGroupNo = 0;
		ResizeFactor = 1;

		UpdateDash = false;
		UpdateGroupNo = false;
		UpdateLockGauges = false;
		UpdateSnapToGrid = false;
		UpdateSizeToGrid = false;
		IsEditing = false;

		IsPageLoaded = false;

		_IsTextGauge = false;
		_IsGraphicGauge = false;

		IsResizeAppLandscape = true;
		}


	//* ShowPage
	// Overrides the base page; for what Controls cause a return to the top of the page

	public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
		{
		// Show Page

		await base.ShowPage(this, this.PageScrollView, !IsPageReturning);


		// Set control text

		PageTitle.SetProperties(Title);

		AddGaugesLink.SetProperties(Language.Base.Dash_Customize_AddRemoveGauges, Language.Base.Dash_Customize_AddRemoveGaugesText);
		ColorsLink.SetProperties(Language.Base.CustomColors_DashColors, Language.Base.CustomColors_DashColorsText);
		ShowSimpleDashCheckBox.SetProperties(Language.Base.Dash_Customize_ShowSimpleDash, Language.Base.Dash_Customize_ShowSimpleDashText);
		UseTemplateCheckBox.SetProperties(Language.Base.Dash_Customize_UseTemplate, Language.Base.Dash_Customize_UseTemplateText);
		AutoSaveCheckBox.SetProperties(Language.Base.Dash_Customize_AutoSave, Language.Base.Dash_Customize_AutoSaveText.Replace(AutoSaveToken, "Auto Saved"));
		LockGaugesCheckBox.SetProperties(Language.Base.Dash_Customize_LockGauges, Language.Base.Dash_Customize_LockGaugesText);
		LockOrientationCheckBox.SetProperties(Language.Base.Dash_Customize_LockOrientation, Language.Base.Dash_Customize_LockOrientationText.Replace("#Settings_LockOrientation#", Language.Base.Settings_LockOrientation));
		IgnoreSingleTapCheckBox.SetProperties(Language.Base.Dash_Customize_IgnoreSingleTap, Language.Base.Dash_Customize_IgnoreSingleTapText);
		FullScreenCheckBox.SetProperties(Language.Base.Dash_Customize_FullScreen, Language.Base.Dash_Customize_FullScreenText);
		ShowNextPrevCheckBox.SetProperties(Language.Base.Dash_Customize_ShowNextPrev, Language.Base.Dash_Customize_ShowNextPrevText);
		GaugesAreCenteredCheckBox.SetProperties(Language.Base.Dash_Customize_AreCenteredAll, Language.Base.Dash_Customize_AreCenteredAllText);

		GroupNoLink.ViewLayout = GroupNoView;
		GroupNoLink.SetProperties(Language.Base.Gauges_Common_GroupNo, Language.Base.Dash_Customize_GroupNoText);
		GroupNoEntry.SetProperties("", Language.Base.Dash_Customize_GroupNo);
		GroupButton.Text = Language.Base.Dash_Customize_GroupButton;

		ResizeDashLink.ViewLayout = ResizeDashView;
		ResizeDashLink.SetProperties(Language.Base.Dash_Customize_ResizeDash, Language.Base.Dash_Customize_ResizeDashText);
		ResizeGroupNoEntry.SetProperties(ResizeGroupNo, Language.Base.Dash_Customize_ResizeGroup);
		ResizeFactorEntry.SetProperties(ResizeFactor, Language.Base.Dash_Customize_ResizeFactor);
		ResizeWidthButton.SetProperties(Language.Base.Dash_Customize_ResizeWidthButtonGroup);
		ResizeHeightButton.SetProperties(Language.Base.Dash_Customize_ResizeHeightButtonGroup);


		GridSizeLink.ViewLayout = GridSizeView;
		GridSizeLink.SetProperties(Language.Base.Dash_Customize_GridSize, Language.Base.Dash_Customize_GridSizeText);
		GridSizeHorizontalEntry.SetProperties("", Language.Base.Dash_Customize_GridSizeHorizontal);
		GridSizeVerticalEntry.SetProperties("", Language.Base.Dash_Customize_GridSizeVertical);

		SnapToGridCheckBox.SetProperties(Language.Base.Gauges_Common_SnapToGrid, Language.Base.Gauges_Common_SnapToGridText + Language.Base.Dash_Customize_UpdateAllGauges);
		SizeToGridCheckBox.SetProperties(Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SizeToGridText + Language.Base.Dash_Customize_UpdateAllGauges);


		string AudioMessage = Language.Base.Dash_Customize_RangeAlertsText + Language.Base.Settings_AudioAlert + "'.";

		AudioAlertLink.SetProperties(Language.Base.Dash_Customize_RangeAlerts, AudioMessage);

		GaugesPerRowPortraitLink.SetProperties(Language.Base.Dash_Customize_PerRowPortrait, Language.Base.Dash_Customize_PerRowPortraitText);
		GaugesPerRowLandscapeLink.SetProperties(Language.Base.Dash_Customize_PerRowLandscape, Language.Base.Dash_Customize_PerRowLandscapeText);

		LoadDashLink.SetProperties(Language.Base.Dash_Customize_Load, Language.Base.Dash_Customize_LoadText);
		SaveDashLink.SetProperties(Language.Base.Dash_Customize_Save, Language.Base.Dash_Customize_SaveText);
		ShareDashLink.SetProperties(Language.Base.Dash_Customize_Share, Language.Base.Dash_Customize_ShareText);
		ImportDashLink.SetProperties(Language.Base.Dash_Customize_Import, Language.Base.Dash_Customize_ImportText);
		UploadDashLink.SetProperties(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadText);
		RemoveDashLink.SetProperties(Language.Base.Dash_Customize_Remove, Language.Base.Dash_Customize_RemoveText);
		DownloadLink.SetProperties(Language.Base.Dash_Customize_Download, Language.Base.Dash_Customize_DownloadText);


		LineSeparator01.SetColors();
		LineSeparator02.SetColors();
		LineSeparator03.SetColors();
		LineSeparator04.SetColors();

		ShowButton.SetProperties(Language.Base.Dash_Customize_ShowButton);
		CustomizeButton.SetProperties(Language.Base.Dash_Customize_CustomizeButton);
		ClearButton.SetProperties(Language.Base.Dash_Customize_ClearButton);
		}


	void ClosePage()
		{
		//Page Closed

		GroupNoLink.Close();
		ResizeDashLink.Close();
		GridSizeLink.Close();
		}


	//* ConnectData
	// Overrides the base page; for monitoring of the interface device

	public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
		{

		if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
			return false;


		return true;
		}


	//* SetButtons

	void SetButtons()
		{
		SetButtons(GaugesExists);
		}


	void SetButtons(bool Enable)
		{
		GroupButton.IsEnabled = Enable;
		ShowButton.IsEnabled = Enable;
		CustomizeButton.IsEnabled = Enable;
		ClearButton.IsEnabled = Enable;
		}



	//* ShowPageData

	void ShowPageData()
		{

		ShowSimpleDashCheckBox.IsChecked = App.VehicleDash.Data.IsSimpleDash;
		UseTemplateCheckBox.IsChecked = App.VehicleDash.Data.UseTemplate;

		LockGaugesCheckBox.IsChecked = App.VehicleDash.Data.LockGauges;
		LockOrientationCheckBox.IsChecked = App.VehicleDash.Data.LockOrientation;
		IgnoreSingleTapCheckBox.IsChecked = App.VehicleDash.Data.IgnoreSingleTap;
		AutoSaveCheckBox.IsChecked = App.VehicleDash.Data.AutoSaveDash;
		FullScreenCheckBox.IsChecked = App.VehicleDash.Data.FullScreen;
		ShowNextPrevCheckBox.IsChecked = App.VehicleDash.Data.ShowNextPrev;
		GaugesAreCenteredCheckBox.IsChecked = App.VehicleDash.Data.IsCentered;

		ResizeFactorEntry.Text = "1";


		// Condition PerRow values
		GaugesPerRowPortraitLink.EntryText = Helper.NumericToString(App.VehicleDash.Data.GaugesPerRowPortrait, 2);
		GaugesPerRowLandscapeLink.EntryText = Helper.NumericToString(App.VehicleDash.Data.GaugesPerRowLandscape, 2);


		GridSizeVerticalEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GridSizeVertical, 2);
		GridSizeHorizontalEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GridSizeHorizontal, 2);

		SnapToGridCheckBox.IsChecked = App.VehicleDash.Data.SnapToGrid;
		SizeToGridCheckBox.IsChecked = App.VehicleDash.Data.SizeToGrid;


		SetCommonLayouts();
		}


	// SetCommonLayouts
	// Condition all view controls in one place
	// rather than having seperate methods for Text and Graphic

	void SetCommonLayouts()
		{
		// A dash with no gauges forces AutoSave on and full screen off, and hides the save,
		// upload, remove and resize options.
		if (!App.VehicleDash.GaugesExist)
			{
			// Turn AutoSave on
			AutoSaveCheckBox.IsChecked = true;
			App.VehicleDash.Data.AutoSaveDash = true;

			// Turn FullScreen off
			FullScreenCheckBox.IsVisible = false;

			FullScreenCheckBox.IsChecked = false;
			App.VehicleDash.Data.FullScreen = false;


			// Show, Hide Resize Dashboard
			ResizeDashLink.IsVisible = false;

			// Show, Hide Save
			SaveDashLink.IsVisible = false;

			// Show, Hide Remove
			RemoveDashLink.IsVisible = false;

			// Show, Hide Upload
			UploadDashLink.IsVisible = false;
			}

		else
			{
			// Show, Hide Resize Dashboard
			ResizeDashLink.IsVisible = true;

			// Show, Hide Save
			SaveDashLink.IsVisible = true;

			// Show, Hide Remove
			RemoveDashLink.IsVisible = true;

			// Show, Hide Upload
			UploadDashLink.IsVisible = true;
			}


		// Runs after the gauge check, so on an absolute layout it shows the resize link even when
		// there are no gauges.
		if (App.VehicleDash.Data.IsAbsoluteLayout)
			{
			// Show, Hide Group Button
			GroupNoLink.IsVisible = true;


			// Show Grid Size
			GridSizeLink.IsVisible = true;


			// Show , Hide Resize Dashboard
			ResizeDashLink.IsVisible = true;

			// Show Lock Gauges
			LockGaugesCheckBox.IsVisible = true;

			// Show Snap To Grid
			SnapToGridCheckBox.IsVisible = true;

			// Show Size To Grid
			SizeToGridCheckBox.IsVisible = true;

			// Show Show Next and Prev
			ShowNextPrevCheckBox.IsVisible = true;


			// Hide Gauges Perow
			GaugesPerRowPortraitLink.IsVisible = false;

			// Hide Gauges Perow
			GaugesPerRowLandscapeLink.IsVisible = false;

			// Hide Are Centered
			GaugesAreCenteredCheckBox.IsVisible = false;
			}

		else
			{
			// Show, Hide Group Box
			GroupNoLink.IsVisible = false;


			// Hide Grid Size
			GridSizeLink.IsVisible = false;


			// Hide Resize Dash
			ResizeDashLink.IsVisible = false;


			// Hide Lock Gauges
			LockGaugesCheckBox.IsVisible = false;

			// Hide Snap To Grid
			SnapToGridCheckBox.IsVisible = false;

			// Hide Size To Grid
			SizeToGridCheckBox.IsVisible = false;

			// Hide Show Next and Prev
			ShowNextPrevCheckBox.IsVisible = false;


			// Show GaugesPerRow Portrait
			GaugesPerRowPortraitLink.IsVisible = true;

			// Show GaugesPerRow Landscape
			GaugesPerRowLandscapeLink.IsVisible = true;

			// Show Are Centered
			GaugesAreCenteredCheckBox.IsVisible = true;
			}
		}


	//* Edit Controls

	async Task<bool> EditPage()
		{
		//Changes to overall dash are recorded as they occur

		if (!IsPageLoaded)
			return true;


		// Group No
		if (!await GroupNo_Edit())
			return false;


		// Resize Factors
		if (!await ResizeGroupNo_Edit())
			return false;

		if(!await ResizeFactor_Edit())
			return false;


		// Grid Size
		if (!await GridSizeVertical_Edit())
			return false;

		if (!await GridSizeHorizontal_Edit())
			return false;


		// Gauges Per Row
		if (!await GaugesPerRowPortrait_Edit())
			return false;

		if (!await GaugesPerRowLandscape_Edit())
			return false;


		return true;
		}


	// EditNumeric

	async Task<double> EditNumeric(DataEntryRow Control, string EntryName)
		{
		// Returns 0 for an empty entry, and also for the literal text "-999". Returns -999 for any
		// negative number, so callers test for -999 or for a value below zero. AllowDecimalPoint
		// does not allow a sign, so EditDouble may already reject a minus.
		string s = Control.Text.Trim();

		if (s == "")
			return 0;


		if (s == (App.ID.NotSet).ToString())
			return 0;


		double d = await Controls.EditDouble(Control, EntryName, NumberStyles.AllowDecimalPoint);

		if (d < 0)
			return App.ID.NotSet;


		return d;
		}


	//* Gauge Methods

	void RemoveGauge(int SelectedIndex)
		{
		// Remove the gauge from the gauge list

		if (IsTextGauge)
			App.VehicleDash.GaugesParameters.RemoveAt(SelectedIndex);

		else
			App.VehicleDash.GaugesParameters.RemoveAt(SelectedIndex);

		}


	//* Save

	async Task<bool> SaveDash()
		{
		// Save

		try
			{
			if (App.VehicleDash == null)
				return false;


			// Edit page
			// Changes to group and factors are recorded as they occur

			if (!await EditPage())
				return false;


			// Update gauges
			foreach (BfVehicleDash.GaugesParameter DashGauge in App.VehicleDash.GaugesParameters)
				{
				// Don't update Datalogger
				if (!DashGauge.IsBackDrop)
					{
					// Group
					if (UpdateGroupNo)
						{
						// Set to the new group, only if the gauge is in the Dashboard group (0) or the new group is Dashboard (0)
						if (DashGauge.GroupNo == 0 || GroupNo == 0)
							DashGauge.GroupNo = GroupNo;
						}

					if (UpdateLockGauges)
						{
						DashGauge.IsLocked = App.VehicleDash.Data.LockGauges;
						}


					if (UpdateSnapToGrid)
						{
						// Locked gauges are only updated when snap to grid is turned off
						if (!DashGauge.IsLocked || DashGauge.IsLocked && !App.VehicleDash.Data.SnapToGrid)
							DashGauge.SnapToGrid = App.VehicleDash.Data.SnapToGrid;
						}


					if (UpdateSizeToGrid)
						{
						// Locked gauges are only updated when size to grid is turned off
						if (!DashGauge.IsLocked || DashGauge.IsLocked && !App.VehicleDash.Data.SizeToGrid)
							DashGauge.SizeToGrid = App.VehicleDash.Data.SizeToGrid;
						}
					}

				}


			// The flags are cleared after the gauges are applied, so the next save does not repeat
			// a bulk change the user has since edited per gauge.
			UpdateGroupNo = false;
			UpdateLockGauges = false;
			UpdateSnapToGrid = false;
			UpdateSizeToGrid = false;


			// Save Dash
			await App.VehicleDash.Save();

			return true;
			}

		catch (Exception Exception)
			{
			await App.RaiseSystemError("DashCustomize SaveGauges", Exception, Helper.GetMethodTrace());
			return false;
			}

		}


	//* ShowDash

	async Task ShowDash()
		{
		// Show Dash

		await App.Navigate(App.Pages.DashView);
		}


	//* ClearDash

	async Task ClearDash(bool ShowAlert = true)
		{
		// Clear Dash

		// Confirm clear
		if (ShowAlert)
			{
			if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Title, Language.Base.Dash_Customize_ClearWarning))
				return;
			}


		// Clear dash
		await App.VehicleDash.Clear();


		// Reset gauge settings

		App.VehicleDash.Data.LockGauges = false;
		LockGaugesCheckBox.IsChecked = false;

		App.VehicleDash.Data.ShowNextPrev = true;
		ShowNextPrevCheckBox.IsChecked = true;

		App.VehicleDash.Data.SnapToGrid = false;
		App.VehicleDash.Data.SizeToGrid = false;

		SnapToGridCheckBox.IsChecked = false;
		SizeToGridCheckBox.IsChecked = false;

		App.VehicleDash.Data.UseTemplate = false;
		UseTemplateCheckBox.IsChecked = false;


		// Show data
		ShowPageData();


		if (ShowAlert)
			await Alert.ShowQuickInfoMessage(Language.Base.Dash_Customize_Clear);
		}


	//* RemoveDash

	async Task RemoveDash()
		{

		// Edit controls
		if (!await EditPage())
			return;


		await Alert.ShowQuickInfoMessage(Language.Base.Dash_Customize_Removing);


		// Remove Dash
		bool DashRemoved = App.Database.RemoveDash(App.VehicleDash.Data.DashId);


		// Email History

		if (DashRemoved)
			{
			// Parameters

			// Subject
			string Subject = App.Title + " Repository Dash - Removing " + App.VehicleDash.Data.DashName;

			// Message
			string Message = Helper.GetUserMessage("Removing Custom Dash." + Constants.vbCrLf + Constants.vbCrLf +
													"Dash Name: " + App.VehicleDash.Data.DashName + Constants.vbCrLf +
													"Version: " + App.VehicleDash.Data.Version + Constants.vbCrLf +
													"Id: " + App.VehicleDash.Data.DashId + Constants.vbCrLf +
													"Notes:" + Constants.vbCrLf +
													App.VehicleDash.Data.Notes, "");


			// Attachments

			ArrayList Attachments = new ArrayList();


			// Check for the dash file
			string Attachment = Helper.GetPath(BfVehicleDash.DashesAppPath, App.VehicleDash.Data.DashName + App.VehicleDash.Dash.FileExt);

			// The dash file is attached only if it still exists locally. The email is sent without
			// it otherwise.
			if (File.Exists(Attachment))
				Attachments.Add(Attachment);


			// Send Email
			await Email.SendMail("", App.UserEmailAddress, Subject, Message, Attachments);
			}


		else
			EventLog.LogMessage("DashCustomize RemoveDash - Dash not removed, DashId=" + App.VehicleDash.Data.DashId);



		// Alert message

		string Message2;

		if (DashRemoved)
			Message2 = Language.Base.Dash_Customize_Removed;
		else
			Message2 = Language.Base.Dash_Customize_RemoveNoDash;


		await Alert.ShowAlert(Language.Base.Dash_Customize_Remove, Message2);

		SetButtons(true);
		}


	//  Customize Gauges

	async Task CustomizeGauges()
		{

		// Initialize Parms

		GaugeCustomizeParms GaugeCustomizeParm = new GaugeCustomizeParms();

		GaugeCustomizeParm.SelectedGaugeId = -1;


		await App.Navigate(App.Pages.GaugeCustomize, "GaugeCustomize", GaugeCustomizeParm);
		}


	//* LockGauges

	void LockGauges(bool IsLocked = true)
		{
		// Lock Gauges

		App.VehicleDash.Data.LockGauges = IsLocked;


		// Update Lock Gauges
		UpdateLockGauges = true;
		UpdateDash = true;
		}


	//* TakeScreenShot

	async Task TakeScreenShot()
		{
		// Set to lock gauges
		LockGauges();


		// Ignore Alerts
		App.Alert.IgnoreAlerts();


		// Parameters
		DashViewParms DashViewParm = new DashViewParms();

		DashViewParm.TakeScreenShot = true;

		DashViewParm.IsDemoMode = App.IsDemoMode;
		DashViewParm.IsNightTime = App.VehicleDash.Data.IsNightTime;


		// Turn demomode off
		await App.SetDemoModeOn(false);


		// Go to the Dash View page

		await App.Navigate(App.Pages.DashView, "DashView", DashViewParm);
		}


	//* UploadDash

	async Task UploadDash()
		{
		// Upload Dash

		// Screenshot required
		if (ScreenCapture == null)
			{
			await Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadScreenshot + Language.Base.Common_ContactSupportNewLine);
			return;
			}


		// An empty capture means the screenshot step was cancelled. A null capture means none was
		// taken.
		if (ScreenCapture.Length == 0)
			{
			await Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadCanceled);
			return;
			}



		// Failure is reported only here. On success, UploadDashDatabase has already shown its own
		// alert.
		if (!await UploadDashDatabase())
			await Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadFailed + Language.Base.Common_ContactSupportNewLine);
		}



	//* UploadDashDatabase

	async Task<bool> UploadDashDatabase()
		{
		// Upload Dash To Datatbase

		try
			{
			await Alert.ShowQuickInfoMessage(Language.Base.Dash_Customize_Uploading);


			// A dash never saved under a name takes its own repository id here, saved in the dash, so
			// the upload, its email and a later Remove name the same entry
			if (App.VehicleDash.Data.DashId == Guid.Empty)
				{
				App.VehicleDash.Data.DashId = Guid.NewGuid();

				if (!await App.VehicleDash.Save())
					return false;
				}


			// Get the Dash output path
			string DashFilePath = App.VehicleDash.Dash.FilePath;


			// Get the .dsh file text
			string DashText = Helper.ReadFileText(DashFilePath);


			// Get Custom Dash image files in the Dash Gauge Images Path

			ArrayList DashImages = App.VehicleDash.GetDashImages();


			// Upload the Dash
			if (!App.Database.AddDash(DashText, ScreenCapture, ".jpg", DashImages))
				{
				return false;
				}


			// Response

			await Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_Uploaded);


			// Save the screenshot in the folder
			Helper.WriteFileBytes(BfVehicleDash.GaugesImagePath, BfVehicleDash.ScreenShotPath, ScreenCapture);


			// Email the details

			// Parameters

			// Subject
			string Subject = App.Title + " Repository Dash - Uploading " + App.VehicleDash.Data.DashName;

			// Message
			string Message = "Dash must be Verified and Approved (or Deleted)." + Constants.vbCrLf + Constants.vbCrLf + Helper.GetUserMessage(
								"Dash Name: " + App.VehicleDash.Data.DashName + Constants.vbCrLf +
								"Version: " + App.VehicleDash.Data.Version + Constants.vbCrLf +
								"Id: " + App.VehicleDash.Data.DashId + Constants.vbCrLf +
								"Notes:" + Constants.vbCrLf +
								App.VehicleDash.Data.Notes, "");


			// Attachments

			ArrayList Attachments = new ArrayList();

			Attachments.Add(DashFilePath);

			Attachments.Add(BfVehicleDash.ScreenShotPath);


			// Check for any Custom Images
			foreach (BfVehicleDash.DashImageClass DashImage in DashImages)
				Attachments.Add(Helper.GetPath(BfVehicleDash.GaugesImagePath, DashImage.FileName));


			// Send Email
			await Email.SendMail("", App.UserEmailAddress, Subject, Message, Attachments);


			// Check if the email was sent
			if (!await Email.IsSent())
				EventLog.LogMessage("DashUtilities UploadDashDatabase - Failed to Send Email.");


			// Delete File
			if (!Helper.DeleteFile(BfVehicleDash.ScreenShotPath))
				EventLog.LogMessage("DashUtilities UploadDashDatabase - Failed to Delete Screenshot File.");


			return true;
			}

		catch (Exception Exception)
			{
			await App.RaiseSystemError("DashUtilities UploadDashDatabase", Exception, Helper.GetMethodTrace());
			return false;
			}
		}


	//* Map the UI being altered, to the gauge property being chnaged, plus updating the actual gauge

	// General Controls

	// Use Template
	void UseTemplate_Checked(object sender, EventArgs e)
		{
		// Use template checked
		App.VehicleDash.Data.UseTemplate = UseTemplateCheckBox.IsChecked;

		// Update dash
		UpdateDash = true;
		}


	// Simple Dash Check Box
	async void ShowSimpleDash_Checked(object sender, EventArgs e)
		{
		// Absolute Layout checked (simple dash, no message)

		if (ShowSimpleDashCheckBox.IsChecked)
			{
			// Show warning message if there are any gauges
			if (App.VehicleDash.GaugesCount > 0)
				if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_ShowSimpleDash, Language.Base.Dash_Customize_ShowSimpleDashWarning))
					{
					// Unchecking here raises this handler again with IsChecked false. That pass
					// sets IsAbsoluteLayout back to true.
					ShowSimpleDashCheckBox.IsChecked = false;
					return;
					}


			// Check to remove any text or button gauges
			if (App.VehicleDash.TextCount > 0 || App.VehicleDash.ButtonCount > 0)
				App.VehicleDash.RemoveTextButtonGauges();


			// Lock gauges
			LockGauges();
			}


		// Orientation

		App.VehicleDash.Data.IsAbsoluteLayout = !ShowSimpleDashCheckBox.IsChecked;


		// Update dash
		UpdateDash = true;

		SetCommonLayouts();

		SetButtons();
		}



	// Auto Save
	void AutoSave_Checked(object sender, EventArgs e)
		{
		// Auto Save checked
		App.VehicleDash.Data.AutoSaveDash = AutoSaveCheckBox.IsChecked;


		// Update dash
		UpdateDash = true;
		}


	// Lock Gauges
	void LockGauges_Checked(object sender, EventArgs e)
		{
		// Lock Gauges checked
		LockGauges(LockGaugesCheckBox.IsChecked);
		}



	// Lockg Orientation
	async void LockOrientation_Checked(object sender, EventArgs e)
		{
		App.VehicleDash.Data.LockOrientation = LockOrientationCheckBox.IsChecked;


		// Update dash
		UpdateDash = true;
		}


	// Ignore Single Tap
	void IgnoreSingleTap_Checked(object sender, EventArgs e)
		{
		App.VehicleDash.Data.IgnoreSingleTap = IgnoreSingleTapCheckBox.IsChecked;


		// Update dash
		UpdateDash = true;
		}



	// Full Screen
	void FullScreen_Checked(object sender, EventArgs e)
		{
		// Full Screen checked
		var IsFullScreen = FullScreenCheckBox.IsChecked;

		App.VehicleDash.Data.FullScreen = IsFullScreen;

		// In full screen, next/prev is hidden and turned off. Leaving full screen shows the box
		// again, but it stays unchecked.
		ShowNextPrevCheckBox.IsVisible = !IsFullScreen;

		// Set to hide next previous if full screen is showing
		if (IsFullScreen)
			{
			ShowNextPrevCheckBox.IsChecked = false;
			App.VehicleDash.Data.ShowNextPrev = false;
			}


		// Update dash
		UpdateDash = true;
		}


	// Gauges Are Centered
	void GaugesAreCentered_Checked(object sender, EventArgs e)
		{
		// Gauges Are Centered checked
		App.VehicleDash.Data.IsCentered = GaugesAreCenteredCheckBox.IsChecked;


		// Update dash
		UpdateDash = true;
		}




	//* Show Next and Prev

	// Show Next Previous button checked
	void ShowNextPrev_Checked(object sender, EventArgs e)
		{
		// Show Next Prev checked
		App.VehicleDash.Data.ShowNextPrev = ShowNextPrevCheckBox.IsChecked;


		// Update dash
		UpdateDash = true;
		}


	//* Group Number

	// GroupNoEntry text changed
	async void GroupNoEntry_Completed(object sender, EventArgs e)
		{
		if (!await GroupNo_Edit())
			GroupNoLink.Focus(GroupNoEntry);
		}


	async Task<bool> GroupNo_Edit()
		{
		// A blank group entry leaves GroupNo unchanged, which starts at -1, so GroupButton does
		// nothing until a number is entered.
		if (GroupNoEntry.Text.Trim() == "")
			return true;


		int i = await Controls.EditInt32(GroupNoLink, GroupNoEntry, Language.Base.Gauges_Common_GroupNo);

		if (i < 0)
			return false;


		// Reset
		GroupNoEntry.Text = i.ToString();

		GroupNo = i;


		// Edit page
		return true;
		}


	// GroupButton clicked
	async void GroupButton_Clicked(object sender, EventArgs e)
		{
		// Edit controls
		if (!await EditPage())
			return;


		// -1 means no group has been entered yet.
		if (GroupNo < 0)
			return;


		// Show message warning group shift
		if (GaugesExists)
			{
			string Message;

			if (GroupNo == 0)
				Message = Language.Base.Dash_Customize_GroupNoWarning1;
			else
				Message = Language.Base.Dash_Customize_GroupNoWarning2;


			if (!await Alert.ShowConfirmAlert(Language.Base.Gauges_Common_GroupNo, Message))
				return;
			}


		// Update the gauges
		UpdateGroupNo = true;

		await Alert.ShowAlert(Language.Base.Gauges_Common_GroupNo, Language.Base.Dash_Customize_GroupUpdated);

		UpdateDash = true;
		}


	//* Resize Dashboard

	// Resize Dash Link Clicked
	async void ResizeDashLink_Clicked(object sender, EventArgs e)
		{
		// Show Resize Dash Note

		if (ResizeDashView.IsVisible && !App.Settings.Data.ShowResizeDashNote)
			{
			if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_ResizeDash, Language.Base.Dash_Customize_ResizeDashNote))
				{
				App.Settings.Data.ShowResizeDashNote = true;
				App.Settings.IsUpdated = true;
				}
			}
		}


	//* Resize Factor

	// Resize Group No
	async Task<bool> ResizeGroupNo_Edit()
		{
		// EditNumeric returns -999 for a negative entry, so any value below zero means the edit
		// failed. The cast to int truncates a decimal, for example 2.7 becomes group 2.
		int i = (int)await EditNumeric(ResizeGroupNoEntry, Language.Base.Dash_Customize_ResizeGroup);

		if (i < 0)
			return false;


		// Reset
		ResizeGroupNoEntry.Value = i;

		ResizeGroupNo = i;

		return true;
		}


	// Group No changed
	void ResizeGroupNoEntry_TextChanged(object sender, EventArgs e)
		{
		// Sets the integer as they type
		if (Int32.TryParse(ResizeGroupNoEntry.Text, out ResizeGroupNo))
			SetResizeButtons();
		}


	// ResizeGroupNoEntry text changed, don't show alert, check when clicking button
	async void ResizeGroupNoEntry_Completed(object sender, EventArgs e)
		{
		if (!await ResizeGroupNo_Edit())
			{
			ResizeDashLink.Focus(ResizeGroupNoEntry);
			return;
			}


		SetResizeButtons();
		}



	// Resize Factor
	async Task<bool> ResizeFactor_Edit()
		{
		try
			{
			// An empty entry is treated as the neutral factor 1 rather than as an error.
			if (ResizeFactorEntry.Text.Trim() == "")
				ResizeFactorEntry.Value = 1;


			double d = await Controls.EditDouble(ResizeFactorEntry, Language.Base.Dash_Customize_ResizeFactor, NumberStyles.AllowDecimalPoint);

			if (d < 0)
				return false;


			// A zero factor would collapse every gauge, so it gets its own alert.
			if (d == 0)
				{
				await Controls.ShowEditAlert(Language.Base.Dash_Customize_ResizeFactor, Language.Base.Dash_Customize_ResizeZero);
				return false;
				}


			// Set the text once more
			ResizeFactorEntry.Value = d;

			ResizeFactor = d;
			}

		finally
			{
			// Runs even when the edit fails, so the button state always reflects the current
			// ResizeGroupNo and ResizeFactor.
			SetResizeButtons();
			}

		return true;
		}


	// Factor changed
	void ResizeFactorEntry_TextChanged(object sender, EventArgs e)
		{

		// Sets the double as they type
		if (Double.TryParse(ResizeFactorEntry.Text, out ResizeFactor))
			SetResizeButtons();
		}



	// ResizeFactorEntry text changed, don't show alert, check when clicking button
	async void ResizeFactorEntry_Completed(object sender, EventArgs e)
		{
		if (!await ResizeFactor_Edit())
			ResizeDashLink.Focus(ResizeFactorEntry);
		}


	// Resize Button
	async void ResizeButton_Clicked(object sender, EventArgs e)
		{
		// Edit page
		if (!await EditPage())
			return;


		// Resize
		await ResizeDash(true, true);
		}


	/// <summary>
	/// The ResizeWidth and ResizeHeight arguments are not passed on. ResizeGauges always receives
	/// true, true, so the width-only and height-only buttons resize both axes by the same factor.
	/// </summary>
	async Task<bool> ResizeDash(bool ResizeWidth, bool ResizeHeight)
		{
		// Resize Factor already tested for zero in ResizeFactorEntry_Completed

		if (ResizeFactor == 1)
			{
			ResizeFactorEntry.Focus();
			await Alert.ShowAlert(Language.Base.Dash_Customize_ResizeFactor, Language.Base.Dash_Customize_ResizeNoResize);
			return false;
			}


		// Resize Gauges

		if (!await App.VehicleDash.ResizeGauges(ResizeGroupNo, ResizeFactor, true, true))
			{
			// Overlaps

			if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_ResizeFactor, Language.Base.Dash_Customize_ResizeError))
				return false;


			// Resize
			await App.VehicleDash.ResizeGauges(ResizeGroupNo, ResizeFactor, true, false);
			}


		// Resize Dash Width and Height
		if (ResizeGroupNo == 0 && App.VehicleDash.Data.Width > 0 && App.VehicleDash.Data.Height > 0)
			{
			// The dash size is scaled only for the whole dash (group 0), and only when both width
			// and height are known. A zero or negative size is left as it is. For example,
			// 1000 x 600 at a factor of 0.8 becomes 800 x 480.
			App.VehicleDash.Data.Width = App.VehicleDash.Data.Width * ResizeFactor;
			App.VehicleDash.Data.Height = App.VehicleDash.Data.Height * ResizeFactor;
			}


		UpdateDash = true;

		SetResizeButtons();


		string Message;

		if (ResizeGroupNo == 0)
			Message = Language.Base.Dash_Customize_ResizeCompleteDash;
		else
			Message = Language.Base.Dash_Customize_ResizeCompleteGroup;


		await Alert.ShowAlert(Language.Base.Dash_Customize_ResizeDash, Message);


		await ShowDash();

		return true;
		}


	// Resize Dashboard Width
	async void ResizeWidthButton_Clicked(object sender, EventArgs e)
		{
		// Fits the dashboard to the page width. For example, a page width of 800 and a dash width
		// of 1000 gives a factor of 0.8. A dash width of zero gives an infinite factor, because
		// the zero check is only in SetResizeButtons.
		ResizeFactor = App.PageWidth / App.VehicleDash.Data.Width;


		await ResizeDash(true, false);
		}



	// Resize Dashboard Height
	async void ResizeHeightButton_Clicked(object sender, EventArgs e)
		{
		// Fits the dashboard to the page height, the same way as the width. For example, a page
		// height of 600 and a dash height of 400 gives a factor of 1.5.
		ResizeFactor = App.PageHeight / App.VehicleDash.Data.Height;


		await ResizeDash(false, true);
		}



	// Make Resize Width and Height the same size
	void ResizeHeightButton_SizeChanged(object sender, EventArgs e)
		{
		ResizeButton.WidthRequest = ResizeHeightButton.Width;
		}



	// Set Resize Buttons
	void SetResizeButtons()
		{
		// Set Resize group button
		if (ResizeGroupNo == 0)
			ResizeButton.Text = Language.Base.Dash_Customize_ResizeButtonDash;
		else
			ResizeButton.Text = Language.Base.Dash_Customize_ResizeButtonGroup;


		// Enable Resize button
		ResizeButton.IsEnabled = ResizeFactor != 1;


		// Set Resize to dash width and height
		if (ResizeGroupNo == 0 && App.VehicleDash.Data.Width > 0 && App.VehicleDash.Data.Height > 0)
			{
			// The same ratios the width and height buttons would use. Each button is enabled only
			// when its ratio differs from 1, and only for the whole dash (group 0).
			double ResizeWidth = App.PageWidth / App.VehicleDash.Data.Width;
			double ResizeHeight = App.PageHeight / App.VehicleDash.Data.Height;


			// Enable buttons
			ResizeWidthButton.IsEnabled = ResizeWidth != 1;
			ResizeHeightButton.IsEnabled = ResizeHeight != 1;
			}

		else
			{
			// Disable buttons
			ResizeWidthButton.IsEnabled = false;
			ResizeHeightButton.IsEnabled = false;
			}
		}


	//* Grid Size

	// Snap To Grid
	async void SnapToGrid_Checked(object sender, EventArgs e)
		{
		// Show warning with touched gauge detail, also shows if gauge is locked
		if (GaugesExists)
			{
			// Message String
			string MessageString;

			if (SnapToGridCheckBox.IsChecked)
				MessageString = Language.Base.Dash_Customize_SnapToGridWarning;
			else
				MessageString = Language.Base.Dash_Customize_UpdateAlertWarning;


			if (!await Alert.ShowConfirmAlert(Language.Base.Gauges_Common_SnapToGrid, MessageString))
				{
				// Reverting the check box raises this handler again. For example, declining to
				// turn snapping on re-enters with the box unchecked, and shows the update warning
				// a second time.
				SnapToGridCheckBox.IsChecked = !SnapToGridCheckBox.IsChecked;
				return;
				}
			}


		// Update variables
		App.VehicleDash.Data.SnapToGrid = SnapToGridCheckBox.IsChecked;


		UpdateSnapToGrid = true;
		UpdateDash = true;
		}


	// Size To Grid
	async void SizeToGrid_Checked(object sender, EventArgs e)
		{

		// If using in App
		if (SizeToGridCheckBox.IsChecked && !App.IsDemoMode)
			{
			await Alert.ShowAlert(Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SizeToGridDemoMode);
			SizeToGridCheckBox.IsChecked = false;
			return;
			}


		// Show warning with touched gauge detail, also shows if gauge is locked
		if (GaugesExists)
			{
			// Message String
			string MessageString;

			if (SizeToGridCheckBox.IsChecked)
				MessageString = Language.Base.Dash_Customize_SizeToGridWarning;
			else
				MessageString = Language.Base.Dash_Customize_UpdateAlertWarning;


			if (!await Alert.ShowConfirmAlert(Language.Base.Gauges_Common_SizeToGrid, MessageString))
				{
				SizeToGridCheckBox.IsChecked = !SizeToGridCheckBox.IsChecked;
				return;
				}
			}


		// Update variables
		App.VehicleDash.Data.SizeToGrid = SizeToGridCheckBox.IsChecked;


		UpdateSizeToGrid = true;
		UpdateDash = true;
		}



	// Grid Size Vertical
	async void GridSizeVerticalEntry_Completed(object sender, EventArgs e)
		{

		if (!await GridSizeVertical_Edit())
			GridSizeLink.Focus(GridSizeVerticalEntry);
		}



	// Grid Size Horizontal
	async void GridSizeHorizontalEntry_Completed(object sender, EventArgs e)
		{

		if (!await GridSizeHorizontal_Edit())
			GridSizeLink.Focus(GridSizeHorizontalEntry);
		}


	async Task<bool> GridSizeVertical_Edit()
		{
		int i = (int)await EditNumeric(GridSizeVerticalEntry, Language.Base.Dash_Customize_GridSizeVertical);

		// -999 comes from EditNumeric for invalid input. A blank or zero entry defaults to a grid
		// of 10, and 1 is rejected, so the grid is always at least 2.
		if (i == App.ID.NotSet)
			return false;

		if (i == 0)
			i = 10;

		// Don't allow SnapToGrid = 0, 1

		else if (i < 2)
			{
			await Controls.ShowEditAlert(Language.Base.Dash_Customize_GridSizeVertical, Language.Base.Dash_Customize_GridSizeEdit);

			return false;
			}


		// An unchanged value does not set UpdateDash, so the dash is not marked as changed
		// needlessly.
		if (i == App.VehicleDash.Data.GridSizeVertical)
			return true;


		// Reset Gauge snap values
		App.VehicleDash.Data.GridSizeVertical = i;
		GridSizeVerticalEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GridSizeVertical, 2);


		// Update Gauges
		UpdateDash = true;

		return true;
		}


	async Task<bool> GridSizeHorizontal_Edit()
		{
		int i = (int)await EditNumeric(GridSizeHorizontalEntry, Language.Base.Dash_Customize_GridSizeHorizontal);

		// Follows the same rules as the vertical size: -999 is invalid, 0 becomes 10, and 1 is
		// rejected.
		if (i == App.ID.NotSet)
			return false;

		if (i == 0)
			i = 10;

		// Don't allow SnapToGrid = 0, 1

		else if (i < 2)
			{
			await Controls.ShowEditAlert(Language.Base.Dash_Customize_GridSizeHorizontal, Language.Base.Dash_Customize_GridSizeEdit);

			return false;
			}


		if (i == App.VehicleDash.Data.GridSizeHorizontal)
			return true;


		// Reset Gauge snap values
		App.VehicleDash.Data.GridSizeHorizontal = i;
		GridSizeHorizontalEntry.Text = Helper.NumericToString(App.VehicleDash.Data.GridSizeHorizontal, 2);


		// Update Gauges
		UpdateDash = true;

		return true;
		}


	// Gauges Per Row Portrait
	async void GaugesPerRowPortrait_Completed(object sender, EventArgs e)
		{
		if (!await GaugesPerRowPortrait_Edit())
			GaugesPerRowPortraitLink.Focus();
		}


	async Task<bool> GaugesPerRowPortrait_Edit()
		{
		// The row counts apply only to the simple dash. With an absolute layout, this check is
		// skipped and counts as success.
		if (!ShowSimpleDashCheckBox.IsChecked)
			return true;


		int i = await Controls.EditInt32(GaugesPerRowPortraitLink, Language.Base.Dash_Customize_PerRowPortrait);

		if (i < 0)
			return false;

		// For portrait, an entry of 0 means one gauge per row. For landscape, 0 means the maximum.
		// Both must fall between 1 and MaxGraphicGauges.
		if (i == 0)
			i = 1;


		if (i < 1 || (i > BfVehicleDash.MaxGraphicGauges))
			{
			await Controls.ShowEditAlert(Language.Base.Dash_Customize_PerRowPortrait, Language.Base.Dash_Customize_PerRowError);
			return false;
			}


		if (i == App.VehicleDash.Data.GaugesPerRowPortrait)
			return true;


		App.VehicleDash.Data.GaugesPerRowPortrait = i;

		GaugesPerRowPortraitLink.EntryText = (i.ToString());


		// Update Gauges
		UpdateDash = true;

		return true;
		}


	// Gauges Per Row Landscape
	async void GaugesPerRowLandscape_Completed(object sender, EventArgs e)
		{
		if (!await GaugesPerRowLandscape_Edit())
			GaugesPerRowLandscapeLink.Focus();
		}


	async Task<bool> GaugesPerRowLandscape_Edit()
		{
		if (!ShowSimpleDashCheckBox.IsChecked)
			return true;


		int i = await Controls.EditInt32(GaugesPerRowLandscapeLink, Language.Base.Dash_Customize_PerRowLandscape);

		if (i < 0)
			return false;

		// An entry of 0 in landscape means as many gauges per row as allowed. For example, it
		// becomes MaxGraphicGauges.
		if (i == 0)
			i = BfVehicleDash.MaxGraphicGauges;


		if (i < 1 || (i > BfVehicleDash.MaxGraphicGauges))
			{
			await Controls.ShowEditAlert(Language.Base.Dash_Customize_PerRowLandscape, Language.Base.Dash_Customize_PerRowError);
			return false;
			}


		if (i == App.VehicleDash.Data.GaugesPerRowLandscape)
			return true;


		App.VehicleDash.Data.GaugesPerRowLandscape = i;

		GaugesPerRowLandscapeLink.EntryText = (i.ToString());


		// Update Gauges
		UpdateDash = true;

		return true;
		}


	//* Action Buttons

	// Add Gauges to Dash
	async void AddGauges_Clicked(object sender, EventArgs e)
		{
		// Save the dash
		if (!await SaveDash())
			{
			await App.EnablePage(null);
			return;
			}


		// Show message about Bluetooth Range while updating gauges

		if (App.VehicleDash.Data.RangeAlert.Show && !App.Settings.Data.ShowDashRangeAlertNotice)
			{
			if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title, Language.Base.Dash_Customize_RangeAlertsWarning1))
				{
				App.Settings.Data.ShowDashRangeAlertNotice = true;
				App.Settings.IsUpdated = true;
				}
			}


		// Backup gauges in case of cancel
		App.VehicleDash.Backup();


		// Go to the Dash Gauges page
		await App.Navigate(App.Pages.DashGauges);
		}


	// Edit Colors
	async void Colors_Clicked(object sender, EventArgs e)
		{
		// Save the dash
		if (!await SaveDash())
			{
			await EnablePage();
			return;
			}


		// Update colors
		UpdateDash = true;


		await App.Navigate(App.Pages.DashColors);
		}


	// Audio Alert
	async void AudioAlert_Clicked(object sender, EventArgs e)
		{
		// Save the dash
		if (!await SaveDash())
			{
			await EnablePage();
			return;
			}


		// Update Range Active

		if (GaugesExists)
			await Alert.ShowAlert(Language.Base.Dash_Customize_RangeAlerts, Language.Base.Dash_Customize_GaugesUpdateWarning);


		// Update alert range
		UpdateDash = true;


		// Initialize and set range

		AudioAlert = new AudioAlert();
		// The dash range alert settings are handed to the audio alerts page through this
		// AudioAlert.
		AudioAlert.Range = App.VehicleDash.Data.RangeAlert;
		AudioAlert.AlertShowText = Language.Base.AudioAlert_ShowText;



		// Parameters

		AudioAlertsParms AudioAlertsParm = new AudioAlertsParms();

		AudioAlertsParm.PageTitle = Language.Base.AudioAlert_DashTitle;
		AudioAlertsParm.IsDashAlerts = true;
		AudioAlertsParm.AudioAlert = AudioAlert;


		await App.Navigate(App.Pages.AudioAlerts, "AudioAlerts", AudioAlertsParm);
		}


	// Dash Utilities

	async void LoadDash_Clicked(object sender, EventArgs e)
		{
		// Load and Import skip the page edit, because they replace the dash and would discard the
		// entries anyway.
		if (!await NavigateUtility(DashUtility.Load, true))
			await EnablePage();
		}


	async void SaveDash_Clicked(object sender, EventArgs e)
		{
		if (!await NavigateUtility(DashUtility.Save))
			await EnablePage();
		}


	async void ShareDash_Clicked(object sender, EventArgs e)
		{
		if (!await NavigateUtility(DashUtility.Share))
			await EnablePage();
		}


	async void ImportDash_Clicked(object sender, EventArgs e)
		{
		if (!await NavigateUtility(DashUtility.Import, true))
			await EnablePage();
		}

	// Confirm Upload

	// Upload Dash
	// Send Dash Screen and Dash iles to the database
	// for review and approval
	async void UploadDash_Clicked(object sender, EventArgs e)
		{

		try
			{
			// Database available
			if (!App.Database.IsAvailable)
				{
				await Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_NoDatabase);
				return;
				}


			// Screenshot values
			// This check is to add screenshots without going to the dash view and coming back,
			// would not be taken by the parms screenshot flag begin false.
			if (!Microsoft.Maui.Media.Screenshot.Default.IsCaptureSupported)
				{
				await Alert.ShowAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_NoScreenshot);
				return;
				}


			// Notes

			// Show message that a screenshot of the dashboard will be taken
			// and the hamburger is not visible
			// Ctronl are no longer in edit mode

			if (App.VehicleDash.Data.Notes == "")
				if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadNoNotes))
					return;


			if (!await Alert.ShowConfirmAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_UploadNotice))
				return;

			}

		finally
			{
			// Re-enables the page on every early return. TakeScreenShot runs only after the checks
			// pass, outside the try.
			await App.EnablePage(null);
			}



		await TakeScreenShot();
		}


	// Confirm Remove
	// Remove Dash
	async void RemoveDash_Clicked(object sender, EventArgs e)
		{
		try
			{
			// Database available
			if (!App.Database.IsAvailable)
				{
				await Alert.ShowAlert(Language.Base.Dash_Customize_Remove, Language.Base.Dash_Customize_NoDatabase);
				return;
				}


			if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Remove, Language.Base.Dash_Customize_RemoveWarning))
				return;
			}

		finally
			{
			await App.EnablePage(null);
			}


		// Only reached when the database is available and the user confirmed.
		await RemoveDash();

		await EnablePage();
		}


	// Download Dash
	async void Download_Clicked(object sender, EventArgs e)
		{
		if (await DownloadDash() == false)
			{
			await EnablePage();
			return;
			}


		await EnablePage();
		}


	// DownloadDash

	async Task<bool> DownloadDash()
		{

		// Database available
		if (!App.Database.IsAvailable)
			{
			await Alert.ShowAlert(Language.Base.Dash_Customize_Download, Language.Base.Dash_Customize_NoDatabase);
			return false;
			}


		await App.Navigate(App.Pages.DashDownload);

		return true;
		}



	// Navigate to Dash Utility
	async Task<bool> NavigateUtility(DashUtility DashUtility, bool IgnoreEdit = false)
		{
		// Edit controls

		if (!IgnoreEdit)
			{
			if (!await EditPage())
				return false;
			}


		// Parameters
		DashUtilitiesParms DashUtilitiesParm = new DashUtilitiesParms();

		DashUtilitiesParm.DashUtility = DashUtility;


		await App.Navigate(App.Pages.DashUtilities, "DashUtilities", DashUtilitiesParm);

		return true;
		}


	//* EnablePage
	// Overrides the base page; also sets the page buttons

	public override async Task EnablePage()
		{
		await base.EnablePage();

		SetButtons();
		}



	// Show Dash Button
	async void ShowButton_Clicked(object sender, EventArgs e)
		{
		//Show button clicked

		if (!await EditPage())
			return;


		await App.DisablePage(null);

		await ShowDash();
		}


	// Customize Gauges Preview
	async void CustomizeButton_Clicked(object sender, EventArgs e)
		{
		//Customize button clicked

		if (!await EditPage())
			return;


		await App.DisablePage(null);

		await CustomizeGauges();
		}


	// Clear Dash
	async void ClearButton_Clicked(object sender, EventArgs e)
		{
		// Clear button clicked

		await App.DisablePage(null);

		await ClearDash();

		await EnablePage();
		}


	// Resize App Devices

	void LoadAppDevices()
		{
		// App Device Data

		// Separator
		ResizeAppDevices.Add(new AppDevices("--- Apple iPads ---", 0, 0));

		ResizeAppDevices.Add(new AppDevices("iPad 3", 2048, 1536));
		ResizeAppDevices.Add(new AppDevices("iPad 4", 2048, 1536));
		ResizeAppDevices.Add(new AppDevices("iPad 5", 2048, 1536));
		ResizeAppDevices.Add(new AppDevices("iPad Air", 2048, 1536));
		ResizeAppDevices.Add(new AppDevices("iPad Mini", 2048, 1536));

		ResizeAppDevices.Add(new AppDevices("iPad 10.2", 2160, 1620));

		ResizeAppDevices.Add(new AppDevices("iPad Pro 9.7", 2048, 1536));
		ResizeAppDevices.Add(new AppDevices("iPad Pro 10.5", 2224, 1668));
		ResizeAppDevices.Add(new AppDevices("iPad Pro 11", 2388, 1668));
		ResizeAppDevices.Add(new AppDevices("iPad Pro 12.9", 2732, 2048));


		// Separator
		ResizeAppDevices.Add(new AppDevices("--- Apple iPhones ---", 0, 0));

		ResizeAppDevices.Add(new AppDevices("iPhone 6", 1334, 750));
		ResizeAppDevices.Add(new AppDevices("iPhone 6 Plus", 1920, 1080));

		ResizeAppDevices.Add(new AppDevices("iPhone 6S", 1334, 750));
		ResizeAppDevices.Add(new AppDevices("iPhone 6S Plus", 1920, 1080));

		ResizeAppDevices.Add(new AppDevices("iPhone 7", 1334, 750));
		ResizeAppDevices.Add(new AppDevices("iPhone 7 Plus", 1920, 1080));

		ResizeAppDevices.Add(new AppDevices("iPhone 8", 1334, 750));
		ResizeAppDevices.Add(new AppDevices("iPhone 8 Plus", 1920, 1080));

		ResizeAppDevices.Add(new AppDevices("iPhone X", 2436, 1125));
		ResizeAppDevices.Add(new AppDevices("iPhone XR", 1792, 828));
		ResizeAppDevices.Add(new AppDevices("iPhone XS", 2436, 1125));
		ResizeAppDevices.Add(new AppDevices("iPhone XS Max", 2688, 1242));

		ResizeAppDevices.Add(new AppDevices("iPhone 11", 1792, 828));
		ResizeAppDevices.Add(new AppDevices("iPhone 11 Pro", 2436, 1125));
		ResizeAppDevices.Add(new AppDevices("iPhone 11 Pro Max", 2688, 1242));


		// Separator
		ResizeAppDevices.Add(new AppDevices("--- Android Tablets ---", 0, 0));

		ResizeAppDevices.Add(new AppDevices("Pixel C", 2560, 1800));

		ResizeAppDevices.Add(new AppDevices("Nexus 7", 1920, 1200));
		ResizeAppDevices.Add(new AppDevices("Nexus 9", 2048, 1600));
		ResizeAppDevices.Add(new AppDevices("Nexus 10", 2560, 1536));

		ResizeAppDevices.Add(new AppDevices("Galaxy Note 4-7", 2560, 1440));

		ResizeAppDevices.Add(new AppDevices("Galaxy Tab", 1024, 600));
		ResizeAppDevices.Add(new AppDevices("Galaxy Tab 7", 1280, 800));
		ResizeAppDevices.Add(new AppDevices("Galaxy Tab 10", 1280, 800));

		ResizeAppDevices.Add(new AppDevices("Lenovo Tab 4", 1280, 800));
		ResizeAppDevices.Add(new AppDevices("Lenovo Tab 7", 1280, 720));
		ResizeAppDevices.Add(new AppDevices("Lenovo Tab M10", 1280, 720));

		ResizeAppDevices.Add(new AppDevices("Kindle Fire 7", 1024, 600));
		ResizeAppDevices.Add(new AppDevices("Kindle Fire HD 8", 1280, 800));
		ResizeAppDevices.Add(new AppDevices("Kindle Fire HD 10", 1920, 1200));


		// Separator
		ResizeAppDevices.Add(new AppDevices("--- Android Phones ---", 0, 0));

		ResizeAppDevices.Add(new AppDevices("LG 7", 3120, 1440));
		ResizeAppDevices.Add(new AppDevices("LG 8", 3120, 1440));

		ResizeAppDevices.Add(new AppDevices("LG V20", 2560, 1440));
		ResizeAppDevices.Add(new AppDevices("LG V30", 2880, 1440));

		ResizeAppDevices.Add(new AppDevices("LG V50", 3120, 1440));
		ResizeAppDevices.Add(new AppDevices("LG V40", 3120, 1440));
		ResizeAppDevices.Add(new AppDevices("LG V60", 2460, 1080));

		ResizeAppDevices.Add(new AppDevices("Pixel", 1920, 1080));
		ResizeAppDevices.Add(new AppDevices("Pixel XL", 2560, 1440));

		ResizeAppDevices.Add(new AppDevices("Pixel 2", 1920, 1080));
		ResizeAppDevices.Add(new AppDevices("Pixel 2 XL", 2880, 1440));

		ResizeAppDevices.Add(new AppDevices("Pixel 3", 2160, 1080));
		ResizeAppDevices.Add(new AppDevices("Pixel 3 XL", 2960, 1440));

		ResizeAppDevices.Add(new AppDevices("Pixel 4", 2280, 1080));
		ResizeAppDevices.Add(new AppDevices("Pixel 4 XL", 3040, 1440));

		ResizeAppDevices.Add(new AppDevices("Nexus 5", 1920, 1080));
		ResizeAppDevices.Add(new AppDevices("Nexus 5X", 1920, 1080));

		ResizeAppDevices.Add(new AppDevices("Nexus 6", 2560, 1440));
		ResizeAppDevices.Add(new AppDevices("Nexus 6P", 2560, 1440));

		ResizeAppDevices.Add(new AppDevices("Galaxy S6 to S9", 2560, 1440));
		ResizeAppDevices.Add(new AppDevices("Galaxy S10", 3040, 1440));
		}


	// Resize Apps
	// Resize Dash for one device to another
	private class AppDevices
		{
		public string Name;
		public int Width;
		public int Height;

		public AppDevices(string Name, int Width, int Height)
			{
			// Constructor

			this.Name = Name;
			this.Width = Width;
			this.Height = Height;
			}
		}

	#endregion
	}
