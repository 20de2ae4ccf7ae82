/// <summary>
/// Constant values specific to this project. Android platform
/// </summary>

namespace FennoVan;

/// <summary>
/// Provides constant values and settings for the FennoVan application, including web links, file
/// extensions, API keys, date and time formats, conversion factors, and layout defaults.
/// </summary>
/// <remarks>This class centralizes commonly used string literals, numeric constants, and configuration values
/// to ensure consistency throughout the application. All members are accessible as static fields or properties of the
/// Const class. Use this class to reference URLs, file extensions, API keys, date formats, and unit conversion factors
/// without hard-coding values in multiple locations.</remarks>
public class Const {
    ///
    /// Web/app links
    /// 
    public const string FennoVanDomain = "vendor.example";
    public const string SettingsFile = "https://vendor.example/settings.xml";
    public const string TestEmailAddress = "tester@vendor.example";
    public const string Website = "https://vendor.example/";
    public const string FennoVanSupport = "support@vendor.example";
    public const string WebsiteStore = "https://vendor.example/store/";
    public const string FirmwareUpdates = "https://vendor.example/store/adapter-firmware";
    public const string UpdateFirmware = "https://vendor.example/store/update-the-adapter-firmware";
    public const string WebsiteFiles = "https://vendor.example/files/";
    public const string WebsiteApps = "https://vendor.example/files/apps/";
    public const string WebApps = "https://vendor.example/webapps/";
    public const string WebServices = "https://vendor.example/webapps/WebServices.aspx";
    public const string GettingStartedDocument = "https://vendor.example/store/getting-started-document";
    public const string GettingStartedDownload = "https://vendor.example/files/Getting Started.pdf";
    public const string FirmwareUpdateLink = "https://vendor.example/store/adapter-firmware";
    public const string HardwareUpdateLink = "https://vendor.example/store/update-the-adapter-firmware";
    public const string AndroidAPK = ".apk";
    public const string SideLoadApps = "https://vendor.example/files/apps/com.vendor.apps.apk";
    public const string SideLoadTrucks = "https://vendor.example/files/apps/com.vendor.trucks.apk";
    public const string SideloadMotorhomes = "https://vendor.example/files/apps/com.vendor.motorhomes.apk";
    public const string WebsiteForum = "https://vendor.example/store/boards/";
    public const string AppsUpdates = "https://vendor.example/store/boards/forum/10/application-updates";
    public const string AppPassword = "<APP_PASSWORD>";

    ///
    /// File names and extensions
    /// 
    public const string EventLogName = "EventLog.txt";
    public const string BuildDateFileName = "BuildDate.txt";
    public const string DefaultAudioFile = "Ringtone.mp3";
    public const string BackupFileExt = ".bak";
    public const string SerializeFileExt = ".xml";
    public const string SpreadsheetFileExt = ".csv";
    public const string CorruptedFileExt = ".corrupted";
    public const string NotCompatibleFileExt = ".notcompatible";

    ///
    /// Date formats
    /// 
    public static int BaseYear = 2000;
    public static int[] DefaultDate = { 0, 1, 2, 4, 5, 6 };
    /// <summary>
    /// "d" and "g" are standard formats that follow the current culture. The sample outputs hold
    /// for en-US.
    /// </summary>
    public const string DateFormat = "d"; // 2/1/23
    public const string DateFormatTime = "g"; // 2/1/23 1:45 PM
    /// <summary>
    /// In custom formats "/" and ":" are replaced by the culture's date and time separators, so
    /// output can differ from the sample on other cultures.
    /// </summary>
    public const string DateFormatTime24 = "M/dd/yy HH:mm";
    public const string DateFormatSeconds = "M/dd/yy HH:mm:ss"; // 2/1/23 13:45:00
    /// <summary>
    /// Milliseconds follow a colon here, not a period. Parsing must use this same format.
    /// </summary>
    public const string DateFormatMilliseconds = "M/dd/yy HH:mm:ss:fff"; // 2/1/23 13:45:00:123

