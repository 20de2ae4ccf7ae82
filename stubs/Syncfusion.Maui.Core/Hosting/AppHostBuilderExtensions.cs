// Stand-in for Syncfusion.Maui.Core (start-up registration): only the members this app calls. The
// stand-in controls need no handlers of their own, so there is nothing to register.
namespace Syncfusion.Maui.Core.Hosting;

public static class AppHostBuilderExtensions
{
	public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder)
	{
		return builder;
	}
}
