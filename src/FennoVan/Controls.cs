/*
 * Static layout helpers for a .NET MAUI app. They size text, buttons and images from a font-size
 * category, pick page titles and icons from the current page, color labels and buttons from
 * App.Colors, scroll a ScrollView by position or by page, and parse numeric entries, alerting on
 * bad input. The category held in AppFontSize drives all seven Get...SizeFactor-style methods, and
 * through GetFontSizeFactor it also drives GetTextSize, SetControl and PageTitle. GetFontSize only
 * computes a category and does not store it. LabelHeight, ButtonHeight and ScrollViewHeight are
 * shared static state that start at 0 until assigned. PageTitle builds a header row from these
 * helpers: a back arrow, a title label and a separator.
 */
using System.Globalization;
using Microsoft.Maui.Layouts;

namespace FennoVan
{
	public class Controls
    {
        #region Public constants

        public const double DefaultLabelHeight = 18;
        public const double DefaultButtonHeight = 44;

        /// <summary>
        /// Static fields, not constants: they read 0 until assigned. PageTitle multiplies
        /// LabelHeight into its back-button size, and GetButtonHeight starts from ButtonHeight
        /// rather than DefaultButtonHeight.
        /// </summary>
        public static double LabelHeight;
        public static double ButtonHeight;
        /// <summary>
        /// Last content height seen by ScrollRefresh. It is one value shared by every ScrollView
        /// passed to that method.
        /// </summary>
        public static double ScrollViewHeight;
        public static double ConnectLabelWidthDiff;

        /// <summary>
        /// Marker character that GetPickerName cuts at. Everything from its first occurrence onward
        /// is dropped from a picker item's name.
        /// </summary>
        public const char PickerDuplicate = '\0';
        public const double NAOpacity = .5;
        public const double EnabledOpacity = 1;
        /// <summary>
        /// GetFontSizeFactor multiplies EnabledOpacity by DisabledOpacity for the Small scale (1 ×
        /// .75), so changing either of these also changes small-text sizing.
        /// </summary>
        public const double DisabledOpacity = .75;
        public const double AnimationOpacity = .5;
        public const double VisibleOpacity = 1;
        public const double InvisibleOpacity = 0;

        public const double DefaultTextFactor = 1;
        public const double TitleTextFactor = 0.85;

        /// <summary>
        /// Inclusive upper bounds on the page's shorter side used by GetFontSize. For example,
        /// exactly 320 is Small, and 321 to 640 is Medium.
        /// </summary>
        private const int ScreenSizeWidth_Small = 320;
        private const int ScreenSizeWidth_Medium = 640;
        private const int ScreenSizeWidth_Large = 960;

        #endregion

        #region Get dimension methods

        /// <summary>
        /// Width that rows are laid out against. When orientation is locked the current width is
        /// used. Otherwise the shorter screen side is used, so a row sized in portrait still fits
        /// after rotation; for example, 800×400 gives 400.
        /// </summary>
        public static double RowWidth
        {
            get
            {
                if (App.Settings.Data.LockOrientation)
                {
                    return App.ScreenSize.Width();
                }
                else
                {
                    return Math.Min(App.ScreenSize.Width(), App.ScreenSize.Height());
                }
            }
        }

        /// <summary>
        /// The brush must be a SolidColorBrush. Any other Brush type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public static Color BrushColor(Brush Color)
        {
            SolidColorBrush DefinedColor = (SolidColorBrush) Color;
            return DefinedColor.Color;
        }
        #endregion

