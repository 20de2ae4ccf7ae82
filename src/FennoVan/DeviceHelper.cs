using Android.Bluetooth;
using Android.Content;
using Android.Locations;
using Android.OS;
using Microsoft.Maui.Devices;

namespace FennoVan
{
	/// <summary>
	/// The app's Android helper (App.DeviceHelper): OS version checks, Bluetooth and location
	/// services, notification and write-settings permissions, screen brightness, rotation,
	/// notifications, images and the audio player, read through the Android API and MAUI
	/// Essentials.
	/// </summary>
	public class DeviceHelper : DeviceBase
	{
		private const string AmazonManufacturer = "Amazon";
		private const int BluetoothOnTimeout = 5000;	// ms
		private const int MaxSystemBrightness = 255;

		public Context Context { get { return Android.App.Application.Context; } }

		public bool IsVersion10Plus { get { return Build.VERSION.SdkInt >= BuildVersionCodes.Q; } }
		public bool IsVersion11Plus { get { return Build.VERSION.SdkInt >= BuildVersionCodes.R; } }
		public bool IsVersion12Plus { get { return Build.VERSION.SdkInt >= BuildVersionCodes.S; } }
		public bool IsVersion13Plus { get { return Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu; } }

		/// <summary>
		/// The Amazon store build runs on Amazon's own devices.
		/// </summary>
		public bool IsAmazonApp { get { return Build.Manufacturer == AmazonManufacturer; } }

		public bool IsLandscape { get { return DeviceDisplay.Current.MainDisplayInfo.Orientation == DisplayOrientation.Landscape; } }

		/// <summary>
		/// Set by DeviceRotated when the display turned between portrait and landscape.
		/// </summary>
		public bool IsOrientationChanged;
		private DisplayOrientation LastOrientation = DisplayOrientation.Unknown;

		/// <summary>
		/// Notifications shown and not yet cleared (title and text).
		/// </summary>
		public List<string> Notifications = new List<string>();

		/// <summary>
		/// Reads the device's identity; needs the settings, where each value is mirrored.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			Type = DeviceTypes.Android;
			Make = Build.Manufacturer;
			Model = Build.Model;
			Name = DeviceInfo.Current.Name;
			Version = DeviceInfo.Current.VersionString;
			SerialNo = App.Settings.Data.DeviceId;	// Android 10+ gives apps no hardware serial number
			IsMobile = DeviceInfo.Current.Idiom == DeviceIdiom.Phone || DeviceInfo.Current.Idiom == DeviceIdiom.Tablet;
		}

		/// <summary>
		/// Turns Bluetooth on and waits for the radio to come up.
		/// </summary>
		public async Task EnableBluetooth()
		{
			var Manager = (BluetoothManager)Context.GetSystemService(Context.BluetoothService);
			if (Manager == null || Manager.Adapter == null) return;
			if (!Manager.Adapter.IsEnabled) Manager.Adapter.Enable();

			int Timeout = BluetoothOnTimeout;
			while (!Manager.Adapter.IsEnabled && Timeout > 0)
			{
				await Helper.SleepAsync(100);
				Timeout -= 100;
			}
		}

		public async Task<bool> CheckLocationServices()
		{
			var Manager = (LocationManager)Context.GetSystemService(Context.LocationService);
			return Manager != null && Manager.IsLocationEnabled;
		}

		/// <summary>
		/// True when notifications may be posted; Request asks the user first.
		/// </summary>
		public async Task<bool> CheckNotificationPermission(bool Request)
		{
			return await App.CheckPermission<Permissions.PostNotifications>(Request);
		}

		/// <summary>
		/// True when the app may change system settings (the screen brightness). Request opens the
		/// system page where the user allows it; the answer is read on the next check.
		/// </summary>
		public async Task<bool> CheckWriteSettingsPermission(bool Request)
		{
			if (Android.Provider.Settings.System.CanWrite(Context))
				return true;
			if (Request)
			{
				var SettingsIntent = new Intent(Android.Provider.Settings.ActionManageWriteSettings);
				SettingsIntent.AddFlags(ActivityFlags.NewTask);
				Context.StartActivity(SettingsIntent);
			}
			return false;
		}

