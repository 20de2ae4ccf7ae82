// Stands in for the Android platform API the app's device helper calls for system settings:
// Android.Provider.Settings (the screen brightness and the "modify system settings" permission),
// Android.Content.ContentResolver, Intent and ActivityFlags, and Context.StartActivity.

namespace Android.Content
{
  /// <summary>
  /// The phone's store of system settings, read and written by name. Like the phone's, it outlasts
  /// the app: it is kept in the file phone-settings.txt of the folder FENNOVAN_DATA names.
  /// </summary>
  public class ContentResolver : Java.Lang.Object
  {
    private const string CanWriteName = "can_write_settings";

    internal readonly Dictionary<string, int> Values = new Dictionary<string, int>();

    private static string FilePath =>
      Environment.GetEnvironmentVariable("FENNOVAN_DATA") is string folder ? Path.Combine(folder, "phone-settings.txt") : null;

    internal ContentResolver()
    {
      if (FilePath is string path && File.Exists(path))
        foreach (string line in File.ReadAllLines(path))
          if (line.Split('=') is [string name, string value] && int.TryParse(value, out int number))
            Values[name] = number;
    }

    /// <summary>Set once the user has allowed this app to modify system settings.</summary>
    internal bool CanWriteSettings
    {
      get { lock (Values) return Values.GetValueOrDefault(CanWriteName) == 1; }
      set { lock (Values) Values[CanWriteName] = value ? 1 : 0; Save(); }
    }

    internal void Save()
    {
      if (FilePath is string path)
        lock (Values)
          File.WriteAllLines(path, Values.Select(pair => pair.Key + "=" + pair.Value));
    }
  }

  [Flags]
  public enum ActivityFlags
  {
    NewTask = 0x10000000,
  }

  public class Intent(string action) : Java.Lang.Object
  {
    public string Action { get; } = action;
    public ActivityFlags Flags { get; private set; }

    public Intent AddFlags(ActivityFlags flags)
    {
      Flags |= flags;
      return this;
    }
  }

  public partial class Context
  {
    private static readonly ContentResolver Resolver = new ContentResolver();

    public ContentResolver ContentResolver => Resolver;

    /// <summary>
    /// Opens a system page. The page that lets the user allow this app to modify system settings
    /// stands for the user switching that on.
    /// </summary>
    public void StartActivity(Intent intent)
    {
      if (intent.Action == Android.Provider.Settings.ActionManageWriteSettings)
        Resolver.CanWriteSettings = true;
    }
  }
}

namespace Android.Provider
{
  public static class Settings
  {
    public const string ActionManageWriteSettings = "android.settings.action.MANAGE_WRITE_SETTINGS";

    public static class System
    {
      public const string ScreenBrightness = "screen_brightness";

      public static bool CanWrite(Android.Content.Context context) => context.ContentResolver.CanWriteSettings;

      public static int GetInt(Android.Content.ContentResolver resolver, string name, int def)
      {
        lock (resolver.Values)
          return resolver.Values.TryGetValue(name, out int value) ? value : def;
      }

      public static bool PutInt(Android.Content.ContentResolver resolver, string name, int value)
      {
        if (!resolver.CanWriteSettings)
          throw new UnauthorizedAccessException("Not allowed to modify system settings");
        lock (resolver.Values)
          resolver.Values[name] = value;
        resolver.Save();
        return true;
      }
    }
  }
}
