/*
 * Entry page where the user types a store ID that is checked against store codes downloaded when
 * the page is built, and again on app resume while none are loaded. A matching ID saves its mapped
 * URL in preferences under store_selected and pushes a MainPage for that URL; any other input
 * shows a prompt. A failed download is logged and shown as an alert, with only one alert at a
 * time. Tapping the layout while the entry has focus takes focus off the entry.
 */
using Android.App;
using Android.Content;
using ALLEVEX.Model;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Color = Microsoft.Maui.Graphics.Color;
using Microsoft.Extensions.Logging;
using System.Xml.Linq;

namespace ALLEVEX;

public partial class Welcome : ContentPage
{
	private Dictionary<string, string> storeCodes;
	private bool isDisplayAlertShown = false;

	public Welcome()
	{
		InitializeComponent();

		BindingContext = this;
		AddTapToHideKeyboard();
		SetStoreCodes();

        // Retries the download when the app resumes and no codes are loaded yet.
        MessagingCenter.Subscribe<object, string>(this, "AppLifecycle", async (sender, arg) =>
        {
            if (arg == "AppResume" && this.storeCodes == null)
            {
				SetStoreCodes();
            }
        });
    }

	private async void StoreRegister(object sender, EventArgs e)
	{
		await Browser.OpenAsync("https://calrolia.example/add-store");
	}

	private async void SubmitID(object sender, EventArgs e)
	{
		string? code = storeIdEntry.Text;

		// SetStoreCodes is not awaited, so this submission still sees null and shows the prompt; a
		// later submission can use the result.
		if (storeCodes == null)
		{
			SetStoreCodes();
		}

		if (code != null && storeCodes != null && storeCodes.ContainsKey(code))
		{
			string redirectURL = storeCodes[code];
			if (Preferences.ContainsKey("store_selected"))
			{
				Preferences.Remove("store_selected");
			}
			Preferences.Set("store_selected", redirectURL);
			await Navigation.PushAsync(new MainPage(redirectURL));
		} else
		{
			textLabel.Text = "Please enter a valid Store ID";
		}
    }

	private async void SetStoreCodes()
	{
		try
		{
			// Waits on Result in a pool thread, so the UI thread stays free and a failing request arrives
			// wrapped in an AggregateException.
			storeCodes = await Task.Run(() => new StoreCodeFetcher().GetData().Result);
            // Logs the loaded codes as JSON.
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(storeCodes));
        } catch (AggregateException e)
		{
            Console.WriteLine("Caught an Aggregate Exception");

            // Each inner exception is logged and marked handled, so Handle rethrows nothing.
            e.Handle((x) =>
            {
                if (x is HttpRequestException)
                {
					Console.WriteLine("httpexception caUGHT");
                } else
                {
					Console.WriteLine(x.GetType());
				}
                return true; // Indicate that the exception is handled
            });

			string title = "Cellular Data is Turned Off";
			string message = "Turn on cellular data or use Wi-Fi to access data";

			// Keeps overlapping failures from stacking alerts; the flag clears once the user
			// closes the shown one.
			if (!isDisplayAlertShown)
			{
                isDisplayAlertShown = true;
                await DisplayAlert(title, message, "OK");
                isDisplayAlertShown = false;
            }
		}
	}

    void Entry_Completed(object sender, EventArgs e)
    {
		Console.WriteLine("COMPLETED");
		// Hides the soft keyboard through the current Android activity, only when some view holds
		// focus.
		if (Platform.CurrentActivity?.CurrentFocus != null)
		{
            Platform.CurrentActivity.HideKeyboard(Platform.CurrentActivity.CurrentFocus);
        }
    }

	void AddTapToHideKeyboard()
	{
        // Create and attach a generic gesture to set Entry IsEnabled to false.
        var tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.Tapped += (sender, e) =>
        {
            // Handle the tap
            if (storeIdEntry.IsFocused == true)
            {
                // Turning the entry off and back on takes its focus away while leaving it usable.
                storeIdEntry.IsEnabled = false;
                storeIdEntry.IsEnabled = true;
                Console.WriteLine("Tapped Outside");
            }
        };
        mainLayout.GestureRecognizers.Add(tapGestureRecognizer);
    }

}
