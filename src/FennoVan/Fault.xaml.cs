/*
 * Shows one vehicle fault code with its freeze-frame readings, and lets the user save it as an XML
 * file, reload saved files, email a text summary and delete files. A fault passed by navigation
 * lands in SelectedFault. OnStart copies it into the page's fault fields, refreshes the screen,
 * lists the saved files, and then either keeps the passed fault on screen or loads the first saved
 * file. While data is connected, a background loop requests freeze frames a few times, and
 * UpdateGUI matches them against the shown Source, SPN and FMI. The private fields are the shared
 * state: ClearScreen, ShowSelectedFault and GetSavedFault fill them, RefreshUI draws them, and
 * SaveFault and FaultText read them back.
 */
using System;
using Microsoft.Maui.Controls;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;

namespace FennoVan
{
    public partial class Fault : BasePage, IQueryAttributable
    {
        /// <summary>
        /// Fault handed over through navigation. Null means the page opened without one, which
        /// FaultExists reports and which hides Save and Email unless a saved file is selected.
        /// </summary>
        private FaultItems SelectedFault = null;
        private bool IsOBD2 = false;
        /// <summary>
        /// Together with IsOBD2, this decides whether RefreshUI and FaultText show an OBD2 code and
        /// location instead of J1939 source, SPN and FMI numbers.
        /// </summary>
        private OBD2Locations OBD2Location = OBD2Locations.NA;

        public Fault()
        {
            Controls.PrefixWidthPercent = 27;
            InitializeComponent();
        }

        public void ApplyQueryAttributes(IDictionary<string, object> Parameters)
        {
            // An empty dictionary leaves SelectedFault as it was. A non-empty one must hold a
            // "FaultItem" key, or the indexer throws.
            if (Parameters.Count == 0) return;
            FaultItemParms FaultParms = Parameters["FaultItem"] as FaultItemParms;
            SelectedFault = FaultParms.SelectedFault;
            // Clearing the dictionary makes a repeated delivery of it take the Count == 0 return,
            // so the fault set here is kept.
            Parameters.Clear();
        }

        public override async Task<bool> OnStart()
        {
            if (!await base.OnStart()) return false;
            // Resets every field and puts a fresh default name and date in the entries before
            // anything is loaded.
            ClearScreen();
            FolderPath = Helper.GetPath(App.AppPath, "Faults", "", "");
            // The passed fault's Source, SPN and FMI must be in place before UpdateGUI, because
            // UpdateGUI uses them to pick the matching freeze frame.
            if (FaultExists) ShowSelectedFault();
            await UpdateGUI();
            ShowSavedFaults();
            // With a passed fault, that fault stays on screen. Otherwise the newest saved file is
            // loaded, or the screen is cleared when no files exist.
            if (FaultExists)
               ShowCurrentFault();
            else
               SelectFirstFault();
            return true;
        }

        public override async Task OnStartup(bool IgnoreAlerts = false)
        {
            // Always passes true for IgnoreAlerts, whatever the caller gave.
            await base.OnStartup(true);
        }

        public override async Task<bool> OnNavigate()
        {
            await base.OnNavigate();
            // Leaving the page ends the freeze-frame polling and the vehicle info requests.
            StopFaultDataTask();
            await App.Vehicle.StopVehicleInfo();
            return true;
        }

        public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
        {
            await base.ShowPage(this, this.PageScrollView);
            this.PageTitle.SetProperties(this.Title);
            FaultTitle.SetProperties(Language.Base.Faults_Fault);
            SourceText.SetProperties(Language.Base.Faults_Source);
            SPNText.SetProperties(Language.Base.Faults_SPN);
            FMIText.SetProperties(Language.Base.Faults_FMI);
            OccurrenceText.SetProperties(Language.Base.Faults_Occurs);
            LampText.SetProperties(Language.Base.Faults_Lamp);
            DescText.SetProperties(Language.Base.Faults_Desc);
            FreezeFrameTitle.SetProperties(Language.Base.Faults_FreezeFrame);
            RPMText.SetProperties(Language.Base.Faults_RPM);
            SpeedText.SetProperties(Language.Base.Faults_Speed);
            TempText.SetProperties(Language.Base.Faults_Temp);
            LoadText.SetProperties(Language.Base.Faults_Load);
            BoostText.SetProperties(Language.Base.Faults_Boost);
            TorqueText.SetProperties(Language.Base.Faults_Torque);
            FaultSaveTitle.SetProperties(Language.Base.Faults_SaveTitle);
            FileNameEntry.SetProperties("", Language.Base.Faults_FileName);
            FaultDateEntry.SetProperties("", Language.Base.Faults_FaultDate);
            TruckNoEntry.SetProperties("", Language.Base.Faults_TruckNo);
            VINEntry.SetProperties("", Language.Base.Faults_VIN);
            SerialNoEntry.SetProperties("", Language.Base.Faults_SerialNo);
            NotesEditor.SetProperties(Language.Base.Faults_Notes);
            VINEntry.Placeholder = "NA";
            SerialNoEntry.Placeholder = "NA";
            SavedFaultsTitle.SetProperties(Language.Base.Faults_SavedFaults);
            LineSeparator01.SetColors();
            LineSeparator02.SetColors();
            LineSeparator03.SetColors();
            LineSeparator04.SetColors();
            SaveButton.SetProperties(Language.Base.Faults_SaveButton);
            EmailButton.SetProperties(Language.Base.Faults_EmailButton);
            DeleteButton.SetProperties(Language.Base.Faults_DeleteButton);
            if (App.FennoVanApp != Apps.Apps) TruckNoEntry.IsVisible = false;
        }

