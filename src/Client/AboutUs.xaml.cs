/*
 * Loads a gym's about-us record through DataController off the UI thread, then fills this page's
 * labels, photo carousel and per-location blocks on the main thread. The constructor sets the
 * starting visibility and starts the load. GetAboutUs shows a loading dialog, runs the fetch, and
 * in its continuation hands all view changes back to the main thread, where a failed or null
 * result shows a no-connection message instead. Tap handlers on the Facebook and Instagram labels
 * pass values from the loaded model to the two click methods, which open app URIs. ConvertImage
 * turns each photo's bytes into a stream-backed image source for the carousel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZensaLin.Controllers;
using ZensaLin.Helpers;
using ZensaLin.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZensaLin.Client
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class AboutUs: ContentPage
	{
	    public AboutUs ()
		{
			InitializeComponent();
		    Title = "About Us";
            // On iOS the carousel starts hidden, but a successful load with at least one photo
            // makes it visible again on every platform.
            if (Device.RuntimePlatform == Device.iOS)
		    {
                CarouselPhotos.IsVisible = false;
            }
		    // The placeholder image shows until the load decides between photos and placeholder.
		    ImageReplacement.IsVisible = true;
		    BackgroundColor = StyleResource.LayoutBackColor;
            GetAboutUs();
        }

	    public void GetAboutUs()
	    {
            // This empty model is the fallback value. If the fetch throws, it is never replaced,
            // so the null check below only catches a fetch that returned null.
            var aboutUsModel = new AboutUsModel();
            // The try covers only the synchronous scheduling of the work. A failed fetch surfaces
            // through result.IsFaulted in the continuation, not through this catch.
            try
            {
                // The dialog call is queued on the main thread, so it may appear slightly after
                // this method returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.Instance.ShowLoading("Loading ...", MaskType.Black);
                });
                // Task.Run with an async lambda returns a task that completes only when the
                // awaited fetch finishes. The continuation therefore reads aboutUsModel after this
                // assignment has happened.
                Task.Run(async () =>
                {
                    aboutUsModel = await DataController.GetAboutUs();
                }).ContinueWith(result =>
                {
                    // ContinueWith runs on a pool thread, so every view change below is marshalled
                    // to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A faulted fetch leaves the empty model from the start of the method, so
                        // it takes this branch through IsFaulted rather than through the null
                        // test.
                        if (result.IsFaulted || aboutUsModel == null)
                        {
                            Helpers.Helpers.ShowNoConnection();
                            return;
                        }
                        GymName.Text = aboutUsModel.GymName;
                        GymName.FontAttributes = FontAttributes.Bold;
                        Description.FormattedText = aboutUsModel.Description;
                       
                        // The website line is display-only. Unlike Facebook and Instagram, it gets
                        // no tap recognizer.
                        var formattedStringWebsite = new FormattedString();
                        formattedStringWebsite.Spans.Add(new Span { Text = "Website: ", FontAttributes = FontAttributes.Bold });
                        formattedStringWebsite.Spans.Add(new Span { Text = aboutUsModel.website, FontAttributes = FontAttributes.None });
                        Website.FormattedText = formattedStringWebsite;

                        var formattedStringFb = new FormattedString();
                        formattedStringFb.Spans.Add(new Span { Text = "Facebook: ", FontAttributes = FontAttributes.Bold });
                        // The green span is the visible tap target. The tap itself opens FbUserId,
                        // not the Facebook text shown here.
                        formattedStringFb.Spans.Add(new Span { Text = aboutUsModel.Facebook, ForegroundColor = StyleResource.GalneTecGreenColor, FontAttributes = FontAttributes.None });
                        Facebook.FormattedText = formattedStringFb;
                        var fbTap = new TapGestureRecognizer();
                        // The handler captures aboutUsModel, so the tap opens whatever FbUserId
                        // was loaded. Each call to GetAboutUs adds another recognizer to the
                        // same label, so calling it twice makes one tap fire twice.
                        fbTap.Tapped += (s, e) => { FacebookOnLabelClicked(aboutUsModel.FbUserId); };
                        Facebook.GestureRecognizers.Add(fbTap);
                        
                        var formattedStringInsta = new FormattedString();
                        formattedStringInsta.Spans.Add(new Span { Text = "Instagram: ", FontAttributes = FontAttributes.Bold });
                        formattedStringInsta.Spans.Add(new Span { Text = aboutUsModel.InstaGram, ForegroundColor = StyleResource.GalneTecGreenColor, FontAttributes = FontAttributes.None });
                        Insta.FormattedText = formattedStringInsta;
                        var instaTap = new TapGestureRecognizer();
                        // The tap passes InstaUser, a separate field from the InstaGram text
                        // displayed in the label.
                        instaTap.Tapped += (s, e) => { InstaOnLabelClicked(aboutUsModel.InstaUser); };
                        Insta.GestureRecognizers.Add(instaTap);

                        // An empty or null feedback leaves the FeedBack label with no text at all,
                        // not even its heading.
                        if (!string.IsNullOrEmpty(aboutUsModel.ClientFeedback))
                        {
                            var formattedStringFeedBack = new FormattedString();
                            formattedStringFeedBack.Spans.Add(new Span { Text = "Our Clients Feedback: ", FontAttributes = FontAttributes.Bold });
                            formattedStringFeedBack.Spans.Add(new Span { Text = aboutUsModel.ClientFeedback, FontAttributes = FontAttributes.None });
                            FeedBack.FormattedText = formattedStringFeedBack;
                        }
                     
                        // Each of the up to five images is added only if it is non-null and
                        // non-empty, and their order is kept. For example, if only Image1 and
                        // Image3 hold bytes, the list has two items, in that order.
                        var itemList = new List<CarrouselItem>();
                        if (aboutUsModel.Image1 != null && aboutUsModel.Image1.Length > 0)
                        {
                            var item = new CarrouselItem
                            {
                                Photo = null,
                                ImageUrl = ConvertImage(aboutUsModel.Image1),
                            };
                            itemList.Add(item);
                        }

                        if (aboutUsModel.Image2 != null && aboutUsModel.Image2.Length > 0)
                        {
                            var item = new CarrouselItem
                            {
                                Photo = null,
                                ImageUrl = ConvertImage(aboutUsModel.Image2),
                            };
                            itemList.Add(item);
                        }

                        if (aboutUsModel.Image3 != null && aboutUsModel.Image3.Length > 0)
                        {
                            var item = new CarrouselItem
                            {
                                Photo = null,
                                ImageUrl = ConvertImage(aboutUsModel.Image3),
                            };
                            itemList.Add(item);
                        }

                        if (aboutUsModel.Image4 != null && aboutUsModel.Image4.Length > 0)
                        {
                            var item = new CarrouselItem
                            {
                                Photo = null,
                                ImageUrl = ConvertImage(aboutUsModel.Image4),
                            };
                            itemList.Add(item);
                        }
                        
                        if (aboutUsModel.Image5 != null && aboutUsModel.Image5.Length > 0)
                        {
                            var item = new CarrouselItem
                            {
                                Photo = null,
                                ImageUrl = ConvertImage(aboutUsModel.Image5),
                            };
                            itemList.Add(item);
                        }

                        // Any photo at all swaps the placeholder for the carousel. An empty list
                        // keeps the placeholder and hides the carousel.
                        if (itemList.Count > 0)
                        {
                            ImageReplacement.IsVisible = false;
                            CarouselPhotos.IsVisible = true;
                            CarouselPhotos.ItemsSource = itemList;
                        }
                        else
                        {
                            // The extra 30 units above and below give the placeholder some space
                            // when it stands in for the carousel.
                            ImageReplacement.Margin = new Thickness(0,30,0,30);
                            ImageReplacement.IsVisible = true;
                            CarouselPhotos.IsVisible = false;
                        }
                        
                        // With at least one location, the page's single contact labels are hidden
                        // and one block per location is built instead. A null or empty list falls
                        // back to the top-level contact fields.
                        if (aboutUsModel.Locations != null && aboutUsModel.Locations.Any())
                        {
                            Email.IsVisible = false;
                            Address.IsVisible = false;
                            MobileNumber.IsVisible = false;
                            foreach (var location in aboutUsModel.Locations)
                            {
                                // The name label is bold at size 18. The other three labels fill
                                // the width and are centred vertically.
                                var locationName = new Label
                                {
                                    Text = location.LocationName,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 18,
                                    TextColor = StyleResource.GalneTecBlackColor,
                                };
                                var locationAddress = new Label
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    TextColor = StyleResource.GalneTecBlackColor,
                                };
                                var locationNumber = new Label
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    TextColor = StyleResource.GalneTecBlackColor,
                                };
                                var locationEmail = new Label
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    TextColor = StyleResource.GalneTecBlackColor,
                                };
                                // Each detail line pairs a bold heading span with a plain value
                                // span, the same pattern used for the page-level labels.
                                var LocEmail = new FormattedString();
                                LocEmail.Spans.Add(new Span { Text = "Email: ", FontAttributes = FontAttributes.Bold });
                                LocEmail.Spans.Add(new Span { Text = location.Email, FontAttributes = FontAttributes.None });
                                locationEmail.FormattedText = LocEmail;
                            
                                var LocPhone = new FormattedString();
                                LocPhone.Spans.Add(new Span { Text = "Phone Number: ", FontAttributes = FontAttributes.Bold });
                                LocPhone.Spans.Add(new Span { Text = location.PhoneNumber, FontAttributes = FontAttributes.None });
                                locationNumber.FormattedText = LocPhone;
                            
                                var LocAddress = new FormattedString();
                                LocAddress.Spans.Add(new Span { Text = "Address: ", FontAttributes = FontAttributes.Bold });
                                LocAddress.Spans.Add(new Span { Text = location.Address, FontAttributes = FontAttributes.None });
                                locationAddress.FormattedText = LocAddress;

                                // A 1-unit-high green box acts as a divider line at the top of
                                // each location block.
                                var border = new BoxView
                                {
                                    HeightRequest = 1,
                                    WidthRequest = 1,
                                    BackgroundColor = StyleResource.GalneTecGreenColor,
                                };

                                // The children are added in the order divider, name, email, phone,
                                // address, regardless of the order the labels were built in. The
                                // 20-unit bottom padding separates this block from the next one.
                                var locationContent = new StackLayout
                                {
                                    BackgroundColor = StyleResource.LayoutBackColor,
                                    Padding = new Thickness(0, 0, 0, 20),
                                    Children =
                                    {
                                        border,
                                        locationName,
                                        locationEmail,
                                        locationNumber,
                                        locationAddress
                                    }
                                };
                                // Blocks are appended, not replaced, so each successful load adds
                                // another set of location blocks to LayoutLocation.
                                LayoutLocation.Children.Add(locationContent);
                            }
                        }
                        else
                        {
                            // Without locations, the page's fixed Address, Email and MobileNumber
                            // labels are filled from the model's top-level fields and stay
                            // visible.
                            var formattedStringAddress = new FormattedString();
                            formattedStringAddress.Spans.Add(new Span { Text = "Address: ", FontAttributes = FontAttributes.Bold });
                            formattedStringAddress.Spans.Add(new Span { Text = aboutUsModel.Address, FontAttributes = FontAttributes.None });
                            Address.FormattedText = formattedStringAddress;
                        
                            var formattedStringEmail = new FormattedString();
                            formattedStringEmail.Spans.Add(new Span { Text = "Email: ", FontAttributes = FontAttributes.Bold });
                            formattedStringEmail.Spans.Add(new Span { Text = aboutUsModel.Email, FontAttributes = FontAttributes.None });
                            Email.FormattedText = formattedStringEmail;
                        
                            var formattedStringNumber = new FormattedString();
                            formattedStringNumber.Spans.Add(new Span { Text = "Phone Number: ", FontAttributes = FontAttributes.Bold });
                            formattedStringNumber.Spans.Add(new Span { Text = aboutUsModel.PhoneNumber, FontAttributes = FontAttributes.None });
                            MobileNumber.FormattedText = formattedStringNumber;
                        }
                     
                        // Reached only on the success path, because the failure branch returns
                        // before it.
                        UserDialogs.Instance.HideLoading();
                    });
                });
            }
            catch (Exception)
            {
            }
        }

	    private void InstaOnLabelClicked(string yourUserName)
	    {
	        try
	        {
	            // The alert gets a null title and null button text, so the dialog library's
	            // defaults apply to both.
	            Device.OpenUri(new Uri("instagram://user?username=" + yourUserName));
	        }
	        catch (Exception e)
	        {
	            UserDialogs.Instance.Alert("Page not available for the moment", null, null);
	        }
        }

	    private void FacebookOnLabelClicked(string userId)
	    {
            try
            {
                Device.OpenUri(new Uri("fb://page/" + userId));
            }
            catch (Exception e)
            {
                UserDialogs.Instance.Alert("Page not available for the moment", null, null);
            }
        }
        
        /// <summary>
        /// Static, so it needs no page instance. A null array yields a null source. An empty array
        /// passes this check, but GetAboutUs never sends one, since it skips zero-length images.
        /// </summary>
        public static ImageSource ConvertImage(byte[] imageData)
	    {
	        if (imageData == null)
	            return null;
	        // The factory makes a fresh stream on every call, so a reloaded photo is read from its
	        // start.
            return ImageSource.FromStream(() => new System.IO.MemoryStream(imageData));
        }
    }
}
