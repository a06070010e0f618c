/*
 * Shows a calendar page that loads all appointments in the background and then lets a tapped day
 * open class details. FillCalendar runs from the constructor. When its fetch succeeds, it gives
 * the appointments to the calendar and sets AllowDayClick, which gates the selection handler. The
 * handler counts the appointments in lstAppointments that fall on the chosen date. None shows an
 * alert; one fetches that day's events and pushes a detail page for the first of them; more than
 * one fetches them and pushes a ListClasses page. The static fields are shared by every instance
 * of this page.
 */
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using ZensaLin.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Common;

namespace ZensaLin.Client
{
    [Preserve(AllMembers = true)]
    class ClassSchedule : ContentPage
    {
        /// <summary>
        /// Stays false until FillCalendar's fetch succeeds, so taps made before then only clear the
        /// selection.
        /// </summary>
        public bool AllowDayClick;
        public static List<Appointment> lstAppointments = new List<Appointment>();
        /// <summary>
        /// Static, so it holds the calendar of the most recently constructed page, and
        /// FillCalendar's callback fills that one.
        /// </summary>
        public static RadCalendar calendar;
        /// <summary>
        /// Holds the events from the last day fetch made by the handler.
        /// </summary>
        public static List<SqlAppointment> lstEventsDay;
        public ClassSchedule()
        {
            Title = "Class Details";
            // With SelectedDate null, no day starts out selected.
            calendar = new CustomCalendar
            {
                HeightRequest = StyleResource.CalendarHeightRequest,
                SelectedDate = null,
                GridLinesColor = StyleResource.GalneTecBlackColor,
                GridLinesWidth = 1,
                GridLinesDisplayMode = DisplayMode.HorizontalAndVertical,
                BackgroundColor = Color.Transparent,

            };

            calendar.SelectionChanged += Calendar_ItemSelected;
            FillCalendar();
            // This later title replaces "Class Details" before the page is shown.
            Title = "Class Schedule";
            BackgroundColor = Color.FromHex("#eeeeee");

            StackLayout stack = new StackLayout
            {
                BackgroundColor = Color.FromHex("#eeeeee"),
                Padding = new Thickness(10, 10, 10, 10),
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { calendar }
            };
            Content = stack;
        }
        //========================================================
        //calendar event
        //========================================================
        async void Calendar_ItemSelected(object sender, ValueChangedEventArgs<object> e)
        {
            try
            {
                if (AllowDayClick)
                {
                    // A null new value, as when the selection is cleared below, fails this
                    // pattern, so nothing is looked up.
                    if (e.NewValue is DateTime selectedDate)
                    {
                        // Only the date parts are compared, so the time of day is ignored: an
                        // appointment starting at 09:30 matches its whole day.
                        var eventOnDay = lstAppointments.FindAll(c => c.StartDate.Date == selectedDate.Date);
                        if (eventOnDay.Count == 0)
                        {
                            UserDialogs.Instance.Alert("No events for this day.");
                        }

                        if (eventOnDay.Count == 1)
                        {
                            Device.BeginInvokeOnMainThread
                             (
                                 () =>
                                 {
                                     UserDialogs.Instance.ShowLoading("Getting Class Details...", MaskType.Black);
                                 }
                             );

                            // The fetch runs on the thread pool. The continuation runs whether or
                            // not that fetch faulted, and it moves the UI work back to the main
                            // thread.
                            await Task.Run(async () =>
                            {
                                // No culture is given here, so the "/" in the format becomes the
                                // current culture's date separator, unlike the en-US text used in
                                // the multi-class branch.
                                lstEventsDay = await DataController.GetAllDayEvents(selectedDate.ToString("dd/MM/yyyy"));
                            }).ContinueWith((result) =>
                            {
                                Device.BeginInvokeOnMainThread
                                     (
                                         async () =>
                                         {
                                             if (result.IsFaulted || lstEventsDay == null)
                                             {
                                                 Helpers.Helpers.ShowNoConnection();
                                                 return;
                                             }
                                             // An empty result pushes no page, and the loading
                                             // overlay is simply hidden.
                                             if (lstEventsDay.Count != 0)
                                             {
                                                 await Navigation.PushAsync(new PhoenixPeaksPage(lstEventsDay.First()));
                                             }
                                             UserDialogs.Instance.HideLoading();
                                         }
                                     );
                            });

                        }

                        if (eventOnDay.Count > 1)
                        {

                            // With en-US the "/" stays literal: the 5th of March gives "05/03/"
                            // followed by the four-digit year.
                            var culture = new CultureInfo("en-US");
                            string dayTxt = selectedDate.ToString("dd/MM/yyyy", culture);

                            // This branch shows no loading overlay. Any exception from the fetch
                            // or from building the page lands in the catch below.
                            lstEventsDay = await DataController.GetAllDayEvents(dayTxt);

                            var eventsByDay = new ListClasses(lstEventsDay, dayTxt);
                            await Navigation.PushAsync(eventsByDay);
                        }
                    }
                }
                // The selection is cleared after every tap, even when taps are not yet allowed, so
                // the same day can be tapped again.
                if (sender is RadCalendar radCalendar)
                    radCalendar.SelectedDate = null;
            }
            catch (Exception)
            {
                // This only catches exceptions on the handler's own awaited path. Code posted to
                // the main thread in the continuation is not covered.
                UserDialogs.Instance.Alert("An error has occurred, please try again later");
            }
        }
        //========================================================
        //Calendar
        //========================================================
        void FillCalendar()
        {
            try
            {
                Device.BeginInvokeOnMainThread
                    (
                        () =>
                        {
                            UserDialogs.Instance.ShowLoading("Getting Ready...", MaskType.Black);
                        }
                    );
                // Not awaited, so the constructor returns at once and the page shows while
                // loading. The surrounding try only covers scheduling the task.
                Task.Run(async () =>
                {
                    lstAppointments = await DataController.GetCalendarEvents();

                }).ContinueWith((result) =>

                {
                    Device.BeginInvokeOnMainThread
                    (
                        () =>
                        {
                            if (result.IsFaulted || lstAppointments == null)
                            {
                                Helpers.Helpers.ShowNoConnection();
                                return;
                            }
                            // Sets the appointments on the static calendar, then enables day taps.
                            calendar.AppointmentsSource = lstAppointments;
                            AllowDayClick = true;
                            UserDialogs.Instance.HideLoading();
                        }
                    );
                });

            }
            catch (Exception)
            {
            }
        }
    }
}
