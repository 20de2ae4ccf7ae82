/*
 * Picker made of two labels: an optional title and a tappable box showing the current choice. Add
 * converts each item through Controls.GetPickerName and shows the first one at once. Tapping the
 * box calls Show, which opens App.Alert.ShowPicker over the list; a non-negative result updates
 * the box and raises SelectedIndexChanged, while a negative one raises Clicked. Widths live in
 * _WidthRequest, set either as a size scaled by the font size factor or as a percentage of
 * Controls.RowWidth.
 */
namespace FennoVan;

using System.Collections.Generic;

public class DataPicker : StackLayout
{
	public Label SelectTitle;
	public Label SelectedItem;
	public List<string> PickerList;

	public string Title = "";
	private int _SelectedIndex;
	private TextSizes _TextSize;
	private double _WidthRequest;
	private LayoutOptions _HorizontalOptions = LayoutOptions.Center;
	private TextAlignment _HorizontalTextAlignment = TextAlignment.Center;
	private LayoutOptions _PickerHorizontalOptions = LayoutOptions.Center;

	public delegate void EventHandler(object sender, EventArgs e);
	public event EventHandler Clicked;
	public event EventHandler SelectedIndexChanged;

	public DataPicker()
	{
		SelectTitle = new();
		SelectedItem = new();

		TextSize = Controls.PageTextSize;

		// With a font size factor of 1.2, each vertical side gets 6 units.
		double Padding = 5 * Controls.GetFontSizeFactor();

		Controls.SetRowTitle(SelectTitle, "", TextSize);
		SelectTitle.IsVisible = false;
		SelectTitle.TextColor = App.Colors.TextTitle;
		// Shrinks the title to 85 percent of the row title size, and the box then copies that
		// size.
		SelectTitle.FontSize *= 0.85;
		SelectTitle.Padding = new Thickness(0, Padding, 0, Padding);

		SelectedItem.TextColor = App.Colors.TextData;
		SelectedItem.FontSize = SelectTitle.FontSize;
		SelectedItem.BackgroundColor = App.Colors.EditBackground;
		SelectedItem.HorizontalOptions = _HorizontalOptions;
		SelectedItem.HorizontalTextAlignment = _HorizontalTextAlignment;
		SelectedItem.Padding = new Thickness(0, Padding, 0, Padding);

		var SelectedItem_GestureRecognizer = new TapGestureRecognizer();
		SelectedItem_GestureRecognizer.Tapped += SelectedItem_Clicked;
		SelectedItem.GestureRecognizers.Add(SelectedItem_GestureRecognizer);

		PickerList = new List<string>();
		SetColors();

		Children.Add(SelectTitle);
		Children.Add(SelectedItem);

		var SelectTitle_GestureRecognizer = new TapGestureRecognizer();
		SelectTitle_GestureRecognizer.Tapped += SelectTitle_Clicked;
		SelectTitle.GestureRecognizers.Add(SelectTitle_GestureRecognizer);
	}

	public List<string> Items
	{
		get => PickerList;
	}

	public void Clear()
	{
		PickerList.Clear();
	}

	public int Count
	{
		get
		{
			return PickerList.Count;
		}
	}

	public int SelectedIndex
	{
		get
		{
			return _SelectedIndex;
		}

		set
		{
			// The index is stored even when it is negative or the list is empty; only the shown
			// text is skipped then.
			_SelectedIndex = value;
			if (_SelectedIndex < 0)
			{
				return;
			}
			if (PickerList.Count == 0)
			{
				return;
			}
			SelectedItem.Text = PickerList[_SelectedIndex];
		}
	}

	public LayoutOptions HorizontalOptions
	{
		get { return _HorizontalOptions; }
		set
		{
			_HorizontalOptions = value;
			SelectedItem.HorizontalOptions = _HorizontalOptions;
		}
	}

	public TextAlignment HorizontalTextAlignment
	{
		get { return _HorizontalTextAlignment; }
		set
		{
			_HorizontalTextAlignment = value;
			SelectedItem.HorizontalTextAlignment = _HorizontalTextAlignment;
		}
	}

