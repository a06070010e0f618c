// Stand-in for the phone that runs the app: a text screen and touch commands typed on the console.
// It runs the main thread, settles after each command, prints the shown page and shows the alerts
// and action sheets that the app opens, for the user to answer.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using LaavorRatingSwap;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace Phone
{
    public static class Phone
    {
        /// <summary>
        /// Renderers that a head project gives for views of its own: the lines a view shows.
        /// </summary>
        public static readonly Dictionary<Type, Func<View, IEnumerable<string>>> Renderers = new Dictionary<Type, Func<View, IEnumerable<string>>>();

        /// <summary>
        /// Work queued here runs only while Settle drains it between commands, unlike a phone,
        /// whose main loop never stops. Work posted while the console waits for input waits for the
        /// next command.
        /// </summary>
        private static readonly BlockingCollection<Action> MainQueue = new BlockingCollection<Action>();
        private static readonly List<object> OpenDialogs = new List<object>();
        private static readonly object Subscriber = new object();
        private static Thread _mainThread;
        private static Page _shownPage;

        internal static bool OnMainThread => Thread.CurrentThread == _mainThread;

        internal static void Post(Action action) => MainQueue.Add(action);

        /// <summary>
        /// Sets the platform up, creates and starts the app, then takes commands from the console
        /// until "quit" or the end of input.
        /// </summary>
        public static void Run(Func<Application> createApp)
        {
            _mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) => OpenDialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, args) => OpenDialogs.Add(args));

            var app = createApp();
            EnablePlatform();
            app.SendStart();
            Settle();
            PrintScreen();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line.Equals("quit", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                // A command typed at a terminal is on the screen already; one read from a script is
                // shown before its answer.
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("? " + e.Message);
                }
                Settle();
                PrintScreen();
            }
        }

        /// <summary>
        /// Runs main-thread work until none has come for 1.5 s (30 s at most), telling pages when
        /// they appear and disappear.
        /// </summary>
        private static void Settle()
        {
            // Only the single shown page hears of appearing or disappearing, and only once the
            // queue is idle, whereas a phone tells each page as it is shown or hidden. Work still
            // arriving after 30 s waits for the next command.
            var end = DateTime.UtcNow.AddSeconds(30);
            while (DateTime.UtcNow < end)
            {
                if (MainQueue.TryTake(out var action, 1500))
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("? the app failed: " + e.Message);
                    }
                    EnablePlatform();
                    continue;
                }
                var shown = ShownPage();
                if (shown == _shownPage)
                {
                    return;
                }
                _shownPage?.SendDisappearing();
                _shownPage = shown;
                shown?.SendAppearing();
                EnablePlatform();
            }
        }

        /// <summary>
        /// Pages show alerts only once the platform is enabled for them.
        /// </summary>
        private static void EnablePlatform()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
            {
                return;
            }
            foreach (var page in new[] { main }.Concat(main.Navigation.ModalStack).Concat(main.Navigation.NavigationStack))
            {
                ((IVisualElementController)page).IsPlatformEnabled = true;
            }
        }

        private static Page ShownPage()
        {
            var page = Application.Current?.MainPage;
            if (page == null)
            {
                return null;
            }
            if (page.Navigation.ModalStack.Count > 0)
            {
                page = page.Navigation.ModalStack.Last();
            }
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
            {
                page = container.CurrentPage;
            }
            return page;
        }

        private static void PrintScreen()
        {
            var page = ShownPage();
            var screen = new StringBuilder();
            screen.AppendLine("== " + page?.Title + " ==");
            var rowTexts = new List<string>();
            var row = 0;
            foreach (var (element, elementRow) in Views(page))
            {
                if (elementRow != row && rowTexts.Count > 0)
                {
                    screen.AppendLine(row + ". " + string.Join(" | ", rowTexts));
                    rowTexts.Clear();
                }
                row = elementRow;
                foreach (var text in Render(element))
                {
                    if (row > 0)
                    {
                        rowTexts.Add(text);
                    }
                    else
                    {
                        screen.AppendLine(text);
                    }
                }
            }
            if (rowTexts.Count > 0)
            {
                screen.AppendLine(row + ". " + string.Join(" | ", rowTexts));
            }
            foreach (var dialog in OpenDialogs)
            {
                screen.AppendLine(DialogText(dialog));
            }
            Console.Write(screen.ToString());
        }

        private static string DialogText(object dialog)
        {
            if (dialog is AlertArguments alert)
            {
                var buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => "[" + b + "]");
                return "! " + alert.Title + ": " + alert.Message + " " + string.Join(" ", buttons);
            }
            var sheet = (ActionSheetArguments)dialog;
            var choices = sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null).Select(b => "[" + b + "]");
            return "! " + sheet.Title + ": " + string.Join(" ", choices);
        }

        /// <summary>
        /// The visible views of a page in screen order, each with the number of the list row it
        /// stands in (0 outside lists); rows are numbered across all lists of the page.
        /// </summary>
        private static List<(Element, int)> Views(Element root)
        {
            var views = new List<(Element, int)>();
            var rowCount = 0;
            void Walk(Element element, int row)
            {
                // A hidden view is skipped with all its children. Views of kinds other than those
                // handled below are not walked further, so their children never show or take taps,
                // unlike on a phone.
                if (element == null || element is VisualElement visual && !visual.IsVisible)
                {
                    return;
                }
                views.Add((element, row));
                if (element is ListView list)
                {
                    Walk(list.Header as View, row);
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (var i = 0; i < cells.Count; i++)
                    {
                        rowCount++;
                        var cell = cells[i];
                        views.Add((cell, rowCount));
                        Walk((cell as ViewCell)?.View, rowCount);
                    }
                    Walk(list.Footer as View, row);
                    return;
                }
                if (element is IViewContainer<View> || element is ContentPage || element is ScrollView || element is ContentView)
                {
                    IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
                    if (element is Grid)
                    {
                        children = children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).ToList();
                    }
                    foreach (var child in children)
                    {
                        Walk(child, row);
                    }
                }
            }
            Walk(root, 0);
            return views;
        }

        private static string FileOf(ImageSource source) => (source as FileImageSource)?.File;

        private static IEnumerable<string> Render(Element element)
        {
            for (var type = element.GetType(); type != null; type = type.BaseType)
            {
                if (Renderers.TryGetValue(type, out var renderer))
                {
                    return renderer((View)element);
                }
            }
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    return string.IsNullOrEmpty(text) ? new string[0] : new[] { text };
                case Button button:
                    return new[] { "[" + (string.IsNullOrEmpty(button.Text) ? FileOf(button.ImageSource) : button.Text) + "]" };
                case ImageButton imageButton:
                    return new[] { "[" + FileOf(imageButton.Source) + "]" };
                case Entry entry:
                    return new[] { "<" + entry.Placeholder + ": " + (entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "***" : entry.Text) + ">" };
                case Editor editor:
                    return new[] { "<" + editor.Placeholder + ": " + editor.Text + ">" };
                case SearchBar searchBar:
                    return new[] { "<" + searchBar.Placeholder + ": " + searchBar.Text + ">" };
                case TimePicker timePicker:
                    return new[] { "{" + timePicker.Time.ToString(@"hh\:mm") + "}" };
                case TextCell textCell:
                    return new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t));
                case RadCalendar calendar:
                    return CalendarLines(calendar);
                case ZXingBarcodeImageView barcode:
                    return BarcodeLines(barcode);
                case RatingImage stars:
                    return new[] { "stars: " + stars.Value + " of " + stars.ItemsNumber };
                case CarouselView carousel:
                    return new[] { "carousel: " + (carousel.ItemsSource?.Cast<object>().Count() ?? 0) + " photos" };
            }
            // A view with neither a head-project renderer nor a case above, such as an Image or a
            // Switch, shows no line at all.
            return new string[0];
        }

        private static IEnumerable<string> CalendarLines(RadCalendar calendar)
        {
            // Always the month of today's date, whatever month the calendar has been moved to, so
            // appointments in other months are never listed, unlike a RadCalendar on a phone,
            // which can be paged to them.
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var appointments = (calendar.AppointmentsSource ?? new object[0]).OfType<IAppointment>()
                .Where(a => a.StartDate.Year == month.Year && a.StartDate.Month == month.Month)
                .OrderBy(a => a.StartDate).ToList();
            var lines = new List<string> { "calendar: " + month.ToString("MMMM yyyy", CultureInfo.InvariantCulture), " Mo  Tu  We  Th  Fr  Sa  Su" };
            var week = new StringBuilder(new string(' ', 4 * (((int)month.DayOfWeek + 6) % 7)));
            for (var day = month; day.Month == month.Month; day = day.AddDays(1))
            {
                week.Append(day.Day.ToString().PadLeft(3)).Append(appointments.Any(a => a.StartDate.Date == day) ? "*" : " ");
                if (day.DayOfWeek == DayOfWeek.Sunday)
                {
                    lines.Add(week.ToString().TrimEnd());
                    week.Clear();
                }
            }
            lines.Add(week.ToString().TrimEnd());
            lines.AddRange(appointments.Select(a => a.StartDate.ToString("dd HH:mm") + " " + a.Title));
            return lines.Where(l => l.Length > 0);
        }

        /// <summary>
        /// The code drawn in text blocks, two rows of modules a line.
        /// </summary>
        private static IEnumerable<string> BarcodeLines(ZXingBarcodeImageView barcode)
        {
            var matrix = new MultiFormatWriter().encode(barcode.BarcodeValue, barcode.BarcodeFormat, 0, 0);
            for (var y = 0; y < matrix.Height; y += 2)
            {
                var line = new StringBuilder();
                for (var x = 0; x < matrix.Width; x++)
                {
                    var top = matrix[x, y];
                    var bottom = y + 1 < matrix.Height && matrix[x, y + 1];
                    line.Append(top ? (bottom ? '█' : '▀') : (bottom ? '▄' : ' '));
                }
                yield return line.ToString();
            }
        }

        private static void Execute(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2);
            var command = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            var views = Views(ShownPage());
            switch (command)
            {
                case "tap":
                    Tap(views, rest);
                    break;
                case "type":
                    var typed = Regex.Match(rest, "^(\"[^\"]*\"|\\S+)\\s*(.*)$");
                    var field = Unquote(typed.Groups[1].Value);
                    var inputs = views.Select(v => v.Item1).Where(v => v is InputView).Cast<InputView>().ToList();
                    // Typing sets Text only: TextChanged fires, but Completed, which a phone's
                    // return key raises, never does.
                    var input = int.TryParse(field, out var number)
                        ? inputs.ElementAtOrDefault(number - 1)
                        : inputs.FirstOrDefault(v => string.Equals(PlaceholderOf(v), field, StringComparison.OrdinalIgnoreCase));
                    (input ?? throw new InvalidOperationException("no field " + field + " here")).Text = Unquote(typed.Groups[2].Value);
                    break;
                case "pick":
                    // Setting SelectedItem raises ItemSelected as a tap on the row would, but
                    // ItemTapped is never raised.
                    var cell = views.Where(v => v.Item1 is Cell).Select(v => (Cell)v.Item1).ElementAtOrDefault(int.Parse(rest) - 1)
                        ?? throw new InvalidOperationException("no row " + rest + " here");
                    ((ListView)cell.Parent).SelectedItem = cell.BindingContext;
                    break;
                case "date":
                    var calendar = views.Select(v => v.Item1).OfType<RadCalendar>().FirstOrDefault()
                        ?? throw new InvalidOperationException("no calendar here");
                    calendar.SelectedDate = DateTime.ParseExact(rest, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    break;
                case "time":
                    var timeParts = rest.Split(' ');
                    var picker = views.Select(v => v.Item1).OfType<TimePicker>().ElementAtOrDefault(int.Parse(timeParts[0]) - 1)
                        ?? throw new InvalidOperationException("no time picker " + timeParts[0] + " here");
                    picker.Time = TimeSpan.ParseExact(timeParts[1], @"hh\:mm", CultureInfo.InvariantCulture);
                    break;
                case "stars":
                    var stars = views.Select(v => v.Item1).OfType<RatingImage>().FirstOrDefault()
                        ?? throw new InvalidOperationException("no stars here");
                    stars.Value = int.Parse(rest);
                    break;
                case "answer":
                    Answer(Unquote(rest));
                    break;
                case "back":
                    // Pops the top modal page, else the top pushed page, without asking the page's
                    // OnBackButtonPressed as the Android back key does. On the root page it does
                    // nothing rather than leaving the app.
                    var navigation = Application.Current.MainPage.Navigation;
                    if (navigation.ModalStack.Count > 0)
                    {
                        navigation.PopModalAsync();
                    }
                    else if (navigation.NavigationStack.Count > 1)
                    {
                        navigation.PopAsync();
                    }
                    break;
                default:
                    throw new InvalidOperationException("unknown command " + command);
            }
        }

        private static string PlaceholderOf(InputView input)
        {
            switch (input)
            {
                case Entry entry: return entry.Placeholder;
                case Editor editor: return editor.Placeholder;
                case SearchBar searchBar: return searchBar.Placeholder;
            }
            return null;
        }

        private static string Unquote(string text) => text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;

        /// <summary>
        /// Taps the Nth visible button or label showing TEXT: a label's tap gesture, else the
        /// button in the same layout (the caption of a menu tile).
        /// </summary>
        private static void Tap(List<(Element, int)> views, string rest)
        {
            var match = Regex.Match(rest, @"^(.*?)(?:\s+#(\d+))?$");
            var text = Unquote(match.Groups[1].Value);
            var nth = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 1;
            bool Shows(Element element)
            {
                switch (element)
                {
                    case Button button:
                        return string.Equals(string.IsNullOrEmpty(button.Text) ? FileOf(button.ImageSource) : button.Text, text, StringComparison.OrdinalIgnoreCase);
                    case ImageButton imageButton:
                        return string.Equals(FileOf(imageButton.Source), text, StringComparison.OrdinalIgnoreCase);
                    case Label label:
                        return string.Equals(Render(label).FirstOrDefault(), text, StringComparison.OrdinalIgnoreCase);
                }
                return false;
            }
            var target = views.Select(v => v.Item1).Where(Shows).ElementAtOrDefault(nth - 1)
                ?? throw new InvalidOperationException("nothing shows " + text + " here");
            switch (target)
            {
                case Button button:
                    button.SendClicked();
                    break;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    break;
                case Label label:
                    var taps = label.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    if (taps.Count > 0)
                    {
                        taps.ForEach(t => t.SendTapped(label));
                    }
                    else
                    {
                        ((label.Parent as Layout<View>)?.Children.OfType<Button>().FirstOrDefault()
                            ?? throw new InvalidOperationException(text + " does nothing")).SendClicked();
                    }
                    break;
            }
        }

        private static void Answer(string button)
        {
            // Only the oldest open dialog can be answered; later ones wait behind it.
            var dialog = OpenDialogs.FirstOrDefault() ?? throw new InvalidOperationException("no alert is open");
            if (dialog is AlertArguments alert)
            {
                if (string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase))
                {
                    alert.SetResult(true);
                }
                else if (string.Equals(button, alert.Cancel, StringComparison.OrdinalIgnoreCase))
                {
                    alert.SetResult(false);
                }
                else
                {
                    throw new InvalidOperationException("the alert has no button " + button);
                }
            }
            else
            {
                var sheet = (ActionSheetArguments)dialog;
                var choice = sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel })
                    .FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase))
                    ?? throw new InvalidOperationException("the action sheet has no button " + button);
                sheet.SetResult(choice);
            }
            OpenDialogs.Remove(dialog);
        }

        private class MainThreadContext : SynchronizationContext
        {
            /// <summary>
            /// Send is not overridden, so it runs the callback at once on the calling thread, while
            /// Post queues it for Settle.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
