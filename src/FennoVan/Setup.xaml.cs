/*
 * Runs the app's start-up on its first page. The constructor sets up static app state and builds
 * the page, then OnAppearingAsync runs StartApp to load settings, colors and the event log. If the
 * settings show that no app type has been chosen yet, the user gets choice buttons and the rest
 * waits for a click. Otherwise InitializeApp asks for permissions and creates the adapter,
 * vehicle, database, gauges, trip and comm objects, and OnStartup applies pending font changes and
 * navigates onward. Hidden controls report their laid-out sizes through SizeChanged handlers into
 * static fields that other pages use, and any failure is shown on the page's own error grid.
 */
using Syncfusion.Maui.Core.Hosting;
using System.Resources;
using System.Security.Cryptography;
using System.Threading.Tasks.Sources;
using Syncfusion.Licensing;

namespace FennoVan;

public partial class Setup : HomeBase
{
   /// <summary>
   /// TextFontSize styles the status label and the choice buttons; ErrorFontSize styles the error
   /// grid and End App button.
   /// </summary>
   const int           TextFontSize   = 24;
   const int           ErrorFontSize  = 24;
   /// <summary>
   /// Created once in OnSizeAllocated, and its callback runs off the UI thread.
   /// </summary>
   System.Threading.Timer ShowPageTimer;

   bool                 SettingsExist;
   bool                 AppInitialized;

   /// <summary>
   /// Set by the two gauge SizeChanged handlers; InitializeGauges polls both flags to know when
   /// measuring is done.
   /// </summary>
   bool                 TextGaugeSized;
   bool                 TextOnlyGaugeSized;
   /// <summary>
   /// Keeps the timer setup in OnSizeAllocated to the first allocation with a nonzero size.
   /// </summary>
   bool                 IsSizeAllocated;

   /// <summary>
   /// Holds the status last read or requested in CheckPermission and is overwritten on each call.
   /// </summary>
   PermissionStatus  PermissionStatus;

   public Setup ()
   {
      // A failure in any of these steps is shown on the page's error grid instead of leaving the
      // constructor.
      try
      {
         App.Application = Microsoft.Maui.Controls.Application.Current;
         App.ExHandler   = new ExceptionHandler ();
         
         App.InitialzeStaticVariables ();
         App.InitializeVersion        ();

         InitializeComponent ();

         // Set after InitializeComponent, so the page exists before it is recorded as the current
         // app page.
         App.CurrentAppPage  = App.Pages.Setup;

         App.Initialize          ();
         App.InitializeAppPath  ();
      }
      catch (Exception ex)
      {
         ShowError ("Constructor", ex);
      }
   }

   public override async Task<bool> OnStart ()
   {
      // Does nothing here and always reports success.
      return true;
   }

   public override async Task OnStartup (bool IgnoreAlerts = false)
   {
      // IsEnding is set by ShowError, so after a start-up error nothing more is done.
      if (App.IsEnding)
         return;
       
      // Zero means the hidden ControlLabel and ControlButton have not yet reported a height
      // through Label_SizeChanged and Button_SizeChanged. Without those heights, a background
      // launch ends the app, and a foreground launch throws.
      if ((Controls.LabelHeight == 0) || (Controls.ButtonHeight == 0))
      {
         if (App.IsBackground)
         {
            await App.DeviceHelper.KillApp ();
            return;
         }
         else
            throw new Exception ("Setup OnStartup - Failed to initialize Label and Button heights.");
      }

      // update font size, if needed
      if (App.Settings.Data.FontSizeChanged)
      {
         // A pending font size is applied once: the new value is copied in, the flag is cleared,
         // and IsUpdated marks the settings as changed.
         App.Settings.Data.FontSizeChanged = false;
         App.Settings.Data.FontSize        = App.Settings.Data.NewFontSize;
         App.Settings.IsUpdated            = true;
      }

      if (App.Settings.Data.FontSizeBaseChanged)
      {
         // Same one-time handoff for the base font size.
         App.Settings.Data.FontSizeBaseChanged = false;
         App.Settings.Data.FontSizeBase        = App.Settings.Data.NewFontSizeBase;
         App.Settings.IsUpdated  = true;
      }

      // if no font size specified, then compute one and update settings
      if ((int)App.Settings.Data.FontSize == 0)
      {
         // WARNING - this uses the size of the Setup page because it is much larger than the Edit page
         // will cause problems unless all pages are same size
         Controls.AppFontSize = Controls.GetFontSize (this);
      }
      else
      {
         // Example: a stored size of 0 takes a size computed from this page, say 18; a stored 20
         // is used as is. The int cast means a stored 0.4 also counts as unset.
         Controls.AppFontSize = App.Settings.Data.FontSize;
      }

      // In the computed case the stored 0 differs from 18, so 18 is written back and flagged; a
      // stored 20 equals AppFontSize and nothing changes.
      if (App.Settings.Data.FontSize != Controls.AppFontSize)
      {
         App.Settings.Data.FontSize = Controls.AppFontSize;
         App.Settings.IsUpdated     = true;
      }

      // A new user navigates later, from SaveApp, after choosing an app type.
      if (!App.IsNewUser)
         await Navigate ();
   }

