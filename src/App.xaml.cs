/*
 * Starts the app on a Welcome page inside a navigation stack, and broadcasts an "AppResume"
 * message each time the app resumes.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace ALLEVEX;

public partial class App : Application
{
	public App()
	{
		InitializeComponent();
	}

	protected override Window CreateWindow(IActivationState? activationState)
	{
		return new Window(new NavigationPage(new Welcome()));
	}

	protected override void OnResume()
	{
		MessagingCenter.Send<object, string>(this, "AppLifecycle", "AppResume");
	}
}
