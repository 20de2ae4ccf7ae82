/*
 * Builds a vehicle dashboard page from the saved gauge parameters, feeds live vehicle, GPS and
 * trip values into the gauges, and lets the user tap, pan and snap gauges before writing positions
 * and counters back to App.VehicleDash. OnStart decides whether to rebuild, and InitializeGauges
 * plus LoadGauges create one gauge per z-ordered parameter, either in rows of a stacked layout or
 * at free positions in an absolute layout. ConnectData works out which PIDs the gauges need and
 * requests them. UpdateUI derives per-pass change flags, and RefreshUI then walks every gauge
 * through UpdateGauges. Shared boolean fields such as IsShowingDash, IsDrivingStarted,
 * IsEngineStarting and IsInitialStartup force a full redraw for a single pass. On exit,
 * ExitViewDash stops the timers and SaveDash stores whatever changed.
 */
using static FennoVan.BfVehicleDash;
using Microsoft.Maui.Layouts;
namespace FennoVan;
/// <summary>
/// Displays vehicle dashboard
/// </summary>
public partial class DashView : BasePage, IQueryAttributable {
	/// <summary>
	/// When true, ExitViewDash returns at once, so no timers are stopped, no pan is completed and
	/// nothing is saved.
	/// </summary>
	private bool IsCorruptedDash = false;
	/// <summary>
	/// JPEG bytes captured by CheckScreenShot and handed back to DashCustomize. It is an empty
	/// array when the user declines the capture and stays null if the capture throws.
	/// </summary>
	private byte[] ScreenCapture;
	/// <summary>
	/// Night flag received through ApplyQueryAttributes. ChangeNightMode flips it and copies it
	/// into App.VehicleDash.Data, and CheckScreenShot restores it there before leaving.
	/// </summary>
	private bool IsNightTime;
	private bool IsDemoMode;
	/// <summary>
	/// While set, the page is rendered only to be captured: alert visuals are turned off in
	/// LoadGauge, most notices return early, IsOkToAlert refuses alerts and OnAppearingAsync hands
	/// over to CheckScreenShot.
	/// </summary>
	private bool TakeScreenShot;

	#region Page variables

	/// <summary>
	/// Container placed as the content of PageScrollView2. ClearPage recreates it and SetDashLayout
	/// refills it.
	/// </summary>
	private StackLayout DashLayout;
	/// <summary>
	/// True means an unlocked absolute dash scrolls inside the scroll view. False means pan mode,
	/// where the absolute layout sits in AndroidLayout instead so that drags move gauges.
	/// SetAndroidPanScroll toggles it, and SetDashLayout resets it from its parameter.
	/// </summary>
	private bool AndroidScrolling = true;
	/// <summary>
	/// Set by ChangeNightMode so that the next OnStart writes IsNightTime back into the dash data
	/// before base.OnStart runs.
	/// </summary>
	private bool ToggleDayNight;

	private StackLayout GaugesStackLayout;
	private AbsoluteLayout GaugesAbsoluteLayout;
	private StackLayout _GaugeRowLayout;
	/// <summary>
	/// Every assignment forces horizontal orientation and applies the IsCentered alignment. Because
	/// GetGraphicGauge assigns existing rows through this setter while it searches, those options
	/// are re-applied to each row it visits, and the field is left pointing at the last row
	/// visited.
	/// </summary>
	private StackLayout GaugeRowLayout {
		get => _GaugeRowLayout;
		set {
			_GaugeRowLayout = value;
			_GaugeRowLayout.Orientation = StackOrientation.Horizontal;
			if (App.VehicleDash.Data.IsCentered) {
				GaugeRowLayout.HorizontalOptions = LayoutOptions.Center;
			} else {
				_GaugeRowLayout.HorizontalOptions = LayoutOptions.Start;
			}
		}
	}
	private Gauge MapGauge;
	/// <summary>
	/// FillerCount is a running total of the filler slots from every gauge loaded so far.
	/// FillerIndex advances by 1 + FillerCount per gauge, and IsNewRow tests it against
	/// GaugesPerRow.
	/// </summary>
	private int FillerCount;
	private int FillerIndex;
	/// <summary>
	/// Scratch counter used only while GetGraphicGauge(int) walks the children.
	/// </summary>
	private int GaugeIndex;
	private int GaugesPerRow;
	/// <summary>
	/// Copied from the gauge being moved in MoveGauge, and decides whether the full-screen offset
	/// is removed from the stored position.
	/// </summary>
	private bool SnapToGrid;
	private int GridSizeVertical;
	private int GridSizeHorizontal;

	private bool DoShowNextPrev;
	private bool ScrollVertical;
	private bool ScrollHorizontal;
	/// <summary>
	/// True when either axis overflows the page. Assigning any value, true or false, clears both
	/// axes.
	/// </summary>
	private bool IsScrolling {
		get => ScrollVertical || ScrollHorizontal;
		set {
			ScrollVertical = false;
			ScrollHorizontal = false;
		}
	}
	/// <summary>
	/// 1-based page currently shown by the next/prev bar. ShowPageNo updates it only while that bar
	/// is visible.
	/// </summary>
	private int PageNo;
	private int MaxWidthPages;
	private int MaxHeightPages;
	/// <summary>
	/// Page count along the scrolling axis; when horizontal scrolling is on it takes precedence
	/// over vertical.
	/// </summary>
	private int MaxPages {
		get {
			if (ScrollHorizontal) {
				return MaxWidthPages;
			} else {
				return MaxHeightPages;
			}
		}
	}
	private bool UserShowNextPrev => App.VehicleDash.Data.ShowNextPrev;
	private bool SetiOSSafeArea;

	/// <summary>
	/// DashUpdated marks dash-level data (size, the one-shot SizeToGrid flag) for saving.
	/// DashUpdatedInternal marks changes made by the page itself, such as layout moves, counters or
	/// shown alerts. GaugeChanged triggers a save at the end of LoadGauges. GaugesUpdated marks
	/// gauge parameters for SaveDash.
	/// </summary>
	private bool DashUpdated;
	private bool DashUpdatedInternal;
	private bool GaugeChanged;
	private bool GaugesUpdated;

	/// <summary>
	/// True only when a map gauge was loaded and its DashMap control already exists. UpdateUI
	/// tracks location changes only in that case.
	/// </summary>
	private bool IsDashMap {
		get {
			if (!HasMapGauge) {
				return false;
			}
			if (MapGauge.DashMap == null) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Actual laid-out height taken from Bounds, which can differ from HeightRequest.
	/// </summary>
	private double GaugesAbsoluteLayoutHeight => GaugesAbsoluteLayout.Bounds.Height;

	#endregion

	#region Dash Update

	/// <summary>
	/// Used in two ways: as the page opacity after the gauge test sweep, and as the fraction of a
	/// gauge allowed past the left or top edge. For example, with GaugeWidth 200, an AbsoluteX
	/// below -150 is reset to 0 by CheckGaugeXY.
	/// </summary>
	private const double GaugeVisibilityFactor = 0.75;

	/// <summary>
	/// Snapshot of the gauge list taken when the dash was last built, compared by IsDashEqual on
	/// later starts.
	/// </summary>
	private List<GaugesParameter> GaugesParameters;

	/// <summary>
	/// Copies the list but shares the parameter objects, so only additions, removals and reordering
	/// by GaugeId can be detected.
	/// </summary>
	private void CopyDash() {
		GaugesParameters = new List<GaugesParameter>(App.VehicleDash.GaugesParameters);
	}

	/// <summary>
	/// A null snapshot counts as equal, so the first start relies on IsLoadingPage to build.
	/// Otherwise, any difference in count or any GaugeId mismatch at the same position forces a
	/// rebuild.
	/// </summary>
	private bool IsDashEqual {
		get {
			if (GaugesParameters == null) {
				return true;
			}
			if (GaugesParameters.Count != App.VehicleDash.GaugesCount) {
				return false;
			}
			for (int i = 0; i < GaugesParameters.Count; i++) {
				if (GaugesParameters[i].GaugeId != App.VehicleDash.GaugesParameters[i].GaugeId) {
					return false;
				}
			}
			return true;
		}
	}

	#endregion

	#region Manual tap and pan movement

	/// <summary>
	/// Pan state for the gauge being dragged. PanGaugeAbsoluteX/Y hold its position at the start of
	/// the pan, and Pan_Complete uses them to compute the move that is applied to the rest of its
	/// group.
	/// </summary>
	private bool IsPaning;
	private double PanTotalX;
	private double PanTotalY;
	private double StartPanX;
	private double StartPanY;
	private double PanTranslationX;
	private double PanTranslationY;
	private double PanGaugeAbsoluteX;
	private double PanGaugeAbsoluteY;
	private Gauge PanGauge;

	#endregion

	#region Class variables

	/// <summary>
	/// One-per-load alert guards that keep a notice from repeating on every update pass. ClearPage
	/// resets all but ShownSnapSizeToGridAlert, which CheckSnapSizeToGrid resets itself.
	/// </summary>
	private bool ShownFuelFillUp;
	private bool ShownTPMSNotEnabled;
	private bool ShowTorque;
	private bool ShownMaxTorque;
	private bool ShownSnapSizeToGridAlert;

	/// <summary>
	/// True from OnStart (unless the app is reloading the page) until FinishLoading ends. While
	/// set, it blocks clicks, pans and, outside demo mode, alerts.
	/// </summary>
	private bool IsLoadingPage;
	private bool IsInitialized;
	private bool IsUpdatingGUI;
	/// <summary>
	/// RefreshUI does nothing until this is true. It is set when ConnectData ends, whether
	/// base.ConnectData succeeds or fails, by ShowDemo, and by OnStart when the app is not
	/// connected or has been connected before.
	/// </summary>
	private bool IsRetrievedData;
	/// <summary>
	/// Set by ShowPage and cleared at the end of ShowDash. During that first pass, gauges with
	/// visible or driving alerts are hidden, the compass is not drawn, alerts are refused and range
	/// alert states are reset in LoadGauge.
	/// </summary>
	private bool IsInitialStartup;
	/// <summary>
	/// Reflects only the most recent gauge update. UpdatePersistentData reads it right after each
	/// gauge.
	/// </summary>
	private bool IsDataChanged;
	private bool IsOdometerChanged;
	private bool IsFuelUsedChanged;
	private bool IsTripDistanceChanged;
	private bool IsTripFuelUsedChanged;
	/// <summary>
	/// Set in LoadGauge when a gauge that depends on tank capacity is loaded; OnAppearingAsync then
	/// asks the vehicle to check that capacity. Only LoadAbsoluteLayout clears these flags before
	/// loading.
	/// </summary>
	private bool IsCheckFuelTankCapacity;
	private bool IsCheckDefTankCapacity;

	/// <summary>
	/// Coming back from GaugeCustomize always forces OnStart to rebuild the gauges.
	/// </summary>
	private bool WasCustomizingDash;
	private bool WasCustomizingGauges;

	/// <summary>
	/// Result of App.Trip.GetCurrentTrip when trip gauges exist and no trip is started. ConnectData
	/// then fetches trip data.
	/// </summary>
	private bool GetTripData;
	private bool IsTripMarker;
	private double TripMeterDistance;
	private double TripMeterFuelUsed;
	private double TripMeterFuelEconomy;

	/// <summary>
	/// Filled by LoadGauge. Trip meter and trip economy gauges read odometer, fuel and trip values
	/// themselves only when no dedicated gauge of that type already keeps the shared fields
	/// current.
	/// </summary>
	private bool HasMapGauge;
	private bool HasTimeGauges;
	private bool HasTripGauges;
	private bool HasCompassGauge;
	private bool HasOdometerGauge;
	private bool HasFuelUsedGauge;
	private bool HasElevationGauge;
	private bool HasDirectionGauge;
	private bool HasTripDistanceGauge;
	private bool HasTripFuelUsedGauge;

	/// <summary>
	/// Starts true in LoadGauges and is cleared by any unlocked gauge. It chooses between
	/// navigate-back and pan/scroll toggling on a background tap, and it gates pan handlers and
	/// lock notices.
	/// </summary>
	private bool IsGaugesAllLocked;
	/// <summary>
	/// Scratch values overwritten for every gauge loaded or updated. They hold no dash-wide
	/// meaning.
	/// </summary>
	private int TireNo;
	private bool IsTPMSGauge;

	/// <summary>
	/// Set by any gauge flagged as GPS-required, by a speedometer when GPS speed is used, or by a
	/// compass when the GPS compass is used. OnAppearingAsync then shows the GPS notices.
	/// </summary>
	private bool IsGPSRequired;
	/// <summary>
	/// True when a compass gauge uses the device compass. CheckCompass starts it, and ExitViewDash
	/// stops it.
	/// </summary>
	private bool IsUsingCompass;
	/// <summary>
	/// Prevents a new marker update while the previous unawaited UpdateMapThread is still running.
	/// </summary>
	private bool IsUpdatingMap;
	/// <summary>
	/// Toggled by tapping the dual time gauge to switch which clock it emphasises.
	/// </summary>
	private bool ShowHomeTime;
	private bool IsGaugeClick;
	/// <summary>
	/// Set by AppNavigate and cleared in OnStart. While set, UpdateUI stops and further navigation
	/// requests are ignored.
	/// </summary>
	private bool IsNavigating;

	/// <summary>
	/// Seconds, by Helper.TimeDiff divided by 1000, since the engine start time, refreshed in
	/// CheckRanges.
	/// </summary>
	private long EngineWarmUpTime;
	/// <summary>
	/// True only for the UpdateUI pass in which the engine goes from not started to started.
	/// </summary>
	private bool IsEngineStarting;
	private bool IsEngineStarted;
	/// <summary>
	/// Ticks of the last settings save made by UpdatePersistentData, also reset when the dash is
	/// shown.
	/// </summary>
	private long UpdatePersistentDataTime;

	/// <summary>
	/// Zero-based tire index handed to the TPMS page; -1 means no tire was selected.
	/// </summary>
	public static int SelectedTireNo = -1;

	#endregion

	#region Click timer

	/// <summary>
	/// ClickCount counts taps inside the one-second window that the one-shot ClickTimer opens.
	/// IgnoreClick swallows taps after a click has been acted on, until it is cleared.
	/// </summary>
	private System.Threading.Timer ClickTimer;
	private int ClickCount;
	private bool IgnoreClick;

	#endregion

	#region Clock timer

	/// <summary>
	/// One-second clock ticks that redraw time gauges and run a UI update.
	/// </summary>
	private System.Threading.Timer ClockTimer;
	private bool IsClockTimerRunning;

	#endregion

	#region Module level vehicle data

	/// <summary>
	/// Set by ExitViewDash and cleared in OnStart. Long loops and update paths check it to stop
	/// early.
	/// </summary>
	private bool IsExiting;

	/// <summary>
	/// Last values shown by string and total gauges. Each case in UpdateGauges compares against
	/// them and stores the new value after drawing.
	/// </summary>
	private TorqueModes TorqueMode;
	private double FuelUsed;
	private double TripDistance;
	private double TripFuelUsed;
	private double OdometerDistance;

	private double MapLatitude;
	private double MapLongitude;

	/// <summary>
	/// Cruise state last drawn by the CruiseControl gauge, plus the set speed last drawn by the
	/// CruiseSetSpeed gauge.
	/// </summary>
	private bool IsCruiseOn;
	private bool IsCruiseActive;
	private int CruiseSetSpeed;

	/// <summary>
	/// Fault and engine state last drawn, used to detect transitions in the state gauges.
	/// </summary>
	private bool IsStopFault;
	private bool IsWarningFault;

	private bool IsRegenActive;
	private bool IsRetarderEngaged;

	private bool IsBrakeSwitchOn;

	private FanStates FanState = FanStates.NA;
	private SwitchStates BrakeSwitch = SwitchStates.NA;

	/// <summary>
	/// Vehicle tire count plus one, so that tire numbers 1 to TPMSTires index TPMSStatuses
	/// directly. Index 0 maps to no tire.
	/// </summary>
	private int TPMSTiresPlus;
	private TPMSStatus[] TPMSStatuses;

	/// <summary>
	/// _IsKeyChanged holds the last seen App.Vehicle.IsKeyChanged value. IsKeyChanged is true only
	/// for the UpdateUI pass in which that value flips.
	/// </summary>
	private bool _IsKeyChanged;
	private bool IsKeyChanged;
	/// <summary>
	/// IsDriving is speed above zero. IsDrivingStarted becomes true when driving begins, false when
	/// it stops, and is cleared after RefreshUI's extra pass.
	/// </summary>
	private bool IsDriving;
	private bool IsDrivingStarted;
	/// <summary>
	/// True only during ShowDash's full pass, making every update helper redraw whether or not its
	/// value changed.
	/// </summary>
	private bool IsShowingDash;

	/// <summary>
	/// Per-pass change flags. The clock timer sets Time_Changed around each tick, and ShowDash sets
	/// all of them so the first pass draws everything.
	/// </summary>
	private bool Time_Changed;
	private bool Location_Changed;
	private bool TripDistance_Reset;
	private bool EngineStatus_Changed;
	private bool RegenState_Changed;
	private bool RetarderState_Changed;
	private bool TPMSStatus_Changed;

	/// <summary>
	/// Heading from the previous pass. The direction gauge is drawn from it and then refreshed, so
	/// its text trails the GPS by one pass.
	/// </summary>
	private int GPSHeading = App.ID.NotSet;

	/// <summary>
	/// ShowPacketQueue chooses the packet queue or the message queue for the input buffer gauge.
	/// The other fields hold the last count and percent drawn, so unchanged values are skipped.
	/// </summary>
	private bool ShowPacketQueue;
	private bool PrevShowPacketQueue = true;
	private int InputBufferCount;
	private int InputBufferPercent;

	private long TimeMinute;

	/// <summary>
	/// Per-tire alert state and readings from the previous pass, indexed by tire number.
	/// </summary>
	private class TPMSStatus {
		public bool IsTPMSGood;
		public bool IsTPMSDanger;
		public bool IsTPMSWarning;
		public double TireTemp;
		public double TirePressure;
		public bool TireTempChanged;
		public bool TirePressureChanged;
	}

	#endregion

	/// <summary>
	/// Orientation changes are ignored by the base page; this is set before InitializeComponent
	/// builds the XAML.
	/// </summary>
	public DashView() {
		IgnoreOrientationChange = true;
		InitializeComponent();
	}

	/// <summary>
	/// A non-empty dictionary must hold a DashViewParms under "DashView". The dictionary is cleared
	/// afterwards so the same values are not applied again on a later navigation.
	/// </summary>
	public void ApplyQueryAttributes(IDictionary<string, object> Parameters) {
		if (Parameters == null) {
			return;
		}
		if (Parameters.Count == 0) {
			return;
		}
		DashViewParms DashViewParms = Parameters["DashView"] as DashViewParms;
		IsNightTime = DashViewParms.IsNightTime;
		IsDemoMode = DashViewParms.IsDemoMode;
		TakeScreenShot = DashViewParms.TakeScreenShot;
		Parameters.Clear();
	}

	/// <summary>
	/// Returns false after navigating back when the dash has no gauges. Otherwise it resets the
	/// per-visit flags, applies orientation locking and background colour, and rebuilds the gauges
	/// when the page is first loading, is reloading, is returning from gauge customizing, or the
	/// gauge list changed.
	/// </summary>
	public async override Task<bool> OnStart() {
		if (App.VehicleDash.GaugesCount == 0) {
			await App.NavigateBack();
			return false;
		}
		if (ToggleDayNight) {
			ToggleDayNight = false;
			App.VehicleDash.Data.IsNightTime = IsNightTime;
		}
		if (!(await base.OnStart())) {
			return false;
		}
		IsInitialized = false;
		IsScrolling = false;
		// Data counts as already retrieved when the adapter is not connected or has been connected
		// before, so RefreshUI is not held back waiting for ConnectData.
		IsRetrievedData = App.HasBeenConnected | !App.IsConnected;
		IsLoadingPage = !App.IsReloadingPage;
		App.DeviceHelper.ClearNotifications();
		IsExiting = false;
		IsNavigating = false;
		WasCustomizingDash = App.PreviousAppPage == App.Pages.DashCustomize;
		WasCustomizingGauges = App.PreviousAppPage == App.Pages.GaugeCustomize;
		App.AudioPlayer.Stop();
		StopClickTimer();

		if (App.VehicleDash.Data.LockOrientation) {
			App.DeviceHelper.LockRotation(true);
		} else {
			App.DeviceHelper.UnlockRotation();
		}

		// The background is set here because OnAppearingAsync tells the base page not to set it.
		Microsoft.Maui.Graphics.Color color = await App.VehicleDash.GetDashBackgroundColor(true);
		BackgroundColor = color;

		// A rebuild failure sends the user back instead of showing an empty page.
		if (IsLoadingPage || IsReloadingPage || WasCustomizingGauges || !IsDashEqual) {
			if (!(await InitializeGauges())) {
				await App.NavigateBack();
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Shows the getting-started notice for the current layout style once. The matching settings
	/// flag is saved only when the user confirms, and the notice is skipped while taking a
	/// screenshot.
	/// </summary>
	public async override Task OnStartup(bool IgnoreAlerts = false) {
		if (!TakeScreenShot) {
			string GettingStarted = "";
			if (App.VehicleDash.Data.IsAbsoluteLayout && !App.Settings.Data.ShowGaugesNoticeAbsolute) {
				GettingStarted = Language.Base.Dash_View_ShowDragDrop + "\r\n\r\n" + Language.Base.Dash_View_ShowCustomize + Language.Base.Dash_View_ShowSingleTap;
			} else if (App.VehicleDash.Data.IsSimpleDash && !App.Settings.Data.ShowGaugesNoticeStacked) {
				GettingStarted = Language.Base.Dash_View_ShowCustomize;
			}
			if (GettingStarted != "") {
				GettingStarted += Language.Base.Dash_View_GettinStarted;
				if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, GettingStarted)) {
					if (App.VehicleDash.Data.IsAbsoluteLayout) {
						App.Settings.Data.ShowGaugesNoticeAbsolute = true;
					} else {
						App.Settings.Data.ShowGaugesNoticeStacked = true;
					}
					App.Settings.IsUpdated = true;
				}
			}
		}
		await base.OnStartup();
	}

	/// <summary>
	/// Runs in a fixed order: disable the page, set full-screen for the scroll axes, run the gauge
	/// test sweep on first load, draw the dash, hand over to CheckScreenShot if capturing, show the
	/// notices, reset scrolling and paging, and defer FinishLoading. Returns false when capturing a
	/// screenshot.
	/// </summary>
	public async override Task<bool> OnAppearingAsync(bool SetBackgroundColor = true) {
		if (! await base.OnAppearingAsync(false)) {
			return false;
		}
		await App.DisablePage();

		App.DeviceHelper.SetFullScreen(ScrollVertical, ScrollHorizontal);

		if (IsLoadingPage && !TakeScreenShot) {
			await TestGauges();
		}

		await ShowDash();

		if (TakeScreenShot) {
			await CheckScreenShot();
			return false;
		}
		if (!IsGaugesAllLocked) {
			await CheckAndroidPan();
		}
		if (IsCheckFuelTankCapacity) {
			await CheckFuelTankCapacity();
		}
		if (IsCheckDefTankCapacity) {
			await CheckDefTankCapacity();
		}
		await CheckDashNotFullyLocked();
		if (IsGPSRequired) {
			await CheckGPSRequired();
			if (HasCompassGauge) {
				await CheckGPSHeading();
			}
			if (HasDirectionGauge) {
				await CheckGPSDirection();
			}
			if (HasElevationGauge) {
				await CheckGPSElevation();
			}
		}
		if (HasMapGauge) {
			await CheckMap();
		}
		if (IsUsingCompass) {
			await CheckCompass();
		}

		// Ends with the scroll view at its top-left corner, before PageNo is reset to 1.
		await Controls.ScrollToRight(PageScrollView2, false);
		await Controls.ScrollToLeft(PageScrollView2, false);
		await Controls.ScrollToBottom(PageScrollView2, false);
		await Controls.ScrollToTop(PageScrollView2, false);

		PageNo = 1;

		// A fully locked dash is always in scroll mode because it cannot be panned.
		if (IsGaugesAllLocked) {
			AndroidScrolling = true;
		}
		await ShowScrollPanAlert();
		await CheckNextPrev();
		if (IsScrolling) {
			await Controls.ScrollFirstPage(PageScrollView2, false);
		}

		// Queued through Task.Run and the main thread so FinishLoading runs after this method
		// returns; it is not awaited.
		_ = Task.Run(() => {
			MainThread.BeginInvokeOnMainThread(() => {
				_ = FinishLoading();
			});
		});
		return true;
	}

	/// <summary>
	/// Keeps the page disabled until the page load and the snap/size pass are finished. The clock
	/// timer starts only here, so timer-driven updates never overlap loading.
	/// </summary>
	private async Task FinishLoading() {
		await App.DisablePage();
		await WaitForPageLoad();
		await CheckSnapSizeToGrid();
		IsLoadingPage = false;
		StartClockTimer();
		await App.EnablePage();
	}

	/// <summary>
	/// Leaving the page always runs ExitViewDash, which may save the dash.
	/// </summary>
	public async override Task<bool> OnNavigate() {
		await base.OnNavigate();
		await ExitViewDash();
		return true;
	}

	/// <summary>
	/// The override is async void, so exceptions are caught here and reported instead of escaping.
	/// DoSizeAllocated decides whether the base layout pass runs.
	/// </summary>
	protected async override void OnSizeAllocated(double Width, double Height) {
		try {
			if (!DoSizeAllocated()) {
				return;
			}
			base.OnSizeAllocated(Width, Height);
		}
		catch (Exception ex) {
			await App.RaiseSystemError("DashView OnSizeAllocated - " + App.CurrentAppPage.ToString(), ex, Helper.GetMethodTrace());
		}
	}
	/// <summary>
	/// Registers this page with no scroll view, clears all state from a previous dash, and marks
	/// the next pass as the initial startup.
	/// </summary>
	public async override Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true) {
		await base.ShowPage(this, null);
		ClearPage();
		IsInitialStartup = true;
		PageScrollView2.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
		PageScrollView2.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
	}

	/// <summary>
	/// Resets every flag that LoadGauge and the notices set, and empties the containers. It starts
	/// a new DashLayout and gives row 1 (the scroll view) the remaining height while row 2 (the pan
	/// host) is collapsed.
	/// </summary>
	private void ClearPage() {
		try {
			if (GaugeRowLayout != null) {
				GaugeRowLayout.Clear();
			}
			if (GaugesStackLayout != null) {
				GaugesStackLayout.Clear();
			}
			if (GaugesAbsoluteLayout != null) {
				GaugesAbsoluteLayout.Clear();
			}
			if (PanGauge != null) {
				PanGauge = null;
			}
			if (MapGauge != null) {
				MapGauge = null;
			}

			PidList.Clear();

			HasMapGauge = false;
			HasTimeGauges = false;
			HasTripGauges = false;
			HasCompassGauge = false;
			HasOdometerGauge = false;
			HasFuelUsedGauge = false;
			HasElevationGauge = false;
			HasDirectionGauge = false;
			HasTripDistanceGauge = false;
			HasTripFuelUsedGauge = false;
			IsGPSRequired = false;
			IsUsingCompass = false;
			IsTripMarker = false;
			IsTPMSGauge = false;
			ShowTorque = false;
			ShownMaxTorque = false;
			ShownFuelFillUp = false;
			ShownTPMSNotEnabled = false;

			DoShowNextPrev = false;
			AndroidScrolling = true;
			PageNo = 1;
			SelectedTireNo = -1;

			DashLayout = new StackLayout();
			AndroidLayoutIsVisible = false;
			PageScrollView1IsVisible = true;
		}
		catch {
			throw;
		}
	}

	/// <summary>
	/// Distinct PIDs collected from the gauges and sent in one batch by SendPIDs.
	/// </summary>
	private List<BFPIDs> PidList = new List<BFPIDs>();
	/// <summary>
	/// If base.ConnectData fails, IsRetrievedData is still set so updates can run with whatever
	/// data exists. On success, PIDs are gathered for every z-ordered gauge and sent, trip data is
	/// loaded if needed, and _IsKeyChanged is seeded so the first UpdateUI does not report a key
	/// change.
	/// </summary>
	public async override Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true) {
		if (!(await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect))) {
			IsRetrievedData = true;
			return false;
		}
		await App.Vehicle.StopVINRequest();
		PidList.Clear();
		for (int Index = 0; Index < App.VehicleDash.GaugesCount; Index++) {
			await GetGaugeData(Index);
		}
		await SendPIDs();
		if (GetTripData) {
			await App.Trip.GetData();
		}
		IsRetrievedData = true;
		if (! await DataConnected()) {
			return false;
		}
		_IsKeyChanged = App.Vehicle.IsKeyChanged;
		await UpdateGUI();
		return true;
	}
	/// <summary>
	/// Skips NA and duplicates, so shared PIDs such as Odometer are batched only once.
	/// </summary>
	private void AddPID(BFPIDs Pid) {
		if (Pid == BFPIDs.NA) {
			return;
		}
		if (!PidList.Contains(Pid)) {
			PidList.Add(Pid);
		}
	}

