/*
 * Locks the main activity to landscape or portrait on request, and raises PhoneResumed for
 * subscribers whenever ResumePhone is called.
 */
using Android.Content.PM;
using Ralrevel.Shared.Core.Pages.Interface;
using System;

namespace Ralrevel.Droid.Services
{
    public class OrientationHandler : IOrientationHandler
    {
        public void ForceLandscape()
        {
            MainActivity.ApplicationActivity.RequestedOrientation = ScreenOrientation.Landscape;
        }

        public void ForcePortrait()
        {
            MainActivity.ApplicationActivity.RequestedOrientation = ScreenOrientation.Portrait;
        }

        public event EventHandler PhoneResumed;

        public void ResumePhone() => PhoneResumed?.Invoke(this, EventArgs.Empty);
    }
}
