/*
 * Provides shared page behaviour on top of HomeBase for the app's data pages. On startup it can
 * show a data message for a new page, and in demo mode it runs the demo unless the page is
 * reloading. It then lets a subclass display its data and either connects or refreshes the GUI,
 * depending on the connection state, before the base startup runs. Fault animation starts on the
 * first GUI update when the key is on, and stops when the page navigates away.
 */
namespace FennoVan;

public partial class BasePage : HomeBase
{
    public bool IsReloadingPage;
    public bool IsPageReturning;
    public int VehicleInfoInterval;

    /// <summary>
    /// The frame side a gauge gets when it has no size yet; GaugeCustomize.xaml pads its boxes by it.
    /// </summary>
    public static double BoxFrameSize = 100;

    public BasePage()
    {
        Controls.PageTextSize = TextSizes.TextBody;
        InitializeComponent();
    }

    public override async Task<bool> OnStart()
    {
        if (!await base.OnStart())
            return false;

        return true;
    }

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        if (IsNewPage && !IgnoreAlerts)
            await App.ShowDataMessage();

        if (App.IsDemoMode && !IsReloadingPage)
            await ShowDemo();

        await DisplayData();

        // Runs after DisplayData, so the connection refresh works on data the subclass has already
        // shown.
        await CheckConnectData();
        await base.OnStartup(IgnoreAlerts);
    }

    public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
    {
        try
        {
            App.BasePage = this;
            // Copied on every appearance so that OnStartup can skip the demo while the app is
            // reloading this page.
            IsReloadingPage = App.IsReloadingPage;

            if (!await base.OnAppearingAsync(SetBackgroundColor))
                return false;

            return true;
        }
        catch (Exception e)
        {
            await App.RaiseSystemError($"BasePage OnAppearingAsync - {App.CurrentAppPage}", e, Helper.GetMethodTrace(""));
            return false;
        }
    }

    public override async Task<bool> OnNavigate()
    {
        await base.OnNavigate();

        // Stops the animation started by ShowDemo or by the first UpdateGUI.
        StopAnimatingFaults();

        return true;
    }

    public async Task CheckConnectData()
    {
        // Demo mode never connects. A dropped connection that had existed before refreshes as a
        // first-time update instead.
        if (!App.IsDemoMode)
        {
            if (App.IsConnected)
                await ConnectData(false, false, false, true);
            else if (App.HasBeenConnected)
                await UpdateGUI(true);
        }
    }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView? PageScrollView, bool ScrollToTop = true)
    {
        if (PageScrollView is not null && ScrollToTop)
            await Controls.ScrollToTop(PageScrollView, false);
    }

    protected override async void OnSizeAllocated(double Width, double Height)
    {
        try
        {
            // When DoSizeAllocated returns false, the base layout handling is skipped for this
            // allocation.
            if (!DoSizeAllocated())
                return;

            base.OnSizeAllocated(Width, Height);
        }
        catch (Exception e)
        {
            await App.RaiseSystemError($"HomeBase OnSizeAllocated - {App.CurrentAppPage}", e, Helper.GetMethodTrace(""));
        }
    }

    /// <summary>
    /// The default demo only animates faults, and subclasses may override it.
    /// </summary>
    public virtual async Task ShowDemo()
    {
        AnimateFaults();
    }

    /// <summary>
    /// An empty hook that subclasses override to fill in their data.
    /// </summary>
    public virtual async Task DisplayData()
    {
    }

    public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
    {
        try
        {
            if (!await base.UpdateGUI(IsFirstTime))
                return false;

            // The base update has already run at this point, but callers get false while the app
            // is reconnecting.
            if (App.IsReconnecting)
                return false;

            if (IsFirstTime)
            {
                if (App.Vehicle.IsKeyOn)
                    AnimateFaults();

                // Runs on every first-time update, whether or not the key is on.
                await CheckAutoEmailFaults();
            }

            return true;
        }
        catch (Exception e)
        {
            await App.RaiseSystemError("BasePage UpdateGUI", e, Helper.GetMethodTrace(""));
            return false;
        }
    }
}
