/*
 * Holds the app's single static view of the vehicle adapter: its identity, hardware and firmware
 * details, bus states and tunable settings. Identity properties write through to
 * App.Settings.Data, mark the settings as updated and append lines to App.RegistrationChangeText
 * so that a registration change can be reported. Version and test-status getters fall back to the
 * persisted settings while the live value is still zero or NA. Initialize resets per-session
 * runtime state, and ClearData resets identity through the same write-through setters. CheckCANBus
 * and CheckJ1708Bus turn availability reports into bus states, log transitions and ask the vehicle
 * to recheck key state.
 */
namespace FennoVan;

public class Adapter
{
    public static OBD2.PIDs OBDAvailablePID = OBD2.PIDs.FaultStatus;
    public const short MaxDataLength = 250;
    public const byte LedBrightnessMin = 1;
    public const byte LedBrightnessMax = 100;
    public const int SignalStrengthMin = -127;
    public static Connection? Connection;
    public const Int32 DiscoveryTimeoutMin = 5;
    public const Int32 DiscoveryTimeoutMax = 18;
    public const Int32 ConnectionTimeoutMin = 10;
    public const Int32 ConnectionTimeoutMax = 30;
    public static bool IsAppCompatible = false;
    public static bool IsAuthenticated = false;
    public static bool IsConnectedReceived = false;
    public static bool IsCompatible = true;
    public static bool IsCANAvailable = false;
    public static bool IsJ1708Available = false;
    public static BusStates CANBus = BusStates.NA;
    public static BusStates J1708Bus = BusStates.NA;
    public static SleepModes SleepMode = SleepModes.NoSleep;
    public static byte LedBrightness;
    public static bool IsHeartbeatOn = false;
    public static bool IsNotificationsOn = false;
    public static bool IsPerformanceModeOn = false;
    public static byte HeartbeatTimeout = 30;
    public static byte OBD2CANSetting = 0;
    public static byte AdapterConnectionTimeout;
    public static byte AdapterDisconnectionTimeout;
    public const byte ConnectionTimeoutDefault = 20;
    public const byte DisconnectionTimeoutDefault = 10;
    public const byte HeartbeatTimeoutDefault = 30;
    public static bool IgnoreJ1939 = false;
    public static bool IgnoreJ1708 = false;
    public static bool IgnoreOBD2 = false;
    public static byte SendDataInterval = 0;
    public const byte SendDataIntervalMin = 0;
    public const byte SendDataIntervalMax = 10;
    public static UInt16 PacketTimeout = 0;
    public static UInt16 SendBufferSize = 0;
    public const UInt16 SendBufferSizeDefault = 100;
    public static double J1708IdleTime = 0;
    public const double J1708IdleTimeDefault = 10.4;
    public static UInt16 J1708BufferSize = 0;
    public const UInt16 J1708BufferSizeDefault = 1024;
    public static double J1708BusTimeout = 0;
    public const double J1708BusTimeoutMin = 2.5;
    public const double J1708BusTimeoutMax = 10.0;
    public const double J1708BusTimeoutDefault = 2500;
    public static UInt16 MinInterval = 0;
    public static UInt16 PerformanceInterval;
    public static bool SecuredAdapter = false;
    public static bool J1708KeepPortOpen = false;
    public static bool IsBluetoothBT21 = false;
    public static bool IsBluetoothEZBLE = false;
    public static bool IsBluetoothEZBLEC = false;
    public static bool IsSavingData = false;
    public const int MemoryWriteTime = 6;
	public const int RebootTime = 10;
	public const int UserResetTime = 18;
    public const int FactoryResetTime = 35;
    public static bool IsRebooting = false;
    public static bool IsCheckingBLE = false;
    public static bool IsMissingFirmware = false;
    public static MessageIds MessageId = MessageIds.None;
    public static string Message = "";
    public static long BusyWaitTime = 0;
    public static Int16 BusyWaitTimeout = 0;
    public static long Memory = 0;
    public static DateTime Time = Const.DefaultDateTime;
    public static bool Sleep = false;
    public static bool WakeUp = false;
    public static bool IsOBD2 = false;
    public static bool Is500KBus = false;
    public static bool Force500KBus = false;
    public static bool Is1MBus = false;
    public static bool Force1MBus = false;
    /// <summary>
    /// Backing store for CanBusSpeed, written only through its normalizing setter.
    /// </summary>
    private static CanBusSpeeds _CanBusSpeed;
    private const string AdapterConnected = "Adapter is Connected to the ";
    private const string AdapterDisonnected = "Adapter is Disonnected from the ";
    private const string J1708DataBus = "J1708 Data Bus.";
    public static bool IsSimulating = false;
    public const string IsSimulatingAlert = "App is using the Simulator.";
    public static byte J1939Source = 43;
    public static byte J1708MID = 180;
    private static string _DeviceName = "";
    private static string _DeviceAddress = "";
    public static bool _IsRegistered = false;
    private static int[] _HWVersion = new int[HWVersionLength];
    private static bool _Is41Board = false;
    /// <summary>
    /// Version reported by the database; IsNewHWVersion compares it with the persisted version, and
    /// DatabaseHardwareVersion formats its first three parts.
    /// </summary>
    public static int[] DBHWVersion = new int[HWVersionLength];
    public static bool IsFWVersion_3_23_Plus = true;
    public static bool IsFWVersion_4_0_Plus;

