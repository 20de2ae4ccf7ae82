/*
 * Builds and drives a round dial gauge on a Syncfusion SfRadialGauge, used as a dial, a plain
 * coloured circle, a fuel gauge, a tachometer or a compass. Create reads the inherited settings,
 * sets the side flags and GaugeRadius, then fills two stacked axes. CircularScale holds the rim,
 * the coloured bands, the needle and every text annotation, while TickScale repeats its geometry
 * to draw only ticks and scale labels. SetNameValuePosition uses the side flags and GaugeRadius to
 * place the name and value labels below the dial. Later readings arrive through UpdateValue,
 * UpdateValueText or UpdateCompass, which move the needle, recolour labels or rotate the whole
 * view.
 */
using Syncfusion.Maui.Gauges;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui;
using System;
using System.Threading.Tasks;

namespace FennoVan;

public class BfCircularGauge : Gauge
{
	private SfRadialGauge CircularGauge;

	public const double BaseWidth = 300.0;

	public const double BaseHeight = 300.0;

	/// <summary>
	/// Size limits are percentages of the 300 base size, so 13% gives the 39 of MinWidth and 200%
	/// gives the 600 of MaxWidth.
	/// </summary>
	public const double MinPercentSize = 13.0;

	public const double MaxPercentSize = 200.0;

	public const double RangeWidthDefault = 20.0;

	public const double RangeWidthMin = 1.0;

	public const double RangeWidthMax = 20.0;

	public const double RimWidthDefault = 5.0;

	public const double RimWidthMin = 1.0;

	public const double RimWidthMax = 20.0;

	public const double CircleStartAngle = 0.0;

	public const double CircleEndAngle = 360.0;

	public const double CompassStartAngle = 270.0;

	public const double CompassEndAngle = 270.0;

	public const double KnobRadiusMin = 0.0;

	public const double KnobRadiusMax = 100.0;

	public const double KnobRadiusDefault = 20.0;

	public const double NeedleLengthMin = 0.0;

	public const double NeedleLengthMax = 15.0;

	public const double NeedleLengthDefault = 8.0;

	public const double NeedleThicknessMin = 0.0;

	public const double NeedleThicknessMax = 100.0;

	public const double NeedleThicknessDefault = 14.0;

	public const double Compass_LabelFontSize = 26.0;

	public const double Compass_KnobRadiusDefault = 13.0;

	public const double Compass_NeedleLengthDefault = 5.0;

	public const double Compass_NeedleThicknessDefault = 24.0;

	private const double TopAngle = 270.0;

	private const double BottomAngle = 90.0;

	private const double MiddleAngle = 180.0;

	private const double DefaultAngle = 152.0;

	/// <summary>
	/// Which part of a circle the arc covers, set in Create and read by SetNameValuePosition and
	/// the fuel labels. Create only ever sets one of them to true and never resets them to false.
	/// </summary>
	private bool IsTopSide;

	private bool IsBottomSide;

	private bool IsLeftSide;

	private bool IsRightSide;

	/// <summary>
	/// Half of GaugeWidth, set in Create right after SetGaugeSize; SetNameValuePosition and the
	/// circle knob depend on it being current.
	/// </summary>
	private double GaugeRadius;

	public int AlertCount = 1;

	public bool IsRendering;

	public bool IsTachometerGauge;

	public int AlertTimeout;

	private const double LabelOffset = 2.0;

	/// <summary>
	/// Distance that ticks start in from the edge; it stays at 0 unless a rim is shown, and then
	/// equals RimWidth so ticks begin inside the rim.
	/// </summary>
	private double TickOffset;

	private const double TickWidth = 1.0;

	public const double MajorTickLength = 25.0;

	private const double MinorTickFactor = 0.83;

	private RadialAxis TickScale;

	private RadialAxis CircularScale;

	private GaugeAnnotation LabelAnnotation;

	/// <summary>
	/// Last heading given to UpdateCompass, used to spot a move across north.
	/// </summary>
	private int PrevCompassValue;

	public static double MinFontSize = BfTextGauge.MinFontSize;

	public static double MaxFontSize = BfTextGauge.MaxFontSize;

	/// <summary>
	/// Both indexes are put back to -1 at the start of every Create.
	/// </summary>
	private int CruiseControlIndex = -1;

	private int TransGearIndex = -1;

	public static double WidthFactor => 3.0;

	public static double HeightFactor => 3.0;

	public double MinWidth => 39.0;

	public double MaxWidth => 600.0;

	public double MinHeight => 39.0;

	public double MaxHeight => 600.0;