   protected override async void OnAppearing ()
   {
      base.OnAppearing ();

      App.CurrentPage = this;

      // Marks this page as current before the page is enabled.
      await App.EnablePage (null);
   }

   public override async Task<bool> OnAppearingAsync (bool SetBackgroundColor = true)
   {
      // StartApp always runs first because it creates App.Settings and App.Colors, which
      // everything after reads. For a new user it leaves the choice buttons on screen and returns
      // before InitializeApp and the base call.
      await StartApp ();
        
      if (App.IsNewUser)
         return true;

      await InitializeApp ();

      if (!await base.OnAppearingAsync (SetBackgroundColor))
         return false;

      return true;
   }

   protected override void OnDisappearing ()
   {
      base.OnDisappearing ();

      // Records that Setup was the page that last disappeared.
      App.DisappearedAppPage = App.Pages.Setup;
   }

   protected override bool OnBackButtonPressed ()
   {
      try
      {
         base.OnBackButtonPressed ();

         // Back on this page ends the app. The call is not awaited, false is returned, and any
         // exception is swallowed.
         App.DeviceHelper.KillApp ();

         return false;
      }
      catch (Exception)
      {
         return false;
      }
   }

   protected override void OnSizeAllocated (double Width, double Height)
   {
      base.OnSizeAllocated (Width, Height);

      // Layout passes with a zero dimension are ignored until a real size arrives.
      if ((Width == 0) || (Height == 0))
         return;

      if (IsSizeAllocated)
      {
         return;
      }
      IsSizeAllocated = true;

      // With the error grid shown, the splash image is not loaded.
      if (SystemErrorGrid.IsVisible)
         return;

      if (ShowPageTimer == null)
      {
         // The timer callback runs on a pool thread, so ShowPageAsync hands the work to the main
         // thread.
         ShowPageTimer = new System.Threading.Timer (ShowPageAsync);
         Helper.StartTimer (ref ShowPageTimer, 100, true);
      }
   }

   void ShowPageAsync (object? sender)
   {
      MainThread.BeginInvokeOnMainThread (async () =>
      {
         await ShowPage (null, null, true);
      });
   }

   public override async Task ShowPage (ContentPage? ContentPage, ScrollView? PageScrollView, bool ScrollToTop = true)
   {
      // Its parameters are not used; it only loads the splash image at three quarters scale.
      SplashImage.Source = Images.SplashImage;
      SplashImage.Scale  = 0.75;
   }

   async Task StartApp ()
   {
      try
      {
         // Settings come first because the language, device setup and app choice below all read
         // them.
         App.Settings = new SettingsXml ();
         await App.Settings.Initialize ();

         // English is set before the stored language is known, so the event log can write
         // messages.
         App.SetLanguage (Languages.English);    // need to be able to log messages

         EventLog.Open ();

         App.DeviceHelper.Initialize ();   // device identity is mirrored into the settings

         // Any error from opening the log is written only after device setup.
         if (EventLog.ErrorMessage != "")
            EventLog.LogMessage ("StartApp - " + EventLog.ErrorMessage, null, true, false, true);

         App.GetScreenSize (this);

         App.Colors = new ColorsXml ();
         await App.Colors.Initialize ();

         await App.Colors.SetDayNightColors ();

         // A SelectedApp of Apps.Apps means no app type has been picked, so the user is treated as
         // new.
         if (App.Settings.Data.SelectedApp == Apps.Apps)
         {
            App.IsNewUser = true;

            App.Settings.Data.ShowNewVersion10 = true;
            App.Settings.IsUpdated             = true;
              
            ShowAppSelection ();
         }
      }
      catch (Exception ex)
      {
         ShowError ("Setup StartApp", ex);
      }
   }

