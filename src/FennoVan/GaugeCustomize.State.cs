using static FennoVan.BfVehicleDash;

namespace FennoVan;

/// <summary>
/// The page state the GaugeCustomize pieces share: the gauges shown, the parameter being edited
/// and the page's working copy of its fields, the page flags, and the tokens and texts the page
/// builds its messages from.
/// </summary>
public partial class GaugeCustomize
{
	#region Gauges

	BfTextGauge TextGauge;
	BfCircularGauge CircularGauge;
	BfLinearGauge LinearGauge;
	/// <summary>
	/// The gauge shown on the page, whichever kind it is.
	/// </summary>
	Gauge DashGauge;
	/// <summary>
	/// The graphic gauge shown, circular or linear.
	/// </summary>
	Gauge GraphicGauge;

	/// <summary>
	/// The parameter being edited; the fields below are the page's working copy of it.
	/// </summary>
	GaugesParameter GaugesParameter;
	long GraphicGaugeId;
	long BackupGaugeId;
	GaugeTypes BackupGaugeType;
	App.FileDataContents FileData;
	AudioAlertsParms AudioAlertsParm;
	System.Threading.Timer ResizeImageTimer;
	int SelectionPickerSelectedIndex = -1;
	int GridSizeHorizontal;
	int GridSizeVertical;
	/// <summary>
	/// The range value being edited.
	/// </summary>
	double RangeValue = App.ID.NotSet;
	/// <summary>
	/// The X before a move, so a group moves by the same amount.
	/// </summary>
	double AbsoluteXY;

	#endregion

	#region Working copy of the gauge parameter

	double AbsoluteX;
	double AbsoluteY;
	bool AlertBackground;
	double BarWidth;
	bool CounterClockwise;
	int Decimals;
	double EndAngle;
	double EndPoint;
	double FrameHeight;
	double FrameMarginBottom;
	double FrameMarginLeft;
	double FrameMarginRight;
	double FrameMarginTop;
	double FrameWidth;
	double GaugeHeight;
	long GaugeId;
	double GaugePercent;
	GaugeTypes GaugeType = GaugeTypes.None;
	double GaugeWidth;
	double GoodRange;
	bool GradientBar;
	int GroupNo;
	double Interval;
	bool IsAdapterBuffer;
	bool IsAlertGauge;
	bool IsBackDrop;
	bool IsBehind;
	bool IsCircleGauge;
	bool IsCompass;
	bool IsCountDown;
	bool IsCounterGauge;
	bool IsFullTripMeter;
	bool IsGraphicTextGauge;
	bool IsLinearGauge;
	bool IsLocked;
	bool IsMetric;
	bool IsMetricGauge;
	bool IsResizeAR;
	bool IsSpeedometerGauge;
	bool IsTPMSGauge;
	bool IsTemplate;
	bool IsTimeGauge;
	bool IsTorqueGauge;
	bool IsTripMeter;
	double KnobRadius;
	int LandscapeFiller;
	double MapZoomLevel;
	double MarginBottom;
	double MarginLeft;
	double MarginMiddle;
	double MarginRight;
	double MarginTop;
	double MarkerPercent;
	bool MatchNeedleColor;
	FontAttributes NameFontAttribute;
	double NeedleLength;
	double NeedleThickness;
	int PortraitFiller;
	double RangeWidth;
	double RimWidth;
	bool RotateCompass;
	double ScaleLabelFontSize;
	bool ScaleOnTop;
	bool ShowDirection;
	bool ShowDrivingAlert;
	bool ShowECMFuelEconomy;
	bool ShowECMSpeed;
	bool ShowEndPoint;
	bool ShowHeading;
	bool ShowRim;
	bool ShowStartPoint;
	bool ShowTorque;
	bool ShowVisibleAlert;
	bool ShowVolume;
	bool SizeToGrid;
	bool SnapToGrid;
	double StartAngle;
	double StartPoint;
	double SubInterval;
	int TireNo;
	double TripMeterSetDistance;
	double TripMeterSetFuelUsed;
	FontAttributes ValueFontAttribute;
	bool VerticalOrientation;
	double ZOrder;

	#endregion

	#region Flags

	bool _IsTextGauge;
	bool _IsButtonGauge;
	bool _IsGraphicGauge;
	bool IsEditing;
	bool IsPageResuming;
	bool IsPickerInitializing;
	bool IsSelectingGauge;
	bool IgnoreEdits;
	bool IsAlertIconGauge;
	bool IsAlertIconTPMSGauge;
	bool IsBackDropResized;
	bool IsBackingUpGauge;
	bool IsBorderOnlyGauge;
	bool IsDemoMode;
	bool IsGraphicGaugeInDash;
	bool IsIconOnlyGauge;
	bool IsImageGauge;
	bool IsMapOnlyGauge;
	bool IsRestoringGauge;
	bool IsTextOnlyGauge;
	bool ShownMaxTorque;
	bool TextGaugesExists;
	bool ButtonGaugesExists;
	bool GraphicGaugesExists;
	bool TopAlignment;
	bool MiddleAlignment;
	bool BottomAlignment;
	bool LeftAlignment;
	bool CenterAlignment;
	bool RightAlignment;
	bool ShowTopBorder;
	bool ShowBottomBorder;
	bool ShowLeftBorder;
	bool ShowRightBorder;

	#endregion

	#region Defaults

	/// <summary>
	/// A rejected range entry; -999 is a blank one.
	/// </summary>
	const double InvalidRange = -99999;
	/// <summary>
	/// The size of each gauge while a graphic gauge and its text gauge show together.
	/// </summary>
	const double ShowBothGaugesPercent = 50;
	// The needle defaults of the gauge shown; a compass has its own.
	double KnobRadiusDefault = BfCircularGauge.KnobRadiusDefault;
	double NeedleLengthDefault = BfCircularGauge.NeedleLengthDefault;
	double NeedleThicknessDefault = BfCircularGauge.NeedleThicknessDefault;

	#endregion

	#region Tokens and alert texts

	const string BarWidthToken = "#BarWidth#";
	const string DayNightToken = "#DayNight#";
	const string FaultTPMSToken = "#FaultTPMS#";
	const string IconAlertFileNameToken = "#IconAlertFileName#";
	const string KnobRadiusToken = "#KnobRadius#";
	const string MaxValueToken = "#MaxValue#";
	const string MinValueToken = "#MinValue#";
	const string NameTextToken = "#NameText#";
	const string NeedleLengthToken = "#NeedleLength#";
	const string NeedleThicknessToken = "#NeedleThickness#";
	const string RangeAlertsToken = "#RangeAlerts#";
	const string RangeToken = "#Range#";
	const string RangeWidthToken = "#RangeWidth#";
	const string RimWidthToken = "#RimWidth#";
	const string ScaleLabelFontSizeToken = "#ScaleLabelFontSize#";
	const string SelectGaugeTypeToken = "#SelectGaugeType#";
	const string ShowAudioAlertToken = "#ShowAudioAlert#";

	string AudioAlertText = "";
	string FaultDangerAlertText = "";
	string FaultWarningAlertText = "";
	string RangeDangerHighAlertText = "";
	string RangeDangerLowAlertText = "";
	string RangeWarningHighAlertText = "";
	string RangeWarningLowAlertText = "";
	string RegenWarningAlertText = "";
	string RetarderWarningAlertText = "";
	string TPMSDangerAlertText = "";
	string TPMSWarningAlertText = "";

	#endregion
}
