
/*
 * Carries a byte array, a boolean flag and a constant key string.
 */
namespace FennoVan
{
  public class DashCustomizeParms
  {
    public const string Key = "DashCustomize";

    public byte[] ScreenCapture;

    public bool TakenScreenShot;

    public DashCustomizeParms()
    {
    }
  }
}
