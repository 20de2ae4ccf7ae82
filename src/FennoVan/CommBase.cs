using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace FennoVan
{

public class CommBase
{
  // Base Device name for all adapters.
  public const string BTDeviceNameBase = "FennoVan";

  // V2 BT Device name.
  public const string BT2DeviceName = "FennoVan";

  // V4 Hardware version LE-1.0 BLE Device name.
  public const string BLEDeviceNameLE = "FennoVan LE";

  // V4 Hardware version EZ on-board Bluetooth module Device name.
  public const string BLEDeviceNameEZ = "FennoVan EZ";

  // V4 Hardware version EZ-C external Bluetooth module Device name.
  public const string BLEDeviceNameEZC = "FennoVan EZ-C";
  public const string BLEDeviceNameEZCSuffix = "C";

  // Cypress CY8C4244 based adapter that is not flashed.
  private const string CypressFirmware = "EZ-Serial";

  // Must be init state for updated adapters.
  private const int AvgSignalStrengths = 5;
               private int SignalSum = 0;
               private int SignalIndex = 0;
               private int SignalCount = 0;

  public const int BTRecycleTime = 5000;
  private const int MinIntervalAlert = 300;

  public CommStates State { get => App.CommData.State; set => App.CommData.State = value; }
  
  public virtual int PairingTimeout { get => 0; }
  public bool IsConnecting { get => (State == CommStates.Connecting) && !App.IsConnectionTimedOut;  }

  public string BTDeviceName = "";
  public string BTDeviceAddress = "";
  private int[] SignalStrengths = new int[AvgSignalStrengths];
  private int RSSI = Adapter.SignalStrengthMin;

  // Data Queues.
  public long PreviousPacketTime = 0;
  /// <summary>
  /// Ticks are 100 ns, so 50000 ticks is 5 ms.
  /// </summary>
  public const long PacketInterval = 50000; // 5msec
  public bool IsEnabled = false;
  public bool WasConnected = false;
  public bool IsEZSerialDisconnecting = false;
  private bool IsClearingMessageQueue = false;
  private bool IsClearingPacketQueue = false;
  private bool IsCheckingSendQueue = false;
  private bool IsClearingSendQueue = false;
  public int MaxPackets = 0;
  public int MaxMessages = 0;
  public int MaxSentData = 0;
  public const int DataQueueMax = 100;
  private byte[] Packets = new byte[0];
  private bool IsCheckingPackets = false;
  private CancellationTokenSource? CheckPacketsToken = null;
  private CancellationTokenSource? SendPacketsToken = null;

  // Packet errors.
  public Queue<byte[]> PacketQueue = new Queue<byte[]>();
  private int PacketErrorCount = 0;
  private const int MaxPacketErrors = 10;
  private long PacketErrorTime = 0;
  private const int PacketErrorInterval = 10000; // 10sec
  private const byte EZSerialResponse = 0xC0;

  // Buffer Full.
  public Queue<byte[]> MessageQueue = new Queue<byte[]>();
  public Queue<byte[]> SendQueue = new Queue<byte[]>();
  private long BufferFullTime = 0;
  private const int BufferFullInterval = 10000; // 10sec
  private bool IsShowingAdapterBufferFull = false;

  // Reconnect data retrieval.
  public int ReconnectDataRetrievalCount = 0;
  private const int ReconnectDataRetrievalCountMax = 10;

  // App is ending.
  public bool IsInternalDisposal = false;
  public bool IsWaitingForDiscovery = false;

  // Write data fail.
  public Exception? WriteException = null;
  public bool IsWritingDataError = false;
  public bool IsWritingDataFailed = false;
  private int WriteFailedCount = 0;
  private const int MaxWriteFailCount = 10;

  // Quicken the use of the adapter for continuous Scanning, where Bluetooth needs
  // to be unpaired to get quick responses, but the first connection then fails, so
  // we ignore the first failure and retry to see if it works the second time.
  public bool NeedsManualPairing = false;

  // Scanning.
  public System.Threading.Timer? ScanTimer;
  public bool IsScanning = false;
  public bool FoundAdapter = false;
 
  // Mac Connection timeout.
  public const string ConnectionTimeoutException = "ConnectionTimeout";

  // Packet and Connection info.
  public const int NofLengthBytes = 3;
  public const int ChecksumLength = 1;
  public const int MaxReceiveLength = 264;
  public const int SendPidIndex = 2;
  public const int ReceivePidIndex = 3;
  public const int MinSendLength = 4;
  public const int RemoteHeartbeatLength = 3; 

  // Error Information.
  public static string ErrorMessage = "";
  public static Exception? ErrorException = null;

  // MinInterval token.
  private const string MinIntervalToken = "#MinInterval#"; 
  
  public CommBase()
  {
    ErrorMessage = "";
    ErrorException = null;
    IsScanning = false;
    IsEZSerialDisconnecting = false;
    BTDeviceName = "";
    BTDeviceAddress = "";
    IsWaitingForDiscovery = false;

    ClearDataQueues();
    // Starting the intervals now means neither overflow nor error counting acts in the first 10
    // seconds.
    BufferFullTime = DateTime.UtcNow.Ticks;
    PacketErrorTime = DateTime.UtcNow.Ticks;
    ReconnectDataRetrievalCount = 0;
    Adapter.BusyWaitTimeout = 0;
    IsCheckingSendQueue = false;
    WriteFailedCount = 0;
  }


  //===============================================================================================
  //   Adapter Connection Functions
  //===============================================================================================
  
  // Called to enable and verify Bluetooth onginess at the beginning of the connection process.
  public virtual async Task<bool> EnableBluetooth(bool ForceCycleBluetooth = false)
  {
    if (App.IsEnding)
      return false;

    // When forcing a cycle of the Bluetooth don't change the state since
    // we are normally not disconnected.
    if (!ForceCycleBluetooth)    
      await SetState(CommStates.CheckingBluetooth);

    IsEnabled = false;

    return true;
  }

  // Called to verify Bluetooth is On, call this instead of IsBluetoothOn if we don't want to
  // do any other checking.
  public virtual bool BluetoothIsOn { get => true; }

  public virtual bool BluetoothIsOff { get => true; }

  // Called to verify Bluetooth is On, this calls the BluetoothIsOn function but includes
  // additional processing related to Bluetooth based adapters.
  public virtual async Task<bool> IsBluetoothOn()
  {
    return true;
  }

  // Called to verify Bluetooth is Off.
  public async Task<bool> IsBluetoothOff(bool DoNotTurnOn = false)
  {
    // Returns true only when Bluetooth was enabled, the app was connected and the radio is now
    // off. In that case it also stops the connection.
    if (!IsEnabled)
      return false;

    // If disconnected, return not off.
    if (!App.IsConnected && !App.IsBTConnected)
      return false;

    if (DoNotTurnOn)
    {
      if (BluetoothIsOn)
        return false;
    }
    else
    {
      if (await IsBluetoothOn())
        return false;
    }

    // Turned off.
    App.IsBTConnected = false;
    await SetState(CommStates.BluetoothTurnedOff);
    await App.CommData.StopConnection();

    return true;
  }


  public async Task<bool> Connect()
  {
    // Some applications call Connect() and we already know that application is ending.

    // Exit if app is ending.
    if (App.IsEnding)
      return false;

    // Check if we can Enable Bluetooth.
    if (!await EnableBluetooth(false))
      return false;

    // Reset errors.
    App.IsBTConnected = false;
    App.IsConnectionTimedOut = false;
    App.IsDiscoveringTimedOut = false;
    Adapter.IsRebooting = false;

    // Check if valid Adapter is connected.
    if (!await StartConnection())
    {
      // Check if missing correct firmware.
      if (Adapter.IsMissingFirmware)
        await MissingFirmware();
      else
        await AdapterNotConnected();
    }

    // SetState is called from the child classes and could change the state to Connected, so there is no need to check for the other states before returning.
    return (State == CommStates.Connected);
  }

  public async Task MissingFirmware()
  {
    await Email.SendNotification("CommBase CheckMissingFirmware - FennoVan Bluetooth Firmware not Flashed.");
    await App.Alert.ShowAlert(Language.Base.Alert_MissingFirmware);
    await App.CommData.StopConnection();
  }

  // Called when a generic or specific adapter is connected.
  public virtual async Task<bool> AdapterConnected()
  {
    // Only states on the way to a connection are promoted to Connected; any other state means this
    // callback is stale and the state is set to Disconnected.
    if (State == CommStates.CheckingBluetooth || State == CommStates.Discovering || State == CommStates.Discovered || State == CommStates.Connecting || State == CommStates.Reconnecting)
    {
      App.IsBTConnected = true;

      await SetState(CommStates.Connected);

      // Clear all errors and adapter status as we are starting a new communication channel.
      await App.CommData.ClearAdapterData(false, true);

      return true;
    }

    // Not connected and scanning so nothing to do because we are not connected and don't want to disconnect a connecting or scanning adapter.
    await SetState(CommStates.Disconnected);
    return false;
  }

  // Called when a generic or specific adapter is disconnected.
  //  Common Function: case State.Connecting:
  public virtual async Task AdapterNotConnected()
  {
    App.IsBTConnected = false;

    // First Stop Scanning.
    await StopScanning();

    if (App.IsEnding || App.IsUserDisconnecting)
      return;

    // We can get here if the user attempted to re-connect to the adapter,
    // and there may not be a problem so we would not want to update the state
    // to be No Adapter.
    if (State == CommStates.NoAdapter && App.IsUserConnecting)
      return;
    
    // If we are in the process of disconnecting and were not previously connected, leave.
    if (State == CommStates.Disconnecting && !App.WasConnected)
      return;

    // Return if disconnecting or disconnected.
    if (State == CommStates.NotResponding || State == CommStates.Disconnected)
      return;

    // Check if connecting to the adapter.
    if (App.IsConnectingAdapter)
      return;

    // Return if we are trying to connect to adapter with this bluetooth address and its valid.
    bool IsValid = (Adapter.DeviceAddress != "");
    if (IsValid)
      IsValid = await IsValidAdapter(BTDeviceName, BTDeviceAddress);

    if (IsValid)
      return;

    // Disconnect if not disconnected and no known adapter was found.
    if (State != CommStates.NoBluetooth && State != CommStates.BluetoothInUse && State != CommStates.BluetoothNotOn && State != CommStates.BluetoothNotAllowed)
      await Disconnect();

    // Set No Adapter, so we don't reconnect, because there is no adapter to reconnect to.
    await SetState(CommStates.NoAdapter);
  }

  // Called when connection to Bluetooth is lost after EnableBluetooth succeeded so only for reconnect processing. 
  public async Task CheckLostBluetooth()
  {
    if (App.IsConnected && App.IsBTConnected)
    {
      // A radio that is simply off is handled by IsBluetoothOff; only an unexplained loss is
      // logged and reconnected.
      if (await IsBluetoothOff(true))
        return;

      // Log the problem and signal strength for analysis later.
      EventLog.LogMessage("CommBase ConnectionFailed - Lost Connection to Bluetooth, Signal Strength" + App.SignalStrengthLog, false);
      IsWritingDataFailed = true;
      await SetState(CommStates.LostBluetooth);
      await App.CommData.Reconnect("Lost Connection to Bluetooth", false, "");
    }
  }

  // Called to scan for an adapter.
  public virtual async Task<bool> StartScanning()
  {
    if (!IsEnabled)
      return false;

    if (!await EnableBluetooth())
      return false;

    if (!IsEnabled)
      return false;

    // Changed from connecting since some adapters can become disconnected and discovering can take a while, furthering increase the white
    // screen while connecting issue. This additional state just makes it more clear what is going on.
    IsScanning = true;

    FoundAdapter = false;

    await SetState(CommStates.Discovering);

    // Use the generic Setport notification if this device is not using EZ mode unique advertising.
    RSSI = Adapter.SignalStrengthMin; // If we get an initial weak signal, we may not be scanning so we don't pass the filter.
    App.SignalStrength = Adapter.SignalStrengthMin; // Don't show last signal strength.
    App.RawSignalStrength = Adapter.SignalStrengthMin;

    BTDeviceName = "";
    BTDeviceAddress = "";
    IsWaitingForDiscovery = true;

    return true;
  }

  // Called to stop scanning for an adapter.
  public virtual async Task StopScanning()
  {
    IsScanning = false;
    IsWaitingForDiscovery = false;
  }

  // Called to wait for an adapter to be discovered and return true if found, or false if timeout trying to find it.
  public virtual async Task<bool> WaitForDiscovery()
  {
    return await Adapter.Connection.WaitForDiscovery();
  }

  // Called to handle specific scanned adapters.
  public async Task<bool> CheckScannedAdapter(string AdDeviceName, string AdDeviceAddress, int AdSignalStrength = 0)
  {
    // Fail fast for adapters still in Cypress mode that we can't use.
    if (AdDeviceName != null && AdDeviceName.StartsWith(CypressFirmware))
    {
      Adapter.IsMissingFirmware = true;
      await StopScanning();
      return false;
    }

    // Validate and save known adapter.
    if (!await IsValidAdapter(AdDeviceName, AdDeviceAddress))
      return false;

    StopScanTimer();

    // Save the strongest signal strength.
    if (AdSignalStrength > RSSI)
      RSSI = AdSignalStrength;

    await StopScanning();
    return true;
  }

  // Called to validate scanned adapters.
  public virtual async Task<bool> IsValidAdapter(string DeviceName, string DeviceAddress)
  {
    // Check for valid adapter value.
    if (DeviceName == null || DeviceAddress == null || DeviceAddress == "")
      return false;

    // Check the FennoVan prefix.
    if (!DeviceName.StartsWith(BTDeviceNameBase))
      return false;

    // New V4 EasyConnect LE-1.0 not supported yet, until we switch to BLE.
    if (DeviceName == BLEDeviceNameLE)
    {
      await App.CommData.StopConnection();
      await SetState(CommStates.IncompatibleAdapter);
      return false;
    }

    // Save Name and Address.
    BTDeviceName = DeviceName;
    BTDeviceAddress = DeviceAddress;

    // Check for matchine adapter name and address if already connected.
    if (Adapter.DeviceAddress != "" && DeviceAddress != Adapter.DeviceAddress)
    {
      await App.CommData.StopConnection();
      await SetState(CommStates.DifferentAdapter);
      return false;
    }

    // Found an adapter.
    FoundAdapter = true;

    // Save first connection information for later, since the adapter information
    // may change later and this is always displayed in the Info page.
    Adapter.DeviceName = BTDeviceName;
    Adapter.DeviceAddress = BTDeviceAddress;

    // FennoVan-4.1-1.0-Serial-689e08f6c1d7 for example.
    if (BTDeviceName.IndexOf(".") > 0)
    {
     int Index1 = BTDeviceName.LastIndexOf(" ") + 1;
     int Index2 = BTDeviceName.LastIndexOf("-") + 1;
     Adapter.HardwareVersion = BTDeviceName.Substring(Index1, Index2 - Index1 - 1);
     Adapter.FirmwareVersion = BTDeviceName.Substring(Index2, BTDeviceName.Length - Index2);
      // Only the major-4 branch sets these flags; other dotted names keep their previous values.
      if (Adapter.FWVersion[0] >= 4)
      {
       Adapter.IsFWVersion_4_0_Plus = true;
        Adapter.IsFWVersion_4_1_Plus = (Adapter.FWVersion[1] >= 1);
      }
    }
    else
    {
     Adapter.IsFWVersion_4_0_Plus = false;
      Adapter.IsFWVersion_4_1_Plus = false;
    }

    SetGuids();
    return true;
  }

  // Platform dependent class handlers.
  public virtual void SetGuids()
  {
  }

  // Called periodically when connected to the Adapter and some later date to get signal strength.
  public virtual async Task<int> GetSignalStrength()
  {
    return Adapter.SignalStrengthMin;
  }

  // Called to set the Signal Strength.
  public void SetSignalStrength(int SignalStrength)
  {
    // Last single signal.
    App.RawSignalStrength = SignalStrength;
    
    // Get next average signal, but ignore Android 0 values for now
    // as it used to return 0 a lot before Android 12.
    SignalStrengths[SignalIndex] = SignalStrength;
    SignalIndex ++;
    if (SignalIndex == AvgSignalStrengths)
      SignalIndex = 0;

    SignalSum = 0;
    SignalCount = 0;
    for (int i = 0; i < AvgSignalStrengths; i ++)
    {
      if (SignalStrengths[i] != 0)
      {
        SignalCount ++;
        SignalSum += SignalStrengths[i];
      }
    }
    
    // All Zeros.
    if (SignalCount == 0)
    {
      App.SignalStrength = 0;
      return;
    }

    // Average Signal.
    App.SignalStrength = (int)Math.Round((double)SignalSum / SignalCount);
  }

  
  //===============================================================================================
  //   Scan Timer Handling. 
  //
  //  For the first 10 seconds scanning we are looking for a device name match.
  //  If this timeout is hit, return to the background look but now look for
  //  just a service guid which should show up in scan response.
  //
  //  10 seconds seems to work for most devices in all test so far.  In normal
  //  operation all devices to date were found in just a few seconds. And the
  //  second longer timeout will also help if the device is just turned on so
  //  its probably connectable immediately as well.
  //===============================================================================================

  public void InitializeScanTimer()
  {
    // The first call only creates the timer; later calls stop it without recreating it.
    if (ScanTimer == null)
    {
      ScanTimer = new Timer(new TimerCallback(ScanTimedOut));
      return;
    }

    Helper.StopTimer(ref ScanTimer);
  }

  private void StartScanTimer(int ScanTimeout)
  {
    StopScanTimer();

    if (App.IsEnding || App.IsUserDisconnecting)
      return;
    
    // Timeout is in seconds. The final true is passed to Helper.StartTimer.
    Helper.StartTimer(ref ScanTimer, ScanTimeout * 1000, true);
  }

  private void StopScanTimer(bool Dispose = false)
  {
    Helper.StopTimer(ref ScanTimer, Dispose);
  }

  private async void ScanTimedOut(object obj)
  {
    await StopScanning();

    // Stop the processing.
    StopScanTimer();
  }

  //===============================================================================================
  //   Connection 4.X Functions
  //===============================================================================================
  
  // Called to connect to the adapter.
  public virtual async Task<bool> StartConnection()
  {
    if (App.IsEnding || App.IsUserDisconnecting)
      return false;

    return true;
  }

  // Called to connect to the adapter.
  public virtual async Task<bool> ConnectAdapter()
  {
    await SetState(CommStates.Connecting);

    return true;
  }

  // Called when timeout out getting adapter firmware information.
  private async Task AdapterTimedOutEZ()
  {
    try
    {
      App.IsBTConnected = false;
      if (App.IsEnding || App.IsUserDisconnecting)
        return;

      App.IsConnectionTimedOut = true;
      // Sets State directly, without SetState, so the change happens even during internal
      // disposal.
      State = CommStates.AdapterTimedOut;
      await App.CommData.Reconnect("The Adapter Timed Out.", true, "");
    }
    catch (Exception ex)
    {
      await App.RaiseSystemError("CommBase AdapterTimedOutEZ", ex, Helper.GetMethodTrace());
    }

    // Runs after the early returns inside try are skipped, so it is only reached on the normal or
    // exception path.
    App.IsConnectionTimedOut = true;
  }

  // Called to starting listening for data from the adapter.
  public virtual async Task StartReceivingData()
  {
  }

  // Called to stop listening for data from the adapter.
  public virtual async Task StopReceivingData()
  {
    ClearDataQueues();
  }

  private async Task ReconnectDataRetrieval()
  {
    await ReconnectDataRetrieval(1);
  }

  private async Task ReconnectDataRetrieval(int Count = 1)
  {
    // Handle data retrieval on the main thread.
    await MainThread.InvokeOnMainThreadAsync(async () => await ReconnectDataRetrievalUI(Count));
  }

  /// <summary>
  /// Clears all queues before restarting, so data buffered at the moment of recovery is lost. The
  /// alert is shown until the user confirms it once.
  /// </summary>
  private async Task ReconnectDataRetrievalUI(int Count)
  {
    // Some devices running Win11 seem to need the CancellystionTokenSource cleared before restarting.
    ClearDataQueues();

    // Up to this many before throwing exception.
    ReconnectDataRetrievalCount += Count;

    // Show additional alert.
    if (!App.Settings.Data.ShowDataReconnection)
    {
      if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Alert_DataReconnection1 +
        Language.Base.Alert_IncrementMinInterval.Replace(MinIntervalToken, Language.Base.Settings_MinInterval) +
        Language.Base.Alert_DataReconnection2 + Language.Base.Common_ContactSupportNewLine))
      {
        App.Settings.Data.ShowDataReconnection = true;
        App.Settings.IsUpdated = true;
      }
    }

    await StartCheckingPackets();
    await App.ReconnectData();
  }

  // Now queue a message when we get a full packet.
  public async Task QueueMessageData(byte[] MessageData)
  {
    try
    {

      // Exit if app is ending.
      if (App.IsEnding)
        return;

      if (!App.IsBTConnected)
        return;
      
      // Check input as in Mac we could have a weird idle timeout.
      if (MessageData.Length == 0)
        return;

      Adapter.BusyWaitTimeout = 0; 
      if (IsClearingMessageQueue)
        return;

      // Check if a reboot message.
      if (App.IsAuthenticated && MessageData[0] == (byte)PIDCommands.IsRebooting)
      {
        // Get message.
        RebootReasons RebootReason = (RebootReasons)MessageData[1];
        string Message = Helper.PutStringBuffer(MessageData, 2);
        if (Message == "")
          Message = RebootReason.ToString();
        else
          Message = RebootReason.ToString() + ".\r\n\r\n" + Message;

        // Log and reconnect.
        Adapter.IsRebooting = true;
        await StopReceivingData();

        // Give time for display to show.
        await Helper.SleepAsync(10000);
        await App.CommData.Reconnect("CommBase QueueMessageData - Adapter Rebooting - " + Message);
        return;
      }

      // Fast fail.
      if (await CheckFullBuffer())
        return;

      // Add to queue.
      lock (MessageQueue)
      {
        MessageQueue.Enqueue(MessageData);
      }
      // MaxMessages and MaxPackets record the high-water mark for reporting; read outside the
      // lock, so they are approximate.
      if (MessageQueue.Count > MaxMessages)
          MaxMessages = MessageQueue.Count;
    }
    catch (Exception ex)
    {
      await App.CommData.Reconnect("CommBase QueueMessageData Exception", ex, Helper.GetMethodTrace());
    }
  }
  public async Task<byte[]> CheckMessageQueue()
  {
    try
    {
      // Exit if app is ending.
      if (App.IsEnding)
        return new byte[0];

      // Process all of the available data.
      byte[] MessageData;
      lock (MessageQueue)
      {
        if (MessageQueue.Count == 0)
          return new byte[0];

        MessageData = MessageQueue.Dequeue();
      }
        if (MessageData == null)
          return new byte[0];

        return MessageData;
    }
    catch (Exception ex)
    {
      // Try and clean up the message.
      if (ex.Message.Contains("Queue empty"))
        // No error because race condition.
        EventLog.LogMessage("CommBase CheckMessageQueue", ex, Helper.GetMethodTrace());
      else
        await App.CommData.Reconnect("CommBase CheckMessageQueue Exception", ex, Helper.GetMethodTrace());
        
      return new byte[0];
    }
  }

  /// <summary>
  /// The flag makes QueueMessageData drop incoming data while the queue is cleared.
  /// </summary>
  public void ClearMessageQueue()
  {
    IsClearingMessageQueue = true;
    App.CommData.CancelSyncPids();
    try
    {
      lock (MessageQueue)
      {
        MessageQueue.Clear();
      }
    }
    catch
    {
    }
    IsClearingMessageQueue = false;
  }

  // Now queue a packet when we get a full packet.
  public async Task QueuePacketData(byte[] PacketData)
  {
    try
    {
      // Exit if app is ending.
      if (App.IsEnding)
        return; 
      
      if (!App.IsBTConnected)
        return;

      if (IsClearingPacketQueue)
        return;

      if (IsEZSerialDisconnecting)
      {
        // This was happening when shutting down, also check by having only one call to disconnect.
        EventLog.LogMessage("CommBase QueuePacketData - Ignoring EZSerial Bug Firmware Packet, Packet Length=" + PacketData.Length.ToString() + ", Packet=" + Helper.BytesToHexString(PacketData, 64), true);
        return;
      }

      if (await CheckFullBuffer())
        return;

      lock (PacketQueue)
      {
        PacketQueue.Enqueue(PacketData);
      }
      if (PacketQueue.Count > MaxPackets)
        MaxPackets = PacketQueue.Count;
    }
    catch (Exception ex)
    {
      await App.CommData.Reconnect("CommBase QueuePacketData Exception", ex, Helper.GetMethodTrace());
    }
  }

  /// <summary>
  /// The old loop is cancelled first so two CheckPackets loops do not share Packets. The task is
  /// not awaited; it runs until cancelled.
  /// </summary>
  public async Task StartCheckingPackets()
  {
    // Some racing on this crashing app on WinUI intermittently.
    await StopCheckingPackets();
    CheckPacketsToken = null;
    CheckPacketsToken = new CancellationTokenSource();
    Task.Run(async () => await CheckPackets(), CheckPacketsToken.Token);
  }

  public async Task StopCheckingPackets()
  {
    if (CheckPacketsToken != null)
    {
      // Some racing on this crashing app on WinUI intermittently.
      if (!CheckPacketsToken.Token.IsCancellationRequested)
      {
        CheckPacketsToken.Cancel();
        // Short delay lets the cancelled loop see the token before a new source replaces it.
        await Helper.SleepAsync(1);
      }
    }
  }

  /// <summary>
  /// Receive loop: appends queued chunks to Packets until a frame of header + data + checksum is
  /// complete, validates it, then hands the data bytes on. Runs until its token is cancelled, the
  /// app ends or Bluetooth disconnects.
  /// </summary>
  public async Task CheckPackets()
  {
    byte[] Message = new byte[0];
    int DataLength = 0;
    int PacketDataLength = 0;

    IsCheckingPackets = true;
    try
    {
      // Process all of the available data.
      while (CheckPacketsToken != null && !CheckPacketsToken.Token.IsCancellationRequested)
      {
        await Helper.SleepAsync(1);

        // Exit if app is ending.
        if (App.IsEnding)
          return;
        
        if (!App.IsBTConnected)
          return;

        byte[] PacketData;
        lock (PacketQueue)
        {
          if (PacketQueue.Count == 0)
            PacketData = new byte[0];
          else
            PacketData = PacketQueue.Dequeue();
        }
        if (PacketData != null)
        {
          // Chunks can split or join frames arbitrarily, so all bytes are accumulated before any
          // length is read.
          Packets = Helper.ArrayAdd(Packets, PacketData);
          if (Packets.Length > 0)
          {
            PacketDataLength = GetDataLength(Packets);
            // -999 means the header is still incomplete; keep accumulating and re-check next pass.
            if (PacketDataLength != App.ID.NotSet)
            {
              if (PacketDataLength <= 0)
              {
                // Check if the EZSerial response, known to be causing this problem in EZSerial firmware.
                if (Packets[0] == EZSerialResponse || (Packets[0] == 0 && Packets[1] == EZSerialResponse))
                {
                  Adapter.IsRebooting = true;
                  EventLog.LogMessage("CommBase CheckPackets - Found Adapter Response Packet, Packets=" + Helper.BytesToHexString(Packets, 64), false);
                  await AdapterTimedOutEZ();
                  return;
                }

                // Don't throw an exception because this can happen.
                string ErrorMessage = "CommBase CheckPackets - Invalid Packet Data Length, Data Length=" + PacketDataLength.ToString() + ", Packets Length=" + Packets.Length.ToString() + ", Packets=" + Helper.BytesToHexString(Packets, 64);
                if (! await CheckPacketErrors(ErrorMessage))
                  return;
                
                // The buffer cannot be resynchronised after a bad header, so everything pending is
                // discarded.
                Packets = new byte[0];
              }
              else
              {
                // Add space for data length and checksum.
                int PacketCompleteLength = PacketDataLength + NofLengthBytes + ChecksumLength;

                // Wait for all the packets to arrive.
                if (PacketCompleteLength <= Packets.Length)
                {
                  // At most pull off an entire message.
                  Message = Helper.ArrayTruncate(Packets, Packets.Length - PacketCompleteLength);
                  Packets = Helper.ArrayRemove(Packets, PacketCompleteLength);

                  // Get the Data Length, but don't include the length bytes or the HbHb.
                  // Need NofLengthBytes in here so we can pull off the first 3 bytes which
                  //   are the byte two repeated three times the data length, so the bytes are HbLoD0D0D0.
                  // We know its pulled off the right amount because by definition the overall length
                  //   had to hold the correct amount of message bytes.
                  DataLength = GetDataLength(Message);
                  if (DataLength != App.ID.NotSet)
                  {
                    if (DataLength < 0)
                    {
                      // Don't throw an exception because this can happen.
                      string ErrorMessage = "CommBase CheckPackets - Invalid Message Data Length, Packet Data Length=" + PacketDataLength.ToString() + ", NofLengthBytes=" + NofLengthBytes.ToString() + ", Message Length=" + Message.Length.ToString() + ", Message=" + Helper.BytesToHexString(Message, 64);
                      if (! await CheckPacketErrors(ErrorMessage))
                        return;
                      
                      Packets = new byte[0];
                    }
                    else
                    {
                      // Wait for all the packets to arrive.
                      int MessageCompleteLength = NofLengthBytes + DataLength;
                      // Strictly less so Message[MessageCompleteLength] (the checksum byte) is
                      // inside the array.
                      if (MessageCompleteLength < Message.Length)
                      {
                        // Calc the checksum
                        byte Checksum = CalcChecksum(Message, NofLengthBytes, DataLength);
                        if (Checksum != Message[MessageCompleteLength])

                        {
                          // Don't throw an exception because this can happen.
                          string ErrorMessage = "CommBase CheckPackets - Invalid Checksum, Checksum=" + Checksum.ToString() + ", NofLengthBytes=" + NofLengthBytes.ToString() + ", DataLength=" + DataLength.ToString() + ", Message Length=" + Message.Length.ToString() + ", Message=" + Helper.BytesToHexString(Message, 64);
                          if (! await CheckPacketErrors(ErrorMessage))
                            return;
                          
                          Packets = new byte[0];
                        }
                        else
                        {
                          // Clear packet errors, only if we are out of the error interval.
                          // This is here to clear single errors after some time has passed.
                          if (Helper.TimeDiff(PacketErrorTime) > PacketErrorInterval)
                          {
                            PacketErrorCount = 0;
                            PacketErrorTime = DateTime.UtcNow.Ticks;
                          }

                          // Create final message array.
                          byte[] MessageData = new byte[DataLength];
                          Array.Copy(Message, NofLengthBytes, MessageData, 0, DataLength);

                          // Queue it on the main thread.
                          if (App.Settings.Data.QueueAdapterData)
                            await QueueMessageData(MessageData);
                          else
                            await App.CommData.RetrievedAdapterData(MessageData);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }
    catch (TaskCanceledException)
    {
      // Don't exit since this is here to be handled when starting this task.
    }
    catch (Exception ex)
    {
      // For race condition.
      if (ex.Message.Contains("Queue empty"))
      {
        // No error because race condition.
        EventLog.LogMessage("CommBase CheckPackets", ex, Helper.GetMethodTrace());
        return;
      }
      string ExceptionMessage = "CommBase CheckPackets - Exception, Re-Retrieving Data, Packets Length=" + Packets.Length.ToString() + ", NofLengthBytes=" + NofLengthBytes.ToString() + ", DataLength=" + DataLength.ToString() + ", PacketDataLength=" + PacketDataLength.ToString() + ", Message Length=" + Message.Length.ToString() + ", Message=" + Helper.BytesToHexString(Message, 64);
      EventLog.LogMessage(ExceptionMessage, ex, true, false, false, false, "");
      EventLog.NotificationMessage.Add(ExceptionMessage);
      // Any other failure restarts data retrieval, which clears the queues and starts a new
      // CheckPackets loop.
      await ReconnectDataRetrieval();
    }
    finally
    {
      IsCheckingPackets = false;
    }
  }

  /// <summary>
  /// Returns true while fewer than 10 errors have been counted, letting the caller drop its buffer
  /// and carry on. On the 10th error it logs once, resets the count, raises MinInterval and
  /// restarts retrieval, returning false so the caller's loop exits.
  /// </summary>
  private async Task<bool> CheckPacketErrors(string LogMessage)
  {
    PacketErrorCount ++;
    if (PacketErrorCount < MaxPacketErrors)
      return true;

    // Don't throw exception since this can happen.
    EventLog.NotificationMessage.Add(LogMessage + ", PacketErrorCount=" + MaxPacketErrors.ToString());

    // Clear, so we don't keep logging the same problem.
    PacketErrorCount = 0;
    PacketErrorTime = DateTime.UtcNow.Ticks;

    IncrementMinInterval(LogMessage);
    await ReconnectDataRetrieval();
    return false;
  }

  public void ClearPacketQueue(bool ClearPackets = true)
  {
    IsClearingPacketQueue = true;
    try
    {
      lock (PacketQueue)
      {
        PacketQueue.Clear();
      }
    }
    catch
    {
    }

    // Only let Reconnect clear the Packet byte queue for Connection type, since it is being
    // processed at that time, otherwise this can cause a crash..
    if (ClearPackets || !IsCheckingPackets)
      Packets = new byte[0];
    
    IsClearingPacketQueue = false;
  }

  // Now get the length of the message data.
  // This is used to check packets, to ensure the complete packet has arrived.
  //
  // VB Code Migrated.
  private int GetDataLength(byte[] DataBuffer)
  {
    try
    {
      // See if the buffer is long enough for the length are
      if (DataBuffer.Length < NofLengthBytes)
        return App.ID.NotSet;

      // Get the lengths.
      int Length1 = DataBuffer[0];
      int Length2 = DataBuffer[1];
      int CheckSum = DataBuffer[2];

      // Since we repeat each byte bitwise, check if they all match.
      if (CheckSum != (Length1 ^ Length2))
        return -1;

      // Return the length.
      int DataLength = (Length1 << 8) + Length2;
      
      // No valid data determined.
      if (DataLength <= 0)
        return -1;

      // Return the valid data length.
      return DataLength;
    }
    catch (Exception ex)
    {
      throw new Exception("CommBase GetDataLength Exception", ex);
    }
  }

  public async Task QueueSendData(byte[] DataBuffer, bool InsertData = false)
  {
    try
    {
      // Wait for clear complete.
      while (IsClearingSendQueue)
      {
        // Exit if app is ending.
        if (App.IsEnding)
          return;

        if (!App.IsBTConnected)
          return;

        await Helper.SleepAsync(10);
      }

      // If Send queue is full, something is wrong and we need to start clean.
      if (SendQueue.Count > App.Settings.Data.SendQueueMax)
      {
        // Too many errors, lets restart everything and try again.
        string Message = "CommBase QueueSendData - SendQueue is Full, Re-Retrieving Data, SendQueueMax=" + App.Settings.Data.SendQueueMax.ToString() + ", SendQueue=" + SendQueue.Count.ToString() + ", PacketQueue=" + PacketQueue.Count.ToString() + ", MessageQueue=" + MessageQueue.Count.ToString() + ", Minimum Interval=" + App.Settings.Data.MinInterval.ToString() + ", Signal Strength" + App.SignalStrengthLog;
        ClearSendQueue();
        EventLog.LogMessage(Message, false);

        // Shorter message start.
        if (SendQueue.Count > 0)
          EventLog.LogMessage(" CommBase QueueSendData - SendQueue not Cleared, SendQueue=" + SendQueue.Count.ToString());
        EventLog.NotificationMessage.Add(Message);

        // Show additional alert.
        await ReconnectDataRetrieval();
        return;
      }

      // Add on Logout Requested, since it is time critical.
      lock (SendQueue)
      {
        // An inserted command goes to the front and any identical queued copy is dropped, so it is
        // sent next and only once. Order of the remaining entries is kept.
        if (InsertData && SendQueue.Count > 0)
        {
          // Okay converting to array is the fastest way to purge a duplicate if it existed of the new Service command.
          byte[][] SendQueueArray = SendQueue.ToArray();
          SendQueue.Clear();
          SendQueue.Enqueue(DataBuffer);

          foreach(var Entry in SendQueueArray)
          {
            if (!Helper.ArrayEquals(Entry, DataBuffer))
              SendQueue.Enqueue(Entry);
          }
        }
        else
          SendQueue.Enqueue(DataBuffer);

        if (SendQueue.Count > MaxSentData)
          MaxSentData = SendQueue.Count;
      }
    }
    catch (Exception ex)
    {
      await App.CommData.Reconnect("CommBase QueueSendData Exception", ex, Helper.GetMethodTrace());
    }
  }

  public async Task StartSendingPackets()
  {
    await StopSendingPackets();
    SendPacketsToken = null;
    SendPacketsToken = new CancellationTokenSource();
    Task.Run(async () => await SendPackets(), SendPacketsToken.Token);
  }

  public async Task StopSendingPackets()
  {
    if (SendPacketsToken != null)
    {
      if (!SendPacketsToken.Token.IsCancellationRequested)
      {
        SendPacketsToken.Cancel();
        await Helper.SleepAsync(1);
      }
    }
  }

  /// <summary>
  /// Send loop: sends one queued buffer at a time, skipping a pass while a write is in progress,
  /// the queue is being cleared or the adapter is busy. A failed send stops the loop and
  /// reconnects.
  /// </summary>
  public async Task SendPackets()
  {
    IsCheckingSendQueue = true;
    try
    {
      while (SendPacketsToken != null && !SendPacketsToken.Token.IsCancellationRequested)
      {
        await Helper.SleepAsync(1);

        // Exit if app is ending.
        if (App.IsEnding)
          return;

        if (!App.IsBTConnected)
          return;

        if (App.CommData.IsWritingData || IsClearingSendQueue || Adapter.IsBusy)
          continue;

        byte[] SendBuffer;
        lock (SendQueue)
        {
          if (SendQueue.Count == 0)
            continue;

          SendBuffer = SendQueue.Dequeue();
        }

        // Make sure the complete data was sent before resuming.
        if (SendBuffer != null)
        {
          if (SendBuffer.Length > 0)
          {
            if (!await SendData(SendBuffer))
            {
              await StopSendingPackets();
              await App.CommData.Reconnect("CommBase SendPackets SendData Error");
              return;
            }
          }
        }
      }
    }
    catch (TaskCanceledException)
    {
      // Don't exit since this is here to be handled when starting this task.
    }
    catch (IOException)
    {
      // No Network error since this can happen and we just want to cancel the connection.
    }
    catch (Exception ex)
    {
      // For race condition.
      if (ex.Message.Contains("Queue empty"))
      {
        // No error because race condition.
        EventLog.LogMessage("CommBase SendPackets", ex, Helper.GetMethodTrace());
        return;
      }
      await App.CommData.Reconnect("CommBase SendPackets Exception", ex, Helper.GetMethodTrace());
    }
    finally
    {
      IsCheckingSendQueue = false;
    }
  }

  public void ClearSendQueue()
  {
    IsClearingSendQueue = true;
    try
    {
      lock (SendQueue)
      {
        SendQueue.Clear();
      }
    }
    catch
    {
    }
    IsClearingSendQueue = false;
  }

  public async Task EmptySendQueue()
  {
    int WaitTime = 1000;
    // Waits at most about one second (100 steps of 10 ms) for the send loop to drain, then returns
    // whether empty or not.
    while (SendQueue.Count > 0 && WaitTime > 0)
    {
      await Helper.SleepAsync(10);
      WaitTime -= 10;
    }
  }

  public void ClearDataQueues()
  {
    ClearSendQueue();
    ClearMessageQueue();
    ClearPacketQueue();
  }

  /// <summary>
  /// Ones'-complement style sum: a byte carry out of any addition is folded back in as +1, and the
  /// result is inverted (255 - sum). Example over bytes 0xF0, 0x20: 0xF0+0x20 = 0x110, wraps to
  /// 0x10, carry adds 1 giving 0x11, result 255-17 = 238. Any exception, such as a range past the
  /// buffer end, yields 255.
  /// </summary>
  private byte CalcChecksum(byte[] Buffer, int Offset, int BufferLength)
  {
    byte b1 = 0;
    byte Checksum = 0;
    try
    {
      for (int i = Offset; i < BufferLength + Offset; i++)
      {
        b1 = (byte)(Checksum + Buffer[i]);
        // b1 was already truncated to a byte while the right side is computed as int, so they
        // differ exactly when the addition carried past 255.
        if (b1 == Checksum + Buffer[i])
          Checksum = b1;
        else
          Checksum = (byte)(b1 + 1);
      }
      return (byte)(255 - Checksum);
    }
    catch (Exception)
    {
      return Byte.MaxValue;
    }
  }

  /// <summary>
  /// Returns true only when the buffers were full and a recovery (retrieval restart or reconnect)
  /// was started, telling the caller to drop its data. The flag blocks re-entry while alerts are
  /// awaited, since recovery can queue data again.
  /// </summary>
  private async Task<bool> CheckFullBuffer()
  {
    // Recursion possible.
    if (IsShowingAdapterBufferFull)
      return false;
    IsShowingAdapterBufferFull = true;
    try
    { 
      // Exit if app is ending.
      if (App.IsEnding || App.IsUserDisconnecting)
        return false;

      int PacketMax = App.Settings.Data.PacketQueueMax;

      // Give a little more time if we are sending data.
      if (IsCheckingSendQueue)
        PacketMax *= 2;

      // Wait for buffer queue to go down.
      if (MessageQueue.Count <= App.Settings.Data.MessageQueueMax && PacketQueue.Count <= PacketMax)
      {
        // Moving BufferFullTime forward while the queues are within limits means a later overflow
        // is only acted on once this much time has passed since the last normal check.
        BufferFullTime = DateTime.UtcNow.Ticks;
        return false;
      }

      if (!App.IsBTConnected)
      {
        ClearDataQueues();
        return false;
      }

      // Log and stop receiving data and then clearing the data queues.
      string LogMessage = "CommBase CheckFullBuffer - Adapter Buffer is Full, MessageQueue=" + MessageQueue.Count.ToString() + ", PacketQueue=" + PacketQueue.Count.ToString() + ", SendQueue=" + SendQueue.Count.ToString() + ", Minimum Interval=" + App.Settings.Data.MinInterval.ToString();
      if (App.Settings.Data.UseBLE)
        LogMessage += ", Signal Strength" + App.SignalStrengthLog;

      // Check if we are spamming the log.
      if (Helper.TimeDiff(BufferFullTime) < BufferFullInterval)
      {
        if (!App.CheckBufferFull)
        {
          App.CheckBufferFull = true;
          LogMessage += ", Ignoring First Time.";
          EventLog.LogMessage(LogMessage, true);
        }
        return false;
      }

      if (MessageQueue.Count > App.Settings.Data.MessageQueueMax)
        ClearMessageQueue();

      if (PacketQueue.Count > PacketMax)
        ClearPacketQueue(false);

      // Stop receiving data while resetting queues.
      await StopReceivingData();

      // Let user know what is happening.
      if (App.Settings.Data.MinInterval >= MinIntervalAlert)
        await App.Alert.ShowLongErrorMessage(Language.Base.Alert_AdapterBufferFullShort);

      // Increment log message and Min Interval.
      int MinInterval = IncrementMinInterval(LogMessage);

      // 2000 is the ceiling IncrementMinInterval will not store past; beyond it the user is told
      // and a full reconnect is done instead of retrieval.
      if (MinInterval > 2000)
      {
        LogMessage = Language.Base.Alert_AdapterBufferFullMax.Replace(MinIntervalToken, Language.Base.Settings_MinInterval);
        string ErrorMessage = LogMessage + Language.Base.Alert_AdapterBufferFullChange.Replace(MinIntervalToken, Language.Base.Settings_MinInterval);
        await App.Alert.ShowAlert(Language.Base.Alert_AdapterBuffer, ErrorMessage);
        EventLog.NotificationMessage.Add(LogMessage);
        await App.CommData.Reconnect(LogMessage, true, "");
        return true;
      }

      // Show additional alert if first time in this session.
      if (!App.Settings.Data.ShowAdapterBufferFullNotice)
      {
        string Message = Language.Base.Alert_AdapterBufferFull + Language.Base.Alert_IncrementMinInterval.Replace(MinIntervalToken, Language.Base.Settings_MinInterval) + Language.Base.Alert_AdapterBufferFullChange.Replace(MinIntervalToken, Language.Base.Settings_MinInterval);
        if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Alert_AdapterBuffer, Message))
        {
          App.Settings.Data.ShowAdapterBufferFullNotice = true;
          App.Settings.IsUpdated = true;
        }
      }

      // Start up receiving data and start the restoration procedure.
      await StartReceivingData();
      // Count 0 restarts retrieval without adding to ReconnectDataRetrievalCount.
      await ReconnectDataRetrieval(0);
      return true;
    }
    finally
    {
      IsShowingAdapterBufferFull = false;
    }
  }

  /// <summary>
  /// Adds DataQueueMax (100) to MinInterval and saves it only when the result stays at or below
  /// 2000. Returns the new value either way, so callers can see it went past the limit. Example:
  /// 1950 gives 2050, which is not saved.
  /// </summary>
  private int IncrementMinInterval(string LogMessage)
  {
    // We are spending too long here, lets try increasing the MinInterval. When we spend too long we are too busy.
    // It is normal to use more inbetween time not less because the queues will fill faster.
    int MinInterval = App.Settings.Data.MinInterval + DataQueueMax;
    if (MinInterval <= 2000)
    {
      LogMessage += ", Minimum Interval increased to " + MinInterval.ToString() + ".";
      App.Settings.Data.MinInterval = MinInterval;
      App.Settings.IsUpdated = true;
      EventLog.LogMessage(LogMessage, true);
    }

    return MinInterval;
  }

  public async Task<bool> SendData(byte[] DataBuffer)
  {
    return await SendData(DataBuffer, DataBuffer.Length);
  }
  
  public virtual async Task<bool> SendData(byte[] DataBuffer, int DataLength)
  {
    // Exit if app is ending.
    if (App.IsEnding)
      return false;

    if (!App.IsBTConnected)
      return false;

    // Allow empty writes, to test connections.
    if (DataBuffer.Length == 0)
      return true;
    
    App.CommData.IsWritingData = true;
    return true;
  }

  public async Task<bool> TrySendData(byte[] DataBuffer)
  {
    // IsWritingData is always cleared here, even on exceptions, so SendPackets does not stall
    // waiting on it.
    try
    {
      if (!await TryWriteData(DataBuffer))
      {
        // Exit if app is ending.
        if (App.IsEnding)
          return false;

        return false;
      }
      return true;
    }
    finally
    {
      App.CommData.IsWritingData = false;
    }
  }

  public virtual async Task<bool> WriteData(byte[] DataBuffer)
  {
    // Exit if app is ending.
    if (App.IsEnding)
      return false;

    if (!App.IsBTConnected)
      return false;

    return true;
  }

  // *** Private ***
  
  private async Task<bool> TryWriteData(byte[] DataBuffer)
  {
    // Success, if app is ending, because disposing BTComm.
    if (App.IsEnding)
      return true;

    int Retries = 0;
    while (Retries < MaxWriteFailCount)
    {
      if (!App.IsBTConnected)
        return false;

      // Reset
      WriteException = null;
      IsWritingDataError = false;
      IsWritingDataFailed = false;

      // OK
      if (await WriteData(DataBuffer))
        return true;

      // App ended.
      if (App.IsEnding)
        return false;

      // App turned off.
      if (await IsBluetoothOff())
        return false;

      // Common serious error. 
      if (IsWritingDataError)
      {
        await App.CommData.Reconnect("CommBase WriteData - Write Failed.", WriteException);
        return false;
      }

      // Common failure error.
      if (!IsWritingDataFailed)
        return true;

      // Lost connection?
      if (!App.IsConnected || !App.IsBTConnected)
      {
        EventLog.LogMessage("CommBase WriteData - Lost Connection", WriteException, true, true, true, true, "");
        return false;
      }

      // Okay to retry.
      Retries ++;
      await Helper.SleepAsync(DataQueueMax);
    }

    // Failed and we may disconnect.
    EventLog.LogMessage("CommBase WriteData - Failed after Max Retries, Write Failed Count = " + WriteFailedCount.ToString(), WriteException, true, true, true, true, "");
    return false;
  }

  public virtual byte[] FlushPacket()
  {
    return new byte[0];
  }

  //===============================================================================================
  //   Base Communication State Bridge Functions
  //===============================================================================================
  /// <summary>
  ///   This bridge function moves changing the communication state into the Comm class. This will ease
  ///   future refactoring to use bluetooth classes instead of a connection type etc.
  /// </summary>
  /// <param name="CommState">The communication state we are in, before the state was changed</param>
  public async Task SetState(CommStates CommState)
  {
    // During internal disposal, state changes are suppressed so shutdown does not raise UI
    // transitions.
    if (IsInternalDisposal)
      return;

    await App.CommData.SetState(CommState);
  }

  // Got an error reading data.
  public void RaiseDataError(string Message)
  {
    // Log it.
    EventLog.LogMessage(Message, true);
  }

  // Called to raise a system error.
  public async Task RaiseSystemError(string Message, Exception ex, string MethodTrace)
  {
    // Marked disconnected first so the receive and send loops exit before the error is raised.
    App.IsBTConnected = false;
    try
    {
      await StopReceivingData();
    }
    catch
    {
    }

    // Raise immediately, to stop further problems.
    await App.CommData.RaiseSystemError(Message, ex, MethodTrace);
  }

  // Called when disconnecting from the adapter. Stop scanning, since scanning is the user requested disconnected state,
  // Dispose needs to do the same as Disconnect, stop scanning and release all resources.
  public virtual async Task<bool> Disconnect(bool AppIsEnding = false)
  {
    App.IsBTConnected = false; 
    IsWaitingForDiscovery = false;
    await StopScanning();

    await StopSendingPackets();

    return true;
  }
  
  public async Task CheckSavingData(bool AppIsEnding = false)
  {
    // Don't show the saving message if we know we are going to reconnect.
    if (App.IsReconnecting || App.IsResettingAdapter || AppIsEnding || App.KillApp)
      return;

    // Let the user know we are finishing our data retrieval processing.
    if (Adapter.IsSavingData)
      await SetState(CommStates.SaveWaiting);
  }


  //=================================================================================
  //  Timers and other functions to implement on each platform.
  //=================================================================================

  // Called when the class is disposed.
  public virtual async Task Dispose(bool Internal = false)
  {
    // Internal disposal suppresses state changes for the Disconnect that follows.
    IsInternalDisposal = Internal;
    
    // Doing this by itself in Dispose, doesn't always dispose before the class is re-instantiated.
    StopScanTimer(true);

    await Disconnect();
  }
}
}
