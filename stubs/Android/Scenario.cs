// The scenario of the simulated vehicle data adapter (a device stand-in): which adapters are in range
// and what the vehicle's buses carry. The host reads it from a plain text file, one item a line:
//
//   # a comment; blank lines are skipped
//   adapter name=<advertised name> address=<MAC> [rssi=-60] [fw=<a.b.c>] [hw=<a.b>] [built=<yyyy-mm-dd>] [location=0]
//           [password=<hex>] [deviceid=<hex>] [addressid=<hex>]
//   pgn <PGN> [src=0] [interval=1000] data=<hex bytes> | text=<ASCII>
//   dm1 [src=0] spn=<SPN> fmi=<FMI> [oc=1] [lamp=mil|stop|amber|protect]
//   tire axle=<n> number=<n> pressure=<kPa> temp=<degrees C> [src=51] [interval=1000]
//   pid <PID> [mid=128] [interval=1000] data=<hex bytes> | text=<ASCII>
//   obd <mode, hex> <PID, hex> [src=7E0, hex] [interval=1000] data=<hex bytes of the CAN frame>
//
// A value runs up to the next key=, so names, byte lists and text may hold spaces. Numbers are
// decimal unless marked hex; hex bytes may be written "FF 68" or "FF68"; intervals are in ms.
// - adapter: one per adapter advertising; several lines, several adapters. fw/hw default to the
//   versions in a name "<base> <HW>-<FW>" with dotted versions (as the app reads them), else to
//   3.23.0 and 3.0. built is the build and firmware date (default 2024-01-01), location the number
//   of its build location (default 0). password, deviceid and addressid are the credential bytes
//   the adapter holds, each exactly as the app sends that
//   field of Authenticate (before 4.0: password in Authenticate1, addressid in Authenticate2); a
//   field not given is not checked, so an adapter with none is unsecured. The app can change them
//   with SetSecurity.
// - pgn: a J1939 message broadcast by source src every interval; over 8 bytes it is sent as a BAM
//   transfer (TP.CM/TP.DT to global), or, when the app's FilterBAMPGNs leaves its PGN out, it answers
//   the app's request peer to peer (TP.CM RTS to the adapter, TP.DT on each CTS). Several lines of one PGN
//   and source take turns on the bus, so the value the app sees changes (an engine revving).
// - dm1: an active fault of source src. Each source with faults broadcasts DM1 (lamp status byte,
//   0xFF, then per fault SPN low byte, SPN middle byte, SPN bits 16-18 << 5 | FMI, occurrence count)
//   and DM2 (the previously active faults, with the lamps they lit) every 1000 ms. A DM11 request
//   moves the source's active faults to DM2; a DM3 request clears DM2.
// - tire: TPMS PGN 65268 from src: axle << 4 | number, pressure / 4, temperature (+273) / 0.03125
//   as a little-endian 16-bit value, the sensor status on (a sensor that reports is on) and the
//   other statuses not available.
// - pid: a J1708 parameter of module mid. obd: an OBD-II reply frame of module src; an OBD mode 4
//   request turns mode 03 and 07 replies into "no fault codes".
using System.Globalization;
using System.Text;

namespace Simulated;

/// <summary>One message on a vehicle bus: 'P' J1939 PGN (Source = source address), 'J' J1708 PID (Source = MID), 'O' OBD-II (Source = CAN id).</summary>
internal sealed class BusItem(char kind, int source, int id, int mode, int interval, byte[] data)
{
  public readonly char Kind = kind;
  public readonly int Source = source, Id = id, Mode = mode, Interval = Math.Max(10, interval);
  public volatile byte[] Data = data;
}

internal sealed class Scenario
{
  private const int DM1 = 65226, DM2 = 65227, TPMS = 65268;

  public List<SimulatedAdapter> Adapters { get; } = new List<SimulatedAdapter>();
  public List<BusItem> Items { get; } = new List<BusItem>();
  private readonly List<Fault> Faults = new List<Fault>();
  private readonly Dictionary<int, (BusItem Active, BusItem Previous)> FaultMessages = new Dictionary<int, (BusItem, BusItem)>();

