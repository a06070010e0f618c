// Stand-in for the RatingAndSwap library (Laavor), which NuGet does not serve here: the star
// rating view with the properties PageRating.xaml sets. The phone's "stars N" sets Value.
using Xamarin.Forms;

namespace LaavorRatingSwap
{
    public class RatingImage : View
    {
        public int SpaceBetween { get; set; }
        public int ItemsNumber { get; set; } = 5;
        public Thickness Padding { get; set; }
        public string ImageDeselect { get; set; }
        public string ImageSelect { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public int Value { get; set; }

        /// <summary>
        /// The zero-based index of the last star chosen, -1 before any.
        /// </summary>
        public int IndexSelected => Value - 1;
    }
}
