/*
 * Supplies the App's English interface wording as public string fields on ILanguage, one field per
 * label, button, help text, notice or alert. No text is chosen or computed here: each field gets
 * its value from its initializer when an ILanguage instance is built, in declaration order, and
 * keeps it until other code assigns over it. Many values are fragments meant to be joined to a
 * neighbour, so their leading spaces, trailing spaces and "\n\n" pairs are part of what the field
 * promises. #Name# tokens mark places to be filled. Field-name prefixes such as Startup_, Trip_,
 * Dash_, Gauges_, Settings_ and Alert_ group the text by page or feature.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoVan
{
    /// <summary>
    /// Holds every piece of interface text as a public, writable string field; the initializers are
    /// the English wording, and any field can be reassigned on an instance to swap in other
    /// wording. Text between # marks is a placeholder token, not display wording, so other wording
    /// sets must keep each token spelled exactly as it is here, odd spellings included.
    /// </summary>
    public partial class ILanguage
    {
        /// <summary>
        /// A file name rather than display text, so it has to name a file that exists under exactly
        /// this spelling.
        /// </summary>
        public string EULA_FileName = "EULA_English.html";
        /// <summary>
        /// Date, LocalTime and HomeTime hold single words (Date, Local, Home), so they read as
        /// short tags beside a time value. The longer forms that already include the word Time are
        /// separate fields, Logging_LocalDate, Logging_HomeDate and Gauges_LocalTime. Changing one
        /// of these leaves the others as they are.
        /// </summary>
        public string Date = "Date";
        public string LocalTime = "Local";
        public string HomeTime = "Home";
        /// <summary>
        /// Short unit words that follow a number, e.g. "3 days" or "12 mins"; they carry no leading
        /// space, so the space has to come from the joining code.
        /// </summary>
        public string Days = "days";
        /// <summary>
        /// Hours is spelled out, while Minutes and Seconds use the short forms mins and secs. A
        /// duration joined from these with spaces reads "2 hours 15 mins 30 secs". Each unit is its
        /// own field, so a wording set can shorten or lengthen one without touching the rest.
        /// </summary>
        public string Hours = "hours";
        public string Minutes = "mins";
        public string Seconds = "secs";
        /// <summary>
        /// A single capitalised word with no punctuation, so it can stand in for any value or name
        /// that has nothing better to show. It is separate from Common_NA, the two-letter form, and
        /// from CustomColors_DataNA, the spelled-out "Not Available".
        /// </summary>
        public string Unknown = "Unknown";
        /// <summary>
        /// The trailing space lets this sit directly before another word, e.g. "Demo " + "Trip"
        /// gives "Demo Trip".
        /// </summary>
        public string Demo_Prefix = "Demo ";
        /// <summary>
        /// A bare plural noun. The full selection wording lives in Startup_AppSelection and the
        /// Startup_App edition names, so this one stays short enough for a heading or a tab.
        /// </summary>
        public string Apps = "Apps";

        /// <summary>
        /// Truck, Yacht, Motorhome and FireTruck are the singular vehicle nouns, one per edition,
        /// in the same order as the plural Startup_AppTrucks list below. Texts in this class add
        /// both "'s" and a bare "s" after #Vehicle#, e.g. "#Vehicle#'s VIN" and "#Vehicle#s that do
        /// not have", so each word here must read correctly with either suffix. FireTruck keeps its
        /// inner space, which gives "Fire Truck's" and "Fire Trucks".
        /// </summary>
        public string Truck = "Truck";
        public string Yacht = "Yacht";
        public string Motorhome = "Motorhome";
        public string FireTruck = "Fire Truck";

        /// <summary>
        /// Two capital letters with no periods, short enough for a narrow gauge or table cell. The
        /// longer Unknown and CustomColors_DataNA would not fit there.
        /// </summary>
        public string Common_NA = "NA";
        /// <summary>
        /// Common_Demo is the bare word and Common_DemoMode the name of the mode. Demo_Prefix above
        /// is the same word with a trailing space for joining, and Settings_DemoMode repeats "Demo
        /// Mode" in its own field. A wording set has to change all four to stay consistent.
        /// </summary>
        public string Common_Demo = "Demo";
        public string Common_DemoMode = "Demo Mode";
        /// <summary>
        /// Starts with a space and has no capital because it finishes a sentence begun by fragments
        /// that end in "or" or "and", such as Settings_Backup_Error, Settings_Restore_Error and
        /// Alert_SystemErrorContinue. For example "There was a system error backing up your file.
        /// Try again or" + this reads "...Try again or contact ... for assistance."
        /// </summary>
        public string Common_ContactSupport = " contact FennoVan Support (support@vendor.example) for assistance.";

        /// <summary>
        /// Starts with two newlines so it can be appended straight after a full message as its own
        /// paragraph; unlike Common_ContactSupport it is a complete sentence.
        /// </summary>
        public string Common_ContactSupportNewLine = "\n\nIf this continues, contact FennoVan Support (support@vendor.example) for assistance.";

        /// <summary>
        /// The heading shown over the edition choices that follow. It is a complete phrase in title
        /// case rather than a fragment, and it contains the product name, so a wording set should
        /// keep that name as it is.
        /// </summary>
        public string Startup_AppSelection = "Select your FennoVan Application";
        /// <summary>
        /// Startup_AppTrucks through Startup_AppFirefighters are the plural edition names, in the
        /// same order as the singular vehicle words above. The last one names the people
        /// ("Firefighters") rather than the vehicle, so the two lists do not pair word for word.
        /// </summary>
        public string Startup_AppTrucks = "Trucks";
        public string Startup_AppYachts = "Yachts";
        public string Startup_AppMotorhomes = "Motorhomes";
        public string Startup_AppFirefighters = "Firefighters";

        /// <summary>
        /// A title for the startup sequence. Every Startup_Initializing and Startup_Checking text
        /// that follows ends in three dots, which marks a step still in progress rather than a
        /// finished one.
        /// </summary>
        public string Startup_AppStartup = "App Startup";
        /// <summary>
        /// The general wait line has a comma before "please wait". The step messages after it drop
        /// that phrase and only name the step, e.g. "Initializing Database...".
        /// </summary>
        public string Startup_Initializing = "Initializing, please wait...";
        public string Startup_InitializingTrips = "Initializing Trips...";
        public string Startup_InitializingDash = "Initializing Dash...";
        /// <summary>
        /// Startup_CheckingInternet sits between the two "Initializing" groups. Its declaration
        /// order here does not force any display order; the fields are simply listed in this
        /// sequence.
        /// </summary>
        public string Startup_CheckingInternet = "Checking Internet...";
        public string Startup_InitializingDatabase = "Initializing Database...";
        public string Startup_InitializingEmail = "Initializing Email...";
        /// <summary>
        /// Startup_CheckingPermissions, CheckingBluetooth, CheckingGPS and CheckingCompass share
        /// the "Checking X..." shape. Status_CheckingBluetooth further down holds exactly the same
        /// text as Startup_CheckingBluetooth, but it is a separate field, so editing one leaves the
        /// other unchanged.
        /// </summary>
        public string Startup_CheckingPermissions = "Checking Permissions...";
        public string Startup_CheckingBluetooth = "Checking Bluetooth...";
        public string Startup_CheckingGPS = "Checking GPS...";
        public string Startup_CheckingCompass = "Checking Compass...";
        /// <summary>
        /// #HideStartupAlerts# is a token for the setting's name, not literal text.
        /// </summary>
        public string Startup_HideStartupAlerts = "You can reduce the number of Startup alerts with the App Setting '#HideStartupAlerts#'.";

        ////////////////////////////////////////////////////
        //
        // Permissions
        //
        //
        public string Startup_PermissionNeeds = "FennoVan Apps needs you to grant the following permissions ";
        /// <summary>
        /// The core location request; Startup_PermissionLocationAlways and
        /// Startup_PermissionLocationDowngrade both begin with a space or blank lines so they can
        /// be appended to it.
        /// </summary>
        public string Startup_PermissionLocation = "FennoVan Apps needs you to grant Location permission for Trips, Data Logging, Dash Maps, and Bluetooth Low Energy (BLE) Adapter connection.\n\nYou must now set the permission to Allow 'All the time or Only while using the App'.";
        /// <summary>
        /// Leading space: this is appended to Startup_PermissionLocation, not shown alone.
        /// </summary>
        public string Startup_PermissionLocationAlways = " For better performance, it is recommended to set the permission to 'Always or Allow all the time'.";
        /// <summary>
        /// Multi-paragraph text; the two blank lines before the final line keep the link on its own
        /// line.
        /// </summary>
        public string Startup_PermissionDenied = "Permissions denied. The App will now end.\n\nIf this continues, you need to either set the permissions manually or re-install the App.\n\nSee the Getting Started document's App Permissions section for more information.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// These lowercase "to ..." fragments complete Startup_PermissionNeeds, whose trailing
        /// space separates the two, e.g. "...grant the following permissions to connect to the
        /// Adapter."
        /// </summary>
        public string Startup_PermissionConnect = "to connect to the Adapter.";
        /// <summary>
        /// Another lower-case "to ..." fragment with no leading space. It relies on the space that
        /// ends Startup_PermissionNeeds, giving "...grant the following permissions to save and
        /// access App Settings and App Files."
        /// </summary>
        public string Startup_PermissionStorage = "to save and access App Settings and App Files.";
        /// <summary>
        /// Starts with its own space, unlike the other "to ..." fragments, so joined after
        /// Startup_PermissionNeeds it gives two spaces before "to".
        /// </summary>
        public string Startup_PermissionWriteSettings = " to set the App Brightness and other settings.\n\nNote, you must find and select FennoVan Apps, then allow the setting.";
        /// <summary>
        /// Has the same fragment shape as Startup_PermissionStorage, lower-case "to" and a closing
        /// full stop, so nothing else has to follow it once it is joined.
        /// </summary>
        public string Startup_PermissionNotifications = "to notify you of App events and errors.";
        /// <summary>
        /// A complete two-sentence message rather than a fragment. It starts with a capital and has
        /// no leading space, so it reads on its own instead of after Startup_PermissionNeeds. Its
        /// second sentence sends the user to the Permissions setting to undo the choice.
        /// </summary>
        public string Startup_PermissionNotificationsDenied = "You will not be notified of any App events or errors. You can change this in the Permissions setting of FennoVan Apps.";
        /// <summary>
        /// Begins with a blank line so it reads as a separate note when appended to a location
        /// prompt.
        /// </summary>
        public string Startup_PermissionLocationDowngrade = "\n\nNote, if you downgrade the permission the App will terminate.";

        ////////////////////////////////////////////////////
        //
        // Location Disclosure
        //
        //
        public string Startup_LocationDisclosureTitle = "Location Disclosure";
        /// <summary>
        /// Joined with + from string literals, so the compiler folds it into one constant; each
        /// part ends in "\n\n" so the reasons appear as separate paragraphs.
        /// </summary>
        public string Startup_LocationDisclosure = "FennoVan Apps collects location data to enable Dash Maps, Trip locations, Data Logging locations, and Bluetooth Low Energy (BLE) Adapter connection. Location data is retrieved even when the App is closed or not in use (ie. Background Location).\n\n" +
            "FennoVan Apps requires the Background Location permission for the following reasons:\n\n" +
            "For connecting the App to the Adapter since Android requires Background Location permission for a Bluetooth Low Energy connection.\n\n" +
            "For showing your Map location in your custom dash. This requires your current GPS location.\n\n" +
            "For recording your current Trip while you are driving. This includes engine data (Adapter connection) and your current GPS location.\n\n" +
            "For Data Logging to analyze your engine's fuel economy over variable terrain. This also includes engine data and your current GPS location.";

        /// <summary>
        /// EULA_Title through EULA_Decline are the licence screen's parts: a heading, a checkbox
        /// statement ending in a full stop, a second checkbox line, and the two buttons. Home_EULA
        /// and Settings_ShowEULA use the abbreviation EULA, so a wording set that spells it out
        /// here should check those two as well.
        /// </summary>
        public string EULA_Title = "End User License Agreement";
        public string EULA_Agree = "I have read and agree to the terms of the agreement.";
        public string EULA_DoNotShowEULA = "Do not show this again.";
        public string EULA_Accept = "Accept";
        public string EULA_Decline = "Decline";

        /// <summary>
        /// The Home_ words are short page and tile names, mostly one word, so they fit a grid of
        /// navigation buttons. Home_Testing is the one whose text, "Assembly Test", does not follow
        /// from its field name; it matches Settings_AssemblyTest instead.
        /// </summary>
        public string Home_EULA = "EULA";
        public string Home_Home = "Home";
        public string Home_Trip = "Trip";
        public string Home_Drive = "Drive";
        public string Home_Repair = "Repair";
        public string Home_Dash = "Dash";
        public string Home_TPMS = "TPMS";
        public string Home_Faults = "Faults";
        public string Home_Info = "Info";
        public string Home_Customize = "Customize";
        public string Home_Logging = "Logging";
        public string Home_Remoting = "Remoting";
        public string Home_Settings = "Settings";
        public string Home_About = "About";
        public string Home_Testing = "Assembly Test";
        /// <summary>
        /// Home_TPMSConfig through Home_GaugeCustomize label the secondary pages reached from Home.
        /// Several repeat the wording of a Settings_ or Dash_ title in their own field, e.g.
        /// Home_FuelTanks and Settings_FuelTanks both hold "Fuel and DEF".
        /// </summary>
        public string Home_TPMSConfig = "TPMS Configuration";
        public string Home_FuelTanks = "Fuel and DEF";
        public string Home_SignalStrength = "Signal Strength";
        public string Home_AppColors = "App Colors";
        public string Home_AppAlerts = "App Alerts";
        public string Home_DealerOrder = "Dealer Order";
        public string Home_WebView = "Web View";
        public string Home_DashDownload = "Dash Download";
        public string Home_DashCustomize = "Customize Dash";
        public string Home_GaugeCustomize = "Customize Gauges";
        /// <summary>
        /// Home_Connect and Home_Disconnect are the two states of one action. Alert_AppNotClosed
        /// and Alert_PersistentDataWarning3 both point the user to the Home page Close button, so
        /// renaming Home_Close means those messages should name the new word too.
        /// </summary>
        public string Home_Connect = "Connect";
        public string Home_Disconnect = "Disconnect";
        public string Home_Close = "Close";

        /// <summary>
        /// Trip_Trip repeats Home_Trip's text in its own field, so the trip page heading and the
        /// home tile can be worded differently in another set.
        /// </summary>
        public string Trip_Trip = "Trip";
        public string Trip_NewTrip = "New Trip";
        public string Trip_Name = "Trip Name";
        public string Trip_VIN = "VIN";
        /// <summary>
        /// Names the truck outright instead of using the #Vehicle# token. Faults_TruckNo,
        /// Logging_TruckNo and Settings_TruckNo share this fixed wording, so in every edition these
        /// labels show the word Truck unless a wording set changes them.
        /// </summary>
        public string Trip_TruckNo = "Truck No";
        public string Trip_Notes = "Notes";
        public string Trip_TripNotes = "Trip Notes";

        /// <summary>
        /// Single-word button and column labels for the trip form. Trip_Total (singular) is a
        /// column or row word; Trip_Totals further down is the section heading.
        /// </summary>
        public string Trip_Add = "Add";
        public string Trip_Enter = "Enter";
        public string Trip_Total = "Total";
        /// <summary>
        /// Trip_NonEngine is the short column word and Trip_NonEngineFuelUsed the full label.
        /// Trip_UpdateNotesNotice and Trip_NonEngineFuelRemoved describe the same quantity in
        /// sentence form, so the three should use matching terms.
        /// </summary>
        public string Trip_NonEngine = "Non-Engine";
        public string Trip_NonEngineFuelUsed = "Non-Engine Fuel Used";
        /// <summary>
        /// Trip_AutoEmail and Trip_DeleteTrip read as a pair of options: "after Emailing" only
        /// makes sense once the first option sends the trip. Logging_EmailSaved and
        /// Logging_DeleteFile form the same pair for log files.
        /// </summary>
        public string Trip_AutoEmail = "Email when Trip is Ended";
        public string Trip_DeleteTrip = "Delete Trip after Emailing";
        /// <summary>
        /// Option labels in the "Ignore X" shape. Trip_IgnoreLocationNotice below explains the
        /// second one, and Trip_NoLocation2 refers to it through the #IgnoreTripLocation# token.
        /// </summary>
        public string Trip_IgnoreOdometer = "Ignore Odometer";
        public string Trip_IgnoreLocation = "Ignore Location";
        /// <summary>
        /// Puts a space before the three dots, unlike the Startup_ step messages, which attach the
        /// dots straight to the last word.
        /// </summary>
        public string Trip_LocationWait = "Retrieving location, please wait ...";
        /// <summary>
        /// The #UseGPS# token sits inside single quotes, so the quoting belongs to the text and the
        /// filler should be the bare setting name, e.g. 'Use GPS' from Settings_UseGPS.
        /// </summary>
        public string Trip_IgnoreLocationNotice = "You are ignoring location for this Trip. To ignore location for all trips, set the App Settings '#UseGPS#' option off.";
        /// <summary>
        /// The leading space lets this follow another sentence in the same paragraph, e.g.
        /// Trip_IgnoreLocationNotice + this gives "...option off. You will need to enter your Start
        /// and End locations manually."
        /// </summary>
        public string Trip_ManualLocations = " You will need to enter your Start and End locations manually.";
        /// <summary>
        /// Lists the three things that stay editable (Location, Notes and Non-Engine Fuel Used)
        /// using the same words as Trip_Location, Trip_Notes and Trip_NonEngineFuelUsed, so the
        /// user can find each one by its label.
        /// </summary>
        public string Trip_UpdateNotesNotice = "You can still update Location, Notes and Non-Engine Fuel Used for this Trip.";
        /// <summary>
        /// A yes/no question; Trip_ResetStarted and Trip_ResetEndStarted are the two possible
        /// confirmations after it.
        /// </summary>
        public string Trip_Reset = "Are you sure you want to end and start a new trip?";
        public string Trip_ResetStarted = "A new trip has been started.";
        public string Trip_ResetEndStarted = "The current trip has ended and a new trip started.";
        /// <summary>
        /// Trip_Start and Trip_End head the snapshot columns, and the "(Life to Date)" forms label
        /// the same columns when they hold lifetime totals. The parentheses are part of the text.
        /// Dash_View_TripStart and Dash_View_TripEnd repeat the short forms in their own fields.
        /// </summary>
        public string Trip_Start = "Trip Start";
        public string Trip_End = "Trip End";
        public string Trip_StartLife = "Trip Start (Life to Date)";
        public string Trip_EndLife = "Trip End (Life to Date)";
        public string Trip_Totals = "Trip Totals";
        /// <summary>
        /// Holds only "Start" although the field name says date, and Trip_EndDate holds only "End".
        /// The longer "Start Date" and "End Date" are the separate Trip_StartDateHome and
        /// Trip_EndDateHome fields further down.
        /// </summary>
        public string Trip_StartDate = "Start";
        /// <summary>
        /// The location parts come in the same five-field order for both ends of a trip: City,
        /// State, Country, Latitude, Longitude. Alert_ShowMap lists the same five parts as tokens,
        /// in that same order.
        /// </summary>
        public string Trip_StartCity = "Start City";
        public string Trip_StartState = "Start State";
        public string Trip_StartCountry = "Start Country";
        public string Trip_StartLatitude = "Start Latitude";
        public string Trip_StartLongitude = "Start Longitude";
        public string Trip_EndDate = "End";
        public string Trip_EndCity = "End City";
        public string Trip_EndState = "End State";
        public string Trip_EndCountry = "End Country";
        public string Trip_EndLatitude = "End Latitude";
        public string Trip_EndLongitude = "End Longitude";
        public string Trip_Location = "Location";
        public string Trip_Duration = "Duration";
        /// <summary>
        /// Start/End pairs for each running counter: odometer, total hours, idle hours, fuel used,
        /// idle fuel used and DEF used. The idle fuel labels shorten to "Idle Used" to keep the
        /// column narrow, and each pair is separate so either side can be reworded alone.
        /// </summary>
        public string Trip_StartOdometer = "Start Odometer";
        public string Trip_EndOdometer = "End Odometer";
        public string Trip_StartTotalHours = "Start Total Hours";
        public string Trip_EndTotalHours = "End Total Hours";
        public string Trip_StartIdleHours = "Start Idle Hours";
        public string Trip_EndIdleHours = "End Idle Hours";
        public string Trip_StartFuelUsed = "Start Fuel Used";
        public string Trip_EndFuelUsed = "End Fuel Used";
        public string Trip_StartIdleFuelUsed = "Start Idle Used";
        public string Trip_EndIdleFuelUsed = "End Idle Used";
        public string Trip_StartDefUsed = "Start Def Used";
        public string Trip_EndDefUsed = "End Def Used";
        /// <summary>
        /// The trip result labels. Trip_FuelEconomy holds "Life Economy", not "Fuel Economy", which
        /// sets it apart from Trip_TripEconomy and Trip_DriveEconomy beside it.
        /// </summary>
        public string Trip_Distance = "Distance";
        public string Trip_DefUsed = "DEF Used";
        public string Trip_FuelUsed = "Fuel Used";
        public string Trip_IdleFuelUsed = "Idle Used";
        public string Trip_TotalHours = "Total Hours";
        public string Trip_IdleHours = "Idle Hours";
        public string Trip_TripEconomy = "Trip Economy";
        public string Trip_DriveEconomy = "Drive Economy";
        public string Trip_FuelEconomy = "Life Economy";
        public string Trip_DefEconomy = "DEF Economy";
        /// <summary>
        /// Trip_DistanceRemaining uses the abbreviation "Dist" to stay short, while the Drive_ and
        /// Gauges_ versions spell out "Distance". They are separate fields, so one page can be
        /// shortened without affecting the others.
        /// </summary>
        public string Trip_FuelRemaining = "Fuel Remaining";
        public string Trip_DistanceRemaining = "Dist Remaining";
        public string Trip_DefRemaining = "DEF Remaining";
        public string Trip_StartDateHome = "Start Date";
        public string Trip_EndDateHome = "End Date";
        /// <summary>
        /// Placeholders for a value that is not ready yet, each ending in three dots.
        /// Trip_CalculatingDash below uses the three dots alone.
        /// </summary>
        public string Trip_Waiting = "Waiting...";
        public string Trip_Calculating = "Calculating...";
        /// <summary>
        /// Kept as three dots because dashboard gauges have less room than the Trip page, which
        /// uses Trip_Calculating.
        /// </summary>
        public string Trip_CalculatingDash = "...";
        /// <summary>
        /// #Vehicle# stands for the edition's vehicle word (Truck, Yacht, Motorhome, Fire Truck),
        /// e.g. "Truck Info".
        /// </summary>
        public string Trip_VehicleInfo = "#Vehicle# Info";
        /// <summary>
        /// The same words as the "(Life to Date)" suffix in Trip_StartLife, without the
        /// parentheses, so it can stand alone as a heading.
        /// </summary>
        public string Trip_LifeToDate = "Life to Date";
        public string Trip_Odometer = "Odometer";
        /// <summary>
        /// Field name and text differ: the list of earlier trips is labelled "Your Trips".
        /// </summary>
        public string Trip_PreviousTrips = "Your Trips";
        /// <summary>
        /// Holds the same "New Trip" text as Trip_NewTrip, but as a separate field, so the button
        /// and the heading can differ in another wording set. The buttons that follow mostly use
        /// "Verb Trip" or a short noun phrase.
        /// </summary>
        public string Trip_NewButton = "New Trip";
        public string Trip_StartButton = "Start Trip";
        public string Trip_EndButton = "End Trip";
        public string Trip_CancelButton = "Cancel Trip";
        public string Trip_EmailButton = "Email Trip";
        public string Trip_DeleteButton = "Delete Trip";
        public string Trip_SideTripButton = "Side Trip";
        /// <summary>
        /// The two fill-up actions, full and partial. The result lines that match them are
        /// Trip_FuelTankFilled and Trip_PartialFuelTankFilled. Trip_FuelFillUp and
        /// Gauges_FuelFillUp repeat the full-fill wording in their own fields.
        /// </summary>
        public string Trip_FillUpButton = "Fuel Fill Up";
        public string Trip_PartialFuelFilledButton = "Partial Fuel Fill Up";
        /// <summary>
        /// A section heading followed by its three row labels: Start, End and Current location.
        /// </summary>
        public string Trip_Locations = "Trip Locations";
        public string Trip_StartLocation = "Start Location";
        public string Trip_EndLocation = "End Location";
        public string Trip_CurrentLocation = "Current Location";
        /// <summary>
        /// The quoted word Location is escaped with \" so it stays inside the string literal.
        /// </summary>
        public string Trip_ShowLocationNotice = "Double tap the location text \"Location\" to re-retrieve the location and to see the details (city, state, country) with an option to show a map.\n\nYou can change any location by entering the city and state. The state can be separated by a comma or be the two letter abbreviation.";
        /// <summary>
        /// Short status words shown after an action: "Trip Save" as a title, then the past-tense
        /// results Saved, Canceled and Deleted.
        /// </summary>
        public string Trip_Save = "Trip Save";
        public string Trip_Saved = "Trip Saved";
        public string Trip_Canceled = "Trip Canceled";
        public string Trip_Deleted = "Trip Deleted";
        /// <summary>
        /// Progress text ending in three dots, the same shape as Faults_Emailing and
        /// Logging_Emailing.
        /// </summary>
        public string Trip_Emailing = "Emailing Trip...";
        /// <summary>
        /// #Location# is filled with the place found, e.g. "Your trip is starting at Denver, CO."
        /// </summary>
        public string Trip_StartingLocation = "Your trip is starting at #Location#.";
        /// <summary>
        /// A yes/no question worded to come before the start; Trip_Started is the matching result.
        /// Trip_EndConfirm further down asks the same question for ending.
        /// </summary>
        public string Trip_StartConfirm = "Are you sure you want to start your trip?";
        public string Trip_Started = "Trip Started";
        /// <summary>
        /// The title wording for a full fill-up. The identical text is also held in
        /// Trip_FillUpButton and Gauges_FuelFillUp as separate fields.
        /// </summary>
        public string Trip_FuelFillUp = "Fuel Fill Up";
        /// <summary>
        /// #DemoData# sits directly against "fuel" with no space, so whatever replaces it must
        /// carry its own trailing space, or be empty for real data; e.g. "demo " gives "You have
        /// filled your demo fuel tank."
        /// </summary>
        public string Trip_FuelTankFilled = "You have filled your #DemoData#fuel tank.";
        /// <summary>
        /// #DemoData# appears twice, and both places need the same filler. With "demo " it reads
        /// "You have added demo fuel to your demo fuel tank."; with an empty string it reads "You
        /// have added fuel to your fuel tank." A single String.Replace call fills both, because it
        /// replaces every occurrence.
        /// </summary>
        public string Trip_PartialFuelTankFilled = "You have added #DemoData#fuel to your #DemoData#fuel tank.";
        /// <summary>
        /// Has the same two-token pattern as Trip_PartialFuelTankFilled. With an empty filler it
        /// reads "You have removed non-engine fuel from your fuel tank."
        /// </summary>
        public string Trip_NonEngineFuelRemoved = "You have removed non-engine #DemoData#fuel from your #DemoData#fuel tank.";
        /// <summary>
        /// "(s)" leaves the number of tanks open, so one wording covers single and dual tanks.
        /// #DemoData# again needs its own trailing space, as in the other fill-up texts.
        /// </summary>
        public string Trip_ConfirmFuelFillUp = "Are you sure you've filled your #DemoData#fuel tank(s).";
        /// <summary>
        /// NOT is in capitals for emphasis. Trip_DemoNonEngineFuelNotice repeats the same
        /// two-sentence structure for removing fuel, so the two should be changed together.
        /// </summary>
        public string Trip_DemoFillUpNotice = "Filling your tanks in Demo mode will NOT fill your real tanks. You must be connected or previously connected to the Adapter before filling your real tanks.";
        public string Trip_DemoNonEngineFuelNotice = "Removing non-engine fuel in Demo mode will NOT adjust your real tanks. You must be connected or previously connected to the Adapter before removing non-engine fuel from your real tanks.";
        /// <summary>
        /// Asks for a different name rather than offering to overwrite, which treats trip names as
        /// unique. Logging_File_Exists uses the same structure for log files.
        /// </summary>
        public string Trip_Exists = "The Trip already exists. Please enter a different Trip Name.";
        /// <summary>
        /// #StartContinue# is meant for Trip_NotConnectedStart or Trip_NotConnectedContinue, e.g.
        /// "...before the trip will start." or "...before the trip can continue."
        /// </summary>
        public string Trip_StartKeyNotOn = "The ignition must be on before the trip #StartContinue#.";
        /// <summary>
        /// Trip_StartDataOdometer, Trip_StartDataAnd and Trip_StartDataFuelData are pieces of one
        /// list that Trip_StartDataMissing completes, e.g. "Odometer" + " and " + "Fuel Used" + "
        /// is required for a Trip. ..." Trip_StartDataAnd keeps a space on both sides for this.
        /// </summary>
        public string Trip_StartDataOdometer = "Odometer";
        public string Trip_StartDataAnd = " and ";
        public string Trip_StartDataFuelData = "Fuel Used";
        /// <summary>
        /// Starts with a space because it follows the list built from the Trip_StartData pieces.
        /// </summary>
        public string Trip_StartDataMissing = " is required for a Trip. Please ensure your ignition is on and wait for this data to be retrieved before starting your Trip.";
        /// <summary>
        /// Uses the same #StartContinue# token as Trip_StartKeyNotOn, filled with "will start" or
        /// "can continue".
        /// </summary>
        public string Trip_NotConnected = "You must be connected to the Adapter with the ignition on before the trip #StartContinue#.\n\nDo you want to connect to the Adapter now?";
        public string Trip_NotConnectedStart = "will start";
        public string Trip_NotConnectedContinue = "can continue";
        /// <summary>
        /// #FuelTanks# and #CalculateFuelLevel# are tokens for setting names, and #Vehicle#'s gives
        /// the possessive, e.g. "Truck's Fuel Level Gauge".
        /// </summary>
        public string Trip_NoFuelData = "Fuel Used data from the ECM is required for Fuel Economy and to calculate Fuel and Distance Remaining.\n\nIf your ECM is not sending Fuel Used data then you should turn off the #FuelTanks# Setting '#CalculateFuelLevel#'.\n\nThis will use your #Vehicle#'s Fuel Level Gauge for calculating Fuel Economy and Fuel and Distance Remaining.";
        /// <summary>
        /// The end-of-trip counterpart of Trip_StartingLocation, with the same #Location# token,
        /// e.g. "Your trip is ending at Boise, ID."
        /// </summary>
        public string Trip_EndingLocation = "Your trip is ending at #Location#.";
        public string Trip_EndConfirm = "Are you sure you want to end your trip?";
        /// <summary>
        /// A statement, not a question, so no answer follows it. It explains that without a
        /// connection the end figures come from the last time the trip page was open while
        /// connected.
        /// </summary>
        public string Trip_EndNotConnected = "Your trip data will be calculated based on the last time the trip page was open while connected to the Adapter.";
        /// <summary>
        /// Trip_SaveFailed is the user-facing wording; Trip_SaveFailedInternal has no period so
        /// more detail can follow it.
        /// </summary>
        public string Trip_SaveFailed = "Unable to end and save your Trip. Please try again or notify FennoVan Support.";
        public string Trip_SaveFailedInternal = "Unable to save your trip due to an internal error";
        /// <summary>
        /// The short fallback message: the last retrieved location becomes the end location and can
        /// be changed later. Trip_NoLocation2 below is the long help text for when no location can
        /// be found at all.
        /// </summary>
        public string Trip_NoLocation1 = "Cannot retrieve your location at this time. Your last location retrieved will be used as your trip end location. You can change this manually after ending your Trip.";
        /// <summary>
        /// #UseGPS# and #IgnoreTripLocation# are setting-name tokens; the same #UseGPS# token
        /// appears in several GPS alerts below.
        /// </summary>
        public string Trip_NoLocation2 = "Cannot retrieve your location using your GPS or your network connection. This may be caused by being temporarily out of GPS or network range, incorrect device GPS/Location settings, an external GPS not configured correctly, or no GPS at all.\n\nPlease check your devce's GPS/Location settings or set the App Settings '#UseGPS#' option.\n\nYou can also ignore location just for this trip with the Trip '#IgnoreTripLocation#' option.\n\nYou can however enter your location manually by entering the city and state. The state can be separated by a comma or be the two letter abbreviation.";
        /// <summary>
        /// A pair of reminders that differ only in Start/End and in the article (a/an). Each ends
        /// by offering "now or later", so neither one blocks the user.
        /// </summary>
        public string Trip_NoStartLocation = "You have not entered a Start Location. You can enter it now or later.";
        public string Trip_NoEndLocation = "You have not entered an End Location. You can enter it now or later.";
        /// <summary>
        /// Ties a real trip to two conditions, a connected Adapter and the ignition on.
        /// Trip_StartKeyNotOn and Trip_NotConnected state the same two conditions as separate
        /// alerts.
        /// </summary>
        public string Trip_NewDemoTrip = "You will be starting a Demo Trip. To start a real trip, connect to the Adapter and turn on the Ignition.";
        /// <summary>
        /// Faults_CorruptedFile gives the same "please delete it" advice for saved fault files, so
        /// the two should be worded alike.
        /// </summary>
        public string Trip_CorruptedFile = "The Trip file is corrupted, please delete it.";
        /// <summary>
        /// Has the same structure as Faults_InvalidFileName and Dash_Customize_SaveEdit2, each
        /// naming its own kind of name.
        /// </summary>
        public string Trip_InvalidFileName = "Your trip name contains invalid characters.";

        /// <summary>
        /// Section heading for the Drive page. The Drive_ labels under it name live engine readings
        /// and carry no unit words.
        /// </summary>
        public string Drive_Performance = "Drive Performance";
        public string Drive_RPM = "RPM";
        /// <summary>
        /// The text says "Actual Speed" to set it apart from Drive_MaxSpeed and Drive_CruiseSpeed
        /// on the same page.
        /// </summary>
        public string Drive_Speed = "Actual Speed";
        public string Drive_MaxSpeed = "Maximum Speed";
        public string Drive_CruiseSpeed = "Cruise Set Speed";
        public string Drive_CruiseSwitch = "Cruise Control";
        public string Drive_IntakeTemp = "Intake Temp";
        public string Drive_ExhaustTemp = "Exhaust Temp";
        public string Drive_BoostPressure = "Boost Pressure";
        public string Drive_EngineLoad = "Engine Load";
        public string Drive_EngineTorque = "Engine Torque";
        public string Drive_DriverTorque = "Driver Torque";
        public string Drive_TorqueMode = "Torque Mode";
        public string Drive_Horsepower = "Horsepower";
        public string Drive_Accelerator = "Accelerator";
        public string Drive_RetarderPercent = "Retarder";
        public string Drive_FuelEconomy = "Fuel Economy";
        public string Drive_FuelGauge1 = "Fuel Gauge 1";
        public string Drive_FuelGauge2 = "Fuel Gauge 2";
        public string Drive_FuelRate = "Fuel Rate";
        public string Drive_FuelUsed = "Fuel Used";
        public string Drive_IdleFuelUsed = "Idle Fuel Used";
        /// <summary>
        /// Abbreviates "Economy" to "Econ", and uses "Calc", "Inst" and "Avg", so the labels fit a
        /// column. The Calc forms label figures the App works out itself, which
        /// Settings_CalculateFuelEconomyText and Settings_CalculateInstantFuelEconomyText describe.
        /// </summary>
        public string Drive_InstantFuelEconomy = "Instant Fuel Econ";
        public string Drive_CalcInstantFuelEconomy = "Calc Inst Fuel Econ";
        public string Drive_AverageFuelEconomy = "Average Fuel Econ";
        public string Drive_CalcAverageFuelEconomy = "Calc Avg Fuel Econ";
        public string Drive_FuelLevel = "Fuel Level";
        public string Drive_FuelCapacity = "Fuel Capacity";
        public string Drive_FuelRemaining = "Fuel Remaining";
        public string Drive_HoursRemaining = "Hours Remaining";
        public string Drive_DistanceRemaining = "Distance Remaining";
        /// <summary>
        /// Drive_IdleHours reads "Total Idle Hours" although its name has no "Total".
        /// Drive_EngineHours and Drive_TotalHours are two separate labels with different words.
        /// </summary>
        public string Drive_EngineHours = "Engine Hours";
        public string Drive_TotalHours = "Total Hours";
        public string Drive_IdleHours = "Total Idle Hours";

        /// <summary>
        /// Heading for the transmission block; Drive_TransButton's "Show Transmission Data" is the
        /// button that names this block.
        /// </summary>
        public string Drive_Transmission = "Transmission";
        public string Drive_TransShiftInProcess = "Shift in Process";
        public string Drive_TransSelectedGear = "Selected Gear";
        public string Drive_TransCurrentGear = "Current Gear";
        /// <summary>
        /// The Drive_ labels put "Shaft Speed" first ("Shaft Speed In/Out"), while
        /// Logging_TransInShaftSpeed and Logging_TransOutShaftSpeed say "Input/Output Shaft Speed".
        /// They are separate fields, so page labels and log column names can differ.
        /// </summary>
        public string Drive_TransInShaftSpeed = "Shaft Speed In";
        public string Drive_TransOutShaftSpeed = "Shaft Speed Out";
        public string Drive_TransTemperature = "Temperature";
        public string Drive_TransTorqueLockup = "Torque Lockup";
        public string Drive_TransControllingSource = "Controlling Source";

        /// <summary>
        /// Heading for the DEF and DPF readings. Settings_IgnoreDEF uses the same word
        /// "Aftertreatment" for the option that turns these readings off, so keeping the term
        /// identical helps the user connect the two.
        /// </summary>
        public string Drive_Aftertreatment = "Aftertreatment";
        public string Drive_DefTemp = "DEF Temp";
        public string Drive_DefLevel = "DEF Level";
        public string Drive_DefConcentration = "DEF Concentration";
        public string Drive_DefUsed = "DEF Used";
        /// <summary>
        /// Uses the same "Econ" abbreviation as the fuel economy labels above.
        /// </summary>
        public string Drive_DefEconomy = "DEF Average Econ";
        public string Drive_DefCapacity = "DEF Capacity";
        public string Drive_DefRemaining = "DEF Remaining";
        public string Drive_DefDistRemaining = "DEF Dist Remaining";
        public string Drive_DPFPressure = "DPF Pressure";
        public string Drive_DPFIntakeTemp = "DPF Intake Temp";
        public string Drive_DPFExhaustTemp = "DPF Exhaust Temp";
        public string Drive_DPFAshPercent = "DPF Ash Percent";
        public string Drive_DPFSootPercent = "DPF Soot Percent";
        /// <summary>
        /// Drive_RegenTime and Drive_RegenDistance say only "Average Time" and "Average Distance";
        /// they make sense because they sit under the regen row.
        /// </summary>
        public string Drive_RegenState = "Regen State";
        public string Drive_RegenTime = "Average Time";
        public string Drive_RegenDistance = "Average Distance";
        /// <summary>
        /// Both buttons share the "Show X Data" shape. The first names its block "Aftertreatment"
        /// although its field name says Def.
        /// </summary>
        public string Drive_DefButton = "Show Aftertreatment Data";
        public string Drive_TransButton = "Show Transmission Data";

        /// <summary>
        /// Heading for the first block of the Repair page. Its labels are shorter than the Drive_
        /// ones, e.g. "Speed" where Drive_Speed says "Actual Speed".
        /// </summary>
        public string Repair_Engine = "Engine";
        public string Repair_RPM = "RPM";
        public string Repair_Speed = "Speed";
        public string Repair_EngineLoad = "Engine Load";
        public string Repair_OilPressure = "Oil Pressure";
        public string Repair_FuelPressure = "Fuel Pressure";
        public string Repair_BoostPressure = "Boost Pressure";
        public string Repair_CrankcasePressure = "Crankcase Pressure";
        public string Repair_OilTemp = "Oil Temp";
        public string Repair_TransTemp = "Trans Temp";
        public string Repair_IntakeTemp = "Intake Temp";
        /// <summary>
        /// The text is "Outside Temp", the same words as Gauges_OutsideTemp, so the field name and
        /// the label use different words for one reading.
        /// </summary>
        public string Repair_AmbientTemp = "Outside Temp";
        public string Repair_ExhaustTemp = "Exhaust Temp";
        public string Repair_RetarderTemp = "Retarder Temp";
        public string Repair_DPFPressure = "DPF Pressure";
        /// <summary>
        /// Shortened to "Barometer", while Gauges_BarPressure spells out "Barometric Pressure".
        /// </summary>
        public string Repair_BarPressure = "Barometer";
        /// <summary>
        /// Consists only of the #Vehicle# token, so the label is the edition's vehicle word.
        /// </summary>
        public string Repair_Vehicle = "#Vehicle#";
        /// <summary>
        /// Single-word labels for pedal and switch readings in the vehicle block. The Logging_
        /// versions add "Pedal Switch" because a file column has no surrounding section to explain
        /// it.
        /// </summary>
        public string Repair_Clutch = "Clutch";
        public string Repair_Brake = "Brake";
        public string Repair_Accelerator = "Accelerator";
        public string Repair_Throttle = "Throttle";
        public string Repair_ParkBrake = "Park Brake";
        public string Repair_Battery = "Battery";
        public string Repair_DEFLevel = "DEF Level";
        public string Repair_Odometer = "Odometer";
        public string Repair_Distance = "Distance";
        /// <summary>
        /// Repair_Coolant heads the cooling block. The three labels after it repeat "Coolant" so
        /// each reads on its own, and the fan rows follow in the same block.
        /// </summary>
        public string Repair_Coolant = "Coolant";
        public string Repair_CoolantTemp = "Coolant Temp";
        public string Repair_CoolantLevel = "Coolant Level";
        public string Repair_CoolantPressure = "Coolant Pressure";
        public string Repair_FanState = "Fan State";
        public string Repair_FanSpeed = "Fan Speed";
        /// <summary>
        /// Repair_Brakes heads the brake block. Its Primary and Secondary rows match the "Primary"
        /// and "Secondary" wording of Gauges_AirPressure1 and Gauges_AirPressure2.
        /// </summary>
        public string Repair_Brakes = "Brakes";
        public string Repair_BrakePressure = "Brake Pressure";
        public string Repair_BrakePrimary = "Brake Primary";
        public string Repair_BrakeSecondary = "Brake Secondary";
        /// <summary>
        /// Repair_Cruise heads the cruise block. The short words Set, Coast, Resume and Accel name
        /// switch positions without the "Cruise" prefix that the Logging_ versions carry.
        /// </summary>
        public string Repair_Cruise = "Cruise Control";
        public string Repair_CruiseSpeed = "Set Speed";
        public string Repair_CruiseActive = "Cruise Active";
        public string Repair_CruiseOn = "Cruise On";
        public string Repair_CruiseSet = "Set";
        public string Repair_CruiseCoast = "Coast";
        public string Repair_CruiseResume = "Resume";
        public string Repair_CruiseAccel = "Accel";
        public string Repair_CruiseState = "State";

        /// <summary>
        /// Column headings for the fault list. Faults_Desc further down is the short form of the
        /// second heading for narrower layouts.
        /// </summary>
        public string Faults_Code = "Code";
        public string Faults_Description = "Description";
        /// <summary>
        /// Leading space and parentheses so it can be added to a fault line, e.g. "Fault Code (Demo
        /// Data)".
        /// </summary>
        public string Faults_DemoSuffix = " (Demo Data)";
        /// <summary>
        /// Faults_SavedFaults, Faults_ShowButton and Faults_Files all hold "Saved Faults", as
        /// separate fields for a heading, a button and a file list.
        /// </summary>
        public string Faults_SavedFaults = "Saved Faults";
        public string Faults_ShowButton = "Saved Faults";
        /// <summary>
        /// Three different fault actions. Faults_ResetFaultsSent and Faults_ClearFaultsSent confirm
        /// the first two, and Faults_ClearFaultsWarning covers the inactive-fault clear, the only
        /// action with a warranty warning.
        /// </summary>
        public string Faults_ResetButton = "Reset Faults";
        public string Faults_ClearButton = "Clear Faults";
        public string Faults_ClearAllButton = "Clear All Faults";
        public string Faults_FindButton = "Find a Dealer";
        /// <summary>
        /// A pair that switches the fault view. Faults_ResetDemoFaults tells the user to tap
        /// 'InActive Faults' and then 'Active Faults', quoting both labels, so renaming either
        /// button means updating that message to match.
        /// </summary>
        public string Faults_ActiveButton = "Active Faults";
        public string Faults_InActiveButton = "InActive Faults";
        /// <summary>
        /// #Demo# is placed right after "emailing" with no space, so its replacement needs a
        /// leading space (" demo") or must be empty, e.g. "Auto emailing demo faults. Please
        /// wait...".
        /// </summary>
        public string Faults_AutoEmailing = "Auto emailing#Demo# faults. Please wait...";
        /// <summary>
        /// Confirmations phrased as "command sent". They report that the request went out, not that
        /// the faults are gone, which fits the "may not be supported" notices below.
        /// </summary>
        public string Faults_ResetFaultsSent = "Reset faults command sent.";
        public string Faults_ClearFaultsSent = "Clear faults command sent.";
        /// <summary>
        /// The 30-second wait is advice shown to the user only; nothing in this class enforces it.
        /// </summary>
        public string Faults_ResetCycleNotice = "For some faults you may need to cycle the key off and on, wait 30 seconds, then cycle the key again.";
        /// <summary>
        /// Three similar "Note that ... may not" notices, one per fault action. Each ends in a full
        /// stop and is not meant to be joined to anything.
        /// </summary>
        public string Faults_ResetFaultsNotice = "Note that resetting faults may not be supported by your manufacturer.";
        public string Faults_ClearFaultsNotice = "Note that clearing inactive faults may not be supported by your manufacturer.";
        public string Faults_InActiveFaultsNotice = "Note that some manufacturers do not allow you to see inactive faults.";
        /// <summary>
        /// A yes/no question that puts the warranty warning first and the question last, so the
        /// risk is read before the answer.
        /// </summary>
        public string Faults_ClearFaultsWarning = "Warning! Clearing inactive faults may void your warranty. Do you still want to clear the faults?";
        public string Faults_ResetDemoFaults = "Demo faults are reset. To re-show the faults, tap 'InActive Faults', then Tap 'Active Faults'.";
        public string Faults_CorruptedFile = "The Saved Fault file is corrupted, please delete it.";
        public string Faults_InvalidFileName = "Your file name contains invalid characters.";

        /// <summary>
        /// Column headings of one fault record. SPN and FMI, like PID and SID below, are
        /// abbreviations from the vehicle bus standards, so they normally stay as written in every
        /// wording set.
        /// </summary>
        public string Faults_Source = "Source";
        public string Faults_SPN = "SPN";
        public string Faults_FMI = "FMI";
        public string Faults_Occurs = "Occurs";
        public string Faults_Occurrence = "Occurrence";
        public string Faults_Lamp = "Lamp";
        public string Faults_Desc = "Desc";
        public string Faults_PID = "PID";
        public string Faults_SID = "SID";
        /// <summary>
        /// The five lamp words. Gauges_Common_StopFault uses "Stop Engine" for the dash alert
        /// instead of the short "Stop" used here.
        /// </summary>
        public string Faults_LampStop = "Stop";
        public string Faults_LampProtect = "Protect";
        public string Faults_LampWarning = "Warning";
        public string Faults_LampMalfunction = "Malfunction";
        public string Faults_LampInfo = "Info";
        /// <summary>
        /// Heading for the snapshot readings that follow, RPM through Torque. Each is one short
        /// word so that a row fits under a single fault.
        /// </summary>
        public string Faults_FreezeFrame = "Freeze Frame";
        public string Faults_RPM = "RPM";
        public string Faults_Speed = "Speed";
        public string Faults_Temp = "Temp";
        public string Faults_Load = "Load";
        public string Faults_Boost = "Boost";
        public string Faults_Torque = "Torque";

        /// <summary>
        /// The save-fault form: a title, then File Name, Fault Date, Truck No, Notes, VIN and
        /// Serial No. Faults_Notes ends with a colon because it sits above an entry box, unlike the
        /// other field labels here.
        /// </summary>
        public string Faults_SaveTitle = "Save Fault";
        public string Faults_FileName = "File Name";
        public string Faults_FaultDate = "Fault Date";
        public string Faults_TruckNo = "Truck No";
        public string Faults_Notes = "Notes about the fault:";
        public string Faults_VIN = "VIN";
        public string Faults_SerialNo = "Serial No";
        public string Faults_Fault = "Fault";
        public string Faults_Files = "Saved Faults";
        /// <summary>
        /// Labels of a saved fault entry. Faults_Reset is a full heading, "Faults Have Been Reset",
        /// which fits the case where the entry records a reset rather than a single fault.
        /// </summary>
        public string Faults_FaultCode = "Fault Code";
        public string Faults_Occurred = "Fault Occurred";
        public string Faults_Reset = "Faults Have Been Reset";
        public string Faults_AutoEmail = "Auto Email Faults";
        /// <summary>
        /// "Verb Fault" buttons followed by their past-tense results, the same pattern as the Trip_
        /// buttons and results.
        /// </summary>
        public string Faults_SaveButton = "Save Fault";
        public string Faults_EmailButton = "Email Fault";
        public string Faults_DeleteButton = "Delete Fault";
        public string Faults_Saved = "Fault Saved";
        public string Faults_Deleted = "Fault Deleted";
        public string Faults_Emailing = "Emailing Fault...";
        /// <summary>
        /// Ends with a blank line so the detail of the internal error can be appended as a second
        /// paragraph.
        /// </summary>
        public string Faults_NotSaved = "Fault was not saved due to an internal error.\n\n";
        /// <summary>
        /// The plural "Select a Dealer" heads the list and the singular "Selected Dealer" heads the
        /// detail view. The two field names differ by one letter, so check which one is meant when
        /// editing.
        /// </summary>
        public string Faults_DealersTitle = "Select a Dealer";
        public string Faults_DealerTitle = "Selected Dealer";
        public string Faults_DealerSearch = "Dealer Search";
        public string Faults_DealerSearchRadius = "Search Radius";
        /// <summary>
        /// Two progress messages: "Please wait" for the list and a detail fetch without it. Both
        /// end in three dots.
        /// </summary>
        public string Faults_DealersRetrieving = "Retrieving Dealers, Please Wait...";
        public string Faults_DealerRetrieving = "Retrieving Dealer Information...";
        /// <summary>
        /// Faults_Distance is the imperial unit and Faults_DistanceMetric the metric one for the
        /// same search radius, e.g. "50 miles" or "80 kilometers".
        /// </summary>
        public string Faults_Distance = "miles";
        public string Faults_DistanceMetric = "kilometers";
        /// <summary>
        /// Four outcomes of a dealer search, each a complete message: an error, no dealers set up,
        /// none within range, and too many to show. The second and third send the user to Settings;
        /// the fourth suggests the radius or the sort order.
        /// </summary>
        public string Faults_DealersError = "Unable to search for dealers at this time, please try again later.";
        public string Faults_NoDealersSet = "There are no dealers set for searching. Go to Settings to set the Dealer Search Order.";
        public string Faults_NoDealersFound = "There are no dealers found within your search radius. Try increasing the search radius in Settings.";
        public string Faults_MaxDealersFound = "There are more dealers found than can be displayed. Try lowering your Search Radius or change your Dealer Sort Order.";
        /// <summary>
        /// Names the Internet as the cause of a missing road distance. This is separate from
        /// Faults_DealersError, which covers the search as a whole.
        /// </summary>
        public string Faults_NoRoadDistance = "Could not connect to the Internet to get road distance. Please check your Internet connection.";
        /// <summary>
        /// Two toggle pairs: sort by dealer or by distance, and filter or un-filter. Each state has
        /// its own field so each can carry its own label.
        /// </summary>
        public string Faults_SortDealerButton = "Sort by Dealer";
        public string Faults_SortDistanceButton = "Sort by Distance";
        public string Faults_FilterButton = "Filter Search Results";
        public string Faults_UnFilterButton = "Un-Filter Search Results";
        /// <summary>
        /// Hint lines with no ending punctuation, worded like short instructions under a list.
        /// </summary>
        public string Faults_MoreDealerInfo = "Tap a dealer to see more information";
        public string Faults_DealerInfoLinks = "Tap a link to browse to or call the dealer";
        public string Faults_ShowMapButton = "Show Map Directions";

        /// <summary>
        /// #Vehicle# makes the title per edition, e.g. "Show Yacht Info".
        /// </summary>
        public string Info_Title = "Show #Vehicle# Info";
        /// <summary>
        /// Has the same token-only text as Repair_Vehicle, kept in its own field, so the Info page
        /// heading follows the edition word.
        /// </summary>
        public string Info_Vehicle = "#Vehicle#";
        public string Info_Engine = "Engine";
        public string Info_Brakes = "Brakes";
        public string Info_Transmission = "Transmission";
        /// <summary>
        /// Identity rows of the Info page. Info_SoftwareId shows only "Software", and Info_UnitNo
        /// says "Unit No" where the Trip_ and Faults_ forms say "Truck No".
        /// </summary>
        public string Info_VIN = "VIN";
        public string Info_Make = "Make";
        public string Info_Model = "Model";
        public string Info_UnitNo = "Unit No";
        public string Info_SerialNo = "Serial No";
        public string Info_SoftwareId = "Software";
        public string Info_RefreshButton = "Refresh";
        /// <summary>
        /// Shown when the VIN read from the vehicle ECU and the one from the engine ECU differ.
        /// </summary>
        public string Info_VOS = "Found different VINs in #Vehicle# and Engine ECU.";
        /// <summary>
        /// Holds the same "Tire Status" text as TPMS_Status below, in a separate field so the page
        /// title and the column label can differ.
        /// </summary>
        public string TPMS_Title = "Tire Status";
        /// <summary>
        /// Front, Rear, Left and Right carry no leading or trailing space. Whatever joins two of
        /// them, e.g. Rear and Left, has to add the space itself.
        /// </summary>
        public string TPMS_Axle = "Axle";
        public string TPMS_Front = "Front";
        public string TPMS_Rear = "Rear";
        public string TPMS_Left = "Left";
        public string TPMS_Right = "Right";
        /// <summary>
        /// TPMS_Inside and TPMS_Outside begin with a space and TPMS_Trailer ends with one, so a
        /// tire name can be built from pieces, e.g. "Trailer " + "Rear" + " Left" + " Inside".
        /// </summary>
        public string TPMS_Inside = " Inside";
        public string TPMS_Outside = " Outside";
        public string TPMS_Trailer = "Trailer ";
        /// <summary>
        /// Holds only the word "Tire", as the label for a tire's number, e.g. "Tire" beside the
        /// value 3.
        /// </summary>
        public string TPMS_Number = "Tire";
        public string TPMS_Pressure = "Pressure";
        public string TPMS_Temperature = "Temperature";
        /// <summary>
        /// Per-tire reading labels. TPMS_ElectricalFault and TPMS_PressureLevel are state names
        /// rather than measured values.
        /// </summary>
        public string TPMS_LeakageRate = "Leakage Rate";
        public string TPMS_Status = "Tire Status";
        public string TPMS_SensorStatus = "Sensor Status";
        public string TPMS_TemperatureStatus = "Temp Status";
        public string TPMS_ElectricalFault = "Electrical Fault";
        public string TPMS_PressureLevel = "Pressure Level";
        /// <summary>
        /// Step between tires. Dash_Download_Next and Dash_Download_Prev use the longer "Next Page
        /// " and "Prev Page " forms for dash pages.
        /// </summary>
        public string TPMS_PrevButton = "Prev";
        public string TPMS_NextButton = "Next";
        /// <summary>
        /// Points the user to the Settings page. Settings_TPMSEnabledText adds that the App must
        /// restart after the setting changes.
        /// </summary>
        public string TPMS_Disabled = "TPMS has been disabled. You can re-enabled it from the Settings page.";

        /// <summary>
        /// The logging form's title names the file section. Logging_FileName and Logging_TruckNo
        /// are its first fields, worded like Faults_FileName and Faults_TruckNo.
        /// </summary>
        public string Logging_Title = "File Info";
        public string Logging_FileName = "File Name";
        public string Logging_TruckNo = "Truck No";
        /// <summary>
        /// A plain label with no unit word. Logging_EmailInterval further down is a separate
        /// interval label for the automatic email.
        /// </summary>
        public string Logging_Interval = "Interval";
        public string Logging_VehicleInfo = "Include #Vehicle# Info";
        /// <summary>
        /// Heading for the three email options below it. Logging_TimeOptions and
        /// Logging_DataOptions head the next two groups, so the form reads as three titled groups.
        /// </summary>
        public string Logging_EmailOptions = "Email Options";
        public string Logging_AutoEmail = "Email Every";
        /// <summary>
        /// Email options for logging: Logging_AutoEmail precedes an interval value, while
        /// Logging_EmailSaved sends once when logging stops.
        /// </summary>
        public string Logging_EmailSaved = "Email when Logging is Stopped";
        public string Logging_DeleteFile = "Delete File after Emailing";
        public string Logging_TimeOptions = "Time Options";
        /// <summary>
        /// The option labels use "Time", while the column headings Logging_DateTimeUtc,
        /// Logging_DateTimeHome and Logging_DateTimeLocal put the zone in parentheses, e.g.
        /// "DateTime (UTC)". The two sets are separate fields.
        /// </summary>
        public string Logging_UTCDate = "UTC Time";
        public string Logging_LocalDate = "Local Time";
        public string Logging_HomeDate = "Home Time";
        public string Logging_DataOptions = "Data Options";
        /// <summary>
        /// Start and stop confirmations. They pair with Logging_StartButton and Logging_StopButton
        /// below.
        /// </summary>
        public string Logging_Started = "Data Logging has Started.";
        public string Logging_Stopped = "Data Logging has Stopped.";
        public string Logging_File_Exists = "The Logging File already exists. Please enter a different File Name.";
        /// <summary>
        /// Worded as a recommendation ("not recommended"), not a refusal.
        /// </summary>
        public string Logging_BatteryPower = "Data Logging is not recommended under battery power.";
        public string Logging_Error = "Data Logging encountered a system error. Try stopping and starting Data Logging again.";
        /// <summary>
        /// From here on the Logging_ fields name the data columns. Many are longer than the Drive_
        /// labels for the same reading, e.g. "Intake Temperature" against "Intake Temp", since a
        /// file column has room for full words.
        /// </summary>
        public string Logging_DateTimeUtc = "DateTime (UTC)";
        public string Logging_DateTimeHome = "DateTime (Home)";
        public string Logging_DateTimeLocal = "DateTime (Local)";
        public string Logging_RPM = "RPM";
        public string Logging_Speed = "Speed";
        public string Logging_AccPedPos = "Accelerator Pedal Position";
        public string Logging_ThrottlePos = "Throttle Position";
        public string Logging_Distance = "Engine Distance";
        public string Logging_Odometer = "Odometer";
        public string Logging_TotalHours = "Total Engine Hours";
        public string Logging_IdleHours = "Total Idle Hours";
        /// <summary>
        /// "(%)" is written straight after the word with no space; the torque column below does the
        /// same.
        /// </summary>
        public string Logging_PctLoad = "Engine Load(%)";
        public string Logging_PctTorque = "Engine Torque(%)";
        public string Logging_TorqueMode = "Torque Mode";
        public string Logging_IntakePressure = "Intake Pressure";
        public string Logging_IntakeTemp = "Intake Temperature";
        public string Logging_CoolantTemp = "Coolant Temperature";
        public string Logging_OilTemp = "Oil Temperature";
        public string Logging_TransTemp = "Transmission Temperature";
        public string Logging_ExhaustTemp = "Exhaust Temperature";
        public string Logging_RetarderTemp = "Retarder Temperature";
        public string Logging_FuelRate = "Fuel Rate";
        public string Logging_FuelLevel = "Fuel Level";
        public string Logging_FuelGauge = "Fuel Gauge";
        public string Logging_AvgFuelEcon = "Average Fuel Economy";
        public string Logging_InstFuelEcon = "Instant Fuel Economy";
        public string Logging_FuelUsed = "Fuel Used";
        /// <summary>
        /// A second fuel-used column next to Logging_FuelUsed, for the higher-resolution reading.
        /// Logging_DPFPressureHiRes uses the same "HiRes" word, placed first in its text.
        /// </summary>
        public string Logging_HiResFuelUsed = "HiRes Fuel Used";
        public string Logging_IdleFuelUsed = "Idle Fuel Used";
        public string Logging_OilPressure = "Oil Pressure";
        public string Logging_CoolantPressure = "Coolant Pressure";
        public string Logging_BrakeAirPressure = "Brake Pressure";
        public string Logging_BrakeSwitch = "Brake Pedal Switch";
        public string Logging_ClutchSwitch = "Clutch Pedal Switch";
        public string Logging_ParkingBrake = "Parking Brake";
        public string Logging_FanState = "Fan State";
        public string Logging_FanSpeed = "Fan Speed";
        public string Logging_BatteryPotential = "Battery Potential";
        /// <summary>
        /// Every cruise column keeps the "Cruise" prefix, unlike the Repair_ short words, so each
        /// header stands alone in a file.
        /// </summary>
        public string Logging_CruiseControl = "Cruise Control";
        public string Logging_CruiseSwitch = "Cruise Switch";
        public string Logging_CruiseActive = "Cruise Active";
        public string Logging_CruiseSet = "Cruise Set";
        public string Logging_CruiseCoast = "Cruise Coast";
        public string Logging_CruiseResume = "Cruise Resume";
        public string Logging_CruiseAccel = "Cruise Accel";
        public string Logging_CruiseState = "Cruise State";
        public string Logging_CruiseSpeed = "Cruise Speed";
        /// <summary>
        /// Two group labels that separate transmission data from gear data. The numbers 1 and 2
        /// exist only in the field names, not in the shown text.
        /// </summary>
        public string Logging_Transmission1 = "Transmission Data";
        public string Logging_Transmission2 = "Transmission Gears";
        public string Logging_TransShiftInProcess = "Shift in Process";
        public string Logging_TransSelectedGear = "Selected Gear";
        public string Logging_TransCurrentGear = "Current Gear";
        public string Logging_TransInShaftSpeed = "Input Shaft Speed";
        public string Logging_TransOutShaftSpeed = "Output Shaft Speed";
        public string Logging_TransTorqueLockup = "Torque Lockup";
        public string Logging_TransControllingSource = "Controlling Source";
        public string Logging_RetarderPercent = "Retarder Percent";
        public string Logging_FuelPressure = "Fuel Pressure";
        public string Logging_ExhaustBrake = "Exhaust Brake";
        public string Logging_DefTemp = "DEF Temp";
        public string Logging_DefUsed = "DEF Used";
        public string Logging_DefConcentration = "DEF Concentration";
        public string Logging_DPFIntakeTemp = "DPF Intake Temp";
        public string Logging_DPFExhaustTemp = "DPF Exhaust Temp";
        public string Logging_DPFPressure = "DPF Pressure";
        public string Logging_DPFPressureHiRes = "HiRes DPF Pressure";
        public string Logging_DPFAshPercent = "DPF Ash Percent";
        public string Logging_DPFSootPercent = "DPF Soot Percent";
        /// <summary>
        /// The option label "GPS Coordinates" sits next to the Latitude and Longitude columns,
        /// which name the two coordinates separately.
        /// </summary>
        public string Logging_GPS = "GPS Coordinates";
        public string Logging_Latitude = "Latitude";
        public string Logging_Longitude = "Longitude";
        /// <summary>
        /// Logging_State and Logging_Country name where the vehicle is. The "State ..." fields
        /// after them carry the same "State" prefix so those columns group together: duration,
        /// distance, fuel, idle fuel and hours.
        /// </summary>
        public string Logging_State = "State";
        public string Logging_Country = "Country";
        public string Logging_StateDuration = "State Duration";
        public string Logging_StateDistance = "State Distance";
        public string Logging_StateFuelUsed = "State Fuel Used";
        public string Logging_StateIdleFuelUsed = "State Idle Fuel Used";
        public string Logging_StateTotalHours = "State Total Hours";
        public string Logging_StateIdleHours = "State Idle Hours";
        /// <summary>
        /// Label for the interval of the automatic log email, which Logging_AutoEmail ("Email
        /// Every") introduces on the form.
        /// </summary>
        public string Logging_EmailInterval = "Email Interval";
        /// <summary>
        /// Shown when no data item is checked; logging needs at least one column.
        /// </summary>
        public string Logging_NothingToLog = "You must check at least one item to start logging.";
        /// <summary>
        /// Three outcomes of the automatic log email: queued behind another email, timed out but
        /// possibly sent, and failed. Only the timeout message names a setting, the one
        /// Settings_EmailTimeout labels.
        /// </summary>
        public string Logging_AutoEmailIsBusy = "Logging Auto Email will be sent after the current email is sent.";
        public string Logging_AutoEmailTimeout = "Logging Auto Email timed out but it may still be sent. Check your Email Timeout Setting.";
        public string Logging_AutoEmailFailed = "Logging Auto Email failed, check your Internet connection.";
        /// <summary>
        /// Logging_WaitButton's "Waiting" labels an in-between state, so the logging button has
        /// three texts: Start, Waiting and Stop.
        /// </summary>
        public string Logging_StartButton = "Start Logging";
        public string Logging_StopButton = "Stop Logging";
        public string Logging_WaitButton = "Waiting";
        public string Logging_ShowLogsButton = "Show Log Files";
        /// <summary>
        /// Subject and body of the log email. Settings_ShareEmailSubject and
        /// Settings_ShareEmailBody are the matching pair for data recordings.
        /// </summary>
        public string Logging_EmailSubject = "Log File";
        public string Logging_EmailBody = "Log File is Attached";
        public string Logging_Emailing = "Emailing Log File...";
        /// <summary>
        /// Labels for the log-file list, which mirrors the saved-fault list: a title, a deleted
        /// confirmation and Email/Delete buttons.
        /// </summary>
        public string LogFiles_Title = "Logging Files";
        public string LogFiles_Deleted = "Log File Deleted";
        public string LogFiles_EmailButton = "Email Log File";
        public string LogFiles_DeleteButton = "Delete Log File";

        /// <summary>
        /// Labels on the About page end with a colon where a value follows on the same line.
        /// About_SoftwareDate, About_FirmwareDate and About_HardwareDate all hold "Updated:" as
        /// separate fields, so each row can be reworded on its own.
        /// </summary>
        public string About_Application = "Application";
        public string About_Adapter = "Adapter";
        public string About_SoftwareVersion = "Software:";
        public string About_FirmwareVersion = "Firmware:";
        public string About_HardwareVersion = "Hardware:";
        public string About_SoftwareDate = "Updated:";
        public string About_FirmwareDate = "Updated:";
        public string About_HardwareDate = "Updated:";
        public string About_SerialNo = "Serial No:";
        /// <summary>
        /// "MAC Id" labels the adapter's hardware address. The abbreviation is kept as a technical
        /// term.
        /// </summary>
        public string About_AdapterId = "MAC Id:";
        /// <summary>
        /// Follows a version number, e.g. "4.2 is Available".
        /// </summary>
        public string About_UpdateAvailable = "is Available";
        /// <summary>
        /// Status words with no ending punctuation, shown in place of a version or registration
        /// value.
        /// </summary>
        public string About_NotCompatible = "Not Compatible";
        public string About_NotRegistered = "Not Registered";
        /// <summary>
        /// Two labels for the same link, one per platform; the iOS one says "App Updates".
        /// Alert_WhatsNew refers to the page by the first wording, "What's New".
        /// </summary>
        public string About_WhatsNew = "What's New";
        public string About_WhatsNew_IOS = "App Updates";
        /// <summary>
        /// Many alerts below send the user to "the Getting Started document (in the About
        /// page...)", which assumes this label reads the same as the name those alerts use.
        /// </summary>
        public string About_GettingStarted = "Getting Started";
        public string About_Website = "Our Website";
        /// <summary>
        /// #ButtonText# is filled with the label of the button that needs the network, e.g. "...for
        /// accessing Our Website."
        /// </summary>
        public string About_NoNetwork = "A network connection is required for accessing #ButtonText#.";
        /// <summary>
        /// Heading for About_CompanyText.
        /// </summary>
        public string About_Company = "Company";
        /// <summary>
        /// Uses #Vehicle# twice, once plain and once with 's, so the possessive is written into the
        /// text rather than into the replacement.
        /// </summary>
        public string About_CompanyText = "FennoVan Apps is an application that wirelessly connects to the FennoVan Data Adapter plugged into the diagnostic port of your #Vehicle#. The FennoVan Adapter reads data from your #Vehicle#'s computers (ECMs) and transmits the data in realtime via Bluetooth to the FennoVan App.\n\nYou can purchase the FennoVan Data Adapter from our Website/Store. You can also visit our Website for more information about us and what we offer.";
        /// <summary>
        /// Three titles for the audio alert screen depending on where it was opened: general,
        /// app-wide and dash. AudioAlert_GaugetTitle adds a range name for the per-gauge case.
        /// </summary>
        public string AudioAlert_Title = "Audio Alerts";
        public string AudioAlert_AppTitle = "App Audio Alerts";
        public string AudioAlert_DashTitle = "Dash Audio Alerts";
        /// <summary>
        /// #Range# names the range, e.g. "Warning Audio Alerts".
        /// </summary>
        public string AudioAlert_GaugetTitle = "#Range# Audio Alerts";
        /// <summary>
        /// The checkbox label and its help. The help names the Warning and Danger ranges, the same
        /// two range words as Gauges_Common_Warning and Gauges_Common_Danger.
        /// </summary>
        public string AudioAlert_Show = "Show Alert";
        public string AudioAlert_ShowText = "Show and play an alert when the gauge is in the Warning or Danger range.";
        /// <summary>
        /// A warning for when neither sound source is set. It names both, the audio file and the
        /// TTS text, so the user can see that either one makes the alert audible.
        /// </summary>
        public string AudioAlert_ShowOnly = "Warning, there is no Audio File or TTS Text so your alert will only be shown.";
        /// <summary>
        /// The help text states the unit (seconds) because the label does not.
        /// </summary>
        public string AudioAlert_WarmUp = "Warm Up";
        public string AudioAlert_WarmUpText = "Enter the time (in seconds) that it takes for the engine to warm up. This is used to delay the alert until the engine has warmed up.";
        /// <summary>
        /// Label for the repeat count. AudioAlert_CountText and its Text1 note below explain how
        /// the count behaves in the foreground and in the background.
        /// </summary>
        public string AudioAlert_Count = "Alert Count";
        /// <summary>
        /// AudioAlert_CountText and AudioAlert_DurationText are each shown with their "...Text1"
        /// note appended; both notes start with a space for that.
        /// </summary>
        public string AudioAlert_CountText = "Set the number of times to play/speak the audio alert when the App is in the foreground.";
        public string AudioAlert_CountText1 = " Note, if the App is in the background the alert will repeat continuously.";
        /// <summary>
        /// Label for the automatic response time. The help text states the unit and fills the
        /// default through #DefaultDuration#.
        /// </summary>
        public string AudioAlert_Duration = "Alert Duration";
        /// <summary>
        /// #DefaultDuration# is filled with the default number of seconds, e.g. "The default is 5
        /// seconds."
        /// </summary>
        public string AudioAlert_DurationText = "Set the time in seconds to automatically respond to the visual alert. The default is #DefaultDuration# seconds.";
        public string AudioAlert_DurationText1 = " Note, if the App is in the background an alert will repeat continuously.";
        /// <summary>
        /// Label for the sound file. AudioAlert_FileText and its platform add-ons explain how to
        /// choose the file.
        /// </summary>
        public string AudioAlert_File = "Audio File";
        /// <summary>
        /// Base help for the audio file; AudioAlert_FileTextIOS and AudioAlert_FileTextDefault
        /// begin with a space so they can be appended.
        /// </summary>
        public string AudioAlert_FileText = "Browse to find and save the audio file. Note, the audio file must be a valid audio file otherwise it will not play.";
        public string AudioAlert_FileTextIOS = " And, the file name is case sensitive.";
        public string AudioAlert_FileTextDefault = " The default file name is #DefaultAudioFile#.";
        /// <summary>
        /// Validation messages for a chosen audio file: empty, wrong extension, reserved name,
        /// missing. Each is a complete sentence shown on its own.
        /// </summary>
        public string AudioAlert_FileEmpty = "The audio file is empty. You must select an audio file with data.";
        public string AudioAlert_FileExtension = "Audio file must have a valid file extension.";
        /// <summary>
        /// #AudioAlertName# is filled with the file name that clashes with a built-in name.
        /// </summary>
        public string AudioAlert_FileReserved = "#AudioAlertName# is a reserved name, please rename your audio file.";
        public string AudioAlert_FileMissing = "The audio file does not exists. You must first browse to locate and select the audio file.";
        /// <summary>
        /// Leading space: a warning added to another message about the audio file.
        /// </summary>
        public string AudioAlert_FileClearing = " Clearing the file name will keep any audio file from playing.";
        /// <summary>
        /// The help text gives the value as a percent and warns that it may be a percentage of the
        /// system volume.
        /// </summary>
        public string AudioAlert_Volume = "Audio Volume";
        public string AudioAlert_VolumeText = "Enter the volume to play the audio file (percent). Note, the Audio Volume may be a percentage of the System Volume when the alert is sounded.";
        public string AudioAlert_TTS = "TTS Text";
        public string AudioAlert_TTSText = "Enter the text to speak. Use the @Gauge token to speak the gauge name.";
        public string AudioAlert_TTSPlaceHolder = "Ex. @Gauge is below threshold";
        /// <summary>
        /// "Unknown gauge" and "Current gauge" are lower-case phrases, shaped to sit inside a
        /// spoken sentence.
        /// </summary>
        public string AudioAlert_UnknowGauge = "Unknown gauge";
        public string AudioAlert_CurrentGauge = "Current gauge";
        /// <summary>
        /// Label for the speech pitch; the bounds of 1 to 20 are stated only in the help text
        /// below.
        /// </summary>
        public string AudioAlert_TTSPitch = "TTS Pitch";
        /// <summary>
        /// States the accepted pitch range, 1 to 20, where 1 is slowest and 20 fastest.
        /// </summary>
        public string AudioAlert_TTSPitchText = "Enter the pitch for the TTS text. The valid values are between 1 and 20 with 1 being slow and 20 very fast.";
        /// <summary>
        /// Label for the speech volume. Its help states that it is independent of
        /// AudioAlert_Volume.
        /// </summary>
        public string AudioAlert_TTSVolume = "TTS Volume";
        public string AudioAlert_TTSVolumeText = "Enter the volume for the TTS text. This can be different from the Audio Volume.";

        /// <summary>
        /// Buttons of the audio alert editor. Browse, Play and Stop act on the file; Reset and
        /// Restore act on the whole alert.
        /// </summary>
        public string AudioAlert_BrowseButton = "Browse File";
        public string AudioAlert_UpdateButton = "Update";
        public string AudioAlert_PlayButton = "Play Alert";
        public string AudioAlert_StopButton = "Stop Playing";
        public string AudioAlert_ResetButton = "Reset Alert";
        public string AudioAlert_RestoreButton = "Restore Alert";
        /// <summary>
        /// Two failures: the file would not play, and browsing would not open. The first points to
        /// the file's format.
        /// </summary>
        public string AudioAlert_PlayError = "Unable to play the audio file. Check the file for correct formatting.";
        public string AudioAlert_BrowseError = "Unable to browse for audio files.";
        /// <summary>
        /// Ends with a blank line so AudioAlert_ResetWarning can follow as the question, e.g.
        /// "Resetting alerts will also remove all audio files.\n\nAre you sure you want to reset
        /// the alerts?"
        /// </summary>
        public string AudioAlert_ResetAppWarning = "Resetting alerts will also remove all audio files.\n\n";
        public string AudioAlert_ResetWarning = "Are you sure you want to reset the alerts?";
        /// <summary>
        /// Yes/no save prompts for leaving the two alert editors with changes;
        /// CustomColors_SaveChanges asks the same question for colours.
        /// </summary>
        public string AudioAlert_AudioAlertsSave = "Save changes to your audio alerts?";
        public string AudioAlert_RangeAlertsSave = "Save changes to your range alerts?";

        ////////////////////////////////////////////////////
        //
        // Gauges
        //
        //
        public string Gauges_RPM = "RPM";
        public string Gauges_Speedometer = "Speedometer";
        public string Gauges_Odometer = "Odometer";
        /// <summary>
        /// Trip Meter is the resettable meter that Dash_View_ShowSingleTap describes; Trip Distance
        /// is a plain reading.
        /// </summary>
        public string Gauges_TripMeter = "Trip Meter";
        public string Gauges_TripDistance = "Trip Distance";
        public string Gauges_FuelRate = "Fuel Rate";
        public string Gauges_FuelLevel = "Fuel Level";
        /// <summary>
        /// One gauge per tank for two-tank setups, the layout Settings_FuelTankTypeDual names.
        /// </summary>
        public string Gauges_FuelTank1 = "Fuel Tank 1";
        public string Gauges_FuelTank2 = "Fuel Tank 2";
        public string Gauges_FuelRemaining = "Fuel Remaining";
        public string Gauges_HoursRemaining = "Hours Remaining";
        public string Gauges_DistanceRemaining = "Distance Remaining";
        /// <summary>
        /// "Dist" is abbreviated here, matching Trip_DistanceRemaining, while
        /// Gauges_DistanceRemaining spells out the word.
        /// </summary>
        public string Gauges_TripDistRemaining = "Trip Dist Remaining";
        public string Gauges_TripDefDistRemaining = "Trip Def Dist Remaining";
        /// <summary>
        /// Three cruise gauges. Dash_View_CruiseOn through CruiseReady are the state words a cruise
        /// gauge can show.
        /// </summary>
        public string Gauges_CruiseState = "Cruise State";
        public string Gauges_CruiseControl = "Cruise Control";
        public string Gauges_CruiseSetSpeed = "Cruise Set Speed";
        public string Gauges_CurrentGear = "Current Gear";
        /// <summary>
        /// Gauges_Battery labels the battery reading, which Logging_BatteryPotential calls "Battery
        /// Potential".
        /// </summary>
        public string Gauges_Battery = "Battery";
        public string Gauges_OilTemp = "Oil Temp";
        public string Gauges_CoolantTemp = "Coolant Temp";
        public string Gauges_ExhaustTemp = "Exhaust Temp";
        /// <summary>
        /// Spells out "Transmission", while Repair_TransTemp keeps "Trans Temp".
        /// </summary>
        public string Gauges_TransTemp = "Transmission Temp";
        public string Gauges_RetarderTemp = "Retarder Temp";
        /// <summary>
        /// Three retarder gauges. Dash_View_RetarderAlert and its text cover the engaged state.
        /// </summary>
        public string Gauges_RetarderPercent = "Retarder Percent";
        public string Gauges_RetarderState = "Retarder State";
        public string Gauges_OilPressure = "Oil Pressure";
        public string Gauges_FuelPressure = "Fuel Pressure";
        /// <summary>
        /// This field is named for intake pressure but shows the label "Boost Pressure"; other
        /// pages use that same label.
        /// </summary>
        public string Gauges_IntakePressure = "Boost Pressure";
        public string Gauges_CoolantPressure = "Coolant Pressure";
        public string Gauges_CrankcasePressure = "Crankcase Pressure";
        public string Gauges_BrakeAppPressure = "Brake Pressure";
        /// <summary>
        /// The field names number the air circuits, while the text says Primary and Secondary,
        /// matching Repair_BrakePrimary and Repair_BrakeSecondary.
        /// </summary>
        public string Gauges_AirPressure1 = "Brake Primary Air";
        public string Gauges_AirPressure2 = "Brake Secondary Air";
        public string Gauges_BarPressure = "Barometric Pressure";
        public string Gauges_OutsideTemp = "Outside Temp";
        public string Gauges_RegenState = "Regen State";
        /// <summary>
        /// Settings_MonitorFaultsWarning refers to this gauge through its #EngineStatus# token, and
        /// Dash_View_EngineAlert is the alert for the same fault state.
        /// </summary>
        public string Gauges_EngineStatus = "Engine Status";
        /// <summary>
        /// TPMS gauges. Gauges_Customize_TireNoText says a tire number of 0 shows every tire on one
        /// gauge.
        /// </summary>
        public string Gauges_TPMS = "TPMS Status";
        public string Gauges_TireTemp = "Tire Temp";
        public string Gauges_TirePressure = "Tire Pressure";
        public string Gauges_FanState = "Fan State";
        public string Gauges_FanSpeed = "Fan Speed";
        /// <summary>
        /// "Total" marks the lifetime counter, distinct from Gauges_TripFuelUsed below.
        /// </summary>
        public string Gauges_FuelUsed = "Total Fuel Used";
        public string Gauges_TripFuelUsed = "Trip Fuel Used";
        public string Gauges_TripDefUsed = "Trip DEF Used";
        public string Gauges_TripDefEcon = "Trip DEF Economy";
        public string Gauges_TripFuelEcon = "Trip Fuel Economy";
        public string Gauges_AvgFuelEcon = "Average Fuel Economy";
        public string Gauges_InstFuelEcon = "Instant Fuel Economy";
        public string Gauges_EngineLoad = "Engine Load";
        public string Gauges_EngineTorque = "Engine Torque";
        public string Gauges_DriverTorque = "Driver Torque";
        public string Gauges_TorqueMode = "Torque Mode";
        public string Gauges_Horsepower = "Horsepower";
        public string Gauges_IntakeTemp = "Intake Temp";
        public string Gauges_TotalHours = "Total Hours";
        public string Gauges_SelectedGear = "Selected Gear";
        public string Gauges_CoolantLevel = "Coolant Level";
        /// <summary>
        /// "Engine Throttle" tells it apart from Gauges_AccelPedal, which has its own field.
        /// </summary>
        public string Gauges_Throttle = "Engine Throttle";
        public string Gauges_AccelPedal = "Accelerator Pedal";
        public string Gauges_BrakePedal = "Brake Pedal";
        /// <summary>
        /// Elevation, Direction and Compass are the three GPS gauges named in
        /// Dash_View_GPSRequiredGauges2. Dash_Customize_CompassNotice and Dash_View_GPSHeading also
        /// refer to this gauge.
        /// </summary>
        public string Gauges_Compass = "Compass";
        /// <summary>
        /// The label says "Miles" as fixed text. Gauges_Customize_CountDownText describes both
        /// counters as stepping at miles or hours intervals.
        /// </summary>
        public string Gauges_MilesCounter = "Miles Counter";
        public string Gauges_HoursCounter = "Hours Counter";
        /// <summary>
        /// The text "Adapter Buffer" does not follow the field name InputBuffer; it matches the
        /// word used in Alert_AdapterBuffer.
        /// </summary>
        public string Gauges_InputBuffer = "Adapter Buffer";
        public string Gauges_Text = "Text";

        /// <summary>
        /// Names of gauges that act when tapped: going back, opening a page, dimming, closing.
        /// Several repeat a Home_ page name with "Page" added.
        /// </summary>
        public string Gauges_BackPage = "Back";
        public string Gauges_HomePage = "Home Page";
        public string Gauges_TripPage = "Trip Page";
        public string Gauges_Dimmer = "Dimmer";
        public string Gauges_NightMode = "Night Mode";
        public string Gauges_FuelFillUp = "Fuel Fill Up";
        public string Gauges_DrivePage = "Drive Page";
        public string Gauges_FaultsPage = "Faults Page";
        /// <summary>
        /// Names the same action Trip_Reset asks about. Dash_View_TripMeterReset is a different
        /// question, for the trip meter gauge.
        /// </summary>
        public string Gauges_TripReset = "Trip Reset";
        public string Gauges_TPMSPage = "TPMS Page";
        public string Gauges_Reconnect = "Reconnect";
        /// <summary>
        /// Alert_PersistentDataWarning3 recommends adding a Close button to the dash; this is that
        /// gauge's name.
        /// </summary>
        public string Gauges_CloseApp = "Close App";

        /// <summary>
        /// Dual Time shows both clocks and switches between local and home time when tapped, per
        /// Dash_View_ShowSingleTap. Home Time and Local Time are the single-clock gauges.
        /// </summary>
        public string Gauges_DualTime = "Dual Time";
        public string Gauges_HomeTime = "Home Time";
        public string Gauges_LocalTime = "Local Time";
        /// <summary>
        /// Navigation Map is the gauge whose statuses are the Dash_View_Map texts below, such as
        /// Paused and No Network.
        /// </summary>
        public string Gauges_Map = "Navigation Map";
        public string Gauges_Elevation = "Elevation";
        public string Gauges_Direction = "Direction";

        /// <summary>
        /// DEF and DPF gauges, matching the Drive_ aftertreatment labels but with fuller words,
        /// e.g. "Average DEF Economy".
        /// </summary>
        public string Gauges_DefTemp = "DEF Temp";
        public string Gauges_DefLevel = "DEF Level";
        public string Gauges_DefUsed = "Total DEF Used";
        public string Gauges_DefEconomy = "Average DEF Economy";
        public string Gauges_DefRemaining = "DEF Remaining";
        public string Gauges_DefDistRemaining = "DEF Distance Remaining";
        public string Gauges_DefConcentration = "DEF Concentration";
        public string Gauges_DPFIntakePressure = "DPF Intake Pressure";
        public string Gauges_DPFAshPercent = "DPF Ash Percent";
        public string Gauges_DPFSootPercent = "DPF Soot Percent";
        public string Gauges_DPFIntakeTemp = "DPF Intake Temp";
        public string Gauges_DPFExhaustTemp = "DPF Exhaust Temp";


        /// <summary>
        /// Starts with a space so it can follow a gauge name, e.g. "Fuel" + " to Empty".
        /// </summary>
        public string Gauges_ToEmpty = " to Empty";

        /// <summary>
        /// Danger and Warning are the two range words that read correctly in #Range#, e.g. "The RPM
        /// Gauge has entered the Danger range." Gauges_Common_WarningFault holds the same "Warning"
        /// for the fault level in a separate field.
        /// </summary>
        public string Gauges_Common_Danger = "Danger";
        public string Gauges_Common_Warning = "Warning";
        public string Gauges_Common_StopFault = "Stop Engine";
        public string Gauges_Common_WarningFault = "Warning";
        /// <summary>
        /// Group is the label for a gauge's group number, which Dash_Customize_GroupNoText
        /// explains.
        /// </summary>
        public string Gauges_Common_GroupNo = "Group";
        public string Gauges_Common_SnapToGrid = "Snap to Grid";
        /// <summary>
        /// Snap and size to grid only run in Demo mode, as this text and Dash_View_SnapSizeAlert
        /// both state.
        /// </summary>
        public string Gauges_Common_SnapToGridText = "Set the unlocked gauge(s) for snapping to the grid. The gauge(s) will be snapped to the grid when the dash is shown and when you drag and drop a gauge. You must be in Demo mode to snap to grid.";
        /// <summary>
        /// The Size to Grid text lists what gets resized (width, height, fonts, spacings), the same
        /// list as Dash_Customize_SizeToGridWarning.
        /// </summary>
        public string Gauges_Common_SizeToGrid = "Size to Grid";
        public string Gauges_Common_SizeToGridText = "Set the unlocked gauge(s) for sizing to the grid. This will update the gauge(s) sizes (width, height, fonts, spacings) to align with the grid when your dash is shown. You must be in Demo mode to size to grid.";
        /// <summary>
        /// Adds the timing: Demo mode must already be on before the dash is shown, not switched on
        /// afterwards.
        /// </summary>
        public string Gauges_Common_SizeToGridDemoMode = "To size your gauge(s) to the grid, Demo mode must be turned on prior to showing your dash.";
        /// <summary>
        /// States the other condition for snapping or sizing: a gauge must be unlocked.
        /// </summary>
        public string Gauges_Common_SnapSizeToGridLocked = "Locked gauges cannot be snapped or sized to the grid.";
        public string Gauges_Common_TPMS = "TPMS";

        /// <summary>
        /// #TPMSSettings# is filled with the name of the TPMS settings page.
        /// </summary>
        public string Gauges_Common_TPMSNotEnabled = "TPMS is not enabled. Please enable it Settings/#TPMSSettings#.";
        /// <summary>
        /// A lower-case placeholder for an empty entry box. Dash_Customize_NamePlaceholder and
        /// Gauges_Customize_NamePlaceholder share the "enter X here" form.
        /// </summary>
        public string Gauges_Common_EmailPlaceholder = "enter email address here";

        /// <summary>
        /// Starts with a single newline so it sits on the line under the text it is added to.
        /// </summary>
        public string Gauges_Common_TapReturn = "\nTap here to quickly return to the Customize page.";
        /// <summary>
        /// A warning only; the wording says the action is not recommended but does not forbid it.
        /// </summary>
        public string Gauges_Common_ConnectedWarning = "Warning, customizing a dash or gauge while connected to the Adapter is not recommended and could result in disconnection from the Adapter.";

        /// <summary>
        /// Begins with a blank line so it is appended as a note after another dash message.
        /// </summary>
        public string Dash_Common_DashConverted = "\n\nNote, your dash has been converted to the current App version. It is highly recommended that you verify your dash shows correctly then save it.";

        /// <summary>
        /// Heading for the colour screens. CustomColors_Title further down is the App-wide settings
        /// heading.
        /// </summary>
        public string CustomColors_ColorsTitle = "Custom Colors";
        /// <summary>
        /// #DayNightColors# is filled with the day or night colour set being reset, e.g. "Day
        /// Colors".
        /// </summary>
        public string CustomColors_ResetAppWarning = "Are you sure you want to reset the App's #DayNightColors#?";
        /// <summary>
        /// CustomColors_DashTitle and CustomColors_GaugeTitle are the two words that fit
        /// #DashGauge# in CustomColors_DashGauge, giving "Dash " or "Gauge ".
        /// </summary>
        public string CustomColors_DashTitle = "Dash";
        /// <summary>
        /// The label for the dash default colours, with help explaining that new gauges inherit
        /// them and that existing gauges can be updated.
        /// </summary>
        public string CustomColors_DashColors = "Dash Colors";
        public string CustomColors_DashColorsText = "Set the default colors for your dash and gauges. New gauges will inherit these colors. You can also update all existing gauges colors. Specific gauges colors can then be overridden in Customize Gauges.";
        /// <summary>
        /// A yes/no question that warns the update reaches every gauge in the dash.
        /// </summary>
        public string CustomColors_UpdateWarning = "Are you sure you want to update the gauge colors? This will update all your gauges in your dash.";
        /// <summary>
        /// #DayNightColors# appears three times, once with 's; each occurrence takes the same
        /// filler, e.g. "Night Colors". The second sentence limits the reset to the dash, not the
        /// gauges.
        /// </summary>
        public string CustomColors_DashResetWarning = "Are you sure you want to reset your dash's #DayNightColors#? You will reset all your dash's #DayNightColors# but not your gauge's #DayNightColors#.";
        /// <summary>
        /// #UpdateButton# is filled with the button label, CustomColors_UpdateGaugesButton's text
        /// being the obvious match.
        /// </summary>
        public string CustomColors_DashColorsSaved = "Your dash colors have been saved. New gauges will use these colors. Use the #UpdateButton# button to update existing gauges.";
        /// <summary>
        /// The token plus a trailing space acts as a prefix, e.g. "Dash " or "Gauge " before a
        /// colour name.
        /// </summary>
        public string CustomColors_DashGauge = "#DashGauge# ";
        /// <summary>
        /// The gauge colour screen's heading, the save confirmation and the reset question,
        /// parallel to the Dash ones above.
        /// </summary>
        public string CustomColors_GaugeTitle = "Gauge";
        public string CustomColors_GaugeColors = "Gauge Colors";
        public string CustomColors_GaugeColorsText = "Change the colors of the gauge.";
        public string CustomColors_GaugeColorsSaved = "Your gauge colors have been saved.";
        public string CustomColors_GaugeResetWarning = "Are you sure you want to reset your gauge's #DayNightColors#?";
        /// <summary>
        /// Picker titles; CustomColors_SelectDashColor and CustomColors_SelectGaugeColor below are
        /// the more specific forms.
        /// </summary>
        public string CustomColors_SelectColor = "Select a Color";
        public string CustomColors_SaveChanges = "Save changes to your custom colors?";
        /// <summary>
        /// Save, Reset and Update Gauges buttons. Update Gauges is the label
        /// CustomColors_DashColorsSaved points to through #UpdateButton#.
        /// </summary>
        public string CustomColors_SaveButton = "Save";
        public string CustomColors_ResetButton = "Reset";
        public string CustomColors_UpdateGaugesButton = "Update Gauges";
        /// <summary>
        /// Each label names one painted part of a gauge, such as name, value, rim, ticks, needle
        /// and knob, and the three ranges Good, Warning and Danger. CustomColors_GaugeValueWarning
        /// reads "Text Warning".
        /// </summary>
        public string CustomColors_GaugeName = "Gauge Name";
        public string CustomColors_GaugeValue = "Gauge Value";
        public string CustomColors_GaugeBorders = "Gauge Borders";
        public string CustomColors_GaugeRim = "Gauge Rim";
        public string CustomColors_GaugeTick = "Scale Ticks";
        public string CustomColors_GaugeScale = "Gauge Scale";
        public string CustomColors_GaugeLabel = "Scale Labels";
        public string CustomColors_GaugeNeedle = "Needle";
        public string CustomColors_GaugeKnob = "Needle Knob";
        public string CustomColors_GaugeGood = "Good Range";
        public string CustomColors_GaugeWarning = "Warning Range";
        public string CustomColors_GaugeDanger = "Danger Range";
        public string CustomColors_GaugeValueWarning = "Text Warning";
        public string CustomColors_Background = "Dash Background";
        public string CustomColors_GaugeBackground = "Gauge Background";
        /// <summary>
        /// Section headings of the App colour settings, General through Button 3. Each one is
        /// followed by its own group of part labels below.
        /// </summary>
        public string CustomColors_Title = "Custom Colors Settings";
        public string CustomColors_GeneralTitle = "General Colors";
        public string CustomColors_TextTitle = "Data Text Colors";
        public string CustomColors_DataTitle = "Data Value Colors";
        public string CustomColors_ListItemTitle = "Add Gauges Colors";
        public string CustomColors_DropDownTitle = "Drop Down Colors";
        public string CustomColors_Button1Title = "Button 1 Colors";
        public string CustomColors_Button2Title = "Button 2 Colors";
        public string CustomColors_Button3Title = "Button 3 Colors";
        public string CustomColors_SelectDashColor = "Select a Dash Color";
        public string CustomColors_SelectGaugeColor = "Select a Gauge Color";
        /// <summary>
        /// "Day Colors" and "Night Colors" are the wording that fits #DayNightColors# in the reset
        /// questions.
        /// </summary>
        public string CustomColors_DayButton = "Day Colors";
        public string CustomColors_NightButton = "Night Colors";
        /// <summary>
        /// The General section's parts: page foreground and background, button text, progress bar,
        /// button border, line separator and row header.
        /// </summary>
        public string CustomColors_PageForeground = "Page Foreground";
        public string CustomColors_PageBackground = "Page Background";
        public string CustomColors_PageButton = "Page Button Text";
        public string CustomColors_ProgressBar = "Progress Bar";
        public string CustomColors_ButtonBorder = "Button Border";
        public string CustomColors_LineSeparator = "Line Separator";
        public string CustomColors_RowHeader = "Row Header";
        /// <summary>
        /// The Data Text section's parts. Each names a kind of text, such as description, link or
        /// hint, rather than a screen area.
        /// </summary>
        public string CustomColors_TextDesc = "Description";
        public string CustomColors_TextData = "Data Values";
        public string CustomColors_TextLink = "Internet Links";
        public string CustomColors_TextInfo = "Information";
        public string CustomColors_TextHint = "Hints";
        public string CustomColors_TextHilite = "Highlight";
        /// <summary>
        /// The input box colours, foreground and background.
        /// </summary>
        public string CustomColors_EditForeground = "Input Foreground";
        public string CustomColors_EditBackground = "Input Background";
        /// <summary>
        /// The four data states whose colours can be set. CustomColors_DataNA spells out "Not
        /// Available" where Common_NA abbreviates it.
        /// </summary>
        public string CustomColors_DataOk = "OK";
        public string CustomColors_DataNA = "Not Available";
        public string CustomColors_DataWarning = "Warning";
        public string CustomColors_DataCritical = "Critical";
        /// <summary>
        /// The add-gauge list states: in the dash, not in the dash, selected and reordering, plus
        /// the list border.
        /// </summary>
        public string CustomColors_ListItemInDash = "Gauge In Dash";
        public string CustomColors_ListItemNotInDash = "Gauge Not In Dash";
        public string CustomColors_ListItemSelected = "Gauge Selected";
        public string CustomColors_ListItemReorder = "Gauge Reordering";
        public string CustomColors_ListItemBorder = "Gauge List Border";
        /// <summary>
        /// The drop-down parts: text, border and background.
        /// </summary>
        public string CustomColors_DropDownText = "Drop Down Text";
        public string CustomColors_DropDownBorder = "Drop Down Border";
        public string CustomColors_DropDownBackground = "Drop Down Background";
        /// <summary>
        /// The Red, Blue and Green button groups repeat the same four labels; the section heading
        /// (Button 1/2/3 Colors) is what tells them apart on screen.
        /// </summary>
        public string CustomColors_RedButtonEnabledText = "Enabled Foreground";
        public string CustomColors_RedButtonDisabledText = "Disabled Foreground";
        public string CustomColors_RedButtonEnabledBackground = "Enabled Background";
        public string CustomColors_RedButtonDisabledBackground = "Disabled Background";
        public string CustomColors_BlueButtonEnabledText = "Enabled Foreground";
        public string CustomColors_BlueButtonDisabledText = "Disabled Foreground";
        public string CustomColors_BlueButtonEnabledBackground = "Enabled Background";
        public string CustomColors_BlueButtonDisabledBackground = "Disabled Background";
        public string CustomColors_GreenButtonEnabledText = "Enabled Foreground";
        public string CustomColors_GreenButtonDisabledText = "Disabled Foreground";
        public string CustomColors_GreenButtonEnabledBackground = "Enabled Background";
        public string CustomColors_GreenButtonDisabledBackground = "Disabled Background";

        /// <summary>
        /// Page title of the dash view.
        /// </summary>
        public string Dash_View_Title = "View Dash";
        /// <summary>
        /// Leading space so it can follow a gauge name, e.g. "RPM" + " Gauge".
        /// </summary>
        public string Dash_View_Gauge = " Gauge";
        /// <summary>
        /// Ends with a space so Dash_View_ShowCustomize can follow on the same line;
        /// Dash_View_ShowSingleTap and Dash_View_GettinStarted then add paragraphs after it.
        /// </summary>
        public string Dash_View_ShowDragDrop = "Drag and drop an unlocked gauge to move it to a new position. ";
        public string Dash_View_ShowCustomize = "Double tap a gauge to customize it.\n\nSingle tap a backdrop image to customize it.";
        /// <summary>
        /// Starts with a blank line because it is appended to the drag-and-drop and customise help
        /// above.
        /// </summary>
        public string Dash_View_ShowSingleTap = "\n\nSingle tap a locked Dual Time gauge to switch between local and home time.\n\nSingle tap locked Engine Status and Trip gauges to go to their respective pages.\n\nSingle tap a locked Trip Meter gauge to reset the trip meter, single tap a second time to turn off the trip meter.\n\nSingle tap open space to return to the previous page.\n\nDouble tap open space to go to the Customize Dash page.";
        /// <summary>
        /// Starts with a blank line as the closing paragraph of the dash help; the two blank lines
        /// before the last line keep the link on its own line.
        /// </summary>
        public string Dash_View_GettinStarted = "\n\nSee the Getting Started document (in the About page or the link below) for more tips.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// Four cruise states shown on a gauge: On, Off, Pause and Ready.
        /// </summary>
        public string Dash_View_CruiseOn = "On";
        public string Dash_View_CruiseOff = "Off";
        public string Dash_View_CruisePause = "Pause";
        public string Dash_View_CruiseReady = "Ready";
        /// <summary>
        /// Shorter than Trip_StartLife and its kin; these two label the trip gauge's start and end.
        /// </summary>
        public string Dash_View_TripStart = "Trip Start";
        public string Dash_View_TripEnd = "Trip End";
        /// <summary>
        /// Title/text pairs: TPMSAlertWarning with TPMSAlertWarningText and TPMSAlertDanger with
        /// TPMSAlertDangerText. Dash_View_TPMSAlert is the general title.
        /// </summary>
        public string Dash_View_TPMSAlert = "Tire Pressure Alert";
        public string Dash_View_TPMSAlertWarning = "Tire Pressure Warning";
        public string Dash_View_TPMSAlertWarningText = "Your TPMS or your tires need attention.";
        public string Dash_View_TPMSAlertDanger = "Tire Pressure Danger";
        public string Dash_View_TPMSAlertDangerText = "One or more of your tires need immediate attention.";
        /// <summary>
        /// Shown when a gauge's tire number is above the number of configured tires; in that case
        /// TPMS is switched off.
        /// </summary>
        public string Dash_View_TPMSTiresStatus = "The Tire Gauge number is greater than the number of configured tires, TPMS has been disabled.";
        /// <summary>
        /// #Fault# is filled with the fault level, e.g. "...with a Stop Engine fault." using
        /// Gauges_Common_StopFault.
        /// </summary>
        public string Dash_View_EngineAlert = "The Engine has faulted with a #Fault# fault.";
        /// <summary>
        /// Two tokens, e.g. "The Oil Pressure Gauge has entered the Danger range."
        /// </summary>
        public string Dash_View_RangeAlert = "The #GaugeName# Gauge has entered the #Range# range.";
        /// <summary>
        /// Title/text pairs like the TPMS ones. The texts are single statements, so
        /// Dash_View_AlertContinue can follow them.
        /// </summary>
        public string Dash_View_RegenAlert = "Regen Alert";
        public string Dash_View_RegenAlertWarning = "A Regeneration is active.";
        public string Dash_View_RetarderAlert = "Retarder Alert";
        public string Dash_View_RetarderAlertWarning = "The Retarder is engaged.";
        /// <summary>
        /// Begins with a blank line so the yes/no question sits under the alert it is added to.
        /// </summary>
        public string Dash_View_AlertContinue = "\n\nContinue showing this alert?";
        /// <summary>
        /// Leading space so it can be appended to an alert sentence.
        /// </summary>
        public string Gauges_View_TapMoreInfo = " Tap the icon to see more info.";
        /// <summary>
        /// Short statuses on the navigation map gauge, each two words at most so it fits over the
        /// map.
        /// </summary>
        public string Dash_View_MapPaused = "Paused";
        public string Dash_View_MapNoAddress = "No Address";
        public string Dash_View_MapNoNetwork = "No Network";
        public string Dash_View_MapNotLocked = "Map not Locked";
        public string Dash_View_MapIgnoreLocation = "Ignoring Location";
        /// <summary>
        /// A title and its yes/no question. Dash_View_TripMeterReset is a separate question for the
        /// trip meter gauge.
        /// </summary>
        public string Dash_View_CounterReset = "Reset Counter Gauge";
        public string Dash_View_CounterResetText = "Are you sure you want to reset this counter?";
        public string Dash_View_TripMeterReset = "Are you sure you want to reset this trip meter?";
        /// <summary>
        /// Short notices for the two modes that Dash_View_AndroidScrollPan explains; the "&amp;" is
        /// plain text in the string.
        /// </summary>
        public string Dash_View_AndroidScroll = "Switching to Page Scrolling";
        public string Dash_View_AndroidPan = "Switching to Drag & Drop";
        /// <summary>
        /// Drag and drop and scrolling can't be active together, so a double tap switches between
        /// the two modes; only horizontal scrolling is offered.
        /// </summary>
        public string Dash_View_AndroidScrollPan = "Android does not support 'Drag & Drop' in a scrollable dash. To move your gauges you must be out of scroll mode.\n\nYou can switch between 'Page Scrolling' and 'Drag & Drop' by double tapping anywhere on your dash.\n\nNote, only Horizontal scrolling is supported.";
        /// <summary>
        /// A one-line confirmation. Dash_View_GPSRequiredGauges2 says tapping a locked GPS gauge
        /// tries to reconnect, which is what this confirms.
        /// </summary>
        public string Dash_View_RestartGPS = "GPS monitoring has been restarted";
        /// <summary>
        /// Both say the GPS value is only accurate while driving. One is for the compass heading,
        /// the other for the direction.
        /// </summary>
        public string Dash_View_GPSHeading = "You are using your GPS for the Compass heading. This is not the same as a your internal compass and is only accurate when you are driving.";
        public string Dash_View_GPSDirection = "You are using your GPS for Direction. This is not the same as a Compass and is only accurate when you are driving.";
        /// <summary>
        /// Three situations for GPS gauges: the setting is off (#UseGPS# twice), GPS is unavailable
        /// for now, or the device has none. Only the second suggests tapping a locked Elevation,
        /// Direction or Compass gauge to retry.
        /// </summary>
        public string Dash_View_GPSGaugeNoGPS = "GPS is not available. Please remove this gauge.";
        public string Dash_View_GPSRequiredGauges1 = "You have selected gauges that require GPS and the '#UseGPS#' setting is off.\n\nTurn on '#UseGPS#' or remove these gauges.";
        public string Dash_View_GPSRequiredGauges2 = "You have selected gauges that require GPS and your GPS location is not available at this time. Ensure that your GPS is configured properly and that you have allowed the App to access your location.\n\nYou can try to reconnect to your GPS at any time by tapping on a locked GPS gauge (Elevation, Direction or Compass).";
        public string Dash_View_GPSRequiredGaugesNoGPS = "You have selected gauges that require GPS and GPS is not available.\n\nPlease remove your GPS gauges.";
        /// <summary>
        /// #FuelTanks# appears twice, once before the quoted setting name and once in the path
        /// "Settings/#FuelTanks#". Filled with Settings_FuelTanks' "Fuel and DEF", the path reads
        /// "Settings/Fuel and DEF".
        /// </summary>
        public string Dash_View_ShowCalcFuelLevel = "The Fuel Fill Up gauge requires the #FuelTanks# setting '#CalculateFuelLevel#' and it is not on.\n\nPlease set this on in Settings/#FuelTanks# or remove the Fuel Fill Up gauge.";
        /// <summary>
        /// The second Fuel Fill Up condition, tank capacities. Like Dash_View_ShowCalcFuelLevel, it
        /// offers fixing the setting or removing the gauge.
        /// </summary>
        public string Dash_View_FuelTankCapacities = "The Fuel Fill Up gauge requires Fuel Tank Capacities and they are not set.\n\nPlease set them in Settings/#FuelTanks# or remove the Fuel Fill Up gauge.";
        /// <summary>
        /// #MaxTorque# is a setting-name token used three times; J1708 never supplies the value, so
        /// it has to be entered by hand.
        /// </summary>
        public string Dash_View_MaxTorqueRequired = "#MaxTorque# is required for one or more of your gauges.\n\nJ1939 will attempt to retrieve #MaxTorque# from the ECMs. If not and for J1708 you need to set the #MaxTorque# value in the Settings page.";
        /// <summary>
        /// Both warn about unlocked gauges. The first is about a locked dash holding unlocked
        /// gauges, the second about editing while connected.
        /// </summary>
        public string Dash_View_NotFullyLocked = "Your Dash is locked but all your Gauges are not. Unlocked gauges may not function properly.";
        public string Dash_View_ConnectedNotLocked = "You have unlocked gauges in your dash and you are connected to the Adapter.\n\nIt is recommended to be disconnected from the Adapter otherwise Bluetooth connection issues may occur while modifying your gauges.";
        /// <summary>
        /// #ConnectJ1708# is filled with the name of the J1708 setting, as in
        /// Alert_J1708NotSetNotice.
        /// </summary>
        public string Dash_View_J1708NotNeeded = "You have J1708 turned on but all your data is being retrieved from J1939. If you know that you do not need J1708, you can improve performance by turning off '#ConnectJ1708#' in the Settings page.";

        /// <summary>
        /// Progress and completion texts for resizing and snap/size. The start texts end in "Please
        /// wait...", and the finish text has no ending punctuation.
        /// </summary>
        public string Dash_View_AutoResizeNotice = "Resizing your Dash, Please wait...";
        public string Dash_View_SnapSizing = "Snap/Sizing to Grid";
        public string Dash_View_SnapSizeStart = "Snap/Sizing to Grid, Please wait...";
        public string Dash_View_SnapSizeFinish = "Finished Snap/Sizing to Grid";
        public string Dash_View_SnapSizeAlert = "Snap/Sizing to Grid requires Demo mode to be turned on.\n\nYou can set Demo mode on in the App Settings page.";

        /// <summary>
        /// Holds the same "Customize Dash" text as Home_DashCustomize, in a separate field.
        /// </summary>
        public string Dash_Customize_Title = "Customize Dash";
        /// <summary>
        /// Z-Order is kept as a technical term here; Dash_Gauges_ZOrderGaugesText explains it as
        /// top-to-bottom order.
        /// </summary>
        public string Dash_Customize_AddRemoveGauges = "Add or Remove Gauges";
        public string Dash_Customize_AddRemoveGaugesText = "Add or remove gauges to or from your custom dash or change the Z-Order.";
        /// <summary>
        /// Three parallel add-or-remove screens, one per gauge type. Their help sentences are
        /// identical apart from the type word.
        /// </summary>
        public string Dash_Gauges_TextGaugesAdd = "Add or Remove Text Gauges";
        public string Dash_Gauges_TextGaugesAddText = "Add Text gauges to your custom dash. You can select one or more gauges to add to your dash.";
        public string Dash_Gauges_ButtonGaugesAdd = "Add or Remove Button Gauges";
        public string Dash_Gauges_ButtonGaugesAddText = "Add Button gauges to your custom dash. You can select one or more gauges to add to your dash.";
        public string Dash_Gauges_GraphicGaugesAdd = "Add or Remove Graphic Gauges";
        public string Dash_Gauges_GraphicGaugesAddText = "Add Graphic gauges to your custom dash. You can select one or more gauges to add to your dash.";
        /// <summary>
        /// Progress text shown while the list fills.
        /// </summary>
        public string Dash_Gauges_LoadingGauges = "Loading gauges...";
        /// <summary>
        /// The leading space lets it follow a help sentence on the same line, e.g. "...to add to
        /// your dash. Tap here to add other gauges."
        /// </summary>
        public string Dash_Gauges_TapGaugesText = " Tap here to add other gauges.";
        /// <summary>
        /// A short status with no ending punctuation, like Dash_Gauges_GaugesMoved.
        /// </summary>
        public string Dash_Gauges_AddMultipleText = "Multiple gauge added";
        /// <summary>
        /// A yes/no question that removes every copy of the gauge; single copies are removed from
        /// the Z-Order page instead.
        /// </summary>
        public string Dash_Gauges_RemoveMultipleText = "This gauge has multiple occurrences. You can remove individual occurrences of the gauge in the Z-Order page.\n\nAre you sure you want to remove all occurrences of this gauge?";
        /// <summary>
        /// An instruction line with no ending punctuation. Dash_Gauges_GaugesMoved and
        /// Dash_Gauges_GaugesNotMoved are its two outcomes.
        /// </summary>
        public string Dash_Gauges_MoveGaugesText = "Tap the gauge you want the selected gauge to be moved to";
        public string Dash_Gauges_GaugesMoved = "Gauges moved";
        public string Dash_Gauges_GaugesNotMoved = "Gauges not moved";
        public string Dash_Gauges_ZOrderGauges = "Change the Z-Order or Remove Gauges";
        /// <summary>
        /// Ends with a newline so whatever follows starts on its own line.
        /// </summary>
        public string Dash_Gauges_ZOrderGaugesText = "Change the Z-Order and/or remove gauges. The gauges are listed in Top to Bottom Z-Order. Change the gauge's Z-Order by moving a gauge on top of another gauge. See the Getting Started document (in the About page) for more info on Z-Order. Tap here to go back.\n";
        /// <summary>
        /// Buttons of the gauge list. "Add+" carries the plus sign in the text itself.
        /// </summary>
        public string Dash_Gauges_DoneButton = "Done";
        public string Dash_Gauges_ZOrderButton = "Z-Order";
        public string Dash_Gauges_SaveButton = "Save";
        public string Dash_Gauges_RemoveButton = "Remove";
        public string Dash_Gauges_AddButton = "Add+";
        public string Dash_Gauges_MoveButton = "Move";
        /// <summary>
        /// A yes/no question asked before leaving with unsaved gauge changes.
        /// </summary>
        public string Dash_Gauges_SaveAlert = "Do you want to save your gauge changes?";
        /// <summary>
        /// #UseGaugeTemplate# is filled with the option name, i.e. the text of
        /// Dash_Customize_UseTemplate.
        /// </summary>
        public string Dash_Gauges_UseTemplateNotice = "You have a template gauge defined but the '#UseGaugeTemplate#' option is not set. Do you want to set this option on so any gauges that you add will be assigned the template gauge settings?";
        /// <summary>
        /// An advice line, not a blocking check.
        /// </summary>
        public string Dash_Customize_CompassNotice = "Before showing the Compass gauge, ensure you have calibrated your device's internal compass.";
        /// <summary>
        /// The "a gauge" versions of Dash_View_GPSRequiredGauges1 and 2. The first keeps both
        /// sentences in one paragraph, and the second names "this gauge" as the one to tap.
        /// </summary>
        public string Dash_Customize_GPSRequiredGauges1 = "You have selected a gauge that requires GPS and the '#UseGPS#' setting is off. Turn on '#UseGPS#' or remove this gauge.";
        public string Dash_Customize_GPSRequiredGauges2 = "You have selected a gauge that requires GPS and your GPS location is not available at this time. Ensure that your GPS is configured properly and that you have allowed the App to access your location.\n\nYou can try to reconnect to your GPS at any time by tapping on this gauge when it is locked in your custom dash.";
        /// <summary>
        /// The warning lists what is lost: every Text and Button gauge, with Graphic gauges
        /// rearranged. This fits the help text's "just circular or linear gauges".
        /// </summary>
        public string Dash_Customize_ShowSimpleDash = "Show Simple Dash";
        public string Dash_Customize_ShowSimpleDashText = "Show a simple dash with just circular or linear gauges. This is for a custom dash that will automatically position the gauges.";
        public string Dash_Customize_ShowSimpleDashWarning = "Warning! Changing your dash to a simple dash will remove all your Text and Button gauges and rearrange any Graphic gauges. Are you sure you want to do this?";
        /// <summary>
        /// Group 0 means "no group": setting 0 clears the group from every gauge, and any other
        /// number is given only to gauges that don't have a group yet.
        /// </summary>
        public string Dash_Customize_GroupNoText = "Set the group number for moving a group of gauges together. Only gauges without a group number will be updated. Setting the group number to 0 will remove the group from all gauges. Gauges must be unlocked before moving them.";
        /// <summary>
        /// The two confirmations for Dash_Customize_GroupNoText's rule: Warning1 for group 0,
        /// Warning2 for any other number.
        /// </summary>
        public string Dash_Customize_GroupNoWarning1 = "This will clear the group number from all gauges.";
        public string Dash_Customize_GroupNoWarning2 = "This will assign the group number to all gauges that do not have a group number.";
        /// <summary>
        /// Dash_Customize_GroupButton holds "Update Gauges", the same text as
        /// CustomColors_UpdateGaugesButton, in a separate field.
        /// </summary>
        public string Dash_Customize_GroupNo = "Group No:";
        public string Dash_Customize_GroupButton = "Update Gauges";
        public string Dash_Customize_GroupUpdated = "Gauges have been updated.";
        /// <summary>
        /// Title of the resize section; Dash_Customize_ResizeDashNote below recommends saving
        /// before using it.
        /// </summary>
        public string Dash_Customize_ResizeDash = "Resize Dash";
        /// <summary>
        /// Resize Group 0 covers the whole dash, and Resize Factor multiplies the size, e.g. 0.5
        /// halves a 200-pixel gauge to 100 and 2 doubles it to 400; Dash_Customize_ResizeZero and
        /// Dash_Customize_ResizeNoResize reject 0 and 1.
        /// </summary>
        public string Dash_Customize_ResizeDashText = "Resize all gauges in a Dash group. Setting the Resize Group to 0 will resize all gauges in the dash. Resize Factor is a decimal factor for resizing (eg .5 for half the size, 2 for twice the size). Auto Resize Width/Height will auto resize all gauges in the dash according to the width or height of the Dash page.";
        /// <summary>
        /// Advice rather than a rule; nothing in the wording stops a resize without saving.
        /// </summary>
        public string Dash_Customize_ResizeDashNote = "It is highly recommended to save your dash before resizing so that you can recover your dash if the resizing is not quite right.";
        /// <summary>
        /// Labels with colons for the two entries, group and factor, that
        /// Dash_Customize_ResizeDashText describes.
        /// </summary>
        public string Dash_Customize_ResizeGroup = "Resize Group:";
        public string Dash_Customize_ResizeFactor = "Resize Factor:";
        /// <summary>
        /// Dash and Group versions of the resize button, plus the two auto-resize buttons.
        /// ResizeCompleteDash and ResizeCompleteGroup below confirm the first two.
        /// </summary>
        public string Dash_Customize_ResizeButtonDash = "Resize Dash";
        public string Dash_Customize_ResizeButtonGroup = "Resize Group";
        public string Dash_Customize_ResizeWidthButtonGroup = "Auto Resize Width";
        public string Dash_Customize_ResizeHeightButtonGroup = "Auto Resize Height";
        public string Dash_Customize_ResizeCompleteDash = "Your dash has been resized and will now be shown.";
        public string Dash_Customize_ResizeCompleteGroup = "The group has been resized.";
        public string Dash_Customize_ResizeZero = "Resize Factor cannot be 0.";
        public string Dash_Customize_ResizeNoResize = "A Resize Factor of 1 will not do any resizing.";
        /// <summary>
        /// A yes/no question, so a resize beyond the recommended limits can still go ahead once
        /// confirmed.
        /// </summary>
        public string Dash_Customize_ResizeError = "One or more of your gauges are resizing beyond their recommended limits.\n\nAre you sure you want to resize this dash? A dash too small or too large may have trouble viewing.";
        /// <summary>
        /// Per the help, locking changes two things: no drag and drop, and range alerts on.
        /// Gauges_Customize_LockGauge is the per-gauge version.
        /// </summary>
        public string Dash_Customize_LockGauges = "Lock all Gauges";
        public string Dash_Customize_LockGaugesText = "Lock or unlock all existing gauges on your custom dash. New gauges will be unlocked for customization. Locking disables drag and drop and enables range alerts. Specific gauges can be locked/unlocked in Customize Gauges.";
        /// <summary>
        /// Dash_Customize_LockOrientationText adds that this overrides the App-wide
        /// Settings_LockOrientation.
        /// </summary>
        public string Dash_Customize_LockOrientation = "Lock Dash Orientation";
        /// <summary>
        /// #Settings_LockOrientation# is filled with the App-wide setting's name; the dash-level
        /// lock takes priority over it.
        /// </summary>
        public string Dash_Customize_LockOrientationText = "Lock the dash in the current orientation. This will keep the dash from changing orientation when your device is rotated. Note, this overrides the Setting '#Settings_LockOrientation#'.";
        /// <summary>
        /// The help says double taps still work, so only single taps are ignored.
        /// </summary>
        public string Dash_Customize_IgnoreSingleTap = "Ignore Single Dash Tap";
        public string Dash_Customize_IgnoreSingleTapText = "Ignore single tapping the dash to show the previous page. This can help from accidently tapping the dash and causing the dash to disappear showing the previous page. Note, double tapping the dash will still function.";
        /// <summary>
        /// The help states that full screen and scrolling exclude each other.
        /// </summary>
        public string Dash_Customize_FullScreen = "Full Screen";
        public string Dash_Customize_FullScreenText = "Show the dash in full screen mode. Note, scrolling is not available in full screen mode.";
        /// <summary>
        /// An option for a navigation bar between dash pages.
        /// </summary>
        public string Dash_Customize_ShowNextPrev = "Show Next/Prev Navigation";
        public string Dash_Customize_ShowNextPrevText = "Show the next/previous dash page navigation bar. This allows for navigating between multiple dash pages without having to scroll. Note, the navigation bar can be very useful when designing a multi-page dash with unlocked gauges.";
        public string Dash_Customize_UseTemplate = "Use Gauge Template";
        public string Dash_Customize_UseTemplateText = "Use the Text or Graphic gauge template for assigning default values to new gauges. The template gauge is assigned in Customize Gauges.";
        /// <summary>
        /// Label for the auto-save option. Dash_Customize_AutoSaveMessage is the short status shown
        /// while saving.
        /// </summary>
        public string Dash_Customize_AutoSave = "Auto Save Dash";
        /// <summary>
        /// #AutoSaveDash# is filled with the name given to the auto-saved dash.
        /// </summary>
        public string Dash_Customize_AutoSaveText = "Auto save the dash after making changes. The name of the dash will be '#AutoSaveDash#'.";
        public string Dash_Customize_AutoSaveMessage = "Auto-saving dash";
        public string Dash_Customize_PerRowPortrait = "Gauges Per Portrait Row";
        /// <summary>
        /// Gauges per row starts at 1, and Dash_Customize_PerRowError caps it at the total number
        /// of gauges.
        /// </summary>
        public string Dash_Customize_PerRowPortraitText = "Set the number of gauges to be displayed in a row in portrait mode. See the Customize Gauges 'Portrait Row Filler' option for altering this for individual gauges. If the number of gauges in a row are more than can be displayed, the gauges will scroll.";
        /// <summary>
        /// Points back to the portrait option's wording instead of repeating it.
        /// </summary>
        public string Dash_Customize_PerRowLandscape = "Gauges Per Landscape Row";
        public string Dash_Customize_PerRowLandscapeText = "Same as 'Gauges Per Portrait Row' except for landscape mode.";
        public string Dash_Customize_PerRowError = "Number of gauges must be between 1 and the maximum number of gauges.";
        /// <summary>
        /// The default sizes for new text and graphic gauges.
        /// </summary>
        public string Dash_Customize_TextSize = "Text Gauge Size";
        public string Dash_Customize_TextSizeText = "Set the default size for a text gauge. This sets the text size (percent) and the gauge size (width/height). The gauge width/height will be fixed no matter what the text size percent is.";
        public string Dash_Customize_GraphicSize = "Graphic Gauge Size";
        public string Dash_Customize_GraphicSizeText = "Set the default size for a circular or linear gauge. This sets the gauge size using either percent or width.";
        /// <summary>
        /// The default fonts for new gauges. Text gauges say "text and value", graphic gauges say
        /// "name and value".
        /// </summary>
        public string Dash_Customize_TextFontSize = "Text Gauge Font Sizes";
        public string Dash_Customize_TextFontSizeText = "Set the default font size of the gauge text and value.";
        public string Dash_Customize_TextFontAttribute = "Text Gauge Font Attributes";
        public string Dash_Customize_TextFontAttributeText = "Select the default font attribute (bold, italic) for the gauge text and value.";
        public string Dash_Customize_GraphicFontSize = "Graphic Gauge Font Sizes";
        public string Dash_Customize_GraphicFontSizeText = "Set the default font size of the gauge name and value.";
        public string Dash_Customize_GraphicFontAttribute = "Graphic Gauge Font Attributes";
        public string Dash_Customize_GraphicFontAttributeText = "Select the default font attribute (bold, italic) for the gauge name and value.";
        /// <summary>
        /// Title of the grid-size section whose help, labels and edit rule follow.
        /// </summary>
        public string Dash_Customize_GridSize = "Snap/Size to Grid Size";
        /// <summary>
        /// Grid size is in pixels and must be above 1, as Dash_Customize_GridSizeEdit also says.
        /// </summary>
        public string Dash_Customize_GridSizeText = "Set the horizontal and vertical grid size for Snap and Size to Grid. The horizontal grid corresponds to the X axis and the vertical grid corresponds to the Y axis. The grid size units are in pixels and must be greater than 1.";
        /// <summary>
        /// X and Y labels with the axis named in parentheses and a closing colon.
        /// </summary>
        public string Dash_Customize_GridSizeHorizontal = "Horizontal(X) Grid Size:";
        public string Dash_Customize_GridSizeVertical = "Vertical(Y) Grid Size:";
        public string Dash_Customize_GridSizeEdit = "Grid unit must be greater than 1.";
        /// <summary>
        /// Both warnings say gauges already on the grid are left alone.
        /// </summary>
        public string Dash_Customize_SnapToGridWarning = "Warning, this will snap to grid any unlocked gauges that have not already been aligned to the grid.";
        public string Dash_Customize_SizeToGridWarning = "Warning, this will update all unlocked gauge sizes (width, height, fonts, and spacings) that are not already aligned to the grid.";
        /// <summary>
        /// The leading space and lower-case start make it a closing phrase, e.g. "... in the
        /// Customize Gauges page."
        /// </summary>
        public string Dash_Customize_AlertCountWarning = " in the Customize Gauges page.";
        /// <summary>
        /// A dash-wide version of Gauges_Customize_IsCentered.
        /// </summary>
        public string Dash_Customize_AreCenteredAll = "Center All the Gauges";
        public string Dash_Customize_AreCenteredAllText = "Center all gauges in all rows.";
        /// <summary>
        /// Holds the same text as Dash_Customize_UpdateAlertWarning, in a separate field.
        /// </summary>
        public string Dash_Customize_GaugesUpdateWarning = "Warning, this will update all gauges.";
        /// <summary>
        /// Title of the range alert defaults; its help text ends open, waiting for a setting name.
        /// </summary>
        public string Dash_Customize_RangeAlerts = "Range Alerts";
        /// <summary>
        /// Ends inside an open quote so a setting name and the closing quote can be appended.
        /// </summary>
        public string Dash_Customize_RangeAlertsText = "Set the defaults for all gauge range alerts. Any changes will update all gauges. Specific gauges can be overridden in Customize Gauges. The defaults are from the Settings '";
        /// <summary>
        /// Explains a side effect: with Show Alerts on, new gauges start with range alerts on.
        /// </summary>
        public string Dash_Customize_RangeAlertsWarning1 = "The Range Alerts is set to Show Alerts so all new gauges will have their Range Alerts turned on.";
        /// <summary>
        /// A gauge shown only on alerts would never appear if both its Warning and Danger alerts
        /// were off, which is why the warning asks for at least one per gauge. Engine Status is
        /// excepted.
        /// </summary>
        public string Dash_Customize_VisibleAlert = "Show Gauges Only on Alerts";
        public string Dash_Customize_VisibleAlertText = "Show the gauges only when an alert occurs. This will update all gauges. Specific gauges can be overridden in Customize Gauges.";
        public string Dash_Customize_VisibleAlertWarning = "Ensure that either or both Show Warning and Show Danger Range Alerts are set on for each gauge (except for Engine Status).";
        /// <summary>
        /// A dash-wide option; Gauges_Customize_DrivingAlert is the per-gauge one.
        /// </summary>
        public string Dash_Customize_DrivingAlert = "Show Only Driving Alerts";
        public string Dash_Customize_DrivingAlertText = "Show range alerts only while driving. This will update all gauges. Specific gauges can be overridden in Customize Gauges.";
        /// <summary>
        /// Used by both "Only on Alerts" and "Only Driving Alerts": either option needs at least
        /// one alert on first.
        /// </summary>
        public string Gauges_Customize_VisibleDrivingWarning = "One or more alerts must be set on before you can check this option.";
        /// <summary>
        /// The save form: title, help, "Dash Name:" label, default name, result, the two edit
        /// checks (empty name and invalid characters), then failure and button.
        /// </summary>
        public string Dash_Customize_Save = "Save Custom Dash";
        public string Dash_Customize_SaveText = "Save your custom dash. This allows loading, sharing, and uploading your custom dash later.";
        public string Dash_Customize_SaveFileName = "Dash Name:";
        public string Dash_Customize_SaveDefaultName = "My Custom Dash";
        public string Dash_Customize_Saved = "Your custom dash has been saved.";
        public string Dash_Customize_SaveEdit1 = "You must enter a file name.";
        public string Dash_Customize_SaveEdit2 = "Your file name contains invalid characters.";
        public string Dash_Customize_SaveFailed = "Unable to save your custom dash at this time, please try again.";
        public string Dash_Customize_SaveButton = "Save Custom Dash";
        /// <summary>
        /// Load, Merge and Delete share the saved-dash list. Each has a result, a failure text, a
        /// button and a two-paragraph yes/no warning.
        /// </summary>
        public string Dash_Customize_Load = "Load Custom Dash";
        public string Dash_Customize_LoadText = "Load, Merge, or Delete a saved custom dash.";
        public string Dash_Customize_LoadNoDashes = "There are no saved custom dashes for loading.";
        public string Dash_Customize_LoadSelect = "Select a Custom Dash to Load";
        public string Dash_Customize_Loaded = "Your custom dash has been loaded.";
        public string Dash_Customize_LoadFailed = "Your custom dash failed to load due to a corrupted dash.";
        public string Dash_Customize_LoadWarning = "Loading a custom dash will replace your current dash.\n\nAre you sure you want to do this?";
        public string Dash_Customize_LoadButton = "Load Dash";
        /// <summary>
        /// Plural "options ... them", for when both Snap and Size were turned off.
        /// Dash_Customize_SnapOrSizeToGrid is the singular form.
        /// </summary>
        public string Dash_Customize_SnapSizeToGrid = "Customize Dash 'Snap/Size To Grid' options have been turned off.\n\nIf you are going to modify the dash you might want to turn them back on.";
        /// <summary>
        /// #SnapSize# is filled with Dash_Customize_Snap or Dash_Customize_Size, e.g. "Customize
        /// Dash 'Snap To Grid' option has been turned off."
        /// </summary>
        public string Dash_Customize_SnapOrSizeToGrid = "Customize Dash '#SnapSize# To Grid' option has been turned off.\n\nIf you are going to modify the dash you might want to turn it back on.";
        /// <summary>
        /// "Snap" and "Size" are the fillers for #SnapSize#.
        /// </summary>
        public string Dash_Customize_Snap = "Snap";
        public string Dash_Customize_Size = "Size";
        /// <summary>
        /// Merge moves every gauge of the chosen dash into the current one, per
        /// Dash_Customize_MergeWarning.
        /// </summary>
        public string Dash_Customize_Merge = "Merge Dash";
        public string Dash_Customize_Merged = "Your custom dash has been merged.";
        public string Dash_Customize_MergeFailed = "Your custom dash failed to merge.";
        public string Dash_Customize_MergeButton = "Merge Dash";
        public string Dash_Customize_MergeWarning = "All gauges in this custom dash will be moved into your current dash.\n\nAre you sure you want to do this?";
        /// <summary>
        /// The delete texts; the warning says the dash leaves the saved dashes.
        /// </summary>
        public string Dash_Customize_Delete = "Delete Dash";
        public string Dash_Customize_Deleted = "Your custom dash has been deleted.";
        public string Dash_Customize_DeleteFailed = "Your custom dash failed to be deleted.";
        public string Dash_Customize_DeleteButton = "Delete Dash";
        public string Dash_Customize_DeleteWarning = "This custom dash will be deleted from your saved dashes.\n\nAre you sure you want to do this?";
        /// <summary>
        /// The share section; Dash_Customize_ShareNotesText follows its help with a leading space.
        /// </summary>
        public string Dash_Customize_Share = "Share Custom Dash";
        public string Dash_Customize_ShareText = "Email your saved custom dash to yourself or a friend. This allows your friend to import and use your custom dash.";
        /// <summary>
        /// Leading space: appended to Dash_Customize_ShareText.
        /// </summary>
        public string Dash_Customize_ShareNotesText = " If you don't select a custom dash, your current dash will be shared. You can also add additional notes to your email by adding them to the notes above.";
        /// <summary>
        /// The empty-list message and the picker title for sharing.
        /// </summary>
        public string Dash_Customize_ShareNoDashes = "There are no saved custom dashes for sharing.";
        public string Dash_Customize_ShareSelect = "Select a Custom Dash to Share";
        public string Dash_Customize_ShareEmail = "Email Address:";
        public string Dash_Customize_ShareButton = "Email and Share";
        /// <summary>
        /// Progress and result of sharing. Dash_Customize_ShareEmailError is the failure.
        /// </summary>
        public string Dash_Customize_ShareSending = "Sending your custom dash";
        public string Dash_Customize_ShareSent = "Your custom dash has been sent.";
        /// <summary>
        /// Trailing space so the dash name can follow, e.g. "... Shared Custom Dash My Custom
        /// Dash".
        /// </summary>
        public string Dash_Customize_ShareEmailSubject = "FennoVan Apps Shared Custom Dash ";
        /// <summary>
        /// #CustomDash# and #ImportDash# are filled with page and option names to make a menu path
        /// like "Customize Dash/Import Custom Dash".
        /// </summary>
        public string Dash_Customize_ShareEmailBody1 = "Attached is my custom dash. You can import it into FennoVan Apps via #CustomDash#/#ImportDash#.";
        /// <summary>
        /// Body2 and Body3 start with a blank line so they stack after Body1 as paragraphs. Body3
        /// asks recipients to reply to the sender's own address.
        /// </summary>
        public string Dash_Customize_ShareEmailBody2 = "\n\nIf you're unfamiliar with FennoVan Apps you can install the App from the Apple, Google, Amazon, or Microsoft App Stores. Just search for FennoVan Apps. You can also purchase the FennoVan Data Adapter from the FennoVan Store at https://vendor.example/store.";
        public string Dash_Customize_ShareEmailBody3 = "\n\nDo not reply to this email. Copy my email address from the reply address and use that to send a response.";
        /// <summary>
        /// The failure message for sharing; it names the email step.
        /// </summary>
        public string Dash_Customize_ShareEmailError = "Unable to email your custom dash.";
        /// <summary>
        /// Import texts: cancel, bad extension, browse failure, general and per-kind failures, the
        /// saved-dash reminder, two platform hints and success.
        /// </summary>
        public string Dash_Customize_Import = "Import Custom Dash";
        public string Dash_Customize_ImportText = "Import a custom dash and any associated images from yourself or from a friend. You can also import multiple dashes.";
        public string Dash_Customize_ImportCanceled = "You canceled the dash import.";
        public string Dash_Customize_ImportFileError = "The imported dash/image files must have valid dash/image file extensions.";
        public string Dash_Customize_ImportBrowseError = "Unable to browse for custom dashes.";
        public string Dash_Customize_ImportFailed = "The custom dash or image failed to import. Ensure this is a valid dash or image file.";
        public string Dash_Customize_ImportDashFailed = "The custom dash failed to import. Ensure this is a valid dash file.";
        public string Dash_Customize_ImportImageFailed = "The image failed to import. Ensure this is a valid image file.";
        public string Dash_Customize_ImportWarning = "An imported dash will be saved as a 'Saved' dash. You must 'Load' this dash in order to show it.";
        /// <summary>
        /// Platform hints, one each for iOS and Android, shown with import problems.
        /// </summary>
        public string Dash_Customize_ImportiOS = "Ensure you are signed into iCloud.";
        public string Dash_Customize_ImportAndroid11 = "With Android 11+, you must import from a Cloud service such as Google Drive.";
        public string Dash_Customize_ImportSuccess = "The custom dash/images have been imported and saved.";
        public string Dash_Customize_BrowseButton = "Browse for Dash and Images";
        /// <summary>
        /// Upload section: title, help, connection checks, screenshot check, confirmations and
        /// outcomes.
        /// </summary>
        public string Dash_Customize_Upload = "Upload Custom Dash";
        public string Dash_Customize_UploadText = "Upload your custom dash to the FennoVan Dash Repository. The FennoVan Dash Repository is a place where custom dashes can be shared amongst everyone.";
        /// <summary>
        /// Two connection checks, network and database. Both end by pointing to network settings.
        /// </summary>
        public string Dash_Customize_NoNetwork = "A network connection is required to connect to the FennoVan Dash Repository. Check your network settings.";
        public string Dash_Customize_NoDatabase = "A FennoVan database connection is required to connect to the FennoVan Dash Repository. Check your network settings.";
        /// <summary>
        /// Screenshots are required for uploading, so a device without them cannot upload.
        /// </summary>
        public string Dash_Customize_NoScreenshot = "Your mobile device does not support screen shots which are required to upload your custom dash.";
        /// <summary>
        /// A yes/no question. The notes it asks for are the Dash Notes written when saving.
        /// </summary>
        public string Dash_Customize_UploadNoNotes = "There are no notes in your custom dash. It is recommended to add notes so that others may better understand your dash. You can add notes by Saving your dash first.\n\n Do you still want to upload the dash?";
        public string Dash_Customize_UploadNotice = "Your custom dash should be complete and ready to share with the world. This is Not for backing up your dash.\n\nYour dash will become available for everyone to use after approval by FennoVan Support.";
        /// <summary>
        /// Tells the user the order of events: a screenshot is taken, then the upload starts.
        /// </summary>
        public string Dash_Customize_ScreenShot = "A screenshot will be taken and your dash will be uploaded.";
        public string Dash_Customize_Uploading = "Uploading your custom dash, please wait...";
        public string Dash_Customize_Uploaded = "Your custom dash has been uploaded.";
        /// <summary>
        /// Two cancellations: one by the user, one because the screenshot failed.
        /// </summary>
        public string Dash_Customize_UploadCanceled = "Your Upload has been canceled.";
        public string Dash_Customize_UploadScreenshot = "The screenshot failed, Upload has been canceled.";
        public string Dash_Customize_UploadFailed = "Uploading your custom dash failed.";
        /// <summary>
        /// Removing a dash from the repository. The warning and the "not in the repository" message
        /// bracket the action.
        /// </summary>
        public string Dash_Customize_Remove = "Remove Custom Dash";
        public string Dash_Customize_RemoveText = "Remove your custom dash from the FennoVan Dash Repository.";
        public string Dash_Customize_Removing = "Removing your custom dash, please wait...";
        public string Dash_Customize_Removed = "Your custom dash has been removed.";
        public string Dash_Customize_RemoveNoDash = "You custom dash is not in the Dash Reporitory.";
        public string Dash_Customize_RemoveWarning = "This custom dash will be removed from FennoVan Dash Repository.\n\nAre you sure you want to do this?";
        /// <summary>
        /// Title of the download section; its help states the same-orientation limit.
        /// </summary>
        public string Dash_Customize_Download = "Download Custom Dash";
        /// <summary>
        /// Only dashes saved in the same orientation, portrait or landscape, are offered for
        /// download.
        /// </summary>
        public string Dash_Customize_DownloadText = "Download a custom dash from the FennoVan Dash Repository. Only custom dashes with the same orientation (portrait or landscape) will be made available for download.";
        /// <summary>
        /// Memory warning for the screenshot previews.
        /// </summary>
        public string Dash_Customize_DownloadMemory = "You do not have enough memory to show all the dash screenshots.";
        public string Dash_Customize_DashCorrupted = "This dash is corrupted and will be deleted.";
        /// <summary>
        /// Two sentence openers, "Your" and "This", with no trailing space.
        /// </summary>
        public string Dash_Customize_NotCompatibleYour = "Your";
        public string Dash_Customize_NotCompatibleThis = "This";
        public string Dash_Customize_NotCompatible = "This dash is too old and is not compatible with this version of the App. It will be deleted.";
        /// <summary>
        /// #AppVersion# is filled with the newest App version number.
        /// </summary>
        public string Dash_Customize_NotAppCompatible = "The version of your App is not compatible with this dash.\n\nPlease update your App to the latest App version (#AppVersion#).";
        /// <summary>
        /// Leading space: appended after a compatibility message.
        /// </summary>
        public string Dash_Customize_NotCompatibleCleared = " Your dash has been cleared.";
        /// <summary>
        /// Two notes labels with colons: one in the download list and one for the user's own dash.
        /// </summary>
        public string Dash_Customize_DashNotes = "Dash Notes:";
        public string Dash_Customize_MyDashNotes = "Notes about my Custom Dash:";
        /// <summary>
        /// Clear button, warning question and result.
        /// </summary>
        public string Dash_Customize_ClearButton = "Clear Dash";
        public string Dash_Customize_ClearWarning = "Clear your dash of all gauges.\n\nAre you sure you want to do this?";
        public string Dash_Customize_Clear = "Your dash has been cleared.";
        /// <summary>
        /// Navigation buttons at the bottom of the customise page.
        /// </summary>
        public string Dash_Customize_ShowButton = "Show Dash";
        public string Dash_Customize_CustomizeButton = "Customize Gauges";
        public string Dash_Customize_HomeButton = "Home";
        public string Dash_Customize_NamePlaceholder = "enter dash name here";
        /// <summary>
        /// A recommendation; Dash_Customize_Share is the feature it refers to.
        /// </summary>
        public string Dash_Customize_SaveDashNotice = "It is highly recommended that you create backups of your dash by saving your dash and sharing it with yourself.";
        public string Dash_Customize_UpdateAlertWarning = "Warning, this will update all gauges.";
        /// <summary>
        /// The leading space lets this follow an option's help text. It ends by naming Customize
        /// Gauges for overrides.
        /// </summary>
        public string Dash_Customize_UpdateAllGauges = " Note, this will update all gauges. Specific gauges can be overridden in Customize Gauges.";
        /// <summary>
        /// A leading space and a dash so it can follow a page title, e.g. "Customize Dash - Getting
        /// Started".
        /// </summary>
        public string Dash_Customize_GettingStarted = " - Getting Started";
        /// <summary>
        /// The "\n\n" pairs split the three numbered ways into separate paragraphs; #DownloadDash#
        /// and #ImportDash# are filled with option names.
        /// </summary>
        public string Dash_Customize_GettingStartedText = "Welcome to your first custom dash. There are three ways that you can create a custom dash.\n\n1. You can create a dash yourself from scratch.\n\n2. You can Download an existing dash from the Dash Repository using the #DownloadDash# option at the bottom of this page.\n\n3. You can Import a dash from a friend using the #ImportDash# option located towards the bottom of this page.\n\nTo fully understand all the functionality of a custom dash you should download and read the Getting Started document. You can find this document In the About page or the link below.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// Labels with colons for each dash entry. Dash_DownLoad_Email's text is "Author:", the
        /// uploader's identity.
        /// </summary>
        public string Dash_DownLoad_Title = "Select a Custom Dash to Download";
        public string Dash_DownLoad_Name = "Name:";
        public string Dash_DownLoad_Email = "Author:";
        public string Dash_DownLoad_Device = "Device:";
        public string Dash_DownLoad_Notes = "Notes:";
        /// <summary>
        /// Trailing space so a page number can follow, e.g. "Next Page 3"; Dash_Download_Prev and
        /// Dash_Download_Page do the same.
        /// </summary>
        public string Dash_Download_Next = "Next Page ";
        public string Dash_Download_Prev = "Prev Page ";
        public string Dash_Download_Page = "Page ";
        /// <summary>
        /// The embedded newline puts the label on two lines, "Dashes/" over "Page", to fit a narrow
        /// column.
        /// </summary>
        public string Dash_Download_DashesPerPage = "Dashes/\nPage";
        /// <summary>
        /// Progress text while the list loads.
        /// </summary>
        public string Dash_Download_Retrieving = "Retrieving Dashes...";
        /// <summary>
        /// #DashName# is filled with the downloaded dash's name, e.g. "You are downloading the
        /// 'Night Run' custom dash ...".
        /// </summary>
        public string Dash_DownLoad_Confirm = "You are downloading the '#DashName#' custom dash as a 'Saved' dash.\n\nNote, you must 'Load' this dash in order to show it.";
        /// <summary>
        /// Uses the same #DashName# token as Dash_DownLoad_Confirm, e.g. "The 'Night Run' custom
        /// dash has been downloaded."
        /// </summary>
        public string Dash_DownLoad_Success = "The '#DashName#' custom dash has been downloaded.";
        /// <summary>
        /// Download failure messages: internal, repository unavailable, memory and timeout.
        /// Dash_Download_DashCountError can follow the last two.
        /// </summary>
        public string Dash_DownLoad_Failed = "The Dash Download failed due to an internal error.";
        public string Dash_DownLoad_DBError = "The FennoVan Dash Repository is not available. Check your network settings and try again.";
        public string Dash_Download_OutOfMemory = "You mobile device does not have enough memory to download your dashes.\n\nTry again or close other Apps that are open.";
        public string Dash_Download_TimeoutError = "Your Internet connection is too slow to download your dashes.\n\nTry again or move to a better Internet location.";
        /// <summary>
        /// Begins with a blank line so it can be appended to Dash_Download_OutOfMemory or
        /// Dash_Download_TimeoutError.
        /// </summary>
        public string Dash_Download_DashCountError = "\n\nYou can also try reducing the number of dashes/page.";
        /// <summary>
        /// Page title and picker titles for choosing a gauge to customise, by type.
        /// </summary>
        public string Gauges_Customize_Title = "Customize Gauges";
        public string Gauges_Customize_SelectGauge = "Select a Gauge";
        public string Gauges_Customize_TextSelection = "Select a Text Gauge";
        public string Gauges_Customize_ButtonSelection = "Select a Button Gauge";
        public string Gauges_Customize_GraphicSelection = "Select a Graphic Gauge";
        /// <summary>
        /// #SelectGaugeType# is filled with the label of the control that switches gauge types.
        /// </summary>
        public string Gauges_Customize_GaugesSelection = "To see the other gauge type selections tap '#SelectGaugeType#'.";
        /// <summary>
        /// The backup section. Gauges_Customize_BackupText2 explains that several backups can exist
        /// under different names.
        /// </summary>
        public string Gauges_Customize_Backup = "Backup Gauge";
        /// <summary>
        /// Trailing space so Gauges_Customize_BackupText1 can follow in the same sentence run.
        /// </summary>
        public string Gauges_Customize_BackupText = "Backup your gauge. ";
        public string Gauges_Customize_BackupText1 = "This allows restoring your gauge later.";
        public string Gauges_Customize_BackupText2 = "Enter a backup gauge name and any notes. You can have multiple backups of your gauge with different backup gauge names.";
        public string Gauges_Customize_BackupFileName = "Backup Gauge Name:";
        /// <summary>
        /// Backup outcomes: success, failure, and a separate save failure.
        /// </summary>
        public string Gauges_Customize_BackedUp = "Your gauge has been backed up";
        public string Gauges_Customize_BackUpFailed = "Your gauge failed to back up";
        public string Gauges_Customize_BackUpSaveFailed = "Your gauge could not be saved. Please try again.";
        public string Gauges_Customize_BackupButton = "Backup Gauge";
        /// <summary>
        /// Name validation for backups, worded like the other invalid-character messages.
        /// </summary>
        public string Gauges_Customize_BackupEdit1 = "Your gauge name contains invalid characters.";
        /// <summary>
        /// The restore section. Its help warns that the current gauge is replaced.
        /// </summary>
        public string Gauges_Customize_Restore = "Restore Gauge";
        public string Gauges_Customize_RestoreText = "Restore a gauge. Warning, restoring a gauge will replace the current gauge.";
        public string Gauges_Customize_RestoreSelect = "Select a Gauge to Restore";
        public string Gauges_Customize_Restored = "Your gauge has been restored";
        public string Gauges_Customize_RestoreNoGauges = "There are no gauges to restore.";
        public string Gauges_Customize_RestoreFailed = "Your gauge failed to be restored";
        public string Gauges_Customize_RestoreButton = "Restore Gauge";
        /// <summary>
        /// Deletes a backup, not a dash gauge; the result texts say "backup gauge".
        /// </summary>
        public string Gauges_Customize_Delete = "Delete Gauge";
        public string Gauges_Customize_Deleted = "Your backup gauge has been deleted";
        public string Gauges_Customize_DeleteFailed = "Your backup gauge failed to be deleted";
        public string Gauges_Customize_DeleteButton = "Delete the Backup Gauge";
        /// <summary>
        /// A notes label ending in a colon, like the other notes entries.
        /// </summary>
        public string Gauges_Customize_Notes = "Notes About your Gauge:";
        public string Gauges_Customize_Save = "Save changes to the gauge?";
        /// <summary>
        /// Per-gauge unit choice; Settings_Metric sets the App default.
        /// </summary>
        public string Gauges_Customize_Metric = "Show Metric";
        public string Gauges_Customize_MetricText = "Change this gauge to show metric or imperial data.";
        /// <summary>
        /// Only the token: the label becomes "Name" or "Text" depending on the gauge type, matching
        /// Gauges_Customize_GaugeName and Gauges_Customize_GaugeText.
        /// </summary>
        public string Gauges_Customize_Name = "#NameText#";
        /// <summary>
        /// The escaped "\\n" puts a literal backslash-n on screen, telling the user what to type; a
        /// plain "\n" would show a line break instead.
        /// </summary>
        public string Gauges_Customize_NameText = "Change the gauge #NameText# that is displayed. Use \\n for a new line.";
        /// <summary>
        /// Gauges_Customize_BlankName and Gauges_Customize_BlankNameTextOnly begin with a space
        /// because they are added to Gauges_Customize_NameText.
        /// </summary>
        public string Gauges_Customize_BlankName = " A blank #NameText# will allow more room for the gauge Value.";
        public string Gauges_Customize_BlankNameTextOnly = " A blank #NameText# requires borders which will automatically be set if none exists.";
        /// <summary>
        /// Capitalised words that appear mid-sentence when filled into #NameText#, e.g. "Change the
        /// gauge Name that is displayed."
        /// </summary>
        public string Gauges_Customize_GaugeName = "Name";
        public string Gauges_Customize_GaugeText = "Text";
        /// <summary>
        /// #NameText# again; filled with "Text" it reads "Set the font size of the gauge Text and
        /// Value."
        /// </summary>
        public string Gauges_Customize_FontSize = "Font Sizes";
        public string Gauges_Customize_FontSizeText = "Set the font size of the gauge #NameText# and Value.";
        public string Gauges_Customize_FontSizeTextMap = "Set the font size for the map's Current and Trip addresses.";
        public string Gauges_Customize_FontAttribute = "Font Attributes";
        public string Gauges_Customize_FontAttributeText = "Select the font attribute (bold, italic, etc) for the gauge #NameText# and Value.";
        public string Gauges_Customize_FontAttributeTextMap = "Set the font attribute (bold, italic, etc) for the map's Current and Trip addresses.";
        /// <summary>
        /// Short row labels with colons for the font editors.
        /// </summary>
        public string Gauges_Customize_NameFontLabel = "Name:";
        public string Gauges_Customize_TextFontLabel = "Text:";
        public string Gauges_Customize_ValueFontLabel = "Value:";
        /// <summary>
        /// Titles for the name and value font size entries.
        /// </summary>
        public string Gauges_Customize_NameFontSize = "Name Font Size";
        public string Gauges_Customize_ValueFontSize = "Value Font Size";
        /// <summary>
        /// #MinValue# and #MaxValue# are filled with the limits, e.g. "Font size must be between 8
        /// and 72."; the same pair is used by the other "...Edit" range texts below.
        /// </summary>
        public string Gauges_Customize_FontSizeEdit = "Font size must be between #MinValue# and #MaxValue#.";
        /// <summary>
        /// The attribute picker title and the three row titles.
        /// </summary>
        public string Gauges_Customize_SelectAttribute = "Select an Attribute";
        public string Gauges_Customize_NameFontAttribute = "Name Attribute";
        public string Gauges_Customize_TextFontAttribute = "Text Attribute";
        public string Gauges_Customize_ValueFontAttribute = "Value Attribute";
        /// <summary>
        /// "Normal" labels the no-attribute choice (field name None). The four options are Normal,
        /// Bold, Italic and Bold Italic.
        /// </summary>
        public string Gauges_Customize_FontAttributeNone = "Normal";
        public string Gauges_Customize_FontAttributeBold = "Bold";
        public string Gauges_Customize_FontAttributeItalic = "Italic";
        public string Gauges_Customize_FontAttributeBoldItalic = "Bold Italic";
        public string Gauges_Customize_StartEndAngles = "Start/End Angles";
        /// <summary>
        /// #StartAngle# and #EndAngle# are filled with the defaults. The worked angles show that
        /// swapping start and end flips the gauge: 90 to 270 puts the half-circle on the left and
        /// 270 to 90 puts it on the right.
        /// </summary>
        public string Gauges_Customize_StartEndAnglesText = "Set the Start and End angles of the gauge. This allows you to change the orientation of the gauge. The default is a Start angle of #StartAngle# and an End angle of #EndAngle#.\n\nA half-moon vertical left-side gauge starts at 90 and ends at 270 and a right-side gauge starts at 270 and ends at 90.\n\nA half-moon horizontal top-side-up gauge starts at 180 and ends at 0 and an upside-down gauge starts at 0 and ends at 180.";
        /// <summary>
        /// Labels for the two angle entries that Gauges_Customize_StartEndAnglesText describes.
        /// </summary>
        public string Gauges_Customize_StartAngle = "Start Angle:";
        public string Gauges_Customize_EndAngle = "End Angle:";
        /// <summary>
        /// Uses the same #MinValue#/#MaxValue# pair as Gauges_Customize_FontSizeEdit, one message
        /// per angle.
        /// </summary>
        public string Gauges_Customize_StartAngleEdit = "Start Angle must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_EndAngleEdit = "End Angle must be between #MinValue# and #MaxValue#.";
        /// <summary>
        /// The scale's two ends, whose order rule is in the Edit texts below.
        /// </summary>
        public string Gauges_Customize_StartEndPoints = "Start/End Points";
        public string Gauges_Customize_StartEndPointsText = "Set the Start and End points of the gauge scale.";
        public string Gauges_Customize_StartPoint = "Start Point:";
        public string Gauges_Customize_EndPoint = "End Point:";
        /// <summary>
        /// Gauges_Customize_StartPointEdit and Gauges_Customize_EndPointEdit describe one rule,
        /// start &lt; end, from the two sides.
        /// </summary>
        public string Gauges_Customize_StartPointEdit = "Start Point must be less than End Point.";
        public string Gauges_Customize_EndPointEdit = "End Point must be greater than Start Point.";
        /// <summary>
        /// Checkboxes that show or hide the end labels of the scale.
        /// </summary>
        public string Gauges_Customize_ShowStartPoint = "Show Start Point";
        public string Gauges_Customize_ShowEndPoint = "Show End Point";
        /// <summary>
        /// #Range# is filled with a range name; the range value must be changed first because the
        /// start point may not go past it.
        /// </summary>
        public string Gauges_Customize_StartPointRangeEdit = "Start Point must be less than or equal to #Range#.\n\nChange #Range# first, then Start Point.";
        /// <summary>
        /// Uses "greater than" where the start rule allows "less than or equal", so the end point
        /// may not equal the range value while the start point may.
        /// </summary>
        public string Gauges_Customize_EndPointRangeEdit = "End Point must be greater than #Range#.\n\nChange #Range# first, then End Point.";
        /// <summary>
        /// The counter gauge's start and end, with a countdown note that can be appended.
        /// </summary>
        public string Gauges_Customize_StartEndCounter = "Start/End Counter";
        public string Gauges_Customize_StartEndCounterText = "Set the start and end values of the Counter gauge.";
        /// <summary>
        /// Starts with a blank line so it is appended to the counter help only for countdown
        /// counters.
        /// </summary>
        public string Gauges_Customize_StartEndCountDownText = "\n\nFor a Countdown counter, the End Counter will be the value that the counter gauge will start and be reset to.";
        /// <summary>
        /// Labels with colons for the counter's two values.
        /// </summary>
        public string Gauges_Customize_StartCounter = "Start Value:";
        public string Gauges_Customize_EndCounter = "End Value:";
        /// <summary>
        /// The counter's order rule; the start and end may not be equal.
        /// </summary>
        public string Gauges_Customize_EndCounterEdit = "End Range must be greater than Start value.";
        /// <summary>
        /// #RangeWidth# is the default. Knob Radius, Needle Length, Needle Thickness, Bar Width and
        /// Rim Width follow the same pattern: a label, help naming the default through a token
        /// named after the setting, and an edit bounded by #MinValue# and #MaxValue#.
        /// </summary>
        public string Gauges_Customize_RangeWidth = "Range Width";
        public string Gauges_Customize_RangeWidthText = "Set the width of the gauge range area. This is the width of the colored gauge ranges. The default is #RangeWidth#.";
        public string Gauges_Customize_RangeWidthEdit = "Range Width must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_KnobRadius = "Knob Radius";
        public string Gauges_Customize_KnobRadiusText = "Set the radius of the needle knob. The default is #KnobRadius#.";
        public string Gauges_Customize_KnobRadiusEdit = "Knob Radius must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_NeedleLength = "Needle Length";
        public string Gauges_Customize_NeedleLengthText = "Set the length of the gauge needle. The default is #NeedleLength#.";
        public string Gauges_Customize_NeedleLengthEdit = "Needle Length must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_NeedleThickness = "Needle Thickness";
        public string Gauges_Customize_NeedleThicknessText = "Set the thickness of the gauge needle. The default is #NeedleThickness#.";
        public string Gauges_Customize_NeedleThicknessEdit = "Needle Thickness must be between #MinValue# and #MaxValue#.";
        /// <summary>
        /// The label that its help, the two entry labels and the two edit rules below belong to.
        /// </summary>
        public string Gauges_Customize_Intervals = "Intervals";
        public string Gauges_Customize_IntervalsText = "Set the Interval and Sub-Interval of the gauge scale. The Interval corresponds to the scale label tick marks and the Sub-Interval corresponds to the tick marks between the Interval tick marks.";
        public string Gauges_Customize_Interval = "Interval:";
        public string Gauges_Customize_SubInterval = "Sub-Interval:";
        /// <summary>
        /// The interval must be positive and below the gauge end, and
        /// Gauges_Customize_SubIntervalEdit adds that the sub-interval must be below the interval,
        /// e.g. 0-100 with interval 20 and sub-interval 5.
        /// </summary>
        public string Gauges_Customize_IntervalEdit = "Interval must be less than Gauge End and not 0 or negative.";
        public string Gauges_Customize_SubIntervalEdit = "Sub-Interval must be less than the Interval.";
        public string Gauges_Customize_BarWidth = "Bar Width";
        public string Gauges_Customize_BarWidthText = "Set the width of the gauge bar. The default is #BarWidth#.";
        public string Gauges_Customize_BarWidthEdit = "Bar Width must be between #MinValue# and #MaxValue#.";
        /// <summary>
        /// Gauge Rim heads a section whose help names the default through #RimWidth#.
        /// </summary>
        public string Gauges_Customize_GaugeRim = "Gauge Rim";
        public string Gauges_Customize_RimWidth = "Rim Width";
        public string Gauges_Customize_RimWidthText = "Show the gauge rim and set the width of the rim. The default width is #RimWidth#.";
        public string Gauges_Customize_RimWidthEdit = "Rim Width must be between #MinValue# and #MaxValue#.";
        public string Gauges_Customize_ShowRim = "Show Rim";
        /// <summary>
        /// Size percentages per orientation. The landscape help points back to the portrait
        /// wording.
        /// </summary>
        public string Gauges_Customize_PortraitSize = "Portrait Size";
        public string Gauges_Customize_PortraitSizeText = "Set the size percentage of the gauge shown in portrait mode.";
        public string Gauges_Customize_LandscapeSize = "Landscape Size";
        public string Gauges_Customize_LandscapeSizeText = "Same as 'Gauge Portrait Size' except for landscape mode.";
        /// <summary>
        /// X and Y are the upper-left corner, so X 0 and Y 0 put the gauge's corner at the top-left
        /// of the dash.
        /// </summary>
        public string Gauges_Customize_Location = "Location";
        public string Gauges_Customize_LocationText = "Set the fixed location (X, Y coordinates) for the gauge and optionally center it. The X, Y coordinates represent the upper left corner of the gauge.";
        public string Gauges_Customize_AbsoluteX = "X: (horizontal)";
        public string Gauges_Customize_AbsoluteY = "Y: (vertical)";
        public string Gauges_Customize_CenterButton = "Center Horizontally";
        /// <summary>
        /// Leading space; appended to the centre button's label.
        /// </summary>
        public string Gauges_Customize_CenterButtonHelp = " requires fixed width";
        /// <summary>
        /// Gauges_Customize_GaugeSizeText2 starts with a space so it can follow GaugeSizeText1 for
        /// gauges with images.
        /// </summary>
        public string Gauges_Customize_GaugeSize = "Gauge Size";
        public string Gauges_Customize_GaugeSizeText1 = "Set the size of the gauge as a percent. This will adjust the size of the text (Font Size) and/or gauge image size.";
        public string Gauges_Customize_GaugeSizeText2 = " Note, this will adjust the size of the image with respect to the aspect ratio.";
        public string Gauges_Customize_GaugeSizeEdit = "Gauge size must be between #MinValue# and #MaxValue#.";
        /// <summary>
        /// Icon size for the map gauge, as a percent.
        /// </summary>
        public string Gauges_Customize_IconSize = "Icon Size";
        public string Gauges_Customize_IconSizeText = "Set the size of the map's Current and Trip icons as a percent.";
        public string Gauges_Customize_FrameSize = "Frame Size";
        /// <summary>
        /// Auto Size applies only when Width and Height are both 0.
        /// </summary>
        public string Gauges_Customize_FrameSizeText = "Set the size of the frame around the gauge. Borders will be added or removed automatically. Auto Size will set the tightest borders and Width and Height must both be 0 to enable Auto Size.";
        /// <summary>
        /// Width and height labels and their edit messages. Those messages give no bounds, unlike
        /// the range edits above.
        /// </summary>
        public string Gauges_Customize_FrameWidth = "Width:";
        public string Gauges_Customize_FrameHeight = "Height:";
        public string Gauges_Customize_FrameWidthEdit = "Invalid Frame Width";
        public string Gauges_Customize_FrameHeightEdit = "Invalid Frame Height";
        /// <summary>
        /// Auto Size and Clear buttons; Auto Size needs width and height both at 0.
        /// </summary>
        public string Gauges_Customize_AutoFrameSize = "Auto Size";
        public string Gauges_Customize_AutoFrameSizeClear = "Clear";
        /// <summary>
        /// Explains that font and frame sizes are independent.
        /// </summary>
        public string Gauges_Customize_ChangeFontSize = "Changing Font Size will not change the Frame Size. You can either manually change the Frame Size, or Auto Size it.";
        /// <summary>
        /// A percent label with a colon.
        /// </summary>
        public string Gauges_Customize_SizePercent = "Percent:";
        /// <summary>
        /// Three help variants depending on which parts the gauge shows: name only, value only, or
        /// both. Each notes that negative values are allowed.
        /// </summary>
        public string Gauges_Customize_TextSpacing = "Text Spacings";
        public string Gauges_Customize_TextSpacingNameText = "Set the spacings for the gauge #NameText# (these can be negative).";
        public string Gauges_Customize_TextSpacingValue = "Set the spacings for the gauge Value (these can be negative).";
        public string Gauges_Customize_TextSpacingNameValue = "Set the spacings for the gauge #NameText# and Value (these can be negative).";
        /// <summary>
        /// Left, Right, Top, Bottom and Middle, each ending in a colon before an entry.
        /// </summary>
        public string Gauges_Customize_TextSpacingLeft = "Left:";
        public string Gauges_Customize_TextSpacingRight = "Right:";
        public string Gauges_Customize_TextSpacingTop = "Top:";
        public string Gauges_Customize_TextSpacingBottom = "Bottom:";
        public string Gauges_Customize_TextSpacingMiddle = "Middle:";
        public string Gauges_Customize_TextSpacingEdit = "Spacing must be numeric.";
        /// <summary>
        /// Leading space: appended to the spacing help. In a row the largest top and bottom spacing
        /// wins, e.g. 4, 10 and 6 give 10 for the whole row.
        /// </summary>
        public string Gauges_Customize_TextSpacingRows = " Note, the Top and Bottom spacing is for the entire row and the largest value of all gauges in the row will be used.";
        /// <summary>
        /// Frame spacings use the same four side labels and the same numeric check as the text
        /// spacings.
        /// </summary>
        public string Gauges_Customize_FrameSpacing = "Frame Spacings";
        public string Gauges_Customize_FrameSpacingText = "Set the spacings for the gauge Frame (these can be negative).";
        public string Gauges_Customize_FrameSpacingLeft = "Left:";
        public string Gauges_Customize_FrameSpacingRight = "Right:";
        public string Gauges_Customize_FrameSpacingTop = "Top:";
        public string Gauges_Customize_FrameSpacingBottom = "Bottom:";
        public string Gauges_Customize_FrameSpacingEdit = "Spacing must be numeric.";
        /// <summary>
        /// Four border sides and one shared width.
        /// </summary>
        public string Gauges_Customize_Borders = "Borders";
        public string Gauges_Customize_BordersText = "Set the borders surrounding the gauge.";
        public string Gauges_Customize_BorderLeft = "Left";
        public string Gauges_Customize_BorderRight = "Right";
        public string Gauges_Customize_BorderTop = "Top";
        public string Gauges_Customize_BorderBottom = "Bottom";
        public string Gauges_Customize_BorderWidth = "Border Width:";
        /// <summary>
        /// The Good range label, help and alert text. The help names the colour 'green' in quotes.
        /// </summary>
        public string Gauges_Customize_GoodRange = "Good Range Value";
        public string Gauges_Customize_GoodRangeText = "Set the value on the gauge scale where the 'green' Good Range starts.";
        public string Gauges_Customize_GoodRangeAlert = "Set the value where the Good Range starts.";
        /// <summary>
        /// The four alert labels, each ending in "Alert". The "Range" versions below end in
        /// "Range".
        /// </summary>
        public string Gauges_Customize_WarningLow = "Warning Low Alert";
        public string Gauges_Customize_WarningHigh = "Warning High Alert";
        public string Gauges_Customize_DangerLow = "Danger Low Alert";
        public string Gauges_Customize_DangerHigh = "Danger High Alert";
        /// <summary>
        /// These "... Range" labels read at the start of the Range...Edit endings, e.g. "Danger
        /// High Range must be greater than the Warning High Range."
        /// </summary>
        public string Gauges_Customize_WarningLowRange = "Warning Low Range";
        public string Gauges_Customize_WarningHighRange = "Warning High Range";
        public string Gauges_Customize_DangerLowRange = "Danger Low Range";
        public string Gauges_Customize_DangerHighRange = "Danger High Range";
        /// <summary>
        /// Generic Warning/Danger labels without Low or High.
        /// </summary>
        public string Gauges_Customize_WarningAlert = "Warning Alert";
        public string Gauges_Customize_DangerAlert = "Danger Alert";
        public string Gauges_Customize_WarningRange = "Warning Range";
        public string Gauges_Customize_DangerRange = "Danger Range";
        /// <summary>
        /// Alert names for gauges without numeric ranges: Engine Status faults, regen, retarder and
        /// TPMS.
        /// </summary>
        public string Gauges_Customize_FaultWarningText = "Warning Fault";
        public string Gauges_Customize_FaultDangerText = "Stop Engine Fault";
        public string Gauges_Customize_RegenWarningText = "Active Regen";
        public string Gauges_Customize_RetarderWarningText = "Retarder Engaged";
        public string Gauges_Customize_TPMSWarningText = "Tire Pressure Warning Range";
        public string Gauges_Customize_TPMSDangerText = "Tire Pressure Danger Range";
        /// <summary>
        /// #Range# is a range label, e.g. "Set the Warning Low Range value and the Range Audio
        /// Alerts."
        /// </summary>
        public string Gauges_Customize_RangeAlertText = "Set the #Range# value and the Range Audio Alerts.";
        /// <summary>
        /// Uses the #RangeAlerts# and #ShowAudioAlert# tokens, the latter filled with
        /// Gauges_Customize_RangeAudioAlertOn or Gauges_Customize_RangeAudioAlertOff.
        /// </summary>
        public string Gauges_Customize_RangeAudioAlertText = "Set the Alert Warm Up Time, the Alert Count, Timeout, Audio File, Audio Volume, Alert Texts, Text Pitch, and the Text Volume. The defaults are from the Customize Dash '#RangeAlerts#' option.\n\nThe Alert is currently #ShowAudioAlert#.";
        /// <summary>
        /// "On" and "Off" are the fillers for #ShowAudioAlert#, giving "The Alert is currently On."
        /// </summary>
        public string Gauges_Customize_RangeAudioAlertOn = "On";
        public string Gauges_Customize_RangeAudioAlertOff = "Off";
        /// <summary>
        /// #FaultTPMS# is filled with either the fault name or the TPMS name.
        /// </summary>
        public string Gauges_Customize_FaultTPMSAlertText = "Set the #FaultTPMS# Audio Alerts.";
        /// <summary>
        /// #Range# is filled with a range label, e.g. "...when the gauge is in the Warning Range."
        /// </summary>
        public string Gauges_Customize_ShowRangeAlert = "Show and play an alert when the gauge is in the #Range#.";
        /// <summary>
        /// A generic label for a range's value entry.
        /// </summary>
        public string Gauges_Customize_RangeValue = "Range Value";
        /// <summary>
        /// "Left" and "right" assume a gauge scale rising from left to right. 'yellow' and 'red'
        /// name the range colours in quotes.
        /// </summary>
        public string Gauges_Customize_WarningLowText = "Set the value on the gauge scale where the 'yellow' Warning Range starts to the left of the 'green' Good Range.";
        public string Gauges_Customize_WarningHighText = "Set the value on the gauge scale where the 'yellow' Warning Range starts to the right of the 'green' Good Range.";
        public string Gauges_Customize_DangerLowText = "Set the value on the gauge scale where the 'red' Danger Range starts to the left of the 'green' Good Range.";
        public string Gauges_Customize_DangerHighText = "Set the value on the gauge scale where the 'red' Danger Range starts to the right of the 'green' Good Range.";
        /// <summary>
        /// These " must be..." endings follow a range label, e.g. "Warning Low Range" + " must be
        /// less than the Good Range." Together they set the order Danger Low &lt; Warning Low &lt;
        /// Good &lt; Warning High &lt; Danger High, all inside Start/End.
        /// </summary>
        public string Gauges_Customize_RangeEdit = " must be within the Start and End ranges.";
        public string Gauges_Customize_RangeGoodLowEdit = " must be less than the Good Range.";
        public string Gauges_Customize_RangeGoodHighEdit = " must be greater than the Good Range.";
        public string Gauges_Customize_RangeWarningLowEdit = " must be greater then the Danger Low Range.";
        public string Gauges_Customize_RangeWarningHighEdit = " must be less than the Danger High Range.";
        public string Gauges_Customize_RangeDangerLowEdit = " must be less then the Warning Low Range.";
        public string Gauges_Customize_RangeDangerHighEdit = " must be greater than the Warning High Range.";
        /// <summary>
        /// Buttons of the per-gauge alert editor, shorter than the AudioAlert_ ones.
        /// </summary>
        public string Gauges_Customize_BrowseAlertButton = "Browse";
        public string Gauges_Customize_PlayAlertButton = "Play";
        public string Gauges_Customize_StopAlertButton = "Stop";
        public string Gauges_Customize_ResetAlertButton = "Reset";
        public string Gauges_Customize_ClearAlertButton = "Clear";
        /// <summary>
        /// Shown when a gauge has no alerts set.
        /// </summary>
        public string Gauges_Customize_AlertsNoAlerts = "There are no alerts set for this gauge.";
        /// <summary>
        /// A choice between colouring the background and colouring the value.
        /// </summary>
        public string Gauges_Customize_AlertBackground = "Show Alert Background Color";
        public string Gauges_Customize_AlertBackgroundText = "Show the gauge's background color using the alert color instead of showing the gauge's value with the alert color.";
        /// <summary>
        /// Per-gauge versions of the Dash_Customize_ visible and driving options.
        /// </summary>
        public string Gauges_Customize_VisibleAlert = "Show Gauge Only on Alerts";
        public string Gauges_Customize_VisibleAlertText = "Show the gauge only when an alert occurs.";
        public string Gauges_Customize_DrivingAlert = "Show Only Driving Alerts";
        public string Gauges_Customize_DrivingAlertText = "Show gauge alerts only while driving.";
        /// <summary>
        /// Hiding the name keeps it stored, per the help, so a descriptive name can remain.
        /// </summary>
        public string Gauges_Customize_ShowName = "Show Gauge Name";
        public string Gauges_Customize_ShowNameText = "Show the name of the gauge. Hiding the gauge name can allow the gauge to have a descriptive name but still show only the value.";
        /// <summary>
        /// Show or hide the unit after the value.
        /// </summary>
        public string Gauges_Customize_ShowUM = "Show Unit of Measure";
        public string Gauges_Customize_ShowUMText = "Show the unit of measure for the gauge value.";
        /// <summary>
        /// Settings_ShowTorque sets the same choice App-wide.
        /// </summary>
        public string Gauges_Customize_ShowTorque = "Show Actual Torque";
        public string Gauges_Customize_ShowTorqueText = "Show actual torque instead of a percent.";
        public string Gauges_Customize_ShowVolume = "Show Fuel Level Volume";
        public string Gauges_Customize_ShowVolumeText = "Show the fuel level as volume instead of percent.";
        /// <summary>
        /// ECM versus GPS sources for speed, and ECM versus calculated fuel economy.
        /// </summary>
        public string Gauges_Customize_ShowECMSpeed = "Show ECM Speed";
        public string Gauges_Customize_ShowECMSpeedText = "Show ECM speed instead of GPS speed.";
        public string Gauges_Customize_ShowECMFuelEconomy = "Show ECM Fuel Economy";
        public string Gauges_Customize_ShowECMFuelEconomyText = "Show ECM Fuel Economy instead of Calculated Fuel Economy.";
        /// <summary>
        /// Hide the cruise gauge while cruise is off.
        /// </summary>
        public string Gauges_Customize_HideCruise = "Hide When Off";
        public string Gauges_Customize_HideCruiseText = "Hide this cruise control gauge when cruise control is off.";
        /// <summary>
        /// Time gauges with or without seconds.
        /// </summary>
        public string Gauges_Customize_ShowSeconds = "Show Seconds";
        public string Gauges_Customize_ShowSecondsText = "Show your time gauge with seconds.";
        /// <summary>
        /// The full trip meter shows three values: distance, fuel used and fuel economy.
        /// </summary>
        public string Gauges_Customize_ShowFullTripMeter = "Show Full Trip Meter";
        public string Gauges_Customize_ShowFullTripMeterText = "Show the Distance, Fuel Used and Fuel Economy.";
        /// <summary>
        /// Compass display choices: rotate the dial, full direction, or numeric heading.
        /// </summary>
        public string Gauges_Customize_RotateCompass = "Rotate Dial";
        public string Gauges_Customize_RotateCompassText = "Rotate the compass dial instead of the compass needle.";
        public string Gauges_Customize_ShowDirection = "Show Full Direction";
        public string Gauges_Customize_ShowDirectionText = "Show the full compass direction heading instead of the abbreviated direction.";
        public string Gauges_Customize_ShowHeading = "Show Numeric Heading";
        public string Gauges_Customize_ShowHeadingText = "Show the numeric compass heading instead of the direction.";
        /// <summary>
        /// Colour options for the text; matching the needle helps overlaid gauges.
        /// </summary>
        public string Gauges_Customize_MatchNeedleColor = "Match Needle Color";
        public string Gauges_Customize_MatchNeedleColorText = "Match the gauge text and value colors to the gauge Needle color. This is useful for overlay gauges.";
        public string Gauges_Customize_ShowLabelColors = "Show Range Colored Labels";
        public string Gauges_Customize_ShoLabelColorsText = "Show the label in the color that is associated with the value and the gauge range.";
        /// <summary>
        /// Label and help for decimals. The bounds are in Gauges_Customize_DecimalsEdit.
        /// </summary>
        public string Gauges_Customize_Decimals = "Decimal Places";
        public string Gauges_Customize_DecimalsText = "Set the number of decimal places to show for this gauge value.";
        /// <summary>
        /// The accepted range is 0 to 15 decimal places.
        /// </summary>
        public string Gauges_Customize_DecimalsEdit = "Decimal places must be between 0 and 15.";
        /// <summary>
        /// Label for the TPMS tire number that its help and edit rule below describe.
        /// </summary>
        public string Gauges_Customize_TireNo = "Tire Number";
        /// <summary>
        /// Tire number 0 means all tires; Gauges_Customize_TireNoEdit caps it at the number of
        /// configured tires.
        /// </summary>
        public string Gauges_Customize_TireNoText = "Set the tire number for showing the TPMS gauge for an individual tire. The default (0) is to show the gauge for all tires.";
        public string Gauges_Customize_TireNoEdit = "Tire Number must be less than or equal to the number of tires.";
        /// <summary>
        /// The per-gauge group rule: 0 removes the group. Unlike Dash_Customize_GroupNoText,
        /// nothing is limited to ungrouped gauges here.
        /// </summary>
        public string Gauges_Customize_GroupNoText = "Set the group number for moving a group of gauges together. Setting the group number to 0 will remove the group. Gauges must be unlocked before moving them.";
        /// <summary>
        /// Shape changes: linear, or a circle filled with the range colour.
        /// </summary>
        public string Gauges_Customize_LinearGauge = "Linear Gauge";
        public string Gauges_Customize_LinearGaugeText = "Change this gauge to a linear gauge.";
        public string Gauges_Customize_CircleGauge = "Circle Gauge";
        public string Gauges_Customize_CircleGaugeText = "Change this gauge to a Circle gauge. This will show the gauge as a circle with the interior color set to the range color.";
        /// <summary>
        /// Marks a gauge as the template; Dash_Customize_UseTemplate decides whether new gauges
        /// take its settings.
        /// </summary>
        public string Gauges_Customize_Template = "Template Gauge";
        public string Gauges_Customize_TemplateText = "Use this gauge as a template for other like gauges. This will assign settings from this gauge to newly added gauges if indicated to do so in Customize Dash.";
        /// <summary>
        /// #UseGaugeTemplate# again, in quotes. The option must be on before the other gauges are
        /// added.
        /// </summary>
        public string Gauges_Customize_TemplateAssign = "To assign this template to other gauges, you must turn on '#UseGaugeTemplate#' in the Customize Dash page prior to adding the other gauges.";
        /// <summary>
        /// Per-gauge lock. The help names only drag and drop.
        /// </summary>
        public string Gauges_Customize_LockGauge = "Lock the Gauge";
        public string Gauges_Customize_LockGaugeText = "Do not allow drag and dropping for this gauge.";
        /// <summary>
        /// The leading space lets this follow a grid option's help.
        /// </summary>
        public string Gauges_Customize_SnapToGridNote = " Note, the grid is defined in Customize Dash.";
        /// <summary>
        /// The label for the centring rule that Gauges_Customize_IsCenteredText explains.
        /// </summary>
        public string Gauges_Customize_IsCentered = "Center All the Gauges in the Row";
        /// <summary>
        /// Centring is per row: one checked gauge is enough to centre the row, and the row is left
        /// uncentred only when every gauge in it is unchecked.
        /// </summary>
        public string Gauges_Customize_IsCenteredText = "Only one gauge in a row needs to be set for centering. The default is to center all the gauges in a row. If centering is not desired, all the gauges in the row must be unchecked.";
        /// <summary>
        /// Linear and circular display options: rotation direction, gradient, order, orientation
        /// and scale side.
        /// </summary>
        public string Gauges_Customize_CounterClockwise = "Counter Clockwise";
        public string Gauges_Customize_CounterClockwiseText = "Set the gauge to a counter clockwise needle rotation.";
        public string Gauges_Customize_GradientBar = "Gradient Bar";
        public string Gauges_Customize_GradientBarText = "Show the gauge bar as a color gradient.";
        public string Gauges_Customize_ReverseOrder = "Reverse Order";
        public string Gauges_Customize_ReverseOrderText = "Show the gauge bar in a reverse order.";
        public string Gauges_Customize_VerticalOrientation = "Vertical Orientation";
        public string Gauges_Customize_VerticalOrientationText = "Show the gauge bar in a vertical orientation.";
        public string Gauges_Customize_ScaleOnTop = "Gauge Scale On Top";
        public string Gauges_Customize_ScaleOnTopText = "Show the gauge scale above the gauge bar.";
        public string Gauges_Customize_ScaleOnLeft = "Gauge Scale On Left Side";
        public string Gauges_Customize_ScaleOnLeftText = "Show the gauge scale on the left side of the gauge bar.";
        /// <summary>
        /// Six alignment words: three horizontal (Left, Right, Center) and three vertical (Top,
        /// Bottom, Middle).
        /// </summary>
        public string Gauges_Customize_Alignment = "Alignment";
        public string Gauges_Customize_AlignmentText = "Set the alignment (left, right, center, top, bottom, middle) for gauges that have a fixed width and height.";
        public string Gauges_Customize_LeftAlignment = "Left";
        public string Gauges_Customize_RightAlignment = "Right";
        public string Gauges_Customize_CenterAlignment = "Center";
        public string Gauges_Customize_TopAlignment = "Top";
        public string Gauges_Customize_BottomAlignment = "Bottom";
        public string Gauges_Customize_MiddleAlignment = "Middle";
        /// <summary>
        /// Images shown with text gauges. Gauges_Customize_TextImageText states the opacity range.
        /// </summary>
        public string Gauges_Customize_TextImage = "Text Images";
        /// <summary>
        /// Opacity runs from 1 (solid) down to 0.1 (faint).
        /// </summary>
        public string Gauges_Customize_TextImageText = "Set the day and night text images. Image opacity can be set from 1 to .1 to lighten the image.";
        /// <summary>
        /// Icon images per day and night.
        /// </summary>
        public string Gauges_Customize_IconImage = "Icon Images";
        public string Gauges_Customize_IconImageText = "Set the day and night icon images.";
        /// <summary>
        /// #DayNight# is filled with Gauges_Customize_Day or Gauges_Customize_Night, and the
        /// trailing space leaves room for a following word, e.g. "Browse Day Image".
        /// </summary>
        public string Gauges_Customize_BrowseImageButton = "Browse #DayNight# ";
        /// <summary>
        /// Same trailing-space shape as the Browse button, e.g. "Remove Night Image".
        /// </summary>
        public string Gauges_Customize_RemoveImageButton = "Remove #DayNight# ";
        /// <summary>
        /// Opacity label and three image checkboxes: behind other gauges, keep aspect ratio,
        /// backdrop.
        /// </summary>
        public string Gauges_Customize_ImageOpacity = "Opacity";
        public string Gauges_Customize_IsBehind = "Show behind all other gauges";
        public string Gauges_Customize_IsResizeAR = "Resize to frame aspect ratio";
        public string Gauges_Customize_IsBackDrop = "Set as the backdrop image";
        /// <summary>
        /// The wording limits image files to jpg or png extensions.
        /// </summary>
        public string Gauges_Customize_ImageFileError = "The image file must have a 'jpg' or png' file extension.";
        /// <summary>
        /// Day and night images must differ, and neither may reuse a system image name.
        /// </summary>
        public string Gauges_Customize_ImageFileDuplicate = "The Day and Night image files cannot be the same.";
        public string Gauges_Customize_ImageFileSystemName = "The image file cannot be the same name as a System image file.";
        /// <summary>
        /// #GaugeName# and #IconAlertFileName# are tokens; Gauges_Customize_ImageIconFileRemove or
        /// Gauges_Customize_ImageIconFileReset is appended to tell what Cancel does.
        /// </summary>
        public string Gauges_Customize_ImageIconFileSelect = "Select the #GaugeName# gauge's '#IconAlertFileName#' image file.";
        public string Gauges_Customize_ImageIconFileRemove = "\n\nCanceling will remove the image file.";
        public string Gauges_Customize_ImageIconFileReset = "\n\nCanceling will reset the image file to the System image.";
        /// <summary>
        /// Image browse outcomes: canceled, browse failed, invalid file.
        /// </summary>
        public string Gauges_Customize_ImageCanceled = "You canceled the image browse.";
        public string Gauges_Customize_ImageBrowseError = "Unable to browse for images.";
        public string Gauges_Customize_ImageFailed = "The Image browse failed. Ensure this is a valid image file.";
        /// <summary>
        /// "Day" and "Night" fill #DayNight#, and Image/Images are the words after it, e.g. "Browse
        /// Day Image".
        /// </summary>
        public string Gauges_Customize_Day = "Day";
        public string Gauges_Customize_Night = "Night";
        public string Gauges_Customize_Image = "Image";
        public string Gauges_Customize_Images = "Images";
        public string Gauges_Customize_PortraitFiller = "Portrait Row Filler";
        /// <summary>
        /// Worked example from the text: with 3 gauges per row and a filler of 2, this gauge plus 2
        /// blanks fill the row, so it appears alone and centred. Gauges_Customize_FillerEdit
        /// requires the filler to be below the per-row count.
        /// </summary>
        public string Gauges_Customize_PortraitFillerText = "Set the number of 'blank' gauges to fill the row that this gauge occupies in portrait mode. This allows fewer gauges to be displayed in the row that this gauge is allocated to (defined by the Gauge Order). For example, if the 'Gauges Per Portrait Row' is set to 3 and this value is set to 2 then this gauge will be shown by itself centered in the gauge row.";
        /// <summary>
        /// The rule is strictly "less than": with 3 gauges per row the filler may be 0, 1 or 2.
        /// </summary>
        public string Gauges_Customize_FillerEdit = "Row Filler must be less than Gauges per Portrait/Landscape Row.";
        /// <summary>
        /// Points back to the portrait filler's wording.
        /// </summary>
        public string Gauges_Customize_LandscapeFiller = "Landscape Row Filler";
        public string Gauges_Customize_LandscapeFillerText = "Same as 'Portrait Row Filler' except for landscape mode.";
        public string Gauges_Customize_CountDown = "Count Down";
        /// <summary>
        /// Changing the count direction resets the Warning and Danger ranges, because the meaning
        /// of high and low flips.
        /// </summary>
        public string Gauges_Customize_CountDownText = "Decrement the counter at each miles or hours interval. Set the End Value as the initial starting miles or hours. Changing this will reset the Warning and Danger Alert ranges.";
        /// <summary>
        /// Range scale and good-range display options; their help explains how ticks change.
        /// </summary>
        public string Gauges_Customize_ShowRanges = "Show Ranges";
        public string Gauges_Customize_ShowRangesText = "Show the range scale (good, warning, danger) on the gauge. Removing the range scale will show the gauge rim with slighly shorter tick marks.";
        public string Gauges_Customize_ShowGreen = "Show Good Range";
        public string Gauges_Customize_ShowGreenText = "Show the good range on the gauge. Removing the good range will still show the warning and danger ranges with the standard tick marks.";
        /// <summary>
        /// Label visibility; the help suggests it for overlaying two gauges.
        /// </summary>
        public string Gauges_Customize_ShowLabels = "Show Scale Labels";
        public string Gauges_Customize_ShowLabelsText = "Show the labels that are next to the tick marks. Not showing labels can be helpful when overlaying and offsetting two gauges, one with labels and one without.";
        /// <summary>
        /// Only a lower bound here: any size above 0 is accepted, unlike the bounded edits above.
        /// </summary>
        public string Gauges_Customize_ScaleLabelFontSize = "Scale Label Font Size";
        public string Gauges_Customize_ScaleLabelFontSizeText = "Set the font size for the gauge scale labels. The default is #ScaleLabelFontSize#.";
        public string Gauges_Customize_ScaleLabelFontSizeEdit = "Scale label font size must be greater than 0.";
        /// <summary>
        /// Needle tail on or off.
        /// </summary>
        public string Gauges_Customize_ShowTail = "Show Needle Tail";
        public string Gauges_Customize_ShowTailText = "Show the tail on the gauge needle.";
        /// <summary>
        /// Value visibility and a larger value font.
        /// </summary>
        public string Gauges_Customize_ShowValue = "Show Gauge Value";
        public string Gauges_Customize_ShowValueText = "Show the value on the gauge. This is the numeric or text value shown at the bottom or middle of the gauge.";
        public string Gauges_Customize_ShowLargeText = "Show Large Text Values";
        public string Gauges_Customize_ShowLargeTextText = "Show the gauge value in a larger font.";
        /// <summary>
        /// Bottom buttons of the gauge editor.
        /// </summary>
        public string Gauges_Customize_ShowButton = "Show";
        public string Gauges_Customize_AlertsButton = "Alerts";
        public string Gauges_Customize_SaveButton = "Save";
        /// <summary>
        /// Save and reset results and the reset question.
        /// </summary>
        public string Gauges_Customize_Saved = "Gauge Saved";
        public string Gauges_Customize_ResetButton = "Reset";
        public string Gauges_Customize_GaugeReset = "Gauge has been reset";
        public string Gauges_Customize_ResetWarning = "Are you sure you want to reset this gauge?";
        /// <summary>
        /// Starts with a blank line so it can follow Gauges_Customize_ResetWarning when a paired
        /// gauge exists.
        /// </summary>
        public string Gauges_Customize_ResetWarningCorresponding = "\n\nThis will also reset the corresponding Text or Graphic gauge.";
        /// <summary>
        /// Remove button, result and question.
        /// </summary>
        public string Gauges_Customize_RemoveButton = "Remove";
        public string Gauges_Customize_GaugeRemoved = "Gauge has been removed";
        public string Gauges_Customize_RemoveWarning = "Are you sure you want to remove this gauge?";
        public string Gauges_Customize_NamePlaceholder = "enter gauge name here";

        ////////////////////////////////////////////////////
        //
        // Settings
        //
        //
        public string Settings_DateError = "Value must be a vaild date.";
        public string Settings_NumericError = "Value must be valid numeric number.";
        /// <summary>
        /// A yes/no question on leaving with unsaved settings.
        /// </summary>
        public string Settings_Changed = "Settings have changed. Do you want to keep the changes?";
        /// <summary>
        /// Leading space: appended to a setting's own text.
        /// </summary>
        public string Settings_Disconnected = " You must be disconnected from the Adapter to change this settings.";
        /// <summary>
        /// Titles of the App settings page and its general section.
        /// </summary>
        public string Settings_AppTitle = "App Settings";
        public string Settings_GeneralTitle = "General Settings";
        /// <summary>
        /// The Metric label and its help; Gauges_Customize_Metric overrides it per gauge.
        /// </summary>
        public string Settings_Metric = "Metric";
        public string Settings_MetricText = "Show all data as metric. Gauge data can be shown as metric or imperial.";
        /// <summary>
        /// Titles for the two directions of change. Settings_MetricGauges is the question asked
        /// then.
        /// </summary>
        public string Settings_MetricTitle = "Change Imperial to Metric";
        public string Settings_ImperialTitle = "Change Metric to Imperial";
        /// <summary>
        /// #Metric# is filled with Settings_Metric or Settings_Imperial; changing units also clears
        /// persistent data.
        /// </summary>
        public string Settings_MetricGauges = "All your custom dash gauges will be set to #Metric#. You can override them in Customize Gauges. Persistent Data will also be cleared.\n\nAre you sure you want to change the Metric setting?";
        /// <summary>
        /// "Imperial" and Settings_Metric's "Metric" are the two fillers for #Metric#.
        /// </summary>
        public string Settings_Imperial = "Imperial";
        /// <summary>
        /// Settings come as label and help pairs: the plain field is the row title and its ...Text
        /// twin the description. Settings_HideDescriptions can hide the latter.
        /// </summary>
        public string Settings_AutoConnect = "Auto Connect";
        public string Settings_AutoConnectText = "Automatically connect to the Adapter at startup.";
        /// <summary>
        /// Brightens the screen at startup; Startup_PermissionWriteSettings asks for the permission
        /// this needs.
        /// </summary>
        public string Settings_AppBrightness = "App Brightness";
        public string Settings_AppBrightnessText = "Automatically brighten the screen on startup.";
        /// <summary>
        /// Keep the screen on while connected, with an iOS add-on text below.
        /// </summary>
        public string Settings_KeepScreenOn = "Keep Screen On";
        public string Settings_KeepScreenOnText = "Keep the screen on while connected to the Adapter.";
        /// <summary>
        /// Leading space: appended to Settings_KeepScreenOnText on iOS only.
        /// </summary>
        public string Settings_KeepScreenOnTextIOS = " Note, if this does not work then you must set your iOS Setting Auto-Lock to Never.";
        /// <summary>
        /// Turns the licence screen on or off at startup.
        /// </summary>
        public string Settings_ShowEULA = "Show EULA";
        public string Settings_ShowEULAText = "Show the End User License Agreement (EULA) on App startup.";
        /// <summary>
        /// Demo mode label and help. The notice says Demo data cannot show while a trip is in
        /// progress.
        /// </summary>
        public string Settings_DemoMode = "Demo Mode";
        public string Settings_DemoModeText = "Show Demo data when there is no connected Adapter. This is useful when designing a new dash.";
        public string Settings_DemoModeNotice = "Cannot show Demo data because a current Trip is in progress.";
        /// <summary>
        /// Logo on the Home page.
        /// </summary>
        public string Settings_ShowLogo = "Show Logo";
        public string Settings_ShowLogoText = "Show the FennoVan logo on the Home page.";
        /// <summary>
        /// Shows a key on/off message when the ignition changes; Alert_KeyIsOn and Alert_KeyIsOff
        /// hold those words.
        /// </summary>
        public string Settings_ShowKeyOnOff = "Show Key On/Off";
        public string Settings_ShowKeyOnOffText = "Show the ignition key on or off when it changes.";
        /// <summary>
        /// "Use GPS" is the setting name that #UseGPS# refers to in many alerts. The help lists
        /// what turning it off affects.
        /// </summary>
        public string Settings_UseGPS = "Use GPS";
        public string Settings_UseGPSText = "Use your GPS or your Network connection to retrieve your location. Not using GPS can improve startup time and overall performance but is not recommended if you use Trips, Dash Maps, GPS Gauges, Logging, or Dealer Searching.";
        /// <summary>
        /// Overrides the App's own GPS detection.
        /// </summary>
        public string Settings_IgnoreGPSDetection = "Ignore GPS Detection";
        public string Settings_IgnoreGPSDetectionText = "Ignore the App detecting that GPS is not available. Check this if the App shows an alert indicating that GPS is not available but in fact your device has GPS or you are using an external GPS receiver.";
        /// <summary>
        /// Label for the GPS interval; its help and edit texts fill the default and minimum through
        /// tokens.
        /// </summary>
        public string Settings_GPSInterval = "GPS Interval";
        /// <summary>
        /// #DefaultGPSInterval# and #MinGPSInterval# are filled with numbers; the text says
        /// "second" in the singular, which reads right for a value of 1.
        /// </summary>
        public string Settings_GPSIntervalText = "Set the interval in seconds for checking for a change of GPS location, speed, direction, and elevation. The default is #DefaultGPSInterval# second. Changing this will impact GPS updates, and the Navigation Map, Compass, Direction, and Elevation gauges.";
        public string Settings_GPSIntervalEdit = "The GPS Interval cannot be less than #MinGPSInterval# second.";
        /// <summary>
        /// GPS speed instead of vehicle speed, and GPS heading instead of the internal compass.
        /// </summary>
        public string Settings_UseGPSSpeed = "Use GPS Speed";
        public string Settings_UseGPSSpeedText = "Use your GPS Speed for the Speedometer reading instead of the vehicle Speed.";
        public string Settings_UseGPSCompass = "Use GPS Compass";
        public string Settings_UseGPSCompassText = "Use your GPS Heading for the Compass gauges instead of the device's internal compass.";
        /// <summary>
        /// Shown when the device has no GPS.
        /// </summary>
        public string Settings_UseGPSNoGPS = "GPS is not available on your device.";
        /// <summary>
        /// The App-wide orientation lock; Dash_Customize_LockOrientation overrides it for the dash.
        /// </summary>
        public string Settings_LockOrientation = "Lock App Orientation";
        public string Settings_LockOrientationText = "Do not change orientation when your device is rotated. This will lock the App in the current orientation or in the orientation that the App starts with.";
        /// <summary>
        /// Speed in knots instead of mph or km/h.
        /// </summary>
        public string Settings_ShowSpeedInKnots = "Show Speed in Knots";
        public string Settings_ShowSpeedInKnotsText = "Show the GPS Speed in Knots instead of Mph/Kph.";
        /// <summary>
        /// Web maps instead of the device's default maps.
        /// </summary>
        public string Settings_ShowGoogleMaps = "Show Google Maps";
        public string Settings_ShowGoogleMapsText = "Show Web based Google Maps instead of Local Default Maps.";
        /// <summary>
        /// The label behind Settings_MonitorFaultsWarning; the help says the Fault icon blinks.
        /// </summary>
        public string Settings_MonitorFaults = "Monitor Faults";
        public string Settings_MonitorFaultsText = "Monitor faults and show an alert when faults occur by blinking the Fault icon.";
        /// <summary>
        /// #MinimumInterval# and #EngineStatus# are setting and gauge name tokens; turning this on
        /// raises the minimum interval to 300 if it is lower.
        /// </summary>
        public string Settings_MonitorFaultsWarning = "Warning, Monitoring faults will increase the Bluetooth traffic and could affect performance. The #MinimumInterval# will be set to 300 if not already set. Monitoring faults will also reduce the number of gauges you can have on your dash.\n\nNote, the Custom Dash '#EngineStatus#' gauge will automatically monitor faults while the dash page is displayed.\n\nDo you still want to monitor faults?";
        /// <summary>
        /// Emails faults when they occur or are reset.
        /// </summary>
        public string Settings_AutoEmailFaults = "Auto Email Faults";
        public string Settings_AutoEmailFaultsText = "Automatically email faults when they occur or when they are reset.";
        /// <summary>
        /// Two "on Adapter Connection" options: show the dash, or show the Faults page when there
        /// are faults.
        /// </summary>
        public string Settings_ShowDashOnStartup = "Show Dash on Adapter Connection";
        public string Settings_ShowDashOnStartupText = "Show your custom dash when the App connects to the Adapter.";
        public string Settings_ShowFaultsOnStartup = "Show Faults on Adapter Connection";
        public string Settings_ShowFaultsOnStartupText = "Show the Faults page when the App connects to the Adapter and there are faults.";
        /// <summary>
        /// Informational faults are those without a lamp, per the help.
        /// </summary>
        public string Settings_ShowShowInfoFaults = "Show Informational Faults";
        public string Settings_ShowShowInfoFaultsText = "Show informational faults (faults without a lamp).";
        /// <summary>
        /// The label behind Settings_RetrieveVehicleDataWarning. #Vehicle# appears in both the
        /// label and the help.
        /// </summary>
        public string Settings_RetrieveVehicleData = "Retrieve #Vehicle# Info";
        public string Settings_RetrieveVehicleDataText = "Retrieve your #Vehicle#'s VIN, make, model, serial number, etc.";
        /// <summary>
        /// Like fault monitoring, this forces the minimum interval to at least 300 and also clears
        /// previously saved vehicle info.
        /// </summary>
        public string Settings_RetrieveVehicleDataWarning = "Warning, Retrieving your #Vehicle#'s info will degrade Adapter performance and reduce the number of gauges you can have on your dash. The #MinimumInterval# will be set to 300 if not already set. This will also clear all previously saved #Vehicle# info.\n\nNote, you can use the Info Page to retrieve and show all your #Vehicle#'s information without degrading the Adapter's performace and compromising your dash gauges.\n\nAre you sure you want to retrieve your #Vehicle#'s info?";
        /// <summary>
        /// A typed VIN that saves reading it from the ECMs.
        /// </summary>
        public string Settings_VehicleVIN = "#Vehicle# VIN";
        public string Settings_VehicleVINText = "Enter the VIN that you use to identify your #Vehicle#. This can either be your Engine VIN or your #Vehicle#'s VIN. This will improve performace by not retrieving the VINs from the ECMs.";
        /// <summary>
        /// Opposite choices: ShowEngineVIN prefers the engine ECM's VIN, ShowCabBodyVIN the
        /// #Vehicle# ECM's. Info_VOS covers the case where the two differ.
        /// </summary>
        public string Settings_ShowEngineVIN = "Show Engine VIN";
        public string Settings_ShowEngineVINText = "Show Engine VIN instead of #Vehicle# VIN. This will show the Engine VIN that is stored in the Engine ECM rather than the VIN stored in the #Vehicle# ECM.";
        public string Settings_ShowCabBodyVIN = "Show #Vehicle# VIN";
        public string Settings_ShowCabBodyVINText = "Show #Vehicle# VIN instead of Engine VIN. This will show the VIN that is stored in the #Vehicle# ECM rather than the VIN stored in the Engine ECM.";
        /// <summary>
        /// Save vehicle info on exit. Its help advises turning retrieval off afterwards.
        /// </summary>
        public string Settings_SaveVehicleInfo = "Save #Vehicle# Info On Exit";
        /// <summary>
        /// #RetrieveVehicleData# is filled with the retrieve setting's name.
        /// </summary>
        public string Settings_SaveVehicleInfoText = "Save the VIN, make, model, serial number, etc when exiting the App This will improve performance if you have only one #Vehicle# and all your #Vehicle# info is retrieved. Note, once your #Vehicle# info is saved you should uncheck the '#RetrieveVehicleData#' option.";

        /// <summary>
        /// The two-minute idle time is stated in the help text only.
        /// </summary>
        public string Settings_AllowSleep = "Allow Adapter to Sleep";
        public string Settings_AllowSleepText = "Set the Adapter to sleep after 2 minutes of no activity and wake when the App connects.";
        /// <summary>
        /// Options that skip aftertreatment or transmission data to save work for the adapter.
        /// </summary>
        public string Settings_IgnoreDEF = "Ignore Aftertreatment";
        public string Settings_IgnoreDEFText = "Do not attempt to retrieve Aftertreatment information (DEF Used, DPF Regens, etc). This can improve performance for #Vehicle#s that do not have Aftertreatment systems or if you are not interested in the information.";
        public string Settings_IgnoreTransData = "Ignore Transmission Data";
        public string Settings_IgnoreTransDataText = "Do not attempt to retrieve Transmission information (Gears, Shaft Speed, etc). This can improve performance for #Vehicle#s that do not have automatic transmissions or if you are not interested in the information.";
        /// <summary>
        /// Gaseous fuel such as CNG.
        /// </summary>
        public string Settings_GaseousFuel = "Uses Gaseous Fuel";
        public string Settings_GaseousFuelText = "Your #Vehicle# uses gaseous fuel like CNG rather than normal fuel.";
        /// <summary>
        /// The text shown for missing ECM data is itself a setting the user types.
        /// </summary>
        public string Settings_NotAvailable = "Data Not Available";
        public string Settings_NotAvailableText = "Enter what will be shown for data that is not available from the ECMs.";
        /// <summary>
        /// Home time zone label, help and picker titles.
        /// </summary>
        public string Settings_TimeZone = "Home Time Zone";
        public string Settings_TimeZoneText = "Change your Home Time Zone.";
        public string Settings_TimeZoneSelectZone = "Select a Time Zone";
        public string Settings_TimeZoneSelect = "Select your Time Zone";
        /// <summary>
        /// 24-hour time, e.g. 13:00 instead of 1:00 PM.
        /// </summary>
        public string Settings_MilitaryTime = "24 Hour Time";
        public string Settings_MilitaryTimeText = "Set your time to use the military 24 hour clock (eg. 13:00 instead of 1:00 PM)";
        /// <summary>
        /// A typed truck number that overrides the ECM unit number.
        /// </summary>
        public string Settings_TruckNo = "Truck No.";
        public string Settings_TruckNoText = "Enter your Truck number. This will override the Unit Number in the Engine ECM.";

        /// <summary>
        /// BLE and Classic are opposite choices by their wording ("instead of"). Each names the
        /// chip shape under the cap that identifies the adapter, square for BLE and rectangular for
        /// Classic.
        /// </summary>
        public string Settings_UseBLE = "Use Bluetooth Low Energy (BLE)";
        public string Settings_UseBLEText = "Always connect to the Adapter using Bluetooth Low Energy (BLE) instead of Bluetooth Classic (2.1). If unchecked, this will automatically be selected but can speed up connection time if checked. Note, this requires an Adapter with a square Bluetooth chip under the cap.";
        public string Settings_UseBT2 = "Use Bluetooth Classic (2.1)";
        public string Settings_UseBT2Text = "Always connect to the Adapter using Bluetooth Classic (2.1) instead of Bluetooth Low Energy (BLE). This requires an Adapter with a rectangular Bluetooth chip under the cap. Note, this Adapter and will no longer be supported after July 2025.";
        /// <summary>
        /// #Security# is filled with the security setting's name. Switching Bluetooth type resets
        /// it.
        /// </summary>
        public string Settings_ResetBTText = "Changing Bluetooth will reset your '#Security#' settings.";
        /// <summary>
        /// Label for the connection attempt count; its default and its tie to the recycle attempt
        /// are in the help and error texts.
        /// </summary>
        public string Settings_MaxConnectAttempts = "Adapter Connection Attempts";
        /// <summary>
        /// Attempts must be at least one more than the Bluetooth recycle attempt, as
        /// Settings_MaxConnectAttemptsError and Settings_BluetoothRecycleAttemptError both say; the
        /// defaults of 5 attempts and recycling on attempt 2 meet this.
        /// </summary>
        public string Settings_MaxConnectAttemptsText = "Set the number of Adapter connection attempts. If your mobile device does not connect to the Adapter, try setting this to a value that allows for a consistent connection. The default is 5 attempts.";
        public string Settings_MaxConnectAttemptsError = "Adapter Connection Attempts must be at least one more than Bluetooth Recycle Attempt.";
        /// <summary>
        /// The attempt number at which Bluetooth is recycled; its error text mirrors
        /// Settings_MaxConnectAttemptsError from the other side.
        /// </summary>
        public string Settings_BluetoothRecycleAttempt = "Bluetooth Recycle Attempt";
        public string Settings_BluetoothRecycleAttemptText = "Set the Connection Attempt number when Bluetooth will be recycled (turn off and back on). The default is on the 2nd attempt.";
        public string Settings_BluetoothRecycleAttemptError = "Bluetooth Recycle Attempt must be at least one less than Adapter Connection Attempts.";
        /// <summary>
        /// Silences alerts in the background; the help warns that no alert will be heard then.
        /// </summary>
        public string Settings_SilentBackground = "Silent Background";
        public string Settings_SilentBackgroundText = "Do not play an audio alert when the App is in the background. Caution, You will never be notified of any alerts if the App is not visible (ie. in the background. This includes all App alerts and all Dash alerts.";
        /// <summary>
        /// Recycle Bluetooth on disconnect, which Alert_NoAdapterRecycle2 refers to by
        /// #RecycleBluetooth#.
        /// </summary>
        public string Settings_RecycleBluetooth = "Recycle Bluetooth";
        public string Settings_RecycleBluetoothText = "Recycle Bluetooth (turn off and back on) when disconnecting from the Adapter. This can improve Adapter connection if subsequent connection attempts fail.";
        /// <summary>
        /// The discovery timeout label. Its "Min" text advises a lower bound without enforcing it.
        /// </summary>
        public string Settings_DiscoveryTimeout = "Bluetooth Discovery Timeout";
        /// <summary>
        /// #DiscoveryTimeoutMax# and #ConnectionTimeoutMax# are filled with the defaults, and the
        /// matching "...Min" texts warn below their minimums.
        /// </summary>
        public string Settings_DiscoveryTimeoutText = "Set the timeout value (in seconds) for Bluetooth to discover the Adapter. Try increasing this if the App is not connecting to the Adapter. The default value is #DiscoveryTimeoutMax# seconds and will be averaged unless overridden. Changing 'Use Bluetooth Low Energy' or 'Use Bluetooth Classic' will reset this to its default value.";
        public string Settings_DiscoveryTimeoutMin = "It is highly recommended that the timeout value be not less than #DiscoveryTimeoutMin# seconds.";
        /// <summary>
        /// The connection timeout, which the help places after discovery.
        /// </summary>
        public string Settings_ConnectionTimeout = "Adapter Connection Timeout";
        public string Settings_ConnectionTimeoutText = "Set the timeout value (in seconds) for the App to connect to the Adapter. This occurs after Discovery. Try increasing this if the App is not connecting to the Adapter. The default value is #ConnectionTimeoutMax# seconds and will be averaged unless overridden. Changing 'Use Bluetooth Low Energy' or 'Use Bluetooth Classic' will reset this to its default value.";
        public string Settings_ConnectionTimeoutMin = "It is highly recommended that the timeout value be not less than #ConnectionTimeoutMin# seconds.";

        /// <summary>
        /// The label whose name #MinimumInterval# and #MinInterval# stand for in several alerts.
        /// </summary>
        public string Settings_MinInterval = "Adapter Minimum Interval";
        /// <summary>
        /// Milliseconds, 1000 = 1 second: below 300 ms sends more Bluetooth traffic, and 1000 ms or
        /// more sends less.
        /// </summary>
        public string Settings_MinIntervalText = "Set the Adapter's minimum data transmit interval in milliseconds (1000 = 1 sec). Setting this to a low value (less than 300 ms) will increase the Bluetooth data traffic and will improve data response times. Setting this to a high value (1000 ms or greater) will reduce the Bluetooth data traffic but will slow down receiving data.";

        /// <summary>
        /// The two bus options. J1708's help asks the user to set it only when needed.
        /// </summary>
        public string Settings_ConnectJ1939 = "Connect to the J1939 Data Bus";
        public string Settings_ConnectJ1939Text = "Connect and retrieve data from the J1939 data bus. This data bus is used in newer #Vehicle#s from 2004 onwards and is only compatible with the 9-pin Adapter.";
        public string Settings_ConnectJ1708 = "Connect to the J1708 Data Bus";
        public string Settings_ConnectJ1708Text = "Connect and retrieve data from the J1708 data bus. This data bus is used in older #Vehicle#s and by some brake ECUs in newer #Vehicle#s and is compatible with both the 6 and 9-pin Adapters. Note, only set this if absolutely necessary as it can affect J1939 performance.";
        /// <summary>
        /// The OBD-II option and its warning about using it on a J1939 bus.
        /// </summary>
        public string Settings_ConnectOBD2 = "Connect to the OBD-II Data Bus";
        public string Settings_ConnectOBD2Text = "Connect and retrieve data from an OBD-II data bus. This data bus will have a rectangular connector and require an OBD-II to J1939 converter for your FennoVan Adapter. See the Getting Started document (in the About page or the link below) for more information on OBD-II.";
        public string Settings_ConnectOBD2Warning = "Warning - Setting this for a J1939 data bus can cause ECM faults and your OEM dash gauges to fail.";
        public string Settings_OBD2Odometer = "Current Odometer Reading";
        /// <summary>
        /// OBD-II distance and hours reset to zero after a fault reset, so these entered readings
        /// are the base they are added to.
        /// </summary>
        public string Settings_OBD2OdometerText = "Enter your current odometer reading. This is used for calculating the correct OBD-II engine distance. Note, OBD-II engine distance will be set to zero after a fault reset.";
        /// <summary>
        /// Hours counterpart of Settings_OBD2OdometerText, with the same reset note.
        /// </summary>
        public string Settings_OBD2TotalHours = "Current Engine Hours";
        public string Settings_OBD2TotalHoursText = "Enter your current total engine hours. This is used for calculating the correct OBD-II engine hours. Note, OBD-II engine hours will be set to zero after a fault reset.";
        /// <summary>
        /// Queues incoming data; the help trades completeness for speed.
        /// </summary>
        public string Settings_QueueAdapterData = "Queue Adapter Data";
        public string Settings_QueueAdapterDataText = "Place the incoming adapter data into a queue for processing. This ensures all adapter data is processed but may slow down receiving data.";
        /// <summary>
        /// Label for the distance driven before economy is calculated, whose default fills
        /// #FuelEconDistance#.
        /// </summary>
        public string Settings_FuelEconDistance = "Fuel Economy Distance";
        /// <summary>
        /// #FuelEconDistance# is filled with the default distance driven before trip economy is
        /// calculated.
        /// </summary>
        public string Settings_FuelEconDistanceText = "Enter the distance to drive before calculating trip fuel economy and distance to empty. The default is #FuelEconDistance#.";
        /// <summary>
        /// Actual torque is the torque percent applied to Max Torque, so 50% with a Max Torque of
        /// 1800 gives 900. A Max Torque of 0 means retrieving it from the engine ECM.
        /// </summary>
        public string Settings_ShowTorque = "Show Actual Torque";
        public string Settings_ShowTorqueText = "Show percent and actual torque on the Drive page and set torque gauges to show actual torque instead of a percent (can be overridden). Note, actual torque requires #MaxTorque# to be retrieved from the ECM or entered manually.";
        public string Settings_MaxTorque = "Max Torque";
        public string Settings_MaxTorqueText = "Set your vehicle's maximum torque value used to calculate actual torque from torque percent. Enter 0 to attempt to retrieve #MaxTorque# from the engine ECM (after connecting to the adapter).";
        /// <summary>
        /// Clear persistent data: label, help, question and result.
        /// </summary>
        public string Settings_ClearPersistentData = "Clear Persistent Data";
        public string Settings_ClearPersistentDataText = "Persistent data is used to calculate fuel level and fuel economy and to show fuel level when not connected to the Adapter. See the Getting Started document's Persistent Data section for more information.";
        public string Settings_ClearPersistentDataWarning = "Are you sure you want to clear persistent data?";
        public string Settings_PersistentDataCleared = "Persistent Data has been cleared.";
        /// <summary>
        /// The leading space lets it follow Settings_PersistentDataCleared.
        /// </summary>
        public string Settings_PersistentDataConnect = " You need to connect to the Adapter with the ignition on to retrieve persistent data and see calculated values.";
        /// <summary>
        /// Fuel and DEF versions with the same closing link paragraph.
        /// </summary>
        public string Settings_PersistentDataFuelCleared = "Persistent Fuel Data will be cleared.\n\nSee the Getting Started document's Persistent Data section for more information.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        public string Settings_PersistentDataDefCleared = "Persistent DEF Fuel Data will be cleared.\n\nSee the Getting Started document's Persistent Data section for more information.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// A plus or minus offset, so -12 turns an odometer reading of 100012 into 100000.
        /// </summary>
        public string Settings_OdometerOffset = "Odometer Offset";
        public string Settings_OdometerOffsetText = "Adjust the odometer reading with a plus or minus offset. Use this to syncronize the digital odometer to your dash odometer.";
        public string Settings_SpeedometerRatio = "Speedometer Ratio";
        /// <summary>
        /// The ratio is new tire size over original size, e.g. 42-inch new over 40-inch original
        /// gives 1.05; the revolutions form is original over new. Settings_SpeedometerRatioError
        /// sets the allowed bounds.
        /// </summary>
        public string Settings_SpeedometerRatioText = "Adjust the Speedometer reading with a ratio offset. This can be used when you have different size tires than the original. The ratio can be calculate by using the height of the new tires/original tires. You can also use the revolutions per mile of the original tires/new tires.";
        public string Settings_SpeedometerRatioError = "The speedometer ratio must be between #MinSpeedometerRatio# and #MaxSpeedometerRatio#.";
        /// <summary>
        /// Two kinds of fuel offset: a value and a percent.
        /// </summary>
        public string Settings_FuelUsedOffset = "Fuel Used Offsets";
        public string Settings_FuelUsedOffsetText = "Adjust the fuel used with a plus or minus offset or a percentage offset.";
        /// <summary>
        /// Column titles for the two fuel offset entries.
        /// </summary>
        public string Settings_FuelUsedOffsetTitle = "Value Offset";
        public string Settings_FuelUsedOffsetPctTitle = "Percent Offset";
        /// <summary>
        /// The percent offset is limited to -100 through 100.
        /// </summary>
        public string Settings_FuelUsedOffsetPctError = "Percent Offset must be between -100 and 100.";
        /// <summary>
        /// An engine hours offset, plus or minus.
        /// </summary>
        public string Settings_TotalHoursOffset = "Engine Hours Offset";
        public string Settings_TotalHoursOffsetText = "Adjust the total engine hours with a plus or minus offset. Use this to syncronize the ECM engine hours to your dash reading.";
        /// <summary>
        /// An outside temperature offset, plus or minus.
        /// </summary>
        public string Settings_OutsideTempOffset = "Outside Temperature Offset";
        public string Settings_OutsideTempOffsetText = "Adjust the outside temperature with a plus or minus offset.";
        public string Settings_GPSSpeedOffset = "GPS Speed Offset";
        /// <summary>
        /// Settings_GPSSpeedOffsetText, Settings_ElevationOffsetText and Settings_HeadingOffsetText
        /// stop mid-sentence ("This allows you", "...or") so Settings_CorrectGPSErrors can finish
        /// them, e.g. "This allows you" + " to correct any GPS calculation errors."
        /// </summary>
        public string Settings_GPSSpeedOffsetText = "Adjust the GPS Speed reading with a plus or minus offset. This allows you";
        /// <summary>
        /// Elevation offset; its help is an open fragment like the speed one.
        /// </summary>
        public string Settings_ElevationOffset = "GPS Elevation Offset";
        public string Settings_ElevationOffsetText = "Adjust the GPS Elevation reading with a plus or minus offset. This allows you";
        /// <summary>
        /// Heading offset; its help ends in "or" before Settings_CorrectGPSErrors.
        /// </summary>
        public string Settings_HeadingOffset = "Heading Offset";
        public string Settings_HeadingOffsetText = "Adjust the Compass Heading or the GPS Direction with a plus or minus offset. This allows you to adjust the device compass to match driving orientation or";
        public string Settings_CorrectGPSErrors = " to correct any GPS calculation errors.";
        /// <summary>
        /// LED brightness label and help; the error gives the 1-100 bound.
        /// </summary>
        public string Settings_LedBrightness = "LED Brightness";
        public string Settings_LedBrightnessText = "Adjust the brightness of the Adapter LEDs.";
        /// <summary>
        /// Brightness is limited to 1 through 100.
        /// </summary>
        public string Settings_LedBrightnessError = "Brightness must be between 1 and 100.";
        /// <summary>
        /// Entry point to the App colour settings.
        /// </summary>
        public string Settings_CustomColors = "App Colors";
        public string Settings_CustomColorsText = "Customize the colors of the App.";
        /// <summary>
        /// Dealer search order; the error names a missing network as a cause.
        /// </summary>
        public string Settings_DealerSearch = "Dealer Search Order";
        public string Settings_DealerSearchText = "Change the order of dealer searches.";
        public string Settings_DealerSearchError = "Unable to retrieve Dealer Names. This may be caused by no available network.";
        /// <summary>
        /// Entry point to the audio alert settings.
        /// </summary>
        public string Settings_AudioAlert = "Audio Alerts";
        /// <summary>
        /// #SilentBackground# is filled with that option's name.
        /// </summary>
        public string Settings_AudioAlertText = "Set the alert audio file, alert volume, alert texts, and the #SilentBackground# option. The alert audio file and volume are for all system wide alerts. The alert audio file, alert text, pitch, and volume are the default settings for gauge warning and danger range alerts.";
        /// <summary>
        /// #AlertDuration# is filled with the default seconds.
        /// </summary>
        public string Settings_AlertDuration = "Alert Duration";
        public string Settings_AlertDurationText = "Set the time (in seconds) to automatically respond to an 'Ok' alert. The default is #AlertDuration# seconds.";
        /// <summary>
        /// Label for the dimmer step, whose default and current values fill the tokens in its help.
        /// </summary>
        public string Settings_DimChangeLevel = "Dim Change Level";
        /// <summary>
        /// #DimChangeLevel# and #CurrentDimLevel# are filled with numbers, and each is followed by
        /// a literal %.
        /// </summary>
        public string Settings_DimChangeLevelText = "Set the level percent that the Dimmer button dims the page. The default is #DimChangeLevel#%. Your current level is #CurrentDimLevel#%.";
        /// <summary>
        /// Label for the Fuel and DEF page, which #FuelTanks# names in several alerts.
        /// </summary>
        public string Settings_FuelTanks = "Fuel and DEF";
        public string Settings_FuelTanksText = "Set the size and capacity of your fuel and DEF tank(s). Set to show fuel volume rather than percent. Set whether to calculate fuel level and fuel economy. Set the distance to travel before calculating fuel economy. Set for using gaseous fuel.";
        /// <summary>
        /// Settings_EmailAddressText ends with a space so EmailAddressText1 and EmailAddressText2
        /// can follow as further sentences.
        /// </summary>
        public string Settings_EmailAddress = "Email Address";
        public string Settings_EmailAddressText = "Enter or change your email address. ";
        public string Settings_EmailAddressText1 = "Your email address is used for emailing to you your trips, shared dashes, faults, and logging files, and for contacting FennoVan Support.";
        public string Settings_EmailAddressText2 = "Your email address is also used to register your adapter if you purchased your adapter using this email address.";
        /// <summary>
        /// Email checks: not valid, and not changeable while connected.
        /// </summary>
        public string Settings_EmailAddressError = "Email address is not a valid address.";
        public string Settings_EmailAddressConnected = "You are not allowed to change email address while connected to the Adapter..";

        /// <summary>
        /// Use the device's email App; the UWP note starts with a space and applies on Windows.
        /// </summary>
        public string Settings_UseLocalEmail = "Use Local Email App";
        public string Settings_UseLocalEmailText = "Use your device's email App instead of FennoVan's internal email client. Check this if you are having issues with emailing your trips, faults, or sharing your custom dash.";
        public string Settings_UseLocalEmailUWP = " Note, check this only if the Windows Mail App is the default Email (or Mail/EMAILTO) App.";
        /// <summary>
        /// Registration label; its help ends in a comma for Common_ContactSupport.
        /// </summary>
        public string Settings_Registration = "Adapter Registration";
        /// <summary>
        /// Ends with a comma so Common_ContactSupport finishes the sentence: "If you don't know
        /// either one, contact ... for assistance."
        /// </summary>
        public string Settings_RegistrationText = "Register your Adapter with either your FennoVan Store Email Address or your Amazon Order Number. Clear the field to reset it. If you don't know either one,";
        /// <summary>
        /// The two identifier labels the help names: a store email address and an order number.
        /// </summary>
        public string Settings_RegistrationStore = "Store Email Address";
        public string Settings_RegistrationAmazon = "Amazon Order Number";
        /// <summary>
        /// Registration result and errors. #EmailAddress# appears in the two email errors.
        /// </summary>
        public string Settings_RegistrationRegistered = "Your Adapter has been successfully registered.";
        /// <summary>
        /// #EmailAddress# is filled with the address the user entered.
        /// </summary>
        public string Settings_RegistrationEmailError = "Your #EmailAddress# does not match any FennoVan Store orders. Your Adapter is not registered.";
        public string Settings_RegistrationAlreadyUsedEmailError = "Your #EmailAddress# is already registered to another person.";
        /// <summary>
        /// Adds a blank-line paragraph asking for the full order number including dashes.
        /// </summary>
        public string Settings_RegistrationAmazonError = "Your Amazon Order Number does not match any FennoVan Amazon orders. Your Adapter is not registered.\n\nEnsure your Amazon Order Number is the full number including dashes.";
        public string Settings_RegistrationAlreadyUsedAmazonError = "Your Amazon Order Number is already registered to another person.";
        /// <summary>
        /// Network failure, and the unregistered state.
        /// </summary>
        public string Settings_RegistrationNotAvailable = "Unable to register your Adapter. Check your Internet and network settings.";
        public string Settings_RegistrationUnRegistered = "Your Adapter is no longer registered.";
        /// <summary>
        /// Language names in English. Settings_LanguageCompleted says a restart applies the change.
        /// </summary>
        public string Settings_Language = "Language";
        public string Settings_LanguageText = "Change your Language";
        public string Settings_LanguageEnglish = "English";
        public string Settings_LanguageFrench = "French";
        public string Settings_LanguageSpanish = "Spanish";
        public string Settings_LanguagePortuguese = "Portuguese";
        public string Settings_LanguageCompleted = "You must restart the App to change the Language.";
        /// <summary>
        /// Font size presets from Default to X-Large. Settings_FontSizeNormal holds "Medium".
        /// </summary>
        public string Settings_FontSize = "Font Size";
        public string Settings_FontSizeText = "Change the Font Size for all text in the App.";
        public string Settings_FontSizeSelectSize = "Select a Size";
        public string Settings_FontSizeSelect = "Select the Font Size";
        public string Settings_FontSizeDefault = "Default";
        public string Settings_FontSizeSmall = "Small";
        public string Settings_FontSizeNormal = "Medium";
        public string Settings_FontSizeLarge = "Large";
        public string Settings_FontSizeXLarge = "X-Large";
        public string Settings_FontSizeCompleted = "You must restart the App to change the Font Size.";
        /// <summary>
        /// A pixel adjustment; its text and error both state -10 to +20.
        /// </summary>
        public string Settings_FontSizeBase = "Adjust Font Size";
        public string Settings_FontSizeBaseText = "Adjust the font size smaller or larger. This is in pixels and must be between -10 and +20.";
        /// <summary>
        /// The font adjustment is in pixels, from -10 to +20.
        /// </summary>
        public string Settings_FontSizeBaseError = "Font size adjustment must be between -10 and +20.";
        /// <summary>
        /// A restart is needed for the adjustment too.
        /// </summary>
        public string Settings_FontSizeBaseCompleted = "You must restart the App to adjust the Font Size.";
        /// <summary>
        /// Send and clear the event log.
        /// </summary>
        public string Settings_SendEventLog = "Send the Event Log";
        public string Settings_SendEventLogText = "Send the Event Log to FennoVan Support.";
        public string Settings_ClearEventLog = "Clear the Event Log";
        /// <summary>
        /// #EventLogMaxSize# is filled with a size in K, the size past which the log clears itself.
        /// </summary>
        public string Settings_ClearEventLogText = "Clear the Event Log to free up App memory. Note, the Event Log is automatically cleared when the size exceeds #EventLogMaxSize#K.";
        /// <summary>
        /// Clear question and its two outcomes.
        /// </summary>
        public string Settings_ClearEventLogConfirm = "Are you sure you want to Clear the Event Log?";
        public string Settings_ClearEventLogFailed = "The Event Log was not cleared. FennoVan Support has been notified.";
        public string Settings_ClearEventLogSuccess = "The Event Log has been cleared.";
        /// <summary>
        /// Resets alerts hidden with Got It.
        /// </summary>
        public string Settings_ResetAlerts = "Reset Hidden Alerts";
        /// <summary>
        /// #GotIt# and #RemindMe# are filled with Alert_GotIt and Alert_RemindMe.
        /// </summary>
        public string Settings_ResetAlertsText = "Reset alerts that have been hidden. These are the alerts that have the '#GotIt#' and '#RemindMe#' buttons and you chose '#GotIt#'.";
        /// <summary>
        /// Reset App label and help; Settings_ResetAppDeleteText lists what is deleted.
        /// </summary>
        public string Settings_ResetApp = "Reset the App";
        public string Settings_ResetAppText = "Reset FennoVan Apps to it's initial settings.";
        /// <summary>
        /// Leading space: appended to Settings_ResetAppText.
        /// </summary>
        public string Settings_ResetAppDeleteText = " This will delete all Settings, all Custom Dashes, all saved Trips, and all Data Logging files.";
        /// <summary>
        /// The message ends in "Warning!" so Settings_ResetAppDeleteText and
        /// Settings_ResetAppConfirm can be added after it.
        /// </summary>
        public string Settings_ResetAppAlert = "The App will exit and perform a factory reset. \n\nWarning!";
        public string Settings_ResetAppConfirm = "\n\nAre you sure you want to Reset the App?";
        /// <summary>
        /// Reset Adapter label and help. The connected note starts with a space, and the alert
        /// describes the LEDs.
        /// </summary>
        public string Settings_ResetAdapter = "Reset the Adapter";
        public string Settings_ResetAdapterText = "Reset the Adapter to factory settings.";
        public string Settings_ResetAdapterTextConnected = " You must be connected to the Adapter before resetting it.";
        public string Settings_ResetAdapterAlert = "The Adapter will disconnect from the App and then perform a factory reset.\n\nThe LEDs will go solid Red, then start blinking Blue.\n\nWait for the LEDs to be blinking Blue then reconnect the App.";
        /// <summary>
        /// Hides the ...Text descriptions of settings.
        /// </summary>
        public string Settings_HideDescriptions = "Hide Descriptions";
        public string Settings_HideDescriptionsText = "Do not show the descriptions of all settings and page options. This will show only the single title row of settings and options.";
        /// <summary>
        /// The setting that #HideStartupAlerts# in Startup_HideStartupAlerts refers to.
        /// </summary>
        public string Settings_HideStartupAlerts = "Hide Startup Alerts";
        public string Settings_HideStartupAlertsText = "Hide the alerts that occur during App startup initialization. Not showing the alerts can speed up App startup but you will not see what is being initialized.";
        /// <summary>
        /// Test label, help, title and question. The key-off message is the blocking case.
        /// </summary>
        public string Settings_TestAdapter = "Test the Adapter";
        public string Settings_TestAdapterText = "Test the Adapter's LEDs, J1939 and J1708 connections. The ignition must be on before starting the test but the engine does not need to be started.";
        public string Settings_TestingAdapter = "Testing the Adapter";
        public string Settings_TestAdapterAlert = "The Adapter LEDs and the J1939 and J1708 connections will be tested.\n\nAre you sure you want to test the Adapter?";
        public string Settings_TestAdapterKeyOff = "The ignition key must be on before testing the Adapter";
        /// <summary>
        /// Describes the LED sequence: 5 blinks each of red, green and blue, 5 seconds of solid
        /// red, then solid blue on success; failure blinks cyan for J1939 or magenta for J1708 for
        /// 15 seconds.
        /// </summary>
        public string Settings_TestAdapterResult = "Wait for the Adapter Test to complete. The LEDs will blink 5 times for each color, Red, Green, and Blue, then go solid Red for 5 seconds, then solid Blue if the test was successful.\n\nIf the Test was unsuccessful an alert will be shown and the LEDs will blink Cyan (for a failed J1939 connection) and blink Magenta (for a failed J1708 connection) for 15 seconds, then go back to solid Blue.\n\nIf the Test was unsuccessful, try performing an Adapter Factory Reset and then re-test the Adapter.";
        /// <summary>
        /// The test outcomes, one per bus.
        /// </summary>
        public string Settings_TestAdapterSuccessful = "The Adapter Test was Successful.";
        public string Settings_TestAdapterJ1939Failed = "The J1939 Adapter connection failed.";
        public string Settings_TestAdapterJ1708Failed = "The J1708 Adapter connection failed.";
        /// <summary>
        /// Title and help of the System section.
        /// </summary>
        public string Settings_System = "System";
        public string Settings_SystemText = "Advanced System Settings";
        /// <summary>
        /// TPMS settings title, help and enable option.
        /// </summary>
        public string Settings_TPMS = "TPMS Configuration";
        public string Settings_TPMSTitle = "TPMS Settings";
        public string Settings_TPMSText = "Set the number of axles and tires for monitoring tire pressure (TPMS).";
        public string Settings_TPMSEnabled = "Enable TPMS";
        public string Settings_TPMSEnabledText = "Enable Tire Pressure Monitoring (TPMS). You must restart the App after changing this setting.";
        /// <summary>
        /// Vendor picker texts.
        /// </summary>
        public string Settings_TPMSVendor = "TPMS Vendor";
        public string Settings_TPMSVendorText = "Select TPMS Vendor";
        public string Settings_TPMSSelectVendor = "Select a Vendor";
        /// <summary>
        /// Axle, Tires and Trailer column words for the TPMS layout.
        /// </summary>
        public string Settings_TPMSAxle = "Axle";
        public string Settings_TPMSTires = "Tires";
        public string Settings_TPMSTrailer = "Trailer";
        /// <summary>
        /// #TPMSAxle# is filled with an axle number, e.g. "TPMS Axle 2 Tires".
        /// </summary>
        public string Settings_TPMSAxleTire = "TPMS Axle #TPMSAxle# Tires";
        /// <summary>
        /// Missing vendor and no tires.
        /// </summary>
        public string Settings_TPMSNoVendor = "You must select a TPMS Vendor.";
        public string Settings_TPMSNoTires = "There are no defined tires.";
        public string Settings_TPMSRestartApp = "You must restart the App to enable or disable TPMS.";
        /// <summary>
        /// Axle rules, one message each: no empty middle axles, trailer axles must have tires and
        /// be contiguous, and no trailer between non-trailer axles.
        /// </summary>
        public string Settings_TPMSAxleEdit = "Cannot have middle axles with no tires.";
        /// <summary>
        /// A generic tire count error.
        /// </summary>
        public string Settings_TPMSTireEdit = "Invalid number of tires.";
        public string Settings_TPMSTrailerEdit1 = "Trailer axles must have tires.";
        public string Settings_TPMSTrailerEdit2 = "Cannot have a gap between trailer axles.";
        public string Settings_TPMSTrailerEdit3 = "Trailer cannot be in the middle of non-trailer axles.";
        /// <summary>
        /// Holds the same text as TrailerEdit2, and TrailerEdit5 the same as TrailerEdit3, as
        /// separate fields.
        /// </summary>
        public string Settings_TPMSTrailerEdit4 = "Cannot have a gap between trailer axles.";
        public string Settings_TPMSTrailerEdit5 = "Trailer cannot be in the middle of non-trailer axles.";
        /// <summary>
        /// TPMS is switched off on edit errors and must be re-enabled after fixing them.
        /// </summary>
        public string Settings_TPMSDisabled = "Tire Pressure Monitoring has been disabled due to edit errors. You must fix the errors and re-enable TPMS.";

        /// <summary>
        /// Performance titles and help.
        /// </summary>
        public string Settings_Performance = "Performance";
        public string Settings_Performance1 = "Performance 1";
        public string Settings_Performance2 = "Performance 2";
        public string Settings_PerformanceText = "Improve the performance of slower speed ECM data by slowing down faster speed ECM data and allowing the slower speed ECM data access to the Adapter. See the Getting Started document's Performance section (in the About page) for more information on Performance.";
        /// <summary>
        /// Interval limits are 100 to 5000 ms with a default of 500, while Performance 2 runs 1000
        /// (default) to 5000 ms.
        /// </summary>
        public string Settings_Performance1Text = "Improve the performance of medium speed data (Boost Pressure, Oil Pressure, Coolant Pressure) by slowing down high speed data (RPM, Speed, Load, Torque, Cruise Control, Fuel Economy). The Interval is in milliseconds (eg. 1000 = 1 sec). The Interval can be set between 100 and 5000 ms. The default is 500 ms. A higher interval slows down the high speed data (RPM, etc.) and allows the medium speed data (Boost, etc.) to update faster.";
        public string Settings_Performance2Text = "Improve the performance of slow speed data (Temps, Voltage, Brake Pressures) by slowing down medium and high speed data. The Interval is in milliseconds (eg. 1000 = 1 sec). The Interval can be set between 1000 (default) and 5000 ms. A higher interval slows down the medium and high speed data (Boost, RPM, etc.) and allows the slow speed data (Temps, etc.) to update faster.";
        /// <summary>
        /// An option label ending open for the interval value, e.g. "Use and Set Interval To 500".
        /// </summary>
        public string Settings_PerformanceIntervalText = "Use and Set Interval To";

        /// <summary>
        /// A unit tag in parentheses shown beside the interval.
        /// </summary>
        public string Settings_PerformanceInterval_Milliseconds = "(ms)";
        /// <summary>
        /// #MinPerformanceInterval# and #MaxPerformanceInterval# are filled with the limits.
        /// </summary>
        public string Settings_PerformanceIntervalMinEdit = "Interval must be greater than #MinPerformanceInterval#.";
        public string Settings_PerformanceIntervalMaxEdit = "Interval must not be greater than #MaxPerformanceInterval#.";
        /// <summary>
        /// Signal strength section: label, help and the connect or disconnect requirements.
        /// </summary>
        public string Settings_SignalStrength = "Signal Strength";
        public string Settings_SignalStrengthText = "View your Adapter's Signal Strength, or Calibrate your Adapter so that you will be alerted when going out of range.";
        public string Settings_SignalStrengthConnect = "The App needs to be connected to the Adapter in order to show the Signal Strength or Calibrate the Adapter.";
        public string Settings_SignalStrengthDisconnect = "The App needs to be disconnected from the Adapter in order to show the Signal Strength or Calibrate the Adapter.\n\nDo you want to disconnect the Adapter now?";
        /// <summary>
        /// A yes/no retry question.
        /// </summary>
        public string Settings_SignalStrengthConnectFail = "The Adapter failed to connect. Try again?";
        /// <summary>
        /// Show signal label and help.
        /// </summary>
        public string Settings_SignalStrengthShow = "Show Signal Strength";
        public string Settings_SignalStrengthShowText = "View your Adapter's Bluetooth Signal Strength.";
        /// <summary>
        /// A label for the live reading.
        /// </summary>
        public string Settings_SignalStrengthCurrent = "Current Signal";
        /// <summary>
        /// Four strength levels; Settings_SignalStrengthInfo advises Good or Excellent.
        /// </summary>
        public string Settings_SignalStrengthExcellent = "Excellent";
        public string Settings_SignalStrengthGood = "Good";
        public string Settings_SignalStrengthFair = "Fair";
        public string Settings_SignalStrengthPoor = "Poor";
        /// <summary>
        /// #SignalStrength# is filled with the signal-strength page name.
        /// </summary>
        public string Settings_SignalStrengthInfo = "A signal strength of Good or Excellent is best.\n\nA Fair signal strength may result in a few disconnections.\n\nA Poor signal strength will most likely result in many disconnections.\n\nTo try to get a better signal, move your mobile device around until you get the best signal strength. Orientation of your mobile device can also affect signal strength.\n\nIf your signal is Fair or Poor and you get an unacceptable amount of disconnections, you might consider adding an extension cable to move your Adapter closer to your mobile device.\n\nTap the meter to see the raw signal strength (RSSI).\n\nSee the Getting Started document's '#SignalStrength#' section (in the About page) for more info on signal strength.";
        /// <summary>
        /// Calibrate label and help.
        /// </summary>
        public string Settings_CalibrateAdapter = "Calibrate Adapter";
        public string Settings_CalibrateAdapterText = "Calibrate your Adapter so that you will be alerted when going out of range.";
        /// <summary>
        /// Calibration buttons, the same words the instructions quote.
        /// </summary>
        public string Settings_CalibrateStart = "Start";
        public string Settings_CalibrateStop = "Stop";
        public string Settings_CalibrateCancel = "Cancel";
        /// <summary>
        /// Labels for the raw and calibrated readings.
        /// </summary>
        public string Settings_ActualSignal = "Actual Signal";
        public string Settings_CalibratedSignal = "Calibrated Signal";
        /// <summary>
        /// Calibration statuses: error, calibrated, calibrating, complete, not calibrated,
        /// canceled.
        /// </summary>
        public string Settings_CalibrateError = "Error";
        public string Settings_Calibrated = "Calibrated";
        public string Settings_Calibrating = "Calibrating";
        public string Settings_CalibrateDone = "Calibration complete";
        public string Settings_CalibrateWaiting = "Not Calibrated";
        public string Settings_CalibrateCanceled = "Calibration canceled";
        /// <summary>
        /// Calibration maps the strongest reading to 100% and the reading at Stop to 0%.
        /// #LowSignalStrengthPercent# is the alert threshold, e.g. an alert below 20%.
        /// </summary>
        public string Settings_CalibrateInstructions = "Note, Calibration is not required for using the Adapter with the App. Calibration only allows you to be alerted when you are out of Bluetooth range of the Adapter.\n\nTo start Calibration, tap the 'Start' button.\n\nThen move your phone or tablet around where you normally use it but close to the Adapter until you get the highest signal. This will set the 100% mark.\n\nNow slowly move your phone or tablet away from the Adapter until you lose the connection or you're at the furthest point away from the Adapter. Tap the 'Stop' button. This will set the 0% mark.\n\nWhen calibrated the App will monitor the signal strength and alert you when the signal strength is below #LowSignalStrengthPercent#%.\n\nTo cancel an existing calibration, start the calibration then cancel it.";
        /// <summary>
        /// #SignalStrengthPercentToken# is the current percentage, and #PoorFair# is filled with
        /// SignalStrength_Poor or SignalStrength_Fair, e.g. "...is very low and you risk...".
        /// </summary>
        public string SignalStrength_Low = "Your Bluetooth signal strength (#SignalStrengthPercentToken#) is #PoorFair# and you risk losing connection to the Adapter.\n\nSee the App Settings '#SignalStrength#' page and the Getting Started document's '#SignalStrength#' section (in the About page or the link below) for more information on signal strength and ways to improve it.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// Lower-case phrases that fit after "is" in SignalStrength_Low, e.g. "...(35%) is ok but
        /// could be better and you risk...".
        /// </summary>
        public string SignalStrength_Poor = "very low";
        public string SignalStrength_Fair = "ok but could be better";
        /// <summary>
        /// Out-of-range warning; the Cancel text tells how to stop it.
        /// </summary>
        public string SignalStrength_OutOfRange = "Warning! You are going out of Adapter connection range and may lose connection to the Adapter.";
        /// <summary>
        /// Starts with a blank line; appended to SignalStrength_OutOfRange.
        /// </summary>
        public string SignalStrength_OutOfRangeCancel = "\n\nTo stop showing this alert, cancel the Bluetooth Signal Strength Calibration from the App Settings page.";

        /// <summary>
        /// The iOS variant leaves out the light sensor.
        /// </summary>
        public string Settings_NightMode = "Night Mode";
        public string Settings_NightModeText = "Turn Night Mode on and off either by an automatic light sensor, with set times, or manually. Note, if the Light Sensor option is not shown then it is not supported by your device.";
        public string Settings_NightModeText_IOS = "Turn Night Mode on and off either with set times, or manually.";
        /// <summary>
        /// Light sensor label; its help explains Night Level and Avg Count.
        /// </summary>
        public string Settings_LightSensor = "Light Sensor";
        /// <summary>
        /// #LightSensorLeve# and #LightSensorQueueSize# are the token names as written. The average
        /// count smooths readings, and the default count equals about 3 seconds of samples.
        /// </summary>
        public string Settings_LightSensorText = "Set the 'Night Level' that will turn Night Mode on. If the 'Current Level' is NA, the sensor is not sending any data. The default is #LightSensorLeve# lux. The ‘Avg Count’ will keep the App from changing night modes too quickly. This is the number of light sensor readings averaged to obtain the Current Level. The default is #LightSensorQueueSize# (approx 3 seconds).";
        /// <summary>
        /// Labels with colons for the sensor entries.
        /// </summary>
        public string Settings_LightSensorCurrent = "Current Level:";
        public string Settings_LightSensorLevel = "Night Level:";
        public string Settings_LightSensorQueueSize = "Avg Count:";
        /// <summary>
        /// Manual night mode.
        /// </summary>
        public string Settings_NightModeManual = "Manual On";
        public string Settings_NightModeManualText = "Turn Night Mode on and off.";
        /// <summary>
        /// Label for the set-times option; the help below gives the two accepted time formats.
        /// </summary>
        public string Settings_NightModeTime = "Set Times";
        /// <summary>
        /// Either 24-hour "hh:mm" or 12-hour "hh:mm am/pm" is accepted; Settings_NightTimeError
        /// repeats this rule.
        /// </summary>
        public string Settings_NightModeTimeText = "Set the 'Begin Time' and End Time' for Night Mode to be turned on and off. Time format can be either 24 hour 'hh:mm' or 12 hour 'hh:mm am/pm'.";
        /// <summary>
        /// Begin and End labels, short and long.
        /// </summary>
        public string Settings_NightBegin = "Begin Time:";
        public string Settings_NightEnd = "End Time:";
        public string Settings_NightModeBeginTime = "Night Mode Begin Time";
        public string Settings_NightModeEndTime = "Night Mode End Time";
        /// <summary>
        /// The time format error, matching the formats in Settings_NightModeTimeText.
        /// </summary>
        public string Settings_NightTimeError = "Time is invalid. Must be in a format of either 24 hour 'hh:mm' or 'hh:mm am/pm'.";
        /// <summary>
        /// A begin time later in the day than the end time is the normal case because night crosses
        /// midnight; other orders only get a confirmation, not a rejection.
        /// </summary>
        public string Settings_NightBeginEndEdit = "Normally, Begin Time is in the afternoon and End Time is in the morning. Are you sure you want to use these times?";
        /// <summary>
        /// Security label and help, with its connect rules.
        /// </summary>
        public string Settings_Security = "Adapter Security";
        public string Settings_SecurityText = "Change the Adapter's access security. Note, you must be connected to the Adapter to set or change security. You must be disconnected to set security for accessing a secured Adapter.";
        /// <summary>
        /// The four security methods: device id, adapter id, user name, password.
        /// </summary>
        public string Settings_SecurityDevice = "Secure with Device Id.";
        public string Settings_SecurityAdapter = "Secure with Adapter Id.";
        public string Settings_SecurityUserName = "Secure with User Name:";
        public string Settings_SecurityPassword = "And/or Password:";
        /// <summary>
        /// Warnings for the two id-based methods.
        /// </summary>
        public string Settings_SecurityDeviceWarning = "Warning! This will allow you to access your Adapter with just your current device (phone, tablet, etc). This will also keep anyone else from accessing your Adapter.";
        public string Settings_SecurityAdapterWarning = "Warning! This will allow you to access just your Adapter and no others. This will also keep anyone else from accessing your Adapter.";
        /// <summary>
        /// Two alternative reset messages: a manual adapter reset, or clearing at the next
        /// connection.
        /// </summary>
        public string Settings_ResetSecurity = "You must manually reset your Adapter to reset your Adapter Security settings. See the Getting Started document for instructions on manually resetting your Adapter.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        public string Settings_ResetSecurity_v4_0 = "Your Adapter Security settings will be reset and cleared the next time you connect to the Adapter. After connecting to the Adapter you can re-enter your security settings in the App Settings page.";
        /// <summary>
        /// The embedded "\n" puts the instruction on a second line under the title.
        /// </summary>
        public string Settings_DealerOrderTitle = "Dealer Search Order\nTap a Dealer to Change";
        /// <summary>
        /// Picker title, and "None" for an empty slot.
        /// </summary>
        public string Settings_DealerOrderSelection = "Select a Dealer";
        public string Settings_DealerOrderNone = "None";
        /// <summary>
        /// Fuel and DEF page title.
        /// </summary>
        public string Settings_FuelDefTitle = "Fuel and DEF Settings";
        /// <summary>
        /// Tank type picker. The three choices are Single, Dual and Different.
        /// </summary>
        public string Settings_FuelTankType = "Fuel Tank Types";
        public string Settings_FuelTankSelectType = "Select a Type";
        public string Settings_FuelTankTypeSelect = "Select a Tank Type";
        public string Settings_FuelTankTypeText = "Change your Fuel Tanks (Single, Dual, or Different)";
        public string Settings_FuelTankTypeSingle = "Single";
        public string Settings_FuelTankTypeDual = "Dual";
        public string Settings_FuelTankTypeDifferent = "Different";
        /// <summary>
        /// DEF capacity.
        /// </summary>
        public string Settings_DefCapacity = "DEF Tank Capacity";
        public string Settings_DefCapacityText = "Set the capacity of your DEF tank.";
        /// <summary>
        /// Primary capacity; the zero error applies to fuel tank capacity.
        /// </summary>
        public string Settings_PrimaryFuelCapacity = "Primary Fuel Tank Capacity";
        public string Settings_PrimaryFuelCapacityText = "Set the capacity of your primary fuel tank.";
        public string Settings_PrimaryFuelCapacityZero = "Fuel Tank Capacity cannot be 0.";
        /// <summary>
        /// Secondary capacity.
        /// </summary>
        public string Settings_SecondaryFuelCapacity = "Secondary Fuel Tank Capacity";
        public string Settings_SecondaryFuelCapacityText = "Set the capacity of your secondary fuel tank.";
        /// <summary>
        /// Calculated DEF Used; the help warns about filling without the App running.
        /// </summary>
        public string Settings_CalculateDefUsed = "Calculate DEF Used";
        public string Settings_CalculateDefUsedText = "Calculate DEF Used and DEF Fuel Economy instead of retrieving it from the ECM. This will calculate DEF Used from the DEF tank capacity and the DEF tank level retrieved from the ECM. Note, if filling the DEF tank and driving without the App calculating DEF Used may result in an inaccurate value.";
        /// <summary>
        /// Result shown when DEF persistent data is cleared.
        /// </summary>
        public string Settings_ResetDefFuelData = "The Persistent DEF Fuel Data has been cleared.";
        /// <summary>
        /// Calculated fuel level; the label fills #CalculateFuelLevel# in Trip_NoFuelData.
        /// </summary>
        public string Settings_CalculateFuelLevel = "Calculate Fuel Level";
        public string Settings_CalculateFuelLevelText = "Calculate and show Fuel Level based on the calculated Fuel Remaining using the ECM Fuel Used and your Fuel Tank(s) Capacity. Use the Trip Page Fuel Fill Up button or the Custom Dash Fuel Fill Up gauge to indicate when you have filled your fuel tank(s) to capacity. It is recommended to use this option only if your ECM Fuel Level Gauge is not accurate.";
        /// <summary>
        /// Calculated average and instant economy.
        /// </summary>
        public string Settings_CalculateFuelEconomy = "Calculate Fuel Economy";
        public string Settings_CalculateFuelEconomyText = "Calculate and show Average Fuel Economy based on ECM Distance and Fuel Used instead of directly from the ECM.";
        public string Settings_CalculateInstantFuelEconomy = "Calculate Instant Fuel Economy";
        public string Settings_CalculateInstantFuelEconomyText = "Calculate and show Instant Fuel Economy based on ECM Speed and Fuel Used instead of directly from the ECM.";
        /// <summary>
        /// Asks before a fill-up when on.
        /// </summary>
        public string Settings_ConfirmFuelFillUp = "Confirm Fuel Fill Up";
        public string Settings_ConfirmFuelFillUpText = "Confirm fuel fill up when tapping the Fuel Fill Up button.";
        /// <summary>
        /// Suggests a dedicated backup folder and warns each file is saved one at a time.
        /// </summary>
        public string Settings_BackupRestoreAbout = "To Backup and Restore your files it is recommended to first create a 'FennoVan Backup' folder on your mobile device and backup your files into that folder.\n\nNote, the Backup will prompt you to save individually each file. This is a requirement of the mobile device operating system.";
        /// <summary>
        /// Backup/Restore title and help.
        /// </summary>
        public string Settings_BackupRestoreTitle = "Backup / Restore";
        public string Settings_BackupRestoreText = "Backup or Restore your App Settings, Colors, Custom Dash, Saved Trips, and Saved Dashes.";
        /// <summary>
        /// Two buttons.
        /// </summary>
        public string Settings_BackupFiles = "Backup Files";
        public string Settings_RestoreFiles = "Restore Files";
        /// <summary>
        /// A full sentence for the settings group, unlike the "Backing up your " fragment after it.
        /// </summary>
        public string Settings_Backup_Settings = "Backing up your App Settings, Colors, and Custom Dash.";
        /// <summary>
        /// Trailing space for the item name, e.g. "Backing up your " + "Saved Dashes." The item
        /// texts that end with a period close the sentence.
        /// </summary>
        public string Settings_Backup_BackingUp = "Backing up your ";
        /// <summary>
        /// Nothing-to-back-up messages.
        /// </summary>
        public string Settings_Backup_NoTrips = "There are no Saved Trips to backup.";
        public string Settings_Backup_NoDashes = "There are no Saved Dashes to backup.";
        /// <summary>
        /// Ends in "or" so Common_ContactSupport completes it; #FileName# is filled with the file
        /// being backed up.
        /// </summary>
        public string Settings_Backup_Error = "There was an error backing up the #FileName# file. Try again or";
        /// <summary>
        /// Ends in "or" for Common_ContactSupport, like Settings_Backup_Error.
        /// </summary>
        public string Settings_Backup_SystemError = "There was a system error backing up your file. Try again or";
        /// <summary>
        /// #FileName# is the item name, e.g. "The Backup for your App Settings has been
        /// cancelled...".
        /// </summary>
        public string Settings_Backup_Cancelled = "The Backup for your #FileName# has been cancelled and not backed up.";
        /// <summary>
        /// Completion message.
        /// </summary>
        public string Settings_Backup_Complete = "Your Backup is Complete.";
        /// <summary>
        /// App Settings, App Colors and Custom Dash have no period, so they sit mid-sentence in
        /// #FileName#. Saved Dashes and Saved Trips end with one to close the "Backing up your "
        /// sentence.
        /// </summary>
        public string Settings_Backup_AppSettings = "App Settings";
        public string Settings_Backup_AppColors = "App Colors";
        public string Settings_Backup_CustomDash = "Custom Dash";
        public string Settings_Backup_SavedDashes = "Saved Dashes.";
        public string Settings_Backup_SavedTrips = "Saved Trips.";
        /// <summary>
        /// Singular item names with no period.
        /// </summary>
        public string Settings_Backup_SavedTrip = "Saved Trip";
        public string Settings_Backup_SavedDash = "Saved Dash";
        /// <summary>
        /// Fillers for #FriendlyName#.
        /// </summary>
        public string Settings_Restore_Trip = "Trip";
        public string Settings_Restore_Dash = "Dash";
        /// <summary>
        /// Tells the user several files may be picked.
        /// </summary>
        public string Settings_Restore_Confirm = "You can select one or more files to restore.";
        /// <summary>
        /// #FriendlyName# is filled with Settings_Restore_Trip or Settings_Restore_Dash, e.g. "Your
        /// Dash 'My Custom Dash' has been restored."
        /// </summary>
        public string Settings_Restore_Restored = "Your #FriendlyName# '#FileName#' has been restored.";
        /// <summary>
        /// Cancel message.
        /// </summary>
        public string Settings_Restore_Cancelled = "The Restore has been cancelled.";
        /// <summary>
        /// Ends in "or" so Common_ContactSupport finishes the sentence.
        /// </summary>
        public string Settings_Restore_Error = "There was an error browsing for your file(s). Try again or";
        /// <summary>
        /// #FileName# again, this time in quotes.
        /// </summary>
        public string Settings_Restore_Invalid = "The restored file '#FileName#' is corrupted, not compatible, or not a valid file.";
        /// <summary>
        /// System error and completion messages.
        /// </summary>
        public string Settings_Restore_SystemError = "There was a System Error restoring your file(s).";
        public string Settings_Restore_Complete = "Your Restore is Complete.";
        /// <summary>
        /// Restoring settings needs the App to close.
        /// </summary>
        public string Settings_Restore_CloseApp = "Restoring App Settings requires the App to close. You can re-open the App after it's been closed.";
        /// <summary>
        /// System title, then read-only counters that update when tapped.
        /// </summary>
        public string Settings_SystemTitle = "System Settings";
        public string Settings_RequestedPGNs = "Requested PGNs";
        public string Settings_RequestedPGNsText = "The number of PGNs currently being requested. Tap to update.";
        public string Settings_AdapterMemory = "Adapter Memory";
        public string Settings_AdapterMemoryText = "The Adapter memory currently being used. Tap to update.";
        /// <summary>
        /// Change App label, help, pickers and result; the result says a restart completes it.
        /// </summary>
        public string Settings_ChangeApp = "Change the App";
        public string Settings_ChangeAppText = "Change the FennoVan Application. The change will take affect when you restart the App. Your App Data will not be affected.";
        public string Settings_ChangeAppSelect = "Select the FennoVan Application";
        public string Settings_ChangeAppSelectApp = "Select an App";
        public string Settings_ChangeAppComplete = "The FennoVan Application has been changed.\n\nThe App needs to be restarted to complete the change.";
        /// <summary>
        /// 11-bit and 29-bit are the standard and extended CAN identifier lengths; 500K and 250K
        /// are bus speeds in bits per second.
        /// </summary>
        public string Settings_OBD2CANSetting = "OBD-II CAN Bus Settings";
        public string Settings_OBD2CANSettingText = "Change the OBD-II CAN Bus settings.";
        public string Settings_OBD2CANSettingSelect = "Select the CAN Bus setting";
        public string Settings_OBD2CANSettingSelectSetting = "Select a Setting";
        public string Settings_OBD2CANSettingNoEID500K = "Standard (11 bit) 500K (Default)";
        public string Settings_OBD2CANSettingNoEID250K = "Standard (11 bit) 250K";
        public string Settings_OBD2CANSettingEID500K = "Extended (29 bit) 500K";
        public string Settings_OBD2CANSettingEID250K = "Extended (29 bit) 250K";
        /// <summary>
        /// A yes/no question with an ECM fault warning.
        /// </summary>
        public string Settings_OBD2CANSettingWarning = "Warning! Selecting the incorrect setting could cause ECM faults.\n\nAre you sure you want to change the setting?";
        /// <summary>
        /// J1708 filtering, port and odometer options.
        /// </summary>
        public string Settings_IgnoreJ1708Filtering = "Ignore J1708 Data Filtering";
        public string Settings_IgnoreJ1708FilteringText = "Do not filter out erratic and invalid data from the J1708 data bus.";
        public string Settings_J1708KeepPortOpen = "Keep J1708 Port Open";
        public string Settings_J1708KeepPortOpenText = "Keep the Adapter's J1708 port open at all times, even when the App is not connected. This is required for certain OEM's that will raise a fault if the port is not open.";
        public string Settings_RequestJ1708Odometer = "Request J1708 Odometer";
        public string Settings_RequestJ1708OdometerText = "Force requesting odometer readings from the J1708 data bus instead of waiting for it. Some older ECMs were not programmed correctly and require requesting odometer data.";
        /// <summary>
        /// Prefers J1939 over J1708 when both supply data.
        /// </summary>
        public string Settings_OptimizeDataRetrieval = "Optimize Data Retrieval";
        public string Settings_OptimizeDataRetrievalText = "Optimize the retrieval of J1939 and J1708 data by ignoring J1708 data when J1939 data is available. Turn this off if J1708 data is more accurate than J1939 data.";
        /// <summary>
        /// RTS sending mode.
        /// </summary>
        public string Settings_SendAllPackets = "Send All RTS Data At Once";
        public string Settings_SendAllPacketsText = "Instruct the Adapter to send all RTS data packets at one time instead of in a conversational mode. VIN, Make, Model, and other component information use RTS data packets.";
        /// <summary>
        /// Bus speed forces.
        /// </summary>
        public string Settings_Force500KBus = "Force 500K CAN Bus";
        public string Settings_Force500KBusText = "Force the Adapter to communicate with the ECMs using the 500K data bus. This will be set if the Adapter is already communicating on the 500K bus.";
        public string Settings_Force1MBus = "Force 1M CAN Bus";
        public string Settings_Force1MBusText = "Force the Adapter to communicate with the ECMs using the 1M data bus. This will be set if the Adapter is already communicating on the 1M bus.";
        /// <summary>
        /// Filtering and notifications; both say change only on instruction.
        /// </summary>
        public string Settings_IgnoreCANFiltering = "Ignore CAN Filtering";
        public string Settings_IgnoreCANFilteringText = "Instruct the Adapter to process all PGNs or OBD2 PIDs. This could negatively affect Adapter performance. Change this only with instructions from FennoVan Support.";
        public string Settings_Notifications = "Adapter Notifications";
        public string Settings_NotificationsText = "Instruct the Adapter to send system notificatons to FennoVan Support. Change this only with instructions from FennoVan Support.";
        /// <summary>
        /// Firmware send interval; its Max text rejects large values.
        /// </summary>
        public string Settings_SendDataInterval = "Adapter Send Data Interval";
        /// <summary>
        /// The default of 0 ms means no added delay between sends.
        /// </summary>
        public string Settings_SendDataIntervalText = "Set the Adapter firmware's data sending interval (in milliseconds). The default is 0 milliseconds (1000 = 1 sec). Change this only with instructions from FennoVan Support.";
        public string Settings_SendDataIntervalMax = "Send Data Interval is too large.";
        /// <summary>
        /// Firmware queue size; the default of 100 is stated in the text.
        /// </summary>
        public string Settings_SendBufferSize = "Adapter Send Data Queue Size";
        public string Settings_SendBufferSizeText = "Set the Adapter firmware's queue size for sending packets to the App. The default is 100. Change this only with instructions from FennoVan Support.";
        /// <summary>
        /// Firmware connect and disconnect timeouts with their defaults stated.
        /// </summary>
        public string Settings_AdapterConnectionTimeout = "Adapter Connection Timeout";
        public string Settings_AdapterConnectionTimeoutText = "Set the Adapter firmware's connection timeout. The default is 20 seconds. Change this only with instructions from FennoVan Support.";
        public string Settings_AdapterDisconnectionTimeout = "Adapter Disconnection Timeout";
        public string Settings_AdapterDisconnectionTimeoutText = "Set the Adapter firmware's disconnection timeout. The default is 10 seconds. Change this only with instructions from FennoVan Support.";
        /// <summary>
        /// J1708 bus timeout label and help; the Edit text fills the bounds.
        /// </summary>
        public string Settings_J1708BusTimeout = "Adapter J1708 Bus Timeout";
        public string Settings_J1708BusTimeoutText = "Set the Adapter firmware's J1708 data timeout (in seconds) for detecting bus availability. The default is 2.5 seconds. Change this only with instructions from FennoVan Support.";
        /// <summary>
        /// #J1708BusTimeoutMin# and #J1708BusTimeoutMax# are filled with the bounds around the 2.5
        /// second default.
        /// </summary>
        public string Settings_J1708BusTimeoutEdit = "Bus Timeout must be between #J1708BusTimeoutMin# and #J1708BusTimeoutMax# seconds.";
        /// <summary>
        /// J1708 buffer and idle time.
        /// </summary>
        public string Settings_J1708BufferSize = "Adapter J1708 Input Buffer Size";
        public string Settings_J1708BufferSizeText = "Set the Adapter firmware's J1708 data input buffer size (number of input packets). The default is 1024. Change this only with instructions from FennoVan Support.";
        public string Settings_J1708IdleTime = "Adapter J1708 Bus Idle Time";
        public string Settings_J1708IdleTimeText = "Set the Adapter's J1708 data bus idle time value (in milliseconds). The default is 10.4 ms. Change this only with instructions from FennoVan Support.";
        /// <summary>
        /// App buffer sizes; #DataQueuesMax# is the default.
        /// </summary>
        public string Settings_DataQueues = "Adapter Data Buffer Sizes";
        public string Settings_DataQueuesText = "Set the App's data buffer sizes for retrieving and sending data to and from the Adapter. The default is #DataQueuesMax#. See the Getting Started document's 'The Adapter Data Buffers' section (in the About page) for more information.";
        /// <summary>
        /// The three buffer labels.
        /// </summary>
        public string Settings_PacketQueueMax = "Bluetooth Input Packet Buffer Size";
        public string Settings_MessageQueueMax = "Adapter Message Buffer Size";
        public string Settings_SendQueueMax = "Bluetooth Send Data Buffer Size";
        /// <summary>
        /// Key-detect PGN, its help and its error.
        /// </summary>
        public string Settings_CANAvailablePGN = "Key On/Off PGN";
        public string Settings_CANAvailablePGNText = "Set the PGN that detects if the ignition key is on or off. The PGN must be from the Engine ECM. Change this only with instructions from FennoVan Support.";
        public string Settings_CANAvailablePGNError = "Value must be a valid J1939 PGN.";
        /// <summary>
        /// OBD-II key-detect PID, its help and its error.
        /// </summary>
        public string Settings_OBDAvailablePID = "Key On/Off OBD-II PID";
        public string Settings_OBDAvailablePIDText = "Set the OBD-II PID that detects if the ignition key is on or off. The PGN must be from the Engine ECM. Change this only with instructions from FennoVan Support.";
        public string Settings_OBDAvailablePIDError = "Value must be a valid OBD-OO PID number.";
        /// <summary>
        /// Timeouts with #EmailTimeout#, #NetworkTimeout# and #DatabaseTimeout# defaults; each
        /// warns the App pauses while waiting.
        /// </summary>
        public string Settings_EmailTimeout = "Email Timeout";
        public string Settings_EmailTimeoutText = "Set the timeout for sending an email (in seconds). Be careful with this value as it will pause the App while waiting. The default is #EmailTimeout# secs.";
        public string Settings_NetworkTimeout = "Network Timeout";
        public string Settings_NetworkTimeoutText = "Set the timeout for detercting the Network (in seconds) at App startup. Be careful with this value as it will pause the App while waiting. The default is #NetworkTimeout# secs.";
        public string Settings_DatabaseTimeout = "Database Timeout";
        public string Settings_DatabaseTimeoutText = "Set the timeout for connecting to the Database (in seconds) at App startup. Be careful with this value as it will pause the App while waiting. The default is #DatabaseTimeout# secs.";
        /// <summary>
        /// Daily event log sending.
        /// </summary>
        public string Settings_AutoSendEventLog = "Auto Send the Event Log";
        public string Settings_AutoSendEventLogText = "Auto send the Event Log to FennoVan Support. This will send the Event Log to FennoVan Support every day. This should only be set at the direction of FennoVan Support.";
        /// <summary>
        /// Record and playback; the help states the connect and disconnect rules.
        /// </summary>
        public string Settings_RecordData = "Record ECM Data";
        public string Settings_RecordDataText = "Start and stop ECM data recording and playback. You must be connected to the Adapter to start recording. Data will be recorded only while the ignition is on. While recording, there will be no data sent to the App pages or dash. For playing back your recording you must be disconnected from the Adapter. Note, this is only available for J1939 data connections.";
        /// <summary>
        /// Button words New Recording, Record and Playback.
        /// </summary>
        public string Settings_NewRecordingText = "New Recording";
        public string Settings_StartRecordingText = "Record";
        public string Settings_StartPlaybackText = "Playback";
        /// <summary>
        /// Recording statuses and results.
        /// </summary>
        public string Settings_RecordingData = "Recording ECM Data...";
        public string Settings_RecordingStarted = "Recording started";
        public string Settings_RecordingNoData = "Recording ended with no data recorded.";
        /// <summary>
        /// #RecordingSize# is filled with the size in KB.
        /// </summary>
        public string Settings_RecordingStopped = "Recording ended. File size is #RecordingSize# KB.";
        /// <summary>
        /// Recording failures.
        /// </summary>
        public string Settings_RecordingFailed = "Recording ECM Data failed. Please try again.";
        public string Settings_RecordingStartFailed = "Start Recording failed. Please try again.";
        public string Settings_RecordingStopFailed = "Stop Recording failed. Please try again.";
        /// <summary>
        /// Playback statuses.
        /// </summary>
        public string Settings_PlayingBackData = "Playing back ECM Data...";
        public string Settings_PlaybackStarted = "Playback recording started";
        public string Settings_PlaybackStopped = "Playback recording has ended";
        public string Settings_PlaybackRestarted = "Playback restarting from the beginning";
        /// <summary>
        /// Playback failures.
        /// </summary>
        public string Settings_PlaybackFailed = "Playback ECM Data failed. Please try again";
        public string Settings_PlaybackStartFailed = "Start Playback failed. Please try again.";
        public string Settings_PlaybackStopFailed = "Stop Playback failed. Please try again.";
        /// <summary>
        /// Share and Import buttons.
        /// </summary>
        public string Settings_ShareRecording = "Share";
        public string Settings_ImportRecording = "Import";
        /// <summary>
        /// Share dialog texts.
        /// </summary>
        public string Settings_ShareTitle = "Share Data Recording";
        public string Settings_ShareEmailSubject = "FennoVan Apps ECM Data Recording";
        public string Settings_ShareEmailBody = "Attached is your ECM Data Recording file. You can share this file with others.";
        public string Settings_ShareNoFile = "There is not a data recording for export.";
        public string Settings_ShareSending = "Sending your data recording";
        public string Settings_ShareSent = "Your data recording has been emailed to you. You can share it with others.";
        /// <summary>
        /// Import dialog texts, with a replace warning.
        /// </summary>
        public string Settings_ImportTitle = "Import Data Recording";
        public string Settings_ImportCanceled = "You canceled the recording import.";
        public string Settings_ImportBrowseError = "Unable to browse for the recording file.";
        public string Settings_ImportFailed = "The recording failed to import.";
        public string Settings_ImportFileError = "Invalid data recording file.";
        public string Settings_ImportWarning = "Importing a recording will replace your existing recording. Are you sure you want to do this?";
        public string Settings_ImportSuccess = "The data recording has been imported. You can now play it back.";
        /// <summary>
        /// Flash firmware label, help and question.
        /// </summary>
        public string Settings_FlashFirmware = "Flash Firmware";
        public string Settings_FlashFirmwareText = "Flash the Adapter's firmware.";
        public string Settings_FlashFirmwareAlert = "The Adapter will disconnect from the App and then perform a reset.\n\nAre you sure you want to flash the firmware?";

        /// <summary>
        /// Assembly test and its password prompt.
        /// </summary>
        public string Settings_AssemblyTest = "Assembly Test";
        public string Settings_AssemblyTestText = "Test the App and Adapter during manufacturing assembly.";
        public string Settings_AssemblyTestPassword = "Please enter the Assembly Test password";
        /// <summary>
        /// Advanced section labels.
        /// </summary>
        public string Settings_AdvancedFunctions = "Advanced Functions";
        public string Settings_AdvancedFunctionsText = "Access to advanced functions. This should only be used at the direction of FennoVan Support.";
        public string Settings_AdvancedTitle = "Advanced Functions";
        /// <summary>
        /// Field labels of the advanced monitor.
        /// </summary>
        public string Settings_AdvancedMonitor = "Monitor";
        public string Settings_AdvancedJ1939 = "J1939 PGN";
        public string Settings_AdvancedJ1708 = "J1708 PID";
        public string Settings_AdvancedPGN = "PGN/PID";
        public string Settings_AdvancedSource = "Source";
        public string Settings_AdvancedInterval = "Interval";
        public string Settings_AdvancedSendPGNData = "Send Data";
        public string Settings_AdvancedRequest = "Request";
        public string Settings_AdvancedMultiPacket = "Multi-Packet";
        public string Settings_AdvancedPGNSource = "Source";
        public string Settings_AdvancedPGNData = "Return Data";
        /// <summary>
        /// Advanced buttons.
        /// </summary>
        public string Settings_AdvancedMonitorButton = "Monitor PGN/PID";
        public string Settings_AdvancedStopMonitorButton = "Stop Monitoring";
        public string Settings_AdvancedSendButton = "Send PGN";
        /// <summary>
        /// Advanced edit errors; the data one is 8 hex bytes.
        /// </summary>
        public string Settings_AdvancedInvalidPGN = "Invalid PGN/PID";
        /// <summary>
        /// Eight hex bytes is 16 hex digits, e.g. FF00FF00FF00FF00.
        /// </summary>
        public string Settings_AdvancedInvalidData = "PGN Data must be 8 hex bytes";
        /// <summary>
        /// Waiting and key-off messages.
        /// </summary>
        public string Settings_AdvancedWaiting = "Waiting for data...";
        public string Settings_AdvancedKeyOff = "You must be connected to the Adapter with the ignition key on before monitoring or sending data.";
        /// <summary>
        /// #Vehicle# is filled per edition, e.g. "...could damage your Truck."
        /// </summary>
        public string Settings_AdvancedWarning = "Warning - Sending incorrect PGN data to an ECM could damage your #Vehicle#. You do so at your own risk and FennoVan LLC takes no responsibility.";

        ////////////////////////////////////////////////////
        //
        // Status and Alerts
        //
        //
        public string Status_CheckingBluetooth = "Checking Bluetooth...";
        public string Status_Discovering = "Discovering...";
        public string Status_Discovered = "Discovered...";
        public string Status_Connecting = "Connecting...";
        public string Status_Connected = "Connected...";
        public string Status_Reconnecting = "Reconnecting...";
        public string Status_Authenticating = "Authenticating...";
        public string Status_Authenticated = "Authenticated...";
        /// <summary>
        /// End states without dots: not authenticated, data retrieved, disconnected, not connected,
        /// timed out and others.
        /// </summary>
        public string Status_NotAuthenticated = "Not Authenticated";
        public string Status_RetrievingData = "Retrieving Data...";
        public string Status_RetrievedData = "Data Retrieved";
        public string Status_Disconnecting = "Disconnecting...";
        public string Status_Disconnected = "Disconnected";
        public string Status_NotConnected = "Not Connected";
        public string Status_TimedOut = "Timed Out";
        public string Status_LostBluetooth = "Lost Bluetooth";
        public string Status_BluetoothTurnedOff = "Bluetooth Turned Off";
        public string Status_IncompatibleAdapter = "Incompatible Adapter";
        public string Status_InvalidAdapterVersion = "Invalid Adapter Version";
        public string Status_SavingData = "Saving Adapter Data...";
        /// <summary>
        /// A yes/no reconnect question.
        /// </summary>
        public string Status_Reconnect = "The App is no longer connected to the Adapter.\n\nDo you want to try to reconnect the Adapter?";
        /// <summary>
        /// iOS asks the user to bring the App to the foreground.
        /// </summary>
        public string Alert_ReconnectIOS = "Lost connection to the Adapter. Bring the App back into the foreground to reconnect to the Adapter.";
        /// <summary>
        /// Short loss messages.
        /// </summary>
        public string Alert_LostConnection = "Lost connection to the Adapter";
        public string Alert_LostBluetooth = "Lost Bluetooth connection";
        public string Alert_LostBluetoothIOS = "Lost the Bluetooth connection. Bring the App back into the foreground to see the reason.";
        /// <summary>
        /// Timeout message and connection title.
        /// </summary>
        public string Alert_ConnectionTimedOut = "The Adapter connection timed out";
        public string Alert_ConnectionTitle = "Adapter Connection";
        /// <summary>
        /// Alert_NoAdapterRecycle1 or Alert_NoAdapterRecycle2 can follow this alert; both start
        /// with blank lines and fill #RecycleAttempt# or #RecycleBluetooth# with setting names.
        /// </summary>
        public string Alert_NoAdapter = "Cannot find or connect to the Adapter. Ensure that it is plugged into your #Vehicle# and is blinking Blue.\n\nCheck your App Setting '#DiscoveryTimeout#' to ensure that it is set high enough.";
        public string Alert_NoAdapterRecycle1 = "\n\nIf the Adapter is blinking blue, try setting the App Settings '#RecycleAttempt#' to it's default value.";
        public string Alert_NoAdapterRecycle2 = "\n\nIf the Adapter is blinking blue and the connection consistently fails after a successful connection, try setting the App Settings/'#RecycleBluetooth#' on.";
        /// <summary>
        /// #ConnectionTimeout# names the setting to raise.
        /// </summary>
        public string Alert_AppTimedOut = "The App timed out attempting to connect to the Adapter. Check your App Settings '#ConnectionTimeout#' to ensure that it is set high enough.";
        /// <summary>
        /// Adapter-side timeout and not-responding advice.
        /// </summary>
        public string Alert_AdapterTimedOut = "The Adapter timed out attempting to connect to the App.";
        public string Alert_AdapterNotResponding = "The Adapter is not responding. Wait for it to blink Blue, or try unplugging and plugging it back in.";
        /// <summary>
        /// Starts with a blank line; added for classic Bluetooth adapters.
        /// </summary>
        public string Alert_BT2NotPaired = "\n\nYour Adapter may not be paired. Please check and manually pair FennoVan from your device's Bluetooth settings.";
        /// <summary>
        /// A yes/no question on finding a different adapter.
        /// </summary>
        public string Alert_DifferentAdapter = "Another Adapter was discovered that is not the same as your previous Adapter.\n\nDo you want to connect to this Adapter?";
        /// <summary>
        /// Incompatible adapter with an upgrade link.
        /// </summary>
        public string Alert_IncompatibleAdapter = "Your Adapter is not compatible with this version of the App.\n\nYou can order the update and send in your Adapter from the following link.\n\n\nHardware/Firmware Upgrade https://vendor.example/store/update-the-adapter-firmware";
        /// <summary>
        /// Registration title and the unregistered notice.
        /// </summary>
        public string Alert_AdapterRegistrationTitle = "Adapter Registration";
        public string Alert_UnRegisteredAdapter = "Your Adapter is not registered.\n\nYou can register your Adapter in the App's Settings page or contact FennoVan Support (support@vendor.example) for help with registration.\n\nNote, you need an Internet and Database connection to register your Adapter.\n\nSee the Getting Started document's Adapter Registration section for more information.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document\n\nNote, if you are exploring the App before purchasing an Adapter you can ignore this warning.";
        /// <summary>
        /// Authentication, invalid and corrupted adapter messages.
        /// </summary>
        public string Alert_NotAuthenticated = "You are not authorized to access this Adapter. Check for the correct Adapter or your Security settings.";
        public string Alert_InvalidAdapter = "Your Adapter has been flagged as an Invalid Adapter.";
        public string Alert_InvalidAdapterVersion = "Your Adapter's data is corrupted. Try connecting again or try performing a Factory Reset on the Adapter.";
        /// <summary>
        /// Leading space and lowercase because it follows Alert_TurnBluetoothOffOnTry or
        /// Alert_TurnBluetoothOffOnTryAlso, e.g. "\n\nTry" + " turning Bluetooth off then back
        /// on...".
        /// </summary>
        public string Alert_TurnBluetoothOffOn = " turning Bluetooth off then back on and wait a few seconds or power cycle your mobile device.";
        public string Alert_TurnBluetoothOffOnTry = "\n\nTry";
        public string Alert_TurnBluetoothOffOnTryAlso = "\n\nYou can also try";
        /// <summary>
        /// iOS wait message.
        /// </summary>
        public string Alert_BluetoothUnknownIOS = "Waiting for Bluetooth Authorization";
        /// <summary>
        /// Ends with a blank line so the iOS, Android or Windows instruction can follow.
        /// </summary>
        public string Alert_BluetoothNotAllowed = "The App is not authorized to use Bluetooth.\n\n";
        /// <summary>
        /// Platform instructions that follow Alert_BluetoothNotAllowed.
        /// </summary>
        public string Alert_BluetoothNotAllowedIOS = "You must allow FennoVan Apps access to Bluetooth in iOS Settings.";
        public string Alert_BluetoothNotAllowedAndroid = "You must turn on Bluetooth in Android Settings.";
        public string Alert_BluetoothNotAllowedUWP = "The Radio option in Windows Settings/Apps/Apps & Features/FennoVan Apps/Advanced Options/ must be set On. If there is no Radio option, then Bluetooth is not supported.";
        /// <summary>
        /// Bluetooth in use, or not turned on.
        /// </summary>
        public string Alert_BluetoothInUse = "Bluetooth is in use by another App. You must close that App to connect to the Adapter.";
        public string Alert_BluetoothNotOn = "Unable to turn Bluetooth on. Check your Bluetooth settings and manually turn Bluetooth on.";
        /// <summary>
        /// Platform versions of the not-on message.
        /// </summary>
        public string Alert_BluetoothNotOnIOS = "Bluetooth is not on. You must turn on Bluetooth to connect to the Adapter.";
        public string Alert_BluetoothNotOnAndroid = "Bluetooth is not on. You need to respond to the request to turn Bluetooth on.\n\nIf there is no request, then you need to manually turn Bluetooth on.";
        /// <summary>
        /// Unavailable, turned off and unknown states.
        /// </summary>
        public string Alert_BluetoothNotAvailable = "Bluetooth is not available on your device.";
        public string Alert_BluetoothTurnedOff = "Your Bluetooth was turned off and the Adapter is disconnecting.\n\nCheck your device's Bluetooth settings and try to determine why it was turned off.";
        public string Alert_BluetoothUnknown = "Unknown Bluetooth state. Check your Bluetooth settings.";
        /// <summary>
        /// A blank-line paragraph appended to Bluetooth permission alerts.
        /// </summary>
        public string Alert_BluetoothPermissions = "\n\nSee the Getting Started document's App Permissions section from the link below for more information.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// Bluetooth lost, with Alert_BluetoothLostSignal appended.
        /// </summary>
        public string Alert_BluetoothLost = "Your Bluetooth connection was lost and the App was unable to reconnect the Adapter.\n\nCheck for anything that could disrupt the Bluetooth signal between the Adapter and your mobile device including power to your Adapter.\n\nYou can try turning Bluetooth off then back on and wait a few seconds or power cycle your mobile device.";
        /// <summary>
        /// Appended to Alert_BluetoothLost as extra paragraphs.
        /// </summary>
        public string Alert_BluetoothLostSignal = "\n\nAlso, check your Bluetooth signal strength (App Settings '#SignalStrength#') to ensure you have a good signal.\n\nAnd see the Getting Started document's '#SignalStrength#' section from the link below.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// Alert_DataReconnection1 is the first sentence and Alert_DataReconnection2 adds the
        /// advice paragraph.
        /// </summary>
        public string Alert_DataReconnection1 = "Too many data retrieval errors have occurred.";
        public string Alert_DataReconnection2 = "\n\nYou should check your Bluetooth connection and App Settings.";
        /// <summary>
        /// Alert button words. Got It and Remind Me Again pair on hideable alerts, per
        /// Settings_ResetAlertsText.
        /// </summary>
        public string Alert_OK = "OK";
        public string Alert_Cancel = "Cancel";
        public string Alert_Yes = "Yes";
        public string Alert_No = "No";
        public string Alert_Later = "Later";
        public string Alert_GotIt = "Got It";
        public string Alert_RemindMe = "Remind Me Again";
        /// <summary>
        /// Result words.
        /// </summary>
        public string Alert_TimedOut = "Timed Out";
        public string Alert_Cancelled = "Cancelled";
        /// <summary>
        /// Key status words.
        /// </summary>
        public string Alert_KeyIsOn = "Key is On";
        public string Alert_KeyIsOff = "Key is Off";
        /// <summary>
        /// Leading space so it can follow a status, e.g. "Trip Paused".
        /// </summary>
        public string Alert_Paused = " Paused";
        /// <summary>
        /// Trailing space for the bulletin number, e.g. "App Bulletin No. 12".
        /// </summary>
        public string Alert_Bulletin = "App Bulletin No. ";
        /// <summary>
        /// #AlertTimeout# is filled with seconds and the text starts with a blank line so it sits
        /// under the alert body.
        /// </summary>
        public string Alert_Timeout = "\n\nThis alert will be shown for #AlertTimeout# seconds.";
        /// <summary>
        /// Reload notice that dismisses itself.
        /// </summary>
        public string Alert_PageRefresh = "This page is being reloaded, please wait...\n\nThis alert will automatically be dismissed when the page loads.";
        /// <summary>
        /// Fuel and DEF capacity notices; #FuelTanks# appears in the path.
        /// </summary>
        public string Alert_FuelTankNotice = "Fuel Remaining and Distance Remaining require Fuel Tank Capacities.\n\nPlease update the capacity of your fuel tanks in Settings/#FuelTanks#.";
        public string Alert_DefTankNotice = "Def Remaining and Distance Remaining require Def Tank Capacities.\n\nPlease update the capacity of your Def tanks in Settings/#FuelTanks#.";
        /// <summary>
        /// Trip-in-progress note.
        /// </summary>
        public string Alert_TripWarning = "A current trip is in progress, only trip data will be shown";
        /// <summary>
        /// TPMS mismatch.
        /// </summary>
        public string Alert_TPMSConfiguration = "The App's TPMS configuration does not match the physical TPMS System. Please check your TPMS configuration.";
        /// <summary>
        /// Title of the battery warning, whose body comes from Alert_BatteryWarning1 onward.
        /// </summary>
        public string Alert_BatteryWarningTitle = "Adapter Power Warning";
        /// <summary>
        /// Ends without a period because Alert_BatteryWarningMH (motorhome edition) begins with "
        /// such as..." to finish the sentence; Alert_BatteryWarning2 starts with blank lines and
        /// follows either way.
        /// </summary>
        public string Alert_BatteryWarning1 = "Warning! - Your Adapter is for 12v #Vehicle#s only. If the power from your diagnostic port is not 12-14v, do not plug in the Adapter.\n\nWarning! - Your Adapter is powered directly by your #Vehicle#'s batteries. If any maintenance is going to be performed that affects the batteries you must unplug the Adapter first.\n\nThis includes disconnecting and reconnecting the battery cables and jumping the batteries from another source";
        public string Alert_BatteryWarningMH = " such as another vehicle, your house or your garage.\n\nIf you're going to put your Motorhome in storage, you must unplug the Adapter before disconnecting the batteries and plug it back in after the batteries are reconnected.";
        public string Alert_BatteryWarning2 = "\n\nNote, if the Adapter is powered from your ignition switch, or you have a clean battery disconnect switch with guaranteed no power spikes, then you can ignore this warning and leave the Adapter plugged in. However be careful that you don't turn your ignition switch off when the Adapter is writing to it's memory (LEDs solid red).\n\nSee the Getting Started document's Power and Battery Warning sections (in the About page or the link below) for more information on protecting your Adapter.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// #ConnectJ1708# names the J1708 setting, in quotes.
        /// </summary>
        public string Alert_J1708NotSetNotice = "The Adapter is Not set to receive J1708 data.\n\nIf you have an older #Vehicle# (2004 or older) or you are not receiving all the data you think you should be getting then try turning on '#ConnectJ1708#' in the Settings page. But if you do not need J1708, make sure you turn it off.\n\nSee the Getting Started document's 'J1708 Data Bus' section (in the About page or the link below) for more information on J1708.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// App closing title and notice.
        /// </summary>
        public string Alert_AppClosingTitle = "App Closing";
        public string Alert_AppClosingNotice = "The App will now properly close itself.";
        /// <summary>
        /// Improper close warning; names the Home page Close button.
        /// </summary>
        public string Alert_AppNotClosed = "The App was not closed properly. You risk losing saved data if you do not use the Home page Close button.";
        /// <summary>
        /// Location Services title.
        /// </summary>
        public string Alert_LocationServices = "Location Services";
        /// <summary>
        /// #Reason# is filled with one of the Alert_GPSReason texts, e.g. "...because GPS is not
        /// Started."; Alert_LocationServicesCheck, Alert_LocationServicesNotEnabled and
        /// Alert_LocationServicesNotAuthorized add advice paragraphs.
        /// </summary>
        public string Alert_LocationServicesNA = "Unable to connect to Location Services because #Reason#.";
        public string Alert_LocationServicesCheck = "\n\nCheck your device's Location Services and/or GPS settings.";
        public string Alert_LocationServicesNotEnabled = "\n\nYou need to enable Location Services.";
        public string Alert_LocationServicesNotAuthorized = "\n\nYou need to allow FennoVan Apps access to Location Services.";
        /// <summary>
        /// Leading space before the blank line; appended to Alert_LocationServicesNotEnabled.
        /// </summary>
        public string Alert_LocationServicesNotEnabledDevice = " \n\nThis is located under Android Settings / Location.";
        /// <summary>
        /// A settings path with no leading blank line, unlike the NotEnabled one.
        /// </summary>
        public string Alert_LocationServicesNotAuthorizedDevice = "Android Settings / Location / App permissions / FennoVan Apps.";
        /// <summary>
        /// GPS title and a required notice.
        /// </summary>
        public string Alert_GPSPosition = "GPS Position";
        public string Alert_GPSRequired = "GPS is required. Check your device's Location Services and/or GPS settings, and the App's '#UseGPS#' setting.";
        /// <summary>
        /// Availability title.
        /// </summary>
        public string Alert_GPSAvailability = "GPS Availability";
        /// <summary>
        /// The first falls back to network location; the second has no location at all.
        /// </summary>
        public string Alert_GPSNotAvailable = "GPS is not available or your device cannot retrieve GPS data.\n\nGPS Speed, Heading and Elevation cannot be retrieved.\n\nAnd Location will be retrieved from your network connection.";
        public string Alert_GPSLocationNA = "GPS is not available, or your device cannot retrieve GPS data.\n\nGPS Speed, Heading, Elevation, and Location cannot be retrieved.";
        /// <summary>
        /// The GPS setting is off, named by #UseGPS#.
        /// </summary>
        public string Alert_GPSIgnoreLocation = "The App Settings '#UseGPS#' is set off.\n\nGPS Speed, Heading, Elevation, and Location will not be retrieved.";
        /// <summary>
        /// Begins with a blank line; appended when the App turns the GPS setting off itself.
        /// </summary>
        public string Alert_GPSTurnedOff = "\n\nThe App Settings '#UseGPS#' has been turned off.";
        /// <summary>
        /// Capitalised short clauses that fill #Reason#, e.g. "...because Too many GPS Errors."
        /// </summary>
        public string Alert_GPSReasonMaxErrors = "Too many GPS Errors";
        public string Alert_GPSReasonNotStarted = "GPS is not Started";
        public string Alert_GPSReasonNotSupported = "GPS is not Supported";
        public string Alert_GPSReasonNotEnabled = "Location Services is not Enabled";
        public string Alert_GPSReasonNotAvailable = "GPS is not Available";
        public string Alert_GPSReasonNotAuthorized = "Location Services is not Authorized";
        public string Alert_GPSReasonIsMockLocation = "GPS is using a Mock Location";
        public string Alert_GPSReasonException = "GPS encountered a System Error";
        public string Alert_GPSReasonUnknown = "GPS encountered an Unknown Error";
        /// <summary>
        /// Ends with a space so Alert_CompassNotAvailableGPS or Alert_CompassNotAvailableNoGPS
        /// follows in the same paragraph.
        /// </summary>
        public string Alert_CompassNotAvailable = "Your device's internal compass is not available. ";
        /// <summary>
        /// The two endings for Alert_CompassNotAvailable.
        /// </summary>
        public string Alert_CompassNotAvailableGPS = "The Compass gauges will use the GPS heading.";
        public string Alert_CompassNotAvailableNoGPS = "GPS is also not available. Please remove any Compass gauges.";
        /// <summary>
        /// Internet title and statuses.
        /// </summary>
        public string Alert_InternetConnection = "Internet Connection";
        public string Alert_InternetNotAvailable = "There is no Internet connection. Some App features will not be available.\n\nYou can adjust the sensitivity of detecting the Internet with the Settings/System/Network Timeout option.";
        /// <summary>
        /// Required notice.
        /// </summary>
        public string Alert_InternetRequired = "An Internet connection is required. Please check your network connection.";
        /// <summary>
        /// Change-of-state messages.
        /// </summary>
        public string Alert_InternetNowAvailable = "The Internet is now available";
        public string Alert_InternetNoLongerAvailable = "The Internet is no longer available";
        /// <summary>
        /// Database title and unavailable notice.
        /// </summary>
        public string Alert_DatabaseAccess = "Database Access";
        public string Alert_DatabaseNotAvailable = "The FennoVan database is not available. You will lose access to some App features.\n\nIf your Internet connection is slow, try increasing the App System Settings '#NetworkTimeout#'.";
        /// <summary>
        /// Page loading messages.
        /// </summary>
        public string Alert_LoadingPage = "Loading page. Please wait...";
        public string Alert_ReloadingPage = "Reloading page. Please wait...";
        /// <summary>
        /// Waiting for data.
        /// </summary>
        public string Alert_DataWaiting = "Waiting for Adapter data...";
        /// <summary>
        /// Three no-connection states: demo data, no data, and last connected data.
        /// </summary>
        public string Alert_DemoWarning = "Demo Mode is on, only showing Demo data";
        public string Alert_NoDemoWarning = "Not connected, not showing any data";
        public string Alert_StaticWarning = "Not connected, showing last page connected data";
        /// <summary>
        /// #ShowDemo# is filled with the Demo Mode setting's name.
        /// </summary>
        public string Alert_DemoModeOn = "Demo Mode is turned on and will be turned off for connecting to the Adapter. This is so you don't get confused with seeing Demo data after disconnecting from the Adapter.\n\nYou can turn Demo Mode back on after disconnecting from the Adapter with the App Settings '#ShowDemo#'.";
        /// <summary>
        /// Bulletin retrieval.
        /// </summary>
        public string Alert_RetrievingBulletins = "Retrieving Bulletins...";
        /// <summary>
        /// Fillers for #DayNight#.
        /// </summary>
        public string Alert_NightModeDay = "Day";
        public string Alert_NightModeNight = "Night";
        /// <summary>
        /// #DayNight# is filled with Alert_NightModeDay or Alert_NightModeNight.
        /// </summary>
        public string Alert_NightModeChange = "Changing to #DayNight#, please wait...";
        /// <summary>
        /// Like the fault and vehicle-info options, this raises the minimum interval to 300 if it
        /// is lower.
        /// </summary>
        public string Alert_500KBus = "The Adapter is using your ECM's 500K or 1M Databus which places a strain on the Bluetooth data traffic. The #MinimumInterval# will be set to 300 if not already set.";
        public string Alert_SeeGettingStarted = "\n\nSee the Getting Started document's Troubleshooting section (in the About page or the link below) for more information.\\n\\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// Ends with a blank line so Alert_NewSWVersionUpdates can follow as the question;
        /// #AppVersion# is the new version number.
        /// </summary>
        public string Alert_NewSWVersion = "There is a new version of the FennoVan Apps (#AppVersion#).\n\n";
        /// <summary>
        /// New App version title and question.
        /// </summary>
        public string Alert_NewSWVersionTitle = "New App Version";
        public string Alert_NewSWVersionUpdates = "Do you want to view the updated changes. This is recommended before installing the new version.";
        /// <summary>
        /// Hardware version with #AdapterHardware# and an upgrade link.
        /// </summary>
        public string Alert_NewHWVersion = "There is an upgrade to the Adapter Hardware (#AdapterHardware#).\n\nYou can order the update and send in your Adapter from the following link.\n\n\nHardware/Firmware Upgrade https://vendor.example/store/update-the-adapter-firmware";
        public string Alert_NewHWVersionTitle = "New Adapter Hardware Version";
        /// <summary>
        /// Firmware version with #AdapterFirmware# and a link.
        /// </summary>
        public string Alert_NewFWVersion = "There is a new version of the Adapter Firmware (#AdapterFirmware#).\n\nYou can update the Firmware yourself or order and send the Adapter in for an update. See the link below for more information on updating your Firmware.\n\n\nFirmware Update https://vendor.example/store/adapter-firmware";
        public string Alert_NewFWVersionTitle = "New Adapter Firmware Version";
        /// <summary>
        /// Starts with a blank line; appended to the new-version alerts.
        /// </summary>
        public string Alert_NewVersionAbout = "\n\nThis message will be repeated in the About page.";
        /// <summary>
        /// Directs the user to What's New.
        /// </summary>
        public string Alert_WhatsNew = "Go to the About page to see What's New with this version.";
        /// <summary>
        /// Missing firmware with an upgrade link.
        /// </summary>
        public string Alert_MissingFirmware = "Your Adapter is missing the Bluetooth Firmware.\n\nYou can order the update and send in your Adapter from the following link.\n\n\nHardware/Firmware Upgrade https://vendor.example/store/update-the-adapter-firmware";
        /// <summary>
        /// Adapter test reminders.
        /// </summary>
        public string Alert_NoAdapterTest = "Your Adapter has not been tested, please perform an Adapter Test from the Settings page.";
        public string Alert_FailedAdapterTest = "A previous Adapter Test failed, please perform another Adapter Test from the Settings page.";
        /// <summary>
        /// Time zone initialised.
        /// </summary>
        public string Alert_SetTimeZone = "Your home time zone has been initially set to the local time zone. You can change it in Settings.";
        /// <summary>
        /// Audio file reset.
        /// </summary>
        public string Alert_SetAudioAlertFile = "The System Audio Alert file does not exist, resetting to the default file.";
        /// <summary>
        /// iPad orientation note.
        /// </summary>
        public string Alert_LockOrientationiPad = "Note, on newer iPads this does not lock the physical orientation, just the App orientation because locking the physical orientation disables the iPads multi-tasking option.";
        /// <summary>
        /// Orientation notes; the second names #LockOrientation#.
        /// </summary>
        public string Alert_FlatDevice = "Starting the App with your device laying flat may cause gauges relying on orientation (eg. Compass) to not work properly.";
        public string Alert_OrientationSensor = "Your computer does not support orientation detection therefore any gauges relying on orientation (eg. Compass) may not work properly.\n\nThe App Settings '#LockOrientation#' has been turned on.";
        /// <summary>
        /// A yes/no restart question.
        /// </summary>
        public string Alert_RestartApp = "You must close the App and restart it to apply your changed settings.\n\nDo you want to close it now?";
        /// <summary>
        /// Alerts reset.
        /// </summary>
        public string Alert_ResetAlerts = "All hidden App alerts have been reset.";
        /// <summary>
        /// Email entry prompts and checks; the invalid one quotes #EmailAddress#.
        /// </summary>
        public string Alert_EnterEmailAddress = "Please enter your email address in the entry field below (above the OK button).";
        public string Alert_MissingEmailAddress = "Your email address is missing.";
        public string Alert_InvalidEmailAddress = "Your email address '#EmailAddress#' is not valid. Please enter a correct email address.";
        /// <summary>
        /// Email network requirement.
        /// </summary>
        public string Alert_EmailNotAvailableNetwork = "Email requires a network connection. Check your network settings and try again.";
        /// <summary>
        /// Email statuses: sending, sent, retrying, failed, busy, timed out.
        /// </summary>
        public string Alert_EmailSupport = "Emailing FennoVan Support...";
        public string Alert_EmailSuccess = "Email was sent";
        public string Alert_EmailRetry = "Unable to send email, retrying...";
        public string Alert_EmailFailed = "Unable to send email. You can try again now or a little bit later.";
        public string Alert_EmailIsBusy = "The App is busy sending another email, try sending the email later.";
        public string Alert_EmailTimedOut = "Your email timed out. You can try again now or a little bit later. You could also check your network and the Email Timeout Setting.";
        /// <summary>
        /// Local email fallback.
        /// </summary>
        public string Alert_EmailLocalMsg = "Email using local App";
        public string Alert_EmailLocalApp = "Unable to send email from FennoVan's Email Servers. Will try to use your mobile device's Email App.\n\nIf successful, please send the email with no modifications.";
        /// <summary>
        /// Starts with a blank line; appended to Alert_EmailLocalApp on Windows.
        /// </summary>
        public string Alert_EmailLocalAppUWP = "\n\nNote, Attachments will only be included if the default Email (or Mail/MAILTO) App is the Windows Mail App.";
        /// <summary>
        /// Each "Key=#Token#" pair is on its own line, e.g. "City=Boise", and the question comes
        /// after a blank line.
        /// </summary>
        public string Alert_ShowMap = "City=#City#\nState=#State#\nCountry=#Country#\nLatitude=#Latitude#\nLongitude=#Longitude#\n\nDo you want to show the location on a map?";
        /// <summary>
        /// Limits reached: the first exits, the second disconnects.
        /// </summary>
        public string Alert_MaxExceptions = "The number of system errors has exceeded the maximum allowed. The App will now exit.";
        public string Alert_MaxNotifications = "The number of system notifications has exceeded the maximum allowed. The Adapter has been disconnected. Try re-connecting the Adapter or restarting the App.";
        /// <summary>
        /// Alert_YourAppSettings and Alert_YourCustomColors start the sentence and end with a
        /// space; Alert_CorruptedSettings, Alert_WasCorruptedSettings or
        /// Alert_NotCompatibleSettings finish it, e.g. "Your custom colors were corrupted and have
        /// been reset. Please check them."
        /// </summary>
        public string Alert_YourAppSettings = "Your App Settings ";
        public string Alert_YourCustomColors = "Your custom colors ";
        public string Alert_CorruptedSettings = "were corrupted and have been reset. Please check them.";
        public string Alert_WasCorruptedSettings = "were corrupted and have been restored from a backup. Please check them.";
        public string Alert_NotCompatibleSettings = "are not compatible with this App version and have been reset.";
        /// <summary>
        /// Custom Dash label.
        /// </summary>
        public string Alert_CustomDash = "Custom Dash";
        /// <summary>
        /// Three outcomes for a corrupted dash: cleared, repaired, restored.
        /// </summary>
        public string Alert_CorruptedDashCleared = "Your custom dash is corrupted and your dash has been cleared.";
        public string Alert_CorruptedDashRepaired = "Your custom dash is corrupted and has been repaired. Please check it.";
        public string Alert_CorruptedDashRestored = "Your custom dash was corrupted and has been restored from a backup. Please check it.";
        /// <summary>
        /// Invalid email with registration advice.
        /// </summary>
        public string Alert_InvalidUserEmail = "Your Email Address is not a valid email address. Please correct it in the App Settings page.\n\nIf this is an old registered email address, enter a good email address into the 'Email Address' field and then enter this email address into the Adapter Registration 'Store Email Address' field.";
        /// <summary>
        /// Reasons followed by Alert_InvalidUserSupport.
        /// </summary>
        public string Alert_InvalidUserAdapter = "Your Adapter is no longer supported.";
        public string Alert_InvalidUserOther = "There are serious issues with the App or your Adapter.";
        public string Alert_InvalidUserBanned = "You are banned from using this App.";
        /// <summary>
        /// Appended to one of the Alert_InvalidUser reasons; starts with a blank line.
        /// </summary>
        public string Alert_InvalidUserSupport = "\n\nThe App will now end. Contact FennoVan Support (support@vendor.example) for further clarification.";
        /// <summary>
        /// CAN filter full.
        /// </summary>
        public string Alert_CANFilterFull = "The CAN Filter is Full. Some data will not be displayed.\n\nSee the Getting Started document 'The CAN Filter is Full Alert' section (in the About page or the link below) for more information on the CAN Filter.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// Buffer titles.
        /// </summary>
        public string Alert_AdapterBuffer = "Adapter Data Buffer";
        public string Alert_AdapterBufferFullShort = "Adapter Data Buffer is Full";
        /// <summary>
        /// Alert_IncrementMinInterval (leading space) and Alert_AdapterBufferFullChange (leading
        /// blank line) can follow this, and #MinInterval# is the setting-name token.
        /// </summary>
        public string Alert_AdapterBufferFull = "The Adapter's data buffer is full and is being cleared.";
        public string Alert_IncrementMinInterval = " The '#MinInterval#' App Setting is being incremented to slow down incoming Adapter data.";
        /// <summary>
        /// Used instead of the increment text once the automatic increase has reached its limit; a
        /// reconnect follows.
        /// </summary>
        public string Alert_AdapterBufferFullMax = "The Adapter's data buffer is full and the #MinInterval# setting has reached its maximum Auto Increment limit.\n\nThe App will now reconnect to the Adapter. You should investigate the reason for this condition.";
        public string Alert_AdapterBufferFullChange = "\n\nYou can change the #MinInterval# in the Settings page. See the Getting Started document's 'The Adapter Data Buffers' section (in the About page or the link below) for more information on the buffer being full.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";
        /// <summary>
        /// Windows suspend warnings.
        /// </summary>
        public string Alert_AppSuspendedWarning = "Warning! - Windows is suspending the App. All App activity has been stopped including alerts. The App may terminated with loss of any changed data.";
        public string Alert_AppSuspendingWarning = "Warning! - Windows may terminate the App if it is minimized for a long period of time.";
        public string Alert_FreightlinerFuelData = "Note, 2018 Freightliner Vehicles no longer send fuel data (total fuel used and idle fuel used). Contact your Freightliner dealer to comment on this change.";
        /// <summary>
        /// Four dash-name tokens: two for the copied dashes, one for the loaded dash and one for
        /// the dash that may be deleted.
        /// </summary>
        public string Alert_OrientationDash = "The Orientation Dash feature has been removed in this version.\n\nThe two orientation dashes have been moved to your Dashes folder under the names of '#PortraitDashCopy#' and '#LandscapeDashCopy#'.\n\nThe '#CurrentDash#' dash has been loaded as your current dash.\n\nYou can delete the '#RemoveDash#' dash if it's not used.";
        /// <summary>
        /// Alert_SystemErrorClose (leading space) or Alert_SystemErrorContinue follows; the latter
        /// ends in "and" so Common_ContactSupport completes it.
        /// </summary>
        public string Alert_SystemError = "A serious error has occurred.";
        public string Alert_SystemErrorClose = " The App will now close.";
        public string Alert_SystemErrorContinue = "\n\nIf this continues, close the App and";


        /// <summary>
        /// Title of the version notice.
        /// </summary>
        public string Alert_NewVersion10_Title = "App Version 10/11";
        /// <summary>
        /// Joined from literals with +, so it becomes one constant.
        /// </summary>
        public string Alert_NewVersion10_Text = "Version 10/11 is a significant internal update to the user interface especially your dash. You may experience a slight change in how your gauges are displayed especially if you're using borders around the gauges.\n\n" +
            "There are quite a few other changes so it is highly recommended you review the App Updates at the link below for conversion and update information.\\n\\nVersion 10/11 Updates https://vendor.example/store/boards/forum/10/application-updates\n\n" +
            "See also the Getting Started document for more information.";

        /// <summary>
        /// Getting Started title.
        /// </summary>
        public string Alert_GettingStarted_Title = "Getting Started";
        /// <summary>
        /// Joined from literals with +; the three newlines put a blank gap before the link line.
        /// </summary>
        public string Alert_GettingStarted_Text = "If you haven't already it is highly recommended that you review the Getting Started document as it has a lot of good information.\n\n\n" +
            "Getting Starting Document https://vendor.example/store/getting-started-document";

        /// <summary>
        /// Persistent data title.
        /// </summary>
        public string Alert_PersistentDataTitle = "Persistent Data Warning";
        /// <summary>
        /// Alert_PersistentDataWarning1, 2 and 3 are shown in order as one message; the first ends
        /// with a blank line, and the third starts with one.
        /// </summary>
        public string Alert_PersistentDataWarning1 = "Persistent Data will only be saved when the App is properly closed.\n\n";
        public string Alert_PersistentDataWarning2 = "Swiping the App off the page or powering off your mobile device will not close the App and will result in persistent data not being saved.";
        public string Alert_PersistentDataWarning3 = "\n\nIt is recommended to add a Close button to your custom dash or return to the Home page and close the App with the Close button there.\n\nSee the Getting Started document's Persistent Data section for more information.\n\n\nGetting Starting Document https://vendor.example/store/getting-started-document";

        /// <summary>
        /// Ends with the same upgrade paragraph as Alert_IncompatibleAdapter and
        /// Alert_MissingFirmware.
        /// </summary>
        public string Alert_Bluetooth21 = "Your Adapter is a Bluetooth 2.1 (Classic) Adapter and will no longer be supported after July 2025.\n\nYou can order the update and send in your Adapter from the following link.\n\n\nHardware/Firmware Upgrade https://vendor.example/store/update-the-adapter-firmware";
    }
}