   async Task InitializeApp ()
   {
      try
      {
         if (App.IsEnding)
            return;
          
         this.Title = App.Title;

         InitializingAppSelect.Text      = Language.Base.Startup_Initializing;
         InitializingAppSelect.FontSize  = TextFontSize;
         InitializingAppSelect.TextColor = Colors.Black;

         // The adapter, connection and default vehicle are set up before the database.
         Adapter.Initialize ();
         Adapter.Connection = new Connection ();

         App.Vehicle = new Vehicle ();         // initialize and load default vehicle so finish decoding.
         App.Vehicle.Initialize ();
         
         await Database.Initialize ();

         // A pending language change is applied once, like the font size, and replaces the English
         // set in StartApp.
         if (App.Settings.Data.LanguageChanged)
         {
            App.Settings.Data.LanguageChanged = false;
            App.Settings.Data.Language        = App.Settings.Data.NewLanguage;
            App.Settings.IsUpdated            = true;
         }

         App.SetLanguage (App.Settings.Data.Language);

         // A refused required permission stops here without setting AppInitialized; the app has
         // already been ended by then.
         if (!await RequestPermissions ())
            return;

         // GPS is restarted only after the permissions have been asked for.
         await App.GPS.RestartGPS ();

         // convert old usersettings to new userNamePassword
         if ((App.Settings.Data.UserName != "") || (App.Settings.Data.Password != ""))
         {
            // Runs if either legacy field is non-empty. Both are merged into one encrypted value
            // and then cleared, so the conversion happens only once.
            App.Settings.Data.UserNamePassword = Encryption.EncryptUserNamePassword (App.Settings.Data.UserName, App.Settings.Data.Password);
            App.Settings.Data.UserName = "";
            App.Settings.Data.Password = "";
            App.Settings.IsUpdated     = true;
         }

         Email.Initialize ();

         await EventLog.CheckAutoSend ();

         // The default alert sound is copied where the alerts look for it.
         await Helper.CopyAudioAlert ();

         // load fault descriptions
         try
         {
            // A failure here is rethrown with only its message and a prefix, and reaches ShowError
            // through the outer catch.
            FaultDescriptions.GetDescriptions ();
         }
         catch (Exception ex)
         {
            throw new Exception ("Setup GetFaultDescriptions Exception=" + ex.Message);
         }

         App.CheckVersion ();

         // On a version change, ShowWhatsNew is set and the running version is copied over the
         // stored one, as many elements as the stored array holds.
         if (!Helper.ArrayEquals (App.SWVersion, App.Settings.Data.CurrentSWVersion))
         {
            App.Settings.Data.ShowWhatsNew = true;
            Array.Copy (App.SWVersion, App.Settings.Data.CurrentSWVersion, App.Settings.Data.CurrentSWVersion.Length);
            App.Settings.IsUpdated         = true;
         }

         // The dash is initialized before the gauges.
         App.VehicleDash = new BfVehicleDash ();
         await App.VehicleDash.Initialize ();

         await InitializeGauges ();    // NOTE - InitializeGauges also sets some dash static variables

         await App.Trip.Initialize ();

         App.CommData = new CommData ();
         await App.CommData.InitializeComm ();
            
         App.SetAppBrightness (true);

         App.InitializeDemoMode ();

         // Reached only if every step above succeeded; SaveApp checks this flag before navigating.
         AppInitialized = true;
      }
      catch (Exception ex)
      {
         ShowError ("Setup InitializeApp", ex);
      }
   }

   void ShowAppSelection ()
   {
      // Switches the status label to the choice prompt and styles three choice buttons the same
      // way.
      InitializingAppSelect.Text      = Language.Base.Startup_AppSelection;
      InitializingAppSelect.FontSize  = TextFontSize;
      InitializingAppSelect.TextColor = Colors.Blue;

      SetButton (ref AppSelect1, Language.Base.Startup_AppTrucks);
      SetButton (ref AppSelect2, Language.Base.Startup_AppYachts);
      SetButton (ref AppSelect3, Language.Base.Startup_AppMotorhomes);

      AppSelectView.IsVisible = true;
   }