	/// <summary>
	/// This overload sends the PID immediately with its own interval rather than adding it to the
	/// batch.
	/// </summary>
	private async Task AddPID(BFPIDs Pid, int Interval) {
		await App.CommData.SendPid(Pid, Interval);
	}
	/// <summary>
	/// Sends the collected batch. MaxRPM and Speedometer are then requested on their own when no
	/// gauge asked for them, so they are always requested.
	/// </summary>
	private async Task SendPIDs() {
		BFPIDs[] PidArray = new BFPIDs[PidList.Count];
		PidList.CopyTo(PidArray);
		await App.CommData.SendPids(PidArray);
		if (! PidList.Contains(BFPIDs.MaxRPM)) {
			await App.CommData.SendPid(BFPIDs.MaxRPM);
		}
		if (! PidList.Contains(BFPIDs.Speedometer)) {
			await App.CommData.SendPid(BFPIDs.Speedometer);
		}
	}

	#region Screenshot

	/// <summary>
	/// Opacity goes back to 1 because TestGauges left the page at 0.75. After a confirmed capture
	/// (with a short pause first), the JPEG at quality 100 is read into a buffer sized to the
	/// stream. Demo mode and the night flag are then restored, and the bytes go back to
	/// DashCustomize.
	/// </summary>
	private async Task CheckScreenShot() {
		Opacity = 1;
		ScreenCapture = null;
		App.Alert.AllowAlerts();
		try {
			if (await Alert.ShowConfirmAlert(Language.Base.Dash_Customize_Upload, Language.Base.Dash_Customize_ScreenShot)) {
				await Helper.SleepAsync(100);
				IScreenshotResult Image = await Microsoft.Maui.Media.Screenshot.Default.CaptureAsync();
				Stream stream = await Image.OpenReadAsync(ScreenshotFormat.Jpeg, 100);
				ScreenCapture = new byte[stream.Length];
				stream.ReadExactly(ScreenCapture);
			} else {
				ScreenCapture = new byte[] { };
			}
		}
		catch (Exception ex) {
			EventLog.LogMessage("DashView CheckScreenShot", ex);
		}
		TakeScreenShot = false;
		await App.SetDemoMode(IsDemoMode, false);
		App.VehicleDash.Data.IsNightTime = IsNightTime;
		DashCustomizeParms Parm = new() {
			TakenScreenShot = true,
			ScreenCapture = ScreenCapture
		};
		await App.NavigateBack("DashCustomize", Parm);
	}

	#endregion

	#region Initialize Dash

	/// <summary>
	/// Snapshots the gauge list, picks gauges per row for the current orientation, and clears
	/// cruise, fault and state memories. Regen, retarder and TPMS change flags start true so their
	/// first pass draws. The TPMS array gets one entry per tire plus the unused slot 0.
	/// </summary>
	private async Task<bool> InitializeGauges() {
		CopyDash();
		if (App.IsLandscape) {
			GaugesPerRow = App.VehicleDash.Data.GaugesPerRowLandscape;
		} else {
			GaugesPerRow = App.VehicleDash.Data.GaugesPerRowPortrait;
		}
		AdjustedNextPrev = false;

		IsCruiseOn = false;
		IsCruiseActive = false;
		CruiseSetSpeed = 0;
		IsBrakeSwitchOn = false;
		IsStopFault = false;
		IsWarningFault = false;
		IsRegenActive = false;
		IsRetarderEngaged = false;
		EngineStatus_Changed = false;
		RegenState_Changed = true;
		RetarderState_Changed = true;
		TPMSStatus_Changed = true;

		TPMSTiresPlus = App.Vehicle.TPMSTires + 1;
		TPMSStatuses = new TPMSStatus[TPMSTiresPlus];
		for (int Index = 0; Index < TPMSTiresPlus; Index++) {
			TPMSStatuses[Index] = new TPMSStatus();
		}

		GridSizeVertical = App.VehicleDash.Data.GridSizeVertical;
		GridSizeHorizontal = App.VehicleDash.Data.GridSizeHorizontal;

		return await LoadGauges();
	}
	/// <summary>
	/// Starts Test on every locked graphic gauge. It then polls every 100 units of SleepAsync,
	/// restarting the scan each time, until no gauge reports IsTestRunning. It returns early if the
	/// page is exiting, and otherwise ends by dimming the page to GaugeVisibilityFactor.
	/// </summary>
	private async Task TestGauges() {
		if (App.VehicleDash.GraphicCount == 0) {
			return;
		}
		Opacity = 1;
		Gauge DashGauge;
		for (int Index = 0; Index < App.VehicleDash.GaugesCount; Index++) {
			if (IsExiting) {
				return;
			}
			DashGauge = GetGraphicGauge(Index);
			if (DashGauge != null) {
				if (DashGauge.IsLocked) {
					DashGauge.Test();
				}
			}
		}
		bool IsTestRunning = true;
		while (IsTestRunning) {
			IsTestRunning = false;
			for (int Index = 0; Index < App.VehicleDash.GaugesCount; Index++) {
				if (IsExiting) {
					return;
				}
				DashGauge = GetGraphicGauge(Index);
				if (DashGauge != null) {
					if (DashGauge.IsTestRunning) {
						IsTestRunning = true;
						await Helper.SleepAsync(100);
						break;
					}
				}
			}
		}
		Opacity = GaugeVisibilityFactor;
	}
	/// <summary>
	/// In the absolute layout, Index counts only non-text gauges in child order. In the stacked
	/// layout it counts every gauge across the rows. Returns null when Index is past the end.
	/// </summary>
	private Gauge GetGraphicGauge(int Index) {
		GaugeIndex = 0;
		Gauge DashGauge;
		if (App.VehicleDash.Data.IsAbsoluteLayout) {
			for (int DashIndex = 0; DashIndex < GaugesAbsoluteLayout.Children.Count; DashIndex++) {
				DashGauge = (Gauge)GaugesAbsoluteLayout.Children[DashIndex];
				if (! (DashGauge is BfTextGauge)) {
					if (Index == GaugeIndex) {
						return DashGauge;
					}
					GaugeIndex++;
				}
			}
		} else {
			for (int i = 0; i < GaugesStackLayout.Children.Count; i++) {
				GaugeRowLayout = (StackLayout)GaugesStackLayout.Children[i];
				for (int RowIndex = 0; RowIndex < GaugeRowLayout.Children.Count; RowIndex++) {
					DashGauge = (Gauge)GaugeRowLayout.Children[RowIndex];
					if (Index == GaugeIndex) {
						return DashGauge;
					}
					GaugeIndex++;
				}
			}
		}
		return null;
	}
	/// <summary>
	/// IsInitialized must be set first or UpdateGUI does nothing. The following forced pass sets
	/// every change flag and marks every tire reading as changed, so each gauge draws once even
	/// with unchanged data.
	/// </summary>
	private async Task ShowDash() {
		IsInitialized = true;
		await UpdateGUI();
		App.GPS.UpdateGUI = true;
		IsShowingDash = true;
		Time_Changed = true;
		Location_Changed = true;
		TripDistance_Reset = true;
		EngineStatus_Changed = true;
		RegenState_Changed = true;
		RetarderState_Changed = true;
		TPMSStatus_Changed = true;
		UpdatePersistentDataTime = DateTime.UtcNow.Ticks;
		for (int x = 0; x < TPMSTiresPlus; x++) {
			TPMSStatuses[x].TireTempChanged = true;
			TPMSStatuses[x].TirePressureChanged = true;
		}
		await ShowGaugeData();
		IsShowingDash = false;
		IsInitialStartup = false;
	}
	/// <summary>
	/// The first switch requests the gauge's own PID: MaxSpeed every 1000, DefUsed every 3000 and
	/// ActiveFaults every 5000 go out immediately, while the rest are batched. The second switch
	/// adds supporting PIDs; for example, TripFuelEcon adds Odometer, Distance, FuelUsed, FuelLevel
	/// or GaseousFuelUsed, and MaxRange.
	/// </summary>
	private async Task GetGaugeData(int Index) {
		GaugesParameter GaugesParameter = App.VehicleDash.ZOrderParameters[Index];
		switch (GaugesParameter.Pid) {
			case BFPIDs.MaxSpeed:
				await AddPID(GaugesParameter.Pid, 1000);
				break;
			case BFPIDs.DefUsed:
				await AddDefUsed();
				break;
			case BFPIDs.ActiveFaults:
				await AddFaults();
				break;
			default:
				AddPID(GaugesParameter.Pid);
				break;
		}
		switch (GaugesParameter.GaugeType) {
			case GaugeTypes.Odometer:
			case GaugeTypes.TripDistance:
			case GaugeTypes.MilesCounter:
				AddDistance();
				break;
			case GaugeTypes.FuelLevel:
			case GaugeTypes.FuelTank1:
			case GaugeTypes.FuelRemaining:
			case GaugeTypes.FuelUsed:
				AddFuelUsed();
				break;
			case GaugeTypes.IntakeTemp:
				AddPID(BFPIDs.IntakeTemp);
				break;
			case GaugeTypes.OutsideTemp:
				AddPID(BFPIDs.AmbientAirTemp);
				AddPID(BFPIDs.IntakeTemp);
				break;
			case GaugeTypes.ExhaustTemp:
				if (!App.Settings.Data.IgnoreDEF) {
					AddPID(BFPIDs.ExhaustTemp);
				}
				break;
			case GaugeTypes.DPFIntakePressure:
				AddPID(BFPIDs.DPFPressureLoRes);
				break;
			case GaugeTypes.TripMeter:
				AddDistance();
				if (GaugesParameter.IsFullTripMeter) {
					AddFuelUsed();
				}
				break;
			case GaugeTypes.AvgFuelEcon:
				if (App.Settings.Data.CalculateFuelEconomy) {
					AddDistance();
					AddFuelUsed();
				}
				break;
			case GaugeTypes.InstFuelEcon:
				if (App.Settings.Data.CalculateInstantFuelEconomy) {
					AddFuelUsed();
					AddPID(BFPIDs.Speedometer);
				}
				break;
			case GaugeTypes.HoursRemaining:
				AddFuelUsed();
				AddPID(BFPIDs.TotalHours);
				break;
			case GaugeTypes.DefRemaining:
				await AddDefUsed();
				break;
			case GaugeTypes.DistanceToEmpty:
			case GaugeTypes.TripFuelEcon:
			case GaugeTypes.TripDistRemaining:
				AddDistance();
				AddFuelUsed();
				AddPID(BFPIDs.MaxRange);
				break;
			case GaugeTypes.DefDistRemaining:
			case GaugeTypes.TripDefDistRemaining:
				AddDistance();
				await AddDefUsed();
				break;
			case GaugeTypes.TPMS:
			case GaugeTypes.TireTemp:
			case GaugeTypes.TirePressure:
				if (App.Vehicle.HasTrailerTires) {
					AddPID(BFPIDs.TrailerPressure);
				}
				break;
		}
	}
	/// <summary>
	/// Odometer and Distance are both needed by every distance-based gauge.
	/// </summary>
	private void AddDistance() {
		AddPID(BFPIDs.Odometer);
		AddPID(BFPIDs.Distance);
	}
	/// <summary>
	/// Gaseous-fuel vehicles request the gaseous fuel used PID in place of fuel level.
	/// </summary>
	private void AddFuelUsed() {
		AddPID(BFPIDs.FuelUsed);
		if (App.Settings.Data.UsesGaseousFuel) {
			AddPID(BFPIDs.GaseousFuelUsed);
		} else {
			AddPID(BFPIDs.FuelLevel);
		}
	}
	private async Task AddFaults() {
		await AddPID(BFPIDs.ActiveFaults, 5000);
	}
	private async Task AddDefUsed() {
		await AddPID(BFPIDs.DefUsed, 3000);
	}
	#endregion

	#region Update Dash

	/// <summary>
	/// Demo data needs no connection, so updates are unblocked here and a pass runs at once.
	/// </summary>
	public async override Task ShowDemo() {
		await base.ShowDemo();
		IsRetrievedData = true;
		await UpdateGUI();
	}

	/// <summary>
	/// Re-entrant calls return true without work, so overlapping timer and handler calls collapse
	/// into one pass. Returns false until ShowDash has marked the page initialized; the finally
	/// block always clears the guard.
	/// </summary>
	public async override Task<bool> UpdateGUI(bool IsFirstTime = false) {
		try {
			if (IsUpdatingGUI) {
				return true;
			}
			IsUpdatingGUI = true;
			if (! IsInitialized) {
				return false;
			}
			if (! await base.UpdateGUI(IsFirstTime)) {
				return false;
			}
			IsUpdatingGUI = false;
			return true;
		}
		finally {
			IsUpdatingGUI = false;
		}
	}

	/// <summary>
	/// Stops while exiting, navigating or panning. Otherwise it turns vehicle state into one-pass
	/// flags: key flip, engine-start transition (which also re-arms range alerts), driving start,
	/// and map location change, before refreshing the gauges.
	/// </summary>
	public async override Task UpdateUI(bool IsFirstTime = false) {
		if (IsExiting) {
			return;
		}
		if (IsNavigating) { 
			return;
		}
		if (IsPaning) { 
			return;
		}

		if (_IsKeyChanged != App.Vehicle.IsKeyChanged) {
			_IsKeyChanged = App.Vehicle.IsKeyChanged;
			IsKeyChanged = true;
		} else {
			IsKeyChanged = false;
		}

		bool NewIsEngineStarted = App.Vehicle.CheckEngineStarted(App.Vehicle.RPM);
		IsEngineStarting = NewIsEngineStarted && (NewIsEngineStarted != IsEngineStarted);
		IsEngineStarted = NewIsEngineStarted;
		if (IsEngineStarting) {
			ResetShownAlerts();
		}

		bool NewIsDriving = App.Vehicle.Speed > 0;
		if (NewIsDriving != IsDriving) {
			IsDriving = NewIsDriving;
			IsDrivingStarted = NewIsDriving;
		}

		if (IsDashMap) {
			if ((MapLatitude != App.GPS.Latitude) || (MapLongitude != App.GPS.Longitude)) {
				Location_Changed = true;
				MapLatitude = App.GPS.Latitude;
				MapLongitude = App.GPS.Longitude;
			} else {
				Location_Changed = false;
			}
		}
		await RefreshUI();
	}
	/// <summary>
	/// Waits for ShowDash and for data to be retrieved. When driving has just started or the engine
	/// is starting, it runs a second pass, and only that pass clears IsDrivingStarted.
	/// </summary>
	private async Task RefreshUI() {
		if (! IsInitialized) {
			return;
		}
		if (! IsRetrievedData) {
			return;
		}
		if (IsExiting) {
			return;
		}

		await ShowGaugeData();

		if (IsDrivingStarted || IsEngineStarting) {
			await ShowGaugeData();
			IsDrivingStarted = false;
		}
	}
	#endregion

