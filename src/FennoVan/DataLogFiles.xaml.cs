/*
 * Lists the log files reported by App.Logging, lets the user pick one by tapping, and emails or
 * deletes the picked file. DisplayData loads the names into LogFilesList and selects the entry at
 * index 0. SelectedLogFileName holds the current pick, and an empty string means none, which makes
 * the email and delete actions return early. After a delete, the list is reloaded and the entry at
 * the last index is selected; when no files remain, the page navigates back.
 */
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Core.Internals;
using System;
using System.Threading.Tasks;

namespace FennoVan
{
	public partial class DataLogFiles : BasePage
  {
    /// <summary>
    /// Cached length of LogFileNames, refreshed by GetLogFiles; index bounds and button visibility
    /// depend on it.
    /// </summary>
    private int NofLogFiles;
    private string[] LogFileNames;
    private string SelectedLogFileName = "";

    public DataLogFiles()
    {
      InitializeComponent();
    }

    public override async Task<bool> OnStart()
    {
      if (!await base.OnStart())
      {
        return false;
      }

      // The buttons stay hidden until a selection runs ShowButtons.
      EmailButton.IsVisible = false;
      DeleteButton.IsVisible = false;

      return true;
    }

    public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
    {
      await base.ShowPage(this, this.PageScrollView);

      PageTitle.SetProperties(Title);
      LogFilesTitle.SetProperties(Language.Base.LogFiles_Title);

      LineSeparator01.SetColors();

      EmailButton.SetProperties(Language.Base.LogFiles_EmailButton);
      DeleteButton.SetProperties(Language.Base.LogFiles_DeleteButton);
    }

    public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
    {
      // Always passes false for IsMoreDataToConnect, whatever the caller gave.
      if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
      {
        return false;
      }

      return true;
    }

    public override async Task DisplayData()
    {
      GetLogFiles();
      SelectLastLogFile();
    }

    private void GetLogFiles()
    {
      LogFileNames = App.Logging.GetLogFiles();
      NofLogFiles = LogFileNames.Length;
      LogFilesList.ItemsSource = LogFileNames;
    }

    private async Task EmailLogFile()
    {
      if (SelectedLogFileName == "")
      {
        return;
      }

      if (!await Email.CheckNetwork())
      {
        return;
      }

      await App.DisablePage();

      if (await App.Logging.EmailLogFile(SelectedLogFileName))
      {
        await Alert.ShowQuickInfoMessage(Language.Base.Logging_Emailing);

        // DeleteLogFile(false) skips the delete call here and only reloads the list and selection.
        if (App.Settings.Data.LoggingDeleteFile)
        {
          await DeleteLogFile(false);
        }
      }

      // The page is re-enabled only while files remain; if a delete emptied the list,
      // DeleteLogFile has already navigated back.
      if (NofLogFiles > 0)
      {
        await App.EnablePage();
      }
    }

    private void SelectLogFile()
    {
      string SelectedItem;

      SelectedItem = LogFilesList.SelectedItem;

      // Tapping the already selected name toggles it off.
      if (SelectedItem == SelectedLogFileName)
      {
        DeselectLogFile();
      }
      else
      {
        SelectedLogFileName = SelectedItem;
      }

      ShowButtons();
    }

    private void SelectLogFile(string SelectedItem)
    {
      // Clearing first makes SelectLogFile take the select branch even when the name matches the
      // current pick.
      SelectedLogFileName = "";
      LogFilesList.SelectedItem = SelectedItem;
      SelectLogFile();
    }

    private void SelectLogFile(int Index = 0)
    {
      if (NofLogFiles > 0)
      {
        SelectLogFile(LogFileNames[Index]);
      }
    }

    private void DeselectLogFile()
    {
      SelectedLogFileName = "";
      LogFilesList.SelectedItem = null;
    }

    private void SelectLastLogFile(int Index = 0)
    {
      if (NofLogFiles > 0)
      {
        SelectLogFile(LogFileNames[Index]);
      }
    }

    private void SelectFirstLogFile()
    {
      // With 3 files this selects LogFileNames[2]; with none, the index -1 is never used because
      // SelectLogFile(int) checks the count.
      SelectLogFile(NofLogFiles - 1);
    }

    private async Task DeleteLogFile(bool DeleteFile = true)
    {
      if (SelectedLogFileName == "")
      {
        return;
      }

      if (DeleteFile)
      {
        App.Logging.DeleteLogFile(SelectedLogFileName);
      }

      GetLogFiles();
      DeselectLogFile();
      SelectFirstLogFile();

      if (NofLogFiles == 0)
      {
        await App.NavigateBack();
      }
    }

    private void ShowButtons()
    {
      if (NofLogFiles == 0)
      {
        EmailButton.IsVisible = false;
        DeleteButton.IsVisible = false;
        return;
      }

      EmailButton.IsVisible = true;
      DeleteButton.IsVisible = true;
    }

    private void LogFiles_Clicked(object sender, EventArgs e)
    {
      SelectLogFile();
    }

    private async void EmailButton_Clicked(object sender, EventArgs e)
    {
      await EmailLogFile();
    }

    private async void DeleteButton_Clicked(object sender, EventArgs e)
    {
      await DeleteLogFile();
    }
  }
}
