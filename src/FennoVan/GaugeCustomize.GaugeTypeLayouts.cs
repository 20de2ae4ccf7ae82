/*
 * Sets up the gauge customization page for the selected gauge: which type picker shows it, the
 * localized titles and descriptions, which option controls are visible, and whether the action
 * buttons are enabled. SetCommonLayouts is the main entry and does nothing while the app is ending
 * or no gauge is selected. It refreshes the text through SetControlText, then sets visibility by
 * gauge kind, then calls SetAlertLayouts, SetImageButtons and EnableButtons in that order.
 * EnableButtons reads RangeAlertLayouts.IsVisible, so it has to run after SetAlertLayouts.
 * SetSelectedGaugeIndex runs on its own and maps SelectedGaugeId to a position within one of three
 * per-kind pickers.
 */
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.Shapes;

namespace FennoVan;

public partial class GaugeCustomize : BasePage, IQueryAttributable
{
	#region "Gauge Type Methods"

	/// <summary>
	/// Finds the selected gauge's position among gauges of the same kind in TypeParameters, shows
	/// only that kind's selection link, and selects that position in its picker. For the order
	/// text, graphic, text, button, selecting the second text gauge gives TextIndex 1. If no
	/// GaugeId matches, or the matching gauge has none of the three flags, no link or picker is
	/// changed.
	/// </summary>
	void SetSelectedGaugeIndex()
	{
		// Counters start at -1 so the first gauge of a kind becomes index 0 once it is counted.
		var TextIndex = -1;
		var ButtonIndex = -1;
		var GraphicIndex = -1;

		foreach (var Gauge in TypeParameters)
		{
			if (Gauge.IsTextGauge)
				TextIndex++;
			else if (Gauge.IsButtonGauge)
				ButtonIndex++;
			else if (Gauge.IsGraphicGauge)
				GraphicIndex++;
			// The id test comes after the increment, so the counter already includes the current
			// gauge.
			if (SelectedGaugeId == Gauge.GaugeId)
			{
				if (Gauge.IsTextGauge)
				{
					TextGaugeSelectionLink.IsVisible = true;
					ButtonGaugeSelectionLink.IsVisible = false;
					GraphicGaugeSelectionLink.IsVisible = false;
					SelectedTextGaugeIndex = TextIndex;
					TextGaugeSelectionPicker.SelectedIndex = TextIndex;
				}
				else if (Gauge.IsButtonGauge)
				{
					TextGaugeSelectionLink.IsVisible = false;
					ButtonGaugeSelectionLink.IsVisible = true;
					GraphicGaugeSelectionLink.IsVisible = false;
					SelectedButtonGaugeIndex = ButtonIndex;
					ButtonGaugeSelectionPicker.SelectedIndex = ButtonIndex;
				}
				else if (Gauge.IsGraphicGauge)
				{
					TextGaugeSelectionLink.IsVisible = false;
					ButtonGaugeSelectionLink.IsVisible = false;
					GraphicGaugeSelectionLink.IsVisible = true;
					SelectedGraphicGaugeIndex = GraphicIndex;
					GraphicGaugeSelectionPicker.SelectedIndex = GraphicIndex;
				}
				// Stops at the first match, so gauges after it are never counted.
				return;
			}
		}
	}

