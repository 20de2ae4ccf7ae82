/*
 * Fills the customize page's editor controls from the current gauge settings, and builds a live
 * preview gauge from those same settings. ShowGauge is the entry point. It returns early while the
 * app is ending, when no gauge is selected, while a selection is in progress, or when only one
 * frame dimension is set. Otherwise it sends text and button gauges down the text path and graphic
 * gauges down the graphic path. Each path builds a fresh gauge object, copies every setting onto
 * it, loads its colors, creates it and puts it into LeftGaugeLayout or RightGaugeLayout.
 * Display*GaugeData then refreshes the controls.
 */
using Syncfusion.Maui.Gauges;
using static FennoVan.Helper;


namespace FennoVan;


public partial class GaugeCustomize
{

    /// <summary>
    /// Moves settings into controls, the reverse of the preview builders. When ShowRanges is false
    /// the range section is neither hidden nor refilled, so it keeps whatever visibility and values
    /// it already had.
    /// </summary>
    void DisplayCommonGaugeData(bool ShowRanges)
    {
        //
        // Common Gauge Data
        //

        GaugeNameLink.EntryText = Name;

        NameFontSizeEntry.Value = NameFontSize;
        ValueFontSizeEntry.Value = ValueFontSize;
        // The font attribute value is cast to a picker index, so the picker items must be listed
        // in the same order as the attribute enum's members.
        NameFontAttributePicker.SelectedIndex = (int)NameFontAttribute;
        ValueFontAttributePicker.SelectedIndex = (int)ValueFontAttribute;

        TopAlignmentCheckBox.IsChecked = TopAlignment;
        BottomAlignmentCheckBox.IsChecked = BottomAlignment;
        MiddleAlignmentCheckBox.IsChecked = MiddleAlignment;
        LeftAlignmentCheckBox.IsChecked = LeftAlignment;
        RightAlignmentCheckBox.IsChecked = RightAlignment;
        CenterAlignmentCheckBox.IsChecked = CenterAlignment;

        ShowUMCheckBox.IsChecked = ShowUM;
        ShowNameCheckBox.IsChecked = ShowName;
        ShowVolumeCheckBox.IsChecked = ShowVolume;
        ShowTorqueCheckBox.IsChecked = ShowTorque;
        ShowECMSpeedCheckBox.IsChecked = ShowECMSpeed;
        ShowECMFuelEconomyCheckBox.IsChecked = ShowECMFuelEconomy;

        ShowHeadingCheckBox.IsChecked = ShowHeading;
        ShowDirectionCheckBox.IsChecked = ShowDirection;
        RotateCompassCheckBox.IsChecked = RotateCompass;
        FrameWidthEntry.Value = FrameWidth;
        FrameHeightEntry.Value = FrameHeight;
        GaugeSizeLink.Value = GaugePercent;

        // Group number, decimals, border width and the range values all go through NumericToString
        // with the same arguments, so they share one text format.
        GroupNoLink.EntryText = NumericToString(GroupNo, 2, false);
        DecimalsLink.EntryText = NumericToString(Decimals, 2, false);
        GaugeAbsoluteXEntry.Value = AbsoluteX;
        GaugeAbsoluteYEntry.Value = AbsoluteY;

        MetricCheckBox.IsChecked = IsMetric;
        TemplateCheckBox.IsChecked = IsTemplate;
        LockGaugeCheckBox.IsChecked = IsLocked;
        SnapToGridCheckBox.IsChecked = SnapToGrid;
        SizeToGridCheckBox.IsChecked = SizeToGrid;
        CountDownCheckBox.IsChecked = IsCountDown;
        VisibleAlertCheckBox.IsChecked = ShowVisibleAlert;
        DrivingAlertCheckBox.IsChecked = ShowDrivingAlert;

        TopTextSpacingEntry.Value = MarginTop;
        BottomTextSpacingEntry.Value = MarginBottom;
        LeftTextSpacingEntry.Value = MarginLeft;
        RightTextSpacingEntry.Value = MarginRight;
        MiddleTextSpacingEntry.Value = MarginMiddle;

        TopFrameSpacingEntry.Value = FrameMarginTop;
        BottomFrameSpacingEntry.Value = FrameMarginBottom;
        LeftFrameSpacingEntry.Value = FrameMarginLeft;
        RightFrameSpacingEntry.Value = FrameMarginRight;

        TopBorderCheckBox.IsChecked = ShowTopBorder;
        BottomBorderCheckBox.IsChecked = ShowBottomBorder;
        LeftBorderCheckBox.IsChecked = ShowLeftBorder;
        RightBorderCheckBox.IsChecked = ShowRightBorder;
        BorderWidthEntry.Text = NumericToString(BorderWidth, 2, false);

        GaugePortraitFillLink.Value = PortraitFiller;
        GaugeLandscapeFillLink.Value = LandscapeFiller;

        //
        // Range Data
        //

        if (ShowRanges)
        {
            RangeAlertLayouts.IsVisible = true;

            // Counter gauges have their own start and end entries, so only one of the two entry
            // pairs is refreshed and the other keeps its old text.
            if (IsCounterGauge)
            {
                GaugeStartCounterEntry.Text = StartPoint.ToString();
                GaugeEndCounterEntry.Text = EndPoint.ToString();
            }
            else
            {
                GaugeStartPointEntry.Text = StartPoint.ToString();
                GaugeEndPointEntry.Text = EndPoint.ToString();
            }

            GoodRangeLink.EntryText = NumericToString(GoodRange, 2, false);
            // The warning and danger ranges are read through .Value, so all four range objects
            // must exist before this runs.
            WarningLowValueLink.EntryText = NumericToString(WarningLowRange.Value, 2, false);
            WarningHighValueLink.EntryText = NumericToString(WarningHighRange.Value, 2, false);
            DangerLowValueLink.EntryText = NumericToString(DangerLowRange.Value, 2, false);
            DangerHighValueLink.EntryText = NumericToString(DangerHighRange.Value, 2, false);
        }
    }

