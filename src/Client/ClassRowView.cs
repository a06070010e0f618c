/*
 * Builds one list cell that shows the bound Subject, EmployeeName and Date texts beside a tap
 * image. Its background comes from one of two style colors, chosen by a static counter. Because
 * that counter is shared by every cell ever created, the stripe follows the order in which cells
 * are constructed, not the item's position in the list.
 */
using ZensaLin.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZensaLin.Client
{
    [Preserve(AllMembers = true)]
    class ClassRowView : ViewCell
    {
        /// <summary>
        /// Starts at 1 and goes up by one for each constructed cell. No shown code resets it, so it
        /// keeps counting across lists and pages.
        /// </summary>
        public static int gridRowIndex = 1;
        private readonly Color _rowColor = StyleResource.EvenRowColor;
        private readonly Color _rowColor2 = StyleResource.UnEvenRowColor;

        public ClassRowView()
        {
            var color = _rowColor;
            // The first cell sees 1 (odd) and keeps EvenRowColor. The second sees 2 and takes
            // UnEvenRowColor, and so on, alternating.
            if ((gridRowIndex % 2) == 0)
            {
                color = _rowColor2;
            }

            // Incremented after the color is chosen, so the next cell gets the other color.
            gridRowIndex++;

            var labelFirstLine = new Label { FontFamily= "HelveticaNeue-Medium", FontSize=18,  TextColor = Color.Black };
            // Bindings resolve against the cell's BindingContext, which is the item from the
            // list's ItemsSource, so the item must expose properties with these exact names.
            labelFirstLine.SetBinding(Label.TextProperty, "Subject");

            var employeeNameLabel = new Label { FontAttributes = FontAttributes.Italic, FontSize = 12, TextColor = Color.FromHex("#666") };
            employeeNameLabel.SetBinding(Label.TextProperty, "EmployeeName");

            var labelLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { employeeNameLabel } };

            var dateLabel = new Label { FontSize = 12, TextColor = Color.FromHex("#666"), Margin = new Thickness(0, 0, 0, 0) };
            dateLabel.SetBinding(Label.TextProperty, "Date");

            var textLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { labelFirstLine, labelLayout, dateLabel }
            };

            var disclosure = new Image { Source = "tap.png", HorizontalOptions = LayoutOptions.End, HeightRequest = 12 };

            // In the horizontal row the text column fills and expands, while the image is pushed
            // to the end.
            View = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = color,
                Padding = new Thickness(10, 5, 10, 5),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { textLayout, disclosure }
            };
        }
    }
}
