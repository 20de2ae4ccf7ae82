/*
 * Shows the about page with the app's version and build date, the adapter's firmware and hardware
 * versions, dates and device address, a company text, and buttons that open web pages. ShowPage
 * sets captions, clears the values and hides rows whose adapter data is still a default. RefreshUI
 * fills in the values and is reached from UpdateGUI, from DisplayData outside demo mode, and from
 * ShowDemo. Two per-instance flags make each remote version check start at most once per page.
 */
using Microsoft.Maui.ApplicationModel;

namespace FennoVan;

public partial class About : BasePage
{
	#region Constructors

	public About()
	{
		Controls.PrefixWidthPercent = 30;
		InitializeComponent();
	}

	#endregion
	#region Protected Method(s)

	public override async Task OnStartup(bool IgnoreAlerts = false)
	{
		// Passes true whatever the caller gave, so startup on this page always runs with alerts
		// ignored.
		await base.OnStartup(true);
	}//OnStartup

	#endregion
	#region Public Methods

	public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
	{
		// Always passes this page, its own scroll view and true, whatever arguments were given.
		await base.ShowPage(this, this.PageScrollView, true);

		this.PageTitle.SetProperties(Title);
		ApplicationTitle.SetProperties(Language.Base.About_Application);
		// The value starts empty and the second argument is its caption; RefreshUI writes the text
		// later.
		SoftwareVersionText.SetProperties("", Language.Base.About_SoftwareVersion);
		SoftwareDateText.SetProperties("", Language.Base.About_SoftwareDate);
		SoftwareUpdateText.SetProperties("");
		AdapterTitle.SetProperties(Language.Base.About_Adapter);
		FirmwareVersionText.SetProperties("", Language.Base.About_FirmwareVersion);
		FirmwareDateText.SetProperties("", Language.Base.About_FirmwareDate);
		FirmwareUpdateText.SetProperties("");
		HardwareVersionText.SetProperties("", Language.Base.About_HardwareVersion);
		HardwareDateText.SetProperties("", Language.Base.About_HardwareDate);
		HardwareUpdateText.SetProperties("");
		DeviceAddressText.SetProperties("", Language.Base.About_AdapterId);
		CompanyTitle.SetProperties(Language.Base.About_Company);
		// A vehicle type of "Car" puts "car" wherever #Vehicle# appears in the company text.
		CompanyText.SetProperties(Language.Base.About_CompanyText.Replace("#Vehicle#", App.VehicleType.ToLower()));
		
		LineSeparator01.SetColors();
		LineSeparator02.SetColors();
		LineSeparator03.SetColors();
		LineSeparator04.SetColors();

		WebsiteButton.Text = Language.Base.About_Website;
		WhatsNewButton.Text = Language.Base.About_WhatsNew;
		GettingStartedButton.Text = Language.Base.About_GettingStarted;

		// Rows stay hidden while the adapter still reports the default date or an empty address.
		FirmwareDateText.IsVisible = (Adapter.FirmwareDateTime != Const.DefaultDateTime);
		HardwareDateText.IsVisible = (Adapter.BuildDateTime != Const.DefaultDateTime);
		DeviceAddressText.IsVisible = (Adapter.DeviceAddress != "");
	}//ShowPage

