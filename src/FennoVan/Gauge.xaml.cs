/*
 * Base view for one dashboard gauge: it holds configuration fields for the gauge's kind, layout,
 * colours, alert ranges and borders, and applies them to the child views named in its XAML layout.
 * SetAlignmentMargins derives layout options and margins, then SetGauge, SetBorders and the label
 * setters apply them and attach tap and pan gestures that re-raise this class's events. Update
 * overloads convert fuel-level and torque values before UpdateValue and UpdateValueText.
 * CheckRangeAlerts compares a value with the warning and danger ranges to recolour labels and set
 * visibility. Test drives the gauge to its end and start points on a timer while ignoring outside
 * updates.
 */
using System;
using System.Linq;
using System.Reflection.Metadata;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Gauges;

namespace FennoVan;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Gauge : ContentView
{
    public Gauge()
    {
        InitializeComponent();
    }

    #region Properties

    #region Bools
    public int Index;
    public long GaugeId;
    public BfVehicleDash.GaugeTypes GaugeType;
    /// <summary>
    /// Indexes the name table by the enum's integer value, so the table order must match the
    /// GaugeTypes declaration order.
    /// </summary>
    public string GaugeName => BfVehicleDash.GaugeNames[(int)GaugeType];
    /// <summary>
    /// Falls back to the type name when no custom Name was given.
    /// </summary>
    public string DisplayName => Name == "" ? GaugeName : Name;
    public bool IsTextGauge = false;
    public bool IsButtonGauge = false;
    public bool IsGraphicGauge = false;
    public bool IsLinearGauge = false;
    /// <summary>
    /// A graphic gauge counts as circular whenever it is not linear, so the two flags split graphic
    /// gauges into exactly two kinds.
    /// </summary>
    public bool IsCircularGauge => IsGraphicGauge && !IsLinearGauge;
    public bool IsTextButtonGauge => IsTextGauge || IsButtonGauge;

    /// <summary>
    /// These text alignments are the source for both label text alignment and, through
    /// SetAlignmentMargins, the layout options of every grid.
    /// </summary>
    public TextAlignment VerticalAlignment = TextAlignment.Center;
    public TextAlignment HorizontalAlignment = TextAlignment.Center;
    /// <summary>
    /// Plain fields that hide the View layout properties of the same name; they do not move this
    /// view themselves, and are filled by SetAlignmentMargins and read by SetGauge.
    /// </summary>
    public LayoutOptions VerticalOptions;
    public LayoutOptions HorizontalOptions;

    public FontAttributes NameFontAttribute = FontAttributes.None;
    public double NameFontSize = 24;
    public FontAttributes ValueFontAttribute = FontAttributes.None;
    public double ValueFontSize = 24;
    /// <summary>
    /// Initialised from the shared default for a non-text gauge of type None.
    /// </summary>
    public double ScaleLabelFontSize = BfVehicleDash.ScaleLabelFontSizeDefault(false, BfVehicleDash.GaugeTypes.None);

    /// <summary>
    /// Plain fields hiding the VisualElement size properties; SetGauge copies them onto ContentGrid
    /// rather than onto this view.
    /// </summary>
    public double WidthRequest = Const.LayoutAutoSize;
    public double HeightRequest = Const.LayoutAutoSize;
    /// <summary>
    /// Frame sizes start unset; HasFrame is only true once both are positive.
    /// </summary>
    public double FrameWidth = App.ID.NotSet;
    public double FrameHeight = App.ID.NotSet;
    /// <summary>
    /// For graphic gauges SetGauge sets InternalFrameHeight to the frame height plus top, middle
    /// and bottom margins, and GetFrameHeight returns the larger of it and the frame height.
    /// </summary>
    public double InternalFrameWidth = 0;
    public double InternalFrameHeight = 0;
    public double GaugePercent = 100;
    public double GaugeWidth = App.ID.NotSet;
    public double GaugeHeight = App.ID.NotSet;
    /// <summary>
    /// Converts the percentage to a multiplier, e.g. 150 percent gives 1.5.
    /// </summary>
    public double SizeFactor => GaugePercent / 100;
    public string Name = "";
    public double MarkerPercent = 100;
    public Color NameColor;
    public Color ValueColor;
    public Color NeedleBarColor;
    /// <summary>
    /// Colour the value label returns to when no alert is active; set by SetValueLabel and restored
    /// at the start of every CheckRangeAlerts call.
    /// </summary>
    public Color ValueLabelColor;
    public Color GaugeBackgroundColor;
    public Color RimColor;
    public Color KnobColor;
    public Color TickColor;
    public Color ScaleColor;
    public Color LabelColor;
    public Color GoodColor;
    public Color DangerColor;
    public Color WarningColor;
    public Color ValueWarningColor;
    public double KnobRadius = 20;
    public double NeedleLength = 8;
    public double NeedleThickness = 14;
    public double BarWidth = 20;
    public double RimWidth = 5;
    public double RangeWidth = 20;
    public bool ShowUM = true;
    public bool ShowName = true;
    public bool ShowNameLabel = true;
    public bool ShowValueLabels = true;
    public bool IsGraphicTextGauge;
    public bool IsGraphicGaugeInDash;
    /// <summary>
    /// Replaces the inherited background colour so that setting it colours both the outer layout
    /// and the content grid together.
    /// </summary>
    public Color BackgroundColor
    {
        get => GaugeLayout.BackgroundColor;
        set
        {
            GaugeLayout.BackgroundColor = value;
            ContentGrid.BackgroundColor = value;
        }
    }
    public BarPointer GaugeBar;
    public NeedlePointer Needle;
    public RadialRange CircularRange;
    /// <summary>
    /// ValueText and Value hold the last configured text and number; DecimalValue rounds Value to
    /// Decimals places.
    /// </summary>
    public string ValueText = "";
    public string DayImage = "";
    public string DayGoodImage = "";
    public string DayWarningImage = "";
    public string DayDangerImage = "";
    public string NightImage = "";
    public string NightGoodImage = "";
    public string NightWarningImage = "";
    public string NightDangerImage = "";
    public double ImageOpacity = 1;