    //
    // Show Gauge
    //

    async Task ShowGauge(bool IsTestingGauge = false, bool EditThePage = false, bool ShowCommonLayouts = true)
    {
        if (App.IsEnding)
            return;
        if (!IsGaugeSelected)
            return;
        if (IsSelectingGauge)
            return;
        // Width and height must both be zero or both be non-zero. For example, width 200 with
        // height 0 skips the preview until the user enters a height.
        if ((FrameWidth > 0 && FrameHeight == 0) || (FrameHeight > 0 && FrameWidth == 0))
            return;
        // A graphic text gauge is saved and reloaded from GaugesParameter rather than rebuilt
        // directly, because its preview needs the graphic part as well as the text part.
        if (IsTextButtonGauge)
        {
            if (IsGraphicTextGauge)
            {
                SaveTextGauge();
                await LoadTextGauge(GaugesParameter);
            }
            else
            {
                await ShowTextGauge(EditThePage);
                DisplayTextGaugeData(true);
            }
        }
        else if (IsGraphicGauge)
        {
            await ShowGraphicGauge(IsTestingGauge, EditThePage, false);
            DisplayGraphicGaugeData(true);
        }
        // SetCommonLayouts also runs when neither branch matched, so the common controls are laid
        // out even without a new preview.
        if (ShowCommonLayouts)
            SetCommonLayouts();
    }

