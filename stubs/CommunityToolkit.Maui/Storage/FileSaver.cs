// Stand-in for CommunityToolkit.Maui (file save dialog): only the members this app calls. With no
// dialog to choose a place, the file goes where a phone's saver puts it by default: the Downloads
// folder of the app's data folder (FENNOVAN_DATA if set, else ./FennoVanData).
namespace CommunityToolkit.Maui.Storage;

public sealed class FileSaver
{
	public static FileSaver Default { get; } = new();

	public async Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken)
	{
		try
		{
			string Folder = Environment.GetEnvironmentVariable("FENNOVAN_DATA");
			if (string.IsNullOrEmpty(Folder))
				Folder = "FennoVanData";
			Folder = Path.Combine(Folder, "Downloads");
			Directory.CreateDirectory(Folder);
			string FilePath = Path.GetFullPath(Path.Combine(Folder, Path.GetFileName(fileName)));
			using (var Output = File.Create(FilePath))
			{
				await stream.CopyToAsync(Output, cancellationToken);
			}
			return new FileSaverResult(FilePath, null);
		}
		catch (Exception Ex)
		{
			return new FileSaverResult(null, Ex);
		}
	}
}

public record FileSaverResult(string FilePath, Exception Exception)
{
	public bool IsSuccessful => Exception == null;
}
