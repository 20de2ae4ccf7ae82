// Stands in for the Syncfusion maps control's SfMaps (the map view) and its internal IMaps. Only the
// members the app and the shipped MapArea.cs (src/Syncfusion.Maui.Maps) call; MapArea is the real
// piece: SfMaps shows a MapArea, which holds the MapPlotArea that draws the layer's markers.
namespace Syncfusion.Maui.Maps
{
	internal interface IMaps
	{
		MapTileLayer Layer { get; }
	}

	public class SfMaps : ContentView, IMaps
	{
		public static readonly BindableProperty LayerProperty =
			BindableProperty.Create(nameof(Layer), typeof(MapTileLayer), typeof(SfMaps), null, propertyChanged: OnLayerPropertyChanged);

		readonly MapArea mapArea;

		public SfMaps()
		{
			mapArea = new MapArea(this);
			Content = mapArea;
		}

		public MapTileLayer Layer
		{
			get => (MapTileLayer)GetValue(LayerProperty);
			set => SetValue(LayerProperty, value);
		}

		static void OnLayerPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var maps = (SfMaps)bindable;
			if (oldValue is MapTileLayer oldLayer)
			{
				oldLayer.Changed -= maps.Layer_Changed;
			}
			if (newValue is MapTileLayer newLayer)
			{
				newLayer.Changed += maps.Layer_Changed;
			}
			maps.UpdatePlotArea();
		}

		void Layer_Changed(object sender, EventArgs e)
		{
			UpdatePlotArea();
		}

		void UpdatePlotArea()
		{
			((MapPlotArea)mapArea.PlotArea).UpdateArea();
		}
	}
}