    public bool IsCircle = false;
    public bool IsCompass = false;
    public bool IsAlertIcon = false;
    public bool IsMapGauge = false;
    public bool IsTorqueGauge = false;
    public bool IsFuelLevelGauge = false;
    public bool IsSpeedometerGauge = false;
    public bool IsTextOnly = false;
    public bool IsIconOnly = false;
    public bool IsBorderOnly = false;
    public bool IsTimeGauge = false;
    public bool IsTPMSGauge = false;
    public bool IsAlertGauge = false;
    public bool IsDirectionGauge = false;
    public bool IsElevationGauge = false;
    public bool IsGPSRequired = false;
    public bool IsCountDown = false;
    public bool IsCounterGauge = false;
    public bool IsMilesCounter = false;
    public double MilesCounterOdometer = 0;
    public double HoursCounterTotalHours = 0;
    public DashMap DashMap;
    public double MapZoomLevel;
    public int TireNo = 0;
    public bool IsDriving;
    public bool IsLocked;
    public bool IsMetric;
    public bool SnapToGrid = true;
    public bool SizeToGrid = true;
    public bool IsTemplate = false;
    public bool IsTestRunning = false;
    public bool IsRendering = false;
    /// <summary>
    /// Set while a test is between steps so that Update calls from elsewhere return early and
    /// cannot overwrite the test values.
    /// </summary>
    private bool IsTesting;
    private bool TestGaugeMax;
    private bool TestGaugeMin;
    private bool IsAnimating;
    public bool IsImageOnly;
    public Image IconImage;
    public Image BackgroundImage;
    /// <summary>
    /// Created once on the first Test call and reused; its callback is TestGaugeTimer.
    /// </summary>
    private System.Threading.Timer TestTimer;
    /// <summary>
    /// Milliseconds passed to the timer helper as the pause between test steps.
    /// </summary>
    private const int TestWait = 2000;
    private int TestDelay;
    private double TestEndPoint;
    private double TestStartPoint;

    //Compass Properties
    public bool ShowHeading = false;
    public bool RotateCompass = false;

    //Circular Gauge Properties
    public double RangeOffset;
    public bool ScaleOnTop;
    public bool GradientBar;
    public bool CounterClockwise;

    //Fuel Level, Speedometer, Torque & Text Properties
    public bool VerticalOrientation = false;

    //Fuel Level And Speedometer Properties
    public bool ShowTorque;
    public bool ShowVolume;
    public bool ShowECMSpeed;
    public bool ShowECMFuelEconomy;

    //Fuel level Properties
    public bool ShowAnimation;

    //Alert Gauge Properties
    public bool ShowVisibleAlert;
    public bool ShowDrivingAlert;

    public int GroupNo;
    public int Decimals;
    public double AbsoluteX = 0;
    public double AbsoluteY = 0;

    public double DecimalValue => GetDecimalValue(Value, Decimals);
    public double GetDecimalValue(double Number, int Decimals = 0) => Helper.Round(Number, Decimals);
    public double Value;
    public bool IsResizeAR;
    public bool IsBackDrop;
    public bool IsResizeBackDrop;

    public const int IconWidthHeight = 60;
    public const int ImageWidthHeight = 200;
    #endregion Bools

    #region TripMeter
    public bool IsTripMeter;
    public bool IsFullTripMeter;
    public double TripMeterDistance;
    public double TripMeterFuelUsed;
    public double TripMeterFuelEconomy;
    public double TripMeterSetDistance = App.ID.NotSet;
    public double TripMeterSetFuelUsed = App.ID.NotSet;
    #endregion TripMeter

    #region Cruise
    public bool HideCruise;
    #endregion Cruise

    #region Time
    public bool ShowDirection;
    public bool ShowSeconds;
    #endregion Time

    #region Speedo
    /// <summary>
    /// Default sweep of a circular scale, in degrees, within the 0 to 360 limits declared next.
    /// </summary>
    public double StartAngle = 140, EndAngle = 40;
    public const double StartAngleMin = 0, StartAngleMax = 360, StartAngleDefault = 140;
    public const double EndAngleMin = 0, EndAngleMax = 360, EndAngleDefault = 40;
    #endregion Speedo

    #region Text
    public bool IsAdapterBuffer;
    public bool IsTextGaugeInDash;
    #endregion Text

    #region Compass
    public bool ShowTail = false;
    #endregion Compass

    #region Circle
    public bool ShowRim = false;
    #endregion Circle

