/*
 * Plays audio alerts made of a sound file, spoken text, or both, repeated a given number of times.
 * The nested Alert class holds alert settings and builds spoken text by putting a gauge name in
 * place of a token. The Play overloads all lead to one method that fills blanks from the app
 * settings, converts volumes between scales, and loops while PlayerCount stays positive.
 * PlayerCount is lowered by PlayerEnded, which is reached through the player's Ended event or
 * called directly after speech-only output. The shared IsPlayingAlert flag makes a second Play
 * call wait for the first instead of overlapping, and Stop zeroes the count to end the loop.
 */
using Microsoft.Maui.Media;

namespace FennoVan
{
  public class Audio
  {
    public event DeviceHelper.AudioPlayer.EventHandler HandlerEvent;

    public const string TTSGaugeToken = "@Gauge";
    public const string TTSGaugeTokenLower = "@gauge";
    public const string AlertFileExt = ".mp3";
    public const string AlertFileDefault = "Ringtone.mp3";
    public const int    AlertCountDefault = 1;
    public const int    AlertWarmUpDefault = 0;
    public const double AlertDefaultDuration = 30;
    public const double PitchMax = 20;
    public const double PitchDefault = 10;
    public const double VolumeMax = 15;
    public const double VolumeDefault = 100;
    public static string AlertFilePath = "";
    public static List<string> AlertExtensions = new List<string>(){".aac", ".adts", ".ac3", ".aif", ".au", ".mp3", ".mp4", ".m4a",
                                                                   ".m4r", ".snd", ".wav"};

    /// <summary>
    /// Maps the settings volume, stored on a 0 to VolumeDefault scale, onto the player's 0 to
    /// VolumeMax scale; a setting of 50 gives 15 * (50 / 100) = 7.5.
    /// </summary>
    public static double Volume { get { return VolumeMax * (App.Settings.Data.AudioAlert.AudioVolume / VolumeDefault); } }

    public class Alert
    {
      public string File = AlertFileDefault;
      public int    AlertCount = AlertCountDefault;
      public double AlertDuration = AlertDefaultDuration;
      public double AudioVolume = VolumeDefault;
      public string TTSText = "";
      public double Pitch = PitchDefault;
      public double TTSVolume = VolumeDefault;

      /// <summary>
      /// Starts from the field defaults and copies the settings alert only when settings are
      /// already loaded; otherwise the defaults stay.
      /// </summary>
      public Alert()
      {
        if (App.Settings == null || App.Settings.Data == null || App.Settings.Data.AudioAlert == null)
        {
          return;
        }
        Copy(App.Settings.Data.AudioAlert);
      }

      public void Copy(Alert CopyFrom)
      {

        File = CopyFrom.File;
        AlertCount = CopyFrom.AlertCount;
        AlertDuration = CopyFrom.AlertDuration;
        AudioVolume = CopyFrom.AudioVolume;
        TTSText = CopyFrom.TTSText;
        Pitch = CopyFrom.Pitch;
        TTSVolume = CopyFrom.TTSVolume;
      }
    
      public void Reset()
      {
        File = AlertFileDefault;
        AlertCount = AlertCountDefault;
        AlertDuration = AlertDefaultDuration;
        AudioVolume = VolumeDefault;
        TTSText = "";
        Pitch = PitchDefault;
        TTSVolume = VolumeDefault;
      }

      public string GetTTSText(string GaugeName = "", string TTSText = "")
      {
        if (GaugeName == "")
        {
          GaugeName = Language.Base.AudioAlert_UnknowGauge;
        }
        // An empty text falls back to the settings text.
        if (TTSText == "")
        {
          TTSText = App.Settings.Data.AudioAlert.TTSText;
        }
        if (TTSText.Contains(TTSGaugeToken))
        {
          return TTSText.Replace(TTSGaugeToken, GaugeName);
        }
        if (TTSText.Contains(TTSGaugeTokenLower))
        {
          return TTSText.Replace(TTSGaugeTokenLower, GaugeName);
        }
        return TTSText;
      }
    }

