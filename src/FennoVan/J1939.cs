/*
 * Holds the app's static J1939 state: PGN and address numbers, PGN lists that other code consults,
 * tables linking each data PID to a PGN and to the source addresses it is accepted from, and a
 * registry of user PGNs with their latest payloads. Initialize must run once App.Settings is
 * loaded, because InitializePGNs reads MaxTorque from it. Until then the PGN lists, PidPGNs and
 * PidSources stay null and Data is unset. The user PGN methods coordinate through two static flags
 * and spin in 1 ms sleeps while the other kind of change is running. CleanPGNs and Initialize both
 * empty SourcePGNs.
 */
using System.Collections.Generic;
using System;

namespace FennoVan {

    public class J1939 {

        /// <summary>
        /// The app's own address on the bus, taken from Sources.FennoVan (43).
        /// </summary>
        public const byte DefaultSource = (byte)Sources.FennoVan;
        /// <summary>
        /// Built by InitializePGNs and null before it runs; a PID with no entries there resolves to
        /// the Global source.
        /// </summary>
        public static PIDSources PidSources;
        /// <summary>
        /// Transport protocol connection-management control bytes: CTS is clear-to-send and EOM is
        /// the end-of-message acknowledgement.
        /// </summary>
        public const byte CTS = 0x11;
        public const byte EOM = 0x13;
        /// <summary>
        /// A control byte of 0xFF aborts a transport session.
        /// </summary>
        public const byte Abort = 0xFF;

        public enum PGNs {
            /// <summary>
            /// The transport PGNs carry the destination address in their low byte. TP_CM 60416 is
            /// 0xEC00, TP_CM_BAM 60671 is 0xECFF (global address 255), and TP_CM_RTS 60459 is
            /// 0xEC2B (address 43, the app's own).
            /// </summary>
            TP_CM = 60416,
            TP_CM_BAM = 60671,
            TP_CM_RTS = 60459,
            /// <summary>
            /// Same pattern for data transfer: 60160 is 0xEB00, 60415 is 0xEBFF for broadcast, and
            /// 60203 is 0xEB2B for packets addressed to this app.
            /// </summary>
            TP_DT = 60160,
            TP_DT_BAM = 60415,
            TP_DT_RTS = 60203,
            TripReset = 56832,
            CabMessage = 57344,
            /// <summary>
            /// 59904 is 0xEA00; like the transport PGNs, the low byte is left free for a
            /// destination address.
            /// </summary>
            Request = 59904,
            ERC1 = 61440,
            ETC1 = 61442,
            EEC2 = 61443,
            EEC1 = 61444,
            ETC2 = 61445,
            HiResFuelConsumption = 64777,
            ExhaustBrake = 64739,
            DPFSootAsh = 64891,
            J2012DTC = 64906,
            DPFPressure = 64908,
            AfterTreatmentInfo = 64920,
            AfterTreatmentDef = 64923,
            AfterTreatmentAir = 64927,
            AfterTreatmentFuel = 64929,
            DPFExhaustTemp = 64948,
            DEFTank = 65110,
            AirPressure = 65198,
            GaseousFuelConsumption = 65199,
            FuelInformation = 65203,
            FanDrive = 65213,
            HiResVehicleDist = 65217,
            DM1 = 65226,
            DM2 = 65227,
            DM3 = 65228,
            DM4 = 65229,
            DM5 = 65230,
            DM6 = 65231,
            DM11 = 65235,
            DM12 = 65236,
            DM13 = 57343,
            DM24 = 64950,
            DM25 = 64951,
            SoftwareId = 65242,
            IdleOperation = 65244,
            VehicleDist = 65248,
            RetarderConfig = 65249,
            EngineConfig = 65251,
            EngineHoursRevolutions = 65253,
            FuelConsumption = 65257,
            ComponentId = 65259,
            VehicleId = 65260,
            CruiseControlSpeedSetup = 65261,
            EngineTemp = 65262,
            EngineFluidLevPres = 65263,
            PowerTakeOff = 65264,
            CruiseControlVehSpeed = 65265,
            FuelEconomy = 65266,
            GPSCoordinates = 65267,
            TPMS = 65268,
            AmbientConditions = 65269,
            InletExhaustCond = 65270,
            VehicleElectricalPower = 65271,
            TransmissionFluids = 65272,
            Brakes = 65274,
            RetarderFluids = 65275,
            DashDisplay = 65276,
            NonStandard = 65534,
            /// <summary>
            /// Ping and NoECU share 65535, so a value of either compares equal to both and cannot
            /// be told apart.
            /// </summary>
            Ping = 65535,
            NoECU = 65535,
            End = 0
        }

