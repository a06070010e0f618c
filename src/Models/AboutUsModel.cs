/*
 * Carries what the About us page shows: the gym's name, description, contact and social details,
 * five photos as byte arrays and a list of locations.
 */
using System.Collections.Generic;

namespace ZensaLin.Models
{
    /// <summary>
    /// Gym details for the About us page; the photos come as raw image bytes.
    /// </summary>
    public class AboutUsModel
    {
        public string GymName { get; set; }
        public string Description { get; set; }
        public string Email { get; set; }
        public string website { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }
        public string Facebook { get; set; }
        public string FbUserId { get; set; }
        public string InstaGram { get; set; }
        public string InstaUser { get; set; }
        public string ClientFeedback { get; set; }
        public byte[] Image1 { get; set; }
        public byte[] Image2 { get; set; }
        public byte[] Image3 { get; set; }
        public byte[] Image4 { get; set; }
        public byte[] Image5 { get; set; }
        public List<LocationModel> Locations { get; set; }
    }

    /// <summary>
    /// One entry of AboutUsModel.Locations, with its own name, email, phone number and address.
    /// </summary>
    public class LocationModel
    {
        public string LocationName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }
    }
}
