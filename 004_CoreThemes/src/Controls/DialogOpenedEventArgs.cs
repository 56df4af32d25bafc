/*
 * Routed event arguments that carry a DialogSession; a null session throws an
 * ArgumentNullException.
 */
using System;
using System.Windows;

namespace Core.Themes.Controls
{
    public class DialogOpenedEventArgs : RoutedEventArgs
    {
        public DialogOpenedEventArgs(DialogSession session, RoutedEvent routedEvent)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            RoutedEvent = routedEvent;
        }

        public DialogSession Session { get; }
    }
}
