/*
 * Builds the MAUI app with StartApp as the application, CommunityToolkit and Syncfusion services,
 * and a map service token registered through Essentials.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using Syncfusion.Maui.Core.Hosting;

namespace FennoVan
{
  public static class MauiProgram
	{
		public static MauiApp CreateMauiApp()
		{
			MauiAppBuilder Builder = MauiApp.CreateBuilder();

			Builder.ConfigureSyncfusionCore();

			Builder
				.UseMauiApp<StartApp>()
				.UseMauiCommunityToolkit()
				.UseMauiCommunityToolkitCore()
				.ConfigureSyncfusionCore()
				.ConfigureEssentials(Essentials =>
				{
					Essentials.UseMapServiceToken("YOUR_MAP_SERVICE_TOKEN");
				});

			return Builder.Build();
		}
	}
}
