/*
 * Records a vehicle trip by capturing cumulative vehicle counters (odometer, fuel, idle fuel, DEF,
 * total and idle hours) and a location at start and at end into a TripData object, which is saved
 * as one file per trip under a Trips folder. While a trip is started, figures such as distance,
 * fuel used and economy are the current vehicle counters minus the start snapshot; once it has
 * ended they are end minus start. Whether a trip is started or ended depends only on StartDate and
 * EndDate. Demo mode substitutes fixed demo amounts. Loading any trip replaces Data, so the CSV
 * export reloads every trip in turn and then reloads the trip being emailed.
 */
using Microsoft.Maui.Controls;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Syncfusion.Licensing;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Graphics;
using System.Xml.Serialization;
using System.Reflection;

namespace FennoVan
{
    public class Trip
    {
        /// <summary>
        /// Holds everything saved for one trip through Helper.SaveSerializedFile and read back by
        /// Helper.GetSerializedData. Its counters start at App.ID.NotSet, which the calculations
        /// below treat as "never captured" and pass through rather than subtract.
        /// </summary>
        public class TripData
        {
            public bool IsDemoTrip = false;
            public bool IsSideTrip = false;
            /// <summary>
            /// Real and demo non-engine fuel are kept in separate fields, so a value set in demo
            /// mode doesn't overwrite the real one. Both fields are stored, and the
            /// NonEngineFuelUsed property chooses between them.
            /// </summary>
            public double NonEngineFuelUsedReal = 0;
            public double NonEngineFuelUsedDemo = 0;

            /// <summary>
            /// Holds Helper.GetHomeTime() ticks or demo ticks. Zero means not started; IsStarted,
            /// IsEnded and IsNew are derived only from this field and EndDate.
            /// </summary>
            public long StartDate = 0;
            /// <summary>
            /// When true, IgnoreGPSStartLocation is true, so StartTrip and StartDemoTrip leave a
            /// location the user entered untouched.
            /// </summary>
            public bool IsUserStartLocation = false;
            public double StartLatitude = 0;
            public double StartLongitude = 0;

            public long EndDate = 0;
            public bool IsUserEndLocation = false;
            public double EndLatitude = 0;
            public double EndLongitude = 0;

            /// <summary>
            /// Chooses the field by App.Settings.Data.IsDemoMode, while most other demo checks in
            /// this class read App.IsDemoMode. A trip saved in one mode shows the other mode's
            /// field after the mode changes.
            /// </summary>
            public double NonEngineFuelUsed
            {
                get
                {
                    if (App.Settings.Data.IsDemoMode)
                        return NonEngineFuelUsedDemo;
                    else
                        return NonEngineFuelUsedReal;
                }
                set
                {
                    if (App.Settings.Data.IsDemoMode)
                        NonEngineFuelUsedDemo = value;
                    else
                        NonEngineFuelUsedReal = value;
                }
            }

            public string Name = "";
            public string VIN = "NA";
            public string TruckNo = "";
            public string StartCity = "";
            public string StartState = "";
            public string StartCountry = "";
            /// <summary>
            /// Each start counter stays NotSet until StartTrip, StartDemoTrip or SetStartData
            /// captures it. While it is NotSet, Distance, FuelUsed and the other difference methods
            /// return NotSet.
            /// </summary>
            public double StartOdometer = App.ID.NotSet;
            public double StartFuelUsed = App.ID.NotSet;
            public double StartIdleFuelUsed = App.ID.NotSet;
            public double StartDefUsed = App.ID.NotSet;
            public double StartTotalHours = App.ID.NotSet;
            public double StartIdleHours = App.ID.NotSet;
            public string EndCity = "";
            public string EndState = "";
            public string EndCountry = "";
            public double EndOdometer = App.ID.NotSet;
            public double EndTotalHours = App.ID.NotSet;
            public double EndIdleHours = App.ID.NotSet;
            public double EndFuelUsed = App.ID.NotSet;
            public double EndIdleFuelUsed = App.ID.NotSet;
            public double EndDefUsed = App.ID.NotSet;
            public double EndFuelEconomy = App.ID.NotSet;
            public double EndDefEconomy = App.ID.NotSet;
            /// <summary>
            /// None of the Last* values are written in this class. EndTrip copies them into the
            /// End* fields instead of reading the vehicle, and IdleFuelUsed and DefUsed fall back
            /// to them when the live reading is NotSet.
            /// </summary>
            public double LastOdometer = App.ID.NotSet;
            public double LastTotalHours = App.ID.NotSet;
            public double LastIdleHours = App.ID.NotSet;
            public double LastFuelUsed = App.ID.NotSet;
            public double LastIdleFuelUsed = App.ID.NotSet;
            public double LastDefUsed = App.ID.NotSet;
            public double LastAvgFuelEcon = App.ID.NotSet;
            public double LastDefEconomy = App.ID.NotSet;
            public string Notes = "";
            public TripData() { }
        }

        /// <summary>
        /// Rebuilt in full by WriteEmailFile inside TripFolderPath and attached by EmailTrip.
        /// </summary>
        const string EmailFileName = "Trips.csv";
        const int MinTripDistance = 1; // miles

        /// <summary>
        /// Text substituted for DemoDataToken in the fuel fill-up messages. In demo mode it is
        /// "DEMO " with a trailing space, so it can sit directly before the next word.
        /// </summary>
        public string DemoData
        {
            get
            {
                if (App.IsDemoMode)
                    return "DEMO ";
                else
                    return "";
            }
        }

        /// <summary>
        /// Totals for whichever trip is currently loaded into Data. GetTripTotals fills them, and
        /// BuildTripFile and WriteEmailRecord read them right after, so they are only meaningful
        /// straight after that call.
        /// </summary>
        private string TripRow = "";
        private long TripDuration = App.ID.NotSet;
        private double TripDistance = App.ID.NotSet;
        private double TripTotalHours = App.ID.NotSet;
        private double TripIdleHours = App.ID.NotSet;
        private double TripFuelUsed = App.ID.NotSet;
        private double TripIdleFuelUsed = App.ID.NotSet;
        private double TripDefUsed = App.ID.NotSet;
        private double TripFuelEconomy = App.ID.NotSet;
        private double TripDriveEconomy = App.ID.NotSet;
        private double TripDefEconomy = App.ID.NotSet;

        /// <summary>
        /// IsDataUpdated becomes true in StartTrip and is cleared only by a successful SaveTrip.
        /// IsResettingTrip is true only while ResetTrip runs, including while it waits on the
        /// confirmation prompt.
        /// </summary>
        public bool IsInitialized, IsDataUpdated, IsResettingTrip;
        public string TripName = "";
        public Trip.TripData Data = new Trip.TripData();
        /// <summary>
        /// Output stream for Trips.csv. It is opened by OpenEmailFile, written by WriteEmailHeader
        /// and WriteEmailRecord, and closed by CloseEmailFile.
        /// </summary>
        private Stream TripFile = null;
        private string DemoNamePrefix = "";
        /// <summary>
        /// Filled by GetTripNames. Callers append ".xml" to an entry to form a file name, and index
        /// 0 is treated as the current trip when the list is in descending order.
        /// </summary>
        public string[] TripNames = null;
        public int NofTrips = 0;
        /// <summary>
        /// Used only when the odometer is ignored. The timer calls CalculateDistance, which adds
        /// speed times elapsed time to CalcDistance. CalcDistTime is the tick at which the last
        /// interval ended.
        /// </summary>
        private System.Threading.Timer CalcDistTimer = null;
        private long CalcDistTime;
        public double CalcDistance;
        private BFPIDs[] Pids = null;
        private PIDCommands[] PidCommands = null;
        public bool IsShowingCurrentTrip = false;

        /// <summary>
        /// Resets the same fields that the initializers set, so a new Trip starts as IsNew with no
        /// name and a blank TripData.
        /// </summary>
        public Trip()
        {
            TripRow = "";
            TripDuration = App.ID.NotSet;
            TripDistance = App.ID.NotSet;
            TripTotalHours = App.ID.NotSet;
            TripIdleHours = App.ID.NotSet;
            TripFuelUsed = App.ID.NotSet;
            TripIdleFuelUsed = App.ID.NotSet;
            TripDefUsed = App.ID.NotSet;
            TripFuelEconomy = App.ID.NotSet;
            TripDriveEconomy = App.ID.NotSet;
            TripDefEconomy = App.ID.NotSet;

            IsInitialized = false;
            IsDataUpdated = false;
            IsResettingTrip = false;
            TripFile = null;
            TripName = "";
            DemoNamePrefix = "";
            TripNames = null;
            NofTrips = 0;
            Pids = null;
            PidCommands = null;
            Data = new Trip.TripData();
            IsShowingCurrentTrip = false;
        }

