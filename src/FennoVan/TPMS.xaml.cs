/*
 * Shows the tire-pressure-monitoring readings of one tire at a time, chosen by a one-based axle
 * and tire-number pair. ShowPage sets the localized labels and copies each axle's trailer flag
 * from settings onto the flat vehicle tire list, then picks a starting tire through
 * CheckSelectedTire. ConnectData requests tire pressure data, adding trailer data when there are
 * trailer tires. UpdateGUI and ShowDemo both redraw through RefreshUI, which maps the axle and
 * tire pair to a flat tire index. The Prev and Next buttons step through the tires, wrapping
 * across axles. When TPMS is disabled in settings, the buttons are turned off and no data is
 * requested or drawn.
 */
using System;using System.Threading.Tasks;using System.CodeDom.Compiler;using Microsoft.Maui.Layouts;using Microsoft.Maui.Controls.Xaml;using Microsoft.Maui.Controls.Shapes;using Microsoft.Maui.Controls.PlatformConfiguration;using Microsoft.Maui.Graphics;using Microsoft.Maui.Controls.Compatibility;using Microsoft.Maui.Controls.Internals;using Microsoft.Maui.Controls;using Microsoft.Maui;using Microsoft.Maui.Storage;using Microsoft.Maui.Media;namespace FennoVan;
public partial class TPMS : BasePage
{	private int TireIndex;
	
	private const string DashSeparator = " - ";

	/// <summary>
	/// Makes RefreshUI return at once while a refresh is already running.
	/// </summary>
	private bool IsRefreshingUI;

	/// <summary>
	/// One-based axle and tire position; they keep their values when CheckSelectedTire finds no
	/// tire to select.
	/// </summary>
	private int Axle = 1;
	private int TireNumber = 1;

	public TPMS()
	{
		Controls.PrefixWidthPercent = 35;
		
		this.InitializeComponent();
	} //End Constructor TPMS

	public override async Task OnStartup(bool IgnoreAlerts = false)
	{
		// Passes true for IgnoreAlerts, whatever the caller gave.
		await base.OnStartup(true);
	} //End Sub OnStartup

	public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
	{
		// Ignores its parameters and always shows this page scrolled to the top.
		await base.ShowPage(this, this.PageScrollView, true);
		
		PageTitle.SetProperties(this.Title);
		
		TPMSTitle.SetProperties(Language.Base.TPMS_Title);
		AxleText.SetProperties(Language.Base.TPMS_Axle);
		NumberText.SetProperties(Language.Base.TPMS_Number);
		PressureText.SetProperties(Language.Base.TPMS_Pressure);
		TemperatureText.SetProperties(Language.Base.TPMS_Temperature);
		LeakageRateText.SetProperties(Language.Base.TPMS_LeakageRate);
		StatusText.SetProperties(Language.Base.TPMS_Status);
		SensorStatusText.SetProperties(Language.Base.TPMS_SensorStatus);
		TemperatureStatusText.SetProperties(Language.Base.TPMS_TemperatureStatus);
		ElectricalFaultText.SetProperties(Language.Base.TPMS_ElectricalFault);
		PressureLevelText.SetProperties(Language.Base.TPMS_PressureLevel);
		
		PrevButton.Text = Language.Base.TPMS_PrevButton;
		NextButton.Text = Language.Base.TPMS_NextButton;
		
		// When disabled, it returns before the trailer flags or the selected tire are set.
		if(!App.Settings.Data.TPMSEnabled)
		{
			PrevButton.IsEnabled = false;
			NextButton.IsEnabled = false;
			
			await Alert.ShowAlert(Language.Base.TPMS_Title, Language.Base.TPMS_Disabled);
			
			return;
		}
		
		PrevButton.IsEnabled = true;
		NextButton.IsEnabled = true;
		
		// TempIndex walks the flat tire list in axle order, so a layout of 2 then 4 tires fills
		// indices 0-1 for axle 0 and 2-5 for axle 1. RefreshUI relies on this same order.
		int TempIndex = 0;
		
		// Index of the first axle flagged as trailer; only the tires on that axle get
		// IsFrontTrailerAxle true. With trailer axles 2 and 3, axle 2 is the front one and axle 3
		// is not.
		int MinFrontTrailerAxle = -1;
		
		for(int Index01 = 0; Index01 < 5; Index01++)
		{
			for(int Index02 = 0; Index02 < App.Settings.Data.TPMSAxles[Index01].Tires; Index02++)
			{
				App.Vehicle.Tires[TempIndex].IsTrailer = App.Settings.Data.TPMSAxles[Index01].IsTrailer;
				
				if(App.Vehicle.Tires[TempIndex].IsTrailer)
				{
					if(MinFrontTrailerAxle < 0)
						MinFrontTrailerAxle = Index01;
						
					App.Vehicle.Tires[TempIndex].IsFrontTrailerAxle = (Index01 == MinFrontTrailerAxle);
				}
				
				TempIndex++;
			}
		
		}
			
		LineSeparator01.SetColors();

		CheckSelectedTire();
	} //End Sub ShowPage

