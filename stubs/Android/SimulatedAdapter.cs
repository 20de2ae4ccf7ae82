// The simulated vehicle data adapter (a device stand-in) that the Android Bluetooth stand-in reaches:
// it advertises over LE with the adapter's GATT service, accepts a GATT or RFCOMM (SPP) link, and
// speaks the adapter protocol the app's CommBase/CommData code shows. It answers the handshake and
// the commands, keeps its settings and credentials, and forwards the vehicle bus messages of the
// scenario (Scenario.cs) that the app asked for. The host calls LoadScenario and sets Lux.
//
// Frames, adapter to app: [LenHi, LenLo, LenHi ^ LenLo] + payload + checksum, the checksum being the
// ones'-complement sum of the payload subtracted from 255. App to adapter: [LenHi, LenLo] + payload
// + checksum, the checksum folding the sum of the length bytes and the payload into a byte and
// subtracting it from 255. Over RFCOMM each frame, both ways, is wrapped in "+DBEG" ... "+DEND".
using System.Collections.Concurrent;
using System.Text;

namespace Simulated;

public sealed class SimulatedAdapter
{
  public const string ServiceUuid = "65333333-a115-11e2-9e9a-0800200ca100";
  public const string ReceiveUuid = "65333333-a115-11e2-9e9a-0800200ca102";
  public const string SendUuid = "65333333-a115-11e2-9e9a-0800200ca101";
  public const string ClientConfigUuid = "00002902-0000-1000-8000-00805f9b34fb";
  public const string SerialPortUuid = "00001101-0000-1000-8000-00805f9b34fb";

  /// <summary>The lux value the phone's light sensor reports.</summary>
  public static float Lux = 500;

  internal static Scenario Scenario { get; private set; } = new Scenario();

  /// <summary>The adapters in range, one for each "adapter" line of the scenario.</summary>
  public static IReadOnlyList<SimulatedAdapter> All => Scenario.Adapters;

  /// <summary>Reads a scenario file (format in Scenario.cs); throws FormatException naming the bad line.</summary>
  public static void LoadScenario(string path)
  {
    Scenario = Scenario.Parse(File.ReadAllLines(path));
  }

  internal static SimulatedAdapter Find(string address)
  {
    return All.FirstOrDefault(a => string.Equals(a.Address, address, StringComparison.OrdinalIgnoreCase));
  }

  /// <summary>Ends every link from the adapter's side, as when the phone's radio goes off.</summary>
  internal static void DropAll()
  {
    foreach (SimulatedAdapter adapter in All) adapter.Current?.Drop();
  }

  internal SimulatedAdapter(string name, string address, int rssi, int[] firmware, int[] hardware, byte[][] secrets, DateTime built, int location)
  {
    Name = name;
    Address = address;
    Rssi = rssi;
    Firmware = firmware;
    Hardware = hardware;
    Secrets = secrets;
    Built = built;
    Location = location;
    ResetVariables();
  }

  public string Name { get; }
  public string Address { get; }
  public int Rssi { get; }
  public bool IsConnected => Current != null;

  internal readonly int[] Firmware, Hardware;
  internal bool IsV4 => Firmware[0] >= 4;
  internal bool IsV41 => Firmware[0] >= 4 && Firmware[1] >= 1;

  /// <summary>Credential fields as the app sends them: user name and password, device id, adapter address. Empty: not checked.</summary>
  internal readonly byte[][] Secrets;

  /// <summary>The adapter's settings, by the names the app's variables frames use; a missing name reads 0.</summary>
  internal readonly Dictionary<string, int> Variables = new Dictionary<string, int>();
  private readonly DateTime Built;
  private readonly int Location;
  private Link Current;

