/*
 * Handles all of the app's exchanges with its SQL Server database through stored procedures:
 * bulletins, dealer names, email server settings, version numbers, adapter registration and shared
 * dashes. Each public method opens its own connection through OpenDatabase and runs one or two
 * commands. It copies the results into static app state or into ref parameters, then closes the
 * connection on both the success and the failure path. OpenDatabase and IsAvailable share one
 * flag: a failed open clears it, and after that only Open will try to connect again. Initialize,
 * or a later Open, must therefore succeed before the other methods can reach the server. Failures
 * are logged and turned into neutral return values instead of being thrown.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FennoVan
{
    /// <summary>
    /// No public method lets an exception reach its caller. Each one catches, logs through
    /// EventLog, and returns 0, false, null, an empty result or a cached value, so callers must
    /// read those values as "nothing or failed".
    /// </summary>
    public class Database
    {
        // Constants
        private bool _IsAvailable = false;                                   // Enabled/Disabled

        /// <summary>
        /// GetNofDashes and GetDashes set this before they query the server. GetDashes clears it
        /// again when its reader finishes or fails.
        /// </summary>
        public bool IsDownloading = false;		                            // Prevent Server Down Checking During Downloading
        /// <summary>
        /// Reads true only while the last connection attempt succeeded and App.Network also reports
        /// a network. The setter changes only the local flag, so losing the network makes the
        /// database unavailable without clearing _IsAvailable. Availability returns by itself when
        /// the network does.
        /// </summary>
        public bool IsAvailable
        {
            get { return _IsAvailable && App.Network.IsAvailable; }
            set { _IsAvailable = value; }
        }
        /// <summary>
        /// GetDashes checks this before each row it reads. Setting it ends the read loop, and
        /// GetDashes clears it again after handing back its empty result.
        /// </summary>
        public bool CancelDownload = false;	                                // Cancelling of Database Downloads

        /// <summary>
        /// Every command in this class runs with CommandType.StoredProcedure, so each name must
        /// match a procedure on the server exactly, suffix included.
        /// </summary>
        private const string SP_AddDash = "AddDash_V10";
        private const string SP_AddDashImage = "AddDashImage";
        private const string SP_GetNofDashes = "GetNofDashes";
        private const string SP_GetDashes = "GetDashes_V10";
        private const string SP_GetDash = "GetDash_V10";
        private const string SP_GetNofDashImages = "GetNofDashImages";
        private const string SP_GetDashImages = "GetDashImages";
        private const string SP_GetDashScreenshot = "GetDashScreenshot";
        private const string SP_UpdateDash = "UpdateDash_V10";
        private const string SP_DeleteDash = "DeleteDash_V10";

        /// <summary>
        /// The count and list procedures take the same parameter set. GetBulletins needs them to
        /// select the same bulletins, because it sizes its array from the count.
        /// </summary>
        private const string SP_GetBulletins = "GetBulletins_V11";
        private const string SP_GetNofBulletins = "GetNofBulletins_V11";
        private const string SP_UpdateLastBulletin = "UpdateLastBulletin";

        private const string SP_GetNofDealers = "GetNofDealers";
        private const string SP_GetDealers = "GetDealers";

        private const string SP_GetEmailServers = "GetEmailServers_V2";
        private const string SP_GetCurrentVersions = "GetCurrentVersions_V11";
        private const string SP_GetHardwareVersions = "GetHardwareVersions";

        private const string SP_IsResetSecurity = "IsResetSecurity";
        private const string SP_RegisterUserAdapter = "RegisterUserAdapter";
        private const string SP_IsRegisteredAdapter = "IsRegisteredAdapter";
        /// <summary>
        /// Does no work. Each method makes its own connection, and availability is only learned by
        /// calling Open.
        /// </summary>
        public Database()
        {
        }

        /// <summary>
        /// Checks once at start whether the app's database can be reached; with no connection
        /// string the app runs without it.
        /// </summary>
        public static async Task Initialize()
        {
            // Runs the blocking Open on a thread-pool thread, so the caller is not held while the
            // connection attempt waits. The bool that Open returns is discarded; callers see the
            // outcome afterwards through IsAvailable.
            await Task.Run(() => App.Database.Open());
        }

        /// <summary>
        /// Runs a raw SQL text command on a connection the caller has already opened. It returns
        /// the reader after one Read, so the caller can read columns at once and must close the
        /// reader itself. Any failure is logged and returns null.
        /// </summary>
        public SqlDataReader ReadSQL(SqlConnection DBConnection, string Command)
        {
            try
            {
                var dataReader = new SqlCommand(Command, DBConnection).ExecuteReader();
                // The result of this Read is not checked. For an empty result the caller gets a
                // reader with no current row.
                dataReader.Read();
                return dataReader;
            }
            catch (Exception Exp)
            {
                EventLog.LogMessage("Database ReadSQL", Exp, Helper.GetMethodTrace(""));
                return null;
            }
        }
        /// <summary>
        /// Runs a text command on the caller's open connection and discards the affected-row count.
        /// Errors are logged and swallowed, so the caller cannot tell success from failure.
        /// </summary>
        public void ExecuteSQL(SqlConnection DBConnection, string Command)
        {
            try
            {
                var cmd = new SqlCommand(Command, DBConnection);
                cmd.ExecuteNonQuery();
            }
            catch (Exception Exp)
            {
                EventLog.LogMessage("Database ReadSQL", Exp, Helper.GetMethodTrace(""));
            }
        }
        /// <summary>
        /// Returns the first column of the first row as an int. A null scalar, meaning no rows,
        /// gives 0. A value that is not a boxed int, such as DBNull or a bigint, fails the cast, is
        /// logged and also gives 0. So a result of 0 cannot be told apart from an error.
        /// </summary>
        public int GetSQLInt32(SqlConnection DBConnection, string Command)
        {
            try
            {
                var cmd = new SqlCommand(Command, DBConnection);
                object result = cmd.ExecuteScalar();
                if (result == null)
                    return 0;
                else
                    return (int)result;
            }
            catch (Exception Exp)
            {
                EventLog.LogMessage("Database GetSQLInt32", Exp, Helper.GetMethodTrace(""));
                return 0;
            }
        }
        /// <summary>
        /// Works like GetSQLInt32 but for text. No rows, a value that is not a string, or any
        /// failure all give the empty string.
        /// </summary>
        public string GetSQLString(SqlConnection DBConnection, string Command)
        {
            try
            {
                var cmd = new SqlCommand(Command, DBConnection);
                object o = cmd.ExecuteScalar();
                if (o == null)
                    return "";
                else
                    return (string)o;
            }
            catch (Exception Exp)
            {
                EventLog.LogMessage("Database GetSQLString", Exp, Helper.GetMethodTrace(""));
                return "";
            }
        }
        /// <summary>
        /// The only caller that passes CheckAvailable true, so it is the one way to retry after a
        /// failed connection. The connection it opens is not used here; only the resulting
        /// IsAvailable is returned, and that also folds in the network state.
        /// </summary>
        public bool Open()
        {
            OpenDatabase(true);
            return IsAvailable;
        }

        /// <summary>
        /// Returns a newly opened connection, which the caller owns and must close, or null.
        /// Without CheckAvailable it does not even try once IsAvailable is false. After a single
        /// failure, every data method therefore short-circuits to its "no connection" value until
        /// Open succeeds again.
        /// </summary>
        private SqlConnection OpenDatabase(bool CheckAvailable = false)
        {
            if (!CheckAvailable && !IsAvailable)
                return null;

            try
            {
                // An empty connection string means the app runs without a database. Null is
                // returned and IsAvailable is left as it was, which is false unless an earlier
                // open succeeded.
                if (App.ConnectionString == "")
                    return null;

                var conn = new SqlConnection(App.ConnectionString);
                conn.Open();
                // This is what lets later calls made without CheckAvailable go through.
                IsAvailable = true;

                return conn;
            }
            catch (Exception Exp)
            {
                // Stops the ordinary methods from trying again until Open is called.
                IsAvailable = false;

                // With no password of its own to hide (DecryptedPassword empty), the string is logged as set.
                var message = "Database OpenDatabase - with Connection String '" + (App.DecryptedPassword == "" ? App.ConnectionString : App.ConnectionString.Replace(App.DecryptedPassword, App.EncryptedPassword)) + "'.";
                // Both flags start false, which gives a full log entry. They are set only for the
                // host-resolution and network errors matched below, which point at the server
                // being unreachable; those entries carry neither a method trace nor the inner
                // message.
                bool NoMethodTrace = false;
                bool NoInnerMessage = false;

                var ex = Helper.GetInnerException(Exp);
                if (ex.Contains("Could not resolve host") || 
                    ex.Contains("The server was not found") || 
                    ex.Contains("Snix") ||
                    ex.Contains("mono-io-layer-error"))
                {
                    NoMethodTrace = true;
                    NoInnerMessage = true;
                }

                EventLog.LogMessage(message, Exp, true, NoMethodTrace, NoInnerMessage, true, "");

                return null;
            }
        }

        /// <summary>
        /// Loads the bulletins that match this app, user and the stored software, hardware and
        /// firmware versions into App.Bulletins, and returns how many there are. It returns 0 when
        /// offline, when no bulletin matches, or on failure. When the count is 0 the existing
        /// App.Bulletins is left untouched.
        /// </summary>
        public int GetBulletins()
        {
            SqlConnection DBConnection = null;
            SqlCommand cmd;
            SqlDataReader DBReader = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return 0;

                cmd = new SqlCommand(SP_GetNofBulletins, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@Apps", App.FennoVanApp);
                cmd.Parameters.AddWithValue("@Publish", true);
                cmd.Parameters.AddWithValue("@EmailAddress", App.Settings.Data.EmailAddress);
                cmd.Parameters.AddWithValue("@SoftwareVersion1", App.Settings.Data.SoftwareVersion[0]);
                cmd.Parameters.AddWithValue("@SoftwareVersion2", App.Settings.Data.SoftwareVersion[1]);
                cmd.Parameters.AddWithValue("@HardwareVersion1", App.Settings.Data.HardwareVersion[0]);
                cmd.Parameters.AddWithValue("@HardwareVersion2", App.Settings.Data.HardwareVersion[1]);
                cmd.Parameters.AddWithValue("@FirmwareVersion1", App.Settings.Data.FirmwareVersion[0]);
                cmd.Parameters.AddWithValue("@FirmwareVersion2", App.Settings.Data.FirmwareVersion[1]);
                // The scalar is cast straight to int, so the count procedure must return an int.
                int NofBulletins = (int)cmd.ExecuteScalar();
                if (NofBulletins == 0)
                    return 0;

                App.Bulletins = new App.Bulletin[NofBulletins];
                // Sends the same nine parameters as the count call, so the list is filtered
                // exactly like the count. Otherwise the rows would not fit the array just sized.
                cmd = new SqlCommand(SP_GetBulletins, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@Apps", App.FennoVanApp);
                cmd.Parameters.AddWithValue("@Publish", true);
                cmd.Parameters.AddWithValue("@EmailAddress", App.Settings.Data.EmailAddress);
                cmd.Parameters.AddWithValue("@SoftwareVersion1", App.Settings.Data.SoftwareVersion[0]);
                cmd.Parameters.AddWithValue("@SoftwareVersion2", App.Settings.Data.SoftwareVersion[1]);
                cmd.Parameters.AddWithValue("@HardwareVersion1", App.Settings.Data.HardwareVersion[0]);
                cmd.Parameters.AddWithValue("@HardwareVersion2", App.Settings.Data.HardwareVersion[1]);
                cmd.Parameters.AddWithValue("@FirmwareVersion1", App.Settings.Data.FirmwareVersion[0]);
                cmd.Parameters.AddWithValue("@FirmwareVersion2", App.Settings.Data.FirmwareVersion[1]);
                DBReader = cmd.ExecuteReader();
                int i = 0;
                while (DBReader.Read())
                {
                    // The column order is fixed: a smallint number, a bit, then title and text. A
                    // column of another type or a NULL throws, and the method then returns 0 even
                    // though the array has already been replaced.
                    App.Bulletins[i] = new App.Bulletin();
                    App.Bulletins[i].Number = DBReader.GetInt16(0);
                    App.Bulletins[i].NewUser = DBReader.GetBoolean(1);
                    App.Bulletins[i].Title = DBReader.GetString(2);
                    App.Bulletins[i].Text = DBReader.GetString(3);
                    i += 1;
                }
                DBReader.Close();
                cmd.Dispose();
                DBConnection.Close();

                return NofBulletins;
            }
            catch (Exception Exp)
            {
                // CloseReader accepts a null or broken reader, so this cleanup cannot throw before
                // the connection is closed and the error is logged.
                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database GetBulletins", Exp, true, true, false, false, "");
                return 0;
            }
        }
        /// <summary>
        /// Stores the given bulletin number against the email address in settings. When offline or
        /// on failure nothing is stored, and the caller is not told.
        /// </summary>
        public void UpdateLastBulletin(int LastBulletin)
        {
            SqlConnection? DBConnection = null;
            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return;

                SqlCommand cmd = new SqlCommand(SP_UpdateLastBulletin, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@EmailAddress", App.Settings.Data.EmailAddress);
                cmd.Parameters.AddWithValue("@LastBulletin", LastBulletin);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DBConnection.Close();
            }
            catch (Exception Exp)
            {
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database UpdateLastBulletin", Exp, true, true, false, false, "");
            }
        }

        /// <summary>
        /// Fills DealerSearch.DealerNames with the dealer names for this app and returns true. The
        /// array is sized by the count procedure before the names are read, so the list procedure
        /// must not return more rows than that count. It returns false when offline or on failure.
        /// </summary>
        public bool GetDealers()
        {
            SqlConnection DBConnection = null;
            SqlCommand cmd;
            SqlDataReader DBReader = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                cmd = new SqlCommand(SP_GetNofDealers, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                // The app value is sent as a tinyint, so it must lie between 0 and 255.
                cmd.Parameters.Add("@Application", SqlDbType.TinyInt).Value = (int)App.FennoVanApp;
                DealerSearch.DealerNames = new string[(int)cmd.ExecuteScalar()];

                cmd = new SqlCommand(SP_GetDealers, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@Application", SqlDbType.TinyInt).Value = (int)App.FennoVanApp;
                DBReader = cmd.ExecuteReader();
                int i = 0;
                while (DBReader.Read())
                {
                    DealerSearch.DealerNames[i] = DBReader.GetString(0);
                    i += 1;
                }
                DBReader.Close();

                cmd.Dispose();
                DBConnection.Close();

                return true;
            }
            catch (Exception Exp)
            {
                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database GetDealers", Exp, true, true, false, false, "");
                return false;
            }
        }

        /// <summary>
        /// Copies up to five mail server entries from the server into the existing Email.Servers
        /// entries, and sets Email.NofServers to the number read. Email.Initialize runs first when
        /// Servers is null, because the loop writes fields of existing entries rather than creating
        /// them. A failure sets Servers back to null, so the next call initializes it again.
        /// </summary>
        public bool GetEmailServers()
        {
            SqlConnection DBConnection = null;
            SqlCommand cmd;
            SqlDataReader DBReader = null;

            try
            {
                if (Email.Servers == null)
                {
                    Email.Initialize();
                }
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                cmd = new SqlCommand(SP_GetEmailServers, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                DBReader = cmd.ExecuteReader();
                int i = 0;
                while (DBReader.Read())
                {
                    Email.Servers[i].Host = DBReader.GetString(0);
                    Email.Servers[i].Port = DBReader.GetInt32(1);
                    Email.Servers[i].User = DBReader.GetString(2);
                    Email.Servers[i].Password = DBReader.GetString(3);
                    Email.Servers[i].Socket = DBReader.GetByte(4);
                    Email.Servers[i].NoReplyAddress = DBReader.GetString(5);
                    Email.Servers[i].SupportAddress = DBReader.GetString(6);
                    i++;
                    // Stops after the fifth row and ignores the rest. For example, seven rows on
                    // the server leave NofServers at 5.
                    if (i == 5)
                        break;
                }
                // Set only after the loop, so a failure part-way never leaves a count that
                // includes half-read entries.
                Email.NofServers = i;
                DBReader.Close();

                cmd.Dispose();
                DBConnection.Close();

                return true;
            }
            catch (Exception Exp)
            {
                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                Email.Servers = null;
                EventLog.LogMessage("Database GetEmailServers", Exp, true, true, false, false, "");
                return false;
            }
        }
        /// <summary>
        /// Reads one row of nine byte columns. The first three go into Adapter.DBHWVersion, the
        /// next three into Adapter.DBFWVersion and the last three into App.DBAppVersion. With no
        /// row the arrays keep their old values and the method still returns true; only a missing
        /// connection or an error returns false.
        /// </summary>
        public bool GetCurrentVersions()
        {
            SqlConnection DBConnection = null;
            SqlDataReader DBReader = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                var cmd = new SqlCommand(SP_GetCurrentVersions, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                // App.Platform is sent as a tinyint, like the app value elsewhere.
                cmd.Parameters.Add("@Platform", SqlDbType.TinyInt).Value = App.Platform;
                DBReader = cmd.ExecuteReader();
                if (DBReader.HasRows)
                {
                    DBReader.Read();
                    Adapter.DBHWVersion[0] = DBReader.GetByte(0);
                    Adapter.DBHWVersion[1] = DBReader.GetByte(1);
                    Adapter.DBHWVersion[2] = DBReader.GetByte(2);
                    Adapter.DBFWVersion[0] = DBReader.GetByte(3);
                    Adapter.DBFWVersion[1] = DBReader.GetByte(4);
                    Adapter.DBFWVersion[2] = DBReader.GetByte(5);
                    App.DBAppVersion[0] = DBReader.GetByte(6);
                    App.DBAppVersion[1] = DBReader.GetByte(7);
                    App.DBAppVersion[2] = DBReader.GetByte(8);
                }
                DBReader.Close();

                cmd.Dispose();
                DBConnection.Close();

                return true;
            }
            catch (Exception Exp)
            {
                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database GetCurrentVersions", Exp, true, true, false, false, "");
                return false;
            }
        }
        /// <summary>
        /// Writes each returned row over Adapter.DBHWVersion, so with several rows the last one
        /// read is what remains. With no rows the old value stays and true is still returned.
        /// </summary>
        public bool GetHardwareVersions()
        {
            SqlConnection DBConnection = null;
            SqlCommand cmd;
            SqlDataReader DBReader = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                cmd = new SqlCommand(SP_GetHardwareVersions, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@Platform", SqlDbType.TinyInt).Value = App.Platform;
                DBReader = cmd.ExecuteReader();
                while (DBReader.Read())
                {
                    Adapter.DBHWVersion[0] = DBReader.GetByte(0);
                    Adapter.DBHWVersion[1] = DBReader.GetByte(1);
                    Adapter.DBHWVersion[2] = DBReader.GetByte(2);
                }
                DBReader.Close();

                cmd.Dispose();
                DBConnection.Close();

                return true;
            }
            catch (Exception Exp)
            {
                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database GetHardwareVersions", Exp, true, true, false, false, "");
                return false;
            }
        }
        /// <summary>
        /// Sends the app, platform, device, user, order and adapter details to the registration
        /// procedure, and turns the procedure's integer return code into an AdapterRegistration. It
        /// answers AdapterRegistration.NA when offline or on failure. The cast does not check that
        /// the code is a defined member of the enum.
        /// </summary>
        public AdapterRegistration RegisterUser()
        {
            SqlConnection? DBConnection = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return AdapterRegistration.NA;

                var cmd = new SqlCommand(SP_RegisterUserAdapter, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                // A ReturnValue parameter receives the procedure's RETURN value. It is only filled
                // once ExecuteNonQuery has completed, which is why it is read after that call.
                SqlParameter pReturnValue = cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
                pReturnValue.Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.AddWithValue("@Application", (int)App.FennoVanApp);
                cmd.Parameters.AddWithValue("@Platform", (int)App.Platform);
                cmd.Parameters.AddWithValue("@AppVersion1", App.Settings.Data.SoftwareVersion[0]);
                cmd.Parameters.AddWithValue("@AppVersion2", App.Settings.Data.SoftwareVersion[1]);
                cmd.Parameters.AddWithValue("@AppVersion3", App.Settings.Data.SoftwareVersion[2]);
                cmd.Parameters.AddWithValue("@DeviceMake", App.Settings.Data.DeviceMake);
                cmd.Parameters.AddWithValue("@DeviceModel", App.Settings.Data.DeviceModel);
                cmd.Parameters.AddWithValue("@DeviceVersion", App.Settings.Data.DeviceVersion);
                cmd.Parameters.AddWithValue("@DeviceName", App.Settings.Data.DeviceName);
                cmd.Parameters.AddWithValue("@DeviceSerialNo", App.Settings.Data.DeviceSerialNo);
                cmd.Parameters.AddWithValue("@EmailAddress", App.Settings.Data.EmailAddress);
                cmd.Parameters.AddWithValue("@LastEmailAddress", App.Settings.Data.LastEmailAddress);
                cmd.Parameters.AddWithValue("@StoreEmailAddress", App.Settings.Data.StoreEmailAddress);
                cmd.Parameters.AddWithValue("@AmazonOrderId", App.Settings.Data.AmazonOrderId);
                // The adapter address stored in settings is sent as the adapter serial number.
                cmd.Parameters.AddWithValue("@AdapterSerialNo", App.Settings.Data.AdapterAddress);
                cmd.Parameters.AddWithValue("@FirmwareVersion1", App.Settings.Data.FirmwareVersion[0]);
                cmd.Parameters.AddWithValue("@FirmwareVersion2", App.Settings.Data.FirmwareVersion[1]);
                cmd.Parameters.AddWithValue("@FirmwareVersion3", App.Settings.Data.FirmwareVersion[2]);
                cmd.Parameters.AddWithValue("@HardwareVersion1", App.Settings.Data.HardwareVersion[0]);
                cmd.Parameters.AddWithValue("@HardwareVersion2", App.Settings.Data.HardwareVersion[1]);
                cmd.Parameters.AddWithValue("@HardwareVersion3", App.Settings.Data.HardwareVersion[2]);
                // The J1939 setting is sent under the parameter name @IgnoreCAN.
                cmd.Parameters.AddWithValue("@IgnoreCAN", App.Settings.Data.IgnoreJ1939);
                cmd.Parameters.AddWithValue("@IgnoreJ1708", App.Settings.Data.IgnoreJ1708);
                cmd.ExecuteNonQuery();
                int RC = (int)pReturnValue.Value;

                cmd.Dispose();
                DBConnection.Close();

                return (AdapterRegistration)RC;
            }
            catch (Exception Exp)
            {
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database RegisterUser", Exp, true, true, false, false, "");
                return AdapterRegistration.NA;
            }
        }
        /// <summary>
        /// Asks the server whether an adapter is registered for the stored store email, the order
        /// id and an email address. The address defaults to the one in settings when none is
        /// passed. When there is no connection or the call fails, it returns the cached
        /// Adapter.IsRegistered instead of false, so an unreachable server does not change the
        /// answer.
        /// </summary>
        public bool IsAdapterRegistered(string EmailAddress = "")
        {
            SqlConnection? DBConnection = null;

            try
            {
                if (EmailAddress == "")
                    EmailAddress = App.Settings.Data.EmailAddress;

                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return Adapter.IsRegistered;

                var cmd = new SqlCommand(SP_IsRegisteredAdapter, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@StoreEmail", App.Settings.Data.StoreEmailAddress);
                cmd.Parameters.AddWithValue("@AmazonOrder", App.Settings.Data.AmazonOrderId);
                cmd.Parameters.AddWithValue("@EmailAddress", EmailAddress);
                // The scalar is cast to int, so the procedure must return an int. Any positive
                // count, for example 2, counts as registered; 0 counts as not registered.
                var RC = ((int)cmd.ExecuteScalar()) > 0;

                cmd.Dispose();
                DBConnection.Close();

                return RC;
            }
            catch (Exception Exp)
            {
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database IsAdapterRegistered", Exp, Helper.GetMethodTrace(""));
                return Adapter.IsRegistered;
            }
        }
        /// <summary>
        /// Returns true when the procedure's return value for App.UserEmailAddress is positive.
        /// Note that this is a different source from the settings address used elsewhere. When
        /// offline or on failure it returns false, the same answer as "no reset".
        /// </summary>
        public bool IsResetSecurity()
        {
            SqlConnection DBConnection = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                var cmd = new SqlCommand(SP_IsResetSecurity, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                SqlParameter pReturnValue = cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
                pReturnValue.Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.Add("@EmailAddress", SqlDbType.NVarChar).Value = App.UserEmailAddress;
                cmd.ExecuteNonQuery();
                bool RC = ((int)pReturnValue.Value) > 0;

                cmd.Dispose();
                DBConnection.Close();

                return RC;
            }
            catch (Exception Exp)
            {
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database IsResetSecurity", Exp, true, true, false, false, "");
                return false;
            }
        }

        /// <summary>
        /// Uploads the current App.VehicleDash in two stages. First it writes the dash row: the XML
        /// as bytes, a screenshot, and the device and orientation it was made on. Then it makes one
        /// call per attached image, under the same DashId. A failure part-way leaves whatever was
        /// already written on the server and returns false.
        /// </summary>
        public bool AddDash(string DashXml, byte[] Screenshot, string ScreenshotExt, ArrayList DashImages)
        {
            SqlConnection DBConnection = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                var cmd = new SqlCommand(SP_AddDash, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@Id", App.VehicleDash.Data.DashId);
                cmd.Parameters.AddWithValue("@Name", App.VehicleDash.Data.DashName);
                cmd.Parameters.AddWithValue("@EmailAddress", App.UserEmailAddress);
                // Orientation is sent twice, as complementary bits derived from the single
                // IsLandscape flag.
                cmd.Parameters.AddWithValue("@IsPortrait", !App.IsLandscape);
                cmd.Parameters.AddWithValue("@IsLandscape", App.IsLandscape);
                cmd.Parameters.AddWithValue("@DeviceType", App.DeviceHelper.Type.ToString());
                cmd.Parameters.AddWithValue("@DeviceMake", App.DeviceHelper.Make);
                cmd.Parameters.AddWithValue("@DeviceModel", App.DeviceHelper.Model);
                cmd.Parameters.AddWithValue("@Version", App.VehicleDash.Data.Version);
                cmd.Parameters.AddWithValue("@Notes", App.VehicleDash.Data.Notes);
                // The XML is stored as its UTF-8 bytes. ASCII characters take one byte each, while
                // other characters take two to four.
                cmd.Parameters.AddWithValue("@Dash", System.Text.Encoding.UTF8.GetBytes(DashXml));
                cmd.Parameters.AddWithValue("@Screenshot", Screenshot);
                cmd.Parameters.AddWithValue("@ScreenshotExt", ScreenshotExt);
                cmd.ExecuteNonQuery();

                cmd = new SqlCommand(SP_AddDashImage, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                // A null list sends no image calls, and entries whose Image is null are skipped.
                // One command is reused, and its parameters are cleared before each image so
                // values never pile up from the previous one.
                if (DashImages is not null)
                {
                    foreach (DashImageClass Image in DashImages)
                    {
                        if (Image.Image is not null)
                        {
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@Id", App.VehicleDash.Data.DashId);
                            cmd.Parameters.AddWithValue("@FileName", Image.FileName);
                            cmd.Parameters.AddWithValue("@Image", Image.Image);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }

                cmd.Dispose();
                DBConnection.Close();

                return true;
            }
            catch (Exception Exp)
            {
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database AddDash", Exp, true, true, false, false, "");
                return false;
            }
        }

        /// <summary>
        /// Counts the shared dashes for the current screen orientation. A result of 0 means there
        /// are none, the database is offline, or the query failed.
        /// </summary>
        public int GetNofDashes()
        {
            SqlConnection DBConnection = null;
            SqlDataReader DBReader = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return 0;

                IsDownloading = true;
                var cmd = new SqlCommand(SP_GetNofDashes, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@IsLandscape", SqlDbType.Bit).Value = App.IsLandscape;

                // The scalar is cast to int, so the count procedure must return an int.
                int NofDashes = (int)cmd.ExecuteScalar();
                cmd.Dispose();
                DBConnection.Close();

                return NofDashes;
            }
            catch (Exception Exp)
            {
                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database GetNofDashes", Exp, true, true, true, false, "");
                return 0;
            }
        }
        /// <summary>
        /// Downloads one page of dash summaries, rows Start to End inclusive, for the current
        /// orientation. It has three outcomes: null when offline or on error, an empty array when
        /// CancelDownload stopped the read, and otherwise the filled array. Only the error path
        /// awaits anything, to show an alert before logging.
        /// </summary>
        public async Task<DashesClass[]?> GetDashes(int Start, int End)
        {
            SqlConnection? DBConnection = null;
            SqlCommand cmd;
            SqlDataReader DBReader = null;

            int DashCount = 0;
            // Sized before the query; for example, Start 21 and End 40 give 20 slots. The
            // procedure must return no more rows than the range asks for, and slots after the last
            // returned row stay null.
            DashesClass[] Dashes = new DashesClass[End - Start + 1];

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return null;

                IsDownloading = true;
                cmd = new SqlCommand(SP_GetDashes, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@IsLandscape", App.IsLandscape);
                cmd.Parameters.AddWithValue("@Start", Start);
                cmd.Parameters.AddWithValue("@End", End);
                DBReader = cmd.ExecuteReader();
                while (DBReader.Read())
                {
                    // Checked before each row, so a cancel takes effect at the next row, never in
                    // the middle of one.
                    if (CancelDownload == true)
                        break;

                    Dashes[DashCount] = new DashesClass();
                    Dashes[DashCount].Id = DBReader.GetGuid(0);
                    Dashes[DashCount].Name = DBReader.GetString(1);
                    Dashes[DashCount].EmailAddress = DBReader.GetString(2);
                    Dashes[DashCount].IsLandscape = DBReader.GetBoolean(3);
                    Dashes[DashCount].DeviceType = DBReader.GetString(4);
                    Dashes[DashCount].DeviceMake = DBReader.GetString(5);
                    Dashes[DashCount].DeviceModel = DBReader.GetString(6);
                    Dashes[DashCount].Version = DBReader.GetString(7);
                    Dashes[DashCount].Notes = DBReader.GetString(8);
                    // Calling GetBytes with a null buffer returns the column's total length. That
                    // length sizes the array, and the second call copies the bytes in. For
                    // example, a 48,000-byte screenshot gets a 48,000-byte array.
                    int Size = (int)DBReader.GetBytes(9, 0, null, 0, 0);
                    Dashes[DashCount].Screenshot = new byte[Size];
                    DBReader.GetBytes(9, 0, Dashes[DashCount].Screenshot, 0, Size);
                    DashCount += 1;
                }
                IsDownloading = false;
                DBReader.Close();

                cmd.Dispose();
                DBConnection.Close();

                // A cancelled download throws away the rows already read. It clears the flag so
                // the next download does not start already cancelled.
                if (CancelDownload)
                {
                    CancelDownload = false;
                    return [];
                }
                else
                    return Dashes;
            }
            catch (Exception Exp)
            {
                IsDownloading = false;
                CancelDownload = false;

                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                bool NoMethodTrace = true;
                bool NoInnerException = true;

                var message = Helper.GetInnerException(Exp);
                // A timeout or a memory failure gets its own user message and a shorter log entry.
                // Any other error shows the general database error and is logged in full.
                if (message.Contains("Timeout"))
                    await App.Alert.ShowAlert(Language.Base.Dash_Customize_Download, Language.Base.Dash_Download_TimeoutError + Language.Base.Dash_Download_DashCountError, 0, 0, false, "", false);
                else if (Exp is OutOfMemoryException || message.Contains("Memory"))
                    await App.DashDownloadOutOfMemory();
                else
                {
                    NoMethodTrace = false;
                    NoInnerException = false;
                    await App.Alert.ShowAlert(Language.Base.Dash_Customize_Download, Language.Base.Dash_DownLoad_DBError, 0, 0, false, "", false);
                }

                EventLog.LogMessage("Database GetDashes", Exp, true, NoInnerException, NoMethodTrace, true, "");
                return null;
            }
        }

        /// <summary>
        /// Fetches one dash's stored bytes by Id into Dash. When the Id is not found, Dash keeps
        /// what was passed in and the method still returns true, so callers must check the bytes
        /// rather than the result. IncrementDownloads is sent as false for one fixed address in
        /// settings and as true for everyone else.
        /// </summary>
        public bool GetDash(Guid DashId, ref byte[] Dash)
        {
            SqlConnection DBConnection = null;
            SqlDataReader DBReader = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                bool IncrementDownloads = false;
                if (App.Settings.Data.EmailAddress != "dash.owner@example.com")
                    IncrementDownloads = true;

                var cmd = new SqlCommand(SP_GetDash, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@Id", DashId);
                cmd.Parameters.AddWithValue("@IncrementDownloads", IncrementDownloads);
                DBReader = cmd.ExecuteReader();
                if (DBReader.HasRows)
                {
                    DBReader.Read();
                    Dash = DBReader.GetSqlBytes(0).Buffer;
                }
                DBReader.Close();

                cmd.Dispose();
                DBConnection.Close();

                return true;
            }
            catch (Exception Exp)
            {
                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database GetDash", Exp, true, true, false, false, "");
                return false;
            }
        }
        /// <summary>
        /// Loads all images of a dash by Id. DashImages is set to an empty array first, so callers
        /// get a non-null array even when offline or on failure. On success it is replaced by an
        /// array sized by the count procedure and filled by the list procedure, whose rows must not
        /// outnumber that count.
        /// </summary>
        public bool GetDashImages(Guid DashId, ref DashImageClass[]? DashImages)
        {
            SqlConnection DBConnection = null;
            SqlCommand cmd;
            SqlDataReader DBReader = null;
            int NofImages;
            int i = 0;

            DashImages = new DashImageClass[0];

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                cmd = new SqlCommand(SP_GetNofDashImages, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = DashId;
                NofImages = (int)cmd.ExecuteScalar();

                DashImages = new DashImageClass[NofImages];
                cmd = new SqlCommand(SP_GetDashImages, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = DashId;
                DBReader = cmd.ExecuteReader();
                while (DBReader.Read())
                {
                    DashImages[i] = new DashImageClass();
                    DashImages[i].FileName = DBReader.GetString(0);
                    // Uses the same two-step read as the screenshots in GetDashes: first the
                    // length, then the copy into an array of that size.
                    var Size = (int)DBReader.GetBytes(1, 0, null, 0, 0);
                    DashImages[i].Image = new byte[Size];
                    DBReader.GetBytes(1, 0, DashImages[i].Image, 0, Size);
                    i += 1;
                }
                DBReader.Close();

                cmd.Dispose();
                DBConnection.Close();

                return true;
            }
            catch (Exception Exp)
            {
                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database GetDashImages", Exp, true, true, false, false, "");
                return false;
            }
        }

        /// <summary>
        /// Fetches one dash's screenshot by Id. As in GetDash, a missing Id leaves Screenshot
        /// untouched and still returns true.
        /// </summary>
        public bool GetDashScreenshot(Guid DashId, ref byte[] Screenshot)
        {
            SqlConnection DBConnection = null;
            SqlDataReader DBReader = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                var cmd = new SqlCommand(SP_GetDashScreenshot, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = DashId;
                DBReader = cmd.ExecuteReader();
                if (DBReader.HasRows)
                {
                    DBReader.Read();
                    Screenshot = DBReader.GetSqlBytes(0).Buffer;
                }
                DBReader.Close();

                cmd.Dispose();
                DBConnection.Close();

                return true;
            }
            catch (Exception Exp)
            {
                CloseReader(DBReader);
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database GetDashScreenshot", Exp, true, true, false, false, "");
                return false;
            }
        }
        /// <summary>
        /// Sends a new version text and new dash bytes for an Id. Dash is passed by reference but
        /// only read. The method returns true once the procedure runs without error, whether or not
        /// a row matched.
        /// </summary>
        public bool UpdateDash(Guid DashId, string Version, ref byte[] Dash)
        {
            SqlConnection DBConnection = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                var cmd = new SqlCommand(SP_UpdateDash, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@Id", DashId);
                cmd.Parameters.AddWithValue("@Version", Version);
                cmd.Parameters.AddWithValue("@Dash", Dash);
                cmd.ExecuteNonQuery();

                cmd.Dispose();
                DBConnection.Close();

                return true;
            }
            catch (Exception Exp)
            {
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database UpdateDash", Exp, true, true, false, false, "");
                return false;
            }
        }
        /// <summary>
        /// Deletes a dash by Id and reports the procedure's return value. A positive value gives
        /// true; zero or a negative value gives false, and so do a missing connection and any
        /// failure.
        /// </summary>
        public bool RemoveDash(Guid DashId)
        {
            SqlConnection DBConnection = null;

            try
            {
                DBConnection = OpenDatabase();
                if (DBConnection == null)
                    return false;

                var cmd = new SqlCommand(SP_DeleteDash, DBConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                SqlParameter pReturnValue = cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
                pReturnValue.Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.AddWithValue("@Id", DashId);
                cmd.ExecuteNonQuery();
                bool RC = ((int)pReturnValue.Value) > 0;

                cmd.Dispose();
                DBConnection.Close();

                return RC;
            }
            catch (Exception Exp)
            {
                if (DBConnection != null)
                    DBConnection.Close();

                EventLog.LogMessage("Database RemoveDash", Exp, true, true, false, false, "");
                return false;
            }
        }

        /// <summary>
        /// Closes the reader if there is one and swallows any error. This lets the catch blocks
        /// clean up without a second exception skipping the connection close and the log entry.
        /// </summary>
        private void CloseReader(SqlDataReader DBReader)
        {
            try
            {
                if (DBReader != null)
                    DBReader.Close();
            }
            catch
            { }
        }

        /// <summary>
        /// One summary row from GetDashes. The strings default to empty and Screenshot to an empty
        /// array, so a new instance holds no nulls until fields are assigned.
        /// </summary>
        public class DashesClass
        {
            public Guid Id;
            public string Name = "";
            public string EmailAddress = "";
            public bool IsLandscape;
            public string DeviceType = "";
            public string DeviceMake = "";
            public string DeviceModel = "";
            public string Version = "";
            public string Notes = "";
            public byte[] Screenshot = new byte[0];
        }
        /// <summary>
        /// A file name with its image bytes. AddDash uploads these and skips any whose Image is
        /// null; GetDashImages creates them from the rows it downloads.
        /// </summary>
        public class DashImageClass
        {
            public string FileName = "";
            public byte[] Image = new byte[0];
        }
    }
}
