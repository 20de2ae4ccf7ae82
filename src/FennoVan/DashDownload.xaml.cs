/*
 * Lists shared dashes from the database one page at a time and, when one is tapped, writes that
 * dash's XML and its gauge images into local folders. StartRow and EndRow hold a 1-based inclusive
 * row window. GetNofDashes resets the window and loads the first page, Next and Prev shift it by
 * RowIncrement before calling GetDashes, and ShowButtons rebuilds the page label and button states
 * from those same fields. Each listed dash is a DashLayout whose tap recognizers all lead to
 * DashLayout_Clicked, which backs up the current vehicle dash, confirms and downloads, and
 * restores the backup if the download does not succeed.
 */
using CommunityToolkit.Maui.Converters;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Gauges;

namespace FennoVan
{
    public partial class DashDownload : BasePage
    {
        /// <summary>
        /// Last row of the current window, inclusive; NextButton_Clicked caps it at NofDashes.
        /// </summary>
        int EndRow;
        int NofDashes;
        int PageNo;
        int NofPages;
        /// <summary>
        /// Rows fetched for the current window; once a slot has been turned into a DashLayout it is
        /// overwritten with an empty DashesClass.
        /// </summary>
        Database.DashesClass[] Dashes;
        DashLayout DashLayout1;
        int StartRow = 1;
        /// <summary>
        /// Page size, taken from settings, capped at NofDashes in GetNofDashes and forced to 10 by
        /// ShowButtons when it is not positive.
        /// </summary>
        int RowIncrement = App.Settings.Data.DownloadCount;
        /// <summary>
        /// Set by OnNavigate so that a GetDashes loop still running stops adding layouts; ClearPage
        /// clears it.
        /// </summary>
        bool CancelDownload;
        /// <summary>
        /// Guards GetDashes against overlapping calls, such as repeated Next taps while a fetch is
        /// awaited.
        /// </summary>
        bool IsRetrievingDashes;
        /// <summary>
        /// Set when a new page size has already reloaded the list; CheckDashesPerPage consumes it
        /// so the Prev or Next click that committed the size does not also move the window.
        /// </summary>
        bool IsDashesPerPageChanged;
        double ButtonWidth;
        /// <summary>
        /// Static, so it is shared by every DashLayout and the out-of-memory alert from screenshot
        /// handlers appears only once; ClearPage resets it.
        /// </summary>
        static bool NotEnoughMemory;

        /// <summary>
        /// Placeholder in the localized confirm and success texts that is replaced with the dash
        /// name.
        /// </summary>
        const string DashNameToken = "#DashName#";

        public DashDownload()
        {
            Controls.PrefixWidthPercent = 20;
            IgnoreOrientationChange = true;
            InitializeComponent();
        }

        /// <summary>
        /// Loads the row count and the first page. When GetNofDashes fails it has already navigated
        /// back, so this returns without enabling the page; otherwise the dashes-per-page entry is
        /// shown in place of the page label.
        /// </summary>
        public override async Task OnStartup(bool IgnoreAlerts = false)
        {
            await base.OnStartup(true);
            if (!await GetNofDashes())
                return;

            PageButton.IsVisible = false;
            DashesPerPageEntry.IsVisible = true;
            await App.EnablePage();
        }

        /// <summary>
        /// Setting CancelDownload here makes a GetDashes loop that is still running return early
        /// once the user leaves the page.
        /// </summary>
        public override async Task<bool> OnNavigate()
        {

            await base.OnNavigate();
            CancelDownload = true;
            return true;
        }

        /// <summary>
        /// Resets the window and empties the list before setting labels; ButtonWidth is zeroed so
        /// the size handlers recompute it.
        /// </summary>
        public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
        {
            await base.ShowPage(this, this.PageScrollView, true);
            //
            ClearPage();
            await App.EnablePage();
            //
            PageTitle.SetProperties(Title);
            //
            DashesPerPageEntry.SetProperties(App.Settings.Data.DownloadCount, Language.Base.Dash_Download_DashesPerPage);
            PrevButton.SetProperties(Language.Base.Dash_Download_Prev);
            PageButton.SetProperties(Language.Base.Dash_Download_Retrieving);
            NextButton.SetProperties(Language.Base.Dash_Download_Next);
            LineSeparator01.SetColors();
            ButtonWidth = 0;
        }