	#region Load Gauges
	/// <summary>
	/// Assumes all gauges are locked until LoadGauge finds an unlocked one. It loads the z-ordered
	/// parameters, builds the chosen layout, and attaches page-level single and double tap
	/// recognizers plus a size handler. It then loads the current trip when trip gauges exist and
	/// no trip is started. Returns false only when the z-order cannot be loaded.
	/// </summary>
	private async Task<bool> LoadGauges() {
		IsGaugesAllLocked = true;
		if (! await App.VehicleDash.GetZOrderParameters()) {
			return false;
		}

		if (App.VehicleDash.Data.IsAbsoluteLayout) {
			await LoadAbsoluteLayout();
		} else {
			await LoadStackLayout();
		}

		TapGestureRecognizer tapSingle = new () {
			NumberOfTapsRequired = 1
		};
		tapSingle.Tapped += DashPage_Clicked;

		TapGestureRecognizer tapDouble = new () {
			NumberOfTapsRequired = 2
		};
		tapDouble.Tapped += DashPage_DoubleClicked;

		if (App.VehicleDash.Data.IsAbsoluteLayout) {
			GaugesAbsoluteLayout.GestureRecognizers.Add(tapSingle);
			GaugesAbsoluteLayout.GestureRecognizers.Add(tapDouble);
			GaugesAbsoluteLayout.SizeChanged += GaugesAbsoluteLayout_SizeChanged;
			// A stored width or height of zero or less leaves the layout auto-sized; SaveDash
			// later records the measured size.
			if (App.VehicleDash.Data.Width > 0) {
				GaugesAbsoluteLayout.WidthRequest = App.VehicleDash.Data.Width;
			}
			if (App.VehicleDash.Data.Height > 0) {
				GaugesAbsoluteLayout.HeightRequest = App.VehicleDash.Data.Height;
			}
		} else {
			GaugesStackLayout.GestureRecognizers.Add(tapSingle);
			GaugesStackLayout.GestureRecognizers.Add(tapDouble);
			GaugesStackLayout.SizeChanged += GaugesStackLayout_SizeChanged;
		}

		if (HasTripGauges) {
			if (! App.Trip.IsStarted) {
				bool OldGetTripData = await App.Trip.GetCurrentTrip();
				GetTripData = OldGetTripData;
			}
		}
		if (GaugeChanged) {
			GaugeChanged = false;
			await App.VehicleDash.Save();
		}
		return true;
	}
	/// <summary>
	/// A row is closed and added whenever IsNewRow holds after a gauge, and a fresh row starts
	/// unless that was the last gauge. An unfilled final row is added after the last gauge. For
	/// example, with 2 per row and 3 gauges, the result is rows of 2 and 1.
	/// </summary>
	private async Task LoadStackLayout() {
		FillerCount = 0;
		FillerIndex = 0;
		GaugeRowLayout = new StackLayout();
		GaugesStackLayout = new StackLayout();
		GaugesStackLayout.Orientation = StackOrientation.Vertical;
		GaugesStackLayout.VerticalOptions = LayoutOptions.Fill;
		for (int Index = 0; Index < App.VehicleDash.GaugesCount; Index++) {
			GaugesParameter GaugesParameter = App.VehicleDash.ZOrderParameters[Index];
			await LoadGauge(GaugesParameter, Index, true);
			if (IsNewRow) {
				GaugesStackLayout.Children.Add(GaugeRowLayout);
				if (Index < App.VehicleDash.GaugesCount - 1) {
					GaugeRowLayout = new StackLayout();
				}
			} else {
				if (Index == App.VehicleDash.GaugesCount - 1) {
					GaugesStackLayout.Children.Add(GaugeRowLayout);
				}
			}
		}
		await SetDashLayout();
	}
	/// <summary>
	/// GaugesPerRow must be nonzero. As an example with fillers, 3 per row and a filler of 1 on the
	/// first gauge give FillerIndex values 2, 4 and 6, so the row closes after the third gauge.
	/// </summary>
	private bool IsNewRow {
		get {
			return (FillerIndex % GaugesPerRow == 0);
		}
	}
	/// <summary>
	/// Recomputes the scroll axes from the stacked content size against the page size, and shows
	/// the next/prev bar only when something overflows.
	/// </summary>
	private async void GaugesStackLayout_SizeChanged(object sender, EventArgs e) {
		ScrollHorizontal = GaugesStackLayout.Width > PageWidth;
		ScrollVertical = GaugesStackLayout.Height > PageHeight;
		if (ScrollHorizontal || ScrollVertical) {
			await CheckNextPrev();
		}
	}
	/// <summary>
	/// Tank capacity checks are cleared before loading, the next/prev bar is hidden until sizing
	/// decides paging, and gauges whose colour matches the page background are made transparent.
	/// </summary>
	private async Task LoadAbsoluteLayout() {
		IsCheckFuelTankCapacity = false;
		IsCheckDefTankCapacity = false;
		NextPrevLayout.IsVisible = false;
		GaugesAbsoluteLayout = new AbsoluteLayout();
		await LoadAbsoluteLayoutGauges();
		CheckBackgroundColor();
		await SetDashLayout();
	}
	private async Task LoadAbsoluteLayoutGauges() {
		for (int Index = 0; Index < App.VehicleDash.ZOrderParameters.Count; Index++) {
			GaugesParameter GaugesParameter = App.VehicleDash.ZOrderParameters[Index];
			await LoadGauge(GaugesParameter, Index, false);
		}
	}
	/// <summary>
	/// Treats an overflow of less than one unit as fitting and snaps the layout and grid to the
	/// page size. It then redetects the scroll axes. When paging applies, it rounds the scrolling
	/// size up to whole pages: for example, PageWidth 400 and Width 900 leave remainder 100, so
	/// Width becomes 1200 and MaxWidthPages comes from Helper.RoundUp(3).
	/// </summary>
	private async void GaugesAbsoluteLayout_SizeChanged(object sender, EventArgs e) {
		double TopOverlapHeight = 0;
		double PageWidth = App.PageWidth;
		double PageHeight = App.PageHeight;
		double Width = GaugesAbsoluteLayout.Width;
		double Height = GaugesAbsoluteLayoutHeight;
		double WidthRemainder = Width - PageWidth;
		if (WidthRemainder > 0 && WidthRemainder < 1) {
			Width = PageWidth;
			GaugesAbsoluteLayout.WidthRequest = Width;
			PageGrid.WidthRequest = Width;
		}
		double HeightRemainder = Height - PageHeight;
		if (HeightRemainder > 0 && HeightRemainder < 1) {
			Height = PageHeight;
			GaugesAbsoluteLayout.HeightRequest = Height;
			PageGrid.HeightRequest = Height;
		}
		IsScrolling = false;
		SetScrollingAndroid();
		if (NextPrevLayout.IsVisible) {
			TopOverlapHeight = App.NextPrevHeight;
		}
		// Runs when paging was requested or the measured width differs from the requested width.
		// Without horizontal scrolling, a dash narrower than the page is only stretched to the
		// page width.
		if (DoShowNextPrev || Width != GaugesAbsoluteLayout.WidthRequest) {
			if (DoShowNextPrev || ScrollHorizontal) {
				double PageRemainder = Width % PageWidth;
				if (PageRemainder > 0) {
					Width = Width - PageRemainder + PageWidth;
				}
				MaxWidthPages = (int)Helper.RoundUp(Width / PageWidth);
				GaugesAbsoluteLayout.WidthRequest = Width;
			} else {
				if (PageWidth > Width) {
					GaugesAbsoluteLayout.WidthRequest = PageWidth;
				}
			}
		}
		if (DoShowNextPrev || Height != GaugesAbsoluteLayout.HeightRequest) {
			// Height rounding also subtracts the status bar and any next/prev bar. For example,
			// PageHeight 800 and Height 1000 with bars 24 and 40 give 1000 - 200 + 800 - 64 =
			// 1536.
			if (DoShowNextPrev || ScrollVertical) {
				double PageRemainder = Height % PageHeight;
				if (PageRemainder > 0) {
					Height = Height - PageRemainder + PageHeight - App.StatusBarHeight - TopOverlapHeight;
				}
				MaxHeightPages = (int)Helper.RoundUp(Height / PageHeight);
				GaugesAbsoluteLayout.HeightRequest = Height;
			} else {
				if (PageHeight > Height && App.NextPrevHeight == 0) {
					GaugesAbsoluteLayout.HeightRequest = PageHeight;
				}
			}
		}
		// DoShowNextPrev is consumed once, so one pan that resized the layout triggers one paging
		// recalculation.
		if (DoShowNextPrev) {
			DoShowNextPrev = false;
			await CheckNextPrev();
		}
	}
	/// <summary>
	/// Both scroll views share one handler.
	/// </summary>
	private void PageScrollView1_Scrolled(object sender, ScrolledEventArgs EventArgs) {
		PageScrollView_Scrolled(sender, EventArgs);
	}
	private void PageScrollView2_Scrolled(object sender, ScrolledEventArgs EventArgs) {
		PageScrollView_Scrolled(sender, EventArgs);
	}
	/// <summary>
	/// A partially revealed next page counts as the current page. With PageWidth 400, ScrollX 400
	/// gives page 2, but ScrollX 450 gives page 3. The local PageNo shadows the field until
	/// ShowPageNo stores it.
	/// </summary>
	private void PageScrollView_Scrolled(object sender, ScrolledEventArgs EventArgs) {
		int PageNo;
		double Remainder;
		double PageWidth = App.PageWidth;
		double PageHeight = App.PageHeight;
		if (ScrollHorizontal) {
			PageNo = (int)(EventArgs.ScrollX / PageWidth);
			Remainder = EventArgs.ScrollX % PageWidth;
		} else {
			PageNo = (int)(EventArgs.ScrollY / PageHeight);
			Remainder = EventArgs.ScrollY % PageHeight;
		}
		if (Remainder == 0) {
			PageNo++;
		} else {
			PageNo += 2;
		}
		if (PageNo != this.PageNo) {
			ShowPageNo(PageNo);
		}
	}
	/// <summary>
	/// The caller clears both axes first. The scan stops at the first gauge that makes either axis
	/// scroll, so at most one axis is set here.
	/// </summary>
	private void SetScrollingAndroid() {
		Gauge DashGauge;
		for (int DashIndex = 0; DashIndex < GaugesAbsoluteLayout.Children.Count; DashIndex++) {
			DashGauge = (Gauge)GaugesAbsoluteLayout.Children[DashIndex];
			CheckAndroidScrolling(DashGauge.AbsoluteX, DashGauge.AbsoluteY, DashGauge.GaugeWidth, DashGauge.GaugeHeight, DashGauge.WidthRequest, DashGauge.HeightRequest);
			if (IsScrolling) {
				return;
			}
		}
	}
	/// <summary>
	/// Uses the larger of the measured and requested size. A gauge whose left edge lies beyond the
	/// page width minus its width sets horizontal scrolling; only if not does its top edge test
	/// vertical. For example, PageWidth 400, width 150 and X 300 gives 300 &gt; 250, so horizontal.
	/// </summary>
	private void CheckAndroidScrolling(double AbsoluteX, double AbsoluteY, double GaugeWidth, double GaugeHeight, double WidthRequest, double HeightRequest) {
		double PageWidth = App.PageWidth;
		double PageHeight = App.PageHeight;
		GaugeWidth = Math.Max(GaugeWidth, WidthRequest);
		GaugeHeight = Math.Max(GaugeHeight, HeightRequest);
		if (AbsoluteX > (PageWidth - GaugeWidth)) {
			ScrollHorizontal = true;
		} else if (AbsoluteY > (PageHeight - GaugeHeight)) {
			ScrollVertical = true;
		}
	}
	/// <summary>
	/// For the absolute layout, AndroidScrolling is taken from the parameter, whose default false
	/// leaves an unlocked dash in pan mode after loading. A locked dash is switched back to scroll
	/// mode in OnAppearingAsync.
	/// </summary>
	private async Task SetDashLayout(bool IsAndroidScrolling = false) {
		DashLayout.Children.Clear();
		PageScrollView2.Content = DashLayout;
		if (App.VehicleDash.Data.IsAbsoluteLayout) {
			AndroidScrolling = IsAndroidScrolling;
			await SetDashLayoutAndroid();
		} else {
			DashLayout.Children.Add(GaugesStackLayout);
		}
	}

	/// <summary>
	/// Row 2 of PageGrid hosts the pan-mode layout. It gets the remaining height when visible and
	/// zero otherwise.
	/// </summary>
	private bool AndroidLayoutIsVisible {
		set {
			AndroidLayout.IsVisible = value;
			if (AndroidLayout.IsVisible) {
				PageGrid.RowDefinitions[2].Height = GridLength.Star;
			} else {
				PageGrid.RowDefinitions[2].Height = new GridLength(0);
			}
		}
	}
	/// <summary>
	/// Row 1 of PageGrid hosts the scroll view. It gets the remaining height when visible and zero
	/// otherwise.
	/// </summary>
	private bool PageScrollView1IsVisible {
		set {
			PageScrollView1.IsVisible = value;
			if (PageScrollView1.IsVisible) {
				PageGrid.RowDefinitions[1].Height = GridLength.Star;
			} else {
				PageGrid.RowDefinitions[1].Height = new GridLength(0);
			}
		}
	}

