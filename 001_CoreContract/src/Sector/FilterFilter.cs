using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Core.Contract.Interfaces;

namespace Core.Contract.Sector
{
    [Serializable]
    public class FilterFilter : Sector, IFilter
    {
        private Column _column;
        private string _filterOperator;
        private string _value;
        private static readonly string[] AllowedOperators = { "=", "<>", "!=", "<", ">", "<=", ">=", "LIKE", "NOT LIKE", "IS", "IS NOT" };
        /// <summary>
        /// The column that the filter acts on
        /// </summary>
        public Column Column
        {
            get { return _column; }
            set
            {
                // Reference comparison, so a different Column with the same name still counts as a
                // change.
                if (value == _column) return;
                _column = value;
                OnPropertyChanged(nameof(Column));
                // Raises both notification styles, so listeners of either kind are told.
                RaisePropertyChanged(() => Column);
                // Runs during construction while later fields are still null; a null column throws
                // here.
                UpdateDisplayName();
            }
        }
        /// <summary>
        /// The operator that defines this filter
        /// </summary>
        public string FilterOperator
        {
            get { return _filterOperator; }
            set
            {
                if (value == _filterOperator) return;
                _filterOperator = value;
                OnPropertyChanged(nameof(FilterOperator));
                RaisePropertyChanged(() => FilterOperator);
                UpdateDisplayName();
            }
        }
        /// <summary>
        /// The value this filter acts on
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                if (value == _value) return;
                _value = value;
                OnPropertyChanged(nameof(Value));
                RaisePropertyChanged(() => Value);
                UpdateDisplayName();
            }
        }
        /// <summary>
        /// Create a column that uses the provided column, operator, and value.
        /// </summary>
        /// <param name="column">Column that is used in this filter</param>
        /// <param name="filterOperator">Operator to use on the filter.</param>
        /// <param name="value">The value to filter against</param>
        public FilterFilter(IFilterable parent, Column column, string filterOperator, string value) : base(parent)
        {
            // Column must be set first, since each setter rebuilds the display name from
            // Column.Name.
            Column = column;
            FilterOperator = filterOperator;
            Value = value;
        }
        /// <summary>
        /// When creating the query, create a where clause for the filter. ([{0}] {1} {2}, columnName, _filterOperator, Value)
        /// </summary>
        /// <param name="column">The column of the where clause</param>
        /// <returns>A string representing the where clause for this filter.</returns>
        public override string GetWhereClause(Column column)
        {
            var isString = column.DataType == Common.Enumerations.ColumnDataType.String;
            var quote = isString ? "'" : "";
            // Single quotes are doubled inside string literals. For example O'Brien becomes
            // 'O''Brien', giving [Name] = 'O''Brien'.
            var value = isString ? Value?.Replace("'", "''") : Value;
            // Numeric and boolean values go in unquoted, so they must be a single plain token, and
            // the operator must be a known comparison.
            var op = FilterOperator?.Trim();
            if (op == null || !AllowedOperators.Contains(op, StringComparer.OrdinalIgnoreCase))
                throw new InvalidOperationException("Unsupported filter operator: " + FilterOperator);
            if (!isString && value != null && !Regex.IsMatch(value, @"^\s*[\w.+\-]*\s*$"))
                throw new InvalidOperationException("Invalid filter value for column " + column.Name);
            return "[" + column.Name + "] " + FilterOperator + " " + quote  + value + quote;
        }
        /// <summary>
        /// The filter column - the filter operator - the value.
        /// </summary>
        public override string ToString()
        {
            return Column.Name + " " + FilterOperator + " " + Value;
        }
        /// <summary>
        /// Call to reset the display name using the value of the filter.
        /// </summary>
        protected override void UpdateDisplayName()
        {
            DisplayName = Column.Name + " " + FilterOperator + " " + Value;
        }
    }
}