        /// <summary>
        /// Restarts paging at row 1. For example, with a DownloadCount of 25 and 7 dashes,
        /// RowIncrement and EndRow both become 7, which gives one page. A count of zero or less
        /// shows an error, navigates back and returns false.
        /// </summary>
        async Task<bool> GetNofDashes()
        {
            StartRow = 1;
            RowIncrement = App.Settings.Data.DownloadCount;
            PageButton.SetProperties(Language.Base.Dash_Download_Retrieving);
            PageButton.IsVisible = true;
            DashesPerPageEntry.IsVisible = false;
            //
            NofDashes = App.Database.GetNofDashes();
            if (NofDashes <= 0)
            {
                await Alert.ShowAlert(Language.Base.Dash_Customize_Download, Language.Base.Dash_DownLoad_DBError + Language.Base.Common_ContactSupportNewLine);
                await App.NavigateBack();
                return false;
            }

            if (RowIncrement > NofDashes)
                RowIncrement = NofDashes;

            EndRow = RowIncrement;
            await GetDashes(NextButton);

            ShowButtons();
            return true;
        }

        void ClearPage()
        {
            RowIncrement = App.Settings.Data.DownloadCount;
            StartRow = 1;
            EndRow = RowIncrement;
            DashPickerLayout.Children.Clear();
            NotEnoughMemory = false;
            CancelDownload = false;
        }

        /// <summary>
        /// Always passes false for IsMoreDataToConnect to the base, whatever the caller supplied,
        /// and returns the base result.
        /// </summary>
        public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
        {
            if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
                return false;
            return true;
        }

        async Task GetDashes(AppButton RetrieveButton)
        {
            // A second call made while a fetch is in progress returns at once, without touching
            // the list or the buttons.
            if (IsRetrievingDashes)
                return;
            IsRetrievingDashes = true;
            //
            try
            {
                await App.DisablePage();
                // The scroll view stays hidden while the database call is awaited; a null result
                // leaves the page by navigating back.
                PageScrollView.IsVisible = false;
                Dashes = await App.Database.GetDashes(StartRow, EndRow);
                PageScrollView.IsVisible = true;
                //
                if (Dashes == null)
                {
                    await App.NavigateBack();
                    return;
                }
                DashPickerLayout.Children.Clear();
                DashPickerLayout.IsEnabled = false;
                for (int j = 0; j < Dashes.Length; j++)
                {
                    // Returning here leaves a partial list, but the finally block still re-enables
                    // the page and refreshes the buttons.
                    if (CancelDownload)
                        return;
                    if (Dashes[j] != null)
                    {
                        // Each of the six recognizers is wired to the same handler, so tapping any
                        // part of the entry starts the same download.
                        DashLayout1 = new DashLayout(Dashes[j]);
                        DashLayout1.TapGesture1.Tapped += DashLayout_Clicked;
                        DashLayout1.TapGesture2.Tapped += DashLayout_Clicked;
                        DashLayout1.TapGesture3.Tapped += DashLayout_Clicked;
                        DashLayout1.TapGesture4.Tapped += DashLayout_Clicked;
                        DashLayout1.TapGesture5.Tapped += DashLayout_Clicked;
                        DashLayout1.TapGesture6.Tapped += DashLayout_Clicked;
                        DashPickerLayout.Children.Add(DashLayout1);

                        // The layout keeps its own reference to the original row, so this only
                        // drops the array's hold on it.
                        Dashes[j] = new Database.DashesClass();
                    }
                }
            }
            catch (System.OutOfMemoryException)
            {
                await App.DashDownloadOutOfMemory();
                return;
            }
            catch (Exception ex)
            {
                await Email.SendNotification("DashDownload GetDashes", ex, Helper.GetMethodTrace());
                return ;
            }
            finally
            {
                // Runs on every exit, including cancel, null result and exceptions, so the page
                // never stays disabled and the guard never stays set.
                IsRetrievingDashes = false;
                await Controls.ScrollToTop(PageScrollView, false);
                DashPickerLayout.IsEnabled = true;
                await App.EnablePage();
                ShowButtons();
            }
        }

