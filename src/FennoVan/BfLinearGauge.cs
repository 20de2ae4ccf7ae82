/*
 * Draws a reading as a bar on a straight Syncfusion SfLinearGauge scale, horizontal or vertical.
 * Create must run first: it sizes the view, builds the scale, the bar pointer and the coloured
 * bands, sets up the labels and borders through the base, and then shows StartPoint. Later
 * readings pass through Update into UpdateValue, which moves the bar and picks the value colour,
 * and UpdateValueText, which sets the label text. LinearGauge and GaugeBar are the state that
 * building and updating share, and both stay null until Create has run.
 */
using Syncfusion.Maui.Gauges;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Threading.Tasks;

namespace FennoVan;

public class BfLinearGauge : Gauge
{
	/// <summary>
	/// Null until Create runs; UpdateValue checks it before reading its ranges.
	/// </summary>
	public SfLinearGauge LinearGauge;

	/// <summary>
	/// Size at a SizeFactor of 1; SetGaugeSize scales both values and swaps them for a vertical
	/// gauge.
	/// </summary>
	public const double BaseWidth = 300.0;

	public const double BaseHeight = 60.0;

	/// <summary>
	/// The most room the gauge takes along its scale, at the largest size (200%).
	/// </summary>
	public double MaxHeight => 600.0;

	/// <summary>
	/// Nothing is built here; the control exists only after Create.
	/// </summary>
	public BfLinearGauge()
	{
	}

