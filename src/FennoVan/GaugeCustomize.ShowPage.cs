/*
 * Fills the gauge customization page with localized captions, hint texts, linked sub-views and
 * starting check-box states each time it is shown, and leaves the page's action buttons disabled.
 * ClosePage reverses the gauge-specific part: it collapses the setting sections, hides the control
 * and button layouts and can reset the page through InitializePage. GetTypeParameters rebuilds the
 * shared TypeParameters list from App.VehicleDash, grouped text, then button, then graphic.
 * SetGaugeSelected switches which layout groups are visible depending on whether the chosen gauge
 * is graphic, using the page state IsGraphicGauge, IsCircularGauge and GaugesParameter.
 */
namespace FennoVan;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GaugeCustomize : BasePage, IQueryAttributable
{
    /// <summary>
    /// Ignores its ContentPage, PageScrollView and ScrollToTop arguments and always passes this
    /// page and its own PageScrollView to the base. Every control is given its text again on each
    /// call, so language changes show up on the next visit. Only the font attribute pickers are
    /// filled once. The method ends with the action buttons disabled.
    /// </summary>
    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        // The page scrolls to the top only on a fresh arrival. When IsPageReturning is true it
        // keeps its earlier scroll position.
        await base.ShowPage(this, this.PageScrollView, !IsPageReturning);

        // The three gauge selection sections are collapsed only on a fresh arrival. A page coming
        // back keeps whichever selection section the user had open.
        if (!IsPageReturning)
        {
            TextGaugeSelectionLink.Close();
            ButtonGaugeSelectionLink.Close();
            GraphicGaugeSelectionLink.Close();
        }

        PageTitle.SetProperties(Title);

        // These flags are recomputed from App.VehicleDash on every show, so gauges added or
        // removed since the last visit are reflected. A count of zero gives false.
        TextGaugesExists = App.VehicleDash.TextCount > 0;
        ButtonGaugesExists = App.VehicleDash.ButtonCount > 0;
        GraphicGaugesExists = App.VehicleDash.GraphicCount > 0;

        TextGaugeSelectionLink.SetProperties(Language.Base.Gauges_Customize_TextSelection);
        // Assigning ViewLayout ties the collapsible link to the view it opens and closes. The same
        // pairing is repeated for every expandable section below.
        TextGaugeSelectionLink.ViewLayout = TextGaugeSelectionView;
        TextGaugeSelectionPicker.SetProperties(Language.Base.Gauges_Customize_SelectGauge, "");

        ButtonGaugeSelectionLink.SetProperties(Language.Base.Gauges_Customize_ButtonSelection);
        ButtonGaugeSelectionLink.ViewLayout = ButtonGaugeSelectionView;
        ButtonGaugeSelectionPicker.SetProperties(Language.Base.Gauges_Customize_SelectGauge, "");

        GraphicGaugeSelectionLink.ViewLayout = GraphicGaugeSelectionView;
        GraphicGaugeSelectionLink.SetProperties(Language.Base.Gauges_Customize_GraphicSelection);
        GraphicGaugeSelectionPicker.SetProperties(Language.Base.Gauges_Customize_SelectGauge, "");

        // The backup description is two localized strings joined with no separator between them.
        BackupGaugeLink.SetProperties(Language.Base.Gauges_Customize_Backup, Language.Base.Gauges_Customize_BackupText + Language.Base.Gauges_Customize_BackupText1);
        RestoreGaugeLink.SetProperties(Language.Base.Gauges_Customize_Restore, Language.Base.Gauges_Customize_RestoreText);

        ColorsLink.SetProperties(Language.Base.CustomColors_GaugeColors, Language.Base.CustomColors_GaugeColorsText);

        GaugePortraitFillLink.SetProperties(Language.Base.Gauges_Customize_PortraitFiller, Language.Base.Gauges_Customize_PortraitFillerText, "");
        GaugeLandscapeFillLink.SetProperties(Language.Base.Gauges_Customize_LandscapeFiller, Language.Base.Gauges_Customize_LandscapeFillerText, "");

        GaugeLocationLink.SetProperties(Language.Base.Gauges_Customize_Location, Language.Base.Gauges_Customize_LocationText);
        GaugeLocationLink.ViewLayout = GaugeLocationView;
        GaugeAbsoluteXEntry.SetProperties("", Language.Base.Gauges_Customize_AbsoluteX);
        GaugeAbsoluteYEntry.SetProperties("", Language.Base.Gauges_Customize_AbsoluteY);

