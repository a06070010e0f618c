/*
 * List row for a client that binds FullName as the title, MobileNumber and Status on one line, and
 * RemainingPT below. All of them come from the item the ListView assigns as BindingContext. The
 * format strings put a label in front of the raw values, so a Status of Active shows as "Status:
 * Active" and a RemainingPT of 3 as "Remaining PT: 3".
 */
using ZensaLin.Helpers;
using Xamarin.Forms;

namespace ZensaLin.Trainer
{
    public class TrainerClientRowView : ViewCell
    {
      
        public TrainerClientRowView()
        {

            var lblSubject = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = 16,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            lblSubject.SetBinding(Label.TextProperty, "FullName");


            var stackTitle = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { lblSubject }
            };

            var lblPhoneNo = new Label
            {
                TextColor = Color.Black,
                FontSize = 12,
                IsVisible = true

            };

            lblPhoneNo.SetBinding(Label.TextProperty, "MobileNumber");



            var lblStatus = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = 12,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // The stringFormat wraps whatever the item's Status property returns, so the label
            // text is built entirely by the binding.
            lblStatus.SetBinding(Label.TextProperty, "Status", stringFormat: "Status: {0}");


            var stackClientInfo = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { lblPhoneNo, lblStatus}
            };

            var lblPtRemaining = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = 12,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            lblPtRemaining.SetBinding(Label.TextProperty, "RemainingPT", stringFormat: "Remaining PT: {0}");


            var stackBalance = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { lblPtRemaining }
            };



            // Three lines stacked with no spacing: the name, then the phone and status, then the
            // remaining-session count.
            var stack = new StackLayout
            {
          
                Spacing = 0,
                Padding = new Thickness(10, 5, 10, 5),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { stackTitle, stackClientInfo, stackBalance}
            };




            View = stack;
        }
    }
}
