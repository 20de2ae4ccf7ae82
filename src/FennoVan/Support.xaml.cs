/*
 * Defines adapter validation outcomes, plus NA for not applicable.
 */
namespace FennoVan
{


/// <summary>
/// Members count from 0, so default(AdapterValidation) is ValidAdapter; NA is -1, outside that
/// sequence.
/// </summary>
public enum AdapterValidation { ValidAdapter, InvalidAdapter, UnRegistered, AppNotCurrent, NA = -1 }

}
