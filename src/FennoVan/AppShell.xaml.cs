/*
 * Sets up the app shell: drops its first XAML item, titles it from the app info, hides the back
 * button, relays display changes to the device helper, and routes hardware back presses to App
 * navigation.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;

namespace FennoVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates the items this removes.
            Items.RemoveAt(0);

            Title = AppInfo.Current.Name;
            BackButton.IsEnabled = false;
            BackButton.IsVisible = false;
            DeviceDisplay.Current.MainDisplayInfoChanged += Current_MainDisplayInfoChanged;
        }

        public void Current_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            App.DeviceHelper.DeviceRotated(); ;
        }

        protected override bool OnBackButtonPressed()
        {
            if (App.IsPageShown)
            {
                App.NavigateBack("", null);
            }

            // Always reports the press as handled, so the platform's default back action never
            // runs, even when no page is shown.
            return true;
        }
    }
}