    #region LinearGauge
    public double Interval;
    public double SubInterval;
    public bool ShowLabels = true;
    public bool ShowStartPoint;
    public bool ShowEndPoint;
    public double StartPoint;
    public double EndPoint;
    public bool ShowRanges = true;
    public double GoodRange;
    public bool ShowGoodGreen = true;
    /// <summary>
    /// Gauges of type None store points scaled by 100, so the derived Gauge* values divide by this
    /// factor; e.g. EndPoint 5000 gives GaugeEndPoint 50, while any other type keeps 5000.
    /// </summary>
    public double GaugeFactor => GaugeType == BfVehicleDash.GaugeTypes.None ? 100 : 1;
    public double GaugeStartPoint => StartPoint / GaugeFactor;
    public double GaugeEndPoint => EndPoint / GaugeFactor;
    public double GaugeInterval => Interval / GaugeFactor;
    public double GaugeSubInterval => SubInterval / GaugeFactor;
    public double GaugeGoodRange => GoodRange / GaugeFactor;
    /// <summary>
    /// Working margins read by SetGauge; SetAlignmentMargins copies them from the Margin* and
    /// FrameMargin* fields.
    /// </summary>
    public double TopMargin, LeftMargin, RightMargin, MiddleMargin, BottomMargin;
    public double TopFrameMargin, LeftFrameMargin, RightFrameMargin, MiddleFrameMargin, BottomFrameMargin;
    public double MarginTop, MarginLeft, MarginRight, MarginMiddle, MarginBottom;
    public double FrameMarginTop, FrameMarginLeft, FrameMarginRight, FrameMarginBottom;
    #endregion LinearGauge

    #region AlertGauge
    /// <summary>
    /// Each range has its own threshold and alert flags; CheckRangeAlerts sets IsShowAlert on them
    /// and clears Shown when the value is outside.
    /// </summary>
    public Range WarningLowRange = new();
    public Range WarningHighRange = new();
    public Range DangerLowRange = new();
    public Range DangerHighRange = new();
    #endregion AlertGauge

    #region Borders
    public double BorderWidth = 2;
    public bool ShowTopBorder;
    public bool ShowBottomBorder;
    public bool ShowLeftBorder;
    public bool ShowRightBorder;
    /// <summary>
    /// Both dimensions must be positive for the frame sizing in SetGauge to apply.
    /// </summary>
    public bool HasFrame => FrameWidth > 0 && FrameHeight > 0;
    public bool HasBorders => ShowTopBorder || ShowBottomBorder || ShowLeftBorder || ShowRightBorder;
    public Color BorderColor;
    public const double DefaultBorderWidth = 2;
    #endregion Borders

    #region Alert
    public bool AlertBackground;
    public bool MatchNeedleColor;
    /// <summary>
    /// True when any range is configured, whereas IsShowingAlert is true only while a range
    /// currently flags an alert.
    /// </summary>
    public bool IsShowAlert => WarningLowRange.HasRange || WarningHighRange.HasRange || DangerLowRange.HasRange || DangerHighRange.HasRange;
    public bool IsShowingAlert => WarningLowRange.IsShowAlert || WarningHighRange.IsShowAlert || DangerLowRange.IsShowAlert || DangerHighRange.IsShowAlert;
    #endregion Alert

    #endregion Properties

    #region Load
    /// <summary>
    /// Empty here; it only gives callers a common asynchronous entry point to override.
    /// </summary>
    public virtual async Task Create(bool IgnoreImageText = false, bool IgnoreColors = false)
    {
    }
    #endregion Load

    #region Gesture
    public event EventHandler SingleClick;
    public event EventHandler DoubleClick;
    public bool HasDoubleClick => DoubleClick != null;
    /// <summary>
    /// This nested delegate hides System.EventHandler inside the class, so SingleClick and
    /// DoubleClick use this signature.
    /// </summary>
    public delegate void EventHandler(object sender, EventArgs e);
    public event PanEventHandler PanUpdate;
    public delegate void PanEventHandler(object sender, PanUpdatedEventArgs e);
    #endregion Gesture

    #region Borders
    public BoxView TopBorder { get => TopBorderView; set => TopBorderView = value; }
    public BoxView LeftBorder { get => LeftBorderView; set => LeftBorderView = value; }
    public BoxView RightBorder { get => RightBorderView; set => RightBorderView = value; }
    public BoxView BottomBorder { get => BottomBorderView; set => BottomBorderView = value; }
    #endregion Borders

    #region Views
    public StackLayout GaugeLayout { get => _GaugeLayout; set => _GaugeLayout = value; }
    public Grid GaugeGrid { get => _GaugeGrid; set => _GaugeGrid = value; }
    public Grid MiddleGrid { get => _MiddleGrid; set => _MiddleGrid = value; }
    public Grid ContentGrid { get => _ContentGrid; set => _ContentGrid = value; }
    public Grid DataGrid { get => _DataGrid; set => _DataGrid = value; }
    /// <summary>
    /// Reading returns the hosted view; assigning also makes the host visible, so a gauge without
    /// graphic content keeps the host hidden.
    /// </summary>
    public View GraphicContent 
    {
        get => _GraphicContent.Content; 
        set
        {
            _GraphicContent.Content = value;
            _GraphicContent.IsVisible = true;
        }
    }
    public Grid ContentLabelsGrid { get => _ContentLabelsGrid; set => _ContentLabelsGrid = value; }
    public Label NameLabel { get => _NameLabel; set => _NameLabel = value; }
    public Label ValueLabel { get => _ValueLabel; set => _ValueLabel = value; }
    public Label FuelUsedLabel { get => _FuelUsedLabel; set => _FuelUsedLabel = value; }
    public Label FuelEconLabel { get => _FuelEconLabel; set => _FuelEconLabel = value; }
    #endregion Views

