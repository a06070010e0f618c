/*
 * Name and identifier pair, both held as strings.
 */
namespace ZensaLin.Models
{
    public class AutoComp
    {
        public string FullName { get; set; }
        public string Id { get; set; }

    }
}
