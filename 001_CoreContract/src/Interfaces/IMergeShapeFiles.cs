/*
 * Declares a data processor that merges shapefiles, with a Merge call and a Completed event
 * carrying the merge completion arguments.
 */
using Core.Contract.Params;
using System;

namespace Core.Contract.Interfaces
{
    public interface IMergeShapeFiles : IDataProcessor
    {
        event EventHandler<Core.Contract.IExporter.MergeShapeFilesCompletedArgs> Completed;

        void Merge();
    }
}
