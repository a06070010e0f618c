/*
 * Runs the app against a freshly started server for each test, sends it tapped and typed commands,
 * and checks what it printed for the member pages: about, fitness program, membership, feedback,
 * facility access and loyalty points. Each test gets its home folder from `server.Home`, so the
 * app starts already signed in as the chosen user. The exception is the about page, which runs
 * from an empty home. `Phone.After` cuts the whole screen into the part printed after one command
 * echo and before the next prompt. The server log is checked whenever a submit must reach the
 * server. The `using` on each server kills its process when the test ends.
 */
using System;
using System.IO;
using System.Linq;
using ZXing;

namespace ZensaLin.Tests
{
    public class MemberPagesTests
    {
        [Fact]
        public void AboutUsShowsTheGymItsLocationsAndPhotosAndOpensItsSocialPages()
        {
            using var server = new GymServer();
            // The about page and its social links need no signed-in user, so an empty home is
            // enough. The "Opened ..." lines are searched across the whole screen rather than in
            // one slice.
            var screen = Phone.Run(server.Url, Built.Home(), "tap ABOUT US", "tap \"Facebook: Harbor Fitness\"", "tap \"Instagram: @harborfitness\"");

            var about = Phone.After(screen, "tap ABOUT US");
            // The "\n" separators pin the order: heading, photo count, then the gym name on the
            // lines right after.
            Assert.Contains("== About Us ==\ncarousel: 2 photos\nHarbor Fitness\n", about);
            Assert.Contains("Website: www.harborfitness.example", about);
            // A location's fields must come as consecutive lines in this order, so changing a
            // label or the order of the fields fails here.
            Assert.Contains("Harbor Downtown\nEmail: downtown@harborfitness.example\nPhone Number: +1 555 0101\nAddress: 12 Quay Street", about);
            Assert.Contains("Harbor Marina\nEmail: marina@harborfitness.example", about);
            Assert.Contains("Opened fb://page/104200300400", screen);
            Assert.Contains("Opened instagram://user?username=harborfitness", screen);
        }

        [Fact]
        public void FitnessProgramShowsTheProgramDocument()
        {
            using var server = new GymServer();
            var screen = Phone.Run(server.Url, server.Home("carla", "carla1"), "tap FITNESS PROGRAM");

            Assert.Contains("== Fitness Program ==\ndocument: test.pdf, 1 page", Phone.After(screen, "tap FITNESS PROGRAM"));
        }

        [Fact]
        public void MembershipInfoShowsTheMembershipAndItsPaymentsDue()
        {
            using var server = new GymServer();
            var screen = Phone.After(Phone.Run(server.Url, server.Home("emma", "emma1"), "tap MEMBERSHIP INFO"), "tap MEMBERSHIP INFO");

            // Dates are built from today with `Built.Day`, so the test only holds while the
            // server's membership dates move with the current day. Offsets -30 and 335 lie 365
            // days apart.
            Assert.Contains("== Membership Info ==\nGold Annual\nStart Date: " + Built.Day(-30) + "\nEnd Date: " + Built.Day(335), screen);
            Assert.Contains("Status: Active\nRemaining PT: 4\nPayments Due\n" + Built.Day(-5) + "  120.00  Gold Annual", screen);
        }

        [Fact]
        public void FeedbackMustBeShortAndNotEmptyAndIsSubmitted()
        {
            using var server = new GymServer();
            // The order is: submit empty, dismiss the alert, submit 3001 characters (one over the
            // limit), dismiss again, then submit valid text. "type 1" fills the first field.
            var screen = Phone.Run(server.Url, server.Home("carla", "carla1"), "tap FEEDBACK", "tap SUBMIT", "answer OK",
                "type 1 " + new string('a', 3001), "tap SUBMIT", "answer OK", "type 1 The new spin bikes are great", "tap SUBMIT");

            Assert.Contains("! : Feedback text cannot be empty [OK]", Phone.After(screen, "tap SUBMIT"));
            // Occurrences 2 and 3 pick the second and third "tap SUBMIT" echoes, so each attempt's
            // result is checked in its own slice.
            Assert.Contains("! : Feedback cannot exceed 3000 characters [OK]", Phone.After(screen, "tap SUBMIT", 2));
            var sent = Phone.After(screen, "tap SUBMIT", 3);
            Assert.Contains("Success: Thank You", sent);
            // A menu item shown only to a signed-in user appears after the thank-you, so the app
            // is back at its menu.
            Assert.Contains("LOYALTY POINTS", sent);
            // The log line proves that the text reached the server and was attributed to the
            // stored user.
            Assert.Contains("feedback: from carla: The new spin bikes are great", server.Log);
        }

