/*
 * Holds the parameter key and the selected dealer index, which defaults to 0.
 */
namespace FennoVan
{
  public class DealersParms
  {
    public const string Key = "Dealer";

    public int DealerIndex = 0;

    public DealersParms()
    {
    }
  }
}
