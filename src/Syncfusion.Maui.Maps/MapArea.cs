/*
 * Hosts one map plot area stretched over the whole area and passes each area update on to it.
 */
using Color = Microsoft.Maui.Graphics.Color;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Controls;
using System.Linq;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Maps
{
	internal class MapArea : AreaBase
	{
		readonly MapPlotArea mapPlotArea;

		internal MapArea(IMaps maps)
		{
			// Batches the setup so the layout settings and the add are applied together.
			BatchBegin();
			this.mapPlotArea = new MapPlotArea(this, maps);
			// With all flags proportional, bounds 0,0,1,1 make the plot area fill the layout at
			// any size.
			AbsoluteLayout.SetLayoutBounds(mapPlotArea, new Rect(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(mapPlotArea, AbsoluteLayoutFlags.All);
			this.Add(mapPlotArea);
			BatchCommit();
		}

		public override IPlotArea PlotArea => mapPlotArea;
		protected override void UpdateAreaCore()
		{
			this.mapPlotArea.UpdateArea();
		}
	}
}
