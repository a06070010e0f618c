/*
 * Builds a page showing a user's loyalty point total and two lists, gifts and points parameters,
 * both drawn with one shared row cell. The constructor lays out the controls and starts
 * GetLoyaltyPoints. That method fetches a LoyaltyPointsModel on a worker thread while a loading
 * dialog shows. When the fetch ends, the UI thread fills the label and lists and shows or hides
 * each part based on what came back.
 */
using Acr.UserDialogs;
using Galnetec.Models;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Galnetec.Client
{
    /// <summary>
    /// Preserve with AllMembers keeps the linker from removing this cell's members; the lists
    /// create it only through DataTemplate by type, so nothing else refers to its constructor.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class GiftsRowView : ViewCell
    {
        /// <summary>
        /// Builds one row: an arrow image, then a description over a smaller points line, both
        /// bound to the row's item.
        /// </summary>
        public GiftsRowView()
        {
            var titleLabel = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = 18,
                TextColor = Color.Black
            };

            // Both lists use this cell, so items in either list must expose GiftDescription.
            titleLabel.SetBinding(Label.TextProperty, "GiftDescription");

            var amountLabel = new Label
            {
                FontSize = 12,
                TextColor = Color.FromHex("#666"),
                Margin = new Thickness(0, 0, 0,0)
            };

            // StringFormat turns the item's Points into text: a Points value of 150 shows as "150
            // Points", and 12.5 shows as "12.5 Points".
            amountLabel.SetBinding(Label.TextProperty, new Binding("Points", stringFormat: "{0} Points"));

            var titleStackLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                            titleLabel,
                            amountLabel
                            }
            };
            var arrowImage = new Image()
            {
                Source = "tap.png",
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 12
            };

            var stackLayout = new StackLayout()

            {
                BackgroundColor = StyleResource.EvenRowColor,
                Spacing = 0,
                Padding = new Thickness(5, 5, 5, 5),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {   
                    arrowImage,
                    titleStackLayout
                }
            };

            View = stackLayout;

        }
    }
    public class LoyaltyPoints : ContentPage
    {
        public LoyaltyPointsModel loyaltyPointsModel;

        /// <summary>
        /// Shown only when no gifts came back; it starts hidden.
        /// </summary>
        public Label NoRes = new Label { Text = "No Gifts available for the moment", FontSize = 18, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, IsVisible = false };
        
        /// <summary>
        /// The fetched UserPoints string is appended to this fixed prefix, so "120" gives "Your
        /// Loyalty Points: 120".
        /// </summary>
        public Label yourPoints = new Label
        {
            Text = "Your Loyalty Points: ",
            HorizontalOptions = LayoutOptions.StartAndExpand,
            FontFamily = "HelveticaNeue-Medium",
            FontSize = 18,
            TextColor = Color.Black,
            Margin = new Thickness(0, 0, 0, 20)
        };
      
        public Label giftsTitle = new Label
        {
            Text = "Available Gifts",
            FontSize = 18,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            Margin = new Thickness(0, 0, 0, 0),
            BackgroundColor = Color.FromHex("f4f4f4"),
            FontFamily = "HelveticaNeue-Medium",
        };
        readonly Label _lblFooter = new Label { HorizontalOptions = LayoutOptions.Center };
        public ListView giftsListView;

        public Label pointsTitle = new Label
        {
            Text = "Points Parameter",
            FontSize = 18,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            Margin = new Thickness(0, 0, 0, 0),
            BackgroundColor = Color.FromHex("f4f4f4"),
            FontFamily = "HelveticaNeue-Medium"
        };

        readonly Label _lblFooter2 = new Label { HorizontalOptions = LayoutOptions.Center };
        //------ seconds list -----//
        public ListView pointsListView;


        /// <summary>
        /// Field initializers have already created the labels. Both lists must be built before
        /// GetLoyaltyPoints runs, because its continuation writes to them.
        /// </summary>
        public LoyaltyPoints()
        {
            Title = "Loyalty Points";
            giftsListView = new ListView
            {
                Header = giftsTitle,
                ItemTemplate = new DataTemplate(typeof(GiftsRowView)),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowHeight = 70,
                Footer = _lblFooter,
                HasUnevenRows = true
            };

         

            // Reuses GiftsRowView, so each points parameter row shows its GiftDescription and
            // Points the same way a gift row does.
            pointsListView = new ListView
            {
                Header = pointsTitle,
                ItemTemplate = new DataTemplate(typeof(GiftsRowView)),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowHeight = 70,
                Footer = _lblFooter2,
                HasUnevenRows = true,
            };

            // On iOS only the gifts list gets a row height of 50 instead of 70; the points list
            // keeps 70.
            if (Device.RuntimePlatform == Device.iOS)
            {
                giftsListView.RowHeight = 50;
                giftsListView.HasUnevenRows = true;
            }

            // Starts the fetch and returns without waiting, so the lists stay empty until the
            // continuation fills them.
            GetLoyaltyPoints();

            var mainLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 5, 10, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    yourPoints,
                    giftsListView,
                    pointsListView,
                    NoRes
                    }
            };

            Content = mainLayout;
        }


        
        /// <summary>
        /// Fetches on a worker thread via Task.Run, then ContinueWith moves back to the UI thread
        /// with BeginInvokeOnMainThread, since controls may only be changed there.
        /// </summary>
        public void GetLoyaltyPoints()
        {
            // The try covers only the scheduling calls. An exception inside the async fetch does
            // not reach the catch; it marks the task as faulted, which the continuation checks.
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.Instance.ShowLoading("Getting your points...", MaskType.Black);
                });

                Task.Run(async () =>
                {
                    // Stored in the shared field because the continuation only receives the task
                    // and reads the result from here.
                    loyaltyPointsModel = await DataController.GetLoyaltyPoints();
                }).ContinueWith((result) =>
                {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A faulted fetch and a null model both lead to the no-connection message and
                    // leave the page as built.
                    if (result.IsFaulted || loyaltyPointsModel == null)
                    {
                        Helpers.ShowNoConnection();
                        return;
                    }
                    yourPoints.Text += loyaltyPointsModel.UserPoints;
                    // Null and empty gift lists are treated alike: the gifts list, its header
                    // title and the points label are hidden, and NoRes is shown.
                    if (loyaltyPointsModel.Gifts == null || loyaltyPointsModel.Gifts.Count == 0)
                    {
                        NoRes.IsVisible = true;
                            giftsListView.IsVisible = false;
                            yourPoints.IsVisible = false;
                            giftsTitle.IsVisible = false;
                        }
                    else
                    {
                            giftsListView.ItemsSource = loyaltyPointsModel.Gifts;
                            yourPoints.IsVisible = true;
                            giftsListView.IsVisible = true;
                            NoRes.IsVisible = false;
                            giftsTitle.IsVisible = true;
                        }

                        // NoRes tells of the gifts, so it follows the gifts list, not this one.
                        if (loyaltyPointsModel.LoyaltyPoints == null || loyaltyPointsModel.LoyaltyPoints.Count == 0)
                        {
                            NoRes.IsVisible = !giftsListView.IsVisible;
                            pointsListView.IsVisible = false;
                            pointsTitle.IsVisible = false;
                        }
                        else
                        {
                            pointsListView.ItemsSource = loyaltyPointsModel.LoyaltyPoints;
                            pointsListView.IsVisible = true;
                            pointsTitle.IsVisible = true;
                        }
                        // Closes the dialog opened at the start of GetLoyaltyPoints once both
                        // lists are set.
                        UserDialogs.Instance.HideLoading();
                    });
                });
            }
            catch(Exception)
            {

            }
            
        }

    }
}
