using Microsoft.Maui.ApplicationModel;
using System.Text;

namespace FennoVan
{
	/// <summary>
	/// Base for the BLE link. Connecting runs scan, base connect, adapter connect, then waits; any
	/// step failing stops the chain with false.
	/// </summary>
	public class CommBaseBLE : Bluetooth
	{
		public Guid AdapterServiceGuid; // This is the service that we talk to to enable/disable the data service
		public Guid ReceiveCharacteristicGuid; // This is the service used to receive new EZC Data packets
		public Guid SendCharacteristicGuid; // This is the service used to send data to the EZC

		public const string ClientCharacteristicConfigUUID = "00002902-0000-1000-8000-00805F9B34FB";
		public const string AdapterServiceUUID = "65333333-A115-11E2-9E9A-0800200CA100";
		public const string ReceiveCharacteristicUUID = "65333333-A115-11E2-9E9A-0800200CA102";
		public const string SendCharacteristicUUID = "65333333-A115-11E2-9E9A-0800200CA101";

		public byte[] MessagePrefix = Encoding.UTF8.GetBytes("+DBEG");
		public byte[] MessageSuffix = Encoding.UTF8.GetBytes("+DEND");

		public const int _PairingTimeout = 10; // seconds
		public override int PairingTimeout 
			{ 
				get { return _PairingTimeout; }
			}

		public override async Task<bool> StartConnection()
		{
			try
			{
				// Skip reconnecting while the app is closing or the user asked to disconnect, so a
				// drop does not restart the link.
				if (App.IsEnding || App.IsUserDisconnecting) return false;
				if (!(await StartScanning())) return false;
				if (!(await base.StartConnection())) return false;
				if (!(await ConnectAdapter())) return false;
				// True only once the adapter reports the connection established, not just when the
				// adapter connect call returned.
				return await Adapter.Connection.WaitForConnection(); 
			}
			catch (Exception ex)
			{
				await App.RaiseSystemError("CommBLE StartConnection", ex, Helper.GetMethodTrace());
				return false; 
			}
		}

		public override async Task<bool> WaitForDiscovery()
		{
			var IsDiscovered = await base.WaitForDiscovery();

			// Scanning is stopped whether or not discovery succeeded, so a failed discovery does
			// not leave the radio scanning.
			await StopScanning();
			return IsDiscovered;
		}

		public override void SetGuids()
		{
			Adapter.IsBluetoothEZBLE = true;
			// The EZC variant is told apart only by the advertised device name.
			Adapter.IsBluetoothEZBLEC = Adapter.DeviceName == BLEDeviceNameEZC;

			AdapterServiceGuid = Guid.Parse(AdapterServiceUUID);
			ReceiveCharacteristicGuid = Guid.Parse(ReceiveCharacteristicUUID);
			SendCharacteristicGuid = Guid.Parse(SendCharacteristicUUID);
		}

		public override async Task<bool> SendData(byte[] DataBuffer, int DataLength)
		{
			try
			{
				if (!(await base.SendData(DataBuffer, DataLength))) return false;

				// An empty buffer has already done its job in the base call, so nothing is written
				// over the air.
				if (DataBuffer.Length == 0) return true;  // used to wake up connection thread

				// Unlike the classic Bluetooth path, no +DBEG/+DEND framing is added here; the
				// first DataLength bytes go out as given.
				return await TrySendData(DataBuffer[..DataLength]);
			}
			catch (Exception ex)
			{
				await App.RaiseSystemError("CommBaseBLE SendData", ex, Helper.GetMethodTrace());
				return false;
			}
		}

		public virtual async Task<bool> StopAllNotifications()
		{
			return true;
		}

		public override async Task<bool> Disconnect(bool AppIsEnding = false)
		{
			// When classic Bluetooth is in use this BLE disconnect does nothing and reports false.
			if (App.Settings.Data.UseBT2) return false;
			
			// Note: We must do this first so all data is sent or EventLogs won't be able to be sent later.
			await EmptySendQueue();
			await StopAllNotifications();

			// Hardware 4.1 disconnects the adapter after the base disconnect; other hardware does
			// it at the end, and only if the base left the state not yet Disconnected.
			if (Adapter.IsHWVersion4_1)
			{
				if (!(await base.Disconnect(AppIsEnding))) return false;

				await DisconnectAdapter(AppIsEnding);  // this improves the chance of connection being disconnected it seems. Must do after storage
			}

			if (!(await base.Disconnect(AppIsEnding))) return false;
			// Already disconnected means the adapter teardown below is skipped and false is
			// returned.
			if (State == CommStates.Disconnected) return false;

			if (!Adapter.IsHWVersion4_1)
				await DisconnectAdapter(AppIsEnding);

			return true;
		}

		public virtual async Task DisconnectAdapter(bool AppIsEnding = false, bool Dispose = true)
		{
		}
	}
}
