// Stands in for the Android platform API the app's files call outside Bluetooth and sensors:
// Android.App.Application.Context, Android.Content.Context.GetSystemService, Android.OS.Build,
// ParcelUuid, Android.Runtime.GeneratedEnumAttribute and Android.Locations.LocationManager.
using Android.Bluetooth;
using Android.Hardware;
using Android.Locations;

namespace Android.App
{
  public class Application : Android.Content.Context
  {
    /// <summary>The application context; one per process.</summary>
    public static Android.Content.Context Context { get; } = new Application();
  }
}

namespace Android.Content
{
  public partial class Context : Java.Lang.Object
  {
    public const string BluetoothService = "bluetooth";
    public const string SensorService = "sensor";
    public const string LocationService = "location";

    private static readonly BluetoothManager Bluetooth = new BluetoothManager();
    private static readonly SensorManager Sensors = new SensorManager();
    private static readonly LocationManager Location = new LocationManager();

    /// <summary>The system service by name; null for a service this phone does not have.</summary>
    public Java.Lang.Object GetSystemService(string name)
    {
      switch (name)
      {
        case BluetoothService: return Bluetooth;
        case SensorService: return Sensors;
        case LocationService: return Location;
        default: return null;
      }
    }
  }
}

namespace Android.OS
{
  public enum BuildVersionCodes
  {
    Q = 29,
    R = 30,
    S = 31,
    Tiramisu = 33,
  }

  public static class Build
  {
    public static string Manufacturer => "Generic";
    public static string Model => "Android stand-in";

    public static class VERSION
    {
      /// <summary>The stand-in phone runs Android 13 (API 33).</summary>
      public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
    }
  }

  public sealed class ParcelUuid(Java.Util.UUID uuid) : Java.Lang.Object
  {
    public Java.Util.UUID Uuid { get; } = uuid;
  }
}

namespace Android.Runtime
{
  /// <summary>Marks a parameter whose Java int is bound as an enum.</summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
  public sealed class GeneratedEnumAttribute : Attribute
  {
  }
}

namespace Android.Locations
{
  public class LocationManager : Java.Lang.Object
  {
    /// <summary>Location services are on, so LE scanning is allowed.</summary>
    public bool IsLocationEnabled => true;
  }
}

// CommBLE.cs imports these two namespaces without using anything in them; a namespace exists for
// the compiler only when it holds a type.
namespace Android.Icu.Text
{
  internal static class NamespaceMarker
  {
  }
}

namespace Android.Views
{
  internal static class NamespaceMarker
  {
  }
}