	/// <summary>
	/// Both hosts are emptied first, so the absolute layout is never added while still a child of
	/// the other. Pan mode sizes the layout to PageNo pages, or PageNo + 1 past the first page,
	/// along each scrolling axis. Any failure is reported and the page reloads.
	/// </summary>
	private async Task SetDashLayoutAndroid() {
		try {
			if (AndroidLayout != null) {
				AndroidLayout.Children.Clear();
			}
			if (DashLayout != null) {
				DashLayout.Children.Clear();
			}

			if (!IsGaugesAllLocked && !AndroidScrolling) {
				PageScrollView1IsVisible = false;
				AndroidLayoutIsVisible = true;
				AndroidLayout.Children.Add(GaugesAbsoluteLayout);
				double NewSize = PageNo;
				if (PageNo > 1) {
					NewSize++;
				}
				if (ScrollHorizontal) {
					GaugesAbsoluteLayout.WidthRequest = (App.PageWidth * NewSize);
				}
				if (ScrollVertical) {
					GaugesAbsoluteLayout.HeightRequest = (App.PageHeight * NewSize);
				}
			} else {
				AndroidLayoutIsVisible = false;
				PageScrollView1IsVisible = true;
				DashLayout.Children.Add(GaugesAbsoluteLayout);
			}
			await ShowScrollPanAlert();
		}
		catch (Exception ex) {
			await App.RaiseSystemError("DashView SetDashLayoutAndroid", ex, Helper.GetMethodTrace());
			await App.ReloadPage();
		}
	}
	/// <summary>
	/// Tells the user which mode a background tap left them in. It is shown only for an unlocked
	/// dash on a loaded page that is not reloading.
	/// </summary>
	private async Task ShowScrollPanAlert() {
		if (App.IsPageLoaded && !App.IsReloadingPage && !IsGaugesAllLocked) {
			string Message;
			if (AndroidScrolling) {
				Message = Language.Base.Dash_View_AndroidScroll;
			} else {
				Message = Language.Base.Dash_View_AndroidPan;
			}
			await Alert.ShowQuickInfoMessage(Message);
		}
	}
	/// <summary>
	/// Picks the gauge class from the parameter, copies every parameter onto it, records the
	/// dash-wide Has and Is flags the update and notice code relies on, creates and first-draws the
	/// gauge, wires its gestures, and places it either in the current row or in the absolute
	/// layout.
	/// </summary>
	private async Task LoadGauge(GaugesParameter GaugesParameter, int Index, bool IsSimpleDash = false) {
		Gauge BFGauge;
		if (GaugesParameter.IsTextButtonGauge) {
			BFGauge = new BfTextGauge();
		} else if (GaugesParameter.IsLinearGauge) {
			BFGauge = new BfLinearGauge();
		} else {
			BFGauge = new BfCircularGauge();
		}
		BFGauge.Index = Index;
		BFGauge.GaugeId = GaugesParameter.GaugeId;
		BFGauge.GaugeType = GaugesParameter.GaugeType;
		BFGauge.IsTextGauge = GaugesParameter.IsTextGauge;
		BFGauge.IsButtonGauge = GaugesParameter.IsButtonGauge;
		BFGauge.IsLinearGauge = GaugesParameter.IsLinearGauge;
		BFGauge.IsGraphicGauge = GaugesParameter.IsGraphicGauge;

		BFGauge.Name = GaugesParameter.Name;
		BFGauge.Decimals = GaugesParameter.Decimals;
		BFGauge.IsLocked = GaugesParameter.IsLocked;
		if (! BFGauge.IsLocked) {
			IsGaugesAllLocked = false;
		}
		BFGauge.IsCircle = GaugesParameter.IsCircleGauge;
		BFGauge.IsTorqueGauge = GaugesParameter.IsTorqueGauge;
		BFGauge.IsSpeedometerGauge = GaugesParameter.IsSpeedometerGauge;
		BFGauge.IsTextGaugeInDash = App.VehicleDash.IsTextGaugeInDash(GaugesParameter);
		BFGauge.IsGraphicGaugeInDash = App.VehicleDash.IsGraphicGaugeInDash(GaugesParameter);

		BFGauge.IsCompass = GaugesParameter.IsCompass;
		BFGauge.ShowHeading = GaugesParameter.ShowHeading;
		BFGauge.RotateCompass = GaugesParameter.RotateCompass;
		BFGauge.StartAngle = GaugesParameter.StartAngle;
		BFGauge.EndAngle = GaugesParameter.EndAngle;
		BFGauge.CounterClockwise = GaugesParameter.CounterClockwise;
		BFGauge.KnobRadius = GaugesParameter.KnobRadius;
		BFGauge.NeedleLength = GaugesParameter.NeedleLength;
		BFGauge.NeedleThickness = GaugesParameter.NeedleThickness;
		BFGauge.ScaleLabelFontSize = GaugesParameter.ScaleLabelFontSize;
		BFGauge.ScaleOnTop = GaugesParameter.ScaleOnTop;
		BFGauge.GradientBar = GaugesParameter.GradientBar;
		BFGauge.CounterClockwise = GaugesParameter.CounterClockwise;
		BFGauge.VerticalOrientation = GaugesParameter.VerticalOrientation;
		BFGauge.BarWidth = GaugesParameter.BarWidth;
		BFGauge.RimWidth = GaugesParameter.RimWidth;
		BFGauge.RangeWidth = GaugesParameter.RangeWidth;
		BFGauge.StartPoint = GaugesParameter.StartPoint;
		BFGauge.EndPoint = GaugesParameter.EndPoint;
		BFGauge.ShowStartPoint = GaugesParameter.ShowStartPoint;
		BFGauge.ShowEndPoint = GaugesParameter.ShowEndPoint;
		BFGauge.Interval = GaugesParameter.Interval;
		BFGauge.SubInterval = GaugesParameter.SubInterval;

		BFGauge.IsTextOnly = GaugesParameter.IsTextOnly;
		BFGauge.IsIconOnly = GaugesParameter.IsIconOnly;
		BFGauge.IsAlertIcon = GaugesParameter.IsAlertIcon;
		BFGauge.IsAlertGauge = GaugesParameter.IsAlertGauge;
		BFGauge.IsTPMSGauge = GaugesParameter.IsTPMSGauge;
		BFGauge.IsImageOnly = GaugesParameter.IsImageOnly;
		BFGauge.IsBorderOnly = GaugesParameter.IsBorderOnly;
		BFGauge.IsLocked = GaugesParameter.IsLocked;
		BFGauge.IsTimeGauge = GaugesParameter.IsTimeGauge;
		BFGauge.IsTripMeter = GaugesParameter.IsTripMeter;
		BFGauge.IsFullTripMeter = GaugesParameter.IsFullTripMeter;
		BFGauge.IsCompass = GaugesParameter.IsCompass;
		BFGauge.IsMapGauge = GaugesParameter.IsMapGauge;
		BFGauge.IsTorqueGauge = GaugesParameter.IsTorqueGauge;
		BFGauge.IsDirectionGauge = GaugesParameter.IsDirectionGauge;
		BFGauge.IsElevationGauge = GaugesParameter.IsElevationGauge;
		BFGauge.IsSpeedometerGauge = GaugesParameter.IsSpeedometerGauge;
		BFGauge.IsGraphicTextGauge = GaugesParameter.IsGraphicTextGauge;
		BFGauge.IsGPSRequired = GaugesParameter.IsGPSRequired;
		BFGauge.IsBackDrop = GaugesParameter.IsBackDrop;
		BFGauge.ImageOpacity = GaugesParameter.ImageOpacity;
		BFGauge.IsResizeAR = GaugesParameter.IsResizeAR;
		BFGauge.IsResizeBackDrop = GaugesParameter.IsResizeBackDrop;
		BFGauge.IsMetric = GaugesParameter.IsMetric;
		BFGauge.IsAdapterBuffer = GaugesParameter.IsAdapterBuffer;

		// The adapter buffer gauge's scale ends at the message queue maximum, and an Interval of
		// exactly 10 becomes a tenth of that end point. For example, a maximum of 500 gives
		// Interval 50.
		if (BFGauge.IsAdapterBuffer) {
			BFGauge.EndPoint = App.Settings.Data.MessageQueueMax;
			if (BFGauge.Interval == 10) {
				BFGauge.Interval = BFGauge.EndPoint / 10;
			}
		}

		BFGauge.GoodRange = GaugesParameter.GoodRange;
		BFGauge.NameFontSize = GaugesParameter.NameFontSize;
		BFGauge.ValueFontSize = GaugesParameter.ValueFontSize;
		BFGauge.NameFontAttribute = GaugesParameter.NameFontAttribute;
		BFGauge.ValueFontAttribute = GaugesParameter.ValueFontAttribute;
		BFGauge.VerticalAlignment = GaugesParameter.VerticalAlignment;
		BFGauge.HorizontalAlignment = GaugesParameter.HorizontalAlignment;
		BFGauge.GaugePercent = GaugesParameter.GaugePercent;
		// A zero percent becomes full size, and frame sizes that are not set become 0 so that
		// ForceLayout falls back to the requested size.
		if (BFGauge.GaugePercent == 0) { BFGauge.GaugePercent = 100; }
		BFGauge.FrameWidth = GaugesParameter.FrameWidth;
		if (BFGauge.FrameWidth == App.ID.NotSet) { BFGauge.FrameWidth = 0; }
		BFGauge.FrameHeight = GaugesParameter.FrameHeight;
		if (BFGauge.FrameHeight == App.ID.NotSet) { BFGauge.FrameHeight = 0; }

		BFGauge.WarningLowRange.Copy(GaugesParameter.WarningLowRange);
		BFGauge.WarningHighRange.Copy(GaugesParameter.WarningHighRange);
		BFGauge.DangerLowRange.Copy(GaugesParameter.DangerLowRange);
		BFGauge.DangerHighRange.Copy(GaugesParameter.DangerHighRange);

		// On the initial startup or after gauge customizing, range alerts start unshown so they
		// can fire again, unless the app is reloading the page, in which case the saved shown
		// states are kept.
		if (IsInitialStartup || (App.PreviousAppPage == App.Pages.GaugeCustomize)) {
			if (! App.IsReloadingPage) {
				BFGauge.WarningLowRange.Shown = false;
				BFGauge.WarningHighRange.Shown = false;
				BFGauge.DangerLowRange.Shown = false;
				BFGauge.DangerHighRange.Shown = false;
			} else {
				BFGauge.WarningLowRange.Shown = GaugesParameter.WarningLowRange.Shown;
				BFGauge.WarningHighRange.Shown = GaugesParameter.WarningHighRange.Shown;
				BFGauge.DangerLowRange.Shown = GaugesParameter.DangerLowRange.Shown;
				BFGauge.DangerHighRange.Shown = GaugesParameter.DangerHighRange.Shown;
			}
		} else {
			BFGauge.WarningLowRange.Shown = GaugesParameter.WarningLowRange.Shown;
			BFGauge.WarningHighRange.Shown = GaugesParameter.WarningHighRange.Shown;
			BFGauge.DangerLowRange.Shown = GaugesParameter.DangerLowRange.Shown;
			BFGauge.DangerHighRange.Shown = GaugesParameter.DangerHighRange.Shown;
		}
		// Screenshots are taken without alert backgrounds or alert-driven visibility.
		if (TakeScreenShot) {
			BFGauge.AlertBackground = false;
			BFGauge.ShowVisibleAlert = false;
			BFGauge.ShowDrivingAlert = false;
		} else {
			BFGauge.AlertBackground = GaugesParameter.AlertBackground;
			BFGauge.ShowVisibleAlert = GaugesParameter.ShowVisibleAlert;
			BFGauge.ShowDrivingAlert = GaugesParameter.ShowDrivingAlert;
		}

		BFGauge.SnapToGrid = GaugesParameter.SnapToGrid;
		BFGauge.SizeToGrid = GaugesParameter.SizeToGrid;
		BFGauge.HideCruise = GaugesParameter.HideCruise;
		BFGauge.ShowUM = GaugesParameter.ShowUM;
		BFGauge.ShowName = GaugesParameter.ShowName;
		BFGauge.ShowVolume = GaugesParameter.ShowVolume;
		BFGauge.ShowSeconds = GaugesParameter.ShowSeconds;
		BFGauge.ShowValueLabels = GaugesParameter.ShowValueLabels;
		BFGauge.ShowECMSpeed = GaugesParameter.ShowECMSpeed;
		BFGauge.ShowECMFuelEconomy = GaugesParameter.ShowECMFuelEconomy;
		BFGauge.ShowTorque = GaugesParameter.ShowTorque;
		if (BFGauge.ShowTorque) {
			ShowTorque = true;
		}
		BFGauge.ShowHeading = GaugesParameter.ShowHeading;
		BFGauge.ShowDirection = GaugesParameter.ShowDirection;
		BFGauge.MarkerPercent = GaugesParameter.MarkerPercent;
		BFGauge.MapZoomLevel = GaugesParameter.MapZoomLevel;
		BFGauge.TireNo = GaugesParameter.TireNo;
		BFGauge.GroupNo = GaugesParameter.GroupNo;
		BFGauge.DayImage = GaugesParameter.DayImage;
		BFGauge.DayGoodImage = GaugesParameter.DayGoodImage;
		BFGauge.DayWarningImage = GaugesParameter.DayWarningImage;
		BFGauge.DayDangerImage = GaugesParameter.DayDangerImage;
		BFGauge.NightImage = GaugesParameter.NightImage;
		BFGauge.NightGoodImage = GaugesParameter.NightGoodImage;
		BFGauge.NightWarningImage = GaugesParameter.NightWarningImage;
		BFGauge.NightDangerImage = GaugesParameter.NightDangerImage;

		BFGauge.MarginTop = GaugesParameter.MarginTop;
		BFGauge.MarginBottom = GaugesParameter.MarginBottom;
		BFGauge.MarginLeft = GaugesParameter.MarginLeft;
		BFGauge.MarginRight = GaugesParameter.MarginRight;
		BFGauge.MarginMiddle = GaugesParameter.MarginMiddle;

		BFGauge.FrameMarginTop = GaugesParameter.FrameMarginTop;
		BFGauge.FrameMarginBottom = GaugesParameter.FrameMarginBottom;
		BFGauge.FrameMarginLeft = GaugesParameter.FrameMarginLeft;
		BFGauge.FrameMarginRight = GaugesParameter.FrameMarginRight;

		BFGauge.BorderWidth = GaugesParameter.BorderWidth;
		BFGauge.ShowTopBorder = GaugesParameter.ShowBorderTop;
		BFGauge.ShowBottomBorder = GaugesParameter.ShowBorderBottom;
		BFGauge.ShowLeftBorder = GaugesParameter.ShowBorderLeft;
		BFGauge.ShowRightBorder = GaugesParameter.ShowBorderRight;

		BFGauge.AbsoluteX = GaugesParameter.AbsoluteX;
		BFGauge.AbsoluteY = GaugesParameter.AbsoluteY;

		BFGauge.ShowTail = GaugesParameter.ShowTail;
		BFGauge.MatchNeedleColor = GaugesParameter.MatchNeedleColor;
		BFGauge.ShowRim = GaugesParameter.ShowRim;
		BFGauge.ShowLabels = GaugesParameter.ShowLabels;
		BFGauge.ShowRanges = GaugesParameter.ShowRanges;
		BFGauge.ShowGoodGreen = GaugesParameter.ShowGoodGreen;

		BFGauge.IsCountDown = GaugesParameter.IsCountDown;
		BFGauge.IsMilesCounter = GaugesParameter.IsMilesCounter;
		BFGauge.IsCounterGauge = GaugesParameter.IsCounterGauge;
		// Counter gauges skip the rest of this chain, and each other gauge sets at most one flag
		// here. Demo mode loads fixed counter and odometer values instead of the saved ones.
		if (BFGauge.IsCounterGauge) {
			if (App.IsDemoMode) {
				if (BFGauge.IsMilesCounter) {
					BFGauge.Value = 2700.92;
					BFGauge.MilesCounterOdometer = 135046;
				} else {
					BFGauge.Value = 1458.32;
					BFGauge.HoursCounterTotalHours = 72916;
				}
			} else {
				if (BFGauge.IsMilesCounter) {
					BFGauge.Value = GaugesParameter.MilesCounter;
					BFGauge.MilesCounterOdometer = GaugesParameter.MilesCounterOdometer;
				} else {
					BFGauge.Value = GaugesParameter.HoursCounter;
					BFGauge.HoursCounterTotalHours = GaugesParameter.HoursCounterTotalHours;
				}
			}
		} else if (BFGauge.GaugeType == GaugeTypes.Odometer) {
			HasOdometerGauge = true;
		} else if (BFGauge.GaugeType == GaugeTypes.FuelUsed) {
			HasFuelUsedGauge = true;
		} else if (BFGauge.GaugeType == GaugeTypes.TripDistance) {
			HasTripDistanceGauge = true;
		} else if (BFGauge.GaugeType == GaugeTypes.TripFuelUsed) {
			HasTripFuelUsedGauge = true;
		} else if (BFGauge.IsDirectionGauge) {
			HasDirectionGauge = true;
		} else if (BFGauge.IsElevationGauge) {
			HasElevationGauge = true;
		} else if (BFGauge.IsSpeedometerGauge) {
			if (App.Settings.Data.UseGPSSpeed) {
				IsGPSRequired = true;
			}
		} else if (BFGauge.IsCompass) {
			HasCompassGauge = true;
			if (App.Settings.Data.UseGPSCompass) {
				IsGPSRequired = true;
			} else {
				IsUsingCompass = true;
			}
		} else if (BFGauge.IsTripMeter) {
			if (App.IsDemoMode) {
				BFGauge.TripMeterSetDistance = 134308;
				BFGauge.TripMeterSetFuelUsed = 20973.5;
			} else {
				BFGauge.TripMeterSetDistance = GaugesParameter.TripMeterSetDistance;
				BFGauge.TripMeterSetFuelUsed = GaugesParameter.TripMeterSetFuelUsed;
			}
		} else if (BFGauge.IsMapGauge) {
			HasMapGauge = true;
			MapGauge = BFGauge;
		} else if (BFGauge.IsBackDrop) {
			BFGauge.AbsoluteX = 0;
			BFGauge.AbsoluteY = 0;
			BFGauge.ShowTopBorder = false;
			BFGauge.ShowBottomBorder = false;
			BFGauge.ShowLeftBorder = false;
			BFGauge.ShowRightBorder = false;
			if (BFGauge.GaugeWidth < App.ScreenSize.Width(this)) {
				BFGauge.GaugeWidth = App.ScreenSize.Width(this);
			}
			if (BFGauge.GaugeHeight < App.ScreenSize.Height(this)) {
				BFGauge.GaugeHeight = App.ScreenSize.Height(this);
			}
		}
		if (BFGauge.IsGPSRequired) {
			IsGPSRequired = true;
		}
		// Colours depend on day or night and must be loaded before Create builds the visuals.
		await App.VehicleDash.LoadGaugeColors(!App.IsDashNightTime, BFGauge, GaugesParameter);
		await BFGauge.Create();
		// Time gauges are drawn immediately instead of waiting for the first clock tick.
		if (BFGauge.IsTimeGauge) {
			HasTimeGauges = true;
			Time_Changed = true;
			UpdateTimeGauge(BFGauge);
		}
		IsTPMSGauge = BFGauge.IsTPMSGauge;
		TireNo = BFGauge.TireNo - 1;

		if (BFGauge.GaugeType == GaugeTypes.TripDistance || BFGauge.GaugeType == GaugeTypes.TripFuelUsed || BFGauge.GaugeType == GaugeTypes.TripFuelEcon || BFGauge.GaugeType == GaugeTypes.TripDefUsed || BFGauge.GaugeType == GaugeTypes.TripDefEcon) {
			HasTripGauges = true;
		}
		if (BFGauge.GaugeType == GaugeTypes.FuelRemaining || BFGauge.GaugeType == GaugeTypes.HoursRemaining || BFGauge.GaugeType == GaugeTypes.DistanceToEmpty || BFGauge.GaugeType == GaugeTypes.TripDistRemaining) {
			IsCheckFuelTankCapacity = true;
		}
		if (BFGauge.GaugeType == GaugeTypes.DefRemaining || BFGauge.GaugeType == GaugeTypes.DefDistRemaining || BFGauge.GaugeType == GaugeTypes.TripDefDistRemaining) {
			IsCheckDefTankCapacity = true;
		}

		// Alert icons are drawn in their initial state with the visible-alert behaviour suspended
		// for that one draw. All other gauges start by showing the "not available" text.
		if (BFGauge.IsAlertIcon) {
			bool ShowVisibleAlert = BFGauge.ShowVisibleAlert;
			BFGauge.ShowVisibleAlert = false;
			BFGauge.UpdateAlertIcon(true, false, false, true);
			BFGauge.ShowVisibleAlert = ShowVisibleAlert;
		} else {
			BFGauge.Update(App.Settings.Data.NotAvailable, 0, true);
		}

		// Fillers come from the current orientation and feed the row breaking in LoadStackLayout.
		if (App.IsLandscape) {
			FillerCount += GaugesParameter.LandscapeFiller;
		} else {
			FillerCount += GaugesParameter.PortraitFiller;
		}
		FillerIndex += 1 + FillerCount;
		// Any recognizers left from earlier builds are dropped before the click handlers are
		// attached.
		BFGauge.GestureRecognizers.Clear();
		SetSingleClick(BFGauge);

		// Every gauge opens gauge customizing on double tap, except a locked map, which keeps
		// double taps for itself.
		if ( !(BFGauge.IsLocked && BFGauge.IsMapGauge)) {
			BFGauge.DoubleClick += Gauge_DoubleClicked;
		}
		// Only unlocked gauges in an absolute layout can be dragged.
		if (App.VehicleDash.Data.IsAbsoluteLayout && !BFGauge.IsLocked) {
			BFGauge.PanUpdate += PanGesture_PanUpdated;
		}

		// A position reset by CheckGaugeXY is written to both parameter references and marked for
		// SaveDash.
		if (CheckGaugeXY(BFGauge)) {
			GaugeChanged = false;
			GaugesUpdated = true;
			GaugesParameter.AbsoluteX = BFGauge.AbsoluteX;
			GaugesParameter.AbsoluteY = BFGauge.AbsoluteY;
			App.VehicleDash.ZOrderParameters[Index].AbsoluteX = BFGauge.AbsoluteX;
			App.VehicleDash.ZOrderParameters[Index].AbsoluteY = BFGauge.AbsoluteY;
		}

		// Positions include the full-screen offset, and sizes come from the requested size.
		AbsoluteLayout.SetLayoutFlags(BFGauge, AbsoluteLayoutFlags.None);
		AbsoluteLayout.SetLayoutBounds(BFGauge, new Rect(BFGauge.AbsoluteX + App.FullScreenOffsetX, BFGauge.AbsoluteY + App.FullScreenOffsetY, BFGauge.WidthRequest, BFGauge.HeightRequest));
		BFGauge.SizeChanged += Gauge_SizeChanged;
		if (IsSimpleDash) {
			GaugeRowLayout.Children.Add(BFGauge);
		} else {
			GaugesAbsoluteLayout.Children.Add(BFGauge);
		}
		ForceLayout(BFGauge);
	}
	private void SetSingleClick(Gauge BFGauge) {
		// Single taps are wired for locked gauges of the listed types, and for DPF, counter, input
		// buffer, GPS compass and GPS speed gauges whether locked or not. Because && binds tighter
		// than ||, the Compass and Speedometer terms apply only with their GPS settings on.
		if (BFGauge.IsLocked && (BFGauge.IsBackDrop || BFGauge.GaugeType == GaugeTypes.DualTime || BFGauge.GaugeType == GaugeTypes.TripMeter || BFGauge.GaugeType == GaugeTypes.TripDistance || BFGauge.GaugeType == GaugeTypes.TripFuelUsed || BFGauge.GaugeType == GaugeTypes.TripFuelEcon || BFGauge.GaugeType == GaugeTypes.TripDefUsed || BFGauge.GaugeType == GaugeTypes.TripDistRemaining || BFGauge.GaugeType == GaugeTypes.TripDefDistRemaining || BFGauge.GaugeType == GaugeTypes.TripDefEcon || BFGauge.GaugeType == GaugeTypes.FuelRemaining || BFGauge.GaugeType == GaugeTypes.HoursRemaining || BFGauge.GaugeType == GaugeTypes.DistanceToEmpty || BFGauge.GaugeType == GaugeTypes.DefLevel || BFGauge.GaugeType == GaugeTypes.DefUsed || BFGauge.GaugeType == GaugeTypes.DefTemp || BFGauge.GaugeType == GaugeTypes.DefEconomy || BFGauge.GaugeType == GaugeTypes.DefConcentration || BFGauge.GaugeType == GaugeTypes.DefDistRemaining || BFGauge.GaugeType == GaugeTypes.DPFIntakeTemp || BFGauge.GaugeType == GaugeTypes.DPFExhaustTemp || BFGauge.GaugeType == GaugeTypes.DPFIntakePressure || BFGauge.GaugeType == GaugeTypes.DPFAshPercent || BFGauge.GaugeType == GaugeTypes.DPFSootPercent || BFGauge.GaugeType == GaugeTypes.EngineStatus || BFGauge.GaugeType == GaugeTypes.RegenState || BFGauge.GaugeType == GaugeTypes.RetarderState || BFGauge.GaugeType == GaugeTypes.TPMS || BFGauge.GaugeType == GaugeTypes.TireTemp || BFGauge.GaugeType == GaugeTypes.TirePressure || BFGauge.GaugeType == GaugeTypes.Map || BFGauge.GaugeType == GaugeTypes.Speedometer || BFGauge.GaugeType == GaugeTypes.Direction || BFGauge.GaugeType == GaugeTypes.Elevation || BFGauge.GaugeType == GaugeTypes.MilesCounter || BFGauge.GaugeType == GaugeTypes.HoursCounter || BFGauge.GaugeType == GaugeTypes.InputBuffer || BFGauge.GaugeType == GaugeTypes.Dimmer || BFGauge.GaugeType == GaugeTypes.NightMode || BFGauge.GaugeType == GaugeTypes.FuelFillUp || BFGauge.GaugeType == GaugeTypes.TripReset || BFGauge.GaugeType == GaugeTypes.BackPage || BFGauge.GaugeType == GaugeTypes.HomePage || BFGauge.GaugeType == GaugeTypes.TripPage || BFGauge.GaugeType == GaugeTypes.DrivePage || BFGauge.GaugeType == GaugeTypes.FaultsPage || BFGauge.GaugeType == GaugeTypes.TPMSPage || BFGauge.GaugeType == GaugeTypes.Reconnect || BFGauge.GaugeType == GaugeTypes.CloseApp) || (BFGauge.GaugeType == GaugeTypes.DPFAshPercent || BFGauge.GaugeType == GaugeTypes.DPFExhaustTemp || BFGauge.GaugeType == GaugeTypes.DPFIntakePressure || BFGauge.GaugeType == GaugeTypes.DPFIntakeTemp || BFGauge.GaugeType == GaugeTypes.DPFSootPercent || BFGauge.GaugeType == GaugeTypes.MilesCounter || BFGauge.GaugeType == GaugeTypes.HoursCounter || BFGauge.GaugeType == GaugeTypes.InputBuffer || BFGauge.GaugeType == GaugeTypes.Compass && App.Settings.Data.UseGPSCompass || BFGauge.GaugeType == GaugeTypes.Speedometer && App.Settings.Data.UseGPSSpeed)) {
			BFGauge.SingleClick += Gauge_Clicked;
		}
	}
	/// <summary>
	/// A gauge is pulled back to 0 on an axis when more than GaugeVisibilityFactor of its size lies
	/// past that edge. Axes are checked only when a size is known, and the method returns whether
	/// anything moved.
	/// </summary>
	private bool CheckGaugeXY(Gauge BFGauge) {
		bool Changed = false;
		if (BFGauge.GaugeWidth > 0 && BFGauge.AbsoluteX < (-(BFGauge.GaugeWidth * GaugeVisibilityFactor))) {
			Changed = true;
			BFGauge.AbsoluteX = 0;
		}
		if (BFGauge.GaugeHeight > 0 && BFGauge.AbsoluteY < (-(BFGauge.GaugeHeight * GaugeVisibilityFactor))) {
			Changed = true;
			BFGauge.AbsoluteY = 0;
		}
		return Changed;
	}
	/// <summary>
	/// A gauge whose own background matches the page becomes transparent, so overlapping gauges do
	/// not paint opaque blocks.
	/// </summary>
	private void CheckBackgroundColor() {
		Gauge DashGauge;
		for (int DashIndex = 0; DashIndex < GaugesAbsoluteLayout.Children.Count; DashIndex++) {
			DashGauge = (Gauge)GaugesAbsoluteLayout.Children[DashIndex];
			if (DashGauge.GaugeBackgroundColor == BackgroundColor) {
				DashGauge.BackgroundColor = Colors.Transparent;
			}
		};
	}
	#endregion