	/// <summary>
	/// True only for the 140 to 40 degree arc, which gets a fixed label angle and a larger
	/// tachometer note radius.
	/// </summary>
	public bool IsDefaultGauge
	{
		get
		{
			if (StartAngle == 140.0)
			{
				return EndAngle == 40.0;
			}
			return false;
		}
	}

	public BfCircularGauge()
	{
	}

	/// <summary>
	/// Rebuilds the whole gauge from scratch each call, so every collection it fills is cleared or
	/// created anew first. Order matters: SetGaugeSize must run before GaugeRadius, and
	/// CircularScale must exist before AddRange or AddAnnotation add to it.
	/// </summary>
	public override async Task Create(bool IgnoreImageText = false, bool IgnoreColors = false)
	{
		Microsoft.Maui.Controls.Label label = null;
		SetGaugeSize();
		GaugeRadius = GaugeWidth / 2.0;
		if (FrameWidth > 0.0)
		{
			base.WidthRequest = FrameWidth;
		}
		else
		{
			base.WidthRequest = GaugeWidth;
		}
		if (FrameHeight > 0.0)
		{
			base.HeightRequest = FrameHeight;
		}
		else
		{
			base.HeightRequest = GaugeHeight;
		}
		Value = 0.0;
		// The name label is shown only when the name is not empty and ShowName is set.
		ShowNameLabel = Name != "" && ShowName;
		base.BackgroundColor = GaugeBackgroundColor;
		TransGearIndex = -1;
		CruiseControlIndex = -1;
		IsFuelLevelGauge = BfVehicleDash.IsFuelGauge(GaugeType);
		IsTachometerGauge = GaugeType == BfVehicleDash.GaugeTypes.RPM;
		IsSpeedometerGauge = GaugeType == BfVehicleDash.GaugeTypes.Speedometer;
		if (IsCompass)
		{
			ShowNameLabel = false;
			ShowRanges = false;
		}
		if (IsCircle)
		{
			ShowLabels = false;
			ShowRanges = true;
		}
		// A 360 degree bound is treated as 0 for the side tests only; the axes still get the
		// unchanged StartAngle and EndAngle.
		double startAngle = StartAngle;
		double endAngle = EndAngle;
		if (startAngle == 360.0)
		{
			startAngle = 0.0;
		}
		if (endAngle == 360.0)
		{
			endAngle = 0.0;
		}
		// The side tests run in order and stop at the first match. For example 100 to 260 degrees
		// is left, 280 to 80 is right, and 180 to 0 fails both and is top; the default 140 to 40
		// matches none.
		IsLeftSide = startAngle >= 90.0 && startAngle < 270.0 && EndAngle > 90.0 && EndAngle <= 270.0;
		if (!IsLeftSide)
		{
			IsRightSide = startAngle >= 270.0 && startAngle <= 359.0 && endAngle <= 90.0;
			if (!IsRightSide)
			{
				IsTopSide = startAngle >= 170.0 && startAngle <= 360.0;
				if (!IsTopSide)
				{
					IsBottomSide = startAngle >= 0.0 && startAngle < 180.0 && startAngle < endAngle;
				}
			}
		}
		// On a simple dash, each explicit margin setting replaces the inherited margin only when
		// it is not NotSet.
		if (App.VehicleDash.Dash != null && App.VehicleDash.Data.IsSimpleDash)
		{
			if (MarginLeft != App.ID.NotSet)
			{
				LeftMargin = MarginLeft;
			}
			if (MarginRight != App.ID.NotSet)
			{
				RightMargin = MarginRight;
			}
			if (MarginTop != App.ID.NotSet)
			{
				TopMargin = MarginTop;
			}
			if (MarginBottom != App.ID.NotSet)
			{
				BottomMargin = MarginBottom;
			}
			base.Margin = new Thickness(LeftMargin, TopMargin, RightMargin, BottomMargin);
		}
		CircularScale = new RadialAxis
		{
			CanScaleToFit = false,
			RadiusFactor = 1.0,
			StartAngle = StartAngle,
			EndAngle = EndAngle,
			Minimum = GaugeStartPoint,
			Maximum = GaugeEndPoint
		};
		if (CounterClockwise)
		{
			CircularScale.IsInversed = true;
		}
		if (IsCircle)
		{
			CircularScale.StartAngle = 0.0;
			CircularScale.EndAngle = 360.0;
			CircularScale.ShowLastLabel = false;
		}
		CircularScale.ShowTicks = false;
		CircularScale.ShowLabels = false;
		CircularScale.Annotations.Clear();
		if (IsCompass)
		{
			ShowRim = true;
			RimWidth = 5.0;
		}
		if (ShowRim)
		{
			CircularScale.AxisLineStyle.Fill = RimColor;
			CircularScale.AxisLineStyle.Thickness = RimWidth;
		}
		else
		{
			CircularScale.AxisLineStyle.Fill = Colors.Transparent;
		}
		// TickScale copies the scale geometry but has a zero line thickness, so it adds only ticks
		// and labels on top of CircularScale, which hides both.
		TickScale = new RadialAxis
		{
			CanScaleToFit = CircularScale.CanScaleToFit,
			RadiusFactor = CircularScale.RadiusFactor,
			StartAngle = CircularScale.StartAngle,
			EndAngle = CircularScale.EndAngle,
			Minimum = CircularScale.Minimum,
			Maximum = CircularScale.Maximum,
			IsInversed = CircularScale.IsInversed,
			ShowLastLabel = CircularScale.ShowLastLabel
		};
		TickScale.AxisLineStyle.Fill = CircularScale.AxisLineStyle.Fill;
		TickScale.AxisLineStyle.Thickness = 0.0;
		if (ShowRim)
		{
			TickOffset = RimWidth;
		}
		TickScale.ShowTicks = ShowLabels;
		TickScale.Interval = GaugeInterval;
		TickScale.TickOffset = TickOffset;
		// Major ticks reach 1.75 band widths in from the edge, less the offset. With the default
		// RangeWidth 20 and a 5 rim this gives 35 - 5 = 30, or 36.75 - 5 = 31.75 on a fuel gauge.
		double majorTickLength = RangeWidth * 1.75;
		if (IsFuelLevelGauge)
		{
			majorTickLength *= 1.05;
		}
		TickScale.MajorTickStyle = new RadialTickStyle
		{
			Stroke = TickColor,
			StrokeThickness = 1.0,
			Length = majorTickLength - TickOffset
		};
		if (SubInterval > 0.0)
		{
			// Minor ticks fill the gaps between major ticks: an interval of 20 and a sub interval
			// of 5 give round(4) - 1 = 3 minor ticks.
			TickScale.MinorTicksPerInterval = (int)Math.Round(GaugeInterval / GaugeSubInterval) - 1;
			if (TickScale.MinorTicksPerInterval > 0)
			{
				TickScale.MinorTickStyle = new RadialTickStyle
				{
					Stroke = TickColor,
					StrokeThickness = 1.0,
					Length = RangeWidth - TickOffset
				};
			}
		}
		else
		{
			TickScale.MinorTicksPerInterval = 0;
		}
		// Compass and fuel gauges draw their own letter annotations below, so their numeric scale
		// labels are turned off.
		if (IsCompass || IsFuelLevelGauge)
		{
			TickScale.ShowLabels = false;
		}
		else
		{
			TickScale.ShowLabels = ShowLabels;
			TickScale.LabelOffset = 2.0;
			TickScale.ShowFirstLabel = ShowStartPoint;
			TickScale.ShowLastLabel = ShowEndPoint;
			TickScale.AxisLabelStyle.TextColor = LabelColor;
			TickScale.AxisLabelStyle.FontSize = ScaleLabelFontSize;
		}
		CircularScale.Pointers.Clear();
		Needle = new NeedlePointer
		{
			KnobSizeUnit = SizeUnit.Pixel
		};
		// A rotating compass shows a short fixed pointer over a large knob filled with the page
		// colour; with GaugeWidth 300 the knob radius is 300 / 6 = 50.
		if (RotateCompass)
		{
			Needle.Value = GaugeStartPoint;
			Needle.NeedleFill = TickColor;
			Needle.NeedleLength = 1.0;
			Needle.NeedleEndWidth = 2.0 * SizeFactor;
			Needle.KnobFill = App.CurrentPage.BackgroundColor;
			Needle.KnobRadius = GaugeWidth / 6.0;
			Needle.EnableAnimation = false;
		}
		else if (IsCircle)
		{
			Needle.NeedleLength = 0.0;
			Needle.NeedleEndWidth = 0.0;
			Needle.KnobFill = GoodColor;
			Needle.KnobRadius = GaugeRadius - CircularScale.AxisLineStyle.Thickness;
		}
		else
		{
			Needle.Value = GaugeStartPoint;
			Needle.NeedleFill = NeedleBarColor;
			// Needle settings are scaled down for the axis: at SizeFactor 1 a NeedleLength of 8
			// becomes 0.8 and a NeedleThickness of 14 becomes an end width of 7.
			Needle.NeedleLength = NeedleLength / (10.0 * SizeFactor);
			if (IsCompass)
			{
				Needle.NeedleEndWidth = KnobRadius * 2.0;
			}
			else
			{
				Needle.NeedleEndWidth = NeedleThickness * 0.5 * SizeFactor;
			}
			Needle.KnobFill = KnobColor;
			Needle.KnobRadius = KnobRadius;
			Needle.KnobStrokeThickness = 0.0;
			Needle.EnableAnimation = true;
			if (ShowTail)
			{
				Needle.TailFill = Needle.TailFill;
				Needle.TailLength = 0.4;
				Needle.TailWidth = 0.7;
			}
		}
		CircularScale.Pointers.Add(Needle);
		CircularScale.Ranges.Clear();
		if (IsCircle)
		{
			ShowRanges = false;
		}
		if (ShowRanges)
		{
			// The good band starts at the good range and ends at the first of warning low, warning
			// high, danger low and danger high, checked in that order, whose value is above
			// GoodRange; otherwise it runs to the end point.
			if (GoodRange != App.ID.NotSet)
			{
				CircularRange = new RadialRange
				{
					StartValue = GaugeGoodRange
				};
				if (WarningLowRange.Value > GoodRange)
				{
					CircularRange.EndValue = WarningLowRange.GaugeRange(GaugeType);
				}
				else if (WarningHighRange.Value > GoodRange)
				{
					CircularRange.EndValue = WarningHighRange.GaugeRange(GaugeType);
				}
				else if (DangerLowRange.Value > GoodRange)
				{
					CircularRange.EndValue = DangerLowRange.GaugeRange(GaugeType);
				}
				else if (DangerHighRange.Value > GoodRange)
				{
					CircularRange.EndValue = DangerHighRange.GaugeRange(GaugeType);
				}
				else
				{
					CircularRange.EndValue = GaugeEndPoint;
				}
				if (ShowGoodGreen)
				{
					CircularRange.Fill = GoodColor;
				}
				else
				{
					CircularRange.Fill = ScaleColor;
				}
				AddRange(CircularRange);
			}
			// Each warning or danger band starts at its own value and ends at the next boundary
			// found by the same kind of ordered checks, falling back to the gauge end point.
			if (WarningLowRange.Value != App.ID.NotSet)
			{
				CircularRange = new RadialRange
				{
					Fill = WarningColor,
					StartValue = WarningLowRange.GaugeRange(GaugeType)
				};
				if (WarningLowRange.Value < GoodRange)
				{
					CircularRange.EndValue = GaugeGoodRange;
				}
				else if (WarningLowRange.Value < DangerLowRange.Value)
				{
					CircularRange.EndValue = DangerLowRange.GaugeRange(GaugeType);
				}
				else if (WarningLowRange.Value < DangerHighRange.Value)
				{
					CircularRange.EndValue = DangerHighRange.GaugeRange(GaugeType);
				}
				else
				{
					CircularRange.EndValue = GaugeEndPoint;
				}
				AddRange(CircularRange);
			}
			if (WarningHighRange.Value != App.ID.NotSet)
			{
				CircularRange = new RadialRange
				{
					Fill = WarningColor,
					StartValue = WarningHighRange.GaugeRange(GaugeType)
				};
				if (WarningHighRange.Value < GoodRange)
				{
					CircularRange.EndValue = GaugeGoodRange;
				}
				else if (WarningHighRange.Value < DangerLowRange.Value)
				{
					CircularRange.EndValue = DangerLowRange.GaugeRange(GaugeType);
				}
				else if (WarningHighRange.Value < DangerHighRange.Value)
				{
					CircularRange.EndValue = DangerHighRange.GaugeRange(GaugeType);
				}
				else
				{
					CircularRange.EndValue = GaugeEndPoint;
				}
				AddRange(CircularRange);
			}
			if (DangerLowRange.Value != App.ID.NotSet)
			{
				CircularRange = new RadialRange
				{
					Fill = DangerColor,
					StartValue = DangerLowRange.GaugeRange(GaugeType)
				};
				if (DangerLowRange.Value < WarningLowRange.Value)
				{
					CircularRange.EndValue = WarningLowRange.GaugeRange(GaugeType);
				}
				else if (DangerLowRange.Value < GoodRange)
				{
					CircularRange.EndValue = GaugeGoodRange;
				}
				else
				{
					CircularRange.EndValue = GaugeEndPoint;
				}
				AddRange(CircularRange);
			}
			if (DangerHighRange.Value != App.ID.NotSet)
			{
				CircularRange = new RadialRange
				{
					Fill = DangerColor,
					StartValue = DangerHighRange.GaugeRange(GaugeType)
				};
				if (DangerHighRange.Value < WarningLowRange.Value)
				{
					CircularRange.EndValue = WarningLowRange.GaugeRange(GaugeType);
				}
				else if (DangerHighRange.Value < GoodRange)
				{
					CircularRange.EndValue = GaugeGoodRange;
				}
				else
				{
					CircularRange.EndValue = GaugeEndPoint;
				}
				AddRange(CircularRange);
			}
		}
		// These helpers lay out margins, the name and value labels and the borders;
		// SetNameValuePosition needs the side flags set above.
		SetAlignmentMargins();
		SetNameLabel();
		if (ShowValueLabels)
		{
			SetValueLabel(base.ValueLabel);
		}
		SetNameValuePosition();
		SetBorders();
		// The tachometer note goes at the top, 270 degrees, or at 90 degrees when the arc sits on
		// the bottom side, so it stays inside the open part of the dial.
		if (!IsCircle && IsTachometerGauge)
		{
			double noteRadiusFactor;
			if (IsDefaultGauge)
			{
				noteRadiusFactor = 0.45;
			}
			else
			{
				noteRadiusFactor = 0.35;
			}
			label = new Microsoft.Maui.Controls.Label
			{
				Text = "x100",
				TextColor = NameColor,
				FontSize = ScaleLabelFontSize,
				HorizontalTextAlignment = TextAlignment.Center
			};
			double angle;
			if (IsBottomSide)
			{
				angle = 90.0;
			}
			else
			{
				angle = 270.0;
			}
			AddAnnotation(angle, noteRadiusFactor, label, GaugeAlignment.Center, GaugeAlignment.Center);
		}
		if (!IsCircle && IsFuelLevelGauge && ShowLabels)
		{
			double letterFontSize = ScaleLabelFontSize;
			double fullRadiusFactor;
			double emptyRadiusFactor;
			double halfRadiusFactor;
			double endPoint = base.EndPoint;
			double startPoint = base.StartPoint;
			// With a start of 0 and an end of 100 the half mark is 50. It is then shifted by a
			// quarter of the font size on side-mounted arcs so that 1/2 does not overlap the band,
			// with E and F placed at different radii for the same reason.
			double halfMark = base.StartPoint + base.EndPoint / 2.0;
			double halfShift = letterFontSize / 4.0;
			if (IsLeftSide)
			{
				if (CounterClockwise)
				{
					fullRadiusFactor = 0.5;
					emptyRadiusFactor = 0.7;
					halfMark += halfShift;
				}
				else
				{
					fullRadiusFactor = 0.7;
					emptyRadiusFactor = 0.5;
					halfMark -= halfShift;
				}
				halfRadiusFactor = 0.6;
			}
			else if (IsRightSide)
			{
				if (CounterClockwise)
				{
					fullRadiusFactor = 0.7;
					emptyRadiusFactor = 0.5;
					halfMark -= halfShift;
				}
				else
				{
					fullRadiusFactor = 0.5;
					emptyRadiusFactor = 0.7;
					halfMark += halfShift;
				}
				halfRadiusFactor = 0.6;
			}
			else
			{
				fullRadiusFactor = 0.6;
				emptyRadiusFactor = 0.6;
				halfRadiusFactor = 0.5;
			}
			Microsoft.Maui.Controls.Label emptyLabel = new Microsoft.Maui.Controls.Label
			{
				FontSize = letterFontSize,
				TextColor = NameColor
			};
			emptyLabel.Text = "E";
			AddAnnotation(AnnotationDirection.AxisValue, startPoint, emptyRadiusFactor, GaugeAlignment.Far, GaugeAlignment.Near, emptyLabel);
			label = new Microsoft.Maui.Controls.Label
			{
				Text = "1/2",
				FontSize = letterFontSize,
				TextColor = NameColor
			};
			AddAnnotation(AnnotationDirection.AxisValue, halfMark, halfRadiusFactor, GaugeAlignment.Near, GaugeAlignment.Center, label);
			label = new Microsoft.Maui.Controls.Label
			{
				FontSize = letterFontSize,
				TextColor = NameColor
			};
			label.Text = "F";
			AddAnnotation(AnnotationDirection.AxisValue, endPoint, fullRadiusFactor, GaugeAlignment.Far, GaugeAlignment.Far, label);
		}
		// Eight headings are placed every 45 degrees, with 270 at the top of the axis, so N sits
		// at the top. A rotating compass draws N in bold red at 31.2, which is 1.2 times the 26
		// default size.
		if (IsCompass)
		{
			AddCompassLabel("E", 0.0);
			AddCompassLabel("SE", 45.0);
			AddCompassLabel("S", 90.0);
			AddCompassLabel("SW", 135.0);
			AddCompassLabel("W", 180.0);
			AddCompassLabel("NW", 225.0);
			if (RotateCompass)
			{
				AddCompassLabel("N", 270.0, Colors.Red, FontAttributes.Bold, 31.2);
			}
			else
			{
				AddCompassLabel("N", 270.0);
			}
			AddCompassLabel("NE", 315.0);
			if (ShowValueLabels)
			{
				SetValueLabel(base.ValueLabel);
				base.ValueLabel.WidthRequest = GaugeWidth;
			}
		}
		CircularGauge = new SfRadialGauge();
		CircularGauge.Axes.Clear();
		// A circle gauge gets only CircularScale, so no ticks or scale labels appear.
		if (IsCircle)
		{
			CircularGauge.Axes.Add(CircularScale);
		}
		else
		{
			CircularGauge.Axes.Add(CircularScale);
			CircularGauge.Axes.Add(TickScale);
		}
		base.GraphicContent = CircularGauge;
		SetGauge();
		CircularGauge.WidthRequest = GaugeWidth;
		CircularGauge.HeightRequest = GaugeHeight;
		// The first update passes RotateCompass as DoNotRotate, so a rotating compass snaps to its
		// start heading without animation.
		UpdateGauge(StartPoint, StartPoint.ToString(), RotateCompass);
	}

