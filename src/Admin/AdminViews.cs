/*
 * Builds the admin list screens. ClientRowView is the cell template whose labels bind by property
 * name to each client item. ClientsList puts those cells in a ListView and fills it from
 * DataController.GetClients() on the main thread behind a loading dialog. It swaps the ListView's
 * ItemsSource between the full list and a name-filtered copy as the search text changes.
 * PtRowViewAdmin alternates its background colour using a static counter shared by all of its
 * instances. TrainerRowView shows only a name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using ZensaLin.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZensaLin.Admin
{
    /// <summary>
    /// Preserve(AllMembers = true) tells the Xamarin linker to keep every member, including ones
    /// reached only through reflection such as this constructor, which DataTemplate calls.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ClientRowView : ViewCell
    {
        /// <summary>
        /// Each label binds to a property name on the cell's BindingContext, the item taken from
        /// ItemsSource. If the item lacks one of these names, that label shows no text.
        /// </summary>
        public ClientRowView()
        {
            var nameLabel = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = 16,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand

            };
            nameLabel.SetBinding(Label.TextProperty, "FullName");
            var ageLabel = new Label
            {
                FontSize = 12,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.EndAndExpand

            };
            // stringFormat wraps the bound value, so an Age of 30 is shown as "Age: 30".
            ageLabel.SetBinding(Label.TextProperty, new Binding("Age", stringFormat: "Age: {0}"));

            // StartAndExpand on the name and EndAndExpand on the age keep the name at the left and
            // push the age to the right edge.
            var nameLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { nameLabel, ageLabel }
            };

            var emailLabel = new Label
            {
                IsVisible = true,
                TextColor = Color.Black,
                FontSize = 12,
                

            };
            emailLabel.SetBinding(Label.TextProperty, "Email");
            var mobileNumberLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.EndAndExpand

            };
            mobileNumberLabel.SetBinding(Label.TextProperty, "MobileNumber");
            var contactLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { emailLabel, mobileNumberLabel }
            };

            var startDateLabel = new Label
            {
                IsVisible = true,
                TextColor = Color.Black,
                FontSize = 12,

            };
            startDateLabel.SetBinding(Label.TextProperty, new Binding("StartDate", stringFormat: "Start: {0}"));
            var endDateLabel = new Label
            {
                IsVisible = true,
                TextColor = Color.Black,
                FontSize = 12,

            };
            endDateLabel.SetBinding(Label.TextProperty, new Binding("EndDate", stringFormat: "End: {0}"));

            var datesLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { startDateLabel, endDateLabel }
            };
            var salesExecutiveLabel = new Label
            {
                IsVisible = true,
                TextColor = Color.Black,
                FontSize = 12,

            };
            salesExecutiveLabel.SetBinding(Label.TextProperty, new Binding("SalesExecutiveName", stringFormat: "by {0}"));
            var joinDateLabel = new Label
            {
                IsVisible = true,
                TextColor = Color.Black,
                FontSize = 12,

            };
            joinDateLabel.SetBinding(Label.TextProperty, new Binding("JoinDate", stringFormat: "Joined On {0}"));
            var membershipLabel = new Label
            {
                IsVisible = true,
                TextColor = Color.Black,
                FontSize = 12,

            };
            membershipLabel.SetBinding(Label.TextProperty, new Binding("MembershipName", stringFormat: "Membership: {0}"));
            var joinLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { joinDateLabel, salesExecutiveLabel }
            };

            // Stacks four horizontal pairs and then the membership label with zero spacing.
            var rowLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 5, 10, 5),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { nameLayout, contactLayout, datesLayout, joinLayout, membershipLabel }
            };
            View = rowLayout;
        }
    }

    [Preserve(AllMembers = true)]
    public class ClientsList : ContentPage
    {
        public Label noRes;
        /// <summary>
        /// This label is static, so the static constructor creates it once and every ClientsList
        /// instance uses the same one as its footer.
        /// </summary>
        private static Label lblFooter;
        /// <summary>
        /// Holds the complete list from the last load. It starts empty, so any filtering done
        /// before the load finishes matches nothing.
        /// </summary>
        private List<Client2> _lstClient = new List<Client2>();
        /// <summary>
        /// Replaced with a new list on every filter pass rather than cleared, so assigning it to
        /// ItemsSource gives the ListView a fresh collection.
        /// </summary>
        private List<Client2> _filteredLstClient;
        private readonly SearchBar _searchBar;
        public ListView clientList;
        static ClientsList()
        { 

            lblFooter = new Label
            {
                IsVisible = false,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center
            };

        }

        public ClientsList()
        {
            // Shown only when the load returns zero clients.
            noRes = new Label
            {
                Text = "No Clients Available",
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14
            };
           
            clientList = new ListView
                {
                    HasUnevenRows = true,
                    ItemTemplate = new DataTemplate(typeof(ClientRowView)),
                    SeparatorColor = Color.Black,
                    Footer = lblFooter
                };
            _searchBar = new RoundedSearchBar
            {
                Placeholder = "Enter search term",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40
            };
            _searchBar.TextChanged += Entry_TextChanged;
            clientList.ItemSelected += listView_ItemSelected;
            Title = "Clients Management";
            // Clearing the selection keeps a row from staying highlighted.
            clientList.SelectedItem = null;
            BackgroundColor = StyleResource.LayoutBackColor;
            Content = new StackLayout
            {
                BackgroundColor = StyleResource.LayoutBackColor,
                Padding = new Thickness(10,10,0,10),
                Children = { _searchBar, clientList, noRes }
            };
            // Returns at once, because LoadClientList only posts its work to the main thread.
            LoadClientList();
        }

        /// <summary>
        /// Resetting SelectedItem to null lets the same row be tapped again. It raises ItemSelected
        /// once more with a null item, and this handler simply sets null again.
        /// </summary>
        private void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {

            // The text is read here, before the work is posted. The filter then uses this value
            // even if it runs later.
            var keyWord = _searchBar.Text;
            Device.BeginInvokeOnMainThread(() =>
            {
                // Filtering starts only when the trimmed term is longer than 3 characters. "ann"
                // (3) shows the full list, while "Anna " trims to 4 and filters.
                if (!string.IsNullOrEmpty(keyWord) && keyWord.Trim().Length > 3)
                {
                    _filteredLstClient = new List<Client2>();
                    foreach (var client in _lstClient)
                    {
                        // Both sides are lowercased and trimmed, and the match may fall anywhere
                        // in the name. For example, the term "anna" matches "Joanna Smith".
                        if (client.FullName.ToLower().Trim().Contains(keyWord.ToLower().Trim()))
                        {
                            _filteredLstClient.Add(client);
                        }

                    }
                    clientList.ItemsSource = _filteredLstClient;
                }
                else
                {
                    // Restores the unfiltered list whenever the term is empty or too short.
                    clientList.ItemsSource = _lstClient;
                }
            });
        }
        public void LoadClientList()
        {


            // The async lambda runs on the main thread. The using block disposes the loading
            // dialog after both awaits and the UI updates finish.
            Device.BeginInvokeOnMainThread(async () =>
            {
                using (UserDialogs.Instance.Loading("Getting Clients..."))
                {
                    // Waits a fixed one second before fetching.
                    await Task.Delay(TimeSpan.FromSeconds(1));
                    _lstClient = await DataController.GetClients();
                    // A non-empty result fills the list and enables searching. An empty one hides
                    // the ListView, shows noRes and disables the search bar.
                    if (_lstClient.Count != 0)
                    {
                        clientList.ItemsSource = _lstClient;
                        noRes.IsVisible = false;
                        _searchBar.IsEnabled = true;
                    }
                    else
                    {
                        // Nothing in this class makes the ListView visible again once it is
                        // hidden.
                        clientList.IsVisible = false;
                        noRes.IsVisible = true;
                        _searchBar.IsEnabled = false;
                    }
                }
            });



        }
    }

    [Preserve(AllMembers = true)]
    public class PtRowViewAdmin : ViewCell
    {
        private readonly Color _rowColor = StyleResource.EvenRowColor;
        private readonly Color _rowColor2 = StyleResource.UnEvenRowColor;
        /// <summary>
        /// Static, so it counts every PtRowViewAdmin constructed in the app, not rows within one
        /// list. Nothing here resets it.
        /// </summary>
        public static int gridrowindex = 1;
        public PtRowViewAdmin()
        {
            Color color = _rowColor;
            // Colour depends on construction order. The first cell sees 1, which is odd, and gets
            // EvenRowColor. The second sees 2 and gets UnEvenRowColor, and so on.
            if (gridrowindex % 2 == 0)
            {
                color = _rowColor2;
            }
            gridrowindex++;

            var subjectLabel = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = 18,
                TextColor = Color.Black,

            };
            // Binds Subject, FullName and Date from the row item, one label each.
            subjectLabel.SetBinding(Label.TextProperty, "Subject");
            var fullNameLabel = new Label
            {

                TextColor = Color.FromHex("#666"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 12
            };
            fullNameLabel.SetBinding(Label.TextProperty, "FullName");
            var fullNameLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { fullNameLabel }
            };

            var dateLabel = new Label
            {

                TextColor = Color.FromHex("#666"),
                FontSize = 12
            };
            dateLabel.SetBinding(Label.TextProperty, "Date");

            // Indents the text block by 10 to the left inside the row's own padding.
            var textLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { subjectLabel, fullNameLayout, dateLabel }
            };
            var rowLayout = new StackLayout
            {
                BackgroundColor = color,
                Spacing = 0,
                Padding = new Thickness(10, 5, 10, 5),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { textLayout }
            };
            View = rowLayout;
        }

    }

    internal class TrainerRowView : ViewCell
    {
        /// <summary>
        /// Here Preserve is placed on the constructor rather than on the class.
        /// </summary>
        [Preserve(AllMembers = true)]
        public TrainerRowView()
        {
            var nameLabel = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = 16,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = 10

            };
            // FullName is the only bound property. The 10-unit margin gives the row its height.
            nameLabel.SetBinding(Label.TextProperty, "FullName");
           

            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { nameLabel }
            };
            View = rowLayout;
        }
    }
}
