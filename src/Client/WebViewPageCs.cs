/*
 * Shows a single full-screen CustomWebView titled "Fitness Program" and pointed at the file name
 * test.pdf.
 */
using ZensaLin.Controllers;
using Xamarin.Forms;


namespace ZensaLin.Client
{
    public class WebViewPageCs : ContentPage
    {
        public WebViewPageCs()
        {
            Title = "Fitness Program";

            // Uri is set to a bare file name rather than an absolute address.
            var webView = new CustomWebView
            {
                Uri = "test.pdf",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand

            };
            stackLayout.Children.Add(webView);

            Content = stackLayout;
        }
    }
}
