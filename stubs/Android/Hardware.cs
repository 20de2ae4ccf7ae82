// Stands in for the Android sensor API (Android.Hardware) that LightSensor.cs calls. The phone has
// one light sensor; it reports the lux value the host was given (SimulatedAdapter.Lux).
using Android.Runtime;
using Simulated;

namespace Android.Hardware
{
  public enum SensorType
  {
    Light = 5,
  }

  public enum SensorDelay
  {
    Ui = 2,
  }

  public enum SensorStatus
  {
    AccuracyHigh = 3,
  }

  public class Sensor : Java.Lang.Object
  {
    internal Sensor(SensorType type)
    {
      Type = type;
    }

    internal SensorType Type { get; }
  }

  public class SensorEvent : Java.Lang.Object
  {
    internal SensorEvent(Sensor sensor, SensorStatus accuracy, float[] values)
    {
      Sensor = sensor;
      Accuracy = accuracy;
      Values = values;
    }

    public Sensor Sensor { get; }
    public SensorStatus Accuracy { get; }
    public IList<float> Values { get; }
  }

  public interface ISensorEventListener
  {
    void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);
    void OnSensorChanged(SensorEvent e);
  }

  public class SensorManager : Java.Lang.Object
  {
    private readonly Sensor Light = new Sensor(SensorType.Light);
    private readonly Dictionary<ISensorEventListener, Timer> Listeners = new Dictionary<ISensorEventListener, Timer>();

    public IList<Sensor> GetSensorList(SensorType type)
    {
      return type == SensorType.Light ? new List<Sensor> { Light } : new List<Sensor>();
    }

    public Sensor GetDefaultSensor(SensorType type)
    {
      return type == SensorType.Light ? Light : null;
    }

    /// <summary>
    /// Delivers a reading on a background thread at the requested rate (Ui: about every 66 ms)
    /// until the listener is unregistered. Returns false when there is no such sensor.
    /// </summary>
    public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rate)
    {
      if (listener == null || sensor != Light) return false;
      int period = rate == SensorDelay.Ui ? 66 : 200;
      lock (Listeners)
      {
        if (Listeners.ContainsKey(listener)) return true;
        Listeners[listener] = new Timer(_ => listener.OnSensorChanged(new SensorEvent(sensor, SensorStatus.AccuracyHigh, new[] { SimulatedAdapter.Lux })), null, 0, period);
      }
      return true;
    }

    public void UnregisterListener(ISensorEventListener listener)
    {
      lock (Listeners)
      {
        if (Listeners.Remove(listener, out Timer timer)) timer.Dispose();
      }
    }
  }
}
