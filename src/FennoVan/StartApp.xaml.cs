/*
 * Creates the app's window and mirrors its lifecycle into the static foreground and background
 * flags on App. Each handler changes state only on a real transition, then raises one matching app
 * event, so back-to-back lifecycle events produce a single notification. Destroying only marks the
 * app as ending.
 */
using Syncfusion.Licensing;

namespace FennoVan;

public partial class StartApp : Application
{
    public StartApp()
    {
        InitializeComponent();
        SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
    }
    protected override Window CreateWindow(IActivationState? ActivationState)
    {
        // Setup initializes the app first, then hands the window to the Shell.
        var Window = new Window(new Setup())
        {
        };
        Window.Created += OnCreated;
        Window.Activated += OnActivated;
        Window.Deactivated += OnDeactivated;
        Window.Stopped += OnStopped;
        Window.Resumed += OnResumed;
        Window.Destroying += OnDestroying;
        Window.Backgrounding += OnBackgrounding;

        return Window;
    }
    void OnCreated(object? sender, EventArgs eventArgs)
    {

    }
    void OnActivated(object? sender, EventArgs eventArgs)
    {
        // Activated and Resumed can both fire for one return to the foreground; this guard lets
        // only the first raise IsForeground.
        if (App.IsForeground)
        {
            return;
        }

        App.IsForeground = true;
        App.IsBackground = false;

        App.RaiseEvent(AppEventIds.IsForeground);

    }

    void OnResumed(object? sender, EventArgs eventArgs)
    {
        if (App.IsForeground)
        {
            return;
        }

        App.IsForeground = true;
        App.IsBackground = false;

        App.RaiseEvent(AppEventIds.IsForeground);
    }
    void OnDeactivated(object? sender, EventArgs eventArgs)
    {
        // Deactivated, Stopped and Backgrounding share this flag, so whichever fires first decides
        // whether IsDeactivated or IsBackground is raised, and the others return early.
        if (App.IsBackground)
        {
            return;
        }

        App.IsBackground = true;
        App.IsForeground = false;

        App.RaiseEvent(AppEventIds.IsDeactivated);
    }
    void OnStopped(object? sender, EventArgs eventArgs)
    {
        if (App.IsBackground)
        {
            return;
        }

        App.IsBackground = true;
        App.IsForeground = false;

        App.RaiseEvent(AppEventIds.IsBackground);
    }
    void OnBackgrounding(object? sender, EventArgs eventArgs)
    {
        if (App.IsBackground)
        {
            return;
        }

        App.IsBackground = true;
        App.IsForeground = false;

        App.RaiseEvent(AppEventIds.IsBackground);
    }
    void OnDestroying(object? sender, EventArgs eventArgs)
    {
        // No event is raised here, and the foreground and background flags are left as they were.
        App.IsEnding = true;
    }
}
