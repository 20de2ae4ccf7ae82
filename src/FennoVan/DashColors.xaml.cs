/*
 * Lets the user edit the day or the night color set of the vehicle dash and its gauges. The
 * fifteen DayNight_ fields are a working copy. ShowColorControls loads them from
 * App.VehicleDash.Data for the mode in IsDayColors, picker selections write into them by ref, and
 * UpdateDash copies them back before App.VehicleDash.Save persists them. Clicking a gauge-part
 * control chooses which field the picker edits and scrolls the picker to that part's current
 * color. After DisplayData the picker ignores clicks until a part with a color name is selected.
 * Reset restores one mode's colors after confirmation, and Update Gauges applies colors to every
 * gauge parameter.
 */
using Microsoft.Maui.Controls;
using static FennoVan.App;
namespace FennoVan;

public partial class DashColors : ColorsBase
{
    /// <summary>
    /// Placeholder in the saved-colors message; SaveButton_Clicked replaces it with the Update
    /// Gauges button label.
    /// </summary>
    const string UpdateButtonToken = "#UpdateButton#";

    public DashColors()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Gauge parameter most recently passed to ResetGaugeColors by UpdateGauges; after a full pass
    /// it holds the last item of the list.
    /// </summary>
    private BfVehicleDash.GaugesParameter GaugesParameter;
    /// <summary>
    /// Backing fields for the two properties below. Each setter writes the opposite value into the
    /// other field, so they stay mutually exclusive once either property has been assigned.
    /// </summary>
    private bool _IsTextGauge = false;
    private bool _IsGraphicGauge = false;
    /// <summary>
    /// Assigning true also clears the graphic flag, and assigning false sets it, so exactly one of
    /// the two is true after any assignment through this property.
    /// </summary>
    private bool IsTextGauge 
    { 
        get 
        {
            return _IsTextGauge;
        } 
        set
        {
            _IsTextGauge      = value;
            _IsGraphicGauge   = !_IsTextGauge;
        }
    }
    private bool IsGraphicGauge
    {
        get
        {
            return _IsGraphicGauge;
        }
        set
        {
            _IsGraphicGauge = value;
            _IsTextGauge    = !_IsGraphicGauge;
        }
    }

    /// <summary>
    /// Working copy of the current mode's color names, one per gauge part. ShowColorControls fills
    /// them, ColorPicker_SelectionChanged changes them by ref, and only UpdateDash writes them back
    /// to the Day_ or Night_ properties. They stay empty until the first load.
    /// </summary>
    private string DayNight_RimColorName        = "";
    private string DayNight_NameColorName       = "";
    private string DayNight_ValueColorName      = "";
    private string DayNight_BordersColorName    = "";
    private string DayNight_ScaleColorName      = "";
    private string DayNight_LabelColorName      = "";
    private string DayNight_TickColorName       = "";
    private string DayNight_KnobColorName       = "";
    private string DayNight_NeedleColorName     = "";
    private string DayNight_GoodColorName       = "";
    private string DayNight_WarningColorName    = "";
    private string DayNight_ValueWarningColorName = "";
    private string DayNight_DangerColorName     = "";
    private string DayNight_BackgroundColorName = "";
    private string DayNight_GaugeBackgroundColorName = "";

    /// <summary>
    /// Sets up the title, separators and button labels, builds the picker list, and finally takes
    /// the starting mode from App.IsDashDayTime. The base call receives this page and no scroll
    /// view, so the caller's scroll arguments are not passed on.
    /// </summary>
    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        await base.ShowPage(this, null);
        PageTitle.SetProperties(Title);
       
        DayNight.SetProperties(Language.Base.CustomColors_DayButton);

        await InitializePicker();
        LineSeparator01.SetColors();
        LineSeparator02.SetColors();
        LineSeparator03.SetColors();

        DayNightButton.Text = Language.Base.CustomColors_DayButton;
        SaveButton.Text     = Language.Base.CustomColors_SaveButton;
        ResetButton.Text    = Language.Base.CustomColors_ResetButton;
        UpdateGaugesButton.Text = Language.Base.CustomColors_UpdateGaugesButton;

