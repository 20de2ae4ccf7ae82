/*
 * Runs one of six dash or gauge file tasks on a single page: load, save, share, import, backup or
 * restore, chosen by the DashUtility value passed in through query attributes.
 * ApplyQueryAttributes stores the mode and gauge details, and OnAppearingAsync calls ShowPageData,
 * which hides every panel and lets a per-mode Show method reveal what it needs. Tapping a list
 * entry runs CheckDash to parse and trial-load the file, and the button handlers then enable or
 * run the matching load, merge, delete, share, restore or remove routine. Many routines call
 * VehicleDash.Backup, Initialize another file, then Restore, so the dash in use is put back after
 * another file has been examined.
 */
using System.Collections;
using static FennoVan.App;
using static FennoVan.BfVehicleDash;
using static FennoVan.Language;

namespace FennoVan;

public partial class DashUtilities : BasePage, IQueryAttributable
{
	#region Public method declarations and Properties

	#region Local variables

	/// <summary>
	/// Selects the panels, header text and button enabling for the whole page; set only by
	/// ApplyQueryAttributes.
	/// </summary>
	DashUtility DashUtility;
	/// <summary>
	/// Id of the gauge being backed up or restored; GetParameter looks it up in the current dash.
	/// </summary>
	long GaugeId;
	/// <summary>
	/// GetRestoreGauges lists backup names from BackupGaugeAppPath but initializes each file from
	/// this path.
	/// </summary>
	string BackupGaugePath = "";
	string BackupGaugeAppPath = "";
	string BackupGaugeName = "";
	/// <summary>
	/// Name of the backup file currently being examined by the GetRestoreGauges loop.
	/// </summary>
	string RestoreGaugeName = "";
	/// <summary>
	/// Set by BackupButton_Clicked; only a successful backup navigates back.
	/// </summary>
	bool IsGaugeBackedUp;
	/// <summary>
	/// Only backups whose first gauge has exactly this GaugeType are offered for restore.
	/// </summary>
	GaugeTypes GaugeType;
	/// <summary>
	/// Scratch parameter shared by GetRestoreGauges, MergeDash and BackupGauge; each overwrites it
	/// before use.
	/// </summary>
	GaugesParameter GaugesParameter;
	/// <summary>
	/// The gauge on the current dash that a restore replaces, captured in ShowRestoreGauges before
	/// VehicleDash is reinitialized with backup files.
	/// </summary>
	GaugesParameter GaugeParameter;
	string Notes = "";
	string ShareEmail = "";
	/// <summary>
	/// Filled by CheckDash from the tapped file; only its Notes are shown.
	/// </summary>
	DashXml.tf DashData;
	string LoadFilePath = "";
	string SaveFileName = "";
	/// <summary>
	/// Set by CheckDash, LoadDash and SaveDash; DeleteDash and ShareDash append ".xml" to it.
	/// </summary>
	string DashFilePath = "";
	/// <summary>
	/// The list entry last tapped; LoadDash, MergeDash, RestoreGauge and DeleteGauge all build
	/// their paths from it.
	/// </summary>
	string DashFileName = "";
	ArrayList DashNames;
	/// <summary>
	/// Indexed by position among all backup file names, so entries for files that were skipped stay
	/// null.
	/// </summary>
	string[] GaugeNotes;
	/// <summary>
	/// Holds the dash's night-time flag across a save: the inner SaveDash clears it on the dash,
	/// and the outer SaveDash writes this value back.
	/// </summary>
	bool IsNightTime;
	/// <summary>
	/// Placeholder in the snap/size grid message, replaced by the Size or Snap word.
	/// </summary>
	const string SnapSizeToken = "#SnapSize#";
	/// <summary>
	/// Placeholder in the share mail body, replaced by the custom dash title.
	/// </summary>
	const string CustomDashToken = "#CustomDash#";

	#endregion

	#region Shared properties

	/// <summary>
	/// Files chosen by BrowseDash, checked there and written out by BrowseButton_Clicked.
	/// </summary>
	public FileDataContents[] DashFileData;

	#endregion

	#endregion

	#region Public methods, properties and events

	public DashUtilities()
	{
		// Text size is assigned before InitializeComponent creates the page's controls.
		Controls.PageTextSize = TextSizes.TextSettings;
		InitializeComponent();
	}

	public void ApplyQueryAttributes(IDictionary<string, object> Parameters)
	{
		// With no parameters the previous mode and gauge values are kept.
		if (Parameters.Count == 0) return;

		// Anything other than a DashUtilitiesParms under this key leaves the fields unchanged.
		if (Parameters["DashUtilities"] is not DashUtilitiesParms { } DashUtilitiesParms) return;
		DashUtility = DashUtilitiesParms.DashUtility;
		GaugeId = DashUtilitiesParms.GaugeId;
		GaugeType = DashUtilitiesParms.GaugeType;
		BackupGaugeName = DashUtilitiesParms.GaugeName;
		// Clearing makes a later call with the same dictionary hit the Count check and keep the
		// stored values.
		Parameters.Clear();
	}

	public override async Task OnStartup(bool IgnoreAlerts = false)
	{
		// Alerts are always ignored for this page, whatever the caller passed.
		await base.OnStartup(IgnoreAlerts: true);
	}

	public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
	{
		// Page data is built only when the base appearing step succeeds.
		if (!await base.OnAppearingAsync(SetBackgroundColor)) return false;
		await ShowPageData();
		return true;
	}

	public override async Task<bool> OnNavigate()
	{
		if (DashUtility == DashUtility.Save)
		{
			// Any difference between the trimmed entry or notes and the current dash prompts for a
			// save before the base navigation runs.
			if (FileNameEntry.Text.Trim() != App.VehicleDash.Data.DashName || NotesEditor.Text.Trim() != App.VehicleDash.Data.Notes)
				if (await Alert.ShowConfirmAlertYesNo("Data has changed, do you want to save it?"))
					await SaveDash();
		}
		return await base.OnNavigate();
	}

