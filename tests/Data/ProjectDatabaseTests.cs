/*
 * Exercises a project database through the program's own context factory and its migrations
 * configuration. The first test writes a network and one stop in one context, reads them back in a
 * second context on the same connection string, and maps the stop to a StopContract through the
 * program's AutoMapper setup. The second test builds the migrations configuration by reflection
 * and checks that one named migration is among the local ones.
 */
using System;
using System.Linq;
using AutoMapper;
using Core.Contract.Spitfire;
using GARLELIO.Services.Data.ContextBase;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Mapping;
using SqlServerStandIn;
using Xunit;

namespace Tests.Data
{
    /// <summary>
    /// The project database on the SQL Server stand-in, opened through the program's own context factory.
    /// </summary>
    public class ProjectDatabaseTests
    {
        [Fact]
        public void A_network_and_its_stop_are_saved_read_back_and_mapped_to_their_contract()
        {
            InMemorySqlServer.Register();
            // A catalog name built from a new GUID keeps each run's database apart from any other.
            var connectionString = $"data source=(localdb)\\MSSQLLocalDb;initial catalog=Test{Guid.NewGuid():N};integrated security=True;";
            var factory = new TRACCDbContextFactory(null);

            using (var context = factory.CreateContext(connectionString))
            {
                var network = new PTNetwork { Name = "Bus network", CreatedOn = DateTime.Now };
                context.PTNetworks.Add(network);
                // The stop is linked through its navigation property, so saving fills in the
                // PTNetworkId that the read below filters on.
                context.Stops.Add(new Stop { PTNetwork = network, Code = "S1", Name = "High Street", XCoord = 530000, YCoord = 180000 });
                context.SaveChanges();
            }

            // A second context means the rows are read back from the database, not from entities
            // the first context was tracking.
            using (var context = factory.CreateContext(connectionString))
            {
                var network = context.PTNetworks.Single();
                var stop = context.Stops.Single(s => s.PTNetworkId == network.PTNetworkId);

                CoreStart.Mapper();
                var contract = Mapper.Map<StopContract>(stop);

                Assert.Equal("Bus network", network.Name);
                Assert.Equal("High Street", contract.Name);
                Assert.Equal("S1", contract.Code);
                Assert.Equal(network.PTNetworkId, contract.PTNetworkId);
            }
        }

        [Fact]
        public void The_migrator_of_a_project_database_finds_the_view_fix_among_its_migrations()
        {
            InMemorySqlServer.Register();
            // Passing true to Activator.CreateInstance lets it use a non-public parameterless
            // constructor.
            var configurationType = typeof(TRACCDbContext).Assembly.GetType("GARLELIO.Services.Data.Migrations.Configuration");
            var configuration = (System.Data.Entity.Migrations.DbMigrationsConfiguration)Activator.CreateInstance(configurationType, true);
            configuration.TargetDatabase = new System.Data.Entity.Infrastructure.DbConnectionInfo($"data source=(localdb)\\MSSQLLocalDb;initial catalog=Test{Guid.NewGuid():N};integrated security=True;", "System.Data.SqlClient");

            // GetLocalMigrations lists the migrations defined in the assembly, so no database has
            // to be migrated for this check.
            Assert.Contains("202301191706586_FixMassEditingTimeTableView", new System.Data.Entity.Migrations.DbMigrator(configuration).GetLocalMigrations());
        }
    }
}