    public static bool IsFWVersion_4_1_Plus;
    private static int[] _FWVersion = new int[FWVersionLength];
    public static int[] DBFWVersion = new int[FWVersionLength];
    private static int[] _FirmwareDate = new int[FWDateLength];
    private static int[] _BuildDate = new int[BuildDateLength];
    private static BuildLocations _BuildLocation = BuildLocations.NA;
    public const int HWVersionLength = 4;
	public const int FWVersionLength = 4;
    public const int FWDateLength = 3;
    public const int BuildDateLength = 3;
	public const int BuildDateLength3 = 6;
    public const int SerialNoLength = 8;
    public const long MonthFactor = 10000000000;
    public const long DayFactor = 100000000;
    public const long YearFactor = 1000000;
    public const long SecondsFactor = 10;

    public static bool UseCANBus
    {
        get
        {
            // Reads the IgnoreBus flags of the J1939 and OBD2 classes, not this class's
            // IgnoreJ1939 and IgnoreOBD2 fields. CAN is in use while either protocol is not
            // ignored.
            return !J1939.IgnoreBus || !OBD2.IgnoreBus;
        }
    }

    public static bool UseJ1708Bus
    {
        get
        {
            return !J1708.IgnoreBus;
        }
    }

    public static bool IsBLE
    {
        get
        {
            // Decided only by the major hardware number, so a major of 3 or higher counts as BLE.
            // An all-zero version, as after ClearData, gives false.
            return HWVersion[0] >= 3;
        }
    }

    public static bool IsJ1708Only
    {
        get
        {
            // This is always the negation of UseCANBus. It does not look at the J1708 flags.
            return J1939.IgnoreBus && OBD2.IgnoreBus;
        }
    }

    public static bool IsBusy
    {
        get
        {
            // A zero timeout means no busy wait is active, so the clock is not consulted.
            if (BusyWaitTimeout == 0)
            {
                return false;
            }
            // The result of Helper.TimeDiff for the BusyWaitTime mark is compared with the
            // timeout. Both must be set to start a wait.
            bool x = Helper.TimeDiff(BusyWaitTime) < BusyWaitTimeout;
            if (!x)
            {
                // Once the wait has run out, the timeout is cleared so that later reads return
                // false at once. Reading this property can therefore change state.
                BusyWaitTimeout = 0;
            }
            return x;
        }
    }

    public static bool Is250KCanBus
    {
        get
        {
            // True whenever neither faster speed applies, which includes NA and Error speeds.
            return !Is500KCanBus && !Is1MCanBus;
        }
    }

    public static bool Is500KCanBus
    {
        get
        {
            // The Is500KBus flag can force this answer regardless of the stored speed.
            return Is500KBus || CanBusSpeed == CanBusSpeeds.K500;
        }
    }

