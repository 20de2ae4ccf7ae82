using Microsoft.Extensions.Logging;
using Microsoft.Maui.Devices;
using System.Globalization;

namespace FennoVan
{
	/// <summary>
	/// This is where we check the device hardware and firmware to determine what capabilities it has.
	/// </summary>
	public class DeviceBase
	{
		/// <summary>
		/// Holds device identity and capabilities. Identity setters mirror each change into
		/// settings and flag registration as changed.
		/// </summary>
		public bool IsRotationLocked;

		public DeviceTypes _Type = DeviceTypes.Unknown;
		public DeviceSubTypes SubType = DeviceSubTypes.Unknown;
		private string _Make = "";
		private string _Model = "";
		private string _SerialNo = "";
		private string _Name = "";
		private string _Version = "";
		public int[] VersionNo = new int[4];
		public bool IsMobile = true;
		public CultureInfo Culture = CultureInfo.CurrentCulture;
		public Languages UserLanguage;

		/// <summary>
		///  Saved in registration table so we can send it with each InkeyPad request.
		/// </summary>
		public DeviceTypes Type 
			{ 
				get{ return _Type; } 
				set 
				{
					_Type = value;

					// Settings and the registration flag are only touched when the value really
					// differs, so setting the same value again does not trigger a re-save.
					if (_Type != App.Settings.Data.DeviceType)
					{
						App.IsRegistrationChanged = true;
						App.Settings.Data.DeviceType = _Type;
						App.Settings.IsUpdated = true;
					}
				}
			}

		/// <summary>
		///  Saved in registration table so we can send it with each InkeyPad request.
		/// </summary>
		public string Make 
			{ 
				get{ return _Make; } 
				set 
				{
					_Make = value;

					if (_Make != App.Settings.Data.DeviceMake)
					{
						App.IsRegistrationChanged = true;
						App.Settings.Data.DeviceMake = _Make;
						App.Settings.IsUpdated = true;
					}
				}
			}

		/// <summary>
		///  Saved in registration table so we can send it with each InkeyPad request.
		/// </summary>
		public string Model 
			{ 
				get{ return _Model; } 
				set 
				{
					_Model = value;

					if (_Model != App.Settings.Data.DeviceModel)
					{
						App.IsRegistrationChanged = true;
						App.Settings.Data.DeviceModel = _Model;
						App.Settings.IsUpdated = true;
					}
				}
			}

		/// <summary>
		///  Saved in registration table so we can send it with each InkeyPad request.
		/// </summary>
		public string SerialNo 
			{ 
				get{ return _SerialNo; } 
				set 
				{
					_SerialNo = value;

					if (_SerialNo != App.Settings.Data.DeviceSerialNo)
					{
						App.IsRegistrationChanged = true;
						App.Settings.Data.DeviceSerialNo = _SerialNo;
						App.Settings.IsUpdated = true;
					}
				}
			}

		/// <summary>
		///  Saved in registration table so we can send it with each InkeyPad request.
		/// </summary>
		public string Name
		{
			get { return _Name; }
			set
			{
				_Name = value;

				if (_Name != App.Settings.Data.DeviceName)
				{
					App.IsRegistrationChanged = true;
					App.Settings.Data.DeviceName = _Name;
					App.Settings.IsUpdated = true;
				}
			}
		}

		/// <summary>
		///  Saved in registration table so we can send it with each InkeyPad request.
		/// </summary>
		public string Version 
		{ 
			get{ return _Version; } 
			set 
			{
				_Version = value;

				if (_Version != App.Settings.Data.DeviceVersion)
				{
					App.IsRegistrationChanged = true;
					App.Settings.Data.DeviceVersion = _Version;
					App.Settings.IsUpdated = true;
				}
			}
		}

		/// <summary>
		/// Determines if the device is plugged in or not. This will cause no power issues.
		/// </summary>
		public bool IsPowered
		{
			get
			{
				// Unknown power source is treated as not plugged in.
				if (Battery.PowerSource == BatteryPowerSource.Unknown) return false;

				// On battery and not charging counts as unpowered; charging on battery counts as
				// powered.
				if (Battery.PowerSource == BatteryPowerSource.Battery && (Battery.State == BatteryState.NotCharging || Battery.State == BatteryState.Discharging)) return false;

				return true;
			}
		}

		/// <summary>
		/// Determines if the device is a simulator.
		/// </summary>
		public bool IsSimulator
		{
			get { return DeviceInfo.DeviceType == DeviceType.Virtual; } 
		}

		public delegate void DeviceRotatedEventHandler();
		public DeviceRotatedEventHandler? DeviceRotatedHandleEvent;

		public virtual void Initialize()
		{
			// Only the two-letter language code matters, so every regional variant maps the same;
			// unlisted languages fall back to English.
			switch (Culture.TwoLetterISOLanguageName)
			{
				case "en" : 
					UserLanguage = Languages.English; 
					break;
				case "fr" : 
					UserLanguage = Languages.French; 
					break;
				case "es" : 
					UserLanguage = Languages.Spanish; 
					break;
				case "pt":
					UserLanguage = Languages.Portuguese;
					break;
				default : 
					UserLanguage = Languages.English; 
					break;
			}
		}

		public void SetDeviceRotatedEvent(DeviceRotatedEventHandler EventHandler)
		{
			DeviceRotatedHandleEvent = EventHandler;
		}

		public virtual async Task KillApp()
		{
			try
			{
				// On a normal exit a short pause lets pending log writes finish; a forced close
				// skips it.
				if (!App.IsForceClosing) 
					await Helper.SleepAsync(500);  // briefly wait to let logs write

				ClearCache();
				Dispose();

				// Cache is cleared and resources released before the process is closed; any
				// failure during shutdown is ignored.
				var p = System.Diagnostics.Process.GetCurrentProcess();
				if (p != null) 
				{
					p.CloseMainWindow();
					p.Close();
				}
			}
			catch
			{
			}
		}

		public virtual void ClearCache()
		{
		}

		public virtual void Dispose()
		{
		}
	}
}