        public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            // Monitoring and VIN display are forced on whatever the caller asked for. Polling
            // starts only after the base connection succeeds.
            if (!await base.ConnectData(ForceMonitoring: true, ForceShowVehicleVIN: true,
                IsReconnectingData: IsReconnectingData, IsMoreDataToConnect: IsMoreDataToConnect)) return false;
            StartFaultDataTask();
            return await DataConnected();
        }

        #region Fault Details

        /// <summary>
        /// Number of freeze-frame requests still to send. Each StartFaultDataTask resets it to 5,
        /// and GetFaultData counts it down to zero.
        /// </summary>
        private int FaultDataThreadCount = 0;
        /// <summary>
        /// Builds the default file name from the home time, so it contains only digits and one
        /// dash.
        /// </summary>
        private string FaultNameDefault { get { return Helper.GetHomeTime().ToString("yyyyMMdd-HHmmss"); } }
        private bool FaultExists { get { return (SelectedFault != null); } }
        /// <summary>
        /// List position of the selected saved file. DeleteFault reselects at this position so that
        /// the neighbour moves into the deleted file's place.
        /// </summary>
        private int SelectedFaultIndex = 0;
        /// <summary>
        /// Dates are saved and reparsed with DateTime.Parse, so the text must stay parseable under
        /// the invariant culture.
        /// </summary>
        private const string FaultDateFormat = "MM/dd/yyyy hh:mm tt";
        /// <summary>
        /// Length of FaultNames. SelectFault(int) and SelectNextFault use it as the bound for
        /// indexes.
        /// </summary>
        private int NofSavedFaults = 0;
        /// <summary>
        /// True while the fields hold a loaded file. UpdateGUI then leaves them alone, and
        /// SaveFault keeps the file's fault and freeze-frame data.
        /// </summary>
        private bool IsShowingSavedFault = false;
        private string[] FaultNames;
        private string FolderPath = "";
        /// <summary>
        /// Shared by StartFaultDataTask, StopFaultDataTask, GetFaultData and WaitForData.
        /// Cancelling it ends the polling loop at its next check.
        /// </summary>
        private CancellationTokenSource FaultDataToken = new CancellationTokenSource();

        private void StartFaultDataTask()
        {
            // Five requests per start. At the normal 500 ms wait that is about 2.5 s of polling;
            // while simulating, at 3000 ms, it is about 15 s.
            FaultDataThreadCount = 5;
            // The token is only checked before the delegate starts; once running, the loop watches
            // FaultDataToken itself. A cancelled token source is replaced so a later start runs.
            if (FaultDataToken.IsCancellationRequested) FaultDataToken = new CancellationTokenSource();
            // Not awaited, so the caller goes on at once. GetFaultData catches and logs its own
            // exceptions.
            Task.Run(async () => { await GetFaultData(); }, FaultDataToken.Token);
        }

        private void StopFaultDataTask()
        {
            // Only signals the loop. A SendPid already running finishes, WaitForData then returns
            // at once, and the while check ends the loop.
            FaultDataToken.Cancel();
        }

        private async Task GetFaultData()
        {
            const byte PID = (byte)BFPIDs.FreezeFrames;
            try
            {
                // Pause between requests: 500 ms normally, 3000 ms while the adapter simulates,
                // and 1000 ms when J1939.IgnoreBus is set.
                int WaitTime = 500;
                if (Adapter.IsSimulating) WaitTime = 3000;
                else if (J1939.IgnoreBus) WaitTime = 1000;
                while (!FaultDataToken.IsCancellationRequested)
                {
                    if (App.IsEnding) break;
                    await App.CommData.SendPid((BFPIDs)PID);
                    await WaitForData(WaitTime);
                    FaultDataThreadCount--;
                    // With the count at 5, the loop sends five requests and stops, unless a cancel
                    // or App.IsEnding ends it sooner.
                    if (FaultDataThreadCount == 0) break;
                }
            }
            catch (TaskCanceledException) { }
            catch (Exception ex)
            {
                // Any other exception is logged and ends the loop; the page is not told.
                EventLog.LogMessage("Fault " + "GetFaultData", ex);
            }
        }

