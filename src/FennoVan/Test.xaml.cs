/*
 * Test page with two file handlers. The first copies the file named in App.Settings.FileFullName
 * out through the CommunityToolkit FileSaver. The second opens a multi-file XML picker.
 */
using CommunityToolkit.Maui.Storage;


namespace FennoVan;


public partial class Test : ContentPage
{
    private int Index;
    System.Threading.Timer TestTimer;
    private CancellationTokenSource AlertToken = new();


    public Test()
    {
        InitializeComponent();


    }


    protected override void OnSizeAllocated(double Width, double Height)
    {


        base.OnSizeAllocated(Width, Height);


    }


    /// <summary>
    /// The handler is async void, so the catch keeps exceptions from escaping onto the UI thread.
    /// </summary>
    private async void Button1_Clicked(object sender, EventArgs e)
    {


        try
        {
            string Path = "";
            string FileName = App.Settings.FileFullName;
            using var BackupStream = Helper.GetInputStream(Helper.GetPath(App.AppPath, Path), FileName);
            // The using-declared stream stays open across the awaited SaveAsync and is disposed
            // only when the method ends.
            var Results = await FileSaver.Default.SaveAsync(FileName, BackupStream, CancellationToken.None);
            if (Results.IsSuccessful)
            {


            }
        }
        catch (Exception Ex)
        {


        }


    }


    private async void Button2_Clicked(object sender, EventArgs e)
    {


        try
        {
            // Each platform gets its own XML filter: a type identifier on iOS, a MIME type on
            // Android and an extension on WinUI.
            PickOptions options = new()
            {
                FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.iOS, new[] { "public.xml" } },
                    { DevicePlatform.Android, new[] { "text/xml" } },
                    { DevicePlatform.WinUI, new[] { ".xml" } }
                })
            };
            var Results = await Helper.BrowseMultiple(options);
            if (Results[0].Status == App.FileDataStatus.Cancel)
            {
                return;
            }


        }
        catch (Exception Ex)
        {


        }


    }
}
