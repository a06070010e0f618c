/*
 * Checks the notification list and the PT rating page that opens from it. Several phones run one
 * after another against the same server, so what an earlier run does changes what a later run
 * shows.
 */
namespace ZensaLin.Tests
{
    public class MessageTests
    {
        [Fact]
        public void NotificationsListTheUsersMessagesNewestFirstAndOpenTheRating()
        {
            using var server = new GymServer();
            // A trainer marks today's session conducted first. The dated rating message that comes
            // from this is expected first in the list.
            Phone.Run(server.Url, server.Home("tom", "tom1"), "tap PT SCHEDULES", "date " + Built.Day(0), "tap Conducted");
            var screen = Phone.Run(server.Url, server.Home("carla", "carla1"), "tap NOTIFICATIONS", "pick 1");

            var messages = Phone.After(screen, "tap NOTIFICATIONS");
            Assert.Contains("1. Rate your PT session | Please rate your PT session with Tom Reed on " + Built.Day(0) + " 10:00 - 11:00.", messages);
            Assert.Contains("2. Rate your PT session | Please rate your PT session with Tom Reed.", messages);
            Assert.Contains("== Please Rate your PT ==\nRate your PT session\nPlease rate your PT session with Tom Reed on", Phone.After(screen, "pick 1"));
            // A member with no messages sees the empty-list text.
            Assert.Contains("No messages for the moment", Phone.Run(server.Url, server.Home("emma", "emma1"), "tap NOTIFICATIONS"));
        }

        [Fact]
        public void ASessionIsRatedOnce()
        {
            using var server = new GymServer();
            // One run rates the same session twice: first with 4 stars, then with 5 after
            // reopening the message.
            var screen = Phone.Run(server.Url, server.Home("carla", "carla1"), "tap NOTIFICATIONS", "pick 1", "stars 4", "tap Submit",
                "tap NOTIFICATIONS", "pick 1", "stars 5", "tap Submit");

            Assert.Contains("stars: 4 of 5", Phone.After(screen, "stars 4"));
            Assert.Contains("Success: Thank You", Phone.After(screen, "tap Submit"));
            Assert.Contains("LOYALTY POINTS", Phone.After(screen, "tap Submit"));
            // The second submit is answered as already rated, while the log holds the first rating
            // of 4 stars.
            Assert.Contains("Success: Pt Already Rated", Phone.After(screen, "tap Submit", 2));
            Assert.Contains("rating: carla rated PT 1 with 4 stars", server.Log);
        }
    }
}
