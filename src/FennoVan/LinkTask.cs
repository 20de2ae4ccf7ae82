/*
 * A link row with a separator below it. When the row is enabled, a tap awaits App.DisablePage
 * before raising Clicked.
 */
using System;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
	public class LinkTask : LinkBase
	{
		public LinkTask() : base()
		{
			this.LineSeparator = new LineSeparator();
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			this.Add(LineSeparator, 0, 2);
		}

		public async override void LinkView_Clicked(object sender, TappedEventArgs e)
		{
			if (!IsEnabled) return;

			await LinkView_Clicked(sender, e, true);
		}
	}
}
