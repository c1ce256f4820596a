/*
 * Contract for form controls exposing five events, for settings and watch navigation, state
 * picking, save and cancel, each paired with a method for the same action.
 */
using System;
using Ralrevel.Shared.Core.EventArguments;

namespace Ralrevel.Shared.Services.Notifications
{
  public interface IFormControls
  {
    event EventHandler NavigateToSettingsClicked;
    event EventHandler NavigateToWatchClicked;
    event EventHandler<FormControlEventArgs> StatePicked;
    event EventHandler<FormControlEventArgs> SaveClicked;
    event EventHandler<FormControlEventArgs> CancelClicked;

    /// <summary>
    /// These methods take sender and event arguments like event handlers, so they can be attached
    /// directly to control events.
    /// </summary>
    void NavigateToSettings(object sender, EventArgs eventArgs);
    void NavigateToWatch(object sender, EventArgs eventArgs);
    void OnStatePicked(object sender, FormControlEventArgs eventArgs);
    void Save(object sender, FormControlEventArgs eventArgs);
    void Cancel(object sender, FormControlEventArgs eventArgs);
  }
}
