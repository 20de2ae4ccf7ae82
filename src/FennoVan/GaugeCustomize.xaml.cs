using Syncfusion.Maui.Gauges;
using Microsoft.Maui.Controls.Shapes;
using CommunityToolkit.Maui.Storage;

namespace FennoVan;

public partial class GaugeCustomize : BasePage, IQueryAttributable
{
    public GaugeCustomize()
    {
        Controls.PageTextSize = TextSizes.TextSettings;
        InitializeComponent();
    }

    public void ApplyQueryAttributes(IDictionary<string, object> Parameters)
    {
        // Shell can call this again with an empty dictionary after the parameters are cleared
        // below; returning keeps the previous SelectedGaugeId.
        if (Parameters.Count == 0)
            return;

        // The cast yields null for any other type, and the next line would then throw.
        var GaugeCustomizeParm = Parameters["GaugeCustomize"] as GaugeCustomizeParms;
        SelectedGaugeId = GaugeCustomizeParm.SelectedGaugeId;

        //Delete previously sent parameters
        Parameters.Clear();
    }

    private string BackupGaugeName = "";

    private long SelectedGaugeId = -1;
    private int SelectedTextGaugeIndex = -1;
    private int SelectedButtonGaugeIndex = -1;
    private int SelectedGraphicGaugeIndex = -1;

#if GAUGELIST_REPEAT // repeats GaugeList in GaugeCustomize.GaugeList.cs, whose shape the callers use
    private class GaugeList
    {
        public GaugeList(BfVehicleDash.GaugeTypes Type, string Id, string Name, int Index)
        {
            this.Type = Type;
            this.Id = Id;
            this.Name = Name;
            this.Index = Index;
        }

        public BfVehicleDash.GaugeTypes Type;
        public string Id;
        public string Name;
        public int Index;
    }
#endif
    private List<GaugeList> TextGaugeLists = new List<GaugeList>();
    private List<GaugeList> ButtonGaugeLists = new List<GaugeList>();
    private List<GaugeList> GraphicGaugeLists = new List<GaugeList>();
    private List<BfVehicleDash.GaugesParameter> TypeParameters = new List<BfVehicleDash.GaugesParameter>();

    /// <summary>
    /// Maps the row chosen in whichever picker is active to the gauge's position in TypeParameters.
    /// Text wins over button and button over graphic if more than one index is set; -1 means no
    /// gauge is chosen.
    /// </summary>
    private int TypeParametersIndex
    {
        get
        {
            if (SelectedTextGaugeIndex >= 0)
                return TextGaugeLists[SelectedTextGaugeIndex].Index;
            else if (SelectedButtonGaugeIndex >= 0)
                return ButtonGaugeLists[SelectedButtonGaugeIndex].Index;
            else if (SelectedGraphicGaugeIndex >= 0)
                return GraphicGaugeLists[SelectedGraphicGaugeIndex].Index;
            else
                return -1;
        }
    }

    private bool IsTextGaugeSelected { get { return SelectedTextGaugeIndex >= 0; } }
    private bool IsButtonGaugeSelected { get { return SelectedButtonGaugeIndex >= 0; } }
    private bool IsGraphicGaugeSelected { get { return SelectedGraphicGaugeIndex >= 0; } }

    /// <summary>
    /// Based on which gauge control exists, not on the picker indexes, so it can differ from the
    /// IsXxxGaugeSelected properties while a selection is being applied.
    /// </summary>
    private bool IsGaugeSelected { get { return TextGauge != null || CircularGauge != null || LinearGauge != null; } }
    private bool IsTextButtonGauge { get { return _IsTextGauge || _IsButtonGauge; } }

