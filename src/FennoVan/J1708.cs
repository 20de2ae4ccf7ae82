/*
 * Decodes J1708 vehicle-bus messages into scaled readings, switch states, VINs, component ids and
 * fault codes. Each message is a module id (MID), a parameter id (PID) and a payload. Initialize
 * must run first: it builds the accepted-module list, the table mapping internal BFPIDs to bus
 * sources, and the shared VehicleData; ProcessPid depends on all of these. ProcessPid validates
 * each message and writes its value into J1708Filter or Data. Multi-section messages (PID 0xC0)
 * are collected per source in MSPID, and the joined payload goes back through ProcessPid under the
 * PID it carries. The last accepted message is kept in the static PID, MID and MIDData fields.
 */
using System;
using System.Collections.Generic;

namespace FennoVan
{
    public class J1708
    {
        /// <summary>
        /// The module id listed under the FennoVan entry of MIDs, 0xB4.
        /// </summary>
        public const byte DefaultMID = (byte)MIDs.FennoVan;
        /// <summary>
        /// Filled with eight module ids by InitializePIDs. It is null until Initialize runs, so
        /// IsValidMID and AddValidMIDs need Initialize first. Inside ProcessPid the resulting
        /// exception is caught and the message is rejected.
        /// </summary>
        public static byte[] ValidMIDs;
        /// <summary>
        /// Built by InitializePIDs: ten PIDs in the first list, and the two gear PIDs in
        /// PerformancePIDs2.
        /// </summary>
        public static List<PIDs> PerformancePIDs1;
        public static List<PIDs> PerformancePIDs2;

        /// <summary>
        /// One bus source for an internal parameter: the module that sends it, the PID it arrives
        /// under, and whether it is flagged OnRequest.
        /// </summary>
        public class J1708PID
        {
            public MIDs MID;
            public PIDs PID;
            public bool OnRequest;

            public J1708PID(MIDs MID, PIDs Pid, bool OnRequest)
            {
                this.MID = MID;
                PID = Pid;
                this.OnRequest = OnRequest;
            }
        }

        /// <summary>
        /// Each internal id maps to its candidate sources in registration order. One bus PID can
        /// appear under several ids; for example, CruiseControl is listed for CruiseSpeed,
        /// BrakeSwitch and ClutchSwitch.
        /// </summary>
        public static Dictionary<BFPIDs, List<J1708PID>> BFPids = new Dictionary<BFPIDs, List<J1708PID>>();
        /// <summary>
        /// Working field for InitializePid. After a call it holds the list that was last added to.
        /// </summary>
        public static List<J1708PID> J1708Pids;
        public static List<PIDs> RequestedPids = new List<PIDs>();

        /// <summary>
        /// Evaluates to 9000.
        /// </summary>
        public const int FaultCodeBase = 1000 * 9 + 0;
        /// <summary>
        /// Set from the second byte of a ClearFaultResponse payload, but only when that payload has
        /// more than one byte. Otherwise it keeps its previous value.
        /// </summary>
        public static byte ClearFaultsResponse;

        /// <summary>
        /// These three fields hold the last message ProcessPid accepted, and are written only on
        /// its success path. MID starts as NoECU and MIDData as an empty array, so a reader that
        /// runs before any message arrives sees no source.
        /// </summary>
        public static PIDs PID;
        public static MIDs MID = MIDs.NoECU;
        public static byte[] MIDData = new byte[0];

        /// <summary>
        /// Reassembly state for multi-section messages, keyed by the sending module.
        /// </summary>
        private static MSPIDs MSPID = new MSPIDs();
        /// <summary>
        /// The record last created or fetched by Get_MSPID or Get_MSPID_Data. The catch blocks of
        /// both methods read it.
        /// </summary>
        private static MSPIDs.Packets MSPacket;

        /// <summary>
        /// Created by Initialize after the PID tables. ProcessPid, UpdateComponentId,
        /// UpdateDiagnostics and ClearFaults all write into it.
        /// </summary>
        public static VehicleData Data;

        /// <summary>
        /// Maps a bus module id to the matching BFMIDs value. Cab and VehicleManagement both map to
        /// VehicleManagement, and any other id returns 255. For example, 0x80 (Engine) gives
        /// BFMIDs.Engine, while 0x00 (Global) or 0xAB (DriverInfo) gives 255.
        /// </summary>
        public static int GetSource(int Source)
        {
            switch ((MIDs)Source)
            {
                case MIDs.Engine: return (int)BFMIDs.Engine;
                case MIDs.Transmission: return (int)BFMIDs.Transmission;
                case MIDs.Brakes: return (int)BFMIDs.Brakes;
                case MIDs.Instruments: return (int)BFMIDs.Instruments;
                case MIDs.Cab:
                case MIDs.VehicleManagement: return (int)BFMIDs.VehicleManagement;
                case MIDs.Body: return (int)BFMIDs.Body;
                case MIDs.ClimateControl: return (int)BFMIDs.ClimateControl;
                default: return 255;
            }
        }

