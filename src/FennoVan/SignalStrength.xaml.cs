/*
 * Settings page that shows the live adapter signal strength on a linear gauge and lets the user
 * calibrate the strongest and weakest signal readings. ShowPage computes the gauge's colour
 * thresholds and builds the gauge. It also records and switches off demo mode, and starts scanning
 * when there is no connection. Opening either link section starts a timer whose callback hops to
 * the main thread, reads the signal and refreshes the visible views only when the value changed;
 * closing it stops the timer. OnNavigate undoes all of this: it cancels calibration, stops the
 * timer, resets both links, stops scanning if unconnected and restores the remembered demo mode.
 */
using System.Timers;
using Syncfusion.Maui.Gauges;

namespace FennoVan;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SignalStrength : BasePage
{
	#region Constants ... Variables

	private const int TitleWidth = 30;
	private const int TextWidth = 65;
	/// <summary>
	/// Integer division makes this (65 / 2) - 1 = 32 - 1 = 31.
	/// </summary>
	private const int TextWidthHalf = (TextWidth / 2) - 1;

	private string SignalStrengthInfoText;
	private string CalibrateInstructionsText;

	/// <summary>
	/// -127 is the "no reading" value RefreshUI shows as not available, so the first real reading
	/// above it becomes the closest value.
	/// </summary>
	private int SignalStrengthClosest = -127;
    /// <summary>
    /// StartCalibration sets this to 0, so any negative reading lower than it replaces it.
    /// </summary>
    private int SignalStrengthFurthest;
	public const int SignalStrengthClosestDefault = -40;
	public const int SignalStrengthFurthestDefault = -100;

	private System.Threading.Timer SignalTimer;
	/// <summary>
	/// Last value handled by GetSignalUI; an equal new reading skips the UI refresh.
	/// </summary>
	private int PreviousSignal;
    private bool IsCalibrating;
	private bool IsDemoMode;
	private bool ShowRSSI;

	private Color ExcellentColor = Colors.Blue;
	private double FairPercent;
	private double GoodPercent;
	private double ExcellentPercent;
	private const double WidthFactor = 2;
	private const double RangeOffset = -80;

	private const string LowSignalStrengthPercentToken = "#LowSignalStrengthPercent#";
	#endregion

	#region Initialization

	public SignalStrength()
    {
        InitializeComponent();
        SignalGauge.SingleClick += CurrentSignal_Clicked;
    }

	public override async Task OnStartup(bool IgnoreAlerts = false)
	{
		await base.OnStartup(true);
	}

	public override async Task<bool> OnNavigate()
	{
		await base.OnNavigate();
		// Clears the flag CheckAdapter sets before scanning.
		App.IsRetrievingSignalStrength = false;
		if (IsCalibrating)
			await CancelCalibration();
		StopSignalTimer();
		SignalStrengthLink.Close();
		SignalStrengthLink.IsVisible = true;
		SignalStrengthLink.Description = Language.Base.Settings_SignalStrengthShowText;
		CalibrateAdapterLink.Close();
		CalibrateAdapterLink.IsVisible = true;
		CalibrateAdapterLink.Description = Language.Base.Settings_CalibrateAdapterText;
		if (!App.IsConnected)
			await App.CommData.Comm.StopScanning();
		// Restores the demo mode that ShowPage saved before turning it off.
		await App.SetDemoMode(IsDemoMode);
		return true;
	}

