/*
 * Turns a ThinkGeo feature source column into a serializable column description, copying its name
 * and maximum length and sorting its type name into numeric, boolean or string. Only numeric
 * columns report that they can be grouped by range.
 */
using System;
using Core.Common.Enumerations;
using ThinkGeo.Core;

namespace Core.Contract.Sector
{
    /// <summary>
    /// Column wrapper to ease up dependency to ThinkGeo.
    /// </summary>
    [Serializable]
    public class Column
    {
        public bool CanGroupByRange
        {
            get
            {
                return DataType == ColumnDataType.Numeric;
            }
        }
        public ColumnDataType DataType { get; set; }
        public string Name { get; set; }
        public int MaxLength { get; set; }
        public string Description { get; set; }
        public static Column Create(FeatureSourceColumn column)
        {
            var col = new Column { Name = column.ColumnName, MaxLength = column.MaxLength };
            // The type name is lowercased before matching, so "Int32" becomes "int32" and is
            // treated as numeric.
            switch (column.TypeName.ToLower())
            {
                case "double":
                case "integer":
                case "int32":
                case "numeric":
                case "float":
                case "datatype_double":
                    col.DataType = ColumnDataType.Numeric;
                    break;
                case "logical":
                    col.DataType = ColumnDataType.Boolean;
                    break;
                // Any type name not listed above, such as "date", is treated as a string.
                default:
                    col.DataType = ColumnDataType.String;
                    break;
            }
            return col;
        }
    }
}
