/*
 * Map data source that can be initialised, disposed, cloned and projected, and that signals extent
 * changes.
 */
using System;

namespace Core.Contract.Interfaces
{
    public interface IDataSource : IMapVisual, IDisposable, IProjectable, ICloneable
    {
        void Initialise();

        void NotifyExtentChange();

        bool IsInitialized { get; set; }
    }
}
