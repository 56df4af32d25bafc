/*
 * Replaces every out-of-memory exception with a fixed advice message and always reports it
 * handled.
 */
using Core.Contract.Interfaces.Mvvm;
using System;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public class ManagedOutOfMemoryExceptionException : ManagedException<OutOfMemoryException>
    {
        public ManagedOutOfMemoryExceptionException(IDisplayMessageService displayMessageService) : base(displayMessageService)
        {
        }

        protected override bool CheckExceptionAndShowMessage(OutOfMemoryException exception)
        {
            // The exception's own message is ignored; only the base class's non-empty-message rule
            // decides whether this method runs.
            ShowError("There is not enough memory to complete the operation. To free up available memory, close programs or windows you aren't using, and then try again.");
            return true;
        }
    }
}
