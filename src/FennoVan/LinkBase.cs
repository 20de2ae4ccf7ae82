/*
 * A tappable row built on a one-column grid. The title goes in row 0 and the description in row 1,
 * and the description row is added only when the HideDescriptions setting is off. Subclasses
 * append their own rows from row 2 on. Both labels start hidden and become visible only when given
 * non-empty text. A tap on the grid goes through the virtual LinkView_Clicked and ends in the
 * Clicked event. SetColors is virtual, so subclass overrides already run during this constructor.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
	public class LinkBase : Grid
	{
		public Label TitleLabel;
		public Label DescLabel;
		public LineSeparator LineSeparator;

		private const double RightPadding = 5;
		private double TopBottomPadding;
		private TextSizes _TextSize;

		public delegate void EventHandler(object sender, EventArgs e);
		public event EventHandler Clicked;

		public LinkBase()
		{
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			TitleLabel = new Label { Text = "" };
			DescLabel = new Label { Text = "" };

			TextSize = Controls.PageTextSize;

			TitleLabel.IsVisible = false;
			SetColors();

			TitleLabel.HorizontalOptions = LayoutOptions.Start;
			TitleLabel.HorizontalTextAlignment = TextAlignment.Start;
			TitleLabel.VerticalOptions = LayoutOptions.Center;
			TitleLabel.VerticalTextAlignment = TextAlignment.Center;

			// Vertical padding scales with the font size factor: a factor of 1.2 gives 6.
			TopBottomPadding = RightPadding * Controls.GetFontSizeFactor();

			TitleLabel.Padding = new Thickness(0, TopBottomPadding, RightPadding, 0);
			Children.Clear();
			this.Add(TitleLabel, 0, 0);

			DescLabel.IsVisible = false;
			DescLabel.HorizontalOptions = LayoutOptions.Start;
			DescLabel.HorizontalTextAlignment = TextAlignment.Start;
			DescLabel.VerticalTextAlignment = TextAlignment.Center;
			DescLabel.Margin = new Thickness(0, TopBottomPadding, 0, TopBottomPadding);
			DescLabel.Padding = new Thickness(0, 0, RightPadding, 0);

			if (!App.Settings.Data.HideDescriptions)
				this.Add(DescLabel, 0, 1);

			var TapGestureRecognizer = new TapGestureRecognizer();
			TapGestureRecognizer.Tapped += LinkView_Clicked;
			this.GestureRecognizers.Add(TapGestureRecognizer);
		}

		public string Title
		{
			get { return TitleLabel.Text; }
			set
			{
				// An empty title is ignored, so the previous text and visibility stay.
				if (value != "")
				{
					TitleLabel.Text = value;
					TitleLabel.IsVisible = true;
					SetColors();
				}
			}
		}

		public string Description
		{
			get { return DescLabel.Text; }
			set
			{
				// An empty description leaves the label hidden and only changes its inner vertical
				// padding.
				if (value != "")
				{
					DescLabel.Text = value;
					DescLabel.IsVisible = true;
					SetColors();
				}
				else DescLabel.Padding = new Thickness(0, TopBottomPadding, RightPadding, TopBottomPadding);
			}
		}

		public TextSizes TextSize
		{
			get { return _TextSize; }
			set
			{
				_TextSize = value;
				TitleLabel.FontSize = Controls.GetTextSize(value);
				// Description text is 85% of the title size, so 20 becomes 17.
				DescLabel.FontSize = TitleLabel.FontSize * 0.85;
			}
		}

		public new bool IsEnabled
		{
			// Reports enabled when any of the grid or its two labels is enabled.
			get { return base.IsEnabled || TitleLabel.IsEnabled || DescLabel.IsEnabled; }
			set
			{
				base.IsEnabled = value;
				TitleLabel.IsEnabled = base.IsEnabled;
				DescLabel.IsEnabled = base.IsEnabled;

				// Disabled rows are dimmed to 75% opacity rather than hidden.
				if (value) base.Opacity = 1.0;
				else base.Opacity = 0.75;
				TitleLabel.Opacity = base.Opacity;
				DescLabel.Opacity = base.Opacity;
			}
		}

		public TextAlignment HorizontalTextAlignment
		{
			get { return TitleLabel.HorizontalTextAlignment; }
			set { TitleLabel.HorizontalTextAlignment = value; }
		}

		public LayoutOptions TitleHorizontalOptions
		{
			get { return TitleLabel.HorizontalOptions; }
			set { TitleLabel.HorizontalOptions = value; }
		}

		public virtual void SetProperties(string TitleText, string DescText = "", object EntryData = null)
		{
			Title = TitleText;
			Description = DescText;

			SetColors();
		}

		public virtual void SetColors()
		{
			TitleLabel.TextColor = App.Colors.TextTitle;
			TitleLabel.BackgroundColor = App.Colors.PageBackground;

			DescLabel.TextColor = App.Colors.TextData;
			DescLabel.BackgroundColor = App.Colors.PageBackground;

			if (LineSeparator != null)
				LineSeparator.SetColors();
		}

		public virtual void LinkView_Clicked(object sender, TappedEventArgs e)
		{
			if (!IsEnabled) return;

			// The returned task is not awaited. With false, it raises Clicked without disabling
			// the page.
			LinkView_Clicked(sender, e, false);
		}

		public async Task LinkView_Clicked(object sender, TappedEventArgs e, bool IsDisablePage)
		{
			// The page is disabled before subscribers run, so Clicked handlers see it already
			// disabled.
			if (IsDisablePage) await App.DisablePage(null);

			if (Clicked != null) Clicked.Invoke(sender, e);
		}
	}
}