        [Fact]
        public void FacilityAccessShowsTheQrCodeOfTheMembersNumber()
        {
            using var server = new GymServer();
            // Reading the clock before and after the tap lets the expected code match either
            // reading, in case the hour or day changes while the phone runs.
            var before = DateTime.Now;
            var screen = Phone.After(Phone.Run(server.Url, server.Home("carla", "carla1"), "tap FACILITY ACCESS"), "tap FACILITY ACCESS");
            var after = DateTime.Now;

            // Keeps the lines after the page heading that are made only of spaces and block
            // characters, which are the printed code rows. Empty lines are dropped.
            var lines = screen.Split('\n').SkipWhile(l => l != "== Facility Access ==").Skip(1).Where(l => l.Length > 0 && l.Trim(' ', '█', '▀', '▄').Length == 0).ToList();
            Assert.NotEmpty(lines);
            // The expected text is "9", then month plus day, then "2045", then the hour divided by
            // 3 as an integer. For month 3, day 7 and hour 14 this gives "9" + "10" + "2045" +
            // "4".
            string Pass(DateTime t) => "9" + (t.Month + t.Day) + "2045" + t.Hour / 3;
            // `Decode` returns null when no code is found, and null matches neither expected
            // value.
            Assert.Contains(Decode(lines), new[] { Pass(before), Pass(after) });
        }

        /// <summary>
        /// Reads the code back from its text blocks (two rows of modules a line), four pixels a module.
        /// </summary>
        private static string Decode(System.Collections.Generic.List<string> lines)
        {
            // Each module becomes a square of scale × scale pixels in the image.
            const int scale = 4;
            // The width comes from the longest line; shorter lines leave their right side white.
            var width = lines.Max(l => l.Length);
            // Each text line holds two module rows: the top half of its characters and the bottom
            // half.
            var height = lines.Count * 2;
            // A Gray8 buffer has one byte per pixel. It starts all white (255), and dark modules
            // are set to 0.
            var pixels = Enumerable.Repeat((byte)255, width * height * scale * scale).ToArray();
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < lines[y / 2].Length; x++)
                {
                    var block = lines[y / 2][x];
                    // A full block is dark in both rows. An upper half block is dark only in the
                    // even row and a lower half block only in the odd row. Any other character
                    // stays white.
                    if (block == '█' || block == (y % 2 == 0 ? '▀' : '▄'))
                    {
                        for (var p = 0; p < scale * scale; p++)
                        {
                            // `p` walks the square row by row, with `p / scale` as the row offset
                            // and `p % scale` as the column offset. For module y=1, x=2 and p=5
                            // this writes pixel row 5, column 9.
                            pixels[(y * scale + p / scale) * width * scale + x * scale + p % scale] = 0;
                        }
                    }
                }
            }
            var source = new RGBLuminanceSource(pixels, width * scale, height * scale, RGBLuminanceSource.BitmapFormat.Gray8);
            // The `?.` returns null when the reader finds no code in the image.
            return new BarcodeReaderGeneric().Decode(source)?.Text;
        }

        [Fact]
        public void LoyaltyPointsShowPointsGiftsAndRulesOrNone()
        {
            using var server = new GymServer();
            var screen = Phone.After(Phone.Run(server.Url, server.Home("carla", "carla1"), "tap LOYALTY POINTS"), "tap LOYALTY POINTS");
            Assert.Contains("Your Loyalty Points: 25\nAvailable Gifts\n1. Free smoothie | 100 Points\n2. Guest pass | 250 Points", screen);
            Assert.Contains("Points Parameter\n4. Each class booked | 10 Points\n5. Each PT session attended | 25 Points", screen);

            // The stored user keeps its name and role but has a password other than its sign-in
            // one. With it, the page shows the empty-gifts text instead of the gifts.
            var home = Built.Home();
            File.WriteAllText(Path.Combine(home, "Auth.txt"), "{\"UserName\":\"carla\",\"Password\":\"changed\",\"Role\":\"client\",\"IsAuthenticated\":true}");
            var none = Phone.After(Phone.Run(server.Url, home, "tap LOYALTY POINTS"), "tap LOYALTY POINTS");
            Assert.Contains("No Gifts available for the moment", none);
            Assert.DoesNotContain("Free smoothie", none);
        }
    }
}