        /// <summary>
        /// Reads the name from Children[0], which the DashLayout constructor always adds as its
        /// name DataText. The vehicle dash is backed up first and restored only on failure;
        /// declining the confirmation also counts as failure.
        /// </summary>
        async Task<bool> DownloadDash(DashLayout DashLayout)
        {
            DataText DashName = (DataText)DashLayout.Children[0];
            await App.DisablePage();
            //
            App.VehicleDash.Backup();
            bool DownloadSuccessful = await DownloadDash(DashLayout.Dash.Id, DashName.Text);
            //
            await App.EnablePage();
            //
            if (!DownloadSuccessful)
                await App.VehicleDash.Restore(false, true);
            return DownloadSuccessful;
        }

        /// <summary>
        /// Confirms with the user, loads the dash bytes and its images, and checks every target
        /// file name before anything is written, so a bad image name aborts before the XML exists.
        /// Any exception while writing yields the failure alert; either outcome is shown once, at
        /// the end.
        /// </summary>
        async Task<bool> DownloadDash(Guid DashId, string DashName)
        {
            string DashNameId = "Dash " + DashName + ", DashId=" + DashId.ToString() ;
            //
            if (!await Alert.ShowConfirmAlertOkCancel(Language.Base.Dash_Customize_Download, Language.Base.Dash_DownLoad_Confirm.Replace(DashNameToken, DashName)))
                return false;
            //
            byte[] Dash = new byte[0];
            if (!App.Database.GetDash(DashId, ref Dash))
            {
                EventLog.LogMessage("DashDownLoad Database.GetDash failed for " + DashNameId, false);
                await Alert.ShowAlert(Language.Base.Dash_Customize_Download, Language.Base.Dash_DownLoad_Failed + Language.Base.Common_ContactSupportNewLine);
                return false;
            }
            //
            Database.DashImageClass[] DashImages = new Database.DashImageClass[0];
            if (!App.Database.GetDashImages(DashId, ref DashImages))
            {
                EventLog.LogMessage("DashDownLoad Database.GetDashImages failed for " + DashNameId, false);
                await Alert.ShowAlert(Language.Base.Dash_Customize_Download, Language.Base.Dash_DownLoad_Failed + Language.Base.Common_ContactSupportNewLine);
                return false;
            }
            string AlertMessage;
            //
            string FileName = DashName + ".xml";
            string FilePath = System.IO.Path.Combine(BfVehicleDash.DashesAppPath, FileName);
            bool DownloadSuccessful;
            //
            try
            {
                if (!IsInsideFolder(BfVehicleDash.DashesAppPath, FileName))
                    throw new System.IO.IOException("Invalid file name " + FileName);
                if (DashImages != null)
                {
                    foreach (var Image in DashImages)
                    {
                        if (!IsInsideFolder(BfVehicleDash.GaugesImagePath, Image.FileName))
                            throw new System.IO.IOException("Invalid image file name " + Image.FileName);
                    }
                }
                //
                Helper.WriteFileBytes(BfVehicleDash.DashesAppPath, FileName, Dash);
                //
                if (DashImages != null)
                {
                    if (DashImages.Length > 0)
                    {
                        foreach (var Image in DashImages)
                            Helper.WriteFileBytes(BfVehicleDash.GaugesImagePath, Image.FileName, Image.Image);
                    }
                }
                DownloadSuccessful = true;
                AlertMessage = Language.Base.Dash_DownLoad_Success.Replace(DashNameToken, DashName);
            }
            catch (Exception ex)
            {
                EventLog.LogMessage("DashDownLoad Exception for " + DashNameId, ex, Helper.GetMethodTrace());
                AlertMessage = Language.Base.Dash_DownLoad_Failed + Language.Base.Common_ContactSupportNewLine;
                DownloadSuccessful = false;
            }
            await Alert.ShowAlert(Language.Base.Dash_Customize_Download, AlertMessage);
            return DownloadSuccessful;
        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the file to start with the base plus a
        /// separator. For example, base /data/dashes with name ../x.xml resolves to /data/x.xml,
        /// which fails against the prefix /data/dashes/. An empty name returns false, an empty base
        /// means the current directory, and the ordinal comparison is case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string BasePath, string FileName)
        {
            if (string.IsNullOrEmpty(FileName))
                return false;
            string BaseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(BasePath) ? "." : BasePath);
            string FileFull = System.IO.Path.GetFullPath(System.IO.Path.Combine(BaseFull, FileName));
            string Prefix = BaseFull.EndsWith(System.IO.Path.DirectorySeparatorChar) ? BaseFull : BaseFull + System.IO.Path.DirectorySeparatorChar;
            return FileFull.StartsWith(Prefix, StringComparison.Ordinal);
        }

