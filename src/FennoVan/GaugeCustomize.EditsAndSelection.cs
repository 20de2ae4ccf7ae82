/*
 * Provides the edit, image and selection handlers of the gauge customization page. Most *_Edit
 * methods read one value through Controls.EditDouble or EditInt32, treat a negative or NotSet
 * result as a rejected edit, check range rules, then write the value back to the entry and the
 * page field; they return false to report a rejected edit. Image browsing keeps the chosen file in
 * the FileData field, which the name checks and the file write read afterwards. Navigation and
 * gauge switching first call CheckGaugeChanged, which saves the gauge and compares the dash file
 * with its backup to decide whether to ask the user to keep or discard changes.
 */
using System.Diagnostics;
using System.Globalization;
using Syncfusion.Maui.Gauges;
namespace FennoVan;

public partial class GaugeCustomize : BasePage, IQueryAttributable
{
    #region LeftFrameSpacing

    /// <summary>
    /// Returns true without prompting while the page is loading, so filling the entries does not
    /// start an edit. It returns false only when EditSpacing yields NotSet; otherwise the new value
    /// becomes FrameMarginLeft.
    /// </summary>
    async Task<bool> LeftFrameSpacing_Edit()
    {
        if (IsPageLoading) return true;
        var EntryValue = await EditSpacing(FrameMarginLeft, FrameSpacingLink, LeftFrameSpacingEntry, Language.Base.Gauges_Customize_FrameSpacing + " " +
            Language.Base.Gauges_Customize_FrameSpacingLeft);
        if (EntryValue == App.ID.NotSet) return false;
        FrameMarginLeft = EntryValue;
        return true;
    }

    #endregion LeftFrameSpacing

    #region RightFrameSpacing

    /// <summary>
    /// Same flow as the left spacing handler, storing the accepted value in FrameMarginRight.
    /// </summary>
    async Task<bool> RightFrameSpacing_Edit()
    {
        if (IsPageLoading) return true;
        var EntryValue = await EditSpacing(FrameMarginRight, FrameSpacingLink, RightFrameSpacingEntry, Language.Base.Gauges_Customize_FrameSpacing + " " +
            Language.Base.Gauges_Customize_FrameSpacingRight);
        if (EntryValue == App.ID.NotSet) return false;
        FrameMarginRight = EntryValue;
        return true;
    }

    #endregion RightFrameSpacing

    #region BottomFrameSpacing

    /// <summary>
    /// Same flow as the left spacing handler, storing the accepted value in FrameMarginBottom.
    /// </summary>
    async Task<bool> BottomFrameSpacing_Edit()
    {
        if (IsPageLoading) return true;
        var EntryValue = await EditSpacing(FrameMarginBottom, FrameSpacingLink, BottomFrameSpacingEntry, Language.Base.Gauges_Customize_FrameSpacing + " " +
            Language.Base.Gauges_Customize_FrameSpacingBottom);
        if (EntryValue == App.ID.NotSet) return false;
        FrameMarginBottom = EntryValue;
        return true;
    }

    #endregion BottomFrameSpacing

    #region EditSpacing

    async Task<double> EditSpacing(double Value, LinkView DataEntryLink, 
        DataEntryRow Control, string EntryName)
    {
        // Passes NumberStyles.AllowLeadingSign, so a margin such as -5 can be entered; the other
        // double edits in this file pass AllowDecimalPoint instead.
        double NewValue = await Controls.EditDouble(Control, EntryName, NumberStyles.AllowLeadingSign);
        if (NewValue == App.ID.NotSet) return App.ID.NotSet;
        // Writes the parsed number back to the entry so it shows the formatted value, e.g. "07" is
        // shown as "7".
        Control.Text = NewValue.ToString();
        return NewValue;
    }

    #endregion EditSpacing

    #region ImageSize

    /// <summary>
    /// Backdrop gauges are skipped like page loading. The new size is a percentage; a negative
    /// result is a rejected edit.
    /// </summary>
    async Task<bool> GaugeSize_Edit()
    {
        if (IsPageLoading) return true;
        if (IsBackDrop) return true;

        string EntryName = Language.Base.Gauges_Customize_GaugeSize + " " + Language.Base.Gauges_Customize_SizePercent;
        double size = await Controls.EditDouble(GaugeSizeLink, EntryName, NumberStyles.AllowDecimalPoint);
        if (size < 0) return false;
        // Zero resets the size: image gauges keep their current GaugePercent and other gauges go
        // back to 100. For an image gauge at 80, size becomes 80 and the next check returns true
        // with nothing changed.
        if (size == 0)
        {
            if (IsImageGauge) GaugeSizeLink.Value = GaugePercent;
            else GaugeSizeLink.Value = 100;
            size = GaugeSizeLink.Value;
        }

        if (size == GaugePercent) return true;

        // Limits are inclusive and the alert text has MinValueToken and MaxValueToken replaced
        // with the actual bounds.
        if (size < MinGaugeSize || size > MaxGaugeSize)
        {
            await Controls.ShowEditAlert(Language.Base.Gauges_Customize_GaugeSize, 
                Language.Base.Gauges_Customize_GaugeSizeEdit.Replace(MinValueToken, MinGaugeSize.ToString()).Replace(MaxValueToken, MaxGaugeSize.ToString()));
            return false;
        }

        GaugeSizeLink.Value = size;

        // Map-only gauges only record the percentage in MarkerPercent; no data values are
        // rescaled.
        if (IsMapOnlyGauge)
        {
            MarkerPercent = size;
            return true;
        }

        // The ratio must be taken before GaugePercent is overwritten. Going from 80 to 120 gives
        // 1.5, which ResizeDataValues receives.
        double ScalingRatio = size / GaugePercent;

        ResizeDataValues(ScalingRatio);

        GaugePercent = size;
        if (IsTextButtonGauge)
        {
            // do not resize text or button gauges with associated images
            if (IsImageGauge)
            {
                // Zero width and height are set for text or button gauges that have an image.
                GaugeWidth = 0;
                GaugeHeight = 0;
            }
        }
        else if (IsLinearGauge) // linear gauge
        {
            LinearGauge.GaugePercent = GaugePercent;
            LinearGauge.SetGaugeSize();
            // A linear gauge recomputes its size from GaugePercent and supplies both width and
            // height.
            GaugeWidth = LinearGauge.GaugeWidth;
            GaugeHeight = LinearGauge.GaugeHeight;
        }
        else
        {
            CircularGauge.GaugePercent = GaugePercent;
            CircularGauge.SetGaugeSize();
            GaugeWidth = CircularGauge.GaugeWidth;
            // A circular gauge is square, so the height copies the width.
            GaugeHeight = GaugeWidth;
        }
        return true;
    }

