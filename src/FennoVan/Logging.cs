/*
 * Records selected engine, vehicle and GPS values as rows of a CSV file on a timer, and can email
 * the file. A fixed table of 50 entries is indexed by the PID enum, and a ulong bitmask in the
 * settings picks which entries become columns. WriteHeader and LogPidData walk the table in the
 * same index order, so each row lines up with the header. StartLogging opens or appends the file
 * and passes the matching communication PIDs to App.CommData through SendPids. It then starts a
 * periodic timer whose callback, LogPidData, reads current values from App.Vehicle and App.GPS and
 * appends one row. StopLogging and the auto-email timer close the stream and hand the file to
 * Email; the auto-email path reopens it if logging is still on.
 */
using CommunityToolkit.Maui.Storage;

namespace FennoVan
{
	public class Logging
	{
		/// <summary>
		/// Sizes the entry table and bounds every loop over it. It also counts bits of the ulong
		/// selection mask, so it must stay at 64 or below: a shift of 64 on a ulong wraps to 0, and
		/// IsLoggingPID would test bit 0 again.
		/// </summary>
		public const int MaxPIDs = 50; // Maximum number of PIDs that can be logged
		/// <summary>
		/// Each value is both the slot index into LogPids and the bit number in the settings mask.
		/// GPS at 49 is the last stored entry; LastPid equals MaxPIDs and has no table slot.
		/// </summary>
		public enum PID : byte // Logging PIDs
		{
			RPM=0, 
			Speed=1,
			AccPedPos=2,
			ThrottlePos=3,
			CruiseControl=4,
			Distance=5,
			Odometer=6,
			TotalHours=7,
			IdleHours=8,
			PctLoad=9,
			PctTorque=10,
			TorqueMode=11,
			IntakePressure=12,
			IntakeTemp=13,
			CoolantTemp=14,
			OilTemp=15,
			TransTemp=16,
			ExhaustTemp=17,
			RetarderTemp=18,
			RetarderPercent=19,
			FuelRate=20,
			FuelLevel=21,
			AvgFuelEcon=22,
			InstFuelEcon=23,
			LoResFuelUsed=24,
			HiResFuelUsed=25,
			IdleFuelUsed=26,
			OilPressure=27,
			FuelPressure=28,
			CoolantPressure=29,
			BrakeAppPressure=30,
			BrakeSwitch=31,
			ClutchSwitch=32,
			ParkingBrake=33,
			ExhaustBrake=34,
			FanState=35,
			FanSpeed=36,
			BatteryPotential=37,
			Transmission1=38,
			Transmission2=39,
			DefTemp=40,
			DefUsed=41,
			DefConcentration=42,
			DPFIntakeTemp=43,
			DPFExhaustTemp=44,
			DPFPressureLoRes=45,
			DPFPressureHiRes=46,
			DPFAshPercent=47,
			DPFSootPercent=48,
			GPS=49,
			LastPid=50
		}

		/// <summary>
		/// IsPid records which constructor built the entry. SendPids only requests entries with
		/// IsPid set, so the GPS entry never reaches the adapter lists.
		/// </summary>
		private class LogPid
		{
			public string Description;
			public bool IsPid;
			public bool IsGPS;
			/// <summary>
			/// Chooses which of the two request lists in SendPids the value joins; the two lists
			/// are sent with different request types.
			/// </summary>
			public bool IsAlways;
			public bool OnRequest;
			public BFPIDs CommPid;

			public LogPid(string Description, BFPIDs CommPid, bool IsAlways)
			{
				this.Description = Description;
				this.IsPid = true;
				this.IsGPS = false;
				this.CommPid = CommPid;
				this.IsAlways = IsAlways;
				// Flags the entry when the message group that carries CommPid appears in
				// J1939.OnRequestPGNs.
				J1939.PGNs PGN = J1939.PidPGNs[CommPid];
				this.OnRequest = J1939.OnRequestPGNs.Contains(PGN);
			}

			/// <summary>
			/// Leaves CommPid, IsAlways and OnRequest at their defaults, which is why SendPids
			/// checks IsPid before reading them.
			/// </summary>
			public LogPid(string Description, bool IsGPS)
			{
				this.Description = Description;
				this.IsPid = false;
				this.IsGPS = IsGPS;
			}
		}

		/// <summary>
		/// Filled in the constructor with one slot per PID value. GetDescription, IsGPSPID and
		/// SendPids index it directly, so a slot left null would fail there.
		/// </summary>
		private LogPid[] LogPids;
		public bool IsLogging;
		public bool IsGPSLogging;
		public bool IsEmailingLogFile;
		/// <summary>
		/// Set after the first data row is written and cleared when a fresh header is written.
		/// StopLogging and AutoEmail only email the file when it is set.
		/// </summary>
		private bool IsRecordedData;
		/// <summary>
		/// The open CSV stream. CloseLogFile disposes it without clearing the field, and
		/// OpenLogFile replaces it.
		/// </summary>
		private Stream LoggingFile;
		private Timer LoggingTimer;
		/// <summary>
		/// Milliseconds between rows, copied from the seconds setting in StartLogging. It is also
		/// the period used after a restart.
		/// </summary>
		private int LoggingInterval;
		/// <summary>
		/// True once a key-off row has been written, so later ticks with the key still off write
		/// nothing; a key-on tick clears it. GetPidData reads it to choose placeholder values.
		/// </summary>
		private bool IsLogKeyOff;
		public const int IntervalDefault = 10; // seconds
		public const int EmailIntervalDefault = 5; // minutes
		/// <summary>
		/// Set by WriteHeader. While it is set and the key is off, LogPidData skips ticks.
		/// </summary>
		private bool IsFirstLogRecord;
		private Timer AutoEmailTimer;
		/// <summary>
		/// Serves as the due time after a restart, the pause before deleting an emailed file, and
		/// the threshold below which timestamps get milliseconds.
		/// </summary>
		private const int RequestInterval = 1000; // milliseconds

