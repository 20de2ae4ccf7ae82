// Stand-in for Syncfusion.Maui.Gauges (the linear gauge view, its ranges and bar pointer): only the
// members this app calls. The drawing is not rebuilt; the gauge keeps its ranges as children.
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Gauges;

public class SfLinearGauge : View
{
	public SfLinearGauge()
	{
		GaugeChildren.Track(this, Ranges);
	}

	public ObservableCollection<LinearRange> Ranges { get; } = new();
}

public class LinearRange : Element
{
	public double StartValue { get; set; }
	public double EndValue { get; set; }
	public Brush Fill { get; set; }
	public double StartWidth { get; set; }
	public double EndWidth { get; set; }
}

public class BarPointer : Element
{
	public bool EnableAnimation { get; set; }
}
