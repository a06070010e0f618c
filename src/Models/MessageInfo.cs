namespace ZensaLin.Models
{
    /// <summary>
    /// Message to the user; IdPt names the PT session that the message asks to rate.
    /// </summary>
    public class MessageInfo
    {
        public int Id { get; set; }
        public int IdPt { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
