/*
 * Handles the input events of a gauge customization page: each handler copies a control's value
 * into a page field and usually redraws the preview through ShowGauge. Numeric entry handlers run
 * a matching _Edit method under the shared IsEditing flag and redraw only when that method returns
 * true. The alignment checkboxes form two groups of three, vertical and horizontal, in which
 * checking one box clears the other two. Action buttons first require EditPage to return true.
 * ResizeDataValues rescales size fields and copies them back into their entries.
 */
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using System;
using System.Threading.Tasks;
using Syncfusion.Maui.Gauges;

namespace FennoVan
{
    public partial class GaugeCustomize
    {
        #region Layouts

        #region LeftSpacing

        /// <summary>
        /// IsEditing stops a second Completed event from starting an edit while one is still being
        /// awaited, and the same flag makes the border checkbox handlers skip their own redraw. It
        /// is cleared on both the failure and the success path; returning without clearing it would
        /// leave every guarded entry and border redraw ignored from then on.
        /// </summary>
        private async void LeftSpacing_Completed(object sender, EventArgs e)
        {
            if (IsEditing)
                return;

            IsEditing = true;
            // LeftSpacing_Edit decides whether the entered value is accepted; on false the flag is
            // released and the preview is left as it was.
            if (!await LeftSpacing_Edit())
            {
                IsEditing = false;
                return;
            }

            // Size and spacing edits pass true as the second ShowGauge argument, while the
            // checkbox and picker handlers pass false. IsEditing is cleared only after the redraw
            // finishes, so border checkbox events raised during it do not start a second redraw.
            await ShowGauge(false, true, true);
            IsEditing = false;
        }

        #endregion

        #region RightSpacing

        /// <summary>
        /// Same guard, edit and redraw sequence as LeftSpacing_Completed, applied to the right
        /// spacing entry.
        /// </summary>
        private async void RightSpacing_Completed(object sender, EventArgs e)
        {
            if (IsEditing)
                return;

            IsEditing = true;
            if (!await RightSpacing_Edit())
            {
                IsEditing = false;
                return;
            }
            await ShowGauge(false, true, true);
            IsEditing = false;
        }

        #endregion

        #region TopSpacing

        /// <summary>
        /// Same sequence for the top spacing entry.
        /// </summary>
        private async void TopSpacing_Completed(object sender, EventArgs e)
        {
            if (IsEditing)
                return;

            IsEditing = true;
            if (!await TopSpacing_Edit())
            {
                IsEditing = false;
                return;
            }
            await ShowGauge(false, true, true);
            IsEditing = false;
        }

        #endregion

        #region MiddleSpacing

        /// <summary>
        /// Same sequence for the middle spacing entry; the show-name and show-value handlers also
        /// affect the middle margin through CheckMiddleMargin.
        /// </summary>
        private async void MiddleSpacing_Completed(object sender, EventArgs e)
        {
            if (IsEditing)
                return;

            IsEditing = true;
            if (!await MiddleSpacing_Edit())
            {
                IsEditing = false;
                return;
            }
            await ShowGauge(false, true, true);
            IsEditing = false;
        }

        #endregion

        #region BottomSpacing

        /// <summary>
        /// Same sequence for the bottom spacing entry.
        /// </summary>
        private async void BottomSpacing_Completed(object sender, EventArgs e)
        {
            if (IsEditing)
                return;

            IsEditing = true;
            if (!await BottomSpacing_Edit())
            {
                IsEditing = false;
                return;
            }
            await ShowGauge(false, true, true);
            IsEditing = false;
        }

        #endregion

        #region NameFontSize

        /// <summary>
        /// Font size entries follow the spacing pattern; ResizeDataValues also overwrites this size
        /// and its entry when the layout is scaled.
        /// </summary>
        private async void NameFontSize_Completed(object sender, EventArgs e)
        {
            if (IsEditing)
                return;

            IsEditing = true;
            if (!await NameFontSize_Edit())
            {
                IsEditing = false;
                return;
            }
            await ShowGauge(false, true, true);
            IsEditing = false;
        }

        #endregion

        #region ValueFontSize