    /// <summary>
    /// Builds a new text gauge from the page's settings, creates it, feeds it current or sample
    /// data by gauge type, and puts it in LeftGaugeLayout. Any exception is reported with the gauge
    /// id and is not rethrown.
    /// </summary>
    async Task ShowTextGauge(bool EditThePage = false)
    {
        try
        {
            // If the page edit is declined or fails, the method returns before anything is built,
            // and the previous preview stays on screen.
            if (EditThePage)
            {
                if (!await EditPage())
                    return;
            }
            // create the new gauge
            TextGauge = new();
            // DashGauge now refers to the new instance, so the old preview object is no longer
            // referenced here.
            DashGauge = TextGauge;
            // copy properties to ensure all gauge color props are updated
            TextGauge.GaugeId = GaugeId;
            TextGauge.GaugeType = GaugeType;
            TextGauge.IsTextGauge = IsTextGauge;
            TextGauge.IsButtonGauge = IsButtonGauge;
            TextGauge.IsMapGauge = IsMapOnlyGauge;
            TextGauge.IsTextOnly = IsTextOnlyGauge;
            TextGauge.IsIconOnly = IsIconOnlyGauge;
            TextGauge.IsAlertIcon = IsAlertIconGauge;
            TextGauge.IsAlertGauge = IsAlertGauge;
            TextGauge.IsTorqueGauge = IsTorqueGauge;
            TextGauge.IsTPMSGauge = IsTPMSGauge;
            TextGauge.IsGraphicTextGauge = IsGraphicTextGauge;
            TextGauge.IsTimeGauge = IsTimeGauge;
            TextGauge.IsTripMeter = IsTripMeter;
            TextGauge.IsFullTripMeter = IsFullTripMeter;
            TextGauge.IsCountDown = IsCountDown;
            TextGauge.IsCounterGauge = IsCounterGauge;
            TextGauge.IsAdapterBuffer = IsAdapterBuffer;
            TextGauge.Name = Name;
            TextGauge.NameFontSize = NameFontSize;
            TextGauge.ValueFontSize = ValueFontSize;
            TextGauge.NameFontAttribute = NameFontAttribute;
            TextGauge.ValueFontAttribute = ValueFontAttribute;
            // An unlocked map-only gauge previews with a name font size of 24, which replaces the
            // value copied just above.
            if (IsMapOnlyGauge && !IsLocked)
                TextGauge.NameFontSize = 24;
            TextGauge.ShowUM = ShowUM;
            TextGauge.ShowName = ShowName;
            TextGauge.ShowVolume = ShowVolume;
            TextGauge.ShowTorque = ShowTorque;
            TextGauge.HideCruise = HideCruise;
            TextGauge.ShowSeconds = ShowSeconds;
            TextGauge.ShowValueLabels = ShowValueLabels;
            TextGauge.ShowECMSpeed = ShowECMSpeed;
            TextGauge.ShowECMFuelEconomy = ShowECMFuelEconomy;
            TextGauge.ShowHeading = ShowHeading;
            TextGauge.ShowDirection = ShowDirection;
            TextGauge.BorderWidth = BorderWidth;
            TextGauge.ShowTopBorder = ShowTopBorder;
            TextGauge.ShowBottomBorder = ShowBottomBorder;
            TextGauge.ShowLeftBorder = ShowLeftBorder;
            TextGauge.ShowRightBorder = ShowRightBorder;
            TextGauge.VerticalAlignment = VerticalAlignment;
            TextGauge.HorizontalAlignment = HorizontalAlignment;
            TextGauge.TireNo = TireNo;
            TextGauge.GroupNo = GroupNo;
            TextGauge.Decimals = Decimals;
            TextGauge.AbsoluteX = AbsoluteX;
            TextGauge.AbsoluteY = AbsoluteY;
            TextGauge.StartPoint = StartPoint;
            TextGauge.EndPoint = EndPoint;
            TextGauge.GoodRange = GoodRange;
            TextGauge.WarningLowRange.Copy(WarningLowRange);
            TextGauge.WarningHighRange.Copy(WarningHighRange);
            TextGauge.DangerLowRange.Copy(DangerLowRange);
            TextGauge.DangerHighRange.Copy(DangerHighRange);
            TextGauge.FrameWidth = FrameWidth;
            TextGauge.FrameHeight = FrameHeight;
            TextGauge.GaugePercent = GaugePercent;
            TextGauge.GaugeWidth = GaugeWidth;
            TextGauge.GaugeHeight = GaugeHeight;
            // Only map gauges keep their lock state, marker size and zoom level in the preview.
            // Every other text gauge is previewed unlocked.
            if (TextGauge.IsMapGauge)
            {
                TextGauge.IsLocked = IsLocked;
                TextGauge.MarkerPercent = MarkerPercent;
                TextGauge.MapZoomLevel = MapZoomLevel;
            }
            else
                TextGauge.IsLocked = false;
            TextGauge.IsMetric = IsMetric;
            TextGauge.IsTemplate = IsTemplate;
            TextGauge.SnapToGrid = SnapToGrid;
            TextGauge.SizeToGrid = SizeToGrid;
            TextGauge.AlertBackground = AlertBackground;
            TextGauge.ShowVisibleAlert = ShowVisibleAlert;
            TextGauge.ShowDrivingAlert = ShowDrivingAlert;
            TextGauge.MarginTop = MarginTop;
            TextGauge.MarginBottom = MarginBottom;
            TextGauge.MarginLeft = MarginLeft;
            TextGauge.MarginRight = MarginRight;
            TextGauge.MarginMiddle = MarginMiddle;
            TextGauge.FrameMarginTop = FrameMarginTop;
            TextGauge.FrameMarginBottom = FrameMarginBottom;
            TextGauge.FrameMarginLeft = FrameMarginLeft;
            TextGauge.FrameMarginRight = FrameMarginRight;
            TextGauge.DayImage = DayImage;
            TextGauge.DayGoodImage = DayGoodImage;
            TextGauge.DayWarningImage = DayWarningImage;
            TextGauge.DayDangerImage = DayDangerImage;
            TextGauge.NightImage = NightImage;
            TextGauge.NightGoodImage = NightGoodImage;
            TextGauge.NightWarningImage = NightWarningImage;
            TextGauge.NightDangerImage = NightDangerImage;
            TextGauge.IsBackDrop = IsBackDrop;
            TextGauge.IsResizeAR = IsResizeAR;
            TextGauge.ImageOpacity = ImageOpacity;
            // Colors are loaded only after all the flags and sizes are copied, because which color
            // properties apply depends on those values.
            await LoadGaugeColors();
            // The backdrop flag is cleared while Create runs and restored just after it, so the
            // gauge is created as a normal gauge and then marked again as a backdrop.
            if (IsBackDrop)
                TextGauge.IsBackDrop = false;
            // When only a night image is set, the shared night flag is forced on during Create so
            // the gauge builds with that image. The caller's day or night state is put back right
            // after Create.
            bool IsNightTime = App.VehicleDash.Data.IsNightTime;
            if (DayImage == "" && NightImage != "")
                App.VehicleDash.Data.IsNightTime = true;
            await TextGauge.Create();
            App.VehicleDash.Data.IsNightTime = IsNightTime;
            TextGauge.IsBackDrop = IsBackDrop;
            // update gauge display
            switch (TextGauge.GaugeType)
            {
                case BfVehicleDash.GaugeTypes.TripMeter:
                    // Trip meters take their values from the vehicle's odometer distance, total
                    // fuel used and average fuel economy, using the page's Decimals setting.
                    TextGauge.UpdateTripMeter(App.Vehicle.OdometerDistance, App.Vehicle.TotalFuelUsed, 
                        App.Vehicle.AvgFuelEcon, Decimals, true);
                    break;
                case BfVehicleDash.GaugeTypes.CruiseControl:
                    // Plain cruise control gets empty state and speed texts. The state and
                    // set-speed variants each fill just one of the two texts from
                    // GetTextStringData.
                    TextGauge.UpdateCruiseControl(true, "", "");
                    break;
                case BfVehicleDash.GaugeTypes.CruiseState:
                    TextGauge.UpdateCruiseControl(true,
                        App.VehicleDash.GetTextStringData(TextGauge), "");
                    break;
                case BfVehicleDash.GaugeTypes.CruiseSetSpeed:
                    TextGauge.UpdateCruiseControl(true,
                        "", App.VehicleDash.GetTextStringData(TextGauge));
                    break;
                case BfVehicleDash.GaugeTypes.Compass:
                    TextGauge.UpdateCompass((int)App.VehicleDash.GetGaugeData(TextGauge),
                        false);
                    break;
                case BfVehicleDash.GaugeTypes.Direction:
                    // The gauge value is truncated to an int heading and turned into direction
                    // text by App.GPS.Direction, and ShowDirection selects the form of that text.
                    TextGauge.Update(App.GPS.Direction((int)App.VehicleDash.GetGaugeData(TextGauge), 
                        ShowDirection), IsChanged: true);
                    break;
                case BfVehicleDash.GaugeTypes.LocalTime:
                case BfVehicleDash.GaugeTypes.HomeTime:
                    // Local and home time share one call. Dual time passes true for both flags.
                    TextGauge.UpdateTime(DateTime.Now, false, false);
                    break;
                case BfVehicleDash.GaugeTypes.DualTime:
                    TextGauge.UpdateTime(DateTime.Now, true, true);
                    break;
                default:
                    if (IsAlertIconGauge)
                    {
                        // fake that the alert is displayed
                        bool IsLocked = TextGauge.IsLocked; bool ShowVisibleAlert = TextGauge.ShowVisibleAlert;
                        // Lock and visible-alert are overridden only for the UpdateAlertIcon call
                        // and then restored, so the gauge keeps the user's real settings after the
                        // forced display.
                        TextGauge.IsLocked = true;
                        TextGauge.ShowVisibleAlert = false;
                        TextGauge.UpdateAlertIcon(true, false, false, false, IsChanged: true);
                        TextGauge.IsLocked = IsLocked;
                        TextGauge.ShowVisibleAlert = ShowVisibleAlert;
                    }
                    else
                        if (IsDataGauge)
                        {
                            // A data gauge gets its current value formatted with the page's
                            // Decimals, for example 12.345 with Decimals 1. Other gauge types that
                            // match no case get no update.
                            double Value = App.VehicleDash.GetGaugeData(TextGauge);
                            string ValueStr = FormatNumber(Value, Decimals, true);
                            TextGauge.Update(ValueStr, Value, true);
                        }
                    break;
            }
            // show what gauge is selected
            LeftGaugeLayout.WidthRequest = Const.LayoutAutoSize;
            RightGaugeLayout.HeightRequest = Const.LayoutAutoSize;
            // Clearing first means the layout holds only the new preview and never the old
            // instance beside it.
            LeftGaugeLayout.Children.Clear();
            LeftGaugeLayout.Children.Add(TextGauge);
            // The layout height adds a positive top text margin, both frame margins and any top
            // and bottom borders. For example, gauge 100, MarginTop 5, frame margins 4 and 4, and
            // two borders of 2 give 100+5+4+4+2+2 = 117. A zero or negative MarginTop adds
            // nothing.
            if (TextGauge.HeightRequest > 0)
            {
                double TextSpaceHeight = 0;
                if (MarginTop > 0)
                    TextSpaceHeight = MarginTop;
                LeftGaugeLayout.HeightRequest = TextGauge.HeightRequest + TextSpaceHeight
                    + FrameMarginTop + FrameMarginBottom;
                if (HasBorders)
                {
                    double BorderHeight = 0;
                    if (ShowTopBorder) BorderHeight += BorderWidth;
                    if (ShowBottomBorder) BorderHeight += BorderWidth;
                    LeftGaugeLayout.HeightRequest += BorderHeight;
                }
            }
            LeftGaugeLayout.IsVisible = true;
            // The size handler is attached to each new instance, because the old instance was
            // removed from the layout above.
            TextGauge.SizeChanged += TextGauge_SizeChanged;
            bool IsGraphicText = IsGraphicTextGauge;
            // The right layout and the separator appear only for graphic text gauges, where the
            // text part sits left of the graphic part.
            RightGaugeLayout.IsVisible = IsGraphicText;
            GaugeVerticalSeparator.IsVisible = IsGraphicText;
            if (IsGraphicText)
            {
                // Half of the usable width, less the scrollbar, goes to the graphic side, and the
                // graphic gauge is centred in it. For example, width 820 and scrollbar 20 give
                // RightWidth 400. A 200-wide graphic then gives RemainingWidth 400/2 - 200/2 =
                // 100, so the left layout is 300 wide and the right layout has a left padding of
                // 100.
                double RightWidth = (Width - App.ScrollBarWidth) / 2;
                // remove text area
                double RemainingWidth = RightWidth / 2 - GraphicGauge.WidthRequest / 2;
                LeftGaugeLayout.WidthRequest = RightWidth - RemainingWidth;
                RightGaugeLayout.Padding = new Thickness(RemainingWidth, 0, 0, 0);
            }
        }
        catch (Exception Ex)
        {
            // The error goes to the app's system error handler with a method trace, and the method
            // ends normally for its caller.
            await App.RaiseSystemError("GaugeCustomize ShowTextGauge, GaugeId=" + GaugeId.ToString(),
                Ex, Helper.GetMethodTrace());
        }
    }

