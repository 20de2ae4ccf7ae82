using System.Collections;
using System.Xml.Serialization;

namespace FennoVan
{
    /// <summary>
    /// The dash itself: its file, its gauges and their z-order.
    /// </summary>
    public partial class BfVehicleDash
    {
        #region Constants

        // Default scales and alert ranges the default-parameter code reads (US units).
        public const double Tachometer_Interval = 500;
        public const double Tachometer_DangerHigh = 2500;
        public const double Speedometer_WarningHigh = 70;
        public const double CoolantLevel_WarningLow = 50;
        public const double Battery_Good = 12;
        public const double Battery_WarningLow = 11.5;
        public const double Battery_WarningHigh = 15;
        public const double Battery_DangerHigh = 16;
        public const double Temp_Interval = 20;
        public const double Temp_SubInterval = 5;
        public const double Temp_IntervalMetric = 10;
        public const double Temp_SubIntervalMetric = 5;
        public const double CoolantTemp_WarningHigh = 230;
        public const double CoolantTemp_DangerHigh = 250;
        public const double RetarderTemp_WarningHigh = 160;
        public const double RetarderTemp_DangerHigh = 180;
        public const double IntakeTemp_DangerHigh = 225;
        public const double DefTemp_DangerHigh = 140;
        public const double DPFIntakeTemp_WarningHigh = 800;
        public const double OutsideTemp_Good = 32;
        public const double FuelPressure_Good = 40;
        public const double BarPressure_Good = 29;
        public const double BarPressure_WarningLow = 28;
        public const double BarPressure_WarningHigh = 31;
        public const double BarPressure_DangerLow = 26;
        public const double DefConcentration_Good = 31;
        public const double DefConcentration_WarningHigh = 35;
        public const double DefConcentration_DangerHigh = 37;
        public const double Compass_SubInterval = 30;
        public const double Compass_ValueFontSize = 30;
        /// <summary>
        /// The end point of alert gauges, so the scale never caps the value shown.
        /// </summary>
        public const double ValueMax = 999999;

        // The alert icon states, as GaugeCustomize names them.
        public const string NAFileName = "NA";
        public const string GoodFileName = "Good";
        public const string WarningFileName = "Warning";
        public const string DangerFileName = "Danger";

        // Z-order layers: each layer owns ZOrderLayer z-orders from its start.
        public const double ZOrderLayer = 1000;
        public const double ZOrderBehind = 0;
        public const double ZOrderGraphic = 1000;
        public const double ZOrderText = 2000;
        public const double ZOrderButton = 3000;

        /// <summary>
        /// The live dash's file, relative to the app folder, without extension.
        /// </summary>
        public static string DashFilePathName = "";

        #endregion

        #region Data

        public DashXml Dash;
        public DashXml.tf Data => Dash?.Data;

        /// <summary>
        /// The dash taken by Backup, which Restore brings back.
        /// </summary>
        private DashXml BackupDash;

        public List<GaugesParameter> GaugesParameters => Data.GaugesParametersArray;

        /// <summary>
        /// The dash's gauges in drawing order, lowest z-order first. GetZOrderParameters fills it.
        /// </summary>
        public List<GaugesParameter> ZOrderParameters = new List<GaugesParameter>();

        public int GaugesCount => Data == null ? 0 : GaugesParameters.Count;
        public bool GaugesExist => GaugesCount > 0;
        /// <summary>
        /// Text gauges including buttons.
        /// </summary>
        public int TextCount => Data == null ? 0 : GaugesParameters.Count(g => g.IsTextButtonGauge);
        public int ButtonCount => Data == null ? 0 : GaugesParameters.Count(g => g.IsButtonGauge);
        public int GraphicCount => Data == null ? 0 : GaugesParameters.Count(g => g.IsGraphicGauge);

        public bool IsDataConverted => Dash != null && Dash.IsDataConverted;

        public List<string> ImageExtensions = new List<string>() { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };

        private DashImageClass DashImage;
        private ArrayList ImageArray = new ArrayList();

        private double Start_Interval;
        private double Start_Offset;

        #endregion

        #region Load and save