    public static bool Is1MCanBus
    {
        get
        {
            return Is1MBus || CanBusSpeed == CanBusSpeeds.M1;
        }
    }

    public static CanBusSpeeds CanBusSpeed
    {
        get
        {
            return _CanBusSpeed;
        }
        set
        {
            // The incoming enum is treated as a raw bit value. Only 0, 1, 2 and 4 pass the first
            // check: 1 gives K250, 2 gives K500, 4 gives M1 and 0 gives NA. For example, 3 (two
            // bits set) or 5 becomes Error.
            byte b = (byte)value;
            if (b == 3 || b > 4)
            {
                _CanBusSpeed = CanBusSpeeds.Error;
                return;
            }
            if ((b & 1) == 1)
            {
                _CanBusSpeed = CanBusSpeeds.K250;
                return;
            }
            if ((b & 2) == 2)
            {
                _CanBusSpeed = CanBusSpeeds.K500;
                return;
            }
            if ((b & 4) == 4)
            {
                _CanBusSpeed = CanBusSpeeds.M1;
                return;
            }
            _CanBusSpeed = CanBusSpeeds.NA;
        }
    }

    private static string CanBusToString()
    {
        string str;
        // Builds a log label such as "500K J1939 CAN Bus" for K500 with IsOBD2 false. NA falls to
        // "Unknown".
        switch (_CanBusSpeed)
        {
            case CanBusSpeeds.K250:
                str = "250K";
                break;

            case CanBusSpeeds.K500:
                str = "500K";
                break;

            case CanBusSpeeds.M1:
                str = "1MB";
                break;

            case CanBusSpeeds.Error:
                str = "Error";
                break;

            default:
                str = "Unknown";
                break;
        }
        if (IsOBD2)
        {
            str += " OBD2";
        }
        else
        {
            str += " J1939";
        }
        return str + " CAN Bus";
    }

    public static bool Exists
    {
        get
        {
            // True if an adapter is known now or was saved before, so it stays true after
            // disconnect as long as the saved address remains.
            return ExistsNow || (App.Settings.Data.AdapterAddress != "");
        }
    }

    public static bool ExistsNow
    {
        get
        {
            return DeviceAddress != "";
        }
    }

    public static bool IsRegistered
    {
        get
        {
            // A true in-memory flag wins. Otherwise the persisted flag answers, so after
            // Initialize clears _IsRegistered the saved registration still shows.
            if (_IsRegistered)
            {
                return _IsRegistered;
            }
            return App.Settings.Data.IsAdapterRegistered;
        }
        set
        {
            _IsRegistered = value;
            // Settings are written and marked updated only when the value actually differs.
            if (_IsRegistered != App.Settings.Data.IsAdapterRegistered)
            {
                App.Settings.Data.IsAdapterRegistered = _IsRegistered;
                App.Settings.IsUpdated = true;
            }
        }
    }

    public static string DeviceName
    {
        get
        {
            return _DeviceName;
        }
        set
        {
            _DeviceName = value;
            // Changes are compared with the persisted name, not the previous in-memory one.
            if (_DeviceName != App.Settings.Data.AdapterName)
            {
                // Clearing the name to "" persists the empty value but records no change text.
                if (_DeviceName != "")
                {
                    App.IsRegistrationChanged = true;
                    App.RegistrationChangeText = 
                        App.RegistrationChangeText + "Adapter Name: " + App.Settings.Data.AdapterName + " -> " + _DeviceName + "\r\n\r\n";
                    // The email is flagged only when a previous name existed, so a first-time name
                    // is recorded without sending one.
                    if (App.Settings.Data.AdapterName != "")
                    {
                        App.SendRegistrationEmail = true;
                    }
                }
                App.Settings.Data.AdapterName = _DeviceName;
                App.Settings.IsUpdated = true;
            }
        }
    }

