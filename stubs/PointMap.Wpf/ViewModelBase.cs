// Replacement for the PointMap map library's ViewModelBase, written for this project from its callers.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PointMap.Wpf
{
    /// <summary>Base for view models: an ObservableObject with a field setter that notifies on change.</summary>
    public abstract class ViewModelBase : ObservableObject
    {
        /// <summary>Stores the value and raises PropertyChanged when it differs; returns whether it changed.</summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
