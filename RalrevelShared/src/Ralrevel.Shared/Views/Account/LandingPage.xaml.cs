/*
 * Keeps one lazily built landing page, bound to LandingViewModel through its base class, and gives
 * a fade feedback on the Facebook sign-in label when it is tapped.
 */
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.ViewModels.Account;

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : BaseContentPage<LandingViewModel>
    {
        private static LandingPage _instance = null;
        /// <summary>
        /// The first access builds the page; later accesses return that same instance.
        /// </summary>
        public static LandingPage Instance { get { return _instance ?? (_instance = new LandingPage()); } }
        private const int _facebookTapAnimationDuration = 450;
        private LandingPage()
        {
            InitializeComponent();
        }

        private void FacebookSignIn_Tapped(object sender, EventArgs e)
        {
            Animation animation = new Animation();
            
            var fadeOut = new Animation(x => facebookSignInLabel.Opacity = x, facebookSignInLabel.Opacity, 0.3);
            var fadeIn = new Animation(x => facebookSignInLabel.Opacity = x, facebookSignInLabel.Opacity, 1);

            // With the 450 ms duration, fadeOut runs over the first 135 ms and fadeIn over the
            // remaining 315 ms.
            animation.Add(0, 0.3, fadeOut);
            animation.Add(0.3, 1, fadeIn);

            // Steps roughly every 16 ms under the "facebookAnimation" name on this page.
            animation.Commit(this, "facebookAnimation", 16, _facebookTapAnimationDuration, Easing.Linear);
        }
    }
}
