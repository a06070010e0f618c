/*
 * Defines the list row used by PtListPage. It binds an appointment's Subject and FullName and adds
 * status buttons whose CommandParameter carries an action word and the SqlAppointmentId. The
 * visible buttons are chosen once per row from the role captured in _role. Trainers get No Show
 * and Conducted, gated by ControlEnabled; other roles get Cancel, bound to CancelBtn. A tap sends
 * the parameter to DataController.UpdatePtSession off the main thread, then alerts or reports
 * success or failure and pops to the root page. AmountColorConverter maps a true/false-like value
 * to a color.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using Xamarin.Forms;

namespace ZensaLin.Trainer
{
    public class PtRowView : ViewCell
    {
        

        /// <summary>
        /// Read from App.MobUser when each row is created, so the role choice below is fixed for
        /// the life of the row.
        /// </summary>
        private readonly string _role = App.MobUser.Role;

        public PtRowView()
        {


            var lblSubject = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,

            };

            // Bindings resolve against the row's BindingContext, which the ListView sets to each
            // list item.
            lblSubject.SetBinding(Label.TextProperty, "Subject");


            var lblFullName = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                TextColor = Color.FromHex("#666")
            };

            lblFullName.SetBinding(Label.TextProperty, "FullName");

            var stFullName = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { lblFullName }
            };


            var stackSubjectAndInst = new StackLayout
            {
                
                Spacing = 0,

                Padding = new Thickness(0, 0, 0, 0), 
                HorizontalOptions = LayoutOptions.FillAndExpand,

                Children = { lblSubject, stFullName }
            };

            // The static CommandParameter values here are overwritten by the bindings below once a
            // BindingContext is set.
            var btnNoshow = new Button
            {
                Margin = new Thickness(0, 0, 0, 0),
                Text = "No Show",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CommandParameter = "Conducted",
                BackgroundColor = Color.FromHex("FFC333"),
                BorderRadius = 0,
                TextColor = Color.White,
                CornerRadius = 20

            };

            var btnConducted = new Button
            {
                Margin = new Thickness(0, 0, 0, 0),
                Text = "Conducted",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CommandParameter = "Attended",
                BackgroundColor = Color.FromHex("65BD77"),
                BorderRadius = 0,
                TextColor = Color.White,
                CornerRadius = 20

            };

            var btnCancelSession = new Button
            {
                Margin = new Thickness(0, 0, 0, 0),
                Text = "Cancel",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CommandParameter = "Canceled",
                BackgroundColor = Color.FromHex("FB6B5B"),
                BorderRadius = 0,
                TextColor = Color.White,
                CornerRadius = 20

            };


            // stringFormat builds the parameter as an action word plus the id. An appointment id
            // of 42 gives "Conducted,42" for this button, "Attended,42" for Conducted and
            // "Cancel,42" for Cancel.
            btnNoshow.SetBinding(Button.CommandParameterProperty, new Binding("SqlAppointmentId", stringFormat: "Conducted,{0}"));

            btnConducted.SetBinding(Button.CommandParameterProperty, new Binding("SqlAppointmentId", stringFormat: "Attended,{0}"));

            btnCancelSession.SetBinding(Button.CommandParameterProperty, new Binding("SqlAppointmentId", stringFormat: "Cancel,{0}"));

            // All three buttons share one handler; the action is told apart only by the
            // CommandParameter string.
            btnCancelSession.Clicked += BtnStatus_Clicked;
            btnNoshow.Clicked += BtnStatus_Clicked;
            btnConducted.Clicked += BtnStatus_Clicked;




            // The role is compared against Helpers.TrainerRole, ignoring case.
            if (string.Equals(_role, Helpers.Helpers.TrainerRole, StringComparison.CurrentCultureIgnoreCase))
            {
                btnCancelSession.IsVisible = false;

                btnNoshow.IsVisible = true;
                btnConducted.IsVisible = true;
            }
            else
            {
                btnNoshow.IsVisible = false;
                btnConducted.IsVisible = false;

                btnCancelSession.SetBinding(VisualElement.IsVisibleProperty, "CancelBtn");

            }


            var stackBtnStatus = new StackLayout
            {
                Spacing = 0,

                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                Children = { btnNoshow, btnCancelSession,btnConducted} 
            };

         

            // For trainers the whole button row follows ControlEnabled. For other roles the row
            // stays visible and only Cancel depends on CancelBtn.
            if (string.Equals(_role, Helpers.Helpers.TrainerRole, StringComparison.CurrentCultureIgnoreCase))
            {
                stackBtnStatus.SetBinding(VisualElement.IsVisibleProperty, "ControlEnabled");
            }



            var stack = new StackLayout
            {

                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5, 10, 5),
                Children = { stackSubjectAndInst ,stackBtnStatus}
            };



            View = stack;

        }


       
        /// <summary>
        /// Shows a loading overlay, sends the button's CommandParameter to UpdatePtSession on a
        /// background task, and handles the string reply on the main thread.
        /// </summary>
        private void BtnStatus_Clicked(object sender, EventArgs e)
        {

            try
            {
                var btnBase = (Button)sender;

                // Set by the background task and read in the continuation, which runs after the
                // task ends; it stays null if the call throws.
                string res = null;



                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.Instance.ShowLoading("Updating Session", MaskType.Black);
                });



                Task.Run(async () =>
                {
                    res = await DataController.UpdatePtSession(btnBase.CommandParameter.ToString());

                }).ContinueWith((result) =>
                {


                    Device.BeginInvokeOnMainThread(async() =>
                    {

                        // "nopt" (in any case, trimmed) means the client has no PT sessions left,
                        // and the page stays put. "true" means success, and anything else,
                        // including null, counts as failure. Success and failure both wait one
                        // second and then pop to the root page.
                        if (res?.ToLower().Trim() == "nopt")
                        {
                            UserDialogs.Instance.Alert("No remaining pt sessions for this client. please contact your administrator");
                        }

                        else if (res?.ToLower() == "true")
                        {                         
                            UserDialogs.Instance.ShowSuccess("Updated", 3000);
                            await Task.Delay(TimeSpan.FromSeconds(1));
                            await Application.Current.MainPage.Navigation.PopToRootAsync();
                        }
                        else
                        {
                            UserDialogs.Instance.ShowError("Unable to Update", 3000);
                            await Task.Delay(TimeSpan.FromSeconds(1));
                            await Application.Current.MainPage.Navigation.PopToRootAsync();
                        }

                        // Runs after the alert, or after the pop to root has completed.
                        UserDialogs.Instance.HideLoading();
                        
                    });



                });



      
               
            }
            catch (Exception ex)
            {

          
            }

       

        }

    }

    /// <summary>
    /// Binding converter from a value to a background color. "true" gives one color, while "false"
    /// and every other string share a second. A value whose ToString throws, such as null, gives a
    /// third.
    /// </summary>
    public class AmountColorConverter : IValueConverter
    {


        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            try
            {


                switch (value.ToString().ToLower().Trim())
                {

                    case "true":
                        return Color.FromHex("#f5f5f5");

                    case "false":
                        return Color.FromHex("#f4dca7");

                    default:
                        return Color.FromHex("#f4dca7");


                }


            }
            catch (Exception e)
            {

                return Color.FromHex("#73a839");
            }
        }


        /// <summary>
        /// Only one-way conversion is supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