        /// <summary>
        /// An alias with the value 65265, so it compares equal to PGNs.CruiseControlVehSpeed.
        /// </summary>
        public const PGNs CANAvailablePGN = PGNs.CruiseControlVehSpeed;

        public enum RequestedTypes : byte {
            Normal = 0,
            RTS = 1,
            BAM = 2
        }
        /// <summary>
        /// One-byte bus addresses. Global (255) also serves as a wildcard in the user PGN lookups
        /// and as the fallback source in PIDSources.
        /// </summary>
        public enum Sources : byte {
            Engine = 0,
            Engine2 = 1,
            Transmission = 3,
            Brakes = 11,
            Retarder = 15,
            CruiseControl = 17,
            Instruments = 23,
            ClimateControl = 25,
            Body = 33,
            FennoVan = 43,
            Cab = 49,
            TPMS = 51,
            Exhaust = 61,
            AfterTreatment = 85,
            TPMSTrailer = 128,
            NoECU = 252,
            FlashTester = 253,
            Simulator = 254,
            Global = 255
        }

        /// <summary>
        /// PerformancePGNs1 and PerformancePGNs2 are built by InitializePGNs; reading them before
        /// Initialize gives null.
        /// </summary>
        public static List<PGNs> PerformancePGNs1;

        public static List<PGNs> PerformancePGNs2;

        /// <summary>
        /// Many-to-one: several PIDs read from the same PGN, for example RPM, EngineTorque and
        /// TorqueMode all map to EEC1.
        /// </summary>
        public static Dictionary<BFPIDs, PGNs> PidPGNs;

        /// <summary>
        /// These four lists are null until InitializePGNs; RTSPGNs, OnRequestPGNs and BAMFilterPGNs
        /// also gain EngineConfig when MaxTorque is 0.
        /// </summary>
        public static List<PGNs> OnRequestPGNs;
        public static List<PGNs> RTSPGNs;
        public static List<PGNs> BAMPGNs;
        public static List<PGNs> BAMFilterPGNs;
        /// <summary>
        /// Empty until InitializePGNs fills it with Exhaust (61) and Retarder (15).
        /// </summary>
        public static byte[] BAMFilterSources = new byte[0];
        /// <summary>
        /// Starts empty and is emptied again by Initialize and CleanPGNs.
        /// </summary>
        public static SourcePGN[] SourcePGNs = new SourcePGN[0];

        public static List<J1708.PIDs> DataPGNs = new List<J1708.PIDs>();

        public const int DefaultPriority = 6;
        public static uint ArbId;
        public static byte RequestedPGNs;

        /// <summary>
        /// Starts at NoECU (252) rather than a real address.
        /// </summary>
        public static Sources Source = Sources.NoECU;
        public static PGNs PGN;
        public static byte[] PGNData = new byte[0];
        public static VehicleData Data;

        /// <summary>
        /// A user-registered (source, PGN) pair with the priority and payload most recently stored
        /// for it by AddUserPGNData.
        /// </summary>
        public class UserPGN {
            public Sources Source;
            public PGNs PGN;
            public byte Priority;
            public byte[] Data;
            public UserPGN(Sources Source, PGNs PGN) {
                this.Source = Source;
                this.PGN = PGN;
                // A new entry holds 8 zero bytes, one CAN frame of data, until AddUserPGNData
                // replaces it.
                Data = new byte[8];
            }
        }
        /// <summary>
        /// Never resized in place: add and remove build a new array and reassign this field.
        /// </summary>
        public static UserPGN[] UserPGNs = new UserPGN[0];
        /// <summary>
        /// Busy flags checked by the other user PGN methods, which sleep 1 ms per loop until the
        /// flag they wait on clears.
        /// </summary>
        private static bool IsAddingUserPGN;
        private static bool IsRemovingingUserPGN;

