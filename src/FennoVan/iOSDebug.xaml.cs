/*
 * Declares an empty ContentPage subclass whose constructor runs no setup.
 */
namespace FennoVan;


public partial class iOSDebug : ContentPage
{
    public iOSDebug()
    {
    }
}
