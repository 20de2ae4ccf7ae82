
/*
 * Lets the user edit the app's day or night color scheme one entry at a time, then save or reset
 * it. Each editable color is mirrored in a DayNight_ string field. ShowColorControls fills these
 * fields from the Day_ or Night_ values of App.Colors.Data, as IsDayColors chooses, and shows them
 * on the DataColor controls. Tapping a color entry (DataColors_Clicked) records it in
 * SelectedColor, highlights the matching cell in the scrollable picker and enables the picker.
 * Tapping a picker cell (ColorPicker_Clicked) passes the matching field by ref into
 * ColorPicker_SelectionChanged. SaveColors writes the fields back to the same day or night set and
 * persists them, while ResetColors restores that set after a yes/no confirmation.
 */
namespace FennoVan;
public partial class AppColors : ColorsBase
{
	// DAY/NIGHT COLOR CONTROLS
	string DayNight_PageForeground = "";
	/// <summary>
	/// These strings are the page's working copy of the scheme being edited. ShowColorControls
	/// fills them from either the Day_ or the Night_ properties of App.Colors.Data.
	/// ColorPicker_Clicked changes one at a time through a ref, and SaveAppColors copies them back
	/// to whichever set IsDayColors names. They start empty and hold nothing meaningful until
	/// ShowColorControls has run.
	/// </summary>
	string DayNight_PageBackground = "";
	string DayNight_PageButton = "";
	string DayNight_ProgressBar = "";
	string DayNight_LineSeparator = "";

	/// <summary>
	/// Text colors. Each field here pairs with one DataColor control, one AppColor value and one
	/// localized label in ShowColorControls.
	/// </summary>
	string DayNight_RowHeader = "";
	string DayNight_TextTitle = "";
	string DayNight_TextData = "";
	string DayNight_TextInfo = "";
	string DayNight_TextLink = "";
	string DayNight_TextHint = "";
	string DayNight_TextHilite = "";
	string DayNight_EditForeground = "";
	string DayNight_EditBackground = "";

	/// <summary>
	/// Status colors for data values. Adding a field to any group means matching lines in both
	/// branches of ShowColorControls and of SaveAppColors, a SetControls call, a click handler and
	/// a case in ColorPicker_Clicked.
	/// </summary>
	string DayNight_DataOk = "";
	string DayNight_DataNA = "";
	string DayNight_DataWarning = "";
	string DayNight_DataCritical = "";


	string DayNight_DropDownText = "";
	string DayNight_DropDownBorder = "";
	string DayNight_DropDownBackground = "";

	string DayNight_ListItemBorder = "";
	string DayNight_ListItemInDash = "";
	string DayNight_ListItemReorder = "";
	string DayNight_ListItemSelected = "";
	string DayNight_ListItemNotInDash = "";

	/// <summary>
	/// The button group has one shared border color, plus four entries for each of red, blue and
	/// green: enabled and disabled text, and enabled and disabled background.
	/// </summary>
	string DayNight_ButtonBorder = "";
	string DayNight_RedButtonEnabledText = "";
	string DayNight_RedButtonDisabledText = "";
	string DayNight_RedButtonEnabledBackground = "";
	string DayNight_RedButtonDisabledBackground = "";
	string DayNight_BlueButtonEnabledText = "";
	string DayNight_BlueButtonDisabledText = "";
	string DayNight_BlueButtonEnabledBackground = "";
	string DayNight_BlueButtonDisabledBackground = "";
	string DayNight_GreenButtonEnabledText = "";
	string DayNight_GreenButtonDisabledText = "";
	string DayNight_GreenButtonEnabledBackground = "";
	string DayNight_GreenButtonDisabledBackground = "";

	//---------------------------------------------------------------------------------------
	// CONSTRUCTOR
	//---------------------------------------------------------------------------------------
	public AppColors()
	{
		 // Builds the controls declared in the page's XAML. Every named control used below, such
		 // as PageTitle, ColorPickerLayouts and the DataColor entries, is null until this has run.
		 InitializeComponent();
	}

