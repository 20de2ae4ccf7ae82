using System.Globalization;
using System.Text;

namespace FennoVan;

public partial class Dealer : BasePage, IQueryAttributable
{
    // Notes:
    // "Dealer" parameter was sent to this page - an object containing the
    //  index of the dealer to present from the dealer search list

    // Private Parameters
    string DistanceUM;   // "mi" or "km" from resource file
    /// <summary>
    /// Index into DealerSearch.SearchResults; it must be in range when OnStart reads the list.
    /// </summary>
    int DealerIndex;     // Index into dealer list

    // Private Variables
    DealerSearch.SearchResult SearchResult;
    bool SearchError;

    public Dealer()
    {
        InitializeComponent();
    }
    //**************************** Open Page Parameters *******************

    #region Open Page Parameters Region ***************************

    // Process page open parameters
    public void ApplyQueryAttributes(IDictionary<string, object> Parameters)
    {
        // An empty dictionary means there is nothing new to apply, so the current DealerIndex is
        // kept.
        if (Parameters.Count == 0) return;

        // Get parameters
        DealersParms DealersParameter = Parameters["Dealer"] as DealersParms;

        // "Dealer" page parameters
        DealerIndex = DealersParameter.DealerIndex;

        // Cleared so the same parameters are not applied again on a later call.
        Parameters.Clear();
    }

    #endregion

    //**************** Page Show Page And Connect To Data Region ********

    #region Override OnStart, ShowPage, And ConnectData Methods Region

    // Start the page and begin retrieving the dealer detail
    public override async Task<bool> OnStart()
    {
        // Stops here if the base page declines to start, before any search work begins.
        if (!await base.OnStart())
        {
            return false;
        }

        // Get unit of measure
        if (App.Vehicle.IsMetric)
        {
            // The unit label follows the vehicle setting, for example "12.3 road km" for a metric
            // vehicle.
            DistanceUM = Language.Base.Faults_DistanceMetric;
        }
        else
        {
            DistanceUM = Language.Base.Faults_Distance;
        }

        // Setup display
        ShowProgressBar();
        // Hides the dealer text, map button and navigation bar until the detail has loaded.
        SetDealerDisplay(false);

        // Get dealer search data
        SearchResult = DealerSearch.SearchResults[DealerIndex];

        // Start thread to get the dealer detail
        ThreadPool.QueueUserWorkItem(async o =>
        {
            // Queued rather than awaited so OnStart returns true at once and the page shows the
            // spinner while details load.
            await GetDealerDetailThread();
        });

        return true;
    }

