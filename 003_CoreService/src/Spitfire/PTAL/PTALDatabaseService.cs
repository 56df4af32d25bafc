/*
 * Stores PTAL results. Result headers are added, updated, listed and deleted through an Entity
 * Framework context created for each call, and result rows are bulk-copied into the PTALResults
 * table. InsertResult fills a DataTable held on the instance, sends it with SqlBulkCopy and clears
 * it afterwards. Because that table is shared state, InsertResult calls on one instance must not
 * overlap.
 */
#region

using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using Basemap.IO.Core.Extensions;
using Core.Contract.Interfaces;
using Spitfire.Engine.PTAL.Interfaces;
using System.Data.Entity.Migrations;
using GARLELIO.Services.Data.Entities;

#endregion

namespace Core.Service.Spitfire.PTAL
{
    public class PTALDatabaseService : BaseService, IPTALDatabaseService
    {
        /// <summary>
        /// The three column names match the names the bulk copy maps onto PTALResults. The table
        /// holds rows only while an InsertResult call runs.
        /// </summary>
        private readonly DataTable _bulkInsertDataTable;

        public PTALDatabaseService()
        {
            _bulkInsertDataTable = new DataTable();
            _bulkInsertDataTable.Columns.Add(new DataColumn("OriginId", typeof(int)));
            _bulkInsertDataTable.Columns.Add(new DataColumn("PTALResultHeaderId", typeof(int)));
            _bulkInsertDataTable.Columns.Add(new DataColumn("TotalAccessibilityIndex", typeof(double)));
        }

        private void FillBulkInsertTable(IList<PTALResults> results, CancellationToken cancellationToken)
        {
            foreach (var result in results.WithCancellation(cancellationToken))
            {
                var row = _bulkInsertDataTable.NewRow();
                row["OriginId"] = result.OriginId;
                row["PTALResultHeaderId"] = result.PTALResultHeaderId;
                row["TotalAccessibilityIndex"] = result.TotalAccessibilityIndex;
                _bulkInsertDataTable.Rows.Add(row);
            }
        }

        public int AddOrUpdateHeader(PTALResultHeaders resultHeader)
        {
            using var context = DbContextFactory.CreateContextBasedonActiveProject();
            // Status is set before AddOrUpdate, which inserts or updates by the entity's key. The
            // id returned is whatever SaveChanges leaves on the entity.
            resultHeader.Status = GARLELIO.Services.Data.Contract.Entities.RowStatus.Added;
            context.PTALResultHeaders.AddOrUpdate(resultHeader);
            context.SaveChanges();
            return resultHeader.PTALResultHeaderId;
        }

        public void DeleteHeader(int ptalResultHeaderId)
        {
            using var context = DbContextFactory.CreateContextBasedonActiveProject();

            // Single throws InvalidOperationException when no header has this id.
            context.PTALResultHeaders.Remove(context.PTALResultHeaders.Single(p => p.PTALResultHeaderId == ptalResultHeaderId));
            context.SaveChanges();
        }

        public IList<PTALResultHeaders> GetHeaders()
        {
            using var context = DbContextFactory.CreateContextBasedonActiveProject();
            // ToList runs the query before the context is disposed.
            return context.PTALResultHeaders.ToList();
        }

        public void InsertResult(IList<PTALResults> results, CancellationToken cancellationToken = default)
        {
            // The table is filled before the connection opens; it is cleared whether or not the
            // fill or the write succeeds.
            try
            {
            FillBulkInsertTable(results, cancellationToken);
            using var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject() as SqlConnection;
            // Each mapping pairs a DataTable column with the same-named destination column; the
            // connection is opened only after the table has been filled.
            var bulkInsert = new SqlBulkCopy(connection);
            bulkInsert.DestinationTableName = "[PTALResults]";
            bulkInsert.ColumnMappings.Add("OriginId", "OriginId");
            bulkInsert.ColumnMappings.Add("PTALResultHeaderId", "PTALResultHeaderId");
            bulkInsert.ColumnMappings.Add("TotalAccessibilityIndex", "TotalAccessibilityIndex");
            connection.Open();
            bulkInsert.WriteToServer(_bulkInsertDataTable);
            connection.Close();
            }
            finally
            {
            _bulkInsertDataTable.Clear();
            }
        }
    }
}
