// Stand-in for the Enterwell WPF notifications library: the manager, a list of queued messages.
using System.Collections.Generic;

namespace Enterwell.Clients.Wpf.Notifications
{
    /// <summary>Queues and dismisses messages; each message is dismissed (and reported) once at most.</summary>
    public class NotificationMessageManager : INotificationMessageManager
    {
        private readonly List<INotificationMessage> _queuedMessages = new List<INotificationMessage>();

        public event NotificationMessageManagerEventHandler OnMessageQueued;

        public event NotificationMessageManagerEventHandler OnMessageDismissed;

        public NotificationMessageBuilder CreateMessage()
        {
            return new NotificationMessageBuilder(this, new NotificationMessage());
        }

        public void Queue(INotificationMessage message)
        {
            _queuedMessages.Add(message);
            OnMessageQueued?.Invoke(this, new NotificationMessageManagerEventArgs(message));
        }

        public void Dismiss(INotificationMessage message)
        {
            if (!_queuedMessages.Remove(message))
            {
                return;
            }

            OnMessageDismissed?.Invoke(this, new NotificationMessageManagerEventArgs(message));
        }
    }
}