    #region Set
    /// <summary>
    /// Only turns borders on; a border whose flag is false keeps whatever visibility it already
    /// had. Top and bottom take BorderWidth as height, left and right as width.
    /// </summary>
    public void SetBorders()
    {
        if (ShowTopBorder)
        {
            TopBorder.IsVisible = true;
            TopBorder.Color = BorderColor;
            TopBorder.HeightRequest = BorderWidth;
        }
        if (ShowLeftBorder)
        {
            LeftBorder.IsVisible = true;
            LeftBorder.Color = BorderColor;
            LeftBorder.WidthRequest = BorderWidth;
        }
        if (ShowRightBorder)
        {
            RightBorder.IsVisible = true;
            RightBorder.Color = BorderColor;
            RightBorder.WidthRequest = BorderWidth;
        }
        if (ShowBottomBorder)
        {
            BottomBorder.IsVisible = true;
            BottomBorder.Color = BorderColor;
            BottomBorder.HeightRequest = BorderWidth;
        }
    }

    /// <summary>
    /// Must run before SetGauge, which reads the layout options and margins produced here;
    /// otherwise it would use their default values.
    /// </summary>
    public void SetAlignmentMargins()
    {
        #region Alignment
        // Maps Start and Center directly and sends every other value, such as End, to
        // LayoutOptions.End.
        if (VerticalAlignment == TextAlignment.Center)
        {
            VerticalOptions = LayoutOptions.Center;
        }
        else if (VerticalAlignment == TextAlignment.Start)
        {
            VerticalOptions = LayoutOptions.Start;
        }
        else //Bottom
        {
            VerticalOptions = LayoutOptions.End;
        }

        if (HorizontalAlignment == TextAlignment.Center)
        {
            HorizontalOptions = LayoutOptions.Center;
        }
        else if (HorizontalAlignment == TextAlignment.Start)
        {
            HorizontalOptions = LayoutOptions.Start;
        }
        else //End
        {
            HorizontalOptions = LayoutOptions.End;
        }
        #endregion Alignment

        #region Margins
        // Copies the configured margins into the working margin fields used when sizing the frame.
        TopMargin = MarginTop;
        LeftMargin = MarginLeft;
        RightMargin = MarginRight;
        BottomMargin = MarginBottom;
        MiddleMargin = MarginMiddle;
        TopFrameMargin = FrameMarginTop;
        LeftFrameMargin = FrameMarginLeft;
        RightFrameMargin = FrameMarginRight;
        BottomFrameMargin = FrameMarginBottom;
        #endregion Margins
    }

    public void SetNameLabel()
    {
        if (ShowNameLabel)
        {
            NameLabel.IsVisible = true;
            NameLabel.FontSize = NameFontSize;
            NameLabel.FontAttributes = NameFontAttribute;
            // Turns the two-character sequence backslash plus n typed into a name into a real line
            // break, so names can span two lines.
            NameLabel.Text = Name.Replace(@"\n", "\r"); ;
            NameLabel.VerticalOptions = LayoutOptions.Center;
            NameLabel.HorizontalOptions = LayoutOptions.Center;
            NameLabel.VerticalTextAlignment = VerticalAlignment;
            NameLabel.HorizontalTextAlignment = HorizontalAlignment;

            // When matching the needle colour, non-circle gauges take the needle or bar colour for
            // the name; circles keep NameColor.
            if (MatchNeedleColor && !IsCircle)
            {
                NameLabel.TextColor = NeedleBarColor;
            }
            else
            {
                NameLabel.TextColor = NameColor;
            }
        }
    }

    /// <summary>
    /// The parameter shadows the ValueLabel property, so any label passed in can be styled; its
    /// text is cleared until the first update.
    /// </summary>
    public void SetValueLabel(Label ValueLabel)
    {
        ValueLabel.IsVisible = true;
        ValueLabel.Text = "";
        ValueLabel.TextColor = ValueColor;
        ValueLabel.FontSize = ValueFontSize;
        ValueLabel.FontAttributes = ValueFontAttribute;
        ValueLabel.VerticalOptions = LayoutOptions.Center;
        ValueLabel.HorizontalOptions = LayoutOptions.Center;
        ValueLabel.VerticalTextAlignment = VerticalAlignment;
        ValueLabel.HorizontalTextAlignment = HorizontalAlignment;

        // Stores the chosen colour in ValueLabelColor so CheckRangeAlerts can put it back after an
        // alert colour was applied.
        if (MatchNeedleColor && !IsCircle)
        {
            ValueLabelColor = NeedleBarColor;
        }
        else
        {
            ValueLabelColor = ValueColor;
        }
        ValueLabel.TextColor = ValueLabelColor;

    }

    /// <summary>
    /// Adds half a name line as spacing only when both labels show; e.g. name 24 and value 24 give
    /// 24 + 24 + 12 = 60, and name alone gives 24.
    /// </summary>
    public double GetNameValueHeight()
    {
        double Height = 0;
        if (ShowNameLabel)
        {
            Height = NameFontSize;
        }
        if (ShowValueLabels)
        {
            Height += ValueFontSize;
        }
        if (ShowNameLabel && ShowValueLabels)
        {
            Height += NameFontSize / 2;
        }
        return Height;
    }

