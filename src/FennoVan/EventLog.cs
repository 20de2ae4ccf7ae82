using System.Collections;
using System.Diagnostics;
using System.Globalization;

namespace FennoVan
{
    /// <summary>
    /// The app's event log: one text file (Const.EventLogName) in the app folder, one line per
    /// entry, "yyyy-MM-dd HH:mm:ss.fff Info|Error - message". Entries are queued and written by a
    /// short one-shot timer, so logging never waits on the file; AllowTimer false writes at once.
    /// </summary>
    public static class EventLog
    {
        public static string FilePath = "";
        public static string ErrorMessage = "";
        public static List<string> NotificationMessage = new List<string>();

        /// <summary>
        /// In K: a log grown past this is cleared when it is opened.
        /// </summary>
        public const int MaxSize = 1024;
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private const string BackupExt = ".bak";
        private const int WriteDelay = 100;                 // ms
        private const int AutoSendDays = 1;
        private static readonly object QueueLock = new object();
        private static readonly Queue<string> MessageQueue = new Queue<string>();
        private static System.Threading.Timer WriteTimer = null;

        /// <summary>
        /// Points the log at the app folder. Problems are kept in ErrorMessage, since nothing can
        /// be logged before the log is open.
        /// </summary>
        public static void Open()
        {
            ErrorMessage = "";
            try
            {
                FilePath = Helper.GetPath(App.AppPath, Const.EventLogName);
                Helper.CreateDirectory(App.AppPath);
                if (!File.Exists(FilePath) || new FileInfo(FilePath).Length > MaxSize * 1024L) File.WriteAllText(FilePath, "");
            }
            catch (Exception ex)
            {
                ErrorMessage = "EventLog Open - " + ex.Message;
            }
        }

        public static void LogMessage(string Message, bool ShowError = true, bool AllowTimer = true, bool writeToVSOutput = true)
        {
            AddEntry(Message, ShowError, AllowTimer, writeToVSOutput);
        }

        public static void LogMessage(string Message, Exception ex, string MethodTrace)
        {
            LogMessage(Message, ex, true, false, false, false, MethodTrace);
        }

        /// <summary>
        /// The flags are passed on to Helper.GetExceptionMessage: NoInnerException, NoMethodTrace
        /// and NoHeader (the page/orientation header). A null exception logs the message alone.
        /// </summary>
        public static void LogMessage(string Message, Exception ex, bool ShowError = true, bool NoInnerException = false, bool NoMethodTrace = false, bool NoHeader = false, string MethodTrace = "")
        {
            string Text = Message;
            try
            {
                if (ex != null) Text = Helper.GetExceptionMessage(Message, ex, NoInnerException, NoMethodTrace, NoHeader, MethodTrace);
            }
            catch
            {
                Text = Message + " - " + ex.Message;
            }
            AddEntry(Text, ShowError, true, true);
        }

        private static void AddEntry(string Message, bool ShowError, bool AllowTimer, bool writeToVSOutput)
        {
            string Line = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture) + (ShowError ? " Error - " : " Info - ") + Message;
            if (writeToVSOutput) Debug.WriteLine(Line);
            lock (QueueLock)
            {
                MessageQueue.Enqueue(Line);
                if (!AllowTimer)
                {
                    WriteQueue();
                    return;
                }
                if (WriteTimer == null) WriteTimer = new System.Threading.Timer(WriteTimer_Elapsed);
                WriteTimer.Change(WriteDelay, System.Threading.Timeout.Infinite);
            }
        }

        private static void WriteTimer_Elapsed(object State)
        {
            lock (QueueLock) WriteQueue();
        }

        /// <summary>
        /// Called with QueueLock held. Before Open the entries stay queued, so start-up messages
        /// reach the file once it is known.
        /// </summary>
        private static void WriteQueue()
        {
            if (FilePath == "" || MessageQueue.Count == 0) return;
            try
            {
                var Lines = new List<string>();
                while (MessageQueue.Count > 0) Lines.Add(MessageQueue.Dequeue());
                File.AppendAllLines(FilePath, Lines);
            }
            catch (Exception ex)
            {
                ErrorMessage = "EventLog Write - " + ex.Message;
            }
        }

        /// <summary>
        /// Empties the log file; false when it could not be written.
        /// </summary>
        public static bool Clear()
        {
            try
            {
                lock (QueueLock)
                {
                    MessageQueue.Clear();
                    if (FilePath != "") File.WriteAllText(FilePath, "");
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = "EventLog Clear - " + ex.Message;
                return false;
            }
        }

        public static void Flush()
        {
            lock (QueueLock) WriteQueue();
        }

        /// <summary>
        /// Emails the event log to support. AddUserMessage appends the owner, app, adapter and
        /// device details (Helper.GetUserMessage); AttachSettings adds the settings file.
        /// </summary>
        public static async Task Send(bool AddUserMessage, bool AttachSettings, string Type, string Message, string AttachedFile = "")
        {
            await SendLog(AddUserMessage, AttachSettings, Type, Message, true, false, AttachedFile);
        }

        public static async Task Send(bool AddUserMessage, bool AttachSettings, string Type, string Message, bool AttachEventLog, bool IgnoreLocation)
        {
            await SendLog(AddUserMessage, AttachSettings, Type, Message, AttachEventLog, IgnoreLocation, "");
        }

        private static async Task<bool> SendLog(bool AddUserMessage, bool AttachSettings, string Type, string Message, bool AttachEventLog, bool IgnoreLocation, string AttachedFile)
        {
            try
            {
                Flush();
                string Body = Message;
                if (AddUserMessage) Body = Helper.GetUserMessage(Message, "", IgnoreLocation);
                var Attachments = new ArrayList();
                if (AttachEventLog && FilePath != "" && File.Exists(FilePath)) Attachments.Add(FilePath);
                if (AttachSettings && App.Settings != null && File.Exists(App.Settings.FilePath)) Attachments.Add(App.Settings.FilePath);
                if (AttachedFile != "") Attachments.Add(AttachedFile);
                return await Email.SendMail(App.Title + " " + Type, Body, Attachments);
            }
            catch (Exception ex)
            {
                LogMessage("EventLog Send - " + Type, ex, ShowError: false);
                return false;
            }
        }

        /// <summary>
        /// With the Auto Send setting on, a log whose first entry is a day old or more is sent to
        /// support and then set aside (EventLog.txt.bak), so each day's log is sent once.
        /// </summary>
        public static async Task CheckAutoSend()
        {
            if (!App.Settings.Data.IsAutoSendEventLog) return;
            Flush();
            if (FilePath == "" || !File.Exists(FilePath)) return;

            string FirstLine = File.ReadLines(FilePath).FirstOrDefault() ?? "";
            if (FirstLine.Length < DateFormat.Length) return;
            if (!DateTime.TryParseExact(FirstLine.Substring(0, DateFormat.Length), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime FirstDate)) return;
            if ((DateTime.Now - FirstDate).TotalDays < AutoSendDays) return;

            if (!await SendLog(true, true, "Event Log", "Auto Send Event Log", true, false, "")) return;
            lock (QueueLock)
            {
                File.Copy(FilePath, FilePath + BackupExt, true);
                File.WriteAllText(FilePath, "");
            }
        }
    }
}
