/*
 * Personal training booking linking client and trainer ids, with start, end and status kept as
 * strings.
 */
namespace ZensaLin.Models
{
    public class PtSchedule
    {
        public string ClientID { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string TrainerID { get; set; }
        public string Status { get; set; }
        public string PtId { get; set; }

    }
}
