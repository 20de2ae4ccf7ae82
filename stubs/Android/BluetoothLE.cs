// Stands in for the Android Bluetooth LE scanning API (Android.Bluetooth.LE) that CommBLE.cs calls.
// A scan reports, on a background thread, every simulated adapter in range that is not connected
// (a connected adapter stops advertising), once per advertising interval, until it is stopped.
using Android.OS;
using Android.Runtime;
using Java.Util;
using Simulated;

namespace Android.Bluetooth.LE
{
  public enum ScanCallbackType
  {
    AllMatches = 1,
  }

  public enum ScanMode
  {
    Balanced = 1,
  }

  public enum ScanFailure
  {
    AlreadyStarted = 1,
  }

  public abstract class ScanCallback : Java.Lang.Object
  {
    public virtual void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
    {
    }

    public virtual void OnScanFailed([GeneratedEnum] ScanFailure errorCode)
    {
    }
  }

  public sealed class ScanResult : Java.Lang.Object
  {
    internal ScanResult(BluetoothDevice device, int rssi)
    {
      Device = device;
      Rssi = rssi;
    }

    public BluetoothDevice Device { get; }

    public int Rssi { get; }
  }

  public sealed class ScanSettings : Java.Lang.Object
  {
    private ScanSettings()
    {
    }

    /// <summary>The stand-in reports every advertisement (all matches) at one rate, whatever is set.</summary>
    public sealed class Builder : Java.Lang.Object
    {
      public Builder SetCallbackType([GeneratedEnum] ScanCallbackType callbackType) => this;

      public Builder SetScanMode([GeneratedEnum] ScanMode scanMode) => this;

      public ScanSettings Build() => new ScanSettings();
    }
  }

  public sealed class ScanFilter : Java.Lang.Object
  {
    private ScanFilter(ParcelUuid serviceUuid)
    {
      ServiceUuid = serviceUuid;
    }

    internal ParcelUuid ServiceUuid { get; }

    /// <summary>Every simulated adapter advertises its service, so it passes a filter on that service.</summary>
    internal bool PassesAdapter => ServiceUuid == null || ServiceUuid.Uuid.Equals(UUID.FromString(SimulatedAdapter.ServiceUuid));

    public sealed class Builder : Java.Lang.Object
    {
      private ParcelUuid ServiceUuid;

      public Builder SetServiceUuid(ParcelUuid serviceUuid)
      {
        ServiceUuid = serviceUuid;
        return this;
      }

      public ScanFilter Build() => new ScanFilter(ServiceUuid);
    }
  }

  public sealed class BluetoothLeScanner : Java.Lang.Object
  {
    private const int AdvertisingIntervalMs = 500;
    private readonly Dictionary<ScanCallback, CancellationTokenSource> Scans = new Dictionary<ScanCallback, CancellationTokenSource>();

    internal BluetoothLeScanner()
    {
    }

    public void StartScan(IList<ScanFilter> filters, ScanSettings settings, ScanCallback callback)
    {
      // A null callback throws ArgumentNullException in this stub, where Android throws
      // IllegalArgumentException.
      if (callback == null) throw new ArgumentNullException(nameof(callback), "callback is null");
      CancellationTokenSource scan = new CancellationTokenSource();
      lock (Scans)
      {
        if (!Scans.TryAdd(callback, scan))
        {
          callback.OnScanFailed(ScanFailure.AlreadyStarted);
          return;
        }
      }
      List<ScanFilter> filterList = filters?.ToList() ?? new List<ScanFilter>();
      new Thread(() => Scan(filterList, callback, scan.Token)) { IsBackground = true, Name = "LE scan" }.Start();
    }

    public void StopScan(ScanCallback callback)
    {
      lock (Scans)
      {
        if (callback != null && Scans.Remove(callback, out CancellationTokenSource scan)) scan.Cancel();
      }
    }

    private static void Scan(List<ScanFilter> filters, ScanCallback callback, CancellationToken stop)
    {
      while (!stop.IsCancellationRequested)
      {
        // While the radio is off, this stub keeps the scan running and simply reports nothing.
        // Android instead refuses to start a scan then and throws IllegalStateException.
        if (BluetoothAdapter.Radio.IsEnabled)
        {
          foreach (SimulatedAdapter adapter in SimulatedAdapter.All)
          {
            if (stop.IsCancellationRequested) return;
            if (adapter.IsConnected) continue;
            if (filters.Count > 0 && !filters.Any(f => f.PassesAdapter)) continue;
            callback.OnScanResult(ScanCallbackType.AllMatches, new ScanResult(new BluetoothDevice(adapter.Address), adapter.Rssi));
          }
        }
        stop.WaitHandle.WaitOne(AdvertisingIntervalMs);
      }
    }
  }
}