	public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
	{
		await base.ShowPage(this, this.PageScrollView);
		PageTitle.SetProperties(Title);

		// Fixed signal values turned into percentages; they become the boundaries between the four
		// gauge colour ranges built in AddLinearGauge, so they must be set before it runs.
		FairPercent = App.SignalStrengthPercent(-85);
		GoodPercent = App.SignalStrengthPercent(-70);
		ExcellentPercent = App.SignalStrengthPercent(-52);

        SignalStrengthLink.IsVisible = true;
		SignalStrengthLink.ViewLayout = SignalStrengthView;
		SignalStrengthLink.SetProperties(Language.Base.Settings_SignalStrengthShow, Language.Base.Settings_SignalStrengthShowText);
		SignalStrengthInfoText = Language.Base.Settings_SignalStrengthInfo.Replace("#SignalStrength#", Language.Base.Settings_SignalStrength);
		CurrentSignalTitle.SetProperties(Language.Base.Settings_SignalStrengthCurrent);
		
		CalibrateAdapterLink.IsVisible = true;
		CalibrateAdapterLink.ViewLayout = CalibrateAdapterView;
		// The low-signal token in the instructions is filled with the fixed number 25.
		CalibrateInstructionsText = Language.Base.Settings_CalibrateInstructions.Replace(LowSignalStrengthPercentToken, 25.ToString());
		CalibrateAdapterLink.SetProperties(Language.Base.Settings_CalibrateAdapter, Language.Base.Settings_CalibrateAdapterText);
		CalibratedAdapterTitle.SetProperties(Language.Base.Settings_CalibratedSignal);
		CalibratedAdapterText.SetProperties(App.Settings.Data.NotAvailable);
		CalibratedText.SetProperties(Language.Base.Settings_CalibrateWaiting);
		CalibrateButton.Text = Language.Base.Settings_CalibrateStart;
		CalibrateCancelButton.Text = Language.Base.Settings_CalibrateCancel;
		
		LineSeparator01.SetColors();
		LineSeparator02.SetColors();
		LineSeparator03.SetColors();
		LineSeparator04.SetColors();

		// Must be read before SetDemoModeOff, otherwise OnNavigate would restore "off".
		IsDemoMode = App.IsDemoMode;
		await App.SetDemoModeOff();

		await AddLinearGauge();

		// CheckAdapter returns true on both of its paths, so both links are enabled here.
		if (await CheckAdapter())
		{
			SignalStrengthLink.IsEnabled = true;
			CalibrateAdapterLink.IsEnabled = true;
		}
		else
		{
			SignalStrengthLink.IsEnabled = false;
			CalibrateAdapterLink.IsEnabled = false;
		}
	}

	private async Task<bool> CheckAdapter()
	{
		// Without a connection, readings come from scanning, so the retrieval flag is raised and
		// scanning starts; when connected, GetSignalUI polls the link directly instead.
		if (!App.IsConnected)
		{
			App.IsRetrievingSignalStrength = true;
			await App.CommData.Comm.StartScanning();
		}
		return true;
	}

	#endregion

	#region Gauge

	private async Task AddLinearGauge()
	{
		Color PoorColor = App.Colors.DataCritical;
		Color FairColor = App.Colors.DataWarning;

		Color GoodColor = App.Colors.DataOk;

		SignalGauge.GaugeType = BfVehicleDash.GaugeTypes.SignalStrength;
		SignalGauge.StartPoint = 0;
		SignalGauge.EndPoint = 100;
		SignalGauge.Interval = 20;
		SignalGauge.SubInterval = 2;
		SignalGauge.MatchNeedleColor = true;

		var GaugeParam = new BfVehicleDash.GaugesParameter();
		App.VehicleDash.LoadDefaultGaugesColors(GaugeParam);
		await App.VehicleDash.LoadGaugeColors(App.IsDashDayTime, SignalGauge, GaugeParam);
		// Create runs before the ranges are added because the ranges use SignalGauge.LinearGauge
		// and SignalGauge.RangeWidth.
		SignalGauge.Create();

		// Four adjoining bands on the 0 to 100 scale: 0 to fair is poor, fair to good, good to
		// excellent, excellent to the end point.
		var Range0 = CreateRange(0, FairPercent, PoorColor);
		var Range1 = CreateRange(FairPercent, GoodPercent, FairColor);
		var Range2 = CreateRange(GoodPercent, ExcellentPercent, GoodColor);
		var Range3 = CreateRange(ExcellentPercent, SignalGauge.EndPoint, ExcellentColor);
		SignalGauge.LinearGauge.Ranges.Clear();
		SignalGauge.LinearGauge.Ranges.Add(Range0);
		SignalGauge.LinearGauge.Ranges.Add(Range1);
		SignalGauge.LinearGauge.Ranges.Add(Range2);
		SignalGauge.LinearGauge.Ranges.Add(Range3);

		// The gauge is widened to at least half the current page width, and is never narrowed.
		var LinearWidth = App.CurrentPage.Width / WidthFactor;
		if (SignalGauge.WidthRequest < LinearWidth)
			SignalGauge.WidthRequest = LinearWidth;

		// Starts at 0 with the not-available text until the first reading arrives.
		SignalGauge.Update(0, App.Settings.Data.NotAvailable);
	}

