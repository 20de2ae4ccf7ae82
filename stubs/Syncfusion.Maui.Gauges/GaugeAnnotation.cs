// Stand-in for Syncfusion.Maui.Gauges (a view placed on a radial scale): only the members this app
// calls. The content view stays a child of the annotation.
namespace Syncfusion.Maui.Gauges;

public class GaugeAnnotation : Element
{
	private View _Content;

	public AnnotationDirection DirectionUnit { get; set; }
	public double DirectionValue { get; set; }
	public double PositionFactor { get; set; }
	public GaugeAlignment VerticalAlignment { get; set; }
	public GaugeAlignment HorizontalAlignment { get; set; }

	public View Content
	{
		get => _Content;
		set
		{
			if (_Content != null)
				RemoveLogicalChild(_Content);
			_Content = value;
			if (_Content != null)
				AddLogicalChild(_Content);
		}
	}
}