    public static string DeviceAddress
    {
        get
        {
            return _DeviceAddress;
        }
        set
        {
            _DeviceAddress = value;
            if (_DeviceAddress != App.Settings.Data.AdapterAddress)
            {
                // Same rules as DeviceName: empty addresses are persisted silently, and an email
                // is flagged only when replacing a saved address.
                if (_DeviceAddress != "")
                {
                    App.IsRegistrationChanged = true;
                    App.RegistrationChangeText =
                        App.RegistrationChangeText + "Adapter Address: " + App.Settings.Data.AdapterAddress + " -> " + _DeviceAddress + "\r\n\r\n";
                    if (App.Settings.Data.AdapterAddress != "")
                    {
                        App.SendRegistrationEmail = true;
                    }
                }
                App.Settings.Data.AdapterAddress = _DeviceAddress;
                App.Settings.IsUpdated = true;
            }
        }
    }

    public static string ConvertMacAddress(ulong DeviceAddress)
    {
        // ToString("X") adds no leading zeros, and the colons are inserted from the right so that
        // earlier indexes stay valid. For example, 0x1A2B3C4D5E gives "1A2B3C4D5E", then
        // "1A:2B:3C:4D:5E", then "00:1A:2B:3C:4D:5E". Fewer than eight hex digits make Insert(8)
        // throw ArgumentOutOfRangeException.
        string s = DeviceAddress.ToString("X");
        return "00:" + s.Insert(8, ":").Insert(6, ":").Insert(4, ":").Insert(2, ":");
    }

    public static bool Is41Board
    {
        get
        {
            return _Is41Board;
        }
        set
        {
            _Is41Board = value;
            // Unlike the name and address setters, any difference, including a change to false,
            // records text and flags the registration email.
            if (_Is41Board != App.Settings.Data.Is41Board)
            {
                App.IsRegistrationChanged = true;
                App.RegistrationChangeText = 
                    App.RegistrationChangeText + "Adapter Is41Board: " + App.Settings.Data.Is41Board.ToString() + " -> " + _Is41Board.ToString() + "\r\n\r\n";
                App.Settings.Data.Is41Board = _Is41Board;
                App.Settings.IsUpdated = true;
                App.SendRegistrationEmail = true;
            }
        }
    }

    public static int[] HWVersion
    {
        get
        {
            return _HWVersion;
        }
        set
        {
            // A fresh zero-filled array is built so that a shorter input is padded with zeros. An
            // input longer than HWVersionLength throws IndexOutOfRangeException in the copy loop.
            _HWVersion = Helper.ArrayInitialize(HWVersionLength, 0);
            for (int i = 0; i < value.Length; i++)
            {
                _HWVersion[i] = value[i];
            }
            // A reported major of 151 is rewritten to 4.1.0 before comparison and persistence, and
            // a notification is sent each time this happens.
            if (_HWVersion[0] == 151)
            {
                _HWVersion[0] = 4;
                _HWVersion[1] = 1;
                _HWVersion[2] = 0;
				Email.SendNotification("Adapter _HWVersion - Hardware version 151.0.0 changed to 4.1.0", null, Helper.GetMethodTrace(""));
			}
            if (!Helper.ArrayEquals(_HWVersion, App.Settings.Data.HardwareVersion, 0))
            {
                // Change text is added only for a real version, but an all-zero version is still
                // persisted and still flags the registration email.
                if (_HWVersion[0] != 0)
                {
                    App.IsRegistrationChanged = true;
                    App.RegistrationChangeText = 
                        App.RegistrationChangeText + "Adapter HW Version: " + Helper.GetVersion(App.Settings.Data.HardwareVersion, true) + " -> " + Helper.GetVersion(_HWVersion, true).Replace(".0", "") + "\r\n\r\n";
                }
                // Array.Copy copies the values into the existing settings array, so the settings
                // never share _HWVersion's reference.
                Array.Copy(_HWVersion, App.Settings.Data.HardwareVersion, _HWVersion.Length);
                App.Settings.IsUpdated = true;
                App.SendRegistrationEmail = true;
            }
        }
    }

