/*
 * Decodes OBD-II replies read off a CAN bus into one shared VehicleData instance, and keeps a map
 * from each BF parameter to the OBD-II requests that feed it. Initialize must run first: it
 * rebuilds that map and creates Data, which ProcessPid writes into. ProcessPid is called once per
 * received frame. Current-data replies are scaled straight into Data fields. VIN and active-fault
 * replies go through GetExtendedData, which rebuilds multi-frame messages in the static ExtFrame
 * across calls, so one message's frames must arrive in order. After each successful call, the last
 * source, mode and PID are kept in static fields.
 */
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace FennoVan
{
    public class OBD2
    {
        public enum CANSettings : byte { NoEID_500K, NoEID_250K, EID_500K, EID_250K }
        public const CANSettings DefaultCANSetting = CANSettings.NoEID_500K;
        public static CANSettings CANSetting { get { return App.Settings.Data.OBD2CANSetting; } }

        /// <summary>
        /// With no settings loaded, the getter reports true, so the bus counts as ignored until
        /// settings exist.
        /// </summary>
        public static bool IgnoreBus 
        { 
            get 
            { 
                if (App.Settings == null) 
                    return true; 
                else 
                    return App.Settings.Data.IgnoreOBD2; 
            }

            set
            {
                // IsUpdated is set only on a real change, so assigning the current value does not
                // mark settings as changed.
                if (value != App.Settings.Data.IgnoreOBD2)
                {
                    App.Settings.Data.IgnoreOBD2 = value;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Values after an explicit one count up by one, so Engine is 0x7e0 through ECM7 at 0x7e7,
        /// and FennoVan is 0x7f1 through Simulator at 0x7f4.
        /// </summary>
        public enum Sources : ushort
        {
            Global = 0x7df, Engine, Transmission, Brakes, ECM3, ECM4, ECM5, ECM6, ECM7,
            ELD = 0x7f0, FennoVan, TestNoECU, FlashTester, Simulator
        }
        /// <summary>
        /// Overwritten by ProcessPid after every reply it decodes without an exception.
        /// </summary>
        public static Sources Source = Sources.TestNoECU;


        /// <summary>
        /// VIN works out to 9 and PermFaults to 0x0a, the same value as Standard. GetExtendedData
        /// gets these values by subtracting 0x40 from the mode byte of a reply.
        /// </summary>
        public enum Modes : byte
        {
            NA = 0, CurrentData, FreezeFrames, ActiveFaults, ResetFaults, Test1, Test2,
            PendingFaults, Control, VIN, PermFaults, Standard = 0x0a, Invalid = 0x1f
        }
        public static Modes Mode;

        /// <summary>
        /// Implicit values continue from the previous member: FaultStatus is 1, FreezeFault_VIN is
        /// 2, RPM is 0x0C, Speed is 0x0D, MAFRate is 0x10 and EngineTorque is 0x62. NA at 0xffff
        /// lies outside every one-byte PID.
        /// </summary>
        public enum PIDs : ushort
        {
            SupportedPIDs1 = 0, FaultStatus, FreezeFault_VIN, FuelStatus,
            EngineLoad, CoolantTemp, FuelPressure = 0x0A, IntakePressure,
            RPM, Speed, IntakeTemp = 0x0F, MAFRate, ThrottlePos,
            SupportedPIDs2 = 0x20,
            FuelLevel = 0x2f, Distance = 0x31, BarametricPressure = 0x33,
            SupportedPIDs3 = 0x40,
            BatteryPotential = 0x42, AmbientTemp = 0x46, TotalHours = 0x4e,
            AccPedalPos = 0x5a, OilTemp = 0x5c, FuelRate = 0x5e,
            SupportedPIDs4 = 0x60,
            DriverTorque = 0x61, EngineTorque, CoolantTemp1 = 0x67,
            SupportedPIDs6 = 0x80,
            SupportedPIDs7 = 0xa0,
            SupportedPIDs8 = 0xc0,


            NA = 0xffff
        }
        public static PIDs PID;

        public const PIDs CANAvailablePID = PIDs.FaultStatus;
        public static List<OBD2PID> OBD2Pids;
        /// <summary>
        /// A BF parameter may map to several requests, and several parameters may share one
        /// request: Odometer, Distance and HiResDistance all use the Distance PID.
        /// </summary>
        public static Dictionary<BFPIDs, List<OBD2PID>> BFPids = new Dictionary<BFPIDs, List<OBD2PID>>();

        public static VehicleData Data;
        public static byte FaultCount;
        /// <summary>
        /// IsLampOn and IsDieselEngine are set only from a FaultStatus reply.
        /// </summary>
        private static bool IsLampOn = false;
        private static bool IsDieselEngine = false;

        /// <summary>
        /// The PID map is rebuilt before Data is replaced, and ProcessPid dereferences Data, so
        /// calling it before this throws and returns false.
        /// </summary>
        public static void Initialize()
        {
            InitializePIDs();
            Data = new VehicleData();
        }

        private static void InitializePIDs()
        {
            // Clearing first stops a second Initialize from appending duplicate entries to every
            // list.
            BFPids.Clear();
            // Important: All PIDs sharing same header should be listed in increasing PID order

            InitializePid(BFPIDs.RPM, Sources.Engine, Modes.CurrentData, PIDs.RPM, 100);
            InitializePid(BFPIDs.Speed, Sources.Engine, Modes.CurrentData, PIDs.Speed, 100);
            InitializePid(BFPIDs.Odometer, Sources.Engine, Modes.CurrentData, PIDs.Distance, 1000);
            InitializePid(BFPIDs.Distance, Sources.Engine, Modes.CurrentData, PIDs.Distance, 1000);
            InitializePid(BFPIDs.HiResDistance, Sources.Engine, Modes.CurrentData, PIDs.Distance, 1000);
            InitializePid(BFPIDs.TotalHours, Sources.Engine, Modes.CurrentData, PIDs.TotalHours, 1000);
            InitializePid(BFPIDs.EngineLoad, Sources.Engine, Modes.CurrentData, PIDs.EngineLoad, 100);
            InitializePid(BFPIDs.EngineTorque, Sources.Engine, Modes.CurrentData, PIDs.EngineTorque, 100);
            InitializePid(BFPIDs.FuelRate, Sources.Engine, Modes.CurrentData, PIDs.FuelRate, 100);
            InitializePid(BFPIDs.FuelUsed, Sources.Engine, Modes.CurrentData, PIDs.MAFRate, 1000);
            InitializePid(BFPIDs.FuelLevel, Sources.Engine, Modes.CurrentData, PIDs.FuelLevel, 1000);
            InitializePid(BFPIDs.ThrottlePos, Sources.Engine, Modes.CurrentData, PIDs.ThrottlePos, 100);
            InitializePid(BFPIDs.AccPedalPos, Sources.Engine, Modes.CurrentData, PIDs.AccPedalPos, 100);
            InitializePid(BFPIDs.OilTemp, Sources.Engine, Modes.CurrentData, PIDs.OilTemp, 1000);
            InitializePid(BFPIDs.IntakeTemp, Sources.Engine, Modes.CurrentData, PIDs.IntakeTemp, 1000);
            InitializePid(BFPIDs.CoolantTemp, Sources.Engine, Modes.CurrentData, PIDs.CoolantTemp, 1000);
            InitializePid(BFPIDs.IntakePressure, Sources.Engine, Modes.CurrentData, PIDs.IntakePressure, 1000);
            InitializePid(BFPIDs.BatteryVoltage, Sources.Engine, Modes.CurrentData, PIDs.BatteryPotential, 1000);
            InitializePid(BFPIDs.EngineVIN, Sources.Engine, Modes.VIN, PIDs.FreezeFault_VIN, -1);
            InitializePid(BFPIDs.ActiveFaults, Sources.Engine, Modes.ActiveFaults, PIDs.NA, -1);
        }

        /// <summary>
        /// Appends the request to the list already stored under BFPid, or creates a one-item list.
        /// OBD2Pids is left pointing at whichever list was touched last.
        /// </summary>
        private static void InitializePid(BFPIDs BFPid, Sources Source, Modes Mode, PIDs Pid, int Interval)
        {
            OBD2PID Info = new OBD2PID(Source, Mode, Pid, Interval);
            if (BFPids.ContainsKey(BFPid))
            {
                OBD2Pids = BFPids[BFPid];
                OBD2Pids.Add(Info);
                BFPids[BFPid] = OBD2Pids;
            }
            else
            {
                OBD2Pids = new List<OBD2PID>();
                OBD2Pids.Add(Info);
                BFPids.Add(BFPid, OBD2Pids);
            }
        }

        public class OBD2PID
        {
            public Sources Source;
            public Modes Mode;
            public PIDs Pid;
            public int Interval;

            public OBD2PID(Sources Source, Modes Mode, PIDs Pid, int Interval)
            {
                this.Source = Source;
                this.Mode = Mode;
                this.Pid = Pid;
                this.Interval = Interval;
            }
        }

        /// <summary>
        /// Buffer for one message being rebuilt. Sequence is the last frame index accepted, ExtPtr
        /// is the write position in Data, OBDPtr is the read offset inside the current frame,
        /// ExtCount is the running byte count compared against ExtLength, and ExtLength is the
        /// total taken from the first frame.
        /// </summary>
        private class ExtendedFrame
        {
            public int Sequence;
            public Modes Mode;
            public int ExtPtr;
            public int OBDPtr;
            public int ExtCount;
            public int ExtLength;
            public byte[] Data;

            public ExtendedFrame(int ExtLength)
            {
                this.ExtLength = ExtLength;
                Data = new byte[ExtLength];
            }
        }
        /// <summary>
        /// Holds at most one message in progress. Every first frame or single frame replaces it,
        /// discarding any partial message.
        /// </summary>
        private static ExtendedFrame ExtFrame;


        //****************************************************
        // Extracts BF data from a OBD2 Pid
        //   Returns True if able to extract Pid... or other 
        //       messages associated with the Pid like VIN
        //       not all messages associated with a Pid arrive
        //       at once from ECU
        //   Returns False if unable to extract
        //****************************************************
        public static bool ProcessPid(Sources Source, Modes Mode, PIDs Pid, byte[] OBDData)
        {
            int DataPtr;
            try
            {
                if (Mode == Modes.CurrentData)
                {
                    // A single-frame reply is laid out as length, mode plus 0x40, PID, then data,
                    // so the data starts at byte 3.
                    DataPtr = 3;
                    switch (Pid)
                    {
                        case PIDs.RPM:
                            // Quarter-rpm units: if the two bytes read as 6904, RPM becomes 1726.
                            // The engine-start check then sees the new value.
                            Data.RPM = (short)(Helper.OBDToInt16D(OBDData, DataPtr) * .25);
                            App.Vehicle.CheckEngineStarted(Data.RPM);
                            break;
                        case PIDs.Speed:
                            Data.Speed = OBDData[DataPtr];
                            break;
                        case PIDs.Distance:
                            Data.LoResDistance = Helper.OBDToInt16D(OBDData, DataPtr);
                            break;
                        case PIDs.OilTemp:
                            // Temperatures are offset by 40: byte 0 gives -40 and byte 130 gives
                            // 90.
                            Data.OilTemp = OBDData[DataPtr] - 40;
                            break;
                        case PIDs.IntakeTemp:
                            Data.IntakeTemp = OBDData[DataPtr] - 40;
                            break;
                        case PIDs.CoolantTemp:
                            Data.CoolantTemp = OBDData[DataPtr] - 40;
                            break;

                        case PIDs.IntakePressure:
                            Data.IntakePressure = OBDData[DataPtr];
                            break;

                        case PIDs.FuelLevel:
                            // Half-unit steps: byte 200 gives 100.0.
                            Data.PrimaryFuelLevel = OBDData[DataPtr] * .5;
                            break;

                        case PIDs.FuelRate:
                            // Byte pair 200 gives 10.0.
                            Data.FuelRate = Helper.OBDToInt16D(OBDData, DataPtr) / 20.0;
                            break;

                        case PIDs.TotalHours:
                            // Byte pair 600 gives 10.0.
                            Data.TotalHours = Helper.OBDToInt16D(OBDData, DataPtr) / 60.0;
                            break;

                        case PIDs.EngineLoad:
                            // Scales 0..255 to 0..100 and truncates: byte 128 gives 50.19, stored
                            // as 50.
                            Data.EngineLoad = (short)((OBDData[DataPtr] * 100.0) / 255.0);
                            break;

                        case PIDs.EngineTorque:
                            // Offset of 125: byte 150 gives 25 and byte 100 gives -25.
                            Data.EngineTorque = (short)(OBDData[DataPtr] - 125);
                            break;

                        case PIDs.DriverTorque:
                            Data.DriverTorque = (short)(OBDData[DataPtr] - 125);
                            break;

                        case PIDs.AccPedalPos:
                            Data.AccPedalPos = (short)((OBDData[DataPtr] * 100.0) / 255.0);
                            break;

                        case PIDs.ThrottlePos:
                            Data.ThrottlePos = (short)((OBDData[DataPtr] * 100.0) / 255.0);
                            break;

                        case PIDs.BatteryPotential:
                            // Byte pair 12600 gives 12.6.
                            Data.BatteryPotential = Helper.OBDToInt16D(OBDData, DataPtr) / 1000.0;
                            break;

                        case PIDs.FaultStatus:
                            // Bit 7 is the lamp flag and the low seven bits are the count: 0x83
                            // means the lamp is on with 3 faults.
                            IsLampOn = (OBDData[DataPtr] & 0x80) > 0;
                            FaultCount = (byte)(OBDData[DataPtr] & 0x7f); 
                            IsDieselEngine = (OBDData[DataPtr + 1] & 0x4) > 0;
                            break;
                    }
                }
                else if (Mode == Modes.VIN)
                {
                    DataPtr = 3; 
                    // Partial frames still make ProcessPid return true. VIN changes only once
                    // GetExtendedData reports the whole message is in.
                    if (Pid == PIDs.FreezeFault_VIN && GetExtendedData(OBDData, DataPtr))
                        Data.Engine.VIN = Helper.CANToString(ExtFrame.Data);
                }
                else if (Mode == Modes.ActiveFaults)
                {
                    // Fault replies have no PID byte but carry a fault count after length and
                    // mode, so codes start at byte 3.
                    DataPtr = 3;   
                    if (GetExtendedData(OBDData, DataPtr))
                        UpdateDiagnostics(ExtFrame.Data);
                }


                // Reached for unlisted PIDs and for incomplete multi-frame messages as well, so
                // these fields record the last frame handled, not the last value decoded.
                OBD2.Source = Source;
                OBD2.Mode = Mode;
                OBD2.PID = Pid;
                return true;
            }
            catch (Exception ex)
            {
                // Catches short frames that index past the array and the out-of-sequence or
                // unknown-mode throws from GetExtendedData. The raw bytes are sent in hex.
                Email.SendException("OBD2 ProcessPid Exception - Source=" + Source.ToString() + 
                    ", Mode=" + Mode.ToString() + ", Pid=" + Pid.ToString() + 
                    ", Data=" + Helper.BytesToHexString(OBDData,true,0), ex, 
                    Helper.GetMethodTrace(""));
                return false;
            }
        }


        //****************************************************
        // Checks if OBD2 frame is an extended frame. If so, will
        //    combine all consecutive expansion frames and return
        //    true when all frames are received, otherwise false.
        //    A single (non-extended) frame is copied as is
        //    and returns true.
        //****************************************************
        private static bool GetExtendedData(byte[] OBDData, int DataPtr)
        {
            int Count, Sequence, ExtLength;
            Modes Mode;
            // Byte 0 selects the frame kind: 0x10 starts a multi-frame message, 0x21 to 0x2f
            // continue one, and any other value is a single frame.
            byte Type = OBDData[0];

            if (Type == 0x10)
            {
                // Only byte 1 is used as the total length. That length counts the mode and header
                // bytes too, so Data ends up larger than the payload and its tail stays zero.
                ExtLength = OBDData[1];
                Mode = (Modes)(OBDData[2] - 0x40);
                ExtFrame = new ExtendedFrame(ExtLength);
                ExtFrame.Sequence = 1;
                // Payload starts after type, length, mode and fault count for faults (byte 4), and
                // after type, length, mode, PID and one more byte for VIN (byte 5).
                if (Mode == Modes.ActiveFaults)
                    ExtFrame.OBDPtr = 4;
                else if (Mode == Modes.VIN)
                    ExtFrame.OBDPtr = 5;
                else
                    throw new Exception("GetExtendedData - Missing Code for Mode=" + Mode.ToString());
                ExtFrame.Mode = Mode;
                // Counts the six bytes this frame carries after type and length, matching how
                // ExtLength is measured.
                ExtFrame.ExtCount = 6;

                // Copies the rest of the 8-byte frame: 3 bytes for VIN and 4 for faults.
                Count = 8 - ExtFrame.OBDPtr;
                Array.Copy(OBDData, ExtFrame.OBDPtr, ExtFrame.Data, ExtFrame.ExtPtr, Count);
                ExtFrame.ExtPtr += Count;
                return false;
            }

            else if (Type >= 0x21 && Type <= 0x2f)
            {
                // A continuation with no first frame seen is ignored.
                if (ExtFrame == null) return false;
                // The first frame is sequence 1, so 0x21 maps to 2 and 0x2f maps to 16.
                Sequence = (Type - 0x21) + 2;
                // After this throw, ExtFrame keeps its old sequence, so later frames of the same
                // message also fail until a new first frame arrives.
                if (Sequence != ExtFrame.Sequence + 1)
                    throw new Exception("GetExtendedData - Frame Out of Sequence. Mode=" + ExtFrame.Mode.ToString() +
                        ", Frame Sequence=" + Sequence.ToString() + ", Previous Sequence=" +
                        ExtFrame.Sequence.ToString());

                // Keep track of number of bytes total in this frame
                ExtFrame.Sequence = Sequence;
                ExtFrame.OBDPtr = 1;
                ExtFrame.ExtCount += 7;

                // Worked VIN case with ExtLength 20: the first frame gives ExtCount 6 and ExtPtr
                // 3. Frame 0x21 gives 13 and 10. Frame 0x22 gives 20 and 17, which completes the
                // 17-character VIN.
                Count = Math.Min(8 - ExtFrame.OBDPtr, ExtFrame.Data.Length - ExtFrame.ExtPtr);
                // Each consecutive frame copies up to 7 bytes after its header, stopping at the
                // end of Data.
                Array.Copy(OBDData, ExtFrame.OBDPtr, ExtFrame.Data, ExtFrame.ExtPtr, Count);
                ExtFrame.ExtPtr += Count;

                // Completion is judged by ExtCount, not by ExtPtr, because ExtCount includes the
                // header bytes that were never copied.
                if (ExtFrame.ExtCount >= ExtFrame.ExtLength)
                    return true;
                else
                    return false;
            }

            else
            {
                // Takes the bytes from DataPtr to the end of an 8-byte frame: with DataPtr 3, that
                // is 5 bytes. A shorter frame makes Array.Copy throw, which reaches ProcessPid's
                // catch.
                Count = 8 - DataPtr;
                ExtFrame = new ExtendedFrame(Count);
                ExtFrame.OBDPtr = DataPtr;
                ExtLength = Count;
                Array.Copy(OBDData, ExtFrame.OBDPtr, ExtFrame.Data, ExtFrame.ExtPtr, ExtLength);
                return true;
            } 
        }


        private static void UpdateDiagnostics(byte[] OBDData)
        {
            // Walks two-byte fault codes and stops before an unpaired last byte: with 5 bytes,
            // pairs start at 0 and 2, and byte 4 is skipped.
            for (int Ptr = 0; Ptr < OBDData.Length && Ptr + 1 < OBDData.Length; Ptr += 2)
                Data.ActiveFaults.Update(OBDData[Ptr], OBDData[Ptr + 1]);
        }
    }
}
