/*
 * Base for exception handlers, each tied to one exception type, that the global handler tries in
 * turn. CheckAndHandleException accepts an exception only when it is of type T and has a non-empty
 * message, then lets the subclass decide whether to handle it and show a dialog. The protected
 * Show helpers fix the title and icon for each dialog kind.
 */
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;
using System;
using System.Windows;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public abstract class ManagedException<T> : IManagedException where T : Exception
    {
        private readonly IDisplayMessageService _displayMessageService;
        protected ManagedException(IDisplayMessageService displayMessageService)
        {
            _displayMessageService = displayMessageService;
        }

        protected void ShowError(string message)
        {
            _displayMessageService.ShowMessage(message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        protected void ShowInformation(string message)
        {
            _displayMessageService.ShowMessage(message, "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        protected void ShowWarning(string message, string title = null)
        {
            _displayMessageService.ShowMessage(message, title ?? "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        protected MessageBoxResult ShowQuestion(string message, string title, MessageBoxButton button)
        {
            // The result is returned so that subclasses can act on the user's choice.
            return _displayMessageService.ShowQuestion(message, title, button, MessageBoxImage.Question);
        }

        public bool CheckAndHandleException(Exception e)
        {
            return CheckException(e);
        }

        private bool CheckException(Exception exception)
        {
            // Subclasses never see exceptions with a null or empty message, because those return
            // false here.
            return exception is T sameException && !string.IsNullOrEmpty(exception.Message) &&
                   CheckExceptionAndShowMessage(sameException);
        }

        protected abstract bool CheckExceptionAndShowMessage(T exception);
    }
}
