/*
 * Button preset with the shared button colors, a corner radius of 5 and size 15 text.
 */
using Xamarin.Forms;

namespace ZensaLin.Helpers
{
    public class MainButtonStyle : Button
    {
        public MainButtonStyle()
        {
            TextColor = StyleResource.ButtonTextColor;
            BackgroundColor = StyleResource.ButtonBackColor;
            CornerRadius = 5;
            FontSize = 15;
        }
    }
}
