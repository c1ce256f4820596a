/*
 * Launches the Android head as its own dotnet process, with the server endpoints and data folder
 * passed as environment variables. It then drives the head over a line protocol on stdin and
 * stdout. Output lines arrive on a reader thread and go into a blocking queue. ReadTurn drains
 * that queue up to a lone ">" prompt and stores what it read as Screen. Line finds a numbered line
 * on the latest page, and Tap, Type and WaitFor build commands from it. Each command blocks until
 * its turn is read, so calls must not overlap.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Ralrevel.Tests.Support
{
    // Runs the Android head on the stand-in device as a user does (its own process, settings pointing at the server)
    // and drives it by the screen's text: each command returns the screen printed after it.
    public sealed class DeviceSession : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// Filled by the output event and drained by ReadTurn. CompleteAdding at end of stream ends
        /// the consuming loop instead of blocking forever.
        /// </summary>
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
        /// <summary>
        /// A combined transcript of commands, stdout and stderr. It is locked because the output
        /// events arrive on other threads.
        /// </summary>
        private readonly StringBuilder _log = new StringBuilder();

        public DeviceSession(StandInServer server, string dataDirectory = null, string facebookToken = null)
        {
            // The default folder is unique per session. Passing an earlier session's DataDirectory
            // makes a new session start on that folder.
            DataDirectory = dataDirectory ?? Path.Combine(Path.GetTempPath(), "ralrevel-device-" + Guid.NewGuid().ToString("N"));
            // The path follows the test build's configuration, so the head must be built in the
            // same configuration as the tests.
            var head = Path.Combine(StandInServer.Root, "RalrevelAndroid", "bin", StandInServer.Configuration, "net10.0", "Mono.Android.dll");
            var info = new ProcessStartInfo("dotnet", $"\"{head}\"") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.Environment["RALREVEL_SITECORE_ENDPOINT"] = server.Url;
            info.Environment["RALREVEL_CRM_API_BASE_URL"] = server.ApiUrl;
            info.Environment["RALREVEL_DATA_DIR"] = DataDirectory;
            if (facebookToken != null)
                info.Environment["RALREVEL_FACEBOOK_TOKEN"] = facebookToken;
            _process = Process.Start(info);
            // A null Data marks the end of stdout. Completing the queue then lets ReadTurn return
            // instead of waiting.
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); else _lines.CompleteAdding(); };
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_log) _log.AppendLine("stderr: " + e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            // Consumes the startup output up to the first prompt, so Screen already holds the
            // first screen before any command is sent.
            ReadTurn();
        }

        public string DataDirectory { get; }

        // Everything the last turn printed: the screen(s) and the side lines (OPEN, ANALYTICS, renderer ...).
        public string Screen { get; private set; }

        public string Log
        {
            get
            {
                lock (_log)
                    return _log.ToString();
            }
        }

        public string Do(string command)
        {
            lock (_log)
                _log.AppendLine("> " + command);
            _process.StandardInput.WriteLine(command);
            return ReadTurn();
        }

        // The number of the first line holding the text on the last screen printed.
        public int Line(string text)
        {
            var lines = Screen.Split('\n');
            // The last "1 page: " line starts the most recent screen in the turn. If there is
            // none, FindLastIndex gives -1 and Math.Max makes the search start at the top.
            var last = Array.FindLastIndex(lines, l => l.StartsWith("1 page: "));
            // Only lines beginning with a number and a space count, and the first one containing
            // the text wins. For example, "12 Sign In" yields 12.
            var line = lines.Skip(Math.Max(last, 0)).FirstOrDefault(l => Regex.IsMatch(l, @"^\d+ ") && l.Contains(text));
            if (line == null)
                throw new InvalidOperationException($"No line with \"{text}\" on the screen:\n{Screen}");
            return int.Parse(line.Substring(0, line.IndexOf(' ')));
        }

        public string Tap(string text) => Do($"tap {Line(text)}");

        public string Type(string text, string value) => Do($"type {Line(text)} {value}");

        // Waits (in device time) until the screen shows the text.
        public string WaitFor(string text, int seconds = 20)
        {
            // Each wait is 500 ms of device time, so seconds=20 allows up to 40 waits. The check
            // comes first, so text already on screen returns at once.
            for (var i = 0; !Screen.Contains(text); i++)
            {
                if (i >= seconds * 2)
                    throw new TimeoutException($"\"{text}\" not shown; last screen:\n{Screen}\nlog:\n{Log}");
                Do("wait 500");
            }
            return Screen;
        }

        private string ReadTurn()
        {
            var turn = new StringBuilder();
            foreach (var line in _lines.GetConsumingEnumerable())
            {
                lock (_log)
                    _log.AppendLine(line);
                // A lone ">" ends the turn and is not included in the screen.
                if (line == ">")
                    return Screen = turn.ToString();
                turn.AppendLine(line);
            }
            // The queue completed, meaning the process closed stdout. This is accepted only when
            // the last output says CLOSED; any other end throws with the full log.
            Screen = turn.ToString();
            if (!Screen.Contains("CLOSED"))
                throw new InvalidOperationException("The device ended:\n" + Log);
            return Screen;
        }

        public void Dispose()
        {
            try
            {
                if (!_process.HasExited)
                {
                    _process.StandardInput.WriteLine("quit");
                    // Gives the head 5000 ms to exit after "quit". Kill(true) then ends it along
                    // with any child processes.
                    if (!_process.WaitForExit(5000))
                        _process.Kill(true);
                }
            }
            catch (InvalidOperationException)
            {
            }
            _process.Dispose();
        }
    }
}