        /// <summary>
        /// Waits of up to 1000 ms are one sleep. Longer waits are cut into 1 s sleeps, so a cancel
        /// or app end is noticed within about a second. For example, 3000 gives three sleeps, and
        /// 1500 gives two sleeps (2000 ms in total), because the loop runs while WaitTime stays
        /// above zero.
        /// </summary>
        private async Task WaitForData(int WaitTime)
        {
            if (App.IsEnding) return;
            if (FaultDataToken.IsCancellationRequested) return;
            if (WaitTime <= 1000)
                await Helper.SleepAsync(WaitTime);
            else
            {
                while (!App.IsEnding && WaitTime > 0 && !FaultDataToken.IsCancellationRequested)
                {
                    await Helper.SleepAsync(1000);
                    WaitTime -= 1000;
                }
            }
        }

        /// <summary>
        /// Puts the page into its "nothing loaded" state. Numbers go to -1 and enums to NA, which
        /// RefreshUI shows as not available. It ends by redrawing, so it can be called on its own.
        /// </summary>
        private void ClearScreen()
        {
            Source = -1;
            SPN = -1;
            FMI = -1;
            Occurrence = -1;
            LampType = LampTypes.NA;
            IsOBD2 = false;
            OBD2Code = "";
            OBD2Location = OBD2Locations.NA;
            CodeDescription = "";
            FaultDescription = "";
            LampDescription = "";
            SourceDescription = "";
            RPM = -1;
            Speed = -1;
            CoolantTemp = -1;
            PctLoad = -1;
            BoostPressure = -1;
            TorqueMode = TorqueModes.NA;
            // Each clear gets a fresh timestamped name and the current home time as the fault
            // date, written in FaultDateFormat under the invariant culture.
            FileNameEntry.Text = FaultNameDefault;
            FaultDateEntry.Text = Helper.GetHomeTime().ToString(FaultDateFormat, CultureInfo.InvariantCulture);
            VINEntry.Text = ""; //Use Default
            TruckNoEntry.Text = "";
            SerialNoEntry.Text = "";
            NotesEditor.Text = "";
            // "NA" is the marker UpdateGUI looks for before it fills make and model from the
            // connected vehicle.
            EngineMake = "NA";
            EngineModel = "NA";
            // After a clear, the fields no longer belong to a saved file, so UpdateGUI may fill
            // them from live data again.
            IsShowingSavedFault = false;
            ShowCurrentFault();
        }

        public override async Task ShowDemo()
        {
            await base.ShowDemo();
            DemoNamePrefix = Language.Base.Demo_Prefix;
            // Puts the demo prefix in front of the current name. EditFaultName later adds it back
            // if the user removes it while the current name still carries it.
            FileNameEntry.Text = DemoNamePrefix + FileNameEntry.Text;
            NotesEditor.Text = "Needs shop work";
            await UpdateGUI();
            ShowCurrentFault();
        }

        #endregion

        #region Display Data

        public override async Task DisplayData()
        {
            await base.DisplayData();
            // Each data display resets the saved-file position to the top of the list.
            SelectedFaultIndex = 0;
        }

        public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
        {
            if (!await base.UpdateGUI(IsFirstTime)) return false;
            // A loaded file or a page without a passed fault returns success without touching the
            // fields, so stored values are not replaced by live vehicle data.
            if (IsShowingSavedFault) return true;
            if (!FaultExists) return true;
            if (!App.Settings.Data.IgnoreVehicleData) await App.Vehicle.GetVehicleInfo(false);
            // The first freeze frame with the same Source, SPN and FMI wins. If none matches, the
            // earlier values stay, which after ClearScreen means -1.
            for (int i = 0; i < J1939.Data.FreezeFrames.Count; i++)
            {
                FFItems FF = J1939.Data.FreezeFrames.Items[i];
                if (FF.Source == Source && FF.SPN == SPN && FF.FMI == FMI)
                {
                    RPM = FF.RPM;
                    // For non-metric display, speed goes from km/h to mph and is rounded to a
                    // short, temperature from Celsius to Fahrenheit, and boost from kPa to psi.
                    // Math.Round rounds a midpoint to even, so 62.5 becomes 62.
                    Speed = App.Vehicle.IsMetric ? FF.Speed : (short)Math.Round(FF.Speed * Const.KphToMph);
                    CoolantTemp = App.Vehicle.IsMetric ? FF.CoolantTemp : Helper.CelciusToFarenheit(FF.CoolantTemp);
                    PctLoad = FF.PctLoad;
                    BoostPressure = App.Vehicle.IsMetric ? FF.IntakePressure : FF.IntakePressure * Const.KpaToPsi;
                    TorqueMode = FF.TorqueMode;
                    break;
                }
            }
            // The VIN is filled only when the entry is blank or "NA", so a VIN typed or loaded by
            // the user is kept. The same rule applies to the serial number below.
            string VIN = VINEntry.Text.Trim();
            if (VIN == "" || VIN == "NA")
            {
                if (App.Vehicle.VIN != "NA") VINEntry.Text = App.Vehicle.VIN;
            }
            if (EngineMake == "NA" && App.Vehicle.Engine.Make != "NA") EngineMake = App.Vehicle.Engine.Make;
            if (EngineModel == "NA" && App.Vehicle.Engine.Model != "NA") EngineModel = App.Vehicle.Engine.Model;
            string SerialNo = SerialNoEntry.Text.Trim();
            if (SerialNo == "" || SerialNo == "NA")
            {
                if (App.Vehicle.Engine.SerialNo != "NA") SerialNoEntry.Text = App.Vehicle.Engine.SerialNo;
            }
            RefreshUI();
            ShowButtons();
            return true;
        }

