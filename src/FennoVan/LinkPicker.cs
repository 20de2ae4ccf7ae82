/*
 * A link row with a hidden picker in row 2 and a separator in row 3. Tapping the row toggles the
 * picker, and picker selection changes are forwarded as SelectedIndexChanged.
 */
using System;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
	public class LinkPicker : LinkBase
	{
		public DataPicker Picker;

		public LinkPicker() : base()
		{
			double p = 5 * Controls.GetFontSizeFactor();

			Picker = new DataPicker { IsVisible = false, HorizontalOptions = LayoutOptions.Start, Padding = new Thickness(0, 0, 0, p) };
			Picker.SelectedIndexChanged += Picker_SelectedIndexChanged;

			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			this.Add(Picker, 0, 2);

			LineSeparator = new LineSeparator();
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			this.Add(LineSeparator, 0, 3);
		}

		public event EventHandler SelectedIndexChanged;

		public bool IsPickerVisible
		{
			get { return Picker.IsVisible; }
			set { Picker.IsVisible = value; }
		}

		public double WidthPercent
		{
			get { return Picker.WidthPercent; }
			set { Picker.WidthPercent = value; }
		}

		public override void SetColors()
		{
			base.SetColors();
			// The base constructor calls this override before Picker is created, hence the null
			// check.
			if (Picker != null) Picker.SetColors();
		}

		public void Close()
		{
			Picker.IsVisible = false;
			LineSeparator.IsVisible = true;
		}

		public override void LinkView_Clicked(object sender, TappedEventArgs e)
		{
			// The picker toggles even when the row is disabled, but the base call then stops
			// before raising Clicked.
			Picker.IsVisible = !Picker.IsVisible;

			base.LinkView_Clicked(sender, e);
		}

		public void Picker_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged.Invoke(sender, e);
		}
	}
}
