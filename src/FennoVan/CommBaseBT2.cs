/*
 * Connects to a classic Bluetooth adapter, rejecting any device not named exactly "FennoVan", then
 * runs two timers: one polls GetDataBytes and queues any bytes it returns, the other sends a
 * heartbeat packet every 5000. Outgoing data is framed between +DBEG and +DEND before TrySendData.
 * Disconnect closes the socket, stops both timers and then calls CheckSavingData. In this class
 * GetDataBytes returns no bytes and IsWriterNull is true, so SendData returns false unless
 * IsWriterNull is overridden.
 */
namespace FennoVan
{
	public class CommBaseBT2 : Bluetooth
	{
		public const string BluetoothServiceUuid = "00001101-0000-1000-8000-00805F9B34FB";

		public Guid BluetoothServiceGuid = Guid.Parse(BluetoothServiceUuid);

		public byte[] MessagePrefix = System.Text.Encoding.UTF8.GetBytes("+DBEG");
		public byte[] MessageSuffix = System.Text.Encoding.UTF8.GetBytes("+DEND");

		private Timer? DataRetrievalTimer;
		private bool IsRetrievingPacketData;

		private Timer? HeartbeatTimer;
		private int HeartbeatInterval = 5000;  // EZB and V1 MUST have a heartbeat in case adapter data is streaming or it won't get data commands!
		public bool IsReceivingData = true;

		public Timer? WaitTimer;

		public override async Task<bool> IsValidAdapter(string BTDeviceName, string BTDeviceAddress)
		{
			if (BTDeviceName != "FennoVan") return false;

			return await base.IsValidAdapter(BTDeviceName, BTDeviceAddress);
		}

		public override async Task<bool> AdapterConnected()
		{
			if (!(await base.AdapterConnected())) return false;

			Adapter.IsBluetoothBT21 = true;  // bluetooth v2.1, not bluetooth le

			StartDataRetrieval();

			return true;
		}

		/// <summary>
		/// The timer is created once and then reused, so later calls after a reconnect restart the
		/// same timer instead of adding another.
		/// </summary>
		private void StartDataRetrieval()
		{
			// If simulator this is called once at app startup so don't restart
			if (DataRetrievalTimer == null)
				DataRetrievalTimer = new Timer(RetrievePacketData);

			// Reset here so the re-entry guard cannot make the first tick after a restart return
			// early.
			IsRetrievingPacketData = false;

			Helper.StartTimer(ref DataRetrievalTimer, 10);
			StartHeartbeat();
		}

		private void StopDataRetrieval(bool Dispose = false)
		{
			StopHeartbeat();
			Helper.StopTimer(ref DataRetrievalTimer, Dispose);
		}

		/// <summary>
		/// Runs as an async void timer callback, so nothing awaits it and its exceptions must be
		/// caught here. The flag makes a tick return at once while an earlier read is still
		/// running, so reads never overlap.
		/// </summary>
		private async void RetrievePacketData(Object? obj)
		{
			if (IsRetrievingPacketData) return;
			IsRetrievingPacketData = true;

			try
			{
				byte[] PacketData = await GetDataBytes();
				if (PacketData.Length > 0)
					await QueuePacketData(PacketData);
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("CommBaseBT2 RetrievePacketData", ex);
			}
			finally
			{
				// Cleared in finally so a failed read does not stop polling for good.
				IsRetrievingPacketData = false;
			}
		}

		public override async Task StartReceivingData()
		{
			await base.StartReceivingData();
			IsReceivingData = true;
		}

		public override async Task StopReceivingData()
		{
			await base.StopReceivingData();
			IsReceivingData = false;
		}

		public virtual async Task<byte[]> GetDataBytes()
		{
			return new byte[0];
		}

		public override async Task<bool> SendData(byte[] DataBuffer, int DataLength)
		{
			// Checked before the base call, so nothing is sent or recorded when there is no
			// writer.
			if (IsWriterNull) return false;
			if (!(await base.SendData(DataBuffer, DataLength))) return false;

			if (DataBuffer.Length == 0) return true;  // used to wake up connection thread

			// Prefix and suffix are 5 bytes each, so DataLength 3 gives a 13-byte frame: +DBEG at
			// 0-4, the data at 5-7 and +DEND at 8-12.
			byte[] buffer = new byte[MessagePrefix.Length + DataLength + MessageSuffix.Length];
			Array.Copy(MessagePrefix, 0, buffer, 0, MessagePrefix.Length);
			// Copies DataLength bytes, matching the frame size, so the buffer may be longer than
			// DataLength.
			Array.Copy(DataBuffer, 0, buffer, MessagePrefix.Length, DataLength);
			Array.Copy(MessageSuffix, 0, buffer, MessagePrefix.Length + DataLength, MessageSuffix.Length);
			return await TrySendData(buffer);
		}

		private void StartHeartbeat()
		{
			if (HeartbeatTimer == null)
				HeartbeatTimer = new Timer(SendHeartbeat);

			Helper.StartTimer(ref HeartbeatTimer, HeartbeatInterval);
		}

		private void StopHeartbeat(bool Dispose = false)
		{
			Helper.StopTimer(ref HeartbeatTimer, Dispose);
		}

		private async void SendHeartbeat(Object? obj)
		{
			try
			{
				if (App.IsEnding || App.IsUserDisconnecting) return;
				// Heartbeats are skipped during shutdown, during a user disconnect and while the
				// adapter reports busy.
				if (Adapter.IsBusy) return;

				await App.CommData.SendPid(PIDCommands.Heartbeat, true);  // dummy packet to wake up the BT V2.x
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("CommData SendHeartbeat", ex);
			}
		}

		public virtual bool IsWriterNull
		{
			get 
			{
				return true;
			}
		}
		
		public override async Task<bool> Disconnect(bool AppIsEnding = false)
		{
			// When the base disconnect fails, the socket and both timers are left running.
			if (!(await base.Disconnect(AppIsEnding))) return false;

			await DisconnectSocket();

			// Passing true disposes the retrieval timer. The heartbeat timer is only stopped,
			// since StopHeartbeat is called with its default.
			StopDataRetrieval(true);
			await CheckSavingData(AppIsEnding);

			return true;
		}

		public virtual async Task DisconnectSocket()
		{
		}
	}
}