  internal void ResetVariables()
  {
    lock (Variables)
    {
      Variables.Clear();
      Variables["J1939Source"] = 43;
      Variables["J1708MID"] = 180;
      Variables["Notifications"] = 1;
      Variables["Led"] = 100;
      Variables["HeartbeatTimeout"] = 10;
      Variables["SendBufferSize"] = 100;
      Variables["PerformanceInterval"] = 100;
      Variables["J1708BusTimeout"] = 10;
      Variables["J1708BufferSize"] = 1024;
      Variables["J1708IdleTime"] = 1040;
      Variables["CANAvailablePGN"] = 65265;
      Variables["Is41Board"] = Hardware[0] == 4 && Hardware[1] == 1 ? 1 : 0;
      Variables["FirmYear"] = Variables["BuildYear"] = Built.Year - 2000;
      Variables["FirmMonth"] = Variables["BuildMonth"] = Built.Month;
      Variables["FirmDay"] = Variables["BuildDay"] = Built.Day;
      Variables["BuildLocation"] = Location;
      Variables["TestStatus"] = 1;
    }
  }

  /// <summary>Opens the adapter's one link; null while another link is open.</summary>
  internal Link Connect(Action<byte[]> sink, Action dropped, bool wrapped)
  {
    lock (this)
    {
      if (Current != null) return null;
      Current = new Link(this, sink, dropped, wrapped);
      return Current;
    }
  }

  internal void Release(Link link)
  {
    lock (this)
    {
      if (Current == link) Current = null;
    }
  }
}

/// <summary>One open link to the adapter: parses the app's frames, answers them, streams bus data.</summary>
internal sealed class Link
{
  // The adapter's heartbeat period. After a link comes up the app shows "Connected" for a second and
  // then clears its queues; the period is longer than that second, so the heartbeat that starts the
  // app's version exchange comes after the clear.
  private const int HeartbeatMs = 2000;
  // An assembly test's result comes after the adapter's LED test (red, green and blue for 3 s each,
  // then red for 3 s) and its bus test.
  private const int AssemblyTestMs = 12000;
  // An adapter test's result comes after its LEDs blink five times in each of red, green and blue
  // and then stay red for 5 s (the app's notice describes the sequence).
  private const int AdapterTestMs = 20000;
  private const int TP_CM_BAM = 60671, TP_DT_BAM = 60415, TP_CM = 0xEC00, TP_DT = 0xEB00, DM3 = 65228, DM11 = 65235;
  private const byte RequestOnceOnly = 1, RequestOnChange = 3;
  private static readonly byte[] Prefix = Encoding.ASCII.GetBytes("+DBEG"), Suffix = Encoding.ASCII.GetBytes("+DEND");

  // Commands whose reply the app reads data from; never answered by a bare echo.
  private static readonly byte[] NoEcho = { 5, 6, 131, 151, 154, 174, 178, 201, 202, 216, 226, 255 };

  // Variables frames, field by field ("name:2" is a 16-bit big-endian field, "-" an unused byte).
  private static readonly string[] Get3 = { "HeartbeatTimeout", "SendBufferSize:2", "PerformanceInterval:2", "SendDataInterval", "-", "J1708BusTimeout:2", "J1708BufferSize:2", "J1708IdleTime:2", "CanBusSpeed", "IsOBD2" };
  private static readonly string[] Get4 = { "J1939Source", "J1708MID", "Is500K", "Force500K", "Is1M", "Force1M", "KeepPortOpen", "PerformanceMode", "SleepMode", "Led", "Notifications", "SendDataInterval", "IgnoreJ1939", "IgnoreJ1708", "IgnoreOBD2", "CanBusSpeed", "IsOBD2", "SendBufferSize:2", "PerformanceInterval:2", "J1708BusTimeout:2", "J1708BufferSize:2", "J1708IdleTime:2", "-", "-", "Is41Board", "FirmYear", "FirmMonth", "FirmDay" };
  private static readonly string[] Get41 = { "Is41Board", "CanBusSpeed", "IsOBD2", "FirmYear", "FirmMonth", "FirmDay", "J1939Source", "J1708MID", "Force500K", "Force1M", "IgnoreJ1939", "IgnoreJ1708", "IgnoreOBD2", "KeepPortOpen", "SleepMode", "Led", "Notifications", "OBD2CANSetting", "ConnectionTimeout", "DisconnectionTimeout", "PerformanceMode", "SendDataInterval", "SendBufferSize:2", "PerformanceInterval:2", "J1708BusTimeout:2", "J1708BufferSize:2", "J1708IdleTime:2" };
  private static readonly string[] Set3 = { "HeartbeatTimeout", "SendBufferSize:2", "PerformanceInterval:2", "SendDataInterval", "J1708BusTimeout:2", "J1708BufferSize:2", "J1708IdleTime:2" };
  private static readonly string[] Set4 = { "J1939Source", "J1708MID", "Force500K", "Force1M", "KeepPortOpen", "SleepMode", "Led", "Notifications", "SendDataInterval", "IgnoreJ1939", "IgnoreJ1708", "IgnoreOBD2", "OBD2CANSetting", "SendBufferSize:2", "PerformanceMode", "PerformanceInterval:2", "J1708BusTimeout:2", "J1708BufferSize:2", "J1708IdleTime:2", "-", "CANAvailableInBAM", "CANAvailablePGN:2", "OBDAvailablePID" };
  private static readonly string[] Set41 = { "J1939Source", "J1708MID", "Force500K", "Force1M", "IgnoreJ1939", "IgnoreJ1708", "IgnoreOBD2", "KeepPortOpen", "SleepMode", "Led", "Notifications", "OBD2CANSetting", "ConnectionTimeout", "DisconnectionTimeout", "PerformanceMode", "SendDataInterval", "SendBufferSize:2", "PerformanceInterval:2", "J1708BusTimeout:2", "J1708BufferSize:2", "J1708IdleTime:2", "-", "CANAvailableInBAM", "CANAvailablePGN:2", "OBDAvailablePID" };

