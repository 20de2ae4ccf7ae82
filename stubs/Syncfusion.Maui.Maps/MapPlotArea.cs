// Stands in for the Syncfusion maps control's internal MapPlotArea (the plot area the shipped
// MapArea.cs holds). Only what MapArea.cs calls (its constructor and UpdateArea) and what the app's
// markers need; MapArea.cs is the real piece. Tiles are not drawn: the plot area shows one view per
// marker, made from the layer's MarkerTemplate with the marker as binding context and placed by the
// Web-Mercator projection around the layer's Center at its zoom level, and the tooltip of the
// selected marker. Taps raise the layer's Tapped and MarkerSelected events.
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Maps
{
	internal class MapPlotArea : AbsoluteLayout, IPlotArea
	{
		const double TileSize = 256;
		const double MaxLatitude = 85.05112878;

		readonly MapArea mapArea;
		readonly IMaps maps;
		readonly List<MapMarker> watchedMarkers = new List<MapMarker>();
		MapMarker selectedMarker;

		internal MapPlotArea(MapArea mapArea, IMaps maps)
		{
			this.mapArea = mapArea;
			this.maps = maps;
			var tap = new TapGestureRecognizer();
			tap.Tapped += (sender, e) =>
			{
				selectedMarker = null;
				UpdateArea();
				maps.Layer?.OnTapped();
			};
			GestureRecognizers.Add(tap);
		}

		// Rebuilds the marker views (and the selected marker's tooltip) for the area's current size.
		internal void UpdateArea()
		{
			foreach (var marker in watchedMarkers)
			{
				marker.PropertyChanged -= Marker_PropertyChanged;
			}
			watchedMarkers.Clear();
			Clear();

			var layer = maps.Layer;
			if (layer == null || layer.Markers == null)
			{
				return;
			}
			foreach (var marker in layer.Markers)
			{
				marker.PropertyChanged += Marker_PropertyChanged;
				watchedMarkers.Add(marker);
			}
			if (mapArea.Width <= 0 || mapArea.Height <= 0 || layer.MarkerTemplate == null)
			{
				return;
			}

			double zoomLevel = layer.ZoomPanBehavior?.ZoomLevel ?? 1;
			var center = layer.Center ?? new MapLatLng(0, 0);
			var centerPoint = Project(center.Latitude, center.Longitude, zoomLevel);

			foreach (var marker in layer.Markers)
			{
				if (layer.MarkerTemplate.CreateContent() is not View view)
				{
					continue;
				}
				view.BindingContext = marker;
				var tap = new TapGestureRecognizer();
				tap.Tapped += (sender, e) => SelectMarker(marker);
				view.GestureRecognizers.Add(tap);

				var point = Project(marker.Latitude, marker.Longitude, zoomLevel);
				double x = point.X - centerPoint.X + mapArea.Width / 2;
				double y = point.Y - centerPoint.Y + mapArea.Height / 2;
				// The marker's requested size, if any, is centred on its point.
				double halfWidth = Math.Max(view.WidthRequest, 0) / 2;
				double halfHeight = Math.Max(view.HeightRequest, 0) / 2;
				AbsoluteLayout.SetLayoutBounds(view, new Rect(x - halfWidth, y - halfHeight, AutoSize, AutoSize));
				Add(view);

				if (marker == selectedMarker && layer.ShowMarkerTooltip && layer.MarkerTooltipTemplate?.CreateContent() is View content)
				{
					// The tooltip template binds to DataItem, the marker.
					var tooltip = new Border { Content = content, BindingContext = new MapTooltipInfo(marker) };
					if (layer.MarkerTooltipSettings != null)
					{
						tooltip.Background = layer.MarkerTooltipSettings.Background;
						tooltip.Padding = layer.MarkerTooltipSettings.Padding;
					}
					AbsoluteLayout.SetLayoutBounds(tooltip, new Rect(x - halfWidth, y + halfHeight, AutoSize, AutoSize));
					Add(tooltip);
				}
			}
		}

		// World pixel position of a point at a zoom level (Web Mercator, 256-pixel tiles).
		static Point Project(double latitude, double longitude, double zoomLevel)
		{
			double size = TileSize * Math.Pow(2, zoomLevel);
			double latitudeRadians = Math.Clamp(latitude, -MaxLatitude, MaxLatitude) * Math.PI / 180;
			double x = (longitude + 180) / 360 * size;
			double y = (1 - Math.Log(Math.Tan(latitudeRadians) + 1 / Math.Cos(latitudeRadians)) / Math.PI) / 2 * size;
			return new Point(x, y);
		}

		// A marker tap is also a tap on the map, after the marker's selection.
		void SelectMarker(MapMarker marker)
		{
			var layer = maps.Layer;
			if (layer == null)
			{
				return;
			}
			layer.OnMarkerSelected(marker);
			selectedMarker = marker;
			UpdateArea();
			layer.OnTapped();
		}

		void Marker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(MapMarker.Latitude) || e.PropertyName == nameof(MapMarker.Longitude))
			{
				UpdateArea();
			}
		}

		class MapTooltipInfo
		{
			public MapTooltipInfo(object dataItem)
			{
				DataItem = dataItem;
			}

			public object DataItem { get; }
		}
	}
}
