/*
 * Payment-due entry holding the date, amount and membership name as strings.
 */
namespace ZensaLin.Models
{
    public class PaymentInfo
    {
        public string DateToAction { get; set; }
        public string AmountToPay { get; set; }
        public string MembershipName { get; set; }
    }
}
