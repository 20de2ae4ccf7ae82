using System.Text.RegularExpressions;
using Xunit;

namespace FennoVan.Tests;

/// <summary>
/// Live values, figures, trips, night mode and connection results, through the app on the phone's
/// stand-in against the simulated adapter of a scenario file (tests/FennoVan.Tests/Scenarios).
/// </summary>
[Collection("Host")]
public class ValueTests
{
    // A data row as a page shows it: the row's name, then its value.
    static string Row(string name, string value) => $"#{name} (tap)\n  label \"{value}\"";

    [Fact]
    public void EachValueComesFromItsPgnOnDriveRepairAndInfoAndDataLogOpens()
    {
        string data = HostRun.Installed();

        string[] shown = HostRun.Shown(HostRun.Run(data, HostRun.Scenario("values"), ["wait 3", "tap Connect", "wait 20",
            "tap drive.png", "wait 3", "tap Button1", "wait 2", "tap TransDefButton", "wait 5", "show",
            .. HostRun.Open("repair.png"), .. HostRun.Open("logging.png"), "tap info.png", "wait 3", "tap Button1", "wait 15", "show",
            "tap drive.png", "wait 3", "show"]));

        // 100 km/h, load and accelerator from EEC2, fuel level from Dash Display, 2.5 km/L, soot.
        Assert.Contains(Row("MaxSpeedText", "62 mph"), shown[0]);
        Assert.Contains(Row("EngineLoadText", "60%"), shown[0]);
        Assert.Contains(Row("AcceleratorText", "50%"), shown[0]);
        Assert.Contains(Row("FuelLevelText", "80%"), shown[0]);
        Assert.Contains(Row("AverageFuelEconomyText", "5.9 mpg"), shown[0]);
        Assert.Contains(Row("DPFSootPercentText", "20.0%"), shown[0]);
        // 120 C from Retarder Fluids.
        Assert.Contains(Row("RetarderTempText", "176°F"), shown[1]);
        Assert.Contains("button #ShowLogsButton", shown[2]);
        Assert.DoesNotContain("serious error", shown[2]);
        // The software id, a peer-to-peer transfer; the truck and brakes sent nothing and stay hidden.
        Assert.Contains(Row("EngineSoftwareIdText", "ENG-SW-1.2.3"), shown[3]);
        Assert.DoesNotContain("#VehicleMakeText", shown[3]);
        Assert.DoesNotContain("#BrakesMakeText", shown[3]);
        // Drive opens again on the transmission, which sends no controlling source.
        Assert.Contains(Row("TransControllingSourceText", "NA"), shown[4]);
    }

    [Fact]
    public void FreezeFrameInUserUnitsSignalTapShowsRssiTripWithoutOdometerAndHomeAfterDisconnect()
    {
        string data = HostRun.Installed();

        string[] shown = HostRun.Shown(HostRun.Run(data, HostRun.Scenario("values"), "wait 3", "tap Connect", "wait 20",
            "tap repair.png", "wait 3", "tap Button1", "wait 2", "tap faults.png", "wait 3", "tap Button1", "wait 3", "tap 100-1", "wait 5", "show",
            "tap back_arrow.png", "wait 3", "tap settings.png", "wait 3", "tap Signal Strength", "wait 2", "tap Button1", "wait 2",
            "tap Show Signal Strength", "wait 3", "tap SignalGauge", "wait 2", "show",
            "tap trip.png", "wait 3", "tap Button1", "wait 2", "tap IgnoreOdometerCheckBox", "tap Start Trip", "wait 12", "show",
            "tap home.png", "wait 3", "tap Disconnect", "wait 5", "show"));

        // DM4: 72 km/h, 90 C, 100 kPa.
        Assert.Contains(Row("SpeedText", "45 mph"), shown[0]);
        Assert.Contains(Row("TempText", "194°F"), shown[0]);
        Assert.Contains(Row("BoostText", "14.5 psi"), shown[0]);
        Assert.Contains("label #_ValueLabel \"-60 (RSSI)\"", shown[1]);
        // 80 km/h for about 12 s, with no odometer: 0.1 to 0.2 miles from the speed alone.
        Assert.Matches(new Regex("#TripDistanceText \\(tap\\)\n  label \"0\\.[12] mi\""), shown[2]);
        Assert.Contains("label \"Not Connected\"", shown[3]);
        Assert.DoesNotContain("Connected...", shown[3]);
        Assert.DoesNotContain("1FUJGLDR12LM12345", shown[3]);
    }

    [Fact]
    public void AnAssemblyTestShowsTheAdaptersResult()
    {
        string data = HostRun.Installed();

        // Assembly Test mode (its password is the app's own) opens the Testing page on connecting;
        // the test runs on the page's own connect, and the adapter answers when its LED test ends.
        string[] shown = HostRun.Shown(HostRun.Run(data, HostRun.Scenario("values"), "wait 3", "tap settings.png", "wait 3", "tap System", "wait 3",
            "tap AssemblyTestCheckBox", "type PopupEntry <assembly-test-password>", "tap Button1", "wait 2", "tap Yes", "wait 3",
            "tap Connect", "wait 15", "tap Disconnect", "wait 3", "tap Connect", "wait 25", "show"));

        Assert.Contains("label \"FennoVan Assembly Test\"", shown[0]);
        Assert.Contains("The Assembly Test was Successful.", shown[0]);
    }

