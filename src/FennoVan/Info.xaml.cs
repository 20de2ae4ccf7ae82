/*
 * Shows the identification details (VIN, make, model, unit number, serial number and software id)
 * that the vehicle object reports for the cab, engine, brakes and transmission. ShowPage fills in
 * the localized labels and hides the value labels. ConnectData fetches the VIN, clears the
 * VIN-mismatch flags and asks the vehicle for its info. Each UpdateGUI then calls CheckInfo,
 * copies the reported values into this page's fields and lets RefreshUI show the ones that are not
 * "NA". The Refresh button calls App.Vehicle.Initialize before rerunning ConnectData, and
 * OnNavigate stops the info request.
 */
using Microsoft.Maui.Controls;
using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using Button = Microsoft.Maui.Controls.Button;

namespace FennoVan;

public partial class Info : BasePage
{
    //Info
    private string VehicleVIN;
    /// <summary>
    /// These string fields, with VehicleVIN above, are a snapshot taken in UpdateGUI. RefreshUI
    /// treats the exact text "NA" as an unknown value, and it calls Equals on each field, so every
    /// field must hold a non-null string by then.
    /// </summary>
    private string VehicleMake;
    private string VehicleModel;
    private string VehicleUnitNo;
    private string VehicleSerialNo;
    private string VehicleSoftwareId;
    private string EngineVIN;
    private string EngineMake;
    private string EngineModel;
    private string EngineUnitNo;
    private string EngineSerialNo;
    private string EngineSoftwareId;
    private string BrakesMake;
    private string BrakesModel;
    private string BrakesUnitNo;
    private string BrakesSerialNo;
    private string BrakesSoftwareId;
    private string TransMake;
    private string TransModel;
    private string TransUnitNo;
    private string TransSerialNo;
    private string TransSoftwareId;
    /// <summary>
    /// Set in UpdateGUI only when both VINs differ from "NA" and from each other. For example, cab
    /// "ABC" with engine "NA" gives false, while cab "ABC" with engine "XYZ" gives true.
    /// </summary>
    private bool VINOutOfSync;
    /// <summary>
    /// Makes sure the mismatch alert appears at most once per ConnectData cycle. ConnectData clears
    /// it, so pressing Refresh allows the alert to show again.
    /// </summary>
    private bool DisplayedVOS;

    public Info()
    {
        // Set before InitializeComponent, so the value is already in place while the XAML controls
        // are created.
        Controls.PrefixWidthPercent = 25;
        InitializeComponent();
    }

    public override async Task<bool> OnNavigate()
    {
        await base.OnNavigate();
        // Stops the info request that ConnectData started with GetInfo, so it does not keep
        // running once the page is left.
        await App.Vehicle.StopInfoRequest();
        return true;
    }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        // The base is given this page and its own scroll view with ScrollToTop set to true,
        // whatever the caller passed.
        await base.ShowPage(this, this.PageScrollView, true);

