/*
 * Tests BfVehicleDash: the default dash on first start, saving and reloading, z-order bookkeeping,
 * unit conversion of pressure gauges, a second tank's level, and a locked gauge's alert driven
 * through the host app. Start sets up the app-wide state once for the whole class under a
 * semaphore, then deletes the current dash folder and initialises a fresh dash into
 * App.VehicleDash, so each test begins as on a new install. AddGauge builds a gauge the same way
 * every time: default parameters, kind flags, next id and next z-order, then it appends the gauge
 * to the list. Tests change App.Settings, App.Vehicle and J1939.Data, which other tests in the App
 * collection share.
 */
using FennoVan;
using Xunit;
using static FennoVan.BfVehicleDash;

namespace FennoVan.Tests;

/// <summary>
/// Builds, saves and reloads dashes through BfVehicleDash and its DashXml file.
/// </summary>
[Collection("App")]
public class DashTests
{
    /// <summary>
    /// SemaphoreSlim is used instead of a lock because it is held across awaits, which a lock
    /// statement cannot do.
    /// </summary>
    static readonly SemaphoreSlim Started = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Static, so the data folder, settings, language and colours are set up once per test run;
    /// later calls only reset the dash.
    /// </summary>
    static bool IsStarted;

    // The part of Setup.xaml.cs the dash needs: app folder, settings, language and colours, then
    // a dash started as on a new install.
    static async Task<BfVehicleDash> Start()
    {
        await Started.WaitAsync();
        try
        {
            if (!IsStarted)
            {
                // Points the app's data at a new folder before App.InitializeAppPath runs.
                Environment.SetEnvironmentVariable("FENNOVAN_DATA", HostRun.NewDataFolder());
                App.InitializeAppPath();
                App.Settings = new SettingsXml();
                await App.Settings.Initialize();
                App.SetLanguage(Languages.English);
                App.Colors = new ColorsXml();
                await App.Colors.Initialize();
                IsStarted = true;
            }
            string DashFolder = Helper.GetPath(App.AppPath, "Dashes", "Current");
            // Removing the current dash folder makes Initialize create the default dash again;
            // NewInstallGetsDefaultDash checks that its file then exists.
            if (Directory.Exists(DashFolder)) Directory.Delete(DashFolder, true);
            App.VehicleDash = new BfVehicleDash();
            Assert.True(await App.VehicleDash.Initialize());
            return App.VehicleDash;
        }
        finally
        {
            Started.Release();
        }
    }

    static GaugesParameter AddGauge(BfVehicleDash Dash, GaugeTypes GaugeType, bool IsTextGauge, bool IsButtonGauge = false, bool IsLinearGauge = false)
    {
        // The second argument is true only for circular graphic gauges; text and linear gauges
        // pass false.
        GaugesParameter Gauge = Dash.LoadDefaultGaugesParameter(GaugeType, !IsTextGauge && !IsLinearGauge);
        // A button gauge is also a text gauge, and every non-text gauge is graphic, so exactly one
        // of IsTextGauge and IsGraphicGauge is set.
        Gauge.IsTextGauge = IsTextGauge || IsButtonGauge;
        Gauge.IsButtonGauge = IsButtonGauge;
        Gauge.IsGraphicGauge = !Gauge.IsTextGauge;
        Gauge.IsLinearGauge = IsLinearGauge;
        Gauge.IsBehind = false;
        Gauge.GaugeId = Dash.Data.GetNextGaugeId;
        // GaugeId and ZOrder are taken before Add, from the gauges already in the dash.
        Gauge.ZOrder = Dash.GetNextZOrder(Gauge.IsTextGauge, IsButtonGauge);
        Dash.GaugesParameters.Add(Gauge);
        return Gauge;
    }

    [Fact]
    public async Task NewInstallGetsDefaultDash()
    {
        BfVehicleDash Dash = await Start();

        Assert.True(Dash.GaugesExist);
        Assert.True(File.Exists(Dash.Dash.FilePath));
    }