    [Fact]
    public void LightSensorNightModeSurvivesARestartAndASideTripKeepsItsName()
    {
        string data = HostRun.Installed();
        HostRun.Run(data, ["--lux", "3"], "wait 3", "tap settings.png", "wait 3", "tap Night Mode", "wait 1", "tap Light Sensor", "wait 3",
            "tap home.png", "wait 2", "tap Button1", "wait 2", "tap close.png", "wait 2");

        string[] shown = HostRun.Shown(HostRun.Run(data, ["--lux", "3"], "wait 6", "show",
            "tap trip.png", "wait 3", "tap Button1", "wait 2", "tap Start Trip", "wait 3", "tap Button2", "wait 3",
            "tap Side Trip", "wait 3", "show"));

        Assert.Contains("background #000000", shown[0]);
        // The parent trip is named by its start time; the side trip adds "-ST" and the time.
        Assert.Matches(new Regex("#TripNameEntry \"\\d{8}-\\d{4}-ST\\d{4}\""), shown[1]);
    }

    [Fact]
    public void AnEndLocationTypedDuringATripStaysWhenTheTripEnds()
    {
        string data = HostRun.Installed();

        // GPS finds Seattle; the driver types Boise as the end location, then ends the trip.
        string[] shown = HostRun.Shown(HostRun.Run(data, ["--lat", "47.6", "--lon", "-122.3", "--place", "Seattle, WA, United States"],
            "wait 3", "tap trip.png", "wait 3", "tap Button1", "wait 2", "tap Start Trip", "wait 3", "tap Button1", "wait 3", "tap Button2", "wait 3",
            "type CurrentLocationEntry Boise, ID", "wait 2", "tap End Trip", "wait 3", "tap Button1", "wait 2", "show"));

        Assert.Contains("entry in #TripFromEntry \"Seattle, WA\"", shown[0]);
        Assert.Contains("entry in #TripToEntry \"Boise, ID\"", shown[0]);
    }
}

/// <summary>
/// Figures App.Vehicle works out, on fresh settings and vehicle data that are put back afterwards
/// for the other tests of the collection.
/// </summary>
[Collection("App")]
public class VehicleFigureTests
{
    // Runs Check on fresh metric settings, vehicle and vehicle data, then puts the old ones back.
    static async Task WithFreshFigures(Action Check)
    {
        (string SavedPath, SettingsXml SavedSettings, Vehicle SavedVehicle, Trip SavedTrip) = (App.AppPath, App.Settings, App.Vehicle, App.Trip);
        (VehicleData SavedJ1939, VehicleData SavedJ1708, VehicleData SavedOBD2) = (J1939.Data, J1708.Data, OBD2.Data);
        App.AppPath = HostRun.NewDataFolder();
        try
        {
            App.Settings = new SettingsXml();
            await App.Settings.Initialize();
            App.Vehicle = new Vehicle();
            (J1939.Data, J1708.Data, OBD2.Data) = (new VehicleData(), new VehicleData(), new VehicleData());
            App.Settings.Data.Metric = true;
            Check();
        }
        finally
        {
            (App.AppPath, App.Settings, App.Vehicle, App.Trip) = (SavedPath, SavedSettings, SavedVehicle, SavedTrip);
            (J1939.Data, J1708.Data, OBD2.Data) = (SavedJ1939, SavedJ1708, SavedOBD2);
        }
    }

    [Fact]
    public Task MetricHorsepowerTwoTankFuelLevelAndDemoDataOfAThreeTyreAxle() => WithFreshFigures(() =>
    {
        // 50% of 2000 N·m (737.56 lb·ft) at 1500 rpm.
        App.Settings.Data.MaxTorque = 2000;
        J1939.Data.EngineTorque = 50;
        J1939.Data.RPM = 1500;
        Assert.Equal(210.7, App.Vehicle.Horsepower, 1);

        // 150 L used since the fill, from tanks of 400 L and 200 L: 450 of 600 L left.
        App.Settings.Data.CalculateFuelLevel = true;
        App.Settings.Data.PrimaryFuelCapacity = 400;
        App.Settings.Data.SecondaryFuelCapacity = 200;
        App.Settings.Data.LastTankFuelUsed = 1000;
        J1939.Data.HiResFuelUsed = 1150;
        Assert.Equal(75, App.Vehicle.FuelLevel, 1);

        // Demo data for a single axle of three tyres.
        App.Settings.Data.TPMSAxles[0].Tires = 3;
        J1939.Data = new VehicleData();
        App.Vehicle.InitializeDemoData();
        Assert.Equal(TireStatuses.OK, J1939.Data.Tires[2].Status);
    });

    [Fact]
    public Task TripFuelEconomyStartsAtItsFirstRatioDemoTripConvertsOnceAndDefRangeGaugeShowsDistance() => WithFreshFigures(() =>
    {
        App.SetLanguage(Languages.English);

        // A running trip, key on, of 100 km on 40 L: 2.5 km/L at once, not halved with nothing.
        App.Trip = new Trip();
        App.Trip.Data.StartDate = 1;
        App.Trip.Data.StartOdometer = 1000;
        App.Trip.Data.StartFuelUsed = 500;
        J1939.Data.HiResOdometer = 1100000;
        J1939.Data.HiResFuelUsed = 540;
        App.Vehicle.KeyState = KeyStates.On;
        Assert.Equal(2.5, App.Trip.FuelEconomy(), 2);

        // The demo trip set up twice (the Trip page shown again): 3558 miles are 5726 km once.
        App.Trip.InitializeDemoData();
        App.Trip.InitializeDemoData();
        Assert.Equal(5726, App.Trip.Demo_TripDistance, 0);

        // Half of a 40 L DEF tank at 1100 km on 110 L of DEF: 20 L left, 200 km to go.
        App.Settings.Data.DefCapacity = 40;
        J1939.Data.DefLevel = 50;
        J1939.Data.DefUsed = 110;
        Assert.Equal(200, new BfVehicleDash().GetGaugeData(0, BfVehicleDash.GaugeTypes.DefDistRemaining), 1);
    });
}