	#region Show Updates
	/// <summary>
	/// The absolute layout updates every child. The stacked layout skips text-only gauges. The loop
	/// stops as soon as the page starts exiting.
	/// </summary>
	private async Task ShowGaugeData() {
		Gauge DashGauge;
		if (App.VehicleDash.Data.IsAbsoluteLayout) {
			for (int DashIndex = 0; DashIndex < GaugesAbsoluteLayout.Children.Count; DashIndex++) {
				if (IsExiting) {
					return;
				}
				await ShowGaugeData((Gauge)GaugesAbsoluteLayout.Children[DashIndex]);
			}
		} else {
			for (int Index = 0; Index < GaugesStackLayout.Children.Count; Index++) {
				StackLayout GaugeRowLayout = (StackLayout)GaugesStackLayout.Children[Index];
				for (int RowIndex = 0; RowIndex < GaugeRowLayout.Children.Count; RowIndex++) {
					if (IsExiting) {
						return;
					}
					if (! (GaugeRowLayout.Children[RowIndex] is BfTextGauge)) {
						await ShowGaugeData((Gauge)GaugeRowLayout.Children[RowIndex]);
					}
				}
			}
		}
	}
	/// <summary>
	/// Updates are marshalled to the main thread and awaited. IsDataChanged is cleared so it
	/// reports only this gauge.
	/// </summary>
	private async Task ShowGaugeData(Gauge BFGauge) {
		if (!MainThread.IsMainThread) {
			await MainThread.InvokeOnMainThreadAsync(async () => {
				await ShowGaugeData(BFGauge);
			});
			return;
		}
		try {
			IsDataChanged = false;
			BFGauge.IsDriving = IsDriving;
			await UpdateGauges(BFGauge, BFGauge.GaugeType, BFGauge.Decimals);
		}
		catch (Exception ex) {
			await App.RaiseSystemError("DashView ShowGaugeData - BFGauge=" + BFGauge.GaugeName, ex, Helper.GetMethodTrace());
		}
	}
	/// <summary>
	/// Returns the first text gauge of the type in the absolute layout, or null.
	/// </summary>
	private Gauge GetTextGauge(GaugeTypes GaugeType) {
		Gauge DashGauge;
		for (int DashIndex = 0; DashIndex < GaugesAbsoluteLayout.Children.Count; DashIndex++) {
			DashGauge = (Gauge)GaugesAbsoluteLayout.Children[DashIndex];
			if (DashGauge.IsTextGauge && DashGauge.GaugeType == GaugeType) {
				return DashGauge;
			}
		};
		return null;
	}
	/// <summary>
	/// Returns the first graphic gauge of the type in the absolute layout, or null.
	/// </summary>
	private Gauge GetGraphicGauge(GaugeTypes GaugeType) {
		Gauge DashGauge;
		for (int DashIndex = 0; DashIndex < GaugesAbsoluteLayout.Children.Count; DashIndex++) {
			DashGauge = (Gauge)GaugesAbsoluteLayout.Children[DashIndex];
			if (DashGauge.IsGraphicGauge && DashGauge.GaugeType == GaugeType) {
				return DashGauge;
			}
		};
		return null;
	}
	/// <summary>
	/// Chooses the update helper and its flags by gauge type. Plain values refuse negatives and
	/// redraw on engine start, temperatures allow negatives, and pedal and trip values ignore
	/// engine start. Totals compute their change flag before updating and keep the new value. After
	/// the switch, persistent data may be saved, and on the initial startup gauges with alerts are
	/// hidden.
	/// </summary>
	private async Task UpdateGauges(Gauge BFGauge, GaugeTypes GaugeType, int Decimals) {
		try {
			switch (GaugeType) {
				case GaugeTypes.RPM:
				case GaugeTypes.Speedometer:
				case GaugeTypes.FuelLevel:
				case GaugeTypes.DistanceToEmpty:
				case GaugeTypes.FuelTank1:
				case GaugeTypes.FuelTank2:
				case GaugeTypes.DefLevel:
				case GaugeTypes.Battery:
				case GaugeTypes.OilPressure:
				case GaugeTypes.IntakePressure:
				case GaugeTypes.AirPressure1:
				case GaugeTypes.AirPressure2:
				case GaugeTypes.BarPressure:
				case GaugeTypes.FuelRemaining:
				case GaugeTypes.AvgFuelEcon:
				case GaugeTypes.InstFuelEcon:
				case GaugeTypes.EngineLoad:
				case GaugeTypes.TotalHours:
				case GaugeTypes.CoolantLevel:
				case GaugeTypes.FanSpeed:
				case GaugeTypes.BrakeAppPressure:
				case GaugeTypes.FuelRate:
				case GaugeTypes.CoolantPressure:
				case GaugeTypes.RetarderPercent:
				case GaugeTypes.DefConcentration:
				case GaugeTypes.FuelPressure:
				case GaugeTypes.DefUsed:
				case GaugeTypes.DefEconomy:
				case GaugeTypes.DefRemaining:
				case GaugeTypes.DefDistRemaining:
				case GaugeTypes.HoursRemaining:
				case GaugeTypes.DPFIntakePressure:
				case GaugeTypes.DPFAshPercent:
				case GaugeTypes.DPFSootPercent:
					await UpdateGauge(BFGauge, Decimals);
					break;
				case GaugeTypes.EngineTorque:
				case GaugeTypes.DriverTorque:
					if (ShowTorque) {
						_ = await CheckMaxTorque();
					}
					await UpdateGauge(BFGauge, Decimals);
					break;
				case GaugeTypes.Horsepower:
					_ = await CheckMaxTorque();
					await UpdateGauge(BFGauge, Decimals);
					break;
				case GaugeTypes.OilTemp:
				case GaugeTypes.CoolantTemp:
				case GaugeTypes.ExhaustTemp:
				case GaugeTypes.TransTemp:
				case GaugeTypes.OutsideTemp:
				case GaugeTypes.IntakeTemp:
				case GaugeTypes.RetarderTemp:
				case GaugeTypes.DefTemp:
				case GaugeTypes.DPFIntakeTemp:
				case GaugeTypes.DPFExhaustTemp:
				case GaugeTypes.CrankcasePressure:
					await UpdateGauge(BFGauge, Decimals, true);
					break;
				case GaugeTypes.Odometer:
					IsOdometerChanged = OdometerDistance != App.VehicleDash.GetGaugeData(BFGauge.GaugeId, BFGauge.GaugeType);
					double NewData = await UpdateGauge(BFGauge, Decimals);
					OdometerDistance = NewData;
					break;
				case GaugeTypes.TorqueMode:
					// The value passed only detects a change; UpdateStringGauge draws the dash's
					// own text. The field is refreshed afterwards for the next comparison.
					UpdateStringGauge(BFGauge, Helper.FormatEnum(TorqueMode));
					TorqueMode = App.Vehicle.TorqueMode;
					break;
				case GaugeTypes.FuelUsed:
					IsFuelUsedChanged = FuelUsed != App.VehicleDash.GetGaugeData(BFGauge.GaugeId, BFGauge.GaugeType);
					NewData = await UpdateGauge(BFGauge, Decimals);
					FuelUsed = NewData;
					break;
				case GaugeTypes.TripFuelEcon:
					if (App.Trip.IsStarted) {
						await UpdateTripFuelEconomy(BFGauge, Decimals);
					} else {
						BFGauge.Update(App.Settings.Data.NotAvailable, 0, true);
					}
					break;
				case GaugeTypes.TripDistRemaining:
				case GaugeTypes.TripDefDistRemaining:
					if (!App.Trip.IsStarted) {
						BFGauge.Update(App.Settings.Data.NotAvailable, 0, true);
					} else if (!IsTripCalculating(BFGauge)) {
						await UpdateGauge(BFGauge, Decimals);
					}
					break;
				case GaugeTypes.Throttle:
				case GaugeTypes.AccelPedal:
					await UpdateGauge(BFGauge, Decimals, false, false);
					break;
				case GaugeTypes.Compass:
					UpdateCompass(BFGauge);
					break;
				case GaugeTypes.MilesCounter:
				case GaugeTypes.HoursCounter:
					await UpdateCounter(BFGauge);
					break;
				case GaugeTypes.InputBuffer:
					await UpdateInputBuffer(BFGauge, Decimals);
					break;
				// Right after a trip reset, the first pass only zeroes the remembered distance,
				// and later passes draw it again.
				case GaugeTypes.TripDistance:
					if (TripDistance_Reset) {
						TripDistance = 0;
						TripDistance_Reset = false;
					} else if (!App.Trip.IsStarted) {
						BFGauge.Update(App.Settings.Data.NotAvailable, 0, true);
					} else if (!App.Trip.IsResettingTrip) {
						IsTripDistanceChanged = TripDistance != App.VehicleDash.GetGaugeData(BFGauge.GaugeId, BFGauge.GaugeType);
						NewData = await UpdateGauge(BFGauge, Decimals, false, false);
						TripDistance = NewData;
					}
					break;
				case GaugeTypes.TripFuelUsed:
					if (!App.Trip.IsStarted) {
						BFGauge.Update(App.Settings.Data.NotAvailable, 0, true);
					} else {
						IsTripFuelUsedChanged = TripFuelUsed != App.VehicleDash.GetGaugeData(BFGauge.GaugeId, BFGauge.GaugeType);
						NewData = await UpdateGauge(BFGauge, Decimals, false, false);
						TripFuelUsed = NewData;
					}
					break;
				case GaugeTypes.TripDefUsed:
					if (!App.Trip.IsStarted) {
						BFGauge.Update(App.Settings.Data.NotAvailable, 0, true);
					} else {
						await UpdateGauge(BFGauge, Decimals, false, false);
					}
					break;
				case GaugeTypes.TripDefEcon:
					if (!App.Trip.IsStarted) {
						BFGauge.Update(App.Settings.Data.NotAvailable, 0, true);
					} else if (!IsTripCalculating(BFGauge)) {
						await UpdateGauge(BFGauge, Decimals, false, false);
					}
					break;
				case GaugeTypes.TripMeter:
					UpdateTripMeter(BFGauge, Decimals);
					break;
				// A tire number failing CheckTireNumber returns before the persistent-data step
				// and the startup hiding below.
				case GaugeTypes.TireTemp:
					TireNo = BFGauge.TireNo;
					if (! await CheckTireNumber(TireNo)) {
						return;
					}
					TPMSStatus TPMSStatus = TPMSStatuses[TireNo];
					NewData = await UpdateTires(BFGauge, TPMSStatuses[TireNo].TireTemp, TireNo, Decimals, true);
					TPMSStatus.TireTemp = NewData;
					break;
				case GaugeTypes.TirePressure:
					TireNo = BFGauge.TireNo;
					if (! await CheckTireNumber(TireNo)) {
						return;
					}
					TPMSStatus = TPMSStatuses[TireNo];
					NewData = await UpdateTires(BFGauge, TPMSStatuses[TireNo].TirePressure, TireNo, Decimals);
					TPMSStatus.TirePressure = NewData;
					break;
				case GaugeTypes.FanState:
					UpdateStringGauge(BFGauge, Helper.FormatEnum(FanState));
					FanState = App.Vehicle.FanState;
					break;
				case GaugeTypes.BrakePedal:
					// The brake icon and state change only when the text changed or a full redraw
					// was forced.
					if (UpdateStringGauge(BFGauge, Helper.FormatEnum(BrakeSwitch))) {
						BrakeSwitch = App.Vehicle.BrakeSwitch;
						IsBrakeSwitchOn = (BrakeSwitch == SwitchStates.On);
						BFGauge.UpdateAlertIcon(!IsBrakeSwitchOn, IsBrakeSwitchOn, false, IsInitialStartup);
					}
					break;
				case GaugeTypes.CurrentGear:
				case GaugeTypes.SelectedGear:
					UpdateTransmission(BFGauge);
					break;
				case GaugeTypes.EngineStatus:
					await UpdateEngineStatus(BFGauge);
					break;
				case GaugeTypes.RegenState:
					await UpdateRegenState(BFGauge);
					break;
				case GaugeTypes.RetarderState:
					await UpdateRetarderState(BFGauge);
					break;
				case GaugeTypes.TPMS:
					await UpdateTPMSStatus(BFGauge);
					break;
				case GaugeTypes.Elevation:
					await UpdateGauge(BFGauge, Decimals, true, false);
					break;
				case GaugeTypes.Direction:
					// Drawn from the previous heading, which is then refreshed for the next pass.
					UpdateStringGauge(BFGauge, App.GPS.Direction(GPSHeading, BFGauge.ShowDirection));
					GPSHeading = App.GPS.GetHeading();
					break;
				case GaugeTypes.LocalTime:
				case GaugeTypes.HomeTime:
					UpdateTimeGauge(BFGauge);
					break;
				case GaugeTypes.DualTime:
					UpdateTimeGauge(BFGauge, true);
					break;
				case GaugeTypes.CruiseState:
				case GaugeTypes.CruiseControl:
				case GaugeTypes.CruiseSetSpeed:
					UpdateCruiseControl(BFGauge);
					break;
				case GaugeTypes.Map:
					await UpdateMap(BFGauge);
					break;
				// The fill-up checks run on update passes only while disconnected.
				case GaugeTypes.FuelFillUp:
					if (! App.IsConnected) {
						await CheckFuelFillUp();
					}
					break;
			}

			await UpdatePersistentData();
			if (IsInitialStartup) {
				if (BFGauge.IsVisible) {
					if (BFGauge.ShowVisibleAlert || BFGauge.ShowDrivingAlert) {
						BFGauge.IsVisible = false;
					}
				}
			}
		}
		catch (Exception ex) {
			await App.RaiseSystemError("DashView UpdateGauges - Gauge=" + BFGauge.GaugeName, ex, Helper.GetMethodTrace());
		}
	}
	/// <summary>
	/// Saves settings only when a calculated value is enabled, the vehicle is stopped, the last
	/// gauge's value changed, and Helper.TimeDiff reports more than 1800000 since the last save.
	/// </summary>
	private async Task UpdatePersistentData() {
		if (App.Settings.Data.CalculateFuelEconomy || App.Settings.Data.CalculateFuelLevel || App.Settings.Data.CalculateDefUsed) {
			if (! IsDriving && IsDataChanged && Helper.TimeDiff(UpdatePersistentDataTime) > 1800000) {
				UpdatePersistentDataTime = DateTime.UtcNow.Ticks;
				await App.Settings.Save();
			}
		}
	}
	/// <summary>
	/// Until the trip has covered enough distance for economy, the gauge shows the calculating text
	/// without a unit and the method returns true so the caller skips its normal update. The unit
	/// setting is restored afterwards.
	/// </summary>
	private bool IsTripCalculating(Gauge BFGauge) {
		if (App.Trip.IsFuelEconomyReady(TripDistance)) {
			return false;
		}
		bool ShowUM = BFGauge.ShowUM;
		BFGauge.ShowUM = false;
		BFGauge.Update(Language.Base.Trip_CalculatingDash, 0, true);
		BFGauge.ShowUM = ShowUM;
		return true;
	}
	/// <summary>
	/// These overloads read the current value from the dash and return it so that callers can
	/// remember it.
	/// </summary>
	private async Task<double> UpdateGauge(Gauge BFGauge, int Decimals) {
		return await UpdateGauge(BFGauge, Decimals, false, true);
	}
	private async Task<double> UpdateGauge(Gauge BFGauge, int Decimals, bool AllowNegative = false) {
		return await UpdateGauge(BFGauge, Decimals, AllowNegative, true);
	}
	private async Task<double> UpdateGauge(Gauge BFGauge, int Decimals, bool AllowNegative = false, bool CheckEngineStarting = true) {
		double OldData = BFGauge.Value;
		double NewData = App.VehicleDash.GetGaugeData(BFGauge);
		await UpdateGauge(BFGauge, NewData, Decimals, AllowNegative, CheckEngineStarting);
		return NewData;
	}
	/// <summary>
	/// Redraws only when the value at the gauge's decimals changed, or a full redraw, driving start
	/// or engine start (if enabled) forces it. The same value is then sent to a paired graphic or
	/// text gauge, with IgnoreSisterGauge set so the pair does not call back, and ranges are
	/// checked for gauges that show alerts.
	/// </summary>
	private async Task UpdateGauge(Gauge BFGauge, double NewData, int Decimals, bool AllowNegative = false, bool CheckEngineStarting = true, bool IgnoreSisterGauge = false, string NewText = "") {
		double _DecimalValue = BFGauge.GetDecimalValue(NewData, Decimals);
		IsDataChanged = BFGauge.DecimalValue != _DecimalValue;
		if (IsDataChanged || IsDrivingStarted || IsShowingDash || (IsEngineStarting && CheckEngineStarting)) {
			if (NewText == "") {
				NewText = Helper.FormatNumber(NewData, Decimals, AllowNegative);
			}
			BFGauge.Update(NewData, NewText, IsDataChanged);
			if (BFGauge.IsGraphicGaugeInDash && ! IgnoreSisterGauge) {
				await UpdateGraphicGauge(BFGauge, NewData, AllowNegative, CheckEngineStarting);
			}
			if (BFGauge.IsTextGaugeInDash && ! IgnoreSisterGauge) {
				await UpdateTextGauge(BFGauge.GaugeType, NewData, Decimals, AllowNegative, CheckEngineStarting);
			}
			if (BFGauge.IsShowAlert) {
				await CheckRanges(BFGauge);
			}
		}
	}
	/// <summary>
	/// The stacked dash has no separate text gauges to update.
	/// </summary>
	private async Task UpdateTextGauge(GaugeTypes GaugeType, double NewData, int Decimals, bool AllowNegative = false, bool CheckEngineStarting = true) {
		if (App.VehicleDash.Data.IsSimpleDash) {
			return;
		}
		Gauge TextGauge = GetTextGauge(GaugeType);
		await UpdateGauge(TextGauge, NewData, Decimals, AllowNegative, CheckEngineStarting, true);
	}
	/// <summary>
	/// The paired graphic gauge keeps its own decimals. Counter bases are copied over so both
	/// gauges count from the same reading. In the stacked layout, the first graphic gauge of the
	/// same type is used.
	/// </summary>
	private async Task UpdateGraphicGauge(Gauge TextGauge, double NewData, bool AllowNegative = false, bool CheckEngineStarting = true) {
		int Decimals = 0;
		Gauge GraphicGauge = null;
		if (App.VehicleDash.Data.IsAbsoluteLayout) {
			GraphicGauge = GetGraphicGauge(TextGauge.GaugeType);
			if (GraphicGauge == null) {
				return;
			}
			Decimals = GraphicGauge.Decimals;
			if (TextGauge.IsCounterGauge) {
				if (TextGauge.IsMilesCounter) {
					GraphicGauge.MilesCounterOdometer = TextGauge.MilesCounterOdometer;
				} else {
					GraphicGauge.HoursCounterTotalHours = TextGauge.HoursCounterTotalHours;
				}
			}
		} else {
			// In the stacked layout the target is the first graphic gauge of the same type, with
			// that gauge's decimals.
			for (int RowIndex = 0; RowIndex < GaugesStackLayout.Children.Count; RowIndex++) {
				StackLayout GaugeRowLayout = (StackLayout)GaugesStackLayout.Children[RowIndex];
				for (int Index = 0; Index < GaugeRowLayout.Children.Count; Index++) {
					Gauge DashGauge = (Gauge)GaugeRowLayout.Children[Index];
					if (GraphicGauge == null && DashGauge.IsGraphicGauge && DashGauge.GaugeType == TextGauge.GaugeType) {
						GraphicGauge = DashGauge;
						Decimals = GraphicGauge.Decimals;
					}
				}
			}
			if (GraphicGauge == null) {
				return;
			}
		}
		await UpdateGauge(GraphicGauge, NewData, Decimals, AllowNegative, CheckEngineStarting, true);
	}
	/// <summary>
	/// Data only detects a change; the text drawn is the dash's current string for the gauge.
	/// Returns true when it drew.
	/// </summary>
	private bool UpdateStringGauge(Gauge BFGauge, string Data) {
		string OldText = App.VehicleDash.GetTextStringData(BFGauge);
		if (Data != OldText || IsDrivingStarted || IsShowingDash) {
			IsDataChanged = true;
			BFGauge.Update(OldText, 0, true);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Time gauges redraw on a clock tick or a full redraw.
	/// </summary>
	private void UpdateTimeGauge(Gauge BFGauge, bool ShowDualTime = false) {
		if (Time_Changed || IsShowingDash) {
			DateTime TimeAndDate = App.VehicleDash.GetTextTimeData(BFGauge.GaugeType, ShowHomeTime);
			BFGauge.UpdateTime(TimeAndDate, ShowDualTime, ShowHomeTime);
		}
	}
	/// <summary>
	/// Compares against the text already on the gauge, so a gear change redraws without any extra
	/// stored state.
	/// </summary>
	private void UpdateTransmission(Gauge BFGauge) {
		string NewData;
		string OldData = BFGauge.ValueText;
		if (BFGauge.GaugeType == GaugeTypes.CurrentGear) {
			NewData = App.Vehicle.TransCurrentGear;
		} else {
			NewData = App.Vehicle.TransSelectedGear;
		}
		if (NewData != OldData || IsDrivingStarted || IsShowingDash) {
			IsDataChanged = true;
			BFGauge.Update(NewData, 0, true);
		}
	}
	/// <summary>
	/// On means the cruise switch or cruise active is on. Active means active, set, resume or accel
	/// is on. Together they give On (both), Pause (on only), Ready (active only) or Off. Visibility
	/// is updated on every pass even when nothing redraws.
	/// </summary>
	private void UpdateCruiseControl(Gauge BFGauge) {
		bool NewIsCruiseOn;
		bool NewIsCruiseActive;
		string NewStateText = "";
		string OldStateText = "";
		int NewSetSpeed = App.ID.NotSet;
		double OldSetSpeed = App.ID.NotSet;
		string SetSpeedText = "";
		// Only the set-speed gauge reads speeds. Other gauges keep both at NotSet, so the speeds
		// compare equal for them.
		if (BFGauge.GaugeType == GaugeTypes.CruiseSetSpeed) {
			OldSetSpeed = BFGauge.Value;
			NewSetSpeed = App.Vehicle.CruiseSpeed;
		}
		NewIsCruiseOn = App.Vehicle.CruiseSwitch == SwitchStates.On || App.Vehicle.CruiseActive == SwitchStates.On;
		NewIsCruiseActive = App.Vehicle.CruiseActive == SwitchStates.On || App.Vehicle.CruiseSet == SwitchStates.On || App.Vehicle.CruiseResume == SwitchStates.On || App.Vehicle.CruiseAccel == SwitchStates.On;
		if (BFGauge.GaugeType == GaugeTypes.CruiseState) {
			OldStateText = BFGauge.ValueText;
			CruiseStates CruiseState;
			if (NewIsCruiseOn) {
				if (NewIsCruiseActive) {
					CruiseState = CruiseStates.On;
				} else {
					CruiseState = CruiseStates.Pause;
				}
			} else if (NewIsCruiseActive) {
				CruiseState = CruiseStates.Ready;
			} else {
				CruiseState = CruiseStates.Off;
			}
			NewStateText = Helper.FormatEnum(CruiseState);
		}
		if (NewIsCruiseOn != IsCruiseOn || NewIsCruiseActive != IsCruiseActive || NewStateText != OldStateText || NewSetSpeed != OldSetSpeed || IsDrivingStarted || IsShowingDash) {
			IsDataChanged = true;
			if (BFGauge.GaugeType == GaugeTypes.CruiseSetSpeed) {
				CruiseSetSpeed = NewSetSpeed;
				SetSpeedText = Helper.FormatNumber(CruiseSetSpeed, true);
			}
			if (BFGauge.GaugeType == GaugeTypes.CruiseControl) {
				IsCruiseOn = NewIsCruiseOn;
				IsCruiseActive = NewIsCruiseActive;
			}
			BFGauge.UpdateCruiseControl(NewIsCruiseActive, NewStateText, SetSpeedText);
		}
		BFGauge.UpdateCruiseVisibility(NewIsCruiseOn, NewIsCruiseActive);
	}
	/// <summary>
	/// Reads the odometer and fuel itself when no dedicated gauge does so. It lets the gauge
	/// compute its trip figures and redraws when any figure changed, a full redraw is forced, or a
	/// reset just happened. Outside demo mode it marks the gauges for saving so the set points
	/// persist.
	/// </summary>
	private void UpdateTripMeter(Gauge BFGauge, int Decimals, bool IsReset = false) {
		if (!HasOdometerGauge) {
			double _OdometerDistance = App.VehicleDash.GetGaugeData(BFGauge.GaugeId, GaugeTypes.Odometer);
			IsOdometerChanged = OdometerDistance != _OdometerDistance;
			OdometerDistance = _OdometerDistance;
		}
		if (! HasFuelUsedGauge) {
			if (BFGauge.IsFullTripMeter) {
				double _FuelUsed = App.VehicleDash.GetGaugeData(BFGauge.GaugeId, GaugeTypes.FuelUsed);
				IsFuelUsedChanged = FuelUsed != _FuelUsed;
				FuelUsed = _FuelUsed;
			}
		}
		TripMeterDistance = BFGauge.TripMeterDistance;
		TripMeterFuelUsed = BFGauge.TripMeterFuelUsed;
		TripMeterFuelEconomy = BFGauge.TripMeterFuelEconomy;
		BFGauge.GetTripMeterData(OdometerDistance, FuelUsed);

		if (TripMeterDistance != BFGauge.TripMeterDistance || TripMeterFuelUsed != BFGauge.TripMeterFuelUsed || TripMeterFuelEconomy != BFGauge.TripMeterFuelEconomy || IsDrivingStarted || IsShowingDash || IsReset) {
			if (! App.IsDemoMode) {
				GaugesUpdated = true;
			}
			BFGauge.UpdateTripMeter(BFGauge.TripMeterDistance, BFGauge.TripMeterFuelUsed, BFGauge.TripMeterFuelEconomy, Decimals);
		}
	}
	/// <summary>
	/// Reads trip distance and fuel itself when no dedicated gauge does so, shows the calculating
	/// text until ready, and redraws on change, page loading or a forced redraw.
	/// </summary>
	private async Task UpdateTripFuelEconomy(Gauge BFGauge, int Decimals) {
		if (!HasTripDistanceGauge) {
			double _TripDistance = App.VehicleDash.GetGaugeData(BFGauge.GaugeId, GaugeTypes.TripDistance);
			IsTripDistanceChanged = TripDistance != _TripDistance;
			TripDistance = _TripDistance;
		}
		if (!HasTripFuelUsedGauge) {
			double _TripFuelUsed = App.VehicleDash.GetGaugeData(BFGauge.GaugeId, GaugeTypes.TripFuelUsed);
			IsTripFuelUsedChanged = TripFuelUsed != _TripFuelUsed;
			TripFuelUsed = _TripFuelUsed;
		}
		if (IsTripCalculating(BFGauge)) {
			return;
		}
		if (IsTripDistanceChanged || IsTripFuelUsedChanged || IsPageLoading || IsDrivingStarted || IsShowingDash) {
			IsDataChanged = true;
			await UpdateGauge(BFGauge, Decimals, false, false);
		}
	}
	/// <summary>
	/// Returns NotSet when TPMS is off. Tire 0 always shows NotSet. A redraw happens on change or a
	/// forced redraw, and the value read is returned for the caller to store.
	/// </summary>
	private async Task<double> UpdateTires(Gauge BFGauge, double OldData, int TireNo, int Decimals, bool AllowNegative = false) {
		if (! await CheckTPMSEnabled()) {
			return App.ID.NotSet;
		}
		double NewData;
		if (TireNo == 0) {
			NewData = App.ID.NotSet;
		} else {
			NewData = App.VehicleDash.GetGaugeData(BFGauge);
		}
		if (NewData != OldData || IsDrivingStarted || IsShowingDash) {
			IsDataChanged = true;
			string NewText = Helper.FormatNumber(NewData, Decimals, AllowNegative);
			BFGauge.Update(NewText, NewData, IsDataChanged);
		}
		return NewData;
	}
	/// <summary>
	/// Skipped on the initial startup. The heading comes from GPS or the device compass as set in
	/// settings.
	/// </summary>
	private void UpdateCompass(Gauge BFGauge) {
		if (IsInitialStartup) {
			return;
		}
		int Heading;
		if (App.Settings.Data.UseGPSCompass) {
			Heading = App.GPS.GetHeading();
		} else {
			Heading = App.Compass.Heading;
		}
		if (BFGauge.Value != Heading || IsDrivingStarted || IsShowingDash) {
			IsDataChanged = true;
			BFGauge.UpdateCompass(Heading);
		}
	}
	/// <summary>
	/// A stop fault outranks a warning, so 1 stop and 2 warnings show only the stop state. The
	/// alert is redrawn on a state change, key change, driving start, engine start or full redraw,
	/// and the state is stored afterwards.
	/// </summary>
	private async Task UpdateEngineStatus(Gauge BFGauge) {
		if (! IsOkToAlert()) {
			return;
		}
		bool _IsStopFault = App.Vehicle.ActiveFaultsStopCount > 0;
		bool _IsWarningFault = (App.Vehicle.ActiveFaultsWarningCount > 0) && (!_IsStopFault);
		EngineStatus_Changed = (_IsWarningFault != IsWarningFault || _IsStopFault != IsStopFault);
		if (EngineStatus_Changed || IsKeyChanged || IsDrivingStarted || IsEngineStarting || IsShowingDash) {
			IsDataChanged = await App.VehicleDash.ShowEngineAlerts(BFGauge, true, _IsWarningFault, _IsStopFault);
		}
		IsStopFault = _IsStopFault;
		IsWarningFault = _IsWarningFault;
	}
	/// <summary>
	/// Redraws the regen alert on a transition or a forced pass, then remembers the state.
	/// </summary>
	private async Task UpdateRegenState(Gauge BFGauge) {
		if (! IsOkToAlert()) {
			return;
		}
		RegenState_Changed = IsRegenActive != App.Vehicle.IsRegenActive;
		if (RegenState_Changed || IsKeyChanged || IsDrivingStarted || IsEngineStarting || IsShowingDash) {
			IsDataChanged = await App.VehicleDash.ShowRegenAlert(BFGauge, true);
		}
		IsRegenActive = App.Vehicle.IsRegenActive;
	}
	/// <summary>
	/// Redraws the retarder alert on a transition or a forced pass, then remembers the state.
	/// </summary>
	private async Task UpdateRetarderState(Gauge BFGauge) {
		if (! IsOkToAlert()) {
			return;
		}
		RetarderState_Changed = IsRetarderEngaged != App.Vehicle.IsRetarderEngaged;
		if (RetarderState_Changed || IsKeyChanged || IsDrivingStarted || IsEngineStarting || IsShowingDash) {
			IsDataChanged = await App.VehicleDash.ShowRetarderAlert(BFGauge, true);
		}
		IsRetarderEngaged = App.Vehicle.IsRetarderEngaged;
	}
	/// <summary>
	/// Danger outranks warning, and good needs tire data with neither alert. A tire with no data
	/// and no alerts has all three false. The state is stored per tire after drawing.
	/// </summary>
	private async Task UpdateTPMSStatus(Gauge BFGauge) {
		if (! IsOkToAlert()) {
			return;
		}
		TireNo = BFGauge.TireNo;
		if (! await CheckTireNumber(TireNo)) {
			return;
		}
		TPMSStatus TPMSStatus = TPMSStatuses[TireNo];
		bool IsTPMSDanger = App.Vehicle.TireAlertDanger(TireNo);
		bool IsTPMSWarning = App.Vehicle.TireAlertWarning(TireNo) && !IsTPMSDanger;
		bool IsTPMSGood = App.Vehicle.HasTireData(TireNo) && !IsTPMSWarning && !IsTPMSDanger;
		TPMSStatus_Changed = (IsTPMSGood != TPMSStatus.IsTPMSGood || IsTPMSDanger != TPMSStatus.IsTPMSDanger || IsTPMSWarning != TPMSStatus.IsTPMSWarning);
		if (TPMSStatus_Changed || IsKeyChanged || IsDrivingStarted || IsEngineStarting || IsShowingDash) {
			bool DataChanged = await App.VehicleDash.ShowTPMSAlerts(BFGauge, true, IsTPMSGood, IsTPMSWarning, IsTPMSDanger);
			IsDataChanged = DataChanged;
		}
		TPMSStatus.IsTPMSGood = IsTPMSGood;
		TPMSStatus.IsTPMSDanger = IsTPMSDanger;
		TPMSStatus.IsTPMSWarning = IsTPMSWarning;
	}

	/// <summary>
	/// Screenshots always pass. Otherwise the TPMS-off notice is shown once per load and false is
	/// returned.
	/// </summary>
	private async Task<bool> CheckTPMSEnabled() {
		if (TakeScreenShot) {
			return true;
		}
		if (App.Settings.Data.TPMSEnabled) {
			return true;
		}
		if (! ShownTPMSNotEnabled) {
			ShownTPMSNotEnabled = true;
			await Alert.ShowAlert(Language.Base.Gauges_Common_TPMS, Language.Base.Gauges_Common_TPMSNotEnabled.Replace("#TPMSSettings#", Language.Base.Settings_TPMS).Replace("#TPMSGauge#", Language.Base.Gauges_TPMS));
		}
		return false;
	}
	/// <summary>
	/// The tire number must be below the array length. For example, with 4 tires the length is 5,
	/// so tire 5 is refused. A refused tire shows a notice, turns TPMS off in settings and saves
	/// them.
	/// </summary>
	private async Task<bool> CheckTireNumber(int TireNo) {
		if (TakeScreenShot) {
			return true;
		}
		if (! await CheckTPMSEnabled()) {
			return false;
		}
		if (TireNo >= TPMSStatuses.Length) {
			await Alert.ShowAlert(Language.Base.Gauges_Common_TPMS, Language.Base.Dash_View_TPMSTiresStatus);
			App.Settings.Data.TPMSEnabled = false;
			_ = await App.Settings.Save();
			return false;
		}
		return true;
	}
	/// <summary>
	/// Runs only when the location changed and no update is in flight. A locked map gauge gets its
	/// map control created lazily. The marker update is started without awaiting, and IsUpdatingMap
	/// blocks the next one until it ends.
	/// </summary>
	private async Task UpdateMap(Gauge BFGauge) {
		if (App.IsEnding) {
			return;
		}
		if (IsUpdatingMap) {
			return;
		}
		if (! Location_Changed) {
			return;
		}
		if (BFGauge.IsLocked) {
			if (MapGauge.DashMap == null) {
				await MapGauge.Create();
			}
		}
		if (MapGauge.DashMap == null) {
			return;
		}
		IsUpdatingMap = true;
		_ = UpdateMapThread();
	}
	/// <summary>
	/// The trip start marker is turned on once per load, once a trip with a valid start point
	/// exists. The stored location is refreshed before the marker moves.
	/// </summary>
	private async Task UpdateMapThread() {
		if (App.IsEnding) {
			return;
		}
		if (App.Trip.IsStarted && !IsTripMarker && App.GPS.IsValidLocation(App.Trip.Data.StartLatitude, App.Trip.Data.StartLongitude)) {
			IsTripMarker = true;
			MapGauge.DashMap.ShowTrip = true;
		}
		MapLatitude = App.GPS.Latitude;
		MapLongitude = App.GPS.Longitude;
		await MapGauge.DashMap.ShowCurrentMarker();
		IsUpdatingMap = false;
	}
	/// <summary>
	/// The counter is measured from a base reading taken on a confirmed reset, or on the first pass
	/// with no base while driving (miles) or with the engine started (hours). It is StartPoint plus
	/// the travelled amount, or EndPoint minus it when counting down. For example, base 135000 and
	/// odometer 135120.5 give 120.5 up from 0, or 379.5 down from 500. It stays 0 while either
	/// reading is not positive.
	/// </summary>
	private async Task UpdateCounter(Gauge BFGauge, bool Reset = false) {
		double NewCounter = 0;
		double TotalHours = 0;
		double OdometerDistance = 0;
		double MilesCounterOdometer = 0;
		double HoursCounterTotalHours = 0;

		if (Reset) {
			if (! await Alert.ShowConfirmAlertYesNo(Language.Base.Dash_View_CounterReset, Language.Base.Dash_View_CounterResetText)) {
				return;
			}
		}
		int Decimals = BFGauge.Decimals;
		double CurrentCounter = BFGauge.Value;
		double EndPoint = BFGauge.EndPoint;
		double StartPoint = BFGauge.StartPoint;
		bool IsCountDown = BFGauge.IsCountDown;
		bool IsMilesCounter = BFGauge.IsMilesCounter;

		if (IsMilesCounter) {
			OdometerDistance = App.VehicleDash.GetGaugeData(BFGauge.GaugeId, GaugeTypes.Odometer);
			if (Reset || IsDriving && BFGauge.MilesCounterOdometer <= 0) {
				BFGauge.MilesCounterOdometer = OdometerDistance;
			}
			MilesCounterOdometer = BFGauge.MilesCounterOdometer;
		} else {
			TotalHours = App.VehicleDash.GetGaugeData(BFGauge.GaugeId, GaugeTypes.TotalHours);
			if (Reset || IsEngineStarted && BFGauge.HoursCounterTotalHours <= 0) {
				BFGauge.HoursCounterTotalHours = TotalHours;
			}
			HoursCounterTotalHours = BFGauge.HoursCounterTotalHours;
		}

		if (IsMilesCounter) {
			if (OdometerDistance > 0 && MilesCounterOdometer > 0) {
				double Distance = OdometerDistance - MilesCounterOdometer;
				if (IsCountDown) {
					NewCounter = EndPoint - Distance;
				} else {
					NewCounter = StartPoint + Distance;
				}
			}
		} else {
			if (TotalHours > 0 && HoursCounterTotalHours > 0) {
				double Hours = TotalHours - HoursCounterTotalHours;
				if (IsCountDown) {
					NewCounter = EndPoint - Hours;
				} else {
					NewCounter = StartPoint + Hours;
				}
			}
		}
		// Nothing is drawn when the value is unchanged and the page is enabled. Demo mode keeps
		// the shown value unless the counter was reset. The redraw marks the dash for saving
		// outside demo mode.
		if (NewCounter == CurrentCounter && IsEnabled) {
			return;
		}
		if (App.IsDemoMode && !Reset) {
			NewCounter = CurrentCounter;
		}
		IsDataChanged = true;
		await UpdateGauge(BFGauge, NewCounter, Decimals, false, false);
		DashUpdatedInternal = !App.IsDemoMode;
	}
	/// <summary>
	/// Shows the fill level of the chosen queue as an integer percent with a P or M prefix. For
	/// example, 37 of 500 gives 7 and the caption "M 7". A toggle of ShowPacketQueue always
	/// redraws.
	/// </summary>
	private async Task UpdateInputBuffer(Gauge BFGauge, int Decimals) {
		int MaxCount;
		int NewCount;
		string Caption;
		if (ShowPacketQueue) {
			MaxCount = App.Settings.Data.PacketQueueMax;
			NewCount = App.CommData.Comm.PacketQueue.Count;
			Caption = "P ";
		} else {
			MaxCount = App.Settings.Data.MessageQueueMax;
			NewCount = App.CommData.Comm.MessageQueue.Count;
			Caption = "M ";
		}

		if (InputBufferCount == NewCount && ShowPacketQueue == PrevShowPacketQueue) {
			return;
		}
		InputBufferCount = NewCount;
		int NewPercent = (InputBufferCount * 100) / MaxCount;
		if (NewPercent == InputBufferPercent && ShowPacketQueue == PrevShowPacketQueue) {
			return;
		}
		PrevShowPacketQueue = ShowPacketQueue;
		InputBufferPercent = NewPercent;
		Caption = Caption + Helper.FormatNumber(InputBufferPercent, Decimals, true);
		await UpdateGauge(BFGauge, InputBufferPercent, Decimals, false, false, false, Caption);
	}
	/// <summary>
	/// Clears the shown flags of all four ranges on every gauge, so range alerts can fire again
	/// after an engine start.
	/// </summary>
	private void ResetShownAlerts() {
		Gauge DashGauge;
		if (App.VehicleDash.Data.IsAbsoluteLayout) {
			for (int DashIndex = 0; DashIndex < GaugesAbsoluteLayout.Children.Count; DashIndex++) {
				DashGauge = (Gauge)GaugesAbsoluteLayout.Children[DashIndex];
				DashGauge.WarningLowRange.Shown = false;
				DashGauge.DangerLowRange.Shown = false;
				DashGauge.WarningHighRange.Shown = false;
				DashGauge.DangerHighRange.Shown = false;
			}
		} else {
			for (int Index = 0; Index < GaugesStackLayout.Children.Count; Index++) {
				StackLayout GaugeRowLayout = (StackLayout)GaugesStackLayout.Children[Index];
				for (int RowIndex = 0; RowIndex < GaugeRowLayout.Children.Count; RowIndex++) {
					DashGauge = (Gauge)GaugeRowLayout.Children[RowIndex];
					DashGauge.WarningLowRange.Shown = false;
					DashGauge.DangerLowRange.Shown = false;
					DashGauge.WarningHighRange.Shown = false;
					DashGauge.DangerHighRange.Shown = false;
				}
			}
		}
	}
	/// <summary>
	/// The timer object is created once and restarted with a 1000 period. The running flag keeps a
	/// second start from doing anything.
	/// </summary>
	private void StartClockTimer() {
		if (IsClockTimerRunning) {
			return;
		}
		if (ClockTimer == null) {
			ClockTimer = new System.Threading.Timer(ClockTimer_UpdateUI);
		}
		Helper.StartTimer(ref ClockTimer, 1000);
		IsClockTimerRunning = true;
	}
	private void StopClockTimer() {
		IsClockTimerRunning = false;
		Helper.StopTimer(ref ClockTimer);
	}
	/// <summary>
	/// Runs on a timer thread, so the UI update is marshalled to the main thread. Time_Changed
	/// stays true only for that update.
	/// </summary>
	private async void ClockTimer_UpdateUI(object sender) {
		if (IsClockTimerRunning) {
			Time_Changed = true;
			await MainThread.InvokeOnMainThreadAsync(async () => {
				_ = await UpdateGUI();
			});
			Time_Changed = false;
		}
	}
	/// <summary>
	/// Shown until the user confirms it once, then remembered in settings.
	/// </summary>
	private async Task CheckAndroidPan() {
		if (! App.Settings.Data.ShowAndroidScrollPanNotice) {
			if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, Language.Base.Dash_View_AndroidScrollPan)) {
				App.Settings.Data.ShowAndroidScrollPanNotice = true;
				App.Settings.IsUpdated = true;
			}
		}
	}
	private async Task CheckFuelTankCapacity() {
		if (TakeScreenShot) {
			return;
		}
		await App.Vehicle.CheckFuelTankCapacity();
	}
	private async Task CheckDefTankCapacity() {
		if (TakeScreenShot) {
			return;
		}
		await App.Vehicle.CheckDefTankCapacity();
	}
	
