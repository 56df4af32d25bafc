/*
 * Abstract base for exceptions that carry an optional Title beside the message; Title is fixed at
 * construction and is null when not given.
 */
namespace Core.Contract.Exceptions
{
    using System;

    public abstract class GenericException : Exception
    {
        protected GenericException(string message, Exception internalException = null, string title = null)
            : base(message, internalException)
        {
            this.Title = title;
        }

        public string Title { get; }
    }
}
