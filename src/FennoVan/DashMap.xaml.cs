/*
 * Shows a tile map with a marker for the current GPS position and, optionally, a trip-start
 * marker. ShowPage must run first: it builds the zoom and tooltip settings, picks the tile source,
 * creates the markers, draws the first position and creates the click timer. Later calls to
 * ShowCurrentMarker follow the GPS. They move the current marker in place, or look up the address
 * and rebuild all markers when a refresh is asked for or the heading image changes. Map taps are
 * counted against a 500 ms timer to tell a single tap (recenter) from a double tap (external map),
 * while tapping the current marker toggles pause.
 */
using Syncfusion.Maui.Maps;

namespace FennoVan;

public partial class DashMap : ContentView
{
    /// <summary>
    /// Reads and writes ZoomPanBehavior, which stays null until ShowPage creates it, so using this
    /// property earlier throws a NullReferenceException.
    /// </summary>
    public double ZoomLevel
    {
        get { return ZoomPanBehavior.ZoomLevel; }
        set { ZoomPanBehavior.ZoomLevel = value; }
    }

    public bool ZoomEnabled
    {
        get { return ZoomPanBehavior.EnableZooming; }
        set { ZoomPanBehavior.EnableZooming = value; }
    }

    /// <summary>
    /// Write-only; these forward the size to the inner map control rather than to this view.
    /// </summary>
    public double WidthRequest { set { SfDashMap.WidthRequest = value; } }
    public double HeightRequest { set { SfDashMap.HeightRequest = value; } }

    public bool IsMoving;
    public bool IsMapLoaded;

    /// <summary>
    /// Applied once in ShowPage to MarkerScale, for example 80 gives 1.5 * 80 / 100 = 1.2.
    /// </summary>
    public double MarkerPercent = 100;
    public double FontSize = 12;
    public const double FontSizeDefault = 12;
    public FontAttributes FontAttributes;

    /// <summary>
    /// Read only when ShowPage builds the zoom behavior, so it must be set before ShowPage runs.
    /// </summary>
    public double MapZoomLevel = 14;
    public bool ShowTrip;
    public const double MapZoomLevelDefault = 14;

    private const double MinZoomLevel = 5;
    private const double MaxZoomLevel = 20;

    private bool IsPaused;
    private bool IsNetworkAvailable;
    /// <summary>
    /// Holds the paused image until the first position update picks a heading image.
    /// </summary>
    private string MarkerImage = "map_paused.png";
    private double Latitude;
    private double Longitude;
    private MapTemplates MapTemplate = MapTemplates.Google;
    private string Line1 = "";
    private string Line2 = "";
    private string Line3 = "";
    private string City = "";
    private string Suburb = "";
    private string StateCode = "";
    private string StateName = "";
    /// <summary>
    /// A one-shot timer armed by the first tap. Its callback runs on a thread-pool thread, not the
    /// UI thread.
    /// </summary>
    private System.Threading.Timer ClickTimer;
    private int ClickCount;
    private bool IsMarkerSelected;

    private double MarkerScale = 1.5;

    private CustomMarker TripMarker;
    private CustomMarker CurrentMarker;
    private MapTooltipSettings ToolTipSettings;
    private MapZoomPanBehavior ZoomPanBehavior;

    const string GoogleTemplate = "https://mt1.google.com/vt/lyrs=m&x={x}&y={y}&z={z}?name=google";
    const string OpenTemplate = "https://tile.openstreetmap.org/{z}/{x}/{y}.png?name=osm";
    const string BingMapUrl = "https://dev.virtualearth.net/REST/V1/Imagery/Metadata/RoadOnDemand?output=json&uriScheme=https&include=ImageryProviders&key=YOUR_BING_MAPS_KEY";

    public DashMap()
    {
        InitializeComponent();
    }

