/*
 * Builds a title bar with a previous arrow, a centred title and a next arrow, followed by a line
 * separator, and raises PrevClicked or NextClicked when an arrow image is tapped. The constructor
 * sizes both arrows as squares from the shared label height and text size factor, and fixes the
 * two outer grid columns to that size. SetVerticalScroll and SetHorizontalScroll animate the
 * arrows between 90 and 0 degrees of rotation.
 */
namespace FennoVan
{
    public class NextPrev : StackLayout
    {
        public event EventHandler NextClicked;
        public event EventHandler PrevClicked;
        const int VerticalRotation = 90;
        const int HorizontalRotation = 0;
        private Grid TitleGrid;
        private Image NextButton;
        private Image PrevButton;
        private Label TitleLabel;
        private LineSeparator Separator;
        private double ImageHeight;
        private TapGestureRecognizer GestureRecognizer;
        private double TopPadding;
        private double BottomPadding;

        public NextPrev()
        {
            // Both images and both side columns use this size; for example, a label height of 30
            // with a factor of 1.2 gives 36-unit arrows.
            ImageHeight = Controls.LabelHeight * Controls.GetTextSizeFactor();
            PrevButton = new Image
            {
                WidthRequest = ImageHeight,
                HeightRequest = ImageHeight,
                Margin = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Source = "prev.png"
            };
            // Declare the tap gesture recognizer.
            GestureRecognizer = new TapGestureRecognizer();
            // Register event handler for the TapGestureRecognizer.
            GestureRecognizer.Tapped += PrevButton_Clicked;
            // Add the gesture recognizer to the image object.
            PrevButton.GestureRecognizers.Add(GestureRecognizer);
            // The GestureRecognizer field is reassigned below; the first recognizer stays attached
            // to PrevButton, and the field ends up holding the next button's recognizer.
            NextButton = new Image
            {
                WidthRequest = ImageHeight,
                HeightRequest = ImageHeight,
                Margin = new Thickness(0, 0, 5, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Source = "next.png"
            };
            // Declare the tap gesture recognizer.
            GestureRecognizer = new TapGestureRecognizer();
            // Register event handler for the TapGestureRecognizer.
            GestureRecognizer.Tapped += NextButton_Clicked;
            // Add the gesture recognizer to the image object.
            NextButton.GestureRecognizers.Add(GestureRecognizer);
            TitleLabel = new Label();
            Controls.SetControl(TitleLabel, "", TextSizes.TextBody, 1, 0, 0);
            SetColors();
            TitleLabel.BackgroundColor = Colors.Transparent;
            TitleLabel.HorizontalOptions = LayoutOptions.Center;
            TitleLabel.VerticalOptions = LayoutOptions.Center;
            TitleGrid = new Grid
            {
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }
                },
                ColumnDefinitions = {
                    new ColumnDefinition{ Width = new GridLength(0) },
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition{ Width = new GridLength(0) }
                }
            };
            // Fixing the side columns to the arrow size keeps the title centred even when
            // ShowNextButton hides the next arrow.
            TitleGrid.ColumnDefinitions[0].Width = ImageHeight;
            TitleGrid.ColumnDefinitions[2].Width = ImageHeight;
            TitleGrid.Add(PrevButton, 0, 0);
            TitleGrid.Add(TitleLabel, 1, 0);
            TitleGrid.Add(NextButton, 2, 0);
            Separator = new LineSeparator() { Padding = new Thickness(5, 0, 0, 0) };
            Children.Add(TitleGrid);
            Children.Add(Separator);
            TopPadding = 10 * Controls.GetFontSizeFactor();
            BottomPadding = 5 * Controls.GetFontSizeFactor();
            // With a font factor of 1 this gives 10 above and 5 below, values that HeightRequest
            // adds back in.
            Padding = new Thickness(0, TopPadding, 0, BottomPadding);
        }

        public string Text
        {
            get => TitleLabel.Text;
            set => SetProperties(value);
        }

        /// <summary>
        /// Hides the inherited HeightRequest with a read-only sum of padding, separator and arrow
        /// height: with factor 1 and 36-unit arrows it is 10 + separator + 36 + 5. It does not set
        /// the view's requested height.
        /// </summary>
        public double HeightRequest
        {
            get
            {
                return TopPadding + Separator.HeightRequest + PrevButton.HeightRequest + BottomPadding;
            }
        }


        /// <summary>
        /// Colours only the title label; the next Text or SetProperties call resets it to
        /// transparent through SetColors.
        /// </summary>
        public Microsoft.Maui.Graphics.Color BackgroundColor
        {
            set => TitleLabel.BackgroundColor = value;
        }

        public bool ShowNextButton
        {
            set => NextButton.IsVisible = value;
        }


        /// <summary>
        /// Returns early only when the next arrow is already at 90 degrees, since the previous
        /// arrow is not checked. The two rotations run one after the other.
        /// </summary>
        public async Task SetVerticalScroll()
        {
            if (NextButton.Rotation == VerticalRotation)
                return;
            await NextButton.RotateTo(VerticalRotation);
            await PrevButton.RotateTo(VerticalRotation);
        }

        /// <summary>
        /// Same as SetVerticalScroll, returning the arrows to 0 degrees.
        /// </summary>
        public async Task SetHorizontalScroll()
        {
            if (NextButton.Rotation == HorizontalRotation)
                return;
            await NextButton.RotateTo(HorizontalRotation);
            await PrevButton.RotateTo(HorizontalRotation);
        }

        public void SetProperties(string TitleText)
        {
            TitleLabel.Text = TitleText;
            SetColors();
        }

        void SetColors()
        {
            TitleLabel.TextColor = App.Colors.TextTitle;
            TitleLabel.BackgroundColor = Colors.Transparent;
        }

        /// <summary>
        /// Forwards the tap with the image as sender, so a handler must be attached before the
        /// arrow can be tapped.
        /// </summary>
        void NextButton_Clicked(object sender, TappedEventArgs e)
        {
            NextClicked(sender, e);
        }

        void PrevButton_Clicked(object sender, TappedEventArgs e)
        {
            // Same rule as for the next arrow: PrevClicked needs a handler before a tap.
            PrevClicked(sender, e);
        }

    }
}
