namespace FennoVan;

public partial class GaugeCustomize : BasePage, IQueryAttributable
{
	#region Gauge option handlers

	async Task ShowGaugesSelectionNotice()
	{
		// The flag records that the notice was already acknowledged, so true means skip it.
		if (App.Settings.Data.ShowGaugesSelectionNotice)
		{
			return;
		}

		//If there is only one guagetype, disable the notice
		if (TextGaugesExists && !ButtonGaugesExists && !GraphicGaugesExists) 
		{
			return;
		}
		else if (ButtonGaugesExists && !TextGaugesExists && !GraphicGaugesExists)
		{
			return;
		}
		else if (GraphicGaugesExists && !TextGaugesExists && !ButtonGaugesExists)
		{
			return;
		}

		string GaugeTypeName;

		// The notice names whichever selection link is visible. Graphic is the fallback.
		if (TextGaugeSelectionLink.IsVisible)
		{
			GaugeTypeName = Language.Base.Gauges_Customize_TextSelection;
		}
		else if (ButtonGaugeSelectionLink.IsVisible)
		{
			GaugeTypeName = Language.Base.Gauges_Customize_ButtonSelection;
		}
		else
		{
			GaugeTypeName = Language.Base.Gauges_Customize_GraphicSelection;
		}
		bool IsOk = await Alert.ShowConfirmAlertGotIt(Language.Base.Gauges_Customize_Title, Language.Base.Gauges_Customize_GaugesSelection.Replace(SelectGaugeTypeToken, GaugeTypeName));
		if (IsOk)
		{
			App.Settings.Data.ShowGaugesSelectionNotice = true;
			App.Settings.IsUpdated = true;
		};
	}

	void HideCruise_Checked(System.Object sender, System.EventArgs e)
	{
		HideCruise = HideCruiseCheckBox.IsChecked;
	}

	void ShowSeconds_Checked(System.Object sender, System.EventArgs e)
	{
		ShowSeconds = ShowSecondsCheckBox.IsChecked;
	}

	async void ShowFullTripMeter_Checked(System.Object sender, System.EventArgs e)
	{
		IsFullTripMeter = ShowFullTripMeterCheckBox.IsChecked;

		if (IsFullTripMeter)
		{
			ShowTopBorder = true;
			ShowLeftBorder = true;
			ShowRightBorder = true;
			ShowBottomBorder = true;
			TopAlignment = true;
			LeftAlignment = true;
			RightAlignment = false;
			MiddleAlignment = false;
			CenterAlignment = false;
			BottomAlignment = false;
		}
		else
		{
			ShowTopBorder = false;
			ShowLeftBorder = false;
			ShowRightBorder = false;
			ShowBottomBorder = false;
			MiddleAlignment = true;
			CenterAlignment = true;
			TopAlignment = false;
			LeftAlignment = false;
			RightAlignment = false;
			BottomAlignment = false;
		}
		// -999 is the "not set" marker used across this page. Setting the trip distance and fuel
		// used to it hides them in the new layout.
		TextGauge.TripMeterSetDistance = App.ID.NotSet; //force setting to not show
		TripMeterSetFuelUsed = App.ID.NotSet; //force setting to not show
		await ShowGauge(false, false, true);
	}

	async void ImageOpacity_Completed(System.Object sender, System.EventArgs e)
	{
		if (!await ImageOpacity_Edit())
		{
			TextImageView.IsVisible = true;
		}
	}

	async void ImageResizeAR_Checked(System.Object sender, System.EventArgs e)
	{
		IsResizeAR = ImageResizeARCheckBox.IsChecked;
		await ShowGauge(false, false, true);
	}

	void ImageBehind_Checked(System.Object sender, System.EventArgs e)
	{
		IsBehind = ImageBehindCheckBox.IsChecked;
		if (IsBehind)
		{
			//reset but dont add 1, state has been reset
			ZOrder = App.VehicleDash.GetNextZOrder(true, false, true);
		}
		else
		{
			ZOrder = App.VehicleDash.GetNextZOrder(true, false, false);
		}
	}

	async void ImageBackDrop_Checked(System.Object sender, System.EventArgs e)
	{
		IsBackDrop = ImageBackDropCheckBox.IsChecked;
		// IsImageGauge is forced false so SetImageData sees a transition and reapplies the image
		// defaults if images exist.
		IsImageGauge = false;
		await SetImageData();
		if (IsBackDrop)
		{
			// A backdrop is locked at Z order 0 and outside any group, so grid snapping and sizing
			// are turned off as well.
			GroupNo = 0; //clear any group id since backdrop cannot be part of group
			IsLocked = true;
			SnapToGrid = false;
			SizeToGrid = false;
			ZOrder = 0; //set to bottom in case grouped

			// The checkbox is set after the field, and it raises ImageBehind_Checked, which reads
			// the field back.
			IsBehind = false; //force set the image behind false first in layout due to accessorybutton layout
			ImageBehindCheckBox.IsChecked = IsBehind;
		}
		else
		{
			IsLocked = false;
			ZOrder = App.VehicleDash.GetNextZOrder(true, false, false);
		}
		await ShowGauge(false, false, true);
		await ScrollToBottom();
	}

