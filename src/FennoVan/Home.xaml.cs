namespace FennoVan;

/// <summary>
/// The app's first page: connects and disconnects the adapter, shows the connection and vehicle
/// status, and leads to the faults. The other pages are reached from its navigation bar.
/// </summary>
public partial class Home : BasePage
{
	public View FaultsButton => FaultsAppButton;

	private static bool IsAutoConnectChecked;

	public Home()
	{
		InitializeComponent();

		App.HomePage = this;
	}

	public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
	{
		PageTitle.SetProperties(Title);
		ConnectButton.SetProperties(Language.Base.Home_Connect, ButtonColors.Green);
		DisconnectButton.SetProperties(Language.Base.Home_Disconnect, ButtonColors.Red);
		FaultsAppButton.SetProperties(Language.Base.Home_Faults, ButtonColors.Green);

		if (App.IsConnected)
			ShowDisconnectButton();
		else
			ShowConnectButton();
	}

	/// <summary>
	/// Auto Connect starts the connection, as the Connect button does, on Home's first showing
	/// after the app starts.
	/// </summary>
	public override async Task OnStartup(bool IgnoreAlerts = false)
	{
		await base.OnStartup(IgnoreAlerts);

		if (IsAutoConnectChecked)
			return;

		IsAutoConnectChecked = true;
		if (App.Settings.Data.AutoConnect && !App.IsConnected)
			ConnectButton_Clicked(ConnectButton, EventArgs.Empty);
	}

	public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
	{
		if (!await base.UpdateGUI(IsFirstTime))
			return false;

		ShowStatus();
		return true;
	}

	/// <summary>
	/// The connection state, and the vehicle's VIN once the adapter has read it.
	/// </summary>
	private void ShowStatus()
	{
		StatusText.SetProperties(App.IsConnected ? Language.Base.Status_Connected : Language.Base.Status_NotConnected);
		VINText.SetProperties(App.Vehicle.VIN, Language.Base.Info_VIN);
		VINText.IsVisible = App.IsConnected && !string.IsNullOrEmpty(App.Vehicle.VIN);
	}

	public void ShowConnectButton()
	{
		ConnectButton.IsVisible = true;
		DisconnectButton.IsVisible = false;
		ShowStatus();
	}

	public void ShowDisconnectButton()
	{
		ConnectButton.IsVisible = false;
		DisconnectButton.IsVisible = true;
		ShowStatus();
	}

	/// <summary>
	/// Asked when the adapter refuses the app's credentials. Where support allows this device's
	/// adapter security to be reset, the user is told how; true means they were told, so the
	/// not-authenticated alert is not shown as well.
	/// </summary>
	public async Task<bool> CheckResetSecurity()
	{
		if (!App.Settings.Data.ShowResetSecurity && (App.Database == null || !App.Database.IsResetSecurity()))
			return false;

		if (Adapter.IsFWVersion_4_0_Plus)
		{
			// Firmware 4.0 and later clears its security on the next connect.
			App.Settings.Data.ResetSecurity = true;
			App.Settings.IsUpdated = true;
			await Alert.ShowAlert(Language.Base.Settings_Security, Language.Base.Settings_ResetSecurity_v4_0);
		}
		else
			await Alert.ShowAlert(Language.Base.Settings_Security, Language.Base.Settings_ResetSecurity);

		return true;
	}

	private async void ConnectButton_Clicked(object sender, EventArgs e)
	{
		App.IsUserConnecting = true;
		await Adapter.Connection.Connect();
	}

	private async void DisconnectButton_Clicked(object sender, EventArgs e)
	{
		App.IsUserDisconnecting = true;
		await App.CommData.StopConnection();
	}

	private async void FaultsButton_Clicked(object sender, EventArgs e)
	{
		await App.Navigate(App.Pages.Faults);
	}
}