        /// <summary>
        /// Writes the field values into the labels and colours them. It also copies the name entry
        /// into CurrentFaultName, which SaveFault and EditFaultName rely on.
        /// </summary>
        private void RefreshUI()
        {
            CurrentFaultName = FileNameEntry.Text;
            if (IsOBD2)
            {
                // For OBD2, Source and SPN are set to 0, so their labels are coloured as
                // available. The SPN label is reused to show the OBD2 code under the "Code"
                // caption.
                Source = 0;
                SPN = 0;
                SourceText.Text = OBD2Location.ToString();
                DescText.Text = CodeDescription;
                SPNText.SetProperties(OBD2Code, Language.Base.Faults_Code);
            }
            else
            {
                SourceText.Text = Helper.FormatNumber(Source);
                // A negative Source means no fault is loaded, so the description falls back to the
                // not-available text.
                if (Source >= 0)
                {
                    SourceText.Text += "-" + SourceDescription;
                    DescText.Text = FaultDescription;
                }
                else DescText.Text = App.Settings.Data.NotAvailable;
                SPNText.SetProperties(Helper.FormatNumber(SPN), Language.Base.Faults_SPN);
            }
            FMIText.Text = Helper.FormatNumber(FMI);
            OccurrenceText.Text = Helper.FormatNumber(Occurrence);
            LampText.Text = LampDescription;
            // Each known lamp type gets its own colour. Any other value, including NA, replaces
            // the lamp text with the not-available text and colour.
            if (LampType == LampTypes.RedStop)
                LampText.TextColor = App.Colors.Stop;
            else if (LampType == LampTypes.AmberWarn)
                LampText.TextColor = App.Colors.Warning;
            else if (LampType == LampTypes.Malfunction)
                LampText.TextColor = App.Colors.Malfunction;
            else if (LampType == LampTypes.Protect)
                LampText.TextColor = App.Colors.Protect;
            else if (LampType == LampTypes.Info)
                LampText.TextColor = App.Colors.Info;
            else
            {
                LampText.Text = App.Settings.Data.NotAvailable;
                LampText.TextColor = App.Colors.DataNA;
            }
            RPMText.Text = Helper.FormatNumber(RPM);
            SpeedText.Text = Helper.FormatNumber(Speed) + Helper.GetUM(UnitOfMeasures.Speed, false);
            TempText.Text = Helper.FormatNumber(CoolantTemp) + Helper.GetUM(UnitOfMeasures.Temp, false);
            LoadText.Text = Helper.FormatNumber(PctLoad) + Helper.GetUM(UnitOfMeasures.Percent, false);
            BoostText.Text = Helper.FormatNumber(BoostPressure, 1) + Helper.GetUM(UnitOfMeasures.Pressure, false);
            TorqueText.Text = Helper.FormatEnum(TorqueMode);
            // Numeric labels are coloured from their values; the description and torque labels
            // have no number, so they use SetTextColorNA.
            Controls.SetTextColor(Source, SourceText);
            Controls.SetTextColor(SPN, SPNText);
            Controls.SetTextColor(FMI, FMIText);
            Controls.SetTextColor(Occurrence, OccurrenceText);
            Controls.SetTextColorNA(DescText);
            Controls.SetTextColor(RPM, RPMText);
            Controls.SetTextColor(Speed, SpeedText);
            Controls.SetTextColor(CoolantTemp, TempText);
            Controls.SetTextColor(PctLoad, LoadText);
            Controls.SetTextColor(BoostPressure, BoostText);
            Controls.SetTextColorNA(TorqueText);
        }

        private void ShowCurrentFault()
        {
            RefreshUI();
            ShowButtons();
        }

        #endregion

        #region Fault Data

