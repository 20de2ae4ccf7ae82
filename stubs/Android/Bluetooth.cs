// Stands in for the Android Bluetooth API (Android.Bluetooth) that Bluetooth.cs, CommBLE.cs and the
// classic-Bluetooth transport call: the phone's radio, GATT client and RFCOMM socket. Behind them is
// the simulated adapter (Simulated.SimulatedAdapter). As on Android, GATT callbacks arrive on a
// background thread, one at a time, and only one GATT operation may be outstanding.
using System.Collections.Concurrent;
using Android.Bluetooth.LE;
using Android.Content;
using Android.Runtime;
using Java.Util;
using Simulated;

namespace Android.Bluetooth
{
  public enum State
  {
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    Off = 10,
    TurningOn = 11,
    On = 12,
    TurningOff = 13,
  }

  public enum ProfileState
  {
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
  }

  public enum GattStatus
  {
    Success = 0,
  }

  public enum GattWriteType
  {
    Default = 2,
  }

  public class BluetoothClass : Java.Lang.Object
  {
  }

  public class BluetoothManager : Java.Lang.Object
  {
    public BluetoothAdapter Adapter => BluetoothAdapter.Radio;
  }

  /// <summary>The phone's Bluetooth radio; it starts on.</summary>
  public sealed class BluetoothAdapter : Java.Lang.Object
  {
    internal static readonly BluetoothAdapter Radio = new BluetoothAdapter();
    private const int SwitchTimeMs = 200;
    private volatile State RadioState = State.On;

    private BluetoothAdapter()
    {
    }

    public State State => RadioState;

    public bool IsEnabled => RadioState == State.On;

    /// <summary>
    /// The same scanner is returned while the radio is off or switching, unlike Android, whose
    /// getter gives null when Bluetooth is not on.
    /// </summary>
    public BluetoothLeScanner BluetoothLeScanner { get; } = new BluetoothLeScanner();

    /// <summary>Paired devices: every adapter of the scenario; empty while the radio is off.</summary>
    public ICollection<BluetoothDevice> BondedDevices =>
      IsEnabled ? SimulatedAdapter.All.Select(a => new BluetoothDevice(a.Address)).ToList() : new List<BluetoothDevice>();

    public BluetoothDevice GetRemoteDevice(string address)
    {
      // A lower-case address is upper-cased here and accepted, unlike Android, which throws for an
      // address that is not upper-case hex.
      return new BluetoothDevice(address.ToUpperInvariant());
    }

    public bool Enable()
    {
      Switch(State.Off, State.TurningOn, State.On);
      return true;
    }

    /// <summary>Turning the radio off drops every link to an adapter.</summary>
    public bool Disable()
    {
      if (Switch(State.On, State.TurningOff, State.Off)) SimulatedAdapter.DropAll();
      return true;
    }

    private bool Switch(State from, State through, State to)
    {
      lock (this)
      {
        if (RadioState != from) return false;
        RadioState = through;
      }
      // The final state is set by a timer 200 ms later, and no state-change broadcast is sent for
      // any step, unlike Android, which broadcasts each change of adapter state.
      Task.Delay(SwitchTimeMs).ContinueWith(_ => RadioState = to);
      return true;
    }
  }

  public sealed class BluetoothDevice : Java.Lang.Object
  {
    internal BluetoothDevice(string address)
    {
      Address = address;
    }

    public string Address { get; }

    /// <summary>The device's name, or null for a device that is not in range.</summary>
    public string Name => SimulatedAdapter.Find(Address)?.Name;

    /// <summary>
    /// The context and autoConnect are ignored, so a device not in range fails after the timeout
    /// either way, unlike Android, where autoConnect true keeps waiting for the device to appear.
    /// </summary>
    public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
    {
      return new BluetoothGatt(this, callback);
    }

    public BluetoothSocket CreateRfcommSocketToServiceRecord(UUID uuid)
    {
      return new BluetoothSocket(this, uuid);
    }
  }