    /// <summary>
    /// Resets the right layout, then builds a linear, circle or circular preview. ShowBothGauges is
    /// passed only to the circular builder. Exceptions are reported with the gauge id and not
    /// rethrown.
    /// </summary>
    async Task ShowGraphicGauge(bool IsTestingGauge = false, bool EditThePage = false,
        bool ShowBothGauges = false)
    {
        try
        {
            if (EditThePage)
            {
                if (!await EditPage())
                    return;
            }
            RightGaugeLayout.WidthRequest = Const.LayoutAutoSize;
            RightGaugeLayout.HeightRequest = Const.LayoutAutoSize;
            // Clears the left padding that the graphic text split sets, so a plain graphic preview
            // starts at the layout edge.
            RightGaugeLayout.Padding = new Thickness(0, 0, 0, 0);
            if (IsLinearGauge)
            {
                await ShowLinearGauge(IsTestingGauge, EditThePage);
            }
            else if (IsCircleGauge)
            {
                await ShowCircleGauge(EditThePage);
            }
            else
                await ShowCircularGauge(IsTestingGauge, EditThePage, ShowBothGauges);
        }
        catch (Exception Ex)
        {
            await App.RaiseSystemError("GaugeCustomize ShowGraphicGauge, GaugeId=" + GaugeId.ToString(),
                Ex, Helper.GetMethodTrace());
        }
    }

