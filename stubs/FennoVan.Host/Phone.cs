// Host stand-in for the phone's OS and MAUI's platform layer: starts the app as the phone does (its
// window and lifecycle events), lays the shown page out on the phone's screen, shows it as text and
// turns typed commands into the touches, typing and dialog answers a user would give.
using System.Reflection;
using HarmonyLib;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Platform;

namespace FennoVanHost;

public sealed class Phone
{
    public const string Commands = "commands: tap <text or name>, doubletap <text or name>, type <entry> <text>, type prompt <text>, pick <picker> <item>, back, show, wait <seconds>, answer <button>, quit";

    static Phone current;
    static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);
    static readonly Size screen = new(HostDisplay.Main.Width / HostDisplay.Main.Density, HostDisplay.Main.Height / HostDisplay.Main.Density);

    readonly UiThread ui = UiThread.Install();
    readonly List<Dialog> dialogs = [];
    readonly HashSet<object> failed = [];
    Window window;
    IMauiContext context;
    IView focused;
    object command;
    Page commandPage;
    volatile bool layoutRequested;
    volatile TaskCompletionSource<string> lineRequest;
    string linePrompt;

    sealed class Dialog(string kind, string title, string message, IEnumerable<string> buttons, Action<string> answer)
    {
        public readonly string Kind = kind, Title = title, Message = message;
        public readonly string[] Buttons = buttons.Where(b => b != null).ToArray();
        public readonly Action<string> Answer = answer;
        public string Text, Placeholder;
    }

    public static void Say(string text) => Console.WriteLine("[phone] " + text);

    public static void Report(string where, Exception ex)
    {
        while (ex is TargetInvocationException or AggregateException && ex.InnerException != null)
            ex = ex.InnerException;
        string at = ex.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
        Console.WriteLine($"[host] {where}: {ex.GetType().Name}: {ex.Message}{(at == null ? "" : " (" + at + ")")}");
    }

    /// <summary>Asks for a layout pass on the next turn of the UI thread, as a phone lays out on its next frame.</summary>
    public static void RequestLayout()
    {
        var phone = current;
        if (phone == null || phone.layoutRequested)
            return;
        phone.layoutRequested = true;
        phone.ui.Dispatch(phone.Layout);
    }

    /// <summary>Moves the focus as the phone does: one view at a time holds it.</summary>
    public static bool SetFocus(IView view, bool focus)
    {
        var phone = current;
        if (focus && phone.focused != view && phone.focused != null)
            phone.focused.IsFocused = false;
        view.IsFocused = focus;
        phone.focused = focus ? view : phone.focused == view ? null : phone.focused;
        // Focus is always reported as taken, whatever the view, unlike on a device, where a view
        // that cannot take focus makes the request fail.
        return true;
    }

    /// <summary>What the user types next as `type prompt <text>` goes to the caller (a file picker's path); back cancels (an empty line).</summary>
    public static Task<string> ReadLine(string prompt)
    {
        var request = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        current.linePrompt = prompt;
        current.lineRequest = request;
        return request.Task;
    }

    /// <summary>Runs the phone: starts the app (when createApp is given) and reads commands until quit.</summary>
    public static int Run(Func<MauiApp> createApp, Assembly app, TextReader input)
    {
        var phone = current = new Phone();
        Essentials.Install(app);
        new Harmony("FennoVan.Host.Phone").Patch(typeof(Page).GetMethod("SendAppearing", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
            prefix: new HarmonyMethod(typeof(Phone).GetMethod(nameof(Appearing), BindingFlags.Static | BindingFlags.NonPublic)),
            finalizer: new HarmonyMethod(typeof(Phone).GetMethod(nameof(Appeared), BindingFlags.Static | BindingFlags.NonPublic)));
        phone.ui.Busy = phone.Loading;
        Console.WriteLine($"FennoVan host: data folder {HostOptions.DataFolder}; {Commands}");
        phone.ui.Invoke(() => phone.Start(createApp));
        phone.Settle();
        while (true)
        {
            string line = input.ReadLine();
            if (Console.IsInputRedirected && line != null)
                Console.WriteLine("> " + line);
            string[] parts = (line ?? "quit").Trim().Split(' ', 2, StringSplitOptions.TrimEntries);
            string verb = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1] : "";
            if (verb == "")
                continue;
            if (verb == "quit")
            {
                phone.ui.Invoke(phone.Quit);
                phone.ui.WaitIdle();
                return 0;
            }
            if (verb == "wait")
            {
                if (double.TryParse(rest, System.Globalization.CultureInfo.InvariantCulture, out double seconds))
                    Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, seconds)));
                else
                    Console.WriteLine("[host] wait <seconds>");
            }
            else if (verb != "show")
                phone.ui.Invoke(() => phone.Given(verb, rest));
            phone.Settle();
        }
    }

    // What a page's appearing starts (the app's async OnAppearing and what it awaits) runs for that page.
    static void Appearing(Page __instance, out object __state)
    {
        __state = UiThread.Cause.Value;
        UiThread.Cause.Value = __instance;
    }

    static Exception Appeared(object __state, Exception __exception)
    {
        UiThread.Cause.Value = __state;
        return __exception;
    }

    // The user waits while the shown page loads (until what its appearing started has ended) and while
    // what the last command started still runs on the page it was given on, unless the app is waiting
    // for the user's answer.
    bool Loading() => window?.Page != null && dialogs.Count == 0 && lineRequest == null
        && (ui.IsRunning(ShownPage()) || ui.IsRunning(command) && ShownPage() == commandPage);

    void Given(string verb, string rest)
    {
        command = new object();
        commandPage = window?.Page == null ? null : ShownPage();
        UiThread.Cause.Value = command;
        try { Command(verb, rest); }
        finally { UiThread.Cause.Value = null; }
    }

    void Settle()
    {
        ui.WaitIdle();
        ui.Invoke(Show);
    }

    void Start(Func<MauiApp> createApp)
    {
        try
        {
            var maui = createApp();
            var services = new HostServices(maui.Services, this);
            var appContext = new MauiContext(services);
            var application = maui.Services.GetRequiredService<IApplication>();
            application.ToHandler(appContext);
            context = new MauiContext(services);
            IWindow created = application.CreateWindow(new ActivationState(appContext));
            window = created as Window;
            created.ToHandler(context);
            created.Created();
            Layout();
            created.Activated();
            Layout();
        }
        catch (Exception ex) { Report("the app did not start", ex); }
    }

    void Quit()
    {
        if (window == null)
            return;
        IWindow closing = window;
        try { closing.Deactivated(); } catch (Exception ex) { Report("window deactivated", ex); }
        try { closing.Stopped(); } catch (Exception ex) { Report("window stopped", ex); }
        try { closing.Destroying(); } catch (Exception ex) { Report("window destroying", ex); }
    }

    // ---- layout: the phone realises the shown page, gives its views handlers and lays it out

    void Layout()
    {
        layoutRequested = false;
        if (window?.Page == null)
            return;
        foreach (var root in new[] { window.Page }.Concat(window.Navigation.ModalStack))
        {
            try
            {
                var page = root;
                while (true)
                {
                    Realise(page);
                    Attach(page);
                    page.Measure(screen.Width, screen.Height);
                    ((IView)page).Arrange(new Rect(Point.Zero, screen));
                    if (page is not IPageContainer<Page> { CurrentPage: Page inner } || inner == page)
                        break;
                    page = inner;
                }
            }
            catch (Exception ex) { Report("layout", ex); }
        }
    }

    // A Shell's platform renderer is what creates the page of the shown ShellContent.
    void Realise(Page page)
    {
        if (page is Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController content } && content.Page == null && failed.Add(content))
        {
            try { content.GetOrCreateContent(); failed.Remove(content); }
            catch (Exception ex) { Report($"page {((ShellContent)content).Route} could not be created", ex); }
        }
    }

    void Attach(Element element)
    {
        if (element is IView view && view.Handler == null)
            view.ToHandler(context);
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren())
            if (child is Element e and not Page)
                Attach(e);
    }

    Page ShownPage()
    {
        var page = window.Navigation.ModalStack.LastOrDefault() ?? window.Page;
        while (page is IPageContainer<Page> { CurrentPage: Page inner } && inner != page)
            page = inner;
        return page;
    }

    // ---- what the screen shows, as text

    static IEnumerable<Element> Visible(Element element)
    {
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
        {
            if (child is Page || child is VisualElement { IsVisible: false } || child is VisualElement { Opacity: <= 0 })
                continue;
            yield return child;
            foreach (var inner in Visible(child))
                yield return inner;
        }
    }

    public static string TextOf(Element element) => element switch
    {
        Label label => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text,
        InputView input => string.IsNullOrEmpty(input.Text) ? input.Placeholder : input.Text,
        Picker picker => picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : picker.Title,
        // A row of labels (a hyperlink: text, link, text) reads as one line of text.
        StackLayout { Orientation: StackOrientation.Horizontal, Children.Count: > 0 } row when row.Children.All(c => c is Label) =>
            string.Concat(row.Children.OfType<Label>().Where(l => l.IsVisible).Select(TextOf)),
        _ => null,
    };

    static string SourceOf(ImageSource source) => source is FileImageSource file ? file.File : source?.GetType().Name;

    static string NameOf(Element element) => string.IsNullOrEmpty(element.StyleId) ? null : element.StyleId;

    // An unnamed entry is known by its nearest named parent (the app's entry controls wrap one).
    static string ParentName(Element element)
    {
        if (element is not InputView || NameOf(element) != null)
            return null;
        for (var parent = element.Parent; parent is not null and not Page; parent = parent.Parent)
            if (NameOf(parent) is string name)
                return name;
        return null;
    }

    static bool HasTap(Element element, int taps = 1) =>
        element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => Math.Max(t.NumberOfTapsRequired, 1) == taps);

    static string KindOf(Element element) => element switch { Label => "label", Image => "image", _ => element.GetType().Name.ToLowerInvariant() };

    // A shown view that takes taps but has no name, text or image is known by its kind and number on
    // the page, in tree order: "grid 2".
    static Dictionary<Element, int> Numbers(IEnumerable<Element> shown)
    {
        var numbers = new Dictionary<Element, int>();
        var counts = new Dictionary<string, int>();
        foreach (var element in shown)
            if ((HasTap(element) || HasTap(element, 2)) && NameOf(element) == null && string.IsNullOrEmpty(TextOf(element)) && (element as Image)?.Source == null)
                numbers[element] = counts[KindOf(element)] = counts.GetValueOrDefault(KindOf(element)) + 1;
        return numbers;
    }

    static string Describe(Element element, int number = 0)
    {
        string name = NameOf(element) is string n ? " #" + n : ParentName(element) is string p ? " in #" + p : number > 0 ? " " + number : "";
        string off = element is VisualElement { IsEnabled: false } ? " (disabled)" : "";
        string tap = (HasTap(element), HasTap(element, 2)) switch { (true, true) => " (tap, double tap)", (true, _) => " (tap)", (_, true) => " (double tap)", _ => "" };
        static string Quote(string text) => "\"" + (text ?? "").Replace("\n", "\\n") + "\"";
        static string Hint(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : " placeholder " + Quote(placeholder);
        return element switch
        {
            Label label => $"label{name} {Quote(TextOf(label))}{tap}",
            Button button => $"button{name} {Quote(button.Text)}{off}",
            ImageButton button => $"image button{name} {SourceOf(button.Source)}{off}",
            Entry entry => $"entry{name} {Quote(entry.Text)}{Hint(entry.Placeholder)}{off}",
            Editor editor => $"editor{name} {Quote(editor.Text)}{Hint(editor.Placeholder)}{off}",
            Switch toggle => $"switch{name} {(toggle.IsToggled ? "on" : "off")}{off}",
            CheckBox box => $"checkbox{name} {(box.IsChecked ? "on" : "off")}{off}",
            Picker picker => $"picker{name}{(string.IsNullOrEmpty(picker.Title) ? "" : " " + Quote(picker.Title))} " +
                $"{Quote(picker.SelectedIndex >= 0 ? TextOf(picker) : "")} of {string.Join(" | ", picker.Items)}{off}",
            Image image when tap != "" => $"image{name} {SourceOf(image.Source)}{tap}",
            StackLayout row when tap != "" && TextOf(row) != null => $"{KindOf(row)}{name} {Quote(TextOf(row))}{tap}",
            View view when tap != "" => $"{view.GetType().Name.ToLowerInvariant()}{name}{tap}",
            _ => null,
        };
    }

    void Show()
    {
        if (window?.Page == null)
        {
            Console.WriteLine("== (no page) ==");
            return;
        }
        Layout();
        var page = ShownPage();
        Console.WriteLine($"== {(string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title)} ==");
        if (page.BackgroundColor != null)
            Console.WriteLine("  background " + page.BackgroundColor.ToArgbHex());
        if (page is Shell)
            Console.WriteLine("  (the shell shows no page)");
        var shown = Visible(page).ToList();
        var numbers = Numbers(shown);
        foreach (var element in shown)
            if (Describe(element, numbers.GetValueOrDefault(element)) is string line)
                Console.WriteLine("  " + line);
        if (dialogs.LastOrDefault() is Dialog dialog)
        {
            Console.WriteLine($"-- {dialog.Kind}{(string.IsNullOrEmpty(dialog.Title) ? "" : " \"" + dialog.Title + "\"")} --");
            if (!string.IsNullOrEmpty(dialog.Message))
                Console.WriteLine("  " + dialog.Message);
            if (dialog.Kind == "prompt")
                Console.WriteLine($"  entry \"{dialog.Text}\"{(string.IsNullOrEmpty(dialog.Placeholder) ? "" : " placeholder \"" + dialog.Placeholder + "\"")}");
            Console.WriteLine("  answers: " + string.Join(" | ", dialog.Buttons));
        }
        if (lineRequest != null)
            Say(linePrompt);
    }

    // ---- the user's commands

    void Command(string verb, string rest)
    {
        if (window?.Page == null && verb != "answer")
        {
            Console.WriteLine("[host] there is no page");
            return;
        }
        if (dialogs.LastOrDefault() is Dialog open && (verb is "tap" or "doubletap" or "pick" || verb == "type" && open.Kind != "prompt"))
        {
            Console.WriteLine("[host] a dialog is open: answer it first (or back)");
            return;
        }
        if (lineRequest != null && dialogs.Count == 0 && (verb is "tap" or "doubletap" or "pick" || verb == "type" && !IsPrompt(rest, "prompt")))
        {
            Console.WriteLine("[host] the file picker is open: type prompt <path> (or back)");
            return;
        }
        switch (verb)
        {
            case "tap": Tap(rest); break;
            case "doubletap": DoubleTap(rest); break;
            case "type": Type(rest); break;
            case "pick": Pick(rest); break;
            case "back": Back(); break;
            case "answer": Answer(rest); break;
            default: Console.WriteLine("[host] " + Commands); break;
        }
    }

    Element Find(string key, Func<Element, bool> kind)
    {
        var shown = Visible(ShownPage()).ToList();
        var numbers = Numbers(shown);
        var candidates = shown.Where(e => kind(e) && Describe(e) != null).ToList();
        IEnumerable<string> Keys(Element e) => [NameOf(e), TextOf(e), (e as Button)?.Text, (e as InputView)?.Placeholder, (e as Picker)?.Title,
            SourceOf((e as Image)?.Source ?? (e as ImageButton)?.Source), ParentName(e), numbers.TryGetValue(e, out int n) ? KindOf(e) + " " + n : null];
        return candidates.FirstOrDefault(e => Keys(e).Contains(key))
            ?? candidates.FirstOrDefault(e => Keys(e).Contains(key, StringComparer.OrdinalIgnoreCase));
    }

    // Splits "words... rest" at the longest leading words that name a control of the kind.
    (Element, string) FindLeading(string text, Func<Element, bool> kind, bool restMayBeEmpty)
    {
        string[] words = text.Split(' ');
        for (int count = restMayBeEmpty ? words.Length : words.Length - 1; count >= 1; count--)
            if (Find(string.Join(' ', words[..count]), kind) is Element found)
                return (found, string.Join(' ', words[count..]));
        return (null, null);
    }

    void Tap(string key)
    {
        var element = Find(key, _ => true);
        if (element == null)
            Console.WriteLine($"[host] nothing shown is called \"{key}\"");
        else if (element is VisualElement { IsEnabled: false } and (IButton or Switch or CheckBox))
            Console.WriteLine($"[host] \"{key}\" is disabled");
        else if (element is IButton button)
        {
            button.Pressed();
            button.Released();
            button.Clicked();
        }
        else if (element is Switch toggle)
            toggle.IsToggled = !toggle.IsToggled;
        else if (element is CheckBox box)
            box.IsChecked = !box.IsChecked;
        else
            Touch(element, key, 1);
    }

    void DoubleTap(string key)
    {
        if (Find(key, _ => true) is Element element)
            Touch(element, key, 2);
        else
            Console.WriteLine($"[host] nothing shown is called \"{key}\"");
    }

    // A touch goes to the innermost view under the finger that takes that many taps; a disabled
    // label inside it doesn't stop the touch, a disabled view that takes it does.
    static void Touch(Element element, string key, int taps)
    {
        for (var target = element; target is not null and not Page; target = target.Parent)
            if (target is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(t => Math.Max(t.NumberOfTapsRequired, 1) == taps) is TapGestureRecognizer recognizer)
            {
                if (!view.IsEnabled)
                    Console.WriteLine($"[host] \"{key}\" is disabled");
                else
                    sendTapped.Invoke(recognizer, [view, null]);
                return;
            }
        Console.WriteLine($"[host] {(taps == 2 ? "double-tapping" : "tapping")} \"{key}\" does nothing");
    }

    static bool IsPrompt(string text, string key) =>
        !string.IsNullOrEmpty(key) && (text == key || text.StartsWith(key + " ", StringComparison.OrdinalIgnoreCase));

    void Type(string text)
    {
        if (dialogs.LastOrDefault() is Dialog { Kind: "prompt" } prompt)
        {
            foreach (string key in new[] { prompt.Placeholder, "prompt" })
                if (IsPrompt(text, key))
                {
                    prompt.Text = text[key.Length..].Trim();
                    return;
                }
            Console.WriteLine("[host] a prompt is open: type prompt <text>");
            return;
        }
        if (lineRequest is TaskCompletionSource<string> request)
        {
            lineRequest = null;
            request.TrySetResult(text["prompt".Length..].Trim());
            return;
        }
        var (element, value) = FindLeading(text, e => e is Entry or Editor, true);
        if (element is not InputView input)
        {
            Console.WriteLine($"[host] no entry shown is called \"{text}\"");
            return;
        }
        if (!input.IsEnabled || input.IsReadOnly)
        {
            Console.WriteLine("[host] that entry takes no typing");
            return;
        }
        SetFocus(input, true);
        // The whole text is set in one change, so TextChanged is raised once with the full new
        // text, unlike on a device, where each keystroke changes the text and raises it.
        input.Text = value;
        if (input is IEntry entry)
            entry.Completed();
        else if (input is IEditor editor)
            editor.Completed();
        SetFocus(input, false);
    }

    void Pick(string text)
    {
        var (element, item) = FindLeading(text, e => e is Picker, false);
        if (element is not Picker picker)
        {
            Console.WriteLine($"[host] no picker shown is called \"{text}\"");
            return;
        }
        int index = picker.Items.ToList().FindIndex(i => string.Equals(i, item, StringComparison.OrdinalIgnoreCase));
        if (index < 0)
            Console.WriteLine($"[host] the picker has no item \"{item}\"");
        else if (!picker.IsEnabled)
            Console.WriteLine("[host] the picker is disabled");
        else
            picker.SelectedIndex = index;
    }

    void Back()
    {
        if (dialogs.LastOrDefault() is Dialog dialog)
        {
            dialogs.Remove(dialog);
            dialog.Answer(null);
        }
        else if (lineRequest is TaskCompletionSource<string> request)
        {
            lineRequest = null;
            request.TrySetResult("");
        }
        else if (((IWindow)window).BackButtonClicked())
            return;
        else if (window.Navigation.ModalStack.Count > 0)
            _ = window.Navigation.PopModalAsync(); // a modal page that leaves back alone is closed
        else
            Say("back: nothing left to go back to, the phone would leave the app");
    }

    void Answer(string button)
    {
        if (dialogs.LastOrDefault() is not Dialog dialog)
        {
            Console.WriteLine("[host] no dialog is open");
            return;
        }
        string chosen = dialog.Buttons.FirstOrDefault(b => b == button) ?? dialog.Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
        if (chosen == null)
        {
            Console.WriteLine("[host] answers: " + string.Join(" | ", dialog.Buttons));
            return;
        }
        dialogs.Remove(dialog);
        dialog.Answer(chosen);
    }

    // ---- MAUI's alert dialogs (DisplayAlert, DisplayActionSheet, DisplayPrompt)

    public Task<bool> ShowAlert(Page page, AlertArguments args)
    {
        var result = new TaskCompletionSource<bool>();
        dialogs.Add(new Dialog("alert", args.Title, args.Message, [args.Accept, args.Cancel], b => result.TrySetResult(b != null && b == args.Accept)));
        return result.Task;
    }

    public Task<string> ShowActionSheet(Page page, ActionSheetArguments args)
    {
        var result = new TaskCompletionSource<string>();
        dialogs.Add(new Dialog("action sheet", args.Title, null, [.. args.Buttons ?? [], args.Destruction, args.Cancel], b => result.TrySetResult(b ?? args.Cancel)));
        return result.Task;
    }

    public Task<string> ShowPrompt(Page page, PromptArguments args)
    {
        var result = new TaskCompletionSource<string>();
        Dialog dialog = null;
        dialog = new Dialog("prompt", args.Title, args.Message, [args.Accept, args.Cancel], b => result.TrySetResult(b != null && b == args.Accept ? dialog.Text : null))
        {
            Text = args.InitialValue ?? "",
            Placeholder = args.Placeholder,
        };
        dialogs.Add(dialog);
        return result.Task;
    }
}
