/*
 * Rescales dashboard gauge ranges between the US and metric unit systems. UpdateMetricGauges
 * dispatches on gauge type: some gauges are only flagged as unit-aware, the speedometer is handled
 * inline, and temperature and pressure gauges go through SetTempRanges or SetPressureRanges with
 * per-gauge default bounds and tick spacings. Each path either loads defaults or converts the
 * values already stored into the other unit system, using the Get*Range helpers, which convert,
 * round to a whole number and snap through GetRangeValue. SetIntervals must run while the gauge
 * still holds its old bounds, because it keeps the tick count across the new span. Start_Interval
 * and Start_Offset are class fields used as scratch between these steps, and UpdateMetric only
 * copies the app's Metric setting onto the gauges.
 */
using System;
using System.Linq;
using static FennoVan.BfVehicleDash;

namespace FennoVan
{
    public partial class BfVehicleDash
    {
        /// <summary>
        /// Works on the passed gauge through ref and returns it. SetGauge true only sets
        /// IsMetricGauge. With SetGauge false, the speedometer, temperature and pressure gauges
        /// also get their bounds, bands and tick spacing rewritten for the unit system in
        /// GaugeParameter.IsMetric. SetDefaults chooses between loading built-in defaults and
        /// converting the stored values, which are treated as being in the opposite unit system.
        /// </summary>
        private GaugesParameter UpdateMetricGauges(ref GaugesParameter GaugeParameter, bool SetDefaults, bool SetGauge)
        {
            switch (GaugeParameter.GaugeType)
            {
                // These gauges are only marked as unit-aware. No range or tick value is touched
                // for them, whatever SetDefaults and SetGauge say.
                case GaugeTypes.Odometer:
                case GaugeTypes.TripDistance:
                case GaugeTypes.DistanceToEmpty:
                case GaugeTypes.CruiseSetSpeed:
                case GaugeTypes.FuelRemaining:
                case GaugeTypes.FuelUsed:
                case GaugeTypes.AvgFuelEcon:
                case GaugeTypes.InstFuelEcon:
                case GaugeTypes.TripFuelEcon:
                case GaugeTypes.EngineTorque:
                case GaugeTypes.DriverTorque:
                case GaugeTypes.TripFuelUsed:
                case GaugeTypes.TripMeter:
                case GaugeTypes.TripDefUsed:
                case GaugeTypes.TripDefEcon:
                case GaugeTypes.DefUsed:
                case GaugeTypes.DefEconomy:
                case GaugeTypes.DefRemaining:
                case GaugeTypes.DefDistRemaining:
                case GaugeTypes.TireTemp:
                case GaugeTypes.TirePressure:
                case GaugeTypes.TripDistRemaining:
                case GaugeTypes.TripDefDistRemaining:
                case GaugeTypes.MilesCounter:
                case GaugeTypes.Horsepower:
                    GaugeParameter.IsMetricGauge = true;
                    break;
                case GaugeTypes.Speedometer:
                    // US ticks are 10 major and 5 minor, metric ticks are 20 and 5. Nothing below
                    // the flag runs when SetGauge is true.
                    GaugeParameter.IsMetricGauge = true;
                    if (!SetGauge)
                    {
                        if (!GaugeParameter.IsMetric)
                        {
                            GaugeParameter.Interval = 10;
                            GaugeParameter.SubInterval = 5;

                            // The US defaults are stored as plain numbers, 0 to 90 with danger
                            // from 80, without conversion or snapping.
                            if (SetDefaults)
                            {

                                GaugeParameter.StartPoint = 0;
                                GaugeParameter.EndPoint = 90;
                                GaugeParameter.GoodRange = 0;
                                GaugeParameter.WarningLowRange.Value = App.ID.NotSet;
                                GaugeParameter.WarningHighRange.Value = Speedometer_WarningHigh;
                                GaugeParameter.DangerLowRange.Value = App.ID.NotSet;
                                GaugeParameter.DangerHighRange.Value = 80;
                            }
                            else
                            {
                                // Each stored value goes through GetSpeedRange, which converts
                                // with Const.KphToMph, rounds to a whole number and snaps away
                                // from zero. The bounds snap to multiples of 10 and GoodRange to
                                // 5, while the warning and danger marks (interval 0) are only
                                // rounded; App.ID.NotSet passes through unchanged.
                                GaugeParameter.StartPoint = GetSpeedRange(GaugeParameter.StartPoint);
                                GaugeParameter.EndPoint = GetSpeedRange(GaugeParameter.EndPoint);
                                GaugeParameter.GoodRange = GetSpeedRange(GaugeParameter.GoodRange, 5);
                                GaugeParameter.WarningLowRange.Value = GetSpeedRange(GaugeParameter.WarningLowRange.Value, 0);
                                GaugeParameter.WarningHighRange.Value = GetSpeedRange(GaugeParameter.WarningHighRange.Value, 0);
                                GaugeParameter.DangerLowRange.Value = GetSpeedRange(GaugeParameter.DangerLowRange.Value, 0);
                                GaugeParameter.DangerHighRange.Value = GetSpeedRange(GaugeParameter.DangerHighRange.Value, 0);

                                // C# % keeps the sign of the dividend, so a start of 5 pushes
                                // EndPoint up by 5 and a start of -5 pulls it down by 5. Either
                                // way, EndPoint minus StartPoint stays a multiple of the 10-unit
                                // major tick.
                                Start_Offset = GaugeParameter.StartPoint % 10;
                                if (Start_Offset != 0)
                                {
                                    GaugeParameter.EndPoint = GaugeParameter.EndPoint + Start_Offset;
                                }
                            }
                        }
                        else
                        {
                            GaugeParameter.Interval = 20;
                            GaugeParameter.SubInterval = 5;

                            if (SetDefaults)
                            {
                                // The US default figures are converted with Const.MphToKph.
                                // StartPoint and EndPoint snap to the 20 grid, and the remaining
                                // marks snap to 5 and are raised to at least the new StartPoint,
                                // since IsMaxValue is true with StartPoint as the limit. Unset
                                // bands keep App.ID.NotSet.
                                GaugeParameter.StartPoint = GetMetricSpeedRange(0, App.ID.NotSet, true, 20);
                                GaugeParameter.EndPoint = GetMetricSpeedRange(90, App.ID.NotSet, true, 20);
                                GaugeParameter.GoodRange = GetMetricSpeedRange(0, GaugeParameter.StartPoint, true, 5);
                                GaugeParameter.WarningLowRange.Value = GetMetricSpeedRange(App.ID.NotSet, GaugeParameter.StartPoint, true, 5);
                                GaugeParameter.WarningHighRange.Value = GetMetricSpeedRange(Speedometer_WarningHigh, GaugeParameter.StartPoint, true, 5);
                                GaugeParameter.DangerLowRange.Value = GetMetricSpeedRange(App.ID.NotSet, GaugeParameter.StartPoint, true, 5);
                                GaugeParameter.DangerHighRange.Value = GetMetricSpeedRange(80, GaugeParameter.StartPoint, true, 5);
                            }
                            else
                            {
                                // StartPoint and EndPoint are written first, because the later
                                // calls clamp against them. Low marks are floored at StartPoint,
                                // high marks are capped at EndPoint (IsMaxValue false), and with
                                // interval 0 the marks are only rounded to whole numbers.
                                GaugeParameter.StartPoint = GetMetricSpeedRange(GaugeParameter.StartPoint, App.ID.NotSet, true, 20);
                                GaugeParameter.EndPoint = GetMetricSpeedRange(GaugeParameter.EndPoint, App.ID.NotSet, true, 20);
                                GaugeParameter.GoodRange = GetMetricSpeedRange(GaugeParameter.GoodRange, GaugeParameter.StartPoint, true, 5);
                                GaugeParameter.WarningLowRange.Value = GetMetricSpeedRange(GaugeParameter.WarningLowRange.Value, GaugeParameter.StartPoint, true, 0);
                                GaugeParameter.WarningHighRange.Value = GetMetricSpeedRange(GaugeParameter.WarningHighRange.Value, GaugeParameter.EndPoint, false, 0);
                                GaugeParameter.DangerLowRange.Value = GetMetricSpeedRange(GaugeParameter.DangerLowRange.Value, GaugeParameter.StartPoint, true, 0);
                                GaugeParameter.DangerHighRange.Value = GetMetricSpeedRange(GaugeParameter.DangerHighRange.Value, GaugeParameter.EndPoint, false, 0);
                            }

                            // Unlike the US side, this alignment runs after both the default and
                            // the converted branch. It keeps the span a multiple of the 20-unit
                            // major tick.
                            Start_Offset = GaugeParameter.StartPoint % 20;
                            if (Start_Offset != 0)
                            {
                                GaugeParameter.EndPoint = GaugeParameter.EndPoint + Start_Offset;
                            }
                        }
                    }
                    break;
                case GaugeTypes.CoolantTemp:
                    // The arguments after the demo value are, in order: start, end, good, low
                    // warning, high warning, low danger, high danger, US major and minor tick,
                    // then metric major and minor tick. The US path stores them as given, and the
                    // metric path converts them with Helper.FarenheitToCelcius.
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_CoolantTemp, 0, 270, 0, App.ID.NotSet, CoolantTemp_WarningHigh, App.ID.NotSet, CoolantTemp_DangerHigh, Temp_Interval, Temp_SubInterval, Temp_IntervalMetric, Temp_SubIntervalMetric);
                    break;
                case GaugeTypes.OilTemp:
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_OilTemp, 0, 300, 0, App.ID.NotSet, 250, App.ID.NotSet, 280, Temp_Interval, Temp_SubInterval, Temp_IntervalMetric, Temp_SubIntervalMetric);
                    break;
                case GaugeTypes.TransTemp:
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_TransTemp, 0, 300, 0, App.ID.NotSet, 250, App.ID.NotSet, 280, Temp_Interval, Temp_SubInterval, Temp_IntervalMetric, Temp_SubIntervalMetric);
                    break;
                case GaugeTypes.ExhaustTemp:
                    // Exhaust uses fixed tick spacings of 200 and 100 on the US side and 100 and
                    // 50 on the metric side. Because 200 is a multiple of 10, SetTempRanges still
                    // snaps its start to the finer 10 grid.
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_ExhaustTemp, 0, 1600, 0, App.ID.NotSet, App.ID.NotSet, App.ID.NotSet, 1200, 200, 100, 100, 50);
                    break;
                case GaugeTypes.RetarderTemp:
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_RetarderTemp, 0, 200, 0, App.ID.NotSet, RetarderTemp_WarningHigh, App.ID.NotSet, RetarderTemp_DangerHigh, 20, 5, 10, 5);
                    break;
                case GaugeTypes.IntakeTemp:
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_IntakeTemp, -20, 250, 0, -20, 200, App.ID.NotSet, IntakeTemp_DangerHigh, Temp_Interval, Temp_SubInterval, Temp_IntervalMetric, Temp_SubIntervalMetric);
                    break;
                case GaugeTypes.DefTemp:
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_DefTemp, 0, RetarderTemp_WarningHigh, 0, App.ID.NotSet, 120, App.ID.NotSet, DefTemp_DangerHigh, 20, 10, 10, 5);
                    break;
                case GaugeTypes.DPFIntakeTemp:
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_DPFIntakeTemp, 0, 1400, 0, App.ID.NotSet, DPFIntakeTemp_WarningHigh, App.ID.NotSet, 1000, 200, 100, 100, 50);
                    break;
                case GaugeTypes.DPFExhaustTemp:
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_DPFExhaustTemp, 0, 1600, 0, App.ID.NotSet, 1000, App.ID.NotSet, 1200, 200, 100, 100, 50);
                    break;
                case GaugeTypes.OutsideTemp:
                    SetTempRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_AmbientTemp, -20, DefTemp_DangerHigh, OutsideTemp_Good, 0, 100, -20, 120, 20, 5, 10, 5);
                    break;
                case GaugeTypes.OilPressure:
                    // The pressure arguments follow the temperature order, then add two
                    // multipliers: Conversion for the US path and ConversionMetric for the metric
                    // path. For oil pressure, the US defaults are 0 to 100 with good 20, low
                    // warning 10, high warning 60, low danger 0 and high danger 80, ticks 20 and
                    // 5, and metric ticks 100 and 50.
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_OilPressure, 0, 100, 20, 10, 60, 0, 80, 20, 5, 100, 50, Const.KpaToPsi, Const.PsiToKpa);
                    break;
                case GaugeTypes.FuelPressure:
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_FuelPressure, 0, 100, FuelPressure_Good, 25, App.ID.NotSet, 0, App.ID.NotSet, 20, 5, 100, 50, Const.KpaToPsi, Const.PsiToKpa);
                    break;
                case GaugeTypes.IntakePressure:
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_IntakePressure, 0, 70, 0, App.ID.NotSet, App.ID.NotSet, App.ID.NotSet, App.ID.NotSet, 10, 5, 100, 20, Const.KpaToPsi, Const.PsiToKpa);
                    break;
                case GaugeTypes.CoolantPressure:
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_CoolantPressure, 0, 40, 5, 2, 20, 0, 30, 5, 0, 50, 10, Const.KpaToPsi, Const.PsiToKpa);
                    break;
                case GaugeTypes.CrankcasePressure:
                    // The crankcase ticks of 1 and 5 are not multiples of 10, so SetPressureRanges
                    // uses them directly as Start_Interval. A negative start snaps further from
                    // zero in GetRangeValue.
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_CrankcasePressure, -1, 8, -1, App.ID.NotSet, 4, App.ID.NotSet, 6, 1, 0, 5, 1, Const.KpaToPsi, Const.PsiToKpa);
                    break;
                case GaugeTypes.BrakeAppPressure:
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_BrakeAppPressure, 0, 120, 0, App.ID.NotSet, App.ID.NotSet, App.ID.NotSet, App.ID.NotSet, 20, 5, 100, 50, Const.KpaToPsi, Const.PsiToKpa);
                    break;
                case GaugeTypes.AirPressure1:
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_BrakePrimaryPressure, 0, 160, 60, App.ID.NotSet, App.ID.NotSet, 0, App.ID.NotSet, 20, 5, 200, 50, Const.KpaToPsi, Const.PsiToKpa);
                    break;
                case GaugeTypes.AirPressure2:
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_BrakeSecondaryPressure, 0, 160, 60, App.ID.NotSet, App.ID.NotSet, 0, App.ID.NotSet, 20, 5, 200, 50, Const.KpaToPsi, Const.PsiToKpa);
                    break;
                case GaugeTypes.DPFIntakePressure:
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_DPFIntakePressure, 0, 10, 0, App.ID.NotSet, 5, App.ID.NotSet, 8, 1, 0.1, 10, 1, Const.KpaToPsi, Const.PsiToKpa);
                    break;
                case GaugeTypes.BarPressure:
                    // Barometric pressure swaps in the HpaToInHg pair of multipliers in place of
                    // the kPa/psi defaults. Its start and its low danger both come from
                    // BarPressure_DangerLow.
                    SetPressureRanges(ref GaugeParameter, SetDefaults, SetGauge, Vehicle.Demo_BarPressure, BarPressure_DangerLow, 32, BarPressure_Good, BarPressure_WarningLow, BarPressure_WarningHigh, BarPressure_DangerLow, App.ID.NotSet, 1, 0.1, 20, 5, Const.HpaToInHg, Const.InHgToHpa);

                    // Display precision is set after the helper returns, so it is applied even
                    // when SetGauge is true: two decimals on the US side and none on the metric
                    // side.
                    if (!GaugeParameter.IsMetric)
                    {
                        GaugeParameter.Decimals = 2;
                    }
                    else
                    {
                        GaugeParameter.Decimals = 0;
                    }
                    break;
            }

            return GaugeParameter;
        }

        /// <summary>
        /// Shared by every temperature case in UpdateMetricGauges. It sets IsMetricGauge, then
        /// stops if SetGauge is true. When converting, the order is fixed: compute the converted
        /// bounds, call SetIntervals while GaugeParameter still holds the old bounds and spacing,
        /// then overwrite the stored values using the new Interval.
        /// </summary>
        private void SetTempRanges(ref GaugesParameter GaugeParameter, bool SetDefaults, bool SetGauge, double Demo_Temp, double Temp_Start, double Temp_End, double Temp_Good, double Temp_WarningLow, double Temp_WarningHigh, double Temp_DangerLow, double Temp_DangerHigh, double Temp_Interval, double Temp_SubInterval, double Temp_IntervalMetric, double Temp_SubIntervalMetric)
        {
            GaugeParameter.IsMetricGauge = true;

            if (SetGauge)
            {
                return;
            }

            if (!GaugeParameter.IsMetric)
            {
                // Start_Interval is the grid for StartPoint and GoodRange. A major tick that is a
                // multiple of 10 is replaced by 10, so with a 20 or 200 tick the start can still
                // land on 10 or 30. Other ticks, such as 5, are used as they are.
                if (Temp_Interval % 10 == 0)
                {
                    Start_Interval = 10;
                }
                else
                {
                    Start_Interval = Temp_Interval;
                }

                // The US defaults are stored exactly as passed, with no snapping and no
                // Start_Offset alignment.
                if (SetDefaults)
                {
                    GaugeParameter.Interval = Temp_Interval;
                    GaugeParameter.SubInterval = Temp_SubInterval;

                    GaugeParameter.StartPoint = Temp_Start;
                    GaugeParameter.EndPoint = Temp_End;
                    GaugeParameter.GoodRange = Temp_Good;
                    GaugeParameter.WarningLowRange.Value = Temp_WarningLow;
                    GaugeParameter.WarningHighRange.Value = Temp_WarningHigh;
                    GaugeParameter.DangerLowRange.Value = Temp_DangerLow;
                    GaugeParameter.DangerHighRange.Value = Temp_DangerHigh;
                }
                else
                {
                    // These locals only size the new ticks. The end is snapped with the old major
                    // tick Temp_Interval, while the stored EndPoint below uses the Interval that
                    // SetIntervals produces.
                    double StartPoint = GetTempRange(GaugeParameter.StartPoint, Start_Interval);
                    double EndPoint = GetTempRange(GaugeParameter.EndPoint, Temp_Interval);

                    SetIntervals(ref GaugeParameter, StartPoint, EndPoint);

                    // This converts from the stored StartPoint, which is still unchanged at this
                    // point. GoodRange snaps to Start_Interval, and the four marks (interval 0)
                    // are only rounded to whole degrees.
                    GaugeParameter.StartPoint = GetTempRange(GaugeParameter.StartPoint, Start_Interval);
                    GaugeParameter.EndPoint = GetTempRange(GaugeParameter.EndPoint, GaugeParameter.Interval);
                    GaugeParameter.GoodRange = GetTempRange(GaugeParameter.GoodRange, Start_Interval);
                    GaugeParameter.WarningLowRange.Value = GetTempRange(GaugeParameter.WarningLowRange.Value, 0);
                    GaugeParameter.WarningHighRange.Value = GetTempRange(GaugeParameter.WarningHighRange.Value, 0);
                    GaugeParameter.DangerLowRange.Value = GetTempRange(GaugeParameter.DangerLowRange.Value, 0);
                    GaugeParameter.DangerHighRange.Value = GetTempRange(GaugeParameter.DangerHighRange.Value, 0);

                    // With Interval 20 and StartPoint 50, the offset is 10 and an EndPoint of 300
                    // becomes 310. The 260-degree span then holds 13 whole major ticks.
                    Start_Offset = GaugeParameter.StartPoint % (GaugeParameter.Interval);
                    if (Start_Offset != 0)
                    {
                        GaugeParameter.EndPoint = GaugeParameter.EndPoint + Start_Offset;
                    }
                }
            }
            else
            {
                // This is the same Start_Interval rule, applied to the metric major tick.
                if (Temp_IntervalMetric % 10 == 0)
                {
                    Start_Interval = 10;
                }
                else
                {
                    Start_Interval = Temp_IntervalMetric;
                }

                if (SetDefaults)
                {
                    GaugeParameter.Interval = Temp_IntervalMetric;
                    GaugeParameter.SubInterval = Temp_SubIntervalMetric;

                    // StartPoint snaps to Start_Interval and EndPoint to the metric major tick.
                    // The bands then snap to the metric minor tick, with low marks floored at the
                    // new StartPoint and high marks capped at the new EndPoint.
                    GaugeParameter.StartPoint = GetMetricTempRange(Temp_Start, App.ID.NotSet, true, Start_Interval);
                    GaugeParameter.EndPoint = GetMetricTempRange(Temp_End, App.ID.NotSet, true, Temp_IntervalMetric);
                    GaugeParameter.GoodRange = GetMetricTempRange(Temp_Good, GaugeParameter.StartPoint, true, Temp_SubIntervalMetric);
                    GaugeParameter.WarningLowRange.Value = GetMetricTempRange(Temp_WarningLow, GaugeParameter.StartPoint, true, Temp_SubIntervalMetric);
                    GaugeParameter.WarningHighRange.Value = GetMetricTempRange(Temp_WarningHigh, GaugeParameter.EndPoint, false, Temp_SubIntervalMetric);
                    GaugeParameter.DangerLowRange.Value = GetMetricTempRange(Temp_DangerLow, GaugeParameter.StartPoint, true, Temp_SubIntervalMetric);
                    GaugeParameter.DangerHighRange.Value = GetMetricTempRange(Temp_DangerHigh, GaugeParameter.EndPoint, false, Temp_SubIntervalMetric);
                }
                else
                {
                    // This follows the US order: converted locals first, SetIntervals on the old
                    // values, then overwrites. StartPoint and EndPoint are written before the
                    // bands that clamp against them.
                    double StartPoint = GetMetricTempRange(GaugeParameter.StartPoint, App.ID.NotSet, true, Start_Interval);
                    double EndPoint = GetMetricTempRange(GaugeParameter.EndPoint, App.ID.NotSet, true, Temp_IntervalMetric);

                    SetIntervals(ref GaugeParameter, StartPoint, EndPoint);

                    GaugeParameter.StartPoint = GetMetricTempRange(GaugeParameter.StartPoint, App.ID.NotSet, true, Start_Interval);
                    GaugeParameter.EndPoint = GetMetricTempRange(GaugeParameter.EndPoint, App.ID.NotSet, true, GaugeParameter.Interval);
                    GaugeParameter.GoodRange = GetMetricTempRange(GaugeParameter.GoodRange, GaugeParameter.StartPoint, true, Start_Interval);
                    GaugeParameter.WarningLowRange.Value = GetMetricTempRange(GaugeParameter.WarningLowRange.Value, GaugeParameter.StartPoint, true, 0);
                    GaugeParameter.WarningHighRange.Value = GetMetricTempRange(GaugeParameter.WarningHighRange.Value, GaugeParameter.EndPoint, false, 0);
                    GaugeParameter.DangerLowRange.Value = GetMetricTempRange(GaugeParameter.DangerLowRange.Value, GaugeParameter.StartPoint, true, 0);
                    GaugeParameter.DangerHighRange.Value = GetMetricTempRange(GaugeParameter.DangerHighRange.Value, GaugeParameter.EndPoint, false, 0);
                }

                // This alignment runs after both metric branches, so converted defaults are
                // aligned too.
                Start_Offset = GaugeParameter.StartPoint % (GaugeParameter.Interval);
                if (Start_Offset != 0)
                {
                    GaugeParameter.EndPoint = GaugeParameter.EndPoint + Start_Offset;
                }
            }
        }

        /// <summary>
        /// Mirrors SetTempRanges, but converts by multiplying by a per-gauge factor and rounding
        /// the product to a whole number before snapping. Conversion applies on the US path and
        /// ConversionMetric on the metric path; the defaults are the kPa/psi pair.
        /// </summary>
        private void SetPressureRanges(ref GaugesParameter GaugeParameter, bool SetDefaults, bool SetGauge, double Demo_Pressure, double Pressure_Start, double Pressure_End, double Pressure_Good, double Pressure_WarningLow, double Pressure_WarningHigh, double Pressure_DangerLow, double Pressure_DangerHigh, double Pressure_Interval, double Pressure_SubInterval, double Pressure_IntervalMetric, double Pressure_SubIntervalMetric, double Conversion = Const.KpaToPsi, double ConversionMetric = Const.PsiToKpa)
        {
            GaugeParameter.IsMetricGauge = true;

            if (SetGauge)
            {
                return;
            }

            if (!GaugeParameter.IsMetric)
            {
                if (Pressure_Interval % 10 == 0)
                {
                    Start_Interval = 10;
                }
                else
                {
                    Start_Interval = Pressure_Interval;
                }

                // The US defaults are stored exactly as passed, including fractional minor ticks
                // such as 0.1.
                if (SetDefaults)
                {
                    GaugeParameter.Interval = Pressure_Interval;
                    GaugeParameter.SubInterval = Pressure_SubInterval;

                    GaugeParameter.StartPoint = Pressure_Start;
                    GaugeParameter.EndPoint = Pressure_End;
                    GaugeParameter.GoodRange = Pressure_Good;
                    GaugeParameter.WarningLowRange.Value = Pressure_WarningLow;
                    GaugeParameter.WarningHighRange.Value = Pressure_WarningHigh;
                    GaugeParameter.DangerLowRange.Value = Pressure_DangerLow;
                    GaugeParameter.DangerHighRange.Value = Pressure_DangerHigh;
                }
                else
                {
                    // These converted bounds feed only SetIntervals; the stored values are
                    // converted below with the new spacing.
                    double StartPoint = GetPressureRange(GaugeParameter.StartPoint, Start_Interval, Conversion);
                    double EndPoint = GetPressureRange(GaugeParameter.EndPoint, Pressure_Interval, Conversion);

                    SetIntervals(ref GaugeParameter, StartPoint, EndPoint);

                    // A derived spacing that rounds to 0 falls back to the US spacing of this gauge.
                    if (GaugeParameter.Interval == 0)
                    {
                        GaugeParameter.Interval = Pressure_Interval;
                        GaugeParameter.SubInterval = Pressure_SubInterval;
                    }

                    // The stored values are converted only after SetIntervals and the zero check,
                    // so EndPoint snaps to the final Interval. The four marks use interval 0 and
                    // are only rounded to whole units.
                    GaugeParameter.StartPoint = GetPressureRange(GaugeParameter.StartPoint, Start_Interval, Conversion);
                    GaugeParameter.EndPoint = GetPressureRange(GaugeParameter.EndPoint, GaugeParameter.Interval, Conversion);
                    GaugeParameter.GoodRange = GetPressureRange(GaugeParameter.GoodRange, Start_Interval, Conversion);
                    GaugeParameter.WarningLowRange.Value = GetPressureRange(GaugeParameter.WarningLowRange.Value, 0, Conversion);
                    GaugeParameter.WarningHighRange.Value = GetPressureRange(GaugeParameter.WarningHighRange.Value, 0, Conversion);
                    GaugeParameter.DangerLowRange.Value = GetPressureRange(GaugeParameter.DangerLowRange.Value, 0, Conversion);
                    GaugeParameter.DangerHighRange.Value = GetPressureRange(GaugeParameter.DangerHighRange.Value, 0, Conversion);

                    // Aligns EndPoint so that its distance from StartPoint is a whole number of
                    // major ticks. This works as in the temperature case, and C# % keeps the sign
                    // of StartPoint.
                    Start_Offset = GaugeParameter.StartPoint % GaugeParameter.Interval;
                    if (Start_Offset != 0)
                    {
                        GaugeParameter.EndPoint = GaugeParameter.EndPoint + Start_Offset;
                    }
                }
            }
            else
            {
                if (Pressure_IntervalMetric % 10 == 0)
                {
                    Start_Interval = 10;
                }
                else
                {
                    Start_Interval = Pressure_IntervalMetric;
                }

                // The US default figures are converted with ConversionMetric. The low marks are
                // floored at the new StartPoint and the high marks are capped at the new EndPoint.
                if (SetDefaults)
                {
                    GaugeParameter.Interval = Pressure_IntervalMetric;
                    GaugeParameter.SubInterval = Pressure_SubIntervalMetric;

                    GaugeParameter.StartPoint = GetMetricPressureRange(Pressure_Start, App.ID.NotSet, true, Start_Interval, ConversionMetric);
                    GaugeParameter.EndPoint = GetMetricPressureRange(Pressure_End, App.ID.NotSet, true, Pressure_IntervalMetric, ConversionMetric);
                    GaugeParameter.GoodRange = GetMetricPressureRange(Pressure_Good, GaugeParameter.StartPoint, true, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.WarningLowRange.Value = GetMetricPressureRange(Pressure_WarningLow, GaugeParameter.StartPoint, true, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.WarningHighRange.Value = GetMetricPressureRange(Pressure_WarningHigh, GaugeParameter.EndPoint, false, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.DangerLowRange.Value = GetMetricPressureRange(Pressure_DangerLow, GaugeParameter.StartPoint, true, Pressure_SubIntervalMetric, ConversionMetric);
                    GaugeParameter.DangerHighRange.Value = GetMetricPressureRange(Pressure_DangerHigh, GaugeParameter.EndPoint, false, Pressure_SubIntervalMetric, ConversionMetric);
                }
                else
                {
                    // These calls use the gauge's own ConversionMetric multiplier.
                    double StartPoint = GetMetricPressureRange(GaugeParameter.StartPoint, App.ID.NotSet, true, Start_Interval, ConversionMetric);
                    double EndPoint = GetMetricPressureRange(GaugeParameter.EndPoint, App.ID.NotSet, true, Pressure_IntervalMetric, ConversionMetric);

                    SetIntervals(ref GaugeParameter, StartPoint, EndPoint);

                    // StartPoint and EndPoint are overwritten first, because GoodRange and the
                    // four marks clamp against the new values.
                    GaugeParameter.StartPoint = GetMetricPressureRange(GaugeParameter.StartPoint, App.ID.NotSet, true, Start_Interval, ConversionMetric);
                    GaugeParameter.EndPoint = GetMetricPressureRange(GaugeParameter.EndPoint, App.ID.NotSet, true, GaugeParameter.Interval, ConversionMetric);
                    GaugeParameter.GoodRange = GetMetricPressureRange(GaugeParameter.GoodRange, GaugeParameter.StartPoint, true, Start_Interval, ConversionMetric);
                    GaugeParameter.WarningLowRange.Value = GetMetricPressureRange(GaugeParameter.WarningLowRange.Value, GaugeParameter.StartPoint, true, 0, ConversionMetric);
                    GaugeParameter.WarningHighRange.Value = GetMetricPressureRange(GaugeParameter.WarningHighRange.Value, GaugeParameter.EndPoint, false, 0, ConversionMetric);
                    GaugeParameter.DangerLowRange.Value = GetMetricPressureRange(GaugeParameter.DangerLowRange.Value, GaugeParameter.StartPoint, true, 0, ConversionMetric);
                    GaugeParameter.DangerHighRange.Value = GetMetricPressureRange(GaugeParameter.DangerHighRange.Value, GaugeParameter.EndPoint, false, 0, ConversionMetric);
                }

                // This alignment runs after both metric branches, as on the temperature side.
                Start_Offset = GaugeParameter.StartPoint % (GaugeParameter.Interval);
                if (Start_Offset != 0)
                {
                    GaugeParameter.EndPoint = GaugeParameter.EndPoint + Start_Offset;
                }
            }
        }

        /// <summary>
        /// Keeps the number of major and minor divisions while the span changes unit. The old count
        /// is the stored span divided by the stored Interval or SubInterval. The new spacing is the
        /// converted span, passed in, divided by that count, then rounded to a multiple of 10 for
        /// major ticks and of 5 for minor ticks. It must run before the caller overwrites
        /// StartPoint and EndPoint.
        /// </summary>
        private void SetIntervals(ref GaugesParameter GaugeParameter, double StartPoint, double EndPoint)
        {
            double Interval = (GaugeParameter.EndPoint - GaugeParameter.StartPoint) / GaugeParameter.Interval;
            double SubInterval = (GaugeParameter.EndPoint - GaugeParameter.StartPoint) / GaugeParameter.SubInterval;

            double Start_IntervalCalc = (EndPoint - StartPoint) / Interval;
            double Start_SubIntervalCalc = (EndPoint - StartPoint) / SubInterval;

            // A remainder of at least half the step rounds up, otherwise down. For example, an old
            // 0 to 150 with ticks 10 and 5 gives 15 and 30 divisions; a new 40 to 320 gives 280/15
            // = 18.67, which becomes 20, and 280/30 = 9.33, which becomes 10. A spacing under 5,
            // or under 2.5 for minor ticks, drops to 0.
            double Start_IntervalModulus = Start_IntervalCalc % 10;
            double Start_SubIntervalModulus = Start_SubIntervalCalc % 5;

            if (Start_IntervalModulus >= 5)
            {
                Start_IntervalCalc += 10 - Start_IntervalModulus;
            }
            else
            {
                Start_IntervalCalc -= Start_IntervalModulus;
            }

            if (Start_SubIntervalModulus >= 2.5)
            {
                Start_SubIntervalCalc += 5 - Start_SubIntervalModulus;
            }
            else
            {
                Start_SubIntervalCalc -= Start_SubIntervalModulus;
            }

            GaugeParameter.Interval = Start_IntervalCalc;
            GaugeParameter.SubInterval = Start_SubIntervalCalc;
        }

        /// <summary>
        /// App.ID.NotSet passes through unconverted, so unset bands stay unset. Any other value is
        /// multiplied by Const.KphToMph, rounded to a whole number and snapped by GetRangeValue,
        /// with App.ID.NotSet as a floor.
        /// </summary>
        private double GetSpeedRange(double Value, double Interval = 10)
        {
            if (Value == App.ID.NotSet)
            {
                return Value;
            }

            Value = Math.Round(Value * Const.KphToMph);

            return GetRangeValue(Value, Interval, App.ID.NotSet);
        }

        /// <summary>
        /// This is the metric counterpart, using Const.MphToKph. The caller chooses the limit and
        /// whether it acts as a floor (IsMaxValue true) or a ceiling.
        /// </summary>
        private double GetMetricSpeedRange(double Value, double MinMaxValue, bool IsMaxValue, double Interval = 10)
        {
            if (Value == App.ID.NotSet)
            {
                return Value;
            }

            Value = Math.Round(Value * Const.MphToKph);

            return GetRangeValue(Value, Interval, MinMaxValue, IsMaxValue);
        }

        /// <summary>
        /// Converts with Helper.CelciusToFarenheit and rounds before snapping. App.ID.NotSet is
        /// returned untouched.
        /// </summary>
        private double GetTempRange(double Value, double Interval = 10)
        {
            if (Value == App.ID.NotSet)
            {
                return Value;
            }

            Value = Math.Round(Helper.CelciusToFarenheit(Value));

            return GetRangeValue(Value, Interval, App.ID.NotSet);
        }

        /// <summary>
        /// Converts with Helper.FarenheitToCelcius, then snaps and clamps against the caller's
        /// limit. App.ID.NotSet is returned untouched.
        /// </summary>
        private double GetMetricTempRange(double Value, double MinMaxValue, bool IsMaxValue, double Interval = 10)
        {
            if (Value == App.ID.NotSet)
            {
                return Value;
            }

            Value = Math.Round(Helper.FarenheitToCelcius(Value));

            return GetRangeValue(Value, Interval, MinMaxValue, IsMaxValue);
        }

        /// <summary>
        /// Multiplies by the caller's factor (kPa to psi unless overridden) and rounds to a whole
        /// number before snapping. App.ID.NotSet is returned untouched.
        /// </summary>
        private double GetPressureRange(double Value, double Interval = 10, double Conversion = Const.KpaToPsi)
        {
            if (Value == App.ID.NotSet)
            {
                return Value;
            }

            Value = Math.Round(Value * Conversion);

            return GetRangeValue(Value, Interval, App.ID.NotSet);
        }

        /// <summary>
        /// Multiplies by the caller's factor (psi to kPa unless overridden), rounds, then snaps and
        /// clamps against MinMaxValue.
        /// </summary>
        private double GetMetricPressureRange(double Value, double MinMaxValue, bool IsMaxValue, double Interval = 10, double Conversion = Const.PsiToKpa)
        {
            if (Value == App.ID.NotSet)
            {
                return Value;
            }

            Value = Math.Round(Value * Conversion);

            return GetRangeValue(Value, Interval, MinMaxValue, IsMaxValue);
        }

        /// <summary>
        /// Snaps Value to a multiple of Interval, moving away from zero: adding just under half an
        /// interval before rounding to the nearest multiple acts almost like a ceiling. For
        /// example, 141 with interval 20 becomes 150.995, which gives 7.55, rounds to 8 and yields
        /// 160, while 140 becomes 149.995, which gives 7.4998 and stays at 140. Negative values are
        /// pushed down: -4 with interval 10 becomes -8.9975, which yields -10.
        /// </summary>
        private double GetRangeValue(double Value, double Interval, double MinMaxValue = App.ID.NotSet, bool IsMaxValue = true)
        {
            // Zero takes the negative branch. With interval 10 it becomes -4.9975, which gives
            // -0.49975 and rounds back to -0 rather than -10.
            if (Value > 0)
            {
                Value += Interval / 2.001;
            }
            else
            {
                Value -= Interval / 2.001;
            }

            // Interval 0 skips snapping and leaves the value as passed; every caller has already
            // rounded it to a whole number.
            if (Interval != 0)
            {
                Value = Math.Round(Value / Interval) * Interval;
            }

            double Result;

            // IsMaxValue true makes MinMaxValue a floor, and false makes it a ceiling. Callers
            // pass StartPoint or App.ID.NotSet with true, and EndPoint with false.
            if (IsMaxValue)
            {
                Result = Math.Max(MinMaxValue, Value);
            }
            else
            {
                Result = Math.Min(MinMaxValue, Value);
            }

            // -0.0 compares equal to 0, so this returns a plain positive zero in place of the
            // negative zero that a 0 input produces above.
            if (Result == 0)
            {
                return 0;
            }
            else
            {
                return Result;
            }
        }

        /// <summary>
        /// Copies App.Settings.Data.Metric onto each gauge in Data.GaugesParametersArray. Only the
        /// flag changes; no range or tick value is converted here. Setting a property on the
        /// foreach variable compiles only because GaugesParameter is a reference type, so each
        /// element is changed in place.
        /// </summary>
        public void UpdateMetric()
        {
            foreach (GaugesParameter Gauge in Data.GaugesParametersArray)
            {
                Gauge.IsMetric = App.Settings.Data.Metric;
            }
        }
    }
}