   void SetButton (ref Button AppSelect, string Text)
   {
      AppSelect.Text          = Text;
      AppSelect.FontSize      = TextFontSize;
      AppSelect.TextColor     = Colors.White;
      AppSelect.BackgroundColor = Colors.Green;
      AppSelect.BorderColor   = Colors.Blue;
      AppSelect.BorderWidth   = 2;
      AppSelect.CornerRadius  = 20;
      AppSelect.Margin        = new Thickness (0, 5, 0, 0);
   }

   void ShowAppSelected ()
   {
      AppSelectView.IsVisible = false;
   }

   async Task<bool> RequestPermissions ()
   {
      // Order: storage, notifications, Bluetooth, then write settings. Only storage and Bluetooth
      // can stop start-up; the other two results are ignored.
      if (!await RequestStoragePermissions ())
         return false;

      await RequestNotificationPermission ();

      if (!await RequestBluetoothPermission ())
         return false;

      await RequestWriteSettingsPermissions ();
        
      return true;
   }

   /// <summary>
   /// Lists Bluetooth scan and connect as runtime permissions, so CheckPermission can check and
   /// request them together.
   /// </summary>
   public class BluetoothPermission : Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission
   {
      public virtual (string androidPermission, bool isRuntime) []? RequiredPermissions
      {
         get => new List<(string androidPermission, bool isRuntime)>
         {
            ("android.permission.BLUETOOTH_SCAN", true),
            ("android.permission.BLUETOOTH_CONNECT", true)
         }.ToArray();
      }
   }

   async Task RequestNotificationPermission ()
   {
      // The notification permission is handled only on version 13 and above.
      if (!App.DeviceHelper.IsVersion13Plus)
         return;

   // returns true if already granted, else returns false and requests permission
      if (!await App.DeviceHelper.CheckNotificationPermission (false))
      {
         string Message = Language.Base.Startup_PermissionNeeds + Language.Base.Startup_PermissionNotifications;

         await Alert.ShowAlert (Title, Message);

         if (!await App.DeviceHelper.CheckNotificationPermission (true))
         {
            await Alert.ShowAlert (Language.Base.Startup_PermissionNotificationsDenied);
         }
      }
   }

   async Task<bool> RequestStoragePermissions ()
   {
      // On version 11 and above, storage counts as granted without asking.
      if (App.DeviceHelper.IsVersion11Plus)  // can't request manageFiles, it is removed after user checks box;
      {
         return true;
      }

      // If the prompt is refused, the user is told and the app is ended; false stops
      // InitializeApp.
      if (!await CheckPermission <Permissions.StorageWrite> ())
      {
         string Message = Language.Base.Startup_PermissionNeeds + Language.Base.Startup_PermissionStorage;

         await Alert.ShowAlert (Title, Message);

         if (!await CheckPermission <Permissions.StorageWrite> (true))
         {
            await Alert.ShowAlert (Language.Base.Startup_PermissionDenied);

            await App.KillApplication ();

            return false;
         }
      }

      return true;
   }

   async Task<bool> RequestWriteSettingsPermissions ()  // NOTE - does not prompt for permission
   {
      // Checks silently, explains if the permission is missing, then calls again with true. It
      // returns true whatever the result.
      if (!await App.DeviceHelper.CheckWriteSettingsPermission (false))
      {
         string Message = Language.Base.Startup_PermissionNeeds + Language.Base.Startup_PermissionWriteSettings;

         await Alert.ShowAlert (Title, Message);

         await App.DeviceHelper.CheckWriteSettingsPermission (true); 
      }

      return true;
   }

   async Task<bool> RequestBluetoothPermission ()
   {
      // Below version 12 no Bluetooth runtime permission is asked for.
      if (!App.DeviceHelper.IsVersion12Plus)
         return true;

      if (!await CheckPermission <BluetoothPermission> ())
      {
         string Message = Language.Base.Startup_PermissionNeeds + Language.Base.Startup_PermissionConnect;

         await Alert.ShowAlert (Title, Message);

         if (!await CheckPermission <BluetoothPermission> (true))
         {
            await Alert.ShowAlert (Language.Base.Startup_PermissionDenied);

            await App.KillApplication ();

            return false;
         }
      }

      return true;
   }