        /// <summary>
        /// Values of -1 and NA mean not available. RefreshUI and FaultText read these fields, and
        /// ClearScreen, ShowSelectedFault, UpdateGUI and GetSavedFault write them.
        /// </summary>
        private int Source = -1;
        private int SPN = -1;
        private int FMI = -1;
        private int Occurrence = -1;
        private LampTypes LampType = LampTypes.NA;
        private string OBD2Code = "";
        /// <summary>
        /// These initializers read App.Settings when the page is constructed, so the settings must
        /// be loaded before the page is created.
        /// </summary>
        private string LampDescription = App.Settings.Data.NotAvailable;
        private string CodeDescription = App.Settings.Data.NotAvailable;
        private string FaultDescription = App.Settings.Data.NotAvailable;
        private string SourceDescription = App.Settings.Data.NotAvailable;
        private short RPM = -1;
        private short Speed = -1;
        private double CoolantTemp = -1;
        private short PctLoad = -1;
        private double BoostPressure = -1;
        private TorqueModes TorqueMode = TorqueModes.NA;

        #endregion

        #region Saved Faults 

        private int SavedFaultIndex = -1;

        /// <summary>
        /// Object handed to Helper's serializer when a fault is saved or loaded. TorqueMode is kept
        /// as an int, and GetSavedFault checks it against the enum after loading.
        /// </summary>
        public class FaultFileDataClass
        {
            public DateTime FaultDate;
            public string TruckNo = "";
            public string VIN;
            public string Make;
            public string Model;
            public string SerialNo;
            public string Notes = "";
            public bool IsDemoData;
            public int Source;
            public int SPN;
            public int FMI;
            public LampTypes LampType;
            public int Occurrence;
            public bool IsOBD2;
            public string OBD2Code = "";
            public OBD2Locations OBD2Location;
            public short RPM;
            public short Speed;
            public double CoolantTemp;
            public short PctLoad;
            public double BoostPressure;
            public int TorqueMode;
        }
        /// <summary>
        /// One instance is reused for every load and save. Fields that SaveFault does not overwrite
        /// keep the values of the last loaded file.
        /// </summary>
        private FaultFileDataClass FaultFileData = new FaultFileDataClass();

        private string DemoNamePrefix = "";
        private string CurrentFaultName = "";
        private string SelectedFaultName = "";
        private string EngineMake = "NA";
        private string EngineModel = "NA";
        private string MoreInfoApp = "com.fennovan-llc.flash";

        public string[] GetSavedFaults()
        {
            // Ordered newest first, so index 0, which SelectFirstFault loads, is the most recent
            // file.
            return Helper.GetFileNames(FolderPath, ".xml", true, Helper.GetFilesOrderBy.DateDescending);
        }

        /// <summary>
        /// On failure it alerts and returns false with the fields unchanged. On success it fills
        /// every field and entry from the file, but leaves IsShowingSavedFault to the caller.
        /// </summary>
        public async Task<bool> GetSavedFault(string FaultName)
        {
            // Boxed into an object to fit the ref parameter, and cast back only after a successful
            // read.
            object obj = FaultFileData;
            if (!Helper.GetSerializedData(ref obj, Helper.GetPath("Faults", FaultName), false))
            {
                await App.Alert.ShowAlert(Language.Base.Faults_SavedFaults + " " + FaultName,
                    Language.Base.Faults_CorruptedFile);
                return false;
            }
            FaultFileData = (FaultFileDataClass)obj;
            FileNameEntry.Text = FaultName;
            FaultDateEntry.Text = FaultFileData.FaultDate.ToString(FaultDateFormat, CultureInfo.InvariantCulture);
            TruckNoEntry.Text = FaultFileData.TruckNo;
            VINEntry.Text = FaultFileData.VIN;
            EngineMake = FaultFileData.Make;
            EngineModel = FaultFileData.Model;
            SerialNoEntry.Text = FaultFileData.SerialNo;
            NotesEditor.Text = FaultFileData.Notes;
            // A temporary FaultItems built from the stored code only to get the same description
            // texts a live fault gives. Occurrence and lamp are not needed for those.
            FaultItems FaultItem = new FaultItems();
            FaultItem.Source = FaultFileData.Source;
            FaultItem.SPN = FaultFileData.SPN;
            FaultItem.FMI = FaultFileData.FMI;
            FaultItem.IsDemoData = FaultFileData.IsDemoData;
            FaultItem.IsOBD2 = FaultFileData.IsOBD2;
            FaultItem.OBD2Code = FaultFileData.OBD2Code;
            FaultItem.OBD2Location = FaultFileData.OBD2Location;
            CodeDescription = FaultItem.ToString();
            FaultDescription = FaultItem.Description;
            SourceDescription = FaultItem.SourceDescription;
            Source = FaultFileData.Source;
            SPN = FaultFileData.SPN;
            FMI = FaultFileData.FMI;
            Occurrence = FaultFileData.Occurrence;
            LampType = FaultFileData.LampType;
            LampDescription = FaultCodes.LampDescription(LampType);
            IsOBD2 = FaultFileData.IsOBD2;
            OBD2Code = FaultFileData.OBD2Code;
            OBD2Location = FaultFileData.OBD2Location;
            RPM = FaultFileData.RPM;
            Speed = FaultFileData.Speed;
            CoolantTemp = FaultFileData.CoolantTemp;
            PctLoad = FaultFileData.PctLoad;
            BoostPressure = FaultFileData.BoostPressure;
            TorqueMode = (TorqueModes)FaultFileData.TorqueMode;
            // A stored number outside the TorqueModes enum is shown as NA instead of as a bare
            // number.
            if (!Enum.IsDefined(typeof(TorqueModes), TorqueMode)) TorqueMode = TorqueModes.NA;
            return true;
        }

