/*
 * Shows message boxes for the application and logs each text before it appears. Every method hands
 * its work to ApplicationLifeTimeService.RunOnAppCurrentDispatcher so the box is built on the
 * application's dispatcher. Each method picks a log level from the icon and makes the window from
 * GetMainWindow the owner when there is one. The ShowQuestion overloads pass the clicked button
 * back through the dispatcher call's result, and the ShowMessage overloads return nothing.
 */
using System.Windows;
using Core.Common.Logger;
using Core.Contract;
using Core.Contract.Interfaces.Mvvm;

namespace Core.Service.Mvvm
{
    public class DisplayMessageService : IDisplayMessageService
    {
        /// <summary>
        /// Virtual so a subclass can supply a different owner window or none; a null return makes
        /// every method show an unowned box. Application.Current must exist when this runs.
        /// </summary>
        protected virtual Window GetMainWindow()
        {
            return Application.Current.MainWindow;
        }

        public void ShowMessage(string message)
        {
            ApplicationLifeTimeService.RunOnAppCurrentDispatcher(() =>
            {
                // This overload logs the bare message at info level, with no caption and no
                // quoting.
                AppLogger.LogDbInfo(message);
                var window = GetMainWindow();
                if (window != null)
                    MessageBox.Show(window, message);
                else
                    MessageBox.Show(message);
            });
        }
        public void ShowMessage(string message, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage)
        {
            ApplicationLifeTimeService.RunOnAppCurrentDispatcher(() =>
            {
                // Error also covers Hand and Stop, and Warning covers Exclamation, since those
                // MessageBoxImage names share values. Question, Information, Asterisk and None
                // fall to info. Caption Save with message Disk full logs as 'Save' 'Disk full'.
                switch (messageBoxImage)
                {
                    case MessageBoxImage.Error:
                        AppLogger.LogDbError("'" + caption + "' '" + message + "'");
                        break;

                    case MessageBoxImage.Warning:
                        AppLogger.LogDbWarning("'" + caption + "' '" + message + "'");
                        break;

                    default:
                        AppLogger.LogDbInfo("'" + caption + "' '" + message + "'");
                        break;
                }
                var window = GetMainWindow();
                // With an owner the box is modal to that window; without one it is shown unowned.
                if (window != null)
                    MessageBox.Show(window, message, caption, messageBoxButton, messageBoxImage);
                else
                    MessageBox.Show(message, caption, messageBoxButton, messageBoxImage);
            });
        }

        public MessageBoxResult ShowQuestion(string messageBoxText, string caption, MessageBoxButton messageBoxButton,
            MessageBoxImage messageBoxImage)
        {
            return ApplicationLifeTimeService.RunOnAppCurrentDispatcher(() =>
            {
                // Same severity mapping and log format as ShowMessage; the MessageBoxResult
                // returned inside the lambda is what the caller receives.
                switch (messageBoxImage)
                {
                    case MessageBoxImage.Error:
                        AppLogger.LogDbError("'" + caption + "' '" + messageBoxText + "'");
                        break;

                    case MessageBoxImage.Warning:
                        AppLogger.LogDbWarning("'" + caption + "' '" + messageBoxText + "'");
                        break;

                    default:
                        AppLogger.LogDbInfo("'" + caption + "' '" + messageBoxText + "'");
                        break;
                }
                var window = GetMainWindow();
                if (window != null)
                    return MessageBox.Show(window, messageBoxText, caption, messageBoxButton, messageBoxImage);
                return MessageBox.Show(messageBoxText, caption, messageBoxButton, messageBoxImage);

            });
        }

        public MessageBoxResult ShowQuestion(string messageBoxText, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage,
            MessageBoxResult defaultMessageBoxResult)
        {
            return ApplicationLifeTimeService.RunOnAppCurrentDispatcher(() =>
            {
                switch (messageBoxImage)
                {
                    case MessageBoxImage.Error:
                        AppLogger.LogDbError("'" + caption + "' '" + messageBoxText + "'");
                        break;

                    case MessageBoxImage.Warning:
                        AppLogger.LogDbWarning("'" + caption + "' '" + messageBoxText + "'");
                        break;

                    default:
                        AppLogger.LogDbInfo("'" + caption + "' '" + messageBoxText + "'");
                        break;
                }
                var window = GetMainWindow();
                // defaultMessageBoxResult picks the button preselected when the box opens. For
                // example, MessageBoxResult.No means pressing Enter on a Yes/No question answers
                // No.
                if (window != null)
                    return MessageBox.Show(window, messageBoxText, caption, messageBoxButton, messageBoxImage, defaultMessageBoxResult);
                return MessageBox.Show(messageBoxText, caption, messageBoxButton, messageBoxImage, defaultMessageBoxResult);

            });
        }
    }
}