    public void SetGauge()
    {
        #region Frame
        // With a frame the outer width becomes the frame width and the height becomes the larger
        // of frame and internal height; e.g. FrameHeight 100 with margins 5, 10 and 5 gives 120.
        if (HasFrame)
        {
            ContentGrid.Margin = new Thickness(LeftFrameMargin, TopFrameMargin, RightFrameMargin, BottomFrameMargin);
            WidthRequest = FrameWidth;
            if (IsGraphicGauge)
            {
                InternalFrameHeight = FrameHeight + TopMargin + MiddleMargin + BottomMargin;
            }

            double Height = GetFrameHeight();
            if (Height > 0)
            {
                HeightRequest = Height;
            }
        }
        if (InternalFrameWidth > 0)
        {
            GaugeGrid.WidthRequest = InternalFrameWidth;
        }
        // The inner grid height is set whenever either height is positive, again using the larger
        // of the two.
        if (FrameHeight > 0 || InternalFrameHeight > 0)
        {
            GaugeGrid.HeightRequest = GetFrameHeight();
        }

        ContentGrid.WidthRequest = WidthRequest;
        ContentGrid.HeightRequest = HeightRequest;
        #endregion Frame 

        #region Alignment
        GaugeGrid.VerticalOptions = VerticalOptions;
        GaugeGrid.HorizontalOptions = HorizontalOptions;
        MiddleGrid.VerticalOptions = VerticalOptions;
        MiddleGrid.HorizontalOptions = HorizontalOptions;
        ContentGrid.VerticalOptions = VerticalOptions;
        ContentGrid.HorizontalOptions = HorizontalOptions;
        DataGrid.VerticalOptions = VerticalOptions;
        DataGrid.HorizontalOptions = HorizontalOptions;

        // When the gauge colour equals the page colour the graphic is made transparent so the
        // layout's own background shows through; otherwise it takes that background.
        if (GraphicContent != null)
        {
            if (GaugeBackgroundColor == BackgroundColor)
            {
                GraphicContent.BackgroundColor = Colors.Transparent;
            }
            else
            {
                GraphicContent.BackgroundColor = BackgroundColor;
            }

            GraphicContent.VerticalOptions = VerticalOptions;
            GraphicContent.HorizontalOptions = HorizontalOptions;
        }
        #endregion Alignment

        #region GestureRecognizers
        // The same three recognizer instances are attached to the inner grid, this view and the
        // graphic content so that a tap or pan on any of them reaches the handlers.
        PanGestureRecognizer PanGesture = new();
        PanGesture.PanUpdated += PanGesture_Updated;
        TapGestureRecognizer SingleTap = new();
        SingleTap.NumberOfTapsRequired = 1;
        SingleTap.Tapped += SingleTap_Clicked;
        TapGestureRecognizer DoubleTap = new();
        DoubleTap.NumberOfTapsRequired = 2;
        DoubleTap.Tapped += DoubleTap_Clicked;

        GaugeGrid.GestureRecognizers.Add(PanGesture);
        GaugeGrid.GestureRecognizers.Add(SingleTap);
        GaugeGrid.GestureRecognizers.Add(DoubleTap);

        GestureRecognizers.Add(PanGesture);
        GestureRecognizers.Add(SingleTap);
        GestureRecognizers.Add(DoubleTap);

        if (GraphicContent != null)
        {
            GraphicContent.GestureRecognizers.Add(PanGesture);
            GraphicContent.GestureRecognizers.Add(SingleTap);
            GraphicContent.GestureRecognizers.Add(DoubleTap);
        }
        #endregion GestureRecognizers
    }

    /// <summary>
    /// Uses the configured FrameHeight as the candidate height.
    /// </summary>
    public double GetFrameHeight()
    {
        return GetFrameHeight(FrameHeight);
    }

    /// <summary>
    /// Returns whichever of the given height and InternalFrameHeight is larger, the internal height
    /// on a tie.
    /// </summary>
    public double GetFrameHeight(double _FrameHeight)
    {
        if (_FrameHeight > InternalFrameHeight)
        {
            return _FrameHeight;
        }
        else
        {
            return InternalFrameHeight;
        }
    }

