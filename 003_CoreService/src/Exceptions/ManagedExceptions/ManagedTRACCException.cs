/*
 * Shows generic application exceptions as information, error or warning dialogs depending on their
 * subtype. When there is an inner exception message, it is appended on a new line.
 */
using Core.Contract;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;
using System;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public class ManagedTRACCException : ManagedException<GenericException>
    {
        public ManagedTRACCException(IDisplayMessageService displayMessageService) : base(displayMessageService)
        {
        }

        protected override bool CheckExceptionAndShowMessage(GenericException exception)
        {
            var msg = exception.Message;
            if (exception.InnerException?.Message != null)
            {
                msg += Environment.NewLine + exception.InnerException.Message;
            }

            switch (exception)
            {
                // Order matters: the informational case must come before the general
                // CoreGenericException case, which would otherwise catch it.
                case CoreGenericException genericEx when genericEx.IsInformation:
                    ShowInformation(msg);
                    break;
                case CoreGenericException _:
                    ShowError(msg);
                    break;
                case GenericWarningException warningEx:
                    ShowWarning(msg, warningEx.Title);
                    break;
            }

            // Returns true even when no case matched, so a GenericException of another subtype
            // shows nothing and still suppresses the report question.
            return true;
        }
    }
}
