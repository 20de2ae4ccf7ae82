/*
 * Extends the map marker with an image, scale, font settings and up to three text lines. Each
 * line's setter also sets its visibility flag, which is true only for non-empty text, so a marker
 * template can hide blank lines.
 */
using Syncfusion.Maui.Maps;

namespace FennoVan;

public class CustomMarker : MapMarker
{
    private string _Line1 = "";
    public string Line1
    {
        get { return _Line1; }
        set { _Line1 = value; IsLine1Visible = value != ""; }
    }

    private string _Line2 = "";
    public string Line2
    {
        get { return _Line2; }
        set { _Line2 = value; IsLine2Visible = value != ""; }
    }

    private string _Line3 = "";
    public string Line3
    {
        get { return _Line3; }
        set { _Line3 = value; IsLine3Visible = value != ""; }
    }
    public string Source { get; set; }
    /// <summary>
    /// These fields tell the trip-start marker from the live position marker, which is the one
    /// whose tap toggles pause.
    /// </summary>
    public bool IsTrip;
    public bool IsCurrent;
    public double Scale { get; set; }
    public double FontSize { get; set; }
    public FontAttributes FontAttributes { get; set; }
    public bool IsVisible { get; set; }
    public bool IsLine1Visible { get; set; }
    public bool IsLine2Visible { get; set; }
    public bool IsLine3Visible { get; set; }
}