        // Later reads of IsDayColors in ShowColorControls, UpdateDash, ResetColors and ShowButtons
        // use this value to choose between day and night.
        IsDayColors             = App.IsDashDayTime;
    }

    /// <summary>
    /// Adds nothing to the base connection. It passes the flags through but always sends false for
    /// IsMoreDataToConnect, and it returns false only when the base does.
    /// </summary>
    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Hides both layouts while rebuilding and sizes the picker scroll view to the screen height
    /// times HeightFactor. It then clears the picker and refills it with one entry per
    /// App.Colors.ColorNames item, in list order.
    /// </summary>
    private async Task InitializePicker()
    {
        DataColorsLayout.IsVisible      = false;
        ColorPickerLayouts.IsVisible    = false;

        PickerScrollView.HeightRequest = App.ScreenSize.Height(this) * HeightFactor;

        // Clearing first keeps a repeated ShowPage from appending a second set of entries.
        ColorPickerLayouts.Children.Clear();
        for (int Index = 0; Index < App.Colors.ColorNames.Count; Index++)
        {
            await InitializePicker(Index);
        }
    }

    /// <summary>
    /// The base call prepares PickerColor for this index. Adding it here builds the child list that
    /// DataColors_Clicked searches and ColorPicker_Clicked serves.
    /// </summary>
    public override async Task InitializePicker(int Index)
    {
        await base.InitializePicker(Index);
        ColorPickerLayouts.Children.Add(PickerColor);
    }


    /// <summary>
    /// Refreshes the page for the current mode. It resets the selection text and highlights,
    /// reloads the working copy and the part controls, and scrolls both lists to the top. It then
    /// shows the layouts with the picker disabled, so a gauge part has to be chosen before a color
    /// click counts.
    /// </summary>
    public override async Task DisplayData()
    {
        SelectedItem.Text               = Language.Base.CustomColors_SelectColor;
        DataColorsLayout.IsVisible      = false;
        ColorPickerLayouts.IsVisible    = false;

        ClearDataColor();
        ClearPickerLayout();

        await ShowColorControls();

        await Controls.ScrollToTop(PickerScrollView, false);
        await Controls.ScrollToTop(ColorsScrollView, false);

        DataColorsLayout.IsVisible      = true;
        ColorPickerLayouts.IsVisible    = true;
        // ColorPicker_Clicked returns early while this is false; DataColors_Clicked sets it back
        // to true.
        ColorPickerLayouts.IsEnabled    = false;
        ShowButtons(true);


        await App.EnablePage();
    }

    /// <summary>
    /// Copies the fifteen Day_ or Night_ names, chosen by IsDayColors, into the working fields. It
    /// then shows each one with its localized label through SetControls. The DayNight label names
    /// the mode being edited, whereas DayNightButton names the other mode.
    /// </summary>
    private async Task ShowColorControls()
    {
        if (IsDayColors)
        {
            DayNight.Text                           = Language.Base.CustomColors_DayButton;

            DayNight_RimColorName                   = App.VehicleDash.Data.Day_RimColorName;
            DayNight_NameColorName                  = App.VehicleDash.Data.Day_NameColorName;
            DayNight_ValueColorName                 = App.VehicleDash.Data.Day_ValueColorName;
            DayNight_BordersColorName               = App.VehicleDash.Data.Day_BordersColorName;
            DayNight_ScaleColorName                 = App.VehicleDash.Data.Day_ScaleColorName;
            DayNight_LabelColorName                 = App.VehicleDash.Data.Day_LabelColorName;
            DayNight_TickColorName                  = App.VehicleDash.Data.Day_TickColorName;
            DayNight_KnobColorName                  = App.VehicleDash.Data.Day_KnobColorName;
            DayNight_NeedleColorName                = App.VehicleDash.Data.Day_NeedleColorName;
            DayNight_GoodColorName                  = App.VehicleDash.Data.Day_GoodColorName;
            DayNight_WarningColorName               = App.VehicleDash.Data.Day_WarningColorName;
            DayNight_ValueWarningColorName          = App.VehicleDash.Data.Day_ValueWarningColorName;
            DayNight_DangerColorName                = App.VehicleDash.Data.Day_DangerColorName;
            DayNight_BackgroundColorName            = App.VehicleDash.Data.Day_BackgroundColorName;
            DayNight_GaugeBackgroundColorName       = App.VehicleDash.Data.Day_GaugeBackgroundColorName;
        }
        else
        {
            DayNight.Text                           = Language.Base.CustomColors_NightButton;

            DayNight_RimColorName                   = App.VehicleDash.Data.Night_RimColorName;
            DayNight_NameColorName                  = App.VehicleDash.Data.Night_NameColorName;
            DayNight_ValueColorName                 = App.VehicleDash.Data.Night_ValueColorName;
            DayNight_BordersColorName               = App.VehicleDash.Data.Night_BordersColorName;
            DayNight_ScaleColorName                 = App.VehicleDash.Data.Night_ScaleColorName;
            DayNight_LabelColorName                 = App.VehicleDash.Data.Night_LabelColorName;
            DayNight_TickColorName                  = App.VehicleDash.Data.Night_TickColorName;
            DayNight_KnobColorName                  = App.VehicleDash.Data.Night_KnobColorName;
            DayNight_NeedleColorName                = App.VehicleDash.Data.Night_NeedleColorName;
            DayNight_GoodColorName                  = App.VehicleDash.Data.Night_GoodColorName;
            DayNight_WarningColorName               = App.VehicleDash.Data.Night_WarningColorName;
            DayNight_ValueWarningColorName          = App.VehicleDash.Data.Night_ValueWarningColorName;
            DayNight_DangerColorName                = App.VehicleDash.Data.Night_DangerColorName;
            DayNight_BackgroundColorName            = App.VehicleDash.Data.Night_BackgroundColorName;
            DayNight_GaugeBackgroundColorName       = App.VehicleDash.Data.Night_GaugeBackgroundColorName;
        }

        await SetControls(NameColor,        Language.Base.CustomColors_GaugeName,           DayNight_NameColorName);
        await SetControls(ValueColor,       Language.Base.CustomColors_GaugeValue,          DayNight_ValueColorName);
        await SetControls(BordersColor,     Language.Base.CustomColors_GaugeBorders,        DayNight_BordersColorName);
        await SetControls(RimColor,         Language.Base.CustomColors_GaugeRim,            DayNight_RimColorName);
        await SetControls(TickColor,        Language.Base.CustomColors_GaugeTick,           DayNight_TickColorName);
        await SetControls(ScaleColor,       Language.Base.CustomColors_GaugeScale,          DayNight_ScaleColorName);
        await SetControls(LabelColor,       Language.Base.CustomColors_GaugeLabel,          DayNight_LabelColorName);
        await SetControls(NeedleColor,      Language.Base.CustomColors_GaugeNeedle,         DayNight_NeedleColorName);
        await SetControls(KnobColor,        Language.Base.CustomColors_GaugeKnob,           DayNight_KnobColorName);
        await SetControls(GoodColor,        Language.Base.CustomColors_GaugeGood,           DayNight_GoodColorName);
        await SetControls(WarningColor,     Language.Base.CustomColors_GaugeWarning,        DayNight_WarningColorName);
        await SetControls(ValueWarningColor,Language.Base.CustomColors_GaugeValueWarning,   DayNight_ValueWarningColorName);
        await SetControls(DangerColor,      Language.Base.CustomColors_GaugeDanger,         DayNight_DangerColorName);
        await SetControls(BackgroundColor,  Language.Base.CustomColors_Background,          DayNight_BackgroundColorName);
        await SetControls(GaugeBackgroundColor, Language.Base.CustomColors_GaugeBackground, DayNight_GaugeBackgroundColorName);
    }


    /// <summary>
    /// Writes the working copy back into the current mode, persists it, clears the changed flag and
    /// disables Save. The ReloadPage argument is not read, and the result of Save is not checked.
    /// </summary>
    public override async Task SaveColors(bool ReloadPage = false)
    {
        UpdateDash();

        await App.VehicleDash.Save();

        IsColorsChanged             = false;
        SaveButton.IsEnabled        = false;
        
    }

    /// <summary>
    /// Reverses the copy in ShowColorControls: each working field goes to the Day_ or Night_
    /// property of the same part. IsDayColors must therefore still name the mode that was loaded,
    /// or one mode's names would be written into the other.
    /// </summary>
    private void UpdateDash()
    {
        if (IsDayColors)
        {
            App.VehicleDash.Data.Day_RimColorName                   = DayNight_RimColorName;
            App.VehicleDash.Data.Day_NameColorName                  = DayNight_NameColorName;
            App.VehicleDash.Data.Day_ValueColorName                 = DayNight_ValueColorName;
            App.VehicleDash.Data.Day_BordersColorName               = DayNight_BordersColorName;
            App.VehicleDash.Data.Day_ScaleColorName                 = DayNight_ScaleColorName;
            App.VehicleDash.Data.Day_LabelColorName                 = DayNight_LabelColorName;
            App.VehicleDash.Data.Day_TickColorName                  = DayNight_TickColorName;
            App.VehicleDash.Data.Day_KnobColorName                  = DayNight_KnobColorName;
            App.VehicleDash.Data.Day_NeedleColorName                = DayNight_NeedleColorName;
            App.VehicleDash.Data.Day_GoodColorName                  = DayNight_GoodColorName;
            App.VehicleDash.Data.Day_WarningColorName               = DayNight_WarningColorName;
            App.VehicleDash.Data.Day_ValueWarningColorName          = DayNight_ValueWarningColorName;
            App.VehicleDash.Data.Day_DangerColorName                = DayNight_DangerColorName;
            App.VehicleDash.Data.Day_BackgroundColorName            = DayNight_BackgroundColorName;
            App.VehicleDash.Data.Day_GaugeBackgroundColorName       = DayNight_GaugeBackgroundColorName;
        }
        else
        {
            App.VehicleDash.Data.Night_RimColorName                 = DayNight_RimColorName;
            App.VehicleDash.Data.Night_NameColorName                = DayNight_NameColorName;
            App.VehicleDash.Data.Night_ValueColorName               = DayNight_ValueColorName;
            App.VehicleDash.Data.Night_BordersColorName             = DayNight_BordersColorName;
            App.VehicleDash.Data.Night_ScaleColorName               = DayNight_ScaleColorName;
            App.VehicleDash.Data.Night_LabelColorName               = DayNight_LabelColorName;
            App.VehicleDash.Data.Night_TickColorName                = DayNight_TickColorName;
            App.VehicleDash.Data.Night_KnobColorName                = DayNight_KnobColorName;
            App.VehicleDash.Data.Night_NeedleColorName              = DayNight_NeedleColorName;
            App.VehicleDash.Data.Night_GoodColorName                = DayNight_GoodColorName;
            App.VehicleDash.Data.Night_WarningColorName             = DayNight_WarningColorName;
            App.VehicleDash.Data.Night_ValueWarningColorName        = DayNight_ValueWarningColorName;
            App.VehicleDash.Data.Night_DangerColorName              = DayNight_DangerColorName;
            App.VehicleDash.Data.Night_BackgroundColorName          = DayNight_BackgroundColorName;
            App.VehicleDash.Data.Night_GaugeBackgroundColorName     = DayNight_GaugeBackgroundColorName;
        }
    }

    /// <summary>
    /// Calls ResetGaugeColors on every gauge parameter twice, first with IsTextGauge set and then
    /// with IsGraphicGauge set, then saves and returns the save result. Any exception is reported
    /// through RaiseSystemError and yields false. With an empty list, only the save runs.
    /// </summary>
    private async Task<bool> UpdateGauges()
    {
        try
        {
            IsTextGauge = true;
            for (int index = 0; index < App.VehicleDash.GaugesParameters.Count; index++)
            {
                GaugesParameter = App.VehicleDash.GaugesParameters[index];
                App.VehicleDash.ResetGaugeColors(GaugesParameter);
            }

            // Setting this through the property also turns IsTextGauge back to false.
            IsGraphicGauge= true;
            for (int index = 0; index < App.VehicleDash.GaugesParameters.Count; index++)
            {
                GaugesParameter = App.VehicleDash.GaugesParameters[index];
                App.VehicleDash.ResetGaugeColors(GaugesParameter);
            }

            return await App.VehicleDash.Save();

        }
        catch (Exception Exc)
        {
            await RaiseSystemError("DashColors UpdateGauges", Exc, Helper.GetMethodTrace());
            return false;
        }
    }

    /// <summary>
    /// Asks for confirmation, with the current mode's label substituted for #DayNightColors#;
    /// answering No leaves everything unchanged. On Yes, the colors of this mode only are reset and
    /// saved, the changed flag is cleared, and DisplayData reloads the working copy from the reset
    /// data.
    /// </summary>
    private async Task ResetColors()
    {
        string DayNight;
        if (IsDayColors)
        {
            DayNight = Language.Base.CustomColors_DayButton;
        }
        else
        {
            DayNight = Language.Base.CustomColors_NightButton;
        }

        string Message = Language.Base.CustomColors_DashResetWarning.Replace("#DayNightColors#", DayNight);
        if (! await Alert.ShowConfirmAlertYesNo(Language.Base.CustomColors_ColorsTitle, Message, 0))
        {
            return;
        }


        App.VehicleDash.ResetDashColors(IsDayColors);

        await App.VehicleDash.Save();

        IsColorsChanged             = false;

        await DisplayData();
    }


    /// <summary>
    /// Enables or disables the four buttons together. Save stays off unless IsColorsChanged is set,
    /// and Update Gauges stays off when there are no gauge parameters. For example,
    /// ShowButtons(true) right after a save leaves Save off, because SaveColors cleared
    /// IsColorsChanged.
    /// </summary>
    private void ShowButtons(bool IsEnabled)
    {
        DayNightButton.IsEnabled        = IsEnabled;    
        ResetButton.IsEnabled           = IsEnabled;  
        SaveButton.IsEnabled            = IsEnabled && IsColorsChanged;  
        UpdateGaugesButton.IsEnabled    = IsEnabled && App.VehicleDash.GaugesParameters.Count>0;  

        // The button names the mode it switches to, so in day mode it reads Night, and the
        // reverse.
        if (IsDayColors)
        {
            DayNightButton.Text = Language.Base.CustomColors_NightButton;
        }
        else
        {
            DayNightButton.Text = Language.Base.CustomColors_DayButton;
        }
    }

    /// <summary>
    /// Each handler below pairs one gauge-part control with its AppColor value. ColorPicker_Clicked
    /// switches on the same value to pick the working field, so adding a part needs a handler, a
    /// case and a field.
    /// </summary>
    private void RimColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(RimColor, AppColor.GaugeRim);
    }

    private void NameColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(NameColor, AppColor.GaugeName);
    }

    private void ValueColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(ValueColor, AppColor.GaugeValue);
    }

    private void BordersColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(BordersColor, AppColor.GaugeBorders);
    }

    private void ScaleColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(ScaleColor, AppColor.GaugeScale);
    }

    private void LabelColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(LabelColor, AppColor.GaugeLabel);
    }

    private void TickColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(TickColor, AppColor.GaugeTick);
    }

    private void KnobColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(KnobColor, AppColor.GaugeKnob);
    }

    private void NeedleColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(NeedleColor, AppColor.GaugeNeedle);
    }

    private void GoodColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(GoodColor, AppColor.GaugeGood);
    }

    private void WarningColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(WarningColor, AppColor.GaugeWarning);
    }

    private void ValueWarningColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(ValueWarningColor, AppColor.GaugeValueWarning);
    }

    private void DangerColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(DangerColor, AppColor.GaugeDanger);
    }

    private void BackgroundColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(BackgroundColor, AppColor.DashBackground);
    }

    private void GaugeBackgroundColor_Clicked(object sender, EventArgs e)
    {
        DataColors_Clicked(GaugeBackgroundColor, AppColor.GaugeBackground);
    }

    /// <summary>
    /// Marks the clicked part as selected and records its AppColor and current color name. It then
    /// highlights the picker entry whose Prefix equals that name, un-highlights the previous entry
    /// and scrolls the new one to the middle of the picker view.
    /// </summary>
    private async void DataColors_Clicked(DataColor ColorControl, AppColor Colors)
    {
        ClearDataColor(ColorControl);

        ColorControl.BackgroundColor= App.Colors.TextHilite;
        SelectedItem.Text           = ColorControl.Prefix;
        SelectedColor               = Colors;
        SelectedColorName           = ColorControl.Text;

        // With no current color name there is nothing to look up. The part stays selected, but
        // this call neither scrolls nor enables the picker.
        if (SelectedColorName == "")
        {
            return;
        }

        if (PrevPickerColor != null)
        {
            PrevPickerColor.BackgroundColor = App.Colors.PageBackground;
        }

        DataColor? PickerColor = null;
        // Names are compared by exact string equality, and the first matching entry wins.
        foreach (DataColor ChildColor in ColorPickerLayouts.Children)
        {
            if (ChildColor.Prefix == SelectedColorName)
            {
                PickerColor = ChildColor;
                break;
            }
        }

        PrevPickerColor = PickerColor;
        PickerColor!.BackgroundColor = App.Colors.TextHilite;

        // Centers the entry in the view. For example, with entry Y 400, entry height 40 and view
        // height 300, the target is 400 - (300 - 40) / 2 = 270.
        double PickerScrollViewY = PickerColor.Y - (PickerScrollView.Height - PickerColor.Height) / 2;
        await Controls.ScrollToY(PickerScrollView, PickerScrollViewY, false);

        // The picker starts accepting clicks only once a named part has been located and scrolled
        // to.
        ColorPickerLayouts.IsEnabled = true;
    }

    /// <summary>
    /// Ignores picker clicks until a gauge part has been selected. It then runs the base handling
    /// and passes, by ref, the working field that matches SelectedColor, so the new name lands in
    /// the working copy. A SelectedColor without a case changes nothing here beyond the base call.
    /// </summary>
    public override void ColorPicker_Clicked(object sender, EventArgs e)
    {
       if(!ColorPickerLayouts.IsEnabled) 
       {
            return;
       }
        
        base.ColorPicker_Clicked(sender, e);

        switch(SelectedColor)
        {
            case AppColor.GaugeRim:
                ColorPicker_SelectionChanged(RimColor, ref DayNight_RimColorName);
                break;

            case AppColor.GaugeName:
                ColorPicker_SelectionChanged(NameColor, ref  DayNight_NameColorName);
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

            case AppColor.DashBackground:
                ColorPicker_SelectionChanged(BackgroundColor, ref DayNight_BackgroundColorName);
                break;

            case AppColor.GaugeBackground:
                ColorPicker_SelectionChanged(GaugeBackgroundColor, ref DayNight_GaugeBackgroundColorName);
                break;
        }

        
  
    }

    /// <summary>
    /// Enables Save as soon as any color is picked, without waiting for ShowButtons.
    /// </summary>
    public override void ColorPicker_SelectionChanged(DataColor ColorControl, ref string DayNight_ColorName)
    {
        base.ColorPicker_SelectionChanged(ColorControl, ref DayNight_ColorName);
        SaveButton.IsEnabled = true;
    }

    /// <summary>
    /// Disables the page and the buttons before the base ChangeDayNight runs, and re-enables the
    /// page after it finishes.
    /// </summary>
    private async void DayNightButton_Clicked(object sender, EventArgs e)
    {
        await App.DisablePage();
        ShowButtons(false);
        await ChangeDayNight();
        await App.EnablePage();
    }

    /// <summary>
    /// Locks the page and saves, then shows the saved message with the Update Gauges label put in
    /// place of UpdateButtonToken. Save comes back disabled because SaveColors cleared
    /// IsColorsChanged.
    /// </summary>
    private async void SaveButton_Clicked(object sender, EventArgs e)
    {
        await App.DisablePage();
        ShowButtons(false);
        await SaveColors();

        await Alert.ShowAlert(Language.Base.CustomColors_ColorsTitle, Language.Base.CustomColors_DashColorsSaved.Replace(UpdateButtonToken, Language.Base.CustomColors_UpdateGaugesButton));

        await App.EnablePage();
        ShowButtons(true);
    }

    /// <summary>
    /// Gauges are changed only after the user confirms. The bool from UpdateGauges is not used; its
    /// failures are reported inside UpdateGauges.
    /// </summary>
    private async void UpdateGaugesButton_Clicked(object sender, EventArgs e)
    {
        await App.DisablePage();
        ShowButtons(false);
        UpdateGaugesButton.IsEnabled = false;

        if (await Alert.ShowConfirmAlertYesNo(Language.Base.CustomColors_ColorsTitle, Language.Base.CustomColors_UpdateWarning))
        {
            await UpdateGauges();
        }

        await App.EnablePage();
        ShowButtons(true);
    }

    /// <summary>
    /// If the user declines, ResetColors returns at once and the buttons come back in their earlier
    /// state. On confirmation, DisplayData has already re-enabled the page and buttons before the
    /// two calls below run again.
    /// </summary>
    private async void ResetButton_Clicked(object sender, EventArgs e)
    {
        await App.DisablePage();
        ShowButtons(false);
        await ResetColors();
        await App.EnablePage();
        ShowButtons(true);
    }


}
