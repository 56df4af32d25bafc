/*
 * Cancellation exception derived from OperationCanceledException, so code that catches that base
 * type also handles it. Its constructors mirror the base ones, including the variants that carry a
 * token.
 */
namespace Core.Contract.Exceptions
{
    using System;
    using System.Threading;

    public class BusyOperationCanceledException : OperationCanceledException
    {
        /// <summary>
        /// Default message used by every constructor that takes no message argument.
        /// </summary>
        private const string OperationCanceled = "Operation canceled.";

        public BusyOperationCanceledException()
            : base(OperationCanceled)
        {
        }

        public BusyOperationCanceledException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the token in the base CancellationToken property, so a catcher can compare it with
        /// its own token to tell which cancellation fired.
        /// </summary>
        public BusyOperationCanceledException(CancellationToken token)
            : base(OperationCanceled, token)
        {
        }

        public BusyOperationCanceledException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        public BusyOperationCanceledException(
            string message,
            CancellationToken token)
            : base(message, token)
        {
        }

        public BusyOperationCanceledException(
            string message,
            Exception innerException,
            CancellationToken token)
            : base(message, innerException, token)
        {
        }

        public BusyOperationCanceledException(
            Exception innerException,
            CancellationToken token)
            : base(OperationCanceled, innerException, token)
        {
        }
    }
}
