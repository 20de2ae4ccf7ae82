/*
 * Validates and commits the entries of the gauge customization page, one field at a time. EditPage
 * runs the field editors in a fixed order and stops at the first one that returns false, so the
 * caller can keep the user on the page. Which editors run depends on the gauge kind and on whether
 * the dash uses an absolute layout. Most editors follow the same steps: skip while the page is
 * loading, fill in a default when the entry is blank, parse it through FennoVan.Controls, and
 * alert and refocus when the value is out of range. An unchanged value returns early; otherwise
 * the value is stored in a page property and the normalized number is written back to the control.
 * The editors share page state such as StartPoint, EndPoint and the range values, so the endpoints
 * are edited before the ranges that are checked against them.
 */
using System.Globalization;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Gauges;
using static FennoVan.BfCircularGauge;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace FennoVan;

public partial class GaugeCustomize : BasePage, IQueryAttributable
{
    /// <summary>
    /// Returns true without checking anything while the page is resuming, while edits are ignored,
    /// or when neither a text nor a graphic gauge is selected. Otherwise it returns false at the
    /// first rejected field, leaving that field focused and any later fields unvalidated.
    /// </summary>
    async Task<bool> EditPage()
    {
        if (IsPageResuming) return true;
        if (IgnoreEdits) return true;
        if (!IsTextGaugeSelected && !IsGraphicGaugeSelected) return true;

        // GaugeName_Edit has no failure path, so it always runs and can never halt the chain.
        GaugeName_Edit();
        if (!await NameFontSize_Edit()) return false;
        if (!await ValueFontSize_Edit()) return false;
        // Dial settings such as angles, widths, intervals, knob, needle and scale labels apply
        // only to graphic gauges.
        if (IsGraphicGauge)
        {
            if (!await GaugeStartAngle_Edit()) return false;
            if (!await GaugeEndAngle_Edit()) return false;
            if (!await BarWidth_Edit()) return false;
            if (!await RimWidth_Edit()) return false;
            if (!await RangeWidth_Edit()) return false;
            // Interval is committed before SubInterval because the sub-interval check compares
            // against the stored Interval.
            if (!await GaugeInterval_Edit()) return false;
            if (!await GaugeSubInterval_Edit()) return false;
            if (!await KnobRadius_Edit()) return false;
            if (!await NeedleLength_Edit()) return false;
            if (!await NeedleThickness_Edit()) return false;
            if (!await ScaleLabelFontSize_Edit()) return false;
        }
        // Scale limits and colored ranges apply both to graphic gauges and to graphic text gauges.
        if (IsGraphicGauge || IsGraphicTextGauge)
        {
            // Counter gauges keep their limits in the same StartPoint and EndPoint fields as point
            // gauges, but read them from separate entry controls.
            if (IsCounterGauge)
            {
                // The start editor's result is not checked here, so only the end editor can stop
                // the chain in this branch.
                await GaugeStartCounter_Edit();
                if (!await GaugeEndCounter_Edit()) return false;
            }
            else
            {
                // As with counters, only the end point result can stop the chain here.
                await GaugeStartPoint_Edit();
                if (!await GaugeEndPoint_Edit()) return false;
            }
            // The ranges are validated after both endpoints, so EditRange compares them against
            // the StartPoint and EndPoint just committed.
            if (!await GoodRange_Edit()) return false;
            if (!await WarningLow_Edit()) return false;
            if (!await WarningHigh_Edit()) return false;
            if (!await DangerLow_Edit()) return false;
            if (!await DangerHigh_Edit()) return false;
        }
        if (!await GaugeSize_Edit()) return false;
        // Absolute layouts take an explicit group, position and frame size, while other layouts
        // take portrait and landscape filler values instead.
        if (App.VehicleDash.Data.IsAbsoluteLayout)
        {
            if (!await GroupNo_Edit()) return false;
            if (!await GaugeAbsoluteX_Edit()) return false;
            if (!await GaugeAbsoluteY_Edit()) return false;
            if (!await FrameWidth_Edit()) return false;
            if (!await FrameHeight_Edit()) return false;
        }
        else
        {
            if (!await GaugePortraitFiller_Edit()) return false;
            if (!await GaugeLandscapeFiller_Edit()) return false;
        }
        // Text and frame spacing are edited for every gauge kind.
        if (!await LeftSpacing_Edit()) return false;
        if (!await RightSpacing_Edit()) return false;
        if (!await TopSpacing_Edit()) return false;
        if (!await MiddleSpacing_Edit()) return false;
        if (!await BottomSpacing_Edit()) return false;
        if (!await LeftFrameSpacing_Edit()) return false;
        if (!await RightFrameSpacing_Edit()) return false;
        if (!await TopFrameSpacing_Edit()) return false;
        if (!await BottomFrameSpacing_Edit()) return false;
        // Image opacity is only editable on text button gauges.
        if (IsTextButtonGauge)
        {
            if (!await ImageOpacity_Edit()) return false;
        }

        return true;
    }