        /// <summary>
        /// Reports true when App.Settings is null, so the bus is treated as ignored before settings
        /// load.
        /// </summary>
        public static bool IgnoreBus {
            get {
                if (App.Settings == null) {
                    return true;
                } else {
                    return App.Settings.Data.IgnoreJ1939;
                }
            }
            // Requires App.Settings to be set. It writes and flags settings as updated only on a
            // real change, so setting the current value causes no save.
            set {
                if (value != App.Settings.Data.IgnoreJ1939) {
                    App.Settings.Data.IgnoreJ1939 = value;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Appends a (Source, PGN) pair once; a pair already present is left as it is and nothing
        /// happens.
        /// </summary>
        public static void AddUserPGN(Sources Source, PGNs PGN) {
            while (IsRemovingingUserPGN) { Helper.Sleep(1); }

            // Matching here is exact, so Global is not a wildcard: (Global, DM1) and (Engine, DM1)
            // can both be registered.
            foreach (var s in UserPGNs) {
                if (s.Source == Source && s.PGN == PGN) {
                    return;
                }
            }

            // Readers in AddUserPGNData and GetUserPGNData wait while this flag is set; removals
            // wait too.
            IsAddingUserPGN = true;
            int size = UserPGNs.Length + 1;
            UserPGN[] temp = new UserPGN[size];
            
            Array.Copy(UserPGNs, temp, UserPGNs.Length);
            temp[UserPGNs.Length] = new UserPGN(Source, PGN);

            // The field is first set to a fresh array of nulls, then filled from temp.
            UserPGNs = new UserPGN[size];
            Array.Copy(temp, UserPGNs, size);
            IsAddingUserPGN = false;
        }

        /// <summary>
        /// Waits for any add to finish, then drops every entry at once.
        /// </summary>
        public static void RemoveAllUserPGNs() {
            while (IsAddingUserPGN) { Helper.Sleep(1); }
            IsRemovingingUserPGN = true;
            UserPGNs = new UserPGN[0];
            IsRemovingingUserPGN = false;
        }

        /// <summary>
        /// Deletes the first entry whose Source and PGN both match exactly; if none matches, it
        /// returns with the array unchanged.
        /// </summary>
        public static void RemoveUserPGN(Sources Source, PGNs PGN) {
            while (IsAddingUserPGN) { Helper.Sleep(1); }
            // The removing flag doubles as the found marker: it is cleared during the search and
            // set only once a match is found, so readers are blocked only for the actual rebuild.
            IsRemovingingUserPGN = false;
            int fi = -1;
            for (fi = 0; fi < UserPGNs.Length; fi++) {
                if (UserPGNs[fi].Source == Source && UserPGNs[fi].PGN == PGN) {
                    IsRemovingingUserPGN = true;
                    break;
                }
            }
            // After a full loop without a match, fi equals the length, so returning here keeps
            // that out-of-range index from being used.
            if (!IsRemovingingUserPGN) {
                return;
            }

            // Example: with 4 entries and a match at fi 1, size is 3. Entry 0 is copied, then
            // entries 2 and 3 go to positions 1 and 2. The first two branches are the cases where
            // one of those copies would be empty.
            int size = UserPGNs.Length - 1;
            UserPGN[] temp = new UserPGN[size];
            if (fi == 0) {
                Array.Copy(UserPGNs, 1, temp, 0, size);
            } else if (fi == size) {
                Array.Copy(UserPGNs, 0, temp, 0, size);
            } else {
                Array.Copy(UserPGNs, 0, temp, 0, fi);
                Array.Copy(UserPGNs, fi + 1, temp, fi, size - fi);
            }

            // The removing flag is cleared only on this path; the early return above leaves it
            // false already.
            UserPGNs = new UserPGN[size];
            Array.Copy(temp, UserPGNs, size);
            IsRemovingingUserPGN = false;
        }

        /// <summary>
        /// Stores the payload on the first registered entry whose PGN matches and whose source is
        /// either PGNSource or Global. It returns false and registers nothing when no such entry
        /// exists.
        /// </summary>
        public static bool AddUserPGNData(Sources PGNSource, PGNs PGN, byte Priority, byte[] PGNData) {
            while (IsAddingUserPGN || IsRemovingingUserPGN) { Helper.Sleep(1); }
            foreach (var u in UserPGNs) {
                // Because Global entries match any source, data from any sender updates a (Global,
                // PGN) registration.
                if (u.Source == PGNSource || u.Source == Sources.Global) {
                    if (u.PGN == PGN) {
                        u.Priority = Priority;
                        // Keeps a reference to the caller's array, so later changes to that array
                        // show up in GetUserPGNData.
                        u.Data = PGNData;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Passing Global means only entries registered with Global can match, since both halves of
        /// the source test then check for Global.
        /// </summary>
        public static byte[] GetUserPGNData(PGNs PGN) {
            return GetUserPGNData(Sources.Global, PGN);
        }
        /// <summary>
        /// Returns the Data reference of the first matching entry, under the same source-or-Global
        /// rule as AddUserPGNData.
        /// </summary>
        public static byte[] GetUserPGNData(Sources PGNSource, PGNs PGN) {
            while (IsAddingUserPGN || IsRemovingingUserPGN) { Helper.Sleep(1); }
            foreach (var u in UserPGNs) {
                if (u.Source == PGNSource || u.Source == Sources.Global) {
                    if (u.PGN == PGN) {
                        return u.Data;
                    }
                }
            }
            // An unregistered PGN yields a fresh 8-byte zero array rather than null.
            return new byte[8];
        }

        /// <summary>
        /// Order matters: the transport records are cleared, then the PGN tables are rebuilt, then
        /// Data gets a new VehicleData, so older state is lost.
        /// </summary>
        public static void Initialize() {
            SourcePGNs = new SourcePGN[0];
            InitializePGNs();
            Data = new VehicleData();
        }

        /// <summary>
        /// Rebuilds every list and table from scratch, so calling it again discards any entries
        /// other code added since the last call.
        /// </summary>
        private static void InitializePGNs() {
            OnRequestPGNs = new List<PGNs> { PGNs.DM2, PGNs.DM4, PGNs.J2012DTC, 
                PGNs.VehicleId, PGNs.ComponentId, PGNs.SoftwareId, PGNs.AfterTreatmentInfo,
                PGNs.GaseousFuelConsumption, PGNs.FuelInformation,
                PGNs.IdleOperation, PGNs.EngineHoursRevolutions, PGNs.CruiseControlSpeedSetup, 
                PGNs.FuelConsumption
            };

            BAMFilterPGNs = new List<PGNs> { PGNs.DM1, PGNs.DM2, PGNs.DM4, 
                PGNs.J2012DTC
            };

            // These two addresses are the only entries; the array is sized exactly to them.
            BAMFilterSources = new byte[2];
            BAMFilterSources[0] = (byte)Sources.Exhaust;
            BAMFilterSources[1] = (byte)Sources.Retarder;

            BAMPGNs = new List<PGNs> { PGNs.DM1 };

            RTSPGNs = new List<PGNs> { PGNs.DM2, PGNs.DM4, PGNs.J2012DTC,
                PGNs.VehicleId, PGNs.ComponentId, PGNs.SoftwareId, PGNs.AfterTreatmentInfo
            };
            // With no configured maximum torque (0), EngineConfig is added to three lists, so the
            // value can be obtained from the bus.
            if (App.Settings.Data.MaxTorque == 0) {
                RTSPGNs.Add(PGNs.EngineConfig);
                OnRequestPGNs.Add(PGNs.EngineConfig);
                BAMFilterPGNs.Add(PGNs.EngineConfig);
            }

            PerformancePGNs1 = new List<PGNs> {
                PGNs.ERC1, PGNs.ETC1, PGNs.ETC2, PGNs.EEC1,
                PGNs.EEC2, PGNs.VehicleDist, PGNs.CruiseControlVehSpeed,
                PGNs.FuelEconomy, PGNs.ExhaustBrake, PGNs.PowerTakeOff
            };

            PerformancePGNs2 = new List<PGNs> {
                PGNs.InletExhaustCond, PGNs.EngineFluidLevPres, PGNs.DPFPressure,
                PGNs.DPFExhaustTemp, PGNs.AfterTreatmentFuel
            };

            // Each PID may appear only once as a key: the collection initializer calls Add, which
            // throws ArgumentException on a repeated key.
            PidPGNs = new Dictionary<BFPIDs, PGNs> {
                { BFPIDs.RetarderTemp, PGNs.RetarderFluids },
                { BFPIDs.RetarderPercent, PGNs.ERC1 },
                { BFPIDs.Transmission1, PGNs.ETC1 },
                { BFPIDs.Transmission2, PGNs.ETC2 },
                { BFPIDs.ClutchTemp, PGNs.ETC1 },
                { BFPIDs.ClutchSwitch, PGNs.CruiseControlVehSpeed },
                { BFPIDs.Selectspeed, PGNs.EEC1 },
                { BFPIDs.RPM, PGNs.EEC1 } ,
                { BFPIDs.EngineTorque, PGNs.EEC1 },
                { BFPIDs.DriverTorque, PGNs.EEC1 },
                { BFPIDs.TorqueMode, PGNs.EEC1 },
                { BFPIDs.PctLoad, PGNs.EEC2 },
                { BFPIDs.Throttle, PGNs.EEC2 },
                { BFPIDs.MaxTorque, PGNs.EngineConfig },
                { BFPIDs.CurrentGear, PGNs.EEC2 },
                { BFPIDs.RequestedGear, PGNs.EEC2 },
                { BFPIDs.Distance, PGNs.VehicleDist },
                { BFPIDs.Odometer, PGNs.HiResVehicleDist },
                { BFPIDs.HiResDistance, PGNs.HiResVehicleDist },
                { BFPIDs.IdleHours, PGNs.IdleOperation },
                { BFPIDs.IdleFuelUsed, PGNs.IdleOperation },
                { BFPIDs.TotalHours, PGNs.EngineHoursRevolutions },
                { BFPIDs.FuelUsed, PGNs.FuelConsumption },
                { BFPIDs.HiResFuelUsed, PGNs.HiResFuelConsumption },
                { BFPIDs.GaseousFuelUsed, PGNs.GaseousFuelConsumption },
                { BFPIDs.CoolantLevel, PGNs.EngineFluidLevPres },
                { BFPIDs.CoolantTemp, PGNs.EngineTemp },
                { BFPIDs.RetLevel, PGNs.RetarderFluids },
                { BFPIDs.EngOilLevel, PGNs.EngineFluidLevPres },
                { BFPIDs.FuelLevel, PGNs.DashDisplay },
                { BFPIDs.OilTemp, PGNs.EngineTemp },
                { BFPIDs.OilPressure, PGNs.EngineFluidLevPres },
                { BFPIDs.FuelPressure, PGNs.EngineFluidLevPres },
                { BFPIDs.CoolantPressure, PGNs.EngineFluidLevPres },
                { BFPIDs.IntakePressure, PGNs.InletExhaustCond },
                { BFPIDs.DesiredRPM, PGNs.CruiseControlVehSpeed },
                { BFPIDs.ResumeRPM, PGNs.CruiseControlVehSpeed },
                { BFPIDs.Speed, PGNs.CruiseControlVehSpeed },
                { BFPIDs.CruiseControl, PGNs.CruiseControlVehSpeed },
                { BFPIDs.BrakeSwitch, PGNs.CruiseControlVehSpeed },
                { BFPIDs.ParkingBrake, PGNs.CruiseControlVehSpeed },
                { BFPIDs.CCSet, PGNs.CruiseControlVehSpeed },
                { BFPIDs.CCEnabled, PGNs.CruiseControlVehSpeed },
                { BFPIDs.SetRPM, PGNs.CruiseControlSpeedSetup },
                { BFPIDs.MaxSpeed, PGNs.CruiseControlSpeedSetup },
                { BFPIDs.FanState, PGNs.FanDrive },
                { BFPIDs.FanSpeed, PGNs.FanDrive },
                { BFPIDs.InstFuelEcon, PGNs.FuelEconomy },
                { BFPIDs.FuelRate, PGNs.FuelEconomy },
                { BFPIDs.LPH, PGNs.FuelEconomy },
                { BFPIDs.AvgFuelEcon, PGNs.FuelEconomy },
                { BFPIDs.ThrottlePos, PGNs.FuelEconomy },
                { BFPIDs.AmbientAirTemp, PGNs.AmbientConditions },
                { BFPIDs.BarPressure, PGNs.AmbientConditions },
                { BFPIDs.IntakeTemp, PGNs.InletExhaustCond },
                { BFPIDs.IntakeVisDiff, PGNs.InletExhaustCond },
                { BFPIDs.ExhaustTemp, PGNs.InletExhaustCond },
                { BFPIDs.CrankcasePressure, PGNs.EngineFluidLevPres },
                { BFPIDs.BatteryVoltage, PGNs.VehicleElectricalPower },
                { BFPIDs.CabPassMessages, PGNs.CabMessage },
                { BFPIDs.CabWarningMessages, PGNs.CabMessage },
                { BFPIDs.DisplayLightFlash, PGNs.DashDisplay },
                { BFPIDs.WaitToStart, PGNs.DashDisplay },
                { BFPIDs.IntakeHeaterCtrl, PGNs.DashDisplay },
                { BFPIDs.TransTemp, PGNs.TransmissionFluids },
                { BFPIDs.BrakeAirPressure, PGNs.Brakes },
                { BFPIDs.ExhaustBrake, PGNs.ExhaustBrake },
                { BFPIDs.TirePressure, PGNs.TPMS },
                { BFPIDs.TrailerPressure, PGNs.TPMS },
                { BFPIDs.PTOInfo, PGNs.PowerTakeOff },
                { BFPIDs.AfterTreatmentFuel, PGNs.AfterTreatmentFuel },
                { BFPIDs.RegenState, PGNs.AfterTreatmentFuel },
                { BFPIDs.DefTemp, PGNs.DEFTank },
                { BFPIDs.DefLevel, PGNs.DEFTank },
                { BFPIDs.DefTempCtrl, PGNs.AfterTreatmentDef },
                { BFPIDs.DefConcentration, PGNs.AfterTreatmentDef },
                { BFPIDs.AfterTreatmentInfo, PGNs.AfterTreatmentInfo },
                { BFPIDs.DPFDist, PGNs.AfterTreatmentInfo },
                { BFPIDs.DefUsed, PGNs.AfterTreatmentInfo },
                { BFPIDs.DPFSootAsh, PGNs.DPFSootAsh },
                { BFPIDs.DPFPressureLoRes, PGNs.InletExhaustCond },
                { BFPIDs.DPFPressureHiRes, PGNs.DPFPressure },
                {BFPIDs.DPFExhaustTemp, PGNs.DPFExhaustTemp },
                {BFPIDs.DPFIntakeTemp, PGNs.DPFExhaustTemp },
                {BFPIDs.RegenStatus, PGNs.DPFExhaustTemp },
                {BFPIDs.EngineId, PGNs.ComponentId},
                {BFPIDs.VehicleId, PGNs.ComponentId},
                {BFPIDs.TransId, PGNs.ComponentId},
                {BFPIDs.BrakesId, PGNs.ComponentId},
                {BFPIDs.EngineSoftwareId, PGNs.SoftwareId},
                {BFPIDs.VehicleSoftwareId, PGNs.SoftwareId},
                {BFPIDs.TransSoftwareId, PGNs.SoftwareId},
                {BFPIDs.BrakesSoftwareId, PGNs.SoftwareId},
                {BFPIDs.VIN, PGNs.VehicleId},
                {BFPIDs.EngineVIN, PGNs.VehicleId},
                {BFPIDs.CabBodyVIN, PGNs.VehicleId},
                {BFPIDs.ActiveFaults, PGNs.DM1},
                {BFPIDs.InActiveFaults, PGNs.DM2},
                {BFPIDs.FreezeFrames, PGNs.DM4 },
                            };

            // Unlike PidPGNs, a PID may be added with several sources, and the order of Add calls
            // is the order Sources returns.
            PidSources = new PIDSources();
            PidSources.Add(BFPIDs.TirePressure, Sources.TPMS);
            PidSources.Add(BFPIDs.TrailerPressure, Sources.Global);
            PidSources.Add(BFPIDs.TotalHours, Sources.Engine);
            PidSources.Add(BFPIDs.IdleHours, Sources.Engine);
            PidSources.Add(BFPIDs.FuelUsed, Sources.Engine);
            PidSources.Add(BFPIDs.IdleFuelUsed, Sources.Engine);
            PidSources.Add(BFPIDs.EngineId, Sources.Engine);
            // VehicleId is accepted from three addresses: Cab, Body and Instruments.
            PidSources.Add(BFPIDs.VehicleId, Sources.Cab);
            PidSources.Add(BFPIDs.VehicleId, Sources.Body);
            PidSources.Add(BFPIDs.VehicleId, Sources.Instruments);
            PidSources.Add(BFPIDs.TransId, Sources.Transmission);
            PidSources.Add(BFPIDs.BrakesId, Sources.Brakes);
            PidSources.Add(BFPIDs.EngineSoftwareId, Sources.Engine);
            PidSources.Add(BFPIDs.VehicleSoftwareId, Sources.Cab);
            PidSources.Add(BFPIDs.VehicleSoftwareId, Sources.Body);
            PidSources.Add(BFPIDs.VehicleSoftwareId, Sources.Instruments);
            PidSources.Add(BFPIDs.TransSoftwareId, Sources.Transmission);
            PidSources.Add(BFPIDs.BrakesSoftwareId, Sources.Brakes);
            PidSources.Add(BFPIDs.VIN, Sources.Engine);
            PidSources.Add(BFPIDs.VIN, Sources.Cab);
            PidSources.Add(BFPIDs.VIN, Sources.Body);
            PidSources.Add(BFPIDs.VIN, Sources.Instruments);
            PidSources.Add(BFPIDs.EngineVIN, Sources.Engine);
            PidSources.Add(BFPIDs.CabBodyVIN, Sources.Cab);
            PidSources.Add(BFPIDs.CabBodyVIN, Sources.Body);
            PidSources.Add(BFPIDs.CabBodyVIN, Sources.Instruments);

            // J2012Faults has no entry in PidPGNs, but it does have six accepted sources here.
            PidSources.Add(BFPIDs.J2012Faults, Sources.Engine);
            PidSources.Add(BFPIDs.J2012Faults, Sources.Cab);
            PidSources.Add(BFPIDs.J2012Faults, Sources.Body);
            PidSources.Add(BFPIDs.J2012Faults, Sources.Instruments);
            PidSources.Add(BFPIDs.J2012Faults, Sources.Transmission);
            PidSources.Add(BFPIDs.J2012Faults, Sources.Brakes);
        }
        /// <summary>
        /// One (PID, source) pairing; PIDSources keeps duplicates if the same pair is added twice.
        /// </summary>
        public class PIDSource {
            public BFPIDs PID;
            public Sources Source;
            public PIDSource(BFPIDs Pid, Sources Source) {
                PID = Pid;
                this.Source = Source;
            }
        }

        /// <summary>
        /// A list of PID-to-source pairs that falls back to a one-item list holding Global for any
        /// PID with no pairs.
        /// </summary>
        public class PIDSources {
            List<PIDSource> PidSources;
            List<Sources> DefaultSource;
            public PIDSources() {
                PidSources = new List<PIDSource>();
                DefaultSource = new List<Sources> { J1939.Sources.Global };
            }
            public void Add(BFPIDs Pid, J1939.Sources Source) {
                PidSources.Add(new PIDSource(Pid, Source));
            }
            /// <summary>
            /// Removes only the first matching pair, so a duplicated pair needs one call per copy.
            /// </summary>
            public void Remove(BFPIDs Pid, J1939.Sources Source) {
                foreach (PIDSource p in PidSources) {
                    if (p.PID == Pid && p.Source == Source) {
                        PidSources.Remove(p);
                        // Leaving the loop right after the removal avoids continuing to enumerate
                        // a list that has just changed, which would throw.
                        break;
                    }
                }
            }

            /// <summary>
            /// Collects every source paired with Pid, in insertion order. Example: VIN gives
            /// Engine, Cab, Body, Instruments.
            /// </summary>
            public List<J1939.Sources> Sources(BFPIDs Pid) {
                List<J1939.Sources> S = new List<J1939.Sources>();
                foreach (PIDSource p in PidSources) {
                    if (p.PID == Pid) {
                        S.Add(p.Source);
                    }
                }
                // The fallback is the shared DefaultSource list, not a copy, so a caller that
                // changes it changes the result for every unmatched PID.
                if (S.Count == 0) {
                    return DefaultSource;
                } else {
                    return S;
                }
            }
        }

        /// <summary>
        /// One record in SourcePGNs. Every counter starts at zero, Received starts false and
        /// MessageData starts empty, so a new record holds no payload.
        /// </summary>
        public class SourcePGN {
            public int PGN = 0;
            public byte Source = 0;
            public byte PacketNo = 0;
            public byte NofPackets = 0;
            public int DataLength = 0;
            public bool Received;
            public byte[] MessageData = new byte[0];
        }

        /// <summary>
        /// Drops every SourcePGN record but leaves the PGN tables, user PGNs and Data untouched,
        /// unlike Initialize.
        /// </summary>
        public static void CleanPGNs() {
            SourcePGNs = new SourcePGN[0];
        }

    }
}
