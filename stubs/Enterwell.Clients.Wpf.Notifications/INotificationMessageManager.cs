// Stand-in for the Enterwell WPF notifications library: the manager contract, its event and event arguments.
using System;

namespace Enterwell.Clients.Wpf.Notifications
{
    public delegate void NotificationMessageManagerEventHandler(object sender, NotificationMessageManagerEventArgs args);

    /// <summary>Arguments naming the message that was queued or dismissed.</summary>
    public class NotificationMessageManagerEventArgs : EventArgs
    {
        public NotificationMessageManagerEventArgs(INotificationMessage message)
        {
            Message = message;
        }

        public INotificationMessage Message { get; }
    }

    /// <summary>Keeps the shown messages; raises an event when one is queued or dismissed.</summary>
    public interface INotificationMessageManager
    {
        event NotificationMessageManagerEventHandler OnMessageQueued;

        event NotificationMessageManagerEventHandler OnMessageDismissed;

        /// <summary>A builder for a new message of this manager.</summary>
        NotificationMessageBuilder CreateMessage();

        void Queue(INotificationMessage message);

        void Dismiss(INotificationMessage message);
    }
}
