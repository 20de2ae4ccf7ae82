/*
 * Runs a dealer search page: the user's radius is read and saved, network and GPS are checked, and
 * DealerSearch.FindDealers runs on a thread-pool worker before the results are shown back on the
 * main thread. The results fill at most 20 fixed text rows, either in the order they are returned
 * or sorted by distance. DealerIndexes records which search result each row shows, so a row click
 * opens the right dealer. Toggling the sort only redraws the current results, while changing the
 * filter or the radius starts a new search.
 */
using System.Text;

namespace FennoVan;

public partial class Dealers : BasePage
{
    /// <summary>
    /// Number of rows filled by the last ShowDealers call; OnStartup uses a value above zero to
    /// redraw the earlier results without a new search.
    /// </summary>
    int NofRows;

    const int MaxRowsDefault = 20;
    const int MaxRowsDemoMode = 2;
    /// <summary>
    /// Cap on visible rows; it must not exceed the 20 slots in DealerText and DealerIndexes,
    /// because rows index both arrays.
    /// </summary>
    int MaxRows = MaxRowsDefault;

    /// <summary>
    /// Slots stay null until ShowPage binds the page's row controls, so ShowDealers must not run
    /// before ShowPage.
    /// </summary>
    DataText[] DealerText = new DataText[MaxRowsDefault];

    /// <summary>
    /// True lists results in the order DealerSearch returns them; false sorts them by road
    /// distance, or by air distance when the road distance is zero.
    /// </summary>
    bool SortByDealer = true;
    /// <summary>
    /// Passed to DealerSearch.FindDealers on each search; FilterButton flips it and searches again.
    /// </summary>
    bool FilterSearch = true;
    bool SearchingDealers;
    int SearchRadius;
    /// <summary>
    /// Maps each visible row position to the index of the search result it shows.
    /// </summary>
    int[] DealerIndexes = new int[MaxRowsDefault];
    /// <summary>
    /// Written on the worker thread in FindDealers and read on the main thread in FindDealersUI,
    /// which clears it after showing the error alert.
    /// </summary>
    bool SearchError;
    /// <summary>
    /// Unit label added after each distance, chosen from the vehicle's metric setting.
    /// </summary>
    string DistanceUM;

    public Dealers()
    {
        InitializeComponent();
    }

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        await base.OnStartup();

        if (App.Vehicle.IsMetric)
            DistanceUM = Language.Base.Faults_DistanceMetric;
        else
            DistanceUM = Language.Base.Faults_Distance;

