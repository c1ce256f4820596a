/*
 * Shows video on one shared full-screen page that forces landscape and keeps the screen awake
 * while visible, then undoes both when it leaves. The page is built once through Instance, which
 * resolves an orientation handler from the app container and subscribes to its resume event. When
 * the phone resumes, the page closes itself if it is the top modal page.
 */
using Autofac;
using Ralrevel.Shared.Controls.Video;
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.Core.Pages.Interface;
using Ralrevel.Shared.ViewModels.Watch;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Watch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullScreenVideoPopup : BaseContentPage<FullScreenVideoPopupViewModel>
    {
        static FullScreenVideoPopup _instance;
        /// <summary>
        /// Builds the page on first access. The constructor is private, so every caller shares this
        /// one page.
        /// </summary>
        public static FullScreenVideoPopup Instance => _instance ?? (_instance = new FullScreenVideoPopup());
        readonly IOrientationHandler _orientation;

        FullScreenVideoPopup()
        {
            InitializeComponent();
            _orientation = App.Container.Resolve<IOrientationHandler>();
            _orientation.PhoneResumed += OnPhoneResumed;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _orientation.ForceLandscape();
            videoPlayer.OnAppearing();
            DeviceDisplay.KeepScreenOn = true;
        }

        protected override void OnDisappearing()
        {
            // Teardown runs in the reverse order of OnAppearing.
            DeviceDisplay.KeepScreenOn = false;
            videoPlayer.OnDisappearing();
            _orientation.ForcePortrait();
            base.OnDisappearing();
        }

        async void OnPhoneResumed(object sender, EventArgs e)
        {
            // If another modal page is on top, or this page is not shown, nothing is popped.
            if (Navigation.ModalStack.LastOrDefault() == this)
                await Navigation.PopModalAsync();
        }
    }
}