	/// <summary>
	/// Ordering matters: the markers and network state must exist before ShowCurrentMarker runs.
	/// IsMapLoaded is set last, after the awaits finish.
	/// </summary>
	public async void ShowPage()
	{
        ZoomPanBehavior = new()
        {
            MinZoomLevel = MinZoomLevel,
            MaxZoomLevel = MaxZoomLevel,
            ZoomLevel = MapZoomLevel,
            EnableDoubleTapZooming = false
        };

        ToolTipSettings = new MapTooltipSettings()
        {
            Background = Colors.Blue,
            Padding = new Thickness(2),
            TextStyle = new MapLabelStyle
            {
                FontSize = FontSize,
                FontAttributes = FontAttributes,
                TextColor = Colors.White
            }
        };

        TileLayer.CanCacheTiles = true;
        TileLayer.ShowMarkerTooltip = true;

        switch (MapTemplate)
        {
            case MapTemplates.Google: { TileLayer.UrlTemplate = GoogleTemplate; break; }
            case MapTemplates.Open: { TileLayer.UrlTemplate = OpenTemplate; break; }
            // The Bing URL is fetched asynchronously, so UrlTemplate is only set once that request
            // returns.
            case MapTemplates.Bing: { TileLayer.UrlTemplate = await MapTileLayer.GetBingUrl(BingMapUrl) + "?name=bing"; break; }
        }

        TileLayer.ZoomPanBehavior = ZoomPanBehavior;
        TileLayer.MarkerTooltipSettings = ToolTipSettings;

        // Without a valid fix, the map keeps its default center.
        if (App.GPS.IsValidLocation())
        {
            TileLayer.Center = new MapLatLng(App.GPS.Latitude, App.GPS.Longitude);
        }

        MarkerScale *= MarkerPercent / 100;

        CreateMarkers();

        IsNetworkAvailable = App.Network.IsAvailable;
        // With IsMoving true and RefreshMap true, the first update passes every early exit and
        // rebuilds the markers with an address.
        IsMoving = true;

        await ShowCurrentMarker(true);

        // No due time is given, so the timer stays dormant until SfDashMaps_Tapped arms it.
        ClickTimer = new System.Threading.Timer(Map_ClickTimer);

        IsMapLoaded = true;
    }

    /// <summary>
    /// Markers are recreated from the cached fields, so new text, image or position reaches them
    /// only through this method or the in-place move in ShowCurrentMarker.
    /// </summary>
    void CreateMarkers()
    {
        MapMarkers.Clear();

        if (ShowTrip)
        {
            TripMarker = new()
            {
                IsTrip = true,
                IsVisible = true,
                Scale = MarkerScale,
                Source = "trip.png",
                Line1 = "Trip Start",
                Line2 = App.Trip.Data.StartCity + ", " + App.Trip.Data.StartState,
                FontSize = FontSize,
                FontAttributes = FontAttributes,
                Latitude = App.Trip.Data.StartLatitude,
                Longitude = App.Trip.Data.StartLongitude
            };

            MapMarkers.Add(TripMarker);
        }

        CurrentMarker = new()
        {
            IsCurrent = true,
            IsVisible = true,
            Scale = MarkerScale,
            Source = MarkerImage,
            Line1 = Line1,
            Line2 = Line2,
            Line3 = Line3,
            FontSize = FontSize,
            FontAttributes = FontAttributes,
            Latitude = Latitude,
            Longitude = Longitude
        };

        MapMarkers.Add(CurrentMarker);
    }

