/*
 * Shows content in a new modal, non-resizable window that is sized to the content, and returns a
 * task for the dialog's result. Show builds a host around the content and a session around the
 * window. The host raises the opened event once the window loads, and the closing event when the
 * window starts to close. A command binding on the host sends CloseDialogCommand to the session,
 * and the task completes from the window's Closed event with the session's close parameter.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Core.Themes.Controls
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);


    /// <summary>
    /// These are bit flags, so values can be combined; All sets all three layout bits and so has
    /// the value 7.
    /// </summary>
    [Flags]
    public enum InheritanceItem
    {
        None = 0,
        Margin = 0b_0000_0001,
        HorizontalAlignment = 0b_0000_0010,
        VerticalAlignment = 0b_0000_0100,
        All = Margin | HorizontalAlignment | VerticalAlignment
    }

    /// <summary>
    /// Shows content as a modal dialog over the active window. CloseDialogCommand, executed from
    /// inside the content, closes it with the command parameter as the result.
    /// </summary>
    public class DialogHost : ContentControl
    {
        /// <summary>
        /// When this command is executed from inside the content, it bubbles up to the binding that
        /// Show adds on the host.
        /// </summary>
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand(nameof(CloseDialogCommand), typeof(DialogHost));

        public static readonly RoutedEvent DialogOpenedEvent = EventManager.RegisterRoutedEvent(
            "DialogOpened", RoutingStrategy.Bubble, typeof(DialogOpenedEventHandler), typeof(DialogHost));

        public static readonly RoutedEvent DialogClosingEvent = EventManager.RegisterRoutedEvent(
            "DialogClosing", RoutingStrategy.Bubble, typeof(DialogClosingEventHandler), typeof(DialogHost));

        /// <summary>
        /// Completes with the dialog's CloseParameter when it closes, null when it is closed
        /// without one.
        /// </summary>
        public static Task<object> Show(object content) => Show(content, null, null);

        public static Task<object> Show(object content, DialogOpenedEventHandler openedEventHandler, DialogClosingEventHandler closingEventHandler)
        {
            var completion = new TaskCompletionSource<object>();
            var host = new DialogHost { Content = content };
            // Takes the application's first active window, otherwise its main window; when both
            // are null, the window starts centred on the screen instead of over an owner.
            Window owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
            var window = new Window
            {
                Content = host,
                Owner = owner,
                WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false
            };
            var session = new DialogSession(window, content);

            if (openedEventHandler != null)
            {
                host.AddHandler(DialogOpenedEvent, openedEventHandler);
            }

            if (closingEventHandler != null)
            {
                host.AddHandler(DialogClosingEvent, closingEventHandler);
            }

            // The command parameter is handed to the session as the close value.
            host.CommandBindings.Add(new CommandBinding(CloseDialogCommand, (sender, args) => session.Close(args.Parameter)));
            window.Loaded += (sender, args) => host.RaiseEvent(new DialogOpenedEventArgs(session, DialogOpenedEvent));
            window.Closing += (sender, args) =>
            {
                var closingArgs = new DialogClosingEventArgs(session, DialogClosingEvent);
                host.RaiseEvent(closingArgs);
                // A closing handler that sets IsCancelled keeps the window open, and IsEnded
                // becomes true only when the close goes ahead.
                args.Cancel = closingArgs.IsCancelled;
                session.IsEnded = !args.Cancel;
            };
            // The task is completed only here, after the window has actually closed, so a
            // cancelled close leaves it pending.
            window.Closed += (sender, args) => completion.TrySetResult(session.CloseParameter);

            // Shown from the dispatcher queue, so the caller gets the task before the modal loop runs.
            window.Dispatcher.BeginInvoke(new Action(() => window.ShowDialog()));
            return completion.Task;
        }
    }
}
