/*
 * Sends the app's outgoing mail (user, support, notification, exception and registration messages)
 * through a short list of SMTP servers with MailKit, with a web sending path and the device's own
 * mail composer as fallbacks. Initialize builds the shared SmtpClient and server table, and every
 * SendMail overload funnels into one method that connects through ConnectAsync, which walks the
 * servers from ServerIndex and authenticates. That method then builds a MimeMessage from copied
 * attachments. All state lives in static fields, and IsBusy lets only one send run at a time.
 * Completion is signalled through the MessageSent event and flags that IsSent polls, and errors
 * are routed through EmailFailed.
 */
using System.Collections;
using System.Linq;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using EmailValidation;
using Microsoft.Maui.ApplicationModel;

namespace FennoVan
{
    public static class Email
    {
        /// <summary>
        /// Set by EmailFailed to the error text with two leading line breaks, so it can be appended
        /// directly after other message text.
        /// </summary>
        public static string EmailError = "";
        /// <summary>
        /// Filled by IsSent with the localized outcome text, which the finally block of SendMail
        /// then shows as an alert.
        /// </summary>
        public static string AlertMessage = "";
        private static Exception TestException = null;
        private const string AttachmentsFolderName = "Attachments";
        private static string AttachmentPath = "";
        /// <summary>
        /// True while a SendMail call is in progress. It is cleared only through EmailIsDone, which
        /// EmailIsComplete, EmailFailed and the error paths call.
        /// </summary>
        public static bool IsBusy = false;
        public static bool IsWaiting = false;
        public static bool IsComplete = false;
        public static bool IsTimedOut = false;
        public static bool IsFailed = false;
        public static bool IsLocalEmail = false;
        /// <summary>
        /// Both timeout fields count milliseconds of nominal sleep in IsSent, not wall-clock time.
        /// </summary>
        private static int SentTimeOutMax = 0;
        private static int SentTimeOutValue = 0;
        public const int ShortConnectTimeout = 2;
        public static bool UseWebEmail = false;
        public const string SupportName = "FennoVan Support";
        public const string NoReplyName = "FennoVan NoReply";
        public const string NoSubject = "No Subject";
        public const string NoBody = "No Body";

        private static string ServerName            //DO NOT USE - for logging only
        {
            get
            {
                // After ConnectAsync fails on every server, ServerIndex equals NofServers, so the
                // bounds check returns "NA" instead of indexing past the filled entries.
                if (Servers == null || ServerIndex < 0 || ServerIndex >= NofServers) return "NA";
                return Servers[ServerIndex].Host;
            }
        }
 
        /// <summary>
        /// One SMTP server entry. Socket holds the integer value of MailKit's SecureSocketOptions
        /// and is cast to it in ConnectServer.
        /// </summary>
        public class Server
        {
            public string Host = "";
            public int Port = 0;
            public int Socket = 0;
            public string User = "";
            public string Password = "";
            public string NoReplyAddress = "";
            public string SupportAddress = "";
        };
        /// <summary>
        /// Fixed array of MaxServers entries. Only the first NofServers are treated as configured.
        /// </summary>
        public static Server[] Servers=null;
        public const int MaxServers = 5;
        public static int NofServers = 0;
        /// <summary>
        /// Index of the server currently in use. ConnectAsync starts from it, and the SendMail
        /// retry path advances it to move on to the next server.
        /// </summary>
        private static int ServerIndex = 0;
        /// <summary>
        /// Taken from whichever server connected. If none did, they come from Servers[0], so
        /// SendMail always has addresses to fall back to.
        /// </summary>
        private static string NoReplyAddress = "";
        private static string SupportAddress = "";
        private static MailKit.Net.Smtp.SmtpClient MailClient = null;
        /// <summary>
        /// Guards ConnectAsync against overlapping connection attempts on the single shared
        /// MailClient.
        /// </summary>
        private static bool IsConnecting = false;