	private void CheckSelectedTire()
	{
		// Priority is the tire selected on the dashboard, but only when coming from DashView and
		// that tire has an axle assigned; otherwise the alerting tire is used.
		TireIndex = -1;
		
		if(App.PreviousAppPage == App.Pages.DashView)
		{
			int SelectedTireIndex = DashView.SelectedTireNo;
			
			if(SelectedTireIndex >= 0 && App.Vehicle.Tires[SelectedTireIndex].Axle != App.ID.NotSet)
				TireIndex = SelectedTireIndex;
		}
			
		if(TireIndex < 0)
			TireIndex = App.Vehicle.TireAlertIndex;
		
		if(TireIndex >= 0)
		{
			// The tire's Axle and Number are zero-based, so 1 is added for the page's one-based
			// fields.
			Axle = App.Vehicle.Tires[TireIndex].Axle + 1;
			TireNumber = App.Vehicle.Tires[TireIndex].Number + 1;
		}
	} //End Sub CheckSelectedTire

	public override async Task<bool> ConnectData
		(
			bool ForceMonitoring = false,
			bool ForceShowVehicleVIN = false,
			bool IsReconnectingData = false,
			bool IsMoreDataToConnect = true
		)
	{
		// A failure in the base connection stops here and reports false.
		if(! await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, IsMoreDataToConnect))
			return false;

		// Disabled TPMS still counts as success, but nothing is requested.
		if(!App.Settings.Data.TPMSEnabled)
			return true;

		await App.CommData.SendPid(BFPIDs.TirePressure);
		
		// Trailer pressures need their own PID and are requested only when the vehicle has trailer
		// tires.
		if(App.Vehicle.HasTrailerTires)
			await App.CommData.SendPid(BFPIDs.TrailerPressure);
		
