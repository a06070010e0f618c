/*
 * Booking outcome, plus a trainer name and id pair.
 */
namespace ZensaLin.Models
{
    public class BookResult
    {
        public bool Result { get; set; }
        /// <summary>
        /// Result defaults to false with this reason, so an unfilled BookResult reads as a failed
        /// booking.
        /// </summary>
        public string Reason { get; set; } = "Unable to complete booking";
    }

    public class TrainerUser
    {
        public string FullName { get; set; }
        public string Id { get; set; }
    }
}
