/*
 * Describes a message to queue for display, with its type, texts, optional exception, close-app
 * flag and callback. The button labels default to Accept and Cancel unless set.
 */
using System;
using Ralrevel.Shared.Services.Notifications;
using Ralrevel.Shared.Services.Notifications.Enums;

namespace Ralrevel.Shared.Models.Notifications
{
    public class NotificationQueueMessageModel
    {
        public NotificationMessageType MessageType { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
        public bool CloseApp { get; set; }
        public string Accept { get; set; } = "Accept";
        public string Cancel { get; set; } = "Cancel";
        public IMessageCallback MessageCallback { get; set; }
    }        
}