	private LinearRange CreateRange(double StartValue, double EndValue, Color RangeColor)
	{
		var NewRange = new LinearRange
		{
			StartValue = StartValue,
			EndValue = EndValue,
			Fill = RangeColor,
			StartWidth = SignalGauge.RangeWidth,
			EndWidth = SignalGauge.RangeWidth
		};
		return NewRange;
	}

	#endregion

	#region Update UI

	public async override Task DisplayData()
	{
	}

	public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
	{
		if (!await base.UpdateGUI(IsFirstTime))
			return false;

		RefreshUI();
		return true;
	}

	private void RefreshUI()
	{
		if (SignalStrengthView.IsVisible)
		{
			// -127 means no reading and -128 a reading error; any other value is converted to a
			// percent.
			if (App.SignalStrength == -127)
				SignalGauge.Update(0, Language.Base.Common_NA);
			else
				if (App.SignalStrength == -128)
				SignalGauge.Update(0, Language.Base.Settings_CalibrateError);
			else
			{
				var Percent = App.SignalStrengthPercent(App.SignalStrength);
				var Value = Helper.FormatNumber(Percent, true) + " (" + App.SignalStrengthText + ")";

                SignalGauge.Update(Percent, Value); 
                // When toggled by tapping the gauge, the label set by Update is overwritten with
                // the raw RSSI value.
                if (ShowRSSI)
                    SignalGauge.ValueLabel.Text = App.RawSignalStrength.ToString() + " (RSSI)";
            }
		}

		if (CalibrateAdapterView.IsVisible)
		{
			ShowCalibrateText();
			if (App.SignalStrength == -127)
				CalibratedAdapterText.Text = App.Settings.Data.NotAvailable;
			else
				if (App.SignalStrength == -128)
				CalibratedAdapterText.Text = Language.Base.Settings_CalibrateError;
			else
				if (App.Settings.Data.IsCalibrationDone)
				CalibratedAdapterText.Text = App.PercentSignalStrength(IsCalibrating).ToString() + Helper.GetUM(UnitOfMeasures.Percent);
			else
				CalibratedAdapterText.Text = Helper.FormatNumber(App.SignalStrengthPercent(App.SignalStrength), true) + Helper.GetUM(UnitOfMeasures.Percent);
		}
	}

	private void ShowCalibrateText()
	{
		// Cancel is only usable while calibrating; the start button doubles as the stop button.
		CalibrateCancelButton.IsEnabled = IsCalibrating;
		if (IsCalibrating)
		{
			CalibratedAdapterTitle.Text = Language.Base.Settings_ActualSignal;
			CalibrateButton.Text = Language.Base.Settings_CalibrateStop;
			CalibratedText.Text = Language.Base.Settings_Calibrating;
			return;
		}

		CalibratedAdapterTitle.Text = Language.Base.Settings_CalibratedSignal;
		CalibrateButton.Text = Language.Base.Settings_CalibrateStart;
		if (App.Settings.Data.IsCalibrationDone)
			CalibratedText.Text = Language.Base.Settings_Calibrated;
		else
			CalibratedText.Text = Language.Base.Settings_CalibrateWaiting;
	}

	#endregion

	#region Signal Strength

	private void StartSignalTimer()
	{
		// The timer is created once and reused for every later start and stop.
		SignalTimer ??= new System.Threading.Timer(GetSignal);
		Helper.StartTimer(ref SignalTimer, 0, 100, false);
		RefreshUI();
	}

	private void StopSignalTimer()
	{
		if (SignalTimer is null)
			return;
		Helper.StopTimer(ref SignalTimer, false);
        // Stopping the timer also ends any calibration without saving it.
        IsCalibrating = false;
        RefreshUI();
	}

	private void GetSignal(Object obj)
	{
		// A System.Threading.Timer callback runs on a pool thread, so the reading and UI work are
		// sent to the main thread; the returned task is not awaited.
		MainThread.InvokeOnMainThreadAsync(async () => await GetSignalUI());
	}

