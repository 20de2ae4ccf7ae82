/*
 * Turns gauge types into unit labels, moves gauge color names between stored parameters and live
 * gauges, and raises range and fault alerts for dash gauges. GetUM briefly overwrites the global
 * Metric setting and restores it before returning. Color names flow one way: defaults, templates
 * or this dash's Data fill a GaugesParameter, and LoadGaugeColors resolves those names into colors
 * on a Gauge. If that fails, it resets the names from Data, retries once and saves. Every alert
 * method uses one pattern: a full mode shows at most one pending alert per call and records it on
 * the range, while a preview mode shows every pending alert without recording anything.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
    #region Units, colors and alerts

    /// <summary>
    /// Vehicle dash base class
    /// </summary>
    public partial class BfVehicleDash
    {

        #region Public Methods

        /// <summary>
        /// Picks a unit label by testing the gauge type against groups of types in a fixed order.
        /// Helper.GetUM runs while App.Settings.Data.Metric holds IsMetric instead of the user's
        /// stored choice. Only the torque and the fuel or DEF level gauges read ShowTorque or
        /// ShowVolume.
        /// </summary>
        public string GetUM(GaugeTypes GaugeType, bool IsMetric, bool ShowTorque, bool ShowVolume)
        {

            //Set metric value temporarely
            bool IsMetricTemp = App.Settings.Data.Metric;
            // The stored value is read before it is overwritten, so the finally block can put it
            // back.
            App.Settings.Data.Metric = IsMetric;

            // Every branch returns from inside the try, so the finally block restores the setting
            // on each return and on any exception from Helper.GetUM.
            try
            {

                if (GaugeType == GaugeTypes.RPM)
                {
                    return Helper.GetUM(UnitOfMeasures.RPM);
                }
                else if (GaugeType == GaugeTypes.Speedometer || GaugeType == GaugeTypes.CruiseSetSpeed)
                {
                    return Helper.GetUM(UnitOfMeasures.Speed);
                }
                else if (GaugeType == GaugeTypes.Odometer ||
                    GaugeType == GaugeTypes.TripDistance ||
                    GaugeType == GaugeTypes.DistanceToEmpty ||
                    GaugeType == GaugeTypes.TripMeter ||
                    GaugeType == GaugeTypes.DefDistRemaining ||
                    GaugeType == GaugeTypes.TripDistRemaining ||
                    GaugeType == GaugeTypes.TripDefDistRemaining ||
                    GaugeType == GaugeTypes.MilesCounter)
                {
                    return Helper.GetUM(UnitOfMeasures.Distance);
                }
                else if (GaugeType == GaugeTypes.Elevation)
                {
                    return Helper.GetUM(UnitOfMeasures.Elevation);
                }
                else if (GaugeType == GaugeTypes.EngineLoad ||
                    GaugeType == GaugeTypes.CoolantLevel ||
                    GaugeType == GaugeTypes.FanSpeed ||
                    GaugeType == GaugeTypes.RetarderPercent ||
                    GaugeType == GaugeTypes.DefConcentration ||
                    GaugeType == GaugeTypes.InputBuffer ||
                    GaugeType == GaugeTypes.Throttle ||
                    GaugeType == GaugeTypes.AccelPedal ||
                    GaugeType == GaugeTypes.DPFAshPercent ||
                    GaugeType == GaugeTypes.DPFSootPercent)
                {
                    return Helper.GetUM(UnitOfMeasures.Percent);
                }
                else if (GaugeType == GaugeTypes.EngineTorque || GaugeType == GaugeTypes.DriverTorque)
                {
                    // Engine and driver torque show a torque unit only when ShowTorque is true.
                    // For example, EngineTorque with ShowTorque false returns the percent label.
                    return ShowTorque ? Helper.GetUM(UnitOfMeasures.Torque) : Helper.GetUM(UnitOfMeasures.Percent);
                }
                else if (GaugeType == GaugeTypes.Horsepower)
                {
                    return Helper.GetUM(UnitOfMeasures.Horsepower);
                }
                else if (GaugeType == GaugeTypes.FuelLevel ||
                    GaugeType == GaugeTypes.FuelTank1 ||
                    GaugeType == GaugeTypes.FuelTank2 ||
                    GaugeType == GaugeTypes.DefLevel)
                {
                    // Level gauges can show either an absolute volume or a fill percentage, and
                    // ShowVolume chooses between them.
                    return ShowVolume ? Helper.GetUM(UnitOfMeasures.Volume) : Helper.GetUM(UnitOfMeasures.Percent);
                }
                else if (GaugeType == GaugeTypes.FuelRate)
                {
                    return Helper.GetUM(UnitOfMeasures.FuelRate);
                }
                else if (GaugeType == GaugeTypes.AvgFuelEcon ||
                    GaugeType == GaugeTypes.InstFuelEcon ||
                    GaugeType == GaugeTypes.TripFuelEcon ||
                    GaugeType == GaugeTypes.TripDefEcon ||
                    GaugeType == GaugeTypes.DefEconomy)
                {
                    return Helper.GetUM(UnitOfMeasures.FuelEcon);
                }
                else if (GaugeType == GaugeTypes.FuelRemaining ||
                    GaugeType == GaugeTypes.FuelUsed ||
                    GaugeType == GaugeTypes.TripFuelUsed ||
                    GaugeType == GaugeTypes.TripDefUsed ||
                    GaugeType == GaugeTypes.DefUsed ||
                    GaugeType == GaugeTypes.DefRemaining)
                {
                    // These quantities are always absolute amounts, so they get the volume label
                    // whatever ShowVolume says.
                    return Helper.GetUM(UnitOfMeasures.Volume);
                }
                else if (GaugeType == GaugeTypes.OilTemp ||
                    GaugeType == GaugeTypes.CoolantTemp ||
                    GaugeType == GaugeTypes.ExhaustTemp ||
                    GaugeType == GaugeTypes.TransTemp ||
                    GaugeType == GaugeTypes.OutsideTemp ||
                    GaugeType == GaugeTypes.IntakeTemp ||
                    GaugeType == GaugeTypes.RetarderTemp ||
                    GaugeType == GaugeTypes.DefTemp ||
                    GaugeType == GaugeTypes.DPFIntakeTemp ||
                    GaugeType == GaugeTypes.DPFExhaustTemp ||
                    GaugeType == GaugeTypes.TireTemp)
                {
                    return Helper.GetUM(UnitOfMeasures.Temp);
                }
                else if (GaugeType == GaugeTypes.OilPressure ||
                    GaugeType == GaugeTypes.IntakePressure ||
                    GaugeType == GaugeTypes.AirPressure1 ||
                    GaugeType == GaugeTypes.AirPressure2 ||
                    GaugeType == GaugeTypes.BrakeAppPressure ||
                    GaugeType == GaugeTypes.CoolantPressure ||
                    GaugeType == GaugeTypes.FuelPressure ||
                    GaugeType == GaugeTypes.DPFIntakePressure ||
                    GaugeType == GaugeTypes.TirePressure ||
                    GaugeType == GaugeTypes.CrankcasePressure)
                {
                    return Helper.GetUM(UnitOfMeasures.Pressure);
                }
                else if (GaugeType == GaugeTypes.TotalHours ||
                    GaugeType == GaugeTypes.HoursRemaining ||
                    GaugeType == GaugeTypes.HoursCounter)
                {
                    return Helper.GetUM(UnitOfMeasures.Hours);
                }
                else if (GaugeType == GaugeTypes.BarPressure)
                {
                    return Helper.GetUM(UnitOfMeasures.Barometer);
                }
                else if (GaugeType == GaugeTypes.Battery)
                {
                    return Helper.GetUM(UnitOfMeasures.Volts);
                }
                else
                {
                    // Any gauge type not listed above gets an empty label. The finally block still
                    // restores the setting.
                    return "";
                }
            }
            finally
            {
                // Puts back the value saved before the swap, so the global setting is unchanged
                // after the call.
                App.Settings.Data.Metric = IsMetricTemp;
            }
        }

        /// <summary>
        /// Resolves the 14 stored color names of one palette into colors and assigns them to the
        /// gauge, one awaited lookup at a time. If any lookup throws and TryOnce is true, it resets
        /// that palette's names from Data, calls itself once more with TryOnce false, and then
        /// calls Save. A failure during that second call is caught and ignored, so the recursion
        /// goes only one level deep.
        /// </summary>
        public async Task LoadGaugeColors(bool IsDayColors, Gauge AppGauge, GaugesParameter GaugeParameter, bool TryOnce = true)
        {
            // With no gauge there is nothing to color. The method returns before touching
            // GaugeParameter.
            if (AppGauge == null) return;

            try
            {

                // Day colors read the Day_ names through GetDayColor, and night colors read the
                // Night_ names through GetNightColor. The other palette is left alone.
                if (IsDayColors)
                {

                    // The lookups run in sequence. If one throws, the properties already set keep
                    // their new colors, and the rest keep their old colors until the retry.
                    AppGauge.NameColor = await App.Colors.GetDayColor(GaugeParameter.Day_NameColorName);
                    AppGauge.ValueColor = await App.Colors.GetDayColor(GaugeParameter.Day_ValueColorName);

                    AppGauge.BorderColor = await App.Colors.GetDayColor(GaugeParameter.Day_BordersColorName);
                    AppGauge.RimColor = await App.Colors.GetDayColor(GaugeParameter.Day_RimColorName);
                    AppGauge.ScaleColor = await App.Colors.GetDayColor(GaugeParameter.Day_ScaleColorName);
                    AppGauge.LabelColor = await App.Colors.GetDayColor(GaugeParameter.Day_LabelColorName);
                    AppGauge.TickColor = await App.Colors.GetDayColor(GaugeParameter.Day_TickColorName);
                    AppGauge.KnobColor = await App.Colors.GetDayColor(GaugeParameter.Day_KnobColorName);
                    AppGauge.NeedleBarColor = await App.Colors.GetDayColor(GaugeParameter.Day_NeedleColorName);
                    AppGauge.GoodColor = await App.Colors.GetDayColor(GaugeParameter.Day_GoodColorName);
                    AppGauge.WarningColor = await App.Colors.GetDayColor(GaugeParameter.Day_WarningColorName);
                    AppGauge.ValueWarningColor = await App.Colors.GetDayColor(GaugeParameter.Day_ValueWarningColorName);
                    AppGauge.DangerColor = await App.Colors.GetDayColor(GaugeParameter.Day_DangerColorName);
                    AppGauge.GaugeBackgroundColor = await App.Colors.GetDayColor(GaugeParameter.Day_GaugeBackgroundColorName);

                }
                else
                {

                    AppGauge.NameColor = await App.Colors.GetNightColor(GaugeParameter.Night_NameColorName);
                    AppGauge.ValueColor = await App.Colors.GetNightColor(GaugeParameter.Night_ValueColorName);

                    AppGauge.BorderColor = await App.Colors.GetNightColor(GaugeParameter.Night_BordersColorName);
                    AppGauge.RimColor = await App.Colors.GetNightColor(GaugeParameter.Night_RimColorName);
                    AppGauge.ScaleColor = await App.Colors.GetNightColor(GaugeParameter.Night_ScaleColorName);
                    AppGauge.LabelColor = await App.Colors.GetNightColor(GaugeParameter.Night_LabelColorName);
                    AppGauge.TickColor = await App.Colors.GetNightColor(GaugeParameter.Night_TickColorName);
                    AppGauge.KnobColor = await App.Colors.GetNightColor(GaugeParameter.Night_KnobColorName);
                    AppGauge.NeedleBarColor = await App.Colors.GetNightColor(GaugeParameter.Night_NeedleColorName);
                    AppGauge.GoodColor = await App.Colors.GetNightColor(GaugeParameter.Night_GoodColorName);
                    AppGauge.WarningColor = await App.Colors.GetNightColor(GaugeParameter.Night_WarningColorName);
                    AppGauge.ValueWarningColor = await App.Colors.GetNightColor(GaugeParameter.Night_ValueWarningColorName);
                    AppGauge.DangerColor = await App.Colors.GetNightColor(GaugeParameter.Night_DangerColorName);
                    AppGauge.GaugeBackgroundColor = await App.Colors.GetNightColor(GaugeParameter.Night_GaugeBackgroundColorName);

                }

            }
            catch (Exception exc)
            {
                // Only the first attempt recovers. The recursive call passes false, so a second
                // exception ends in this catch with nothing done.
                if (TryOnce)
                {
                    // Only the palette that failed is reset. The other palette's names in
                    // GaugeParameter stay as they were.
                    ResetGaugeColors(IsDayColors, GaugeParameter);
                    // This reloads the colors from the names just copied from Data, using the same
                    // gauge and palette.
                    await LoadGaugeColors(IsDayColors, AppGauge, GaugeParameter, false);
                    // Save runs after the retry whether or not the retry succeeded, because the
                    // retry swallows its own exception.
                    await Save(false, false);
                }
            }

        }
        /// <summary>
        /// Fills all 28 color names, 14 day and 14 night, by turning App.Colors default colors into
        /// names with GetColorName. LoadGaugeColors later turns these names back into colors.
        /// Unlike ResetGaugeColors, the source here is App.Colors, not this dash's Data.
        /// </summary>
        public void LoadDefaultGaugesColors(GaugesParameter GaugeParameter)
        {

            GaugeParameter.Day_RimColorName = App.Colors.GetColorName(App.Colors.Day_GaugeRim);
            GaugeParameter.Day_NameColorName = App.Colors.GetColorName(App.Colors.Day_GaugeName);
            GaugeParameter.Day_ValueColorName = App.Colors.GetColorName(App.Colors.Day_GaugeValue);
            GaugeParameter.Day_BordersColorName = App.Colors.GetColorName(App.Colors.Day_GaugeBorders);
            GaugeParameter.Day_ScaleColorName = App.Colors.GetColorName(App.Colors.Day_GaugeScale);
            GaugeParameter.Day_LabelColorName = App.Colors.GetColorName(App.Colors.Day_GaugeLabel);
            GaugeParameter.Day_TickColorName = App.Colors.GetColorName(App.Colors.Day_GaugeTick);
            GaugeParameter.Day_KnobColorName = App.Colors.GetColorName(App.Colors.Day_GaugeKnob);
            GaugeParameter.Day_NeedleColorName = App.Colors.GetColorName(App.Colors.Day_GaugeNeedle);
            GaugeParameter.Day_GoodColorName = App.Colors.GetColorName(App.Colors.Day_GaugeGood);
            GaugeParameter.Day_WarningColorName = App.Colors.GetColorName(App.Colors.Day_GaugeWarning);
            GaugeParameter.Day_ValueWarningColorName = App.Colors.GetColorName(App.Colors.Day_GaugeValueWarning);
            GaugeParameter.Day_DangerColorName = App.Colors.GetColorName(App.Colors.Day_GaugeDanger);
            GaugeParameter.Day_GaugeBackgroundColorName = App.Colors.GetColorName(App.Colors.Day_GaugeBackground);

            // The night palette is filled the same way from the Night_ defaults, so both palettes
            // are set in a single call.
            GaugeParameter.Night_RimColorName = App.Colors.GetColorName(App.Colors.Night_GaugeRim);
            GaugeParameter.Night_NameColorName = App.Colors.GetColorName(App.Colors.Night_GaugeName);
            GaugeParameter.Night_ValueColorName = App.Colors.GetColorName(App.Colors.Night_GaugeValue);
            GaugeParameter.Night_BordersColorName = App.Colors.GetColorName(App.Colors.Night_GaugeBorders);
            GaugeParameter.Night_ScaleColorName = App.Colors.GetColorName(App.Colors.Night_GaugeScale);
            GaugeParameter.Night_LabelColorName = App.Colors.GetColorName(App.Colors.Night_GaugeLabel);
            GaugeParameter.Night_TickColorName = App.Colors.GetColorName(App.Colors.Night_GaugeTick);
            GaugeParameter.Night_KnobColorName = App.Colors.GetColorName(App.Colors.Night_GaugeKnob);
            GaugeParameter.Night_NeedleColorName = App.Colors.GetColorName(App.Colors.Night_GaugeNeedle);
            GaugeParameter.Night_GoodColorName = App.Colors.GetColorName(App.Colors.Night_GaugeGood);
            GaugeParameter.Night_WarningColorName = App.Colors.GetColorName(App.Colors.Night_GaugeWarning);
            GaugeParameter.Night_ValueWarningColorName = App.Colors.GetColorName(App.Colors.Night_GaugeValueWarning);
            GaugeParameter.Night_DangerColorName = App.Colors.GetColorName(App.Colors.Night_GaugeDanger);
            GaugeParameter.Night_GaugeBackgroundColorName = App.Colors.GetColorName(App.Colors.Night_GaugeBackground);

        }

        /// <summary>
        /// Copies all 28 day and night color names from TemplateParameter into GaugeParameter.
        /// Strings are immutable, so later changes to one parameter's names do not affect the
        /// other. No other members of GaugeParameter change.
        /// </summary>
        public void LoadTemplateColors(GaugesParameter GaugeParameter, GaugesParameter TemplateParameter)
        {

            GaugeParameter.Day_RimColorName = TemplateParameter.Day_RimColorName;
            GaugeParameter.Day_NameColorName = TemplateParameter.Day_NameColorName;
            GaugeParameter.Day_ValueColorName = TemplateParameter.Day_ValueColorName;
            GaugeParameter.Day_BordersColorName = TemplateParameter.Day_BordersColorName;
            GaugeParameter.Day_ScaleColorName = TemplateParameter.Day_ScaleColorName;
            GaugeParameter.Day_LabelColorName = TemplateParameter.Day_LabelColorName;
            GaugeParameter.Day_TickColorName = TemplateParameter.Day_TickColorName;
            GaugeParameter.Day_KnobColorName = TemplateParameter.Day_KnobColorName;
            GaugeParameter.Day_NeedleColorName = TemplateParameter.Day_NeedleColorName;
            GaugeParameter.Day_GoodColorName = TemplateParameter.Day_GoodColorName;
            GaugeParameter.Day_WarningColorName = TemplateParameter.Day_WarningColorName;
            GaugeParameter.Day_ValueWarningColorName = TemplateParameter.Day_ValueWarningColorName;
            GaugeParameter.Day_DangerColorName = TemplateParameter.Day_DangerColorName;
            GaugeParameter.Day_GaugeBackgroundColorName = TemplateParameter.Day_GaugeBackgroundColorName;

            GaugeParameter.Night_RimColorName = TemplateParameter.Night_RimColorName;
            GaugeParameter.Night_NameColorName = TemplateParameter.Night_NameColorName;
            GaugeParameter.Night_ValueColorName = TemplateParameter.Night_ValueColorName;
            GaugeParameter.Night_BordersColorName = TemplateParameter.Night_BordersColorName;
            GaugeParameter.Night_ScaleColorName = TemplateParameter.Night_ScaleColorName;
            GaugeParameter.Night_LabelColorName = TemplateParameter.Night_LabelColorName;
            GaugeParameter.Night_TickColorName = TemplateParameter.Night_TickColorName;
            GaugeParameter.Night_KnobColorName = TemplateParameter.Night_KnobColorName;
            GaugeParameter.Night_NeedleColorName = TemplateParameter.Night_NeedleColorName;
            GaugeParameter.Night_GoodColorName = TemplateParameter.Night_GoodColorName;
            GaugeParameter.Night_WarningColorName = TemplateParameter.Night_WarningColorName;
            GaugeParameter.Night_ValueWarningColorName = TemplateParameter.Night_ValueWarningColorName;
            GaugeParameter.Night_DangerColorName = TemplateParameter.Night_DangerColorName;
            GaugeParameter.Night_GaugeBackgroundColorName = TemplateParameter.Night_GaugeBackgroundColorName;

        }

        /// <summary>
        /// Resets only the dash-level colors through Dash.InitializeColors for the chosen palette.
        /// Gauge parameter color names are not touched.
        /// </summary>
        public void ResetDashColors(bool IsDayColors)
        {

            //Reload default colors
            Dash.InitializeColors(IsDayColors);

        }

        /// <summary>
        /// Resets both palettes from Data, day first and then night, by calling the single-palette
        /// overload twice.
        /// </summary>
        public void ResetGaugeColors(GaugesParameter GaugeParameter)
        {

            ResetGaugeColors(true, GaugeParameter);
            ResetGaugeColors(false, GaugeParameter);

        }

        /// <summary>
        /// Overwrites one palette's 14 names in GaugeParameter with this dash's Data values. The
        /// other palette's names stay unchanged. LoadGaugeColors relies on this in its catch block
        /// before it retries.
        /// </summary>
        public void ResetGaugeColors(bool IsDayColors, GaugesParameter GaugeParameter)
        {

            //Reset gauge app parameter colors
            if (IsDayColors)
            {

                GaugeParameter.Day_RimColorName = Data.Day_RimColorName;
                GaugeParameter.Day_NameColorName = Data.Day_NameColorName;
                GaugeParameter.Day_ValueColorName = Data.Day_ValueColorName;
                GaugeParameter.Day_BordersColorName = Data.Day_BordersColorName;
                GaugeParameter.Day_ScaleColorName = Data.Day_ScaleColorName;
                GaugeParameter.Day_LabelColorName = Data.Day_LabelColorName;
                GaugeParameter.Day_TickColorName = Data.Day_TickColorName;
                GaugeParameter.Day_KnobColorName = Data.Day_KnobColorName;
                GaugeParameter.Day_NeedleColorName = Data.Day_NeedleColorName;
                GaugeParameter.Day_GoodColorName = Data.Day_GoodColorName;
                GaugeParameter.Day_WarningColorName = Data.Day_WarningColorName;
                GaugeParameter.Day_ValueWarningColorName = Data.Day_ValueWarningColorName;
                GaugeParameter.Day_DangerColorName = Data.Day_DangerColorName;
                GaugeParameter.Day_GaugeBackgroundColorName = Data.Day_GaugeBackgroundColorName;

            }
            else
            {

                GaugeParameter.Night_RimColorName = Data.Night_RimColorName;
                GaugeParameter.Night_NameColorName = Data.Night_NameColorName;
                GaugeParameter.Night_ValueColorName = Data.Night_ValueColorName;
                GaugeParameter.Night_BordersColorName = Data.Night_BordersColorName;
                GaugeParameter.Night_ScaleColorName = Data.Night_ScaleColorName;
                GaugeParameter.Night_LabelColorName = Data.Night_LabelColorName;
                GaugeParameter.Night_TickColorName = Data.Night_TickColorName;
                GaugeParameter.Night_KnobColorName = Data.Night_KnobColorName;
                GaugeParameter.Night_NeedleColorName = Data.Night_NeedleColorName;
                GaugeParameter.Night_GoodColorName = Data.Night_GoodColorName;
                GaugeParameter.Night_WarningColorName = Data.Night_WarningColorName;
                GaugeParameter.Night_ValueWarningColorName = Data.Night_ValueWarningColorName;
                GaugeParameter.Night_DangerColorName = Data.Night_DangerColorName;
                GaugeParameter.Night_GaugeBackgroundColorName = Data.Night_GaugeBackgroundColorName;

            }

        }

        /// <summary>
        /// Checks the four ranges in a fixed order: danger low, danger high, warning low, warning
        /// high. In full mode, the first range whose Show is true, whose Shown is false, whose
        /// IsShowAlert is true and whose warm-up has passed shows its alert. The range is then
        /// marked Shown and the method returns true, so at most one alert appears per call. In
        /// preview mode, IsShowAlert and warm-up are ignored. Each pending range updates the gauge
        /// to that range's Value and shows its alert in turn, and no range state changes. The
        /// method returns whether any alert was shown.
        /// </summary>
        public async Task<bool> CheckRanges(Gauge DashGauge, bool ShowFullAlert = true)
        {

            bool RetVal = false;
            bool AlertShown = false;
            string GaugeName = DashGauge.DisplayName;
            // Integer division truncates. For example, a difference of 59999 becomes 59, which
            // does not yet meet a WarmUpTime of 60. In preview mode, long.MaxValue is used, and
            // the !ShowFullAlert clause short-circuits the check anyway.
            long EngineWarmUpTime = ShowFullAlert ? Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000 : long.MaxValue;

            // Show enables the range. Shown stops the same range from alerting again once full
            // mode has shown it.
            if (DashGauge.DangerLowRange.Show && !DashGauge.DangerLowRange.Shown)
            {

                // Preview mode always enters this block for a pending range. Before the dialog, it
                // redraws the gauge with the range's own Value so the alert colors can be seen.
                if (!ShowFullAlert || (DashGauge.DangerLowRange.IsShowAlert && EngineWarmUpTime >= DashGauge.DangerLowRange.WarmUpTime))
                {

                    //Change background color
                    if (!ShowFullAlert) DashGauge.Update(DashGauge.DangerLowRange.Value, DashGauge.DangerLowRange.Value.ToString(), true);

                    //Show alert
                    RetVal = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Danger, DashGauge.DangerLowRange.Alert);
                    // Only preview mode reads AlertShown, because full mode returns directly
                    // below.
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        // Shown is set so the next call moves past this range. Show takes the
                        // dialog result, so a false result also makes the Show check skip this
                        // range from then on.
                        DashGauge.DangerLowRange.Shown = true;
                        DashGauge.DangerLowRange.Show = RetVal;
                        // Returning here leaves the later ranges for a later call, so full mode
                        // never stacks two dialogs.
                        return true;
                    }

                }
            }

            // Danger high follows the same rules as danger low. It is reached in full mode only
            // when danger low showed nothing on this call.
            if (DashGauge.DangerHighRange.Show && !DashGauge.DangerHighRange.Shown)
            {

                if (!ShowFullAlert || (DashGauge.DangerHighRange.IsShowAlert && EngineWarmUpTime >= DashGauge.DangerHighRange.WarmUpTime))
                {

                    //Change background color
                    if (!ShowFullAlert) DashGauge.Update(DashGauge.DangerHighRange.Value, DashGauge.DangerHighRange.Value.ToString(), true);

                    //Show alert
                    RetVal = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Danger, DashGauge.DangerHighRange.Alert);
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        DashGauge.DangerHighRange.Shown = true;
                        DashGauge.DangerHighRange.Show = RetVal;
                        return true;
                    }

                }

            }

            // Warning ranges come after both danger ranges, so a pending danger alert takes
            // priority in full mode.
            if (DashGauge.WarningLowRange.Show && !DashGauge.WarningLowRange.Shown)
            {

                if (!ShowFullAlert || (DashGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= DashGauge.WarningLowRange.WarmUpTime))
                {

                    //Change background color
                    if (!ShowFullAlert) DashGauge.Update(DashGauge.WarningLowRange.Value, DashGauge.WarningLowRange.Value.ToString(), true);

                    //Show alert
                    RetVal = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Warning, DashGauge.WarningLowRange.Alert);
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        DashGauge.WarningLowRange.Shown = true;
                        DashGauge.WarningLowRange.Show = RetVal;
                        return true;
                    }

                }

            }

            // Warning high is the last range. It uses the same warning label as warning low.
            if (DashGauge.WarningHighRange.Show && !DashGauge.WarningHighRange.Shown)
            {

                if (!ShowFullAlert || (DashGauge.WarningHighRange.IsShowAlert && EngineWarmUpTime >= DashGauge.WarningHighRange.WarmUpTime))
                {

                    //Change background color
                    if (!ShowFullAlert) DashGauge.Update(DashGauge.WarningHighRange.Value, DashGauge.WarningHighRange.Value.ToString(), true);

                    //Show alert
                    RetVal = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Warning, DashGauge.WarningHighRange.Alert);
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        DashGauge.WarningHighRange.Shown = true;
                        DashGauge.WarningHighRange.Show = RetVal;
                        return true;
                    }

                }

            }

            // Full mode reaches this line only when no alert was shown, so it returns false.
            // Preview mode reports whether at least one alert appeared.
            return ShowFullAlert ? false : AlertShown;

        }

        /// <summary>
        /// The title is built as gauge name, a dash and the range label. The message template's
        /// #GaugeName# and #Range# placeholders are filled in. A device notification is posted
        /// first, and then a yes/no dialog is shown with the duration, repeat count, audio file,
        /// volume and text-to-speech settings taken from Alert. The dialog result is returned.
        /// </summary>
        private async Task<bool> ShowRangeAlert(string GaugeName, string RangeAlert, Audio.Alert Alert)
        {

            string Title = GaugeName + " - " + RangeAlert;
            string Message = Language.Base.Dash_View_RangeAlert.Replace("#GaugeName#", GaugeName).Replace("#Range#", RangeAlert);
            App.DeviceHelper.ShowNotification(Title, Message);

            // The continue text is appended after the notification is sent, so only the dialog
            // shows it.
            Message += Language.Base.Dash_View_AlertContinue;

            // The speech text is built from Alert's own TTSText template and the gauge name.
            string TTSText = Alert.GetTTSText(GaugeName, Alert.TTSText);

            return await App.Alert.ShowConfirmAlertYesNo(Title, Message, Alert.AlertDuration, Alert.AlertCount, Alert.File, Alert.AudioVolume, TTSText, Alert.Pitch, Alert.TTSVolume);

        }

        /// <summary>
        /// Updates the fault icon from the vehicle's fault availability and the two fault flags,
        /// then checks the danger low range (stop fault) before the warning low range (warning
        /// fault). In full mode, the fault flags do not affect whether an alert shows. The usual
        /// Show, Shown, IsShowAlert and warm-up rules apply, and at most one alert appears per
        /// call. This method titles alerts with GaugeName, where CheckRanges uses DisplayName.
        /// </summary>
        public async Task<bool> ShowEngineAlerts(Gauge BFGauge, bool ShowFullAlert = true, bool IsWarningFault = true, bool IsStopFault = true)
        {

            bool RetVal = false;
            bool AlertShown = false;

            //Update color
            BFGauge.UpdateAlertIcon(!App.Vehicle.IsFaultsNotAvailable, IsWarningFault, IsStopFault, false, true);

            // In preview mode, long.MaxValue makes every warm-up comparison below pass.
            long EngineWarmUpTime = ShowFullAlert ? Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000 : long.MaxValue;

            if (BFGauge.DangerLowRange.Show && !BFGauge.DangerLowRange.Shown)
            {

                // In preview mode, a pending stop-fault range shows when IsStopFault is true. It
                // also shows when IsStopFault is false but IsShowAlert is true, because the
                // warm-up value is long.MaxValue. In full mode, only the second clause can pass.
                if ((!ShowFullAlert && IsStopFault) ||
                    (BFGauge.DangerLowRange.IsShowAlert && EngineWarmUpTime >= BFGauge.DangerLowRange.WarmUpTime))
                {

                    string Title = BFGauge.GaugeName + " - " + Language.Base.Gauges_Common_StopFault;
                    // The #Fault# placeholder takes the stop-fault label, and the same label
                    // appears in the title after the gauge name.
                    string Message = Language.Base.Dash_View_EngineAlert.Replace("#Fault#", Language.Base.Gauges_Common_StopFault);
                    RetVal = await ShowAlert(Title, Message, BFGauge.DangerLowRange.Alert);
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        // As in CheckRanges, the range is marked Shown and keeps Show only if the
                        // dialog returned true.
                        BFGauge.DangerLowRange.Shown = true;
                        BFGauge.DangerLowRange.Show = RetVal;
                        return true;
                    }

                }

            }

            // The warning-fault check follows the same two-clause rule, with IsWarningFault in
            // place of IsStopFault.
            if (BFGauge.WarningLowRange.Show && !BFGauge.WarningLowRange.Shown)
            {

                if ((!ShowFullAlert && IsWarningFault) ||
                    (BFGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= BFGauge.WarningLowRange.WarmUpTime))
                {

                    string Title = BFGauge.GaugeName + " - " + Language.Base.Gauges_Common_WarningFault;
                    string Message = Language.Base.Dash_View_EngineAlert.Replace("#Fault#", Language.Base.Gauges_Common_WarningFault);
                    RetVal = await ShowAlert(Title, Message, BFGauge.WarningLowRange.Alert);
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        BFGauge.WarningLowRange.Shown = true;
                        BFGauge.WarningLowRange.Show = RetVal;
                        return true;
                    }

                }

            }

            // Full mode returns false here because any shown alert has already returned true.
            // Preview mode returns whether either alert was shown.
            return ShowFullAlert ? false : AlertShown;

        }

        /// <summary>
        /// Drives the regen indicator. The icon's first flag is true while regen is inactive and
        /// the second while it is active. Only the warning low range can alert, using fixed regen
        /// title and message texts rather than the gauge name.
        /// </summary>
        public async Task<bool> ShowRegenAlert(Gauge BFGauge, bool ShowFullAlert = true)
        {

            bool RetVal = false;
            bool AlertShown = false;

            //Update color
            BFGauge.UpdateAlertIcon(!App.Vehicle.IsRegenActive, App.Vehicle.IsRegenActive, false, false, true);

            long EngineWarmUpTime = ShowFullAlert ? Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000 : long.MaxValue;

            if (BFGauge.WarningLowRange.Show && !BFGauge.WarningLowRange.Shown)
            {

                // Preview mode shows any pending warning without checking IsShowAlert or warm-up.
                // Full mode needs IsShowAlert and at least WarmUpTime of run time.
                if (!ShowFullAlert || (BFGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= BFGauge.WarningLowRange.WarmUpTime))
                {

                    RetVal = await ShowAlert(Language.Base.Dash_View_RegenAlert, Language.Base.Dash_View_RegenAlertWarning, BFGauge.WarningLowRange.Alert);
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        // Marking Shown means the regen warning appears at most once until Shown
                        // is cleared. A false dialog result also clears Show.
                        BFGauge.WarningLowRange.Shown = true;
                        BFGauge.WarningLowRange.Show = RetVal;
                        return true;
                    }

                }

            }

            // The return follows the same rule as the other alert methods: false after a full-mode
            // pass with no alert, otherwise whether preview showed one.
            return ShowFullAlert ? false : AlertShown;

        }

        /// <summary>
        /// Drives the retarder indicator the same way as regen, using
        /// App.Vehicle.IsRetarderDisengaged for the icon flags. Only the warning low range can
        /// alert, with fixed retarder texts.
        /// </summary>
        public async Task<bool> ShowRetarderAlert(Gauge BFGauge, bool ShowFullAlert = true)
        {

            bool RetVal = false;
            bool AlertShown = false;

            //Update color
            BFGauge.UpdateAlertIcon(!App.Vehicle.IsRetarderDisengaged, App.Vehicle.IsRetarderDisengaged, false, false, true);

            long EngineWarmUpTime = ShowFullAlert ? Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000 : long.MaxValue;

            if (BFGauge.WarningLowRange.Show && !BFGauge.WarningLowRange.Shown)
            {

                // The gating matches ShowRegenAlert. In preview mode, the pending warning shows
                // regardless of IsShowAlert and warm-up.
                if (!ShowFullAlert || (BFGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= BFGauge.WarningLowRange.WarmUpTime))
                {

                    RetVal = await ShowAlert(Language.Base.Dash_View_RetarderAlert, Language.Base.Dash_View_RetarderAlertWarning, BFGauge.WarningLowRange.Alert);
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        // A false dialog result leaves Show false, so this warning stays off on
                        // later calls.
                        BFGauge.WarningLowRange.Shown = true;
                        BFGauge.WarningLowRange.Show = RetVal;
                        return true;
                    }

                }

            }

            return ShowFullAlert ? false : AlertShown;

        }

        /// <summary>
        /// Drives the tire pressure indicator. The good, warning and danger flags pass straight to
        /// the icon, and the method then checks danger low before warning low. In preview mode,
        /// IsTPMSDanger and IsTPMSWarning act like the fault flags in ShowEngineAlerts. In full
        /// mode, they only color the icon.
        /// </summary>
        public async Task<bool> ShowTPMSAlerts(Gauge BFGauge, bool ShowFullAlert = true,
            bool IsTPMSGood = true, bool IsTPMSWarning = true, bool IsTPMSDanger = true)
        {

            bool RetVal = false;
            bool AlertShown = false;

            //Update color
            BFGauge.UpdateAlertIcon(IsTPMSGood, IsTPMSWarning, IsTPMSDanger, false, true);

            long EngineWarmUpTime = ShowFullAlert ? Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000 : long.MaxValue;

            if (BFGauge.DangerLowRange.Show && !BFGauge.DangerLowRange.Shown)
            {

                // In preview mode with IsTPMSDanger true, a pending danger range always shows.
                // With the flag false, it shows only when IsShowAlert is true, since warm-up is
                // long.MaxValue.
                if ((!ShowFullAlert && IsTPMSDanger) ||
                    (BFGauge.DangerLowRange.IsShowAlert && EngineWarmUpTime >= BFGauge.DangerLowRange.WarmUpTime))
                {

                    RetVal = await ShowAlert(Language.Base.Dash_View_TPMSAlertDanger, Language.Base.Dash_View_TPMSAlertDangerText, BFGauge.DangerLowRange.Alert);
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        // A full-mode danger alert is recorded and ends the call, so a pending
                        // warning waits for the next call.
                        BFGauge.DangerLowRange.Shown = true;
                        BFGauge.DangerLowRange.Show = RetVal;
                        return true;
                    }

                }
            }

            if (BFGauge.WarningLowRange.Show && !BFGauge.WarningLowRange.Shown)
            {

                // The warning check mirrors the danger check, with IsTPMSWarning as the preview
                // flag.
                if ((!ShowFullAlert && IsTPMSWarning) ||
                    (BFGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= BFGauge.WarningLowRange.WarmUpTime))
                {

                    RetVal = await ShowAlert(Language.Base.Dash_View_TPMSAlertWarning, Language.Base.Dash_View_TPMSAlertWarningText, BFGauge.WarningLowRange.Alert);
                    AlertShown = true;
                    if (ShowFullAlert)
                    {
                        BFGauge.WarningLowRange.Shown = true;
                        BFGauge.WarningLowRange.Show = RetVal;
                        return true;
                    }

                }

            }

            // Preview mode can show both tire alerts in one call and returns true if either
            // appeared. Full mode returns false here only when neither was shown.
            return ShowFullAlert ? false : AlertShown;

        }

        #endregion
    }

    #endregion

}
