/*
 * Builds the home screen: a logo above a three-column grid of IconButtonStackLayout buttons, each
 * given a label, an image and a page type. Both constructors first create the grid's rows and
 * columns with BuildGridStructure, then place Class Schedule with BuildDefaultMenu. Later builders
 * fill the remaining cells by column and row index, so this order matters. The parameterless
 * constructor shows a public Login and About us menu. The role constructor picks the admin, client
 * or trainer builder by role, adds green divider bars and, for a non-empty role, a logout button
 * that pushes the Logout page.
 */
using System;
using ZensaLin.Admin;
using ZensaLin.Client;
using ZensaLin.Helpers;
using ZensaLin.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galnetec.Client;


namespace ZensaLin
{
    public class StartMenu : ContentPage
    {
        /// <summary>
        /// One shared grid that every Build method writes into: menu buttons go in rows 1, 3 and 5,
        /// and divider bars in rows 0, 2 and 4.
        /// </summary>
        private readonly Grid _grid;
        readonly Image _logo;
        private readonly BoxView _boxView;
        /// <summary>
        /// Static, so the iOS value written in BuildGridStructure is shared by every StartMenu
        /// instance.
        /// </summary>
        private static int _textGridHeight = 40;

        /// <summary>
        /// Defines six rows and three equal columns. Rows 0, 2 and 4 are 1-unit absolute rows for
        /// the dividers. Row 1 sizes to its buttons, since the 4 is ignored for Auto. Rows 3 and 5
        /// are each 4*, so they split the leftover height evenly.
        /// </summary>
        private void BuildGridStructure()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                _textGridHeight = 20;
            }

