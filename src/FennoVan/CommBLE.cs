/*
 * Connects to the adapter over Bluetooth Low Energy and moves packet data both ways. A scan,
 * filtered by the adapter service UUID on some hardware, hands each result to DeviceDiscovered,
 * which keeps the matching device and stops scanning. ConnectAdapter opens a GATT client, and the
 * callbacks then chain: connection, a 512-byte MTU request, service discovery, lookup of the
 * adapter service with its receive and send characteristics, and notification setup on both before
 * AdapterConnected. Incoming notifications are queued through QueuePacketData, while WriteData
 * retries writes to the send characteristic. ConnectionState and UpdatedDescriptor are set by
 * callbacks and polled by the waiting methods.
 */
using Android.Bluetooth;
using Android.Content;
using Android.Icu.Text;
using Android.OS;
using Android.Views;
using Java.Util;
using System.Collections.Generic;
using System.Linq;
using static Android.Bluetooth.BluetoothClass;
using static Android.Bluetooth.BluetoothGattCharacteristic;
using static Android.Bluetooth.BluetoothGattDescriptor;
using static Android.Bluetooth.GattStatus;
using static Android.Bluetooth.LE.ScanCallbackType;
using static Android.Bluetooth.ProfileState;
using static Android.Bluetooth.State;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace FennoVan
{
	public class CommBLE : CommBaseBLE
	{
    private Context Context;
    private BluetoothDevice BLEDevice;
    private BluetoothGatt BLEGatt;

    private Android.Bluetooth.LE.BluetoothLeScanner BLEScanner;
    private ScanCallbackClass BLEScanCallback;
    private global::Android.Bluetooth.LE.ScanSettings BLEScanSettings;
    private IList<Android.Bluetooth.LE.ScanFilter> BLEScanFilters;

    private GattCallback BLEGattCallback;

    /// <summary>
    /// Last GATT link state seen. GattCallback's constructor sets it to Disconnected and only
    /// ConnectionChanged changes it after that; ConnectAdapter and DisconnectAdapter read it.
    /// </summary>
    private Android.Bluetooth.ProfileState ConnectionState;

    private const Android.Bluetooth.GattStatus GattStatus_Error = (Android.Bluetooth.GattStatus)133;
    private const Android.Bluetooth.GattStatus GattStatus_LossPower = (Android.Bluetooth.GattStatus)8;

    private BluetoothGattService AdapterService;
    public BluetoothGattCharacteristic ReceiveCharacteristic;
    public BluetoothGattCharacteristic SendCharacteristic;
    /// <summary>
    /// Cleared before a descriptor write and set by OnDescriptorWrite, so the write loop can tell
    /// by polling that the callback has arrived.
    /// </summary>
    public bool UpdatedDescriptor;
    /// <summary>
    /// Milliseconds already spent waiting in WaitForDescriptorUpdate.
    /// </summary>
    private UInt16 UpdateDescriptorTimeout;

    public CommBLE()
		{
      Context = App.DeviceHelper.Context;

      Android.Bluetooth.LE.ScanSettings.Builder SettingsBuilder = new Android.Bluetooth.LE.ScanSettings.Builder();
      SettingsBuilder.SetCallbackType(Android.Bluetooth.LE.ScanCallbackType.AllMatches);
      SettingsBuilder.SetScanMode(Android.Bluetooth.LE.ScanMode.Balanced);

      BLEScanSettings = SettingsBuilder.Build();

      // When the hardware check is false the list stays empty, so the scan reports every
      // advertising device and DeviceDiscovered relies on CheckScannedAdapter to pick the adapter.
      BLEScanFilters = new List<Android.Bluetooth.LE.ScanFilter>();

      if (Adapter.IsHWVersion4_1)
      {
        Android.Bluetooth.LE.ScanFilter.Builder Builder = new Android.Bluetooth.LE.ScanFilter.Builder();
        Builder.SetServiceUuid(new Android.OS.ParcelUuid(UUID.FromString(AdapterServiceUUID)));
        Android.Bluetooth.LE.ScanFilter Filter = Builder.Build();
        BLEScanFilters.Add(Filter);
      }

      // The scanner reference is read once here and reused by StartScanning and StopScanning.
      BLEScanner = BTAdapter.BluetoothLeScanner;
      BLEScanCallback = new ScanCallbackClass(this);

      // Building the GATT callback also resets ConnectionState to Disconnected.
      BLEGattCallback = new GattCallback(this);
    }

    public async override Task<bool> StartScanning()
    {
      try
      {
        if (await base.StartScanning() == false) return false;

        if (BTAdapter == null) return false;

        // Results arrive through ScanCallbackClass and DeviceDiscovered, while WaitForDiscovery
        // supplies the returned result.
        BLEScanner.StartScan(BLEScanFilters, BLEScanSettings, BLEScanCallback);

        return await WaitForDiscovery();
      }
      catch (System.Exception ex)
      {
        // This message is only logged and any other exception raises a system error; both paths
        // report the scan as not started.
        if (ex.Message.Contains("callback is null")) // Has happened in the past.
				{
          EventLog.LogMessage("StartScanning Exception - callback is null.", false);
        }
        else
        {
					await App.RaiseSystemError("CommBLE StartScanning", ex, Helper.GetMethodTrace());
				}

        return false;   
      }
    }

    public async override Task StopScanning()
    {
      try
      {
        if (IsScanning == false) return;

        // While signal strength is being read the scan is left running, so DeviceDiscovered keeps
        // receiving RSSI values.
        if (App.IsRetrievingSignalStrength == true) return;
				
        await base.StopScanning();

        // With the radio off the platform scan is not stopped here; only the base call above runs.
        if (BluetoothIsOff) return;

        BLEScanner.StopScan(BLEScanCallback);

      }
      catch (Exception ex)
      {
        await App.RaiseSystemError("CommBLE StopScan", ex, Helper.GetMethodTrace());
      }
    }

    public async Task DeviceDiscovered(Android.Bluetooth.LE.ScanResult Result)
    {
      try
      {
        // Results are ignored unless scanning is active, the BT link is not yet up, and the code
        // is either waiting for discovery or reading signal strength.
        if (IsScanning == false) return;

        if (App.IsBTConnected) return; // we reset IsScanning before the scan has stopped.

        if (IsWaitingForDiscovery == false)
        {
          if (App.IsRetrievingSignalStrength == false) return;
        }

        BluetoothDevice AdDevice = Result.Device;

        // A device may advertise no name or address, so missing values become empty strings for
        // the adapter check.
        String Name = AdDevice.Name == null ? "" : AdDevice.Name;
        String MAC = AdDevice.Address == null ? "" : AdDevice.Address;

        Int32 RSSI = Result.Rssi;

        // Outside a connect attempt a result only updates the signal strength and moves
        // Discovering to Discovered; no device is kept.
        if (App.IsConnecting == false)
        {
          SetSignalStrength(RSSI);

          if (State == CommStates.Discovering) await SetState(CommStates.Discovered);

          return;
        }

        // During a connect attempt the device is kept only if CheckScannedAdapter accepts its
        // name, MAC and RSSI, and scanning stops once it is kept.
        if (await CheckScannedAdapter(Name, MAC, RSSI) == false) return;

        BLEDevice = AdDevice;

        await SetState(CommStates.Discovered);

				await StopScanning();
			}
      catch (Exception ex)
      {
        await App.RaiseSystemError("CommBLE OnScanResult", ex, Helper.GetMethodTrace());
      }
		}

    public async override Task<Boolean> ConnectAdapter()
    {
      try
      {
        await base.ConnectAdapter();

        // Any GATT link left open is disconnected and the old GATT client closed first; the rest is
        // not disposed, so BLEDevice found by the scan stays usable for the new connection.
        if (ConnectionState != Android.Bluetooth.ProfileState.Disconnected) await DisconnectAdapter(false, false);
        if (BLEGatt != null)
        {
          BLEGatt.Close();
          BLEGatt.Dispose();
          BLEGatt = null;
        }
        
        // Without a device from an earlier scan there is nothing to connect to.
        if (BLEDevice == null) return false;

        // autoConnect is false, so a direct connection is requested. A non-null client only means
        // the attempt started; the outcome arrives through OnConnectionStateChange.
        BLEGatt = BLEDevice.ConnectGatt(Context, false, BLEGattCallback); // For Android 8.0 and lower, only a subset of phones will support BluetoothTransport LE.

        return BLEGatt != null;
      }
      catch (Exception ex)
      {
        await App.RaiseSystemError("CommBLE ConnectAdapter", ex, Helper.GetMethodTrace());
				return false;
      }
    }

    public async override Task<Boolean> AdapterConnected()
    {
      if (await base.AdapterConnected() == false) return false;

      if (BLEGatt == null) return false;

      // The RSSI arrives later through OnReadRemoteRssi, which passes it to SetSignalStrength.
      BLEGatt.ReadRemoteRssi();

      return true;
    }

    public async override Task<Int32> GetSignalStrength()
    {
      if (BLEGatt == null) return 0;

      BLEGatt.ReadRemoteRssi();

      // The RSSI reply is not awaited. After 100 ms this returns whatever App.SignalStrength then
      // holds, so a late reply only shows up on a later call.
      await Helper.SleepAsync(100);

      return App.SignalStrength;
    }

    public async Task ConnectionChanged(BluetoothGatt Gatt, Android.Bluetooth.GattStatus Status, Android.Bluetooth.ProfileState NewState)
    {
      try
      {
        // Repeated reports of the same state are ignored, except a repeated Disconnected carrying
        // GattStatus_Error, which still triggers the lost-Bluetooth check.
        if (NewState == ConnectionState)
        {
          if (NewState == ProfileState.Disconnected && Status == GattStatus_Error)
          {
            CheckLostBluetooth(); // beware losing bluetooth signal due to physical device movement like bending over.
          }

          return;
        }

        ConnectionState = NewState;

        switch (NewState)
        {
          case Android.Bluetooth.ProfileState.Connected:

            // The MTU reply drives OnMtuChanged, which starts service discovery, so this request
            // is the first step after connecting.
            Gatt.RequestMtu(512);

            break;

          case Android.Bluetooth.ProfileState.Disconnected:

						CheckLostBluetooth(); // beware losing bluetooth signal due to physical device movement like bending over.

						break;
        }
      }
      catch (Exception ex)
      {
        await App.RaiseSystemError("CommBLE OnConnectionStateChange", ex, Helper.GetMethodTrace());
      }
		}

    /// <summary>
    /// Called from OnMtuChanged whatever MTU or status came back; scanning is stopped before
    /// discovery begins.
    /// </summary>
    public async Task DiscoverServices()
    {
      await StopScanning();

      if (BLEGatt != null) BLEGatt.DiscoverServices();
    }

    public async Task ServicesDiscovered(BluetoothGatt Gatt, Android.Bluetooth.GattStatus Status)
    {
      try
      {
        // Discovery results outside a connect or reconnect attempt are ignored.
        if (App.IsConnecting == false && App.IsReconnecting == false) return;

        if (Status != Android.Bluetooth.GattStatus.Success)
        {
          EventLog.LogMessage("CommBLE ServicesDiscovered, Gatt Status=" + Status.ToString(), false);
					return;
				}

        // Cleared so that only a service found in this discovery passes the null check in
        // GetServices.
        AdapterService = null;

        if (await GetServices() == false) return;

        await AdapterConnected();                                                       
      }
      catch (Exception ex)
      {
        // Null-reference failures are only logged here and others raise a system error; in both
        // cases AdapterConnected is not reached.
        if (ex.Message.Contains("Object reference not set to an instance of an object"))
        {
          EventLog.LogMessage("CommBLE ServicesDiscovered", ex, Helper.GetMethodTrace());
        }
        else
        {
					await App.RaiseSystemError("CommBLE ServicesDiscovered", ex, Helper.GetMethodTrace());
				}
      }
    }

    private async Task<Boolean> GetServices()
    {
      try
      {
        if (BLEGatt == null) return false;

        IList<BluetoothGattService> GattServices = BLEGatt.Services;

        if (GattServices == null)
        {
          EventLog.LogMessage("CommBLE GetServices, Failed to Discover Gatt Services, GattServices is null. " , false);
          return false;
        }

				foreach (BluetoothGattService Service in GattServices)
        {
          // Java UUID strings are parsed into Guid values so they can be compared with the adapter
          // Guid constants; entries that fail to parse are skipped.
          if (Guid.TryParse(Service.Uuid.ToString(), out Guid ServiceGuid))
          {
            if (ServiceGuid.Equals(AdapterServiceGuid))
            {
              AdapterService = Service;

              foreach (BluetoothGattCharacteristic Characteristic in AdapterService.Characteristics)
              {
                if (Guid.TryParse(Characteristic.Uuid.ToString(), out Guid CharacteristicGuid))
                {
                  if (CharacteristicGuid.Equals(ReceiveCharacteristicGuid))
                  {
                    ReceiveCharacteristic = Characteristic;
                  }
                  else if (CharacteristicGuid.Equals(SendCharacteristicGuid))
                  {
                    SendCharacteristic = Characteristic;
                  }
                }
              }
            }
          }
        }

        // Characteristics are only read from the matching service, so without it neither endpoint
        // can be set up.
        if (AdapterService == null)
        {
          EventLog.LogMessage("CommBLE GetServices, Failed to Discover Adapter Service, Service is null.", false);
          return false;
        }

        return await StartAllNotifications();
			}
      catch (Exception ex)
      {
        if (ex.Message.Contains("Object reference not set to an instance of an object"))
        {
          EventLog.LogMessage("CommBLE GetServices", ex, Helper.GetMethodTrace());
        }
        else
        {
					await App.RaiseSystemError("CommBLE GetServices", ex, Helper.GetMethodTrace());
				}

        return false;
      }
    }

    /// <summary>
    /// Receive notifications are set up first and send notifications only if that succeeded; either
    /// failure makes the whole setup fail.
    /// </summary>
    public async Task<Boolean> StartAllNotifications()
    {
      if (await StartStopNotifications(ReceiveCharacteristic, true))
      {
        if (await StartStopNotifications(SendCharacteristic, true))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// IsStarting chooses the descriptor value, but both directions use the same write-and-wait
    /// loop.
    /// </summary>
    private async Task<Boolean> StartStopNotifications(BluetoothGattCharacteristic Characteristic, Boolean IsStarting)
    {
      try
      {
        if (BLEDevice == null) return false;

        if (BLEGatt == null) return false;

        if (Characteristic == null) return false;
        
        String UUID = Characteristic.Uuid.ToString();

        IList<Byte> ValueBytes;

        if (IsStarting)
        {
          ValueBytes = BluetoothGattDescriptor.EnableNotificationValue;
        }
        else
        {
          ValueBytes = BluetoothGattDescriptor.DisableNotificationValue;
        }

        // SetCharacteristicNotification triggers processing of ENABLE_NOTIFICATION_VALUE.

        BLEGatt.SetCharacteristicNotification(Characteristic, IsStarting);

        // The descriptor write takes a byte array, so the list is copied into one.
        Byte[] EnableNotification = new List<Byte>(ValueBytes).ToArray();

        // Looked up by ClientCharacteristicConfigUUID; if the characteristic has no such
        // descriptor, the loop below returns false on its first pass.
        BluetoothGattDescriptor Descriptor = Characteristic.GetDescriptor(Java.Util.UUID.FromString(ClientCharacteristicConfigUUID));

        if (BLEDevice == null) return false;

        if (BLEGatt == null) return false;

        if (Characteristic == null) return false;

        // The budget drops by 100 ms per attempt, giving at most 10 write attempts. Each accepted
        // write may also wait up to 1000 ms for the callback, so the worst case is about 10 × 1100
        // ms = 11 seconds.
        Int32 WaitTime = 1000;

        // OnDescriptorWrite sets this flag for any descriptor, whatever its status, so any such
        // callback counts as success.
        UpdatedDescriptor = false;

        while (WaitTime > 0)
        {
          if (App.IsEnding) return false;

          if (BLEGatt == null) return false;

          if (Descriptor == null) return false;

          if (UpdatedDescriptor)
          { 
						return true;
          }

          Boolean Result = false;

          if (App.DeviceHelper.IsVersion13Plus)
          {
            // From Android 13 the write call returns a status code, where 0 means the request was
            // accepted.
            Result = BLEGatt.WriteDescriptor(Descriptor, EnableNotification) == 0; // OnDescriptorWrite calls back
          }
          else
          {
            if (Descriptor.SetValue(EnableNotification) == true)
            {
              // Causes OnDescriptorWrite, which is the only method that accurately captures this. OnDescriptorWrite subroutine is in CommBLE.cs -> GattCallback
              Result = BLEGatt.WriteDescriptor(Descriptor); // OnDescriptorWrite calls back
            }
          }

          // A rejected write is retried after the 100 ms pause; an accepted one waits for
          // OnDescriptorWrite.
          if (Result) 
          {
            if (await WaitForDescriptorUpdate(Descriptor))
            {
              return true;
            }
          }

          await Helper.SleepAsync(100);

          WaitTime -= 100;
        }

				EventLog.LogMessage("CommBLE StartStopNotifications - Failed to Write Descriptor, IsStarting=" + IsStarting.ToString(), false);

				return false;
      }
      catch (Exception ex)
      {
        RaiseSystemError("CommBLE StartAdapterNotification", ex, Helper.GetMethodTrace());
        return false;
      }
    }

    /// <summary>
    /// Polls UpdatedDescriptor every 10 ms for up to 1000 ms, about 100 checks, and gives up early
    /// if the app is ending or the GATT client is gone.
    /// </summary>
    private async Task<Boolean> WaitForDescriptorUpdate(BluetoothGattDescriptor Descriptor)
    {
      UpdateDescriptorTimeout = 0;

      while (UpdatedDescriptor == false && UpdateDescriptorTimeout < 1000)
      {
        if (App.IsEnding) return false;

        if (Descriptor == null) return false;
        
				if (BLEGatt == null) return false;

				await Helper.SleepAsync(10);

        UpdateDescriptorTimeout += 10;
      }

      if (UpdatedDescriptor == false) return false;

      return true;
    }

    public async Task GetCharacteristicData(BluetoothGattCharacteristic Characteristic, byte[] DataBuffer)
    {
      try
      {
        // Data from either the receive or the send characteristic is queued; any other
        // characteristic is ignored.
        if (BluetoothIsOff) return;
        	
				if (Guid.TryParse(Characteristic.Uuid.ToString(), out Guid CharacteristicGuid) == false) return;

				if (CharacteristicGuid.Equals(ReceiveCharacteristicGuid) || CharacteristicGuid.Equals(SendCharacteristicGuid))
        {
          await QueuePacketData(DataBuffer);
        }
      }
      catch (Exception ex)
      {
        // A failure while queuing incoming data starts a reconnect instead of raising an error.
        await App.CommData.Reconnect("CommBLE OnCharacteristicChanged Exception", ex, Helper.GetMethodTrace());
      }
    }

    public async override Task<Boolean> WriteData(Byte[] PacketData)
    {
      try
      {
        if (await base.WriteData(PacketData) == false) return false;

        if (BLEDevice == null) return false;

        if (BluetoothIsOff) return false;

        if (SendCharacteristic == null) return false;

        // A failed write is only flagged while the app and BT link still count as connected, so
        // writes lost to a disconnect are not marked as failures.
        if (await WaitForWrittenData(PacketData) == false)
        {
          if (App.IsConnected)
          {
            if (App.IsBTConnected)
            {
              IsWritingDataFailed = true;
            }
          }

          return false;
        }

        return true;
      }
      catch (Exception ex)
      {
        // The exception is kept in WriteException and the write is flagged as failed instead of
        // rethrown.
        WriteException = ex;
        IsWritingDataFailed = true;

        return false; // Data Waiting
      }
		}

    private async Task<Boolean> WaitForWrittenData(byte[] PacketData)
    {
      // Retries every 10 ms, so the 1000 ms budget allows up to 100 write attempts.
      Int32 WaitTime = 1000; //10 mili second count + 1 seconds

      try
      {
        while (WaitTime > 0)
        {
          // Ending the app or losing the BT link returns true, so WriteData does not count the
          // write as failed.
          if (App.IsEnding) return true;

          if (App.IsBTConnected == false) return true;

          if (BLEGatt == null) return false;

          Boolean Result = false;

          if (App.DeviceHelper.IsVersion13Plus)
          {
            Result = BLEGatt.WriteCharacteristic(SendCharacteristic, PacketData, (Int32)GattWriteType.Default) == 0; // OnCharacteristicWrite calls back
          }
          else
          {
            if (SendCharacteristic.SetValue(PacketData) == true)
            {
              Result = BLEGatt.WriteCharacteristic(SendCharacteristic); // OnCharacteristicWrite calls back
            }
          }

          // True means the stack accepted the request, not that the remote side received the data.
          if (Result) return true;

          await Helper.SleepAsync(10);

          WaitTime -= 10;
        }

        // After the budget runs out a disconnect still counts as success; only a timeout while
        // connected returns false.
        if (!App.IsConnected) return true;

        if (App.IsBTConnected == false) return true;
      }
      catch (Exception ex)
      {
        // Wrapped and rethrown; WriteData's catch records it in WriteException.
        throw new Exception("CommBLE WaitForWrittenData Exception", ex);
      }

      return false;
		}

    /// <summary>
    /// ConnectAdapter passes false for Dispose, so the device found by the scan is kept for the new
    /// connection.
    /// </summary>
    public async override Task DisconnectAdapter(Boolean AppIsEnding = false, Boolean Dispose = true)
    {
      try
      {
        // With Bluetooth disabled no disconnect is attempted; resources are released right away.
        if (BTAdapter.IsEnabled == false)
        {
          if (Dispose) DisposeAdapter();
          await CheckSavingData(AppIsEnding);
          return;
        }

        // Without a GATT client this returns before disposing or calling CheckSavingData.
        if (BLEGatt == null) return;

        BLEGatt.Disconnect(); // Calls back as Disconnecting.

        Int32 DisconnectTimeout = 0;

        // Polls every 10 ms for up to 1000 ms, until ConnectionChanged records Disconnected.
        while (ConnectionState != Android.Bluetooth.ProfileState.Disconnected && DisconnectTimeout < 1000)
        {
          await Task.Delay(10);

          DisconnectTimeout += 10;
        }
      }
      catch (Exception ex)
      {
        EventLog.LogMessage("CommBLE DisconnectAdapter", ex, true, false, false, true);
      }

      // Runs even after a caught exception, so a failed disconnect still releases resources when
      // Dispose is true.
      if (Dispose) DisposeAdapter();

			await CheckSavingData(AppIsEnding);
		}

    public async override Task Dispose(Boolean Internal)
    {
      await base.Dispose(Internal);

      DisposeAdapter();
    }

    /// <summary>
    /// Releases the GATT client, service, characteristics and device, nulling each field, then
    /// disposes both callbacks; exceptions are only logged.
    /// </summary>
    private void DisposeAdapter()
    {
      try
      {
        if (BLEGatt != null)
        {
          // Disconnect comes before Close so the link is dropped before the client is released.
          BLEGatt.Disconnect();
          if (BLEGatt != null) BLEGatt.Close();
          if (BLEGatt != null)
          {
            BLEGatt.Dispose();
            BLEGatt = null;
          }
        }

        if (AdapterService != null)
        {
          AdapterService.Dispose();
          AdapterService = null;
        }

        if (ReceiveCharacteristic != null)
        {
          ReceiveCharacteristic.Dispose();
          ReceiveCharacteristic = null;
        }

        if (SendCharacteristic != null)
        {
          SendCharacteristic.Dispose();
          SendCharacteristic = null;
        }

        if (SendCharacteristic != null)
        {
          SendCharacteristic.Dispose();
          SendCharacteristic = null;
        }

        if (BLEDevice != null)
        {
          BLEDevice.Dispose();
          BLEDevice = null;
        }

        BLEScanCallback.Dispose();
        BLEGattCallback.Dispose();
      }
      catch (Exception ex)
      {
        EventLog.LogMessage("CommBLE DisposeAdapter", ex, true, false, false, true);
      }
    }

    public class ScanCallbackClass : Android.Bluetooth.LE.ScanCallback
    {
      CommBLE BLEComm;

      public ScanCallbackClass(CommBLE BLEComm)
      {
        this.BLEComm = BLEComm;
      }

      public override void OnScanFailed(Android.Bluetooth.LE.ScanFailure ErrorCode)
      {
        base.OnScanFailed(ErrorCode);
      }

      public async override void OnScanResult(Android.Bluetooth.LE.ScanCallbackType CallbackType, Android.Bluetooth.LE.ScanResult Result)
      {
        try
        {
          // Once FoundAdapter is set, later results are dropped before they reach
          // DeviceDiscovered.
          if (BLEComm.FoundAdapter) return;

          base.OnScanResult(CallbackType, Result);

          // The handler is async void, so errors from DeviceDiscovered end in the empty catch and
          // do not reach the scanner.
          await BLEComm.DeviceDiscovered(Result);
        }
        catch (Exception)
        {
        }
      }
    }

    protected class GattCallback : BluetoothGattCallback
    {
      private CommBLE BLEComm;


      public GattCallback(CommBLE BLEComm)
      {
        this.BLEComm = BLEComm;
        // Each new callback object resets the shared connection state, so CommBLE starts out
        // disconnected.
        BLEComm.ConnectionState = Android.Bluetooth.ProfileState.Disconnected;
      }

      public override void OnReadRemoteRssi(BluetoothGatt Gatt, Int32 RSSI, Android.Bluetooth.GattStatus Status)
      {
        base.OnReadRemoteRssi(Gatt, RSSI, Status);

        // The RSSI is forwarded whatever the status reports.
        BLEComm.SetSignalStrength(RSSI);
      }

      public async override void OnConnectionStateChange(BluetoothGatt Gatt, Android.Bluetooth.GattStatus Status, Android.Bluetooth.ProfileState NewState)
      {
        base.OnConnectionStateChange(Gatt, Status, NewState);

        await BLEComm.ConnectionChanged(Gatt, Status, NewState);
      }

      public async override void OnMtuChanged(BluetoothGatt Gatt, Int32 MTU, Android.Bluetooth.GattStatus Status)
      {
        base.OnMtuChanged(Gatt, MTU, Status);

				// Service discovery starts whatever MTU or status is reported, so a refused MTU
				// request does not stall the connection.
				await BLEComm.DiscoverServices();
      }

      public async override void OnServicesDiscovered(BluetoothGatt Gatt, Android.Bluetooth.GattStatus Status)
      {
				base.OnServicesDiscovered(Gatt, Status);

				await BLEComm.ServicesDiscovered(Gatt, Status);
      }

			public async override void OnCharacteristicChanged(BluetoothGatt Gatt, BluetoothGattCharacteristic Characteristic)
      {
        if (BLEComm.BluetoothIsOff) return;

        // On Android 13 and later, notifications come through the byte-array overload below, whose
        // base call can route here. Returning keeps each packet from being queued twice.
        if (App.DeviceHelper.IsVersion13Plus) return;

        base.OnCharacteristicChanged(Gatt, Characteristic);
        
        // Before Android 13 the data is read from the characteristic's current value.
        Byte[] Data = Characteristic.GetValue();


				await BLEComm.GetCharacteristicData(Characteristic, Data);
      }

			public async override void OnCharacteristicChanged(BluetoothGatt Gatt, BluetoothGattCharacteristic Characteristic, byte[] ReadBytes)
			{
				if (BLEComm.BluetoothIsOff) return;

				base.OnCharacteristicChanged(Gatt, Characteristic, ReadBytes);

				await BLEComm.GetCharacteristicData(Characteristic, ReadBytes);
			}

			public override void OnDescriptorWrite(BluetoothGatt Gatt, BluetoothGattDescriptor Descriptor, Android.Bluetooth.GattStatus Status)
			{
				base.OnDescriptorWrite(Gatt, Descriptor, Status);

				// Any descriptor write callback ends the waits in StartStopNotifications and
				// WaitForDescriptorUpdate.
				BLEComm.UpdatedDescriptor = true;
			}
		}
	}
}
