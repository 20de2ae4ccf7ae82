namespace FennoVan;

public partial class TPMSConfig : SettingsPage
{
    private DataPicker TPMSVendorPicker;
    private DataEntryRow[] NofTiresEntry = new DataEntryRow[6];
    private CheckBoxRow[] TrailerCheckBox = new CheckBoxRow[6];
    private const string TPMSAxleToken = "#TPMSAxle#";
    private bool TPMSEnabled;
    private bool IsEditingTires;

    //*************************************************************************
    //*************************************************************************

    #region Methods

    #region Startup and Navigation

    //=========================================================================

    /// <summary>
    /// Constructor for the page.
    /// </summary>

    public TPMSConfig()
    {
        //--------------------

        InitializeComponent();
    }

    //=========================================================================

    /// <summary>
    /// 
    /// Called during Initial startup as a place to connect Bluetooth, USB, etc.
    /// If you are on a settings page that needs to behave like the previous settings page when you hit 
    /// the back / home arrows at the top left (another settings page you come in from), set ContinueReconnectingAndRevertBackAPage
    /// to indicate you're in the middle of processing, and error handling needs to allow you to stay on this settings
    /// page until the new connection goes through.
    /// 
    /// </summary>
    /// 
    /// <param name="IgnoreAlerts">
    /// If TRUE, any alerts are ignored.  During some repeating events, processing will not be done
    /// if alerts pop up due to potential threading issues.
    /// </param>

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        //--------------------