    public static string HardwareVersion
    {
        get
        {
            string str;
            // A zero major means no live version has been read yet, so the persisted version is
            // shown instead.
            if (_HWVersion[0] != 0)
            {
                str = Helper.GetVersion(HWVersion, true).Replace(".0", "");
            }
            else
            {
                str = Helper.GetVersion(App.Settings.Data.HardwareVersion, true);
            }
            // Adapters whose name starts with "FennoVan EZ-C" get a "-C" suffix. This applies only
            // when a version string exists.
            if (str != "" && DeviceName.StartsWith("FennoVan EZ-C"))
            {
                str += "-C";
            }
            return str;
        }
        set
        {
            // Parses dotted text such as "4.1.0" into parts and stores them through HWVersion,
            // with all its persistence effects. A non-numeric part makes Convert.ToInt32 throw
            // FormatException.
            HWVersion = Array.ConvertAll<string, int>(value.Split("."), Convert.ToInt32);
        }
    }

    public static string DatabaseHardwareVersion
    {
        get
        {
            return DBHWVersion[0].ToString() + "." + DBHWVersion[1].ToString() + "." + DBHWVersion[2].ToString();
        }
    }

    public static bool IsHWVersion2_1
    {
        get
        {
            return (HWVersion[0] == 2 && HWVersion[1] == 1);
        }
    }

    public static bool IsHWVersion4_1
    {
        get
        {
            return (HWVersion[0] == 4 && HWVersion[1] == 1);
        }
    }

    public static bool IsHWVersion4_1_Plus
    {
        get
        {
            // Major 5 with any minor, or major 4 with a minor above 1. Version 4.1 itself and
            // majors of 6 or more give false.
            return (HWVersion[0] == 5 || (HWVersion[0] == 4 && HWVersion[1] > 1));
        }
    }

    public static bool IsHWVersion5_1
    {
        get
        {
            return (HWVersion[0] == 5 && HWVersion[1] == 1);
        }
    }

    public static bool IsNewHWVersion
    {
        get
        {
            // A zero major in the live, database or saved version means "unknown", and then no
            // update is reported.
            if (_HWVersion[0] == 0)
            {
                return false;
            }
            if (DBHWVersion[0] == 0)
            {
                return false;
            }
            if (App.Settings.Data.HardwareVersion[0] == 0)
            {
                return false;
            }
            // The database version is compared part by part with the saved version, not the live
            // one, and the fourth part is ignored. For example, database 4.2.0 against saved 4.1.3
            // returns true at the second part.
            if (DBHWVersion[0] > App.Settings.Data.HardwareVersion[0])
            {
                return true;
            }
            if (DBHWVersion[0] < App.Settings.Data.HardwareVersion[0])
            {
                return false;
            }
            if (DBHWVersion[1] > App.Settings.Data.HardwareVersion[1])
            {
                return true;
            }
            if (DBHWVersion[1] < App.Settings.Data.HardwareVersion[1])
            {
                return false;
            }
            return DBHWVersion[2] > App.Settings.Data.HardwareVersion[2];
        }
    }

    public static int[] FWVersion
    {
        get
        {
            return _FWVersion;
        }
        set
        {
            // Same copy and zero-padding rules as HWVersion, but without the 151 remap and the
            // ".0" trimming.
            _FWVersion = Helper.ArrayInitialize(FWVersionLength, 0);
            for (int i = 0; i < value.Length; i++)
            {
                _FWVersion[i] = value[i];
            }
            if (!Helper.ArrayEquals(_FWVersion, App.Settings.Data.FirmwareVersion, 0))
            {
                if (_FWVersion[0] != 0)
                {
                    App.IsRegistrationChanged = true;
                    App.RegistrationChangeText =
                        App.RegistrationChangeText + "Adapter FW Version: " + Helper.GetVersion(App.Settings.Data.FirmwareVersion, true) + " -> " + Helper.GetVersion(_FWVersion, true) + "\r\n\r\n";
                }
                Array.Copy(_FWVersion, App.Settings.Data.FirmwareVersion, _FWVersion.Length);
                App.Settings.IsUpdated = true;
                App.SendRegistrationEmail = true;
            }
        }
    }