		/// <summary>
		/// Reads the system screen brightness (0..1) into App.CurrentBrightness and, the first
		/// time, App.OriginalBrightness.
		/// </summary>
		public void GetBrightness()
		{
			try
			{
				int Level = Android.Provider.Settings.System.GetInt(Context.ContentResolver, Android.Provider.Settings.System.ScreenBrightness, MaxSystemBrightness);
				App.CurrentBrightness = (double)Level / MaxSystemBrightness;
				if (App._OriginalBrightness == 0)
					App.OriginalBrightness = App.CurrentBrightness;
				App.IsBrightnessSupported = Android.Provider.Settings.System.CanWrite(Context);
			}
			catch (Exception ex)
			{
				App.IsBrightnessSupported = false;
				EventLog.LogMessage("DeviceHelper GetBrightness", ex, ShowError: false);
			}
		}

		/// <summary>
		/// Sets the system screen brightness (0..1). IsRestore puts back the user's level, so it
		/// is not kept as the app's current level.
		/// </summary>
		public void SetBrightness(double Level, bool IsRestore = false)
		{
			try
			{
				if (!Android.Provider.Settings.System.CanWrite(Context))
					return;
				Level = Math.Clamp(Level, App.MinBrightnessLevel, App.MaxBrightnessLevel);
				Android.Provider.Settings.System.PutInt(Context.ContentResolver, Android.Provider.Settings.System.ScreenBrightness, (int)Math.Round(Level * MaxSystemBrightness));
				if (!IsRestore)
					App.CurrentBrightness = Level;
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("DeviceHelper SetBrightness", ex, ShowError: false);
			}
		}

		public void GetScreenSize()
		{
			if (App.ScreenSize == null)
				App.ScreenSize = new App.BfScreenSize();
			if (LastOrientation == DisplayOrientation.Unknown)
				LastOrientation = DeviceDisplay.Current.MainDisplayInfo.Orientation;
		}

		/// <summary>
		/// Called when the display info changes. With rotation unlocked, a turn between portrait
		/// and landscape is flagged and passed to the page's handler.
		/// </summary>
		public void DeviceRotated()
		{
			if (IsRotationLocked)
				return;
			var Orientation = DeviceDisplay.Current.MainDisplayInfo.Orientation;
			if (Orientation == LastOrientation)
				return;
			LastOrientation = Orientation;
			IsOrientationChanged = true;
			DeviceRotatedHandleEvent?.Invoke();
		}

		/// <summary>
		/// Holds the current orientation; rotations are ignored until UnlockRotation.
		/// </summary>
		public void LockRotation(bool LockCurrent)
		{
			IsRotationLocked = LockCurrent;
		}

		public async Task UnlockRotation()
		{
			IsRotationLocked = false;
			DeviceRotated();
		}

		/// <summary>
		/// Full screen for the dash: the status bar is hidden, so the page gets its height, and the
		/// page starts at the top left whichever way it scrolls.
		/// </summary>
		public void SetFullScreen(bool ScrollVertical, bool ScrollHorizontal)
		{
			App.StatusBarHeight = 0;
			App.FullScreenOffsetX = 0;
			App.FullScreenOffsetY = 0;
		}

		public void ShowNotification(string Title, string Message)
		{
			if (!App.Settings.Data.IsNotificationsOn)
				return;
			Notifications.Add(Title + " - " + Message);
			EventLog.LogMessage("Notification - " + Title + " - " + Message, false);
		}

		public void ClearNotifications()
		{
			Notifications.Clear();
		}

