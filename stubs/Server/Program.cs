// Stand-in for the gym's server, which cannot be had here: the endpoints under /Data/ that the
// app's DataController calls, answered from seed.json (loaded at start, dates relative to today)
// with every change kept in memory and printed as one line.
using System.Globalization;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var server = builder.Build();
var json = new JsonSerializerOptions();
var gym = JsonSerializer.Deserialize<GymState>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
var data = server.MapGroup("/Data");

void Post(string endpoint, Func<IFormCollection, User, object> answer) =>
    data.MapPost(endpoint, async (HttpRequest request) =>
    {
        var form = await request.ReadFormAsync();
        lock (gym)
        {
            return Results.Json(answer(form, gym.Who(form["authString"])), json);
        }
    });

data.MapGet("PopulateScheduleClasses", () =>
{
    var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
    var days = Enumerable.Range(0, (first.AddMonths(2) - first).Days).Select(d => first.AddDays(d));
    return Results.Json(days.SelectMany(gym.ClassesOn).Select(c => new { StartDate = c.Start, Title = c.Slot.Subject }), json);
});

Post("AuthenticateUser", (form, _) =>
{
    var user = gym.Users.FirstOrDefault(u => u.UserName == form["userName"] && u.Password == form["pass"]);
    return user == null ? new { IsAuthenticated = false } : user.AsMobUser();
});

Post("GetListEventsPerDay", (form, user) => gym.ClassesOn(GymState.Day(form["date"])).Select(c =>
{
    var bookings = gym.Bookings.Where(b => b.ClassId == c.Id).ToList();
    return new
    {
        SqlAppointmentId = c.Id, c.Slot.Subject, EmployeeName = c.Slot.Trainer, c.Start, c.End, Date = GymState.Text(c.Start, c.End),
        ClassCapacity = c.Slot.Capacity, ClassAttendeesNumber = bookings.Count, Stad = c.Slot.Studio, c.Slot.Gender, c.Slot.Location, c.Slot.IdLocation,
        IsPlaceBook = c.Slot.Seated, RemainingPlaces = Enumerable.Range(1, c.Slot.Capacity).Where(seat => bookings.All(b => b.Seat != seat)).ToList(),
        IsBookedByUser = bookings.Any(b => b.UserId == user?.Id)
    };
}).ToList());

Post("PerformBooking", (form, user) =>
{
    var session = gym.Class(form["classId"]);
    int.TryParse(form["positon"], out var seat);
    var bookings = gym.Bookings.Where(b => b.ClassId == session?.Id).ToList();
    var reason = user == null ? "Please Login First"
        : session == null ? "Unknown class"
        : session.Start < DateTime.Now ? "This class has already started"
        : bookings.Any(b => b.UserId == user.Id) ? "You already booked this class"
        : bookings.Count >= session.Slot.Capacity ? "The class is full"
        : session.Slot.Seated && (seat < 1 || seat > session.Slot.Capacity) ? "Please choose a seat"
        : session.Slot.Seated && bookings.Any(b => b.Seat == seat) ? "Seat " + seat + " is taken"
        : null;
    if (reason != null)
    {
        return new { Result = false, Reason = reason };
    }
    gym.Bookings.Add(new Booking { ClassId = session.Id, UserId = user.Id, Seat = session.Slot.Seated ? seat : 0 });
    Console.WriteLine($"booking: {user.UserName} booked {session.Slot.Subject} {GymState.Text(session.Start, session.End)}" + (session.Slot.Seated ? " seat " + seat : ""));
    return new { Result = true, Reason = "" };
});

Post("CancelBooking", (form, user) =>
{
    var booking = gym.Bookings.FirstOrDefault(b => b.ClassId.ToString() == form["classId"] && b.UserId == user?.Id);
    if (booking == null)
    {
        return new { Result = false, Reason = "You have no booking for this class" };
    }
    gym.Bookings.Remove(booking);
    Console.WriteLine($"booking: {user.UserName} cancelled class {booking.ClassId}");
    return new { Result = true, Reason = "" };
});

Post("GetPtSessionsList", (form, user) => gym.SessionsOf(user).Select(s => new { StartDate = s.StartAt, Title = gym.Subject(s) }).ToList());

