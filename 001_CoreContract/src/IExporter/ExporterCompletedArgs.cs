/*
 * Event data reporting an export's outcome as one string given to the constructor.
 */
using System;

namespace Core.Contract.IExporter
{
    public class ExporterCompletedArgs : EventArgs
    {
        public string ExporterResult { get; set; }

        public ExporterCompletedArgs(string result)
        {
            ExporterResult = result;
        }
    }
}
