/*
 * Shows one modal popup page, styled as a toast, an alert, a text prompt, a list picker or a
 * custom popup, and waits until it closes. The mode flags are not set true by any method here, so
 * they must already be set before a Show method runs, because they steer sizing, timing and
 * closing. Each Show method styles the controls and then awaits ShowPopup. ShowPopup pushes the
 * page onto AlertPage's modal stack and polls every DurationInterval milliseconds until IsClosed
 * is set. The caller then reads ReturnText, ReturnPrompt or ReturnPickerIndex. A System.Timers
 * countdown runs on the main thread and closes the popup when it expires, and the size-change
 * handlers keep the border measured and centred by margin.
 */
using CommunityToolkit.Maui.Core.Platform;
using System.Timers;

namespace FennoVan;

public partial class AlertPopup : ContentPage
{
    /// <summary>
    /// Page whose Navigation hosts the popup. The constructor picks the home page, else the base
    /// page, else the current page. Its ModalStack count is also how the code tells whether the
    /// popup is still on screen.
    /// </summary>
    private readonly ContentPage AlertPage;

    /// <summary>
    /// EndAlert leaves a lone modal whose ClassId equals this in place unless the popup is custom.
    /// </summary>
    public const string StartupClassId = "AppStartup";

    /// <summary>
    /// Default button colours, set in the constructor and restored by RemoveCuston after a custom
    /// popup.
    /// </summary>
    public const ButtonColors Button1Color = ButtonColors.Green;
    public const ButtonColors Button2Color = ButtonColors.Red;

    /// <summary>
    /// Passed as a duration to mean no countdown. SetDuration then stores -1 in RemainingDuration
    /// and starts no timer.
    /// </summary>
    public const int NoDuration = -1;
    public const int DefaultDuration = 30;
    /// <summary>
    /// Countdown in milliseconds. For example, a Duration of 30 becomes 30000, which the timer
    /// lowers by 10 per tick, so it takes 3000 ticks.
    /// </summary>
    public long RemainingDuration = 0;
    /// <summary>
    /// Milliseconds used both as the timer interval and as the sleep between passes of the wait
    /// loops in ShowPopup.
    /// </summary>
    private const int DurationInterval = 10;
    private bool IsDurationTimerPaused = false;
    private System.Timers.Timer? DurationTimer;

    /// <summary>
    /// Fraction of PageHeight given to an overtall scroll view, and of PageWidth given to a custom
    /// popup.
    /// </summary>
    private const double SizeFactor = 0.75;

    public bool IsToastShowing = false;
    public bool IsAlertShowing = false;
    public bool IsPromptShowing = false;
    public bool IsConfirmShowing = false;
    public bool IsPickerShowing = false;
    public bool IsCustom = false;
    /// <summary>
    /// Exit condition of ShowPopup's wait loop. EndAlert sets it, and for custom popups Button1
    /// sets it directly.
    /// </summary>
    public bool IsClosed = false;

    private double PageWidth;
    private double PageHeight;
    /// <summary>
    /// Only grows: it holds the widest toast text measured so far, plus border margins and scroll
    /// padding.
    /// </summary>
    private double TextWidth;

    public TextSizes TextSize = TextSizes.AlertText;
    public bool IsCenterText = false;

    /// <summary>
    /// Both branches end in SetDuration, but SetDuration returns early for NoDuration without
    /// stopping a running timer, so this setter stops the timer first in that case.
    /// </summary>
    public double Duration
    {
        set
        {
            if (value == NoDuration)
            {
                StopDurationTimer();
                SetDuration(value);
            }
            else
            {
                SetDuration(value);
            }
        }
    }

    public string Title
    {
        set => PopupTitle.SetProperties(value);
    }

    public string Text
    {
        get
        {
            // Reads back the text control's PrefixText rather than any stored copy.
            return PopupText.PrefixText;
        }
        set
        {
            PopupText.SetProperties(value, null, null);
        }
    }