	public void SetGaugeSize()
	{
		// The dial is always square; SizeFactor 0.5 gives 150 by 150.
		GaugeWidth = 300.0 * SizeFactor;
		GaugeHeight = GaugeWidth;
	}

	/// <summary>
	/// Works out where the name and value labels sit below the dial and grows the frame height when
	/// they would overhang. It picks an angle on the rim from the side flags, lifts the labels by
	/// the dial gap at that angle, and then adjusts for the overlap between the name and value
	/// rows, the middle margin and the bottom margin.
	/// </summary>
	private void SetNameValuePosition()
	{
		double labelAngle;
		double dialGap;
		double topMargin = TopMargin;
		double nameValueHeight = GetNameValueHeight();
		double knobRadius = KnobRadius;
		if (IsDefaultGauge)
		{
			labelAngle = 152.0;
		}
		else if (IsLeftSide)
		{
			// For a left-side arc the label angle mirrors the start angle, and the right margin
			// takes the radius so the labels stay next to the drawn half.
			labelAngle = 180.0 - StartAngle;
			RightMargin = GaugeRadius;
		}
		else if (IsRightSide)
		{
			labelAngle = EndAngle;
			LeftMargin = GaugeRadius;
		}
		else if (IsTopSide)
		{
			labelAngle = 180.0;
			topMargin += knobRadius;
		}
		else if (IsBottomSide)
		{
			labelAngle = 180.0;
			topMargin -= nameValueHeight + knobRadius / 2.0;
		}
		else
		{
			labelAngle = Math.Min(StartAngle, 180.0 - EndAngle);
		}
		double labelRadians = labelAngle * (Math.PI / 180.0);
		// This is the gap between the point at angle labelAngle on the circle and the bottom of the
		// dial, R - R·sin(a). With radius 150 and the default 152°, sin ≈ 0.469, so the gap is
		// about 79.6. The labels are moved up by that amount.
		dialGap = 0.0 - (GaugeRadius * Math.Sin(labelRadians) - GaugeRadius);
		topMargin -= dialGap;
		InternalFrameHeight = GaugeHeight;
		// If the label block would end below the dial, the frame grows by the excess before
		// HeightRequest is set.
		double overhang = topMargin + nameValueHeight - BottomMargin;
		if (overhang > 0.0)
		{
			InternalFrameHeight += overhang;
		}
		base.HeightRequest = GetFrameHeight(InternalFrameHeight);
		if (IsCompass)
		{
			return;
		}
		if (ShowNameLabel && ShowValueLabels)
		{
			// The value row is pulled up by a quarter of the name font size, for example 6 for
			// size 24, but never more than 60.
			double rowOverlap = NameLabel.FontSize / 4.0;
			if (rowOverlap > 60.0)
			{
				rowOverlap = 60.0;
			}
			ContentLabelsGrid.RowSpacing = 0.0 - rowOverlap;
			topMargin += rowOverlap;
		}
		if (ShowNameLabel && MiddleMargin != 0.0)
		{
			ContentLabelsGrid.RowSpacing += MiddleMargin;
			topMargin -= MiddleMargin;
		}
		if (BottomMargin > 0.0)
		{
			// A bottom margin is moved into the top margin, corrected by the knob radius, and then
			// cleared so it is not applied twice.
			topMargin -= BottomMargin - knobRadius;
			BottomMargin = 0.0;
		}
		ContentLabelsGrid.Margin = new Thickness(LeftMargin, topMargin, RightMargin, BottomMargin);
	}

