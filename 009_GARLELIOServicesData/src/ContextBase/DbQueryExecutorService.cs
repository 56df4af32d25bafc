/*
 * Runs raw SQL text against a connection string, and each call opens and disposes its own
 * connection. Results come back as a streamed reader passed to a callback, as a list mapped by
 * Dapper, or as a non-query count, with or without a transaction. Every command uses the
 * connection's connect timeout as its command timeout.
 */
namespace GARLELIO.Services.Data.ContextBase
{
    using Core.Contract.Data;
    using Dapper;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity.Infrastructure;
    using System.Linq;

    public class DbQueryExecutorService : IDbQueryExecutorService
    {
        private readonly ITRACCDbConnectionFactory _dbConnectionFactory;
        private readonly IDbCommandFactory _dbCommandFactory;

        public DbQueryExecutorService(ITRACCDbConnectionFactory dbConnectionFactory, IDbCommandFactory dbCommandFactory)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _dbCommandFactory = dbCommandFactory;
        }

        /// <summary>
        /// The callback receives the live reader once per row, so it must read the values it needs
        /// during that call; afterwards the record moves on to the next row and is finally disposed
        /// along with the connection.
        /// </summary>
        public void ExecuteSqlCommand(string connectionString, string command, Action<IDataRecord> sqlDataReaderAction)
        {
            using (var connection = _dbConnectionFactory.CreateConnection(connectionString))
            {
                connection.Open();
                using (var cmd = _dbCommandFactory.CreateCommand(connection, command))
                {
                    cmd.CommandTimeout = connection.ConnectionTimeout;
                    using (var dataReader = cmd.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            sqlDataReaderAction.Invoke(dataReader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dapper's buffered mode (the true argument) loads every row before returning, which is
        /// required because the connection is disposed as soon as the using block ends.
        /// </summary>
        public IList<T> ExecuteSqlCommand<T>(string connectionString, string command)
        {
            using (var connection = _dbConnectionFactory.CreateConnection(connectionString))
            {
                connection.Open();
                return connection.Query<T>(command, (object)null, null, true,
                    commandTimeout: connection.ConnectionTimeout).ToList();
            }
        }

        public int ExecuteNonQuery(string connectionString, string command)
        {
            using (var connection = _dbConnectionFactory.CreateConnection(connectionString))
            {
                connection.Open();
                using (var cmd = _dbCommandFactory.CreateCommand(connection, command))
                {
                    cmd.CommandTimeout = connection.ConnectionTimeout;
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Commit is reached only if ExecuteNonQuery succeeds; if it throws, the uncommitted
        /// transaction is rolled back when it is disposed. IsolationLevel.Unspecified leaves the
        /// isolation level to the provider's default.
        /// </summary>
        public int ExecuteNonQueryTransactional(string connectionString, string command)
        {
            using (var connection = _dbConnectionFactory.CreateConnection(connectionString))
            {
                connection.Open();
                using (var trans = connection.BeginTransaction(IsolationLevel.Unspecified))
                {
                    using (var cmd = _dbCommandFactory.CreateCommand(connection, command))
                    {
                        cmd.CommandTimeout = connection.ConnectionTimeout;
                        cmd.Transaction = trans;
                        var result = cmd.ExecuteNonQuery();
                        trans.Commit();
                        return result;
                    }
                }
            }
        }
    }
}