    /// <summary>
    /// Commits the trimmed name entry and refreshes whatever depends on the name. It has no return
    /// value because no name is rejected.
    /// </summary>
    void GaugeName_Edit()
    {
        if (IsPageLoading) return;

        // Trimming makes a name of only spaces count as empty.
        string EntryText = GaugeNameLink.EntryText.Trim();

        // Clearing the name of a text-only gauge without an image switches it to border display. A
        // gauge with no frame yet (both sizes zero) gets a square BoxFrameSize frame, and the
        // separate gauge size control is hidden.
        if (IsTextOnlyGauge && EntryText == "" && !IsImageGauge)
        {
            SetBorders();

            // Create an initial frame size when we first clear the name in a text gauge so the border sizes properly.
            if (FrameWidth == 0 && FrameHeight == 0)
            {
                FrameWidth = BoxFrameSize;
                FrameHeight = BoxFrameSize;
                FrameWidthEntry.Text = FrameWidth.ToString();
                FrameHeightEntry.Text = FrameHeight.ToString();
                GaugeSizeLink.IsVisible = false;
            }
        }

        // The frame setup above runs even when the name is unchanged; everything below runs only
        // on a real change.
        if (Name == EntryText) return;

        // The show-name checkbox follows the change: clearing the name unchecks it, and naming a
        // previously unnamed gauge checks it. Renaming a gauge that already had a name leaves the
        // checkbox as it is.
        if (EntryText == "")
            ShowNameCheckBox.IsChecked = false;
        else if (Name == "")
            ShowNameCheckBox.IsChecked = true;

        Name = EntryText;
        // Writing the trimmed name back removes any surrounding spaces from the entry.
        GaugeNameLink.EntryText = Name;
        // The gauge picker, middle margin and common layouts are refreshed only after a real
        // rename.
        RenameGaugePicker();
        CheckMiddleMargin();
        SetCommonLayouts();
    }

    /// <summary>
    /// Reads the group number as an integer. Re-entering the current number still rewrites the
    /// entry with its parsed form.
    /// </summary>
    async Task<bool> GroupNo_Edit()
    {
        if (IsPageLoading) return true;

        int EntryValue = await FennoVan.Controls.EditInt32(GroupNoLink, Language.Base.Gauges_Common_GroupNo);
        // A negative result from EditInt32 rejects the entry and stops EditPage.
        if (EntryValue < 0) return false;

        GroupNoLink.EntryText = EntryValue.ToString();
        if (EntryValue != GroupNo)
        {
            GroupNo = EntryValue;
        }
        return true;
    }

    /// <summary>
    /// Moves the gauge's group horizontally by the change in X. AbsoluteXY holds the previous
    /// value; for example, moving X from 100 to 130 calls MoveGroup(30, 0).
    /// </summary>
    async Task<bool> GaugeAbsoluteX_Edit()
    {
        if (IsPageLoading) return true;

        // The old X is saved before AbsoluteX is overwritten, because the move is computed from
        // the difference.
        AbsoluteXY = AbsoluteX;
        // A leading sign is allowed, so positions left of or above the origin can be entered.
        double EntryValue = await FennoVan.Controls.EditDouble(GaugeLocationLink, GaugeAbsoluteXEntry, Language.Base.Gauges_Customize_Location + " " + Language.Base.Gauges_Customize_AbsoluteX, 
            NumberStyles.AllowLeadingSign);
        if (EntryValue == App.ID.NotSet) return false;
        AbsoluteX = EntryValue;
        GaugeAbsoluteXEntry.Value = AbsoluteX;

        // An unchanged X moves nothing.
        if (AbsoluteX == AbsoluteXY) return true;

        MoveGroup(AbsoluteX - AbsoluteXY, 0);
        return true;
    }

    /// <summary>
    /// Moves the group vertically by the change in Y, reusing the AbsoluteXY field for the previous
    /// value; for example, Y going from 50 to 20 calls MoveGroup(0, -30).
    /// </summary>
    async Task<bool> GaugeAbsoluteY_Edit()
    {
        if (IsPageLoading) return true;

        AbsoluteXY = AbsoluteY;
        double EntryValue = await FennoVan.Controls.EditDouble(GaugeLocationLink, GaugeAbsoluteYEntry, Language.Base.Gauges_Customize_Location + " " + Language.Base.Gauges_Customize_AbsoluteY,
            NumberStyles.AllowLeadingSign);
        if (EntryValue == App.ID.NotSet) return false;
        AbsoluteY = EntryValue;
        if (AbsoluteY == AbsoluteXY) return true;

        GaugeAbsoluteYEntry.Value = AbsoluteY;
        MoveGroup(0, AbsoluteY - AbsoluteXY);
        return true;
    }

