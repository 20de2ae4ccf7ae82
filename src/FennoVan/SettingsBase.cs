/*
 * Loads and saves one XML-serialized settings object per instance and keeps a .bak copy for
 * recovery. Initialize builds the paths and checks compatibility against the existing file text.
 * It then creates a fresh instance of the given type and either initializes new settings or reads
 * the file, with subclasses hooking in through the virtual methods. On corruption or
 * incompatibility the file is copied aside and the backup restored. If that fails, the file is
 * deleted and Initialize runs again. Static busy flags are shared across all instances, so a read
 * or save of any settings file waits for the others.
 */
using System.Xml.Serialization;

namespace FennoVan
{
	/// <summary>
	/// This is where we store system level settings. That is to improve performance compared to Preferences.
	/// </summary>
	public class SettingsBase
	{
		public XmlSerializer DataSerializer = default!;

		/// <summary>
		/// Static flags shared by every instance. The constructor resets them, so creating an
		/// instance clears a busy state set by another.
		/// </summary>
		private static bool BusyGet;
		private static bool BusySave;
		private static bool IsSavingFile;

		public string FileName = "";
		public string FilePath = "";
		public string FileExt = "";
		public string FolderPath = "";
		public string FileFullName = "";
		public string FileFullPath = "";
		public string FilePathName = "";
		public string FileBackupPath = "";
		public string FileBackupName = "";

		public object Data = default!;

		public bool IsConverted;
		public bool IsCorrupted;
		public bool IsRepaired;
		public bool IsRestored;
		public bool IsNotCompatible;
		public bool CheckedCompatibility;
		private bool IsRebuilding;
		private Type DataStructure = default!;

		public SettingsBase()
		{
			BusyGet = false;
			BusySave = false;
		}

		public async Task Initialize(Type DataStructure, string FilePathName, bool DoNotBackup = false)
		{
			IsConverted = false;
			IsCorrupted = false;
			IsRestored = false;
			IsNotCompatible = false;

			try
			{
				this.DataStructure = DataStructure;
				
				GetFilePaths(FilePathName);

				bool IsExists = File.Exists(FilePath);
				// Checked once per instance, because CheckedCompatibility stays set across the
				// nested Initialize calls made during recovery.
				if (IsExists && !CheckedCompatibility) CheckCompatibility();

				if (!IsNotCompatible)
				{
					if (IsExists)
						RenameSettings();

					Data = Activator.CreateInstance(DataStructure)!;
					DataSerializer = new XmlSerializer(Data.GetType());

					if (!IsExists)
					{
						if (!await InitializeSettings(Data)) IsCorrupted = true;  // first time after install or on web
					}
					else if (!await GetSettings())  // including web
						IsCorrupted = true; // we should never hit here

				}

				if (!IsCorrupted && !IsNotCompatible)
				{
					// On failure SetIsCorrupted runs and the method returns, which skips the final
					// block so recovery is not run twice.
					if (!await InitializeData(Data))
					{
						IsCorrupted = true;
						await SetIsCorrupted();
						return;  // skip the rest if corruption
					}

					if (!IsExists || IsConverted)
					{
						if (!await SaveSettings(DoNotBackup)) IsCorrupted = true;
					}
				}
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("SettingsBase Initialize", ex, ShowError: false);
				IsCorrupted = true;
			}

			// Corruption is handled before incompatibility. No backup is taken after a restore or
			// when DoNotBackup is set.
			if (IsCorrupted)
				await SetIsCorrupted();
			else if (IsNotCompatible)
				await SetNotCompatible();
			else if (!IsRestored && !DoNotBackup)
				Backup();

			IsConverted = false;
		}

		public virtual void RenameSettings()
		{
		
		}

		public virtual async Task<bool> InitializeSettings(object SettingsData)
		{
			return true;
		}

		public virtual async Task<bool> InitializeData(object SettingsData)
		{
			return true;
		}

		public async Task SetIsCorrupted()
		{
			// A .corrupted copy is kept before the file is replaced or deleted.
			Helper.CopyFile(FolderPath, FileFullName, FileFullName + ".corrupted");

			IsRestored = await Restore();
			if (IsRestored)
			{
				IsCorrupted = false;
				return;
			} 

			DeleteSettings();
			// The IsRebuilding guard stops endless recursion. If the nested Initialize finds
			// corruption again, this returns after deleting instead of rebuilding once more.
			if (IsRebuilding)
			{
				IsCorrupted = true;
				return;
			}
			IsRebuilding = true;
			try
			{
				await Initialize(DataStructure, FilePathName);
			}
			finally
			{
				IsRebuilding = false;
			}
			// Stays true even after a successful rebuild, so callers can tell that defaults
			// replaced the stored data.
			IsCorrupted = true;
		}

