/*
 * An image that acts as a navigation button. Setting Page picks its image and ClassId, and a
 * single tap routes through App to home, back, closing the app, or the chosen page.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;

namespace FennoVan;

public class NavButton : Image
{
    #region Constructor

    public NavButton()
    {
        BackgroundColor = Colors.Transparent;

        var TapGesture = new TapGestureRecognizer();
        TapGesture.NumberOfTapsRequired = 1;
        TapGesture.Tapped += NavButton_Clicked;

        GestureRecognizers.Add(TapGesture);
    }
    #endregion

    #region Properties

    private App.Pages _Page;
    public new App.Pages Page
    {
        get { return _Page; }
        set
        {
            _Page = value;

            // ClassId holds the enum member's name, so Home gives "Home".
            ClassId = value.ToString();

            Source = Controls.GetImage(value);
        }
    }

    public new bool IsEnabled
    {
        get { return base.IsEnabled; }
        set
        {
            base.IsEnabled = value;

            if (base.IsEnabled)
            {
                base.Opacity = 1;
            }
            else
            {
                base.Opacity = 0.75;
            }
        }
    }

    #endregion

    public async void NavButton_Clicked(object sender, EventArgs e)
    {
        var NavButton = (NavButton)sender;

        // Disabling the button while navigation is awaited stops repeated taps from starting a
        // second navigation, and it also dims the button to 0.75 opacity; the button is re-enabled
        // once navigation completes.
        NavButton.IsEnabled = false;

        // This flag is set here but is not cleared in this handler.
        App.IsNavigatingPage = true;

        var Page = NavButton.Page;

        if (Page == App.Pages.Home)
        {
            await App.NavigateHome();
        }
        else if (Page == App.Pages.Back)
        {
            await App.NavigateBack("", null);
        }
        else if (Page == App.Pages.Close)
        {
            await App.BasePage.CloseApp();
        }
        else
        {
            await App.Navigate(Page);
        }

        NavButton.IsEnabled = true;
    }
}
