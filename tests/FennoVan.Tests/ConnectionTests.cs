/*
 * Each test scripts the app through HostRun. Installed gives a data folder, and Run replays tap,
 * wait, type and show commands against it, optionally with a scenario's simulated adapter or host
 * arguments, then returns the printed transcript. Successive runs on one folder share its saved
 * settings, so a setup run configures the runs after it. The transcript echoes each command after
 * "> ", which Between uses to slice out what one page printed. Shown returns the printed screens
 * in order, [^1] being the last. Tests in the "Host" collection are not run in parallel with each
 * other under xUnit.
 */
using Xunit;

namespace FennoVan.Tests;

/// <summary>
/// Home's connect through the app's own connection code, against the simulated adapter of a
/// scenario file (tests/FennoVan.Tests/Scenarios).
/// </summary>
[Collection("Host")]
public class ConnectionTests
{
    /// <summary>
    /// Returns the text from the first occurrence of from up to, but not including, the next
    /// occurrence of to, so the slice starts with the from marker. For example, Between("x&gt; tap
    /// a\nA&gt; tap b", "&gt; tap a", "&gt; tap b") gives "&gt; tap a\nA". If either marker is
    /// missing, IndexOf gives -1 and the call throws ArgumentOutOfRangeException, failing the test.
    /// </summary>
    static string Between(string output, string from, string to)
    {
        int start = output.IndexOf(from);
        return output[start..output.IndexOf(to, start)];
    }

    [Fact]
    public void LowEnergyConnectBringsLiveValuesFaultsAndVinThenDisconnects()
    {
        string data = HostRun.Installed();

        // Each page is opened by its own tap, so the slices below hold what that page printed. The
        // final show comes after Disconnect and a 6-second wait.
        string run = HostRun.Run(data, HostRun.Scenario("truck"), [.. new[] { "wait 3", "tap Connect", "wait 20" },
            .. HostRun.Open("drive.png"), .. HostRun.Open("faults.png"), .. HostRun.Open("info.png"), .. HostRun.Open("home.png"), "tap Disconnect", "wait 6", "show"]);

        string drive = Between(run, "> tap drive.png", "> tap faults.png"), faults = Between(run, "> tap faults.png", "> tap info.png"),
            info = Between(run, "> tap info.png", "> tap home.png");
        // On this page the engine speed carries a thousands separator, while the dash gauge later
        // shows the same 1500 without one.
        Assert.Contains("label \"1,500\"", drive);
        Assert.Contains("label \"50 mph\"", drive);
        Assert.Contains("label \"100-1\"", faults);
        Assert.Contains("label \"Engine Oil Pressure\"", faults);
        Assert.Contains("label \"110-0\"", faults);
        Assert.Contains("label \"1FUJGLDR12LM12345\"", info);
        // The last screen, after disconnecting, shows the Connect button again.
        Assert.Contains("button #ConnectButton \"Connect\"", HostRun.Shown(run)[^1]);
    }

    [Fact]
    public void ClassicBluetoothConnectsWhenTheSettingIsOn()
    {
        string data = HostRun.Installed();
        // This setup run only switches on the Bluetooth Classic setting. The setting stays in data
        // for the scenario run below.
        HostRun.Run(data, "wait 3", "tap settings.png", "wait 2", "tap Use Bluetooth Classic (2.1)", "wait 1",
            "tap home.png", "wait 2", "tap Button1", "wait 2", "tap close.png", "wait 2");

        string run = HostRun.Run(data, HostRun.Scenario("classic"), [.. new[] { "wait 3", "tap Connect", "wait 30" }, .. HostRun.Open("drive.png")]);

        Assert.Contains("label \"1,200\"", HostRun.Shown(run)[^1]);
    }

    [Fact]
    public void AnIncompatibleOrSecuredAdapterIsNotConnected()
    {
        string data = HostRun.Installed();

        // The same data folder is used with two different scenario files, one run each.
        string incompatible = HostRun.Run(data, HostRun.Scenario("incompatible"), "wait 3", "tap Connect", "wait 10", "show");
        Assert.Contains("not compatible with this version of the App", HostRun.Shown(incompatible)[^1]);

        // The adapter refuses the app's (empty) credentials: the attempt ends and the app says so.
        string secured = HostRun.Run(data, HostRun.Scenario("secured"), "wait 3", "tap Connect", "wait 10", "show", "tap Button1", "wait 2", "show");
        // [0] is the screen shown while the refusal message is up, and [^1] is the screen after
        // Button1 is tapped. By then the page offers Connect and no Disconnect.
        Assert.Contains("You are not authorized to access this Adapter.", HostRun.Shown(secured)[0]);
        Assert.DoesNotContain("button #DisconnectButton", HostRun.Shown(secured)[^1]);
        Assert.Contains("button #ConnectButton \"Connect\"", HostRun.Shown(secured)[^1]);
    }

    // Connects on the truck scenario and leaves the page the app may have moved to.
    static readonly string[] ConnectTruck = ["wait 3", "tap Connect", "wait 20", "tap repair.png", "wait 3", "tap Button1", "wait 2"];

