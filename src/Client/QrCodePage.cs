/*
 * Shows a facility-access QR code for the current mobile user. The constructor sets only the title
 * and an empty placeholder layout. Each time the page appears, OnAppearing builds the code's text
 * from the date, the hour and the user's number on a background task. Then, on the main thread, it
 * replaces the content with a 300 by 300 barcode view and hides the loading dialog.
 */
using System;
using Acr.UserDialogs;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Common;
using ZXing.Net.Mobile.Forms;

namespace ZensaLin.Client
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public class QrCodePage : ContentPage
    {
        /// <summary>
        /// Rebuilt on every appearance, so the shown code reflects the time the page was last
        /// opened.
        /// </summary>
        private ZXingBarcodeImageView _barcode;

        public QrCodePage()
        {
            BackgroundColor = StyleResource.LayoutBackColor;
            Title = "Facility Access";
            try
            {
                var stackLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = StyleResource.GalneTecBlackColor
                };
                Content = stackLayout;
            }
            catch (Exception)
            {
                DisplayAlert("Alert", "Could not load Qr Code", "OK");
            }
        }

        protected override void OnAppearing()
        {
            // Written by the background task and read in the continuation, which starts only after
            // that task completes.
            var data = "";

            Device.BeginInvokeOnMainThread(() => {
                UserDialogs.Instance.ShowLoading("Loading ...",
                    MaskType.Clear);
            });

            System.Threading.Tasks.Task.Run(() => {
                var current = DateTime.Now;
                var hour = current.Hour;
                var month = current.Month;
                var day = current.Day;

                // Month and day are added as numbers rather than joined, so 14 March gives 17; the
                // sum ranges from 2 to 43.
                var monthPlusDay = month + day;
                // Integer division splits the day into eight three-hour blocks numbered 0 to 7, so
                // the code changes at 03:00, 06:00 and so on.
                var hourInt = hour / 3;

                var mobUser = Helpers.Helpers.GetMobUser();
                // For example, 14 March at 10:15 gives "917", then the user's number, then "3".
                data = "9" + monthPlusDay + mobUser.Number + hourInt;

            }).ContinueWith(result => {
                Device.BeginInvokeOnMainThread(() => {
                    _barcode = new ZXingBarcodeImageView
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        BarcodeValue = data,
                        WidthRequest = 300,
                        HeightRequest = 300,
                        BarcodeFormat = BarcodeFormat.QR_CODE,
                        BarcodeOptions =
                        {
                            Width = 300,
                            Height = 300
                        },
                        BackgroundColor = StyleResource.GalneTecBlackColor,
                        IsOpaque = true
                    };
                    var stackLayout = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = StyleResource.LayoutBackColor
                    };
                    stackLayout.Children.Add(_barcode);
                    Content = stackLayout;


                    UserDialogs.Instance.HideLoading();
                });
            });
        }
    }
}
