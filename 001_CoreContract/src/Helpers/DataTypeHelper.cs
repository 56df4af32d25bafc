namespace Core.Contract.Helpers
{
    using System;
    using Common.Enumerations;
    using ThinkGeo.Core;

    /// <summary>
    /// Provides simple helpers for data types.
    /// </summary>
    public static class DataTypeHelper
    {
        /// <summary>
        /// The value's text, or an empty string for null.
        /// </summary>
        public static string ToNullSafeString(this object value)
        {
            return value?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Convert the specified string with system type name to DbfColumnType.
        /// </summary>
        /// <param name="typeName">The dot net specified string with system type name.</param>
        /// <returns>Returns equivalent value of DbfColumnType.</returns>
        public static DbfColumnType ToDbfColumnType(this string typeName)
        {
            // Removing the namespace prefix lets both "System.Int32" and "Int32" match the same
            // case below. A null type name throws here.
            typeName = typeName.Replace("System.", string.Empty);
            switch (typeName.ToLower())
            {
                // Matching ignores case because of the ToLower above. Both .NET type names and DBF
                // type names are accepted.
                case "boolean":
                case "logical":
                    return DbfColumnType.Logical;
                case "double":
                case "float":
                case "datatype_double":
                    return DbfColumnType.Number;
                case "shortdate":
                    return DbfColumnType.ShortDate;
                case "date":
                    return DbfColumnType.Date;
                // Integer names map to Numeric while floating names map to Number. ToSystemType
                // maps both of these back to double, so "Int32" does not round-trip.
                case "int32":
                case "integer":
                case "datatype_int32":
                case "numeric":
                    return DbfColumnType.Numeric;
                case "memo":
                    return DbfColumnType.Memo;
                // Any unrecognised name, including the empty string, falls back to Character.
                case "string":
                default:
                    return DbfColumnType.Character;
            }
        }

        /// <summary>
        /// Convert the specified string with system type name to system type.
        /// </summary>
        /// <param name="dbfColumnType">The dot net specified string with system type name.</param>
        /// <returns>Returns equivalent value of system type.</returns>
        public static Type ToSystemType(this DbfColumnType dbfColumnType)
        {
            // Date has no case here, so it reaches the default and maps to object, not DateTime.
            // Only ShortDate maps to DateTime.
            switch (dbfColumnType)
            {
                case DbfColumnType.Number:
                case DbfColumnType.Numeric:
                    return typeof(double);
                case DbfColumnType.Logical:
                    return typeof(bool);
                case DbfColumnType.ShortDate:
                    return typeof(DateTime);
                // Null maps to string, so a column of unknown type is still read as text.
                case DbfColumnType.Null:
                case DbfColumnType.Memo:
                case DbfColumnType.Character:
                    return typeof(string);
                default:
                    return typeof(object);
            }
        }

        /// <summary>
        /// Check whether the given column type is numeric
        /// </summary>
        /// <param name="columnType">String which holds column type</param>
        /// <returns>True if type is numeric</returns>
        public static bool IsNumericType(this string columnType)
        {
            // This list must stay in step with the names in ToDbfColumnType that map to Number or
            // Numeric. Otherwise IsStringType will class such a column as text.
            columnType = columnType.Replace("System.", string.Empty);
            switch (columnType.ToLower())
            {
                case "int32":
                case "double":
                case "datatype_int32":
                case "datatype_double":
                case "numeric":
                case "float":
                case "integer":
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Check whether the given column type is DateTime
        /// </summary>
        /// <param name="columnType">String which holds column type</param>
        /// <returns>True if type is DateTime</returns>
        public static bool IsDateType(string columnType)
        {
            columnType = columnType.Replace("System.", string.Empty);
            // Only "date" counts as a date type. "shortdate" is not matched, so IsStringType
            // returns true for it.
            if (columnType.ToLower() == "date")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check whether the given column type is and string type
        /// </summary>
        /// <param name="columnType">String which holds column type</param>
        /// <returns>True if type is string</returns>
        public static bool IsStringType(string columnType)
        {
            // A name counts as string when it is neither numeric nor date. Unknown names such as
            // "boolean" or "memo" therefore report true.
            return !IsNumericType(columnType) && !IsDateType(columnType);
        }

        /// <summary>
        /// Refere the well known type to vectro one.
        /// </summary>
        /// <param name="wellKnownType">Well known type.</param>
        /// <returns>Vector type.</returns>
        public static VectorType ToVectorType(this WellKnownType wellKnownType)
        {
            // A single kind and its multi kind map to the same vector type. Any other kind, such
            // as a geometry collection, gives Unknown.
            switch (wellKnownType)
            {
                case WellKnownType.Line:
                case WellKnownType.Multiline:
                    return VectorType.Line;
                case WellKnownType.Point:
                case WellKnownType.Multipoint:
                    return VectorType.Point;
                case WellKnownType.Polygon:
                case WellKnownType.Multipolygon:
                    return VectorType.Polygon;
                default:
                    return VectorType.Unknown;
            }
        }
    }
}
