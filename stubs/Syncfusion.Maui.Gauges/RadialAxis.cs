// Stand-in for Syncfusion.Maui.Gauges (a radial gauge's scale and its styles): only the members
// this app calls.
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Gauges;

/// <summary>
/// The scale's settings are plain auto-properties with no bindable backing or change notification
/// in this stub, unlike Syncfusion's RadialAxis, whose settings are bindable properties.
/// </summary>
public class RadialAxis : Element
{
	public RadialAxis()
	{
		GaugeChildren.Track(this, Pointers);
		GaugeChildren.Track(this, Ranges);
		GaugeChildren.Track(this, Annotations);
	}

	public double Minimum { get; set; }
	public double Maximum { get; set; } = 100;
	public double Interval { get; set; }
	public int MinorTicksPerInterval { get; set; }
	public double StartAngle { get; set; }
	public double EndAngle { get; set; }
	public double RadiusFactor { get; set; } = 1;
	public bool CanScaleToFit { get; set; }
	public bool IsInversed { get; set; }
	public bool ShowTicks { get; set; } = true;
	public bool ShowLabels { get; set; } = true;
	public bool ShowFirstLabel { get; set; } = true;
	public bool ShowLastLabel { get; set; } = true;
	public double TickOffset { get; set; }
	public double LabelOffset { get; set; }
	public RadialLineStyle AxisLineStyle { get; set; } = new();
	public GaugeLabelStyle AxisLabelStyle { get; set; } = new();
	public RadialTickStyle MajorTickStyle { get; set; } = new();
	public RadialTickStyle MinorTickStyle { get; set; } = new();
	public ObservableCollection<RadialPointer> Pointers { get; } = new();
	public ObservableCollection<RadialRange> Ranges { get; } = new();
	public ObservableCollection<GaugeAnnotation> Annotations { get; } = new();
}

public class RadialLineStyle
{
	public Brush Fill { get; set; }
	public double Thickness { get; set; }
}

public class GaugeLabelStyle
{
	public Color TextColor { get; set; }
	public double FontSize { get; set; }
}

public class RadialTickStyle
{
	public Brush Stroke { get; set; }
	public double StrokeThickness { get; set; }
	public double Length { get; set; }
}
