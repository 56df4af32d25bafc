/*
 * Exception that carries the offending shape as an untyped object, so a handler can inspect or
 * report it; every constructor stores it, and Shape stays settable afterwards.
 */
namespace Core.Contract.Exceptions
{
    using System;
    using ThinkGeo.Core;

    public class ShapeNotSupportedException : Exception
    {
        public object Shape { get; set; }

        public ShapeNotSupportedException(object shape)
        {
            this.Shape = shape;
        }

        public ShapeNotSupportedException(string message, object shape)
            : base(message)
        {
            this.Shape = shape;
        }

        public ShapeNotSupportedException(string message, Exception innerException, object shape)
            : base(message, innerException)
        {
            this.Shape = shape;
        }
    }
}
