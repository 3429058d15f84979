// Stand-in for the device's preference store (Essentials' Preferences throws on net10.0): kept in
// memory for the run. It shadows Essentials' Preferences in the app (warning CS0436).
namespace Microsoft.Maui.Storage;

public static class Preferences
{
	static readonly Dictionary<string, string> values = new();

	public static bool ContainsKey(string key) => values.ContainsKey(key);

	public static void Remove(string key) => values.Remove(key);

	public static void Set(string key, string value) => values[key] = value;

	public static string Get(string key, string defaultValue) => values.GetValueOrDefault(key, defaultValue);
}