        /// <summary>
        /// Loads the live dash, or with a path the dash in that file (relative to the app folder
        /// or absolute, without extension), which then becomes the live dash. A new install gets
        /// the default dash.
        /// </summary>
        public async Task<bool> Initialize(string FilePathName = "")
        {
            try
            {
                DashesAppPath = Helper.GetPath(App.AppPath, "Dashes");
                GaugesPath = Helper.GetPath("Dashes", "Gauges");
                GaugesAppPath = Helper.GetPath(App.AppPath, GaugesPath);
                GaugesImagePath = Helper.GetPath(DashesAppPath, "Images");
                ScreenShotPath = Helper.GetPath(GaugesImagePath, "ScreenShot.png");
                DashFilePathName = Helper.GetPath("Dashes", "Current", "Dash");
                Directory.CreateDirectory(Helper.GetPath(App.AppPath, "Dashes", "Current"));
                Directory.CreateDirectory(GaugesAppPath);
                Directory.CreateDirectory(GaugesImagePath);

                bool IsLiveDash = FilePathName == "";
                if (IsLiveDash) FilePathName = DashFilePathName;

                Dash = new DashXml();
                bool IsNewDash = IsLiveDash && !File.Exists(Helper.GetPath(App.AppPath, FilePathName + ".xml"));
                await Dash.Initialize(typeof(DashXml.tf), FilePathName, !IsLiveDash);
                if (Dash.IsCorrupted || Dash.IsNotCompatible) return false;

                // Another file's dash is saved from now on as the live dash.
                if (!IsLiveDash) Dash.GetFilePaths(DashFilePathName);

                if (IsNewDash) await LoadDefaultDash();

                return await GetZOrderParameters();
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("BfVehicleDash Initialize - FilePathName=" + FilePathName, ex, Helper.GetMethodTrace());
                return false;
            }
        }

        /// <summary>
        /// The dash a new install starts with, built by the default-parameter code.
        /// </summary>
        private async Task LoadDefaultDash()
        {
            AddDefaultGauge(GaugeTypes.RPM, false, true);
            AddDefaultGauge(GaugeTypes.Speedometer, false, true);
            AddDefaultGauge(GaugeTypes.FuelLevel, true, false);
            AddDefaultGauge(GaugeTypes.CoolantTemp, true, false);
            await Save(false, true);
        }

        private void AddDefaultGauge(GaugeTypes GaugeType, bool IsTextGauge, bool IsCircularGauge)
        {
            GaugesParameter GaugeParameter = LoadDefaultGaugesParameter(GaugeType, IsCircularGauge);
            GaugeParameter.IsTextGauge = IsTextGauge;
            GaugeParameter.IsGraphicGauge = !IsTextGauge;
            GaugeParameter.IsBehind = false;
            GaugeParameter.GaugeId = Data.GetNextGaugeId;
            GaugeParameter.ZOrder = GetNextZOrder(IsTextGauge, false);
            GaugesParameters.Add(GaugeParameter);
        }

        /// <summary>
        /// Writes the live dash. showGaugeList refreshes the z-order list from the saved gauges;
        /// without waitForSaveToComplete the write runs on and true is returned at once.
        /// </summary>
        public async Task<bool> Save(bool showGaugeList = true, bool waitForSaveToComplete = true)
        {
            if (Dash == null) return false;

            Data.Version = Helper.GetVersion(App.SoftwareVersion, false);
            if (showGaugeList) await GetZOrderParameters();

            Task<bool> SaveTask = SaveDash();
            if (!waitForSaveToComplete) return true;
            return await SaveTask;
        }

        private async Task<bool> SaveDash()
        {
            DashXml SavingDash = Dash;
            SavingDash.IsSavingDash = true;
            try
            {
                return await SavingDash.Save(true);
            }
            finally
            {
                SavingDash.IsSavingDash = false;
            }
        }

        /// <summary>
        /// Keeps the live dash and a copy of its file, for Restore.
        /// </summary>
        public void Backup()
        {
            if (Dash == null) return;
            BackupDash = Dash;
            Dash.Backup();
        }