Post("GetListPtPerDay", (form, user) => gym.SessionsOf(user).Where(s => s.StartAt.Date == GymState.Day(form["date"])).Select(s => new
{
    SqlAppointmentId = s.Id, Subject = gym.Subject(s), gym.User(s.ClientId).FullName, Start = s.StartAt, End = s.EndAt, Date = GymState.Text(s.StartAt, s.EndAt),
    ControlEnabled = s.Status == "scheduled", CancelBtn = s.Status == "scheduled" && s.StartAt > DateTime.Now
}).ToList());

Post("UpdatePtSession", (form, user) =>
{
    var command = form["cmdParam"].ToString().Split(',');
    var session = gym.SessionsOf(user).FirstOrDefault(s => command.Length == 2 && s.Id.ToString() == command[1]);
    if (session == null || session.Status != "scheduled" || command[0] != "Cancel" && user.Id != session.TrainerId)
    {
        return "false";
    }
    var client = gym.User(session.ClientId);
    if (command[0] == "Cancel")
    {
        session.Status = "cancelled";
    }
    else if (command[0] == "Attended" || command[0] == "Conducted")
    {
        if (client.Membership.RemainingPT <= 0)
        {
            return "nopt";
        }
        client.Membership.RemainingPT--;
        session.Status = command[0] == "Attended" ? "attended" : "no show";
        if (session.Status == "attended")
        {
            gym.Messages.Add(new Message
            {
                Id = gym.Messages.Count + 1, UserId = client.Id, IdPt = session.Id, Title = "Rate your " + session.Type + " session",
                Description = $"Please rate your {session.Type} session with {user.FullName} on {GymState.Text(session.StartAt, session.EndAt)}."
            });
        }
    }
    else
    {
        return "false";
    }
    Console.WriteLine($"session: {session.Type} {session.Id} of {client.UserName} is {session.Status}, by {user.UserName}; remaining PT {client.Membership.RemainingPT}");
    return "true";
});

Post("GetAvailableTrainers", (form, user) =>
{
    var (start, end) = (GymState.Time(form["startDate"]), GymState.Time(form["endDate"]));
    return user == null || start == null || end == null ? new List<object>()
        : gym.Users.Where(u => u.Role == "trainer" && !gym.Busy(u.Id, start.Value, end.Value)).Select(u => (object)new { u.FullName, u.Id }).ToList();
});

Post("AddPtSessions", (form, user) =>
{
    var (start, end, type) = (GymState.Time(form["startDate"]), GymState.Time(form["endDate"]), form["type"].ToString());
    var (trainer, client) = (gym.User(form["trainerId"]), gym.User(form["clientId"]));
    if (user == null || user.Role == "client" && client != user || user.Role == "trainer" && trainer != user
        || start == null || end == null || start >= end || trainer?.Role != "trainer" || client?.Membership == null || type != "PT" && type != "FA")
    {
        return "false";
    }
    if (client.Membership.EndAt < DateTime.Today)
    {
        return "exp";
    }
    if (client.Membership.PaymentsDue.Count > 0)
    {
        return "debt";
    }
    if (type == "PT" && client.Membership.RemainingPT <= 0)
    {
        return "nopt";
    }
    if (gym.Busy(trainer.Id, start.Value, end.Value))
    {
        return "false";
    }
    var session = new Session { Id = gym.Sessions.Max(s => s.Id) + 1, Type = type, TrainerId = trainer.Id, ClientId = client.Id, StartAt = start.Value, EndAt = end.Value, Status = "scheduled" };
    gym.Sessions.Add(session);
    Console.WriteLine($"session: {type} {session.Id} of {client.UserName} with {trainer.UserName} on {GymState.Text(session.StartAt, session.EndAt)} added by {user.UserName}");
    return "true";
});

Post("GetClientsList", (form, user) => user == null || user.Role == "client" ? new List<object>() : gym.Users.Where(u => u.Membership != null).Select(u => (object)new
{
    u.FullName, u.MobileNumber, u.Age, ClientNumber = u.Number.ToString(), u.Email, StartDate = GymState.Date(u.Membership.StartAt), EndDate = GymState.Date(u.Membership.EndAt),
    MembershipName = u.Membership.Name, JoinDate = GymState.Date(DateTime.Today.AddDays(u.Membership.JoinedInDays)), GenderName = u.Gender, u.Membership.Status,
    SalesExecutiveName = u.Membership.SalesExecutive, ClientID = u.Id, RemainingPT = u.Membership.RemainingPT.ToString()
}).ToList());

