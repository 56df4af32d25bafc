/*
 * Exception family built on GenericException: CoreGenericException adds an IsInformation flag, two
 * subclasses forward their arguments to it, and one unrelated exception takes no arguments.
 */
namespace Core.Contract.Exceptions
{
    using System;

    using Core.Common.Enumerations;

    public class CoreGenericException : GenericException
    {
        public CoreGenericException(string message, Edition edition = Edition.Core, Exception e = null, bool isInformation = false)
            : base(message, e)
        {
            // Only the message and the inner exception reach the base, so Title stays null for
            // every exception in this family; IsInformation can still be changed after
            // construction.
            this.IsInformation = isInformation;
        }

        public bool IsInformation { get; set; }
    }

    public class FileInUseException : CoreGenericException
    {
        public FileInUseException(string message, Edition edition, Exception e = null)
            : base(message, edition, e)
        {
        }
    }

    public class NotPointFileException : Exception
    {
        public NotPointFileException()
        {
        }
    }

    public class UnSupportedFileException : CoreGenericException
    {
        public UnSupportedFileException(string message, Edition edition = Edition.Core, Exception e = null)
            : base(message, edition, e)
        {
        }
    }
}