        /// <summary>
        /// Resets every flag and rebuilds the server table with empty entries before creating a new
        /// SmtpClient, so it must run before any send. Server details are loaded here only when the
        /// network is up, and ConnectAsync tries to load them again later while NofServers is still
        /// zero.
        /// </summary>
        public static void Initialize()
        {
            IsBusy = false;
            IsWaiting = false;
            IsComplete = false;
            IsTimedOut = false;
            IsFailed = false;
            UseWebEmail = false;
            NofServers = 0;
            ServerIndex = 0;
            Servers = new Server[MaxServers];
            for (int i = 0; i < Servers.Length; i++) Servers[i] = new Server();
            EmailError = "";
            NoReplyAddress = "";
            SupportAddress = "";
            AttachmentPath = "";
            AlertMessage = "";
            MailClient = null;
            // The attachment folder must be known before ClearAttachments runs on the next line,
            // because it lists files from AttachmentPath.
            AttachmentPath = Helper.GetPath(App.AppPath, AttachmentsFolderName, "", "");
            ClearAttachments();
            MailClient = new SmtpClient();
            // Removing XOAUTH2 stops MailKit from choosing OAuth, so AuthenticateAsync uses the
            // plain user name and password mechanisms.
            MailClient.AuthenticationMechanisms.Remove("XOAUTH2");      //comment out to debug actual problem
            // SendAsync success is reported through this event, which sets IsComplete and releases
            // IsBusy.
            MailClient.MessageSent += MessageSent;
            if (App.Network.IsAvailable) App.Database.GetEmailServers();
        }

        /// <summary>
        /// Returns false immediately when the app is ending or another connect is running.
        /// Otherwise it tries each server from ServerIndex upward and stops at the first one that
        /// connects and authenticates, leaving ServerIndex pointing at it. Example: with 3 servers
        /// and ServerIndex 1, only servers 1 and 2 are tried, and server 0 is not.
        /// </summary>
        private static async Task<bool> ConnectAsync()
        {
            if (App.IsEnding) return false;
            // The early return here does not touch IsConnecting, because the attempt already
            // running will reset it.
            if (IsConnecting) return false;
            IsConnecting = true;
            if (NofServers == 0) App.Database.GetEmailServers();
            if (NofServers == 0)
            {
                IsConnecting = false;
                return false;
            }
            // Wraps an index left past the end by an earlier failed pass back to the first server.
            if (ServerIndex >= NofServers) ServerIndex = 0;
            for ( ; ServerIndex < NofServers; ServerIndex++)
            {
                if (await ConnectServer(ServerIndex))
                {
                    IsConnecting = false;
                    return true;
                }
            }
            //not set, since not connected yet (SendMail)
            NoReplyAddress = Servers[0].NoReplyAddress;
            SupportAddress = Servers[0].SupportAddress;
            IsConnecting = false;
            return false;
        }

        /// <summary>
        /// Returns true only when both the connection and the authentication succeed. Only then are
        /// the no-reply and support addresses taken from this server. Exceptions are logged and
        /// reported as false, so ConnectAsync simply moves on to the next index.
        /// </summary>
        private static async Task<bool> ConnectServer(int Index)
        {
            try
            {
                if (App.IsEnding) return false;
                if (MailClient == null) return false;
                // Drops any earlier session so the client can be connected to a different host.
                if (MailClient.IsConnected) MailClient.Disconnect(true);
                // EmailTimeout is in seconds and MailKit expects milliseconds, so a setting of 30
                // gives 30000.
                MailClient.Timeout = App.Settings.Data.EmailTimeout * 1000;             //in mySec
                await MailClient.ConnectAsync(Servers[Index].Host, Servers[Index].Port, (SecureSocketOptions)Servers[Index].Socket);
                if (MailClient.IsConnected)
                {
                    if (await Authenticate(Servers[Index].Host, Servers[Index].User, Servers[Index].Password))
                    {
                        NoReplyAddress = Servers[Index].NoReplyAddress;
                        SupportAddress = Servers[Index].SupportAddress;
                        return true;
                    }
                }
                else EventLog.LogMessage("Email ConnectServer - Not Connected, Server=" + Servers[Index].Host, false);
            }
            catch (Exception Ex)
            {
                EventLog.LogMessage("Email ConnectServer - Server=" + Servers[Index].Host, Ex, true, true, true, false, "");
            }
            return false;
        }

        /// <summary>
        /// Skips authenticating when the session is already authenticated. When authentication does
        /// not take, it disconnects, so the next ConnectServer call starts from a closed client.
        /// </summary>
        private static async Task<bool> Authenticate(string Host, string UserName, string Password)
        {
            try
            {
                if (MailClient.IsAuthenticated) return true;
                await MailClient.AuthenticateAsync(UserName, Password);
                if (!MailClient.IsAuthenticated)
                {
                    MailClient.Disconnect(true);
                    EventLog.LogMessage("Email Authenticate - Failed, Server=" + Host, false);
                    return false;
                }
                return true;
            }
            catch (Exception Ex)
            {
                EventLog.LogMessage("Email Authenticate - Server=" + Host, Ex, true, true, false, false, "");
            }
            return false;
        }