        /// <summary>
        /// Rereads the folder each time, so the list and NofSavedFaults reflect the latest save or
        /// delete.
        /// </summary>
        private void ShowSavedFaults()
        {
            FaultNames = GetSavedFaults();
            NofSavedFaults = FaultNames.Length;
            SavedFaultsList.ItemsSource = FaultNames;
            RefreshUI();
            ShowButtons();
        }

        /// <summary>
        /// Loads the file selected in the list. IsShowingSavedFault is set even if the name is
        /// empty or the load fails; in that case the fields keep their previous values.
        /// </summary>
        private async Task SelectFault()
        {
            SelectedFaultIndex = SavedFaultsList.Index;
            string FaultName = SavedFaultsList.SelectedItem;
            IsShowingSavedFault = true;
            SelectedFaultName = FaultName;
            if (SelectedFaultName != "")
            {
                CurrentFaultName = SelectedFaultName;
                await GetSavedFault(SelectedFaultName);
            }
            RefreshUI();
            ShowButtons();
        }

        /// <summary>
        /// Clears both names first, so the buttons stay in the "no file" state until the load sets
        /// SelectedFaultName again.
        /// </summary>
        private async Task SelectFault(string SelectedItem)
        {
            CurrentFaultName = "";
            SelectedFaultName = "";
            SavedFaultsList.SelectedItem = SelectedItem;
            await SelectFault();
        }

        /// <summary>
        /// An index past the end clears the screen and returns false. With no files, NofSavedFaults
        /// is 0, so index 0 already clears.
        /// </summary>
        private async Task<bool> SelectFault(int Index)
        {
            if (Index < NofSavedFaults)
            {
                await SelectFault(FaultNames[Index]);
                return true;
            }
            else
            {
                ClearScreen();
                return false;
            }
        }

        private async Task SelectFirstFault()
        {
            await SelectFault(0);
        }

        /// <summary>
        /// An index equal to the count wraps to 0. Example: with three files, deleting the third
        /// leaves two, so index 2 wraps to 0 and the first file is shown. Deleting the only file
        /// gives 0 == 0, SelectFault(0) clears the screen and returns false, and DeleteFault then
        /// navigates back.
        /// </summary>
        private async Task<bool> SelectNextFault(int Index)
        {
            if (Index == NofSavedFaults) Index = 0;
            return await SelectFault(Index);
        }

        private void DeselectFault()
        {
            SelectedFaultName = "";
            SavedFaultsList.SelectedItem = null;
        }

        /// <summary>
        /// Copies the passed fault's code fields and descriptions. The freeze-frame values are left
        /// for UpdateGUI to fill from J1939 data.
        /// </summary>
        private void ShowSelectedFault()
        {
            Source = SelectedFault.Source;
            SPN = SelectedFault.SPN;
            FMI = SelectedFault.FMI;
            Occurrence = SelectedFault.Occurrence;
            LampType = SelectedFault.LampType;
            IsOBD2 = SelectedFault.IsOBD2;
            OBD2Code = SelectedFault.OBD2Code;
            OBD2Location = SelectedFault.OBD2Location;
            LampDescription = FaultCodes.LampDescription(LampType);
            CodeDescription = SelectedFault.ToString();
            FaultDescription = SelectedFault.Description;
            SourceDescription = SelectedFault.SourceDescription;
        }

