// Stand-in for Syncfusion.Maui.Gauges (a coloured band on a radial scale): only the members this
// app calls.
namespace Syncfusion.Maui.Gauges;

public class RadialRange : Element
{
	public double StartValue { get; set; }
	public double EndValue { get; set; }
	public Brush Fill { get; set; }
	public double RangeOffset { get; set; }
	public double StartWidth { get; set; }
	public double EndWidth { get; set; }
}
