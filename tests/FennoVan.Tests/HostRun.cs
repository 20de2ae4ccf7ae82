using System.Diagnostics;

namespace FennoVan.Tests;

/// <summary>
/// Runs the app on the phone's stand-in (the README's start) in its own process, types the
/// commands and returns what the phone showed.
/// </summary>
static class HostRun
{
    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "fennovan-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string Run(string data, string[] options, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = data,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "FennoVan.Host.dll"));
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(data);
        foreach (string option in options)
            start.ArgumentList.Add(option);

        using var host = Process.Start(start);
        var output = host.StandardOutput.ReadToEndAsync();
        var errors = host.StandardError.ReadToEndAsync();
        foreach (string command in commands)
            host.StandardInput.WriteLine(command);
        host.StandardInput.WriteLine("quit");
        host.StandardInput.Close();
        if (!host.WaitForExit(180_000))
        {
            host.Kill(true);
            throw new TimeoutException("the host did not quit:\n" + output.Result);
        }
        return output.Result + errors.Result;
    }

    public static string Run(string data, params string[] commands) => Run(data, [], commands);

    /// <summary>The host's option for a scenario file of tests/FennoVan.Tests/Scenarios.</summary>
    public static string[] Scenario(string name) => ["--scenario", Path.Combine(AppContext.BaseDirectory, "Scenarios", name + ".txt")];

    /// <summary>Opens a page from the navigation bar and answers its one-time notice, if any.</summary>
    public static string[] Open(string image) => [$"tap {image}", "wait 3", "tap Button1", "wait 2", "show"];

    /// <summary>What each "show" printed, in order.</summary>
    public static string[] Shown(string output) => [.. output.Split("> show")[1..].Select(shown => shown.Split("\n> ")[0])];

    /// <summary>A new user's first run: the app selection, the permission notice and the EULA,
    /// accepted for good, then the app's own Close.</summary>
    public static string Install(string data) =>
        Run(data, "tap Trucks", "tap OK", "wait 1", "tap AgreeCheckBox", "tap DoNotShowEULACheckBox", "tap AcceptButton", "wait 3", "tap close.png", "wait 2");

    /// <summary>A new data folder where a user has installed the app (see Install).</summary>
    public static string Installed()
    {
        string data = NewDataFolder();
        Install(data);
        return data;
    }
}