    /// <summary>
    /// Setting any of the three type flags to true clears the other two, keeping at most one
    /// active. Setting one to false clears nothing else.
    /// </summary>
    private bool IsTextGauge
    {
        get { return _IsTextGauge; }
        set
        {
            // Text and button gauges have no linear or circle layout, so those flags are cleared
            // too; the graphic setter leaves them as they are.
            _IsTextGauge = value;
            if (_IsTextGauge)
            {
                _IsButtonGauge = false;
                _IsGraphicGauge = false;
                IsLinearGauge = false;
                IsCircleGauge = false;
            }
        }
    }
    private bool IsButtonGauge
    {
        get { return _IsButtonGauge; }
        set
        {
            _IsButtonGauge = value;
            if (_IsButtonGauge)
            {
                _IsTextGauge = false;
                _IsGraphicGauge = false;
                IsLinearGauge = false;
                IsCircleGauge = false;
            }
        }
    }
    private bool IsGraphicGauge
    {
        get { return _IsGraphicGauge; }
        set
        {
            _IsGraphicGauge = value;
            if (_IsGraphicGauge)
            {
                _IsTextGauge = false;
                _IsButtonGauge = false;
            }
        }
    }
    /// <summary>
    /// A circular gauge is any graphic gauge that is neither linear nor text/button, provided the
    /// circular control has been created.
    /// </summary>
    private bool IsCircularGauge { get { return !IsTextButtonGauge && !IsLinearGauge && CircularGauge != null; } }
    private bool CircleGaugeSizeWarning { get { return IsCircleGauge; } }
    private bool IsGearGauge { get { return GaugeType == BfVehicleDash.GaugeTypes.CurrentGear || GaugeType == BfVehicleDash.GaugeTypes.SelectedGear; } }
    private bool IsDataGauge { get { return !IsImageGauge && !IsMapOnlyGauge && !IsTextOnlyGauge && !IsIconOnlyGauge && !IsBorderOnlyGauge; } }

    private string Gauges_Customize_TextImage = "";
    private string Name = "";
    private string Notes = "";
    /// <summary>
    /// The day image can be browsed when empty, for alert icon gauges, or when the current image is
    /// not a user icon.
    /// </summary>
    private bool IsBrowsingDayImage { get { return DayImage == "" || IsAlertIconGauge || !BfVehicleDash.IsUserIcon(DayImage); } }
    private bool IsBrowsingNightImage { get { return NightImage == "" || IsAlertIconGauge; } }

    private bool IsShowingAlerts { get { return WarningLowRange.Show || DangerLowRange.Show || WarningHighRange.Show || DangerHighRange.Show; } }

    public bool HasFrame { get { return FrameWidth > 0 && FrameHeight > 0; } }
    private bool HasBorders { get { return ShowTopBorder || ShowBottomBorder || ShowLeftBorder || ShowRightBorder; } }

    private string DayImage = "";
    private string DayGoodImage = "";
    private string DayWarningImage = "";
    private string DayDangerImage = "";
    private string NightImage = "";
    private string NightGoodImage = "";
    private string NightWarningImage = "";
    private string NightDangerImage = "";
    private double ImageOpacity = 1;

    private AudioAlert AudioAlert = new AudioAlert();
    private string AlertShowText = "";

    private Range WarningLowRange = new Range();
    private Range WarningHighRange = new Range();
    private Range DangerLowRange = new Range();
    private Range DangerHighRange = new Range();

    private bool ShowTail = true;
    private bool ShowLabels = true;
    private bool ShowRanges = true;
    private bool ShowGoodGreen = true;

    private bool ShowValueLabels = true;
    private bool ShowUM = true;
    private bool ShowName = true;
    private bool HideCruise = true;
    private bool ShowSeconds = true;
    private double NameFontSize = 24;
    private double ValueFontSize = 24;
    private double BorderWidth = 2;
    /// <summary>
    /// Top takes priority over bottom; with neither set the text is centered.
    /// </summary>
    TextAlignment VerticalAlignment
    {
        get
        {
            if (TopAlignment)
                return TextAlignment.Start;
            else if (BottomAlignment)
                return TextAlignment.End;
            else
                return TextAlignment.Center;
        }
    }
    TextAlignment HorizontalAlignment
    {
        get
        {
            if (LeftAlignment)
                return TextAlignment.Start;
            else if (RightAlignment)
                return TextAlignment.End;
            else
                return TextAlignment.Center;
        }
    }
    private bool IsNameAvailable { get { return ShowName && Name != ""; } }

