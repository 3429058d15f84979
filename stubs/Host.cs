// Stand-in for Android's MauiApplication and MainActivity: starts the app as Android would, with the
// device's named font sizes, and takes the user's taps and typing from standard input.
using System.ComponentModel;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace ALLEVEX;

public static class Host
{
	public static Window Start()
	{
		DependencyService.RegisterSingleton<IFontNamedSizeService>(new FontSizes());
		Platform.CurrentActivity = new Android.App.Activity();
		var app = MauiProgram.CreateMauiApp().Services.GetRequiredService<IApplication>();
		var window = (Window)app.CreateWindow(null);
		((IWindow)window).Created();
		return window;
	}

	public static void Main()
	{
		var window = Start();
		Console.WriteLine(Screen(window));
		for (string? line; (line = Console.ReadLine()) != null;)
		{
			if (line == "resume")
				((IWindow)window).Resumed();
			else if (line == "go")
				Views<Entry>(window).First().SendCompleted();
			else if (line == "tap" || line.StartsWith("tap "))
				Tap(window, line.Length > 4 ? line[4..] : null);
			else
				Type(window, line);
			Console.WriteLine(Screen(window));
		}
	}

	public static Page CurrentPage(Window window)
	{
		return ((NavigationPage)window.Page!).CurrentPage;
	}

	public static IEnumerable<T> Views<T>(Window window)
	{
		return CurrentPage(window).GetVisualTreeDescendants().OfType<T>();
	}

	public static void Type(Window window, string text)
	{
		var entry = Views<Entry>(window).First();
		entry.PropertyChanged -= DropFocusWhenDisabled;
		entry.PropertyChanged += DropFocusWhenDisabled;
		((IView)entry).IsFocused = true;
		Platform.CurrentActivity!.CurrentFocus = new Android.Views.View();
		Platform.CurrentActivity.KeyboardShown = true;
		entry.Text = text;
	}

	public static void Tap(Window window, string? buttonText = null)
	{
		if (buttonText != null)
		{
			Views<Button>(window).First(b => b.Text == buttonText).SendClicked();
			return;
		}
		var sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!;
		// With no button name, this fires every tap recognizer on the current page at once, unlike
		// a real touch, which reaches only the views under the finger.
		foreach (var view in Views<View>(window).ToList())
			foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
				sendTapped.Invoke(tap, new object?[] { view, null });
	}

	public static string Screen(Window window)
	{
		var parts = Views<object>(window).Select(view => view switch
		{
			Page page => page.GetType().Name,
			Label label => label.Text,
			Entry entry => $"[{entry.Text}]",
			Button button => $"<{button.Text}>",
			WebView web => (web.Source as UrlWebViewSource)?.Url,
			_ => null,
		});
		return string.Join(" | ", parts.OfType<string>().Append(Platform.CurrentActivity!.KeyboardShown ? "keyboard shown" : "keyboard hidden"));
	}

	static void DropFocusWhenDisabled(object? sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == nameof(VisualElement.IsEnabled) && sender is Entry { IsEnabled: false } entry)
			((IView)entry).IsFocused = false;
	}

	class FontSizes : IFontNamedSizeService
	{
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
		{
			NamedSize.Micro => 10,
			NamedSize.Small => 14,
			NamedSize.Large => 22,
			NamedSize.Title => 24,
			_ => 16,
		};
	}
}
