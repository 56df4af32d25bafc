/*
 * Holds a field name that notifies bound views when it changes, and remembers the first non-empty
 * name it was given as OriginalColumnName. Setting FieldName copies the value into
 * OriginalColumnName only while that is null or empty, so later renames leave the original
 * untouched.
 */
using System.Diagnostics.CodeAnalysis;
using PointMap.Wpf;

namespace Core.Contract.Spitfire.DataTransferObjects
{
    public class DemographicField : ObservableObject
    {
        private string _fieldName;
        private string _originalColumnName;
        
        public DemographicField()
        {
        }

        public DemographicField(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName
        {
            get => _fieldName;
            [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
            set
            {
                // string.Equals with two nulls is true, so assigning null over null raises
                // nothing.
                if (string.Equals(_fieldName, value)) return;
                _fieldName = value;
                OnPropertyChanged(nameof(FieldName));
                // Notifies FieldName a second time, through the lambda overload as well as by
                // name.
                RaisePropertyChanged(() => FieldName);
                if (string.IsNullOrEmpty(OriginalColumnName))
                {
                    OriginalColumnName = value;
                }
            }
        }

        public string OriginalColumnName
        {
            get => _originalColumnName;
            [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
            set
            {
                if (string.Equals(_originalColumnName, value)) return;
                _originalColumnName = value;
                OnPropertyChanged(nameof(OriginalColumnName));
            }
        }
    }
}
