using Xunit;

namespace FennoVan.Tests;

/// <summary>
/// Settings, dash and adapter jobs on the host: two shared runs, one on the Settings pages and one
/// across a restart (Auto Connect, Simple Dash, Backup and Restore), whose connection to the
/// simulated truck (tests/FennoVan.Tests/Scenarios) then serves the adapter's pages.
/// </summary>
[Collection("Host")]
public class SettingsTests
{
    // Settings, then Settings' System, left unchanged, Hide Descriptions, Dealer Search Order with
    // no app database, then System's Assembly Test password prompt; the app's Close saves the settings.
    static readonly Lazy<(string Data, string[] Shown)> SettingsRun = new(() =>
    {
        string data = HostRun.Installed();
        string run = HostRun.Run(data, "wait 3", "tap settings.png", "wait 3", "tap home.png", "wait 3",
            "tap settings.png", "wait 3", "tap System", "wait 3", "tap home.png", "wait 3", "show",
            "tap settings.png", "wait 3", "tap Hide Descriptions", "wait 4", "show",
            "tap Dealer Search Order", "wait 3", "show", "tap Button1", "wait 1",
            "tap System", "wait 2", "tap Button1", "wait 3", "tap Assembly Test", "wait 4", "show",
            "tap Button2", "wait 2", "tap close.png", "wait 2");
        return (data, HostRun.Shown(run));
    });

    // First run: Simple Dash, Auto Connect and Keep Screen On, a backup, Keep Screen On off again,
    // then the backed-up Settings.xml restored (the app closes). Second run, on the truck: Home
    // (the app may have moved on to the faults it found, with a notice), Customize Dash,
    // Settings, Test the Adapter (its result comes while the app's notice is open) and Adapter Memory.
    static readonly Lazy<(string Data, string[] Before, string[] After)> RestartRun = new(() =>
    {
        string data = HostRun.Installed();
        string before = HostRun.Run(data, "wait 3", "tap dash_customize.png", "wait 3", "tap Button1", "wait 2",
            "tap ShowSimpleDashCheckBox", "wait 2", "tap Button1", "wait 2",
            "tap settings.png", "wait 3", "tap Auto Connect", "tap Keep Screen On", "tap home.png", "wait 2", "tap Button1", "wait 2",
            "tap settings.png", "wait 3", "tap Backup / Restore", "wait 2", "tap Backup Files", "wait 2",
            "tap Button1", "wait 3", "tap Button1", "wait 2", "tap Button1", "wait 2", "show", "tap Button1", "wait 2",
            "tap Keep Screen On", "tap Restore Files", "wait 2", "tap Button1", "type prompt " + Path.Combine(data, "Downloads", "Settings.xml"),
            "wait 2", "show", "tap Button1", "wait 4");
        string after = HostRun.Run(data, HostRun.Scenario("truck"), "wait 25",
            "tap Button1", "wait 2", "tap home.png", "wait 3", "tap Button1", "wait 2", "show",
            "tap dash_customize.png", "wait 3", "tap Button1", "wait 2", "show",
            "tap settings.png", "wait 3", "show", "tap Test the Adapter", "wait 2", "show", "tap Button1", "wait 25", "show", "tap Button1", "wait 2",
            "tap System", "wait 3", "tap Adapter Memory", "wait 2", "show");
        return (data, HostRun.Shown(before), HostRun.Shown(after));
    });

    [Fact]
    public void LeavingSettingsUnchangedAsksNothingAndLeavesTheTimeoutsTheAppsOwn()
    {
        var (data, shown) = SettingsRun.Value;

        Assert.Contains("== FennoVan for Trucks - Home ==", shown[0]);
        Assert.DoesNotContain("Settings have changed", shown[0]);
        string settings = File.ReadAllText(Path.Combine(data, "Settings.xml"));
        Assert.Contains("<IsUserDiscoveryTimeout>false</IsUserDiscoveryTimeout>", settings);
        Assert.Contains("<IsUserConnectionTimeout>false</IsUserConnectionTimeout>", settings);
    }

    [Fact]
    public void HideDescriptionsRebuildsTheSettingsPageAtOnce()
    {
        var (data, shown) = SettingsRun.Value;

        Assert.Contains("label \"Hide Descriptions\"", shown[1]);
        Assert.DoesNotContain("Show all data as metric.", shown[1]);
        Assert.DoesNotContain("Do not show the descriptions", shown[1]);
    }

    [Fact]
    public void DealerSearchOrderAlertsWhenTheDealerNamesCannotBeLoaded()
    {
        var (data, shown) = SettingsRun.Value;

        Assert.Contains("label \"Unable to retrieve Dealer Names. This may be caused by no available network.\"", shown[2]);
        Assert.DoesNotContain("serious error", shown[2]);
    }

    [Fact]
    public void APasswordPromptWaitsForTheAnswer()
    {
        var (data, shown) = SettingsRun.Value;

        Assert.Contains("label \"Please enter the Assembly Test password\"", shown[3]);
        Assert.Contains("button #Button2 \"Cancel\"", shown[3]);
    }

    [Fact]
    public void SimpleDashStaysOnAfterARestart()
    {
        var (data, before, after) = RestartRun.Value;

        Assert.Contains("<IsAbsoluteLayout>false</IsAbsoluteLayout>", File.ReadAllText(Path.Combine(data, "Dashes", "Current", "Dash.xml")));
        Assert.Contains("#ShowSimpleDashCheckBox (tap)\n  label \"\"\n  checkbox on", after[1]);
    }

    [Fact]
    public void AutoConnectConnectsAtStart()
    {
        var (data, before, after) = RestartRun.Value;

        Assert.Contains("== FennoVan for Trucks - Home ==", after[0]);
        Assert.Contains("button #DisconnectButton \"Disconnect\"", after[0]);
    }

    [Fact]
    public void BackupFilesSavesIntoDownloads()
    {
        var (data, before, after) = RestartRun.Value;

        Assert.Contains("label \"Your Backup is Complete.\"", before[0]);
        foreach (string file in new[] { "Settings.xml", "Colors.xml", "Dash.xml" })
            Assert.True(File.Exists(Path.Combine(data, "Downloads", file)), file);
    }

    [Fact]
    public void RestoredSettingsSurviveTheClose()
    {
        var (data, before, after) = RestartRun.Value;

        Assert.Contains("label \"Restoring App Settings requires the App to close. You can re-open the App after it's been closed.\"", before[1]);
        Assert.Contains("label \"Keep Screen On\" (tap)\n  checkbox on", after[2]);
    }

    [Fact]
    public void TestTheAdapterRunsWithTheKeyOnFromTheAdaptersBusReport()
    {
        var (data, before, after) = RestartRun.Value;

        Assert.Contains("Are you sure you want to test the Adapter?", after[3]);
        Assert.DoesNotContain("ignition", after[3]);
        Assert.Contains("label \"The Adapter Test was Successful.\"", after[4]);
    }

    [Fact]
    public void AdapterMemoryShowsWhatTheAdapterHolds()
    {
        var (data, before, after) = RestartRun.Value;

        Assert.Matches("entry in #AdapterMemoryLink \"Adapter Memory \\([1-9][0-9]*\\)\"", after[5]);
    }
}
