/*
 * Runs an adapter assembly test over Bluetooth. OnStart saves the demo-mode flag, turns demo mode
 * off, raises the Bluetooth settings and restarts Bluetooth, and OnNavigate puts the saved demo
 * mode back. The connect button's label decides whether ConnectAdapter connects or disconnects.
 * After a successful connection, TestAdapter sends the assembly test command, and ShowStatus turns
 * each reported result into an alert. TestStatus is shared: it is reset to NA on connect, set by
 * ShowStatus, and read by DisconnectAdapter to decide whether to wait before reporting the
 * disconnect.
 */
namespace FennoVan
{
	public partial class Testing : BasePage
	{
        /// <summary>
        /// Demo mode as it was before Initialize switched it off, so OnNavigate can restore the
        /// user's choice.
        /// </summary>
        private bool IsDemoMode;
		/// <summary>
		/// The four connection-failure messages append Test_Failed, whose leading line breaks put
		/// the repair advice in its own paragraph after the failure sentence.
		/// </summary>
		public
        const string
            Test_Title = "FennoVan Assembly Test",
            Test_Successful = "The Assembly Test was Successful." +
                "\n\nBoth the Adapter and the Tester LEDs should be solid Green." +
                "\n\nDisconnect the Adapter and wait for the LEDs to blink Blue. Then Package the Adapter and send it to Shipping." +
                "\n\nAfter the Adapter is disconnected, Ensure the Tester LEDs are blinking Blue. If not, unplug and re-plug the Tester.",
            TestingJ1939_Failed = "The CAN connection from the Tester to the Adapter failed." + Test_Failed,
            TestingJ1708_Failed = "The 485 connection from the Tester to the Adapter failed." + Test_Failed,
            TesterJ1939_Failed = "The CAN connection from the Adapter to the Tester failed." + Test_Failed,
            TesterJ1708_Failed = "The 485 connection from the Adapter to the Tester failed." + Test_Failed,
            Test_Failed = "" // No spaces
                + "\n\nDisconnect the Adapter and wait for the LEDs to blink Blue. Then Unplug and re-plug the Adapter and try the Test again."
                + "\n\nIf the Test continues to fail, Note this Error and send the Adapter to Repair.",
            Test_ConnectionFailed = "Unable to connect Bluetooth to the Adapter. Try again or restart the App." +
                "\n\nIf this continues, Note this Error and send the Adapter to Repair.",
            Test_CommandFailed = "Unable to send the Test command to the Adapter. The Adapter will now be disconnected. Try again or restart the App." +
                "\n\nIf this continues, Note this Error and send the Adapter to Repair.",
            Test_BluetoothFailed = " Try again or restart the App." +
                "\n\nIf this continues, Note this Error and send the Adapter to Repair.",
			Test_SendToRepair = "Note this Error and send the Adapter to Repair.",
			Test_ConnectButton = "Connect",
			Test_DisconnectButton = "Disconnect",
			Status_Connecting = "Connecting...",
			Status_Connected = "Connected",
			Status_Completed = "Completed",
			Status_Disconnecting = "Disconnecting...",
			Status_Disconnected = "Disconnected",
			Status_ConnectFailed = "Connection Failed",
			Status_Testing = "Testing...",
			Status_TestingFailed = "Test Failed;";
        /// <summary>
        /// In milliseconds, passed to Helper.SleepAsync, and only used after a test status other
        /// than NA has been recorded.
        /// </summary>
        const int DisconnectWaitTime = 8000; // 8 seconds

        /// <summary>
        /// A field rather than a constant; ShowPage copies it back into the Instructions label each
        /// time the page is shown.
        /// </summary>
        public string Assembly_Instructions =
            "1.  Ensure the Test Buck Tester LEDs are blinking Blue. If not, unplug and re-plug the Tester." +
            "\n\n2.  Plug the Adapter into the Test Buck. The Adapter LEDs will start pulsating Magenta after a short pause then the Adapter LEDs will start blinking Blue." +
            "\n\n3.  If the Adapter LEDs do not blink Blue, reject the Adapter and send it to Repair." +
            "\n\n4.  Connect the Adapter. The Adapter will immediately start the LED and Connection Test." +
            "\n\n5.  Verify that all (3) Adapter LEDs blink Red, Green, and Blue for 3 seconds each. If any of the (3) LEDs are not visible, reject the Adapter." +
            "\n\n6.  After the LED Test, the Adapter LEDs will go solid Red for 3 seconds, then start the CAN and 485 Connection Test." +
            "\n\n7.  Wait for the Adapter and the Tester LEDs to go solid Green (good) or start blinking Cyan and/or Magenta (faulty). A notification will be shown indicating the test status." +
            "\n\n8.  If the LEDs are blinking Cyan or Magenta, Disconnect the Adapter, unplug and re-plug the Adapter, then Connect and try the Test again." +
			"\n\n9.  If the LEDs never go solid Green, Record the fault (Adapter LEDs and/or Tester LEDs). Note, Cyan LEDs indicates a faulty CAN connection and Magenta LEDs indicates a faulty 485 connection." +
            "\n\n10. Disconnect the Adapter and wait for the LEDs to start blinking Blue."
            + "\n\n11. If the Adapter is faulty, reject the Adapter and send it to Repair."
            + "\n\n12. If the Adapter passed all tests, remove the Adapter from the Test Buck, insert it into the Package Container, and send it to Shipping."
            + "\n\n13. After the Adapter is disconnected, Ensure the Tester LEDs are blinking Blue. If not, unplug and re-plug the Tester.";
        /// <summary>
        /// NA means no test result has arrived since the last connect. Any other value makes
        /// DisconnectAdapter wait DisconnectWaitTime.
        /// </summary>
        private TestStatuses TestStatus;

