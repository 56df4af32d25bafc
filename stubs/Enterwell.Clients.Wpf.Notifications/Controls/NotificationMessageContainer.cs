// Stand-in for the Enterwell WPF notifications library: the container listing the manager's shown messages.
using System.Windows.Controls;

namespace Enterwell.Clients.Wpf.Notifications.Controls
{
    /// <summary>Items control that adds each queued message of its manager and removes it on dismissal.</summary>
    public class NotificationMessageContainer : ItemsControl
    {
        private INotificationMessageManager _manager;

        public INotificationMessageManager Manager
        {
            get => _manager;
            set
            {
                if (_manager != null)
                {
                    _manager.OnMessageQueued -= ManagerOnMessageQueued;
                    _manager.OnMessageDismissed -= ManagerOnMessageDismissed;
                }

                _manager = value;
                Items.Clear();
                if (_manager != null)
                {
                    _manager.OnMessageQueued += ManagerOnMessageQueued;
                    _manager.OnMessageDismissed += ManagerOnMessageDismissed;
                }
            }
        }

        private void ManagerOnMessageQueued(object sender, NotificationMessageManagerEventArgs args) => Items.Add(args.Message);

        private void ManagerOnMessageDismissed(object sender, NotificationMessageManagerEventArgs args) => Items.Remove(args.Message);
    }
}