		public string DefaultNamePrefix
		{
			get
			{
				// Date-only part of FileNameDefault, in home time and with no separators.
				return Helper.GetHomeTime().ToString("yyyyMMdd"); 
			}
		}

		public string FileNameDefault
		{
			get
			{
				// File name stem without extension; every file helper here appends ".csv" itself.
				return Helper.GetHomeTime().ToString("yyyyMMdd-HHmmss"); 
			}
		}

		private string LogPath = "";
		private string LogFileName = "";

		private string VIN = "";
		private string Make = "";
		private string Model = "";
		private string SerialNo = "";
		private string VehicleNo = "";

		private int AutoEmailInterval = -1;

		public Logging()
		{
			// Same folder as LogFilePath. OpenLogFile and EmailLogFile build their paths from this
			// stored copy.
			LogPath = Helper.GetPath(App.AppPath, "Logging");
			if (LogPids == null)
			{
				LogPids = new LogPid[MaxPIDs];

				// Initialize Logging PIDs
				InitializePid(PID.RPM, Language.Base.Logging_RPM, BFPIDs.RPM);
				InitializePid(PID.Speed, Language.Base.Logging_Speed, BFPIDs.Speed);
				InitializePid(PID.AccPedPos, Language.Base.Logging_AccPedPos, BFPIDs.AccPedalPos);
				InitializePid(PID.ThrottlePos, Language.Base.Logging_ThrottlePos, BFPIDs.ThrottlePos);
				InitializePid(PID.Distance, Language.Base.Logging_Distance, BFPIDs.Distance);
				InitializePid(PID.Odometer, Language.Base.Logging_Odometer, BFPIDs.Odometer, true);
				InitializePid(PID.TotalHours, Language.Base.Logging_TotalHours, BFPIDs.TotalHours);
				InitializePid(PID.IdleHours, Language.Base.Logging_IdleHours, BFPIDs.IdleHours);
				InitializePid(PID.PctLoad, Language.Base.Logging_PctLoad, BFPIDs.PctLoad);
				InitializePid(PID.PctTorque, Language.Base.Logging_PctTorque, BFPIDs.EngineTorque);
				InitializePid(PID.TorqueMode, Language.Base.Logging_TorqueMode, BFPIDs.TorqueMode);
				InitializePid(PID.IntakePressure, Language.Base.Logging_IntakePressure, BFPIDs.IntakePressure);
				InitializePid(PID.IntakeTemp, Language.Base.Logging_IntakeTemp, BFPIDs.IntakeTemp);
				InitializePid(PID.CoolantTemp, Language.Base.Logging_CoolantTemp, BFPIDs.CoolantTemp, true);
				InitializePid(PID.OilTemp, Language.Base.Logging_OilTemp, BFPIDs.OilTemp, true);
				InitializePid(PID.TransTemp, Language.Base.Logging_TransTemp, BFPIDs.TransTemp, true);
				InitializePid(PID.ExhaustTemp, Language.Base.Logging_ExhaustTemp, BFPIDs.ExhaustTemp);
				InitializePid(PID.RetarderTemp, Language.Base.Logging_RetarderTemp, BFPIDs.RetarderTemp);
				InitializePid(PID.RetarderPercent, Language.Base.Logging_RetarderPercent, BFPIDs.RetarderPercent);
				InitializePid(PID.FuelRate, Language.Base.Logging_FuelRate, BFPIDs.FuelRate);
				InitializePid(PID.FuelLevel, Language.Base.Logging_FuelLevel, BFPIDs.FuelLevel, true);
				InitializePid(PID.AvgFuelEcon, Language.Base.Logging_AvgFuelEcon, BFPIDs.AvgFuelEcon);
				InitializePid(PID.InstFuelEcon, Language.Base.Logging_InstFuelEcon, BFPIDs.InstFuelEcon);
				// The fuel-used slot is bound to the gaseous or liquid counter by the setting at
				// construction time. GetPidData checks the same setting again on every row, so a
				// later change moves only the logged value, not the requested one.
				if(App.Settings.Data.UsesGaseousFuel)
					InitializePid(PID.LoResFuelUsed, Language.Base.Logging_FuelUsed, BFPIDs.GaseousFuelUsed);
				else
					InitializePid(PID.LoResFuelUsed, Language.Base.Logging_FuelUsed, BFPIDs.FuelUsed);
				InitializePid(PID.HiResFuelUsed, Language.Base.Logging_HiResFuelUsed, BFPIDs.HiResFuelUsed, true);
				InitializePid(PID.IdleFuelUsed, Language.Base.Logging_IdleFuelUsed, BFPIDs.IdleFuelUsed);
				InitializePid(PID.OilPressure, Language.Base.Logging_OilPressure, BFPIDs.OilPressure);
				InitializePid(PID.FuelPressure, Language.Base.Logging_FuelPressure, BFPIDs.FuelPressure);
				InitializePid(PID.CoolantPressure, Language.Base.Logging_CoolantPressure, BFPIDs.CoolantPressure);
				InitializePid(PID.BrakeAppPressure, Language.Base.Logging_BrakeAirPressure, BFPIDs.BrakeAppPressure, true);
				InitializePid(PID.BrakeSwitch, Language.Base.Logging_BrakeSwitch, BFPIDs.BrakeSwitch);
				InitializePid(PID.ClutchSwitch, Language.Base.Logging_ClutchSwitch, BFPIDs.ClutchSwitch);
				InitializePid(PID.ParkingBrake, Language.Base.Logging_ParkingBrake, BFPIDs.ParkBrakeSwitch);
				InitializePid(PID.ExhaustBrake, Language.Base.Logging_ExhaustBrake, BFPIDs.ExhaustBrake);
				InitializePid(PID.FanState, Language.Base.Logging_FanState, BFPIDs.FanState, true);
				InitializePid(PID.FanSpeed, Language.Base.Logging_FanSpeed, BFPIDs.FanSpeed, true);
				InitializePid(PID.BatteryPotential, Language.Base.Logging_BatteryPotential, BFPIDs.BatteryVoltage, true);
				InitializePid(PID.CruiseControl, Language.Base.Logging_CruiseControl, BFPIDs.CruiseControl);
				InitializePid(PID.Transmission1, Language.Base.Logging_Transmission1, BFPIDs.Transmission1);
				InitializePid(PID.Transmission2, Language.Base.Logging_Transmission2, BFPIDs.TransSelectedGear);
				InitializePid(PID.DefTemp, Language.Base.Logging_DefTemp, BFPIDs.DefTemp);
				InitializePid(PID.DefUsed, Language.Base.Logging_DefUsed, BFPIDs.DefUsed);
				InitializePid(PID.DefConcentration, Language.Base.Logging_DefConcentration, BFPIDs.DefConcentration);
				InitializePid(PID.DPFAshPercent, Language.Base.Logging_DPFAshPercent, BFPIDs.DPFSootPercent);
				InitializePid(PID.DPFSootPercent, Language.Base.Logging_DPFSootPercent, BFPIDs.DPFSootPercent);
				InitializePid(PID.DPFIntakeTemp, Language.Base.Logging_DPFIntakeTemp, BFPIDs.DPFIntakeTemp);
				InitializePid(PID.DPFExhaustTemp, Language.Base.Logging_DPFExhaustTemp, BFPIDs.DPFExhaustTemp);
				InitializePid(PID.DPFPressureLoRes, Language.Base.Logging_DPFPressure, BFPIDs.DPFPressureLoRes);
				InitializePid(PID.DPFPressureHiRes, Language.Base.Logging_DPFPressureHiRes, BFPIDs.DPFPressureHiRes);
				// The GPS slot has no bus PID; its value comes from App.GPS when rows are written.
				InitializePid(PID.GPS, Language.Base.Logging_GPS, true);
			}
		}