        #region Get widget properties
        /// <summary>
        /// Sets the page title only once. A page that already has a title is left alone, so later
        /// calls never overwrite it.
        /// </summary>
        public static void ShowTitle(ContentPage AppContentPage)
        {
            if (AppContentPage.Title != null)
            {
                return;
            }

            string PageTitle;

            // Chooses the localized title from App.CurrentAppPage, not from the page passed in.
            // Related pages share a title; for example, all four dash editing pages show
            // Home_DashCustomize.
            switch (App.CurrentAppPage)
            {
                case (App.Pages.EULA):
                    PageTitle = Language.Base.Home_EULA;
                    break;

                case (App.Pages.Home):
                    PageTitle = Language.Base.Home_Home;
                    break;

                case (App.Pages.TripLog):
                    PageTitle = Language.Base.Home_Trip;
                    break;

                case (App.Pages.Drive):
                    PageTitle = Language.Base.Home_Drive;
                    break;

                case (App.Pages.Repair):
                    PageTitle = Language.Base.Home_Repair;
                    break;

                case (App.Pages.TPMS):
                    PageTitle = Language.Base.Home_TPMS;
                    break;

                case (App.Pages.TPMSConfig):
                    PageTitle = Language.Base.Home_TPMSConfig;
                    break;

                case (App.Pages.Fault):
                case (App.Pages.Faults):
                case (App.Pages.Dealer):
                case (App.Pages.Dealers):
                    PageTitle = Language.Base.Home_Faults;
                    break;

                case (App.Pages.Info):
                    PageTitle = Language.Base.Home_Info;
                    break;

                case (App.Pages.DataLog):
                case (App.Pages.DataLogFiles):
                    PageTitle = Language.Base.Home_Logging;
                    break;

                case (App.Pages.DashDownload):
                    PageTitle = Language.Base.Home_DashDownload;
                    break;

                case (App.Pages.DashCustomize):
                case (App.Pages.DashColors):
                case (App.Pages.DashGauges):
                case (App.Pages.DashUtilities):
                    PageTitle = Language.Base.Home_DashCustomize;
                    break;

                case (App.Pages.GaugeCustomize):
                case (App.Pages.GaugeColors):
                    PageTitle = Language.Base.Home_GaugeCustomize;
                    break;

                case (App.Pages.Settings1):
                case (App.Pages.Settings2):
                case (App.Pages.Settings3):
                    PageTitle = Language.Base.Home_Settings;
                    break;

                case (App.Pages.FuelTanks):
                    PageTitle = Language.Base.Home_FuelTanks;
                    break;

                case (App.Pages.SignalStrength):
                    PageTitle = Language.Base.Home_SignalStrength;
                    break;

                case (App.Pages.AppColors):
                    PageTitle = Language.Base.Home_AppColors;
                    break;

                case (App.Pages.AppAlerts):
                    PageTitle = Language.Base.Home_AppAlerts;
                    break;

                case (App.Pages.DealerOrder):
                    PageTitle = Language.Base.Home_DealerOrder;
                    break;

                case (App.Pages.DashView):
                    PageTitle = Language.Base.Home_Dash;
                    break;

                case (App.Pages.About):
                    PageTitle = Language.Base.Home_About;
                    break;

                case (App.Pages.AudioAlerts):
                    PageTitle = Language.Base.AudioAlert_Title;
                    break;

                case (App.Pages.Testing):
                    PageTitle = Language.Base.Home_Testing;
                    break;

                default:
                    // An unlisted page still gets a title, but it ends in App.Title followed by "
                    // - " and nothing else.
                    PageTitle = "";
                    break;

            };

            AppContentPage.Title = App.Title + " - " + PageTitle;
        }

        /// <summary>
        /// Maps a page to its navigation icon file. Groups of related pages share one image, and
        /// pages not listed return an empty string.
        /// </summary>
        public static string GetImage(App.Pages AppPage)
        {
            switch (AppPage)
            {
                case App.Pages.Back:
                    return "back.png";

                case App.Pages.Home:
                    return "home.png";

                case App.Pages.TripLog:
                    return "trip.png";

                case App.Pages.Drive:
                    return "drive.png";

                case App.Pages.Repair:
                    return "repair.png";

                case App.Pages.DashView:
                    return "dash.png";

                case App.Pages.DashColors:
                case App.Pages.DashCustomize:
                case App.Pages.DashDownload:
                case App.Pages.DashGauges:
                case App.Pages.DashUtilities:
                case App.Pages.GaugeColors:
                case App.Pages.GaugeCustomize:
                    return "dash_customize.png";

                case App.Pages.TPMS:
                    return "tpms.png";

                case App.Pages.Fault:
                case App.Pages.Faults:
                case App.Pages.Dealer:
                case App.Pages.Dealers:
                    return "faults.png";

                case App.Pages.Info:
                    return "info.png";

                case App.Pages.DataLog:
                case App.Pages.DataLogFiles:
                    return "logging.png";

                case App.Pages.AppColors:
                case App.Pages.AppAlerts:
                case App.Pages.AudioAlerts:
                case App.Pages.DealerOrder:
                case App.Pages.FuelTanks:
                case App.Pages.Settings1:
                case App.Pages.Settings2:
                case App.Pages.Settings3:
                case App.Pages.SignalStrength:
                case App.Pages.Testing:
                case App.Pages.TPMSConfig:
                    return "settings.png";

                case App.Pages.About:
                    return "about.png";

                case App.Pages.Connect:
                    return "connect.png";

                case App.Pages.Close:
                    return "close.png";

                default:
                    return "";

            };
        }

        /// <summary>
        /// Picks a font-size category from the page's shorter visible side. In landscape the height
        /// is used instead of the width; for example, a page 900 wide and 500 high in landscape
        /// measures 500 and gives Medium. The caller must store the result in AppFontSize for the
        /// factor methods to use it.
        /// </summary>
        public static FontSizes GetFontSize(ContentPage AppPage)
        {
            double ContentSize = App.ScreenSize.Width(AppPage);
            if (App.ScreenSize.IsLandscape(AppPage))
            {
                ContentSize = App.ScreenSize.Height(AppPage);
            }
            
            if (ContentSize <= ScreenSizeWidth_Small)
            {
                return FontSizes.Small;
            }
            else
            if (ContentSize <= ScreenSizeWidth_Medium)
            {
                return FontSizes.Medium;
            }
            else
            if (ContentSize <= ScreenSizeWidth_Large)
            {
                return FontSizes.Large;
            }
            else
            {
                return FontSizes.Xlarge;
            }
        }

        /// <summary>
        /// Width and height pair with a derived AspectRatio. A Height of 0 gives infinity or NaN
        /// from the double division.
        /// </summary>
        public struct ImageSize
        {
            public double Width;
            public double Height;

            public double AspectRatio
            {
                get { return Width / Height; }
            }
        }

