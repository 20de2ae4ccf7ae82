/*
 * A MAUI button for alert dialogs that keeps a colour scheme and a width percentage, and reapplies
 * the scheme through Controls.SetButtonColor whenever the colour or the enabled state changes.
 * Each SetProperties overload first sets the text, which also hides the button when that text is
 * empty, and then applies the colour and the width in that order.
 */
using Microsoft.Maui.Controls;

namespace FennoVan;

public class AlertButton : Button
{
    #region Constructor

    public AlertButton()
    {
        Text = "";
        BorderWidth = 2;
        CornerRadius = 6;
        // The button is 90 percent of the standard button height from Controls.
        HeightRequest = Controls.GetButtonHeight() * 0.9;

        FontSize = Controls.GetTextSize(TextSizes.AlertButton);

        Margin = new Thickness(2, 0, 2, 0);

        // _Color still holds the enum's default here, so the default scheme is applied until Color
        // is set.
        Controls.SetButtonColor(this, _Color, IsEnabled);
    }
    #endregion

    #region Variables

    private ButtonColors _Color;
    private double _WidthPercent;
    #endregion

    #region Propoerties

    public new string Text
    {
        get { return base.Text; }
        set
        {
            base.Text = value;
            // Any text assignment makes the button fully opaque.
            base.Opacity = 1;
        }
    }

    public new bool IsEnabled
    {
        get { return base.IsEnabled; }
        set
        {
            base.IsEnabled = value;

            Controls.SetButtonColor(this, _Color, IsEnabled);
        }
    }

    public new bool IsDisabled
    {
        get { return !IsEnabled; }
        set { IsEnabled = !value; }
    }

    public new ButtonColors Color
    {
        get { return _Color; }
        set
        {
            _Color = value;

            Controls.SetButtonColor(this, value, IsEnabled);
        }
    }

    public new double WidthPercent
    {
        get { return _WidthPercent; }
        set
        {
            _WidthPercent = value;

            // Width follows the row width: with RowWidth 400 and WidthPercent 25, the request is
            // 100.
            WidthRequest = Controls.RowWidth * (_WidthPercent / 100);
        }
    }
    #endregion

    #region Functions

    public void SetProperties(string Text)
    {
        this.Text = Text;
        // An empty string hides the button instead of showing a blank one.
        base.IsVisible = Text != "";
    }

    public void SetProperties(string Text, double WidthPercent)
    {
        SetProperties(Text);

        this.WidthPercent = WidthPercent;
    }

    public void SetProperties(string Text, ButtonColors Color)
    {
        SetProperties(Text);

        this.Color = Color;
    }

    public void SetProperties(string Text, ButtonColors Color, double WidthPercent)
    {
        SetProperties(Text);

        this.Color = Color;

        this.WidthPercent = WidthPercent;
    }
    #endregion
}
