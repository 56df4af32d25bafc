using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PointMap.Wpf;

namespace Core.Contract.Sector
{
    /// <summary>
    /// Basic filter used to split up a map.
    /// </summary>
    [Serializable]
    public partial class Filter : ObservableObject, IFilter, IDataErrorInfo
    {
        private Column _column;
        private string _filterOperator;
        private string _value;
        /// <summary>
        /// The column this filter belongs on
        /// </summary>
        public Column Column
        {
            get => _column;
            set
            {
                if (Equals(_column, value)) return;
                _column = value;
                OnPropertyChanged(nameof(Column));
            }
        }
        /// <summary>
        /// The CompareOperator that defines this filter
        /// </summary>
        public string FilterOperator
        {
            get => _filterOperator;
            set
            {
                if (string.Equals(_filterOperator, value, StringComparison.Ordinal)) return;
                _filterOperator = value;
                OnPropertyChanged(nameof(FilterOperator));
            }
        }
        /// <summary>
        /// The value this filter will compare against when splitting.
        /// </summary>
        [Range(0, int.MaxValue, ErrorMessage = "Invalid Number")]
        public string Value
        {
            get => _value;
            set
            {
                if (string.Equals(_value, value, StringComparison.Ordinal)) return;
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
        /// <summary>
        /// No whole-object error; the errors are given per property.
        /// </summary>
        public string Error => string.Empty;
        /// <summary>
        /// Provides support of IDataErrorInfo for columnName validation
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var errorMessage = string.Empty;
                if (columnName == nameof(Value))
                {
                    var intValue = 0;
                    // Value is checked as a whole int; anything int.TryParse rejects, including
                    // decimals and an empty string, gives the error.
                    errorMessage = int.TryParse(Value, out intValue) ? "" : "Enter valid number!";
                }
                return errorMessage;
            }
        }
    }
}