    public static string FirmwareVersion
    {
        get
        {
            // Uses the live version once its major is nonzero, and the saved one before that.
            if (_FWVersion[0] != 0)
            {
                return Helper.GetVersion(_FWVersion, true);
            }
            return Helper.GetVersion(App.Settings.Data.FirmwareVersion, true);
        }
        set
        {
            // Parses the dotted text and goes through the FWVersion setter, so the same
            // persistence and exception rules apply.
            FWVersion = Array.ConvertAll<string, int>(value.Split("."), Convert.ToInt32);
        }
    }

    public static string DatabaseFirmwareVersion
    {
        get
        {
            return DBFWVersion[0].ToString() + "." + DBFWVersion[1].ToString() + "." + DBFWVersion[2].ToString();
        }
    }

    public static bool IsNewFWVersion
    {
        get
        {
            // Same three-part comparison as IsNewHWVersion: the database firmware is compared with
            // the saved firmware, and the live version only gates the check.
            if (_FWVersion[0] == 0)
            {
                return false;
            }
            if (DBFWVersion[0] == 0)
            {
                return false;
            }
            if (App.Settings.Data.FirmwareVersion[0] == 0)
            {
                return false;
            }
            if (DBFWVersion[0] > App.Settings.Data.FirmwareVersion[0])
            {
                return true;
            }
            if (DBFWVersion[0] < App.Settings.Data.FirmwareVersion[0])
            {
                return false;
            }
            if (DBFWVersion[1] > App.Settings.Data.FirmwareVersion[1])
            {
                return true;
            }
            if (DBFWVersion[1] < App.Settings.Data.FirmwareVersion[1])
            {
                return false;
            }
            return DBFWVersion[2] > App.Settings.Data.FirmwareVersion[2];
        }
    }

    public static int[] FirmwareDate
    {
        get
        {
            return _FirmwareDate;
        }
        set
        {
            // The caller's array is kept by reference, not copied. Only the settings receive a
            // copy of the first FWDateLength values.
            _FirmwareDate = value;
            if (!Helper.ArrayEquals(_FirmwareDate, App.Settings.Data.FirmwareDate, 0))
            {
                // A zero first element marks an unset date. It is persisted without change text,
                // but the email flag is still set.
                if (_FirmwareDate[0] != 0)
                {
                    App.IsRegistrationChanged = true;
                    App.RegistrationChangeText =
                        App.RegistrationChangeText + "Adapter FW Date: " + Helper.GetDate(App.Settings.Data.FirmwareDate).ToString("d") + " -> " + Helper.GetDate(_FirmwareDate).ToString("d") + "\r\n\r\n";
                }
                Array.Copy(_FirmwareDate, App.Settings.Data.FirmwareDate, FWDateLength);
                App.Settings.IsUpdated = true;
                App.SendRegistrationEmail = true;
            }
        }
    }

    public static DateTime FirmwareDateTime
    {
        get
        {
            return Helper.GetDate(_FirmwareDate);
        }
    }

    public static int[] BuildDate
    {
        get
        {
            return _BuildDate;
        }
        set
        {
            // Kept by reference, as with FirmwareDate. The first BuildDateLength values are copied
            // into the settings.
            _BuildDate = value;
            if (!Helper.ArrayEquals(_BuildDate, App.Settings.Data.BuildDate, BuildDateLength))
            {
                if (_BuildDate[0] != 0)
                {
                    App.IsRegistrationChanged = true;
                    App.RegistrationChangeText =
                        App.RegistrationChangeText + "Adapter Build Date: " + Helper.GetDate(App.Settings.Data.BuildDate).ToString("d") + " -> " + Helper.GetDate(_BuildDate).ToString("d") + "\r\n\r\n";
                }
                Array.Copy(_BuildDate, App.Settings.Data.BuildDate, BuildDateLength);
                App.Settings.IsUpdated = true;
                App.SendRegistrationEmail = true;
            }
        }
    }

    public static DateTime BuildDateTime
    {
        get
        {
            return Helper.GetDate(_BuildDate);
        }
    }