	public LayoutOptions PickerHorizontalOptions
	{
		get { return _PickerHorizontalOptions; }
		// Only passed to ShowPicker for the popup's layout; it does not move the box.
		set { _PickerHorizontalOptions = value; }
	}

	new public bool IsVisible
	{
		get
		{
			return base.IsVisible;
		}
		set
		{
			base.IsVisible = value;
		}
	}

	public TextSizes TextSize
	{
		get
		{
			return _TextSize;
		}
		set
		{
			_TextSize = value;
			// This skips the constructor's 0.85 reduction, so a later TextSize gives both labels
			// the full row title size.
			Controls.SetRowTitle(SelectTitle, "", value);
			SelectedItem.FontSize = SelectTitle.FontSize;
		}
	}

	new public double WidthRequest
	{
		get
		{
			// Divides by the current factor, so a stored 300 with a factor of 1.5 reads as 200.
			return _WidthRequest / Controls.GetFontSizeFactor();
		}

		set
		{
			// Zero is ignored and the previous width kept.
			if (value == 0)
			{
				return;
			}
			_WidthRequest = value * Controls.GetFontSizeFactor();
			SelectedItem.WidthRequest = _WidthRequest;
		}
	}

	public double WidthPercent
	{
		get
		{
			// Reads the stored width as a percentage of the row, whichever setter produced it.
			return _WidthRequest / Controls.RowWidth * 100.0;
		}

		set
		{
			if (value == 0)
			{
				return;
			}
			_WidthRequest = Controls.RowWidth * value / 100.0;
			SelectedItem.WidthRequest = _WidthRequest;
		}
	}

	public void Add(string Item)
	{
		// Empty strings are dropped before conversion.
		if (Item == "")
		{
			return;
		}
		string PickerItem = Controls.GetPickerName(Item);
		// The first item appears in the box straight away, but Add leaves SelectedIndex unchanged.
		if (PickerList.Count == 0)
		{
			SelectedItem.Text = PickerItem;
		}
		PickerList.Add(PickerItem);
	}

	private async void SelectedItem_Clicked(object sender, TappedEventArgs e)
	{
		await Show(sender, e);
	}

	public async Task Show(object sender = null, TappedEventArgs e = null)
	{
		if (!IsEnabled)
		{
			return;
		}
		// With a single item there is nothing to choose, so no popup opens and no event fires.
		if (PickerList.Count == 1)
		{
			return;
		}

		// Written straight to the field, so the SelectedIndex setter's checks are bypassed and a
		// negative result is stored too.
		_SelectedIndex = await App.Alert.ShowPicker(PickerList, Title, _TextSize, _PickerHorizontalOptions);
		if (_SelectedIndex < 0)
		{
			if (Clicked is not null)
			{
				Clicked(sender, e);
			}
			return;
		}
		SelectedItem.Text = PickerList[_SelectedIndex];
		if (SelectedIndexChanged is not null)
		{
			SelectedIndexChanged(sender, e);
		}
	}

	public void SetProperties(string SelectTitle, string SelectText = "")
	{
		// Title is the popup heading given to ShowPicker, separate from the visible title label.
		Title = SelectTitle;
		// An empty SelectText leaves the title label as it was, hidden unless an earlier call
		// showed it.
		if (SelectText != "")
		{
			this.SelectTitle.Text = SelectText;
			this.SelectTitle.IsVisible = true;
		}
		SetColors();
	}

	public void SetColors()
	{
		SelectTitle.TextColor = App.Colors.TextTitle;
		SelectTitle.BackgroundColor = App.Colors.PageBackground;
		SelectedItem.TextColor = App.Colors.TextData;
		SelectedItem.BackgroundColor = App.Colors.EditBackground;
	}

	private void SelectTitle_Clicked(object sender, TappedEventArgs e)
	{
		if (!IsEnabled)
		{
			return;
		}
		if (Clicked is not null)
		{
			Clicked(sender, e);
		}
	}
}
