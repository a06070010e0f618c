/*
 * Defines one list entry: a description and its points value.
 */
namespace Galnetec.Models
{
    public class LoyaltyPointsOverride
    {
        public string GiftDescription { get; set; }
        public double Points { get; set; }
    }
}