    [Fact]
    public async Task DashSavesAndLoadsBack()
    {
        BfVehicleDash Dash = await Start();
        // Clear drops the default gauges, so the count of 3 after reloading covers only the three
        // gauges added here.
        await Dash.Clear();
        GaugesParameter Circular = AddGauge(Dash, GaugeTypes.RPM, false);
        GaugesParameter Linear = AddGauge(Dash, GaugeTypes.FuelLevel, false, IsLinearGauge: true);
        GaugesParameter Text = AddGauge(Dash, GaugeTypes.CoolantTemp, true);
        Linear.EndPoint = 80;
        Text.Name = "Coolant";
        Text.WarningHighRange.Value = 215;
        Assert.True(await Dash.Save(false, true));

        // A separate instance reads the file Save wrote; the folder reset happens only in Start,
        // so the saved dash is still there.
        BfVehicleDash Loaded = new BfVehicleDash();
        Assert.True(await Loaded.Initialize());

        Assert.Equal(3, Loaded.GaugesCount);
        foreach (GaugesParameter Saved in new[] { Circular, Linear, Text })
        {
            GaugesParameter Gauge = Loaded.GetParameter(Saved.GaugeId);
            Assert.NotNull(Gauge);
            Assert.Equal(Saved.GaugeType, Gauge.GaugeType);
            Assert.Equal(Saved.IsTextGauge, Gauge.IsTextGauge);
            Assert.Equal(Saved.IsLinearGauge, Gauge.IsLinearGauge);
            Assert.Equal(Saved.Name, Gauge.Name);
            Assert.Equal(Saved.EndPoint, Gauge.EndPoint);
            Assert.Equal(Saved.ZOrder, Gauge.ZOrder);
            Assert.Equal(Saved.WarningHighRange.Value, Gauge.WarningHighRange.Value);
            Assert.Equal(Saved.Day_NeedleColorName, Gauge.Day_NeedleColorName);
        }
        Assert.True(Loaded.IsAppCompatible);
    }

    [Fact]
    public async Task GaugesExistAndZOrderFollowAddedAndRemovedGauges()
    {
        BfVehicleDash Dash = await Start();
        await Dash.Clear();
        Assert.False(Dash.GaugesExist);

        GaugesParameter Button = AddGauge(Dash, GaugeTypes.HomePage, true, IsButtonGauge: true);
        GaugesParameter Text = AddGauge(Dash, GaugeTypes.Odometer, true);
        GaugesParameter Graphic1 = AddGauge(Dash, GaugeTypes.Speedometer, false);
        GaugesParameter Graphic2 = AddGauge(Dash, GaugeTypes.RPM, false);
        Assert.True(await Dash.GetZOrderParameters());

        // Graphic gauges are drawn first, then text, then buttons on top.
        Assert.Equal(new[] { Graphic1, Graphic2, Text, Button }, Dash.ZOrderParameters);
        // A button is also a text gauge, so TextCount is 2 and the sum is 2 - 1 + 2 = 3; if
        // buttons were not counted as text it would be 1 - 1 + 2 = 2.
        Assert.Equal(3, Dash.TextCount - Dash.ButtonCount + Dash.GraphicCount);

        Dash.RemoveParameter(Graphic1.GaugeId);
        // After this call the remaining gauges are renumbered: Graphic2 moves down to
        // ZOrderGraphic + 1, and the next graphic slot becomes ZOrderGraphic + 2.
        Assert.True(await Dash.GetZOrderParameters(true, true));
        Assert.Equal(new[] { Graphic2, Text, Button }, Dash.ZOrderParameters);
        Assert.Equal(ZOrderGraphic + 1, Graphic2.ZOrder);
        Assert.Equal(ZOrderGraphic + 2, Dash.GetNextZOrder(false, false));

        Dash.RemoveParameter(Graphic2.GaugeId);
        Dash.RemoveParameter(Text.GaugeId);
        // GaugesExist stays true while only the button is left, so buttons count as gauges.
        Assert.True(Dash.GaugesExist);
        Dash.RemoveParameter(Button.GaugeId);
        Assert.False(Dash.GaugesExist);
        // RemoveParameter alone empties ZOrderParameters, without another GetZOrderParameters
        // call.
        Assert.Empty(Dash.ZOrderParameters);
    }

