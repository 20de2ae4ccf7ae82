/*
 * Shows one line of alert text as a prefix label, a tappable underlined link label and a suffix
 * label, laid out in a horizontal row. SetProperties splits the text at the first "http" through
 * ExtractText and removes the link and suffix labels when they come out empty. It then reapplies
 * the fixed link styling. Tapping the link label opens Url through App.OpenBrowser.
 */
using System;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
	public class Hyperlink : StackLayout
	{
		private DataInfo PrefixLabel;
		private DataLink LinkLabel;
		private DataInfo SuffixLabel;
		private string _Url;
		private TextSizes _TextSize;
		private Color _TextColor;
		private Color _BackgroundColor;

		public Hyperlink()
		{
			Orientation = StackOrientation.Horizontal;
			VerticalOptions = LayoutOptions.Fill;
			HorizontalOptions = LayoutOptions.Fill;

			PrefixLabel = new DataInfo();
			LinkLabel = new DataLink();
			SuffixLabel = new DataInfo();

			var TapGestureRecognizer = new TapGestureRecognizer();
			TapGestureRecognizer.Tapped += Hyperlink_Tapped;
			LinkLabel.GestureRecognizers.Add(TapGestureRecognizer);

			Add(PrefixLabel);
			Add(LinkLabel);
			Add(SuffixLabel);

			SetColors();
		}

		public string PrefixText
		{
			get { return PrefixLabel.Text; }
			set { PrefixLabel.Text = value; }
		}

		public string SuffixText
		{
			get { return SuffixLabel.Text; }
			set { SuffixLabel.Text = value; }
		}

		public string LinkText
		{
			get { return LinkLabel.Text; }
			set { LinkLabel.Text = value; }
		}

		public string Url
		{
			get { return _Url; }
			set { _Url = value; }
		}

		public TextSizes TextSize
		{
			get { return _TextSize; }
			set
			{
				_TextSize = value;
				PrefixLabel.FontSize = Controls.GetTextSize(value);
				LinkLabel.FontSize = Controls.GetTextSize(value);
				SuffixLabel.FontSize = Controls.GetTextSize(value);
			}
		}

		public Color TextColor
		{
			get { return _TextColor; }
			set
			{
				// The link label is left out, so it keeps the blue that SetColors gives it.
				_TextColor = value;
				PrefixLabel.TextColor = _TextColor;
				SuffixLabel.TextColor = _TextColor;
			}
		}

		public Color BackgroundColor
		{
			get { return _BackgroundColor; }
			set
			{
				_BackgroundColor = value;
				base.BackgroundColor = _BackgroundColor;
				PrefixLabel.BackgroundColor = _BackgroundColor;
				LinkLabel.BackgroundColor = _BackgroundColor;
				SuffixLabel.BackgroundColor = _BackgroundColor;
			}
		}

		/// <summary>
		/// Call this once per instance, because labels removed here are never added back. SetColors
		/// runs last because the BackgroundColor setter also repaints the link label, and the link
		/// must end up on the page background.
		/// </summary>
		public void SetProperties(string AlertText, Color TextColor = null, Color BackgroundColor = null)
		{
			ExtractText(AlertText);

			if (TextColor != null) this.TextColor = TextColor;
			if (BackgroundColor != null) this.BackgroundColor = BackgroundColor;

			if (LinkText == "") Remove(LinkLabel);
			if (SuffixText == "") Remove(SuffixLabel);

			SetColors();
		}

		private void ExtractText(string AlertText)
		{
			LinkText = "";
			SuffixText = "";
			int i, j, k;

			int p = AlertText.IndexOf("http");
			if (p > 0)
			{
				Url = AlertText.Substring(p, AlertText.Length - p);

				k = Url.IndexOf("\n");
				if (k > 0)
				{
					Url = Url.Substring(0, k);
				}

				SuffixText = AlertText.Substring(p + Url.Length, AlertText.Length - p - Url.Length);
				if (SuffixText.Length > 0)
				{
					j = SuffixText.LastIndexOf("\n");
					SuffixText = SuffixText.Substring(j, SuffixText.Length - j);
				}

				PrefixText = AlertText.Substring(0, p);

				i = PrefixText.LastIndexOf("\n");
				LinkText = PrefixText.Substring(i + 1, PrefixText.Length - i - 1);
				PrefixText = PrefixText.Substring(0, Math.Max(i - 1, 0));
			}
			else
			{
				PrefixText = AlertText;
			}
		}

		private void SetColors()
		{
			LinkLabel.TextColor = Colors.Blue;
			LinkLabel.TextDecorations = TextDecorations.Underline;
			LinkLabel.BackgroundColor = App.Colors.PageBackground;
		}

		private async void Hyperlink_Tapped(object sender, EventArgs e)
		{
			await App.OpenBrowser(Url);
		}
	}
}