        // Redraws earlier results with alerts off, so no result-count alerts appear again on
        // startup.
        if (NofRows > 0)
        {
            await ShowDealers(false);
        }
    }

    public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
    {
        try
        {
            if (!await base.OnAppearingAsync()) return false;

            // Only warns here; the page still appears, and SearchDealers checks the location again
            // before searching.
            if (!App.GPS.IsLocationAvailable)
            {
                await Alert.ShowAlert(Language.Base.Faults_DealerSearch, Language.Base.Alert_GPSRequired.Replace("#UseGPS#",
                    Language.Base.Settings_UseGPS));
            }

            return true;
        }
        catch (Exception e)
        {
            await App.RaiseSystemError("OnAppearing - " + App.CurrentAppPage, e, Helper.GetMethodTrace());
            return false;
        }
    }

    public override async Task<bool> OnNavigate()
    {
        // A negative radius from the entry makes EditRadius return false, which stops navigation
        // here.
        if (!await EditRadius()) { return false; }

        await base.OnNavigate();
        return true;
    }

    /// <summary>
    /// The page is being displayed, initialize the page.
    /// </summary>
    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView,
        bool ScrollToTop = true)
    {
        // The page passes itself and its own scroll view rather than the arguments it received.
        await base.ShowPage(this, this.PageScrollView);

        PageTitle.SetProperties(Title);
        DealersTitle.SetProperties(Language.Base.Faults_DealersTitle);

        ProgressText.SetProperties(Language.Base.Faults_DealersRetrieving);
        RadiusEntry.SetProperties(App.Settings.Data.DealerSearchRadius, Language.Base.Faults_DealerSearchRadius, Helper.GetUM(UnitOfMeasures.Distance, false));

        // Slot order must match each row's XAML Index attribute, because Dealer_Clicked uses that
        // Index to look up DealerIndexes.
        DealerText[0] = Dealer1Text;
        DealerText[1] = Dealer2Text;
        DealerText[2] = Dealer3Text;
        DealerText[3] = Dealer4Text;
        DealerText[4] = Dealer5Text;
        DealerText[5] = Dealer6Text;
        DealerText[6] = Dealer7Text;
        DealerText[7] = Dealer8Text;
        DealerText[8] = Dealer9Text;
        DealerText[9] = Dealer10Text;
        DealerText[10] = Dealer11Text;
        DealerText[11] = Dealer12Text;
        DealerText[12] = Dealer13Text;
        DealerText[13] = Dealer14Text;
        DealerText[14] = Dealer15Text;
        DealerText[15] = Dealer16Text;
        DealerText[16] = Dealer17Text;
        DealerText[17] = Dealer18Text;
        DealerText[18] = Dealer19Text;
        DealerText[19] = Dealer20Text;

        MoreInfoText.SetProperties(Language.Base.Faults_MoreDealerInfo);

        LineSeparator01.SetColors();
        LineSeparator02.SetColors();
        LineSeparator03.SetColors();

        SortButton.WidthPercent = 40;
        FilterButton.WidthPercent = 40;

        SortButton.Text = Language.Base.Faults_SortDistanceButton;
        FilterButton.Text = Language.Base.Faults_UnFilterButton;
    }

    public override async Task DisplayData()
    {
        await SearchDealers();
    }

    /// <summary>
    /// Base class method overridden with no more data to connect. Dealer search is background operation
    /// </summary>
    public override async Task<bool> ConnectData(bool ForceMonitoring = false,
        bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        // Passes false for IsMoreDataToConnect, because the dealer search runs separately in the
        // background.
        if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN,
            IsReconnectingData, false)) return false;

        return true;
    }

    /// <summary>
    /// Displays the Dealers.
    /// </summary>
    void SetDealersVisible(bool IsVisible)
    {
        DealersLayout.IsVisible = IsVisible;
        ButtonLayout.IsVisible = IsVisible;
    }

    /// <summary>
    /// Displays the search progress and info.
    /// </summary>
    void ShowProgressBar()
    {
        AnimateProgress(true);
    }

    /// <summary>
    /// Hides the search progress and info.
    /// </summary>
    void HideProgressBar()
    {
        // Skips the update when the spinner is already hidden.
        if (!SearchProgress.IsVisible) return;

        AnimateProgress(false);
    }

    /// <summary>
    /// Displays progress and text holders.
    /// </summary>
    void AnimateProgress(bool ShowProgressBar)
    {
        SearchProgress.IsVisible = ShowProgressBar;
        SearchProgress.IsRunning = ShowProgressBar;
        ProgressText.IsVisible = ShowProgressBar;
    }

    /// <summary>
    /// Searches for dealers
    /// </summary>
    async Task SearchDealers()
    {
        // Clears any spinner left from an earlier run before the alerts below can show.
        HideProgressBar();

        await Alert.ShowLongInfoMessage(Language.Base.Trip_LocationWait);

        // Both checks run before any work is queued, and a failed check leaves the current list as
        // it is.
        if (!App.Network.IsAvailable)
        {
            await Alert.ShowAlert(Language.Base.Faults_DealerSearch, Language.Base.Alert_InternetRequired);
            return;
        }

        if (!App.GPS.IsValidLocation())
        {
            await Alert.ShowAlert(Language.Base.Faults_DealerSearch, Language.Base.Alert_GPSRequired.Replace("#UseGPS#",
                Language.Base.Settings_UseGPS));
            return;
        }

        // Hides the list and buttons until FindDealersUI decides what to show.
        ShowProgressBar();
        SetDealersVisible(false);

        // SearchDealers returns at once; the results reach the screen later through FindDealers
        // and FindDealersUI.
        ThreadPool.QueueUserWorkItem(async o =>
        {
            await FindDealers();
        });
    }

    /// <summary>
    /// Finds the dealers.
    /// </summary>
    async Task FindDealers()
    {
        SearchingDealers = true;
        SearchError = false;

        // With no dealers configured the search is skipped, and FindDealersUI alerts and navigates
        // back. For example, two ordered dealers give an array of three names, each with the app's
        // suffix. The last slot is filled only for Yachts and otherwise stays null.
        if (DealerSearch.NofOrderedDealers > 0)
        {
            int NofVehicleTypes = DealerSearch.NofOrderedDealers + 1;
            string[] VehicleTypes = new string[NofVehicleTypes];

            for (int i = 0; i < DealerSearch.NofOrderedDealers; i++)
            {
                // DealerOrder holds, for each position, an index into DealerNames.
                VehicleTypes[i] = DealerSearch.DealerNames[DealerSearch.DealerOrder[i]];

                if (App.FennoVanApp == Apps.Trucks)
                    VehicleTypes[i] += " Truck";
                else if (App.FennoVanApp == Apps.Yachts)
                    VehicleTypes[i] += " Yacht";
                else if (App.FennoVanApp == Apps.Motorhomes)
                    VehicleTypes[i] += " Motorhome";
            }

            if (App.FennoVanApp == Apps.Yachts)
                VehicleTypes[NofVehicleTypes - 1] = Language.Base.Yacht;

            try
            {
                // A false result and a thrown exception are both treated as a search error.
                bool ok = await DealerSearch.FindDealers(VehicleTypes, FilterSearch);
                SearchError = !ok;
            }
            catch { SearchError = true; }
        }

        // The controls are updated on the main thread, because this method runs on a worker
        // thread.
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await FindDealersUI();
        });
    }

    /// <summary>
    /// Shows the dealers.
    /// </summary>
    private async Task FindDealersUI()
    {
        HideProgressBar();

        if (DealerSearch.NofOrderedDealers == 0)
        {
            await Alert.ShowAlert(Language.Base.Faults_DealersTitle, Language.Base.Faults_NoDealersSet);
            await App.NavigateBack();
            return;
        }

        // The flag is cleared so the next search starts clean; the list and buttons stay hidden
        // from SearchDealers.
        if (SearchError)
        {
            SearchError = false;
            await Alert.ShowAlert(Language.Base.Faults_DealersTitle, Language.Base.Faults_DealersError);
            return;
        }

        if (!await ShowDealers(true))
        {
            // With no results the buttons are shown but the list is not, so the user can change
            // the filter or sort.
            ButtonLayout.IsVisible = true;
            return;
        }

        SetDealersVisible(true);
    }

    /// <summary>
    /// Fills the list of dealers.
    /// </summary>
    private async Task<bool> ShowDealers(bool ShowAlerts)
    {
        // Blanks all 20 rows first, so rows beyond the new count never keep old text.
        for (int DealerIndex = 0; DealerIndex < DealerText.Length; DealerIndex++)
        {
            DealerText[DealerIndex].Text = "";
        }

        NofRows = DealerSearch.SearchResults.Count;

        if (NofRows == 0)
        {
            if (ShowAlerts)
                await Alert.ShowAlert(Language.Base.Faults_DealersTitle, Language.Base.Faults_NoDealersFound);

            return false;
        }

        // Only the first MaxRows positions are shown; in distance mode, the nearest MaxRows
        // results are shown.
        if (NofRows > MaxRows)
        {
            if (ShowAlerts)
                await Alert.ShowAlert(Language.Base.Faults_DealersTitle, Language.Base.Faults_MaxDealersFound);

            NofRows = MaxRows;
        }

        int MinIndex = 0;
        // Min restarts at 32767 for each row, so only distances below that value can be picked as
        // the nearest.
        double Min = Int16.MaxValue;
        double[] Distances = null;

        if (!SortByDealer)
        {
            Distances = new double[DealerSearch.SearchResults.Count];

            for (int i = 0; i < Distances.Length; i++)
            {
                // A zero road distance falls back to the air distance, matching the text shown for
                // that result.
                if (DealerSearch.SearchResults[i].RoadDistance == 0)
                    Distances[i] = DealerSearch.SearchResults[i].AirDistance;
                else
                    Distances[i] = DealerSearch.SearchResults[i].RoadDistance;
            }
        }

        for (int Row = 0; Row < NofRows; Row++)
        {
            if (SortByDealer)
                MinIndex = Row;
            else
            {
                Min = Int16.MaxValue;

                // Selection sort over all results: each row takes the smallest remaining distance,
                // then marks it with Single.MaxValue so it is skipped afterwards. For example,
                // distances 5, 2, 9 give rows showing results 1, 0, 2.
                for (int i = 0; i < Distances.Length; i++)
                {
                    if (Distances[i] < Min)
                    {
                        Min = Distances[i];
                        MinIndex = i;
                    }
                }

                Distances[MinIndex] = Single.MaxValue;
            }

            StringBuilder sb = new();

            sb.Append(DealerSearch.SearchResults[MinIndex].Name + "\r\n");
            sb.Append(DealerSearch.SearchResults[MinIndex].Address);

            // When a result has no distance at all, no distance line is added and the sort button
            // is hidden, because there is nothing to sort by.
            if (DealerSearch.SearchResults[MinIndex].AirDistance == 0 &&
                DealerSearch.SearchResults[MinIndex].RoadDistance == 0)
            {
                SortButton.IsVisible = false;
            }
            else if (DealerSearch.SearchResults[MinIndex].RoadDistance == 0)
            {
                sb.Append("\r\n" + Helper.FormatNumber(
                    DealerSearch.SearchResults[MinIndex].AirDistance, 1, true) + " air " + DistanceUM);
            }
            else
            {
                sb.Append("\r\n" + Helper.FormatNumber(
                    DealerSearch.SearchResults[MinIndex].RoadDistance, 1, true) + " road " + DistanceUM);
            }

            // Records which result this row shows, for Dealer_Clicked.
            DealerIndexes[Row] = MinIndex;
            DealerText[Row].IsVisible = true;
            DealerText[Row].Text = sb.ToString();
        }

        // Hides the rows past the result count.
        for (int Row = NofRows; Row < DealerText.Length; Row++)
        {
            DealerText[Row].IsVisible = false;
        }

        return true;
    }

    /// <summary>
    /// Edits the Radius of the search.
    /// </summary>
    private async Task<bool> EditRadius()
    {
        SearchRadius = await Controls.EditInt32(RadiusEntry, Language.Base.Faults_DealerSearchRadius);

        // A negative value leaves the settings and search untouched and returns false.
        if (SearchRadius < 0) { return false; }

        RadiusEntry.Text = SearchRadius.ToString();

        // Zero becomes 100. The entry keeps showing 0 when the saved radius is already 100,
        // because the return below comes before the text is updated again.
        if (SearchRadius == 0)
            SearchRadius = 100;

        // An unchanged radius returns true without starting a new search.
        if (App.Settings.Data.DealerSearchRadius == SearchRadius) { return true; }

        App.Settings.Data.DealerSearchRadius = SearchRadius;
        // Marks the settings as changed after the new radius is stored.
        App.Settings.IsUpdated = true;

        RadiusEntry.Text = SearchRadius.ToString();

        await SearchDealers();
        return true;
    }

    /// <summary>
    /// A dealer has been Clicked, show the dealer.
    /// </summary>
    async void Dealer_Clicked(object sender, EventArgs e)
    {
        // Index comes from the XAML Index attribute, so it is the row position 0 to 19; DealerIndexes
        // turns it into the search result that row shows.
        DataText ClickedText = (DataText)sender;

        // Passes the search-result index, not the row position, to the Dealer page.
        DealersParms Parms = new()
        {
            DealerIndex = DealerIndexes[ClickedText.Index]
        };

        await App.Navigate(App.Pages.Dealer, "Dealer", Parms);
    }

    /// <summary>
    /// The entry has been completed; edit it.
    /// </summary>		
    private async void RadiusEntry_Completed(object sender, EventArgs e)
    {
        await EditRadius();
    }

    /// <summary>
    /// Sorts the Dealers
    /// </summary>		
    private async void SortButton_Clicked(object sender, EventArgs e)
    {
        // Only redraws the current results with alerts off; the button text names the other sort
        // mode, the one a click switches to.
        if (SortByDealer)
        {
            SortByDealer = false;
            SortButton.Text = Language.Base.Faults_SortDealerButton;
        }
        else
        {
            SortByDealer = true;
            SortButton.Text = Language.Base.Faults_SortDistanceButton;
        }

        await ShowDealers(false);
    }

    /// <summary>
    /// Toggles dealer search filtering
    /// </summary>		
    private async void FilterButton_Clicked(object sender, EventArgs e)
    {
        // Starts a new search, because the filter is applied by DealerSearch.FindDealers and not
        // when the results are drawn.
        if (FilterSearch)
        {
            FilterSearch = false;
            FilterButton.Text = Language.Base.Faults_FilterButton;
        }
        else
        {
            FilterSearch = true;
            FilterButton.Text = Language.Base.Faults_UnFilterButton;
        }

        await SearchDealers();
    }
}
