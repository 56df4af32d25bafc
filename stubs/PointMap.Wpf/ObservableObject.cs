// Replacement for the PointMap map library's ObservableObject, written for this project from its callers.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace PointMap.Wpf
{
    /// <summary>Base for bindable objects: raises PropertyChanged by name, by event args or by property expression.</summary>
    [Serializable]
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises PropertyChanged with the given arguments.</summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>Raises PropertyChanged for the named property (the caller's name when omitted).</summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Raises PropertyChanged for the named property.</summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Raises PropertyChanged for the property the expression names, e.g. () => Name.</summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var member = (propertyExpression?.Body as MemberExpression)
                ?? throw new ArgumentException("The expression must name a property.", nameof(propertyExpression));
            OnPropertyChanged(new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
