namespace FennoVan;
public partial class Test
{
}