	//---------------------------------------------------------------------------------------
	// OVERRIDE - Prepare Page for Display
	//---------------------------------------------------------------------------------------
	public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop=true)
	{
		// The base call always receives this page, no scroll view and true, whatever arguments
		// this override was given.
		await base.ShowPage(this, null, true);
		
		// Each title label gets its localized text. The DayNight label starts with the day
		// caption, and ShowColorControls later switches it to match the mode being edited.
		PageTitle.SetProperties(Title);
		DayNight.SetProperties(Language.Base.CustomColors_DayButton);
		ColorTitle.SetProperties(Language.Base.CustomColors_GeneralTitle);
		TextTitle.SetProperties(Language.Base.CustomColors_TextTitle);
		DataTitle.SetProperties(Language.Base.CustomColors_DataTitle);
		DropDownTitle.SetProperties(Language.Base.CustomColors_DropDownTitle);
		ListItemTitle.SetProperties(Language.Base.CustomColors_ListItemTitle);
		BlueButtonTitle.SetProperties(Language.Base.CustomColors_Button1Title);
		GreenButtonTitle.SetProperties(Language.Base.CustomColors_Button2Title);
		RedButtonTitle.SetProperties(Language.Base.CustomColors_Button3Title);

		// The picker is rebuilt before IsDayColors is set. The loop that builds it depends only on
		// App.Colors.ColorNames, not on the day or night flag.
		await InitializePicker();

		LineSeparator01.SetColors();
		LineSeparator02.SetColors();
		LineSeparator03.SetColors();

		// DayNightButton gets the day caption here, but ShowButtons later overwrites it with the
		// caption of the other mode.
		DayNightButton.Text = Language.Base.CustomColors_DayButton;
		SaveButton.Text = Language.Base.CustomColors_SaveButton;
		ResetButton.Text = Language.Base.CustomColors_ResetButton;
		// The editor starts on the set that matches the current time: night colors when
		// App.IsNightTime is true, day colors otherwise. ShowColorControls, SaveAppColors and
		// ResetColors all branch on this flag.
		IsDayColors = !App.IsNightTime;
	}

	//---------------------------------------------------------------------------------------
	// CONNECT DATA
	//---------------------------------------------------------------------------------------
	public override async Task<bool> ConnectData(bool ForceMonitoring=false, bool ForceShowVehicleVIN=false, bool IsReconnectingData=false, bool IsMoreDataToConnect=true)
	{
		// The base is always asked with IsMoreDataToConnect set to false, whatever the caller
		// passed, and this override adds nothing else. A false result from the base returns false
		// at once, so the method returns exactly what the base returned.
		if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
			return false;

		return true;
	}

	//-------------------------------------------------------------------------------------------------
	// INITIALIZE COLOR PICKER
	//-------------------------------------------------------------------------------------------------
	private async Task InitializePicker()
	{
		// Both layouts stay hidden while the picker entries are rebuilt; DisplayData makes them
		// visible again.
		DataColorsLayout.IsVisible = false;
		ColorPickerLayouts.IsVisible = false;

		// The picker's scroll area takes a fixed share of the screen height. For example, a screen
		// height of 800 and a HeightFactor of 0.5 give a height request of 400.
		PickerScrollView.HeightRequest = App.ScreenSize.Height(this) * HeightFactor;
		// Clearing first keeps repeated ShowPage calls from appending a second set of entries,
		// because each per-index call below adds one child.
		ColorPickerLayouts.Children.Clear();
		// Entries are added one index at a time, each awaited before the next, so the child order
		// in ColorPickerLayouts follows the order of ColorNames.
		for (int Index = 0; Index < App.Colors.ColorNames.Count; Index++)
			await InitializePicker(Index);
	}

	//-----------------------------------------------------------------
	// INITIALIZE PICKER WITH COLOR PROPERTIES
	//-----------------------------------------------------------------
	public override async Task InitializePicker(int Index)
	{
		// The base call prepares PickerColor for this index. Adding it afterwards puts that
		// prepared entry into the visible layout, where DataColors_Clicked later finds it by its
		// Prefix.
		await base.InitializePicker(Index);
		ColorPickerLayouts.Children.Add(PickerColor);
	}

	//---------------------------------------------------------------------------------------
	// BIND DATA to CONTROLS
	//---------------------------------------------------------------------------------------
	public override async Task DisplayData()
	{
		// Resets the selection prompt and hides both layouts while the controls are refilled and
		// scrolled.
		SelectedItem.Text = Language.Base.CustomColors_SelectColor;
		DataColorsLayout.IsVisible = false;
		ColorPickerLayouts.IsVisible = false;
		// ClearDataColor receives null here, whereas DataColors_Clicked passes the control it is
		// about to highlight.
		ClearDataColor(null);
		ClearPickerLayout();
		// Reloads every field and control from the set IsDayColors selects, so any unsaved picker
		// edits held in the fields are replaced by the stored values.
		await ShowColorControls();
		// Both scroll views return to the top without animation while still hidden.
		await Controls.ScrollToTop(PickerScrollView, false);
		await Controls.ScrollToTop(ColorsScrollView, false);

		// The layouts reappear, but the picker stays disabled until DataColors_Clicked enables it.
		// Until then, ColorPicker_Clicked ignores taps, so a color cannot be applied before an
		// entry has been chosen.
		DataColorsLayout.IsVisible = true;
		ColorPickerLayouts.IsVisible = true;
		ColorPickerLayouts.IsEnabled = false;
		// The page is enabled and the buttons restored. Save stays disabled unless IsColorsChanged
		// is set.
		await App.EnablePage(null);
		ShowButtons(true);
	}

	//-------------------------------------------------------------------------------------------------
	// DISPLAY COLOR CONTROLS
	//-------------------------------------------------------------------------------------------------
	async Task ShowColorControls()
	{
		// The two branches are mirror images: each DayNight_ field gets the Day_ or Night_
		// property of the same name. SaveAppColors uses the same pairing in the opposite
		// direction, so both methods must change together when a color is added.
		if (IsDayColors)
		{ 
			// The DayNight label names the mode being edited. DayNightButton, set in ShowButtons,
			// names the mode a tap switches to.
			DayNight.Text = Language.Base.CustomColors_DayButton;

			// PAGE COLORS
			DayNight_PageForeground = App.Colors.Data.Day_PageForeground;
			DayNight_PageBackground = App.Colors.Data.Day_PageBackground;
			DayNight_PageButton = App.Colors.Data.Day_PageButton;
			DayNight_ProgressBar = App.Colors.Data.Day_ProgressBar;
			DayNight_LineSeparator = App.Colors.Data.Day_LineSeparator;

			// FONT COLORS
			DayNight_RowHeader = App.Colors.Data.Day_RowHeader;
			DayNight_TextTitle = App.Colors.Data.Day_TextTitle;
			DayNight_TextData = App.Colors.Data.Day_TextData;
			DayNight_TextInfo = App.Colors.Data.Day_TextInfo;
			DayNight_TextLink = App.Colors.Data.Day_TextLink;
			DayNight_TextHint = App.Colors.Data.Day_TextHint;
			DayNight_TextHilite = App.Colors.Data.Day_TextHilite;
			DayNight_EditForeground = App.Colors.Data.Day_EditForeground;
			DayNight_EditBackground = App.Colors.Data.Day_EditBackground;

			// DATA COLORS
			DayNight_DataOk = App.Colors.Data.Day_DataOk;
			DayNight_DataNA = App.Colors.Data.Day_DataNA;
			DayNight_DataWarning = App.Colors.Data.Day_DataWarning;
			DayNight_DataCritical = App.Colors.Data.Day_DataCritical;

			// DROP DOWN COLORS
			DayNight_DropDownText = App.Colors.Data.Day_DropDownText;
			DayNight_DropDownBorder = App.Colors.Data.Day_DropDownBorder;
			DayNight_DropDownBackground = App.Colors.Data.Day_DropDownBackground;

			// LIST ITEM COLORS
			DayNight_ListItemBorder = App.Colors.Data.Day_ListItemBorder;
			DayNight_ListItemSelected = App.Colors.Data.Day_ListItemSelected;
			DayNight_ListItemInDash = App.Colors.Data.Day_ListItemInDash;
			DayNight_ListItemReorder = App.Colors.Data.Day_ListItemReorder;
			DayNight_ListItemNotInDash = App.Colors.Data.Day_ListItemNotInDash;

			// BUTTON COLORS
			DayNight_ButtonBorder = App.Colors.Data.Day_ButtonBorder;

			// RED BUTTON
			DayNight_RedButtonEnabledText = App.Colors.Data.Day_RedButtonEnabledText;
			DayNight_RedButtonDisabledText = App.Colors.Data.Day_RedButtonDisabledText;
			DayNight_RedButtonEnabledBackground = App.Colors.Data.Day_RedButtonEnabledBackground;
			DayNight_RedButtonDisabledBackground = App.Colors.Data.Day_RedButtonDisabledBackground;

			// BLUE BUTTON
			DayNight_BlueButtonEnabledText = App.Colors.Data.Day_BlueButtonEnabledText;
			DayNight_BlueButtonDisabledText = App.Colors.Data.Day_BlueButtonDisabledText;
			DayNight_BlueButtonEnabledBackground = App.Colors.Data.Day_BlueButtonEnabledBackground;
			DayNight_BlueButtonDisabledBackground = App.Colors.Data.Day_BlueButtonDisabledBackground;

			// GREEN BUTTON
			DayNight_GreenButtonEnabledText = App.Colors.Data.Day_GreenButtonEnabledText;
			DayNight_GreenButtonDisabledText = App.Colors.Data.Day_GreenButtonDisabledText;
			DayNight_GreenButtonEnabledBackground = App.Colors.Data.Day_GreenButtonEnabledBackground;
			DayNight_GreenButtonDisabledBackground = App.Colors.Data.Day_GreenButtonDisabledBackground;
		}
		else
		{
			// Night branch: the same fields in the same order as the day branch, read from the
			// Night_ properties.
			DayNight.Text = Language.Base.CustomColors_NightButton;

			// PAGE COLORS
			DayNight_PageForeground = App.Colors.Data.Night_PageForeground;
			DayNight_PageBackground = App.Colors.Data.Night_PageBackground;
			DayNight_PageButton = App.Colors.Data.Night_PageButton;
			DayNight_ProgressBar = App.Colors.Data.Night_ProgressBar;
			DayNight_LineSeparator = App.Colors.Data.Night_LineSeparator;

			// FONT COLORS
			DayNight_RowHeader = App.Colors.Data.Night_RowHeader;
			DayNight_TextTitle = App.Colors.Data.Night_TextTitle;
			DayNight_TextData = App.Colors.Data.Night_TextData;
			DayNight_TextInfo = App.Colors.Data.Night_TextInfo;
			DayNight_TextLink = App.Colors.Data.Night_TextLink;
			DayNight_TextHint = App.Colors.Data.Night_TextHint;
			DayNight_TextHilite = App.Colors.Data.Night_TextHilite;
			DayNight_EditForeground = App.Colors.Data.Night_EditForeground;
			DayNight_EditBackground = App.Colors.Data.Night_EditBackground;

			// DATA COLORS
			DayNight_DataOk = App.Colors.Data.Night_DataOk;
			DayNight_DataNA = App.Colors.Data.Night_DataNA;
			DayNight_DataWarning = App.Colors.Data.Night_DataWarning;
			DayNight_DataCritical = App.Colors.Data.Night_DataCritical;

			// DROP DOWN COLORS
			DayNight_DropDownText = App.Colors.Data.Night_DropDownText;
			DayNight_DropDownBorder = App.Colors.Data.Night_DropDownBorder;
			DayNight_DropDownBackground = App.Colors.Data.Night_DropDownBackground;

			// LIST ITEM COLORS
			DayNight_ListItemBorder = App.Colors.Data.Night_ListItemBorder;
			DayNight_ListItemSelected = App.Colors.Data.Night_ListItemSelected;
			DayNight_ListItemInDash = App.Colors.Data.Night_ListItemInDash;
			DayNight_ListItemReorder = App.Colors.Data.Night_ListItemReorder;
			DayNight_ListItemNotInDash = App.Colors.Data.Night_ListItemNotInDash;

			// BUTTON COLORS
			DayNight_ButtonBorder = App.Colors.Data.Night_ButtonBorder;

			// RED BUTTON
			DayNight_RedButtonEnabledText = App.Colors.Data.Night_RedButtonEnabledText;
			DayNight_RedButtonDisabledText = App.Colors.Data.Night_RedButtonDisabledText;
			DayNight_RedButtonEnabledBackground = App.Colors.Data.Night_RedButtonEnabledBackground;
			DayNight_RedButtonDisabledBackground = App.Colors.Data.Night_RedButtonDisabledBackground;

			// BLUE BUTTON
			DayNight_BlueButtonEnabledText = App.Colors.Data.Night_BlueButtonEnabledText;
			DayNight_BlueButtonDisabledText = App.Colors.Data.Night_BlueButtonDisabledText;
			DayNight_BlueButtonEnabledBackground = App.Colors.Data.Night_BlueButtonEnabledBackground;
			DayNight_BlueButtonDisabledBackground = App.Colors.Data.Night_BlueButtonDisabledBackground;

			// GREEN BUTTON
			DayNight_GreenButtonEnabledText = App.Colors.Data.Night_GreenButtonEnabledText;
			DayNight_GreenButtonDisabledText = App.Colors.Data.Night_GreenButtonDisabledText;
			DayNight_GreenButtonEnabledBackground = App.Colors.Data.Night_GreenButtonEnabledBackground;
			DayNight_GreenButtonDisabledBackground = App.Colors.Data.Night_GreenButtonDisabledBackground;
		}

		// Each call pairs one DataColor control with its localized label and the color name just
		// copied into the matching field. The control used here must be the same one that the
		// click handler and ColorPicker_Clicked use for that color.
		await SetControls(PageForegroundColor, Language.Base.CustomColors_PageForeground, DayNight_PageForeground);
		await SetControls(PageBackgroundColor, Language.Base.CustomColors_PageBackground, DayNight_PageBackground);
		await SetControls(PageButtonColor, Language.Base.CustomColors_PageButton, DayNight_PageButton);
		await SetControls(ProgressBarColor, Language.Base.CustomColors_ProgressBar, DayNight_ProgressBar);
		await SetControls(ButtonBorderColor, Language.Base.CustomColors_ButtonBorder, DayNight_ButtonBorder);
		await SetControls(LineSeparatorColor, Language.Base.CustomColors_LineSeparator, DayNight_LineSeparator);

		await SetControls(RowHeaderColor, Language.Base.CustomColors_RowHeader, DayNight_RowHeader);
		// TextTitleColor is labeled with the CustomColors_TextDesc string, not with a TextTitle
		// string.
		await SetControls(TextTitleColor, Language.Base.CustomColors_TextDesc, DayNight_TextTitle);
		await SetControls(TextDataColor, Language.Base.CustomColors_TextData, DayNight_TextData);
		await SetControls(TextInfoColor, Language.Base.CustomColors_TextInfo, DayNight_TextInfo);
		await SetControls(TextLinkColor, Language.Base.CustomColors_TextLink, DayNight_TextLink);
		await SetControls(TextHintColor, Language.Base.CustomColors_TextHint, DayNight_TextHint);
		await SetControls(TextHiliteColor, Language.Base.CustomColors_TextHilite, DayNight_TextHilite);
		await SetControls(EditForegroundColor, Language.Base.CustomColors_EditForeground, DayNight_EditForeground);
		await SetControls(EditBackgroundColor, Language.Base.CustomColors_EditBackground, DayNight_EditBackground);

		await SetControls(DataOkColor, Language.Base.CustomColors_DataOk, DayNight_DataOk);
		await SetControls(DataNAColor, Language.Base.CustomColors_DataNA, DayNight_DataNA);
		await SetControls(DataWarningColor, Language.Base.CustomColors_DataWarning, DayNight_DataWarning);
		await SetControls(DataCriticalColor, Language.Base.CustomColors_DataCritical, DayNight_DataCritical);

		await SetControls(ListItemBorderColor, Language.Base.CustomColors_ListItemBorder, DayNight_ListItemBorder);
		await SetControls(ListItemSelectedColor, Language.Base.CustomColors_ListItemSelected, DayNight_ListItemSelected);
		await SetControls(ListItemInDashColor, Language.Base.CustomColors_ListItemInDash, DayNight_ListItemInDash);
		await SetControls(ListItemReorderColor, Language.Base.CustomColors_ListItemReorder, DayNight_ListItemReorder);
		await SetControls(ListItemNotInDashColor, Language.Base.CustomColors_ListItemNotInDash, DayNight_ListItemNotInDash);

		await SetControls(DropDownTextColor, Language.Base.CustomColors_DropDownText, DayNight_DropDownText);
		await SetControls(DropDownBorderColor, Language.Base.CustomColors_DropDownBorder, DayNight_DropDownBorder);
		await SetControls(DropDownBackgroundColor, Language.Base.CustomColors_DropDownBackground, DayNight_DropDownBackground);

		await SetControls(BlueButtonEnabledTextColor, Language.Base.CustomColors_BlueButtonEnabledText, DayNight_BlueButtonEnabledText);
		await SetControls(BlueButtonDisabledTextColor, Language.Base.CustomColors_BlueButtonDisabledText, DayNight_BlueButtonDisabledText);
		await SetControls(BlueButtonEnabledBackgroundColor, Language.Base.CustomColors_BlueButtonEnabledBackground, DayNight_BlueButtonEnabledBackground);
		await SetControls(BlueButtonDisabledBackgroundColor, Language.Base.CustomColors_BlueButtonDisabledBackground, DayNight_BlueButtonDisabledBackground);

		await SetControls(GreenButtonEnabledTextColor, Language.Base.CustomColors_GreenButtonEnabledText, DayNight_GreenButtonEnabledText);
		await SetControls(GreenButtonDisabledTextColor, Language.Base.CustomColors_GreenButtonDisabledText, DayNight_GreenButtonDisabledText);
		await SetControls(GreenButtonEnabledBackgroundColor, Language.Base.CustomColors_GreenButtonEnabledBackground, DayNight_GreenButtonEnabledBackground);
		await SetControls(GreenButtonDisabledBackgroundColor, Language.Base.CustomColors_GreenButtonDisabledBackground, DayNight_GreenButtonDisabledBackground);

		await SetControls(RedButtonEnabledTextColor, Language.Base.CustomColors_RedButtonEnabledText, DayNight_RedButtonEnabledText);
		await SetControls(RedButtonDisabledTextColor, Language.Base.CustomColors_RedButtonDisabledText, DayNight_RedButtonDisabledText);
		await SetControls(RedButtonEnabledBackgroundColor, Language.Base.CustomColors_RedButtonEnabledBackground, DayNight_RedButtonEnabledBackground);
		await SetControls(RedButtonDisabledBackgroundColor, Language.Base.CustomColors_RedButtonDisabledBackground, DayNight_RedButtonDisabledBackground);
	}

	//-------------------------------------------------------------------------------------------------
	// SAVE
	//-------------------------------------------------------------------------------------------------
	public override async Task SaveColors(bool ReloadPage = false)
	{
		// Save is disabled first so a second tap cannot start another write while the save is
		// awaited.
		SaveButton.IsEnabled = false;
		// Copies the working fields into App.Colors.Data before Save is awaited, so the stored
		// data includes the edits. Only the set named by IsDayColors is written; the other set
		// keeps its values.
		SaveAppColors();
		IsColorsChanged = false;
		// IsColorsChanged is cleared both before and after the awaited save, so it reads false
		// when this method returns and a later ShowButtons(true) leaves Save disabled.
		await App.Colors.Save(false);
		IsColorsChanged = false;
		// With ReloadPage true, as SaveButton_Clicked passes, App.Colors.UpdateColors(true, false)
		// is also awaited after the save. With false, the data is saved without that call.
		if (ReloadPage)
			await App.Colors.UpdateColors(true, false);
	}

	//-------------------------------------------------------------------------------------------------
	void SaveAppColors()
	{ 
		// Writes the working copy back. The day branch fills only the Day_ properties and the else
		// branch only the Night_ ones, each field going to the property of the same name that
		// ShowColorControls read it from.
		if (IsDayColors)
		{
			// PAGE COLORS
			App.Colors.Data.Day_PageForeground = DayNight_PageForeground;
			App.Colors.Data.Day_PageBackground = DayNight_PageBackground;
			App.Colors.Data.Day_PageButton = DayNight_PageButton;
			App.Colors.Data.Day_ProgressBar = DayNight_ProgressBar;
			App.Colors.Data.Day_LineSeparator = DayNight_LineSeparator;

			// FONT COLORS
			App.Colors.Data.Day_RowHeader = DayNight_RowHeader;
			App.Colors.Data.Day_TextTitle = DayNight_TextTitle;
			App.Colors.Data.Day_TextData = DayNight_TextData;
			App.Colors.Data.Day_TextInfo = DayNight_TextInfo;
			App.Colors.Data.Day_TextLink = DayNight_TextLink;
			App.Colors.Data.Day_TextHint = DayNight_TextHint;
			App.Colors.Data.Day_TextHilite = DayNight_TextHilite;
			App.Colors.Data.Day_EditForeground = DayNight_EditForeground;
			App.Colors.Data.Day_EditBackground = DayNight_EditBackground;

			// DATA COLORS
			App.Colors.Data.Day_DataOk = DayNight_DataOk;
			App.Colors.Data.Day_DataNA = DayNight_DataNA;
			App.Colors.Data.Day_DataWarning = DayNight_DataWarning;
			App.Colors.Data.Day_DataCritical = DayNight_DataCritical;

			// DROP DOWN COLORS
			App.Colors.Data.Day_DropDownText = DayNight_DropDownText;
			App.Colors.Data.Day_DropDownBorder = DayNight_DropDownBorder;
			App.Colors.Data.Day_DropDownBackground = DayNight_DropDownBackground;

			// LIST ITEM COLORS
			App.Colors.Data.Day_ListItemBorder = DayNight_ListItemBorder;
			App.Colors.Data.Day_ListItemSelected = DayNight_ListItemSelected;
			App.Colors.Data.Day_ListItemInDash = DayNight_ListItemInDash;
			App.Colors.Data.Day_ListItemReorder = DayNight_ListItemReorder;
			App.Colors.Data.Day_ListItemNotInDash = DayNight_ListItemNotInDash;

			// BUTTON COLORS
			App.Colors.Data.Day_ButtonBorder = DayNight_ButtonBorder;

			// RED BUTTON
			App.Colors.Data.Day_RedButtonEnabledText = DayNight_RedButtonEnabledText;
			App.Colors.Data.Day_RedButtonDisabledText = DayNight_RedButtonDisabledText;
			App.Colors.Data.Day_RedButtonEnabledBackground = DayNight_RedButtonEnabledBackground;
			App.Colors.Data.Day_RedButtonDisabledBackground = DayNight_RedButtonDisabledBackground;

			// BLUE BUTTON
			App.Colors.Data.Day_BlueButtonEnabledText = DayNight_BlueButtonEnabledText;
			App.Colors.Data.Day_BlueButtonDisabledText = DayNight_BlueButtonDisabledText;
			App.Colors.Data.Day_BlueButtonEnabledBackground = DayNight_BlueButtonEnabledBackground;
			App.Colors.Data.Day_BlueButtonDisabledBackground = DayNight_BlueButtonDisabledBackground;

			// GREEN BUTTON
			App.Colors.Data.Day_GreenButtonEnabledText = DayNight_GreenButtonEnabledText;
			App.Colors.Data.Day_GreenButtonDisabledText = DayNight_GreenButtonDisabledText;
			App.Colors.Data.Day_GreenButtonEnabledBackground = DayNight_GreenButtonEnabledBackground;
			App.Colors.Data.Day_GreenButtonDisabledBackground = DayNight_GreenButtonDisabledBackground;
		}
		else
		{
			// PAGE COLORS
			App.Colors.Data.Night_PageForeground = DayNight_PageForeground;
			App.Colors.Data.Night_PageBackground = DayNight_PageBackground;
			App.Colors.Data.Night_PageButton = DayNight_PageButton;
			App.Colors.Data.Night_ProgressBar = DayNight_ProgressBar;
			App.Colors.Data.Night_LineSeparator = DayNight_LineSeparator;

			// FONT COLORS
			App.Colors.Data.Night_RowHeader = DayNight_RowHeader;
			App.Colors.Data.Night_TextTitle = DayNight_TextTitle;
			App.Colors.Data.Night_TextData = DayNight_TextData;
			App.Colors.Data.Night_TextInfo = DayNight_TextInfo;
			App.Colors.Data.Night_TextLink = DayNight_TextLink;
			App.Colors.Data.Night_TextHint = DayNight_TextHint;
			App.Colors.Data.Night_TextHilite = DayNight_TextHilite;
			App.Colors.Data.Night_EditForeground = DayNight_EditForeground;
			App.Colors.Data.Night_EditBackground = DayNight_EditBackground;

			// DATA COLORS
			App.Colors.Data.Night_DataOk = DayNight_DataOk;
			App.Colors.Data.Night_DataNA = DayNight_DataNA;
			App.Colors.Data.Night_DataWarning = DayNight_DataWarning;
			App.Colors.Data.Night_DataCritical = DayNight_DataCritical;

			// DROP DOWN COLORS
			App.Colors.Data.Night_DropDownText = DayNight_DropDownText;
			App.Colors.Data.Night_DropDownBorder = DayNight_DropDownBorder;
			App.Colors.Data.Night_DropDownBackground = DayNight_DropDownBackground;

			// LIST ITEM COLORS
			App.Colors.Data.Night_ListItemBorder = DayNight_ListItemBorder;
			App.Colors.Data.Night_ListItemSelected = DayNight_ListItemSelected;
			App.Colors.Data.Night_ListItemInDash = DayNight_ListItemInDash;
			App.Colors.Data.Night_ListItemReorder = DayNight_ListItemReorder;
			App.Colors.Data.Night_ListItemNotInDash = DayNight_ListItemNotInDash;

			// BUTTON COLORS
			App.Colors.Data.Night_ButtonBorder = DayNight_ButtonBorder;

			// RED BUTTON
			App.Colors.Data.Night_RedButtonEnabledText = DayNight_RedButtonEnabledText;
			App.Colors.Data.Night_RedButtonDisabledText = DayNight_RedButtonDisabledText;
			App.Colors.Data.Night_RedButtonEnabledBackground = DayNight_RedButtonEnabledBackground;
			App.Colors.Data.Night_RedButtonDisabledBackground = DayNight_RedButtonDisabledBackground;

			// BLUE BUTTON
			App.Colors.Data.Night_BlueButtonEnabledText = DayNight_BlueButtonEnabledText;
			App.Colors.Data.Night_BlueButtonDisabledText = DayNight_BlueButtonDisabledText;
			App.Colors.Data.Night_BlueButtonEnabledBackground = DayNight_BlueButtonEnabledBackground;
			App.Colors.Data.Night_BlueButtonDisabledBackground = DayNight_BlueButtonDisabledBackground;

			// GREEN BUTTON
			App.Colors.Data.Night_GreenButtonEnabledText = DayNight_GreenButtonEnabledText;
			App.Colors.Data.Night_GreenButtonDisabledText = DayNight_GreenButtonDisabledText;
			App.Colors.Data.Night_GreenButtonEnabledBackground = DayNight_GreenButtonEnabledBackground;
			App.Colors.Data.Night_GreenButtonDisabledBackground = DayNight_GreenButtonDisabledBackground;
		}
	}

	//---------------------------------------------------------------------------------------
	// RESET APP COLORS
	//---------------------------------------------------------------------------------------
	async Task ResetColors()
	{
		// The confirmation text names the set to be reset, using the same localized Day or Night
		// captions as the buttons.
		string DayNight;
		if (IsDayColors)
			DayNight = Language.Base.CustomColors_DayButton;
		else
			DayNight = Language.Base.CustomColors_NightButton;

		// The #DayNightColors# placeholder in the warning is replaced with that caption. Answering
		// no returns without touching any colors or reloading.
		if (!await Alert.ShowConfirmAlertYesNo(Language.Base.CustomColors_ColorsTitle, Language.Base.CustomColors_ResetAppWarning.Replace("#DayNightColors#", DayNight)))
			return;

		// Only the set IsDayColors names is reset. IsColorsChanged is then cleared, and the page
		// reloads so the controls show the restored values instead of the old field contents.
		await App.Colors.ResetColors(IsDayColors);
		IsColorsChanged = false;
		await App.ReloadPage();
	}

	//-------------------------------------------------------------------------------------------------
	// PAGE BUTTONS
	//-------------------------------------------------------------------------------------------------
	void ShowButtons(bool IsEnabled)
	{
		// Day/night and reset follow IsEnabled alone. Save also needs IsColorsChanged, so
		// ShowButtons(true) after a save or reset leaves it disabled; a picker change enables Save
		// directly in ColorPicker_SelectionChanged instead.
		DayNightButton.IsEnabled = IsEnabled;
		ResetButton.IsEnabled = IsEnabled;
		SaveButton.IsEnabled = IsEnabled && IsColorsChanged;

		// The caption names the other mode, the one a tap switches to: while day colors are edited
		// it shows the night caption, and the reverse.
		if (IsDayColors)
			DayNightButton.Text = Language.Base.CustomColors_NightButton;
		else
			DayNightButton.Text = Language.Base.CustomColors_DayButton;
	}

	//---------------------------------------------------------------------------------------
	// DISPLAY SELECTABLE PICKER COLORS
	//---------------------------------------------------------------------------------------
	private void PageForeground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(PageForegroundColor, AppColor.PageForeground); }

	/// <summary>
	/// Each handler passes its own DataColor control and the AppColor value that
	/// ColorPicker_Clicked maps back to that same control and field. A mismatched pair would
	/// highlight one color while editing another.
	/// </summary>
	private void PageBackground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(PageBackgroundColor, AppColor.PageBackground); }

	private void PageButton_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(PageButtonColor, AppColor.PageButton); }

	private void ProgressBar_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(ProgressBarColor, AppColor.ProgressBar); }

	private void ButtonBorder_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(ButtonBorderColor, AppColor.ButtonBorder); }

	private void LineSeparator_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(LineSeparatorColor, AppColor.LineSeparator); }

	private void RowHeader_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(RowHeaderColor, AppColor.RowHeader); }

	private void TextTitle_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(TextTitleColor, AppColor.TextTitle); }

	private void TextData_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(TextDataColor, AppColor.TextData); }

	private void TextInfo_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(TextInfoColor, AppColor.TextInfo); }

	private void TextLink_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(TextLinkColor, AppColor.TextLink); }

	private void TextHint_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(TextHintColor, AppColor.TextHint); }

	private void TextHilite_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(TextHiliteColor, AppColor.TextHilite); }

	private void EditForeground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(EditForegroundColor, AppColor.EditForeground); }

	private void EditBackground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(EditBackgroundColor, AppColor.EditBackground); }

	private void DataOk_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(DataOkColor, AppColor.DataOk); }

	private void DataNA_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(DataNAColor, AppColor.DataNA); }

	private void DataWarning_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(DataWarningColor, AppColor.DataWarning); }

	private void DataCritical_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(DataCriticalColor, AppColor.DataCritical); }

	private void ListItemBorder_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(ListItemBorderColor, AppColor.ListItemBorder); }

	private void ListItemInDash_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(ListItemInDashColor, AppColor.ListItemInDash); }

	private void ListItemReorder_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(ListItemReorderColor, AppColor.ListItemReorder); }

	private void ListItemSelected_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(ListItemSelectedColor, AppColor.ListItemSelected); }

	private void ListItemNotInDash_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(ListItemNotInDashColor, AppColor.ListItemNotInDash); }

	private void DropDownText_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(DropDownTextColor, AppColor.DropDownText); }

	private void DropDownBorder_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(DropDownBorderColor, AppColor.DropDownBorder); }

	private void DropDownBackground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(DropDownBackgroundColor, AppColor.DropDownBackground); }

	private void BlueButtonEnabledText_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(BlueButtonEnabledTextColor, AppColor.BlueButtonEnabledText); }

	private void BlueButtonDisabledText_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(BlueButtonDisabledTextColor, AppColor.BlueButtonDisabledText); }

	private void BlueButtonEnabledBackground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(BlueButtonEnabledBackgroundColor, AppColor.BlueButtonEnabledBackground); }

	private void BlueButtonDisabledBackground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(BlueButtonDisabledBackgroundColor, AppColor.BlueButtonDisabledBackground); }

	private void GreenButtonEnabledText_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(GreenButtonEnabledTextColor, AppColor.GreenButtonEnabledText); }

	private void GreenButtonDisabledText_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(GreenButtonDisabledTextColor, AppColor.GreenButtonDisabledText); }

	private void GreenButtonEnabledBackground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(GreenButtonEnabledBackgroundColor, AppColor.GreenButtonEnabledBackground); }

	private void GreenButtonDisabledBackground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(GreenButtonDisabledBackgroundColor, AppColor.GreenButtonDisabledBackground); }

	private void RedButtonEnabledText_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(RedButtonEnabledTextColor, AppColor.RedButtonEnabledText); }

	private void RedButtonDisabledText_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(RedButtonDisabledTextColor, AppColor.RedButtonDisabledText); }

	private void RedButtonEnabledBackground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(RedButtonEnabledBackgroundColor, AppColor.RedButtonEnabledBackground); }

	private void RedButtonDisabledBackground_Clicked(object sender, EventArgs e)
		{ DataColors_Clicked(RedButtonDisabledBackgroundColor, AppColor.RedButtonDisabledBackground); }

	/// <summary>
	/// Selects one color entry for editing. The tapped control is highlighted, its Prefix is shown
	/// as the selection, and SelectedColor and SelectedColorName are recorded. The picker cell
	/// whose Prefix equals the control's Text is then highlighted and scrolled to the middle of the
	/// picker, and the picker is enabled. It is async void because the synchronous click handlers
	/// call it without waiting for the scroll.
	/// </summary>
	async void DataColors_Clicked(DataColor ColorControl, AppColor Colors)
	{
		// ClearDataColor runs with the new control before that control is given the highlight
		// color.
		ClearDataColor(ColorControl);

		ColorControl.BackgroundColor = App.Colors.TextHilite;
		// Prefix supplies the entry's display label and Text its current color name. The lookup
		// below compares picker Prefixes against that Text.
		SelectedItem.Text = ColorControl.Prefix;
		SelectedColor = Colors;
		SelectedColorName = ColorControl.Text;
		// An entry with no color name stops here. It has been highlighted and recorded in
		// SelectedColor, but no picker cell is highlighted or scrolled to, and the picker's
		// enabled state is left as it was.
		if (SelectedColorName == "")
			return;

		// The picker cell marked by the previous selection goes back to the page background before
		// the new one is marked.
		if (PrevPickerColor != null)
			PrevPickerColor.BackgroundColor = App.Colors.PageBackground;

		DataColor PickerColor = null;
		// Linear search through the picker children, stopping at the first whose Prefix equals the
		// selected color name.
		foreach (DataColor dc in ColorPickerLayouts.Children)
		{
			if (dc.Prefix == SelectedColorName)
			{ 
				PickerColor = dc;
				break;
			}
		}

		// Remembered so that the next selection can unmark it.
		PrevPickerColor = PickerColor;
		PickerColor.BackgroundColor = App.Colors.TextHilite;
		// Scroll target that centers the cell: its top minus half of the space left around it. For
		// example, a cell at Y 500 with height 40, in a picker 300 high, gives 500 - (300 - 40)/2
		// = 370. That places the cell 130 below the visible top, and 130 + 40 + 130 = 300.
		double Y = PickerColor.Y - (PickerScrollView.Height - PickerColor.Height)/2;
		await Controls.ScrollToY(PickerScrollView, Y, false);
		
		// Enabling the picker here is what lets ColorPicker_Clicked act. Until the first selection
		// after DisplayData, its taps are ignored.
		ColorPickerLayouts.IsEnabled = true;
	}

	//-------------------------------------------------------------------------------------------------
	// CLICKED - COLOR PICKER CELL
	//-------------------------------------------------------------------------------------------------
	public override void ColorPicker_Clicked(object sender, EventArgs e)
	{
		// Taps are ignored while the picker is disabled; DisplayData disables it and the first
		// named color selection enables it.
		if (!ColorPickerLayouts.IsEnabled) return;
		// The base handler, which receives the tapped cell, runs before the switch. The switch
		// then hands the control and field for SelectedColor to ColorPicker_SelectionChanged.
		base.ColorPicker_Clicked(sender, e);

		// Each case pairs an AppColor with the same control and DayNight_ field used in
		// ShowColorControls. Passing the field by ref lets the base method replace the working
		// value that SaveAppColors later stores. A SelectedColor with no case leaves every field
		// unchanged.
		switch (SelectedColor)
		{
			case AppColor.PageForeground: ColorPicker_SelectionChanged(PageForegroundColor, ref DayNight_PageForeground); break;
			case AppColor.PageBackground: ColorPicker_SelectionChanged(PageBackgroundColor, ref DayNight_PageBackground); break;
			case AppColor.PageButton: ColorPicker_SelectionChanged(PageButtonColor, ref DayNight_PageButton); break;
			case AppColor.ProgressBar: ColorPicker_SelectionChanged(ProgressBarColor, ref DayNight_ProgressBar); break;
			case AppColor.LineSeparator: ColorPicker_SelectionChanged(LineSeparatorColor, ref DayNight_LineSeparator); break;
			case AppColor.ButtonBorder: ColorPicker_SelectionChanged(ButtonBorderColor, ref DayNight_ButtonBorder); break;

			case AppColor.RowHeader: ColorPicker_SelectionChanged(RowHeaderColor, ref DayNight_RowHeader); break;
			case AppColor.TextTitle: ColorPicker_SelectionChanged(TextTitleColor, ref DayNight_TextTitle); break;
			case AppColor.TextData: ColorPicker_SelectionChanged(TextDataColor, ref DayNight_TextData); break;
			case AppColor.TextInfo: ColorPicker_SelectionChanged(TextInfoColor, ref DayNight_TextInfo); break;
			case AppColor.TextLink: ColorPicker_SelectionChanged(TextLinkColor, ref DayNight_TextLink); break;
			case AppColor.TextHint: ColorPicker_SelectionChanged(TextHintColor, ref DayNight_TextHint); break;
			case AppColor.TextHilite: ColorPicker_SelectionChanged(TextHiliteColor, ref DayNight_TextHilite); break;
			case AppColor.EditForeground: ColorPicker_SelectionChanged(EditForegroundColor, ref DayNight_EditForeground); break;
			case AppColor.EditBackground: ColorPicker_SelectionChanged(EditBackgroundColor, ref DayNight_EditBackground); break;

			case AppColor.DataOk: ColorPicker_SelectionChanged(DataOkColor, ref DayNight_DataOk); break;
			case AppColor.DataNA: ColorPicker_SelectionChanged(DataNAColor, ref DayNight_DataNA); break;
			case AppColor.DataWarning: ColorPicker_SelectionChanged(DataWarningColor, ref DayNight_DataWarning); break;
			case AppColor.DataCritical: ColorPicker_SelectionChanged(DataCriticalColor, ref DayNight_DataCritical); break;
			
			case AppColor.ListItemBorder: ColorPicker_SelectionChanged(ListItemBorderColor, ref DayNight_ListItemBorder); break;
			case AppColor.ListItemSelected: ColorPicker_SelectionChanged(ListItemSelectedColor, ref DayNight_ListItemSelected); break;
			case AppColor.ListItemInDash: ColorPicker_SelectionChanged(ListItemInDashColor, ref DayNight_ListItemInDash); break;
			case AppColor.ListItemReorder: ColorPicker_SelectionChanged(ListItemReorderColor, ref DayNight_ListItemReorder); break;
			case AppColor.ListItemNotInDash: ColorPicker_SelectionChanged(ListItemNotInDashColor, ref DayNight_ListItemNotInDash); break;

			case AppColor.DropDownText: ColorPicker_SelectionChanged(DropDownTextColor, ref DayNight_DropDownText); break;
			case AppColor.DropDownBorder: ColorPicker_SelectionChanged(DropDownBorderColor, ref DayNight_DropDownBorder); break;
			case AppColor.DropDownBackground: ColorPicker_SelectionChanged(DropDownBackgroundColor, ref DayNight_DropDownBackground); break;

			case AppColor.RedButtonEnabledText: ColorPicker_SelectionChanged(RedButtonEnabledTextColor, ref DayNight_RedButtonEnabledText); break;
			case AppColor.RedButtonDisabledText: ColorPicker_SelectionChanged(RedButtonDisabledTextColor, ref DayNight_RedButtonDisabledText); break;
			case AppColor.RedButtonEnabledBackground: ColorPicker_SelectionChanged(RedButtonEnabledBackgroundColor, ref DayNight_RedButtonEnabledBackground); break;
			case AppColor.RedButtonDisabledBackground: ColorPicker_SelectionChanged(RedButtonDisabledBackgroundColor, ref DayNight_RedButtonDisabledBackground); break;

			case AppColor.BlueButtonEnabledText: ColorPicker_SelectionChanged(BlueButtonEnabledTextColor, ref DayNight_BlueButtonEnabledText); break;
			case AppColor.BlueButtonDisabledText: ColorPicker_SelectionChanged(BlueButtonDisabledTextColor, ref DayNight_BlueButtonDisabledText); break;
			case AppColor.BlueButtonEnabledBackground: ColorPicker_SelectionChanged(BlueButtonEnabledBackgroundColor, ref DayNight_BlueButtonEnabledBackground); break;
			case AppColor.BlueButtonDisabledBackground: ColorPicker_SelectionChanged(BlueButtonDisabledBackgroundColor, ref DayNight_BlueButtonDisabledBackground); break;

			case AppColor.GreenButtonEnabledText: ColorPicker_SelectionChanged(GreenButtonEnabledTextColor, ref DayNight_GreenButtonEnabledText); break;
			case AppColor.GreenButtonDisabledText: ColorPicker_SelectionChanged(GreenButtonDisabledTextColor, ref DayNight_GreenButtonDisabledText); break;
			case AppColor.GreenButtonEnabledBackground: ColorPicker_SelectionChanged(GreenButtonEnabledBackgroundColor, ref DayNight_GreenButtonEnabledBackground); break;
			case AppColor.GreenButtonDisabledBackground: ColorPicker_SelectionChanged(GreenButtonDisabledBackgroundColor, ref DayNight_GreenButtonDisabledBackground); break;
		}
	}

	//--------------------------------------------------------------------------------
	// SELECTION CHANGED - COLOR PICKER CELL
	//--------------------------------------------------------------------------------
	public override void ColorPicker_SelectionChanged(DataColor ColorControl, ref string DayNight_ColorName)
	{
		// The base updates the field through the ref. Save is then enabled directly, without
		// consulting IsColorsChanged.
		base.ColorPicker_SelectionChanged(ColorControl, ref DayNight_ColorName);
		SaveButton.IsEnabled = true;
	}

	//-------------------------------------------------------------------------------------------------
	// CLICKED - PAGE BUTTONS
	//-------------------------------------------------------------------------------------------------
	private async void DayNightButton_Clicked(object sender, EventArgs e)
	{
		// Each page-button handler disables the page and its buttons around the awaited work, so
		// other taps cannot interleave, and re-enables the page afterwards.
		await App.DisablePage(null);
		ShowButtons(false);
		// ChangeDayNight is awaited while the buttons are still disabled, and this handler does
		// not call ShowButtons(true) itself.
		await ChangeDayNight();
		await App.EnablePage(null);
	}

	private async void SaveButton_Clicked(object sender, EventArgs e)
	{
		await App.DisablePage(null);
		ShowButtons(false);
		// Passing true makes SaveColors also await App.Colors.UpdateColors after storing.
		await SaveColors(true);
		// The page is re-enabled, but ShowButtons is not called again here, so Save stays disabled
		// from SaveColors.
		await App.EnablePage(null);
	}

	private async void ResetButton_Clicked(object sender, EventArgs e)
	{
		await App.DisablePage(null);
		ShowButtons(false);
		await ResetColors();
		await App.EnablePage(null);
		// Reset is the only handler here that restores the buttons itself. This also covers the
		// case where the user declined the confirmation and no reload happened.
		ShowButtons(true);
	}
}
