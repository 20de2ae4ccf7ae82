/*
 * Builds the circular gauge preview and saves the page's edited settings into the dash's parameter
 * list. It also resets gauges to their defaults, removes a gauge and moves grouped gauges
 * together. ShowCircularGauge copies the page fields onto a new BfCircularGauge, and
 * ShowCircleGauge calls it twice to put a half-scale and a full gauge side by side. SaveGauge
 * sends text and button gauges to SaveTextGauge and graphic gauges to SaveGraphicGauge. Each of
 * these re-fetches GaugesParameter from App.VehicleDash, writes the page values into it and
 * mirrors ranges to the matching gauge of the other kind, and then the dash is saved. Resetting
 * goes through ResetGaugeParameters, which loads defaults but keeps identity and position.
 * CheckCorrespondingGauge can reset the other-kind gauge of the same type, and that reassigns the
 * shared GaugesParameter, so ResetGaugesParameters restores the selection from TypeParameters
 * afterwards.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using static FennoVan.BfVehicleDash;

namespace FennoVan;

public partial class GaugeCustomize : BasePage, IQueryAttributable {
#region Gauges

    /// <summary>
    /// Builds a new BfCircularGauge from the page's fields and shows a first value. With
    /// ShowBothGauges the gauge is a half-scale companion: size values are halved, ranges come from
    /// the stored GaugesParameter instead of the page's edited range fields, and SetShowBothGauges
    /// zeroes the frame and halves margins. The gauge is placed in RightGaugeLayout only when it is
    /// not a circle gauge or when both gauges are shown. In the remaining case the caller places
    /// it.
    /// </summary>
    private async Task ShowCircularGauge(bool IsTestingGauge = false, bool EditThePage = false, bool ShowBothGauges = false) {
        //local settings
        if (!ShowBothGauges) {
            // In the both-gauges pass the editing check is skipped, because ShowCircleGauge has
            // already run EditPage itself before calling here. Without this the user would be
            // asked twice.
            if (EditThePage) {
                // When EditPage returns false nothing is built, and the previously shown gauge and
                // the shared gauge fields stay as they were.
                if (!await EditPage()) return;
            }
        }

        //create circularGauge
        CircularGauge = new BfCircularGauge();
        // All three fields refer to this same new instance, so later calls made through DashGauge
        // or GraphicGauge, such as those in TestShowGauge, act on the gauge built here.
        DashGauge = CircularGauge; //setup update info
        GraphicGauge = CircularGauge;
        CircularGauge.GaugeId = GaugeId;
        CircularGauge.GaugeType = GaugeType;
        CircularGauge.IsLinearGauge = IsLinearGauge;
        CircularGauge.IsGraphicGauge = IsGraphicGauge;
        CircularGauge.Name = Name;
        if (ShowBothGauges) {
            CircularGauge.IsCircle = false; //same size to merge gauges
        } else {
            CircularGauge.IsCircle = IsCircleGauge;
        }
        CircularGauge.StartAngle = StartAngle;
        CircularGauge.EndAngle = EndAngle;
        CircularGauge.CounterClockwise = CounterClockwise;
        CircularGauge.StartPoint = StartPoint;
        CircularGauge.EndPoint = EndPoint;
        CircularGauge.ShowStartPoint = ShowStartPoint;
        CircularGauge.ShowEndPoint = ShowEndPoint;
        CircularGauge.Interval = Interval;
        CircularGauge.SubInterval = SubInterval;
        CircularGauge.GoodRange = GoodRange;
        if (ShowBothGauges) {
            // In the half-scale pass each size is multiplied by 0.5; for example, a KnobRadius of
            // 20 and a RimWidth of 8 become 10 and 4. The four ranges are copied from
            // GaugesParameter, the stored values, not from the page's range fields.
            CircularGauge.GaugePercent = ShowBothGaugesPercent;
            CircularGauge.KnobRadius = KnobRadius * 0.5;
            CircularGauge.NeedleLength = NeedleLength * 0.5;
            CircularGauge.NeedleThickness = NeedleThickness * 0.5;
            CircularGauge.ScaleLabelFontSize = ScaleLabelFontSize * 0.5;
            CircularGauge.RimWidth = RimWidth * 0.5;
            CircularGauge.RangeWidth = RangeWidth * 0.5;
            CircularGauge.WarningLowRange.Copy(GaugesParameter.WarningLowRange);
            CircularGauge.WarningHighRange.Copy(GaugesParameter.WarningHighRange);
            CircularGauge.DangerLowRange.Copy(GaugesParameter.DangerLowRange);
            CircularGauge.DangerHighRange.Copy(GaugesParameter.DangerHighRange);
        } else {
            CircularGauge.KnobRadius = KnobRadius;
            CircularGauge.NeedleLength = NeedleLength;
            CircularGauge.NeedleThickness = NeedleThickness;
            CircularGauge.ScaleLabelFontSize = ScaleLabelFontSize;
            CircularGauge.RimWidth = RimWidth;
            CircularGauge.RangeWidth = RangeWidth;
            CircularGauge.WarningLowRange.Copy(WarningLowRange);
            CircularGauge.WarningHighRange.Copy(WarningHighRange);
            CircularGauge.DangerLowRange.Copy(DangerLowRange);
            CircularGauge.DangerHighRange.Copy(DangerHighRange);
            CircularGauge.ShowECMSpeed = ShowECMSpeed;
            CircularGauge.ShowECMFuelEconomy = ShowECMFuelEconomy;
            CircularGauge.ShowTorque = ShowTorque;
            CircularGauge.IsTorqueGauge = IsTorqueGauge;
            CircularGauge.IsCountDown = IsCountDown;
            CircularGauge.IsCounterGauge = IsCounterGauge;
            CircularGauge.ShowVisibleAlert = ShowVisibleAlert;
            CircularGauge.ShowDrivingAlert = ShowDrivingAlert;
            // Frame, size, fonts, alignment, margins and borders are copied from the page only in
            // the single-gauge pass. In the half-scale pass these values are left to
            // SetShowBothGauges below.
            CircularGauge.FrameWidth = FrameWidth;
            CircularGauge.FrameHeight = FrameHeight;
            CircularGauge.GaugePercent = GaugePercent;
            CircularGauge.GaugeWidth = GaugeWidth;
            CircularGauge.GaugeHeight = GaugeHeight;

            CircularGauge.NameFontSize = NameFontSize;
            CircularGauge.ValueFontSize = ValueFontSize;
            CircularGauge.NameFontAttribute = NameFontAttribute;
            CircularGauge.ValueFontAttribute = ValueFontAttribute;
            CircularGauge.VerticalAlignment = VerticalAlignment;
            CircularGauge.HorizontalAlignment = HorizontalAlignment;
            CircularGauge.MarginTop = MarginTop;
            CircularGauge.MarginBottom = MarginBottom;
            CircularGauge.MarginLeft = MarginLeft;
            CircularGauge.MarginRight = MarginRight;
            CircularGauge.MarginMiddle = MarginMiddle;
            CircularGauge.FrameMarginTop = FrameMarginTop;
            CircularGauge.FrameMarginBottom = FrameMarginBottom;
            CircularGauge.FrameMarginLeft = FrameMarginLeft;
            CircularGauge.FrameMarginRight = FrameMarginRight;
            CircularGauge.BorderWidth = BorderWidth;
            CircularGauge.ShowTopBorder = ShowTopBorder;
            CircularGauge.ShowBottomBorder = ShowBottomBorder;
            CircularGauge.ShowLeftBorder = ShowLeftBorder;
            CircularGauge.ShowRightBorder = ShowRightBorder;
        }
        CircularGauge.IsMetric = IsMetric;
        CircularGauge.IsAdapterBuffer = IsAdapterBuffer;

        // SetShowBothGauges runs after the branch above, so its zeroing and halving act on the
        // values already on the gauge object. The group, decimals, position and display flags that
        // follow are set in both passes.
        if (ShowBothGauges) {
            SetShowBothGauges();
        }
        CircularGauge.GroupNo = GroupNo;
        CircularGauge.Decimals = Decimals;
        CircularGauge.AbsoluteX = AbsoluteX;
        CircularGauge.AbsoluteY = AbsoluteY;
        CircularGauge.ShowUM = ShowUM;
        CircularGauge.ShowName = ShowName;
        CircularGauge.ShowTorque = ShowTorque;
        CircularGauge.ShowVolume = ShowVolume;
        CircularGauge.ShowECMSpeed = ShowECMSpeed;
        CircularGauge.ShowECMFuelEconomy = ShowECMFuelEconomy;
        // The preview gauge is always unlocked, whatever the page's IsLocked holds; the page value
        // is stored only by the save methods.
        CircularGauge.IsLocked = false;
        CircularGauge.SnapToGrid = SnapToGrid;
        CircularGauge.SizeToGrid = SizeToGrid;
        CircularGauge.IsTemplate = IsTemplate;
        CircularGauge.IsCompass = IsCompass;
        CircularGauge.ShowHeading = ShowHeading;
        CircularGauge.RotateCompass = RotateCompass;
        CircularGauge.ShowTail = ShowTail;
        CircularGauge.MatchNeedleColor = MatchNeedleColor;
        CircularGauge.ShowRim = ShowRim;
        CircularGauge.ShowLabels = ShowLabels;
        CircularGauge.ShowRanges = ShowRanges;
        CircularGauge.ShowGoodGreen = ShowGoodGreen;
        CircularGauge.ShowValueLabels = ShowValueLabels;
        // Colours are loaded and GraphicGauge_SizeChanged is attached before Create is called on
        // the gauge.
        await LoadGaugeColors();
        CircularGauge.SizeChanged += GraphicGauge_SizeChanged;
        CircularGauge.Create();

        //add gauge to specified count of columns
        if (!IsCircleGauge || ShowBothGauges) {
            RightGaugeLayout.IsVisible = true;
            LeftGaugeLayout.IsVisible = ShowBothGauges;
            GaugeVerticalSeparator.IsVisible = ShowBothGauges;
            //preset auto-sizing
            double MarginTopAddition = 0;
            // Only a positive MarginTop adds height, so a negative margin counts as zero here.
            if (MarginTop > 0) MarginTopAddition = MarginTop;
            // A HeightRequest of zero or below leaves the layout height unchanged. For example, a
            // height of 200 with MarginTop 10, frame margins 5 and 5, and top and bottom borders
            // of width 2 gives 200 + 10 + 5 + 5 + 4 = 224.
            if (CircularGauge.HeightRequest > 0) {
                RightGaugeLayout.HeightRequest = CircularGauge.HeightRequest + MarginTopAddition + FrameMarginTop + FrameMarginBottom;
                //add any border height
                if (HasBorders) {
                    double BorderHeight = 0;
                    if (ShowTopBorder) BorderHeight += BorderWidth;
                    if (ShowBottomBorder) BorderHeight += BorderWidth;
                    RightGaugeLayout.HeightRequest += BorderHeight;
                }
            }
            // The layout is cleared first so that it holds only the gauge just built.
            RightGaugeLayout.Children.Clear();
            RightGaugeLayout.Children.Add(CircularGauge);
        }
        await TestShowGauge(IsTestingGauge);
    }

    /// <summary>
    /// Shows a circle gauge as two gauges. The first pass builds the half-scale gauge in
    /// RightGaugeLayout with LeftGaugeLayout made visible. The second pass builds the full-size
    /// gauge, whose IsCircle comes from IsCircleGauge, and that gauge is then moved into
    /// LeftGaugeLayout. When the user declines EditPage, neither pass runs.
    /// </summary>
    private async Task ShowCircleGauge(bool EditThePage = false) {
        if (EditThePage) {
            if (!await EditPage()) return;
        }
        //create both gauges
        await ShowCircularGauge(false, EditThePage, true);
        //get first gauge which is resized
        RightGaugeLayout.IsVisible = true;
        // These auto-size values replace the height that the first pass computed for
        // RightGaugeLayout.
        RightGaugeLayout.WidthRequest = Const.LayoutAutoSize;
        RightGaugeLayout.HeightRequest = Const.LayoutAutoSize;

        //create rest of the gauge
        CircularGauge.SizeChanged += GraphicGauge_SizeChanged;
        await ShowCircularGauge(false, false, false);

        //change parent from both to single gauge
        LeftGaugeLayout.Children.Clear();
        // When IsCircleGauge is set, the second pass leaves the layouts untouched. The full gauge
        // held in CircularGauge is placed here instead.
        LeftGaugeLayout.Children.Add(CircularGauge);
        LeftGaugeLayout.IsVisible = true;
        LeftGaugeLayout.WidthRequest = Const.LayoutAutoSize;
        LeftGaugeLayout.HeightRequest = Const.LayoutAutoSize;
    }

    /// <summary>
    /// Optionally runs the gauge's test routine first, then reads the current value for DashGauge
    /// from App.VehicleDash and formats it to Decimals places. A compass gets the value through
    /// UpdateCompass as a truncated integer, so a heading of 271.8 is passed as 271. Every other
    /// type gets both the number and the formatted text through Update.
    /// </summary>
    private async Task TestShowGauge(bool IsTestingGauge = false) {
        if (IsTestingGauge) await DashGauge.TestAsync();
        //finish up
        //update value - bypass fonts
        double Value = App.VehicleDash.GetGaugeData(DashGauge);
        string Output = Helper.FormatNumber(Value, Decimals, true);
        if (DashGauge.GaugeType == GaugeTypes.Compass) {
            CircularGauge.UpdateCompass((int)Value, false);
        } else {
            DashGauge.Update(Value, Output, true);
        }
        // After the update, the shape flag is set back to the page's IsCircleGauge. This also
        // covers the half-scale gauge, which was built with IsCircle false.
        DashGauge.IsCircle = IsCircleGauge; //when editing page
    }

    /// <summary>
    /// Adapts the companion gauge to half size. The frame size is zeroed and all four borders are
    /// hidden. Width, height, margins and frame margins are halved in place; for example, a
    /// GaugeWidth of 300 becomes 150. Both font sizes are fixed at 12, whatever the page set.
    /// </summary>
    private void SetShowBothGauges() {
        //main
        CircularGauge.FrameWidth = 0;
        CircularGauge.FrameHeight = 0;
        CircularGauge.ShowTopBorder = false;
        CircularGauge.ShowLeftBorder = false;
        CircularGauge.ShowRightBorder = false;
        CircularGauge.ShowBottomBorder = false;
        //adjusted
        CircularGauge.GaugePercent = ShowBothGaugesPercent;
        CircularGauge.GaugeWidth *= 0.5;
        CircularGauge.GaugeHeight *= 0.5;
        CircularGauge.NameFontSize = 12;
        CircularGauge.ValueFontSize = CircularGauge.NameFontSize;
        CircularGauge.MarginTop *= 0.5;
        CircularGauge.MarginBottom *= 0.5;
        CircularGauge.MarginLeft *= 0.5;
        CircularGauge.MarginRight *= 0.5;
        CircularGauge.MarginMiddle *= 0.5;
        CircularGauge.FrameMarginTop *= 0.5;
        CircularGauge.FrameMarginBottom *= 0.5;
        CircularGauge.FrameMarginLeft *= 0.5;
        CircularGauge.FrameMarginRight *= 0.5;
    }

    /// <summary>
    /// Writes the page's values into the stored parameter and saves the dash. When
    /// IsTextButtonGauge and IsGraphicGauge are both set, the text path is taken. When neither is
    /// set, only the dash save runs. The result is false when the dash save reports failure or when
    /// anything throws. An exception is reported with the GaugeId and is not rethrown.
    /// </summary>
    private async Task<bool> SaveGauge(bool IsSaveButton = false) {
        try {
            if (IsTextButtonGauge) { //non-rescalable
                SaveTextGauge();
            } else if (IsGraphicGauge) { //rescalable
                SaveGraphicGauge();
            }
            //save
            if (!await App.VehicleDash.Save(!IsSaveButton, true)) return false;
            // Only an explicit press of the save button makes a backup and shows the saved
            // message. Saves made from a reset skip both, because ResetGauge makes its own backup.
            if (IsSaveButton) {
                App.VehicleDash.Backup();
                await Alert.ShowQuickInfoMessage(Language.Base.Gauges_Customize_Saved);
            }
            return true;
        } catch (Exception ex) {
            await App.RaiseSystemError("GaugeCustomize SaveGauge, GaugeId=" + GaugeId, ex, Helper.GetMethodTrace());
            return false;
        }
    }

    /// <summary>
    /// Copies the page's settings onto the text or button gauge's parameter. GaugesParameter is
    /// first re-fetched by its GaugeId, so the writes land on the object that App.VehicleDash
    /// returns for that id. GraphicGaugeId is looked up by GaugeType so that the range settings can
    /// be mirrored to the graphic gauge of the same type further down.
    /// </summary>
    private void SaveTextGauge() {
        //update parameters
        GaugesParameter = App.VehicleDash.GetParameter(GaugesParameter.GaugeId);
        GraphicGaugeId = App.VehicleDash.GetGraphicGaugeId(GaugeType);

        GaugesParameter.IsTextGauge = IsTextGauge;
        GaugesParameter.IsButtonGauge = IsButtonGauge;
        GaugesParameter.IsMapGauge = IsMapOnlyGauge;
        GaugesParameter.IsTimeGauge = IsTimeGauge;
        GaugesParameter.ZOrder = ZOrder;

        // The trip-meter fields are written only while IsTripMeter is set, so with it off the
        // stored trip-meter values, including the IsTripMeter flag, keep what they had.
        if (IsTripMeter) {
            GaugesParameter.IsTripMeter = IsTripMeter;
            GaugesParameter.IsFullTripMeter = IsFullTripMeter;
            GaugesParameter.TripMeterSetDistance = TripMeterSetDistance;
            GaugesParameter.TripMeterSetFuelUsed = TripMeterSetFuelUsed;
        }

        GaugesParameter.Name = Name;
        GaugesParameter.Notes = Notes;
        GaugesParameter.NameFontSize = NameFontSize;
        GaugesParameter.ValueFontSize = ValueFontSize;
        GaugesParameter.NameFontAttribute = NameFontAttribute;
        GaugesParameter.ValueFontAttribute = ValueFontAttribute;
        GaugesParameter.ShowUM = ShowUM;
        GaugesParameter.ShowName = ShowName;
        GaugesParameter.ShowVolume = ShowVolume;
        GaugesParameter.ShowTorque = ShowTorque;
        GaugesParameter.HideCruise = HideCruise;
        GaugesParameter.ShowSeconds = ShowSeconds;
        GaugesParameter.ShowECMSpeed = ShowECMSpeed;
        GaugesParameter.ShowECMFuelEconomy = ShowECMFuelEconomy;
        GaugesParameter.ShowHeading = ShowHeading;
        GaugesParameter.ShowDirection = ShowDirection;

        GaugesParameter.BorderWidth = BorderWidth;
        GaugesParameter.ShowBorderTop = ShowTopBorder;
        GaugesParameter.ShowBorderBottom = ShowBottomBorder;
        GaugesParameter.ShowBorderLeft = ShowLeftBorder;
        GaugesParameter.ShowBorderRight = ShowRightBorder;
        GaugesParameter.MarginTop = MarginTop;
        GaugesParameter.MarginBottom = MarginBottom;
        GaugesParameter.MarginLeft = MarginLeft;
        GaugesParameter.MarginRight = MarginRight;
        GaugesParameter.MarginMiddle = MarginMiddle;
        GaugesParameter.FrameMarginTop = FrameMarginTop;
        GaugesParameter.FrameMarginBottom = FrameMarginBottom;
        GaugesParameter.FrameMarginLeft = FrameMarginLeft;
        GaugesParameter.FrameMarginRight = FrameMarginRight;
        GaugesParameter.VerticalAlignment = VerticalAlignment;
        GaugesParameter.HorizontalAlignment = HorizontalAlignment;

        GaugesParameter.AbsoluteX = AbsoluteX;
        GaugesParameter.AbsoluteY = AbsoluteY;
        GaugesParameter.GaugePercent = GaugePercent;
        GaugesParameter.FrameWidth = Helper.AutoSizeToZero(FrameWidth);
        GaugesParameter.FrameHeight = Helper.AutoSizeToZero(FrameHeight);
        GaugesParameter.SnapToGrid = SnapToGrid;
        GaugesParameter.SizeToGrid = SizeToGrid;
        GaugesParameter.TireNo = TireNo;
        GaugesParameter.GroupNo = GroupNo;
        GaugesParameter.Decimals = Decimals;
        GaugesParameter.MarkerPercent = MarkerPercent;
        GaugesParameter.IsLocked = IsLocked;
        GaugesParameter.IsMetric = IsMetric;
        GaugesParameter.IsCountDown = IsCountDown;
        // When the saved gauge is a text or button gauge, every entry in the dash that is a
        // template loses the flag, whatever its own kind. This entry is included, so the flag is
        // then set here on this gauge alone.
        if (IsTemplate) {
            foreach (GaugesParameter gaugesParameter in App.VehicleDash.GaugesParameters) {
                if (GaugesParameter.IsTextGauge && gaugesParameter.IsTemplate) gaugesParameter.IsTemplate = false;
                if (GaugesParameter.IsButtonGauge && gaugesParameter.IsTemplate) gaugesParameter.IsTemplate = false;
            }
        }
        GaugesParameter.IsTemplate = IsTemplate;
        if (IsGraphicTextGauge || IsAlertIconGauge || IsAlertGauge) { //update text from graphic back to text in case of LoadDefaultGaugesParameter
            //copy graphic gauge settings to text gauge
            if (IsGraphicGaugeInDash) { //corresponding graphic gauge found, update as well - otherwise LoadDefault will be applied
                GaugesParameter gaugesParameter = App.VehicleDash.GetParameter(GraphicGaugeId);
                // For a torque gauge, the graphic entry is updated only when its ShowTorque equals
                // the page's ShowTorque. Gauges that are not torque gauges always copy their
                // metric, count-down, points and ranges across.
                if (!IsTorqueGauge || ShowTorque == gaugesParameter.ShowTorque) {
                    gaugesParameter.IsMetric = IsMetric;
                    gaugesParameter.IsCountDown = IsCountDown;
                    gaugesParameter.StartPoint = StartPoint;
                    gaugesParameter.EndPoint = EndPoint;
                    gaugesParameter.ShowStartPoint = ShowStartPoint;
                    gaugesParameter.ShowEndPoint = ShowEndPoint;
                    gaugesParameter.GoodRange = GoodRange;
                    gaugesParameter.WarningLowRange.Copy(WarningLowRange);
                    gaugesParameter.WarningHighRange.Copy(WarningHighRange);
                    gaugesParameter.DangerLowRange.Copy(DangerLowRange);
                    gaugesParameter.DangerHighRange.Copy(DangerHighRange);
                }
            }
            // The points and ranges are written to this gauge's own entry whether or not a graphic
            // counterpart exists.
            GaugesParameter.StartPoint = StartPoint;
            GaugesParameter.EndPoint = EndPoint;
            GaugesParameter.ShowStartPoint = ShowStartPoint;
            GaugesParameter.ShowEndPoint = ShowEndPoint;
            GaugesParameter.GoodRange = GoodRange;
            GaugesParameter.WarningLowRange.Copy(WarningLowRange);
            GaugesParameter.WarningHighRange.Copy(WarningHighRange);
            GaugesParameter.DangerLowRange.Copy(DangerLowRange);
            GaugesParameter.DangerHighRange.Copy(DangerHighRange);
            GaugesParameter.WarningLowRange.Show = WarningLowRange.Show;
            GaugesParameter.WarningHighRange.Show = WarningHighRange.Show;
            GaugesParameter.DangerLowRange.Show = DangerLowRange.Show;
            GaugesParameter.DangerHighRange.Show = DangerHighRange.Show;
            GaugesParameter.WarningLowRange.Shown = WarningLowRange.Shown;
            GaugesParameter.WarningHighRange.Shown = WarningHighRange.Shown;
            GaugesParameter.DangerLowRange.Shown = DangerLowRange.Shown;
            GaugesParameter.DangerHighRange.Shown = DangerHighRange.Shown;

            GaugesParameter.AlertBackground = AlertBackground;
            GaugesParameter.ShowVisibleAlert = ShowVisibleAlert;
            GaugesParameter.ShowDrivingAlert = ShowDrivingAlert;
        }
        GaugesParameter.DayImage = DayImage;
        GaugesParameter.DayGoodImage = DayGoodImage;
        GaugesParameter.DayWarningImage = DayWarningImage;
        GaugesParameter.DayDangerImage = DayDangerImage;
        GaugesParameter.NightImage = NightImage;
        GaugesParameter.NightGoodImage = NightGoodImage;
        GaugesParameter.NightWarningImage = NightWarningImage;
        GaugesParameter.NightDangerImage = NightDangerImage;
        GaugesParameter.IsBehind = IsBehind;
        GaugesParameter.IsResizeAR = IsResizeAR;
        GaugesParameter.ImageOpacity = ImageOpacity;
        // Backdrop changes are handled only when the flag differs from the stored one. Turning the
        // backdrop on demotes the first other gauge found with the backdrop flag: it is unlocked,
        // loses the flag, has its frame size zeroed and gets a new ZOrder from GetNextZOrder. The
        // page lists are then refreshed. The loop stops after that one gauge. Turning the backdrop
        // off changes only this gauge and the picker name.
        if (GaugesParameter.IsBackDrop != IsBackDrop) { //backdrop changed by user
            GaugesParameter.IsBackDrop = IsBackDrop;
            RenameGaugePicker();
            if (IsBackDrop) //disable other backdrops
                foreach (GaugesParameter gaugesParameter in App.VehicleDash.GaugesParameters)
                    if (gaugesParameter.IsBackDrop && GaugeId != gaugesParameter.GaugeId) {
                        gaugesParameter.IsLocked = false; //remove custom setting which prevents backdrop relocation to bottom
                        gaugesParameter.IsBackDrop = false;
                        gaugesParameter.FrameWidth = 0;
                        gaugesParameter.FrameHeight = 0;
                        gaugesParameter.ZOrder = App.VehicleDash.GetNextZOrder(true, false, false);
                        GetTypeParameters();
                        SetTextGaugePicker();
                        break;
                    }
        }
    }

    /// <summary>
    /// Copies the page's settings onto the graphic gauge's parameter, re-fetched by GaugeId as in
    /// SaveTextGauge. Scale, needle, range and layout values are stored. The ranges are also
    /// mirrored to the text gauge of the same GaugeType, which GetTextParameter returns; when it
    /// returns null, only this entry is written.
    /// </summary>
    private void SaveGraphicGauge() {
        //update parameters
        GaugesParameter = App.VehicleDash.GetParameter(GaugesParameter.GaugeId);
        GaugesParameter.IsCircleGauge = IsCircleGauge;
        GaugesParameter.IsLinearGauge = IsLinearGauge;
        GaugesParameter.Name = Name;
        GaugesParameter.Notes = Notes;
        GaugesParameter.StartAngle = StartAngle;
        GaugesParameter.EndAngle = EndAngle;
        GaugesParameter.KnobRadius = KnobRadius;
        GaugesParameter.NeedleLength = NeedleLength;
        GaugesParameter.NeedleThickness = NeedleThickness;
        GaugesParameter.ScaleLabelFontSize = ScaleLabelFontSize;
        GaugesParameter.BarWidth = BarWidth;
        GaugesParameter.RimWidth = RimWidth;
        GaugesParameter.RangeWidth = RangeWidth;
        GaugesParameter.ScaleOnTop = ScaleOnTop;
        GaugesParameter.GradientBar = GradientBar;
        GaugesParameter.CounterClockwise = CounterClockwise;
        GaugesParameter.VerticalOrientation = VerticalOrientation;
        GaugesParameter.Interval = Interval;
        GaugesParameter.SubInterval = SubInterval;
        GaugesParameter.StartPoint = StartPoint;
        GaugesParameter.EndPoint = EndPoint;
        GaugesParameter.ShowStartPoint = ShowStartPoint;
        GaugesParameter.ShowEndPoint = ShowEndPoint;
        GaugesParameter.GoodRange = GoodRange;
        //refresh accompanying gauges
        GaugesParameter gaugesParameter = App.VehicleDash.GetTextParameter(GaugesParameter.GaugeType);
        if (gaugesParameter != null) {
            // The torque rule is the same as in SaveTextGauge: a torque gauge updates its text
            // counterpart only when both entries have the same ShowTorque.
            if (!IsTorqueGauge || ShowTorque == gaugesParameter.ShowTorque) {
                gaugesParameter.IsMetric = IsMetric;
                gaugesParameter.IsCountDown = IsCountDown;
                gaugesParameter.StartPoint = StartPoint;
                gaugesParameter.EndPoint = EndPoint;
                gaugesParameter.ShowStartPoint = ShowStartPoint;
                gaugesParameter.ShowEndPoint = ShowEndPoint;
                gaugesParameter.GoodRange = GoodRange;
                gaugesParameter.WarningLowRange.Copy(WarningLowRange);
                gaugesParameter.WarningHighRange.Copy(WarningHighRange);
                gaugesParameter.DangerLowRange.Copy(DangerLowRange);
                gaugesParameter.DangerHighRange.Copy(DangerHighRange);
            }
        }
        GaugesParameter.WarningLowRange.Copy(WarningLowRange);
        GaugesParameter.WarningHighRange.Copy(WarningHighRange);
        GaugesParameter.DangerLowRange.Copy(DangerLowRange);
        GaugesParameter.DangerHighRange.Copy(DangerHighRange);
        GaugesParameter.ShowVisibleAlert = ShowVisibleAlert;
        GaugesParameter.ShowDrivingAlert = ShowDrivingAlert;
        GaugesParameter.NameFontSize = NameFontSize;
        GaugesParameter.ValueFontSize = ValueFontSize;
        GaugesParameter.NameFontAttribute = NameFontAttribute;
        GaugesParameter.ValueFontAttribute = ValueFontAttribute;

        GaugesParameter.VerticalAlignment = VerticalAlignment;
        GaugesParameter.HorizontalAlignment = HorizontalAlignment;

        GaugesParameter.FrameWidth = Helper.AutoSizeToZero(FrameWidth);
        GaugesParameter.FrameHeight = Helper.AutoSizeToZero(FrameHeight);
        GaugesParameter.GaugePercent = GaugePercent;
        GaugesParameter.GroupNo = GroupNo;
        GaugesParameter.Decimals = Decimals;
        GaugesParameter.AbsoluteX = AbsoluteX;
        GaugesParameter.AbsoluteY = AbsoluteY;
        GaugesParameter.IsLocked = IsLocked;
        GaugesParameter.IsMetric = IsMetric;
        GaugesParameter.IsCountDown = IsCountDown;
        GaugesParameter.SnapToGrid = SnapToGrid;
        GaugesParameter.SizeToGrid = SizeToGrid;
        GaugesParameter.ShowUM = ShowUM;
        GaugesParameter.ShowName = ShowName;
        GaugesParameter.ShowVolume = ShowVolume;
        GaugesParameter.ShowTorque = ShowTorque;
        GaugesParameter.ShowECMSpeed = ShowECMSpeed;
        GaugesParameter.ShowECMFuelEconomy = ShowECMFuelEconomy;
        GaugesParameter.ShowHeading = ShowHeading;
        GaugesParameter.RotateCompass = RotateCompass;
        // The check reads IsGraphicGauge from the re-fetched entry. When it is set, every template
        // flag in the dash is cleared, this entry's included, before IsTemplate is applied to this
        // gauge.
        if (IsTemplate) {
            foreach (GaugesParameter otherParameter in App.VehicleDash.GaugesParameters) {
                if (GaugesParameter.IsGraphicGauge && otherParameter.IsTemplate) otherParameter.IsTemplate = false;
            }
        }
        GaugesParameter.IsTemplate = IsTemplate;
        GaugesParameter.BorderWidth = BorderWidth;
        GaugesParameter.ShowBorderTop = ShowTopBorder;
        GaugesParameter.ShowBorderBottom = ShowBottomBorder;
        GaugesParameter.ShowBorderLeft = ShowLeftBorder;
        GaugesParameter.ShowBorderRight = ShowRightBorder;
        GaugesParameter.MarginTop = MarginTop;
        GaugesParameter.MarginBottom = MarginBottom;
        GaugesParameter.MarginLeft = MarginLeft;
        GaugesParameter.MarginRight = MarginRight;
        GaugesParameter.MarginMiddle = MarginMiddle;
        GaugesParameter.FrameMarginTop = FrameMarginTop;
        GaugesParameter.FrameMarginBottom = FrameMarginBottom;
        GaugesParameter.FrameMarginLeft = FrameMarginLeft;
        GaugesParameter.FrameMarginRight = FrameMarginRight;
        GaugesParameter.PortraitFiller = PortraitFiller;
        GaugesParameter.LandscapeFiller = LandscapeFiller;
        GaugesParameter.ShowTail = ShowTail;
        GaugesParameter.MatchNeedleColor = MatchNeedleColor;
        GaugesParameter.ShowRim = ShowRim;
        GaugesParameter.ShowLabels = ShowLabels;
        GaugesParameter.ShowRanges = ShowRanges;
        GaugesParameter.ShowGoodGreen = ShowGoodGreen;
        GaugesParameter.ShowValueLabels = ShowValueLabels;
    }

    /// <summary>
    /// Asks for confirmation before resetting. The first CheckCorrespondingGauge call uses the
    /// default false flag, so it only finds out whether a matching gauge of the other kind exists,
    /// and it adds a warning about that gauge to the message. Declining returns false with nothing
    /// changed. A confirmed reset refreshes the picker, scrolls down, makes a backup and returns
    /// true.
    /// </summary>
    private async Task<bool> ResetGauge() {
        //check if corresponding graphic/text gauge is available when custom gauge and reset type is applied
        string Message = Language.Base.Gauges_Customize_ResetWarning;
        bool HadCorrespondingGauge = await CheckCorrespondingGauge();
        if (HadCorrespondingGauge) Message += Language.Base.Gauges_Customize_ResetWarningCorresponding;
        if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Gauges_Customize_Title, Message)) return false;
        //update gauge parameters
        await ResetGaugesParameters();
        //update picker
        SetGaugePicker();
        //scroll down close to save button
        await ScrollToBottom();
        //create backup
        App.VehicleDash.Backup();
        await Alert.ShowQuickInfoMessage(Language.Base.Gauges_Customize_GaugeReset);
        return true;
    }

    /// <summary>
    /// Resets the gauge chosen in the picker. The check passes the reset flag, so a matching gauge
    /// of the other kind is reset as well; the page then switches back to the entry at
    /// TypeParametersIndex, takes its kind flags, loads it again and shows its layouts.
    /// </summary>
    private async Task ResetGaugesParameters() {
        //reset parameters for selected type in picker
        await ResetGaugeParameters(TypeParametersIndex);
        // This runs after the selected gauge has been reset, so the check compares against the new
        // parameter, which kept the kind flags and id of the gauge it replaced.
        bool HadCorrespondingGauge = await CheckCorrespondingGauge(true);
        if (HadCorrespondingGauge) { //swap back from the corresponding text/graphic gauge to the selected gauge (not applicable for custom gauge)
            //update selected textGaugePicker
            GaugesParameter = TypeParameters[TypeParametersIndex];
            IsTextGauge = GaugesParameter.IsTextGauge;
            IsButtonGauge = GaugesParameter.IsButtonGauge;
            IsGraphicGauge = GaugesParameter.IsGraphicGauge;
            IsLinearGauge = GaugesParameter.IsLinearGauge;
            if (IsTextButtonGauge) {
                await LoadTextGauge(GaugesParameter);
            } else {
                await LoadGraphicGauge(GaugesParameter, true, false);
            }
            await SetGaugeSelected();
        }
    }

    /// <summary>
    /// Replaces the current parameter with the defaults for its GaugeType and keeps what places and
    /// identifies it. The ZOrder, GaugeId, position and the text, button and graphic flags of the
    /// old entry are kept, and IsLinearGauge is taken from the page. For example, a gauge at
    /// AbsoluteX 120 and AbsoluteY 40 with ZOrder 3 gets default scales and ranges but stays at
    /// that spot and depth. The result is written to TypeParameters, loaded into the page and saved
    /// without a backup.
    /// </summary>
    private async Task ResetGaugeParameters(int Index) {
        double PrevZOrder = GaugesParameter.ZOrder;
        long PrevGaugeId = GaugesParameter.GaugeId;
        double PrevAbsoluteX = GaugesParameter.AbsoluteX;
        double PrevAbsoluteY = GaugesParameter.AbsoluteY;
        bool PrevIsTextGauge = GaugesParameter.IsTextGauge;
        bool PrevIsButtonGauge = GaugesParameter.IsButtonGauge;
        bool PrevIsGraphicGauge = GaugesParameter.IsGraphicGauge;
        //apply the gauge's metric/imperial setting while loading defaults
        bool PrevGaugeMetric = App.Settings.Data.Metric;
        // The global Metric setting is switched to the gauge's own setting while the defaults
        // load, then put back, so the defaults use this gauge's units without changing the app's
        // setting.
        App.Settings.Data.Metric = IsMetric;
        // Colours are reset while GaugesParameter still refers to the old entry, before it is
        // replaced by the defaults.
        ResetColors();
        GaugesParameter = App.VehicleDash.LoadDefaultGaugesParameter(GaugesParameter.GaugeType, IsCircularGauge, false);
        App.Settings.Data.Metric = PrevGaugeMetric;
        //use current gauge parameters which keeps above mentioned parameters just as it was
        GaugesParameter.ZOrder = PrevZOrder;
        GaugesParameter.GaugeId = PrevGaugeId;
        GaugesParameter.AbsoluteX = PrevAbsoluteX;
        GaugesParameter.AbsoluteY = PrevAbsoluteY;
        GaugesParameter.IsTextGauge = PrevIsTextGauge;
        GaugesParameter.IsButtonGauge = PrevIsButtonGauge;
        GaugesParameter.IsGraphicGauge = PrevIsGraphicGauge;
        GaugesParameter.IsLinearGauge = IsLinearGauge;
        // Storing the new object at Index keeps the picker's list in step with GaugesParameter.
        // ResetGaugesParameters later reads the selected entry back from this list.
        TypeParameters[Index] = GaugesParameter;
        //load gauge
        if (IsTextButtonGauge) {
            await LoadTextGauge(GaugesParameter);
        } else {
            await LoadGraphicGauge(GaugesParameter, true, false);
        }
        //save gauge
        await SaveGauge();
    }

    /// <summary>
    /// A gauge counts as corresponding when it has the same GaugeType but a different kind. Entries
    /// of the same kind, including the current gauge, are skipped. With ResetGauge set, each match
    /// is reset in place, and GaugesParameter ends up pointing to the last gauge reset; matches are
    /// still judged against the gauge that was current when the check began.
    /// </summary>
    private async Task<bool> CheckCorrespondingGauge(bool ResetGauge = false) {
        //find corresponding text/graphic gauge to update
        bool FoundCorrespondingGauge = false;
        GaugesParameter CurrentGauge = GaugesParameter;
        for (int Index = 0; Index < TypeParameters.Count; Index++) {
            GaugesParameter gaugesParameter = TypeParameters[Index];
            if (gaugesParameter.GaugeType == CurrentGauge.GaugeType) {
                if (gaugesParameter.IsTextGauge && CurrentGauge.IsTextGauge) continue; //was text gauge
                if (gaugesParameter.IsGraphicGauge && CurrentGauge.IsGraphicGauge) continue; //was graphic gauge
                //reset applicable for graphic gauge or custom gauge
                FoundCorrespondingGauge = true;
                //reset corresponding gauge
                if (ResetGauge) await ResetCorrespondingGauge(gaugesParameter, Index);
            }
        }
        return FoundCorrespondingGauge;
    }

    /// <summary>
    /// GaugesParameter is set and the gauge loaded first because ResetGaugeParameters reads and
    /// replaces the current parameter and takes the kind, shape and metric setting from the page.
    /// </summary>
    private async Task ResetCorrespondingGauge(GaugesParameter GaugeParameter, int Index) {
        GaugesParameter = GaugeParameter;
        // Button gauges load through the text path, as they do in SaveGauge.
        if (GaugeParameter.IsTextGauge || GaugeParameter.IsButtonGauge) {
            await LoadTextGauge(GaugeParameter);
        } else {
            await LoadGraphicGauge(GaugeParameter, true, false);
        }
        //reset parameters
        await ResetGaugeParameters(Index);
    }

    /// <summary>
    /// Resets the colours stored for the current parameter by calling ResetGaugeColors with both
    /// values of its flag.
    /// </summary>
    private void ResetColors() {
        App.VehicleDash.ResetGaugeColors(true, GaugesParameter);
        App.VehicleDash.ResetGaugeColors(false, GaugesParameter);
    }

    /// <summary>
    /// Asks for confirmation, then takes the gauge out of the dash by GaugeId. When no gauges
    /// remain, the dash is saved and the app goes to the dash customize page, and the steps below
    /// that close and restart this page do not run. Otherwise the dash is saved, the page is closed
    /// and the removal is announced. The page then starts again with no prior selection.
    /// </summary>
    private async Task RemoveGauge() {
        //confirm
        if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Gauges_Customize_Title, Language.Base.Gauges_Customize_RemoveWarning)) return;
        //remove from dash
        App.VehicleDash.RemoveParameter(GaugeId);
        if (App.VehicleDash.GaugesCount == 0) { //go to dash built up page
            await App.VehicleDash.Save(true, false); //save global settings in dash to ask older dash to reload
            await App.Navigate(App.Pages.DashCustomize); //no dash; start new
            return;
        }
        //update dash
        await App.VehicleDash.Save(true, false); //save global-settings in dash to ask older dash to reload; no global settings in gauge
        ClosePage(false);
        //show page is closing
        await Alert.ShowQuickInfoMessage(Language.Base.Gauges_Customize_GaugeRemoved);
        //reset
        SelectedGaugeId = -1;
        // The selected id and all three picker indexes are set to -1 and PreviousAppPage is
        // cleared before OnStartup, so no earlier selection carries over into the restarted page.
        SelectedTextGaugeIndex = -1;
        SelectedButtonGaugeIndex = -1;
        SelectedGraphicGaugeIndex = -1;
        App.PreviousAppPage = App.Pages.None;
        await OnStartup(true);
    }

    /// <summary>
    /// Shifts every gauge in the dash that shares the current gauge's group by the same offset, so
    /// the group keeps its shape. For example, with MoveX 15 and MoveY -5, a member at (100, 50)
    /// ends at (115, 45). A zero offset, or a GroupNo of 0, returns without moving anything.
    /// </summary>
    private void MoveGroup(double MoveX, double MoveY) {
        //when absolute x,y changed - update absolute x,y of other gauges in the same group connection
        if (MoveX == 0 && MoveY == 0) return;
        // The group number comes from GaugesParameter and not from the page's GroupNo field, which
        // this local hides.
        int GroupNo = GaugesParameter.GroupNo;
        if (GroupNo == 0) return; //none applicable
        foreach (GaugesParameter gaugesParameter in App.VehicleDash.GaugesParameters) {
            if (gaugesParameter.GroupNo == GroupNo) { //corresponding group no
                gaugesParameter.AbsoluteX += MoveX;
                gaugesParameter.AbsoluteY += MoveY;
            }
        }
    }
  #endregion
  }