    #endregion ImageSize

    #region FrameWidth
    /// <summary>
    /// Does nothing when the width entry is hidden. Zero is accepted, but any value strictly
    /// between 0 and 1 is rejected, e.g. 0.5 raises the alert while 0 and 1 pass. An unchanged
    /// value returns true without relayout.
    /// </summary>
    async Task<bool> FrameWidth_Edit()
    {
        if (IsPageLoading) return true;
        if (IsBackDrop) return true;
        if (!FrameWidthEntry.IsVisible) return true;


        string EntryName = Language.Base.Gauges_Customize_FrameSize + " " + Language.Base.Gauges_Customize_FrameWidth;
        double newwidth = await Controls.EditDouble(FrameSizeLink, FrameWidthEntry, EntryName, NumberStyles.AllowDecimalPoint);
        if (newwidth < 0) return false;
        if (newwidth == FrameWidth) return true;
        if (newwidth > 0 && newwidth < 1)
        {
            await Controls.ShowEditAlert(EntryName, Language.Base.Gauges_Customize_FrameWidthEdit);
            return false;
        }
        FrameWidth = newwidth;
        FrameWidthEntry.Value = FrameWidth;
        // Relayout applies the new frame width; it runs only after the field and the entry both
        // hold it.
        SetCommonLayouts();
        return true;
    }
    #endregion FrameWidth

    #region FrameHeight
    /// <summary>
    /// Same rules as the frame width: hidden entry skipped, 0 allowed, values above 0 and below 1
    /// rejected, and SetCommonLayouts called only after a real change.
    /// </summary>
    async Task<bool> FrameHeight_Edit()
    {
        if (IsPageLoading) return true;
        if (IsBackDrop) return true;
        if (!FrameHeightEntry.IsVisible) return true;

        string EntryName = Language.Base.Gauges_Customize_FrameSize + " " + Language.Base.Gauges_Customize_FrameHeight;
        double newheight = await Controls.EditDouble(FrameSizeLink, FrameHeightEntry, EntryName, NumberStyles.AllowDecimalPoint);
        if (newheight < 0) return false;
        if (newheight == FrameHeight) return true;
        if (newheight > 0 && newheight < 1)
        {
            await Controls.ShowEditAlert(EntryName, Language.Base.Gauges_Customize_FrameHeightEdit);
            return false;
        }
        FrameHeight = newheight;
        FrameHeightEntry.Value = FrameHeight;
        SetCommonLayouts();
        return true;
    }

    #endregion FrameHeight

    #region Borders

    /// <summary>
    /// When no border is shown, turns all four borders on together, setting both the flags and
    /// their check boxes so the page state and the controls match.
    /// </summary>
    void SetBorders()
    {
        if (!HasBorders)
        {
            ShowTopBorder = true;
            ShowBottomBorder = true;
            ShowLeftBorder = true;
            ShowRightBorder = true;
            TopBorderCheckBox.IsChecked = true;
            BottomBorderCheckBox.IsChecked = true;
            LeftBorderCheckBox.IsChecked = true;
            RightBorderCheckBox.IsChecked = true;
        }
    }

    /// <summary>
    /// Turns all four borders off unconditionally, keeping flags and check boxes in step.
    /// </summary>
    void ClearBorders()
    {
        ShowTopBorder = false;
        ShowBottomBorder = false;
        ShowLeftBorder = false;
        ShowRightBorder = false;
        TopBorderCheckBox.IsChecked = false;
        BottomBorderCheckBox.IsChecked = false;
        LeftBorderCheckBox.IsChecked = false;
        RightBorderCheckBox.IsChecked = false;
    }

    #endregion Borders

    #region GaugePortraitFiller
    async Task<bool> GaugePortraitFiller_Edit()
    {
        if (IsPageLoading) return true;
        // The field takes EditFiller's result directly, so a rejected edit leaves PortraitFiller
        // at -1 and the method returns false.
        PortraitFiller = await EditFiller(PortraitFiller, GaugePortraitFillLink,
            App.VehicleDash.Data.GaugesPerRowPortrait, Language.Base.Gauges_Customize_PortraitFiller);
        if (PortraitFiller < 0) return false;
        return true;
    }
    #endregion GaugePortraitFiller

