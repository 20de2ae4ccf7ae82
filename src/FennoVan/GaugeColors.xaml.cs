/*
 * Lets the user choose the day or night color names for one dashboard gauge and save them to the
 * shared vehicle dash settings. Navigation supplies a gauge id, and ApplyQueryAttributes turns it
 * into a GaugesParameter. ShowPage builds the title and the color picker. DisplayData copies
 * either the Day_ or the Night_ color names into the DayNight_ working fields and shows one row
 * per gauge part. Clicking a row selects that part and scrolls the picker to its current color,
 * and clicking a picker entry then writes into the matching working field by ref. SaveColors
 * copies the working fields back into the same day or night set, and ResetColors restores defaults
 * after the user confirms.
 */
using FennoVan;

namespace FennoVan;

public partial class GaugeColors : ColorsBase, IQueryAttributable
	{
	/// <summary>
	/// Placeholder inside the localized CustomColors_DashGauge text; ShowPage replaces it with
	/// GaugeName to build the page title.
	/// </summary>
	private const string DashGaugeToken = "#DashGauge#";

	/// <summary>
	/// The gauge being edited, as returned by App.VehicleDash for GaugeId. The page reads its Day_
	/// and Night_ color names and writes them back in UpdateGaugeColors, and ResetGaugeColors
	/// receives this same object.
	/// </summary>
	private BfVehicleDash.GaugesParameter GaugesParameter;
	long GaugeId;

	bool _IsTextGauge = false;
	private bool IsTextGauge
		{
		get
			{
			return _IsTextGauge;
			}
		set
			{
			// Setting the text flag clears both shape flags, whatever value is assigned.
			_IsTextGauge = value;
			_IsLinearGauge = false;
			_IsCircularGauge = false;
			}
		}

	bool _IsLinearGauge = false;
	private bool IsLinearGauge
		{
		get
			{
			return _IsLinearGauge;
			}
		set
			{
			_IsLinearGauge = value;
			_IsTextGauge = false;
			// The two shape flags are kept as opposites: assigning false here makes the gauge
			// circular. For example, IsLinearGauge = false gives _IsCircularGauge = true, and
			// ShowColorControls then shows the rim, knob and needle rows.
			_IsCircularGauge = !_IsLinearGauge;
			}
		}

	bool _IsCircularGauge = false;
	private bool IsCircularGauge
		{
		get
			{
			return _IsCircularGauge;
			}
		set
			{
			_IsCircularGauge = value;
			_IsTextGauge = false;
			// Mirror of the IsLinearGauge setter, so exactly one of linear and circular is true
			// after either setter runs.
			_IsLinearGauge = !_IsCircularGauge;
			}
		}

	/// <summary>
	/// Working copies of the color names for whichever set, day or night, is on screen.
	/// ShowColorControls fills them, picker clicks change them by ref, and UpdateGaugeColors copies
	/// them back. They stay "" until the first DisplayData.
	/// </summary>
	string DayNight_RimColorName = "";
	string DayNight_NameColorName = "";
	string DayNight_ValueColorName = "";
	string DayNight_BordersColorName = "";
	string DayNight_ScaleColorName = "";
	string DayNight_LabelColorName = "";
	string DayNight_TickColorName = "";
	string DayNight_KnobColorName = "";
	string DayNight_NeedleColorName = "";
	string DayNight_GoodColorName = "";
	string DayNight_WarningColorName = "";
	string DayNight_ValueWarningColorName = "";
	string DayNight_DangerColorName = "";
	string DayNight_GaugeBackgroundColorName = "";

	string GaugeName = "";
	//*****************************************
	public GaugeColors()
		{
		InitializeComponent();
		}
	//*****************************************
	public void ApplyQueryAttributes(IDictionary<string, object> Parameters)
		{
		// The dictionary is cleared at the end, so a later call with the same emptied dictionary
		// returns here and keeps the gauge already loaded.
		if (Parameters.Count == 0)
			return;

		// Expects a GaugeColorsParms under the key "GaugeColor"; its GaugeId selects which gauge
		// this page edits.
		GaugeColorsParms GC_Parm = Parameters["GaugeColor"] as GaugeColorsParms;
		GaugeId = GC_Parm.GaugeId;

		GaugesParameter = App.VehicleDash.GetParameter(GaugeId);

		GaugeName = App.VehicleDash.GetGaugeName(GaugesParameter);

		// Only the linear flag is taken from the gauge; through the setter, this also sets the
		// circular flag to its opposite.
		IsLinearGauge = GaugesParameter.IsLinearGauge;

		Parameters.Clear();
		}
	//*****************************************
	public async override Task ShowPage(ContentPage ContentPage, ScrollView? PageScrollView = null, bool ScrollToTop = true)
		{
		// The page passes itself and no scroll view to the base, whatever arguments the caller
		// gave.
		await base.ShowPage(this, null);

		//set page title
		Title = Language.Base.CustomColors_DashGauge.Replace(DashGaugeToken, GaugeName) + Language.Base.CustomColors_ColorsTitle;

		PageTitle.SetProperties(Title);

		DayNight.SetProperties(Language.Base.CustomColors_DayButton);

		// The picker is rebuilt before the day or night mode is chosen, so its entries exist
		// before any row can be clicked.
		await InitializePicker();

		// The page opens in the mode the dash is currently using, day or night.
		IsDayColors = App.IsDashDayTime;

		LineSeparator01.SetColors();
		LineSeparator02.SetColors();
		LineSeparator03.SetColors();

		DayNightButton.Text = Language.Base.CustomColors_DayButton;
		SaveButton.Text = Language.Base.CustomColors_SaveButton;
		ResetButton.Text = Language.Base.CustomColors_ResetButton;

		// A freshly shown page starts with nothing to save, which keeps SaveButton disabled in
		// ShowButtons.
		IsColorsChanged = false;
		}
	//*****************************************
	public async override Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false,
		bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
		{
		// Passes false for IsMoreDataToConnect whatever the caller sent, because this page
		// connects no further data; the base result decides the return value.
		if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))//no more data to connect here
			return false;

		return true;
		}
	//*****************************************
	private async Task InitializePicker()
		{
		// Both layouts are hidden while the picker is rebuilt; DisplayData shows them again.
		DataColorsLayout.IsVisible = false;
		ColorPickerLayouts.IsVisible = false;

		// The picker's scroll height is a fixed fraction of the screen height, given by
		// HeightFactor, so the centering in DataColors_Clicked has a known viewport.
		PickerScrollView.HeightRequest = App.ScreenSize.Height(this) * HeightFactor;

		// Clearing first stops entries from piling up when ShowPage runs again on this page
		// instance.
		ColorPickerLayouts.Children.Clear();

		// One picker entry is built per name in App.Colors.ColorNames, in that order, so each name
		// has a matching entry for DataColors_Clicked to find by Prefix.
		for (int Index = 0; Index < App.Colors.ColorNames.Count; Index++)
			await InitializePicker(Index);
		}
	//*****************************************
	public async override Task InitializePicker(int Index)
		{
		// The base prepares PickerColor for this index; the override only appends it to the picker
		// layout.
		await base.InitializePicker(Index);

		ColorPickerLayouts.Children.Add(PickerColor);
		}
	//*******************************************
	public async override Task DisplayData()
		{
		SelectedItem.Text = Language.Base.CustomColors_SelectColor;

		DataColorsLayout.IsVisible = false;
		ColorPickerLayouts.IsVisible = false;

		// Removes any row highlight left from an earlier selection before the rows are refilled.
		ClearDataColor();

		ClearPickerLayout();

		// Rows are filled while both layouts are hidden, then both scroll views return to the top
		// before the layouts are shown again.
		await ShowColorControls();

		await Controls.ScrollToTop(PickerScrollView, false);
		await Controls.ScrollToTop(ColorsScrollView, false);

		DataColorsLayout.IsVisible = true;
		ColorPickerLayouts.IsVisible = true;
		// The picker is visible but ignores clicks until DataColors_Clicked selects a row;
		// ColorPicker_Clicked checks this flag.
		ColorPickerLayouts.IsEnabled = false;

		ShowButtons(true);

		await App.EnablePage();
		}
	//*******************************************
	private async Task ShowColorControls()
		{
		// The choice of mode decides which of the gauge's two name sets is loaded into the shared
		// DayNight_ fields. Every later edit and save applies to that set only.
		if (IsDayColors)
			{
			DayNight.Text = Language.Base.CustomColors_DayButton;

			DayNight_NameColorName = GaugesParameter.Day_NameColorName;
			DayNight_ValueColorName = GaugesParameter.Day_ValueColorName;
			DayNight_BordersColorName = GaugesParameter.Day_BordersColorName;
			DayNight_WarningColorName = GaugesParameter.Day_WarningColorName;
			DayNight_ValueWarningColorName = GaugesParameter.Day_ValueWarningColorName;
			DayNight_DangerColorName = GaugesParameter.Day_DangerColorName;
			DayNight_RimColorName = GaugesParameter.Day_RimColorName;
			DayNight_ScaleColorName = GaugesParameter.Day_ScaleColorName;
			DayNight_LabelColorName = GaugesParameter.Day_LabelColorName;
			DayNight_TickColorName = GaugesParameter.Day_TickColorName;
			DayNight_KnobColorName = GaugesParameter.Day_KnobColorName;
			DayNight_NeedleColorName = GaugesParameter.Day_NeedleColorName;
			DayNight_GoodColorName = GaugesParameter.Day_GoodColorName;
			DayNight_GaugeBackgroundColorName = GaugesParameter.Day_GaugeBackgroundColorName;
			}
		else
			{
			DayNight.Text = Language.Base.CustomColors_NightButton;

			DayNight_NameColorName = GaugesParameter.Night_NameColorName;
			DayNight_ValueColorName = GaugesParameter.Night_ValueColorName;
			DayNight_BordersColorName = GaugesParameter.Night_BordersColorName;
			DayNight_WarningColorName = GaugesParameter.Night_WarningColorName;
			DayNight_ValueWarningColorName = GaugesParameter.Night_ValueWarningColorName;
			DayNight_DangerColorName = GaugesParameter.Night_DangerColorName;
			DayNight_RimColorName = GaugesParameter.Night_RimColorName;
			DayNight_ScaleColorName = GaugesParameter.Night_ScaleColorName;
			DayNight_LabelColorName = GaugesParameter.Night_LabelColorName;
			DayNight_TickColorName = GaugesParameter.Night_TickColorName;
			DayNight_KnobColorName = GaugesParameter.Night_KnobColorName;
			DayNight_NeedleColorName = GaugesParameter.Night_NeedleColorName;
			DayNight_GoodColorName = GaugesParameter.Night_GoodColorName;
			DayNight_GaugeBackgroundColorName = GaugesParameter.Night_GaugeBackgroundColorName;
			}

		// Each row gets its control, its localized part label, and the current color name from the
		// working field.
		await SetControls(NameColor, Language.Base.CustomColors_GaugeName, DayNight_NameColorName);
		await SetControls(ValueColor, Language.Base.CustomColors_GaugeValue, DayNight_ValueColorName);
		await SetControls(WarningColor, Language.Base.CustomColors_GaugeWarning, DayNight_WarningColorName);
		await SetControls(ValueWarningColor, Language.Base.CustomColors_GaugeValueWarning, DayNight_ValueWarningColorName);
		await SetControls(DangerColor, Language.Base.CustomColors_GaugeDanger, DayNight_DangerColorName);
		await SetControls(RimColor, Language.Base.CustomColors_GaugeRim, DayNight_RimColorName);
		await SetControls(TickColor, Language.Base.CustomColors_GaugeTick, DayNight_TickColorName);
		await SetControls(ScaleColor, Language.Base.CustomColors_GaugeScale, DayNight_ScaleColorName);
		await SetControls(LabelColor, Language.Base.CustomColors_GaugeLabel, DayNight_LabelColorName);
		await SetControls(NeedleColor, Language.Base.CustomColors_GaugeNeedle, DayNight_NeedleColorName);
		await SetControls(KnobColor, Language.Base.CustomColors_GaugeKnob, DayNight_KnobColorName);
		await SetControls(GoodColor, Language.Base.CustomColors_GaugeGood, DayNight_GoodColorName);
		await SetControls(BordersColor, Language.Base.CustomColors_GaugeBorders, DayNight_BordersColorName);
		await SetControls(GaugeBackgroundColor, Language.Base.CustomColors_GaugeBackground, DayNight_GaugeBackgroundColorName);

		// These five rows are always shown, whatever the gauge's shape.
		ScaleColor.IsVisible = true;
		LabelColor.IsVisible = true;
		TickColor.IsVisible = true;
		GoodColor.IsVisible = true;

		WarningColor.IsVisible = true;

		// Rim, knob and needle rows appear only for circular gauges. The other rows keep whatever
		// visibility they already had.
		RimColor.IsVisible = IsCircularGauge;
		KnobColor.IsVisible = IsCircularGauge;
		NeedleColor.IsVisible = IsCircularGauge;
		}
	//*******************************************
	public async override Task SaveColors(bool ReloadPage = false)
		{
		// Nothing is written or saved unless a picker change set IsColorsChanged, so pressing Save
		// with no edits shows no alert.
		if (IsColorsChanged) 
			{
			// Copies the working fields into only the set currently shown, day or night, before
			// the dash settings are saved.
			UpdateGaugeColors();

			await App.VehicleDash.Save(false, false);

			IsColorsChanged = false;

			await App.Alert.ShowAlert(Language.Base.CustomColors_GaugeColors, Language.Base.CustomColors_GaugeColorsSaved); 
			}
		}
	//*******************************************
	private void UpdateGaugeColors()
		{
		
		// Exact mirror of the copy in ShowColorControls. A field added to one branch must be added
		// to the matching branch and to the other method, or that color will not round-trip.
		if (IsDayColors)
			{
			GaugesParameter.Day_NameColorName = DayNight_NameColorName;
			GaugesParameter.Day_ValueColorName = DayNight_ValueColorName;
			GaugesParameter.Day_BordersColorName = DayNight_BordersColorName;
			GaugesParameter.Day_WarningColorName = DayNight_WarningColorName;
			GaugesParameter.Day_ValueWarningColorName = DayNight_ValueWarningColorName;
			GaugesParameter.Day_DangerColorName = DayNight_DangerColorName;
			GaugesParameter.Day_RimColorName = DayNight_RimColorName;
			GaugesParameter.Day_ScaleColorName = DayNight_ScaleColorName;
			GaugesParameter.Day_LabelColorName = DayNight_LabelColorName;
			GaugesParameter.Day_TickColorName = DayNight_TickColorName;
			GaugesParameter.Day_KnobColorName = DayNight_KnobColorName;
			GaugesParameter.Day_NeedleColorName = DayNight_NeedleColorName;
			GaugesParameter.Day_GoodColorName = DayNight_GoodColorName;
			GaugesParameter.Day_GaugeBackgroundColorName = DayNight_GaugeBackgroundColorName;
			}
		else
			{
			GaugesParameter.Night_NameColorName = DayNight_NameColorName;
			GaugesParameter.Night_ValueColorName = DayNight_ValueColorName;
			GaugesParameter.Night_BordersColorName = DayNight_BordersColorName;
			GaugesParameter.Night_WarningColorName = DayNight_WarningColorName;
			GaugesParameter.Night_ValueWarningColorName = DayNight_ValueWarningColorName;
			GaugesParameter.Night_DangerColorName = DayNight_DangerColorName;
			GaugesParameter.Night_RimColorName = DayNight_RimColorName;
			GaugesParameter.Night_ScaleColorName = DayNight_ScaleColorName;
			GaugesParameter.Night_LabelColorName = DayNight_LabelColorName;
			GaugesParameter.Night_TickColorName = DayNight_TickColorName;
			GaugesParameter.Night_KnobColorName = DayNight_KnobColorName;
			GaugesParameter.Night_NeedleColorName = DayNight_NeedleColorName;
			GaugesParameter.Night_GoodColorName = DayNight_GoodColorName;
			GaugesParameter.Night_GaugeBackgroundColorName = DayNight_GaugeBackgroundColorName;
			}
		}
	//*******************************************
	private async Task ResetColors()
		{
		string DayNight;
		
		if (IsDayColors)
			DayNight = Language.Base.CustomColors_DayButton;
		else
			DayNight = Language.Base.CustomColors_NightButton;

		// The confirm text names the set being reset by replacing "#DayNightColors#" with the Day
		// or Night label. Answering No leaves the colors and the saved settings unchanged.
		bool YesNo = await Alert.ShowConfirmAlertYesNo(Language.Base.CustomColors_ColorsTitle,
			Language.Base.CustomColors_GaugeResetWarning.Replace("#DayNightColors#", DayNight));

		if (!YesNo)
			return;

		// Only the current set of the gauge is reset and saved. Any unsaved picks are dropped,
		// because DisplayData reloads the working fields from the reset parameter.
		App.VehicleDash.ResetGaugeColors(IsDayColors, GaugesParameter);
		
		await App.VehicleDash.Save(false, false);

		IsColorsChanged = false;

		await DisplayData();
		}
	//*******************************************
	private void ShowButtons(bool IsEnabled)
		{
		DayNightButton.IsEnabled = IsEnabled;
		ResetButton.IsEnabled = IsEnabled;
		// Save is enabled only while buttons are enabled and there are unsaved changes.
		SaveButton.IsEnabled = IsEnabled && IsColorsChanged;

		// The button shows the mode it will switch to: the Night label while day colors are shown,
		// and the reverse.
		if (IsDayColors)
			DayNightButton.Text = Language.Base.CustomColors_NightButton;
		else
			DayNightButton.Text = Language.Base.CustomColors_DayButton;
		}
	//*******************************************
	private void RimColor_Clicked(object sender, EventArgs e)
		{
		// Each row handler passes its own control and the AppColor value that ColorPicker_Clicked
		// later uses to route the pick to the right working field.
		DataColors_Clicked(RimColor, AppColor.GaugeRim);
		}
	//*******************************************
	private void NameColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(NameColor, AppColor.GaugeName);
		}
	//*******************************************
	private void ValueColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(ValueColor, AppColor.GaugeValue);
		}
	//*******************************************
	private void BordersColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(BordersColor, AppColor.GaugeBorders);
		}
	//*******************************************
	private void ScaleColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(ScaleColor, AppColor.GaugeScale);
		}
	//*******************************************
	private void LabelColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(LabelColor, AppColor.GaugeLabel);
		}
	//*******************************************
	private void TickColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(TickColor, AppColor.GaugeTick);
		}
	//*******************************************
	private void KnobColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(KnobColor, AppColor.GaugeKnob);
		}
	//*******************************************
	private void NeedleColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(NeedleColor, AppColor.GaugeNeedle);
		}
	//*******************************************
	private void GoodColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(GoodColor, AppColor.GaugeGood);
		}
	//*******************************************
	private void WarningColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(WarningColor, AppColor.GaugeWarning);
		}
	//*******************************************
	private void ValueWarningColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(ValueWarningColor, AppColor.GaugeValueWarning);
		}
	//*******************************************
	private void DangerColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(DangerColor, AppColor.GaugeDanger);
		}
	//*******************************************
	private void GaugeBackgroundColor_Clicked(object sender, EventArgs e)
		{
		DataColors_Clicked(GaugeBackgroundColor, AppColor.GaugeBackground);
		}

	//*******************************************
	private async void DataColors_Clicked(DataColor ColorControl, AppColor Colors)
		{
		// Clears the other row highlights, then marks this row as the one being edited.
		ClearDataColor(ColorControl);

		ColorControl.BackgroundColor = App.Colors.TextHilite;

		SelectedItem.Text = ColorControl.Prefix;
		SelectedColor = Colors;

		// The row's text holds its current color name. An empty name stops here, after the row is
		// highlighted but before the picker is scrolled or enabled.
		SelectedColorName = ColorControl.Text;

		if (SelectedColorName == "")
			return;

		// Restores the background of the picker entry highlighted by the previous click, so only
		// one entry is marked.
		if (PrevPickerColor != null)
			PrevPickerColor.BackgroundColor = App.Colors.PageBackground;

		DataColor DataColorPicker = null;

		// Finds the picker entry whose Prefix equals the row's color name; the first match wins.
		foreach (DataColor DC in ColorPickerLayouts.Children)
			if (DC.Prefix == SelectedColorName)
				{
				DataColorPicker = DC;
				break;
				}

		PrevPickerColor = DataColorPicker;

		DataColorPicker.BackgroundColor = App.Colors.TextHilite;

		// Scrolls so the entry sits in the middle of the viewport. For example, Y = 600, view
		// height 400 and entry height 40 give 600 - (400 - 40) / 2 = 420, which leaves 180 above
		// the entry and 180 below it.
		double CurrentY = DataColorPicker.Y - ((PickerScrollView.Height - DataColorPicker.Height) / 2);

		await Controls.ScrollToY(PickerScrollView, CurrentY);

		ColorPickerLayouts.IsEnabled = true;
		}
	//******************************************
	public override void ColorPicker_Clicked(object sender, EventArgs e)
		{
		// Picks are ignored until a row has been chosen, so SelectedColor always refers to a row
		// selected since the last DisplayData.
		if (!ColorPickerLayouts.IsEnabled)
			return;

		base.ColorPicker_Clicked(sender, e);

		// Routes the pick to the row and working field of the selected part. The field is passed
		// by ref so the base can write the new name straight into it.
		switch (SelectedColor)
			{
			case AppColor.GaugeRim:
				ColorPicker_SelectionChanged(RimColor, ref DayNight_RimColorName);
				break;
			case AppColor.GaugeName:
				ColorPicker_SelectionChanged(NameColor, ref DayNight_NameColorName);
				break;
			case AppColor.GaugeValue:
				ColorPicker_SelectionChanged(ValueColor, ref DayNight_ValueColorName);
				break;
			case AppColor.GaugeBorders:
				ColorPicker_SelectionChanged(BordersColor, ref DayNight_BordersColorName);
				break;
			case AppColor.GaugeScale:
				ColorPicker_SelectionChanged(ScaleColor, ref DayNight_ScaleColorName);
				break;
			case AppColor.GaugeLabel:
				ColorPicker_SelectionChanged(LabelColor, ref DayNight_LabelColorName);
				break;
			case AppColor.GaugeTick:
				ColorPicker_SelectionChanged(TickColor, ref DayNight_TickColorName);
				break;
			case AppColor.GaugeKnob:
				ColorPicker_SelectionChanged(KnobColor, ref DayNight_KnobColorName);
				break;
			case AppColor.GaugeNeedle:
				ColorPicker_SelectionChanged(NeedleColor, ref DayNight_NeedleColorName);
				break;
			case AppColor.GaugeGood:
				ColorPicker_SelectionChanged(GoodColor, ref DayNight_GoodColorName);
				break;
			case AppColor.GaugeWarning:
				ColorPicker_SelectionChanged(WarningColor, ref DayNight_WarningColorName);
				break;
			case AppColor.GaugeValueWarning:
				ColorPicker_SelectionChanged(ValueWarningColor, ref DayNight_ValueWarningColorName);
				break;
			case AppColor.GaugeDanger:
				ColorPicker_SelectionChanged(DangerColor, ref DayNight_DangerColorName);
				break;
			case AppColor.GaugeBackground:
				ColorPicker_SelectionChanged(GaugeBackgroundColor, ref DayNight_GaugeBackgroundColorName);
				break;
			}
		}
	//******************************************
	public override void ColorPicker_SelectionChanged(DataColor ColorControl, ref string DayNight_ColorName)
		{
		// After the base applies the choice, ShowButtons checks IsColorsChanged again so Save
		// becomes enabled for the new edit.
		base.ColorPicker_SelectionChanged(ColorControl, ref DayNight_ColorName);

		ShowButtons(true);
		}
	//******************************************
	private async void DayNightButton_Clicked(object sender, EventArgs e)
		{
		// The page and its buttons are disabled while the mode changes, so no second click can
		// start during the await.
		await App.DisablePage();

		ShowButtons(false);

		await ChangeDayNight();

		await App.EnablePage();
		}
	//******************************************
	private async void SaveButton_Clicked(object sender, EventArgs e)
		{
		// The buttons are turned off during the save and turned back on afterwards.
		// ShowButtons(true) then disables Save again, because SaveColors cleared IsColorsChanged.
		await App.DisablePage();

		ShowButtons(false);

		await SaveColors();

		await App.EnablePage();

		ShowButtons(true);
		}
	//******************************************
	private async void ResetButton_Clicked(object sender, EventArgs e)
		{
		await App.DisablePage();

		ShowButtons(false);

		// Same disable, act, re-enable order as Save. ResetColors already calls DisplayData, which
		// turns the buttons back on with Save disabled.
		await ResetColors();

		await App.EnablePage();

		ShowButtons(true);
		}
	//******************************************

	}
