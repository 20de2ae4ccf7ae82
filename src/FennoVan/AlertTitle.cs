/*
 * Builds a dialog title as a centred label above a separator line, with the label text coloured
 * from App.Colors.TextTitle. Properties expose the label's text, rendered width, padding and
 * background.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan;

public class AlertTitle : StackLayout
{
    #region Constructor

    public AlertTitle()
    {
        TitleLabel = new Label();

        Controls.SetControl(TitleLabel, "", TextSizes.AlertTitle);

        TitleLabel.TextColor = App.Colors.TextTitle;
        TitleLabel.HorizontalOptions = LayoutOptions.Center;
        TitleLabel.VerticalOptions = LayoutOptions.Center;
        TitleLabel.Padding = new Thickness(0, 0, 0, 10);

        var Separator = new LineSeparator();

        // The separator starts 10 units left of its container.
        Separator.SetProperties(App.Colors.TextTitle, -10);

        Children.Add(TitleLabel);
        Children.Add(Separator);

        // Vertical padding scales with the font size factor, so a factor of 1.2 gives 6 units
        // above and below.
        var TitleMargin = 5 * Controls.GetFontSizeFactor();

        Padding = new Thickness(0, TitleMargin, 0, TitleMargin);
    }

    #endregion

    #region Variables

    private Label TitleLabel;
    #endregion

    #region Properties

    public string Text
    {
        get { return TitleLabel.Text; }
        set { TitleLabel.Text = value; }
    }

    public double TitleWidth
    {
        // Reports the laid-out width, so it only has a meaningful value after the label has been
        // measured.
        get { return TitleLabel.Width; }
    }

    public Thickness TitlePadding
    {
        set { TitleLabel.Padding = value; }
    }

    public Color BackgroundColor
    {
        set { TitleLabel.BackgroundColor = value; }
    }

    #endregion

    #region Set Control

    public void SetProperties(string TitleText)
    {
        TitleLabel.Text = TitleText;
    }
    #endregion
}