  public bool HasJ1939 => Items.Any(i => i.Kind == 'P');
  public bool HasJ1708 => Items.Any(i => i.Kind == 'J');
  public bool HasObd => Items.Any(i => i.Kind == 'O');

  public static Scenario Parse(string[] lines)
  {
    Scenario scenario = new Scenario();
    for (int n = 0; n < lines.Length; n++)
    {
      string line = lines[n];
      if (line.IndexOf('#') >= 0) line = line.Substring(0, line.IndexOf('#'));
      string[] tokens = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
      if (tokens.Length == 0) continue;
      List<string> args = new List<string>();
      Dictionary<string, string> keys = new Dictionary<string, string>();
      string key = null;
      foreach (string token in tokens.Skip(1))
      {
        int equals = token.IndexOf('=');
        if (equals > 0)
        {
          key = token.Substring(0, equals).ToLowerInvariant();
          keys[key] = token.Substring(equals + 1);
        }
        else if (key != null) keys[key] = (keys[key] + " " + token).Trim();
        else args.Add(token);
      }
      try
      {
        scenario.Add(tokens[0].ToLowerInvariant(), args, keys);
      }
      catch (Exception ex) when (ex is FormatException || ex is KeyNotFoundException || ex is OverflowException || ex is ArgumentException)
      {
        throw new FormatException("Scenario line " + (n + 1) + ": " + ex.Message, ex);
      }
    }
    foreach (int source in scenario.Faults.Select(f => f.Source).Distinct())
    {
      scenario.FaultMessages[source] = (new BusItem('P', source, DM1, 0, 1000, null), new BusItem('P', source, DM2, 0, 1000, null));
      scenario.Items.Add(scenario.FaultMessages[source].Active);
      scenario.Items.Add(scenario.FaultMessages[source].Previous);
    }
    scenario.UpdateFaultMessages();
    return scenario;
  }

  private void Add(string item, List<string> args, Dictionary<string, string> keys)
  {
    int Number(string name, int fallback) => keys.TryGetValue(name, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : fallback;
    int Hex(string value) => int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    int interval = Number("interval", 1000);
    switch (item)
    {
      case "adapter":
        string name = keys["name"];
        string[] versions = { "3.0", "3.23.0" };
        if (name.Contains('.'))
        {
          int space = name.LastIndexOf(' ') + 1, dash = name.LastIndexOf('-') + 1;
          versions = new[] { name.Substring(space, dash - space - 1), name.Substring(dash) };
        }
        byte[][] secrets = { Bytes(keys, "password"), Bytes(keys, "deviceid"), Bytes(keys, "addressid") };
        DateTime built = keys.TryGetValue("built", out string date) ? DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture) : new DateTime(2024, 1, 1);
        Adapters.Add(new SimulatedAdapter(name, keys["address"].ToUpperInvariant(), Number("rssi", -60),
          Version(keys.GetValueOrDefault("fw", versions[1])), Version(keys.GetValueOrDefault("hw", versions[0])), secrets, built, Number("location", 0)));
        break;
      case "pgn":
        Items.Add(new BusItem('P', Number("src", 0), int.Parse(args[0], CultureInfo.InvariantCulture), 0, interval, Data(keys)));
        break;
      case "pid":
        Items.Add(new BusItem('J', Number("mid", 128), int.Parse(args[0], CultureInfo.InvariantCulture), 0, interval, Data(keys)));
        break;
      case "obd":
        Items.Add(new BusItem('O', Hex(keys.GetValueOrDefault("src", "7E0")), Hex(args[1]), Hex(args[0]), interval, Data(keys)));
        break;
      case "dm1":
        int lamp = keys.GetValueOrDefault("lamp", "") switch
        {
          "" => 0, "mil" => 0x40, "stop" => 0x10, "amber" => 0x04, "protect" => 0x01,
          string other => throw new FormatException("lamp must be mil, stop, amber or protect, not " + other),
        };
        Faults.Add(new Fault { Source = Number("src", 0), Spn = Number("spn", -1), Fmi = Number("fmi", -1), Count = Number("oc", 1), Lamp = lamp });
        if (Faults[^1].Spn < 0 || Faults[^1].Fmi < 0) throw new FormatException("dm1 needs spn= and fmi=");
        break;
      case "tire":
        if (!keys.ContainsKey("axle") || !keys.ContainsKey("number")) throw new FormatException("tire needs axle= and number=");
        byte position = (byte)(Number("axle", 0) << 4 | Number("number", 0) & 0x0F);
        byte pressure = (byte)Math.Clamp(Math.Round(double.Parse(keys["pressure"], CultureInfo.InvariantCulture) / 4), 0, 250);
        int temperature = (int)Math.Round((double.Parse(keys["temp"], CultureInfo.InvariantCulture) + 273) / 0.03125);
        Items.Add(new BusItem('P', Number("src", 51), TPMS, 0, interval, new byte[] { position, pressure, (byte)temperature, (byte)(temperature >> 8), 0xFD, 0xFF, 0xFF, 0xFF }));
        break;
      default:
        throw new FormatException("unknown item '" + item + "'");
    }
  }

