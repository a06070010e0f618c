/*
 * Adds a bindable string Uri property, with default binding mode OneWay, to WebView; the shown
 * code only stores and returns its value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZensaLin.Client
{
    [Preserve(AllMembers = true)]
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView), default(string), BindingMode.OneWay);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