    public AlertButton CustomButton1 => Button1;
    public AlertButton CustomButton2 => Button2;

    /// <summary>
    /// True whenever AlertPage has any modal page pushed, not only this popup. ShowToast uses it to
    /// skip a toast while something modal is open.
    /// </summary>
    public bool IsShowingAlert
    {
        get
        {
            return AlertPage.Navigation.ModalStack.Count > 0;
        }
    }

    /// <summary>
    /// The assigned value is ignored: any assignment drops custom styling, restores default
    /// colours, full PageWidth and start-aligned text, then repositions.
    /// </summary>
    public bool RemoveCuston
    {
        set
        {
            IsCustom = false;
            IsCenterText = false;
            Button1.Color = Button1Color;
            Button2.Color = Button2Color;
            PopupBorder.WidthRequest = PageWidth;
            PopupText.HorizontalOptions = LayoutOptions.Start;
            PositionPopup();
        }
    }

    /// <summary>
    /// Set to the clicked button's text, or to the timed-out or cancelled strings by CloseAlert and
    /// CancelAlert. ShowPopup clears it on entry.
    /// </summary>
    public string ReturnText = "";
    public string ReturnPrompt = "";
    /// <summary>
    /// Stays -1 unless a picker item is tapped before closing.
    /// </summary>
    public int ReturnPickerIndex = -1;

