/*
 * Checks login validation, the logout confirmation and push-token registration. Each test looks at
 * both the screen and the files the app writes in its home folder.
 */
using System.IO;

namespace ZensaLin.Tests
{
    public class SignInTests
    {
        [Fact]
        public void LoginChecksTheFieldsAndTheCredentialsAndStoresTheUser()
        {
            using var server = new GymServer();
            var home = Built.Home();
            // The first LOGIN tap opens the page from the menu. The second, with empty fields,
            // raises an alert dismissed by "answer OK". The later taps try a wrong and then a
            // right password, which is why the checks use occurrences 2 to 4.
            var screen = Phone.Run(server.Url, home, "tap LOGIN", "tap LOGIN", "answer OK",
                "type Username carla", "type Password wrong", "tap LOGIN", "type Password carla1", "tap LOGIN");

            Assert.Contains("! Harbor Fitness: Username or password cannot be empty [OK]", Phone.After(screen, "tap LOGIN", 2));
            Assert.Contains("Error: Wrong Credentials...", Phone.After(screen, "tap LOGIN", 3));
            Assert.Contains("== Login ==", Phone.After(screen, "tap LOGIN", 3));
            Assert.Contains("LOYALTY POINTS", Phone.After(screen, "tap LOGIN", 4));
            // The stored user file holds the server's sign-in JSON, including the role.
            Assert.Contains("\"Role\":\"client\"", File.ReadAllText(Path.Combine(home, "Auth.txt")));
        }

        [Fact]
        public void LogoutAsksFirstAndSignsOutAtTheServer()
        {
            using var server = new GymServer();
            var home = server.Home("carla", "carla1");
            // "Cancel" on the first confirmation keeps the user signed in; "Yes" on the second
            // signs out.
            var screen = Phone.Run(server.Url, home, "tap Logout.png", "answer Cancel", "tap Logout.png", "answer Yes");

            Assert.Contains("! Logout: Are you sure you want to logout? [Yes] [Cancel]", Phone.After(screen, "tap Logout.png"));
            Assert.Contains("LOYALTY POINTS", Phone.After(screen, "answer Cancel"));
            var signedOut = Phone.After(screen, "answer Yes");
            Assert.Contains("Success: Done", signedOut);
            Assert.Contains("LOGIN", signedOut);
            Assert.DoesNotContain("LOYALTY POINTS", signedOut);
            Assert.Contains("logout: carla", server.Log);
            // Logout leaves Auth.txt present but empty.
            Assert.Equal("", File.ReadAllText(Path.Combine(home, "Auth.txt")));
        }

        [Fact]
        public void PushTokenIsRegisteredAtStartAgainAtSignInAndDroppedAtLogout()
        {
            using var server = new GymServer();
            var home = Built.Home();
            Phone.Run(server.Url, home, "tap LOGIN", "type Username tom", "type Password tom1", "tap LOGIN", "tap Logout.png", "answer Yes");

            // The same token from token.txt appears three times in the log: registered with no
            // user at start, again for the user at sign-in, and dropped at logout.
            var token = File.ReadAllText(Path.Combine(home, "token.txt"));
            Assert.Contains("token: " + token + " (iOS) registered for nobody", server.Log);
            Assert.Contains("token: " + token + " (iOS) registered for tom", server.Log);
            Assert.Contains("logout: tom, token " + token + " dropped", server.Log);
        }
    }
}
