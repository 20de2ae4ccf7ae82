/*
 * Supplies a dashboard with the live values, text and times its gauges show, and adjusts gauge
 * parameters for button images, torque or tank-volume scales, alert icons, grid snapping and
 * background colour. Numeric readings go through the GetGaugeData overloads. They temporarily
 * overwrite the shared App.Settings.Data.Metric flag with the gauge's own IsMetric and restore it
 * in a finally block, so anything that consults the flag during the read sees the gauge's choice.
 * GetDashImages and AddImage share the ImageArray and DashImage fields. GetDashImages clears and
 * refills ImageArray on every call.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Gauges;


namespace FennoVan
{
	public partial class BfVehicleDash
	{
		/// <summary>
		/// Posts a device notification with the bare text first, then appends two localized
		/// suffixes for the confirm dialog. It plays the alert's sound and speech settings and
		/// returns the user's yes/no answer.
		/// </summary>
		async Task<bool> ShowAlert(string AlertTitle, string AlertText, Audio.Alert Alert)
		{
			App.DeviceHelper.ShowNotification(AlertTitle, AlertText);
			AlertText = AlertText + Language.Base.Gauges_View_TapMoreInfo + Language.Base.Dash_View_AlertContinue;
			return await App.Alert.ShowConfirmAlertYesNo(AlertTitle, AlertText, Alert.AlertDuration, Alert.AlertCount, Alert.File, Alert.AudioVolume, Alert.TTSText, Alert.Pitch, Alert.TTSVolume);
		}

		/// <summary>
		/// Assigns a built-in day image for the button and navigation gauge types only. Every other
		/// type keeps its current DayImage, and NightImage is never touched.
		/// </summary>
		void SetButtonImage(GaugesParameter GaugeParameter)
		{
			switch (GaugeParameter.GaugeType)
			{
				case GaugeTypes.Dimmer:
					GaugeParameter.DayImage = "dimmer.png";
					break;
				case GaugeTypes.NightMode:
					GaugeParameter.DayImage = "night_mode.png";
					break;
				case GaugeTypes.FuelFillUp:
					GaugeParameter.DayImage = "fuel.png";
					break;
				case GaugeTypes.TripReset:
					GaugeParameter.DayImage = "trip_reset.png";
					break;
				case GaugeTypes.BackPage:
					GaugeParameter.DayImage = "back.png";
					break;
				case GaugeTypes.HomePage:
					GaugeParameter.DayImage = "home.png";
					break;
				case GaugeTypes.TripPage:
					GaugeParameter.DayImage = "trip.png";
					break;
				case GaugeTypes.DrivePage:
					GaugeParameter.DayImage = "drive.png";
					break;
				case GaugeTypes.FaultsPage:
					GaugeParameter.DayImage = "faults.png";
					break;
				case GaugeTypes.TPMSPage:
					GaugeParameter.DayImage = "tpms.png";
					break;
				case GaugeTypes.Reconnect:
					GaugeParameter.DayImage = "reconnect.png";
					break;
				case GaugeTypes.CloseApp:
					GaugeParameter.DayImage = "close.png";
					break;
			}
		}

		/// <summary>
		/// Returns display text for text-style gauges: enum states go through Helper.FormatEnum,
		/// and the cruise set speed is cast to int before formatting, so 65.8 formats as 65.
		/// CruiseControl and any unlisted type yield an empty string.
		/// </summary>
		public string GetTextStringData(Gauge BFGauge)
		{
			switch (BFGauge.GaugeType)
			{
				case GaugeTypes.FanState:
					return Helper.FormatEnum(App.Vehicle.FanState);
				case GaugeTypes.BrakePedal:
					return Helper.FormatEnum(App.Vehicle.BrakeSwitch);
				case GaugeTypes.Direction:
					return App.GPS.Direction(BFGauge.ShowDirection);
				case GaugeTypes.CruiseControl:
					return "";
				case GaugeTypes.CruiseState:
					return Helper.FormatEnum(App.Vehicle.CruiseState);
				case GaugeTypes.CruiseSetSpeed:
					return Helper.FormatNumber((int)App.Vehicle.CruiseSpeed, true);
				case GaugeTypes.TorqueMode:
					return Helper.FormatEnum(App.Vehicle.TorqueMode);
				default:
					return "";
			}
		}

		/// <summary>
		/// HomeTime always uses the helper's home time. DualTime switches between home and local
		/// time on ShowHomeTime. LocalTime converts UtcNow to local, while unlisted types fall back
		/// to DateTime.Now.
		/// </summary>
		public DateTime GetTextTimeData(GaugeTypes GaugeType, bool ShowHomeTime = false)
		{
			switch (GaugeType)
			{
				case GaugeTypes.HomeTime:
					return Helper.GetHomeTime();
				case GaugeTypes.LocalTime:
					return DateTime.UtcNow.ToLocalTime();
				case GaugeTypes.DualTime:
					if (ShowHomeTime)
						return Helper.GetHomeTime();
					return DateTime.UtcNow.ToLocalTime();
				default:
					return DateTime.Now;
			}
		}

		/// <summary>
		/// Tire gauges are handled here because they need the tire number. The cast requires those
		/// gauges to be BfTextGauge instances. All other types go to the id-based overload, which
		/// saves the already overridden flag and may override it again from the stored parameter,
		/// so a found parameter's IsMetric wins during that read.
		/// </summary>
		public double GetGaugeData(Gauge BFGauge)
		{
			bool IsMetricStored = App.Settings.Data.Metric;
			App.Settings.Data.Metric = BFGauge.IsMetric;
			double Result;
			int TireNo;
			try
			{
				switch (BFGauge.GaugeType)
				{
					case GaugeTypes.TireTemp:
						// TireNo is 1-based in the gauge: tire 3 reads Tires[2], and a tire number
						// of 0 or less returns App.ID.NotSet instead of indexing.
						TireNo = ((BfTextGauge)BFGauge).TireNo - 1;
						if (TireNo < 0)
							return App.ID.NotSet;
						return App.Vehicle.Tires[TireNo].Temperature;
					case GaugeTypes.TirePressure:
						TireNo = ((BfTextGauge)BFGauge).TireNo - 1;
						if (TireNo < 0)
							return App.ID.NotSet;
						return App.Vehicle.Tires[TireNo].Pressure;
					default:
						Result = GetGaugeData(BFGauge.GaugeId, BFGauge.GaugeType);
						break;
				}
			}
			finally
			{
				// Runs on the early tire returns and on exceptions too, so the global Metric flag
				// never stays switched to the gauge's setting.
				App.Settings.Data.Metric = IsMetricStored;
			}
			return Result;
		}

		/// <summary>
		/// Looks up the stored parameter to choose the unit flag and the ECM-versus-calculated
		/// options. When none is found, Metric stays as the caller left it and both ECM options
		/// count as off. Several types share one source: Odometer and MilesCounter, TotalHours and
		/// HoursCounter, Direction and Compass. Unlisted types return App.ID.NotSet.
		/// </summary>
		public double GetGaugeData(long GaugeId, GaugeTypes GaugeType)
		{
			bool IsMetricStored;
			GaugesParameter GaugeParameter;

			IsMetricStored = App.Settings.Data.Metric;
			GaugeParameter = GetParameter(GaugeId, GaugeType);
			if (GaugeParameter != null)
				App.Settings.Data.Metric = GaugeParameter.IsMetric;
			try
			{
				switch (GaugeType)
				{
					case GaugeTypes.RPM:
						return App.Vehicle.RPM;
					case GaugeTypes.Speedometer:
						// The ECM-reported speed is used only when a parameter exists and asks for
						// it; otherwise the app's own Speed value is returned.
						if (GaugeParameter != null && GaugeParameter.ShowECMSpeed)
							return App.Vehicle.ECMSpeed;
						else
							return App.Vehicle.Speed;
					case GaugeTypes.Odometer:
					case GaugeTypes.MilesCounter:
						return App.Vehicle.OdometerDistance;
					case GaugeTypes.FanSpeed:
						return App.Vehicle.FanSpeed;
					case GaugeTypes.EngineLoad:
						return App.Vehicle.EngineLoad;
					case GaugeTypes.EngineTorque:
						return App.Vehicle.EngineTorque;
					case GaugeTypes.DriverTorque:
						return App.Vehicle.DriverTorque;
					case GaugeTypes.Horsepower:
						return App.Vehicle.Horsepower;
					case GaugeTypes.CoolantLevel:
						return App.Vehicle.CoolantLevel;
					case GaugeTypes.FuelLevel:
						return App.Vehicle.FuelLevel;
					case GaugeTypes.FuelTank1:
						return App.Vehicle.PrimaryFuelLevel;
					case GaugeTypes.FuelTank2:
						return App.Vehicle.SecondaryFuelLevel;
					case GaugeTypes.DefLevel:
						return App.Vehicle.DefLevel;
					case GaugeTypes.Battery:
						return App.Vehicle.BatteryPotential;
					case GaugeTypes.CoolantTemp:
						return App.Vehicle.CoolantTemp;
					case GaugeTypes.OilTemp:
						return App.Vehicle.OilTemp;
					case GaugeTypes.TransTemp:
						return App.Vehicle.TransTemp;
					case GaugeTypes.ExhaustTemp:
						return App.Vehicle.ExhaustTemp;
					case GaugeTypes.IntakeTemp:
						return App.Vehicle.IntakeTemp;
					case GaugeTypes.OutsideTemp:
						return App.Vehicle.AmbientTemp;
					case GaugeTypes.RetarderTemp:
						return App.Vehicle.RetarderTemp;
					case GaugeTypes.RetarderPercent:
						return App.Vehicle.RetarderPercent;
					case GaugeTypes.OilPressure:
						return App.Vehicle.OilPressure;
					case GaugeTypes.FuelPressure:
						return App.Vehicle.FuelPressure;
					case GaugeTypes.IntakePressure:
						return App.Vehicle.IntakePressure;
					case GaugeTypes.CoolantPressure:
						return App.Vehicle.CoolantPressure;
					case GaugeTypes.CrankcasePressure:
						return App.Vehicle.CrankcasePressure;
					case GaugeTypes.BrakeAppPressure:
						return App.Vehicle.BrakeAppPressure;
					case GaugeTypes.AirPressure1:
						return App.Vehicle.BrakePrimaryPressure;
					case GaugeTypes.AirPressure2:
						return App.Vehicle.BrakeSecondaryPressure;
					case GaugeTypes.BarPressure:
						return App.Vehicle.BarPressure;
					case GaugeTypes.TotalHours:
					case GaugeTypes.HoursCounter:
						return App.Vehicle.TotalHours;
					case GaugeTypes.DefConcentration:
						return App.Vehicle.DefConcentration;
					case GaugeTypes.Throttle:
						return App.Vehicle.ThrottlePos;
					case GaugeTypes.AccelPedal:
						return App.Vehicle.AccPedPos;
					case GaugeTypes.FuelRate:
						return App.Vehicle.FuelRate;
					case GaugeTypes.HoursRemaining:
						return App.Vehicle.HoursRemaining;
					case GaugeTypes.FuelUsed:
						return App.Vehicle.TotalFuelUsed;
					case GaugeTypes.AvgFuelEcon:
						// The average and instantaneous economy gauges both key off the same
						// ShowECMFuelEconomy flag.
						if (GaugeParameter != null && GaugeParameter.ShowECMFuelEconomy)
							return App.Vehicle.ECMAvgFuelEcon;
						else
							return App.Vehicle.AvgFuelEcon;
					case GaugeTypes.InstFuelEcon:
						if (GaugeParameter != null && GaugeParameter.ShowECMFuelEconomy)
							return App.Vehicle.ECMInstFuelEcon;
						else
							return App.Vehicle.InstFuelEcon;
					case GaugeTypes.Direction:
					case GaugeTypes.Compass:
						return App.GPS.GetHeading();
					case GaugeTypes.Elevation:
						return App.GPS.GetElevation();
					case GaugeTypes.FuelRemaining:
						return App.Vehicle.FuelRemaining;
					case GaugeTypes.DistanceToEmpty:
						return App.Vehicle.DistanceRemaining;
					case GaugeTypes.DefTemp:
						return App.Vehicle.DefTemp;
					case GaugeTypes.DefUsed:
						return App.Vehicle.DefUsed;
					case GaugeTypes.DefEconomy:
						return App.Vehicle.DefEconomy;
					case GaugeTypes.DefRemaining:
						return App.Vehicle.DefRemaining;
					case GaugeTypes.DefDistRemaining:
						return App.Vehicle.DefDistRemaining;
					case GaugeTypes.DPFIntakeTemp:
						return App.Vehicle.DPFIntakeTemp;
					case GaugeTypes.DPFExhaustTemp:
						return App.Vehicle.DPFExhaustTemp;
					case GaugeTypes.DPFIntakePressure:
						return App.Vehicle.DPFIntakePressure;
					case GaugeTypes.DPFAshPercent:
						return App.Vehicle.DPFAshPercent;
					case GaugeTypes.DPFSootPercent:
						return App.Vehicle.DPFSootPercent;
					case GaugeTypes.TripDistance:
						return App.Trip.Distance();
					case GaugeTypes.TripFuelUsed:
						return App.Trip.FuelUsed();
					case GaugeTypes.TripDefUsed:
						return App.Trip.DefUsed();
					case GaugeTypes.TripFuelEcon:
						return App.Trip.FuelEconomy(true);
					case GaugeTypes.TripDefEcon:
						return App.Trip.DefEconomy();
					case GaugeTypes.TripDistRemaining:
						return App.Trip.FuelDistRemaining();
					case GaugeTypes.TripDefDistRemaining:
						return App.Trip.DefDistRemaining();
					case GaugeTypes.InputBuffer:
						return 25;

					default:
						return App.ID.NotSet;
				}
			}
			finally
			{
				// Restores whatever Metric held on entry, which for calls from the Gauge overload
				// is that gauge's setting, not the original user setting.
				App.Settings.Data.Metric = IsMetricStored;
			}
		}

		/// <summary>
		/// Collects the image files used by image-only, icon-only and alert-icon gauges of
		/// App.VehicleDash. Alert icons add their six good, warning and danger variants. The same
		/// ArrayList instance is cleared and returned each time, so a caller still holding an
		/// earlier result sees it change.
		/// </summary>
		public ArrayList GetDashImages()
		{
			ImageArray.Clear();
			foreach (GaugesParameter GaugeParameter in App.VehicleDash.GaugesParameters)
			{
				if (GaugeParameter.IsImageOnly || GaugeParameter.IsIconOnly || GaugeParameter.IsAlertIcon)
				{
					AddImage(GaugeParameter.DayImage);
					AddImage(GaugeParameter.NightImage);
					if (GaugeParameter.IsAlertIcon)
					{
						AddImage(GaugeParameter.DayGoodImage);
						AddImage(GaugeParameter.NightGoodImage);
						AddImage(GaugeParameter.DayWarningImage);
						AddImage(GaugeParameter.NightWarningImage);
						AddImage(GaugeParameter.DayDangerImage);
						AddImage(GaugeParameter.NightDangerImage);
					}
				}
			}
			return ImageArray;
		}

		/// <summary>
		/// Skips empty names, files for which IsUserIcon is false and files that read back as zero
		/// bytes. The file is read before the duplicate check, and a name already in ImageArray is
		/// not added twice.
		/// </summary>
		void AddImage(string FileName)
		{
			if (FileName == "")
				return;
			if (!IsUserIcon(FileName))
				return;
			DashImage = new DashImageClass();
			DashImage.FileName = FileName;
			DashImage.Image = Helper.ReadFileBytes(Helper.GetPath(GaugesImagePath, FileName, "", ""));
			if (DashImage.Image.Length == 0)
				return;
			foreach (DashImageClass TestImage in ImageArray)
			{
				if (DashImage.FileName == TestImage.FileName)
					return;
			}
			ImageArray.Add(DashImage);
		}

		/// <summary>
		/// Torque mode scales from 0 with no decimals. Percent mode is a fixed 0 to 100 scale with
		/// one decimal and ticks of 10 and 5. Both modes reset GoodRange to 0 and clear all four
		/// warning and danger limits to NotSet, because old limits would not fit the new scale.
		/// </summary>
		public void UpdateShowTorque(GaugesParameter GaugeParameter, bool ShowTorque)
		{
			GaugeParameter.ShowTorque = ShowTorque;
			if (GaugeParameter.ShowTorque)
			{
				GaugeParameter.StartPoint = 0;
				GaugeParameter.Decimals = 0;
				// Demo mode or an unknown maximum torque of 0 falls back to a fixed 0 to 1000
				// scale.
				if (App.IsDemoMode || (App.Vehicle.MaxTorque == 0))
				{
					GaugeParameter.ShowEndPoint = true;
					GaugeParameter.EndPoint = 1000;
					GaugeParameter.Interval = 100;
					GaugeParameter.SubInterval = 50;
				}
				else
				{
					GaugeParameter.ShowEndPoint = false;
					GaugeParameter.EndPoint = App.Vehicle.MaxTorque;
					// Aims for about six major ticks rounded down to hundreds. For MaxTorque 1850,
					// 1850/6/100 is 3.08, truncated to 3, giving 300. For MaxTorque 500 the result
					// is 0, so it becomes 100.
					GaugeParameter.Interval = 100 * ((int)(GaugeParameter.EndPoint / 6 / 100));
					if (GaugeParameter.Interval == 0)
						GaugeParameter.Interval = 100;
					GaugeParameter.SubInterval = 50;
				}
			}
			else
			{
				GaugeParameter.ShowEndPoint = true;
				GaugeParameter.EndPoint = 100;
				GaugeParameter.StartPoint = 0;
				GaugeParameter.Decimals = 1;
				GaugeParameter.Interval = 10;
				GaugeParameter.SubInterval = 5;
			}
			GaugeParameter.ShowStartPoint = true;
			GaugeParameter.GoodRange = 0;
			GaugeParameter.WarningLowRange.Value = App.ID.NotSet;
			GaugeParameter.WarningHighRange.Value = App.ID.NotSet;
			GaugeParameter.DangerLowRange.Value = App.ID.NotSet;
			GaugeParameter.DangerHighRange.Value = App.ID.NotSet;
		}

		/// <summary>
		/// Converts a gauge scale between percent and tank volume by scaling intervals, GoodRange
		/// and limits. A capacity of 0 or less returns false before anything changes. A return of
		/// true means the scale was rescaled.
		/// </summary>
		public bool UpdateShowVolume(GaugesParameter GaugeParameter, bool ShowVolume, double TankCapacity)
		{
			double PercentConvert;
			if (TankCapacity <= 0)
				return false;
			GaugeParameter.ShowVolume = ShowVolume;
			if (ShowVolume)
			{
				// If the end point already equals the target, ShowVolume is still updated but
				// nothing is rescaled, which prevents scaling the same values twice.
				if (GaugeParameter.EndPoint == TankCapacity)
					return false;
				GaugeParameter.EndPoint = TankCapacity;
				// With capacity 200, switching to volume multiplies by 2, so Interval 10 becomes
				// 20. Switching back multiplies by 100/200, returning it to 10.
				PercentConvert = TankCapacity / 100;
			}
			else
			{
				if (GaugeParameter.EndPoint == 100)
					return false;
				GaugeParameter.EndPoint = 100;
				PercentConvert = 100 / TankCapacity;
			}
			GaugeParameter.Interval *= PercentConvert;
			// Intervals that shrink below 1 become 0. For example, capacity 50 turns Interval 1
			// into 0.5, then 0, and a later conversion cannot bring that interval back.
			if (GaugeParameter.Interval < 1)
				GaugeParameter.Interval = 0;
			GaugeParameter.SubInterval *= PercentConvert;
			if (GaugeParameter.SubInterval < 1)
				GaugeParameter.SubInterval = 0;
			GaugeParameter.GoodRange *= PercentConvert;
			// Limits equal to NotSet or 0 are left alone so the sentinel and zero keep their
			// meaning. GoodRange is always scaled.
			if ((GaugeParameter.WarningLowRange.Value != App.ID.NotSet) && (GaugeParameter.WarningLowRange.Value != 0))
				GaugeParameter.WarningLowRange.Value *= PercentConvert;
			if ((GaugeParameter.WarningHighRange.Value != App.ID.NotSet) && (GaugeParameter.WarningHighRange.Value != 0))
				GaugeParameter.WarningHighRange.Value *= PercentConvert;
			if ((GaugeParameter.DangerLowRange.Value != App.ID.NotSet) && (GaugeParameter.DangerLowRange.Value != 0))
				GaugeParameter.DangerLowRange.Value *= PercentConvert;
			if ((GaugeParameter.DangerHighRange.Value != App.ID.NotSet) && (GaugeParameter.DangerHighRange.Value != 0))
				GaugeParameter.DangerHighRange.Value *= PercentConvert;
			return true;
		}

		/// <summary>
		/// Disables auto-save and locks the dash. It turns grid sizing and snapping off at dash
		/// level and on every gauge before saving, so the saved layout is fixed.
		/// </summary>
		public async Task UpdateLoadDash()
		{
			Data.AutoSaveDash = false;
			Data.LockGauges = true;
			Data.SizeToGrid = false;
			Data.SnapToGrid = false;
			foreach (GaugesParameter GaugeParameter in Data.GaugesParametersArray)
			{
				GaugeParameter.IsLocked = true;
				GaugeParameter.SizeToGrid = false;
				GaugeParameter.SnapToGrid = false;
			}
			await Save(false, true);
		}

		/// <summary>
		/// An empty file name resets all four default day images of an alert icon and clears their
		/// night images. A name equal to the NA, Good, Warning or Danger file name resets only that
		/// day image and keeps its night image. Any other name changes nothing.
		/// </summary>
		public void ResetIconImages(GaugesParameter GaugeParameter, string AlertIconDayFileName = "")
		{
			GaugesParameter DefaultGaugesParameter;
			DefaultGaugesParameter = LoadDefaultGaugesParameter(GaugeParameter.GaugeType);
			if (DefaultGaugesParameter.IsAlertIcon)
			{
				if ((AlertIconDayFileName == "") || (AlertIconDayFileName == NAFileName))
				{
					GaugeParameter.DayImage = DefaultGaugesParameter.DayImage;
					if (AlertIconDayFileName == "")
						GaugeParameter.NightImage = "";
				}
				if ((AlertIconDayFileName == "") || (AlertIconDayFileName == GoodFileName))
				{
					GaugeParameter.DayGoodImage = DefaultGaugesParameter.DayGoodImage;
					if (AlertIconDayFileName == "")
						GaugeParameter.NightGoodImage = "";
				}
				if ((AlertIconDayFileName == "") || (AlertIconDayFileName == WarningFileName))
				{
					GaugeParameter.DayWarningImage = DefaultGaugesParameter.DayWarningImage;
					if (AlertIconDayFileName == "")
						GaugeParameter.NightWarningImage = "";
				}
				if ((AlertIconDayFileName == "") || (AlertIconDayFileName == DangerFileName))
				{
					GaugeParameter.DayDangerImage = DefaultGaugesParameter.DayDangerImage;
					if (AlertIconDayFileName == "")
						GaugeParameter.NightDangerImage = "";
				}
			}
			else
			{
				// CruiseControl is the one non-alert type that also gets the default night image;
				// other types have their night image cleared.
				if (GaugeParameter.GaugeType == GaugeTypes.CruiseControl)
				{
					GaugeParameter.DayImage = DefaultGaugesParameter.DayImage;
					GaugeParameter.NightImage = DefaultGaugesParameter.NightImage;
				}
				else
				{
					GaugeParameter.DayImage = DefaultGaugesParameter.DayImage;
					GaugeParameter.NightImage = "";
				}
			}
		}

		/// <summary>
		/// Rounds a position to the nearest grid multiple when a grid size is above 1. With a grid
		/// of 20, X 47 gives 2.85, truncated to 2, so 40, while X 51 becomes 60. Positions at or
		/// before the screen offset stay put.
		/// </summary>
		public void SetSnapAbsoluteXY(ref double AbsoluteX, ref double AbsoluteY, double FullScreenOffsetY = 0)
		{
			if (Data.GridSizeHorizontal > 1)
			{
				if (AbsoluteX - App.FullScreenOffsetX > 0)
					AbsoluteX = (int)(((AbsoluteX) / Data.GridSizeHorizontal) + 0.5) * Data.GridSizeHorizontal;
			}
			if (Data.GridSizeVertical > 1)
			{
				// The test uses App.FullScreenOffsetY, but the rounding subtracts the
				// FullScreenOffsetY argument, which defaults to 0 and is not added back.
				if (AbsoluteY - App.FullScreenOffsetY > 0)
					AbsoluteY = (int)(((AbsoluteY - FullScreenOffsetY) / Data.GridSizeVertical) + 0.5) * Data.GridSizeVertical;
			}
		}

		/// <summary>
		/// Chooses the day or night background colour from App.IsDashDayTime.
		/// </summary>
		public async Task<Microsoft.Maui.Graphics.Color> GetDashBackgroundColor(bool TryOnce = true)
		{
			try
			{
				if (App.IsDashDayTime)
					return await App.Colors.GetDayColor(Data.Day_BackgroundColorName);
				return await App.Colors.GetNightColor(Data.Night_BackgroundColorName);
			}
			catch (Exception)
			{
				// After any failure the dash is saved and the lookup retried exactly once with
				// TryOnce false. A second failure returns the default colour instead of recursing
				// again.
				if (TryOnce)
				{
					await Save(false, false);
					return await GetDashBackgroundColor(false);
				}
				else
					return App.Colors.DefaultColor;
			}
		}
	}
}
