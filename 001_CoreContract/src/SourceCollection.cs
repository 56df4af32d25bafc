using System;
using System.Collections.ObjectModel;
using Core.Contract.Interfaces;

namespace Core.Contract
{
    /// <summary>
    /// The data sources of a project, in map order.
    /// </summary>
    [Serializable]
    public class SourceCollection : ObservableCollection<IDataSource>
    {
    }
}
