using Xunit;

namespace FennoVan.Tests;

/// <summary>
/// Home's connect through the app's own connection code, against the simulated adapter of a
/// scenario file (tests/FennoVan.Tests/Scenarios).
/// </summary>
[Collection("Host")]
public class ConnectionTests
{
    static readonly string Scenarios = Path.Combine(AppContext.BaseDirectory, "Scenarios");

    static string[] Scenario(string name) => ["--scenario", Path.Combine(Scenarios, name + ".txt")];

    // Opens a page from the navigation bar and answers its one-time notice, if any.
    static string[] Open(string image) => [$"tap {image}", "wait 3", "tap Button1", "wait 2", "show"];

    static string Between(string output, string from, string to)
    {
        int start = output.IndexOf(from);
        return output[start..output.IndexOf(to, start)];
    }

    // What the phone showed after the last "show".
    static string LastShown(string output) => output[output.LastIndexOf("> show")..];

    [Fact]
    public void LowEnergyConnectBringsLiveValuesFaultsAndVinThenDisconnects()
    {
        string data = HostRun.NewDataFolder();
        HostRun.Install(data);

        string run = HostRun.Run(data, Scenario("truck"), [.. new[] { "wait 3", "tap Connect", "wait 20" },
            .. Open("drive.png"), .. Open("faults.png"), .. Open("info.png"), .. Open("home.png"), "tap Disconnect", "wait 6", "show"]);

        string drive = Between(run, "> tap drive.png", "> tap faults.png"), faults = Between(run, "> tap faults.png", "> tap info.png"),
            info = Between(run, "> tap info.png", "> tap home.png");
        Assert.Contains("label \"1,500\"", drive);
        Assert.Contains("label \"50 mph\"", drive);
        Assert.Contains("label \"100-1\"", faults);
        Assert.Contains("label \"Engine Oil Pressure\"", faults);
        Assert.Contains("label \"110-0\"", faults);
        Assert.Contains("label \"1FUJGLDR12LM12345\"", info);
        Assert.Contains("button #ConnectButton \"Connect\"", LastShown(run));
    }

    [Fact]
    public void ClassicBluetoothConnectsWhenTheSettingIsOn()
    {
        string data = HostRun.NewDataFolder();
        HostRun.Install(data);
        HostRun.Run(data, "wait 3", "tap settings.png", "wait 2", "tap Use Bluetooth Classic (2.1)", "wait 1",
            "tap home.png", "wait 2", "tap Button1", "wait 2", "tap close.png", "wait 2");

        string run = HostRun.Run(data, Scenario("classic"), [.. new[] { "wait 3", "tap Connect", "wait 20" }, .. Open("drive.png")]);

        Assert.Contains("label \"1,200\"", LastShown(run));
    }

    [Fact]
    public void AnIncompatibleOrSecuredAdapterIsNotConnected()
    {
        string data = HostRun.NewDataFolder();
        HostRun.Install(data);

        string incompatible = HostRun.Run(data, Scenario("incompatible"), "wait 3", "tap Connect", "wait 10", "show");
        Assert.Contains("not compatible with this version of the App", LastShown(incompatible));

        // The adapter refuses the app's (empty) credentials: sign-in never completes, and the
        // user's Disconnect ends the attempt.
        string secured = HostRun.Run(data, Scenario("secured"), "wait 3", "tap Connect", "wait 10", "tap Disconnect", "wait 5", "show");
        Assert.DoesNotContain("button #DisconnectButton", secured);
        Assert.Contains("button #ConnectButton \"Connect\"", LastShown(secured));
    }
}
