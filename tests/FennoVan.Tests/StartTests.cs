/*
 * Drives the app through HostRun with scripted taps and waits, and checks the screens it printed.
 * It covers a new data folder's first run through app selection, EULA and Home, the next run
 * starting straight at Home, a declined EULA ending the app, and the pages reached from Home.
 * Tests in the Host collection never run in parallel with each other.
 */
using Xunit;

namespace FennoVan.Tests;

/// <summary>The app's start on the phone's stand-in: Setup, the app selection, the EULA, Home.</summary>
[Collection("Host")]
public class StartTests
{
    [Fact]
    public void NewUserReachesHomeAndTheNextRunStartsThere()
    {
        string data = HostRun.NewDataFolder();

        string first = HostRun.Install(data);
        Assert.Contains("button #AppSelect1 \"Trucks\"", first);
        Assert.Contains("== FennoVan for Trucks - EULA ==", first);
        Assert.Contains("== FennoVan for Trucks - Home ==", first);
        Assert.Contains("the app closed its window and ended", first);

        // The second run uses the same folder. It shows no app selection or EULA, so the first
        // run's choices were saved.
        string second = HostRun.Run(data, "wait 3");
        Assert.DoesNotContain("AppSelect1", second);
        Assert.DoesNotContain("EULA", second);
        Assert.Contains("button #ConnectButton \"Connect\"", second);
    }

    [Fact]
    public void DecliningTheEulaEndsTheApp()
    {
        string data = HostRun.NewDataFolder();

        // On this screen AcceptButton is captioned Decline, so tapping it ends the app before Home
        // is ever shown.
        string run = HostRun.Run(data, "tap Trucks", "tap OK", "wait 1", "tap AcceptButton", "wait 2");
        Assert.Contains("button #AcceptButton \"Decline\"", run);
        Assert.Contains("the app closed its window and ended", run);
        Assert.DoesNotContain("== FennoVan for Trucks - Home ==", run);
    }

    [Fact]
    public void HomesNavigationBarAndSettingsOpenTheirPages()
    {
        string data = HostRun.Installed();

        // Each page may first show a one-time notice, answered with its first button.
        string[] Open(string control) => [$"tap {control}", "wait 2", "tap Button1", "wait 1"];
        // The spread elements splice each page's four steps in order; "back" returns from each
        // settings page before the next one is opened.
        string run = HostRun.Run(data, [.. new[] { "wait 3" }, .. Open("drive.png"), .. Open("repair.png"), .. Open("info.png"),
            .. Open("about.png"), .. Open("settings.png"), .. Open("Signal Strength"), "back", "wait 2", .. Open("Fuel and DEF"),
            "back", "wait 2", .. Open("TPMS Configuration"), "back", "wait 2", .. Open("System")]);
        foreach (string page in new[] { "Drive", "Repair", "Info", "About", "Settings", "Signal Strength", "Fuel and DEF", "TPMS Configuration" })
            Assert.Contains($"== FennoVan for Trucks - {page} ==", run);
        Assert.Contains("label \"System Settings\"", run);
    }
}
