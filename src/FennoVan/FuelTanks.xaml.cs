/*
 * A settings page for fuel and DEF tanks: tank type, capacities, fuel economy distance, fuel-used
 * offsets and the calculation options. ShowPage fills the controls from App.Settings and
 * App.Vehicle, then records the current fuel and DEF capacities. OnNavigate runs EditPage, which
 * validates each entry in a fixed order and stops at the first failure; only then does it close
 * the offset panel and rescale dash gauges that show volume. Changes to capacity or to a
 * calculation first call App.Vehicle.CheckClearLastFuelData or its DEF variant. A false result
 * puts the control back; otherwise the setting is stored and the last fuel data cleared.
 */
using System.Globalization;

namespace FennoVan;

public partial class FuelTanks : SettingsPage
{
    /// <summary>
    /// Set from FuelTankTypeLink.Picker the first time the picker is filled; its SelectedIndex is
    /// cast to and from FuelTankTypes.
    /// </summary>
    private DataPicker FuelTankTypePicker = null!;

    /// <summary>
    /// Snapshots taken at the end of ShowPage. UpdateFuelVolume compares them with the saved
    /// settings when leaving the page to decide which volume gauges need rescaling.
    /// </summary>
    private double PrevFuelCapacity = 0;
    private double PrevDefCapacity = 0;

    /// <summary>
    /// Help text for the fuel economy distance with the token replaced by the default distance and
    /// unit; rebuilt on every ShowPage.
    /// </summary>
    private string FuelEconDistanceText = null!;
    private const string FuelEconDistanceToken = "#FuelEconDistance#";

    public FuelTanks()
    {
        InitializeComponent();
    }

