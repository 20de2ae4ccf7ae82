/*
 * A link row that expands and collapses a caller-filled StackLayout in row 2. The separator sits
 * in row 3 and is shown only while the layout is closed.
 */
using System;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
	public class LinkView : LinkBase
	{
		private bool _HideSeparator;
		public StackLayout _ViewLayout = new StackLayout();
		public StackLayout ViewLayout
		{
			get { return _ViewLayout; }
			set { _ViewLayout = value; }
		}

		public LinkView() : base()
		{
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			this.Add(ViewLayout, 0, 2);

			// HideSeparator is still false while the constructor runs, so the separator is always
			// created here.
			if (!HideSeparator)
			{
				LineSeparator = new LineSeparator();
				RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				this.Add(LineSeparator, 0, 3);
			}
		}

		new public bool IsVisible
		{
			get { return base.IsVisible; }
			set
			{
				base.IsVisible = value;
				// Hiding the row also collapses its layout.
				if (!value) Close();
			}
		}

		public bool HideSeparator
		{
			get { return _HideSeparator; }
			set { _HideSeparator = value; }
		}

		public void Open()
		{
			ViewLayout.IsVisible = true;
			LineSeparator.IsVisible = false;
		}

		public void Close()
		{
			ViewLayout.IsVisible = false;
			LineSeparator.IsVisible = true;
		}

		public void Focus(View DataEntry)
		{
			Open();
			DataEntry.Focus();
		}

		public async override void LinkView_Clicked(object sender, TappedEventArgs e)
		{
			if (!IsEnabled) return;

			ViewLayout.IsVisible = !ViewLayout.IsVisible;

			if (!HideSeparator)
				LineSeparator.IsVisible = !ViewLayout.IsVisible;

			// Waits 10 milliseconds after toggling, then raises Clicked through the base handler,
			// which checks IsEnabled again.
			await Helper.SleepAsync(10);
			base.LinkView_Clicked(sender, e);
		}
	}
}
