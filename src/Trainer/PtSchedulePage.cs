/*
 * Shows a calendar that starts at the first day of the current month, fills it with PT
 * appointments from DataController.GetPtEvents, and opens PtListPage for a tapped day.
 * _allowDayClick stays false until the load sets it, so taps before then are ignored. Calendar and
 * LstAppointments are static, so each new instance replaces the shared ones. A "Hi" message sent
 * from a PtSchedulePage shows a loading overlay for one second.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using ZensaLin.Models;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace ZensaLin.Trainer
{
    class PtSchedulePage : ContentPage
    {
        /// <summary>
        /// Gate for day taps; set by the load task and again in its continuation.
        /// </summary>
        private bool _allowDayClick = false;
        public static RadCalendar Calendar;
        public static List<Appointment> LstAppointments = new List<Appointment>();

        public PtSchedulePage()
        {
            var dt = DateTime.Now;

            Calendar = new CustomCalendar { MinDate = new DateTime(dt.Year, dt.Month, 1), HeightRequest = StyleResource.CalendarHeightRequest, SelectedDate = null, GridLinesColor = StyleResource.CalendarGridLines, GridLinesWidth = 1, GridLinesDisplayMode = DisplayMode.Inline };

            Calendar.SelectionChanged += async (s, e) =>
            {


                try
                {

                    if (_allowDayClick)
                    {


                        // The pattern match skips cleared selections, where NewValue is not a
                        // DateTime. The en-US "dd/MM/yyyy" format keeps the string passed to
                        // PtListPage the same on any device culture: the fifth of March gives
                        // "05/03/" followed by the year.
                        if (e.NewValue is DateTime selectedDate)
                        {



                            var culture = new CultureInfo("en-US");

                            var dateStr = selectedDate.ToString("dd/MM/yyyy", culture);
                            var ptListPage = new PtListPage(dateStr);

                            await Navigation.PushAsync(ptListPage);
                            // Clearing the selection lets the same day be tapped again. This
                            // raises SelectionChanged with a null value, which the pattern match
                            // ignores.
                            Calendar.SelectedDate = null;

                        }


                    }
                }
                catch (Exception ex)
                {


                }

                Calendar.SelectedDate = null;
            };



            FillCalendar();





            // The subscription is tied to this instance and the "Hi" message; disposing the
            // loading dialog hides it once the delay ends.
            MessagingCenter.Subscribe<PtSchedulePage>(this, "Hi", (sender) =>
            {


                Device.BeginInvokeOnMainThread(async () =>
                {
                    using (UserDialogs.Instance.Loading("Getting Ready...", null, null, true, null))
                        await Task.Delay(TimeSpan.FromSeconds(1));

                });


            });



            Title = "PT Schedule";
            BackgroundColor = StyleResource.LayoutBackColor;
            Content = new StackLayout
            {
                BackgroundColor = StyleResource.LayoutBackColor,
                Padding = new Thickness(10, 10, 10, 10),
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { Calendar }
            };


        }





        void FillCalendar()
        {

            try
            {
                

                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.Instance.ShowLoading("Getting Ready...", MaskType.Black);
                });



                // Loads appointments off the main thread. The continuation binds them to the
                // calendar, or shows the no-connection message when the task faulted or returned
                // null.
                Task.Run(async () =>
                {
                    LstAppointments = await DataController.GetPtEvents();
                    _allowDayClick = true;

                }).ContinueWith((result) =>
                {



                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (result.IsFaulted || LstAppointments == null)
                        {
                            Helpers.Helpers.ShowNoConnection();
                            return;
                        }

                        Calendar.AppointmentsSource = LstAppointments;



                        _allowDayClick = true;
                        UserDialogs.Instance.HideLoading();



                    });


                });



            }
            catch (Exception)
            {
            }



        }


    }
}