    // Player
    private int PlayerCount;                // Number of times to repeate playing a single music file    
    /// <summary>
    /// A value of -1 means nothing is saved; Play restores the volume only when this is positive.
    /// </summary>
    private double SaveVolume = -1;         // Saved player volume
    private DeviceHelper.AudioPlayer Player;
    /// <summary>
    /// Polling interval for callers waiting in Play; it starts at 1000 and then takes the Duration
    /// of the last played file.
    /// </summary>
    private int AudioDuration = 1000;
    private bool IsPlayingAlert;
    /// <summary>
    /// Set for the length of each Speak call so StopSpeaking can cancel the speech in progress; it
    /// is null when nothing is being spoken.
    /// </summary>
    private CancellationTokenSource SpeechToken;

    /// <summary>
    /// Initial an instance of the Audio class
    /// </summary>
    public Audio()
    {
      // Sets the shared folder that Play combines with alert file names taken from settings.
      AlertFilePath = Helper.GetPath(App.AppPath, "Ringtones", "", "");
      HandlerEvent += EventHandler;
    }

    public async Task<bool> Play(int PlayCount = 1)
    {
      return await Play("", PlayCount);
    }

    public async Task<bool> Play(string FilePath, int PlayCount)
    {
      return await Play(FilePath, PlayCount, -1, "", PitchDefault, -1);
    }

    public async Task<bool> Play(string FilePath, double AudioVolume = -1, string TTSText = "", double AudioPitch = PitchDefault, double TTSVolume = -1)
    {
      return await Play(FilePath, 1, AudioVolume, TTSText, AudioPitch, TTSVolume);
    }

    /// <summary>
    /// Returns false only when the app is ending, the file is missing, or an exception occurs;
    /// skipped or silent cases count as success.
    /// </summary>
    public async Task<bool> Play(string FilePath, int PlayCount = 1, double AudioVolume = -1, string TTSText = "", double AudioPitch = PitchDefault, double TTSVolume = -1)
    {
      bool IsPlayingFile = false;
      bool Result;

      if (App.IsEnding)
      {
        return false;
      }
      try
      {
        PlayerCount = PlayCount;
        // While another alert plays, this call waits one AudioDuration per step and uses up its
        // count. If the other alert is still going when the count runs out, this request is
        // dropped and reported as success.
        if (IsPlayingAlert)
        {
          while ((PlayerCount > 0) && IsPlayingAlert)
          {
            await Helper.SleepAsync(AudioDuration);
            if (IsPlayingAlert)
            {
              PlayerCount--;
            }
          }
          if (IsPlayingAlert)
          {
            return true;
          }
        }
        IsPlayingAlert = true;

        // Check parameters
        if ((FilePath == "") && (App.Settings.Data.AudioAlert.File != ""))
        {
          FilePath = Path.Combine(AlertFilePath, App.Settings.Data.AudioAlert.File);  // Use default from Settings
        }
        if ((TTSText == "") && (App.Settings.Data.AudioAlert.TTSText != ""))
        {
          TTSText = App.Settings.Data.AudioAlert.TTSText;  // Use default from Settings
        }
        if ((FilePath == "") && (TTSText == ""))
        {
          IsPlayingAlert = false;
          return true;    // Neither music file or speach 
        }
        if (AudioVolume < 0)
        {
          AudioVolume = Volume;   // Use default from settings
        }
        if (TTSVolume < 0)
        {
          // Converts the player-scale volume back to the 0 to 100 speech scale, so 7.5 becomes 7.5
          // * (100 / 15) = 50.
          TTSVolume = AudioVolume * (VolumeDefault / VolumeMax);    // Use same as music
        }
        if ((AudioVolume == 0) && (TTSVolume == 0))
        {
          IsPlayingAlert = false;
          return true;
        }
        // A file plays only with a path and a positive volume; without one, the speech must have
        // text and a positive volume or nothing plays.
        IsPlayingFile = ((FilePath != "") && (AudioVolume > 0));
        if (!IsPlayingFile && ((TTSText == "") || (TTSVolume <= 0)))
        {
          IsPlayingAlert = false;
          return true;
        }
        if (IsPlayingFile)
        {
          if (!File.Exists(FilePath))
          {
            IsPlayingAlert = false;
            return false;
          }
          Player = new DeviceHelper.AudioPlayer(FilePath, HandlerEvent);
          // Keeps the player's own volume so it can be restored after the loop.
          SaveVolume = Player.Volume;
          Player.Volume = AudioVolume;
        }
        // Exits when PlayerCount reaches zero in PlayerEnded or Stop. With a file, the count drops
        // through the player's Ended event, and speech follows each play.
        while (PlayerCount > 0)
        {
          if (App.IsEnding)
          {
            break;
          }
          if (IsPlayingFile)
          {
            await Player.Play();
            // Recorded so concurrent Play calls poll at this file's length.
            AudioDuration = Player.Duration;
          }
          if (IsPlayingAlert && (TTSText != "") && (TTSVolume > 0))
          {
            await Speak(TTSText, AudioPitch, TTSVolume);
            if (!IsPlayingFile)
            {
              // Without a file no Ended event fires, so the count is advanced here.
              await PlayerEnded();
            }
          }
        };
        Result = true;
      }
      catch(Exception Ex)
      {
        EventLog.LogMessage("AudioPlayer Play Exception", Ex, Helper.GetMethodTrace());
        Result = false;
      }
      // Restores the saved volume on both the normal and the exception path.
      if (IsPlayingFile && SaveVolume > 0)
      {
        Player.Volume = SaveVolume;
      }
      IsPlayingAlert = false;

      return Result;
    }