        /// <summary>
        /// Checks the name and date, fills FaultFileData, and writes the file. It then reloads the
        /// list and selects the new name, which reads the file back from disk.
        /// </summary>
        private async Task SaveFault()
        {
            // An empty name returns without an alert.
            if (FileNameEntry.Text.Trim() == "") return;
            if (!await EditFaultName()) return;
            if (!await EditFaultDate()) return;
            CurrentFaultName = FileNameEntry.Text.Trim();
            // EditFaultDate has just parsed the same text with the same culture, so this parse
            // gets a valid date.
            FaultFileData.FaultDate = DateTime.Parse(FaultDateEntry.Text.Trim(), CultureInfo.InvariantCulture);
            FaultFileData.TruckNo = TruckNoEntry.Text.Trim();
            FaultFileData.VIN = VINEntry.Text.Trim();
            // Make and model are taken from the connected vehicle, not from EngineMake and
            // EngineModel shown in the email text.
            FaultFileData.Make = App.Vehicle.Engine.Make;
            FaultFileData.Model = App.Vehicle.Engine.Model;
            FaultFileData.SerialNo = SerialNoEntry.Text.Trim();
            FaultFileData.Notes = NotesEditor.Text.Trim();
            // Without a fault passed to the page, or while a saved fault is shown, the fault and
            // freeze frame fields keep the values of the last loaded file, so resaving a saved
            // fault keeps its data.
            if (FaultExists && !IsShowingSavedFault)
            {
                FaultFileData.Source = SelectedFault.Source;
                FaultFileData.SPN = SelectedFault.SPN;
                FaultFileData.FMI = SelectedFault.FMI;
                FaultFileData.LampType = SelectedFault.LampType;
                FaultFileData.Occurrence = SelectedFault.Occurrence;
                FaultFileData.IsDemoData = SelectedFault.IsDemoData;
                FaultFileData.IsOBD2 = SelectedFault.IsOBD2;
                FaultFileData.OBD2Code = SelectedFault.OBD2Code;
                FaultFileData.OBD2Location = SelectedFault.OBD2Location;
                FaultFileData.RPM = RPM;
                FaultFileData.Speed = Speed;
                FaultFileData.CoolantTemp = CoolantTemp;
                FaultFileData.PctLoad = PctLoad;
                FaultFileData.BoostPressure = BoostPressure;
                FaultFileData.TorqueMode = (int)TorqueMode;
            }
            Helper.CreateDirectory(FolderPath);
            if (!Helper.SaveSerializedFile(FaultFileData, Helper.GetPath("Faults", CurrentFaultName)))
            {
                await Alert.ShowAlert(Language.Base.Faults_SaveButton,
                    Language.Base.Faults_NotSaved + Language.Base.Common_ContactSupportNewLine);
                return;
            }
            await Alert.ShowQuickSuccessMessage(Language.Base.Faults_Saved);
            ShowSavedFaults();
            // Selecting the saved name sets IsShowingSavedFault, so later UpdateGUI calls leave
            // the stored values alone.
            await SelectFault(CurrentFaultName);
        }

        private async Task EmailFault()
        {
            // Needs a non-empty file name, and a network check must pass before anything is sent.
            if (SavedFaultIndex == -1 && FileNameEntry.Text.Trim() == "") return;
            if (!await Email.CheckNetwork()) return;
            await Alert.ShowQuickInfoMessage(Language.Base.Faults_Emailing);
            // The page stays disabled while the mail is sent and its result is checked, and is
            // enabled again in every outcome.
            await App.DisablePage();
            await Email.SendMail(App.Settings.Data.EmailAddress, "",
                Language.Base.Faults_Fault + " " + FileNameEntry.Text.Trim(), FaultText);
            if (await Email.IsSent())
                await Alert.ShowQuickSuccessMessage(Email.AlertMessage);
            else
                await Alert.ShowAlert(Language.Base.Faults_EmailButton, Email.AlertMessage);
            await App.EnablePage();
        }

        /// <summary>
        /// Builds the plain-text email body from the entries and fields, using tabs and CRLF line
        /// breaks. For OBD2 faults, the SPN, FMI, lamp, occurrence and description lines are left
        /// out.
        /// </summary>
        private string FaultText
        {
            get
            {
                string TruckNo = TruckNoEntry.Text.Trim();
                if (TruckNo != "") TruckNo = Language.Base.Faults_TruckNo + ": \t" + TruckNo + "\r\n";
                string Text =
                    Language.Base.Faults_FaultDate + ": \t" + FaultDateEntry.Text.Trim() +
                    " (" + Language.Base.HomeTime + ")\r\n\r\n" +
                    TruckNo +
                    Language.Base.Info_VIN + ": \t\t" + VINEntry.Text.Trim() + "\r\n" +
                    Language.Base.Info_Make + ": \t\t" + EngineMake + "\r\n" +
                    Language.Base.Info_Model + ": \t\t" + EngineModel + "\r\n" +
                    Language.Base.Info_SerialNo + ": \t" + SerialNoEntry.Text.Trim() + "\r\n" +
                    Language.Base.Faults_Notes + " \t\t" + NotesEditor.Text.Trim() + "\r\n\r\n" +
                    Language.Base.Faults_FaultCode + ": \t" + GetFaultCode() + "\r\n" +
                    Language.Base.Faults_Source + ": \t" + GetSourceDescription() + "\r\n";
                if (!IsOBD2)
                    Text +=
                        Language.Base.Faults_SPN + ": \t\t" + SPN.ToString() + "\r\n" +
                        Language.Base.Faults_FMI + ": \t\t" + FMI.ToString() + "\r\n" +
                        Language.Base.Faults_Lamp + ": \t\t" + LampDescription + "\r\n" +
                        Language.Base.Faults_Occurrence + ": \t" + Helper.FormatNumber(Occurrence) + "\r\n" +
                        Language.Base.Faults_Desc + ": \t\t" + FaultDescription + "\r\n\r\n";
                Text +=
                    Language.Base.Faults_FreezeFrame + "\r\n" +
                    Language.Base.Faults_RPM + ": \t\t" + Helper.FormatNumber(RPM) + "\r\n" +
                    Language.Base.Faults_Speed + ": \t\t" + Helper.FormatNumber(Speed) + "\r\n" +
                    Language.Base.Faults_Temp + ": \t\t" + Helper.FormatNumber(CoolantTemp) + "\r\n" +
                    Language.Base.Faults_Load + ": \t\t" + Helper.FormatNumber(PctLoad) + "\r\n" +
                    Language.Base.Faults_Boost + ": \t\t" + Helper.FormatNumber(BoostPressure, 1) + "\r\n" +
                    Language.Base.Faults_Torque + ": \t" + Helper.FormatEnum(TorqueMode) + "\r\n";
                return Text;
            }
        }