        /// <summary>
        /// Before App.Settings exists, the getter reports true, so the bus counts as ignored. The
        /// setter has no such check and assumes settings are loaded. It writes only on a change of
        /// value, and sets IsUpdated so the change is flagged for saving.
        /// </summary>
        public static bool IgnoreBus
        {
            get
            {
                if (App.Settings == null)
                    return (true);
                return (App.Settings.Data.IgnoreJ1708);
            }
            set
            {
                if (value != App.Settings.Data.IgnoreJ1708)
                {
                    App.Settings.Data.IgnoreJ1708 = value;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// InitializePIDs runs before Data is created. Calling this again rebuilds the tables
        /// without duplicates and replaces Data, which drops all stored faults and vehicle values.
        /// </summary>
        public static void Initialize()
        {
            InitializePIDs();
            Data = new VehicleData();
        }

        private static void InitializePIDs()
        {
            // Cleared first because InitializePid appends to existing lists; without this, a
            // second Initialize would double every entry.
            BFPids.Clear();

            // ProcessPid accepts only messages from these eight modules. Global (0x00) and Cab are
            // not in the list, so a message whose MID is Global is rejected even though several
            // BFPids entries name Global as their source.
            ValidMIDs = new byte[8];
            ValidMIDs[0] = (byte)MIDs.Engine;
            ValidMIDs[1] = (byte)MIDs.Transmission;
            ValidMIDs[2] = (byte)MIDs.Brakes;
            ValidMIDs[3] = (byte)MIDs.Instruments;
            ValidMIDs[4] = (byte)MIDs.VehicleManagement;
            ValidMIDs[5] = (byte)MIDs.ClimateControl;
            ValidMIDs[6] = (byte)MIDs.DriverInfo;
            ValidMIDs[7] = (byte)MIDs.Body;

            // Broadcast parameters registered with OnRequest false. Some internal ids get two bus
            // sources, for example EngineTorque from both EngineTorque and ActualTorque, and
            // IntakePressure from IntakePressure and ExtendedBoost.
            InitializePid(BFPIDs.RPM, MIDs.Engine, PIDs.RPM);
            InitializePid(BFPIDs.Speed, MIDs.Engine, PIDs.Speed);
            InitializePid(BFPIDs.FanSpeed, MIDs.Engine, PIDs.FanSpeed);
            InitializePid(BFPIDs.ThrottlePos, MIDs.Engine, PIDs.ThrottlePos);
            InitializePid(BFPIDs.ParkBrakeSwitch, MIDs.Engine, PIDs.ParkingBrake);
            InitializePid(BFPIDs.CruiseSpeed, MIDs.Engine, PIDs.CruiseControl);
            InitializePid(BFPIDs.CruiseSpeed, MIDs.Engine, PIDs.CruiseSetSpeed);
            InitializePid(BFPIDs.BrakeSwitch, MIDs.Engine, PIDs.CruiseControl);
            InitializePid(BFPIDs.ClutchSwitch, MIDs.Engine, PIDs.CruiseControl);
            InitializePid(BFPIDs.Throttle, MIDs.Engine, PIDs.AccPedPos);
            InitializePid(BFPIDs.EngineLoad, MIDs.Engine, PIDs.EngineLoad);
            InitializePid(BFPIDs.EngineTorque, MIDs.Engine, PIDs.EngineTorque);
            InitializePid(BFPIDs.EngineTorque, MIDs.Engine, PIDs.ActualTorque);
            InitializePid(BFPIDs.OilPressure, MIDs.Engine, PIDs.OilPressure);
            InitializePid(BFPIDs.FuelPressure, MIDs.Engine, PIDs.FuelPressure);
            InitializePid(BFPIDs.IntakePressure, MIDs.Engine, PIDs.IntakePressure);
            InitializePid(BFPIDs.IntakePressure, MIDs.Engine, PIDs.ExtendedBoost);
            InitializePid(BFPIDs.CoolantPressure, MIDs.Engine, PIDs.CoolantPressure);
            InitializePid(BFPIDs.CrankcasePressure, MIDs.Engine, PIDs.CrankcasePressure);
            InitializePid(BFPIDs.BarPressure, MIDs.Engine, PIDs.BarPressure);
            InitializePid(BFPIDs.OilTemp, MIDs.Engine, PIDs.OilTemp);
            InitializePid(BFPIDs.IntakeTemp, MIDs.Engine, PIDs.IntakeTemp);
            InitializePid(BFPIDs.AirInputTemp, MIDs.Engine, PIDs.AirInputTemp);
            InitializePid(BFPIDs.ExhaustTemp, MIDs.Engine, PIDs.ExhaustTemp);
            InitializePid(BFPIDs.CoolantTemp, MIDs.Engine, PIDs.CoolantTemp);
            InitializePid(BFPIDs.AmbientAirTemp, MIDs.Engine, PIDs.AmbientAirTemp);
            InitializePid(BFPIDs.CoolantLevel, MIDs.Engine, PIDs.CoolantLevel);
            InitializePid(BFPIDs.BatteryVoltage, MIDs.Engine, PIDs.Charging);
            InitializePid(BFPIDs.FuelRate, MIDs.Engine, PIDs.FuelRate);
            InitializePid(BFPIDs.InstFuelEcon, MIDs.Engine, PIDs.InstFuelEcon);
            InitializePid(BFPIDs.AvgFuelEcon, MIDs.Engine, PIDs.AvgFuelEcon);
            // These entries name Global rather than one module, so any module may supply them.
            InitializePid(BFPIDs.Distance, MIDs.Global, PIDs.Distance);
            InitializePid(BFPIDs.FuelLevel, MIDs.Global, PIDs.FuelLevel);
            InitializePid(BFPIDs.TransTemp, MIDs.Global, PIDs.TransTemp);
            InitializePid(BFPIDs.RetarderTemp, MIDs.Global, PIDs.RetarderTemp);
            InitializePid(BFPIDs.RetarderPercent, MIDs.Global, PIDs.RetarderPercent);
            InitializePid(BFPIDs.BrakeAppPressure, MIDs.Global, PIDs.BrakeAppPressure);
            InitializePid(BFPIDs.BrakeAppPressure, MIDs.Global, PIDs.BrakePrimaryPressure);
            InitializePid(BFPIDs.BrakeAppPressure, MIDs.Global, PIDs.BrakeSecondaryPressure);
            InitializePid(BFPIDs.TransSelectedGear, MIDs.Global, PIDs.TransSelectedGear);
            InitializePid(BFPIDs.TransSelectedGear, MIDs.Global, PIDs.TransCurrentGear);

            // Totals flagged OnRequest true, all sourced from the engine.
            InitializePid(BFPIDs.MaxSpeed, MIDs.Engine, PIDs.MaxSpeed, true);
            InitializePid(BFPIDs.IdleHours, MIDs.Engine, PIDs.IdleHours, true);
            InitializePid(BFPIDs.TotalHours, MIDs.Engine, PIDs.TotalHours, true);
            InitializePid(BFPIDs.FuelUsed, MIDs.Engine, PIDs.FuelUsed, true);
            InitializePid(BFPIDs.IdleFuelUsed, MIDs.Engine, PIDs.IdleFuelUsed, true);

            // Identity data flagged OnRequest true. VIN lists four modules, EngineVIN only the
            // engine, and CabBodyVIN the three cab-side modules. Component and software ids follow
            // the same split per module.
            InitializePid(BFPIDs.VIN, MIDs.Engine, PIDs.VIN, true);
            InitializePid(BFPIDs.VIN, MIDs.Body, PIDs.VIN, true);
            InitializePid(BFPIDs.VIN, MIDs.Instruments, PIDs.VIN, true);
            InitializePid(BFPIDs.VIN, MIDs.VehicleManagement, PIDs.VIN, true);
            InitializePid(BFPIDs.EngineVIN, MIDs.Engine, PIDs.VIN, true);
            InitializePid(BFPIDs.CabBodyVIN, MIDs.Body, PIDs.VIN, true);
            InitializePid(BFPIDs.CabBodyVIN, MIDs.Instruments, PIDs.VIN, true);
            InitializePid(BFPIDs.CabBodyVIN, MIDs.VehicleManagement, PIDs.VIN, true);
            InitializePid(BFPIDs.EngineId, MIDs.Engine, PIDs.ComponentId, true);
            InitializePid(BFPIDs.EngineSoftwareId, MIDs.Engine, PIDs.SoftwareId, true);
            InitializePid(BFPIDs.CabBodyECUID, MIDs.Body, PIDs.ComponentId, true);
            InitializePid(BFPIDs.CabBodyECUID, MIDs.Instruments, PIDs.ComponentId, true);
            InitializePid(BFPIDs.CabBodyECUID, MIDs.VehicleManagement, PIDs.ComponentId, true);
            InitializePid(BFPIDs.CabBodySWID, MIDs.Body, PIDs.SoftwareId, true);
            InitializePid(BFPIDs.CabBodySWID, MIDs.Instruments, PIDs.SoftwareId, true);
            InitializePid(BFPIDs.CabBodySWID, MIDs.VehicleManagement, PIDs.SoftwareId, true);
            InitializePid(BFPIDs.BrakesId, MIDs.Brakes, PIDs.ComponentId, true);
            InitializePid(BFPIDs.BrakesSoftwareId, MIDs.Brakes, PIDs.SoftwareId, true);

            // Faults and Faults2 receive identical three-entry source lists.
            InitializePid(BFPIDs.Faults, MIDs.Global, PIDs.Diagnostics);
            InitializePid(BFPIDs.Faults, MIDs.Global, PIDs.FaultLamps);
            InitializePid(BFPIDs.Faults, MIDs.Global, PIDs.ClearFaultResponse);
            InitializePid(BFPIDs.Faults2, MIDs.Global, PIDs.Diagnostics);
            InitializePid(BFPIDs.Faults2, MIDs.Global, PIDs.FaultLamps);
            InitializePid(BFPIDs.Faults2, MIDs.Global, PIDs.ClearFaultResponse);

            // Rebuilt as new lists on every Initialize, so earlier contents never carry over.
            PerformancePIDs1 = new List<PIDs>();
            PerformancePIDs1.Add(PIDs.RPM);
            PerformancePIDs1.Add(PIDs.Speed);
            PerformancePIDs1.Add(PIDs.AccPedPos);
            PerformancePIDs1.Add(PIDs.EngineLoad);
            PerformancePIDs1.Add(PIDs.ThrottlePos);
            PerformancePIDs1.Add(PIDs.CruiseControl);
            PerformancePIDs1.Add(PIDs.BrakeAppPressure);
            PerformancePIDs1.Add(PIDs.FuelRate);
            PerformancePIDs1.Add(PIDs.InstFuelEcon);
            PerformancePIDs1.Add(PIDs.RetarderStatus);

            PerformancePIDs2 = new List<PIDs>();
            PerformancePIDs2.Add(PIDs.TransSelectedGear);
            PerformancePIDs2.Add(PIDs.TransCurrentGear);
        }

        /// <summary>
        /// Shorthand overload for broadcast parameters, with OnRequest set to false.
        /// </summary>
        private static void InitializePid(BFPIDs BFPid, MIDs MID, PIDs Pid)
        {
            InitializePid(BFPid, MID, Pid, false);
        }

        /// <summary>
        /// Appends a source to the id's list, creating the list on first use. The list is a
        /// reference type, so adding to it already updates the dictionary entry; storing it back
        /// keeps the same object.
        /// </summary>
        private static void InitializePid(BFPIDs BFPid, MIDs MID, PIDs PID, bool OnRequest)
        {
            J1708PID PIDItem = new J1708PID(MID, PID, OnRequest);
            if (BFPids.ContainsKey(BFPid))
            {
                J1708Pids = BFPids[BFPid];
                J1708Pids.Add(PIDItem);
                BFPids[BFPid] = J1708Pids;
            }
            else
            {
                J1708Pids = new List<J1708PID>();
                J1708Pids.Add(PIDItem);
                BFPids.Add(BFPid, J1708Pids);
            }
        }

        /// <summary>
        /// Builds a byte block of 210, then the module count, then each module id. With the eight
        /// ids from InitializePIDs, the result is 10 bytes: 210, 8, 0x80, 0x82, 0x88, 0x8C, 0x8E,
        /// 0x92, 0xAB, 0xF9. An empty list yields an empty array and no header.
        /// </summary>
        public static byte[] AddValidMIDs()
        {
            if (ValidMIDs.Length == 0)
                return (new byte[0]);

            byte[] Data = new byte[2 + ValidMIDs.Length];
            Data[0] = 210;
            Data[1] = (byte)ValidMIDs.Length;
            for (int I = 0; I < ValidMIDs.Length; I++)
                Data[I + 2] = ValidMIDs[I];
            return (Data);
        }

        public static bool IsValidMID(MIDs MID)
        {
            return (IsValidMID((int)MID));
        }

        /// <summary>
        /// Linear scan of ValidMIDs, comparing the int against each byte value. Only ids in 0 to
        /// 255 can match, so Cab and AfterTreatment (-1) never do.
        /// </summary>
        public static bool IsValidMID(int MID)
        {
            foreach (int ValidMID in ValidMIDs)
                if (ValidMID == MID)
                    return (true);
            return (false);
        }

        /// <summary>
        /// True only for values that have a name in PIDs. A received byte such as 0xC0 passes; an
        /// unnamed byte value fails.
        /// </summary>
        public static bool IsValidPID(PIDs PID)
        {
            return(Enum.IsDefined(typeof(PIDs), PID));
        }

        public static bool IsValidFaultPID(int PID)
        {
            return (FaultDescriptions.PIDs.ContainsKey(PID));
        }

        /// <summary>
        /// The lookup key combines module and SID as MID × 1000 + SID. For example, MID 128 with
        /// SID 20 gives key 128020.
        /// </summary>
        public static bool IsValidFaultSID(int MID, int SID)
        {
            uint Code = (uint)(MID * 1000 + SID);
            return (FaultDescriptions.SIDs.ContainsKey(Code));
        }

        public static bool IsValidFaultFMI(int FMI)
        {
            return (FaultDescriptions.FMIs.ContainsKey(FMI));
        }

        /// <summary>
        /// Returns true when the module and PID are valid and the case either stores a value or has
        /// no case at all. Returns false for an invalid MID or PID, for ClearFaultResponse and
        /// FaultLamps, when a helper fails, on any exception, and for every multi-section part
        /// except the one that completes the message.
        /// </summary>
        public static bool ProcessPid(MIDs MID, PIDs PID, byte[] MIDData)
        {
            try
            {
                if (!IsValidMID(MID))
                    return (false);
                if (!IsValidPID(PID))
                    return (false);

                // Most cases first skip the bus "not available" marker: 0xFF for one-byte values,
                // or all-FF as tested by Helper.IsHexFF16/IsHexFF32 for wider values. On a marker,
                // the previous value stays. A PID with no case here still returns true and is
                // recorded as the last message.
                switch (PID)
                {
                    case PIDs.RPM:
                        if (!Helper.IsHexFF16(MIDData))
                        {
                            // Scaled by 0.25 and truncated to Int16; a raw 3200 gives 800.
                            J1708Filter.RPM = (Int16)(Helper.CANToInt16D(MIDData) * 0.25);
                            App.Vehicle.CheckEngineStarted(Data.RPM);
                        }
                        break;
                    case PIDs.Speed:
                        // Each count is 0.805; a raw 100 gives 80.5.
                        if (MIDData[0] != 0xFF)
                            J1708Filter.Speed = MIDData[0] * 0.805;
                        break;
                    case PIDs.MaxSpeed:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.LoResMaxSpeed = (Int16)(MIDData[0] * 0.805);
                        break;
                    case PIDs.Distance:
                        // Distance from the engine goes to Distance, and from any other accepted
                        // module to Odometer. Both use the same 0.161 scale.
                        if (MID == MIDs.Engine)
                        {
                            if (!Helper.IsHexFF32(MIDData))
                                J1708Filter.Distance = Helper.CANToInt32D(MIDData) * 0.161;
                        }
                        else
                        {
                            if (!Helper.IsHexFF32(MIDData))
                                J1708Filter.Odometer = Helper.CANToInt32D(MIDData) * 0.161;
                        }
                        break;
                    case PIDs.CoolantTemp:
                        // The raw byte is stored without scaling.
                        if (MIDData[0] != 0xFF)
                            J1708Filter.CoolantTemp = (Int16)MIDData[0];
                        break;
                    case PIDs.OilTemp:
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.OilTemp = Helper.CANToInt16D(MIDData) * 0.25;
                        break;
                    case PIDs.TransTemp:
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.TransTemp = Helper.CANToInt16D(MIDData) * 0.25;
                        break;
                    case PIDs.RetarderTemp:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.RetarderTemp = MIDData[0] * 2d;
                        break;
                    case PIDs.ExhaustTemp:
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.ExhaustTemp = Helper.CANToInt16D(MIDData) * 0.25;
                        break;
                    case PIDs.IntakeTemp:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.IntakeTemp = (Int16)MIDData[0];
                        break;
                    case PIDs.AirInputTemp:
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.AirInputTemp = Helper.CANToInt16D(MIDData) * 0.25;
                        break;
                    case PIDs.AmbientAirTemp:
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.AmbientAirTemp = Helper.CANToInt16D(MIDData) * 0.25;
                        break;
                    case PIDs.FuelPressure:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.FuelPressure = (Int16)(MIDData[0] * 3.45);
                        break;
                    case PIDs.OilPressure:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.OilPressure = (Int16)(MIDData[0] * 3.45);
                        break;
                    case PIDs.CrankcasePressure:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.CrankcasePressure = (sbyte)MIDData[0] * 0.862;
                        break;
                    case PIDs.IntakePressure:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.IntakePressure = MIDData[0] * 0.862;
                        break;
                    case PIDs.CoolantPressure:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.CoolantPressure = MIDData[0] * 0.862;
                        break;
                    case PIDs.ExtendedBoost:
                        // Writes the same IntakePressure as PID 102 but uses a 16-bit value at
                        // 0.125. Whichever of the two arrives last wins.
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.IntakePressure = Helper.CANToInt16D(MIDData) * 0.125;
                        break;
                    case PIDs.BrakeAppPressure:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.BrakeApplicationPressure = MIDData[0] * 4.14;
                        break;
                    case PIDs.BrakePrimaryPressure:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.Brake1AirPressure = MIDData[0] * 4.14;
                        break;
                    case PIDs.BrakeSecondaryPressure:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.Brake2AirPressure = MIDData[0] * 4.14;
                        break;
                    case PIDs.BarPressure:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.BarPressure = MIDData[0] * 0.431;
                        break;
                    case PIDs.CoolantLevel:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.CoolantLevel = (Int16)(MIDData[0] * 0.5);
                        break;
                    case PIDs.FuelLevel:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.FuelLevel = MIDData[0] * 0.5;
                        break;
                    case PIDs.FuelUsed:
                        if (!Helper.IsHexFF32(MIDData))
                            J1708Filter.LoResFuelUsed = Helper.CANToInt32D(MIDData) * 0.473;
                        break;
                    case PIDs.IdleFuelUsed:
                        if (!Helper.IsHexFF32(MIDData))
                            J1708Filter.IdleFuelUsed = Helper.CANToInt32D(MIDData) * 0.473;
                        break;
                    case PIDs.FuelRate:
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.FuelRate = Helper.CANToInt16D(MIDData) * 0.059;
                        break;
                    case PIDs.InstFuelEcon:
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.InstFuelEcon = Helper.CANToInt16D(MIDData) * 0.00166072;
                        break;
                    case PIDs.AvgFuelEcon:
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.AvgFuelEcon = Helper.CANToInt16D(MIDData) * 0.00166072;
                        break;
                    case PIDs.FanSpeed:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.FanSpeed = (Int16)(MIDData[0] * 0.5);
                        break;
                    case PIDs.TotalHours:
                        if (!Helper.IsHexFF32(MIDData))
                            J1708Filter.TotalHours = Helper.CANToInt32(MIDData) * 0.05;
                        break;
                    case PIDs.IdleHours:
                        if (!Helper.IsHexFF32(MIDData))
                            J1708Filter.IdleHours = Helper.CANToInt32(MIDData) * 0.05;
                        break;
                    case PIDs.EngineLoad:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.EngineLoad = (Int16)(MIDData[0] * 0.5);
                        break;
                    case PIDs.EngineTorque:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.EngineTorque = (Int16)(MIDData[0] * 0.5);
                        break;
                    case PIDs.RetarderPercent:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.RetarderPercent = (Int16)(MIDData[0] * 0.5);
                        break;
                    case PIDs.CruiseControl:
                        // Each of the eight bits of the first byte is taken as 0 or 1 and cast to
                        // SwitchStates. Bit 0 is CruiseSwitch and bit 7 is CruiseActive. For
                        // example, 0x21 sets CruiseSwitch and BrakeSwitch to 1 and the other six
                        // to 0. This case has no 0xFF marker test.
                        SwitchStates Enable;
                        Enable = (SwitchStates)(MIDData[0] & 0x01);
                        if (Enable != SwitchStates.NA)
                            Data.CruiseSwitch = Enable;
                        Enable = (SwitchStates)((MIDData[0] & 0x02) >> 1);
                        if (Enable != SwitchStates.NA)
                            Data.CruiseSet = Enable;
                        Enable = (SwitchStates)((MIDData[0] & 0x04) >> 2);
                        if (Enable != SwitchStates.NA)
                            Data.CruiseCoast = Enable;
                        Enable = (SwitchStates)((MIDData[0] & 0x08) >> 3);
                        if (Enable != SwitchStates.NA)
                            Data.CruiseResume = Enable;
                        Enable = (SwitchStates)((MIDData[0] & 0x10) >> 4);
                        if (Enable != SwitchStates.NA)
                            Data.CruiseAccel = Enable;
                        Enable = (SwitchStates)((MIDData[0] & 0x20) >> 5);
                        if (Enable != SwitchStates.NA)
                            Data.BrakeSwitch = Enable;
                        Enable = (SwitchStates)((MIDData[0] & 0x40) >> 6);
                        if (Enable != SwitchStates.NA)
                            Data.ClutchSwitch = Enable;
                        Enable = (SwitchStates)((MIDData[0] & 0x80) >> 7);
                        if (Enable != SwitchStates.NA)
                            Data.CruiseActive = Enable;
                        break;
                    case PIDs.CruiseSetSpeed:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.CruiseSpeed = (Int16)(MIDData[0] * 0.805);
                        break;
                    case PIDs.VIN:
                        // The first VIN received fills the engine or cab/body record. Once
                        // VINExists is set, later VIN messages for that record are skipped.
                        if (MID == MIDs.Engine)
                        {
                            if (!Data.Engine.VINExists)
                                Data.Engine.VIN = Helper.CANToString(MIDData);

                        }
                        else
                        {
                            if (!Data.CabBody.VINExists)
                                Data.CabBody.VIN = Helper.CANToString(MIDData);
                        }

                        break;
                    case PIDs.AccPedPos:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.AccPedPos = (Int16)(MIDData[0] * 0.4);
                        break;
                    case PIDs.ThrottlePos:
                        if (MIDData[0] != 0xFF)
                            J1708Filter.ThrottlePos = (Int16)(MIDData[0] * 0.4);
                        break;
                    case PIDs.ParkingBrake:
                        // Only bit 0 of the first byte is used.
                        Enable = (SwitchStates)(MIDData[0] & 0x01);
                        if (Enable != SwitchStates.NA)
                            Data.ParkBrakeSwitch = Enable;
                        break;
                    case PIDs.Charging:
                        if (!Helper.IsHexFF16(MIDData))
                            J1708Filter.BatteryPotential = Helper.CANToInt16D(MIDData) * 0.05;
                        break;
                    case PIDs.TransSelectedGear:
                        // Takes the first two bytes as text, with no not-available check.
                        Data.TransSelectedGearText = Helper.CANToString(MIDData, 0, 2);
                        break;
                    case PIDs.TransCurrentGear:
                        Data.TransCurrentGearText = Helper.CANToString(MIDData, 0, 2);
                        break;

                    case PIDs.ComponentId:
                        // A failure returns false, so the last-message fields keep their earlier
                        // values.
                        if (!UpdateComponentId(MID, MIDData))
                            return (false);
                        break;
                    case PIDs.Diagnostics:
                        // Index 1 asks UpdateDiagnostics to test whether the payload starts with a
                        // byte count.
                        if (!UpdateDiagnostics(MID, MIDData, 1))
                            return (false);
                        break;
                    case PIDs.ClearFaultResponse:
                        // Returns false even after storing the response byte, so this message is
                        // never recorded as the last one.
                        if (MIDData.Length > 1)
                            ClearFaultsResponse = MIDData[1];
                        return false;
                    // Also returns false, so it is not recorded as the last message.
                    case PIDs.FaultLamps:
                        byte FaultLamps = MIDData[0];
                        return false;
                    case PIDs.MultiSection:
                        // Returns false until the final section completes. After that, it returns
                        // whatever ProcessPid returns for the joined payload.
                        if (!Update_MSPID(MID, MIDData))
                            return (false);
                        break;
                }

                // Reached only on success, so these fields always describe an accepted message.
                J1708.PID = PID;
                J1708.MID = MID;
                J1708.MIDData = MIDData;
                return true;
            }
            catch
            {
                // Any exception, such as indexing into an empty payload, counts as a rejected
                // message.
                return (false);
            }
        }

        /// <summary>
        /// The low nibble of byte 1 is this section's zero-based index. Index 0 starts a new
        /// message, and any other index continues one. For example, 0x20 has low nibble 0, so it is
        /// a first section, and its high nibble 2 means three sections in all.
        /// </summary>
        private static bool Update_MSPID(MIDs MID, byte[] MIDData)
        {
            if (((MIDData[1] & 0x0F) + 1) == 1)
                return (Get_MSPID(MID, MIDData));
            else
                return (Get_MSPID_Data(MID, MIDData));
        }

        /// <summary>
        /// Layout of a first section: byte 0 is the carried PID, byte 1 holds the section nibbles,
        /// byte 2 is the total data length, and the data starts at byte 3. At least 4 bytes are
        /// required.
        /// </summary>
        private static bool Get_MSPID(MIDs Source, byte[] MIDData)
        {
            try
            {
                int Length = MIDData.Length;
                if (Length < 4)
                    return (false);

                PIDs PID = (PIDs)MIDData[0];
                if (!IsValidPID(PID))
                    return (false);

                // Any partial message from this source is discarded, so a new first section always
                // restarts reassembly.
                MSPID.RemovePackets(Source);

                MSPacket = MSPID.AddPacket(Source);
                MSPacket.PID = PID;
                // The count is the high nibble plus one; 0x20 gives 3.
                MSPacket.NofPackets = (byte)((MIDData[1] >> 4) + 1);
                MSPacket.DataLength = MIDData[2];
                MSPacket.ClearDataPackets();

                // This section is stored as number 1, so the next one expected is 2.
                int Index = 3;
                byte[] DataPacket = new byte[Length - Index];
                Array.Copy(MIDData, Index, DataPacket, 0, DataPacket.Length);
                MSPacket.AddDataPacket(1, DataPacket);
                MSPacket.NextPacketNo = 2;
                return (true);
            }
            catch (Exception Ex)
            {
                // Sends a notification with the fields and a hex dump of the payload, then rejects
                // the message.
                Email.SendNotification("J1708 Get_MSPID - Source=" + ((int)Source).ToString() +
                                        ", PID=" + MSPacket.PID.ToString() +
                                        ", NofPackets=" + MSPacket.NofPackets.ToString() +
                                        ", DataLength=" + MIDData.Length.ToString() +
                                        ", MIDData=" + Helper.BytesToHexString(MIDData),
                                        Ex,
                                        Helper.GetMethodTrace());
                return (false);
            }
        }

        /// <summary>
        /// Continuation sections carry the PID in byte 0, the section nibbles in byte 1, and data
        /// from byte 2. They are matched to the record begun by Get_MSPID for the same source.
        /// </summary>
        private static bool Get_MSPID_Data(MIDs Source, byte[] MIDData)
        {
            byte PacketNo = 0;

            try
            {
                MSPacket = MSPID.GetPacket(Source);
                // With no record, for example when the first section was missed, the section is
                // dropped.
                if (MSPacket == null)
                    return (false);

                PIDs PID = MSPacket.PID;

                // The low nibble plus one gives a 1-based number comparable to NextPacketNo. A
                // continuation is always at least 2.
                PacketNo = (byte)((MIDData[1] & 0x0F) + 1);
                // A section whose PID differs from the one the message started with is rejected.
                if (MIDData[0] != (byte)PID)
                    return (false);

                // When a section numbered as the last arrives after the expected number has
                // already passed the count, this branch only logs. It does not return, so the data
                // is still stored below under NextPacketNo.
                if (PacketNo == MSPacket.NofPackets && MSPacket.NextPacketNo > MSPacket.NofPackets)
                {
                    EventLog.LogMessage("J1708 Get_MSPID_Data - Ignoring Next Packet" +
                                            ", PID=" + PID.ToString() +
                                            ", Source=" + Source.ToString() +
                                            ", PacketNo=" + PacketNo.ToString() +
                                            ", NofPackets=" + MSPacket.NofPackets.ToString() +
                                            ", NextPacketNo=" + MSPacket.NextPacketNo.ToString(), false);
                }
                else
                {
                    // A number below the expected one is a repeat of a section already stored.
                    if (PacketNo < MSPacket.NextPacketNo)
                    {
                        EventLog.LogMessage("J1708 Get_MSPID_Data - Ignoring Duplicate Packet" +
                                             ", PID=" + PID.ToString() +
                                             ", Source=" + Source.ToString() +
                                             ", PacketNo=" + PacketNo.ToString() +
                                             ", NofPackets=" + MSPacket.NofPackets.ToString() +
                                             ", NextPacketNo=" + MSPacket.NextPacketNo.ToString(), false);
                        return (false);
                    }

                    // A skipped number, or one beyond the count, is rejected. The record is kept,
                    // so the expected section can still arrive later.
                    if (PacketNo != MSPacket.NextPacketNo || PacketNo > MSPacket.NofPackets)
                    {
                        EventLog.LogMessage("J1708 Get_MSPID_Data - Packet out of sequence" +
                                              ", PID=" + PID.ToString() +
                                              ", Source=" + Source.ToString() +
                                              ", PacketNo=" + PacketNo.ToString() +
                                              ", NofPackets=" + MSPacket.NofPackets.ToString() +
                                              ", NextPacketNo=" + MSPacket.NextPacketNo.ToString(), false);
                        return (false);
                    }
                }

                int Index = 2;
                byte[] DataPacket = new byte[MIDData.Length - Index];
                Array.Copy(MIDData, Index, DataPacket, 0, DataPacket.Length);
                // The underlying SortedList refuses a duplicate key, and the resulting exception
                // lands in the catch below.
                MSPacket.AddDataPacket(MSPacket.NextPacketNo, DataPacket);

                // Once every section is in, the joined buffer is cut to the declared length and
                // the record is removed. The payload then goes back through ProcessPid as the
                // carried PID. For example, with 3 sections and length 30, NextPacketNo becomes 4
                // after section 3, and the first 30 bytes are decoded.
                MSPacket.NextPacketNo++;
                if (MSPacket.NextPacketNo > MSPacket.NofPackets)
                {
                    // The joined buffer holds 239 bytes, so a declared length above 239 makes
                    // Array.Copy throw, and the catch rejects the message.
                    MIDData = new byte[MSPacket.DataLength];
                    Array.Copy(MSPacket.GetDataPackets(), MIDData, MIDData.Length);
                    MSPID.RemovePackets(Source);

                    return (ProcessPid(Source, PID, MIDData));
                }
                // Intermediate sections return false, so the multi-section message is not recorded
                // as the last one.
                return (false);
            }
            catch (Exception Ex)
            {
                Email.SendNotification("J1708 Get_MSPID_Data - Source=" + ((int)Source).ToString() +
                                        ", PID=" + MSPacket.PID.ToString() +
                                        ", PacketNo=" + PacketNo.ToString() +
                                        ", NofPackets=" + MSPacket.NofPackets.ToString() +
                                        ", DataLength=" + MIDData.Length.ToString() +
                                        ", MIDData=" + Helper.BytesToHexString(MIDData),
                                        Ex,
                                        Helper.GetMethodTrace());
                return (false);
            }
        }

        /// <summary>
        /// The first byte must equal the sending module. The remaining bytes go to that module's
        /// component record. Instruments, VehicleManagement, Body and Cab share the CabBody record;
        /// other modules, such as ClimateControl or DriverInfo, return false. An empty payload
        /// throws, and ProcessPid's catch handles it.
        /// </summary>
        private static bool UpdateComponentId(MIDs MID, byte[] MIDData)
        {
            MIDs Response = (MIDs)MIDData[0];
            int Index = 1;

            if (MID != Response)
            {
                EventLog.LogMessage("J1708 UpdateComponentId - Mismatched MIDs, Requested MID=" + MID.ToString() +
                                        ", Returned MID=" + ((byte)Response).ToString(), false);
                return false;
            }

            byte[] ComponentData = new byte[MIDData.Length - Index];
            Array.Copy(MIDData, Index, ComponentData, 0, ComponentData.Length);
            switch (MID)
            {
                case MIDs.Engine: Data.Engine.UpdateComponent(ComponentData); break;
                case MIDs.Transmission: Data.Transmission.UpdateComponent(ComponentData); break;
                case MIDs.Brakes: Data.Brakes.UpdateComponent(ComponentData); break;
                case MIDs.Instruments:
                case MIDs.VehicleManagement:
                case MIDs.Body:
                case MIDs.Cab: Data.CabBody.UpdateComponent(ComponentData); break;
                default: return false;
            }
            return true;

        }

        /// <summary>
        /// Each fault entry is an id byte, then a code byte, then an optional monitor-id byte.
        /// Index 1 means byte 0 may be a count. It is treated as one only when it equals the number
        /// of remaining bytes and the entries after it end exactly at the payload's end; otherwise
        /// parsing starts at byte 0. An empty payload clears this module's faults in J1708Filter.
        /// </summary>
        private static bool UpdateDiagnostics(MIDs MID, byte[] MIDData, byte Index)
        {
            int DataLength = MIDData.Length;

            try
            {
                if (DataLength > 0)
                {
                    if (Index == 1)
                    {
                        if (MIDData[0] != MIDData.Length - 1)
                            Index = 0;
                        else
                        {
                            // This pass only walks entry sizes. From each id position it steps
                            // over the code byte, and over the monitor byte when bit 0x80 is set.
                            // For example, [4, 0x10, 0x05, 0x20, 0x03] ends at index 5, the
                            // length, so parsing starts at 1. [0x10, 0x05] fails the count test
                            // and starts at 0.
                            while (Index < (DataLength - 1))
                            {
                                Index++;
                                byte V = MIDData[Index];
                                Index++;
                                bool Has_MonitorId = ((V & 0x80) != 0);
                                if (Has_MonitorId)
                                    Index++;
                            }
                            if (Index != (DataLength))
                                Index = 0;
                            else
                                Index = 1;
                        }
                    }

                    // Stops when fewer than two bytes remain, so a single trailing byte is
                    // ignored. A monitor byte missing at the end throws and yields false.
                    while (Index < (DataLength - 1))
                    {
                        int PID = (Int32)MIDData[Index];
                        Index++;
                        byte PIDData = MIDData[Index];
                        Index++;

                        // In the code byte, the low nibble is the FMI. Bit 0x10 sets Is_SID. Bit
                        // 0x20 clear sets Is_PID. Bit 0x40 clear marks the fault as current. Bit
                        // 0x80 means a monitor-id byte follows.
                        byte FMI = (byte)(PIDData & 0x0F);
                        bool Is_SID = (byte)(PIDData & 0x10) != 0;
                        bool Is_PID = (byte)(PIDData & 0x20) == 0;
                        bool CurrentFault = (byte)(PIDData & 0x40) == 0;
                        bool Has_MonitorId = (byte)(PIDData & 0x80) != 0;

                        // From any module other than the engine, a code with both flags set ends
                        // parsing and returns true, skipping the rest of the list.
                        if (Is_SID && Is_PID && MID != MIDs.Engine)
                            return true;

                        // For example, id 110 with code byte 0x03 has 0x20 clear, so it becomes
                        // 366 with FMI 3, current, and no monitor id.
                        if (Is_PID)
                            PID += 256;

                        byte MonitorId;
                        if (Has_MonitorId)
                        {
                            MonitorId = MIDData[Index];
                            Index++;
                        }
                        else
                            MonitorId = 0;

                        // Only codes accepted by J1708Filter.ValidFaultCode are stored, in
                        // ActiveFaults when current and in InActiveFaults otherwise.
                        if (J1708Filter.ValidFaultCode((int)MID, PID, FMI, MonitorId, Is_SID, Is_PID))
                        {
                            if (CurrentFault)
                                Data.ActiveFaults.Update((int)MID, PID, FMI, MonitorId, Is_SID, Is_PID);
                            else
                                Data.InActiveFaults.Update((int)MID, PID, FMI, MonitorId, Is_SID, Is_PID);
                        }
                    }
                }
                else
                    J1708Filter.ClearFaults(MID);
                return (true);
            }
            catch (Exception)
            {
            }
            return (false);
        }

        /// <summary>
        /// Empties both fault lists in Data, which requires Initialize to have created Data.
        /// </summary>
        public static void ClearFaults()
        {
            Data.ActiveFaults.Clear();
            Data.InActiveFaults.Clear();
        }

        /// <summary>
        /// Holds one reassembly record per source module. The dictionary is locked for each lookup
        /// or change, and each record locks its own section list.
        /// </summary>
        private class MSPIDs
        {
            public class Packets
            {
                /// <summary>
                /// PID, NofPackets and DataLength are set from the first section. NextPacketNo is
                /// the 1-based section number expected next.
                /// </summary>
                public PIDs PID;
                public byte NofPackets;
                public Int16 DataLength;
                public byte NextPacketNo;
                /// <summary>
                /// Kept sorted by section number, so GetDataPackets joins the sections in order.
                /// </summary>
                public SortedList<byte, byte[]> DataPackets = new SortedList<byte, byte[]>();

                public void ClearDataPackets()
                {
                    lock (DataPackets)
                    {
                        DataPackets.Clear();
                    }
                }

                public void AddDataPacket(byte PacketNo, byte[] DataPacket)
                {
                    lock (DataPackets)
                    {
                        DataPackets.Add(PacketNo, DataPacket);
                    }
                }

                /// <summary>
                /// Copies all sections end to end into a fixed 239-byte buffer; bytes past the data
                /// stay zero. If the sections exceed 239 bytes, Array.Copy throws. The caller keeps
                /// only the first DataLength bytes.
                /// </summary>
                public byte[] GetDataPackets()
                {
                    lock (DataPackets)
                    {
                        int Index = 0;
                        byte[] AllData = new byte[239];

                        foreach (byte[] Packet in DataPackets.Values)
                        {
                            Array.Copy(Packet, 0, AllData, Index, Packet.Length);
                            Index += Packet.Length;
                        }
                        return (AllData);
                    }
                }
            }

            public Dictionary<MIDs, Packets> SourcePackets;

            public MSPIDs()
            {
                SourcePackets = new Dictionary<MIDs, Packets>();
            }

            /// <summary>
            /// Always creates a fresh record, replacing any existing one for the source.
            /// </summary>
            public Packets AddPacket(MIDs Source)
            {
                lock (SourcePackets)
                {
                    Packets Packets = new Packets();
                    if (SourcePackets.ContainsKey(Source))
                        SourcePackets[Source] = Packets;
                    else
                        SourcePackets.Add(Source, Packets);
                    return (SourcePackets[Source]);
                }
            }

            /// <summary>
            /// Returns null when the source has no reassembly in progress.
            /// </summary>
            public Packets GetPacket(MIDs Source)
            {
                lock (SourcePackets)
                {
                    if (SourcePackets.ContainsKey(Source))
                        return (SourcePackets[Source]);
                    else
                        return null;
                }
            }

            /// <summary>
            /// Removing a source that has no record does nothing.
            /// </summary>
            public void RemovePackets(MIDs Source)
            {
                lock (SourcePackets)
                {
                    SourcePackets.Remove(Source);
                }
            }
        }

        /// <summary>
        /// The code character byte of a ClearFault (PID 195) request and its response: the low
        /// nibble is the FMI, CodeStateSID marks a SID, CodeStateMS a standard (not expanded) code,
        /// and the top two bits say what to do: EnableReset clears the count of the given code,
        /// ClearFault clears every code of the module.
        /// </summary>
        public enum FaultActions
        {
            ResetState = 0x00,
            CodeStateSID = 0x10,
            CodeStateMS = 0x20,
            EnableReset = 0x40,
            ClearFault = 0x80,
        }

        /// <summary>
        /// Values are the module bytes seen on the bus. Cab and AfterTreatment share -1, which no
        /// received byte can equal.
        /// </summary>
        public enum MIDs
        {
            Global = 0x00,
            Engine = 0x80,
            Transmission = 0x82,
            Brakes = 0x88,
            Instruments = 0x8C,
            VehicleManagement = 0x8E,
            ClimateControl = 0x92,
            DriverInfo = 0xAB,
            ELD = 0xB3,
            FennoVan = 0xB4,
            Body = 0xF9,
            Cab = -1,
            AfterTreatment = -1,
            Simulator = 0xFE,
            NoECU = 0xFC,
        }

        /// <summary>
        /// Values are bus PID numbers. ExtendedBoost (439) lies above the byte range, so it is
        /// never produced by casting one received byte, as Get_MSPID does.
        /// </summary>
        public enum PIDs
        {
            Ping = 0x01,

            FanSpeed = 26,

            CruiseSwitches = 41,
            FaultLamps = 0x2C, //44
            ThrottlePos = 51,
            EngineTorque = 68,
            ParkingBrake = 70,
            MaxSpeed = 0x4A, //74
            Speed = 84,
            CruiseControl = 85,
            CruiseSetSpeed = 86,
            AccPedPos = 91,
            ActualTorque = 0x5D,    //93
            FuelPressure = 94,
            EngineLoad = 92,
            FuelLevel = 96,
            OilPressure = 100,
            CrankcasePressure = 101,
            IntakePressure = 102,
            IntakeTemp = 105,
            BarPressure = 108,
            CoolantPressure = 109,
            CoolantTemp = 110,
            CoolantLevel = 111,

            BrakeAppPressure = 0x74,
            BrakePrimaryPressure = 0x75,
            BrakeSecondaryPressure = 0x76,
            RetarderTemp = 120,
            RetarderStatus = 121,
            RetarderPercent = 122,

            TransSelectedGear = 0xA2,
            TransCurrentGear = 0xA3,

            Charging = 168,
            AmbientAirTemp = 171,
            AirInputTemp = 172,
            ExhaustTemp = 173,
            OilTemp = 175,
            TransTemp = 177,
            FuelRate = 183,
            InstFuelEcon = 184,
            AvgFuelEcon = 185,

            RPM = 0xBE, //190
            MultiSection = 0xC0,
            Diagnostics = 0xC2,
            ClearFault = 0xC3,
            ClearFaultResponse = 0xC4,

            SoftwareId = 234,
            IdleHours = 235,
            IdleFuelUsed = 236,
            VIN = 237,

            ComponentId = 243,

            Distance = 245,
            TotalHours = 247,
            FuelUsed = 250,

            Propietary = 0xFE,  //254
            Extension = 0xFF,   //255
            ExtendedBoost = 439,

            GlobalRequest = 0x00,
            SpecificRequest = 0x80,
            NoECU = 0xFF,
        }
    }
}
