using FennoVan;
using Xunit;

namespace FennoVan.Tests;

/// <summary>
/// Feeds adapter frames, built here as the adapter sends them, into the app's receive path
/// (CommBase.QueuePacketData -> CheckPackets -> CommData) and checks what App.Vehicle then holds.
/// </summary>
[Collection("App")]
public class VehicleDataTests
{
    static readonly SemaphoreSlim Started = new SemaphoreSlim(1, 1);
    static bool IsStarted;

    // The start-up Setup.xaml.cs does (settings, language, adapter, vehicle, comm data), with a
    // plain CommBase as the link and the adapter taken as connected and authenticated.
    static async Task Start()
    {
        await Started.WaitAsync();
        try
        {
            if (IsStarted) return;
            FennoVanHost.UiThread.Install();
            Environment.SetEnvironmentVariable("FENNOVAN_DATA", HostRun.NewDataFolder());
            App.InitializeAppPath();
            App.Settings = new SettingsXml();
            await App.Settings.Initialize();
            App.SetLanguage(Languages.English);
            App.Settings.Data.Metric = true;
            App.Settings.Data.QueueAdapterData = false;
            App.Settings.Data.IgnoreJ1708Filtering = true;
            App.Settings.Data.IgnoreOBD2 = false;
            Adapter.Initialize();
            App.Vehicle = new Vehicle();
            App.Vehicle.Initialize();
            FaultDescriptions.GetDescriptions();
            App.CommData = new CommData();
            App.CommData.Comm = new CommBase();
            App.IsBTConnected = true;
            App.IsAuthenticated = true;
            await App.CommData.Comm.StartCheckingPackets();
            IsStarted = true;
        }
        finally { Started.Release(); }
    }

    // Adapter to app: LenHi, LenLo, LenHi^LenLo, payload, 255 - (ones'-complement sum of payload).
    static byte[] Frame(params byte[] Payload)
    {
        byte Hi = (byte)(Payload.Length >> 8), Lo = (byte)Payload.Length;
        int Sum = 0;
        foreach (byte B in Payload) Sum = (Sum + B) > 255 ? Sum + B - 255 : Sum + B;
        return [Hi, Lo, (byte)(Hi ^ Lo), .. Payload, (byte)(255 - Sum)];
    }

    // PGNData: command, source, PGN (big-endian), priority, data page, length, data.
    static byte[] PGN(byte Source, ushort Pgn, params byte[] Data) =>
        Frame([(byte)PIDCommands.PGNData, Source, (byte)(Pgn >> 8), (byte)Pgn, 6, 0, (byte)Data.Length, .. Data]);

    static async Task Feed(byte[] Frame, Func<bool> Done)
    {
        await App.CommData.Comm.QueuePacketData(Frame);
        for (int i = 0; i < 200 && !Done(); i++) await Task.Delay(10);
    }

    [Fact]
    public async Task EngineSpeedPgn61444SetsRpm()
    {
        await Start();
        // EEC1 bytes 3-4: 0.125 rpm/bit, 12000 gives 1500 rpm.
        await Feed(PGN(0, 61444, 0xF1, 0xFF, 0xFF, 0xE0, 0x2E, 0xFF, 0xFF, 0xFF), () => J1939.Data.RPM == 1500);
        Assert.Equal(1500, J1939.Data.RPM);
        Assert.Equal(1500, App.Vehicle.RPM);
    }

    [Fact]
    public async Task FuelEconomyPgnKeepsTheFractionOfEachEconomy()
    {
        await Start();
        // LFE bytes 2-3 and 4-5: 1/512 km/L per bit; 0x0280 gives 1.25, 0x0500 gives 2.5.
        await Feed(PGN(0, 65266, 0xFF, 0xFF, 0x80, 0x02, 0x00, 0x05, 0xFF, 0xFF), () => J1939.Data.AvgFuelEcon == 2.5);
        Assert.Equal(2.5, J1939.Data.AvgFuelEcon);
        Assert.Equal(1.25, J1939.Data.InstFuelEcon);
    }

    [Fact]
    public async Task VehicleSpeedPgn65265SetsSpeed()
    {
        await Start();
        // CCVS bytes 1-2: 1/256 km/h per bit, 0x5000 gives 80 km/h.
        await Feed(PGN(0, 65265, 0xFF, 0x00, 0x50, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF), () => J1939.Data.Speed == 80);
        Assert.Equal(80, J1939.Data.Speed);
    }

