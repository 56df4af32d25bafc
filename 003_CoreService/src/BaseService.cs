/*
 * Gives each derived service the shared data and configuration services by resolving them from the
 * Autofac container at construction. Every derived constructor runs this one first, so the
 * container must be built before any service is created. The resolved instances are kept in
 * read-only properties for the life of the object.
 */
using Core.Common;
using Core.Contract.Data;
using Core.Contract.DependencyInjection;

namespace Core.Service
{
    public class BaseService
    {
        public BaseService()
        {
            DependencyInjectionService = AutofacDependencyInjector.ResolveService<IDependencyInjectionService>();
            SettingsService = AutofacDependencyInjector.ResolveService<ISettingsService>();
            DatabaseService = AutofacDependencyInjector.ResolveService<IDatabaseService>();
            // HeaderedBaseService creates the database contexts it disposes through this factory.
            DbContextFactory = AutofacDependencyInjector.ResolveService<ITRACCDbContextFactory>();
            BulkCopyService = AutofacDependencyInjector.ResolveService<IBulkCopyService>();
            DbConnectionFactory = AutofacDependencyInjector.ResolveService<ITRACCDbConnectionFactory>();
            DbConnectionService = AutofacDependencyInjector.ResolveService<IDbConnectionService>();
        }

        protected IDependencyInjectionService DependencyInjectionService
        {
            get;
        }

        protected IDatabaseService DatabaseService
        {
            get;
        }

        protected ITRACCDbContextFactory DbContextFactory
        {
            get;
        }

        protected ISettingsService SettingsService
        {
            get;
        }

        protected IBulkCopyService BulkCopyService
        {
            get;
        }

        protected ITRACCDbConnectionFactory DbConnectionFactory
        {
            get;
        }

        protected IDbConnectionService DbConnectionService
        {
            get;
        }
    }
}
