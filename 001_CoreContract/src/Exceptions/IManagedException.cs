/*
 * Inspects and handles an exception, and returns a bool as the result.
 */
using System;

namespace Core.Contract.Exceptions
{
    public interface IManagedException
    {
        bool CheckAndHandleException(Exception unhandledException);
    }
}
