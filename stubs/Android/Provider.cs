// Stands in for the Android platform API the app's device helper calls for system settings:
// Android.Provider.Settings (the screen brightness and the "modify system settings" permission),
// Android.Content.ContentResolver, Intent and ActivityFlags, and Context.StartActivity.

namespace Android.Content
{
  /// <summary>The phone's store of system settings, read and written by name.</summary>
  public class ContentResolver : Java.Lang.Object
  {
    internal readonly Dictionary<string, int> Values = new Dictionary<string, int>();

    /// <summary>Set once the user has allowed this app to modify system settings.</summary>
    internal bool CanWriteSettings;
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
        return true;
      }
    }
  }
}
