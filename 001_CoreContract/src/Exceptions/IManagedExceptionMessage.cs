/*
 * Contravariant in T: a handler for Exception also serves where a handler for a derived exception
 * type is expected.
 */
using System;

namespace Core.Contract.Exceptions
{
    public interface IManagedExceptionMessage<in T>
        where T : Exception
    {
        string GetManagedExceptionMessage(T exception);
    }
}
