/*
 * Wraps one queued notification so NotificationService can hand it to MessageReceived handlers;
 * Message stays settable after construction.
 */
using System;
using Ralrevel.Shared.Models.Notifications;

namespace Ralrevel.Shared.Services.Notifications
{
  public class NotificationMessageArgs : EventArgs
  {
    public NotificationQueueMessageModel Message { get; set; }

    public NotificationMessageArgs(NotificationQueueMessageModel message)
    {
      Message = message;
    }
  }
}