Post("GetMembershipInfo", (form, user) => user?.Membership == null ? new object() : new
{
    MembershipName = user.Membership.Name, StartDate = GymState.Date(user.Membership.StartAt), EndDate = GymState.Date(user.Membership.EndAt), user.Membership.Status,
    RemainingPT = user.Membership.RemainingPT.ToString(),
    PaymentsDue = user.Membership.PaymentsDue.Select(p => new { DateToAction = GymState.Date(DateTime.Today.AddDays(p.DueInDays)), AmountToPay = p.Amount, MembershipName = user.Membership.Name })
});

Post("GetUserMessages", (form, user) => gym.Messages.Where(m => m.UserId == user?.Id).OrderByDescending(m => m.Id)
    .Select(m => new { m.Id, m.IdPt, m.Title, m.Description }).ToList());

Post("SetPtRating", (form, user) =>
{
    var message = gym.Messages.FirstOrDefault(m => m.UserId == user?.Id && m.Id.ToString() == form["msgId"] && m.IdPt.ToString() == form["idPt"]);
    var session = gym.Sessions.FirstOrDefault(s => s.Id == message?.IdPt);
    if (session == null || !int.TryParse(form["rating"], out var rating) || rating < 1 || rating > 5)
    {
        return "0";
    }
    if (session.Rating != null)
    {
        return "1";
    }
    session.Rating = rating;
    Console.WriteLine($"rating: {user.UserName} rated {session.Type} {session.Id} with {rating} stars");
    return "2";
});

Post("SubmitRegistration", (form, user) =>
{
    string feedback = form["feedbackMsg"];
    if (user == null || string.IsNullOrWhiteSpace(feedback))
    {
        return false;
    }
    gym.Feedback.Add(feedback);
    Console.WriteLine($"feedback: from {user.UserName}: {feedback}");
    return true;
});

Post("GetLoyaltyPoints", (form, user) =>
{
    if (user == null)
    {
        return new object();
    }
    var done = new Dictionary<string, int>
    {
        ["booking"] = gym.Bookings.Count(b => b.UserId == user.Id),
        ["attended"] = gym.Sessions.Count(s => s.ClientId == user.Id && s.Status == "attended")
    };
    var points = gym.EarningRules.Sum(r => r.Points * done.GetValueOrDefault(r.Action));
    return new
    {
        UserPoints = points.ToString(CultureInfo.InvariantCulture),
        Gifts = gym.Gifts.Select(r => new { r.GiftDescription, r.Points }),
        LoyaltyPoints = gym.EarningRules.Select(r => new { r.GiftDescription, r.Points })
    };
});

Post("GetAboutUs", (form, user) =>
{
    var about = JsonSerializer.SerializeToNode(gym.Gym, json).AsObject();
    for (var i = 0; i < gym.Photos.Count && i < 5; i++)
    {
        about["Image" + (i + 1)] = gym.Photos[i];
    }
    return about;
});

Post("SetRegToken", (form, user) =>
{
    gym.Tokens[form["token"]] = user?.Id;
    Console.WriteLine($"token: {form["token"]} ({form["devType"]}) registered for {user?.UserName ?? "nobody"}");
    return true;
});

Post("LogOut", (form, user) =>
{
    if (user == null)
    {
        return false;
    }
    if (gym.Tokens.ContainsKey(form["token"]))
    {
        gym.Tokens[form["token"]] = null;
    }
    Console.WriteLine($"logout: {user.UserName}, token {form["token"]} dropped");
    return true;
});

server.Run();

public class GymState
{
    public Dictionary<string, object> Gym { get; set; }
    public List<string> Photos { get; set; }
    public List<ClassSlot> Timetable { get; set; }
    public List<User> Users { get; set; }
    public List<Session> Sessions { get; set; }
    public List<Message> Messages { get; set; }
    public List<Rule> Gifts { get; set; }
    public List<Rule> EarningRules { get; set; }
    public List<Booking> Bookings { get; } = new List<Booking>();
    public List<string> Feedback { get; } = new List<string>();
    public Dictionary<string, string> Tokens { get; } = new Dictionary<string, string>();

    public static DateTime Day(string text) =>
        DateTime.TryParseExact(text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day : DateTime.MinValue;

    public static DateTime? Time(string text) =>
        DateTime.TryParseExact(text, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var time) ? time : null;

    public static string Date(DateTime day) => day.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

    public static string Text(DateTime start, DateTime end) => start.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture) + " - " + end.ToString("HH:mm");

