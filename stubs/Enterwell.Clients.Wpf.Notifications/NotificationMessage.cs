// Stand-in for the Enterwell WPF notifications library: the message, its buttons and their contracts.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Enterwell.Clients.Wpf.Notifications
{
    public interface INotificationMessage
    {
        string Header { get; set; }

        string Message { get; set; }

        string BadgeText { get; set; }

        IList<INotificationMessageButton> Buttons { get; }
    }

    public interface INotificationMessageButton
    {
        object Content { get; set; }

        bool IsEnabled { get; set; }
    }

    /// <summary>A button of a message; Callback is what pressing it runs.</summary>
    public class NotificationMessageButton : INotificationMessageButton
    {
        public object Content { get; set; }

        public bool IsEnabled { get; set; } = true;

        public Action<INotificationMessageButton> Callback { get; set; }
    }

    /// <summary>One notification: texts, colours, animation settings, buttons and an optional overlay.</summary>
    public class NotificationMessage : INotificationMessage
    {
        public string Header { get; set; }

        public string Message { get; set; }

        public string BadgeText { get; set; }

        public IList<INotificationMessageButton> Buttons { get; } = new List<INotificationMessageButton>();

        public Brush Background { get; set; }

        public Brush Foreground { get; set; }

        public Brush AccentBrush { get; set; }

        public bool Animates { get; set; }

        public double AnimationInDuration { get; set; }

        public double AnimationOutDuration { get; set; }

        public object OverlayContent { get; set; }

        public override string ToString()
        {
            return $"{BadgeText} {Header} {Message}".Trim();
        }
    }
}
