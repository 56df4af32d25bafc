using System;
using System.Globalization;
using System.Linq.Expressions;
using Core.Contract.Interfaces;
using PointMap;

namespace Core.Contract.Sector
{
    /// <summary>
    /// Create a filter that will filter the value against a set range.
    /// </summary>
    [Serializable]
    public class RangeFilter : Sector, IRange
    {
        private double _lowerValue;
        private double _upperValue;
        private bool _isLowerValueGreaterThanOrEqualTo;
        private bool _isUpperValueLessThanOrEqualTo;

        /// <summary>
        /// The lowest value in the range
        /// </summary>
        public double LowerValue
        {
            get { return _lowerValue; }
            set
            {
                if (_lowerValue == value) return;
                // Values within the tolerance of the current one count as unchanged, which stops
                // notifications caused by rounding noise.
                if (value.IsApproximatelyEquals(_lowerValue)) return;
                _lowerValue = value;
                OnPropertyChanged(nameof(LowerValue));
                RaisePropertyChanged(() => LowerValue);
                UpdateDisplayName();
            }
        }
        /// <summary>
        /// The highest value in the range
        /// </summary>
        public double UpperValue
        {
            get { return _upperValue; }
            set
            {
                if (_upperValue == value) return;
                if (value.IsApproximatelyEquals(_upperValue)) return;
                _upperValue = value;
                OnPropertyChanged(nameof(UpperValue));
                RaisePropertyChanged(() => UpperValue);
                UpdateDisplayName();
            }
        }
        /// <summary>
        /// Is the filtered value greater than or equal to the LowerValue?
        /// </summary>
        public bool IsLowerValueGreaterThanOrEqualTo
        {
            get => _isLowerValueGreaterThanOrEqualTo;
            set
            {
                if (_isLowerValueGreaterThanOrEqualTo == value) return;
                _isLowerValueGreaterThanOrEqualTo = value;
                // LowerOperator is derived from this flag, so its change is raised first for bound
                // labels.
                OnPropertyChanged(nameof(LowerOperator));
                OnPropertyChanged(nameof(IsLowerValueGreaterThanOrEqualTo));
            }
        }
        /// <summary>
        /// Is the filtered value lower than or equal to the UpperValue?
        /// </summary>
        public bool IsUpperValueLessThanOrEqualTo
        {
            get => _isUpperValueLessThanOrEqualTo;
            set
            {
                if (_isUpperValueLessThanOrEqualTo == value) return;
                _isUpperValueLessThanOrEqualTo = value;
                OnPropertyChanged(nameof(UpperOperator));
                OnPropertyChanged(nameof(IsUpperValueLessThanOrEqualTo));
                UpdateDisplayName();
            }
        }
        /// <summary>
        /// The operator for the lower value - '&gt; or &gt;=' based on the values of IsLowerValueGreaterThanOrEqualTo
        /// </summary>
        public string LowerOperator => !IsLowerValueGreaterThanOrEqualTo ? ">" : ">=";
        /// <summary>
        /// The operator for the upper value - '&lt; or &lt;=' based on the values of IsUpperValueLessThanOrEqualTo
        /// </summary>
        public string UpperOperator => !IsUpperValueLessThanOrEqualTo ? "<" : "<=";
        /// <summary>
        /// Creates a RangeFilter for the specified column using the values provided
        /// </summary>
        /// <param name="lowerValue">The lowest value in the range</param>
        /// <param name="upperValue">The highest value in the range</param>
        public RangeFilter(IFilterable parent, double lowerValue, double upperValue) : base(parent)
        {
            // Set before the values, so a new range is lower-inclusive and upper-exclusive, for
            // example 10 <= x < 20.
            IsLowerValueGreaterThanOrEqualTo = true;
            // At 0 the lower value matches the field's default, so no change is raised and the
            // display name stays unset until another value changes.
            LowerValue = lowerValue;
            UpperValue = upperValue;
        }
        /// <summary>
        /// When creating the query, create a where clause for the filter. ([{0}] {1} {2}, columnName, _filterOperator, Value)
        /// </summary>
        /// <param name="column">Table column for the clause</param>
        /// <returns>A string representing the where clause for this filter.</returns>
        public override string GetWhereClause(Column column)
        {
            // Values are formatted with the invariant culture, so the clause always uses a
            // decimal point.
            var quote = column.DataType == Common.Enumerations.ColumnDataType.String ? "'" : "";
            // For Pop with 10 and 20 the result is [Pop] >= 10 AND [Pop] < 20.
            return string.Format(CultureInfo.InvariantCulture, "[{0}] {1} {2}{3}{4} AND [{5}] {6} {7}{8}{9}", column.Name, LowerOperator, quote,
                LowerValue, quote, column.Name, UpperOperator, quote, UpperValue, quote);
        }

        public override string ToString()
        {
            return $"{LowerValue} to {UpperValue}";
        }
        /// <summary>
        /// Call to reset the display name using the lowervalue and uppervalue
        /// </summary>
        protected override void UpdateDisplayName()
        {
            DisplayName = $"{LowerValue} to {UpperValue}";
            // The tooltip says "less than" or "less than or equal to" to match the upper bound.
            Tooltip = $"{LowerValue} to {(IsUpperValueLessThanOrEqualTo ? "less than or equal to" : "less than")} {UpperValue}";
        }
    }
}
