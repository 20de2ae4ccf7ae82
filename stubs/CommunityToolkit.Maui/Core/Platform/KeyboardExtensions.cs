// Stand-in for CommunityToolkit.Maui.Core (soft keyboard extensions): only the members this app
// calls. There is one soft keyboard; it shows when asked, or while a text input holds the focus as
// on a phone, and otherwise stays until hidden.
namespace CommunityToolkit.Maui.Core.Platform;

public static class KeyboardExtensions
{
	private static bool IsShowing;

	public static Task<bool> ShowKeyboardAsync(this ITextInput targetView, CancellationToken token)
	{
		token.ThrowIfCancellationRequested();
		IsShowing = true;
		return Task.FromResult(true);
	}

	public static Task<bool> HideKeyboardAsync(this ITextInput targetView, CancellationToken token)
	{
		token.ThrowIfCancellationRequested();
		IsShowing = false;
		return Task.FromResult(true);
	}

	public static bool IsSoftKeyboardShowing(this ITextInput targetView)
	{
		return IsShowing || targetView is IView { IsFocused: true };
	}
}
