/*
 * Builds the default settings for a dashboard gauge of a given type and keeps its four alert
 * ranges in step with default or edited alert settings. LoadDefaultGaugesParameter starts from a
 * new GaugesParameter and applies grid options, default colors and the metric flag. A switch on
 * the gauge type then sets the data source, scale and range values. Afterwards the method names
 * the gauge, adjusts torque gauges, resets colors, applies default metric handling and calls
 * UpdateGaugeRanges with ResetRanges set. UpdateGaugeRanges either copies ranges from a
 * counterpart parameter or copies the alert fields chosen by AudioAlert flags. The three metric
 * methods differ only in the two flags they pass to UpdateMetricGauges.
 */
using System;
using FennoVan;
using static FennoVan.DashXml;

namespace FennoVan;

public partial class BfVehicleDash
{
    /// <summary>
    /// Returns a new parameter set for GaugeType. IsCircularGauge only changes the scale label font
    /// size of the fuel, DEF and tank gauges and the value font size of the compass. CheckTextGauge
    /// is only passed on to UpdateGaugeRanges, where it can replace the range values with those of
    /// a counterpart parameter.
    /// </summary>
    public GaugesParameter LoadDefaultGaugesParameter(GaugeTypes GaugeType, bool IsCircularGauge = false,
        bool CheckTextGauge = false)
    {
        // Any field a case below leaves untouched keeps the value GaugesParameter starts with. For
        // example, BarPressure sets only its Pid, so its Decimals and scale come from these
        // starting values.
        GaugesParameter GaugeParameter = new();

        // Dashboard data can be missing, for example before a dashboard is loaded. In that case
        // the grid options keep their starting values instead of being read through a null
        // reference.
        if (App.VehicleDash.Data != null)
        {
            GaugeParameter.SnapToGrid = App.VehicleDash.Data.SnapToGrid;
            GaugeParameter.SizeToGrid = App.VehicleDash.Data.SizeToGrid;
        }

        // Default colors are applied before the type-specific settings. ResetGaugeColors runs
        // again after the switch, once the type and flags are known.
        LoadDefaultGaugesColors(GaugeParameter);

        // The metric flag and the gauge type are set before the switch. DefaultMetricGauges runs
        // after the switch, so whatever it changes acts on the values the case below has set.
        GaugeParameter.IsMetric = App.Settings.Data.Metric;
        GaugeParameter.GaugeType = GaugeType;

        // Gauge types without a case keep only the defaults above. Several cases read the same
        // Pid: FuelLevel, FuelTank1 and FuelTank2 all use the fuel level PID, and
        // BrakeAppPressure, AirPressure1 and AirPressure2 all use the brake air pressure PID.
        switch (GaugeType)
        {
            // The tachometer sets only a DangerHigh value. Its other three ranges keep their
            // starting Value, and UpdateGaugeRanges later shows a range only if its Value is not
            // App.ID.NotSet.
            case GaugeTypes.RPM:
                GaugeParameter.Pid = BFPIDs.RPM;
                GaugeParameter.Interval = Tachometer_Interval;
                GaugeParameter.SubInterval = 100;
                GaugeParameter.EndPoint = 3000;
                GaugeParameter.DangerHighRange.Value = Tachometer_DangerHigh;
                break;
            case GaugeTypes.Speedometer:
                GaugeParameter.Pid = BFPIDs.Speed;
                GaugeParameter.IsSpeedometerGauge = true;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                break;
            // The odometer sets only Pid and Decimals, so its scale keeps the starting values.
            case GaugeTypes.Odometer:
                GaugeParameter.Pid = BFPIDs.Odometer;
                GaugeParameter.Decimals = 1;
                break;
            // The coolant level uses a 0 to 100 scale with major steps of 25, which gives four
            // intervals. Only the low side has warning and danger values, and the danger value is
            // 0.
            case GaugeTypes.CoolantLevel:
                GaugeParameter.Pid = BFPIDs.CoolantLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 25;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                GaugeParameter.GoodRange = 90;
                GaugeParameter.WarningLowRange.Value = CoolantLevel_WarningLow;
                GaugeParameter.DangerLowRange.Value = 0;
                break;
            case GaugeTypes.FuelLevel:
                GaugeParameter.Pid = BFPIDs.FuelLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 25;
                GaugeParameter.SubInterval = 5;
                // The label font size depends on whether the gauge is circular. The same call is
                // repeated for DefLevel and both fuel tanks.
                GaugeParameter.ScaleLabelFontSize = ScaleLabelFontSizeDefault(IsCircularGauge, GaugeType);
                GaugeParameter.EndPoint = 100;
                GaugeParameter.GoodRange = 25;
                GaugeParameter.WarningLowRange.Value = 5;
                GaugeParameter.DangerLowRange.Value = 0;
                break;
            case GaugeTypes.DefLevel:
                GaugeParameter.Pid = BFPIDs.DefLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.ScaleLabelFontSize = ScaleLabelFontSizeDefault(IsCircularGauge, GaugeType);
                GaugeParameter.EndPoint = 100;
                GaugeParameter.GoodRange = 25;
                GaugeParameter.WarningLowRange.Value = 5;
                GaugeParameter.DangerLowRange.Value = 0;
                break;
            // FuelTank1 and FuelTank2 are set up exactly like FuelLevel except that their Interval
            // is 10 instead of 25. Only GaugeType tells them apart.
            case GaugeTypes.FuelTank1:
                GaugeParameter.Pid = BFPIDs.FuelLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.ScaleLabelFontSize = ScaleLabelFontSizeDefault(IsCircularGauge, GaugeType);
                GaugeParameter.EndPoint = 100;
                GaugeParameter.GoodRange = 25;
                GaugeParameter.WarningLowRange.Value = 5;
                GaugeParameter.DangerLowRange.Value = 0;
                break;
            case GaugeTypes.FuelTank2:
                GaugeParameter.Pid = BFPIDs.FuelLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.ScaleLabelFontSize = ScaleLabelFontSizeDefault(IsCircularGauge, GaugeType);
                GaugeParameter.EndPoint = 100;
                GaugeParameter.GoodRange = 25;
                GaugeParameter.WarningLowRange.Value = 5;
                GaugeParameter.DangerLowRange.Value = 0;
                break;
            // Battery voltage uses a 10 to 18 scale with Interval 1, which gives eight major steps
            // and no sub-ticks. DangerLow is 10, the same as StartPoint. All four ranges are set,
            // so all of them can be shown.
            case GaugeTypes.Battery:
                GaugeParameter.Pid = BFPIDs.BatteryVoltage;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 1;
                GaugeParameter.SubInterval = 0;
                GaugeParameter.StartPoint = 10;
                GaugeParameter.EndPoint = 18;
                GaugeParameter.GoodRange = Battery_Good;
                GaugeParameter.WarningLowRange.Value = Battery_WarningLow;
                GaugeParameter.WarningHighRange.Value = Battery_WarningHigh;
                GaugeParameter.DangerLowRange.Value = 10;
                GaugeParameter.DangerHighRange.Value = Battery_DangerHigh;
                break;
            // The temperature gauges from here down to RetarderTemp set only Pid and whole-number
            // display, so they keep the starting scale.
            case GaugeTypes.CoolantTemp:
                GaugeParameter.Pid = BFPIDs.CoolantTemp;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.OilTemp:
                GaugeParameter.Pid = BFPIDs.OilTemp;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.IntakeTemp:
                GaugeParameter.Pid = BFPIDs.IntakeTemp;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.TransTemp:
                GaugeParameter.Pid = BFPIDs.TransTemp;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.ExhaustTemp:
                GaugeParameter.Pid = BFPIDs.ExhaustTemp;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.OutsideTemp:
                GaugeParameter.Pid = BFPIDs.AmbientAirTemp;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.RetarderTemp:
                GaugeParameter.Pid = BFPIDs.RetarderTemp;
                GaugeParameter.Decimals = 0;
                break;
            // DefTemp sets only high-side ranges: a fixed WarningHigh of 120 and a DangerHigh from
            // a constant. Its EndPoint comes from a shared constant.
            case GaugeTypes.DefTemp:
                GaugeParameter.Pid = BFPIDs.DefTemp;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 20;
                GaugeParameter.SubInterval = 10;
                GaugeParameter.EndPoint = RetarderTemp_WarningHigh;
                GaugeParameter.WarningHighRange.Value = 120;
                GaugeParameter.DangerHighRange.Value = DefTemp_DangerHigh;
                break;
            case GaugeTypes.DPFIntakeTemp:
                GaugeParameter.Pid = BFPIDs.DPFIntakeTemp;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 200;
                GaugeParameter.SubInterval = 100;
                break;
            case GaugeTypes.DPFExhaustTemp:
                GaugeParameter.Pid = BFPIDs.DPFExhaustTemp;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 200;
                GaugeParameter.SubInterval = 100;
                break;
            // DPFAshPercent and DPFSootPercent use the same PID and identical 0 to 100 scales.
            // Only GaugeType tells them apart.
            case GaugeTypes.DPFAshPercent:
                GaugeParameter.Pid = BFPIDs.DPFSootAsh;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                break;
            case GaugeTypes.DPFSootPercent:
                GaugeParameter.Pid = BFPIDs.DPFSootAsh;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                break;
            case GaugeTypes.OilPressure:
                GaugeParameter.Pid = BFPIDs.OilPressure;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.FuelPressure:
                GaugeParameter.Pid = BFPIDs.FuelPressure;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.IntakePressure:
                GaugeParameter.Pid = BFPIDs.IntakePressure;
                GaugeParameter.Decimals = 0;
                break;
            // Crankcase pressure starts below zero: the scale runs from -1 to 8, which gives nine
            // steps of 1.
            case GaugeTypes.CrankcasePressure:
                GaugeParameter.Pid = BFPIDs.CrankcasePressure;
                GaugeParameter.Decimals = 1;
                GaugeParameter.StartPoint = -1;
                GaugeParameter.EndPoint = 8;
                GaugeParameter.Interval = 1;
                GaugeParameter.SubInterval = 0;
                break;
            case GaugeTypes.CoolantPressure:
                GaugeParameter.Pid = BFPIDs.CoolantPressure;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.BrakeAppPressure:
                GaugeParameter.Pid = BFPIDs.BrakeAirPressure;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.AirPressure1:
                GaugeParameter.Pid = BFPIDs.BrakeAirPressure;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.AirPressure2:
                GaugeParameter.Pid = BFPIDs.BrakeAirPressure;
                GaugeParameter.Decimals = 0;
                break;
            // This gauge shows two decimals and uses 0.1 sub-ticks over a 0 to 10 scale, which is
            // finer than most gauges here.
            case GaugeTypes.DPFIntakePressure:
                GaugeParameter.Pid = BFPIDs.DPFPressureLoRes;
                GaugeParameter.Decimals = 2;
                GaugeParameter.Interval = 1;
                GaugeParameter.SubInterval = 0.1;
                GaugeParameter.EndPoint = 10;
                break;
            // BarPressure sets only its Pid and keeps the starting Decimals.
            case GaugeTypes.BarPressure:
                GaugeParameter.Pid = BFPIDs.BarPressure;
                break;
            case GaugeTypes.RetarderPercent:
                GaugeParameter.Pid = BFPIDs.RetarderPercent;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                break;
            case GaugeTypes.FanSpeed:
                GaugeParameter.Pid = BFPIDs.FanSpeed;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                break;
            case GaugeTypes.EngineLoad:
                GaugeParameter.Pid = BFPIDs.EngineLoad;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                break;
            // IsTorqueGauge is what triggers the UpdateShowTorque call after the switch. Only this
            // case and DriverTorque set it.
            case GaugeTypes.EngineTorque:
                GaugeParameter.Pid = BFPIDs.EngineTorque;
                GaugeParameter.IsTorqueGauge = true;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                break;
            case GaugeTypes.DriverTorque:
                GaugeParameter.Pid = BFPIDs.DriverTorque;
                GaugeParameter.IsTorqueGauge = true;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                break;
            // Horsepower sets ShowTorque directly but does not set IsTorqueGauge. The user's
            // ShowTorque setting is therefore not applied to it after the switch.
            case GaugeTypes.Horsepower:
                GaugeParameter.Pid = BFPIDs.Horsepower;
                GaugeParameter.ShowTorque = true;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 100;
                GaugeParameter.SubInterval = 50;
                GaugeParameter.EndPoint = 1000;
                break;
            // DEF concentration runs from 25 to 40 with Interval 5, which gives three major steps.
            // DangerLow 25 equals StartPoint and WarningLow is 30. All four ranges are set.
            case GaugeTypes.DefConcentration:
                GaugeParameter.Pid = BFPIDs.DefConcentration;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 5;
                GaugeParameter.SubInterval = 1;
                GaugeParameter.StartPoint = 25;
                GaugeParameter.EndPoint = 40;
                GaugeParameter.GoodRange = DefConcentration_Good;
                GaugeParameter.WarningLowRange.Value = 30;
                GaugeParameter.WarningHighRange.Value = DefConcentration_WarningHigh;
                GaugeParameter.DangerLowRange.Value = 25;
                GaugeParameter.DangerHighRange.Value = DefConcentration_DangerHigh;
                break;
            case GaugeTypes.Throttle:
                GaugeParameter.Pid = BFPIDs.ThrottlePos;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                break;
            case GaugeTypes.AccelPedal:
                GaugeParameter.Pid = BFPIDs.AccPedalPos;
                GaugeParameter.Decimals = 1;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 5;
                GaugeParameter.EndPoint = 100;
                break;
            // The compass has no Pid. Its scale is 0 to 360 with StartAngle and EndAngle both 270.
            // The knob and needle sizes apply whatever IsCircularGauge is; only the value font
            // size depends on it.
            case GaugeTypes.Compass:
                GaugeParameter.IsCompass = true;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 90;
                GaugeParameter.SubInterval = Compass_SubInterval;
                GaugeParameter.EndPoint = 360;
                if (IsCircularGauge)
                {
                    GaugeParameter.ValueFontSize = Compass_ValueFontSize;
                }

                GaugeParameter.StartAngle = 270;
                GaugeParameter.EndAngle = 270;
                GaugeParameter.KnobRadius = 13;
                GaugeParameter.NeedleLength = 5;
                GaugeParameter.NeedleThickness = 24;
                break;
            // The two counter gauges differ only in IsMilesCounter and their Pid: odometer for
            // miles, total hours for hours.
            case GaugeTypes.MilesCounter:
                GaugeParameter.IsCounterGauge = true;
                GaugeParameter.IsMilesCounter = true;
                GaugeParameter.Pid = BFPIDs.Odometer;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 100;
                GaugeParameter.SubInterval = 0;
                GaugeParameter.EndPoint = 1000;
                break;
            case GaugeTypes.HoursCounter:
                GaugeParameter.IsCounterGauge = true;
                GaugeParameter.IsMilesCounter = false;
                GaugeParameter.Pid = BFPIDs.TotalHours;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 100;
                GaugeParameter.SubInterval = 0;
                GaugeParameter.EndPoint = 1000;
                break;
            // The input buffer gauge has no Pid. On its 0 to 100 scale it warns from 50 and shows
            // danger from 80, with no low ranges.
            case GaugeTypes.InputBuffer:
                GaugeParameter.IsAdapterBuffer = true;
                GaugeParameter.Decimals = 0;
                GaugeParameter.Interval = 10;
                GaugeParameter.SubInterval = 0;
                GaugeParameter.EndPoint = 100;
                GaugeParameter.WarningHighRange.Value = 50;
                GaugeParameter.DangerHighRange.Value = 80;
                break;
            // Alert gauges in this switch end their scale at ValueMax instead of a fixed number.
            // TripDistRemaining, HoursRemaining and DistanceToEmpty repeat these fuel settings,
            // and DefRemaining, TripDefDistRemaining and DefDistRemaining repeat them with the DEF
            // level PID.
            case GaugeTypes.FuelRemaining:
                GaugeParameter.IsAlertGauge = true;
                GaugeParameter.Pid = BFPIDs.FuelLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.EndPoint = ValueMax;
                break;
            case GaugeTypes.DefRemaining:
                GaugeParameter.IsAlertGauge = true;
                GaugeParameter.Pid = BFPIDs.DefLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.EndPoint = ValueMax;
                break;
            case GaugeTypes.AvgFuelEcon:
                GaugeParameter.Pid = BFPIDs.AvgFuelEcon;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.InstFuelEcon:
                GaugeParameter.Pid = BFPIDs.InstFuelEcon;
                GaugeParameter.Decimals = 1;
                break;
            // DefEconomy, DefUsed, TripDefUsed and TripDefEcon all read the DEF used PID with one
            // decimal.
            case GaugeTypes.DefEconomy:
                GaugeParameter.Pid = BFPIDs.DefUsed;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.FuelRate:
                GaugeParameter.Pid = BFPIDs.FuelRate;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.FuelUsed:
                GaugeParameter.Pid = BFPIDs.FuelUsed;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.DefUsed:
                GaugeParameter.Pid = BFPIDs.DefUsed;
                GaugeParameter.Decimals = 1;
                break;
            // TripMeter and TripDistance both read the odometer. Only TripMeter sets IsTripMeter.
            case GaugeTypes.TripMeter:
                GaugeParameter.IsTripMeter = true;
                GaugeParameter.Pid = BFPIDs.Odometer;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.TripDistance:
                GaugeParameter.Pid = BFPIDs.Odometer;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.TripFuelUsed:
                GaugeParameter.Pid = BFPIDs.FuelUsed;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.TripDefUsed:
                GaugeParameter.Pid = BFPIDs.DefUsed;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.TripFuelEcon:
                GaugeParameter.Pid = BFPIDs.AvgFuelEcon;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.TripDefEcon:
                GaugeParameter.Pid = BFPIDs.DefUsed;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.TripDistRemaining:
                GaugeParameter.IsAlertGauge = true;
                GaugeParameter.Pid = BFPIDs.FuelLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.EndPoint = ValueMax;
                break;
            case GaugeTypes.TripDefDistRemaining:
                GaugeParameter.IsAlertGauge = true;
                GaugeParameter.Pid = BFPIDs.DefLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.EndPoint = ValueMax;
                break;
            case GaugeTypes.HoursRemaining:
                GaugeParameter.IsAlertGauge = true;
                GaugeParameter.Pid = BFPIDs.FuelLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.EndPoint = ValueMax;
                break;
            case GaugeTypes.DistanceToEmpty:
                GaugeParameter.IsAlertGauge = true;
                GaugeParameter.Pid = BFPIDs.FuelLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.EndPoint = ValueMax;
                break;
            case GaugeTypes.DefDistRemaining:
                GaugeParameter.IsAlertGauge = true;
                GaugeParameter.Pid = BFPIDs.DefLevel;
                GaugeParameter.Decimals = 1;
                GaugeParameter.EndPoint = ValueMax;
                break;
            // CruiseState and CruiseSetSpeed set only the cruise control Pid. CruiseControl below
            // reads the same PID as an icon.
            case GaugeTypes.CruiseState:
                GaugeParameter.Pid = BFPIDs.CruiseControl;
                break;
            case GaugeTypes.CruiseSetSpeed:
                GaugeParameter.Pid = BFPIDs.CruiseControl;
                break;
            // CruiseControl is the only icon case here that sets a NightImage. The alert icon
            // cases set day images for the not-available, good, warning and danger states.
            case GaugeTypes.CruiseControl:
                GaugeParameter.Pid = BFPIDs.CruiseControl;
                GaugeParameter.IsIconOnly = true;
                GaugeParameter.DayImage = "cruise_day.png";
                GaugeParameter.NightImage = "cruise_night.png";
                break;
            case GaugeTypes.CurrentGear:
                GaugeParameter.Pid = BFPIDs.Transmission2;
                break;
            case GaugeTypes.SelectedGear:
                GaugeParameter.Pid = BFPIDs.Transmission2;
                break;
            // The warning and danger images are the same file. The retarder icon can therefore
            // show only three distinct pictures: not available, disengaged and engaged.
            case GaugeTypes.RetarderState:
                GaugeParameter.Pid = BFPIDs.RetarderPercent;
                GaugeParameter.IsIconOnly = true;
                GaugeParameter.IsAlertIcon = true;
                GaugeParameter.DayImage = "retarder_na.png";
                GaugeParameter.DayGoodImage = "retarder_disengaged.png";
                GaugeParameter.DayWarningImage = "retarder_engaged.png";
                GaugeParameter.DayDangerImage = "retarder_engaged.png";
                break;
            // TireTemp reads the tire pressure PID, the same as the TirePressure case. Both are
            // TPMS alert gauges with whole-number display.
            case GaugeTypes.TireTemp:
                GaugeParameter.Pid = BFPIDs.TirePressure;
                GaugeParameter.IsTPMSGauge = true;
                GaugeParameter.IsAlertGauge = true;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.TirePressure:
                GaugeParameter.Pid = BFPIDs.TirePressure;
                GaugeParameter.IsTPMSGauge = true;
                GaugeParameter.IsAlertGauge = true;
                GaugeParameter.Decimals = 0;
                break;
            case GaugeTypes.FanState:
                GaugeParameter.Pid = BFPIDs.FanState;
                break;
            case GaugeTypes.TorqueMode:
                GaugeParameter.Pid = BFPIDs.TorqueMode;
                break;
            case GaugeTypes.TotalHours:
                GaugeParameter.Pid = BFPIDs.TotalHours;
                GaugeParameter.Decimals = 1;
                break;
            case GaugeTypes.BrakePedal:
                GaugeParameter.Pid = BFPIDs.BrakeSwitch;
                GaugeParameter.IsIconOnly = true;
                GaugeParameter.IsAlertIcon = true;
                GaugeParameter.DayImage = "brake_light_off.png";
                GaugeParameter.DayGoodImage = "brake_light_off.png";
                GaugeParameter.DayWarningImage = "brake_light_on.png";
                GaugeParameter.DayDangerImage = "brake_light_on.png";
                break;
            // The map has no Pid and hides its name. It draws all four borders in a 300 by 300
            // frame, with a marker at 100 percent and zoom level 14.
            case GaugeTypes.Map:
                GaugeParameter.IsMapGauge = true;
                GaugeParameter.ShowName = false;
                GaugeParameter.ShowBorderTop = true;
                GaugeParameter.ShowBorderLeft = true;
                GaugeParameter.ShowBorderRight = true;
                GaugeParameter.ShowBorderBottom = true;
                GaugeParameter.FrameWidth = 300;
                GaugeParameter.FrameHeight = 300;
                GaugeParameter.MarkerPercent = 100;
                GaugeParameter.MapZoomLevel = 14;
                GaugeParameter.NameFontSize = 12;
                break;
            // Direction and Elevation have no Pid and are marked as needing GPS.
            case GaugeTypes.Direction:
                GaugeParameter.IsDirectionGauge = true;
                GaugeParameter.IsGPSRequired = true;
                break;
            case GaugeTypes.Elevation:
                GaugeParameter.IsElevationGauge = true;
                GaugeParameter.IsGPSRequired = true;
                break;
            case GaugeTypes.RegenState:
                GaugeParameter.Pid = BFPIDs.RegenState;
                GaugeParameter.IsIconOnly = true;
                GaugeParameter.IsAlertIcon = true;
                GaugeParameter.DayImage = "regen_na.png";
                GaugeParameter.DayGoodImage = "regen_inactive.png";
                GaugeParameter.DayWarningImage = "regen_active.png";
                GaugeParameter.DayDangerImage = "regen_active.png";
                break;
            case GaugeTypes.EngineStatus:
                GaugeParameter.Pid = BFPIDs.ActiveFaults;
                GaugeParameter.IsIconOnly = true;
                GaugeParameter.IsAlertIcon = true;
                GaugeParameter.DayImage = "engine_na.png";
                GaugeParameter.DayGoodImage = "engine_good.png";
                GaugeParameter.DayWarningImage = "engine_warning.png";
                GaugeParameter.DayDangerImage = "engine_danger.png";
                break;
            case GaugeTypes.TPMS:
                GaugeParameter.Pid = BFPIDs.TirePressure;
                GaugeParameter.IsIconOnly = true;
                GaugeParameter.IsAlertIcon = true;
                GaugeParameter.IsTPMSGauge = true;
                GaugeParameter.DayImage = "tires_na.png";
                GaugeParameter.DayGoodImage = "tires_good.png";
                GaugeParameter.DayWarningImage = "tires_warning.png";
                GaugeParameter.DayDangerImage = "tires_danger.png";
                break;
            // The three time gauge types share one case and only set IsTimeGauge.
            case GaugeTypes.LocalTime:
            case GaugeTypes.HomeTime:
            case GaugeTypes.DualTime:
                GaugeParameter.IsTimeGauge = true;
                break;
            // All the navigation and action buttons share this case. GaugeType is already set when
            // SetButtonImage receives the parameter, so the image can depend on which button this
            // is.
            case GaugeTypes.Dimmer:
            case GaugeTypes.NightMode:
            case GaugeTypes.FuelFillUp:
            case GaugeTypes.TripReset:
            case GaugeTypes.BackPage:
            case GaugeTypes.HomePage:
            case GaugeTypes.TripPage:
            case GaugeTypes.DrivePage:
            case GaugeTypes.FaultsPage:
            case GaugeTypes.TPMSPage:
            case GaugeTypes.Reconnect:
            case GaugeTypes.CloseApp:
                GaugeParameter.IsButtonGauge = true;
                GaugeParameter.IsIconOnly = true;
                SetButtonImage(GaugeParameter);
                break;
            case GaugeTypes.Text:
                GaugeParameter.IsTextOnly = true;
                break;
        }

        // The name is looked up by the enum's integer value. GaugeNames must therefore hold an
        // entry at that position for every GaugeTypes value that reaches this line.
        GaugeParameter.Name = GaugeNames[(int)GaugeParameter.GaugeType];

        // Only EngineTorque and DriverTorque set IsTorqueGauge in the switch, so only they get the
        // user's ShowTorque setting here.
        if (GaugeParameter.IsTorqueGauge)
            UpdateShowTorque(GaugeParameter, App.Settings.Data.ShowTorque);

        // Colors are reset after the switch so they reflect the final type and flags. The metric
        // step follows and acts on the scale and range values set above.
        ResetGaugeColors(GaugeParameter);
        DefaultMetricGauges(ref GaugeParameter);

        // ResetRanges is true, so DefaultRange stays Data.RangeAlert and every alert block runs no
        // matter what the new AudioAlert's flags hold. If CheckTextGauge finds a counterpart
        // parameter, its range values replace the ones set in the switch, and the alert fields are
        // not touched.
        UpdateGaugeRanges(GaugeParameter, Data.RangeAlert, new AudioAlert(), ResetRanges: true,
            CheckTextGauge: CheckTextGauge, ResetValues: false);

        return GaugeParameter;
    }

