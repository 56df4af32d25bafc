/*
 * Defines the Entity Framework 6 context for the TRACC database. It maps every entity and view
 * through its own configuration class, exposes one DbSet per mapped type, and wraps a few Database
 * operations behind ITRACCDbContext: existence check, delete, raw SQL and initialization. When the
 * connection's type name starts with Effort, the model drops the spatial properties and stops
 * treating stop coordinates as store-generated, so the same mappings also work in tests. Callers
 * choose the database through one of three constructors, and OnModelCreating shapes the model
 * before the context first touches the database.
 */
namespace GARLELIO.Services.Data.ContextBase
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Validation;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Linq;

    using GARLELIO.Services.Data.Entities;
    using Core.Contract.Data;
    using GARLELIO.Services.Data.Entities.Views;

    /// <summary>
    /// Tells Entity Framework to use TRACCDbConfiguration as the code-based configuration for this
    /// context type.
    /// </summary>
    [DbConfigurationType(typeof(TRACCDbConfiguration))]
    public class TRACCDbContext : DbContext, ITRACCDbContext
    {
        /// <summary>
        /// Connection string used only by the parameterless constructor; it points at a local
        /// database with Windows integrated security.
        /// </summary>
        public const string PackageManagerConsoleAndTestOnlyConnectionString = @"data source=(localdb)\MSSQLLocalDb;initial catalog=TRACCTestDb21;integrated security=True;";

        /// <summary>
        /// Used when no connection is supplied, so design-time tooling and tests can create the
        /// context without arguments.
        /// </summary>
        public TRACCDbContext() : base(PackageManagerConsoleAndTestOnlyConnectionString)
        {
        }


        /// <summary>
        /// Entity Framework treats the argument either as a connection string name from
        /// configuration or as a full connection string.
        /// </summary>
        public TRACCDbContext(string nameOrConnectionString) : base(nameOrConnectionString)
        {
        }


        /// <summary>
        /// Wraps a connection created elsewhere; when contextOwnsConnection is true, disposing the
        /// context also disposes that connection.
        /// </summary>
        public TRACCDbContext(DbConnection existingConnection, bool contextOwnsConnection) : base(existingConnection, contextOwnsConnection)
        {
        }

        #region "Configurations"


        /// <summary>
        /// Registers one configuration per entity or view, each supplying its table, key and column
        /// mapping. A new entity type needs its configuration registered here and its DbSet
        /// declared in the Dbsets region.
        /// </summary>
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new CensusConfiguration());
            modelBuilder.Configurations.Add(new CensusFieldNamesConfiguration());
            modelBuilder.Configurations.Add(new CensusHeadersConfiguration());
            modelBuilder.Configurations.Add(new DestinationConfiguration());
            modelBuilder.Configurations.Add(new DestinationHeaderConfiguration());
            modelBuilder.Configurations.Add(new DRTRouteConfiguration());
            modelBuilder.Configurations.Add(new DRTRouteRoadSpeedConfiguration());
            modelBuilder.Configurations.Add(new DRTServiceConfiguration());
            modelBuilder.Configurations.Add(new JourneyBreakDownsConfiguration());
            modelBuilder.Configurations.Add(new OriginConfiguration());
            modelBuilder.Configurations.Add(new OriginHeaderConfiguration());
            modelBuilder.Configurations.Add(new PTNetworkConfiguration());
            modelBuilder.Configurations.Add(new ResultConfiguration());
            modelBuilder.Configurations.Add(new ResultHeaderConfiguration());
            modelBuilder.Configurations.Add(new RoadNetworkConfiguration());
            modelBuilder.Configurations.Add(new RoadNetworkFeatureConfiguration());
            modelBuilder.Configurations.Add(new RoadNetworkFeatureRestrictionConfiguration());
            modelBuilder.Configurations.Add(new RoadNetworkGlobalAreaCachesConfiguration());
            modelBuilder.Configurations.Add(new RoadTypeConfiguration());
            modelBuilder.Configurations.Add(new RouteDirectionConfiguration());
            modelBuilder.Configurations.Add(new RouteHeaderConfiguration());
            modelBuilder.Configurations.Add(new RouteStopConfiguration());
            modelBuilder.Configurations.Add(new RouteStopDistancesConfiguration());
            modelBuilder.Configurations.Add(new ServiceConfiguration());
            modelBuilder.Configurations.Add(new ServiceUsagesConfiguration());
            modelBuilder.Configurations.Add(new StopConfiguration());
            modelBuilder.Configurations.Add(new TripHeaderConfiguration());
            modelBuilder.Configurations.Add(new TripTimeConfiguration());
            modelBuilder.Configurations.Add(new VehicleTypeConfiguration());
            // View types such as VwResultReport are registered the same way as tables; their
            // configuration classes decide how they map.
            modelBuilder.Configurations.Add(new VwResultReportConfiguration());
            modelBuilder.Configurations.Add(new AccessibilityBookingConfiguration());
            modelBuilder.Configurations.Add(new AccessVehicleEquipmentConfiguration());
            modelBuilder.Configurations.Add(new PTALResultHeadersConfiguration());
            modelBuilder.Configurations.Add(new PTALResultsConfiguration());
            modelBuilder.Configurations.Add(new ServiceAssistanceServiceConfiguration());
            modelBuilder.Configurations.Add(new ServiceServiceFacilitySetConfiguration());
            modelBuilder.Configurations.Add(new StopAccessibilityConfiguration());
            modelBuilder.Configurations.Add(new TripHeaderAssistanceServiceConfiguration());
            modelBuilder.Configurations.Add(new TripHeaderServiceFacilitySetConfiguration());
            modelBuilder.Configurations.Add(new VehiclePassengerInfoEquipmentConfiguration());
            modelBuilder.Configurations.Add(new WheelchairVehicleEquipmentConfiguration());
            modelBuilder.Configurations.Add(new FareCombinationConfiguration());
            modelBuilder.Configurations.Add(new FareFileSummaryConfiguration());
            modelBuilder.Configurations.Add(new FarePassConfiguration());
            modelBuilder.Configurations.Add(new FareUserTicketConfiguration());
            modelBuilder.Configurations.Add(new VwLimitedStopInfoConfiguration());
            modelBuilder.Configurations.Add(new VwPTNetworkSummaryConfiguration());
            modelBuilder.Configurations.Add(new VwTripHeadersServiceNumberConfiguration());
            modelBuilder.Configurations.Add(new VwWrongStopIdsInTripTimesConfiguration());
            modelBuilder.Configurations.Add(new MassEditingTimeTableViewConfiguration());
            // DbGeometry and DbGEography exist, SqlGeometry and SqlGeography in only in Microsoft.SqlServer.Types namespace 
            // and the conversion is very easy but the DbContext can't use it 
            // So If working with UnitTest must ignore these properties from the model :(
            if (this.Database.Connection.GetType().Name.StartsWith("Effort", StringComparison.Ordinal))
            {
                // Ignore removes a property from the model, so it is neither read from nor written
                // to the store. Each located entity loses both its geography and its geometry
                // member.
                modelBuilder.Entity<Origin>().Ignore(_ => _.LocationGeometry);
                modelBuilder.Entity<Origin>().Ignore(_ => _.Location);
                modelBuilder.Entity<Census>().Ignore(_ => _.LocationGeometry);
                modelBuilder.Entity<Census>().Ignore(_ => _.Location);
                modelBuilder.Entity<Destination>().Ignore(_ => _.LocationGeometry);
                modelBuilder.Entity<Destination>().Ignore(_ => _.Location);
                // DRTRoute holds two spatial pairs, the pickup area and the drop-off point, and
                // all four members are dropped.
                modelBuilder.Entity<DRTRoute>().Ignore(_ => _.PickupAreaLocation);
                modelBuilder.Entity<DRTRoute>().Ignore(_ => _.PickupAreaLocationGeometry);
                modelBuilder.Entity<DRTRoute>().Ignore(_ => _.DropOffPointLocation);
                modelBuilder.Entity<DRTRoute>().Ignore(_ => _.DropOffPointLocationGeometry);
                modelBuilder.Entity<Result>().Ignore(_ => _.LocationGeometry);
                modelBuilder.Entity<Result>().Ignore(_ => _.Location);
                modelBuilder.Entity<RoadNetworkFeature>().Ignore(_ => _.LocationGeometry);
                modelBuilder.Entity<RoadNetworkFeature>().Ignore(_ => _.Location);
                modelBuilder.Entity<Stop>().Ignore(_ => _.LocationGeometry);
                modelBuilder.Entity<Stop>().Ignore(_ => _.Location);
                // Without Location the provider can't compute the stop coordinates, so they are stored as given.
                modelBuilder.Entity<Stop>().Property(_ => _.XCoord).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
                modelBuilder.Entity<Stop>().Property(_ => _.YCoord).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
                // Shape is the only member removed from RouteStopDistances here.
                modelBuilder.Entity<RouteStopDistances>().Ignore(_ => _.Shape);
            }
        }
        #endregion

        #region Manageing Methods

        /// <summary>
        /// Reads the string from the live connection, so a context built from a configuration name
        /// reports the resolved connection string, not the name.
        /// </summary>
        public string DatabaseConnectionString => Database.Connection.ConnectionString;

        public bool DatabaseExists()
        {
            // Asks the server whether the database named by the connection is present, and returns
            // false when it is absent.
            return this.Database.Exists();
        }

        public bool DeleteDatabase()
        {
            // Returns true only when a database existed and was dropped, and false when there was
            // nothing to delete.
            return this.Database.Delete();
        }

        public IEnumerable<TElement> PerformSqlQuery<TElement>(string sql, params object[] parameters)
        {
            // The query is deferred and runs each time the result is enumerated. Parameters fill
            // {0}-style placeholders or are passed as DbParameter objects, and rows are mapped to
            // TElement by column name without change tracking.
            return Database.SqlQuery<TElement>(sql, parameters);
        }

        public int PerformExecuteSqlCommand(string sql, params object[] parameters)
        {
            // Returns the row count the database reports for the command. With no behavior given,
            // Entity Framework wraps the command in a transaction if none is already active.
            return Database.ExecuteSqlCommand(sql, parameters);
        }

        public int PerformExecuteSqlCommand(TransactionalBehavior transactionalBehavior, string sql, params object[] parameters)
        {
            // DoNotEnsureTransaction lets callers run statements that cannot execute inside a
            // transaction; EnsureTransaction gives the same result as the overload above.
            return Database.ExecuteSqlCommand(transactionalBehavior, sql, parameters);
        }


        public void InitializeDatabase(bool force)
        {
            // With force set to false, the configured initializer runs only if it has not yet run
            // for this context type; true runs it again regardless.
            Database.Initialize(force);
        }
        #endregion


        #region | Explicit Intereface Implementations |



        /// <summary>
        /// These explicit members forward to the inherited DbContext members, so code typed as
        /// ITRACCDbContext sees the same database, tracker and configuration objects as code that
        /// uses the class directly.
        /// </summary>
        Database ITRACCDbContext.Database => Database;
        DbChangeTracker ITRACCDbContext.ChangeTracker => ChangeTracker;

        DbContextConfiguration ITRACCDbContext.Configuration => Configuration;
        /// <summary>
        /// Both Entry overloads return the tracking entry for the entity, attaching it in the
        /// Detached state if the context does not track it yet.
        /// </summary>
        DbEntityEntry ITRACCDbContext.Entry(object entity) => Entry(entity);

        DbEntityEntry<TEntity> ITRACCDbContext.Entry<TEntity>(TEntity entity) => Entry(entity);
        /// <summary>
        /// Returns the runtime type of the context, so callers of the interface can tell which
        /// context class they hold.
        /// </summary>
        Type ITRACCDbContext.GetType() => GetType();
        /// <summary>
        /// Runs validation over the tracked entities and returns only the entries that fail it.
        /// </summary>
        IEnumerable<DbEntityValidationResult> ITRACCDbContext.GetValidationErrors() => GetValidationErrors();
        #region "Dbsets"

        /// <summary>
        /// Entity Framework finds these DbSet properties and assigns them when the context is
        /// constructed, so they are ready for use without being set by hand.
        /// </summary>
        public virtual DbSet<Census> Censuses { get; set; }


        public virtual DbSet<CensusFieldNames> CensusFieldNames { get; set; }


        public virtual DbSet<CensusHeaders> CensusHeaders { get; set; }


        public virtual DbSet<Destination> Destinations { get; set; }


        public virtual DbSet<DestinationHeader> DestinationHeaders { get; set; }


        public virtual DbSet<DRTRoute> DRTRoutes { get; set; }


        public virtual DbSet<DRTRouteRoadSpeed> DRTRouteRoadSpeeds { get; set; }


        public virtual DbSet<DRTService> DRTServices { get; set; }


        public virtual DbSet<JourneyBreakDowns> JourneyBreakDowns { get; set; }


        public virtual DbSet<Origin> Origins { get; set; }


        public virtual DbSet<OriginHeader> OriginHeaders { get; set; }


        public virtual DbSet<PTNetwork> PTNetworks { get; set; }


        public virtual DbSet<Result> Results { get; set; }


        public virtual DbSet<ResultHeader> ResultHeaders { get; set; }


        public virtual DbSet<RoadNetwork> RoadNetworks { get; set; }


        public virtual DbSet<RoadNetworkFeature> RoadNetworkFeatures { get; set; }


        public virtual DbSet<RoadNetworkFeatureRestriction> RoadNetworkFeatureRestrictions { get; set; }


        public virtual DbSet<RoadNetworkGlobalAreaCaches> RoadNetworkGlobalAreaCaches { get; set; }


        public virtual DbSet<RoadType> RoadTypes { get; set; }


        public virtual DbSet<RouteDirection> RouteDirections { get; set; }


        public virtual DbSet<RouteHeader> RouteHeaders { get; set; }


        public virtual DbSet<RouteStop> RouteStops { get; set; }


        public virtual DbSet<RouteStopDistances> RouteStopDistances { get; set; }


        public virtual DbSet<Service> Services { get; set; }


        public virtual DbSet<ServiceUsages> ServiceUsages { get; set; }


        public virtual DbSet<Stop> Stops { get; set; }


        public virtual DbSet<TripHeader> TripHeaders { get; set; }


        public virtual DbSet<TripTime> TripTimes { get; set; }


        public virtual DbSet<VehicleType> VehicleTypes { get; set; }


        /// <summary>
        /// VwResultReports holds rows of a mapped view rather than a plain table, while keeping the
        /// same DbSet interface as the tables above.
        /// </summary>
        public virtual DbSet<VwResultReport> VwResultReports { get; set; }
        public DbSet<AccessibilityBooking> AccessibilityBookings { get; set; }
        public virtual DbSet<AccessVehicleEquipment> AccessVehicleEquipments { get; set; }
        public virtual DbSet<PTALResultHeaders> PTALResultHeaders { get; set; }
        public virtual DbSet<PTALResults> PTALResults { get; set; }
        public virtual DbSet<ServiceAssistanceService> ServiceAssistanceServices { get; set; }
        public virtual DbSet<ServiceServiceFacilitySet> ServiceServiceFacilitySets { get; set; }
        public virtual DbSet<StopAccessibility> StopAccessibilities { get; set; }
        public virtual DbSet<TripHeaderAssistanceService> TripHeaderAssistanceServices { get; set; }
        public virtual DbSet<TripHeaderServiceFacilitySet> TripHeaderServiceFacilitySets { get; set; }
        public virtual DbSet<VehiclePassengerInfoEquipment> VehiclePassengerInfoEquipments { get; set; }
        public virtual DbSet<WheelchairVehicleEquipment> WheelchairVehicleEquipments { get; set; }
        public virtual DbSet<FareFileSummary> FareFileSummaries { get; set; }
        public virtual DbSet<FarePass> FarePasses { get; set; }
        public virtual DbSet<FareUserTicket> FareUserTickets { get; set; }
        public virtual DbSet<FareCombination> FareCombinations { get; set; }
        /// <summary>
        /// The four vw-prefixed entity types map to views with the configurations registered last
        /// in OnModelCreating.
        /// </summary>
        public virtual DbSet<vwLimitedStopInfo> VwLimitedStopInfoes { get; set; }
        public virtual DbSet<vwPTNetworkSummary> VwPTNetworkSummaries { get; set; }
        public virtual DbSet<vwTripHeadersServiceNumber> VwTripHeadersServiceNumbers { get; set; }
        public virtual DbSet<vwWrongStopIdsInTripTimes> VwWrongStopIdsInTripTimes { get; set; }
        /// <summary>
        /// Backed by MassEditingTimeTableViewConfiguration, the last configuration registered in
        /// OnModelCreating.
        /// </summary>
        public virtual DbSet<MassEditingTimeTableView> MassEditingTimeTableView { get; set; }

        #endregion
        #endregion
    }
}
