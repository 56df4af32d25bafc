/*
 * A sector that keeps the features whose column equals one value. The value drives both the WHERE
 * clause and the display name.
 */
using System;
using System.Globalization;
using Core.Common.Enumerations;
using Core.Contract.Interfaces;
using ThinkGeo.Core;

namespace Core.Contract.Sector
{
	[Serializable]

	public class ValueFilter : Sector
	{
		private string _value;

		public string Value
		{
			get => _value;
			set
			{
				if (value == _value) return;
				_value = value;
					OnPropertyChanged(nameof(Value));
				RaisePropertyChanged(() => Value);
				// Keeps the display name in step with the value. Because the constructor assigns
				// Value through this setter, a new filter has a DisplayName from the start.
				UpdateDisplayName();
			}
		}

			public ValueFilter(IFilterable parent, string value) : base(parent)
		{
				Value = value;
		}

		public override string GetWhereClause(Column column)
		{
			// Quotes are used for string columns or for values that are not plain finite numbers.
			// For example, "42" on a numeric Pop column gives "[Pop] = 42", while "N/A" gives
			// "[Pop] = 'N/A'".
			string delimiter = column.DataType == ColumnDataType.String || !IsNumericLiteral(Value) ? "'" : "";
			// Single quotes are doubled, so the value O'Brien becomes 'O''Brien'. Value must be
			// non-null when this runs.
			return "[" + column.Name + "] = " + delimiter +
				   Value.Replace("'", "''") + delimiter;
		}

		private static bool IsNumericLiteral(string value)
		{
			// Parsing uses the invariant culture. Strings such as "NaN" and "Infinity" are
			// excluded, so they are quoted as text.
			return value != null
				&& double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)
				&& !double.IsNaN(number)
				&& !double.IsInfinity(number);
		}

		public override string ToString()
		{
			// A null or empty value is shown as "<Unknown>", the same text UpdateDisplayName uses.
			return !string.IsNullOrEmpty(Value) ? Value : "<Unknown>";
		}

		protected override void UpdateDisplayName() =>
			DisplayName = string.IsNullOrEmpty(Value) ? "<Unknown>" : Value;
	}
}
