/*
 * Hosts one MapPlotArea that covers this whole area, exposes it as the plot area, and hands area
 * updates to it.
 */
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Core;
using Microsoft.Maui.Layouts;
using Microsoft.Maui;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Maps
{
    internal class MapArea : AreaBase
    {
        private readonly MapPlotArea mapPlotArea;

        internal MapArea(IMaps maps)
        {
            // Child setup is wrapped between BatchBegin and BatchCommit.
            BatchBegin();
            this.mapPlotArea = new MapPlotArea(this, maps);
            // With all flags proportional, bounds (0, 0, 1, 1) make the plot area fill this area's
            // full width and height.
            AbsoluteLayout.SetLayoutBounds(this.mapPlotArea, new Rect(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(this.mapPlotArea, AbsoluteLayoutFlags.All);
            Add(this.mapPlotArea);
            BatchCommit();
        }

        public override IPlotArea PlotArea => this.mapPlotArea;

        protected override void UpdateAreaCore()
        {
            // Updates are delegated entirely to the plot area.
            this.mapPlotArea.UpdateArea();
        }
    }
}