    /// <summary>
    /// Flags are cleared and the label colour restored first, so each call starts from a no-alert
    /// state and only the current value can raise alerts.
    /// </summary>
    public void CheckRangeAlerts(double Value)
    {
        WarningLowRange.IsShowAlert = false;
        WarningHighRange.IsShowAlert = false;
        DangerLowRange.IsShowAlert = false;
        DangerHighRange.IsShowAlert = false;
        CheckAlertBackground(GaugeBackgroundColor, false);

        if (ShowValueLabels)
        {
            ValueLabel.TextColor = ValueLabelColor;
        }

        #region KeyOffOut
        // With the key off the method stops after clearing alerts, so no range is evaluated and
        // CheckIsVisible is not called.
        if (App.Vehicle.IsKeyOff)
        {
            return;
        }
        #endregion KeyOffOut
        #region Set Value Within Limits
        // Clamps the local copy to the scale, e.g. a value above EndPoint is treated as EndPoint
        // when compared with the high ranges.
        if (Value < StartPoint)
        {
            Value = StartPoint;
        }
        else if (Value > EndPoint)
        {
            Value = EndPoint;
        }
        #endregion Set Value Within Limits

        // When driving-only alerts are chosen, ranges are checked only while IsDriving is set.
        if (!ShowDrivingAlert || (ShowDrivingAlert && IsDriving))
        {
            #region WarningLow
            // Low warning fires below the good point and at or above its threshold; e.g. good 50,
            // warning 30, danger 10: value 40 warns, value 20 falls through to the danger check.
            if ((WarningLowRange.HasRange) && (Value < GoodRange && (Value >= WarningLowRange.Value)))
            {
                //Show Warning
                WarningLowRange.IsShowAlert = IsLocked;
                if (IsCircle)
                {
                    Needle.KnobFill = ValueWarningColor;
                }
                CheckAlertBackground(ValueWarningColor);
            }
            else
            {
                WarningLowRange.Shown = false;
            }
            #endregion WarningLow
            #region WarningHigh
            // High warning fires above the good point once the value reaches its threshold.
            if ((WarningHighRange.HasRange) && (Value > GoodRange && (Value >= WarningHighRange.Value)))
            {
                WarningHighRange.IsShowAlert = IsLocked;
                //Show Warning
                CheckAlertBackground(ValueWarningColor);
            }
            else
            {
                WarningHighRange.Shown = false;
            }
            #endregion WarningHigh
            #region DangerLow
            // Low danger applies only below the low warning threshold, or when no warning
            // threshold is set; with thresholds 30 and 10, value 20 is danger and value 5 raises
            // nothing.
            if (DangerLowRange.HasRange && (Value < GoodRange))
            {
                if (Value < WarningLowRange.Value || WarningLowRange.Value == App.ID.NotSet)
                {
                    if (Value >= DangerLowRange.Value)
                    {
                        DangerLowRange.IsShowAlert = IsLocked;
                        //Show Danger
                        CheckAlertBackground(DangerColor);
                    }
                    else
                    {
                        DangerLowRange.Shown = false;
                    }
                }
                else
                {
                    DangerLowRange.Shown = false;
                }
            }
            else
            {
                DangerLowRange.Shown = false;
            }
            #endregion DangerLow
            #region DangerHigh
            // Mirrors the low side: danger needs a value above the warning threshold, or no
            // warning set, and at or above the danger threshold; being checked last, its colour
            // overrides a warning colour.
            if (DangerHighRange.HasRange && (Value > GoodRange))
            {
                if (Value > WarningHighRange.Value || WarningHighRange.Value == App.ID.NotSet)
                {
                    if (Value >= DangerHighRange.Value)
                    {
                        DangerHighRange.IsShowAlert = IsLocked;
                        //Show Danger
                        CheckAlertBackground(DangerColor);
                    }
                    else
                    {
                        DangerHighRange.Shown = false;
                    }
                }
                else
                {
                    DangerHighRange.Shown = false;
                }
            }
            else
            {
                DangerHighRange.Shown = false;
            }
            #endregion DangerHigh
        }

        CheckIsVisible();
    }

    /// <summary>
    /// With alert backgrounds on, the value label background, and for text or alert-icon gauges the
    /// whole background, take the colour; otherwise a circle's knob or the value label text does,
    /// unless SetValueLabelColor is false.
    /// </summary>
    private void CheckAlertBackground(Color AlertColor, bool SetValueLabelColor = true)
    {
        if (ShowValueLabels)
        {
            if (AlertBackground)
            {
                if (IsGraphicTextGauge || IsAlertIcon)
                {
                    BackgroundColor = AlertColor;
                }
                ValueLabel.BackgroundColor = AlertColor;
            }
            else if (SetValueLabelColor)
            {
                if (IsCircle)
                {
                    Needle.KnobFill = AlertColor;
                }
                else
                {
                    ValueLabel.TextColor = AlertColor;
                }
            }
        }
    }

    public void CheckIsVisible()
    {
        // Visibility is left untouched while the app is in the background.
        if (App.IsBackground)
        {
            return;
        }
        try
        {
            // A running test always shows the gauge so its sweep can be seen.
            if (IsTestRunning)
            {
                IsVisible = true;
            }
            else
            {
                // A local that shadows the property; the result is written to this.IsVisible once
                // all cases are decided.
                bool IsVisible = false;
                if (!IsLocked)
                {
                    IsVisible = true;
                }
                else if (!ShowVisibleAlert)
                {
                    IsVisible = true;
                }
                else
                {
                    if (WarningLowRange.IsShowAlert || WarningHighRange.IsShowAlert)
                    {
                        IsVisible = true;
                    }
                    else if (DangerLowRange.IsShowAlert || DangerHighRange.IsShowAlert)
                    {
                        IsVisible = true;
                    }
                }
                this.IsVisible = IsVisible;
            }
        }
        catch (Exception Ex)
        {
            EventLog.LogMessage("TextGauge CheckIsVisible", Ex, Helper.GetMethodTrace());
        }
    }

