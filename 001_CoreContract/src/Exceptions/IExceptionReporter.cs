/*
 * Single-method contract that takes one exception to report.
 */
using System;

namespace Core.Contract.Exceptions
{
    public interface IExceptionReporter
    {
        void ReportException(Exception exception);
    }
}