	/// <summary>
	/// Chooses localized strings by gauge kind, fills their tokens, and pushes them into the option
	/// links. With no gauge selected it returns at once and keeps whatever text was there before.
	/// It also sets the knob and needle default values shown in the circular gauge descriptions.
	/// </summary>
	void SetControlText()
	{
		string Title;
		string Description;
		string GaugeText;
		string GaugeSize;
		string FontSize;
		string FontAttribute;
		string FontNameSizePrefix;
		string FontNameAttributePrefix;
		var GaugeSizeDescription = "";

		if (!IsGaugeSelected)
			return;

		// Text and button gauges use icon wording for icon-only gauges and text wording otherwise.
		// The link name holds the substituted term used below.
		if (IsTextButtonGauge)
		{
			string TextImageText;
			if (IsIconOnlyGauge)
			{
				Gauges_Customize_TextImage = Language.Base.Gauges_Customize_IconImage;
				TextImageText = Language.Base.Gauges_Customize_IconImageText;
			}
			else
			{
				Gauges_Customize_TextImage = Language.Base.Gauges_Customize_TextImage;
				TextImageText = Language.Base.Gauges_Customize_TextImageText;
			}
			TextImageLink.SetProperties(Gauges_Customize_TextImage, TextImageText);

			// GaugeText replaces NameTextToken in the name, spacing and font descriptions further
			// down.
			if (IsTextOnlyGauge)
				GaugeText = Language.Base.Gauges_Customize_GaugeText;
			else
				GaugeText = Language.Base.Gauges_Customize_GaugeName;

			FontNameSizePrefix = Language.Base.Gauges_Customize_TextFontLabel;
			FontNameAttributePrefix = Language.Base.Gauges_Customize_TextFontAttribute;

			// Map-only gauges describe their size and fonts in terms of an icon.
			if (IsMapOnlyGauge)
			{
				GaugeSize = Language.Base.Gauges_Customize_IconSize;
				GaugeSizeDescription = Language.Base.Gauges_Customize_IconSizeText;
				FontSize = Language.Base.Gauges_Customize_FontSizeTextMap;
				FontAttribute = Language.Base.Gauges_Customize_FontAttributeTextMap;
			}
			else
			{
				GaugeSize = Language.Base.Gauges_Customize_GaugeSize;
				GaugeSizeDescription = Language.Base.Gauges_Customize_GaugeSizeText1;
				FontSize = Language.Base.Gauges_Customize_FontSizeText;
				FontAttribute = Language.Base.Gauges_Customize_FontAttributeText;
			}

			// Image gauges append a second sentence to whichever size description was chosen
			// above.
			if (IsImageGauge)
				GaugeSizeDescription += Language.Base.Gauges_Customize_GaugeSizeText2;
		}

		else
		{
			// Graphic gauges always use the gauge-name wording and the name font labels.
			GaugeText = Language.Base.Gauges_Customize_GaugeName;
			GaugeSize = Language.Base.Gauges_Customize_GaugeSize;
			GaugeSizeDescription = Language.Base.Gauges_Customize_GaugeSizeText1;
			FontSize = Language.Base.Gauges_Customize_FontSizeText;
			FontAttribute = Language.Base.Gauges_Customize_FontAttributeText;
			FontNameSizePrefix = Language.Base.Gauges_Customize_NameFontLabel;
			FontNameAttributePrefix = Language.Base.Gauges_Customize_NameFontAttribute;

			if (IsLinearGauge)
			{
				string CheckBoxTitle;
				string CheckBoxDescription;

				// On linear gauges the scale-position checkbox says left when vertical and top
				// otherwise. The counter-clockwise checkbox is relabelled as reverse order.
				if (VerticalOrientation)
				{
					CheckBoxTitle = Language.Base.Gauges_Customize_ScaleOnLeft;
					CheckBoxDescription = Language.Base.Gauges_Customize_ScaleOnLeftText;
				}
				else
				{
					CheckBoxTitle = Language.Base.Gauges_Customize_ScaleOnTop;
					CheckBoxDescription = Language.Base.Gauges_Customize_ScaleOnTopText;
				}
				ScaleOnTopCheckBox.SetProperties(CheckBoxTitle, CheckBoxDescription, "");

				CheckBoxTitle = Language.Base.Gauges_Customize_ReverseOrder;
				CheckBoxDescription = Language.Base.Gauges_Customize_ReverseOrderText;
				CounterClockwiseCheckBox.SetProperties(CheckBoxTitle, CheckBoxDescription, "");
			}

			else
			{
				Title = Language.Base.Gauges_Customize_CounterClockwise;
				Description = Language.Base.Gauges_Customize_CounterClockwiseText;
				CounterClockwiseCheckBox.SetProperties(Title, Description, "");

				// Compass gauges get different defaults. For example, a compass knob radius
				// description shows 13 and other circular gauges show 20.
				if (GaugesParameter.IsCompass)
				{
					KnobRadiusDefault = 13;
					NeedleLengthDefault = 5;
					NeedleThicknessDefault = 24;
				}
				else
				{
					KnobRadiusDefault = 20;
					NeedleLengthDefault = 8;
					NeedleThicknessDefault = 14;
				}

				KnobRadiusLink.Description = Language.Base.Gauges_Customize_KnobRadiusText.Replace(KnobRadiusToken, KnobRadiusDefault.ToString());
				NeedleLengthLink.Description = Language.Base.Gauges_Customize_NeedleLengthText.Replace(NeedleLengthToken, NeedleLengthDefault.ToString());
				NeedleThicknessLink.Description = Language.Base.Gauges_Customize_NeedleThicknessText.Replace(NeedleThicknessToken, NeedleThicknessDefault.ToString());
			}
			// Applies to both linear and circular graphic gauges.
			ScaleLabelFontSizeLink.Description = Language.Base.Gauges_Customize_ScaleLabelFontSizeText.Replace(ScaleLabelFontSizeToken, ScaleLabelFontSizeDefault.ToString());
		}
		GaugeSizeLink.SetProperties(GaugeSize, GaugeSizeDescription);

		Title = Language.Base.Gauges_Customize_Name.Replace(NameTextToken, GaugeText);
		Description = Language.Base.Gauges_Customize_NameText.Replace(NameTextToken, GaugeText);
		// Only text-only gauges without an image, or graphic gauges, get a note about leaving the
		// name blank. Other kinds get none.
		if (IsTextOnlyGauge && !IsImageGauge)
			Description += Language.Base.Gauges_Customize_BlankNameTextOnly.Replace(NameTextToken, GaugeText);
		else if (IsGraphicGauge)
			Description += Language.Base.Gauges_Customize_BlankName.Replace(NameTextToken, GaugeText);
		GaugeNameLink.SetProperties(Title, Description);

		// A FrameWidth of 0 means no frame size is set, so the button offers automatic sizing. Any
		// other value makes it offer to clear the size.
		if (FrameWidth == 0)
			AutoFrameSizeButton.Text = Language.Base.Gauges_Customize_AutoFrameSize;
		else
			AutoFrameSizeButton.Text = Language.Base.Gauges_Customize_AutoFrameSizeClear;

		var NameSpacingDescription = Language.Base.Gauges_Customize_TextSpacingNameText.Replace(NameTextToken, GaugeText);
		var NameValueSpacingDescription = Language.Base.Gauges_Customize_TextSpacingNameValue.Replace(NameTextToken, GaugeText);
		// On an absolute layout, the spacing description follows what is shown. Text-only gauges,
		// or a name without labels, give the name text. Labels without a name give the value text.
		// Both, or neither, give the name-and-value text. Other layouts add the rows sentence and
		// leave the title unchanged.
		if (App.VehicleDash.Data.IsAbsoluteLayout)
		{
			TextSpacingLink.Title = Language.Base.Gauges_Customize_TextSpacing;
			if (IsTextOnlyGauge)
				TextSpacingLink.Description = NameSpacingDescription;
			else if (IsNameAvailable && !ShowLabels)
				TextSpacingLink.Description = NameSpacingDescription;
			else if (ShowLabels && !IsNameAvailable)
				TextSpacingLink.Description = Language.Base.Gauges_Customize_TextSpacingValue;
			else
				TextSpacingLink.Description = NameValueSpacingDescription;
		}
		else
		{
			TextSpacingLink.Description = NameSpacingDescription + Language.Base.Gauges_Customize_TextSpacingRows;
		}

		FontSizeLink.Description = FontSize.Replace(NameTextToken, GaugeText);
		FontAttributeLink.Description = FontAttribute.Replace(NameTextToken, GaugeText);

		NameFontSizeEntry.SetPrefix(FontNameSizePrefix, 0);
		NameFontAttributePicker.SetProperties(Language.Base.Gauges_Customize_SelectAttribute, FontNameAttributePrefix);

		// Only count-down counters change this description here. Otherwise the existing text
		// stays.
		if (IsCounterGauge && IsCountDown)
			GaugeCountersLink.Description = Language.Base.Gauges_Customize_StartEndCounterText + Language.Base.Gauges_Customize_StartEndCountDownText;

		if (IsAlertGauge)
			GoodRangeLink.Description = Language.Base.Gauges_Customize_GoodRangeAlert;

		// Count-up counters put their alert wording on the high-range links, which SetAlertLayouts
		// shows for them. All other alert, TPMS and counter gauges use the low-range links.
		if (IsAlertGauge || IsAlertIconTPMSGauge || IsCounterGauge)
		{
			if (IsCounterGauge && !IsCountDown)
			{
				WarningHighRangeLink.Title = Language.Base.Gauges_Customize_WarningAlert;
				WarningHighRangeLink.Description = Language.Base.Gauges_Customize_RangeAlertText.Replace(RangeToken, Language.Base.Gauges_Customize_WarningRange);
				DangerHighRangeLink.Title = Language.Base.Gauges_Customize_DangerAlert;
				DangerHighRangeLink.Description = Language.Base.Gauges_Customize_RangeAlertText.Replace(RangeToken, Language.Base.Gauges_Customize_DangerRange);
			}
			else
			{
				WarningLowRangeLink.Title = Language.Base.Gauges_Customize_WarningAlert;
				WarningLowRangeLink.Description = Language.Base.Gauges_Customize_RangeAlertText.Replace(RangeToken, Language.Base.Gauges_Customize_WarningRange);
				DangerLowRangeLink.Title = Language.Base.Gauges_Customize_DangerAlert;
				DangerLowRangeLink.Description = Language.Base.Gauges_Customize_RangeAlertText.Replace(RangeToken, Language.Base.Gauges_Customize_DangerRange);
			}
			// These type-specific overrides come after the generic wording so they replace it.
			// EngineStatus and TPMS gauges also replace the danger text.
			if (GaugeType == BfVehicleDash.GaugeTypes.RegenState)
			{
				WarningLowRangeLink.Description = RegenWarningAlertText;
			}
			else if (GaugeType == BfVehicleDash.GaugeTypes.RetarderState)
			{
				WarningLowRangeLink.Description = RetarderWarningAlertText;
			}
			else if (GaugeType == BfVehicleDash.GaugeTypes.EngineStatus)
			{
				WarningLowRangeLink.Description = FaultWarningAlertText;
				DangerLowRangeLink.Description = FaultDangerAlertText;
			}
			else if (IsAlertIconTPMSGauge)
			{
				WarningLowRangeLink.Description = TPMSWarningAlertText;
				DangerLowRangeLink.Description = TPMSDangerAlertText;
			}
		}

		else
		{
			// All other gauges get low-range titles and texts. The high-range links are not
			// changed here.
			WarningLowRangeLink.Title = Language.Base.Gauges_Customize_WarningLow;
			WarningLowRangeLink.Description = RangeWarningLowAlertText;
			DangerLowRangeLink.Title = Language.Base.Gauges_Customize_DangerLow;
			DangerLowRangeLink.Description = RangeDangerLowAlertText;
		}

		// All four audio descriptions are refreshed whether or not their links end up visible.
		WarningLowAudioAlertLink.Description = GetShowAudioAlert(WarningLowRange);
		WarningHighAudioAlertLink.Description = GetShowAudioAlert(WarningHighRange);
		DangerLowAudioAlertLink.Description = GetShowAudioAlert(DangerLowRange);
		DangerHighAudioAlertLink.Description = GetShowAudioAlert(DangerHighRange);

		// SetCommonLayouts calls SetImageButtons again after its own visibility changes.
		SetImageButtons();
	}