  // Single-setting commands: reading command -> fields it answers with.
  private static readonly Dictionary<byte, string[]> Gets = new Dictionary<byte, string[]>
  {
    [2] = new[] { "SleepMode" }, [3] = new[] { "Led" }, [4] = new[] { "PerformanceMode" },
    [143] = new[] { "J1939Source", "J1708MID" }, [199] = new[] { "Notifications" },
    [217] = new[] { "Is500K", "Force500K" }, [220] = new[] { "KeepPortOpen" },
  };

  // Setting commands: command -> (fields it carries, fields the reply carries after the command).
  private static readonly Dictionary<byte, (string[] Sets, string[] Reply)> Sets = new Dictionary<byte, (string[], string[])>
  {
    [135] = (new[] { "PerformanceMode" }, new[] { "PerformanceMode" }),
    [140] = (new[] { "SleepMode" }, new[] { "SleepMode" }),
    [141] = (new[] { "Led" }, new[] { "Led" }),
    [144] = (new[] { "J1939Source", "J1708MID" }, new[] { "J1939Source", "J1708MID" }),
    [200] = (new[] { "Notifications" }, new[] { "Notifications" }),
    [209] = (new[] { "IgnoreJ1939", "IgnoreJ1708", "IgnoreOBD2" }, new string[0]),
    [218] = (new[] { "Force500K" }, new[] { "Is500K", "Force500K" }),
    [221] = (new[] { "KeepPortOpen" }, new[] { "KeepPortOpen" }),
    [222] = (new[] { "J1708Suspended" }, new string[0]),
  };

  internal readonly SimulatedAdapter Device;
  private readonly Action<byte[]> Sink;
  private readonly Action Dropped;
  private readonly bool Wrapped;
  private readonly ConcurrentQueue<byte[]> Incoming = new ConcurrentQueue<byte[]>();
  private readonly List<byte> Pending = new List<byte>();
  private readonly List<Subscription> Subscriptions = new List<Subscription>();
  private readonly Dictionary<BusItem, long> NextBroadcast = new Dictionary<BusItem, long>();
  private List<int> BamPgns = new List<int>(), BamSources = new List<int>();
  // Peer-to-peer transfers to the adapter, by source: the message and when it was announced.
  private readonly Dictionary<int, (byte[] Data, long Since)> Transfers = new Dictionary<int, (byte[], long)>();
  private volatile bool Open = true;
  private long NextHeartbeat;
  private long TestStatusDue;