    [Fact]
    public void RepairAndDashGaugesShowDecodedValues()
    {
        string data = HostRun.Installed();

        // The dash's notices are answered as they come (up to three on a first visit).
        string[] shown = HostRun.Shown(HostRun.Run(data, HostRun.Scenario("truck"), [.. ConnectTruck, "show",
            "tap dash.png", "wait 3", "tap Button1", "wait 2", "tap Button1", "wait 3", "tap Button1", "wait 5", "show"]));

        // shown[0] is printed right after connecting. shown[1] is printed on the dash after its
        // notices are answered.
        Assert.Contains("label \"194°F\"", shown[0]);
        Assert.Contains("label #_ValueLabel \"1500 rpm\"", shown[1]);
        Assert.Contains("label #_ValueLabel \"194°F\"", shown[1]);
    }

    [Fact]
    public void AFaultOpensItsDetailAndIsResetThenCleared()
    {
        string data = HostRun.Installed();

        string[] shown = HostRun.Shown(HostRun.Run(data, HostRun.Scenario("truck"), [.. ConnectTruck, .. HostRun.Open("faults.png"),
            "tap 100-1", "wait 3", "show",
            "tap back_arrow.png", "wait 3", "tap Reset Faults", "wait 2", "tap Button1", "wait 2", "tap Button1", "wait 5", "show",
            "tap InActive Faults", "wait 2", "tap Button1", "wait 5", "show",
            "tap Clear Faults", "wait 2", "tap Button1", "wait 5", "show"]));

        // Open's visit prints shown[0]. That makes shown[1] the 100-1 detail, [2] the list after
        // reset, [3] the inactive list and [4] the list after clearing.
        Assert.Contains("label \"Data valid but below normal range - most severe\"", shown[1]);
        // The slice between the OccurrenceText and LampText markers makes sure the "3" matched is
        // the occurrence count and not some other label.
        Assert.Contains("label \"3\"", Between(shown[1], "#OccurrenceText", "#LampText"));
        Assert.DoesNotContain("100-1", shown[2]);
        // After the reset, 100-1 has left the active list but is listed with 110-0 under InActive
        // Faults. Clearing then removes it, and the toggle then reads Active Faults.
        Assert.Contains("label \"100-1\"", shown[3]);
        Assert.Contains("label \"110-0\"", shown[3]);
        Assert.DoesNotContain("100-1", shown[4]);
        Assert.Contains("button #InActiveButton \"Active Faults\"", shown[4]);
    }

    [Fact]
    public void SignalStrengthShowsTheAdaptersRssiWhileConnected()
    {
        string data = HostRun.Installed();

        // RSSI -60 dBm on the -100..-40 scale of an uncalibrated adapter.
        string run = HostRun.Run(data, HostRun.Scenario("truck"), [.. ConnectTruck, "tap settings.png", "wait 3", "tap Signal Strength", "wait 2",
            "tap Button1", "wait 2", "tap Show Signal Strength", "wait 3", "show"]);

        // (-60 - (-100)) / (-40 - (-100)) = 40 / 60 ≈ 0.667, shown as 67.
        Assert.Contains("label #_ValueLabel \"67 (Good)\"", HostRun.Shown(run)[^1]);
    }

    [Fact]
    public void TpmsShowsTheTyreOnceConfiguredAndTheAppRestarted()
    {
        string data = HostRun.Installed();
        // This setup run saves the TPMS vendor, tyre count and trailer choice in data. Only the
        // later run, on the truck scenario, connects.
        HostRun.Run(data, "wait 3", "tap settings.png", "wait 3", "tap TPMS Configuration", "wait 3", "tap Button1", "wait 1",
            "tap TPMS Vendor", "wait 1", "tap None", "wait 1", "tap Pressure Pro", "wait 1", "type 0 4", "wait 1",
            "type NofTires2Entry 4", "wait 1", "tap Trailer2CheckBox", "wait 1",
            "tap Enable TPMS", "wait 1", "tap Button1", "wait 1", "tap home.png", "wait 2", "tap Button1", "wait 3");

        string run = HostRun.Run(data, HostRun.Scenario("truck"), [.. ConnectTruck, .. HostRun.Open("tpms.png")]);

        // 760 kPa and 30 C from the scenario, shown in the app's default imperial units.
        Assert.Contains("label \"110 psi\"", HostRun.Shown(run)[^1]);
        Assert.Contains("label \"86°F\"", HostRun.Shown(run)[^1]);

        // The second axle, ticked as a trailer, is still one.
        run = HostRun.Run(data, "wait 3", "tap settings.png", "wait 3", "tap TPMS Configuration", "wait 3", "show");
        // The regex needs the checkbox's block to read an empty label followed by "checkbox on",
        // line by line.
        Assert.Matches("#Trailer2CheckBox \\(tap\\)\\n  label \"\"\\n  checkbox on\\n", HostRun.Shown(run)[^1]);
    }

    [Fact]
    public void NightModeFollowsTheLightSensor()
    {
        string data = HostRun.Installed();

        // The host is started with "--lux 2". Choosing Light Sensor for Night Mode must then
        // switch the page background from white to black within the 6-second wait.
        string run = HostRun.Run(data, ["--lux", "2"], "wait 3", "tap settings.png", "wait 3", "show",
            "tap Night Mode", "wait 1", "tap Light Sensor", "wait 6", "show");

        Assert.Contains("background #FFFFFF", HostRun.Shown(run)[0]);
        Assert.Contains("background #000000", HostRun.Shown(run)[1]);
    }
}
