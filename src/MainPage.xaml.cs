/*
 * Shows a page whose web view loads the given address once its XAML has been built.
 */
using Microsoft.Maui.Controls;

namespace ALLEVEX;

public partial class MainPage : ContentPage
{
	public MainPage(string url)
	{
		InitializeComponent();
		webView.Source = url;
	}
}
