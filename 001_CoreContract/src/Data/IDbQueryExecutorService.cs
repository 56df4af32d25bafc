/*
 * Runs raw SQL text against the database named by a connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Core.Contract.Data
{
    public interface IDbQueryExecutorService
    {
        /// <summary>
        /// Rows reach the caller through the Action&lt;IDataRecord&gt; rather than a return value.
        /// </summary>
        void ExecuteSqlCommand(string connectionString, string command, Action<IDataRecord> sqlDataReader);

        IList<T> ExecuteSqlCommand<T>(string connectionString, string command);

        int ExecuteNonQuery(string connectionString, string command);

        /// <summary>
        /// The transactional variant has the same signature as ExecuteNonQuery.
        /// </summary>
        int ExecuteNonQueryTransactional(string connectionString, string command);
    }
}