	/// <summary>
	/// Puts the on or off message into AudioAlertText at ShowAudioAlertToken, according to
	/// Range.Show.
	/// </summary>
	private string GetShowAudioAlert(Range Range)
	{
		string Message;
		if (Range.Show)
			Message = Language.Base.Gauges_Customize_RangeAudioAlertOn;
		else
			Message = Language.Base.Gauges_Customize_RangeAudioAlertOff;
		return AudioAlertText.Replace(ShowAudioAlertToken, Message);
	}

	/// <summary>
	/// Sets every option's visibility for the selected gauge's kind and then enables the action
	/// buttons. Later assignments override earlier ones, so the order of the blocks decides the
	/// final state.
	/// </summary>
	void SetCommonLayouts()
	{
		if (App.IsEnding)
			return;

		if (!IsGaugeSelected)
			return;

		if (App.VehicleDash.Data.IsSimpleDash)
		{
			GaugePortraitFillLink.IsVisible = true;
			GaugeLandscapeFillLink.IsVisible = true;
		}
		else
		{
			GaugePortraitFillLink.IsVisible = false;
			GaugeLandscapeFillLink.IsVisible = false;
		}

		// Runs first so titles and descriptions match the gauge before their controls are shown.
		SetControlText();

		// The name checkbox needs a non-empty name and is never shown for text-only, map-only or
		// compass gauges.
		ShowNameCheckBox.IsVisible = Name != "" && !IsTextOnlyGauge && !IsMapOnlyGauge && !IsCompass;

		// A border-only gauge is text-only with an empty name and no map or image. It is computed
		// here because it later hides GaugeAlignmentLink and GaugeSizeLink.
		IsBorderOnlyGauge = IsTextOnlyGauge && Name == "" && !IsMapOnlyGauge && !IsImageGauge;

		// These start visible on every call. The branches below hide them again where needed.
		TemplateCheckBox.IsVisible = true;
		GaugeNameLink.IsVisible = true;
		NameFontSizeEntry.IsVisible = true;
		NameFontAttributePicker.IsVisible = true;
		LeftTextSpacingEntry.IsVisible = true;
		RightTextSpacingEntry.IsVisible = true;
		MiddleTextSpacingEntry.IsVisible = true;
		BottomTextSpacingEntry.IsVisible = true;

		// The torque option needs both a torque gauge and a known MaxTorque above 0.
		ShowTorqueCheckBox.IsVisible = IsTorqueGauge && App.Vehicle.MaxTorque > 0;
		CountDownCheckBox.IsVisible = IsCounterGauge;
		ShowECMSpeedCheckBox.IsVisible = false;
		// The ECM speed option appears only for speedometers when GPS speed is in use. Other
		// gauges have ShowECMSpeed cleared. A speedometer without GPS speed keeps its flag but
		// hides the checkbox.
		if (IsSpeedometerGauge)
		{
			if (App.Settings.Data.UseGPSSpeed)
				ShowECMSpeedCheckBox.IsVisible = true;
		}
		else
			ShowECMSpeed = false;

		var ShowECMFuelEconomyGauge = GaugeType == BfVehicleDash.GaugeTypes.AvgFuelEcon || GaugeType == BfVehicleDash.GaugeTypes.InstFuelEcon;
		ShowECMFuelEconomyCheckBox.IsVisible = false;
		// Each fuel economy gauge offers the ECM option only when the app calculates that economy
		// itself, and otherwise clears the flag. Other gauge types leave ShowECMFuelEconomy
		// untouched.
		if (GaugeType == BfVehicleDash.GaugeTypes.AvgFuelEcon)
		{
			if (App.Settings.Data.CalculateFuelEconomy)
				ShowECMFuelEconomyCheckBox.IsVisible = true;
			else
				ShowECMFuelEconomy = false;
		}
		else if (GaugeType == BfVehicleDash.GaugeTypes.InstFuelEcon)
		{
			if (App.Settings.Data.CalculateInstantFuelEconomy)
				ShowECMFuelEconomyCheckBox.IsVisible = true;
			else
				ShowECMFuelEconomy = false;
		}

		// ShowText is true when a name or value labels are shown. It drives the font and spacing
		// links after the branches.
		var ShowText = IsNameAvailable || ShowValueLabels;

		// Text and button gauges: a backdrop hides placement, grouping, border and colour options.
		if (IsTextButtonGauge)
		{
			LinearGaugeCheckBox.IsVisible = false;
			CircleGaugeCheckBox.IsVisible = false;
			ShowValueCheckBox.IsVisible = false;
			ColorsLink.IsVisible = !IsBackDrop;
			GroupNoLink.IsVisible = !IsBackDrop;
			GaugeLocationLink.IsVisible = !IsBackDrop;
			GaugeBordersLink.IsVisible = !IsBackDrop;
			LockGaugeCheckBox.IsVisible = !IsBackDrop;
			SnapToGridCheckBox.IsVisible = !IsBackDrop;
			SizeToGridCheckBox.IsVisible = !IsBackDrop;
			HideCruiseCheckBox.IsVisible = IsCruiseControl;
			ShowSecondsCheckBox.IsVisible = IsTimeGauge;
			ShowFullTripMeterCheckBox.IsVisible = IsTripMeter;

			// The attribute pickers copy the font size entries' visibility, so they must be set
			// after them.
			NameFontSizeEntry.IsVisible = IsNameAvailable || IsMapOnlyGauge;
			ValueFontSizeEntry.IsVisible = ShowValueLabels;
			NameFontAttributePicker.IsVisible = NameFontSizeEntry.IsVisible;
			ValueFontAttributePicker.IsVisible = ValueFontSizeEntry.IsVisible;

			GaugeAlignmentLink.IsVisible = !IsMapOnlyGauge && !IsBorderOnlyGauge && !IsBackDrop;
			// Decimals are offered only when the gauge's Decimals value is not App.ID.NotSet.
			DecimalsLink.IsVisible = Decimals != App.ID.NotSet;

			GaugeNameLink.IsVisible = !IsBackDrop && !IsMapOnlyGauge && !IsImageGauge;
			TemplateCheckBox.IsVisible = !IsBackDrop && !IsMapOnlyGauge;

			TextImageLink.IsVisible = (IsTextOnlyGauge || IsIconOnlyGauge) && !IsMapOnlyGauge;
			TextImageOptionsView.IsVisible = IsImageGauge;
			ImageResizeARCheckBox.IsVisible = IsBackDrop;
			ShowVolumeCheckBox.IsVisible = BfVehicleDash.IsFuelGauge(GaugeType);

			GaugeIntervalsLink.IsVisible = false;
			BarWidthLink.IsVisible = false;
			RimWidthLink.IsVisible = false;
			RangeWidthLink.IsVisible = false;
			ShowUMCheckBox.IsVisible = false;
			RotateCompassCheckBox.IsVisible = false;
			ShowHeadingCheckBox.IsVisible = false;
			ShowDirectionCheckBox.IsVisible = false;
			TireNoLink.IsVisible = IsTPMSGauge;
			
			// Heading and direction are exclusive, so each checkbox hides while the other option
			// is on. Direction gauges never show the heading checkbox because IsCompass is false
			// for them.
			if (IsCompass || GaugeType == BfVehicleDash.GaugeTypes.Direction)
			{
				ShowDirectionCheckBox.IsVisible = !ShowHeading;
				ShowHeadingCheckBox.IsVisible = IsCompass && !ShowDirection;
			}
			if (IsImageGauge || IsIconOnlyGauge)
				ImageBehindCheckBox.IsVisible = !IsBackDrop;
			// The units checkbox shows for time gauges only when IsMilitaryTime is off, always for
			// cruise set speed, and for plain value gauges that are not text, button, map, icon,
			// image, cruise or gear.
			if (IsTimeGauge)
				ShowUMCheckBox.IsVisible = !App.Settings.Data.IsMilitaryTime;
			else if (GaugeType == BfVehicleDash.GaugeTypes.CruiseSetSpeed)
				ShowUMCheckBox.IsVisible = true;
			else if (!IsTextOnlyGauge && !IsButtonGauge && !IsMapOnlyGauge && !IsIconOnlyGauge && !IsImageGauge && !IsCruiseControl && !IsGearGauge)
				ShowUMCheckBox.IsVisible = true;
		}
		
		else
		{
			// Graphic gauges: baseline values come first, then the compass and circle blocks
			// override them. For example, GaugeAnglesLink is set true, then to IsCircularGauge,
			// then false for circle gauges.
			LinearGaugeCheckBox.IsVisible = !IsCircleGauge && !IsCompass;
			CircleGaugeCheckBox.IsVisible = IsCircularGauge && !IsCompass;
			CircularGaugeLayouts1B.IsVisible = IsCircularGauge;
			CircularGaugeLayouts1C.IsVisible = true;
			CircularGaugeLayouts2.IsVisible = true;
			CircularGaugeLayouts3.IsVisible = true;

			GaugeIntervalsLink.IsVisible = !IsCircleGauge;
			RangeWidthLink.IsVisible = !IsCircleGauge;

			TireNoLink.IsVisible = false;
			TextImageLink.IsVisible = false;
			ShowDirectionCheckBox.IsVisible = false;
			ShowVolumeCheckBox.IsVisible = BfVehicleDash.IsFuelGauge(GaugeType);
			ShowUMCheckBox.IsVisible = ShowValueLabels;
			DecimalsLink.IsVisible = ShowValueLabels;
			GaugeAnglesLink.IsVisible = true;
			RimWidthLink.IsVisible = IsCircularGauge;
			ShowRimCheckBox.IsVisible = IsCircularGauge;
			BarWidthLink.IsVisible = IsLinearGauge;
			ScaleOnTopCheckBox.IsVisible = IsLinearGauge;
			GradientBarCheckBox.IsVisible = IsLinearGauge;
			VerticalOrientationCheckBox.IsVisible = IsLinearGauge;
			ShowTailCheckBox.IsVisible = IsCircularGauge;
			GaugeAnglesLink.IsVisible = IsCircularGauge;
			MatchNeedleColorCheckBox.IsVisible = IsCircularGauge;
			ScaleLabelFontSizeLink.IsVisible = ShowLabels;
			ShowValueCheckBox.IsVisible = true;

			// A simple dash hides grouping and placement controls.
			if (App.VehicleDash.Data.IsSimpleDash)
			{
				GroupNoLink.IsVisible = false;
				LockGaugeCheckBox.IsVisible = false;
				SnapToGridCheckBox.IsVisible = false;
				SizeToGridCheckBox.IsVisible = false;
				GaugeLocationLink.IsVisible = false;
			}
			else
			{
				GroupNoLink.IsVisible = true;
				LockGaugeCheckBox.IsVisible = true;
				SnapToGridCheckBox.IsVisible = true;
				SizeToGridCheckBox.IsVisible = true;
				GaugeLocationLink.IsVisible = true;
			}
			// Compass gauges hide intervals and range width in both RotateCompass cases. Only
			// CircularGaugeLayouts1B depends on rotation.
			if (GaugesParameter.IsCompass)
			{
				CircularGaugeLayouts1.IsVisible = false;
				CircularGaugeLayouts1C.IsVisible = false;
				CircularGaugeLayouts3.IsVisible = false;
				TemplateCheckBox.IsVisible = false;
				GaugeNameLink.IsVisible = false;
				BarWidthLink.IsVisible = false;
				RimWidthLink.IsVisible = false;
				ShowUMCheckBox.IsVisible = false;
				DecimalsLink.IsVisible = false;
				NameFontSizeEntry.IsVisible = false;
				NameFontAttributePicker.IsVisible = false;
				MiddleTextSpacingEntry.IsVisible = false;
				RotateCompassCheckBox.IsVisible = true;
				ShowTorqueCheckBox.IsVisible = false;
				if (RotateCompass)
				{
					CircularGaugeLayouts1B.IsVisible = false;
					GaugeIntervalsLink.IsVisible = false;
					RangeWidthLink.IsVisible = false;
				}
				else
				{
					CircularGaugeLayouts1B.IsVisible = true;
					GaugeIntervalsLink.IsVisible = false;
					RangeWidthLink.IsVisible = false;
				}
				ShowHeadingCheckBox.IsVisible = ShowValueLabels;
			}
			
			else
			{
				ShowHeadingCheckBox.IsVisible = false;
				RotateCompassCheckBox.IsVisible = false;
				CircularGaugeLayouts1.IsVisible = true;
				CircularGaugeLayouts1B.IsVisible = IsCircularGauge;
				CircularGaugeLayouts1C.IsVisible = true;
				GaugeIntervalsLink.IsVisible = !IsCircleGauge;
				RangeWidthLink.IsVisible = !IsCircleGauge;
			}

			// Circle gauges are handled last and override both compass branches, hiding angles,
			// intervals, range width and the compass options.
			if (IsCircleGauge)
			{
				CircularGaugeLayouts1.IsVisible = true;
				CircularGaugeLayouts2.IsVisible = false;
				CircularGaugeLayouts3.IsVisible = false;
				CircularGaugeLayouts1B.IsVisible = false;
				CircularGaugeLayouts1C.IsVisible = false;
				RangeWidthLink.IsVisible = false;
				GaugeAnglesLink.IsVisible = false;
				GaugeIntervalsLink.IsVisible = false;
				RimWidthLink.IsVisible = true;
				RotateCompassCheckBox.IsVisible = false;
				ShowHeadingCheckBox.IsVisible = false;
			}
		}
		// The settings from here on apply to every gauge kind.
		MetricCheckBox.IsVisible = IsMetricGauge;

		FontSizeLink.IsVisible = ShowText || IsMapOnlyGauge;
		FontAttributeLink.IsVisible = ShowText || IsMapOnlyGauge;

		// Border-only gauges never show a size. Other gauges show it unless they are a backdrop.
		if (IsBorderOnlyGauge)
			GaugeSizeLink.IsVisible = false;
		else
			GaugeSizeLink.IsVisible = !IsBackDrop;
		FrameSizeLink.IsVisible = !IsBackDrop;
		// Frame spacing only matters when the gauge has a frame.
		FrameSpacingLink.IsVisible = !IsBackDrop && HasFrame;
		TextSpacingLink.IsVisible = ShowText;
		// Middle spacing separates the name and value, so it needs both.
		MiddleTextSpacingLayout.IsVisible = IsNameAvailable && ShowValueLabels;

		// Must come before EnableButtons, which reads RangeAlertLayouts.IsVisible.
		SetAlertLayouts();

		SetImageButtons();

		EnableButtons(true);
	}