    ///
    /// Misc.
    ///
    public const string BetaVersion = " Beta";
    /// <summary>
    /// A sentinel meaning "no value". Compare against this constant rather than the literal.
    /// </summary>
    public const int NoValue = -999; // an int value for which there is no value
    /// <summary>
    /// Built from BaseYear when the type is first used, so later changes to the static BaseYear do
    /// not carry over. The remaining parts match the last five entries of DefaultDate.
    /// </summary>
    public static DateTime DefaultDateTime = new DateTime(BaseYear, 1, 2, 4, 5, 6);
    /// <summary>
    /// The year here and MaxYear must be changed together, since both mark the last year handled.
    /// </summary>
    public static DateTime MaxDate = new DateTime(2042, 12, 31, 23, 59, 59);

    /// <summary>
    /// This value is in seconds, unlike the millisecond constants below. Convert it before passing
    /// it to APIs that take milliseconds.
    /// </summary>
    public const int TaskWaitInterval = 1; // 1 second

    /// <summary>
    /// MAUI treats -1 as an unset size request, letting the layout size the element itself.
    /// </summary>
    public const double LayoutAutoSize = -1;

    ///
    /// Default text when there is no data
    ///
    public const string DataNA = "NA";

    ///
    /// Default text when there is no system data
    ///
    public const string SystemNA = DataNA;

    ///
    /// Control characters in a string
    ///
    public const string Tab = "\u0009";
    public const string Cr = "\u000d";
    public const string Lf = "\u000a";
    /// <summary>
    /// Equals Cr + Lf.
    /// </summary>
    public const string CrLf = "\u000d\u000a";
    /// <summary>
    /// A verbatim string: a backslash followed by the letter n, not a newline.
    /// </summary>
    public const string TextCr = @"\n"; // text carriage return
    /// <summary>
    /// This byte and EODString must stay the same character, because one is checked in raw bytes
    /// and the other in strings.
    /// </summary>
    public const byte EOD = 0x2A; // Asterisk "*" indicates data ready
    public const string EODString = "*";
    ///
    /// API keys
    /// 
    public const string MicrosoftDevKey = "<MICROSOFT_DEV_KEY>";
    public const string GoogleAPIKey = "<GOOGLE_API_KEY>";
    ///
    /// API links
    /// 
    public const string MapsAPIHTML = "https://maps.googleapis.com/maps/api/";
    public const string MapsAPIXML = "xml";
    public const string MapsAPIJson = "json";

    ///
    /// Licenses
    /// 
    public const string SyncFusionLicense = "<SYNCFUSION_LICENSE_KEY>";

    ///
    /// Offsets
    /// 
    public const double GPSOffset = 210.0;

    ///
    /// Time
    ///
    public const int OneKB = 1024; // bytes
    public const int HalfSecond = 500;// msec
    public const int OneSecond = 1000; // msec
    /// <summary>
    /// These millisecond values are int. OneDay is 86,400,000, so 25 days (2,160,000,000) already
    /// exceeds int.MaxValue (2,147,483,647). Widen to long before multiplying by a day count.
    /// </summary>
    public const int OneMinute = 60000; // msec
    public const int OneHour = 3600000; // msec
    public const int OneDay = 86400000; // msec
    public const int HoursPerDay = 24; // hours
    /// <summary>
    /// 7 days x 24 hours.
    /// </summary>
    public const int HoursPerWeek = 168; // hours
    public const int SecondsPerMinute = 60; // seconds
    public const int SecondsPerHour = 3600; // seconds
    public const int SecondsPerDay = 86400; // seconds
    public const int MinutesPerHour = 60; // minutes
    public const int MinutesPerDay = 1440; // minutes
    public const int MillisecondsPerHour = 3600000; // milliseconds
    public const int MillisecondsPerDay = 86400000; // milliseconds