		/// <summary>
		/// Overload for values requested in the normal list. The overload below, called with
		/// IsAlways true, puts the value into the auto request list in SendPids instead.
		/// </summary>
		private void InitializePid(PID Pid, string Description, BFPIDs CommPid)
		{
			InitializePid(Pid, Description, CommPid, false);
		}

		private void InitializePid(PID Pid, string Description, BFPIDs CommPid, bool IsAlways)
		{
			// The enum value cast to byte is the slot index, so assigning the same PID twice keeps
			// only the last call.
			LogPids[(byte)Pid] = new(Description, CommPid, IsAlways);
		}

		private void InitializePid(PID Pid, string Description, bool IsGPS)
		{
			LogPids[(byte)Pid] = new(Description, IsGPS);
		}

		public string LogFilePath
		{
			get
			{
				return Helper.GetPath(App.AppPath, "Logging");
			}
		}

		/// <summary>
		/// Tests bit Index of the settings mask. Example: a mask of 0x21 sets bits 0 and 5, which
		/// selects RPM and Distance and gives two columns in that order.
		/// </summary>
		public bool IsLoggingPID(int Index)
		{
			return (App.Settings.Data.LoggingPIDs & ((ulong)1 << Index)) != 0;
		}

		public string GetDescription(PID Pid)
		{
			return LogPids[(byte)Pid].Description;
		}

		/// <summary>
		/// While logging, returns the active file name from settings, which is the file being
		/// written. Otherwise a user-chosen name wins over a fresh timestamp name.
		/// </summary>
		public string GetFileName()
		{
			if (this.IsLogging || App.Settings.Data.LoggingIsUserFileName)
				return App.Settings.Data.LoggingFileName;
			else
				return this.FileNameDefault;
		}

		/// <summary>
		/// Returns true as soon as any table entry carries the GPS flag. StartLogging stores the
		/// result in IsGPSLogging.
		/// </summary>
		private bool IsGPSPID()
		{
			for (int i = 0; i < MaxPIDs; i++)
			{
				if (LogPids[i].IsGPS)
				{
					return true;
				}
			}
			return false;
		}

		public int GetLogFileCount()
		{
			return Helper.GetFileCount(LogFilePath);
		}

		public string[] GetLogFiles()
		{
			// Lists only .csv files in the log folder, newest first.
			return Helper.GetFileNames(LogFilePath, ".csv", true, Helper.GetFilesOrderBy.DateDescending);
		}

		public bool LogFileExists(string FileName)
		{
			return Helper.FileExists(LogFilePath, FileName + ".csv");
		}
		/// <summary>
		/// Declared async void, so callers such as EmailLogFile cannot await it. A failed delete is
		/// only written to the event log.
		/// </summary>
		public async void DeleteLogFile(string FileName)
		{
			if (!Helper.DeleteFile(LogFilePath, FileName + ".csv", true))
				EventLog.LogMessage("Logging DeleteLogFile - Failed to Delete Log File.", false);
			await App.Alert.ShowQuickSuccessMessage(Language.Base.LogFiles_Deleted);
		}

