// Stands in for the Syncfusion maps control's MapMarker and MapMarkerCollection. Only the members
// the app calls; the shipped MapArea.cs is the real piece. A marker is the binding context of the
// view its layer's MarkerTemplate makes, placed by MapPlotArea at its Latitude/Longitude.
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Maps
{
	public class MapMarker : BindableObject
	{
		public static readonly BindableProperty LatitudeProperty =
			BindableProperty.Create(nameof(Latitude), typeof(double), typeof(MapMarker), 0d);

		public static readonly BindableProperty LongitudeProperty =
			BindableProperty.Create(nameof(Longitude), typeof(double), typeof(MapMarker), 0d);

		public double Latitude
		{
			get => (double)GetValue(LatitudeProperty);
			set => SetValue(LatitudeProperty, value);
		}

		public double Longitude
		{
			get => (double)GetValue(LongitudeProperty);
			set => SetValue(LongitudeProperty, value);
		}
	}

	public class MapMarkerCollection : ObservableCollection<MapMarker>
	{
	}
}