	/// <summary>
	/// Compass letters are scaled by SizeFactor and sit at 0.7 of the radius, centred on their
	/// angle; LabelColor is used when no colour is given.
	/// </summary>
	private void AddCompassLabel(string Heading, double Angle, Color TextColor = null, FontAttributes TextFont = FontAttributes.None, double FontSize = 26.0)
	{
		Microsoft.Maui.Controls.Label label = new Microsoft.Maui.Controls.Label
		{
			Text = Heading,
			FontAttributes = TextFont,
			FontSize = FontSize * SizeFactor
		};
		if (TextColor != null)
		{
			label.TextColor = TextColor;
		}
		else
		{
			label.TextColor = LabelColor;
		}
		double offset = 0.7;
		AddAnnotation(Angle, offset, label, GaugeAlignment.Center, GaugeAlignment.Center);
	}

	private void AddRange(RadialRange CircularRange)
	{
		// With a rim, each band is narrowed by the rim width and offset by it, so the default 20
		// width becomes a 15 band just inside a 5 rim.
		double bandWidth = RangeWidth;
		if (ShowRim)
		{
			bandWidth -= RimWidth;
			CircularRange.RangeOffset = RimWidth;
		}
		CircularRange.StartWidth = bandWidth;
		CircularRange.EndWidth = bandWidth;
		CircularScale.Ranges.Add(CircularRange);
	}