	async void DayImageButton_Clicked(System.Object sender, System.EventArgs e)
	{
		DayImageButton.IsEnabled = false;
		string Error = "";
		if (NightImageButton.IsVisible)
		{
			//use the word Day since this is shown when there are day/Night images
			Gauges_Customize_TextImage = TextGauge.Name + " " + Language.Base.Gauges_Customize_Day + " " + Gauges_Customize_TextImage;
		}
		else
		{
			Gauges_Customize_TextImage = TextGauge.Name + " " + Gauges_Customize_TextImage;
		}
		if (IsBrowsingDayImage)
		{
			Error = await BrowseImage(true);
		}
		else
		{
			//remove vehicle image from application folder 
			RemoveImage(true, DayImage);
		}
		DayImageButton.IsEnabled = true;
		// An empty string means success. On an error the layouts are refreshed instead of the
		// image data.
		if (Error != "")
		{
			await Alert.ShowAlert(Gauges_Customize_TextImage, Error);
			SetCommonLayouts();
		}
		else
		{
			DayImageText.Text = DayImage;
			await SetImageData();
			RenameGaugePicker();
			await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
		}
	}

	async void NightImageButton_Clicked(System.Object sender, System.EventArgs e)
	{
		NightImageButton.IsEnabled = false;
		Gauges_Customize_TextImage = TextGauge.Name + " " + Language.Base.Gauges_Customize_Night + " " + Gauges_Customize_TextImage;
		string Error = "";
		if (IsBrowsingNightImage)
		{
			Error = await BrowseImage(false);
		}
		else
		{
			//remove vehicle image from application folder 
			RemoveImage(false, NightImage);
		}
		NightImageButton.IsEnabled = true;
		if (Error != "")
		{
			await Alert.ShowAlert(Gauges_Customize_TextImage, Error);
			SetCommonLayouts();
		}
		else
		{
			NightImageText.Text = NightImage;
			await SetImageData();
			RenameGaugePicker();
			await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
		}
	}

	async Task SetImageData()
	{
		// The previous state is captured first so the resets below run only on a transition
		// between image and text, not on every image change.
		bool IsWasImageGauge = IsImageGauge;
		// Only a text-only gauge with at least one day or night image path counts as an image
		// gauge. Clearing both images turns it back into a text gauge.
		IsImageGauge = ((IsTextOnlyGauge) && ((DayImage != "") || (NightImage != "")));
		bool IsChangedToImageGauge = (IsImageGauge && !IsWasImageGauge);
		bool IsChangedToTextGauge = (IsWasImageGauge && !IsImageGauge); 
		if (IsChangedToImageGauge)
		{
			// An image gauge starts from the image's own size, with zero width and height meaning
			// natural size. Position and frame are reset so an old text layout does not clip the
			// image.
			Name = "";
			FrameWidth = 0; //reset theframe
			FrameHeight = 0; //reset the frame
			GaugePercent = 100; //use the full image
			GaugeWidth = 0; //use the image size
			GaugeHeight = 0;
			AbsoluteX = 0;
			AbsoluteY = 0;
			ShowLeftBorder = true;
			ShowRightBorder = true;
			ShowTopBorder = true;
			ShowBottomBorder = true; //should all be set the the same
		}
		else if (IsChangedToTextGauge)
		{
			Name = App.VehicleDash.GetGaugeName(BfVehicleDash.GaugeTypes.Text);
			IsLocked = false; 
			FrameWidth = 0;
			FrameHeight = 0;
			GaugePercent = 100;	//100% of defaults
			GaugeWidth = 0;
			GaugeHeight = 0;
			AbsoluteX = 0;
			AbsoluteY = 0;
			NameFontSize = 24;
			ValueFontSize = 24;
			ShowLeftBorder = false;
			ShowRightBorder = false;
			ShowTopBorder = false;
			ShowBottomBorder = false; //should all be set the the same
			// A text gauge cannot be a backdrop, so this clears what ImageBackDrop_Checked set.
			IsBackDrop = false; //no longer a back drop
		}
		SetCommonLayouts();
		DisplayTextGaugeData(false); //do not reset the data (We are just changing the layout
		await ShowTextGauge(false); //likewise
	}

