/*
 * Lets the user give a star rating for the item described by a MessageInfo and sends it through
 * DataController.SubmitRating. The constructor fills the labels from that message and wires the
 * submit button. A click reads Stars.Value and shows a loading dialog, then submits on a
 * background task. A continuation then returns to the main thread to hide the dialog, show a toast
 * for the returned code and pop to the navigation root.
 */
using System;
using Acr.UserDialogs;
using ZensaLin.Helpers;
using ZensaLin.Models;
using LaavorRatingSwap;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZensaLin.Controllers;

namespace ZensaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageRating
    {
        /// <summary>
        /// Held for the click handler, which sends its Id and IdPt with the rating.
        /// </summary>
        private readonly MessageInfo _messageInfoMain;

        public PageRating(MessageInfo messageInfo)
        {
            _messageInfoMain = messageInfo;
            // Must run before the lines below, because the named XAML controls are assigned only
            // by InitializeComponent.
            InitializeComponent();
            
            Title = "Please Rate your PT";
            
            RatingLabel.Text = "How much do you rate your experience?";
            MsgTitle.Text = messageInfo.Title;
            Description.Text = messageInfo.Description;

            ButtonSubmit.BackgroundColor = StyleResource.GalneTecGreenColor;
            ButtonSubmit.TextColor = StyleResource.ButtonTextColor;
            
            ButtonSubmit.Clicked += OnSendButtonClicked;
        }

        // Perform action when submit is clicked
        private void OnSendButtonClicked(object sender, EventArgs e)
        {
            int ratingValue = Stars.Value;
            // Starts as "0". If SubmitRating throws, the continuation still runs and this value
            // falls into the default error branch.
            string res = "0";

            // Display loading
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.ShowLoading("Loading ...");
            });
            
            // Calling static function providing a long running task works asynchronously
            System.Threading.Tasks.Task.Run(async () =>
            {
                // The ids and the rating are sent as strings, and the returned code is stored in
                // the captured res for the continuation.
                res = await DataController.SubmitRating(_messageInfoMain.Id.ToString(), ratingValue.ToString(),_messageInfoMain.IdPt.ToString());
            }).ContinueWith((result) =>
            {
                // The continuation may run off the main thread and runs whether the task succeeded
                // or faulted, so its UI work is posted back to the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    switch (res)
                    {
                        // "2" shows thanks and "1" shows already rated. Any other code, such as
                        // the initial "0", shows an error.
                        case "2":
                            UserDialogs.Instance.HideLoading();
                            UserDialogs.Instance.ShowSuccess("Thank You", 2000);
                            break;
                        case "1":
                            UserDialogs.Instance.HideLoading();
                            UserDialogs.Instance.ShowSuccess("Pt Already Rated", 2000);
                            break;
                        default:
                            UserDialogs.Instance.HideLoading();
                            UserDialogs.Instance.ShowError("Unable to apply rating, please try again later", 2000);
                            break;
                    }
                    
                    // Every outcome leaves this page by popping to the navigation root.
                    await Navigation.PopToRootAsync();
                });
            });
        }


        private void RatingImage_OnSelect(object sender, EventArgs e)
        {
            var value = Stars.Value;
            var index = Stars.IndexSelected;
        }
    }
}