	private void AddAnnotation(double Angle, double Offset, Microsoft.Maui.Controls.View ContentView, GaugeAlignment AlignmentVertical = GaugeAlignment.Center, GaugeAlignment AlignmentHorizontal = GaugeAlignment.Center)
	{
		AddAnnotation(AnnotationDirection.Angle, Angle, Offset, AlignmentVertical, AlignmentHorizontal, ContentView);
	}

	/// <summary>
	/// LabelAnnotation holds only the most recently added annotation; each call adds a new one to
	/// CircularScale.
	/// </summary>
	private void AddAnnotation(AnnotationDirection Direction, double Value, double Offset, GaugeAlignment AlignmentVertical, GaugeAlignment AlignmentHorizontal, Microsoft.Maui.Controls.View ContentView)
	{
		LabelAnnotation = new GaugeAnnotation
		{
			DirectionUnit = Direction,
			DirectionValue = Value,
			PositionFactor = Offset,
			VerticalAlignment = AlignmentVertical,
			HorizontalAlignment = AlignmentHorizontal,
			Content = ContentView
		};
		CircularScale.Annotations.Add(LabelAnnotation);
	}

	/// <summary>
	/// The needle is held to the start and end points, so 9000 on an 8000 end point draws at 8000,
	/// then scaled by GaugeFactor. Value itself keeps the reading as given, not the held one. With
	/// IsChanged false only Value is stored, and a compass stops once its needle has moved.
	/// </summary>
	public override bool UpdateValue(double Value, bool IsChanged = true)
	{
		if (!base.UpdateValue(Value, IsChanged))
		{
			return false;
		}
		double needleValue = Value;
		if (Value > base.EndPoint)
		{
			needleValue = base.EndPoint;
		}
		else if (Value < base.StartPoint)
		{
			needleValue = base.StartPoint;
		}
		this.Value = Value;
		if (!IsChanged)
		{
			return true;
		}
		try
		{
			if (!IsCircle)
			{
				Needle.Value = needleValue / GaugeFactor;
			}
			if (IsCompass)
			{
				return true;
			}
			if (MatchNeedleColor && !IsCircle)
			{
				base.ValueLabelColor = Controls.BrushColor(Needle.NeedleFill);
			}
			else
			{
				base.ValueLabelColor = ValueColor;
			}
			if (!ShowValueLabels && !IsCircle)
			{
				return true;
			}
			// A NotSet reading paints the value label and a circle's knob in the
			// data-not-available colour. Range alerts are checked only for real readings.
			if (Value == App.ID.NotSet)
			{
				if (ShowValueLabels)
				{
					base.ValueLabel.TextColor = App.Colors.DataNA;
				}
				if (IsCircle)
				{
					Needle.KnobFill = App.Colors.DataNA;
				}
			}
			else
			{
				if (ShowValueLabels)
				{
					base.ValueLabel.TextColor = base.ValueLabelColor;
				}
				if (IsCircle)
				{
					Needle.KnobFill = GoodColor;
				}
				if (IsShowAlert)
				{
					CheckRangeAlerts(Value);
				}
			}
			return true;
		}
		catch (Exception e)
		{
			EventLog.LogMessage("CircularGauge UpdateValue - Gauge=" + GaugeType.ToString(), e, Helper.GetMethodTrace());
			return false;
		}
	}

