/*
 * Builds ADO.NET commands for a connection through three chained overloads. The fullest overload
 * sets the command type and parameters on top of the text overload, which sets the text on top of
 * the base overload.
 */
using System.Data;
using System.Data.Common;

namespace GARLELIO.Services.Data.ContextBase
{
    public class DbCommandFactory : Core.Contract.Data.IDbCommandFactory
    {
        public IDbCommand CreateCommand(DbConnection connection)
        {
            var dbCommand = connection.CreateCommand();
            // The command timeout copies the connection's connect timeout. A connection with a
            // 15-second timeout therefore gives each command 15 seconds to run.
            dbCommand.CommandTimeout = connection.ConnectionTimeout;
            return dbCommand;
        }

        public IDbCommand CreateCommand(DbConnection connection, CommandType commandType, string commandText, params IDbDataParameter[] parameters)
        {
            var dbCommand = CreateCommand(connection, commandText);
            dbCommand.CommandType = commandType;
            // Parameters are added in the order given, and an empty params array leaves the
            // command with none.
            foreach (var p in parameters) dbCommand.Parameters.Add(p);
            return dbCommand;
        }

        public IDbCommand CreateCommand(DbConnection connection, string commandText)
        {
            var dbCommand = CreateCommand(connection);
            dbCommand.CommandText = commandText;
            return dbCommand;
        }
    }

}
