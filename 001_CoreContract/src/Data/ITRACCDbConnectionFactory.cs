/*
 * Extends EF6's IDbConnectionFactory with a connection based on the active project.
 */
using System.Data.Common;
using System.Data.Entity.Infrastructure;

namespace Core.Contract.Data
{
    public interface ITRACCDbConnectionFactory : IDbConnectionFactory
    {
        DbConnection CreateConnectionBasedonActiveProject();
    }
}