    /// <summary>
    /// The ref parameters shadow the fields of the same names, so the caller chooses which values
    /// are read and written; it returns false and changes nothing when both frame sizes are already
    /// positive.
    /// </summary>
    public bool ImageResized(ContentPage AppPage, double PageWidth, double PageHeight, ref double FrameWidth, ref double FrameHeight, ref double GaugePercent)
    {
        double Factor = GaugePercent / 100;
        if (FrameWidth > 0 && FrameHeight > 0)
        {
            return false;
        }
        else
        {
            double BaseImageWidth = ImageWidthHeight * Factor;
            double Ratio;
            // Back drops use the page aspect ratio, other images the current bounds.
            if (IsBackDrop)
            {
                Ratio = PageWidth / PageHeight;
            }
            else
            {
                Ratio = Bounds.Width / Bounds.Height;
            }

            // Width is the base size times the ratio; e.g. 50 percent gives a 100 base, and ratio
            // 1.5 gives 150 by 100.
            double BaseWidth = BaseImageWidth * Ratio;
            double BaseHeight = BaseImageWidth;
            double PageImageWidth = GetImageWidth(App.ScreenSize.Width(AppPage));
            double PageImageHeight = GetImageHeight(App.ScreenSize.Height(AppPage));

            // If either side would reach the page, the percent is cut to the largest that fits;
            // e.g. ratio 1.5 makes the maximum width 300, and a 240 page width and 400 height give
            // 80 percent and 200 percent, so 80 wins, giving 240 by 160.
            if (GetImageWidth(BaseWidth) >= PageImageWidth || GetImageHeight(BaseHeight) >= PageImageHeight)
            {
                double MaxImageWidth = ImageWidthHeight * Ratio;
                double MaxWidthPercent = PageImageWidth / MaxImageWidth * 100;
                double MaxHeightPercent = PageImageHeight / 200 * 100;
                GaugePercent = Math.Min(MaxWidthPercent, MaxHeightPercent);
                BaseWidth = MaxImageWidth * GaugePercent / 100;
                BaseHeight = 200 * GaugePercent / 100;
            }
            FrameWidth = BaseWidth;
            FrameHeight = BaseHeight;
            return true;
        }
    }

    /// <summary>
    /// An input of -1 is returned unchanged; otherwise half the border width is removed when a left
    /// border is shown.
    /// </summary>
    public double GetImageWidth(double ImageWidth)
    {
        if (ImageWidth == -1)
        {
            return ImageWidth;
        }

        double BorderXWidth = 0;
        if (ShowLeftBorder)
        {
            BorderXWidth = BorderWidth / 2;
        }

        ImageWidth -= BorderXWidth;

        return ImageWidth;
    }

    /// <summary>
    /// An input of -1 is returned unchanged; with a top border half the border width is removed,
    /// plus a full width more when the bottom border is also shown.
    /// </summary>
    public double GetImageHeight(double ImageHeight)
    {
        if (ImageHeight == -1)
        {
            return ImageHeight;
        }

        double BorderYWidth = 0;
        if (ShowTopBorder)
        {
            BorderYWidth = BorderWidth / 2;
            if (ShowBottomBorder)
            {
                BorderYWidth += BorderWidth;
            }
        }

        ImageHeight -= BorderYWidth;

        return ImageHeight;
    }

    #endregion Set

    #region Update
    /// <summary>
    /// Convenience overload that reorders its arguments into the double overload, so it is subject
    /// to the same routing.
    /// </summary>
    public void Update(string ValueText, double Value = 0, bool IsChanged = true)
    {
        Update(Value, ValueText, IsChanged);
    }

    /// <summary>
    /// The integer overload skips the fuel-level and torque conversions and goes straight to value
    /// and text.
    /// </summary>
    public virtual void Update(int Value, string ValueText, bool IsChanged = true)
    {
        if (IsTesting) { return; }

        UpdateValue(Value, IsChanged);
        UpdateValueText(ValueText, IsChanged);
    }

    public virtual void Update(double Value, string ValueText, bool IsChanged = true)
    {
        if (IsTesting) { return; }

        // Conversions are bypassed during a test so the raw end and start points are shown.
        if (IsFuelLevelGauge && !IsTestRunning)
        {
            UpdateFuelLevel(Value, ValueText, IsChanged);
        }
        else if (IsTorqueGauge && !IsTestRunning)
        {
            UpdateTorque(Value, ValueText, IsChanged);
        }
        else
        {
            UpdateValue(Value, IsChanged);
            UpdateValueText(ValueText, IsChanged);
        }
    }

    public virtual bool UpdateValue(int Value, bool IsChanged = true)
    {
        return UpdateValue((double)Value, IsChanged);
    }

    /// <summary>
    /// In this class it only reports whether an update may proceed, refusing while the app is
    /// ending or in the background.
    /// </summary>
    public virtual bool UpdateValue(double Value, bool IsChanged = true)
    {
        if (App.IsEnding) { return false; }
        if (App.IsBackground) { return false; }

        return true;
    }

    public virtual bool UpdateValueText(string ValueText, bool IsChanged = true)
    {
        if (App.IsEnding) { return false; }
        if (App.IsBackground) { return false; }
        if (!ShowValueLabels) { return false; }
        // An unchanged value is skipped unless an alert is showing.
        if (!IsChanged && !IsShowingAlert) { return false; }

        bool Changed = ValueText != ValueLabel.Text;

        return true;
    }

    /// <summary>
    /// With ShowTorque on, the value is replaced by the vehicle's actual torque and its text is
    /// reformatted to Decimals places; otherwise both pass through.
    /// </summary>
    private void UpdateTorque(double Value, string ValueText, bool IsChanged = true)
    {
        if (ShowTorque)
        {
            Value = App.Vehicle.GetActualTorque(Value);
            ValueText = Helper.FormatNumber(Value, Decimals);
        }
        UpdateValue(Value, IsChanged);
        UpdateValueText(ValueText, IsChanged);
    }

    /// <summary>
    /// Diesel exhaust fluid gauges use that tank's capacity, all other fuel-level gauges the fuel
    /// tank's.
    /// </summary>
    private void UpdateFuelLevel(double Value, string ValueText, bool IsChanged = true)
    {
        double Capacity;
        if (GaugeType == BfVehicleDash.GaugeTypes.DefLevel)
        {
            Capacity = App.Vehicle.DefCapacity;
        }
        else
        {
            Capacity = App.Vehicle.FuelCapacity;
        }

        // A zero or unset capacity marks the value as unset while leaving the given text as is.
        if (Capacity == 0 || Capacity == App.ID.NotSet)
        {
            Value = App.ID.NotSet;
        }
        else if (Value != App.ID.NotSet && ShowVolume)
        {
            Value = (Value / 100) * Capacity;
            ValueText = Helper.FormatNumber(Value, Decimals);
        }

        UpdateValue(Value, IsChanged);
        UpdateValueText(ValueText, IsChanged);
    }

