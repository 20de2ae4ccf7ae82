/*
 * MAUI page code-behind whose constructor only loads its XAML-declared layout.
 */
using Microsoft.Maui.Controls;

namespace FennoVan;

public partial class Reload : ContentPage
{
	public Reload()
	{
		InitializeComponent();
	}
}