  internal Link(SimulatedAdapter device, Action<byte[]> sink, Action dropped, bool wrapped)
  {
    Device = device;
    Sink = sink;
    Dropped = dropped;
    Wrapped = wrapped;
    Scenario bus = SimulatedAdapter.Scenario;
    lock (Device.Variables)
    {
      // What the adapter finds on the vehicle's buses.
      Device.Variables["CanBusSpeed"] = bus.HasObd ? 2 : bus.HasJ1939 ? 1 : 0;
      Device.Variables["Is500K"] = bus.HasObd ? 1 : 0;
      Device.Variables["IsOBD2"] = bus.HasObd ? 1 : 0;
    }
    new Thread(Run) { IsBackground = true, Name = "Adapter " + device.Address }.Start();
  }

  /// <summary>Bytes the app wrote.</summary>
  internal void Receive(byte[] bytes) => Incoming.Enqueue(bytes);

  /// <summary>The app closed the link.</summary>
  internal void Close()
  {
    Open = false;
    Device.Release(this);
  }

  /// <summary>The adapter's side ended the link.</summary>
  internal void Drop()
  {
    Close();
    Dropped();
  }

  private void Run()
  {
    while (Open)
    {
      long now = Environment.TickCount64;
      while (Incoming.TryDequeue(out byte[] bytes)) Pending.AddRange(bytes);
      ParseFrames();
      if (now >= NextHeartbeat)
      {
        NextHeartbeat = now + HeartbeatMs;
        Send(255);
      }
      if (TestStatusDue > 0 && now >= TestStatusDue)
      {
        TestStatusDue = 0;
        Reply(226, new[] { "TestStatus", "BuildYear", "BuildMonth", "BuildDay", "BuildLocation" });
      }
      Broadcast(now);
      Thread.Sleep(5);
    }
  }

  private void ParseFrames()
  {
    while (Open)
    {
      int start = 0;
      if (Wrapped)
      {
        int begin = IndexOf(Prefix);
        if (begin < 0)
        {
          Pending.RemoveRange(0, Math.Max(0, Pending.Count - Prefix.Length + 1));
          return;
        }
        Pending.RemoveRange(0, begin);
        start = Prefix.Length;
      }
      if (Pending.Count < start + 2) return;
      int length = Pending[start] << 8 | Pending[start + 1];
      int total = start + 2 + length + 1 + (Wrapped ? Suffix.Length : 0);
      if (Pending.Count < total) return;
      byte[] frame = Pending.GetRange(start, length + 3).ToArray();
      if (Wrapped && !Pending.GetRange(total - Suffix.Length, Suffix.Length).SequenceEqual(Suffix))
      {
        Pending.RemoveAt(0); // Not a frame: look for the next "+DBEG".
        continue;
      }
      Pending.RemoveRange(0, total);
      int sum = frame.Take(length + 2).Sum(b => b);
      while (sum > 0xFF) sum = sum / 0x100 + sum % 0x100;
      if (length == 0 || frame[length + 2] != 0xFF - sum) continue; // A damaged frame is dropped.
      try
      {
        Handle(frame.Skip(2).Take(length).ToArray());
      }
      catch (IndexOutOfRangeException)
      {
        // A command too short for its fields is ignored.
      }
    }
  }

  private int IndexOf(byte[] marker)
  {
    for (int i = 0; i + marker.Length <= Pending.Count; i++)
    {
      if (Pending.GetRange(i, marker.Length).SequenceEqual(marker)) return i;
    }
    return -1;
  }

  private void Send(params byte[] payload)
  {
    int length = payload.Length;
    byte checksum = 0;
    foreach (byte b in payload)
    {
      int added = checksum + b;
      checksum = (byte)(added > 0xFF ? added - 0xFF : added);
    }
    byte[] frame = new byte[] { (byte)(length >> 8), (byte)length, (byte)((length >> 8) ^ (length & 0xFF)) }
      .Concat(payload).Append((byte)(0xFF - checksum)).ToArray();
    if (Wrapped) frame = Prefix.Concat(frame).Concat(Suffix).ToArray();
    try
    {
      if (Open) Sink(frame);
    }
    catch (Exception)
    {
      // The phone side went away.
    }
  }

  private int Get(string name)
  {
    lock (Device.Variables) return Device.Variables.GetValueOrDefault(name);
  }