        // Titles
        this.PageTitle.SetProperties(this.Title);
        // The #Vehicle# token is replaced with App.VehicleType. The mismatch alert in RefreshUI
        // uses the same token.
        this.VehicleTitle.SetProperties(Language.Base.Info_Vehicle.Replace("#Vehicle#", App.VehicleType));
        this.VehicleVINText.SetProperties(Language.Base.Info_VIN);
        this.VehicleMakeText.SetProperties(Language.Base.Info_Make);
        this.VehicleModelText.SetProperties(Language.Base.Info_Model);
        this.VehicleUnitNoText.SetProperties(Language.Base.Info_UnitNo);
        this.VehicleSerialNoText.SetProperties(Language.Base.Info_SerialNo);
        this.VehicleSoftwareIdText.SetProperties(Language.Base.Info_SoftwareId);
        this.EngineTitle.SetProperties(Language.Base.Info_Engine);
        this.EngineVINText.SetProperties(Language.Base.Info_VIN);
        this.EngineMakeText.SetProperties(Language.Base.Info_Make);
        this.EngineModelText.SetProperties(Language.Base.Info_Model);
        this.EngineUnitNoText.SetProperties(Language.Base.Info_UnitNo);
        this.EngineSerialNoText.SetProperties(Language.Base.Info_SerialNo);
        this.EngineSoftwareIdText.SetProperties(Language.Base.Info_SoftwareId);
        this.BrakesTitle.SetProperties(Language.Base.Info_Brakes);
        this.BrakesMakeText.SetProperties(Language.Base.Info_Make);
        this.BrakesModelText.SetProperties(Language.Base.Info_Model);
        this.BrakesUnitNoText.SetProperties(Language.Base.Info_UnitNo);
        this.BrakesSerialNoText.SetProperties(Language.Base.Info_SerialNo);
        this.BrakesSoftwareIdText.SetProperties(Language.Base.Info_SoftwareId);
        this.TransTitle.SetProperties(Language.Base.Info_Transmission);
        this.TransMakeText.SetProperties(Language.Base.Info_Make);
        this.TransModelText.SetProperties(Language.Base.Info_Model);
        this.TransUnitNoText.SetProperties(Language.Base.Info_UnitNo);
        this.TransSerialNoText.SetProperties(Language.Base.Info_SerialNo);
        this.TransSoftwareIdText.SetProperties(Language.Base.Info_SoftwareId);
        this.LineSeparator01.SetColors();
        this.LineSeparator02.SetColors();
        this.LineSeparator03.SetColors();
        this.LineSeparator04.SetColors();
        this.RefreshButton.Text = Language.Base.Info_RefreshButton;

