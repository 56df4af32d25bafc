/*
 * Handles busy-operation cancellations by showing the exception's message as a warning. It always
 * reports them handled, so the global handler skips its report question.
 */
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public class ManagedBusyOperationCanceledException : ManagedException<BusyOperationCanceledException>
    {
        public ManagedBusyOperationCanceledException(IDisplayMessageService displayMessageService) : base(displayMessageService)
        {
        }

        protected override bool CheckExceptionAndShowMessage(BusyOperationCanceledException exception)
        {
            ShowWarning(exception.Message);
            return true;
        }
    }
}
