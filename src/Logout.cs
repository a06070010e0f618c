/*
 * Shows a logout page that asks the user to confirm as soon as it is built, then replaces the
 * app's main page with a new StartMenu inside a NavigationPage. If the user confirms, it waits one
 * second under a loading dialog and calls DataController.PerformLogout. After a successful logout,
 * or after any exception, it writes an empty string to Auth.txt and replaces App.MobUser with a
 * new MobUser. After a false result it shows an error and leaves both unchanged.
 */
using System;
using ZensaLin.Helpers;
using ZensaLin.Models;
using Xamarin.Forms;
using Plugin.FirebasePushNotification;
using System.Threading.Tasks;
using ZensaLin.Controllers;
using Acr.UserDialogs;

namespace ZensaLin
{
    public class Logout : ContentPage
    {
        public Logout()
        {
            Title = "Logout";
            
            // Build the page.
            var stackLayout = new StackLayout
            {
                BackgroundColor = Color.FromHex("fefefe"),
                Padding = new Thickness(10, 10, 10, 10),
            };
            
            Content = stackLayout;
            
            // Queued on the main thread so the dialog flow starts after the constructor returns.
            // Dialogs and MainPage changes belong on that thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Confirm
                ConfirmConfig confirmConfig = new ConfirmConfig
                {
                    OkText = "Yes",
                    CancelText = "Cancel",
                    Message = "Are you sure you want to logout?",
                    Title = "Logout",
                };
                    
                if (await UserDialogs.Instance.ConfirmAsync(confirmConfig))
                {
                    try
                    {
                        // Declared outside the using block so the result outlives the loading
                        // dialog, which closes when the block ends and before any toast appears.
                        bool res;
                        // Display
                        using (UserDialogs.Instance.Loading("Logging You Out"))
                        {
                            await Task.Delay(TimeSpan.FromSeconds(1));
                            res = await DataController.PerformLogout();
                        }
                        
                        // A false result still sends the user to the start menu, but Auth.txt and
                        // App.MobUser keep their current contents.
                        if (res == false)
                        {
                            UserDialogs.Instance.ShowError("Something went wrong, please try again later", 4000);
                            var nav = new NavigationPage(new StartMenu())
                            {
                                BarBackgroundColor = StyleResource.GalneTecGreenColor,
                                BarTextColor = StyleResource.GalneTecBlackColor
                            };
                            Application.Current.MainPage = nav;
                        }
                        else
                        {
                            UserDialogs.Instance.ShowSuccess("Done", 1000);
                            await Task.Delay(TimeSpan.FromSeconds(1));
                            
                            // Emptying Auth.txt and replacing App.MobUser clears both the saved
                            // text and the in-memory user.
                            await DependencyService.Get<ISaveAndLoad>().SaveTextAsync("Auth.txt", "");
                            App.MobUser = new MobUser();
                            
                            var nav = new NavigationPage(new StartMenu())
                            {
                                BarBackgroundColor = StyleResource.GalneTecGreenColor,
                                BarTextColor = StyleResource.GalneTecBlackColor
                            };
                            Application.Current.MainPage = nav;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the dialog, delay or PerformLogout lands here and
                        // still clears Auth.txt and App.MobUser, without showing a message.
                        await DependencyService.Get<ISaveAndLoad>().SaveTextAsync("Auth.txt", "");
                        var nav = new NavigationPage(new StartMenu())
                        {
                            BarBackgroundColor = StyleResource.GalneTecGreenColor,
                            BarTextColor = StyleResource.GalneTecBlackColor
                        };
                        Application.Current.MainPage = nav;
                        
                        App.MobUser = new MobUser();
                    }
                }
                else
                {
                    // On cancel, StartMenu is built with the current user's Role rather than with
                    // the parameterless constructor used after a logout.
                    var nav = new NavigationPage(new StartMenu(App.MobUser.Role))
                    {
                        BarBackgroundColor = StyleResource.GalneTecGreenColor,
                        BarTextColor = StyleResource.GalneTecBlackColor
                    };
                    Application.Current.MainPage = nav;
                }
            });
        }
    }
}
