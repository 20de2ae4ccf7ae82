/*
 * Defines reusable .NET MAUI building blocks for data pages: an editable entry with optional
 * prefix and suffix labels, a tappable label with title and title-row variants, and a read-only
 * prefix, text and suffix row with an optional separator line. Each control keeps its own copies
 * of prefix, suffix, size and colour values and pushes them into child Label or Entry views.
 * Widths are given as a percentage of Controls.RowWidth, and fonts come from Controls.GetTextSize.
 * Most setters end by calling a SetColors method that reapplies the App.Colors palette, so colours
 * assigned directly can be replaced on the next text, prefix or suffix change. DataEntryClass
 * needs Initialize before any other member, because its Entry is created there rather than in the
 * constructor.
 */
using CommunityToolkit.Maui.Core.Platform;

namespace FennoVan
{

    /// <summary>
    /// Data entry control
    /// </summary>
    public class DataEntryClass : StackLayout
    //-------------------------------------------------------------------------
    {
        //---------------------------------------------------------------------
        App.Pages EntryPage;
        /// <summary>
        /// Chosen in Initialize. True lays prefix, entry and suffix side by side and stops
        /// IsVisible from moving focus; false stacks them vertically. EntryPage, declared above, is
        /// captured by SetColors and compared with App.CurrentAppPage in the focus handlers.
        /// </summary>
        private bool IsDataRow;
        //---------------------------------------------------------------------

        public Entry DataEntry;

        /// <summary>
        /// Created lazily by the Prefix, PrefixWidthPercent or SetPrefix setters, but only
        /// SetPrefix inserts it into DataLayout, at the front.
        /// </summary>
        Label PrefixLabel;
        /// <summary>
        /// Created lazily by the Suffix, SuffixWidthPercent or SetSuffix setters, but only
        /// SetSuffix appends it to DataLayout, after the entry.
        /// </summary>
        Label SuffixLabel;

        /// <summary>
        /// Inner stack holding prefix, entry and suffix in that order. Initialize sets its
        /// orientation, and it is the only direct child of this control.
        /// </summary>
        StackLayout DataLayout;

        /// <summary>
        /// Last text written through the Text setter, trimmed. The Text getter compares it with
        /// DataEntry.Text to tell whether the field has been edited since.
        /// </summary>
        private string _Text = "";
        private string _Prefix = "";
        private string _Suffix = "";
        /// <summary>
        /// FontSize and TextSize both write DataEntry.FontSize, but only FontSize also updates the
        /// prefix and suffix labels. Whichever is set last wins for the entry.
        /// </summary>
        private TextSizes _FontSize;
        private TextSizes _TextSize;

        /// <summary>
        /// Backing stores for the width percentages. They are public fields, so writing them
        /// directly skips resizing the labels.
        /// </summary>
        public double _PrefixWidthPercent;
        public double _SuffixWidthPercent;

        /// <summary>
        /// Numeric value behind the text, or the App.ID.NotSet sentinel until Value or a numeric
        /// SetProperties call assigns it. The Text setter only reparses the text once this has left
        /// the sentinel.
        /// </summary>
        private double DoubleValue = App.ID.NotSet;


        /// <summary>
        /// Constructor
        /// </summary>
        public DataEntryClass()
        //---------------------------------------------------------------------
        {

        }

        /// <summary>
        /// Builds the inner Entry and layout. It must run before any property that touches
        /// DataEntry, since the constructor leaves DataEntry null.
        /// </summary>
        public void Initialize(bool IsDataRow = false)
        //---------------------------------------------------------------------
        {
            this.IsDataRow = IsDataRow;
            HorizontalOptions = LayoutOptions.Start;

            DataEntry = new Entry { Text = "" };
            // Set after DataEntry exists, because the TextSize setter writes DataEntry.FontSize.
            TextSize = Controls.PageTextSize;

            // Entry events go through the handlers below, which filter them and re-raise this
            // control's own Focused, Completed and TextChanged events.
            DataEntry.Focused += DataEntry_Focused;
            DataEntry.Unfocused += DataEntry_Unfocused;
            DataEntry.Completed += DataEntry_Completed;
            DataEntry.TextChanged += DataEntry_TextChanged;
            DataEntry.TextColor = App.Colors.EditForeground;
            DataEntry.BackgroundColor = App.Colors.EditBackground;
            DataEntry.HorizontalOptions = LayoutOptions.Start;
            DataEntry.HorizontalTextAlignment = TextAlignment.Start;
            DataEntry.VerticalOptions = LayoutOptions.Center;
            DataEntry.VerticalTextAlignment = TextAlignment.Center;

            DataLayout = new StackLayout();

            // Data rows put prefix, entry and suffix on one horizontal line; otherwise they are
            // stacked vertically.
            if (IsDataRow) {
                DataLayout.Orientation = StackOrientation.Horizontal;
                DataLayout.VerticalOptions = LayoutOptions.Center;
            }
            else {
                // In the stacked layout the entry spans the full row width, and the prefix label
                // is pre-created at full width. A later SetPrefix therefore keeps that width
                // instead of the default and gives the prefix no right padding.
                WidthPercent = 100;
                PrefixWidthPercent = 100;
                DataLayout.Orientation = StackOrientation.Vertical;
                DataLayout.HorizontalOptions = LayoutOptions.Start;
            }
           
            DataLayout.Children.Add(DataEntry);
            // Clearing first keeps DataLayout as the only child even if Initialize runs a second
            // time.
            Children.Clear();
            Children.Add(DataLayout);
        }

        /// <summary>
        /// Support for setting the text from a numeric value
        /// </summary>
        public double Value
        //---------------------------------------------------------------------
        {
            // Returns the stored number, not a parse of the visible text, so typed edits are not
            // reflected here. NotSet means no number was ever assigned.
            get
            {
                return DoubleValue;
            }

            set
            {
                // Text is written first and DoubleValue afterwards, so DoubleValue ends up equal
                // to value itself rather than to the number parsed back from the formatted string.
                Text = Helper.NumericToString(value);
                DoubleValue = value;
            }
        }

        /// <summary>
        /// The text value of the entry
        /// </summary>
        public string Text
        //-------------------------------------------------------------------------
        {
            get
            {
                // A difference means the field was changed since the last Text set, so the live
                // entry text wins.
                if (DataEntry.Text != _Text)
                    return DataEntry.Text;

                // Unchanged numeric text is reported through DoubleValue.ToString(), which uses
                // the current culture's default format rather than Helper.NumericToString. For
                // example, after Value = 2, if the stored text parses, this returns "2".
                if (DoubleValue != App.ID.NotSet && double.TryParse(_Text, out _))
                    return DoubleValue.ToString();

                return DataEntry.Text;
            }

            set
            {
                // The value must not be null, as Trim is called on it. Setting " 12 " stores and
                // shows "12", so the getter's comparison sees the trimmed text.
                _Text = value.Trim();
                DataEntry.Text = _Text;

                // Once a number has been stored, it is kept in step with numeric text. With
                // DoubleValue 5, Text = "7.5" gives 7.5. Text = "abc" leaves 5, because the failed
                // TryParse zeroes the out value and the saved copy is then restored.
                if (DoubleValue != App.ID.NotSet)
                {
                    double d = DoubleValue;
                    if (!double.TryParse(_Text, out DoubleValue))
                        DoubleValue = d;
                }

                // Reapplies the palette and records the current page in EntryPage for the focus
                // handlers.
                SetColors();
            }
        }

        /// <summary>
        /// The prefix of the control, typically a descriptive text label to the left of the entry field 
        /// </summary>
        public string Prefix
        //-------------------------------------------------------------------------
        {
            get
            {
                return _Prefix;
            }

            set
            {
                // The label is created here but not placed in the layout; only SetPrefix inserts
                // it.
                if (PrefixLabel == null)
                    PrefixLabel = new Label();

                _Prefix = value;
                PrefixLabel.Text = _Prefix;
                // SetColors colours the label only when the prefix is non-empty, and the label
                // created above ensures it is not null there.
                SetColors();
            }
        }

        /// <summary>
        /// The suffix of the control, text after the entry field 
        /// </summary>
        public string Suffix
        //-------------------------------------------------------------------------
        {
            get
            {
                return _Suffix;
            }

            set
            {
                // Created but not added to the layout; only SetSuffix appends it.
                if (SuffixLabel == null)
                    SuffixLabel = new Label();

                _Suffix = value;
                SuffixLabel.Text = _Suffix;
                SetColors();
            }
        }

        /// <summary>
        /// FONT size of the text data
        /// </summary>
        public TextSizes FontSize
        //-------------------------------------------------------------------------
        {
            get
            {
                return _FontSize;
            }

            set
            {
                _FontSize = value;
                // The prefix and suffix labels follow the entry's font size only if they already
                // exist. Labels created later get the size from SetPrefix or SetSuffix.
                DataEntry.FontSize = Controls.GetTextSize(value);

                if (PrefixLabel != null)
                    PrefixLabel.FontSize = DataEntry.FontSize;

                if (SuffixLabel != null)
                    SuffixLabel.FontSize = DataEntry.FontSize;
            }
        }

        /// <summary>
        /// Size of the text data compared to the standard page size
        /// </summary>
        public TextSizes TextSize
        //-------------------------------------------------------------------------
        {
            get
            {
                return _TextSize;
            }

            set
            {
                _TextSize = value;
                // Unlike FontSize, this leaves the prefix and suffix labels untouched.
                DataEntry.FontSize = Controls.GetTextSize(value);
            }
        }

        /// <summary>
        /// The text colour of the entry
        /// </summary>
        public Color TextColor
        //-------------------------------------------------------------------------
        {
            get
            {
                return DataEntry.TextColor;
            }

            set
            {
                DataEntry.TextColor = value;
            }
        }

        /// <summary>
        /// The type of the keyboard to use for this entry
        /// </summary>
        public KeyboardTypes KeyboardType
        //-------------------------------------------------------------------------
        {
            set
            {
                // Write-only. NumericMinusSign maps to the same Numeric keyboard as Numeric, and
                // any value other than the three listed falls back to Text.
                if (value == KeyboardTypes.Email)
                    DataEntry.Keyboard = Keyboard.Email;
                else if (value == KeyboardTypes.Numeric)
                    DataEntry.Keyboard = Keyboard.Numeric;
                else if (value == KeyboardTypes.NumericMinusSign)
                    DataEntry.Keyboard = Keyboard.Numeric;
                else
                    DataEntry.Keyboard = Keyboard.Text;
            }
        }

        /// <summary>
        /// The width of the entry in per cent of the available window width
        /// </summary>
        public double WidthPercent
        //-------------------------------------------------------------------------
        {
            get
            {
                // Derived from WidthRequest on each read. For example, RowWidth 400 and
                // WidthRequest 100 give 25. Before any width is set, MAUI's default WidthRequest
                // of -1 yields a negative percentage.
                return (DataEntry.WidthRequest / Controls.RowWidth) * 100;
            }

            set
            {
                // Zero or negative percentages are ignored and leave the current width. For
                // example, 50 on a 360-wide row requests 180.
                if (value > 0)
                    DataEntry.WidthRequest = Controls.RowWidth * value / 100;
            }
        }

        /// <summary>
        /// The width of the prefix in per cent of the available window width
        /// </summary>
        public double PrefixWidthPercent
        //-------------------------------------------------------------------------
        {
            get
            {
                return _PrefixWidthPercent;
            }

            set
            {
                // The percentage is stored even when it is not positive, but only a positive one
                // resizes the label. A later SetPrefix applies the default width only while this
                // value stays 0.
                _PrefixWidthPercent = value;

                if (value > 0) {
                    if (PrefixLabel == null)
                        PrefixLabel = new Label();

                    // Uses Controls.RowWidth at the time of the call; this class does not
                    // recompute the width later.
                    PrefixLabel.WidthRequest = Controls.RowWidth * value / 100;
                }
            }
        }

        /// <summary>
        /// The width of the suffix in per cent of the available window width
        /// </summary>
        public double SuffixWidthPercent
        //-------------------------------------------------------------------------
        {
            get
            {
                return _SuffixWidthPercent;
            }

            set
            {
                // Unlike the prefix, no default suffix width is ever applied. Zero leaves the
                // label at its natural width.
                _SuffixWidthPercent = value;

                if (value > 0) {
                    if (SuffixLabel == null)
                        SuffixLabel = new Label();

                    SuffixLabel.WidthRequest = Controls.RowWidth * value / 100;
                }
            }
        }

        /// <summary>
        /// The placeholder of the entry
        /// </summary>
        public string Placeholder
        //-------------------------------------------------------------------------
        {
            get
            {
                return DataEntry.Placeholder;
            }

            set
            {
                DataEntry.Placeholder = value;
            }
        }

        /// <summary>
        /// Is the control visible
        /// </summary>
        public new bool IsVisible
        //-------------------------------------------------------------------------
        {
            // Declared new, so this logic runs only when the control is accessed as
            // DataEntryClass. A reference typed as StackLayout sets the base property directly.
            get
            {
                return base.IsVisible;
            }

            set
            {
                // The early return avoids re-focusing, or hiding the keyboard again, when
                // visibility is set to its current value.
                if (base.IsVisible == value)
                    return;

                base.IsVisible = value;

                // Becoming visible focuses the entry only in the stacked layout; data rows do not
                // take focus.
                if (base.IsVisible) {
                    if (!IsDataRow) {
                        DataEntry.Focus();
                    }
                }
                else {
                    // Hides the soft keyboard through the CommunityToolkit extension; the returned
                    // task is not awaited.
                    DataEntry.HideKeyboardAsync(CancellationToken.None);
                }
            }
        }

        /// <summary>
        /// Is the control enabled
        /// </summary>
        public new bool IsEnabled
        //-------------------------------------------------------------------------
        {
            get
            {
                // Enablement lives on the inner Entry, not on this layout. The focus and unfocus
                // handlers read it through this property.
                return DataEntry.IsEnabled;
            }

            set
            {
                DataEntry.IsEnabled = value;

                // Dimming to half opacity is the only visual sign of the disabled state.
                if (value)
                    DataEntry.Opacity = 1;
                else
                    DataEntry.Opacity = 0.5;
            }
        }

        /// <summary>
        /// Show the keyboard
        /// </summary>
        public void ShowKeyboard()
        //----------------------------------------------------------------------------
        {
            // The keyboard request is started but not awaited, so callers cannot tell when or
            // whether the keyboard appeared.
            DataEntry.ShowKeyboardAsync(CancellationToken.None);
        }

        /// <summary>
        /// Hide the keyboard
        /// </summary>
        public void HideKeyboard()
        //----------------------------------------------------------------------------
        {
            // Same unawaited pattern as ShowKeyboard.
            DataEntry.HideKeyboardAsync(CancellationToken.None);
        }

        /// <summary>
        /// Set the prefix
        /// </summary>
        public new void SetPrefix(string Text, double PrefixWidthPercent = 0)
        //-------------------------------------------------------------------------
        {
            // Creates the label if needed and sets its text. It then copies the entry's font and
            // alignment so prefix and entry line up, sizes the label, and finally inserts it
            // before the entry.
            if (PrefixLabel == null)
                PrefixLabel = new Label();

            Prefix = Text;
            SetColors();

            PrefixLabel.FontSize = DataEntry.FontSize;
            PrefixLabel.HorizontalOptions = DataEntry.HorizontalOptions;
            PrefixLabel.HorizontalTextAlignment = DataEntry.HorizontalTextAlignment;
            PrefixLabel.VerticalOptions = DataEntry.VerticalOptions;
            PrefixLabel.VerticalTextAlignment = DataEntry.VerticalTextAlignment;
            Controls.SetRowTitle(PrefixLabel, Text, TextSize);

            // A free-width prefix gets 10 units of right padding to separate it from the entry. A
            // prefix with an explicit width already reserves space, so it gets none. The test
            // reads a width set by earlier calls or Initialize, before this call sets one.
            int p = 10;
            if (PrefixLabel.WidthRequest > 0)
                p = 0;
            PrefixLabel.Padding = new Thickness(0, 0, p, 0);

            // An explicit width always wins. Otherwise Controls.PrefixWidthPercent is applied only
            // if no width was set before; for example, a stacked layout keeps the 100 set in
            // Initialize.
            if (PrefixWidthPercent > 0)
                this.PrefixWidthPercent = PrefixWidthPercent;
            else if (this.PrefixWidthPercent == 0)
                this.PrefixWidthPercent = Controls.PrefixWidthPercent;

            // The Contains check makes repeated calls update the label in place instead of
            // inserting it twice. Index 0 keeps it ahead of the entry.
            if (!DataLayout.Children.Contains(PrefixLabel))
                DataLayout.Children.Insert(0, PrefixLabel);
        }

        /// <summary>
        /// Set the suffix
        /// </summary>
        public new void SetSuffix(string Text, double SuffixWidthPercent = 0)
        //-------------------------------------------------------------------------
        {
            // Mirrors SetPrefix, but uses fixed start and center alignment, left padding and no
            // default width, and appends the label after the entry.
            if (SuffixLabel == null)
                SuffixLabel = new Label();

            Suffix = Text;
            SuffixLabel.FontSize = DataEntry.FontSize;
            SuffixLabel.HorizontalOptions = LayoutOptions.Start;
            SuffixLabel.HorizontalTextAlignment = TextAlignment.Start;
            SuffixLabel.VerticalOptions = LayoutOptions.Center;
            SuffixLabel.VerticalTextAlignment = TextAlignment.Center;
            // This yellow background lasts only while the suffix is empty. SetColors below
            // replaces it with the page background for any non-empty suffix.
            SuffixLabel.BackgroundColor = Colors.Yellow;
            Controls.SetRowTitle(SuffixLabel, Text, TextSize);
            SetColors();

            SuffixLabel.Padding = new Thickness(10, 0, 0, 0);

            if (SuffixWidthPercent > 0)
                this.SuffixWidthPercent = SuffixWidthPercent;

            // Appended once, at the end, so it follows the entry.
            if (!DataLayout.Children.Contains(SuffixLabel))
                DataLayout.Children.Add(SuffixLabel);
        }

        /// <summary>
        /// Set the text, optionally the prefix and the suffix
        /// </summary>
        public void SetProperties(object DataValue, string Prefix = null, string Suffix = null)
        //-------------------------------------------------------------------------
        {
            // DataValue must not be null, since ToString is called on it. The string overload then
            // decides whether the value is numeric.
            SetProperties(DataValue.ToString(), Prefix, Suffix);
        }

        /// <summary>
        /// Set the properties
        /// </summary>
        public void SetProperties(string DataText, string Prefix = null, string Suffix = null)
        //-------------------------------------------------------------------------
        {
            double d;

            // TryParse uses the current culture, so "1,5" parses as 1.5 under a comma-decimal
            // culture. Numeric text goes through Value and is reformatted by
            // Helper.NumericToString; other text is stored trimmed.
            if (double.TryParse(DataText, out d))
                Value = d;
            else
                Text = DataText.Trim();

            // Null leaves the prefix unchanged, while an empty string is still passed to
            // SetPrefix.
            if (Prefix != null)
                SetPrefix(Prefix);

            if (Suffix != null)
                SetSuffix(Suffix);

            SetColors();
        }

        /// <summary>
        /// Focus the data entry
        /// </summary>
        public void Focus()
        //-------------------------------------------------------------------------
        {
            DataEntry.Focus();
        }

        /// <summary>
        /// Set the colors of the various parts of the entry
        /// </summary>
        private void SetColors()
        //-------------------------------------------------------------------------
        {
            // Besides colouring, this records the page that is current now. The focus handlers
            // ignore events that arrive while a different page is current.
            this.EntryPage = App.CurrentAppPage;

            DataEntry.TextColor = App.Colors.EditForeground;
            DataEntry.BackgroundColor = App.Colors.EditBackground;

            // The labels are touched only when their text is non-empty. This relies on the setters
            // creating each label before storing its text.
            if (Prefix != "")
            {
                PrefixLabel.TextColor = App.Colors.TextTitle;
                PrefixLabel.BackgroundColor = App.Colors.PageBackground;
            }

            if (Suffix != "")
            {
                SuffixLabel.TextColor = App.Colors.TextTitle;
                SuffixLabel.BackgroundColor = App.Colors.PageBackground;
            }
        }

        /// <summary>
        /// DataText was focused
        /// </summary>
        public void DataEntry_Focused(object? sender, EventArgs e)
        //-------------------------------------------------------------------------
        {
            // Events on a disabled entry, or arriving while a page other than the one captured by
            // SetColors is current, are dropped.
            if (!IsEnabled)
                return;

            if (this.EntryPage != App.CurrentAppPage)
                return;

            // The keyboard is shown only when something listens to Focused, and only after those
            // handlers have run.
            if (Focused != null)
            {
                Focused(sender, e);
                DataEntry.ShowKeyboardAsync(CancellationToken.None);
            }
        }

        /// <summary>
        /// DataText was unfocused
        /// </summary>
        public void DataEntry_Unfocused(object? sender, EventArgs e)
        //-------------------------------------------------------------------------
        {
            if (!IsEnabled)
                return;
            // Loss of focus during page navigation is not treated as completion.
            if (App.IsNavigating)
                return;
            if (this.EntryPage != App.CurrentAppPage)
                return;

            // Completed is raised from loss of focus rather than from the Entry's own Completed,
            // so both Return and tapping elsewhere end up here. The keyboard is hidden before the
            // handlers run.
            if (Completed != null)
            {
                DataEntry.HideKeyboardAsync(CancellationToken.None);
                Completed(sender, e);
            }
        }

        /// <summary>
        /// The text has changed
        /// </summary>
        private void DataEntry_TextChanged(object? sender, TextChangedEventArgs e) 
        //-------------------------------------------------------------------------
        {
            // Forwarded unfiltered. Handlers receive TextChangedEventArgs typed as EventArgs and
            // can cast it to read the old and new text.
            if (TextChanged != null)
                TextChanged(sender, e);
        }

        /// <summary>
        /// Completed was selected
        /// </summary>
        public void DataEntry_Completed(object? sender, EventArgs e)
        //-------------------------------------------------------------------------
        {
            // Return only drops focus. The Unfocused handler then raises this control's Completed,
            // so it fires once per Return rather than twice.
            DataEntry.Unfocus();
        }

        //Events-------------------------------------------------------
        //-------------------------------------------------------------
        public delegate void EventHandler(object sender, EventArgs e);
        /// <summary>
        /// Uses the class's own EventHandler delegate declared above, which shadows
        /// System.EventHandler inside this class.
        /// </summary>
        public event EventHandler? Completed;
        public event EventHandler? TextChanged;
        public event EventHandler? Focused;
    }