    /// <summary>
    /// Updates the four alert ranges of GaugeParameter in place. With CheckTextGauge, a counterpart
    /// parameter found by GetTextParameter or GetGraphicParameter for the same gauge type supplies
    /// the scale and range values, and the method returns. Otherwise each alert field block runs
    /// when its AudioAlert flag or ResetRanges is set.
    /// </summary>
    public void UpdateGaugeRanges(GaugesParameter GaugeParameter, Range DefaultRange, AudioAlert AudioAlert,
        bool ResetRanges = false, bool CheckTextGauge = false, bool ResetValues = false)
    {
        if (CheckTextGauge)
        {
            GaugesParameter GaugeTemp;

            // The counterpart is of the opposite kind: a graphic gauge takes the text parameter,
            // and any other gauge takes the graphic one.
            if (GaugeParameter.IsGraphicGauge)
            {
                GaugeTemp = GetTextParameter(GaugeParameter.GaugeType);
            }
            else
            {
                GaugeTemp = GetGraphicParameter(GaugeParameter.GaugeType);
            }

            // When no counterpart exists, the method falls through to the normal alert update
            // instead of returning.
            if (GaugeTemp != null)
            {
                GaugeParameter.StartPoint = GaugeTemp.StartPoint;
                GaugeParameter.EndPoint = GaugeTemp.EndPoint;
                GaugeParameter.GoodRange = GaugeTemp.GoodRange;
                // The range objects are filled with Copy instead of being reassigned, so
                // GaugeParameter keeps its own range instances.
                GaugeParameter.WarningLowRange.Copy(GaugeTemp.WarningLowRange);
                GaugeParameter.WarningHighRange.Copy(GaugeTemp.WarningHighRange);
                GaugeParameter.DangerLowRange.Copy(GaugeTemp.DangerLowRange);
                GaugeParameter.DangerHighRange.Copy(GaugeTemp.DangerHighRange);
                // This early return skips every step below. Show flags, alert counts, durations,
                // audio and TTS settings stay as they were.
                return;
            }
        }

        // Without ResetRanges, the AudioAlert's own Range becomes the source and the DefaultRange
        // argument is ignored. LoadDefaultGaugesParameter passes ResetRanges true, so
        // Data.RangeAlert is used there.
        if (!ResetRanges)
            DefaultRange = AudioAlert.Range;

        // ResetValues marks all four values as NotSet. If the Show block below then runs, all four
        // ranges end up hidden.
        if (ResetValues)
        {
            GaugeParameter.WarningLowRange.Value = App.ID.NotSet;
            GaugeParameter.WarningHighRange.Value = App.ID.NotSet;
            GaugeParameter.DangerLowRange.Value = App.ID.NotSet;
            GaugeParameter.DangerHighRange.Value = App.ID.NotSet;
        }

        // A range is shown only when the source range is shown and the range has a value. For
        // Battery all four values are set, so all four take DefaultRange.Show. For DefTemp the two
        // low ranges are shown only if their starting Value is not NotSet.
        if (AudioAlert.UpdateAlertShow || ResetRanges)
        {
            GaugeParameter.WarningLowRange.Show = DefaultRange.Show && GaugeParameter.WarningLowRange.Value != App.ID.NotSet;
            GaugeParameter.WarningHighRange.Show = DefaultRange.Show && GaugeParameter.WarningHighRange.Value != App.ID.NotSet;
            GaugeParameter.DangerLowRange.Show = DefaultRange.Show && GaugeParameter.DangerLowRange.Value != App.ID.NotSet;
            GaugeParameter.DangerHighRange.Show = DefaultRange.Show && GaugeParameter.DangerHighRange.Value != App.ID.NotSet;
        }

        // From here on, each block copies one alert field from DefaultRange to all four ranges.
        // The flags are independent, so an edit can change only the count and leave the duration,
        // audio and TTS fields as they were.
        if (AudioAlert.UpdateAlertCount || ResetRanges)
        {
            GaugeParameter.WarningLowRange.Alert.AlertCount = DefaultRange.Alert.AlertCount;
            GaugeParameter.WarningHighRange.Alert.AlertCount = DefaultRange.Alert.AlertCount;
            GaugeParameter.DangerLowRange.Alert.AlertCount = DefaultRange.Alert.AlertCount;
            GaugeParameter.DangerHighRange.Alert.AlertCount = DefaultRange.Alert.AlertCount;
        }

        // The alert duration is copied on the UpdateAlertTimeout flag.
        if (AudioAlert.UpdateAlertTimeout || ResetRanges)
        {
            GaugeParameter.WarningLowRange.Alert.AlertDuration = DefaultRange.Alert.AlertDuration;
            GaugeParameter.WarningHighRange.Alert.AlertDuration = DefaultRange.Alert.AlertDuration;
            GaugeParameter.DangerLowRange.Alert.AlertDuration = DefaultRange.Alert.AlertDuration;
            GaugeParameter.DangerHighRange.Alert.AlertDuration = DefaultRange.Alert.AlertDuration;
        }

        // The audio file and the audio volume below have separate flags, so the sound can change
        // without changing its volume.
        if (AudioAlert.UpdateAudioFile || ResetRanges)
        {
            GaugeParameter.WarningLowRange.Alert.File = DefaultRange.Alert.File;
            GaugeParameter.WarningHighRange.Alert.File = DefaultRange.Alert.File;
            GaugeParameter.DangerLowRange.Alert.File = DefaultRange.Alert.File;
            GaugeParameter.DangerHighRange.Alert.File = DefaultRange.Alert.File;
        }

        if (AudioAlert.UpdateAudioVolume || ResetRanges)
        {
            GaugeParameter.WarningLowRange.Alert.AudioVolume = DefaultRange.Alert.AudioVolume;
            GaugeParameter.WarningHighRange.Alert.AudioVolume = DefaultRange.Alert.AudioVolume;
            GaugeParameter.DangerLowRange.Alert.AudioVolume = DefaultRange.Alert.AudioVolume;
            GaugeParameter.DangerHighRange.Alert.AudioVolume = DefaultRange.Alert.AudioVolume;
        }

        // The spoken text, pitch and TTS volume each follow their own flag in the same way.
        if (AudioAlert.UpdateTTSText || ResetRanges)
        {
            GaugeParameter.WarningLowRange.Alert.TTSText = DefaultRange.Alert.TTSText;
            GaugeParameter.WarningHighRange.Alert.TTSText = DefaultRange.Alert.TTSText;
            GaugeParameter.DangerLowRange.Alert.TTSText = DefaultRange.Alert.TTSText;
            GaugeParameter.DangerHighRange.Alert.TTSText = DefaultRange.Alert.TTSText;
        }

        if (AudioAlert.UpdateTTSPitch || ResetRanges)
        {
            GaugeParameter.WarningLowRange.Alert.Pitch = DefaultRange.Alert.Pitch;
            GaugeParameter.WarningHighRange.Alert.Pitch = DefaultRange.Alert.Pitch;
            GaugeParameter.DangerLowRange.Alert.Pitch = DefaultRange.Alert.Pitch;
            GaugeParameter.DangerHighRange.Alert.Pitch = DefaultRange.Alert.Pitch;
        }

        if (AudioAlert.UpdateTTSVolume || ResetRanges)
        {
            GaugeParameter.WarningLowRange.Alert.TTSVolume = DefaultRange.Alert.TTSVolume;
            GaugeParameter.WarningHighRange.Alert.TTSVolume = DefaultRange.Alert.TTSVolume;
            GaugeParameter.DangerLowRange.Alert.TTSVolume = DefaultRange.Alert.TTSVolume;
            GaugeParameter.DangerHighRange.Alert.TTSVolume = DefaultRange.Alert.TTSVolume;
        }
    }

    /// <summary>
    /// Calls UpdateMetricGauges with false then true. Convert passes false and false, and Default
    /// passes true and false. The parameter is passed by ref, so UpdateMetricGauges can replace the
    /// caller's reference as well as return a result.
    /// </summary>
    public GaugesParameter SetMetricGauges(ref GaugesParameter GaugeParameter)
    {
        return UpdateMetricGauges(ref GaugeParameter, false, true);
    }

    public GaugesParameter ConvertMetricGauges(ref GaugesParameter GaugeParameter)
    {
        return UpdateMetricGauges(ref GaugeParameter, false, false);
    }

    /// <summary>
    /// LoadDefaultGaugesParameter uses this variant after the switch and ignores the returned
    /// value, keeping whatever GaugeParameter refers to after the call.
    /// </summary>
    public GaugesParameter DefaultMetricGauges(ref GaugesParameter GaugeParameter)
    {
        return UpdateMetricGauges(ref GaugeParameter, true, false);
    }
}