        //
        // Demo Data
        //
        public void InitializeDemoData()
        {
            // Chooses the demo vehicle number and notes by product, then converts the mile and
            // gallon constants when the vehicle is metric. ResetTrip calls this before every
            // reset, so the demo amounts follow the current unit setting.
            if (App.FennoVanApp == FennoVanProducts.CLT)
            {
                Demo_VehicleNo = App.Vehicle.CabBody.UnitNo;
                Demo_TripNotes = "Early drop off ok.";
            }
            else
            {
                Demo_VehicleNo = "";
                Demo_TripNotes = "Visiting all National Parks.";
            }
            // Each call starts again from the demo constants, so a second call converts once.
            Demo_TripDistance = Demo_TripMiles;
            Demo_TripDefUsed = Demo_TripDefGallons;
            Demo_TripFuelUsed = Demo_TripFuelGallons;
            Demo_TripIdleFuelUsed = Demo_TripIdleFuelGallons;
            if (App.Vehicle.IsMetric)
            {
                Demo_TripDistance *= Const.MilesToKm;
                Demo_TripDefUsed *= Const.GalToLiters;
                Demo_TripFuelUsed *= Const.GalToLiters;
                Demo_TripIdleFuelUsed *= Const.GalToLiters;
            }

            // GetTripName adds this prefix in demo mode. Until this method has run the prefix is
            // empty, so demo trip names have no prefix.
            DemoNamePrefix = Language.Base.Demo_Prefix;
        }
        public const string DemoDataToken = "#DemoData#";
        const string StartContinueToken = "#StartContinue#";
        public bool Demo_IsStarted = false;
        private string Demo_VehicleNo = "";
        private string Demo_TripNotes = "";
        /// <summary>
        /// Base demo amounts in miles and gallons. The converted values that calculations use are
        /// the Demo_TripDistance, Demo_TripDefUsed, Demo_TripFuelUsed and Demo_TripIdleFuelUsed
        /// fields below.
        /// </summary>
        private const double Demo_TripMiles = 3558, Demo_TripDefGallons = 14, Demo_TripFuelGallons = 621, Demo_TripIdleFuelGallons = 54;
        public double Demo_TripDistance = Demo_TripMiles; // Miles
        public double Demo_TripDefUsed = Demo_TripDefGallons; // Gallons
        public double Demo_TripFuelUsed = Demo_TripFuelGallons; // Gallons
        /// <summary>
        /// The hour and non-engine fuel constants are used as they are and are not converted for
        /// metric vehicles.
        /// </summary>
        private const double Demo_TripTotalHours = 35;
        private const double Demo_TripIdleHours = 12;
        private const double Demo_TripNonEngineFuelUsed = 15;
        private double Demo_TripIdleFuelUsed = Demo_TripIdleFuelGallons;
        /// <summary>
        /// Both demo dates are taken once, when the Trip object is constructed, so the demo
        /// duration stays fixed no matter when the demo trip is started or ended.
        /// </summary>
        private long Demo_TripStartDate = DateTime.Now.Ticks - 5040000000000L;
        private long Demo_TripEndDate = DateTime.Now.Ticks;
        private const string Demo_TripStartCity = "Seattle";
        private const string Demo_TripStartState = "Washington";
        private const string Demo_TripStartCountry = "United States";
        private const double Demo_TripStartLatitude = 47.5920981;
        private const double Demo_TripStartLongitude = -122.3345614;
        private const string Demo_TripEndCity = "Orlando";
        private const string Demo_TripEndState = "Florida";
        private const string Demo_TripEndCountry = "United States";
        private const double Demo_TripEndLatitude = 28.513499;
        private const double Demo_TripEndLongitude = -81.3595721;
        /// <summary>
        /// InitializeTrip sets IsInitialized to true, so it is cleared again afterwards to mark the
        /// trip as not initialized.
        /// </summary>
        public void ClearDemoData()
        {
            InitializeTrip();
            IsInitialized = false;
        }
        /// <summary>
        /// Copies the notes and vehicle number chosen by InitializeDemoData, so it only gives
        /// meaningful values after that method has run.
        /// </summary>
        public void InitializeDemoTrip()
        {
            Data.Notes = Demo_TripNotes;
            Data.TruckNo = Demo_VehicleNo;
        }
        /// <summary>
        /// Sets each start counter to the current vehicle counter minus the demo amount, so the
        /// end-minus-start totals reproduce the demo amounts. For example, an odometer of 100000
        /// and a demo distance of 3558 give StartOdometer 96442; if EndDemoTrip then reads 100000,
        /// GetTripTotals reports 3558.
        /// </summary>
        async Task StartDemoTrip()
        {
            Demo_IsStarted = true;
            Data.IsDemoTrip = true;
            Data.StartDate = Demo_TripStartDate;
            if (!IgnoreGPSStartLocation)
            {
                await GetAddress(true);
                // If GPS produced no city, fixed demo coordinates and place names are used. When
                // GPS is ignored, the start location is left as it is.
                if (Data.StartCity == "")
                {
                    Data.StartCity = Demo_TripStartCity;
                    Data.StartState = Demo_TripStartState;
                    Data.StartCountry = "United States";
                    Data.StartLatitude = Demo_TripStartLatitude;
                    Data.StartLongitude = Demo_TripStartLongitude;
                }
            }
            Data.StartOdometer = App.Vehicle.OdometerDistance - Demo_TripDistance;
            Data.StartTotalHours = App.Vehicle.TotalHours - Demo_TripTotalHours;
            Data.StartIdleHours = App.Vehicle.IdleHours - Demo_TripIdleHours;
            Data.StartFuelUsed = App.Vehicle.TotalFuelUsed - Demo_TripFuelUsed;
            Data.StartIdleFuelUsed = App.Vehicle.IdleFuelUsed - Demo_TripIdleFuelUsed;
            Data.StartDefUsed = App.Vehicle.DefUsed - Demo_TripDefUsed;
            // Goes through the property, so in demo mode it lands in NonEngineFuelUsedDemo and the
            // real value is kept.
            Data.NonEngineFuelUsed = Demo_TripNonEngineFuelUsed;
            await SaveTrip();
        }
        async Task EndDemoTrip()
        {
            // Unlike EndTrip, this reads the live vehicle counters instead of the Last* snapshots.
            // It doesn't save; EndTrip saves after it returns.
            Demo_IsStarted = false;
            Data.EndDate = Demo_TripEndDate;
            if (!IgnoreGPSEndLocation)
            {
                await GetAddress(false);
                if (Data.EndCity == "")
                {
                    Data.EndCity = Demo_TripEndCity;
                    Data.EndState = Demo_TripEndState;
                    Data.EndCountry = "United States";
                    Data.EndLatitude = Demo_TripEndLatitude;
                    Data.EndLongitude = Demo_TripEndLongitude;
                }
            }
            // With the odometer ignored, EndOdometer keeps its current value, so the demo distance
            // in the totals depends on what was there before.
            if (!App.Settings.Data.TripIgnoreOdometer)
                Data.EndOdometer = App.Vehicle.OdometerDistance;
            Data.EndTotalHours = App.Vehicle.TotalHours;
            Data.EndIdleHours = App.Vehicle.IdleHours;
            Data.EndFuelUsed = App.Vehicle.TotalFuelUsed;
            Data.EndIdleFuelUsed = App.Vehicle.IdleFuelUsed;
            Data.EndDefUsed = App.Vehicle.DefUsed;
            Data.EndFuelEconomy = App.Vehicle.AvgFuelEcon;
        }
        public double GetDemoDistance()
        {
            return App.GPS.GetDistance(Data.StartLatitude, Data.StartLongitude);
        }
        public double GetDemoDistance(double ToLatitude, double ToLongitude)
        {
            return App.GPS.GetDistance(Data.StartLatitude, Data.StartLongitude, ToLatitude, ToLongitude, false);
        }

        /// <summary>
        /// Folder that holds one file per trip plus Trips.csv; Initialize creates it.
        /// </summary>
        public string TripFolderPath
        {
            get
            {
                return Helper.GetPath(App.AppPath, "Trips");
            }
        }

        /// <summary>
        /// True only while a demo trip is started. An ended demo trip returns false even though
        /// Data.IsDemoTrip is still set.
        /// </summary>
        public bool IsDemoTrip
        {
            get
            {
                if (Data == null)
                    return false;
                if (IsStarted && Data.IsDemoTrip)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// True when the trip is neither started nor ended, for example after InitializeTrip, where
        /// both dates are 0.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return !IsStarted && !IsEnded;
            }
        }

        public bool IsStarted
        {
            get
            {
                if (Data == null)
                    return false;
                // For example, StartDate set and EndDate 0 means started; once EndDate is set,
                // IsEnded is true and this is false.
                return (Data.StartDate > 0 && Data.EndDate == 0);
            }
        }

        public bool IsEnded
        {
            get
            {
                if (Data == null)
                    return false;
                return (Data.StartDate > 0 && Data.EndDate > 0);
            }
        }

        public bool IsUserStarted
        {
            get
            {
                if (Data == null)
                    return false;
                return (IsStarted && !Data.IsDemoTrip);
            }
        }