        /// <summary>
        /// Same sequence for the value text font size.
        /// </summary>
        private async void ValueFontSize_Completed(object sender, EventArgs e)
        {
            if (IsEditing)
                return;

            IsEditing = true;
            if (!await ValueFontSize_Edit())
            {
                IsEditing = false;
                return;
            }
            await ShowGauge(false, true, true);
            IsEditing = false;
        }

        #endregion

        #region AttributeChanged

        /// <summary>
        /// SelectedIndex is -1 when no item is selected, so nothing changes. Otherwise the index is
        /// cast straight to FontAttributes, so the picker's items must be in enum order: index 0 is
        /// None, 1 is Bold, 2 is Italic. Comparing with the stored value skips the redraw when the
        /// picker is set to the value already held.
        /// </summary>
        private async void NameFontAttribute_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (NameFontAttributePicker.SelectedIndex < 0)
                return;

            FontAttributes Attribute = (FontAttributes)NameFontAttributePicker.SelectedIndex;
            if (NameFontAttribute == Attribute)
                return;

            NameFontAttribute = Attribute;
            await ShowGauge(false, false, true);
        }

        /// <summary>
        /// Same index-to-FontAttributes mapping as the name picker, applied to the value text.
        /// </summary>
        private async void ValueFontAttribute_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ValueFontAttributePicker.SelectedIndex < 0)
                return;

            FontAttributes Attribute = (FontAttributes)ValueFontAttributePicker.SelectedIndex;
            if (ValueFontAttribute == Attribute)
                return;

            ValueFontAttribute = Attribute;
            await ShowGauge(false, false, true);
        }

        #endregion

        #region TopAlignment

        /// <summary>
        /// Field and checkbox are compared first, so a box that already matches its field does
        /// nothing. If the field is true and the user unchecks the box, the box is checked again
        /// and the field is kept, so the chosen alignment cannot be turned off directly; that
        /// reassignment raises this event once more, and it then returns at the first test.
        /// </summary>
        private async void TopAlignment_Checked(object sender, EventArgs e)
        {
            if (TopAlignment == TopAlignmentCheckBox.IsChecked)
                return;

            if (TopAlignment)
            {
                TopAlignmentCheckBox.IsChecked = true;
                return;
            }

            // Reaching this point means the field was false and the box differs from it, so the
            // box has just been checked.
            TopAlignment = TopAlignmentCheckBox.IsChecked;
            if (TopAlignment)
            {
                // Fields are cleared before their checkboxes so the Checked events those
                // assignments raise find field and box equal and return at once without redrawing.
                BottomAlignment = false;
                MiddleAlignment = false;
                BottomAlignmentCheckBox.IsChecked = false;
                MiddleAlignmentCheckBox.IsChecked = false;
            }

            await ShowGauge(false, false, true);
        }

        #endregion

        #region BottomAlignment

        /// <summary>
        /// Same single-choice logic as TopAlignment_Checked, among the top, middle and bottom
        /// boxes.
        /// </summary>
        private async void BottomAlignment_Checked(object sender, EventArgs e)
        {
            if (BottomAlignment == BottomAlignmentCheckBox.IsChecked)
                return;

            if (BottomAlignment)
            {
                BottomAlignmentCheckBox.IsChecked = true;
                return;
            }

            BottomAlignment = BottomAlignmentCheckBox.IsChecked;
            if (BottomAlignment)
            {
                TopAlignment = false;
                MiddleAlignment = false;
                TopAlignmentCheckBox.IsChecked = false;
                MiddleAlignmentCheckBox.IsChecked = false;
            }

            await ShowGauge(false, false, true);
        }

        #endregion

        #region MiddleAlignment

        /// <summary>
        /// Same single-choice logic for the middle box of the vertical group.
        /// </summary>
        private async void MiddleAlignment_Checked(object sender, EventArgs e)
        {
            if (MiddleAlignment == MiddleAlignmentCheckBox.IsChecked)
                return;

            if (MiddleAlignment)
            {
                MiddleAlignmentCheckBox.IsChecked = true;
                return;
            }

            MiddleAlignment = MiddleAlignmentCheckBox.IsChecked;
            if (MiddleAlignment)
            {
                TopAlignment = false;
                BottomAlignment = false;
                TopAlignmentCheckBox.IsChecked = false;
                BottomAlignmentCheckBox.IsChecked = false;
            }

            await ShowGauge(false, false, true);
        }

        #endregion

        #region LeftAlignment

        /// <summary>
        /// The horizontal group of left, right and center follows the same rules as the vertical
        /// group and does not touch it.
        /// </summary>
        private async void LeftAlignment_Checked(object sender, EventArgs e)
        {
            if (LeftAlignment == LeftAlignmentCheckBox.IsChecked)
                return;

            if (LeftAlignment)
            {
                LeftAlignmentCheckBox.IsChecked = true;
                return;
            }

            LeftAlignment = LeftAlignmentCheckBox.IsChecked;
            if (LeftAlignment)
            {
                RightAlignment = false;
                CenterAlignment = false;
                RightAlignmentCheckBox.IsChecked = false;
                CenterAlignmentCheckBox.IsChecked = false;
            }

            await ShowGauge(false, false, true);
        }

        #endregion

        #region RightAlignment

        /// <summary>
        /// Same single-choice logic for the right box of the horizontal group.
        /// </summary>
        private async void RightAlignment_Checked(object sender, EventArgs e)
        {
            if (RightAlignment == RightAlignmentCheckBox.IsChecked)
                return;

            if (RightAlignment)
            {
                RightAlignmentCheckBox.IsChecked = true;
                return;
            }

            RightAlignment = RightAlignmentCheckBox.IsChecked;
            if (RightAlignment)
            {
                LeftAlignment = false;
                CenterAlignment = false;
                LeftAlignmentCheckBox.IsChecked = false;
                CenterAlignmentCheckBox.IsChecked = false;
            }

            await ShowGauge(false, false, true);
        }

        #endregion

        #region CenterAlignment

        /// <summary>
        /// Same single-choice logic for the center box of the horizontal group.
        /// </summary>
        private async void CenterAlignment_Checked(object sender, EventArgs e)
        {
            if (CenterAlignment == CenterAlignmentCheckBox.IsChecked)
                return;

            if (CenterAlignment)
            {
                CenterAlignmentCheckBox.IsChecked = true;
                return;
            }

            CenterAlignment = CenterAlignmentCheckBox.IsChecked;
            if (CenterAlignment)
            {
                LeftAlignment = false;
                RightAlignment = false;
                LeftAlignmentCheckBox.IsChecked = false;
                RightAlignmentCheckBox.IsChecked = false;
            }

            await ShowGauge(false, false, true);
        }

        #endregion

        #region Borders
        /// <summary>
        /// Border flags are stored on every change with no equality check; while IsEditing is set
        /// the redraw is skipped, so a border change made during an edit or its redraw is not drawn
        /// separately.
        /// </summary>
        private async void TopBorder_Checked(object sender, EventArgs e)
        {
            ShowTopBorder = TopBorderCheckBox.IsChecked;
            if (!IsEditing)
                await ShowGauge(false, false, true);
        }

        private async void BottomBorder_Checked(object sender, EventArgs e)
        {
            ShowBottomBorder = BottomBorderCheckBox.IsChecked;
            if (!IsEditing)
                await ShowGauge(false, false, true);
        }

        private async void LeftBorder_Checked(object sender, EventArgs e)
        {
            ShowLeftBorder = LeftBorderCheckBox.IsChecked;
            if (!IsEditing)
                await ShowGauge(false, false, true);
        }

        private async void RightBorder_Checked(object sender, EventArgs e)
        {
            ShowRightBorder = RightBorderCheckBox.IsChecked;
            if (!IsEditing)
                await ShowGauge(false, false, true);
        }

        /// <summary>
        /// Border width uses the same guarded edit pattern as the spacing entries.
        /// </summary>
        private async void BorderWidth_Completed(object sender, EventArgs e)
        {
            if (IsEditing)
                return;

            IsEditing = true;
            if (!await BorderWidth_Edit())
            {
                IsEditing = false;
                return;
            }

            await ShowGauge(false, true, true);
            IsEditing = false;
        }

        #endregion
        #endregion

        #region Alerts

        #region RedAlert
        /// <summary>
        /// SetCommonLayouts is called only after SetCountDown completes; no ShowGauge call follows
        /// here.
        /// </summary>
        private async void CountDown_Checked(object sender, EventArgs e)
        {
            IsCountDown = CountDownCheckBox.IsChecked;
            await SetCountDown(IsCountDown);
            SetCommonLayouts();
        }
        #endregion

        #region AlertBackground
        private async void AlertBackground_Checked(object sender, EventArgs e)
        {
            AlertBackground = AlertBackgroundCheckBox.IsChecked;
            await ShowGauge(false, false, true);
        }
        #endregion

        #region VisibleAlert
        /// <summary>
        /// Only stores the flag; the preview is not redrawn.
        /// </summary>
        private void VisibleAlert_Checked(object sender, EventArgs e)
        {
            ShowVisibleAlert = VisibleAlertCheckBox.IsChecked;
        }
        #endregion

        #region DrivingAlert
        /// <summary>
        /// Turning the driving alert on while IsShowingAlerts is false shows a message and then
        /// turns the option off again. Setting IsChecked to false raises this handler a second
        /// time, which stores false and skips the block, so the message is not repeated.
        /// </summary>
        private async void DrivingAlert_Checked(object sender, EventArgs e)
        {
            ShowDrivingAlert = DrivingAlertCheckBox.IsChecked;
            if (ShowDrivingAlert && !IsShowingAlerts)
            {
                await Alert.ShowAlert(Language.Base.Gauges_Customize_DrivingAlert, Language.Base.Gauges_Customize_VisibleDrivingWarning, 0, 0, false);
                ShowDrivingAlert = false;
                DrivingAlertCheckBox.IsChecked = false;
            }
        }
        #endregion
        #endregion

        #region StatusDataValues
        #region TireNo

        /// <summary>
        /// Tire and group numbers are only passed to their edit methods; the result is awaited but
        /// not used, and no redraw follows.
        /// </summary>
        private async void TireNo_Completed(object sender, EventArgs e)
        {
            await TireNo_Edit();
        }
        #endregion

        #region GroupNo

        private async void GroupNo_Completed(object sender, EventArgs e)
        {
            await GroupNo_Edit();
        }
        #endregion

        #region ShowTorque
        /// <summary>
        /// UpdateShowTorque is awaited before the redraw, so its work is finished when ShowGauge
        /// runs.
        /// </summary>
        private async void ShowTorque_Checked(object sender, EventArgs e)
        {
            ShowTorque = ShowTorqueCheckBox.IsChecked;

            await UpdateShowTorque();

            await ShowGauge(false, false, true);
        }
        #endregion

        #region ShowVolume

        private async void ShowVolume_Checked(object sender, EventArgs e)
        {
            // When CheckPersistentData returns false the box is flipped back to its previous state
            // and ShowVolume keeps its old value.
            if (!await CheckPersistentData())
            {
                ShowVolumeCheckBox.IsChecked = !ShowVolumeCheckBox.IsChecked;
                return;
            }

            ShowVolume = ShowVolumeCheckBox.IsChecked;

            // ShowVolume is already stored at this point, so a false result only skips the redraw;
            // it does not undo the setting.
            if (!UpdateShowVolume())
                return;

            await ShowGauge(false, false, true);
        }
        #endregion

        #region ECM
        /// <summary>
        /// ECM flags are stored without a redraw.
        /// </summary>
        private void ShowECMSpeed_Checked(object sender, EventArgs e)
        {
            ShowECMSpeed = ShowECMSpeedCheckBox.IsChecked;
        }

        private void ShowECMFuelEconomy_Checked(object sender, EventArgs e)
        {
            ShowECMFuelEconomy = ShowECMFuelEconomyCheckBox.IsChecked;
        }
        #endregion

        #region Decimals

        /// <summary>
        /// Unlike the spacing entries, decimals are edited without the IsEditing guard; the preview
        /// is redrawn only when Decimals_Edit returns true.
        /// </summary>
        private async void Decimals_Completed(object sender, EventArgs e)
        {
            if (!await Decimals_Edit())
                return;

            await ShowGauge(false, false, true);
        }

        #endregion
        #endregion

        #region DataValues

        #region ShowUM

        private async void ShowUM_Checked(object sender, EventArgs e)
        {
            ShowUM = ShowUMCheckBox.IsChecked;
            await ShowGauge(false, false, true);
        }

        #endregion

        #region ShowName

        /// <summary>
        /// CheckMiddleMargin runs before ShowGauge, so whatever it changes is already in place for
        /// the redraw.
        /// </summary>
        private async void ShowName_Checked(object sender, EventArgs e)
        {
            ShowName = ShowNameCheckBox.IsChecked;
            CheckMiddleMargin();
            await ShowGauge(false, false, true);
        }

        #endregion

        #region ShowValue

        /// <summary>
        /// Same order as ShowName_Checked: the margin check comes before the redraw.
        /// </summary>
        private async void ShowValue_Checked(object sender, EventArgs e)
        {
            ShowValueLabels = ShowValueCheckBox.IsChecked;
            CheckMiddleMargin();
            await ShowGauge(false, false, true);
        }

        #endregion
        #endregion

        #region Compass
        #region Heading
        /// <summary>
        /// Heading, direction and compass rotation toggles call SetCommonLayouts before redrawing
        /// the preview.
        /// </summary>
        private async void ShowHeading_Checked(object sender, EventArgs e)
        {
            ShowHeading = ShowHeadingCheckBox.IsChecked;
            SetCommonLayouts();
            await ShowGauge(false, false, true);
        }
        #endregion

        #region Direction
        private async void ShowDirection_Checked(object sender, EventArgs e)
        {
            ShowDirection = ShowDirectionCheckBox.IsChecked;
            SetCommonLayouts();
            await ShowGauge(false, false, true);
        }
        #endregion
        #endregion

        /// <summary>
        /// Scrolls the page down, then asks App.VehicleDash to show the alerts for this gauge type.
        /// Engine status and TPMS gauges make two calls with different flag sets and count as
        /// alerted if either returns true; every other type makes one call. When no call reports an
        /// alert, a message is shown under the gauge's display name.
        /// </summary>
        async Task ShowAlerts()
        {
            // Make sure we scroll to the bottom 
            await ScrollToBottom();

            bool IsAlertShown1;
            // IsAlertShown2 starts false because only the EngineStatus and TPMS cases set it,
            // while every case, default included, assigns IsAlertShown1.
            bool IsAlertShown2 = false;
            switch (GaugeType)
            {
                case BfVehicleDash.GaugeTypes.EngineStatus:
                    IsAlertShown1 = await App.VehicleDash.ShowEngineAlerts(TextGauge, false, true, false);
                    IsAlertShown2 = await App.VehicleDash.ShowEngineAlerts(TextGauge, false, false, true);
                    break;

                case BfVehicleDash.GaugeTypes.RegenState:
                    IsAlertShown1 = await App.VehicleDash.ShowRegenAlert(TextGauge, false);
                    break;

                case BfVehicleDash.GaugeTypes.RetarderState:
                    IsAlertShown1 = await App.VehicleDash.ShowRetarderAlert(TextGauge, false);
                    break;

                case BfVehicleDash.GaugeTypes.TPMS:
                    IsAlertShown1 = await App.VehicleDash.ShowTPMSAlerts(TextGauge, false, false, true, false);
                    IsAlertShown2 = await App.VehicleDash.ShowTPMSAlerts(TextGauge, false, false, false, true);
                    break;

                default:
                    // Any gauge type not listed above is checked against its ranges, and the test
                    // running on DashGauge is stopped before that check.
                    DashGauge.StopTest();
                    IsAlertShown1 = await App.VehicleDash.CheckRanges(DashGauge, false);
                    break;
            }

            if (!IsAlertShown1 && !IsAlertShown2)
                await Alert.ShowAlert(DashGauge.DisplayName, Language.Base.Gauges_Customize_AlertsNoAlerts, true);
        }

        #region Compass Attributes 

        private async void RotateCompass_Checked(object sender, EventArgs e)
        {
            RotateCompass = RotateCompassCheckBox.IsChecked;
            SetCommonLayouts();
            await ShowGauge(false, false, true);
        }

        #endregion

        /// <summary>
        /// Multiplies each size, width and margin field by ResizeFactor and writes every result
        /// into its entry or link control so the page shows the scaled values; nothing is redrawn
        /// here. With a factor of 1.5, a name font size of 20 becomes 30 and a border width of 2
        /// becomes 3.
        /// </summary>
        void ResizeDataValues(double ResizeFactor)
        {
            // Data values
            NameFontSize *= ResizeFactor;
            ValueFontSize *= ResizeFactor;
            NameFontSizeEntry.Value = NameFontSize;
            ValueFontSizeEntry.Value = ValueFontSize;

            // Frame
            FrameWidth *= ResizeFactor;
            FrameHeight *= ResizeFactor;
            FrameWidthEntry.Value = FrameWidth;
            FrameHeightEntry.Value = FrameHeight;

            // Border width
            BorderWidth *= ResizeFactor;
            BorderWidthEntry.Value = BorderWidth;

            // Gauges
            RangeWidth *= ResizeFactor;
            RangeWidthLink.Value = RangeWidth;

            KnobRadius *= ResizeFactor;
            KnobRadiusLink.Value = KnobRadius;

            NeedleLength *= ResizeFactor;
            NeedleLengthLink.Value = NeedleLength;

            NeedleThickness *= ResizeFactor;
            NeedleThicknessLink.Value = NeedleThickness;

            ScaleLabelFontSize *= ResizeFactor;
            ScaleLabelFontSizeLink.Value = ScaleLabelFontSize;

            BarWidth *= ResizeFactor;
            BarWidthLink.Value = BarWidth;
            RimWidth *= ResizeFactor;
            RimWidthEntry.Value = RimWidth;

            // Text spacings
            MarginTop *= ResizeFactor;
            MarginBottom *= ResizeFactor;
            MarginLeft *= ResizeFactor;
            MarginRight *= ResizeFactor;
            // Only a positive middle margin is scaled; zero would stay zero anyway, so the test
            // only leaves a negative margin as it was, for example -4 remains -4.
            if (MarginMiddle > 0)
                MarginMiddle *= ResizeFactor;
            TopTextSpacingEntry.Value = MarginTop;
            BottomTextSpacingEntry.Value = MarginBottom;
            LeftTextSpacingEntry.Value = MarginLeft;
            RightTextSpacingEntry.Value = MarginRight;
            MiddleTextSpacingEntry.Value = MarginMiddle;

            // Frame spacings
            FrameMarginTop *= ResizeFactor;
            FrameMarginBottom *= ResizeFactor;
            FrameMarginLeft *= ResizeFactor;
            FrameMarginRight *= ResizeFactor;
            TopFrameSpacingEntry.Value = FrameMarginTop;
            BottomFrameSpacingEntry.Value = FrameMarginBottom;
            LeftFrameSpacingEntry.Value = FrameMarginLeft;
            RightFrameSpacingEntry.Value = FrameMarginRight;
        }

        #region Button event handlers

        /// <summary>
        /// Used only to scroll up to the bottom to show the gauge at the bottom of the page
        /// </summary>
        async Task ScrollToBottom()
        {
            // Both calls scroll the same view to its bottom without animation, each awaited in
            // turn.
            await Controls.ScrollToBottom(PageScrollView, false);
            await Controls.ScrollToBottom(PageScrollView, false);
        }

        #region Show button clicked
        private async void ShowButton_Clicked(Object sender, EventArgs e)
        {
            // EditPage must return true before the preview is shown.
            if (!await EditPage())
                return;

            // The page scrolls only after the redraw completes.
            await ShowGauge(false, true);
            await ScrollToBottom();

            // Only linear and circular gauges go on to run TestShowGauge after being shown.
            if (IsLinearGauge || IsCircularGauge)
                await TestShowGauge(true);
        }
        #endregion

        #region Save button clicked
        async void SaveButton_Clicked(Object sender, EventArgs e)
        {
            // Saving, alerts, reset and removal each proceed only when EditPage returns true, so a
            // failed page edit stops the action.
            if (!await EditPage())
                return;

            await SaveGauge(true);
        }
        #endregion

        #region Alerts button clicked
        async void AlertsButton_Clicked(Object sender, EventArgs e)
        {
            // ShowAlerts runs only after the page edit succeeds.
            if (!await EditPage())
                return;

            await ShowAlerts();
        }
        #endregion

        #region Reset button clicked
        async void ResetButton_Clicked(Object sender, EventArgs e)
        {
            // Resetting the gauge also waits for a successful page edit.
            if (!await EditPage())
                return;

            await ResetGauge();
        }
        #endregion

        #region Remove button clicked
        async void RemoveButton_Clicked(Object sender, EventArgs e)
        {
            // Removal likewise runs only after EditPage returns true.
            if (!await EditPage())
                return;

            await RemoveGauge();
        }
        #endregion
        #endregion
    }
}
