/*
 * Main Xamarin.Forms page; the constructor only builds its XAML-declared layout.
 */
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Plugin.FirebasePushNotification;
using Plugin.FirebasePushNotification.Abstractions;

namespace ZensaLin
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}
