namespace FennoVan;

/// <summary>
/// Sound files the app plays for its own events, in the alert sound folder.
/// </summary>
public static class AudioFiles
{
    public static string Fault
    {
        get { return Path.Combine(Helper.GetPath(App.AppPath, App.AlertFileFolder, "", ""), Audio.AlertFileDefault); }
    }
}
