using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Maps;
using Color = Microsoft.Maui.Graphics.Color;

namespace FennoVan;


public partial class DealerOrder : SettingsPage
{
    #region Variables Declaration

    StackLayout[] DealerOrderView;
    Label[] DealerOrderList;

    #endregion

    #region Initialization

    // Set the number of dealers to be ordered
    const int MaxOrderedDealers = 8;

    public DealerOrder()
	{
		InitializeComponent();
    }

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        // Alerts are always suppressed on startup for this page.
        await base.OnStartup(true);
    }

    #endregion

    #region Page Opened and Closed Events

    public override async Task<bool> OnNavigate()
    {
        // Save the dealer order
        SaveDealerOrder();

        // Last call for the base class
        await base.OnNavigate();

        return true;
    }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
        // Call the base class
        await base.ShowPage(this, this.PageScrollView, true);

        // Set window properties
        PageTitle.SetProperties(Title);
        DealerOrderTitle.SetProperties(Language.Base.Settings_DealerOrderTitle);

        // Add the layout views
        DealerOrderView = new StackLayout[MaxOrderedDealers];
        DealerOrderList = new Label[MaxOrderedDealers];

        // Set the dealer picker
        DealerPicker.SetProperties(Language.Base.Settings_DealerOrderSelection, "");
        DealerPicker.Clear();
        // The picker is filled in DealerNames order, so SelectedIndex can be used directly as a
        // dealer index.
        for (int i = 0; i < DealerSearch.DealerNames.Length; i++)
        {
            DealerPicker.Add(DealerSearch.DealerNames[i]);
        }

        // The rows are cleared before rebuilding so that showing the page again does not append a
        // second set of rows.
        DealersOrderLayout.Children.Clear();
        for (int Index = 0; Index < MaxOrderedDealers; Index++)
        {
            SetDealersView(Index);
        }

        // Set the line colors
        LineSeparator01.SetColors();

    }

    #endregion

    #region Connect Data

    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
        // Call the base class
        if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
        {
            return false;
        }

        // Return true for success
        return true;
    }

    #endregion

    #region Add Dealers Table View

    private void SetDealersView(int Index)
    {
        // Layout table    
        StackLayout DealerLayout01 = new StackLayout()
        {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.Fill
        };

        Label DealerIndexLabel = new Label()
        {
            IsVisible = false,
            Text = Index.ToString()
        };

        StackLayout DealerLayout02 = new StackLayout() 
        {
            IsVisible = false

        }; 

        StackLayout DealerLayout03 = new StackLayout()
        {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.Fill
        };

        StackLayout DealerLayout04 = new StackLayout()
        {
            Orientation = StackOrientation.Vertical,
            Padding = new Thickness(15, 10, 0, 10)
        };
          

        // Add item labels
        Label ItemLabel = new Label()
        {
            VerticalTextAlignment = TextAlignment.Center,
        };
        Controls.SetRowTitle(ItemLabel, "", TextSizes.TextSettings, 100, 0);

        DealerLayout04.Children.Add(ItemLabel);
        DealerLayout03.Children.Add(DealerLayout04);

        // Add tap event to item label
        TapGestureRecognizer DealerLayoutTap = new TapGestureRecognizer();
        DealerLayoutTap.NumberOfTapsRequired = 1;
        DealerLayoutTap.Tapped += DealerOrder_Clicked;
        DealerLayout01.GestureRecognizers.Add(DealerLayoutTap);

        // Add line separator
        BoxView DealersLineSeparator = new BoxView()
        {
            HeightRequest = 2,
            Color = App.Colors.LineSeparator
        };

        // Combine as one item in the list
        DealerLayout01.Children.Add(DealerIndexLabel); // Index
        DealerLayout01.Children.Add(DealerLayout02);  // Place holder
        DealerLayout01.Children.Add(DealerLayout03);  // Details of the item
        DealerLayout01.Children.Add(DealersLineSeparator);  

        // Add Row layout to the table
        DealersOrderLayout.Children.Add(DealerLayout01);

        // Save pointers                     
        DealerOrderView[Index] = DealerLayout02;
        DealerOrderList[Index] = ItemLabel;

        return;
    }

    #endregion

    #region Display Data

    public override async Task DisplayData()
    {
        for (int Index = 0; Index < DealerOrderList.Length; Index++)
        {
            // DealerOrder holds indexes into DealerNames. It needs at least MaxOrderedDealers
            // entries, and each must be a valid name index.
            DealerOrderList[Index].Text = DealerSearch.DealerNames[DealerSearch.DealerOrder[Index]];
        }

    }

    #endregion

    #region Edit Dealer Order

    int DealerOrder_SelectedIndex = -1;

    private async void DealerOrder_Clicked(object sender, EventArgs e)
    {
        // Get the selected dealer order index
        Label IndexLabel = (Label)(((StackLayout)sender).Children[0]);
        // The row index travels as the text of the hidden label, so that label must stay the first
        // child of each row (it is added first in SetDealersView); the sender is always the outer
        // row layout because the tap is attached there.
        DealerOrder_SelectedIndex = int.Parse(IndexLabel.Text);

        StackLayout DealerLayout = (StackLayout)sender;
        Color NonSelectedColor = DealerLayout.BackgroundColor;
        DealerLayout.BackgroundColor = App.Colors.ListItemSelected;

        // The call is awaited so the highlight stays on the tapped row until the picker closes,
        // then the row's earlier colour is put back.
        await DealerPicker.Show(null, null);

        DealerLayout.BackgroundColor = NonSelectedColor;

    }

    private void DealerPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Hide the picker
        DealerPicker.IsVisible = false;

        // Check if invalid index
        if (DealerOrder_SelectedIndex < 0)
        {
            // Return
            return;
        }

        // Get the current dealer index and the selected dealer index
        int OldDealerIndex = DealerOrder_SelectedIndex;
        int NewDealerIndex = DealerPicker.SelectedIndex;
        // OldIndex is the dealer currently in the tapped slot. It is read before any change so
        // that it can be moved into the slot the new dealer leaves.
        int OldIndex = DealerSearch.DealerOrder[OldDealerIndex];

        // Is a dealer selected
        if (NewDealerIndex > 0)
        {
            // If the chosen dealer already holds another slot, that slot takes the tapped slot's
            // old dealer. For example, with order [3,5,...], tapping slot 0 and picking 5 gives
            // [5,3,...].
            for (int Index = 0; Index < DealerSearch.DealerOrder.Length; Index++)
            {
                if (DealerSearch.DealerOrder[Index] == NewDealerIndex)
                {
                    // Shift the current selected dealer to the position of the new selected dealer
                    DealerSearch.DealerOrder[Index] = OldIndex;

                    // Update the dealer name on the list
                    DealerOrderList[Index].Text = DealerSearch.DealerNames[OldIndex];
                    break;
                }
            }
        }

        // Check if the selected dealer is not already in the list
        if (NewDealerIndex > 0)
        {
            // After the swap, the chosen dealer can still be found only when it was already in the
            // tapped slot. In that case there is nothing left to write.
            for (int Index = 0; Index < DealerSearch.DealerOrder.Length; Index++)
            {
                if (DealerSearch.DealerOrder[Index] == NewDealerIndex)
                {
                    return;
                }
            }
        }

        // Save the new dealer index and name
        DealerSearch.DealerOrder[OldDealerIndex] = NewDealerIndex;
        DealerOrderList[OldDealerIndex].Text = DealerSearch.DealerNames[NewDealerIndex];

    }

    #endregion

    #region Save Dealer Order

    private void SaveDealerOrder()
    {
        // Remove any gaps in the dealer order
        DealerSearch.RemoveDealerOrderGaps();
        DealerSearch.GetDealerOrderCount();

        // Save the dealer order
        App.Settings.Data.DealerOrder = DealerSearch.DealerOrder;
        // Marks the settings as changed so they are written out.
        App.Settings.IsUpdated = true;
    }

    #endregion
}