	async void VerticalOrientation_Checked(System.Object sender, System.EventArgs e)
	{
		VerticalOrientation = VerticalOrientationCheckBox.IsChecked;

		//swap the gauge width and height
		double SwapTemp = GaugeWidth;
		GaugeWidth = GaugeHeight;
		GaugeHeight = SwapTemp;

		//frame is not applicable
		FrameWidth = 0;
		FrameHeight = 0;
		ShowTopBorder = false;
		ShowLeftBorder = false;
		ShowRightBorder = false;
		ShowBottomBorder = false;

		SetCommonLayouts();
		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void GradientBar_Checked(System.Object sender, System.EventArgs e)
	{
		GradientBar = GradientBarCheckBox.IsChecked;
		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void CounterClockwise_Checked(System.Object sender, System.EventArgs e)
    {
        CounterClockwise = CounterClockwiseCheckBox.IsChecked;
        await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
    }

	async void ScaleOnTop_Checked(System.Object sender, System.EventArgs e)
	{
		ScaleOnTop = ScaleOnTopCheckBox.IsChecked;
		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void ScaleLabelFontSize_Completed(System.Object sender, System.EventArgs e)
	{
		//no error checking as the control sets this
		await ScaleLabelFontSize_Edit();
	}

	async void GaugeStartAngle_Completed(System.Object sender, System.EventArgs e)
	{
		if (!await GaugeStartAngle_Edit()) { return; }

		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void GaugeEndAngle_Completed(System.Object sender, System.EventArgs e)
	{
		if (!await GaugeEndAngle_Edit())  { return; }

		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void KnobRadius_Completed(System.Object sender, System.EventArgs e)
	{
		//no error checking as the control sets this
		await KnobRadius_Edit();
	}

	async void NeedleLength_Completed(System.Object sender, System.EventArgs e)
	{
		//no error checking as the control sets this
		await NeedleLength_Edit();
	}

	async void NeedleThickness_Completed(System.Object sender, System.EventArgs e)
	{
		//no error checking as the control sets this
		await NeedleThickness_Edit();
	}

	async void MatchNeedleColor_Checked(System.Object sender, System.EventArgs e)
	{
		MatchNeedleColor = MatchNeedleColorCheckBox.IsChecked;
		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void ShowTail_Checked(System.Object sender, System.EventArgs e)
	{
		ShowTail = ShowTailCheckBox.IsChecked;
		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void BarWidth_Completed(System.Object sender, System.EventArgs e)
	{
		//no error checking as the control sets this
		await BarWidth_Edit();
	}

	async void RimWidth_Completed(System.Object sender, System.EventArgs e)
	{
		//no error checking as the control sets this
		await RimWidth_Edit();
	}

	async void RangeWidth_Completed(System.Object sender, System.EventArgs e)
	{
		//no error checking as the control sets this
		await RangeWidth_Edit();
	}

	async void GaugeStartPoint_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugeStartPoint_Edit();
	}

	async void GaugeEndPoint_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugeEndPoint_Edit();
	}

	void ShowStartPoint_Checked(System.Object sender, System.EventArgs e)
	{
		ShowStartPoint = ShowStartPointCheckBox.IsChecked;
	}

	void ShowEndPoint_Checked(System.Object sender, System.EventArgs e)
	{
		ShowEndPoint = ShowEndPointCheckBox.IsChecked;
	}

	async void GaugeStartCounter_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugeStartCounter_Edit();
	}

	async void GaugeEndCounter_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugeEndCounter_Edit();
	}

	async void GaugeInterval_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugeInterval_Edit();
	}

	async void GaugeSubInterval_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugeSubInterval_Edit();
	}

	async void GoodRange_Completed(System.Object sender, System.EventArgs e)
	{
		//no error checking as the control sets this
		await GoodRange_Edit();
	}

	async void ShowRanges_Checked(System.Object sender, System.EventArgs e)
	{
		ShowRanges = ShowRangesCheckBox.IsChecked;
		ShowGreenCheckBox.IsVisible = ShowRanges;
		// Rim and ranges share the same ring, so showing ranges hides the rim. The checkbox is
		// updated to match, which raises ShowRim_Checked.
		ShowRim = !ShowRanges; //rim is opposite of ranges so show rim is opposite of show ranges
		ShowRimCheckBox.IsChecked = ShowRim; //update the view as well
		await ShowGauge(false, false, true);
	}

	async void ShowGreen_Checked(System.Object sender, System.EventArgs e)
	{
		ShowGoodGreen = ShowGreenCheckBox.IsChecked;
		ShowRim = !ShowGoodGreen; //rim is opposite of good range so show rim is opposite of Good range (Good range only active when ranges are visible)
		ShowRimCheckBox.IsChecked = ShowRim; //update the view as well
		await ShowGauge(false, false, true);
	}

	async void ShowRim_Checked(System.Object sender, System.EventArgs e)
	{
		ShowRim = ShowRimCheckBox.IsChecked;
		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void ShowLabels_Checked(System.Object sender, System.EventArgs e)
	{
		ShowLabels = ShowLabelsCheckBox.IsChecked;
		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void BackupGauge_Clicked(System.Object sender, System.EventArgs e)
	{
		// The gauge must pass EditPage validation before it is saved. On failure the page is
		// re-enabled, because navigation will not do it.
		if (!await EditPage())
		{
			await Alert.ShowAlert(Language.Base.Gauges_Customize_Backup, Language.Base.Gauges_Customize_BackUpSaveFailed + Language.Base.Common_ContactSupportNewLine);
			await App.EnablePage();
			return;
		}
		await SaveGauge(false);
		IsBackingUpGauge = true;
		BackupGaugeId = GaugeId;
		// The backup name comes from the picker of the current gauge kind. A SelectedIndex of -1
		// would throw here.
		BackupGaugeName = Controls.GetPickerName(GetBackupName());
		await NavigateUtility(DashUtility.Backup);
	}

	private string GetBackupName()
    {
        if (IsTextGauge)
        {
			return TextGaugeSelectionPicker.Items[TextGaugeSelectionPicker.SelectedIndex];
		}
		else if (IsButtonGauge)
		{
			return ButtonGaugeSelectionPicker.Items[ButtonGaugeSelectionPicker.SelectedIndex];
		}
		else
		{
			return GraphicGaugeSelectionPicker.Items[GraphicGaugeSelectionPicker.SelectedIndex];
		}
	}

    async void RestoreGauge_Clicked(System.Object sender, System.EventArgs e)
	{
		// The id and type go with the navigation so the restored data returns to this gauge and is
		// matched to its kind.
		BackupGaugeId = GaugeId; //need to pass so the result is set back to this gauge
		BackupGaugeType = GaugesParameter.GaugeType; //need to  match the type as well
		IsRestoringGauge = true;
		await NavigateUtility(DashUtility.Restore);
	}

	async void Colors_Clicked(System.Object sender, System.EventArgs e)
	{
		await NavigateColors();
	}

	async void Metric_Checked(System.Object sender, System.EventArgs e)
	{
		// When the persistent-data check fails, the checkbox is flipped back. Setting it here
		// raises this handler again, and that call has to pass through the same check.
		if (!await CheckPersistentData())
		{
			MetricCheckBox.IsChecked = !MetricCheckBox.IsChecked;
			return;
		}

		IsMetric = MetricCheckBox.IsChecked;

		//save since conversion adjusts max values
		await SaveGauge(false);

		//need to update gauge = since settings changed
		GaugesParameter.IsMetric = IsMetric;
		// The conversion takes GaugesParameter by ref, so it may replace the instance. The reload
		// must use the field after this call.
		App.VehicleDash.ConvertMetricGauges(ref GaugesParameter);

		//load as new gauge
		if (IsTextButtonGauge)
		{
			await LoadTextGauge(GaugesParameter);
		}
		else
		{
			await LoadGraphicGauge(GaugesParameter);
		}
		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
	}

	async void LinearGauge_Checked(System.Object sender, System.EventArgs e)
	{
		// Setting IsChecked in code raises this handler as well. Equal values mean the change came
		// from code, so no reset runs.
		if (IsLinearGauge == LinearGaugeCheckBox.IsChecked)
        {
			return; //no event fired when this occurs (e.g. when values used to set gauge)
        }

		IsLinearGauge = LinearGaugeCheckBox.IsChecked;
		// If the reset is refused, both the field and the checkbox are reverted so they stay in
		// step. SetCommonLayouts is then skipped.
		if (!await ResetGauge())
		{
			IsLinearGauge = !IsLinearGauge;
			LinearGaugeCheckBox.IsChecked = IsLinearGauge;
			return;
		}
		SetCommonLayouts();
	}

	async void CircleGauge_Checked(System.Object sender, System.EventArgs e)
	{
		IsCircleGauge = CircleGaugeCheckBox.IsChecked;
		SetCommonLayouts();
		await ShowGauge(false, false, true); //show the changes but do not persist changes to temp file (option button must be used
		await ScrollToBottom();
	}

	async void Template_Checked(System.Object sender, System.EventArgs e)
	{
		IsTemplate = TemplateCheckBox.IsChecked;
		if (IsTemplate)
		{
			// Marking a gauge as a template only takes effect when the dash uses templates, so the
			// user is told how to turn that on.
			if (!App.VehicleDash.Data.UseTemplate)
			{
				await Alert.ShowAlert(Language.Base.Gauges_Customize_Template, Language.Base.Gauges_Customize_TemplateAssign.Replace("#UseGaugeTemplate#", Language.Base.Dash_Customize_UseTemplate));
			}
		}
	}

	void LockGauge_Checked(System.Object sender, System.EventArgs e)
    {
        IsLocked = LockGaugeCheckBox.IsChecked;
	}

	async void SnapToGrid_Checked(System.Object sender, System.EventArgs e)
	{
		// Snapping and sizing to the grid are refused for a locked gauge, because both move or
		// resize the gauge.
		if (SnapToGridCheckBox.IsChecked && IsLocked)
        {
			await Controls.ShowEditAlert(Language.Base.Gauges_Common_SnapToGrid, Language.Base.Gauges_Common_SnapSizeToGridLocked);
			SnapToGridCheckBox.IsChecked = false;
			return;
        }
		SnapToGrid = SnapToGridCheckBox.IsChecked;
	}
	async void SizeToGrid_Checked(System.Object sender, System.EventArgs e)
	{
		if (SizeToGridCheckBox.IsChecked)
		{
			if (IsLocked)
			{
				await Alert.ShowAlert(Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SnapSizeToGridLocked);
				SizeToGridCheckBox.IsChecked = false;
				return;
			}
			else if (!IsDemoMode)
			{
				await Alert.ShowAlert(Language.Base.Gauges_Common_SizeToGrid, Language.Base.Gauges_Common_SizeToGridDemoMode);
				SizeToGridCheckBox.IsChecked = false;
				return;
			}
		} 
		SizeToGrid = SizeToGridCheckBox.IsChecked;
	}

	async void GaugeName_Completed(System.Object sender, System.EventArgs e)
	{
		GaugeName_Edit();
		await ShowGauge(false, false, true);
	}

	async void GaugePortraitFill_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugePortraitFiller_Edit();
	}

	async void GaugeLandscapeFill_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugeLandscapeFiller_Edit();
	}

	async void GaugeAbsoluteX_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugeAbsoluteX_Edit();
	}

