/*
 * Edits the gauges of a vehicle dash in three categories (text, button and graphic), either
 * through a picker of every gauge type or through a z-order list of the gauges already on the
 * dash. Tapping a picker row adds a gauge of that type, or removes every gauge with that name if
 * one is already on the dash; the z-order list lets one gauge be selected, removed, duplicated or
 * moved in front of another. Every edit changes VehicleDash.GaugesParameters, calls
 * GetZOrderParameters to refresh VehicleDash.ZOrderParameters, and then rebuilds the visible list
 * from it through ShowPicker. The category flags, the shared GaugesParameter field and
 * GaugesChanged tie these steps together, and GaugesChanged decides whether SaveGauges writes or
 * restores the dash.
 */
using System.Collections;
using static FennoVan.App;
using static FennoVan.PickerList;

namespace FennoVan;

public partial class DashGauges : BasePage
    {
    /// <summary>
    /// IsMovingGauge is set by the Move button; the next z-order tap picks the target for
    /// MoveZOrder. A second tap on the same row clears it instead.
    /// </summary>
    private bool IsPageLoaded, IsMovingGauge;
    /// <summary>
    /// The z-order row chosen as the source of a move. MovingZOrder sets it, and MoveZOrder reads
    /// it when a target is tapped.
    /// </summary>
    private ListItemClass MoveFromItem;
    /// <summary>
    /// ListItem is the row tapped last. PrevListItem is the row before it in the z-order list, or
    /// the tapped picker row. AddZOrder reads PrevListItem, and the Remove and Move buttons act on
    /// ListItem.
    /// </summary>
    private ListItemClass ListItem, PrevListItem;
    private ItemDataClass ItemData;
    private int ListItemIndex, PrevItemIndex;
    /// <summary>
    /// Only one of these category flags is meant to be true at a time. The add-gauge handlers set
    /// them together, and ShowGaugeSelection clears all three. ShowPicker, MoveZOrder and AddGauge
    /// choose their branch from them.
    /// </summary>
    private bool IsTextGauge, IsButtonGauge, IsGraphicGauge;
    /// <summary>
    /// GaugesChanged is set by every add, move and remove. It enables the Save button and is the
    /// only trigger for SaveGauges to write or restore anything.
    /// </summary>
    private bool GaugesChanged, IsGaugeInDash;
    private List<BfVehicleDash.GaugesParameter> NewGaugesParameters;
    /// <summary>
    /// GaugesParameter is shared working state. AddGauge fills it and UpdateTemplate writes into
    /// it, so it must be assigned before UpdateTemplate runs. The three template fields hold the
    /// first template gauge of each category found since ShowPage reset them.
    /// </summary>
    private BfVehicleDash.GaugesParameter GaugesParameter, TextTemplate, ButtonTemplate, GraphicTemplate;
    /// <summary>
    /// Name of the gauge added last from the picker. The Load*Picker methods mark the row with this
    /// name as selected, and Picker_Tapped resets it to empty before each tap.
    /// </summary>
    private string SelectedName = "";
    /// <summary>
    /// The dash gauges of the current category, in z-order sequence, as ItemDataClass rows. Each
    /// Load*ZOrder method clears and rebuilds it from VehicleDash.ZOrderParameters.
    /// </summary>
    private ArrayList ZOrderLists = [];
    /// <summary>
    /// Gauge type of the template gauge found in each category, or None when the category has none.
    /// CheckUseTemplate reads these to decide whether to offer the template notice.
    /// </summary>
    private BfVehicleDash.GaugeTypes TextTemplateType = BfVehicleDash.GaugeTypes.None,
      ButtonTemplateType = BfVehicleDash.GaugeTypes.None, GraphicTemplateType = BfVehicleDash.GaugeTypes.None;
    private bool ShowAlert;
    private string AlertTitle = "";
    private double ScrollY;
    /// <summary>
    /// One timer is created on first use and reused for every deferred scroll (see ScrollTo).
    /// </summary>
    private System.Threading.Timer ScrollTimer;
    private double TappedScrollY;
    /// <summary>
    /// Set after the use-template question has been asked once, so it is not asked again while this
    /// page instance lives.
    /// </summary>
    private bool ShownUseTemplateNotice;
    /// <summary>
    /// The tap handlers are async void and can be re-entered while they await an alert. This flag
    /// drops any tap that comes in until the running one ends.
    /// </summary>
    private bool IgnoreClick;
    
    private const int TemplateFramePadding = 1;

    /// <summary>
    /// True while the gauge-type picker is shown rather than the z-order list. ShowPicker and
    /// AddZOrder use it to tell which list the user is working in.
    /// </summary>
    private bool IsPickerListVisible
      {
      get { return
        PickerListView.IsVisible; }
      }

    public DashGauges()
      {
      // Set ahead of InitializeComponent, before any control of the page is built.
      Controls.PageTextSize = TextSizes.TextSettings;
      InitializeComponent();
      }

    public override async Task<bool> OnStart()
      {
      if (!await base.OnStart()) return false;

      // IsPageLoaded stays false while the buttons are being reset, and is only set once that is
      // done.
      IsPageLoaded = false;

      ClearButtons();

      IsPageLoaded = true;
      return true;
      }

    public override async Task OnStartup(bool IgnoreAlerts = false)
      {
      // Always passes true for IgnoreAlerts, whatever the caller asked for.
      await base.OnStartup(true);
      }

    public override async Task<bool> OnNavigate()
      {
      await base.OnNavigate();

      // Disables Save and the list buttons while leaving, then SaveGauges asks whether to keep
      // unsaved edits. Only after that is the page reset.
      SetButtons(false, true, false, true, false);
      await SaveGauges(false);

      ClearPage(false);

      return true;
      }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView,
      bool ScrollToTop = true)
      {
      // The arguments passed in are ignored. The base always receives this page, its own scroll
      // view and scroll-to-top.
      await base.ShowPage(this, this.PageScrollView, true);

      PageTitle.SetProperties(Title);

      ClearPage(true);

      // Templates are cleared so that the Load*ZOrder methods record the first template gauge of
      // the current dash again. Without this, a template from an earlier visit would still be
      // applied by AddGauge.
      TextTemplate = null;
      ButtonTemplate = null;
      GraphicTemplate = null;

      // Refreshes VehicleDash.ZOrderParameters, which every Load*ZOrder method reads.
      await VehicleDash.GetZOrderParameters(true, true);

      LineSeparator01.SetColors();

      ZOrderButton.SetProperties(Language.Base.Dash_Gauges_ZOrderButton);
      SaveButton.SetProperties(Language.Base.Dash_Gauges_SaveButton);
      AddButton.SetProperties(Language.Base.Dash_Gauges_AddButton);
      MoveButton.SetProperties(Language.Base.Dash_Gauges_MoveButton);
      RemoveButton.SetProperties(Language.Base.Dash_Gauges_RemoveButton);

      // A simple dash only offers graphic gauges, so the text and button entry links stay hidden.
      if (VehicleDash.Data.IsSimpleDash == true)
        {
        AddTextGaugesLink.IsVisible = false;
        AddButtonGaugesLink.IsVisible = false;
        }
      }

    /// <summary>
    /// Resets the page to its neutral state. The three category links are shown only when
    /// ShowGaugesLink is true; the z-order link, all lists, the more-indicator and every action
    /// button are hidden. The callers then show what their view needs.
    /// </summary>
    private void ClearPage(bool ShowGaugesLink = false)
      {
      AddTextGaugesLink.IsVisible = ShowGaugesLink;
      AddButtonGaugesLink.IsVisible = ShowGaugesLink;
      AddGraphicGaugesLink.IsVisible = ShowGaugesLink;

      ZOrderGaugesLink.IsVisible = false;

      GaugesListView.IsVisible = false;
      PickerListView.IsVisible = false;
      ZOrderListView.IsVisible = false;

      AddTextGaugesLink.SetProperties(Language.Base.Dash_Gauges_TextGaugesAdd, Language.Base.Dash_Gauges_TextGaugesAddText);
      AddButtonGaugesLink.SetProperties(Language.Base.Dash_Gauges_ButtonGaugesAdd, Language.Base.Dash_Gauges_ButtonGaugesAddText);
      AddGraphicGaugesLink.SetProperties(Language.Base.Dash_Gauges_GraphicGaugesAdd, Language.Base.Dash_Gauges_GraphicGaugesAddText);
      ZOrderGaugesLink.SetProperties(Language.Base.Dash_Gauges_ZOrderGauges, Language.Base.Dash_Gauges_ZOrderGaugesText);

      MoreImage.IsVisible = false;

      ClearButtons();
      }

    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false,
      bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
      {
      if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false)) return false;

      return true;
      }

    /// <summary>
    /// Shows the picker for text gauges. LoadGauges false reuses the picker data already loaded, as
    /// the add-gauge handlers do after calling LoadTextPicker themselves. Only Save and Add stay
    /// visible, and Add stays disabled until a gauge has been picked.
    /// </summary>
    private void ShowTextPicker(bool LoadGauges = true)
      {
      IsTextGauge = true;
      if (LoadGauges) LoadTextPicker();

      ClearPage(false);

      GaugesListView.IsVisible = true;
      AddTextGaugesLink.IsVisible = true;
      PickerListView.IsVisible = true;

      SetButtons(true, true, false, false, false);
      }

    /// <summary>
    /// Builds one picker row per entry of BfVehicleDash.TextOrder from its default parameter.
    /// ParametersIndex is the position in TextOrder, and IsInDash is true when the dash already
    /// holds a text gauge of that type. Picker_Tapped uses IsInDash to choose between adding and
    /// removing. Ends by rebuilding ZOrderLists for text gauges.
    /// </summary>
    private void LoadTextPicker()
      {
      ItemDataClass ItemData;
      ArrayList List = [];

      for (int GaugesIndex = 0; GaugesIndex < BfVehicleDash.TextOrder.Length; GaugesIndex++)
        {
        BfVehicleDash.GaugeTypes GaugeType = BfVehicleDash.TextOrder[GaugesIndex];
        BfVehicleDash.GaugesParameter GaugesParameter =
          VehicleDash.LoadDefaultGaugesParameter(GaugeType);

        ItemData = new ItemDataClass()
          {
          ParametersIndex = GaugesIndex,
          Name = GaugesParameter.Name,
          ZOrder = GaugesParameter.ZOrder,
          GaugeId = GaugesParameter.GaugeId,
          GaugeType = GaugesParameter.GaugeType,
          IsTemplate = GaugesParameter.IsTemplate,
          IsTPMSGauge = GaugesParameter.IsTPMSGauge,
          IsSelected = (GaugesParameter.Name == SelectedName),
          IsInDash = (VehicleDash.GetTextParameter(GaugeType) != null)
          };

        List.Add(ItemData);
        }

      PickerDataList.ItemsSource = (ItemDataClass[])List.ToArray(typeof(ItemDataClass));

      LoadTextZOrder();
      }

    /// <summary>
    /// Keeps only the text gauges of ZOrderParameters, in their order. ListIndex counts within this
    /// filtered list, while ParametersIndex keeps the index in the full ZOrderParameters. For
    /// example, if text gauges are at positions 1 and 4, they get ListIndex 0 and 1 and
    /// ParametersIndex 1 and 4. MoveZOrder depends on ListIndex matching the position in
    /// ZOrderLists.
    /// </summary>
    private void LoadTextZOrder()
      {
      BfVehicleDash.GaugesParameter GaugesParameter;
      ItemDataClass ItemData;
      int ListIndex = 0;

      ZOrderLists.Clear();
      TextTemplateType = BfVehicleDash.GaugeTypes.None;

      for (int GaugesIndex = 0; GaugesIndex < VehicleDash.ZOrderParameters.Count; GaugesIndex++)
        {
        GaugesParameter = VehicleDash.ZOrderParameters[GaugesIndex];
        if (GaugesParameter.IsTextGauge)
          {
          if (GaugesParameter.IsTemplate)
            {
            // TextTemplateType ends up as the last template type seen, but TextTemplate keeps the
            // first template parameter, and only if none is set yet.
            TextTemplateType = GaugesParameter.GaugeType;
            if (TextTemplate == null) TextTemplate = GaugesParameter;
            }

          ItemData = new()
            {
            IsInDash = true,
            ListIndex = ListIndex,
            ParametersIndex = GaugesIndex,
            ZOrder = GaugesParameter.ZOrder,
            GaugeId = GaugesParameter.GaugeId,
            GaugeType = GaugesParameter.GaugeType,
            IsTemplate = GaugesParameter.IsTemplate,
            IsTPMSGauge = GaugesParameter.IsTPMSGauge,
            Name = VehicleDash.GetGaugeName(GaugesParameter)
            };

          // GetGaugeName can give an empty name. The parameter's own name is used as the fallback.
          if (ItemData.Name == "") ItemData.Name = GaugesParameter.Name;

          ZOrderLists.Add(ItemData);
          ListIndex++;
          }
        }
      }

    /// <summary>
    /// Switches to the z-order list of text gauges. If there are none, NoGauges returns to the
    /// category selection instead. The list's PrevListItem is reset to a new ListItemClass each
    /// time the rows are rebuilt, so a stale row from the old list is not deselected on the next
    /// tap.
    /// </summary>
    private void ShowTextZOrder(bool LoadGauges = true)
      {
      IsTextGauge = true;
      if (LoadGauges) LoadTextPicker();

      ClearPage(false);

      AddTextGaugesLink.IsVisible = false;
      GaugesListView.IsVisible = true;

      if (NoGauges()) return;

      ZOrderDataList.ItemsSource = (ItemDataClass[])ZOrderLists.ToArray(typeof(ItemDataClass));
      ZOrderDataList.PrevListItem = new ListItemClass(null);

      ZOrderGaugesLink.IsVisible = true;
      ZOrderListView.IsVisible = true;

      // The Remove/Move pair is visible but disabled until a row is selected in ZOrder_Tapped.
      SetButtons(true, true, false, true, false);
      }

    private void ShowButtonPicker(bool LoadGauges = true)
      {
      IsButtonGauge = true;
      if (LoadGauges) LoadButtonPicker();

      ClearPage(false);

      GaugesListView.IsVisible = true;
      AddButtonGaugesLink.IsVisible = true;
      PickerListView.IsVisible = true;

      SetButtons(true, true, false, false, false);
      }

    /// <summary>
    /// Same as LoadTextPicker, but over BfVehicleDash.ButtonOrder, and GaugeType is taken from the
    /// order array.
    /// </summary>
    private void LoadButtonPicker()
      {
      ItemDataClass ItemData;
      ArrayList List = [];

      for (int GaugesIndex = 0; GaugesIndex < BfVehicleDash.ButtonOrder.Length; GaugesIndex++)
        {
        BfVehicleDash.GaugeTypes GaugeType = BfVehicleDash.ButtonOrder[GaugesIndex];
        BfVehicleDash.GaugesParameter GaugesParameter = VehicleDash.LoadDefaultGaugesParameter(GaugeType);

        ItemData = new ItemDataClass()
          {
          ParametersIndex = GaugesIndex,
          Name = GaugesParameter.Name,
          ZOrder = GaugesParameter.ZOrder,
          GaugeId = GaugesParameter.GaugeId,
          GaugeType = GaugeType,
          IsTemplate = GaugesParameter.IsTemplate,
          IsTPMSGauge = GaugesParameter.IsTPMSGauge,
          IsSelected = (GaugesParameter.Name == SelectedName),
          IsInDash = (VehicleDash.GetTextParameter(GaugeType) != null)
          };

        List.Add(ItemData);
        }

      PickerDataList.ItemsSource = (ItemDataClass[])List.ToArray(typeof(ItemDataClass));

      LoadButtonZOrder();
      }

    /// <summary>
    /// Same filtering and indexing as LoadTextZOrder, applied to button gauges, with ButtonTemplate
    /// and ButtonTemplateType.
    /// </summary>
    private void LoadButtonZOrder()
      {
      BfVehicleDash.GaugesParameter GaugesParameter;
      ItemDataClass ItemData;
      int ListIndex = 0;

      ZOrderLists.Clear();
      ButtonTemplateType = BfVehicleDash.GaugeTypes.None;

      for (int GaugesIndex = 0; GaugesIndex < VehicleDash.ZOrderParameters.Count; GaugesIndex++)
        {
        GaugesParameter = VehicleDash.ZOrderParameters[GaugesIndex];
        if (GaugesParameter.IsButtonGauge)
          {
          if (GaugesParameter.IsTemplate)
            {
            ButtonTemplateType = GaugesParameter.GaugeType;
            if (ButtonTemplate == null) ButtonTemplate = GaugesParameter;
            }

          ItemData = new()
            {
            IsInDash = true,
            ListIndex = ListIndex,
            ParametersIndex = GaugesIndex,
            ZOrder = GaugesParameter.ZOrder,
            GaugeId = GaugesParameter.GaugeId,
            GaugeType = GaugesParameter.GaugeType,
            IsTemplate = GaugesParameter.IsTemplate,
            IsTPMSGauge = GaugesParameter.IsTPMSGauge,
            Name = VehicleDash.GetGaugeName(GaugesParameter)
            };

          if (ItemData.Name == "") ItemData.Name = GaugesParameter.Name;

          ZOrderLists.Add(ItemData);
          ListIndex++;
          }
        }
      }

    /// <summary>
    /// Button counterpart of ShowTextZOrder, with the same fallback to the category selection when
    /// no button gauges exist.
    /// </summary>
    private void ShowButtonZOrder(bool LoadGauges = true)
      {
      IsButtonGauge = true;
      if (LoadGauges) LoadButtonPicker();

      ClearPage(false);

      AddButtonGaugesLink.IsVisible = false;
      GaugesListView.IsVisible = true;

      if (NoGauges()) return;

      ZOrderDataList.ItemsSource = (ItemDataClass[])ZOrderLists.ToArray(typeof(ItemDataClass));
      ZOrderDataList.PrevListItem = new ListItemClass(null);

      ZOrderGaugesLink.IsVisible = true;
      ZOrderListView.IsVisible = true;

      SetButtons(true, true, false, true, false);
      }

    private void ShowGraphicPicker(bool LoadGauges = true)
      {
      IsGraphicGauge = true;
      if (LoadGauges) LoadGraphicPicker();

      ClearPage(false);

      GaugesListView.IsVisible = true;
      AddGraphicGaugesLink.IsVisible = true;
      PickerListView.IsVisible = true;

      SetButtons(true, true, false, false, false);
      }

    /// <summary>
    /// Graphic counterpart of the picker loaders. IsInDash comes from GetGraphicParameter, and no
    /// TPMS flag is copied for graphic rows.
    /// </summary>
    private void LoadGraphicPicker()
      {
      BfVehicleDash.GaugesParameter GaugesParameter;
      ItemDataClass ItemData;
      ArrayList List = [];

      for (int GaugesIndex = 0; GaugesIndex < BfVehicleDash.GraphicOrder.Length; GaugesIndex++)
        {
        BfVehicleDash.GaugeTypes GaugeType = BfVehicleDash.GraphicOrder[GaugesIndex];
        GaugesParameter = VehicleDash.LoadDefaultGaugesParameter(GaugeType);

        ItemData = new ItemDataClass()
          {
          ParametersIndex = GaugesIndex,
          Name = GaugesParameter.Name,
          ZOrder = GaugesParameter.ZOrder,
          GaugeId = GaugesParameter.GaugeId,
          GaugeType = GaugesParameter.GaugeType,
          IsTemplate = GaugesParameter.IsTemplate,
          IsSelected = (GaugesParameter.Name == SelectedName),
          IsInDash = (VehicleDash.GetGraphicParameter(GaugeType) != null)
          };

        List.Add(ItemData);
        }
      PickerDataList.ItemsSource = (ItemDataClass[])List.ToArray(typeof(ItemDataClass));

      LoadGraphicZOrder();
      }

    /// <summary>
    /// Same as the other z-order loaders for graphic gauges. An empty name here falls back to
    /// BfVehicleDash.GaugeNames, indexed by the gauge type's numeric value.
    /// </summary>
    private void LoadGraphicZOrder()
      {
      BfVehicleDash.GaugesParameter GaugesParameter;
      ItemDataClass ItemData;
      int ListIndex = 0;

      ZOrderLists.Clear();
      GraphicTemplateType = BfVehicleDash.GaugeTypes.None;

      for (int GaugesIndex = 0; GaugesIndex < VehicleDash.ZOrderParameters.Count; GaugesIndex++)
        {
        GaugesParameter = VehicleDash.ZOrderParameters[GaugesIndex];
        if (GaugesParameter.IsGraphicGauge)
          {
          if (GaugesParameter.IsTemplate == true)
            {
            GraphicTemplateType = GaugesParameter.GaugeType;
            if (GraphicTemplate == null) GraphicTemplate = GaugesParameter;
            }

          ItemData = new ItemDataClass()
            {
            IsInDash = true,
            ListIndex = ListIndex,
            ParametersIndex = GaugesIndex,
            ZOrder = GaugesParameter.ZOrder,
            GaugeId = GaugesParameter.GaugeId,
            GaugeType = GaugesParameter.GaugeType,
            IsTemplate = GaugesParameter.IsTemplate,
            Name = VehicleDash.GetGaugeName(GaugesParameter)
            };

          if (ItemData.Name == "") ItemData.Name = BfVehicleDash.GaugeNames[(int)ItemData.GaugeType];

          ZOrderLists.Add(ItemData);
          ListIndex++;
          }
        }
      }

    /// <summary>
    /// Graphic counterpart of ShowTextZOrder.
    /// </summary>
    private void ShowGraphicZOrder(bool LoadGauges = true)
      {
      IsGraphicGauge = true;
      if (LoadGauges) LoadGraphicPicker();

      ClearPage(false);

      AddGraphicGaugesLink.IsVisible = false;
      GaugesListView.IsVisible = true;

      if (NoGauges()) return;

      ZOrderDataList.ItemsSource = (ItemDataClass[])ZOrderLists.ToArray(typeof(ItemDataClass));
      ZOrderDataList.PrevListItem = new ListItemClass(null);

      ZOrderGaugesLink.IsVisible = true;
      ZOrderListView.IsVisible = true;

      SetButtons(true, true, false, true, false);
      }

    /// <summary>
    /// A picker tap toggles that gauge type on the dash. If it is already in the dash, every gauge
    /// with that name is removed. A TPMS gauge while TPMS is off only shows an alert. Otherwise a
    /// gauge is added and its name remembered as SelectedName, which leaves the Add button enabled
    /// for another copy.
    /// </summary>
    private async void Picker_Tapped(object sender, EventArgs e)
      {
      if (IgnoreClick) return;
      IgnoreClick = true;

      // Adding or removing rebuilds the lists and resets the scroll position, so the position is
      // saved here and restored by ScrollTo below.
      TappedScrollY = PageScrollView.ScrollY;

      ListItem = (ListItemClass)sender;
      ItemData = ListItem.Data;
      // AddZOrder reads PrevListItem to know which picker row to add.
      PrevListItem = ListItem;

      SelectedName = "";

      if (ItemData.IsInDash)
        await RemovePicker(ItemData);
      else if (ItemData.IsTPMSGauge == true && App.Settings.Data.TPMSEnabled == false)
        await Alert.ShowAlert(ItemData.Name, Language.Base.Gauges_Common_TPMSNotEnabled.Replace(
          "#TPMSSettings#", Language.Base.Settings_TPMS).Replace("#TPMSGauge#", Language.Base.Gauges_TPMS));
      else
        {
        await CheckUseTemplate(true);
        SelectedName = ItemData.Name;
        await AddZOrder();
        }

      ScrollTo(TappedScrollY);

      SetButtons(true, true, (SelectedName != ""), false, false);

      IgnoreClick = false;
      }

    /// <summary>
    /// Handles z-order row taps. The first tap selects a row and enables Add, Remove and Move for
    /// it. Tapping it again deselects it and also cancels a pending move. While a move is pending,
    /// tapping another row makes it the target, and MoveZOrder runs.
    /// </summary>
    private async void ZOrder_Tapped(object sender, EventArgs e)
      {
      if (IgnoreClick) return;
      IgnoreClick = true;

      TappedScrollY = PageScrollView.ScrollY;

      ListItem = (ListItemClass)sender;
      ItemData = ListItem.Data;

      PrevListItem = ZOrderDataList.PrevListItem;
      ListItemIndex = ItemData.ParametersIndex;
      PrevItemIndex = PrevListItem.Data.ParametersIndex;

      // The earlier row is deselected only when a different row is tapped. Tapping the same row
      // leaves the toggle below to flip its state.
      if (ListItemIndex != PrevItemIndex) PrevListItem.Data.IsSelected = false;
      PrevListItem.BackgroundColor = App.Colors.ListItemInDash;

      PrevListItem = ListItem;
      ZOrderDataList.PrevListItem = ListItem;
      ItemData.IsSelected = !ItemData.IsSelected;

      // During a move the target row is not shown as selected; the source keeps its reorder color
      // from MovingZOrder.
      ListItem.BackgroundColor = (ItemData.IsSelected && !IsMovingGauge ?
        App.Colors.ListItemSelected : App.Colors.ListItemInDash);

      if (ItemData.IsSelected == false && ListItemIndex == PrevItemIndex) IsMovingGauge = false;

      if (IsMovingGauge) await MoveZOrder();

      ScrollTo(TappedScrollY);

      AddButton.IsEnabled = ItemData.IsSelected;
      RemoveButton.IsEnabled = ItemData.IsSelected;
      MoveButton.IsEnabled = ItemData.IsSelected;

      IgnoreClick = false;
      }

    /// <summary>
    /// Removes every dash gauge whose name matches the tapped picker row. If more than one matches,
    /// the user is asked first, and answering no leaves all of them in place.
    /// </summary>
    private async Task RemovePicker(ItemDataClass ItemData)
      {
      int Count = 0;
      foreach (ItemDataClass Item in ZOrderLists)
        {
        if (VehicleDash.GetGaugeName(Item.GaugeType) == ItemData.Name) Count++;
        if (Count > 1)
          {
          if (!await Alert.ShowConfirmAlertYesNo(ItemData.Name, Language.Base.Dash_Gauges_RemoveMultipleText))
            return;

          break;
          }
        }

      bool RemovingMore = true;

      // RemoveGauge rebuilds ZOrderLists through ShowPicker, so the loop removes one match, breaks
      // out of the stale enumeration and starts over on the new list. It stops when a full pass
      // finds no match.
      while (RemovingMore)
        {
        RemovingMore = false;

        foreach (ItemDataClass Item in ZOrderLists)
          {
          if (VehicleDash.GetGaugeName(Item.GaugeType) == ItemData.Name)
            {
            await RemoveGauge(Item.GaugeId);
            RemovingMore = true;

            break;
            }
          }
        }
      }

    /// <summary>
    /// Asks once whether new gauges should take the dash's template style. It is skipped when the
    /// dash already uses templates or the question was already asked. The question is only asked
    /// when a template type was found in the matching category; answering yes sets UseTemplate on
    /// the dash data.
    /// </summary>
    private async Task CheckUseTemplate(bool IsTextGauge)
      {
      if (VehicleDash.Data.UseTemplate || ShownUseTemplateNotice) return;

      // When the flag is true, the button template is checked if no text template exists.
      if (IsTextGauge)
        {
        if (TextTemplateType != BfVehicleDash.GaugeTypes.None)
          {
          AlertTitle = Language.Base.Dash_Gauges_TextGaugesAdd;
          ShowAlert = true;
          }
        else if (ButtonTemplateType != BfVehicleDash.GaugeTypes.None)
          {
          AlertTitle = Language.Base.Dash_Gauges_ButtonGaugesAdd;
          ShowAlert = true;
          }
        }
      else if (GraphicTemplateType != BfVehicleDash.GaugeTypes.None)
        {
        AlertTitle = Language.Base.Dash_Gauges_GraphicGaugesAdd;
        ShowAlert = true;
        }
      if (ShowAlert)
        {
        bool UseTemplate = await Alert.ShowConfirmAlertYesNo(AlertTitle,
          Language.Base.Dash_Gauges_UseTemplateNotice.Replace(
          "#UseGaugeTemplate#", Language.Base.Dash_Customize_UseTemplate));

        if (UseTemplate) VehicleDash.Data.UseTemplate = true;

        ShownUseTemplateNotice = true;
        }
      }

    /// <summary>
    /// Returns to the three category links with no category chosen. Only the Save button stays, and
    /// it is enabled only when there are unsaved changes.
    /// </summary>
    private void ShowGaugeSelection()
      {
      ClearPage(true);

      IsTextGauge = false;
      IsButtonGauge = false;
      IsGraphicGauge = false;

      SetSaveButton(true, true);
      }

    private void ClearButtons()
      {
      AddButton.IsVisible = false;
      SaveButton.IsVisible = false;
      MoveButton.IsVisible = false;
      RemoveButton.IsVisible = false;
      ZOrderButton.IsVisible = false;
      }

    /// <summary>
    /// Move always follows Remove, both enabled and visible. The z-order button is shown only while
    /// the picker is visible, and enabled only when a category is chosen and its z-order list is
    /// not empty. Add then also needs that z-order button state. For example, with the picker
    /// showing and no text gauges on the dash yet, SetButtons(true, true, true) still leaves Add
    /// disabled.
    /// </summary>
    private void SetButtons(bool Enable, bool AddVisible = true, bool AddEnabled = false,
      bool RemoveVisible = true, bool RemoveEnabled = false)
      {
      SetSaveButton(Enable);

      AddButton.IsEnabled = Enable && AddEnabled;
      RemoveButton.IsEnabled = Enable && RemoveEnabled;
      MoveButton.IsEnabled = RemoveButton.IsEnabled;

      AddButton.IsVisible = AddVisible;
      RemoveButton.IsVisible = RemoveVisible;
      MoveButton.IsVisible = RemoveButton.IsVisible;

      ZOrderButton.IsVisible = IsPickerListVisible;
      ZOrderButton.IsEnabled = ((IsTextGauge && ZOrderLists.Count > 0) ||
        (IsButtonGauge && ZOrderLists.Count > 0) || (IsGraphicGauge && ZOrderLists.Count > 0));

      AddButton.IsEnabled = AddButton.IsEnabled && ZOrderButton.IsEnabled;
      }

    /// <summary>
    /// Save is always visible, but enabled only when Enable is true and there are unsaved changes.
    /// </summary>
    private void SetSaveButton(bool Enable, bool Clear = false)
      {
      if (Clear) ClearButtons();

      SaveButton.IsVisible = true;
      SaveButton.IsEnabled = (Enable && GaugesChanged);
      }

    /// <summary>
    /// Does nothing unless something changed, and clears the flag first so one change is handled
    /// only once. When leaving the page, the user is asked: no restores the dash from its saved
    /// state, and yes saves it. The Save button saves without asking and then also makes a backup.
    /// Any exception is reported through RaiseSystemError and is not rethrown.
    /// </summary>
    private async Task SaveGauges(bool IsSaveButton = false)
      {
      try
        {
        if (!GaugesChanged) return;
        GaugesChanged = false;

        // save all gauges
        if (!IsSaveButton && !await Alert.ShowConfirmAlertYesNo(Language.Base.Dash_Customize_Title, Language.Base.Dash_Gauges_SaveAlert))
          await VehicleDash.Restore(true, false);
        else
          {
          await VehicleDash.Save(false, false);
          if (IsSaveButton) VehicleDash.Backup();
          }
        }
      catch (Exception e)
        {
        await App.RaiseSystemError("DashGauges SaveGauges", e, Helper.GetMethodTrace(""));
        }
      }

    /// <summary>
    /// Picks the view to show after a change. With LoadGauges false, or while the picker is already
    /// visible, the picker stays. Otherwise the z-order list of the category is shown and reloaded,
    /// unless the count checked for that category is zero; in that case the picker is shown.
    /// </summary>
    private void ShowPicker(bool LoadGauges)
      {
      if (IsTextGauge)
        {
        // if ZOrder forced, at least one text gauge must exist
        if (!LoadGauges || IsPickerListVisible || App.VehicleDash.TextCount - App.VehicleDash.ButtonCount == 0) ShowTextPicker(LoadGauges);
        else ShowTextZOrder(true);
        }
      else if (IsButtonGauge)
        {
        // if ZOrder forced, at least one button gauge must exist
        if (!LoadGauges || IsPickerListVisible || App.VehicleDash.ButtonCount == 0) ShowButtonPicker(LoadGauges);
        else ShowButtonZOrder(true);
        }
      else
        {
        // if ZOrder forced, at least one graphic gauge must exist
        if (!LoadGauges || IsPickerListVisible || App.VehicleDash.GraphicCount == 0) ShowGraphicPicker(LoadGauges);
        else ShowGraphicZOrder(true);
        }
      }

    /// <summary>
    /// Adds one gauge of the chosen type. From the picker, the type comes from the tapped row. From
    /// the z-order list, it comes from the first row whose name is a prefix of the selected row's
    /// name. It takes the next z-order value and gauge id, builds the parameter through AddGauge,
    /// adds it to the dash, refreshes the z-order data and reloads the view.
    /// </summary>
    private async Task AddZOrder()
      {
      ItemDataClass ItemData;
      double ZOrder;

      ZOrder = VehicleDash.GetNextZOrder(IsTextGauge, IsButtonGauge);

      // save selected gauge
      ItemData = null;
      if (IsPickerListVisible) ItemData = PrevListItem.Data;
      else
        foreach (ItemDataClass Data in ZOrderLists)
          if (PrevListItem.Data.Name.StartsWith(Data.Name)) { ItemData = Data; break; } // template start name

      // Nothing is added when no z-order row matches the selected name.
      if (ItemData == null) return;
      ItemDataClass Item = ItemData;

      // add ZOrder
      ItemDataClass NewItemData = new()
        {
        ParametersIndex = ZOrderLists.Count,
        IsInDash = true,
        Name = Item.Name,
        ZOrder = ZOrder,
        IsTemplate = Item.IsTemplate,
        IsTPMSGauge = Item.IsTPMSGauge,
        GaugeId = VehicleDash.Data.GetNextGaugeId,
        GaugeType = Item.GaugeType
        };

      ZOrderLists.Add(NewItemData);
      GaugesChanged = true;

      // AddGauge also sets the shared GaugesParameter field, which is what gets added here.
      GaugesParameter = await AddGauge(NewItemData);
      VehicleDash.GaugesParameters.Add(GaugesParameter); // add default gauge

      await VehicleDash.GetZOrderParameters(true, true);

      ShowPicker(true);
      }

    /// <summary>
    /// Marks the row tapped last as the source of the move. The move itself runs in ZOrder_Tapped
    /// on the next tap.
    /// </summary>
    private void MovingZOrder()
      {
      MoveFromItem = ListItem;
      MoveFromItem.BackgroundColor = App.Colors.ListItemReorder;
      }

    /// <summary>
    /// Moves the source gauge just in front of the tapped target by giving it a z-order halfway
    /// between the target and the row before it. With text z-orders [2001, 2002, 2003, 2004],
    /// moving index 3 onto index 1 gives (2001 + 2002) / 2 = 2001.5, and the list becomes [2001,
    /// 2001.5, 2002, 2003]. At index 0 there is no previous row, so the category default is used:
    /// 2000 for text, 3000 for button and 1000 for graphic.
    /// </summary>
    private async Task MoveZOrder()
      {
      IsMovingGauge = false;
      MoveFromItem.BackgroundColor = App.Colors.ListItemInDash;

      double NewZOrder, PrevZOrder, CurZOrder, DefaultZOrder;
      if (IsTextGauge) DefaultZOrder = 2000;
      else if (IsButtonGauge) DefaultZOrder = 3000;
      else DefaultZOrder = 1000;

      int ListIndex, ListIndex2, ListIndex3;

      ListIndex2 = ListItem.Data.ListIndex; // insert at
      ListIndex3 = MoveFromItem.Data.ListIndex; // source
      ListIndex = ListIndex2 - 1;
      // Removing the source first shifts every later row down by one, so a target after the source
      // is inserted one place earlier. A target equal to the source, or the row right after it,
      // therefore lands where the source already is, and the gauge is reported as not moved.
      if (ListIndex2 > ListIndex3) ListIndex2--;

      if (ListIndex2 == ListIndex3)
        {
        ListItem.Data.IsSelected = false;
        ListItem.BackgroundColor = App.Colors.ListItemInDash;

        await Alert.ShowQuickInfoMessage(Language.Base.Dash_Gauges_GaugesNotMoved);
        return;
        }

      CurZOrder = ListItem.Data.ZOrder;

      if (ListIndex < 0) PrevZOrder = DefaultZOrder;
      else PrevZOrder = ((ItemDataClass)ZOrderLists[ListIndex]).ZOrder;

      NewZOrder = PrevZOrder + ((CurZOrder - PrevZOrder) / 2);

      MoveFromItem.Data.ZOrder = NewZOrder;
      // The new z-order is also written to the dash's own parameter for that gauge id, so
      // GetZOrderParameters sorts it into the new place.
      GaugesParameter = VehicleDash.GetParameter(MoveFromItem.Data.GaugeId);
      GaugesParameter.ZOrder = NewZOrder;

      ZOrderLists.RemoveAt(ListIndex3);
      ZOrderLists.Insert(ListIndex2, MoveFromItem.Data);

      // Renumbers ListIndex to match the new order and clears every selection, so the next move
      // computes its indexes from current positions.
      for (int i = 0; i < ZOrderLists.Count; i++)
        {
        ItemData = (ItemDataClass)ZOrderLists[i];
        ItemData.ListIndex = i;
        ItemData.IsSelected = false;
        }

      GaugesChanged = true;
      await VehicleDash.GetZOrderParameters(true, true);

      await Alert.ShowQuickInfoMessage(Language.Base.Dash_Gauges_GaugesMoved);

      // reload ZOrderLists
      if (IsTextGauge) ShowTextZOrder(false);
      else if (IsButtonGauge) ShowButtonZOrder(false);
      else ShowGraphicZOrder(false);
      }

    /// <summary>
    /// Returns false when the current category has rows in ZOrderLists. Otherwise it switches back
    /// to the category selection and returns true, so the caller stops before showing an empty
    /// list.
    /// </summary>
    private bool NoGauges()
      {
      if (IsTextGauge && ZOrderLists.Count > 0) return false;
      else if (IsButtonGauge && ZOrderLists.Count > 0) return false;
      else if (IsGraphicGauge && ZOrderLists.Count > 0) return false;

      ShowGaugeSelection();

      return true;
      }

    /// <summary>
    /// Builds a new gauge parameter from the type's defaults and stores it in the shared
    /// GaugesParameter field. It is tagged with the current category, its z-order and its gauge id.
    /// Backdrop gauges always get z-order 0. The category template is applied if one was found.
    /// Fuel and GPS notices may be shown, and on a simple dash the gauge is locked.
    /// </summary>
    private async Task<BfVehicleDash.GaugesParameter> AddGauge(ItemDataClass ItemData)
      {
      GaugesParameter =
        VehicleDash.LoadDefaultGaugesParameter(ItemData.GaugeType, IsGraphicGauge, true);

      GaugesParameter.IsTextGauge = IsTextGauge;
      GaugesParameter.IsButtonGauge = IsButtonGauge;
      GaugesParameter.IsGraphicGauge = IsGraphicGauge;
      GaugesParameter.ZOrder = (GaugesParameter.IsBackDrop ? 0 : ItemData.ZOrder);
      GaugesParameter.GaugeId = ItemData.GaugeId;

      if (IsTextGauge)
        {
        if (TextTemplate != null) UpdateTemplate(TextTemplate);
        }
      else if (IsButtonGauge)
        {
        if (ButtonTemplate != null) UpdateTemplate(ButtonTemplate);
        }
      else
        {
        if (GraphicTemplate != null) UpdateTemplate(GraphicTemplate);
        }

      await CheckFuelFillUp(GaugesParameter);
      await CheckGPSRequired(GaugesParameter);

      if (VehicleDash.Data.IsSimpleDash == true) GaugesParameter.IsLocked = true;

      return GaugesParameter;
      }

    private async Task RemoveGauge(long GaugeId)
      {
      VehicleDash.RemoveParameter(GaugeId);
      GaugesChanged = true;

      await VehicleDash.GetZOrderParameters(true, true);

      ShowPicker(true);
      }

    /// <summary>
    /// Copies layout, font, alert, margin, border, alignment, dial and color settings from the
    /// template onto the shared GaugesParameter field, and marks it new. Images are copied only for
    /// image-only gauges that are neither icon-only nor map gauges. Decimals are copied only when
    /// both sides have a value other than NotSet.
    /// </summary>
    private void UpdateTemplate(BfVehicleDash.GaugesParameter GaugeTemplate)
      {
      GaugesParameter.IsNew = true;

      GaugesParameter.AbsoluteX = 0;
      GaugesParameter.AbsoluteX = 0;

      GaugesParameter.IsLinearGauge = GaugeTemplate.IsLinearGauge;
      GaugesParameter.IsMetric = GaugeTemplate.IsMetric;

      GaugesParameter.GroupNo = GaugeTemplate.GroupNo;
      GaugesParameter.ShowName = GaugeTemplate.ShowName;
      GaugesParameter.ShowUM = GaugeTemplate.ShowUM;
      GaugesParameter.ShowTorque = GaugeTemplate.ShowTorque;
      GaugesParameter.ShowVolume = GaugeTemplate.ShowVolume;
      GaugesParameter.ShowDirection = GaugeTemplate.ShowDirection;
      GaugesParameter.TireNo = GaugeTemplate.TireNo;
      GaugesParameter.SnapToGrid = GaugeTemplate.SnapToGrid;
      GaugesParameter.SizeToGrid = GaugeTemplate.SizeToGrid;

      GaugesParameter.NameFontSize = GaugeTemplate.NameFontSize;
      GaugesParameter.ValueFontSize = GaugeTemplate.ValueFontSize;

      GaugesParameter.NameFontAttribute = GaugeTemplate.NameFontAttribute;
      GaugesParameter.ValueFontAttribute = GaugeTemplate.ValueFontAttribute;

      GaugesParameter.FrameWidth = GaugeTemplate.FrameWidth;
      GaugesParameter.FrameHeight = GaugeTemplate.FrameHeight;

      GaugesParameter.GaugePercent = GaugeTemplate.GaugePercent;
      if (GaugesParameter.Decimals != App.ID.NotSet && GaugeTemplate.Decimals != App.ID.NotSet)
        GaugesParameter.Decimals = GaugeTemplate.Decimals;

      GaugesParameter.WarningLowRange.Alert.Copy(GaugeTemplate.WarningLowRange.Alert);
      GaugesParameter.WarningHighRange.Alert.Copy(GaugeTemplate.WarningHighRange.Alert);
      GaugesParameter.DangerLowRange.Alert.Copy(GaugeTemplate.DangerLowRange.Alert);
      GaugesParameter.DangerHighRange.Alert.Copy(GaugeTemplate.DangerHighRange.Alert);
      GaugesParameter.AlertBackground = GaugeTemplate.AlertBackground;
      GaugesParameter.ShowDrivingAlert = GaugeTemplate.ShowDrivingAlert;
      GaugesParameter.ShowVisibleAlert = GaugeTemplate.ShowVisibleAlert;

      GaugesParameter.MarginLeft = GaugeTemplate.MarginLeft;
      GaugesParameter.MarginRight = GaugeTemplate.MarginRight;
      GaugesParameter.MarginTop = GaugeTemplate.MarginTop;
      GaugesParameter.MarginBottom = GaugeTemplate.MarginBottom;
      GaugesParameter.MarginMiddle = GaugeTemplate.MarginMiddle;

      GaugesParameter.FrameMarginLeft = GaugeTemplate.FrameMarginLeft;
      GaugesParameter.FrameMarginRight = GaugeTemplate.FrameMarginRight;
      GaugesParameter.FrameMarginTop = GaugeTemplate.FrameMarginTop;
      GaugesParameter.FrameMarginBottom = GaugeTemplate.FrameMarginBottom;

      if (GaugesParameter.IsImageOnly && !GaugesParameter.IsIconOnly && !GaugesParameter.IsMapGauge)
        {
        GaugesParameter.DayImage = GaugeTemplate.DayImage;
        GaugesParameter.NightImage = GaugeTemplate.NightImage;
        GaugesParameter.ImageOpacity = GaugeTemplate.ImageOpacity;
        GaugesParameter.IsResizeAR = GaugeTemplate.IsResizeAR;
        }

      GaugesParameter.ShowBorderTop = GaugeTemplate.ShowBorderTop;
      GaugesParameter.ShowBorderBottom = GaugeTemplate.ShowBorderBottom;
      GaugesParameter.ShowBorderLeft = GaugeTemplate.ShowBorderLeft;
      GaugesParameter.ShowBorderRight = GaugeTemplate.ShowBorderRight;

      GaugesParameter.VerticalAlignment = GaugeTemplate.VerticalAlignment;
      GaugesParameter.HorizontalAlignment = GaugeTemplate.HorizontalAlignment;

      // linear and circular gauges
      GaugesParameter.StartAngle = GaugeTemplate.StartAngle;
      GaugesParameter.EndAngle = GaugeTemplate.EndAngle;

      GaugesParameter.RangeWidth = GaugeTemplate.RangeWidth;
      GaugesParameter.KnobRadius = GaugeTemplate.KnobRadius;

      GaugesParameter.NeedleLength = GaugeTemplate.NeedleLength;
      GaugesParameter.NeedleThickness = GaugeTemplate.NeedleThickness;

      GaugesParameter.ScaleLabelFontSize = GaugeTemplate.ScaleLabelFontSize;

      GaugesParameter.ScaleOnTop = GaugeTemplate.ScaleOnTop;
      GaugesParameter.GradientBar = GaugeTemplate.GradientBar;
      GaugesParameter.CounterClockwise = GaugeTemplate.CounterClockwise;
      GaugesParameter.VerticalOrientation = GaugeTemplate.VerticalOrientation;

      GaugesParameter.ShowTail = GaugeTemplate.ShowTail;
      GaugesParameter.MatchNeedleColor = GaugeTemplate.MatchNeedleColor;
      GaugesParameter.ShowRim = GaugeTemplate.ShowRim;
      GaugesParameter.ShowLabels = GaugeTemplate.ShowLabels;
      GaugesParameter.ShowRanges = GaugeTemplate.ShowRanges;
      GaugesParameter.ShowGoodGreen = GaugeTemplate.ShowGoodGreen;
      GaugesParameter.ShowValueLabels = GaugeTemplate.ShowValueLabels;

      VehicleDash.LoadTemplateColors(GaugesParameter, GaugeTemplate);
      }

    /// <summary>
    /// Only for the fuel fill-up gauge. If no fuel capacity is set, it explains where to set it.
    /// Otherwise, if the calculated fuel level is off, it explains where to turn that on. At most
    /// one alert is shown.
    /// </summary>
    private async Task CheckFuelFillUp(BfVehicleDash.GaugesParameter GaugesParameter)
      {
      if (GaugesParameter.GaugeType == BfVehicleDash.GaugeTypes.FuelFillUp)
        {
        if (App.Vehicle.FuelCapacity == App.ID.NotSet)
          await Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Dash_View_FuelTankCapacities.Replace(
            "#FuelTanks#", Language.Base.Settings_FuelTanks));
        else if (App.Settings.Data.CalculateFuelLevel == false)
          await Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Dash_View_ShowCalcFuelLevel.Replace(
            "#FuelTanks#", Language.Base.Settings_FuelTanks).Replace("#CalculateFuelLevel#", Language.Base.Settings_CalculateFuelLevel));
        }
      }

    /// <summary>
    /// For a speedometer or compass, whether GPS is needed follows the GPS speed or GPS compass
    /// setting instead of the gauge's own flag. Each notice is shown until the user confirms it;
    /// the confirmation is then stored in settings and flagged for saving.
    /// </summary>
    private async Task CheckGPSRequired(BfVehicleDash.GaugesParameter GaugesParameter)
      {
      bool IsCompass = false, IsSpeedometerGauge = false;
      bool IsGPSRequired = GaugesParameter.IsGPSRequired;

      if (GaugesParameter.IsSpeedometerGauge) IsSpeedometerGauge = true;
      if (GaugesParameter.IsCompass) IsCompass = true;

      if (IsSpeedometerGauge) IsGPSRequired = App.Settings.Data.UseGPSSpeed;
      if (IsCompass) IsGPSRequired = App.Settings.Data.UseGPSCompass;

      if (IsGPSRequired)
        {
        // GPS turned off in settings gets the first notice. GPS on but not available gets the
        // second, worded by whether a GPS provider exists.
        if (App.Settings.Data.UseGPS == false)
          {
          if (App.Settings.Data.ShowDashGPSRequiredNotice1 == false &&
              await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title,
              Language.Base.Dash_Customize_GPSRequiredGauges1.Replace(
              "#UseGPS#", Language.Base.Settings_UseGPS)))
            {
            App.Settings.Data.ShowDashGPSRequiredNotice1 = true;
            App.Settings.IsUpdated = true;
            }
          }
        else if (App.GPS.IsAvailable == false && App.Settings.Data.ShowDashGPSRequiredNotice2 == false)
          {
          string Message;
          if (App.GPS.HasGPSProvider)
            Message = Language.Base.Dash_View_GPSRequiredGauges2;
          else Message = Language.Base.Dash_View_GPSRequiredGaugesNoGPS;

          if (await Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title, Message))
            {
            App.Settings.Data.ShowDashGPSRequiredNotice2 = true;
            App.Settings.IsUpdated = true;
            }
          }
        }

      else if (IsCompass && App.Settings.Data.ShowDashCompassNotice == false)
        {
        string GaugeName = VehicleDash.GetGaugeName(
          BfVehicleDash.GaugeTypes.Compass) + Language.Base.Dash_View_Gauge;

        // The compass is started so that IsAvailable reflects the device before the message is
        // chosen.
        App.Compass.Start(true);

        string Message;
        if (App.Compass.IsAvailable)
          Message = Language.Base.Dash_Customize_CompassNotice;
        else
          {
          Message = Language.Base.Alert_CompassNotAvailable;
          if (App.GPS.IsAvailable)
            Message += Language.Base.Alert_CompassNotAvailableGPS;
          else Message += Language.Base.Alert_CompassNotAvailableNoGPS;
          }

        if (await Alert.ShowConfirmAlertGotIt(GaugeName, Message))
          {
          App.Settings.Data.ShowDashCompassNotice = true;
          App.Settings.IsUpdated = true;
          }
        }
      }

    /// <summary>
    /// Scrolls later rather than now, because the lists are often rebuilt just before this call.
    /// The target is kept in ScrollY and ScrollNow applies it once the 100 ms timer fires.
    /// </summary>
    private void ScrollTo(double Y)
      {
      ScrollY = Y;
      if (ScrollTimer == null) ScrollTimer = new Timer(ScrollNow);
      Helper.StartTimer(ref ScrollTimer, 100);
      }

    /// <summary>
    /// The timer callback is not on the UI thread, so the scroll is marshalled to the main thread.
    /// </summary>
    private async void ScrollNow(object state)
      {
      await MainThread.InvokeOnMainThreadAsync(async () =>
        {
        await Controls.ScrollToY(PageScrollView, ScrollY, false);
        });
      }

    /// <summary>
    /// If the link is hidden, as it is in the z-order view, it is made visible again and the list
    /// stays open, so the picker is shown. Otherwise the text category is chosen and the gauge list
    /// is toggled open or closed. An open list loads the text picker and shows it without
    /// reloading. A closed list returns to the category selection. The links are disabled while
    /// this runs.
    /// </summary>
    private async void AddTextGauges_Clicked(object sender, EventArgs e)
      {
      if (!AddTextGaugesLink.IsVisible)
        AddTextGaugesLink.IsVisible = true;
      else
        {
        IsTextGauge = true;
        IsButtonGauge = false;
        IsGraphicGauge = false;

        await EnableGaugeSelections(false);
        GaugesListView.IsVisible = !GaugesListView.IsVisible;
        }

      MoreImage.IsVisible = false;
      SelectedName = "";

      if (GaugesListView.IsVisible)
        {
        LoadTextPicker();
        ShowPicker(false);
        }
      else
        ShowGaugeSelection();

      await EnableGaugeSelections(true);
      }

    /// <summary>
    /// Button-gauge counterpart of AddTextGauges_Clicked.
    /// </summary>
    private async void AddButtonGauges_Clicked(object sender, EventArgs e)
      {
      if (!AddButtonGaugesLink.IsVisible)
        AddButtonGaugesLink.IsVisible = true;
      else
        {
        IsTextGauge = false;
        IsButtonGauge = true;
        IsGraphicGauge = false;

        await EnableGaugeSelections(false);
        GaugesListView.IsVisible = !GaugesListView.IsVisible;
        }

      MoreImage.IsVisible = false;
      SelectedName = "";

      if (GaugesListView.IsVisible)
        {
        LoadButtonPicker();
        ShowPicker(false);
        }
      else
        ShowGaugeSelection();

      await EnableGaugeSelections(true);
      }

    /// <summary>
    /// Graphic-gauge counterpart of AddTextGauges_Clicked.
    /// </summary>
    private async void AddGraphicGauges_Clicked(object sender, EventArgs e)
      {
      if (!AddGraphicGaugesLink.IsVisible)
        AddGraphicGaugesLink.IsVisible = true;
      else
        {
        IsTextGauge = false;
        IsButtonGauge = false;
        IsGraphicGauge = true;

        await EnableGaugeSelections(false);
        GaugesListView.IsVisible = !GaugesListView.IsVisible;
        }

      MoreImage.IsVisible = false;
      SelectedName = "";

      if (GaugesListView.IsVisible)
        {
        LoadGraphicPicker();
        ShowPicker(false);
        }
      else
        ShowGaugeSelection();

      await EnableGaugeSelections(true);
      }

    /// <summary>
    /// Leaves the z-order view through the current category's link handler. The z-order view keeps
    /// that link hidden, so the handler shows the link again and goes back to the picker.
    /// </summary>
    private async void ZOrderGauges_Clicked(object sender, EventArgs e)
      {
      ZOrderListView.IsVisible = false;
      await EnableGaugeSelections(false);

      if (IsTextGauge) AddTextGauges_Clicked(sender, e);
      else if (IsButtonGauge) AddButtonGauges_Clicked(sender, e);
      else AddGraphicGauges_Clicked(sender, e);
      }

    private void PageScrollLayout_SizeChanged(object sender, EventArgs EventArgs)
      {
      App.SetMoreUpDown(PageScrollView, 0, PageScrollLayout.Height, MoreImage);
      }

    private void PageScrollView_Scrolled(object sender, ScrolledEventArgs EventArgs)
      {
      App.SetMoreUpDown((ScrollView)sender, EventArgs.ScrollY, PageScrollLayout.Height, MoreImage);
      }

    /// <summary>
    /// When disabling, it waits briefly so the disabled state is in place before the caller goes
    /// on.
    /// </summary>
    private async Task EnableGaugeSelections(bool IsEnable)
      {
      AddTextGaugesLink.IsEnabled = IsEnable;
      AddButtonGaugesLink.IsEnabled = IsEnable;
      AddGraphicGaugesLink.IsEnabled = IsEnable;
      ZOrderGaugesLink.IsEnabled = IsEnable;
      if (!IsEnable) await Helper.SleepAsync(10);
      }

    /// <summary>
    /// Switches from the picker to the z-order list of the current category, using the ZOrderLists
    /// already loaded with the picker.
    /// </summary>
    private void ZOrderButton_Clicked(object sender, EventArgs e)
      {
      ZOrderButton.IsEnabled = false;

      if (IsTextGauge)
        ShowTextZOrder(false);
      else if (IsButtonGauge)
         ShowButtonZOrder(false);
      else
        ShowGraphicZOrder(false);
      }

    private async void SaveButton_Clicked(object sender, EventArgs e)
      {
      SaveButton.IsEnabled = false;

      ScrollY = PageScrollView.ScrollY;
      await SaveGauges(true);
      ScrollTo(ScrollY);
      }

    /// <summary>
    /// Adds another gauge like the selected row through AddZOrder, then shows the note about adding
    /// more than one.
    /// </summary>
    private async void AddButton_Clicked(object sender, EventArgs e)
      {
      AddButton.IsEnabled = false;

      ScrollY = PageScrollView.ScrollY;
      await AddZOrder();
      ScrollTo(ScrollY);

      Alert.ShowLongInfoMessage(Language.Base.Dash_Gauges_AddMultipleText);

      AddButton.IsEnabled = true;
      }

    /// <summary>
    /// Disables all the list buttons until the target tap. The row tapped last becomes the source
    /// of the move.
    /// </summary>
    private async void MoveButton_Clicked(object sender, EventArgs e)
      {
      SetButtons(false, true, false, true);
      IsMovingGauge = true;
      await Alert.ShowQuickInfoMessage(Language.Base.Dash_Gauges_MoveGaugesText);
      MovingZOrder();
      }

    private async void RemoveButton_Clicked(object sender, EventArgs e)
      {
      RemoveButton.IsEnabled = false;

      ScrollY = PageScrollView.ScrollY;
      // Removes only the gauge of the row tapped last, by its gauge id. RemoveGauge then reloads
      // the view.
      await RemoveGauge(ListItem.Data.GaugeId);
      ScrollTo(ScrollY);
      }
    }
