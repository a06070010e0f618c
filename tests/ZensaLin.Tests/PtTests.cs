/*
 * Tests private-training scheduling as seen by different roles: an administrator, trainers, sales
 * staff and clients. Each test starts a fresh server, runs one or more phones with stored users,
 * and checks the screen slices and the server log. `AddTomorrow` builds the command sequence for
 * adding a session for tomorrow. `Today` and `Tomorrow` are computed once, when the class is first
 * used.
 */
using System;
using System.Linq;

namespace ZensaLin.Tests
{
    public class PtTests
    {
        private static readonly string Today = Built.Day(0);
        private static readonly string Tomorrow = Built.Day(1);

        /// <summary>
        /// Adds a session tomorrow from 15:00 to 16:00 as the administrator: rows 1 to 3 are the
        /// clients (Carla, Daniel, Emma), rows 4 and 5 the available trainers (Tom, Nina).
        /// </summary>
        private static string[] AddTomorrow(string button, int clientRow, int trainerRow = 4) => new[]
        {
            "tap PT SCHEDULES", "date " + Tomorrow, "tap " + button, "time 1 15:00", "time 2 16:00",
            "tap CHECK AVAILABLE TRAINERS", "pick " + trainerRow, "pick " + clientRow, "tap SCHEDULE " + button.Substring(4)
        };

        [Fact]
        public void PtScheduleShowsTheSessionsTheirDayAndSearchesByClient()
        {
            using var server = new GymServer();
            var screen = Phone.Run(server.Url, server.Home("admin", "admin1"), "tap PT SCHEDULES", "date " + Tomorrow, "type \"Client Name\" EMMA");

            // The first view of the schedule shows today's two-digit day of the month next to the
            // 10:00 session.
            Assert.Contains(DateTime.Today.ToString("dd") + " 10:00 PT - Tom Reed", Phone.After(screen, "tap PT SCHEDULES"));
            var day = Phone.After(screen, "date " + Tomorrow);
            Assert.Contains("== Available PTs " + Tomorrow + " ==", day);
            // The administrator sees a Cancel control on each session, followed by the two add
            // buttons.
            Assert.Contains("1. PT - Tom Reed | Carla Mendes | [Cancel]\n2. FA - Nina Park | Emma Lindqvist | [Cancel]\n[ADD PT SESSION]\n[ADD FA SESSION]", day);
            var found = Phone.After(screen, "type \"Client Name\" EMMA");
            Assert.Contains("1. FA - Nina Park | Emma Lindqvist", found);
            // The search is typed in capitals and still finds the client, and the other client's
            // session is filtered out.
            Assert.DoesNotContain("Carla", found);
        }

        [Fact]
        public void TrainersMarkSessionsConductedOrNoShowAndStaffCancel()
        {
            using var server = new GymServer();
            var tom = Phone.Run(server.Url, server.Home("tom", "tom1"), "tap PT SCHEDULES", "date " + Today, "tap Conducted");
            // The trainer's own session shows No Show and Conducted controls instead of Cancel.
            Assert.Contains("1. PT - Tom Reed | Carla Mendes | [No Show] | [Conducted]", Phone.After(tom, "date " + Today));
            Assert.Contains("Success: Updated", Phone.After(tom, "tap Conducted"));
            var nina = Phone.Run(server.Url, server.Home("nina", "nina1"), "tap PT SCHEDULES", "date " + Tomorrow, "tap No Show");
            Assert.Contains("Success: Updated", Phone.After(nina, "tap No Show"));
            var admin = Phone.Run(server.Url, server.Home("admin", "admin1"), "tap PT SCHEDULES", "date " + Tomorrow, "tap Cancel", "tap PT SCHEDULES", "date " + Tomorrow);

            Assert.Contains("Success: Updated", Phone.After(admin, "tap Cancel"));
            // After the cancel, the day's two entries are expected without their Cancel controls.
            Assert.Contains("1. PT - Tom Reed | Carla Mendes\n2. FA - Nina Park | Emma Lindqvist\n", Phone.After(admin, "date " + Tomorrow, 2));
            // The log lines record each change with the remaining PT count after it, for example 0
            // left after the conducted session.
            Assert.Contains("session: PT 2 of carla is attended, by tom; remaining PT 0", server.Log);
            Assert.Contains("session: FA 4 of emma is no show, by nina; remaining PT 3", server.Log);
            Assert.Contains("session: PT 3 of carla is cancelled, by admin", server.Log);
        }