        /// <summary>
        /// Brings back the dash kept by Backup, as its file was then. ShowGaugeList refreshes the
        /// z-order list; RestoreE restores even with no Backup taken, by reloading the live dash.
        /// </summary>
        public async Task Restore(bool ShowGaugeList = false, bool RestoreE = false)
        {
            if (BackupDash == null)
            {
                if (RestoreE) await Initialize();
                return;
            }

            Dash = BackupDash;
            await Dash.Restore();
            if (ShowGaugeList) await GetZOrderParameters();
        }

        /// <summary>
        /// Deletes a saved dash file (path with extension) and its backup copy.
        /// </summary>
        public bool Delete(string FilePath)
        {
            FilePath = Helper.GetPath(App.AppPath, FilePath);
            Helper.DeleteFile(FilePath + ".bak", false);
            return Helper.DeleteFile(FilePath, true);
        }

        /// <summary>
        /// Removes every gauge from the live dash and saves it.
        /// </summary>
        public async Task Clear()
        {
            GaugesParameters.Clear();
            ZOrderParameters.Clear();
            await Save(false, true);
        }

        /// <summary>
        /// False for a dash saved by a newer app version (major.minor.release) than this one.
        /// </summary>
        public bool IsAppCompatible
        {
            get
            {
                if (Data == null || Data.Version == "") return true;

                string[] VersionParts = Data.Version.Split('.');
                for (int i = 0; i < 3 && i < VersionParts.Length; i++)
                {
                    if (!int.TryParse(VersionParts[i], out int Part)) return false;
                    if (Part > App.SoftwareVersion[i]) return false;
                    if (Part < App.SoftwareVersion[i]) return true;
                }
                return true;
            }
        }

        #endregion

        #region Gauges

        /// <summary>
        /// The gauge with this id or, when there is none and a type is given, the first gauge of
        /// that type; null when neither is found.
        /// </summary>
        public GaugesParameter GetParameter(long GaugeId, GaugeTypes GaugeType = GaugeTypes.None)
        {
            if (Data == null) return null;

            GaugesParameter GaugeParameter = GaugesParameters.FirstOrDefault(g => g.GaugeId == GaugeId);
            if (GaugeParameter == null && GaugeType != GaugeTypes.None)
                GaugeParameter = GaugesParameters.FirstOrDefault(g => g.GaugeType == GaugeType);
            return GaugeParameter;
        }

        /// <summary>
        /// The text or button gauge of this type in the dash, or null.
        /// </summary>
        public GaugesParameter GetTextParameter(GaugeTypes GaugeType)
        {
            if (Data == null) return null;
            return GaugesParameters.FirstOrDefault(g => g.IsTextButtonGauge && g.GaugeType == GaugeType);
        }

        /// <summary>
        /// The graphic gauge of this type in the dash, or null.
        /// </summary>
        public GaugesParameter GetGraphicParameter(GaugeTypes GaugeType)
        {
            if (Data == null) return null;
            return GaugesParameters.FirstOrDefault(g => g.IsGraphicGauge && g.GaugeType == GaugeType);
        }

        /// <summary>
        /// The id of the graphic gauge of this type, or 0 when the dash has none.
        /// </summary>
        public long GetGraphicGaugeId(GaugeTypes GaugeType)
        {
            GaugesParameter GaugeParameter = GetGraphicParameter(GaugeType);
            return GaugeParameter == null ? 0 : GaugeParameter.GaugeId;
        }

        public bool IsTextGaugeInDash(GaugesParameter GaugeParameter)
        {
            return !GaugeParameter.IsTextButtonGauge && GetTextParameter(GaugeParameter.GaugeType) != null;
        }

        public bool IsGraphicGaugeInDash(GaugesParameter GaugeParameter)
        {
            return !GaugeParameter.IsGraphicGauge && GetGraphicParameter(GaugeParameter.GaugeType) != null;
        }

        public string GetGaugeName(GaugeTypes GaugeType)
        {
            if (GaugeType < 0 || (int)GaugeType >= GaugeNames.Length) return "";
            return GaugeNames[(int)GaugeType];
        }

        /// <summary>
        /// The type's name, marked for a template; empty for plain text gauges, whose own name
        /// is shown instead.
        /// </summary>
        public string GetGaugeName(GaugesParameter GaugeParameter)
        {
            if (GaugeParameter.GaugeType == GaugeTypes.Text) return "";
            string Name = GetGaugeName(GaugeParameter.GaugeType);
            if (Name != "" && GaugeParameter.IsTemplate) Name += " - " + Language.Base.Gauges_Customize_Template;
            return Name;
        }

