/*
 * Same as DataEntry, except the inherited Initialize receives true instead of false.
 */
using Microsoft.Maui.Graphics;

namespace FennoVan
{
	public class DataEntryRow : DataEntryClass
	{
		public DataEntryRow()
		{
			Initialize(true);
		}
	}
}
