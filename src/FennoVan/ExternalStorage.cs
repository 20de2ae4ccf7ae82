namespace FennoVan
{
	/// <summary>
	/// The app's data folder: settings, colours, event log, trips, dashes and the other app files.
	/// The device (here the host) names it in FENNOVAN_DATA; otherwise it is a folder under the
	/// user's local application data, as the app data directory of the phone would be.
	/// </summary>
	public static class ExternalStorage
	{
		public const string DataFolderVariable = "FENNOVAN_DATA";
		private const string DataFolderName = "FennoVan";

		public static string GetPath()
		{
			string DataFolder = Environment.GetEnvironmentVariable(DataFolderVariable);
			if (!string.IsNullOrWhiteSpace(DataFolder))
				return Path.GetFullPath(DataFolder);
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), DataFolderName);
		}
	}
}