    #region GaugeLandscapeFiller
    async Task<bool> GaugeLandscapeFiller_Edit()
    {
        if (IsPageLoading) return true;
        // Same as the portrait filler, checked against the landscape gauges-per-row count.
        LandscapeFiller = await EditFiller(LandscapeFiller, GaugeLandscapeFillLink,
            App.VehicleDash.Data.GaugesPerRowLandscape, Language.Base.Gauges_Customize_LandscapeFiller);
        if (LandscapeFiller < 0) return false;
        return true;
    }
    #endregion GaugeLandscapeFiller

    #region Filler

    /// <summary>
    /// Valid fillers run from 0 to GaugesPerRow minus 1. With 4 gauges per row, 0 to 3 pass and 4
    /// shows the alert and refocuses the entry. Both a cancelled edit and an out-of-range value
    /// return -1.
    /// </summary>
    async Task<int> EditFiller(int Value,
        LinkEntry Control, int GaugesPerRow, string EntryName)
    {
        int newValue = await Controls.EditInt32(Control, EntryName);
        if (newValue < 0) return -1;
        if (newValue >= GaugesPerRow)
        {
            await Controls.ShowEditAlert(EntryName, Language.Base.Gauges_Customize_FillerEdit);
            Control.Focus();
            return -1;
        }
        Control.EntryText = newValue.ToString();
        return newValue;
    }

    #endregion Filler

    #region TireNo
    async Task<bool> TireNo_Edit()
    {
        if (IsPageLoading) return true;
        int newvalue = await Controls.EditInt32(TireNoLink, Language.Base.Gauges_Customize_TireNo);
        if (newvalue < 0) return false;

        // The tire count is the inclusive upper bound; nothing here rejects 0, so tire number 0 is
        // accepted.
        if (newvalue > App.Vehicle.TPMSTires)
        {
            await Controls.ShowEditAlert(Language.Base.Gauges_Customize_TireNo, Language.Base.Gauges_Customize_TireNoEdit);
            return false;
        }

        // The entry text is rewritten even when the number is unchanged, so it always shows the
        // parsed form.
        TireNoLink.EntryText = newvalue.ToString();
        if (newvalue != TireNo)
        {
            TireNo = newvalue;
        }
        return true;
    }

    #endregion TireNo

    #region Decimals

    async Task<bool> Decimals_Edit()
    {
        if (IsPageLoading) return true;

        int newvalue = await Controls.EditInt32(DecimalsLink, Language.Base.Gauges_Customize_Decimals);
        if (newvalue < 0) return false;

        // Allowed decimal places run from 0 to 15; 16 or more raises the alert and returns focus
        // to the entry.
        if (newvalue > 15)
        {
            await Controls.ShowEditAlert(Language.Base.Gauges_Customize_Decimals, Language.Base.Gauges_Customize_DecimalsEdit);
            DecimalsLink.Focus();
            return false;
        }

        DecimalsLink.EntryText = newvalue.ToString();
        if (newvalue != Decimals)
        {
            Decimals = newvalue;
        }
        return true;
    }

    #endregion Decimals

    #region ImageOpacity

    async Task<bool> ImageOpacity_Edit()
    {
        if (IsPageLoading) return true;
        double opacity;
        // A blank entry means full opacity (1) and skips the prompt entirely.
        if (ImageOpacityEntry.Text.Trim() == "") opacity = 1;
        else
        {
            opacity = await Controls.EditDouble(TextImageLink, ImageOpacityEntry, Language.Base.Gauges_Customize_ImageOpacity, NumberStyles.AllowDecimalPoint);
            if (opacity < 0) return false;
        }
        // The resolved value is written back so a blank entry ends up showing "1".
        ImageOpacityEntry.Text = opacity.ToString();
        if (opacity != ImageOpacity)
        {
            ImageOpacity = opacity;
        }
        return true;
    }

    #endregion ImageOpacity

    #region BorderWidth

    async Task<bool> BorderWidth_Edit()
    {
        if (IsPageLoading) return true;
        // A blank entry is seeded with 2 before editing, so clearing the field yields a border
        // width of 2 rather than a rejected edit.
        if (BorderWidthEntry.Text == "") BorderWidthEntry.Value = 2;
        double borderwidth = await Controls.EditDouble(GaugeBordersLink, BorderWidthEntry, Language.Base.Gauges_Customize_BorderWidth, NumberStyles.AllowDecimalPoint);
        if (borderwidth < 0) return false;
        if (borderwidth == BorderWidth) return true;
        BorderWidth = borderwidth;
        BorderWidthEntry.Value = BorderWidth;
        return true;
    }

    #endregion BorderWidth

    /// <summary>
    /// Returns false only when EditPage fails, which callers treat as "stay here". While resuming
    /// the page the check is skipped. With no gauges there is nothing to compare. When the saved
    /// file differs from the backup the user is asked to keep the changes: No restores the dash
    /// from backup, Yes takes a new backup so the saved state becomes the baseline. In all these
    /// paths the method returns true.
    /// </summary>
    async Task<bool> CheckGaugeChanged()
    {
        if (IsPageResuming) return true;
        if (!await EditPage()) return false;

        if (App.VehicleDash.GaugesCount == 0) return true;

        if (!await GaugeChanged()) return true;   

        if (!await Alert.ShowConfirmAlertYesNo(Language.Base.Gauges_Customize_Title, Language.Base.Gauges_Customize_Save))
        {
            await App.VehicleDash.Restore(true, false);
            return true;
        }

        App.VehicleDash.Backup();
        return true;
    }

