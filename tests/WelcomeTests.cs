/*
 * Runs the app through Host against a local HTTP listener that serves the store codes. Each test
 * sets the listener's status, body and delay before starting a window, so those values shape the
 * app's download. Reflection reads Welcome's private fields so that a test can wait for the
 * download to finish or fail.
 */
extern alias app;

using System.Net;
using System.Reflection;
using ALLEVEX.Model;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Xunit;
using Preferences = app::Microsoft.Maui.Storage.Preferences;

namespace ALLEVEX.Tests;

// One class: its tests share the process's STORE_CODES_URL and the stand-ins' state.
public class WelcomeTests
{
	/// <summary>
	/// "0042" and "7" are keys, but "42" is not, so leading zeros make a different ID and "42" is
	/// rejected.
	/// </summary>
	const string Codes = """{"0042": "https://store42.example/login", "7": "https://store7.example/login"}""";
	static readonly HttpListener server = new();
	/// <summary>
	/// The listener loop reads these on every request, so a change made between two Start calls
	/// affects the next download.
	/// </summary>
	static int status, delay;
	static string body = "";

	static WelcomeTests()
	{
		server.Prefixes.Add("http://127.0.0.1:18342/");
		server.Start();
		// The static constructor runs before any test, so the app finds this address on its first
		// download.
		Environment.SetEnvironmentVariable("STORE_CODES_URL", "http://127.0.0.1:18342/wp-json/api/store_codes");
		_ = Task.Run(async () =>
		{
			while (true)
			{
				var context = await server.GetContextAsync();
				await Task.Delay(delay);
				context.Response.StatusCode = status;
				// Disposing the writer closes the output stream, which ends the response. The next
				// loop turn then waits for the next request.
				using var writer = new StreamWriter(context.Response.OutputStream);
				writer.Write(body);
			}
		});
	}

	/// <summary>
	/// xunit makes a new instance for each test, so each test starts from a 200 response with the
	/// known codes and no delay.
	/// </summary>
	public WelcomeTests()
	{
		status = 200;
		body = Codes;
		delay = 0;
	}

	static object? Field(Window window, string name)
	{
		return typeof(Welcome).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(Host.CurrentPage(window));
	}

	// Waits for the download that the page started: "storeCodes" once it is in, "isDisplayAlertShown" once it failed.
	static async Task Until(Window window, string field)
	{
		// This polls every 10 ms while the field is null or false, and fails after 500 tries,
		// about five seconds.
		for (int i = 0; Field(window, field) is null or false; i++)
		{
			Assert.True(i < 500, field);
			await Task.Delay(10);
		}
	}

	static void Submit(Window window, string id)
	{
		Host.Type(window, id);
		Host.Tap(window, "Go to Login");
	}

	[Fact]
	public void StartShowsWelcomeInsideNavigationPageWithoutWaitingForASlowDownload()
	{
		// A one-second delay keeps the download pending, so a null storeCodes shows that Start
		// returned without waiting for it.
		delay = 1000;
		var window = Host.Start();
		Assert.Null(Field(window, "storeCodes"));

		Assert.IsType<Welcome>(Assert.IsType<NavigationPage>(window.Page).CurrentPage);
		Assert.Contains("Enter Store ID", Host.Screen(window));
	}

	[Fact]
	public async Task KnownIdOpensItsLoginAndReplacesTheRememberedStore()
	{
		var window = Host.Start();
		await Until(window, "storeCodes");

		Submit(window, "0042");
		Assert.IsType<MainPage>(Host.CurrentPage(window));
		Assert.Contains("https://store42.example/login", Host.Screen(window));
		Assert.Equal("https://store42.example/login", Preferences.Get("store_selected", ""));

		// Popping returns to Welcome. The second Submit then overwrites the stored store_selected
		// value.
		await window.Page!.Navigation.PopAsync();
		Submit(window, "7");
		Assert.Equal("https://store7.example/login", Preferences.Get("store_selected", ""));
	}

	[Theory]
	[InlineData(null)]
	[InlineData("42")]
	public async Task EmptyOrUnknownIdIsRejected(string? id)
	{
		var window = Host.Start();
		await Until(window, "storeCodes");

		if (id != null)
			Host.Type(window, id);
		Host.Tap(window, "Go to Login");
		// Screen lists the page type name first, followed by the label text.
		Assert.StartsWith("Welcome | Please enter a valid Store ID", Host.Screen(window));
	}

	// Returns a Task, so that xunit does not wait for the alert that a failed download leaves open.
	[Fact]
	public async Task FailedDownloadIsRetriedOnSubmitAndOnResume()
	{
		status = 500;
		var submitted = Host.Start();
		await Until(submitted, "isDisplayAlertShown");
		status = 200;
		// Submitting before the codes arrive keeps Welcome on screen and starts the download
		// again. This time it succeeds because the status is now 200.
		Submit(submitted, "0042");
		Assert.IsType<Welcome>(Host.CurrentPage(submitted));
		await Until(submitted, "storeCodes");
		Host.Tap(submitted, "Go to Login");
		Assert.IsType<MainPage>(Host.CurrentPage(submitted));

		status = 500;
		var resumed = Host.Start();
		await Until(resumed, "isDisplayAlertShown");
		status = 200;
		((IWindow)resumed).Resumed();
		await Until(resumed, "storeCodes");
		Submit(resumed, "0042");
		Assert.IsType<MainPage>(Host.CurrentPage(resumed));
	}

	[Fact]
	public async Task GetDataThrowsOnErrorStatusAndGivesNullForNullBody()
	{
		status = 500;
		// A 500 makes GetData throw. A JSON body of "null" makes it return null instead.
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
