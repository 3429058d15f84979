// Stand-in for the device's browser (Essentials' Browser throws on net10.0): it prints the address
// that it opens and keeps the last one. It shadows Essentials' Browser in the app (warning CS0436).
namespace Microsoft.Maui.ApplicationModel;

public static class Browser
{
	public static string? Opened { get; private set; }

	public static Task<bool> OpenAsync(string uri)
	{
		Opened = uri;
		Console.WriteLine($"Browser opened {uri}");
		return Task.FromResult(true);
	}
}
