/*
 * Rebuilds the spatial index of a SQL Server table's geometry column through a ThinkGeo
 * SqlServerFeatureLayer, opening, rebuilding and closing it in that order; any exception is caught
 * and discarded, so the method returns normally even when the rebuild fails.
 */
using ThinkGeo.Core;

namespace Core.Service.Helpers
{
    using System;

    public static class SQLFileHelper
    {
        public static void BuildIndex(string connectionString, string tableName, string geometryColumnName = "Location", int srid = 0)
        {
            try
            {
                var layer = new SqlServerFeatureLayer(connectionString, tableName, geometryColumnName, srid, DatabaseConnectionMode.Dynamic);
                layer.Open();
                layer.BuildIndex(BuildIndexMode.Rebuild);
                layer.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