        await base.OnStartup(true);
    }

    //=========================================================================

    /// <summary>
    /// Method that is called when navigation occurs.
    /// </summary>

    public override async Task<bool> OnNavigate()
    {
        //--------------------

        if (!await EditPage())
            return false;

        // Validation runs before the base navigation, so any invalid axle entry stops the
        // navigation and keeps the user on this page with its alert shown.
        await base.OnNavigate();

        //Check to see if TPMS is enabled

        if (TPMSEnabled != App.Settings.Data.TPMSEnabled)
        {
            // Settings and the restart flag are touched only when the checkbox state differs from
            // the saved value, so leaving the page unchanged does not request a restart.
            App.Settings.Data.TPMSEnabled = TPMSEnabled;
            App.Settings.IsUpdated = true;
            App.RestartApp = true;
        }

        //Leave the page

        return true;
    }
    //=========================================================================

    /// <summary>
    /// Establishes a connection to the vehicle data, which will include
    /// Bluetooth, USB, and any other appropriate interface.
    /// 
    /// <returns>
    /// TRUE if connection was successful.
    /// </returns>
    /// 
    /// <param name="ForceMonitoring">
    /// If TRUE, force the monitoring on a connection; normally this is set
    /// off by Connect's calling process.
    /// </param>
    /// 
    /// <param name="ForceShowVehicleVIN">
    /// If TRUE, force the vehicle VIN to be shown.
    /// </param>
    /// 
    /// <param name="IsReconnectingData">
    /// If TRUE, the data is being reconnected.  This is used in error messages
    /// to show which page needs to be reselected when connection is lost.
    /// </param>
    /// 
    /// <param name="IsMoreDataToConnect">
    /// If TRUE, there is more data that has to be read, and likely we're within
    /// a repetitive read.  Do not log these.
    /// </param>
    /// 
    /// </summary>

    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        //--------------------

        //Note: even though this connects to data, we really don't want to connect to data since we're
        //monitoring pressures.  ConnectData sets up the monitoring for a base data connection and 
        //interface, but here we're doing custom things.
        if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
            return false;

        return true;
    }
    //=========================================================================

    /// <summary>
    /// Method called to activate and show a page.  This is called internally by the Shell, so don't call directly; instead, call
    /// PageMgr.SelectPage.
    /// </summary>
    /// 
    /// <param name="ContentPage">
    /// Content page to use for the page.
    /// </param>
    /// 
    /// <param name="PageScrollView">
    /// Scroll view to use for the page.
    /// </param>
    /// 
    /// <param name="ScrollToTop">
    /// If TRUE, the page is scrolled to the top.  Typically this is set in most cases as we don't want
    /// to land at the bottom of the page, so it defaults to TRUE.  It can be FALSE on pages
    /// like ATCommand / OBD Raw that respond to data events and need to stay wherever the user 
    /// has scrolled to.
    /// </param> 

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        // The arguments passed in are ignored. This page always supplies itself, its own scroll
        // view and scroll-to-top.
        await base.ShowPage(this, this.PageScrollView, true);
        ClearPage();

        //TPMS Vendor
        PageTitle.SetProperties(Title);
        TPMSVendorLink.SetProperties(Language.Base.Settings_TPMSVendor, Language.Base.Settings_TPMSVendorText);
        TPMSVendorLink.Picker.SetProperties(Language.Base.Settings_TPMSSelectVendor, "");
        // The vendor list is built only the first time the page is shown. TPMSVendorPicker is
        // assigned only in this branch and keeps that reference when the page is shown again.
        if (TPMSVendorLink.Picker.Count == 0)
        {
            TPMSVendorPicker = TPMSVendorLink.Picker; 
            TPMSVendorPicker.Clear();

            // The items must be added in TPMSVendors order, because the selected index is cast
            // directly to and from the enum.
            TPMSVendorPicker.Add(Helper.FormatEnum(TPMSVendors.None));
            TPMSVendorPicker.Add(Helper.FormatEnum(TPMSVendors.PressurePro));
        }
        TPMSVendorPicker.SelectedIndex = ((int)App.Settings.Data.TPMSVendor);

        //TPMS Enabled
        TPMSEnabled = App.Settings.Data.TPMSEnabled;
        TPMSEnabledCheckBox.SetProperties(TPMSEnabled, Language.Base.Settings_TPMSEnabled, Language.Base.Settings_TPMSEnabledText, "");
        // The checkbox is enabled when monitoring is already on or axle 1 has tires. It is also
        // re-enabled when axle 1 is given tires.
        TPMSEnabledCheckBox.IsEnabled = (TPMSEnabled == true) || (App.Settings.Data.TPMSAxles[0].Tires > 0);

        //Tires
        AxleTitle.Text = Language.Base.Settings_TPMSAxle;
        TiresTitle.Text = Language.Base.Settings_TPMSTires;
        TrailerTitle.Text = Language.Base.Settings_TPMSTrailer;

        ShowAxle(1, NofTires1Entry, Trailer1CheckBox);
        ShowAxle(2, NofTires2Entry, Trailer2CheckBox);
        ShowAxle(3, NofTires3Entry, Trailer3CheckBox);
        ShowAxle(4, NofTires4Entry, Trailer4CheckBox);
        ShowAxle(5, NofTires5Entry, Trailer5CheckBox);
        ShowAxle(6, NofTires6Entry, Trailer6CheckBox);

        //Finish up
        LineSeparator01.SetColors();
    }

    //=========================================================================

    private void ShowAxle(int Axle, DataEntryRow NofTiresEntry, CheckBoxRow TrailerCheckBox)

    {
        int i;

        //--------------------

        i = Axle - 1;

        NofTiresEntry.SetProperties(App.Settings.Data.TPMSAxles[i].Tires, " " + Axle.ToString());
        TrailerCheckBox.IsChecked = App.Settings.Data.TPMSAxles[i].IsTrailer;
        TrailerCheckBox.IsEnabled = (App.Settings.Data.TPMSAxles[i].Tires > 0);

        // The arrays are filled here. EditPage, NofTires_Edit and Trailer_Edit index them by axle
        // 0-5, so ShowPage must run before any of those.
        this.NofTiresEntry[i] = NofTiresEntry;
        this.TrailerCheckBox[i] = TrailerCheckBox;

    }

    //=========================================================================

    /// <summary>
    /// Method used to clear the page prior to loading the data.
    /// </summary>

    private void ClearPage()

    {
        //--------------------

        TPMSVendorLink.Close();

    }

    //=========================================================================

    /// <summary>
    /// Edits the pages.  If any have errors, an alert is set up to show
    /// the error, and the page information gets reloaded.
    /// </summary>

    private async Task<bool> EditPage()

    {
        int AxleNumber;

        //--------------------

        AxleNumber = 0;
        // Axles are validated in order from front to back, and validation stops at the first one
        // that fails.
        while (AxleNumber < 6)
        {
            if (!await NofTires_Edit(NofTiresEntry[AxleNumber], AxleNumber))
                return false;
            AxleNumber++;
        }

        return true;

    }

    //=========================================================================

    #endregion

    #region Events

    //=========================================================================

    private void TPMSVendor_Clicked(object sender, EventArgs e)

    {
        //--------------------

        TPMSVendorPicker.IsVisible = !TPMSVendorPicker.IsVisible;

        if (!TPMSVendorPicker.IsVisible)
            TPMSVendorPicker_Completed();
    }

    //=========================================================================

    private void TPMSVendorPicker_Completed()

    {

        //--------------------

        TPMSVendorPicker.IsVisible = false;

    }

    //=========================================================================

    private void TPMSVendor_SelectedIndexChanged(object sender, EventArgs e)

    {
        //--------------------

        if (TPMSVendorPicker.SelectedIndex < 0)
            return;

        if (App.Settings.Data.TPMSVendor != (TPMSVendors)TPMSVendorPicker.SelectedIndex)
        {
            App.Settings.Data.TPMSVendor = (TPMSVendors)TPMSVendorPicker.SelectedIndex;
            App.Settings.IsUpdated = true;
        }

        // With no vendor selected there is nothing to monitor, so the enabled box is cleared along
        // with the local flag.
        if (App.Settings.Data.TPMSVendor == TPMSVendors.None)
        {
            TPMSEnabledCheckBox.IsChecked = false;
            TPMSEnabled = TPMSEnabledCheckBox.IsChecked;
        }
    }

    //=========================================================================

    private async void TPMSEnabled_Checked(object sender, EventArgs e)

    {
        //--------------------

        if (App.Settings.Data.TPMSVendor == TPMSVendors.None)
        {
            // Unchecking the box here raises Checked again with IsChecked FALSE, and that second
            // call exits through the return below without showing an alert.
            if (TPMSEnabledCheckBox.IsChecked)
            {
                TPMSEnabledCheckBox.IsChecked = false;
                await Alert.ShowAlert(Language.Base.Settings_TPMSTitle, Language.Base.Settings_TPMSNoVendor);
            }
            return;
        }

        await UpdateTPMSEnable();
    }

    //=========================================================================

    /// <summary>
    /// Updates the enable variable and displays the prompt
    /// to recycle the app.
    /// </summary>

    private async Task UpdateTPMSEnable()

    {
        //--------------------

        TPMSEnabled = TPMSEnabledCheckBox.IsChecked;

        // The restart prompt is shown only when the new state differs from the saved setting. The
        // save itself and the restart request happen in OnNavigate.
        if (TPMSEnabled != App.Settings.Data.TPMSEnabled)
            await Alert.ShowAlert(Language.Base.Settings_TPMS, Language.Base.Settings_TPMSRestartApp);

    }

    //=========================================================================

    private async void NofTiresEntry_Completed(object sender, EventArgs e)
    {
        StackLayout Layout;
        DataEntryRow NofTiresEntry;
        int AxleNumber;

        //--------------------

        //Object setup
        Layout = (StackLayout)((Entry)sender).Parent;
        NofTiresEntry = (DataEntryRow)Layout.Parent;
        if (!NofTiresEntry.IsEnabled)
            return;

        //Find the axle of this entry
        AxleNumber = -1;
        if (NofTiresEntry == NofTires1Entry) AxleNumber = 0;
        else if (NofTiresEntry == NofTires2Entry) AxleNumber = 1;
        else if (NofTiresEntry == NofTires3Entry) AxleNumber = 2;
        else if (NofTiresEntry == NofTires4Entry) AxleNumber = 3;
        else if (NofTiresEntry == NofTires5Entry) AxleNumber = 4;
        else if (NofTiresEntry == NofTires6Entry) AxleNumber = 5;

        if (!await NofTires_Edit(NofTiresEntry, AxleNumber))
            NofTiresEntry.Focus();
    }

    //=========================================================================
    private async Task<bool> NofTires_Edit(DataEntryRow NofTiresEntry, int AxleNumber)
    {
        string Title;
        int Tires;
        CheckBoxRow TrailerCheckBox;
        int Tires2;

        //--------------------

        if (!IsPageLoaded)
            return true;

        //With the alert, this will refire, so shut off if this happens
        if (IsEditingTires)
            return true;
        IsEditingTires = true;

        try
        {
            // Axle numbers shown to the user are 1-based, while AxleNumber is a 0-based index.
            Title = Language.Base.Settings_TPMSAxleTire.Replace(TPMSAxleToken, (AxleNumber + 1).ToString());

            // An empty entry is treated as zero tires, which means the axle is unused.
            if (NofTiresEntry.Text.Trim() == "")
                NofTiresEntry.Text = "0";

            Tires = await Controls.EditInt32(NofTiresEntry, Title);
            if (Tires < 0)
                return false;

            // The allowed tire counts are 0, 2, 3 and 4. A single tire, or more than four, is
            // rejected with the same message.
            if (Tires == 1)
            {
                await Alert.ShowAlert(Title, Language.Base.Settings_TPMSTireEdit);
                return false;
            }

            if (Tires > 4)
            {
                await Alert.ShowAlert(Title, Language.Base.Settings_TPMSTireEdit);
                return false;
            }

            // Axles must be filled from the front with no gaps. An axle may not drop to zero while
            // the next axle still has tires. The last axle (index 5) has no successor, so it skips
            // this check.
            if (AxleNumber < 5)
            {
                Tires2 = Controls.GetNumericEntry(this.NofTiresEntry[(AxleNumber + 1)]);
                if ((Tires == 0) && (Tires2 > 0))
                {
                    await Alert.ShowAlert(Title, Language.Base.Settings_TPMSAxleEdit);
                    return false;
                }

            }

            //Update that axle
            if (App.Settings.Data.TPMSAxles[AxleNumber].Tires != Tires)
            {
                // The settings are marked updated only when the stored count actually changes.
                App.Settings.Data.TPMSAxles[AxleNumber].Tires = Tires;
                App.Settings.IsUpdated = true;
            }

            //Clean up the text
            Tires = Controls.GetNumericEntry(NofTiresEntry);
            // The entry is rewritten in normalized numeric form. For example, " 02" becomes "2".
            NofTiresEntry.Text = Tires.ToString();

            //Check for the trailer now
            TrailerCheckBox = (CheckBoxRow)this.TrailerCheckBox[AxleNumber];
            // An axle with no tires cannot be a trailer, so its trailer box is cleared and locked.
            if (Tires == 0)
            {
                TrailerCheckBox.IsChecked = false;
                TrailerCheckBox.IsEnabled = false;


                //If disabling the axle, also disable TPMS monitoring
                if (AxleNumber == 0)
                {
                    TPMSEnabledCheckBox.IsChecked = false;
                    TPMSEnabledCheckBox.IsEnabled = false;
                    await UpdateTPMSEnable();
                }
            }
            else
            {
                TrailerCheckBox.IsEnabled = true;

                if (AxleNumber == 0)
                    TPMSEnabledCheckBox.IsEnabled = true;
                else
                {
                    //If the axle in front of it is a trailer, this axle is a trailer too
                    if (this.TrailerCheckBox[(AxleNumber - 1)].IsChecked)
                        TrailerCheckBox.IsChecked = true;
                }

            }

            UpdateTrailer(AxleNumber);

            return true;
        }
        finally
        {
            // The flag is cleared in finally so that every early return or exception still allows
            // the next edit.
            IsEditingTires = false;
        }
    }
    private async void Trailer_Checked(object sender, EventArgs e)
    {
        Grid Layout;
        CheckBoxRow TrailerCheckBox;
        int AxleNumber;

        //--------------------

        //Object setup
        Layout = (Grid)((Microsoft.Maui.Controls.CheckBox)sender).Parent;
        TrailerCheckBox = (CheckBoxRow)Layout.Parent;
        if (!TrailerCheckBox.IsEnabled)
            return;

        AxleNumber = 0;
        if (TrailerCheckBox == Trailer1CheckBox) AxleNumber = 0;
        else if (TrailerCheckBox == Trailer2CheckBox) AxleNumber = 1;
        else if (TrailerCheckBox == Trailer3CheckBox) AxleNumber = 2;
        else if (TrailerCheckBox == Trailer4CheckBox) AxleNumber = 3;
        else if (TrailerCheckBox == Trailer5CheckBox) AxleNumber = 4;
        else if (TrailerCheckBox == Trailer6CheckBox) AxleNumber = 5;

        // A rejected change is undone by flipping the box back. Only accepted changes are copied
        // to the settings.
        if (!await Trailer_Edit(TrailerCheckBox, AxleNumber))
            TrailerCheckBox.IsChecked = !TrailerCheckBox.IsChecked;
        else
            UpdateTrailer(AxleNumber);

    }

    //=========================================================================

    /// <summary>
    /// Handles editting of a trailer option being checked.
    /// </summary>

    private async Task<bool> Trailer_Edit(CheckBoxRow TrailerCheckBox, int AxleNumber)

    {
        string Title;
        bool HasOtherRearTrailer;
        bool HasOtherFrontTrailer;
        int MaxFrontAxleNumber;
        int i;

        //--------------------

        if (!IsPageLoaded)
            return true;

        HasOtherRearTrailer = false;
        HasOtherFrontTrailer = false;
        Title = Language.Base.Settings_TPMSAxleTire.Replace(TPMSAxleToken, (AxleNumber + 1).ToString());
        MaxFrontAxleNumber = 5;

        //Get values
        for (i = 0; i < AxleNumber; i++)
        {
            if (this.TrailerCheckBox[i].IsChecked)
                HasOtherFrontTrailer = true;

        }

        // The scan stops at the first following axle with zero tires. MaxFrontAxleNumber becomes
        // the last used axle before it, and stays 5 if every following axle has tires. Example:
        // tires 4,2,2,0,0,0 while editing axle index 0 gives MaxFrontAxleNumber = 2.
        for (i = (AxleNumber + 1); i < 6; i++)
        {
            if (this.TrailerCheckBox[i].IsChecked)
                HasOtherRearTrailer = true;

            if (Controls.GetNumericEntry(NofTiresEntry[i]) == 0)
            {
                MaxFrontAxleNumber = (i - 1);
                break;
            }
        }

        //Case 1:  Trailer is Checked  
        if (TrailerCheckBox.IsChecked)
        {
            //Front axle trailer option exists if this is checked and axle is
            //not the first axle or the last axle is a trailer
            if ((HasOtherFrontTrailer && !this.TrailerCheckBox[(AxleNumber - 1)].IsChecked) ||
                (HasOtherRearTrailer && !this.TrailerCheckBox[(AxleNumber + 1)].IsChecked))
            {
                await Alert.ShowAlert(Title, Language.Base.Settings_TPMSTrailerEdit2);
                return false;
            }

            //Case 3:  If front axle is not the last trailer, the next axle behind the last trailer needs
            //to be a trailer
            if (!HasOtherRearTrailer && (AxleNumber < MaxFrontAxleNumber))
            {
                await Alert.ShowAlert(Title, Language.Base.Settings_TPMSTrailerEdit3);
                return false;
            }
        }

        //Case 2:  Trailer is unchecked.  This will occur if there's a trailer behind that
        //needs to be deselected, and if this is the front axle but there's axles with tires
        //behind that will be orphaned
        else
        {
            // Unchecking is allowed only at the front edge of the block. An axle with trailers on
            // both sides would split the block. An axle with tires behind a trailer axle would be
            // left out of it.
            if (HasOtherFrontTrailer)
            {
                if (HasOtherRearTrailer)
                {
                    await Alert.ShowAlert(Title, Language.Base.Settings_TPMSTrailerEdit4);
                    return false;
                }

                if (Controls.GetNumericEntry(NofTiresEntry[AxleNumber]) > 0)
                {
                    await Alert.ShowAlert(Title, Language.Base.Settings_TPMSTrailerEdit5);
                    return false;
                }
            }
        }

        return true;

    }

    private void UpdateTrailer(int AxleNumber)
    {
        CheckBoxRow TrailerCheckBox;
        int FirstAxle;

        //--------------------

        TrailerCheckBox = (CheckBoxRow)this.TrailerCheckBox[AxleNumber];
        if (App.Settings.Data.TPMSAxles[AxleNumber].IsTrailer != TrailerCheckBox.IsChecked)
        {
            App.Settings.Data.TPMSAxles[AxleNumber].IsTrailer = TrailerCheckBox.IsChecked;
            App.Settings.IsUpdated = true;
        }

        // TrailerFirstAxle follows the first checked trailer box, or -1 when none is checked.
        FirstAxle = Array.FindIndex(this.TrailerCheckBox, c => c.IsChecked);
        if (App.Settings.Data.TrailerFirstAxle != FirstAxle)
        {
            App.Settings.Data.TrailerFirstAxle = FirstAxle;
            App.Settings.IsUpdated = true;
        }

    }
    //=========================================================================

    #endregion

    //=========================================================================

    #endregion
}