    /// <summary>
    /// Backup runs before SaveGauge(false), and the result rests on comparing Dash.FilePath with
    /// Dash.FileBackupPath: identical files mean nothing changed and return false.
    /// </summary>
    async Task<bool> GaugeChanged()
    {
        App.VehicleDash.Backup();
        await SaveGauge(false);

        if (Helper.FilesEqual(App.VehicleDash.Dash.FilePath, App.VehicleDash.Dash.FileBackupPath)) return false;

        return true;
    }

    #region CheckMaxTorque

    /// <summary>
    /// Demo mode is switched off around the check and turned back on afterwards. The max-torque
    /// alert appears only when torque is shown, the vehicle max torque is 0 and ShownMaxTorque is
    /// still clear; setting the flag first keeps it from showing again on later calls.
    /// </summary>
    async Task CheckMaxTorque()
    {
        await App.SetDemoModeOff();
        if (ShowTorque && App.Vehicle.MaxTorque == 0 && !ShownMaxTorque)
        {
            ShownMaxTorque = true;
            await Alert.ShowAlert(Language.Base.Settings_MaxTorque,
                 Language.Base.Dash_View_MaxTorqueRequired.Replace("#MaxTorque#", Language.Base.Settings_MaxTorque), 0, 0, false);
        }
        await App.SetDemoModeOn(false);
    }

    #endregion CheckMaxTorque

    #region UpdateShowTorque

    /// <summary>
    /// Runs the max-torque check first, then lets VehicleDash recompute the scale in
    /// GaugesParameter and copies end point, start point, interval, sub-interval and good range
    /// into the fields and their entries.
    /// </summary>
    async Task UpdateShowTorque()
    {
        await CheckMaxTorque();
        App.VehicleDash.UpdateShowTorque(GaugesParameter, ShowTorque);
        EndPoint = GaugesParameter.EndPoint;
        StartPoint = GaugesParameter.StartPoint;
        Interval = GaugesParameter.Interval;
        SubInterval = GaugesParameter.SubInterval;
        GoodRange = GaugesParameter.GoodRange;

        GaugeEndPointEntry.Text = EndPoint.ToString();
        GaugeStartPointEntry.Text = StartPoint.ToString();
        GaugeIntervalEntry.Text = Interval.ToString();
        GaugeSubIntervalEntry.Text = SubInterval.ToString();
        GoodRangeLink.EntryText = GoodRange.ToString();

    }
    #endregion UpdateShowTorque

    #region UpdateShowVolume

    /// <summary>
    /// DEF level gauges use the DEF tank capacity and every other type uses fuel capacity. Returns
    /// false, leaving all fields untouched, when VehicleDash declines the update.
    /// </summary>
    bool UpdateShowVolume()
    {
        double Capacity;
        if (GaugeType == BfVehicleDash.GaugeTypes.DefLevel) Capacity = App.Settings.Data.DefCapacity;
        else Capacity = App.Settings.Data.FuelCapacity;

        if (!App.VehicleDash.UpdateShowVolume(GaugesParameter, ShowVolume, Capacity)) return false;
        // StartPoint is not copied here, unlike the torque update.
        EndPoint = GaugesParameter.EndPoint;
        Interval = GaugesParameter.Interval;
        SubInterval = GaugesParameter.SubInterval;
        GoodRange = GaugesParameter.GoodRange;

        GaugeEndPointEntry.Text = EndPoint.ToString();
        GaugeIntervalEntry.Text = Interval.ToString();
        GaugeSubIntervalEntry.Text = SubInterval.ToString();
        GoodRangeLink.EntryText = GoodRange.ToString();

        // Each warning or danger limit is copied only when the recomputed value is set, so a
        // NotSet result keeps the page's current limit and entry text.
        if (GaugesParameter.WarningLowRange.Value != App.ID.NotSet)
        {
            WarningLowRange.Value = GaugesParameter.WarningLowRange.Value;
            WarningLowValueLink.EntryText = WarningLowRange.Value.ToString();
        }
        if (GaugesParameter.WarningHighRange.Value != App.ID.NotSet)
        {
            WarningHighRange.Value = GaugesParameter.WarningHighRange.Value;
            WarningHighValueLink.EntryText = WarningHighRange.Value.ToString();
        }
        if (GaugesParameter.DangerLowRange.Value != App.ID.NotSet)
        {
            DangerLowRange.Value = GaugesParameter.DangerLowRange.Value;
            DangerLowValueLink.EntryText = DangerLowRange.Value.ToString();
        }
        if (GaugesParameter.DangerHighRange.Value != App.ID.NotSet)
        {
            DangerHighRange.Value = GaugesParameter.DangerHighRange.Value;
            DangerHighValueLink.EntryText = DangerHighRange.Value.ToString();
        }

        return true;
    }

    #endregion UpdateShowVolume

    #region CheckMiddleMargin

    void CheckMiddleMargin()
    {
        // The middle spacing is forced to 0 when there is no name or value labels are hidden.
        if (!IsNameAvailable || !ShowValueLabels)
        {
            MarginMiddle = 0;
            MiddleTextSpacingEntry.Text = "0";
        }
    }