  public abstract class BluetoothGattCallback : Java.Lang.Object
  {
    public virtual void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState) { }
    public virtual void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status) { }
    public virtual void OnMtuChanged(BluetoothGatt gatt, int mtu, [GeneratedEnum] GattStatus status) { }
    public virtual void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, [GeneratedEnum] GattStatus status) { }
    public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status) { }
    public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status) { }
    public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }

    /// <summary>The API 33 form, which the stack calls; by default it hands over to the older form.</summary>
    public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, byte[] value)
    {
      OnCharacteristicChanged(gatt, characteristic);
    }
  }

  public class BluetoothGattService : Java.Lang.Object
  {
    internal BluetoothGattService(UUID uuid, params BluetoothGattCharacteristic[] characteristics)
    {
      Uuid = uuid;
      Characteristics = characteristics;
    }

    public UUID Uuid { get; }
    public IList<BluetoothGattCharacteristic> Characteristics { get; }

    public BluetoothGattCharacteristic GetCharacteristic(UUID uuid) => Characteristics.FirstOrDefault(c => c.Uuid.Equals(uuid));
  }

  public class BluetoothGattCharacteristic : Java.Lang.Object
  {
    /// <summary>
    /// A value that was never set reads as an empty array in this stub, unlike Android, where the
    /// characteristic's value is null until set.
    /// </summary>
    private byte[] Value = Array.Empty<byte>();

    internal BluetoothGattCharacteristic(UUID uuid)
    {
      Uuid = uuid;
      Descriptor = new BluetoothGattDescriptor(UUID.FromString(SimulatedAdapter.ClientConfigUuid), this);
    }

    public UUID Uuid { get; }
    internal BluetoothGattDescriptor Descriptor { get; }

    public BluetoothGattDescriptor GetDescriptor(UUID uuid) => Descriptor.Uuid.Equals(uuid) ? Descriptor : null;

    public bool SetValue(byte[] value)
    {
      if (value == null) return false;
      Value = value;
      return true;
    }

    public byte[] GetValue() => Value;
  }

  public class BluetoothGattDescriptor : Java.Lang.Object
  {
    internal BluetoothGattDescriptor(UUID uuid, BluetoothGattCharacteristic characteristic)
    {
      Uuid = uuid;
      Characteristic = characteristic;
    }

    public static IList<byte> EnableNotificationValue => new byte[] { 1, 0 };
    public static IList<byte> DisableNotificationValue => new byte[] { 0, 0 };
    public UUID Uuid { get; }
    public BluetoothGattCharacteristic Characteristic { get; }
    /// <summary>
    /// As with the characteristic, an unset descriptor value is an empty array here rather than
    /// Android's null.
    /// </summary>
    internal byte[] Value { get; private set; } = Array.Empty<byte>();

    public bool SetValue(byte[] value)
    {
      if (value == null) return false;
      Value = value;
      return true;
    }
  }

  /// <summary>
  /// A GATT client link to one device. The remote's table is the adapter's service with its
  /// receive (notify) and send (write) characteristics, each with a client configuration descriptor.
  /// </summary>
  public sealed class BluetoothGatt : Java.Lang.Object
  {
    private const int ConnectTimeMs = 100;
    private const int ConnectTimeoutMs = 5000;
    private const int StatusError = 133;
    private const int StatusConnectionTimeout = 8;
    private const int ErrorBusy = 201;

    private readonly BluetoothDevice Device;
    private readonly BluetoothGattCallback Callback;
    private readonly BlockingCollection<Action> Callbacks = new BlockingCollection<Action>();
    private readonly BluetoothGattService AdapterService;
    private readonly BluetoothGattCharacteristic ReceiveCharacteristic;
    private readonly BluetoothGattCharacteristic SendCharacteristic;
    private IList<BluetoothGattService> DiscoveredServices = new List<BluetoothGattService>();
    private volatile Link Link;
    private volatile bool Closed, Cancelled, Busy, Notifying;
    private int Mtu = 23;

    internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
    {
      Device = device;
      Callback = callback;
      ReceiveCharacteristic = new BluetoothGattCharacteristic(UUID.FromString(SimulatedAdapter.ReceiveUuid));
      SendCharacteristic = new BluetoothGattCharacteristic(UUID.FromString(SimulatedAdapter.SendUuid));
      AdapterService = new BluetoothGattService(UUID.FromString(SimulatedAdapter.ServiceUuid), ReceiveCharacteristic, SendCharacteristic);
      new Thread(Dispatch) { IsBackground = true, Name = "GATT callbacks" }.Start();
      Post(Connect);
    }

    public IList<BluetoothGattService> Services => DiscoveredServices;

    public BluetoothGattService GetService(UUID uuid) => DiscoveredServices.FirstOrDefault(s => s.Uuid.Equals(uuid));

    public bool DiscoverServices()
    {
      return Begin(() =>
      {
        DiscoveredServices = new List<BluetoothGattService> { AdapterService };
        Callback.OnServicesDiscovered(this, GattStatus.Success);
      });
    }

    public bool RequestMtu(int mtu)
    {
      return Begin(() =>
      {
        Mtu = Math.Clamp(mtu, 23, 517);
        Callback.OnMtuChanged(this, Mtu, GattStatus.Success);
      });
    }

    public bool ReadRemoteRssi()
    {
      Link link = Link;
      return Begin(() => Callback.OnReadRemoteRssi(this, link.Device.Rssi, GattStatus.Success));
    }

    /// <summary>Registers for notifications locally; the remote sends them once the descriptor is written.</summary>
    public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable) => Link != null && characteristic != null;

    public bool WriteDescriptor(BluetoothGattDescriptor descriptor) => WriteDescriptor(descriptor, descriptor.Value) == 0;

    /// <summary>The API 33 form: 0 when the write was started, an error code while another operation is outstanding or unconnected.</summary>
    public int WriteDescriptor(BluetoothGattDescriptor descriptor, byte[] value)
    {
      ArgumentNullException.ThrowIfNull(descriptor);
      ArgumentNullException.ThrowIfNull(value);
      bool started = Begin(() =>
      {
        descriptor.SetValue(value);
        if (descriptor.Characteristic == ReceiveCharacteristic) Notifying = value.Length > 0 && (value[0] & 1) != 0;
        Callback.OnDescriptorWrite(this, descriptor, GattStatus.Success);
      });
      return started ? 0 : ErrorBusy;
    }

    public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic) => WriteCharacteristic(characteristic, characteristic.GetValue(), (int)GattWriteType.Default) == 0;

    /// <summary>The API 33 form: 0 when the write was started, an error code while another operation is outstanding or unconnected.</summary>
    public int WriteCharacteristic(BluetoothGattCharacteristic characteristic, byte[] value, int writeType)
    {
      ArgumentNullException.ThrowIfNull(characteristic);
      ArgumentNullException.ThrowIfNull(value);
      Link link = Link;
      byte[] written = (byte[])value.Clone();
      bool started = Begin(() =>
      {
        if (characteristic == SendCharacteristic) link.Receive(written);
        Callback.OnCharacteristicWrite(this, characteristic, GattStatus.Success);
      });
      return started ? 0 : ErrorBusy;
    }

    public void Disconnect()
    {
      Cancelled = true;
      Link link = Link;
      if (link == null) return;
      Link = null;
      Notifying = false;
      link.Close();
      Post(() => Callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected));
    }

    /// <summary>Ends the link; no callback arrives after this.</summary>
    public void Close()
    {
      Closed = true;
      Cancelled = true;
      Link?.Close();
      Link = null;
      Callbacks.CompleteAdding();
    }

    private void Connect()
    {
      // Setting up a link takes the radio a while; ConnectGatt has returned by the time it is up.
      Thread.Sleep(ConnectTimeMs);
      if (Cancelled) return;
      SimulatedAdapter adapter = SimulatedAdapter.Find(Device.Address);
      Link link = BluetoothAdapter.Radio.IsEnabled ? adapter?.Connect(Notify, Dropped, false) : null;
      if (link == null)
      {
        // Nothing answers: the stack gives up after its connection timeout with the general error.
        Thread.Sleep(ConnectTimeoutMs);
        if (!Cancelled) Callback.OnConnectionStateChange(this, (GattStatus)StatusError, ProfileState.Disconnected);
        return;
      }
      Link = link;
      Callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Connected);
    }

    /// <summary>A frame from the adapter, sent as notifications of at most MTU - 3 bytes.</summary>
    private void Notify(byte[] frame)
    {
      if (!Notifying) return;
      int size = Mtu - 3;
      for (int offset = 0; offset < frame.Length; offset += size)
      {
        byte[] chunk = frame.Skip(offset).Take(size).ToArray();
        Post(() =>
        {
          if (Link == null) return;
          ReceiveCharacteristic.SetValue(chunk);
          Callback.OnCharacteristicChanged(this, ReceiveCharacteristic, chunk);
        });
      }
    }

    private void Dropped()
    {
      Link = null;
      Notifying = false;
      Post(() => Callback.OnConnectionStateChange(this, (GattStatus)StatusConnectionTimeout, ProfileState.Disconnected));
    }

    /// <summary>Starts an operation unless one is outstanding; its callback ends it.</summary>
    private bool Begin(Action complete)
    {
      lock (Callbacks)
      {
        if (Link == null || Busy) return false;
        Busy = true;
      }
      Post(() =>
      {
        Busy = false;
        complete();
      });
      return true;
    }

    private void Post(Action action)
    {
      try
      {
        Callbacks.Add(action);
      }
      catch (InvalidOperationException)
      {
        // Closed.
      }
    }

    private void Dispatch()
    {
      foreach (Action action in Callbacks.GetConsumingEnumerable())
      {
        if (Closed) return;
        try
        {
          action();
        }
        catch (Exception)
        {
          // An exception in the app's callback does not stop the stack.
        }
      }
    }
  }

  /// <summary>An RFCOMM socket; its streams carry the adapter protocol in +DBEG/+DEND wrapping.</summary>
  public sealed class BluetoothSocket : Java.Lang.Object
  {
    private const int ConnectTimeoutMs = 5000;
    private readonly BluetoothDevice Device;
    private readonly UUID ServiceUuid;
    private readonly ReceiveStream Input = new ReceiveStream();
    private volatile Link Link;

    internal BluetoothSocket(BluetoothDevice device, UUID uuid)
    {
      Device = device;
      ServiceUuid = uuid;
      OutputStream = new SendStream(this);
    }

    public bool IsConnected => Link != null;

    /// <summary>Bytes from the adapter; Read blocks until some arrive and returns 0 once the link has ended.</summary>
    public Stream InputStream => Input;

    public Stream OutputStream { get; }

    /// <summary>Blocks until connected; throws IOException when the device or its service is not there.</summary>
    public void Connect()
    {
      SimulatedAdapter adapter = SimulatedAdapter.Find(Device.Address);
      if (adapter == null && BluetoothAdapter.Radio.IsEnabled) Thread.Sleep(ConnectTimeoutMs);
      bool served = ServiceUuid.Equals(UUID.FromString(SimulatedAdapter.SerialPortUuid));
      Link link = BluetoothAdapter.Radio.IsEnabled && served ? adapter?.Connect(Input.Feed, Input.End, true) : null;
      if (link == null) throw new IOException("read failed, socket might closed or timeout");
      Link = link;
    }

    public void Close()
    {
      Link?.Close();
      Link = null;
      Input.End();
    }

    protected override void Dispose(bool disposing)
    {
      Close();
    }

    /// <summary>What the app writes goes to the adapter.</summary>
    private sealed class SendStream : Stream
    {
      private readonly BluetoothSocket Socket;

      public SendStream(BluetoothSocket socket) => Socket = socket;

      public override void Write(byte[] buffer, int offset, int count)
      {
        Link link = Socket.Link ?? throw new IOException("Broken pipe");
        link.Receive(buffer.Skip(offset).Take(count).ToArray());
      }

      public override bool CanRead => false;
      public override bool CanSeek => false;
      public override bool CanWrite => true;
      public override long Length => throw new NotSupportedException();
      public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public override void Flush() { }
      public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
      public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
      public override void SetLength(long value) => throw new NotSupportedException();
    }

    /// <summary>What the adapter sends, held until the app reads it.</summary>
    private sealed class ReceiveStream : Stream
    {
      private readonly Queue<byte> Bytes = new Queue<byte>();
      private readonly SemaphoreSlim Arrived = new SemaphoreSlim(0);
      private bool Ended;

      public void Feed(byte[] data)
      {
        lock (Bytes)
        {
          foreach (byte b in data) Bytes.Enqueue(b);
        }
        Arrived.Release();
      }

      public void End()
      {
        lock (Bytes) Ended = true;
        Arrived.Release();
      }

      public override int Read(byte[] buffer, int offset, int count)
      {
        int read;
        while (!TryTake(buffer, offset, count, out read)) Arrived.Wait();
        return read;
      }

      public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
      {
        int read;
        while (!TryTake(buffer, offset, count, out read)) await Arrived.WaitAsync(cancellationToken);
        return read;
      }

      private bool TryTake(byte[] buffer, int offset, int count, out int read)
      {
        lock (Bytes)
        {
          read = Math.Min(count, Bytes.Count);
          for (int i = 0; i < read; i++) buffer[offset + i] = Bytes.Dequeue();
          return read > 0 || Ended || count == 0;
        }
      }

      public override bool CanRead => true;
      public override bool CanSeek => false;
      public override bool CanWrite => false;
      public override long Length => throw new NotSupportedException();
      public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      public override void Flush() { }
      public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
      public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
      public override void SetLength(long value) => throw new NotSupportedException();
    }
  }
}
