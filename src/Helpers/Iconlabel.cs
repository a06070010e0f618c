/*
 * Centered caption label in the shared dark text color that shows the title upper-cased, at font
 * size 12, or 11 on iOS.
 */
using Xamarin.Forms;

namespace ZensaLin.Helpers
{
    public class Iconlabel : Label
    {
        public Iconlabel(string title)
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Start;
            // A null title throws here.
            Text = title.ToUpper();
            HorizontalTextAlignment = TextAlignment.Center;
            VerticalTextAlignment = TextAlignment.Center;
            TextColor = StyleResource.GalneTecBlackColor;
            FontSize = 12;
            if (Device.RuntimePlatform == Device.iOS)
            {
                FontSize = 11;
            }
        }
    }
}
