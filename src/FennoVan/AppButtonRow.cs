/*
 * An AppButton at 75 percent of the standard height, with 5-unit padding.
 */
using Microsoft.Maui.Controls;

namespace FennoVan;

public class AppButtonRow : AppButton
{
    #region Constructor

    public AppButtonRow()
    {
        HeightPercent = 75;
        Padding = new Thickness(5, 5, 5, 5);
    }
    #endregion
}