    #endregion CheckMiddleMargin

    #region CheckPersistentData

    async Task<bool> CheckPersistentData()
    {
        // Fuel level gauges check and clear the last fuel data; every other type goes through the
        // DEF data. Clearing happens only after its check passes, and a failed check returns
        // false.
        if (GaugeType == BfVehicleDash.GaugeTypes.FuelLevel)
        {
            if (!await App.Vehicle.CheckClearLastFuelData()) return false;
            await App.Vehicle.ClearLastFuelData(false);
        }
        else
        {
            if (!await App.Vehicle.CheckClearLastDefFuelData()) return false;
            await App.Vehicle.ClearLastDefFuelData();
        }
        return true;
    }

    #endregion CheckPersistentData

    #region BrowseImage

    /// <summary>
    /// Returns an empty string on success and a user message otherwise. Alert icon gauges walk the
    /// four states in order NA, Good, Warning, Danger, stopping at the first non-empty message.
    /// Other gauges browse once, validate the names and then write the file into the gauges image
    /// folder. Any exception is reported with the gauge id and mapped to the image-failed message.
    /// </summary>
    async Task<string> BrowseImage(bool IsDayImage)
    {
        try
        {
            string ErrorMessage;
            if (IsAlertIconGauge)
            {
                ErrorMessage = await BrowseAlertIcon(IsDayImage, "NA", DayImage, NightImage);
                if (ErrorMessage == "") ErrorMessage = await BrowseAlertIcon(IsDayImage, "Good", DayGoodImage, NightGoodImage);
                if (ErrorMessage == "") ErrorMessage = await BrowseAlertIcon(IsDayImage, "Warning", DayWarningImage, NightWarningImage);
                if (ErrorMessage == "") ErrorMessage = await BrowseAlertIcon(IsDayImage, "Danger", DayDangerImage, NightDangerImage);
                return ErrorMessage;
            }

            ErrorMessage = await BrowseImage();
            if (ErrorMessage == "") ErrorMessage = CheckIconImages(IsDayImage, ref DayImage, ref NightImage);

            if (ErrorMessage != "") return ErrorMessage;

            Helper.WriteFileBytes(BfVehicleDash.GaugesImagePath, FileData.FileName, FileData.DataArray, true);
            return "";
        }
        catch (Exception ex)
        {
            await App.RaiseSystemError("GaugeCustomize BrowseImage, GaugeId=" + GaugeId, ex, Helper.GetMethodTrace());
            return Language.Base.Gauges_Customize_ImageFailed;
        }
    }

    async Task<string> BrowseImage()
    {
        // The result is kept in FileData because CheckIconImages and the later file write both
        // read it.
        FileData = await Helper.Browse();
        if (FileData.Status == App.FileDataStatus.Cancel) return Language.Base.Gauges_Customize_ImageCanceled;
        if (FileData.Status == App.FileDataStatus.Error) return Language.Base.Gauges_Customize_ImageBrowseError + Language.Base.Common_ContactSupportNewLine;

        // The extension is lowercased before the lookup, so ".PNG" matches the same entry as
        // ".png".
        if (!App.VehicleDash.ImageExtensions.Contains(FileData.FileExt.ToLower()))
            return Language.Base.Gauges_Customize_ImageFileError;
        
        return "";
    }

    /// <summary>
    /// Asks whether to pick a file for one alert state, extending the message with a reset hint
    /// when the day image is a user icon, or a remove hint for an existing night image.
    /// </summary>
    async Task<string> BrowseAlertIcon(bool IsDayImage, string AlertIconFileName, string DayFileName, string NightFileName)
    {
        string ErrorMessage = "";

        string message = Language.Base.Gauges_Customize_ImageIconFileSelect.Replace("#GaugeName#", TextGauge.Name)
            .Replace(IconAlertFileNameToken, AlertIconFileName);
        if (IsDayImage)
        {
            if (BfVehicleDash.IsUserIcon(DayFileName))
                message += Language.Base.Gauges_Customize_ImageIconFileReset;
        }
        else if (NightFileName != "")
            message += Language.Base.Gauges_Customize_ImageIconFileRemove;

        if (await Alert.ShowConfirmAlert(Gauges_Customize_TextImage, message))
        {
            ErrorMessage = await BrowseImage();
        }
        else
        {
            // Declining empties FileData so no file is written later. A declined day image that is
            // a user icon is reset to the default from GaugesParameter; a declined day image
            // otherwise, or a declined night image with none set, ends here with success.
            FileData = new App.FileDataContents();

            if (IsDayImage)
            {
                if (!BfVehicleDash.IsUserIcon(DayFileName)) return "";

                {   // remove associated icon images
                    App.VehicleDash.ResetIconImages(GaugesParameter, AlertIconFileName);
                    switch (AlertIconFileName)
                    {
                        case "NA": DayImage = GaugesParameter.DayImage; break;
                        case "Good": DayGoodImage = GaugesParameter.DayGoodImage; break;
                        case "Warning": DayWarningImage = GaugesParameter.DayWarningImage; break ;
                        case "Danger": DayDangerImage = GaugesParameter.DayDangerImage; break ;
                    }
                }
            }
            else
            {
                if (NightFileName == "") return "";
            }
        }
        // The day/night pair matching this alert state is checked and updated through ref, so the
        // page fields change only when the check passes.
        if (ErrorMessage == "")
        {
            switch (AlertIconFileName)
            {
                case "NA": ErrorMessage = CheckIconImages(IsDayImage, ref DayImage, ref NightImage); break;
                case "Good": ErrorMessage = CheckIconImages(IsDayImage, ref DayGoodImage, ref NightGoodImage); break;
                case "Warning": ErrorMessage = CheckIconImages(IsDayImage, ref DayWarningImage, ref NightWarningImage); break;
                case "Danger": ErrorMessage = CheckIconImages(IsDayImage, ref DayDangerImage, ref NightDangerImage); break;
            }
        }
        if (ErrorMessage != "") return ErrorMessage;

        // Only a browsed file has a name, so the write is skipped when the user declined.
        if (FileData.FileName != "")
            Helper.WriteFileBytes(BfVehicleDash.GaugesImagePath, FileData.FileName, FileData.DataArray, true);

        return "";
    }

