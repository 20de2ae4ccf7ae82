/*
 * A link row with a hidden text entry in row 2 and a separator in row 3. Tapping the row shows or
 * hides the entry, and the entry's Focused and Completed events are forwarded. The row holds plain
 * text, or, once Value is set, a number kept in DoubleValue alongside the text.
 */
using System;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Devices;

namespace FennoVan
{
	public class LinkEntry : LinkBase
	{
		/// <summary>
		/// NotSet marks text mode, and numeric parsing applies only after Value has stored a
		/// number.
		/// </summary>
		private double DoubleValue = App.ID.NotSet;
		private App.Pages EntryPage;
		private DataEntry EntryLink;
		private string _EntryText = "";
		private bool _IsEntryVisible;

		public LinkEntry() : base()
		{
			double p = 5 * Controls.GetFontSizeFactor();

			EntryLink = new DataEntry { IsVisible = false, WidthPercent = 100, Padding = new Thickness(0, 0, 0, p) };
			EntryLink.Focused += DataEntry_Focused;
			EntryLink.Completed += DataEntry_Completed;

			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			this.Add(EntryLink, 0, 2);

			LineSeparator = new LineSeparator();
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			this.Add(LineSeparator, 0, 3);
		}

		public event EventHandler Completed;
		public event EventHandler Focused;

		public bool IsEntryVisible
		{
			get { return _IsEntryVisible; }
			set
			{
				_IsEntryVisible = value;
				EntryLink.IsVisible = value;
			}
		}

		public double Value
		{
			get { return DoubleValue; }
			set
			{
				// The text is set while DoubleValue still holds the old value, and then the exact
				// number is stored. This way the stored value does not depend on how the text was
				// formatted.
				EntryText = Helper.NumericToString(value, 2, false);
				DoubleValue = value;
			}
		}

		public string EntryText
		{
			get
			{
				// Text the user has typed since the last set wins. Otherwise a numeric row returns
				// the stored number's own string instead of the formatted text.
				if (EntryLink.Text != _EntryText) return EntryLink.Text;
				if (DoubleValue != App.ID.NotSet && Double.TryParse(_EntryText, out _)) return DoubleValue.ToString();
				return EntryLink.Text;
			}
			set
			{
				_EntryText = value.Trim();
				EntryLink.Text = _EntryText;

				// In numeric mode, text that does not parse keeps the previous number.
				if (DoubleValue != App.ID.NotSet)
				{
					double v = DoubleValue;
					if (!Double.TryParse(_EntryText, out DoubleValue))
						DoubleValue = v;
				}

				SetColors();
			}
		}

		public string Placeholder
		{
			get { return EntryLink.Placeholder; }
			set { EntryLink.Placeholder = value; }
		}

		public KeyboardTypes KeyboardType
		{
			set { EntryLink.KeyboardType = value; }
		}

		public double WidthPercent
		{
			get { return EntryLink.WidthPercent; }
			set { EntryLink.WidthPercent = value; }
		}

		public bool ShowSeparator
		{
			get { return LineSeparator.IsVisible; }
			set { LineSeparator.IsVisible = value; }
		}

		public void ClearProperties()
		{
			// The empty string is not null, so the entry's own SetProperties is also called with
			// it.
			SetProperties("", "", "");
		}

		public override void SetProperties(string TitleText, string DescText = "", object EntryData = null)
		{
			base.SetProperties(TitleText, DescText, null);
			if (EntryData != null) EntryLink.SetProperties(EntryData, null, null);

			Close();
		}

		public override void SetColors()
		{
			// Records the page that is current now. Focus and completion events that arrive while
			// a different page is current are dropped.
			EntryPage = App.CurrentAppPage;

			base.SetColors();
		}

		public void Close()
		{
			IsEntryVisible = false;
			LineSeparator.IsVisible = true;
		}

		public void Focus()
		{
			EntryLink.IsVisible = true;
			EntryLink.Focus();
		}

		public override void LinkView_Clicked(object sender, TappedEventArgs e)
		{
			if (!IsEnabled) return;

			if (!IsEntryVisible) EntryLink.IsVisible = !EntryLink.IsVisible;

			base.LinkView_Clicked(sender, e);
		}

		public void DataEntry_Focused(object sender, EventArgs e)
		{
			if (!IsEnabled) return;
			if (EntryPage != App.CurrentAppPage) return;

			if (Focused != null) Focused.Invoke(sender, e);
		}

		public void DataEntry_Completed(object sender, EventArgs e)
		{
			if (!IsEnabled) return;
			if (EntryPage != App.CurrentAppPage) return;

			if (Completed != null) Completed.Invoke(sender, e);
		}
	}
}
