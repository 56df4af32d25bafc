using Microsoft.SqlServer.Types;

namespace Core.Common
{
    public static class GeometryExtensions
    {
        /// <summary>
        /// Parses well-known text into a SqlGeometry with SRID 0; null or empty text gives
        /// SqlGeometry.Null. Same as Core.Common.Extensions.Extensions.ToSqlGeometry, for callers
        /// that import Core.Common.
        /// </summary>
        public static SqlGeometry ToSqlGeometry(this string wellKnownText)
        {
            return Extensions.Extensions.ToSqlGeometry(wellKnownText);
        }
    }
}
