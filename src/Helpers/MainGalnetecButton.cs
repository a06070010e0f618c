/*
 * Centered button in the shared dark and green colors, with upper-cased text, corner radius 10 and
 * padding of 25 across and 10 down.
 */
using Xamarin.Forms;

namespace ZensaLin.Helpers
{
    public class MainGalnetecButton : Button
    {
        private readonly int _radiusBorder = 10;

        public MainGalnetecButton(string text, bool withMargin = true)
        {
            BackgroundColor = StyleResource.GalneTecBlackColor;
            TextColor = StyleResource.GalneTecGreenColor;
            HorizontalOptions = LayoutOptions.Center;
            Text = text.ToUpper();
            CornerRadius = _radiusBorder;
            Padding = new Thickness(25, 10, 25, 10);
            // By default adds a margin of 100 on each side, 50 above and none below; passing false
            // keeps the default margin.
            if (withMargin)
            {
                Margin = new Thickness(100, 50, 100, 0);
            }
        }
    }
}
