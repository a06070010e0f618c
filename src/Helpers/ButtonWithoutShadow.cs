/*
 * Round icon button that shows an image on a filled background with no border, and a corner radius
 * that is half its equal width and height.
 */
using Xamarin.Forms;

namespace ZensaLin.Helpers
{
    public class ButtonWithoutShadow : Button
    {
        private readonly Color _iconBackgroundColor = StyleResource.IconBackgroundColor;
        private readonly int _radiusBorder = 40;
        private readonly int _heightRequest = 80;

        public ButtonWithoutShadow(string imageUrl)
        {

            // On iOS the size drops to 70 with radius 35, and elsewhere it stays 80 with radius
            // 40, so the radius is always half the side and the button stays circular.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _heightRequest = 70;
                _radiusBorder = 35;
            }
            Image = imageUrl;
            BackgroundColor = _iconBackgroundColor;
            BorderWidth = 0;
            BorderRadius = _radiusBorder;
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.End;
            HeightRequest = _heightRequest;
            WidthRequest = _heightRequest;
        }
    }
}
