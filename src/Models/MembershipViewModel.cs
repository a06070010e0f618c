using System.Collections.Generic;

namespace ZensaLin.Models
{
    /// <summary>
    /// The user's membership with its payments due; dates and counts are held as text.
    /// </summary>
    public class MembershipViewModel
    {
        public string MembershipName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Status { get; set; }
        public string RemainingPT { get; set; }
        public List<PaymentInfo> PaymentsDue { get; set; }
    }
}
