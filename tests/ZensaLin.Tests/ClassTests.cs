/*
 * Drives the class schedule through scripted phone sessions against a GymServer that each test
 * starts and disposes, then checks the screen text after given commands and the lines the server
 * logged. The last test keeps several phones open on one server, so each seat choice reaches the
 * server after other users have booked.
 */
using System;
using System.Linq;

namespace ZensaLin.Tests
{
    public class ClassTests
    {
        private static readonly string Tomorrow = Built.Day(1);

        /// <summary>
        /// Opens tomorrow's first class, Spin (seated, two seats): from the day list, or directly
        /// when it is tomorrow's only class.
        /// </summary>
        private static readonly string[] OpenTomorrowsSpin = { "tap CLASS SCHEDULE", "date " + Tomorrow, "pick 1" };

        /// <summary>
        /// Counts from one, so today is never chosen: on a Sunday, Next(DayOfWeek.Sunday) is seven
        /// days ahead, and on a Saturday it is tomorrow.
        /// </summary>
        private static string Next(DayOfWeek day) => Built.Day(Enumerable.Range(1, 7).First(d => DateTime.Today.AddDays(d).DayOfWeek == day));

        [Fact]
        public void ClassScheduleShowsTheClassesAndADayWithNoneOneOrSeveral()
        {
            using var server = new GymServer();
            // A hundred days ahead always lies past the end of next month, the last day
            // PopulateScheduleClasses returns; back leaves Sunday's details before Monday is
            // chosen.
            var screen = Phone.Run(server.Url, Built.Home(), "tap CLASS SCHEDULE", "date " + Built.Day(100), "answer OK",
                "date " + Next(DayOfWeek.Sunday), "back", "date " + Next(DayOfWeek.Monday));

            var calendar = Phone.After(screen, "tap CLASS SCHEDULE");
            Assert.Contains("calendar: " + DateTime.Today.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture), calendar);
            Assert.Contains(DateTime.Today.AddDays(1).ToString("dd") + " ", calendar);
            Assert.Contains("! : No events for this day. [OK]", Phone.After(screen, "date " + Built.Day(100)));
            var sunday = Phone.After(screen, "date " + Next(DayOfWeek.Sunday));
            Assert.Contains("== Class Details ==", sunday);
            Assert.Contains("Start Date: " + Next(DayOfWeek.Sunday) + " 10:00", sunday);
            Assert.Contains("Trainer Name: Tom Reed", sunday);
            var monday = Phone.After(screen, "date " + Next(DayOfWeek.Monday));
            Assert.Contains("== " + Next(DayOfWeek.Monday) + " ==", monday);
            Assert.Contains("1. Spin | Tom Reed | " + Next(DayOfWeek.Monday) + " 07:00 - 08:00", monday);
            Assert.Contains("3. Yoga | Nina Park |", monday);
        }

        [Fact]
        public void BookingChoosesASeatAndCancelsAndAsksSignedOutUsersToLogIn()
        {
            using var server = new GymServer();
            // Carla opens Spin twice in one run, once to book seat 2 and once to cancel, so the
            // screen holds both the unbooked and the booked view.
            var screen = Phone.Run(server.Url, server.Home("carla", "carla1"), OpenTomorrowsSpin
                .Concat(new[] { "tap BOOK NOW", "answer 2" }).Concat(OpenTomorrowsSpin).Concat(new[] { "tap CANCEL", "answer Yes" }).ToArray());

            var unbooked = Phone.After(screen, "pick 1");
            Assert.Contains("Available Places\n0/2\n[BOOK NOW]", unbooked);
            Assert.DoesNotContain("[CANCEL]", unbooked);
            Assert.Contains("! Please Choose your seat: [1] [2] [Cancel]", Phone.After(screen, "tap BOOK NOW"));
            Assert.Contains("Success: Booking Completed", Phone.After(screen, "answer 2"));
            var booked = Phone.After(screen, "pick 1", 2);
            Assert.Contains("[CANCEL]", booked);
            Assert.DoesNotContain("[BOOK NOW]", booked);
            Assert.Contains("! Logout: Are you sure you want to cancel? [Yes] [Cancel]", Phone.After(screen, "tap CANCEL"));
            Assert.Contains("Success: Cancel Completed", Phone.After(screen, "answer Yes"));
            Assert.Contains("booking: carla booked Spin " + Tomorrow, server.Log);

            var signedOut = Phone.Run(server.Url, Built.Home(), OpenTomorrowsSpin.Concat(new[] { "tap PLEASE LOGIN FIRST" }).ToArray());
            Assert.Contains("[Please Login First]", Phone.After(signedOut, "pick 1"));
            var login = Phone.After(signedOut, "tap PLEASE LOGIN FIRST");
            Assert.Contains("== Login ==", login);
            Assert.DoesNotContain("! ", login);
        }

        [Fact]
        public void BookingFailsForAClassBookedTwiceATakenSeatAndAFullClass()
        {
            using var server = new GymServer();
            // Emma and Carla are left at the seat dialog before anyone books, so the seats they
            // pick later are checked against bookings other phones made meanwhile.
            var emma = new Phone(server.Url, server.Home("emma", "emma1")).Type(OpenTomorrowsSpin).Type("tap BOOK NOW").WaitFor("! Please Choose your seat");
            var carla = new Phone(server.Url, server.Home("carla", "carla1")).Type(OpenTomorrowsSpin).Type("tap BOOK NOW").WaitFor("! Please Choose your seat");
            Phone.Run(server.Url, server.Home("carla", "carla1"), OpenTomorrowsSpin.Concat(new[] { "tap BOOK NOW", "answer 1" }).ToArray());

            // Carla's own second run has just booked seat 1, and PerformBooking looks for the
            // user's existing booking before it looks at seats, so her stale choice fails as a
            // double booking.
            Assert.Contains("Error: You already booked this class", carla.Type("answer 2").Quit());
            emma.Type("answer 1", "tap BOOK NOW").WaitFor("! Please Choose your seat", 2);
            Phone.Run(server.Url, server.Home("daniel", "daniel1"), OpenTomorrowsSpin.Concat(new[] { "tap BOOK NOW", "answer 2" }).ToArray());
            var screen = emma.Type("answer 2").Quit();
            // With only seat 1 taken, choosing it fails on the seat; once Daniel takes seat 2, two
            // bookings fill capacity two, and PerformBooking tests fullness first, so seat 2
            // reports a full class.
            Assert.Contains("Error: Seat 1 is taken", Phone.After(screen, "answer 1"));
            Assert.Contains("Error: The class is full", Phone.After(screen, "answer 2"));
        }
    }
}
