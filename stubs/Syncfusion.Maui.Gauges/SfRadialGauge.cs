// Stand-in for Syncfusion.Maui.Gauges (the radial gauge view): only the members this app calls.
// The drawing is not rebuilt; the gauge keeps its axes as children.
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Gauges;

public class SfRadialGauge : View
{
	public SfRadialGauge()
	{
		GaugeChildren.Track(this, Axes);
	}

	public ObservableCollection<RadialAxis> Axes { get; } = new();
}