        CenterButton.SetProperties(Language.Base.Gauges_Customize_CenterButton);
        CenterButtonHelp.SetProperties(Language.Base.Gauges_Customize_CenterButtonHelp);

        FontSizeLink.SetProperties(Language.Base.Gauges_Customize_FontSize);
        FontSizeLink.ViewLayout = FontSizeView;
        NameFontSizeEntry.SetProperties("", Language.Base.Gauges_Customize_NameFontLabel);
        ValueFontSizeEntry.SetProperties("", Language.Base.Gauges_Customize_ValueFontLabel);

        // The guard checks only the name picker's count, so both pickers are filled on the first
        // show and left alone afterwards. Later shows therefore keep the user's attribute choices
        // instead of resetting them to the first item. The FontAttributeLink setup inside this
        // block also runs only on that first show.
        if (NameFontAttributePicker.Count == 0)
        {
            FontAttributeLink.SetProperties(Language.Base.Gauges_Customize_FontAttribute, "");
            FontAttributeLink.ViewLayout = FontAttributeView;
            NameFontAttributePicker.SetProperties(Language.Base.Gauges_Customize_SelectAttribute, Language.Base.Gauges_Customize_NameFontAttribute);
            ValueFontAttributePicker.SetProperties(Language.Base.Gauges_Customize_SelectAttribute, Language.Base.Gauges_Customize_ValueFontAttribute);

            // The items are added in a fixed order: index 0 none, 1 bold, 2 italic, 3 bold italic.
            // Any code that reads SelectedIndex depends on this order.
            NameFontAttributePicker.Clear();

            NameFontAttributePicker.Add(Language.Base.Gauges_Customize_FontAttributeNone);
            NameFontAttributePicker.Add(Language.Base.Gauges_Customize_FontAttributeBold);
            NameFontAttributePicker.Add(Language.Base.Gauges_Customize_FontAttributeItalic);
            NameFontAttributePicker.Add(Language.Base.Gauges_Customize_FontAttributeBoldItalic);
            NameFontAttributePicker.SelectedIndex = 0;

            // The value picker is cleared explicitly because the guard above only proved the name
            // picker was empty. This keeps the value picker from getting a second copy of the four
            // items.
            ValueFontAttributePicker.Clear();

            ValueFontAttributePicker.Add(Language.Base.Gauges_Customize_FontAttributeNone);
            ValueFontAttributePicker.Add(Language.Base.Gauges_Customize_FontAttributeBold);
            ValueFontAttributePicker.Add(Language.Base.Gauges_Customize_FontAttributeItalic);
            ValueFontAttributePicker.Add(Language.Base.Gauges_Customize_FontAttributeBoldItalic);
            ValueFontAttributePicker.SelectedIndex = 0;
        }

        // The frame size, text spacing and frame spacing sections follow one pattern. The link
        // gets a title and sometimes a description, its ViewLayout is set, and each numeric entry
        // gets an empty value and a localized label. The entries' values are not set here.
        FrameSizeLink.SetProperties(Language.Base.Gauges_Customize_FrameSize, Language.Base.Gauges_Customize_FrameSizeText);
        FrameSizeLink.ViewLayout = FrameSizeView;
        FrameWidthEntry.SetProperties("", Language.Base.Gauges_Customize_FrameWidth);
        FrameHeightEntry.SetProperties("", Language.Base.Gauges_Customize_FrameHeight);
        AutoFrameSizeButton.Text = Language.Base.Gauges_Customize_AutoFrameSize;

