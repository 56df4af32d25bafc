/*
 * Routed event arguments for dialog closing; Parameter reads the session's CloseParameter each
 * time it is read.
 */
using System;
using System.Windows;

namespace Core.Themes.Controls
{
    public class DialogClosingEventArgs : RoutedEventArgs
    {
        public DialogClosingEventArgs(DialogSession session, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public DialogSession Session { get; }

        public object Parameter => Session.CloseParameter;

        public bool IsCancelled { get; private set; }

        /// <summary>
        /// Only sets the flag, and nothing here clears it, so a cancel stays in force.
        /// </summary>
        public void Cancel() => IsCancelled = true;
    }
}
