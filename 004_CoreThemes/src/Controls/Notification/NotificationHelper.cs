using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Enterwell.Clients.Wpf.Notifications;

namespace Core.Themes.Controls.Notification
{

    /// <summary>
    /// Static front end for the notification overlay: every Notify/Change/Release call is
    /// marshalled through Invoke onto the dispatcher captured by Initialize, and busy messages are
    /// tracked by Guid in BusyList.
    /// </summary>
    public static class NotificationHelper
    {
        private static bool _init = false;
        private static Window s_notificationWindow;
        private static Window s_ownerWindow;
        /// <summary>
        /// Count of queued but not yet dismissed messages; the overlay window is shown while it is
        /// above zero and hidden when it returns to zero.
        /// </summary>
        private static int s_notificationStack = 0;
        /// <summary>
        /// Maps a caller's Guid to its busy message so later calls can change or dismiss the same
        /// message; IsBusy is true while any entry remains.
        /// </summary>
        private static ConcurrentDictionary<Guid, NotificationMessageBuilder> BusyList = new ConcurrentDictionary<Guid, NotificationMessageBuilder>();

        /// <summary>
        /// To initialize the notification manager and the owner window which root the NotificationWindow
        /// <remarks> It should be called first in App.xaml.cs or at least before we need to show the notifications in UI, otherwise all the invoke request will be dropped.</remarks>
        /// </summary>
        /// <param name="ownerWindow"></param>
        public static void Initialize(Window ownerWindow)
        {
            // Captures the dispatcher of the calling thread, so Initialize must run on the UI
            // thread that owns ownerWindow.
            NotificationDispatcher = Dispatcher.CurrentDispatcher;
            Manager = new NotificationMessageManager();
            // The queued and dismissed handlers must be attached before any message is queued, or
            // the stack count and the window visibility would drift apart.
            Manager.OnMessageQueued += ManagerOnOnMessageQueued;
            Manager.OnMessageDismissed += ManagerOnOnMessageDismissed;
            s_notificationWindow = new NotificationWindow(Manager, ownerWindow);
            s_ownerWindow = ownerWindow;
            _init = true;
        }

        /// <summary>
        /// To avoid UI calls and output something related to MessageBox, InitializeForTestingPurpose method should be called in Unit-Testing.
        /// </summary>
        [Obsolete("We must not use this function in the TRACC, it is just should be used in Unit-Testing as we currently cannot mock this class easily")]
        internal static void InitializeForTestingPurpose()
        {
            _init = true;
        }

        private static void ManagerOnOnMessageDismissed(object sender, NotificationMessageManagerEventArgs args)
        {
            // Every dismissal is paired with an earlier queue event, so with three messages up the
            // window hides only after the third dismissal.
            s_notificationStack--;
            if (s_notificationStack == 0)
                s_notificationWindow.Hide();
        }

        private static void ManagerOnOnMessageQueued(object sender, NotificationMessageManagerEventArgs args)
        {
            s_notificationStack++;
            s_notificationWindow.Show();
        }

        public static INotificationMessageManager Manager { get; private set; }

        /// <summary>
        /// The builder of the INotificationMessage
        /// </summary>
        public static NotificationMessageBuilder NotificationMessageBuilder => Manager?.CreateMessage().Animates(true).AnimationInDuration(0.75).AnimationOutDuration(1).Background((Brush)Application.Current.FindResource("LightPart.Notification.Background")).Foreground(Application.Current.FindResource("LightPart.Notification.Foreground").ToString());

        public static Dispatcher NotificationDispatcher { get; private set; }