        /// <summary>
        /// OBD2 faults use their stored code; J1939 faults build one from SPN and FMI through
        /// FaultItems.GetCode.
        /// </summary>
        private string GetFaultCode()
        {
            if (IsOBD2) return OBD2Code;
            else return FaultItems.GetCode(SPN, FMI);
        }

        private string GetSourceDescription()
        {
            // J1939 sources show the number followed by the description in brackets, for example
            // "0 (" + description + ")"; OBD2 shows only the description.
            if (IsOBD2) return SourceDescription;
            else return Source.ToString() + " (" + SourceDescription + ")";
        }

        /// <summary>
        /// Deletes the selected file. If that fails, it only logs and leaves the list as it was.
        /// </summary>
        private async Task DeleteFault()
        {
            if (!Helper.DeleteFile(FolderPath, SelectedFaultName + ".xml"))
            {
                EventLog.LogMessage("Fault " + "DeleteFault - Failed to Delete Fault.");
                return;
            }
            DeselectFault();
            ShowSavedFaults();
            await Alert.ShowQuickSuccessMessage(Language.Base.Faults_Deleted);
            // Selects the file now at the deleted one's position, wrapping to the first. When no
            // files remain, it leaves the page.
            if (await SelectNextFault(SelectedFaultIndex)) return;
            await App.NavigateBack();
        }

        /// <summary>
        /// Three states: a saved file is selected (Save, Delete and Email), a passed fault without
        /// a file (Save and Email), or neither (no buttons).
        /// </summary>
        private void ShowButtons()
        {
            if (SelectedFaultName != "")
            {
                SaveButton.IsVisible = true;
                DeleteButton.IsVisible = true;
                // Email is shown only if the button is enabled.
                EmailButton.IsVisible = EmailButton.IsEnabled;
            }
            else if (FaultExists)
            {
                SaveButton.IsVisible = true;
                EmailButton.IsVisible = EmailButton.IsEnabled;
                DeleteButton.IsVisible = false;
            }
            else
            {
                SaveButton.IsVisible = false;
                EmailButton.IsVisible = false;
                DeleteButton.IsVisible = false;
            }
        }

        #endregion

        #region Edits

        private async void FaultNameEntry_Completed(object sender, EventArgs e)
        {
            await EditFaultName();
        }

        private async Task<bool> EditFaultName()
        {
            // An empty name passes this check; SaveFault rejects empty names before calling here.
            string FileName = FileNameEntry.Text.Trim();
            if (FileName != "")
                if (!Helper.IsValidFileName(FileName))
                {
                    // App.IsEditError is set before the alert is shown.
                    App.IsEditError = true;
                    await App.Alert.ShowAlert(Language.Base.Faults_FileName,
                    Language.Base.Faults_InvalidFileName);
                    return false;
                }
            // If the current name carries the demo prefix, the edited name gets it back. Files
            // saved from demo data therefore keep the prefix.
            if (CurrentFaultName.StartsWith(DemoNamePrefix) && !FileNameEntry.Text.StartsWith(DemoNamePrefix))
                FileNameEntry.Text = DemoNamePrefix + FileNameEntry.Text;
            return true;
        }

        private async void FaultDateEntry_Completed(object sender, EventArgs e)
        {
            await EditFaultDate();
        }

        private async Task<bool> EditFaultDate()
        {
            // Parses with the invariant culture, the same culture SaveFault uses, so a date that
            // passes here saves without error.
            if (!DateTime.TryParse(FaultDateEntry.Text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime FaultDate))
            {
                App.IsEditError = true;
                await Alert.ShowAlert(Language.Base.Faults_FaultDate,
                    Language.Base.Settings_DateError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each handler below is async void and only forwards to the awaited method, which shows
        /// its own alerts.
        /// </summary>
        private async void SavedFaults_Clicked(object sender, EventArgs e)
        {
            await SelectFault();
        }

        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            await SaveFault();
        }

        private async void EmailButton_Clicked(object sender, EventArgs e)
        {
            await EmailFault();
        }

        private async void DeleteButton_Clicked(object sender, EventArgs e)
        {
            await DeleteFault();
        }

        #endregion
    }
}
