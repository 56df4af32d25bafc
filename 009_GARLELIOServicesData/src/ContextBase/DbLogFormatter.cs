/*
 * Formats Entity Framework log output so that each message is prefixed with the name of the
 * context that produced it. Messages are sent through the write action handed to the base
 * formatter. The overridden hooks cover transaction start, connection close and dispose,
 * transaction dispose, command logging, and non-query and scalar completion. None of the overrides
 * call the base method, so Entity Framework's default text for these events is replaced rather
 * than added to.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Interception;

namespace GARLELIO.Services.Data.ContextBase
{
    public class DbLogFormatter : DatabaseLogFormatter
    {
        public DbLogFormatter(DbContext context, Action<string> writeAction) : base(context, writeAction)
        {
            // The name comes from the runtime type, so a derived context logs under its own class
            // name. It is read once here and reused by every message.
            ContextName = Context.GetType().Name;
        }

        protected string ContextName { get; }

        public override void BeganTransaction(DbConnection connection, BeginTransactionInterceptionContext interceptionContext)
        {
            Write("'" + ContextName + "': Transaction began: '" + connection?.ConnectionString + "'");
        }

        public override void Closed(DbConnection connection, DbConnectionInterceptionContext interceptionContext)
        {
            Write("'" + ContextName + "': Connection closed: '" + connection?.ConnectionString + "'");
        }

        public override void Disposed(DbConnection connection, DbConnectionInterceptionContext interceptionContext)
        {
            Write("'" + ContextName + "': Connection disposed: '" + connection?.ConnectionString + "'");
        }

        public override void Disposed(DbTransaction transaction, DbTransactionInterceptionContext interceptionContext)
        {
            // The null-conditional chain gives null if the transaction or its connection is
            // missing. String concatenation treats that null as empty, so the message ends in
            // empty quotes instead of throwing.
            Write("'" + ContextName + "': Transaction disposed: '" + transaction?.Connection?.ConnectionString + "'");
        }

        public override void LogCommand<TResult>(DbCommand command, DbCommandInterceptionContext<TResult> interceptionContext)
        {
            // This reads the type name directly instead of using ContextName, but the value is the
            // same. Unlike the connection hooks, command is dereferenced without a null check.
            Write("'" + Context.GetType().Name + "' is executing command '" + command.CommandText + "' " + Environment.NewLine);
        }

        public override void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {
            Write("'" + ContextName + "': is executing non query command '" + command.CommandText + "' " + Environment.NewLine);
        }

        public override void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {
            Write("'" + ContextName + "': is executing scalar command '" + command.CommandText + "' " + Environment.NewLine);
        }
    }
}
