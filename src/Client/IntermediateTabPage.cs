/*
 * Builds a tabbed page of one day's classes, with one tab per location. The constructor starts
 * GetAllDayEvents, which fetches the events in the background. Then, on the main thread, it groups
 * them by IdLocation in ascending order and adds a ListClasses tab for each group, titled with the
 * group's location name. Finally it selects the tab that matches the user's default location.
 */
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using ZensaLin.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace ZensaLin.Client
{
    public class IntermediateTabPage : TabbedPage
    {
        /// <summary>
        /// Replaced by the fetch result. A null result stops the callback before any tab is added.
        /// </summary>
        public List<SqlAppointment> lstEventsDay = new List<SqlAppointment>();
        public IntermediateTabPage(string date)
        {
            Title = "Classes for " + date;
            BarBackgroundColor = StyleResource.TabbarColor;
            // Not awaited, so the page is created with no tabs, and they appear once the fetch
            // completes.
            GetAllDayEvents(date);
        }

        void GetAllDayEvents(string date)
        {
            try
            {
                Device.BeginInvokeOnMainThread
                (
                    () =>
                    {
                        UserDialogs.Instance.ShowLoading("Getting Classes ...", MaskType.Black);
                    }
                );

                Task.Run(async () =>
                {
                    lstEventsDay = await DataController.GetAllDayEvents(date);

                }).ContinueWith((result) =>
                {
                    Device.BeginInvokeOnMainThread
                    (
                        () =>
                        {
                            if (result.IsFaulted || lstEventsDay == null)
                            {
                                Helpers.Helpers.ShowNoConnection();
                                return;
                            }
                            // Read before the count check, so it is looked up even for an empty
                            // day.
                            var defaultLocation = Helpers.Helpers.GetMobUser().DefaultLocation;
                            // An empty day adds no tabs; it only hides the loading overlay.
                            if (lstEventsDay.Count > 0)
                            {

                                // Events with IdLocation 3, 1, 3 give two groups, ordered 1 then
                                // 3, and group 3 keeps its two events in their fetched order.
                                var entityGroup = (from p in lstEventsDay group p by p.IdLocation into g select new { IdLocation = g.Key, ListClasses = g.ToList() }).OrderBy(p => p.IdLocation);

                                foreach (var gp in entityGroup)
                                {

                                    // The tab title is the Location of the group's first event.
                                    var name = gp?.ListClasses?.FirstOrDefault()?.Location;
                                    Children.Add(new ListClasses(gp.ListClasses, name));

                                }

                                // Matches a tab by its title, the location name, against the name of
                                // the user's default location id; when none matches, the current tab stays.
                                var page = Children.ToList().FirstOrDefault(cd => cd.Title == lstEventsDay.FirstOrDefault(p => p.IdLocation == defaultLocation)?.Location);
                                // current page is a property of this class (a tabbedpage) which holds the value of the current active page.
                                CurrentPage = page ?? CurrentPage;

                            }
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