		/// <summary>
		/// Returns false without changes when already logging. It also returns false, after
		/// resetting IsLogging, when the file cannot be opened, when the header cannot be written,
		/// or on any exception. An exception is also passed to Email.SendException and shown as an
		/// alert.
		/// </summary>
		public async Task<bool> StartLogging()
		{
			try
			{
				if (this.IsLogging)
					return false;

				// The setting holds seconds and may be fractional: 0.5 gives 500 ms, and 10 gives
				// 10000 ms.
				LoggingInterval = (int)(App.Settings.Data.LoggingInterval * 1000);
				// Must be set before OpenLogFile: WriteHeader writes through WriteLogFile, which
				// refuses to write while IsLogging is false. The flag is rolled back on failure.
				IsLogging = true;
				if (!await OpenLogFile())
				{
					IsLogging = false;
					return false;
				}

				// SendPids also returns early unless IsLogging is set, so this call must come
				// after the flag is set.
				await SendPids();
				IsGPSLogging = IsGPSPID();
				// The first row is due one full interval after the start.
				StartLoggingTimer(LoggingInterval);

				if (App.Settings.Data.LoggingAutoEmail)
					StartAutoEmailTimer();

				await App.Alert.ShowQuickInfoMessage(Language.Base.Logging_Started);
				return true;
			}
			catch (Exception ex)
			{
				await Email.SendException("Logging - StartLogging", ex, Helper.GetMethodTrace());
				await App.Alert.ShowAlert(Language.Base.Logging_Error);
				IsLogging = false;
				return false;
			}
		}

		/// <summary>
		/// Reopens the file after an auto-email closed it. If the file still exists, rows continue
		/// with no new header. If it was deleted after emailing, a new file with a fresh header is
		/// created.
		/// </summary>
		public async Task RestartLogging()
		{
			try
			{
				if (App.IsEnding)
					return;

				await OpenLogFile();
				// The first row comes one second after reopening, then one every LoggingInterval.
				StartLoggingTimer(RequestInterval);
				// Rearms the auto-email timer, which AutoEmail stopped before closing the file.
				StartAutoEmailTimer();
			}
			catch (Exception ex)
			{
				await Email.SendException("Logging - RestartLogging", ex, Helper.GetMethodTrace());
				await App.Alert.ShowAlert(Language.Base.Logging_Error);
			}
		}

		private async Task<bool> OpenLogFile()
		{
			// Stored so the closing and emailing code names the same file even if the setting
			// changes later.
			this.LogFileName = App.Settings.Data.LoggingFileName;
			string FileName = App.Settings.Data.LoggingFileName + ".csv";

			try
			{
				// An existing file is opened without writing a header. Only a new file gets one,
				// and writing it also resets the per-file key-off state.
				if (Helper.FileExists(LogPath, FileName))
				{
					LoggingFile = Helper.GetOutputStream(LogPath, FileName, true);
				}
				else
				{
					LoggingFile = Helper.GetOutputStream(LogPath, FileName, false);
					if (!await WriteHeader())
						return false;
				}
				return true;
			}
			catch (Exception Ex)
			{
				// A file locked by another process is reported as a notification and treated as
				// opened, leaving LoggingFile as it was. The check relies on the text of the
				// exception message.
				if (Ex.Message.StartsWith("Sharing violation") || Ex.Message.Contains("used by another process"))
				{
					await Email.SendNotification("Logging OpenLogFile - Sharing violation ignored.", Ex, Helper.GetMethodTrace());
					return true;
				}
				await Email.SendNotification("Logging OpenLogFile", Ex, Helper.GetMethodTrace());
				// Other errors are rethrown, so StartLogging or RestartLogging report them through
				// their own catch blocks.
				throw Ex;
			}
		}

		private async Task CloseLogFile()
		{
			try
			{
				// The timer is stopped before the stream is closed, so no tick writes into a
				// disposed stream. This step runs even when no file is open.
				StopLoggingTimer();
				if (LoggingFile == null)
					return;

				Helper.Sleep(200);
				LoggingFile.Flush();
				LoggingFile.Close();
				LoggingFile.Dispose();
				Helper.Sleep(200);
			}
			catch (Exception Ex)
			{
				await Email.SendException("Logging CloseLogFile", Ex, Helper.GetMethodTrace());
			}
		}

		/// <summary>
		/// Clears IsLogging and stops the auto-email timer first, then closes the file. Unless the
		/// app is ending, it then emails the file when rows were recorded and App.IsConnected is
		/// set. TryLocalMail is passed through to Email.SendMail.
		/// </summary>
		public async Task StopLogging(bool TryLocalMail = false)
		{
			try
			{
				if (!IsLogging)
					return;

				IsLogging = false;
				StopAutoEmailTimer();

				if(App.Vehicle.IsKeyOff)
					LogPidData(null); // Log last state of key off

				await CloseLogFile();
				
				if (App.IsEnding)
					return;

				await App.Alert.ShowQuickInfoMessage(Language.Base.Logging_Stopped);

				// Either setting sends the same file; the auto-email branch also stops its timer
				// again. A file holding only its header is not sent.
				if (IsRecordedData)
				{
					if (App.Settings.Data.LoggingAutoEmail && App.IsConnected)
					{
						StopAutoEmailTimer();
						await EmailLogFile(LogFileName, TryLocalMail);
					}
					else if (App.Settings.Data.LoggingStopLoggingEmail && App.IsConnected)
					{
						await EmailLogFile(LogFileName, TryLocalMail);
					}
				}

				// Runs only when the app is not ending; CommData interprets its arguments.
				await App.CommData.ClearAdapterData(true, false);

			}
			catch (Exception Ex)
			{
				await Email.SendException("Logging - StopLogging", Ex, Helper.GetMethodTrace());
				await App.Alert.ShowAlert(Language.Base.Logging_Error);
			}
		}