        /// <summary>
        /// Shows the no-network alert and returns false when the network is unavailable.
        /// </summary>
        public static async Task<bool> CheckNetwork()
        {
            if (!App.Network.IsAvailable)
            {
                await App.Alert.ShowAlert(Language.Base.Alert_EmailNotAvailableNetwork);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lower-cases and trims the address first, so the checks and the stored setting compare
        /// consistently. An empty address counts as valid only for a non-app address. For the app
        /// address, a valid value is also written into the settings.
        /// </summary>
        public static async Task<bool> IsValidAddress(string EmailAddress, bool ShowAlert = false, bool IsAppEmail = true)
        {
            EmailAddress = EmailAddress.Trim().ToLower();               //email address is the login, must be consistent with saved email from LoginPage in Settings file.
            if (!IsAppEmail && EmailAddress == "") return true;         //account email is optional 
            bool IsValidAddress = true;
            // Any address containing this domain is rejected before the length and syntax checks
            // run.
            if (EmailAddress.Contains("company.example")) IsValidAddress = false;      //ignore users trying to use support email address
            else if (EmailAddress.Length > 100) IsValidAddress = false;
            else IsValidAddress = EmailValidator.Validate(EmailAddress, false);
            if (!IsValidAddress)
            {
                if (ShowAlert)
                {
                    // The alert tells a missing address apart from a malformed one.
                    if (EmailAddress == "") await App.Alert.ShowAlert(Language.Base.Alert_MissingEmailAddress);
                    else await App.Alert.ShowAlert(Language.Base.Settings_EmailAddress, Language.Base.Settings_EmailAddressError);
                }
            }
            else if (IsAppEmail)
            {
                if (EmailAddress.ToLower() != App.Settings.Data.EmailAddress.ToLower()) EventLog.LogMessage("Updated Email Address (From, To) - " + App.Settings.Data.EmailAddress + ", " + EmailAddress, false);
                if (EmailAddress != App.Settings.Data.EmailAddress)
                {
                    App.Settings.Data.EmailAddress = EmailAddress;
                    App.Settings.IsUpdated = true;
                }
            }
            return IsValidAddress;
        }


        public static async Task SendUserEmail(string Subject, string Body) { await SendUserEmail("", Subject, Body, ""); }
        public static async Task SendUserEmail(string From, string Subject, string Body) { await SendUserEmail(From, Subject, Body, ""); }
        /// <summary>
        /// Sends to the user's own stored address. TryLocalMail is true, so a failed send can fall
        /// back to the device mail composer.
        /// </summary>
        public static async Task SendUserEmail(string From, string Subject, string Body, string AttachmentFile)
        {
            await SendMail(App.Settings.Data.EmailAddress, From, Subject, Body, AttachmentFile, true);
        }

        /// <summary>
        /// Resolves to the To/From overload with both empty, so the message goes to the support
        /// address.
        /// </summary>
        public static async Task<bool> SendMail(string Subject, string Body, bool TryLocalMail = false) { return await SendMail("", "", Subject, Body, TryLocalMail); }
        public static async Task<bool> SendMail(string To, string Subject, string Body, bool TryLocalMail = false) { return await SendMail(To, "", "", "", Subject, Body, new ArrayList(), TryLocalMail); }
        public static async Task<bool> SendMail(string To, string From, string Subject, string Body, bool TryLocalMail = false) { return await SendMail(To, "", "", From, Subject, Body, new ArrayList(), TryLocalMail); }
        public static async Task<bool> SendMail(string To, string From, string Subject, string Body, string AttachmentFile, bool TryLocalMail = false) { ArrayList AttachmentFiles = new ArrayList(); AttachmentFiles.Add(AttachmentFile); return await SendMail(To, "", "", From, Subject, Body, AttachmentFiles, TryLocalMail); }
        public static async Task<bool> SendMail(string Subject, string Body, ArrayList AttachmentFiles, bool TryLocalMail = false) { return await SendMail("", "", "", "", Subject, Body, AttachmentFiles, TryLocalMail); }
        public static async Task<bool> SendMail(string To, string From, string Subject, string Body, ArrayList AttachmentFiles, bool TryLocalMail = false) { return await SendMail(To, "", "", From, Subject, Body, AttachmentFiles, TryLocalMail); }
        /// <summary>
        /// An empty To means the mail goes to support. The From argument only supplies a display
        /// name, and the actual sender is always the no-reply address of the connected server. The
        /// order is: reserve IsBusy, connect, resolve addresses, drop missing attachments, then try
        /// the web path if enabled, then the local composer or SMTP. On SMTP errors it retries the
        /// next server recursively. After that it falls back to web and local sending.
        /// </summary>
        public static async Task<bool> SendMail(string To, string Cc, string Bcc, string From, string Subject, string Body, ArrayList AttachmentFiles, bool TryLocalMail = false)
        {
            string ToAddress = To;
            string FromAddress = From;
            string ToName = "";
            string FromName = "";
            try
            {
                bool SendFailed = false;
                try
                {
                    if (App.IsEnding) return false;
                    // A second call while one is in progress returns true without sending
                    // anything.
                    if (Email.IsBusy) return true;
                    Email.IsBusy = true;
                    // Called on the attachment folder before GetAttachment copies new files into
                    // it for this message.
                    Helper.DeleteDirectory(Email.AttachmentPath);
                    // When both are empty, the body becomes the no-subject text plus the user
                    // message. The subject is filled in at the later default check.
                    if (Subject == "" && Body == "")
                    {
                        Body = NoSubject;
                        Body += "\r\n\r\n" + Helper.GetUserMessage(true);
                    }
                    IsComplete = false;
                    IsTimedOut = false;
                    IsFailed = false;
                    EmailError = "";
                    // Resets the web path's state, because IsSent also treats Web.EmailComplete as
                    // completion.
                    Web.IsAvailable = true;
                    Web.EmailComplete = false;
                    if (ToAddress == "")
                    {
                        await App.Alert.ShowLongInfoMessage(Language.Base.Alert_EmailSupport);
                    }
                    // A failed connect does not return here. The web path can still send, and
                    // otherwise SendFailed routes the call to the fallback below.
                    if (! await ConnectAsync())
                    {
                        EmailFailed(Subject, "SendMail - ConnectAsync");
                        SendFailed = true;
                    }
                    if (ToAddress == "")
                    {
                        ToName = SupportName;
                        ToAddress = SupportAddress;
                    }
                    if (FromAddress == "") FromName = NoReplyName; else FromName = FromAddress;
                    if (FromName == ToAddress) FromName = "";
                    //NoReply
                    FromAddress = NoReplyAddress;
                    if (Subject == "") Subject = NoSubject;
                    if (Body == "") Body = NoBody;
                    bool FileMissing = true;
                    // Removing an item from the ArrayList while foreach is enumerating it would
                    // throw, so the loop breaks after each removal and rescans the list until no
                    // missing file is left.
                    while (FileMissing)
                    {
                        FileMissing = false;
                        foreach (string Attachment in AttachmentFiles)
                        {
                            if (Attachment != "")
                            {
                                if (!Helper.FileExists(Attachment))
                                {
                                    string Message = "Attachment '" + Attachment + "' is missing.";
                                    await SendNotification(Message + "\r\n\r\nSubject: " + Subject + "\r\nBody:" + Body, false);
                                    AttachmentFiles.Remove(Attachment);
                                    FileMissing = true;
                                    break;
                                }
                            }
                        }
                    }
                    // When web sending is enabled it is tried even after the SMTP connect failed.
                    // Success returns here, and failure falls through to the local-composer check.
                    if (UseWebEmail)
                    {
                        if (Web.SendEmail(ToAddress, ToName, Cc, Bcc, FromAddress, FromName, Subject, Body))
                        {
                            Email.EmailIsComplete();
                            return true;
                        }
                        EmailFailed(Subject, Web.ErrorDescription);
                        SendFailed = true;
                    }
                    // Returns false even when the local composer was opened, so callers cannot
                    // tell a local hand-off from a failure by the return value.
                    if (SendFailed || App.Settings.Data.UseLocalEmailApp)
                    {
                        if (TryLocalMail || App.Settings.Data.UseLocalEmailApp) await SendLocalMail(ToAddress, Cc, Bcc, Subject, Body, AttachmentFiles);
                        return false;
                    }
                    var MailMessage = new MimeMessage();
                    MailMessage.To.Add(new MailboxAddress(ToName, ToAddress));
                    MailMessage.From.Add(new MailboxAddress(FromName, FromAddress));
                    if (Cc != "") MailMessage.Cc.Add(new MailboxAddress("", Cc));
                    if (Bcc != "") MailMessage.Bcc.Add(new MailboxAddress("", Bcc));
                    MailMessage.Subject = Subject;
                    var Part = new TextPart("plain") { Text = Body };
                    // A mixed multipart is built whenever the list has entries, even if every
                    // entry is empty. In that case it carries only the body part.
                    if (AttachmentFiles.Count > 0)
                    {
                        //Add Body and Attachments.
                        var Multipart = new Multipart("mixed");
                        Multipart.Add(Part);
                        foreach (string File in AttachmentFiles)
                        {
                            // Existence is checked again because a file can vanish between the
                            // earlier scan and the copy.
                            if (File != "" && System.IO.File.Exists(File))
                            {
                                Multipart.Add(GetAttachment(File));
                            }
                        }
                        MailMessage.Body = Multipart;
                    }
                    else MailMessage.Body = Part;
                    // The MessageSent handler runs on success and marks the send complete before
                    // the disconnect.
                    await MailClient.SendAsync(MailMessage);
                    MailClient.Disconnect(true);
                    IsLocalEmail = false;
                    return true;
                }
                catch (Exception Ex)
                {
                    if (App.IsEnding) return false;
                    // Closes the session so the recursive retry or a later send can connect
                    // afresh.
                    if (MailClient.IsConnected) MailClient.Disconnect(true);
                    //Ignore, with virus scan seem to occur.
                    if (Ex.Message.StartsWith("Sharing violation") || Ex.Message.StartsWith("Could not find file") || Ex.Message.Contains("cannot access the file") || Ex.Message.Contains("path is denied"))
                    {
                        Body = "Email (below) failed with attachment error '" + Ex.Message + "', email was not sent.\r\n\r\nSubject: " + Subject + "\r\n\r\n" + Body;
                        Body += "\r\n\r\n" + Helper.GetUserMessage(true);
                        Web.SendEmail(SupportAddress, ToName, "", "", FromAddress, FromName, App.Title + " Notification", Body);
                        EmailFailed(Subject, Web.ErrorDescription);
                        return false;
                    }
                    // Errors from building the message are only logged. Busy is released, and the
                    // code then falls through to the web and local fallbacks below without a
                    // server retry.
                    if (Ex.StackTrace != null && Ex.StackTrace.Contains("MimeKit"))
                    {
                        EventLog.LogMessage("Email SendMail - MimeKit Exception", Ex, true, false, true);
                        Email.EmailIsDone();
                    }
                    else
                    {
                        bool SendExceptionMessage = true;
                        // The type initializer message suppresses the extra reporting flags passed
                        // to the log call.
                        if (Ex.Message.Contains("A type initializer threw an exception")) SendExceptionMessage = false;
                        EventLog.LogMessage("Email SendMail - Server=" + ServerName + ", ServerIndex=" + ServerIndex, Ex, true, SendExceptionMessage, SendExceptionMessage);
                        // Advancing ServerIndex makes the recursive call's ConnectAsync start at
                        // the next server. EmailIsDone must clear IsBusy first, or the recursive
                        // call would return at the busy check without sending.
                        ServerIndex++;
                        if (ServerIndex < NofServers)
                        {
                            //retry different server
                            await App.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailRetry);
                            Email.EmailIsDone();
                            // The retry passes the original arguments, so the address resolution
                            // and attachment checks run again for the new server.
                            return await SendMail(To, Cc, Bcc, From, Subject, Body, AttachmentFiles, TryLocalMail);
                        }
                    }
                    // All servers are exhausted, so the next send starts again from the first
                    // server.
                    ServerIndex = 0;
                    TryLocalMail = true;
                    if (Ex.Message.Contains("timed out")) IsTimedOut = true;
                    try
                    {
                        // All returns true for an empty list, so the original mail is resent
                        // through the web path whenever there are no real attachments.
                        if (AttachmentFiles.Cast<string>().All(f => f == ""))
                        {
                            Web.SendEmail(ToAddress, ToName, Cc, Bcc, FromAddress, FromName, Subject, Body);
                        }
                        // The body is rewritten to embed the original, so both the support
                        // notification and the later local composer carry the error text.
                        Body = "Local email (below) failed with error '" + Ex.Message + "'.\r\n\r\nSubject: " + Subject + "\r\n\r\n" + Body;
                        Body += "\r\n\r\n" + Helper.GetUserMessage(true);
                        Web.SendEmail(SupportAddress, ToName, "", "", FromAddress, FromName, App.Title + " Notification", Body);
                        EmailFailed(Subject, Web.ErrorDescription);
                    }
                    catch (Exception Ex2)
                    {
                        EmailFailed(Subject, "SendMail", Ex2);
                    }
                    // TryLocalMail was forced to true just above, so this always opens the device
                    // composer.
                    if (TryLocalMail) await SendLocalMail(ToAddress, Cc, Bcc, Subject, Body, AttachmentFiles);
                    return false;
                }
            }
            finally
            {
                // ToAddress here is the resolved recipient, so mail sent with an empty To also
                // counts as support mail. For a retried send this block runs once in each nested
                // call.
                if (ToAddress == SupportAddress)
                {
                    // Waits for completion or timeout and sets AlertMessage, which decides between
                    // the error alert and the success alert.
                    await IsSent();
                    if (IsTimedOut)
                    {
                        await App.Alert.ShowQuickErrorMessage(AlertMessage);
                    }
                    else
                    {
                        await App.Alert.ShowFastSuccessMessage(AlertMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the file into the attachment folder under a new GUID name and reads the content
        /// from that copy. FileName keeps the original name, so the recipient sees that name. The
        /// content is sent Base64-encoded as an attachment part.
        /// </summary>
        private static MimePart GetAttachment(string AttachmentFile)
        {
            if (App.IsEnding) return null;
            string Name = Guid.NewGuid().ToString();
            var FileInfo = new System.IO.FileInfo(AttachmentFile);
            string FileName = FileInfo.Name;
            Helper.CopyFile(FileInfo.DirectoryName, FileName, AttachmentPath, Name);
            // CopyFile makes no copy of an empty file (a new install's event log), which goes out empty.
            MimePart Attachment = new MimePart
            {
                Content = new MimeContent(Helper.GetInputStream(AttachmentPath, Name) ?? new System.IO.MemoryStream()),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = FileName
            };
            return Attachment;
        }

        /// <summary>
        /// Runs the composer logic on the main thread and returns its result to the background
        /// caller.
        /// </summary>
        private static async Task<bool> SendLocalMail(string To, string Cc, string Bcc, string Subject, string Body, ArrayList AttachmentFiles)
        {
            return await MainThread.InvokeOnMainThreadAsync<bool>(async () =>
            {
                return await SendLocalMailUI(To, Cc, Bcc, Subject, Body, AttachmentFiles);
            });
        }
        /// <summary>
        /// Sets IsLocalEmail so that IsSent reports a local hand-off instead of waiting. Unless the
        /// user has chosen the local app, they must confirm first, and cancelling returns false.
        /// </summary>
        private static async Task<bool> SendLocalMailUI(string To, string Cc, string Bcc, string Subject, string Body, ArrayList AttachmentFiles)
        {
            try
            {
                IsFailed = false;
                IsLocalEmail = true;
                if (!App.Settings.Data.UseLocalEmailApp)
                {
                    string Text = Language.Base.Alert_EmailLocalApp;
                    if (! await App.Alert.ShowConfirmAlertOkCancel(Text)) return false;
                    //goto to mail clients failed in testing
                }
                var message = new Microsoft.Maui.ApplicationModel.Communication.EmailMessage();
                // Mail meant for support is redirected to the first server's support address, with
                // a fixed address used when that entry is empty.
                if (To == "" || To == SupportAddress)
                {
                    To = Servers[0].SupportAddress;
                    if (To == "") To = "support@company.example";
                }
                message.To = new List<string> { To };          
                // Cc and Bcc always get one entry, which is an empty string when none was given.
                message.Cc = new List<string> { Cc };
                message.Bcc = new List<string> { Bcc };
                message.Body = Body;
                message.Subject = Subject;
                EventLog.LogMessage("Email SendLocalMail - Sending Email To '" + To + "', Subject '" + Subject + "'", false);
                if (AttachmentFiles.Count > 0)
                {
                    foreach (string File in AttachmentFiles)
                    {
                        if (File != "") message.Attachments.Add(new Microsoft.Maui.ApplicationModel.Communication.EmailAttachment(File));
                    }
                }
                await Microsoft.Maui.ApplicationModel.Communication.Email.ComposeAsync(message);        //in UI Thread
                // Opening the composer counts as completion, whether or not the user actually
                // sends the mail.
                Email.EmailIsComplete();
                return true;
            }
            catch (Exception Ex) 
            {
                bool NoInnerException = true;
                if (Ex.Message.Contains("Objective-C exception thrown")) NoInnerException = true;
                EmailFailed(Subject, "SendLocalMail", Ex, NoInnerException);
                return false;
            }
        }

        /// <summary>
        /// Checks run in a fixed order, so a pending wait, a timeout or a failure each return false
        /// before any polling starts. Otherwise it polls every 10 ms until the SMTP or web send
        /// completes or the counter passes EmailTimeout in milliseconds. For example, with a
        /// setting of 30, the loop gives up after counting past 30000, about 3000 sleeps.
        /// </summary>
        public static async Task<bool> IsSent()
        {
            if (IsWaiting)
            {
                AlertMessage = Language.Base.Alert_EmailIsBusy;
                return false;
            }
            if (IsTimedOut)
            {
                AlertMessage = Language.Base.Alert_EmailTimedOut;
                return false;
            }
            if (IsFailed)
            {
                AlertMessage = Language.Base.Alert_EmailFailed + Language.Base.Common_ContactSupportNewLine;
                return false;
            }
            if (IsLocalEmail)
            {
                IsLocalEmail = false;
                AlertMessage = Language.Base.Alert_EmailLocalMsg;
                return true;
            }
            // Setting IsWaiting makes any concurrent IsSent call return at the first check instead
            // of starting a second poll loop.
            IsWaiting = true;
            IsTimedOut = false;
            SentTimeOutValue = 0;
            SentTimeOutMax = App.Settings.Data.EmailTimeout * 1000;
            while (!IsTimedOut && !IsComplete && !Web.EmailComplete && !App.IsEnding)
            {
                await Helper.SleepAsync(10);
                SentTimeOutValue += 10;
                if (SentTimeOutValue > SentTimeOutMax) IsTimedOut = true;
            }
            IsWaiting = false;
            if (IsTimedOut) AlertMessage = Language.Base.Alert_EmailTimedOut;
            else AlertMessage = Language.Base.Alert_EmailSuccess;
            return !IsTimedOut;
        }

        private static void MessageSent(object sender, MessageSentEventArgs e)
        {
            EmailIsComplete();
        }

        /// <summary>
        /// Marks the send as complete, which ends the wait loop in IsSent, and then releases the
        /// busy flag.
        /// </summary>
        private static void EmailIsComplete()
        {
            IsComplete = true;
            EmailIsDone();
        }
        private static void EmailIsDone()
        {
            IsBusy = false;
        }

        /// <summary>
        /// Records the failure for IsSent, closes the SMTP session and releases IsBusy, then logs
        /// with the server name. Its own exceptions are only logged, so callers inside catch blocks
        /// are not interrupted.
        /// </summary>
        private static void EmailFailed(string Subject, string ErrorMessage = "", Exception Ex = null, bool NoInnerException = false)
        {
            try
            {
                if (App.IsEnding) return;
                IsFailed = true;
                if (MailClient.IsConnected) MailClient.Disconnect(true);
                // An empty message leaves any earlier EmailError in place.
                if (ErrorMessage != "")
                {
                    EmailError = "\r\n\r\n" + ErrorMessage;
                }
                EmailIsDone();
                string LogMessage = "Email EmailFailed - " + ErrorMessage + ", Server=" + ServerName + ", Subject=" + Subject;
                if (Ex == null) EventLog.LogMessage(LogMessage, false);
                else EventLog.LogMessage(LogMessage, Ex, true, NoInnerException, true);
            }
            catch(Exception Ex2)
            {
                EventLog.LogMessage("Email EmailFailed - Server=" + ServerName, Ex2, true, false, true);
            }
        }

        //Notifications
        public static async Task SendNotification(string LogMessage, Exception ex, string MethodTrace)
        {
            await SendNotification(LogMessage, ex, true, true, "", MethodTrace);
        }
        public static async Task SendNotification(string LogMessage, string AttachedFile)
        {
            string NotificationMessage = Helper.GetNotificationMessage(LogMessage);
            await SendNotificationPrivate(LogMessage, NotificationMessage, true, true, AttachedFile);
        }
        public static async Task SendNotification(string LogMessage, bool AttachSettings = true, string AttachedFile = "")
        {
            string NotificationMessage = Helper.GetNotificationMessage(LogMessage);
            await SendNotificationPrivate(LogMessage, NotificationMessage, true, AttachSettings, AttachedFile);
        }
        /// <summary>
        /// When SendException is false, CheckMaxNotifications is awaited, and sending goes ahead
        /// only if it returns true, with an over-limit note appended. Otherwise the message is only
        /// logged with the current notification count.
        /// </summary>
        public static async Task SendNotification(string LogMessage, Exception ex, bool SendException = true, bool AttachSettings = true, string AttachedFile = "", string MethodTrace = "")
        {
            if (SendException || await App.CheckMaxNotifications())
            {
                if (SendException) EventLog.LogMessage(LogMessage, ex, true, false, false, true);
                else LogMessage += " - Notification exceeded maximum allowed, adapter has been disconnected.";
                string NotificationMessage = Helper.GetUserMessage("", Helper.GetExceptionMessage(LogMessage, ex));
                await SendNotificationPrivate(LogMessage, NotificationMessage, true, AttachSettings, AttachedFile, MethodTrace);
            }
            else
            {
                LogMessage += " - Notification #" + App.NotificationsCount + ".";
                EventLog.LogMessage(LogMessage, ex, true, false, false, true, MethodTrace);
            }
        }
        /// <summary>
        /// Every caller shown passes SendEventLog as true, so the note is appended and the event
        /// log is sent under the Notification category.
        /// </summary>
        private static async Task SendNotificationPrivate(string LogMessage, string NotificationMessage, bool SendEventLog = true, bool AttachSettings = true, string AttachedFile = "", string MethodTrace = "")
        {
            if (SendEventLog)
            {
                LogMessage += " - A notification email has been sent.";
            }
            EventLog.LogMessage(LogMessage, null, true, false, false, true, MethodTrace);
            if (SendEventLog)
            {
                await EventLog.Send(false, AttachSettings, "Notification", NotificationMessage, AttachedFile);
            }
        }

        /// <summary>
        /// The empty To sends this to support. The user's address becomes the sender display name,
        /// and TryLocalMail is false, so no local composer opens on failure.
        /// </summary>
        public static async Task SendRegistration(string Body)
        {
            string Subject = App.Title + " Registration";
            Body = Body + "\r\n\r\n" + Helper.GetUserMessage(false, false, true);
            await SendMail("", App.UserEmailAddress, Subject, Body, false);       //support
        }

        //Exceptions/
        public static async Task SendException(string Message, Exception ex, string MethodTrace)
        {
            await SendException(Message, ex, false, false, false, false, MethodTrace);
        }

        /// <summary>
        /// Returns early when CheckMaxSystemErrors returns true. Otherwise it numbers the message,
        /// wraps the system text in the user message unless NoUserMessage is set, logs it and sends
        /// the event log. Every exception is swallowed, so reporting an error never throws back to
        /// the caller.
        /// </summary>
        public static async Task SendException(string Message, Exception ex, bool IgnoreLocation = false, bool NoUserMessage = false, bool NoInnerException = false, bool NoMethodTrace = false, string MethodTrace = "")
        {
            try
            {
                if (await App.CheckMaxSystemErrors()) return;
                Message += " - Sending Exception #" + App.ExceptionCount + ".";
                string SystemMessage = Helper.GetExceptionMessage(Message, ex, NoInnerException, NoMethodTrace, false, MethodTrace);
                string UserMessage;
                if (NoUserMessage) UserMessage = SystemMessage;
                else UserMessage = Helper.GetUserMessage("", SystemMessage, IgnoreLocation);              //use for logging if no connection
                EventLog.LogMessage(UserMessage, false);
                await EventLog.Send(true, true, "Exception", SystemMessage, true, IgnoreLocation);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes each file in the attachment folder without removing the folder itself.
        /// </summary>
        public static void ClearAttachments()       //no email currently in progress
        {
            string [] Files = Helper.GetFilePaths(AttachmentPath);
            foreach (string Path in Files)
            {
                Helper.DeleteFile(Path, false);
            }
        }

        /// <summary>
        /// MailClient is disposed but keeps its reference, so the null check in ConnectServer does
        /// not detect it afterwards.
        /// </summary>
        public static void Dispose()
        {
            ClearAttachments();
            if (MailClient != null) MailClient.Dispose();
        }
    }
}
