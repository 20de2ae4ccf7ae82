/*
 * Sits between J1708 decoding and the shared J1708.Data store. Each write-only static property
 * takes a raw reading and, unless App.Settings.Data.IgnoreJ1708Filtering is set, drops values
 * outside fixed limits and holds back a value that jumps more than a fixed band from the last
 * accepted one until such jumps repeat. Each property keeps its own static held value and counter,
 * so there is one filter state per signal, shared by every caller. Temperature setters publish the
 * held value through Helper.FarenheitToCelcius. ValidFaultCode applies J1708's validity checks to
 * fault codes and debounces repeats in a static pending list that ClearFaults prunes by MID.
 */
using System;

namespace FennoVan
{
	/// <summary>
	/// Prevents J1708 data spikes from reaching FennoVan
	/// An occasional J1708 data element (variable) is inconsistent while the rest of the data is consistent
	/// This class uses limits and variation to prevent obvious bad data from reaching FennoVan
	/// </summary>
	public class J1708Filter
	{
		/// <summary>
		/// A pending fault code and how many times it has been seen. All fields take part in the
		/// equality used by the list lookups.
		/// </summary>
		private struct _FaultCode
		{
			/// <summary>
			/// Count records how many repeat reports of the same code have been seen while it is
			/// pending. ValidFaultCode stores 0 on the first report and 1 on the second, and
			/// removes the entry on the third.
			/// </summary>
			public int Count;
			public int MID;
			public int SidPid;
			public int FMI;
			/// <summary>
			/// IsSID selects which J1708 validity test ValidFaultCode applies to SidPid. It also
			/// takes part in equality, so the same number reported once as a SID and once as a PID
			/// is tracked as two separate pending codes.
			/// </summary>
			public bool IsSID;
			public bool IsExpanded;
		}
		/// <summary>
		/// Holds fault codes seen but not yet accepted. Entries are boxed _FaultCode values matched
		/// by value equality on every field, Count included.
		/// </summary>
		static System.Collections.ArrayList FaultCodes = new System.Collections.ArrayList();
		/// <summary>
		/// A changed value is held back until the out-of-band count exceeds this, so it must arrive
		/// 3 times in a row before it is published. InstFuelEcon uses 10 instead.
		/// </summary>
		private const int GoodCount = 2; // Number of times to allow a new bad value before using the bad value

		/// <summary>
		/// The accepted range is 0 to RPM_Max inclusive. RPM_Variance is the band around the held
		/// value inside which a new reading is accepted at once.
		/// </summary>
		const short RPM_Max = 3000;
		const short RPM_Variance = 100;
		/// <summary>
		/// RPM_Count counts consecutive readings outside the band, and _RPM is the last accepted
		/// reading. Both are static, so one filter state is shared by every caller that sets RPM.
		/// </summary>
		static byte RPM_Count = 0;
		static short _RPM = 0;
		public static short RPM
		{
			set
			{
				// The bypass writes the raw value and leaves _RPM and RPM_Count untouched. Once
				// filtering is enabled again, the next reading is judged against whatever value
				// was held before the bypass.
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.RPM = value;
					return;
				}
				// Out-of-range readings are dropped and the published value is left unchanged. The
				// pending jump count is reset, so a jump must repeat without an out-of-range
				// reading in between.
				if((value < 0) || (value > RPM_Max))
				{
					RPM_Count = 0;
					return;
				}
				// A negative published value is taken as "no reading yet". In that case the first
				// in-range value is accepted without a variance check.
				if(J1708.Data.RPM < 0)
				{
					// The unset test reads the published J1708.Data.RPM, not _RPM. Anything that
					// sets the published value below zero therefore also restarts this filter.
					_RPM = value;
					RPM_Count = 0;
				}
				else
				{
					// For example, with 1500 held, readings of 1700 count 1, 2, 3, and the third
					// is published. A reading of 1550 in between resets the count to 0.
					if(value > _RPM + RPM_Variance)
						RPM_Count++;
					else if((value < _RPM - RPM_Variance) && (value != 0))
						RPM_Count++;
					else
					{
						// This branch is reached for readings within the band and for a drop to
						// exactly 0, which the lower test excludes. With 1500 held, a reading of 0
						// is published at once instead of being counted.
						_RPM = value;
						RPM_Count = 0;
					}
					// The jump is published on its third consecutive out-of-band reading, whatever
					// that reading is. The band is measured from the held value, not from the
					// previous jump: with 1500 held, readings of 1700, 2500 and 1800 publish 1800.
					if(RPM_Count > GoodCount)
					{
						_RPM = value;
						RPM_Count = 0;
					}
				}
				// When a jump is rejected, the previous filtered value is written again.
				J1708.Data.RPM = _RPM;
			}
		}

