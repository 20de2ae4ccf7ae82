using static FennoVan.BfVehicleDash;

namespace FennoVan
{
    /// <summary>
    /// A dash as it is saved: one XML file in the app's Dashes folder, read, written, backed up
    /// and restored the way settings are (SettingsBase).
    /// </summary>
    public class DashXml : SettingsBase
    {
        /// <summary>
        /// Set while a save runs, so an auto save started meanwhile is skipped.
        /// </summary>
        public bool IsSavingDash;

        /// <summary>
        /// The file was converted from an older layout when it was read.
        /// </summary>
        public bool IsDataConverted;

        public new tf Data
        {
            get { return (tf)base.Data; }
            set { base.Data = value; }
        }

        public override async Task<bool> InitializeSettings(object SettingsData)
        {
            // A new dash takes the app's gauge colours; its gauges are added by the owner.
            InitializeColors(true, (tf)SettingsData);
            InitializeColors(false, (tf)SettingsData);
            return true;
        }

        public override async Task<bool> InitializeData(object SettingsData)
        {
            IsDataConverted = IsConverted;
            return true;
        }

        /// <summary>
        /// A file without the gauge list is not a dash.
        /// </summary>
        public override void CheckCompatibility(string CompatibleData = "")
        {
            base.CheckCompatibility("<GaugesParametersArray");
        }

        public void InitializeColors(bool IsDayColors)
        {
            InitializeColors(IsDayColors, Data);
        }

        /// <summary>
        /// Sets one colour set of the dash from the app-wide gauge colours. The dash background
        /// starts as the gauge background.
        /// </summary>
        private void InitializeColors(bool IsDayColors, tf DashData)
        {
            if (IsDayColors)
            {
                DashData.Day_BackgroundColorName = App.Colors.GetColorName(App.Colors.Day_GaugeBackground);
                DashData.Day_RimColorName = App.Colors.GetColorName(App.Colors.Day_GaugeRim);
                DashData.Day_NameColorName = App.Colors.GetColorName(App.Colors.Day_GaugeName);
                DashData.Day_ValueColorName = App.Colors.GetColorName(App.Colors.Day_GaugeValue);
                DashData.Day_BordersColorName = App.Colors.GetColorName(App.Colors.Day_GaugeBorders);
                DashData.Day_ScaleColorName = App.Colors.GetColorName(App.Colors.Day_GaugeScale);
                DashData.Day_LabelColorName = App.Colors.GetColorName(App.Colors.Day_GaugeLabel);
                DashData.Day_TickColorName = App.Colors.GetColorName(App.Colors.Day_GaugeTick);
                DashData.Day_KnobColorName = App.Colors.GetColorName(App.Colors.Day_GaugeKnob);
                DashData.Day_NeedleColorName = App.Colors.GetColorName(App.Colors.Day_GaugeNeedle);
                DashData.Day_GoodColorName = App.Colors.GetColorName(App.Colors.Day_GaugeGood);
                DashData.Day_WarningColorName = App.Colors.GetColorName(App.Colors.Day_GaugeWarning);
                DashData.Day_ValueWarningColorName = App.Colors.GetColorName(App.Colors.Day_GaugeValueWarning);
                DashData.Day_DangerColorName = App.Colors.GetColorName(App.Colors.Day_GaugeDanger);
                DashData.Day_GaugeBackgroundColorName = App.Colors.GetColorName(App.Colors.Day_GaugeBackground);
            }
            else
            {
                DashData.Night_BackgroundColorName = App.Colors.GetColorName(App.Colors.Night_GaugeBackground);
                DashData.Night_RimColorName = App.Colors.GetColorName(App.Colors.Night_GaugeRim);
                DashData.Night_NameColorName = App.Colors.GetColorName(App.Colors.Night_GaugeName);
                DashData.Night_ValueColorName = App.Colors.GetColorName(App.Colors.Night_GaugeValue);
                DashData.Night_BordersColorName = App.Colors.GetColorName(App.Colors.Night_GaugeBorders);
                DashData.Night_ScaleColorName = App.Colors.GetColorName(App.Colors.Night_GaugeScale);
                DashData.Night_LabelColorName = App.Colors.GetColorName(App.Colors.Night_GaugeLabel);
                DashData.Night_TickColorName = App.Colors.GetColorName(App.Colors.Night_GaugeTick);
                DashData.Night_KnobColorName = App.Colors.GetColorName(App.Colors.Night_GaugeKnob);
                DashData.Night_NeedleColorName = App.Colors.GetColorName(App.Colors.Night_GaugeNeedle);
                DashData.Night_GoodColorName = App.Colors.GetColorName(App.Colors.Night_GaugeGood);
                DashData.Night_WarningColorName = App.Colors.GetColorName(App.Colors.Night_GaugeWarning);
                DashData.Night_ValueWarningColorName = App.Colors.GetColorName(App.Colors.Night_GaugeValueWarning);
                DashData.Night_DangerColorName = App.Colors.GetColorName(App.Colors.Night_GaugeDanger);
                DashData.Night_GaugeBackgroundColorName = App.Colors.GetColorName(App.Colors.Night_GaugeBackground);
            }
        }