	public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
	{
		// The passed page and scroll view are not used; this page and its own scroll view are
		// given to the base.
		await base.ShowPage(this, this.PageScrollView);
		this.PageTitle.SetProperties(Title);
		string PageTitle = "";
		string PageText = "";
		switch (DashUtility)
		{
			case DashUtility.Load:
				{
					PageTitle = Base.Dash_Customize_Load;
					PageText = Base.Dash_Customize_LoadText;
					break;
				}

			case DashUtility.Save:
				{
					PageTitle = Base.Dash_Customize_Save;
					PageText = Base.Dash_Customize_SaveText;
					break;
				}

			case DashUtility.Share:
				{
					PageTitle = Base.Dash_Customize_Share;
					PageText = Base.Dash_Customize_ShareText + Base.Dash_Customize_ShareNotesText;
					break;
				}

			case DashUtility.Import:
				{
					PageTitle = Base.Dash_Customize_Import;
					PageText = Base.Dash_Customize_ImportText;
					break;
				}

			case DashUtility.Backup:
				{
					PageTitle = Base.Gauges_Customize_Backup;
					PageText = Base.Gauges_Customize_BackupText + Base.Gauges_Customize_BackupText2;
					break;
				}

			case DashUtility.Restore:
				{
					PageTitle = Base.Gauges_Customize_Restore;
					PageText = Base.Gauges_Customize_RestoreText;
					break;
				}
		}
		// Header text comes from the mode switch; every button gets its label regardless of mode,
		// since ShowPageData decides which are visible.
		PageHeaderLink.SetProperties(PageTitle, PageText);
		DashesList.TextColor = App.Colors.TextInfo;
		EmailEntry.SetProperties(Settings.Data.EmailAddress, Base.Dash_Customize_ShareEmail);
		NotesEditor.SetProperties(Base.Dash_Customize_DashNotes);
		NotesEditor.IsReadOnly = false;
		LineSeparator01.SetColors();
		LineSeparator02.SetColors();
		LoadButton.Text = Base.Dash_Customize_LoadButton;
		MergeButton.Text = Base.Dash_Customize_MergeButton;
		DeleteButton.Text = Base.Dash_Customize_DeleteButton;
		SaveButton.Text = Base.Dash_Customize_SaveButton;
		ShareButton.Text = Base.Dash_Customize_ShareButton;
		BackupButton.Text = Base.Gauges_Customize_BackupButton;
		RestoreButton.Text = Base.Gauges_Customize_RestoreButton;
		RemoveButton.Text = Base.Gauges_Customize_DeleteButton;
		BrowseButton.Text = Base.Dash_Customize_BrowseButton;
		await EnablePage();
	}

