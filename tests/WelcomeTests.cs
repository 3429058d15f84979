using Microsoft.Maui.Controls;
using Xunit;

namespace ALLEVEX.Tests;

public class WelcomeTests
{
	// Returns a Task, so that xunit does not wait for the alert that a failed download leaves open.
	[Fact]
	public Task StartShowsWelcomeInsideNavigationPage()
	{
		var window = Host.Start();

		Assert.IsType<Welcome>(Assert.IsType<NavigationPage>(window.Page).CurrentPage);
		Assert.Contains("Enter Store ID", Host.Screen(window));
		return Task.CompletedTask;
	}
}
