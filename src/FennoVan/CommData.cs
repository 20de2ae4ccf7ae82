/*
 * Runs the app side of the adapter link: it connects and authenticates over the Bluetooth
 * transport held in Comm, decodes the frames the adapter sends, and builds the command frames sent
 * back. A connection goes ConnectAdapter → ConnectAdapterUI → ConnectUI → StartAuthentication.
 * From then on, incoming frames reach CheckPid either through the RetrieveAdapterData polling loop
 * or through RetrievedAdapterData, and its Heartbeat, AppVersion and Authenticate cases carry the
 * handshake on to RetrieveData. Decoded J1939, J1708 and OBD2 values go into the static J1939,
 * J1708 and OBD2 stores, and multi-packet J1939 transfers are rebuilt in the BAM and RTS buffers
 * first. Every outgoing command is framed by SendData, and SendSyncPids sends queued commands one
 * at a time, waiting with retries for a reply whose first byte equals SyncPid. State changes go
 * through SetState to Adapter.Connection, and the methods coordinate mostly through shared App,
 * Adapter and settings flags.
 */
namespace FennoVan;
#nullable disable

public class CommData
{
	public CommBase Comm;

	/// <summary>
	/// VariableDataInitialized is cleared by ConnectUI and set after GetAdapterVariables3 has
	/// pushed the app's settings once, so on pre-4.0 firmware SendAdapterVariables3 runs only for
	/// the first variables reply of a connection.
	/// </summary>
	public bool IsCheckingBLE, AdapterNameRetrieved, PasswordRetrieved, VariableDataInitialized, J1708VariableDataRetrieved;
	/// <summary>
	/// Set by CheckPid and the parsers it calls when a frame changed a displayed value; CheckPid's
	/// finally block refreshes the GUI only when this is true. CheckPid resets it to false at its
	/// start.
	/// </summary>
	private bool DataRetrieved;
	/// <summary>
	/// Cancels the background RetrieveAdapterData loop. It is null until the first
	/// StartRetrievingData, and a new source replaces it on each start.
	/// </summary>
	private CancellationTokenSource RetrievingDataToken;

	/// <summary>
	/// Number of resends of the sync command now waiting for a reply; ResetSyncPid sets it back to
	/// zero before each new command is taken from the queue.
	/// </summary>
	private int SyncRetries;
	/// <summary>
	/// UtcNow ticks taken when the current sync command was last sent; SendSyncPids passes it to
	/// Helper.TimeDiff to compare against MaxSyncWaitTime.
	/// </summary>
	private long SyncPidWaitTime;
	/// <summary>
	/// SyncPidRetrieved is set by IsAdapterDataValid when a reply starts with SyncPid.
	/// SyncPidsCancelled makes a running SendSyncPids return true. IsWaitingForConnection covers
	/// the span from StartAuthentication to RetrieveData, during which a connection timeout stops
	/// retrieval. IsRetrievingData keeps AdapterIsAuthenticated from starting RetrieveData twice.
	/// </summary>
	private bool SyncPidRetrieved, SyncPidsCancelled, IsWaitingForConnection, IsRetrievingData;
	/// <summary>
	/// With three retries, an unanswered sync command is sent four times in all: the first send
	/// plus three resends, each given MaxSyncWaitTime. The fourth timeout then ends SendSyncPids
	/// with false.
	/// </summary>
	private const int
		MaxSyncRetries = 3,
		MaxSyncWaitTime = 2000;     // ms
	/// <summary>
	/// True while ConnectAdapterUI loops over attempts. StopConnection clears it, and
	/// RecycleBluetooth checks it after toggling Bluetooth so that a stop during the toggle ends
	/// the attempt.
	/// </summary>
	public bool
		IsConnecting;

	/// <summary>
	/// One-based attempt counter for ConnectAdapterUI; zero means no connect is in progress.
	/// StopConnection and a successful connect both set it back to zero.
	/// </summary>
	public int ConnectAttempts;
	public const int
		ConnectionFailWaitTime = 0; // ms

	/// <summary>
	/// IsHeartbeat lets only the first heartbeat of a connection start the version exchange.
	/// IsTPMSAlerted limits the TPMS mismatch alert to once per connection. IsClearingAdapterData
	/// stops ClearAdapterData from re-entering. HasAdapterData records that a request was sent
	/// since the last clear, so ClearData is only sent when something is registered.
	/// </summary>
	private bool
		IsHeartbeat, IsTPMSAlerted, IsClearingAdapterData,
		HasAdapterData;

	public bool
		IsWritingData;

	/// <summary>
	/// Counts adapter notifications containing "Low Memory"; GetMessages counts these instead of
	/// logging them.
	/// </summary>
	public int
		J1708LowMemory;

	/// <summary>
	/// IsResettingFaults tells CheckJ1708FaultReset whether to re-issue a reset or a clear.
	/// IsJ1708Suspended holds the value last sent with SuspendJ1708. IsRemovingJ1708PID makes
	/// AddPID wait while RemoveJ1708PIDs walks the J1708 lists. IsStartSendingData keeps two
	/// StartSendingData calls from overlapping.
	/// </summary>
	private bool IsResettingFaults, IsJ1708Suspended, IsRemovingJ1708PID, IsStartSendingData;
	/// <summary>
	/// Loaded with ResettingFaultsCountMax when a J1708 reset or clear starts, and decremented on
	/// each timer re-issue. One reset or clear is therefore sent at most eleven times: the first
	/// send plus ten re-issues.
	/// </summary>
	private int ResettingFaultsCount;
	/// <summary>
	/// J1708FaultResetTimerInterval is also the default interval for on-request PGNs and PIDs given
	/// interval 0, and the interval of the second recording PID set.
	/// </summary>
	private const int
		ResettingFaultsCountMax = 10,
		J1708FaultResetTimerInterval = 1000; // ms
	/// <summary>
	/// Created in the constructor with CheckJ1708FaultReset as its callback. It is stopped before
	/// each new J1708 reset or clear and on Disconnect, and started only when faults were found.
	/// </summary>
	public Timer J1708FaultResetTimer;

	/// <summary>
	/// Counts failed SendData start/stop attempts within one StartSendingData call; reaching
	/// MaxStartSendingDataErrors ends in a reconnect.
	/// </summary>
	private long StartSendingDataErrors;
	private const int MaxStartSendingDataErrors = 10;

	public const string RecordingFileName = "ECMData.rec";
	/// <summary>
	/// When false and a recording file already exists, StartDataRecording appends to it instead of
	/// starting a new file.
	/// </summary>
	public bool IsNewRecording;
	/// <summary>
	/// One recorded frame is 12 bytes: source (1), PGN (2), 8 data bytes, data page (1). SendPGN
	/// also uses this value as the header length of its PGNData command.
	/// </summary>
	private const int RecordingDataSize = 12;
	/// <summary>
	/// Shared by recording, which opens it as an output stream, and playback, which opens it as an
	/// input stream; each start replaces whatever stream was held before.
	/// </summary>
	private Stream RecordingFile;
	private Timer RecordingPlaybackTimer;
	/// <summary>
	/// MinInterval as it was when recording started; StopDataRecording writes it back.
	/// </summary>
	private int CurrentMinInterval;
	public bool IsRecordingData, IsPlayingData;

	/// <summary>
	/// Last state given to SetState. It is compared there, so setting the same state twice does
	/// nothing the second time.
	/// </summary>
	public CommStates State;

    public bool IsBusAvailable
    {
        // True when the adapter last reported either bus as available; InitializeData clears both
        // flags.
        get { return (Adapter.IsCANAvailable || Adapter.IsJ1708Available); }
    }

	public bool AttemptingToConnect
	{
		// Example: with MaxConnectAttempts 3, counts 1, 2 and 3 are true, and the increment to 4
		// ends ConnectAdapterUI's loop. Zero, which means idle, is also false.
		get
		{
			if (ConnectAttempts <= 0) return(false);
			if (ConnectAttempts > App.Settings.Data.MaxConnectAttempts) return (false);
			return(true);
		}
	}

    public string RecordingPath
    {
        get { return(Helper.GetPath(App.AppPath, "Recordings")); }
    }

    public string RecordingFilePath
    {
        get { return(Helper.GetPath(RecordingPath, RecordingFileName)); }
    }

    /// <summary>
    /// Command byte of the sync command waiting for a reply, or PIDCommands.NA when none is
    /// waiting. IsAdapterDataValid compares the first byte of each incoming frame with it.
    /// </summary>
    public int SyncPid = (byte)PIDCommands.NA;
	/// <summary>
	/// Command payloads waiting for SendSyncPids, in order. Each access locks the queue, because
	/// QueueSyncPids, CancelSyncPids and the send loop can be called from different tasks.
	/// </summary>
	private Queue<byte[]> SyncPidQueue = new Queue<byte[]>();

	public string NotificationLocation = "";
	public string NotificationMessage = "";

	/// <summary>
	/// The first source seen sending after-treatment values; Global means none yet. Once it is set,
	/// SetSingleSourcePGN returns at once.
	/// </summary>
	private J1939.Sources AfterTreatmentSource = J1939.Sources.Global;
	/// <summary>
	/// Starts true; ConnectUI sets it false on each connect. CheckBuildDate writes and re-reads the
	/// build date only while it is true, and otherwise sends a notification.
	/// </summary>
	private bool CheckBuildDateOnce = true;

	/// <summary>
	/// Per-source reassembly buffers for broadcast (BAM) and connection-mode (RTS/CTS) transfers.
	/// ClearLocalData replaces both with empty instances, which drops any partial transfer.
	/// </summary>
	private BAMRTS BAM = new BAMRTS();
	private BAMRTS RTS = new BAMRTS();

	//*****************************************************************
	//
	// Comm Constructor
	//
	//*****************************************************************

	public CommData()
	{
		try
		{
			// The single-callback Timer constructor leaves the timer idle until Helper.StartTimer
			// is called from a J1708 reset or clear.
			J1708FaultResetTimer = new Timer(CheckJ1708FaultReset);
        }
		catch (Exception ex)
		{
            // The instance's RaiseSystemError wraps Comm.ClearDataQueues in an empty catch, so
            // Comm still being null here doesn't stop the error from being reported.
            _ = RaiseSystemError("CommData Constructor", ex, Helper.GetMethodTrace());
        }
    }

	//*****************************************************************
	//
	// Comm Functions
	//
	//*****************************************************************

	private void InitializeData()
	{
		// Puts the app-wide connection flags and this object's per-connection flags back to idle.
		// It is called before the first attempt in ConnectAdapterUI and near the end of
		// Disconnect.
		App.IsConnecting = false;
		App.IsConnected = false;
		App.IsDisconnecting = false;
		App.IsDisconnected = false;
		App.IsAuthenticated = false;
		App.IsDataRetrieved = false;
		App.IsResettingAdapter = false;
		App.IsFlashingFirmware = false;
		App.NotificationsCount = 0;

		Adapter.IsRebooting = false;
		IsConnecting = false;
		IsHeartbeat = false;
		IsWritingData = false;
		HasAdapterData = false;
		IsStartSendingData = false;
		IsWaitingForConnection = false;

        // Bus availability is cleared so IsBusAvailable stays false until the adapter reports CAN
        // or J1708 again through GetCANAvailable or GetJ1708Available.
        Adapter.IsCANAvailable = false;
        Adapter.IsJ1708Available = false;
    }

    //*****************************************************************
    // Connect Functions
    //*****************************************************************

    public async Task InitializeComm()
    {
        // The old transport is disposed with Internal true before a new one is built, so a single
        // transport object is held at a time. UseBT2 selects CommBT2; otherwise CommBLE is used.
        await DisposeComm(true);
        Comm = null;

		if (App.Settings.Data.UseBT2)
        {
            Comm = new CommBT2();
        }
        else
        {
            Comm = new CommBLE();
        }
    }

