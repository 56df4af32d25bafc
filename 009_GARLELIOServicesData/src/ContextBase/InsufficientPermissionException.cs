/*
 * Defines an exception for insufficient permission with the usual constructors: none, a message, a
 * message with an inner exception, and the serialization constructor for rebuilding an instance.
 */
using System;

namespace GARLELIO.Services.Data.ContextBase
{
	public class InsufficientPermissionException : Exception
	{
		public InsufficientPermissionException()
		{
		}

		public InsufficientPermissionException(string message)
			: base(message)
		{
		}

		public InsufficientPermissionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected InsufficientPermissionException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

	}
}
