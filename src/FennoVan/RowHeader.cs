/*
 * Shows a bold, centred section heading whose font size follows Controls.PageTextSize and whose
 * colours come from App.Colors.
 */
namespace FennoVan
{
    public class RowHeader : StackLayout
    {
        private Label TitleLabel;
        private TextSizes _TextSize;

        public RowHeader()
        {
            TitleLabel = new Label { Text = "" };
            Controls.SetControl(TitleLabel, "", TextSizes.TextBody, 1, 0, 0);
            SetColors();
            // Applied after Controls.SetControl, so the page text size is the last font size set
            // here.
            TextSize = Controls.PageTextSize;
            HorizontalOptions = LayoutOptions.Center;
            TitleLabel.FontAttributes = FontAttributes.Bold;
            TitleLabel.HorizontalOptions = LayoutOptions.Center;
            TitleLabel.HorizontalTextAlignment = TextAlignment.Center;
            TitleLabel.VerticalOptions = LayoutOptions.Start;
            TitleLabel.VerticalTextAlignment = TextAlignment.Start;
            Children.Add(TitleLabel);
        }

        public string Text
        {
            get => TitleLabel.Text;
            set => SetProperties(value);
        }

        public TextSizes TextSize
        {
            get => _TextSize;
            set
            {
                _TextSize = value;
                TitleLabel.FontSize = Controls.GetTextSize(value);
            }
        }

        public FontAttributes FontAttributes
        {
            get => TitleLabel.FontAttributes;
            set => TitleLabel.FontAttributes = value;
        }

        /// <summary>
        /// Each text change reapplies the App.Colors values, so the heading takes the current
        /// colours whenever its text is set.
        /// </summary>
        public void SetProperties(string TitleText)
        {
            TitleLabel.Text = TitleText;
            SetColors();
        }

        void SetColors()
        {
            TitleLabel.TextColor = App.Colors.RowHeader;
            TitleLabel.BackgroundColor = App.Colors.PageBackground;
        }
    }
}
