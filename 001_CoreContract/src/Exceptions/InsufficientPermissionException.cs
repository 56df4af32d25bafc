/*
 * Plain exception type with the standard constructors, including the protected serialization
 * constructor that formatter-based serialization needs to rebuild instances.
 */
using System;
using System.Runtime.Serialization;

namespace Core.Contract.Exceptions
{
    public class InsufficientPermissionException : Exception
    {
        public InsufficientPermissionException()
        {
        }

        public InsufficientPermissionException(string message) : base(message)
        {
        }

        public InsufficientPermissionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores only the base Exception state, since this type adds no fields of its own.
        /// </summary>
        protected InsufficientPermissionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
