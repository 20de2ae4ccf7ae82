// Stands in for the maker's database server: the tables its staff fill in, read from a plain text
// file (--data). One entry a line; blank lines and lines starting with # are skipped:
//
//   dealer <app> <name>                      a dealer of an app (Trucks, Yachts, Motorhomes,
//                                            Firefighters); the name is the rest of the line
//   email-server <host> <port> <user> <password> <socket> <no-reply address> <support address>
//                                            a mail server the app sends through; socket is MailKit's
//                                            SecureSocketOptions (0 None, 1 Auto, 2 SslOnConnect,
//                                            3 StartTls, 4 StartTlsWhenAvailable); up to five are used
//   versions <platform> <hardware> <firmware> <app>
//                                            the current versions for a platform (Android, Amazon,
//                                            Apple, Microsoft), each major.minor.build
//   hardware <platform> <hardware>           a hardware version of the adapter for a platform
//   reset-security <email address>           support lets this user's adapter security be reset
namespace FennoVanDatabase;

sealed class StaffData
{
    static readonly string[] Apps = ["Trucks", "Yachts", "Motorhomes", "Firefighters"];
    static readonly string[] Platforms = ["NA", "Apple", "Android", "Microsoft", "Amazon"];

    public readonly List<(int App, string Name)> Dealers = new();
    public readonly List<object[]> EmailServers = new();
    public readonly Dictionary<int, byte[]> Versions = new();
    public readonly List<(int Platform, byte[] Version)> HardwareVersions = new();
    public readonly HashSet<string> ResetSecurity = new(StringComparer.OrdinalIgnoreCase);

    public static StaffData Load(string path)
    {
        var data = new StaffData();
        if (path == null)
            return data;
        int number = 0;
        foreach (string line in File.ReadLines(path))
        {
            number++;
            string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length == 0 || fields[0].StartsWith('#'))
                continue;
            try
            {
                switch (fields[0])
                {
                    case "dealer":
                        data.Dealers.Add((Index(Apps, fields[1]), string.Join(' ', fields[2..])));
                        break;
                    case "email-server":
                        data.EmailServers.Add([fields[1], int.Parse(fields[2]), fields[3], fields[4], byte.Parse(fields[5]), fields[6], fields[7]]);
                        break;
                    case "versions":
                        data.Versions[Index(Platforms, fields[1])] = [.. Version(fields[2]), .. Version(fields[3]), .. Version(fields[4])];
                        break;
                    case "hardware":
                        data.HardwareVersions.Add((Index(Platforms, fields[1]), Version(fields[2])));
                        break;
                    case "reset-security":
                        data.ResetSecurity.Add(fields[1]);
                        break;
                    default:
                        throw new FormatException("unknown entry " + fields[0]);
                }
            }
            catch (Exception ex) when (ex is FormatException or IndexOutOfRangeException or OverflowException)
            {
                throw new FormatException($"{path} line {number}: {ex.Message}");
            }
        }
        return data;
    }

    static int Index(string[] names, string name)
    {
        int index = Array.FindIndex(names, n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
        return index >= 0 ? index : throw new FormatException("unknown name " + name);
    }

    static byte[] Version(string text)
    {
        byte[] parts = text.Split('.').Select(byte.Parse).ToArray();
        return parts.Length == 3 ? parts : throw new FormatException("a version is major.minor.build: " + text);
    }
}
