/*
 * Builds the membership page. The constructor starts a fetch of the user's membership through
 * DataController on a worker task, with a loading message shown first. The worker stores the
 * result in _membership. A continuation posted to the main thread then either reports no
 * connection or fills _details, which the ScrollView already wraps, with the name, four labelled
 * fields and one row per payment due.
 */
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
    /// Shows the user's membership and the payments due on it.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class Membership : ContentPage
    {
        /// <summary>
        /// The worker's result replaces this, and a null result is caught before any row is built.
        /// </summary>
        private MembershipViewModel _membership = new MembershipViewModel();
        private readonly StackLayout _details = new StackLayout { Padding = new Thickness(10, 5, 10, 5) };

        public Membership()
        {
            Title = "Membership Info";
            BackgroundColor = StyleResource.LayoutBackColor;
            GetMembership();
            Content = new ScrollView { Content = _details };
        }

        /// <summary>
        /// Example: DetailLabel("Status", "Active") shows "Status: Active", with only "Status: " in
        /// bold.
        /// </summary>
        private static Label DetailLabel(string name, string value)
        {
            var text = new FormattedString();
            text.Spans.Add(new Span { Text = name + ": ", FontAttributes = FontAttributes.Bold });
            text.Spans.Add(new Span { Text = value });
            return new Label { FormattedText = text, TextColor = StyleResource.GalneTecBlackColor };
        }

        public void GetMembership()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.ShowLoading("Getting your membership...", MaskType.Black);
            });

            // ContinueWith runs on a pool thread whether the fetch succeeded or threw, so its UI
            // work is posted back to the main thread.
            Task.Run(async () =>
            {
                _membership = await DataController.GetMembershipInfo();
            }).ContinueWith((result) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (result.IsFaulted || _membership == null)
                    {
                        Helpers.Helpers.ShowNoConnection();
                        return;
                    }
                    _details.Children.Add(new Label { Text = _membership.MembershipName, FontSize = 18, FontAttributes = FontAttributes.Bold, TextColor = Color.Black });
                    _details.Children.Add(DetailLabel("Start Date", _membership.StartDate));
                    _details.Children.Add(DetailLabel("End Date", _membership.EndDate));
                    _details.Children.Add(DetailLabel("Status", _membership.Status));
                    _details.Children.Add(DetailLabel("Remaining PT", _membership.RemainingPT));
                    _details.Children.Add(new Label { Text = "Payments Due", FontSize = 18, Margin = new Thickness(0, 20, 0, 0), TextColor = Color.Black });
                    // A missing list and an empty one both give the single "No payments due" row.
                    if (_membership.PaymentsDue == null || _membership.PaymentsDue.Count == 0)
                    {
                        _details.Children.Add(new Label { Text = "No payments due" });
                    }
                    else
                    {
                        foreach (var payment in _membership.PaymentsDue)
                        {
                            // Each payment fills one row: its date, amount and membership name,
                            // separated by two spaces.
                            _details.Children.Add(new Label { Text = payment.DateToAction + "  " + payment.AmountToPay + "  " + payment.MembershipName });
                        }
                    }
                    UserDialogs.Instance.HideLoading();
                });
            });
        }
    }
}