    #endregion BrowseImage

    /// <summary>
    /// Builds the candidate pair: the day name is replaced only when a file was chosen, while the
    /// night name always takes FileData.FileName. Names are compared case-insensitively, so
    /// "Gauge.png" against "gauge.PNG" is a duplicate. Both fields are written only after both
    /// checks pass; any failure returns its message and leaves them untouched.
    /// </summary>
    string CheckIconImages(bool IsDayImage, ref string DayImage, ref string NightImage)
    {
        string NewDayImage = DayImage;
        string NewNightImage = NightImage;
        if (IsDayImage)
        {
            if (FileData.FileName != "") NewDayImage = FileData.FileName;
        }
        else NewNightImage = FileData.FileName;

        if (NewDayImage.ToLower() == NewNightImage.ToLower())
            return Language.Base.Gauges_Customize_ImageFileDuplicate;

        if (!BfVehicleDash.IsUserIcon(FileData.FileName)) return Language.Base.Gauges_Customize_ImageFileSystemName;

        DayImage = NewDayImage;
        NightImage = NewNightImage;
        return "";
    }

    /// <summary>
    /// A day image that is a user icon is reset to the default from GaugesParameter; any other
    /// image file is deleted and its name cleared. A failed delete is logged and returns false
    /// before any other setting changes.
    /// </summary>
    bool RemoveImage(bool IsDayImage, string ImageFileName)
    {
        if (IsDayImage && BfVehicleDash.IsUserIcon(ImageFileName))
        {
            App.VehicleDash.ResetIconImages(GaugesParameter, ImageFileName);
            DayImage = GaugesParameter.DayImage;
        }
        else
        {
            if (!Helper.DeleteFile(Helper.GetPath(BfVehicleDash.GaugesImagePath, ImageFileName), true))
            {
                EventLog.LogMessage("GaugeCustomize RemoveImage - Failed to Remove Image File.", false);
                return false;
            }
            if (IsDayImage) DayImage = "";
            else NightImage = "";
        }
        // Removing an image resets the image-related settings: not behind, no aspect-ratio resize,
        // full opacity and a freshly assigned Z order.
        IsBehind = false;
        IsResizeAR = false;
        ImageOpacity = 1;
        ZOrder = App.VehicleDash.GetNextZOrder(true, false, false);
        return true;
    }

    #region NavigateColors

    async Task NavigateColors()
    {
        if (!await CheckGaugeChanged()) return;

        // Text and button gauges clear the graphic selection index; other gauges clear
        // SelectionPickerSelectedIndex. A backup is then taken and IsPageReturning set before
        // navigating with only the gauge id.
        if (IsTextButtonGauge) SelectedGraphicGaugeIndex = -1;
        else SelectionPickerSelectedIndex = -1;
        App.VehicleDash.Backup();

        GaugeColorsParms Parameter = new GaugeColorsParms { GaugeId = GaugeId};
        IsPageReturning = true;
        await App.Navigate(App.Pages.GaugeColors, "GaugeColor", Parameter);

    }
    #endregion NavigateColors

    #region NavigateRangeAlert
    /// <summary>
    /// Fills the shared AudioAlert with the gauge's display name and alert-icon flags before
    /// opening the audio alerts page. A custom AlertShowText is kept; otherwise the localized text
    /// has RangeToken replaced by RangeText, as does the page title.
    /// </summary>
    async Task NavigateRangeAlert(string RangeText)
    {
        if (!await CheckGaugeChanged()) return;

        App.VehicleDash.Backup();

        AudioAlert!.TTSGaugeName = DashGauge!.DisplayName;
        AudioAlert.IsAlertIconGauge = IsAlertIconGauge;
        AudioAlert.IsAlertIconTPMSGauge = IsAlertIconTPMSGauge;
        if (AlertShowText != "") AudioAlert.AlertShowText = AlertShowText;
        else AudioAlert.AlertShowText = Language.Base.Gauges_Customize_ShowRangeAlert.Replace(RangeToken, RangeText);

        AudioAlertsParm = new AudioAlertsParms
        {
            PageTitle = Language.Base.AudioAlert_GaugetTitle.Replace(RangeToken, RangeText),
            GaugeId = GaugeId,
            AudioAlert = AudioAlert!
        };
        IsPageReturning = true;
        await App.Navigate(App.Pages.AudioAlerts, nameof(AudioAlerts), AudioAlertsParm);
    }
    #endregion NavigateRangeAlert

