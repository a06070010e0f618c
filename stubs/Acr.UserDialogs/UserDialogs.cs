// Stand-in for the Acr.UserDialogs library, which NuGet does not serve here. Alerts and
// confirmations go through Xamarin.Forms' own page alert, so the phone shows them and the user
// answers them; loading, success and error toasts are written to the console.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "OK";
        public string CancelText { get; set; } = "Cancel";
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public void Alert(string message, string title = null, string okText = null)
        {
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert(title, message, okText ?? "OK"));
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            return Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(config.Title, config.Message, config.OkText, config.CancelText));
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            Console.WriteLine("Loading: " + title);
        }

        public void HideLoading()
        {
            Console.WriteLine("Loading: done");
        }

        /// <summary>
        /// onCancel and cancelText are ignored here, so no cancel button is offered, unlike
        /// Acr.UserDialogs, which shows one that calls onCancel.
        /// </summary>
        public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            if (show)
            {
                ShowLoading(title, maskType);
            }
            return new LoadingHider(this);
        }

        /// <summary>
        /// timeoutMillis is ignored; Acr.UserDialogs hides the toast after it.
        /// </summary>
        public void ShowSuccess(string message, int timeoutMillis = 2000)
        {
            Console.WriteLine("Success: " + message);
        }

        public void ShowError(string message, int timeoutMillis = 2000)
        {
            Console.WriteLine("Error: " + message);
        }

        private class LoadingHider : IDisposable
        {
            private readonly UserDialogs _dialogs;

            public LoadingHider(UserDialogs dialogs)
            {
                _dialogs = dialogs;
            }

            public void Dispose()
            {
                _dialogs.HideLoading();
            }
        }
    }
}
