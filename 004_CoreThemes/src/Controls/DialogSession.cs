/*
 * One open dialog of DialogHost.Show: the value it closes with and a way to close it. Show's task
 * completes with CloseParameter once the dialog is closed.
 */
using System.Windows;

namespace Core.Themes.Controls
{
    public class DialogSession
    {
        private readonly Window _window;

        internal DialogSession(Window window, object content)
        {
            _window = window;
            Content = content;
        }

        /// <summary>
        /// The content shown in the dialog.
        /// </summary>
        public object Content { get; }

        /// <summary>
        /// Null until the dialog is closed with a parameter; closing by the window's own close
        /// button or a cancel button leaves it null.
        /// </summary>
        public object CloseParameter { get; internal set; }

        public bool IsEnded { get; internal set; }

        public void Close() => Close(null);

        /// <summary>
        /// Closes the dialog with the given result; a closing handler may still cancel it.
        /// </summary>
        public void Close(object parameter)
        {
            if (IsEnded)
            {
                return;
            }

            CloseParameter = parameter;
            _window.Close();
        }
    }
}
