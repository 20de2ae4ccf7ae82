/*
 * Holds constant text fragments for adapter getting-started, hardware upgrade and firmware update
 * pages; each begins with newlines so it can sit below other message text.
 */
namespace FennoVan;

public partial class ILanguage {
	public const string GettingStartedLink = "\n\n\nGetting Starting Document https://adapter-vendor.example/store/getting-started-document";

	/// <summary>
	/// The + joins constant strings, so the result is still a compile-time const.
	/// </summary>
	public const string HardwareUpdateLink = "\n\nYou can order the update and send in your Adapter from the following link.\n\n\n" +
		"Hardware/Firmware Upgrade https://adapter-vendor.example/store/update-the-adapter-firmware";

	public const string FirmwareUpdateLink = "\n\nYou can update the Firmware yourself or order and send the Adapter in for an update. " +
		"See the link below for more information on updating your Firmware.\n\n\n" +
		"Firmware Update https://adapter-vendor.example/store/adapter-firmware";
}