	/// <summary>
	/// On the first check, it can show the capacity notice and the calculated-level notice together
	/// and return false. After that it returns true without checking again.
	/// </summary>
	private async Task<bool> CheckFuelFillUp() {
		if (TakeScreenShot) {
			return false;
		}
		bool Valid = true;
		if (! ShownFuelFillUp) {
			if (App.Vehicle.FuelCapacity == App.ID.NotSet) {
				ShownFuelFillUp = true;
				await Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Dash_View_FuelTankCapacities.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks));
				Valid = false;
			}
			if (!App.Settings.Data.CalculateFuelLevel) {
				ShownFuelFillUp = true;
				await Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Dash_View_ShowCalcFuelLevel.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks).Replace("#CalculateFuelLevel#", Language.Base.Settings_CalculateFuelLevel));
				Valid = false;
			}
		}
		return Valid;
	}

	/// <summary>
	/// Returns false only on the call that shows the missing maximum torque notice. Later calls
	/// return true.
	/// </summary>
	private async Task<bool> CheckMaxTorque() {
		if (TakeScreenShot) {
			return false;
		}
		bool Valid = true;
		if (ShowTorque) {
			if (App.Vehicle.MaxTorque == 0) {
				if (!ShownMaxTorque) {
					ShownMaxTorque = true;
					await Alert.ShowAlert(Language.Base.Settings_MaxTorque, Language.Base.Dash_View_MaxTorqueRequired.Replace("#MaxTorque#", Language.Base.Settings_MaxTorque));
					Valid = false;
				}
			}
		}
		return Valid;
	}
	/// <summary>
	/// Without GPS enabled, the user is told to turn it on. With GPS enabled but unavailable, the
	/// message depends on whether a provider exists. Each notice stays until confirmed once.
	/// </summary>
	private async Task CheckGPSRequired() {
		if (TakeScreenShot) {
			return;
		}
		if (! App.Settings.Data.UseGPS) {
			if (! App.Settings.Data.ShowDashGPSRequiredNotice1) {
				if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title, Language.Base.Dash_View_GPSRequiredGauges1.Replace("#UseGPS#", Language.Base.Settings_UseGPS))) {
					App.Settings.Data.ShowDashGPSRequiredNotice1 = true;
					App.Settings.IsUpdated = true;
				}
			}
		} else if (! App.GPS.IsAvailable && ! App.Settings.Data.ShowDashGPSRequiredNotice2) {
			string Message;
			if (App.GPS.HasGPSProvider) {
				Message = Language.Base.Dash_View_GPSRequiredGauges2;
			} else {
				Message = Language.Base.Dash_View_GPSRequiredGaugesNoGPS;
			}
			if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title, Message)) {
				App.Settings.Data.ShowDashGPSRequiredNotice2 = true;
				App.Settings.IsUpdated = true;
			}
		}
	}
	/// <summary>
	/// Explains the GPS-based compass heading until the user confirms once.
	/// </summary>
	private async Task CheckGPSHeading() {
		if (TakeScreenShot) {
			return;
		}
		if (App.Settings.Data.UseGPSCompass && ! App.Settings.Data.ShowGPSHeadingNotice) {
			string Caption = App.VehicleDash.GetGaugeName(GaugeTypes.Compass) + Language.Base.Dash_View_Gauge;
			if (await Alert.ShowConfirmAlertGotIt(Caption, Language.Base.Dash_View_GPSHeading)) {
				App.Settings.Data.ShowGPSHeadingNotice = true;
				App.Settings.IsUpdated = true;
			}
		}
	}
	/// <summary>
	/// Shown until confirmed once, with a different message when GPS is unavailable.
	/// </summary>
	private async Task CheckGPSDirection() {
		if (TakeScreenShot) {
			return;
		}
		if (!App.Settings.Data.ShowGPSDirectionNotice) {
			string Caption = App.VehicleDash.GetGaugeName(GaugeTypes.Direction) + Language.Base.Dash_View_Gauge;
			string Message;
			if (App.GPS.IsAvailable) {
				Message = Language.Base.Dash_View_GPSDirection;
			} else {
				Message = Language.Base.Dash_View_GPSGaugeNoGPS;
			}
			if (await Alert.ShowConfirmAlertGotIt(Caption, Message)) {
				App.Settings.Data.ShowGPSDirectionNotice = true;
				App.Settings.IsUpdated = true;
			}
		}
	}
	/// <summary>
	/// Shown only while GPS is unavailable, until confirmed once.
	/// </summary>
	private async Task CheckGPSElevation() {
		if (TakeScreenShot) {
			return;
		}
		if (! App.GPS.IsAvailable && ! App.Settings.Data.ShowGPSElevationNotice) {
			string Caption = App.VehicleDash.GetGaugeName(GaugeTypes.Elevation) + Language.Base.Dash_View_Gauge;
			if (await Alert.ShowConfirmAlertGotIt(Caption, Language.Base.Dash_View_GPSGaugeNoGPS)) {
				App.Settings.Data.ShowGPSElevationNotice = true;
				App.Settings.IsUpdated = true;
			}
		}
	}
	/// <summary>
	/// Shown only while no location is available, until confirmed once.
	/// </summary>
	private async Task CheckMap() {
		if (TakeScreenShot) {
			return;
		}
		if (! App.GPS.IsLocationAvailable && ! App.Settings.Data.ShowGPSMapNotice) {
			string Caption = App.VehicleDash.GetGaugeName(GaugeTypes.Map) + Language.Base.Dash_View_Gauge;
			if (await Alert.ShowConfirmAlertGotIt(Caption, Language.Base.Dash_View_GPSGaugeNoGPS)) {
				App.Settings.Data.ShowGPSMapNotice = true;
				App.Settings.IsUpdated = true;
			}
		}
	}
	/// <summary>
	/// The device compass is started here and stopped in ExitViewDash. The not-available notice
	/// appears until confirmed once.
	/// </summary>
	private async Task CheckCompass() {
		if (TakeScreenShot) {
			return;
		}
		if (App.Settings.Data.UseGPSCompass) {
			return;
		}
		App.Compass.Start();
		if (! App.Compass.IsAvailable) {
			if (!App.Settings.Data.ShowDashCompassNotice) {
				string Caption = App.VehicleDash.GetGaugeName(GaugeTypes.Compass) + Language.Base.Dash_View_Gauge;
				if (await Alert.ShowConfirmAlertGotIt(Caption, Language.Base.Alert_CompassNotAvailable + Language.Base.Alert_CompassNotAvailableNoGPS)) {
					App.Settings.Data.ShowDashCompassNotice = true;
					App.Settings.IsUpdated = true;
				}
			}
		}
	}
	/// <summary>
	/// For an unlocked dash, it shows the connected-but-not-locked notice when connected, or the
	/// not-fully-locked notice when gauges should be locked. Each notice stays until confirmed
	/// once.
	/// </summary>
	private async Task CheckDashNotFullyLocked() {
		if (IsInitialStartup || TakeScreenShot) {
			return;
		}
		if (IsGaugesAllLocked) {
			return;
		}
		if (App.IsConnected) {
			if (!App.Settings.Data.ShowDashConnectedNotLockedNotice) {
				if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, Language.Base.Dash_View_ConnectedNotLocked)) {
					App.Settings.Data.ShowDashConnectedNotLockedNotice = true;
					App.Settings.IsUpdated = true;
				}
			}
		} else if (App.VehicleDash.Data.LockGauges) {
			if (!App.Settings.Data.ShowDashNotFullyLockedNotice) {
				if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, Language.Base.Dash_View_NotFullyLocked)) {
					App.Settings.Data.ShowDashNotFullyLockedNotice = true;
					App.Settings.IsUpdated = true;
				}
			}
		}
	}
	/// <summary>
	/// A gauge with a graphic counterpart leaves range checking to that counterpart. When a range
	/// alert fires, the gauges are marked for saving, and the dash too if the app is in the
	/// foreground.
	/// </summary>
	private async Task CheckRanges(Gauge DashGauge) {
		if (! IsOkToAlert()) {
			return;
		}
		EngineWarmUpTime = Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000;
		if (DashGauge.IsGraphicGaugeInDash) {
			return;
		}
		if (await App.VehicleDash.CheckRanges(DashGauge, true)) {
			GaugesUpdated = true;
			DashUpdatedInternal = App.IsForeground;
		}
	}
	/// <summary>
	/// Alerts wait for a loaded, non-exiting page past its first pass and not capturing. Outside
	/// demo mode they also need loading finished, data retrieved, authentication and the key on.
	/// </summary>
	private bool IsOkToAlert() {
		if (IsExiting) {
			return false;
		}
		if (! IsPageLoaded) {
			return false;
		}
		if (IsInitialStartup) {
			return false;
		}
		if (TakeScreenShot) {
			return false;
		}
		if (! App.IsDemoMode) {
			if (IsLoadingPage) {
				return false;
			}
			if (! IsRetrievedData) {
				return false;
			}
			if (!App.IsAuthenticated) {
				return false;
			}
			if (App.Vehicle.IsKeyOff) {
				return false;
			}
		}
		return true;
	}
	#endregion

	#region Save Dash
	/// <summary>
	/// For the absolute layout, it records the measured size when none is stored and keeps the map
	/// zoom level. It returns without saving unless something was marked. Gauges are written back
	/// only when gauge or internal changes exist, and all marks are cleared before the dash is
	/// saved.
	/// </summary>
	private async Task SaveDash() {
		double SetWidth = AbsoluteLayout.AutoSize;
		double SetHeight = AbsoluteLayout.AutoSize;

		if (App.VehicleDash.Data.IsAbsoluteLayout) {
			SetWidth = GaugesAbsoluteLayout.Width;
			SetHeight = GaugesAbsoluteLayout.Height;
			if (App.VehicleDash.Data.Width <= 0 || App.VehicleDash.Data.Height <= 0) {
				DashUpdated = true;
			}
			if (MapGauge != null && MapGauge.DashMap != null) {
				if (MapGauge.MapZoomLevel != MapGauge.DashMap.ZoomLevel) {
					MapGauge.MapZoomLevel = MapGauge.DashMap.ZoomLevel;
					GaugesUpdated = true;
				}
			}
		}
		if (!DashUpdated && !GaugesUpdated && !DashUpdatedInternal) {
			return;
		}

		if (GaugesUpdated || DashUpdatedInternal) {
			if (App.VehicleDash.Data.IsAbsoluteLayout) {
				SaveAbsoluteGauges();
			} else {
				SaveStackedGauges();
			}
		}

		if (App.VehicleDash.Data.IsAbsoluteLayout) {
			if (App.VehicleDash.Data.Width <= 0) {
				App.VehicleDash.Data.Width = SetWidth;
			}
			if (App.VehicleDash.Data.Height <= 0) {
				App.VehicleDash.Data.Height = SetHeight;
			}
		}
		DashUpdated = false;
		GaugesUpdated = false;
		DashUpdatedInternal = false;

		await App.VehicleDash.Save();
	}
	/// <summary>
	/// Converts each gauge's row-relative X, recorded in Gauge_SizeChanged, into dash coordinates.
	/// Y becomes the row index times the gauge height plus 0.5; for example, row 2 with height 180
	/// gives 361. Text-only gauges are skipped.
	/// </summary>
	private void SaveStackedGauges() {
		Gauge BFGauge;
		for (int Index = 0; Index < GaugesStackLayout.Children.Count; Index++) {
			StackLayout GaugeRowLayout = (StackLayout)GaugesStackLayout.Children[Index];
			for (int RowIndex = 0; RowIndex < GaugeRowLayout.Children.Count; RowIndex++) {
				if (! (GaugeRowLayout.Children[RowIndex] is BfTextGauge)) {
					BFGauge = (Gauge)GaugeRowLayout.Children[RowIndex];
					BFGauge.AbsoluteX += GaugeRowLayout.X;
					BFGauge.AbsoluteY = Index * (BFGauge.Height + 0.5);
					SaveGauge(BFGauge);
				}
			}
		}
	}
	private void SaveAbsoluteGauges() {
		Gauge BFGauge;
		for (int DashIndex = 0; DashIndex < GaugesAbsoluteLayout.Children.Count; DashIndex++) {
			BFGauge = (Gauge)GaugesAbsoluteLayout.Children[DashIndex];
			SaveGauge(BFGauge);
		}
	}
	/// <summary>
	/// Writes position, size, fonts, margins and alert states back to the gauge's parameters. The
	/// one-shot SizeToGrid and backdrop-resize flags are cleared. Auto sizes are stored as 0, which
	/// LoadGauge reads back as not set. Counter bases and trip set points are kept only outside
	/// demo mode.
	/// </summary>
	private void SaveGauge(Gauge BFGauge, bool Force = false) {
		GaugesParameter GaugesParameter = App.VehicleDash.GetParameter(BFGauge.GaugeId);
		GaugesParameter.IsNew = false;
		GaugesParameter.SizeToGrid = false;
		GaugesParameter.IsResizeBackDrop = false;
		GaugesParameter.GaugePercent = BFGauge.GaugePercent;
		GaugesParameter.FrameWidth = Helper.AutoSizeToZero(BFGauge.FrameWidth);
		GaugesParameter.FrameHeight = Helper.AutoSizeToZero(BFGauge.FrameHeight);
		GaugesParameter.AbsoluteX = BFGauge.AbsoluteX;
		GaugesParameter.AbsoluteY = BFGauge.AbsoluteY;
		GaugesParameter.NameFontSize = BFGauge.NameFontSize;
		GaugesParameter.ValueFontSize = BFGauge.ValueFontSize;
		GaugesParameter.MarginTop = BFGauge.MarginTop;
		GaugesParameter.MarginBottom = BFGauge.MarginBottom;
		GaugesParameter.MarginLeft = BFGauge.MarginLeft;
		GaugesParameter.MarginRight = BFGauge.MarginRight;
		GaugesParameter.MarginMiddle = BFGauge.MarginMiddle;
		GaugesParameter.FrameMarginTop = BFGauge.FrameMarginTop;
		GaugesParameter.FrameMarginBottom = BFGauge.FrameMarginBottom;
		GaugesParameter.FrameMarginLeft = BFGauge.FrameMarginLeft;
		GaugesParameter.FrameMarginRight = BFGauge.FrameMarginRight;
		GaugesParameter.WarningLowRange.Shown = BFGauge.WarningLowRange.Shown;
		GaugesParameter.WarningHighRange.Shown = BFGauge.WarningHighRange.Shown;
		GaugesParameter.DangerLowRange.Shown = BFGauge.DangerLowRange.Shown;
		GaugesParameter.DangerHighRange.Shown = BFGauge.DangerHighRange.Shown;
		if (! App.IsDemoMode) {
			if (BFGauge.IsCounterGauge) {
				if (BFGauge.IsMilesCounter) {
					GaugesParameter.MilesCounter = BFGauge.Value;
					GaugesParameter.MilesCounterOdometer = BFGauge.MilesCounterOdometer;
				} else {
					GaugesParameter.HoursCounter = BFGauge.Value;
					GaugesParameter.HoursCounterTotalHours = BFGauge.HoursCounterTotalHours;
				}
			} else if (BFGauge.IsTripMeter) {
				GaugesParameter.TripMeterSetDistance = BFGauge.TripMeterSetDistance;
				GaugesParameter.TripMeterSetFuelUsed = BFGauge.TripMeterSetFuelUsed;
			}
		}
		if (BFGauge.IsMapGauge && MapGauge.DashMap != null) {
			GaugesParameter.MapZoomLevel = MapGauge.DashMap.ZoomLevel;
		}
	}
	#endregion

	#region Manual Size and Reposition
	/// <summary>
	/// Negative sizes mean the gauge is not measured yet. In the stacked dash, only the measured
	/// position is recorded. Otherwise backdrops are fitted to the dash first, the measured size is
	/// stored, and an off-screen position is pulled back.
	/// </summary>
	private async void Gauge_SizeChanged(object sender, EventArgs e) {
		Gauge BFGauge = (Gauge)sender;
		if (BFGauge.Width < 0 || BFGauge.Height < 0) {
			return;
		}
		IsPageLoading = true;
		if (App.VehicleDash.Data.IsSimpleDash) {
			DashUpdatedInternal = true;
			BFGauge.AbsoluteX = BFGauge.X;
			BFGauge.AbsoluteY = BFGauge.Y;
			return;
		}
		if (BFGauge.IsBackDrop) {
			if (! await SizeBackDrop(BFGauge)) {
				return;
			}
		}
		BFGauge.GaugeWidth = BFGauge.Width;
		BFGauge.GaugeHeight = BFGauge.Height;
		if (CheckGaugeXY(BFGauge)) {
			GaugesUpdated = true;
		}
	}
	/// <summary>
	/// Returns false when there is no image or the backdrop was already resized. Once per load,
	/// when the next/prev bar shows, the dash height loses one bar per page; for example, 2 pages
	/// with a 40 bar subtract 80. The image and every inner grid then take the dash size.
	/// </summary>
	private async Task<bool> SizeBackDrop(Gauge BFGauge) {
		if (BFGauge.BackgroundImage == null) {
			return false;
		}
		if (BFGauge.IsResizeBackDrop) {
			return false;
		}
		double DashWidth = GaugesAbsoluteLayout.Width;
		double DashHeight = GaugesAbsoluteLayoutHeight;
		if (! AdjustedNextPrev) {
			await CheckNextPrev();
			if (NextPrevLayout.IsVisible) {
				AdjustedNextPrev = true;
				DashHeight = DashHeight - (App.NextPrevHeight * MaxPages);
				GaugesAbsoluteLayout.HeightRequest = DashHeight;
			}
		}
		BFGauge.BackgroundImage.WidthRequest = DashWidth;
		BFGauge.GaugeWidth = DashWidth;
		BFGauge.BackgroundImage.HeightRequest = DashHeight;
		BFGauge.GaugeHeight = DashHeight;
		BFGauge.GaugeGrid.WidthRequest = DashWidth;
		BFGauge.ContentGrid.WidthRequest = DashWidth;
		BFGauge.GraphicContent.WidthRequest = DashWidth;
		BFGauge.GaugeGrid.HeightRequest = DashHeight;
		BFGauge.ContentGrid.HeightRequest = DashHeight;
		BFGauge.GraphicContent.HeightRequest = DashHeight;
		ForceLayout(BFGauge, DashWidth, DashHeight);
		return true;
	}
	/// <summary>
	/// A frame size wins over the requested size, and a 0 size becomes auto. Nothing happens when
	/// the bounds already match the target.
	/// </summary>
	private void ForceLayout(Gauge BFGauge, double WidthRequest = -1, double HeightRequest = -1) {
		if (! MainThread.IsMainThread) {
			MainThread.BeginInvokeOnMainThread(() => {
				ForceLayout(BFGauge, WidthRequest, HeightRequest);
			});
			return;
		}
		if (BFGauge.FrameWidth > 0) {
			BFGauge.WidthRequest = BFGauge.FrameWidth;
		} else {
			BFGauge.WidthRequest = WidthRequest;
		}
		if (BFGauge.FrameHeight > 0) {
			BFGauge.HeightRequest = BFGauge.FrameHeight;
		} else {
			BFGauge.HeightRequest = HeightRequest;
		}
		if (BFGauge.WidthRequest == 0) {
			BFGauge.WidthRequest = Const.LayoutAutoSize;
		}
		if (BFGauge.HeightRequest == 0) {
			BFGauge.HeightRequest = Const.LayoutAutoSize;
		}
		Rect FinalRect = new(BFGauge.AbsoluteX + App.FullScreenOffsetX, BFGauge.AbsoluteY + App.FullScreenOffsetY, BFGauge.WidthRequest, BFGauge.HeightRequest);
		if (BFGauge.Bounds == FinalRect) {
			return;
		}

		ForceLayout(BFGauge, FinalRect.Width, FinalRect.Height, FinalRect.X, FinalRect.Y);
	}
	/// <summary>
	/// Clears any pan translation, sets the size as above, and when a snap nudge is given, first
	/// applies bounds shifted by it. It returns when the final bounds already match. Otherwise a
	/// move, or a change to a positive size, of a gauge that was already laid out (bounds not
	/// 0,0,-1,-1) marks the dash for saving.
	/// </summary>
	private void ForceLayout(Gauge BFGauge, double WidthRequest, double HeightRequest, double AbsoluteX, double AbsoluteY, double SnapToGridX = 0, double SnapToGridY = 0) {
		if (! MainThread.IsMainThread) {
			MainThread.BeginInvokeOnMainThread(() => {
				ForceLayout(BFGauge, WidthRequest, HeightRequest, AbsoluteX, AbsoluteY, SnapToGridX, SnapToGridY);
			});
			return;
		}

		BFGauge.TranslationX = 0;
		BFGauge.TranslationY = 0;
		if (BFGauge.FrameWidth > 0) {
			BFGauge.WidthRequest = BFGauge.FrameWidth;
		} else {
			BFGauge.WidthRequest = WidthRequest;
		}
		if (BFGauge.FrameHeight > 0) {
			BFGauge.HeightRequest = BFGauge.FrameHeight;
		} else {
			BFGauge.HeightRequest = HeightRequest;
		}
		if (BFGauge.WidthRequest == 0) {
			BFGauge.WidthRequest = Const.LayoutAutoSize;
		}
		if (BFGauge.HeightRequest == 0) {
			BFGauge.HeightRequest = Const.LayoutAutoSize;
		}

		AbsoluteLayout.SetLayoutFlags(BFGauge, AbsoluteLayoutFlags.None);
		Rect FinalRect = new Rect(AbsoluteX + SnapToGridX, AbsoluteY + SnapToGridY, WidthRequest, HeightRequest);
		if (SnapToGridX > 0 || SnapToGridY > 0) {
			AbsoluteLayout.SetLayoutBounds(BFGauge, FinalRect);
		}
		FinalRect = new Rect(AbsoluteX, AbsoluteY, WidthRequest, HeightRequest);
		if (BFGauge.Bounds == FinalRect) {
			return;
		}
		Rect NonIntialBounds = new (0, 0, -1, -1);
		if (BFGauge.Bounds != NonIntialBounds) {
			double OldGaugeX = BFGauge.Bounds.X;
			double OldGaugeY = BFGauge.Bounds.Y;
			double OldGaugeWidth = BFGauge.Bounds.Width;
			double OldGaugeHeight = BFGauge.Bounds.Height;
			if (OldGaugeX != FinalRect.X || OldGaugeY != FinalRect.Y) {
				DashUpdatedInternal = true;
			} else {
				if ((OldGaugeWidth != FinalRect.Width && FinalRect.Width > 0) || (OldGaugeHeight != FinalRect.Height && FinalRect.Height > 0)) {
					DashUpdatedInternal = true;
				}
			}
		}
		AbsoluteLayout.SetLayoutBounds(BFGauge, FinalRect);
	}
	/// <summary>
	/// Shifts the gauge by the move and snaps it to the grid when asked. When snapping leaves the
	/// position unchanged, a 1-unit nudge is passed on. Without snapping, the stored position drops
	/// the full-screen offset while the layout keeps it. The layout then grows along any scrolling
	/// axis to contain the gauge.
	/// </summary>
	private void MoveGauge(Gauge BFGauge, double MoveX = 0, double MoveY = 0) {
		if (IsExiting) {
			return;
		}
		double AbsoluteX;
		double AbsoluteY;
		double SnapToGridX = 0;
		double SnapToGridY = 0;
		double GaugeWidth = BFGauge.WidthRequest;
		double GaugeHeight = BFGauge.HeightRequest;
		double NextAbsoluteX = BFGauge.AbsoluteX;
		double NextAbsoluteY = BFGauge.AbsoluteY;
		BFGauge.AbsoluteX = BFGauge.AbsoluteX + MoveX;
		BFGauge.AbsoluteY = BFGauge.AbsoluteY + MoveY;
		AbsoluteX = BFGauge.AbsoluteX;
		AbsoluteY = BFGauge.AbsoluteY;
		SnapToGrid = BFGauge.SnapToGrid;
		if (SnapToGrid) {
			App.VehicleDash.SetSnapAbsoluteXY(ref AbsoluteX, ref AbsoluteY);
			if (AbsoluteX == NextAbsoluteX) {
				SnapToGridX = 1;
			}
			if (AbsoluteY == NextAbsoluteY) {
				SnapToGridY = 1;
			}
		}
		BFGauge.GaugeWidth = GaugeWidth;
		BFGauge.GaugeHeight = GaugeHeight;
		BFGauge.AbsoluteX = AbsoluteX;
		BFGauge.AbsoluteY = AbsoluteY;
		if (!SnapToGrid) {
			BFGauge.AbsoluteX = BFGauge.AbsoluteX - App.FullScreenOffsetX;
			BFGauge.AbsoluteY = BFGauge.AbsoluteY - App.FullScreenOffsetY;
		}
		ForceLayout(BFGauge, GaugeWidth, GaugeHeight, AbsoluteX, AbsoluteY, SnapToGridX, SnapToGridY);

		if (ScrollHorizontal) {
			if (GaugeWidth < 0) {
				return;
			}
			double NewAbsoluteX = AbsoluteX + GaugeWidth;
			if (NewAbsoluteX > GaugesAbsoluteLayout.Width) {
				GaugesAbsoluteLayout.WidthRequest = NewAbsoluteX;
			}
		}
		if (ScrollVertical) {
			if (GaugeHeight < 0) {
				return;
			}
			double NewAbsoluteY = AbsoluteY + GaugeHeight;
			if (NewAbsoluteY > GaugesAbsoluteLayout.Height) {
				GaugesAbsoluteLayout.HeightRequest = NewAbsoluteY;
			}
		}
	}
	/// <summary>
	/// Runs only for an unlocked absolute dash. The first ShowSnapSizeToGridAlert call in a pass
	/// shows the notice and, outside demo mode, returns false, so the dash-wide pass stops there.
	/// Later calls return true. The one-shot dash SizeToGrid flag is cleared and saved when the
	/// pass ends.
	/// </summary>
	private async Task CheckSnapSizeToGrid() {
		if (App.VehicleDash.Data.IsSimpleDash) {
			return;
		}
		if (IsGaugesAllLocked) {
			return;
		}
		ShownSnapSizeToGridAlert = false;
		if (App.VehicleDash.Data.SnapToGrid || App.VehicleDash.Data.SizeToGrid) {
			if (!await ShowSnapSizeToGridAlert()) {
				return;
			}
		}
		for (int Index = 0; Index < GaugesAbsoluteLayout.Children.Count; Index++) {
			if (App.IsEnding || IsExiting) {
				return;
			}
			Gauge BFGauge = (Gauge)GaugesAbsoluteLayout.Children[Index];
			await CheckSnapSizeToGrid(BFGauge, BFGauge.SnapToGrid, BFGauge.SizeToGrid, BFGauge.Width, BFGauge.Height, BFGauge.IsLocked);
		}
		if (App.VehicleDash.Data.SnapToGrid || App.VehicleDash.Data.SizeToGrid) {
			await Alert.ShowLongInfoMessage(Language.Base.Dash_View_SnapSizeFinish);
			if (App.VehicleDash.Data.SizeToGrid) {
				App.VehicleDash.Data.SizeToGrid = false;
				DashUpdated = true;
			}
		}
	}
	/// <summary>
	/// Locked gauges are left alone. After waiting for rendering, the gauge is snapped by a zero
	/// move and sized to the grid, and the dash is marked for saving.
	/// </summary>
	private async Task CheckSnapSizeToGrid(Gauge BFGauge, bool SnapToGrid, bool SizeToGrid, double GaugeWidth, double GaugeHeight, bool IsLocked) {
		if (IsLocked) {
			return;
		}
		if (SnapToGrid || SizeToGrid) {
			if (!await ShowSnapSizeToGridAlert()) {
				return;
			}
			await WaitForGaugeToRender(BFGauge);
			if (SnapToGrid) {
				MoveGauge(BFGauge);
			}
			if (SizeToGrid) {
				_ = await SizeGaugeToGrid(BFGauge, GaugeWidth, GaugeHeight);
			}
			DashUpdatedInternal = true;
		}
	}
	private async Task<bool> ShowSnapSizeToGridAlert() {
		if (ShownSnapSizeToGridAlert) {
			return true;
		}
		ShownSnapSizeToGridAlert = true;
		if (!App.IsDemoMode) {
			if (!App.Settings.Data.ShowSnapSizeToGridAlert) {
				if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_SnapSizing, Language.Base.Dash_View_SnapSizeAlert)) {
					App.Settings.Data.ShowSnapSizeToGridAlert = true;
					App.Settings.IsUpdated = true;
				}
			}
			return false;
		}
		await Alert.ShowLongInfoMessage(Language.Base.Dash_View_SnapSizeStart);
		return true;
	}
	/// <summary>
	/// Waits a single 500 SleepAsync interval and returns early if the page is exiting.
	/// </summary>
	private async Task WaitForGaugeToRender(Gauge BFGauge) {
		BFGauge.IsRendering = true;
		while (BFGauge.IsRendering) {
			await Helper.SleepAsync(500);
			if (App.IsEnding || IsExiting) {
				return;
			}
			BFGauge.IsRendering = false;
		}
	}
	/// <summary>
	/// Rounds each size up to the next grid multiple; for example, grid 20 and width 130 give
	/// (int)(6.5 + 1) * 20 = 140. Scales below 1 become 1, and frame scales below 0 become 0. Any
	/// scale above 1 rescales the gauge and returns true. Otherwise an image-only gauge gets its
	/// image sized and false is returned.
	/// </summary>
	private async Task<bool> SizeGaugeToGrid(Gauge BFGauge, double GaugeWidth = 0, double GaugeHeight = 0, bool IsResizingToGrid = true) {
		double ScaleWidth;
		double ScaleHeight;
		double ScaleFrameWidth = 0;
		double ScaleFrameHeight = 0;
		double WidthRequest = BFGauge.WidthRequest;
		double HeightRequest = BFGauge.HeightRequest;
		if (WidthRequest < 0) {
			WidthRequest = BFGauge.Width;
		}
		if (HeightRequest < 0) {
			HeightRequest = BFGauge.Height;
		}
		double FrameWidthRequest = BFGauge.WidthRequest;
		double FrameHeightRequest = BFGauge.HeightRequest;
		if (FrameWidthRequest < 0) {
			FrameWidthRequest = BFGauge.FrameWidth;
		}
		if (FrameHeightRequest < 0) {
			FrameHeightRequest = BFGauge.FrameHeight;
		}

		if (Math.Abs(Helper.Remainder(WidthRequest, GridSizeHorizontal)) > 0) {
			WidthRequest = (int)(WidthRequest / GridSizeHorizontal + 1) * GridSizeHorizontal;
		}
		if (Math.Abs(Helper.Remainder(HeightRequest, GridSizeVertical)) > 0) {
			HeightRequest = (int)(HeightRequest / GridSizeVertical + 1) * GridSizeVertical;
		}
		if (Math.Abs(Helper.Remainder(FrameWidthRequest, GridSizeHorizontal)) > 0) {
			FrameWidthRequest = (int)(FrameWidthRequest / GridSizeHorizontal + 1) * GridSizeHorizontal;
		}
		if (Math.Abs(Helper.Remainder(FrameHeightRequest, GridSizeVertical)) > 0) {
			FrameHeightRequest = (int)(FrameHeightRequest / GridSizeVertical + 1) * GridSizeVertical;
		}
		ScaleWidth = WidthRequest / GaugeWidth;
		ScaleHeight = HeightRequest / GaugeHeight;
		if (ScaleWidth < 1) {
			ScaleWidth = 1;
		}
		if (ScaleHeight < 1) {
			ScaleHeight = 1;
		}
		if (BFGauge.HasFrame) {
			ScaleFrameWidth = FrameWidthRequest / BFGauge.FrameWidth;
			ScaleFrameHeight = FrameHeightRequest / BFGauge.FrameHeight;
			if (ScaleFrameWidth < 0) {
				ScaleFrameWidth = 0;
			}
			if (ScaleFrameHeight < 0) {
				ScaleFrameHeight = 0;
			}
		}

		if (ScaleWidth > 1 || ScaleHeight > 1 || ScaleFrameWidth > 1 || ScaleFrameHeight > 1) {
			await ResizeGaugeToGrid(BFGauge, ScaleWidth, ScaleHeight, ScaleFrameWidth, ScaleFrameHeight);
			return true;
		}
		if (BFGauge.IsImageOnly && !BFGauge.IsBackDrop) {
			BFGauge.BackgroundImage.WidthRequest = WidthRequest;
			BFGauge.BackgroundImage.HeightRequest = BFGauge.GetImageHeight(HeightRequest);
		}
		return false;
	}
	/// <summary>
	/// Percent, fonts and horizontal margins follow the width scale, and vertical margins follow
	/// the height scale. A scaled frame still smaller than the gauge grows by one grid step. The
	/// gauge is then rebuilt and redrawn.
	/// </summary>
	private async Task ResizeGaugeToGrid(Gauge BFGauge, double ScaleWidth, double ScaleHeight, double ScaleFrameWidth, double ScaleFrameHeight) {
		BFGauge.GaugePercent = BFGauge.GaugePercent * ScaleWidth;
		BFGauge.NameFontSize = BFGauge.NameFontSize * ScaleWidth;
		BFGauge.ValueFontSize = BFGauge.ValueFontSize * ScaleWidth;
		BFGauge.MarginTop = BFGauge.MarginTop * ScaleHeight;
		BFGauge.MarginBottom = BFGauge.MarginBottom * ScaleHeight;
		BFGauge.MarginMiddle = BFGauge.MarginMiddle * ScaleHeight;
		BFGauge.MarginLeft = BFGauge.MarginLeft * ScaleWidth;
		BFGauge.MarginRight = BFGauge.MarginRight * ScaleWidth;
		if (BFGauge.HasFrame) {
			BFGauge.FrameWidth = BFGauge.FrameWidth * ScaleFrameWidth;
			BFGauge.FrameHeight = BFGauge.FrameHeight * ScaleFrameHeight;
			if (BFGauge.FrameWidth < BFGauge.GaugeWidth) {
				BFGauge.FrameWidth += GridSizeHorizontal;
			}
			if (BFGauge.FrameHeight < BFGauge.GaugeHeight) {
				BFGauge.FrameHeight += GridSizeVertical;
			}
			BFGauge.FrameMarginTop = BFGauge.FrameMarginTop * ScaleHeight;
			BFGauge.FrameMarginBottom = BFGauge.FrameMarginBottom * ScaleHeight;
			BFGauge.FrameMarginLeft = BFGauge.FrameMarginLeft * ScaleWidth;
			BFGauge.FrameMarginRight = BFGauge.FrameMarginRight * ScaleWidth;
		}
		await BFGauge.Create();
		await ShowGaugeData(BFGauge);
		IsShowingDash = false;
	}
	/// <summary>
	/// Vertical paging scrolls PageScrollView1, and horizontal paging scrolls PageScrollView2.
	/// </summary>
	private async void NextPage_Clicked(object sender, EventArgs e) {
		ShowPageNo(PageNo + 1);
		if (ScrollVertical) {
			await Controls.ScrollNextPage(PageScrollView1, false, false);
		} else {
			await Controls.ScrollNextPage(PageScrollView2, true, false);
		}
	}
	/// <summary>
	/// From the first page, Prev navigates back instead of scrolling.
	/// </summary>
	private async void PrevPage_Clicked(object sender, EventArgs e) {
		if (PageNo <= 1) {
			await App.NavigateBack();
		} else {
			ShowPageNo(PageNo - 1);
			if (ScrollVertical) {
				await Controls.ScrollPrevPage(PageScrollView1, false, false);
			} else {
				await Controls.ScrollPrevPage(PageScrollView2, true, false);
			}
		}
	}
	/// <summary>
	/// Does nothing while the bar is hidden. Next is offered only below the page count.
	/// </summary>
	private void ShowPageNo(int PageNo) {
		if (! NextPrevLayout.IsVisible) {
			return;
		}
		this.PageNo = PageNo;
		NextPrev.Text = "Page " + PageNo;
		NextPrev.ShowNextButton = PageNo < MaxPages;
	}
	private bool AdjustedNextPrev;
	/// <summary>
	/// The bar shows only when content overflows, the dash is in scroll mode and the user enabled
	/// it. Otherwise the page returns to 1.
	/// </summary>
	private async Task CheckNextPrev() {
		if (IsScrolling && AndroidScrolling && UserShowNextPrev) {
			NextPrevLayout.IsVisible = true;
			ShowPageNo(PageNo);
			NextPrev.ShowNextButton = true;
			if (ScrollHorizontal) {
				await NextPrev.SetHorizontalScroll();
			} else {
				await NextPrev.SetVerticalScroll();
			}
		} else {
			PageNo = 1;
			NextPrevLayout.IsVisible = false;
		}
	}
	private void DimPage() {
		App.DimBrightness();
	}
	/// <summary>
	/// The notice is shown until confirmed once. The dash is exited and saved before the
	/// application ends.
	/// </summary>
	private async Task CloseApp(bool IssueNotice = true) {
		if (IssueNotice && ! App.Settings.Data.ShowCloseAppNotice) {
			if (await Alert.ShowConfirmAlertGotIt(Language.Base.Alert_AppClosingTitle, Language.Base.Alert_AppClosingNotice)) {
				App.Settings.Data.ShowCloseAppNotice = true;
				App.Settings.IsUpdated = true;
			}
		}
		await ExitViewDash();
		App.KillApp = true;
		await EndApplication();
	}
	/// <summary>
	/// Flips night mode and reloads the page. ToggleDayNight makes the next OnStart apply the new
	/// flag.
	/// </summary>
	private async Task ChangeNightMode() {
		ToggleDayNight = true;
		IsNightTime = !IsNightTime;
		App.VehicleDash.Data.IsNightTime = IsNightTime;
		await App.NightModeReloadPage();
	}
	private void ResetNightMode() {
		ToggleDayNight = false;
		IsNightTime = false;
	}

	#endregion

	#region Touch Gesture
	/// <summary>
	/// Taps are ignored until the page is loaded, while loading is still running, and during a pan.
	/// </summary>
	private bool IsClickAllowed {
		get {
			if (!IsPageLoaded) {
				return false;
			}
			if (IsLoadingPage) {
				return false;
			}
			if (IsPaning) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// The first tap starts a one-second one-shot timer that acts as a single tap. A third tap
	/// inside the window cancels it. A double tap stops the timer through its own handler.
	/// </summary>
	private void DashPage_Clicked(object sender, EventArgs e) {
		if (!IsClickAllowed) {
			return;
		}
		if (IgnoreClick) {
			return;
		}
		if (ClickCount == 0) {
			ClickTimer = new System.Threading.Timer(DashPage_ClickTimer, sender, 1000, Timeout.Infinite);
		}
		ClickCount += 1;
		if (ClickCount > 2) {
			StopClickTimer();
		}
	}
	/// <summary>
	/// Runs on a timer thread. It stops if the timer was already stopped or the page is exiting,
	/// and otherwise acts on the main thread.
	/// </summary>
	private void DashPage_ClickTimer(object sender) {
		if (ClickTimer == null || IsExiting) {
			return;
		}
		MainThread.BeginInvokeOnMainThread(() => {
			DashPage_SingleClicked();
		});
	}
	/// <summary>
	/// On an unlocked dash, a single tap toggles between scrolling and panning. On a locked dash it
	/// navigates back unless single taps are ignored, and the next tap is ignored after navigating.
	/// </summary>
	private async void DashPage_SingleClicked() {
		if (IgnoreClick) {
			return;
		}
		if (!IsGaugesAllLocked) {
			StopClickTimer();
			await SetAndroidPanScroll();
			return;
		}
		if (!App.VehicleDash.Data.IgnoreSingleTap) {
			StopClickTimer(true);
			await AppNavigate(App.Pages.Back);
		} else {
			StopClickTimer();
		}
	}
	/// <summary>
	/// Opens dash customizing and ignores the next tap.
	/// </summary>
	private async void DashPage_DoubleClicked(object sender, EventArgs e) {
		if (!IsClickAllowed) {
			return;
		}
		StopClickTimer(true);
		await AppNavigate(App.Pages.DashCustomize);
	}

	/// <summary>
	/// Same tap counting as the page tap, with the gauge passed as the timer state.
	/// </summary>
	private void Gauge_Clicked(object sender, EventArgs e) {
		if (!IsClickAllowed) {
			return;
		}
		IsGaugeClick = true;
		if (ClickCount == 0) {
			ClickTimer = new System.Threading.Timer(Gauge_ClickTimer, sender, 1000, Timeout.Infinite);
		}
		ClickCount += 1;
		if (ClickCount > 2) {
			StopClickTimer();
		}
	}
	private void Gauge_ClickTimer(object sender) {
		MainThread.BeginInvokeOnMainThread(async () => {
			await Gauge_SingleClicked(sender, null);
		});
	}
	/// <summary>
	/// Acts on the tapped gauge by type: GPS gauges restart GPS, trip and DEF gauges open the trip
	/// log, engine and DPF gauges open the drive page, tire gauges open TPMS with the zero-based
	/// tire, counters reset, and button gauges navigate or run their action. A backdrop goes back
	/// when connected and to customizing otherwise.
	/// </summary>
	private async Task Gauge_SingleClicked(object sender, EventArgs e) {
		try {
			if (!IsClickAllowed) {
				return;
			}
			if (IgnoreClick) {
				return;
			}
			StopClickTimer(true);
			if (! IsPageLoaded) {
				return;
			}
			Gauge BFGauge = (Gauge)sender;
			if (!BFGauge.IsVisible) {
				return;
			}
			if (BFGauge.IsBackDrop) {
				if (App.IsConnected) {
					await AppNavigate(App.Pages.Back);
				} else {
					await AppNavigate(App.Pages.DashCustomize);
				}
				return;
			}
			switch (BFGauge.GaugeType) {
				case GaugeTypes.Compass:
					await RestartGPS();
					break;
				case GaugeTypes.DualTime:
					ShowHomeTime = !ShowHomeTime;
					UpdateTimeGauge(BFGauge, true);
					break;
				case GaugeTypes.TripMeter:
					await ResetTripMeter(BFGauge);
					break;
				case GaugeTypes.TripDistance:
				case GaugeTypes.DistanceToEmpty:
				case GaugeTypes.FuelRemaining:
				case GaugeTypes.TripFuelEcon:
				case GaugeTypes.TripFuelUsed:
				case GaugeTypes.TripDefUsed:
				case GaugeTypes.TripDefEcon:
				case GaugeTypes.DefRemaining:
				case GaugeTypes.DefDistRemaining:
				case GaugeTypes.HoursRemaining:
					await AppNavigate(App.Pages.TripLog);
					break;
				case GaugeTypes.CruiseControl:
				case GaugeTypes.DefLevel:
				case GaugeTypes.DefTemp:
				case GaugeTypes.DefConcentration:
				case GaugeTypes.DPFIntakeTemp:
				case GaugeTypes.DPFExhaustTemp:
				case GaugeTypes.RegenState:
				case GaugeTypes.DefUsed:
				case GaugeTypes.DefEconomy:
				case GaugeTypes.DPFIntakePressure:
				case GaugeTypes.RetarderState:
				case GaugeTypes.DPFAshPercent:
				case GaugeTypes.DPFSootPercent:
					await AppNavigate(App.Pages.Drive);
					break;
				case GaugeTypes.EngineStatus:
					if (App.Vehicle.ActiveFaultsCount > 0) {
						await AppNavigate(App.Pages.Faults);
					} else {
						await AppNavigate(App.Pages.Drive);
					}
					break;
				case GaugeTypes.TPMS:
				case GaugeTypes.TireTemp:
				case GaugeTypes.TirePressure:
					SelectedTireNo = BFGauge.TireNo - 1;
					await AppNavigate(App.Pages.TPMS);
					break;
				case GaugeTypes.Speedometer:
					if (App.Settings.Data.UseGPSSpeed) {
						await RestartGPS();
					}
					break;
				case GaugeTypes.Direction:
					await RestartGPS();
					break;
				case GaugeTypes.Elevation:
					await RestartGPS();
					break;
				case GaugeTypes.Map:
					if (! App.GPS.IsValidLocation(MapLatitude, MapLongitude)) {
						await RestartGPS();
					}
					break;
				case GaugeTypes.MilesCounter:
					await UpdateCounter(BFGauge, true);
					break;
				case GaugeTypes.HoursCounter:
					await UpdateCounter(BFGauge, true);
					break;
				case GaugeTypes.InputBuffer:
					ShowPacketQueue = !ShowPacketQueue;
					await ShowGaugeData(BFGauge);
					break;
				case GaugeTypes.Dimmer:
					DimPage();
					break;
				case GaugeTypes.NightMode:
					await ChangeNightMode();
					break;

				case GaugeTypes.FuelFillUp:
					if (await CheckFuelFillUp()) {
						await App.Trip.FuelFillUp();
						_ = await UpdateGUI();
					}
					break;

				// The reset result tells the next trip distance pass to zero its remembered
				// distance.
				case GaugeTypes.TripReset:
					bool FinishReset = await App.Trip.ResetTrip();
					TripDistance_Reset = FinishReset;
					break;
				case GaugeTypes.BackPage:
					await AppNavigate(App.Pages.Back);
					break;
				case GaugeTypes.HomePage:
					await AppNavigate(App.Pages.Home);
					break;
				case GaugeTypes.TripPage:
					await App.Navigate(App.Pages.TripLog, null);
					break;
				case GaugeTypes.DrivePage:
					await App.Navigate(App.Pages.Drive, null);
					break;
				case GaugeTypes.FaultsPage:
					await App.Navigate(App.Pages.Faults, null);
					break;
				case GaugeTypes.TPMSPage:
					await App.Navigate(App.Pages.TPMS, null);
					break;
				case GaugeTypes.Reconnect:
					await ReconnectAdapter();
					break;
				case GaugeTypes.CloseApp:
					await CloseApp();
					break;
			}
		}
		catch (Exception ex) {
			await App.RaiseSystemError("DashView BFGauge_SingleClicked", ex, Helper.GetMethodTrace());
		}
		// Reached only when the switch completes or an exception was caught. The early returns
		// above leave IgnoreClick as set.
		IgnoreClick = false;
	}
	/// <summary>
	/// Opens gauge customizing for this gauge. On return, OnStart sees the previous page and
	/// rebuilds the gauges.
	/// </summary>
	private async void Gauge_DoubleClicked(object sender, EventArgs e) {
		try {
			if (!IsClickAllowed) {
				return;
			}
			if (IgnoreClick) {
				return;
			}
			StopClickTimer(true);
			Gauge BFGauge = (Gauge)sender;
			GaugeCustomizeParms parms = new() {
				SelectedGaugeId = BFGauge.GaugeId
			};
			await App.Navigate(App.Pages.GaugeCustomize, "GaugeCustomize", parms);
		}
		catch (Exception ex) {
			await App.RaiseSystemError("DashView DashGauge_DoubleClicked", ex, Helper.GetMethodTrace());
		}
	}
	/// <summary>
	/// Toggles the mode. Scroll mode sizes the layout to PageNo + 1 pages. Pan mode sizes it to
	/// PageNo pages, or PageNo + 1 past the first, and clears the scroll axes. For example, with
	/// PageWidth 400 on page 1, that is 800 for scroll and 400 for pan. The layout is then
	/// rehosted.
	/// </summary>
	private async Task SetAndroidPanScroll() {
		double PageWidth = App.PageWidth;
		double PageHeight = App.PageHeight;
		AndroidScrolling = !AndroidScrolling;
		DoShowNextPrev = AndroidScrolling;
		NextPrev.IsVisible = AndroidScrolling;
		if (AndroidScrolling) {
			IsPaning = false;
			double NewSize = PageNo + 1;
			if (ScrollHorizontal) {
				GaugesAbsoluteLayout.WidthRequest = (PageWidth * NewSize);
			}
			if (ScrollVertical) {
				GaugesAbsoluteLayout.HeightRequest = (PageHeight * NewSize);
			}
		} else {
			int NewSize = PageNo;
			if (PageNo > 1) {
				NewSize++;
			}
			if (ScrollHorizontal) {
				GaugesAbsoluteLayout.WidthRequest = (PageWidth * NewSize);
			}
			if (ScrollVertical) {
				GaugesAbsoluteLayout.HeightRequest = (PageHeight * NewSize);
			}
			IsScrolling = false;
		}
		await SetDashLayout(AndroidScrolling);
	}
	/// <summary>
	/// Resets tap counting and optionally ignores the next tap until a handler clears it.
	/// </summary>
	private void StopClickTimer(bool IgnoreNextClick = false) {
		ClickCount = 0;
		IsGaugeClick = false;
		IgnoreClick = IgnoreNextClick;
		Helper.StopTimer(ref ClickTimer);
	}
	/// <summary>
	/// Toggles the trip meter's set point. An unknown odometer gives 0 when there is no set point
	/// and clears it otherwise. A set point equal to the current odometer is cleared. Otherwise the
	/// current odometer and fuel become the new set point, after confirmation if a positive one
	/// exists. Demo mode derives the set point from the shown trip distance.
	/// </summary>
	private async Task ResetTripMeter(Gauge BFGauge) {
		double NewDistance;
		double NewFuelUsed;
		if (App.IsDemoMode) {
			if (BFGauge.TripMeterDistance == App.ID.NotSet) {
				NewDistance = 0;
				NewFuelUsed = 0;
			} else {
				NewDistance = OdometerDistance - BFGauge.TripMeterDistance;
				NewFuelUsed = FuelUsed - BFGauge.TripMeterFuelUsed;
			}
		} else {
			NewDistance = BFGauge.TripMeterSetDistance;
			NewFuelUsed = BFGauge.TripMeterSetFuelUsed;
		}
		if (OdometerDistance == App.ID.NotSet) {
			if (NewDistance == App.ID.NotSet) {
				NewDistance = 0;
				NewFuelUsed = 0;
			} else {
				NewDistance = App.ID.NotSet;
				NewFuelUsed = App.ID.NotSet;
			}
		} else {
			if (NewDistance == OdometerDistance) {
				NewDistance = App.ID.NotSet;
				NewFuelUsed = App.ID.NotSet;
			} else {
				if (NewDistance > 0) {
					string Message = BfVehicleDash.GaugeNames[(int)GaugeTypes.TripMeter];
					if (Message != BFGauge.Name) {
						Message = Message + " - " + BFGauge.Name;
					}
					if (! await Alert.ShowConfirmAlertYesNo(Message, Language.Base.Dash_View_TripMeterReset)) {
						return;
					}
				}
				NewDistance = OdometerDistance;
				NewFuelUsed = FuelUsed;
			}
		}
		if (! App.IsDemoMode) {
			GaugesUpdated = true;
		}
		BFGauge.TripMeterSetDistance = NewDistance;
		BFGauge.TripMeterSetFuelUsed = NewFuelUsed;
		UpdateTripMeter(BFGauge, BFGauge.Decimals, true);
	}
	/// <summary>
	/// Reconnects when connected and connects otherwise.
	/// </summary>
	private async Task ReconnectAdapter() {
		if (App.IsConnected) {
			await Adapter.Connection.Reconnect();
		} else {
			await Adapter.Connection.Connect();
		}
	}
	/// <summary>
	/// The UI pass after the restart is marshalled to the main thread.
	/// </summary>
	private async Task RestartGPS() {
		await App.GPS.RestartGPS();
		await MainThread.InvokeOnMainThreadAsync(async () => {
			_ = await UpdateGUI();
		});
	}
	/// <summary>
	/// Only the first request is acted on until OnStart clears IsNavigating.
	/// </summary>
	private async Task AppNavigate(App.Pages AppPage) {
		if (IsNavigating) {
			return;
		}
		IsNavigating = true;
		if (AppPage == App.Pages.Home) {
			await App.NavigateHome();
		} else if (AppPage == App.Pages.Back) {
			await App.NavigateBack();
		} else {
			await App.Navigate(AppPage, null);
		}
	}
	/// <summary>
	/// A new pan start while a pan is still open completes the old one first. Locked gauges and
	/// backdrops never pan.
	/// </summary>
	private void PanGesture_PanUpdated(object sender, PanUpdatedEventArgs EventArgs) {
		if (IsLoadingPage) {
			return;
		}
		if (EventArgs.StatusType == GestureStatus.Started) {
			if (IsPaning) {
				Pan_Complete();
			}
		}
		PanGauge = (Gauge)sender;
		if (PanGauge.IsLocked || PanGauge.IsBackDrop) {
			return;
		}
		switch (EventArgs.StatusType) {
			case GestureStatus.Completed:
				Pan_Complete();
				break;
			case GestureStatus.Started:
				Pan_Start();
				break;
			case GestureStatus.Running:
				Pan_Running(EventArgs);
				break;
			case GestureStatus.Canceled:
				Pan_Stop();
				break;
		}
	}
	/// <summary>
	/// Records the start position, anchors scaling at the top-left, and zeroes the accumulated
	/// translation.
	/// </summary>
	private void Pan_Start() {
		PanGaugeAbsoluteX = PanGauge.AbsoluteX;
		PanGaugeAbsoluteY = PanGauge.AbsoluteY;
		PanGauge.AnchorX = 0;
		PanGauge.AnchorY = 0;
		PanTranslationX = 0;
		PanTranslationY = 0;
		IsPaning = true;
	}
	/// <summary>
	/// Adds each event's TotalX and TotalY to both the running translation and the gauge's
	/// TranslationX/Y, after letting CheckInBounds turn on scrolling for a gauge leaving the page.
	/// </summary>
	private void Pan_Running(PanUpdatedEventArgs EventArgs) {
		if (! IsPaning) {
			return;
		}
		PanTranslationX += EventArgs.TotalX;
		PanTranslationY += EventArgs.TotalY;
		PanTotalX = EventArgs.TotalX;
		PanTotalY = EventArgs.TotalY;
		CheckInBounds();
		PanGauge.TranslationX += PanTotalX;
		PanGauge.TranslationY += PanTotalY;
	}
	private void Pan_Stop() {
		if (PanGauge != null) {
			PanGauge.Opacity = 1;
		}
		IsPaning = false;
	}
	/// <summary>
	/// The final position is the laid-out position plus the translation. MoveGauge then applies
	/// snapping and the offset and clears the translation. Other gauges in the same group get the
	/// same move after a short delay. A layout whose size no longer matches its request triggers a
	/// paging recalculation on the next size change.
	/// </summary>
	private void Pan_Complete() {
		if (!IsPaning) { return; }
		if (IsExiting) { return; }
		PanGauge.AbsoluteX = PanGauge.X + PanGauge.TranslationX;
		PanGauge.AbsoluteY = PanGauge.Y + PanGauge.TranslationY;
		Pan_Stop();
		Guid GaugeId = PanGauge.Id;
		int GroupNo = PanGauge.GroupNo;
		double MoveX = PanGauge.AbsoluteX - PanGaugeAbsoluteX;
		double MoveY = PanGauge.AbsoluteY - PanGaugeAbsoluteY;
		if (MoveX == 0 && MoveY == 0) {
			return;
		}
		GaugesUpdated = true;
		MoveGauge(PanGauge);
		if (GroupNo > 0) {
			if (MoveX != 0 || MoveY != 0) {
				_ = Task.Run(() => {
					MainThread.BeginInvokeOnMainThread(async () => {
						await MoveGroupAsync(GaugeId, GroupNo, MoveX, MoveY);
					});
				});
			}
		}
		if (IsScrolling) {
			if ((int)GaugesAbsoluteLayout.Width != (int)GaugesAbsoluteLayout.WidthRequest) {
				DoShowNextPrev = true;
			}
		}
	}
	/// <summary>
	/// A scaled gauge adds half its scaled size to the test. Crossing the content edge only ever
	/// turns scrolling on.
	/// </summary>
	private void CheckInBounds() {
		double SizeFactor = 0;
		double HeightFactor = 0;
		if (PanGauge.SizeFactor != 1) {
			SizeFactor = (PanGauge.WidthRequest * PanGauge.SizeFactor) / 2;
			HeightFactor = (PanGauge.HeightRequest * PanGauge.SizeFactor) / 2;
		}
		double GaugeMaxWidth = PanGauge.X + PanTranslationX + SizeFactor;
		double GaugeMaxHeight = PanGauge.Y + PanTranslationY + HeightFactor;
		if (GaugeMaxWidth > (Content.Width - PanGauge.Width)) {
			ScrollHorizontal = true;
		}
		if (GaugeMaxHeight > (Content.Height - PanGauge.Height)) {
			ScrollVertical = true;
		}
	}
	/// <summary>
	/// Waits 100 units of SleepAsync before the group move.
	/// </summary>
	private async Task MoveGroupAsync(Guid GaugeId, int GroupNo, double MoveX, double MoveY) {
		await Helper.SleepAsync(100);
		MoveGroup(GaugeId, GroupNo, MoveX, MoveY);
	}
	/// <summary>
	/// Moves every other gauge with the same group number by the same offset and marks the gauges
	/// for saving if any moved.
	/// </summary>
	private void MoveGroup(Guid GaugeId, int GroupNo, double MoveX, double MoveY) {
		bool Updated = false;
		for (int DashIndex = 0; DashIndex < GaugesAbsoluteLayout.Children.Count; DashIndex++) {
			if (IsExiting) {
				return;
			}
			Gauge _BFGauge = (Gauge)GaugesAbsoluteLayout.Children[DashIndex];
			if (_BFGauge.GroupNo == GroupNo && _BFGauge.Id != GaugeId) {
				Updated = true;
				MoveGauge(_BFGauge, MoveX, MoveY);
			}
		}
		if (Updated) {
			GaugesUpdated = true;
		}
	}
	#endregion

	#region Exit
	/// <summary>
	/// IsExiting stops loops and updates first. Timers and alerts are stopped and an open pan is
	/// completed. When the app is reloading the page, it stops there without saving. Otherwise it
	/// resets night mode, restores orientation from the app settings, and saves the dash if the
	/// page was loaded.
	/// </summary>
	private async Task ExitViewDash() {
		if (IsCorruptedDash) {
			return;
		}
		IsExiting = true;
		App.GPS.UpdateGUI = false;
		StopTimers();
		if (IsUsingCompass) {
			App.Compass.Stop();
		}
		await App.Alert.CancelAllAlerts();
		App.Alert.AllowAlerts();

		if (IsPaning) {
			Pan_Complete();
		}

		if (App.IsReloadingPage) {
			return;
		}
		ResetNightMode();
		if (App.Settings.Data.LockOrientation) {
			App.DeviceHelper.LockRotation(true);
		} else {
			await App.DeviceHelper.UnlockRotation();
		}
		if (IsPageLoaded) {
			await SaveDash();
		}
	}
	/// <summary>
	/// Stops the clock and click timers and any audio.
	/// </summary>
	private void StopTimers() {
		StopClockTimer();
		StopClickTimer();
		App.AudioPlayer.Stop();
	}
	/// <summary>
	/// The method trace is captured before the timers are stopped. A failure while stopping them is
	/// swallowed so that the error is still reported.
	/// </summary>
	public async Task RaiseSystemError(string Message, Exception ex) {
		string MethodTrace = Helper.GetMethodTrace();
		try {
			StopTimers();
		}
		catch { }
		await App.RaiseSystemError(Message, ex, MethodTrace);
	}
	#endregion

}
