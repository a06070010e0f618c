/*
 * Shows the personal-training appointments for one date, passed in as a string, with a client-name
 * search box and role-dependent buttons for adding PT or FA sessions. The constructor builds the
 * layout, sets button visibility from App.MobUser.Role, and then calls GetAllDayEvents. That
 * method loads _lstEventsDay on a background task and binds it to the list on the main thread.
 * Entry_TextChanged filters that same list by name into _filteredLstEventsDay, so search results
 * depend on what the load has stored. The add buttons push PtAddPage with the stored date and a
 * session kind, and tapping a row only clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using ZensaLin.Models;
using Xamarin.Forms;


namespace ZensaLin.Trainer
{

    public class PtListPage : ContentPage
    {


        /// <summary>
        /// _lblFooter is the list footer and starts hidden; _noRes takes the list's place when
        /// there are no rows or no search matches.
        /// </summary>
        private readonly Label _lblFooter, _noRes;
        
        private readonly ListView _lstClassView;

        /// <summary>
        /// Holds the whole day's appointments. The background load in GetAllDayEvents reassigns it
        /// and the search filter reads it, so it holds null if the data call returns null.
        /// </summary>
        private List<SqlAppointment> _lstEventsDay;
        private readonly string _dateStr;

        private readonly SearchBar _searchBar;
        /// <summary>
        /// Rebuilt from _lstEventsDay on every non-blank search and bound as the list source.
        /// </summary>
        private List<SqlAppointment> _filteredLstEventsDay;

        public PtListPage(string date)
        {
            _lblFooter = new Label { IsVisible = false, FontSize = 16, HorizontalOptions = LayoutOptions.Center };

           
            _noRes = new Label
            {
                Text = "No pt available",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };

            // Starts empty so the search filter has a list to iterate before the load completes.
            _lstEventsDay = new List<SqlAppointment>();

            _searchBar = new SearchBar {Placeholder = "Client Name",HeightRequest=40};
            _searchBar.TextChanged += Entry_TextChanged;


            _dateStr = date;
            var role = App.MobUser.Role;

            _lstClassView = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(PtRowView)),
                SeparatorColor = Color.FromHex("#ddd"),
                Footer = _lblFooter,
                HasUnevenRows = true
            };

            _lstClassView.ItemSelected += listView_ItemSelected;

            var btnAddPt = new MainGalnetecButton(AppResource.addNewPtSessionButton, false) {IsVisible = false};

            var btnAddFa = new MainGalnetecButton(AppResource.addNewFaSession, false) { IsVisible = false };


            btnAddPt.Clicked += btnAddPt_clicked;

            btnAddFa.Clicked += btnAddFa_clicked; 

            // The role checks are separate ifs compared against resource strings. A role that
            // matches none of them keeps both add buttons hidden, and only the client role hides
            // the search bar.
            if (role == AppResource.roleClient)
            {
                btnAddPt.IsVisible = true;
                btnAddFa.IsVisible = false;
                _searchBar.IsVisible = false;
               
            }

            if (role == AppResource.roleTrainer)
            {
                btnAddPt.IsVisible = true;
                btnAddFa.IsVisible = false;
               
            }

            if (role == AppResource.roleSales)
            {
                btnAddPt.IsVisible = false;
                btnAddFa.IsVisible = true;
            }


            if (role == AppResource.administrator)
            {
                btnAddPt.IsVisible = true;
                btnAddFa.IsVisible = true;
            }



            // The date string is appended directly to the resource text, with no separator added
            // here.
            Title = AppResource.AvailablePts + date;


            var stackBtn = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(2, 2, 2, 2),
                Children = {btnAddPt, btnAddFa },
                BackgroundColor = StyleResource.LayoutBackColor
            };


            BackgroundColor = StyleResource.LayoutBackColor;

            Content = new StackLayout
            {
                BackgroundColor = StyleResource.LayoutBackColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(2, 2, 2, 25),
                Orientation = StackOrientation.Vertical,
                Children = { _searchBar,_noRes, _lstClassView, stackBtn }
            };

            // The load starts last, after Content is set, so the completion callback finds the
            // list and label already in the layout.
            GetAllDayEvents(date);
        }

        /// <summary>
        /// An empty or whitespace query restores the full list; otherwise rows are kept when
        /// FullName contains the query. Both sides are lower-cased and trimmed, so " Ann " becomes
        /// "ann" and matches any name containing those letters.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
           
            try
            {
                // The query is read once here and used inside the dispatched action.
                var keyWord = _searchBar.Text;

                Device.BeginInvokeOnMainThread(() =>
                {

                    if (keyWord.Trim() == string.Empty)
                    {
                        _lstClassView.ItemsSource = _lstEventsDay;
                        _lstClassView.IsVisible = _lstEventsDay.Count > 0;
                        _noRes.IsVisible = _lstEventsDay.Count == 0;
                    }
                    else
                    {
                        _filteredLstEventsDay = new List<SqlAppointment>();
                        foreach (var client in _lstEventsDay)
                        {
                            if (client.FullName.ToLower().Trim().Contains(keyWord.ToLower().Trim()))
                            {
                                _filteredLstEventsDay.Add(client);
                            }
                        }


                        // The list is shown by default, then swapped for _noRes when nothing
                        // matched.
                        _lstClassView.IsVisible = true;
                        _noRes.IsVisible = false;
                        if (_filteredLstEventsDay.Count == 0)
                        { _lstClassView.IsVisible = false; _noRes.IsVisible = true; }
                        _lstClassView.ItemsSource = _filteredLstEventsDay;

                    }


                });

            }
            catch (Exception exception)
            {


            }
        }


        /// <summary>
        /// Pushes PtAddPage for this page's date with the kind "PT"; exceptions from navigation are
        /// caught and ignored.
        /// </summary>
        private async void btnAddPt_clicked(object sender, EventArgs e)
        {
            try
            {

               

                await Navigation.PushAsync(new PtAddPage(_dateStr, "PT"));
            }
            catch (Exception ex)
            {


            }
        }
        
        /// <summary>
        /// Same as the PT button but passes the kind "FA".
        /// </summary>
        private async void btnAddFa_clicked(object sender, EventArgs e)
        {
            try
            {



                await Navigation.PushAsync(new PtAddPage(_dateStr, "FA"));
            }
            catch (Exception ex)
            {


            }
        }


        /// <summary>
        /// Clearing SelectedItem at once keeps rows from staying highlighted, and lets a tap on the
        /// same row raise the event again.
        /// </summary>
        private static void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Shows a loading overlay and fetches the day's appointments with
        /// DataController.GetListPtPerDay on a thread-pool task. The continuation then updates the
        /// UI on the main thread.
        /// </summary>
        void GetAllDayEvents(string date)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.Instance.ShowLoading("Getting PTs...", MaskType.Black);
                });


                Task.Run(async () =>
                {
                    _lstEventsDay = await DataController.GetListPtPerDay(date);
                }).ContinueWith((result) =>
                {


                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A faulted task or a null result shows the no-connection message and
                        // returns before anything is bound.
                        if (result.IsFaulted || _lstEventsDay == null)
                        {
                            Helpers.Helpers.ShowNoConnection();
                            return;
                        }
                        _lstClassView.ItemsSource = _lstEventsDay;
                        UserDialogs.Instance.HideLoading();


                        // An empty result swaps the list for the "No pt available" label.
                        if (_lstEventsDay.Count == 0)
                        {
                            _noRes.IsVisible = true;
                            _lstClassView.IsVisible = false;
                        }
                        else
                        {
                            _lstClassView.IsVisible = true;
                            _noRes.IsVisible = false;
                        }
                    });




                });




            }
            catch (Exception)
            {
            }
        }
    }
}
