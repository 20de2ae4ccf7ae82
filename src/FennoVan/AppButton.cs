/*
 * A general button that starts invisible and becomes opaque once text is assigned. It tracks its
 * own enabled flag and reapplies the colour scheme through Controls.SetButtonColor whenever the
 * colour or the enabled state changes. Width and height can be given as percentages of the row
 * width and of the standard button height.
 */
using Microsoft.Maui.Controls;

namespace FennoVan;

public class AppButton : Button
{
    #region Constructor

    public AppButton()
    {
        Text = "";
        // This is set after the empty Text assignment above, so the button stays transparent until
        // a caller assigns text.
        Opacity = 0;
        BorderWidth = 2;
        CornerRadius = 8;
        WidthRequest = Const.LayoutAutoSize;
        HeightRequest = Controls.GetButtonHeight();

        FontSize = Controls.GetTextSize(TextSizes.TextButton);

        Margin = new Thickness(5, 0, 5, 0);

        // Copies the base flag into _IsEnabled and applies the initial colours for the default
        // ButtonColors value.
        IsEnabled = base.IsEnabled;
    }
    #endregion

    #region Variables

    private bool _IsEnabled;
    private ButtonColors _Color;
    private double _WidthPercent;
    private double _HeightPercent;
    #endregion

    #region Properties

    public new string Text
    {
        get { return base.Text; }
        set
        {
            base.Text = value;
            base.Opacity = 1;
        }
    }

    public new bool IsEnabled
    {
        get { return _IsEnabled; }
        set
        {
            _IsEnabled = value;

            // The base flag and the colours are both updated here, so the stored field and the
            // rendered state stay in step.
            base.IsEnabled = value; Controls.SetButtonColor(this, _Color, value);
        }
    }

    public bool IsDisabled
    {
        get { return !IsEnabled; }
        set { IsEnabled = !value; }
    }

    public ButtonColors Color
    {
        get { return _Color; }
        set
        {
            _Color = value;

            Controls.SetButtonColor(this, _Color, IsEnabled);
        }
    }

    public double WidthPercent
    {
        get { return _WidthPercent; }
        set
        {
            _WidthPercent = value;

            // With RowWidth 400 and WidthPercent 50, the request is 200.
            WidthRequest = Controls.RowWidth * (_WidthPercent / 100);
        }
    }

    public double HeightPercent
    {
        get { return _HeightPercent; }
        set
        {
            _HeightPercent = value;

            // With HeightPercent 75, the request becomes three quarters of
            // Controls.GetButtonHeight().
            HeightRequest = Controls.GetButtonHeight() * (_HeightPercent / 100);
        }
    }
    #endregion

    #region Functions

    public void SetProperties(string Text)
    {
        this.Text = Text;
    }

    public void SetProperties(string Text, double WidthPercent)
    {
        this.Text = Text;

        this.WidthPercent = WidthPercent;
    }

    public void SetProperties(string Text, ButtonColors Color)
    {
        this.Text = Text;

        this.Color = Color;
    }

    public void SetProperties(string Text, ButtonColors Color, double WidthPercent)
    {
        this.Text = Text;

        this.Color = Color;

        this.WidthPercent = WidthPercent;
    }
    #endregion
}