  private byte[] Encode(string[] fields)
  {
    List<byte> bytes = new List<byte>();
    foreach (string field in fields)
    {
      int value = field == "-" ? 0 : Get(field.Split(':')[0]);
      if (field.EndsWith(":2")) bytes.Add((byte)(value >> 8));
      bytes.Add((byte)value);
    }
    return bytes.ToArray();
  }

  private void Decode(string[] fields, byte[] payload)
  {
    int index = 1;
    lock (Device.Variables)
    {
      foreach (string field in fields)
      {
        int size = field.EndsWith(":2") ? 2 : 1;
        if (index + size > payload.Length) return;
        if (field != "-") Device.Variables[field.Split(':')[0]] = size == 2 ? payload[index] << 8 | payload[index + 1] : payload[index];
        index += size;
      }
    }
  }

  private void Reply(byte command, string[] fields) => Send(new[] { command }.Concat(Encode(fields)).ToArray());

  private void Handle(byte[] p)
  {
    byte command = p[0];
    int[] fw = Device.Firmware, hw = Device.Hardware;
    switch (command)
    {
      case 0: // GetVersion: firmware major, minor, hardware major, minor, firmware build, then an 8-byte string field.
        Send(0, (byte)fw[0], (byte)fw[1], (byte)hw[0], (byte)hw[1], (byte)fw[2], 0, 0, 0, 0, 0, 0, 0, 0);
        return;
      case 1: // GetCANAvailable
        Send(1, (byte)(SimulatedAdapter.Scenario.HasJ1939 || SimulatedAdapter.Scenario.HasObd ? 1 : 0));
        return;
      case 7: // GetJ1708Available
        Send(7, (byte)(SimulatedAdapter.Scenario.HasJ1708 ? 1 : 0));
        return;
      case 9: // AppVersion: this adapter works with any app version.
        Send(9, 1);
        return;
      case 10: // SetBuildDate: year since 2000, month, day (before 4.0: the first three bytes the app sends).
        Decode(new[] { "BuildYear", "BuildMonth", "BuildDay" }, p);
        break;
      case 130: // Authenticate1 (before 4.0): user name and password, or device id.
        Send(130, Check(Fields(p, 1), 0));
        return;
      case 171: // Authenticate2 (before 4.0): adapter address.
        Send(171, Check(Fields(p, 1), 2));
        return;
      case 169: // Authenticate: user name and password, device id, adapter address.
        Send(169, Check(Fields(p, 3), 0));
        return;
      case 139: // SetSecurity1
        Device.Secrets[0] = Fields(p, 1)[0];
        break;
      case 170: // SetSecurity2
        Device.Secrets[2] = Fields(p, 1)[0];
        break;
      case 168: // SetSecurity
        Array.Copy(Fields(p, 3), Device.Secrets, 3);
        break;
      case 177: // GetBuildDate; before 4.0 it leads with the firmware version, its date and the board.
        if (Device.IsV4)
        {
          Reply(177, new[] { "BuildYear", "BuildMonth", "BuildDay", "BuildLocation", "TestStatus" });
          return;
        }
        Send(new byte[] { 177 }.Concat(fw.Select(v => (byte)v)).Concat(Encode(new[] { "FirmYear", "FirmMonth", "FirmDay", "Is41Board", "BuildYear", "BuildMonth", "BuildDay", "-", "-", "-", "BuildLocation", "TestStatus" })).ToArray());
        return;
      case 225: // AssemblyTest: the echo now, the result (TestStatus: status, build year, month, day, location) when the test ends.
        Send(225);
        TestStatusDue = Environment.TickCount64 + AssemblyTestMs;
        return;
      case 219: // AdapterTest: answered as AssemblyTest, when the adapter's own LED test ends.
        Send(219);
        TestStatusDue = Environment.TickCount64 + AdapterTestMs;
        return;
      case 206: // GetVariables; firmware 4.0 and later then reports the buses it carries unasked.
        Reply(206, Device.IsV41 ? Get41 : Device.IsV4 ? Get4 : Get3);
        if (Device.IsV4) { Handle(new byte[] { 1 }); Handle(new byte[] { 7 }); }
        return;
      case 207: // SetVariables; before 4.0 the adapter answers with its variables.
        Decode(Device.IsV41 ? Set41 : Device.IsV4 ? Set4 : Set3, p);
        if (!Device.IsV4)
        {
          Reply(207, Get3);
          return;
        }
        break;
      case 202: // GetStats: the PGNs requested, then the memory their entries take (32-bit); an entry
                // holds its request's fields: 11 bytes for a PGN, 7 for a PID, 8 for an OBD PID.
        int used = Subscriptions.Sum(s => s.Kind == 'P' ? 11 : s.Kind == 'J' ? 7 : 8);
        Send(202, (byte)Subscriptions.Count(s => s.Kind == 'P'), (byte)(used >> 24), (byte)(used >> 16), (byte)(used >> 8), (byte)used);
        return;
      case 211: // ResetFactorySettings
        Device.ResetVariables();
        break;
      case 134: // ClearData: stop everything the app asked for.
        Subscriptions.Clear();
        break;
      case 148: // AddPGN: source, PGN, priority, page, on request, request type, interval, performance.
        Subscribe(new Subscription('P', p[1], p[2] << 8 | p[3], 0, p[7], p[8] << 8 | p[9]));
        Send(148, 1);
        return;
      case 149: // RemovePGN: source (255: all), PGN, page.
        Subscriptions.RemoveAll(s => s.Kind == 'P' && s.Id == (p[2] << 8 | p[3]) && (p[1] == 255 || s.Source == p[1]));
        return;
      case 155: // AddPID: MID, PID, on request, request type, interval.
        Subscribe(new Subscription('J', p[1], p[2] << 8 | p[3], 0, p[5], p[6] << 8 | p[7]));
        Send(155, 1);
        return;
      case 156: // RemovePID
        Subscriptions.RemoveAll(s => s.Kind == 'J' && s.Source == p[1] && s.Id == (p[2] << 8 | p[3]));
        return;
      case 172: // AddOBD: source, mode, PID, request type, interval.
        Subscribe(new Subscription('O', p[1] << 8 | p[2], p[4] << 8 | p[5], p[3], p[6], p[7] << 8 | p[8]));
        Send(172, 1);
        return;
      case 173: // RemoveOBD
        Subscriptions.RemoveAll(s => s.Kind == 'O' && s.Source == (p[1] << 8 | p[2]) && s.Mode == p[3] && s.Id == (p[4] << 8 | p[5]));
        return;
      case 151: // PGNData: a message for the CAN bus (12-byte header, then the data).
        if (p.Length >= 15 && p[2] == 0xEA) Request(p[3], p[12] | p[13] << 8 | p[14] << 16);
        else if (p.Length >= 15 && p[2] == 0xEC) Connection(p[3], p[12], p[13], p[14]);
        return;
      case 174: // OBDData: an OBD request; mode 4 clears the stored fault codes.
        if (p.Length > 3 && p[3] == 4) SimulatedAdapter.Scenario.ClearObdFaults();
        return;
      case 158: // FilterBAMPGNs: count, then 16-bit PGNs passed as BAM transfers.
        BamPgns = Enumerable.Range(0, Math.Min(p[1], (p.Length - 2) / 2)).Select(i => p[2 + 2 * i] << 8 | p[3 + 2 * i]).ToList();
        break;
      case 159: // FilterBAMSources: count, then the sources whose BAM transfers are filtered out.
        BamSources = p.Skip(2).Take(p[1]).Select(b => (int)b).ToList();
        break;
      default:
        if (Gets.TryGetValue(command, out string[] fields))
        {
          Reply(command, fields);
          return;
        }
        if (Sets.TryGetValue(command, out (string[] Sets, string[] Reply) set))
        {
          Decode(set.Sets, p);
          Reply(command, set.Reply);
          return;
        }
        break;
    }
    // Everything else is acknowledged by its command byte, which is what a waiting app matches.
    if (!NoEcho.Contains(command)) Send(command);
  }

