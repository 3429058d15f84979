// Stand-in for the Android device and its side of MAUI: a view, the activity with its focused view
// and soft keyboard, MAUI's HideKeyboard and Platform.CurrentActivity, and the base class of the
// generated Resource designer. It shadows Essentials' Platform in the app (warning CS0436).
namespace Android.Views
{
	public class View
	{
	}
}

namespace Android.Content
{
	public class Context
	{
		public bool KeyboardShown { get; set; }
	}
}

namespace Android.App
{
	public class Activity : Android.Content.Context
	{
		public Android.Views.View? CurrentFocus { get; set; }
	}
}

namespace Microsoft.Maui.Platform
{
	public static class ContextExtensions
	{
		public static void HideKeyboard(this Android.Content.Context context, Android.Views.View view)
		{
			context.KeyboardShown = false;
		}
	}
}

namespace Microsoft.Maui.ApplicationModel
{
	public static class Platform
	{
		public static Android.App.Activity? CurrentActivity { get; set; }
	}
}

namespace _Microsoft.Android.Resource.Designer
{
	public class ResourceConstant
	{
	}
}