        public bool IgnoreGPSLocation
        {
            get
            {
                // An unavailable location forces GPS to be ignored regardless of the
                // TripIgnoreLocation setting.
                if (!App.GPS.IsLocationAvailable)
                    return true;
                return App.Settings.Data.TripIgnoreLocation;
            }
        }
        public bool IgnoreGPSStartLocation
        {
            get
            {
                // With no Data, these return false, meaning "don't ignore", unlike the other state
                // properties, which answer "no" to their own question.
                if (Data == null)
                    return false;
                if (Data.IsUserStartLocation || IgnoreGPSLocation)
                    return true;
                return false;
            }
        }
        public bool IgnoreGPSEndLocation
        {
            get
            {
                if (Data == null)
                    return false;
                if (Data.IsUserEndLocation || IgnoreGPSLocation)
                    return true;
                return false;
            }
        }

        public double Distance()
        {
            if (App.IsDemoMode)
                return Demo_TripDistance;

            // Without an odometer, distance comes from CalcDistance instead of from odometer
            // differences.
            if (App.Settings.Data.TripIgnoreOdometer)
                return CalcDistance;

            // The live odometer is checked first, so an ended trip also returns NotSet while the
            // vehicle odometer is NotSet, even if EndOdometer is stored. For example,
            // StartOdometer 1000 with the vehicle at 1250 gives 250 while started; after ending
            // with EndOdometer 1300 it gives 300.
            double OdometerDistance = App.Vehicle.OdometerDistance;
            if (OdometerDistance == App.ID.NotSet)
                return App.ID.NotSet;

            if (Data.StartOdometer == App.ID.NotSet)
                return App.ID.NotSet;

            if (IsStarted && OdometerDistance == App.ID.NotSet)
                return App.ID.NotSet;
            if (!IsStarted && Data.EndOdometer == App.ID.NotSet)
                return App.ID.NotSet;

            if (IsStarted)
                return OdometerDistance - Data.StartOdometer;
            else
                return Data.EndOdometer - Data.StartOdometer;
        }
        public double FuelUsed()
        {
            if (App.IsDemoMode)
                return Demo_TripFuelUsed;

            // Same pattern as Distance: the current vehicle total must be known, then the start
            // value, then for an ended trip the end value. For example, 500 at start and 580 now
            // give 80.
            double TotalFuelUsed = App.Vehicle.TotalFuelUsed;
            if (TotalFuelUsed == App.ID.NotSet)
                return App.ID.NotSet;

            if (Data.StartFuelUsed == App.ID.NotSet)
                return App.ID.NotSet;

            if (IsStarted && TotalFuelUsed == App.ID.NotSet)
                return App.ID.NotSet;
            if (!IsStarted && Data.EndFuelUsed == App.ID.NotSet)
                return App.ID.NotSet;

            if (IsStarted)
                return TotalFuelUsed - Data.StartFuelUsed;
            else
                return Data.EndFuelUsed - Data.StartFuelUsed;
        }

        public double IdleFuelUsed()
        {
            if (App.IsDemoMode)
                return Demo_TripIdleFuelUsed;

            // Unlike FuelUsed, a missing live reading falls back to Data.LastIdleFuelUsed, so a
            // started trip can still report idle fuel while the vehicle value is unavailable.
            double IdleFuelUsed = App.Vehicle.IdleFuelUsed;
            if (IdleFuelUsed == App.ID.NotSet)
                IdleFuelUsed = Data.LastIdleFuelUsed;

            if (Data.StartIdleFuelUsed == App.ID.NotSet)
                return App.ID.NotSet;

            if (IsStarted && IdleFuelUsed == App.ID.NotSet)
                return App.ID.NotSet;
            if (!IsStarted && Data.EndIdleFuelUsed == App.ID.NotSet)
                return App.ID.NotSet;

            if (IsStarted)
                return IdleFuelUsed - Data.StartIdleFuelUsed;
            else
                return Data.EndIdleFuelUsed - Data.StartIdleFuelUsed;
        }

        public double DefUsed()
        {
            if (App.IsDemoMode)
                return Demo_TripDefUsed;

            // Falls back to Data.LastDefUsed in the same way as IdleFuelUsed. The local variable
            // shadows the method name.
            double DefUsed = App.Vehicle.DefUsed;
            if (DefUsed == App.ID.NotSet)
                DefUsed = Data.LastDefUsed;

            if (Data.StartDefUsed == App.ID.NotSet)
                return App.ID.NotSet;

            if (IsStarted && DefUsed == App.ID.NotSet)
                return App.ID.NotSet;
            if (!IsStarted && Data.EndDefUsed == App.ID.NotSet)
                return App.ID.NotSet;

            if (IsStarted)
                return DefUsed - Data.StartDefUsed;
            else
                return Data.EndDefUsed - Data.StartDefUsed;
        }

        /// <summary>
        /// An ended trip, or any trip in demo mode, is always ready. A started trip needs at least
        /// App.Settings.Data.FuelEconDistance miles, converted with MilesToKm on metric vehicles;
        /// for example, a setting of 10 on a metric vehicle needs 10 times MilesToKm km.
        /// </summary>
        public bool IsFuelEconomyReady(double TripDistance)
        {
            if (!IsStarted || App.IsDemoMode)
                return true;
            // When fuel economy isn't calculated and the distance is unknown, readiness is granted
            // so the caller falls through to other values.
            if (!App.Settings.Data.CalculateFuelEconomy && TripDistance == App.ID.NotSet)
                return true;
            double MinDistance = App.Settings.Data.FuelEconDistance;
            if (App.Vehicle.IsMetric)
                MinDistance *= Const.MilesToKm;
            return (TripDistance >= MinDistance);
        }
        /// <summary>
        /// Keeps the last computed economy between calls so FuelEconomy can average a new ratio
        /// with it. It persists across trips because only FuelEconomy writes it.
        /// </summary>
        private double _FuelEconomy = 0;
        public double FuelEconomy(bool AverageFuelEconomy = true)
        {
            double TripDistance = Distance();
            double TripFuelUsed = FuelUsed();
            // A distance or fuel value that is zero or negative gives NotSet, which avoids
            // dividing by zero.
            if (TripDistance <= 0 || TripFuelUsed <= 0)
                _FuelEconomy = App.ID.NotSet;
            else
            {
                if (!IsFuelEconomyReady(TripDistance))
                    _FuelEconomy = App.ID.NotSet;
                else
                {
                    // With AverageFuelEconomy and the key on, the new ratio is averaged with a
                    // previous result. For example, a previous 6.0 and a new 7.0 give 6.5. Each
                    // call moves the value halfway toward the latest ratio, so repeated polling
                    // smooths it. The first ratio, or one after -999, is taken as it is.
                    double CalculatedFuelEconomy = TripDistance / TripFuelUsed;
                    if (AverageFuelEconomy && App.Vehicle.IsKeyOn && _FuelEconomy > 0)
                        _FuelEconomy = (_FuelEconomy + CalculatedFuelEconomy) / 2;
                    else
                        _FuelEconomy = CalculatedFuelEconomy;
                }
            }
            // When no trip figure exists, the vehicle's own average economy is returned instead,
            // so callers never see NotSet from here unless the vehicle's value is NotSet.
            if (_FuelEconomy == App.ID.NotSet)
                return App.Vehicle.AvgFuelEcon;
            else
                return _FuelEconomy;
        }
        public double DriveEconomy()
        {
            // Drive economy leaves out idle fuel: for example, 500 distance, 80 total fuel and 10
            // idle fuel give 500 / 70 ≈ 7.14. Missing inputs fall back to the vehicle average;
            // drive fuel of exactly 0 returns NotSet.
            double TripDistance = Distance();
            double TripFuelUsed = FuelUsed();
            double TripIdleFuelUsed = IdleFuelUsed();
            if (TripDistance == App.ID.NotSet || TripFuelUsed == App.ID.NotSet || TripIdleFuelUsed == App.ID.NotSet)
                return App.Vehicle.AvgFuelEcon;

            double TripDriveFuelUsed = TripFuelUsed - TripIdleFuelUsed;
            if (TripDriveFuelUsed == 0)
                return App.ID.NotSet;
            else
                return TripDistance / TripDriveFuelUsed;
        }
        public double DefEconomy()
        {
            // Distance divided by DEF used, for example 3000 / 10 = 300. When either value is
            // unknown, the vehicle's own DEF economy is returned.
            double TripDistance = Distance();
            double TripDefUsed = DefUsed();
            if (TripDistance == App.ID.NotSet || TripDefUsed == App.ID.NotSet)
                return App.Vehicle.DefEconomy;
            else
                return TripDistance / TripDefUsed;
        }
        public double FuelDistRemaining()
        {
            // FuelEconomy(true) runs before the setting check, so the smoothed value in
            // _FuelEconomy advances even when this method returns the vehicle's range.
            double TripFuelEconomy = FuelEconomy(true);
            if (!App.Settings.Data.CalculateFuelLevel)
                return App.Vehicle.DistanceRemaining;
            // The economy is rounded to one decimal before multiplying; for example, 6.47 becomes
            // 6.5, and 100 remaining gives 650.
            TripFuelEconomy = Math.Round(TripFuelEconomy, 1);
            double TripFuelDist = DistanceRemaining(App.Vehicle.FuelCapacity, App.Vehicle.FuelRemaining, TripFuelEconomy);
            if (TripFuelDist == App.ID.NotSet)
                TripFuelDist = App.Vehicle.DistanceRemaining;

            return TripFuelDist;
        }
        public double DefDistRemaining()
        {
            double TripDefEconomy = DefEconomy();
            return DistanceRemaining(App.Vehicle.DefCapacity, App.Vehicle.DefRemaining, TripDefEconomy);
        }
        /// <summary>
        /// FuelCapacity is only a guard and isn't used in the result. Unknown capacity, remaining
        /// amount or economy gives NotSet; economy above 0 gives remaining times economy; any other
        /// economy of 0 or below gives 0.
        /// </summary>
        private double DistanceRemaining(double FuelCapacity, double FuelRemaining, double FuelEconomy)
        {
            if (FuelCapacity == 0 || FuelCapacity == App.ID.NotSet)
                return App.ID.NotSet;
            if (FuelRemaining == App.ID.NotSet)
                return App.ID.NotSet;
            if (FuelEconomy > 0)
                return FuelRemaining * FuelEconomy;
            if (FuelEconomy == App.ID.NotSet)
                return App.ID.NotSet;
            return 0;
        }