	async void GaugeAbsoluteY_Completed(System.Object sender, System.EventArgs e)
	{
		await GaugeAbsoluteY_Edit();
	}

	void CenterButton_Clicked (System.Object sender, System.EventArgs e)
	{
		// AbsoluteXY holds the previous X so the group can be shifted by the same delta. Example:
		// on a screen 800 wide, a gauge 200 wide gets X = 300, and a gauge that was at 100 moves
		// the group by +200.
		AbsoluteXY = AbsoluteX;
		AbsoluteX = (App.ScreenSize.Width(this) - GaugeWidth) / 2; //offset to the left by 1/2 the width of the gauge
		if (AbsoluteXY == AbsoluteX)
        {
			return; //no change, nothing to do
        }
		MoveGroup(AbsoluteX - AbsoluteXY, 0);
		GaugeAbsoluteXEntry.Value = AbsoluteX; //calculations do update display
	}

	async Task SetCountDown(bool IsCountDown)
	{
		GaugesParameter.IsCountDown = IsCountDown;

		//Only save data relative to range if something was set (otherwise force condition)
		App.VehicleDash.UpdateGaugeRanges(GaugesParameter, AudioAlert.Range, AudioAlert, true, true, false);

		//dont need to save, as this type of alerts do not have a parameter for each audio alert
		await App.VehicleDash.Save();

		//need to load new gauge
		if (IsTextButtonGauge)
		{
			await LoadTextGauge(); //current defaults to type
		}
		else if (IsGraphicGauge)
		{
			await LoadGraphicGauge(); //current defaults to type
		}
	}
	void WarningLowRange_Clicked(object sender, EventArgs e)
	{
		if (WarningLowRangeView.IsVisible)
		{
			AudioAlert.Range = WarningLowRange;
			if (IsAlertIconGauge)
			{
				WarningLowValueLink.IsVisible = false;
			}
			//second alert for icon is done as audio only for valid value exists or is an icon gauge
			WarningLowAudioAlertLink.IsVisible = ((IsAlertIconGauge) || (WarningLowRange.Value != App.ID.NotSet));
			// The separator shows only when the value link is the last visible row.
			WarningLowValueLink.ShowSeparator = !WarningLowAudioAlertLink.IsVisible;		
		}
	}

