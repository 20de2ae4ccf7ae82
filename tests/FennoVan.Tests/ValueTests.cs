using System.Text.RegularExpressions;
using FennoVan;
using Xunit;

namespace FennoVan.Tests;

/// <summary>
/// Live values, figures, trips, night mode and connection results, through the app on the phone's
/// stand-in against the simulated adapter of a scenario file (tests/FennoVan.Tests/Scenarios).
/// </summary>
[Collection("Host")]
public class ValueTests
{
    static readonly string Scenarios = Path.Combine(AppContext.BaseDirectory, "Scenarios");

    static string[] Scenario(string name) => ["--scenario", Path.Combine(Scenarios, name + ".txt")];

    // Opens a page from the navigation bar and answers its one-time notice, if any.
    static string[] Open(string image) => [$"tap {image}", "wait 3", "tap Button1", "wait 2", "show"];

    // What each "show" printed, in order.
    static string[] Shown(string output) => [.. output.Split("> show")[1..].Select(shown => shown.Split("\n> ")[0])];

    // A data row as a page shows it: the row's name, then its value.
    static string Row(string name, string value) => $"#{name} (tap)\n  label \"{value}\"";

    [Fact]
    public void EachValueComesFromItsPgnOnDriveRepairAndInfoAndDataLogOpens()
    {
        string data = HostRun.Installed();

        string[] shown = Shown(HostRun.Run(data, Scenario("values"), ["wait 3", "tap Connect", "wait 20",
            "tap drive.png", "wait 3", "tap Button1", "wait 2", "tap TransDefButton", "wait 5", "show",
            .. Open("repair.png"), .. Open("logging.png"), "tap info.png", "wait 3", "tap Button1", "wait 15", "show"]));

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
    }

    [Fact]
    public void FreezeFrameInUserUnitsSignalTapShowsRssiAndHomeAfterDisconnect()
    {
        string data = HostRun.Installed();

        string[] shown = Shown(HostRun.Run(data, Scenario("values"), "wait 3", "tap Connect", "wait 20",
            "tap repair.png", "wait 3", "tap Button1", "wait 2", "tap faults.png", "wait 3", "tap Button1", "wait 3", "tap 100-1", "wait 5", "show",
            "tap back_arrow.png", "wait 3", "tap settings.png", "wait 3", "tap Signal Strength", "wait 2", "tap Button1", "wait 2",
            "tap Show Signal Strength", "wait 3", "tap SignalGauge", "wait 2", "show",
            "tap home.png", "wait 3", "tap Disconnect", "wait 5", "show"));

        // DM4: 72 km/h, 90 C, 100 kPa.
        Assert.Contains(Row("SpeedText", "45 mph"), shown[0]);
        Assert.Contains(Row("TempText", "194°F"), shown[0]);
        Assert.Contains(Row("BoostText", "14.5 psi"), shown[0]);
        Assert.Contains("label #_ValueLabel \"-60 (RSSI)\"", shown[1]);
        Assert.Contains("label \"Not Connected\"", shown[2]);
        Assert.DoesNotContain("Connected...", shown[2]);
        Assert.DoesNotContain("1FUJGLDR12LM12345", shown[2]);
    }

    [Fact]
    public void LightSensorNightModeSurvivesARestartAndASideTripKeepsItsName()
    {
        string data = HostRun.Installed();
        HostRun.Run(data, ["--lux", "3"], "wait 3", "tap settings.png", "wait 3", "tap Night Mode", "wait 1", "tap Light Sensor", "wait 3",
            "tap home.png", "wait 2", "tap Button1", "wait 2", "tap close.png", "wait 2");

        string[] shown = Shown(HostRun.Run(data, ["--lux", "3"], "wait 6", "show",
            "tap trip.png", "wait 3", "tap Button1", "wait 2", "tap Start Trip", "wait 3", "tap Button2", "wait 3",
            "tap Side Trip", "wait 3", "show"));

        Assert.Contains("background #000000", shown[0]);
        // The parent trip is named by its start time; the side trip adds "-ST" and the time.
        Assert.Matches(new Regex("#TripNameEntry \"\\d{8}-\\d{4}-ST\\d{4}\""), shown[1]);
    }
}

/// <summary>
/// Frames fed into the app's receive path, as VehicleDataTests does.
/// </summary>
[Collection("App")]
public class ReceivedValueTests
{
    // The start-up VehicleDataTests.Start does, unless it has run already in this process.
    static async Task Start()
    {
        if (App.CommData?.Comm != null) return;
        FennoVanHost.UiThread.Install();
        Environment.SetEnvironmentVariable("FENNOVAN_DATA", HostRun.NewDataFolder());
        App.InitializeAppPath();
        App.Settings = new SettingsXml();
        await App.Settings.Initialize();
        App.SetLanguage(Languages.English);
        App.Settings.Data.QueueAdapterData = false;
        Adapter.Initialize();
        App.Vehicle = new Vehicle();
        App.Vehicle.Initialize();
        App.CommData = new CommData();
        App.CommData.Comm = new CommBase();
        App.IsBTConnected = true;
        App.IsAuthenticated = true;
        await App.CommData.Comm.StartCheckingPackets();
    }

    [Fact]
    public async Task FuelEconomyPgnKeepsTheFractionOfEachEconomy()
    {
        await Start();
        // LFE bytes 2-3 and 4-5: 1/512 km/L per bit; 0x0280 gives 1.25, 0x0500 gives 2.5.
        byte[] Payload = [(byte)PIDCommands.PGNData, 0, 0xFE, 0xF2, 6, 0, 8, 0xFF, 0xFF, 0x80, 0x02, 0x00, 0x05, 0xFF, 0xFF];
        int Sum = 0;
        foreach (byte B in Payload) Sum = (Sum + B) > 255 ? Sum + B - 255 : Sum + B;
        await App.CommData.Comm.QueuePacketData([0, (byte)Payload.Length, (byte)Payload.Length, .. Payload, (byte)(255 - Sum)]);
        for (int i = 0; i < 200 && J1939.Data.AvgFuelEcon != 2.5; i++) await Task.Delay(10);

        Assert.Equal(2.5, J1939.Data.AvgFuelEcon);
        Assert.Equal(1.25, J1939.Data.InstFuelEcon);
    }
}