  /// <summary>Count length-prefixed fields from byte 1 on.</summary>
  private static byte[][] Fields(byte[] p, int count)
  {
    byte[][] fields = new byte[count][];
    int index = 1;
    for (int i = 0; i < count; i++)
    {
      int length = index < p.Length ? p[index] : 0;
      fields[i] = p.Skip(index + 1).Take(length).ToArray();
      index += 1 + length;
    }
    return fields;
  }

  /// <summary>1 when every credential the adapter holds matches the field sent for it.</summary>
  private byte Check(byte[][] fields, int first)
  {
    for (int i = 0; i < fields.Length; i++)
    {
      byte[] secret = Device.Secrets[first + i];
      if (secret.Length > 0 && !secret.SequenceEqual(fields[i])) return 0;
    }
    return 1;
  }

  private void Subscribe(Subscription subscription)
  {
    Subscriptions.RemoveAll(s => s.Kind == subscription.Kind && s.Source == subscription.Source && s.Id == subscription.Id && s.Mode == subscription.Mode);
    Subscriptions.Add(subscription);
  }

  /// <summary>A J1939 request (PGN 59904) put on the bus by the app.</summary>
  private void Request(int destination, int pgn)
  {
    Scenario bus = SimulatedAdapter.Scenario;
    if (pgn == DM11) bus.ResetFaults(destination);
    else if (pgn == DM3) bus.ClearFaults(destination);
    // The addressed ECUs answer now.
    foreach (BusItem item in bus.Items.Where(i => i.Kind == 'P' && i.Id == pgn && (destination == 255 || i.Source == destination)))
    {
      NextBroadcast.Remove(item);
    }
  }

