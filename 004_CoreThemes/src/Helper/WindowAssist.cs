/*
 * Attached properties that style and place WPF windows: corner radius, close-button visibility, a
 * close command, activating the owner on close, and a mode that stretches a window over its owner
 * or screen. With FullScreenToOwner set, initialization saves the window's original size limits in
 * WindowBound. It then sizes the window onto the followed window and subscribes to that window's
 * move and resize events, and unloading removes those subscriptions. ApplyPosition is the single
 * place that writes size and position.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Core.Themes.Misc;
using GalaSoft.MvvmLight.Command;

namespace Core.Themes.Helper
{
    public static class WindowAssist
    {
        /// <summary>
        /// Uniform radius of 2 on every corner, used until CornerRadius is set.
        /// </summary>
        private static readonly CornerRadius DefaultCornerRadius = new CornerRadius(2);

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius),
            typeof(WindowAssist), new PropertyMetadata(DefaultCornerRadius));

        public static CornerRadius GetCornerRadius(DependencyObject element)
        {
            return (CornerRadius)element.GetValue(CornerRadiusProperty);
        }

        /// <summary>
        /// Takes object, so a value that is not a CornerRadius reaches SetValue, which rejects it
        /// with an exception.
        /// </summary>
        public static void SetCornerRadius(DependencyObject element, object value)
        {
            element.SetValue(CornerRadiusProperty, value);
        }

        public static readonly DependencyProperty IsCloseButtonVisibleProperty = DependencyProperty.RegisterAttached("IsCloseButtonVisible", typeof(bool),
            typeof(WindowAssist), new PropertyMetadata(ValueBoxes.TrueBox));

        public static bool GetIsCloseButtonVisible(DependencyObject element)
        {
            return (bool)element.GetValue(IsCloseButtonVisibleProperty);
        }

        public static void SetIsCloseButtonVisible(DependencyObject element, bool value)
        {
            element.SetValue(IsCloseButtonVisibleProperty, value);
        }

        /// <summary>
        /// Closes the window passed as the command parameter, so a binding must supply the window
        /// itself.
        /// </summary>
        public static readonly ICommand CloseCommand = new RelayCommand<Window>(o => { o.Close(); });

        public static readonly DependencyProperty ActivateParentOnCloseProperty = DependencyProperty.RegisterAttached("ActivateParentOnClose", typeof(bool),
            typeof(WindowAssist), new PropertyMetadata(ValueBoxes.FalseBox, (o, args) =>
            {
                // Only windows react, and other elements are ignored; the added handler activates
                // the owner, if there is one, after the window closes.
                var window = o as Window;
                if (window == null)
                {
                    return;
                }
                window.Closed += (sender, eventArgs) => { window.Owner?.Activate(); };
            }));

        public static bool GetActivateParentOnClose(DependencyObject element)
        {
            return (bool)element.GetValue(ActivateParentOnCloseProperty);
        }

        public static void SetActivateParentOnClose(DependencyObject element, bool value)
        {
            element.SetValue(ActivateParentOnCloseProperty, value);
        }

        public static readonly DependencyProperty FullScreenToOwnerProperty = DependencyProperty.RegisterAttached("FullScreenToOwner", typeof(bool),
            typeof(WindowAssist), new PropertyMetadata(ValueBoxes.FalseBox, (o, _) =>
            {
                // The cast means that setting this property on anything but a Window throws an
                // InvalidCastException.
                var window = (Window)o;
                window.Initialized += WindowInitialized;
                window.Unloaded += WindowUnloaded;
            }));

        public static void SetFullScreenToOwner(DependencyObject element, bool value)
        {
            element.SetValue(FullScreenToOwnerProperty, value);
        }

        public static readonly DependencyProperty WindowLocationProperty =
            DependencyProperty.RegisterAttached("WindowLocation", typeof(Point), typeof(WindowAssist), new PropertyMetadata());

        public static Point GetWindowLocation(DependencyObject element)
        {
            return (Point)element.GetValue(WindowLocationProperty);
        }

        public static void SetWindowLocation(DependencyObject element, Point value)
        {
            element.SetValue(WindowLocationProperty, value);
        }

        /// <summary>
        /// Size and size limits of the window as they were before it was stretched.
        /// </summary>
        public static readonly DependencyProperty WindowBoundProperty =
            DependencyProperty.RegisterAttached("WindowBound", typeof(WindowsBound), typeof(WindowAssist));

        public static WindowsBound GetWindowBound(DependencyObject element)
        {
            return (WindowsBound)element.GetValue(WindowBoundProperty);
        }

        public static void SetWindowBound(DependencyObject element, WindowsBound value)
        {
            element.SetValue(WindowBoundProperty, value);
        }

        private static void WindowInitialized(object sender, EventArgs e)
        {
            var currentWindows = (Window)sender;

            // Captured before any resizing, because ApplyPosition overwrites Width and Height and
            // the original values would be lost.
            var windowsBound = new WindowsBound
            {
                Width = currentWindows.Width,
                Height = currentWindows.Height,
                MinWidth = currentWindows.MinWidth,
                MinHeight = currentWindows.MinHeight,
                MaxWidth = currentWindows.MaxWidth,
                MaxHeight = currentWindows.MaxHeight
            };
            SetWindowBound(currentWindows, windowsBound);

            // Follows the owner if set, else the application main window; with no candidate, or
            // when the window is itself the main window, it fills the working area of its own
            // screen.
            var mainWindow = currentWindows.Owner ?? Application.Current.MainWindow;
            if (mainWindow != null && !ReferenceEquals(mainWindow, currentWindows))
            {
                PositionChange(mainWindow, currentWindows);
                mainWindow.LocationChanged += OnPositionChanged;
                mainWindow.SizeChanged += OnPositionChanged;
            }
            else
            {
                System.Windows.Rect rect = GetScreenSize(currentWindows);
                ApplyPosition(currentWindows, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        private static void WindowUnloaded(object sender, EventArgs e)
        {
            var currentWindows = (Window)sender;
            currentWindows.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);

            // Picks the followed window the same way WindowInitialized does, so the same handlers
            // are removed; removing a handler that was never added has no effect.
            var mainWindow = currentWindows.Owner ?? Application.Current.MainWindow;
            if (mainWindow != null)
            {
                mainWindow.LocationChanged -= OnPositionChanged;
                mainWindow.SizeChanged -= OnPositionChanged;
            }
        }

        private static void OnPositionChanged(object sender, EventArgs e)
        {
            // The sender is the followed window; every window that follows it is moved onto it.
            var mainWindow = (Window)sender;
            foreach (Window currentWindows in Application.Current.Windows)
            {
                if (!ReferenceEquals(currentWindows, mainWindow) && (bool)currentWindows.GetValue(FullScreenToOwnerProperty)
                    && ReferenceEquals(currentWindows.Owner ?? Application.Current.MainWindow, mainWindow))
                {
                    PositionChange(mainWindow, currentWindows);
                }
            }
        }

        private static void PositionChange(Window mainWindow, Window currentWindow)
        {
            // In Normal state the window copies the followed window's Left, Top and actual size;
            // when maximized it takes that window's screen working area instead. A minimized
            // followed window matches no case and leaves the position unchanged.
            switch (mainWindow.WindowState)
            {
                case WindowState.Normal:
                    ApplyPosition(currentWindow, mainWindow.Left, mainWindow.Top, mainWindow.ActualWidth, mainWindow.ActualHeight);
                    break;
                case WindowState.Maximized:

                    System. Windows.Rect rect = GetScreenSize(mainWindow);
                    ApplyPosition(currentWindow, rect.X, rect.Y, rect.Width, rect.Height);
                    break;
            }
        }

        private static void ApplyPosition(Window currentWindow, double x, double y, double width, double height)
        {
            // Manual start location and Normal state are set first so the size and position below
            // take effect. WindowLocation gets the centre in the window's own coordinates: 800 by
            // 600 stores (400, 300).
            currentWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            currentWindow.WindowState = WindowState.Normal;
            currentWindow.Height = height;
            currentWindow.Width = width;
            currentWindow.Left = x;
            currentWindow.Top = y;
            SetWindowLocation(currentWindow, new Point(width / 2, height / 2));
        }

        private static System.Windows.Rect GetScreenSize(Window window)
        {
            // Pixels per WPF unit: the larger of the ratios of the primary working area to the
            // primary screen size. For example, 2560 by 1400 pixels over 1280 by 720 units gives
            // 2.0 and about 1.94, so 2.0, and the working area of the window's screen is divided
            // by that.
            var dpi = Math.Max(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / SystemParameters.PrimaryScreenWidth,
                System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / SystemParameters.PrimaryScreenHeight);

            var interopHelper = new System.Windows.Interop.WindowInteropHelper(window);
            var screen = System.Windows.Forms.Screen.FromHandle(interopHelper.Handle);
            return new System.Windows.Rect(screen.WorkingArea.X / dpi, screen.WorkingArea.Y / dpi, screen.WorkingArea.Width / dpi,
                screen.WorkingArea.Height / dpi);
        }
    }
}
