using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Core.Common.Mvvm
{
    /// <summary>
    /// Bindable base whose validation comes from the data annotations on the derived class: the
    /// property attributes for each column and, with them, the class-level attributes for the
    /// whole object.
    /// </summary>
    [Serializable]
    public abstract class DataErrorInfoBase : IDataErrorInfoBase
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The messages of every failing annotation, one per line; empty when the object is valid.
        /// </summary>
        public virtual string Error
        {
            get { return string.Join(Environment.NewLine, GetValidationResults().Select(r => r.ErrorMessage)); }
        }

        public virtual bool HasError
        {
            get { return GetValidationResults().Any(); }
        }

        /// <summary>
        /// The messages of the failing annotations of one property; empty for a valid or unknown
        /// property.
        /// </summary>
        public virtual string this[string columnName]
        {
            get
            {
                var property = string.IsNullOrEmpty(columnName) ? null : GetType().GetProperty(columnName);
                if (property == null || property.GetIndexParameters().Length > 0)
                {
                    return string.Empty;
                }

                var results = new List<ValidationResult>();
                Validator.TryValidateProperty(property.GetValue(this, null), new ValidationContext(this) { MemberName = columnName }, results);
                return string.Join(Environment.NewLine, results.Select(r => r.ErrorMessage));
            }
        }

        protected IList<ValidationResult> GetValidationResults()
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, new ValidationContext(this), results, true);
            return results;
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var member = (propertyExpression?.Body as MemberExpression)?.Member;
            RaisePropertyChanged(member?.Name);
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged when it differs from the field; returns
        /// whether it did.
        /// </summary>
        protected bool Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
            {
                return false;
            }

            field = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
