/*
 * Checks that the start menu depends only on the stored user in Auth.txt. The menu is shown
 * without any server answering.
 */
using System.IO;

namespace ZensaLin.Tests
{
    public class StartTests
    {
        /// <summary>
        /// No server answers here: the start needs none to show the menu.
        /// </summary>
        private const string NoServer = "http://127.0.0.1:9/Data/";

        [Fact]
        public void StartShowsTheMenuOfTheStoredUsersRole()
        {
            var signedOut = Phone.Run(NoServer, Built.Home());
            // Removing the image markers makes the three text items consecutive.
            Assert.Contains("CLASS SCHEDULE\nABOUT US\nLOGIN\n", signedOut.Replace("[aboutus.png]\n", "").Replace("[login.png]\n", ""));
            Assert.DoesNotContain("PT SCHEDULES", signedOut);

            var home = Built.Home();
            // Writing Auth.txt directly makes the app start as a signed-in client without signing
            // in at a server.
            File.WriteAllText(Path.Combine(home, "Auth.txt"), "{\"UserName\":\"carla\",\"Password\":\"carla1\",\"Role\":\"client\",\"IsAuthenticated\":true}");
            var client = Phone.Run(NoServer, home);
            Assert.Contains("[Logout.png]", client);
            Assert.Contains("PT SCHEDULES", client);
            Assert.Contains("LOYALTY POINTS", client);
            Assert.DoesNotContain("LOGIN", client);
        }
    }
}
