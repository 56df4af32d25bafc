/*
 * Creates ITRACCDbContext instances from a connection string or from the active project.
 */
namespace Core.Contract.Data
{
    public interface ITRACCDbContextFactory
    {
        ITRACCDbContext CreateContext(string connectionString);

        ITRACCDbContext CreateContextBasedonActiveProject();
    }
}
