using System.Data.SqlTypes;
using Microsoft.SqlServer.Types;

namespace Core.Common.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Parses well-known text into a SqlGeometry with SRID 0; null or empty text gives
        /// SqlGeometry.Null.
        /// </summary>
        public static SqlGeometry ToSqlGeometry(this string wellKnownText)
        {
            if (string.IsNullOrWhiteSpace(wellKnownText))
                return SqlGeometry.Null;

            return SqlGeometry.STGeomFromText(new SqlChars(wellKnownText), 0);
        }

        /// <summary>
        /// Reads a public property of the instance by name; null when the instance is null or
        /// has no such property.
        /// </summary>
        public static object GetPropValue(this object instance, string propertyName)
        {
            return instance?.GetType().GetProperty(propertyName)?.GetValue(instance, null);
        }
    }
}
