/*
 * Supplies image file names as string constants, grouped into screen controls, status indicators,
 * compass map headings and brand logos. The names are bare files with no path, and the folder is
 * kept separately in Folder. MapImage turns a compass direction code into one of the map names.
 * SplashImage and LogoImage build a name at run time from the current App.FennoVanApp value rather
 * than picking one of the constants.
 */
using System;

namespace FennoVan
{
	public class Images
    {
        /// <summary>
        /// None of the names in this class include this folder and nothing here joins them, so a
        /// full path must be formed by combining the two. Being const, every value is copied into
        /// calling code when it is compiled, so changing one needs those callers rebuilt.
        /// </summary>
        public const string Folder = "Resources/Images";
        public const string Back = "back.png";
        public const string Home = "home.png";
        public const string Trip = "trip.png";
        public const string Drive = "drive.png";
        public const string Repair = "repair.png";
        public const string DashView = "dash.png";
        public const string DashCustomize = "dash_customize.png";
        public const string Faults = "faults.png";
        public const string TPMS = "tpms.png";
        public const string Info = "info.png";
        public const string Logging = "logging.png";
        public const string Settings = "settings.png";
        public const string About = "about.png";
        public const string Connect = "connect.png";
        public const string Close = "close.png";
        public const string BackArrow = "back_arrow.png";
        public const string Next = "next.png";
        public const string Previous = "prev.png";
        public const string MoreUp = "more_up.png";
        public const string MoreDown = "more_down.png";
        public const string MoreBoth = "more_both.png";
        public const string Dimmer = "dimmer.png";
        public const string FuelFill = "fuel.png";
        public const string TripReset = "trip_reset.png";
        public const string NightMode = "night_mode.png";
        public const string Reconnect = "reconnect.png";
        public const string NoImage = "no_image.png";
        public const string NoBackground = "no_background.png";
        public const string BrakeLightOn = "brake_light_on.png";
        public const string BrakeLightOff = "brake_light_off.png";
        public const string GearDay = "gear_day.png";
        public const string GearNight = "gear_night.png";
        public const string CruiseDay = "cruise_day.png";
        public const string CruiseNight = "cruise_night.png";
        public const string EngineNA = "engine_na.png";
        public const string EngineGood = "engine_good.png";
        public const string EngineDanger = "engine_danger.png";
        public const string EngineWarning = "engine_warning.png";
        public const string TiresNA = "tires_na.png";
        public const string TiresGood = "tires_good.png";
        public const string TiresDanger = "tires_danger.png";
        public const string TiresWarning = "tires_warning.png";
        public const string RegenNA = "regen_na.png";
        public const string RegenActive = "regen_active.png";
        public const string RegenInactive = "regen_inactive.png";
        public const string RetarderNA = "retarder_na.png";
        public const string RetarderEngaged = "retarder_engaged.png";
        public const string RetarderDisengaged = "retarder_disengaged.png";
        /// <summary>
        /// These eight compass names are the ones MapImage returns for a matching direction code;
        /// MapPaused below is its fallback for any other input.
        /// </summary>
        public const string MapEast = "map_e.png";
        public const string MapWest = "map_w.png";
        public const string MapNorth = "map_n.png";
        public const string MapSouth = "map_s.png";
        public const string MapNorthEast = "map_ne.png";
        public const string MapNorthWest = "map_nw.png";
        public const string MapSouthEast = "map_se.png";
        public const string MapSouthWest = "map_sw.png";
        public const string MapPaused = "map_paused.png";
        public const string Logo = "logo.png";
        public const string LogoApps = "logo_apps.png";
        public const string LogoMotorhome = "logo_motorhomes.png";
        public const string LogoSplash = "logo_splash.png";
        public const string LogoTrucks = "logo_trucks.png";
        public const string LogoYachts = "logo_yachts.png";

        #region Static Methods

        /// <summary>
        /// Matching is exact and case sensitive on the whole string. "NE" gives "map_ne.png", while
        /// "ne", "NNE", an empty string or null all fall to the discard arm and give
        /// "map_paused.png". Adding a heading means adding both a constant and an arm here.
        /// </summary>
        public static string MapImage(string Direction)
        {
            return Direction switch
            {
                "E" => MapEast,
                "W" => MapWest,
                "N" => MapNorth,
                "S" => MapSouth,
                "NE" => MapNorthEast,
                "NW" => MapNorthWest,
                "SE" => MapSouthEast,
                "SW" => MapSouthWest,
                _ => MapPaused,
            };
        }

        #endregion

        #region Static Properties

        /// <summary>
        /// The file name is built from the name of App.FennoVanApp in lower case, so each value it
        /// can take needs a matching "splash_&lt;name&gt;.png" in the images folder. Renaming that
        /// value changes the file looked up. ToLower uses the current culture, so under some
        /// cultures letters such as "I" may not lower to plain ASCII.
        /// </summary>
        public static string SplashImage => "splash_" + App.FennoVanApp.ToString().ToLower() + ".png";

        /// <summary>
        /// Built the same way as SplashImage, so a value named Trucks would give "logo_trucks.png".
        /// The result is computed on every read and is not tied to the Logo constants above, so
        /// renaming one of them does not change what this returns.
        /// </summary>
        public static string LogoImage => "logo_" + App.FennoVanApp.ToString().ToLower() + ".png";
        
        #endregion
    }
}
