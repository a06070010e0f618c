/*
 * Lets a user book a private training session, or an FA session when the type is "fa", on a
 * calendar date passed in as a dd/MM/yyyy string. The constructor builds the time pickers, a
 * searchable client list and a trainer list, and hides parts of the page by role: clients never
 * pick a client and trainers never pick a trainer. Clients load when the page appears. Trainers
 * load only after the time range passes a start-before-end check, and changing either time clears
 * the chosen trainer. Booking checks the range again, sends a PtSchedule through DataController
 * off the UI thread, shows the outcome, then pops to the root page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using ZensaLin.Models;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;

namespace ZensaLin.Trainer
{
    public class PtAddPage : ContentPage
    {
        private readonly Label _startLabel = new Label
        {
            Text = "From",
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(12, 0, 0, 0),
        };
        private readonly Label _endLabel = new Label
        {
            Text = "Till",
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(12, 0, 0, 0),
        };
        private readonly Label _selectClient = new Label
        {
            Text = "Select Client",
            HorizontalOptions = LayoutOptions.StartAndExpand,

        };
        private readonly Button _submitBtn = new MainGalnetecButton("Schedule PT Session");
        private readonly Button _checkTrainerButton = new MainGalnetecButton("Check Available Trainers");
        private readonly Label _lblFooter = new Label { IsVisible = false, FontSize = 16, HorizontalOptions = LayoutOptions.Center };
        private readonly Label ClientTitleLabel = new Label
        {
            Text = "Available Clients",
            FontSize = 18,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            Margin = new Thickness(0, 0, 0, 0),
            BackgroundColor = Color.FromHex("e3e2e2"),
            FontFamily = "HelveticaNeue-Medium"
        };
        /// <summary>
        /// Rows are TrainerClientRowView cells showing Client2 items. ItemsSource stays null until
        /// the first successful non-empty load, and LoadClientList treats that null as "not loaded
        /// yet".
        /// </summary>
        private readonly ListView _clientList = new ListView
        {
            HasUnevenRows = true,
            ItemTemplate = new DataTemplate(typeof(TrainerClientRowView)),
            SeparatorColor = Color.Black,
        };


        private readonly Label TrainerTitleLabel = new Label
        {
            Text = "Available Trainers",
            FontSize = 18,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            Margin = new Thickness(0, 0, 0, 0),
            BackgroundColor = Color.FromHex("e3e2e2"),
            FontFamily = "HelveticaNeue-Medium"
        };
        private static readonly Label _lblFooterList = new Label { HorizontalOptions = LayoutOptions.Center };
        private readonly ListView _trainerList = new ListView
        {
            HasUnevenRows = true,
            ItemTemplate = new DataTemplate(typeof(Admin.TrainerRowView)),
            SeparatorColor = Color.Black,
            Footer = _lblFooterList
        };

        /// <summary>
        /// Client for the booking. It is set by tapping a client row, or replaced by the signed-in
        /// user's id at booking time when that user has the client role. Clearing the list
        /// selection does not reset it.
        /// </summary>
        private string _clientId;
        /// <summary>
        /// Trainer for the booking. For the trainer role it is preset to the signed-in user's id.
        /// Otherwise it is set by tapping a trainer row and reset to null whenever a time picker
        /// changes.
        /// </summary>
        private string _trainerId;

        /// <summary>
        /// Full client list from the last fetch. The search filter always works from this list,
        /// never from the filtered one.
        /// </summary>
        private List<Client2> _lstClient = new List<Client2>();
        private List<TrainerUser> _lstTrainers = new List<TrainerUser>();

        private List<Client2> _filteredLstClient;

        private readonly SearchBar _searchBar;
        private readonly ListView _listView = new ListView();
        private readonly Label _noRes = new Label
        {
            Text = "No Clients Available",
            IsVisible = false,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        private readonly Label _noResTrainer = new Label
        {
            Text = "No Trainer Available",
            IsVisible = false,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            Margin = 15
        };
        /// <summary>
        /// Both pickers start at 17:00, so start and end compare equal and the range stays invalid
        /// until the end time is moved later.
        /// </summary>
        private readonly TimePicker _startTime;
        private readonly TimePicker _endTime;
        /// <summary>
        /// Result of the latest range and client check. Both the trainer check and the booking
        /// handler write it, and booking sends only if it is still true after all its checks.
        /// </summary>
        private bool _isValid;
        /// <summary>
        /// Calendar day in dd/MM/yyyy form. Every time parse here appends a picker time to it and
        /// parses with that exact pattern, so any other shape throws FormatException.
        /// </summary>
        private readonly string _calDate;
        private readonly string _typePt;
        /// <summary>
        /// type must not be null, since it is lower-cased below to pick the button caption.
        /// </summary>
        public PtAddPage(string date,string type)
        {

            _listView.Footer = _lblFooter;
            _calDate = date;
            _typePt = type;
            _searchBar = new SearchBar
            {
                Placeholder = "Client Name",
                HeightRequest = 40
            };

            _searchBar.TextChanged += Entry_TextChanged;

            _startTime = new TimePicker
            {

                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Time = new TimeSpan(17, 0, 0)

            };

            _endTime = new TimePicker

            {

                Time = new TimeSpan(17, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            var startLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { _startLabel, _startTime }
            };

            Title = "Add Private Training";

            var endLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { _endLabel, _endTime }
            };

            _clientList.ItemSelected += listView_ItemSelected;

            _trainerList.ItemSelected += TrainerListOnItemSelected;

            _submitBtn.Clicked += BookBtn_clicked;

            _checkTrainerButton.Clicked += CheckTrainerButtonOnClicked;

            // Both pickers share one handler, so moving either time drops the trainer choice.
            _startTime.PropertyChanged += StartTimeOnPropertyChanged;
            _endTime.PropertyChanged += StartTimeOnPropertyChanged;
           
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { startLayout, endLayout }
            };
          
            _checkTrainerButton.HorizontalOptions = LayoutOptions.Center;

            var buttonLayout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Center, Children = { _checkTrainerButton } };

            if (type.ToLower() == "fa")
            {
                _submitBtn.Text = "Schedule FA Session";
            }
            // Clients book for themselves, so the client search and list are hidden, and
            // OnAppearing skips loading them.
            if (App.MobUser.Role == Helpers.Helpers.ClientRole)
            {
                _searchBar.IsVisible = false;
                _clientList.IsVisible = false;
                ClientTitleLabel.IsVisible = false;
            }

            // A trainer books as the trainer. The id is fixed here and the trainer list stays
            // hidden, and the time-change handler returns early for this role so the id is never
            // cleared.
            if (App.MobUser.Role == Helpers.Helpers.TrainerRole)
            {
                TrainerTitleLabel.IsVisible = false;
                _trainerList.IsVisible = false;
                _trainerId = App.MobUser.UserId;
                _noResTrainer.IsVisible = false;
            }

            BackgroundColor = StyleResource.LayoutBackColor;
            // Children stack top to bottom in this order: times, check button, search bar, client
            // list and its empty label, trainer list and its empty label, then the submit button.
            var innerLayout = new StackLayout
            {
                BackgroundColor = StyleResource.LayoutBackColor,
                Padding = new Thickness(10, 10, 10, 25),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { layout, buttonLayout, _searchBar, ClientTitleLabel, _clientList, _noRes, TrainerTitleLabel, _trainerList, _noResTrainer, _submitBtn }
            };
            Content = innerLayout;
        }

        private void TrainerListOnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null in code raises this event with a null item, which must
            // be skipped rather than cast.
            if (e.SelectedItem == null)
            {
                return;                //ignore tap
            }

            var trainer = (TrainerUser)e.SelectedItem;

            _trainerId = trainer.Id;
            _selectClient.BackgroundColor = StyleResource.GalneTecGreenColor;
        }

        private void CheckTrainerButtonOnClicked(object sender, EventArgs e)
        {


            // TimeSpan.ToString() gives hh:mm:ss, for example 17:00:00, so the joined string
            // matches the dd/MM/yyyy HH:mm:ss pattern.
            var startTime = DateTime.ParseExact(_calDate + " " + _startTime.Time.ToString(), "dd/MM/yyyy HH:mm:ss",  CultureInfo.InvariantCulture);
            var endTime = DateTime.ParseExact(_calDate + " " + _endTime.Time.ToString(), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

            // Compare is negative only when start is earlier. Start 17:00 and end 18:00 gives -1
            // and passes. 17:00 to 17:00 gives 0 and 18:00 to 17:00 gives 1, and both stop here
            // before any trainer lookup.
            int compareValue = DateTime.Compare(startTime, endTime);

            _isValid = true;
            if (compareValue >= 0)
            {
                _isValid = false;
                UserDialogs.Instance.Alert("Please adjust the time settings");
                return;

            }

            LoadTrainersList();
        }

        private void StartTimeOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_startTime != null && _endTime != null)
            {
                // Only changes to Time matter, since PropertyChanged also fires for size and other
                // bindable properties.
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    if (App.MobUser.Role == Helpers.Helpers.TrainerRole)
                    {
                        return;
                    }

                    // Availability was checked for the old range, so the selection and list are
                    // dropped and the empty label is shown until Check Available Trainers is
                    // pressed again.
                    _trainerId = null;
                    _trainerList.SelectedItem = null;
                    _trainerList.ItemsSource = null;
                    _trainerList.IsVisible = false;
                    _noResTrainer.IsVisible = true;

                }
            }
        }

        protected override void OnAppearing()
        {
            if (App.MobUser.Role == Helpers.Helpers.ClientRole)
            {
                return;
            }
            // Clearing the selection fires listView_ItemSelected with null, which is ignored, so a
            // previously chosen _clientId survives coming back to this page.
            _clientList.SelectedItem = null;
            // Fetches only while the list has no source. A failed or empty load leaves it null, so
            // the next appearance tries again.
            LoadClientList();
        }

        private void BookBtn_clicked(object sender, EventArgs e)
        {
            string status;
            try
            {
                if (App.MobUser.Role == Helpers.Helpers.ClientRole)
                {
                    // Clients are always booked as themselves, whatever _clientId held before.
                    _clientId = App.MobUser.UserId;
                }


                // Checked first. With no trainer the handler returns without touching _isValid or
                // parsing the times.
                if (string.IsNullOrEmpty(_trainerId))
                {

                    UserDialogs.Instance.Alert("Trainer must be selected first");
                    return;

                }

                status = null;

                // If _calDate is not dd/MM/yyyy, parsing throws FormatException, and the catch
                // below swallows it and marks the booking invalid.
                var startTime = DateTime.ParseExact(_calDate + " " + _startTime.Time.ToString(), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                var endTime = DateTime.ParseExact(_calDate + " " + _endTime.Time.ToString(), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                int compareValue = DateTime.Compare(startTime, endTime);

                _isValid = true;
                if (compareValue >= 0)
                {
                    _isValid = false;
                    UserDialogs.Instance.Alert("Please adjust the time settings");

                }

                // The client alert shows only when the range passed, so at most one alert appears
                // per tap.
                if (string.IsNullOrWhiteSpace(_clientId) && _isValid)
                {
                    _isValid = false;
                    UserDialogs.Instance.Alert("Please select a client");


                }







                if (_isValid)
                {
                    // Start and end go out as dd/MM/yyyy HH:mm:ss strings, and every new booking
                    // carries the SCHEDULED status.
                    var ptSchedule = new PtSchedule
                    {
                        StartDate = startTime.ToString("dd/MM/yyyy HH:mm:ss"),
                        EndDate = endTime.ToString("dd/MM/yyyy HH:mm:ss"),
                        ClientID = _clientId,
                        Status = "SCHEDULED",
                        TrainerID = _trainerId,
                    };

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.ShowLoading("Working on it....");

                    });

                    Task.Run(async () =>

                    {

                        // The local status is written here and read in the continuation, which
                        // runs only after this task has finished.
                        status = await DataController.AddPtSchedule(ptSchedule,_typePt);

                    }).ContinueWith(result2 =>
                    {
                        // ContinueWith runs whether the task succeeded or faulted. If
                        // AddPtSchedule threw, status is still null and the failure branch shows.
                        Device.BeginInvokeOnMainThread(async () =>
                        {

                            UserDialogs.Instance.HideLoading();
                            // Status is matched case-insensitively. "true" means booked; "nopt",
                            // "debt" and "exp" map to specific refusals; anything else, null
                            // included, gives the generic error. Every branch waits one second
                            // after its toast, then pops to the root page.
                            if (status?.ToLower() == "true")
                            {

                                UserDialogs.Instance.ShowSuccess("Done", 3000);

                                await Task.Delay(TimeSpan.FromSeconds(1));

                                await Application.Current.MainPage.Navigation.PopToRootAsync();
                            }
                            else if (status?.ToLower() == "nopt")
                            {

                                UserDialogs.Instance.ShowError("No remaining pt in your balance", 3000);

                                await Task.Delay(TimeSpan.FromSeconds(1));

                                await Application.Current.MainPage.Navigation.PopToRootAsync();
                            }



                            else if (status?.ToLower() == "debt")
                            {

                                UserDialogs.Instance.ShowError("You cannot book a pt session. A pending payment needs to be settle", 3000);

                                await Task.Delay(TimeSpan.FromSeconds(1));

                                await Application.Current.MainPage.Navigation.PopToRootAsync();
                            }

                            else if (status?.ToLower() == "exp")
                            {

                                UserDialogs.Instance.ShowError("You cannot book a session because your membership is expired", 3000);

                                await Task.Delay(TimeSpan.FromSeconds(1));

                                await Application.Current.MainPage.Navigation.PopToRootAsync();
                            }

                            else
                            {
                                UserDialogs.Instance.ShowError("Could not Complete Action", 3000);

                                await Task.Delay(TimeSpan.FromSeconds(1));

                                await Application.Current.MainPage.Navigation.PopToRootAsync();
                            }

                        });
                    });




                }
            }
            catch (Exception)
            {
                _isValid = false;

            }






        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {



            // The text is read once and captured, so the filter below uses the value from the
            // moment of this change.
            var keyWord = _searchBar.Text ?? "";



            Device.BeginInvokeOnMainThread(() =>
            {

                // A search text cleared to null is read as empty.
                if (keyWord.Trim().Length != 0)
                {
                    // Case-insensitive substring match on trimmed text: a query of " AN " keeps
                    // any name containing "an" in any case and at any position.
                    _filteredLstClient = _lstClient.Where(c => c.FullName.ToLower().Trim().Contains(keyWord.ToLower().Trim())).ToList();

                    _clientList.IsVisible = true;
                    _noRes.IsVisible = false;

                    // No matches hides the list and shows No Clients Available instead.
                    if (_filteredLstClient.Count == 0)
                    {
                        _clientList.IsVisible = false;

                        _noRes.IsVisible = true;
                    }

                    _clientList.ItemsSource = _filteredLstClient;





                }
                else
                {
                    // A blank query restores the full list and its visibility, which an earlier
                    // search with no matches may have hidden.
                    _clientList.ItemsSource = _lstClient;
                    _clientList.IsVisible = _lstClient.Count != 0;
                    _noRes.IsVisible = _lstClient.Count == 0;

                }



            });




        }
        private void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;                //ignore tap
            }

            var client = (Client2)e.SelectedItem;

            // Only the ClientID is kept, so a later search that filters this row out still leaves
            // it chosen for booking.
            _clientId = client.ClientID;
            _selectClient.BackgroundColor = StyleResource.GalneTecGreenColor;
        }
        private void LoadClientList()
        {



            try
            {
                // A null source means no successful non-empty load has happened yet. Once a load
                // or a search has set a source, this method does nothing.
                if (_clientList.ItemsSource == null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.ShowLoading("Getting Clients...");


                    });



                    Task.Run(async () =>
                    {

                        // The result replaces _lstClient, which the search filter reads. A null
                        // result is handled below like a failure.
                        _lstClient = await DataController.GetClients();

                    }).ContinueWith(result =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                            {
                                // A faulted task or a null result shows the no-connection message
                                // and leaves the list as it was.
                                if (result.IsFaulted || _lstClient == null)
                                {
                                    Helpers.Helpers.ShowNoConnection();
                                    return;
                                }
                                if (_lstClient.Count != 0)
                                {
                                    _clientList.ItemsSource = _lstClient;
                                    _noRes.IsVisible = false;
                                    _clientList.IsVisible = true;

                                }

                                else
                                {
                                    _clientList.IsVisible = false;
                                    _noRes.IsVisible = true;

                                }
                                UserDialogs.Instance.HideLoading();


                            });
                    });

                }

            }
            catch (Exception)
            {
            }






        }

        private void LoadTrainersList()
        {
            // The spinner is hidden in the continuation once the result has been applied to the
            // list.
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.ShowLoading("Checking Available Trainers...");

            });

            Task.Run(async () =>


            {
                // The range is parsed again from the pickers rather than taken from the caller,
                // then formatted in the same pattern, so the service gets day and month
                // zero-padded, for example a start of 17:00:00.
                var dateTime = DateTime.ParseExact(_calDate + " " + _startTime.Time.ToString(), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                var endTime = DateTime.ParseExact(_calDate + " " + _endTime.Time.ToString(), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                string startTime = dateTime.ToString("dd/MM/yyyy HH:mm:ss");

                string endTimeString = endTime.ToString("dd/MM/yyyy HH:mm:ss");
                // This replaces _lstTrainers, which becomes the source whose rows
                // TrainerListOnItemSelected reads.
                _lstTrainers = await DataController.GetAvailableTrainers(startTime, endTimeString);
            }).ContinueWith(result =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (result.IsFaulted || _lstTrainers == null)
                    {
                        Helpers.Helpers.ShowNoConnection();
                        return;
                    }
                    // An empty result hides the list and shows No Trainer Available, so no trainer
                    // can be picked for that range.
                    if (_lstTrainers.Count != 0)
                    {
                        _trainerList.ItemsSource = _lstTrainers;
                        _noResTrainer.IsVisible = false;
                        _trainerList.IsVisible = true;
                    }
                    else
                    {
                        _trainerList.IsVisible = false;
                        _noResTrainer.IsVisible = true;
                    }

                    UserDialogs.Instance.HideLoading();
                });
            });
        }
    }




}
