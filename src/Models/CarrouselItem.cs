/*
 * Carousel entry with a Xamarin ImageSource, a name and a photo string.
 */
using Xamarin.Forms;

namespace ZensaLin.Models
{
    public class CarrouselItem
    {
        public ImageSource ImageUrl { get; set; }
        public string Name { get; set; }
        public string Photo { get; set; }
    }
}