  /// <summary>Each bus message goes out at its interval; the adapter passes on those the app asked for.</summary>
  private void Broadcast(long now)
  {
    foreach (BusItem item in SimulatedAdapter.Scenario.Items)
    {
      if (NextBroadcast.TryGetValue(item, out long due) && now < due) continue;
      NextBroadcast[item] = now + item.Interval;
      byte[] data = item.Data;
      switch (item.Kind)
      {
        case 'P' when Get("IgnoreJ1939") == 0:
          if (data.Length <= 8)
          {
            foreach (Subscription s in Matching('P', item.Source, item.Id, 0).Where(s => s.Due(item, data, now)))
            {
              SendPgn(item.Source, item.Id, data);
            }
          }
          else if ((BamPgns.Count == 0 || BamPgns.Contains(item.Id)) && !BamSources.Contains(item.Source))
          {
            Subscription announce = Matching('P', item.Source, TP_CM_BAM, 0).FirstOrDefault();
            if (announce != null && Matching('P', item.Source, TP_DT_BAM, 0).Any() && announce.Due(item, data, now)) SendBam(item.Source, item.Id, data);
          }
          else if (BamPgns.Count > 0 && !BamPgns.Contains(item.Id))
          {
            // A message the app does not take broadcast answers the adapter's request for it peer to
            // peer: an announce (TP.CM RTS) to the adapter, then packets on each clear-to-send.
            Subscription request = Matching('P', item.Source, item.Id, 0).FirstOrDefault();
            bool busy = Transfers.TryGetValue(item.Source, out (byte[] Data, long Since) open) && now - open.Since < 2000;
            if (request != null && !busy && Matching('P', item.Source, TP_CM | Get("J1939Source"), 0).Any() && request.Due(item, data, now)) SendRts(item.Source, item.Id, data, now);
          }
          break;
        case 'J' when Get("IgnoreJ1708") == 0 && Get("J1708Suspended") == 0:
          foreach (Subscription s in Matching('J', item.Source, item.Id, 0).Where(s => s.Due(item, data, now)))
          {
            // MID, one 0xFF per extension page of the PID, the PID's low byte, length, data.
            Send(new byte[] { 154, (byte)item.Source }.Concat(Enumerable.Repeat((byte)0xFF, item.Id >> 8)).Append((byte)item.Id).Append((byte)data.Length).Concat(data).ToArray());
          }
          break;
        case 'O' when Get("IgnoreOBD2") == 0:
          foreach (Subscription s in Matching('O', item.Source, item.Id, item.Mode).Where(s => s.Due(item, data, now)))
          {
            Send(new byte[] { 174, (byte)(item.Source >> 8), (byte)item.Source, (byte)item.Mode, (byte)(item.Id >> 8), (byte)item.Id, (byte)data.Length }.Concat(data).ToArray());
          }
          break;
      }
    }
  }