    /// <summary>
    /// Sizes are taken from the current page when the popup is built. The width is 50% of the
    /// content width in landscape and 90% in portrait, so 400 in portrait gives 360. The height is
    /// 80% of the page height. Any exception leaves the fields at their defaults.
    /// </summary>
    public AlertPopup()
    {
        try
        {
            InitializeComponent();

            if (App.IsHomePage)
            {
                AlertPage = App.HomePage!;
            }
            else if (App.BasePage != null)
            {
                AlertPage = App.BasePage;
            }
            else
            {
                AlertPage = App.CurrentPage!;
            }

            Button1.Color = Button1Color;
            Button2.Color = Button2Color;

            BackgroundColor = Colors.Transparent;

            if (App.IsLandscape)
            {
                PageWidth = App.CurrentPage!.Content.Width * 0.50;
            }
            else
            {
                PageWidth = App.CurrentPage!.Content.Width * 0.90;
            }
            PageHeight = App.CurrentPage!.Height * 0.80;

        }
        catch (Exception)
        {
            // ignore if app is closing
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // Raises the global IgnoreOnAppearing flag each time this popup leaves the screen.
        App.IgnoreOnAppearing = true;
    }

    /// <summary>
    /// The page fills the whole screen and stays transparent, so the visible box is placed only
    /// through PopupLayout's margin in PositionPopup.
    /// </summary>
    protected void PopupPage_OnSizeChanged(object? sender, EventArgs e)
    {
        PopupPage.WidthRequest = App.ScreenSize.Width();
        PopupPage.HeightRequest = App.ScreenSize.Height();
        PopupPage.BackgroundColor = Colors.Transparent;
    }

    /// <summary>
    /// Toasts are sized by PopupText_OnSizeChanged instead. A picker is capped at half of
    /// PageHeight. Other popups taller than PageHeight get a scroll view of 75% of PageHeight, so
    /// 600 gives 450. The more indicator is updated and the view is scrolled one unit and then back
    /// to the top. A fitting popup without the indicator sizes the page to the border and adds a
    /// tap handler that pauses or resumes the countdown.
    /// </summary>
    protected async void PopupBorder_OnSizeChanged(object? sender, EventArgs e)
    {
        if (IsToastShowing)
        {
            return;
        }

        if (IsPickerShowing)
        {
            var MaxHeight = PageHeight / 2;
            if (PopupBorder.Height > MaxHeight)
            {
                PopupBorder.HeightRequest = MaxHeight;
                App.SetMoreUpDown(TextScrollView, 0, TextScrollView.DesiredSize.Height, PopupMore);
                await Controls.ScrollToY(TextScrollView, 1);
                await Controls.ScrollToTop(TextScrollView);
            }
            return;
        }

        if (PopupBorder.Height > PageHeight)
        {
            TextScrollView.HeightRequest = PageHeight * SizeFactor;
            App.SetMoreUpDown(TextScrollView, 0, TextScrollView.DesiredSize.Height, PopupMore);
            await Controls.ScrollToY(TextScrollView, 1);
            await Controls.ScrollToTop(TextScrollView);
        }
        else
        {
            if (PopupMore.IsVisible == false)
            {
                this.HeightRequest = PopupBorder.Height;
                this.WidthRequest = PopupBorder.Width;

                var EntryTap = new TapGestureRecognizer();
                EntryTap.Tapped += ScrollView_Tapped;
                TextScrollView.GestureRecognizers.Add(EntryTap);
            }
        }

        PositionPopup();
    }

    /// <summary>
    /// Widens the picker popup when the title's new width makes PickerWidthRequest exceed the
    /// border's current width request.
    /// </summary>
    private void TitleLayout_OnSizeChanged(object? sender, EventArgs e)
    {
        if (IsPickerShowing)
        {
            if (PickerWidthRequest > PopupBorder.WidthRequest)
            {
                ShowPickerPopup();
            }
        }
    }

    // This is horrible but works !!
    // Issues here is size of picker changes after data loaded and popup shown.
    //    Picker is long list, so initial size is short - same size as title - which are different.
    private void Picker_OnSizeChanged(object? sender, EventArgs e)
    {
        ShowPickerPopup();
    }

    private void ShowPickerPopup()
    {
        PopupBorder.WidthRequest = PickerWidthRequest;
        PositionPopup();
    }

    /// <summary>
    /// The wider of picker and title, plus the scroll view's left and right padding and the stroke
    /// on both sides. With picker 200, title 150, padding 10 and 10 and stroke 2, the result is 200
    /// + 20 + 4 = 224.
    /// </summary>
    private double PickerWidthRequest
    {
        get
        {
            return Math.Max(PopupPicker.MaxWidth, PopupTitle.TitleWidth)
                + TextScrollView.Padding.Left + TextScrollView.Padding.Right
                + (PopupBorder.StrokeThickness * 2);
        }
    }

    /// <summary>
    /// Only toasts are handled here. Text 250 wide with border margins 5 and 5 and padding 8 and 8
    /// gives a TextWidth of 276, which is used unless it exceeds PageWidth, in which case PageWidth
    /// is used. The popup is repositioned on every text size change.
    /// </summary>
    private void PopupText_OnSizeChanged(object? sender, EventArgs e)
    {
        if (IsToastShowing)
        {
            if (PopupText.Width > TextWidth)
            {
                TextWidth = PopupText.Width + PopupBorder.Margin.Left + PopupBorder.Margin.Right
                    + TextScrollView.Padding.Left + TextScrollView.Padding.Right;
                if (TextWidth > PageWidth)
                {
                    PopupBorder.WidthRequest = PageWidth;
                }
                else
                {
                    PopupBorder.WidthRequest = TextWidth;
                }
            }
            PositionPopup();
        }
    }

    /// <summary>
    /// Waits until every visible button has been measured, then gives both the same width: the
    /// larger of a third of the border width and the widest button. A border of 360 gives 120, so
    /// buttons of 90 and 140 both become 140. Two visible buttons get a 10-unit gap between them.
    /// </summary>
    protected void ButtonsLayout_OnSizeChanged(object? sender, EventArgs e)
    {
        double Button1Width = Button1.DesiredSize.Width;
        double Button2Width = Button2.DesiredSize.Width;

        if (Button1.IsVisible && Button1Width <= 0)
        {
            return;
        }

        if (Button2.IsVisible && Button2Width <= 0)
        {
            return;
        }

        var SmallButtonWidth = PopupBorder.Width / 3;

        var LargestButtonWidth = Math.Max(Button1Width, Button2Width);
        if (LargestButtonWidth > SmallButtonWidth)
        {
            SmallButtonWidth = LargestButtonWidth;
        }

        Button1.WidthRequest = SmallButtonWidth;
        Button2.WidthRequest = SmallButtonWidth;

        if (Button1.IsVisible && Button2.IsVisible)
        {
            Button1.Margin = new Thickness(0, 0, 5, 0);
            Button2.Margin = new Thickness(5, 0, 0, 0);
        }
    }

    /// <summary>
    /// The top margin is the screen height minus the border height, minus the full status bar
    /// height on the Amazon build or half of it otherwise, except for custom popups. Non-toasts
    /// halve it to centre vertically, while toasts keep the full margin and sit at the bottom. With
    /// screen 800, border 300 and status bar 24, the result is (800 - 300 - 12) / 2 = 244.
    /// </summary>
    private void PositionPopup()
    {
        var HeightMargin = (App.ScreenSize.Height() - PopupBorder.Height);

        if (IsCustom == false)
        {
            if (App.DeviceHelper.IsAmazonApp)
            {
                HeightMargin -= App.StatusBarHeight;
            }
            else
            {
                HeightMargin -= App.StatusBarHeight / 2;
            }
        }

        if (IsToastShowing == false)
        {
            HeightMargin /= 2;
        }

        // Centres horizontally using the width request, not the measured width, so with a screen
        // of 400 and a request of 360 the margin is 20.
        var WidthMargin = (App.ScreenSize.Width() - PopupBorder.WidthRequest) / 2;

        PopupLayout.Margin = new Thickness(WidthMargin, HeightMargin, 0, 0);
    }

    /// <summary>
    /// Does nothing when the viewport is taller than its content, otherwise updates the more
    /// indicator from the scroll offset. The content height is the picker's in picker mode and the
    /// text's otherwise.
    /// </summary>
    private void TextScrollView_Scrolled(object? sender, ScrolledEventArgs EventArgs)
    {
        double TextHeight;
        if (IsPickerShowing)
        {
            TextHeight = PopupPicker.Height;
        }
        else
        {
            TextHeight = PopupText.Height;
        }

        if (((ScrollView)sender!).Height > TextHeight)
        {
            return;
        }

        App.SetMoreUpDown((ScrollView)sender, EventArgs.ScrollY, TextHeight, PopupMore);
    }

    public async Task ShowToast(string Text, Color TextColor, Color BackgroundColor, double Duration)
    {
        // A toast is dropped, not queued, when any modal page is already showing.
        if (IsShowingAlert)
        {
            return;
        }

        PopupLayout.VerticalOptions = LayoutOptions.End;

        PopupBorder.StrokeThickness = 1;
        PopupBorder.Margin = new Thickness(5, 0, 5, 5);
        PopupBorder.VerticalOptions = LayoutOptions.End;
        PopupBorder.BackgroundColor = BackgroundColor;

        ButtonsLayout.IsVisible = false;

        PopupText.SetProperties(Text, TextColor, BackgroundColor);
        PopupText.HorizontalOptions = LayoutOptions.Center;
        PopupText.IsVisible = true;

        var TextTap = new TapGestureRecognizer();
        TextTap.Tapped += Toast_ItemTapped;
        // Tapping the toast text closes it at once through CloseAlert.
        PopupText.GestureRecognizers.Add(TextTap);

        PositionPopup();

        await ShowPopup(Duration);
    }

    /// <summary>
    /// Has no buttons and ShowPopup is called with no duration, so the picker stays open until an
    /// item or the page is tapped. The title row is shown only for a non-empty title.
    /// </summary>
    public async Task ShowPicker(string[] PickerList, string Title, TextSizes TextSize, LayoutOptions HorizontalOptions)
    {
        this.TextSize = TextSize;

        PopupBorder.Stroke = App.Colors.DropDownBorder;
        PopupBorder.StrokeThickness = 2;
        PopupBorder.BackgroundColor = App.Colors.DropDownBackground;

        if (Title != "")
        {
            TitleLayout.IsVisible = true;
            PopupTitle.SetProperties(Title);
            PopupTitle.TitlePadding = new Thickness();
            PopupTitle.BackgroundColor = App.Colors.DropDownBackground;
        }

        PopupPicker.TextSize = TextSize;
        PopupPicker.TextColor = App.Colors.DropDownText;
        PopupPicker.BackgroundColor = App.Colors.DropDownBackground;

        PopupPicker.HorizontalOptions = HorizontalOptions;
        PopupPicker.IsVisible = true;
        PopupPicker.ItemsSource = PickerList;

        ButtonsLayout.IsVisible = false;

        await ShowPopup();
    }

    /// <summary>
    /// Sets the entry's keyboard type, then shows a normal alert that is not pinned to the top and
    /// not forced to centred text. The entry itself appears only when IsPromptShowing is set.
    /// </summary>
    public async Task ShowPrompt(string Title, string Text, string Button1Text, string Button2Text = "", string EntryText = "", KeyboardTypes KeyBoardType = KeyboardTypes.Text, double Duration = 0)
    {
        PopupEntry.KeyboardType = KeyBoardType;
        await ShowAlert(Title, Text, Button1Text, Button2Text, EntryText, Duration, false, false); 
    }

    public async Task ShowAlert(string Title, string Text, string Button1Text, string Button2Text = "", string EntryText = "", double Duration = 0, bool ShowOnTop = false, bool IsCenterText = false)
    {
        // Empty text hides the page and runs the whole show cycle with a 0.01 second countdown,
        // which is 10 ms, one tick. It therefore closes almost at once with ReturnText set to the
        // timed-out string.
        if (Text == "")
        {
            PopupPage.IsVisible = false;
            await ShowPopup(0.01);
            return;
        }

        if (ShowOnTop)
        {
            PopupLayout.VerticalOptions = LayoutOptions.Start;
        }
        else
        {
            PopupLayout.VerticalOptions = LayoutOptions.Center;
        }

        PopupBorder.WidthRequest = PageWidth;

        PopupBorder.Stroke = Colors.Red;
        PopupBorder.StrokeThickness = 4;
        PopupBorder.BackgroundColor = App.Colors.PageBackground;

        PopupText.TextSize = TextSize;
        PopupText.TextColor = App.Colors.TextInfo;
        PopupText.BackgroundColor = App.Colors.PageBackground;
        PopupText.HorizontalOptions = LayoutOptions.Fill;

        if (Title != "")
        {
            TitleLayout.IsVisible = true;
            PopupTitle.SetProperties(Title);
        }

        if (Text != "")
        {
            PopupText.IsVisible = true;
            PopupText.SetProperties(Text, null, null);

            // A false argument falls back to the instance's IsCenterText setting, so either one
            // can request centred text.
            if (IsCenterText == false)
            {
                IsCenterText = this.IsCenterText;
            }

            if ((IsCenterText) || (IsCustom))
            {
                PopupText.HorizontalOptions = LayoutOptions.Center;
            }
        }

        if (IsPromptShowing)
        {
            PopupEntry.IsVisible = true;
            PopupEntry.SetProperties(EntryText, null, null);
        }

        Button1Text = Button1Text.Trim();
        Button2Text = Button2Text.Trim();

        Button1.SetProperties(Button1Text);

        ButtonColors ButtonColor;
        // The second button turns blue only when its trimmed text equals the localized remind-me
        // label, and otherwise uses the default red.
        if (Button2Text == Language.Base.Alert_RemindMe)
        {
            ButtonColor = ButtonColors.Blue;
        }
        else
        {
            ButtonColor = Button2Color;
        }

        Button2.SetProperties(Button2Text, ButtonColor);

        // The button row is hidden only when both trimmed texts are empty.
        ButtonsLayout.IsVisible = (Button1Text != "" || Button2Text != "");

        // Zero means no duration was given, so the user's AlertDuration setting applies instead.
        if (Duration == 0)
        {
            Duration = App.Settings.Data.AlertDuration;
        }
        await ShowPopup(Duration);
    }

    /// <summary>
    /// Defaults to NoDuration, so without an argument no countdown runs and the popup waits for a
    /// tap or button.
    /// </summary>
    public async Task ShowPopup(double Duration = NoDuration)
    {
        bool IsShowingSoftKeyboard = false;

        // Clears the previous result so CloseAlert can tell whether a button already supplied one.
        ReturnText = "";

        try
        {
            if (await CheckEndAlert())
            {
                return;
            }

            // Custom popups always reserve the time label, give Button2 Button1's colour and
            // shrink to 75% of PageWidth, so 360 gives 270.
            if (IsCustom)
            {
                PopupTime.Text = " ";
                PopupTime.IsVisible = true;
                Button2.Color = Button1.Color;
                PopupBorder.WidthRequest = PageWidth * SizeFactor;
                WidthRequest = PopupBorder.WidthRequest;
            }

            SetDuration(Duration);

            // Pushed without animation. Everything after this runs while the popup is on screen.
            await AlertPage.Navigation.PushModalAsync(this, false);

            if (IsPromptShowing)
            {
                // Keeps focusing the entry every 10 ms until the soft keyboard reports showing,
                // the popup closes or the modal stack empties.
                while ((IsShowingSoftKeyboard == false) && (IsClosed == false)
                    && (AlertPage.Navigation.ModalStack.Count > 0))
                {
                    // Note: I looked into and can't make the keyboard appear instantly
                    await Helper.SleepAsync(DurationInterval);
                    PopupEntry.DataEntry.Focus();
                    IsShowingSoftKeyboard = PopupEntry.DataEntry.IsSoftKeyboardShowing();
                    if (IsShowingSoftKeyboard == false)
                    {
                        // Asynchronous version has issue where doesn't always display 
                        //      even if doesn't throw an error
                        await PopupEntry.DataEntry.ShowSoftInputAsync(CancellationToken.None);
                    }
                }
            }

            // Polls every 10 ms until something sets IsClosed. If the modal stack empties while
            // the popup is still open, the popup is treated as cancelled.
            while (IsClosed == false)
            {
                if (await CheckEndAlert())
                {
                    return;
                }

                await Helper.SleepAsync(DurationInterval);

                if (IsClosed == false)
                {
                    if (AlertPage.Navigation.ModalStack.Count == 0)
                    {
                        await CancelAlert();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure while showing or waiting closes the popup through CloseAlert.
            _ = ex;
            await CloseAlert();
        }
    }

    public async Task CloseAlert()
    {
        // Keeps a result a button already set, otherwise reports a timeout.
        if (ReturnText == "")
        {
            ReturnText = Language.Base.Alert_TimedOut;
        }

        await EndAlert();
    }

    public async Task CancelAlert()
    {
        // Always overwrites any earlier result with the cancelled string.
        ReturnText = Language.Base.Alert_Cancelled;

        await EndAlert();
    }

    private async Task<bool> CheckEndAlert()
    {
        // Because && binds tighter than ||, an ending app closes every popup, while a backgrounded
        // app closes only non-custom ones.
        if ((App.IsEnding) || (App.IsBackground) && (IsCustom == false))
        {
            await EndAlert();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stops the timer and marks the popup closed before touching navigation, so the wait loop and
    /// pending ticks stop. A modal is popped when there is more than one, when the single one is
    /// not the startup page, or when the popup is custom. PopModalAsync removes the top page, and
    /// the code then waits 500 ms.
    /// </summary>
    public async Task EndAlert()
    {
        try
        {
            bool RemoveModal = false;

            StopDurationTimer();

            IsClosed = true;

            if (AlertPage.Navigation.ModalStack.Count > 0)
            {
                if (AlertPage.Navigation.ModalStack.Count > 1)
                {
                    RemoveModal = true;
                }
                else if (AlertPage.Navigation.ModalStack[0].ClassId != StartupClassId)
                {
                    RemoveModal = true;
                }
                else if (IsCustom)
                {
                    RemoveModal = true;
                }

                if (RemoveModal)
                {
                    if (AlertPage.Navigation.ModalStack.Count > 0)
                    {
                        await AlertPage.Navigation.PopModalAsync(false);
                    }

                    // Causes delay for GC to run so memory is freed.
                    await Helper.SleepAsync(500);
                }
            }
        }
        catch (Exception)
        {
            // ignore so closes popup on exit
        }
        finally
        {
            // Sets IsClosed again while in the foreground, even if navigation threw.
            if (App.IsForeground)
            {
                IsClosed = true;
            }
        }
    }

    //-----------------------------------------------------------------------------
    //
    // Duration Timer
    //
    // Timer is started on ShowPopup and stopped when:
    // 1) Expires and disposes of itself no other calls needed
    // 2) Stopped if SetDuration value is NoDuration
    // 3) Any button clicked on survey
    //
    //-----------------------------------------------------------------------------

    private bool IsDurationTiming
    {
        get
        {
            // True only while a timer exists and time remains, so pause and resume taps are
            // ignored otherwise.
            return (DurationTimer != null) && (RemainingDuration > 0);
        }
    }

    /// <summary>
    /// Any other duration restarts the countdown from scratch, so 2.5 becomes 2500 ms. The time
    /// label shows for every mode except toasts, and for NoDuration it is visible only on custom
    /// popups.
    /// </summary>
    public void SetDuration(double Duration)
    {
        if (Duration == NoDuration)
        {
            PopupTime.Text = " ";
            PopupTime.IsVisible = IsCustom;
            RemainingDuration = NoDuration;
            return;
        }

        StopDurationTimer();
        RemainingDuration = (long)(Duration * 1000);

        StartDurationTimer();

        PopupTime.IsVisible = IsToastShowing == false;
    }

    /// <summary>
    /// Each call creates a fresh timer ticking every DurationInterval milliseconds, and callers
    /// stop any previous one first.
    /// </summary>
    protected void StartDurationTimer()
    {
        DurationTimer = new System.Timers.Timer();
        DurationTimer.Elapsed += DurationTimer_Elapsed;
        DurationTimer.Interval = DurationInterval;
        DurationTimer.Start();

        IsDurationTimerPaused = false;
    }

    /// <summary>
    /// Detaching and nulling the timer also matters for ticks already queued on the main thread:
    /// DurationTimerElapsed sees the null timer and closes a non-custom popup.
    /// </summary>
    public void StopDurationTimer()
    {
        if (DurationTimer != null)
        {
            DurationTimer.Stop();
            DurationTimer.Elapsed -= DurationTimer_Elapsed;
            DurationTimer = null;
        }

        PopupTime.Text = " ";
        RemainingDuration = 0;

        IsDurationTimerPaused = false;
    }

    public void PauseDurationTimer()
    {
        // Repeated pauses are ignored, and the localized paused text is removed before being
        // appended, so it appears only once.
        if (IsDurationTimerPaused)
        {
            return;
        }

        if (DurationTimer != null)
        {
            DurationTimer.Stop();
            IsDurationTimerPaused = true;

            PopupTime.Text = PopupTime.Text.Replace(Language.Base.Alert_Paused, "");
            PopupTime.Text += Language.Base.Alert_Paused;
        }
    }

    public void ResumeDurationTimer()
    {
        // Only a paused timer resumes. RemainingDuration was kept while paused, so the countdown
        // continues where it stopped.
        if (IsDurationTimerPaused == false)
        {
            return;
        }

        if (DurationTimer != null)
        {
            DurationTimer.Start();
            IsDurationTimerPaused = false;
            PopupTime.Text = PopupTime.Text.Replace(Language.Base.Alert_Paused, "");
        }
    }

    private void PauseResumeDurationTimer()
    {
        if (IsDurationTiming)
        {
            if (IsDurationTimerPaused)
            {
                ResumeDurationTimer();
            }
            else
            {
                PauseDurationTimer();
            }
        }
    }

    private void DurationTimer_Elapsed(object? source, ElapsedEventArgs e)
    {
        // Elapsed is raised on a thread-pool thread, and the tick reads and changes UI controls,
        // so the work is posted to the main thread.
        MainThread.BeginInvokeOnMainThread(() => DurationTimerElapsed());
    }

    /// <summary>
    /// Each tick first checks whether the app is ending or backgrounded, then whether the timer was
    /// stopped, the popup closed or the app is in the background, and only then counts down.
    /// </summary>
    private async void DurationTimerElapsed()
    {
        try
        {
            if (await CheckEndAlert())
            {
                return;
            }
            else if (DurationTimer == null)
            {
                if (IsCustom == false)
                {
                    await CloseAlert();
                }

                return;
            }
            else if (IsClosed)
            {
                // causes hang on some surveys
                return;
            }
            else if (App.IsBackground)
            {
                return;
            }

            // Lowers the countdown by the nominal interval, not by measured elapsed time.
            RemainingDuration -= DurationInterval;
            if (RemainingDuration <= 0)
            {
                // A custom popup stays open when time runs out. The timer stops and the connection
                // is told the timer expired, unless the app is still starting.
                if (IsCustom)
                {
                    StopDurationTimer();

                    // Inbox does not show duration timer so banner does not timeout but shows
                    //      longer, so if not will waiting to sent leave general inbox item and
                    //      if catches close popup if not start showing waiting
                    if (App.IsStarting == false)
                    {
                        await Adapter.Connection.TimerExpired();
                    }
                }
                else
                {
                    await CloseAlert();
                }

                return;
            }

            if (PopupTime.IsVisible)
            {
                // Shown as minutes and seconds, so 65000 ms reads 1:05.
                PopupTime.Text = TimeSpan.FromMilliseconds(RemainingDuration).ToString(@"m\:ss");
            }
        }
        catch
        {
            // If exception occurs during survey will try closing gracefully
            await CloseAlert();
        }
    }

    private async void Page_Tapped(object? sender, TappedEventArgs e)
    {
        // A tap anywhere closes toasts and pickers, leaving ReturnPickerIndex unchanged. Custom
        // popups ignore page taps, and other popups toggle the countdown's pause.
        if ((IsToastShowing) || (IsPickerShowing))
        {
            await CloseAlert();
            return;
        }
        else if (IsCustom)
        {
            return;
        }

        if (IsClosed)
        {
            return;
        }

        PauseResumeDurationTimer();
    }

    private void ScrollView_Tapped(object? sender, TappedEventArgs e)
    {
        PauseResumeDurationTimer();
    }

    private async void Toast_ItemTapped(object? sender, EventArgs e)
    {
        await CloseAlert();
    }

    private async void Picker_ItemTapped(object? sender, EventArgs e)
    {
        // The index is stored before closing so it is ready when ShowPopup returns.
        ReturnPickerIndex = PopupPicker.Index;
        await CloseAlert();
    }

    protected async void Button1_Clicked(object? sender, EventArgs e)
    {
        var Button = (Button)sender!;

        if (IsPromptShowing)
        {
            // Only Button1 stores the prompt's trimmed entry text.
            ReturnPrompt = PopupEntry.Text.Trim();
        }

        ReturnText = Button.Text;

        // On a custom popup the page is neither popped nor its timer stopped here: the wait loop
        // in ShowPopup simply ends on its next pass.
        if (IsCustom)
        {
            IsClosed = true;
        }
        else
        {
            await CloseAlert();
        }
    }

    protected async void Button2_Clicked(object? sender, EventArgs e)
    {
        var Button = (Button)sender!;

        // The second button never records prompt text and always goes through CloseAlert, even on
        // custom popups.
        ReturnText = Button.Text;

        await CloseAlert();
    }
}
