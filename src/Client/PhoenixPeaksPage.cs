/*
 * Builds a detail screen for one class appointment where the signed-in user can book it, pick a
 * seat, or cancel an existing booking. The constructor reads a SqlAppointment and lays out a
 * header with the class and trainer images, a details frame, a places label and two buttons. It
 * also decides which buttons are visible and which handler each click runs. Seat bookings go
 * through an action sheet that passes the chosen number to BookBtnFunction, while plain bookings
 * call it with the default position. Booking and cancelling both call DataController on a
 * background task, then on the main thread either replace the app's main page on success or show
 * an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using ZensaLin.Helpers;
using ZensaLin.Controllers;
using ZensaLin.Models;

namespace ZensaLin.Client
{
    public class PhoenixPeaksPage : ContentPage
    {
        /// <summary>
        /// Only the appointment's id is kept after construction; booking and cancelling send it to
        /// DataController as a string.
        /// </summary>
        private readonly int _sqlAppointmentId;
        /// <summary>
        /// Captured once when the page is built, so the started-already check below uses
        /// construction time, while the day-window check reads the clock again.
        /// </summary>
        DateTime now = DateTime.Now;
        /// <summary>
        /// Static, so every instance of this page shares it; the constructor resets it to true and
        /// clears it when no role is set or the class is full, and BookBtnFunction sends no request
        /// while it is false.
        /// </summary>
        static bool availability;
        /// <summary>
        /// Static seat list, set only when the appointment uses seat booking and a role is present,
        /// and read when the seat action sheet opens.
        /// </summary>
        static List<int> availablePosition;

        public PhoenixPeaksPage(SqlAppointment sqlApp)
        {
            _sqlAppointmentId = sqlApp.SqlAppointmentId;

            var absBox = new AbsoluteLayout {HeightRequest = 250, BackgroundColor = Color.Black};

            // Reset here because the static value may still hold the outcome for a previously
            // built page.
            availability = true;

            var bookButton = new MainGalnetecButton("Book Now", true);

            var cancelBtn = new MainGalnetecButton("Cancel", true) { IsVisible = false };

            var userRole = App.MobUser.Role;

            // An empty or null role counts as not logged in: the button text changes and its click
            // opens the start page, and none of the booking handlers below are attached.
            if (string.IsNullOrEmpty(userRole))
            {
                availability = false;
                bookButton.Text = "Please Login First";
                bookButton.Clicked += async (sender, args) =>
                {
                    await Navigation.PushAsync(new StartPage());
                };
            }

            var label = new Label
            {
                Text = sqlApp.Subject,
                FontSize = 22,
                FontFamily = "AvenirNext-DemiBold",
                TextColor = Color.White,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = 210
            };

            var stadLabel = new Label()
            {
                Text = sqlApp.Stad,
                TextColor = Color.FromHex("#ddd"),
                FontFamily = "AvenirNextCondensed-Medium"
            };


            var boxView = new BoxView {  Color = Color.Black.MultiplyAlpha(0.7)};

            var availableLabel = new Label { TextColor = Color.White, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = 26, HorizontalTextAlignment = TextAlignment.Center };


            // A capacity of 0 means no limit is recorded, so the class is never treated as full;
            // with a nonzero capacity, full means the attendee count equals it exactly.
            if (sqlApp.ClassCapacity != 0 && sqlApp.ClassAttendeesNumber == sqlApp.ClassCapacity)
            {
                availability = false;
                availableLabel.Text = "No Available Places";
            }
            else
            {
                if(sqlApp.ClassCapacity ==0)
                {
                    availableLabel.Text = "Available Places\nN/A";
                }
                else
                {
                    // Shows attendees over capacity, e.g. 12 attendees in a class of 20 gives
                    // "Available Places" then "12/20".
                    availableLabel.Text = "Available Places\n" + sqlApp.ClassAttendeesNumber + "/" + sqlApp.ClassCapacity;
                }
                
            }

            var frame = new Frame { Padding = new Thickness(20, 5), HasShadow = false, BackgroundColor = Color.Transparent };
            frame.Content = new Label
            {
                FontSize = 14,
                TextColor = Color.FromHex("#ddd"),
                Text = "Start Date: " + sqlApp.Start.ToString("dd/MM/yyyy HH:mm") + "\nEnd Date: " + sqlApp.End.ToString("dd/MM/yyyy HH:mm") +
                "\n" + "\nTrainer Name: " + sqlApp.EmployeeName + "\n" + "\n" + sqlApp.Gender + "\n"
            };

            var image = new Image { HeightRequest = 100, WidthRequest = 100 };

            if (sqlApp.TrainerImage != null)
            {
                // The factory lambda makes a fresh MemoryStream over the byte array each time the
                // image source is read.
                image.Source = ImageSource.FromStream(() => new MemoryStream(sqlApp.TrainerImage));
            }


            var imageClass = new Image { Aspect = Aspect.AspectFill };

            if (sqlApp.ClassImage != null)
            {
                imageClass.Source = ImageSource.FromStream(() => new MemoryStream(sqlApp.ClassImage));
            }
            else
            {
                // The fallback is a new Image built from a file, so it does not get the AspectFill
                // setting given to the instance above.
                imageClass = new Image {  Source = ImageSource.FromFile("O7MF4F0.png") };
            }

            // Seat-based classes open a seat picker first; other classes book straight away with
            // the default position.
            if(sqlApp.IsPlaceBook && !string.IsNullOrEmpty(userRole))
            {
                bookButton.Clicked += OnActionSheetSimpleClicked;
                availablePosition = sqlApp.RemainingPlaces;
            }
            else if (!string.IsNullOrEmpty(userRole))
            {
                bookButton.Clicked += BookBtn_Clicked;
            }

            AbsoluteLayout.SetLayoutFlags(boxView, AbsoluteLayoutFlags.All);
            // With all flags proportional, the dark overlay spans the full width and the bottom 30
            // percent of the header, as a backdrop for the labels.
            AbsoluteLayout.SetLayoutBounds(boxView, new Rectangle(0, 1, 1, 0.30));

            AbsoluteLayout.SetLayoutFlags(imageClass, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(imageClass, new Rectangle(0, 0, 1, 1));

            AbsoluteLayout.SetLayoutFlags(label, AbsoluteLayoutFlags.All);
            // Proportional x and y values above 1 push the subject label toward the right and
            // bottom edges of the header.
            AbsoluteLayout.SetLayoutBounds(label, new Rectangle(1.1, 1.2, 0.95, 0.4));

            AbsoluteLayout.SetLayoutFlags(stadLabel, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            // Only the position is proportional here; the size follows the text through AutoSize.
            AbsoluteLayout.SetLayoutBounds(stadLabel, new Rectangle(.1, .95, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));


            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            // The position is proportional but the 100 by 100 size is in device units, matching
            // the trainer image's requested size.
            AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.85, 1, 100, 100));

            // Children are drawn in the order added, so the class image sits at the back and the
            // overlay, labels and trainer image are layered over it.
            absBox.Children.Add(imageClass);
            absBox.Children.Add(boxView);
            absBox.Children.Add(label);
            absBox.Children.Add(stadLabel);
            absBox.Children.Add(image);

            // A class that has already started cannot be booked, so the button and places label
            // are hidden and disabled.
            if (sqlApp.Start < now)
            {
                bookButton.IsVisible = false;
                availableLabel.IsVisible = false;
                bookButton.IsEnabled = false;
                availableLabel.IsEnabled = false;
            }

            // When the user has already booked, the cancel button takes the book button's place;
            // this runs after the start check, so a book button hidden there stays hidden.
            if (sqlApp.IsBookedByUser)
            {
                cancelBtn.IsVisible = true;
                bookButton.IsVisible = false;
                cancelBtn.Clicked += CancelBtn_Clicked;

            }


            // TimeSpan.Days counts whole days and truncates toward zero, so this hides the book
            // and cancel buttons once the start is two or more whole days away or at least one
            // whole day past. For example, a start 1 day 20 hours ahead gives Days 1 and stays
            // shown, while 2 days 1 hour ahead gives Days 2 and hides them.
            TimeSpan ts = sqlApp.Start - DateTime.Now;

            if (ts.Days > 1 || ts.Days < 0)
            {
                bookButton.IsVisible = false;
                availableLabel.IsVisible = false;
                bookButton.IsEnabled = false;
                availableLabel.IsEnabled = false;
                cancelBtn.IsVisible = false;
            }


            Title = "Class Details";

            var sl = new StackLayout { BackgroundColor = Color.FromHex("#333") };
            sl.Children.Add(absBox);
            sl.Children.Add(frame);
            sl.Children.Add(availableLabel);
            sl.Children.Add(bookButton);
            sl.Children.Add(cancelBtn);


            var scroll = new ScrollView { BackgroundColor = Color.FromHex("#333"), Padding  = new Thickness(0,0,0,25) };


            scroll.Content = sl;


            Content = scroll;

        }

        private void CancelBtn_Clicked(object sender, EventArgs e)
        {



            // Shows the confirmation on the main thread; the booking is cancelled only when the
            // user taps Yes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var confirm = new ConfirmConfig()
                {
                    OkText = "Yes",
                    CancelText = "Cancel",
                    Message = "Are you sure you want to cancel?",
                    Title = "Logout"
                };
                var result = await UserDialogs.Instance.ConfirmAsync(confirm);


                if (result)
                {
                    CancelBtnFunction();
                }

            });

        }

        private async void OnActionSheetSimpleClicked(object sender, EventArgs e)
        {
            // Each remaining seat number becomes one button label in the action sheet.
            List<string> stringList = availablePosition.ConvertAll(i => i.ToString());

            // DisplayActionSheet returns the tapped label, the cancel text, or null when
            // dismissed; tapping "7", for example, passes "7" on as the seat position.
            string action = await DisplayActionSheet("Please Choose your seat", "Cancel", null, stringList.ToArray());

            if (action != null)
            {
                if (action.ToLower().Equals("cancel") == false)
                {
                    BookBtnFunction(action);
                }
            }
        }

        public void CancelBtnFunction()
        {
            try
            {
                // Assigned inside the background task and read in the continuation, which runs
                // only after that task finishes.
                BookResult bookResult = null;

                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.Instance.ShowLoading("Cancelling your booking...",
                        MaskType.Clear);
                });

                // The network call runs on the thread pool. ContinueWith runs whether or not the
                // task faulted, so a thrown exception leaves bookResult null and ends in the error
                // branch.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    bookResult = await DataController.CancelBooking(_sqlAppointmentId.ToString());
                }).ContinueWith(result =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (bookResult != null && bookResult.Result)
                        {
                            // On success the whole navigation stack is replaced with a fresh start
                            // menu, so this page and any pages behind it are dropped.
                            var navPage = new NavigationPage(new StartMenu(App.MobUser.Role))
                            {
                                BarBackgroundColor = StyleResource.StatusBarColor,
                                BarTextColor = StyleResource.BarTextColor
                            };
                            Application.Current.MainPage = navPage;
                            UserDialogs.Instance.HideLoading();
                            UserDialogs.Instance.ShowSuccess("Cancel Completed", 2000);
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            // Shows the server's reason when a result came back, otherwise the
                            // shared no-connection message.
                            UserDialogs.Instance.ShowError(bookResult?.Reason ?? Helpers.Helpers.NoConString, 2000);
                        }
                    });
                });

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Position "0" is sent when no seat was picked, as for the plain book button.
        /// </summary>
        public void BookBtnFunction(string position = "0")
        {
            try
            {
                var user = Helpers.Helpers.GetMobUser();
                // Availability is false when no role was set or the class was full at
                // construction; in both cases no booking request is sent.
                if (!availability)
                {
                    UserDialogs.Instance.Alert("Please Login First");
                }
                else if (!user.IsAuthenticated)
                {
                    // An unauthenticated user is sent back to a fresh start menu for their role
                    // instead of booking.
                    var navPage = new NavigationPage(new StartMenu(user.Role))
                    {
                        BarBackgroundColor = StyleResource.StatusBarColor,
                        BarTextColor = StyleResource.BarTextColor
                    };
                    Application.Current.MainPage = navPage;
                }
                else
                {
                    BookResult bookResult = null;


                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.ShowLoading("Booking your class...",
                            MaskType.Clear);
                    });

                    // Follows the same pattern as cancelling: the request runs on the thread pool
                    // and the UI updates are marshalled back to the main thread. A faulted task
                    // falls to the error branch because bookResult stays null.
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        bookResult = await DataController.PerformBooking(_sqlAppointmentId.ToString(), position);

                    }).ContinueWith(result =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (bookResult != null && bookResult.Result)
                            {
                                var navPage = new NavigationPage(new StartMenu(App.MobUser.Role))
                                {
                                    BarBackgroundColor = StyleResource.StatusBarColor,
                                    BarTextColor = StyleResource.BarTextColor
                                };
                                Application.Current.MainPage = navPage;
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.ShowSuccess("Booking Completed", 2000);
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.ShowError(bookResult?.Reason ?? Helpers.Helpers.NoConString, 2000);
                            }
                        });
                    });

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Plain booking with no seat choice.
        /// </summary>
        private void BookBtn_Clicked(object sender, EventArgs e)
        {
            BookBtnFunction();
        }
    }
}
