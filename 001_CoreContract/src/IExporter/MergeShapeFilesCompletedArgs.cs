/*
 * Event data for a finished merge: paths of files that did not match, and an exception. Each holds
 * whatever the caller passed, including null.
 */
using System;

namespace Core.Contract.IExporter
{
    public class MergeShapeFilesCompletedArgs : EventArgs
    {
        public string[] NotMatchingFiles { get; set; }
        public Exception Exception { get; set; }

        public MergeShapeFilesCompletedArgs(string[] result, Exception exception)
        {
            NotMatchingFiles = result;
            Exception = exception;
        }
    }
}