        #region "Event Handlers"

        /// <summary>
        /// Matches the buttons to the narrower one unless this button needs more room. For example,
        /// Prev 120 wide, Next 100 wide and Prev desired 90 give ButtonWidth 100, Prev requests
        /// 100, and the page button requests 150.
        /// </summary>
        private void PrevButton_SizeChanged(object sender, EventArgs e)
        {
            ButtonWidth = Math.Min(PrevButton.Width, NextButton.Width);
            if (PrevButton.DesiredSize.Width > ButtonWidth)
                ButtonWidth = PrevButton.DesiredSize.Width;
            else
                PrevButton.WidthRequest = ButtonWidth;
            PageButton.WidthRequest = ButtonWidth * 1.5;
        }

        /// <summary>
        /// Mirror of PrevButton_SizeChanged, with the roles of the two buttons swapped.
        /// </summary>
        private void NextButton_SizeChanged(object sender, EventArgs e)
        {
            ButtonWidth = Math.Min(NextButton.Width, PrevButton.Width);
            if (NextButton.DesiredSize.Width > ButtonWidth)
                ButtonWidth = NextButton.DesiredSize.Width;
            else
                NextButton.WidthRequest = ButtonWidth;
            PageButton.WidthRequest = ButtonWidth * 1.5;
        }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            // If the click commits a new page size, the list has already been reloaded from row 1,
            // so the window is not moved.
            if (await CheckDashesPerPage())
                return;
            // With RowIncrement 10 and 25 dashes, the window 11–20 becomes 21–30 and is then
            // capped to 21–25.
            StartRow += RowIncrement;
            EndRow += RowIncrement;
            if (EndRow > NofDashes)
                EndRow = NofDashes;
            await GetDashes(NextButton);
        }

        private async void PrevButton_Clicked(object sender, EventArgs e)
        {
            if (await CheckDashesPerPage())
                return;
            // A full window spans RowIncrement minus one rows, so this branch covers full pages as
            // well as the short last page: 21–25 becomes 11–20, and 11–20 becomes 1–10.
            if ((EndRow - StartRow) < RowIncrement)
                EndRow = StartRow - 1;
            else
                EndRow -= RowIncrement;
            StartRow -= RowIncrement;
            await GetDashes(PrevButton);
        }

        /// <summary>
        /// Toggles between the page label and the dashes-per-page entry; only one of them is
        /// visible at a time.
        /// </summary>
        private void PageButton_Clicked(object sender, EventArgs e)
        {
            if (PageButton.IsVisible)
            {
                PageButton.IsVisible = false;
                DashesPerPageEntry.IsVisible = true;
            }
            else
            {
                PageButton.IsVisible = true;
                DashesPerPageEntry.IsVisible = false;
            }
        }

