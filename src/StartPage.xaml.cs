/*
 * Login screen: it collects a username and password and checks them with
 * DataController.AuthenticateUser off the UI thread. On success it replaces the app's main page
 * with a NavigationPage around a role-specific StartMenu. The click handler rejects empty fields
 * first, shows a loading dialog, runs the lookup in a background task and posts every UI update
 * back to the main thread. The authenticated user is then stored in App.MobUser.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZensaLin
{

    /// <summary>
    /// Preserve(AllMembers) keeps the linker from stripping this page's members in linked builds.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class StartPage : ContentPage
    {
        private readonly Entry _username;
        private readonly Entry _password;
        private readonly Button _logInBtn;
        readonly Image _banner;
        public string res;
        private readonly BoxView _boxView;
        readonly Label _footerTxt;

        public StartPage()
        {
            // Both fields use MyEntry with the same grey background, height and 45-unit side
            // margins, so they line up under each other.
            _username = new MyEntry
            {
                BackgroundColor = Color.FromHex("eeeeee"),
                Placeholder = "Username",
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 45,
                Margin = new Thickness(45, 0, 45, 10)
            };
            _password = new MyEntry
            {
                BackgroundColor = Color.FromHex("eeeeee"),
                Placeholder = "Password",
                IsPassword = true,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 45,
                Margin = new Thickness(45, 0, 45, 10)
            };
            _footerTxt = new Label
            {
                Text = "Powered by ELVIBEX",
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = StyleResource.GalneTecBlackColor
            };
            _logInBtn = new MainGalnetecButton("Login", true);

            _banner = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "logo175.png",
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(45, 50, 20, 70)
            };

            _boxView = new BoxView
            {
                Color = StyleResource.GalneTecGreenColor,
                VerticalOptions = LayoutOptions.Fill,
                MinimumHeightRequest = 1,
                HeightRequest = 1,
                Margin = new Thickness(20, 70, 20, 10)
            };
            // Both fields start empty, so the empty check in LogInBtn_Clicked catches an untouched
            // form.
            _password.Text = "";
            _username.Text = "";


            _password.Placeholder = "Password";
            _username.Placeholder = "Username";
            _logInBtn.Clicked += LogInBtn_Clicked;
            Title = "Login";
            // On iOS the banner drops its side margins and uses smaller top and bottom gaps.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _banner.Margin = new Thickness(0, 30, 0, 20);
            }
            // Children stack top to bottom: banner, username, password, Login button, green rule,
            // then footer.
            Content = new StackLayout
            {
                BackgroundColor = Color.FromHex("#eeeeee"),
                Padding = new Thickness(10, 10, 10, 10),
                Children = { _banner, _username, _password, _logInBtn, _boxView, _footerTxt }
            };
        }

        private void LogInBtn_Clicked(object sender, System.EventArgs e)
        {
            // Starts as an empty MobUser that the background task overwrites. If AuthenticateUser
            // throws, the continuation sees this same instance instead.
            var mobUser = new Models.MobUser();
            try
            {
                // If either field is null or empty, the method stops here with an alert and no
                // authentication request is made.
                if (string.IsNullOrEmpty(_username.Text) || string.IsNullOrEmpty(_password.Text))
                {
                    UserDialogs.Instance.Alert(Helpers.Helpers.LoginValidation, Helpers.Helpers.NoConStringTitle);
                }
                else
                {
                    // The loading dialog is posted to the main thread; the continuation hides it
                    // on both outcomes.
                    Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading("Verifying..."); });

                    //Look up for user for the username and password
                    Task.Run(async () => { mobUser = await DataController.AuthenticateUser(_username.Text, _password.Text); })
                        .ContinueWith(result =>
                        {
                            // ContinueWith runs once the awaited lookup has finished, whether or
                            // not it succeeded, so mobUser has its final value here; UI work is
                            // posted back to the main thread.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                UserDialogs.Instance.HideLoading();
                                // A null result or IsAuthenticated false counts as wrong
                                // credentials, and the login page stays up for another try.
                                if (mobUser == null || !mobUser.IsAuthenticated)
                                {
                                    UserDialogs.Instance.ShowError("Wrong Credentials...");
                                }
                                else
                                {
                                    UserDialogs.Instance.ShowSuccess("Verified");
                                    // The role string picks the StartMenu variant; the
                                    // NavigationPage gives that menu a stack to push Logout and
                                    // other pages onto.
                                    var mainMenu = new NavigationPage(new StartMenu(mobUser.Role))
                                    {
                                        BarBackgroundColor = StyleResource.GalneTecGreenColor,
                                        BarTextColor = StyleResource.GalneTecBlackColor,
                                    };

                                    // Replacing MainPage discards the current navigation stack,
                                    // including this login page.
                                    Application.Current.MainPage = mainMenu;

                                    // StartMenu is built from the role string alone, so setting
                                    // App.MobUser after the page switch does not affect how the
                                    // menu is built.
                                    App.MobUser = mobUser;
                                }
                            });
                        });
                }
            }
            catch (Exception)
            {
            }

        }

    }
}