    public static BuildLocations BuildLocation
    {
        get
        {
            return _BuildLocation;
        }
        set
        {
            _BuildLocation = value;
            // Any value whose underlying number exceeds 255 is stored as NA before the comparison.
            if ((int)_BuildLocation > byte.MaxValue)
            {
                _BuildLocation = BuildLocations.NA;
            }
            if (_BuildLocation != App.Settings.Data.BuildLocation)
            {
                // Moving to NA persists silently, but the registration email is still flagged.
                if (_BuildLocation != BuildLocations.NA)
                {
                    App.IsRegistrationChanged = true;
                    App.RegistrationChangeText =
                        App.RegistrationChangeText + "Adapter Build Location: " + App.Settings.Data.BuildLocation.ToString() + " -> " + _BuildLocation.ToString() + "\r\n\r\n";
                }
                App.Settings.Data.BuildLocation = _BuildLocation;
                App.Settings.IsUpdated = true;
                App.SendRegistrationEmail = true;
            }
        }
    }

    public static void ClearData()
    {
        // Each reset goes through its property setter, so the persisted settings are also cleared.
        // Setters whose value differs from the saved one still flag the registration email.
        Is41Board = false;
        DeviceName = "";
        DeviceAddress = "";
        BuildLocation = BuildLocations.NA;
        BuildDate = new int[BuildDateLength];
        FirmwareDate = new int[FWDateLength];
        HWVersion = new int[HWVersionLength];
        FWVersion = new int[FWVersionLength];
    }

    public static TestStatuses TestStatus
    {
        get
        {
            // NA acts as "not set in memory", so the getter then returns the persisted status.
            if (_TestStatus != TestStatuses.NA)
            {
                return _TestStatus;
            }
            return App.Settings.Data.TestStatus;
        }
        set
        {
            _TestStatus = value;
            // Assigning NA clears only the in-memory override and leaves the saved status
            // untouched.
            if (App.Settings.Data.TestStatus != _TestStatus && _TestStatus != TestStatuses.NA)
            {
                App.Settings.Data.TestStatus = _TestStatus;
                App.Settings.IsUpdated = true;
            }
        }
    }

    private static TestStatuses _TestStatus = TestStatuses.NA;

    public static void Initialize()
    {
        // Resets runtime state for a new session. Values set here, not the field initializers, are
        // what a session starts with; for example, HeartbeatTimeout becomes 0 although its field
        // starts at 30. Identity fields are left alone and are reset by ClearData.
        FennoVan.Adapter.ClearMessage();
        FennoVan.Adapter.IsCompatible = true;
        FennoVan.Adapter.IsAppCompatible = false;
        FennoVan.Adapter.IsAuthenticated = false;
        FennoVan.Adapter.IsConnectedReceived = false;
        FennoVan.Adapter._IsRegistered = false;
        FennoVan.Adapter.IsCANAvailable = false;
        FennoVan.Adapter.IsJ1708Available = false;
        FennoVan.Adapter.CANBus = BusStates.NA;
        FennoVan.Adapter.J1708Bus = BusStates.NA;
        FennoVan.Adapter.SleepMode = SleepModes.NoSleep;
        FennoVan.Adapter.LedBrightness = 100;
        FennoVan.Adapter.IsHeartbeatOn = false;
        FennoVan.Adapter.IsNotificationsOn = false;
        FennoVan.Adapter.IsPerformanceModeOn = false;
        FennoVan.Adapter.HeartbeatTimeout = 0;
        FennoVan.Adapter.IgnoreJ1939 = false;
        FennoVan.Adapter.IgnoreJ1708 = false;
        FennoVan.Adapter.IgnoreOBD2 = false;
        FennoVan.Adapter.SendDataInterval = 0;
        FennoVan.Adapter.PacketTimeout = 0;
        FennoVan.Adapter.SendBufferSize = 0;
        FennoVan.Adapter.J1708IdleTime = 0;
        FennoVan.Adapter.J1708BufferSize = 0;
        FennoVan.Adapter.J1708BusTimeout = 0;
        FennoVan.Adapter.MinInterval = 0;
        FennoVan.Adapter.PerformanceInterval = 100;
        FennoVan.Adapter.SecuredAdapter = false;
        FennoVan.Adapter.J1708KeepPortOpen = false;
        FennoVan.Adapter.IsOBD2 = false;
        FennoVan.Adapter.Is500KBus = false;
        FennoVan.Adapter.Force500KBus = false;
        FennoVan.Adapter.Is1MBus = false;
        FennoVan.Adapter.Force1MBus = false;
        FennoVan.Adapter.IsBluetoothBT21 = false;
        FennoVan.Adapter.IsBluetoothEZBLE = false;
        FennoVan.Adapter.IsBluetoothEZBLEC = false;
        FennoVan.Adapter.MessageId = MessageIds.None;
        FennoVan.Adapter.Message = "";
        FennoVan.Adapter.BusyWaitTimeout = 0;
        FennoVan.Adapter.Memory = 0;
        FennoVan.Adapter.IsRebooting = false;
        FennoVan.Adapter.IsCheckingBLE = false;
        FennoVan.Adapter.IsMissingFirmware = false;
        FennoVan.Adapter.Time = Const.DefaultDateTime;
        FennoVan.Adapter.Sleep = false;
        FennoVan.Adapter.WakeUp = false;
        FennoVan.Adapter.J1939Source = 43;
        FennoVan.Adapter.J1708MID = 180;
        FennoVan.Adapter.IsSimulating = false;
    }