		public async Task SetNotCompatible()
		{
			Helper.CopyFile(FolderPath, FileFullName, FileFullName + ".notcompatible");

			IsRestored = await Restore();
			if (IsRestored)
			{
				IsNotCompatible = false;
				return;
			} 

			DeleteSettings();
			await Initialize(DataStructure, FilePathName);
			IsNotCompatible = true;
		}

		public void GetFilePaths(string FilePathName)
		{
			this.FilePathName = FilePathName;

			string FileDir = Path.GetDirectoryName(FilePathName)!;
			string FileNameT = Path.GetFileName(FilePathName);

			FolderPath = Helper.GetPath(App.AppPath, FileDir);
			FileExt = ".xml";
			FileName = FileNameT;
			// Example: "Data/Settings" gives FileFullName "Settings.xml" and FileBackupName
			// "Settings.xml.bak". FolderPath is App.AppPath joined with "Data". FileFullPath is
			// the relative path used by the serializer helpers, and FilePath is the path under
			// FolderPath.
			FileFullName = FileName + FileExt; 
			FileFullPath = Helper.GetPath(FileDir, FileFullName);
			FilePath = Helper.GetPath(FolderPath, FileFullName);
			FileBackupName = FileFullName + ".bak";
			FileBackupPath = Helper.GetPath(FolderPath, FileBackupName);
		}

		private async Task<bool> GetSettings()
		{
			try
			{
				while (BusyGet || BusySave) await Helper.SleepAsync(10);
				BusyGet = true;

				// Data is passed by ref so the helper can replace the whole object with the
				// deserialized one.
				return Helper.GetSerializedData(ref Data, FileFullPath, false);
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("SettingsBase GetSettings", ex, ShowError: false);
				return false;
			}
			finally
			{
				BusyGet = false;
			}
		}

		public virtual async Task<bool> Save(bool DoNotBackup = false)
		{
			return await SaveSettings(DoNotBackup);
		}

		private async Task<bool> SaveSettings(bool DoNotBackup = false)
		{
			try
			{
				while (BusyGet || BusySave) await Helper.SleepAsync(10);
				BusySave = true;

				bool Result = Helper.SaveSerializedFile(Data, FileFullPath);
				if (Result && !DoNotBackup) Backup();
				return Result;
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("SettingsBase SaveSettings", ex, ShowError: false);
				return false;
			}
			finally
			{
				BusySave = false;
			}
		}

		public void Backup()
		{
			// Skipped while a Restore is copying the backup the other way.
			if (IsSavingFile) return;

			IsSavingFile = true;
			Helper.CopyFile(FolderPath, FileFullName, FileBackupName);
			IsSavingFile = false;
		}

		public async Task<bool> Restore()
		{
			// While another copy is in progress this returns true without copying or reloading
			// anything.
			if (IsSavingFile) return true;

			try
			{
				IsSavingFile = true;

				if (Helper.CopyFile(FolderPath, FileBackupName, FileFullName))
					return await GetSettings();

				return false;
			}
			catch
			{
				return false;
			}
			finally
			{
				IsSavingFile = false;
			}
		}

		public bool DataChanged()
		{
			// Serialize and store a temporary copy, compare it with the current settings file
			string tempPath = FilePath.Replace(".xml", ".temp");
			if (!Helper.SaveSerializedFile(Data, tempPath)) return false;

			// The temporary file is compared as "Settings.temp.xml", so the helper's save path
			// gets .xml appended.
			tempPath += ".xml";
			bool IsChanged = !Helper.FilesEqual(FilePath, tempPath);
			Helper.DeleteFile(tempPath, false);

			return IsChanged;
		}

		public virtual void CheckCompatibility(string CompatibleData = "")
		{
			string SettingsData = Helper.ReadFileText(FilePath, "");  // because settings data changes we must check for XML entries
			// An empty or unreadable file leaves IsNotCompatible unchanged. With the default empty
			// CompatibleData, Contains is always true, so any non-empty file counts as compatible.
			if (SettingsData != "") IsNotCompatible = !SettingsData.Contains(CompatibleData);

			CheckedCompatibility = true;
		}

		private void DeleteSettings()
		{ 
			// Paths containing "Dashes" are never deleted.
			if (FilePath.Contains("Dashes")) return;

			File.Delete(FilePath); 
		}
	}
}