		return await DataConnected();
	} //End Sub ConnectData

	public override async Task ShowDemo()
	{
		await base.ShowDemo();
		
		if(!App.Settings.Data.TPMSEnabled)
			return;
			
		RefreshUI();
	} //End Sub ShowDemo

	public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
	{
		if(! await base.UpdateGUI(IsFirstTime))
			return false;

		// Unlike ShowDemo, a disabled TPMS makes this report false.
		if(!App.Settings.Data.TPMSEnabled)
			return false;

		RefreshUI();

		return true;
	} //End UpdateGUI
	
	private void RefreshUI()
	{
		if(IsRefreshingUI)
			return;
		
		IsRefreshingUI = true;
		
		// Sums the tire counts of the axles before the current one, then adds the zero-based
		// position. For Axle 2 and TireNumber 3, with 2 tires on the first axle, the index is 2 +
		// 2 = 4.
		TireIndex = 0;
		
		for(int Index = 0; Index < Axle - 1; Index++)
			TireIndex += App.Settings.Data.TPMSAxles[Index].Tires;
		
		TireIndex += (TireNumber - 1);
		
		bool TireIsTrailer = App.Vehicle.Tires[TireIndex].IsTrailer;
		bool TireIsFrontTrailerAxle = App.Vehicle.Tires[TireIndex].IsFrontTrailerAxle;
		double TirePressure = App.Vehicle.Tires[TireIndex].Pressure;
		double TireTemperature = App.Vehicle.Tires[TireIndex].Temperature;
		double TireLeakageRate = App.Vehicle.Tires[TireIndex].LeakageRate;
		TireStatuses TireStatus = App.Vehicle.Tires[TireIndex].Status;
		TireSensorStatuses TireSensorStatus = App.Vehicle.Tires[TireIndex].SensorStatus;
		TirePressureLevels TirePressureLevel = App.Vehicle.Tires[TireIndex].PressureLevel;
		TireElectricalFaults TireElectricalFault = App.Vehicle.Tires[TireIndex].ElectricalFault;
		TireTemperatureStatuses TireTemperatureStatus = App.Vehicle.Tires[TireIndex].TemperatureStatus;
		
		AxleText.Text = Helper.FormatNumber(Axle, true);
		NumberText.Text = Helper.FormatNumber(TireNumber, true);
		PressureText.Text = Helper.FormatNumber(TirePressure) + Helper.GetUM(UnitOfMeasures.Pressure, false);
		TemperatureText.Text = Helper.FormatNumber(TireTemperature) + Helper.GetUM(UnitOfMeasures.Temp);
		// The leakage rate is multiplied by 60 and shown with two decimals and the per-minute
		// unit, so 0.05 becomes 3.00.
		LeakageRateText.Text = Helper.FormatNumber((TireLeakageRate * 60), 2, true) + Helper.GetUM(UnitOfMeasures.PerMinute);
		StatusText.Text = Helper.FormatEnum(TireStatus);
		SensorStatusText.Text = Helper.FormatEnum(TireSensorStatus);
		PressureLevelText.Text = Helper.FormatEnum(TirePressureLevel);
		ElectricalFaultText.Text = Helper.FormatEnum(TireElectricalFault);
		TemperatureStatusText.Text = Helper.FormatEnum(TireTemperatureStatus);
		
		string PostText = "";
		
		if(TireIsTrailer)
			PostText = Language.Base.TPMS_Trailer;
		
		// Axle 1 and the first trailer axle read as front, and every other axle reads as rear. The
		// trailer label comes first, so the first trailer axle shows the trailer text followed by
		// the front text.
		if(Axle == 1 || TireIsFrontTrailerAxle)
			PostText += Language.Base.TPMS_Front;
		else
			PostText += Language.Base.TPMS_Rear;
		
		AxleText.Text = AxleText.Text + DashSeparator + PostText;
		
		string SideText = "";
		
		// A two-tire axle is only left (1) or right (2). Any other count uses the four-tire
		// layout: 1 left outside, 2 left inside, 3 right inside, 4 right outside.
		if(App.Settings.Data.TPMSAxles[Axle - 1].Tires == 2)
		{
			if(TireNumber == 1)
				SideText = Language.Base.TPMS_Left;
			else
				SideText = Language.Base.TPMS_Right;
		}
		else
		{
			if(TireNumber <= 2)
				SideText = Language.Base.TPMS_Left;
			else
				SideText = Language.Base.TPMS_Right;
			
			if(TireNumber == 1 || TireNumber == 4)
				SideText += Language.Base.TPMS_Outside;
			else
				SideText += Language.Base.TPMS_Inside;
		}
		
		NumberText.Text = NumberText.Text + DashSeparator + SideText;
		
		// Each label first gets its default color, and the checks below then override it. Every
		// check tests a different enum value of one field, so at most one override applies per
		// status.
		Controls.SetTextColor(Axle, AxleText);
		Controls.SetTextColor(TireNumber, NumberText);
		Controls.SetTextColor(TirePressure, PressureText);
		Controls.SetTextColor(TireTemperature, TemperatureText);
		Controls.SetTextColor(TireLeakageRate, LeakageRateText);
		Controls.SetTextColorNA(StatusText);
		Controls.SetTextColorNA(SensorStatusText);
		Controls.SetTextColorNA(TemperatureStatusText);
		Controls.SetTextColorNA(ElectricalFaultText);
		Controls.SetTextColorNA(PressureLevelText);

		if(TireLeakageRate > 0)
			LeakageRateText.TextColor = App.Colors.DataCritical;

		if(TireStatus == TireStatuses.Leaking)
			StatusText.TextColor = App.Colors.DataCritical;

		if(TirePressureLevel == TirePressureLevels.ExtremeUnder || TirePressureLevel == TirePressureLevels.ExtremeOver)
		{
			PressureText.TextColor = App.Colors.DataCritical;
			PressureLevelText.TextColor = App.Colors.DataCritical;
		}

		if(TireTemperatureStatus == TireTemperatureStatuses.Over)
		{
			TemperatureText.TextColor = App.Colors.DataCritical;
			TemperatureStatusText.TextColor = App.Colors.DataCritical;
		}

		if(TireStatus == TireStatuses.Error)
			StatusText.TextColor = App.Colors.DataWarning;

		if(TireSensorStatus == TireSensorStatuses.Off)
			SensorStatusText.TextColor = App.Colors.DataWarning;

		if(TireTemperatureStatus == TireTemperatureStatuses.Error)
		{
			TemperatureText.TextColor = App.Colors.DataWarning;
			TemperatureStatusText.TextColor = App.Colors.DataWarning;
		}

		if(TirePressureLevel == TirePressureLevels.Over || TirePressureLevel == TirePressureLevels.Under || TirePressureLevel == TirePressureLevels.AcrossAxle || TirePressureLevel == TirePressureLevels.Error)
		{
			PressureText.TextColor = App.Colors.DataWarning;
			PressureLevelText.TextColor = App.Colors.DataWarning;
		}

		if(TireElectricalFault == TireElectricalFaults.Faulted || TireElectricalFault == TireElectricalFaults.Error)
			ElectricalFaultText.TextColor = App.Colors.DataWarning;

		IsRefreshingUI = false;
	} //End Sub RefreshUI

	private void PrevButton_Clicked(object sender, EventArgs e)
	{
		// Going below tire 1 moves to the last tire of the previous axle, and from axle 1 it wraps
		// to the last axle, App.Vehicle.TPMSAxles. From axle 2 tire 1, this lands on the last tire
		// of axle 1.
		TireNumber--;

		if(TireNumber == 0)
		{
			Axle--;
			
			if(Axle == 0)
				Axle = App.Vehicle.TPMSAxles;
			
			TireNumber = App.Settings.Data.TPMSAxles[Axle - 1].Tires;
		}

		RefreshUI();
	} //End Sub PrevButton_Clicked

	private void NextButton_Clicked(object sender, EventArgs e)
	{
		// Going past the axle's tire count moves to tire 1 of the next axle, and going past the
		// last axle wraps back to axle 1.
		TireNumber++;

		if(TireNumber > App.Settings.Data.TPMSAxles[Axle - 1].Tires)
		{
			Axle++;
			TireNumber = 1;
			
			if(Axle > App.Vehicle.TPMSAxles)
				Axle = 1;
		}

		RefreshUI();
	} //End Sub NextButton_Clicked
} //End Class TPMS
