/*
 * Draws a horizontal line as a 2-unit-high BoxView spanning the screen width and coloured from
 * App.Colors.LineSeparator, with a left margin that callers can adjust.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan;

public class LineSeparator : HorizontalStackLayout
{
    #region Constructor

    public LineSeparator()
    {
        Separator = new BoxView
        {
            HeightRequest = 2,
            Color = App.Colors.LineSeparator,
            Margin = new Thickness(-5, 0, 0, 0),
            WidthRequest = App.ScreenSize.Width(),
            HorizontalOptions = new LayoutOptions(LayoutAlignment.Start, true)
        };

        Children.Add(Separator);
    }
    #endregion

    #region Variables

    private BoxView Separator;
    #endregion

    #region Properties

    public double HeightRequest
    {
        // Reports the line's requested height, not the layout's own.
        get { return Separator.HeightRequest; }
    }
    #endregion

    #region Functions

    public void SetProperties(Color LineColor, double LeftMargin = -5)
    {
        // The colour is reread from App.Colors.LineSeparator on each call, so a changed value
        // there is picked up.
        SetColors();

        Separator.Margin = new Thickness(LeftMargin, 0, 0, 0);
    }

    public void SetColors()
    {
        Separator.Color = App.Colors.LineSeparator;
    }
    #endregion
}
