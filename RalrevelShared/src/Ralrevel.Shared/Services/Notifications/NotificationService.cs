/*
 * Queues user-facing notifications and shows them one at a time, and reports errors and events to
 * App Center when configuration allows. The Add methods push messages into a blocking collection.
 * A background task started in the constructor takes them out in order and raises MessageReceived
 * for each one. A shared state field gates display: the loop sets it to Showing before raising the
 * event and hands out no further message until NotificationClosed sets it back to Pending.
 * AddErrorTracking only reports and never queues anything.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Ralrevel.Shared.Core.Extensions;
using Ralrevel.Shared.Models.Notifications;
using Ralrevel.Shared.Services.Config;
using Ralrevel.Shared.Services.Notifications.Enums;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Ralrevel.Shared.Services.Notifications
{
  public class NotificationService : INotificationService, IDisposable
  {
    /// <summary>
    /// Written by the consumer task and by callers of NotificationClosed; Pending means the next
    /// queued message may be shown.
    /// </summary>
    private NotificationMessageState _state;
    /// <summary>
    /// Unbounded, so Add never blocks producers; the consumer blocks while the queue is empty.
    /// </summary>
    private readonly BlockingCollection<NotificationQueueMessageModel> _collection = new BlockingCollection<NotificationQueueMessageModel>();
    private readonly IConfigurationService _config;
    public event EventHandler<NotificationMessageArgs> MessageReceived;

    public NotificationService([NotNull] IConfigurationService config)
    {
      _config = config;
      // Set before the loop starts so the first queued message is not held waiting for
      // NotificationClosed.
      _state = NotificationMessageState.Pending;
      Task.Factory.StartNew(DisplayQueueMessage);
    }

    /// <summary>
    /// Must be called once the shown message is dismissed; until then every later message stays
    /// queued.
    /// </summary>
    public void NotificationClosed()
    {
      _state = NotificationMessageState.Pending;
    }

    public void AddErrorNotification(string title, string message, Exception error, IDictionary<string, string> details = null, bool closeApp = false)
    {
      _collection.Add(new NotificationQueueMessageModel
      {
        MessageType = NotificationMessageType.Error,
        Title = title,
        Message = message,
        Exception = error,
        CloseApp = closeApp
      });

      var metaData = new Dictionary<string, string> { { "Title", title }, { "Message", message } };
      metaData.AddRange(details);

      // The message is already queued whatever the flags say; the flags only control reporting.
      if (_config.EnableErrorTracking)
        Crashes.TrackError(error, metaData);

      if (_config.EnableAnalyticsTracking)
        Analytics.TrackEvent("Warning Notification", metaData);
    }

    public void AddErrorTracking(Exception error, IDictionary<string, string> details = null)
    {
      var metaData = new Dictionary<string, string> { { "Title", "Silent Error Tracking" } };
      metaData.AddRange(details);

      if (_config.EnableErrorTracking)
        Crashes.TrackError(error, metaData);

    }

    public void AddWarningNotification(string title, string message, IDictionary<string, string> details = null)
    {
      _collection.Add(new NotificationQueueMessageModel
      {
        MessageType = NotificationMessageType.Warning,
        Title = title,
        Message = message,
        Exception = null
      });

      if (!_config.EnableAnalyticsTracking)
        return;
      var metaData = new Dictionary<string, string> { { "Title", title }, { "Message", message } };
      metaData.AddRange(details);
      Analytics.TrackEvent("Warning Notification", metaData);

    }

    public void AddInformationNotification(string title, string message, IDictionary<string, string> details = null)
    {
      _collection.Add(new NotificationQueueMessageModel
      {
        MessageType = NotificationMessageType.Information,
        Title = title,
        Message = message,
        Exception = null
      });

      if (!_config.EnableAnalyticsTracking)
        return;
      var metaData = new Dictionary<string, string> { { "Title", title }, { "Message", message } };
      metaData.AddRange(details);
      Analytics.TrackEvent("Information Notification", metaData);
    }

    /// <summary>
    /// Reported nowhere; the callback and button labels travel with the message to whoever handles
    /// MessageReceived.
    /// </summary>
    public void AddConfirmationNotification(string title, string message, IMessageCallback callback, string accept = "Yes", string cancel = "No")
    {
      _collection.Add(new NotificationQueueMessageModel
      {
        MessageType = NotificationMessageType.Confirmation,
        Title = title,
        Message = message,
        Exception = null,
        Accept = accept,
        Cancel = cancel,
        MessageCallback = callback
      });
    }

    private void DisplayQueueMessage()
    {
      foreach (var message in _collection.GetConsumingEnumerable())
      {
        // Loops without pausing until the state returns to Pending, holding the consumer thread
        // while a message is on screen.
        while (_state != NotificationMessageState.Pending) { }
        _state = NotificationMessageState.Showing;
        DisplayMessage(message);
      }
    }
    private void DisplayMessage(NotificationQueueMessageModel message)
    {
      // Runs on the background consumer task, so handlers also run on that thread, not the
      // caller's.
      MessageReceived?.Invoke(this, new NotificationMessageArgs(message));
    }

    public void Dispose()
    {
      _collection?.Dispose();
      GC.SuppressFinalize(this);
    }
  }
}
