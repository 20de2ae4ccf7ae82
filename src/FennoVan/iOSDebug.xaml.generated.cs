namespace FennoVan;
public partial class iOSDebug
{
}
