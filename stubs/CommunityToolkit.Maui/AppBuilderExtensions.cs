// Stand-in for CommunityToolkit.Maui (start-up registration): only the members this app calls. The
// stand-in toolkit has no services or handlers to register.
namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
	public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
	{
		return builder;
	}
}