    public static void ClearMessage()
    {
        FennoVan.Adapter.MessageId = MessageIds.None;
        FennoVan.Adapter.Message = "";
    }

    public static async Task CheckCANBus(bool IsCANAvailable)
    {
        // The parameter hides the static field of the same name, which is why the class-qualified
        // name is needed. Nothing happens unless availability actually changes.
        if (FennoVan.Adapter.IsCANAvailable != IsCANAvailable)
        {
            FennoVan.Adapter.IsCANAvailable = IsCANAvailable;
            // The label is built from the current speed and IsOBD2, not from the new availability.
            string BusText = FennoVan.Adapter.CanBusToString() + ".";
            if (IsCANAvailable)
            {
                // The connect message is logged only if the bus was not already Connected, which
                // avoids duplicate log entries.
                if (FennoVan.Adapter.CANBus != BusStates.Connected)
                {
                    FennoVan.Adapter.CANBus = BusStates.Connected;
					EventLog.LogMessage("Adapter is Connected to the " + BusText, false);
				}
            }
            else
            {
                // A disconnect is logged only when leaving Connected. An NA bus becomes
                // NotConnected without a log entry.
                if (FennoVan.Adapter.CANBus == BusStates.Connected)
                {
					EventLog.LogMessage("Adapter is Disonnected from the " + BusText, false);
				}
                FennoVan.Adapter.CANBus = BusStates.NotConnected;
            }
            // Any availability change makes the vehicle re-evaluate key on or off.
            await App.Vehicle.CheckKeyOnOff(false);
        }
    }

    public static async Task CheckJ1708Bus(bool IsJ1708Available)
    {
        if (FennoVan.Adapter.IsJ1708Available != IsJ1708Available)
        {
            // Same transition and logging rules as CheckCANBus, applied to the J1708 bus state.
            FennoVan.Adapter.IsJ1708Available = IsJ1708Available;
            if (IsJ1708Available)
            {
                if (FennoVan.Adapter.J1708Bus != BusStates.Connected)
                {
                    FennoVan.Adapter.J1708Bus = BusStates.Connected;
					EventLog.LogMessage("Adapter is Connected to the J1708 Data Bus.", false);
				}
            }
            else
            {
                if (FennoVan.Adapter.J1708Bus == BusStates.Connected)
                {
					EventLog.LogMessage("Adapter is Disonnected from the J1708 Data Bus.", false);
				}
                FennoVan.Adapter.J1708Bus = BusStates.NotConnected;
            }
            await App.Vehicle.CheckKeyOnOff(false);
        }
        else if (IsJ1708Available)
        {
            await App.ReconnectData();
        }
    }
}
