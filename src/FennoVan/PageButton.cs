/*
 * A tappable tile that shows a page image above a caption, in a one-column, two-row grid sized
 * from screen density and the image and text size factors. It starts disabled and exposes its
 * TapGestureRecognizer so that callers can attach the tap handler. Hiding works through opacity
 * and blocks later Text and IsEnabled changes until the tile is made visible again.
 */
using Microsoft.Maui.Controls;
using static FennoVan.App;

namespace FennoVan;

public class PageButton : StackLayout
{
    #region Constructor

    public PageButton()
    {
        var ButtonGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(), new RowDefinition() },
            ColumnDefinitions = { new ColumnDefinition() }
        };

        var ImageSize = 50.0;
        var TextHeight = 30.0;

        // Lower-density screens get the larger 70-unit image: with density 2 and both factors at
        // 1, the rows are 70 and 30 units and the column is 100.
        if (ScreenSize.Density < 3)
        {
            ImageSize = 70;
        }

        ImageSize *= Controls.GetImageSizeFactor();
        TextHeight *= Controls.GetTextSizeFactor();

        ButtonGrid.RowDefinitions[0].Height = ImageSize;
        ButtonGrid.RowDefinitions[1].Height = TextHeight;
        // The column is as wide as the image and caption heights combined.
        ButtonGrid.ColumnDefinitions[0].Width = ImageSize + TextHeight;

        PageImage = new Image();

        PageLabel = new Label();
        PageLabel.FontSize = Controls.GetTextSize(TextSizes.PageButton);
        PageLabel.HorizontalOptions = LayoutOptions.Center;

        ButtonGrid.Add(PageImage, 0, 0);
        ButtonGrid.Add(PageLabel, 0, 1);

        Children.Add(ButtonGrid);

        IsEnabled = false;

        // No Tapped handler is attached here.
        TapGesture = new TapGestureRecognizer();
        TapGesture.NumberOfTapsRequired = 1;

        GestureRecognizers.Add(TapGesture);
    }
    #endregion

    #region Variables

    public Image PageImage;
    public Label PageLabel;
    public TapGestureRecognizer TapGesture;

    private App.Pages _Page;
    private string _Text = "";
    private bool _IsVisible = true;
    #endregion

    #region Properties

    public new App.Pages Page
    {
        get { return _Page; }
        set
        {
            _Page = value;

            PageImage.Source = Controls.GetImage(value);
        }
    }

    public new string Text
    {
        get { return _Text; }
        set
        {
            // Text changes are dropped while the tile is hidden.
            if (!_IsVisible)
            {
                return;
            }

            _Text = value;

            PageLabel.Text = value;
        }
    }

    public new bool IsEnabled
    {
        get { return base.IsEnabled; }
        set
        {
            if (!_IsVisible)
            {
                return;
            }

            base.IsEnabled = value;

            PageImage.IsEnabled = base.IsEnabled;
            PageLabel.IsEnabled = base.IsEnabled;

            if (base.IsEnabled)
            {
                base.Opacity = 1;
            }
            else
            {
                base.Opacity = 0.75;
            }

            // The children get the same opacity as the tile: 1 when enabled and 0.75 when
            // disabled.
            PageImage.Opacity = base.Opacity;
            PageLabel.Opacity = base.Opacity;
        }
    }

    public bool IsVisible
    {
        get { return _IsVisible; }
        set
        {
            _IsVisible = value;

            // Only opacity changes, so a hidden tile still takes up its place in the layout.
            if (_IsVisible == true)
            {
                PageLabel.Opacity = 1;
            }
            else
            {
                PageLabel.Opacity = 0;
            }

            PageImage.Opacity = PageLabel.Opacity;

            if (!_IsVisible)
            {
                // Sets Page to None, which swaps the image for the one Controls gives for None,
                // and reapplies the default colours.
                SetProperties(App.Pages.None, "");
            }
        }
    }

    public double Width
    {
        // Only the image width is requested; the grid column width is unchanged.
        set { PageImage.WidthRequest = value; }
    }

    public new Microsoft.Maui.Graphics.Color BackgroundColor
    {
        set { base.BackgroundColor = value; }
    }
    #endregion

    #region Functions

    public void SetProperties(App.Pages Page, string Text)
    {
        this.Page = Page;
        this.Text = Text;
        this.PageLabel.TextColor = App.Colors.PageButton;

        this.BackgroundColor = App.Colors.PageBackground;
    }
    #endregion
}