        // Display
        this.VehicleVINText.IsVisible = false;
        this.VehicleMakeText.IsVisible = false;
        this.VehicleModelText.IsVisible = false;
        this.VehicleUnitNoText.IsVisible = false;
        this.VehicleSerialNoText.IsVisible = false;
        this.VehicleSoftwareIdText.IsVisible = false;
        this.EngineVINText.IsVisible = false;
        this.EngineMakeText.IsVisible = false;
        this.EngineModelText.IsVisible = false;
        this.EngineUnitNoText.IsVisible = false;
        this.EngineSerialNoText.IsVisible = false;
        this.EngineSoftwareIdText.IsVisible = false;
        // The brake and transmission groups are hidden as a whole until RefreshUI finds a value
        // for them. VehicleRows and EngineRows are not touched here, and RefreshUI always ends by
        // showing them.
        this.BrakesRows.IsVisible = false;
        this.BrakesMakeText.IsVisible = false;
        this.BrakesModelText.IsVisible = false;
        this.BrakesUnitNoText.IsVisible = false;
        this.BrakesSerialNoText.IsVisible = false;
        this.BrakesSoftwareIdText.IsVisible = false;
        this.TransRows.IsVisible = false;
        this.TransMakeText.IsVisible = false;
        this.TransModelText.IsVisible = false;
        this.TransUnitNoText.IsVisible = false;
        this.TransSerialNoText.IsVisible = false;
        this.TransSoftwareIdText.IsVisible = false;
    }
    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        // ForceMonitoring and ForceShowVehicleVIN are always passed to the base as true, whatever
        // the caller asked for. If the base fails, nothing is requested.
        if (!await base.ConnectData(true, true, IsReconnectingData, IsMoreDataToConnect)) { return false; }

        // The VIN fetch is awaited before the flags are reset and GetInfo is called, so the VIN
        // request comes first.
        await App.Vehicle.GetVIN(true);
        // Clearing both flags here means the mismatch check starts fresh for each connection,
        // including one started by the Refresh button.
        this.VINOutOfSync = false;
        this.DisplayedVOS = false;

        // Request Info
        App.Vehicle.GetInfo();

        // Data connected
        return await DataConnected();
    }
    public override async Task<bool> UpdateGUI(bool IsFirstTime = false)
    {
        // When the base returns false, the fields keep their previous values and the labels are
        // not changed.
        if (!await base.UpdateGUI(IsFirstTime)) { return false; }

        // PGNs
        await App.Vehicle.CheckInfo();

        // Get values
        this.VehicleVIN = App.Vehicle.CabBody.VIN;
        // All values are copied from App.Vehicle in one pass, after CheckInfo has been awaited, so
        // RefreshUI works from a single snapshot.
        this.VehicleMake = App.Vehicle.CabBody.Make;
        this.VehicleModel = App.Vehicle.CabBody.Model;
        this.VehicleUnitNo = App.Vehicle.CabBody.UnitNo;
        this.VehicleSerialNo = App.Vehicle.CabBody.SerialNo;
        this.VehicleSoftwareId = App.Vehicle.CabBody.SoftwareId;
        this.EngineVIN = App.Vehicle.Engine.VIN;
        this.EngineMake = App.Vehicle.Engine.Make;
        this.EngineModel = App.Vehicle.Engine.Model;
        this.EngineUnitNo = App.Vehicle.Engine.UnitNo;
        this.EngineSerialNo = App.Vehicle.Engine.SerialNo;
        this.EngineSoftwareId = App.Vehicle.Engine.SoftwareId;
        this.BrakesMake = App.Vehicle.Brakes.Make;
        this.BrakesModel = App.Vehicle.Brakes.Model;
        this.BrakesUnitNo = App.Vehicle.Brakes.UnitNo;
        this.BrakesSerialNo = App.Vehicle.Brakes.SerialNo;
        this.BrakesSoftwareId = App.Vehicle.Brakes.SoftwareId;
        this.TransMake = App.Vehicle.Transmission.Make;
        this.TransModel = App.Vehicle.Transmission.Model;
        this.TransUnitNo = App.Vehicle.Transmission.UnitNo;
        this.TransSerialNo = App.Vehicle.Transmission.SerialNo;
        this.TransSoftwareId = App.Vehicle.Transmission.SoftwareId;
        // The VINs are out of sync when both are known and they differ.
        this.VINOutOfSync = !this.VehicleVIN.Equals("NA") && !this.EngineVIN.Equals("NA") && !this.VehicleVIN.Equals(this.EngineVIN);

        // Refresh UI
        await this.RefreshUI();

        // Done
        return true;
    }

    /// <summary>
    /// Each section writes its texts, then shows each label only if its value is not "NA". A
    /// group's visibility is the OR of make, model, serial number and software id; unit number and
    /// VIN are left out of it. For example, if only BrakesUnitNo is "5", BrakesUnitNoText is
    /// visible but BrakesRows is hidden.
    /// </summary>
    private async Task RefreshUI()
    {
        // Cab
        this.VehicleVINText.Text = this.VehicleVIN;
        this.VehicleMakeText.Text = this.VehicleMake;
        this.VehicleModelText.Text = this.VehicleModel;
        this.VehicleUnitNoText.Text = this.VehicleUnitNo;
        this.VehicleSerialNoText.Text = this.VehicleSerialNo;
        this.VehicleSoftwareIdText.Text = this.VehicleSoftwareId;
        // This is an exact, case-sensitive comparison, so a value such as "na" or an empty string
        // counts as known and its label is shown.
        this.VehicleVINText.IsVisible = !this.VehicleVIN.Equals("NA");
        this.VehicleMakeText.IsVisible = !this.VehicleMake.Equals("NA");
        this.VehicleModelText.IsVisible = !this.VehicleModel.Equals("NA");
        this.VehicleUnitNoText.IsVisible = !this.VehicleUnitNo.Equals("NA");
        this.VehicleSerialNoText.IsVisible = !this.VehicleSerialNo.Equals("NA");
        this.VehicleSoftwareIdText.IsVisible = !this.VehicleSoftwareId.Equals("NA");
        // This result is overwritten at the end of this method, so it only holds until the alert,
        // if one appears, has finished.
        this.VehicleRows.IsVisible = !this.VehicleMake.Equals("NA") || !this.VehicleModel.Equals("NA") || !this.VehicleSerialNo.Equals("NA") || !this.VehicleSoftwareId.Equals("NA");

        // Engine
        this.EngineVINText.Text = this.EngineVIN;
        this.EngineMakeText.Text = this.EngineMake;
        this.EngineModelText.Text = this.EngineModel;
        this.EngineUnitNoText.Text = this.EngineUnitNo;
        this.EngineSerialNoText.Text = this.EngineSerialNo;
        this.EngineSoftwareIdText.Text = this.EngineSoftwareId;
        this.EngineVINText.IsVisible = !this.EngineVIN.Equals("NA");
        this.EngineMakeText.IsVisible = !this.EngineMake.Equals("NA");
        this.EngineModelText.IsVisible = !this.EngineModel.Equals("NA");
        this.EngineUnitNoText.IsVisible = !this.EngineUnitNo.Equals("NA");
        this.EngineSerialNoText.IsVisible = !this.EngineSerialNo.Equals("NA");
        this.EngineSoftwareIdText.IsVisible = !this.EngineSoftwareId.Equals("NA");
        // As with the vehicle group, the engine VIN and unit number are not part of this check,
        // and this value is later replaced by true.
        this.EngineRows.IsVisible = !this.EngineMake.Equals("NA") || !this.EngineModel.Equals("NA") || !this.EngineSerialNo.Equals("NA") || !this.EngineSoftwareId.Equals("NA");

        // Brakes
        this.BrakesMakeText.Text = this.BrakesMake;
        this.BrakesModelText.Text = this.BrakesModel;
        this.BrakesUnitNoText.Text = this.BrakesUnitNo;
        this.BrakesSerialNoText.Text = this.BrakesSerialNo;
        this.BrakesSoftwareIdText.Text = this.BrakesSoftwareId;
        this.BrakesMakeText.IsVisible = !this.BrakesMake.Equals("NA");
        this.BrakesModelText.IsVisible = !this.BrakesModel.Equals("NA");
        this.BrakesUnitNoText.IsVisible = !this.BrakesUnitNo.Equals("NA");
        this.BrakesSerialNoText.IsVisible = !this.BrakesSerialNo.Equals("NA");
        this.BrakesSoftwareIdText.IsVisible = !this.BrakesSoftwareId.Equals("NA");
        // The brake group has no VIN field, so this OR covers every brake value except the unit
        // number.
        this.BrakesRows.IsVisible = !this.BrakesMake.Equals("NA") || !this.BrakesModel.Equals("NA") || !this.BrakesSerialNo.Equals("NA") || !this.BrakesSoftwareId.Equals("NA");

        // Transmission
        this.TransMakeText.Text = this.TransMake;
        this.TransModelText.Text = this.TransModel;
        this.TransUnitNoText.Text = this.TransUnitNo;
        this.TransSerialNoText.Text = this.TransSerialNo;
        this.TransSoftwareIdText.Text = this.TransSoftwareId;
        this.TransMakeText.IsVisible = !this.TransMake.Equals("NA");
        this.TransModelText.IsVisible = !this.TransModel.Equals("NA");
        this.TransUnitNoText.IsVisible = !this.TransUnitNo.Equals("NA");
        this.TransSerialNoText.IsVisible = !this.TransSerialNo.Equals("NA");
        this.TransSoftwareIdText.IsVisible = !this.TransSoftwareId.Equals("NA");
        // The transmission group follows the same rule as the brakes: unit number only is not
        // enough to show the group.
        this.TransRows.IsVisible = !this.TransMake.Equals("NA") || !this.TransModel.Equals("NA") || !this.TransSerialNo.Equals("NA") || !this.TransSoftwareId.Equals("NA");

        // Display VOS
        if(this.VINOutOfSync && !this.DisplayedVOS)
        {
            // The rest of RefreshUI, including setting DisplayedVOS and the final row visibility,
            // runs only after the awaited ShowAlert completes.
            await Alert.ShowAlert(Language.Base.Info_VIN, Language.Base.Info_VOS.Replace("#Vehicle#", App.VehicleType));
            // Set after the alert, so later UpdateGUI passes in this cycle skip the alert even
            // though VINOutOfSync stays true.
            this.DisplayedVOS = true;
        }

        // Final rows display
        this.VehicleRows.IsVisible = true;
        this.EngineRows.IsVisible = true;
    }

    // ----------------------
    // -- Buttons handlers --
    // ----------------------

    private async void RefreshButton_Clicked(object sender, EventArgs e)
    {
        // Clear info
        App.Vehicle.Initialize();

        // Refresh GUI
        await this.ConnectData(false, false, false, true);
    }
}