	public override bool UpdateValueText(string ValueText, bool IsChanged = true)
	{
		if (!base.UpdateValueText(ValueText, IsChanged))
		{
			return false;
		}
		// Any text that starts with the not-available marker is reduced to exactly that marker, so
		// no unit is appended to it below.
		if (ValueText.StartsWith(App.Settings.Data.NotAvailable))
		{
			ValueText = App.Settings.Data.NotAvailable;
			base.ValueLabel.TextColor = App.Colors.DataNA;
		}
		if (ShowUM && ValueText != App.Settings.Data.NotAvailable)
		{
			ValueText += App.VehicleDash.GetUM(GaugeType, IsMetric, ShowTorque, ShowVolume);
		}
		base.ValueLabel.Text = ValueText;
		this.ValueText = ValueText;
		return true;
	}

	/// <summary>
	/// Either turns the whole view to the heading or moves the value label, then writes the heading
	/// text. TopMargin starts from MarginTop on each call and is then shifted.
	/// </summary>
	public override void UpdateCompass(int Value, bool DoNotRotate = false)
	{
		if (App.IsBackground)
		{
			return;
		}
		TopMargin = MarginTop;
		// With GaugeHeight 300 and a 24 font, the offset is -(150 + 12) - 6 = -168.
		double valueOffset = 0.0 - (GaugeHeight * 0.5 + ValueLabel.FontSize / 2.0);
		valueOffset -= ValueLabel.FontSize / 4.0;
		// noHeading means there is no usable heading: no GPS, no compass and not demo mode, or the GPS
		// compass reports "NA". The dial then rests at 360 and the label shows -1 instead of a
		// reading.
		bool noHeading = !App.GPS.IsAvailable && !App.Compass.IsAvailable && !App.IsDemoMode;
		if (App.Settings.Data.UseGPSCompass && App.GPS.Direction(Value) == "NA")
		{
			noHeading = true;
		}
		try
		{
			if (RotateCompass)
			{
				uint rotateLength = 0u;
				// The view turns opposite to the heading, so a heading of 90 rotates it to 270 and
				// the given heading ends up at the top.
				double rotation = 360 - Value;
				if (IsTestRunning)
				{
					rotateLength = 1000u;
				}
				else
				{
					if (noHeading)
					{
						rotation = 360.0;
					}
					else
					{
						rotation = 360 - Value;
					}
					// A move across north, such as 350 to 5, would animate from 10 to 355 degrees,
					// almost a full turn the long way round, so the view jumps instead.
					if ((PrevCompassValue < 90 && Value > 270) || (PrevCompassValue > 270 && Value < 90))
					{
						DoNotRotate = true;
					}
					if (DoNotRotate)
					{
						rotateLength = 0u;
					}
					else
					{
						rotateLength = 500u;
					}
				}
				this.RotateTo(rotation, rotateLength);
				if (!IsTestRunning && !noHeading)
				{
					UpdateValue(Value);
				}
				PrevCompassValue = Value;
				TopMargin += valueOffset;
				if (BottomMargin != 0.0)
				{
					TopMargin -= BottomMargin;
				}
			}
			else
			{
				if (IsTestRunning || !noHeading)
				{
					UpdateValue(Value);
				}
				if (!IsTestRunning)
				{
					double valueShift = ValueLabel.FontSize / 2.0 + KnobRadius / 2.0;
					// Without rotation, headings in the northern half or no heading push the label
					// down by half the font plus half the knob; other headings reset the margin
					// and push it up instead.
					if ((Value > 270 || Value < 90) || noHeading)
					{
						TopMargin += valueOffset + valueShift;
					}
					else
					{
						TopMargin = 0.0;
						TopMargin += valueOffset - valueShift;
						if (BottomMargin != 0.0)
						{
							TopMargin -= BottomMargin;
						}
					}
				}
			}
			if (!ShowValueLabels)
			{
				return;
			}
			if (IsTestRunning)
			{
				ValueLabel.IsVisible = false;
				return;
			}
			ValueLabel.IsVisible = true;
			// With no heading the label shows -1 instead of a stale reading.
			if (!IsTestRunning & noHeading)
			{
				Value = -1;
			}
			if (ShowHeading)
			{
				ValueLabel.Text = Helper.FormatNumber(Value, AddSeparators: false);
			}
			else
			{
				ValueLabel.Text = App.GPS.Direction(Value);
			}
			ValueLabel.TextColor = base.ValueLabelColor;
			ContentLabelsGrid.Margin = new Thickness(LeftMargin, TopMargin, RightMargin, BottomMargin);
		}
		catch (Exception e)
		{
			EventLog.LogMessage("Gauge UpdateCompass", e, Helper.GetMethodTrace());
		}
	}

	/// <summary>
	/// Sends compass gauges to UpdateCompass with the heading cut to an int; all others go to the
	/// base Update.
	/// </summary>
	private void UpdateGauge(double Value, string ValueText, bool DoNotRotate = false)
	{
		if (IsCompass)
		{
			UpdateCompass((int)Value, DoNotRotate);
		}
		else
		{
			Update(Value, ValueText);
		}
	}
}