    /// <summary>
    /// Text and button gauges use the sizes defined by BfTextGauge; graphic gauges use a fixed 350
    /// for linear and 300 for circular.
    /// </summary>
    private double BaseWidth
    {
        get
        {
            if (IsTextButtonGauge)
                return BfTextGauge.BaseWidth;
            else if (IsLinearGauge)
                return 350;
            else
                return 300;
        }
    }
    private double BaseHeight
    {
        get
        {
            if (IsTextButtonGauge)
                return BfTextGauge.BaseHeight;
            else if (IsLinearGauge)
                return 350;
            else
                return 300;
        }
    }
    /// <summary>
    /// Lower bound for the gauge size setting; text and button gauges use BoxFrameSize, graphic
    /// gauges a fixed 25 or 13.
    /// </summary>
    private double MinGaugeSize
    {
        get
        {
            if (IsTextButtonGauge)
                return BoxFrameSize;
            else if (IsLinearGauge)
                return 25;
            else
                return 13;
        }
    }
    private double MaxGaugeSize
    {
        get
        {
            if (IsTextButtonGauge)
                return 1000;
            else
                return 200;
        }
    }
    private double ScaleLabelFontSizeDefault { get { return BfVehicleDash.ScaleLabelFontSizeDefault(IsCircularGauge, GaugeType); } }
    private bool IsCruiseControl { get { return GaugeType == BfVehicleDash.GaugeTypes.CruiseControl || GaugeType == BfVehicleDash.GaugeTypes.CruiseState || GaugeType == BfVehicleDash.GaugeTypes.CruiseSetSpeed; } }
    /// <summary>
    /// GaugePercent is stored as a percentage, so 100 gives a factor of 1 and 50 gives 0.5.
    /// </summary>
    private double SizeFactor { get { return GaugePercent / 100; } }

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        IsPageLoading = true;
        IsPageResuming = true;

        try
        {
            await base.OnStartup(false);

            // The whole dash is backed up before any gauge is edited, so the page can restore it
            // later; this must happen before InitializePage and any selection change.
            App.VehicleDash.Backup();

            InitializePage();

            SelectedTextGaugeIndex = -1;
            SelectedButtonGaugeIndex = -1;
            SelectedGraphicGaugeIndex = -1;

            if (App.IsConnected && !App.Settings.Data.ShowGaugesConnectedNotice)
            {
                if (await Alert.ShowConfirmAlertGotIt(Language.Base.Gauges_Customize_Title, Language.Base.Gauges_Common_ConnectedWarning))
                {
                    App.Settings.Data.ShowGaugesConnectedNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }

            GetTypeParameters();
            // With no gauge parameters there is nothing to edit, so the page leaves immediately
            // and none of the picker setup runs.
            if (TypeParameters.Count == 0)
            {
                await App.NavigateBack();
                return;
            }

            // Text and button gauges are only offered in absolute layout; graphic gauges are shown
            // in every layout.
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                TextGaugeSelectionLink.IsVisible = TextGaugesExists;
                ButtonGaugeSelectionLink.IsVisible = ButtonGaugesExists;
            }
            else
            {
                TextGaugeSelectionLink.IsVisible = false;
                ButtonGaugeSelectionLink.IsVisible = false;
            }
            GraphicGaugeSelectionLink.IsVisible = GraphicGaugesExists;

            // Coming from the dash pages or a reload, any parameter left over from an earlier edit
            // is dropped so a fresh gauge is chosen.
            switch (App.PreviousAppPage)
            {
                case App.Pages.DashView:
                    GaugesParameter = null;
                break;
                case App.Pages.DashCustomize:
                    GaugesParameter = null;
                    SelectedTextGaugeIndex = -1;
                    SelectedButtonGaugeIndex = -1;
                    SelectedGraphicGaugeIndex = -1;

                    EnableButtons(false);
                break;
                case App.Pages.AudioAlerts:
                {
                    //Since we're returning from the Audio Alerts page, we have to get the modified audio alert data
                    AudioAlert = AudioAlertsParm.AudioAlert;
                    // Saves at once so the audio alert edited on the other page is written into
                    // the selected gauge before the pickers are rebuilt below.
                    await SaveGauge(false);
                }
                break;
                case App.Pages.Reload:
                    GaugesParameter = null;
                break;
            }

            // All type flags start false; the selection handlers set the right one for the chosen
            // gauge.
            IsTextGauge = false;
            IsButtonGauge = false;
            IsGraphicGauge = false;

            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                SetTextGaugePicker();
                SetButtonGaugePicker();
            }
            SetGraphicGaugePicker();

