// Stand-in for CommunityToolkit.Maui.Core (start-up registration): only the members this app
// calls. The stand-in toolkit has no services or handlers to register.
namespace CommunityToolkit.Maui.Core;

public static class AppBuilderExtensions
{
	public static MauiAppBuilder UseMauiCommunityToolkitCore(this MauiAppBuilder builder)
	{
		return builder;
	}
}
