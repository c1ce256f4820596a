// Stand-in for Xamarin.Essentials: Browser, Share, DeviceDisplay and VersionTracking, handed to the device through internal seams.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        internal static Func<Uri, Task> OpenBrowser;

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        /// <summary>
        /// With no hook set this completes without opening anything, whereas Xamarin.Essentials
        /// launches the system browser.
        /// </summary>
        public static Task OpenAsync(Uri uri) => OpenBrowser?.Invoke(uri) ?? Task.CompletedTask;
    }

    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
    }

    public static class Share
    {
        internal static Func<ShareTextRequest, Task> ShareText;

        public static Task RequestAsync(ShareTextRequest request) => ShareText?.Invoke(request) ?? Task.CompletedTask;
    }

    public static class DeviceDisplay
    {
        internal static Action<bool> SetKeepScreenOn;
        static bool _keepScreenOn;

        public static bool KeepScreenOn
        {
            get => _keepScreenOn;
            set
            {
                _keepScreenOn = value;
                SetKeepScreenOn?.Invoke(value);
            }
        }
    }

    public static class VersionTracking
    {
        internal static Action TrackVersion;

        public static void Track() => TrackVersion?.Invoke();
    }
}
