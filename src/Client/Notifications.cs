/*
 * Builds the notifications page. The constructor loads the user's messages through DataController
 * on a worker task and binds them to a list of title-and-detail rows, or shows a no-messages label
 * when there are none. Picking a row pushes a PageRating page for that message and then clears the
 * selection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using ZensaLin.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZensaLin.Client
{
    /// <summary>
    /// Lists the user's messages; selecting one opens the PT rating page for it.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class Notifications : ContentPage
    {
        /// <summary>
        /// The worker's result replaces this, and it then becomes the list's ItemsSource.
        /// </summary>
        private List<MessageInfo> _messages = new List<MessageInfo>();
        private readonly Label _noRes = new Label { Text = "No messages for the moment", FontSize = 18, HorizontalOptions = LayoutOptions.StartAndExpand, IsVisible = false };
        private readonly ListView _messageList;

        public Notifications()
        {
            Title = "Notifications";
            BackgroundColor = StyleResource.LayoutBackColor;

            // Each row shows a message's Title, with its Description as the detail line.
            var rowTemplate = new DataTemplate(typeof(TextCell));
            rowTemplate.SetBinding(TextCell.TextProperty, "Title");
            rowTemplate.SetBinding(TextCell.DetailProperty, "Description");
            _messageList = new ListView
            {
                ItemTemplate = rowTemplate,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            _messageList.ItemSelected += MessageList_ItemSelected;

            GetMessages();

            Content = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 5),
                Children = { _noRes, _messageList }
            };
        }

        private async void MessageList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with null, which this check
            // ignores; clearing it lets the same message be picked twice in a row.
            if (e.SelectedItem != null)
            {
                await Navigation.PushAsync(new PageRating((MessageInfo)e.SelectedItem));
                _messageList.SelectedItem = null;
            }
        }

        public void GetMessages()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.ShowLoading("Getting your messages...", MaskType.Black);
            });

            Task.Run(async () =>
            {
                _messages = await DataController.GetUserMessages();
            }).ContinueWith((result) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // An exception or a null list shows the no-connection notice and leaves the
                    // list and label as they were.
                    if (result.IsFaulted || _messages == null)
                    {
                        Helpers.Helpers.ShowNoConnection();
                        return;
                    }
                    _messageList.ItemsSource = _messages;
                    // Exactly one of the label and the list stays visible: zero messages shows the
                    // label and hides the list.
                    _noRes.IsVisible = _messages.Count == 0;
                    _messageList.IsVisible = _messages.Count != 0;
                    UserDialogs.Instance.HideLoading();
                });
            });
        }
    }
}
