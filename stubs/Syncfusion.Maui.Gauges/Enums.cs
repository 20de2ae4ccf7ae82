// Stand-in for Syncfusion.Maui.Gauges (the enums that place annotations and size the knob): only
// the members this app calls.
namespace Syncfusion.Maui.Gauges;

public enum GaugeAlignment
{
	Near,
	Center,
	Far
}

public enum AnnotationDirection
{
	Angle,
	AxisValue
}

public enum SizeUnit
{
	Pixel,
	Factor
}