		/// <summary>
		/// Width and height of a PNG or JPEG image, read from its header; 0 x 0 for other data.
		/// </summary>
		public async Task<Controls.ImageSize> GetImageSize(byte[] ImageBytes)
		{
			var Size = new Controls.ImageSize();
			if (ImageBytes == null || ImageBytes.Length < 24)
				return Size;
			// PNG: signature, then the IHDR chunk with big-endian width and height.
			if (ImageBytes[0] == 0x89 && ImageBytes[1] == 0x50 && ImageBytes[2] == 0x4E && ImageBytes[3] == 0x47)
			{
				Size.Width = (ImageBytes[16] << 24) | (ImageBytes[17] << 16) | (ImageBytes[18] << 8) | ImageBytes[19];
				Size.Height = (ImageBytes[20] << 24) | (ImageBytes[21] << 16) | (ImageBytes[22] << 8) | ImageBytes[23];
				return Size;
			}
			// JPEG: walk the segments to a start-of-frame marker, which holds height then width.
			if (ImageBytes[0] == 0xFF && ImageBytes[1] == 0xD8)
			{
				int Index = 2;
				while (Index + 9 < ImageBytes.Length && ImageBytes[Index] == 0xFF)
				{
					byte Marker = ImageBytes[Index + 1];
					int Length = (ImageBytes[Index + 2] << 8) | ImageBytes[Index + 3];
					if (Marker >= 0xC0 && Marker <= 0xCF && Marker != 0xC4 && Marker != 0xC8 && Marker != 0xCC)
					{
						Size.Height = (ImageBytes[Index + 5] << 8) | ImageBytes[Index + 6];
						Size.Width = (ImageBytes[Index + 7] << 8) | ImageBytes[Index + 8];
						return Size;
					}
					Index += 2 + Length;
				}
			}
			return Size;
		}

		/// <summary>
		/// The image for display at Width x Height. Images are kept at their own size: the image
		/// control scales them, so the bytes are returned unchanged.
		/// </summary>
		public async Task<byte[]> ResizeImage(byte[] ImageBytes, double Width, double Height)
		{
			return ImageBytes;
		}

		public override async Task KillApp()
		{
			EventLog.Flush();
			await base.KillApp();
		}

		public override void Dispose()
		{
			ClearNotifications();
		}

		/// <summary>
		/// Plays one sound file. Play raises Started, lasts as long as the clip (its length is read
		/// from the MP3 frame header), then raises Ended; Stop ends it early.
		/// </summary>
		public class AudioPlayer : IDisposable
		{
			public delegate void EventHandler(AudioEvents EventId);

			private readonly string FilePath;
			private readonly EventHandler Handler;
			private CancellationTokenSource PlayToken;
			public double Volume = 100;
			/// <summary>
			/// Length of the clip in milliseconds.
			/// </summary>
			public int Duration;

			public AudioPlayer(string FilePath, EventHandler Handler)
			{
				this.FilePath = FilePath;
				this.Handler = Handler;
				Duration = GetDuration(FilePath);
			}

			public async Task Play()
			{
				PlayToken = new CancellationTokenSource();
				Handler?.Invoke(AudioEvents.Started);
				try
				{
					await Task.Delay(Duration, PlayToken.Token);
				}
				catch (TaskCanceledException)
				{
				}
				Handler?.Invoke(AudioEvents.Ended);
			}

			public void Stop()
			{
				PlayToken?.Cancel();
			}

			public void Dispose()
			{
				Stop();
			}

			/// <summary>
			/// Length of an MP3 file from the bit rate of its first MPEG-1 Layer III frame (file
			/// size x 8 / bit rate); one second when the file has no such frame.
			/// </summary>
			private static int GetDuration(string FilePath)
			{
				int[] BitRates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
				try
				{
					byte[] Bytes = File.ReadAllBytes(FilePath);
					int Index = 0;
					// An ID3v2 tag comes first; its size is four 7-bit bytes.
					if (Bytes.Length > 10 && Bytes[0] == 'I' && Bytes[1] == 'D' && Bytes[2] == '3')
						Index = 10 + ((Bytes[6] << 21) | (Bytes[7] << 14) | (Bytes[8] << 7) | Bytes[9]);
					for (; Index + 2 < Bytes.Length; Index++)
					{
						if (Bytes[Index] == 0xFF && (Bytes[Index + 1] & 0xFE) == 0xFA)
						{
							int RateIndex = Bytes[Index + 2] >> 4;
							if (RateIndex > 0 && RateIndex < BitRates.Length)
								return (int)((long)(Bytes.Length - Index) * 8 / BitRates[RateIndex]);
						}
					}
				}
				catch
				{
				}
				return 1000;
			}
		}
	}
}
