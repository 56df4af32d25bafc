// Stand-in for the Enterwell WPF notifications library: the fluent message builder and its dismiss step.
using System;
using System.Windows.Media;
using System.Windows.Threading;

namespace Enterwell.Clients.Wpf.Notifications
{
    /// <summary>Fills one message step by step and queues it on its manager.</summary>
    public class NotificationMessageBuilder
    {
        private TimeSpan? _dismissDelay;
        private Action<INotificationMessage> _dismissCallback;
        private bool _isQueued;

        public NotificationMessageBuilder(INotificationMessageManager manager, NotificationMessage message)
        {
            Manager = manager;
            Message = message;
        }

        public INotificationMessageManager Manager { get; }

        public INotificationMessage Message { get; }

        private NotificationMessage Data => (NotificationMessage)Message;

        public NotificationMessageBuilder Animates(bool animates) => Set(() => Data.Animates = animates);

        public NotificationMessageBuilder AnimationInDuration(double seconds) => Set(() => Data.AnimationInDuration = seconds);

        public NotificationMessageBuilder AnimationOutDuration(double seconds) => Set(() => Data.AnimationOutDuration = seconds);

        public NotificationMessageBuilder Background(Brush brush) => Set(() => Data.Background = brush);

        public NotificationMessageBuilder Foreground(string color) => Set(() => Data.Foreground = ToBrush(color));

        public NotificationMessageBuilder Accent(string color) => Set(() => Data.AccentBrush = ToBrush(color));

        public NotificationMessageBuilder HasBadge(string badgeText) => Set(() => Message.BadgeText = badgeText);

        public NotificationMessageBuilder HasHeader(string header) => Set(() => Message.Header = header);

        public NotificationMessageBuilder HasMessage(string message) => Set(() => Message.Message = message);

        public NotificationMessageBuilder WithOverlay(object overlayContent) => Set(() => Data.OverlayContent = overlayContent);

        public NotificationMessageBuilder WithButton(string content, Action<INotificationMessageButton> callback)
        {
            Message.Buttons.Add(new NotificationMessageButton { Content = content, Callback = callback });
            return this;
        }

        /// <summary>Starts a dismiss step: after a delay, or by a button.</summary>
        public DismissNotificationMessage Dismiss() => new DismissNotificationMessage(this);

        public INotificationMessage Queue()
        {
            Manager.Queue(Message);
            _isQueued = true;
            StartDismissTimer();
            return Message;
        }

        internal void SetDismissDelay(TimeSpan delay, Action<INotificationMessage> callback)
        {
            _dismissDelay = delay;
            _dismissCallback = callback;
            if (_isQueued)
            {
                StartDismissTimer();
            }
        }

        /// <summary>The delay counts from queueing; a delay set on a queued message counts from now.</summary>
        private void StartDismissTimer()
        {
            if (!_dismissDelay.HasValue)
            {
                return;
            }

            var timer = new DispatcherTimer { Interval = _dismissDelay.Value };
            Action<INotificationMessage> callback = _dismissCallback;
            _dismissDelay = null;
            timer.Tick += (sender, args) =>
            {
                timer.Stop();
                Manager.Dismiss(Message);
                callback?.Invoke(Message);
            };
            timer.Start();
        }

        private NotificationMessageBuilder Set(Action apply)
        {
            apply();
            return this;
        }

        private static Brush ToBrush(string color) => (Brush)new BrushConverter().ConvertFromString(color);

        /// <summary>The dismiss step of a builder.</summary>
        public class DismissNotificationMessage
        {
            public DismissNotificationMessage(NotificationMessageBuilder builder)
            {
                Builder = builder;
            }

            public NotificationMessageBuilder Builder { get; }

            public NotificationMessageBuilder WithDelay(TimeSpan delay, Action<INotificationMessage> callback = null)
            {
                Builder.SetDismissDelay(delay, callback);
                return Builder;
            }

            public NotificationMessageBuilder WithDelay(int delayMilliseconds, Action<INotificationMessage> callback = null)
            {
                return WithDelay(TimeSpan.FromMilliseconds(delayMilliseconds), callback);
            }

            /// <summary>A button that dismisses the message, then runs the callback.</summary>
            public NotificationMessageBuilder WithButton(string content, Action<INotificationMessageButton> callback)
            {
                return Builder.WithButton(content, button =>
                {
                    Builder.Manager.Dismiss(Builder.Message);
                    callback?.Invoke(button);
                });
            }
        }
    }
}