        /// <summary>
        /// Commits the entry directly only when there is a single page; otherwise the value is
        /// committed by CheckDashesPerPage on the next Prev or Next tap.
        /// </summary>
        private async void DashesPerPage_Completed(object sender, EventArgs e)
        {
            if (NofPages == 1)
                await DashesPerPage_Completed();
        }
        #endregion

        /// <summary>
        /// Returns true only when the entry was open and its commit changed the page size, which
        /// already triggered a reload.
        /// </summary>
        private async Task<bool> CheckDashesPerPage()
        {
            if (DashesPerPageEntry.IsVisible)
            {
                await DashesPerPage_Completed();
                if (IsDashesPerPageChanged)
                {
                    IsDashesPerPageChanged = false;
                    return true;
                }
            }
            return false;
        }

        private async Task DashesPerPage_Completed()
        {
            // A value of zero or less is replaced by 10. A changed value is saved, marked for
            // persistence and triggers GetNofDashes, which restarts at row 1 with the new size.
            int RetVal = await Controls.EditInt32(DashesPerPageEntry, Language.Base.Dash_Download_DashesPerPage);
            if (RetVal <= 0)
            {
                RetVal = 10;
                DashesPerPageEntry.Text = RetVal.ToString();
            }
            PageButton.IsVisible = true;
            DashesPerPageEntry.IsVisible = false;
            if (App.Settings.Data.DownloadCount != RetVal)
            {
                App.Settings.Data.DownloadCount = RetVal;
                App.Settings.IsUpdated = true;
                DashesPerPageEntry.Text = RetVal.ToString();
                IsDashesPerPageChanged = true;
                await GetNofDashes();
            }
        }

        void ShowButtons()
        {
            // Prev is enabled only once the window starts beyond the first page.
            PrevButton.IsEnabled = StartRow > RowIncrement;

            int NofDashesLeft = NofDashes - EndRow;
            if (RowIncrement <= 0)
                RowIncrement = 10;
            // Integer division gives the page: StartRow 11 with RowIncrement 10 gives 11/10+1 = 2.
            PageNo = (int)StartRow / RowIncrement + 1;
            NofPages = (int)Helper.RoundUp((double)((double)NofDashes / (double)RowIncrement));
            PageButton.Text = Language.Base.Dash_Download_Page + PageNo.ToString() + " of " + NofPages.ToString();
            PageButton.WidthRequest = PrevButton.WidthRequest;
            // Next stays enabled while any rows remain after EndRow.
            NextButton.IsEnabled = (NofDashesLeft) > 0;
        }

        /// <summary>
        /// Recognizers attached to the child views report that child as sender, so its Parent is
        /// used; the recognizer on the layout itself reports the DashLayout directly.
        /// </summary>
        async void DashLayout_Clicked(object sender, EventArgs e)
        {
            DashLayout DashLayout = sender as DashLayout ?? (DashLayout)((View)sender).Parent;
            await DownloadDash(DashLayout);
        }

        /// <summary>
        /// Stacks name, email, device, notes, screenshot and a separator for one dash. Five tap
        /// recognizers sit on the children and one on the layout itself, and the page subscribes to
        /// all of them.
        /// </summary>
        public class DashLayout : StackLayout
        {
            Image ScreenshotImage;
            public Database.DashesClass Dash;
            public TapGestureRecognizer TapGesture1;
            public TapGestureRecognizer TapGesture2;
            public TapGestureRecognizer TapGesture3;
            public TapGestureRecognizer TapGesture4;
            public TapGestureRecognizer TapGesture5;
            public TapGestureRecognizer TapGesture6;