    /// <summary>
    /// Builds a linear gauge preview in RightGaugeLayout and hides the text side. When EditThePage
    /// is true, EditPage runs here as well, even if ShowGraphicGauge already ran it.
    /// </summary>
    async Task ShowLinearGauge(bool IsTestingGauge = false, bool EditThePage = false)
    {
        if (EditThePage)
        {
            if (!await EditPage())
                return;
        }
        // create the new gauge
        LinearGauge = new();
        DashGauge = LinearGauge;
        // The new instance becomes both DashGauge and GraphicGauge, so later width calculations
        // such as the graphic text split use this gauge.
        GraphicGauge = LinearGauge;

        // copy all props to ensure all affected properties are updated
        LinearGauge.GaugeId = GaugeId;
        LinearGauge.GaugeType = GaugeType;
        LinearGauge.IsLinearGauge = IsLinearGauge;
        LinearGauge.IsGraphicGauge = IsGraphicGauge;
        LinearGauge.Name = Name;
        LinearGauge.ScaleOnTop = ScaleOnTop;
        LinearGauge.GradientBar = GradientBar;
        LinearGauge.CounterClockwise = CounterClockwise;
        LinearGauge.VerticalOrientation = VerticalOrientation;
        LinearGauge.ScaleLabelFontSize = ScaleLabelFontSize;
        LinearGauge.BarWidth = BarWidth;
        LinearGauge.RangeWidth = RangeWidth;
        LinearGauge.StartPoint = StartPoint;
        LinearGauge.EndPoint = EndPoint;
        LinearGauge.ShowStartPoint = ShowStartPoint;
        LinearGauge.ShowEndPoint = ShowEndPoint;
        LinearGauge.Interval = Interval;
        LinearGauge.SubInterval = SubInterval;
        LinearGauge.GoodRange = GoodRange;
        LinearGauge.KnobRadius = KnobRadius;
        LinearGauge.NeedleLength = NeedleLength;
        LinearGauge.NeedleThickness = NeedleThickness;
        LinearGauge.ScaleLabelFontSize = ScaleLabelFontSize;
        LinearGauge.BarWidth = BarWidth;
        LinearGauge.RangeWidth = RangeWidth;
        LinearGauge.WarningLowRange.Copy(WarningLowRange);
        LinearGauge.WarningHighRange.Copy(WarningHighRange);
        LinearGauge.DangerLowRange.Copy(DangerLowRange);
        LinearGauge.DangerHighRange.Copy(DangerHighRange);
        LinearGauge.IsTorqueGauge = IsTorqueGauge;
        LinearGauge.IsCountDown = IsCountDown;
        LinearGauge.IsCounterGauge = IsCounterGauge;
        LinearGauge.ShowVisibleAlert = ShowVisibleAlert;
        LinearGauge.ShowDrivingAlert = ShowDrivingAlert;
        LinearGauge.FrameWidth = FrameWidth;
        LinearGauge.FrameHeight = FrameHeight;
        LinearGauge.GaugePercent = GaugePercent;
        LinearGauge.GaugeWidth = GaugeWidth;
        LinearGauge.GaugeHeight = GaugeHeight;
        LinearGauge.NameFontSize = NameFontSize;
        LinearGauge.ValueFontSize = ValueFontSize;
        LinearGauge.NameFontAttribute = NameFontAttribute;
        LinearGauge.ValueFontAttribute = ValueFontAttribute;
        LinearGauge.VerticalAlignment = VerticalAlignment;
        LinearGauge.HorizontalAlignment = HorizontalAlignment;
        LinearGauge.MarginTop = MarginTop;
        LinearGauge.MarginBottom = MarginBottom;
        LinearGauge.MarginLeft = MarginLeft;
        LinearGauge.MarginRight = MarginRight;
        LinearGauge.MarginMiddle = MarginMiddle;
        LinearGauge.FrameMarginTop = FrameMarginTop;
        LinearGauge.FrameMarginBottom = FrameMarginBottom;
        LinearGauge.FrameMarginLeft = FrameMarginLeft;
        LinearGauge.FrameMarginRight = FrameMarginRight;
        LinearGauge.BorderWidth = BorderWidth;
        LinearGauge.ShowTopBorder = ShowTopBorder;
        LinearGauge.ShowBottomBorder = ShowBottomBorder;
        LinearGauge.ShowLeftBorder = ShowLeftBorder;
        LinearGauge.ShowRightBorder = ShowRightBorder;
        LinearGauge.IsMetric = IsMetric;
        LinearGauge.IsAdapterBuffer = IsAdapterBuffer;
        LinearGauge.GroupNo = GroupNo;
        LinearGauge.Decimals = Decimals;
        LinearGauge.AbsoluteX = AbsoluteX;
        LinearGauge.AbsoluteY = AbsoluteY;
        LinearGauge.ShowUM = ShowUM;
        LinearGauge.ShowName = ShowName;
        LinearGauge.ShowTorque = ShowTorque;
        LinearGauge.ShowVolume = ShowVolume;
        LinearGauge.ShowECMSpeed = ShowECMSpeed;
        LinearGauge.ShowECMFuelEconomy = ShowECMFuelEconomy;
        // The preview is always unlocked, whatever lock state the saved gauge has.
        LinearGauge.IsLocked = false;
        LinearGauge.SnapToGrid = SnapToGrid;
        LinearGauge.SizeToGrid = SizeToGrid;
        LinearGauge.IsTemplate = IsTemplate;
        LinearGauge.ShowTail = ShowTail;
        LinearGauge.MatchNeedleColor = MatchNeedleColor;
        LinearGauge.ShowLabels = ShowLabels;
        LinearGauge.ShowRanges = ShowRanges;
        LinearGauge.ShowGoodGreen = ShowGoodGreen;
        LinearGauge.ShowValueLabels = ShowValueLabels;
        await LoadGaugeColors();
        // The size handler is attached before Create, so size changes made during creation also
        // reach it. Create is called without await here.
        LinearGauge.SizeChanged += GraphicGauge_SizeChanged;
        LinearGauge.Create();

        // show gauge display
        RightGaugeLayout.IsVisible = true;
        LeftGaugeLayout.IsVisible = false;
        GaugeVerticalSeparator.IsVisible = false;
        // The layout height is the gauge height plus the top and bottom frame margins. For
        // example, 150 + 5 + 5 = 160.
        if (LinearGauge.HeightRequest > 0)
        {
            RightGaugeLayout.HeightRequest = LinearGauge.HeightRequest + FrameMarginTop
                + FrameMarginBottom;
        }
        // if gauge has labels and is Vertical, it will overrun the parent height
        // and try to overwright the tab bar on Android
        if (LinearGauge.ShowLabels && LinearGauge.VerticalOrientation)
        {
            // remove the entire budget size of the vertical label lengths
            RightGaugeLayout.HeightRequest = LinearGauge.MaxHeight;
        }
        // Top and bottom border widths are added only when a positive height was set. An
        // auto-sized layout is left unchanged.
        if (RightGaugeLayout.HeightRequest > 0 && HasBorders)
        {
            double BorderHeight = 0;
            if (ShowTopBorder) BorderHeight += BorderWidth;
            if (ShowBottomBorder) BorderHeight += BorderWidth;
            RightGaugeLayout.HeightRequest += BorderHeight;
        }
        RightGaugeLayout.Children.Clear();
        RightGaugeLayout.Children.Add(LinearGauge);
        // TestShowGauge runs last, once the gauge is in the layout, and receives the page's
        // testing flag.
        await TestShowGauge(IsTestingGauge);
    }

}