	/// <summary>
	/// Hides the alert sections, then shows the ones that fit graphic, graphic-text, alert and
	/// alert-icon/TPMS gauges. Compass gauges keep every alert section hidden. The range links
	/// themselves are set only inside the non-compass branch.
	/// </summary>
	private void SetAlertLayouts()
	{
		RangeAlertLayouts.IsVisible = false;
		WarningLowValueLink.IsVisible = false;
		WarningHighValueLink.IsVisible = false;
		DangerLowValueLink.IsVisible = false;
		DangerHighValueLink.IsVisible = false;
		GoodRangeLink.IsVisible = false;
		GaugePointsLink.IsVisible = false;
		GaugeCountersLink.IsVisible = false;

		if (IsGraphicGauge || IsGraphicTextGauge || IsAlertGauge || IsAlertIconTPMSGauge)
		{
			if (!IsCompass)
			{
				RangeAlertLayouts.IsVisible = true;
				AlertBackgroundCheckBox.IsVisible = IsGraphicTextGauge;
				if (IsGraphicGauge || IsGraphicTextGauge)
				{
					GoodRangeLink.IsVisible = true;
					GaugePointsLink.IsVisible = true;
					// This second assignment decides the result: counters show the counters link
					// instead of points.
					GaugePointsLink.IsVisible = !IsCounterGauge;
					GaugeCountersLink.IsVisible = IsCounterGauge;
				}
				else if (IsAlertGauge)
				{
					GoodRangeLink.IsVisible = true;
				}
				// && binds tighter than ||, so low ranges are hidden for count-up counters or for
				// any adapter buffer.
				if (IsCounterGauge && !IsCountDown || IsAdapterBuffer)
				{
					WarningLowRangeLink.IsVisible = false;
					DangerLowRangeLink.IsVisible = false;
				}
				else
				{
					WarningLowRangeLink.IsVisible = true;
					// Danger-low stays hidden only for alert-icon gauges that are RegenState or
					// RetarderState. Low value entries are hidden for every alert-icon gauge.
					DangerLowRangeLink.IsVisible = !IsAlertIconTPMSGauge || (GaugeType != BfVehicleDash.GaugeTypes.RegenState && GaugeType != BfVehicleDash.GaugeTypes.RetarderState);
					WarningLowValueLink.IsVisible = !IsAlertIconTPMSGauge;
					DangerLowValueLink.IsVisible = WarningLowValueLink.IsVisible;
				}
				// High ranges are hidden for alert-icon/TPMS gauges, count-down counters, and
				// alert gauges that are neither adapter buffers nor counters. So a count-up
				// counter shows only high ranges and a count-down counter shows only low ones.
				if (IsAlertIconTPMSGauge || (IsCounterGauge && IsCountDown || IsAlertGauge && !IsAdapterBuffer && !IsCounterGauge))
				{
					WarningHighRangeLink.IsVisible = false;
					DangerHighRangeLink.IsVisible = false;
				}
				else
				{
					WarningHighRangeLink.IsVisible = true;
					DangerHighRangeLink.IsVisible = true;
				}
			}
		}
	}

	/// <summary>
	/// All buttons take the same flag, except Alerts, which also needs the alert layouts to be
	/// visible. So passing true still leaves Alerts disabled for gauges without alert settings.
	/// </summary>
	private void EnableButtons(bool IsEnabled)
	{
		ShowButton.IsEnabled = IsEnabled;
		SaveButton.IsEnabled = IsEnabled;
		ResetButton.IsEnabled = IsEnabled;
		RemoveButton.IsEnabled = IsEnabled;
		AlertsButton.IsEnabled = IsEnabled && RangeAlertLayouts.IsVisible;
	}
	#endregion
}
