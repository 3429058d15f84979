// Stand-in for MAUI's MessagingCenter, which MAUI 10 made internal: a callback subscribed under a
// message is called by each Send of that message with the same sender and argument types.
namespace Microsoft.Maui.Controls;

public static class MessagingCenter
{
	static readonly List<(string Message, Type Sender, Type Args, Action<object, object?> Callback)> subscriptions = new();

	public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback)
	{
		subscriptions.Add((message, typeof(TSender), typeof(TArgs), (sender, args) => callback((TSender)sender, (TArgs)args!)));
	}

	public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : notnull
	{
		foreach (var subscription in subscriptions.Where(s => s.Message == message && s.Sender == typeof(TSender) && s.Args == typeof(TArgs)).ToList())
		{
			subscription.Callback(sender, args);
		}
	}
}
