/*
 * Outcome of a confirmation message, passed to IMessageCallback.OnMessageResult.
 */
namespace Ralrevel.Shared.Services.Notifications.Enums
{
  public enum MessageResultEnum
  {
    Ok, 
    Cancel
  }
}