            // When coming back from a child page, the gauge that was being edited is taken from
            // DashGauge, overriding the id passed in by query parameters.
            if (IsPageReturning)
                SelectedGaugeId = DashGauge.GaugeId;

            // With no gauge id given, every existing picker defaults to its first entry so
            // something is selected.
            if (SelectedGaugeId > 0)
            {
                SetSelectedGaugeIndex();
            }
            else
            {
                TextGaugeSelectionLink.IsVisible = false;
                ButtonGaugeSelectionLink.IsVisible = false;
                GraphicGaugeSelectionLink.IsVisible = false;

                if (TextGaugesExists)
                {
                    TextGaugeSelectionLink.IsVisible = true;
                    if (TextGaugeSelectionPicker.SelectedIndex < 0)
                        TextGaugeSelectionPicker.SelectedIndex = 0;
                }
                if (ButtonGaugesExists)
                {
                    ButtonGaugeSelectionLink.IsVisible = true;
                    if (ButtonGaugeSelectionPicker.SelectedIndex < 0)
                        ButtonGaugeSelectionPicker.SelectedIndex = 0;
                }
                if (GraphicGaugesExists)
                {
                    GraphicGaugeSelectionLink.IsVisible = true;
                    if (GraphicGaugeSelectionPicker.SelectedIndex < 0)
                        GraphicGaugeSelectionPicker.SelectedIndex = 0;
                }
            }

            // Cleared before the manual selection handlers below so they run their full logic
            // instead of skipping work meant to be suppressed during loading.
            IsPageLoading = false;

