using System.Globalization;
using Microsoft.Maui.Devices.Sensors;

namespace FennoVan
{
	/// <summary>
	/// The phone's location (App.GPS), read from MAUI's Geolocation every GPSInterval seconds
	/// while Use GPS is on, with the address from Geocoding. Speed is in km/h, elevation in
	/// metres (feet when not metric), heading in degrees from north, distances in km.
	/// </summary>
	public class GPS
	{
		public const int NoHeading = -1;
		private const double EarthRadius = 6371.0;		// km
		private const double FeetPerMetre = Const.MetersToFeet;
		private const double KmPerMile = Const.MilesToKm;
		private static readonly string[] Directions = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };
		private static readonly string[] DirectionNames = { "North", "North East", "East", "South East", "South", "South West", "West", "North West" };

		public double Latitude = 0;
		public double Longitude = 0;
		public double Altitude = 0;		// metres
		public double Speed = 0;		// km/h
		public int Heading = NoHeading;

		public string City = "";
		public string Suburb = "";
		public string State = "";
		public string StateName = "";
		public string StateCode = "";
		public string CountryName = "";

		/// <summary>
		/// True while fixes arrive.
		/// </summary>
		public bool IsAvailable;
		/// <summary>
		/// The device can give a location (a location provider exists).
		/// </summary>
		public bool HasGPSProvider = true;
		/// <summary>
		/// Pages set this while they show GPS values, so a new fix updates them.
		/// </summary>
		public bool UpdateGUI;

		private bool _LocationChanged;
		private System.Threading.Timer GPSTimer = null;
		private bool IsReading;

		public bool IsLocationAvailable { get { return IsAvailable && IsValidLocation(); } }

		/// <summary>
		/// True once after each fix that moved the position; reading it clears it.
		/// </summary>
		public bool LocationChanged
		{
			get
			{
				bool Changed = _LocationChanged;
				_LocationChanged = false;
				return Changed;
			}
		}

		public string MapDirection { get { return Heading == NoHeading ? "" : Direction(Heading, false); } }

		public string ToURL { get { return App.GoogleMapsQuery + LatLongString(Latitude, Longitude); } }

		public GPS()
		{
		}

		public async Task RestartGPS()
		{
			Stop();
			if (!App.Settings.Data.UseGPS)
				return;
			int Interval = Math.Max(1, App.Settings.Data.GPSInterval) * 1000;
			GPSTimer = new System.Threading.Timer(GPSTimer_Elapsed);
			Helper.StartTimer(ref GPSTimer, 0, Interval);
		}

		public void Stop()
		{
			Helper.StopTimer(ref GPSTimer, true);
			IsAvailable = false;
		}

		private void GPSTimer_Elapsed(object State)
		{
			if (IsReading || App.IsEnding)
				return;
			_ = ReadLocation();
		}