		/// <summary>
		/// Builds two request lists from the selected entries: plain ones, and those marked
		/// IsAlways, which go out with RequestTypes.Auto. Entries without a bus PID, such as GPS,
		/// are skipped. Does nothing unless logging.
		/// </summary>
		public async Task SendPids()
		{
			if (!IsLogging)
				return;

			// The first pass only counts, so the arrays can be sized exactly. The second pass must
			// add to the same lists in the same cases, or the indexes run past the array ends.
			int NofPids = 0;
			int NofAlwaysPids = 0;
			for (int i = 0; i < MaxPIDs; i++)
			{
				if (IsLoggingPID(i) && LogPids[i].IsPid)
				{
					if (LogPids[i].IsAlways)
						NofAlwaysPids++;
					else
						NofPids++;

					// Distance also needs HiResDistance, which is added to the always list; this
					// count reserves its slot.
					if (LogPids[i].CommPid == BFPIDs.Distance) // Also needed for scaling
						NofAlwaysPids++; // Adjust this if more PIDs scale datum (Distance) values
				}
			}
			if (NofPids + NofAlwaysPids == 0)
				return; // Nothing to do

			// Pids can be empty when every selected entry is an always entry; the empty array is
			// still sent.
			BFPIDs[] Pids = new BFPIDs[NofPids];
			BFPIDs[] AlwaysPids = new BFPIDs[NofAlwaysPids];
			int PidIndex = 0;
			int AlwaysPidIndex = 0;
			// Example: with RPM, Distance and Odometer selected, walking indexes 0, 5 and 6 gives
			// Pids = [RPM, Distance] and AlwaysPids = [HiResDistance, Odometer].
			for (int i = 0; i < MaxPIDs; i++)
			{
				if (IsLoggingPID(i) && LogPids[i].IsPid)
				{
					if (LogPids[i].IsAlways)
					{
						AlwaysPids[AlwaysPidIndex] = LogPids[i].CommPid;
						AlwaysPidIndex++;
					}
					else
					{
						Pids[PidIndex] = LogPids[i].CommPid;
						PidIndex++;
					}

					if (LogPids[i].CommPid == BFPIDs.Distance) // Also needed for scaling
					{
						AlwaysPids[AlwaysPidIndex] = BFPIDs.HiResDistance; // Adjust this if more PIDs scale datum (Distance) values
						AlwaysPidIndex++;
					}
				}
			}
			await App.CommData.SendPids(Pids);
			if (NofAlwaysPids > 0)
				await App.CommData.SendPids(AlwaysPids, 0,  RequestTypes.Auto);
		}

		/// <summary>
		/// The timer is created once and reused. StartTime is the due time and LoggingInterval the
		/// period, both in milliseconds.
		/// </summary>
		private void StartLoggingTimer(int StartTime)
		{
			if (LoggingTimer == null)
				LoggingTimer = new Timer(LogPidData);
			Helper.StartTimer(ref LoggingTimer, StartTime, LoggingInterval);
		}

		private void StopLoggingTimer()
		{
			Helper.StopTimer(ref LoggingTimer);
		}

		/// <summary>
		/// Timer callback that writes one row per tick. Key-on ticks write a row. The first key-off
		/// tick writes one row of placeholders, and later key-off ticks write none until the key
		/// comes back on. Example: for ticks on, on, off, off, on, rows are written at ticks 1, 2,
		/// 3 and 5.
		/// </summary>
		private async void LogPidData(object nullobj)
		{
			// Right after a header, ticks with the key off are skipped, so the first row of a file
			// waits for the key to come on.
			if (IsFirstLogRecord && App.Vehicle.IsKeyOff) // Don't log 1st record until key off is logged
				return;

			IsFirstLogRecord = false;

			if (App.Vehicle.IsKeyOn)
			{
				IsLogKeyOff = false;
			}
			else
			{
				if (IsLogKeyOff)
					return;  // Only log one record when key is off
				IsLogKeyOff = true;
			}

			string LogString = "";

			string DateFormat = "M/d/yyyy H:mm:ss";
			// Sub-second intervals add milliseconds so rows stay distinct: 500 ms gives
			// "H:mm:ss.fff", while 1000 ms or more gives whole seconds.
			if (LoggingInterval < RequestInterval)
				DateFormat = DateFormat + ".fff";

			// One UTC reading feeds both the UTC and local columns, so they describe the same
			// instant; the home column reads its own clock.
			DateTime LogTime = DateTime.UtcNow;
			if (App.Settings.Data.LoggingUTCDate)
			{
				LogString = LogString + LogTime.ToString(DateFormat) + ",";
			}
			if (App.Settings.Data.LoggingLocalDate)
			{
				LogString = LogString + LogTime.ToLocalTime().ToString(DateFormat) + ",";
			}
			if (App.Settings.Data.LoggingHomeDate)
			{
				LogString = LogString + Helper.GetHomeTime().ToString(DateFormat) + ",";
			}

			// Uses the same walk and mask as WriteHeader, so column order matches the header. Each
			// entry adds a trailing comma, which WriteLogFile turns into the line end.
			for (int PidIndex = 0; PidIndex < MaxPIDs; PidIndex++)
			{
				if (IsLoggingPID(PidIndex))
				{
					LogString = LogString + GetPidData((PID)PidIndex) + ",";
				}
			}

			// When no date columns and no entries are selected, no row is written and
			// IsRecordedData stays unchanged.
			if (LogString == "")
				return;

			// A failed write stops the timer but leaves IsLogging set.
			if(!await WriteLogFile(LogString))
			{
				StopLoggingTimer();
				return;
			}

			IsRecordedData = true;
		}

