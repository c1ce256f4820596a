/*
 * Forces landscape or portrait orientation, offers ResumePhone, and exposes a PhoneResumed event.
 */
using System;

namespace Ralrevel.Shared.Core.Pages.Interface
{
	public interface IOrientationHandler
    {
        event EventHandler PhoneResumed;
        void ForceLandscape();
        void ForcePortrait();
        void ResumePhone();
    }
}