	async void WarningLowValue_Completed(System.Object sender, System.EventArgs e)
	{
		if (!await Edit_WarningLowRange())
		{
			// On a rejected value the range section is reopened so the entry the user was
			// correcting stays visible.
			WarningLowRangeLink.Open();
			return;
		}
		WarningLowRange_Clicked(null, EventArgs.Empty);
	}

	async Task<bool> Edit_WarningLowRange()
	{
		if (!await Edit_RangeValue(WarningLowValueLink, Language.Base.Gauges_Customize_WarningLow))
		{
			return false;
		}

		//Check other ranges
		if (RangeValue != App.ID.NotSet)
        {
			string GoodWarningText = "";

			// Low ranges must sit strictly below GoodRange, and warning low must stay above danger
			// low. A value equal to either bound is rejected.
			if (RangeValue >= GoodRange)
			{
				GoodWarningText = Language.Base.Gauges_Customize_RangeGoodLowEdit;
			}
			else if (DangerLowRange.Value != App.ID.NotSet)
			{
				if (RangeValue <= DangerLowRange.Value)
				{
					GoodWarningText = Language.Base.Gauges_Customize_RangeWarningLowEdit;
				}
			}
			if (GoodWarningText != "")
            {
				await Controls.ShowEditAlert(Language.Base.Gauges_Customize_WarningLow, Language.Base.Gauges_Customize_WarningLow + GoodWarningText);
				WarningLowValueLink.Focus();
				return false;
			}
        }

		// The gauge is redrawn only when the value really changed, which avoids a render on a
		// confirm with no change.
		if (RangeValue != WarningLowRange.Value)
		{
			WarningLowRange.Value = RangeValue; //bound for range is keyed to link picker
			await ShowGauge(false, true, true);
		}
		return true;
	}

	async void WarningLowAudioAlert_Clicked(System.Object sender, System.EventArgs e)
	{
		await NavigateRangeAlert(Language.Base.Gauges_Customize_WarningLowRange);
	}

