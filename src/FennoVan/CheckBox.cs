/*
 * Wraps a MAUI check box in a grid that adds a title label, an optional description, an optional
 * prefix label and a line separator, sized and coloured from the shared Controls and App settings.
 * Initialize must run first, because it creates the labels and the inner grid that the properties
 * and handlers touch; the derived classes call it from their constructors with a layout choice.
 * Taps on the grid or its labels flip the inner box, and its CheckedChanged handler forwards user
 * changes as the Checked event on the main thread. Changes made through IsChecked are swallowed by
 * the IgnoreChecked flag, so code can set the state without raising Checked.
 */
namespace FennoVan
{
    public class CheckBox : Grid
    {
        /// <summary>
        /// Shadows System.EventHandler within this class; the sender passed to Checked is the inner
        /// MAUI check box, not this wrapper.
        /// </summary>
        public delegate void EventHandler(object sender, EventArgs e);
        public event EventHandler Checked;
        /// <summary>
        /// Its IsChecked is the only store of checked state, read by both IsChecked and
        /// IsMauiChecked.
        /// </summary>
        private Microsoft.Maui.Controls.CheckBox MauiCheckBox = new Microsoft.Maui.Controls.CheckBox();
        private double TopPadding;
        private double LeftPadding;
        private double RightPadding;
        private double BottomPadding;
        private double TopPaddingOffset;
        private double TextFontSize;
        private double DescFontSize;
        private Label CheckText;
        private Label CheckDesc;
        private Grid CheckBoxGrid;
        private Label PrefixLabel;
        private LineSeparator LineSeparator;
        private string _Prefix = "";
        /// <summary>
        /// Set by the IsChecked setter when the value really changes, so the CheckedChanged call
        /// that follows is dropped instead of raising Checked; that handler clears it.
        /// </summary>
        private bool IgnoreChecked;
        private int _Index;
        private TextSizes _TextSize;
        private bool _HideSeparator;
        public double _PrefixWidthPercent;

        public CheckBox()
        {

        }

