/*
 * Lifecycle states of a notification message: waiting to show, or currently shown.
 */
namespace Ralrevel.Shared.Services.Notifications.Enums
{
  public enum NotificationMessageState
  {
    Pending,
    Showing
  }
}