    /// <summary>
    /// Data label control
    /// </summary>
    public class DataLabel : Label
        //-------------------------------------------------------------------------
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataLabel() : base()
            //-------------------------------------------------------------------------
        {
            // Sets up the label through Controls.SetControl, then applies the page text size and
            // palette before the alignment and tap handling below.
            Controls.SetControl(this, "", Controls.PageTextSize);
            TextSize = Controls.PageTextSize;
            SetColors();

            // standard justification to the left of the screen
            HorizontalOptions = LayoutOptions.Start;
            HorizontalTextAlignment = TextAlignment.Start;
            VerticalOptions = LayoutOptions.Start;
            VerticalTextAlignment = TextAlignment.Start;

            // add a tap gesture recognizer to respond to taps
            TapGestureRecognizer TapRecognizer1 = new TapGestureRecognizer();
            // Taps go to DataLabel_Clicked, which raises Clicked only while the label is enabled.
            TapRecognizer1.Tapped += DataLabel_Clicked;
            GestureRecognizers.Add(TapRecognizer1);
        }

        /// <summary>
        /// Holds the last colour given to the TextColor setter. SetColors writes base.TextColor
        /// directly, so the getter does not reflect palette colours.
        /// </summary>
        private Color _TextColor;
        private TextSizes _TextSize;

