/*
 * Plain exception type with the three standard constructors, each passing the message and inner
 * exception unchanged to Exception; it adds no data of its own.
 */
namespace Core.Contract.Exceptions
{
    using System;

    public class NotEnoughSpaceAvailableException : Exception
    {
        public NotEnoughSpaceAvailableException()
        {
        }

        public NotEnoughSpaceAvailableException(string message)
            : base(message)
        {
        }

        public NotEnoughSpaceAvailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