	public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false,
		bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
	{
		// IsMoreDataToConnect is always false for this page; a failed base connect returns false.
		if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect: false))
			return false;
		return true;
	}

	#endregion

	#region Private methods, properties and events

	#region Page setup and display

	/// <summary>
	/// True gives list row 1 the free space and row 2 auto height; false collapses row 1 and gives
	/// row 2 the space, which Save mode uses so the notes editor fills the page.
	/// </summary>
	bool PageScrollIsVisible
	{
		set
		{
			if (value)
			{
				PageGrid.RowDefinitions[1].Height = GridLength.Star;
				PageGrid.RowDefinitions[2].Height = GridLength.Auto;
				NotesEditor.HasSeparator = false;
			}
			else
			{
				PageGrid.RowDefinitions[1].Height = 0;
				PageGrid.RowDefinitions[2].Height = GridLength.Star;
				NotesEditor.HasSeparator = true;
			}
		}
	}

	async Task ShowPageData()
	{
		// Set default visibility
		FileNameEntry.IsVisible = false;
		// Every panel starts hidden so a rebuild after a failed tap or delete shows no controls
		// left over from the previous state.
		EmailEntry.IsVisible = false;
		NotesEditor.IsVisible = false;
		SelectDash.IsVisible = false;
		DashesList.IsVisible = false;
		LoadButtonsLayout.IsVisible = false;
		SaveButtonLayout.IsVisible = false;
		ShareButtonLayout.IsVisible = false;
		BrowseButtonLayout.IsVisible = false;
		BackupButtonLayout.IsVisible = false;
		RestoreButtonsLayout.IsVisible = false;
		PageScrollIsVisible = true;
		switch (DashUtility)
		{
			case DashUtility.Load:
				{
					await ShowLoadDash();
					break;
				}

			case DashUtility.Save:
				{
					ShowSaveDash();
					break;
				}

			case DashUtility.Share:
				{
					await ShowShareDash();
					break;
				}

			case DashUtility.Import:
				{
					ShowImportDash();
					break;
				}

			case DashUtility.Backup:
				{
					ShowBackupGauge();
					break;
				}

			case DashUtility.Restore:
				{
					await ShowRestoreGauges();
					break;
				}
		}
	}

	async Task ShowLoadDash()
	{
		// The load list includes the "Auto Saved" dash.
		await GetDashes(ShowAutoSave: true);
		if (DashesList.Count == 0)
		{
			await Alert.ShowAlert(Base.Dash_Customize_Load, Base.Dash_Customize_LoadNoDashes);
			await NavigateBack();
		}

		SelectDash.SetProperties(Base.Dash_Customize_LoadSelect);
		SelectDash.IsVisible = true;
		DashesList.IsVisible = true;
		NotesEditor.SetProperties(Base.Dash_Customize_DashNotes);
		NotesEditor.IsVisible = true;
		NotesEditor.IsReadOnly = true;
		// Load, Merge and Delete stay off until a tapped dash passes CheckDash and
		// EnableLoadButtons runs.
		LoadButton.IsEnabled = false;
		MergeButton.IsEnabled = false;
		DeleteButton.IsEnabled = false;
		LoadButtonsLayout.IsVisible = true;
	}

	void ShowSaveDash()
	{
		// The file name defaults to the current dash name, and the notes start with the current
		// dash notes.
		FileNameEntry.SetProperties(VehicleDash.Data.DashName, Base.Dash_Customize_SaveFileName);
		FileNameEntry.IsVisible = true;
		PageScrollIsVisible = false;
		NotesEditor.SetProperties(Base.Dash_Customize_DashNotes, VehicleDash.Data.Notes);
		NotesEditor.IsVisible = true;
		SaveButton.IsEnabled = true;
		SaveButtonLayout.IsVisible = true;
	}

	async Task ShowShareDash()
	{
		// Share lists every dash except "Auto Saved".
		await GetDashes();
		if (DashesList.Count == 0)
		{
			await Alert.ShowAlert(Base.Dash_Customize_Share, Base.Dash_Customize_ShareNoDashes);
			await NavigateBack();
		}

		SelectDash.SetProperties(Base.Dash_Customize_ShareSelect);
		SelectDash.IsVisible = true;
		DashesList.IsVisible = true;
		NotesEditor.SetProperties(Base.Dash_Customize_DashNotes);
		NotesEditor.IsVisible = true;
		// Clears notes left from a previously tapped dash; the tap handler refills them.
		NotesEditor.Text = "";
		EmailEntry.IsVisible = true;
		ShareButton.IsEnabled = false;
		ShareButtonLayout.IsVisible = true;
	}

	void ShowImportDash()
	{
		BrowseButton.IsEnabled = true;
		BrowseButtonLayout.IsVisible = true;
	}

	void ShowBackupGauge()
	{
		// Takes a backup before the user acts so BackupButton_Clicked can Restore afterwards.
		App.VehicleDash.Backup();
		BackupButtonLayout.IsVisible = true;
		FileNameEntry.IsVisible = true;
		FileNameEntry.SetProperties(BackupGaugeName, Base.Gauges_Customize_BackupFileName);
		NotesEditor.SetProperties(Base.Dash_Customize_DashNotes);
		NotesEditor.IsVisible = true;
	}

	async Task ShowRestoreGauges()
	{
		RestoreButton.IsEnabled = false;
		RemoveButton.IsEnabled = false;
		App.VehicleDash.Backup();
		// Must run before GetRestoreGauges, which reinitializes VehicleDash with each backup file.
		GaugeParameter = App.VehicleDash.GetParameter(GaugeId);
		if (!await GetRestoreGauges())
		{
			await Alert.ShowAlert(Base.Gauges_Customize_Restore, Base.Gauges_Customize_RestoreNoGauges);
			// Puts the original dash back, since the scan left VehicleDash holding the last backup
			// file tried.
			await VehicleDash.Restore();
			await NavigateBack();
			return;
		}

		// Display page
		SelectDash.SetProperties(Base.Gauges_Customize_RestoreSelect);
		SelectDash.IsVisible = true;
		DashesList.IsVisible = true;
		RestoreButtonsLayout.IsVisible = true;
	}

	async Task<bool> GetRestoreGauges()
	{
		try
		{
			GaugesParameter = new GaugesParameter();
			// Example: a current graphic gauge of type A skips a backup whose first gauge is text
			// at the kind checks, and a graphic backup of type B passes those checks but is not
			// listed.
			BackupGaugePath = GaugesPath;
			BackupGaugeAppPath = GaugesAppPath;
			var GaugeNames = Helper.GetFileNames(BackupGaugeAppPath, App.VehicleDash.Dash.FileExt, true, Helper.GetFilesOrderBy.Name);
			if (GaugeNames.Length == 0) return false;
			GaugeNotes = new string[GaugeNames.Length];
			var NofRestoredGauges = 0;
			var RestoreGaugesList = new ArrayList();
			for (var Index = 0; Index < GaugeNames.Length; Index++)
			{
				RestoreGaugeName = GaugeNames[Index];
				// Files that fail to initialize are skipped silently.
				if (await VehicleDash.Initialize(Helper.GetPath(BackupGaugePath, RestoreGaugeName)))
				{
					// Only the first gauge of each backup file is examined.
					GaugesParameter = VehicleDash.Dash.Data.GaugesParametersArray[0];
					// A backup is skipped when its gauge has the text, button or graphic flag that
					// the current gauge lacks.
					if (GaugesParameter.IsTextGauge && !GaugeParameter.IsTextGauge) continue;
					if (GaugesParameter.IsButtonGauge && !GaugeParameter.IsButtonGauge) continue;
					if (GaugesParameter.IsGraphicGauge && !GaugeParameter.IsGraphicGauge) continue;
					GaugeNotes[Index] = GaugesParameter.Notes;
					if (GaugeType == GaugesParameter.GaugeType)
					{
						NofRestoredGauges++;
						RestoreGaugesList.Add(RestoreGaugeName);
					}
				}
			}

			// Returning false here leaves the last backup loaded; ShowRestoreGauges restores the
			// original dash in that case.
			if (RestoreGaugesList.Count == 0) return false;
			await VehicleDash.Restore();
			// Names appear in name order, filtered from the full file list.
			DashesList.ItemsSource = (string[])RestoreGaugesList.ToArray(typeof(string));
			return true;
		}
		catch (Exception ex)
		{
			await RaiseSystemError("DashUtilities GetRestoreGauge", ex, Helper.GetMethodTrace());
			return false;
		}
	}

	#endregion

	#region Data valid - restore/merge/load/save dash

	async Task<bool> LoadDash()
	{
		var Message = "";
		// Loads from the relative "Dashes" folder with the tapped file name.
		DashFilePath = Helper.GetPath("Dashes", DashFileName);
		var LoadSuccessful = await LoadDash(DashFilePath);
		// Example: SizeToGrid true and SnapToGrid false gives the shared message with the token
		// replaced by the Size word; both true uses a separate message.
		if (VehicleDash.Data.SizeToGrid && VehicleDash.Data.SnapToGrid)
			Message = Base.Dash_Customize_SnapSizeToGrid;
		else if (VehicleDash.Data.SizeToGrid)
			Message = Base.Dash_Customize_SnapOrSizeToGrid.Replace(SnapSizeToken, Base.Dash_Customize_Size);
		else if (VehicleDash.Data.SnapToGrid) Message = Base.Dash_Customize_SnapOrSizeToGrid.Replace(SnapSizeToken, Base.Dash_Customize_Snap);
		if (Message != "") await Alert.ShowAlert(Base.Dash_Customize_Load, Message);
		// UpdateLoadDash and Backup run whether or not the load succeeded.
		await VehicleDash.UpdateLoadDash();
		// Makes whichever dash is now loaded the one later Restore calls return to.
		App.VehicleDash.Backup();
		if (LoadSuccessful)
		{
			Message = Base.Dash_Customize_Loaded;
			// The conversion note is added only when the dash was converted and has gauges.
			if (VehicleDash.IsDataConverted && VehicleDash.GaugesCount > 0) Message += Base.Dash_Common_DashConverted;
		}
		else
			Message = Base.Dash_Customize_LoadFailed + Base.Common_ContactSupportNewLine;
		await Alert.ShowAlert(Base.Dash_Customize_Load, Message);
		return LoadSuccessful;
	}

	async Task<bool> LoadDash(string DashPath)
	{
		// False when the file won't initialize or is not compatible with the app; a repaired dash
		// triggers an alert and a notification.
		if (!await VehicleDash.Initialize(DashPath)) return false;
		if (!VehicleDash.IsAppCompatible) return false;
		await CheckDashRepaired(VehicleDash.Dash.IsRepaired, "LoadDash");
		return true;
	}

	async Task MergeDash()
	{
		// Only an exception or a failure to initialize, to be app compatible, or to reload after
		// the save clears this flag.
		var MergeSuccessful = true;
		try
		{
			var IsRepaired = false;
			// Backs up the current dash so Restore below can bring it back after the selected dash
			// is read.
			App.VehicleDash.Backup();
			var SelectedDashPath = Helper.GetPath("Dashes", DashFileName);
			if (!await VehicleDash.Initialize(SelectedDashPath))
			{
				await Email.SendNotification("DashUtilities MergeDash - App.VehicleDash.Initialize failed. MergeFilePath=" + SelectedDashPath);
				MergeSuccessful = false;
			}
			else if (!VehicleDash.IsAppCompatible)
			{
				MergeSuccessful = false;
			}

			if (MergeSuccessful)
			{
				IsRepaired = VehicleDash.Dash.IsRepaired;
				// Keeps the selected dash's data after Restore swaps the current dash back in.
				var MergeDash = VehicleDash.Dash.Data;
				await VehicleDash.Restore();
				for (var dIndex = 0; dIndex <= MergeDash.GaugesParametersArray.Count - 1; dIndex++)
				{
					GaugesParameter = MergeDash.GaugesParametersArray[dIndex];
					// Each merged gauge gets a fresh id from the current dash so ids don't clash.
					GaugesParameter.GaugeId = VehicleDash.Data.GetNextGaugeId;
					// Precedence is button, then behind, then text, then graphic, so a button
					// gauge that is also behind gets a button z-order.
					if (GaugesParameter.IsButtonGauge)
						GaugesParameter.ZOrder = VehicleDash.Data.NextButtonZOrder;
					else if (GaugesParameter.IsBehind)
						GaugesParameter.ZOrder = VehicleDash.Data.NextBehindZOrder;
					else if (GaugesParameter.IsTextGauge)
						GaugesParameter.ZOrder = VehicleDash.Data.NextTextZOrder;
					else
						GaugesParameter.ZOrder = VehicleDash.Data.NextGraphicZOrder;
					VehicleDash.Data.GaugesParametersArray.Add(GaugesParameter);
				}

				// Waits for the save to finish before the dash is initialized again below.
				await VehicleDash.Save(showGaugeList: false, waitForSaveToComplete: true);
				// On failure the backup from before the merge is restored; on success the merged
				// dash becomes the new backup.
				if (!await VehicleDash.Initialize())
				{
					MergeSuccessful = false;
					await VehicleDash.Restore();
				}
				else
				{
					await CheckDashRepaired(IsRepaired, "MergeDash");
					App.VehicleDash.Backup();
				}
			}
		}
		catch (Exception ex)
		{
			await RaiseSystemError("DashUtilities MergeGauges - MergeFileName=" + DashFileName, ex, Helper.GetMethodTrace());
			MergeSuccessful = false;
		}

		string Message;
		if (MergeSuccessful)
			Message = Base.Dash_Customize_Merged;
		else
			Message = Base.Dash_Customize_MergeFailed;
		await Alert.ShowAlert(Base.Dash_Customize_Merge, Message);
	}

	bool DeleteDash()
	{
		// Appends ".xml" to the path CheckDash set; a failure is logged and reported as false.
		if (!App.VehicleDash.Delete(DashFilePath + ".xml"))
		{
			EventLog.LogMessage("DashUtilities RemoveDash - Failed to Delete Dash.");
			return false;
		}

		return true;
	}

	async Task<bool> SaveDash()
	{
		try
		{
			SaveFileName = FileNameEntry.Text.Trim();
			// An empty name focuses the entry and alerts; an invalid name alerts, and nothing is
			// saved in either case.
			if (SaveFileName == "")
			{
				FileNameEntry.Focus();
				await Alert.ShowAlert(Base.Dash_Customize_Save, Base.Dash_Customize_SaveEdit1);
				return false;
			}

			if (!Helper.IsValidFileName(SaveFileName))
			{
				await Alert.ShowAlert(Base.Dash_Customize_Save, Base.Dash_Customize_SaveEdit2);
				return false;
			}

			Notes = NotesEditor.Text.Trim();
			App.VehicleDash.Data.Notes = Notes;
			// Disabled during the save; SaveException or the success path re-enables it, and
			// SaveButton_Clicked calls ShowSaveDash afterwards, which also enables it.
			SaveButton.IsEnabled = false;
			if (!await SaveDash(SaveFileName))
				return false;
			// Writes back the night-time flag the inner SaveDash stored before clearing it.
			App.VehicleDash.Data.IsNightTime = IsNightTime;
			await Alert.ShowAlert(Base.Dash_Customize_Save, Base.Dash_Customize_Saved);
			SaveButton.IsEnabled = true;
			return true;
		}
		catch (Exception ex)
		{
			await SaveException("DashUtilities SaveDash - SaveFileName=" + SaveFileName, ex, Helper.GetMethodTrace());
			return false;
		}
	}

	/// <summary>
	/// Example: current dash "Road" saved as "Track" gets a new DashId and the name Track, then is
	/// copied as Track plus the file extension into DashesAppPath. Saved as "Auto Saved", it keeps
	/// its id and name, and only the copy carries that name.
	/// </summary>
	async Task<bool> SaveDash(string DashName)
	{
		try
		{
			// Turn off NightTime
			IsNightTime = VehicleDash.Data.IsNightTime;
			var CurrentDashName = VehicleDash.Data.DashName;
			// A dash saved under another name is a repository entry of its own.
			if (DashName != "Auto Saved" && DashName != CurrentDashName) VehicleDash.Data.DashId = Guid.NewGuid();
			if (DashName != "Auto Saved") VehicleDash.Data.DashName = DashName;
			// Ensure size is set
			if (VehicleDash.Data.Width <= 0)
			{
				VehicleDash.Data.Width = ScreenSize.Width(this);
				VehicleDash.Data.Height = ScreenSize.Height(this);
			}

			// The file is written with IsNightTime false; the flag is stored in IsNightTime first.
			VehicleDash.Data.IsNightTime = false;
			if (!await App.VehicleDash.Save(showGaugeList: false, waitForSaveToComplete: false)) return false;
			DashFilePath = Helper.GetPath(DashesAppPath, DashName + VehicleDash.Dash.FileExt);
			// The result is whether the copy into the dashes folder succeeded.
			var CopySuccessful =
				Helper.CopyFile(VehicleDash.Dash.FolderPath, VehicleDash.Dash.FileFullName, DashesAppPath,
					DashName + VehicleDash.Dash.FileExt);
			if (DashName == "Auto Saved") VehicleDash.Data.DashName = CurrentDashName;
			return CopySuccessful;
		}
		catch (Exception ex)
		{
			await SaveException(
				"DashUtilities SaveDash - DashName=" + DashName + ", DashFilePath=" + VehicleDash.Dash.FilePath +
				", SaveFilePath = " + DashFilePath, ex, Helper.GetMethodTrace());
			return false;
		}
	}

	async Task SaveException(string Message, Exception ex, string MethodTrace)
	{
		// File-lock messages send a notification and show a save-failed alert; any other exception
		// raises a system error.
		if (ex.Message.Contains("Sharing violation") || ex.Message.Contains("process cannot access the file"))
		{
			await Email.SendNotification(Message, ex, true, false, "", MethodTrace);
			await Alert.ShowAlert(Base.Dash_Customize_Save, Base.Dash_Customize_SaveFailed);
		}
		else
			await RaiseSystemError(Message, ex, MethodTrace);

		// Re-enables Save on every exception path.
		SaveButton.IsEnabled = true;
	}

	async Task<string> ShareDash()
	{
		// An empty string means the mail was sent; any other value is the message the caller
		// shows.
		var ShareStatus = "";
		try
		{
			// Returns the share error text when there is no network, so the caller does not report
			// the dash as sent.
			if (!await Email.CheckNetwork()) return Base.Dash_Customize_ShareEmailError;
			await Alert.ShowQuickInfoMessage(Base.Dash_Customize_ShareSending);
			await DisablePage();
			// When a dash was tapped, it is loaded in place of the current one so its images are
			// attached, and Restore at the end puts the current dash back.
			if (DashFilePath != "")
			{
				VehicleDash.Backup();
				await VehicleDash.Initialize(DashFilePath);
			}

			var Subject = Base.Dash_Customize_ShareEmailSubject;
			var Notes = "";
			// Notes, when present, start with two line breaks and a heading before the editor
			// text.
			if (NotesEditor.Text != "") Notes = Notes + "\r\n\r\n" + Base.Dash_Customize_MyDashNotes + "\r\n" + NotesEditor.Text;
			var Body = Base.Dash_Customize_ShareEmailBody1.Replace(CustomDashToken, Base.Dash_Customize_Title)
				.Replace("#ImportDash#", Base.Dash_Customize_Import);
			// Notes and the extra body parts are added only when the recipient differs from the
			// user's own address.
			if (ShareEmail != Settings.Data.EmailAddress)
				Body = Body + Notes + Base.Dash_Customize_ShareEmailBody2 + Base.Dash_Customize_ShareEmailBody3;
			var GaugeImages = VehicleDash.GetDashImages();
			var Attachments = new ArrayList();
			// Attachments are the dash file plus each of its images from the gauge image folder.
			Attachments.Add(DashFilePath + ".xml");
			foreach (DashImageClass GaugeImage in GaugeImages)
				Attachments.Add(Helper.GetPath(GaugesImagePath, GaugeImage.FileName));
			await Email.SendMail(ShareEmail, Settings.Data.EmailAddress, Subject, Body, Attachments);
			if (!await Email.IsSent())
				ShareStatus = Email.AlertMessage;
		}
		catch (Exception ex)
		{
			await RaiseSystemError("DashUtilities ShareDash", ex, Helper.GetMethodTrace());
			ShareStatus = Base.Dash_Customize_ShareEmailError + Base.Common_ContactSupportNewLine;
		}
		// Runs after both success and exception, pairing with the Backup above.
		if (DashFilePath != "") await VehicleDash.Restore();
		await EnablePage();
		return ShareStatus;
	}

	bool ImportDash(FileDataContents FileData)
	{
		var ImportSucceeded = true;
		try
		{
			// A failed write is logged and returns false, with no alert; BrowseButton_Clicked then
			// stops importing.
			Helper.WriteFileBytes(DashesAppPath, FileData.FileName, FileData.DataArray, true);
		}
		catch (Exception ex)
		{
			EventLog.LogMessage("DashUtilities ImportDash", ex);
			ImportSucceeded = false;
		}
		return ImportSucceeded;
	}

	async Task<bool> ImportImage(FileDataContents FileData)
	{
		try
		{
			// Unlike ImportDash, a failure here shows its own alert.
			Helper.WriteFileBytes(GaugesImagePath, FileData.FileName, FileData.DataArray, true);
			return true;
		}
		catch (Exception ex)
		{
			EventLog.LogMessage("DashUtilities ImportImage", ex);
			await Alert.ShowAlert(Base.Dash_Customize_Import, Base.Dash_Customize_ImportImageFailed);
			return false;
		}
	}

	async Task<string> BrowseDash()
	{
		try
		{
			// If the picker returns an empty array, indexing [0] throws and the catch returns the
			// import-failed text.
			FileDataContents[] DashFileData = await Helper.BrowseMultiple();
			this.DashFileData = DashFileData;
			// Only the first file's status is checked for cancel or error.
			if (this.DashFileData[0].Status == FileDataStatus.Cancel)
				return Base.Dash_Customize_ImportCanceled;
			if (this.DashFileData[0].Status == FileDataStatus.Error) return Base.Dash_Customize_ImportBrowseError + Base.Common_ContactSupportNewLine;
			foreach (var FileData in this.DashFileData)
			{
				// Each file must carry the dash extension or an image extension; the first that
				// does not stops the check.
				if (FileData.FileExt != VehicleDash.Dash.FileExt && !VehicleDash.ImageExtensions.Contains(FileData.FileExt))
					return Base.Dash_Customize_ImportFileError;
			}

			// An empty string tells BrowseButton_Clicked that every chosen file is acceptable.
			return "";
		}
		catch (Exception ex)
		{
			await RaiseSystemError("DashUtilities BrowseDash - FilePath=" + LoadFilePath, ex, Helper.GetMethodTrace());
			return Base.Dash_Customize_ImportFailed;
		}
	}

	async Task<bool> BackupGauge()
	{
		try
		{
			// BackupGaugeName comes from BackupGauge_Edit, which falls back to the gauge name
			// passed in.
			if (!Helper.IsValidFileName(BackupGaugeName))
			{
				await Alert.ShowAlert(Base.Gauges_Customize_Backup, Base.Gauges_Customize_BackupEdit1);
				return false;
			}
			Notes = NotesEditor.Text.Trim();
			// Looks the gauge up again from its id at the moment of the backup.
			GaugesParameter = App.VehicleDash.GetParameter(GaugeId);
			return await App.VehicleDash.BackupGauge(GaugesParameter, BackupGaugeName, Notes);
		}
		catch (Exception ex)
		{
			await RaiseSystemError("DashUtilities BackupGauge", ex, Helper.GetMethodTrace());
			return false;
		}
	}

	async Task<bool> RestoreGauge()
	{
		try
		{
			// Finds the current gauge by id and swaps in the backup, keeping the current z-order.
			for (var Index = 0; Index <= App.VehicleDash.GaugesParameters.Count - 1; Index++)
			{
				if (App.VehicleDash.GaugesParameters[Index].GaugeId == GaugeParameter.GaugeId)
				{
					var Parameter = await App.VehicleDash.GetBackupGauge(DashFileName);
					Parameter.ZOrder = GaugeParameter.ZOrder;
					// A backup carrying a different id gets a fresh one so it can't clash with
					// another gauge.
					if (Parameter.GaugeId != GaugeParameter.GaugeId) Parameter.GaugeId = VehicleDash.Data.GetNextGaugeId;
					App.VehicleDash.GaugesParameters[Index] = Parameter;
					break;
				}
			}

			// If no gauge matches, nothing is replaced but the dash is still saved and true
			// returned.
			await App.VehicleDash.Save(showGaugeList: false, waitForSaveToComplete: false);
			return true;
		}
		catch (Exception ex)
		{
			// The trace is taken before Restore so it reflects this method.
			var MethodTrace = Helper.GetMethodTrace();
			await App.VehicleDash.Restore();
			await RaiseSystemError("DashUtilities RestoreGauge - FileName=" + DashFileName, ex, MethodTrace);
			return false;
		}
	}

	bool DeleteGauge()
	{
		BackupGaugeAppPath = GaugesAppPath;
		// Deletes the tapped backup from the gauges app folder.
		var FilePath = Helper.GetPath(BackupGaugeAppPath, DashFileName + (App.VehicleDash.Dash.FileExt));
		if (!Helper.DeleteFile(FilePath, true))
		{
			EventLog.LogMessage("DashUtilities RemoveGauge - Failed to Delete Gauge from ." + FilePath);
			return false;
		}
		return true;
	}

	async Task GetDashes(bool ShowAutoSave = false)
	{
		try
		{
			// Newest dashes come first.
			DashNames = new ArrayList(Helper.GetFileNames(DashesAppPath, App.VehicleDash.Dash.FileExt, true, Helper.GetFilesOrderBy.DateDescending));
			// ArrayList.Remove drops only the first "Auto Saved" entry and does nothing when none
			// exists.
			if (!ShowAutoSave) DashNames.Remove("Auto Saved");
			DashesList.ItemsSource = (string[])DashNames.ToArray(typeof(string));
		}
		catch (Exception ex)
		{
			await RaiseSystemError("DashUtilities GetDashes", ex, Helper.GetMethodTrace());
		}
	}

	async Task<bool> CheckDash(string FileName)
	{
		try
		{
			DashFileName = FileName;
			// Restore mode reads from the gauges folder; every other mode reads from the dashes
			// folder.
			if (DashUtility == DashUtility.Restore)
				DashFilePath = GaugesPath;
			else
				DashFilePath = DashesAppPath;
			DashFilePath = Helper.GetPath(DashFilePath, DashFileName);
			DashData = new DashXml.tf();
			object DashObject = DashData;
			// The file must first deserialize, which fills DashData for the notes display.
			if (!Helper.GetSerializedData(ref DashObject, DashFilePath, false)) return false;
			DashData = (DashXml.tf)DashObject;
			VehicleDash.Backup();
			// On these two false returns VehicleDash still holds the tried file; DashesList_Tapped
			// restores on its failure path.
			if (!await VehicleDash.Initialize(DashFilePath)) return false;
			if (!VehicleDash.IsAppCompatible) return false;
			await VehicleDash.Restore();
			return true;
		}
		catch (Exception ex)
		{
			EventLog.LogMessage("DashUtilities GetDashData", ex, Helper.GetMethodTrace());
			return false;
		}
	}

	async Task CheckDashRepaired(bool IsRepaired, string Routine)
	{
		if (IsRepaired)
		{
			await Alert.ShowAlert(Base.Alert_CustomDash, Base.Alert_CorruptedDashRepaired);
			await Email.SendNotification(Routine + " - " + Base.Alert_CorruptedDashRepaired, true);
		}
	}

	#endregion

	#region Load/Save/Share button events

	async void DashesList_Tapped(object? sender, EventArgs e)
	{
		var FileName = DashesList.SelectedItem;
		var IsSuccess = await CheckDash(FileName);
		// A good file shows its notes; a bad one alerts, notifies, may delete, restores and
		// rebuilds the page.
		if (IsSuccess)
		{
			NotesEditor.Text = DashData.Notes;
			NotesEditor.IsVisible = true;
		}
		else
		{
			string Title;
			// Every mode other than Load and Share, in practice Restore, uses the restore title.
			switch (DashUtility)
			{
				case DashUtility.Load:
					{
						Title = Base.Dash_Customize_Load;
						break;
					}

				case DashUtility.Share:
					{
						Title = Base.Dash_Customize_Share;
						break;
					}

				default:
					{
						Title = Base.Gauges_Customize_Restore;
						break;
					}
			}

			string Message;
			// Not compatible with the dash format is checked first, then app version, otherwise
			// the file is treated as corrupted.
			if (VehicleDash.Dash.IsNotCompatible) 
				Message = Base.Dash_Customize_NotCompatible;
			else if (!VehicleDash.IsAppCompatible)
				Message = Base.Dash_Customize_NotAppCompatible.Replace("#AppVersion#", CurrentAppVersion);
			else
				Message = Base.Dash_Customize_DashCorrupted;
			await Alert.ShowAlert(Title, Message);
			// Builds the full path from the app folder and DashFilePath with ".xml" appended.
			var DashFile = Helper.GetPath(AppPath, DashFilePath + ".xml");
			await Email.SendNotification("DashUtilities - " + Message, DashFile);
			// Only incompatible or corrupted files are deleted, along with their backup, corrupted
			// and not-compatible copies.
			if (VehicleDash.Dash.IsNotCompatible || VehicleDash.Dash.IsCorrupted)
			{
				Helper.DeleteFile(DashFile, false);
				Helper.DeleteFile(DashFile + ".bak", false);
				Helper.DeleteFile(DashFile + ".corrupted", false);
				Helper.DeleteFile(DashFile + ".notcompatible", false);
			}
			await VehicleDash.Restore();
			await ShowPageData();
		}

		// Runs after both outcomes, with RestoreE set.
		await VehicleDash.Restore(RestoreE: true);
		switch (DashUtility)
		{
			case DashUtility.Load:
				{
					EnableLoadButtons(IsSuccess);
					break;
				}

			case DashUtility.Share:
				{
					EnableShare(IsSuccess);
					break;
				}

			// Restore mode lands here, since Load and Share have their own cases.
			default:
				{
					EnableRestore(IsSuccess);
					break;
				}
		}
	}

	void EnableShare(bool IsSuccess)
	{
		// A failed tap leaves Share as it was.
		if (!IsSuccess) return;
		ShareButton.IsEnabled = true;
	}

	void EnableRestore(bool IsSuccess)
	{
		// An unusable backup can still be removed, so only Remove is enabled.
		if (!IsSuccess)
		{
			RemoveButton.IsEnabled = true;
			return;
		}

		EnableRestoreButtons();
	}

	async void LoadButton_Clicked(object sender, EventArgs e)
	{
		// Replacing a dash that has gauges needs confirmation.
		if (VehicleDash.GaugesExist)
		{
			if (!await Alert.ShowConfirmAlertYesNo(Base.Dash_Customize_Load, Base.Dash_Customize_LoadWarning)) return;
		}

		EnableLoadButtons(false);
		// Success leaves the page; failure rebuilds the load panel with buttons off.
		if (await LoadDash())
			await NavigateBack();
		else
			await ShowLoadDash();
	}

	void EnableLoadButtons(bool EnableButtons = true)
	{
		LoadButton.IsEnabled = EnableButtons;
		// Merge needs existing gauges on the current dash to merge into.
		MergeButton.IsEnabled = EnableButtons && VehicleDash.GaugesExist;
		DeleteButton.IsEnabled = EnableButtons;
	}

	async void MergeButton_Clicked(object sender, EventArgs e)
	{
		if (!await Alert.ShowConfirmAlertYesNo(Base.Dash_Customize_Merge, Base.Dash_Customize_MergeWarning)) return;
		// Buttons stay off after the merge; the next successful tap re-enables them.
		EnableLoadButtons(false);
		await MergeDash();
		EnableLoadButtons(false);
	}

	async void SaveButton_Clicked(object sender, EventArgs e)
	{
		await SaveDash();
		// Refreshes the fields from the current dash and re-enables Save.
		ShowSaveDash();
	}

	async void ShareButton_Clicked(object sender, EventArgs e)
	{
		ShareButton.IsEnabled = false;
		// An empty address sends to the user's own address.
		ShareEmail = EmailEntry.Text.Trim().ToLower();
		if (ShareEmail == "") ShareEmail = Settings.Data.EmailAddress;
		var ShareStatus = await ShareDash();
		var IsSuccess = ShareStatus == "";
		if (IsSuccess) ShareStatus = Base.Dash_Customize_ShareSent;
		await Alert.ShowAlert(Base.Dash_Customize_Share, ShareStatus);
		// A successful send rebuilds the list, clearing the notes and disabling Share until the
		// next tap.
		if (IsSuccess) await ShowShareDash();
		ShareButton.IsEnabled = true;
	}

	async void BrowseButton_Clicked(object sender, EventArgs e)
	{
		try
		{
			BrowseButton.IsEnabled = false;
			// Cancelling the warning re-enables Browse and does nothing else.
			if (!await Alert.ShowConfirmAlertOkCancel(Base.Dash_Customize_Import, Base.Dash_Customize_ImportWarning))
			{
				BrowseButton.IsEnabled = true;
				return;
			}

			var Status = await BrowseDash();
			if (Status != "")
			{
				BrowseButton.IsEnabled = true;
				await Alert.ShowAlert(Base.Dash_Customize_Import, Status);
				return;
			}
			var ImportSucceeded = true;
			foreach (var DashFileData in DashFileData)
			{
				// Files with the dash extension go to the dashes folder and all others to the
				// image folder, stopping at the first failure.
				if (DashFileData.FileExt == App.VehicleDash.Dash.FileExt)
				{
					if (!ImportDash(DashFileData))
					{
						ImportSucceeded = false;
						break;
					}
				}
				else
				{
					if (!await ImportImage(DashFileData))
					{
						ImportSucceeded = false;
						break;
					}
				}
			}

			// No success alert is shown after a failure; ImportImage has already shown its own.
			if (ImportSucceeded) await Alert.ShowAlert(Base.Dash_Customize_Import, Base.Dash_Customize_ImportSuccess);
			BrowseButton.IsEnabled = true;
		}
		catch (Exception ex)
		{
			await RaiseSystemError("DashCustomize BrowseButton_Clicked", ex, Helper.GetMethodTrace());
		}
	}

	async void DeleteButton_Clicked(object sender, EventArgs e)
	{
		if (!await Alert.ShowConfirmAlertYesNo(Base.Dash_Customize_Delete, Base.Dash_Customize_DeleteWarning)) return;
		EnableLoadButtons(false);
		string Message;
		// Deletes the file last set by CheckDash.
		if (DeleteDash())
			Message = Base.Dash_Customize_Deleted;
		else
			Message = Base.Dash_Customize_DeleteFailed;
		await Alert.ShowAlert(Base.Dash_Customize_Delete, Message);
		// Update Dash list
		if (DashUtility == DashUtility.Share) await ShowShareDash();
		else
			await ShowLoadDash();
	}

	void EnableDeleteButton()
	{
		// In share mode, the load row is shown with only Delete visible and Share disabled;
		// otherwise Load and Merge are turned off.
		if (ShareButtonLayout.IsVisible)
		{
			LoadButtonsLayout.IsVisible = true;
			LoadButton.IsVisible = false;
			MergeButton.IsVisible = false;
			ShareButton.IsEnabled = false;
			DeleteButton.IsVisible = true;
		}
		else
		{
			LoadButton.IsEnabled = false;
			MergeButton.IsEnabled = false;
		}

		DeleteButton.IsEnabled = true;
	}

	async void BackupButton_Clicked(object sender, EventArgs e)
	{
		// BackupGauge_Edit only settles the backup name before the backup.
		if (!BackupGauge_Edit()) return;
		string Message;
		if (await BackupGauge())
		{
			IsGaugeBackedUp = true;
			Message = Base.Gauges_Customize_BackedUp;
		}
		else
		{
			IsGaugeBackedUp = false;
			Message = Base.Gauges_Customize_BackUpFailed;
		}
		await Alert.ShowLongInfoMessage(Message);
		// Pairs with the Backup taken in ShowBackupGauge.
		await VehicleDash.Restore();
		if (!IsGaugeBackedUp) return;
		await NavigateBack();
	}

	bool BackupGauge_Edit()
	{
		var DashName = FileNameEntry.Text.Trim();
		// An empty entry falls back to the gauge name passed in.
		if (DashName == "") DashName = BackupGaugeName;
		BackupGaugeName = DashName;
		return true;
	}

	async void RestoreButton_Clicked(object sender, EventArgs e)
	{
		EnableRestoreButtons(false);
		string Message;
		if (await RestoreGauge())
			Message = Base.Gauges_Customize_Restored;
		else
			Message = Base.Gauges_Customize_RestoreFailed;
		await Alert.ShowLongInfoMessage(Message);
		// The page navigates back whether or not the restore succeeded.
		await NavigateBack();
	}

	void EnableRestoreButtons(bool EnableButtons = true)
	{
		RestoreButton.IsEnabled = EnableButtons;
		RemoveButton.IsEnabled = EnableButtons;
	}

	async void RemoveButton_Clicked(object sender, EventArgs e)
	{
		var MoreGauges = false;
		RestoreButton.IsEnabled = false;
		RemoveButton.IsEnabled = false;
		string Message;
		if (DeleteGauge())
		{
			// After a delete the backups are scanned again; the page stays only when matches
			// remain.
			MoreGauges = await GetRestoreGauges();
			Message = Base.Gauges_Customize_Deleted;
		}
		else
		{
			Message = Base.Gauges_Customize_DeleteFailed;
		}
		await Alert.ShowQuickInfoMessage(Message);
		// Puts the current dash back after the scan loaded backup files.
		await VehicleDash.Restore();
		if (!MoreGauges) await NavigateBack();
	}

	#endregion

	#endregion
}