   /// <summary>
   /// Without a request, the result is simply whether the permission is already granted. With a
   /// request, it asks, waits 100 ms and rechecks. It returns false only for statuses other than
   /// Granted, Denied and Unknown. Example: Restricted after the request gives false; Denied gives
   /// true.
   /// </summary>
   async Task<bool> CheckPermission <TPermission> (bool RequestPermission = false) where TPermission : Permissions.BasePermission, new()
   {
      PermissionStatus = PermissionStatus.Unknown;

      PermissionStatus = await Permissions.CheckStatusAsync<TPermission> ();

      if (PermissionStatus != PermissionStatus.Granted)
      {
         if (RequestPermission)
         {
            PermissionStatus = await Permissions.RequestAsync<TPermission> ();

            await Task.Delay (100);

            PermissionStatus = await Permissions.CheckStatusAsync<TPermission> ();

            switch (PermissionStatus)
            {
               case PermissionStatus.Unknown:
                  break;
               case PermissionStatus.Denied:
                  break;
               case PermissionStatus.Disabled:
                  break;
               case PermissionStatus.Granted:
                  break;
               case PermissionStatus.Limited:
                  break;
               case PermissionStatus.Restricted:
                  break;
            }

            if (PermissionStatus != PermissionStatus.Granted)
            {
               // WARNING - Release code seems to always return PermissionStatus.Denied after requesting permission
               if ((PermissionStatus != PermissionStatus.Denied) && (PermissionStatus != PermissionStatus.Unknown))  // not sure why unknown returned sometimes
                  return false;
            }
         }
         else
         {
            return false;
         }
      }

      return true;
   }

   /// <summary>
   /// Builds two invisible gauges in hidden layouts so their laid-out sizes become the base sizes
   /// for gauges on other pages. It then polls every 100 ms until both have reported a size.
   /// Timeout goes 1000, 900 … 0, then -100 ends the loop, so at most eleven sleeps.
   /// </summary>
   async Task InitializeGauges ()
   {
   // NOTES:
   // - to avoid Null References BfTextGaugeLabel creates a Background label early
   // - the Parent border is only visible if a true gauge is created, so BfTextGauge creates one early

      // create a text gauge to be used by several pages
      var TextGauge = new BfTextGauge ();
      TextGauge.GaugeType = BfVehicleDash.GaugeTypes.SelectedGear;
      TextGauge.Opacity   = 0;
      TextGauge.Name      = "X";
      await TextGauge.Create (true, true);

      // Gives the gauge content so its layout produces a real size.
      TextGauge.Update ("X", 0, true);

      TextGauge.SizeChanged += TextGauge_SizeChanged;

      TextGaugeLayout.Children.Add (TextGauge);

      var TextOnlyGauge = new BfTextGauge ();
      TextOnlyGauge.GaugeType = BfVehicleDash.GaugeTypes.Text;
      TextOnlyGauge.Opacity   = 0;
      TextOnlyGauge.IsTextOnly = true;
      TextOnlyGauge.Name      = "X";
      await TextOnlyGauge.Create (true, true);
      TextOnlyGauge.SizeChanged += TextOnlyGauge_SizeChanged;

      TextOnlyGaugeLayout.Children.Add (TextOnlyGauge);

      int Timeout = 1000;
      while (!TextGaugeSized || !TextOnlyGaugeSized)
      {
         await Helper.SleepAsync (100);
         Timeout -= 100;

         if (Timeout < 0)
            break;
      }
   }

   void TextGauge_SizeChanged (object? sender, EventArgs e)
   {
      // The size is stored only when the width is positive, but the layout is hidden and the flag
      // set in every case. A zero-width event therefore ends the wait without recording a size.
      var Gauge = (BfTextGauge)sender;

      if (Gauge.Width > 0)
      {
         BfTextGauge.BaseWidth  = Gauge.Width;
         BfTextGauge.BaseHeight = Gauge.Height;
      }

      TextGaugeLayout.IsVisible = false;

      TextGaugeSized = true;
   }

   void TextOnlyGauge_SizeChanged (object? sender, EventArgs e)
   {
      // Same as TextGauge_SizeChanged, for the text-only base size.
      var Gauge = (BfTextGauge)sender;

      if (Gauge.Width > 0)
      {
         BfTextGauge.BaseTextOnlyWidth  = Gauge.Width;
         BfTextGauge.BaseTextOnlyHeight = Gauge.Height;
      }

      TextOnlyGaugeLayout.IsVisible = false;

      TextOnlyGaugeSized = true;
   }