        [Fact]
        public void StaffAddPtAndFaSessionsWithAnAvailableTrainerForAClient()
        {
            using var server = new GymServer();
            // Runs a full PT add for client row 1 with trainer row 4. It then runs only the first
            // six steps of an FA add, ending at CHECK AVAILABLE TRAINERS, and continues with
            // client-name searches, two picks and the scheduling tap.
            var screen = Phone.Run(server.Url, server.Home("admin", "admin1"), AddTomorrow("ADD PT SESSION", 1)
                .Concat(AddTomorrow("ADD FA SESSION", 1, 5).Take(6)).Concat(new[] { "type \"Client Name\" zzz", "type \"Client Name\" \"\"", "type \"Client Name\" carl", "pick 1", "pick 2", "tap SCHEDULE FA SESSION" }).ToArray());

            var trainers = Phone.After(screen, "tap CHECK AVAILABLE TRAINERS");
            Assert.Contains("Available Clients\n1. Carla Mendes | 555 0145 | Status: Active | Remaining PT: 1\n2. Daniel Okafor", trainers);
            Assert.Contains("Available Trainers\n4. Tom Reed\n5. Nina Park", trainers);
            Assert.Contains("Success: Done", Phone.After(screen, "tap SCHEDULE PT SESSION"));
            Assert.Contains("== Add Private Training ==", Phone.After(screen, "tap ADD FA SESSION"));
            // With the first trainer now booked for the same slot, the second check lists only the
            // other trainer.
            Assert.Contains("Available Trainers\n4. Nina Park\n", Phone.After(screen, "tap CHECK AVAILABLE TRAINERS", 2));
            // A search that matches nothing shows the empty text; an empty quoted value brings the
            // full list back.
            Assert.Contains("Available Clients\nNo Clients Available\n", Phone.After(screen, "type \"Client Name\" zzz"));
            Assert.Contains("Available Clients\n1. Carla Mendes", Phone.After(screen, "type \"Client Name\" \"\""));
            Assert.Contains("Success: Done", Phone.After(screen, "tap SCHEDULE FA SESSION"));
            Assert.Contains("session: PT 5 of carla with tom on " + Tomorrow + " 15:00 - 16:00 added by admin", server.Log);
            Assert.Contains("session: FA 6 of carla with nina on " + Tomorrow + " 15:00 - 16:00 added by admin", server.Log);
        }

        [Fact]
        public void SessionsAreRefusedForAnEndedMembershipADebtNoPtLeftOrABusyTrainer()
        {
            using var server = new GymServer();
            // Adds sessions for client rows 2 and 3. The first is refused because the membership
            // has ended, the second because a payment is pending.
            var admin = Phone.Run(server.Url, server.Home("admin", "admin1"), AddTomorrow("ADD PT SESSION", 2).Concat(AddTomorrow("ADD PT SESSION", 3)).ToArray());
            Assert.Contains("Error: You cannot book a session because your membership is expired", Phone.After(admin, "tap SCHEDULE PT SESSION"));
            Assert.Contains("Error: You cannot book a pt session. A pending payment needs to be settle", Phone.After(admin, "tap SCHEDULE PT SESSION", 2));

            // A trainer's add has no trainer pick, so "pick 1" chooses the client. The steps are:
            // an overlapping 10:30 add that is refused, marking today's session conducted, a
            // no-show that raises an alert, and another add that is refused because no PT sessions
            // remain.
            var tom = Phone.Run(server.Url, server.Home("tom", "tom1"), "tap PT SCHEDULES", "date " + Tomorrow, "tap ADD PT SESSION", "time 1 10:30", "time 2 11:30",
                "pick 1", "tap SCHEDULE PT SESSION", "tap PT SCHEDULES", "date " + Today, "tap Conducted", "tap PT SCHEDULES", "date " + Tomorrow, "tap No Show",
                "answer OK", "tap ADD PT SESSION", "time 1 15:00", "time 2 16:00", "pick 1", "tap SCHEDULE PT SESSION");
            Assert.Contains("Error: Could not Complete Action", Phone.After(tom, "tap SCHEDULE PT SESSION"));
            Assert.Contains("Success: Updated", Phone.After(tom, "tap Conducted"));
            Assert.Contains("! : No remaining pt sessions for this client. please contact your administrator [OK]", Phone.After(tom, "tap No Show"));
            Assert.Contains("Error: No remaining pt in your balance", Phone.After(tom, "tap SCHEDULE PT SESSION", 2));
            // No "added by" line in the log shows that none of the refused attempts created a
            // session.
            Assert.DoesNotContain("added by", server.Log);
        }

        [Fact]
        public void ClientsAreListedForStaffAndNarrowedByASearchOfMoreThanThreeLetters()
        {
            using var server = new GymServer();
            // A three-letter search leaves the list whole, while four letters narrow it.
            var screen = Phone.Run(server.Url, server.Home("sales", "sales1"), "tap CLIENTS", "type 1 car", "type 1 carl");

            var all = Phone.After(screen, "tap CLIENTS");
            Assert.Contains("1. Carla Mendes | Age: 34 | carla@mail.example | 555 0145 | Start: ", all);
            Assert.Contains("| Membership: Gold Annual\n2. Daniel Okafor", all);
            Assert.Contains("3. Emma Lindqvist", Phone.After(screen, "type 1 car"));
            var found = Phone.After(screen, "type 1 carl");
            Assert.Contains("1. Carla Mendes", found);
            Assert.DoesNotContain("Emma", found);
        }
    }
}
