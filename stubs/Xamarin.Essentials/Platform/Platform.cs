// Stand-in for Xamarin.Essentials (Android part): Platform.Init wires the browser, share and connectivity seams to the device.
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Emulator;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
            // Opened links and shares are only printed to the device screen here, never launched.
            Browser.OpenBrowser = uri =>
            {
                Screen.Print("OPEN " + uri.AbsoluteUri);
                return Task.CompletedTask;
            };
            Share.ShareText = request =>
            {
                Screen.Print("SHARE " + string.Join(" ", new[] { request.Text, request.Uri }.Where(t => !string.IsNullOrEmpty(t))));
                return Task.CompletedTask;
            };
            Screen.NetworkChanged += on => Connectivity.SetNetworkAccess(on ? NetworkAccess.Internet : NetworkAccess.None,
                on ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0]);
        }
    }
}
