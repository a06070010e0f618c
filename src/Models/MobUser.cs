/*
 * Logged-in user state, filled from the stored login JSON.
 */
namespace ZensaLin.Models
{
    public class MobUser
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Role and DefaultLocation start as non-null defaults, which a fresh MobUser keeps when no
        /// login is stored.
        /// </summary>
        public string Role { get; set; } = "";
        public bool IsAuthenticated { get; set; }
        public bool IsClient { get; set; }
        public string FullName { get; set; }
        public string DefaultLocation { get; set; } = "0";
        public int Number { get; set; }
    }
}
