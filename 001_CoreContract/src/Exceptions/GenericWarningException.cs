/*
 * Concrete GenericException whose constructor takes the title before the inner exception and
 * reorders them for the base call.
 */
namespace Core.Contract.Exceptions
{
    using System;

    public class GenericWarningException : GenericException
    {
        public GenericWarningException(string message, string title = null, Exception internalException = null)
            : base(message, internalException, title)
        {
        }
    }
}
