/*
 * Builds the entry control by calling the inherited Initialize with false.
 */
using Microsoft.Maui.Graphics;

namespace FennoVan
{
	public class DataEntry : DataEntryClass
	{   
		public DataEntry()
		{
			Initialize(false);
		}
	}
}
