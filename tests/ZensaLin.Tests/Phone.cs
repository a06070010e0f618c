/*
 * Starts built projects of the repository as child processes and talks to them through their
 * standard streams. `Built` finds the build output from the test assembly's folder and launches
 * dotnet with input, output and error redirected. `GymServer` runs the server project on a free
 * loopback port and creates stored sign-in files by posting to it. `Phone` runs the host app with
 * its own home folder, writes commands to its input and collects everything it prints. A phone
 * gets its commands and then `Quit`, which waits for the process to exit before returning the
 * screen. `After` then slices that screen by command echoes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ZensaLin.Tests
{
    /// <summary>
    /// Runs a built project of this repository as the README starts it.
    /// </summary>
    public static class Built
    {
        /// <summary>
        /// The trailing slash is trimmed so that `GetDirectoryName` returns the parent folder, not
        /// the folder itself.
        /// </summary>
        private static readonly string Output = AppContext.BaseDirectory.TrimEnd('/');
        /// <summary>
        /// Goes five levels up from a test output folder such as
        /// tests/ZensaLin.Tests/bin/Debug/net10.0 to the repository root.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(Output, "../../../../.."));
        /// <summary>
        /// The folder above the framework folder names the build configuration, so each project
        /// runs from the same configuration as the tests.
        /// </summary>
        private static readonly string Configuration = Path.GetFileName(Path.GetDirectoryName(Output));

        public static Process Start(string project, string dll, string arguments, string home = null)
        {
            // The dll path is root/project/bin/configuration/net10.0/dll. It is quoted so that
            // spaces in it survive, and the arguments follow it.
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(Root, project, "bin", Configuration, "net10.0", dll) + "\" " + arguments)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            // HOME is set only when a home is given, so each phone reads and writes Auth.txt and
            // token.txt in the test's own folder.
            if (home != null)
            {
                start.Environment["HOME"] = home;
            }
            return Process.Start(start);
        }

        /// <summary>
        /// A home folder of the test's own.
        /// </summary>
        public static string Home() => Directory.CreateTempSubdirectory("zensalin").FullName;

        /// <summary>
        /// A day counted from today as the phone's date command takes it.
        /// </summary>
        public static string Day(int inDays) => DateTime.Today.AddDays(inDays).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

        public static StringBuilder Collect(Process process)
        {
            var output = new StringBuilder();
            // Output and error lines arrive on other threads, so each append locks the builder.
            // The `Screen` and `Log` getters take the same lock, and both streams interleave in
            // arrival order.
            DataReceivedEventHandler add = (s, e) => { lock (output) { output.AppendLine(e.Data); } };
            process.OutputDataReceived += add;
            process.ErrorDataReceived += add;
            // Reading starts only after both handlers are attached, so no early line is lost.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return output;
        }
    }

    /// <summary>
    /// The gym server stand-in on a free loopback port, fresh from its seed for each test.
    /// </summary>
    public sealed class GymServer : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _log;

        public GymServer()
        {
            // Binding port 0 lets the system choose a free port. The listener is stopped right
            // away so that the server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The app receives the base URL with the /Data/ path, and `Post` appends endpoint
            // names to it.
            Url = "http://127.0.0.1:" + port + "/Data/";
            _process = Built.Start("stubs/Server", "Server.dll", "--urls http://127.0.0.1:" + port);
            _log = Built.Collect(_process);
            // Polls the log every 100 ms, for up to 300 tries (about 30 seconds), until the server
            // prints its listening line. It fails at once if the process exits.
            for (var tries = 0; !Log.Contains("Now listening"); tries++)
            {
                Assert.True(tries < 300 && !_process.HasExited, "the server did not start: " + Log);
                Thread.Sleep(100);
            }
        }

        public string Url { get; }

        public string Log
        {
            get { lock (_log) { return _log.ToString(); } }
        }

        public string Post(string endpoint, params (string, string)[] form)
        {
            var content = new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
            // Blocks until the POST completes and returns the response body as text.
            return new HttpClient().PostAsync(Url + endpoint, content).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// A home folder of the test's own where the user is stored as the app stores it at sign-in.
        /// </summary>
        public string Home(string userName, string password)
        {
            var home = Built.Home();
            // The sign-in response body is written unchanged as Auth.txt, the file the app reads
            // as its stored user.
            File.WriteAllText(Path.Combine(home, "Auth.txt"), Post("AuthenticateUser", ("userName", userName), ("pass", password)));
            return home;
        }

        public void Dispose()
        {
            // `Kill(true)` ends the whole process tree, not only the dotnet process.
            _process.Kill(true);
        }
    }

    /// <summary>
    /// The start (the phone with the app) run with typed commands; what it prints is its screen.
    /// </summary>
    public sealed class Phone
    {
        private readonly Process _process;
        private readonly StringBuilder _output;

        public Phone(string serverUrl, string home)
        {
            // The server URL is the only argument the host app gets.
            _process = Built.Start("host", "ZensaLin.Host.dll", serverUrl, home);
            _output = Built.Collect(_process);
        }

        public string Screen
        {
            get { lock (_output) { return _output.ToString(); } }
        }

        /// <summary>
        /// All commands are written at once and buffered on standard input, so the app reads them
        /// in order at its own pace.
        /// </summary>
        public static string Run(string serverUrl, string home, params string[] commands) => new Phone(serverUrl, home).Type(commands).Quit();

        public Phone Type(params string[] commands)
        {
            foreach (var command in commands)
            {
                _process.StandardInput.WriteLine(command);
            }
            return this;
        }

        public Phone WaitFor(string text, int occurrence = 1)
        {
            // Splitting on the text gives one more piece than there are occurrences. The loop
            // therefore waits until at least `occurrence` occurrences have been printed, for up to
            // 1200 tries of 100 ms each.
            for (var tries = 0; Screen.Split(text).Length <= occurrence; tries++)
            {
                Assert.True(tries < 1200 && !_process.HasExited, "the phone never showed " + text + ":\n" + Screen);
                Thread.Sleep(100);
            }
            return this;
        }

        public string Quit()
        {
            // "quit" is the last command. Closing the input also gives the app end of input, and
            // it then has up to 300 seconds before its process tree is killed.
            Type("quit");
            _process.StandardInput.Close();
            if (!_process.WaitForExit(300000))
            {
                _process.Kill(true);
            }
            // The wait without a timeout also waits for the redirected output to be fully read, so
            // `Screen` holds the last lines.
            _process.WaitForExit();
            return Screen;
        }

        /// <summary>
        /// What the phone printed after a command, up to the next command.
        /// </summary>
        public static string After(string screen, string command, int occurrence = 1)
        {
            // Each pass searches from just after the previous match, so occurrence 2 finds the
            // second echo of the same command.
            var start = -1;
            for (var i = 0; i < occurrence; i++)
            {
                start = screen.IndexOf("> " + command + "\n", start + 1, StringComparison.Ordinal);
                Assert.True(start >= 0, "no command " + command + " in:\n" + screen);
            }
            // The slice ends before the next "\n> " prompt, or runs to the end of the screen. For
            // "> a\nx\n> b\ny" and command "a", the end is 5 and the result is "> a\nx".
            var end = screen.IndexOf("\n> ", start + 1, StringComparison.Ordinal);
            return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
        }
    }
}
