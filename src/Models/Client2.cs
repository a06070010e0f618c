/*
 * Client record whose fields, including age, dates and remaining sessions, are all kept as
 * strings, so any parsing or formatting is left to the code that reads them.
 */
using Xamarin.Forms;

namespace ZensaLin.Models
{
    public class Client2
    {
        public string FullName { get; set; }
        public string MobileNumber { get; set; }
        public string Age { get; set; }
        public string ClientNumber { get; set; }
        public string Email { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string MembershipName { get; set; }
        public string JoinDate { get; set; }
        public string GenderName { get; set; }
        public string Status { get; set; }
        public string SalesExecutiveName { get; set; }
        public string ClientID { get; set; }
        public string RemainingPT { get; set; }
        public string PTStatus { get; set; }
    }
}