	void WarningHighRange_Clicked(object sender, EventArgs e)
	{
		if (WarningHighRangeView.IsVisible)
		{
			AudioAlert.Range = WarningHighRange;
			if (!IsAlertIconGauge)
			{
				WarningHighValueLink.IsVisible = true;
			}
			//second alert for icon is done as audio only for valid value exists or is an icon gauge
			WarningHighAudioAlertLink.IsVisible = ((IsAlertIconGauge) || (WarningHighRange.Value != App.ID.NotSet));
			WarningHighValueLink.ShowSeparator = !WarningHighAudioAlertLink.IsVisible;
		}
	}

	async void WarningHighValue_Completed(System.Object sender, System.EventArgs e)
	{
		if (!await Edit_WarningHighRange())
		{
			WarningHighRangeLink.Open();
			return;
		}
		WarningHighRange_Clicked(null, EventArgs.Empty);
	}

	async Task<bool> Edit_WarningHighRange()
	{
		if (!await Edit_RangeValue(WarningHighValueLink, Language.Base.Gauges_Customize_WarningHigh))
		{
			return false;
		}
		//Check other ranges
		if (RangeValue != App.ID.NotSet)
		{
			string GoodWarningText = "";

			// High ranges must sit strictly above GoodRange, and warning high must stay below
			// danger high.
			if (RangeValue <= GoodRange)
			{
				GoodWarningText = Language.Base.Gauges_Customize_RangeGoodHighEdit;
			}
			else if (DangerHighRange.Value != App.ID.NotSet)
			{
				if (RangeValue >= DangerHighRange.Value)
				{
					GoodWarningText = Language.Base.Gauges_Customize_RangeWarningHighEdit;
				}
			}
			if (GoodWarningText != "")
			{
				await Controls.ShowEditAlert(Language.Base.Gauges_Customize_WarningHigh, Language.Base.Gauges_Customize_WarningHigh + GoodWarningText);
				WarningHighValueLink.Focus();
				return false;
			}
		}

		if (RangeValue != WarningHighRange.Value)
		{
			WarningHighRange.Value = RangeValue;
			await ShowGauge(false, true, true);
		}
		return true;
	}

	async void WarningHighAudioAlert_Clicked(System.Object sender, System.EventArgs e)
	{
		await NavigateRangeAlert(Language.Base.Gauges_Customize_WarningHighRange);
	}

	void DangerLowRange_Clicked(object sender, EventArgs e)
	{
		if (DangerLowRangeView.IsVisible)
		{
			AudioAlert.Range = DangerLowRange;
			if (!IsAlertIconGauge)
			{
				DangerLowValueLink.IsVisible = true;
			}
			//second alert for icon is done as audio only for valid value exists or is an icon gauge
			DangerLowAudioAlertLink.IsVisible = ((IsAlertIconGauge) || (DangerLowRange.Value != App.ID.NotSet));
			DangerLowValueLink.ShowSeparator = !DangerLowAudioAlertLink.IsVisible;
		}
	}

	async void DangerLowValue_Completed(System.Object sender, System.EventArgs e)
	{
		if (!await Edit_DangerLowRange())
		{
			DangerLowRangeLink.Open();
			return;
		}
		DangerLowRange_Clicked(null, EventArgs.Empty);
	}

	async Task<bool> Edit_DangerLowRange()
	{
		if (!await Edit_RangeValue(DangerLowValueLink, Language.Base.Gauges_Customize_DangerLow))
		{
			return false;
		}
		//Check other ranges
		if (RangeValue != App.ID.NotSet)
		{
			string GoodWarningText = "";

			// Danger low must sit below GoodRange and strictly below warning low.
			if (RangeValue >= GoodRange)
			{
				GoodWarningText = Language.Base.Gauges_Customize_RangeGoodLowEdit;
			}
			else if (WarningLowRange.Value != App.ID.NotSet)
			{
				if (RangeValue >= WarningLowRange.Value)
				{
					GoodWarningText = Language.Base.Gauges_Customize_RangeDangerLowEdit;
				}
			}
			if (GoodWarningText != "")
			{
				await Controls.ShowEditAlert(Language.Base.Gauges_Customize_DangerLow, Language.Base.Gauges_Customize_DangerLow + GoodWarningText);
				DangerLowValueLink.Focus();
				return false;
			}
		}

		if (RangeValue != DangerLowRange.Value)
		{
			DangerLowRange.Value = RangeValue;
			await ShowGauge(false, true, true);
		}
		return true;
	}

	async void DangerLowAudioAlert_Clicked(System.Object sender, System.EventArgs e)
	{
		await NavigateRangeAlert(Language.Base.Gauges_Customize_DangerLowRange);
	}

	void DangerHighRange_Clicked(object sender, EventArgs e)
	{
		if (DangerHighRangeView.IsVisible)
		{
			AudioAlert.Range = DangerHighRange;
			if (!IsAlertIconGauge)
			{
				DangerHighValueLink.IsVisible = true;
			}
			//second alert for icon is done as audio only for valid value exists or is an icon gauge
			DangerHighAudioAlertLink.IsVisible = ((IsAlertIconGauge) || (DangerHighRange.Value != App.ID.NotSet));
			DangerHighValueLink.ShowSeparator = !DangerHighAudioAlertLink.IsVisible;
		}
	}

