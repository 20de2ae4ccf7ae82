// Stands in for Syncfusion.Maui.Core's AreaBase (the layout that holds a control's plot area). Only
// the members the shipped MapArea.cs (src/Syncfusion.Maui.Maps) uses or overrides: PlotArea and
// UpdateAreaCore. As an AbsoluteLayout it lays the plot area out by its layout bounds, and it asks the
// derived area to update whenever a child is added or its size changes, once per batch.
namespace Syncfusion.Maui.Core.Internals
{
	public abstract class AreaBase : AbsoluteLayout
	{
		bool updatePending;

		protected AreaBase()
		{
			BatchCommitted += (sender, e) =>
			{
				if (updatePending)
				{
					updatePending = false;
					UpdateAreaCore();
				}
			};
		}

		public abstract IPlotArea PlotArea { get; }

		protected abstract void UpdateAreaCore();

		protected override void OnChildAdded(Element child)
		{
			base.OnChildAdded(child);
			ScheduleUpdateArea();
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			ScheduleUpdateArea();
		}

		// Inside BatchBegin/BatchCommit the update waits for the commit.
		void ScheduleUpdateArea()
		{
			if (Batched)
			{
				updatePending = true;
			}
			else
			{
				UpdateAreaCore();
			}
		}
	}
}