        public async Task<bool> IsVehicleDataAvailable(bool ShowAlert = false)
        {
            // Demo mode always has data. Otherwise, with the key on the live vehicle values are
            // checked; with the key off the last values kept in settings are checked.
            if (App.IsDemoMode)
                return true;

            double Odometer;
            double FuelUsed;
            string msg = "";
            if (App.Vehicle.IsKeyOn)
            {
                Odometer = App.Vehicle.OdometerDistance;
                FuelUsed = App.Vehicle.TotalFuelUsed;
            }
            else
            {
                Odometer = App.Settings.Data.LastOdometer;
                FuelUsed = App.Settings.Data.LastTotalFuelUsed;
            }

            // A missing odometer only counts when odometer-based distance is in use and fuel
            // economy is calculated; missing fuel only counts when the fuel level is calculated.
            if (!App.Settings.Data.TripIgnoreOdometer && Odometer == App.ID.NotSet)
            {
                if (App.Settings.Data.CalculateFuelEconomy)
                    msg = Language.Base.Trip_StartDataOdometer;
            }

            if (App.Settings.Data.CalculateFuelLevel && FuelUsed == App.ID.NotSet)
            {
                // The message is built from parts: for example, both missing give the odometer
                // text, the "and" text, the fuel text and finally the "missing" suffix.
                if (msg != "")
                    msg += Language.Base.Trip_StartDataAnd;
                msg += Language.Base.Trip_StartDataFuelData;
            }

            if (msg != "")
            {
                if (ShowAlert)
                    await App.Alert.ShowAlert(Language.Base.Trip_NewTrip, msg + Language.Base.Trip_StartDataMissing);
                return false;
            }
            return true;
        }

        public bool TripExists(string TripName)
        {
            return Helper.FileExists(TripFolderPath, TripName + ".xml");
        }

        public bool IsValidTrip(double TripDistance)
        {
            // Demo trips are always valid, and so is an unknown distance when fuel economy isn't
            // calculated. Otherwise the distance must be positive and either at least one minute
            // must have passed since StartDate or the distance must exceed one mile (MilesToKm km
            // when metric). For example, 30 seconds and 0.5 miles is invalid, while 30 seconds and
            // 2 miles is valid.
            if (App.IsDemoMode)
                return true;
            if (!App.Settings.Data.CalculateFuelEconomy && TripDistance == App.ID.NotSet)
                return true;
            if (TripDistance <= 0)
                return false;
            TimeSpan TripDuration = new TimeSpan(Helper.GetHomeTime().Ticks - Data.StartDate);
            if (TripDuration.TotalMinutes >= 1)
                return true;
            double MinTripDistance = 1;
            if (App.Vehicle.IsMetric)
                MinTripDistance = Const.MilesToKm;
            if (TripDistance > MinTripDistance)
                return true;
            return false;
        }

        public async Task Initialize()
        {
            // Creates the trip folder, lists trips newest first and loads the newest into Data.
            // Exceptions are reported by notification and not rethrown, so startup continues
            // without a trip.
            try
            {
                Helper.CreateDirectory(TripFolderPath);
                GetTripNames();
                if (NofTrips > 0)
                    await GetTrip(TripNames[0]);
            }
            catch (Exception ex)
            {
                await Email.SendNotification("Trip Initialize", ex, Helper.GetMethodTrace());
            }
        }

        public void InitializeTrip()
        {
            // Clears identity, dates, locations and counters, and takes the VIN from the vehicle.
            // With both dates at 0 the trip becomes IsNew.
            TripName = "";
            IsInitialized = true;
            IsDataUpdated = false;
            IsShowingCurrentTrip = false;
            Data.IsDemoTrip = false;
            Data.IsSideTrip = false;
            Data.VIN = App.Vehicle.VIN;
            Data.Name = "";
            Data.Notes = "";
            Data.TruckNo = "";
            Data.StartDate = 0;
            Data.IsUserStartLocation = false;
            Data.StartCity = "";
            Data.StartState = "";
            Data.StartCountry = "";
            Data.StartLatitude = 0;
            Data.StartLongitude = 0;
            InitializeStartData();
            Data.EndDate = 0;
            Data.IsUserEndLocation = false;
            Data.EndCity = "";
            Data.EndState = "";
            Data.EndCountry = "";
            Data.EndLatitude = 0;
            Data.EndLongitude = 0;
            InitializeEndData();
            // Goes through the property, so only the field for the current mode is zeroed.
            Data.NonEngineFuelUsed = 0;
        }
        /// <summary>
        /// Start and end counters go back to NotSet so that the difference methods report "unknown"
        /// until new values are captured.
        /// </summary>
        private void InitializeStartData()
        {
            Data.StartOdometer = App.ID.NotSet;
            Data.StartTotalHours = App.ID.NotSet;
            Data.StartIdleHours = App.ID.NotSet;
            Data.StartFuelUsed = App.ID.NotSet;
            Data.StartIdleFuelUsed = App.ID.NotSet;
            Data.StartDefUsed = App.ID.NotSet;
        }
        private void InitializeEndData()
        {
            Data.EndOdometer = App.ID.NotSet;
            Data.EndTotalHours = App.ID.NotSet;
            Data.EndIdleHours = App.ID.NotSet;
            Data.EndFuelUsed = App.ID.NotSet;
            Data.EndIdleFuelUsed = App.ID.NotSet;
            Data.EndDefUsed = App.ID.NotSet;
            Data.EndFuelEconomy = App.ID.NotSet;
        }

        public async Task GetData()
        {
            // Requests all eleven trip-related values from the vehicle in one SendPids call. Slot
            // 7 asks for gaseous or liquid fuel used depending on the setting.
            Pids = new BFPIDs[11];
            Pids[0] = BFPIDs.Odometer;                  // odometer
            Pids[1] = BFPIDs.Distance;                  // PID.Distance (Total vehicle distance 4 bytes)
            Pids[2] = BFPIDs.HiResDistance;             // PID.HiResDistance (Total vehicle distance 4 bytes)
            Pids[3] = BFPIDs.FuelLevel;                 // PID.FuelLevel  (Percentage fuel remaining 1 bytes)
            Pids[4] = BFPIDs.HiResFuelUsed;             // PID.HiResFuelUsed (engine output fuel used 4 bytes)
            Pids[5] = BFPIDs.DefLevel;                  // PID.DefLevel (Percentage def remaining 1 byte)
            Pids[6] = BFPIDs.AvgFuelEcon;
            if (App.Settings.Data.UsesGaseousFuel)
                Pids[7] = BFPIDs.GaseousFuelUsed;
            else
                Pids[7] = BFPIDs.FuelUsed;
            Pids[8] = BFPIDs.IdleFuelUsed;			    // idle fuel used 4 bytes
            Pids[9] = BFPIDs.IdleHours;				    // idle hours 4 bytes
            Pids[10] = BFPIDs.TotalHours;			    // total hours 4 bytes
            await App.CommData.SendPids(Pids);

            // Speed is requested only when the odometer is ignored, because CalculateDistance then
            // needs it.
            await CheckForSpeed();

            // DEF used is requested on its own, with the 3000 and RequestTypes.Auto arguments,
            // unless App.IgnoreDEF is set.
            if (!App.IgnoreDEF)
                await App.CommData.SendPid(BFPIDs.DefUsed, 3000, RequestTypes.Auto);
        }
        public async Task CheckForSpeed()
        {
            if (App.Settings.Data.TripIgnoreOdometer)
                await App.CommData.SendPid(BFPIDs.Speed);
        }
        public void GetTripName(string NewTripName = "", bool AllowSameName = false)
        {
            // Starts from the given name or, if it is empty, from the minute-precision default;
            // adds the demo prefix in demo mode; and checks whether a file with that name already
            // exists.
            TripName = NewTripName;
            bool UseSeconds = false;
            do
            {
                if (TripName == "")
                    TripName = GetTripNameDefault(UseSeconds);

                if (App.IsDemoMode)
                {
                    if (TripName.StartsWith(DemoNamePrefix) == false)
                        TripName = DemoNamePrefix + TripName;
                }

                // On a clash with AllowSameName, the method returns with TripName set but without
                // updating Data.Name. Otherwise it retries with the default that includes seconds,
                // so "yyyyMMdd-HHmm" becomes "yyyyMMdd-HHmmss". A name passed in is discarded
                // after a clash.
                if (TripExists(TripName) == false)
                    break;
                if (AllowSameName)
                    return;

                TripName = "";
                UseSeconds = true;
            } while (true);

            Data.Name = TripName;
        }
        /// <summary>
        /// Formats the current home time; with UseSeconds the format gains "ss".
        /// </summary>
        public string GetTripNameDefault(bool UseSeconds = false)
        {
            string TripNameSuffix = "";
            if (UseSeconds)
                TripNameSuffix = "ss";

            return Helper.GetHomeTime().ToString("yyyyMMdd-HHmm" + TripNameSuffix);
        }
        public async Task StartTrip()
        {
            // Demo mode takes its own path and skips connection checks and the timer.
            if (App.IsDemoMode)
            {
                await StartDemoTrip();
                return;
            }
            IsInitialized = false;
            IsDataUpdated = true;

            // The connection and data prompts run before StartDate is taken, so time spent
            // answering them isn't part of the trip.
            await CheckConnected();
            Data.StartDate = Helper.GetHomeTime().Ticks;

            if (!IgnoreGPSStartLocation)
                await GetAddress(true);

            // Without an odometer, StartOdometer stays NotSet and distance comes from the speed
            // timer, which starts again from 0.
            if (App.Settings.Data.TripIgnoreOdometer)
            {
                StartCalcDistTimer();
            }
            else
            {
                Data.StartOdometer = App.Vehicle.OdometerDistance;
            }

            // Counters are stored even if they are NotSet; SetStartData fills those in later once
            // the vehicle reports them. The trip is saved straight away so a started trip survives
            // an app restart.
            Data.StartFuelUsed = App.Vehicle.TotalFuelUsed;
            Data.StartIdleFuelUsed = App.Vehicle.IdleFuelUsed;
            Data.StartDefUsed = App.Vehicle.DefUsed;
            Data.StartTotalHours = App.Vehicle.TotalHours;
            Data.StartIdleHours = App.Vehicle.IdleHours;
            await SaveTrip();
        }