        /// <summary>
        /// Wrap the text property to set the row fonts and colors
        /// </summary>
        public new string Text
        //-------------------------------------------------------------------------
        {
            get
            {
                return base.Text;
            }

            set
            {
                // Assigning Text also reapplies the palette colours, replacing any TextColor set
                // earlier.
                SetProperties(value);
            }
        }

        /// <summary>
        /// Text colour of the data
        /// </summary>
        public new Color TextColor
        //-------------------------------------------------------------------------
        {
            get
            {
                return _TextColor;
            }

            set
            {
                _TextColor = value;
                base.TextColor = value;
            }
        }

        /// <summary>
        /// Size of the text data compared to the standard page size
        /// </summary>
        public new TextSizes TextSize
        //-------------------------------------------------------------------------
        {
            get
            {
                return _TextSize;
            }

            set
            {
                _TextSize = value;
                // Maps the size category to a point size through Controls.GetTextSize.
                base.FontSize = Controls.GetTextSize(value);
            }
        }

        /// <summary>
        /// Is the text to be shown in Bold
        /// </summary>
        public new bool IsBold
        //-------------------------------------------------------------------------
        {
            get
            {
                // True only for exactly Bold; Bold combined with Italic reads as false.
                return FontAttributes == FontAttributes.Bold;
            }

            set
            {
                // Turning bold off sets FontAttributes to None, which also removes italic.
                if (value)
                    FontAttributes = FontAttributes.Bold;
                else
                    FontAttributes = FontAttributes.None;
            }
        }

