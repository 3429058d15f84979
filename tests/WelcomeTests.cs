extern alias app;

using System.Net;
using ALLEVEX.Model;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Xunit;
using Preferences = app::Microsoft.Maui.Storage.Preferences;

namespace ALLEVEX.Tests;

// One class: its tests share the process's STORE_CODES_URL and the stand-ins' state.
public class WelcomeTests
{
	const string Codes = """{"0042": "https://store42.example/login", "7": "https://store7.example/login"}""";
	static readonly HttpListener server = new();
	static int status;
	static string body = "";

	static WelcomeTests()
	{
		server.Prefixes.Add("http://127.0.0.1:18342/");
		server.Start();
		Environment.SetEnvironmentVariable("STORE_CODES_URL", "http://127.0.0.1:18342/wp-json/api/store_codes");
		_ = Task.Run(async () =>
		{
			while (true)
			{
				var context = await server.GetContextAsync();
				context.Response.StatusCode = status;
				using var writer = new StreamWriter(context.Response.OutputStream);
				writer.Write(body);
			}
		});
	}

	public WelcomeTests()
	{
		status = 200;
		body = Codes;
	}

	static void Submit(Window window, string id)
	{
		Host.Type(window, id);
		Host.Tap(window, "Go to Login");
	}

	[Fact]
	public void StartShowsWelcomeInsideNavigationPage()
	{
		var window = Host.Start();

		Assert.IsType<Welcome>(Assert.IsType<NavigationPage>(window.Page).CurrentPage);
		Assert.Contains("Enter Store ID", Host.Screen(window));
	}

	[Fact]
	public async Task KnownIdOpensItsLoginAndReplacesTheRememberedStore()
	{
		var window = Host.Start();

		Submit(window, "0042");
		Assert.IsType<MainPage>(Host.CurrentPage(window));
		Assert.Contains("https://store42.example/login", Host.Screen(window));
		Assert.Equal("https://store42.example/login", Preferences.Get("store_selected", ""));

		await window.Page!.Navigation.PopAsync();
		Submit(window, "7");
		Assert.Equal("https://store7.example/login", Preferences.Get("store_selected", ""));
	}

	[Theory]
	[InlineData(null)]
	[InlineData("42")]
	public void EmptyOrUnknownIdIsRejected(string? id)
	{
		var window = Host.Start();

		if (id != null)
			Host.Type(window, id);
		Host.Tap(window, "Go to Login");
		Assert.StartsWith("Welcome | Please enter a valid Store ID", Host.Screen(window));
	}

	// Returns a Task, so that xunit does not wait for the alert that a failed download leaves open.
	[Fact]
	public Task FailedDownloadIsRetriedOnSubmitAndOnResume()
	{
		status = 500;
		var submitted = Host.Start();
		Submit(submitted, "0042");
		Assert.IsType<Welcome>(Host.CurrentPage(submitted));
		status = 200;
		Host.Tap(submitted, "Go to Login");
		Assert.IsType<MainPage>(Host.CurrentPage(submitted));

		status = 500;
		var resumed = Host.Start();
		Submit(resumed, "0042");
		Assert.IsType<Welcome>(Host.CurrentPage(resumed));
		status = 200;
		((IWindow)resumed).Resumed();
		status = 500;
		Host.Tap(resumed, "Go to Login");
		Assert.IsType<MainPage>(Host.CurrentPage(resumed));
		return Task.CompletedTask;
	}

	[Fact]
	public async Task GetDataThrowsOnErrorStatusAndGivesNullForNullBody()
	{
		status = 500;
		await Assert.ThrowsAsync<HttpRequestException>(() => new StoreCodeFetcher().GetData());

		status = 200;
		body = "null";
		Assert.Null(await new StoreCodeFetcher().GetData());
	}

	[Fact]
	public void RegisterNewStoreOpensTheSignUpPageInTheBrowser()
	{
		Host.Tap(Host.Start(), "Register New Store");

		Assert.Equal("https://calrolia.example/add-store", app::Microsoft.Maui.ApplicationModel.Browser.Opened);
	}

	[Fact]
	public void GoAndATapOutsideTheFieldHideTheKeyboard()
	{
		var window = Host.Start();
		var activity = app::Microsoft.Maui.ApplicationModel.Platform.CurrentActivity!;
		var entry = Host.Views<Entry>(window).Single();

		Host.Type(window, "12");
		Assert.True(activity.KeyboardShown);
		entry.SendCompleted();
		Assert.False(activity.KeyboardShown);

		Host.Type(window, "12");
		Host.Tap(window);
		Assert.False(entry.IsFocused);
		Assert.False(activity.KeyboardShown);
	}
}
