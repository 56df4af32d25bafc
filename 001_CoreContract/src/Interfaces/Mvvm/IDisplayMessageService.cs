/*
 * Declares modal message boxes that use WPF message box types. ShowMessage only displays text,
 * while ShowQuestion returns the result the user chose. One ShowQuestion overload also takes a
 * default result.
 */
using System.Windows;

namespace Core.Contract.Interfaces.Mvvm
{
    public interface IDisplayMessageService
    {
        void ShowMessage(string message);

        void ShowMessage(string message, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage);

        MessageBoxResult ShowQuestion(string messageBoxText, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage);

        MessageBoxResult ShowQuestion(string messageBoxText, string caption, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, MessageBoxResult defaultMessageBoxResult);
    }
}
