// Host stand-in for the phone's OS and MAUI's platform layer: the options the host is started with.
// Each option is also set as an environment variable FENNOVAN_<NAME> (e.g. --data: FENNOVAN_DATA, the full
// path), so that the app's storage code and the stand-ins it references can read them.
namespace FennoVanHost;

public static class HostOptions
{
    public static string DataFolder { get; private set; } = Path.GetFullPath("FennoVanData");
    public static bool DenyPermissions { get; private set; }
    public static double? Latitude { get; private set; }
    public static double? Longitude { get; private set; }
    /// <summary>"City,State,Country" that the geocoder answers with, or null.</summary>
    public static string Place { get; private set; }

    static readonly Dictionary<string, string> values = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Any option by its name without the dashes (e.g. "scenario"); "true" for a bare flag; null if not given.</summary>
    public static string Get(string name) => values.TryGetValue(name, out var value) ? value : null;

    public static void Parse(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (!args[i].StartsWith("--"))
                throw new ArgumentException("Options start with --: " + args[i]);
            string name = args[i][2..];
            string value = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "true";
            values[name] = value;
            Environment.SetEnvironmentVariable("FENNOVAN_" + name.ToUpperInvariant().Replace('-', '_'), value);
        }
        if (Get("data") is string data)
            DataFolder = Path.GetFullPath(data);
        DenyPermissions = Get("deny-permissions") != null;
        Latitude = Number("lat");
        Longitude = Number("lon");
        Place = Get("place");
        Directory.CreateDirectory(DataFolder);
        Environment.SetEnvironmentVariable("FENNOVAN_DATA", DataFolder);
    }

    static double? Number(string name) =>
        Get(name) is string text ? double.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : null;
}
