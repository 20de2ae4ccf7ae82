// Stand-in for Syncfusion.Maui.Gauges (the linear gauge view, its ranges and bar pointer): only the
// members this app calls. The drawing is not rebuilt; the gauge keeps its ranges as children.
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Gauges;

public class SfLinearGauge : View
{
	public SfLinearGauge()
	{
		GaugeChildren.Track(this, Ranges);
		GaugeChildren.Track(this, BarPointers);
	}

	public ObservableCollection<LinearRange> Ranges { get; } = new();
	public ObservableCollection<BarPointer> BarPointers { get; } = new();
	public double Minimum { get; set; }
	public double Maximum { get; set; } = 100;
	public double Interval { get; set; }
	public int MinorTicksPerInterval { get; set; }
	public GaugeOrientation Orientation { get; set; }
	public bool IsInversed { get; set; }
	public bool ShowLabels { get; set; } = true;
	public bool ShowTicks { get; set; } = true;
	public GaugeLabelStyle LabelStyle { get; set; } = new();
	public LinearLineStyle LineStyle { get; set; } = new();
}

public enum GaugeOrientation
{
	Horizontal,
	Vertical
}

public class LinearLineStyle
{
	public Brush Fill { get; set; }
	public double Thickness { get; set; }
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
	public double Value { get; set; }
	public Brush Fill { get; set; }
	public double PointerSize { get; set; }
}
