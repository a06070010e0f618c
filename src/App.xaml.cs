/*
 * Sets up the app at launch: it loads the stored mobile user into a static field, opens a
 * navigation stack whose start menu depends on that user's role, and colors the navigation bar. On
 * iOS only, startup also subscribes to push token refreshes and sends each new token to the data
 * controller.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZensaLin.Models;
using ZensaLin.Helpers;
using Newtonsoft.Json;
using ZensaLin.Controllers;
using Plugin.FirebasePushNotification;
using Plugin.FirebasePushNotification.Abstractions;

namespace ZensaLin
{
    public partial class App : Application
    {
        /// <summary>
        /// Assigned in the constructor before the start menu is built, because that menu is given
        /// this user's Role.
        /// </summary>
        public static MobUser MobUser;

        public App()
        {
            InitializeComponent();
            MobUser = Helpers.Helpers.GetMobUser();
            var mainMenu = new NavigationPage(new StartMenu(MobUser.Role));
            MainPage = mainMenu;

            // These bar colors are set on the NavigationPage itself, so they can only be applied
            // after MainPage has been assigned.
            MainPage.SetValue(NavigationPage.BarBackgroundColorProperty, StyleResource.GalneTecGreenColor);
            MainPage.SetValue(NavigationPage.BarTextColorProperty, StyleResource.GalneTecBlackColor);
        }

        protected override void OnStart()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                CrossFirebasePushNotification.Current.OnTokenRefresh += async (s, p) =>
                {
                    // Sends the platform name with the token.
                    await DataController.SendRegistrationToken(p.Token, Device.RuntimePlatform);
                };
            }
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