    /// <summary>
    /// These hooks are empty here and do nothing unless overridden.
    /// </summary>
    public virtual void UpdateTime(DateTime GaugeTime, bool IsDualTime = false, bool IsHomeTime = false)
    {
    }

    public virtual void UpdateTripMeter(double Distance, double FuelUsed, double FuelEconomy, int Decimals, bool IsChanged = true)
    {
    }

    public virtual void UpdateAlertIcon(bool IsGood, bool IsWarningAlert, bool IsDangerAlert, bool IsInitialStartup, bool IsChanged = true)
    {
    }

    public virtual void UpdateCruiseControl(bool IsCruiseActive, string CruiseState = "", string CruiseSpeed = "")
    {
    }

    public virtual void UpdateCruiseVisibility(bool IsCruiseOn, bool IsCruiseActive)
    {
    }

    public virtual void UpdateCompass(int Value, bool DoNotRotate = false)
    {
    }

    public virtual void GetTripMeterData(double Distance, double FuelUsed)
    {
    }
    #endregion Update

    #region Tests
    /// <summary>
    /// Linear gauges switch bar animation on for the sweep; the configured ShowAnimation is saved
    /// in IsAnimating and restored by StopTest.
    /// </summary>
    public virtual void Test()
    {
        if (IsLinearGauge)
        {
            IsAnimating = ShowAnimation;
            GaugeBar.EnableAnimation = true;
        }
        if (TestTimer == null)
        {
            TestTimer = new System.Threading.Timer(TestGaugeTimer);
        }

        IsTestRunning = true;
        TestGaugeMax = true;
        TestDelay = TestWait;

        // Multiplying by GaugeFactor undoes the division in the Gauge* values, so the test uses
        // the raw end and start points.
        TestEndPoint = (GaugeEndPoint * GaugeFactor);
        TestStartPoint = GaugeStartPoint * GaugeFactor;

        Helper.StartTimer(ref TestTimer, 0, TestDelay);
    }

    /// <summary>
    /// Test sets IsTestRunning, and TestGauge clears it after its final step; this loop polls every
    /// 100 milliseconds until then and stops the timer. Exceptions are swallowed.
    /// </summary>
    public async Task TestAsync()
    {
        try
        {
            IsTestRunning = false;
            Test();

            while (IsTestRunning)
            {
                await Helper.SleepAsync(100);
            }
            StopTest();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Clears IsTesting so outside updates are accepted again and stops the timer.
    /// </summary>
    public void StopTest()
    {
        IsTesting = false;
        Helper.StopTimer(ref TestTimer);
        if (IsLinearGauge)
        {
            GaugeBar.EnableAnimation = IsAnimating;
        }
    }

    /// <summary>
    /// Runs on a timer thread; the gauge step is sent to the main thread because it changes views.
    /// An ending app stops the test on the next tick.
    /// </summary>
    private void TestGaugeTimer(object obj)
    {
        if (App.IsEnding)
        {
            IsTestRunning = false;
        }

        if (IsTestRunning)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                TestGauge();
            });
        }
        else
        {
            StopTest();
        }
    }

    /// <summary>
    /// Steps through three ticks: end point, start point, then finish. IsTesting is cleared only
    /// around its own Update call so the guard in Update lets the test value through, then set
    /// again to block others.
    /// </summary>
    private void TestGauge()
    {
        if (TestGaugeMax)
        {
            IsTesting = false;
            if (IsCompass)
            {
                UpdateCompass((int)TestEndPoint);
            }
            else
            {
                Update(TestEndPoint, TestEndPoint.ToString());
            }

            // Compass gauges receive the test point as an integer heading rather than through
            // Update.
            IsTesting = true;
            TestGaugeMax = false;
            TestGaugeMin = true;
        }
        else if (TestGaugeMin)
        {
            IsTesting = false;
            if (IsCompass)
            {
                UpdateCompass((int)TestStartPoint);
            }
            else
            {
                Update(TestStartPoint, TestStartPoint.ToString());
            }

            IsTesting = true;
            TestGaugeMin = false;
        }
        else
        {
            // The last tick ends the run, which lets TestAsync's loop exit and makes the next
            // timer tick call StopTest.
            IsTesting = false;
            IsTestRunning = false;
        }
    }

    #endregion Tests

    #region Events
    /// <summary>
    /// Handlers re-raise the gesture with the layout's parent as sender rather than this view;
    /// nothing happens when no subscriber is attached.
    /// </summary>
    public void SingleTap_Clicked(object sender, EventArgs e)
    {
        if (SingleClick != null)
        {
            this.SingleClick(this._GaugeLayout.Parent, e);
        }
    }

    public void DoubleTap_Clicked(object sender, EventArgs e)
    {
        if (DoubleClick != null)
        {
            this.DoubleClick(this._GaugeLayout.Parent, e);
        }
    }
    public void PanGesture_Updated(object sender, PanUpdatedEventArgs e)
    {
        if (PanUpdate != null)
        {
            this.PanUpdate(this._GaugeLayout.Parent, e);
        }
    }
    #endregion Events
}