        TextSpacingLink.SetProperties(Language.Base.Gauges_Customize_TextSpacing);
        TextSpacingLink.ViewLayout = TextSpacingView;
        LeftTextSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_TextSpacingLeft);
        TopTextSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_TextSpacingTop);
        RightTextSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_TextSpacingRight);
        BottomTextSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_TextSpacingBottom);
        FillerTextSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_TextSpacingRight);
        MiddleTextSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_TextSpacingMiddle);

        FrameSpacingLink.SetProperties(Language.Base.Gauges_Customize_FrameSpacing, Language.Base.Gauges_Customize_FrameSpacingText);
        FrameSpacingLink.ViewLayout = FrameSpacingView;
        LeftFrameSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_FrameSpacingLeft);
        TopFrameSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_FrameSpacingTop);
        RightFrameSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_FrameSpacingRight);
        BottomFrameSpacingEntry.SetProperties("", Language.Base.Gauges_Customize_FrameSpacingBottom);

        GaugeAlignmentLink.SetProperties(Language.Base.Gauges_Customize_Alignment, Language.Base.Gauges_Customize_AlignmentText);
        GaugeAlignmentLink.ViewLayout = GaugeAlignmentView;

        // Each alignment check box starts from the matching page property. When a property
        // changes, its box reflects the new state only on the next call of this method.
        TopAlignmentCheckBox.SetProperties(TopAlignment, Language.Base.Gauges_Customize_TopAlignment);
        MiddleAlignmentCheckBox.SetProperties(MiddleAlignment, Language.Base.Gauges_Customize_MiddleAlignment);
        BottomAlignmentCheckBox.SetProperties(BottomAlignment, Language.Base.Gauges_Customize_BottomAlignment);

        LeftAlignmentCheckBox.SetProperties(LeftAlignment, Language.Base.Gauges_Customize_LeftAlignment);
        CenterAlignmentCheckBox.SetProperties(CenterAlignment, Language.Base.Gauges_Customize_CenterAlignment);
        RightAlignmentCheckBox.SetProperties(RightAlignment, Language.Base.Gauges_Customize_RightAlignment);

        TextImageLink.SetProperties(Language.Base.Gauges_Customize_TextImage, Language.Base.Gauges_Customize_TextImageText);
        TextImageLink.ViewLayout = TextImageView;

        // The browse caption is built by substituting DayNightToken in one template with the
        // localized word for day or night, then appending the image word. The two buttons differ
        // only in that word and in their colour, green for day and blue for night.
        DayImageButton.SetProperties(Language.Base.Gauges_Customize_BrowseImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Day) + Language.Base.Gauges_Customize_Image, ButtonColors.Green);
        NightImageButton.SetProperties(Language.Base.Gauges_Customize_BrowseImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Night) + Language.Base.Gauges_Customize_Image, ButtonColors.Blue);
        ImageBehindCheckBox.SetProperties(Language.Base.Gauges_Customize_IsBehind);
        ImageResizeARCheckBox.SetProperties(Language.Base.Gauges_Customize_IsResizeAR);
        ImageBackDropCheckBox.SetProperties(Language.Base.Gauges_Customize_IsBackDrop);
        ImageOpacityEntry.SetProperties("", Language.Base.Gauges_Customize_ImageOpacity);

        GaugeBordersLink.SetProperties(Language.Base.Gauges_Customize_Borders, Language.Base.Gauges_Customize_BordersText);
        GaugeBordersLink.ViewLayout = GaugeBordersView;
        // The border check boxes take their state from the ShowTopBorder, ShowBottomBorder,
        // ShowLeftBorder and ShowRightBorder properties, in the same way as the alignment boxes.
        TopBorderCheckBox.SetProperties(ShowTopBorder, Language.Base.Gauges_Customize_BorderTop);
        BottomBorderCheckBox.SetProperties(ShowBottomBorder, Language.Base.Gauges_Customize_BorderBottom);
        LeftBorderCheckBox.SetProperties(ShowLeftBorder, Language.Base.Gauges_Customize_BorderLeft);
        RightBorderCheckBox.SetProperties(ShowRightBorder, Language.Base.Gauges_Customize_BorderRight);
        BorderWidthEntry.SetProperties("", Language.Base.Gauges_Customize_BorderWidth);

        // These option check boxes get their state, a title, a description and an empty third
        // string. The many boxes further down use the same four-argument form.
        ShowRangesCheckBox.SetProperties(ShowRanges, Language.Base.Gauges_Customize_ShowRanges, Language.Base.Gauges_Customize_ShowRangesText, "");
        AlertBackgroundCheckBox.SetProperties(AlertBackground, Language.Base.Gauges_Customize_AlertBackground, Language.Base.Gauges_Customize_AlertBackgroundText, "");
        VisibleAlertCheckBox.SetProperties(ShowVisibleAlert, Language.Base.Gauges_Customize_VisibleAlert, Language.Base.Gauges_Customize_VisibleAlertText, "");
        DrivingAlertCheckBox.SetProperties(ShowDrivingAlert, Language.Base.Gauges_Customize_DrivingAlert, Language.Base.Gauges_Customize_DrivingAlertText, "");

        // One template makes all four range alert texts. RangeToken is swapped for the range name,
        // for example the warning-low name gives RangeWarningLowAlertText. The results are stored
        // in page properties, so they are rebuilt in the current language on each show.
        RangeWarningLowAlertText = Language.Base.Gauges_Customize_RangeAlertText.Replace(RangeToken, Language.Base.Gauges_Customize_WarningLowRange);
        RangeWarningHighAlertText = Language.Base.Gauges_Customize_RangeAlertText.Replace(RangeToken, Language.Base.Gauges_Customize_WarningHighRange);
        RangeDangerLowAlertText = Language.Base.Gauges_Customize_RangeAlertText.Replace(RangeToken, Language.Base.Gauges_Customize_DangerLowRange);
        RangeDangerHighAlertText = Language.Base.Gauges_Customize_RangeAlertText.Replace(RangeToken, Language.Base.Gauges_Customize_DangerHighRange);
        // The fault, regen, retarder and TPMS alert texts come from a second template. In it,
        // FaultTPMSToken is replaced by the matching localized phrase.
        FaultWarningAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_FaultWarningText);
        FaultDangerAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_FaultDangerText);
        RegenWarningAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_RegenWarningText);
        RetarderWarningAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_RetarderWarningText);
        TPMSWarningAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_TPMSWarningText);
        TPMSDangerAlertText = Language.Base.Gauges_Customize_FaultTPMSAlertText.Replace(FaultTPMSToken, Language.Base.Gauges_Customize_TPMSDangerText);

        // A single audio alert text is built once here and shared by all four range sections'
        // audio links below.
        AudioAlertText = Language.Base.Gauges_Customize_RangeAudioAlertText.Replace(RangeAlertsToken, Language.Base.Dash_Customize_RangeAlerts);

        // The good range link gets only a title and description. It is given no ViewLayout, unlike
        // the four ranges that follow.
        GoodRangeLink.SetProperties(Language.Base.Gauges_Customize_GoodRange, Language.Base.Gauges_Customize_GoodRangeText, "");

        // Each of the four ranges is set up the same way. Its link shows the alert text built
        // above and opens its own view, and inside that view are a value link and an audio alert
        // link. A new range section needs all four lines.
        WarningLowRangeLink.SetProperties(Language.Base.Gauges_Customize_WarningLow, RangeWarningLowAlertText);
        WarningLowRangeLink.ViewLayout = WarningLowRangeView;
        WarningLowValueLink.SetProperties(Language.Base.Gauges_Customize_RangeValue, Language.Base.Gauges_Customize_WarningLowText, "");
        WarningLowAudioAlertLink.SetProperties(Language.Base.Dash_Customize_RangeAlerts, AudioAlertText);

        WarningHighRangeLink.SetProperties(Language.Base.Gauges_Customize_WarningHigh, RangeWarningHighAlertText);
        WarningHighRangeLink.ViewLayout = WarningHighRangeView;
        WarningHighValueLink.SetProperties(Language.Base.Gauges_Customize_RangeValue, Language.Base.Gauges_Customize_WarningHighText, "");
        WarningHighAudioAlertLink.SetProperties(Language.Base.Dash_Customize_RangeAlerts, AudioAlertText);

        DangerLowRangeLink.SetProperties(Language.Base.Gauges_Customize_DangerLow, RangeDangerLowAlertText);
        DangerLowRangeLink.ViewLayout = DangerLowRangeView;
        DangerLowValueLink.SetProperties(Language.Base.Gauges_Customize_RangeValue, Language.Base.Gauges_Customize_DangerLowText, "");
        DangerLowAudioAlertLink.SetProperties(Language.Base.Dash_Customize_RangeAlerts, AudioAlertText);

        DangerHighRangeLink.SetProperties(Language.Base.Gauges_Customize_DangerHigh, RangeDangerHighAlertText);
        DangerHighRangeLink.ViewLayout = DangerHighRangeView;
        DangerHighValueLink.SetProperties(Language.Base.Gauges_Customize_RangeValue, Language.Base.Gauges_Customize_DangerHighText, "");
        DangerHighAudioAlertLink.SetProperties(Language.Base.Dash_Customize_RangeAlerts, AudioAlertText);

        // The description's "#StartAngle#" and "#EndAngle#" placeholders are filled with the fixed
        // numbers 140 and 40, not with the selected gauge's own angles.
        GaugeAnglesLink.SetProperties(Language.Base.Gauges_Customize_StartEndAngles, Language.Base.Gauges_Customize_StartEndAnglesText.Replace("#StartAngle#", 140.ToString()).Replace("#EndAngle#", 40.ToString()));
        GaugeAnglesLink.ViewLayout = GaugeAnglesView;
        GaugeStartAngleEntry.SetProperties("", Language.Base.Gauges_Customize_StartAngle);
        GaugeEndAngleEntry.SetProperties("", Language.Base.Gauges_Customize_EndAngle);

        GaugePointsLink.SetProperties(Language.Base.Gauges_Customize_StartEndPoints, Language.Base.Gauges_Customize_StartEndPointsText);
        GaugePointsLink.ViewLayout = GaugePointsView;
        // The start and end point entries get labels only. The two show-point check boxes take
        // their state from ShowStartPoint and ShowEndPoint.
        GaugeStartPointEntry.SetProperties("", Language.Base.Gauges_Customize_StartPoint);
        GaugeEndPointEntry.SetProperties("", Language.Base.Gauges_Customize_EndPoint);
        ShowStartPointCheckBox.SetProperties(ShowStartPoint, Language.Base.Gauges_Customize_ShowStartPoint);
        ShowEndPointCheckBox.SetProperties(ShowEndPoint, Language.Base.Gauges_Customize_ShowEndPoint);

        GaugeCountersLink.SetProperties(Language.Base.Gauges_Customize_StartEndCounter, Language.Base.Gauges_Customize_StartEndCounterText);
        GaugeCountersLink.ViewLayout = GaugeCountersView;
        // The counter and interval entries follow the same empty-value, localized-label pattern as
        // the other numeric entries.
        GaugeStartCounterEntry.SetProperties("", Language.Base.Gauges_Customize_StartCounter);
        GaugeEndCounterEntry.SetProperties("", Language.Base.Gauges_Customize_EndCounter);

        GaugeIntervalsLink.SetProperties(Language.Base.Gauges_Customize_Intervals, Language.Base.Gauges_Customize_IntervalsText);
        GaugeIntervalsLink.ViewLayout = GaugeIntervalsView;
        GaugeIntervalEntry.SetProperties("", Language.Base.Gauges_Customize_Interval);
        GaugeSubIntervalEntry.SetProperties("", Language.Base.Gauges_Customize_SubInterval);

        // RimWidthToken in the description is replaced by the fixed number 5. In the same way,
        // RangeWidthToken and BarWidthToken below are replaced by 20.
        RimWidthLink.SetProperties(Language.Base.Gauges_Customize_GaugeRim, Language.Base.Gauges_Customize_RimWidthText.Replace(RimWidthToken, 5.ToString()), "");
        RimWidthLink.ViewLayout = RimWidthView;

        ShowRimCheckBox.SetProperties(ShowRim, Language.Base.Gauges_Customize_ShowRim);
        RimWidthEntry.SetProperties("", Language.Base.Gauges_Customize_RimWidth);

        // Knob radius, needle length, needle thickness and scale label font size links get a title
        // with empty description strings.
        KnobRadiusLink.SetProperties(Language.Base.Gauges_Customize_KnobRadius, "", "");
        NeedleLengthLink.SetProperties(Language.Base.Gauges_Customize_NeedleLength, "", "");
        NeedleThicknessLink.SetProperties(Language.Base.Gauges_Customize_NeedleThickness, "", "");
        RangeWidthLink.SetProperties(Language.Base.Gauges_Customize_RangeWidth, Language.Base.Gauges_Customize_RangeWidthText.Replace(RangeWidthToken, 20.ToString()), "");
        ScaleLabelFontSizeLink.SetProperties(Language.Base.Gauges_Customize_ScaleLabelFontSize, "", "");
        BarWidthLink.SetProperties(Language.Base.Gauges_Customize_BarWidth, Language.Base.Gauges_Customize_BarWidthText.Replace(BarWidthToken, 20.ToString()), "");

        // Each option check box below is tied to a same-named page property for its starting
        // state. The box's visible state matches that property only as of this call.
        ScaleOnTopCheckBox.SetProperties(ScaleOnTop, Language.Base.Gauges_Customize_ScaleOnTop, Language.Base.Gauges_Customize_ScaleOnTopText, "");
        GradientBarCheckBox.SetProperties(GradientBar, Language.Base.Gauges_Customize_GradientBar, Language.Base.Gauges_Customize_GradientBarText, "");
        VerticalOrientationCheckBox.SetProperties(VerticalOrientation, Language.Base.Gauges_Customize_VerticalOrientation, Language.Base.Gauges_Customize_VerticalOrientationText, "");
        CounterClockwiseCheckBox.SetProperties(CounterClockwise, Language.Base.Gauges_Customize_CounterClockwise, Language.Base.Gauges_Customize_CounterClockwiseText, "");
        ShowGreenCheckBox.SetProperties(ShowGoodGreen, Language.Base.Gauges_Customize_ShowGreen, Language.Base.Gauges_Customize_ShowGreenText, "");
        ShowLabelsCheckBox.SetProperties(ShowLabels, Language.Base.Gauges_Customize_ShowLabels, Language.Base.Gauges_Customize_ShowLabelsText, "");
        ShowValueCheckBox.SetProperties(ShowValueLabels, Language.Base.Gauges_Customize_ShowValue, Language.Base.Gauges_Customize_ShowValueText, "");
        ShowUMCheckBox.SetProperties(ShowUM, Language.Base.Gauges_Customize_ShowUM, Language.Base.Gauges_Customize_ShowUMText, "");
        ShowNameCheckBox.SetProperties(ShowName, Language.Base.Gauges_Customize_ShowName, Language.Base.Gauges_Customize_ShowNameText, "");
        HideCruiseCheckBox.SetProperties(HideCruise, Language.Base.Gauges_Customize_HideCruise, Language.Base.Gauges_Customize_HideCruiseText, "");
        ShowSecondsCheckBox.SetProperties(ShowSeconds, Language.Base.Gauges_Customize_ShowSeconds, Language.Base.Gauges_Customize_ShowSecondsText, "");
        ShowFullTripMeterCheckBox.SetProperties(IsFullTripMeter, Language.Base.Gauges_Customize_ShowFullTripMeter, Language.Base.Gauges_Customize_ShowFullTripMeterText, "");
        ShowVolumeCheckBox.SetProperties(ShowVolume, Language.Base.Gauges_Customize_ShowVolume, Language.Base.Gauges_Customize_ShowVolumeText, "");
        ShowTorqueCheckBox.SetProperties(ShowTorque, Language.Base.Gauges_Customize_ShowTorque, Language.Base.Gauges_Customize_ShowTorqueText, "");
        ShowECMSpeedCheckBox.SetProperties(ShowECMSpeed, Language.Base.Gauges_Customize_ShowECMSpeed, Language.Base.Gauges_Customize_ShowECMSpeedText, "");
        ShowECMFuelEconomyCheckBox.SetProperties(ShowECMFuelEconomy, Language.Base.Gauges_Customize_ShowECMFuelEconomy, Language.Base.Gauges_Customize_ShowECMFuelEconomyText, "");
        ShowHeadingCheckBox.SetProperties(ShowHeading, Language.Base.Gauges_Customize_ShowHeading, Language.Base.Gauges_Customize_ShowHeadingText, "");
        ShowDirectionCheckBox.SetProperties(ShowDirection, Language.Base.Gauges_Customize_ShowDirection, Language.Base.Gauges_Customize_ShowDirectionText, "");
        RotateCompassCheckBox.SetProperties(RotateCompass, Language.Base.Gauges_Customize_RotateCompass, Language.Base.Gauges_Customize_RotateCompassText, "");
        ShowTailCheckBox.SetProperties(ShowTail, Language.Base.Gauges_Customize_ShowTail, Language.Base.Gauges_Customize_ShowTailText, "");
        MatchNeedleColorCheckBox.SetProperties(MatchNeedleColor, Language.Base.Gauges_Customize_MatchNeedleColor, Language.Base.Gauges_Customize_MatchNeedleColorText, "");

        TireNoLink.SetProperties(Language.Base.Gauges_Customize_TireNo, Language.Base.Gauges_Customize_TireNoText, "");
        // The gauge name link gets empty title and description strings in this method.
        GaugeNameLink.SetProperties("", "", "");
        GroupNoLink.SetProperties(Language.Base.Gauges_Common_GroupNo, Language.Base.Gauges_Customize_GroupNoText, "");
        DecimalsLink.SetProperties(Language.Base.Gauges_Customize_Decimals, Language.Base.Gauges_Customize_DecimalsText, "");
        MetricCheckBox.SetProperties(IsMetric, Language.Base.Gauges_Customize_Metric, Language.Base.Gauges_Customize_MetricText, "");
        LinearGaugeCheckBox.SetProperties(IsLinearGauge, Language.Base.Gauges_Customize_LinearGauge, Language.Base.Gauges_Customize_LinearGaugeText, "");
        CircleGaugeCheckBox.SetProperties(IsCircleGauge, Language.Base.Gauges_Customize_CircleGauge, Language.Base.Gauges_Customize_CircleGaugeText, "");
        TemplateCheckBox.SetProperties(IsTemplate, Language.Base.Gauges_Customize_Template, Language.Base.Gauges_Customize_TemplateText, "");
        LockGaugeCheckBox.SetProperties(IsLocked, Language.Base.Gauges_Customize_LockGauge, Language.Base.Gauges_Customize_LockGaugeText, "");
        // The snap-to-grid description joins a common text with a note specific to this page.
        SnapToGridCheckBox.SetProperties(SnapToGrid, Language.Base.Gauges_Common_SnapToGrid, Language.Base.Gauges_Common_SnapToGridText + Language.Base.Gauges_Customize_SnapToGridNote, "");
        SizeToGridCheckBox.SetProperties(SizeToGrid, Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SizeToGridText, "");
        CountDownCheckBox.SetProperties(IsCountDown, Language.Base.Gauges_Customize_CountDown, Language.Base.Gauges_Customize_CountDownText, "");

        // All eighteen separators are recoloured on every show. A separator added to the layout
        // needs its own call here, or it keeps its default colours.
        LineSeparator01.SetColors();
        LineSeparator02.SetColors();
        LineSeparator03.SetColors();
        LineSeparator04.SetColors();
        LineSeparator05.SetColors();
        LineSeparator06.SetColors();
        LineSeparator07.SetColors();
        LineSeparator08.SetColors();
        LineSeparator09.SetColors();
        LineSeparator10.SetColors();
        LineSeparator11.SetColors();
        LineSeparator12.SetColors();
        LineSeparator13.SetColors();
        LineSeparator14.SetColors();
        LineSeparator15.SetColors();
        LineSeparator16.SetColors();
        LineSeparator17.SetColors();
        LineSeparator18.SetColors();

        ShowButton.SetProperties(Language.Base.Gauges_Customize_ShowButton);
        SaveButton.SetProperties(Language.Base.Gauges_Customize_SaveButton);
        AlertsButton.SetProperties(Language.Base.Gauges_Customize_AlertsButton);
        ResetButton.SetProperties(Language.Base.Gauges_Customize_ResetButton);
        RemoveButton.SetProperties(Language.Base.Gauges_Customize_RemoveButton);

        // Every show ends with the page buttons disabled, even when the page is returning. Nothing
        // in this method enables them again.
        EnableButtons(false);
    }

    /// <summary>
    /// Hides the gauge-specific part of the page and optionally resets it first. The three gauge
    /// selection sections are not closed here, so the user can go straight on to pick another
    /// gauge.
    /// </summary>
    void ClosePage(bool InitializePage = false)
    {
        if (InitializePage)
        {
            // The this. prefix is required because the bool parameter InitializePage hides the
            // method of the same name.
            this.InitializePage();
        }

        // The controls and button layouts are hidden before the sections collapse. The collapsing
        // therefore happens out of view.
        ControlsLayout.IsVisible = false;
        PageButtonsLayout.IsVisible = false;

        // Twenty-six setting sections are collapsed here. A new collapsible section should be
        // added to this list, or it stays open when a different gauge is shown.
        GaugeLocationLink.Close();
        GaugeAnglesLink.Close();
        GaugePointsLink.Close();
        GaugeCountersLink.Close();
        GaugeIntervalsLink.Close();
        BarWidthLink.Close();
        RimWidthLink.Close();
        RangeWidthLink.Close();
        ScaleLabelFontSizeLink.Close();
        GaugeNameLink.Close();
        GroupNoLink.Close();
        DecimalsLink.Close();
        FontSizeLink.Close();
        FontAttributeLink.Close();
        GaugeAlignmentLink.Close();
        GaugeSizeLink.Close();
        FrameSizeLink.Close();
        FrameSpacingLink.Close();
        TextSpacingLink.Close();
        GaugeBordersLink.Close();
        TextImageLink.Close();
        GoodRangeLink.Close();
        WarningLowRangeLink.Close();
        WarningHighRangeLink.Close();
        DangerLowRangeLink.Close();
        DangerHighRangeLink.Close();

        // Buttons are disabled at the end, matching the state ShowPage leaves the page in.
        EnableButtons(false);
    }

    /// <summary>
    /// Passes the first three arguments through but always sends false for IsMoreDataToConnect,
    /// whatever the caller gave. The result equals the base result: false when the base fails,
    /// otherwise true.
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
    /// Rebuilds TypeParameters from scratch, so earlier contents never survive a call. Text gauges
    /// come first, in BfVehicleDash.TextOrder, then button gauges in ButtonOrder, then graphic
    /// gauges in GraphicOrder. Within one type, parameters keep their order in
    /// App.VehicleDash.GaugesParameters. For example, with TextOrder [A, B], GraphicOrder [C] and
    /// parameters [B text, A text, C graphic], the list becomes [A text, B text, C graphic].
    /// </summary>
    void GetTypeParameters()
    {
        TypeParameters.Clear();

        foreach (BfVehicleDash.GaugeTypes GaugeType in BfVehicleDash.TextOrder)
        {
            // Every parameter is scanned once per entry in the order list, so the work grows with
            // order length times parameter count. A parameter whose type appears in no order list
            // is left out.
            foreach (BfVehicleDash.GaugesParameter GaugesParameter in App.VehicleDash.GaugesParameters)
            {
                if (GaugesParameter.IsTextGauge && GaugesParameter.GaugeType == GaugeType)
                {
                    TypeParameters.Add(GaugesParameter);
                }
            }
        }

        foreach (BfVehicleDash.GaugeTypes GaugeType in BfVehicleDash.ButtonOrder)
        {
            // The button pass repeats the text pass with IsButtonGauge. A parameter flagged as
            // more than one kind is added once in each pass it matches.
            foreach (BfVehicleDash.GaugesParameter GaugesParameter in App.VehicleDash.GaugesParameters)
            {
                if (GaugesParameter.IsButtonGauge && GaugesParameter.GaugeType == GaugeType)
                {
                    TypeParameters.Add(GaugesParameter);
                }
            }
        }

        foreach (BfVehicleDash.GaugeTypes GaugeType in BfVehicleDash.GraphicOrder)
        {
            // The graphic pass repeats the same matching with IsGraphicGauge and GraphicOrder, so
            // graphic gauges always come last.
            foreach (BfVehicleDash.GaugesParameter GaugesParameter in App.VehicleDash.GaugesParameters)
            {
                if (GaugesParameter.IsGraphicGauge && GaugesParameter.GaugeType == GaugeType)
                {
                    TypeParameters.Add(GaugesParameter);
                }
            }
        }
    }

    /// <summary>
    /// Rearranges the page for the gauge described by the page state. The controls layout is hidden
    /// first, the layout groups are switched, then the layout is shown again, so the switch is not
    /// seen half done. The torque check runs after the controls are visible again.
    /// </summary>
    async Task SetGaugeSelected()
    {
        ControlsLayout.IsVisible = false;

        if (IsGraphicGauge) //for graphic gauges
        {
            TextGaugeLayouts1.IsVisible = false;
            TextGaugeLayouts2.IsVisible = false;

            CircularGaugeLayouts1.IsVisible = true;
            CircularGaugeLayouts2.IsVisible = true;
            CircularGaugeLayouts3.IsVisible = true;

            // Among the circular groups, 1B depends on IsCircularGauge, while 1, 2, 3 and 1C are
            // shown for every graphic gauge.
            CircularGaugeLayouts1B.IsVisible = IsCircularGauge;
            CircularGaugeLayouts1C.IsVisible = true;
        }

        else //for text & button gauges
        {
            // Text and button gauges share one arrangement. The two text groups are shown, and
            // every circular group, including 1B and 1C, is hidden.
            TextGaugeLayouts1.IsVisible = true;
            TextGaugeLayouts2.IsVisible = true;

            CircularGaugeLayouts1.IsVisible = false;
            CircularGaugeLayouts2.IsVisible = false;
            CircularGaugeLayouts3.IsVisible = false;

            CircularGaugeLayouts1B.IsVisible = false;
            CircularGaugeLayouts1C.IsVisible = false;
        }

        // The two common groups are shown for every kind of gauge before SetCommonLayouts runs.
        GaugeCommonLayouts1.IsVisible = true;
        GaugeCommonLayouts2.IsVisible = true;

        SetCommonLayouts();

        ControlsLayout.IsVisible = true;

        // Here GaugesParameter is the page's member, not a loop variable as in GetTypeParameters.
        // CheckMaxTorque is awaited only when that parameter has ShowTorque set.
        if (GaugesParameter.ShowTorque)
        {
            await CheckMaxTorque();
        }
    }
}
