/*
 * Creates ADO.NET commands bound to a given DbConnection. The overloads accept command text, a
 * command type and a params parameter list, which may be empty.
 */
using System.Data;
using System.Data.Common;

namespace Core.Contract.Data
{
    public interface IDbCommandFactory
    {
        IDbCommand CreateCommand(DbConnection connection);

        IDbCommand CreateCommand(DbConnection connection, CommandType commandType,
        string commandText, params IDbDataParameter[] parameters);

        IDbCommand CreateCommand(DbConnection connection, string commandText);
    }
}
