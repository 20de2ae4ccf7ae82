using System.Threading;
#if Android
using Microsoft.Maui.Platform;
#elif iOS
#elif WINDOWS
#endif

using static FennoVan.BfVehicleDash;

namespace FennoVan;

public partial class GaugeCustomize : BasePage, IQueryAttributable
{
	private void SetImageButtons()
	{
		string GaugeImage;

		if (IsAlertIconGauge) GaugeImage = Language.Base.Gauges_Customize_Images;
		else GaugeImage = Language.Base.Gauges_Customize_Image;

		if (IsBrowsingDayImage) DayImageButton.Text = Language.Base.Gauges_Customize_BrowseImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Day) + GaugeImage;
		else DayImageButton.Text = Language.Base.Gauges_Customize_RemoveImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Day) + Language.Base.Gauges_Customize_Image;

		if (IsBrowsingNightImage) NightImageButton.Text = Language.Base.Gauges_Customize_BrowseImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Night) + GaugeImage;
		else NightImageButton.Text = Language.Base.Gauges_Customize_RemoveImageButton.Replace(DayNightToken, Language.Base.Gauges_Customize_Night) + Language.Base.Gauges_Customize_Image;
	}

	private void SetGaugePicker()
	{
		if (GaugesParameter.IsTextGauge) SetTextGaugePicker();
		else if (GaugesParameter.IsButtonGauge) SetButtonGaugePicker();
		else if (GaugesParameter.IsGraphicGauge) SetGraphicGaugePicker();
	}
		

	private void SetTextGaugePicker()
	{
		IsPickerInitializing = true;
		TextGaugeLists.Clear();
		TextGaugeSelectionPicker.Clear();

		for (int i = 0; i < TypeParameters.Count; i++)
		{
			var Gauge = TypeParameters[i];

			if (Gauge.IsTextGauge)	
			{
				var GaugeList = new GaugeList();
				GaugeList.Index = i;
				GaugeList.GaugeId = Gauge.GaugeId;
				GaugeList.GaugeType = Gauge.GaugeType;
				GaugeList.GaugeName = App.VehicleDash.GetGaugeName(Gauge);
				TextGaugeLists.Add(GaugeList);
				TextGaugeSelectionPicker.Add(GaugeList.GaugeName + new string('\0', i));
			}
		}

		TextGaugeSelectionPicker.SelectedIndex = SelectedTextGaugeIndex;
		IsPickerInitializing = false;
	}

	private void SetButtonGaugePicker()
	{
		IsPickerInitializing = true;
		ButtonGaugeLists.Clear();
		ButtonGaugeSelectionPicker.Clear();

		for (int i = 0; i < TypeParameters.Count; i++)
		{
			var Gauge = TypeParameters[i];

			if (Gauge.IsButtonGauge)	
			{
				var GaugeList = new GaugeList();
				GaugeList.Index = i;
				GaugeList.GaugeId = Gauge.GaugeId;
				GaugeList.GaugeType = Gauge.GaugeType;
				GaugeList.GaugeName = App.VehicleDash.GetGaugeName(Gauge);
				ButtonGaugeLists.Add(GaugeList);
				ButtonGaugeSelectionPicker.Add(GaugeList.GaugeName + new string('\0', i));
			}
		}

		ButtonGaugeSelectionPicker.SelectedIndex = SelectedButtonGaugeIndex;
		IsPickerInitializing = false;
	}

	private void SetGraphicGaugePicker()
	{
		IsPickerInitializing = true;
		GraphicGaugeLists.Clear();
		GraphicGaugeSelectionPicker.Clear();

		for (int i = 0; i < TypeParameters.Count; i++)
		{
			var Gauge = TypeParameters[i];

			if (Gauge.IsGraphicGauge)
			{
				var GaugeList = new GaugeList();
				GaugeList.Index = i;
				GaugeList.GaugeId = Gauge.GaugeId;
				GaugeList.GaugeType = Gauge.GaugeType;
				GaugeList.GaugeName = App.VehicleDash.GetGaugeName(Gauge);
				GraphicGaugeLists.Add(GaugeList);
				GraphicGaugeSelectionPicker.Add(GaugeList.GaugeName + new string('\0', i));
			}
		}

		GraphicGaugeSelectionPicker.SelectedIndex = SelectedGraphicGaugeIndex;
		IsPickerInitializing = false;
	}
		
	private void RenameGaugePicker()
	{
		GaugesParameter.Name = Name;
		SetGaugePicker();
	}
		
	private async Task LoadGaugeColors()
	{
		await App.VehicleDash.LoadGaugeColors(App.IsDashDayTime, DashGauge, GaugesParameter, true);
	}

	private async Task LoadTextGauge()
	{
		this.GaugesParameter = App.VehicleDash.GetParameter(TextGaugeLists[SelectedTextGaugeIndex].GaugeId);
		await LoadTextGauge(GaugesParameter);
	}

	private async Task LoadTextGauge(GaugesParameter GaugesParameter)
	{
		try
		{
			IsPageLoading = true;
			IsLinearGauge = false;
			IsCircleGauge = false;

			GaugeId = GaugesParameter.GaugeId;
			GaugeType = GaugesParameter.GaugeType;
			ZOrder = GaugesParameter.ZOrder;
			IsTextGauge = GaugesParameter.IsTextGauge;
			IsButtonGauge = GaugesParameter.IsButtonGauge;
			IsGraphicGauge = GaugesParameter.IsGraphicGauge;
			IsLinearGauge = GaugesParameter.IsLinearGauge;
			IsCircleGauge = GaugesParameter.IsCircleGauge;
			IsTimeGauge = GaugesParameter.IsTimeGauge;
			IsTPMSGauge = GaugesParameter.IsTPMSGauge;
			IsAlertGauge = GaugesParameter.IsAlertGauge;
			IsImageGauge = GaugesParameter.IsImageOnly;
			IsMetricGauge = GaugesParameter.IsMetricGauge;
			IsTorqueGauge = GaugesParameter.IsTorqueGauge;
			IsMapOnlyGauge = GaugesParameter.IsMapGauge;
			IsTextOnlyGauge = GaugesParameter.IsTextOnly;
			IsIconOnlyGauge = GaugesParameter.IsIconOnly;
			IsAlertIconGauge = GaugesParameter.IsAlertIcon;
			IsBorderOnlyGauge = GaugesParameter.IsBorderOnly;
			IsGraphicTextGauge = GaugesParameter.IsGraphicTextGauge;
			IsSpeedometerGauge = GaugesParameter.IsSpeedometerGauge;
			IsGraphicGaugeInDash = App.VehicleDash.IsGraphicGaugeInDash(GaugesParameter);
			IsAlertIconTPMSGauge = IsAlertIconGauge || IsTPMSGauge;
			GraphicGaugeId = App.VehicleDash.GetGraphicGaugeId(GaugeType);

			if (IsGraphicTextGauge || IsAlertIconGauge || IsAlertGauge)
			{
				if (IsGraphicTextGauge)
				{
					if (App.VehicleDash.Dash.DataChanged()) SaveTextGauge();
					var GraphicGaugeParameter = App.VehicleDash.GetParameter(GraphicGaugeId, GaugeType);

					// Load defaults for Vehicle gauge
					GraphicGaugeParameter = App.VehicleDash.LoadDefaultGaugesParameter(GaugeType);
					GraphicGaugeParameter.IsCountDown = IsCountDown;
					GraphicGaugeParameter.IsCounterGauge = IsCounterGauge;
					GraphicGaugeParameter.StartPoint = StartPoint;
					GraphicGaugeParameter.EndPoint = EndPoint;
					GraphicGaugeParameter.ShowStartPoint = ShowStartPoint;
					GraphicGaugeParameter.ShowEndPoint = ShowEndPoint;
					GraphicGaugeParameter.GoodRange = GoodRange;
					GraphicGaugeParameter.WarningLowRange.Copy(WarningLowRange);
					GraphicGaugeParameter.WarningHighRange.Copy(WarningHighRange);
					GraphicGaugeParameter.DangerLowRange.Copy(DangerLowRange);
					GraphicGaugeParameter.DangerHighRange.Copy(DangerHighRange);
					await LoadGraphicGauge(GraphicGaugeParameter, true, true);
				}

				GaugeId = GaugesParameter.GaugeId;
				IsTextGauge = GaugesParameter.IsTextGauge;
				IsGraphicGauge = GaugesParameter.IsGraphicGauge;
				IsLinearGauge = GaugesParameter.IsLinearGauge;
				IsCircleGauge = GaugesParameter.IsCircleGauge;
				IsCountDown = GaugesParameter.IsCountDown;
				IsCounterGauge = GaugesParameter.IsCounterGauge;
				StartPoint = GaugesParameter.StartPoint;
				EndPoint = GaugesParameter.EndPoint;
				ShowStartPoint = GaugesParameter.ShowStartPoint;
				ShowEndPoint = GaugesParameter.ShowEndPoint;
				Decimals = GaugesParameter.Decimals;
				GoodRange = GaugesParameter.GoodRange;
				WarningLowRange.Copy(GaugesParameter.WarningLowRange);
				WarningHighRange.Copy(GaugesParameter.WarningHighRange);
				DangerLowRange.Copy(GaugesParameter.DangerLowRange);
				DangerHighRange.Copy(GaugesParameter.DangerHighRange);
				AlertBackground = GaugesParameter.AlertBackground;
				ShowVisibleAlert = GaugesParameter.ShowVisibleAlert;
				ShowDrivingAlert = GaugesParameter.ShowDrivingAlert;
			}

			Name = GaugesParameter.Name;
			Notes = GaugesParameter.Notes;
			ShowUM = GaugesParameter.ShowUM;
			ShowName = GaugesParameter.ShowName;
			ShowVolume = GaugesParameter.ShowVolume;
			ShowTorque = GaugesParameter.ShowTorque;
			HideCruise = GaugesParameter.HideCruise;
			ShowSeconds = GaugesParameter.ShowSeconds;
			ShowValueLabels = GaugesParameter.ShowValueLabels;
			ShowECMSpeed = GaugesParameter.ShowECMSpeed;
			ShowECMFuelEconomy = GaugesParameter.ShowECMFuelEconomy;
			IsMetric = GaugesParameter.IsMetric;
			IsLocked = GaugesParameter.IsLocked;
			IsTemplate = GaugesParameter.IsTemplate;
			IsTripMeter = GaugesParameter.IsTripMeter;
			if (IsTripMeter)
			{
				IsFullTripMeter = GaugesParameter.IsFullTripMeter;
				TripMeterSetDistance = GaugesParameter.TripMeterSetDistance;
				TripMeterSetFuelUsed = GaugesParameter.TripMeterSetFuelUsed;
			}
			IsAdapterBuffer = GaugesParameter.IsAdapterBuffer;
			IsCompass = GaugesParameter.IsCompass;
			ShowHeading = GaugesParameter.ShowHeading;
			ShowDirection = GaugesParameter.ShowDirection;
			FrameWidth = GaugesParameter.FrameWidth;
			FrameHeight = GaugesParameter.FrameHeight;
			GaugePercent = GaugesParameter.GaugePercent;
			if (GaugePercent == 0) GaugePercent = 100;
			MarkerPercent = GaugesParameter.MarkerPercent;
			MapZoomLevel = GaugesParameter.MapZoomLevel;
			NameFontSize = GaugesParameter.NameFontSize;
			ValueFontSize = GaugesParameter.ValueFontSize;
			NameFontAttribute = GaugesParameter.NameFontAttribute;
			ValueFontAttribute = GaugesParameter.ValueFontAttribute;
			MarginTop = GaugesParameter.MarginTop;
			MarginBottom = GaugesParameter.MarginBottom;
			MarginLeft = GaugesParameter.MarginLeft;
			MarginRight = GaugesParameter.MarginRight;
			MarginMiddle = GaugesParameter.MarginMiddle;
			FrameMarginTop = GaugesParameter.FrameMarginTop;
			FrameMarginBottom = GaugesParameter.FrameMarginBottom;
			FrameMarginLeft = GaugesParameter.FrameMarginLeft;
			FrameMarginRight = GaugesParameter.FrameMarginRight;
			BorderWidth = GaugesParameter.BorderWidth;
			ShowTopBorder = GaugesParameter.ShowBorderTop;
			ShowBottomBorder = GaugesParameter.ShowBorderBottom;
			ShowLeftBorder = GaugesParameter.ShowBorderLeft;
			ShowRightBorder = GaugesParameter.ShowBorderRight;
			TopAlignment = GaugesParameter.IsTopAlignment;
			BottomAlignment = GaugesParameter.IsBottomAlignment;
			MiddleAlignment = GaugesParameter.IsMiddleAlignment;
			LeftAlignment = GaugesParameter.IsLeftAlignment;
			RightAlignment = GaugesParameter.IsRightAlignment;
			CenterAlignment = GaugesParameter.IsCenterAlignment;
			TireNo = GaugesParameter.TireNo;
			GroupNo = GaugesParameter.GroupNo;
			Decimals = GaugesParameter.Decimals;
			SnapToGrid = GaugesParameter.SnapToGrid;
			SizeToGrid = GaugesParameter.SizeToGrid;
			AbsoluteX = GaugesParameter.AbsoluteX;
			AbsoluteY = GaugesParameter.AbsoluteY;
			if (SnapToGrid && !IsLocked) App.VehicleDash.SetSnapAbsoluteXY(ref AbsoluteX, ref AbsoluteY, 0);
			DayImage = GaugesParameter.DayImage;
			DayGoodImage = GaugesParameter.DayGoodImage;
			DayWarningImage = GaugesParameter.DayWarningImage;
			DayDangerImage = GaugesParameter.DayDangerImage;
			NightImage = GaugesParameter.NightImage;
			NightGoodImage = GaugesParameter.NightGoodImage;
			NightWarningImage = GaugesParameter.NightWarningImage;
			NightDangerImage = GaugesParameter.NightDangerImage;
			ImageOpacity = GaugesParameter.ImageOpacity;
			IsBehind = GaugesParameter.IsBehind;
			IsResizeAR = GaugesParameter.IsResizeAR;
			IsBackDrop = GaugesParameter.IsBackDrop;
			SetCommonLayouts();
			EnableButtons(true);
			await ShowTextGauge(false);
			DisplayTextGaugeData(false);
		}
		catch (Exception e)
		{
			await App.RaiseSystemError("GaugeCustomize LoadTextGauge, GaugeId=" + GaugeId, e, Helper.GetMethodTrace());
		}
		finally
		{
			IsPageLoading = false;
		}
	}

	private async Task LoadButtonGauge()
	{
		this.GaugesParameter = App.VehicleDash.GetParameter(ButtonGaugeLists[SelectedButtonGaugeIndex].GaugeId);
		await LoadTextGauge(GaugesParameter);
	}
		

	private async Task LoadGraphicGauge()
	{
		this.GaugesParameter = App.VehicleDash.GetParameter(GraphicGaugeLists[SelectedGraphicGaugeIndex].GaugeId);
		await LoadGraphicGauge(GaugesParameter, true, false);
	}


	private async Task LoadGraphicGauge(GaugesParameter GaugesParameter, bool ShowGauge = true, bool ShowBothGauges = false)
	{
		GaugesParameter GraphicGaugeParameter;

		try
		{
			IsPageLoading = true;
			if (!ShowBothGauges)
			{
				IsTextGauge = false;
				IsButtonGauge = false;
				IsMetric = false;
				IsImageGauge = false;
				IsTextOnlyGauge = false;
				IsIconOnlyGauge = false;
				IsAlertIconGauge = false;
				IsAlertGauge = false;
				IsTPMSGauge = false;
				IsBorderOnlyGauge = false;
				IsTemplate = false;
				IsTimeGauge = false;
				IsTripMeter = false;
				IsMapOnlyGauge = false;
				IsTorqueGauge = false;
				IsGraphicTextGauge = false;
				AlertBackground = false;
				IsAdapterBuffer = false;
				IsCountDown = false;
				IsCounterGauge = false;
				IsAlertIconTPMSGauge = false;
			}
			GaugeId = GaugesParameter.GaugeId;
			GaugeType = GaugesParameter.GaugeType;
			IsTextGauge = GaugesParameter.IsTextGauge;
			IsButtonGauge = GaugesParameter.IsButtonGauge;
			IsGraphicGauge = GaugesParameter.IsGraphicGauge;
			IsLinearGauge = GaugesParameter.IsLinearGauge;
			IsCircleGauge = GaugesParameter.IsCircleGauge;
			IsMetricGauge = GaugesParameter.IsMetricGauge;
			Name = GaugesParameter.Name;
			Notes = GaugesParameter.Notes;
			StartAngle = GaugesParameter.StartAngle;
			EndAngle = GaugesParameter.EndAngle;
			KnobRadius = GaugesParameter.KnobRadius;
			NeedleLength = GaugesParameter.NeedleLength;
			NeedleThickness = GaugesParameter.NeedleThickness;
			ScaleLabelFontSize = GaugesParameter.ScaleLabelFontSize;
			BarWidth = GaugesParameter.BarWidth;
			RimWidth = GaugesParameter.RimWidth;
			RangeWidth = GaugesParameter.RangeWidth;
			ScaleOnTop = GaugesParameter.ScaleOnTop;
			GradientBar = GaugesParameter.GradientBar;
			CounterClockwise = GaugesParameter.CounterClockwise;
			VerticalOrientation = GaugesParameter.VerticalOrientation;
			NameFontSize = GaugesParameter.NameFontSize;
			ValueFontSize = GaugesParameter.ValueFontSize;
			NameFontAttribute = GaugesParameter.NameFontAttribute;
			ValueFontAttribute = GaugesParameter.ValueFontAttribute;
			GridSizeVertical = App.VehicleDash.Data.GridSizeVertical;
			GridSizeHorizontal = App.VehicleDash.Data.GridSizeHorizontal;
			FrameWidth = GaugesParameter.FrameWidth;
			FrameHeight = GaugesParameter.FrameHeight;

			GaugePercent = GaugesParameter.GaugePercent;
			if (GaugePercent == 0) GaugePercent = 100;
			if (ShowBothGauges)
			{
				GaugeWidth = 300;
				GaugeHeight = 300;
			}
			else
			{
				GaugeWidth = BaseWidth;
				GaugeHeight = BaseHeight;
			}
			if (IsTorqueGauge && ShowBothGauges)
			{
				GraphicGaugeParameter = new BfVehicleDash.GaugesParameter();
				App.VehicleDash.UpdateShowTorque(GraphicGaugeParameter, ShowTorque);
				StartPoint = GraphicGaugeParameter.StartPoint;
				EndPoint = GraphicGaugeParameter.EndPoint;
				ShowStartPoint = GraphicGaugeParameter.ShowStartPoint;
				ShowEndPoint = GraphicGaugeParameter.ShowEndPoint;
				Decimals = GraphicGaugeParameter.Decimals;
				Interval = GraphicGaugeParameter.Interval;
				SubInterval = GraphicGaugeParameter.SubInterval;
				GoodRange = GraphicGaugeParameter.GoodRange;
				WarningLowRange.Value = GraphicGaugeParameter.WarningLowRange.Value;
				WarningHighRange.Value = GraphicGaugeParameter.WarningHighRange.Value;
				DangerLowRange.Value = GraphicGaugeParameter.DangerLowRange.Value;
				DangerHighRange.Value = GraphicGaugeParameter.DangerHighRange.Value;
			}
			else
			{
				ShowTorque = GaugesParameter.ShowTorque;
				ShowECMSpeed = GaugesParameter.ShowECMSpeed;
				StartPoint = GaugesParameter.StartPoint;
				EndPoint = GaugesParameter.EndPoint;
				ShowStartPoint = GaugesParameter.ShowStartPoint;
				ShowEndPoint = GaugesParameter.ShowEndPoint;
				Decimals = GaugesParameter.Decimals;
				Interval = GaugesParameter.Interval;
				SubInterval = GaugesParameter.SubInterval;
				GoodRange = GaugesParameter.GoodRange;
				WarningLowRange.Value = GaugesParameter.WarningLowRange.Value;
				WarningHighRange.Value = GaugesParameter.WarningHighRange.Value;
				DangerLowRange.Value = GaugesParameter.DangerLowRange.Value;
				DangerHighRange.Value = GaugesParameter.DangerHighRange.Value;
			}
			if (!ShowBothGauges)
			{
				MarginTop = GaugesParameter.MarginTop;
				MarginBottom = GaugesParameter.MarginBottom;
				MarginLeft = GaugesParameter.MarginLeft;
				MarginRight = GaugesParameter.MarginRight;
				MarginMiddle = GaugesParameter.MarginMiddle;
				FrameMarginTop = GaugesParameter.FrameMarginTop;
				FrameMarginBottom = GaugesParameter.FrameMarginBottom;
				FrameMarginLeft = GaugesParameter.FrameMarginLeft;
				FrameMarginRight = GaugesParameter.FrameMarginRight;
				BorderWidth = GaugesParameter.BorderWidth;
				ShowTopBorder = GaugesParameter.ShowBorderTop;
				ShowBottomBorder = GaugesParameter.ShowBorderBottom;
				ShowLeftBorder = GaugesParameter.ShowBorderLeft;
				ShowRightBorder = GaugesParameter.ShowBorderRight;
				TopAlignment = GaugesParameter.IsTopAlignment;
				BottomAlignment = GaugesParameter.IsBottomAlignment;
				MiddleAlignment = GaugesParameter.IsMiddleAlignment;
				LeftAlignment = GaugesParameter.IsLeftAlignment;
				RightAlignment = GaugesParameter.IsRightAlignment;
				CenterAlignment = GaugesParameter.IsCenterAlignment;
			}
			ShowUM = GaugesParameter.ShowUM;
			ShowName = GaugesParameter.ShowName;
			ShowVolume = GaugesParameter.ShowVolume;
			GroupNo = GaugesParameter.GroupNo;
			IsCompass = GaugesParameter.IsCompass;
			ShowHeading = GaugesParameter.ShowHeading;
			RotateCompass = GaugesParameter.RotateCompass;
			if (App.VehicleDash.Data.IsAbsoluteLayout)
			{
				SizeToGrid = GaugesParameter.SizeToGrid;
				SnapToGrid = GaugesParameter.SnapToGrid;
			}
			IsMetric = GaugesParameter.IsMetric;
			IsLocked = GaugesParameter.IsLocked;
			IsTemplate = GaugesParameter.IsTemplate;
			IsTorqueGauge = GaugesParameter.IsTorqueGauge;
			IsSpeedometerGauge = GaugesParameter.IsSpeedometerGauge;
			IsCountDown = GaugesParameter.IsCountDown;
			IsCounterGauge = GaugesParameter.IsCounterGauge;
			IsAdapterBuffer= GaugesParameter.IsAdapterBuffer;
			if (IsAdapterBuffer)
			{
				EndPoint = App.Settings.Data.MessageQueueMax;
				if (Interval == BoxFrameSize) Interval = EndPoint/BoxFrameSize;
			}
			AbsoluteX = GaugesParameter.AbsoluteX;
			AbsoluteY = GaugesParameter.AbsoluteY;
			if (SnapToGrid && !IsLocked) App.VehicleDash.SetSnapAbsoluteXY(ref AbsoluteX, ref AbsoluteY, 0);
			GoodRange = GaugesParameter.GoodRange;
			if (!ShowBothGauges)
			{
				WarningLowRange.Copy(GaugesParameter.WarningLowRange);
				WarningHighRange.Copy(GaugesParameter.WarningHighRange);
				DangerLowRange.Copy(GaugesParameter.DangerLowRange);
				DangerHighRange.Copy(GaugesParameter.DangerHighRange);
			}
			ShowVisibleAlert = GaugesParameter.ShowVisibleAlert;
			ShowDrivingAlert = GaugesParameter.ShowDrivingAlert;
			PortraitFiller = GaugesParameter.PortraitFiller;
			LandscapeFiller = GaugesParameter.LandscapeFiller;
			ShowTail = GaugesParameter.ShowTail;
			MatchNeedleColor = GaugesParameter.MatchNeedleColor;
			ShowRim = GaugesParameter.ShowRim;
			ShowLabels = GaugesParameter.ShowLabels;
			ShowRanges = GaugesParameter.ShowRanges;
			ShowGoodGreen = GaugesParameter.ShowGoodGreen;
			ShowValueLabels = GaugesParameter.ShowValueLabels;
			if (!ShowBothGauges) SetCommonLayouts();

			if (ShowGauge)
			{
				await ShowGraphicGauge(false, false, ShowBothGauges);
				if (!ShowBothGauges)
				{
					DisplayGraphicGaugeData(false);
					EnableButtons(true);
				}
			}
		}
		catch (Exception e)
		{
			await App.RaiseSystemError("GaugeCustomize LoadGraphicGauge, GaugeId=" + GaugeId, e, Helper.GetMethodTrace());
		}
		finally
		{
			IsPageLoading = false;
		}
	}

	private void TextGauge_SizeChanged(object? sender, EventArgs e)
	{
		Gauge ThisGauge = (Gauge)sender;
		if (ThisGauge.IsGraphicGauge) return;
		if (!TextGauge.IsImageOnly) return;
		if (TextGauge.Width <= 40 && TextGauge.Height < 40) return;
		if (TextGauge.Height <= 40) return;

		if (IsBackDrop && !IsBackDropResized) IsBackDropResized = true;

		ResizeImage();
		GaugeSizeLink.Value = GaugePercent;
		FrameWidthEntry.Value = FrameWidth;
		FrameHeightEntry.Value = FrameHeight;
	}


	private void GraphicGauge_SizeChanged(object? sender, EventArgs e)
	{
		Gauge ThisGauge = (Gauge)sender;
		if (!ThisGauge.IsGraphicGauge) return;
		GaugeWidth = ThisGauge.GaugeWidth;
		GaugeHeight = ThisGauge.GaugeHeight;
		if (ThisGauge.IsLinearGauge && LinearGauge.ShowLabels && LinearGauge.VerticalOrientation)
		{
			RightGaugeLayout.HeightRequest = LinearGauge.ContentGrid.Height;
		}
		FrameWidthEntry.Value = FrameWidth;
		FrameHeightEntry.Value = FrameHeight;
	}

	private void ResizeImage()
	{
		if (TextGauge.ImageResized(this, Bounds.Width, Bounds.Height, ref FrameWidth, ref FrameHeight, ref GaugePercent))
		{
			ResizeImageTimer = new System.Threading.Timer(ResizeImageCallback);
			Helper.StartTimer(ref ResizeImageTimer, 100);
		}
	}

	private void ResizeImageCallback(object sender)
	{
		MainThread.BeginInvokeOnMainThread(async () =>
		{
			await ShowTextGauge(false);
		});
	}
		

	private void DisplayTextGaugeData(bool IgnoreEdits = false)
	{
		this.IgnoreEdits = IgnoreEdits;
		HideCruiseCheckBox.IsChecked = HideCruise;
		ShowSecondsCheckBox.IsChecked = ShowSeconds;
		AlertBackgroundCheckBox.IsChecked = AlertBackground;
		ShowFullTripMeterCheckBox.IsChecked = IsFullTripMeter;
		TireNoLink.EntryText = Helper.NumericToString(TireNo);
		if (IsAlertIconGauge)
		{
			DayImageText.Text = DayImage + " ...";
			string NightImage = "";
			if (this.NightImage != "") NightImage = this.NightImage;
			else if (NightGoodImage != "") NightImage = NightGoodImage;
			else if (NightWarningImage != "") NightImage = NightWarningImage;
			else if (NightDangerImage != "") NightImage = NightDangerImage;
			if (NightImage != "") NightImage += " ...";
			NightImageText.Text = NightImage;
		}
		else
		{
			DayImageText.Text = DayImage;
			NightImageText.Text = NightImage;
		}
		ImageOpacityEntry.Text = Helper.NumericToString(ImageOpacity);
		ImageBehindCheckBox.IsChecked = IsBehind;
		ImageResizeARCheckBox.IsChecked = IsResizeAR;
		ImageBackDropCheckBox.IsChecked = IsBackDrop;
		bool IsImageGaugeSelected = IsGraphicTextGauge || IsAlertIconTPMSGauge || IsAlertGauge;
		DisplayCommonGaugeData(IsImageGaugeSelected);
		if (IsMapOnlyGauge) GaugeSizeLink.Value = MarkerPercent;

		this.IgnoreEdits = false;
	}


	private void DisplayGraphicGaugeData(bool IgnoreEdits = false)
	{
		this.IgnoreEdits = IgnoreEdits;
		GaugeStartAngleEntry.Text = StartAngle.ToString();
		GaugeEndAngleEntry.Text = EndAngle.ToString();
		KnobRadiusLink.Value = KnobRadius;
		NeedleLengthLink.Value = NeedleLength;
		NeedleThicknessLink.Value = NeedleThickness;
		ScaleLabelFontSizeLink.Value = ScaleLabelFontSize;
		BarWidthLink.Value = BarWidth;
		RangeWidthLink.Value = RangeWidth;
		RimWidthEntry.Value = RimWidth;
		ShowRimCheckBox.IsChecked = ShowRim;
		ShowStartPointCheckBox.IsChecked = ShowStartPoint;
		ShowEndPointCheckBox.IsChecked = ShowEndPoint;
		ScaleOnTopCheckBox.IsChecked = ScaleOnTop;
		GradientBarCheckBox.IsChecked = GradientBar;
		CounterClockwiseCheckBox.IsChecked = CounterClockwise;
		VerticalOrientationCheckBox.IsChecked = VerticalOrientation;
		GaugeIntervalEntry.Text = Interval.ToString();
		GaugeSubIntervalEntry.Text = SubInterval.ToString();
		LinearGaugeCheckBox.IsChecked = IsLinearGauge;
		CircleGaugeCheckBox.IsChecked = IsCircleGauge;
		ShowGreenCheckBox.IsVisible = ShowRanges;
		ShowGreenCheckBox.IsChecked = ShowGoodGreen;
		ShowTailCheckBox.IsChecked = ShowTail;
		MatchNeedleColorCheckBox.IsChecked = MatchNeedleColor;
		ShowLabelsCheckBox.IsChecked = ShowLabels;
		ShowRangesCheckBox.IsChecked = ShowRanges;
		ShowValueCheckBox.IsChecked = ShowValueLabels;
		DisplayCommonGaugeData(true);
		this.IgnoreEdits = false;
	}
}
