/*
 * Pairs the "FaultItem" key constant with a slot for a selected fault.
 */
namespace FennoVan;

public class FaultItemParms
{
    public const string Key = "FaultItem";
    public FaultItems? SelectedFault = null!;
}
