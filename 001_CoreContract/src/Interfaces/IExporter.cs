/*
 * Exporter that runs from ExporterArgs, can be cancelled and raises Completed. Its argument types
 * are referenced by full name under Core.Contract.IExporter.
 */
using System;

namespace Core.Contract.Interfaces
{
    public interface IExporter : IDataProcessor
    {
        event EventHandler<Core.Contract.IExporter.ExporterCompletedArgs> Completed;

        void Export(Core.Contract.IExporter.ExporterArgs args);

        void Cancel();
    }
}
