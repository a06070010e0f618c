/*
 * Central color and size palette read by the custom controls, such as the icon button background
 * and the label text color. Only BarTextColor is readonly. The other fields are mutable statics,
 * and controls copy them when constructed, so a change at runtime affects only controls created
 * afterwards.
 */
using Xamarin.Forms;

namespace ZensaLin.Helpers
{
    public static class StyleResource
    {
        public static Color CalendarGridLines = Color.FromHex("000000");
        public static int CalendarHeightRequest = 400;
        public static Color GalneTecGreenColor = Color.FromHex("26eacd");
        /// <summary>
        /// IconBackgroundColor and ButtonTextColor hold the same hex value.
        /// </summary>
        public static Color GalneTecBlackColor = Color.FromHex("555555");
        public static Color TabbarColor = Color.FromHex("000000");
        public static Color LayoutBackColor = Color.FromHex("eeeeee");
        public static Color IconBackgroundColor = Color.FromHex("555555");
        public static Color StatusBarColor = Color.FromHex("26eacd");
        public static Color eventColor = Color.FromHex("26eacd");
        public static Color EvenRowColor = Color.FromHex("ffffff");
        public static Color UnEvenRowColor = Color.FromHex("f4f4f4");
        public static readonly Color BarTextColor = Color.FromHex("ffffff");
        public static Color ButtonBackColor = Color.FromHex("80e3cb");
        public static Color ButtonTextColor = Color.FromHex("555555");
    }
}