  private List<Subscription> Matching(char kind, int source, int id, int mode)
  {
    // Global requests: J1939 source 255, J1708 MID 0, OBD functional address 0x7DF.
    int global = kind == 'P' ? 255 : kind == 'J' ? 0 : 0x7DF;
    return Subscriptions.Where(s => s.Kind == kind && s.Id == id && s.Mode == mode && (s.Source == global || s.Source == source)).ToList();
  }

  /// <summary>PGNData: source, PGN, priority, data page, length, data.</summary>
  private void SendPgn(int source, int pgn, byte[] data)
  {
    Send(new byte[] { 151, (byte)source, (byte)(pgn >> 8), (byte)pgn, 6, 0, (byte)data.Length }.Concat(data).ToArray());
  }

  /// <summary>A message over 8 bytes, as the J1939 broadcast transport sends it: announce, then 7-byte packets.</summary>
  private void SendBam(int source, int pgn, byte[] data)
  {
    int packets = (data.Length + 6) / 7;
    SendPgn(source, TP_CM_BAM, new byte[] { 32, (byte)data.Length, (byte)(data.Length >> 8), (byte)packets, 0xFF, (byte)pgn, (byte)(pgn >> 8), (byte)(pgn >> 16) });
    for (int i = 0; i < packets; i++)
    {
      byte[] packet = new byte[] { (byte)(i + 1) }.Concat(data.Skip(7 * i).Take(7)).ToArray();
      SendPgn(source, TP_DT_BAM, packet.Concat(Enumerable.Repeat((byte)0xFF, 8 - packet.Length)).ToArray());
    }
  }

  /// <summary>A message over 8 bytes, announced peer to peer to the adapter; Connection sends its packets.</summary>
  private void SendRts(int source, int pgn, byte[] data, long now)
  {
    Transfers[source] = (data, now);
    SendPgn(source, TP_CM | Get("J1939Source"), new byte[] { 16, (byte)data.Length, (byte)(data.Length >> 8), (byte)((data.Length + 6) / 7), 0xFF, (byte)pgn, (byte)(pgn >> 8), (byte)(pgn >> 16) });
  }

  /// <summary>The app's TP.CM to a source: a clear-to-send (0x11: count, next packet) gets those packets; end of message or abort ends the transfer.</summary>
  private void Connection(int source, byte control, int count, int next)
  {
    if (!Transfers.TryGetValue(source, out (byte[] Data, long Since) transfer)) return;
    if (control != 0x11)
    {
      Transfers.Remove(source);
      return;
    }
    for (int i = next; i < next + count && 7 * (i - 1) < transfer.Data.Length; i++)
    {
      byte[] packet = new byte[] { (byte)i }.Concat(transfer.Data.Skip(7 * (i - 1)).Take(7)).ToArray();
      SendPgn(source, TP_DT | Get("J1939Source"), packet.Concat(Enumerable.Repeat((byte)0xFF, 8 - packet.Length)).ToArray());
    }
  }

  private sealed class Subscription(char kind, int source, int id, int mode, byte requestType, int interval)
  {
    private readonly Dictionary<object, (long Time, byte[] Data)> Sent = new Dictionary<object, (long, byte[])>();
    public readonly char Kind = kind;
    public readonly int Source = source, Id = id, Mode = mode;

    /// <summary>Once only: the first time; on change: when the data differs from the last sent of that message
    /// (source and number, so scenario lines of one message take turns); otherwise at most once per interval.</summary>
    public bool Due(BusItem item, byte[] data, long now)
    {
      object key = requestType == RequestOnChange ? (item.Source, item.Id) : item;
      bool due = !Sent.TryGetValue(key, out (long Time, byte[] Data) last) || requestType switch
      {
        RequestOnceOnly => false,
        RequestOnChange => !last.Data.SequenceEqual(data),
        _ => now - last.Time >= interval,
      };
      if (due) Sent[key] = (now, data);
      return due;
    }
  }
}
