// Stand-in for Microsoft.AppCenter: AppCenter.Start, Analytics.TrackEvent and Crashes.TrackError written to Trace as one line each.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// Empty in this stub, so no service starts, unlike App Center.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
        }

        internal static string Format(IDictionary<string, string> properties) =>
            "{" + string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(p => $"{p.Key}={p.Value}")) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        static bool _enabled = true;

        public static Task SetEnabledAsync(bool enabled)
        {
            _enabled = enabled;
            return Task.CompletedTask;
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (_enabled)
                Trace.WriteLine($"ANALYTICS {name} {AppCenter.Format(properties)}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public Exception Exception { get; set; }
    }

    public static class Crashes
    {
        /// <summary>
        /// Always false here, unlike App Center, which reports whether the previous session
        /// crashed.
        /// </summary>
        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(false);

        public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult<ErrorReport>(null);

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Trace.WriteLine($"ERROR {exception?.GetType().Name}: {exception?.Message} {AppCenter.Format(properties)}");
        }
    }
}