   void Label_SizeChanged (object? sender, EventArgs e)
   {
      // The height is truncated to int; OnStartup treats zero as not yet measured.
      Controls.LabelHeight = (int) ControlLabel.Height;
      ControlLabel.IsVisible = false;
   }

   void Button_SizeChanged (object? sender, EventArgs e)
   {
      // The hidden button is measured once and then hidden.
      Controls.ButtonHeight = ControlButton.Height;
      ControlButton.IsVisible = false;
   }

   public async Task Navigate ()
   {
      try
      {
         App.Pages Page;

         // The EULA page is chosen while ShowEULA is set; otherwise Home.
         if (!App.Settings.Data.ShowEULA)    // includes package check
            Page = App.Pages.Home;
         else
            Page = App.Pages.EULA;

       // NOTE - parameterless constructor required for Page
       // Shell passes navigation parameters by calling a parameterless constructor on the ContentPage. 

         // The Shell takes over the window already open on the chosen page, so no other page
         // appears on the way.
         App.NavigateAppPage = Page;
         // The shell moves to the route before it replaces the window's page.
         AppShell Shell = new AppShell ();
         await Shell.GoToAsync (App.PageRoute (Page));
         Window.Page = Shell;
         await App.Navigate (Page);
      }
      catch (Exception ex)
      {
         // Each report step is wrapped on its own, so a failing alert or email still lets the app
         // be ended.
         try { await App.Alert.ShowAlert (Language.Base.Alert_SystemError + Language.Base.Common_ContactSupportNewLine); }
         catch {}

         try { await Email.SendNotification ("Setup StartApp", ex, true, true); }
         catch {}

         await App.KillApplication ();
      }
   }

   async Task SaveApp (Apps SelectedApp)
   {
      // Hides the choice, stores and saves the selected app, and then runs the initialization
      // skipped on first appearance.
      ShowAppSelected ();

      App.Settings.Data.SelectedApp = SelectedApp;
      await App.Settings.Save (false);
                     
      await InitializeApp ();

      if (!AppInitialized)
         return;

      // Navigation is posted to the main thread and happens only if initialization succeeded.
      MainThread.BeginInvokeOnMainThread (async () =>
      {
         await Navigate ();
      });
   }

   void ShowError (string Routine, Exception ex)
   {
      const string AppNotStarted = "A System Error occurred for Version {0} {1}. Please send a picture of this page (may be scrollable) to FennoVan Support at ";

      // The title combines the app version and device type.
      string Title = string.Format (AppNotStarted, App.Version, App.DeviceHelper.Type);
      Title += "support@vendor.example.";
      string ErrorMessage = Helper.GetExceptionMessage (Routine, ex);

   // NOTE - Alert does not work at this stage of the app
      App.IsEnding                      = true;
      SplashGrid.IsVisible              = false;  // Setup page
      SystemErrorTitle.Text             = Title;
      SystemErrorTitle.FontSize         = ErrorFontSize;
      SystemErrorMessage.Text           = ErrorMessage;
      SystemErrorMessage.FontSize       = ErrorFontSize;
      SystemErrorGrid.IsVisible         = true;  // current page

      EndButton.Text          = "End App";
      EndButton.FontSize      = ErrorFontSize;
      EndButtonLayout.IsVisible = true;
   }

   async void AppSelect1_Clicked (object sender, EventArgs e)
   {
      // Disabling the buttons before awaiting keeps a second tap from starting another SaveApp.
      AppSelectLayout.IsEnabled = false;
      await SaveApp (Apps.Trucks);
   }

   async void AppSelect2_Clicked (object sender, EventArgs e)
   {
      AppSelectLayout.IsEnabled = false;
      await SaveApp (Apps.Yachts);
   }

   async void AppSelect3_Clicked (object sender, EventArgs e)
   {
      AppSelectLayout.IsEnabled = false;
      await SaveApp (Apps.Motorhomes);
   }

   async void AppSelect4_Clicked (object sender, EventArgs e)
   {
      AppSelectLayout.IsEnabled = false;
      await SaveApp (Apps.Firefighters);
   }

   async void EndButton_Clicked (object sender, EventArgs e)
   {
      // Ends the app from the error screen.
      await App.KillApplication ();
   }
}