    #region NavigateUtility

    /// <summary>
    /// Only EditPage guards this route, not CheckGaugeChanged. The page is disabled for the
    /// navigation and re-enabled afterwards, and the backup gauge id and name are passed.
    /// </summary>
    async Task NavigateUtility(DashUtility DashUtility)
    {
        if (!await EditPage()) return;

        await App.DisablePage();


        DashUtilitiesParms Parameter = new DashUtilitiesParms
        {
            DashUtility = DashUtility,
            GaugeId = BackupGaugeId,
            GaugeType = GaugeType,
            GaugeName = BackupGaugeName,
        };
        IsPageReturning = true;
        await App.Navigate(App.Pages.DashUtilities, nameof(DashUtilities), Parameter);
        await App.EnablePage();

    }
    #endregion NavigateUtility
    #region TextGaugeSelection

    /// <summary>
    /// Switching from the button or graphic list first requires CheckGaugeChanged; if it fails this
    /// link is closed again. Otherwise the other selections are cleared and this list is opened. An
    /// expanded view hides the other links, shows the notice and loads the picked gauge; a
    /// collapsed view is treated as finishing selection.
    /// </summary>
    private async void TextGaugeSelection_Clicked(object sender, EventArgs e)
    {
        if (IsButtonGaugeSelected || IsGraphicGaugeSelected)
        {
            if (!await CheckGaugeChanged())
            {
                TextGaugeSelectionLink.Close();
                return;
            }
            SelectedButtonGaugeIndex = -1;
            SelectedGraphicGaugeIndex = -1;
            ButtonGaugeSelectionLink.Close();
            GraphicGaugeSelectionLink.Close();
            TextGaugeSelectionLink.Open();
            TextGaugeSelectionLink.IsVisible = true;
        }
        if (TextGaugeSelectionView.IsVisible)
        {
            ButtonGaugeSelectionLink.IsVisible = false;
            GraphicGaugeSelectionLink.IsVisible = false;
            await ShowGaugesSelectionNotice();
        }
        else
        {
            await TextGaugeSelection_Completed(sender, e);
            return;
        }

        if (sender != null) TextGaugeSelection_SelectedIndexChanged(sender, e);
    }

    /// <summary>
    /// On a failed change check the view is reopened. Otherwise the text selection is cleared, the
    /// other links reappear only where gauges of that kind exist, and the page is closed.
    /// </summary>
    private async Task TextGaugeSelection_Completed(object sender, EventArgs e)
    {
        if (!await CheckGaugeChanged())
        {
            TextGaugeSelectionView.IsVisible = true;
            return;
        }
        SelectedTextGaugeIndex = -1;

        ButtonGaugeSelectionLink.IsVisible = ButtonGaugesExists;
        GraphicGaugeSelectionLink.IsVisible = GraphicGaugesExists;
        ClosePage();


    }

    /// <summary>
    /// Ignored while loading, initializing pickers or ending. A negative picker index becomes 0.
    /// When another text gauge is already selected, a failed change check puts the picker back on
    /// the old index. The picked index is captured first and reapplied after ClosePage(true), so
    /// the picker ends on the chosen gauge. IsSelectingGauge brackets loading and selecting the
    /// gauge.
    /// </summary>
    private async void TextGaugeSelection_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (IsPageLoading || IsPickerInitializing || App.IsEnding) return;

        if (TextGaugeSelectionPicker.SelectedIndex < 0) TextGaugeSelectionPicker.SelectedIndex = 0;
        int PickerSelectedIndex = TextGaugeSelectionPicker.SelectedIndex;

