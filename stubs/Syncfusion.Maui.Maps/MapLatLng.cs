// Stands in for the Syncfusion maps control's MapLatLng (a geographic point). Only the members the
// app calls and MapPlotArea reads; the shipped MapArea.cs is the real piece.
namespace Syncfusion.Maui.Maps
{
	public class MapLatLng
	{
		public MapLatLng(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; }

		public double Longitude { get; }
	}
}
