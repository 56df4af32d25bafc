/*
 * Progress and start time, with a change event, for long-running data processing.
 */
using System;

namespace Core.Contract.Interfaces
{
    public interface IDataProcessor
    {
        int Progress { get; set; }

        long StartTimeTicks { get; set; }

        event EventHandler ProgressChanged;
    }
}