        public void SetStartData()
        {
            // Only start counters that are still NotSet are filled from the vehicle, so values
            // already captured are kept. An ended trip is left unchanged.
            if (IsEnded)
                return;

            if (!App.Settings.Data.TripIgnoreOdometer && Data.StartOdometer == App.ID.NotSet)
                Data.StartOdometer = App.Vehicle.OdometerDistance;
            if (Data.StartFuelUsed == App.ID.NotSet)
                Data.StartFuelUsed = App.Vehicle.TotalFuelUsed;
            if (Data.StartIdleFuelUsed == App.ID.NotSet)
                Data.StartIdleFuelUsed = App.Vehicle.IdleFuelUsed;
            if (Data.StartTotalHours == App.ID.NotSet)
                Data.StartTotalHours = App.Vehicle.TotalHours;
            if (Data.StartIdleHours == App.ID.NotSet)
                Data.StartIdleHours = App.Vehicle.IdleHours;
            if (Data.StartDefUsed == App.ID.NotSet)
                Data.StartDefUsed = App.Vehicle.DefUsed;
        }
        public async Task<bool> EndTrip()
        {
            // The name is read before anything else so EndTrip can email this trip by name after
            // SaveTrip.
            string TripName = Data.Name;

            if (App.IsDemoMode)
            {
                await EndDemoTrip();
            }
            else
            {
                Data.EndDate = Helper.GetHomeTime().Ticks;

                if (App.Settings.Data.TripIgnoreOdometer)
                {
                    StopCalcDistTimer();
                }
                else
                {
                    // End values are copied from the Last* snapshots, not read from the vehicle,
                    // so the end state matches the last values recorded.
                    Data.EndOdometer = Data.LastOdometer;
                }
                Data.EndTotalHours = Data.LastTotalHours;
                Data.EndIdleHours = Data.LastIdleHours;
                Data.EndFuelUsed = Data.LastFuelUsed;
                Data.EndIdleFuelUsed = Data.LastIdleFuelUsed;
                Data.EndDefUsed = Data.LastDefUsed;

                Data.EndFuelEconomy = Data.LastAvgFuelEcon;
                Data.EndDefEconomy = Data.LastDefEconomy;
                // A user-entered or ignored end location keeps what it has.
                if (!IgnoreGPSEndLocation)
                {
                    Data.EndCity = App.GPS.City;
                    Data.EndState = App.GPS.State;
                    Data.EndCountry = App.GPS.CountryName;
                    Data.EndLatitude = App.GPS.Latitude;
                    Data.EndLongitude = App.GPS.Longitude;
                }
            }

            // If saving fails, the user is alerted and the method returns false without emailing.
            if (!await SaveTrip())
            {
                await App.Alert.ShowAlert(Language.Base.Trip_NewTrip, Language.Base.Trip_SaveFailed);
                return false;
            }

            if (App.Settings.Data.TripAutoEmail)
                await EmailTrip(TripName);
            return true;
        }
        public async Task<bool> SaveTrip()
        {
            // A trip with no name gets a unique default name, and a notification is sent.
            if (Data.Name == "")
            {
                GetTripName(AllowSameName: false);
                Data.Name = TripName;
                await Email.SendNotification("Trip SaveTrip", new Exception("Missing Trip Name, Setting Default to " + TripName), Helper.GetMethodTrace());
            }
            // The trip is written to a file named after Data.Name. IsDataUpdated is cleared only
            // when this succeeds.
            if (Helper.SaveSerializedFile(Data, Helper.GetPath("Trips", Data.Name)) == false)
            {
                await App.Alert.ShowAlert(Language.Base.Trip_Save, Language.Base.Trip_SaveFailedInternal + Language.Base.Common_ContactSupportNewLine);
                return false;
            }
            IsDataUpdated = false;
            return true;
        }

        public void DeleteTrip(string TripName)
        {
            // A failed delete is only logged; the method reports nothing back to its caller.
            if (!Helper.DeleteFile(TripFolderPath, TripName + ".xml", true))
                EventLog.LogMessage("Trip DeleteTrip - Failed to Delete ", AllowTimer: false);
        }


        public async Task<bool> ResetTrip()
        {
            // InitializeDemoData runs first so demo amounts and the name prefix match the current
            // settings. A started trip asks for confirmation; declining clears IsResettingTrip and
            // returns false with the trip unchanged.
            IsResettingTrip = true;
            InitializeDemoData();
            string msg;
            if (IsStarted)
            {
                if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Trip_NewTrip, Language.Base.Trip_Reset) == false)
                {
                    IsResettingTrip = false;
                    return false;
                }
                // The running trip is ended and saved before Data is cleared, then a fresh trip is
                // named and started.
                await EndTrip();
                msg = Language.Base.Trip_ResetEndStarted;
            }
            else
                msg = Language.Base.Trip_ResetStarted;

            InitializeTrip();