    // Startup - Always show
    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        // Passes true so the base startup ignores alerts for this page.
        await base.OnStartup(true);
    }

    // Prepare the content page and scroll view
    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        await base.ShowPage(this, this.PageScrollView);

        // Initialize page
        PageTitle.SetProperties(Title);
        DealersTitle.SetProperties(Language.Base.Faults_DealersTitle);

        // Get dealer detail
        ProgressText.SetProperties(Language.Base.Faults_DealersRetrieving);

        // More Info
        MoreInfoText.SetProperties(Language.Base.Faults_DealerInfoLinks);
        LineSeparator01.SetColors();

        // Maps
        ShowMapButton.Text = Language.Base.Faults_ShowMapButton;
}
    // Connect to Monitor and vehicle data
    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false,
        bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        // Passes false for IsMoreDataToConnect because this page connects no further data of its
        // own.
        if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
        {
            return false;
        }

        return true;
    }

    #endregion

    #region Element Visibility Region ******************************

    // Show or hide dealer display
    void SetDealerDisplay(bool IsVisible)
    {
        DealerLayout.IsVisible = IsVisible;
        ButtonLayout.IsVisible = IsVisible;
        NavLayout.IsVisible = IsVisible;
    }

    #endregion

    #region Progress Bar Region ************************************

    // Show progress bar
    void ShowProgressBar()
    {
        ProgressText.IsVisible = true;
        AnimateProgress(true);
    }

    // Hide progress bar
    void HideProgressBar()
    {
        // Exit if not visible
        if (SearchProgress.IsVisible == false) return;

        // Hide Progress bar
        ProgressText.IsVisible = false;
        AnimateProgress(false);
    }

    // Start and stop the progress animation
    void AnimateProgress(bool Start)
    {
        // IsVisible and IsRunning are always set together, since HideProgressBar uses IsVisible to
        // tell whether the spinner is active.
        if (Start == true)
        {
            SearchProgress.IsVisible = true;
            SearchProgress.IsRunning = true;
        }
        else
        {
            SearchProgress.IsVisible = false;
            SearchProgress.IsRunning = false;
        }
    }

    #endregion

    #region Dealer Data Region *************************************

    // Get dealer detail for the selected search result
    async Task GetDealerDetailThread()
    {
        // Runs on a thread-pool thread; any failure only sets SearchError, and the UI update below
        // still runs so the spinner is always hidden.
        try
        {
            // Get the dealer detail
            await DealerSearch.GetDealerDetail(SearchResult);
        }
        catch
        {
            // Indicate error occurred
            SearchError = true;
        }

        // Process result
        await Device.InvokeOnMainThreadAsync(async () =>
        {
            await DealerThreadEvent();
        });
    }

    // Show dealer on main thread
    async Task DealerThreadEvent()
    {
        // Stop search
        HideProgressBar();
        // The navigation bar is shown even on failure so the user can leave the page.
        NavLayout.IsVisible = true;

        // Show dealer
        if (!await ShowDealer())
        {
            return;
        }

        // Show dealer information
        SetDealerDisplay(true);
    }

    // Show dealer
    async Task<bool> ShowDealer()
    {
        // Exit if search error and reset it
        if (SearchError == true)
        {
            // Reset so a later reload does not show a stale error.
            SearchError = false;

            // Display error
            await Alert.ShowAlert(Language.Base.Faults_DealerTitle, Language.Base.Faults_NoRoadDistance);
            // On error the dealer layout and map button stay hidden.
            return false;
        }

        // Format dealer display
        StringBuilder DealerFormattedText = new StringBuilder();
        DealerFormattedText.Append(SearchResult.Name + "\r\n");
        DealerFormattedText.Append(SearchResult.Address);

        // A road distance of 0 means none is known yet, so it is fetched once here; a nonzero
        // value from an earlier visit is reused.
        if (SearchResult.RoadDistance == 0)
        {
            // Calculate road distance
            SearchResult.RoadDistance = await DealerSearch.GetDistance(SearchResult.Latitude, SearchResult.Longitude);
        }

            // Are there any distances?
            if ((DealerSearch.SearchResults[DealerIndex].AirDistance != 0) ||
                (DealerSearch.SearchResults[DealerIndex].RoadDistance != 0))
        {
            // Route exists?
            if (DealerSearch.SearchResults[DealerIndex].RoadDistance == 0)
            {
                // No Route: Display air distance
                DealerFormattedText.Append("\r\n" +
                    Helper.FormatNumber(DealerSearch.SearchResults[DealerIndex].AirDistance, 1, true) +
                    " air " + DistanceUM);
            }
            else
            {
                // Route: Display road distance
                DealerFormattedText.Append("\r\n" +
                    Helper.FormatNumber(DealerSearch.SearchResults[DealerIndex].RoadDistance, 1, true) +
                    " road " + DistanceUM);
            }
        }

        // Set dealer information
        DealerText.Text = DealerFormattedText.ToString();

        // An empty phone number hides the link rather than showing a blank tap target.
        if (SearchResult.PhoneNo == "")
        {
            PhoneNoText.IsVisible = false;
        }
        else
        {
            PhoneNoText.Text = SearchResult.PhoneNo;
        }

        // An empty website hides the link in the same way.
        if (SearchResult.Website == "")
        {
            WebsiteText.IsVisible = false;
        }
        else
        {
            WebsiteText.Text = SearchResult.Website;
        }

        return true;
    }

    #endregion
    #region Event Handlers Region **********************************
    
    // Show Map button
    async void ShowMapButton_Clicked(object sender, EventArgs e)
    {
        // Latitude and Longitude are held as strings; double.Parse uses the invariant culture and
        // throws if either is not a number.
        await App.ShowExternalMap(Language.Base.Faults_DealerSearch,
            double.Parse(SearchResult.Latitude, CultureInfo.InvariantCulture),
            double.Parse(SearchResult.Longitude, CultureInfo.InvariantCulture), true);
    }

    // Phone number button
    void PhoneNo_Clicked(object sender, EventArgs e)
    {
        App.DialPhoneNo(PhoneNoText.Text);
    }

    // Website button
    async void Website_Clicked(object sender, EventArgs e)
    {
        await App.OpenBrowser(WebsiteText.Text);
    }
    #endregion
}
