// Stands in for the Syncfusion maps control's TappedEventArgs and MarkerSelectedEventArgs. Only the
// members the app calls; the shipped MapArea.cs is the real piece. MapPlotArea raises them through
// the layer when the map or a marker is tapped.
namespace Syncfusion.Maui.Maps
{
	public class TappedEventArgs : EventArgs
	{
	}

	public class MarkerSelectedEventArgs : EventArgs
	{
		public MarkerSelectedEventArgs(MapMarker selectedMarker)
		{
			SelectedMarker = selectedMarker;
		}

		public MapMarker SelectedMarker { get; }
	}
}
