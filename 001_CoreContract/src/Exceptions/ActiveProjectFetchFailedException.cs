/*
 * Plain exception type with the three standard constructors, each forwarding its message and inner
 * exception unchanged to Exception.
 */
namespace Core.Contract.Exceptions
{
    using System;

    public class ActiveProjectFetchFailedException : Exception
    {
        public ActiveProjectFetchFailedException()
        {
        }

        public ActiveProjectFetchFailedException(string message)
            : base(message)
        {
        }

        public ActiveProjectFetchFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