    [Fact]
    public async Task PressureGaugesConvertWithTheirOwnUnitsAndSpacing()
    {
        BfVehicleDash Dash = await Start();
        // The Metric setting is saved and put back, because defaults are loaded under each unit
        // system here and other tests share App.Settings.
        bool Metric = App.Settings.Data.Metric;
        App.Settings.Data.Metric = true;
        GaugesParameter Oil = Dash.LoadDefaultGaugesParameter(GaugeTypes.OilPressure, true);
        GaugesParameter DpfIntake = Dash.LoadDefaultGaugesParameter(GaugeTypes.DPFIntakePressure, true);
        App.Settings.Data.Metric = false;
        GaugesParameter Barometer = Dash.LoadDefaultGaugesParameter(GaugeTypes.BarPressure, true);
        App.Settings.Data.Metric = Metric;

        // kPa to psi: 0-700 kPa in 7 ticks of 100 becomes 0-120 psi in ticks of 20.
        Oil.IsMetric = false;
        // IsMetric is first set to the target system; ConvertMetricGauges then rewrites the gauge
        // in place through ref.
        Dash.ConvertMetricGauges(ref Oil);
        Assert.Equal((0.0, 120.0, 20.0, 10.0), (Oil.StartPoint, Oil.EndPoint, Oil.Interval, Oil.SubInterval));

        // 0-70 kPa gives 0-10 psi, too small for ticks of 10, so it keeps the US spacing of 1.
        DpfIntake.IsMetric = false;
        Dash.ConvertMetricGauges(ref DpfIntake);
        Assert.Equal((0.0, 10.0, 1.0, 0.1), (DpfIntake.StartPoint, DpfIntake.EndPoint, DpfIntake.Interval, DpfIntake.SubInterval));

        // inHg to hPa: 26-32 inHg in 6 ticks becomes 880-1120 hPa in ticks of 40.
        Barometer.IsMetric = true;
        Dash.ConvertMetricGauges(ref Barometer);
        Assert.Equal((880.0, 1120.0, 40.0, 5.0), (Barometer.StartPoint, Barometer.EndPoint, Barometer.Interval, Barometer.SubInterval));
    }

    [Fact]
    public async Task SecondFuelTankGaugeShowsItsLevel()
    {
        BfVehicleDash Dash = await Start();
        // A Vehicle is created only if no earlier test left one in App.Vehicle.
        if (App.Vehicle == null)
        {
            App.Vehicle = new Vehicle();
            App.Vehicle.Initialize();
        }
        J1939.Data.SecondaryFuelLevel = 40;

        // The level written to J1939.Data comes back unchanged for the FuelTank2 gauge type.
        Assert.Equal(40, Dash.GetGaugeData(0, GaugeTypes.FuelTank2));
    }

    [Fact]
    public void LockedGaugeShowsItsDangerAlertOnceOnTheDash()
    {
        // The installed app is run in the host with the "revving" scenario. Each "show" step
        // records the screen, so shown[0] is from before the Yes tap and shown[1] from after it.
        string data = HostRun.Installed();

        // The RPM gauge is locked and its Danger High range (2500 rpm) alerts; then the engine revs
        // at 2800-2900 rpm. After Yes the alert stays down while the value stays in the range.
        string[] shown = HostRun.Shown(HostRun.Run(data, HostRun.Scenario("revving"),
            "tap dash.png", "wait 3", "tap Button1", "wait 2", "tap Button1", "wait 2", "doubletap RPM", "wait 2",
            "tap LockGaugeCheckBox", "tap DangerHighRangeLink", "tap DangerHighAudioAlertLink", "tap Button1",
            "tap AlertShowCheckBox", "tap UpdateButton", "back", "tap SaveButton", "back", "back",
            "wait 3", "tap Connect", "wait 20", "tap dash.png", "wait 3", "tap Button1", "wait 5", "show",
            "tap Yes", "wait 3", "show"));

        Assert.Contains("label \"RPM - Danger\"", shown[0]);
        Assert.Contains("The RPM Gauge has entered the Danger range.", shown[0]);
        Assert.Contains("== FennoVan for Trucks - Dash ==", shown[1]);
        // The pattern accepts 2800 or 2900 rpm, the two values the scenario revs through.
        Assert.Matches("#_ValueLabel \"2[89]00 rpm\"", shown[1]);
        Assert.DoesNotContain("RPM - Danger", shown[1]);
    }
}
