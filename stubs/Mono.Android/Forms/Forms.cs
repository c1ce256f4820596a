// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity, colour conversion and app links, over the device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Emulator.Screen.Init((Activity)activity);
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Derives from plain Activity in this stub, while the Xamarin.Forms class derives from
    /// AppCompatActivity.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        Application _application;
        bool _started;
        bool _stopped;

        public static int ToolbarResource { get; set; }
        public static int TabLayoutResource { get; set; }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Emulator.Screen.Load(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started)
                _application?.SendStart();
            _started = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_stopped)
                _application?.SendResume();
            _stopped = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            _stopped = true;
            _application?.SendSleep();
        }

        public override void OnBackPressed()
        {
            var top = _application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? _application?.MainPage;
            if (top?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
            => new global::Android.Graphics.Color((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
    }
}

namespace Xamarin.Forms.Platform.Android.AppLinks
{
    public class AndroidAppLinks : IAppLinks
    {
        readonly List<IAppLinkEntry> _links = new List<IAppLinkEntry>();

        public static void Init(Activity activity) => DependencyService.Register<IAppLinks, AndroidAppLinks>();

        /// <summary>
        /// Here a link is only kept in a list and printed, while the library class also hands it to
        /// the platform's app indexing.
        /// </summary>
        public void RegisterLink(IAppLinkEntry appLink)
        {
            DeregisterLink(appLink.AppLinkUri);
            _links.Add(appLink);
            Emulator.Screen.Print("APPLINK " + appLink.AppLinkUri);
        }

        public void DeregisterLink(IAppLinkEntry appLink) => DeregisterLink(appLink.AppLinkUri);

        public void DeregisterLink(Uri appLinkUri) => _links.RemoveAll(l => l.AppLinkUri == appLinkUri);
    }
}