		private async Task ReadLocation()
		{
			if (IsReading)
				return;
			IsReading = true;
			try
			{
				var Location = await Geolocation.Default.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(App.Settings.Data.NetworkTimeout)));
				if (Location == null)
				{
					IsAvailable = false;
					return;
				}
				if (Location.Latitude != Latitude || Location.Longitude != Longitude)
					_LocationChanged = true;
				Latitude = Location.Latitude;
				Longitude = Location.Longitude;
				if (Location.Altitude.HasValue) Altitude = Location.Altitude.Value;
				if (Location.Speed.HasValue) Speed = Location.Speed.Value * Const.MpsToKph;	// m/s to km/h
				if (Location.Course.HasValue) Heading = (int)Math.Round(Location.Course.Value) % 360;
				IsAvailable = true;
				HasGPSProvider = true;
				if (UpdateGUI && _LocationChanged)
					await App.UpdateGUI();
			}
			catch (Exception ex) when (ex is FeatureNotSupportedException || ex is NotImplementedException)
			{
				// No location provider: the readings stop until GPS is restarted.
				HasGPSProvider = false;
				Stop();
			}
			catch (Exception ex)
			{
				// Logged when fixes stop, not on every failed reading.
				if (IsAvailable)
					EventLog.LogMessage("GPS ReadLocation", ex, ShowError: false);
				IsAvailable = false;
			}
			finally
			{
				IsReading = false;
			}
		}

		/// <summary>
		/// Looks up the address of the current position; false when none is found.
		/// </summary>
		public async Task<bool> GetAddress(bool LogError = true)
		{
			try
			{
				if (!IsValidLocation())
					return false;
				var Placemarks = await Geocoding.Default.GetPlacemarksAsync(Latitude, Longitude);
				var Placemark = Placemarks?.FirstOrDefault();
				if (Placemark == null)
					return false;
				City = Placemark.Locality ?? "";
				Suburb = Placemark.SubLocality ?? "";
				StateName = Placemark.AdminArea ?? "";
				StateCode = StateName;
				State = StateName;
				CountryName = Placemark.CountryName ?? "";
				return true;
			}
			catch (Exception ex)
			{
				if (LogError)
					EventLog.LogMessage("GPS GetAddress", ex, ShowError: false);
				return false;
			}
		}

		public bool IsValidLocation()
		{
			return IsValidLocation(Latitude, Longitude);
		}

		/// <summary>
		/// 0,0 is taken as "no position".
		/// </summary>
		public bool IsValidLocation(double Latitude, double Longitude)
		{
			if (Latitude == 0 && Longitude == 0)
				return false;
			return Math.Abs(Latitude) <= 90 && Math.Abs(Longitude) <= 180;
		}

		/// <summary>
		/// "latitude,longitude" of the current position.
		/// </summary>
		public string LatLongString(int Decimals = 6)
		{
			return LatLongString(Latitude, Longitude, Decimals);
		}

		public string LatLongString(double Latitude, double Longitude, int Decimals = 6)
		{
			return ToString(Latitude, Decimals) + "," + ToString(Longitude, Decimals);
		}

		/// <summary>
		/// A coordinate with a '.' decimal point; Decimals -1 keeps every digit.
		/// </summary>
		public string ToString(double Value, int Decimals = 6)
		{
			if (Decimals < 0)
				return Value.ToString(CultureInfo.InvariantCulture);
			return Value.ToString("F" + Decimals, CultureInfo.InvariantCulture);
		}

		public int GetHeading()
		{
			if (Heading == NoHeading)
				return NoHeading;
			return (int)((Heading + App.Settings.Data.HeadingOffset + 360) % 360);
		}

		/// <summary>
		/// Speed in km/h with the user's GPS speed correction added.
		/// </summary>
		public double GetSpeed()
		{
			if (Speed == 0)
				return 0;
			return Math.Max(0, Speed + App.Settings.Data.GPSSpeedOffset);
		}

		public double GetElevation()
		{
			double Elevation = Altitude;
			if (!App.Settings.Data.Metric)
				Elevation *= FeetPerMetre;
			return Elevation + App.Settings.Data.ElevationOffset;
		}

		public string Direction(bool ShowDirection)
		{
			return Direction(GetHeading(), ShowDirection);
		}

		public string Direction(double Heading)
		{
			return Direction((int)Heading, false);
		}

		/// <summary>
		/// The compass point of a heading ("NE"); ShowDirection gives its name ("North East").
		/// "NA" for no heading.
		/// </summary>
		public string Direction(int Heading, bool ShowDirection)
		{
			if (Heading < 0)
				return Const.DataNA;
			int Index = (int)Math.Round((Heading % 360) / 45.0) % Directions.Length;
			return ShowDirection ? DirectionNames[Index] : Directions[Index];
		}

		/// <summary>
		/// Great-circle distance from the current position, in km.
		/// </summary>
		public double GetDistance(double ToLatitude, double ToLongitude)
		{
			return GetDistance(Latitude, Longitude, ToLatitude, ToLongitude, false);
		}

		/// <summary>
		/// Great-circle distance in km, or in miles when InUserUnits and the units are not metric.
		/// </summary>
		public double GetDistance(double Latitude1, double Longitude1, double Latitude2, double Longitude2, bool InUserUnits)
		{
			double Lat1 = Latitude1 * Math.PI / 180, Lat2 = Latitude2 * Math.PI / 180;
			double DLat = Lat2 - Lat1, DLon = (Longitude2 - Longitude1) * Math.PI / 180;
			double A = Math.Sin(DLat / 2) * Math.Sin(DLat / 2) + Math.Cos(Lat1) * Math.Cos(Lat2) * Math.Sin(DLon / 2) * Math.Sin(DLon / 2);
			double Distance = EarthRadius * 2 * Math.Atan2(Math.Sqrt(A), Math.Sqrt(1 - A));
			if (InUserUnits && !App.Settings.Data.Metric)
				Distance /= KmPerMile;
			return Distance;
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