        if (IsTextGaugeSelected && SelectedTextGaugeIndex != TextGaugeSelectionPicker.SelectedIndex)
        {
            if (!await CheckGaugeChanged())
            {
                TextGaugeSelectionPicker.SelectedIndex = SelectedTextGaugeIndex;
                return;
            }
        }
        ClosePage(true);
        TextGaugeSelectionPicker.SelectedIndex = PickerSelectedIndex;
        SelectedTextGaugeIndex = TextGaugeSelectionPicker.SelectedIndex;
        IsSelectingGauge = true;
        await LoadTextGauge();
        await SetGaugeSelected();
        PageButtonsLayout.IsVisible = true;
        IsSelectingGauge = false;
        await ShowGauge(false, false, true);
    }

    #endregion TextGaugeSelection

    #region ButtonGaugeSelection

    /// <summary>
    /// Mirrors the text gauge handler with roles swapped: leaving the text or graphic list needs
    /// CheckGaugeChanged, and a collapsed view finishes selection.
    /// </summary>
    private async void ButtonGaugeSelection_Clicked(object sender, EventArgs e)
    {
        if (IsTextGaugeSelected || IsGraphicGaugeSelected)
        {
            if (!await CheckGaugeChanged())
            {
                ButtonGaugeSelectionLink.Close();
                return;
            }
            SelectedTextGaugeIndex = -1;
            SelectedGraphicGaugeIndex = -1;
            TextGaugeSelectionLink.Close();
            GraphicGaugeSelectionLink.Close();
            ButtonGaugeSelectionLink.Open();
            ButtonGaugeSelectionLink.IsVisible = true;
        }
        if (ButtonGaugeSelectionView.IsVisible)
        {
            TextGaugeSelectionLink.IsVisible = false;
            GraphicGaugeSelectionLink.IsVisible = false;
            await ShowGaugesSelectionNotice();
        }
        else
        {
            await ButtonGaugeSelection_Completed(sender, e);
            return;
        }
        if (sender != null) ButtonGaugeSelection_SelectedIndexChanged(sender, e);
    }

    /// <summary>
    /// Same as the text completion: reopen on a failed check, otherwise clear the button index,
    /// restore the other links by existence and close the page.
    /// </summary>
    private async Task ButtonGaugeSelection_Completed(object sender, EventArgs e)
    {
        if (!await CheckGaugeChanged())
        {
            ButtonGaugeSelectionView.IsVisible = true;
            return;
        }
        SelectedButtonGaugeIndex = -1;

        TextGaugeSelectionLink.IsVisible = TextGaugesExists;
        GraphicGaugeSelectionLink.IsVisible = GraphicGaugesExists;
        ClosePage();


    }

    /// <summary>
    /// Same flow as the text picker: guards, index clamped to 0, revert on a failed change check,
    /// index reapplied after ClosePage(true), then the button gauge is loaded and shown.
    /// </summary>
    private async void ButtonGaugeSelection_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (IsPageLoading || IsPickerInitializing || App.IsEnding) return;

        if (ButtonGaugeSelectionPicker.SelectedIndex < 0) ButtonGaugeSelectionPicker.SelectedIndex = 0;
        int PickerSelectedIndex = ButtonGaugeSelectionPicker.SelectedIndex;

        if (IsButtonGaugeSelected && SelectedButtonGaugeIndex != ButtonGaugeSelectionPicker.SelectedIndex)
        {
            if (!await CheckGaugeChanged())
            {
                ButtonGaugeSelectionPicker.SelectedIndex = SelectedButtonGaugeIndex;
                return;
            }
        }
        ClosePage(true);
        ButtonGaugeSelectionPicker.SelectedIndex = PickerSelectedIndex;
        SelectedButtonGaugeIndex = ButtonGaugeSelectionPicker.SelectedIndex;
        IsSelectingGauge = true;
        await LoadButtonGauge();
        await SetGaugeSelected();
        PageButtonsLayout.IsVisible = true;
        IsSelectingGauge = false;
        await ShowGauge(false, false, true);
    }
    #endregion ButtonGaugeSelection

    #region GraphicGaugeSelection
    /// <summary>
    /// Mirrors the text gauge handler for the graphic list, guarding a switch from the text or
    /// button list with CheckGaugeChanged.
    /// </summary>
    private async void GraphicGaugeSelection_Clicked(object sender, EventArgs e)
    {
        if (IsTextGaugeSelected || IsButtonGaugeSelected)
        {
            if (!await CheckGaugeChanged())
            {
                GraphicGaugeSelectionLink.Close();
                return;
            }
            SelectedTextGaugeIndex = -1;
            SelectedButtonGaugeIndex = -1;
            TextGaugeSelectionLink.Close();
            ButtonGaugeSelectionLink.Close();
            GraphicGaugeSelectionLink.Open();
            GraphicGaugeSelectionLink.IsVisible = true;
        }
        if (GraphicGaugeSelectionView.IsVisible)
        {
            TextGaugeSelectionLink.IsVisible = false;
            ButtonGaugeSelectionLink.IsVisible = false;
            await ShowGaugesSelectionNotice();
        }
        else
        {
            await GraphicGaugeSelection_Completed(sender, e);
            return;
        }
        if (sender != null) GraphicGaugeSelection_SelectedIndexChanged(sender, e);
    }

    /// <summary>
    /// Same as the text completion for the graphic list.
    /// </summary>
    private async Task GraphicGaugeSelection_Completed(object sender, EventArgs e)
    {
        if (!await CheckGaugeChanged())
        {
            GraphicGaugeSelectionView.IsVisible = true;
            return;
        }
        SelectedGraphicGaugeIndex = -1;

        TextGaugeSelectionLink.IsVisible = TextGaugesExists;
        ButtonGaugeSelectionLink.IsVisible = ButtonGaugesExists;
        ClosePage();


    }

    /// <summary>
    /// Same flow as the text picker, loading a graphic gauge instead.
    /// </summary>
    private async void GraphicGaugeSelection_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (IsPageLoading || IsPickerInitializing || App.IsEnding) return;

        if (GraphicGaugeSelectionPicker.SelectedIndex < 0) GraphicGaugeSelectionPicker.SelectedIndex = 0;
        int PickerSelectedIndex = GraphicGaugeSelectionPicker.SelectedIndex;

        if (IsGraphicGaugeSelected && SelectedGraphicGaugeIndex != GraphicGaugeSelectionPicker.SelectedIndex)
        {
            if (!await CheckGaugeChanged())
            {
                GraphicGaugeSelectionPicker.SelectedIndex = SelectedGraphicGaugeIndex;
                return;
            }
        }
        ClosePage(true);
        GraphicGaugeSelectionPicker.SelectedIndex = PickerSelectedIndex;
        SelectedGraphicGaugeIndex = GraphicGaugeSelectionPicker.SelectedIndex;
        IsSelectingGauge = true;
        await LoadGraphicGauge();
        await SetGaugeSelected();
        PageButtonsLayout.IsVisible = true;
        IsSelectingGauge = false;
        await ShowGauge(false, false, true);
    }
    #endregion GraphicGaugeSelection
}
