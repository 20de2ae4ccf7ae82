/*
 * Shows the licence agreement as HTML read from an app file and lets the user reach the Home page
 * only after ticking the agree box. Declining, or pressing back, closes the app. ShowPage resets
 * the controls, Agree_Checked switches the one button between Decline and Accept, and the click
 * handler acts on that button's current text.
 */
namespace FennoVan;

public partial class EULA : HomeBase
{
    public EULA()
    {
        Controls.PageTextSize = TextSizes.TextSettings;
        InitializeComponent();
        App.CurrentAppPage = App.Pages.EULA;
    }

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {

    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        App.HasEnded = true;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        App.DisappearedAppPage = App.Pages.EULA;
    }

    protected override bool OnBackButtonPressed()
    {
        try
        {
            base.OnBackButtonPressed();

            // Back closes the app rather than leaving the page, so the agreement cannot be
            // bypassed.
            App.DeviceHelper.KillApp();

            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void PageScroll_SizeChanged(object sender, EventArgs e)
    {

    }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        // The passed page and scroll view are ignored; this page's own are always used.
        await base.ShowPage(this, this.PageScrollView);

        PageTitle.SetProperties(Language.Base.EULA_Title);

        EULAText.Source = new HtmlWebViewSource() { Html = Helper.GetAppFile(Language.Base.EULA_FileName) };

        LineSeparator01.SetColors();
        LineSeparator02.SetColors();

        await App.EnablePage();

        AgreeCheckBox.SetProperties(Language.Base.EULA_Agree);
        DoNotShowEULACheckBox.SetProperties(Language.Base.EULA_DoNotShowEULA);
        // Declining is the default, and the do-not-show option stays locked until the user agrees.
        DoNotShowEULACheckBox.IsEnabled = false;

        AcceptButton.SetProperties(Language.Base.EULA_Decline, ButtonColors.Red);
        AcceptButton.Opacity = 1;
        AcceptButton.IsEnabled = true;

        App.IsPageLoaded = true;
    }

    private void Agree_Checked(object sender, EventArgs e)
    {
        DoNotShowEULACheckBox.IsEnabled = AgreeCheckBox.IsChecked;

        if (AgreeCheckBox.IsChecked)
            AcceptButton.SetProperties(Language.Base.EULA_Accept, ButtonColors.Green);
        else
            AcceptButton.SetProperties(Language.Base.EULA_Decline, ButtonColors.Red);
    }

    private void DoNotShowEULA_Checked(object sender, EventArgs e)
    {
        // The setting records whether to show the agreement, so the tick is inverted; IsUpdated
        // marks the settings as changed.
        App.Settings.Data.ShowEULA = !DoNotShowEULACheckBox.IsChecked;
        App.Settings.IsUpdated = true;
    }

    private async void AcceptButton_Clicked(object sender, EventArgs e)
    {
        // The button's text holds the state: it reads Accept only while the agree box is ticked.
        if (AcceptButton.Text == Language.Base.EULA_Accept)
        {
            // Disabled before navigating so a second tap cannot start another navigation.
            AcceptButton.Opacity = .75;
            AcceptButton.IsEnabled = false;

            await App.Navigate(App.Pages.Home);
        }
        else
        {
            await App.DeviceHelper.KillApp();
        }
    }
}