    public async Task ShowCurrentMarker(bool RefreshMap = false)
    {
        try
        {
            if (App.IsEnding)
            {
                return;
            }

            // Losing the network while moving pauses the marker. Losing it while already paused
            // skips the update. Getting the network back after a loss resumes movement.
            if (!App.Network.IsAvailable)
            {
                if (IsMoving)
                {
                    IsNetworkAvailable = false;
                    PauseMovement();
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (!IsNetworkAvailable)
                {
                    IsNetworkAvailable = true;
                    ResumeMovement();
                }
            }

            // When paused, only an explicit refresh redraws.
            if (!IsMoving && !RefreshMap)
            {
                return;
            }

            if (!App.GPS.IsValidLocation())
            {
                return;
            }

            // An unchanged position is skipped unless a refresh is forced.
            if (!App.GPS.LocationChanged && !RefreshMap)
            {
                return;
            }

            Latitude = App.GPS.Latitude;
            Longitude = App.GPS.Longitude;

            if (IsPaused)
            {
                MarkerImage = "map_paused.png";
            }
            else
            {
                MarkerImage = Images.MapImage(App.GPS.MapDirection);
            }

            // Source is set only when CreateMarkers builds the marker, so a new heading or paused
            // image needs a full rebuild.
            if (MarkerImage != CurrentMarker.Source)
            {
                RefreshMap = true;
            }

            if (RefreshMap)
            {
                await GetAddress();
                CreateMarkers();
            }
            else
            {
                // The plain move keeps the existing text lines and image and avoids an address
                // lookup.
                CurrentMarker.Latitude = Latitude;
                CurrentMarker.Longitude = Longitude;
            }
        }
        catch (Exception Ex)
        {
            // Exceptions are reported through Email.SendNotification with a method trace and are
            // not rethrown.
            await Email.SendNotification("DashMap ShowCurrentMarker", Ex, true, false, "", Helper.GetMethodTrace());
        }
    }

    private void CenterCurrentMarker()
    {
        try
        {
            // Any exception, such as CurrentMarker still being null before ShowPage, is swallowed
            // so a tap cannot crash the view.
            TileLayer.Center = new MapLatLng(CurrentMarker.Latitude, CurrentMarker.Longitude);
        }
        catch { }
    }

    /// <summary>
    /// The address fields are cleared first, but Line1 to Line3 change only when a lookup with a
    /// city succeeds. On any early return, the previous text stays on the marker.
    /// </summary>
    private async Task GetAddress()
    {
        City = "";
        Suburb = "";
        StateCode = "";
        StateName = "";

        if (!IsNetworkAvailable)
        {
            return;
        }

        if (!await App.GPS.GetAddress(false))
        {
            return;
        }

        if (App.GPS.City == "")
        {
            return;
        }

        City = App.GPS.City;
        Suburb = App.GPS.Suburb;
        StateCode = App.GPS.StateCode;
        StateName = App.GPS.StateName;

        if (City == "")
        {
            Line1 = Language.Base.Dash_View_MapNoAddress;
        }
        else
        {
            // With a suburb the lines read suburb, city, state. Without one they read city, state,
            // and Line3 is cleared so no stale third line shows.
            if (Suburb != "")
            {
                Line1 = Suburb;
                Line2 = City;
                Line3 = StateName;
            }
            else
            {
                Line1 = City;
                Line2 = StateName;
                Line3 = "";
            }
        }
    }

    private void Map_ClickTimer(object Sender)
    {
        if (App.IsEnding)
        {
            StopClickTimer();
            return;
        }

        if (App.CurrentAppPage != App.Pages.DashView)
        {
            return;
        }

        // A count above one means a double tap was already handled, so only the count is reset.
        if (ClickCount > 1)
        {
            ClickCount = 0;
            return;
        }

        StopClickTimer();

        // Centering touches the map control, so it is marshalled to the main thread.
        MainThread.BeginInvokeOnMainThread(() => { Map_SingleTapped(); });
    }

    private void StopClickTimer()
    {
        ClickCount = 0;
        // Passing -1 for both due time and period disables the timer until the next first tap
        // re-arms it.
        ClickTimer.Change(-1, -1);
    }

    private void Map_SingleTapped()
    {
        CenterCurrentMarker();
    }

    private async void Maps_DoubleTapped()
    {
        StopClickTimer();

        await App.ShowExternalMap(Language.Base.Dash_View_Title, 0, 0, false);
    }

    private async void SfDashMaps_Tapped(object sender, Syncfusion.Maui.Maps.TappedEventArgs EventArgs)
    {
        // The short delay lets a MarkerSelected event from the same touch set IsMarkerSelected
        // first, so a marker tap is not counted as a map tap.
        await Helper.SleepAsync(100);

        if (IsMarkerSelected)
        {
            IsMarkerSelected = false;
            return;
        }

        if (App.CurrentAppPage != App.Pages.DashView)
        {
            return;
        }

        if (ClickCount == 0)
        {
            // Period -1 makes it fire once, 500 ms after the first tap. If no second tap comes by
            // then, the callback treats it as a single tap.
            ClickTimer.Change(500, -1);
        }

        ClickCount++;

        if (ClickCount == 2)
        {
            // Maps_DoubleTapped stops the timer and clears the count, so no single tap follows the
            // double tap.
            Maps_DoubleTapped();
        }
        else
        {
            if (ClickCount > 2)
            {
                // Further taps within the window cancel the sequence.
                StopClickTimer();
            }
        }
    }

    private async void SfDashMaps_MarkerSelected(object sender, MarkerSelectedEventArgs EventArgs)
    {
        IsMarkerSelected = true;
        // The cast holds because CreateMarkers adds only CustomMarker instances.
        var marker = (CustomMarker)EventArgs.SelectedMarker;
        // Tapping the trip marker does nothing beyond suppressing the map-tap handling.
        if (marker.IsCurrent)
        {
            await PauseResume();
        }
    }

    /// <summary>
    /// Toggles between paused and moving. The forced redraw then swaps the marker between the
    /// paused image and the heading image, but only while the dash page is showing.
    /// </summary>
    private async Task PauseResume()
    {
        if (!IsMoving)
        {
            ResumeMovement();
        }
        else
        {
            PauseMovement();
        }

        if (App.CurrentAppPage == App.Pages.DashView)
        {
            await ShowCurrentMarker(true);
        }
    }

    /// <summary>
    /// These two methods keep IsPaused and IsMoving opposite to each other.
    /// </summary>
    private void PauseMovement()
    {
        IsPaused = true;
        IsMoving = false;
    }

    private void ResumeMovement()
    {
        IsMoving = true;
        IsPaused = false;
    }
}
