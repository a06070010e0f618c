/*
 * Shows a feedback page with a text editor and a submit button; on submit it checks the text,
 * sends it, and closes the page on success. The click handler shows a loading overlay, then
 * validates the text on a background task that records the outcome in Result. After that, on the
 * main thread, it sends the text through DataController.SubmitFeedback, but only when Result is
 * true. Result is the state shared between the two stages, and every validation pass sets it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZensaLin.Helpers;
using ZensaLin.Controllers;
using Acr.UserDialogs;
using System.Threading.Tasks;

namespace ZensaLin.Client
{
    [Preserve(AllMembers = true)]
    public class FeedBack : ContentPage
    {
        /// <summary>
        /// Set by each validation pass and read afterwards to decide whether to send. The true set
        /// in the constructor is always overwritten before it is read.
        /// </summary>
        public bool Result;
        private readonly Label _footerTxt;
        private readonly Editor _feedbackText;
        private readonly Button _submitBtn;

        public FeedBack()
        {
            //Footer Label
            _footerTxt = new Label
            {
                Text = "Dear client, your helpful comments are much appreciated, and your feedback will help us to continually improve the standard of facilities and services offered to all our clients." +
                       System.Environment.NewLine +
                       "Thank you." +
                       System.Environment.NewLine +
                       "Management Team",
                Margin = new Thickness(0, 20, 0, 20),
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                FontSize = 14,
                TextColor = StyleResource.GalneTecBlackColor
            };

            _feedbackText = new BorderedEditor
            {
                HeightRequest = 200,
                Margin = new Thickness(0, 20, 0, 20),
                BackgroundColor = StyleResource.LayoutBackColor,
                TextColor = StyleResource.GalneTecBlackColor
            };

            // The Clicked handler is attached further down, once the layout is built.
            _submitBtn = new MainGalnetecButton("Submit", true);

            Title = "Feedback";

            BackgroundColor = StyleResource.LayoutBackColor;

            StackLayout stackForm = new StackLayout()
            {
                BackgroundColor = StyleResource.LayoutBackColor,
                Children =
                {
                    _feedbackText
                }
            };

            StackLayout stackMessage = new StackLayout
            {
                Padding = new Thickness(20, 10, 20, 10),
                BackgroundColor = StyleResource.LayoutBackColor,
                Children =
                {
                    _footerTxt,
                    stackForm,
                    _submitBtn

                }
            };

            _submitBtn.Clicked += SubmitBtn_Clicked;

            Result = true;
            Content = stackMessage;
        }

        void SubmitBtn_Clicked(object sender, System.EventArgs e)
        {
            Device.BeginInvokeOnMainThread
            (
                () =>
                {
                    UserDialogs.Instance.ShowLoading("Loading ...", MaskType.Black);
                }
            );

            // Validation reads the editor text and raises alerts from a pool thread, while the
            // loading overlay is still up.
            Task.Run(() =>
            {
                // Null and empty text are both rejected; the continuation then only hides the
                // overlay.
                if (string.IsNullOrEmpty(_feedbackText.Text))
                {
                    UserDialogs.Instance.Alert("Feedback text cannot be empty");
                    Result = false;
                }

                else if (_feedbackText.Text.Length > 3000)
                {
                    // The limit counts UTF-16 characters: 3000 is accepted, while 3001 is
                    // rejected.
                    UserDialogs.Instance.Alert("Feedback cannot exceed 3000 characters");
                    Result = false;

                }
                else
                {
                    Result = true;
                }
            }).ContinueWith((result) =>
            {
                // The continuation runs however the validation task ended, and it decides only
                // from Result. The task argument is not inspected.
                Device.BeginInvokeOnMainThread
               (
                   async () =>
                   {
                       if (Result)
                       {
                           // The text is read again at send time, so it is whatever the editor
                           // holds when this runs.
                           if (await DataController.SubmitFeedback(_feedbackText.Text))
                           {
                               UserDialogs.Instance.HideLoading();
                               // The page is closed only on success; a failed submission keeps
                               // the typed text for another try.
                               await Navigation.PopAsync();
                               // The success toast appears for 2000 milliseconds after the page
                               // has been popped.
                               UserDialogs.Instance?.ShowSuccess("Thank You", 2000);
                           }
                           else
                           {
                               UserDialogs.Instance.HideLoading();
                               UserDialogs.Instance.Alert("Unable to send feedback");
                           }
                       }
                       else
                       {
                           // For invalid text the alert has already been shown, so only the
                           // overlay is hidden here.
                           UserDialogs.Instance.HideLoading();
                       }
                   }
               );
            });
        }
    }
}
