// Stand-in for Rg.Plugins.Popup (Android part): Popup.Init, plain (popup pages are shown as modal pages on the device).
using Android.Content;
using Android.OS;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context, Bundle bundle)
        {
        }
    }
}