        public Testing()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The page is not set up when the base start fails. Initialize saves the settings before
		/// Bluetooth is restarted.
		/// </summary>
		public override async Task<bool> OnStart()
		{
            //
            // Base Class
            //
			if (!await base.OnStart()) return false;
            //
            // Initialize
            //
            await Initialize();
            //
            // Bluetooth
            //
			await App.RestartBluetooth();
			return true;
		}

		public override async Task<bool> OnNavigate()
		{
			//
			// Base Class
			//
			await base.OnNavigate();
            //
            // Restore Demo Mode
            //
            await App.SetDemoMode(IsDemoMode);
            return true;
        }

        /// <summary>
        /// The current demo mode must be read before SetDemoModeOff, or OnNavigate would always
        /// restore "off".
        /// </summary>
        private async Task Initialize()
        {
            //
            // Set Settings
            //
            IsDemoMode = App.IsDemoMode;
            await App.SetDemoModeOff();
            // Bluetooth
            App.Settings.Data.RecycleBluetooth = true;
            App.Settings.Data.MinInterval = 300; // ms
            // A single connect attempt, so a failed connection reports at once instead of
            // retrying.
            App.Settings.Data.MaxConnectAttempts = 1;
            // Both timeouts are only raised, never lowered. A stored DiscoveryTimeout of 10
            // becomes 18, while 25 stays 25; ConnectionTimeout works the same with 30.
            if (App.Settings.Data.DiscoveryTimeout < 18) App.Settings.Data.DiscoveryTimeout = 18; // Total = 18.0 seconds
            if (App.Settings.Data.ConnectionTimeout < 30) App.Settings.Data.ConnectionTimeout = 30;
            // Save
            await App.Settings.Save(show: false);
        }

        /// <summary>
        /// The arguments are ignored: the base is always given this page and no scroll view, with
        /// the default scroll-to-top.
        /// </summary>
        public override async Task ShowPage(ContentPage ContentPage, ScrollView PageScrollView, bool ScrollToTop = true)
		{
			await base.ShowPage(this, null);
			//
			// Connect Button
			//
            ConnectButton.Text = Test_ConnectButton;
            Instructions.Text = Assembly_Instructions; // Restore
			ConnectButton.IsVisible = true;
			ConnectButton.Focus(); // So the background doesn't hove color...
            SetConnectButton();
        }

        /// <summary>
        /// The button text is the only state that picks the branch, so "Connect" connects and then
        /// tests, and any other label disconnects.
        /// </summary>
        private async Task ConnectAdapter()
        {
            await Alert.CancelAlert();
            StatusLabel.Text = "";
            StatusLabel.IsVisible = true;
            ConnectProgress.IsVisible = true;
            ConnectProgress.IsRunning = true;
            if (ConnectButton.Text == Test_ConnectButton)
            {
                // The label switches to Disconnect before the connection finishes, so a click
                // during connecting takes the disconnect branch. This does not happen for an
                // incompatible adapter, because SetConnectButton then changes nothing.
                SetConnectButton(ShowDisconnectLabel: true); // Fixes WPF Focus Bug
                TestStatus = TestStatuses.NA;
                StatusLabel.Text = Status_Connecting;
                App.IsUserConnecting = true;
                App.IsUserDisconnecting = false;
                // On failure the status line is hidden and the button falls back to Connect while
                // not connected.
                if (!await App.CommData.ConnectAdapter())
                {
                    StatusLabel.IsVisible = false;
                    SetConnectButton();
                }
                else
                {
                    await ConnectData(false, false, false, true);
                    StatusLabel.Text = Status_Connected;
                    SetConnectButton();
                    // The test starts only after the Connected label and the button have been
                    // updated.
                    await TestAdapter();
                }
            }
            else // Bluetooth Disconnect
            {
                StatusLabel.Text = Status_Disconnecting;
                App.IsUserDisconnecting = true;
                await DisconnectAdapter();
            }
            // Both user flags are cleared whichever branch ran, so they only describe the click in
            // progress.
            App.IsUserConnecting = false;
            App.IsUserDisconnecting = false;
            ConnectProgress.IsVisible = false;
            ConnectProgress.IsRunning = false;
        }