	async void DangerHighValue_Completed(System.Object sender, System.EventArgs e)
	{
		if (!await Edit_DangerHighRange())
		{
			DangerHighRangeLink.Open();
			return;
		}
		DangerHighRange_Clicked(null, EventArgs.Empty);
	}

	async Task<bool> Edit_DangerHighRange()
	{
		if (!await Edit_RangeValue(DangerHighValueLink, Language.Base.Gauges_Customize_DangerHigh))
		{
			return false;
		}
		//Check other ranges
		if (RangeValue != App.ID.NotSet)
		{
			string GoodWarningText = "";

			// Danger high must sit above GoodRange and strictly above warning high.
			if (RangeValue <= GoodRange)
			{
				GoodWarningText = Language.Base.Gauges_Customize_RangeGoodHighEdit;
			}
			else if (WarningHighRange.Value != App.ID.NotSet)
			{
				if (RangeValue <= WarningHighRange.Value)
				{
					GoodWarningText = Language.Base.Gauges_Customize_RangeDangerHighEdit;
				}
			}
			if (GoodWarningText != "")
			{
				await Controls.ShowEditAlert(Language.Base.Gauges_Customize_DangerHigh, Language.Base.Gauges_Customize_DangerHigh + GoodWarningText);
				DangerHighValueLink.Focus();
				return false;
			}
		}

		if (RangeValue != DangerHighRange.Value)
		{
			DangerHighRange.Value = RangeValue;
			await ShowGauge(false, true, true);
		}
		return true;
	}

	async void DangerHighAudioAlert_Clicked(System.Object sender, System.EventArgs e)
	{
		await NavigateRangeAlert(Language.Base.Gauges_Customize_DangerHighRange);
	}

	/// <summary>
	/// While the page is loading, this returns true without setting RangeValue, so callers then
	/// compare and store whatever RangeValue already held.
	/// </summary>
	async Task<bool> Edit_RangeValue(LinkEntry RangeValueEntry, string WarningText)
	{
		//exit if page is loading parameters
		if (IsPageLoading)
        {
			return true;
        }

		//get the value as a double after converting it if metrics is on/off (e.g. user speed input is in speed units not metrics
		double Value = await EditRange(RangeValueEntry, WarningText); //speed type is converted (by default it is a  distance type so no conversion made
		// EditRange reports a rejected entry through the InvalidRange sentinel, not an exception,
		// so this check must come before RangeValue is overwritten.
		if (Value == InvalidRange)
        {
			return false;
        }
		RangeValue = Value; //adjusted value	
		return true;
	}

	async void GaugeSize_Completed(System.Object sender, System.EventArgs e)
	{
		if (!await GaugeSize_Edit()) { return; }
		await ShowGauge(false, true, false);
	}

	async void FrameWidth_Completed(System.Object sender, System.EventArgs e)
	{
		// IsEditing blocks re-entry while an edit awaits an alert, since Completed can fire again
		// when focus moves. Every exit path must reset it, or all frame edits stay blocked.
		if (IsEditing)
		{
			return;
		}
		IsEditing = true;
		if (!await FrameWidth_Edit())
		{
			IsEditing = false;
			return;
		}
		// Centering needs a known gauge width, because CenterButton_Clicked subtracts it from the
		// screen width.
		CenterButton.IsEnabled = (GaugeWidth > 0);
		await ShowGauge(false, true, false);
		IsEditing = false;
	}

	async void FrameHeight_Completed(System.Object sender, System.EventArgs e)
	{
		if (IsEditing)
		{
			return;
		}
		IsEditing = true;
		if (!await FrameHeight_Edit())
		{
			IsEditing = false;
			return;
		}
		await ShowGauge(false, true, false);
		IsEditing = false;
	}

	async void AutoFrameSizeButton_Clicked(System.Object sender, System.EventArgs e)
	{
		// A frame width of zero means no frame is set, so the same button toggles between auto
		// sizing and clearing.
		if (FrameWidth == 0)
		{
			await AutoFrameSize();
		}
		else
		{
			await AutoFrameSizeClear();
		}

	}

	async Task AutoFrameSize()
	{

		//replace the frame width, with auto - guage size
		//get the gauge witdth and height
		double GaugeWidth = this.GaugeWidth;
		if (IsTextButtonGauge)
		{
			// Text and button gauges size the frame from the rendered content grid, so this reads
			// the laid-out size and depends on the gauge having been shown at least once.
			GaugeWidth = Helper.RoundUp(TextGauge.ContentGrid.Width);
		}
		FrameWidth = GaugeWidth;
		FrameWidthEntry.Text = GaugeWidth.ToString();

		double GaugeHeight = this.GaugeHeight;
		if (IsTextButtonGauge)
		{
			GaugeHeight = Helper.RoundUp(TextGauge.ContentGrid.Height);
		}
		else if ((IsLinearGauge) && (VerticalOrientation))
		{
			//add boththe name slot and the value slot, and the one half height value slot, since for verticcam mode
			//the value label takes up 2 spaces
			GaugeHeight = GaugeHeight + NameFontSize + ValueFontSize + ((ValueFontSize) / 2);
		}
		FrameHeight = GaugeHeight;
		FrameHeightEntry.Text = GaugeHeight.ToString();
		if (IsTextButtonGauge)
		{
			SetAutoFrameSizes();
		}
		SetBorders();
		await ShowGauge(false, true, true); //do not set frame grid to default so the gauge render does not have to adjust frame size based on gauge size, like when gauge width/height = 0
	}