	public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
	{
		if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect))
			return false;

		// Adapters below firmware 4.0 get an explicit version request before DataConnected reports
		// the result.
		if (!Adapter.IsFWVersion_4_0_Plus)
			await App.CommData.SendGetVersion3();

		return (await DataConnected());
	}//ConnectData

	public override async Task ShowDemo()
	{
		await base.ShowDemo();
		await RefreshUI();
	}//ShowDemo

	public override async Task DisplayData()
	{
		// In demo mode the refresh is done by ShowDemo instead.
		if (!App.IsDemoMode)
			await RefreshUI();
	}//DisplayData

	public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
	{
		if (!await base.UpdateGUI(IsFirstTime))
			return false;

		await RefreshUI();
		return true;
	}//UpdateGUI

	#endregion
	#region Private Methods

	private async Task RefreshUI()
	{
		SoftwareVersionText.Text = Helper.GetVersion(App.SoftwareVersion, true);
		SoftwareDateText.Text = App.BuildDate.ToString("d");

		// Incompatible takes precedence over unregistered. Adapter details are written only when
		// both checks pass and the adapter exists; otherwise the date, hardware and address texts
		// keep whatever they held.
		if (!Adapter.IsCompatible)
		{
			FirmwareVersionText.Text = Language.Base.About_NotCompatible;
		}//if
		else if (!Adapter.IsRegistered)
		{
			FirmwareVersionText.Text = Language.Base.About_NotRegistered;
		}//else if
		else if (Adapter.Exists)
		{
			FirmwareVersionText.Text = Adapter.FirmwareVersion;
			FirmwareDateText.Text = Adapter.FirmwareDateTime.ToString("d");
			HardwareVersionText.Text = Adapter.HardwareVersion;
			HardwareDateText.Text = Adapter.BuildDateTime.ToString("d");
			DeviceAddressText.Text = DeviceAddress;
		}//else if

		if (App.IsNewAppVersion)
		{
			// With a current version of 2.1 this reads " (2.1 " followed by the update-available
			// text and ")".
			SoftwareUpdateText.Text = " (" + App.CurrentAppVersion + " " + Language.Base.About_UpdateAvailable + ")";
			SoftwareUpdateText.TextColor = App.Colors.NewVersion;
		}//if
		// Adapter update hints are shown only for a compatible, registered adapter.
		if ((Adapter.IsCompatible) && (Adapter.IsRegistered))
		{
			if (Adapter.IsNewHWVersion)
			{
				HardwareUpdateText.Text = " (" + Adapter.DatabaseHardwareVersion + " " + Language.Base.About_UpdateAvailable + ")";
				HardwareUpdateText.TextColor = App.Colors.NewVersion;
			}//if

			if (Adapter.IsNewFWVersion)
			{
				FirmwareUpdateText.Text = " (" + Adapter.DatabaseFirmwareVersion + " " + Language.Base.About_UpdateAvailable + ")";
				FirmwareUpdateText.TextColor = App.Colors.NewVersion;
			}//if
		}//if

		if (!CheckedAppVersion)
		{
			// Set before the await, so a refresh that arrives while the check is still pending
			// does not start a second check.
			CheckedAppVersion = true;
			await App.CheckAppVersion();
		}//if
		// The adapter check waits until the adapter is compatible and registered, so a later
		// refresh can still trigger it.
		if ((Adapter.IsCompatible) && (Adapter.IsRegistered) && (!CheckedAdapterVersion))
		{
			CheckedAdapterVersion = true;
			await App.CheckAdapterVersion(true);
		}//if
	}//RefreshUI

	/// <summary>
	/// Returns false after an alert naming the clicked button; each click handler then stops
	/// without opening the browser.
	/// </summary>
	async Task<bool> CheckNetwork(string ButtonText)
	{
		if (!App.Network.IsAvailable)
		{
			await Alert.ShowAlert(Title, Language.Base.About_NoNetwork.Replace(ButtonTextToken, ButtonText));
			return false;
		}//if

		return true;
	}//CheckNetwork

	private async void WhatsNewButton_Clicked(object sender, EventArgs e)
	{
		if (!(await CheckNetwork(WhatsNewButton.Text)))
			return;
		await App.OpenBrowser("https://vendor.example/store/boards/forum/10/application-updates");
	}//WhatsNewButton_Clicked

	private async void GettingStartedButton_Clicked(object sender, EventArgs e)
	{
		if (!(await CheckNetwork(GettingStartedButton.Text)))
			return;
		await App.OpenBrowser("https://vendor.example/files/Getting Started.pdf");
	}//GettingStartedButton_Clicked

	private async void WebsiteButton_Clicked(object sender, EventArgs e)
	{
		if (!(await CheckNetwork(WebsiteButton.Text)))
			return;
		await App.OpenBrowser("https://vendor.example/");
	}//WebsiteButton_Clicked

	#endregion
	#region Private Properties

	string DeviceAddress
	{
		get
		{
            // An empty address shows as a row of zeros.
            if (Adapter.DeviceAddress == "")
				return "00:00:00:00:00";
            else
                return Adapter.DeviceAddress;
        }
    }//DeviceAddress

	#endregion
	#region Declarations

	/// <summary>
	/// Replaced with the clicked button's text in the no-network message.
	/// </summary>
	const string ButtonTextToken = "#ButtonText#";

	bool CheckedAppVersion = false;
	bool CheckedAdapterVersion = false;

	#endregion
} //class
