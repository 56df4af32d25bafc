/*
 * Rewords the semaphore maximum-count error as a notice that batch calculations must wait for the
 * current operation. Other semaphore-full messages stay unhandled.
 */
using Core.Contract.Interfaces.Mvvm;
using System.Threading;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public class ManagedSemaphoreException : ManagedException<SemaphoreFullException>
    {
        public ManagedSemaphoreException(IDisplayMessageService displayMessageService) : base(displayMessageService)
        {
        }

        protected override bool CheckExceptionAndShowMessage(SemaphoreFullException exception)
        {
            // An exact, case-sensitive substring test, so a reworded or localised message is not
            // matched.
            if (exception.Message.Contains("Adding the specified count to the semaphore would cause it to exceed its maximum count."))
            {
                ShowError("Additional batch calculations cannot be done until the current operation has completed.");
                return true;
            }
            return false;
        }
    }
}
