// Stands in for the maker's database server: the stored procedures the app's Database.cs calls.
// Shared dashes are kept in the store folder, one folder per dash id (dash.json with its details,
// dash.xml, the screenshot and images/); dealers, email servers, versions and reset-security
// addresses come from the staff's data file. Registration is a purchase check: it always refuses.
using System.Text.Json;

namespace FennoVanDatabase;

sealed class Procedures
{
    const int UnRegistered = 3;

    readonly string store;
    readonly StaffData staff;
    readonly object storeLock = new();

    public Procedures(string store, StaffData staff)
    {
        this.store = store;
        this.staff = staff;
        Directory.CreateDirectory(store);
    }

    /// <summary>The details of a shared dash (dash.json).</summary>
    sealed class DashInfo
    {
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public bool IsLandscape { get; set; }
        public string DeviceType { get; set; }
        public string DeviceMake { get; set; }
        public string DeviceModel { get; set; }
        public string Version { get; set; }
        public string Notes { get; set; }
        public string ScreenshotExt { get; set; }
        public DateTime Added { get; set; }
        public int Downloads { get; set; }
    }

    public Reply Run(string name, Dictionary<string, object> p)
    {
        var reply = new Reply();
        lock (storeLock)
        {
            switch (name)
            {
                case "AddDash_V10": AddDash(p); break;
                case "AddDashImage": AddDashImage(p); break;
                case "GetNofDashes": Scalar(reply, Dashes(Bit(p, "IsLandscape")).Count); break;
                case "GetDashes_V10": GetDashes(p, reply); break;
                case "GetDash_V10": GetDash(p, reply); break;
                case "GetNofDashImages": Scalar(reply, Images(Id(p)).Length); break;
                case "GetDashImages": GetDashImages(p, reply); break;
                case "GetDashScreenshot": GetDashScreenshot(p, reply); break;
                case "UpdateDash_V10": UpdateDash(p); break;
                case "DeleteDash_V10": reply.Status = DeleteDash(p); break;
                case "GetNofDealers": Scalar(reply, Dealers(p).Length); break;
                case "GetDealers": Rows(reply, [new("Name", ColumnType.Text)], Dealers(p).Select(n => new object[] { n })); break;
                case "GetEmailServers_V2": GetEmailServers(reply); break;
                case "GetCurrentVersions_V11": GetCurrentVersions(p, reply); break;
                case "GetHardwareVersions": GetHardwareVersions(p, reply); break;
                case "IsResetSecurity": reply.Status = staff.ResetSecurity.Contains(Text(p, "EmailAddress")) ? 1 : 0; break;
                case "RegisterUserAdapter": reply.Status = UnRegistered; break;
                case "IsRegisteredAdapter": Scalar(reply, 0); break;
                default: throw new InvalidOperationException($"Could not find stored procedure '{name}'.");
            }
        }
        return reply;
    }

    void AddDash(Dictionary<string, object> p)
    {
        string folder = DashFolder(Id(p));
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
        Directory.CreateDirectory(Path.Combine(folder, "images"));
        var info = new DashInfo
        {
            Name = Text(p, "Name"), EmailAddress = Text(p, "EmailAddress"), IsLandscape = Bit(p, "IsLandscape"),
            DeviceType = Text(p, "DeviceType"), DeviceMake = Text(p, "DeviceMake"), DeviceModel = Text(p, "DeviceModel"),
            Version = Text(p, "Version"), Notes = Text(p, "Notes"), ScreenshotExt = Path.GetFileName(Text(p, "ScreenshotExt")),
            Added = DateTime.UtcNow,
        };
        File.WriteAllBytes(Path.Combine(folder, "dash.xml"), Bytes(p, "Dash"));
        File.WriteAllBytes(Path.Combine(folder, "screenshot" + info.ScreenshotExt), Bytes(p, "Screenshot"));
        Save(folder, info);
    }

    void AddDashImage(Dictionary<string, object> p)
    {
        string folder = ExistingDash(Id(p));
        File.WriteAllBytes(Path.Combine(folder, "images", Path.GetFileName(Text(p, "FileName"))), Bytes(p, "Image"));
    }

    // Newest first; Start and End are row numbers from 1, both included.
    void GetDashes(Dictionary<string, object> p, Reply reply)
    {
        var dashes = Dashes(Bit(p, "IsLandscape"));
        int start = (int)Number(p, "Start"), end = (int)Number(p, "End");
        Column[] columns =
        [
            new("Id", ColumnType.Guid), new("Name", ColumnType.Text), new("EmailAddress", ColumnType.Text),
            new("IsLandscape", ColumnType.Bit), new("DeviceType", ColumnType.Text), new("DeviceMake", ColumnType.Text),
            new("DeviceModel", ColumnType.Text), new("Version", ColumnType.Text), new("Notes", ColumnType.Text),
            new("Screenshot", ColumnType.Binary),
        ];
        Rows(reply, columns, dashes.Skip(start - 1).Take(end - start + 1).Select(d => new object[]
        {
            d.Id, d.Info.Name, d.Info.EmailAddress, d.Info.IsLandscape, d.Info.DeviceType, d.Info.DeviceMake,
            d.Info.DeviceModel, d.Info.Version, d.Info.Notes, File.ReadAllBytes(Screenshot(d.Id, d.Info)),
        }));
    }

    void GetDash(Dictionary<string, object> p, Reply reply)
    {
        Guid id = Id(p);
        var rows = new List<object[]>();
        if (Load(id) is DashInfo info)
        {
            rows.Add([File.ReadAllBytes(Path.Combine(DashFolder(id), "dash.xml"))]);
            if (Bit(p, "IncrementDownloads"))
            {
                info.Downloads++;
                Save(DashFolder(id), info);
            }
        }
        Rows(reply, [new("Dash", ColumnType.Binary)], rows);
    }