	public async Task<bool> ConnectAdapter()
	{
		App.IsConnectingAdapter = true;
		// The whole attempt loop runs on the main thread, and App.IsConnectingAdapter is true for
		// its duration.
		bool CommResult = await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () => { return (await ConnectAdapterUI()); });
		App.IsConnectingAdapter = false;
		return (CommResult);
	}

	private async Task<bool> ConnectAdapterUI()
	{
		if (App.IsEnding) return (false);

		// Flags and the optimization lists are reset before the first attempt, so state from an
		// earlier connection doesn't carry into this one.
		InitializeData();
		App.CommData.ClearJ1708PIDs();

		App.LostBluetooth = false;
		IsConnecting = true;
		App.IsDisconnected = false;
		App.IsConnectionStopped = false;
		App.IsConnectionTimedOut = false;
		App.IsDiscoveringTimedOut = false;

		// Attempts count from 1. The loop ends on success, after MaxConnectAttempts attempts, or
		// on one of the states checked below.
		ConnectAttempts = 1;
		while (AttemptingToConnect)
		{
			if (App.IsEnding)
			{
				IsConnecting = false;
				return (false);
			}

			EventLog.LogMessage("App is Connecting to the Adapter, Attempt=" + ConnectAttempts + "/" + App.Settings.Data.MaxConnectAttempts, false);
			if (await Connect())
			{
				IsConnecting = false;
				ConnectAttempts = 0;
				return (true);
			}

			// These outcomes stop further attempts at once. NoAdapter and AdapterTimedOut are not
			// in this list, so those failures are retried until the attempt limit is reached.
			if (App.IsUserDisconnecting ||
				App.IsConnectionStopped ||
				Comm.State == CommStates.NoBluetooth ||
				Comm.State == CommStates.BluetoothInUse ||
				Comm.State == CommStates.BluetoothNotOn ||
				Comm.State == CommStates.BluetoothNotAllowed ||
				Comm.State == CommStates.IncompatibleAdapter ||
				Comm.State == CommStates.InvalidAdapterVersion ||
				Comm.State == CommStates.NotAuthenticated ||
				Comm.State == CommStates.DifferentAdapter)
			{
				break;
			}

			ConnectAttempts++;
		}

		IsConnecting = false;
		App.IsConnectingAdapter = false;

		CommStates CommState;
		// Choosing the final state: transport and adapter failure states are reported as they are;
		// a user disconnect after connecting keeps the current state; a stopped connection reports
		// NA. Anything else, such as a handshake that never left Authenticating, is reported as
		// NotResponding.
		if (Comm.State == CommStates.NoAdapter ||
			Comm.State == CommStates.NoBluetooth ||
			Comm.State == CommStates.BluetoothInUse ||
			Comm.State == CommStates.BluetoothNotOn ||
			Comm.State == CommStates.BluetoothNotAllowed ||
			Comm.State == CommStates.AdapterTimedOut ||
			Comm.State == CommStates.IncompatibleAdapter ||
			Comm.State == CommStates.InvalidAdapterVersion ||
			Comm.State == CommStates.NotAuthenticated ||
			Comm.State == CommStates.DifferentAdapter)
		{
			CommState = Comm.State;
		}
		else if (App.IsConnected && App.IsUserDisconnecting)
		{
			CommState = Comm.State;
		}
		else if (App.IsConnectionStopped)
		{
			CommState = CommStates.NA;
		}
		else
		{
            CommState = CommStates.NotResponding;
        }

		// StopConnection runs first because the Disconnect inside it sets Disconnecting and then
		// Disconnected. The state chosen above is therefore the last one set.
		await StopConnection();
		await SetState(CommState);
		return (false);
	}

    public async Task<bool> Connect()
    {
		// Runs ConnectUI on the main thread and returns its result.
		return (await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () => { return (await ConnectUI()); }));
    }

	private async Task<bool> ConnectUI()
    {
        try
        {
            // No connect is started while the app is ending or a disconnect is in progress.
            if (App.IsEnding || App.IsUserDisconnecting || App.IsDisconnecting) return (false);

			Adapter.Initialize();
			IsTPMSAlerted = false;

			CheckBuildDateOnce = false;
			// App flags are set to a fresh connecting state, and the Was/HasBeen flags are
			// cleared, so a failure in this attempt can't look like a lost earlier connection.
			App.IsConnecting = true;
			App.IsConnected = false;
			App.WasConnected = false;
			App.HasBeenConnected = false;
            App.IsDataConnected = false;
            App.LostBluetooth = false;
			App.IsAuthenticated = false;
			App.WasAuthenticated = false;
			VariableDataInitialized = false;

			// With SyncPID false, ClearData is sent without waiting for its echo, and only if
			// App.IsConnected and requests were registered.
			await ClearAdapterData(false);

            // A transport of the wrong kind for the current setting is disposed, and with BT2 the
            // transport is disposed on every attempt.
            if ((App.Settings.Data.UseBLE && Comm is CommBT2) || (App.Settings.Data.UseBT2 && Comm is CommBLE))
            {
                await DisposeComm(true);
            }
            if (App.Settings.Data.UseBT2)
            {
                await DisposeComm(true);
			}

			// On the attempt number set in BluetoothRecycleAttempt, Bluetooth is toggled first,
			// and a failure there fails this attempt.
			if (await RecycleBluetooth() == false) return (false);
			// InitializeComm disposes once more and creates the transport that matches the
			// setting, so each attempt connects through a new transport object.
			await InitializeComm();
			App.IsConnected = await Comm.Connect();
			if (App.IsConnected == false) return (false);
            // The Bluetooth link is up; the result now depends on the adapter handshake that
            // StartAuthentication waits for.
            return (await StartAuthentication());
        }
        catch (Exception ex)
        {
            EventLog.LogMessage("CommData ConnectUI", ex);
            return (false);
        }
    }

	private async Task<bool> StartAuthentication()
	{
		// Authenticating is set first, because AdapterIsAuthenticated only proceeds from that
		// state. Retrieval is started so the adapter's replies, beginning with its Heartbeat,
		// reach CheckPid. The result is whatever Adapter.Connection.WaitForDataRetrieved returns.
		await SetState(CommStates.Authenticating);
		IsWaitingForConnection = true;
		await StartDataRetrieval();
		return (await Adapter.Connection.WaitForDataRetrieved());
	}

	private async Task CheckAuthentication()
	{
		// Reached from the AppVersion reply once the adapter accepts the app version. For a
		// secured adapter at a different address, AdapterNotAuthenticated returns true in both of
		// its branches, so no credentials are sent.
		if (App.IsAuthenticated) return;
		if (App.Settings.Data.SecureAdapter && Adapter.DeviceAddress != App.Settings.Data.AdapterAddress)
		{
			if (await AdapterNotAuthenticated()) return;
		}

		// Firmware 4.0 and later takes one Authenticate command holding all credentials. Older
		// firmware takes two commands, whose replies Authenticate1 and Authenticate2 CheckPid
		// handles separately.
		if (Adapter.IsFWVersion_4_0_Plus)
		{
			await SendSecurity(PIDCommands.Authenticate);
		}
		else
		{
			await SendSecurity1(PIDCommands.Authenticate1);
			await SendSecurity2(PIDCommands.Authenticate2);
		}
	}

	private async Task AdapterAuthenticated()
	{
		// Runs AdapterIsAuthenticated on the thread pool and awaits it, so the long RetrieveData
		// sequence runs off the thread that delivered the reply.
		await Task.Run(async () => { await AdapterIsAuthenticated(); return; });
	}

	private async Task AdapterIsAuthenticated()
	{
		//This routine can't be called more than once
		if (IsRetrievingData) return;
		// A reply that arrives in any other state is ignored, for example an authentication
		// success received after retrieval has already begun.
		if (State != CommStates.Authenticating) return;

		await SetState(CommStates.Authenticated);

		// IsRetrievingData stays true for the whole of RetrieveData, so a second success reply
		// arriving meanwhile returns at the first check.
		IsRetrievingData = true;
		await RetrieveData();
		IsRetrievingData = false;
	}

	private async Task RetrieveData()
	{
		await SetState(CommStates.RetrievingData);

		// Clears requests left on either side before new ones are registered; SyncPID false sends
		// ClearData without waiting for its echo.
		await ClearAdapterData(false, true);
		// From here the connection counts as authenticated. Reconnect returns early until
		// App.IsAuthenticated is true, so earlier failures are handled by the connect loop
		// instead.
		App.IsConnecting = false;
        App.WasConnected = true;
        IsWaitingForConnection = false;
        App.IsAuthenticated = true;
		App.WasAuthenticated = true;

		App.Vehicle.InitializeKeyState();
		await App.Vehicle.InitializeKeyOff();
		// Assembly testing skips the settings exchange. Firmware 4.0 and later reads the build
		// date and one variables block; older firmware reads each setting with its own command.
		if (App.Settings.Data.IsAssemblyTesting == false)
        {
            if (Adapter.IsFWVersion_4_0_Plus)
            {
				await SendGetBuildDate();
                await SendGetVariables4();
            }
            else
            {
                await SendGetVariables3();
            }

            // An adapter that reports itself as secured turns SecureAdapter on, so later
            // connections compare the adapter address in CheckAuthentication.
            if (!App.Settings.Data.SecureAdapter && Adapter.SecuredAdapter)
            {
                App.Settings.Data.SecureAdapter = true;
                App.Settings.IsUpdated = true;
            }
        }
		
        // Data stores are initialized only for buses in use.
        if (!J1939.IgnoreBus) J1939.Data.Initialize();
		if (!J1708.IgnoreBus) J1708.Data.Initialize();
		if (!OBD2.IgnoreBus) OBD2.Data.Initialize();
        // AppIsConnected is sent as a sync command and waits for its echo. SendSyncPids works
        // through the whole queue in order, so any sync commands still queued from the settings
        // exchange go first.
        if (await SendSyncPid(PIDCommands.AppIsConnected) == false)
        {
			// A failed exchange leads to a reconnect only when no timeout, user disconnect or
			// stopped connection already accounts for it.
			if (App.IsConnectionTimedOut == false)
			{
				if (App.IsUserDisconnecting == false)
				{
					if (App.IsConnectionStopped == false)
					{
						await DataRetrievalTimedOut();
					}
				}
			}
		}

        // If the state changed during the awaits above, for example to Reconnecting or
        // Disconnecting, RetrievedData is not announced.
        if (State != CommStates.RetrievingData) return;

		if (App.Settings.Data.KeepScreenOn) App.KeepScreenOn(true);

		//This needs to be set to allow the driver screen to appear.
		App.IsDataRetrieved = true;
		await SetState(CommStates.RetrievedData);
	}

	private async Task<bool> AdapterNotAuthenticated()
	{
        // When ResetSecurity was requested, the stored credentials are wiped and new security is
        // written instead of failing. It returns true in both branches, so callers treat the
        // authentication step as finished.
        if (App.Settings.Data.ResetSecurity)
        {
            await ResetSecurity();
        }
        else
        {
            await SetState(CommStates.NotAuthenticated);
        }

        return (true);
    }

    public async Task ResetSecurity()
    {
        // Every stored credential and both secure flags are cleared, and the settings are marked
        // for saving.
        App.Settings.Data.ResetSecurity = false;
        App.Settings.Data.ShowResetSecurity = false;
        App.Settings.Data.UserNamePassword = [];
        App.Settings.Data.SecureDevice = false;
        App.Settings.Data.SecureAdapter = false;
        App.Settings.IsUpdated = true;

        //Default as authenticated to allow Security to be set.
        App.IsAuthenticated = true;
        // Both secure flags are now off, so SendSecurity leaves the device id and address fields
        // empty when setting security on 4.0+ firmware.
        if (Adapter.IsFWVersion_4_0_Plus)
        {
            await SendSecurity(PIDCommands.SetSecurity);
        }
        else
        {
            // Older firmware takes the two halves as separate commands, with a short pause after
            // each.
            await SendSecurity1(PIDCommands.SetSecurity1);
            await Helper.SleepAsync(100);
            await SendSecurity2(PIDCommands.SetSecurity2);
            await Helper.SleepAsync(100);
        }
    }

    private async Task<bool> RecycleBluetooth()
	{
		// Bluetooth is toggled only on the attempt whose number equals BluetoothRecycleAttempt;
		// for example, with a setting of 2, the second attempt recycles Bluetooth before
		// connecting.
		if (ConnectAttempts == App.Settings.Data.BluetoothRecycleAttempt)
		{
			if (await Comm.EnableBluetooth(true) == false) return (false);
			//Make sure it wasn't stopped after above Bluetooth disable/enable.
			if (IsConnecting == false) return (false);
		}
		return (true);
	}

	public async Task StopConnection()
	{
		// IsConnecting is cleared first so that a RecycleBluetooth in progress sees the stop.
		// ConnectAttempts is zeroed last, after Disconnect, which leaves AttemptingToConnect
		// false.
		IsConnecting = false;
		await Comm.StopScanning();
        App.IsConnecting = false;
        App.IsConnectionStopped = true;
        DataRetrieved = false;
		await Disconnect();
		ConnectAttempts = 0;
	}

	//*****************************************************************
	//
	// Communications Functions
	//
	//*****************************************************************

	public async Task Reconnect(string Reason, Exception ex, string MethodTrace)
	{
		// Overload for callers that have an exception; the message is always logged.
		await Reconnect(Reason, ex, true, MethodTrace);
	}

	public async Task Reconnect(string Reason, bool IsLoggingMessage = true, string MethodTrace = "")
	{
		// Overload without an exception.
		await Reconnect(Reason, null, IsLoggingMessage, MethodTrace);
	}
	/// <summary>
	/// All three overloads end here.
	/// </summary>
	public async Task Reconnect(string Reason, Exception ex, bool IsLoggingMessage = true, string MethodTrace = "")

	{
		// No reconnect while the app is ending, the user is disconnecting, the adapter is being
		// reset or flashed, or before the first authentication. IsReconnecting makes a request
		// that arrives while one is running return at once.
		if (App.IsEnding || App.IsUserDisconnecting) return;
		if (App.IsResettingAdapter || App.IsFlashingFirmware) return;
		if (App.IsAuthenticated == false) return;

		if (App.IsReconnecting) return;

		App.IsReconnecting = true;
		if (IsLoggingMessage)
		{
			// An empty reason is not logged.
			if (Reason != "") EventLog.LogMessage("Attempting to reconnect the Adapter for the following reason.\r\n\r\n" + Reason, ex, true, true, false, true, MethodTrace);
		}
		// The teardown and new connect run on the main thread, and IsReconnecting stays set until
		// they return.
		await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () => { await ReconnectUI(); });
		App.IsReconnecting = false;
	}

	private async Task ReconnectUI()
	{
		// Reconnecting is set before Disconnect, so it is the state reported during teardown.
		// Disconnect also reads App.IsReconnecting when deciding whether to run DisconnectAdapter.
		await SetState(CommStates.Reconnecting);
		Comm.ClearDataQueues();
		await Disconnect();
		// The transport is disposed before Adapter.Connection.Connect begins a new connection.
		await DisposeComm(true);
		await Adapter.Connection.Connect();
	}

	private async Task StartDataRetrieval()
	{
		// Packet checking and sending start on the transport. The RetrieveAdapterData polling loop
		// is used only when QueueAdapterData is set; RetrievedAdapterData is the other way frames
		// reach CheckPid.
		App.IsDataRetrieved = false;
		await Comm.StartCheckingPackets();
		await Comm.StartSendingPackets();
		if (App.Settings.Data.QueueAdapterData) await StartRetrievingData();
	}

	private async Task StopDataRetrieval()
	{
		// Clearing IsWaitingForConnection first keeps IsAdapterDataValid from asking for another
		// reconnect while retrieval is stopping.
		IsWaitingForConnection = false;
		await Comm.StopCheckingPackets();
		await StopRetrievingData();
	}

	private async Task StartRetrievingData()
	{
		//Reset first, threads could be running when re-connecting.
		await StopRetrievingData();
		// A new token source is made for each start, and the loop task is started with its token,
		// so a source cancelled before the task begins keeps the task from running.
		RetrievingDataToken = null;
		RetrievingDataToken = new CancellationTokenSource();
		_ = Task.Run(async () => { await RetrieveAdapterData(); }, RetrievingDataToken.Token);
	}

	private async Task StopRetrievingData()
	{
		// A source that is already cancelled is left as it is. The 1 ms pause gives the loop a
		// chance to see the cancel before the caller goes on.
		if (RetrievingDataToken == null) return;
		if (RetrievingDataToken.Token.IsCancellationRequested == false)
		{
			RetrievingDataToken.Cancel();
			await Helper.SleepAsync(1);
		}
	}

	private async Task RetrieveAdapterData()
	{
		try
		{
			// Polls the transport's message queue about every millisecond while the token is live
			// and the adapter isn't busy. Each valid message goes to CheckPid without being
			// awaited, so replies are handled alongside the next poll.
			while (RetrievingDataToken != null && RetrievingDataToken.Token.IsCancellationRequested == false)
			{
				await Helper.SleepAsync(1);
				if (RetrievingDataToken.Token.IsCancellationRequested)
				{
					return;
				}
				if (Adapter.IsBusy == false)
				{
					// IsAdapterDataValid rejects an empty array and marks a pending sync reply
					// before CheckPid sees the frame.
					byte[] MessageData = await Comm.CheckMessageQueue();
					if (await IsAdapterDataValid(MessageData))
					{
						_ = CheckPid(MessageData);
					}
				}
			}
		}
		catch (TaskCanceledException) { }
		catch (Exception ex)
		{
			// Cancellation ends the loop quietly through the empty catch above; any other error
			// stops retrieval and is reported.
			string MethodTrace = Helper.GetMethodTrace();
			await StopDataRetrieval();
			await App.RaiseSystemError("CommData RetrieveAdapterData", ex, MethodTrace);
		}
	}

	private async Task DataRetrievalTimedOut()
	{
		// The timeout is ignored while the app is ending or the user is disconnecting.
		if (App.IsEnding || App.IsUserDisconnecting) return;
        await Reconnect("Adapter Data Retrieval Timeout");
    }

	public async Task RetrievedAdapterData(byte[] MessageData)
	{
		// Entry point for frames delivered directly; it uses the same validation and dispatch as
		// the polling loop.
		if (await IsAdapterDataValid(MessageData) == false) return;
		_ = CheckPid(MessageData);
	}

	private async Task<bool> IsAdapterDataValid(byte[] MessageData)
	{
		try
		{
			// Checks run in order: app ending, Bluetooth link down, Bluetooth off, handshake
			// timeout, then the frame itself. Each of the first four rejects the frame.
			if (App.IsEnding) return (false);
			if (App.IsBTConnected == false) return (false);
			if (await Comm.IsBluetoothOff(true)) return (false);
			// A timeout while still waiting for the handshake stops retrieval and asks for a
			// reconnect, and the frame is dropped.
			if (IsWaitingForConnection && App.IsConnectionTimedOut)
			{
				await StopDataRetrieval();
				await Reconnect("App Timeout while waiting for an Adapter connection.");
				return (false);
			}
			// Signal range is checked on every frame that gets this far.
			await App.CheckSignalOutOfRange(false);
			if (MessageData.Length == 0) return (false);
			// Any frame whose first byte equals SyncPid counts as the awaited reply, and the frame
			// is still returned as valid for normal handling.
			if (SyncPid != (byte)PIDCommands.NA)
			{
                if (MessageData[0] == (byte)SyncPid) SyncPidRetrieved = true;
			}
            return (true);
		}
		catch (Exception ex)
		{
			await App.RaiseSystemError("CommData IsAdapterDataValid", ex, Helper.GetMethodTrace());
			return (false);
		}
	}

	public async Task CheckPid(byte[] MessageData)
	{
		// Byte 0 is the command and the payload starts at index 1; each case reads its own fixed
		// layout. Cases that change displayed values set DataRetrieved, which the finally block
		// uses to decide on a GUI refresh.
		PIDCommands Pid = (PIDCommands)MessageData[0];
        string MethodSource = Pid.ToString();
        int DataPointer = 1;
		DataRetrieved = false;
        try
        {
            try
			{
				switch (Pid)
				{
					case PIDCommands.Heartbeat:
						//The important part is that data was received from the Adapter.
						if (IsHeartbeat == false)
						{
							// Only the first heartbeat of a connection starts the version
							// exchange. 4.0+ firmware gets the app version directly, while older
							// firmware is first asked for its own version.
							IsHeartbeat = true;
	                        if (Adapter.IsFWVersion_4_0_Plus)
							{
								await SendVersions4();
							}
							else
							{
								await SendVersions3();
							}
						}
						DataRetrieved = true;
						break;
					case PIDCommands.GetVersion:
	                    // On pre-4.0 firmware, GetAdapterVersion3 sends the platform and
	                    // build-date request, and the app version follows only if it accepted the
	                    // versions.
	                    if (await GetAdapterVersion3(DataPointer, MessageData)) await SendAppVersion3();
						break;
					case PIDCommands.BusyWait:
						// Records when a busy wait began (UtcNow ticks) and its length from
						// payload bytes 1–2.
						Adapter.BusyWaitTime = DateTime.UtcNow.Ticks;
						Adapter.BusyWaitTimeout = (short)Helper.BytesToUInt16(MessageData, 1);
						DataRetrieved = true;
						break;
					case PIDCommands.ClearData:
						break;
					case PIDCommands.GetMessages:
						GetMessages(MessageData);
						break;
					case PIDCommands.SavingData:
						Adapter.IsSavingData = Helper.ByteToBoolean(MessageData[1]);
	                    break;
					case PIDCommands.GetAdapterSource:
					case PIDCommands.SetAdapterSource:
						// Get and Set replies share one layout: J1939 source at byte 1, J1708 MID
						// at byte 2.
						Adapter.J1939Source = MessageData[1];
						Adapter.J1708MID = MessageData[2];
						break;
					case PIDCommands.AddPGN:
						// A false flag in byte 1 of an AddPGN reply brings up the CAN-filter-full
						// alert on whichever page is showing.
						if (Helper.ByteToBoolean(MessageData[1]) == false)
						{
							if (App.IsHomePage)
							{
								App.HomePage.ShowCANFilterFullAlert();
							}
							else
							{
								App.BasePage.ShowCANFilterFullAlert();
							}
						}
						break;
					case PIDCommands.PGNData:
						await AddPGNData(MessageData, DataPointer);
						break;
					case PIDCommands.PIDData:
	                    AddPIDData(MessageData, DataPointer);
						break;
					case PIDCommands.OBDData:
						await AddOBDData(MessageData, DataPointer);
						break;
					case PIDCommands.GetCANAvailable:
						// Byte 1 is the availability flag; it is only applied when the bus is
						// enabled, but the GUI is refreshed either way.
						bool IsCANAvailable = Helper.ByteToBoolean(MessageData[DataPointer]);
						DataPointer++;
						if (Adapter.UseCANBus)
						{
							await Adapter.CheckCANBus(IsCANAvailable);
						}
						DataRetrieved = true;
						break;
					case PIDCommands.GetJ1708Available:
						bool IsJ1708Available = Helper.ByteToBoolean(MessageData[DataPointer]);
						DataPointer++;
						if (Adapter.UseJ1708Bus)
						{
							await Adapter.CheckJ1708Bus(IsJ1708Available);
						}
						DataRetrieved = true;
						break;
					case PIDCommands.GetNotificationsOnOff:
					case PIDCommands.SetNotificationsOnOff:
						Adapter.IsNotificationsOn = Helper.ByteToBoolean(MessageData[1]);
						break;
					case PIDCommands.ArbId:
						// Bytes 1–4 hold the arbitration id.
						J1939.ArbId = Helper.BytesToUInt32(MessageData, 1);
						DataRetrieved = true;
						break;
					case PIDCommands.GetStats:
						// Byte 1 is the requested PGN count and bytes 2–5 are the adapter memory
						// figure.
						J1939.RequestedPGNs = MessageData[1];
						Adapter.Memory = Helper.BytesToUInt32(MessageData, 2);
						DataRetrieved = true;
						break;
					case PIDCommands.GetVariables:
						// 4.0+ firmware sends one GetVariables block. On older firmware,
						// GetVariables and SetVariables replies share the pre-4.0 layout, so both
						// go to GetAdapterVariables3.
						if (Adapter.IsFWVersion_4_0_Plus)
						{
							await GetAdapterVariables4(MessageData);
						}
						else
						{
							await GetAdapterVariables3(MessageData, DataPointer);
						}
						break;
					case PIDCommands.SetVariables:
						if (Adapter.IsFWVersion_4_0_Plus == false)
						{
							await GetAdapterVariables3(MessageData, DataPointer);
						}
						break;
					case PIDCommands.Authenticate:
						// On 4.0+ firmware one Authenticate reply decides the outcome; success
						// goes on to RetrieveData through AdapterAuthenticated.
						Adapter.IsAuthenticated = Helper.ByteToBoolean(MessageData[1]);
						if (Adapter.IsAuthenticated == false)
						{
							await AdapterNotAuthenticated();
						}
						else
						{
							await AdapterAuthenticated();
						}
						break;
					case PIDCommands.Authenticate1:
						// First half of the pre-4.0 handshake: only a failure is acted on here,
						// and success waits for Authenticate2.
						Adapter.IsAuthenticated = Helper.ByteToBoolean(MessageData[1]);
						if (Adapter.IsAuthenticated == false)
						{
							await AdapterNotAuthenticated();
						}
						break;
					case PIDCommands.Authenticate2:
						// Second half: on failure, AdapterNotAuthenticated returns true and the
						// break skips AdapterAuthenticated; on success, data retrieval begins.
						Adapter.IsAuthenticated = Helper.ByteToBoolean(MessageData[1]);
						if (Adapter.IsAuthenticated == false)
						{
							if (await AdapterNotAuthenticated()) break;
						}
						await AdapterAuthenticated();
						break;
					case PIDCommands.AppVersion:
						// The adapter decides compatibility. An accepted app version moves on to
						// authentication; otherwise the connection is marked IncompatibleAdapter,
						// which also stops the connect loop.
						Adapter.IsAppCompatible = Helper.ByteToBoolean(MessageData[1]);
						if (Adapter.IsAppCompatible)
						{
							await CheckAuthentication();
						}
						else
						{
							await IncompatibleAdapter("CheckPids AppVersion", "Version=" + Adapter.FirmwareVersion);
						}
						break;
					case PIDCommands.GetBuildDate:
	                    if (Adapter.IsFWVersion_4_0_Plus)
	                    {
							await GetBuildDate4(DataPointer, MessageData);
						}
						else
						{
							await GetBuildDate3(DataPointer, MessageData);
						}
						break;
					case PIDCommands.SetIgnoreDataBus:
					case PIDCommands.ResetFactorySettings:
						break;
					case PIDCommands.Get500kBus:
					case PIDCommands.Set500kBus:
	                    // Byte 1 is the 500k state and byte 2 the forced flag.
	                    Adapter.Is500KBus = Helper.ByteToBoolean(MessageData[1]);
						Adapter.Force500KBus = Helper.ByteToBoolean(MessageData[2]);
						break;
					case PIDCommands.Reboot:
					case PIDCommands.IsRebooting:
					case PIDCommands.AdapterTest:
						break;
					case PIDCommands.GetJ1708KeepPortOpen:
					case PIDCommands.SetJ1708KeepPortOpen:
						Adapter.J1708KeepPortOpen = Helper.ByteToBoolean(MessageData[1]);
						break;
					case PIDCommands.GetSleepMode:
						// Byte 1 is the sleep mode, cast to SleepModes.
						Adapter.SleepMode = (SleepModes)MessageData[1];
						DataRetrieved = true;
						break;
					case PIDCommands.GetLedBrightness:
						Adapter.LedBrightness = MessageData[1];
						DataRetrieved = true;
						break;
					case PIDCommands.GetPerformanceMode:
						Adapter.IsPerformanceModeOn = Helper.ByteToBoolean(MessageData[1]);
						DataRetrieved = true;
						break;
					case PIDCommands.TestStatus:
						// TestStatus layout: status at byte 1, three build-date bytes at 2–4,
						// build location at 5.
						Adapter.TestStatus = (TestStatuses)MessageData[DataPointer];
						DataPointer++;
						int[] BuildDate = new int[3];
						Array.Copy(MessageData, DataPointer, BuildDate, 0, 3);
						Adapter.BuildDate = BuildDate;
						DataPointer += 3;
						Adapter.BuildLocation = (BuildLocations)MessageData[DataPointer];
						await ShowTestStatus(Adapter.TestStatus);
						break;
					case PIDCommands.CANStarting:
						// CAN speed and the OBD2 flag are taken only after authentication; before
						// that the frame is ignored.
						if (App.IsAuthenticated)
						{
							Adapter.CanBusSpeed = (CanBusSpeeds)MessageData[1];
							Adapter.IsOBD2 = Helper.ByteToBoolean(MessageData[2]);
						}
						break;
					case PIDCommands.J1708Restarting:
						EventLog.LogMessage("Adapter is restarting the J1708 Data Bus.", false);
						break;
					// Echo of the sync command sent by RetrieveData. The match itself was already
					// recorded by IsAdapterDataValid, so nothing more is done here.
					case PIDCommands.AppIsConnected:
					case PIDCommands.SetCanAvailableOBDPGN:
						break;
	                case PIDCommands.Debug:
	                    break;
				}
	        }
			catch (Exception ex)
			{
	            await App.RaiseSystemError("CommData CheckPid Pid=" + MethodSource + ", Adapter Version=" + Adapter.FirmwareVersion, ex, Helper.GetMethodTrace());
	        }
        }
        finally
        {
	        // Runs whether or not a case threw, so values set before an exception are still shown.
	        if (DataRetrieved) await App.UpdateGUI(false);
        }
	}

	/// <summary>
	/// Changes to the same state and all changes while the app is ending are dropped, so
	/// ProcessState runs once per real change. States during app start are stored but not passed
	/// on.
	/// </summary>
	public async Task SetState(CommStates CommState)
	{
		if (App.IsEnding) return;
		if (State == CommState) return;
        State = CommState;

		//Used when doing scanning to not show states occuring during Bluetooth connection.
		if (App.IsStarting) return;

		await Adapter.Connection.ProcessState(CommState); 
	}

	private void GetMessages(byte[] DataBuffer)
	{
		// Adapter messages can arrive in pieces: the text from byte 2 on is appended to
		// Adapter.Message until a piece ends with a carriage return.
		Adapter.MessageId = (MessageIds)DataBuffer[1];
		Adapter.Message += Helper.PutStringBuffer(DataBuffer, 2);
		//Ignore blank debug notification from the Adapter
		if (Adapter.MessageId == MessageIds.DebugNotification && Adapter.Message == "") return;
		// An empty text is replaced by the message id's name. For example, a Reboot id with no
		// text is logged as "Adapter Rebooted - Reboot".
		if (Adapter.Message == "")
		{
            Adapter.Message = Adapter.MessageId.ToString();
		}
		else
		{
			//if End of Message
			if (Adapter.Message.EndsWith("\r") == false)
            {
                return;
            }
            // Carriage returns are removed from the finished text.
            Adapter.Message = Adapter.Message.Replace("\r", "");
		}

		bool ShowInEventLog = true;

		switch (Adapter.MessageId)
		{
			case MessageIds.Reboot:
				Adapter.Message = "Adapter Rebooted - " + Adapter.Message;
				break;
			case MessageIds.Notification:
				// Low-memory notices are counted in J1708LowMemory and J1708 restart notices are
				// dropped; neither goes to the event log.
				if (Adapter.Message.Contains("Low Memory"))
				{
					J1708LowMemory++;
					ShowInEventLog = false;
				}
				else if (Adapter.Message.Contains("J1708 Restarting"))
				{
					ShowInEventLog = false;
				}
				break;
			case MessageIds.DebugNotification:
				break;
		}
		if (ShowInEventLog) EventLog.LogMessage("(Adapter) " + Adapter.Message, false);
		// ClearMessage ends the assembly, so the next frame starts a new message.
		Adapter.ClearMessage();
	}

	private async Task AddPGNData(byte[] MessageData, int DataPointer)
	{
		// These initial values only appear in the error message when parsing fails before they are
		// read.
		int PGN = 0;
		byte Source = 0xFC;
		PIDCommands Pid = (PIDCommands)MessageData[0];
		if (App.IsAuthenticated == false) return;
		if (App.IsDisconnecting || App.IsEnding) return;
		try
		{
			// Layout after the command byte: source (1), PGN (2), priority (1, skipped), data page
			// (1), length (1), then the data.
			Source = MessageData[DataPointer];
			DataPointer++;
			PGN = Helper.BytesToUInt16(MessageData, DataPointer);
			DataPointer += 2;
			//Skip Priority
			DataPointer++;
			byte DataPage = MessageData[DataPointer];
			DataPointer++;
			byte DataLength = MessageData[DataPointer];
			DataPointer++;
			// Data starts at index 7. For example, a 15-byte frame fits a length of 8 (15 − 7 =
			// 8), and a length of 9 is rejected and logged.
			if (DataLength > MessageData.Length - DataPointer)
			{
				EventLog.LogMessage("CommData AddPGNData - Invalid Data Length, Data Length=" + DataLength + ", Buffer Length=" + MessageData.Length + ", Pid=" + Pid + ", Source=" + Source + ", PGN=" + PGN, false);
				return;
			}
			byte[] PGNData = new byte[DataLength];
			Array.Copy(MessageData, DataPointer, PGNData, 0, DataLength);

			// ProcessPGN returns false only when it caught an exception; true marks the GUI for a
			// refresh.
			if (await ProcessPGN((J1939.Sources)Source, (J1939.PGNs)PGN, PGNData, DataPage))
			{
                DataRetrieved = true;
			}
			// With OptimizeDataRetrieval on, each J1939 frame also removes J1708 requests for
			// values that J1939 now supplies.
			if (App.Settings.Data.OptimizeDataRetrieval)
			{
				await RemoveJ1708PIDs();
			}
		}
		catch (Exception ex)
		{
            await App.RaiseSystemError("CommData AddPGNData - Exception, Pid=" + Pid.ToString() + ", Source=" + Source.ToString() + ", PGN=" + PGN.ToString(), ex, Helper.GetMethodTrace());
		}
	}

	private void AddPIDData(byte[] MessageData, int DataPointer)
	{
        PIDCommands Pid = (PIDCommands)MessageData[0];
		// These initial values appear in the error messages when parsing stops early.
		byte MIDId = 0xFF;
		int PIDId = 0xFF;
		int PidExt = -1;
		byte DataLength = 0;

		if (App.IsAuthenticated == false) return;
		if (App.IsDisconnecting || App.IsEnding) return;
		try
		{
            // Layout: MID (1), one or more PID bytes where each 0xFF is an extension prefix,
            // length (1), then the data.
            MIDId = MessageData[DataPointer];
            DataPointer++;
			//J1587 extension PIDs are prefixed with 0xFF, one per extension page.
			while (PIDId == 0xFF && DataPointer < MessageData.Length)
			{
                PIDId = MessageData[DataPointer];
				DataPointer++;
				PidExt++;
            }
			// Example: the bytes FF 05 give PidExt 1 and PIDId 5 + 256 = 261, while a single 05
			// gives PidExt 0 and PIDId 5.
			if (PidExt > 0)
			{
				// More than three prefixes is logged, added to the notification list and dropped.
				if (PidExt > 3)
				{
					string ErrorMessage = "CommData AddPIDData - Invalid PidExt, Pid=" + Pid.ToString() +
						", MID=" + MIDId + ", PID=" + PIDId + ", PidExt=" + PidExt +
						", Data Length=" + DataLength + ", MessageData Length=" + MessageData.Length +
						", DataPointer=" + DataPointer + ", MessageData=" + Helper.BytesToHexString(MessageData, 64)
						+ ", Adapter Version=" + Adapter.FirmwareVersion;
					EventLog.LogMessage(ErrorMessage, false);
					EventLog.NotificationMessage.Add(ErrorMessage);
					return;
				}
				PIDId += PidExt * 256;
			}
			if (PIDId > 1023)
			{
                string ErrorMessage = "CommData AddPIDData - Invalid PID, Pid=" + Pid.ToString() +
                        ", MID=" + MIDId + ", PID=" + PIDId + ", PidExt=" + PidExt +
                        ", Data Length=" + DataLength + ", MessageData Length=" + MessageData.Length +
                        ", DataPointer=" + DataPointer + ", MessageData=" + Helper.BytesToHexString(MessageData, 64)
                        + ", Adapter Version=" + Adapter.FirmwareVersion;
                EventLog.LogMessage(ErrorMessage, false);
                EventLog.NotificationMessage.Add(ErrorMessage);
                return;
            }

            DataLength = MessageData[DataPointer];
            DataPointer++;
			// Same length check as for PGN data: the stated length must fit in what is left of the
			// frame after the length byte.
			if (DataLength > MessageData.Length - DataPointer)
			{
                EventLog.LogMessage("CommData AddPIDData - Invalid Data Length, Pid=" + Pid.ToString() +
						", MID=" + MIDId + ", PID=" + PIDId + ", PidExt=" + PidExt +
						", Data Length=" + DataLength + ", MessageData Length=" + MessageData.Length +
						", DataPointer=" + DataPointer + ", MessageData=" + Helper.BytesToHexString(MessageData, 64)
						+ ", Adapter Version=" + Adapter.FirmwareVersion, false);
                return;
            }
            byte[] PIDData = new byte[DataLength];
            Array.Copy(MessageData, DataPointer, PIDData, 0, DataLength);

            // J1708.ProcessPid's result decides whether the GUI is refreshed.
            if (J1708.ProcessPid((J1708.MIDs)MIDId, (J1708.PIDs)PIDId, PIDData))
            {
				DataRetrieved = true;
			}
        }
		catch (Exception)
		{
            // Errors here are logged and added to the notification list instead of raising a
            // system error.
            EventLog.LogMessage("CommData AddPIDData - Exception, Pid=" + Pid.ToString() +
                                        ", MID=" + MIDId + ", PID=" + PIDId + ", PidExt=" + PidExt +
                                        ", Data Length=" + DataLength + ", MessageData Length=" + MessageData.Length +
                                        ", DataPointer=" + DataPointer + ", MessageData=" + Helper.BytesToHexString(MessageData, 64)
                                        + ", Adapter Version=" + Adapter.FirmwareVersion, false);
            EventLog.NotificationMessage.Add("CommData AddPIDData - Exception, Pid=" + Pid.ToString() +
                                        ", MID=" + MIDId + ", PID=" + PIDId + ", PidExt=" + PidExt +
                                        ", Data Length=" + DataLength + ", MessageData Length=" + MessageData.Length +
                                        ", DataPointer=" + DataPointer + ", MessageData=" + Helper.BytesToHexString(MessageData, 64)
                                        + ", Adapter Version=" + Adapter.FirmwareVersion);
        }
    }

	private async Task AddOBDData(byte[] MessageData, int DataPointer)
	{
		PIDCommands Pid = (PIDCommands)MessageData[0];
		ushort Source = 0;
		byte Mode = 0;
		int PID = -1;
		if (App.IsAuthenticated == false) return;
		if (App.IsDisconnecting || App.IsEnding) return;
		try
		{
			// Layout: source (2), mode (1), PID (2), length (1), then the data. Data starts at
			// index 7, so the length check works the same way as in AddPGNData.
			Source = Helper.BytesToUInt16(MessageData, DataPointer);
			DataPointer += 2;
			Mode = MessageData[DataPointer];
			DataPointer++;
			PID = Helper.BytesToUInt16(MessageData, DataPointer);
			DataPointer += 2;
			byte DataLength = MessageData[DataPointer];
			DataPointer++;
			if (DataLength > MessageData.Length - DataPointer)
			{
				EventLog.LogMessage("CommData AddOBDData - Invalid Data Length, Data Length=" + DataLength + ", Buffer Length=" + MessageData.Length + ", Pid=" + Pid + ", Source=" + Source + ", PID=" + PID, false);
				return;
			}
			byte[] PidData = new byte[DataLength];
			Array.Copy(MessageData, DataPointer, PidData, 0, DataLength);

			if (OBD2.ProcessPid((OBD2.Sources)Source, (OBD2.Modes)Mode, (OBD2.PIDs)PID, PidData))
			{
				DataRetrieved = true;
			}
		}
		catch (Exception ex)
		{
			await App.RaiseSystemError("CommData AddOBDData - Exception, Pid=" + Pid.ToString() + ", Source=" + Source.ToString() + ", Mode=" + Mode.ToString() + ", PID=" + PID.ToString(), ex, Helper.GetMethodTrace());
		}
	}

    //*****************************************************************
    //
    // Data Recording Functions
    //
    //*****************************************************************

    public async Task StartDataRecording()
	{
		try
		{
			if (IsRecordingData) return;

			// MinInterval is saved so that StopDataRecording can restore it.
			CurrentMinInterval = App.Settings.Data.MinInterval;
			// Appends when this isn't a new recording and the file exists; otherwise a new file is
			// started.
			bool IsAppend = (IsNewRecording == false && Helper.FileExists(RecordingPath, RecordingFileName));
			RecordingFile = Helper.GetOutputStream(RecordingPath, RecordingFileName, IsAppend);
			IsRecordingData = true;
			// Registers the recording PID set, which first clears every adapter request.
			await SendDataRecordingPids();
			EventLog.LogMessage("ECM Data Recording has Started.", false);
			await App.Alert.ShowLongInfoMessage(Language.Base.Settings_RecordingStarted);
		}
		catch (Exception ex)
		{
			// A sharing violation is only logged. Any other error stops recording and alerts the
			// user.
			if (ex.Message.StartsWith("Sharing violation"))
			{
				EventLog.LogMessage("Recording OpenLogFile - Sharing violation ignored.", ex, Helper.GetMethodTrace());
			}
			else
			{
				EventLog.LogMessage("CommData StartRecording", ex, Helper.GetMethodTrace());
				await StopDataRecording();
				await App.Alert.ShowAlert(Language.Base.Settings_RecordingStartFailed + Language.Base.Common_ContactSupportNewLine);
			}
		}
	}

	public async Task StopDataRecording()
	{
		try
		{
			if (IsRecordingData == false) return;

            // The flag is cleared first, so ProcessPGN stops calling RecordData at once;
            // ClearAdapterData then drops the recording requests.
            IsRecordingData = false;
            await ClearAdapterData();
			App.Settings.Data.MinInterval = CurrentMinInterval;

            if (RecordingFile == null) return;
			EventLog.LogMessage("ECM Data Recording has Stopped.", false);
			// A stream that can no longer be written is treated as already closed, so no size
			// alert is shown.
			if (RecordingFile.CanWrite == false) return;
			// The file is flushed and disposed between short pauses, and its size is read
			// afterwards.
			Helper.Sleep(200);
			RecordingFile.Flush();
			RecordingFile.Dispose();
			Helper.Sleep(200);

			int FileSize = GetRecordingFileSize();
			string AlertString;
            if (FileSize == 0)
			{
				AlertString = Language.Base.Settings_RecordingNoData;
			}
			else
			{
                AlertString = Language.Base.Settings_RecordingStopped.Replace("#RecordingSize#", FileSize.ToString());
            }
            await App.Alert.ShowAlert(AlertString);
        }
		catch (Exception ex)
		{
			EventLog.LogMessage("CommData StopRecording", ex, Helper.GetMethodTrace());
			await App.Alert.ShowAlert(Language.Base.Settings_RecordingStopFailed + Language.Base.Common_ContactSupportNewLine);
		}
	}

    public int GetRecordingFileSize()
	{
        // Size is the whole number of KB plus one. For example, 2048 bytes gives 3 and 100 bytes
        // gives 1, while an empty file gives 0.
        FileInfo fileInfo = new FileInfo(Helper.GetPath(RecordingPath, RecordingFileName));
		if (fileInfo.Length == 0L) return (0);
        return ((int)(fileInfo.Length / 1024) + 1);
    }

	private async Task SendDataRecordingPids()
    {
        // Starts from an empty set of requests on the adapter.
        await ClearAdapterData();
        if (IsRecordingData)
        {
            BFPIDs[] RecordingPids = 
			[ 
				BFPIDs.Speed, BFPIDs.EngineLoad, BFPIDs.AccPedalPos, BFPIDs.ThrottlePos, BFPIDs.EngineTorque, BFPIDs.DriverTorque, BFPIDs.TorqueMode, 
				BFPIDs.Odometer, BFPIDs.Distance, BFPIDs.HiResDistance, BFPIDs.FuelRate, BFPIDs.FuelLevel,
				BFPIDs.AvgFuelEcon, BFPIDs.InstFuelEcon, BFPIDs.HiResFuelUsed,
				BFPIDs.CoolantLevel, BFPIDs.FanSpeed, BFPIDs.RetarderPercent, 
				BFPIDs.BatteryVoltage,
				BFPIDs.OilTemp, BFPIDs.CoolantTemp, BFPIDs.TransTemp, BFPIDs.IntakeTemp, BFPIDs.AirInputTemp, BFPIDs.ExhaustTemp, 
				BFPIDs.RetarderTemp, BFPIDs.AmbientAirTemp, BFPIDs.DPFExhaustTemp, 
				BFPIDs.OilPressure, BFPIDs.CoolantPressure, BFPIDs.IntakePressure, BFPIDs.BrakeAirPressure, BFPIDs.BarPressure,
				BFPIDs.FuelUsed, BFPIDs.IdleFuelUsed, 
				BFPIDs.IdleHours, BFPIDs.TotalHours
			];

            // The first set uses interval 0, which becomes OnChange requests raised to
            // MinInterval.
            await SendPids(RecordingPids);

            RecordingPids =
			[
				BFPIDs.MaxSpeed, BFPIDs.CruiseControl, BFPIDs.FanState, 
				BFPIDs.BrakeSwitch, BFPIDs.ClutchSwitch, BFPIDs.ParkingBrake
			];

            // The second set is requested on an interval of J1708FaultResetTimerInterval, so the
            // request type is OnInterval instead of OnChange.
            await SendPids(RecordingPids, J1708FaultResetTimerInterval, RequestTypes.Auto);
        }
    }

    private async Task RecordData(J1939.Sources Source, J1939.PGNs PGN, byte[] PGNData, byte DataPage)
	{
		try
		{
			// Ping frames are not recorded.
			if (PGN == J1939.PGNs.Ping) return;
			// Same record layout that PlayRecording reads: source, the PGN as two bytes in the
			// order Helper.UInt16ToBytes gives them, 8 data bytes, then the data page.
			byte[] DataBytes = new byte[RecordingDataSize];
			DataBytes[0] = (byte)Source;
			byte[] IntBytes = Helper.UInt16ToBytes((ushort)PGN);
			DataBytes[1] = IntBytes[0];
			DataBytes[2] = IntBytes[1];
			// Only the first 8 data bytes are kept. Data shorter than 8 bytes throws, and the
			// catch below then stops the recording.
			Array.Copy(PGNData, 0, DataBytes, 3, 8);
			DataBytes[11] = DataPage;
			await RecordingFile.WriteAsync(DataBytes, 0, DataBytes.Length);
		}
		catch (Exception ex)
		{
			EventLog.LogMessage("CommData RecordData", ex, Helper.GetMethodTrace());
			await StopDataRecording();
			await App.Alert.ShowAlert(Language.Base.Settings_RecordingFailed + Language.Base.Common_ContactSupportNewLine);
		}
	}

	//*****************************************************************
	//
	// Data Playback Functions
	//
	//*****************************************************************

	public async Task StartDataPlayback()
	{
		try
		{
			if (IsPlayingData) return;

			// RecordingFile is reopened for input, and one 12-byte record goes to ProcessPGN on
			// each tick of the playback timer, with MinInterval passed to Helper.StartTimer.
			IsPlayingData = true;
			RecordingFile = Helper.GetInputStream(RecordingPath, RecordingFileName);
			RecordingPlaybackTimer = new Timer(PlayRecording);
			Helper.StartTimer(ref RecordingPlaybackTimer, 0, App.Settings.Data.MinInterval, false);
			await App.Alert.ShowLongInfoMessage(Language.Base.Settings_PlaybackStarted);
			EventLog.LogMessage("ECM Data Playback has Started.", false);
		}
		catch (Exception ex)
		{
			EventLog.LogMessage("CommData StartDataPlayback", ex, Helper.GetMethodTrace());
			await StopDataPlayback();
			await App.Alert.ShowAlert(Language.Base.Settings_PlaybackStartFailed + Language.Base.Common_ContactSupportNewLine);
		}
	}

	public async Task StopDataPlayback()
	{
		try
		{
			if (IsPlayingData == false) return;

			IsPlayingData = false;
			if (RecordingPlaybackTimer == null) return;

			Helper.StopTimer(ref RecordingPlaybackTimer, false);
			if (RecordingFile == null) return;

			RecordingFile.Close();
			RecordingFile = null;
			await App.Alert.ShowLongInfoMessage(Language.Base.Settings_PlaybackStopped);
			EventLog.LogMessage("ECM Data Playback has Stopped.", false);
		}
		catch (Exception ex)
		{
			EventLog.LogMessage("CommData StopDataPlayback", ex, Helper.GetMethodTrace());
			await App.Alert.ShowAlert(Language.Base.Settings_PlaybackStopFailed + Language.Base.Common_ContactSupportNewLine);
		}
	}

	private void PlayRecording(object obj)
	{
		// Timer callback: it hands the work to a pool task, which queues the async
		// read-and-process onto the main thread; the callback returns without waiting.
		_ = Task.Run(() => Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () => { await PlayRecording(); }));
	}

	private async Task PlayRecording()
	{
		try
		{
			if (RecordingFile == null) return;

			byte[] PGNData = new byte[8];
			byte[] DataBytes = new byte[RecordingDataSize];
			// Reads one record. Reaching the end rewinds to the start, so playback loops until it
			// is stopped.
			long Bytes = await RecordingFile.ReadAsync(DataBytes, 0, RecordingDataSize);
			if (Bytes == 0)
			{
				RecordingFile.Position = 0;
				await App.Alert.ShowLongInfoMessage(Language.Base.Settings_PlaybackRestarted);
				return;
			}
			J1939.Sources Source = (J1939.Sources)DataBytes[0];
			J1939.PGNs PGN = (J1939.PGNs)Helper.BytesToUInt16(DataBytes, 1);
			Array.Copy(DataBytes, 3, PGNData, 0, 8);
			byte DataPage = DataBytes[11];
			// Replayed frames go through ProcessPGN the same way live frames do. A false result,
			// which means ProcessPGN caught an error, stops playback.
			if (await ProcessPGN(Source, PGN, PGNData, DataPage) == false)
			{
				await StopDataPlayback();
				await App.Alert.ShowAlert(Language.Base.Settings_PlaybackFailed + Language.Base.Common_ContactSupportNewLine);
				return;
			}
			DataRetrieved = true;
			await App.UpdateGUI(false);
		}
		catch (Exception ex)
		{
			EventLog.LogMessage("CommData PlayRecording", ex, Helper.GetMethodTrace());
			await StopDataPlayback();
			await App.Alert.ShowAlert(Language.Base.Settings_PlaybackFailed + Language.Base.Common_ContactSupportNewLine);
		}
	}

	//*****************************************************************
	//
	// J1939 Functions
	//
	//*****************************************************************
	private async Task<bool> ProcessPGN(J1939.Sources Source, J1939.PGNs PGN, byte[] PGNData)
	{
		// Reassembled transport-protocol data is processed with data page 0.
		return(await ProcessPGN(Source, PGN, PGNData, 0));
	}

	private async Task<bool> ProcessPGN(J1939.Sources Source, J1939.PGNs PGN, byte[] PGNData, byte DataPage)
	{
		try
		{
			// The last-frame markers are reset first and set again only by CheckSyncPGNs at the
			// end, so they name the last non-transport PGN that was processed without an error.
			J1939.PGN = J1939.PGNs.Ping;
			J1939.Source = J1939.Sources.NoECU;

			if (IsRecordingData) await RecordData(Source, PGN, PGNData, DataPage);

			// Each case decodes fixed byte offsets. A 0xFF byte, or an all-ones 16- or 32-bit
			// field, means not available; the cases then keep the previous value, except ETC2,
			// which resets its gear fields. AddDataPGNs records which J1708 PIDs J1939 now
			// supplies.
			switch (PGN)
			{
				case J1939.PGNs.ERC1:
					if (PGNData[1] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.RetarderPercent);
						// Raw values 0 to 250 are offset by −125 and then negated; for example,
						// raw 100 gives 25.
						J1939.Data.RetarderPercent = (short)-(PGNData[1] - 125);
					}
					break;
				case J1939.PGNs.ETC1:
					SwitchStates SetState;
					// Two-bit switch fields: bits 2–3 of byte 0 for torque lockup and bits 4–5 for
					// shift in process. CheckSwitch masks the low two bits after each shift.
					SetState = CheckSwitch(PGNData[0] >> 2);
					if (SetState != SwitchStates.NA) J1939.Data.TransTorqueLockup = SetState;
					SetState = CheckSwitch(PGNData[0] >> 4);
					if (SetState != SwitchStates.NA) J1939.Data.TransShiftInProcess = SetState;
					// Shaft speeds are 16-bit fields at bytes 1–2 and 5–6, scaled by 0.125; for
					// example, raw 8000 gives 1000.
					if (Helper.IsHexFF16(PGNData, 1) == false) J1939.Data.TransOutShaftSpeed = (short)(Helper.CANToInt16(PGNData, 1) * 0.125);
					if (Helper.IsHexFF16(PGNData, 5) == false) J1939.Data.TransInShaftSpeed = (short)(Helper.CANToInt16(PGNData, 5) * 0.125);
					break;
				case J1939.PGNs.ETC2:
					if (PGNData[0] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.TransSelectedGear);
						// Gear = raw − 125; for example, raw 128 is gear 3 and raw 124 is gear −1.
						J1939.Data.TransSelectedGear = (short)(PGNData[0] - 125);
					}
					else
					{
						J1939.Data.TransSelectedGear = App.ID.NotSet;
					}
					if (PGNData[3] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.TransCurrentGear);
						J1939.Data.TransCurrentGear = (short)(PGNData[3] - 125);
					}
					else
					{
						J1939.Data.TransCurrentGear = App.ID.NotSet;
					}
					if (Helper.IsHexFF16(PGNData, 4) == false)
					{
						AddDataPGNs(J1708.PIDs.TransSelectedGear);
						// Bytes 4–5 and 6–7 carry two-character gear text.
						J1939.Data.TransSelectedGearText = Helper.CANToString(PGNData, 4, 2);
					}
					else
					{
						J1939.Data.TransSelectedGearText = "";
					}
					if (Helper.IsHexFF16(PGNData, 6) == false)
					{
						AddDataPGNs(J1708.PIDs.TransCurrentGear);
						J1939.Data.TransCurrentGearText = Helper.CANToString(PGNData, 6, 2);
					}
					else
					{
						J1939.Data.TransCurrentGearText = "";
					}
					break;
				case J1939.PGNs.EEC1:
					// The low four bits of byte 0 give the torque mode.
					if (PGNData[0] != 0xFF) J1939.Data.TorqueMode = (TorqueModes)(PGNData[0] & 0b00001111);
					// Torque percentages use the same −125 offset as the gears.
					if (PGNData[1] != 0xFF) J1939.Data.DriverTorque = (short)(PGNData[1] - 125);
					if (PGNData[2] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.EngineTorque);
						AddDataPGNs(J1708.PIDs.ActualTorque);
						J1939.Data.EngineTorque = (short)(PGNData[2] - 125);
					}
					if (Helper.IsHexFF16(PGNData, 3) == false)
					{
						AddDataPGNs(J1708.PIDs.RPM);
						// RPM is at bytes 3–4 with scale 0.125, so raw 6400 gives 800; the value
						// also goes to engine-start detection.
						J1939.Data.RPM = (short)(Helper.CANToInt16(PGNData, 3) * 0.125);
						App.Vehicle.CheckEngineStarted(J1939.Data.RPM);
					}
					if (PGNData[5] != 0xFF) J1939.Data.TransControllingSource = PGNData[5];
					break;
				case J1939.PGNs.EEC2:
					if (PGNData[1] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.AccPedPos);
						// Pedal position is 0.4 per bit, so raw 250 gives 100.
						J1939.Data.AccPedalPos = (short)(PGNData[1] * 0.4);
					}
					if (PGNData[2] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.EngineLoad);
						J1939.Data.EngineLoad = PGNData[2];
					}
					break;
				case J1939.PGNs.VehicleDist:
					// Distance reported by Engine fills the trip distance field, other sources
					// except Engine2 fill the odometer, and Engine2 is ignored.
					if (Source == J1939.Sources.Engine)
					{
						if (Helper.IsHexFF32(PGNData, 4) == false)
						{
							AddDataPGNs(J1708.PIDs.Distance);
							J1939.Data.LoResDistance = Helper.CANToInt32(PGNData, 4) * 0.125;
						}
					}
					else if (Source != J1939.Sources.Engine2)
					{
						if (Helper.IsHexFF32(PGNData, 4) == false)
						{
							AddDataPGNs(J1708.PIDs.Distance);
							J1939.Data.LoResOdometer = Helper.CANToInt32(PGNData, 4) * 0.125;
						}
					}
					break;
				case J1939.PGNs.HiResVehicleDist:
					if (Source == J1939.Sources.Engine)
					{
						if (Helper.IsHexFF32(PGNData, 0) == false)
						{
							AddDataPGNs(J1708.PIDs.Distance);
							// High-resolution values use scale 5 on the 32-bit field at byte 0,
							// split by source the same way as VehicleDist.
							J1939.Data.HiResDistance = Helper.CANToInt32(PGNData, 0) * 5;
						}
					}
					else if (Source != J1939.Sources.Engine2)
					{
						if (Helper.IsHexFF32(PGNData, 0) == false)
						{
							AddDataPGNs(J1708.PIDs.Distance);
							J1939.Data.HiResOdometer = Helper.CANToInt32(PGNData, 0) * 5;
						}
					}
					break;
				case J1939.PGNs.IdleOperation:
					if (Helper.IsHexFF32(PGNData, 0) == false)
					{
						AddDataPGNs(J1708.PIDs.IdleFuelUsed);
						// Idle fuel is 0.5 per bit and idle hours 0.05 per bit; for example, raw
						// 20000 gives 1000 hours.
						J1939.Data.IdleFuelUsed = Helper.CANToInt32(PGNData, 0) * 0.5;
					}
					if (Helper.IsHexFF32(PGNData, 4) == false)
					{
						AddDataPGNs(J1708.PIDs.IdleHours);
						J1939.Data.IdleHours = Helper.CANToInt32(PGNData, 4) * 0.05;
					}
					break;
				case J1939.PGNs.EngineHoursRevolutions:
					if (Helper.IsHexFF32(PGNData, 0) == false)
					{
						AddDataPGNs(J1708.PIDs.TotalHours);
						J1939.Data.TotalHours = Helper.CANToInt32(PGNData, 0) * 0.05;
					}
					break;
				case J1939.PGNs.FuelConsumption:
					if (Helper.IsHexFF32(PGNData, 4) == false)
					{
						AddDataPGNs(J1708.PIDs.FuelUsed);
						J1939.Data.LoResFuelUsed = Helper.CANToInt32(PGNData, 4) * 0.5;
					}
					break;
				case J1939.PGNs.HiResFuelConsumption:
					if (Helper.IsHexFF32(PGNData, 4) == false)
					{
						AddDataPGNs(J1708.PIDs.FuelUsed);
						J1939.Data.HiResFuelUsed = Helper.CANToInt32(PGNData, 4) * 0.001;
					}
					break;
				case J1939.PGNs.GaseousFuelConsumption:
					if (Helper.IsHexFF32(PGNData, 4) == false)
						J1939.Data.GaseousFuelUsed = Helper.CANToInt32(PGNData, 4) * 0.001;
					break;
				case J1939.PGNs.EngineTemp:
					if (PGNData[0] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.CoolantTemp);
						// Single-byte temperature: raw − 40.
						J1939.Data.CoolantTemp = GetTemp(PGNData, 0, true);
					}
					if (Helper.IsHexFF16(PGNData, 2) == false)
					{
						AddDataPGNs(J1708.PIDs.OilTemp);
						// Two-byte temperature: raw × 0.03125 − 273.
						J1939.Data.OilTemp = GetTemp(PGNData, 2, false);
					}
					break;
				case J1939.PGNs.EngineFluidLevPres:
					if (PGNData[0] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.FuelPressure);
						// Fuel and oil pressure are 4 per bit, coolant pressure 2 per bit, and
						// coolant level 0.4 per bit.
						J1939.Data.FuelPressure = PGNData[0] * 4;
					}
					if (PGNData[3] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.OilPressure);
						J1939.Data.OilPressure = PGNData[3] * 4;
					}
					if (Helper.IsHexFF16(PGNData, 4) == false)
					{
						AddDataPGNs(J1708.PIDs.CrankcasePressure);
						// Crankcase pressure = raw / 128 − 250; for example, raw 32000 gives 250 −
						// 250 = 0.
						J1939.Data.CrankcasePressure = Helper.CANToInt16(PGNData, 4) / 128 - 250;
					}
					if (PGNData[6] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.CoolantPressure);
						J1939.Data.CoolantPressure = PGNData[6] * 2;
					}
					if (PGNData[7] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.CoolantLevel);
						J1939.Data.CoolantLevel = PGNData[7] * 0.4;
					}
					break;
				case J1939.PGNs.CruiseControlSpeedSetup:
					if (PGNData[0] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.MaxSpeed);
						J1939.Data.LoResMaxSpeed = PGNData[0];
					}
					if (Helper.IsHexFF16(PGNData, 3) == false)
					{
						AddDataPGNs(J1708.PIDs.MaxSpeed);
						// High-resolution max speed is at bytes 3–4 with scale 1/256, so raw 25600
						// gives 100.
						J1939.Data.HiResMaxSpeed = (short)(Helper.CANToInt16(PGNData, 3) / 256);
					}
					break;
				case J1939.PGNs.CruiseControlVehSpeed:
					SetState = CheckSwitch(PGNData[0] >> 2);
					if (SetState != SwitchStates.NA)
					{
						AddDataPGNs(J1708.PIDs.ParkingBrake);
						J1939.Data.ParkBrakeSwitch = SetState;
					}
					if (Helper.IsHexFF16(PGNData, 1) == false)
					{
						AddDataPGNs(J1708.PIDs.Speed);
						// Speed uses the same 1/256 scale, at bytes 1–2.
						J1939.Data.Speed = Helper.CANToInt16(PGNData, 1) / 256;
					}
					// Byte 3 packs four two-bit switches: bits 0–1 cruise active, 2–3 cruise
					// switch, 4–5 brake, 6–7 clutch. Byte 4 packs set, coast, resume and accel the
					// same way.
					SetState = CheckSwitch(PGNData[3] >> 2);
					if (SetState != SwitchStates.NA)
					{
						AddDataPGNs(J1708.PIDs.CruiseSwitches);
						J1939.Data.CruiseSwitch = SetState;
					}
					SetState = CheckSwitch(PGNData[3] >> 4);
					if (SetState != SwitchStates.NA) J1939.Data.BrakeSwitch = SetState;
					SetState = CheckSwitch(PGNData[3] >> 6);
					if (SetState != SwitchStates.NA) J1939.Data.ClutchSwitch = SetState;

					SetState = CheckSwitch(PGNData[3]);
					if (SetState != SwitchStates.NA)
					{
						AddDataPGNs(J1708.PIDs.CruiseControl);
						J1939.Data.CruiseActive = SetState;
					}
					SetState = CheckSwitch(PGNData[4]);
					if (SetState != SwitchStates.NA) J1939.Data.CruiseSet = SetState;
					SetState = CheckSwitch(PGNData[4] >> 2);
					if (SetState != SwitchStates.NA) J1939.Data.CruiseCoast = SetState;
					SetState = CheckSwitch(PGNData[4] >> 4);
					if (SetState != SwitchStates.NA) J1939.Data.CruiseResume = SetState;
					SetState = CheckSwitch(PGNData[4] >> 6);
					if (SetState != SwitchStates.NA) J1939.Data.CruiseAccel = SetState;

					if (PGNData[5] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.CruiseSetSpeed);
						J1939.Data.CruiseSpeed = PGNData[5];
					}

					// Cruise state is the top three bits of byte 6.
					CruiseStates CruiseState = (CruiseStates)((PGNData[6] >> 5) & 7);
					if (CruiseState != CruiseStates.NA) J1939.Data.CruiseState = CruiseState;
					break;
				case J1939.PGNs.FanDrive:
					if (PGNData[0] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.FanSpeed);
						// Fan speed is 0.4 per bit; fan state is the low four bits of byte 1.
						J1939.Data.FanSpeed = (short)(PGNData[0] * 0.4);
					}
					if (PGNData[1] != 0xFF) J1939.Data.FanState = (FanStates)(PGNData[1] & 0b00001111);
					break;
				case J1939.PGNs.FuelEconomy:
					if (Helper.IsHexFF16(PGNData, 0) == false)
					{
						AddDataPGNs(J1708.PIDs.FuelRate);
						// Fuel rate is 0.05 per bit. Economy values are 1/512 per bit, so raw 1024
						// gives 2.0.
						J1939.Data.FuelRate = Helper.CANToInt16(PGNData, 0) * 0.05;
					}
					if (Helper.IsHexFF16(PGNData, 2) == false)
					{
						AddDataPGNs(J1708.PIDs.InstFuelEcon);
						J1939.Data.InstFuelEcon = Helper.CANToInt16(PGNData, 2) / 512.0;
					}
					if (Helper.IsHexFF16(PGNData, 4) == false)
					{
						AddDataPGNs(J1708.PIDs.AvgFuelEcon);
						J1939.Data.AvgFuelEcon = Helper.CANToInt16(PGNData, 4) / 512.0;
					}
					if (PGNData[6] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.ThrottlePos);
						J1939.Data.ThrottlePos = (short)(PGNData[6] * 0.4);
					}
					break;
				case J1939.PGNs.AmbientConditions:
					if (PGNData[0] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.BarPressure);
						// Barometric pressure is byte 0 at 0.5 per bit; ambient temperature is the
						// two-byte field at 3–4.
						J1939.Data.BarPressure = PGNData[0] * 0.5;
					}
					if (Helper.IsHexFF16(PGNData, 3) == false)
					{
						AddDataPGNs(J1708.PIDs.AmbientAirTemp);
						J1939.Data.AmbientTemp = GetTemp(PGNData, 3, false);
					}
					break;
				case J1939.PGNs.InletExhaustCond:
					// Low-resolution DPF intake pressure is 0.5 per bit and intake pressure 2 per
					// bit.
					if (PGNData[0] != 0xFF) J1939.Data.DPFIntakePressureLoRes = PGNData[0] * 0.5;
					if (PGNData[1] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.IntakePressure);
						AddDataPGNs(J1708.PIDs.ExtendedBoost);
						J1939.Data.IntakePressure = PGNData[1] * 2;
					}
					if (PGNData[2] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.IntakeTemp);
						J1939.Data.IntakeTemp = GetTemp(PGNData, 2, true);
					}
					if (Helper.IsHexFF16(PGNData, 5) == false)
					{
						AddDataPGNs(J1708.PIDs.ExhaustTemp);
						J1939.Data.ExhaustTemp = GetTemp(PGNData, 5, false);
					}
					break;
				case J1939.PGNs.VehicleElectricalPower:
					if (Helper.IsHexFF16(PGNData, 4) == false)
					{
						AddDataPGNs(J1708.PIDs.Charging);
						// Battery potential is 0.05 per bit, so raw 280 gives 14.0.
						J1939.Data.BatteryPotential = Helper.CANToInt16(PGNData, 4) * 0.05;
					}
					break;
				case J1939.PGNs.CabMessage:
					// Byte 5: bits 0–1 regen inhibit, bits 2–3 regen force.
					SetState = CheckSwitch(PGNData[5]);
					if (SetState != SwitchStates.NA) J1939.Data.RegenInhibitSwitch = SetState;
					SetState = CheckSwitch(PGNData[5] >> 2);
					if (SetState != SwitchStates.NA) J1939.Data.RegenForceSwitch = SetState;
					break;
				case J1939.PGNs.DashDisplay:
					if (PGNData[1] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.FuelLevel);
						// Primary fuel level is in byte 1 and secondary in byte 7, both 0.4 per
						// bit.
						J1939.Data.PrimaryFuelLevel = PGNData[1] * 0.4;
					}
					if (PGNData[7] != 0xFF) J1939.Data.SecondaryFuelLevel = PGNData[7] * 0.4;
					break;
				case J1939.PGNs.RetarderFluids:
					if (PGNData[1] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.RetarderTemp);
						J1939.Data.RetarderTemp = GetTemp(PGNData, 1, true);
					}
					break;
				case J1939.PGNs.TransmissionFluids:
					if (Helper.IsHexFF16(PGNData, 4) == false)
					{
						AddDataPGNs(J1708.PIDs.TransTemp);
						J1939.Data.TransTemp = GetTemp(PGNData, 4, false);
					}
					break;
				case J1939.PGNs.Brakes:
					if (PGNData[0] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.BrakeAppPressure);
						J1939.Data.BrakeAppPressure = PGNData[0] * 4;
					}
					if (PGNData[1] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.BrakePrimaryPressure);
						J1939.Data.BrakePrimaryPressure = PGNData[1] * 4;
					}
					if (PGNData[2] != 0xFF)
					{
						AddDataPGNs(J1708.PIDs.BrakeSecondaryPressure);
						J1939.Data.BrakeSecondaryPressure = PGNData[2] * 4;
					}
					break;
				case J1939.PGNs.ExhaustBrake:
					if (PGNData[2] != 0xFF) J1939.Data.ExhaustBrake = (short)(PGNData[2] * 0.4);
					break;
				case J1939.PGNs.DEFTank:
					if (PGNData[0] != 0xFF) J1939.Data.DefLevel = PGNData[0] * 0.4;
					if (PGNData[1] != 0xFF) J1939.Data.DefTemp = GetTemp(PGNData, 1, true);
					break;
				case J1939.PGNs.AfterTreatmentDef:
					if (PGNData[0] != 0xFF) J1939.Data.DefFluidTemp = GetTemp(PGNData, 0, true);
					// DEF concentration is 0.25 per bit.
					if (PGNData[1] != 0xFF) J1939.Data.DefConcentration = PGNData[1] * 0.25;
					break;
				case J1939.PGNs.AfterTreatmentInfo:
					// Offsets 32 and 36 need a multi-packet payload. Each value found locks the
					// source through SetSingleSourcePGN, so only the first reporting ECU keeps
					// this mapping.
					if (Helper.IsHexFF32(PGNData, 0) == false)
					{
						SetSingleSourcePGN(Source);
						J1939.Data.DefUsed = Helper.CANToInt32(PGNData, 0) * 0.5;
					}
					if (Helper.IsHexFF32(PGNData, 32) == false)
					{
						SetSingleSourcePGN(Source);
						J1939.Data.RegenTime = (int)Helper.CANToInt32(PGNData, 32);
					}
					if (Helper.IsHexFF32(PGNData, 36) == false)
					{
						SetSingleSourcePGN(Source);
						J1939.Data.RegenDistance = Helper.CANToInt32(PGNData, 36) * 0.125;
					}
					break;
				case J1939.PGNs.AfterTreatmentFuel:
					// Regen state is bits 4–5 of byte 6.
					RegenStates RegenState = (RegenStates)((PGNData[6] >> 4) & 3);
					if (RegenState != RegenStates.NA) J1939.Data.RegenState = RegenState;
					break;
				case J1939.PGNs.DPFPressure:
					if (Helper.IsHexFF16(PGNData, 0) == false) J1939.Data.DPFIntakePressureHiRes = Helper.CANToInt16(PGNData, 0) * 0.1;
					break;
				case J1939.PGNs.DPFExhaustTemp:
					if (Helper.IsHexFF16(PGNData, 0) == false) J1939.Data.DPFExhaustTemp = GetTemp(PGNData, 0, false);
					if (Helper.IsHexFF16(PGNData, 2) == false) J1939.Data.DPFIntakeTemp = GetTemp(PGNData, 2, false);
					break;
				case J1939.PGNs.DPFSootAsh:
					if (PGNData[0] != 0xFF) J1939.Data.DPFSootPercent = PGNData[0];
					if (PGNData[1] != 0xFF) J1939.Data.DPFAshPercent = PGNData[1];
					break;
				case J1939.PGNs.TPMS:
					try
					{
						// A frame with byte 0 at 0xFF, or any frame once a tire data error is set,
						// is skipped.
						if (PGNData[0] == 0xFF || J1939.Data.IsTireDataError) break;
						// The high nibble of byte 0 is the axle and the low nibble the tire
						// number. PressurePro counts from 1, so both are made zero-based.
						int Axle = PGNData[0] >> 4;
						int Number = PGNData[0] & 0b1111;
						if (App.Settings.Data.TPMSVendor == TPMSVendors.PressurePro)
						{
							Axle--;
							Number--;
						}
						// Frames from a source other than TPMS are trailer tires. They are skipped
						// without trailer tires, and their axle is offset; for example, axle 0
						// with TrailerFirstAxle 3 becomes axle 3.
						if (Source != J1939.Sources.TPMS)
						{ 
							//Trailer axles follow the tractor axles
							if (App.Vehicle.HasTrailerTires == false) break; 
							Axle += App.Settings.Data.TrailerFirstAxle;
						}
						if (Axle >= App.Vehicle.TPMSAxles) break; // More received than configured
						if (App.Settings.Data.TPMSVendor == TPMSVendors.PressurePro)
						{
							// On a two-tire axle, PressurePro tire number 3 (after the −1 above)
							// is mapped to slot 1.
							if (App.Settings.Data.TPMSAxles[Axle].Tires == 2 && Number == 3)
							{
								Number = 1;
							}
						}

						// Tire index = tire counts of all earlier axles + tire number. For
						// example, with axles of 2 and 4 tires, axle 1 tire 2 gives index 4.
						int i = 0;
						for (int x = 0; x < Axle; x++)
						{
							i += App.Settings.Data.TPMSAxles[x].Tires;
						}
						i += Number;
						if (i >= App.Vehicle.TPMSTires) break; // More received than configured

						//Pressure error (254) is treated as not available, as is a temperature error with a not available low byte.
						if (App.Settings.Data.TPMSVendor == TPMSVendors.PressurePro)
						{
							if (PGNData[1] == 254)
							{
								PGNData[1] = 255;
							}
							if (PGNData[2] == 255 && PGNData[3] == 254)
							{
								PGNData[3] = 255;
							}
						}

						J1939.Data.Tires[i].Axle = Axle;
						J1939.Data.Tires[i].Number = Number;
						// Pressure is 4 per bit, temperature 0.03125 per bit − 273, and leakage
						// rate 0.1 per bit.
						if (PGNData[1] != 0xFF) J1939.Data.Tires[i].Pressure = PGNData[1] * 4;
						if (Helper.IsHexFF16(PGNData, 2) == false) J1939.Data.Tires[i].Temperature = (Helper.CANToInt16(PGNData, 2) * 0.03125) - 273;

						// Byte 4 packs four two-bit fields: sensor status, tire status, electrical
						// fault and temperature status. The pressure level is the top three bits
						// of byte 7.
						TireSensorStatuses TireSensorStatus = (TireSensorStatuses)(PGNData[4] & 3);
						if (TireSensorStatus != TireSensorStatuses.NA) J1939.Data.Tires[i].SensorStatus = TireSensorStatus;
						TireStatuses TireStatus = (TireStatuses)((PGNData[4] >> 2) & 3);
						if (TireStatus != TireStatuses.NA) J1939.Data.Tires[i].Status = TireStatus;
						TireElectricalFaults TireElectricalFault = (TireElectricalFaults)((PGNData[4] >> 4) & 3);
						if (TireElectricalFault != TireElectricalFaults.NA) J1939.Data.Tires[i].ElectricalFault = TireElectricalFault;
						TireTemperatureStatuses TireTemperatureStatus = (TireTemperatureStatuses)((PGNData[4] >> 6) & 3);
						if (TireTemperatureStatus != TireTemperatureStatuses.NA) J1939.Data.Tires[i].TemperatureStatus = TireTemperatureStatus;
						if (Helper.IsHexFF16(PGNData, 5) == false) J1939.Data.Tires[i].LeakageRate = (Helper.CANToInt16(PGNData, 5) * 0.1);
						TirePressureLevels TirePressure = (TirePressureLevels)((PGNData[7] >> 5) & 7);
						if (TirePressure != TirePressureLevels.NA) J1939.Data.Tires[i].PressureLevel = TirePressure;
					}
					catch (Exception ex)
					{
						// An index outside the configured tires throws here. The alert appears
						// once per connection, since ConnectUI resets IsTPMSAlerted, and this
						// inner catch keeps ProcessPGN's result true.
						if (IsTPMSAlerted == false)
						{
							IsTPMSAlerted = true;
							EventLog.LogMessage("CommData ProcessPGN - TPMS Configuration Mismatch", ex, Helper.GetMethodTrace());
							_ = App.Alert.ShowAlert(Language.Base.TPMS_Title, Language.Base.Alert_TPMSConfiguration);
						}
					}
					break;
				case J1939.PGNs.ComponentId:
					// Engine, cab/body, brakes and transmission each keep their own component
					// record; other sources are ignored.
					if (Source == J1939.Sources.Engine)
					{
						J1939.Data.Engine.UpdateComponent(PGNData);
					}
					else if (Source == J1939.Sources.Cab || Source == J1939.Sources.Body)
					{
						J1939.Data.CabBody.UpdateComponent(PGNData);
					}
					else if (Source == J1939.Sources.Brakes)
					{
						J1939.Data.Brakes.UpdateComponent(PGNData);
					}
					else if (Source == J1939.Sources.Transmission)
					{
						J1939.Data.Transmission.UpdateComponent(PGNData);
					}
					break;
				case J1939.PGNs.SoftwareId:
					if (Source == J1939.Sources.Engine)
					{
						J1939.Data.Engine.UpdateSoftwareId(PGNData);
					}
					else if (Source == J1939.Sources.Cab || Source == J1939.Sources.Body)
					{
						J1939.Data.CabBody.UpdateSoftwareId(PGNData);
					}
					else if (Source == J1939.Sources.Brakes)
					{
						J1939.Data.Brakes.UpdateSoftwareId(PGNData);
					}
					else if (Source == J1939.Sources.Transmission)
					{
						J1939.Data.Transmission.UpdateSoftwareId(PGNData);
					}
					break;
				case J1939.PGNs.VehicleId:
					if (Source == J1939.Sources.Engine)
					{
						// The VIN is taken when bytes 4–5 are not 0xFFFF. Engine2 is ignored, as
						// in VehicleDist.
						if (Helper.IsHexFF16(PGNData, 4) == false)
						{
							AddRequestedVINPID();
							J1939.Data.Engine.VIN = Helper.CANToString(PGNData);
						}
					}
					else if (Source != J1939.Sources.Engine2)
					{
						if (Helper.IsHexFF16(PGNData, 4) == false)
						{
							AddRequestedVINPID();
							J1939.Data.CabBody.VIN = Helper.CANToString(PGNData);
						}
					}
					break;
				case J1939.PGNs.EngineConfig:
					// Max torque is the 16-bit field at byte 19, and its request is then removed
					// from the adapter. The setting is stored in the user's units, converted with
					// NmToFtLb when not metric. A non-zero setting also means AddBAMRTS no longer
					// adds BAM PGNs for it alone.
					if (Helper.IsHexFF16(PGNData, 19) == false)
					{
						J1939.Data.MaxTorque = (short)Helper.CANToInt16(PGNData, 19);
						await RemovePid(BFPIDs.MaxTorque);
						int MaxTorque;
						if (App.Settings.Data.Metric)
						{
							MaxTorque = J1939.Data.MaxTorque;
						}
						else
						{
							MaxTorque = (short)Helper.Round(J1939.Data.MaxTorque * Const.NmToFtLb);
						}
						if (MaxTorque != App.Settings.Data.MaxTorque)
						{
							App.Settings.Data.MaxTorque = MaxTorque;
							App.Settings.IsUpdated = true;
							EventLog.LogMessage("Retrieved MaxTorque=" + App.Settings.Data.MaxTorque, false);
						}
					}
					break;
				case J1939.PGNs.DM1:
					// DM1 updates active faults per source and marks the fault-related PIDs as
					// supplied by J1939.
					J1939.Data.ActiveFaults.Update((byte)Source, PGNData);
					AddDataPGNs(J1708.PIDs.Diagnostics);
					AddDataPGNs(J1708.PIDs.FaultLamps);
					AddDataPGNs(J1708.PIDs.ClearFaultResponse);
					break;
				case J1939.PGNs.DM2:
					J1939.Data.InActiveFaults.Update((byte)Source, PGNData);
					break;
				case J1939.PGNs.DM4:
					J1939.Data.FreezeFrames.Update((byte)Source, PGNData);
					break;
				case J1939.PGNs.TP_CM_BAM:
					// Transport-protocol frames feed the reassembly handlers, and a completed
					// message comes back into ProcessPGN under its real PGN.
					Get_BAM(Source, PGNData);
					break;
				case J1939.PGNs.TP_DT_BAM:
					await Get_BAM_Data(Source, PGNData);
					break;
				case J1939.PGNs.TP_CM_RTS:
					await Get_RTS(Source, PGNData);
					break;
				case J1939.PGNs.TP_DT_RTS:
					await Get_RTS_Data(Source, PGNData);
					break;
			}

			// Reached only when no case threw.
			CheckSyncPGNs(Source, PGN, PGNData);
		}
		catch (Exception ex)
		{
			await App.RaiseSystemError("CommData ProcessPGN PGN=" + J1939.PGN + ", Source=" + J1939.Source, ex, Helper.GetMethodTrace());
			return(false);
		}
		return(true);
	}

	//*****************************************************************
	//
	// Common
	//
	//*****************************************************************

	private double GetTemp(byte[] PGNData, int Offset, bool IsSingleByte)
	{
        // Single-byte temperatures use an offset of −40, so raw 130 gives 90. Two-byte ones use
        // 0.03125 per bit minus 273, so raw 12000 gives 375 − 273 = 102.
        if (IsSingleByte)
		{ 
			return (PGNData[Offset] - 40);
		}
		else
		{
			return (Helper.CANToInt16D(PGNData, Offset) * 0.03125 - 273);
		}
	}

	//*****************************************************************
	//
	// Sync PID Routines
	//
	//*****************************************************************

	private void CheckSyncPGNs(J1939.Sources Source, J1939.PGNs PGN, byte[] PGNData)
	{
		// Stores the last processed PGN, its source and a copy of its data in J1939, except for
		// transport-protocol and Ping frames. The copy keeps later changes to the caller's array
		// out of J1939.PGNData.
		switch (PGN)
		{
			case J1939.PGNs.TP_DT_RTS:
			case J1939.PGNs.TP_DT_BAM:
			case J1939.PGNs.TP_CM_RTS:
			case J1939.PGNs.TP_CM_BAM:
			case J1939.PGNs.Ping:
				break;
			default:
				J1939.PGN = PGN;
				J1939.Source = Source;
				J1939.PGNData = new byte[PGNData.Length];
				Array.Copy(PGNData, J1939.PGNData, PGNData.Length);
				break;

		}
	}

	private void SetSingleSourcePGN(J1939.Sources Source)
	{
		// Runs once: the first source that reports after-treatment values keeps the
		// AfterTreatmentInfo mapping, and the other four candidate sources are removed from
		// J1939.PidSources.
		if (AfterTreatmentSource != J1939.Sources.Global) return;
		AfterTreatmentSource = Source;

		if (Source != J1939.Sources.Engine) J1939.PidSources.Remove(BFPIDs.AfterTreatmentInfo, J1939.Sources.Engine);
		if (Source != J1939.Sources.Cab) J1939.PidSources.Remove(BFPIDs.AfterTreatmentInfo, J1939.Sources.Cab);
		if (Source != J1939.Sources.Body) J1939.PidSources.Remove(BFPIDs.AfterTreatmentInfo, J1939.Sources.Body);
		if (Source != J1939.Sources.Instruments) J1939.PidSources.Remove(BFPIDs.AfterTreatmentInfo, J1939.Sources.Instruments);
		if (Source != J1939.Sources.AfterTreatment) J1939.PidSources.Remove(BFPIDs.AfterTreatmentInfo, J1939.Sources.AfterTreatment);
	}

	private SwitchStates CheckSwitch(int Switch)
	{
		// Two-bit switch: 0, 1 and 2 map directly to SwitchStates and 3 means not available. For
		// example, 0b1101 masks to 01.
		Switch &= 0b11;
		if (Switch == 3)
		{
			return SwitchStates.NA;
		}
		else
		{
			return (SwitchStates)Switch;
		}
	}

	//*****************************************************************
	//
	// Security and State Functions
	//
	//*****************************************************************

	private async Task<bool> GetAdapterVersion3(int DataPointer, byte[] DataBuffer)
	{
		int DataLength;
		int[] FWVersion, HWVersion;
		try
		{
			// Pre-4.0 version reply: firmware major and minor at bytes 1–2, hardware major and
			// minor at 3–4, and the firmware's third part at 5. Array.Copy widens each byte to an
			// int.
			DataLength = 2;
			FWVersion = new int[4];
			HWVersion = new int[4];
			Array.Copy(DataBuffer, DataPointer, FWVersion, 0, DataLength);
			DataPointer += DataLength;
			Array.Copy(DataBuffer, DataPointer, HWVersion, 0, DataLength);
			if (HWVersion[0] == 151)
			{
				//Hardware version 151.0.0 is reported as 4.1.0.
				HWVersion[0] = 4;
				HWVersion[1] = 1;
				HWVersion[2] = 0;
				Email.SendNotification("CommData GetAdapterVersion3 - Hardware version 151.0.0 changed to 4.1.0, DataPointer=" + DataPointer +
					", MessageBuffer=" + Helper.BytesToHexString(DataBuffer, true, 0), (string)null);
			}
			DataPointer += DataLength;
			FWVersion[2] = DataBuffer[DataPointer];
			DataPointer++;
		}
		catch
		{
			// A frame too short for these reads is reported as a corrupted version, which ends the
			// connection.
			await InvalidAdapterVersion("GetAdapterVersion", "Corrupted Firmware/Hardware");
			return (false);
		}

		// A major and minor of zero in either version means the field is absent, which fails the
		// connection with InvalidAdapterVersion.
		if (FWVersion[0] == 0 && FWVersion[1] == 0)
		{
			await InvalidAdapterVersion("GetAdapterVersion", "Missing Firmware Version");
			return (false);
		}
		else if (HWVersion[0] == 0 && HWVersion[1] == 0)
		{
			await InvalidAdapterVersion("GetAdapterVersion", "Missing Hardware Version");
			return (false);
		}

		Adapter.HWVersion = HWVersion;
		Adapter.FWVersion = FWVersion;

		// Every adapter reaching this point is treated as 3.23 or later, and notifications are
		// switched on in the settings.
		Adapter.IsFWVersion_3_23_Plus = true;

		App.Settings.Data.IsNotificationsOn = true;
		App.Settings.IsUpdated = true;

		DataLength = 8;
		DataPointer += DataLength;    //Skip over string

		// The platform and build-date request follow; CheckPid sends the app version after this
		// returns true.
		await SendPlatform3();
		await SendGetBuildDate();
		return (true);
    }

	private async Task GetBuildDate3(int DataPointer, byte[] DataBuffer)
	{
		int DataLength;
        // Pre-4.0 build-date reply: 4 firmware version bytes, 3 firmware date bytes, a 4.1-board
        // flag, 3 build-date bytes, 3 skipped bytes, build location, then test status at index 16.
        int[] FWVersion = new int[4];
        DataLength = 4;
		Array.Copy(DataBuffer, DataPointer, FWVersion, 0, DataLength);
		Adapter.FWVersion = FWVersion;
		DataPointer += DataLength;

		int[] FirmDate = new int[3];
		DataLength = 3;
		Array.Copy(DataBuffer, DataPointer, FirmDate, 0, DataLength);
		Adapter.FirmwareDate = FirmDate;
		DataPointer += DataLength;
		Adapter.Is41Board = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		int[] BuildDate;
		DataPointer++;
        BuildDate = new int[3];
		DataLength = 3;
		Array.Copy(DataBuffer, DataPointer, BuildDate, 0, DataLength);
		Adapter.BuildDate = BuildDate;
		DataPointer += DataLength + 3;
		Adapter.BuildLocation = (BuildLocations)DataBuffer[DataPointer];
		DataPointer++;
		Adapter.TestStatus = (TestStatuses)DataBuffer[DataPointer];
		// A board other than 4.1 that reports no test status counts as a successful test.
		if (Adapter.Is41Board == false && Adapter.TestStatus == TestStatuses.NA) Adapter.TestStatus = TestStatuses.TestSuccess;
		await CheckBuildDate();
	}

	public async Task SendBuildDate3()
	{
		// Sets the adapter's build date to today, as the four bytes Helper.DateTimeToBytes
		// returns.
		byte[] Pid = new byte[5];
		Pid[0] = (byte)PIDCommands.SetBuildDate;
		byte[] DateBytes = Helper.DateTimeToBytes(DateTime.Now);
		Pid[1] = DateBytes[0];
		Pid[2] = DateBytes[1];
		Pid[3] = DateBytes[2];
		Pid[4] = DateBytes[3];
		await SendData(Pid);
	}

	private async Task SendVersions3()
	{
		await SendGetVersion3();
	}

	private async Task SendAppVersion3()
	{
		// The pre-4.0 app version carries only the major and minor parts.
		byte[] Pid =
		[
			(byte)PIDCommands.AppVersion,
			(byte)App.SoftwareVersion[0],
			(byte)App.SoftwareVersion[1]
		];
		await SendData(Pid);
	}

	private async Task SendPlatform3()
	{
		// Sends the app's minor version together with the platform code.
		byte[] Pid =
		[
			(byte)PIDCommands.Platform,
			(byte)App.SoftwareVersion[1],
			(byte)App.Platform
		];
		await SendData(Pid);
	}

	public async Task SendGetVersion3()
	{
		await SendPid(PIDCommands.GetVersion);
	}

	public async Task SendGetVariables3()
	{
		// Each setting is read with its own command. On the home page they go as sync commands,
		// each waiting for its reply; elsewhere they are queued without waiting.
		PIDCommands[] Pid =
		[
			PIDCommands.GetAdapterSource,
			PIDCommands.Get500kBus,
			PIDCommands.GetJ1708KeepPortOpen,
			PIDCommands.GetPerformanceMode,
			PIDCommands.GetSleepMode,
			PIDCommands.GetLedBrightness,
			PIDCommands.GetNotificationsOnOff,
			PIDCommands.GetVariables,
			PIDCommands.GetCANAvailable,
			PIDCommands.GetJ1708Available
		];
        if (App.IsHomePage)
        {
            await SendSyncPids(Pid);
        }
        else
        {
            await SendPids(Pid);
        }
    }

	private async Task GetAdapterVariables3(byte[] MessageData, int DataPointer)
	{
		try
		{
			// Layout: heartbeat timeout (1), send buffer size (2), performance interval (2), send
			// interval (1), one unused byte, J1708 bus timeout (2), J1708 buffer size (2), J1708
			// idle time (2), CAN speed (1), OBD2 flag (1).
			Adapter.HeartbeatTimeout = MessageData[DataPointer];
			DataPointer++;
			Adapter.SendBufferSize = Helper.BytesToUInt16(MessageData, DataPointer);
			DataPointer += 2;
			Adapter.PerformanceInterval = Helper.BytesToUInt16(MessageData, DataPointer);
			DataPointer += 2;
			Adapter.SendDataInterval = MessageData[DataPointer];
			DataPointer++;
			DataPointer++;  //Not used
			Adapter.J1708BusTimeout = Helper.BytesToUInt16(MessageData, DataPointer);
			DataPointer += 2;
			Adapter.J1708BufferSize = Helper.BytesToUInt16(MessageData, DataPointer);
			DataPointer += 2;
			// Idle time is sent in hundredths, so raw 1040 gives 10.4.
			Adapter.J1708IdleTime = Helper.BytesToUInt16D(MessageData, DataPointer) / 100;
			DataPointer += 2;
			Adapter.CanBusSpeed = (CanBusSpeeds)MessageData[DataPointer];
			DataPointer++;
			Adapter.IsOBD2 = Helper.ByteToBoolean(MessageData[DataPointer]);
			// ResetVariables fills any zero settings from these adapter values before they are
			// compared.
			ResetVariables();

			DataRetrieved = true;
			// The app's settings are pushed once per connection; later variables replies only
			// update the adapter model.
			if (VariableDataInitialized == false) await SendAdapterVariables3();
			VariableDataInitialized = true;
		}
		catch (Exception ex)
		{
			await App.RaiseSystemError("CommData GetAdapterVariables3", ex, Helper.GetMethodTrace());
		}
	}

	public async Task SendAdapterVariables3()
	{
		//This is split up because the Adapter does not accept too much data at once.
		await SendAdapterVariables3a();
		await SendAdapterVariables3b();
		await SendAdapterVariables3c();
	}

	private async Task SendAdapterVariables3a()
	{
		bool IsUpdatingVariables = false;
		bool IsUpdatingPerformanceInterval = false;
		// A setting of zero means "use the adapter's value" and doesn't trigger an update;
		// SendDataInterval and J1708BusTimeout are compared as they are.
		if (App.Settings.Data.SendBufferSize > 0 && Adapter.SendBufferSize != App.Settings.Data.SendBufferSize) IsUpdatingVariables = true;
		if (Adapter.SendDataInterval != App.Settings.Data.SendDataInterval) IsUpdatingVariables = true;
		if (Adapter.J1708BusTimeout != App.Settings.Data.J1708BusTimeout) IsUpdatingVariables = true;
		if (App.Settings.Data.PerformanceInterval > 0 && Adapter.PerformanceInterval != App.Settings.Data.PerformanceInterval)
		{
			IsUpdatingVariables = true;
			IsUpdatingPerformanceInterval = true;
		}
		if (App.Settings.Data.J1708BufferSize > 0 && Adapter.J1708BufferSize != App.Settings.Data.J1708BufferSize) IsUpdatingVariables = true;
		if (App.Settings.Data.J1708IdleTime > 0 && Adapter.J1708IdleTime != App.Settings.Data.J1708IdleTime) IsUpdatingVariables = true;
		if (IsUpdatingVariables) await SendVariables3(IsUpdatingPerformanceInterval);
		ResetVariables();
	}

	private async Task SendAdapterVariables3b()
	{
		// Each value is copied into the adapter model before sending, so the model matches what
		// was sent.
		if (App.Settings.Data.Force500KBus != Adapter.Force500KBus)
		{
			Adapter.Force500KBus = App.Settings.Data.Force500KBus;
			await SendForce500kBus();
		}
		// Ignore flags, and the OBD settings when OBD2 is in use, are sent as sync commands. BAM
		// filters are sent when J1939 or OBD2 is in use.
		await SendIgnoreDataBus();
		if (OBD2.IgnoreBus == false) await SendOBDSettings();
		if (J1939.IgnoreBus == false || OBD2.IgnoreBus == false)
		{
			await SendBAMPGNs(J1939.BAMFilterPGNs);
			await SendBAMSources(J1939.BAMFilterSources);
		}
	}

	private async Task SendAdapterVariables3c()
	{
		// Only values that differ from the adapter's are sent, one command each.
		if (App.Settings.Data.SleepMode != Adapter.SleepMode)
		{
			Adapter.SleepMode = App.Settings.Data.SleepMode;
			await SendSleepMode();
		}
		if (App.Settings.Data.LedBrightness != Adapter.LedBrightness)
		{
			Adapter.LedBrightness = App.Settings.Data.LedBrightness;
			await SendLedBrightness();
		}
		if (App.Settings.Data.IsPerformanceModeOn != Adapter.IsPerformanceModeOn)
		{
			Adapter.IsPerformanceModeOn = App.Settings.Data.IsPerformanceModeOn;
			await SendPerformanceModeOnOff(App.Settings.Data.IsPerformanceModeOn);
		}
		if (App.Settings.Data.IsNotificationsOn != Adapter.IsNotificationsOn)
		{
			Adapter.IsNotificationsOn = App.Settings.Data.IsNotificationsOn;
			await SendNotificatonsOnOff();
		}
		if (App.Settings.Data.J1708KeepPortOpen != Adapter.J1708KeepPortOpen)
		{
			Adapter.J1708KeepPortOpen = App.Settings.Data.J1708KeepPortOpen;
			await SendJ1708KeepPortOpen();
		}
		if (App.Settings.Data.J1939Source != Adapter.J1939Source || App.Settings.Data.J1708MID != Adapter.J1708MID)
		{
			Adapter.J1939Source = App.Settings.Data.J1939Source;
			Adapter.J1708MID = App.Settings.Data.J1708MID;
			await SendAdapterSource();
		}
	}

	private async Task SendVariables3(bool IsUpdatingPerformanceInterval = false)
	{ 
		if (App.IsConnected == false) return;
		// When the performance interval changes, performance mode is switched off around the
		// update and then set back to the configured value.
		if (IsUpdatingPerformanceInterval) await SendPerformanceModeOnOff(false);
		// 13-byte SetVariables: the adapter's own heartbeat timeout is sent back unchanged,
		// followed by the app's settings, with each two-byte value split by Helper.UInt16ToBytes.
		byte[] Pids = new byte[13];
		Pids[0] = (byte)PIDCommands.SetVariables;
		Pids[1] = Adapter.HeartbeatTimeout;
		byte[] DataBytes = Helper.UInt16ToBytes(App.Settings.Data.SendBufferSize);
		Pids[2] = DataBytes[0];
		Pids[3] = DataBytes[1];
		DataBytes = Helper.UInt16ToBytes(App.Settings.Data.PerformanceInterval);
		Pids[4] = DataBytes[0];
		Pids[5] = DataBytes[1];
		Pids[6] = App.Settings.Data.SendDataInterval;
		DataBytes = Helper.UInt16ToBytes((ushort)App.Settings.Data.J1708BusTimeout);
		Pids[7] = DataBytes[0];
		Pids[8] = DataBytes[1];
		DataBytes = Helper.UInt16ToBytes(App.Settings.Data.J1708BufferSize);
		Pids[9] = DataBytes[0];
		Pids[10] = DataBytes[1];
		// Idle time is sent in rounded hundredths, so 10.4 becomes 1040.
		DataBytes = Helper.UInt16ToBytes((ushort)Math.Round(App.Settings.Data.J1708IdleTime * 100));
		Pids[11] = DataBytes[0];
		Pids[12] = DataBytes[1];
		await SendData(Pids);
		// The CAN/OBD availability settings are sent after every variables update on this path.
		await App.CommData.SendCanAvailableOBDPGN();
		if (IsUpdatingPerformanceInterval) await SendPerformanceModeOnOff(App.Settings.Data.IsPerformanceModeOn);
	}

	public async Task SendIgnoreDataBus()
	{
		byte[] Pids =
		[
			(byte)PIDCommands.SetIgnoreDataBus,
			Helper.BooleanToByte(J1939.IgnoreBus),
			Helper.BooleanToByte(J1708.IgnoreBus),
			Helper.BooleanToByte(OBD2.IgnoreBus)
		];
		await SendSyncData(Pids);
    }

    public async Task SendPerformanceModeOnOff(bool IsPerformanceModeOn)
    {
		if (J1939.IgnoreBus) return;
        byte[] Pids =
		[
			(byte)PIDCommands.SetPerformanceMode,
			Helper.BooleanToByte(IsPerformanceModeOn)
		];
		await SendSyncData(Pids);
    }

    public async Task SendNotificatonsOnOff()
	{
		byte[] Pids = 
		[
			(byte)PIDCommands.SetNotificationsOnOff, 
			Helper.BooleanToByte(App.Settings.Data.IsNotificationsOn)
		];
		await SendData(Pids);
    }

	public async Task SendAdapterSource()
	{
		byte[] Pids = [(byte)PIDCommands.SetAdapterSource, App.Settings.Data.J1939Source, App.Settings.Data.J1708MID];
		await SendData(Pids);
	}

	public async Task SendJ1708KeepPortOpen()
	{
		byte[] Pids =
		[
			(byte)PIDCommands.SetJ1708KeepPortOpen,
			Helper.BooleanToByte(App.Settings.Data.J1708KeepPortOpen)
		];
		await SendData(Pids);
	}

	public async Task SendForce500kBus()
	{
        byte[] Pids =
        [
            (byte)PIDCommands.Set500kBus,
			Helper.BooleanToByte(App.Settings.Data.Force500KBus)
        ];
        await SendData(Pids);
    }

    public async Task SendOBDSettings()
    {
        byte[] Pids =
        [
            (byte)PIDCommands.SetCanAvailableOBDPGN,
			(byte)OBD2.CANSetting
        ];
        await SendSyncData(Pids);
    }

	public async Task SendCanAvailableOBDPGN(bool SetDefault = false)
	{
		if (J1939.IgnoreBus && OBD2.IgnoreBus) return;
		// Layout: command byte, a zero, a flag telling whether the CAN-available PGN is in
		// J1939.BAMPGNs, that PGN as two bytes, the OBD-available PID, and the SetDefault flag.
		byte[] Pids = new byte[7];
		Pids[0] = 213;
		Pids[1] = 0;
		bool CanAvailable = J1939.BAMPGNs.Contains((J1939.PGNs)(int)App.Settings.Data.CANAvailablePGN);
		Pids[2] = Helper.BooleanToByte(CanAvailable);
		byte[] DataBytes = Helper.UInt16ToBytes(App.Settings.Data.CANAvailablePGN);
		Pids[3] = DataBytes[0];
		Pids[4] = DataBytes[1];
		Pids[5] = App.Settings.Data.OBDAvailablePID;
		Pids[6] = Helper.BooleanToByte(SetDefault);
		await SendData(Pids);
	}

	public async Task SendSecurity1(PIDCommands SecureCommand1)
	{
		string OriginalUserNamePassword = "";
		string NewUserNamePassword = "";
		// Stored credentials are decrypted, and a non-empty user name/password is sent encrypted.
		Encryption.DecryptUserNamePassword(ref OriginalUserNamePassword, ref NewUserNamePassword);
		string UserNamePassword = Encryption.GetUserNamePassword(OriginalUserNamePassword, NewUserNamePassword);
		bool IsUserPassword;
		if (UserNamePassword != "")
		{
			IsUserPassword = true;
		}
		else
		{
			IsUserPassword = false;
		}
		// With no user name/password but SecureDevice set, the device id is sent in its place,
		// still flagged as a user password.
		if (App.Settings.Data.SecureDevice && UserNamePassword == "")
		{
			IsUserPassword = true;
			UserNamePassword = App.Settings.Data.DeviceId;
		}
		await SendData(GetSecurityPids(SecureCommand1, UserNamePassword, IsUserPassword, true));
	}

	public async Task SendSecurity2(PIDCommands SecureCommand2)
	{
		string HashString = "";
		// Builds the adapter-address string with separators removed, upper-cased, and leading
		// zeros dropped.
		string DeviceID = Adapter.DeviceAddress.Replace("-", "").Replace(":", "").ToUpper();

        for (int i = 0; i < DeviceID.Length; i++)
        {
            string Chars = DeviceID.Substring(i, 1);
            if (Chars != "0" || HashString != "") HashString += Chars;
        }

        // Only the last 250 characters are kept; for example, a 260-character string loses its
        // first 10.
        int Truncate = HashString.Length - 250;
        if (Truncate > 0) HashString = HashString.Substring(Truncate, HashString.Length - Truncate);
        // The address is encrypted only when SecureAdapter is set; otherwise an empty payload is
        // sent.
        await SendData(GetSecurityPids(SecureCommand2, HashString, App.Settings.Data.SecureAdapter, true));
    }

    /// <summary>
    /// Frame: command, payload length, payload. The payload is the encrypted string when IsSecured,
    /// and empty otherwise.
    /// </summary>
    private byte[] GetSecurityPids(PIDCommands PIDCommand, string HashString, bool IsSecured, bool LogMessage = false)
    {
        byte[] EncryptedBytes;
        if (IsSecured)
        {
            EncryptedBytes = Encryption.EncryptBytes(HashString);
        }
        else
        {
            EncryptedBytes = new byte[0];
        }

        int MaxLength = 249;
        //Messages over the multipacket limit are folded into the maximum length.
        if (EncryptedBytes.Length > MaxLength)
        {
            if (LogMessage) EventLog.LogMessage("CommData GetSecurityPids - EncryptedBytes too long to send, Length=" + EncryptedBytes.Length + ", Reducing Length to " +
                MaxLength + ", Pid=" + PIDCommand, false);
            int DataLength = EncryptedBytes.Length;
            byte[] TruncatedBytes = new byte[MaxLength];
            Array.Copy(EncryptedBytes, TruncatedBytes, TruncatedBytes.Length);
            //Add remainder of message to first portion.
            byte[] TruncatedPart;
            // Bytes past 249 are added, with byte wraparound, onto the first bytes in chunks of up
            // to 249. For example, 300 encrypted bytes keep bytes 0–248 and add bytes 249–299 onto
            // positions 0–50.
            for (int IndexL = MaxLength; IndexL < DataLength; IndexL += TruncatedPart.Length)
            {
                int BytesLeft = DataLength - IndexL;
                if (BytesLeft >= MaxLength)
                {
                    TruncatedPart = new byte[MaxLength];
                }
                else
                {
                    TruncatedPart = new byte[BytesLeft];
                }
                Array.Copy(EncryptedBytes, IndexL, TruncatedPart, 0, TruncatedPart.Length);
                for (int IndexM = 0; IndexM < TruncatedPart.Length; IndexM++)
                {
                    TruncatedBytes[IndexM] += TruncatedPart[IndexM];
                }
            }
            EncryptedBytes = TruncatedBytes;
        }
        // The length byte is at most 249, so it fits in one byte.
        byte[] Pids = new byte[2 + EncryptedBytes.Length];
        Pids[0] = (byte)PIDCommand;
        Pids[1] = (byte)EncryptedBytes.Length;
        Array.Copy(EncryptedBytes, 0, Pids, 2, EncryptedBytes.Length);
        return Pids;
    }

    private async Task GetBuildDate4(int DataPointer, byte[] DataBuffer)
	{
		int DataLength;
		// 4.0+ build-date reply: 3 build-date bytes, build location, test status. A test status of
		// NA counts as success.
		int[] BuildDate = new int[3];
		DataLength = 3;
		Array.Copy(DataBuffer, DataPointer, BuildDate, 0, DataLength);
		Adapter.BuildDate = BuildDate;
		DataPointer += DataLength;
		Adapter.BuildLocation = (BuildLocations)DataBuffer[DataPointer];
		DataPointer++;
		Adapter.TestStatus = (TestStatuses)DataBuffer[DataPointer];
		if (Adapter.TestStatus == TestStatuses.NA) Adapter.TestStatus = TestStatuses.TestSuccess;
		await CheckBuildDate();
	}

	public async Task SendBuildDate4()
	{
		byte[] Pids = new byte[4];
		Pids[0] = (byte)PIDCommands.SetBuildDate;
		DateTime CurrTime = DateTime.Now;
		// The year is sent as an offset from Const.BaseYear, followed by month and day.
		Pids[1] = (byte)(CurrTime.Year - Const.BaseYear);
		Pids[2] = (byte)CurrTime.Month;
		Pids[3] = (byte)CurrTime.Day;
		await SendData(Pids);
	}

	private async Task SendVersions4()
	{
		await SendAppVersion4();
	}


	private async Task SendAppVersion4()
	{
		// The 4.0+ app version carries three version parts plus the platform.
		byte[] Pids =
		[
			(byte)PIDCommands.AppVersion,
			(byte)App.SoftwareVersion[0],
			(byte)App.SoftwareVersion[1],
			(byte)App.SoftwareVersion[2],
			(byte)App.Platform
		];
		await SendData(Pids);
	}

	public async Task SendGetVariables4()
	{
		await SendPid(PIDCommands.GetVariables);
	}

	private async Task GetAdapterVariables4(byte[] DataBuffer)
	{
		// 4.1+ firmware uses a different field order, which GetVariables41 parses.
		if (Adapter.IsFWVersion_4_1_Plus)
		{
			await GetVariables41(DataBuffer);
		}
		else
		{
			await GetVariables4(DataBuffer);
		}
	}

	private async Task GetVariables4(byte[] DataBuffer)
	{
		// Single-byte values sit at fixed offsets 1–17. Two-byte values follow from 18 to 27, then
		// two unused bytes, the 4.1-board flag at 30 and three firmware-date bytes.
		Adapter.J1939Source = DataBuffer[1];
		Adapter.J1708MID = DataBuffer[2];
		Adapter.Is500KBus = Helper.ByteToBoolean(DataBuffer[3]);
		Adapter.Force500KBus = Helper.ByteToBoolean(DataBuffer[4]);
		Adapter.Is1MBus = Helper.ByteToBoolean(DataBuffer[5]);
		Adapter.Force1MBus = Helper.ByteToBoolean(DataBuffer[6]);
		Adapter.J1708KeepPortOpen = Helper.ByteToBoolean(DataBuffer[7]);
		Adapter.IsPerformanceModeOn = Helper.ByteToBoolean(DataBuffer[8]);
		Adapter.SleepMode = (SleepModes)DataBuffer[9];
		Adapter.LedBrightness = DataBuffer[10];
		Adapter.IsNotificationsOn = Helper.ByteToBoolean(DataBuffer[11]);
		Adapter.SendDataInterval = DataBuffer[12];
		Adapter.IgnoreJ1939 = Helper.ByteToBoolean(DataBuffer[13]);
		Adapter.IgnoreJ1708 = Helper.ByteToBoolean(DataBuffer[14]);
		Adapter.IgnoreOBD2 = Helper.ByteToBoolean(DataBuffer[15]);
		Adapter.CanBusSpeed = (CanBusSpeeds)DataBuffer[16];
		Adapter.IsOBD2 = Helper.ByteToBoolean(DataBuffer[17]);
		int DataPointer = 18;
		Adapter.SendBufferSize = Helper.BytesToUInt16(DataBuffer, DataPointer);
		DataPointer += 2;
		Adapter.PerformanceInterval = Helper.BytesToUInt16(DataBuffer, DataPointer);
		DataPointer += 2;
		Adapter.J1708BusTimeout = Helper.BytesToUInt16(DataBuffer, DataPointer);
		DataPointer += 2;
		Adapter.J1708BufferSize = Helper.BytesToUInt16(DataBuffer, DataPointer);
		DataPointer += 2;
		Adapter.J1708IdleTime = Helper.BytesToUInt16D(DataBuffer, DataPointer) / 100;
		DataPointer += 2;
		//Two unused fields
		DataPointer++;
		DataPointer++;
		Adapter.Is41Board = Helper.ByteToBoolean(DataBuffer[DataPointer]);								DataPointer++;
		int[] FirmDate = new int[3];
		Array.Copy(DataBuffer, DataPointer, FirmDate, 0, 3);
		Adapter.FirmwareDate = FirmDate;
		DataPointer += 3;

		ResetVariables();
		// The app's settings are then compared with these values and pushed where they differ.
		await SendAdapterVariables4();
	}


	private async Task GetVariables41(byte[] DataBuffer)
	{
		// Read in sequence from byte 1: board flag, CAN speed, OBD2 flag and firmware date, then
		// the settings, including the connection timeouts and OBD2 CAN setting, with the two-byte
		// values last.
		int DataPointer = 1;

		Adapter.Is41Board = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		Adapter.CanBusSpeed = (CanBusSpeeds)DataBuffer[DataPointer];
		DataPointer++;
		Adapter.IsOBD2 = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		int[] FirmDate = new int[3];
		Array.Copy(DataBuffer, DataPointer, FirmDate, 0, 3);
		Adapter.FirmwareDate = FirmDate;
		DataPointer += 3;

		Adapter.J1939Source = DataBuffer[DataPointer];
		DataPointer++;
		Adapter.J1708MID = DataBuffer[DataPointer];
		DataPointer++;
		Adapter.Force500KBus = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		Adapter.Force1MBus = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		Adapter.IgnoreJ1939 = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		Adapter.IgnoreJ1708 = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		Adapter.IgnoreOBD2 = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		Adapter.J1708KeepPortOpen = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		Adapter.SleepMode = (SleepModes)DataBuffer[DataPointer];
		DataPointer++;
		Adapter.LedBrightness = DataBuffer[DataPointer];
		DataPointer++;
		Adapter.IsNotificationsOn = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		Adapter.OBD2CANSetting = DataBuffer[DataPointer];
		DataPointer++;

		Adapter.AdapterConnectionTimeout = DataBuffer[DataPointer];
		DataPointer++;
		Adapter.AdapterDisconnectionTimeout = DataBuffer[DataPointer];
		DataPointer++;
		Adapter.IsPerformanceModeOn = Helper.ByteToBoolean(DataBuffer[DataPointer]);
		DataPointer++;
		Adapter.SendDataInterval = DataBuffer[DataPointer];
		DataPointer++;

		Adapter.SendBufferSize = Helper.BytesToUInt16(DataBuffer, DataPointer);
		DataPointer += 2;
		Adapter.PerformanceInterval = Helper.BytesToUInt16(DataBuffer, DataPointer);
		DataPointer += 2;
		Adapter.J1708BusTimeout = Helper.BytesToUInt16(DataBuffer, DataPointer);
		DataPointer += 2;
		Adapter.J1708BufferSize = Helper.BytesToUInt16(DataBuffer, DataPointer);
		DataPointer += 2;
		Adapter.J1708IdleTime = Helper.BytesToUInt16D(DataBuffer, DataPointer) / 100;
		DataPointer += 2;

		ResetVariables();
		await SendAdapterVariables4();
	}

	public async Task SendAdapterVariables4()
	{
		// BAM filters are sent whenever J1939 or OBD2 is in use, before the variables are
		// compared.
		if (J1939.IgnoreBus == false || OBD2.IgnoreBus == false)
		{
			await SendBAMPGNs(J1939.BAMFilterPGNs);
			await SendBAMSources(J1939.BAMFilterSources);
		}
		// Any difference between settings and adapter leads to one full SetVariables. Size,
		// interval and idle-time settings of zero are skipped, as on the pre-4.0 path.
		bool IsUpdatingVariables = false;

		if (App.Settings.Data.SleepMode != Adapter.SleepMode) IsUpdatingVariables = true;
		if (App.Settings.Data.LedBrightness != Adapter.LedBrightness) IsUpdatingVariables = true;
		if (App.Settings.Data.IsPerformanceModeOn != Adapter.IsPerformanceModeOn) IsUpdatingVariables = true;
		if (App.Settings.Data.IsNotificationsOn != Adapter.IsNotificationsOn) IsUpdatingVariables = true;
		if (App.Settings.Data.J1708KeepPortOpen != Adapter.J1708KeepPortOpen) IsUpdatingVariables = true;
		if (App.Settings.Data.J1939Source != Adapter.J1939Source) IsUpdatingVariables = true;
		if (App.Settings.Data.J1708MID != Adapter.J1708MID) IsUpdatingVariables = true;
		if (App.Settings.Data.Force500KBus != Adapter.Force500KBus) IsUpdatingVariables = true;
		if (App.Settings.Data.Force1MBus != Adapter.Force1MBus) IsUpdatingVariables = true;
		if (J1939.IgnoreBus != Adapter.IgnoreJ1939) IsUpdatingVariables = true;
		if (J1708.IgnoreBus != Adapter.IgnoreJ1708) IsUpdatingVariables = true;
		if (OBD2.IgnoreBus != Adapter.IgnoreOBD2) IsUpdatingVariables = true;

		if (App.Settings.Data.SendBufferSize > 0 && Adapter.SendBufferSize != App.Settings.Data.SendBufferSize) IsUpdatingVariables = true;
		if (Adapter.SendDataInterval != App.Settings.Data.SendDataInterval) IsUpdatingVariables = true;
		if (Adapter.J1708BusTimeout != App.Settings.Data.J1708BusTimeout) IsUpdatingVariables = true;

		if (App.Settings.Data.PerformanceInterval > 0 && Adapter.PerformanceInterval != App.Settings.Data.PerformanceInterval) IsUpdatingVariables = true;
		if (App.Settings.Data.J1708BufferSize > 0 && Adapter.J1708BufferSize != App.Settings.Data.J1708BufferSize) IsUpdatingVariables = true;
		if (App.Settings.Data.J1708IdleTime > 0 && Adapter.J1708IdleTime != App.Settings.Data.J1708IdleTime) IsUpdatingVariables = true;

		// The timeouts and the OBD2 CAN setting are compared only on 4.1+ firmware.
		if (Adapter.IsFWVersion_4_1_Plus)
		{
			if ((byte)App.Settings.Data.OBD2CANSetting != Adapter.OBD2CANSetting) IsUpdatingVariables = true;
			if (App.Settings.Data.AdapterConnectionTimeout != Adapter.AdapterConnectionTimeout) IsUpdatingVariables = true;
			if (App.Settings.Data.AdapterDisconnectionTimeout != Adapter.AdapterDisconnectionTimeout) IsUpdatingVariables = true;
		}

		if (IsUpdatingVariables)
		{
			if (Adapter.IsFWVersion_4_1_Plus)
			{
				await SendVariables41();
			}
			else
			{ 
				await SendVariables4();
			}
		}

		ResetVariables();
	}

	public async Task SendVariables4()
	{
		if (App.IsConnected == false) return;
		// 30-byte SetVariables in the 4.0 order. Byte 25 is 0, and bytes 26–29 carry the same
		// CAN/OBD availability fields as SendCanAvailableOBDPGN.
		byte[] Pids = new byte[30];
		Pids[0] = (byte)PIDCommands.SetVariables;
		Pids[1] = App.Settings.Data.J1939Source;
		Pids[2] = App.Settings.Data.J1708MID;
		Pids[3] = Helper.BooleanToByte(App.Settings.Data.Force500KBus);
		Pids[4] = Helper.BooleanToByte(App.Settings.Data.Force1MBus);
		Pids[5] = Helper.BooleanToByte(App.Settings.Data.J1708KeepPortOpen);
		Pids[6] = (byte)App.Settings.Data.SleepMode;
		Pids[7] = App.Settings.Data.LedBrightness;
		Pids[8] = Helper.BooleanToByte(App.Settings.Data.IsNotificationsOn);
		Pids[9] = App.Settings.Data.SendDataInterval;
		Pids[10] = Helper.BooleanToByte(App.Settings.Data.IgnoreJ1939);
		Pids[11] = Helper.BooleanToByte(App.Settings.Data.IgnoreJ1708);
		Pids[12] = Helper.BooleanToByte(App.Settings.Data.IgnoreOBD2);
		Pids[13] = (byte)App.Settings.Data.OBD2CANSetting;

		byte[] DataBytes = Helper.UInt16ToBytes(App.Settings.Data.SendBufferSize);
		Pids[14] = DataBytes[0];
		Pids[15] = DataBytes[1];
		Pids[16] = Helper.BooleanToByte(App.Settings.Data.IsPerformanceModeOn);
		DataBytes = Helper.UInt16ToBytes(App.Settings.Data.PerformanceInterval);
		Pids[17] = DataBytes[0];
		Pids[18] = DataBytes[1];
		DataBytes = Helper.UInt16ToBytes((ushort)App.Settings.Data.J1708BusTimeout);
		Pids[19] = DataBytes[0];
		Pids[20] = DataBytes[1];
		DataBytes = Helper.UInt16ToBytes(App.Settings.Data.J1708BufferSize);
		Pids[21] = DataBytes[0];
		Pids[22] = DataBytes[1];
		DataBytes = Helper.UInt16ToBytes((ushort)Math.Round(App.Settings.Data.J1708IdleTime * 100));
		Pids[23] = DataBytes[0];
		Pids[24] = DataBytes[1];
		Pids[25] = 0;
		bool CanAvailable = J1939.BAMPGNs.Contains((J1939.PGNs)(int)App.Settings.Data.CANAvailablePGN);
		Pids[26] = Helper.BooleanToByte(CanAvailable);
		DataBytes = Helper.UInt16ToBytes(App.Settings.Data.CANAvailablePGN);
		Pids[27] = DataBytes[0];
		Pids[28] = DataBytes[1];
		Pids[29] = App.Settings.Data.OBDAvailablePID;

		await SendData(Pids);
	}


	public async Task SendVariables41()
	{
		if (App.IsConnected == false) return;
		// Bytes 1–16 follow the field order GetVariables41 reads after its board, CAN, OBD2 and
		// date header. Bytes 17–26 hold the two-byte values, and 27–31 the CAN/OBD availability
		// fields.
		byte[] Pids = new byte[32];
		Pids[0] = (byte)PIDCommands.SetVariables;
		Pids[1] = App.Settings.Data.J1939Source;
		Pids[2] = App.Settings.Data.J1708MID;
		Pids[3] = Helper.BooleanToByte(App.Settings.Data.Force500KBus);
		Pids[4] = Helper.BooleanToByte(App.Settings.Data.Force1MBus);
		Pids[5] = Helper.BooleanToByte(App.Settings.Data.IgnoreJ1939);
		Pids[6] = Helper.BooleanToByte(App.Settings.Data.IgnoreJ1708);
		Pids[7] = Helper.BooleanToByte(App.Settings.Data.IgnoreOBD2);
		Pids[8] = Helper.BooleanToByte(App.Settings.Data.J1708KeepPortOpen);
		Pids[9] = (byte)App.Settings.Data.SleepMode;
		Pids[10] = App.Settings.Data.LedBrightness;
		Pids[11] = Helper.BooleanToByte(App.Settings.Data.IsNotificationsOn);
		Pids[12] = (byte)App.Settings.Data.OBD2CANSetting;
		Pids[13] = App.Settings.Data.AdapterConnectionTimeout;
		Pids[14] = App.Settings.Data.AdapterDisconnectionTimeout;

		Pids[15] = Helper.BooleanToByte(App.Settings.Data.IsPerformanceModeOn);
		Pids[16] = App.Settings.Data.SendDataInterval;

		byte[] DataBytes = Helper.UInt16ToBytes(App.Settings.Data.SendBufferSize);
		Pids[17] = DataBytes[0];
		Pids[18] = DataBytes[1];
		DataBytes = Helper.UInt16ToBytes(App.Settings.Data.PerformanceInterval);
		Pids[19] = DataBytes[0];
		Pids[20] = DataBytes[1];
		DataBytes = Helper.UInt16ToBytes((ushort)App.Settings.Data.J1708BusTimeout);
		Pids[21] = DataBytes[0];
		Pids[22] = DataBytes[1];
		DataBytes = Helper.UInt16ToBytes(App.Settings.Data.J1708BufferSize);
		Pids[23] = DataBytes[0];
		Pids[24] = DataBytes[1];
		DataBytes = Helper.UInt16ToBytes((ushort)Math.Round(App.Settings.Data.J1708IdleTime * 100));
		Pids[25] = DataBytes[0];
		Pids[26] = DataBytes[1];

		Pids[27] = 0;
		bool CanAvailable = J1939.BAMPGNs.Contains((J1939.PGNs)(int)App.Settings.Data.CANAvailablePGN);
		Pids[28] = Helper.BooleanToByte(CanAvailable);
		DataBytes = Helper.UInt16ToBytes(App.Settings.Data.CANAvailablePGN);
		Pids[29] = DataBytes[0];
		Pids[30] = DataBytes[1];
		Pids[31] = App.Settings.Data.OBDAvailablePID;
		
		await SendData(Pids);
	}

	public async Task SendSecurity(PIDCommands SecurePID)
	{
		// Frame: command, then three length-prefixed fields: password, device id (when
		// SecureDevice is set) and adapter address (when SecureAdapter is set). A field that isn't
		// sent has length 0.
		byte[] UserNamePasswordBytes = [];
		byte[] DeviceIdBytes = [];
		byte[] AdapterAddressBytes = [];
		byte[] PasswordBytes = GetSecuredPassword();
		if (App.Settings.Data.SecureDevice) DeviceIdBytes = GetEncryptedBytes(App.Settings.Data.DeviceId);
		if (App.Settings.Data.SecureAdapter) AdapterAddressBytes = GetEncryptedBytes(App.Settings.Data.AdapterAddress);

		int Index;
		byte[] Pids = new byte[4 + PasswordBytes.Length + DeviceIdBytes.Length + AdapterAddressBytes.Length];
		Pids[0] = (byte)SecurePID;
		Index = 1;
		Pids[Index] = (byte)PasswordBytes.Length;
		Index++;
		Array.Copy(PasswordBytes, 0, Pids, Index, PasswordBytes.Length);
		Index += PasswordBytes.Length;
		Pids[Index] = (byte)DeviceIdBytes.Length;
		Index++;
		Array.Copy(DeviceIdBytes, 0, Pids, Index, DeviceIdBytes.Length);
		Index += DeviceIdBytes.Length;
		Pids[Index] = (byte)AdapterAddressBytes.Length;
		Index++;
		Array.Copy(AdapterAddressBytes, 0, Pids, Index, AdapterAddressBytes.Length);
		await SendData(Pids, true);
	}
	private byte[] GetSecuredPassword()
	{
		string OriginalUserNamePassword = "";
		string NewUserNamePassword = "";

		Encryption.DecryptUserNamePassword(ref OriginalUserNamePassword, ref NewUserNamePassword);
		string UserNamePassword = Encryption.GetUserNamePassword(OriginalUserNamePassword, NewUserNamePassword);
		// Returns the stored encrypted bytes unchanged when decryption yields a user
		// name/password, and an empty array otherwise.
		if (UserNamePassword == "")
		{ 
			return []; 
		}
		else
		{
			return(App.Settings.Data.UserNamePassword);
		}
	}

	private byte[] GetEncryptedBytes(string HashString)
	{
		// Folds oversized encrypted data into 249 bytes the same way GetSecurityPids does, but
		// logs the reduction in every case.
		byte[] EncryptedBytes = Encryption.EncryptBytes(HashString);

		int MaxLength = 249;
		//Messages over the multipacket limit are folded into the maximum length.
		if (EncryptedBytes.Length > MaxLength)
		{
            EventLog.LogMessage("CommData GetSecurityPids - EncryptedBytes too long to send, Length=" + EncryptedBytes.Length + ", Reducing Length to " + 
				MaxLength, false);
            int DataLength = EncryptedBytes.Length;
			byte[] TruncatedBytes = new byte[MaxLength];
			Array.Copy(EncryptedBytes, TruncatedBytes, TruncatedBytes.Length);
			//Add remainder of message to first portion.
			byte[] TruncatedPart;
			for (int IndexI = MaxLength; IndexI < DataLength; IndexI += TruncatedPart.Length)
			{
				int BytesLeft = DataLength - IndexI;
				if (BytesLeft >= MaxLength)
				{
					TruncatedPart = new byte[MaxLength];
				}
				else
				{
					TruncatedPart = new byte[BytesLeft];
				}
				Array.Copy(EncryptedBytes, IndexI, TruncatedPart, 0, TruncatedPart.Length);
				for (int IndexJ = 0; IndexJ < TruncatedPart.Length; IndexJ++)
				{
					TruncatedBytes[IndexJ] += TruncatedPart[IndexJ];
				}
			}
			EncryptedBytes = TruncatedBytes;
		}
		return EncryptedBytes;
	}

	private void ResetVariables()
	{
		// A setting of zero means not yet known. It is filled from the adapter's value, or from
		// the defaults 100, 10, 1024 and 10.4 when the adapter also reports zero, and each fill
		// marks the settings for saving.
		if (App.Settings.Data.SendBufferSize == 0)
		{
			if (Adapter.SendBufferSize == 0) Adapter.SendBufferSize = 100;
			App.Settings.Data.SendBufferSize = Adapter.SendBufferSize;
			App.Settings.IsUpdated = true;
		}
		if (App.Settings.Data.J1708BusTimeout == 0)
		{
			if (Adapter.J1708BusTimeout == 0) Adapter.J1708BusTimeout = 10;
			App.Settings.Data.J1708BusTimeout = Adapter.J1708BusTimeout;
			App.Settings.IsUpdated = true;
		}
		if (App.Settings.Data.J1708BufferSize == 0)
		{
			if (Adapter.J1708BufferSize == 0) Adapter.J1708BufferSize = 1024;
			App.Settings.Data.J1708BufferSize = Adapter.J1708BufferSize;
			App.Settings.IsUpdated = true;
		}
		if (App.Settings.Data.J1708IdleTime == 0)
		{
			if (Adapter.J1708IdleTime == 0) Adapter.J1708IdleTime = 10.4;
			App.Settings.Data.J1708IdleTime = Adapter.J1708IdleTime;
			App.Settings.IsUpdated = true;
		}
	}

	//*****************************************************************
	//
	// Pid Requests
	//
	//*****************************************************************

	public async Task SendBuildDate()
	{
        if (Adapter.IsFWVersion_4_0_Plus)
        {
            await SendBuildDate4();
        }
        else
        {
            await SendBuildDate3();
		}
	}

	private async Task CheckBuildDate()
    {
        // A first build-date byte of zero means no build date is stored. While CheckBuildDateOnce
        // is true, the date is written and read back, and the reply calls this method again with
        // the flag now false.
        if (Adapter.BuildDate[0] == 0)
        {
            if (CheckBuildDateOnce)
            {
                CheckBuildDateOnce = false;
                await SendBuildDate();
                await SendGetBuildDate();
            }
            else
            {
                await Email.SendNotification("CommData CheckBuildDate - Adapter Build Date not Updated.", true);
            }
        }
    }

	public async Task SendGetBuildDate()
	{
		await SendPid(PIDCommands.GetBuildDate);
	}

	public async Task SendSleepMode()
	{
		byte[] Pids =
		[
			(byte)PIDCommands.SetSleepMode,
			(byte)App.Settings.Data.SleepMode
		];
		await SendSyncData(Pids);
    }

	public async Task SendLedBrightness()
	{
		byte[] Pids =
		[
			(byte)PIDCommands.SetLedBrightness,
			App.Settings.Data.LedBrightness
		];
		await SendSyncData(Pids);
    }

	public async Task RebootAdapter()
	{
		await SendPid(PIDCommands.Reboot);
	}

	public async Task ResetFactorySettings()
	{
		// IsResettingAdapter is set first, so Reconnect ignores the drop and Disconnect skips
		// DisconnectAdapter. The reset command waits for its echo before disconnecting.
		App.IsResettingAdapter = true;
		await SendSyncPid(PIDCommands.ResetFactorySettings);
		await Disconnect();
    }

    public async Task FlashFirmware()
    {
        // Only EZ BLE adapters get the flash command; other adapters are only disconnected.
        if (Adapter.IsBluetoothEZBLE) await SendSyncPid(PIDCommands.FlashFirmware);
		await Disconnect();
	}

	//*****************************************************************
	//
	// Security Functions
	//
	//*****************************************************************

	private async Task IncompatibleAdapter(string Routine, string Reason)
	{
		Adapter.IsCompatible = false;
		Adapter.BuildDate = Adapter.BuildDate;
		await InvalidAdapter("IncompatibleAdapter", CommStates.IncompatibleAdapter, Routine, Reason);
	}

	private async Task InvalidAdapterVersion(string Routine, string Reason)
	{
		await InvalidAdapter("InvalidAdapterVersion", CommStates.InvalidAdapterVersion, Routine, Reason);
    }

    private async Task InvalidAdapter(string Notification, CommStates CommState, string Routine, string Reason, bool IsInvalid = true)
    {
        // With IsInvalid, the connection is marked down, the state set and a notification sent;
        // otherwise the reason is only logged. Both states set from here are among those that stop
        // ConnectAdapterUI from retrying.
        if (IsInvalid)
        {
            App.IsConnected = false;
            Adapter.IsAuthenticated = false;
            await SetState(CommState);
            await Email.SendNotification("CommData " + Notification + " - " + Routine + ", " + Reason, true);
        }
        else
        {
            EventLog.LogMessage("CommData " + Notification + " - " + Routine + ", " + Reason, false);
        }
    }

    private async Task ShowTestStatus(TestStatuses Status)
	{
		try
		{
			// The current page is cast to the testing page or the settings page. On any other page
			// the cast fails and the empty catch drops the status.
			if (App.Settings.Data.IsAssemblyTesting)
			{
                await ((Testing)App.CurrentPage).ShowStatus(Status);
            }
            else
            {
                await ((Settings1) App.CurrentPage).ShowStatus(Status);
            }
		}
		catch 
		{
		}
	}

	//*****************************************************************
	//
	// Fault Monitoring Functions
	//
	//*****************************************************************

	public async Task MonitorFaults(bool ForceMonitoring = false)
	{
		// Without OBD2, the multi-packet PGNs and J1708 multi-section PID are registered with
		// monitoring forced as asked, J1708 faults are cleared, and the J1708 diagnostics PID is
		// requested on request. With OBD2, nothing is sent when the fault count already matches.
		if (OBD2.IgnoreBus)
		{
            await AddBAMRTS(ForceMonitoring);
			if (J1708.IgnoreBus == false)
			{
				J1708.ClearFaults();
				await AddPID(J1708.MIDs.Global, J1708.PIDs.Diagnostics, true, 0);
			}
		}
		else
		{
			if (OBD2.FaultCount == OBD2.Data.ActiveFaults.Count) return;
		}
		// Active faults are then requested on every bus in use.
		await SendPid(BFPIDs.ActiveFaults);
	}

	public virtual async Task ResetFaults()
	{
		// J1939 faults are reset by a global DM11 request; J1708 and OBD2 have their own paths.
		if (J1939.IgnoreBus == false)
		{
			await RequestPGN(J1939.Sources.Global, J1939.PGNs.DM11);
		}

		if (J1708.IgnoreBus == false)
		{
			await ResetJ1708Faults();
		}

		if (OBD2.IgnoreBus == false)
		{
			await ResetOBD2Faults();
		}
	}

	public virtual async Task ClearFaults()
	{
		if (J1939.IgnoreBus == false)
		{
			// J1939 faults are cleared by a global DM3 request.
			await RequestPGN(J1939.Sources.Global, J1939.PGNs.DM3);
		}

		if (J1708.IgnoreBus == false)
		{
			await ClearJ1708Faults();
		}

		if (OBD2.IgnoreBus == false)
		{
			await ClearOBD2Faults();
		}
	}

	//*****************************************************************
	//
	// J1708 Fault Functions
	//
	//*****************************************************************
	private async Task ResetOBD2Faults()
	{
		// Sent with interval −1, which GetRequestType turns into OnceOnly.
		await SendOBD((OBD2.Sources)0x7DF, OBD2.Modes.ResetFaults, -1);
	}

	private async Task ClearOBD2Faults()
	{
		await ResetOBD2Faults();
	}

	private async Task ResetJ1708Faults()
	{
		// Any earlier re-issue timer is stopped before a new reset starts.
		Helper.StopTimer(ref J1708FaultResetTimer, false);
		await ResetJ1708Faults(false);
	}

    private async Task ResetJ1708Faults(bool Reissue)
    {
        // Re-issues come from the timer and each uses up one of the ResettingFaultsCountMax
        // retries; a new call refills the count.
        if (Reissue)
        {
            if (ResettingFaultsCount == 0) return;
            ResettingFaultsCount--;
        }
        else
        {
            ResettingFaultsCount = ResettingFaultsCountMax;
        }

        bool FaultsFound = false;
        J1708.ClearFaultsResponse = 0;
        // Each active fault whose source matches a MID above Global gets its own reset command,
        // with a Helper.Sleep(200) pause after each.
        foreach (J1708.MIDs MID in Enum.GetValues(typeof(J1708.MIDs)))
        {
            if (MID > J1708.MIDs.Global)
            {
                foreach (FaultItems Fault in J1708.Data.ActiveFaults.Items)
                {
                    if (MID == (J1708.MIDs)Fault.Source)
                    {
                        FaultsFound = true;
                        await ResetJ1708Faults((byte)MID, (byte)Fault.SPN, Fault.IsSID, Fault.IsExpanded);
                        Helper.Sleep(200);
                    }
                }
            }
        }

        // When faults were found, the timer re-issues the reset until the adapter reports
        // ClearFault or the retry count runs out.
        if (FaultsFound)
        {
            IsResettingFaults = true;
			Helper.StartTimer(ref J1708FaultResetTimer, J1708FaultResetTimerInterval, true);
        }
    }

    private async Task ResetJ1708Faults(byte MID, byte PID, bool IsSID, bool IsExpanded)
	{
		byte[] PidData = new byte[3];
		PidData[0] = MID;
		PidData[1] = PID;   

		// The action byte combines reset-state and enable-reset, plus the MS code-state flag for
		// non-expanded codes and the SID flag for SIDs.
		byte Value = (int)J1708.FaultActions.ResetState | (int)J1708.FaultActions.EnableReset;
		if (IsExpanded == false ) Value |= (int)J1708.FaultActions.CodeStateMS;
		if (IsSID) Value |= (int)J1708.FaultActions.CodeStateSID;

		PidData[2] = Value;
		// Sent as ClearFault PID data with interval 0, so GetRequestType gives OnChange.
		await SendPID(J1708.PIDs.ClearFault, 0, PidData);
	}
	
	private async Task ClearJ1708Faults()
	{
		Helper.StopTimer(ref J1708FaultResetTimer, false);
		await ClearJ1708Faults(false);
	}

	private async Task ClearJ1708Faults(bool Reissue)
	{
		if (Reissue)
		{
			if (ResettingFaultsCount == 0) return;
			ResettingFaultsCount--;
		}
		else
		{
			ResettingFaultsCount = ResettingFaultsCountMax;
		}

		bool FaultsFound = false;
		J1708.ClearFaultsResponse = 0;
		// MIDFaultsFound is reset for each MID, so a MID with only inactive faults is cleared
		// too; FaultsFound tells whether any MID was.
		foreach (J1708.MIDs MID in Enum.GetValues(typeof(J1708.MIDs)))
		{
			if (MID > J1708.MIDs.Global)
			{
				bool MIDFaultsFound = false;
				foreach (FaultItems Fault in J1708.Data.ActiveFaults.Items)
				{
					if (MID == (J1708.MIDs)Fault.Source)
					{
						MIDFaultsFound = true;
						await ClearJ1708Faults((byte)MID);
						break;
					}
				}
				if (MIDFaultsFound == false)
				{
					foreach (FaultItems Fault in J1708.Data.InActiveFaults.Items)
					{
						if (MID == (J1708.MIDs)Fault.Source)
						{
							MIDFaultsFound = true;
							await ClearJ1708Faults((byte)MID);
							break;
						}
					}
				}
				FaultsFound |= MIDFaultsFound;
			}
		}
		// IsResettingFaults false tells the timer to re-issue a clear instead of a reset.
		if (FaultsFound)
		{
			IsResettingFaults = false;
			Helper.StartTimer(ref J1708FaultResetTimer, J1708FaultResetTimerInterval, true);
		}
	}

	private async Task ClearJ1708Faults(byte MID)
	{
		// Clears all codes of one MID: a PID byte of 0 with the ClearFault action.
		byte[] PidData = new byte[3];
		PidData[0] = MID;
		PidData[1] = 0;
		PidData[2] = (byte)J1708.FaultActions.ClearFault;
		await SendPID(J1708.PIDs.ClearFault, 0, PidData);
	}

	private async void CheckJ1708FaultReset(object NullObj)
	{
		// Timer callback: it re-issues the last reset or clear while J1708.ClearFaultsResponse
		// differs from ClearFault. The retry count inside the re-issue path stops sending after
		// ResettingFaultsCountMax re-issues.
		if (J1708.ClearFaultsResponse != (byte)J1708.FaultActions.ClearFault)
		{
			if (IsResettingFaults)
			{
				await ResetJ1708Faults(true);
			}
			else
			{ 
				await ClearJ1708Faults(true);
			}
		}
	}

	//*****************************************************************
	//
	// Optimize Requested Data
	//
	//*****************************************************************
	private bool CheckOptimizeDataRetrieval(J1708.PIDs PID)
	{
		// Returns true, meaning no J1708 request is sent, only when J1708 is suspended and J1939
		// already supplies the PID; otherwise the PID is recorded as requested and the request
		// goes ahead.
		if (App.Settings.Data.OptimizeDataRetrieval)
		{
			if (IsJ1708Suspended && J1939.DataPGNs.Contains(PID))
			{
				return(true);
			}
			AddDataPIDs(PID);
		}
		return(false);
	}

	private void AddDataPIDs(J1708.PIDs PID)
	{
		if (J1708.RequestedPids.Contains(PID) == false)
		{
			J1708.RequestedPids.Add(PID);
		}
	}

	private void AddDataPGNs(J1708.PIDs PID)
	{
		// J1939.DataPGNs lists the J1708 PIDs that J1939 frames have supplied; it only grows while
		// optimization is on.
		if (App.Settings.Data.OptimizeDataRetrieval == false) return;
		if (J1939.DataPGNs.Contains(PID) == false) J1939.DataPGNs.Add(PID);
	}

	//*****************************************************************
	//
	// J1708 VIN
	//
	//*****************************************************************

	public void AddRequestedVINPID()
	{
		// A VIN from J1939 also drops the J1708 multi-section PID, unless faults are being
		// monitored.
		if (App.Settings.Data.OptimizeDataRetrieval == false) return;
		AddDataPGNs(J1708.PIDs.VIN);
		RemoveRequestedMSPID();
	}

	public void ClearJ1708PIDs()
	{
		if (App.Settings.Data.OptimizeDataRetrieval == false) return;
		J1939.DataPGNs.Clear();
		J1708.RequestedPids.Clear();
	}

	public void ClearJ1708RequestedPIDs()
	{
		if (App.Settings.Data.OptimizeDataRetrieval == false) return;
		J1708.RequestedPids.Clear();
	}

	public void RemoveRequestedMSPID()
	{
		if (App.Settings.Data.OptimizeDataRetrieval == false) return;
		if (App.Settings.Data.MonitorFaults == false)
		{
			J1708.RequestedPids.Remove(J1708.PIDs.MultiSection);
		}
	}

	//*****************************************************************
	//
	// Remove J1708 Pids
	//
	//*****************************************************************

	private async Task RemoveJ1708PIDs()
	{
		// Nothing is pruned until both lists have entries.
		if (J1708.RequestedPids.Count == 0 || J1939.DataPGNs.Count == 0) return;

		// Walks every J1708 mapping list. A false result from RemoveJ1708PID leaves only the
		// current list, and the outer loop carries on with the next one.
		IsRemovingJ1708PID = true;
		foreach (List<J1708.J1708PID> J1708PIDs in J1708.BFPids.Values)
		{
            foreach (J1708.J1708PID Pid in J1708PIDs)
			{
				if (await RemoveJ1708PID(Pid.MID, Pid.PID) == false) break;
			}
        }
        IsRemovingJ1708PID = false;
    }

	private async Task<bool> RemoveJ1708PID(J1708.MIDs MID, J1708.PIDs PID)
	{
		try
		{
			// A PID that J1939 supplies and J1708 still requests is removed from the adapter, and
			// RemoveMIDPID also takes it out of RequestedPids.
			if (J1939.DataPGNs.Contains(PID) && J1708.RequestedPids.Contains(PID))
			{
				await RemoveMIDPID(MID, PID);
			}
			// With no J1708 requests left the bus is suspended and false is returned; while some
			// remain, a suspended bus is resumed.
			if (J1708.RequestedPids.Count == 0)
			{
				if (IsJ1708Suspended == false) await SendSuspendJ708(true);
				return (false);
			}
			else
			{
				if (IsJ1708Suspended) await SendSuspendJ708(false);
				return (true);
			}
		}
		catch (Exception ex)
		{
			EventLog.LogMessage("CommData RemoveJ1708PID - MID=" + MID + ", PID=" + PID + ", Exception=" + ex.Message, false);
			return (false);
		}
	}

	public async Task SendSuspendJ708(bool SuspendJ1708)
	{
		// The flag is set before sending, so CheckOptimizeDataRetrieval sees the new state at
		// once.
		IsJ1708Suspended = SuspendJ1708;
		byte[] Pids = new byte[2];
		Pids[0] = (byte)PIDCommands.SuspendJ1708;
		Pids[1] = Helper.BooleanToByte(SuspendJ1708);
		await SendData(Pids);

		string Message;
		if (SuspendJ1708)
		{
			Message = "J1708 has been suspended.";
		}
		else
		{
			Message = "J1708 is no longer suspended.";
		}
		EventLog.LogMessage(Message, true);
		// On the dash view a suspension shows a notice; confirming it sets
		// ShowJ1708NotNeededNotice, so the notice isn't shown again.
		if (SuspendJ1708 && App.CurrentAppPage == App.Pages.DashView && App.Settings.Data.ShowJ1708NotNeededNotice == false)
		{
			if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, Language.Base.Dash_View_J1708NotNeeded.Replace("#ConnectJ1708#", Language.Base.Settings_ConnectJ1708)) == true)
			{
				App.Settings.Data.ShowJ1708NotNeededNotice = true;
				App.Settings.IsUpdated = true;
			}
		}
	}

	//*****************************************************************
	//
	// Start/Stop J1939 Sending Data
	//
	//*****************************************************************

	public async Task StartSendingData(bool Start)
	{
		try
		{
			if (App.IsEnding) return;
			if (App.IsConnected == false) return;
			// Guards against overlapping calls; the finally block clears the flag.
			if (IsStartSendingData) return;
			IsStartSendingData = true;

			string Message = "CommData StartSendingData - ";
			if (Start)
			{
				Message += "Start";
			}
			else
			{
				Message += "Stop";
			}
			Message += " sending data ";
			byte[] Pids =
			[
				(byte)PIDCommands.SendData,
				Helper.BooleanToByte(Start)
			];
			StartSendingDataErrors = 0;
			// Up to MaxStartSendingDataErrors sync sends, with a 500 pause between them, and a
			// lost connection ends the loop early. For example, two failures followed by a success
			// log "…Start sending data successful after 2 failures."
			while (StartSendingDataErrors < MaxStartSendingDataErrors)
			{
				// The reply is matched on the SendData command byte.
				if (await SendSyncData(Pids, PIDCommands.SendData))
				{
					if (StartSendingDataErrors > 0)
					{
						Message += "successful after " + StartSendingDataErrors + " failures.";
						EventLog.LogMessage(Message, false);
					}
					return;
				}
				if (App.IsEnding) return;
				if (App.IsConnected == false || App.IsBTConnected == false) break;
				StartSendingDataErrors++;
				if (StartSendingDataErrors == 1) EventLog.LogMessage(Message + "failed first time.", false);
				await Helper.SleepAsync(500);
			}

			// Fewer errors than the maximum here means the loop ended because the connection was
			// lost.
			if (StartSendingDataErrors < MaxStartSendingDataErrors)
			{
				Message += "Adapter disconnected.";
			}
			else
			{
				Message += "failed " + MaxStartSendingDataErrors + " times.";
			}
			await Reconnect(Message);
		}
		finally
		{
			IsStartSendingData = false;
		}
	}

	//*****************************************************************
	//
	// Send Adapter Pids
	//
	//*****************************************************************

	public async Task<bool> SendPid(PIDCommands PidCommand, bool InsertQueue = false)
	{
		byte[] Pids = [(byte)PidCommand];
		return (await SendData(Pids, InsertQueue));
	}

	public async Task<bool> SendPids(PIDCommands[] PidCommands, bool InsertQueue = false)
	{
		// Stops at the first send that fails.
		foreach (PIDCommands PidCommand in PidCommands)
		{
			if (await SendPid(PidCommand, InsertQueue) == false) return(false);
		}
		return(true);
	}

	//*****************************************************************
	//
	// Send J1939/J1708/OBD2 Pids
	//
	//*****************************************************************

	public async Task<bool> SendPid(BFPIDs BFPid)
	{
		// Interval 0 with Auto gives on-change requests.
		return (await SendPid(BFPid, 0, RequestTypes.Auto));
	}

	public async Task<bool> SendPids(BFPIDs[] BFPids)
	{
		return (await SendPids(BFPids, 0, RequestTypes.Auto));
	}

	public async Task<bool> SendPid(BFPIDs BFPid, int Interval, RequestTypes RequestType = RequestTypes.Auto)
	{
		BFPIDs[] PidArray =  [BFPid];
		return (await SendPids(PidArray, Interval, RequestType));
	}

	public async Task<bool> SendPids(BFPIDs[] BFPids, int Interval, RequestTypes RequestType = RequestTypes.Auto)
	{
		// BFPIDs without a J1939 PGN are first sent as one-byte commands, then each bus in use
		// registers its mappings. A bus returns true when none of the PIDs map to it, so the
		// result is false only when every bus is either ignored or had a failed registration.
		await SendAdapterPids(BFPids);
		bool J1939Result = false;
		bool J1708Result = false;
		bool OBD2Result = false;

		if (J1939.IgnoreBus == false) J1939Result = await SendPGNPids(BFPids, Interval, RequestType);
		if (J1708.IgnoreBus == false) J1708Result = await SendMIDPids(BFPids, Interval, RequestType);
		if (OBD2.IgnoreBus == false) OBD2Result = await SendOBDPids(BFPids, Interval, RequestType);
		return (J1939Result || J1708Result || OBD2Result);
	}

	private async Task SendAdapterPids(BFPIDs[] BFPids)
	{
		// A BFPID with no J1939 PGN mapping goes to the adapter as a one-byte command, whether or
		// not J1708 or OBD2 map it.
		byte[] PidBytes = new byte[1];
		foreach (BFPIDs Pid in BFPids)
		{
			if (J1939.PidPGNs.ContainsKey(Pid) == false)
			{
				PidBytes[0] = (byte)Pid;
				await SendData(PidBytes);
			}
		}
	}

	//*****************************************************************
	//
	// Sync PID Routines
	//
	//*****************************************************************

	public async Task<bool> SendSyncPid(PIDCommands PidCommand)
	{
		PIDCommands[] Pids = [PidCommand];
		return(await SendSyncPids(Pids));
	}

	public async Task<bool> SendSyncPids(PIDCommands[] PidCommands)
	{
		if (App.IsEnding) return (false);
		foreach (PIDCommands PidCommand in PidCommands)
		{
			// Command values are cast through BFPIDs to a byte. A command equal to the one now
			// awaiting a reply is not queued again.
			BFPIDs Pid = (BFPIDs)PidCommand;
			if (App.IsEnding) return (false);
			byte Id = (byte)Pid;
			if (Id != SyncPid)
			{
				byte[] Pids = [Id];
				QueueSyncPids(Pids);
			}
		}
		return (await SendSyncPids(PIDCommands.NA));
	}

	private async Task<bool> SendSyncPids(PIDCommands SyncPidCommand = PIDCommands.NA)
	{
		byte[] PidBytes = [];
		try
		{
			// Starts with no sync command pending and a retry count of 0.
			ResetSyncPid();
			// Each pass: stop on app end or a lost link; return true if cancelled; while a reply
			// is pending, wait up to MaxSyncWaitTime and then count a retry; once the reply has
			// arrived, or at the start, take the next command and set the byte to match; then send
			// it, which is a resend while the reply is still pending.
			while (true)
			{
				await Helper.SleepAsync(1);
				if (App.IsEnding) return (false);
				if (App.IsBTConnected == false) return (false);
				if (SyncPidsCancelled) return (true);
				if (SyncPid != (byte)PIDCommands.NA && SyncPidRetrieved == false)
				{
					if (Helper.TimeDiff(SyncPidWaitTime) < MaxSyncWaitTime) continue;
					SyncRetries++;
					if (SyncRetries > MaxSyncRetries)
					{
						EventLog.LogMessage("CommData SendSyncPids - Timeout waiting for a Pid response from the Adapter. Ignoring Pid=" + (PIDCommands)SyncPid, false);
						return (false);
					}
				}
				if (SyncPidRetrieved || SyncRetries == 0)
				{
					ResetSyncPid();
					lock (SyncPidQueue)
					{
						// An empty queue ends the loop with success.
						if (SyncPidQueue.Count == 0) break;
						PidBytes = SyncPidQueue.Dequeue();
					}
					// A given SyncPidCommand replaces the byte to match for every command taken
					// from the queue in this call.
					if (SyncPidCommand == PIDCommands.NA)
					{
						SyncPid = PidBytes[0];
					}
					else
					{
						SyncPid = (byte)SyncPidCommand;
					}
				}
				if (await SendData(PidBytes, true) == false) return(false);
				// The wait restarts with each send or resend.
				SyncPidWaitTime = DateTime.UtcNow.Ticks;
			}
			return(true);
		}
		catch (Exception ex)
		{
			EventLog.LogMessage("CommData SendSyncPids", ex, Helper.GetMethodTrace());
			// An exception whose message contains "Queue empty" counts as success.
			if (ex.Message.Contains("Queue empty")) return(true);
			return (false);
		}
	}

	private void QueueSyncPids(byte[] PidBytes)
	{
		lock (SyncPidQueue)
		{
			SyncPidQueue.Enqueue(PidBytes);
		}
	}

	public void CancelSyncPids()
	{
		// Empties the queue and sets SyncPidsCancelled. A running SendSyncPids returns true on its
		// next pass, and ResetSyncPid clears the flag at the start of the next call.
		lock (SyncPidQueue)
		{
			SyncPidQueue.Clear();
		}
		SyncPidsCancelled = true;
	}

	private void ResetSyncPid()
	{
		SyncRetries = 0;
		SyncPidRetrieved = false;
		SyncPidsCancelled = false;
		SyncPid = (byte)PIDCommands.NA;
	}

	public async Task<bool> SendSyncData(byte[] PidBytes, PIDCommands SyncPidCommand = PIDCommands.NA)
	{
		if (App.IsEnding) return (false);
		// Queues behind any commands already waiting, then sends the whole queue.
		QueueSyncPids(PidBytes);

		if (await SendSyncPids(SyncPidCommand) == false) return (false);
		return (true);
	}

	//*****************************************************************
	//
	// Send Adapter Data
	//
	//*****************************************************************

	public async Task<bool> SendData(byte[] DataBuffer, bool InsertQueue = false)
	{
		// Frame: two length bytes, the payload, one checksum byte, so a 1-byte payload makes a
		// 4-byte frame. Helper.GenerateChecksum gets the sum of the length bytes and every payload
		// byte.
		int DataPointer = 0;
		try
		{
			if (App.IsEnding) return (false);
			if (App.IsBTConnected == false) return (false);
			if (DataBuffer.Length == 0) return (false);
			int DataLength = DataBuffer.Length;
			byte[] Bytes = new byte[2 + DataLength + 1];
			byte[] WriteBytes;
			WriteBytes = Helper.UInt16ToBytes((ushort)DataLength);
			Bytes[DataPointer] = WriteBytes[0];
			Bytes[DataPointer + 1] = WriteBytes[1];
			int Checksum = Bytes[DataPointer] + Bytes[DataPointer + 1];
			DataPointer += 2;
			for (int Index = 0; Index < DataLength; Index++)
			{
				Bytes[DataPointer] = DataBuffer[Index];
				Checksum += DataBuffer[Index];
				DataPointer++;
			}
			Bytes[DataPointer] = (byte)Helper.GenerateChecksum(Checksum);

			// True only means the frame was handed to the transport's queue.
			await Comm.QueueSendData(Bytes, InsertQueue);
			return (true);
		}
		catch (Exception ex)
		{
			await App.RaiseSystemError("CommData SendData", ex, Helper.GetMethodTrace());
			return (false);
		}
	}

	//*****************************************************************
	//
	// Send J1939 Data
	//
	//*****************************************************************

	private async Task<bool> SendPGNPids(BFPIDs[] BFPids, int Interval, RequestTypes RequestType = RequestTypes.Auto)
	{
		string PGNString;
		byte J1939Count = 0;
		bool AddPGNResult = true;

		List<string> PGNArray = new List<string>();
		foreach (BFPIDs Pid in BFPids)
		{
			// Returns true at once when none of the PIDs map to a J1939 PGN.
			if (J1939.PidPGNs.ContainsKey(Pid)) J1939Count++;
		}
		if (J1939Count == 0) return (true);

		foreach (BFPIDs Pid in BFPids)
        {
			if (J1939.PidPGNs.ContainsKey(Pid))
            {
                J1939.PGNs PGN = J1939.PidPGNs[Pid];
                // OnRequest is set for PGNs listed in J1939.OnRequestPGNs.
                bool OnRequest = J1939.OnRequestPGNs.Contains(PGN);
                
                foreach (J1939.Sources Source in J1939.PidSources.Sources(Pid))
                {
					// The key is the source number followed by the PGN name, so each source/PGN
					// pair is registered once per call even when several PIDs share it; for
					// example, source 0 with EEC1 gives "0EEC1".
					PGNString = ((byte)Source).ToString() + PGN.ToString();
					if (PGNArray.Contains(PGNString) == false)
					{
						PGNArray.Add(PGNString);
                        if (await AddPGN(Source, PGN, Interval, OnRequest, RequestType) == false)
                        {
							AddPGNResult = false;
                        }
					}
				}
            }
		}
		return(AddPGNResult);
    }

    private async Task RemovePGNPid(BFPIDs BFPid)
	{
		if (J1939.PidPGNs.ContainsKey(BFPid) == false) return;

		List<string> PGNArray = new List<string>();
		J1939.PGNs PGN = J1939.PidPGNs[BFPid];
		string PGNString;
		foreach (J1939.Sources Source in J1939.PidSources.Sources(BFPid))
		{
			PGNString = ((byte)Source).ToString() + PGN.ToString();
			if (PGNArray.Contains(PGNString) == false)
			{
				PGNArray.Add(PGNString);
				await RemovePGN(Source, PGN);
			}
		}
	}

	public async Task RemovePid(BFPIDs BFPid)
	{
		// Removes the mappings of one BFPID from every bus in use.
		if (J1939.IgnoreBus == false) await RemovePGNPid(BFPid);
		if (J1708.IgnoreBus == false) await RemoveMIDPid(BFPid);
		if (OBD2.IgnoreBus == false) await RemoveOBDPid(BFPid);
	}

	public async Task<bool> AddPGN(J1939.Sources Source, J1939.PGNs PGN)
	{
		// Fixed values: priority 6, page 0, request type Always, interval 0, not on request.
		return(await AddPGN(Source, PGN, 6, 0, RequestTypes.Always, 0, false));
	}

	public async Task<bool> AddPGN(J1939.Sources Source, J1939.PGNs PGN, bool OnRequest)
	{
		return(await AddPGN(Source, PGN, 0, OnRequest));
	}

	public async Task<bool> AddPGN(J1939.Sources Source, J1939.PGNs PGN, int Interval, bool OnRequest)
	{
		return (await AddPGN(Source, PGN, 6, 0, Interval, OnRequest));
	}

	public async Task<bool> AddPGN(J1939.Sources Source, J1939.PGNs PGN, int Interval, bool OnRequest, RequestTypes RequestType)
	{
		return (await AddPGN(Source, PGN, 6, 0, RequestType, Interval, OnRequest));
	}

	public async Task<bool> AddPGN(J1939.Sources Source, J1939.PGNs PGN, byte Priority, byte DataPage, int Interval, bool OnRequest)
	{
		RequestTypes RequestType = GetRequestType(Interval);
		return (await AddPGN(Source, PGN, 6, DataPage, RequestType, Interval, OnRequest));
	}

	public async Task<bool> AddPGN(J1939.Sources Source, J1939.PGNs PGN, byte Priority, byte DataPage, RequestTypes RequestType, int Interval, bool OnRequest)
	{
		if (App.IsConnected == false) return(false);
		// Interval rules: OnceOnly forces 0. Otherwise an on-request PGN given 0 gets
		// J1708FaultResetTimerInterval, a negative value becomes 0, and anything below MinInterval
		// is raised to it. For example, with MinInterval 250, interval 0 and not on request, the
		// PGN is sent as OnChange at 250.
		if (RequestType == RequestTypes.Auto) RequestType = GetRequestType(Interval);
		if (RequestType == RequestTypes.OnceOnly)
		{
			Interval = 0;
		}
		else
		{
			if (OnRequest == true && Interval == 0) Interval = J1708FaultResetTimerInterval;
			if (Interval < 0) Interval = 0;
			if (Interval >= 0 && Interval < App.Settings.Data.MinInterval) Interval = App.Settings.Data.MinInterval;
		}

		byte[] PidData;
		// 11-byte AddPGN: source, PGN (2), priority, data page, on-request flag, request type,
		// interval (2), performance flag.
		byte[] Pids = new byte[11];
		Pids[0] = (byte)PIDCommands.AddPGN;
		Pids[1] = (byte)Source;
		PidData = Helper.UInt16ToBytes((ushort)PGN);
		Pids[2] = PidData[0];
		Pids[3] = PidData[1];
		Pids[4] = Priority;
		Pids[5] = DataPage;
		Pids[6] = Helper.BooleanToByte(OnRequest);
		Pids[7] = (byte)RequestType;
		PidData = Helper.UInt16ToBytes((ushort)Interval);
		Pids[8] = PidData[0];
		Pids[9] = PidData[1];
		Pids[10] = Helper.BooleanToByte(SetPerformance(OnRequest, PGN));
		await SendData(Pids);
		// Records that the adapter holds requests, so the next ClearAdapterData sends ClearData.
		HasAdapterData = true;
		return (true);
	}

	public async Task RemovePGN(J1939.PGNs PGN)
	{
		await RemovePGN((J1939.Sources)0xFF, PGN, 0);
	}

	public async Task RemovePGN(J1939.Sources Source, J1939.PGNs PGN)
	{
		await RemovePGN(Source, PGN, 0);
	}

	public async Task RemovePGN(J1939.Sources Source, J1939.PGNs PGN, byte DataPage)
	{
		// The PGN is dropped from the user PGN list as well as on the adapter.
		J1939.RemoveUserPGN(Source, PGN);
		byte[] PidBytes = new byte[5];
		byte[] PidInt;
		PidBytes[0] = (byte)PIDCommands.RemovePGN;
		PidBytes[1] = (byte)Source;
		PidInt = Helper.UInt16ToBytes((ushort)PGN);
		PidBytes[2] = PidInt[0];
		PidBytes[3] = PidInt[1];
		PidBytes[4] = DataPage;
		await SendData(PidBytes);
	}
	
	public virtual async Task SendPGN(J1939.PGNs PGN, byte[] PGNData)
	{
		await SendPGN((J1939.Sources)43, PGN, PGNData, 6, 0, 0);
	}

	public virtual async Task SendPGN(J1939.Sources Source, J1939.PGNs PGN, byte[] PGNData, byte Priority, byte DataPage, int Interval)
	{
		byte DataLength = (byte)PGNData.Length;
		bool OnRequest = false;
		RequestTypes RequestType;
		byte[] PidInt;
		// The header is 12 bytes, the same size as a recording record: command, source, PGN (2),
		// priority, page, on-request (false), request type from Interval, interval (2),
		// performance flag, data length. The data follows the header.
		byte[] Pids = new byte[RecordingDataSize + DataLength];
		Pids[0] = (byte)PIDCommands.PGNData;
		Pids[1] = (byte)Source;
		PidInt = Helper.UInt16ToBytes((ushort)PGN);
		Pids[2] = PidInt[0];
		Pids[3] = PidInt[1];
		Pids[4] = Priority;
		Pids[5] = DataPage;
		RequestType = GetRequestType(Interval);
		Pids[6] = Helper.BooleanToByte(OnRequest);
		Pids[7] = (byte)RequestType;
		PidInt = Helper.UInt16ToBytes((ushort)Interval);
		Pids[8] = PidInt[0];
		Pids[9] = PidInt[1];
		Pids[10] = Helper.BooleanToByte(SetPerformance(OnRequest, PGN));
		Pids[11] = DataLength;
		Array.Copy(PGNData, 0, Pids, RecordingDataSize, DataLength);
		await SendData(Pids);
	}

	public async Task RequestPGN(J1939.Sources Source, J1939.PGNs PGN)
	{
		// The request PGN is the base value plus the source, and the data holds the wanted PGN's
		// low and high bytes; source 0 leaves the base unchanged.
		J1939.PGNs RequestPGN = (J1939.PGNs)59904 + (byte)Source;
		byte[] PGNData = new byte[8];
		PGNData[0] = (byte)((int)PGN & 0xFF);
		PGNData[1] = (byte)(((int)PGN >>> 8) & 0xFF);
		await SendPGN(RequestPGN, PGNData);
		HasAdapterData = true;
	}

	public async Task StartMonitoringPGN(int UserSource, int UserPGN, bool IsRequest, bool IsMultiPacket, int Interval = 0)
	{
		await ClearAdapterData();
		// MinInterval is zeroed while registering, so the user's interval is used as given, then
		// restored.
		int MinInterval = App.Settings.Data.MinInterval;
		App.Settings.Data.MinInterval = 0;
		if (IsMultiPacket) await AddBAMRTS(false, true);
		await AddPGN((J1939.Sources)UserSource, (J1939.PGNs)UserPGN, Interval, IsRequest);
		App.Settings.Data.MinInterval = MinInterval;
	}

	public async Task StopMonitoringPGN(int UserSource, int UserPGN, bool IsMultiPacket)
	{
		await RemovePGN((J1939.Sources)UserSource, (J1939.PGNs)UserPGN);
		if (IsMultiPacket) await RemoveBAMRTS((J1939.Sources)UserSource);
	}

	public async Task SendBAMPGNs(List<J1939.PGNs> BAMPGNs)
	{
		// The count byte covers the list, plus two fixed PGNs when either VIN display is on and
		// one more when DEF is not ignored, with two bytes per entry. For example, 5 listed PGNs
		// with a VIN display on and DEF in use give count 8 and an 18-byte frame.
		int BufferSize = BAMPGNs.Count;
		if (App.Settings.Data.ShowEngineVIN || App.Settings.Data.ShowCabBodyVIN)
		{
			BufferSize += 2;
		}
		if (App.Settings.Data.IgnoreDEF == false)
		{
			BufferSize++;
		}
		byte[] PGNArray = new byte[2 + (2 * BufferSize)];
		PGNArray[0] = (byte)PIDCommands.FilterBAMPGNs;
		PGNArray[1] = (byte)BufferSize;
		byte[] DataBytes;
		int PGNArrayIndex = 2;
		for (int Index = 0; Index < BAMPGNs.Count; Index++)
		{
			DataBytes = Helper.UInt16ToBytes((ushort)BAMPGNs[Index]);
			PGNArray[PGNArrayIndex] = DataBytes[0];
			PGNArray[PGNArrayIndex + 1] = DataBytes[1];
			PGNArrayIndex += 2;
		}
		if (App.Settings.Data.ShowEngineVIN || App.Settings.Data.ShowCabBodyVIN)
		{
			DataBytes = Helper.UInt16ToBytes(65260);
			PGNArray[PGNArrayIndex] = DataBytes[0];
			PGNArray[PGNArrayIndex + 1] = DataBytes[1];
			PGNArrayIndex += 2;
			DataBytes = Helper.UInt16ToBytes(65259);
			PGNArray[PGNArrayIndex] = DataBytes[0];
			PGNArray[PGNArrayIndex + 1] = DataBytes[1];
			PGNArrayIndex += 2;
		}
		if (App.Settings.Data.IgnoreDEF == false)
		{
			DataBytes = Helper.UInt16ToBytes(64920);
			PGNArray[PGNArrayIndex] = DataBytes[0];
			PGNArray[PGNArrayIndex + 1] = DataBytes[1];
		}
		await SendSyncData(PGNArray);
	}

	public async Task SendBAMSources(byte[] BAMSources)
	{
		byte[] PidBytes = new byte[2 + BAMSources.Length];
		PidBytes[0] = (byte)PIDCommands.FilterBAMSources;
		PidBytes[1] = (byte)BAMSources.Length;
		for (int Index = 0; Index < BAMSources.Length; Index++)
		{
			PidBytes[Index + 2] = BAMSources[Index];
		}
		await SendSyncData(PidBytes);
	}

	public async Task AddBAMRTS(bool ForceMonitorFaults = false, bool ForceShowVehicleVIN = false)
	{
		// Registers the multi-packet PGNs for source value 0xFF and the J1708 multi-section PID
		// for the Global MID.
		await AddBAMRTS((J1939.Sources)0xFF, ForceMonitorFaults, ForceShowVehicleVIN);
		await AddMSPID(J1708.MIDs.Global, ForceMonitorFaults, ForceShowVehicleVIN);
	}

	public async Task AddBAMRTS(J1939.Sources Source, bool ForceMonitorFaults = false, bool ForceShowVehicleVIN = false)
	{
		if (J1939.IgnoreBus) return;
		// BAM PGNs are added only when forced, when fault monitoring or a VIN display is on, or
		// while MaxTorque is still 0; RTS PGNs are added whenever J1939 is in use.
		if (ForceMonitorFaults || ForceShowVehicleVIN || App.Settings.Data.MonitorFaults || App.Settings.Data.ShowEngineVIN || App.Settings.Data.ShowCabBodyVIN || App.Settings.Data.MaxTorque == 0)
		{
			await AddPGN(Source, J1939.PGNs.TP_CM_BAM);
			await AddPGN(Source, J1939.PGNs.TP_DT_BAM);
		}
		await AddPGN(Source, J1939.PGNs.TP_CM_RTS);
		await AddPGN(Source, J1939.PGNs.TP_DT_RTS);
	}

    public async Task RemoveBAMRTS(J1939.Sources Source)
    {
        await RemovePGN(Source, J1939.PGNs.TP_CM_BAM);
        await RemovePGN(Source, J1939.PGNs.TP_DT_BAM);
        await RemovePGN(Source, J1939.PGNs.TP_CM_RTS);
        await RemovePGN(Source, J1939.PGNs.TP_DT_RTS);
    }

	//*****************************************************************
	//
	// BAM/RTS Const/Variables
	//
	//*****************************************************************

	private class BAMRTS
	{
		/// <summary>
		/// One open transfer per source; a new announcement from a source replaces its previous
		/// one.
		/// </summary>
		public Dictionary<J1939.Sources, Packets> SourcePackets;
		/// <summary>
		/// Each data frame carries 7 payload bytes after its sequence number.
		/// </summary>
		public const int PacketLength = 7;

		public BAMRTS()
		{
			SourcePackets = new Dictionary<J1939.Sources, Packets>();
		}

		/// <summary>
		/// Returns a new Packets for the source in every case, replacing any existing one.
		/// </summary>
		public Packets AddPacket(J1939.Sources Source)
		{
            lock (SourcePackets)
			{
				Packets BMPackets = new Packets();
				if (SourcePackets.ContainsKey(Source))
				{
					SourcePackets[Source] = BMPackets;
				}
				else
				{
					SourcePackets.Add(Source, BMPackets);
				}
				return(SourcePackets[Source]);
			}
        }

		/// <summary>
		/// Returns null when no transfer is open for the source.
		/// </summary>
		public Packets GetPacket(J1939.Sources Source)
		{
            lock (SourcePackets)
            {
                if (SourcePackets.ContainsKey(Source))
				{
					return(SourcePackets[Source]);
				}
				else
				{
					return(null);
                }
            }
        }

		public void RemovePackets(J1939.Sources Source)
		{
            lock (SourcePackets)
            {
                SourcePackets.Remove(Source);
            }
        }

        /// <summary>
        /// Holds one transfer: the PGN being sent, the announced packet count and total length, and
        /// the next sequence number expected, starting at 1.
        /// </summary>
        public class Packets
		{
			public J1939.PGNs PGN;
			public byte NofPackets;
			public short DataLength;
			public byte NextPacketNo;

			/// <summary>
			/// Keyed by sequence number, so GetDataPackets joins the packets in order.
			/// </summary>
			public SortedList<byte, byte[]> DataPackets = new SortedList<byte, byte[]>();

			public void ClearDataPackets()
			{
				lock (DataPackets)
				{
					DataPackets.Clear();
				}
			}

			public void AddDataPacket(byte PacketNo, byte[] DataPacket)
			{
                lock (DataPackets)
                {
                    DataPackets.Add(PacketNo, DataPacket);
                }
            }

			/// <summary>
			/// The buffer is NofPackets × 7 bytes, and callers copy only DataLength of it. For
			/// example, 20 bytes in 3 packets give a 21-byte buffer whose last byte is padding.
			/// </summary>
			public byte[] GetDataPackets()
			{
                lock (DataPackets)
                {
                    int BufferIndex = 0;
                    byte[] DataBuffer = new byte[NofPackets * 7];
                    foreach (byte[] DataPacket in DataPackets.Values)
                    {
                        Array.Copy(DataPacket, 0, DataBuffer, BufferIndex, DataPacket.Length);
                        BufferIndex += DataPacket.Length;
                    }
                    return DataBuffer;
                }
            }
		}
	}

	//*****************************************************************
	//
	// BAM/RTS Multipack Functions
	//
	//*****************************************************************

	private void Get_BAM(J1939.Sources Source, byte[] PGNData)
	{
		try
		{
			// Any earlier transfer from this source is dropped first; if byte 0 is 0xFF, no new
			// transfer is opened.
			BAM.RemovePackets(Source);
			if (PGNData[0] == 0xFF) return;
			BAMRTS.Packets BMPacket = BAM.AddPacket(Source);
			// Announcement layout: total length in bytes 1–2 (low byte first), packet count in
			// byte 3, PGN in bytes 5–6 (low byte first). For example, bytes 1–2 of 0x14 0x00 with
			// byte 3 of 3 announce a 20-byte message in 3 packets.
			BMPacket.PGN = (J1939.PGNs)((PGNData[6] << 8) + PGNData[5]);
			BMPacket.NofPackets = PGNData[3];
			BMPacket.DataLength = (short)((PGNData[2] << 8) | PGNData[1]);
			BMPacket.NextPacketNo = 1;
			BMPacket.ClearDataPackets();
		}
		catch (Exception ex)
		{
			Email.SendNotification("CommData Get_BAM - Source=" + (byte)Source, ex, Helper.GetMethodTrace());
		}
	}

	private async Task Get_BAM_Data(J1939.Sources Source, byte[] PGNData)
	{
		try
		{
			BAMRTS.Packets BMPacket = BAM.GetPacket(Source);
			// Data for a source with no open transfer is ignored.
			if (BMPacket == null) return;

			J1939.PGNs PGN = BMPacket.PGN;
			byte PacketNo = PGNData[0];
			// Sequence numbers have to arrive in order, starting at 1.
			if (PacketNo != BMPacket.NofPackets || BMPacket.NextPacketNo <= BMPacket.NofPackets)
			{
				//Duplicate packet sent again, ignoring.
				if (PacketNo < BMPacket.NextPacketNo) return;
				if (PacketNo != BMPacket.NextPacketNo || PacketNo > BMPacket.NofPackets)
				{
					//Lost a packet, reset this sequence.
					BAM.RemovePackets(Source);
					return;
				}
			}
			// Bytes 1–7 of the data frame are stored under the expected sequence number.
			byte[] DataBuffer = new byte[7];
			Array.Copy(PGNData, 1, DataBuffer, 0, 7);
			BMPacket.AddDataPacket(BMPacket.NextPacketNo, DataBuffer);
			BMPacket.NextPacketNo++;
			// The message is complete once NextPacketNo passes NofPackets; with 3 packets, that
			// happens when it reaches 4 after packet 3.
			if (BMPacket.NextPacketNo <= BMPacket.NofPackets) return;

			PGNData = new byte[BMPacket.DataLength];
            DataBuffer = BMPacket.GetDataPackets();
			// The joined buffer must hold DataLength bytes. The transfer is then closed before the
			// message is processed under its announced PGN.
			if (CheckDataLength(DataBuffer, 0, PGNData.Length) == false)
            {
                BAM.RemovePackets(Source);
				return;
			}
			Array.Copy(DataBuffer, PGNData, PGNData.Length);
			BAM.RemovePackets(Source);
			await ProcessPGN(Source, PGN, PGNData);
		}
		catch (Exception ex)
		{
			Email.SendNotification("CommData Get_BAM_Data - Source=" + (byte)Source, ex, Helper.GetMethodTrace());
		}
	}

	private async Task Get_RTS(J1939.Sources Source, byte[] PGNData)
	{
		try
		{
			// A new transfer is opened with its PGN recorded first, so that a byte 0 of 0xFF can
			// request that PGN again directly.
			RTS.RemovePackets(Source);
			BAMRTS.Packets RTSPacket = RTS.AddPacket(Source);

			J1939.PGNs PGN = (J1939.PGNs)((PGNData[6] << 8) + PGNData[5]);
			RTSPacket.PGN = PGN;
			if (PGNData[0] == 0xFF)
			{
				RTS.RemovePackets(Source);
				await RequestPGN(Source, PGN);
				return;
			}
			RTSPacket.NofPackets = PGNData[3];
			RTSPacket.DataLength = (short)((PGNData[2] << 8) | PGNData[1]);
			RTSPacket.NextPacketNo = 1;
			RTSPacket.ClearDataPackets();
			// CTS asks for one packet at a time, or for all packets at once when SendAllPackets is
			// set.
			byte PacketCount = 1;
			if (App.Settings.Data.SendAllPackets) PacketCount = RTSPacket.NofPackets;
			await SendCTS(Source, RTSPacket.PGN, RTSPacket.NextPacketNo, PacketCount);
		}
		catch (Exception ex)
		{
			Email.SendNotification("CommData Get_RTS", ex, Helper.GetMethodTrace());
		}
	}

	private async Task Get_RTS_Data(J1939.Sources Source, byte[] PGNData)
	{
		try
		{
			BAMRTS.Packets RTSPacket = RTS.GetPacket(Source);
			if (RTSPacket == null)
			{
				return;
			}
			J1939.PGNs PGN = RTSPacket.PGN;
			byte PacketNo = PGNData[0];
			byte[] PacketData;
			// Same ordering checks as for BAM, but a gap, a short frame or a bad length aborts the
			// transfer and requests the PGN again instead of just dropping it.
			if (PacketNo != RTSPacket.NofPackets || RTSPacket.NextPacketNo <= RTSPacket.NofPackets)
			{
				//Duplicate packet sent again, ignoring.
				if (PacketNo < RTSPacket.NextPacketNo) return;
				if (PacketNo != RTSPacket.NextPacketNo || PacketNo > RTSPacket.NofPackets)
				{
					//Lost a packet, reset this sequence.
					await ReRequestPGN(Source, PGN);
					return;
				}
				PacketData = new byte[7];
				if (CheckDataLength(PacketData, 1, PGNData.Length) == false)
				{
					await ReRequestPGN(Source, PGN);
					return;
				}
				Array.Copy(PGNData, 1, PacketData, 0, 7);
				RTSPacket.AddDataPacket(RTSPacket.NextPacketNo, PacketData);
				RTSPacket.NextPacketNo++;
				if (RTSPacket.NextPacketNo <= RTSPacket.NofPackets)
				{
					//All packets have already been requested when SendAllPackets is set
					if (App.Settings.Data.SendAllPackets == false) await SendCTS(Source, PGN, RTSPacket.NextPacketNo);
					return;
				}
			}
			// The end-of-message acknowledgement is sent before the data is checked and processed.
			await SendEOM(Source, PGN, RTSPacket.DataLength, RTSPacket.NofPackets);
			PGNData = new byte[RTSPacket.DataLength];
			PacketData = RTSPacket.GetDataPackets();
			if (CheckDataLength(PacketData, 0, PGNData.Length) == false)
			{
				await ReRequestPGN(Source, PGN);
				return;
			}
			Array.Copy(PacketData, PGNData, PGNData.Length);
			RTS.RemovePackets(Source);
			await ProcessPGN(Source, PGN, PGNData);
		}
		catch (Exception ex)
		{
			Email.SendNotification("CommData Get_RTS_Data", ex, Helper.GetMethodTrace());
		}
	}

	private bool CheckDataLength(byte[] Source, int Index, int Length)
	{
		//Array bounds check
		if (Length < 0)
		{
			return (false);
		}
		else if (Source.Length + Index < Length)
		{
			return (false);
		}
		return (true);
	}

	private async Task ReRequestPGN(J1939.Sources Source, J1939.PGNs PGN)
	{
		// Drops the transfer, sends an abort, pauses, then requests the PGN again.
		RTS.RemovePackets(Source);
		await SendAbort(Source, PGN);
		await Helper.SleepAsync(500);
		await RequestPGN(Source, PGN);
	}

	private async Task SendCTS(J1939.Sources Source, J1939.PGNs RequestedPGN, byte PacketNo, byte NofPackets = 1)
	{
		Helper.Sleep(10);
		J1939.PGNs RequestPGN = (J1939.PGNs)60416 + (byte)Source;  //Peer-to-Peer
		// Data: number of packets to send, next packet number, two 0xFF bytes, then the
		// transferred PGN with its low byte first.
		byte[] PGNData = new byte[8];
		PGNData[0] = 0x11;          //CTS
		PGNData[1] = NofPackets;
		PGNData[2] = PacketNo;
		PGNData[3] = 0xFF;
		PGNData[4] = 0xFF;
		PGNData[5] = (byte)((int)RequestedPGN & 0xFF);
		PGNData[6] = (byte)(((int)RequestedPGN >>> 8) & 0xFF);
		await SendPGN(RequestPGN, PGNData);
	}

	private async Task SendEOM(J1939.Sources Source, J1939.PGNs RequestedPGN, short Length, byte PacketCount)
	{
		Helper.Sleep(10);
		J1939.PGNs RequestPGN = (J1939.PGNs)60416 + (byte)Source;  //Peer-to-Peer
		// Data: total length (low, high), packet count, 0xFF, then the PGN with its low byte
		// first.
		byte[] PGNData = new byte[8];
		PGNData[0] = 0x13;          //EOM
		PGNData[1] = (byte)(Length & 0xFF);
		PGNData[2] = (byte)(Length >>> 8);
		PGNData[3] = PacketCount;
		PGNData[4] = 0xFF;
		PGNData[5] = (byte)((int)RequestedPGN & 0xFF);
		PGNData[6] = (byte)(((int)RequestedPGN >>> 8) & 0xFF);
		await SendPGN(RequestPGN, PGNData);
	}

	public async Task SendAbort(J1939.Sources Source, J1939.PGNs RequestedPGN)
	{ 
		Helper.Sleep(10);
		J1939.PGNs RequestPGN = (J1939.PGNs)60416 + (byte)Source;  //Peer-to-Peer
		byte[] PGNData = new byte[8];
		PGNData[0] = 0xFF;          //Abort
		PGNData[1] = 0x02;
		PGNData[2] = 0xFF;
		PGNData[3] = 0xFF;
		PGNData[4] = 0xFF;
		PGNData[5] = (byte)((int)RequestedPGN & 0xFF);
		PGNData[6] = (byte)(((int)RequestedPGN >>> 8) & 0xFF);
		await SendPGN(RequestPGN, PGNData);
	}

	//*****************************************************************
	//
	// Send J1708 Data
	//
	//*****************************************************************

	public async Task<bool> AddPID(J1708.MIDs MID, J1708.PIDs PID, bool OnRequest, int Interval)
	{
		RequestTypes RequestType = GetRequestType(Interval);
		return (await AddPID(MID, PID, RequestType, OnRequest, Interval));
	}

	public async Task<bool> AddPID(J1708.MIDs MID, J1708.PIDs PID, RequestTypes RequestType, bool OnRequest, int Interval)
	{
		if (App.IsConnected == false) return (false);

		//Wait until the J1708 PIDs are removed
		while (IsRemovingJ1708PID)
		{
			await Helper.SleepAsync(10);
		}

		// With optimization on, a PID that J1939 already supplies while J1708 is suspended is
		// reported as added without sending a request; otherwise it is recorded in RequestedPids.
		if (CheckOptimizeDataRetrieval(PID)) return (true);

		// Performance mode 1 uses PerformanceInterval for PerformancePIDs1, and mode 2 for both
		// PerformancePIDs1 and PerformancePIDs2.
		if (App.Settings.Data.IsPerformanceModeOn1)
		{
			if (J1708.PerformancePIDs1.Contains(PID)) Interval = App.Settings.Data.PerformanceInterval;
		}
		else if (App.Settings.Data.IsPerformanceModeOn2)
		{
			if (J1708.PerformancePIDs1.Contains(PID) || J1708.PerformancePIDs2.Contains(PID)) Interval = App.Settings.Data.PerformanceInterval;
		}

		// With RequestJ1708Odometer set, distance is requested on request with interval 10000.
		if (App.Settings.Data.RequestJ1708Odometer && PID == J1708.PIDs.Distance)
		{
			OnRequest = true;
			Interval = 10000;
		}

		// Interval rules: OnceOnly gives 0, an on-request PID given 0 gets
		// J1708FaultResetTimerInterval, a negative value becomes 0, and then anything below
		// MinInterval is raised to it.
		if (RequestType == RequestTypes.Auto) RequestType = GetRequestType(Interval);
		if (RequestType == RequestTypes.OnceOnly)
		{
			Interval = 0;
		}
		else if (OnRequest && Interval == 0)
		{
			Interval = J1708FaultResetTimerInterval;
		}
		else if (Interval < 0)
		{
			Interval = 0;
		}
		if (Interval >= 0 && Interval < App.Settings.Data.MinInterval) Interval = App.Settings.Data.MinInterval;

		byte[] PidData;
		// 9-byte AddPID: MID, PID (2), on-request flag, request type, interval (2), then a
		// trailing 0.
		byte[] Pids = new byte[9];
		Pids[0] = (byte)PIDCommands.AddPID;
		Pids[1] = (byte)MID;
		PidData = Helper.UInt16ToBytes((ushort)PID);
		Pids[2] = PidData[0];
		Pids[3] = PidData[1];
		Pids[4] = Helper.BooleanToByte(OnRequest);
		Pids[5] = (byte)RequestType;
		PidData = Helper.UInt16ToBytes((ushort)Interval);
		Pids[6] = PidData[0];
		Pids[7] = PidData[1];
		Pids[8] = 0;
		await SendData(Pids);
		HasAdapterData = true;
		return (true);
	}

	public async Task AddMSPID(J1708.MIDs Mid, bool ForceMonitorFaults = false, bool ForceShowVehicleVIN = false)
	{
		if (J1708.IgnoreBus) return;
		// The multi-section PID is added only when forced or when fault monitoring or a VIN
		// display is on.
		if (ForceMonitorFaults || ForceShowVehicleVIN || App.Settings.Data.MonitorFaults || App.Settings.Data.ShowEngineVIN || App.Settings.Data.ShowCabBodyVIN)
		{
			await AddPID(Mid, J1708.PIDs.MultiSection, false, 0);
		}
	}

	public async Task AddFaultResponsePID(J1708.MIDs Mid)
	{
		if (J1708.IgnoreBus == false) await AddPID(Mid, J1708.PIDs.ClearFaultResponse, false, 0);
	}

	private async Task RemoveMIDPid(BFPIDs Pid)
	{
		byte PidCount = 0;
		if (J1708.BFPids.ContainsKey(Pid))
		{
			// Looks up the J1708 MID/PID pairs behind a BFPID through the shared J1708.J1708Pids
			// field and removes each pair.
			J1708.J1708Pids = J1708.BFPids[Pid];
			PidCount += (byte)J1708.J1708Pids.Count;
		}
		if (PidCount == 0) return;

		foreach (J1708.J1708PID J1708Pid in J1708.J1708Pids)
		{
			await RemoveMIDPID(J1708Pid.MID, J1708Pid.PID);
		}
	}

	private async Task RemoveMIDPID(J1708.MIDs MID, J1708.PIDs PID)
	{
		// With optimization on, a PID that J1939 supplies is also removed from RequestedPids.
		if (App.Settings.Data.OptimizeDataRetrieval && J1939.DataPGNs.Contains(PID))
		{
			J1708.RequestedPids.Remove(PID);
		}
		byte[] PidBytes = new byte[4];
		PidBytes[0] = (byte)PIDCommands.RemovePID;
		PidBytes[1] = (byte)MID;
		byte[] PidInt = Helper.UInt16ToBytes((ushort)PID);
		PidBytes[2] = PidInt[0];
		PidBytes[3] = PidInt[1];
		await SendData(PidBytes);
	}

	public virtual async Task SendPID(J1708.PIDs PID, int Interval, byte[] PidData, bool InsertQueue = false)
	{
		byte DataLength = (byte)PidData.Length;
		bool OnRequest = false;
		RequestTypes RequestType;
		byte[] PidInt;
		// 9-byte header: command, PID (2), on-request (false), request type from Interval,
		// interval (2), 0, data length, followed by the data. The header has no MID field, so the
		// fault helpers put the MID at the start of the data.
		byte[] Pids = new byte[9 + DataLength];
		Pids[0] = (byte)PIDCommands.PIDData;
		PidInt = Helper.UInt16ToBytes((ushort)PID);
		Pids[1] = PidInt[0];
		Pids[2] = PidInt[1];
		RequestType = GetRequestType(Interval);
		Pids[3] = Helper.BooleanToByte(OnRequest);
		Pids[4] = (byte)RequestType;
		PidInt = Helper.UInt16ToBytes((ushort)Interval);
		Pids[5] = PidInt[0];
		Pids[6] = PidInt[1];
		Pids[7] = 0;
		Pids[8] = DataLength;
		Array.Copy(PidData, 0, Pids, 9, DataLength);
		await SendData(Pids, InsertQueue);
		HasAdapterData = true;
	}

	private async Task<bool> SendMIDPids(BFPIDs[] BFPids, int Interval, RequestTypes RequestType = RequestTypes.Auto)
	{
		bool AddPIDResult = true;
		byte J1708Count = 0;
		// The first pass counts mapped J1708 pairs and returns true when there are none; the
		// second registers each pair with its own OnRequest flag.
		foreach (BFPIDs Pid in BFPids)
		{
			if (J1708.BFPids.ContainsKey(Pid))
			{
				J1708.J1708Pids = J1708.BFPids[Pid];
				J1708Count += (byte)J1708.J1708Pids.Count;
			}
		}
		if (J1708Count == 0) return (true);

		foreach (BFPIDs Pid in BFPids)
		{
			if (J1708.BFPids.ContainsKey(Pid))
			{
				J1708.J1708Pids = J1708.BFPids[Pid];
				foreach (J1708.J1708PID J1708Pid in J1708.J1708Pids)
				{
					if (await AddPID(J1708Pid.MID, J1708Pid.PID, RequestType, J1708Pid.OnRequest, Interval) == false)
					{
						AddPIDResult = false;
					}
				}
			}
		}
		return (AddPIDResult);
	}

	public async Task StartMonitoringPID(int UserSource, int UserPID, bool IsRequest, int Interval = 0)
	{
		await ClearAdapterData();
		await AddPID((J1708.MIDs)UserSource, (J1708.PIDs)UserPID, IsRequest, Interval);
	}

	public async Task StopMonitoringPID(int UserSource, int UserPID)
	{
		await RemoveMIDPID((J1708.MIDs)UserSource, (J1708.PIDs)UserPID);
	}

	//*****************************************************************
	//
	// Send OBD2 Data
	//
	//*****************************************************************

	public async Task<bool> AddOBD(OBD2.Sources Source, OBD2.Modes Mode, OBD2.PIDs Pid, int OBD2Interval, int Interval)
	{
		RequestTypes RequestType = GetRequestType(Interval);
		return (await AddOBD(Source, Mode, Pid, OBD2Interval, RequestType, Interval));
	}

	public async Task<bool> AddOBD(OBD2.Sources Source, OBD2.Modes Mode, OBD2.PIDs Pid, int OBD2Interval, RequestTypes RequestType, int Interval)
	{
		if (App.IsConnected == false) return (false);
		// A non-positive Interval falls back to the mapping's OBD2Interval before the request type
		// is worked out. For example, with RequestType Auto, 0 and an OBD2Interval of 500 give
		// OnInterval at 500, or at MinInterval if that is higher.
		if (Interval <= 0) Interval = OBD2Interval;
		if (RequestType == RequestTypes.Auto) RequestType = GetRequestType(Interval);
		if (RequestType == RequestTypes.OnceOnly)
		{
			Interval = 0;
		}
		else
		{
			if (Interval <= 0) Interval = OBD2Interval;
			if (Interval >= 0 && Interval < App.Settings.Data.MinInterval) Interval = App.Settings.Data.MinInterval;
		}

		// 9-byte AddOBD: source (2), mode, PID (2), request type, interval (2).
		byte[] Pids = new byte[9];
		Pids[0] = (byte)PIDCommands.AddOBD;
		byte[] PidData = Helper.UInt16ToBytes((ushort)Source);
		Pids[1] = PidData[0];
		Pids[2] = PidData[1];
		Pids[3] = (byte)Mode;
		PidData = Helper.UInt16ToBytes((ushort)Pid);
		Pids[4] = PidData[0];
		Pids[5] = PidData[1];
		Pids[6] = (byte)RequestType;
		PidData = Helper.UInt16ToBytes((ushort)Interval);
		Pids[7] = PidData[0];
		Pids[8] = PidData[1];
		await SendData(Pids);
		HasAdapterData = true;
		return (true);
	}

	private async Task RemoveOBDPid(BFPIDs Pid)
	{
		byte PidCount = 0;
		if (OBD2.BFPids.ContainsKey(Pid))
		{
			OBD2.OBD2Pids = OBD2.BFPids[Pid];
			PidCount += (byte)OBD2.OBD2Pids.Count;
		}
		if (PidCount == 0) return;

		foreach (OBD2.OBD2PID OBD2Pid in OBD2.OBD2Pids)
		{
			await RemoveOBDPID(OBD2Pid.Source, OBD2Pid.Mode, OBD2Pid.Pid);
		}
	}

	public async Task RemoveOBDPID(OBD2.Sources Source, OBD2.Modes Mode, OBD2.PIDs Pid)
	{
		// 6-byte RemoveOBD: source (2), mode, PID (2).
		byte[] PidBytes = new byte[6];
		PidBytes[0] = (byte)PIDCommands.RemoveOBD;
		byte[] PidInt = Helper.UInt16ToBytes((ushort)Source);
		PidBytes[1] = PidInt[0];
		PidBytes[2] = PidInt[1];
		PidBytes[3] = (byte)Mode;
		PidInt = Helper.UInt16ToBytes((ushort)Pid);
		PidBytes[4] = PidInt[0];
		PidBytes[5] = PidInt[1];
		await SendData(PidBytes);
	}

	private async Task<bool> SendOBDPids(BFPIDs[] BFPids, int Interval, RequestTypes RequestType = RequestTypes.Auto)
	{
		bool AddPIDResult = true;
		byte OBD2Count = 0;
		foreach (BFPIDs Pid in BFPids)
		{
			if (OBD2.BFPids.ContainsKey(Pid))
			{
				OBD2.OBD2Pids = OBD2.BFPids[Pid];
				OBD2Count += (byte)OBD2.OBD2Pids.Count;
			}
		}
		if (OBD2Count == 0) return (true);

		foreach (BFPIDs Pid in BFPids)
		{
			if (OBD2.BFPids.ContainsKey(Pid))
			{
				OBD2.OBD2Pids = OBD2.BFPids[Pid];
				foreach (OBD2.OBD2PID OBD2Pid in OBD2.OBD2Pids)
				{
					if (await AddOBD(OBD2Pid.Source, OBD2Pid.Mode, OBD2Pid.Pid, OBD2Pid.Interval, RequestType, Interval) == false)
					{
						AddPIDResult = false;
					}
				}
			}
		}
		return (AddPIDResult);
	}

	public async Task SendOBD(OBD2.Sources Source, OBD2.Modes Mode, int Interval)
	{
		// PID 0xFFFF with no data is used for mode-only commands, such as the OBD2 fault reset.
		await SendOBD(Source, Mode, (OBD2.PIDs)0xFFFF, new byte[0], Interval);
	}

	public async Task SendOBD(OBD2.Sources Source, OBD2.Modes Mode, byte[] OBDData, int Interval)
	{
		await SendOBD(Source, Mode, (OBD2.PIDs)0xFFFF, OBDData, Interval);
	}

	public async Task SendOBD(OBD2.Sources Source, OBD2.Modes Mode, OBD2.PIDs Pid, byte[] OBDData, int Interval)
	{
		byte DataLength = (byte)OBDData.Length;
		byte[] PidInt;
		// 10-byte header followed by the data: source (2), mode, PID (2), request type from
		// Interval, interval (2), data length.
		byte[] Pids = new byte[10 + DataLength];
		Pids[0] = (byte)PIDCommands.OBDData;
		PidInt = Helper.UInt16ToBytes((ushort)Source);
		Pids[1] = PidInt[0];
		Pids[2] = PidInt[1];
		Pids[3] = (byte)Mode;
		PidInt = Helper.UInt16ToBytes((ushort)Pid);
		Pids[4] = PidInt[0];
		Pids[5] = PidInt[1];
		Pids[6] = (byte)GetRequestType(Interval);
		PidInt = Helper.UInt16ToBytes((ushort)Interval);
		Pids[7] = PidInt[0];
		Pids[8] = PidInt[1];
		Pids[9] = DataLength;
		Array.Copy(OBDData, 0, Pids, 10, DataLength);
		await SendData(Pids);
		HasAdapterData = true;
	}

	//*****************************************************************
	//
	// Request Functions
	//
	//*****************************************************************

	private RequestTypes GetRequestType(int Interval)
	{
		// 0 gives OnChange, a positive value OnInterval, and a negative value OnceOnly; for
		// example, the −1 from ResetOBD2Faults is a one-off request.
		if (Interval == 0) return (RequestTypes.OnChange);
		if (Interval > 0) return (RequestTypes.OnInterval);
		return (RequestTypes.OnceOnly);
	}

	private bool SetPerformance(bool OnRequest, J1939.PGNs PGN)
	{
		// On-request PGNs never get the flag. Mode 1 flags PerformancePGNs1, and mode 2 flags PGNs
		// in either list.
		if (OnRequest) return (false);
		if (App.Settings.Data.IsPerformanceModeOn1) return (J1939.PerformancePGNs1.Contains(PGN));
		return (App.Settings.Data.IsPerformanceModeOn2 && (J1939.PerformancePGNs1.Contains(PGN) || J1939.PerformancePGNs2.Contains(PGN)));
	}

	//*****************************************************************
	//
	// Clear Data Functions
	//
	//*****************************************************************

	public async Task ClearAdapterData(bool SyncPID = true, bool IsConnected = false)
	{
		// A call that arrives while a clear is already running returns at once instead of waiting.
		if (App.IsEnding) return;
		if (IsClearingAdapterData) return;

		IsClearingAdapterData = true;
		// Local state is cleared both before and after the ClearData command, so anything
		// collected while the command was outstanding is dropped as well.
		ClearLocalData();
		ClearCommData();
		// ClearData goes to the adapter only when connected, or when IsConnected is passed, and
		// requests were registered. It waits for its echo unless SyncPID is false or the user is
		// disconnecting.
		if ((App.IsConnected || IsConnected) && HasAdapterData)
		{
			if (SyncPID && App.IsUserDisconnecting == false)
			{
				await SendSyncPid(PIDCommands.ClearData);
			}
			else
			{
				await SendPid(PIDCommands.ClearData);
			}
		}
		ClearLocalData();
		HasAdapterData = false;
		IsClearingAdapterData = false;
	}

	private void ClearLocalData()
	{
		// New BAM and RTS buffers drop any partial transfer, and each bus's last-frame markers go
		// back to idle values. With J1939 in use, its PGN lists are cleaned and user PGNs removed.
		BAM = new BAMRTS();
		RTS = new BAMRTS();

		J1939.PGN = J1939.PGNs.Ping;
		J1939.Source = J1939.Sources.NoECU;
		J1939.PGNData = new byte[0];

		J1708.PID = J1708.PIDs.Extension;
		J1708.MID = J1708.MIDs.NoECU;
		J1708.MIDData = new byte[0];

		OBD2.PID = OBD2.PIDs.SupportedPIDs1;
		OBD2.Mode = OBD2.Modes.NA;
		OBD2.Source = OBD2.Sources.TestNoECU;

		if (J1939.IgnoreBus == false)
		{
			J1939.CleanPGNs();
			J1939.RemoveAllUserPGNs();
		}
	}

	private void ClearCommData()
	{
		// Cancels any sync wait and empties the transport's queues. SyncPidsCancelled stays set
		// until the next SendSyncPids call resets it.
		SyncPidsCancelled = true;
		Comm.ClearDataQueues();
	}

	public async Task RaiseSystemError(string Message, Exception ex, string MethodTrace)
	{
		try
		{
			// The empty catch lets the error be reported even when the queues can't be cleared,
			// for example while Comm is null in the constructor.
			Comm.ClearDataQueues();
		}
		catch
		{
		}
		await App.RaiseSystemError(Message, ex, MethodTrace);
	}

	//*****************************************************************
	//
	// Disconnect Functions
	//
	//*****************************************************************

	public async Task Disconnect(bool AppIsEnding = false)
	{
		// A disconnect in progress or already done returns at once. The finally block marks the
		// app disconnected even after an error, and ConnectAdapterUI clears IsDisconnected again
		// before the next attempt.
		if (App.IsDisconnecting || App.IsDisconnected) return;

		EventLog.LogMessage("App is Disconnecting, CommState=" + State, false);
		try
		{
			App.IsDisconnecting = true;
			// Order: stop receiving, announce Disconnecting, cancel sync waits and the fault
			// timer, switch the key state off, clear adapter requests without waiting, then tell
			// the adapter and the transport.
			await StopDataRetrieval();
			await SetState(CommStates.Disconnecting);
			App.HasBeenConnected = App.WasConnected;
			if (App.IsUserDisconnecting) IsConnecting = false;

			CancelSyncPids();
			if (J1708FaultResetTimer != null) Helper.StopTimer(ref J1708FaultResetTimer, false);

			if (App.IsAuthenticated) await App.Vehicle.InitializeKeyOff();
			await ClearAdapterData(false);

			// DisconnectAdapter runs only for a live or reconnecting link that is not already
			// going away through lost Bluetooth, a reboot, a reset or flashing. In the other case,
			// AppIsEnding is copied to App.IsEnding here.
			if ((App.IsConnected || App.IsReconnecting) &&
				App.LostBluetooth == false && Adapter.IsRebooting == false && App.IsResettingAdapter == false && App.IsFlashingFirmware == false)
			{
				await DisconnectAdapter();
			}
			else
			{
				App.IsEnding = AppIsEnding;
			}

			await Comm.Disconnect(AppIsEnding);
			// Bluetooth is recycled after a connection that got past authentication, when
			// RecycleBluetooth is set.
			if (App.WasConnected && App.Settings.Data.RecycleBluetooth) await Comm.EnableBluetooth(true);

			// Flags are reset before the final Disconnected state is set.
			InitializeData();
			await SetState(CommStates.Disconnected);
		}
		catch (Exception ex)
		{
			await App.RaiseSystemError("CommData Disconnect", ex, Helper.GetMethodTrace());
		}
		finally
		{
			App.IsDisconnecting = false;
			App.IsDisconnected = true;
		}
	}

	private async Task DisconnectAdapter()
	{
		// Recording, playback and the VIN and info requests stop before the transport disconnects.
		await StopDataRecording();
		await StopDataPlayback();
		await App.Vehicle.StopVINRequest();
		await App.Vehicle.StopInfoRequest();

		EventLog.LogMessage("App is Disconnected from the Adapter.", false);
		if (Adapter.IsBluetoothEZBLE) Comm.IsEZSerialDisconnecting = true;
		if (App.Settings.Data.KeepScreenOn) App.KeepScreenOn(false);
	}

	public async Task<bool> Dispose(bool AppIsEnding = false)
	{
		// Disconnects first, then disposes the transport with Internal false.
		await Disconnect(AppIsEnding);
		await DisposeComm(false);
		return (true);
	}

	public async Task DisposeComm(bool Internal = false)
	{
		if (Comm != null) await Comm.Dispose(Internal);
	}
}
