/*
 * Shows a list of class appointments using ClassRowView rows, and opens a PhoenixPeaksPage for a
 * tapped item. It accepts any ICollection as items. It is given both per-location groups and a
 * whole day's list of SqlAppointment entries.
 */
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using ZensaLin.Models;
using System.Collections;
using Xamarin.Forms;

namespace ZensaLin.Client
{
    class ListClasses : ContentPage
    {
        public Label NoRes;
        public ListView lstClassView;
        private readonly Label _lblFooter;

        public ListClasses(ICollection lstEventsDay, string title)
        {
            NoRes = new Label()
            {
                Text = "No classes available for the moment",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };

            _lblFooter = new Label
            {
                HorizontalOptions = LayoutOptions.Center
            };

            Title = title;

            // HasUnevenRows is set, so RowHeight serves as the base height, and rows can size to
            // their content.
            lstClassView = new ListView
            {
                Header = _lblFooter,
                ItemTemplate = new DataTemplate(typeof(ClassRowView)),
                SeparatorColor = Color.FromHex("#ddd"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Footer = _lblFooter,
                RowHeight = 70,
                HasUnevenRows = true

            };
            // Android gets a smaller base height of 50 instead of 70.
            if (Device.RuntimePlatform == Device.Android)
            {
                lstClassView.RowHeight = 50;
                lstClassView.HasUnevenRows = true;
            }

            lstClassView.ItemsSource = lstEventsDay;

            // The collection must not be null, because Count is read here. An empty collection
            // hides the list.
            if (lstEventsDay.Count == 0)
            {
                NoRes.IsVisible = true;
                lstClassView.IsVisible = false;

            }
            else
            {
                lstClassView.IsVisible = true;
                NoRes.IsVisible = false;
            }

            lstClassView.ItemSelected += listView_ItemSelected;
            // The list itself is the page content.
            Content = lstClassView;
        }

        /// <summary>
        /// Each selected item is cast to SqlAppointment, so every item in the collection must be of
        /// that type.
        /// </summary>
        private async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection after navigation raises this event again with null, and this
            // check ignores that case.
            if (e.SelectedItem != null)
            {
                // After the push returns, the selection is cleared so the same row can be tapped
                // again.
                var page = new PhoenixPeaksPage((SqlAppointment)e.SelectedItem);
                await Navigation.PushAsync(page);
                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
