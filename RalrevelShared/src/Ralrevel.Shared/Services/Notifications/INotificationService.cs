/*
 * Accepts error, warning, information and confirmation notifications and announces messages
 * through MessageReceived; NotificationClosed is the listener's signal back once a displayed
 * message is dismissed.
 */
using Ralrevel.Shared.Services.Notifications.Enums;
using System;
using System.Collections.Generic;

namespace Ralrevel.Shared.Services.Notifications
{
  /// <summary>
  /// Receives the user's answer to a confirmation notification.
  /// </summary>
  public interface IMessageCallback
  {
    void OnMessageResult(MessageResultEnum result);
  }

  public interface INotificationService
  {
    event EventHandler<NotificationMessageArgs> MessageReceived;
    void NotificationClosed();
    /// <summary>
    /// Only this method takes closeApp; AddErrorTracking records an error without showing a
    /// notification.
    /// </summary>
    void AddErrorNotification(string title, string message, Exception error, IDictionary<string, string> details = null, bool closeApp = false);
    void AddErrorTracking(Exception error, IDictionary<string, string> details = null);
    void AddWarningNotification(string title, string message, IDictionary<string, string> details = null);
    void AddInformationNotification(string title, string message, IDictionary<string, string> details = null);
    /// <summary>
    /// accept and cancel default to "Yes" and "No".
    /// </summary>
    void AddConfirmationNotification(string title, string message, IMessageCallback callback, string accept = "Yes", string cancel = "No");
  }
}