		/// <summary>
		/// Returns one or more comma-separated CSV fields for an entry. In the key-off row, numeric
		/// values become "0" and switch or state values become the NotAvailable setting, with the
		/// same field count as the key-on case.
		/// </summary>
		private string GetPidData(PID Pid)
		{
			switch (Pid)
			{
				case PID.RPM:
					if (IsLogKeyOff)
						return "0";
					else 
						return FormatNumber(App.Vehicle.RPM);

				case PID.Speed:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.Speed);

				case PID.AccPedPos:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.AccPedPos);

				case PID.ThrottlePos:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.ThrottlePos);

				case PID.Distance:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.Distance, 1);

				case PID.Odometer:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.Odometer, 1);

				case PID.TotalHours:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.TotalHours, 1);

				case PID.IdleHours:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.IdleHours, 1);

				case PID.PctLoad:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.EngineLoad);

				case PID.PctTorque:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.EngineTorque);

				case PID.TorqueMode:
					if (IsLogKeyOff)
						return App.Settings.Data.NotAvailable;
					else
						return Helper.FormatEnum(App.Vehicle.TorqueMode);

				case PID.IntakePressure:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.IntakePressure, 1);

				case PID.ExhaustTemp:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.ExhaustTemp);

				case PID.RetarderTemp:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.RetarderTemp);

				case PID.IntakeTemp:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.IntakeTemp);

				case PID.CoolantTemp:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.CoolantTemp);

				case PID.OilTemp:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.OilTemp);

				case PID.TransTemp:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.TransTemp);

				case PID.FuelRate:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.FuelRate, 1);

				case PID.FuelLevel:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.PrimaryFuelLevel, 1);

				case PID.AvgFuelEcon:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.AvgFuelEcon ,1);

				case PID.InstFuelEcon:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.InstFuelEcon, 1);

				case PID.LoResFuelUsed:
					if (App.Settings.Data.UsesGaseousFuel)
					{
						if (IsLogKeyOff)
							return "0";
						else
							return FormatNumber(App.Vehicle.GaseousFuelUsed, 1);
					}
					else
					{
						if (IsLogKeyOff)
							return "0";
						else
							return FormatNumber(App.Vehicle.LoResFuelUsed, 1);
					}
				case PID.HiResFuelUsed:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.HiResFuelUsed, 1);

				case PID.IdleFuelUsed:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.IdleFuelUsed, 1);

				case PID.OilPressure:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.OilPressure, 1);

				case PID.CoolantPressure:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.CoolantPressure, 1);

				case PID.BrakeAppPressure:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.BrakeAppPressure, 1);

				case PID.BrakeSwitch:
					if (IsLogKeyOff)
						return App.Settings.Data.NotAvailable;
					else
						return Helper.FormatEnum(App.Vehicle.BrakeSwitch);

				case PID.ClutchSwitch:
					if (IsLogKeyOff)
						return App.Settings.Data.NotAvailable;
					else
						return Helper.FormatEnum(App.Vehicle.ClutchSwitch);

				case PID.ParkingBrake:
					if (IsLogKeyOff)
						return App.Settings.Data.NotAvailable;
					else
						return Helper.FormatEnum(App.Vehicle.ParkBrakeSwitch);

				case PID.FanState:
					if (IsLogKeyOff)
						return App.Settings.Data.NotAvailable;
					else
						return Helper.FormatEnum(App.Vehicle.FanState);

				case PID.FanSpeed:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.FanSpeed);

				case PID.BatteryPotential:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.BatteryPotential, 1);

				case PID.CruiseControl:
					// Eight fields, matching the eight cruise titles in GetPidDescription: seven
					// states plus the set speed, which becomes "0" with the key off.
					if (IsLogKeyOff)
						return App.Settings.Data.NotAvailable + "," + App.Settings.Data.NotAvailable + "," + App.Settings.Data.NotAvailable + "," + App.Settings.Data.NotAvailable + "," + App.Settings.Data.NotAvailable + "," + App.Settings.Data.NotAvailable + "," + App.Settings.Data.NotAvailable + ",0";
					else
						return Helper.FormatEnum(App.Vehicle.CruiseSwitch) + "," + Helper.FormatEnum(App.Vehicle.CruiseActive) + "," + Helper.FormatEnum(App.Vehicle.CruiseSet) + "," + Helper.FormatEnum(App.Vehicle.CruiseCoast) + "," + Helper.FormatEnum(App.Vehicle.CruiseResume) + "," + Helper.FormatEnum(App.Vehicle.CruiseAccel) + "," + Helper.FormatEnum(App.Vehicle.CruiseState) + "," + FormatNumber(App.Vehicle.CruiseSpeed);

				case PID.Transmission1:
					// Five fields, matching the Transmission1 titles. The shaft speeds and
					// controlling source are numbers, so their placeholders are "0".
					if (IsLogKeyOff)
						return App.Settings.Data.NotAvailable + ",0,0," + App.Settings.Data.NotAvailable + ",0";
					else
						return Helper.FormatEnum(App.Vehicle.TransShiftInProcess) + "," + FormatNumber(App.Vehicle.TransInShaftSpeed) + "," + FormatNumber(App.Vehicle.TransOutShaftSpeed) + "," + Helper.FormatEnum(App.Vehicle.TransTorqueLockup) + "," + FormatNumber(App.Vehicle.TransControllingSource);

				case PID.Transmission2:
					// Two fields: the selected gear as a number, then the current gear exactly as
					// App.Vehicle gives it.
					if (IsLogKeyOff)
						return "0," + App.Settings.Data.NotAvailable;
					else
						return FormatNumber(App.Vehicle.TransSelectedGearValue) + "," + App.Vehicle.TransCurrentGear;

				case PID.RetarderPercent:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.RetarderPercent);
				
				case PID.FuelPressure:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.FuelPressure, 1);

				case PID.ExhaustBrake:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.ExhaustBrake);

				case PID.DefTemp:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.DefTemp);

				case PID.DefUsed:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.DefUsed, 1);

				case PID.DefConcentration:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.DefConcentration, 1);

				case PID.DPFIntakeTemp:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.DPFIntakeTemp);

				case PID.DPFExhaustTemp:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.DPFExhaustTemp);

				case PID.DPFPressureLoRes:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.DPFIntakePressureLoRes, 1);

				case PID.DPFPressureHiRes:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.DPFIntakePressureHiRes, 1);

				case PID.DPFAshPercent:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.DPFAshPercent, 1);

				case PID.DPFSootPercent:
					if (IsLogKeyOff)
						return "0";
					else
						return FormatNumber(App.Vehicle.DPFSootPercent, 1);

				// Not affected by key-off. The header reserves two columns for it, latitude and
				// longitude.
				case PID.GPS:
					return App.GPS.LatLongString();

				// Reached only by values without a case, such as LastPid, and gives an empty
				// field.
				default:
					return "";
			}
		}

		/// <summary>
		/// Uses Helper's default precision. The overload below fixes the number of decimals, for
		/// example 1 for distances and pressures.
		/// </summary>
		private string FormatNumber(double Number)
		{
			return Helper.FormatNumber(Number, true, false);
		}


		private string FormatNumber(double Number, int Decimals)
		{
			return Helper.FormatNumber(Number, Decimals, true, false);
		}


		/// <summary>
		/// Writes the optional vehicle block and the column title line, then resets the per-file
		/// state. It returns false when nothing would be written or the write fails, which makes
		/// OpenLogFile, and then StartLogging, fail.
		/// </summary>
		private async Task<bool> WriteHeader()
		{
			GetVehicleInfo();

			string Header = "";
			string TruckHeader = "";
			// The truck number line appears only in the Logbook app, and only inside the vehicle
			// info block below.
			if (App.FennoVanApp == FennoVanApps.Logbook)
				TruckHeader = Language.Base.Logging_TruckNo + ",\"" + VehicleNo + "\"\r\n";

			if (App.Settings.Data.LoggingVehicleInfo)
			{
				Header = TruckHeader + Language.Base.Info_VIN + "," + VIN + "\r\n";
				// When vehicle data is ignored, only the truck and VIN lines are written, without
				// the blank separator line.
				if (!App.Settings.Data.IgnoreVehicleData)
				{
					Header = Header + Language.Base.Info_Make + "," + Make + "\r\n"
					+ Language.Base.Info_Model + "," + Model + "\r\n"
					+ Language.Base.Info_SerialNo + "," + SerialNo + "\r\n"
					+ "\r\n";
				}
			}

			if (App.Settings.Data.LoggingUTCDate)
			{
				Header = Header + Language.Base.Logging_DateTimeUtc + ",";
			}
			if (App.Settings.Data.LoggingLocalDate)
			{
				Header = Header + Language.Base.Logging_DateTimeLocal + ",";
			}
			if (App.Settings.Data.LoggingHomeDate)
			{
				Header = Header + Language.Base.Logging_DateTimeHome + ",";
			}

			for (int PidIndex = 0; PidIndex < MaxPIDs; PidIndex++)
			{
				if (IsLoggingPID(PidIndex))
				{
					Header = Header + GetPidDescription((PID)PidIndex) + ",";
				}
			}

			// Empty only when vehicle info, all date columns and all entries are off.
			if (Header == "")
				return false;

			if (!await WriteLogFile(Header))
				return false;

			// Per-file reset: the first row waits for the key to come on, a key-off row may be
			// written again, and nothing counts as recorded until a data row is written.
			IsFirstLogRecord = true;
			IsLogKeyOff = false;
			IsRecordedData = false;
			return true;
		}

		/// <summary>
		/// Make, model and serial number each prefer the cab/body value, then the engine value,
		/// with "NA" meaning absent. Failing both, they fall back to the NotAvailable setting.
		/// </summary>
		private void GetVehicleInfo()
		{
			VIN = App.Vehicle.VIN;

			if (App.Vehicle.CabBody.Make != "NA")
				Make = App.Vehicle.CabBody.Make;
			else if (App.Vehicle.Engine.Make != "NA")
				Make = App.Vehicle.Engine.Make;
			else
				Make = App.Settings.Data.NotAvailable;

			if (App.Vehicle.CabBody.Model != "NA")
				Model = App.Vehicle.CabBody.Model;
			else if (App.Vehicle.Engine.Model != "NA")
				Model = App.Vehicle.Engine.Model;
			else
				Model = App.Settings.Data.NotAvailable;

			if (App.Vehicle.CabBody.SerialNo != "NA")
				SerialNo = App.Vehicle.CabBody.SerialNo;
			else if (App.Vehicle.Engine.SerialNo != "NA")
				SerialNo = App.Vehicle.Engine.SerialNo;
			else
				SerialNo = App.Settings.Data.NotAvailable;

			// The general truck number wins when it is not empty; otherwise the logging truck
			// number is used unless it is "NA".
			if (App.Settings.Data.TruckNo != "")
				VehicleNo = App.Settings.Data.TruckNo;
			else if (App.Settings.Data.LoggingTruckNo != "NA")
				VehicleNo = App.Settings.Data.LoggingTruckNo;
			else
				VehicleNo = App.Settings.Data.NotAvailable;
		}

		/// <summary>
		/// Returns the column titles for one entry. Multi-field entries return as many titles as
		/// GetPidData returns fields, and the two must stay in step or rows shift under the wrong
		/// headings.
		/// </summary>
		private string GetPidDescription(PID Pid)
		{
			if (Pid == PID.CruiseControl)
				return Language.Base.Logging_CruiseSwitch + "," + Language.Base.Logging_CruiseActive + "," + Language.Base.Logging_CruiseSet + "," + Language.Base.Logging_CruiseCoast + "," + Language.Base.Logging_CruiseResume + "," + Language.Base.Logging_CruiseAccel + "," + Language.Base.Logging_CruiseState + "," + Language.Base.Logging_CruiseSpeed;
			if (Pid == PID.Transmission1)
				return Language.Base.Logging_TransShiftInProcess + "," + Language.Base.Logging_TransInShaftSpeed + "," + Language.Base.Logging_TransOutShaftSpeed + "," + Language.Base.Logging_TransTorqueLockup + "," + Language.Base.Logging_TransControllingSource;
			if (Pid == PID.Transmission2)
				return Language.Base.Logging_TransSelectedGear + "," + Language.Base.Logging_TransCurrentGear;
			if (Pid == PID.GPS)
				return Language.Base.Logging_Latitude + "," + Language.Base.Logging_Longitude;
			return GetDescription(Pid);
		}

		/// <summary>
		/// Appends one line to the open stream as UTF-8 without a byte order mark. Callers pass a
		/// string ending in a comma, which is replaced by CRLF: "a,b," becomes "a,b\r\n". Both
		/// callers check for an empty string first, since Remove(-1, 1) would throw.
		/// </summary>
		private async Task<bool> WriteLogFile(string LogString)
		{
			try
			{
				// Writes are refused once IsLogging is cleared, and the caller treats the write as
				// failed.
				if (!IsLogging)
					return false;

				LogString = LogString.Remove(LogString.Length - 1, 1) + "\r\n";

				if (LogString != "")
				{
					byte[] LogBytes = System.Text.Encoding.UTF8.GetBytes(LogString);
					LoggingFile.Write(LogBytes, 0, LogBytes.Length);
				}

				return true;
			}
			catch (Exception Ex)
			{
				await Email.SendException("Logging WriteLogFile", Ex, Helper.GetMethodTrace());
				await App.Alert.ShowAlert(Language.Base.Logging_Error);
				return false;
			}
		}

		/// <summary>
		/// The due time is the email interval in minutes times Const.OneMinute; no period is passed
		/// here.
		/// </summary>
		private void StartAutoEmailTimer()
		{
			if (AutoEmailTimer == null)
				AutoEmailTimer = new Timer(AutoEmail);
			Helper.StartTimer(ref AutoEmailTimer, App.Settings.Data.LoggingEmailInterval * Const.OneMinute);
		}

		private void StopAutoEmailTimer()
		{
			Helper.StopTimer(ref AutoEmailTimer);
		}

		/// <summary>
		/// Auto-email timer callback. While not connected, or before any row is recorded, it
		/// returns without touching the timer. Otherwise it stops the timer, closes the file and
		/// emails it. If logging is still on, RestartLogging then reopens the file and rearms this
		/// timer.
		/// </summary>
		private async void AutoEmail(object nullobj)
		{
			if (!App.IsConnected)
				return; //Keep timer running

			if (!IsRecordedData)
				return; //Keep timer running

			StopAutoEmailTimer();

			await CloseLogFile();
			await EmailLogFile(LogFileName);
			if (!IsLogging)
				return;
			await RestartLogging();
		}

		/// <summary>
		/// Sends the named file from the log folder to the address in settings and reports the
		/// result. IsEmailingLogFile blocks a second send while one is in progress, and each return
		/// after it is set clears it again. Returns true when the file was sent or when the app is
		/// ending.
		/// </summary>
		public async Task<bool> EmailLogFile(string FileName, bool TryLocalMail = false)
		{
			if (this.IsEmailingLogFile)
			{
				await App.Alert.ShowQuickInfoMessage(Language.Base.Alert_EmailIsBusy);
				return false; // Don't do more than one Email at a time
			}

			this.IsEmailingLogFile = true;

			string FilePath = Helper.GetPath(LogPath, FileName + ".csv");

			await Email.SendMail(App.Settings.Data.EmailAddress, "", Language.Base.Logging_EmailSubject + " " + FileName, Language.Base.Logging_EmailBody, FilePath, TryLocalMail);
			
			bool Sent = await Email.IsSent();

			if (App.IsEnding)
			{
				this.IsEmailingLogFile = false;
				return true;  // Supress alert
			}

			if (Sent)
			{
				await App.Alert.ShowQuickSuccessMessage(Email.AlertMessage);
				// Waits one second before deleting. DeleteLogFile is not awaited, so its message
				// may appear after this method returns.
				if (App.Settings.Data.LoggingDeleteFile)
				{
					await Helper.SleepAsync(RequestInterval);
					DeleteLogFile(FileName);
				}
				IsEmailingLogFile = false;
				return true;
			}
			else
			{
				await App.Alert.ShowAlert(Language.Base.LogFiles_EmailButton, Email.AlertMessage);
				IsEmailingLogFile = false;
				return false;
			}
		}

		/// <summary>
		/// StopLogging returns at once when not logging, so both timers are stopped again here to
		/// cover that case.
		/// </summary>
		public async Task Dispose()
		{
			await StopLogging();
			StopLoggingTimer();
			StopAutoEmailTimer();
		}

	}
}
