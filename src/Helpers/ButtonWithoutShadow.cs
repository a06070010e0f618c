using Xamarin.Forms;

namespace ZensaLin.Helpers
{
    /// <summary>
    /// Round icon button: width equals height and the radius is half of it, so it draws as a
    /// circle.
    /// </summary>
    public class ButtonWithoutShadow : Button
    {
        private readonly Color _iconBackgroundColor = StyleResource.IconBackgroundColor;
        private readonly int _raduisBorder = 40;
        private readonly int _heightRequest = 80;

        public ButtonWithoutShadow(string imageUrl)
        {

            // iOS gets a smaller circle, 70 wide with radius 35, keeping the half-size ratio of 80
            // and 40.
            if (Device.RuntimePlatform == "iOS")
            {
                _heightRequest = 70;
                _raduisBorder = 35;
            }
            // Treats the string as a file image path.
            Image = (FileImageSource)imageUrl;
            BackgroundColor = _iconBackgroundColor;
            BorderWidth = 0;
            BorderRadius = _raduisBorder;
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.End;
            HeightRequest = _heightRequest;
            WidthRequest = _heightRequest;
        }
    }
}
