using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace FennoVan
{
    public class Helper
    {
        public enum GetFilesOrderBy
        {
            Name = 0,
            DateAscending = 1,
            DateDescending = 2
        }

        //Public methods
        //You create these when you need a timer that IGNORES the interval that is set in the Timer.Start call for the FIRST
        //timer event. After the FIRST event, the Interval is used as specified in the TimerStart call.

        public static void StartTimer(ref System.Threading.Timer AppTimer, int Interval, bool OneShot = false)
        {
            //For this signature, the StartTime is the same as the Interval

            StartTimer(ref AppTimer, Interval, Interval, OneShot);
        }

        public static void StartTimer(ref System.Threading.Timer AppTimer, int StartTime, int Interval, bool OneShot = false)
        {
            //Interval is the timer event interval

            //Start the timer using the sstart time and interval specified

            try
            {
                // A null timer is ignored, so StartTimer never creates one. Exceptions, such as on
                // a disposed timer, are swallowed as well.
                if (AppTimer == null)
                    return;

                //If this is a OneShot timer event, then set the interval to -1

                if (OneShot)
                    Interval = -1;

                AppTimer.Change(StartTime, Interval);

            }
            catch { }
        }

        //Stop the specified timer using the Dispose option if specified. Remember to call Dispose when the app is closing.

        public static void StopTimer(ref System.Threading.Timer AppTimer, bool Dispose = false)
        {
            // Change(-1, -1) stops callbacks without freeing the timer. Only with Dispose is the
            // caller's reference set to null.
            try
            {
                if (AppTimer != null)
                {
                    //Stop the time using the Stop value

                    AppTimer.Change(-1, -1);

                    //If on exit, dispose

                    if (Dispose)
                    {
                        AppTimer.Dispose();
                        AppTimer = null;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Negative intervals return at once, where Thread.Sleep would throw for anything below -1.
        /// </summary>
        public static void Sleep(int Interval)
        {
            //This is a blockng sleep

            //Do not call this method if Timers have been disposed

            if (Interval < 0)
                return;

            System.Threading.Thread.Sleep(Interval);
        }

        public static async Task SleepAsync(int Interval)
        {
            // Negative intervals return at once, so Task.Delay never sees -1, which would wait
            // forever.
            if (Interval < 0)
                return;

            await Task.Delay(Interval);
        }

        /// <summary>
        /// Returns the unit suffix, including its leading space where one is used, from the metric
        /// setting of the current vehicle. Speed checks the knots setting first, so knots win over
        /// metric.
        /// </summary>
        public static string GetUM(UnitOfMeasures UM, bool ShowLong = false)
        {
            switch (UM)
            {
                case UnitOfMeasures.RPM:
                    return " rpm";

                case UnitOfMeasures.Speed:

                    if (App.Settings.Data.ShowSpeedInKnots)
                        return " kn";
                    else if (App.Vehicle.IsMetric)
                        return " kph";
                    else
                        return " mph";

                case UnitOfMeasures.Distance:

                    if (App.Vehicle.IsMetric)
                        if (ShowLong)
                            return " kilometer";
                        else
                            return " km";
                    else if (ShowLong)
                        return " mile";
                    else
                        return " mi";

                case UnitOfMeasures.Elevation:

                    if (App.Vehicle.IsMetric)
                        return " m";
                    else
                        return " ft";

                case UnitOfMeasures.FuelEcon:

                    if (App.Vehicle.IsMetric)
                        return " kpl";
                    else
                        return " mpg";

                case UnitOfMeasures.Weight:

                    if (App.Vehicle.IsMetric)
                        return " kg";
                    else
                        return " lbs";

                case UnitOfMeasures.Percent:
                    return "%";

                case UnitOfMeasures.Volume:

                    if (App.Vehicle.IsMetric)
                        return " ltr";
                    else
                        return " gal";

                case UnitOfMeasures.FuelRate:

                    if (App.Vehicle.IsMetric)
                        return " lph";
                    else
                        return " gph";

                case UnitOfMeasures.Temp:

                    if (App.Vehicle.IsMetric)
                        return "°C";
                    else
                        return "°F";

                case UnitOfMeasures.Pressure:

                    if (App.Vehicle.IsMetric)
                        return " kPa";
                    else
                        return " psi";

                case UnitOfMeasures.Barometer:

                    // Barometer and Inches share " in" when not metric.
                    if (App.Vehicle.IsMetric)
                        return " hPa";
                    else
                        return " in";

                case UnitOfMeasures.Torque:

                    if (App.Vehicle.IsMetric)
                        return " nm";
                    else
                        return " lbft";

                case UnitOfMeasures.Horsepower:
                    return " hp";

                case UnitOfMeasures.Volts:
                    return " v";

                case UnitOfMeasures.Inches:

                    if (App.Vehicle.IsMetric)
                        return " mm";
                    else
                        return " in";

                case UnitOfMeasures.PerMinute:
                    return " /min";

                case UnitOfMeasures.Hours:
                    return " hr";

                case UnitOfMeasures.Time:
                    return " (hh:mm)";

                case UnitOfMeasures.DayTime:
                    return " (d.hh:mm)";

                // Unknown units give an empty suffix, so the value is shown bare.
                default:
                    return "";
            }
        }

        //Date returning methods

        public static DateTime GetDate(int[] DateArray)
        {
            // Arrays shorter than six are zero-padded to exactly six. A missing month or day then
            // becomes 0, DateTime throws, and the catch returns the default date.
            try
            {
                //Pass a 4 bye National Engines array so that an exception is not thrown creating time w/month 0 as the observed behavior

                if (DateArray.Length < 6)
                {
                    int[] Temp = new int[8];
                    Array.Copy(DateArray, Temp, DateArray.Length);
                    // Temp is larger than six so that the second copy always has six elements to
                    // read.
                    DateArray = new int[6]; //Want it to be 6 for completeness and logging
                    Array.Copy(Temp, DateArray, 6);
                }

                //Prevent an invalid time exception w/e.g. 30 seconds but still return the time sent

                return new DateTime(Const.BaseYear + DateArray[0], DateArray[1], DateArray[2], DateArray[3],
                                        DateArray[4], DateArray[5]);
            }
            catch
            {
                // Const.DefaultDateTime acts as the marker for an invalid date.
                return Const.DefaultDateTime; //Used for checking bogus/invalid date/time
            }
        }

        public static string GetVersion(int[] Version, bool AddBeta = true)
        {
            if (Version[0] == 0)
                return "";

            string Days = Version[0].ToString() + "." + Version[1].ToString() + "." + Version[2].ToString();

            if (Version[3] > 0)
            {
                if (AddBeta)
                    Days = Days + " Beta " + Version[3].ToString();
                else
                    Days = Days + "." + Version[3].ToString();
            }

            return Days;
        }

        public static void ArrayCopy(int[] SourceArray, ref int[] DestinationArray)
        {
            DestinationArray = new int[SourceArray.Length];
            Array.Copy(SourceArray, DestinationArray, SourceArray.Length);
        }

        public static void ArrayCopy(byte[] SourceArray, ref byte[] DestinationArray)
        {
            DestinationArray = new byte[SourceArray.Length];
            Array.Copy(SourceArray, DestinationArray, SourceArray.Length);
        }

        public static byte[] ArrayAdd(byte[] SourceArray, byte DataByte)
        {
            byte[] DataArray = new byte[1];
            DataArray[0] = DataByte;
            return ArrayAdd(SourceArray, DataArray);
        }

        public static byte[] ArrayAdd(byte[] SourceArray, byte[] DataArray)
        {
            return ArrayAdd(SourceArray, DataArray, DataArray.Length);
        }

        /// <summary>
        /// Returns the source itself, not a copy, when DataLength is 0. Returns DataArray itself,
        /// not a copy, when the source is empty and DataLength covers all of DataArray.
        /// </summary>
        public static byte[] ArrayAdd(byte[] SourceArray, byte[] DataArray, int DataLength)
        {
            if (DataLength == 0)
                return SourceArray;

            int SourceLength = SourceArray.Length;

            if (SourceLength == 0 && DataLength == DataArray.Length)
                return DataArray;

            byte[] CombinedArray = new byte[SourceLength + DataLength];

            Array.Copy(SourceArray, CombinedArray, SourceLength);
            Array.Copy(DataArray, 0, CombinedArray, SourceLength, DataLength);

            return CombinedArray;
        }

        /// <summary>
        /// Drops NofBytes from the front. Removing at least the whole length gives an empty array.
        /// </summary>
        public static byte[] ArrayRemove(byte[] SourceArray, int NofBytes)
        {
            int DestinationLength = SourceArray.Length - NofBytes;

            if (DestinationLength <= 0)
                return new byte[0];

            byte[] DestinationArray = new byte[DestinationLength];

            Array.Copy(SourceArray, NofBytes, DestinationArray, 0, DestinationLength);

            return DestinationArray;
        }

        /// <summary>
        /// Drops NofBytes from the end, with the same empty result when at least the whole length
        /// is removed.
        /// </summary>
        public static byte[] ArrayTruncate(byte[] SourceArray, int NofBytes)
        {
            int DestinationLength = SourceArray.Length - NofBytes;

            if (DestinationLength <= 0)
                return new byte[0];

            byte[] DestinationArray = new byte[DestinationLength];

            Array.Copy(SourceArray, DestinationArray, DestinationLength);

            return DestinationArray;
        }

        /// <summary>
        /// Two nulls count as equal. A single null never equals anything.
        /// </summary>
        public static bool ArrayEquals(byte[] Array1, byte[] Array2)
        {
            if (Array1 == null && Array2 == null)
                return true;
            else if (Array1 == null || Array2 == null)
                return false;

            if (Array1.Length != Array2.Length)
                return false;

            if (Array1.Length == 0)
                return true;

            for (int Index = 0; Index < Array1.Length; Index++)
            {
                if (Array1[Index] != Array2[Index])
                    return false;
            }

            return true;
        }

        public static bool ArrayEquals(int[] Array1, int[] Array2, int Length = 0)
        {
            //Allows matches of arrays w/different length
            //5/5 Primarily used for comparing DTCs from Mode3, 7, & A

            //Note: See also Added Dtcs.SourcesAreEqual as another way to compare Dtcs

            //Arrays Are Equal Error Exception Examples:
            //Array1=0,0,2, Array2=1,0,0
            //Array1=0,2,0,0, Array2=1,0,0

            if (Array1 == null && Array2 == null)
                return true;
            else if (Array1 == null || Array2 == null)
                return false;

            // A positive Length compares only the first Length elements, so arrays of different
            // lengths can match. Both must hold at least Length elements.
            if (Length > 0)
            {
                //Means mode 3, 7, & A w/empties, Length=3 or 4

                if (Array1.Length < Length || Array2.Length < Length)
                    return false;
            }
            else if (Array1.Length != Array2.Length)
                return false;

            // Not reached with Length > 0 unless Length exceeds zero-length arrays, which the
            // check above already rejects.
            if (Array1.Length == 0)
                return true;

            //Length will be the shortest array so that no errors occur below

            if (Length == 0)
                Length = Array1.Length;

            for (int i = 0; i < Length; i++)
            {
                if (Array1[i] != Array2[i])
                    return false;
            }

            return true;
        }

        //Added to prevent confusion w/null elements

        public static int[] ArrayInitialize(int DataLength)
        {
            return ArrayInitialize(DataLength, 0);
        }

        //Added to prevent confusion w/null elements

        public static int[] ArrayInitialize(int DataLength, int Fill)
        {
            //Note: -999 is a good fill value

            int[] Array = new int[DataLength];

            for (int Index = 0; Index < Array.Length; Index++)
                Array[Index] = Fill;

            return Array;
        }

        public static double Round(double Number, int Decimals = 0)
        {
            if (Decimals < 0)
                Decimals = 0;

            return Math.Round(Number, Decimals);
        }

        public static double RoundData(double Number)
        {
            return Math.Round(Number, 3);
        }

        /// <summary>
        /// Adds just under one half before rounding, so 2.1 gives 3 and 2.0 stays 2. Values with a
        /// fraction below about 0.000001 are not raised.
        /// </summary>
        public static double RoundUp(double Number)
        {
            return Math.Round(Number + 0.499999);
        }

        public static Int32 Remainder(double Divendend, double Divisor)
        {
            // The IEEE remainder can be negative: 7 and 4 give -1, not 3.
            return (int)Math.Round(Math.IEEERemainder(Divendend, Divisor));
        }

        //6/19 Trim R1: Used by all pages to calculate the update time

        public static long TimeDiff(Int64 PrevTime)
        {
            return TimeDiff(DateTime.UtcNow.Ticks, PrevTime);
        }

        public static Int64 TimeDiff(Int64 CurrentTime, Int64 PrevTime)
        {
            // Converts a tick difference to whole milliseconds, truncated toward zero.
            Int64 TimeDiff = (CurrentTime - PrevTime) / TimeSpan.TicksPerMillisecond;

            return TimeDiff;
        }

        /// <summary>
        /// Maps -1 to 0 and leaves any other value unchanged.
        /// </summary>
        public static double AutoSizeToZero(double Value)
        {
            if (Value == -1)
                return 0;
            else
                return Value;
        }

        //UInt16 methods

        public static byte[] UInt16ToBytes(ushort Value)
        {
            //Big-endian

            return new byte[]{(byte)((Value & 0xFF00) >> 8),        //Hi-byte
                              (byte)(Value & 0xFF)};                //Lo-byte
        }

        //UInt32 methods

        public static byte[] Int32ToBytes(Int32 Value)
        {
            return UInt32ToBytes((uint)Value);
        }

        public static byte[] UInt32ToBytes(uint Value)
        {
            //Big-endian

            return new byte[]{ (byte)((Value & 0xFF000000) >> 24),  //Hi-byte
                               (byte)((Value & 0x00FF0000) >> 16),  //Mid-byte 1
                               (byte)((Value & 0x0000FF00) >> 8),   //Mid-byte 2
                               (byte)((Value & 0x000000FF))};       //Lo-Byte
        }

        public static byte[] UInt64ToBytes(ulong Value)
        {
            return new byte[]{ (byte)((Value & 0xFF00000000000000) >> 56), //Hi-byte
                               (byte)((Value & 0x00FF000000000000) >> 48), 
                               (byte)((Value & 0x0000FF0000000000) >> 40), 
                               (byte)((Value & 0x000000FF00000000) >> 32), 
                               (byte)((Value & 0x00000000FF000000) >> 24), 
                               (byte)((Value & 0x0000000000FF0000) >> 16), 
                               (byte)((Value & 0x000000000000FF00) >>  8), 
                               (byte)((Value & 0x00000000000000FF) >>  0)};
        }

        public static byte[] DoubleToBytes(double Value)
        {
            //Double is 8 bytes

            byte[] ByteArray = new byte[8];

            // Splits the invariant-culture text on '.'.
            string[] Serial = Convert.ToString(Value, CultureInfo.InvariantCulture).Split('.');

            // The whole part goes in bytes 0-3 and the digits after the point go in bytes 4-7,
            // each big-endian. This is text-based, not IEEE 754. Example: 12.05 stores 12 and 5,
            // the same as 12.5.
            Array.Copy(UInt32ToBytes((uint)Convert.ToInt32(Serial[0])), 0, ByteArray, 0, 4);

            if (Serial.Length == 1)
                Array.Copy(UInt32ToBytes(0), 0, ByteArray, 4, 4);
            else
                Array.Copy(UInt32ToBytes((uint)Convert.ToInt32(Serial[1])), 0, ByteArray, 4, 4);

            return (ByteArray);
        }

        public static byte[] StringToBytes(string StringData, bool AddLength = false)
        {
            byte[] StringBytes = System.Text.Encoding.UTF8.GetBytes(StringData);

            int Offset = 0;
            int Length = StringBytes.Length;

            if (AddLength)
            {
                Offset = 1;
                Length++;
            }

            byte[] DataBuffer = new byte[Length];

            if (AddLength)
                DataBuffer[0] = (byte)(Length - 1);

            // Copies all bytes of the UTF-8 output, which for non-ASCII text are more than its
            // characters.
            Array.Copy(StringBytes, 0, DataBuffer, Offset, Length - Offset);

            return DataBuffer;
        }

        //5/5 Trim R1: Added to change a string of hex characters (FF) to bytes (FF)

        public static byte[] StringToHexBytes(string HexString)
        {
            int HexStringLength = HexString.Length;

            byte[] HexBytes = new byte[HexStringLength / 2];

            for (int i = 0; i < HexStringLength; i += 2)
                HexBytes[i / 2] = Convert.ToByte(HexString.Substring(i, 2), 16);

            return HexBytes;
        }

        public static string BytesToString(byte[] StringBytes, int Offset = 0)
        {
            //Use the length at offset for returning the string

            return BytesToString((int)StringBytes[Offset], StringBytes, Offset);
        }

        public static string BytesToString(int StringLength, byte[] StringBytes, int Offset = -1)
        {
            //Don't use the length at offset for returning the string - indicates it has already been removed from the string

            return System.Text.Encoding.UTF8.GetString(StringBytes, Offset + 1, StringLength);
        }

        //5/4 Trim R1: Added for J1939 and J1708 for PGNs only. Count of bytes.

        public static string BytesToHexString(byte[] HexBytes, int MaxBytes)
        {
            return BytesToHexString(HexBytes, true, MaxBytes);
        }

        public static string BytesToHexString(byte[] HexBytes, bool AddSpace = true, int MaxBytes = 0)
        {
            if (MaxBytes == 0 || MaxBytes > HexBytes.Length)
                MaxBytes = HexBytes.Length;

            string HexString = "";

            for (int i = 0; i < MaxBytes; i++)
            {
                HexString += HexBytes[i].ToString("X2");

                if (AddSpace)
                    HexString += " ";
            }

            return HexString;
        }

        public static UInt16 BytesToUInt16(byte[] ByteArray, int Offset)
        {
            // Big-endian: byte at Offset is the high byte. Needs Offset + 2 bytes.
            return (UInt16)((ByteArray[Offset + 0] << 8) | (ByteArray[Offset + 1] << 0));
        }

        //Short value is unsigned.

        public static double BytesToUInt16D(byte[] ByteArray, int Offset)
        {
            return BytesToUInt16(ByteArray, Offset);
        }

        public static UInt32 BytesToUInt32(byte[] ByteArray, int Offset)
        {
            // Big-endian 4-byte read. The int shifts overflow into the sign bit, but the cast to
            // UInt32 keeps the bit pattern.
            return (UInt32)((ByteArray[Offset + 0] << 24) | (ByteArray[Offset + 1] << 16) | (ByteArray[Offset + 2] <<  8) | (ByteArray[Offset + 3] <<  0));
        }

        public static UInt64 BytesToUInt64(byte[] ByteArray, int Offset)
        {
            return  (UInt64)  ( (ulong)ByteArray[Offset + 0] << 56 | 
                                (ulong)ByteArray[Offset + 1] << 48 | 
                                (ulong)ByteArray[Offset + 2] << 40 | 
                                (ulong)ByteArray[Offset + 3] << 32 | 
                                (ulong)ByteArray[Offset + 4] << 24 | 
                                (ulong)ByteArray[Offset + 5] << 16 | 
                                (ulong)ByteArray[Offset + 6] <<  8 | 
                                (ulong)ByteArray[Offset + 7] <<  0);
        }

        //Start GM VIN methods

        public static string GetASCII(byte[] DataBuffer)
        {
            //In GM VINs - Remove padding *'s

            string Value = "";

            // Keeps printable ASCII 0x20-0x7E only, so padding NULs and control bytes disappear.
            // The '*' is printable and is kept here.
            for (int Index = 0; Index < DataBuffer.Length; Index++)
                if (DataBuffer[Index] >= 0x20 && DataBuffer[Index] <= 0x7E)
                    Value += ((char)DataBuffer[Index]);

            return Value;
        }

        //5/4 Trim R1: Added to reverse a UInt32 value for J1939. J1939 is LSB format. Used for LSB UInt32 PGNs only.

        public static byte[] UInt32ToCAN(uint Value)
        {
            //Little-endian

            return new byte[]{ (byte)((Value & 0x000000FF)),       //Lo-byte
                               (byte)((Value & 0x0000FF00) >> 8),  //
                               (byte)((Value & 0x00FF0000) >> 16), //
                               (byte)((Value & 0xFF000000) >> 24)};//Hi-Byte
        }

        //End GM VIN methods

        //Start UTC wMISR/Engine Hours methods

        public static DateTime BytesToDateTime(byte[] Bytes, int Offset)
        {
            return UInt32ToDateTime(BytesToUInt32(Bytes, Offset));
        }

        public static DateTime UInt32ToDateTime(UInt32 Time)
        {
            try
            {
                // Packed date layout, high bit to low: year offset 5 bits, month 4, day 5, hour 5,
                // minute 6, second 6. Bit 26 is unused, so month reads bits 22-25 and day bits
                // 17-21.
                byte Year = (byte)((Time & 0xF8000000) >> 27);
                byte Month = (byte)((Time & 0x03C00000) >> 22);
                byte Day = (byte)((Time & 0x003E0000) >> 17);
                byte Hour = (byte)((Time & 0x0001F000) >> 12);
                byte Minute = (byte)((Time & 0x00000FC0) >> 6);
                byte Second = (byte)(Time & 0x0000003F);

                return new DateTime(Year + Const.BaseYear, Month, Day, Hour, Minute, Second);
            }
            catch
            {
                // Any field that gives no valid DateTime, such as month 0 or second 60, lands here
                // and yields Const.MaxDate, not an exception.
                return Const.MaxDate;
            }
        }

        public static UInt32 DateTimeToUInt32(DateTime Value)
        {
            // Each field is masked to its slot, so a year more than 31 past Const.BaseYear or a
            // second above 63 is silently cut to its low bits. A round trip through
            // UInt32ToDateTime then gives another date.
            return (UInt32)(((Value.Year - Const.BaseYear) << 27) & 0xF8000000 |
                     (UInt32)((Value.Month << 22) & 0x03C00000) |
                     (UInt32)((Value.Day << 17) & 0x003E0000) |
                     (UInt32)((Value.Hour << 12) & 0x0001F000) |
                     (UInt32)((Value.Minute << 6) & 0x00000FC0) |
                     (UInt32)(Value.Second & 0x0000003F));
        }

        public static byte[] DateTimeToBytes(DateTime Value)
        {
            return UInt32ToBytes(DateTimeToUInt32(Value));
        }

        //End UTC wMISR/Engine Hours methods

        //Start 7s methods for DBL unsigned for OBD2

        public static bool IsHexFF16(byte[] Bytes)
        {
            return (IsHexFF(Bytes, 0, 2));
        }

        public static bool IsHexFF16(byte[] Bytes, int Offset)
        {
            return (IsHexFF(Bytes, Offset, 2));
        }

        public static bool IsHexFF32(byte[] Bytes)
        {
            return (IsHexFF(Bytes, 0, 4));
        }

        public static bool IsHexFF32(byte[] Bytes, int Offset)
        {
            return (IsHexFF(Bytes, Offset, 4));
        }

        private static bool IsHexFF(byte[] Bytes, int Offset, int Length)
        {
            // A range past the end of the buffer is reported as all-FF, so a short reply is
            // treated the same as a not-available value.
            if (Offset + Length > Bytes.Length)
                return true;

            for (int Index = Offset; Index < Offset + Length; Index++)
                if (Bytes[Index] != 0xFF)
                    return false;

            return true;
        }

        public static UInt16 CANToInt16(byte[] Bytes)
        {
            return CANToInt16(Bytes, 0);
        }

        public static UInt16 CANToInt16(byte[] Bytes, int Offset)
        {
            // Little-endian CAN order: the byte at Offset is the low byte.
            return (UInt16)(Bytes[Offset + 1] << 8 | Bytes[Offset + 0]);
        }

        public static double CANToInt16D(byte[] Bytes)
        {
            return CANToInt16D(Bytes, 0);
        }

        public static double CANToInt16D(byte[] Bytes, int Offset)
        {
            return CANToInt16(Bytes, Offset);
        }

        public static UInt16 OBDToInt16(byte[] Bytes)
        {
            return OBDToInt16(Bytes, 0);
        }

        public static UInt16 OBDToInt16(byte[] Bytes, int Offset)
        {
            // OBD order is big-endian, the reverse of CANToInt16.
            return (UInt16)(Bytes[Offset + 0] << 8 | Bytes[Offset + 1]);
        }

        public static double OBDToInt16D(byte[] Bytes)
        {
            return OBDToInt16D(Bytes, 0);
        }

        public static double OBDToInt16D(byte[] Bytes, int Offset)
        {
            return OBDToInt16(Bytes, Offset);
        }

        public static UInt32 CANToInt32(byte[] Bytes)
        {
            return CANToInt32(Bytes, 0);
        }

        public static UInt32 CANToInt32(byte[] Bytes, int Offset)
        {
            // A short buffer returns 0, not an exception. The 16-bit versions do not have this
            // check.
            if (Offset + 4 > Bytes.Length)
                return 0;

            return (UInt32)(Bytes[Offset + 3] << 24 | Bytes[Offset + 2] << 16 | Bytes[Offset + 1] << 8 | Bytes[Offset + 0]);
        }

        public static double CANToInt32D(byte[] Bytes)
        {
            return CANToInt32D(Bytes, 0);
        }

        public static double CANToInt32D(byte[] Bytes, int Offset)
        {
            return CANToInt32(Bytes, Offset);
        }

        public static string CANToString(byte[] DataBytes)
        {
            return CANToString(DataBytes, 0, DataBytes.Length);
        }

        public static string CANToString(byte[] DataBytes, int Index)
        {
            return CANToString(DataBytes, Index, DataBytes.Length);
        }

        public static string CANToString(byte[] DataBytes, int Index, int DataLength)
        {
            if (DataLength == 0)
                return "";

            // Turns a count into an end index, clamped to the buffer. The 1- and 2-argument
            // overloads pass the full length as the count, so clamping always applies to them.
            DataLength = DataLength + Index;
            if (DataLength > DataBytes.Length)
                DataLength = DataBytes.Length;

            string Value = "";

            for (int Count = Index; Count < DataLength; Count++)
                if (DataBytes[Count] >= 0x20 && DataBytes[Count] <= 0x7E)
                    Value += ((char)DataBytes[Count]);

            // Only one trailing '*' pad is removed.
            if (Value.EndsWith("*"))
                Value = Value.Substring(0, Value.Length - 1);

            return Value;
        }

        public static bool ByteToBoolean(byte ByteData)
        {
            return ByteData == 1;
        }

        public static byte BooleanToByte(bool BoolValue)
        {
            if (BoolValue)
                return 1;
            else
                return 0;
        }

        public static byte[] BytesToUTF8(byte[] ByteContent)
        {
            return BytesToUTF8(ByteContent, ByteContent.Length);
        }

        public static byte[] BytesToUTF8(byte[] ByteContent, int ContentLength)
        {
            //This is only used for jpeg and bin for units replies

            char[] Chars = new char[ContentLength];

            // Each byte becomes a char of the same code (0-255), so UTF-8 encoding turns bytes
            // above 0x7F into two bytes.
            for (int i = 0; i < Chars.Length; i++)
                Chars[i] = Convert.ToChar(ByteContent[i]);

            return System.Text.Encoding.UTF8.GetBytes(Chars);
        }

        public static byte[] UTF8ToBytes(byte[] UTF8Content)
        {
            //This is only used for jpeg on unit, not ECM

            char[] Chars = System.Text.Encoding.UTF8.GetString(UTF8Content).ToCharArray();

            byte[] ByteArray = new byte[Chars.Length];

            // Inverse of BytesToUTF8. Convert.ToByte throws for any decoded char above 255.
            for (int i = 0; i < Chars.Length; i++)
                ByteArray[i] = Convert.ToByte(Chars[i]);

            return ByteArray;
        }

        public static double CelciusToFarenheit(double Temp)
        {
            // -999 is the not-available marker and passes through unconverted.
            if (Temp == App.ID.NotSet)
                return App.ID.NotSet;

            return (Temp * (9.0 / 5.0) + 32.0);
        }

        public static double FarenheitToCelcius(double Temp)
        {
            if (Temp == App.ID.NotSet)
                return App.ID.NotSet;

            return (Temp - 32.0) / (9.0 / 5.0);
        }

        //Start SendPidValue/ProcessPidValue # amp. String converters
        //File and email reports were showing up to 4 extra decimals positions. This has been fixed.

        public static string NumericToString(double Value, int Decimals)
        {
            return NumericToString(Value, Decimals, false);
        }

        public static string NumericToString(double Value, bool ShowZero)
        {
            return NumericToString(Value, 2, ShowZero);
        }

        //Standard number to string conversions
        //Decimals was not being used before.

        public static string NumericToString(double Value, int Decimals = 2, bool ShowZero = false)
        {
            // Rounds to one more decimal than requested, but "0.##" still shows at most two
            // decimals. Example: 3.30000001 shows "3.3". -999 means not available.
            if (Value != App.ID.NotSet)
                //5/28 R1: Do not show numbers like 3.30000001 unnecessarily. Show 3.3. Need to show 3.35 if there. 3.330 is not required.
                return Math.Round(Value, Decimals + 1).ToString("0.##");  //Not sure how any extra decimal positions got through
            else
            {
                if (ShowZero)
                    return "0";
                else
                    return "";
            }
        }

        //End SendPidValue/ProcessPidValue # amp. String converters

        public static string PascalToEnglish(string PascalString)
        {
            // "OK" is kept as is, because splitting on capitals would give "O K".
            if (PascalString == "OK")
                return PascalString;

            // This uses a regular expression to find an upper letter and replace it with spaces and the same letter
            return System.Text.RegularExpressions.Regex.Replace(PascalString, "[A-Z]", " $0").Trim();
        }

        public static string WebToEnglish(string WebString)
        {
            //Fix capitalization

            var MyTextInfo = new CultureInfo("en-US", false).TextInfo;

            // ToTitleCase leaves words that are all capitals unchanged.
            return MyTextInfo.ToTitleCase(WebString);
        }

        //Buffer methods: These are for reading/storing data from the XML settings file

        public static void AddStringBuffer(ref byte[] DataBuffer, string StringData)
        {
            DataBuffer = ArrayAdd(DataBuffer, GetStringBuffer(StringData));
        }

        public static byte[] GetStringBuffer(string StringData)
        {
            byte[] StringBytes = System.Text.Encoding.UTF8.GetBytes(StringData);

            int Length = StringBytes.Length + 1;

            byte[] StringBuffer = new byte[Length];

            //Add length

            StringBuffer[0] = (byte)(Length - 1);

            //Add string

            Array.Copy(StringBytes, 0, StringBuffer, 1, Length - 1);

            return StringBuffer;
        }

        public static string PutStringBuffer(byte[] DataBuffer, int DataPointer)
        {
            if (DataPointer >= DataBuffer.Length)
                return "";

            //Get length

            int Length = DataBuffer[DataPointer];

            DataPointer++;

            // A zero prefix is read as up to 256 bytes, limited to what remains in the buffer.
            if (Length == 0)
                Length = 256;  //NO limit from the byte

            int FileRemainderLength = DataBuffer.Length - DataPointer;

            if (FileRemainderLength == 0)
                return "";  //Config.txt has a length specified beyond the remaining length

            if (Length > FileRemainderLength)
                Length = FileRemainderLength;

            byte[] StringBytes = new byte[Length];

            Array.Copy(DataBuffer, DataPointer, StringBytes, 0, Length);

            // DataPointer is passed by value, so this advance is not seen by the caller. The
            // caller has to step past 1 + Length bytes itself.
            DataPointer += Length;

            return System.Text.Encoding.UTF8.GetString(StringBytes);
        }

        //These methods are 32 bit buffers

        public static void AddStringBuffer32(ref byte[] DataBuffer, string StringData)
        {
            DataBuffer = ArrayAdd(DataBuffer, GetStringBuffer32(StringData));
        }

        public static byte[] GetStringBuffer32(string StringData)
        {
            //7/4 Java: Java does not support Int32ToBytes or StringToBytes

            byte[] StringBytes = System.Text.Encoding.UTF8.GetBytes(StringData);

            int Length = StringBytes.Length + 4;

            byte[] StringBuffer = new byte[Length];

            // The 4-byte prefix uses BitConverter, so it is in the platform byte order,
            // little-endian on the supported targets, unlike the big-endian UInt32ToBytes.
            Array.Copy(BitConverter.GetBytes(StringBytes.Length), StringBuffer, 4);

            Array.Copy(StringBytes, 0, StringBuffer, 4, StringBytes.Length);

            return StringBuffer;
        }
        
        public static string PutStringBuffer32(ref byte[] DataBuffer, ref int BufferPtr)
        {
            if (BufferPtr >= DataBuffer.Length)
                return "";

            //Get length

            int Length = BitConverter.ToInt32(DataBuffer, BufferPtr);

            BufferPtr = BufferPtr + 4;

            if (Length == 0)
                return "";

            byte[] StringBytes = new byte[Length];

            // A length larger than the bytes left makes Array.Copy throw. A negative length makes
            // the array allocation throw.
            Array.Copy(DataBuffer, BufferPtr, StringBytes, 0, Length);

            BufferPtr = BufferPtr + Length;

            return System.Text.Encoding.UTF8.GetString(StringBytes);
        }

        //Used for binary data, like an image

        public static void AddByteBuffer32(ref byte[] DataBuffer, string StringData)
        {
            DataBuffer = ArrayAdd(DataBuffer, GetByteBuffer32(System.Text.Encoding.UTF8.GetBytes(StringData)));
        }

        public static void AddByteBuffer32(ref byte[] DataBuffer, byte[] ByteData)
        {
            DataBuffer = ArrayAdd(DataBuffer, GetByteBuffer32(ByteData));
        }

        public static byte[] GetByteBuffer32(byte[] ByteData)
        {
            int Length = ByteData.Length + 4;

            byte[] ByteBuffer = new byte[Length];

            Array.Copy(BitConverter.GetBytes(ByteData.Length), ByteBuffer, 4);

            Array.Copy(ByteData, 0, ByteBuffer, 4, ByteData.Length);

            return ByteBuffer;
        }

        //Used for binary image. Can't use string versions because string UTF8 = 4 bytes

        public static string PutByteStringBuffer32(ref byte[] DataBuffer, ref int BufferPtr)
        {
            return System.Text.Encoding.UTF8.GetString(PutByteBuffer32(ref DataBuffer, ref BufferPtr));
        }

        public static byte[] PutByteBuffer32(ref byte[] DataBuffer, ref int BufferPtr)
        {
            if (BufferPtr >= DataBuffer.Length)
                return new byte[0];

            //Get length

            int Length = BitConverter.ToInt32(DataBuffer, BufferPtr);

            BufferPtr = BufferPtr + 4;

            if (Length == 0)
                return new byte[0];

            byte[] ByteData = new byte[Length];

            Array.Copy(DataBuffer, BufferPtr, ByteData, 0, Length);

            BufferPtr = BufferPtr + Length;

            return ByteData;
        }

        //Return the next checksum.

        public static int GenerateChecksum(int Sum)
        {
            //FF-7F = 80
            //FF-5B = A4	    91005B
            //FE-5A = A4	    90105A

            while (Sum > 0xFF)
                Sum = (Sum / 0x100) + (Sum % 0x100);

            // A Sum of 0 or less skips the loop, so the result can be 0xFF or more and may not fit
            // in a byte.
            return (0xFF - Sum);
        }

        //Miscellaneous methods

        public static bool IsNumeric(string Value, out int NumericValue)
        {
            // The "0" prefix lets an empty string parse as 0. A leading minus gives "0-5", which
            // fails to parse.
            return Int32.TryParse("0" + Value.Trim(), out NumericValue); //Prefix with 0 in case the string is empty or there is a leading minus
        }

        public static bool IsNumeric(string Value, out double NumericValue)
        {
            return double.TryParse("0" + Value.Trim(), out NumericValue); //Prefix with 0 in case the string is empty or there is a leading minus
        }

        public static bool IsNaN(double Number)
        {
            return Double.IsNaN(Number) || Double.IsInfinity(Number);
        }

        //Format methods used for android EmailMessage report generation, web boards, user troubleshooting, notifications, etc.

        public static string FormatEnum(Enum Value)
        {
            string Text = Convert.ToString(Value);

            if (Text != "NA") //User defined value for Display tab
                Text = PascalToEnglish(Text);

            return Text;
        }

        //4/2 Trim R1.7: This method replaces all empty strings or strings with NA with the value assigned to simply NA

        public static string FormatStringNA(string Value)
        {
            Value = Value.Trim();

            if (Value == "" || Value == "NA")
                return App.Settings.Data.NotAvailable;

            return Value;
        }

        //5/9 Trim R1: Added for use by Troubleshooting/Faults/DTC pages
        //IsHomeTime: True if the value to be returned is already in HomeTime, false if in UTC
        //Always use these methods on a page when they are visible for each timer update.
        //IsHomeTime=false for all data reached across the Comm Gateway, may be true when getting home time locally

        //Long time overloaded formats based on the signature def: Shows as 12-12-12 12:12 AM/PM

        public static string FormatDate(long Time)
        {
            return FormatDate(Time, false);
        }

        public static string FormatDate(long Time, bool IsHomeTime)
        {
            // Example output: "3-05-24 2:07 pm". The whole result is lowercased below.
            string Format = "M-dd-yy h:mm tt";

            if(App.Settings.Data.IsMilitaryTime)
                Format = Format.Replace("h", "H");  //Don't know how to do a string iterator, only a single value at a time.

            return FormatDate(Time, Format, IsHomeTime);
        }

        //All other overloaded formats

        public static string FormatDate(long Time, string Format)
        {
            return FormatDate(Time, Format, false);
        }

        //Normalize to lower case because Android ToString mixed case is for directory names.

        public static string FormatDate(long Time, string Format, bool IsHomeTime)
        {
            // Zero or negative ticks mean not available.
            if (Time <= 0)
                return App.Settings.Data.NotAvailable;
            
            if (IsHomeTime)
            {
                DateTime HomeTime = new DateTime(Time);

                return HomeTime.ToString(Format).ToLower();
            }
            else
            {
                DateTime UTCTime = new DateTime(Time);

                // Non-home times are taken as UTC ticks and shown in device local time.
                DateTime LocalTime = UTCTime.ToLocalTime();

                return LocalTime.ToString(Format).ToLower();
            }
        }

        //Displays an integer w/ N0 or 0 as format

        public static string FormatNumber(Int32 Number, bool AddSeparators = true)
        {
            // -999 and Int32.MaxValue both mean not available.
            if (Number == App.ID.NotSet || Number == Int32.MaxValue)
                return App.Settings.Data.NotAvailable;

            string Decimals;

            if (AddSeparators)
                Decimals = "N0"; //Means this is normally done. Adds thousands separators.
            else
                Decimals = "0"; //Means this is normally not done

            return Number.ToString(Decimals);
        }

        //Set Round=true when user may view on the phone. No extra decimals are needed.
        //DPF Soot and DPF Particulate are exceptions.

        //Always set AllowNegative=false when a negative number on the phone display would indicate N/A not because of the code flow, but because a PID algo may go negative
        //Negative numbers from PIDs should only be displayed if the MCS AllowNegativeValues() api is used and the PID can legitimately display negative values.

        public static string FormatNumber(double Number)
        {
            return FormatNumber(Number, 0, false);
        }

        public static string FormatNumber(double Number, int Decimals, bool AddSeparators = true)
        {
            return FormatNumber(Number, Decimals, false, AddSeparators);
        }

        public static string FormatNumber(double Number, bool AllowNegavive, bool AddSeparators = true)
        {
            return FormatNumber(Number, 0, AllowNegavive, AddSeparators);
        }

        public static string FormatNumber(double Number, int Decimals, bool AllowNegavive, bool AddSeparators = true)
        {
            // NaN and infinity are not available.
            if (IsNaN(Number))
                return App.Settings.Data.NotAvailable;

            //DPF Soot returns 3.0201020436347E-06, SM is 3.02 and is what needs to be sent for the report.

            if (Decimals < 0)
                Decimals = 0;

            //Setup the zeros for decimals

            string DecimalZeros = new string('0', Decimals);

            string FormatString;

            if (AddSeparators)
                FormatString = "#,###,###,##0." + DecimalZeros; //Means this is normally done. Adds thousands separators.
            else
                FormatString = "0." + DecimalZeros; //Means this is normally not done

            //Need to return the same thing for both P and F. Round did not work, SM works fine.
            //Normal Pid calculation rounding when receiving were included when data is received

            if (((!AllowNegavive && Number < 0))
                || Number == App.ID.NotSet || Number == float.MaxValue)
                return App.Settings.Data.NotAvailable;

            //MidpointRounding.AwayFromZero, MidpointRounding.ToEven, default I think

            return Math.Round(Number, Decimals + 1).ToString(FormatString);
        }

        //5/12 Trim R1: These "Seconds" methods are for formatting DB dates

        public static string FormatDurationSeconds(long Duration)
        {
            return FormatDurationSeconds(Duration, false);
        }

        public static string FormatDurationSeconds(long Duration, bool ShowDays)
        {
            // Seconds are converted to ticks. Example: 5400 gives "1:30".
            return FormatDuration(Duration * TimeSpan.TicksPerSecond, ShowDays);
        }

        public static string FormatDuration(long Duration)
        {
            return FormatDuration(Duration, false);
        }

        public static string FormatDuration(long Duration, bool ShowDays)
        {
            //Returns nn:mm format

            if (Duration == App.ID.NotSet || Duration < 0)
                return App.Settings.Data.NotAvailable;

            TimeSpan NewDuration = new TimeSpan(Duration);

            if (ShowDays && NewDuration.Days > 0) //Old format, this was used before the UI was updated for days
                return NewDuration.ToString(@"d\.hh\:mm");

            // Hours are not wrapped at 24, so 50 hours 5 minutes gives "50:05".
            return Math.Truncate(NewDuration.TotalHours) + NewDuration.ToString(@"\:mm"); //Native hours, native mm
        }

        //No decimals or thousands separators is the norm for this report to receive a normal format (countries w/3dps)
        //Note: Field is NULL when de-queued for laptop sends to server

        public static string FormatDistance(double Distance, bool ShowNA = true, bool ShowUM = false, bool RemoveCommas = false)
        {
            // Zero distance means no data. It is shown as not available, or as "" when ShowNA is
            // false.
            if (Distance == 0)
            {
                if (ShowNA)
                    return App.Settings.Data.NotAvailable;
                else
                    return "";
            }

            string Value;

            if (!RemoveCommas)
                Value = FormatNumber(Distance, 1, true); //Commas for receive
            else
                Value = FormatNumber(Distance, 1, true).Replace(",", ""); //No Commas

            if (ShowUM)
                return Value + GetUM(UnitOfMeasures.Distance);
            else
                return Value;
        }

        //Note: Field is NULL when de-queued for laptop sends to server

        public static string FormatEngineHours(double EngineHours, bool ShowNA = true, bool RemoveCommas = false)
        {
            if (EngineHours == 0)
            {
                if (ShowNA)
                    return App.Settings.Data.NotAvailable;
                else
                    return "";
            }

            string Value;

            if (!RemoveCommas)
                Value = FormatNumber(EngineHours, 1, true); //Commas for receive
            else
                Value = FormatNumber(EngineHours, 1, true).Replace(",", ""); //No Commas

            return Value;
        }

        //Note: Field is NULL when de-queued for laptop sends to server

        public static string FormatFuelUsed(double FuelUsed, bool ShowNA = true, bool ShowUM = false, bool RemoveCommas = false)
        {
            if (FuelUsed == 0)
            {
                if (ShowNA)
                    return App.Settings.Data.NotAvailable;
                else
                    return "";
            }

            string Value;

            if (!RemoveCommas)
                Value = FormatNumber(FuelUsed, 1, true); //Commas for receive
            else
                Value = FormatNumber(FuelUsed, 1, true).Replace(",", ""); //No Commas

            if (ShowUM)
                return Value + GetUM(UnitOfMeasures.Volume);
            else
                return Value;
        }

        //Note: Field is NULL when de-queued for laptop sends to server

        public static string FormatLatLong(double LatLong, bool ShowNA = true)
        {
            // 0 and -210 are both treated as no position.
            if (LatLong == 0 || LatLong == -210)
            {
                if (ShowNA)
                    return App.Settings.Data.NotAvailable;
                else
                    return "";
            }
            else
                return LatLong.ToString();
        }

        //End amp. format methods

        //Time methods

        public static DateTime GetHomeTime()
        {
            return GetHomeTime(DateTime.UtcNow);
        }

        public static DateTime GetHomeTime(DateTime UTCTime)
        {
            try
            {
                // Index 0 is used when settings are not loaded or no zone is chosen.
                int Index = 0;

                if (App.Settings != null && App.Settings.Data != null && App.Settings.Data.TimeZoneIndex > 0)
                    Index = App.Settings.Data.TimeZoneIndex;

                return TimeZoneInfo.ConvertTimeFromUtc(UTCTime, App.TimeZones[Index].Info);
            }
            catch 
            { 
                // Any failure, such as a bad zone index, falls back to device local time.
                return DateTime.Now; 
            }
        }

        //Serialization methods

        public static string GetAppFile(string FileName)
        {
            // The reader is never disposed. A missing resource throws from
            // GetEmbeddedResourceStream.
            return new StreamReader(GetEmbeddedResourceStream(FileName)).ReadToEnd();
        }

        public static List<string> GetAppFileData(string FileName)
        {
            StreamReader Reader = new StreamReader(GetEmbeddedResourceStream(FileName));

            string Line = null;

            List<string> AppFileData = new List<string>();

            while ((Line = Reader.ReadLine()) != null)
                AppFileData.Add(Line);

            Reader.Dispose();

            return AppFileData;
        }

        //File and I/O methods

        public static bool IsValidFileName(string FileName)
        {
            //Check both 'Path' and the file name characters

            if (FileName.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
                return false;

            if (FileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                return false;

            return true;
        }

        public static string GetPath(string Path1, string Path2, string Path3 = "", string Path4 = "")
        {
            try
            {
                // Path.Combine drops the earlier parts when a later part is rooted. An empty Path3
                // ends the combining, so Path4 is added only after Path3.
                string FilePath = System.IO.Path.Combine(Path1, Path2);

                if (Path3 != "")
                    FilePath = System.IO.Path.Combine(FilePath, Path3);

                if (Path4 != "")
                    FilePath = System.IO.Path.Combine(FilePath, Path4);

                // Returns "" on failure without logging, because logging uses this method to build
                // its own paths.
                return FilePath;
            }
            catch
            {
                //3/5 Trim R1: Logging is not available here, uses this method. If used, infinite loop.
                return "";
            }
        }

        public static bool FileExists(string DirectoryPath, string FileName)
        {
            return FileExists(GetPath(DirectoryPath, FileName));
        }

        public static bool FileExists(string FilePath)
        {
            return File.Exists(FilePath);
        }

        public static bool FilesEqual(string FilePath1, string FilePath2)
        {
            //If any file is missing, then return false

            if (!FileExists(FilePath1))
                return false;

            if (!FileExists(FilePath2))
                return false;

            //Compare the files

            return File.ReadAllBytes(FilePath1).SequenceEqual(File.ReadAllBytes(FilePath2));
        }

        public static bool CopyFile(string FromToDirectory, string FromFileName, string ToFileName)
        {
            return CopyFile(FromToDirectory, FromFileName, FromToDirectory, ToFileName);
        }

        public static bool CopyFile(string FromDirectory, string FromFileName, string ToDirectory, string ToFileName = "")
        {
            byte[] Bytes = ReadFileBytes(FromDirectory, FromFileName);

            // An empty source is treated the same as a missing one, so empty files are never
            // copied.
            if (Bytes.Length == 0)
                return false;

            if (ToFileName == "")
                ToFileName = FromFileName;

            WriteFileBytes(ToDirectory, ToFileName, Bytes);

            return true;
        }

        public static string ReadFileText(string DirectoryPath, string FileName = "")
        {
            if (!FileExists(DirectoryPath, FileName))
                return "";

            using (var Stream = new StreamReader(Path.Combine(DirectoryPath, FileName)))
            {
                return Stream.ReadToEnd();
            }
        }

        public static byte[] ReadFileBytes(string DirectoryPath, string FileName)
        {
            return ReadFileBytes(GetPath(DirectoryPath, FileName));
        }

        public static byte[] ReadFileBytes(string FilePath)
        {
            // Opened with FileMode.Open and the default sharing, so a file held open elsewhere for
            // writing makes this throw.
            using (Stream? FileStream = GetInputStream(FilePath))
            {
                if (FileStream == null)
                    return new byte[0];

                using (var Stream = new MemoryStream())
                {
                    FileStream.CopyTo(Stream);
                    return Stream.ToArray();
                }
            }
        }

        public static void WriteFile(string DirectoryPath, string FileName, string FileText, bool ReplaceFile = true)
        {
            string FilePath = GetOutputFilePath(DirectoryPath, FileName, ReplaceFile);

            MemoryStream Stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(FileText));

            using (FileStream FileStream = File.Create(FilePath))
                Stream.CopyTo(FileStream);
        }

        public static void WriteFileBytes(string DirectoryPath, string FileName, byte[] FileBytes, bool ReplaceFile = true)
        {
            string FilePath = GetOutputFilePath(DirectoryPath, FileName, ReplaceFile);

            MemoryStream Stream = new MemoryStream(FileBytes);

            using (FileStream FileStream = File.Create(FilePath))
                Stream.CopyTo(FileStream);
        }

        public static Stream? GetInputStream(string DirectoryPath, string FileName = "")
        {
            string FilePath = GetPath(DirectoryPath, FileName);

            if (!File.Exists(FilePath))
                return null;

            return File.Open(FilePath, FileMode.Open);
        }

        public static Stream? GetOutputStream(string DirectoryPath, string FileName, bool Open = false)
        {
            FileStream OutputStream = new FileStream(GetOutputFilePath(DirectoryPath, FileName, !Open), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);

            // Positioned at the end, so writes append. With Open false the existing file is
            // deleted first, so appends start on an empty file.
            OutputStream.Position = OutputStream.Length;

            return (OutputStream);
        }

        public static string GetOutputFilePath(string DirectoryPath, string FileName, bool DeleteFile = true)
        {
            if (!Directory.Exists(DirectoryPath))
                Directory.CreateDirectory(DirectoryPath);

            string FilePath = GetPath(DirectoryPath, FileName);

            // The non-short-circuit & still evaluates both sides, and both are plain bools, so the
            // result is the same as with &&.
            if (File.Exists(FilePath) & DeleteFile)
                File.Delete(FilePath);

            return FilePath;
        }

        public static int GetFileCount(string DirectoryPath)
        {
            if (!Directory.Exists(DirectoryPath))
                return 0;

            return Directory.GetFiles(DirectoryPath!).Count();
        }

        public static string[] GetFileNames(string DirectoryPath, string Extension = "", bool RemoveExtension = false, GetFilesOrderBy GetFilesOrder = GetFilesOrderBy.Name)
        {
            // The "*" + Extension filter also matches longer extensions on some platforms. The
            // loop below keeps exact matches in name form, but leaves other entries as full paths.
            string[] FileNames = GetFilePaths(DirectoryPath, "*" + Extension, GetFilesOrder);

            for (int Index = 0; Index < FileNames.Length; Index++)
            {
                if (Extension == "" || Path.GetExtension(FileNames[Index]) == Extension)
                {
                    FileNames[Index] = Path.GetFileName(FileNames[Index]);

                    if (RemoveExtension)
                        FileNames[Index] = FileNames[Index].Replace(Extension, "");
                }
            }

            return FileNames;
        }

        public static string[] GetFilePaths(string DirectoryPath, string Filter = "*", GetFilesOrderBy GetFilesOrder = GetFilesOrderBy.Name)
        {
            if (!Directory.Exists(DirectoryPath))
                return new string[0];

            string[] Files = new string[0];

            switch (GetFilesOrder)
            {
                case GetFilesOrderBy.Name:
                    Files = Directory.GetFiles(DirectoryPath, Filter);
                    
                    break;
                    
                case GetFilesOrderBy.DateAscending:
                    // The file times are read once for each entry during sorting. A file deleted
                    // in the meantime gives its missing-file time.
                    Files = Directory.GetFiles(DirectoryPath, Filter).OrderBy(FilePath => new FileInfo(FilePath).LastWriteTimeUtc).ToArray();
                    
                    break;
                    
                case GetFilesOrderBy.DateDescending:
                    Files = Directory.GetFiles(DirectoryPath, Filter).OrderByDescending(FilePath => new FileInfo(FilePath).LastWriteTimeUtc).ToArray();
                    
                    break;
            }

            return Files;
        }

        public static bool CreateDirectory(string DirectoryPath)
        {
            try
            {
                if (!Directory.Exists(DirectoryPath))
                    Directory.CreateDirectory(DirectoryPath);

                return true;
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("Helper CreateDirectory '" + DirectoryPath + "', Exception=" + ex.Message, false);

                return false;
            }
        }

        public static bool DeleteDirectory(string DirectoryPath)
        {
            try
            {
                if (Directory.Exists(DirectoryPath))
                    Directory.Delete(DirectoryPath, true);

                return true;
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("Helper DeleteDirectory '" + DirectoryPath + "', Exception=" + ex.Message, false);

                return false;
            }
        }

        public static bool CopyDirectory(string FromDirectoryPath, string ToDirectoryPath, bool IgnoreTopLevel = false)
        {
            try
            {
                DirectoryInfo FromDirectory = new DirectoryInfo(FromDirectoryPath);

                if (!FromDirectory.Exists)
                    return false;

                // Only the top-level call may skip creating the target. Recursion always passes
                // false, so subfolders are always created.
                if (!IgnoreTopLevel)
                    if (!Directory.Exists(ToDirectoryPath))
                        Directory.CreateDirectory(ToDirectoryPath);

                FileInfo[] Files = FromDirectory.GetFiles();

                foreach (FileInfo File in Files)
                {
                    string FilePath = GetPath(ToDirectoryPath, File.Name);

                    // Existing target files are overwritten.
                    File.CopyTo(FilePath, true);
                }

                DirectoryInfo[] Directories = FromDirectory.GetDirectories();

                foreach (DirectoryInfo Directory in Directories)
                {
                    string DirectoryPath = GetPath(ToDirectoryPath, Directory.Name);

                    CopyDirectory(Directory.FullName, DirectoryPath, false);
                }

                return true;
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("Helper CopyDirectory '" + FromDirectoryPath + " to '" + ToDirectoryPath + "', Exception=" + ex.Message, false);

                return false;
            }
        }

        public static bool DeleteFile(string DirectoryPath, string FileName, bool LogException = true)
        {
            return DeleteFile(GetPath(DirectoryPath, FileName), LogException);
        }

        public static bool DeleteFile(string FilePath, bool LogException = true)
        {
            try
            {
                if (File.Exists(FilePath))
                    File.Delete(FilePath);

                // Success means the file is gone afterwards, so a missing file also counts as
                // true.
                return !File.Exists(FilePath);
            }
            catch (Exception ex)
            {
                if (LogException)
                    EventLog.LogMessage("Helper DeleteFile Exception", ex, GetMethodTrace());

                return false;
            }
        }

        public static bool RenameFile(string DirectoryPath, string FileName, string ToFileName, bool LogException = true)
        {
            string FilePath = GetPath(DirectoryPath, FileName);

            string ToFilePath = GetPath(DirectoryPath, ToFileName);

            return RenameFile(FilePath, ToFilePath, LogException);
        }

        public static bool RenameFile(string FilePath, string ToFilePath, bool LogException = true)
        {
            try
            {
                //If exists then replace (delete then copy)

                if (File.Exists(FilePath))
                {
                    // Deletes the target first so that File.Move does not fail on an existing
                    // file. If the move then fails, the old target is already gone.
                    DeleteFile(ToFilePath, LogException);

                    File.Move(FilePath, ToFilePath);
                }

                // With no source file, returns whether the target already exists.
                return File.Exists(ToFilePath);
            }
            catch (Exception ex)
            {
                if (LogException)
                    EventLog.LogMessage("Helper RenameFile Exception", ex, GetMethodTrace());

                return false;
            }
        }

        //Serialization/deserialization of integration data methods

        public static byte[] SerializeContent(object Data, Type DataType)
        {
            try
            {
                //Serialize the supplied Data. Must specify the Data type!

                var DataSerializer = new XmlSerializer(DataType);

                //Serialize object to a text file- Created here since the return type is Stream not SrcmTimerArray

                var InMemoryStream = new MemoryStream();

                DataSerializer.Serialize(InMemoryStream, Data);

                return (InMemoryStream.ToArray());
            }
            catch (Exception) { return new byte[0]; }
        }

        //7/3 Trim R1 Code Review: Added to check for Settings Config.txt serialization version, etc.

        public static bool IsSerializable(byte[] Data, Type DataType)
        {
            // Deserializes the whole payload just to test it. Any failure counts as not
            // serializable.
            return (DeserializeContent(Data, DataType) != null);
        }

        public static object? DeserializeContent(byte[] Data, Type DataType)
        {
            try
            {
                //Deserialize the supplied Data. Must specify the Data type!

                var DataSerializer = new XmlSerializer(DataType);

                //Deserialize text file to object- Created here since the return type is Stream not byte[]

                var InMemoryStream = new MemoryStream();

                InMemoryStream.Write(Data, 0, Data.Length);

                InMemoryStream.Position = 0;

                return DataSerializer.Deserialize(InMemoryStream);
            }
            catch (Exception)
            {
                //Note: Don't log this exception, used on Bluetooth page Connect to validate the connection with the device is a gateway
                return null;
            }
        }

        public static bool GetSerializedData(ref object Data, string FilePathName, bool IsEmbeddedResource = false)
        {
            try
            {
                //Add, if needed, the .xml extension

                if (!FilePathName.EndsWith(".xml"))
                    FilePathName = FilePathName + ".xml";

                // The target type comes from the object passed in, so Data must not be null. On
                // success Data is replaced by a new instance.
                var DataSerializer = new XmlSerializer(Data.GetType());

                // A null stream from GetSerializedStream makes Deserialize throw, and the catch
                // turns that into false.
                using (Stream Stream = GetSerializedStream(Data, FilePathName, IsEmbeddedResource))
                    Data = DataSerializer.Deserialize(Stream);

                return true;
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("Helper GetSerializedData Exception - FilePathName=" + FilePathName, ex, true, true, true, false, "");

                return false;
            }
        }

        public static Stream? GetSerializedStream(object Data, string FilePathName, bool IsEmbeddedResource = false)
        {
            Stream? SerializedStream = null;

            try
            {
                //Add, if needed, the .xml extension

                if (!FilePathName.EndsWith(".xml"))
                    FilePathName = FilePathName + ".xml";

                if (IsEmbeddedResource)
                    SerializedStream = GetEmbeddedResourceStream(FilePathName);
                else
                    SerializedStream = new FileStream(GetPath(App.AppPath, FilePathName), FileMode.Open);

                return SerializedStream;
            }
            catch (Exception ex)
            {
                // On failure the stream, if one was opened, is closed and null is returned. The
                // caller owns a returned stream.
                if (SerializedStream != null)
                    SerializedStream.Close();

                EventLog.LogMessage("Helper GetSerializedStream Exception - FilePathName=" + FilePathName, ex, true, true, true, false, "");

                return null;
            }
        }

        public static bool SaveSerializedFile(object Data, string FilePathName)
        {
            try
            {
                //Add, if needed, the .xml extension

                if (Path.GetExtension(FilePathName) != ".xml")
                    FilePathName = FilePathName + ".xml";

                var DataSerializer = new XmlSerializer(Data.GetType());

                // CreateText overwrites any existing file.
                using (TextWriter Stream = File.CreateText(GetPath(App.AppPath, FilePathName)))
                    DataSerializer.Serialize(Stream, Data);

                return true;
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("Helper SaveSerializedFile Exception - FilePathName=" + FilePathName, ex, true, true, true, false, "");

                return false;
            }
        }

        //Start common OS methods

        //Browse methods for app and ecm-applications. FileData parameter is the MAUI way.

        public static async Task<App.FileDataContents> Browse()
        {
            try
            {
                var BrowseFileData = await FilePicker.PickAsync();

                // The short delay after the picker returns lets the app come back to the
                // foreground before anything else runs.
                await Helper.SleepAsync(100); //Unexpected bug w/MAUI IOS. Backgrounds the app and the Alert process is then performed as if the app is in the foreground! Unbelievable.

                if (BrowseFileData == null)
                    return new App.FileDataContents() { Status = App.FileDataStatus.Cancel };

                return await GetFileData(BrowseFileData);
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("Helper Browse Exception", ex, GetMethodTrace());

                return new App.FileDataContents() { Status = App.FileDataStatus.Error };
            }
        }

        public static async Task<App.FileDataContents[]> BrowseMultiple(PickOptions? Options = null)
        {
            try
            {
                var FileResults = await FilePicker.PickMultipleAsync(Options);

                await Helper.SleepAsync(100); //Unexpected bug w/MAUI IOS. Backgrounds the app and the Alert process is then performed as if the app is in the foreground! Unbelievable.

                if (FileResults == null || FileResults.Count() == 0)
                    return new App.FileDataContents[]{new App.FileDataContents(){Status = App.FileDataStatus.Cancel}};

                App.FileDataContents[] FileData = new App.FileDataContents[FileResults.Count()];

                int Index = 0;

                foreach (var FileResult in FileResults)
                {
                    FileData[Index] = await GetFileData(FileResult);

                    Index++;
                }

                return FileData;
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("Helper BrowseMultiple Exception", ex, GetMethodTrace());

                return new App.FileDataContents[] { new App.FileDataContents() { Status = App.FileDataStatus.Error } };
            }
        }

        //for all browses except image upload

        private static async Task<App.FileDataContents> GetFileData(FileResult BrowseFileData)
        {
            App.FileDataContents FileData = new App.FileDataContents();

            // Takes the name from the full path when the picker gives no FileName.
            if (BrowseFileData.FileName == null)
                BrowseFileData.FileName = Path.GetFileName(BrowseFileData.FullPath);

            FileData.FileName = BrowseFileData.FileName;

            FileData.FilePath = BrowseFileData.FullPath;

            FileData.FileExt = new FileInfo(BrowseFileData.FileName).Extension.ToLower(); //Always normalize extension to all lower case.

            MemoryStream ByteStream = new MemoryStream();

            (await BrowseFileData.OpenReadAsync()).CopyTo(ByteStream);

            FileData.DataArray = ByteStream.ToArray();

            FileData.Status = App.FileDataStatus.Ok;

            return FileData;
        }

        //Copies the embedded audio Alert file to the right place for phones

        public static async Task CopyAudioAlert()
        {
            try
            {
                //Don't unnecessarily copy. Can't compare because not available to get the embedded resource length.

                if (FileExists(Audio.AlertFilePath, "Ringtone.mp3"))
                    return;

                if (!Directory.Exists(Audio.AlertFilePath))
                    Directory.CreateDirectory(Audio.AlertFilePath);

                string BluefileFilePath = GetPath(Audio.AlertFilePath, "Ringtone.mp3");

                // OpenOrCreate does not truncate, but the file is known to be absent at this
                // point.
                FileStream RingtoneFileStream = new FileStream(BluefileFilePath, FileMode.OpenOrCreate, FileAccess.Write);

                Stream ResourceStream = GetEmbeddedResourceStream("Ringtone.mp3");

                //Copy the bundled file to the proper directory

                await ResourceStream.CopyToAsync(RingtoneFileStream);

                await RingtoneFileStream.FlushAsync();

                ResourceStream.Close();

                RingtoneFileStream.Close();
            }
            catch (Exception) { }   //Too many exceptions are still being thrown on the 'Alert' load even though now properly loaded
        }

        public static string[] GetEmbeddedResourceFolder(string ResourceFolderName, bool IsEmptyOk = false)
        {
            // Note: This method should be called by the platform, not from Helper, so that it returns the calling assembly, not Helper.

            var ResourceFileNames = Assembly.GetCallingAssembly().GetManifestResourceNames().Where(x => x.Contains("." + ResourceFolderName + ".")).ToArray();

            if (!ResourceFileNames.Any() && !IsEmptyOk)
                throw new Exception(string.Format("Resource ending with {0} not found.", ResourceFolderName));

            return (ResourceFileNames);
        }

        //This is an expensive computation run only when preparing for an upload. Passing the extension would only save a little time.
        //This was done more for convienence for the Import logic of not needing an extension.

        public static string GetEmbeddedResource(string ResourceFileName)
        {
            // Returns the first manifest name ending with the given name, ignoring case. A suffix
            // shared by several resources picks whichever is listed first.
            var CallingAssembly = Assembly.GetCallingAssembly();

            foreach (string FileName in CallingAssembly.GetManifestResourceNames())
                if (FileName.EndsWith(ResourceFileName, StringComparison.CurrentCultureIgnoreCase))
                    return FileName;

            throw new Exception("Helper GetEmbeddedResource - Resource not found. Resource=" + ResourceFileName);
        }

        //Previous are used only to call the next method

        public static Stream? GetEmbeddedResourceStream(string ResourceFileName)
        {
            try
            {
                // Any failure, including a resource not found, is rethrown with the resource name.
                // The original exception is not kept as the inner one.
                return Assembly.GetCallingAssembly().GetManifestResourceStream(GetEmbeddedResource(ResourceFileName));
            }
            catch (Exception)
            {
                throw new Exception("Helper GetEmbeddedResourceStream - Resource not an Embedded Resource. Resource=" + ResourceFileName);
            }
        }

        public static byte[] GetEmbeddedResourceBytes(string ResourceFileName)
        {
            Stream Stream = GetEmbeddedResourceStream(ResourceFileName);

            MemoryStream MemStream = new MemoryStream();

            // Neither stream is disposed.
            Stream.CopyTo(MemStream);

            return MemStream.ToArray();
        }

        //Logging methods

        public static string GetCurrentDates()
        {
            return DateTime.Now.ToString("M/dd/yy HH:mm:ss:fff") + " (Local), " +
                GetHomeTime().ToString("M/dd/yy HH:mm:ss:fff") + " (Home), " +
                DateTime.UtcNow.ToString("M/dd/yy HH:mm:ss:fff") + " (UTC)";
        }

        public static string GetOwnerInfo(bool IgnoreLocation = false)
        {
            string Message = "---Owner Information:\r\n";

            string Email = "NA";

            string Location = "NA";

            try
            {
                // Failures while reading owner data leave "NA" in place.
                Email = App.UserEmailAddress; //Get on Email page

                if (Email == "")
                    Email = "NA";

                if (App.GPS != null && !IgnoreLocation) //Use a background GPS if used
                    if (App.GPS.IsValidLocation()) //For early errors conditions, etc.
                        Location = App.GPS.ToURL; //If no location services, uses server address
            }
            catch { }

            Message += "Email:\t\t" + Email + "\r\n";

            if (!IgnoreLocation)
                Message += "GPS Location:\t" + Location;

            return Message;
        }

        public static string GetAppInfo(bool AddEOL = true)
        {
            string Comm = "None";

            try
            {
                if (App.Settings.Data.UseBLE)
                    Comm = "BLE";
                else if (App.Settings.Data.UseBT2)
                    Comm = "BT21";
            }
            catch { }

            // Not inside the try, so settings that are not loaded throw here.
            bool Secured = App.Settings.Data.SecureAdapter || App.Settings.Data.SecureDevice || App.Settings.Data.UserNamePassword.Length != 0;

            string Message = "---Application Information:\r\n" +
                             "App Title:\t\t" + App.Title + "\r\n" +
                             "App Version:\t" + GetVersion(App.SoftwareVersion) + "\r\n" +
                             "Build Date:\t\t" + App.BuildDate.ToString("M/dd/yy HH:mm") + "\r\n" +
                             "Bluetooth:\t\t" + Comm + "\r\n" +
                             "500K Bus:\t\t" + Adapter.Is500KCanBus.ToString() + "\r\n" +
                             "Force 500K:\t\t" + Adapter.Force500KBus.ToString() + "\r\n" +
                             "1M Bus:\t\t\t" + Adapter.Is1MCanBus.ToString() + "\r\n" +
                             "Force 1M:\t\t" + Adapter.Force1MBus.ToString() + "\r\n" +
                             "Use J1939:\t\t" + (!J1939.IgnoreBus).ToString() + "\r\n" +
                             "Use J1708:\t\t" + (!J1708.IgnoreBus).ToString() + "\r\n" +
                             "Use OBD2:\t\t" + (!OBD2.IgnoreBus).ToString() + "\r\n" +
                             "Min Interval:\t" + App.Settings.Data.MinInterval.ToString() + "\r\n" +
                             "Queue Data:\t\t" + App.Settings.Data.QueueAdapterData.ToString() + "\r\n" +
                             "Secured:\t\t" + Secured.ToString() + "\r\n" +
                             "Show Info:\t\t" + (!App.Settings.Data.IgnoreVehicleData).ToString() + "\r\n" +
                             "Monitor Faults:\t" + App.Settings.Data.MonitorFaults.ToString() + "\r\n" +
                             "Demo Mode:\t\t" + App.IsDemoMode.ToString() + "\r\n";

            if (AddEOL) //False when appended with other PC, app, or built up with other version pieces
                Message += "\r\n";

            return Message;
        }

        public static string GetDeviceInfo(bool AddEOL = true)
        {
            string ROM = "";
            string SerialNo = "";

            ROM = "ROM:";
            SerialNo = "Serial No:";

            ROM += "\t\t\t" + App.DeviceHelper.Name + "\r\n";
            SerialNo += "\t\t" + App.DeviceHelper.SerialNo + "\r\n";

            string Message = "---Device Information:\r\n";

            Message +=  "Type:\t\t\t" + App.DeviceHelper.Type.ToString() + "\r\n" +
                        "Make:\t\t\t" + App.DeviceHelper.Make + "\r\n" +
                        "Model:\t\t\t" + App.DeviceHelper.Model + "\r\n" +
                        "Version:\t\t" + App.DeviceHelper.Version + "\r\n" + 
                        ROM + SerialNo +
                        "Orientation:\t" + App.OrientationText;

            if (AddEOL) //False when appended with other PC, app, or built up with other version pieces
                Message += "\r\n" + "\t" + "\r\n";

            return Message;
        }

        public static string GetAdapterInfo(bool AddEOL = true)
        {
            // With no adapter, its whole section is left out.
            if (!Adapter.ExistsNow)
                return "";

            string Message = "---Adapter Information:\r\n" +
                             "HW Version:\t\t" + Adapter.HardwareVersion + "\r\n" +
                             "FW Version:\t\t" + Adapter.FirmwareVersion + "\r\n" +
                             "FW Date:\t\t" + Adapter.FirmwareDateTime.ToString("d") + "\r\n" +
                             "HW Date:\t\t" + Adapter.BuildDateTime.ToString("d") + "\r\n" +
                             "Build Location:\t" + Adapter.BuildLocation.ToString() + "\r\n" +
                             "Registered:\t\t" + Adapter.IsRegistered.ToString();

            if (AddEOL) //False when appended with other PC, app, or built up with other version pieces
                Message += "\r\n\r\n";

            return Message;
        }

        public static string GetUserMessage(bool ShowDates = true, bool IgnoreLocation = false, bool SkipHeader = false)        
        {
            string Message = "";

            try
            {
                if (!SkipHeader)
                {
                    Message += "------------------------------------------------------------------------------\r\n\r\n";

                    string LocalDateTime = "";

                    if (ShowDates)
                        LocalDateTime = "Log Date: " + Helper.GetCurrentDates() + "\r\n\r\n";

                    Message += LocalDateTime;
                }

                // Any failure while building the sections returns whatever text was built up to
                // that point.
                Message += Helper.GetOwnerInfo(IgnoreLocation) + "\r\n\r\n" +
                            Helper.GetAppInfo() +
                            Helper.GetAdapterInfo() +
                            Helper.GetDeviceInfo(false);
            }
            catch { }

            return Message;
        }

        //Before we were building up this message manually in several places. We still do for NotificationMessage.

        public static string GetUserMessage(string Message, string ExMessage, bool IgnoreLocation = false)
        {
            bool ShowDates = true;

            // Keeps the ExMessage checks below from throwing when null is passed.
            if (ExMessage == null) //Builds wrong message when passing null
                ExMessage = "";
            
            string UserMessage = "";

            if (Message != "")
                UserMessage = Message.TrimEnd("\r\n".ToCharArray()) + "\r\n\r\n";

            //Device and Vehicle data take precedence from the ExMessage from a handled .NET exception
            
            if (ExMessage != "")
            {
                // Exception text is assumed to carry its own dates, so the log dates are left out.
                ShowDates = false;

                UserMessage += ExMessage.TrimEnd("\r\n".ToCharArray()) + "\r\n\r\n";
            }

            UserMessage += GetUserMessage(ShowDates, IgnoreLocation, false);

            return UserMessage;
        }

        public static string GetMessageHeader()
        {
            return  "Current Page=" + App.CurrentAppPage.ToString() + 
                    ", Previous Page=" + App.PreviousAppPage.ToString() +
                    ", Orientation=" + App.OrientationText +
                    ", Background=" + App.IsBackground.ToString() +
                    ", Demo Mode=" + App.IsDemoMode.ToString() + "\r\n\r\n";
        }

        public static string GetNotificationMessage(string Message)
        {
            string MessageHeader = Helper.GetMessageHeader();

            Message = MessageHeader + Message;

            Message = Helper.GetUserMessage(Message, "");

            return Message;
        }

        public static string GetExceptionMessage(string Message, Exception ex, bool NoInnerException = false, bool NoMethodTrace = false, bool NoHeader = false, string MethodTrace = "")
        {
            if (ex == null)
                return Message;

            if (!NoHeader)
                Message = GetMessageHeader() + Message;

            string UserMessage = ex.Message;

            // Only the innermost exception is reported, with its "at FennoVan" stack lines.
            if (!NoInnerException)
                UserMessage += "\r\n\r\nException Trace:\r\n" + Helper.GetInnerExceptions("", ex);

            if (!NoMethodTrace)
                UserMessage = UserMessage.TrimEnd("\r\n".ToCharArray()) + Helper.GetMethodTrace(MethodTrace); //If MethodTrace="" Built internally

            // The short "Message - error" form is used only when both traces are turned off.
            if (Message == "")
                return UserMessage;
            else if (NoInnerException && NoMethodTrace)
                return Message + " - " + UserMessage;
            else
                return Message.TrimEnd("\r\n".ToCharArray()) + "\r\n\r\n" + UserMessage;
        }

        public static string GetInnerExceptions(string Message, Exception ex)
        {
            //Recursively builds the messages stored in all inner exceptions

            if (ex == null)
                return Message;

            // Recurses to the innermost exception. Outer exception messages are not included.
            if (ex.InnerException != null)
                return (GetInnerExceptions(Message, ex.InnerException));

            string Source = ex.Source; //e.g., System.Runtime.CompilerServices (exc), Mono.Android

            string ExMessage = ex.Message;  //e.g., "'this.timerLabel' must not be null"

            if (Source == null)
                Source = "";
            else
                Source = " (" + Source + ")";

            if (ExMessage == null)
                ExMessage = "";

            Message += Source + "-" + ExMessage;

            //And here - Only want the FennoVan exception information - everything else is confusing for FennoVan readers.

            if (ex.StackTrace != null)
                foreach (string Line in ex.StackTrace.Split(new[] { "\r\n" }, StringSplitOptions.None)) //Or \n
                    if (Line.Contains(FennoVanAtPrefix))
                        Message += "\r\n" + Line;

            return Message;
        }

        public static string GetInnerException(Exception ex)
        {
            //Just a convienence method to get two exceptions, not every exception.

            if (ex.InnerException == null)
                return (ex.Message);
            else
                return (ex.Message + ex.InnerException.Message);
        }

        private const string FennoVanAtPrefix = "at FennoVan";

        //Method Trace for troubleshooting .NET exceptions. This does not include any other exception data because this method is used for all exception handling.

        public static string GetMethodTrace(string MethodTrace = "")
        {
            // A trace passed in by the caller is returned unchanged, without the header.
            if (MethodTrace != "")
                return MethodTrace;

            //Example: " at FennoVan.App.OnPageAppearing(Object sender, EventArgs e)"
            //"at FennoVan" lines only when they are present in the stack trace for a particular exception.
            //The reason that we parse the Environment.StackTrace is because the Exception may have occured deep within the framework.

            string[] ExMethodTraces = Environment.StackTrace.Split("\n");

            string LastLine = "";

            foreach (string MethodLine in ExMethodTraces) //Don't use LINQ because could potentially have dupes when adding to the list
                if (MethodLine.Contains(FennoVanAtPrefix) && (MethodLine != LastLine))
                {
                    if (!MethodLine.Contains("GetMethodTrace"))
                        if (!MethodLine.Contains("GetExceptionMessage"))
                            if (!MethodLine.Contains("Program.Main"))
                            {
                                LastLine = MethodLine;

                                MethodTrace += MethodLine + "\r\n";
                            }
                }

            if (MethodTrace != "")
                MethodTrace = "\r\n\r\nMethod Trace:\r\n" + MethodTrace;

            return MethodTrace;
        }

        //Start debug methods

        public static string DebugMessage = "";

        //Appended wherever needed. Not complex enough for like LogMessage or ExceptionData

        public static void AddDebugMessage(string Message)
        {
            // Grows without limit. Nothing shown here clears it.
            DebugMessage += Message + "\r\n";
        }

        //End debug methods
    }
}
