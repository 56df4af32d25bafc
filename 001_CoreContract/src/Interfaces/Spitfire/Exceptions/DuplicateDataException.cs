/*
 * Generic exception that carries the duplicated items, of whatever type T the thrower chooses, for
 * the handler to report.
 */
namespace Core.Contract.Interfaces.Spitfire.Exceptions
{
    using System;

    public class DuplicateDataException<T> : Exception
    {
        public DuplicateDataException(T duplicateItems)
        {
            this.DuplicateItems = duplicateItems;
        }

        public T DuplicateItems { get; }
    }
}
