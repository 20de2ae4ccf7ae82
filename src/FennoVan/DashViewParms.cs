namespace FennoVan;

/// <summary>
/// Parmeters to use when exiting DashView
/// </summary>
public class DashViewParms
{
    /// <summary>
    /// The key used to access an instance of this class in the parameter payload 
    /// </summary>
    public const string Key = "DashView";

    /// <summary>
    /// True if we're running in demo mode
    /// </summary>
    public bool IsDemoMode;

    /// <summary>
    /// True if it's night time
    /// </summary>
    public bool IsNightTime;

    /// <summary>
    /// True to store a screenshot of the exiting window
    /// </summary>
    public bool TakeScreenShot;
}
