/*
 * Shows a vertical stack of bordered, tappable rows built from an array of item data, and tracks
 * one row as the current pick. Setting ItemsSource rebuilds every row and attaches a tap gesture
 * to each one that calls DataList_ItemTapped. That handler records the row, moves the highlight
 * from the previous pick unless IgnorePrevious is set, and raises ItemTapped. SelectedItem picks a
 * row by its label text through the same handler. ListItem and PrevListItem are state shared by
 * these paths, and both are reset whenever the items are replaced.
 */
using System;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
    public class PickerList : StackLayout
    {
        private TextSizes _TextSize;
        private Color _ItemColor = App.Colors.TextData;
        public ListItemClass ListItem;
        public ListItemClass PrevListItem;
        public ItemDataClass[] _ItemsSource;
        public event EventHandler ItemTapped;

        public delegate void EventHandler(object sender, System.EventArgs e);

        public PickerList()
        {
            Orientation = StackOrientation.Vertical;
            HorizontalOptions = LayoutOptions.Fill;
            Padding = new Thickness(0, 0, 0, 5);
        }
        /// <summary>
        /// When true, taps and SelectedItem leave PrevListItem and the row colours alone.
        /// </summary>
        public bool IgnorePrevious { get; set; }

        public int Index
        {
            // -1 when nothing is picked.
            get { return ListItem == null ? -1 : ListItem.Data.ParametersIndex; }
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
                // This resizes the label of every item currently in the list.
                foreach (ListItemClass item in this.Children)
                {
                    // Only rows that already exist are resized; rows built later by ItemsSource
                    // keep the Controls.PageTextSize set in their constructor.
                    item.ItemLabel.SetValue(Label.FontSizeProperty, Controls.GetTextSize(value));
                }
            }
        }

        public Color ItemColor
        {
            get
            {
                return _ItemColor;
            }
            set
            {
                _ItemColor = value;
            }
        }

        /// <summary>
        /// Refers to the picked row, not the list, so ListItem must be non-null when this is read
        /// or written.
        /// </summary>
        public Color BackgroundColor
        {
            get { return ListItem.BackgroundColor; }
            set { ListItem.BackgroundColor = value; }
        }

        /// <summary>
        /// Goes through the ItemsSource setter, so the rows, ListItem and PrevListItem are all
        /// reset as well.
        /// </summary>
        public void Clear()
        {
            this.ItemsSource = new ItemDataClass[0];
        }

        public ItemDataClass[] ItemsSource
        {
            get
            {
                return _ItemsSource;
            }
            set
            {
                _ItemsSource = value;
                // Every item is rebuilt from the new array, and the current pick is dropped.
                ListItem = null;
                PrevListItem = null;
                this.Children.Clear();
                // value must not be null; an empty array leaves the list with no rows.
                for (int i = 0; i < _ItemsSource.Length; i++)
                {
                    ListItem = new ListItemClass(_ItemsSource[i]);
                    TapGestureRecognizer gesture = new TapGestureRecognizer();
                    gesture.Tapped += DataList_ItemTapped;
                    ListItem.GestureRecognizers.Add(gesture);
                    this.Children.Add(ListItem);
                }
                // ListItem was used as the loop variable, so it is cleared here; otherwise the
                // last row would look picked and Index would return its ParametersIndex.
                ListItem = null;
            }
        }
        /// <summary>
        /// Name becomes the row's label text and is what SelectedItem matches on; IsInDash and
        /// IsSelected choose the row's starting colour; ParametersIndex is what Index returns.
        /// </summary>
        public class ItemDataClass
        {
            public int ListIndex;
            public int ParametersIndex;
            public string Name;
            public long GaugeId;
            public double ZOrder;
            public bool IsInDash;
            public bool IsSelected;
            public bool IsTemplate;
            public bool IsTPMSGauge;
            public BfVehicleDash.GaugeTypes GaugeType;
            public ItemDataClass()
            {
                Name = "";
                GaugeType = BfVehicleDash.GaugeTypes.None;
            }
        }

        public string SelectedItem
        {
            get
            {
                if (ListItem == null)
                {
                    return "";
                }
                return ListItem.ItemLabel.Text;
            }
            set
            {
                // A matching row is picked by calling the tap handler with null args, which
                // highlights it without raising ItemTapped. Any other value, including null,
                // clears the pick.
                if (value != null)
                {
                    foreach (ListItemClass item in this.Children)
                    {
                        if (item.ItemLabel.Text == value)
                        {
                            // The match is picked only if nothing was picked before. For example,
                            // after "A" is picked, setting "B" finds B but returns with A still
                            // picked, because PrevListItem is A.
                            if ((PrevListItem == null) && (!IgnorePrevious))
                            {
                                DataList_ItemTapped(item, null);
                            }
                            return;
                        }
                    }
                }

                if (!IgnorePrevious)
                {
                    if (PrevListItem != null)
                    {
                        PrevListItem.BackgroundColor = App.Colors.PageBackground;
                    }

                    PrevListItem = null;
                }
                ListItem = null;
            }
        }

        /// <summary>
        /// With no ItemTapped subscriber this returns before recording anything, so taps then
        /// change neither the pick nor the colours.
        /// </summary>
        public void DataList_ItemTapped(object sender, System.EventArgs eventArgs)
        {
            if (ItemTapped == null)
            {
                return;
            }

            ListItem = (ListItemClass)sender;
            if (!IgnorePrevious)
            {
                if (PrevListItem != null)
                {
                    PrevListItem.BackgroundColor = App.Colors.PageBackground;
                }

                PrevListItem = ListItem;
                ListItem.BackgroundColor = App.Colors.ListItemSelected;
            }
            // Null args mark a pick made through SelectedItem, which updates the state and
            // highlight but does not notify subscribers.
            if (eventArgs != null)
            {
                 ItemTapped(ListItem, eventArgs);
            }
        }
        /// <summary>
        /// One bordered row wrapping a single label; its data is kept in Data for Index and for
        /// callers of ItemTapped.
        /// </summary>
        public class ListItemClass : Border
        {
            public Label ItemLabel;
            public ItemDataClass Data;

            public ListItemClass(ItemDataClass ItemData = null)
            {
                ItemLabel = new Label();
                Controls.SetControl(ItemLabel, "", Controls.PageTextSize, 1, 0, 0);
                ItemLabel.TextColor = App.Colors.TextTitle;

                if (ItemData == null)
                {
                    ItemData = new ItemDataClass();
                }
                Data = ItemData;

                ItemLabel.Text = ItemData.Name;
                this.Stroke = Microsoft.Maui.Graphics.Colors.Black;
                this.StrokeThickness = 0.5;
                this.Padding = new Thickness(15, 15, 5, 15);
                this.Margin = new Thickness(0, 5, 10, 0);
                this.VerticalOptions = LayoutOptions.Fill;
                this.HorizontalOptions = LayoutOptions.Fill;
                this.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = new Microsoft.Maui.CornerRadius(2, 2, 2, 2)
                };

                // An in-dash selected item gets ListItemSelected, an in-dash unselected item gets
                // ListItemInDash, and any item not in the dash gets ListItemNotInDash.
                if (ItemData.IsInDash)
                {
                    if (ItemData.IsSelected)
                    {
                        this.BackgroundColor = App.Colors.ListItemSelected;
                    }
                    else
                    {
                        this.BackgroundColor = App.Colors.ListItemInDash;
                    }
                }
                else
                {
                    this.BackgroundColor = App.Colors.ListItemNotInDash;
                }
                this.Content = ItemLabel;
            }
            /// <summary>
            /// Hides Border's colour so that setting a row's colour also paints its label. The
            /// picker's highlight changes go through this because ListItem is typed as
            /// ListItemClass. ItemLabel is created at the top of the constructor, before any colour
            /// is set here.
            /// </summary>
            public new Color BackgroundColor
            {
                get { return base.BackgroundColor; }
                set { base.BackgroundColor = value; ItemLabel.BackgroundColor = value; }
            }
        }
    }
}
