/*
 * Shows toasts, one-button alerts, confirm dialogs, text prompts and list pickers through an
 * AlertPopup created for each call, so any part of the app can await a user's answer from any
 * thread. Each public show method first moves itself onto the main thread. It then checks the
 * one-shot ignore state, clears or waits out what is already on screen, assigns a fresh
 * AlertPopup, sets the matching showing flag and awaits the popup. The showing flags are read from
 * and written to the popup currently held in the field, so they always describe the latest popup
 * only. Optional sounds go through the shared Audio player, and every dialog that was actually
 * shown finishes in EndAlert, which stops that sound and holds completion until the app leaves the
 * background.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace FennoVan
{
    /// <summary>
    /// Holds one AlertPopup at a time in the AlertPopup field; each new dialog or toast replaces
    /// it, and the earlier one is cancelled, waited out or simply overwritten depending on the
    /// method.
    /// </summary>
    public class Alerts
    {
        /// <summary>
        /// One-shot suppression flag: set by IgnoreAlerts and cleared again by the first show
        /// method that finds IgnoreAlert true, so it swallows the next request only.
        /// </summary>
        private bool Ignore = false;
        public void IgnoreAlerts() 
        {
            Ignore = true;
        }

        public void AllowAlerts()
        {
            Ignore = false;
        }

        /// <summary>
        /// True when the one-shot flag is set or the app reports it is ending or closing. Callers
        /// reset Ignore whenever this is true, even when only the app state caused it, so an
        /// IgnoreAlerts call made during shutdown does not outlast the first suppressed request.
        /// </summary>
        private bool IgnoreAlert
        {
            get
            {
                return (Ignore || App.IsEnding || App.IsClosing) ? true : false;
            }
        }

        /// <summary>
        /// Display durations handed to AlertPopup; ShowToast doubles them for error toasts, so a
        /// long error toast uses 8 instead of 4.
        /// </summary>
        public const double FastDuration = 1;
        public const double QuickDuration = 2;
        public const double LongDuration = 4;
        public const int NoDuration = -1;
        public const int DefaultDuration = 30;

        /// <summary>
        /// The popup behind the current or most recent dialog, null until the first show call
        /// creates one. It is not cleared when a dialog ends, so the showing properties and
        /// CancelAlert keep reading the last popup.
        /// </summary>
        AlertPopup? AlertPopup = null;

        private bool UnlockRotation = false;
        private bool AlertTimedOut = false;

        /// <summary>
        /// Sound count of the most recent ShowAlert or ShowConfirmAlert call; EndAlert stops the
        /// audio player only when this is positive, and it reads the latest value, not the one the
        /// ending dialog started with.
        /// </summary>
        public int AlertCount = 0;


        /// <summary>
        /// The single player shared by every alert; created in the constructor and stopped by
        /// EndAlert.
        /// </summary>
        public Audio AudioPlayer;

        public const int SoundSingleAlert = 1;

        /// <summary>
        /// Each showing flag is proxied to the current AlertPopup: with no popup the getter yields
        /// false and the setter does nothing, so a flag only takes effect after a new AlertPopup
        /// has been assigned.
        /// </summary>
        public bool IsToastShowing
        {
            get { return (AlertPopup == null) ? false : AlertPopup.IsToastShowing; }
            set { if (AlertPopup != null) AlertPopup.IsToastShowing = value; }
        }

        public bool IsAlertShowing
        {
            get { return (AlertPopup == null) ? false : AlertPopup.IsAlertShowing; }
            set { if (AlertPopup != null) AlertPopup.IsAlertShowing = value; }
        }

        public bool IsPromptShowing
        {
            get { return (AlertPopup == null) ? false : AlertPopup.IsPromptShowing; }
            set { if (AlertPopup != null) AlertPopup.IsPromptShowing = value; }
        }

        public bool IsConfirmShowing
        {
            get { return (AlertPopup == null) ? false : AlertPopup.IsConfirmShowing; }
            set { if (AlertPopup != null) AlertPopup.IsConfirmShowing = value; }
        }

        public bool IsPickerShowing
        {
            get { return (AlertPopup == null) ? false : AlertPopup.IsPickerShowing; }
            set { if (AlertPopup != null) AlertPopup.IsPickerShowing = value; }
        }

        /// <summary>
        /// Covers the four dialog kinds but not toasts; ShowToast uses it to drop a toast while any
        /// dialog is open, and ClearPreviousAlerts loops on it.
        /// </summary>
        public bool IsAnyAlertShowing
        {
            get { return IsAlertShowing || IsPromptShowing || IsConfirmShowing || IsPickerShowing; }
        }

        public bool IsAnyAlertToastShowing
        {
            get { return IsAnyAlertShowing || IsToastShowing; }
        }

        /// <summary>
        /// Looks the name up inside Audio.AlertFilePath, the same folder ShowConfirmAlert resolves
        /// its FileName against.
        /// </summary>
        public bool FileExists(string AlertFileName)
        {
            return Helper.FileExists(Audio.AlertFilePath, AlertFileName);
        }

        public Alerts()
        {
            AudioPlayer = new Audio();
        }

        /// <summary>
        /// The eight wrappers below only pick a message type and one of the duration constants; all
        /// real work is in ShowToast.
        /// </summary>
        public async Task ShowFastInfoMessage(string Message)
        {
            await ShowToast(AlertMessageTypes.Info, Message, FastDuration);
        }

        public async Task ShowQuickInfoMessage(string Message)
        {
            await ShowToast(AlertMessageTypes.Info, Message, QuickDuration);
        }

        public async Task ShowLongInfoMessage(string Message)
        {
            await ShowToast(AlertMessageTypes.Info, Message, LongDuration);
        }

        public async Task ShowFastSuccessMessage(string Message)
        {
            await ShowToast(AlertMessageTypes.Success, Message, FastDuration);
        }

        public async Task ShowQuickSuccessMessage(string Message)
        {
            await ShowToast(AlertMessageTypes.Success, Message, QuickDuration);
        }

        public async Task ShowLongSuccessMessage(string Message)
        {
            await ShowToast(AlertMessageTypes.Success, Message, LongDuration);
        }

        public async Task ShowQuickErrorMessage(string Message)
        {
            await ShowToast(AlertMessageTypes.Error, Message, QuickDuration);
        }

        public async Task ShowLongErrorMessage(string Message)
        {
            await ShowToast(AlertMessageTypes.Error, Message, LongDuration);
        }

        public async Task ShowToast(AlertMessageTypes AlertMessageType, string Message, double Duration)
        {
            // Off the main thread the call re-enters itself through InvokeOnMainThreadAsync and
            // awaits it, so the caller still waits for the toast to finish; everything after this
            // check runs on the main thread.
            if (!MainThread.IsMainThread)
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await ShowToast(AlertMessageType, Message, Duration);
                });
                return;
            }
            // A suppressed toast consumes the one-shot ignore flag just like a suppressed dialog.
            if (IgnoreAlert)
            {
                Ignore = false;
                return;
            }
            try
            {
                // Only a toast is cancelled here; a dialog already on screen takes precedence, and
                // the new toast is dropped on the next line without being queued.
                if (IsToastShowing)
                {
                    await CancelToast();
                }
                if (IsAnyAlertShowing == true) return;
                // A fresh popup per toast; the flag is set after the assignment because the setter
                // writes to whichever popup the field holds.
                AlertPopup = new AlertPopup();
                IsToastShowing = true;
                Color? BGColor, TextColor;
                switch (AlertMessageType)
                {
                    case AlertMessageTypes.Info:
                        BGColor = Colors.Blue;
                        TextColor = Colors.White;
                        break;
                    case AlertMessageTypes.Success:
                        BGColor = Colors.Green;
                        TextColor = Colors.White;
                        break;
                    case AlertMessageTypes.Error:
                        BGColor = Colors.Red;
                        TextColor = Colors.White;
                        // Error toasts stay twice as long: QuickDuration 2 becomes 4, LongDuration
                        // 4 becomes 8.
                        Duration *= 2;
                        break;
                    default:
                        BGColor = Colors.Blue;
                        TextColor = Colors.White;
                        break;
                }
                // Awaited until the popup finishes with the toast, so the finally block runs only
                // after the toast is gone or cancelled.
                await AlertPopup.ShowToast(Message, TextColor, BGColor, Duration);
            }
            catch (Exception e)
            {
                EventLog.LogMessage("Alerts ShowAlert", e, Helper.GetMethodTrace(""));
            }
            finally
            {
                // Runs on every exit, including the early return when a dialog is showing; in that
                // case the field still holds the dialog's popup, so it is that popup's toast flag
                // that gets cleared.
                IsToastShowing = false;
            }
        }

        /// <summary>
        /// Closes the current popup through CancelAlert, which also runs EndAlert, then clears the
        /// toast flag on that popup.
        /// </summary>
        private async Task CancelToast()
        {
            await CancelAlert();
            IsToastShowing = false;
        }

        /// <summary>
        /// Returns the typed text only when the popup reports the localized OK button; cancel, any
        /// other closing, or suppression returns null. Exceptions from the popup are not caught
        /// here and propagate after the finally block has run EndAlert.
        /// </summary>
        public async Task<string?> Prompt(string Title, string Message, string EntryText = "", KeyboardTypes KeyBoardType = KeyboardTypes.Text, double Duration = 0, bool ShowCancelButton = true)
        {
            if (!MainThread.IsMainThread)
            {
                return await MainThread.InvokeOnMainThreadAsync<string?>(async () =>
                {
                    return await Prompt(Title, Message, EntryText, KeyBoardType, Duration, ShowCancelButton);
                });
            }
            string? ReturnedPrompt;
            if (IgnoreAlert)
            {
                Ignore = false;
                return null;
            }
            try
            {
                if (IsToastShowing)
                {
                    await CancelToast();
                }
                // Cancels or waits out any dialog still on screen before the popup is replaced;
                // the ignore state is checked again afterwards because that wait can span a
                // shutdown or an IgnoreAlerts call.
                await ClearPreviousAlerts();
                if (IgnoreAlert)
                {
                    Ignore = false;
                    return null;
                }
                AlertPopup = new AlertPopup();
                IsPromptShowing = true;
                // The two-character sequence backslash-n in title and message is turned into a
                // real CRLF line break; ShowAlert and ShowConfirmAlert do the same conversion.
                Title = Title.Replace("\\n", "\r\n");
                Message = Message.Replace("\\n", "\r\n");
                string CancelText = "";
                // With ShowCancelButton false an empty cancel text is passed to the popup.
                if (ShowCancelButton)
                {
                    CancelText = Language.Base.Alert_Cancel;
                }
                // The popup reports which button closed it through ReturnText and the entered text
                // through ReturnPrompt; comparing ReturnText with Alert_OK decides which one is
                // returned.
                await AlertPopup.ShowPrompt(Title, Message, Language.Base.Alert_OK, CancelText, EntryText, KeyBoardType, Duration);
                if (AlertPopup.ReturnText == Language.Base.Alert_OK)
                {
                    ReturnedPrompt = AlertPopup.ReturnPrompt;
                }
                else
                {
                    ReturnedPrompt = null;
                }
            }
            finally
            {
                await EndAlert();
                IsPromptShowing = false;
            }
            return ReturnedPrompt;
        }

        /// <summary>
        /// Same pattern as CancelToast for the prompt flag; used by CancelAllAlerts.
        /// </summary>
        private async Task CancelPrompt()
        {
            await CancelAlert();
            IsPromptShowing = false;
        }

        /// <summary>
        /// Returns the chosen index as reported by AlertPopup.ReturnPickerIndex, or -1 when
        /// suppressed or when the popup throws; exceptions are logged, not rethrown.
        /// </summary>
        public async Task<int> ShowPicker(System.Collections.Generic.List<string> PickerList, string Title, TextSizes TextSize, LayoutOptions HorizontalOption)
        {
            if (!MainThread.IsMainThread)
            {
                return await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    return await ShowPicker(PickerList, Title, TextSize, HorizontalOption);
                });
            }
            if (IgnoreAlert)
            {
                Ignore = false;
                return -1;
            }
            try
            {
                if (IsToastShowing)
                {
                    await CancelToast();
                }
                // Unlike Prompt and the alert methods, only an earlier picker is waited for,
                // polling every 10 ms; other dialogs are not cleared before the popup is replaced.
                while (IsPickerShowing)
                {
                    await Helper.SleepAsync(10);
                }
                if (IgnoreAlert)
                {
                    Ignore = false;
                    return -1;
                }
                AlertPopup = new AlertPopup();
                IsPickerShowing = true;
                // The list is copied to an array for the popup, so later changes to PickerList do
                // not reach the open picker.
                await AlertPopup.ShowPicker(PickerList.ToArray(), Title, TextSize, HorizontalOption);
                await EndAlert();
                // The index is read from the same popup instance the picker ran on, before the
                // finally block clears the picker flag.
                return AlertPopup.ReturnPickerIndex;
            }
            catch (Exception e)
            {
                EventLog.LogMessage("Alerts ShowPicker", e, Helper.GetMethodTrace(""));
                return -1;
            }
            finally
            {
                await EndAlert();
                IsPickerShowing = false;
            }
        }

        private async Task CancelPicker()
        {
            await CancelAlert();
            IsPickerShowing = false;
        }

        /// <summary>
        /// The shorter ShowAlert overloads fill in zero duration, no sound and, where missing,
        /// App.Title, then funnel into the full overload.
        /// </summary>
        public async Task ShowAlert(string Title, string Message, string Button1Text, bool IsCenterText = false)
        {
            await ShowAlert(Title, Message, 0, 0, false, Button1Text, IsCenterText);
        }

        public async Task ShowAlert(string Title, string Message, bool ShowOnTop, string Button1Text = "", bool IsCenterText = false)
        {
            await ShowAlert(Title, Message, 0, 0, ShowOnTop, Button1Text, IsCenterText);
        }
        public async Task ShowAlert(string Message, double Duration = 0, int AlertCount = 0, bool ShowOnTop = false, string Button1Text = "", bool IsCenterText = false)
        {
            await ShowAlert(App.Title, Message, Duration, AlertCount, ShowOnTop, Button1Text, IsCenterText);
        }


        /// <summary>
        /// Shows a one-button alert and, when AlertCount is positive, starts a sound through
        /// AudioPlayer. Errors are logged and swallowed, so the caller simply resumes.
        /// </summary>
        public async Task ShowAlert(string Title, string Message, double Duration = 0, int AlertCount = 0, bool ShowOnTop = false, string Button1Text = "", bool IsCenterText = false)
        {
            if (!MainThread.IsMainThread)
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await ShowAlert(Title, Message, Duration, AlertCount, ShowOnTop, Button1Text, IsCenterText);
                });
                return;
            }
            if (IgnoreAlert)
            {
                Ignore = false;
                return;
            }
            try
            {
                // Stored first so that EndAlert, which runs in finally even after an early return,
                // knows whether to stop the audio player.
                this.AlertCount = AlertCount;
                if (IsToastShowing)
                {
                    await CancelToast();
                }
                await ClearPreviousAlerts();
                if (IgnoreAlert)
                {
                    Ignore = false;
                    return;
                }
                AlertPopup = new AlertPopup();
                IsAlertShowing = true;

                // In the background the sound call is awaited before the popup appears; in the
                // foreground it is started without awaiting so the popup shows while it plays.
                if (AlertCount > 0)
                {
                    if (App.IsBackground)
                    {
                        await AudioPlayer.Play(AlertCount);
                    }
                    else
                    {
                        AudioPlayer.Play(AlertCount);
                    }
                }

                Title = Title.Replace("\\n", "\r\n");
                Message = Message.Replace("\\n", "\r\n");
                // An empty button text falls back to the localized OK label, which is how the
                // shorter overloads get their default.
                if (Button1Text == "") Button1Text = Language.Base.Alert_OK;
                // Awaited until the popup closes; the return inside try still runs the finally
                // block.
                await ShowPopupAlert(Title, Message, Button1Text, Duration, ShowOnTop, IsCenterText);
                return;
            }
            catch (Exception e)
            {
                EventLog.LogMessage("Alerts ShowAlert", e, Helper.GetMethodTrace(""));
            }
            finally
            {
                await EndAlert();
                IsAlertShowing = false;
            }
            return;
        }

        private async Task CancelOKAlert()
        {
            await CancelAlert();
            IsAlertShowing = false;
        }

        /// <summary>
        /// The confirm overloads only supply App.Title and the localized button labels, then funnel
        /// into the full ShowConfirmAlert.
        /// </summary>
        public async Task<bool> ShowConfirmAlert(string Message, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlert(App.Title, Message, Language.Base.Alert_OK, Language.Base.Alert_Cancel, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        public async Task<bool> ShowConfirmAlert(string Title, string Message, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlert(Title, Message, Language.Base.Alert_OK, Language.Base.Alert_Cancel, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        public async Task<bool> ShowConfirmAlert(string Message, string OkText, string CancelText, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlert(App.Title, Message, OkText, CancelText, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        public async Task<bool> ShowConfirmAlert(string Title, string Message, string OkText, string CancelText, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlert(Title, Message, OkText, CancelText, false, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        /// <summary>
        /// The Yes/No variants return true only for the Yes label, because the full overload
        /// compares the clicked button with OkText.
        /// </summary>
        public async Task<bool> ShowConfirmAlertYesNo(string Message, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlertYesNo(App.Title, Message, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        public async Task<bool> ShowConfirmAlertOkCancel(string Title, string Message, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlert(Title, Message, Language.Base.Alert_OK, Language.Base.Alert_Cancel, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        public async Task<bool> ShowConfirmAlertOkCancel(string Message, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlertOkCancel(App.Title, Message, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        public async Task<bool> ShowConfirmAlertYesNo(string Title, string Message, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlert(Title, Message, Language.Base.Alert_Yes, Language.Base.Alert_No, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        public async Task<bool> ShowConfirmAlertGotIt(string Message, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlertGotIt(App.Title, Message, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        /// <summary>
        /// Passes RemindMe as the cancel label, so true means the GotIt button was chosen.
        /// </summary>
        public async Task<bool> ShowConfirmAlertGotIt(string Title, string Message, double Duration = 0, int AlertCount = 0, string FileName = "", double AudioVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            return await ShowConfirmAlert(Title, Message, Language.Base.Alert_GotIt, Language.Base.Alert_RemindMe, true, Duration, AlertCount, FileName, AudioVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        /// <summary>
        /// Resolves an optional sound file, starts audio as ShowAlert does, shows a two-button
        /// popup and returns whether the clicked button's text equals OkText. Exceptions are logged
        /// and yield false; identical OkText and CancelText labels would make either button return
        /// true.
        /// </summary>
        public async Task<bool> ShowConfirmAlert(string Title, string Message, string OkText, string CancelText, bool IsGotItAlert = false, double Duration = 0, int AlertCount = 0, string FileName = "", double AlertVolume = -1, string AlertTTS = "", double AlertPitch = -1, double TTSVolume = -1)
        {
            if (!MainThread.IsMainThread)
            {
                return await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    return await ShowConfirmAlert(Title, Message, OkText, CancelText, IsGotItAlert, Duration, AlertCount, FileName, AlertVolume, AlertTTS, AlertPitch, TTSVolume);
                });
            }
            bool AlertResult = false;
            if (IgnoreAlert)
            {
                Ignore = false;
                return false;
            }
            try
            {
                this.AlertCount = AlertCount;
                if (IsToastShowing)
                {
                    await CancelToast();
                }
                await ClearPreviousAlerts();
                if (IgnoreAlert)
                {
                    Ignore = false;
                    return false;
                }
                AlertPopup = new AlertPopup();
                IsConfirmShowing = true;
                string FilePath = "";
                // An empty FileName leaves FilePath empty; otherwise the name is joined to
                // Audio.AlertFilePath, the folder FileExists checks.
                if (FileName != "")
                {
                    FilePath = Helper.GetPath(Audio.AlertFilePath, FileName);
                }

                // Same background and foreground split as in ShowAlert: awaited in the background,
                // started without awaiting otherwise.
                if (AlertCount > 0)
                {
                    if(App.IsBackground)
                    { 
                        await AudioPlayer.Play(FilePath, AlertCount, AlertVolume, AlertTTS, AlertPitch, TTSVolume);
                    }
                    else
                    {
                        AudioPlayer.Play(FilePath, AlertCount, AlertVolume, AlertTTS, AlertPitch, TTSVolume);
                    }
                }

                Title = Title.Replace("\\n", "\r\n");
                Message = Message.Replace("\\n", "\r\n");
                await ShowPopupAlert(Title, Message, OkText, CancelText, Duration);
                // Compared by label text, not by button position.
                AlertResult = AlertPopup.ReturnText == OkText;
            }
            catch (Exception e)
            {
                EventLog.LogMessage("Alerts ShowConfirmAlert", e, Helper.GetMethodTrace(""));
            }
            finally
            {
                if(Duration>0 && AlertTimedOut)
                {
                    AlertResult = true;
                }
                await EndAlert();
                IsConfirmShowing = false;
            }
            return AlertResult;
        }


        private async Task CancelConfirm()
        {
            await CancelAlert();
            IsConfirmShowing = false;
        }


        /// <summary>
        /// These two overloads pass empty strings for the unused second button and entry text.
        /// </summary>
        private async Task ShowPopupAlert(string Title, string Text, string Button1Text, double Duration = 0, bool ShowOnTop = false, bool IsCenterText = false)
        {
            await ShowPopupAlert(Title, Text, Button1Text, "", "", Duration, ShowOnTop, IsCenterText);
        }

        private async Task ShowPopupAlert(string Title, string Text, string Button1Text, string Button2Text, double Duration = 0, bool ShowOnTop = false, bool IsCenterText = false)
        {
            await ShowPopupAlert(Title, Text, Button1Text, Button2Text, "", Duration, ShowOnTop, IsCenterText);
        }

        /// <summary>
        /// Moves to the main thread like the public methods, then awaits the popup held in the
        /// field, so callers must assign AlertPopup first.
        /// </summary>
        private async Task ShowPopupAlert(string Title, string Text, string Button1Text, string Button2Text = "", string EntryText = "", double Duration = 0, bool ShowOnTop = false, bool IsCenterText = false)
        {
            if (!MainThread.IsMainThread)
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await ShowPopupAlert(Title, Text, Button1Text, Button2Text, EntryText, Duration, ShowOnTop, IsCenterText);
                });
                return;
            }
            await AlertPopup.ShowAlert(Title, Text, Button1Text, Button2Text, EntryText, Duration, ShowOnTop, IsCenterText);
        }

        /// <summary>
        /// Loops until no dialog is flagged as showing. A dialog whose RemainingDuration equals -1,
        /// the NoDuration value, is cancelled at once; any other is left to finish, with a re-check
        /// every 10 ms. Toasts are not covered, so callers cancel them before this.
        /// </summary>
        private async Task ClearPreviousAlerts()
        {
            while (IsAnyAlertShowing)
            {
                if (AlertPopup.RemainingDuration == -1)
                {
                    await CancelAlert();
                }
                else
                {
                    await Helper.SleepAsync(10);
                }
            }
        }

        /// <summary>
        /// Does nothing without a popup. Otherwise the popup is asked to close and EndAlert runs;
        /// the showing flags are left as they are, which is why each private Cancel wrapper clears
        /// its own flag afterwards.
        /// </summary>
        public async Task CancelAlert()
        {
            if (AlertPopup != null)
            {
                await AlertPopup.CancelAlert();
                await EndAlert();
            }
        }

        /// <summary>
        /// Every wrapper acts on the same current popup, so CancelAlert and EndAlert run five times
        /// in a row and all five showing flags on that popup end up false.
        /// </summary>
        public async Task CancelAllAlerts()
        {
            await CancelToast();
            await CancelOKAlert();
            await CancelConfirm();
            await CancelPrompt();
            await CancelPicker();
        }

        /// <summary>
        /// Shared tail of every dialog: stops the audio player when the AlertCount field is
        /// positive, undoes a rotation lock if UnlockRotation was set, then polls every 10 ms while
        /// App.IsBackground is true, so callers awaiting a dialog resume only once the app is in
        /// the foreground.
        /// </summary>
        private async Task EndAlert()
        {
            if (AlertCount > 0)
            {
                AudioPlayer.Stop();
            }
            if(UnlockRotation==true)
            {
                UnlockRotation = false;
                App.DeviceHelper.UnlockRotation();
            }
            while (App.IsBackground)
            {
                await Helper.SleepAsync(10);
            }
        }

        /// <summary>
        /// Being async void, this returns to its caller at the first incomplete await, so the
        /// cancel may still be in progress after the call returns.
        /// </summary>
        public async void Dispose()          
        {
            await CancelAlert();
        }

    }
}
