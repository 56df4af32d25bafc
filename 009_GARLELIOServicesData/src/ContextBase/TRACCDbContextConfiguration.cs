/*
 * Registers DbLogFormatter as the log formatter for contexts using this Entity Framework
 * configuration.
 */
using System.Data.Entity;

namespace GARLELIO.Services.Data.ContextBase
{
    public class TRACCDbContextConfiguration : DbConfiguration
    {
        public TRACCDbContextConfiguration()
        {
            SetDatabaseLogFormatter((context, writeAction) => new DbLogFormatter(context, writeAction));
        }
    }
}
