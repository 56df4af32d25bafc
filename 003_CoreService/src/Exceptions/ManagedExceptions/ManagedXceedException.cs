/*
 * Silences the toolkit's logical-child error raised from ChildWindow. It reports the exception
 * handled, with no dialog, only when the message matches exactly and the stack trace names
 * ChildWindow.
 */
using Core.Contract.Interfaces.Mvvm;
using System;
using Xceed.Wpf.Toolkit;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public class ManagedXceedException : ManagedException<InvalidOperationException>
    {
        private readonly string _childWindowFullName;
        public ManagedXceedException(IDisplayMessageService displayMessageService) : base(displayMessageService)
        {
            // The full type name is read once here and used as the stack-trace marker.
            _childWindowFullName = typeof(ChildWindow).FullName;
        }

        protected override bool CheckExceptionAndShowMessage(InvalidOperationException exception)
        {
            if (exception.Message?.Equals("Specified element is already the logical child of another element. Disconnect it first.") ?? false)
            {
                return exception.StackTrace?.Contains(_childWindowFullName)??false;
            }

            return false;
        }
    }
}