        /// <summary>
        /// The dash's serialised form.
        /// </summary>
        public class tf
        {
            public string P = "------------------------------ Production Data ------------------------------";

            public Guid DashId = Guid.Empty;
            public string DashName = "";
            /// <summary>
            /// The app version that last saved the dash (major.minor.release.beta).
            /// </summary>
            public string Version = "";
            public string Notes = "";

            // Layout
            public bool IsAbsoluteLayout = true;
            /// <summary>
            /// The same layout named from the other side: a simple dash stacks its gauges instead
            /// of placing them.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public bool IsSimpleDash { get => !IsAbsoluteLayout; set => IsAbsoluteLayout = !value; }
            public bool IsCentered = true;
            public bool FullScreen = false;
            public bool LockOrientation = false;
            public bool LockGauges = false;
            public bool ShowNextPrev = true;
            public bool IgnoreSingleTap = false;
            public bool AutoSaveDash = false;
            public bool UseTemplate = false;
            public bool IsNightTime = false;
            public int GaugesPerRowPortrait = 2;
            public int GaugesPerRowLandscape = 3;
            public bool SnapToGrid = false;
            public bool SizeToGrid = false;
            public int GridSizeHorizontal = 10;
            public int GridSizeVertical = 10;
            /// <summary>
            /// The page size the dash was laid out on; 0 until the dash is first shown.
            /// </summary>
            public double Width = 0;
            public double Height = 0;

            /// <summary>
            /// The alert settings new gauge ranges start from.
            /// </summary>
            public Range RangeAlert = new Range();

            public long LastGaugeId = 0;
            public List<GaugesParameter> GaugesParametersArray = new List<GaugesParameter>();

            public string Day_BackgroundColorName = "";
            public string Day_RimColorName = "";
            public string Day_NameColorName = "";
            public string Day_ValueColorName = "";
            public string Day_BordersColorName = "";
            public string Day_ScaleColorName = "";
            public string Day_LabelColorName = "";
            public string Day_TickColorName = "";
            public string Day_KnobColorName = "";
            public string Day_NeedleColorName = "";
            public string Day_GoodColorName = "";
            public string Day_WarningColorName = "";
            public string Day_ValueWarningColorName = "";
            public string Day_DangerColorName = "";
            public string Day_GaugeBackgroundColorName = "";

            public string Night_BackgroundColorName = "";
            public string Night_RimColorName = "";
            public string Night_NameColorName = "";
            public string Night_ValueColorName = "";
            public string Night_BordersColorName = "";
            public string Night_ScaleColorName = "";
            public string Night_LabelColorName = "";
            public string Night_TickColorName = "";
            public string Night_KnobColorName = "";
            public string Night_NeedleColorName = "";
            public string Night_GoodColorName = "";
            public string Night_WarningColorName = "";
            public string Night_ValueWarningColorName = "";
            public string Night_DangerColorName = "";
            public string Night_GaugeBackgroundColorName = "";

            /// <summary>
            /// Hands out a new gauge id on each read: one above the highest id used so far.
            /// </summary>
            public long GetNextGaugeId
            {
                get
                {
                    foreach (GaugesParameter GaugeParameter in GaugesParametersArray)
                        if (GaugeParameter.GaugeId > LastGaugeId) LastGaugeId = GaugeParameter.GaugeId;
                    return ++LastGaugeId;
                }
            }

            // Each layer has its own band of z-orders, so a gauge of a higher layer is always
            // drawn over the lower ones: behind images, graphic gauges, text gauges, buttons.
            public double NextBehindZOrder => NextZOrder(ZOrderBehind);
            public double NextGraphicZOrder => NextZOrder(ZOrderGraphic);
            public double NextTextZOrder => NextZOrder(ZOrderText);
            public double NextButtonZOrder => NextZOrder(ZOrderButton);

            /// <summary>
            /// One above the highest z-order in the layer, or the layer's first z-order.
            /// </summary>
            private double NextZOrder(double LayerStart)
            {
                double ZOrder = LayerStart;
                foreach (GaugesParameter GaugeParameter in GaugesParametersArray)
                {
                    if (GaugeParameter.ZOrder >= LayerStart && GaugeParameter.ZOrder < LayerStart + ZOrderLayer && GaugeParameter.ZOrder > ZOrder)
                        ZOrder = GaugeParameter.ZOrder;
                }
                return Math.Floor(ZOrder) + 1;
            }
        }
    }
}