	void SetAutoFrameSizes()
	{
		double FrameWidthSpacing = 0;
		double FrameHeightSpacing = 0;
		double ValueFontWHSpacing = 0;
		double NameFontWHSpacing = 0;

		//for text gauges that are the default size, the margins flow into the gauge but dont adjust the total gauge size resulting
		//in a white space problem (e.g. 26 rim with a 2 sp from edge gap on gauge edge - fixed by adding in teh remaining whitespace
		//into the frame width/height)
		double Size24WHSpacing = 24 * SizeFactor;
		if (ShowName)
		{
			NameFontWHSpacing = NameFontSize - Size24WHSpacing;
		}
		if (ShowValueLabels)
		{
			ValueFontWHSpacing = ValueFontSize - Size24WHSpacing;
		}
		// Width takes the larger of the two spacings because name and value sit one above the
		// other, while height takes their sum because both rows stack.
		FrameWidthSpacing = Math.Max(NameFontWHSpacing, ValueFontWHSpacing);
		FrameHeightSpacing = NameFontWHSpacing + ValueFontWHSpacing;

		// A width spacing below zero is raised to 1, not to 0, so shrinking fonts below the 24
		// base never narrows the frame below the content width.
		if (FrameWidthSpacing < 0)
			FrameWidthSpacing = 1; //prevent inverted text or lines

		if (FrameHeightSpacing < 0)
			FrameHeightSpacing = 0; //prevent inverted text or lines

		// Adds the text margins plus the font growth over the 24-unit base to the content-derived
		// frame. Example: a name font of 30 and a value font of 28 with SizeFactor 1 give spacings
		// of 6 and 4, so the width gains 6 plus the left and right margins, and the height gains
		// 10 plus the top, middle and bottom margins.
		FrameWidth = FrameWidth + MarginLeft + FrameWidthSpacing + MarginRight;
		FrameHeight = FrameHeight + MarginTop + FrameHeightSpacing + MarginMiddle + MarginBottom;
		FrameWidthEntry.Text = FrameWidth.ToString();
		FrameHeightEntry.Text = FrameHeight.ToString();
	}

	async Task AutoFrameSizeClear()
	{
		ClearFrameSize();
		ClearFrameSpacings();
		ClearBorders();
		await ShowGauge(false, true, true); //update frame size after user sets sizes. this way the grid does not change while user is changing frame width and height
	}

	void ClearFrameSize()
	{
		FrameWidth = 0;
		FrameHeight = 0;
		FrameWidthEntry.Text = "0";
		FrameHeightEntry.Text = "0";
	}

	async void LeftFrameSpacing_Completed(System.Object sender, System.EventArgs e)
	{
		if (IsEditing)
		{
			return;
		}
		IsEditing = true;
		if (!await LeftFrameSpacing_Edit())
		{
			IsEditing = false;
			return;
		}
		await ShowGauge(false, true, true); //update frame size after user sets sizes. this way the grid does not change while user is changing frame width and height
		IsEditing = false;
	}

	async void RightFrameSpacing_Completed(System.Object sender, System.EventArgs e)
	{
		if (IsEditing)
		{
			return;
		}
		IsEditing = true;
		if (!await RightFrameSpacing_Edit())
		{
			IsEditing = false;
			return;
		}
		await ShowGauge(false, true, true); //update frame size after user sets sizes. this way the grid does not change while user is changing frame width and height
		IsEditing = false;
	}

	async void TopFrameSpacing_Completed(System.Object sender, System.EventArgs e)
	{
		if (IsEditing)
		{
			return;
		}
		IsEditing = true;
		if (!await TopFrameSpacing_Edit())
		{
			IsEditing = false;
			return;
		}
		await ShowGauge(false, true, true); //update frame size after user sets sizes. this way the grid does not change while user is changing frame width and height
		IsEditing = false;
	}

	async void BottomFrameSpacing_Completed(System.Object sender, System.EventArgs e)
	{
		if (IsEditing)
		{
			return;
		}
		IsEditing = true;
		if (!await BottomFrameSpacing_Edit())
		{
			IsEditing = false;
			return;
		}
		await ShowGauge(false, true, true); //update frame size after user sets sizes. this way the grid does not change while user is changing frame width and height
		IsEditing = false;
	}

	void ClearFrameSpacings()
	{
		FrameMarginTop = 0;
		FrameMarginBottom = 0;
		FrameMarginLeft = 0;
		FrameMarginRight = 0;
		TopFrameSpacingEntry.Text = "0";
		BottomFrameSpacingEntry.Text = "0";
		LeftFrameSpacingEntry.Text = "0";
		RightFrameSpacingEntry.Text = "0";
	}

	#endregion
}
