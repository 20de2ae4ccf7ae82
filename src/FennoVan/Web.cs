/*
 * Sends messages to a remote web service as length-prefixed binary payloads over HTTP POST, and
 * fetches XML documents over HTTP GET. SendEmail packs a service code byte and eight UTF-8 strings
 * into one buffer through AddString, then hands it to SendWebService, which posts it to a fixed
 * endpoint through SendURL. Outcomes are reported through shared static fields: ClearError resets
 * the error fields, failures set them, and IsAvailable gates sending and is cleared whenever a
 * post throws. IsAvailable starts false, so it must be set true elsewhere before SendEmail can
 * send. GetWebResults works on its own and returns a parsed XmlDocument or null.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Net;

namespace FennoVan
{
    public class Web
    {
        /// <summary>
        /// Bundles the URL and payload into one value so it can be handed to SendURL, including
        /// from a background task.
        /// </summary>
        private struct SendURLParms
        {
            public string HostURL;
            public byte[] Content;
        }

        /// <summary>
        /// These failure details are static and written with no locking, so concurrent calls can
        /// overwrite each other's values; read them right after a failed call.
        /// </summary>
        public static HttpStatusCode ErrorCode = HttpStatusCode.OK;
        public static string ErrorDescription = "";
        public static string ErrorHostURL = "";
        /// <summary>
        /// SendEmail and StartSendURLTask refuse to send while this is false, and SendURL sets it
        /// false when a request throws.
        /// </summary>
        public static bool IsAvailable = false;

        public static bool EmailComplete = false;

        public Web()
        {
        }

        public static void ClearError()
        {
            EmailComplete = false;
            ErrorDescription = "";
            ErrorHostURL = "";
            ErrorCode = HttpStatusCode.OK;
        }

        public static bool SendEmail(string To, string ToName, string Cc, string Bcc, string From, string FromName, string Subject, string Body)
        {
            try
            {
                // Reset first so a description left over from an earlier call is not reported for
                // this one.
                ClearError();
                if (!App.Network.IsAvailable || !IsAvailable)
                {
                    ErrorCode = HttpStatusCode.NotFound;
                    ErrorDescription = "Network is not available.";
                    return false;
                }

                // One service byte, then for each of the eight strings a 2-byte length prefix plus
                // its UTF-8 bytes; with only To = "ab" and the rest empty, 1 + 8 * 2 + 2 = 19
                // bytes. This must match what AddString writes.
                byte[] Content = new byte[1 + Encoding.UTF8.GetByteCount(To) + 2 + Encoding.UTF8.GetByteCount(ToName) + 2 + Encoding.UTF8.GetByteCount(Cc) + 2 + Encoding.UTF8.GetByteCount(Bcc) + 2 + Encoding.UTF8.GetByteCount(From) + 2 + Encoding.UTF8.GetByteCount(FromName) + 2 + Encoding.UTF8.GetByteCount(Subject) + 2 + Encoding.UTF8.GetByteCount(Body) + 2];
                Content[0] = (byte)Services.SendEmail;
                int DataPtr = 1;
                // This order is the wire format, so the receiver must read the fields in the same
                // sequence.
                AddString(To, ref Content, ref DataPtr);
                AddString(ToName, ref Content, ref DataPtr);
                AddString(Cc, ref Content, ref DataPtr);
                AddString(Bcc, ref Content, ref DataPtr);
                AddString(From, ref Content, ref DataPtr);
                AddString(FromName, ref Content, ref DataPtr);
                AddString(Subject, ref Content, ref DataPtr);
                AddString(Body, ref Content, ref DataPtr);

                if (!SendWebService(Content))
                {
                    // ErrorCode stays OK on this path, so only the description marks the failure.
                    ErrorDescription = "Exception - Not Successful";
                    return false;
                }
                return true;
            }
            catch (Exception Ex)
            {
                EventLog.LogMessage("Web SendEmail", Ex, Helper.GetMethodTrace(""));
                ErrorCode = HttpStatusCode.RedirectMethod;
                ErrorDescription = "Exception - " + Ex.Message;
                return false;
            }
        }

        public enum Services
        {
            SendEmail = 0,

            GetPidData = 100,
            SendPidData = 101,
            ClearRemoteData = 102,
        }

        private static bool StartSendURLTask(string HostURL, byte[] Content, bool SendAsTask = false)
        {
            if (!IsAvailable) { return false; }

            SendURLParms Parms = new SendURLParms();
            Parms.HostURL = HostURL;
            Parms.Content = Content;

            if (SendAsTask)
            {
                // Returns true at once without waiting, and the result of SendURL is discarded, so
                // a later failure is not reported to the caller.
                Task.Run(() => { return SendURL(Parms); });
                return true;
            }
            return SendURL(Parms);
        }

        private static bool SendURL(SendURLParms Parms)
        {
            string HostURL = Parms.HostURL;
            byte[] Content = Parms.Content;
            byte[] ReturnData = new byte[0];
            return SendURL(HostURL, Content, ref ReturnData);
        }

        /// <summary>
        /// Blocks on .Result and uses a new HttpClient for each call. Success needs a 2xx status
        /// and a non-empty body, so an empty 200 response counts as failure.
        /// </summary>
        private static bool SendURL(string HostURL, byte[] Content, ref byte[] ReturnData)
        {
            HttpClient PostClient = new HttpClient();

            try
            {
                PostClient.DefaultRequestHeaders.Accept.Clear();
                PostClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/octet-stream"));
                ByteArrayContent PostContent = new ByteArrayContent(Content);

                HttpResponseMessage Response;
                Response = PostClient.PostAsync(HostURL, PostContent).Result;

                if (!Response.IsSuccessStatusCode)
                {
                    EventLog.LogMessage("Web SendURL Failed. HostURL=" + HostURL + ", Status Code=" + Response.StatusCode.ToString(), false);
                    return false;
                }
                ReturnData = Response.Content.ReadAsByteArrayAsync().Result;
                if (ReturnData.Length == 0) return false;
                return true;
            }
            catch (Exception Ex)
            {
                // Clearing this makes SendEmail fail with "Network is not available." until
                // IsAvailable is set true again.
                IsAvailable = false;
                EventLog.LogMessage("Web SendURL Failed. HostURL=" + HostURL, Ex, Helper.GetMethodTrace(""));
                return false;
            }
            finally
            {
                PostClient.Dispose();
            }
        }

        public static bool SendWebService(byte[] Content)
        {
            // The response body is fetched by SendURL but dropped here.
            byte[] ReturnData = null;
            return SendWebService(Content, ref ReturnData);
        }

        public static bool SendWebService(byte[] Content, ref byte[] ReturnData)
        {
            // Checks only the network flag, not IsAvailable, so direct callers can post even after
            // an earlier exception.
            if (!App.Network.IsAvailable) { return false; }
            return SendURL("https://services.example/webapps/WebServices.aspx", Content, ref ReturnData);
        }

        public static async Task<XmlDocument> GetWebResults(StringBuilder HTMLString, int TimeoutSeconds = 30)
        {
            return await GetWebResults(HTMLString.ToString(), TimeoutSeconds);
        }

        /// <summary>
        /// HTMLString is used as the GET request URL. The status code is not checked, so an error
        /// page is still parsed; any failure, including a non-XML body or a timeout, returns null.
        /// </summary>
        public static async Task<XmlDocument> GetWebResults(string HTMLString, int TimeoutSeconds = 30)
        {
            try
            {
                XmlDocument Document = new XmlDocument();
                HttpClient DocClient = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };
                HttpResponseMessage Response = await DocClient.GetAsync(HTMLString);
                string ReturnString = await Response.Content.ReadAsStringAsync();
                Document.LoadXml(ReturnString);
                return Document;
            }
            catch (Exception Ex)
            {
                EventLog.LogMessage("Web GetWebResults - HTML='" + HTMLString + "'", Ex, true, true, true);
                return null;
            }
        }

        private static void AddString(string Data, ref byte[] DataArray, ref int DataPtr)
        {
            byte[] DataBytes = Encoding.UTF8.GetBytes(Data);
            // The prefix is the length cast to Int16 in the machine's byte order via BitConverter,
            // so only its low 16 bits are kept.
            Array.Copy(BitConverter.GetBytes((Int16)(DataBytes.Length)), 0, DataArray, DataPtr, 2);
            if (DataBytes.Length > 0)
            {
                Array.Copy(DataBytes, 0, DataArray, DataPtr + 2, DataBytes.Length);
            }
            // Moves past the prefix and data so the next field is written right after this one.
            DataPtr += DataBytes.Length + 2;
        }
    }
}