    void GetDashImages(Dictionary<string, object> p, Reply reply) =>
        Rows(reply, [new("FileName", ColumnType.Text), new("Image", ColumnType.Binary)],
            Images(Id(p)).Select(f => new object[] { Path.GetFileName(f), File.ReadAllBytes(f) }));

    void GetDashScreenshot(Dictionary<string, object> p, Reply reply)
    {
        Guid id = Id(p);
        var rows = Load(id) is DashInfo info ? [new object[] { File.ReadAllBytes(Screenshot(id, info)) }] : new List<object[]>();
        Rows(reply, [new("Screenshot", ColumnType.Binary)], rows);
    }

    void UpdateDash(Dictionary<string, object> p)
    {
        Guid id = Id(p);
        string folder = ExistingDash(id);
        DashInfo info = Load(id);
        info.Version = Text(p, "Version");
        File.WriteAllBytes(Path.Combine(folder, "dash.xml"), Bytes(p, "Dash"));
        Save(folder, info);
    }

    // The number of dashes removed.
    int DeleteDash(Dictionary<string, object> p)
    {
        string folder = DashFolder(Id(p));
        if (!Directory.Exists(folder))
            return 0;
        Directory.Delete(folder, true);
        return 1;
    }

    // Index 0 is the app's empty slot; the app's dealers follow in the data file's order.
    string[] Dealers(Dictionary<string, object> p)
    {
        int app = (int)Number(p, "Application");
        return ["", .. staff.Dealers.Where(d => d.App == app).Select(d => d.Name)];
    }

    void GetEmailServers(Reply reply)
    {
        Column[] columns =
        [
            new("Host", ColumnType.Text), new("Port", ColumnType.Int), new("User", ColumnType.Text), new("Password", ColumnType.Text),
            new("Socket", ColumnType.TinyInt), new("NoReplyAddress", ColumnType.Text), new("SupportAddress", ColumnType.Text),
        ];
        Rows(reply, columns, staff.EmailServers);
    }

    void GetCurrentVersions(Dictionary<string, object> p, Reply reply)
    {
        var columns = new[] { "HW", "FW", "App" }.SelectMany(v => new[] { 1, 2, 3 }.Select(i => new Column(v + i, ColumnType.TinyInt))).ToArray();
        var rows = staff.Versions.TryGetValue((int)Number(p, "Platform"), out byte[] versions) ? [versions.Cast<object>().ToArray()] : new List<object[]>();
        Rows(reply, columns, rows);
    }

    // Oldest first, so the last row is the newest.
    void GetHardwareVersions(Dictionary<string, object> p, Reply reply)
    {
        int platform = (int)Number(p, "Platform");
        var versions = staff.HardwareVersions.Where(h => h.Platform == platform).Select(h => h.Version)
            .OrderBy(v => v[0]).ThenBy(v => v[1]).ThenBy(v => v[2]);
        Rows(reply, [new("HW1", ColumnType.TinyInt), new("HW2", ColumnType.TinyInt), new("HW3", ColumnType.TinyInt)],
            versions.Select(v => v.Cast<object>().ToArray()));
    }

    List<(Guid Id, DashInfo Info)> Dashes(bool isLandscape) =>
        Directory.GetDirectories(store)
            .Select(f => Guid.TryParse(Path.GetFileName(f), out Guid id) ? (id, Load(id)) : (id, null))
            .Where(d => d.Item2 != null && d.Item2.IsLandscape == isLandscape)
            .OrderByDescending(d => d.Item2.Added)
            .ToList();

    string[] Images(Guid id)
    {
        string folder = Path.Combine(DashFolder(id), "images");
        return Directory.Exists(folder) ? Directory.GetFiles(folder).Order(StringComparer.Ordinal).ToArray() : [];
    }

    string DashFolder(Guid id) => Path.Combine(store, id.ToString());

    string ExistingDash(Guid id) =>
        Directory.Exists(DashFolder(id)) ? DashFolder(id) : throw new InvalidOperationException($"No dash {id}.");

    string Screenshot(Guid id, DashInfo info) => Path.Combine(DashFolder(id), "screenshot" + info.ScreenshotExt);

    DashInfo Load(Guid id)
    {
        string file = Path.Combine(DashFolder(id), "dash.json");
        return File.Exists(file) ? JsonSerializer.Deserialize<DashInfo>(File.ReadAllText(file)) : null;
    }

    static void Save(string folder, DashInfo info) =>
        File.WriteAllText(Path.Combine(folder, "dash.json"), JsonSerializer.Serialize(info, new JsonSerializerOptions { WriteIndented = true }));

    static void Scalar(Reply reply, int value) => Rows(reply, [new("", ColumnType.Int)], [[value]]);

    static void Rows(Reply reply, Column[] columns, IEnumerable<object[]> rows)
    {
        var set = new ResultSet(columns);
        set.Rows.AddRange(rows);
        reply.Sets.Add(set);
    }

    static object Get(Dictionary<string, object> p, string name) =>
        p.TryGetValue(name, out object value) ? value : throw new InvalidOperationException($"The procedure expects parameter '@{name}', which was not supplied.");

    static string Text(Dictionary<string, object> p, string name) => (string)Get(p, name);
    static byte[] Bytes(Dictionary<string, object> p, string name) => (byte[])Get(p, name);
    static bool Bit(Dictionary<string, object> p, string name) => (bool)Get(p, name);
    static long Number(Dictionary<string, object> p, string name) => (long)Get(p, name);
    static Guid Id(Dictionary<string, object> p) => (Guid)Get(p, "Id");
}
