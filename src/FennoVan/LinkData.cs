/*
 * A link row whose description uses the title's full font size, with a separator in a third row.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
	public class LinkData : LinkBase
	{
		public LinkData()
		{
			DescLabel.FontSize = TitleLabel.FontSize;

			LineSeparator = new LineSeparator();
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			this.Add(LineSeparator, 0, 2);
		}
	}
}
