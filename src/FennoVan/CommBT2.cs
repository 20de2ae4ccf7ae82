using Android.Bluetooth;
using Java.Util;

namespace FennoVan
{
	/// <summary>
	/// Classic Bluetooth transport: finds the paired adapter, opens an RFCOMM socket on the serial
	/// port profile and carries the +DBEG/+DEND framed packets over the socket's streams.
	/// </summary>
	public class CommBT2 : CommBaseBT2
	{
		private BluetoothDevice BTDevice;
		private BluetoothSocket BTSocket;

		// Bytes read by the socket's reader thread that are not yet a whole +DBEG/+DEND frame.
		private List<byte> ReceivedBytes = new List<byte>();

		public override async Task<bool> StartConnection()
		{
			try
			{
				if (App.IsEnding || App.IsUserDisconnecting) return false;
				if (!(await StartScanning())) return false;
				if (!(await base.StartConnection())) return false;
				if (!(await ConnectAdapter())) return false;
				return await AdapterConnected();
			}
			catch (Exception ex)
			{
				await App.RaiseSystemError("CommBT2 StartConnection", ex, Helper.GetMethodTrace());
				return false;
			}
		}

		/// <summary>
		/// Classic Bluetooth does not advertise: the paired devices are the candidates, checked the
		/// same way as scanned ones.
		/// </summary>
		public override async Task<bool> StartScanning()
		{
			if (!(await base.StartScanning())) return false;

			foreach (BluetoothDevice Device in BTAdapter.BondedDevices)
			{
				if (await CheckScannedAdapter(Device.Name, Device.Address))
				{
					BTDevice = Device;
					await SetState(CommStates.Discovered);
					return true;
				}
			}

			await StopScanning();
			return false;
		}

		public override async Task<bool> ConnectAdapter()
		{
			await base.ConnectAdapter();

			if (BTDevice == null) return false;

			try
			{
				await DisconnectSocket();

				BTSocket = BTDevice.CreateRfcommSocketToServiceRecord(UUID.FromString(BluetoothServiceUuid));

				// Connect blocks until the link is up, or throws when the adapter can't be reached.
				BluetoothSocket Socket = BTSocket;
				await Task.Run(() => Socket.Connect());

				lock (ReceivedBytes) ReceivedBytes.Clear();
				_ = Task.Run(() => ReadSocket(Socket));

				return true;
			}
			catch (IOException ex)
			{
				EventLog.LogMessage("CommBT2 ConnectAdapter", ex);
				await DisconnectSocket();
				return false;
			}
		}

		// The socket's reader thread: Read blocks until bytes arrive and returns 0 once the link ends.
		private void ReadSocket(BluetoothSocket Socket)
		{
			byte[] Buffer = new byte[1024];

			try
			{
				int Count;
				while ((Count = Socket.InputStream.Read(Buffer, 0, Buffer.Length)) > 0)
				{
					lock (ReceivedBytes) ReceivedBytes.AddRange(Buffer.Take(Count));
				}
			}
			catch (IOException) { }
		}

		/// <summary>
		/// Returns the payloads of the whole frames received so far, with the +DBEG/+DEND markers
		/// taken off; a frame still arriving stays for the next poll.
		/// </summary>
		public override async Task<byte[]> GetDataBytes()
		{
			List<byte> Packets = new List<byte>();

			lock (ReceivedBytes)
			{
				while (true)
				{
					int Start = IndexOf(ReceivedBytes, MessagePrefix, 0);
					if (Start < 0) break;

					int End = IndexOf(ReceivedBytes, MessageSuffix, Start + MessagePrefix.Length);
					if (End < 0) break;

					Packets.AddRange(ReceivedBytes.GetRange(Start + MessagePrefix.Length, End - Start - MessagePrefix.Length));
					ReceivedBytes.RemoveRange(0, End + MessageSuffix.Length);
				}
			}

			return Packets.ToArray();
		}

		private static int IndexOf(List<byte> Bytes, byte[] Marker, int From)
		{
			for (int Index = From; Index <= Bytes.Count - Marker.Length; Index++)
			{
				int Matched = 0;
				while (Matched < Marker.Length && Bytes[Index + Matched] == Marker[Matched]) Matched++;
				if (Matched == Marker.Length) return Index;
			}

			return -1;
		}

		public override async Task<bool> WriteData(byte[] DataBuffer)
		{
			if (!(await base.WriteData(DataBuffer))) return false;

			try
			{
				if (IsWriterNull) return false;

				await BTSocket.OutputStream.WriteAsync(DataBuffer, 0, DataBuffer.Length);
				return true;
			}
			catch (IOException ex)
			{
				WriteException = ex;
				IsWritingDataFailed = true;
				return false;
			}
		}

		public override bool IsWriterNull
		{
			get
			{
				return BTSocket == null || !BTSocket.IsConnected || BTSocket.OutputStream == null;
			}
		}

		public override async Task DisconnectSocket()
		{
			if (BTSocket == null) return;

			BTSocket.Close();
			BTSocket = null;
		}
	}
}
