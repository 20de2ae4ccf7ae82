// Stands in for the Syncfusion maps control's MapTileLayer (the tile layer with markers). Only the
// members the app calls; the shipped MapArea.cs is the real piece. Tile images are not fetched or
// drawn: the layer keeps its URL template, markers, center and zoom, and MapPlotArea places the
// markers. GetBingUrl asks Bing's imagery metadata service for the tile URL template.
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text.Json;

namespace Syncfusion.Maui.Maps
{
	/// <summary>
	/// The layer keeps its settings as bindable properties and, instead of drawing tiles, raises
	/// the internal Changed event whenever something the plot area shows changes. That covers the
	/// tooltip settings, center, markers and templates, a ZoomLevel change on the current
	/// ZoomPanBehavior, and any add or remove in the current Markers collection. UrlTemplate and
	/// CanCacheTiles raise nothing. Replacing ZoomPanBehavior or Markers moves the subscription to
	/// the new object, and the constructor's Markers assignment makes the first one. GetBingUrl
	/// reads only the first resource and lets HTTP or JSON errors escape as exceptions.
	/// </summary>
	public class MapTileLayer : BindableObject
	{
		public static readonly BindableProperty UrlTemplateProperty =
			BindableProperty.Create(nameof(UrlTemplate), typeof(string), typeof(MapTileLayer), string.Empty);

		public static readonly BindableProperty CanCacheTilesProperty =
			BindableProperty.Create(nameof(CanCacheTiles), typeof(bool), typeof(MapTileLayer), false);

		public static readonly BindableProperty ShowMarkerTooltipProperty =
			BindableProperty.Create(nameof(ShowMarkerTooltip), typeof(bool), typeof(MapTileLayer), false, propertyChanged: OnLayerPropertyChanged);

		public static readonly BindableProperty MarkerTooltipSettingsProperty =
			BindableProperty.Create(nameof(MarkerTooltipSettings), typeof(MapTooltipSettings), typeof(MapTileLayer), null, propertyChanged: OnLayerPropertyChanged);

		public static readonly BindableProperty ZoomPanBehaviorProperty =
			BindableProperty.Create(nameof(ZoomPanBehavior), typeof(MapZoomPanBehavior), typeof(MapTileLayer), null, propertyChanged: OnZoomPanBehaviorChanged);

		public static readonly BindableProperty CenterProperty =
			BindableProperty.Create(nameof(Center), typeof(MapLatLng), typeof(MapTileLayer), null, propertyChanged: OnLayerPropertyChanged);

		public static readonly BindableProperty MarkersProperty =
			BindableProperty.Create(nameof(Markers), typeof(MapMarkerCollection), typeof(MapTileLayer), null, propertyChanged: OnMarkersChanged);

		public static readonly BindableProperty MarkerTemplateProperty =
			BindableProperty.Create(nameof(MarkerTemplate), typeof(DataTemplate), typeof(MapTileLayer), null, propertyChanged: OnLayerPropertyChanged);

		public static readonly BindableProperty MarkerTooltipTemplateProperty =
			BindableProperty.Create(nameof(MarkerTooltipTemplate), typeof(DataTemplate), typeof(MapTileLayer), null, propertyChanged: OnLayerPropertyChanged);

		public MapTileLayer()
		{
			Markers = new MapMarkerCollection();
		}

		public event EventHandler<TappedEventArgs> Tapped;

		public event EventHandler<MarkerSelectedEventArgs> MarkerSelected;

		// Raised when anything that changes what the plot area shows changes.
		internal event EventHandler Changed;

		public string UrlTemplate
		{
			get => (string)GetValue(UrlTemplateProperty);
			set => SetValue(UrlTemplateProperty, value);
		}

		public bool CanCacheTiles
		{
			get => (bool)GetValue(CanCacheTilesProperty);
			set => SetValue(CanCacheTilesProperty, value);
		}

		public bool ShowMarkerTooltip
		{
			get => (bool)GetValue(ShowMarkerTooltipProperty);
			set => SetValue(ShowMarkerTooltipProperty, value);
		}

		public MapTooltipSettings MarkerTooltipSettings
		{
			get => (MapTooltipSettings)GetValue(MarkerTooltipSettingsProperty);
			set => SetValue(MarkerTooltipSettingsProperty, value);
		}

		public MapZoomPanBehavior ZoomPanBehavior
		{
			get => (MapZoomPanBehavior)GetValue(ZoomPanBehaviorProperty);
			set => SetValue(ZoomPanBehaviorProperty, value);
		}

		public MapLatLng Center
		{
			get => (MapLatLng)GetValue(CenterProperty);
			set => SetValue(CenterProperty, value);
		}

		public MapMarkerCollection Markers
		{
			get => (MapMarkerCollection)GetValue(MarkersProperty);
			set => SetValue(MarkersProperty, value);
		}

		public DataTemplate MarkerTemplate
		{
			get => (DataTemplate)GetValue(MarkerTemplateProperty);
			set => SetValue(MarkerTemplateProperty, value);
		}

		public DataTemplate MarkerTooltipTemplate
		{
			get => (DataTemplate)GetValue(MarkerTooltipTemplateProperty);
			set => SetValue(MarkerTooltipTemplateProperty, value);
		}

		// Reads the imagery metadata at url and returns its tile URL template, with the first of
		// the listed subdomains filled in.
		public static async Task<string> GetBingUrl(string url)
		{
			using var client = new HttpClient();
			using var document = JsonDocument.Parse(await client.GetStringAsync(url));
			var resource = document.RootElement.GetProperty("resourceSets")[0].GetProperty("resources")[0];
			string imageUrl = resource.GetProperty("imageUrl").GetString();
			string subdomain = resource.GetProperty("imageUrlSubdomains")[0].GetString();
			return imageUrl.Replace("{subdomain}", subdomain);
		}

		internal void OnTapped()
		{
			Tapped?.Invoke(this, new TappedEventArgs());
		}

		internal void OnMarkerSelected(MapMarker marker)
		{
			MarkerSelected?.Invoke(this, new MarkerSelectedEventArgs(marker));
		}

		void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		static void OnLayerPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((MapTileLayer)bindable).OnChanged();
		}

		static void OnZoomPanBehaviorChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var layer = (MapTileLayer)bindable;
			if (oldValue is MapZoomPanBehavior oldBehavior)
			{
				oldBehavior.PropertyChanged -= layer.ZoomPanBehavior_PropertyChanged;
			}
			if (newValue is MapZoomPanBehavior newBehavior)
			{
				newBehavior.PropertyChanged += layer.ZoomPanBehavior_PropertyChanged;
			}
			layer.OnChanged();
		}

		static void OnMarkersChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var layer = (MapTileLayer)bindable;
			if (oldValue is MapMarkerCollection oldMarkers)
			{
				oldMarkers.CollectionChanged -= layer.Markers_CollectionChanged;
			}
			if (newValue is MapMarkerCollection newMarkers)
			{
				newMarkers.CollectionChanged += layer.Markers_CollectionChanged;
			}
			layer.OnChanged();
		}

		void ZoomPanBehavior_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(MapZoomPanBehavior.ZoomLevel))
			{
				OnChanged();
			}
		}

		void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnChanged();
		}
	}
}
