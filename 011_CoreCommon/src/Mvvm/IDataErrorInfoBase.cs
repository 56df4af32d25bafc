/*
 * Contract for bindable models with data-error text plus a validity flag.
 */
using System.ComponentModel;

namespace Core.Common.Mvvm
{
    public interface IDataErrorInfoBase : IDataErrorInfo, INotifyPropertyChanged
    {
        bool HasError { get; }
    }
}