    /// <summary>
    /// Ends the loop when the app is ending, or when it is in the background with SilentBackground
    /// set. In the foreground it uses up one repetition. In the background without that setting it
    /// only pauses and leaves the count alone, so playback repeats until the app returns to the
    /// foreground or Stop is called.
    /// </summary>
    private async Task PlayerEnded()
    {
      if (App.IsEnding)
      {
        PlayerCount = 0;
      }
      else if (App.IsForeground)
      {
        PlayerCount--;
      }
      else if (App.Settings.Data.SilentBackground)
      {
        PlayerCount = 0;
      }
      else
      {
        await Helper.SleepAsync(1000);
      }
    }

    public void Stop()

    {
      try
      {
        if (Player != null)
        {
          Player.Stop();
        }
        StopSpeaking();
      }
      catch {}
      PlayerCount = 0;

      // Note that isn't ideal but since changes to the system volume are asynchronous there could be a race
      // condition to destroy the player if we didn't reset here 
      IsPlayingAlert = false;
    }

    /// <summary>
    /// Added to HandlerEvent in the constructor and handed to each new player, so a finished file
    /// lowers PlayerCount; Started and Paused are ignored.
    /// </summary>
    public async void EventHandler(AudioEvents EventId)
    {
      switch(EventId)
      {
        case AudioEvents.Ended: 
          await PlayerEnded(); 
          break;
        case AudioEvents.Started: 
          break;
        case AudioEvents.Paused:
          break;
      }
    }

    /// <summary>
    /// Empty text does nothing. Pitch is divided by PitchDefault, so 10 gives 1.0 and PitchMax 20
    /// gives 2.0. Volume uses the 0 to 100 scale.
    /// </summary>
    public async Task Speak(string Text, double Pitch= PitchDefault, double Volume = VolumeDefault)
    {
      if (Text == "")
      {
        return;
      }
      SpeechToken = new CancellationTokenSource();
      SpeechOptions Options = new SpeechOptions()
      {
        Pitch = (float)(Pitch / PitchDefault),
        Volume = (float)(Volume / VolumeDefault)  // 0.0 muted to 1.0 full volume
      };
      await TextToSpeech.SpeakAsync(Text, Options, cancelToken: SpeechToken.Token);
      SpeechToken = null;
    }

    public void StopSpeaking()
    {
      if (SpeechToken != null)
      {
        SpeechToken.Cancel();
      }
    }
    
    /// <summary>
    /// Stops playback first, then releases the player and removes the handler added in the
    /// constructor.
    /// </summary>
    public void Dispose()
    {
      Stop();
      if (Player != null)
      {
        Player.Dispose();
      }
      HandlerEvent -= EventHandler;
    }
  } 
}
