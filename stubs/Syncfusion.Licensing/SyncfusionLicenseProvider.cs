// Stand-in for Syncfusion.Licensing (licence registration): only the members this app calls. It
// takes no key: registering unlocks nothing.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
	public static void RegisterLicense(string licenseKey)
	{
	}
}
