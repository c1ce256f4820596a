/*
 * Kinds of notification message; Confirmation pairs with
 * INotificationService.AddConfirmationNotification.
 */
namespace Ralrevel.Shared.Services.Notifications.Enums
{
  public enum NotificationMessageType
  {
    Error,
    Information,
    Warning,
    Confirmation
  }
}