        /// <summary>
        /// Returns a font size of FontSizeBase plus a fixed offset for the requested role, scaled
        /// by GetFontSizeFactor. For example, with FontSizeBase 0, TextBody at Large is (0 + 20) ×
        /// 1.25 = 25.
        /// </summary>
        public static double GetTextSize(TextSizes RequestedTextSize)
        {
            // This fallback of 18 is used only if reading the settings throws. In that case it is
            // still scaled below, so Small gives 13.5.
            double TextSize = DefaultLabelHeight;

            try
            {
                switch (RequestedTextSize)
                {
                    case (TextSizes.AppTitle):
                        TextSize = App.Settings.Data.FontSizeBase + 25;
                        break;

                    case (TextSizes.PageButton):
                        TextSize = App.Settings.Data.FontSizeBase + 15;
                        break;

                    case (TextSizes.AlertTitle):
                        TextSize = App.Settings.Data.FontSizeBase + 20;
                        break;

                    case (TextSizes.AlertText):
                        TextSize = App.Settings.Data.FontSizeBase + 18;
                        break;

                    case (TextSizes.AlertButton):
                        TextSize = App.Settings.Data.FontSizeBase + 17;
                        break;

                    case (TextSizes.TextBody):
                        TextSize = App.Settings.Data.FontSizeBase + 20;
                        break;

                    case (TextSizes.TextButton):
                        TextSize = App.Settings.Data.FontSizeBase + 15;
                        break;

                    case (TextSizes.TextData):
                        TextSize = App.Settings.Data.FontSizeBase + 30;
                        break;

                    case (TextSizes.TextHint):
                        TextSize = App.Settings.Data.FontSizeBase + 13;
                        break;

                    case (TextSizes.TextPickerItem):
                        TextSize = App.Settings.Data.FontSizeBase + 16;
                        break;

                    case (TextSizes.TextPickerTitle):
                        TextSize = App.Settings.Data.FontSizeBase + 18;
                        break;

                    case (TextSizes.TextSettings):
                        TextSize = App.Settings.Data.FontSizeBase + 18;
                        break;

                    case (TextSizes.TextToast):
                        TextSize = App.Settings.Data.FontSizeBase + 18;
                        break;

                    case (TextSizes.TitleBar):
                        TextSize = App.Settings.Data.FontSizeBase + 19;
                        break;

                    default:
                        TextSize = App.Settings.Data.FontSizeBase + 20;
                        break;
                }
            }
            catch { }

            TextSize *= GetFontSizeFactor();
            return TextSize;
        }

