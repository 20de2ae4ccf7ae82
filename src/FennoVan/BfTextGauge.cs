/*
 * Builds and refreshes a dashboard gauge that shows text (a name and a value with units), an icon,
 * a background image or a map, rather than a dial. Create sizes the control, computes the margins,
 * fills the name and value labels, picks or loads the graphic content, trims the size for borders,
 * and then calls SetGauge. After that, the Update overrides push live readings into the labels,
 * covering values, clock time, trip totals, cruise state, compass heading and alert icons. For
 * graphic text gauges, GetGaugesParameters runs during Create and stores the needle colour that
 * UpdateValue later uses for the value text. Trip meters keep their starting readings in instance
 * state and report the change since those readings.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Gauges;
using static FennoVan.BfVehicleDash;

namespace FennoVan
{
    public class BfTextGauge : Gauge
    {
        public const double DefaultBaseWidth = 26;
        public const double DefaultBaseHeight = 63;
        public const double DefaultTextOnlyWidth = 16;
        public const double DefaultTextOnlyHeight = 35;
        /// <summary>
        /// Percent limits for sizing; on a base of 24 they give font sizes of 10 * 24 / 100 = 2.4,
        /// rounded to 2, up to 1000 * 24 / 100 = 240.
        /// </summary>
        public const double MinPercentSize = 10;
        public const double MaxPercentSize = 1000;

        public const int MapWidth = 300;
        public const int MapHeight = 300;

        private const bool IsVertical = true;
        private const bool IsHorizontal = false;

        /// <summary>
        /// Width per percent of the shared base width. It is 0 until BaseWidth is assigned, because
        /// BaseWidth starts at 0.
        /// </summary>
        public static double WidthFactor
        {
            get { return BaseWidth / 100; }
        }
        /// <summary>
        /// Returns the shared minimum width, which is smaller for text-only gauges. The value is 0
        /// until the static base sizes are set.
        /// </summary>
        public static double MinWidth(bool IsTextOnly)
        {
            if (IsTextOnly)
                return BaseTextOnlyWidth;
            else
                return BaseWidth;
        }
        public static double MinHeight(bool IsTextOnly)
        {
            if (IsTextOnly)
                return BaseTextOnlyHeight;
            else
                return BaseHeight;
        }

        /// <summary>
        /// Static fields, so every gauge instance shares these base sizes and MinWidth and
        /// MinHeight return the same values for all of them.
        /// </summary>
        public static double BaseWidth = 0;
        public static double BaseHeight = 0;
        public static double BaseTextOnlyWidth = 0;
        public static double BaseTextOnlyHeight = 0;

        public static double MinFontSize = Math.Round(MinPercentSize * 24 / 100);
        public static double MaxFontSize = Math.Round(MaxPercentSize * 24 / 100);

        public int AlertCount = 1;
        public int AlertTimeout;

        private const int GaugeHeightFactor = 4;

        public double OffsetX;
        public double OffsetY;

        public bool IsBackgroundColor;

        public BfTextGauge()
        {
        }
        /// <summary>
        /// Each step reads state set by an earlier one: the size requests feed the image and border
        /// logic, and ShowNameLabel feeds the margins and the map message. IgnoreImageText skips
        /// loading the background image and IgnoreColors makes the background transparent.
        /// </summary>
        public override async Task Create(bool IgnoreImageText = false, bool IgnoreColors = false)
        {
            // A positive frame size is used as is; otherwise the layout auto-size value is
            // requested and the image code below may replace it.
            if (FrameWidth > 0)
                WidthRequest = FrameWidth;
            else
                WidthRequest = Const.LayoutAutoSize;

            if (FrameHeight > 0)
                HeightRequest = FrameHeight;
            else
                HeightRequest = Const.LayoutAutoSize;

            // The value and its text are cleared so a rebuilt gauge shows no stale reading until
            // the next update.
            Value = 0;
            ValueText = "";

            if (IgnoreColors)
                GaugeBackgroundColor = Colors.Transparent;

            BackgroundColor = GaugeBackgroundColor;

            // Loads the needle colour that UpdateValue uses when MatchNeedleColor is set.
            if (IsGraphicTextGauge)
                await GetGaugesParameters();

            // The name is shown only when it is non-empty and enabled, and never on a map gauge,
            // which uses the name label for its status message.
            ShowNameLabel = Name != "" && ShowName && !IsMapGauge;
            // A text-only gauge with a day or night image is treated as image-only. A text-only
            // gauge with no name, no image and no map only draws its border.
            IsImageOnly = IsTextOnly && (DayImage != "" || NightImage != "");
            IsBorderOnly = IsTextOnly && Name == "" && !IsMapGauge && !IsImageOnly;

            IsFuelLevelGauge = BfVehicleDash.IsFuelGauge(GaugeType);

            SetAlignmentMargins();

            double TopM = TopMargin;
            double BottomM = BottomMargin;
            // The middle margin is taken from the top once and from the bottom twice, except on
            // full trip meters. For example, top 10, bottom 10 and middle 3 give a top of 7 and a
            // bottom of 4. When the name and the value or icon are both shown, the middle margin
            // becomes the gap between rows.
            if (MiddleMargin != 0)
            {
                TopM -= MiddleMargin;
                if (!IsFullTripMeter)
                    BottomM -= MiddleMargin * 2;

                if (ShowNameLabel)
                {
                    if (ShowValueLabels || IsIconOnly)
                        ContentLabelsGrid.RowSpacing = MiddleMargin;
                }
            }

            ContentLabelsGrid.Margin = new Thickness(LeftMargin, TopM, RightMargin, BottomM);

            SetNameLabel();
            if (ShowNameLabel)
            {
                NameLabel.VerticalOptions = VerticalOptions;
                NameLabel.HorizontalOptions = HorizontalOptions;
            }


            // Value labels take priority. An icon is built only when there are no value labels and
            // the gauge is icon-only, and it becomes the graphic content.
            if (ShowValueLabels)
                SetValueLabel(ValueLabel);
            else if (IsIconOnly)
            {
                IconImage = GetIconImage();
                GraphicContent = IconImage;
            }

            if (ShowValueLabels)
            {
                ValueLabel.VerticalOptions = VerticalOptions;
                ValueLabel.HorizontalOptions = HorizontalOptions;
            }

            if (!IsIconOnly)
            {
                if (DayImage != "" || NightImage != "")
                {
                    double BackgroundWidth = 0;
                    double BackgroundHeight = 0;

                    double ImageScale = 1.0;

                    string ImageName = "";
                    // At night the night image is used if one is set; otherwise the day image is
                    // used, so a missing night image falls back to the day image.
                    if (App.IsDashNightTime && NightImage != "")
                        ImageName = NightImage;
                    else if (DayImage != "")
                        ImageName = DayImage;

                    if (ImageName != "" && !IgnoreImageText)
                    {
                        byte[] ImageBytes = new byte[0];
                        ImageSource BackgroundSource;
                        try
                        {
                            string File = Helper.GetPath(GaugesImagePath, ImageName);

                            // A missing image file is replaced by the embedded no_background.png
                            // placeholder rather than failing.
                            if (System.IO.File.Exists(File))
                                ImageBytes = Helper.ReadFileBytes(File);
                            else
                                ImageBytes = Helper.GetEmbeddedResourceBytes("no_background.png");

                            // A backdrop ignores the frame size and takes the gauge's full width
                            // and height. It is resized to those dimensions only when a resize
                            // option is set and both dimensions are non-zero.
                            if (IsBackDrop)
                            {
                                FrameWidth = 0;
                                FrameHeight = 0;

                                if (IsResizeAR || IsResizeBackDrop)
                                {
                                    if (GaugeWidth != 0 && GaugeHeight != 0)
                                        ImageBytes = await App.DeviceHelper.ResizeImage(ImageBytes, GaugeWidth, GaugeHeight);
                                }

                                BackgroundWidth = GaugeWidth;
                                BackgroundHeight = GaugeHeight;
                                WidthRequest = GaugeWidth;
                                HeightRequest = GaugeHeight;
                            }
                            else
                            {
                                // When the width request is -1, the frame is derived from the
                                // image: height is 200 * SizeFactor and width is that times the
                                // aspect ratio. For example, SizeFactor 1.5 and aspect ratio 2
                                // give 600 by 300.
                                if (WidthRequest == -1)
                                {
                                    Controls.ImageSize ImageSize = await App.DeviceHelper.GetImageSize(ImageBytes);

                                    double BaseSize = 200 * SizeFactor;

                                    FrameWidth = BaseSize * ImageSize.AspectRatio;
                                    FrameHeight = BaseSize;

                                    WidthRequest = FrameWidth;
                                    HeightRequest = FrameHeight;
                                }

                                if (IsResizeAR)
                                {
                                    if (FrameWidth != 0 && FrameHeight != 0)
                                        ImageBytes = await App.DeviceHelper.ResizeImage(ImageBytes, FrameWidth, FrameHeight);
                                }

                                BackgroundWidth = GetImageWidth(WidthRequest);
                                BackgroundHeight = GetImageHeight(HeightRequest);
                            }

                            // The stream factory creates a new MemoryStream over the same bytes on
                            // each call, so the image can be read more than once.
                            BackgroundSource = ImageSource.FromStream(() => { return new MemoryStream(ImageBytes); });
                        }
                        catch (Exception ex)
                        {
                            // Any failure while reading, measuring or resizing the image is
                            // reported and the placeholder is shown instead, so Create still
                            // finishes.
                            await Email.SendException("ControlBase BfTextGauge ImageFile Create", ex, Helper.GetMethodTrace());
                            ImageBytes = Helper.GetEmbeddedResourceBytes("no_background.png");
                            BackgroundSource = ImageSource.FromStream(() => { return new MemoryStream(ImageBytes); });
                        }

                        BackgroundImage = new Image();
                        BackgroundImage.Scale = ImageScale;
                        BackgroundImage.Aspect = Aspect.Fill;
                        BackgroundImage.Source = BackgroundSource;
                        BackgroundImage.WidthRequest = BackgroundWidth;
                        BackgroundImage.HeightRequest = BackgroundHeight;
                        BackgroundImage.IsVisible = true;
                        BackgroundImage.VerticalOptions = LayoutOptions.Fill;
                        BackgroundImage.HorizontalOptions = LayoutOptions.Fill;
                        BackgroundImage.Opacity = ImageOpacity;
                        // Moves the opacity 35% of the way towards fully opaque. For example, an
                        // ImageOpacity of 0.4 becomes 0.4 + 0.6 * 0.35 = 0.61.
                        BackgroundImage.Opacity += ((1 - BackgroundImage.Opacity) * 0.35);

                        if (IsBackDrop)
                            BackgroundColor = Colors.Transparent;

                        GraphicContent = BackgroundImage;
                    }

                    // In daytime, a gauge that has a night image has all four borders turned off
                    // before SetBorders reads them.
                    if (!App.IsDashNightTime && NightImage != "")
                    {
                        ShowTopBorder = false;
                        ShowLeftBorder = false;
                        ShowRightBorder = false;
                        ShowBottomBorder = false;
                    }
                }
            }

            SetBorders();

            // Without a frame, each shown border shrinks the request by BorderWidth, plus 1 per
            // axis. For example, top and bottom borders of width 2 take 2 * 2 + 1 = 5 from the
            // height. Only positive requests are trimmed, so the auto-size value is left alone.
            if (HasBorders && !HasFrame)
            {
                int actualWidth = 0;
                int actualHeight = 0;

                if (ShowTopBorder)
                    actualHeight++;
                if (ShowLeftBorder)
                    actualWidth++;
                if (ShowRightBorder)
                    actualWidth++;
                if (ShowBottomBorder)
                    actualHeight++;

                if (WidthRequest > 0)
                    WidthRequest -= ((BorderWidth * actualWidth) + 1);

                if (HeightRequest > 0)
                    HeightRequest -= ((BorderWidth * actualHeight) + 1);
            }

            if (IsMapGauge)
            {
                // The live map is built only when the gauge is locked, a network is available and
                // GPS use is enabled. Otherwise the name label shows why, in large red bold text,
                // checking those conditions in the same order.
                if (IsLocked && App.Network.IsAvailable && App.Settings.Data.UseGPS)
                {
                    DashMap = new DashMap();
                    DashMap.MapZoomLevel = MapZoomLevel;
                    DashMap.MarkerPercent = MarkerPercent;
                    DashMap.FontSize = NameFontSize;
                    DashMap.FontAttributes = NameFontAttribute;
                    DashMap.WidthRequest = WidthRequest - BorderWidth;
                    DashMap.HeightRequest = HeightRequest - BorderWidth * 2;
                    GraphicContent = DashMap;

                    DashMap.ShowPage();

                    // Polls every 10 ms for up to 2000 ms, which is 200 checks. On timeout the map
                    // is marked loaded anyway, so later code does not wait on it.
                    double TimeoutMS = 2000;
                    while (TimeoutMS > 0)
                    {
                        if (DashMap.IsMapLoaded)
                            break;

                        await Helper.SleepAsync(10);
                        TimeoutMS -= 10;
                    }
                    if (TimeoutMS <= 0)
                        DashMap.IsMapLoaded = true;
                }
                else
                {
                    if (!IsLocked)
                        NameLabel.Text = Language.Base.Dash_View_MapNotLocked;
                    else if (!App.Network.IsAvailable)
                        NameLabel.Text = Language.Base.Dash_View_MapNoNetwork;
                    else if (!App.Settings.Data.UseGPS)
                        NameLabel.Text = Language.Base.Dash_View_MapIgnoreLocation;
                    else
                        NameLabel.Text = "";

                    BackgroundColor = Colors.Transparent;
                    NameLabel.IsVisible = true;
                    NameLabel.TextColor = Colors.Red;
                    NameLabel.FontSize = 24;
                    NameLabel.FontAttributes = FontAttributes.Bold;
                    NameLabel.VerticalTextAlignment = TextAlignment.Center;
                    NameLabel.HorizontalTextAlignment = TextAlignment.Center;
                }
            }

            // A full trip meter adds fuel-used and fuel-economy labels with the same layout
            // options as the value label. They are filled by the private UpdateTripMeter.
            if (IsTripMeter && IsFullTripMeter)
            {
                FuelUsedLabel.IsVisible = true;
                FuelEconLabel.IsVisible = true;

                SetValueLabel(FuelUsedLabel);
                SetValueLabel(FuelEconLabel);

                FuelUsedLabel.VerticalOptions = VerticalOptions;
                FuelUsedLabel.HorizontalOptions = HorizontalOptions;
                FuelEconLabel.VerticalOptions = VerticalOptions;
                FuelEconLabel.HorizontalOptions = HorizontalOptions;
            }

            SetGauge();
        }

        /// <summary>
        /// Icons are 60 * SizeFactor units square. Alert icons are created without a source because
        /// UpdateAlertIcon assigns one for the current alert state.
        /// </summary>
        private Image GetIconImage()
        {
            Image Image = new Image();
            if (!IsAlertIcon)
                Image.Source = GetIconFilePath();
            Image.WidthRequest = 60 * SizeFactor;
            Image.HeightRequest = Image.WidthRequest;
            Image.VerticalOptions = VerticalOptions;
            Image.HorizontalOptions = HorizontalOptions;
            return Image;
        }
        /// <summary>
        /// With no file name given, the icon is picked by time of day, with the night image falling
        /// back to the day image. User icons are looked up under the gauges image folder, and a
        /// missing user icon is retried as no_image.png.
        /// </summary>
        private string GetIconFilePath(string FileName = "")
        {
            string sPath;
            string NightImageFileName = NightImage;

            if (FileName == "")
            {
                if (NightImageFileName == "")
                    NightImageFileName = DayImage;

                if (App.IsDashNightTime)
                    FileName = NightImageFileName;
                else
                    FileName = DayImage;
            }

            bool IsUserIcon = BfVehicleDash.IsUserIcon(FileName);
            if (IsUserIcon)
                sPath = BfVehicleDash.GaugesImagePath;
            else
                sPath = "";

            string ImagePath = Helper.GetPath(sPath, FileName);

            if (IsUserIcon && !Helper.FileExists(ImagePath))
                return GetIconFilePath("no_image.png");
            else
                return ImagePath;
        }
        /// <summary>
        /// Picks the danger, warning or good image pair in that order of priority, then falls back
        /// from night to day and from an empty name to no_image.png. It overwrites DayImage with
        /// the chosen day image, so later calls that read DayImage see the current alert state.
        /// </summary>
        private string GetAlertIconFilePath(bool IsGood, bool IsWarning, bool IsDanger, string FileName = "")
        {
            string sPath;

            if (FileName == "")
            {
                string NightImageFileName = NightImage;

                if (IsDanger)
                {
                    DayImage = DayDangerImage;
                    NightImageFileName = NightDangerImage;
                }
                else if (IsWarning)
                {
                    DayImage = DayWarningImage;
                    NightImageFileName = NightWarningImage;
                }
                else if (IsGood)
                {
                    DayImage = DayGoodImage;
                    NightImageFileName = NightGoodImage;
                }

                if (NightImageFileName == "")
                    NightImageFileName = DayImage;

                if (App.IsDashNightTime)
                    FileName = NightImageFileName;
                else
                    FileName = DayImage;

                if (FileName == "")
                    FileName = "no_image.png";
            }

            bool IsUserIcon = BfVehicleDash.IsUserIcon(FileName);
            if (IsUserIcon)
                sPath = BfVehicleDash.GaugesImagePath;
            else
                sPath = "";

            string ImagePath = Helper.GetPath(sPath, FileName);

            if (IsUserIcon && !Helper.FileExists(ImagePath))
                return GetAlertIconFilePath(false, false, false, "no_image.png");
            else
                return ImagePath;
        }

        /// <summary>
        /// Uses the first graphic-gauge parameter set whose type matches, or the defaults for this
        /// type. A temporary circular gauge lets LoadGaugeColors compute the needle colour, which
        /// is then copied to NeedleBarColor.
        /// </summary>
        private async Task GetGaugesParameters()
        {
            BfVehicleDash.GaugesParameter Gauge = null;
            foreach (BfVehicleDash.GaugesParameter GaugeParameters in App.VehicleDash.GaugesParameters)
            {
                if (GaugeParameters.IsGraphicGauge && GaugeParameters.GaugeType == GaugeType)
                {
                    Gauge = GaugeParameters;
                    break;
                }
            }
            if (Gauge == null)
                Gauge = App.VehicleDash.LoadDefaultGaugesParameter(GaugeType);

            var CircularGauge = new BfCircularGauge();

            MatchNeedleColor = Gauge.MatchNeedleColor;

            await App.VehicleDash.LoadGaugeColors(App.IsDashDayTime, CircularGauge, Gauge, true);
            NeedleBarColor = CircularGauge.NeedleBarColor;
        }

        /// <summary>
        /// Does nothing for gauges without value labels or for unchanged readings. Missing values
        /// (NotSet or the not-available text) get the DataNA colour and skip range alerts; valid
        /// values use the colour that UpdateValue chose.
        /// </summary>
        public override void Update(double Value, string ValueText, bool IsChanged = true)
        {
            if (!ShowValueLabels)
                return;

            if (!IsChanged)
                return;

            base.Update(Value, ValueText, IsChanged);

            if (Value == App.ID.NotSet || ValueText == App.Settings.Data.NotAvailable)
                ValueLabel.TextColor = App.Colors.DataNA;
            else
            {
                ValueLabel.TextColor = ValueLabelColor;
                if (IsShowAlert)
                    CheckRangeAlerts(Value);
            }
        }
        /// <summary>
        /// After the base accepts the value, the value text colour follows the needle colour when
        /// MatchNeedleColor is set and ValueColor otherwise.
        /// </summary>
        public override bool UpdateValue(double Value, bool IsChanged = true)
        {
            if (!base.UpdateValue(Value, IsChanged))
                return false;

            this.Value = Value;

            if (MatchNeedleColor)
                ValueLabelColor = NeedleBarColor;
            else
                ValueLabelColor = ValueColor;

            return true;
        }
        public override bool UpdateValueText(string ValueText, bool IsChanged = true)
        {
            if (!base.UpdateValueText(ValueText, IsChanged))
                return false;

            // Units come from GaugeType, so callers that swap GaugeType get the units for the
            // temporarily assigned type. The not-available text never gets units.
            if (ShowUM && ValueText != App.Settings.Data.NotAvailable)
                ValueText += App.VehicleDash.GetUM(GaugeType, IsMetric, ShowTorque, ShowVolume);

            // Empty text becomes a single space, so the label is never set to an empty string.
            if (ValueText == "")
                ValueText = " ";

            ValueLabel.Text = ValueText;
            return true;
        }

        /// <summary>
        /// Skipped while the app is in the background. Dual-time gauges mark the time as home or
        /// local; others show the formatted time.
        /// </summary>
        public override void UpdateTime(DateTime GaugeTime, bool IsDualTime = false, bool IsHomeTime = false)
        {
            if (App.IsBackground)
                return;

            if (IsDualTime)
                UpdateDualTime(GaugeTime, IsHomeTime);
            else
            {
                string TimeText = GaugeTime.ToString(TimeFormat);
                Update(TimeText, 0);
            }
        }

        /// <summary>
        /// A gauge named as the dual-time gauge shows "home" or "local" in its name label when
        /// locked. Other gauges append a separator and H or L. For example, "3:45 PM-H" when units
        /// are shown in 12-hour mode, or "15:45 L" in 24-hour mode. Errors are logged, not thrown.
        /// </summary>
        private void UpdateDualTime(DateTime GaugeTime, bool IsHomeTime = false)
        {
            try
            {
                string TimeText = GaugeTime.ToString(TimeFormat);

                if (Name == Language.Base.Gauges_DualTime)
                {
                    if (IsLocked)
                    {
                        if (IsHomeTime)
                            NameLabel.Text = Language.Base.Gauges_HomeTime;
                        else
                            NameLabel.Text = Language.Base.Gauges_LocalTime;
                    }
                }
                else
                {
                    if (ShowUM && !App.Settings.Data.IsMilitaryTime)
                        TimeText += "-";
                    else
                        TimeText += " ";
                    if (IsHomeTime)
                        TimeText += "H";
                    else
                        TimeText += "L";
                }

                Update(TimeText, 0);
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("TextGauge UpdateDualTime", ex, Helper.GetMethodTrace());
            }
        }

        /// <summary>
        /// Builds the time format: "h:mm", plus ":ss" when seconds are shown. 24-hour mode turns it
        /// into "H:mm" or "H:mm:ss". Otherwise, showing units adds " tt", giving for example "h:mm
        /// tt".
        /// </summary>
        private string TimeFormat
        {
            get
            {
                string FormatSample = "h:mm";

                if (ShowSeconds)
                    FormatSample += ":ss";

                if (App.Settings.Data.IsMilitaryTime)
                    FormatSample = FormatSample.Replace("h", "H");
                else if (ShowUM)
                    FormatSample += " tt";

                return FormatSample;
            }
        }

        /// <summary>
        /// The distance always goes to the main value label. Full trip meters also update the
        /// fuel-used and economy labels with the same number of decimals.
        /// </summary>
        public override void UpdateTripMeter(double Distance, double FuelUsed, double FuelEconomy, int Decimals, bool IsChanged = true)
        {
            Update(Distance, Helper.FormatNumber(Distance, Decimals), IsChanged);

            if (IsFullTripMeter)
            {
                UpdateTripMeter(FuelUsedLabel, FuelUsed, Helper.FormatNumber(FuelUsed, Decimals), GaugeTypes.TripFuelUsed, IsChanged);
                UpdateTripMeter(FuelEconLabel, FuelEconomy, Helper.FormatNumber(FuelEconomy, Decimals), GaugeTypes.TripFuelEcon, IsChanged);
            }
        }
        /// <summary>
        /// Temporarily points ValueLabel and GaugeType at the given label and type, so the shared
        /// update methods write that label with its own units. Both are restored afterwards; if
        /// they were not, later updates would go to the wrong label and type.
        /// </summary>
        private void UpdateTripMeter(Label ValueLabel, double Value, string ValueText, GaugeTypes GaugeType, bool IsChanged = true)
        {
            Label PreviousValueLabel = this.ValueLabel;
            GaugeTypes PreviousGaugeType = this.GaugeType;

            this.ValueLabel = ValueLabel;
            this.GaugeType = GaugeType;

            UpdateValue(Value, IsChanged);
            UpdateValueText(ValueText, IsChanged);

            if (Value == App.ID.NotSet || ValueText == App.Settings.Data.NotAvailable)
                ValueLabel.TextColor = App.Colors.DataNA;
            else
                ValueLabel.TextColor = ValueLabelColor;

            this.GaugeType = PreviousGaugeType;
            this.ValueLabel = PreviousValueLabel;
        }

        /// <summary>
        /// Alert flags are set first. CheckIsVisible can then hide the gauge, and a hidden gauge
        /// keeps its old icon. The source is replaced only when its text differs, which avoids
        /// reloading the same image.
        /// </summary>
        public override void UpdateAlertIcon(bool IsGood, bool IsWarningAlert, bool IsDangerAlert, bool IsInitialStartup, bool IsChanged = true)
        {
            CheckAlertIcon(IsWarningAlert, IsDangerAlert, IsInitialStartup, IsChanged);

            CheckIsVisible();

            if (!IsVisible)
                return;

            ImageSource sNewSource = GetAlertIconFilePath(IsGood, IsWarningAlert, IsDangerAlert, "");

            if (IconImage.Source == null || sNewSource.ToString() != IconImage.Source.ToString())
                IconImage.Source = sNewSource;
        }
        /// <summary>
        /// Both alert flags are cleared first, so each early return leaves alerts off. Alerts are
        /// raised only when the gauge is locked, the app is in the foreground, the reading has
        /// changed and the driving condition is met, and never during initial startup.
        /// </summary>
        private void CheckAlertIcon(bool IsWarningAlert, bool IsDangerAlert, bool IsInitialStartup, bool IsChanged = true)
        {
            WarningLowRange.IsShowAlert = false;
            DangerLowRange.IsShowAlert = false;

            if (!IsLocked)
                return;

            if (App.IsBackground)
                return;

            if (!IsChanged)
                return;

            if (!ShowDrivingAlert || (ShowDrivingAlert && IsDriving))
            {
                if (!ShowDrivingAlert || (ShowDrivingAlert && IsDriving))
                {
                    if (IsWarningAlert && !IsInitialStartup)
                        WarningLowRange.IsShowAlert = true;
                    else
                        WarningLowRange.Shown = false;

                    if (IsDangerAlert && !IsInitialStartup)
                        DangerLowRange.IsShowAlert = true;
                    else
                        DangerLowRange.Shown = false;
                }
            }
        }

        /// <summary>
        /// The cruise control icon is fully opaque when cruise is active and half transparent
        /// otherwise. Cruise state and speed gauges show the given text.
        /// </summary>
        public override void UpdateCruiseControl(bool IsCruiseActive, string CruiseState = "", string CruiseSpeed = "")
        {
            if (App.IsBackground)
                return;

            if (GaugeType == GaugeTypes.CruiseControl)
            {
                if (IsCruiseActive)
                    GraphicContent.Opacity = 1;
                else
                    GraphicContent.Opacity = 0.5;
            }
            else if (GaugeType == GaugeTypes.CruiseState)
                Update(CruiseState, 0);
            else
                Update(CruiseSpeed, 0);
        }
        /// <summary>
        /// Does nothing while disconnected. With HideCruise off the gauge is always shown; with it
        /// on, the gauge is shown only when cruise is on or active. The icon is hidden by setting
        /// its opacity to 0, and UpdateCruiseControl restores its opacity on the next state change.
        /// </summary>
        public override void UpdateCruiseVisibility(bool IsCruiseOn, bool IsCruiseActive)
        {
            if (!App.IsConnected)
                return;

            bool Show = IsCruiseActive || !HideCruise || (HideCruise & IsCruiseOn);

            if (GaugeType == GaugeTypes.CruiseControl)
            {
                if (!Show)
                    GraphicContent.Opacity = 0;
            }
            else
                ValueLabel.IsVisible = Show;
        }

        /// <summary>
        /// Shows "NA" when there is no GPS, no compass and no demo mode. Otherwise it shows the
        /// heading in degrees or, when ShowHeading is off, the direction text from the GPS helper.
        /// </summary>
        public override void UpdateCompass(int Heading, bool DoNotRotate = false)
        {
            if (!App.GPS.IsAvailable && !App.Compass.IsAvailable && !App.IsDemoMode)
                Update("NA", 0);
            else
            {
                if (ShowHeading)
                    Update(Heading.ToString(), 0);
                else
                    Update(App.GPS.Direction(Heading, ShowDirection), 0);
            }
        }

        /// <summary>
        /// The first valid reading while the stored start is 0 becomes the trip start. Distance is
        /// the current reading minus the start: a start of 1200 and a current 1250 give 50. A
        /// missing current reading gives 0 and a missing start gives NotSet.
        /// </summary>
        public override void GetTripMeterData(double Distance, double FuelUsed)
        {
            if (TripMeterSetDistance == 0 && Distance != App.ID.NotSet)
                TripMeterSetDistance = Distance;

            if (TripMeterSetDistance == App.ID.NotSet)
                TripMeterDistance = App.ID.NotSet;
            else if (Distance == App.ID.NotSet)
                TripMeterDistance = 0;
            else
                TripMeterDistance = Distance - TripMeterSetDistance;

            // Fuel used is tracked the same way. Economy is distance divided by fuel used, so 50
            // over 4 gives 12.5. It is NotSet when fuel used is 0 or negative, which also prevents
            // division by zero.
            if (IsFullTripMeter)
            {
                if (TripMeterSetFuelUsed == 0 && FuelUsed != App.ID.NotSet)
                    TripMeterSetFuelUsed = FuelUsed;

                if (TripMeterSetFuelUsed == App.ID.NotSet)
                    TripMeterFuelUsed = App.ID.NotSet;
                else if (FuelUsed == App.ID.NotSet)
                    TripMeterFuelUsed = 0;
                else
                    TripMeterFuelUsed = FuelUsed - TripMeterSetFuelUsed;

                if (TripMeterFuelUsed <= 0)
                    TripMeterFuelEconomy = App.ID.NotSet;
                else
                    TripMeterFuelEconomy = TripMeterDistance / TripMeterFuelUsed;
            }
        }
    }
}