	private async Task GetSignalUI()
	{
		if (App.IsEnding)
			return;

		// When not connected, App.SignalStrength keeps whatever value was last set elsewhere.
		if (App.IsConnected)
			App.SignalStrength = await App.CommData.Comm.GetSignalStrength();

		// Unchanged readings return early, so the gauge and calibration bounds update only on
		// change.
		if (App.SignalStrength == PreviousSignal)
			return;

		PreviousSignal = App.SignalStrength;

		if (IsCalibrating)
		{
			await App.CheckSignalOutOfRange(true);

			// Higher means closer; readings -60, -45 and -90 leave Closest at -45 and Furthest at
			// -90.
			if (App.SignalStrength > SignalStrengthClosest)
				SignalStrengthClosest = App.SignalStrength;
			if (App.SignalStrength < SignalStrengthFurthest)
				SignalStrengthFurthest = App.SignalStrength;
		}

        await UpdateGUI();
    }

	#endregion

	#region Calibration

	private void StartCalibration()
	{
		IsCalibrating = true;
		// Resetting both current and previous values to -127 shows not available until a new
		// reading differs. It also clears the saved calibration flag and marks settings as
		// changed.
		App.SignalStrength = -127;
		PreviousSignal = App.SignalStrength;
		SignalStrengthClosest = -127;
		SignalStrengthFurthest = 0;
		App.Settings.Data.IsCalibrationDone = false;
		App.Settings.IsUpdated = true;
	}

	private void StopCalibration()
	{
		IsCalibrating = false;
	}

	private async Task CancelCalibration()
	{
		StopCalibration();
		App.Settings.Data.IsCalibrationDone = false;
		App.Settings.IsUpdated = true;
		await Alert.ShowLongInfoMessage(Language.Base.Settings_CalibrateCanceled);
	}

	private async Task CalibrationDone()
	{
		// The saved range is the Closest/Furthest values tracked during calibration.
		StopCalibration();
		App.Settings.Data.IsCalibrationDone = true;
		App.Settings.Data.SignalStrengthClosest = SignalStrengthClosest;
		App.Settings.Data.SignalStrengthFurthest = SignalStrengthFurthest;
		App.Settings.IsUpdated = true;
		await Alert.ShowLongInfoMessage(Language.Base.Settings_CalibrateDone);
	}

	#endregion

	#region Events

	private void SignalStrength_Clicked(object sender, EventArgs e)
	{
		// The calibrate link is hidden while the signal view is shown, so only one section is open
		// at a time.
		CalibrateAdapterLink.IsVisible = !SignalStrengthView.IsVisible;
		SignalLayout.IsVisible = SignalStrengthView.IsVisible;
		if (SignalStrengthView.IsVisible)
		{ 
			StartSignalTimer();
            SignalStrengthLink.Description = SignalStrengthInfoText;
        }
		else
		{
			StopSignalTimer();
            SignalStrengthLink.Description = Language.Base.Settings_SignalStrengthShowText;
        }
    }

	private void CurrentSignal_Clicked(object sender, EventArgs e)
	{
		 // Flips the gauge label between the percent text and the raw RSSI value.
		 ShowRSSI = !ShowRSSI;
		 RefreshUI();
	}

	private void CalibrateAdapter_Clicked(object sender, EventArgs e)
	{
		// The signal link is hidden while the calibrate view is shown, the mirror of
		// SignalStrength_Clicked.
		SignalStrengthLink.IsVisible = !CalibrateAdapterView.IsVisible;
		if (CalibrateAdapterView.IsVisible)
		{
			StartSignalTimer();
			CalibrateAdapterLink.Description = CalibrateInstructionsText;
		}
		else
		{
			StopSignalTimer();
			CalibrateAdapterLink.Description = Language.Base.Settings_CalibrateAdapterText;
		}
	}

	private async void CalibrateButton_Clicked(object sender, EventArgs e)
	{
		// The same button starts calibration, and when pressed again saves the closest and
		// furthest values.
		if (IsCalibrating)
			await CalibrationDone();
		else
			StartCalibration();
	}

	private async void CalibrateCancelButton_Clicked(object sender, EventArgs e)
	{
		await CancelCalibration();
	}

	#endregion
}