            public DashLayout(Database.DashesClass Dash)
            {
                this.Dash = Dash;
                Orientation = StackOrientation.Vertical;
                HorizontalOptions = LayoutOptions.Start;
                //
                DataText DashName = new DataText();
                // Must stay the first child, because DownloadDash casts Children[0] to DataText to
                // read the name.
                DashName.SetProperties(Dash.Name, Language.Base.Dash_DownLoad_Name);
                Children.Add(DashName);
                //
                DataText EmailAddress = new DataText();
                EmailAddress.SetProperties(Dash.EmailAddress, Language.Base.Dash_DownLoad_Email);
                Children.Add(EmailAddress);
                //
                string DeviceMakeModel = Dash.DeviceType + " " + Dash.DeviceMake + " " + Dash.DeviceModel;
                DataText Device = new DataText();
                Device.SetProperties(DeviceMakeModel, Language.Base.Dash_DownLoad_Device);
                Children.Add(Device);
                //
                LinkData DashNotes = new LinkData();
                DashNotes.SetProperties(Language.Base.Dash_DownLoad_Notes, Dash.Notes);
                Children.Add(DashNotes);
                //
                ScreenshotImage = new Image();
                ScreenshotImage.Aspect = Aspect.AspectFit;
                ScreenshotImage.VerticalOptions = LayoutOptions.Start;
                ScreenshotImage.HorizontalOptions = LayoutOptions.Fill;
                ScreenshotImage.Margin = new Thickness(-5, 0, 0, 0);
                ScreenshotImage.SizeChanged += ScreenshotImage_SizeChanged;
                //
                ScreenshotImage.Source = App.ImageSourceConverter.ConvertFrom(Dash.Screenshot, null);
                Children.Add(ScreenshotImage);
                //
                Children.Add(new LineSeparator());
                //
                TapGesture1 = new TapGestureRecognizer();
                TapGesture1.NumberOfTapsRequired = 1;
                DashName.GestureRecognizers.Add(TapGesture1);
                //
                TapGesture2 = new TapGestureRecognizer();
                TapGesture2.NumberOfTapsRequired = 1;
                EmailAddress.GestureRecognizers.Add(TapGesture2);
                //
                TapGesture3 = new TapGestureRecognizer();
                TapGesture3.NumberOfTapsRequired = 1;
                Device.GestureRecognizers.Add(TapGesture3);
                //
                TapGesture4 = new TapGestureRecognizer();
                TapGesture4.NumberOfTapsRequired = 1;
                DashNotes.GestureRecognizers.Add(TapGesture4);
                //
                TapGesture5 = new TapGestureRecognizer();
                TapGesture5.NumberOfTapsRequired = 1;
                ScreenshotImage.GestureRecognizers.Add(TapGesture5);
                //
                TapGesture6 = new TapGestureRecognizer();
                TapGesture6.NumberOfTapsRequired = 1;
                GestureRecognizers.Add(TapGesture6);
            }

            /// <summary>
            /// The first time the image lays out with a width above 1, it is tagged through ClassId
            /// so the handler acts only once, and the dash's screenshot bytes are replaced with an
            /// empty array. An allocation failure produces one alert for all layouts; any other
            /// error is reported by email. In both cases the image falls back to no_image.png.
            /// </summary>
            private async void ScreenshotImage_SizeChanged(object sender, EventArgs e)
            {
                try
                {
                    Image image = (Image)sender;
                    if (image.Width <= 1)
                        return;
                    if (image.ClassId == "Resized")
                        return;
                    image.ClassId = "Resized";
                    Dash.Screenshot = new byte[0];
                }
                catch (Exception ex)
                {
                    if (ex.Message.Contains("Failed to allocate"))
                    {
                        if (NotEnoughMemory == false)
                        {
                            NotEnoughMemory = true;
                            EventLog.LogMessage("DashDownLoad ScreenshotImage_SizeChanged", ex, true, false);
                            await App.Alert.ShowAlert(Language.Base.Dash_Customize_Download, Language.Base.Dash_Customize_DownloadMemory);
                        }
                    }
                    else
                        await Email.SendException("DashDownLoad ScreenshotImage_SizeChanged", ex, Helper.GetMethodTrace());
                    ScreenshotImage.Source = ImageSource.FromStream(() => { return new System.IO.FileStream("no_image.png", System.IO.FileMode.Open, System.IO.FileAccess.Read); });
                }
            }
        }
    }
}