    /// <summary>
    /// Accepts a start point only if it is no greater than EndPoint and no greater than any low
    /// range value that is set. A change then triggers ShowGauge.
    /// </summary>
    async Task<bool> GaugeStartPoint_Edit()
    {
        if (IsPageLoading) return true;

        double EntryValue = await FennoVan.Controls.EditDouble(GaugePointsLink, GaugeStartPointEntry, Language.Base.Gauges_Customize_StartPoint, 
            NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint);
        // A negative result from EditDouble rejects the entry and stops EditPage.
        if (EntryValue < 0) return false;

        // Make sure Start Point isn't more than End Point.
        if (EntryValue > EndPoint)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_StartEndPoints, Language.Base.Gauges_Customize_StartPointEdit);
            GaugePointsLink.Focus(GaugeStartPointEntry);
            return false;
        }

        // Make sure start point isn't higher than any range values.
        bool edit = false;
        string edit_msg = "";
        // Ranges still at App.ID.NotSet are skipped. Each failed check overwrites edit_msg, so if
        // several fail, the alert names the last one. For example, with start 50, GoodRange 40 and
        // DangerLow 30, the message names Danger Low.
        if (GoodRange != App.ID.NotSet && EntryValue > GoodRange)
        {
            edit = true;
            edit_msg = Language.Base.Gauges_Customize_StartPointRangeEdit.Replace(RangeToken, Language.Base.Gauges_Customize_GoodRange);
        }
        if (WarningLowRange.Value != App.ID.NotSet && EntryValue > WarningLowRange.Value)
        {
            edit = true;
            edit_msg = Language.Base.Gauges_Customize_StartPointRangeEdit.Replace(RangeToken, Language.Base.Gauges_Customize_WarningLow);
        }
        if (DangerLowRange.Value != App.ID.NotSet && EntryValue > DangerLowRange.Value)
        {
            edit = true;
            edit_msg = Language.Base.Gauges_Customize_StartPointRangeEdit.Replace(RangeToken, Language.Base.Gauges_Customize_DangerLow);
        }
        if (edit)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_StartEndPoints, edit_msg);
            // The entry is reset to the stored start point before refocusing, so the rejected
            // number is not left on screen.
            GaugeStartPointEntry.Text = StartPoint.ToString();
            GaugePointsLink.Focus(GaugeStartPointEntry);
            return false;
        }

        // Re-entering the current start point neither stores nor redraws.
        if (StartPoint == EntryValue) return true;

        StartPoint = EntryValue;
        GaugeStartPointEntry.Text = StartPoint.ToString();

        await ShowGauge(false, true, true);
        return true;
    }

    /// <summary>
    /// Accepts an end point only if it is at least StartPoint and strictly above both high range
    /// values. A change then triggers ShowGauge.
    /// </summary>
    async Task<bool> GaugeEndPoint_Edit()
    {
        if (IsPageLoading) return true;

        // Only a decimal point is allowed in the parse, with no sign.
        double EntryValue = await FennoVan.Controls.EditDouble(GaugePointsLink, GaugeEndPointEntry, Language.Base.Gauges_Customize_EndPoint, NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        // Make sure End Point isn't less than Start Point.
        if (EntryValue < StartPoint)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_StartEndPoints, Language.Base.Gauges_Customize_EndPointEdit);
            GaugePointsLink.Focus(GaugeEndPointEntry);
            return false;
        }

        // Make sure end point isn't lower than any range values.
        bool edit = false;
        string edit_msg = "";
        // Because the test is <=, an end point equal to a high value is rejected; for example,
        // with WarningHigh at 90, an end of 90 fails and 91 passes. If both checks fail, Danger
        // High is named.
        if (EntryValue <= WarningHighRange.Value)
        {
            edit = true;
            edit_msg = Language.Base.Gauges_Customize_EndPointRangeEdit.Replace(RangeToken, Language.Base.Gauges_Customize_WarningHigh);
        }
        if (EntryValue <= DangerHighRange.Value)
        {
            edit = true;
            edit_msg = Language.Base.Gauges_Customize_EndPointRangeEdit.Replace(RangeToken, Language.Base.Gauges_Customize_DangerHigh);
        }
        if (edit)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_StartEndPoints, edit_msg);
            // The entry is reset to the stored end point so the rejected value does not remain.
            GaugeEndPointEntry.Text = EndPoint.ToString();
            GaugePointsLink.Focus(GaugeEndPointEntry);
            return false;
        }

        if (EndPoint == EntryValue) return true;

        EndPoint = EntryValue;
        GaugeEndPointEntry.Text = EndPoint.ToString();

        await ShowGauge(false, true, true);
        return true;
    }
    
    /// <summary>
    /// The counter start is only parsed and compared with the current value. It is not checked
    /// against EndPoint or against any range.
    /// </summary>
    async Task<bool> GaugeStartCounter_Edit()
    {
        if (IsPageLoading) return true;

        double EntryValue = await FennoVan.Controls.EditDouble(GaugeCountersLink, GaugeStartCounterEntry, Language.Base.Gauges_Customize_StartCounter, NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        if (StartPoint == EntryValue) return true;

        StartPoint = EntryValue;
        GaugeStartCounterEntry.Text = StartPoint.ToString();

        await ShowGauge(false, true, true);
        return true;
    }

    /// <summary>
    /// The counter end only has to be at least StartPoint, and equal values pass; for example,
    /// start 10 and end 10 are accepted.
    /// </summary>
    async Task<bool> GaugeEndCounter_Edit()
    {
        if (IsPageLoading) return true;

        double EntryValue = await FennoVan.Controls.EditDouble(GaugeCountersLink, GaugeEndCounterEntry, Language.Base.Gauges_Customize_EndCounter, NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        // Make sure End Point isn't less than Start Point.
        if (EntryValue < StartPoint)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_StartEndCounter, Language.Base.Gauges_Customize_EndCounterEdit);
            GaugeCountersLink.Focus(GaugeEndCounterEntry);
            return false;
        }

        if (EndPoint == EntryValue) return true;

        EndPoint = EntryValue;
        GaugeEndCounterEntry.Text = EndPoint.ToString();

        await ShowGauge(false, true, true);
        return true;
    }

    /// <summary>
    /// The interval must be positive and no larger than EndPoint; for example, with EndPoint 100,
    /// 100 is accepted and 150 is rejected. Storing it does not call ShowGauge.
    /// </summary>
    async Task<bool> GaugeInterval_Edit()
    {
        if (IsPageLoading) return true;

        double EntryValue = await FennoVan.Controls.EditDouble(GaugeIntervalsLink, GaugeIntervalEntry, Language.Base.Gauges_Customize_Interval, NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        // Zero passes the negative-result test above but is caught here.
        if (EntryValue <= 0 || EntryValue > EndPoint)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_Interval, Language.Base.Gauges_Customize_IntervalEdit);
            GaugeIntervalsLink.Focus(GaugeIntervalEntry);
            return false;
        }
        if (Interval == EntryValue) return true;

        Interval = EntryValue;
        GaugeIntervalEntry.Text = Interval.ToString();
        return true;
    }

    /// <summary>
    /// The sub-interval must be below Interval, and zero is allowed; for example, with Interval 10,
    /// both 0 and 9.5 are accepted but 10 is rejected.
    /// </summary>
    async Task<bool> GaugeSubInterval_Edit()
    {
        if (IsPageLoading) return true;

        double EntryValue = await FennoVan.Controls.EditDouble(GaugeIntervalsLink, GaugeSubIntervalEntry, Language.Base.Gauges_Customize_SubInterval, NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        if (EntryValue < 0 || EntryValue >= Interval)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_SubInterval, Language.Base.Gauges_Customize_SubIntervalEdit);
            GaugeIntervalsLink.Focus(GaugeSubIntervalEntry);
            return false;
        }
        if (SubInterval == EntryValue) return true;

        SubInterval = EntryValue;
        GaugeSubIntervalEntry.Text = SubInterval.ToString();
        return true;
    }

    /// <summary>
    /// A blank good range falls back to StartPoint. For example, with StartPoint 0, a cleared entry
    /// is stored and shown as 0.
    /// </summary>
    async Task<bool> GoodRange_Edit()
    {
        if (IsPageLoading) return true;

        double EntryValue = await EditRange(GoodRangeLink, Language.Base.Gauges_Customize_GoodRange);
        // InvalidRange marks a value that EditRange rejected and has already alerted on.
        // App.ID.NotSet marks a blank entry.
        if (EntryValue == InvalidRange) return false;

        if (EntryValue == App.ID.NotSet)
            GoodRange = StartPoint;
        else
            GoodRange = EntryValue;
        GoodRangeLink.EntryText = GoodRange.ToString();
        return true;
    }

    /// <summary>
    /// Keeps the page-loading check here and passes Edit_WarningLowRange's result straight through.
    /// </summary>
    async Task<bool> WarningLow_Edit()
    {
        if (IsPageLoading) return true;

        if (!await Edit_WarningLowRange()) return false;

        return true;
    }

    /// <summary>
    /// Same wrapper as the low warning, around Edit_WarningHighRange.
    /// </summary>
    async Task<bool> WarningHigh_Edit()
    {
        if (IsPageLoading) return true;

        if (!await Edit_WarningHighRange()) return false;

        return true;
    }

    /// <summary>
    /// Same wrapper, around Edit_DangerLowRange.
    /// </summary>
    async Task<bool> DangerLow_Edit()
    {
        if (IsPageLoading) return true;

        if (!await Edit_DangerLowRange()) return false;

        return true;
    }

    /// <summary>
    /// Same wrapper, around Edit_DangerHighRange.
    /// </summary>
    async Task<bool> DangerHigh_Edit()
    {
        if (IsPageLoading) return true;

        if (!await Edit_DangerHighRange()) return false;

        return true;
    }

    /// <summary>
    /// Shared parser for range entries, with three outcomes: a blank entry returns App.ID.NotSet
    /// without prompting, and a parse failure or out-of-bounds value returns InvalidRange.
    /// Otherwise it returns the value and writes it back to the control.
    /// </summary>
    async Task<double> EditRange(LinkEntry Control, string EntryName)
    {
        if (Control.EntryText.Trim() == "") return App.ID.NotSet;

        double EntryValue = await FennoVan.Controls.EditDouble(Control, EntryName, 
            NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint);
        // A parse failure is turned into InvalidRange so that callers can tell it apart from a
        // blank entry.
        if (EntryValue == App.ID.NotSet) return InvalidRange;

        // Bounds are enforced only when the gauge does not count down, and they are inclusive. For
        // example, with StartPoint 0 and EndPoint 100, the value 100 is accepted and 120 is
        // rejected. In countdown mode any parsed value is accepted.
        if (!IsCountDown)
        {
            if (EntryValue < StartPoint || EntryValue > EndPoint)
            {
                await FennoVan.Controls.ShowEditAlert(EntryName, EntryName + Language.Base.Gauges_Customize_RangeEdit);
                Control.Focus();
                return InvalidRange;
            }
        }
        Control.EntryText = EntryValue.ToString();
        return EntryValue;
    }

    /// <summary>
    /// A blank start angle resets to 140 without parsing, and any other value must lie between 0
    /// and 360 inclusive.
    /// </summary>
    async Task<bool> GaugeStartAngle_Edit()
    {
        if (IsPageLoading) return true;

        if (GaugeStartAngleEntry.Text.Trim() == "")
        {
            StartAngle = 140;
            GaugeStartAngleEntry.Text = StartAngle.ToString();
            return true;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(GaugeAnglesLink, GaugeStartAngleEntry, Language.Base.Gauges_Customize_StartAngle, NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        // The unchanged check comes before the range check, so re-entering the current angle never
        // raises an alert.
        if (StartAngle == EntryValue) return true;
        if (EntryValue == App.ID.NotSet || EntryValue < 0 || EntryValue > 360)
        {
            // The alert text is built by substituting the 0 and 360 limits into the min and max
            // tokens.
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_StartAngle,
                Language.Base.Gauges_Customize_StartAngleEdit.Replace(MinValueToken, 0.ToString()).Replace(MaxValueToken, 360.ToString()));
            GaugeAnglesLink.Focus(GaugeStartAngleEntry);
            return false;
        }
        StartAngle = EntryValue;
        GaugeStartAngleEntry.Text = StartAngle.ToString();
        return true;
    }

    /// <summary>
    /// A blank end angle resets to 40, and any other value must lie between 0 and 360 inclusive.
    /// </summary>
    async Task<bool> GaugeEndAngle_Edit()
    {
        if (IsPageLoading) return true;

        if (GaugeEndAngleEntry.Text.Trim() == "")
        {
            EndAngle = 40;
            GaugeEndAngleEntry.Text = EndAngle.ToString();
            return true;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(GaugeAnglesLink, GaugeEndAngleEntry, Language.Base.Gauges_Customize_EndAngle, NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        if (EndAngle == EntryValue) return true;
        if (EntryValue == App.ID.NotSet || EntryValue < 0 || EntryValue > 360)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_EndAngle,
                Language.Base.Gauges_Customize_EndAngleEdit.Replace(MinValueToken, 0.ToString()).Replace(MaxValueToken, 360.ToString()));
            GaugeAnglesLink.Focus(GaugeEndAngleEntry);
            return false;
        }
        EndAngle = EntryValue;
        GaugeEndAngleEntry.Text = EndAngle.ToString();
        return true;
    }

    /// <summary>
    /// A blank knob radius resets to KnobRadiusDefault, and any other value must lie between 0 and
    /// 100 inclusive.
    /// </summary>
    async Task<bool> KnobRadius_Edit()
    {
        if (IsPageLoading) return true;

        if (KnobRadiusLink.EntryText.Trim() == "")
        {
            KnobRadius = KnobRadiusDefault;
            KnobRadiusLink.Value = KnobRadius;
            return true;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(KnobRadiusLink, Language.Base.Gauges_Customize_KnobRadius, 
            NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        if (EntryValue == KnobRadius) return true;
        if (EntryValue == App.ID.NotSet || EntryValue < 0 || EntryValue > 100)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_KnobRadius,
                Language.Base.Gauges_Customize_KnobRadiusEdit.Replace(MinValueToken, 0.ToString()).Replace(MaxValueToken, 100.ToString()));
            KnobRadiusLink.Focus();
            return false;
        }
        KnobRadius = EntryValue;
        KnobRadiusLink.Value = KnobRadius;
        return true;
    }

    /// <summary>
    /// A blank needle length resets to NeedleLengthDefault. The accepted range is narrower than the
    /// other sizes: 0 to 15 inclusive, so 15 passes and 15.5 fails.
    /// </summary>
    async Task<bool> NeedleLength_Edit()
    {
        if (IsPageLoading) return true;

        if (NeedleLengthLink.EntryText.Trim() == "")
        {
            NeedleLength = NeedleLengthDefault;
            NeedleLengthLink.Value = NeedleLength;
            return true;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(NeedleLengthLink, Language.Base.Gauges_Customize_NeedleLength, 
            NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        if (EntryValue == NeedleLength) return true;
        if (EntryValue == App.ID.NotSet || EntryValue < 0 || EntryValue > 15)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_NeedleLength,
                Language.Base.Gauges_Customize_NeedleLengthEdit.Replace(MinValueToken, 0.ToString()).Replace(MaxValueToken, 15.ToString()));
            NeedleLengthLink.Focus();
            return false;
        }
        NeedleLength = EntryValue;
        NeedleLengthLink.Value = NeedleLength;
        return true;
    }

    /// <summary>
    /// A blank needle thickness resets to NeedleThicknessDefault, and any other value must lie
    /// between 0 and 100 inclusive.
    /// </summary>
    async Task<bool> NeedleThickness_Edit()
    {
        if (IsPageLoading) return true;

        if (NeedleThicknessLink.EntryText.Trim() == "")
        {
            NeedleThickness = NeedleThicknessDefault;
            NeedleThicknessLink.Value = NeedleThickness;
            return true;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(NeedleThicknessLink, Language.Base.Gauges_Customize_NeedleThickness, 
            NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        if (EntryValue == NeedleThickness) return true;
        if (EntryValue == App.ID.NotSet || EntryValue < 0 || EntryValue > 100)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_NeedleThickness,
                Language.Base.Gauges_Customize_NeedleThicknessEdit.Replace(MinValueToken, 0.ToString()).Replace(MaxValueToken, 100.ToString()));
            NeedleThicknessLink.Focus();
            return false;
        }
        NeedleThickness = EntryValue;
        NeedleThicknessLink.Value = NeedleThickness;
        return true;
    }

    /// <summary>
    /// A blank scale label size resets to ScaleLabelFontSizeDefault. Apart from negatives caught by
    /// the parse, only zero is rejected, and there is no upper limit.
    /// </summary>
    async Task<bool> ScaleLabelFontSize_Edit()
    {
        if (IsPageLoading) return true;

        if (ScaleLabelFontSizeLink.EntryText.Trim() == "")
        {
            ScaleLabelFontSize = ScaleLabelFontSizeDefault;
            ScaleLabelFontSizeLink.Value = ScaleLabelFontSize;
            return true;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(ScaleLabelFontSizeLink, Language.Base.Gauges_Customize_ScaleLabelFontSize, 
            NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        if (EntryValue == ScaleLabelFontSize) return true;
        if (EntryValue == App.ID.NotSet || EntryValue == 0)
        {
            await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_ScaleLabelFontSize, Language.Base.Gauges_Customize_ScaleLabelFontSizeEdit);
            ScaleLabelFontSizeLink.Focus();
            return false;
        }
        ScaleLabelFontSize = EntryValue;
        ScaleLabelFontSizeLink.Value = ScaleLabelFontSize;
        return true;
    }

	/// <summary>
	/// A blank bar width resets to 20, and any other value must lie between 1 and 100 inclusive, so
	/// 0.5 fails.
	/// </summary>
	async Task<bool> BarWidth_Edit()
	{
        if (IsPageLoading) return true;

        if (BarWidthLink.EntryText.Trim() == "")
        {
            BarWidth = 20;
            BarWidthLink.Value = BarWidth;
            return true;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(BarWidthLink, Language.Base.Gauges_Customize_BarWidth, NumberStyles.AllowDecimalPoint);
		if (EntryValue < 0) return false;

		if (EntryValue == BarWidth) return true;
		if (EntryValue == App.ID.NotSet || EntryValue < 1 || EntryValue > 100)
		{
			await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_BarWidth,
				Language.Base.Gauges_Customize_BarWidthEdit.Replace(MinValueToken, 1.ToString()).Replace(MaxValueToken, 100.ToString()));
			BarWidthLink.Focus();
			return false;
		}
		BarWidth = EntryValue;
		BarWidthLink.Value = BarWidth;
		return true;
	}

	/// <summary>
	/// A blank rim width resets to 5, and any other value must lie between 1 and 20 inclusive.
	/// </summary>
	async Task<bool> RimWidth_Edit()
	{
        if (IsPageLoading) return true;

        if (RimWidthEntry.Text.Trim() == "")
        {
            RimWidth = 5;
            RimWidthEntry.Value = RimWidth;
            return true;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(RimWidthEntry, Language.Base.Gauges_Customize_RimWidth, NumberStyles.AllowDecimalPoint);
		if (EntryValue < 0) return false;

		if (EntryValue == RimWidth) return true;
		if (EntryValue == App.ID.NotSet || EntryValue < 1 || EntryValue > 20)
		{
			await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_RimWidth,
				Language.Base.Gauges_Customize_RimWidthEdit.Replace(MinValueToken, 1.ToString()).Replace(MaxValueToken, 20.ToString()));
			RimWidthLink.Focus();
			return false;
		}
		RimWidth = EntryValue;
		RimWidthEntry.Value = RimWidth;
		return true;
	}

	/// <summary>
	/// The range width limits depend on the gauge shape: 1 to 100 for linear gauges and 1 to 20
	/// otherwise. Both use a default of 20 when the entry is blank.
	/// </summary>
	async Task<bool> RangeWidth_Edit()
	{
        if (IsPageLoading) return true;

        double RangeWidthMin;
        double RangeWidthMax;
        double RangeWidthDefaultValue;

        if (IsLinearGauge)
        {
            RangeWidthMin = 1;
            RangeWidthMax = 100;
            RangeWidthDefaultValue = 20;
        }
        else
        {
            RangeWidthMin = 1;
            RangeWidthMax = 20;
			RangeWidthDefaultValue = 20;
        }

        if (RangeWidthLink.EntryText.Trim() == "")
        {
			RangeWidth = RangeWidthDefaultValue;
			RangeWidthLink.Value = RangeWidth;
			return true;
		}

        double EntryValue = await FennoVan.Controls.EditDouble(RangeWidthLink, Language.Base.Gauges_Customize_RangeWidth, NumberStyles.AllowDecimalPoint);
		if (EntryValue < 0) return false;

		if (EntryValue == RangeWidth) return true;
		if (EntryValue == App.ID.NotSet || EntryValue < RangeWidthMin || EntryValue > RangeWidthMax)
		{
			await FennoVan.Controls.ShowEditAlert(Language.Base.Gauges_Customize_RangeWidth,
				Language.Base.Gauges_Customize_RangeWidthEdit.Replace(MinValueToken, RangeWidthMin.ToString()).Replace(MaxValueToken, RangeWidthMax.ToString()));
			RangeWidthLink.Focus();
			return false;
		}
		RangeWidth = EntryValue;
		RangeWidthLink.Value = RangeWidth;
		return true;
	}

    async Task<bool> NameFontSize_Edit()
    {
        if (IsPageLoading) return true;

        // A blank entry is seeded with 12 for map-only gauges or 24 otherwise, and then parsed
        // like typed input, so the default still goes through the EditFontSize limits.
        if (NameFontSizeEntry.Text == "")
        {
            if (IsMapOnlyGauge)
                NameFontSizeEntry.Value = 12;
            else
                NameFontSizeEntry.Value = 24;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(FontSizeLink, NameFontSizeEntry, Language.Base.Gauges_Customize_NameFontSize, NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        if (EntryValue == NameFontSize) return true;
        // EditFontSize shows its own alert, so only the refocus is done here.
        if (!await EditFontSize(EntryValue, Language.Base.Gauges_Customize_NameFontSize))
        {
            FontSizeLink.Focus(NameFontSizeEntry);
            return false;
        }

        NameFontSize = EntryValue;
        NameFontSizeEntry.Value = NameFontSize;

        // After a change, the frame-size hint may be shown, and the middle margin is clamped again
        // because its negative limit depends on the larger font size.
        await CheckFontFrameSize();
        EditMiddleSpacing();
        return true;
    }

    /// <summary>
    /// Same flow as the name font size, applied to the value text; a change also rechecks the frame
    /// hint and the middle margin.
    /// </summary>
    async Task<bool> ValueFontSize_Edit()
    {
        if (IsPageLoading) return true;

        if (ValueFontSizeEntry.Text == "")
        {
            if (IsMapOnlyGauge)
                ValueFontSizeEntry.Value = 12;
            else
                ValueFontSizeEntry.Value = 24;
        }

        double EntryValue = await FennoVan.Controls.EditDouble(FontSizeLink, ValueFontSizeEntry, Language.Base.Gauges_Customize_ValueFontSize, NumberStyles.AllowDecimalPoint);
        if (EntryValue < 0) return false;

        if (EntryValue == ValueFontSize) return true;
        if (!await EditFontSize(EntryValue, Language.Base.Gauges_Customize_ValueFontSize))
        {
            FontSizeLink.Focus(ValueFontSizeEntry);
            return false;
        }

        ValueFontSize = EntryValue;
        ValueFontSizeEntry.Value = ValueFontSize;

        await CheckFontFrameSize();
        EditMiddleSpacing();
        return true;
    }

    /// <summary>
    /// Checks a font size against the limits of the gauge family: BfTextGauge for text button
    /// gauges and BfCircularGauge otherwise. It shows the alert itself and returns false when the
    /// size is out of range.
    /// </summary>
    async Task<bool> EditFontSize(double FontSize, string Gauges_Customize_NameValueFontSize)
    {
        double min;
        double max;

        if (IsTextButtonGauge)
        {
            // Text gauges with frames may grow larger than their font size so give the user a chance to increase the frame size if needed.
            if (HasFrame && !App.Settings.Data.ShowGaugesChangeFontSize)
            {
                if (await Alert.ShowConfirmAlertGotIt(Gauges_Customize_NameValueFontSize, Language.Base.Gauges_Customize_ChangeFontSize))
                {
                    App.Settings.Data.ShowGaugesChangeFontSize = true;
                    App.Settings.IsUpdated = true;
                }
            }
            min = BfTextGauge.MinFontSize;
            max = BfTextGauge.MaxFontSize;
        }
        else
        {
            min = BfCircularGauge.MinFontSize;
            max = BfCircularGauge.MaxFontSize;
        }

        if (FontSize < min || FontSize > max)
        {
            await FennoVan.Controls.ShowEditAlert(Gauges_Customize_NameValueFontSize, Language.Base.Gauges_Customize_FontSizeEdit.Replace(MinValueToken, min.ToString()).Replace(MaxValueToken, max.ToString()));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Shows a one-time notice that the frame width is not resized with the font. Confirming it is
    /// recorded in ShowGaugesFontSizeNotice and saved through IsUpdated.
    /// </summary>
    async Task CheckFontFrameSize()
    {
        // Give the user a hint they may need to change the frame size when a font size has changed.
        if (IsTextButtonGauge && TextGauge.HasFrame && !App.Settings.Data.ShowGaugesFontSizeNotice)
        {
            if (await Alert.ShowConfirmAlertGotIt(Language.Base.Gauges_Customize_FontSize, "Your gauge Frame Width will not be adjusted for the new Font Size so you may need to manually change the Frame Width size."))
            {
                App.Settings.Data.ShowGaugesFontSizeNotice = true;
                App.Settings.IsUpdated = true;
            }
        }
    }

    async Task<bool> TopSpacing_Edit()
    {
        if (IsPageLoading) return true;

        // EditSpacing returns -999 for a rejected entry. The margin is only updated once the
        // entry is accepted.
        var EntryValue = await EditSpacing(MarginTop, TextSpacingLink, TopTextSpacingEntry, 
            Language.Base.Gauges_Customize_TextSpacing + " " + Language.Base.Gauges_Customize_TextSpacingTop);
        if (EntryValue == App.ID.NotSet) return false;
        MarginTop = EntryValue;

        return true;
    }

    /// <summary>
    /// EditSpacing receives the current left margin and its entry, and the margin changes only when
    /// the result is accepted.
    /// </summary>
    async Task<bool> LeftSpacing_Edit()
    {
        if (IsPageLoading) return true;

        var EntryValue = await EditSpacing(MarginLeft, TextSpacingLink, LeftTextSpacingEntry, 
            Language.Base.Gauges_Customize_TextSpacing + " " + Language.Base.Gauges_Customize_TextSpacingLeft);
        if (EntryValue == App.ID.NotSet) return false;
        MarginLeft = EntryValue;

        return true;
    }

    /// <summary>
    /// Same flow for the right text margin.
    /// </summary>
    async Task<bool> RightSpacing_Edit()
    {   
        if (IsPageLoading) return true;

        var EntryValue = await EditSpacing(MarginRight, TextSpacingLink, RightTextSpacingEntry, 
            Language.Base.Gauges_Customize_TextSpacing + " " + Language.Base.Gauges_Customize_TextSpacingRight);
        if (EntryValue == App.ID.NotSet) return false;
        MarginRight = EntryValue;

        return true;
    }

    /// <summary>
    /// Same flow for the middle margin, followed by a clamp on how negative it may be.
    /// </summary>
    async Task<bool> MiddleSpacing_Edit()
    {
        if (IsPageLoading) return true;

        var EntryValue = await EditSpacing(MarginMiddle, TextSpacingLink, MiddleTextSpacingEntry, 
            Language.Base.Gauges_Customize_TextSpacing + " " + Language.Base.Gauges_Customize_TextSpacingMiddle);
        if (EntryValue == App.ID.NotSet) return false;
        MarginMiddle = EntryValue;

        EditMiddleSpacing();
        return true;
    }

    /// <summary>
    /// Only negative middle margins are limited, to half the larger font size divided by
    /// SizeFactor. For example, with font sizes 24 and 18 and a SizeFactor of 2, the limit is -6:
    /// an entry of -10 becomes -6, while -4 is kept. Positive margins are never changed.
    /// </summary>
    void EditMiddleSpacing()
    {
        if (MarginMiddle < 0)
        {
            double LimitMiddleMargin = -(Math.Max(NameFontSize, ValueFontSize) / SizeFactor) / 2;
            if (MarginMiddle < LimitMiddleMargin)
            {
                MarginMiddle = LimitMiddleMargin;
                // The entry is updated so the user sees the clamped value rather than the value
                // they typed.
                MiddleTextSpacingEntry.Text = MarginMiddle.ToString();
            }
        }
    }
    
    /// <summary>
    /// Same flow for the bottom text margin.
    /// </summary>
    async Task<bool> BottomSpacing_Edit()
    {
        if (IsPageLoading) return true;

        var EntryValue = await EditSpacing(MarginBottom, TextSpacingLink, BottomTextSpacingEntry, 
            Language.Base.Gauges_Customize_TextSpacing + " " + Language.Base.Gauges_Customize_TextSpacingBottom);
        if (EntryValue == App.ID.NotSet) return false;
        MarginBottom = EntryValue;

        return true;
    }

    /// <summary>
    /// Frame margins use FrameSpacingLink and the FrameMargin fields, which are separate from the
    /// text margins; the top frame margin is committed only when EditSpacing accepts it.
    /// </summary>
    async Task<bool> TopFrameSpacing_Edit()
    {
        if (IsPageLoading) return true;

        var EntryValue = await EditSpacing(FrameMarginTop, FrameSpacingLink, TopFrameSpacingEntry, 
            Language.Base.Gauges_Customize_FrameSpacing + " " + Language.Base.Gauges_Customize_FrameSpacingTop);
        if (EntryValue == App.ID.NotSet) return false;
        FrameMarginTop = EntryValue;

        return true;
    }
}