            _grid.RowDefinitions.Add(
                            new RowDefinition
                            {
                                Height = new GridLength(1, GridUnitType.Absolute)
                            });
            _grid.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(4, GridUnitType.Auto)
                });
            _grid.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Absolute)
                });

            _grid.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(4, GridUnitType.Star)
                });
            _grid.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Absolute)
                });
            _grid.RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(4, GridUnitType.Star)
                });

            // Three 1* columns give each icon a third of the width; the menu builders address them
            // as columns 0 to 2.
            _grid.ColumnDefinitions.Add(
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
            _grid.ColumnDefinitions.Add(
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
            _grid.ColumnDefinitions.Add(
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
            //Control grid spacing
            _grid.RowSpacing = 15;
            if (Device.RuntimePlatform == Device.iOS)
            {
                _grid.RowSpacing = 15;
            }
        }

        /// <summary>
        /// Used by every menu: Class Schedule always takes column 0 of row 1, so no role builder
        /// places anything at (0,1).
        /// </summary>
        private void BuildDefaultMenu()
        {
            var classScheduleIcon = new IconButtonStackLayout("Class Schedule", "ClassSchedule.png", typeof(ClassSchedule));
            // Children.Add takes the column first and then the row, so this is column 0, row 1.
            _grid.Children.Add(classScheduleIcon, 0, 1);
        }

        /// <summary>
        /// Full build menu of Default menu, login, About Us.
        /// </summary>
        public StartMenu()
        {

            // Public-menu constructor: it adds no dividers, logout button or scroll view, only the
            // logo over a single row of three buttons.
            _grid = new Grid();
            _logo = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "logo175.png",
            };
            _logo.Margin = new Thickness(20, 10, 0, 30);
            _boxView = new BoxView
            {
                Color = StyleResource.GalneTecGreenColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 1
            };
            // Hides the navigation bar when this page is hosted inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.FromHex("#fff");

            // Rows and columns must exist before any child is placed by index.
            BuildGridStructure();

            BuildDefaultMenu();

            var loginIcon = new IconButtonStackLayout("Login", "login.png", typeof(StartPage));
            // Login and About us take columns 2 and 1 of row 1, beside Class Schedule in column 0.
            _grid.Children.Add(loginIcon, 2, 1);

            var aboutUs = new IconButtonStackLayout("About us", "aboutus.png", typeof(AboutUs));
            _grid.Children.Add(aboutUs, 1, 1);

            var stackLayout = new StackLayout
            {
                Padding = new Thickness(10, 30, 10, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,

            };
            stackLayout.Children.Add(_logo);
            stackLayout.Children.Add(_grid);


            Content = stackLayout;
        }

        /// <summary>
        /// Admin and sales-exec menu: Pt Schedules and Clients complete row 1 and three more
        /// buttons fill row 3, leaving row 5 empty.
        /// </summary>
        private void BuildAdminMenu()
        {
            var clientList = new IconButtonStackLayout("Clients", "MembershipInfo.png", typeof(ClientsList));
            _grid.Children.Add(clientList, 2, 1);
            var pTschedule = new IconButtonStackLayout("Pt Schedules", "PersonalTrainingSchedule.png", typeof(Trainer.PtSchedulePage));
            _grid.Children.Add(pTschedule, 1, 1);
            var notificationIcon = new IconButtonStackLayout("Notifications", "Notifications.png", typeof(Client.Notifications));
            _grid.Children.Add(notificationIcon, 0, 3);
            var aboutUs = new IconButtonStackLayout("About us", "aboutus.png", typeof(AboutUs));
            _grid.Children.Add(aboutUs, 1, 3);
            var facilityAccess = new IconButtonStackLayout("FACILITY ACCESS", "qrcode.png", typeof(QrCodePage));
            _grid.Children.Add(facilityAccess, 2, 3);

        }

        /// <summary>
        /// Menu after Login
        /// </summary>
        private void BuildClientMenu()
        {
            // The client menu is the fullest: two buttons complete row 1 and rows 3 and 5 get
            // three each, so with Class Schedule all nine cells are used.
            var pTschedule = new IconButtonStackLayout("Pt Schedules", "PersonalTrainingSchedule.png", typeof(Trainer.PtSchedulePage));
            _grid.Children.Add(pTschedule, 1, 1);
            var notificationIcon = new IconButtonStackLayout("Notifications", "Notifications.png", typeof(Client.Notifications));
            _grid.Children.Add(notificationIcon, 2, 1);
            var fitnessProgram = new IconButtonStackLayout("Fitness Program", "FitnessProgram.png", typeof(WebViewPageCs));
            _grid.Children.Add(fitnessProgram, 0, 3);
            var membershipInfo = new IconButtonStackLayout("Membership Info", "MembershipInfo.png", typeof(Membership));
            _grid.Children.Add(membershipInfo, 1, 3);
            var aboutUs = new IconButtonStackLayout("About us", "aboutus.png", typeof(AboutUs));
            _grid.Children.Add(aboutUs, 2, 3);
            var feedback = new IconButtonStackLayout("Feedback", "feedback.png", typeof(FeedBack));
            _grid.Children.Add(feedback, 0, 5);
            var facilityAccess = new IconButtonStackLayout("FACILITY ACCESS", "qrcode.png", typeof(QrCodePage));
            _grid.Children.Add(facilityAccess, 1, 5);
            var loyaltyPoints = new IconButtonStackLayout("Loyalty Points", "gift.png", typeof(LoyaltyPoints));
            _grid.Children.Add(loyaltyPoints, 2, 5);
        }

        /// <summary>
        /// build trainer menu
        /// </summary>
        private void BuildTrainerMenu()
        {

            // Same row 1 as the client menu, but it stops after row 3, without Fitness Program,
            // Membership Info or Loyalty Points.
            var pTschedule = new IconButtonStackLayout("Pt Schedules", "PersonalTrainingSchedule.png", typeof(Trainer.PtSchedulePage));
            _grid.Children.Add(pTschedule, 1, 1);
            var notificationIcon = new IconButtonStackLayout("Notifications", "Notifications.png", typeof(Client.Notifications));
            _grid.Children.Add(notificationIcon, 2, 1);
            var aboutUs = new IconButtonStackLayout("About us", "aboutus.png", typeof(AboutUs));
            _grid.Children.Add(aboutUs, 0, 3);
            var feedback = new IconButtonStackLayout("Feedback", "feedback.png", typeof(FeedBack));
            _grid.Children.Add(feedback, 1, 3);
            var facilityAccess = new IconButtonStackLayout("FACILITY ACCESS", "qrcode.png", typeof(QrCodePage));
            _grid.Children.Add(facilityAccess, 2, 3);

        }

        /// <summary>
        /// Role-based constructor, called after login with the user's role. A null or empty role
        /// gives the public Login and About us menu with no logout button. A recognised role gets
        /// its own builder. Any other non-empty role falls through to the public buttons but still
        /// gets the logout button and extra dividers.
        /// </summary>
        public StartMenu(string role)
        {
            _grid = new Grid();
            //Image
            _logo = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "logo175.png",
            };
            _logo.Margin = new Thickness(20, 10, 0, 30);
            _boxView = new BoxView
            {
                Color = StyleResource.GalneTecGreenColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 1
            };
            //title bar controls
            var titleContent = new AbsoluteLayout
            {
                Padding = new Thickness(0, 10, 10, 0),
                HeightRequest = 50,
                BackgroundColor = Color.Transparent,
            };
            //Public Menu Login
            if (!string.IsNullOrEmpty(role))
            {
                // Only a non-empty role gets a logout button. PositionProportional makes x=1
                // right-align it and y=0.9 place it 90% of the way down the free vertical space of
                // the title strip, while its size stays 50 by 50 absolute units.
                var logoutbutton = new ImageButton
                {
                    BackgroundColor = StyleResource.IconBackgroundColor,
                    Source = "Logout.png",
                    CornerRadius = 25,
                    Padding = 10,
                    WidthRequest = 20,
                    HeightRequest = 20
                };
                logoutbutton.Clicked += LogoutBtn_ClickedAsync;
                AbsoluteLayout.SetLayoutFlags(logoutbutton, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(logoutbutton, new Rectangle(1, 0.9, 50, 50));
                titleContent.Children.Add(logoutbutton);
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the logo loses its left and top margins and keeps only 10 below.
                _logo.Margin = new Thickness(0, 0, 0, 10);
            }
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.FromHex("#fff");
            BuildGridStructure();

            BuildDefaultMenu();

            // Admin and sales-exec share one menu; each builder only adds to cells that Class
            // Schedule left free.
            switch (role)
            {
                case Helpers.Helpers.AdministratorRole:
                case Helpers.Helpers.SalesExec:
                    BuildAdminMenu();
                    break;

                case Helpers.Helpers.ClientRole:
                    BuildClientMenu();
                    break;

                case Helpers.Helpers.TrainerRole:
                    BuildTrainerMenu();
                    break;

                default:
                    var loginIcon = new IconButtonStackLayout("Login", "login.png", typeof(StartPage));
                    _grid.Children.Add(loginIcon, 2, 1);

                    var aboutUs = new IconButtonStackLayout("About us", "aboutus.png", typeof(AboutUs));
                    _grid.Children.Add(aboutUs, 1, 1);
                    break;
            }
            // The first divider goes in the 1-unit row 0 and spans all three columns; it is added
            // for every role, including none.
            Grid.SetRow(_boxView, 0);
            Grid.SetColumnSpan(_boxView, 3);
            _grid.Children.Add(_boxView);
            // Dividers in rows 2 and 4 are added only when a role is given, framing the content
            // rows 3 and 5 that the role menus use.
            if (!string.IsNullOrEmpty(role))
            {
                var boxView2 = new BoxView
                {
                    Color = StyleResource.GalneTecGreenColor,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    MinimumHeightRequest = 2
                };

                Grid.SetRow(boxView2, 2);
                Grid.SetColumnSpan(boxView2, 3);
                _grid.Children.Add(boxView2);
                var boxView4 = new BoxView
                {
                    Color = StyleResource.GalneTecGreenColor,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    MinimumHeightRequest = 1
                };

                Grid.SetRow(boxView4, 4);
                Grid.SetColumnSpan(boxView4, 3);
                _grid.Children.Add(boxView4);
            }

            var stackLayout = new StackLayout
            {
                BackgroundColor = Color.FromHex("#eeeeee"),
                Padding = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,

            };
            // Order sets the vertical stacking: the title strip holding the logout button, then
            // the logo, then the menu grid.
            stackLayout.Children.Add(titleContent);
            stackLayout.Children.Add(_logo);
            stackLayout.Children.Add(_grid);


            // The ScrollView lets taller menus, such as the client's three rows of buttons, scroll
            // when they exceed the screen height.
            Content = new ScrollView { BackgroundColor = Color.FromHex("#eeeeee"), Content = stackLayout };

        }

        /// <summary>
        /// Opens the Logout page; async void, so exceptions are caught and logged here rather than
        /// lost.
        /// </summary>
        private async void LogoutBtn_ClickedAsync(object sender, EventArgs e)
        {
            try
            {
                // Pushes Logout onto this page's navigation stack without animation; StartPage
                // hosts this menu in a NavigationPage after login, which gives it that stack.
                await Navigation.PushAsync(new Logout(), false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }

}