    [Fact]
    public async Task Dm1WithTwoFaultsFillsActiveFaults()
    {
        await Start();
        // Amber lamp on; SPN 100 FMI 1 count 3, SPN 3251 FMI 16 count 1.
        byte[] Dm1 = [0x04, 0xFF, 100, 0, 0x01, 3, 0xB3, 0x0C, 0x10, 1];
        await Feed(PGN(0, 65226, Dm1), () => J1939.Data.ActiveFaults.Count == 2);
        Assert.Equal(2, J1939.Data.ActiveFaults.Count);
        FaultItems First = J1939.Data.ActiveFaults.Items[0];
        Assert.Equal((100, 1, 3, LampTypes.AmberWarn), (First.SPN, First.FMI, First.Occurrence, First.LampType));
        Assert.Equal("3251-16", J1939.Data.ActiveFaults.Items[1].Code);
        Assert.Equal(2, App.Vehicle.ActiveFaultsWarningCount);
        Assert.Equal("Engine Oil Pressure", First.ToString());
    }

    [Fact]
    public async Task J1708PidSetsJ1708Rpm()
    {
        await Start();
        // PIDData: MID 128, PID 190, 2 bytes at 0.25 rpm/bit, 4800 gives 1200 rpm.
        await Feed(Frame((byte)PIDCommands.PIDData, 128, 190, 2, 0xC0, 0x12), () => J1708.Data.RPM == 1200);
        Assert.Equal(1200, J1708.Data.RPM);
    }

    [Fact]
    public async Task Obd2Mode1ReplySetsCoolantTemp()
    {
        await Start();
        // OBDData: source 0x7E8, mode 1, PID 5, reply 03 41 05 7B: 123 - 40 = 83 C.
        await Feed(Frame((byte)PIDCommands.OBDData, 0x07, 0xE8, 1, 0, 5, 8, 0x03, 0x41, 0x05, 0x7B, 0, 0, 0, 0),
            () => OBD2.Data.CoolantTemp == 83);
        Assert.Equal(83, OBD2.Data.CoolantTemp);
    }

    [Fact]
    public async Task Obd2FaultRepliesSkipTheFaultCountAndFitTheLastFrame()
    {
        await Start();
        // Mode 3 single frame: length 4, 0x43, count 1, P0133.
        await Feed(Frame((byte)PIDCommands.OBDData, 0x07, 0xE8, 3, 0xFF, 0xFF, 8, 0x04, 0x43, 0x01, 0x01, 0x33, 0, 0, 0),
            () => OBD2.Data.ActiveFaults.Items.Exists(I => I.OBD2Code == "P0133"));
        Assert.Contains(OBD2.Data.ActiveFaults.Items, I => I.OBD2Code == "P0133");
        // Three codes: first frame announces 8 bytes (0x43, count 3, six code bytes), one consecutive frame.
        await Feed(Frame((byte)PIDCommands.OBDData, 0x07, 0xE8, 3, 0xFF, 0xFF, 8, 0x10, 0x08, 0x43, 0x03, 0x02, 0x44, 0x03, 0x55), () => true);
        await Feed(Frame((byte)PIDCommands.OBDData, 0x07, 0xE8, 3, 0xFF, 0xFF, 8, 0x21, 0x04, 0x66, 0, 0, 0, 0, 0),
            () => OBD2.Data.ActiveFaults.Items.Exists(I => I.OBD2Code == "P0466"));
        Assert.Contains(OBD2.Data.ActiveFaults.Items, I => I.OBD2Code == "P0244");
        Assert.Contains(OBD2.Data.ActiveFaults.Items, I => I.OBD2Code == "P0466");
    }

    [Fact]
    public void PackedDateKeepsOddMonthAndDay()
    {
        DateTime Date = new DateTime(2024, 3, 5, 13, 47, 9);
        Assert.Equal(Date, Helper.UInt32ToDateTime(Helper.DateTimeToUInt32(Date)));
    }

    [Fact]
    public async Task FrameWithBadChecksumIsRejected()
    {
        await Start();
        byte[] Bad = PGN(0, 61444, 0xF1, 0xFF, 0xFF, 0x80, 0x3E, 0xFF, 0xFF, 0xFF);
        Bad[^1] ^= 0x55;
        await Feed(Bad, () => false);
        Assert.NotEqual(2000, J1939.Data.RPM);
    }
}
