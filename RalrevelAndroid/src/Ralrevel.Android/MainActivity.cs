/*
 * Hosts the shared Forms app on Android. It first sets the toolbar layout and main theme over the
 * splash theme, then starts the popup, animation, image cache, Firebase, app-link and Essentials
 * support. Finally it loads the shared App with the Android bootstrap and keeps this activity in a
 * static field for other code to use. The later lifecycle callbacks resolve services from
 * App.Container, so they depend on OnCreate having loaded the App first.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Autofac;
using FFImageLoading.Forms.Platform;
using Ralrevel.Droid.Services;
using Ralrevel.Shared;
using Ralrevel.Shared.Core.Pages.Interface;
using Ralrevel.Shared.Services.Authentication.Facebook;
using Lottie.Forms.Droid;
using Rg.Plugins.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppLinks;

namespace Ralrevel.Droid
{
    [Activity(Label = "Ralrevel", Icon = "@mipmap/ic_launcher", Theme = "@style/SplashScreen", RoundIcon = "@mipmap/ic_launcher_round", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView, }, Categories = new String[] { Android.Content.Intent.ActionView, Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable }, DataScheme = "https", DataHost = "www.congregation.example", DataPaths = new String[] { "/set-password", "/lwc/mobile/share", "/schedule", "/livestream" }, AutoVerify = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        // Assigned at the end of OnCreate, so it stays null until the first instance has been
        // created.
        public static Activity ApplicationActivity;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// Both are set before base.OnCreate so the activity is built with the toolbar layout
			// and main theme rather than the splash theme named in the attribute.
			ToolbarResource = Resource.Layout.Toolbar;
			SetTheme(Resource.Style.MainTheme);
			base.OnCreate(savedInstanceState);

            Popup.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            AnimationViewRenderer.Init();
            CachedImageRenderer.Init(true);
            Firebase.FirebaseApp.InitializeApp(this);

            AndroidAppLinks.Init(this);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            LoadApplication(new App(new AndroidBootstrap()));

            Window.SetStatusBarColor(Xamarin.Forms.Color.FromHex("#000000").ToAndroid());

            ApplicationActivity = this;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reapplies the phone orientation handling each time the activity returns to the
            // foreground.
            App.Container.Resolve<IOrientationHandler>().ResumePhone();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            // The cast and null-conditional skip forwarding when the registered Facebook service
            // is some other type, so only that service's callback manager sees login results.
            base.OnActivityResult(requestCode, resultCode, data);
            (App.Container.Resolve<IFacebookAuthentication>() as FacebookAuthenticationService)?.CallbackManager.OnActivityResult(requestCode, (int)resultCode, data);
        }
    }
}
