/*
 * Builds the app's horizontal navigation strip. The constructor sizes one grid row from screen
 * density, adds one fixed-width column and NavButton per page in order, records which column holds
 * the Faults button, and registers itself as App.NavBar. OnSizeAllocated adds bottom padding only
 * when NavScrollBar's content is wider than the allocated width.
 */
using System.Xml.Serialization;
using Microsoft.Maui.Graphics;
using static FennoVan.App;
using static FennoVan.Controls;

namespace FennoVan;

public partial class NavigationBar : ContentView
{
	/// <summary>
	/// Gets the navigation button associated with the Faults page.
	/// </summary>
	public NavButton FaultsButton => (NavButton)NavButtons[FaultButtonIndex];

	private const double ButtonPadding = 4;
	private const double LeftPadding = 5;
	private const double RightPadding = 5;
	private double TopPadding;
	private double BottomPadding;
	private double ImageHeight;

	private int GridColumn = 0;
	private int FaultButtonIndex = 0;

	public NavigationBar()
	{
		InitializeComponent();

		ImageHeight = 30;
		// Densities below 3.0 start at 50 instead of 30, and both are then scaled; a factor of 1.2
		// gives 60 or 36.
		if (App.ScreenSize.Density < 3.0) ImageHeight = 50;
		ImageHeight *= GetImageSizeFactor();

		NavButtons.RowDefinitions.Add(new RowDefinition());
		NavButtons.RowDefinitions[0].Height = ImageHeight;
		NavButtons.ColumnDefinitions = new ColumnDefinitionCollection();
		NavButtons.ColumnSpacing = ImageHeight;

		AddButton(Pages.Home);
		AddButton(Pages.DashView);
		AddButton(Pages.DashCustomize);
		AddButton(Pages.TripLog);
		AddButton(Pages.Drive);
		AddButton(Pages.Repair);
		AddButton(Pages.Faults);
		AddButton(Pages.DataLog);
		AddButton(Pages.Info);

		// When TPMS is off, every later button moves one column left.
		if (App.Settings.Data.TPMSEnabled)
			AddButton(Pages.TPMS);

		AddButton(Pages.Settings1);
		AddButton(Pages.About);
		AddButton(Pages.Close);

		IsVisible = true;
		IsEnabled = true;

		var PM = GetNavBarPaddingFactor();
        TopPadding = ButtonPadding * PM;
		BottomPadding = ButtonPadding * PM;

		NavButtons.Margin = new Thickness(LeftPadding, TopPadding, RightPadding, BottomPadding);
		this.ForceLayout();

		App.NavBar = this;
	}

	protected override void OnSizeAllocated(double Width, double Height)
	{
		base.OnSizeAllocated(Width, Height);

		if (NavScrollBar != null)
		{
			if (NavScrollBar.ContentSize.Width > Width)
			{
				NavButtons.Padding = new Thickness(0, 0, 0, 10);
			}
			else
			{
				NavButtons.Padding = new Thickness(0, 0, 0, 0);
			}
		}
	}

	private void AddButton(Pages Page)
	{
		NavButtons.ColumnDefinitions.Add(new ColumnDefinition(ImageHeight));

		NavButton Button = new NavButton();
		Button.Page = Page;

		NavButtons.Add(Button , GridColumn , 0);
		// FaultsButton indexes the grid's children by this column. That works because each column
		// receives exactly one child, added in column order.
		if (Page == Pages.Faults)
			FaultButtonIndex = GridColumn;
		GridColumn++;
	}
}