  private static int[] Version(string text)
  {
    int[] parts = text.Split('.').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
    return parts.Concat(new int[4]).Take(4).ToArray();
  }

  private static byte[] Data(Dictionary<string, string> keys)
  {
    if (keys.TryGetValue("text", out string text)) return Encoding.ASCII.GetBytes(text);
    if (!keys.ContainsKey("data")) throw new FormatException("data= or text= is missing");
    return Bytes(keys, "data");
  }

  private static byte[] Bytes(Dictionary<string, string> keys, string name)
  {
    string hex = keys.GetValueOrDefault(name, "").Replace(" ", "");
    return Convert.FromHexString(hex);
  }

  /// <summary>A DM11 request: the active faults of the destination (255: all) become previously active.</summary>
  public void ResetFaults(int destination)
  {
    lock (Faults)
    {
      foreach (Fault fault in Faults.Where(f => destination == 255 || f.Source == destination)) fault.Active = false;
      UpdateFaultMessages();
    }
  }

  /// <summary>A DM3 request: the previously active faults of the destination (255: all) are cleared.</summary>
  public void ClearFaults(int destination)
  {
    lock (Faults)
    {
      Faults.RemoveAll(f => !f.Active && (destination == 255 || f.Source == destination));
      UpdateFaultMessages();
    }
  }

  /// <summary>An OBD mode 4 request: the fault code replies (modes 03 and 07) report no codes.</summary>
  public void ClearObdFaults()
  {
    foreach (BusItem item in Items.Where(i => i.Kind == 'O' && (i.Mode == 3 || i.Mode == 7)))
    {
      item.Data = new byte[] { 2, (byte)(0x40 + item.Mode), 0, 0, 0, 0, 0, 0 };
    }
  }

  private void UpdateFaultMessages()
  {
    foreach (KeyValuePair<int, (BusItem Active, BusItem Previous)> source in FaultMessages)
    {
      source.Value.Active.Data = DiagnosticMessage(Faults.Where(f => f.Source == source.Key && f.Active).ToList());
      source.Value.Previous.Data = DiagnosticMessage(Faults.Where(f => f.Source == source.Key && !f.Active).ToList());
    }
  }

  /// <summary>DM1/DM2 data: the lamps of the message's faults, lamp flash (FF), then four bytes a fault; all zero for none.</summary>
  private static byte[] DiagnosticMessage(List<Fault> faults)
  {
    List<byte> data = new List<byte> { (byte)faults.Aggregate(0, (lamps, f) => lamps | f.Lamp), 0xFF };
    if (faults.Count == 0) data.AddRange(new byte[] { 0, 0, 0, 0 });
    foreach (Fault f in faults)
    {
      data.AddRange(new[] { (byte)f.Spn, (byte)(f.Spn >> 8), (byte)((f.Spn >> 16 & 7) << 5 | f.Fmi & 0x1F), (byte)(f.Count & 0x7F) });
    }
    if (data.Count < 8) data.AddRange(new byte[] { 0xFF, 0xFF });
    return data.ToArray();
  }

  private sealed class Fault
  {
    public int Source, Spn, Fmi, Count;
    public int Lamp;
    public bool Active = true;
  }
}