        public void Initialize(bool CheckOnLeft, bool CheckOnRight, bool CheckInRow)
        {
            // Row 0 holds the inner grid; the description and separator rows are added further
            // down, and only in the stacked layouts.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Tapping anywhere on the control, not only on the box, toggles it through
            // CheckBox_Tapped; each label also gets its own recognizer below.
            TapGestureRecognizer gestureRecognizer2 = new TapGestureRecognizer();
            gestureRecognizer2.Tapped += CheckBox_Tapped;
            GestureRecognizers.Add(gestureRecognizer2);
            BottomPadding = 5 * Controls.GetFontSizeFactor();
            Children.Clear();
            MauiCheckBox.IsEnabled = true;
            MauiCheckBox.IsChecked = IsChecked;
            MauiCheckBox.Scale = Controls.GetCheckBoxSizeFactor();
            MauiCheckBox.CheckedChanged += CheckedChanged;
            CheckText = new Label { Text = "" };
            CheckText.HorizontalOptions = LayoutOptions.Start;
            CheckText.HorizontalTextAlignment = TextAlignment.Start;
            CheckText.VerticalOptions = LayoutOptions.Center;
            CheckText.VerticalTextAlignment = TextAlignment.Center;
            TapGestureRecognizer gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += CheckBox_Tapped;
            CheckText.GestureRecognizers.Add(gestureRecognizer);
            CheckText.SizeChanged += OnSizeChanged;
            CheckDesc = new Label { Text = "" };
            CheckDesc.HorizontalOptions = LayoutOptions.Start;
            CheckDesc.HorizontalTextAlignment = TextAlignment.Start;
            CheckDesc.VerticalOptions = LayoutOptions.Center;
            CheckDesc.VerticalTextAlignment = TextAlignment.Center;
            TapGestureRecognizer gestureRecognizer3 = new TapGestureRecognizer();
            gestureRecognizer3.Tapped += CheckBox_Tapped;
            CheckDesc.GestureRecognizers.Add(gestureRecognizer3);
            // In the single-row layout the description gets no bottom padding, since it is never
            // added to this grid.
            if (!CheckInRow)
                CheckDesc.Padding = new Thickness(0, 0, 0, BottomPadding);
            if (App.Settings.Data.HideDescriptions)
                CheckDesc.IsVisible = false;
            // Sets both label font sizes, so it must come after both labels are created.
            TextSize = Controls.PageTextSize;
            SetColors();
            if (CheckOnRight) // Text, CheckRight
            {
                CheckBoxGrid = new Grid
                {
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto) }
                    }
                };
                TopPadding = 5 * Controls.GetFontSizeFactor();
                TopPaddingOffset = -6 * Controls.GetMarginSizeFactor();
                // With all factors at 1 the margin is top 5 - 6 = -1 and bottom 5 - 6 = -1.
                CheckBoxGrid.Margin = new Thickness(0, TopPadding + TopPaddingOffset, 0, BottomPadding + TopPaddingOffset);
                CheckBoxGrid.Add(CheckText, 0, 0);
                CheckBoxGrid.Add(MauiCheckBox, 1, 0);
            }
            else // Prefix, Check, Text
            {
                CheckBoxGrid = new Grid
                {
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                // With factors of 1 the row variant's top margin is 10 - 6 = 4, against -1 for the
                // stacked variant.
                if (CheckInRow)
                    TopPadding = 10;
                else
                    TopPadding = 5;
                TopPadding *= Controls.GetFontSizeFactor();
                // The negative left margin shrinks as the box is scaled up: a size factor of 1
                // gives -5, and 1.4 gives -5 + 2 = -3.
                LeftPadding = -5 + (5 * (Controls.GetCheckBoxSizeFactor() - 1));
                TopPaddingOffset = -6 * Controls.GetMarginSizeFactor();
                CheckBoxGrid.Margin = new Thickness(LeftPadding, TopPadding + TopPaddingOffset, 0, BottomPadding + TopPaddingOffset);
                // The prefix label is placed even while empty; the right-hand layout has no prefix
                // column and leaves PrefixLabel null.
                PrefixLabel = new Label();
                CheckBoxGrid.Add(PrefixLabel, 0, 0);
                CheckBoxGrid.Add(MauiCheckBox, 1, 0);
                CheckBoxGrid.Add(CheckText, 2, 0);
            }
            this.Add(CheckBoxGrid, 0, 0);
            if (!CheckInRow)
            {
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                this.Add(CheckDesc, 0, 1);
                LineSeparator = new LineSeparator();
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
                this.Add(LineSeparator, 0, 2);
            }
        }

        public int Index
        {
            get => _Index;
            set => _Index = value;
        }

        public string Text
        {
            get => CheckText.Text;
            set
            {
                CheckText.Text = value;
                SetColors();
            }
        }

        public string Prefix
        {
            get => _Prefix;
            set
            {
                _Prefix = value;
                // Needs PrefixLabel to exist, which it does after the prefix-column layout,
                // SetPrefix or a positive PrefixWidthPercent.
                PrefixLabel.Text = _Prefix;
                SetColors();
            }
        }

        public Microsoft.Maui.Graphics.Color TextColor
        {
            get => CheckText.TextColor;
            set => CheckText.TextColor = value;
        }

        public TextSizes TextSize
        {
            get => _TextSize;
            set
            {
                _TextSize = value;
                TextFontSize = Controls.GetTextSize(value);
                // The description is 85% of the title size; for example, a title size of 20 gives
                // 17.
                DescFontSize = TextFontSize * 0.85;
                CheckText.FontSize = TextFontSize;
                CheckDesc.FontSize = DescFontSize;
            }
        }

        /// <summary>
        /// Sets the box without setting IgnoreChecked, so a change here passes through
        /// CheckedChanged and can raise Checked; taps use this path.
        /// </summary>
        public bool IsMauiChecked
        {
            get => MauiCheckBox.IsChecked;
            set => MauiCheckBox.IsChecked = value;
        }

        public bool IsChecked
        {
            get => MauiCheckBox.IsChecked;
            set
            {
                // Flags only a real change: an unchanged value raises no CheckedChanged, so a flag
                // set then would swallow the next user toggle.
                IgnoreChecked = !(MauiCheckBox.IsChecked == value);
                MauiCheckBox.IsChecked = value;
            }
        }

        /// <summary>
        /// Hides the inherited IsEnabled, so only calls through a CheckBox reference reach this
        /// logic; a disabled control is dimmed to 75% opacity.
        /// </summary>
        public bool IsEnabled
        {
            set
            {
                if (value)
                    Opacity = 1;
                else
                    Opacity = 0.75;
                CheckBoxGrid.IsEnabled = value;
                CheckText.IsEnabled = value;
                CheckDesc.IsEnabled = value;
                MauiCheckBox.IsEnabled = value;
            }
            get => CheckBoxGrid.IsEnabled;
        }

        public double WidthPercent
        {
            // Converts between a percent of Controls.RowWidth and WidthRequest: a RowWidth of 400
            // at 25 percent gives 100, and the setter ignores values of zero or less.
            get => WidthRequest / Controls.RowWidth * 100;
            set
            {
                if (value > 0)
                    WidthRequest = Controls.RowWidth * value / 100;
            }
        }

        public bool HideSeparator
        {
            get => _HideSeparator;
            set
            {
                _HideSeparator = value;
                // Needs LineSeparator, which only the stacked layouts create.
                LineSeparator.IsVisible = !_HideSeparator;
            }
        }

        public double PrefixWidthPercent
        {
            get => _PrefixWidthPercent;
            set
            {
                // The percent is stored even when it is not positive, but a width is applied only
                // above zero; a label created here is not placed in any grid.
                _PrefixWidthPercent = value;
                if (value > 0)
                {
                    if (PrefixLabel == null)
                        PrefixLabel = new Label();
                    PrefixLabel.WidthRequest = Controls.RowWidth * value / 100;
                }
            }
        }

        /// <summary>
        /// Copies the font size and alignment from CheckText before Controls.SetRowTitle, then pads
        /// the label 5 on top and 10 on the right, or 0 on the right if it already has a width
        /// request. The width is applied last, so on a first call with a percent the right padding
        /// is still 10; with no percent argument and none stored, Controls.PrefixWidthPercent is
        /// used.
        /// </summary>
        public void SetPrefix(string Text, double PrefixWidthPercent = 0)
        {
            if (PrefixLabel == null)
                PrefixLabel = new Label();
            Prefix = Text;
            SetColors();
            PrefixLabel.FontSize = CheckText.FontSize;
            PrefixLabel.HorizontalOptions = CheckText.HorizontalOptions;
            PrefixLabel.HorizontalTextAlignment = CheckText.HorizontalTextAlignment;
            PrefixLabel.VerticalOptions = CheckText.VerticalOptions;
            PrefixLabel.VerticalTextAlignment = CheckText.VerticalTextAlignment;
            Controls.SetRowTitle(PrefixLabel, Text, TextSize, 0, 0);
            // Reuses the TopPadding field; the inner grid's margin was already computed from it,
            // so this does not move the grid.
            TopPadding = 5;
            RightPadding = 10;
            if (PrefixLabel.WidthRequest > 0)
                RightPadding = 0;
            PrefixLabel.Padding = new Thickness(0, TopPadding, RightPadding, 0);
            if (PrefixWidthPercent > 0)
                this.PrefixWidthPercent = PrefixWidthPercent;
            else if (this.PrefixWidthPercent == 0)
                this.PrefixWidthPercent = Controls.PrefixWidthPercent;
        }

        public void SetProperties(string Text)
        {
            SetProperties(Text, "", "");
        }

        public void SetProperties(bool IsChecked, string Text)
        {
            SetProperties(IsChecked, Text, "", "");
        }

        /// <summary>
        /// Goes through the flagged IsChecked setter, so this initial state does not raise Checked.
        /// </summary>
        public void SetProperties(bool IsChecked, string Text, string DescText, string Prefix = "")
        {
            this.IsChecked = IsChecked;
            SetProperties(Text, DescText, Prefix);
        }

        /// <summary>
        /// Empty Text and DescText hide the title; empty Text with a description shows the
        /// description as the title, so "" with "Note" shows Note with no second line; both set
        /// fill both labels. The description is hidden whenever either string is empty, and an
        /// empty Prefix leaves any existing prefix unchanged.
        /// </summary>
        public void SetProperties(string Text, string DescText, string Prefix = "")
        {
            if (Text == "")
            {
                if (DescText == "")
                    CheckText.IsVisible = false;
                else
                    CheckText.Text = DescText;
            }
            else
            {
                CheckText.Text = Text;
                if(DescText != "")
                      CheckDesc.Text = DescText;
            }
            if(Text == "" || DescText == "")
                CheckDesc.IsVisible = false;
            if (Prefix != "")
                SetPrefix(Prefix);
            SetColors();
        }

        /// <summary>
        /// The prefix colours are set only when a prefix exists, and the separator's only when it
        /// was created.
        /// </summary>
        void SetColors()
        {
            CheckText.TextColor = App.Colors.TextTitle;
            CheckText.BackgroundColor = App.Colors.PageBackground;
            CheckDesc.TextColor = App.Colors.TextData;
            CheckDesc.BackgroundColor = App.Colors.PageBackground;
            MauiCheckBox.Color = App.Colors.TextData;
            if (Prefix != "")
            {
                PrefixLabel.TextColor = App.Colors.TextTitle;
                PrefixLabel.BackgroundColor = App.Colors.PageBackground;
            }
            if (LineSeparator != null)
                LineSeparator.SetColors();
        }

        void OnSizeChanged(object sender, EventArgs e)
        {
            // When the title label is exactly as tall as the box, it gets a top margin of 5; this
            // check runs on each size change of CheckText.
            if (MauiCheckBox.Height == CheckText.Height)
            {
                CheckText.Margin = new Thickness(0, 5, 0, 0);
            }
        }

        void CheckBox_Tapped(object sender, EventArgs e)
        {
            // Toggles through IsMauiChecked, so the change counts as a user action and can raise
            // Checked; a disabled control ignores taps.
            if (IsEnabled)
                IsMauiChecked = !IsMauiChecked;
        }


        void CheckedChanged(object sender, EventArgs e)
        {
            // A change made through the IsChecked setter is consumed here once, and the flag is
            // cleared.
            if (IgnoreChecked)
            {
                IgnoreChecked = false;
                return;
            }
            if (!IsEnabled)
                return;
            // Changes made while no page is loaded, or while one is still loading, are not
            // reported.
            if (!App.IsPageLoaded || App.IsPageLoading)
                return;
            // The handler is queued onto the main thread from a pool task, so Checked is raised
            // later rather than inside this call.
            if (Checked != null)
                _ = Task.Run(() => MainThread.BeginInvokeOnMainThread(() =>
                {
                    Checked(sender, e);
                }));
        }
    }
}