        /// <summary>
        /// Nothing changes for an incompatible adapter: the text and enabled state stay as they
        /// were, including a button disabled by DisconnectAdapter.
        /// </summary>
        private void SetConnectButton(bool ShowDisconnectLabel = false)
        {
            if (!Adapter.IsCompatible) return;
            if (App.IsConnected || ShowDisconnectLabel)
            {
                ConnectButton.Text = Test_DisconnectButton;
            }
            else
            {
                ConnectButton.Text = Test_ConnectButton;
            }
            ConnectButton.IsEnabled = true;
        }

        /// <summary>
        /// Only sends the test command; the result arrives later through ShowStatus. Adapter data
        /// is cleared first, so earlier data is not mixed with the test response.
        /// </summary>
        private async Task TestAdapter()
        {
            //
            // No Connection
            //
            if (!App.IsConnected) return;
            //
            // Send Command
            //
            StatusLabel.Text = Status_Testing;
            await App.CommData.ClearAdapterData(true, false);
            // When the command cannot be sent, the user is alerted, the adapter is disconnected
            // and Bluetooth is restarted. TestStatus is normally still NA here, so that disconnect
            // skips the long wait.
            if (!(await App.CommData.SendSyncPid(PIDCommands.AssemblyTest)))
            {
                App.Alert.ShowAlert(Test_Title, Test_CommandFailed);
                await DisconnectAdapter();
                await App.RestartBluetooth();
            }
        }

        /// <summary>
        /// Callable from any thread: off the main thread it re-invokes itself there and returns, so
        /// the UI work below always runs on the main thread.
        /// </summary>
        public async Task ShowStatus(TestStatuses Status)
        {
            if (!MainThread.IsMainThread)
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await ShowStatus(Status);
                });
                return;
            }
            await Controls.ScrollToBottom(Scrollview, false);
            // The status is stored even when no message matches it, so DisconnectAdapter will
            // still wait for an unknown status.
            TestStatus = Status;
            // Statuses with no branch below, such as NA, keep this text. For example,
            // TesterJ1708Failed shows the Adapter-to-Tester 485 message.
            string StatusMessage = "Unknown Status...";
            if (Status == TestStatuses.TestSuccess)
                StatusMessage = Test_Successful;
            else if (Status == TestStatuses.TestingJ1939Failed)
                StatusMessage = TestingJ1939_Failed;
            else if (Status == TestStatuses.TestingJ1708Failed)
                StatusMessage = TestingJ1708_Failed;
            else if (Status == TestStatuses.TesterJ1939Failed)
                StatusMessage = TesterJ1939_Failed;
            else if (Status == TestStatuses.TesterJ1708Failed)
                StatusMessage = TesterJ1708_Failed;
            await Alert.ShowAlert(Test_Title, StatusMessage, "", false);
        }

        /// <summary>
        /// Skipped while the app is ending. Like ShowStatus, it re-invokes itself on the main
        /// thread when called from elsewhere.
        /// </summary>
        private async Task DisconnectAdapter()
        {
            //
            // Ending
            //
            if (App.IsEnding) return;
            //
            // Wrong Thread
            //
            if (!MainThread.IsMainThread)
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await DisconnectAdapter();
                });
                return;
            }
            // Disabled while the connection stops and during the optional wait; SetConnectButton
            // re-enables it afterwards for a compatible adapter.
            ConnectButton.IsEnabled = false;
            await App.CommData.StopConnection();
            // Cleared after StopConnection, so the disconnect is recorded as finished.
            App.WasConnected = false;
            //
            // Wait
            //
            if (TestStatus != TestStatuses.NA)
                await Helper.SleepAsync(DisconnectWaitTime);
            //
            // Update
            //
            StatusLabel.Text = Status_Disconnected;
            SetConnectButton();
            // Scrolls back to the instructions that ShowStatus scrolled away from.
            await Controls.ScrollToTop(Scrollview, false);
        }

        /// <summary>
        /// An async void event handler; the whole connect or disconnect cycle runs in
        /// ConnectAdapter.
        /// </summary>
        private async void ConnectButton_Clicked(object sender, EventArgs e)
        {
            await ConnectAdapter();
        }
    }
}