    /// <summary>
    /// The signed-in user that the stored MobUser JSON names, or null for nobody.
    /// </summary>
    public User Who(string authString)
    {
        try
        {
            var asked = JsonSerializer.Deserialize<User>(authString ?? "", new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            return Users.FirstOrDefault(u => u.UserName == asked?.UserName && u.Password == asked?.Password);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public User User(string id) => Users.FirstOrDefault(u => u.Id == id);

    /// <summary>
    /// The classes of a day from the weekly timetable; a class id is the day and the slot's
    /// place in the timetable, so it stays the same between runs.
    /// </summary>
    public IEnumerable<ClassOnDay> ClassesOn(DateTime day) =>
        Timetable.Select((slot, index) => (slot, index)).Where(s => s.slot.Day == day.DayOfWeek.ToString()).Select(s => new ClassOnDay
        {
            Id = int.Parse(day.ToString("yyMMdd")) * 100 + s.index, Slot = s.slot,
            Start = day + TimeSpan.Parse(s.slot.Start), End = day + TimeSpan.Parse(s.slot.End)
        });

    public ClassOnDay Class(string id) =>
        int.TryParse(id, out var number) && DateTime.TryParseExact((number / 100).ToString("D6"), "yyMMdd", null, DateTimeStyles.None, out var day)
            ? ClassesOn(day).FirstOrDefault(c => c.Id == number) : null;

    public IEnumerable<Session> SessionsOf(User user) => user == null ? Enumerable.Empty<Session>()
        : Sessions.Where(s => user.Role == "administrator" || user.Role == "sales executive" || s.ClientId == user.Id || s.TrainerId == user.Id);

    public string Subject(Session session) => session.Type + " - " + User(session.TrainerId).FullName;

    public bool Busy(string trainerId, DateTime start, DateTime end) =>
        Sessions.Any(s => s.TrainerId == trainerId && s.Status == "scheduled" && s.StartAt < end && start < s.EndAt);
}

public class ClassSlot
{
    public string Day { get; set; }
    public string Start { get; set; }
    public string End { get; set; }
    public string Subject { get; set; }
    public string Trainer { get; set; }
    public string Location { get; set; }
    public string IdLocation { get; set; }
    public string Studio { get; set; }
    public int Capacity { get; set; }
    public bool Seated { get; set; }
    public string Gender { get; set; }
}

public class ClassOnDay
{
    public int Id { get; set; }
    public ClassSlot Slot { get; set; }
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
}

public class User
{
    public string Id { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Role { get; set; }
    public string FullName { get; set; }
    public int Number { get; set; }
    public string DefaultLocation { get; set; }
    public string MobileNumber { get; set; }
    public string Age { get; set; }
    public string Email { get; set; }
    public string Gender { get; set; }
    public Membership Membership { get; set; }

    public object AsMobUser() => new { UserName, Password, UserId = Id, Role, IsAuthenticated = true, IsClient = Role == "client", FullName, DefaultLocation, Number };
}

public class Membership
{
    public string Name { get; set; }
    public int StartInDays { get; set; }
    public int EndInDays { get; set; }
    public int JoinedInDays { get; set; }
    public string Status { get; set; }
    public string SalesExecutive { get; set; }
    public int RemainingPT { get; set; }
    public List<Payment> PaymentsDue { get; set; }
    public DateTime StartAt => DateTime.Today.AddDays(StartInDays);
    public DateTime EndAt => DateTime.Today.AddDays(EndInDays);
}

public class Payment
{
    public int DueInDays { get; set; }
    public string Amount { get; set; }
}

public class Session
{
    public int Id { get; set; }
    public string Type { get; set; }
    public string TrainerId { get; set; }
    public string ClientId { get; set; }
    public int InDays { get; set; }
    public string Start { get; set; }
    public string End { get; set; }
    public string Status { get; set; }
    public int? Rating { get; set; }
    private DateTime? _startAt, _endAt;
    public DateTime StartAt { get => _startAt ?? DateTime.Today.AddDays(InDays) + TimeSpan.Parse(Start); set => _startAt = value; }
    public DateTime EndAt { get => _endAt ?? DateTime.Today.AddDays(InDays) + TimeSpan.Parse(End); set => _endAt = value; }
}

public class Message
{
    public int Id { get; set; }
    public string UserId { get; set; }
    public int IdPt { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
}

public class Rule
{
    public string GiftDescription { get; set; }
    public double Points { get; set; }
    public string Action { get; set; }
}

public class Booking
{
    public int ClassId { get; set; }
    public string UserId { get; set; }
    public int Seat { get; set; }
}
