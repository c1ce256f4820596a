/*
 * A tab page for the watching navigation state. It passes its appear and disappear events on to
 * the video player. Tapping read more/less fades the video message out, flips the view model's
 * expanded flag, then fades the message back in, so the text changes while it is hidden.
 */
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ralrevel.Shared.ViewModels.Watch;
using Ralrevel.Shared.Core.ApplicationState.States;
using Autofac;
using Ralrevel.Shared.Core.Pages;

namespace Ralrevel.Shared.Views.Watch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WatchPage : BaseTabPage<WatchViewModel>
    {
        /// <summary>
        /// Milliseconds for each fade phase, so one toggle takes about 400 ms in total.
        /// </summary>
        const int _fadeAnimationDuration = 200;

        /// <summary>
        /// Separate handles keep the fade-out and fade-in as distinct named animations on this
        /// page.
        /// </summary>
        const string _fadeOutAnimationKey = "_fadeOutAnimationKey";
        const string _fadeInAnimationKey = "_fadeInAnimationKey";

        public override Core.ApplicationState.States.NavigationStates NavigationState
        {
            get
            {
                return NavigationStates.Watching;
            }
        }

        public WatchPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            videoPlayer.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // The player is told before the base page, which reverses the order used in
            // OnAppearing.
            videoPlayer.OnDisappearing();

            base.OnDisappearing();
        }

        void ReadMoreLessTapped(object sender, EventArgs e)
        {
            // Define animations
            Animation fadeOutOpacityAnimation = new Animation((x) => videoMessage.Opacity = x, videoMessage.Opacity, 0.0, Easing.Linear);
            // The fade-out starts from the current opacity, so a repeated tap avoids a jump. The
            // fade-in always runs from 0 to 1.
            Animation fadeInOpacityAnimation = new Animation((x) => videoMessage.Opacity = x, 0.0, 1.0, Easing.Linear);

            // Add animations
            Animation fadeAnimation = new Animation();
            Animation fadeInAnimation = new Animation();
            fadeAnimation.Add(0, 1, fadeOutOpacityAnimation);
            fadeInAnimation.Add(0, 1, fadeInOpacityAnimation);

            // The flag flips only once the fade-out finishes, and the fade-in is committed from
            // the same callback so that it runs afterwards.
            fadeAnimation.Commit(this, _fadeOutAnimationKey, length: _fadeAnimationDuration, finished: (v, c) =>
            {
                // Switch between expanded and not expanded
                ViewModel.VideoMessageExpanded = !ViewModel.VideoMessageExpanded;

                // Fade the text back in
                fadeInAnimation.Commit(this, _fadeInAnimationKey, length: _fadeAnimationDuration);
            });
        }
    }
}