		/// <summary>
		/// Speed_Max is 90 × 1.609344, which is about 144.8. The variance is about 16.1.
		/// </summary>
		const double Speed_Max = 90.0 * Const.MphToKph;
		/// <summary>
		/// The band is a fixed width on either side of the held speed, not a percentage of it.
		/// </summary>
		const double Speed_Variance = 10.0 * Const.MphToKph;
		/// <summary>
		/// Speed_Count and _Speed hold the per-signal state in the same way as RPM_Count and _RPM.
		/// </summary>
		static byte Speed_Count = 0;
		static double _Speed = 0;
		public static double Speed
		{
			set
			{
				// This is the same bypass as RPM: the raw value is published and the held speed is
				// not refreshed.
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.Speed = value;
					return;
				}
				// Speed_Max is also the only check applied by LoResMaxSpeed and CruiseSpeed, so
				// changing it changes all three setters.
				if((value < 0) || (value > Speed_Max))
				{
					Speed_Count = 0;
					return;
				}
				if(J1708.Data.Speed < 0)
				{
					_Speed = value;
					Speed_Count = 0;
				}
				else
				{
					// As with RPM, a drop to exactly 0 is accepted without counting. Any other
					// drop larger than Speed_Variance must occur three times in a row before it is
					// published.
					if(value > _Speed + Speed_Variance)
						Speed_Count++;
					else if((value < _Speed - Speed_Variance) && (value != 0))
						Speed_Count++;
					else
					{
						_Speed = value;
						Speed_Count = 0;
					}
					if(Speed_Count > GoodCount)
					{
						_Speed = value;
						Speed_Count = 0;
					}
				}
				J1708.Data.Speed = _Speed;
			}
		}

		/// <summary>
		/// Distance_Max is 3000 × 1609.344. Distance_Variance is 2 × 1.609344, which is about 3.2,
		/// so the two use different factors.
		/// </summary>
		const double Distance_Max = 3000.0 * Const.MilesToMeters;
		/// <summary>
		/// Distance_Variance is the largest increase accepted in one step. There is no lower
		/// tolerance, as the checks below show.
		/// </summary>
		const double Distance_Variance = 2.0 * Const.MilesToKm;
		/// <summary>
		/// Distance_Count and _Distance are the filter state for the LoResDistance signal.
		/// </summary>
		static byte Distance_Count = 0;
		static double _Distance = 0;
		public static double Distance
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.LoResDistance = value;
					return;
				}
				// The local Distance hides the property's own name inside the setter. It is only a
				// copy of value and is used only in the range test.
				double Distance = value;
				if((value < 0) || (Distance > Distance_Max))
				{
					Distance_Count = 0;
					return;
				}
				if(J1708.Data.LoResDistance < 0)
				{
					_Distance = value;
					Distance_Count = 0;
				}
				else
				{
					// Distance is treated as non-decreasing: any reading below the held value
					// counts, including 0, with no zero exception. With 500.0 held, 499.9 counts
					// as out-of-band, 500.0 is accepted, and a step up of no more than
					// Distance_Variance is accepted.
					if(value > _Distance + Distance_Variance)
						Distance_Count++;
					else if(value < _Distance)
						Distance_Count++;
					else
					{
						_Distance = value;
						Distance_Count = 0;
					}
					// Three consecutive lower readings are accepted, so the held distance can go
					// backwards. The count resets on any accepted reading or out-of-range reading.
					if(Distance_Count > GoodCount)
					{
						_Distance = value;
						Distance_Count = 0;
					}
				}
				J1708.Data.LoResDistance = _Distance;
			}
		}

		/// <summary>
		/// Odometer reuses Distance_Max and Distance_Variance but keeps its own count and held
		/// value, so the two signals are filtered independently.
		/// </summary>
		static byte Odometer_Count = 0;
		static double _Odometer = 0;
		public static double Odometer
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.LoResOdometer = value;
					return;
				}
				// This uses the same local-copy pattern as Distance, and the local is named
				// Distance here too.
				double Distance = value;
				if((value < 0) || (Distance > Distance_Max))
				{
					Odometer_Count = 0;
					return;
				}
				if(J1708.Data.LoResOdometer < 0)
				{
					_Odometer = value;
					Odometer_Count = 0;
				}
				else
				{
					// The monotonic rule is the same as for Distance: increases of no more than
					// Distance_Variance are accepted at once, and any decrease is counted.
					if(value > _Odometer + Distance_Variance)
						Odometer_Count++;
					else if(value < _Odometer)
						Odometer_Count++;
					else
					{
						_Odometer = value;
						Odometer_Count = 0;
					}
					if(Odometer_Count > GoodCount)
					{
						_Odometer = value;
						Odometer_Count = 0;
					}
				}
				J1708.Data.LoResOdometer = _Odometer;
			}
		}

		/// <summary>
		/// TotalHours_Max and IdleHours_Max are separate upper limits. Hours_Variance is the
		/// one-step band shared by both hour counters.
		/// </summary>
		const double TotalHours_Max = 122400;
		const double IdleHours_Max = 54400;
		/// <summary>
		/// Hours_Variance allows an increase of at most 1.0 per call. With 1000.0 held, 1000.8 is
		/// accepted, while 1001.5 and 999.9 each count as out-of-band.
		/// </summary>
		const double Hours_Variance = 1.0;
		/// <summary>
		/// TotalHours_Count and _TotalHours are the filter state for the total hours signal.
		/// </summary>
		static byte TotalHours_Count = 0;
		static double _TotalHours = 0;
		public static double TotalHours
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.TotalHours = value;
					return;
				}
				if((value < 0) || (value > TotalHours_Max))
				{
					TotalHours_Count = 0;
					return;
				}
				if(J1708.Data.TotalHours < 0)
				{
					_TotalHours = value;
					TotalHours_Count = 0;
				}
				else
				{
					// Hour counters use the non-decreasing rule, so any reading below the held
					// value counts, including 0.
					if(value > _TotalHours + Hours_Variance)
						TotalHours_Count++;
					else if(value < _TotalHours)
						TotalHours_Count++;
					else
					{
						_TotalHours = value;
						TotalHours_Count = 0;
					}
					if(TotalHours_Count > GoodCount)
					{
						_TotalHours = value;
						TotalHours_Count = 0;
					}
				}
				J1708.Data.TotalHours = _TotalHours;
			}
		}

		/// <summary>
		/// IdleHours keeps its own state but follows the same non-decreasing rule and the shared
		/// Hours_Variance.
		/// </summary>
		static byte IdleHours_Count = 0;
		static double _IdleHours = 0;
		public static double IdleHours
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.IdleHours = value;
					return;
				}
				// IdleHours is range-checked against IdleHours_Max, not TotalHours_Max.
				if((value < 0) || (value > IdleHours_Max))
				{
					IdleHours_Count = 0;
					return;
				}
				if(J1708.Data.IdleHours < 0)
				{
					_IdleHours = value;
					IdleHours_Count = 0;
				}
				else
				{
					if(value > _IdleHours + Hours_Variance)
						IdleHours_Count++;
					else if(value < _IdleHours)
						IdleHours_Count++;
					else
					{
						_IdleHours = value;
						IdleHours_Count = 0;
					}
					if(IdleHours_Count > GoodCount)
					{
						_IdleHours = value;
						IdleHours_Count = 0;
					}
				}
				J1708.Data.IdleHours = _IdleHours;
			}
		}

		/// <summary>
		/// These constants are named after total fuel but serve as the limits for the LoResFuelUsed
		/// setter.
		/// </summary>
		const double TotalFuelUsed_Max = 1000000.0 * Const.GalToLiters;
		/// <summary>
		/// The band is two units of the GalToLiters conversion and applies only upward. Decreases
		/// are always counted.
		/// </summary>
		const double TotalFuelUsed_Variance = 2.0 * Const.GalToLiters;
		/// <summary>
		/// LoResFuelUsed_Count and _LoResFuelUsed are the filter state for the low-resolution fuel
		/// total.
		/// </summary>
		static byte LoResFuelUsed_Count = 0;
		static double _LoResFuelUsed = 0;
		public static double LoResFuelUsed
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.LoResFuelUsed = value;
					return;
				}
				if((value < 0) || (value > TotalFuelUsed_Max))
				{
					LoResFuelUsed_Count = 0;
					return;
				}
				if(J1708.Data.LoResFuelUsed < 0)
				{
					_LoResFuelUsed = value;
					LoResFuelUsed_Count = 0;
				}
				else
				{
					if(value > _LoResFuelUsed + TotalFuelUsed_Variance)
						LoResFuelUsed_Count++;
					else if(value < _LoResFuelUsed)
						LoResFuelUsed_Count++;
					else
					{
						_LoResFuelUsed = value;
						LoResFuelUsed_Count = 0;
					}
					if(LoResFuelUsed_Count > GoodCount)
					{
						_LoResFuelUsed = value;
						LoResFuelUsed_Count = 0;
					}
				}
				J1708.Data.LoResFuelUsed = _LoResFuelUsed;
			}
		}

		const double IdleFuelUsed_Max = 30000.0 * Const.GalToLiters;
		/// <summary>
		/// IdleFuelUsed_Variance evaluates to a plain 2.0 with no Const factor, unlike the other
		/// fuel constants, which pass through GalToLiters.
		/// </summary>
		const double IdleFuelUsed_Variance = 1.0 * 2.0;
		static byte IdleFuelUsed_Count = 0;
		static double _IdleFuelUsed = 0;
		public static double IdleFuelUsed
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.IdleFuelUsed = value;
					return;
				}
				if((value < 0) || (value > IdleFuelUsed_Max))
				{
					IdleFuelUsed_Count = 0;
					return;
				}
				if(J1708.Data.IdleFuelUsed < 0)
				{
					_IdleFuelUsed = value;
					IdleFuelUsed_Count = 0;
				}
				else
				{
					// With 40.0 held, 41.5 is accepted, 42.5 counts as a jump, and 39.9 counts as
					// a drop.
					if(value > _IdleFuelUsed + IdleFuelUsed_Variance)
						IdleFuelUsed_Count++;
					else if(value < _IdleFuelUsed)
						IdleFuelUsed_Count++;
					else
					{
						_IdleFuelUsed = value;
						IdleFuelUsed_Count = 0;
					}
					if(IdleFuelUsed_Count > GoodCount)
					{
						_IdleFuelUsed = value;
						IdleFuelUsed_Count = 0;
					}
				}
				J1708.Data.IdleFuelUsed = _IdleFuelUsed;
			}
		}

		/// <summary>
		/// FuelRate_Max and the 3-unit band are both scaled by Const.GalToLiters.
		/// </summary>
		const double FuelRate_Max = 30.0 * Const.GalToLiters;
		const double FuelRate_Variance = 3.0 * Const.GalToLiters; // 3 gph variance
		static byte FuelRate_Count = 0;
		static double _FuelRate = 0;
		public static double FuelRate
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.FuelRate = value;
					return;
				}
				if((value < 0) || (value > FuelRate_Max))
				{
					FuelRate_Count = 0;
					return;
				}
				if(J1708.Data.FuelRate < 0)
				{
					_FuelRate = value;
					FuelRate_Count = 0;
				}
				else
				{
					// As with RPM, a rate that falls to exactly 0 is accepted at once. Other drops
					// wider than the band must occur three times in a row.
					if(value > _FuelRate + FuelRate_Variance)
						FuelRate_Count++;
					else if((value < _FuelRate - FuelRate_Variance) && (value != 0))
						FuelRate_Count++;
					else
					{
						_FuelRate = value;
						FuelRate_Count = 0;
					}
					if(FuelRate_Count > GoodCount)
					{
						_FuelRate = value;
						FuelRate_Count = 0;
					}
				}
				J1708.Data.FuelRate = _FuelRate;
			}
		}

		/// <summary>
		/// Variance is a fifth of the maximum, about 4.25, a fixed band rather than 20% of the
		/// current value.
		/// </summary>
		const double InstFuelEcon_Max = 21.2571853;
		const double InstFuelEcon_Variance = InstFuelEcon_Max / 5; // 20%
		/// <summary>
		/// Both sides of the band are used and neither has a zero exception. With 8.0 held, a
		/// reading of 0 counts as out-of-band.
		/// </summary>
		static byte InstFuelEcon_Count = 0;
		static double _InstFuelEcon = 0;
		public static double InstFuelEcon
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.InstFuelEcon = value;
					return;
				}
				if((value < 0) || (value > InstFuelEcon_Max))
				{
					InstFuelEcon_Count = 0;
					return;
				}
				if(J1708.Data.InstFuelEcon < 0)
				{
					_InstFuelEcon = value;
					InstFuelEcon_Count = 0;
				}
				else
				{
					// With 8.0 held, any reading above about 12.25 or below about 3.75 is counted
					// against the longer threshold below.
					if(value > _InstFuelEcon + InstFuelEcon_Variance)
						InstFuelEcon_Count++;
					else if(value < _InstFuelEcon - InstFuelEcon_Variance)
						InstFuelEcon_Count++;
					else
					{
						_InstFuelEcon = value;
						InstFuelEcon_Count = 0;
					}
					// This reading needs more than 10 consecutive out-of-band values (11) before a
					// jump is published, instead of GoodCount.
					if(InstFuelEcon_Count > 10)
					{
						_InstFuelEcon = value;
						InstFuelEcon_Count = 0;
					}
				}
				J1708.Data.InstFuelEcon = _InstFuelEcon;
			}
		}

		/// <summary>
		/// AveFuelEcon_Max is the upper limit for AvgFuelEcon, and its band is a fifth of that,
		/// about 1.2754.
		/// </summary>
		const double AveFuelEcon_Max = 6.37715559;
		const double AveFuelEcon_Variance = AveFuelEcon_Max / 5; // 20%
		/// <summary>
		/// AvgFuelEcon_Count and _AvgFuelEcon are the filter state for average fuel economy.
		/// </summary>
		static byte AvgFuelEcon_Count = 0;
		static double _AvgFuelEcon = 0;
		public static double AvgFuelEcon
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.AvgFuelEcon = value;
					return;
				}
				if((value < 0) || (value > AveFuelEcon_Max))
				{
					AvgFuelEcon_Count = 0;
					return;
				}
				if(J1708.Data.AvgFuelEcon < 0)
				{
					_AvgFuelEcon = value;
					AvgFuelEcon_Count = 0;
				}
				else
				{
					// With 5.0 held, readings above about 6.2754 or below about 3.7246 count.
					// Unlike InstFuelEcon, the usual GoodCount of 2 applies.
					if(value > _AvgFuelEcon + AveFuelEcon_Variance)
						AvgFuelEcon_Count++;
					else if(value < _AvgFuelEcon - AveFuelEcon_Variance)
						AvgFuelEcon_Count++;
					else
					{
						_AvgFuelEcon = value;
						AvgFuelEcon_Count = 0;
					}
					if(AvgFuelEcon_Count > GoodCount)
					{
						_AvgFuelEcon = value;
						AvgFuelEcon_Count = 0;
					}
				}
				J1708.Data.AvgFuelEcon = _AvgFuelEcon;
			}
		}

		/// <summary>
		/// Percent_Max and Percent_Variance are shared by FuelLevel, CoolantLevel, FanSpeed,
		/// EngineLoad, EngineTorque, RetarderPercent, AccPedPos and ThrottlePos, so changing either
		/// one affects all eight setters.
		/// </summary>
		const double Percent_Max = 100.0;
		const double Percent_Variance = 10.0;
		/// <summary>
		/// FuelLevel_Count and _FuelLevel are the filter state for the primary fuel level.
		/// </summary>
		static byte FuelLevel_Count = 0;
		static double _FuelLevel = 0;
		public static double FuelLevel
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.PrimaryFuelLevel = value;
					return;
				}
				if((value < 0) || (value > Percent_Max))
				{
					FuelLevel_Count = 0;
					return;
				}
				if(J1708.Data.PrimaryFuelLevel < 0)
				{
					_FuelLevel = value;
					FuelLevel_Count = 0;
				}
				else
				{
					// With 50 held, 61 counts, 40 is accepted, 39 counts, and 0 is accepted at
					// once because of the zero exception.
					if(value > _FuelLevel + Percent_Variance)
						FuelLevel_Count++;
					else if((value < _FuelLevel - Percent_Variance) && (value != 0))
						FuelLevel_Count++;
					else
					{
						_FuelLevel = value;
						FuelLevel_Count = 0;
					}
					if(FuelLevel_Count > GoodCount)
					{
						_FuelLevel = value;
						FuelLevel_Count = 0;
					}
				}
				J1708.Data.PrimaryFuelLevel = _FuelLevel;
			}
		}

		/// <summary>
		/// CoolantLevel uses the same percent band as FuelLevel but has no zero exception on the
		/// lower side.
		/// </summary>
		static byte CoolantLevel_Count = 0;
		static double _CoolantLevel = 0;
		public static double CoolantLevel
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.CoolantLevel = value;
					return;
				}
				if((value < 0) || (value > Percent_Max))
				{
					CoolantLevel_Count = 0;
					return;
				}
				if(J1708.Data.CoolantLevel < 0)
				{
					_CoolantLevel = value;
					CoolantLevel_Count = 0;
				}
				else
				{
					// With 80 held, a reading of 0 counts as out-of-band and is published only if
					// it occurs three times in a row.
					if(value > _CoolantLevel + Percent_Variance)
						CoolantLevel_Count++;
					else if(value < _CoolantLevel - Percent_Variance)
						CoolantLevel_Count++;
					else
					{
						_CoolantLevel = value;
						CoolantLevel_Count = 0;
					}
					if(CoolantLevel_Count > GoodCount)
					{
						_CoolantLevel = value;
						CoolantLevel_Count = 0;
					}
				}
				J1708.Data.CoolantLevel = _CoolantLevel;
			}
		}		

		/// <summary>
		/// Temperature limits are compared against the incoming value before conversion. Celsius is
		/// stored only when the value is published.
		/// </summary>
		const double ExhaustTemp_Max = 1600;
		/// <summary>
		/// The exhaust band is 40 raw units on either side. With 900 held, 950 and 850 count, while
		/// 930 is accepted.
		/// </summary>
		const double ExhaustTemp_Variance = 40;
		/// <summary>
		/// _ExhaustTemp holds the unconverted value. Only J1708.Data.ExhaustTemp is in Celsius.
		/// </summary>
		static byte ExhaustTemp_Count = 0;
		static double _ExhaustTemp = 0;
		public static double ExhaustTemp
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					// Even with filtering bypassed, the value still goes through
					// FarenheitToCelcius.
					J1708.Data.ExhaustTemp = Helper.FarenheitToCelcius(value);
					return;
				}
				if((value < 0) || (value > ExhaustTemp_Max))
				{
					ExhaustTemp_Count = 0;
					return;
				}
				// A negative Celsius value is treated as "unset" here, so a stored reading below 0
				// °C also skips the variance check.
				if(J1708.Data.ExhaustTemp < 0)
				{
					_ExhaustTemp = value;
					ExhaustTemp_Count = 0;
				}
				else
				{
					if(value > _ExhaustTemp + ExhaustTemp_Variance)
						ExhaustTemp_Count++;
					else if(value < _ExhaustTemp - ExhaustTemp_Variance)
						ExhaustTemp_Count++;
					else
					{
						_ExhaustTemp = value;
						ExhaustTemp_Count = 0;
					}
					if(ExhaustTemp_Count > GoodCount)
					{
						_ExhaustTemp = value;
						ExhaustTemp_Count = 0;
					}
				}
				// The conversion runs on every in-range call and is applied to the held value, not
				// the incoming one.
				J1708.Data.ExhaustTemp = Helper.FarenheitToCelcius(_ExhaustTemp);
			}
		}

		/// <summary>
		/// Oil, transmission, coolant and retarder temperatures share this layout: a raw upper
		/// limit, a 10-unit band, and a lower limit of 0 on the raw value.
		/// </summary>
		const double OilTemp_Max = 300;
		const double OilTemp_Variance = 10;
		static byte OilTemp_Count = 0;
		static double _OilTemp = 0;
		public static double OilTemp
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.OilTemp = Helper.FarenheitToCelcius(value);
					return;
				}
				if((value < 0) || (value > OilTemp_Max))
				{
					OilTemp_Count = 0;
					return;
				}
				// As with ExhaustTemp, the unset test reads the converted Celsius value. A
				// published reading below zero therefore also takes the next value without a
				// variance check.
				if(J1708.Data.OilTemp < 0)
				{
					_OilTemp = value;
					OilTemp_Count = 0;
				}
				else
				{
					if(value > _OilTemp + OilTemp_Variance)
						OilTemp_Count++;
					else if(value < _OilTemp - OilTemp_Variance)
						OilTemp_Count++;
					else
					{
						_OilTemp = value;
						OilTemp_Count = 0;
					}
					if(OilTemp_Count > GoodCount)
					{
						_OilTemp = value;
						OilTemp_Count = 0;
					}
				}
				// The held raw value is converted each time it is published, so the store never
				// sees the unconverted figure.
				J1708.Data.OilTemp = Helper.FarenheitToCelcius(_OilTemp);
			}
		}

		/// <summary>
		/// TransTemp has the same limits as OilTemp but its own constants and state, so either can
		/// be tuned alone.
		/// </summary>
		const double TransTemp_Max = 300;
		const double TransTemp_Variance = 10;
		static byte TransTemp_Count = 0;
		static double _TransTemp = 0;
		public static double TransTemp
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.TransTemp = Helper.FarenheitToCelcius(value);
					return;
				}
				if((value < 0) || (value > TransTemp_Max))
				{
					TransTemp_Count = 0;
					return;
				}
				// This is the same Celsius-based unset test as oil temperature.
				if(J1708.Data.TransTemp < 0)
				{
					_TransTemp = value;
					TransTemp_Count = 0;
				}
				else
				{
					if(value > _TransTemp + TransTemp_Variance)
						TransTemp_Count++;
					else if(value < _TransTemp - TransTemp_Variance)
						TransTemp_Count++;
					else
					{
						_TransTemp = value;
						TransTemp_Count = 0;
					}
					if(TransTemp_Count > GoodCount)
					{
						_TransTemp = value;
						TransTemp_Count = 0;
					}
				}
				J1708.Data.TransTemp = Helper.FarenheitToCelcius(_TransTemp);
			}
		}

		/// <summary>
		/// CoolantTemp has a lower upper limit, 270, than the oil and transmission temperatures.
		/// </summary>
		const double CoolantTemp_Max = 270;
		const double CoolantTemp_Variance = 10;
		static byte CoolantTemp_Count = 0;
		static double _CoolantTemp = 0;
		public static double CoolantTemp
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.CoolantTemp = Helper.FarenheitToCelcius(value);
					return;
				}
				if((value < 0) || (value > CoolantTemp_Max))
				{
					CoolantTemp_Count = 0;
					return;
				}
				// With 180 held, 191 and 169 count, while 190 and 170 are accepted.
				if(J1708.Data.CoolantTemp < 0)
				{
					_CoolantTemp = value;
					CoolantTemp_Count = 0;
				}
				else
				{
					if(value > _CoolantTemp + CoolantTemp_Variance)
						CoolantTemp_Count++;
					else if(value < _CoolantTemp - CoolantTemp_Variance)
						CoolantTemp_Count++;
					else
					{
						_CoolantTemp = value;
						CoolantTemp_Count = 0;
					}
					if(CoolantTemp_Count > GoodCount)
					{
						_CoolantTemp = value;
						CoolantTemp_Count = 0;
					}
				}
				J1708.Data.CoolantTemp = Helper.FarenheitToCelcius(_CoolantTemp);
			}
		}

		/// <summary>
		/// RetarderTemp's upper limit is 200 raw units, with the same 10-unit band.
		/// </summary>
		const double RetarderTemp_Max = 200;
		const double RetarderTemp_Variance = 10;
		static byte RetarderTemp_Count = 0;
		static double _RetarderTemp = 0;
		public static double RetarderTemp
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.RetarderTemp = Helper.FarenheitToCelcius(value);
					return;
				}
				if((value < 0) || (value > RetarderTemp_Max))
				{
					RetarderTemp_Count = 0;
					return;
				}
				// This is the same Celsius-based unset test as the other temperatures that use a 0
				// lower limit.
				if(J1708.Data.RetarderTemp < 0)
				{
					_RetarderTemp = value;
					RetarderTemp_Count = 0;
				}
				else
				{
					if(value > _RetarderTemp + RetarderTemp_Variance)
						RetarderTemp_Count++;
					else if(value < _RetarderTemp - RetarderTemp_Variance)
						RetarderTemp_Count++;
					else
					{
						_RetarderTemp = value;
						RetarderTemp_Count = 0;
					}
					if(RetarderTemp_Count > GoodCount)
					{
						_RetarderTemp = value;
						RetarderTemp_Count = 0;
					}
				}
				J1708.Data.RetarderTemp = Helper.FarenheitToCelcius(_RetarderTemp);
			}
		}

		const double IntakeTemp_Max = 250;
		/// <summary>
		/// Intake, air input and ambient temperatures have a lower limit of -20 raw units instead
		/// of 0.
		/// </summary>
		const double IntakeTemp_Min = (-20);
		const double IntakeTemp_Variance = 10;
		static byte IntakeTemp_Count = 0;
		static double _IntakeTemp = 0;
		public static double IntakeTemp
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.IntakeTemp = Helper.FarenheitToCelcius(value);
					return;
				}
				// -999 marks "no reading". Intake and ambient temperatures can be negative, so the
				// sentinel is used instead of < 0.
				if((value == App.ID.NotSet) || (value < IntakeTemp_Min) || (value > IntakeTemp_Max))
				{
					IntakeTemp_Count = 0;
					return;
				}
				// The unset test compares the published Celsius value with App.ID.NotSet only. A
				// negative published temperature still goes through the variance check.
				if(J1708.Data.IntakeTemp == App.ID.NotSet)
				{
					_IntakeTemp = value;
					IntakeTemp_Count = 0;
				}
				else
				{
					if(value > _IntakeTemp + IntakeTemp_Variance)
						IntakeTemp_Count++;
					else if(value < _IntakeTemp - IntakeTemp_Variance)
						IntakeTemp_Count++;
					else
					{
						_IntakeTemp = value;
						IntakeTemp_Count = 0;
					}
					if(IntakeTemp_Count > GoodCount)
					{
						_IntakeTemp = value;
						IntakeTemp_Count = 0;
					}
				}
				// With 40 held, 51 and 29 count, while 50 and 30 are accepted.
				J1708.Data.IntakeTemp = Helper.FarenheitToCelcius(_IntakeTemp);
			}
		}

		/// <summary>
		/// AirInputTemp mirrors IntakeTemp, with the same limits and band but separate state.
		/// </summary>
		const double AirInputTemp_Max = 250;
		const double AirInputTemp_Min = (-20);
		const double AirInputTemp_Variance = 10;
		static byte AirInputTemp_Count = 0;
		static double _AirInputTemp = 0;
		public static double AirInputTemp
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.AirInputTemp = Helper.FarenheitToCelcius(value);
					return;
				}
				if((value == App.ID.NotSet) || (value < AirInputTemp_Min) || (value > AirInputTemp_Max))
				{
					AirInputTemp_Count = 0;
					return;
				}
				// Only App.ID.NotSet on the published value lets a reading through without a band
				// check.
				if(J1708.Data.AirInputTemp == App.ID.NotSet)
				{
					_AirInputTemp = value;
					AirInputTemp_Count = 0;
				}
				else
				{
					if(value > _AirInputTemp + AirInputTemp_Variance)
						AirInputTemp_Count++;
					else if(value < _AirInputTemp - AirInputTemp_Variance)
						AirInputTemp_Count++;
					else
					{
						_AirInputTemp = value;
						AirInputTemp_Count = 0;
					}
					if(AirInputTemp_Count > GoodCount)
					{
						_AirInputTemp = value;
						AirInputTemp_Count = 0;
					}
				}
				J1708.Data.AirInputTemp = Helper.FarenheitToCelcius(_AirInputTemp);
			}
		}		

		/// <summary>
		/// The ambient range is -20 to 140 and the band is 5, half that of the other temperatures.
		/// </summary>
		const double OutsideTemp_Max = 140;
		const double OutsideTemp_Min = (-20);
		const double OutsideTemp_Variance = 5;
		static byte AmbientAirTemp_Count = 0;
		static double _AmbientAirTemp = 0;
		public static double AmbientAirTemp
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.AmbientTemp = Helper.FarenheitToCelcius(value);
					return;
				}
				// The user offset is applied only for the range check. The stored value is the raw
				// reading without the offset.
				double Temperature = value;
				// In metric mode the offset passes through FarenheitToCelcius before it is added
				// to the reading.
				if (App.Settings.Data.Metric) {
					Temperature += Helper.FarenheitToCelcius(App.Settings.Data.OutsideTempOffset);
				} else {
					Temperature += App.Settings.Data.OutsideTempOffset;
				}
				// The variance test below compares the raw value without the offset, so the two
				// checks can disagree near the limits.
				if((value == App.ID.NotSet) || (Temperature < OutsideTemp_Min) || (Temperature > OutsideTemp_Max))
				{
					AmbientAirTemp_Count = 0;
					return;
				}
				// As with intake, only App.ID.NotSet marks the published value as unset.
				if(J1708.Data.AmbientTemp == App.ID.NotSet)
				{
					_AmbientAirTemp = value;
					AmbientAirTemp_Count = 0;
				}
				else
				{
					// With 70 held, 76 and 64 count, while 75 and 65 are accepted. The offset
					// plays no part in this test.
					if(value > _AmbientAirTemp + OutsideTemp_Variance)
						AmbientAirTemp_Count++;
					else if(value < _AmbientAirTemp - OutsideTemp_Variance)
						AmbientAirTemp_Count++;
					else
					{
						_AmbientAirTemp = value;
						AmbientAirTemp_Count = 0;
					}
					if(AmbientAirTemp_Count > GoodCount)
					{
						_AmbientAirTemp = value;
						AmbientAirTemp_Count = 0;
					}
				}
				// The offset is not added to the published value either. Only the range test sees
				// it.
				J1708.Data.AmbientTemp = Helper.FarenheitToCelcius(_AmbientAirTemp);
			}
		}

		const double CoolantPressure_Max = 275.7904; // 40psi = 275.7904kPa
		const double CoolantPressure_Variance = 68.9476; // 10psi = 68.9476kPa
		/// <summary>
		/// CoolantPressure_Count and _CoolantPressure are the filter state for coolant pressure,
		/// which is filtered on both sides of the band with no zero exception.
		/// </summary>
		static byte CoolantPressure_Count = 0;
		static double _CoolantPressure = 0;
		public static double CoolantPressure
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.CoolantPressure = value;
					return;
				}
				if((value < 0) || (value > CoolantPressure_Max))
				{
					CoolantPressure_Count = 0;
					return;
				}
				if(J1708.Data.CoolantPressure < 0)
				{
					_CoolantPressure = value;
					CoolantPressure_Count = 0;
				}
				else
				{
					// With 100 held, readings above 168.9476 or below 31.0524 count.
					if(value > _CoolantPressure + CoolantPressure_Variance)
						CoolantPressure_Count++;
					else if(value < _CoolantPressure - CoolantPressure_Variance)
						CoolantPressure_Count++;
					else
					{
						_CoolantPressure = value;
						CoolantPressure_Count = 0;
					}
					if(CoolantPressure_Count > GoodCount)
					{
						_CoolantPressure = value;
						CoolantPressure_Count = 0;
					}
				}
				J1708.Data.CoolantPressure = _CoolantPressure;
			}
		}

		/// <summary>
		/// Fuel and oil pressure use identical limits and bands but separate constants, so one can
		/// be changed without the other.
		/// </summary>
		const double FuelPressure_Max = 689.476; // 100psi = 689.476kPa
		const double FuelPressure_Variance = 68.9476; // 10psi = 68.9476kPa
		static byte FuelPressure_Count = 0;
		static double _FuelPressure = 0;
		public static double FuelPressure
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.FuelPressure = value;
					return;
				}
				if((value < 0) || (value > FuelPressure_Max))
				{
					FuelPressure_Count = 0;
					return;
				}
				if(J1708.Data.FuelPressure < 0)
				{
					_FuelPressure = value;
					FuelPressure_Count = 0;
				}
				else
				{
					// With 300 held, 370 counts, 250 is accepted, and a reading of 0 counts.
					if(value > _FuelPressure + FuelPressure_Variance)
						FuelPressure_Count++;
					else if(value < _FuelPressure - FuelPressure_Variance)
						FuelPressure_Count++;
					else
					{
						_FuelPressure = value;
						FuelPressure_Count = 0;
					}
					if(FuelPressure_Count > GoodCount)
					{
						_FuelPressure = value;
						FuelPressure_Count = 0;
					}
				}
				J1708.Data.FuelPressure = _FuelPressure;
			}
		}

		const double OilPressure_Max = 689.476; // 100psi = 689.476kPa
		const double OilPressure_Variance = 68.9476; // 10psi = 68.9476kPa
		static byte OilPressure_Count = 0;
		static double _OilPressure = 0;
		public static double OilPressure
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.OilPressure = value;
					return;
				}
				if((value < 0) || (value > OilPressure_Max))
				{
					OilPressure_Count = 0;
					return;
				}
				if(J1708.Data.OilPressure < 0)
				{
					_OilPressure = value;
					OilPressure_Count = 0;
				}
				else
				{
					// A drop to 0 counts here, so an oil pressure of 0 is published only after it
					// occurs three times in a row.
					if(value > _OilPressure + OilPressure_Variance)
						OilPressure_Count++;
					else if(value < _OilPressure - OilPressure_Variance)
						OilPressure_Count++;
					else
					{
						_OilPressure = value;
						OilPressure_Count = 0;
					}
					if(OilPressure_Count > GoodCount)
					{
						_OilPressure = value;
						OilPressure_Count = 0;
					}
				}
				J1708.Data.OilPressure = _OilPressure;
			}
		}

		/// <summary>
		/// About 55.16 kPa. The minimum, -15 psi, is about -103.4 kPa, so vacuum readings are
		/// allowed.
		/// </summary>
		const double CrankcasePressure_Max = (8 * Const.PsiToKpa); // 8psi = 55.15808kPA
		const double CrankcasePressure_Min = (-15 * Const.PsiToKpa);
		const double CrankcasePressure_Variance = 68.9476; // 10psi = 68.9476kPa
		static byte CrankcasePressure_Count = 0;
		static double _CrankcasePressure = 0;
		public static double CrankcasePressure
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.CrankcasePressure = value;
					return;
				}
				// The lower limit is CrankcasePressure_Min rather than 0, so negative readings
				// pass the range test.
				if((value < CrankcasePressure_Min) || (value > CrankcasePressure_Max))
				{
					CrankcasePressure_Count = 0;
					return;
				}
				// Negative pressures are valid here, so -999 marks "unset" instead of < 0.
				if(J1708.Data.CrankcasePressure == App.ID.NotSet)
				{
					_CrankcasePressure = value;
					CrankcasePressure_Count = 0;
				}
				else
				{
					// Because the unset test uses App.ID.NotSet, a published value at or below 0
					// is not treated as unset, unlike the other pressures.
					if(value > _CrankcasePressure + CrankcasePressure_Variance)
						CrankcasePressure_Count++;
					else if(value < _CrankcasePressure - CrankcasePressure_Variance)
						CrankcasePressure_Count++;
					else
					{
						_CrankcasePressure = value;
						CrankcasePressure_Count = 0;
					}
					if(CrankcasePressure_Count > GoodCount)
					{
						_CrankcasePressure = value;
						CrankcasePressure_Count = 0;
					}
				}
				J1708.Data.CrankcasePressure = _CrankcasePressure;
			}
		}

		const double IntakePressure_Max = 482.6332; // 70psi = 482.6332kPa
		const double IntakePressure_Variance = 68.9476; // 10psi = 68.9476kPa
		static byte IntakePressure_Count = 0;
		static double _IntakePressure = 0;
		public static double IntakePressure
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.IntakePressure = value;
					return;
				}
				if((value < 0) || (value > IntakePressure_Max))
				{
					IntakePressure_Count = 0;
					return;
				}
				// Intake pressure uses the < 0 unset test, like the coolant, fuel and oil
				// pressures.
				if(J1708.Data.IntakePressure < 0)
				{
					_IntakePressure = value;
					IntakePressure_Count = 0;
				}
				else
				{
					if(value > _IntakePressure + IntakePressure_Variance)
						IntakePressure_Count++;
					else if(value < _IntakePressure - IntakePressure_Variance)
						IntakePressure_Count++;
					else
					{
						_IntakePressure = value;
						IntakePressure_Count = 0;
					}
					if(IntakePressure_Count > GoodCount)
					{
						_IntakePressure = value;
						IntakePressure_Count = 0;
					}
				}
				J1708.Data.IntakePressure = _IntakePressure;
			}
		}

		/// <summary>
		/// BarPressure_Max is 108.36448 and BarPressure_Variance is 3.38639.
		/// </summary>
		const double BarPressure_Max = 108.36448;
		const double BarPressure_Variance = Const.InHgToKpa;
		static byte BarPressure_Count = 0;
		static double _BarPressure = 0;
		public static double BarPressure
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.BarPressure = value;
					return;
				}
				if((value < 0) || (value > BarPressure_Max))
				{
					BarPressure_Count = 0;
					return;
				}
				if(J1708.Data.BarPressure < 0)
				{
					_BarPressure = value;
					BarPressure_Count = 0;
				}
				else
				{
					// The band is a fixed width of one InHgToKpa unit on either side of the held
					// pressure.
					if(value > _BarPressure + BarPressure_Variance)
						BarPressure_Count++;
					else if(value < _BarPressure - BarPressure_Variance)
						BarPressure_Count++;
					else
					{
						_BarPressure = value;
						BarPressure_Count = 0;
					}
					if(BarPressure_Count > GoodCount)
					{
						_BarPressure = value;
						BarPressure_Count = 0;
					}
				}
				J1708.Data.BarPressure = _BarPressure;
			}
		}

		/// <summary>
		/// FanSpeed, EngineLoad, EngineTorque, RetarderPercent, AccPedPos and ThrottlePos hold
		/// short values but compare them with the double percent constants, so the band tests are
		/// done in double.
		/// </summary>
		static byte FanSpeed_Count = 0;
		static short _FanSpeed = 0;
		public static short FanSpeed
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.FanSpeed = value;
					return;
				}
				if((value < 0) || (value > Percent_Max))
				{
					FanSpeed_Count = 0;
					return;
				}
				if(J1708.Data.FanSpeed < 0)
				{
					_FanSpeed = value;
					FanSpeed_Count = 0;
				}
				else
				{
					// With 50 held, 61 counts and 0 is accepted at once, as for FuelLevel.
					if(value > _FanSpeed + Percent_Variance)
						FanSpeed_Count++;
					else if((value < _FanSpeed - Percent_Variance) && (value != 0))
						FanSpeed_Count++;
					else
					{
						_FanSpeed = value;
						FanSpeed_Count = 0;
					}
					if(FanSpeed_Count > GoodCount)
					{
						_FanSpeed = value;
						FanSpeed_Count = 0;
					}
				}
				J1708.Data.FanSpeed = _FanSpeed;
			}
		}

		static byte EngineLoad_Count = 0;
		static short _EngineLoad = 0;
		public static short EngineLoad
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.EngineLoad = value;
					return;
				}
				if((value < 0) || (value > Percent_Max))
				{
					EngineLoad_Count = 0;
					return;
				}
				if(J1708.Data.EngineLoad < 0)
				{
					_EngineLoad = value;
					EngineLoad_Count = 0;
				}
				else
				{
					// This is the same percent filter as FanSpeed, including the zero exception.
					if(value > _EngineLoad + Percent_Variance)
						EngineLoad_Count++;
					else if((value < _EngineLoad - Percent_Variance) && (value != 0))
						EngineLoad_Count++;
					else
					{
						_EngineLoad = value;
						EngineLoad_Count = 0;
					}
					if(EngineLoad_Count > GoodCount)
					{
						_EngineLoad = value;
						EngineLoad_Count = 0;
					}
				}
				J1708.Data.EngineLoad = _EngineLoad;
			}
		}

		static byte EngineTorque_Count = 0;
		static short _EngineTorque = 0;
		public static short EngineTorque
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.EngineTorque = value;
					return;
				}
				if((value < 0) || (value > Percent_Max))
				{
					EngineTorque_Count = 0;
					return;
				}
				if(J1708.Data.EngineTorque < 0)
				{
					_EngineTorque = value;
					EngineTorque_Count = 0;
				}
				else
				{
					// This is the same percent filter and zero exception. With 30 held, 45 counts
					// and 25 is accepted.
					if(value > _EngineTorque + Percent_Variance)
						EngineTorque_Count++;
					else if((value < _EngineTorque - Percent_Variance) && (value != 0))
						EngineTorque_Count++;
					else
					{
						_EngineTorque = value;
						EngineTorque_Count = 0;
					}
					if(EngineTorque_Count > GoodCount)
					{
						_EngineTorque = value;
						EngineTorque_Count = 0;
					}
				}
				J1708.Data.EngineTorque = _EngineTorque;
			}
		}

		static byte RetarderPercent_Count = 0;
		static short _RetarderPercent = 0;
		public static short RetarderPercent
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.RetarderPercent = value;
					return;
				}
				if((value < 0) || (value > Percent_Max))
				{
					RetarderPercent_Count = 0;
					return;
				}
				if(J1708.Data.RetarderPercent < 0)
				{
					_RetarderPercent = value;
					RetarderPercent_Count = 0;
				}
				else
				{
					// This is the same percent filter and zero exception as the other short
					// percent signals.
					if(value > _RetarderPercent + Percent_Variance)
						RetarderPercent_Count++;
					else if((value < _RetarderPercent - Percent_Variance) && (value != 0))
						RetarderPercent_Count++;
					else
					{
						_RetarderPercent = value;
						RetarderPercent_Count = 0;
					}
					if(RetarderPercent_Count > GoodCount)
					{
						_RetarderPercent = value;
						RetarderPercent_Count = 0;
					}
				}
				J1708.Data.RetarderPercent = _RetarderPercent;
			}
		}

		/// <summary>
		/// Brake application pressure allows 0 to 120 PsiToKpa units with a 10-unit band and no
		/// zero exception.
		/// </summary>
		const double BrakePressure_Max = 120.0 * Const.PsiToKpa;
		const double BrakePressure_Variance = 10.0 * Const.PsiToKpa;
		static byte BrakeAppPressure_Count = 0;
		static double _BrakeAppPressure = 0;
		public static double BrakeApplicationPressure
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.BrakeAppPressure = value;
					return;
				}
				if((value < 0) || (value > BrakePressure_Max))
				{
					BrakeAppPressure_Count = 0;
					return;
				}
				if(J1708.Data.BrakeAppPressure < 0)
				{
					_BrakeAppPressure = value;
					BrakeAppPressure_Count = 0;
				}
				else
				{
					// Both directions count, so a drop to 0 must occur three times in a row before
					// it is published.
					if(value > _BrakeAppPressure + BrakePressure_Variance)
						BrakeAppPressure_Count++;
					else if(value < _BrakeAppPressure - BrakePressure_Variance)
						BrakeAppPressure_Count++;
					else
					{
						_BrakeAppPressure = value;
						BrakeAppPressure_Count = 0;
					}
					if(BrakeAppPressure_Count > GoodCount)
					{
						_BrakeAppPressure = value;
						BrakeAppPressure_Count = 0;
					}
				}
				J1708.Data.BrakeAppPressure = _BrakeAppPressure;
			}
		}

		/// <summary>
		/// Primary and secondary brake pressures share a 160-unit upper limit and a narrower 5-unit
		/// band, each with its own state.
		/// </summary>
		const double BrakePrimaryPressure_Max = 160.0 * Const.PsiToKpa;
		const double BrakePrimaryPressure_Variance = 5.0 * Const.PsiToKpa;
		static byte Brake1AirPressure_Count = 0;
		static double _Brake1AirPressure = 0;
		public static double Brake1AirPressure
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.BrakePrimaryPressure = value;
					return;
				}
				if((value < 0) || (value > BrakePrimaryPressure_Max))
				{
					Brake1AirPressure_Count = 0;
					return;
				}
				if(J1708.Data.BrakePrimaryPressure < 0)
				{
					_Brake1AirPressure = value;
					Brake1AirPressure_Count = 0;
				}
				else
				{
					// A change of more than five PsiToKpa units in either direction counts,
					// including a drop to 0.
					if(value > _Brake1AirPressure + BrakePrimaryPressure_Variance)
						Brake1AirPressure_Count++;
					else if(value < _Brake1AirPressure - BrakePrimaryPressure_Variance)
						Brake1AirPressure_Count++;
					else
					{
						_Brake1AirPressure = value;
						Brake1AirPressure_Count = 0;
					}
					if(Brake1AirPressure_Count > GoodCount)
					{
						_Brake1AirPressure = value;
						Brake1AirPressure_Count = 0;
					}
				}
				J1708.Data.BrakePrimaryPressure = _Brake1AirPressure;
			}
		}

		const double BrakeSecondaryPressure_Max = 160.0 * Const.PsiToKpa;
		const double BrakeSecondaryPressure_Variance = 5.0 * Const.PsiToKpa;
		static byte Brake2AirPressure_Count = 0;
		static double _Brake2AirPressure = 0;
		public static double Brake2AirPressure
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.BrakeSecondaryPressure = value;
					return;
				}
				if((value < 0) || (value > BrakeSecondaryPressure_Max))
				{
					Brake2AirPressure_Count = 0;
					return;
				}
				if(J1708.Data.BrakeSecondaryPressure < 0)
				{
					_Brake2AirPressure = value;
					Brake2AirPressure_Count = 0;
				}
				else
				{
					// This filters the same way as the primary pressure, against its own held
					// value and count.
					if(value > _Brake2AirPressure + BrakeSecondaryPressure_Variance)
						Brake2AirPressure_Count++;
					else if(value < _Brake2AirPressure - BrakeSecondaryPressure_Variance)
						Brake2AirPressure_Count++;
					else
					{
						_Brake2AirPressure = value;
						Brake2AirPressure_Count = 0;
					}
					if(Brake2AirPressure_Count > GoodCount)
					{
						_Brake2AirPressure = value;
						Brake2AirPressure_Count = 0;
					}
				}
				J1708.Data.BrakeSecondaryPressure = _Brake2AirPressure;
			}
		}

		public static short LoResMaxSpeed
        {
            set
			{
				// The bypass publishes the value as is, as in the filtered setters.
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.LoResMaxSpeed = value;
					return;
				}
				// No spike filtering is applied here. Only out-of-range values are rejected,
				// compared against Speed_Max as a double.
				if((value < 0) || (value > Speed_Max))
					return;
			// The short value is widened to double for the comparison with Speed_Max, so a
			// fractional limit is honoured.
			J1708.Data.LoResMaxSpeed = value;
			}
		}

		public static short CruiseSpeed
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.CruiseSpeed = value;
					return;
				}
				// Range check only. An in-range value is published immediately.
				if((value < 0) || (value > Speed_Max))
					return;
				// No held value or counter exists for this signal, so each in-range reading
				// overwrites the last.
				J1708.Data.CruiseSpeed = value;
			}
		}

		static byte AccPedPos_Count = 0;
		static short _AccPedPos = 0;
		public static short AccPedPos
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.AccPedalPos = value;
					return;
				}
				if((value < 0) || (value > Percent_Max))
				{
					AccPedPos_Count = 0;
					return;
				}
				if(J1708.Data.AccPedalPos < 0)
				{
					_AccPedPos = value;
					AccPedPos_Count = 0;
				}
				else
				{
					// This is the same percent filter with the zero exception, so a pedal reading
					// of 0 is published at once.
					if(value > _AccPedPos + Percent_Variance)
						AccPedPos_Count++;
					else if((value < _AccPedPos - Percent_Variance) && (value != 0))
						AccPedPos_Count++;
					else
					{
						_AccPedPos = value;
						AccPedPos_Count = 0;
					}
					if(AccPedPos_Count > GoodCount)
					{
						_AccPedPos = value;
						AccPedPos_Count = 0;
					}
				}
				J1708.Data.AccPedalPos = _AccPedPos;
			}
		}

		static byte ThrottlePos_Count = 0;
		static short _ThrottlePos = 0;
		public static short ThrottlePos
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.ThrottlePos = value;
					return;
				}
				if((value < 0) || (value > Percent_Max))
				{
					ThrottlePos_Count = 0;
					return;
				}
				if(J1708.Data.ThrottlePos < 0)
				{
					_ThrottlePos = value;
					ThrottlePos_Count = 0;
				}
				else
				{
					// Throttle follows the accelerator pedal rule: jumps above 10 units must occur
					// three times in a row, and 0 is published at once.
					if(value > _ThrottlePos + Percent_Variance)
						ThrottlePos_Count++;
					else if((value < _ThrottlePos - Percent_Variance) && (value != 0))
						ThrottlePos_Count++;
					else
					{
						_ThrottlePos = value;
						ThrottlePos_Count = 0;
					}
					if(ThrottlePos_Count > GoodCount)
					{
						_ThrottlePos = value;
						ThrottlePos_Count = 0;
					}
				}
				J1708.Data.ThrottlePos = _ThrottlePos;
			}
		}

		/// <summary>
		/// The battery range is 0 to 18 with a 2-unit band.
		/// </summary>
		const double BatteryVolts_Max = 18;
		const double BatteryVolts_Variance = 2;
		static byte BatteryPotential_Count = 0;
		static double _BatteryPotential = 0;
		public static double BatteryPotential
		{
			set
			{
				if(App.Settings.Data.IgnoreJ1708Filtering)
				{
					J1708.Data.BatteryPotential = value;
					return;
				}
				if((value < 0) || (value > BatteryVolts_Max))
				{
					BatteryPotential_Count = 0;
					return;
				}
				if(J1708.Data.BatteryPotential < 0)
				{
					_BatteryPotential = value;
					BatteryPotential_Count = 0;
				}
				else
				{
					// With 13.5 held, 11.0 counts while 12.0 is accepted, and a drop to 0 also
					// counts.
					if(value > _BatteryPotential + BatteryVolts_Variance)
						BatteryPotential_Count++;
					else if(value < _BatteryPotential - BatteryVolts_Variance)
						BatteryPotential_Count++;
					else
					{
						_BatteryPotential = value;
						BatteryPotential_Count = 0;
					}
					if(BatteryPotential_Count > GoodCount)
					{
						_BatteryPotential = value;
						BatteryPotential_Count = 0;
					}
				}
				J1708.Data.BatteryPotential = _BatteryPotential;
			}
		}

		/// <summary>
		/// Removes a pending fault code whose MID matches, so that its debounce starts over on the
		/// next report. The enum is cast to int to match the stored MID.
		/// </summary>
		public static void ClearFaults(J1708.MIDs MID)
		{
			// Only the first pending code for this MID is removed, because the method returns
			// after one RemoveAt. Other pending codes for the same MID stay in the list.
			for(int i=0;i<FaultCodes.Count;i++)
			{
				// The shared FaultCode field is reused as scratch space here, overwriting the
				// fields that ValidFaultCode last set.
				FaultCode = (_FaultCode)FaultCodes[i];
				if(FaultCode.MID == (int)MID)
				{
					FaultCodes.RemoveAt(i);
					return;
				}
			}
		}

		/// <summary>
		/// The fields are set on this shared static instance, which is also used by ClearFaults.
		/// Concurrent callers would overwrite each other's fields.
		/// </summary>
		static _FaultCode FaultCode;
		/// <summary>
		/// Returns true when a fault code should be reported. The code must pass J1708's MID, SID
		/// or PID, and FMI checks, and, with filtering on, must be seen for the third time while
		/// pending.
		/// </summary>
		public static bool ValidFaultCode(int MID, int SidPid, int FMI, int Occurrence, bool IsSID, bool IsExpanded)
		{
			// Validity checks run before the filtering switch, so malformed codes are rejected
			// even when filtering is off.
			if(!J1708.IsValidMID(MID))
				return false;
			if(IsSID)
			{
				// SID validity depends on the MID, while PID validity is checked on the number
				// alone.
				if(!J1708.IsValidFaultSID(MID, SidPid))
					return false;
			}
			else
			{
				if(!J1708.IsValidFaultPID(SidPid))
					return false;
			}
			if(!J1708.IsValidFaultFMI(FMI))
				return false;
			// With filtering off, any code that passes the validity checks is accepted at once and
			// nothing is recorded in the pending list.
			if(App.Settings.Data.IgnoreJ1708Filtering)
				return true;
			// These fields build the lookup key. Count is set by the loop below before each
			// lookup.
			FaultCode.MID = MID;			
			FaultCode.SidPid = SidPid;
			FaultCode.FMI = FMI;
			FaultCode.IsSID = IsSID;
			FaultCode.IsExpanded = IsExpanded;
			// Fault-code debounce: the struct is compared by value including Count, so each stored
			// count is probed in turn. A first report adds the code with Count 0, a second report
			// bumps it to 1, and a third report finds Count 1, removes the entry and returns true.
			// The loop never reaches i = 2 because any stored entry has Count 0 or 1.
			for(int i=0;i<3;i++)
			{
				FaultCode.Count = i;
                // ArrayList.Contains boxes the struct and uses its value equality, so a match
                // needs MID, SidPid, FMI, IsSID, IsExpanded and Count all equal.
                if (FaultCodes.Contains(FaultCode))
                {
                    if(i >= 1)
					{
						// A code is added only when no count matched, so at most one entry per
						// code exists, and Remove deletes that one.
						FaultCodes.Remove(FaultCode);
						return true;
					}
                    else
                    {
                        // Count is part of the stored value, so the entry is read out, incremented
                        // and written back. Changing the local copy alone would leave the list
                        // entry at Count 0.
                        int index = FaultCodes.IndexOf(FaultCode);
                        _FaultCode fc = (_FaultCode)FaultCodes[index];
                        fc.Count++;
                        FaultCodes[index] = fc;
                        return false;
                    }                    
                }
			}
			// Count is reset because the loop left it at 2. Adding the code with a count of 2
			// would make it unmatchable by later probes.
			FaultCode.Count = 0;
			// The new entry marks the first report, and the call still returns false.
			FaultCodes.Add(FaultCode);
			return false;
		}
	}
}
