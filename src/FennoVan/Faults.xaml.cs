/*
 * Shows the vehicle's fault codes, read either from the J1939 and J1708 buses or from OBD2, with a
 * toggle between active and inactive lists on the J1939/J1708 side. ConnectData requests the fault
 * PIDs. UpdateUI takes the current lists and checks them against the shown codes with
 * FaultCodesChanged. On a change it rebuilds FaultCodesList and FaultItemsList, keyed by a
 * source-based index, and ShowFaults then draws one grid row per distinct code. A click on a row
 * goes from the label's ClassId through SourceIndexes back to its FaultItems entry and opens the
 * Fault page. The buttons reset or clear faults, switch views, open saved faults or search for
 * dealers.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FennoVan;

public partial class Faults : BasePage
{
    /// <summary>
    /// Navigation parameter built in Fault_Clicked for the selected fault.
    /// </summary>
    FaultItemParms FaultItem;

    /// <summary>
    /// Reused by ShowFaults for the row being built and by Fault_Clicked for the clicked row.
    /// </summary>
    Grid FaultGrid;  
    DataLabel FaultCodeLabel;
    DataLabel FaultLampLabel;
    DataLabel FaultDescLabel;

    /// <summary>
    /// Maps a shown row's position, stored in its code label's ClassId, to that fault's key in
    /// FaultItemsList.
    /// </summary>
    int[] SourceIndexes = new int[0];
    List<string> FaultCodesList = new List<string>();
    /// <summary>
    /// Sorted by SourceIndex, so rows are ordered by source first and then by reading order.
    /// </summary>
    SortedList<int, FaultItems> FaultItemsList = new SortedList<int, FaultItems>();
  
    int NofFaults;
    int NofSavedFaults;
    /// <summary>
    /// Set while UpdateUI runs so an overlapping call returns at once instead of rebuilding the
    /// same lists.
    /// </summary>
    bool IsShowingFaults = false;
    FaultCodes J1939Faults;
    FaultCodes J1708Faults;
    FaultCodes OBD2Faults;
    bool ShowInActiveFaults;

    string FolderPath = "";

    public Faults()
    {
        InitializeComponent();
    }

    public override async Task<bool> OnStart()
    {
        if (!await base.OnStart()) { return false; }

        FolderPath = Helper.GetPath(App.AppPath, "Faults", "", "");
        // Count of files in the Faults folder; ShowButtons shows ShowButton only when it is above
        // zero.
        NofSavedFaults = Helper.GetFileCount(FolderPath);
        ClearScreen();
        NofSavedFaults = Helper.GetFileCount(FolderPath);
        ShowButtons();
        return true;
    }

    public override async Task<bool> OnNavigate()
    {
        await base.OnNavigate();
        Helper.StopTimer(ref App.CommData.J1708FaultResetTimer, false);
        return true;
    }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        await base.ShowPage(this, this.PageScrollView, true);

        this.PageTitle.SetProperties(Title);

        FaultCodeTitle.Text = Language.Base.Faults_Code;
        // Only the first letter fits the narrow lamp column, matching the one-letter lamp cells in
        // ShowFaults.
        FaultLampTitle.Text = Language.Base.Faults_Lamp.Substring(0, 1);
        FaultDescTitle.Text = Language.Base.Faults_Description;
        LineSeparator01.SetColors();

        ShowButton.Text = Language.Base.Faults_ShowButton;
        ResetButton.Text = Language.Base.Faults_ResetButton;
        FindButton.Text = Language.Base.Faults_FindButton;
        InActiveButton.Text = Language.Base.Faults_InActiveButton;
    }

    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false,
       bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        // Monitoring is always forced on and the VIN display off, whatever the caller passed.
        if (!await base.ConnectData(true, false, IsReconnectingData, IsMoreDataToConnect)) { return false; }

        await App.CommData.AddFaultResponsePID(J1708.MIDs.Global);

        int Interval = 1000;
        await App.CommData.SendPid(BFPIDs.ActiveFaults, Interval, RequestTypes.Auto);
        
        // Inactive faults are only polled while the J1939 bus is in use.
        if (!J1939.IgnoreBus)
        {
            await App.CommData.SendPid(BFPIDs.InActiveFaults, Interval, RequestTypes.Auto);
        }

        return await DataConnected();
    }

    void ClearScreen()
    {
        FaultCodesList.Clear();
        FaultItemsList.Clear();
        FaultsLayout.Clear();
    }

    public override async Task UpdateUI(bool IsFirstTime = false)
    {
        if (IsShowingFaults) { return; }
        IsShowingFaults = true;
        // With OBD2 ignored, J1939 and J1708 faults are combined; otherwise only OBD2 active
        // faults are read, and ShowInActiveFaults has no effect.
        if (OBD2.IgnoreBus)
        {
            if (ShowInActiveFaults)
            {
                J1939Faults = J1939.Data.InActiveFaults.Copy();
                J1708Faults = J1708.Data.InActiveFaults.Copy();
            }
            else
            {
                J1939Faults = J1939.Data.ActiveFaults.Copy();
                J1708Faults = J1708.Data.ActiveFaults.Copy();
            }

            NofFaults = J1939Faults.Count + J1708Faults.Count;
        }
        else
        {
            OBD2Faults = OBD2.Data.ActiveFaults.Copy();
            NofFaults = OBD2Faults.Count;
        }

        // Nothing is redrawn when the same codes are already shown.
        if (!FaultCodesChanged())
        {
            IsShowingFaults = false;
            return;
        }

        ClearScreen();
        ShowButtons();

        // With no faults the screen stays empty after ClearScreen, and the buttons still reflect
        // the zero count.
        if (NofFaults == 0)
        {
            IsShowingFaults = false;
            return;
        }

        try
        {
            // The counter runs on through the J1939 and J1708 loops, so later items keep rising
            // numbers.
            int i = 0;

            if (OBD2.IgnoreBus)
            {
                foreach (FaultItems FaultItem in J1939Faults.Items)
                {
                    i++;
                    // Key is the source byte times 100 plus the counter: source 2 at counter 3
                    // gives 203. SortedList.Add throws on a repeated key, which ends in the catch
                    // below.
                    FaultItem.SourceIndex = (byte)FaultItem.Source * 100 + i;
                    FaultCodesList.Add(FaultItem.Code);
                    FaultItemsList.Add(FaultItem.SourceIndex, FaultItem);
                }

                foreach (FaultItems FaultItem in J1708Faults.Items)
                {
                    i++;
                    FaultItem.SourceIndex = (byte)FaultItem.Source * 100 + i;
                    FaultCodesList.Add(FaultItem.Code);
                    FaultItemsList.Add(FaultItem.SourceIndex, FaultItem);
                }
            }
            else
            {
                foreach (FaultItems FaultItem in OBD2Faults.Items)
                {
                    i++;
                    FaultItem.SourceIndex = (byte)FaultItem.Source * 100 + i;
                    FaultCodesList.Add(FaultItem.Code);
                    FaultItemsList.Add(FaultItem.SourceIndex, FaultItem);
                }
            }
        }
        catch (Exception ex)
        {
            // The failure is reported with the view mode and fault count, and ShowFaults still
            // draws whatever was added before it.
            await Email.SendNotification("Faults UpdateGUI - ShowActiveFaults=" + (!ShowInActiveFaults).ToString() + ", NofFaults=" + NofFaults.ToString(),
                ex, Helper.GetMethodTrace(""));
        }

        ShowFaults();

        IsShowingFaults = false;
    }

    void ShowFaults()
    {
        int i = 0;
        // NofFaults is at least the number of rows drawn, because skipped faults don't advance i.
        SourceIndexes = new int[NofFaults];
        FaultsLayout.Clear();

        foreach (FaultItems FaultItem in FaultItemsList.Values)
        {
            // Codes already on screen are skipped, so the first in sorted order wins.
            if (IsDuplicate(FaultItem.Code)) { continue; }

            // Info-lamp faults are hidden unless the setting allows them, but J1708 faults always
            // show.
            if (FaultItem.LampType == LampTypes.Info && !App.Settings.Data.ShowInfoFaults
                && !FaultItem.IsJ1708) { continue; }

            SourceIndexes[i] = FaultItem.SourceIndex;
            FaultGrid = new Grid();
            FaultGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            FaultGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            FaultGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            FaultGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });

            // ClassId holds this row's position and is read back in Fault_Clicked.
            FaultCodeLabel = new DataLabel() { ClassId = i.ToString(), WidthPercent = 20, Text = FaultItem.Code };
            FaultCodeLabel.Clicked += Fault_Clicked;

            FaultDescLabel = new DataLabel() { WidthPercent = 75, Text = FaultItem.ToString() };
            FaultDescLabel.Clicked += Fault_Clicked;

            FaultLampLabel = new DataLabel() { WidthPercent = 5 };
            FaultLampLabel.Clicked += Fault_Clicked;

            // NA gets a blank lamp cell; other lamps show the first letter of their description.
            if (FaultItem.LampType == LampTypes.NA)
            {
                FaultLampLabel.Text = "";
            }
            else
            {
                FaultLampLabel.Text = FaultCodes.LampDescription(FaultItem.LampType).Substring(0, 1);
            }

            // Any lamp type not listed, such as Info or NA, falls through to the Info color.
            if (FaultItem.LampType == LampTypes.RedStop)
            {
                FaultLampLabel.TextColor = App.Colors.Stop;
            }
            else if (FaultItem.LampType == LampTypes.AmberWarn)
            {
                FaultLampLabel.TextColor = App.Colors.Warning;
            }
            else if (FaultItem.LampType == LampTypes.Malfunction)
            {
                FaultLampLabel.TextColor = App.Colors.Malfunction;
            }
            else if (FaultItem.LampType == LampTypes.Protect)
            {
                FaultLampLabel.TextColor = App.Colors.Protect;
            }
            else
            {
                FaultLampLabel.TextColor = App.Colors.Info;
            }

            FaultGrid.Add(FaultCodeLabel, 0, 0);
            FaultGrid.Add(FaultLampLabel, 1, 0);
            FaultGrid.Add(FaultDescLabel, 2, 0);

            FaultGrid.IsVisible = true;                    
            if (!FaultsLayout.Contains(FaultGrid))
            {
                FaultsLayout.Add(FaultGrid);
            }

            // Advances only for drawn rows, so ClassId values and SourceIndexes stay in step.
            i++;
        }
    }

    bool IsDuplicate(string FaultCode)
    {
        // Every child is expected to be a Grid whose first child is the code label, as ShowFaults
        // builds them.
        foreach (IView view in FaultsLayout)
        {
            Grid grid = (Grid)view;
            DataLabel label = (DataLabel)grid[0];
            if (label.Text == FaultCode) { return true; }
        }
        return false;
    }

    async Task SwitchFaults()
    {
        Helper.StopTimer(ref App.CommData.J1708FaultResetTimer, false);

        // Toggles the view and swaps the button labels: in the inactive view Reset becomes Clear.
        if (ShowInActiveFaults)
        {
            ShowInActiveFaults = false;
            ResetButton.Text = Language.Base.Faults_ResetButton;
            InActiveButton.Text = Language.Base.Faults_InActiveButton;
            // In demo mode, demo J1939 faults are added again when going back to active faults.
            if (App.IsDemoMode) { J1939.Data.AddDemoFaults(); }
        }
        else
        {
            // The notice repeats each time until the user confirms it, after which the setting is
            // saved as seen.
            if (!App.Settings.Data.InActiveFaultsNotice)
            {
                if (await Alert.ShowConfirmAlertGotIt(Language.Base.Faults_InActiveButton, Language.Base.Faults_InActiveFaultsNotice))
                {
                    App.Settings.Data.InActiveFaultsNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }

            ShowInActiveFaults = true;
            ResetButton.Text = Language.Base.Faults_ClearButton;
            InActiveButton.Text = Language.Base.Faults_ActiveButton;
        }

        // Redraws at once in the new mode rather than waiting for the next update.
        await UpdateUI(false);
    }

    bool FaultCodesChanged()
    {
        try
        {
            // An empty list always counts as changed, so with zero faults every call clears and
            // redraws again.
            if (FaultCodesList.Count == 0) { return true; }
            // A count mismatch catches codes that were removed, which the Contains checks below
            // can't see.
            if (NofFaults != FaultItemsList.Count) { return true; }

            if (OBD2.IgnoreBus)
            {
                foreach (FaultItems Fault in J1939Faults.Items)
                {
                    if (!FaultCodesList.Contains(Fault.Code)) { return true; }
                }

                foreach (FaultItems Fault in J1708Faults.Items)
                {
                    if (!FaultCodesList.Contains(Fault.Code)) { return true; }
                }
            }
            else
            {
                foreach (FaultItems Fault in OBD2Faults.Items)
                {
                    if (!FaultCodesList.Contains(Fault.Code)) { return true; }
                }
            }

            return false;
        }
        catch (Exception)
        {
            // Any error is treated as a change, forcing a full rebuild.
            return true;
        }
    }

    async Task ResetFaults()
    {
        // Demo mode only clears local demo faults and sends no command.
        if (App.IsDemoMode)
        {
            App.Vehicle.ClearDemoFaults();
            await UpdateUI(false);
            await Alert.ShowAlert(Language.Base.Faults_ResetButton, Language.Base.Faults_ResetDemoFaults);
            return;
        }

        // The inactive view sends ClearFaults and the active view ResetFaults. The command goes
        // out whether or not the notice is confirmed.
        if (ShowInActiveFaults)
        {
            // Until acknowledged, a notice is shown; afterwards only a short "sent" message.
            if (!App.Settings.Data.ClearFaultsNotice)
            {
                if (await Alert.ShowConfirmAlertGotIt(Language.Base.Faults_ClearButton, Language.Base.Faults_ClearFaultsNotice))
                {
                    App.Settings.Data.ClearFaultsNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
            else
            {
                await Alert.ShowLongSuccessMessage(Language.Base.Faults_ClearFaultsSent);
            }

            await App.CommData.ClearFaults();
        }
        else
        {
            if (!App.Settings.Data.ResetFaultsNotice)
            {
                if (await Alert.ShowConfirmAlertGotIt(Language.Base.Faults_ResetButton, Language.Base.Faults_ResetFaultsNotice))
                {
                    App.Settings.Data.ResetFaultsNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
            else
            {
                await Alert.ShowLongSuccessMessage(Language.Base.Faults_ResetFaultsSent);
            } 

            await App.CommData.ResetFaults();
        }

        // After either command, the reset-cycle notice appears until it is acknowledged once.
        if (!App.Settings.Data.ResetCycleNotice)
        {
            if (await Alert.ShowConfirmAlertGotIt(Language.Base.Faults_ResetButton, Language.Base.Faults_ResetCycleNotice))
            {
                App.Settings.Data.ResetCycleNotice = true;
                App.Settings.IsUpdated = true;
            }
        }
    }

    void ShowButtons()
    {
        FindButton.IsVisible = App.GPS.IsLocationAvailable;

        if (App.IsConnected)
        {
            // The inactive toggle only applies to the J1939/J1708 view.
            InActiveButton.IsVisible = OBD2.IgnoreBus;
            if (NofFaults == 0)
            {
                // With no faults, Reset stays visible only in the inactive view while J1939 is
                // ignored.
                if (ShowInActiveFaults && J1939.IgnoreBus)
                {
                    ResetButton.IsVisible = true;
                }
                else
                {
                    ResetButton.IsVisible = false;
                }
            }
            else
            {
                ResetButton.IsVisible = true;
            }
        }
        else if (App.IsDemoMode)
        {
            ResetButton.IsVisible = true;
            InActiveButton.IsVisible = true;
        }
        else
        {
            ResetButton.IsVisible = false;
            InActiveButton.IsVisible = false;
        }

        ShowButton.IsVisible = NofSavedFaults > 0;
    }

    async void Fault_Clicked(object sender, EventArgs e)
    {
        DataLabel ClickedLabel = (DataLabel)sender;
        // The parent of any clicked label is its row Grid, whose first child carries the ClassId,
        // so all three labels open the same fault.
        FaultGrid = (Grid)ClickedLabel.Parent;
        FaultCodeLabel = (DataLabel)FaultGrid[0];
        int i = int.Parse(FaultCodeLabel.ClassId);
        // SourceIndexes turns the row position into the FaultItemsList key, for example row 0 to
        // key 203.
        FaultItem = new FaultItemParms() { SelectedFault = FaultItemsList[SourceIndexes[i]] };
        await App.Navigate(App.Pages.Fault, "FaultItem", FaultItem);
    }

    async void ShowButton_Clicked(object sender, EventArgs e)
    {
        // Opens the Fault page without a FaultItem parameter, unlike Fault_Clicked.
        await App.Navigate(App.Pages.Fault, (Dictionary<string, object>)null);
    }

    async void ResetButton_Clicked(object sender, EventArgs e)
    {
        await ResetFaults();
    }

    async void FindButton_Clicked(object sender, EventArgs e)
    {
        // The network must be available and the dealer names must load before the Dealers page
        // opens; each failure shows its own alert.
        if (!App.Network.IsAvailable)
        {
            await Alert.ShowAlert(Language.Base.Faults_DealersTitle, Language.Base.Alert_InternetRequired);
            return;
        }

        if (!await DealerSearch.GetDealerNames())
        {
            await Alert.ShowAlert(Language.Base.Faults_DealersTitle, Language.Base.Settings_DealerSearchError);
            return;
        }

        await App.Navigate(App.Pages.Dealers, (Dictionary<string, object>)null);
    }

    async void InActiveButton_Clicked(object sender, EventArgs e)
    {
        await SwitchFaults();
    }
}