            //Trigger events manually when they're not visible
            if (SelectedTextGaugeIndex >= 0)
            {
                TextGaugeSelectionView.IsVisible = true;
                // Called by hand with null sender and args because the picker is hidden while the
                // page loads, so it will not raise the event itself; the picker index is set only
                // after the handler runs.
                TextGaugeSelection_SelectedIndexChanged(null, null);
                TextGaugeSelectionPicker.SelectedIndex = SelectedTextGaugeIndex;
            }
            else if (SelectedButtonGaugeIndex >= 0)
            {
                ButtonGaugeSelectionView.IsVisible = true;
                ButtonGaugeSelection_SelectedIndexChanged(null, null);
                ButtonGaugeSelectionPicker.SelectedIndex = SelectedButtonGaugeIndex;
            }
            else if (SelectedGraphicGaugeIndex >= 0)
            {
                GraphicGaugeSelectionView.IsVisible = true;
                GraphicGaugeSelection_SelectedIndexChanged(null, null);
                GraphicGaugeSelectionPicker.SelectedIndex = SelectedGraphicGaugeIndex;
            }
        }
        finally
        {
            // These flags are always reset, even when startup returns early or throws, so a later
            // navigation does not see a stale backup or restore state.
            IsBackingUpGauge = false;
            IsRestoringGauge = false;
            IsPageResuming = false;
        }
    }

    private async Task SetDemoModeOn()
    {
        // The current demo state is kept so it can be put back when the page closes, since demo
        // data is forced on while this page is open.
        IsDemoMode = App.IsDemoMode;
        await App.SetDemoModeOn(false);
    }
    private async Task RestoreDemoMode()
    {
        await App.SetDemoMode(IsDemoMode, false);
    }

    public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
    {
        ShownMaxTorque = false;

        await SetDemoModeOn();

        IsPageReturning = false;
        switch (App.PreviousAppPage)
        {
            case App.Pages.AudioAlerts:
            case App.Pages.DashUtilities:
            case App.Pages.GaugeColors:
                IsPageReturning = true;
                break;
        }

        // If the base page refuses to appear, demo mode is restored here because OnNavigate will
        // not run.
        if (!await base.OnAppearingAsync(true))
        {
            await RestoreDemoMode();
            return false;
        }

        EnableButtons(true);

        return true;
    }

    public async override Task<bool> OnNavigate()
    {
        // Navigation is cancelled when EditPage returns false, leaving the page and demo mode as
        // they are.
        if (!await EditPage())
            return false;

        ClosePage(false);
        await base.OnNavigate();
        await RestoreDemoMode();
        // While a gauge is being restored, the dash is not saved so the restored data is not
        // overwritten; otherwise it is saved only if a gauge changed.
        if (!IsRestoringGauge)
        {
            if (await CheckGaugeChanged())
                await App.VehicleDash.Save(false, false);
        }

        return true;
    }

    /// <summary>
    /// Sets every field to its default for a new gauge, except when returning from a child page,
    /// where the edited values are kept. Editing is always turned off and the buttons disabled.
    /// </summary>
    private void InitializePage()
    {
        if (!IsPageReturning)
        {
            GaugeType = BfVehicleDash.GaugeTypes.None;
            Name = "";

            StartAngle = 140;
            EndAngle = 40;
            ScaleOnTop = false;
            GradientBar = false;
            CounterClockwise = false;
            VerticalOrientation = false;
            BarWidth = 20;
            RimWidth = 5;
            RangeWidth = 20;
            StartPoint = 0;
            EndPoint = 1000;
            ShowStartPoint = true;
            ShowEndPoint = true;
            Interval = 100;
            SubInterval = 25;
            GoodRange = 0;
            GaugePercent = 100;
            GaugeWidth = 0;
            GaugeHeight = 0;
            AbsoluteX = 0;
            AbsoluteY = 0;
            IsLocked = false;
            IsTemplate = false;
            IsBehind = false;
            IsLinearGauge = false;
            IsCircleGauge = false;
            IsTimeGauge = false;
            IsTripMeter = false;
            IsButtonGauge = false;
            IsImageGauge = false;
            IsMapOnlyGauge = false;
            IsTextOnlyGauge = false;
            IsIconOnlyGauge = false;
            IsBorderOnlyGauge = false;
            FrameWidth = 0;
            FrameHeight = 0;
            MarginTop = 0;
            MarginBottom = 0;
            MarginLeft = 0;
            MarginRight = 0;
            FrameMarginTop = 0;
            FrameMarginBottom = 0;
            FrameMarginLeft = 0;
            FrameMarginRight = 0;
            DayImage = "";
            DayGoodImage = "";
            DayWarningImage = "";
            DayDangerImage = "";
            NightImage = "";
            NightGoodImage = "";
            NightWarningImage = "";
            NightDangerImage = "";
            ImageOpacity = 1;
            IsBackDrop = false;

            WarningLowRange = new Range();
            WarningHighRange = new Range();
            DangerLowRange = new Range();
            DangerHighRange = new Range();

            IsCountDown = false;
            AlertBackground = false;
            ShowVisibleAlert = false;
            ShowDrivingAlert = false;

            // Uses the non-circular default for type None, since no gauge type is known yet.
            ScaleLabelFontSize = BfVehicleDash.ScaleLabelFontSizeDefault(false, BfVehicleDash.GaugeTypes.None);
            NameFontSize = 24;
            ValueFontSize = 24;
            NameFontAttribute = FontAttributes.None;
            ValueFontAttribute = FontAttributes.None;

            ShowUM = true;
            ShowName = true;
            ShowVolume = false;
            ShowTorque = false;
            ShowECMSpeed = false;
            ShowECMFuelEconomy = false;
            HideCruise = true;
            ShowSeconds = false;
            ShowHeading = false;
            ShowDirection = false;
            ShowTopBorder = false;
            ShowLeftBorder = false;
            ShowRightBorder = false;
            ShowBottomBorder = false;
            IsFullTripMeter = false;
            LeftAlignment = false;
            RightAlignment = false;
            CenterAlignment = true;
            TopAlignment = false;
            BottomAlignment = false;
            MiddleAlignment = true;
            PortraitFiller = 0;
            LandscapeFiller = 0;

            ShowTail = false;
            MatchNeedleColor = false;
            ShowRim = false;
            ShowLabels = true;
            ShowRanges = true;
            ShowGoodGreen = true;
            RangeAlertLayouts.IsVisible = false;
            IsBackDropResized = false;
        }

        IsEditing = false;

        EnableButtons(false);
    }
}
