/*
 * Holds the fetched point total as text, plus gift and points-parameter entry lists.
 */
using System.Collections.Generic;

namespace Galnetec.Models
{
    public class LoyaltyPointsModel
    {
        public string UserPoints { get; set; }
        public List<LoyaltyPointsOverride> Gifts { get; set; }
        public List<LoyaltyPointsOverride> LoyaltyPoints { get; set; }
    }
}
