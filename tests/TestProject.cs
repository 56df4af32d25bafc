using System;
using System.Data.SqlClient;
using Core.Common;
using Core.Contract;
using Core.Contract.Spitfire;
using Core.Contract.Data;
using Xunit;

// The active project is process-wide (ApplicationLifeTimeService), so test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A new project database on the SQL Server stand-in, made the active project as the program makes it
    /// (ApplicationLifeTimeService.ChangeActiveProject); disposing puts the previous active project back.
    /// </summary>
    internal sealed class TestProject : IDisposable
    {
        private readonly SpitfireProject _previous = ApplicationLifeTimeService.ActiveProject;

        public TestProject(string name)
        {
            CoreStart.Core();
            // The connection string as the program reads it back from the project (the stand-in keys databases by it).
            ConnectionString = new SqlConnectionStringBuilder($"data source=(localdb)\\MSSQLLocalDb;initial catalog={name}{Guid.NewGuid():N};integrated security=True;").ConnectionString;
            Project = new SpitfireProject { Guid = Guid.NewGuid(), Name = name, ConnectionString = ConnectionString };
            ApplicationLifeTimeService.ChangeActiveProject(Project);
        }

        public string ConnectionString { get; }

        public SpitfireProject Project { get; }

        /// <summary>A context on this project's database, made by the program's own factory.</summary>
        public ITRACCDbContext Context() => AutofacDependencyInjector.ResolveService<ITRACCDbContextFactory>().CreateContext(ConnectionString);

        public void Dispose() => ApplicationLifeTimeService.ChangeActiveProject(_previous);
    }
}