    ///
    /// Distance
    ///
    public const int OneMile = 5280; // feet
    /// <summary>
    /// This has the same year as MaxDate. Keep the two in step.
    /// </summary>
    public const int MaxYear = 2042; // max year handled
    ///
    /// Volume
    ///
    /// cubic inches in a gallon
    public const double GallonToCubicInches = 231.0;
    ///
    /// Mass
    ///
    public const short GramsPerPound = 454;
    ///
    /// Conversion factors
    /// 
    public const double KgToLbs = 2.20462262; // multiply kg (kilograms) by KgToLbs to convert to lbs (pounds)
    public const double KphToMph = 0.621371; // multiply kilometers per hour by KphToMph to convert to mph (miles per hour)
    public const double MphToKph = 1.609344; // multiply mph (miles per hour) by MphToKph to convert to kph (kilometers per hour)
    /// <summary>
    /// 1 m/s is 3600 m per hour, which is 3.6 km/h.
    /// </summary>
    public const double MpsToKph = 3.6; // multiply meters per second by MpsToKph to convert to kph (kilometers per hour)
    /// <summary>
    /// 1 mph is 1609.344 m / 3600 s, which is 0.44704 m/s.
    /// </summary>
    public const double MphToMps = 0.44704;// multiply mph by MphToMps to convert to meters per second
    public const double KmToMiles = 0.621371; // multiply kilometers by KmToMiles to convert to miles
    public const double KmToMeters = 1000.0; // multiply kilometers by KmToMeters to convert to meters
    public const double KphToKnt = 0.539957; // multiply kilometers per hour by KphToKnt to convert to knots
    public const double KntToKph = 1.852; // multiply knots by KntToKph to convert to kph (kilometers per hour)
    public const double MilesToKm = 1.609344; // multiply miles (miles) by MilesToKm to convert to km (kilometers) 
    public const double MilesToMeters = 1609.344; // multiply miles by MilesToMeters to convert to meters
    public const double FeetToMeters = 0.3048; // multiply feet by FeetToMeters to convert to meters
    public const double MetersToKm = 0.001; // multiply meters by MetersToKm to convert to kilometers
    public const double MetersToFeet = 3.28084; // multiply meters by MetersToFeet to convert to feet
    public const double MetersToMiles = 0.000621371; // multiply meters by MetersToMiles to convert to miles
    public const double MmToInches = 0.039370079; // multiply millimeters by MmToInches to convert to inches
    public const double KplToMpg = 2.35214584; // 1 kilometer per liter = 2.35214584 miles per gallon (US)
    /// <summary>
    /// The reciprocal of KplToMpg: 1 / 2.35214584 is about 0.425144.
    /// </summary>
    public const double MpgToKpl = 0.425143706;
    public const double LphToGph = 0.264172051; // liters per hour to gallons per hour
    ///
    /// Multiply gallons per hour by GphToLph to convert to liters per hour
    ///
    public const double GphToLph = 3.785411804;
    public const double GalToLiters = 3.785411784;
    public const double LitersToGal = 0.264172051;
    public const double KPHStoMPHS = 0.621371192;
    /// <summary>
    /// 1 kph/s is 0.27778 m/s², and dividing by standard gravity (9.80665 m/s²) gives 0.028325 g.
    /// </summary>
    public const double KPHStoGs = 0.0283254504;// kph accel to gravity conversion factor
    public const double PaToPsi = 0.000145038;// Pascals to psi
    public const double KpaToPsi = 0.145037738; // kilopascals to psi
    public const double PsiToPa = 6894.76; // psi to pascals
    public const double PsiToKpa = 6.89476; // psi to kilopascals
    public const double PsiToHpa = 68.9476; // psi to hectopascal
    public const double PsiToInHg = 2.03602; // psi to inch of mercury
    public const double KpaToInHg = 0.2953; // kilopascal to inch of mercury
    public const double HpaToInHg = 0.02953; // hectopascal to inch of mercury
    public const double InHgToKpa = 3.38639; // inches of mercury to kilopascal
    public const double InHgToHpa = 33.8639; // inches of mercury to hectopascal
    /// <summary>
    /// Multiply kPa by 10 for hPa, and divide hPa by 10 for kPa.
    /// </summary>
    public const double KpaToHpa = 10.0; // kilopascal to hectopascal and visa versa
    public const double FtLbToNm = 1.35582; // foot pounds to Newton-meter
    public const double NmToFtLb = 0.73756; // Newton-meter to foot pounds
    /// <summary>
    /// The ratio is by mass. For example, 1 g of fuel needs 14.75 g of air.
    /// </summary>
    public const double StoichiometricRatio = 14.75; // for gasoline, 14.75:1 air/fuel ratio
    public const double KgKplToTonMpg = 2.591; // kilograms * kilometers per liter to ton mpg
}