	/// <summary>
	/// Builds the bar scale: the scale, a bar pointer for the value, the coloured bands, then the
	/// name and value labels under it, in the manner of the circular gauge.
	/// </summary>
	public override async Task Create(bool IgnoreImageText = false, bool IgnoreColors = false)
	{
		// Must run before the size requests, which read GaugeWidth when no frame width is set.
		SetGaugeSize();
		// A stored frame size wins over the computed one; with no frame height the height is left
		// to the layout.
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
			base.HeightRequest = Const.LayoutAutoSize;
		}
		// Cleared so that the first Update at the end starts from a fresh value.
		Value = 0.0;
		// The name label appears only when a name exists and ShowName is set.
		ShowNameLabel = Name != "" && ShowName;
		base.BackgroundColor = GaugeBackgroundColor;
		IsFuelLevelGauge = BfVehicleDash.IsFuelGauge(GaugeType);
		// CounterClockwise reverses the direction of the scale here, and ticks are shown only
		// together with the labels.
		LinearGauge = new SfLinearGauge
		{
			Minimum = GaugeStartPoint,
			Maximum = GaugeEndPoint,
			Interval = GaugeInterval,
			Orientation = VerticalOrientation ? GaugeOrientation.Vertical : GaugeOrientation.Horizontal,
			IsInversed = CounterClockwise,
			ShowTicks = ShowLabels,
			ShowLabels = ShowLabels
		};
		// As on the circular gauge: the minor ticks between two major ticks, Interval 20 with
		// sub-interval 5 gives 3.
		if (SubInterval > 0.0 && GaugeSubInterval > 0.0)
		{
			LinearGauge.MinorTicksPerInterval = Math.Max(0, (int)Math.Round(GaugeInterval / GaugeSubInterval) - 1);
		}
		LinearGauge.LabelStyle.TextColor = LabelColor;
		LinearGauge.LabelStyle.FontSize = ScaleLabelFontSize;
		LinearGauge.LineStyle.Fill = ScaleColor;
		// The scale line and the bar both use BarWidth times SizeFactor, so the bar covers the
		// line exactly.
		LinearGauge.LineStyle.Thickness = BarWidth * SizeFactor;
		// Starts at GaugeStartPoint; EnableAnimation makes the bar slide to each new value.
		GaugeBar = new BarPointer
		{
			Value = GaugeStartPoint,
			Fill = NeedleBarColor,
			PointerSize = BarWidth * SizeFactor,
			EnableAnimation = true
		};
		// The bar is the only pointer, and UpdateValue moves it through GaugeBar.
		LinearGauge.BarPointers.Add(GaugeBar);
		LinearGauge.Ranges.Clear();
		if (ShowRanges)
		{
			AddRanges();
		}
		// Margins, name label, value label and borders are set before GraphicContent is assigned,
		// and SetGauge then runs on the finished content.
		SetAlignmentMargins();
		SetNameLabel();
		if (ShowValueLabels)
		{
			SetValueLabel(base.ValueLabel);
		}
		SetBorders();
		base.GraphicContent = LinearGauge;
		SetGauge();
		// The explicit size is set after SetGauge, so this is the size the control ends up
		// requesting.
		LinearGauge.WidthRequest = GaugeWidth;
		LinearGauge.HeightRequest = GaugeHeight;
		// Shows StartPoint as the first reading, so the bar starts at the low end of the scale.
		Update(StartPoint, StartPoint.ToString());
	}

	public void SetGaugeSize()
	{
		// Example: a SizeFactor of 1.5 gives 450 by 90, and a vertical gauge then gets 90 by 450.
		GaugeWidth = BaseWidth * SizeFactor;
		GaugeHeight = BaseHeight * SizeFactor;
		if (VerticalOrientation)
		{
			(GaugeWidth, GaugeHeight) = (GaugeHeight, GaugeWidth);
		}
	}

	/// <summary>
	/// The bands follow the circular gauge's rules: -999 marks an unset boundary, and each band
	/// runs from its start to the next configured boundary above it or to the end of the scale.
	/// </summary>
	private void AddRanges()
	{
		// Example: GoodRange 0, warning low 180, danger high 220, the rest unset. The good band
		// runs to the warning-low boundary. The warning band runs from there to the danger-high
		// boundary, because 180 is not below 0 or below the unset danger low, but it is below 220.
		// The danger band runs on to GaugeEndPoint.
		if (GoodRange != App.ID.NotSet)
		{
			double EndValue;
			// The good band ends at the first of the warning-low, warning-high, danger-low and
			// danger-high boundaries, taken in that order, whose raw value lies above GoodRange.
			if (WarningLowRange.Value > GoodRange) EndValue = WarningLowRange.GaugeRange(GaugeType);
			else if (WarningHighRange.Value > GoodRange) EndValue = WarningHighRange.GaugeRange(GaugeType);
			else if (DangerLowRange.Value > GoodRange) EndValue = DangerLowRange.GaugeRange(GaugeType);
			else if (DangerHighRange.Value > GoodRange) EndValue = DangerHighRange.GaugeRange(GaugeType);
			else EndValue = GaugeEndPoint;
			// Without ShowGoodGreen the good band takes the scale colour.
			AddRange(GaugeGoodRange, EndValue, ShowGoodGreen ? GoodColor : ScaleColor);
		}
		// A warning band ends at the good start when it lies below it, else at the next danger
		// boundary above it, else at the end of the scale.
		if (WarningLowRange.Value != App.ID.NotSet)
		{
			double EndValue;
			if (WarningLowRange.Value < GoodRange) EndValue = GaugeGoodRange;
			else if (WarningLowRange.Value < DangerLowRange.Value) EndValue = DangerLowRange.GaugeRange(GaugeType);
			else if (WarningLowRange.Value < DangerHighRange.Value) EndValue = DangerHighRange.GaugeRange(GaugeType);
			else EndValue = GaugeEndPoint;
			AddRange(WarningLowRange.GaugeRange(GaugeType), EndValue, WarningColor);
		}
		if (WarningHighRange.Value != App.ID.NotSet)
		{
			double EndValue;
			if (WarningHighRange.Value < GoodRange) EndValue = GaugeGoodRange;
			else if (WarningHighRange.Value < DangerLowRange.Value) EndValue = DangerLowRange.GaugeRange(GaugeType);
			else if (WarningHighRange.Value < DangerHighRange.Value) EndValue = DangerHighRange.GaugeRange(GaugeType);
			else EndValue = GaugeEndPoint;
			AddRange(WarningHighRange.GaugeRange(GaugeType), EndValue, WarningColor);
		}
		// A danger band can end only at the warning-low boundary, the good start or the end of the
		// scale, never at the warning-high boundary.
		if (DangerLowRange.Value != App.ID.NotSet)
		{
			double EndValue;
			if (DangerLowRange.Value < WarningLowRange.Value) EndValue = WarningLowRange.GaugeRange(GaugeType);
			else if (DangerLowRange.Value < GoodRange) EndValue = GaugeGoodRange;
			else EndValue = GaugeEndPoint;
			AddRange(DangerLowRange.GaugeRange(GaugeType), EndValue, DangerColor);
		}
		if (DangerHighRange.Value != App.ID.NotSet)
		{
			double EndValue;
			if (DangerHighRange.Value < WarningLowRange.Value) EndValue = WarningLowRange.GaugeRange(GaugeType);
			else if (DangerHighRange.Value < GoodRange) EndValue = GaugeGoodRange;
			else EndValue = GaugeEndPoint;
			AddRange(DangerHighRange.GaugeRange(GaugeType), EndValue, DangerColor);
		}
	}

	/// <summary>
	/// Start and end widths match, so each band has a constant width; RangeWidth is not multiplied
	/// by SizeFactor, unlike the bar.
	/// </summary>
	private void AddRange(double StartValue, double EndValue, Color RangeColor)
	{
		LinearGauge.Ranges.Add(new LinearRange
		{
			StartValue = StartValue,
			EndValue = EndValue,
			Fill = RangeColor,
			StartWidth = RangeWidth,
			EndWidth = RangeWidth
		});
	}

	/// <summary>
	/// Passes straight to the base; the linear-gauge work happens in the UpdateValue and
	/// UpdateValueText overrides.
	/// </summary>
	public override void Update(double Value, string ValueText, bool IsChanged = true)
	{
		base.Update(Value, ValueText, IsChanged);
	}

	public override bool UpdateValue(double Value, bool IsChanged = true)
	{
		// A false from the base stops the update and is passed on.
		if (!base.UpdateValue(Value, IsChanged))
		{
			return false;
		}
		// Only the bar is clamped to the scale; Value keeps the raw reading for the labels and
		// range alerts.
		double BarValue = Value;
		// Example: on a scale of 0 to 120, a reading of 130 stops the bar at 120, while Value and
		// the label keep 130.
		if (Value > base.EndPoint)
		{
			BarValue = base.EndPoint;
		}
		else if (Value < base.StartPoint)
		{
			BarValue = base.StartPoint;
		}
		this.Value = Value;
		// With IsChanged false only Value is stored; the bar, colours and label stay as they were.
		if (!IsChanged)
		{
			return true;
		}
		try
		{
			if (GaugeBar != null)
			{
				// The bar and the bands are in scale units, so the clamped reading is divided by
				// GaugeFactor here and in the band test below.
				GaugeBar.Value = BarValue / GaugeFactor;
			}
			// With MatchNeedleColor the value takes the colour of the band the bar ends in.
			if (MatchNeedleColor && LinearGauge != null)
			{
				base.ValueLabelColor = ValueColor;
				// Bands are checked in the order AddRanges added them, so where bands overlap the
				// last match wins: danger over warning over good. A value outside every band keeps
				// ValueColor.
				foreach (LinearRange Range in LinearGauge.Ranges)
				{
					if (BarValue / GaugeFactor >= Range.StartValue && BarValue / GaugeFactor <= Range.EndValue)
						base.ValueLabelColor = Controls.BrushColor(Range.Fill);
				}
			}
			else
			{
				base.ValueLabelColor = ValueColor;
			}
			if (!ShowValueLabels)
			{
				return true;
			}
			// An unset reading is greyed and skips the alert check.
			if (Value == App.ID.NotSet)
			{
				base.ValueLabel.TextColor = App.Colors.DataNA;
			}
			else
			{
				base.ValueLabel.TextColor = base.ValueLabelColor;
				// Alerts test the raw reading, not the clamped bar value.
				if (IsShowAlert)
				{
					CheckRangeAlerts(Value);
				}
			}
			return true;
		}
		catch (Exception e)
		{
			// Any failure is logged with the gauge type and reported as false.
			EventLog.LogMessage("LinearGauge UpdateValue - Gauge=" + GaugeType.ToString(), e, Helper.GetMethodTrace());
			return false;
		}
	}

	public override bool UpdateValueText(string ValueText, bool IsChanged = true)
	{
		if (!base.UpdateValueText(ValueText, IsChanged))
		{
			return false;
		}
		// Any text that begins with the not-available marker is cut down to the marker alone,
		// greyed, and given no unit.
		if (ValueText.StartsWith(App.Settings.Data.NotAvailable))
		{
			ValueText = App.Settings.Data.NotAvailable;
			base.ValueLabel.TextColor = App.Colors.DataNA;
		}
		if (ShowUM && ValueText != App.Settings.Data.NotAvailable)
		{
			ValueText += App.VehicleDash.GetUM(GaugeType, IsMetric, ShowTorque, ShowVolume);
		}
		// The label and the stored ValueText both get the final text, unit included.
		base.ValueLabel.Text = ValueText;
		this.ValueText = ValueText;
		return true;
	}
}