        /// <summary>
        /// Width of the data control in per cent of the page width
        /// </summary>
        public new double WidthPercent
        //-------------------------------------------------------------------------
        {
            get
            {
                // Same percentage formula as DataEntryClass.WidthPercent, applied to the label's
                // own WidthRequest; non-positive values are ignored by the setter.
                return (base.WidthRequest / Controls.RowWidth) * 100;
            }

            set
            {
                if (value > 0)
                    base.WidthRequest = Controls.RowWidth * value / 100;
            }
        }


        /// <summary>
        /// Use this function to set the text and the colours of the control all at once
        /// </summary>
        public void SetProperties(string Text)
        //-------------------------------------------------------------------------
        {
            // Writes the base property directly, because going through the Text property would
            // call back into this method.
            base.Text = Text;
            SetColors();
        }

        /// <summary>
        /// Set the colours of the data row control
        /// </summary>
        public void SetColors()
        //-------------------------------------------------------------------------
        {
            // Always applies App.Colors.TextData on the page background, whatever the TextColor
            // property holds.
            base.TextColor = App.Colors.TextData;
            base.BackgroundColor = App.Colors.PageBackground;
        }

        /// <summary>
        /// Clicked was selected
        /// </summary>
        private void DataLabel_Clicked(object? sender, EventArgs e)
        //----------------------------------------------------------------------------
        {
            // Taps on a disabled label raise nothing.
            if (!IsEnabled)
                return;

            if (Clicked != null)
                Clicked(sender, e);
        }