        /// <summary>
        /// Image scale per category, with Large as the unit size. An unset category, including
        /// FontSizes.Default, also gives 1.
        /// </summary>
        public static double GetImageSizeFactor()
        {
            switch (AppFontSize)
            {
                case FontSizes.Small:
                    return 0.6;

                case FontSizes.Medium:
                    return 0.8;

                case FontSizes.Large:
                    return 1;

                case FontSizes.Xlarge:
                    return 1.1;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// Larger multipliers than the font factor. PageTitle uses this with LabelHeight to size
        /// its back button; for example, 18 × 3.8 gives 68.4 at Xlarge.
        /// </summary>
        public static double GetTextSizeFactor()
        {
            switch (AppFontSize)
            {
                case FontSizes.Small:
                    return 0.8;

                case FontSizes.Medium:
                    return 1.2;

                case FontSizes.Large:
                    return 2.4;

                case FontSizes.Xlarge:
                    return 3.8;

                default:
                    return 2.4;
            }
        }

        public static double GetCheckBoxSizeFactor()
        {
            switch (AppFontSize)
            {
                case FontSizes.Small:
                    return 0.7;

                case FontSizes.Medium:
                    return 1;

                case FontSizes.Large:
                    return 1.5;

                case FontSizes.Xlarge:
                    return 1.75;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// The main text multiplier, used by GetTextSize, SetControl's absolute widths and
        /// PageTitle's padding. Categories outside the four named ones fall back to 1.
        /// </summary>
        public static double GetFontSizeFactor()
        {
            switch (AppFontSize)
            {
                case FontSizes.Small:
                    return EnabledOpacity * DisabledOpacity;  // 75%

                case FontSizes.Medium:
                    return 1;

                case FontSizes.Large:
                    return 1.25;  // 125%

                case FontSizes.Xlarge:  // 150%
                    return 1.5;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// Margins grow as the category shrinks: Small doubles them and Medium gives 1.5, while the
        /// two larger sizes keep 1.
        /// </summary>
        public static double GetMarginSizeFactor()
        {
            switch (AppFontSize)
            {
                case FontSizes.Small:
                    return 2;

                case FontSizes.Medium:
                    return 1.5;

                case FontSizes.Large:
                    return 1;

                case FontSizes.Xlarge:
                    return 1;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// Unlike the other factors, this returns an additive offset rather than a multiplier. It
        /// subtracts 4 for Small and adds up to 8 for Xlarge.
        /// </summary>
        public static double GetRowSpaceFactor()
        {
            switch (AppFontSize)
            {
                case FontSizes.Small:
                    return -4;

                case FontSizes.Medium:
                    return 0;

                case FontSizes.Large:
                    return 4;

                case FontSizes.Xlarge:
                    return 8;

                default:
                    return 0;
            }
        }

        public static double GetNavBarPaddingFactor()
        {
            switch (AppFontSize)
            {
                case FontSizes.Small:
                    return 0.25;

                case FontSizes.Medium:
                    return 1;

                case FontSizes.Large:
                    return 1.5;

                case FontSizes.Xlarge:
                    return 2;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// Shared defaults. AppFontSize starts at FontSizes.Default, which every factor method
        /// above sends to its default branch.
        /// </summary>
        public static TextSizes PageTextSize = TextSizes.TextBody;

        public static FontSizes AppFontSize = FontSizes.Default;
        #endregion

        #region Set widget properties

        /// <summary>
        /// Applies the common label setup first and then the title style. The order matters because
        /// SetControl sets the text color to PageForeground, and SetRowTitleStyle must override it
        /// with TextTitle.
        /// </summary>
        public static void SetRowTitle(Label Control, string Text, TextSizes TextSize, double WidthRequestPercent = 0, double WidthRequest = 0)
        {
            SetControl(Control, Text, TextSize, 1, WidthRequestPercent, WidthRequest);
            SetRowTitleStyle(Control);
        }

        public static int PrefixWidthPercent = 0;

        public static void SetRowTitleStyle(Label Control)
        {
            Control.TextColor = App.Colors.TextTitle;
            Control.HorizontalTextAlignment = TextAlignment.Start;
        }

        /// <summary>
        /// Sets text, font size, colors and optionally width on a label. Text must not be null,
        /// since Trim is called on it.
        /// </summary>
        public static void SetControl(Label Control, string Text, TextSizes TextSize, double TextSizeFactor = 1, double WidthRequestPercent = 0, double WidthRequest = 0)
        {
            // Text that is empty or only whitespace is replaced by a tab, so the label never ends
            // up with blank text.
            if (Text.Trim() == "")
            {
                Text = "\t";
            }

            Control.Text = Text;
            Control.FontSize = GetTextSize(TextSize) * TextSizeFactor;
            Control.TextColor = App.Colors.PageForeground;
            Control.BackgroundColor = App.Colors.PageBackground;

            // An absolute WidthRequest wins over a percentage and is scaled by the font factor.
            // When neither is positive, the label's existing WidthRequest is left unchanged.
            if (WidthRequest > 0)
            {
                Control.WidthRequest = WidthRequest * GetFontSizeFactor();
            }
            else
            if (WidthRequestPercent > 0)
            {
                // The percentage is taken of RowWidth. For example, 25 with a RowWidth of 400
                // gives a width of 100.
                Control.WidthRequest = RowWidth * (WidthRequestPercent / 100);
            } 
        }

        public static void SetTextStyle(Label Control)
        {
            Control.TextColor = App.Colors.TextTitle;
        }

        public static void SetDescStyle(Label Control)
        {
            Control.TextColor = App.Colors.TextData;
        }

        /// <summary>
        /// Widens the int to double, so the same exact comparison with App.ID.NotSet applies to
        /// both overloads.
        /// </summary>
        public static void SetTextColor(int Value, DataText Control)
        {
            SetTextColor((double) Value, Control);
        }

        /// <summary>
        /// Only a value exactly equal to App.ID.NotSet is shown in the not-available color. Every
        /// other value counts as OK.
        /// </summary>
        public static void SetTextColor(double Value, DataText Control)
        {
            if (Value == App.ID.NotSet)
            {
                Control.TextColor = App.Colors.DataNA;
            }
            else
            {
                Control.TextColor = App.Colors.DataOk;
            }
        }

        /// <summary>
        /// Compares the displayed text with the configured not-available string, so the text must
        /// be set before this call for the color to match it.
        /// </summary>
        public static void SetTextColorNA(DataText Control)
        {
            if (Control.Text == App.Settings.Data.NotAvailable)
            {
                Control.TextColor = App.Colors.DataNA;
            }
            else
            {
                Control.TextColor = App.Colors.DataOk;
            }
        }

        public static void SetTextColorNA(DataEntryRow Control)
        {
            if (Control.Text == App.Settings.Data.NotAvailable)
            {
                Control.TextColor = App.Colors.DataNA;
            }
            else
            {
                Control.TextColor = App.Colors.DataOk;
            }
        }

        /// <summary>
        /// Convert.ToString on an enum value yields its member name, so the text must read exactly
        /// "On" or "Off". Any other text, including a different case, gets the not-available color.
        /// </summary>
        public static void SetSwitchStateColor(DataText Control)
        {
            if (Control.Text == Convert.ToString(SwitchStates.On))
            {
                Control.TextColor = App.Colors.DataOk;
            }
            else
            if (Control.Text == Convert.ToString(SwitchStates.Off))
            {
                Control.TextColor = App.Colors.DataWarning;
            }
            else
            {
                Control.TextColor = App.Colors.DataNA;
            }
        }

        /// <summary>
        /// Each of the three named colors has an enabled and a disabled text/background pair. Any
        /// other ButtonColors value keeps the default colors. The border color is set in every
        /// case.
        /// </summary>
        public static void SetButtonColor(Button Control, ButtonColors ButtonColor, bool IsEnabled)
        {
            Color TextColor = App.Colors.DefaultButtonTextColor;
            Color BackColor = App.Colors.DefaultButtonBackColor;

            switch (ButtonColor)
            {
                case ButtonColors.Red:
                    if (IsEnabled)
                    {
                        TextColor = App.Colors.RedButtonEnabledText;
                        BackColor = App.Colors.RedButtonEnabledBackground;
                    }
                    else
                    {
                        TextColor = App.Colors.RedButtonDisabledText;
                        BackColor = App.Colors.RedButtonDisabledBackground;
                    }
                    break;

                case ButtonColors.Blue:
                    if (IsEnabled)
                    {
                        TextColor = App.Colors.BlueButtonEnabledText;
                        BackColor = App.Colors.BlueButtonEnabledBackground;
                    }
                    else
                    {
                        TextColor = App.Colors.BlueButtonDisabledText;
                        BackColor = App.Colors.BlueButtonDisabledBackground;
                    }
                    break;

                case ButtonColors.Green:
                    if (IsEnabled)
                    {
                        TextColor = App.Colors.GreenButtonEnabledText;
                        BackColor = App.Colors.GreenButtonEnabledBackground;
                    }
                    else
                    {
                        TextColor = App.Colors.GreenButtonDisabledText;
                        BackColor = App.Colors.GreenButtonDisabledBackground;
                    }
                    break;
            }
            Control.TextColor = TextColor;
            Control.BackgroundColor = BackColor;
            Control.BorderColor = App.Colors.ButtonBorder;
        }

        /// <summary>
        /// Button height is (ButtonHeight + FontSizeBase) × category factor, then × 1.1. For
        /// example, ButtonHeight 44, base 0 and Large give 44 × 1.5 = 66, and then 72.6.
        /// </summary>
        public static double GetButtonHeight()
        {
            double SizeFactor;
            double FontSize = ButtonHeight;

            try
            {
                switch (AppFontSize)
                {
                    case FontSizes.Small:
                        SizeFactor = 0.8;
                        break;

                    case FontSizes.Medium:
                        SizeFactor = 1;
                        break;

                    case FontSizes.Large:
                        SizeFactor = 1.5;
                        break;

                    case FontSizes.Xlarge:
                        SizeFactor = 2.25;
                        break;

                    default:
                        SizeFactor = 1;
                        break;
                }
                FontSize = (FontSize + App.Settings.Data.FontSizeBase) * SizeFactor; 
            }
            catch
            {
            }

            FontSize *= 1.1;
            return FontSize;
        }
        #endregion

        #region Scroll Views

        /// <summary>
        /// Acts only when the content height differs from the last one recorded in the shared
        /// ScrollViewHeight. It then scrolls down one unit and back one unit through ScrollToY.
        /// </summary>
        public static async Task ScrollRefresh(ScrollView PageScrollView)
        {
            if (ScrollViewHeight != PageScrollView.ContentSize.Height)
            {
                ScrollViewHeight = PageScrollView.ContentSize.Height;
                await ScrollToNext(PageScrollView);
                await ScrollToPrevious(PageScrollView);
            }
        }

        public static async Task ScrollToLeft(ScrollView PageScrollView, bool Animate = false)
        {
            await ScrollToX(PageScrollView, 0, Animate);
        }

        /// <summary>
        /// The largest horizontal offset is the content width minus the viewport width. For
        /// example, 1000 − 360 gives 640.
        /// </summary>
        public static async Task ScrollToRight(ScrollView PageScrollView, bool Animate = false)
        {
            double ScrollX = PageScrollView.ContentSize.Width - PageScrollView.Width;
            await ScrollToX(PageScrollView, ScrollX, Animate);
        }

        public static async Task ScrollToTop(ScrollView PageScrollView, bool Animate = false)
        {
            await ScrollToY(PageScrollView, 0, Animate);
        }

        public static async Task ScrollToBottom(ScrollView PageScrollView, bool Animate = false)
        {
            double ScrollY = PageScrollView.ContentSize.Height - PageScrollView.Height;
            await ScrollToY(PageScrollView, ScrollY, Animate);
        }

        /// <summary>
        /// Moves one unit from the current offset. ScrollRefresh pairs this call with
        /// ScrollToPrevious.
        /// </summary>
        public static async Task ScrollToNext(ScrollView PageScrollView, bool Animate = false)
        {
            double ScrollY = PageScrollView.ScrollY + 1;
            await ScrollToY(PageScrollView, ScrollY, Animate);
        }

        public static async Task ScrollToPrevious(ScrollView PageScrollView, bool Animate = false)
        {
            double ScrollY = PageScrollView.ScrollY - 1;
            await ScrollToY(PageScrollView, ScrollY, Animate);
        }

        /// <summary>
        /// Positions are compared after truncation to int, so a target within the same whole unit
        /// is skipped. The vertical offset is sent as 0, so a horizontal scroll also returns to the
        /// top. After scrolling, the call awaits Helper.SleepAsync(10).
        /// </summary>
        public static async Task ScrollToX(ScrollView PageScrollView, double ScrollX, bool Animate = false)
        {
            if ((int) PageScrollView.ScrollX != (int) ScrollX)
            {
                await PageScrollView.ScrollToAsync((int) ScrollX, 0, Animate);
                await Helper.SleepAsync(10);
            }
        }

        /// <summary>
        /// Mirror of ScrollToX: the horizontal offset is sent as 0, and the same integer comparison
        /// and pause apply.
        /// </summary>
        public static async Task ScrollToY(ScrollView PageScrollView, double ScrollY, bool Animate = false)
        {
            if ((int) PageScrollView.ScrollY != (int) ScrollY)
            {
                await PageScrollView.ScrollToAsync(0, (int) ScrollY, Animate);
                await Helper.SleepAsync(10);
            }
        }

        /// <summary>
        /// Finds PageView's offset inside the ScrollView by adding the Y of each StackLayout
        /// between them. Ancestors of any other layout type add nothing. PageView must sit inside
        /// PageScrollView, because the walk stops only when it reaches a ScrollView.
        /// </summary>
        public static async Task ScrollToView(ScrollView PageScrollView, StackLayout PageView, bool Animate = false)
        {
            // Example: a view at Y 30 inside a StackLayout at Y 200 gives a target of 230.
            double ScrollY = PageView.Y;
            var BaseView = PageView.Parent;

            while (BaseView is not ScrollView)
            {
                if (BaseView is StackLayout)
                {
                    StackLayout Layout = (StackLayout)BaseView;
                    ScrollY += Layout.Y;
                }

                BaseView = BaseView.Parent;
            }
            
            // A target at or past the content height is replaced by the bottom offset. This path
            // calls ScrollToAsync directly, with no integer check or pause.
            if (ScrollY < PageScrollView.ContentSize.Height)
            {
                await PageScrollView.ScrollToAsync(0, ScrollY, Animate);
            }
            else
            {
                await ScrollToBottom(PageScrollView, Animate);
            }
        }

        /// <summary>
        /// Resets both axes by scrolling to the top and then to the left edge.
        /// </summary>
        public static async Task ScrollFirstPage(ScrollView PageScrollView, bool Animate = false)
        {
            await ScrollToTop(PageScrollView);
            await ScrollToLeft(PageScrollView);
        }

        /// <summary>
        /// Advances by one viewport width or height from the current offset. It returns early when
        /// the rounded target equals the rounded content size. For example, with ScrollX 0, width
        /// 360 and content 720, the first call goes to 360 and the next one stops at 720.
        /// </summary>
        public static async Task ScrollNextPage(ScrollView PageScrollView, bool ScrollHorizontal = true, bool Animate = false)
        {
            if (ScrollHorizontal)
            {
                int ScrollX = (int) Math.Round(PageScrollView.ScrollX + PageScrollView.Bounds.Width);
                if (ScrollX == (int) Math.Round(PageScrollView.ContentSize.Width))
                {
                    return;
                }
                await ScrollToX(PageScrollView, ScrollX, Animate);
            }
            else
            {
                int ScrollY = (int) Math.Round(PageScrollView.ScrollY + PageScrollView.Bounds.Height);
                if (ScrollY == (int) Math.Round(PageScrollView.ContentSize.Height))
                {
                    return;
                }
                await ScrollToY(PageScrollView, ScrollY, Animate);
            }
        }

        /// <summary>
        /// Steps back one viewport along the chosen axis. It does nothing when the offset is
        /// already 0 or less; for example, from 720 with width 360 it moves to 360.
        /// </summary>
        public static async Task ScrollPrevPage(ScrollView PageScrollView, bool ScrollHorizontal = true, bool Animate = false)
        {
            if (ScrollHorizontal)
            {
                if (PageScrollView.ScrollX <= 0)
                {
                    return;
                }
                int ScrollX = (int) Math.Round(PageScrollView.ScrollX - PageScrollView.Bounds.Width);
                await ScrollToX(PageScrollView, ScrollX, Animate);
            }
            else
            {
                if (PageScrollView.ScrollY <= 0)
                {
                    return;
                }
                int ScrollY = (int) Math.Round(PageScrollView.ScrollY - PageScrollView.Bounds.Height);
                await ScrollToY(PageScrollView, ScrollY, Animate);
            }
        }
        #endregion

        #region Validation methods

        /// <summary>
        /// The EditInt32 and EditDouble overloads share one pattern. On a parse failure they show
        /// the numeric-error alert, return focus to the control (through the LinkView when one is
        /// given) and return App.ID.NotSet. Callers tell failure from success by comparing the
        /// result with NotSet.
        /// </summary>
        public static async Task<int> EditInt32(LinkEntry Control, string EntryName)
        {
            if (!IsEntryNumeric(Control, out int Value))
            {
                await ShowEditAlert(EntryName, Language.Base.Settings_NumericError);
                Control.Focus();
                return App.ID.NotSet;
            }

            return Value;
        }

        public static async Task<int> EditInt32(DataEntryRow Control, string EntryName)
        {
            if (!IsEntryNumeric(Control, out int Value))
            {
                await ShowEditAlert(EntryName, Language.Base.Settings_NumericError);
                Control.Focus();
                return App.ID.NotSet;
            }

            return Value;
        }

        public static async Task<int> EditInt32(LinkView ControlLink, DataEntry Control, string EntryName)
        {
            if (!IsEntryNumeric(Control, out int Value))
            {
                await ShowEditAlert(EntryName, Language.Base.Settings_NumericError);
                ControlLink.Focus(Control);
                return App.ID.NotSet;
            }

            return Value;
        }

        public static async Task<int> EditInt32(LinkView ControlLink, DataEntryRow Control, string EntryName)
        {
            if (!IsEntryNumeric(Control, out int Value))
            {
                await ShowEditAlert(EntryName, Language.Base.Settings_NumericError);
                ControlLink.Focus(Control);
                return App.ID.NotSet;
            }

            return Value;
        }

        public static async Task<double> EditDouble(LinkEntry Control, string EntryName, NumberStyles NumberStyle = NumberStyles.AllowDecimalPoint)
        {
            if (!IsEntryNumeric(Control, out double Value, NumberStyle))
            {
                await ShowEditAlert(EntryName, Language.Base.Settings_NumericError);
                Control.Focus();
                return App.ID.NotSet;
            }

            return Value;
        }

        public static async Task<double> EditDouble(DataEntryRow Control, string EntryName, NumberStyles NumberStyle = NumberStyles.AllowDecimalPoint)
        {
            if (!IsEntryNumeric(Control, out double Value, NumberStyle))
            {
                await ShowEditAlert(EntryName, Language.Base.Settings_NumericError);
                Control.Focus();
                return App.ID.NotSet;
            }

            return Value;
        }

        public static async Task<double> EditDouble(LinkView ControlLink, DataEntryRow Control, string EntryName, NumberStyles NumberStyle = NumberStyles.AllowDecimalPoint)
        {
            if (!IsEntryNumeric(Control, out double Value, NumberStyle))
            {
                await ShowEditAlert(EntryName, Language.Base.Settings_NumericError);
                ControlLink.Focus(Control);
                return App.ID.NotSet;
            }

            return Value;
        }

        /// <summary>
        /// Overload that discards the parsed value and only reports whether the text parses as an
        /// int.
        /// </summary>
        public static bool IsEntryNumeric(DataEntry DataEntry)
        {
            int IntValue;
            return IsEntryNumeric(DataEntry, out IntValue);
        }

        /// <summary>
        /// Prefixing "0" lets empty text parse as 0, and "12" becomes "012", which is 12. A leading
        /// sign becomes "0-5", which fails, so negative input is reported as non-numeric.
        /// </summary>
        public static bool IsEntryNumeric(DataEntry DataEntry, out int EntryValue)
        {
            return int.TryParse("0" + DataEntry.Text.Trim(), out EntryValue);
        }

        public static bool IsEntryNumeric(DataEntryRow DataEntry)
        {
            int IntValue;
            return IsEntryNumeric(DataEntry, out IntValue);
        } 

        public static bool IsEntryNumeric(DataEntryRow DataEntry, out int EntryValue)
        {
            return int.TryParse("0" + DataEntry.Text.Trim(), out EntryValue);
        }

        /// <summary>
        /// Empty text becomes "0". AllowDecimalPoint is always added to the caller's style, so a
        /// decimal point is accepted even if the caller passes None. With a null format provider,
        /// double.TryParse uses the current culture, which decides whether "1.5" or "1,5" is
        /// accepted.
        /// </summary>
        public static bool IsEntryNumeric(DataEntryRow DataEntry, out double EntryValue, NumberStyles NumberStyle = NumberStyles.AllowDecimalPoint)
        {
            string EntryText = DataEntry.Text.Trim();
            if (EntryText == "")
            {
                EntryText = "0";
            }
            NumberStyle = (NumberStyle | NumberStyles.AllowDecimalPoint);
            return double.TryParse(EntryText, NumberStyle, null, out EntryValue);
        }

        /// <summary>
        /// Uses the same "0"-prefix parse. On failure int.TryParse sets the value to 0, so text
        /// that does not parse and empty text both return 0.
        /// </summary>
        public static int GetNumericEntry(DataEntryRow DataEntry)
        {
            int IntValue;
            int.TryParse("0" + DataEntry.Text.Trim(), out IntValue);
            return IntValue;
        }

        public static bool IsEntryNumeric(LinkEntry DataEntry)
        {
            int IntValue;
            return IsEntryNumeric(DataEntry, out IntValue);
        }

        /// <summary>
        /// Same as the DataEntryRow version, but it reads EntryText instead of Text.
        /// </summary>
        public static bool IsEntryNumeric(LinkEntry DataEntry, out int EntryValue)
        {
            return int.TryParse("0" + DataEntry.EntryText.Trim(), out EntryValue);
        }

        public static bool IsEntryNumeric(LinkEntry DataEntry, out double EntryValue, NumberStyles NumberStyle = NumberStyles.AllowDecimalPoint)
        {
            string EntryText = DataEntry.EntryText.Trim();
            if (EntryText == "")
            {
                EntryText = "0";
            }
            NumberStyle = (NumberStyle | NumberStyles.AllowDecimalPoint);
            return double.TryParse(EntryText, NumberStyle, null, out EntryValue);
        }

        public static int GetNumericEntry(LinkEntry DataEntry)
        {
            int IntValue;
            int.TryParse("0" + DataEntry.EntryText.Trim(), out IntValue);
            return IntValue;
        }

        /// <summary>
        /// Sets App.IsEditError before awaiting the alert, so the flag is already set while the
        /// alert is showing.
        /// </summary>
        public static async Task ShowEditAlert(string Title, string Message)
        {
            App.IsEditError = true;
            await App.Alert.ShowAlert(Title, Message, 0, 0, false, "");
        }
        #endregion

        #region Picker methods

        /// <summary>
        /// Removes the duplicate marker and everything after it. For example, "Tank" +
        /// PickerDuplicate + "2" gives "Tank". A marker at index 0 gives an empty string, and a
        /// name without a marker is returned unchanged.
        /// </summary>
        public static string GetPickerName(string PickerName)
        {
            int DupIndex = PickerName.IndexOf(PickerDuplicate);

            if (DupIndex < 0)
            {
                return PickerName;
            }
            else
            {
                return PickerName.Substring(0, DupIndex);
            }
        }
        #endregion
    }

    #region Control classes

    /// <summary>
    /// A page header laid out as a two-column grid, with a tappable back arrow and a centered
    /// title, above a line separator. It is sized from the current font-size factors when it is
    /// constructed.
    /// </summary>
    public class PageTitle : StackLayout
    {
        private Grid TitleGrid;
        private Image BackButton;
        private Label TitleLabel;
        private LineSeparator Separator;
        private double TopPadding;
        private double BottomPadding;

        public PageTitle()
        {
            TitleGrid = new Grid()
            {
                RowDefinitions = { new RowDefinition(GridLength.Auto) },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 0 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            // The column and the square arrow image share one size, LabelHeight ×
            // GetTextSizeFactor. For example, 18 × 2.4 gives 43.2 at Large, and a LabelHeight of 0
            // collapses the column.
            double ButtonWidth = Controls.LabelHeight * Controls.GetTextSizeFactor();
            TitleGrid.ColumnDefinitions[0].Width = ButtonWidth;

            BackButton = new Image()
            {
                WidthRequest = ButtonWidth,
                HeightRequest = ButtonWidth,
                Margin = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Source = "back_arrow.png"
            };
            TapGestureRecognizer BackButtonClicked = new TapGestureRecognizer();
            // Tapping the arrow calls App.NavigateBack.
            BackButtonClicked.Tapped += BackButton_Clicked;
            BackButton.GestureRecognizers.Add(BackButtonClicked);
            TitleGrid.Add(BackButton, 0, 0);

            TitleLabel = new Label();
            Controls.SetControl(TitleLabel, "", TextSizes.TextBody);
            TitleLabel.HorizontalOptions = LayoutOptions.Center;
            TitleLabel.VerticalOptions = LayoutOptions.Center;
            TitleGrid.Add(TitleLabel, 1, 0);


            Separator = new LineSeparator
            {
                Padding = new Thickness(5, 0, 0, 0)
            };

            // SetColors runs after the label and separator exist, because it writes to both.
            SetColors();
            this.Children.Add(TitleGrid);
            this.Children.Add(Separator);

            // Padding scales with the font factor. For example, at Large the top is 12.5 and the
            // bottom is 6.25.
            TopPadding = 10 * Controls.GetFontSizeFactor();
            BottomPadding = 5 * Controls.GetFontSizeFactor();
            this.Padding = new Thickness(0, TopPadding, 0, BottomPadding);
        }

        /// <summary>
        /// Setting the text goes through SetProperties, so colors are reapplied each time the title
        /// changes.
        /// </summary>
        public string Text
        {
            get
            {
                return TitleLabel.Text;
            }
            set
            {
                SetProperties(value);
            }
        }

        /// <summary>
        /// Read-only total of the padding, the separator's HeightRequest and the arrow's
        /// HeightRequest. The label's own height is not included.
        /// </summary>
        public double HeightRequest
        {
            get
            {
                return TopPadding + Separator.HeightRequest + BackButton.HeightRequest + BottomPadding;
            }
        }

        /// <summary>
        /// Write-only. It colors only the title label, not the layout behind it.
        /// </summary>
        public Color BackgroundColor
        {
            set
            {
                TitleLabel.BackgroundColor = value;
            }
        }

        /// <summary>
        /// Only false has an effect: it sets the arrow image's WidthRequest to 0, while the grid
        /// column keeps the width set in the constructor. Setting true does not restore the width.
        /// </summary>
        public bool ShowBackButton
        {
            set
            {
                if (!value)
                {
                    BackButton.WidthRequest = 0;
                }
            }
        }

        public void SetProperties(string TitleText)
        {
            TitleLabel.Text = TitleText;
            SetColors();
        }

        /// <summary>
        /// Reads the current App.Colors values each time it runs, so calling SetProperties picks up
        /// color changes made after construction.
        /// </summary>
        private void SetColors()
        {
            TitleLabel.TextColor = App.Colors.TextTitle;
            TitleLabel.BackgroundColor = App.Colors.PageBackground;
            Separator.SetColors();
        }

        private async void BackButton_Clicked(object? sender, TappedEventArgs e)
        {
            await App.NavigateBack();
        }
    }
    #endregion
}
