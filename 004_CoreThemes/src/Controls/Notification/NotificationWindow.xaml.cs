using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Enterwell.Clients.Wpf.Notifications;
using Enterwell.Clients.Wpf.Notifications.Controls;

namespace Core.Themes.Controls.Notification
{
    /// <summary>
    /// Interaction logic for NotificationWindow.xaml
    /// </summary>
    public partial class NotificationWindow : Window
    {
        public Window LastActiveWindow { get; private set; }


        /// <summary>
        /// Overlay window placed over the owner and kept the same size, so notifications appear
        /// inside the main window's bounds.
        /// </summary>
        public NotificationWindow(INotificationMessageManager manager, Window ownerWindow)
        {
            InitializeComponent();
            Owner = ownerWindow;
            NotificationMessageContainer.Manager = manager;

            this.PositionChange();
            this.ApplyPositionChangeOnOwner();

            Unloaded += OnUnloaded;
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // SingleOrDefault throws if more than one window reports IsActive.
            this.LastActiveWindow = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
        }

        /// <summary>
        /// Event when window was unloaded (ex. closed). Unsubscribes from the owner window events.
        /// </summary>
        /// <param name="sender">Sender (object).</param>
        /// <param name="e">Event arguments (EventArgs).</param>
        private void OnUnloaded(object sender, EventArgs e)
        {
            // Drops the owner event handlers so the owner no longer refers to this window after it
            // unloads.
            this.UnsubscribeEvents();
        }

        /// <summary>
        /// Apply syncing the position and size of the notification window with the owner window.
        /// </summary>
        private void ApplyPositionChangeOnOwner()
        {
            this.Owner.LocationChanged += this.OwnerOnLocationChanged;
            this.Owner.SizeChanged += this.OwnerOnSizeChanged;
            this.Owner.StateChanged += this.OwnerOnStateChanged;
        }

        private void UnsubscribeEvents()
        {
            this.Owner.LocationChanged -= this.OwnerOnLocationChanged;
            this.Owner.SizeChanged -= this.OwnerOnSizeChanged;
            this.Owner.StateChanged -= this.OwnerOnStateChanged;
            Closed -= this.OnUnloaded;
            Loaded -= this.OnLoaded;
        }

        /// <summary>
        /// Update window position and size after change was made to the owner window.
        /// </summary>
        private void PositionChange()
        {
            // Get the current screen position of the owner window and place this window over it with the owner's size.
            Point currentWindowLocation = this.Owner.PointToScreen(new Point(0, 0));
            PresentationSource ownerSource = PresentationSource.FromVisual(this.Owner);
            if (ownerSource?.CompositionTarget != null)
                currentWindowLocation = ownerSource.CompositionTarget.TransformFromDevice.Transform(currentWindowLocation);

            // Forced back to Normal first, because a maximized or minimized window would ignore
            // the new size and position.
            this.WindowState = WindowState.Normal;

            // ActualHeight and ActualWidth are zero until the owner has been laid out, so before
            // that the overlay gets zero size.
            this.Height = this.Owner.ActualHeight;
            this.Width = this.Owner.ActualWidth;

            this.Left = currentWindowLocation.X;
            this.Top = currentWindowLocation.Y;
            this.Topmost = true;
        }

        protected override void OnDeactivated(EventArgs e)
        {
            // Stays on top while messages are shown even after losing focus, so they are not
            // hidden behind the owner.
            if (NotificationMessageContainer.HasItems) this.Topmost = true;
            base.OnDeactivated(e);
        }

        private void OwnerOnStateChanged(object sender, EventArgs e)
        {
            this.PositionChange();
        }

        private void OwnerOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.PositionChange();
        }

        private void OwnerOnLocationChanged(object sender, EventArgs e)
        {
            this.PositionChange();
        }
    }
}