        //Events-------------------------------------------------------
        //-------------------------------------------------------------
        public delegate void EventHandler(object sender, EventArgs e);
        public event EventHandler? Clicked;
    }

    /// <summary>
    /// Data title control
    /// </summary>
    public class DataTitle : DataLabel
        //-------------------------------------------------------------------------
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataTitle() : base()
            //-------------------------------------------------------------------------
        {
            // Repeats the setup the DataLabel constructor has already done, then switches to bold,
            // centred text.
            Controls.SetControl(this, "", Controls.PageTextSize);
            TextSize = Controls.PageTextSize;
            SetColors();

            FontAttributes = FontAttributes.Bold;

            // standard justification to the center
            HorizontalOptions = LayoutOptions.Center;
            HorizontalTextAlignment = TextAlignment.Center;
            VerticalOptions = LayoutOptions.Center;
            VerticalTextAlignment = TextAlignment.Center;
        }

    }

    /// <summary>
    /// Data title row control
    /// </summary>
    public class DataTitleRow : DataTitle
        //-------------------------------------------------------------------------
    {
        public DataTitleRow() : base()
            //-------------------------------------------------------------------------
        {
            // Undoes the title's bold and horizontal centring while keeping its vertical centring.
            FontAttributes = FontAttributes.None;
            HorizontalOptions = LayoutOptions.Start;
            HorizontalTextAlignment = TextAlignment.Start;
        }

    }

    /// <summary>
    /// Data text control
    /// </summary>
    public class DataText : Grid
    //-------------------------------------------------------------------------
    {
        /// <summary>
        /// Three-column inner grid: prefix in column 0 (Auto), text in column 1 (Star) and suffix
        /// in column 2 (Auto). It sits in row 0 of this grid.
        /// </summary>
        private Grid RowGrid;
        /// <summary>
        /// Created lazily by AddPrefixLabel and null until a prefix or a positive prefix width is
        /// set. The suffix label below works the same way through AddSuffixLabel.
        /// </summary>
        Label PrefixLabel;
        Label TextLabel;
        Label SuffixLabel;

        /// <summary>
        /// Occupies row 1. It stays hidden until Separator is set, and SetColors recolours it once
        /// it exists.
        /// </summary>
        public LineSeparator LineSeparator;

        private string _Prefix = "";
        private string _Suffix = "";

        private TextSizes _TextSize;
        private Color _TextColor;
        private Color _BackgroundColor;

        /// <summary>
        /// Stored for callers; nothing in this class reads it.
        /// </summary>
        private int _Index;

        public double _PrefixWidthPercent;
        public double _SuffixWidthPercent;

        /// <summary>
        /// Constructor
        /// </summary>
        public DataText() : base()
            //-------------------------------------------------------------------------
        {
            // define two rows, one for the top and one for the bottom, and one column
            RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

            // standard justification
            TextLabel = new Label() { Text = "", VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Start };

            // TextSize still holds its default here, so SetControl receives that default. The
            // TextSize assignment that follows then applies the page size.
            Controls.SetControl(TextLabel, "", TextSize);
            // Runs before LineSeparator is created, which is why SetColors checks it for null.
            // Prefix and suffix are still empty, so only the text label is coloured.
            SetColors();
            TextSize = Controls.PageTextSize;

            RowGrid = new Grid();
            RowGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            RowGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            RowGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            RowGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

            // The text goes in the middle, star-sized column, so it takes the space left by prefix
            // and suffix.
            RowGrid.Add(TextLabel, 1, 0);

            Children.Clear();
            // Row 0 holds the label row and row 1 the separator. Both rows are Auto, so the grid
            // is as tall as its content.
            this.Add(RowGrid, 0, 0);
            LineSeparator = new LineSeparator();
            LineSeparator.IsVisible = false;
            this.Add(LineSeparator, 0, 1);

            // add a tap gesture recognizer to respond to taps
            TapGestureRecognizer TapRecognizer1 = new TapGestureRecognizer();
            // Taps anywhere on the grid go to DataText_Clicked.
            TapRecognizer1.Tapped += DataText_Clicked;
            GestureRecognizers.Add(TapRecognizer1);

        }

        /// <summary>
        /// The prefix of the data text control, typically a descriptive text label to the left of the text label
        /// </summary>
        public string Prefix
        //-------------------------------------------------------------------------
        {
            get
            {
                return _Prefix;
            }

            set
            {
                // The backing field is set before the label exists. When there is no label,
                // SetPrefix creates it and re-enters this setter, which then takes the else
                // branch, so the recursion stops after one level.
                _Prefix = value;

                if (PrefixLabel == null)
                    SetPrefix(value);
                else
                    PrefixLabel.Text = value;

                SetColors();
            }
        }

        /// <summary>
        /// The suffix of the data text control, typically a descriptive text label to the right of the text label
        /// </summary>
        public string Suffix
        //-------------------------------------------------------------------------
        {
            get
            {
                return _Suffix;
            }

            set
            {
                // Same one-level re-entry through SetSuffix as the Prefix setter.
                _Suffix = value;

                if (SuffixLabel == null)
                    SetSuffix(value);
                else
                    SuffixLabel.Text = value;

                SetColors();
            }
        }

        /// <summary>
        /// Wrap the text property to set the row fonts and colors
        /// </summary>
        public string Text
        //-------------------------------------------------------------------------
        {
            get
            {
                return TextLabel.Text;
            }

            set
            {
                // Resolves to SetProperties(string, string) with an empty prefix, which leaves any
                // existing prefix untouched and reapplies the colours.
                SetProperties(value, "");
            }
        }

        /// <summary>
        /// Size of the text data compared to the standard page size
        /// </summary>
        public TextSizes TextSize
        //-------------------------------------------------------------------------
        {
            get
            {
                return _TextSize;
            }

            set
            {
                _TextSize = value;
                TextLabel.FontSize = (Controls.GetTextSize(value));
            }
        }

        /// <summary>
        /// Text colour of the data
        /// </summary>
        public Color TextColor
        //-------------------------------------------------------------------------
        {
            get
            {
                return _TextColor;
            }

            set
            {
                // The colour holds only until the next SetColors call, which any Text, Prefix or
                // Suffix change triggers.
                _TextColor = value;
                TextLabel.TextColor = _TextColor;
            }
        }

        /// <summary>
        /// Background colour of the control
        /// </summary>
        public new Color BackgroundColor
        //-------------------------------------------------------------------------
        {
            get
            {
                return _BackgroundColor;
            }

            set
            {
                // Shadows Grid.BackgroundColor: only the labels are coloured, not this grid, and
                // SetColors later resets them to the page background.
                _BackgroundColor = value;
                TextLabel.BackgroundColor = _BackgroundColor;

                // Labels are coloured only when their text is non-empty, so a label holding empty
                // text keeps its old colour.
                if (Prefix != "")
                    PrefixLabel.BackgroundColor = _BackgroundColor;

                if (Suffix != "")
                    SuffixLabel.BackgroundColor = _BackgroundColor;
            }
        }

        /// <summary>
        /// Width of the data text control in per cent of the page width
        /// </summary>
        public double WidthPercent
        //-------------------------------------------------------------------------
        {
            get
            {
                // Same percentage formula as the other WidthPercent properties, applied to the
                // middle text label.
                return (TextLabel.WidthRequest / Controls.RowWidth) * 100;
            }

            set
            {
                if (value > 0)
                    TextLabel.WidthRequest = Controls.RowWidth * value / 100;
            }
        }

        /// <summary>
        /// Index of the grid control, used as an identifier for click events or to find the sender control
        /// </summary>
        public int Index
        //-------------------------------------------------------------------------
        {
            get
            {
                return _Index;
            }

            set
            {
                _Index = value;
            }
        }

        /// <summary>
        /// If set, show a separator under the control
        /// </summary>
        public bool Separator
        //-------------------------------------------------------------------------
        {
            get
            {
                // The separator's visibility is the whole state; no separate field is kept.
                return LineSeparator.IsVisible;
            }

            set
            {
                LineSeparator.IsVisible = value;
            }
        }

        /// <summary>
        /// Creates the prefix label at most once and places it in column 0. Every prefix path calls
        /// this before touching PrefixLabel.
        /// </summary>
        private void AddPrefixLabel()
        {
            if (PrefixLabel == null) {
                PrefixLabel = new Label();
                RowGrid.Add(PrefixLabel, 0, 0);
            }
        }

        public double PrefixWidthPercent
        //-------------------------------------------------------------------------
        {
            get
            {
                return _PrefixWidthPercent;
            }

            set
            {
                _PrefixWidthPercent = value;

                // Non-positive percentages are stored but do not create or resize the label.
                if (value > 0)
                {
                    AddPrefixLabel();
                    PrefixLabel.WidthRequest = Controls.RowWidth * value / 100;
                }
            }
        }

        /// <summary>
        /// Creates the label and stores the text. It then copies the text label's font and
        /// alignment so both line up, and sets padding and width.
        /// </summary>
        public new void SetPrefix(string Text, double PrefixWidthPercent = 0)
        //-------------------------------------------------------------------------
        {
            AddPrefixLabel();

            Prefix = Text;
            SetColors();

            PrefixLabel.FontSize = TextLabel.FontSize;
            PrefixLabel.HorizontalOptions = TextLabel.HorizontalOptions;
            PrefixLabel.HorizontalTextAlignment = TextLabel.HorizontalTextAlignment;
            PrefixLabel.VerticalOptions = TextLabel.VerticalOptions;
            PrefixLabel.VerticalTextAlignment = TextLabel.VerticalTextAlignment;

            // Same padding rule as DataEntryClass.SetPrefix. On a first call WidthRequest still
            // holds the default -1, so the prefix gets the 10-unit right padding.
            int p = 10;
            if (PrefixLabel.WidthRequest > 0)
                p = 0;
            PrefixLabel.Padding = new Thickness(0, 0, p, 0);

            // An explicit width returns early. Otherwise the default Controls.PrefixWidthPercent
            // applies only if no width was stored before, so a second SetPrefix keeps the width
            // from the first.
            if (PrefixWidthPercent > 0)
            {
                this.PrefixWidthPercent = PrefixWidthPercent;
                return;
            }

            if (this.PrefixWidthPercent == 0)
                this.PrefixWidthPercent = Controls.PrefixWidthPercent;
        }

        /// <summary>
        /// Creates the suffix label at most once and places it in column 2, to the right of the
        /// text.
        /// </summary>
        private void AddSuffixLabel()
        {
            if (SuffixLabel == null) {
                SuffixLabel = new Label();
                RowGrid.Add(SuffixLabel, 2, 0);
            }
        }

        public double SuffixWidthPercent
        //-------------------------------------------------------------------------
        {
            get
            {
                return _SuffixWidthPercent;
            }

            set
            {
                _SuffixWidthPercent = value;

                if (value > 0)
                {
                    AddSuffixLabel();
                    SuffixLabel.WidthRequest = Controls.RowWidth * value / 100;
                }
            }
        }

        /// <summary>
        /// Mirrors SetPrefix with start and center alignment, left padding and no default width.
        /// SetRowTitle also receives this control's WidthPercent and WidthRequest.
        /// </summary>
        public new void SetSuffix(string Text, double SuffixWidthPercent = 0)
        //-------------------------------------------------------------------------
        {
            AddSuffixLabel();

            Suffix = Text;
            SuffixLabel.FontSize = TextLabel.FontSize;
            SuffixLabel.HorizontalOptions = LayoutOptions.Start;
            SuffixLabel.HorizontalTextAlignment = TextAlignment.Start;
            SuffixLabel.VerticalOptions = LayoutOptions.Center;
            SuffixLabel.VerticalTextAlignment = TextAlignment.Center;
            Controls.SetRowTitle(SuffixLabel, Text, TextSize, WidthPercent, base.WidthRequest);
            SetColors();

            SuffixLabel.Padding = new Thickness(10, 0, 0, 0);

            // The suffix width changes only when a positive width is given; otherwise the label
            // keeps any earlier width.
            if (SuffixWidthPercent > 0)
                this.SuffixWidthPercent = SuffixWidthPercent;
        }

        /// <summary>
        /// Use this function to set the row properties of the control all at once, optionally the Prefix, and optionally the suffix
        /// </summary>
        public void SetProperties(int DataValue, string Prefix = "", string Suffix = "")
        //-------------------------------------------------------------------------
        {
            // Converts with the current culture. The empty prefix and suffix defaults leave any
            // existing ones unchanged.
            SetProperties(DataValue.ToString(), Prefix, Suffix);
        }

        /// <summary>
        /// Use this function to set the row properties of the control all at once, optionally the Prefix, and optionally the suffix
        /// </summary>
        public void SetProperties(float DataValue, string Prefix = "", string Suffix = "")
        //-------------------------------------------------------------------------
        {
            // float.ToString gives the shortest text that round-trips the float, so 0.1f prints as
            // "0.1".
            SetProperties(DataValue.ToString(), Prefix, Suffix);
        }

        /// <summary>
        /// Use this function to set the row properties of the control all at once, optionally the Prefix, and optionally the suffix
        /// </summary>
        public void SetProperties(double DataValue, string Prefix = "", string Suffix = "")
        //-------------------------------------------------------------------------
        {
            // double.ToString gives the shortest round-trippable text; for example 0.1 shows as
            // "0.1".
            SetProperties(DataValue.ToString(), Prefix, Suffix);
        }

        /// <summary>
        /// Use this function to set the row properties of the control all at once, optionally the Prefix
        /// </summary>
        public void SetProperties(string DataValue, string Prefix)
        //-------------------------------------------------------------------------
        {
            SetProperties(DataValue, Prefix, "");
        }

        /// <summary>
        /// Use this function to set the prefix of the control with an empty text
        /// </summary>
        public void SetProperties(string Prefix)
        //-------------------------------------------------------------------------
        {
            // Clears the text to empty and sets only the prefix, unlike the Text setter, which
            // keeps the prefix.
            SetProperties("", Prefix);
        }

        /// <summary>
        /// Use this function to set the row properties of the control all at once, optionally the Prefix, and optionally the suffix
        /// </summary>
        public void SetProperties(string DataText, string Prefix, string Suffix)
        //-------------------------------------------------------------------------
        {
            // The text is written straight to the label. Empty prefix or suffix arguments keep the
            // current ones, so clearing either needs the Prefix or Suffix setter.
            TextLabel.Text = DataText;

            if (Prefix != "")
                SetPrefix(Prefix);

            if (Suffix != "")
                SetSuffix(Suffix);

            SetColors();
        }

        /// <summary>
        /// Set the colours of the data text control
        /// </summary>
        private void SetColors()
        //-------------------------------------------------------------------------
        {
            // Reapplies App.Colors on every call, overriding TextColor and BackgroundColor values
            // set earlier.
            TextLabel.TextColor = App.Colors.TextData;
            TextLabel.BackgroundColor = App.Colors.PageBackground;

            if (Prefix != "")
            {
                PrefixLabel.TextColor = App.Colors.TextTitle;
                PrefixLabel.BackgroundColor = App.Colors.PageBackground;
            }

            if (Suffix != "")
            {
                SuffixLabel.TextColor = App.Colors.TextTitle;
                SuffixLabel.BackgroundColor = App.Colors.PageBackground;
            }

            // Null only during the constructor, before the separator is created.
            if (LineSeparator != null)
                LineSeparator.SetColors();
        }

        /// <summary>
        /// DataText was clicked
        /// </summary>
        private void DataText_Clicked(object? sender, EventArgs e)
        //----------------------------------------------------------------------------
        {
            // Raised on every tap; unlike DataLabel, there is no IsEnabled check.
            if (Clicked != null)
                Clicked(sender, e);
        }

        //Events-------------------------------------------------------
        //-------------------------------------------------------------
        public delegate void EventHandler(object sender, EventArgs e);
        public event EventHandler? Clicked;
    }
}
