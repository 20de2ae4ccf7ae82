namespace FennoVan
{
	/// <summary>
	/// Class used for checking the light sensor on mobile devices
	/// </summary>
	public class LightSensorBase : DeviceBase
	{
		/// <summary>
		/// Light sensor base; night mode is reported through App.IsNightTime.
		/// </summary>
		public bool IsStarted;
		public bool IsAvailable;
		public double Value;    // this will be the current average light sensor reading
		public double AvgValue;

		/// <summary>
		/// Class used for checking the light sensor on mobile devices
		/// </summary>
		public LightSensorBase()
		{
			// Always create the sensor in order to get freq. Do not start unless needed for efficiency
			NewSensor();
		}

		public virtual void NewSensor()
		{ 
		}

		public virtual void StartSensor()
		{
			App.IsNightTime = false;
		}

		public virtual void StopSensor()
		{
			ClearQueue();

			// Readings are zeroed on stop so a restart does not average in stale values.
			Value = 0;
			AvgValue = 0;
		}

		public virtual void ClearQueue()
		{
		}

		public virtual bool IsNightTime()
		{
			return false;
		}

		public virtual async Task CheckSensor()
		{
			if (!IsAvailable) return;
			if (App.IgnoreNightMode) return;

			bool IsNight = IsNightTime();
			// Only a change of state goes further, so NightModeChanged is not raised on every
			// check.
			if (IsNight == App.IsNightTime) return;

			// The sample queue is cleared on a switch so the new state is judged from fresh
			// readings.
			ClearQueue();
			App.IsNightTime = IsNight;
			// The change handler runs on the main thread because it may touch the UI.
			await MainThread.InvokeOnMainThreadAsync(async () => 
			{
				await App.NightModeChanged();
			});
		}
	}
}