    public override async Task<bool> OnStart()
    {
        // Stops if the base start fails; otherwise sets the secondary tank's visibility for the
        // stored tank type.
        if (await base.OnStart() == false) return false;
        ShowSecondaryTank();
        return true;
    }

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        // The base startup always runs with alerts ignored, whatever value the caller passes.
        await base.OnStartup(true);
    }

    public override async Task<bool> OnNavigate()
    {
        // A failed edit returns false so navigation does not go ahead. Gauges are updated before
        // base navigation so they use the new capacities.
        if (await EditPage() == false) return false;
        ClosePage();
        UpdateFuelVolume();
        await base.OnNavigate();
        return true;
    }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, 
        bool ScrollToTop = true)
    {
        // The parameters are not used; the base call always gets this page, its own scroll view
        // and the default scroll-to-top.
        await base.ShowPage(this, this.PageScrollView);
        PageTitle.SetProperties(Title);

        FuelTankTypeLink.SetProperties(Language.Base.Settings_FuelTankType,
            Language.Base.Settings_FuelTankTypeText);
        FuelTankTypeLink.Picker.SetProperties(Language.Base.Settings_FuelTankSelectType,
            Language.Base.Settings_FuelTankTypeSelect);
        // The picker is filled only once. The add order must match the FuelTankTypes values,
        // because the selection is converted by a plain cast.
        if (FuelTankTypeLink.Picker.Count == 0)
        {
            FuelTankTypePicker = FuelTankTypeLink.Picker;
            FuelTankTypePicker.Clear();
            FuelTankTypePicker.Add(Language.Base.Settings_FuelTankTypeSingle);
            FuelTankTypePicker.Add(Language.Base.Settings_FuelTankTypeDual);
            FuelTankTypePicker.Add(Language.Base.Settings_FuelTankTypeDifferent);
        }
        FuelTankTypePicker.SelectedIndex = (int)App.Settings.Data.FuelTankType;
        PrimaryFuelCapacityLink.SetProperties(Language.Base.Settings_PrimaryFuelCapacity,
            Language.Base.Settings_PrimaryFuelCapacityText,
            Math.Round(App.Vehicle.PrimaryFuelCapacity, 2));
        SecondaryFuelCapacityLink.SetProperties(Language.Base.Settings_SecondaryFuelCapacity,
            Language.Base.Settings_SecondaryFuelCapacityText,
            Math.Round(App.Vehicle.SecondaryFuelCapacity, 2));
        // With DEF ignored, the DEF capacity and DEF calculation controls are hidden, and
        // DefCapacity_Edit skips validation.
        if (App.IgnoreDEF)
        {
            DefCapacityLink.IsVisible = false;
            CalculateDefUsedCheckBox.IsVisible = false;
        }
        else
        {
            double DefCapacity = App.Vehicle.DefCapacity;
            // The NotSet sentinel is shown to the user as 0.
            if (DefCapacity == App.ID.NotSet) DefCapacity = 0;
            DefCapacityLink.SetProperties(Language.Base.Settings_DefCapacity,
                Language.Base.Settings_DefCapacityText, Math.Round(DefCapacity, 2));
            DefCapacityLink.IsVisible = true;
            CalculateDefUsedCheckBox.IsVisible = true;
        }
        // The token becomes the default distance, the distance unit text and a trailing "s" for
        // the plural.
        FuelEconDistanceText = Language.Base.Settings_FuelEconDistanceText.Replace(
            FuelEconDistanceToken, App.Settings.FuelEconDistanceDefault.ToString() +
            Helper.GetUM(UnitOfMeasures.Distance, true) + "s");
        FuelEconDistanceLink.SetProperties(Language.Base.Settings_FuelEconDistance,
            FuelEconDistanceText, App.Settings.Data.FuelEconDistance);
        FuelUsedOffsetLink.ViewLayout = FuelUsedOffsetView;
        FuelUsedOffsetLink.SetProperties(Language.Base.Settings_FuelUsedOffset,
            Language.Base.Settings_FuelUsedOffsetText);
        FuelUsedOffsetEntry.SetProperties(App.Settings.Data.FuelUsedOffset,
            Language.Base.Settings_FuelUsedOffsetTitle);
        FuelUsedOffsetPctEntry.SetProperties(App.Settings.Data.FuelUsedOffsetPct,
            Language.Base.Settings_FuelUsedOffsetPctTitle);

        CalculateDefUsedCheckBox.SetProperties(App.Settings.Data.CalculateDefUsed,
            Language.Base.Settings_CalculateDefUsed, Language.Base.Settings_CalculateDefUsedText);
        CalculateFuelLevelCheckBox.SetProperties(App.Settings.Data.CalculateFuelLevel,
            Language.Base.Settings_CalculateFuelLevel, Language.Base.Settings_CalculateFuelLevelText);
        CalculateFuelEconomyCheckBox.SetProperties(App.Settings.Data.CalculateFuelEconomy,
            Language.Base.Settings_CalculateFuelEconomy, Language.Base.Settings_CalculateFuelEconomyText);
        CalculateInstantFuelEconomyCheckBox.SetProperties(App.Settings.Data.
            CalculateInstantFuelEconomy, Language.Base.Settings_CalculateInstantFuelEconomy, 
            Language.Base.Settings_CalculateInstantFuelEconomyText);
        ConfirmFuelFillUpCheckBox.SetProperties(App.Settings.Data.ConfirmFuelFillUp,
            Language.Base.Settings_ConfirmFuelFillUp, Language.Base.Settings_ConfirmFuelFillUpText);
        // Fill-up confirmation only matters when fuel level is calculated; SetCalcFuelLevel keeps
        // this visibility in sync later.
        ConfirmFuelFillUpCheckBox.IsVisible = App.Settings.Data.CalculateFuelLevel;

        // On J1708-only adapters the gaseous fuel option is hidden and forced off in the settings,
        // not only in the control.
        if (Adapter.IsJ1708Only)
        {
            GaseousFuelCheckBox.IsVisible = false;
            GaseousFuelCheckBox.IsChecked = false;
            App.Settings.Data.UsesGaseousFuel = false;
        }
        else
        {
            GaseousFuelCheckBox.IsVisible = true;
            GaseousFuelCheckBox.SetProperties(App.Settings.Data.UsesGaseousFuel, 
                Language.Base.Settings_GaseousFuel, Language.Base.Settings_GaseousFuelText.
                Replace("#Vehicle#", App.VehicleType.ToLower()));
        }
        LineSeparator01.SetColors();

        // May hide and turn off fuel level calculation when the vehicle's fuel capacity is zero;
        // it runs before the snapshots are taken.
        await CheckCalcFuelLevel();
        PrevFuelCapacity = App.Vehicle.FuelCapacity;
        PrevDefCapacity = App.Vehicle.DefCapacity;
    }

    private void ClosePage()
    {
        FuelUsedOffsetLink.Close();
    }

    public override async Task<bool> ConnectData(bool ForceMonitoring = false, 
        bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, 
        bool IsMoreDataToConnect = true)
    {
        // Always tells the base that no more data is to connect, whatever the caller passes.
        return await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false);
    }

    private void ShowSecondaryTank()
    {
        // The secondary capacity is editable only for Different tanks. For Dual it mirrors the
        // primary, and for Single it is zero.
        SecondaryFuelCapacityLink.IsVisible = App.Settings.Data.FuelTankType == FuelTankTypes.Different;
    }

    private void UpdateFuelVolume()
    {
        // If any gauge changed, App.Settings.IsUpdatedDash is flagged.
        foreach (BfVehicleDash.GaugesParameter GaugesParameter in App.VehicleDash.GaugesParameters)
        {
            if (UpdateFuelVolume(GaugesParameter)) App.Settings.IsUpdatedDash = true;
        }
    }

    private bool UpdateFuelVolume(BfVehicleDash.GaugesParameter GaugesParameter)
    {
        // Only gauges that show a volume are rescaled. Fuel level and tank gauges use the fuel
        // capacity; the DEF gauge uses the DEF capacity.
        if (GaugesParameter.ShowVolume == false) return false;
        double PrevVolume, NewVolume;
        switch (GaugesParameter.GaugeType)
        {
            case BfVehicleDash.GaugeTypes.FuelLevel:
            case BfVehicleDash.GaugeTypes.FuelTank1:
            case BfVehicleDash.GaugeTypes.FuelTank2:
                PrevVolume = PrevFuelCapacity;
                NewVolume = App.Settings.Data.FuelCapacity;
                break;
            case BfVehicleDash.GaugeTypes.DefLevel:
                PrevVolume = PrevDefCapacity;
                NewVolume = App.Settings.Data.DefCapacity;
                break;
            default: return false;
        }
        // Example: fuel capacity changed from 100 to 120. UpdateShowVolume is called first with
        // false and 100, then with true and 120, and true is returned. An unchanged capacity
        // returns false with no calls.
        if (PrevVolume == NewVolume) return false;
        App.VehicleDash.UpdateShowVolume(GaugesParameter, false, PrevVolume);
        App.VehicleDash.UpdateShowVolume(GaugesParameter, true, NewVolume);
        return true;
    }

    private async Task<bool> EditPage()
    {
        // The order is fixed and the first failure stops the rest, so fields after an invalid one
        // are not saved in this pass.
        if (await PrimaryFuelCapacity_Edit() == false) return false;
        if (await SecondaryFuelCapacity_Edit() == false) return false;
        if (await DefCapacity_Edit() == false) return false;
        if (await FuelEconDistance_Edit() == false) return false;
        if (await FuelUsedOffset_Edit() == false) return false;
        if (await FuelUsedOffsetPct_Edit() == false) return false;
        return true;
    }

    private async Task<bool> PrimaryFuelCapacity_Edit()
    {
        // Only a decimal point is allowed, with no sign, so a negative result means the edit
        // failed.
        double PrimaryFuelCapacity = await Controls.EditDouble(PrimaryFuelCapacityLink,
            Language.Base.Settings_PrimaryFuelCapacity, NumberStyles.AllowDecimalPoint);
        if (PrimaryFuelCapacity < 0) return false;
        // A zero primary capacity is rejected with an alert, and focus returns to the field.
        if (PrimaryFuelCapacity == 0)
        {
            await Controls.ShowEditAlert(Language.Base.Settings_PrimaryFuelCapacity,
                Language.Base.Settings_PrimaryFuelCapacityZero);
            PrimaryFuelCapacityLink.Focus();
            return false;
        }
        // Rounding to two decimals before comparing means 50.004 matches a stored 50 and counts as
        // no change.
        PrimaryFuelCapacity = Math.Round(PrimaryFuelCapacity, 2);
        if (PrimaryFuelCapacity == App.Settings.Data.PrimaryFuelCapacity) return true;
        // If clearing is refused, the entry goes back to the stored value and true is still
        // returned, so navigation continues with the old capacity.
        if (await App.Vehicle.CheckClearLastFuelData() == false)
        {
            PrimaryFuelCapacityLink.EntryText = App.Settings.Data.PrimaryFuelCapacity.ToString();
            return true;
        }
        App.Settings.Data.PrimaryFuelCapacity = PrimaryFuelCapacity;
        // Dual tanks share one capacity, so the secondary is overwritten to match.
        if (App.Settings.Data.FuelTankType == FuelTankTypes.Dual)
        {
            App.Settings.Data.SecondaryFuelCapacity = PrimaryFuelCapacity;
            SecondaryFuelCapacityLink.EntryText = App.Settings.Data.SecondaryFuelCapacity.ToString();
        }
        await App.Vehicle.ClearLastFuelData(false);
        PrimaryFuelCapacityLink.EntryText = PrimaryFuelCapacity.ToString();
        return true;
    }

    private async Task<bool> SecondaryFuelCapacity_Edit()
    {
        double SecondaryFuelCapacity = await Controls.EditDouble(SecondaryFuelCapacityLink,
            Language.Base.Settings_SecondaryFuelCapacity, NumberStyles.AllowDecimalPoint);
        // Unlike the primary, a zero secondary capacity is accepted.
        if (SecondaryFuelCapacity < 0) return false;
        SecondaryFuelCapacity = Math.Round(SecondaryFuelCapacity, 2);
        if (SecondaryFuelCapacity == App.Settings.Data.SecondaryFuelCapacity) return true;
        if (await App.Vehicle.CheckClearLastFuelData() == false)
        {
            SecondaryFuelCapacityLink.EntryText = App.Settings.Data.SecondaryFuelCapacity.ToString();
            return true;
        }
        App.Settings.Data.SecondaryFuelCapacity = SecondaryFuelCapacity;
        await App.Vehicle.ClearLastFuelData(false);
        SecondaryFuelCapacityLink.EntryText = SecondaryFuelCapacity.ToString();
        return true;
    }

    private async Task<bool> DefCapacity_Edit()
    {
        // Nothing to validate when DEF is ignored; counts as success.
        if (App.IgnoreDEF) return true;
        double DefCapacity = await Controls.EditDouble(DefCapacityLink,
            Language.Base.Settings_DefCapacity, NumberStyles.AllowDecimalPoint);
        if (DefCapacity < 0) return false;
        DefCapacity = Math.Round(DefCapacity, 2);
        if (DefCapacity == App.Settings.Data.DefCapacity) return true;
        if (await App.Vehicle.CheckClearLastDefFuelData() == false)
        {
            DefCapacityLink.EntryText = App.Settings.Data.DefCapacity.ToString();
            return true;
        }
        App.Settings.Data.DefCapacity = DefCapacity;
        await App.Vehicle.ClearLastDefFuelData();
        DefCapacityLink.EntryText = DefCapacity.ToString();
        return true;
    }

    private async Task<bool> FuelEconDistance_Edit()
    {
        int FuelEconDistance;
        // A blank entry falls back to the default distance and is written back into the field.
        if (FuelEconDistanceLink.EntryText.Trim() == "")
        {
            FuelEconDistance = App.Settings.FuelEconDistanceDefault;
        }
        else
        {
            FuelEconDistance = await Controls.EditInt32(FuelEconDistanceLink,
                Language.Base.Settings_FuelEconDistance);
            // Digits only are expected, so a negative result means the edit failed.
            if (FuelEconDistance < 0) return false;
        }
        App.Settings.Data.FuelEconDistance = FuelEconDistance;
        FuelEconDistanceLink.EntryText = FuelEconDistance.ToString();
        return true;
    }

    private async Task<bool> FuelUsedOffset_Edit()
    {
        double FuelUsedOffset = 0;
        // A blank entry means no offset (0). A sign is allowed here, so failure is signalled by
        // App.ID.NotSet rather than a negative value.
        if (FuelUsedOffsetEntry.Text.Trim() != "")
        {
            FuelUsedOffset = await Controls.EditDouble(FuelUsedOffsetLink, FuelUsedOffsetEntry,
                Language.Base.Settings_FuelUsedOffset + " " +
                Language.Base.Settings_FuelUsedOffsetTitle,
                NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint);
            if (FuelUsedOffset == App.ID.NotSet) return false;
        }
        App.Settings.Data.FuelUsedOffset = FuelUsedOffset;
        FuelUsedOffsetEntry.Text = FuelUsedOffset.ToString();
        return true;
    }

    private async Task<bool> FuelUsedOffsetPct_Edit()
    {
        double FuelUsedOffsetPct = 0;
        // A blank percentage means 0, which passes the range check below.
        if (FuelUsedOffsetPctEntry.Text.Trim() != "")
        {
            FuelUsedOffsetPct = await Controls.EditDouble(FuelUsedOffsetLink, FuelUsedOffsetPctEntry,
                Language.Base.Settings_FuelUsedOffset + " " +
                Language.Base.Settings_FuelUsedOffsetPctTitle,
                NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint);
            if (FuelUsedOffsetPct == App.ID.NotSet) return false;
        }
        // The bounds are inclusive. For example, 150 or -101 shows an alert and focuses the
        // percentage entry inside the offset panel.
        if (FuelUsedOffsetPct < -100 || FuelUsedOffsetPct > 100)
        {
            await Controls.ShowEditAlert(
                Language.Base.Settings_FuelUsedOffset + " " +
                Language.Base.Settings_FuelUsedOffsetPctTitle,
                Language.Base.Settings_FuelUsedOffsetPctError);
            FuelUsedOffsetLink.Focus(FuelUsedOffsetPctEntry);
            return false;
        }
        App.Settings.Data.FuelUsedOffsetPct = FuelUsedOffsetPct;
        FuelUsedOffsetPctEntry.Text = FuelUsedOffsetPct.ToString();
        return true;
    }

    private void ConfirmFuelFillUp_Checked(object sender, EventArgs e)
    {
        App.Settings.Data.ConfirmFuelFillUp = ConfirmFuelFillUpCheckBox.IsChecked;
    }

    /// <summary>
    /// If clearing is refused, the check is toggled back. The last fuel data is cleared before the
    /// new value is stored.
    /// </summary>
    private async void GaseousFuel_Checked(object sender, EventArgs e)
    {
        if (await App.Vehicle.CheckClearLastFuelData() == false)
        {
            GaseousFuelCheckBox.IsChecked = !GaseousFuelCheckBox.IsChecked;
        }
        else
        {
            await App.Vehicle.ClearLastFuelData(false);
            App.Settings.Data.UsesGaseousFuel = GaseousFuelCheckBox.IsChecked;
        }
    }

    private async void CalculateDefUsed_Checked(object sender, EventArgs e)
    {
        // If clearing is refused, the check is flipped back. Otherwise the setting is stored
        // first, then the DEF data is cleared.
        if (await App.Vehicle.CheckClearLastDefFuelData() == false)
        {
            CalculateDefUsedCheckBox.IsChecked = !CalculateDefUsedCheckBox.IsChecked;
        }
        else
        {
            App.Settings.Data.CalculateDefUsed = CalculateDefUsedCheckBox.IsChecked;
            await App.Vehicle.ClearLastDefFuelData();
        }
    }

    private async void CalculateFuelLevel_Checked(object sender, EventArgs e)
    {
        if (await App.Vehicle.CheckClearLastFuelData() == false)
        {
            CalculateFuelLevelCheckBox.IsChecked = !CalculateFuelLevelCheckBox.IsChecked;
        }
        else
        {
            // SetCalcFuelLevel stores the new state and clears the last fuel data itself, so no
            // separate clear is needed here.
            await SetCalcFuelLevel();
        }
    }

    private async Task CheckCalcFuelLevel()
    {
        // Fuel level cannot be calculated without a capacity, so the option is forced off, hidden
        // and saved.
        if (App.Vehicle.FuelCapacity == 0)
        {
            CalculateFuelLevelCheckBox.IsChecked = false;
            CalculateFuelLevelCheckBox.IsVisible = false;
            await SetCalcFuelLevel();
        }
        else
        {
            CalculateFuelLevelCheckBox.IsVisible = true;
        }
    }

    private async Task SetCalcFuelLevel()
    {
        // Turning fuel level calculation off also turns fill-up confirmation off, in both the
        // control and the settings.
        App.Settings.Data.CalculateFuelLevel = CalculateFuelLevelCheckBox.IsChecked;
        ConfirmFuelFillUpCheckBox.IsVisible = App.Settings.Data.CalculateFuelLevel;
        if (ConfirmFuelFillUpCheckBox.IsVisible == false)
        {
            ConfirmFuelFillUpCheckBox.IsChecked = false;
            App.Settings.Data.ConfirmFuelFillUp = false;
        }
        await App.Vehicle.ClearLastFuelData(true);
    }

    private async void CalculateFuelEconomy_Checked(object sender, EventArgs e)
    {
        if (await App.Vehicle.CheckClearLastFuelData() == false)
        {
            // The refusal path restores the stored setting rather than flipping the check.
            CalculateFuelEconomyCheckBox.IsChecked = App.Settings.Data.CalculateFuelEconomy;
        }
        else
        {
            App.Settings.Data.CalculateFuelEconomy = CalculateFuelEconomyCheckBox.IsChecked;
            await App.Vehicle.ClearLastFuelData(true);
        }
    }

    private void CalculateInstantFuelEconomy_Checked(object sender, EventArgs e)
    {
        App.Settings.Data.CalculateInstantFuelEconomy = CalculateInstantFuelEconomyCheckBox.IsChecked;
    }

    private async void FuelTankType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A plain cast from the picker index. Single zeroes the secondary capacity, Dual copies
        // the primary, and Different keeps the current secondary value.
        App.Settings.Data.FuelTankType = (FuelTankTypes)FuelTankTypePicker.SelectedIndex;
        ShowSecondaryTank();
        if (App.Settings.Data.FuelTankType == FuelTankTypes.Single)
        {
            App.Settings.Data.SecondaryFuelCapacity = 0;
        }
        else if (App.Settings.Data.FuelTankType == FuelTankTypes.Dual)
        {
            App.Settings.Data.SecondaryFuelCapacity = App.Settings.Data.PrimaryFuelCapacity;
        }
        SecondaryFuelCapacityLink.EntryText = App.Settings.Data.SecondaryFuelCapacity.ToString();
        // Runs again so the fuel level option reflects the capacities after the tank type change.
        await CheckCalcFuelLevel();
    }

    private async void PrimaryFuelCapacityEntry_Completed(object sender, EventArgs e)
    {
        // The fuel level check runs only after a successful edit; a failed edit leaves everything
        // as it was.
        if (await PrimaryFuelCapacity_Edit() == false) return;
        await CheckCalcFuelLevel();
    }

    private async void SecondaryFuelCapacityEntry_Completed(object sender, EventArgs e)
    {
        if (await SecondaryFuelCapacity_Edit() == false) return;
        await CheckCalcFuelLevel();
    }

    private async void DefCapacityEntry_Completed(object sender, EventArgs e)
    {
        await DefCapacity_Edit();
    }

    private async void FuelEconDistanceEntry_Completed(object sender, EventArgs e)
    {
        await FuelEconDistance_Edit();
    }

    private async void FuelUsedOffset_Clicked(object sender, EventArgs e)
    {
        // Scrolls only when the click has opened the offset panel, so its entries come into view.
        if (FuelUsedOffsetView.IsVisible) await Controls.ScrollToBottom(PageScrollView, false);
    }

    private async void FuelUsedOffsetEntry_Completed(object sender, EventArgs e)
    {
        await FuelUsedOffset_Edit();
    }

    private async void FuelUsedOffsetPctEntry_Completed(object sender, EventArgs e)
    {
        await FuelUsedOffsetPct_Edit();
    }
}
