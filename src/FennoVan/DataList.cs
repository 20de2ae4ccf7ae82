/*
 * Vertical list of tappable labels built from a string array, with single-item selection
 * highlighting. Assigning ItemsSource rebuilds every child from the style fields held at that
 * moment, so TextSize, TextColor, ItemPadding and HorizontalOptions must be set before the items.
 * A tap selects an item, moves the ListItemSelected highlight unless IgnorePrevious is set, and
 * raises ItemTapped; SelectedItem selects by text through the same path without raising the event.
 */
namespace FennoVan;

public class DataList : StackLayout
{
	private TextSizes _TextSize = Controls.PageTextSize;
	private Color _TextColor = App.Colors.TextData;
	private Color _BackgroundColor = App.Colors.PageBackground;
	private Thickness _ItemPadding = new Thickness(0, 0, 0, 0);
	private LayoutOptions _HorizontalOptions = LayoutOptions.Fill;

	public ListItemClass ListItem;
	public ListItemClass PrevListItem;
	public double MaxWidth;
	public bool IgnorePrevious { get; set; }

	// Get selected item Index
	public int Index
	{
		get
		{
			// Gives -1 when nothing is selected, which is also the state after every rebuild.
			return ListItem is null ? -1 : ListItem.Index;
		}
	}

	public DataList()
	{
		Orientation = StackOrientation.Vertical;
		HorizontalOptions = LayoutOptions.Fill;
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
		}
	}

	public Color TextColor
	{
		get
		{
			return _TextColor;
		}
		set
		{
			_TextColor = value;
		}
	}

	public new Color BackgroundColor
	{
		get
		{
			return _BackgroundColor;
		}
		set
		{
			_BackgroundColor = value;
			base.BackgroundColor = _BackgroundColor;
		}
	}

	public Thickness ItemPadding
	{
		get
		{
			return _ItemPadding;
		}
		set
		{
			_ItemPadding = value;
		}
	}

	/// <summary>
	/// Hides the base property: it only records options for items built later and leaves the list's
	/// own layout options untouched.
	/// </summary>
	public LayoutOptions HorizontalOptions
	{
		get { return _HorizontalOptions; }
		set { _HorizontalOptions = value; }
	}

	public void Clear()
	{
		// An empty array removes every child and clears the selection.
		ItemsSource = new string[] { };
	}

	public string[] _ItemsSource;
	public string[] ItemsSource
	{
		get
		{
			return _ItemsSource;
		}
		set
		{
			_ItemsSource = value;
			ListItem = null;
			PrevListItem = null;
			Children.Clear();

			for (int i = 0; i < _ItemsSource.Length; i++)
			{
				ListItem = new ListItemClass();
				ListItem.SizeChanged += ListItem_SizeChanged;
				ListItem.Index = i;
				Controls.SetControl(ListItem, _ItemsSource[i], _TextSize);
				ListItem.TextColor = _TextColor;
				ListItem.BackgroundColor = _BackgroundColor;
				ListItem.HorizontalOptions = _HorizontalOptions;

				var TapGestureRecognizer = new TapGestureRecognizer();
				TapGestureRecognizer.Tapped += DataList_ItemTapped;
				ListItem.GestureRecognizers.Add(TapGestureRecognizer);

				ListItem.Padding = ItemPadding;
				Children.Add(ListItem);
			}
			// ListItem served as the loop's working variable, so it is reset to leave nothing
			// selected.
			ListItem = null;
		}
	}

	public string SelectedItem
	{
		get
		{
			if (ListItem is null)
			{
				return "";
			}
			return ListItem.Text;
		}
		set
		{
			if (value is not null)
			{
				// Every child is cast to ListItemClass, so the list must hold only items it built
				// itself.
				foreach (ListItemClass ListItem in Children)
				{
					if (ListItem.Text == value)
					{
						// A match replaces any earlier selection and its highlight. Null event
						// data keeps ItemTapped from firing.
						if (!IgnorePrevious)
						{
							DataList_ItemTapped(ListItem, null);
						}
						return;
					}
				}
			}
			// A null value or no match clears the selection and, unless IgnorePrevious is set, the
			// highlight.
			if (!IgnorePrevious)
			{
				if (PrevListItem is not null)
				{
					PrevListItem.BackgroundColor = App.Colors.PageBackground;
				}
				PrevListItem = null;
			}
			ListItem = null;
		}
	}

	private void ListItem_SizeChanged(object sender, EventArgs e)
	{
		ListItemClass ListItem = (ListItemClass)sender;
		// MaxWidth only grows and is never reset by a rebuild; for item widths 80, 120 and 100,
		// every item ends up requesting 120.
		MaxWidth = Math.Max(MaxWidth, ListItem.Width);
		for (int i = 0; i < Count; i++)
		{
			ListItem = (ListItemClass)this[i];
			ListItem.WidthRequest = MaxWidth;
		}
		if (SizeChanged is not null)
		{
			// The width is passed as the sender, with null event data.
			SizeChanged(MaxWidth, null);
		}
	}

	public delegate void EventHandler(object sender, EventArgs e);
	public event EventHandler ItemTapped;
	public event EventHandler SizeChanged;

	// List Item Class
	public class ListItemClass : Label
	{
		public int Index { get; set; }
	}

	public void DataList_ItemTapped(object sender, EventArgs eventArgs)
	{
		if (!IsEnabled)
		{
			return;
		}
		// With no ItemTapped subscriber the tap is ignored entirely, so SelectedItem cannot select
		// a match either.
		if (ItemTapped is null)
		{
			return;
		}
		ListItem = (ListItemClass)sender;
		// With IgnorePrevious set, the item is recorded as selected but no highlight changes.
		if (!IgnorePrevious)
		{
			if (PrevListItem is not null)
			{
				PrevListItem.BackgroundColor = App.Colors.PageBackground;
			}
			PrevListItem = ListItem;
			ListItem.BackgroundColor = App.Colors.ListItemSelected;
		}
		if (eventArgs is not null)
		{
			ItemTapped(ListItem, eventArgs);
		}
	}
}
