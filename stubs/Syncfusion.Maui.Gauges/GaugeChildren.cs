// Stand-in for Syncfusion.Maui.Gauges (keeps a gauge part's collections as its logical children):
// only the members this app calls.
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Gauges;

/// <summary>
/// Makes the items of a collection the logical children of their owner, so the view tree under a
/// gauge holds its axes, pointers, ranges and annotations.
/// </summary>
internal static class GaugeChildren
{
	internal static void Track<T>(Element Owner, ObservableCollection<T> Items) where T : Element
	{
		var Added = new List<T>();
		Items.CollectionChanged += (sender, e) =>
		{
			// Clear() reports no old items, so the owner's children are compared with the list itself.
			foreach (var Item in Added.Where(i => !Items.Contains(i)).ToList())
			{
				Added.Remove(Item);
				Owner.RemoveLogicalChild(Item);
			}
			foreach (var Item in Items.Where(i => !Added.Contains(i)).ToList())
			{
				Added.Add(Item);
				Owner.AddLogicalChild(Item);
			}
		};
	}
}
