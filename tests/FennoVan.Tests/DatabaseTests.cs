using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace FennoVan.Tests;

/// <summary>
/// The app's own database jobs on the host, against the database stand-in (stubs/FennoVan.Database)
/// on a free port with a new store and the example data file (Data/database.txt), whose email
/// server is the mail catcher that .ci/site.sh starts.
/// </summary>
[Collection("Host")]
public class DatabaseTests : IClassFixture<DatabaseTests.Server>
{
    public sealed class Server : IDisposable
    {
        readonly Process process;
        public readonly string ConnectionString;

        public Server()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "FennoVan.Database.dll"), "--port", "0",
                "--store", HostRun.NewDataFolder(), "--data", Path.Combine(AppContext.BaseDirectory, "Data", "database.txt") })
                start.ArgumentList.Add(arg);
            process = Process.Start(start);
            // "FennoVan database on 127.0.0.1:<port>, store <folder>"
            string port = process.StandardOutput.ReadLine().Split(':')[1].Split(',')[0];
            ConnectionString = $"Server=127.0.0.1,{port};User ID=fennovan;Password=fennovan;Encrypt=false";
        }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }
    }

    static readonly string MailFolder = Path.Combine(Environment.GetEnvironmentVariable("SITE_MAIL_DIR") ?? "/tmp/site-mail", "new");

    // A new user's first run with the database: the app selection, the permission notice, the EULA.
    static readonly string[] Install = ["tap Trucks", "wait 3", "tap OK", "wait 1", "tap AgreeCheckBox", "tap DoNotShowEULACheckBox", "tap AcceptButton", "wait 3"];

    readonly string[] database;

    public DatabaseTests(Server server) { database = ["--database", server.ConnectionString]; }

    static HashSet<string> Mail() => [.. Directory.Exists(MailFolder) ? Directory.GetFiles(MailFolder) : []];

    // The messages that reached the catcher since "before".
    static string[] MailSince(HashSet<string> before) => [.. Directory.GetFiles(MailFolder).Where(f => !before.Contains(f)).Select(File.ReadAllText)];

    static string Message(string[] mail, string subject) => mail.First(m => m.Contains("\nSubject: " + subject));

    [Fact]
    public void SupportMailVersionNoticeAndRefusedRegistrationComeThroughTheDatabase()
    {
        var before = Mail();

        // The event log is sent while a new install's log is still empty.
        string[] shown = HostRun.Shown(HostRun.Run(HostRun.NewDataFolder(), [.. database, .. HostRun.Scenario("truck")], [.. Install,
            "tap settings.png", "wait 2", "tap Send the Event Log", "wait 8", "show", "tap OK", "wait 1",
            "tap about.png", "wait 2", "show", "tap No", "wait 2", "show",
            "tap home.png", "wait 2", "tap Connect", "wait 15", "show", "tap Got It", "wait 3", "show",
            "tap settings.png", "wait 2", "tap Demo Mode", "wait 2", "tap faults.png", "wait 2", "tap Yes", "wait 3",
            "tap 97-0", "wait 3", "tap Email Fault", "wait 8"]));

        Assert.Contains("Email was sent", shown[0]);
        var mail = MailSince(before);
        string log = Message(mail, "FennoVan for Trucks Send the Event Log");
        Assert.Contains("To: FennoVan Support <support@fennovan.example>", log);
        Assert.Contains("From: FennoVan NoReply <noreply@fennovan.example>", log);
        Assert.Contains("filename=EventLog.txt", log);
        Assert.Contains("filename=Settings.xml", log);
        Assert.Contains("Fault Code: \t97-0", Message(mail, "Fault Demo "));
        // The data file's app version 1.1.0 is newer than the app's 1.0.0.
        Assert.Contains("There is a new version of the FennoVan Apps (1.1.0).", shown[1]);
        Assert.Contains("label \" (1.1.0 is Available)\"", shown[2]);
        // Registration always refuses: the notice, and the adapter is not kept connected.
        Assert.Contains("Your Adapter is not registered.", shown[3]);
        Assert.Contains("button #ConnectButton \"Connect\"", shown[4]);
    }

    [Fact]
    public void ADashIsUploadedListedDownloadedSharedAndRemoved()
    {
        var before = Mail();
        string data = HostRun.NewDataFolder();

        // Saved as Night Run and uploaded, then saved as Highway and uploaded: two entries. Highway's
        // saved copy is deleted before it is downloaded again; Remove takes the live dash's entry.
        string[] shown = HostRun.Shown(HostRun.Run(data, database, [.. Install,
            "tap dash_customize.png", "tap Got It", "tap SaveDashLink", "type FileNameEntry Night Run",
            "type NotesEditor Gauges for the night", "tap SaveButton", "tap OK", "back",
            "tap UploadDashLink", "tap OK", "tap OK", "wait 3", "tap OK", "wait 8",
            "tap SaveDashLink", "type FileNameEntry Highway",
            "type NotesEditor Gauges for the highway", "tap SaveButton", "tap OK", "back",
            "tap UploadDashLink", "tap OK", "tap OK", "wait 3", "show", "tap OK", "wait 8",
            "tap LoadDashLink", "tap Highway", "tap DeleteButton", "tap Yes", "show", "tap OK", "back",
            "tap DownloadLink", "wait 3", "show", "tap StreamImageSource", "tap OK", "wait 2", "show", "tap OK", "back",
            "tap ShareDashLink", "tap Highway", "type EmailEntry friend@example.com", "tap ShareButton", "wait 8", "show", "tap OK", "back",
            "tap RemoveDashLink", "tap Yes", "wait 8", "show", "tap OK", "tap DownloadLink", "wait 3", "show"]));

        Assert.Contains("Your custom dash has been uploaded.", shown[0]);
        Assert.Contains("Your custom dash has been deleted.", shown[1]);
        // The repository's list: the dash's name, notes and screenshot.
        Assert.Contains("label \"Highway\"", shown[2]);
        Assert.Contains("label \"Gauges for the highway\"", shown[2]);
        Assert.Contains("image StreamImageSource (tap)", shown[2]);
        Assert.Contains("label \"Night Run\"", shown[2]);
        Assert.Contains("The 'Highway' custom dash has been downloaded.", shown[3]);
        Assert.True(File.Exists(Path.Combine(data, "Dashes", "Highway.xml")));
        Assert.Contains("Your custom dash has been sent.", shown[4]);
        Assert.Contains("Your custom dash has been removed.", shown[5]);
        Assert.Contains("label \"Night Run\"", shown[6]);
        Assert.DoesNotContain("label \"Highway\"", shown[6]);
        var mail = MailSince(before);
        string upload = Message(mail, "FennoVan for Trucks Repository Dash - Uploading Highway");
        Assert.Contains("filename=Dash.xml", upload);
        Assert.Contains("filename=ScreenShot.png", upload);
        string share = Message(mail, "FennoVan Apps Shared Custom Dash");
        Assert.Contains("To: friend@example.com", share);
        Assert.Contains("filename=Highway.xml", share);
        Assert.Contains("To: FennoVan Support <support@fennovan.example>", Message(mail, "FennoVan for Trucks Repository Dash - Removing Highway"));
    }

    [Fact]
    public void AnUnreachableDatabaseLeavesTheAppToRunWithoutIt()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        string run = HostRun.Run(HostRun.NewDataFolder(), ["--database", $"Server=127.0.0.1,{port};User ID=fennovan;Password=fennovan;Encrypt=false;Connect Timeout=2"],
            "tap Trucks", "wait 8", "show");

        Assert.DoesNotContain("System Error", run);
        Assert.Contains("label \"FennoVan Apps needs you to grant the following permissions", HostRun.Shown(run)[^1]);
    }
}