        public void RemoveParameter(long GaugeId)
        {
            GaugesParameters.RemoveAll(g => g.GaugeId == GaugeId);
            ZOrderParameters.RemoveAll(g => g.GaugeId == GaugeId);
        }

        public void RemoveTextButtonGauges()
        {
            GaugesParameters.RemoveAll(g => g.IsTextButtonGauge);
            ZOrderParameters.RemoveAll(g => g.IsTextButtonGauge);
        }

        /// <summary>
        /// The z-order a new gauge of this kind gets: the top of its layer. Buttons come before
        /// behind images, text and graphic gauges, as when dashes are merged.
        /// </summary>
        public double GetNextZOrder(bool IsTextGauge, bool IsButtonGauge, bool IsBehind = false)
        {
            if (IsButtonGauge) return Data.NextButtonZOrder;
            if (IsBehind) return Data.NextBehindZOrder;
            if (IsTextGauge) return Data.NextTextZOrder;
            return Data.NextGraphicZOrder;
        }

        /// <summary>
        /// Fills ZOrderParameters with the dash's gauges, lowest z-order first (equal z-orders
        /// keep the dash's order). SetZOrders gives gauges without a z-order (0, not a backdrop)
        /// the top of their layer; RenumberZOrders then numbers each layer 1, 2, 3... from its
        /// start, so moved and removed gauges leave no gaps.
        /// </summary>
        public async Task<bool> GetZOrderParameters(bool SetZOrders = false, bool RenumberZOrders = false)
        {
            try
            {
                if (SetZOrders)
                {
                    foreach (GaugesParameter GaugeParameter in GaugesParameters)
                    {
                        if (GaugeParameter.ZOrder == 0 && !GaugeParameter.IsBackDrop)
                            GaugeParameter.ZOrder = GetNextZOrder(GaugeParameter.IsTextGauge, GaugeParameter.IsButtonGauge, GaugeParameter.IsBehind && GaugeParameter.IsImageOnly);
                    }
                }

                ZOrderParameters = GaugesParameters.OrderBy(g => g.ZOrder).ToList();

                if (RenumberZOrders)
                {
                    double Layer = -1;
                    double ZOrder = 0;
                    foreach (GaugesParameter GaugeParameter in ZOrderParameters)
                    {
                        if (GaugeParameter.ZOrder == 0 && GaugeParameter.IsBackDrop) continue;
                        double GaugeLayer = Math.Floor(GaugeParameter.ZOrder / ZOrderLayer) * ZOrderLayer;
                        if (GaugeLayer != Layer)
                        {
                            Layer = GaugeLayer;
                            ZOrder = GaugeLayer;
                        }
                        GaugeParameter.ZOrder = ++ZOrder;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("BfVehicleDash GetZOrderParameters", ex, Helper.GetMethodTrace());
                return false;
            }
        }

        /// <summary>
        /// Scales the gauges of a group (0 for all) and their positions by ResizeFactor. With
        /// CheckOverlaps nothing changes when the scaled gauges would overlap, and false is
        /// returned.
        /// </summary>
        public async Task<bool> ResizeGauges(int GroupNo, double ResizeFactor, bool MoveGauges = true, bool CheckOverlaps = false)
        {
            List<GaugesParameter> Gauges = GaugesParameters.Where(g => GroupNo == 0 || g.GroupNo == GroupNo).ToList();

            if (CheckOverlaps)
            {
                for (int i = 0; i < Gauges.Count; i++)
                {
                    for (int j = i + 1; j < Gauges.Count; j++)
                    {
                        if (!Overlaps(Gauges[i], Gauges[j], 1, MoveGauges) && Overlaps(Gauges[i], Gauges[j], ResizeFactor, MoveGauges))
                            return false;
                    }
                }
            }

            foreach (GaugesParameter GaugeParameter in Gauges)
            {
                GaugeParameter.FrameWidth *= ResizeFactor;
                GaugeParameter.FrameHeight *= ResizeFactor;
                if (GaugeParameter.IsGraphicGauge) GaugeParameter.GaugePercent *= ResizeFactor;
                if (MoveGauges)
                {
                    GaugeParameter.AbsoluteX *= ResizeFactor;
                    GaugeParameter.AbsoluteY *= ResizeFactor;
                }
            }
            return true;
        }

        private static bool Overlaps(GaugesParameter Gauge1, GaugesParameter Gauge2, double ResizeFactor, bool MoveGauges)
        {
            double Move = MoveGauges ? ResizeFactor : 1;
            Rect Rect1 = new Rect(Gauge1.AbsoluteX * Move, Gauge1.AbsoluteY * Move, Gauge1.FrameWidth * ResizeFactor, Gauge1.FrameHeight * ResizeFactor);
            Rect Rect2 = new Rect(Gauge2.AbsoluteX * Move, Gauge2.AbsoluteY * Move, Gauge2.FrameWidth * ResizeFactor, Gauge2.FrameHeight * ResizeFactor);
            return Rect1.IntersectsWith(Rect2) && !Rect1.Intersect(Rect2).IsEmpty && Rect1.Intersect(Rect2).Width > 0 && Rect1.Intersect(Rect2).Height > 0;
        }

        /// <summary>
        /// Saves one gauge, with its notes, as a one-gauge dash in the gauge backup folder.
        /// </summary>
        public async Task<bool> BackupGauge(GaugesParameter GaugeParameter, string BackupName, string Notes)
        {
            try
            {
                DashXml GaugeDash = new DashXml();
                await GaugeDash.Initialize(typeof(DashXml.tf), Helper.GetPath(GaugesPath, BackupName), true);
                if (GaugeDash.IsCorrupted || GaugeDash.IsNotCompatible) return false;

                GaugesParameter BackupParameter = CopyParameter(GaugeParameter);
                BackupParameter.Notes = Notes;
                GaugeDash.Data.Version = Helper.GetVersion(App.SoftwareVersion, false);
                GaugeDash.Data.GaugesParametersArray.Clear();
                GaugeDash.Data.GaugesParametersArray.Add(BackupParameter);
                return await GaugeDash.Save(true);
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("BfVehicleDash BackupGauge - BackupName=" + BackupName, ex, Helper.GetMethodTrace());
                return false;
            }
        }

        /// <summary>
        /// The gauge saved by BackupGauge under this name, or null.
        /// </summary>
        public async Task<GaugesParameter> GetBackupGauge(string BackupName)
        {
            object GaugeData = new DashXml.tf();
            if (!Helper.GetSerializedData(ref GaugeData, Helper.GetPath(GaugesPath, BackupName), false)) return null;
            return ((DashXml.tf)GaugeData).GaugesParametersArray.FirstOrDefault();
        }

        private static GaugesParameter CopyParameter(GaugesParameter GaugeParameter)
        {
            XmlSerializer Serializer = new XmlSerializer(typeof(GaugesParameter));
            using StringWriter Writer = new StringWriter();
            Serializer.Serialize(Writer, GaugeParameter);
            using StringReader Reader = new StringReader(Writer.ToString());
            return (GaugesParameter)Serializer.Deserialize(Reader);
        }

        #endregion

        #region Types

        /// <summary>
        /// False for the app's own icons, true for images the user added.
        /// </summary>
        public static bool IsUserIcon(string FileName)
        {
            return FileName != "" && !IconList.Contains(FileName);
        }

        public static bool IsFuelGauge(GaugeTypes GaugeType)
        {
            return GaugeType == GaugeTypes.FuelLevel || GaugeType == GaugeTypes.FuelTank1 ||
                GaugeType == GaugeTypes.FuelTank2 || GaugeType == GaugeTypes.DefLevel;
        }

        /// <summary>
        /// Circular fuel gauges print E, 1/2 and F on the dial, so their labels are larger.
        /// </summary>
        public static double ScaleLabelFontSizeDefault(bool IsCircularGauge, GaugeTypes GaugeType)
        {
            if (IsCircularGauge && IsFuelGauge(GaugeType)) return 24;
            return 16;
        }

        #endregion
    }
}
