// Stand-in for Syncfusion.Maui.Gauges (the radial gauge's needle): only the members this app
// calls. The needle is not drawn; it keeps the value it points at.
namespace Syncfusion.Maui.Gauges;

public abstract class RadialPointer : Element
{
	public double Value { get; set; }
	public bool EnableAnimation { get; set; }
}

public class NeedlePointer : RadialPointer
{
	public Brush NeedleFill { get; set; }
	public double NeedleLength { get; set; }
	public double NeedleEndWidth { get; set; }
	public Brush KnobFill { get; set; }
	public double KnobRadius { get; set; }
	public SizeUnit KnobSizeUnit { get; set; }
	public double KnobStrokeThickness { get; set; }
	public Brush TailFill { get; set; }
	public double TailLength { get; set; }
	public double TailWidth { get; set; }
}
