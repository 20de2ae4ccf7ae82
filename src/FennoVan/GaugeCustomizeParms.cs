/*
 * Holds a constant string key and a mutable gauge id that starts at -1.
 */
using System.Timers;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Gauges; 

namespace FennoVan;

public class GaugeCustomizeParms
{
    public const string Key = "GaugeCustomize";
    public long SelectedGaugeId = -1;
}
