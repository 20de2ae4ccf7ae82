// Host stand-in for the phone's OS and MAUI's platform layer: the handlers that give every element a
// plain platform object, measure text and lay pages out through MAUI's own cross-platform layouts, and
// the services through which MAUI asks the platform for handlers and alert dialogs.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Primitives;

namespace FennoVanHost;

sealed class HostServices(IServiceProvider app, Phone phone) : IKeyedServiceProvider
{
    readonly HandlerFactory handlers = new(app);

    public object GetService(Type type) => type == typeof(IMauiHandlersFactory) ? handlers : app.GetService(type);

    public object GetKeyedService(Type type, object key) => key switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" => (Func<Page, AlertArguments, Task<bool>>)phone.ShowAlert,
        "Microsoft.Maui.Controls.DisplayActionSheet" => (Func<Page, ActionSheetArguments, Task<string>>)phone.ShowActionSheet,
        "Microsoft.Maui.Controls.DisplayPrompt" => (Func<Page, PromptArguments, Task<string>>)phone.ShowPrompt,
        _ => (app as IKeyedServiceProvider)?.GetKeyedService(type, key),
    };

    public object GetRequiredKeyedService(Type type, object key) =>
        GetKeyedService(type, key) ?? throw new InvalidOperationException($"No service {type} for key {key}.");
}

sealed class HandlerFactory(IServiceProvider app) : IMauiHandlersFactory
{
    public Type GetHandlerType(Type type) => typeof(IView).IsAssignableFrom(type) ? typeof(HostViewHandler) : typeof(HostElementHandler);
    public IElementHandler GetHandler(Type type) => (IElementHandler)Activator.CreateInstance(GetHandlerType(type));
    public IElementHandler GetHandler<T>() where T : IElement => GetHandler(typeof(T));
    public IMauiHandlersCollection GetCollection() => app.GetRequiredService<IMauiHandlersFactory>().GetCollection();
    public object GetService(Type type) => GetHandler(type);
}

/// <summary>The handler of the window, the application and any other element that is not a view.</summary>
public sealed class HostElementHandler() : ElementHandler<IElement, object>(new PropertyMapper<IElement, IElementHandler>
{
    // A window given another page shows it at once.
    [nameof(IWindow.Content)] = (handler, element) => Phone.RequestLayout(),
})
{
    protected override object CreatePlatformElement() => new object();
}

/// <summary>The handler of every view: its platform view is a plain object; it measures text.</summary>
public sealed class HostViewHandler() : ViewHandler<IView, object>(Properties, Commands)
{
    static readonly PropertyMapper<IView, IViewHandler> Properties = new()
    {
        // A Shell that navigates shows its new page at once.
        [nameof(Shell.CurrentItem)] = (handler, view) => Phone.RequestLayout(),
    };
    static readonly CommandMapper<IView, IViewHandler> Commands = new()
    {
        ["InvalidateMeasure"] = (handler, view, args) => Phone.RequestLayout(),
        ["Focus"] = (handler, view, args) => (args as FocusRequest)?.TrySetResult(Phone.SetFocus(view, true)),
        ["Unfocus"] = (handler, view, args) => Phone.SetFocus(view, false),
        // A scroll view scrolls as far as its content allows and reports that it has finished.
        ["RequestScrollTo"] = (handler, view, args) =>
        {
            if (view is not IScrollView scroll || args is not ScrollToRequest request)
                return;
            scroll.HorizontalOffset = Math.Clamp(request.HorizontalOffset, 0, Math.Max(0, scroll.ContentSize.Width - view.Frame.Width));
            scroll.VerticalOffset = Math.Clamp(request.VerticalOffset, 0, Math.Max(0, scroll.ContentSize.Height - view.Frame.Height));
            scroll.ScrollFinished();
        },
    };

    protected override object CreatePlatformView() => new object();

    public override Size GetDesiredSize(double widthConstraint, double heightConstraint)
    {
        var view = VirtualView;
        double width = Dimension.IsExplicitSet(view.Width) ? Math.Min(view.Width, widthConstraint) : widthConstraint;
        double height = Dimension.IsExplicitSet(view.Height) ? Math.Min(view.Height, heightConstraint) : heightConstraint;
        Size size = view is ICrossPlatformLayout layout ? layout.CrossPlatformMeasure(width, height) : TextSize.Of(view, width, height);
        return new Size(
            LayoutManager.ResolveConstraints(widthConstraint, view.Width, size.Width, view.MinimumWidth, view.MaximumWidth),
            LayoutManager.ResolveConstraints(heightConstraint, view.Height, size.Height, view.MinimumHeight, view.MaximumHeight));
    }

    public override void PlatformArrange(Rect frame)
    {
        if (VirtualView is ICrossPlatformLayout layout)
            layout.CrossPlatformArrange(new Rect(Point.Zero, frame.Size));
    }
}

/// <summary>Text sizes as a phone's font would give them, roughly: 0.55 em a character, 1.25 em a line.</summary>
static class TextSize
{
    const double Touch = 48; // the smallest touch target a phone gives a control

    public static Size Of(IView view, double width, double height) => view switch
    {
        Label label => Text(Phone.TextOf(label), label.FontSize, width, label.Padding.HorizontalThickness,
            label.Padding.VerticalThickness, label.LineBreakMode is LineBreakMode.NoWrap or LineBreakMode.HeadTruncation
                or LineBreakMode.MiddleTruncation or LineBreakMode.TailTruncation ? 1 : label.MaxLines),
        Button button => AtLeast(Text(button.Text, button.FontSize, width, 32, 20, 1), 64, Touch),
        Entry entry => AtLeast(Text(Phone.TextOf(entry), entry.FontSize, width, 24, 24, 1), 0, Touch),
        Editor editor => AtLeast(Text(Phone.TextOf(editor), editor.FontSize, width, 24, 24, 0), 0, Touch),
        Picker picker => AtLeast(Text(Phone.TextOf(picker), picker.FontSize, width, 24, 24, 1), 0, Touch),
        DatePicker or TimePicker => new Size(100, Touch),
        Switch => new Size(52, Touch),
        CheckBox or RadioButton or ImageButton or ActivityIndicator => new Size(Touch, Touch),
        Slider or Stepper => new Size(double.IsInfinity(width) ? 200 : width, Touch),
        ProgressBar => new Size(double.IsInfinity(width) ? 200 : width, 4),
        BoxView => new Size(40, 40),
        WebView or Page => new Size(double.IsInfinity(width) ? 0 : width, double.IsInfinity(height) ? 0 : height),
        _ => Size.Zero,
    };

    static Size AtLeast(Size size, double width, double height) => new(Math.Max(size.Width, width), Math.Max(size.Height, height));

    static Size Text(string text, double fontSize, double width, double padWidth, double padHeight, int maxLines)
    {
        if (fontSize <= 0)
            fontSize = 14;
        double charWidth = fontSize * 0.55, room = Math.Max(width - padWidth, charWidth);
        int lines = 0;
        double widest = 0;
        foreach (string line in (text ?? "").Split('\n'))
        {
            double lineWidth = line.Length * charWidth;
            lines += Math.Max(1, (int)Math.Ceiling(lineWidth / room));
            widest = Math.Max(widest, Math.Min(lineWidth, room));
        }
        if (maxLines > 0)
            lines = Math.Min(lines, maxLines);
        return new Size(widest + padWidth, lines * fontSize * 1.25 + padHeight);
    }
}