        /// <summary>
        /// To invoke a UI call on the Dispatcher.
        /// </summary>
        /// <param name="callback"></param>
        public static void Invoke(Action callback)
        {
            // Calls made before Initialize block here instead of being dropped immediately.
            WaitUntilInit();

            // After a test-only initialization there is no dispatcher, so the callback is silently
            // skipped.
            if (NotificationDispatcher == null) return;

            if (NotificationDispatcher.CheckAccess())
            {
                // Raising Topmost before each notification keeps the overlay above the owner even
                // after another window took focus.
                s_notificationWindow.Topmost = true;
                callback.Invoke();
            }
            else
            {
                NotificationDispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                {
                    s_notificationWindow.Topmost = true;
                    callback.Invoke();
                }));
            }
        }

        /// <summary>
        /// To ensure that the initialization of the notification mechanism is done.
        /// </summary>
        private static void WaitUntilInit()
        {
            // The loop steps by 2 up to 120 with a one second wait, so a caller blocks at most
            // about 60 seconds before going on uninitialized.
            if (_init) return;
            // then something wrong and we need to return after a while
            for (int i = 0; i < 120; i += 2)
            {
                if (_init) return;
                Task.Delay(1000).Wait();
            }
        }

        /// <summary>
        /// Notify success message
        /// </summary>
        /// <param name="message"></param>
        public static void NotifyOperationCompleted(string message, string header)
        {
            Invoke(() =>
               NotificationMessageBuilder?
               .Accent("#1751C3")
               .HasBadge("Info")
               .HasHeader(header)
               .HasMessage(message)
               .Dismiss()
               .WithDelay(TimeSpan.FromSeconds(3))
               .Queue());
        }

        public static NotificationMessageBuilder GetErrorBuilder(string message, string header)
        {
            return NotificationMessageBuilder
               .Accent("#a12525")
               .HasBadge("Error")
               .HasHeader(header)
               .HasMessage(message);
        }

        /// <summary>
        /// The error stays until the user presses OK, and okAction then runs with the pressed
        /// button.
        /// </summary>
        public static void NotifyError(string message, string header, Action<INotificationMessageButton> okAction)
        {
            Invoke(() =>
                GetErrorBuilder(message, header)
                .Dismiss()
                .WithButton("OK", okAction)
                .Queue());
        }

        /// <summary>
        /// Notify errors which auto dismiss after a while.
        /// </summary>
        /// <param name="message"></param>
        public static void NotifyError(string message, string header, int dissMissDelay = 10)
        {
            // The message closes itself after dissMissDelay seconds, 10 by default, or earlier
            // when OK is pressed.
            Invoke(() =>
               GetErrorBuilder(message, header)
               .Dismiss()
               .WithDelay(TimeSpan.FromSeconds(dissMissDelay))
               .Dismiss()
               .WithButton("OK", null)
               .Queue());
        }

        /// <summary>
        /// Notify warning with ignore button
        /// </summary>
        /// <param name="message"></param>
        /// <param name="header"></param>
        /// <param name="ignoreAction"></param>
        public static void NotifyWarning(string message, string header, Action<INotificationMessageButton> ignoreAction = null)
        {
            Invoke(() =>
               NotificationMessageBuilder
               .Accent("#E0A030")
               .HasBadge("Warn")
               .HasHeader(header)
               .HasMessage(message)
               .Dismiss()
               .WithButton("Ignore", ignoreAction)
               .Queue());
        }

        public static bool IsBusy => BusyList.Count > 0;


        /// <summary>
        /// Create NotificationMessageBuilder with spinning action
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static NotificationMessageBuilder CreateBusyMessage(Guid guid, string message)
        {
            // A repeated Guid does not queue a second message; it only replaces the header of the
            // existing one and returns null so the caller stops.
            if (BusyList.ContainsKey(guid))
            {
                ChangeHeader(guid, message);
                return null;
            }

            // The indeterminate bar at the bottom is drawn over the message and ignores hit
            // testing, so it never blocks the buttons.
            return NotificationMessageBuilder
               ?.Accent("#1751C3")
               .HasBadge("Info")
               .HasHeader(message)
               .HasMessage("")
               .WithOverlay(new ProgressBar
               {
                   VerticalAlignment = VerticalAlignment.Bottom,
                   HorizontalAlignment = HorizontalAlignment.Stretch,
                   Height = 5,
                   MinHeight = 5,
                   BorderThickness = new Thickness(0),
                   Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 255, 255)),
                   Background = Brushes.Transparent,
                   IsIndeterminate = true,
                   IsHitTestVisible = false,
               });
        }


        /// <summary>
        /// Just notify user the UI is busy
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="message"></param>
        public static void NotifyBusy(Guid guid, string message)
        {
            Invoke(() =>
            {
                var builder = CreateBusyMessage(guid, message);

                if (builder is null) return;

                // Registered before Queue so that ChangeHeader or ReleaseBusy for the same Guid
                // can find the message as soon as it is visible.
                BusyList.TryAdd(guid, builder);

                builder?.Queue();
            });
        }

        /// <summary>
        /// Notify user that the opetion is still going on
        /// If users have cancelled the request in the app, we need to notify the users during the procedure cancelling process
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="message"></param>
        /// <param name="cancelingMessage"></param>
        /// <param name="cancelationToken">The CancellationToken which can be canceled by the user from the notification UI</param>
        public static void NotifyBusyWithCancellation(Guid guid, string message, string cancelingMessage, out CancellationToken cancelationToken, bool withCancelButton = true)
        {
            // The token is handed out at once, even when the message is later skipped because the
            // Guid is already busy; in that case nothing in the UI cancels it.
            var cts = new CancellationTokenSource();
            cancelationToken = cts.Token;

            Invoke(() =>
            {
                var builder = CreateBusyMessage(guid, message);

                if (builder is null) return;

                BusyList.TryAdd(guid, builder);

                if (withCancelButton)
                {
                    builder.WithButton("Cancel", x =>
                    {
                        // The button is disabled on the first press so cancellation and the header
                        // change happen only once.
                        x.IsEnabled = false;
                        ChangeHeader(guid, cancelingMessage);
                        cts.Cancel();
                    })
                    .Accent("#E0A030");
                }

                builder?.Queue();
            });
        }

        /// <summary>
        /// To change the notification header
        /// </summary>
        /// <param name="guid">indicates the message we want to modified.</param>
        /// <param name="header">The new header.</param>
        public static void ChangeHeader(Guid guid, string header)
        {
            // Unknown Guids are ignored without going to the dispatcher.
            if (!BusyList.ContainsKey(guid)) return;

            Invoke(() =>
            {
                if (BusyList.TryGetValue(guid, out NotificationMessageBuilder builder))
                {
                    builder.Message.Header = header;
                }
            });
        }

        /// <summary>
        /// To change the notification message
        /// </summary>
        /// <param name="guid">indicates the message we want to modified.</param>
        /// <param name="message">The new message.</param>
        public static void ChangeMessage(Guid guid, string message)
        {
            if (!BusyList.ContainsKey(guid)) return;

            Invoke(() =>
            {
                NotificationMessageBuilder builder;
                if (BusyList.TryGetValue(guid, out builder))
                {
                    builder.Message.Message = message;
                }
            });
        }

        /// <summary>
        /// To release the busy Message
        /// </summary>
        /// <param name="guid"></param>
        public static void ReleaseBusy(Guid guid)
        {
            Invoke(() =>
            {
                if (!BusyList.ContainsKey(guid)) return;
                // Dismisses at once with no delay, then forgets the Guid so it can be used again.
                BusyList[guid].Dismiss().WithDelay(0, null);
                BusyList.TryRemove(guid, out NotificationMessageBuilder _);
            });
        }

        /// <summary>
        /// To clear all the all the messages except for errors and warnings
        /// </summary>
        public static void ClearAll()
        {
            Invoke(() =>
            {
                foreach (var guid in BusyList.Keys)
                {
                    // Only plain busy messages are removed: info badge and no buttons. Cancellable
                    // busy messages have a button and stay.
                    if (BusyList[guid].Message.BadgeText == "Info" && BusyList[guid].Message.Buttons.Count == 0)
                    {
                        BusyList[guid].Dismiss().WithDelay(0, null);
                        BusyList.TryRemove(guid, out NotificationMessageBuilder _);
                    }
                }
            });
        }

    }
}
