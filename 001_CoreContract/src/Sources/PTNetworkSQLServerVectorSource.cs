/*
 * Passes every argument, including a caller-supplied where clause, straight to
 * SQLServerVectorSource and adds nothing else, so it acts as the base vector source under a
 * distinct type.
 */
using System;
using Core.Contract.Params;
using Core.Common.Enumerations;
using ThinkGeo.Core;

namespace Core.Contract.Sources
{
    [Serializable]
    public class PTNetworkSQLServerVectorSource : SQLServerVectorSource
    {
        public PTNetworkSQLServerVectorSource(string connectionString, string tableName, string geometryColumnName, VectorType vectorType, string featureIdColumn, int srid, string whereClause, RectangleShape extent, ProjectionArgs projectionArgs)
            : base(connectionString, tableName, geometryColumnName, vectorType, featureIdColumn, srid, whereClause, extent, projectionArgs)
        {
        }
    }
}