            GetTripName();
            await StartTrip();
            IsResettingTrip = false;
            await App.Alert.ShowAlert(Language.Base.Trip_NewTrip, msg);
            return true;
        }

        public async Task CheckConnected()
        {
            // Demo mode skips all checks. Otherwise the title and the text put in place of
            // StartContinueToken depend on whether a trip is already started.
            if (App.IsDemoMode)
                return;

            string Title, StartContinue;
            if (IsStarted)
            {
                Title = Language.Base.Trip_Started;
                StartContinue = Language.Base.Trip_NotConnectedContinue;
            }
            else
            {
                Title = Language.Base.Trip_NewTrip;
                StartContinue = Language.Base.Trip_NotConnectedStart;
            }

            // Offers to connect when disconnected; declining still lets the caller carry on.
            if (App.IsConnected == false)
                if (await App.Alert.ShowConfirmAlertYesNo(Title, Language.Base.Trip_NotConnected.Replace(StartContinueToken, StartContinue)))
                    await Adapter.Connection.Connect();

            // The following checks only warn the user; none of them stops the trip from starting.
            if (App.IsAuthenticated && App.Vehicle.IsKeyOff)
                await App.Alert.ShowAlert(Title, Language.Base.Trip_StartKeyNotOn.Replace(StartContinueToken, StartContinue));

            if (await IsVehicleDataAvailable(ShowAlert: true) == false)
            {
                // When fuel data is missing, a further warning is shown, and when the fuel level
                // is calculated the fuel tanks and fuel-level setting names are filled into the
                // message.
                if (App.Vehicle.TotalFuelUsed == App.ID.NotSet)
                {
                    await App.CheckFreightlinerWarning(Language.Base.Trip_NewTrip);
                    if (App.Settings.Data.CalculateFuelLevel)
                        await App.Alert.ShowAlert(Language.Base.Trip_NewTrip, Language.Base.Trip_NoFuelData.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks).Replace("#CalculateFuelLevel#", Language.Base.Settings_CalculateFuelLevel).Replace("#Vehicle#", App.VehicleType));
                }
            }
        }

        private void StartCalcDistTimer()
        {
            // The timer object is created once and reused on later starts.
            if (CalcDistTimer == null)
                CalcDistTimer = new System.Threading.Timer(new TimerCallback(CalculateDistance));

            // The distance and timestamp are reset before the timer starts, so the first tick
            // measures from this point.
            CalcDistance = 0;
            CalcDistTime = DateTime.UtcNow.Ticks;
            Helper.StartTimer(ref CalcDistTimer, 1000, 100);
        }

        private void StopCalcDistTimer()
        {
            Helper.StopTimer(ref CalcDistTimer);
        }

        private void CalculateDistance(object obj)
        {
            // Adds speed times the elapsed time since the last tick. For example, if TimeDiffHr
            // comes to 1/3600, a speed of 60 adds about 0.0167.
            double Speed = App.Vehicle.Speed;
            if (Speed != App.ID.NotSet && Speed != 0)
            {
                double TimeDiffHr = Helper.TimeDiff(CalcDistTime) / 3600000.0;
                CalcDistance += Speed * TimeDiffHr;
            }
            // The timestamp moves on every tick, even when speed is missing or zero, so that time
            // isn't counted later.
            CalcDistTime = DateTime.UtcNow.Ticks;
        }

        public async Task InitializeKeyOff()
        {
            // Saves the trip in its current state when the key goes off.
            await SaveTrip();
        }

        private void GetTripTotals()
        {
            // Each total is end minus start; a NotSet start gives a NotSet total. TripDuration is
            // in ticks.
            TripDuration = Data.EndDate - Data.StartDate;
            if (Data.StartOdometer == App.ID.NotSet)
                TripDistance = App.ID.NotSet;
            else
                TripDistance = Data.EndOdometer - Data.StartOdometer;
            if (Data.StartTotalHours == App.ID.NotSet)
                TripTotalHours = App.ID.NotSet;
            else
                TripTotalHours = Data.EndTotalHours - Data.StartTotalHours;
            if (Data.StartIdleHours == App.ID.NotSet)
                TripIdleHours = App.ID.NotSet;
            else
                TripIdleHours = Data.EndIdleHours - Data.StartIdleHours;
            if (Data.StartFuelUsed == App.ID.NotSet)
                TripFuelUsed = App.ID.NotSet;
            else
                TripFuelUsed = Data.EndFuelUsed - Data.StartFuelUsed;
            if (Data.StartIdleFuelUsed == App.ID.NotSet)
                TripIdleFuelUsed = App.ID.NotSet;
            else
                TripIdleFuelUsed = Data.EndIdleFuelUsed - Data.StartIdleFuelUsed;
            if (Data.StartDefUsed == App.ID.NotSet)
                TripDefUsed = App.ID.NotSet;
            else
                TripDefUsed = Data.EndDefUsed - Data.StartDefUsed;
            // Without a fuel total, the economy stored at the end is used. With one, FuelEconomy
            // and DriveEconomy run, and they read the loaded Data and its IsStarted state.
            if (TripFuelUsed == App.ID.NotSet)
            {
                TripFuelEconomy = Data.EndFuelEconomy;
                TripDriveEconomy = App.ID.NotSet;
            }
            else
            {
                TripFuelEconomy = FuelEconomy();
                TripDriveEconomy = DriveEconomy();
            }
            // Without a DEF total, the stored DEF economy is used; with one, DefEconomy computes
            // it from the loaded Data.
            if (TripDefUsed == App.ID.NotSet)
            {
                TripDefEconomy = Data.EndDefEconomy;
            }
            else
            {
                TripDefEconomy =  DefEconomy();
            }
        }

        public void GetTripNames(bool IsAscendingOrder = false)
        {
            // The default order is newest first, which makes index 0 the current trip; the CSV
            // export asks for oldest first.
            Helper.GetFilesOrderBy FileOrder;
            if (IsAscendingOrder)
                FileOrder = Helper.GetFilesOrderBy.DateAscending;
            else
                FileOrder = Helper.GetFilesOrderBy.DateDescending;
            TripNames = Helper.GetFileNames(TripFolderPath, ".xml", true, FileOrder);
            NofTrips = TripNames.Length;
        }

        public async Task<bool> GetTrip(string FileName, bool IsRestoringFile = false)
        {
            // A null name is reported and an empty name is rejected silently; both return false
            // with Data unchanged.
            if (FileName == null)
            {
                await Email.SendNotification("Trip GetTrip - FileName is null");
                return false;
            }

            if (FileName == "")
                return false;
            
            // The existing Data object is passed by reference for deserialization; on failure an
            // alert is shown unless a file is being restored.
            object o = Data;
            if (!Helper.GetSerializedData(ref o, Helper.GetPath("Trips", FileName)))
            {
                if (!IsRestoringFile)
                {
                    await App.Alert.ShowAlert(Language.Base.Trip_Trip + " " + FileName, Language.Base.Trip_CorruptedFile);
                }
                return false;
            }

            Data = (TripData)o;
            // A null result is replaced with a blank TripData so later code can still read Data.
            if (Data == null)
            {
                Data = new TripData();
                await Email.SendNotification("Trip GetTrip - Trip Data is null");
                return false;
            }

            // A trip stored without a name takes its file name and is saved again under that name.
            if (Data.Name == "")
            {
                Data.Name = FileName;
                await SaveTrip();
                await Email.SendNotification("Trip GetTrip - Missing trip name, setting name to " + FileName);
            }

            if (CheckOldTrips())
                await SaveTrip();

            return true;
        }
        /// <summary>
        /// Where StartOdometer, EndOdometer or StartDefUsed is -1, the matching counters are reset
        /// to NotSet. Returns true when anything changed so GetTrip saves the trip again.
        /// </summary>
        private bool CheckOldTrips()
        {
            bool IsResaveTrip = false;
            if (Data.StartOdometer == -1)
            {
                InitializeStartData(); // this was formerly saved as -1
                IsResaveTrip = true;
            }
            if (Data.EndOdometer == -1)
            {
                InitializeEndData();   // this was formerly saved as -1
                IsResaveTrip = true;
            }
            if (Data.StartDefUsed == -1)
            {
                Data.StartDefUsed = App.ID.NotSet; // this was formerly saved as -1
                Data.EndDefUsed = App.ID.NotSet;
                IsResaveTrip = true;
            }

            return IsResaveTrip;
        }

        public async Task<bool> GetCurrentTrip()
        {
            // Loads the newest trip and records in IsShowingCurrentTrip whether the load
            // succeeded.
            GetTripNames();
            if (TripNames.Length == 0)
                return false;

            IsShowingCurrentTrip = await GetTrip(TripNames[0]);
            return IsShowingCurrentTrip;
        }

        public string GetCurrentTripPath()
        {
            // Returns an empty string when there are no trips; otherwise the full path of the
            // newest trip file.
            GetTripNames();
            if (TripNames.Length == 0)
                return "";

            return Helper.GetPath(TripFolderPath, TripNames[0] + ".xml");
        }

        public async Task<bool> LocationExists(bool GetStartAddress)
        {
            // Besides checking for a location, GetAddress writes the result into the start or end
            // fields of Data.
            if (!App.GPS.IsLocationAvailable)
                return false;
            return await GetAddress(GetStartAddress);
        }

        public async Task<bool> GetAddress(bool GetStartAddress)
        {
            // The location must be valid and the address lookup must succeed. An empty city with a
            // latitude above 0 counts as a failure, but an empty city with a latitude of 0 or
            // below is accepted.
            if (!App.GPS.IsValidLocation())
                return false;

            if (!await App.GPS.GetAddress())
                return false;

            if (App.GPS.City == "" && App.GPS.Latitude > 0)
                return false;

            if (GetStartAddress)
            {
                Data.StartCity = App.GPS.City;
                Data.StartState = App.GPS.State;
                Data.StartCountry = App.GPS.CountryName;
                Data.StartLatitude = App.GPS.Latitude;
                Data.StartLongitude = App.GPS.Longitude;
            }
            else
            {
                Data.EndCity = App.GPS.City;
                Data.EndState = App.GPS.State;
                Data.EndCountry = App.GPS.CountryName;
                Data.EndLatitude = App.GPS.Latitude;
                Data.EndLongitude = App.GPS.Longitude;
            }

            return true;
        }

        //
        //   Save and send Trip
        //

        public async Task FuelFillUp()
        {
            // With confirmation on, the user confirms first; with it off, a notice is shown after
            // the tank is marked filled. FuelTankFilled runs in demo mode too, after a demo
            // notice.
            if (App.Settings.Data.ConfirmFuelFillUp)
                if (await App.Alert.ShowConfirmAlertYesNo(Language.Base.Trip_FuelFillUp, Language.Base.Trip_ConfirmFuelFillUp.Replace(DemoDataToken, DemoData)) == false)
                    return;

            if (App.IsDemoMode)
                await App.Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Trip_DemoFillUpNotice);

            App.Vehicle.FuelTankFilled();

            if (!App.Settings.Data.ConfirmFuelFillUp)
                await App.Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Trip_FuelTankFilled.Replace(DemoDataToken, DemoData));
        }

        public async Task EmailTrip(string TripName)
        {
            try
            {
                // Each trip that loads triggers WriteEmailFile, which reopens Trips.csv and writes
                // every trip to it.
                GetTripNames();

                foreach (string AFile in TripNames)
                    if (await GetTrip(AFile))
                        await WriteEmailFile();

                // Loading trips replaced Data, so the trip being emailed is loaded again; if it
                // fails, nothing is sent.
                if (!await GetTrip(TripName))   // get back trip we were looking at
                    return;

                if (!await Email.CheckNetwork())
                    return;

                await App.Alert.ShowQuickInfoMessage(Language.Base.Trip_Emailing);

                // The page is disabled while sending. The finally block re-enables it, which also
                // runs on the early returns above.
                await App.DisablePage();

                string Subject = Language.Base.Trip_Trip + " " + TripName;
                string MessageBody = BuildTripFile(TripName);
                // The CSV file is attached and the text summary built from Data is the body.
                string TripFile = Helper.GetPath(TripFolderPath, EmailFileName);
                await Email.SendMail(App.Settings.Data.EmailAddress, "", Subject, MessageBody, TripFile, true);

                if (await Email.IsSent())
                    await App.Alert.ShowQuickSuccessMessage(Email.AlertMessage);
                else
                    await App.Alert.ShowAlert(Language.Base.Trip_EmailButton, Email.AlertMessage);
            }
            catch (Exception ex)
            {
                await Email.SendNotification("Trip EmailTrip", ex, Helper.GetMethodTrace());
            }
            finally
            {
                await App.EnablePage();
            }
        }

        private string BuildTripFile(string TripName)
        {
            // Builds the tab-aligned text summary for the trip in Data. GetTripTotals runs first,
            // so the totals match this trip.
            string Notes = "";
            if (Data.Notes != "")
                Notes = Language.Base.Trip_Notes + ":\t\t" + Data.Notes + "\r\n\r\n";

            GetTripTotals();
            string Hours = "";
            string Days = "";
            string Hours1 = "";
            string Minutes = "";
            TimeSpan TripDurationTS = new TimeSpan(TripDuration);
            // Holds the truncated total hours. Duration is total hours plus minutes, and a
            // breakdown is added when the trip lasts a day or more. For example, 1 day 2 hours 5
            // minutes gives "26 Hours 5 Minutes (1 Days 2 Hours 5 Minutes)".
            int seconds = (int)Math.Truncate(TripDurationTS.TotalHours);
            if (seconds > 0)
                Hours = seconds.ToString() + " " + Language.Base.Hours + " ";
            if (TripDurationTS.Days > 0)
                Days = TripDurationTS.Days.ToString() + " " + Language.Base.Days + " ";
            if (TripDurationTS.Hours > 0)
                Hours1 = TripDurationTS.Hours.ToString() + " " + Language.Base.Hours + " ";
            if (TripDurationTS.Minutes > 0)
                Minutes = TripDurationTS.Minutes.ToString() + " " + Language.Base.Minutes;
            string Duration = Hours + Minutes;
            if (TripDurationTS.Days > 0)
                Duration += " (" + Days + Hours1 + Minutes + ")";


            string TripDefUsedRow = "";
            string TripDefUsedRow1 = "";
            string TripDefUsedRow2 = "";
            string TripDefEconomyRow = "";
            // DEF rows appear only when the trip's DEF total is 0 or more; a NotSet total leaves
            // them out.
            if (TripDefUsed >= 0)
            {
                TripDefUsedRow = Language.Base.Trip_DefUsed + ":\t" + Helper.FormatNumber(Data.StartDefUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n";
                TripDefUsedRow1 = Language.Base.Trip_DefUsed + ":\t" + Helper.FormatNumber(Data.EndDefUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n";
                TripDefUsedRow2 = Language.Base.Trip_DefUsed + ":\t" + Helper.FormatNumber(TripDefUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n";
                TripDefEconomyRow = Language.Base.Trip_DefEconomy + ":\t" + Helper.FormatNumber(TripDefEconomy, 2, true) + Helper.GetUM(UnitOfMeasures.FuelEcon) + "\r\n";
            }

            string StartCity = Data.StartCity;
            string StartState = Data.StartState;
            string StartCountry = Data.StartCountry;
            // Without a city name, the latitude and longitude appear in the city and state
            // positions.
            if (StartCity == "")
            {
                StartCity = App.GPS.ToString(Data.StartLatitude, -1);
                StartState = App.GPS.ToString(Data.StartLongitude, -1);
            }

            string EndCity = Data.EndCity;
            string EndState = Data.EndState;
            string EndCountry = Data.EndCountry;
            if (EndCity == "")
            {
                EndCity = App.GPS.ToString(Data.EndLatitude, -1);
                EndState = App.GPS.ToString(Data.EndLongitude, -1);
            }

            string VIN = "";
            if (Data.VIN != "")
                VIN = Language.Base.Trip_VIN + ":\t\t" + Data.VIN + "\r\n";
            string TruckNo = "";
            if (Data.TruckNo != "")
                TruckNo = Language.Base.Trip_TruckNo + ":\t" + Data.TruckNo + "\r\n";
            string VehicleInfo = "";
            // The vehicle header appears only if there is a VIN or a truck number to show under
            // it.
            if (VIN != "" || TruckNo != "")
                VehicleInfo = "\r\n----- " + Language.Base.Trip_VehicleInfo.Replace("#Vehicle#", App.VehicleType) + " -----\r\n\r\n";

            string MessageBody = Language.Base.Trip_Trip + ":\t\t" + Helper.FormatStringNA(TripName) + "\r\n\r\n" +
                Notes +
                "----- " + Language.Base.Trip_Start + " -----\r\n\r\n" +
                Language.Base.Date + ":\t\t" + Helper.FormatDate(Data.StartDate, true) + " (" + Language.Base.HomeTime + ")\r\n" +
                Language.Base.Trip_Location + ":\t" + Helper.FormatStringNA(StartCity) + ", " + Helper.FormatStringNA(StartState) + ", " + Helper.FormatStringNA(StartCountry) + "\r\n" +
                Language.Base.Trip_Odometer + ":\t" + Helper.FormatNumber(Data.StartOdometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance) + "\r\n\r\n" +
                "----- " + Language.Base.Trip_End + " -----\r\n\r\n" +
                Language.Base.Date + ":\t\t" + Helper.FormatDate(Data.EndDate, true) + " (" + Language.Base.HomeTime + ")\r\n" +
                Language.Base.Trip_Location + ":\t" + Helper.FormatStringNA(EndCity) + ", " + Helper.FormatStringNA(EndState) + ", " + Helper.FormatStringNA(EndCountry) + "\r\n" +
                Language.Base.Trip_Odometer + ":\t" + Helper.FormatNumber(Data.EndOdometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance) + "\r\n\r\n" +
                "----- " + Language.Base.Trip_Totals + " -----\r\n\r\n" +
                Language.Base.Trip_Distance + ":\t" + Helper.FormatNumber(TripDistance, 1, true) + Helper.GetUM(UnitOfMeasures.Distance) + "\r\n" +
                Language.Base.Trip_Duration + ":\t" + Duration + "\r\n" +
                Language.Base.Trip_TotalHours + ":\t" + Helper.FormatNumber(TripTotalHours, 1, true) + "\r\n" +
                Language.Base.Trip_IdleHours + ":\t" + Helper.FormatNumber(TripIdleHours, 1, true) + "\r\n\r\n" +
                Language.Base.Trip_FuelUsed + ":\t" + Helper.FormatNumber(TripFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n" +
                Language.Base.Trip_IdleFuelUsed + ":\t" + Helper.FormatNumber(TripIdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n" +
                TripDefUsedRow2 +
                Language.Base.Trip_NonEngine + ":\t" + Helper.FormatNumber(Data.NonEngineFuelUsed, 2, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n\r\n" +
                Language.Base.Trip_TripEconomy + ":\t" + Helper.FormatNumber(TripFuelEconomy, 2, true) + Helper.GetUM(UnitOfMeasures.FuelEcon) + "\r\n" +
                Language.Base.Trip_DriveEconomy + ":\t" + Helper.FormatNumber(TripDriveEconomy, 2, true) + Helper.GetUM(UnitOfMeasures.FuelEcon) + "\r\n" +
                TripDefEconomyRow +
                VehicleInfo + VIN + TruckNo + "\r\n" +
                "----- " + Language.Base.Trip_StartLife + " -----\r\n\r\n" +
                Language.Base.Trip_Odometer + ":\t" + Helper.FormatNumber(Data.StartOdometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance) + "\r\n" +
                Language.Base.Trip_TotalHours + ":\t" + Helper.FormatNumber(Data.StartTotalHours, 1, true) + "\r\n" +
                Language.Base.Trip_IdleHours + ":\t" + Helper.FormatNumber(Data.StartIdleHours, 1, true) + "\r\n" +
                Language.Base.Trip_FuelUsed + ":\t" + Helper.FormatNumber(Data.StartFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n" +
                Language.Base.Trip_IdleFuelUsed + ":\t" + Helper.FormatNumber(Data.StartIdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n" +
                TripDefUsedRow + "\r\n" +
                "----- " + Language.Base.Trip_EndLife + " -----\r\n\r\n" +
                Language.Base.Trip_Odometer + ":\t" + Helper.FormatNumber(Data.EndOdometer, 1, true) + Helper.GetUM(UnitOfMeasures.Distance) + "\r\n" +
                Language.Base.Trip_TotalHours + ":\t" + Helper.FormatNumber(Data.EndTotalHours, 1, true) + "\r\n" +
                Language.Base.Trip_IdleHours + ":\t" + Helper.FormatNumber(Data.EndIdleHours, 1, true) + "\r\n" +
                Language.Base.Trip_FuelUsed + ":\t" + Helper.FormatNumber(Data.EndFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n" +
                Language.Base.Trip_IdleFuelUsed + ":\t" + Helper.FormatNumber(Data.EndIdleFuelUsed, 1, true) + Helper.GetUM(UnitOfMeasures.Volume) + "\r\n" +
                TripDefUsedRow1 +
                "\r\n";
            return MessageBody;
        }

        private async Task<bool> OpenEmailFile()
        {
            try
            {
                // Opens Trips.csv for writing. A sharing violation is reported by notification but
                // treated as success, so the caller goes on to write through TripFile.
                TripFile = Helper.GetOutputStream(TripFolderPath, EmailFileName);
                return true;
            }
            catch (Exception e)
            {
                if (e.Message.StartsWith("Sharing violation"))
                {
                    await Email.SendNotification("Trip OpenTripFile - Sharing violation ignored.", e, Helper.GetMethodTrace());
                    return true;
                }
                else
                {
                    await Email.SendNotification("Trip OpenTripFile", e, Helper.GetMethodTrace());
                    return false;
                }
            }
        }

        private async Task CloseEmailFile()
        {
            try
            {
                // Waits 200 before and after flushing and closing. An error whose message contains
                // "ObjectDisposed_FileClosed" is ignored without a notification.
                await Helper.SleepAsync(200);
                TripFile.Flush();
                TripFile.Close();
                TripFile.Dispose();
                await Helper.SleepAsync(200);
            }
            catch (Exception e)
            {
                if (e.Message.Contains("ObjectDisposed_FileClosed"))
                    return;
                await Email.SendNotification("Trip CloseTripFile", e, Helper.GetMethodTrace());
            }
        }
        private async Task WriteEmailFile()
        {
            try
            {
                // Writes the header, then one row for each trip that loads, oldest first. Each
                // GetTrip replaces Data, so Data ends up holding the last trip loaded.
                if (!await OpenEmailFile())
                    return;

                WriteEmailHeader();

                GetTripNames(true);
                foreach (string AFile in TripNames)
                    if (await GetTrip(AFile))
                        WriteEmailRecord();

                await CloseEmailFile();

                // Restores the newest-first list so TripNames[0] is the current trip again for
                // other callers.
                GetTripNames();
            }
            catch (Exception e)
            {
                await Email.SendNotification("Trip WriteTripFile", e, Helper.GetMethodTrace());
            }
        }
        private string FormatNumber(double Number, int Decimals)
        {
            // Commas are removed so a formatted number stays in one CSV column; for example,
            // "1,234.5" becomes "1234.5".
            return Helper.FormatNumber(Number, Decimals, true).Replace(",", "");
        }

        private void WriteEmailHeader()
        {
            string Comma = "";
            // The truck number column is added only for the CLT product. WriteEmailRecord adds the
            // same column under the same condition, so the headers and values stay aligned.
            if (App.FennoVanApp == FennoVanProducts.CLT)
                Comma = Language.Base.Trip_TruckNo + ",";
            TripRow = Language.Base.Trip_Name + "," + Language.Base.Trip_VIN + "," + Comma +
                        Language.Base.Trip_StartDateHome + "," + Language.Base.Trip_StartCity + "," + Language.Base.Trip_StartState + "," + Language.Base.Trip_StartCountry + "," + Language.Base.Trip_StartLatitude + "," + Language.Base.Trip_StartLongitude + "," + Language.Base.Trip_StartOdometer + "," + Language.Base.Trip_StartTotalHours + "," + Language.Base.Trip_StartIdleHours + "," + Language.Base.Trip_StartFuelUsed + "," + Language.Base.Trip_StartIdleFuelUsed + "," + Language.Base.Trip_StartDefUsed + "," +
                        Language.Base.Trip_EndDateHome + "," + Language.Base.Trip_EndCity + "," + Language.Base.Trip_EndState + "," + Language.Base.Trip_EndCountry + "," + Language.Base.Trip_EndLatitude + "," + Language.Base.Trip_EndLongitude + "," + Language.Base.Trip_EndOdometer + "," + Language.Base.Trip_EndTotalHours + "," + Language.Base.Trip_EndIdleHours + "," + Language.Base.Trip_EndFuelUsed + "," + Language.Base.Trip_EndIdleFuelUsed + "," + Language.Base.Trip_EndDefUsed + "," +
                        Language.Base.Trip_Trip + " " + Language.Base.Trip_Distance + "," + Language.Base.Trip_Trip + " " + Language.Base.Trip_Duration + "," + Language.Base.Trip_Trip + " " + Language.Base.Trip_TotalHours + "," + Language.Base.Trip_Trip + " " + Language.Base.Trip_IdleHours + "," + Language.Base.Trip_Trip + " " + Language.Base.Trip_FuelUsed + "," + Language.Base.Trip_Trip + " " + Language.Base.Trip_IdleFuelUsed + "," + Language.Base.Trip_Trip + " " + Language.Base.Trip_DefUsed + "," + Language.Base.Trip_NonEngineFuelUsed + "," + Language.Base.Trip_TripEconomy + "," + Language.Base.Trip_DriveEconomy + "," + Language.Base.Trip_TripNotes + "\r\n";
            byte[] TripRowBytes = System.Text.Encoding.UTF8.GetBytes(TripRow);
            TripFile.Write(TripRowBytes, 0, TripRowBytes.Length);
        }

        private void WriteEmailRecord()
        {
            GetTripTotals();
            string Duration;
            // A negative duration, such as an unended trip whose EndDate is 0, is written as the
            // "not available" text.
            if (TripDuration < 0)
                Duration = App.Settings.Data.NotAvailable;
            else
            {
                TimeSpan TripDurationTS = new TimeSpan(TripDuration);
                // Total hours are not wrapped at 24, so 26 hours 5 minutes 30 seconds is written
                // as "26:05:30".
                Duration = Math.Truncate(TripDurationTS.TotalHours).ToString() + TripDurationTS.ToString(@"\:mm\:ss");
            }

            string TruckNo = "";
            if (App.FennoVanApp == FennoVanProducts.CLT)
                TruckNo = "\"" + Data.TruckNo + "\",";

            // Name, truck number and notes are quoted; city, state, country and VIN are written as
            // they are.
            TripRow = "\"" + Data.Name + "\"," + Data.VIN + "," + TruckNo +
                Helper.FormatDate(Data.StartDate, "MM/dd/yyyy HH:mm:ss", true) + "," +
                Data.StartCity + "," + Data.StartState + "," + Data.StartCountry + "," +
                App.GPS.ToString(Data.StartLatitude, -1) + "," + App.GPS.ToString(Data.StartLongitude, -1) + "," +
                FormatNumber(Data.StartOdometer, 1) + "," + FormatNumber(Data.StartTotalHours, 1) + "," +
                FormatNumber(Data.StartIdleHours, 1) + "," + FormatNumber(Data.StartFuelUsed, 1) + "," +
                FormatNumber(Data.StartIdleFuelUsed, 1) + "," + FormatNumber(Data.StartDefUsed, 1) + "," +
                Helper.FormatDate(Data.EndDate, "MM/dd/yyyy HH:mm:ss", true) + "," +
                Data.EndCity + "," + Data.EndState + "," + Data.EndCountry + "," +
                App.GPS.ToString(Data.EndLatitude, -1) + "," + App.GPS.ToString(Data.EndLongitude, -1) + "," +
                FormatNumber(Data.EndOdometer, 1) + "," + FormatNumber(Data.EndTotalHours, 1) + "," +
                FormatNumber(Data.EndIdleHours, 1) + "," + FormatNumber(Data.EndFuelUsed, 1) + "," +
                FormatNumber(Data.EndIdleFuelUsed, 1) + "," + FormatNumber(Data.EndDefUsed, 1) + "," +
                FormatNumber(TripDistance, 1) + "," + Duration + "," + FormatNumber(TripTotalHours, 2) + "," + FormatNumber(TripIdleHours, 2) + "," +
                FormatNumber(TripFuelUsed, 2) + "," + FormatNumber(TripIdleFuelUsed, 2) + "," + FormatNumber(TripDefUsed, 2) + "," + FormatNumber(Data.NonEngineFuelUsed, 2) + "," +
                FormatNumber(TripFuelEconomy, 2) + "," + FormatNumber(TripDriveEconomy, 2) + ",\"" + Data.Notes + "\"\r\n";
            byte[] TripRowBytes = System.Text.Encoding.UTF8.GetBytes(TripRow);
            TripFile.Write(TripRowBytes, 0, TripRowBytes.Length);
        }
    }
}
