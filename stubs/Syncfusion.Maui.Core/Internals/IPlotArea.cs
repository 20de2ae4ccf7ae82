// Stands in for Syncfusion.Maui.Core's IPlotArea (the plot area an AreaBase holds). Only what the
// shipped MapArea.cs (src/Syncfusion.Maui.Maps) uses: it returns its plot area through this type and
// calls no member on it.
namespace Syncfusion.Maui.Core.Internals
{
	public interface IPlotArea
	{
	}
}
