/*
 * Starts the server dll as a dotnet process on a loopback port, optionally running on an edited
 * copy of content.json. It blocks until the port accepts TCP connections and keeps the lines the
 * server prints so MailLink can search them. Root comes from walking up to the solution file, and
 * Configuration comes from the test build's output path. Dispose kills the process and deletes the
 * temporary content copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Ralrevel.Tests.Support
{
    // Starts the stand-in Sitecore/CRM server on a free loopback port and keeps the lines it prints (the "sent" mails).
    public sealed class StandInServer : IDisposable
    {
        private readonly Process _process;
        private readonly List<string> _lines = new List<string>();
        private readonly string _content;

        // editContent, when given, changes a copy of the server's content.json that this server runs with;
        // port, when given, is the port to listen on (e.g. that of a server stopped before: a restart).
        public StandInServer(Action<JObject> editContent = null, int port = 0)
        {
            var args = "";
            if (editContent != null)
            {
                // The repository's content.json is only read. Edits go to a copy in a uniquely
                // named temp file, which is passed to the server with --content.
                var content = JObject.Parse(File.ReadAllText(Path.Combine(Root, "stubs", "Server", "content.json")));
                editContent(content);
                _content = Path.Combine(Path.GetTempPath(), $"ralrevel-content-{Guid.NewGuid():N}.json");
                File.WriteAllText(_content, content.ToString());
                args = $" --content \"{_content}\"";
            }
            if (port == 0)
            {
                // Port 0 makes the OS choose a free port. The listener is stopped right away so
                // the server can bind that port.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
            }
            Url = $"http://127.0.0.1:{port}";
            var dll = Path.Combine(Root, "stubs", "Server", "bin", Configuration, "net10.0", "Ralrevel.Server.dll");
            // stderr is read so its pipe keeps draining, but its lines are not kept.
            _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {Url}{args}") { RedirectStandardOutput = true, RedirectStandardError = true });
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            // Each refused connect waits 100 ms. Once i reaches 150 the filter fails and the
            // SocketException propagates, after roughly 15 seconds.
            for (var i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        break;
                }
                catch (SocketException) when (i < 150)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public static string Root { get; } = FindRoot();

        /// <summary>
        /// Returns Release when the test output path has a Release folder segment, otherwise Debug.
        /// </summary>
        public static string Configuration => AppContext.BaseDirectory.Contains($"{Path.DirectorySeparatorChar}Release{Path.DirectorySeparatorChar}") ? "Release" : "Debug";

        public string Url { get; }

        public string ApiUrl => Url + "/api";

        // Points the app's settings at this server.
        public void Configure()
        {
            Environment.SetEnvironmentVariable("RALREVEL_SITECORE_ENDPOINT", Url);
            Environment.SetEnvironmentVariable("RALREVEL_CRM_API_BASE_URL", ApiUrl);
        }

        // The password link of the last mail sent to the address (waiting for one other than previous).
        public string MailLink(string email, string previous = null)
        {
            for (var i = 0; i < 50; i++)
            {
                lock (_lines)
                {
                    // The last line of the form "MAIL to=<email> ..." is used. The link is the
                    // rest of that line after " link=", which is 6 characters long.
                    var line = _lines.LastOrDefault(l => l.StartsWith($"MAIL to={email} "));
                    var link = line?.Substring(line.IndexOf(" link=", StringComparison.Ordinal) + 6);
                    // Passing previous lets a caller wait for a newer mail after reading one. The
                    // wait is up to 50 tries of 100 ms each.
                    if (link != null && link != previous)
                        return link;
                }
                Thread.Sleep(100);
            }
            throw new InvalidOperationException($"No mail to {email}");
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                // Kill(true) also ends any child processes the server started.
                _process.Kill(true);
                _process.WaitForExit();
            }
            _process.Dispose();
            if (_content != null)
                File.Delete(_content);
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test output folder until a directory holding Ralrevel.sln is
            // found. Reaching the file system root throws.
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Ralrevel.sln")))
                dir = dir.Parent;
            return dir?.FullName ?? throw new InvalidOperationException("Ralrevel.sln not found");
        }
    }
}
