// Stand-in for Plugin.FirebasePushNotification and the push service behind it, which cannot be
// had here: a handler that subscribes to OnTokenRefresh is told a new device token (a fresh
// GUID) once, on the main thread.
using System;
using Plugin.FirebasePushNotification.Abstractions;
using Xamarin.Forms;

namespace Plugin.FirebasePushNotification.Abstractions
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);
}

namespace Plugin.FirebasePushNotification
{
    public class CrossFirebasePushNotification
    {
        public static CrossFirebasePushNotification Current { get; } = new CrossFirebasePushNotification();

        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh
        {
            add
            {
                var token = Guid.NewGuid().ToString();
                Device.BeginInvokeOnMainThread(() => value(this, new FirebasePushNotificationTokenEventArgs(token)));
            }
            remove { }
        }
    }
}
