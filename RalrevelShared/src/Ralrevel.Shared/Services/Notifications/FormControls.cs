/*
 * Relays form and navigation actions to subscribers: each public method raises its matching event
 * with the caller's sender and arguments passed through unchanged. When no handler is attached,
 * the null-conditional invoke makes the call do nothing. The two navigation events carry plain
 * EventArgs, while the state, save and cancel events carry FormControlEventArgs.
 */
using System;
using Ralrevel.Shared.Core.EventArguments;

namespace Ralrevel.Shared.Services.Notifications
{
  public class FormControls : IFormControls
  {
    public event EventHandler NavigateToSettingsClicked;
    public event EventHandler NavigateToWatchClicked;
    public event EventHandler<FormControlEventArgs> StatePicked;
    public event EventHandler<FormControlEventArgs> SaveClicked;
    public event EventHandler<FormControlEventArgs> CancelClicked;

    public void NavigateToSettings(object sender, EventArgs eventArgs)
    {
      NavigateToSettingsClicked?.Invoke(sender, eventArgs);
    }
    public void NavigateToWatch(object sender, EventArgs eventArgs)
    {
      NavigateToWatchClicked?.Invoke(sender, eventArgs);
    }

    public void OnStatePicked(object sender, FormControlEventArgs eventArgs)
    {
      StatePicked?.Invoke(sender, eventArgs);
    }

    public void Save(object sender, FormControlEventArgs eventArgs)
    {
      SaveClicked?.Invoke(sender, eventArgs);
    }

    public void Cancel(object sender, FormControlEventArgs eventArgs)
    {
      CancelClicked?.Invoke(sender, eventArgs);
    }
  }
}
