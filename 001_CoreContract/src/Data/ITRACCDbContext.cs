/*
 * Describes an EF6 database context for a project database. It has one DbSet per entity, including
 * the vw-prefixed sets whose types come from the Entities.Views namespace. It also carries the
 * DbContext members that consumers use for tracking, raw SQL, saving and database lifecycle. It
 * extends IDisposable, so a context obtained from ITRACCDbContextFactory belongs to the caller,
 * who should dispose it after use.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Views;

namespace Core.Contract.Data
{
    public interface ITRACCDbContext : System.IDisposable
    {
        DbSet<AccessibilityBooking> AccessibilityBookings { get; set; }

        DbSet<AccessVehicleEquipment> AccessVehicleEquipments { get; set; }

        DbSet<Census> Censuses { get; set; }

        DbSet<CensusFieldNames> CensusFieldNames { get; set; }

        DbSet<CensusHeaders> CensusHeaders { get; set; }

        DbSet<Destination> Destinations { get; set; }

        DbSet<DestinationHeader> DestinationHeaders { get; set; }

        DbSet<DRTRouteRoadSpeed> DRTRouteRoadSpeeds { get; set; }

        DbSet<DRTRoute> DRTRoutes { get; set; }

        DbSet<DRTService> DRTServices { get; set; }

        DbSet<FareCombination> FareCombinations { get; set; }

        DbSet<FareFileSummary> FareFileSummaries { get; set; }

        DbSet<FarePass> FarePasses { get; set; }

        DbSet<FareUserTicket> FareUserTickets { get; set; }

        DbSet<JourneyBreakDowns> JourneyBreakDowns { get; set; }

        DbSet<MassEditingTimeTableView> MassEditingTimeTableView { get; set; }

        DbSet<OriginHeader> OriginHeaders { get; set; }

        DbSet<Origin> Origins { get; set; }

        DbSet<PTALResultHeaders> PTALResultHeaders { get; set; }

        DbSet<PTALResults> PTALResults { get; set; }

        DbSet<PTNetwork> PTNetworks { get; set; }

        DbSet<ResultHeader> ResultHeaders { get; set; }

        DbSet<Result> Results { get; set; }

        DbSet<RoadNetworkFeatureRestriction> RoadNetworkFeatureRestrictions { get; set; }

        DbSet<RoadNetworkFeature> RoadNetworkFeatures { get; set; }

        DbSet<RoadNetworkGlobalAreaCaches> RoadNetworkGlobalAreaCaches { get; set; }

        DbSet<RoadNetwork> RoadNetworks { get; set; }

        DbSet<RoadType> RoadTypes { get; set; }

        DbSet<RouteDirection> RouteDirections { get; set; }

        DbSet<RouteHeader> RouteHeaders { get; set; }

        DbSet<RouteStopDistances> RouteStopDistances { get; set; }

        DbSet<RouteStop> RouteStops { get; set; }

        DbSet<ServiceAssistanceService> ServiceAssistanceServices { get; set; }

        DbSet<Service> Services { get; set; }

        DbSet<ServiceServiceFacilitySet> ServiceServiceFacilitySets { get; set; }

        DbSet<ServiceUsages> ServiceUsages { get; set; }

        DbSet<StopAccessibility> StopAccessibilities { get; set; }

        DbSet<Stop> Stops { get; set; }

        DbSet<TripHeaderAssistanceService> TripHeaderAssistanceServices { get; set; }

        DbSet<TripHeader> TripHeaders { get; set; }

        DbSet<TripHeaderServiceFacilitySet> TripHeaderServiceFacilitySets { get; set; }

        DbSet<TripTime> TripTimes { get; set; }

        DbSet<VehiclePassengerInfoEquipment> VehiclePassengerInfoEquipments { get; set; }

        DbSet<VehicleType> VehicleTypes { get; set; }

        DbSet<vwLimitedStopInfo> VwLimitedStopInfoes { get; set; }

        DbSet<vwPTNetworkSummary> VwPTNetworkSummaries { get; set; }

        DbSet<VwResultReport> VwResultReports { get; set; }

        DbSet<vwTripHeadersServiceNumber> VwTripHeadersServiceNumbers { get; set; }

        DbSet<vwWrongStopIdsInTripTimes> VwWrongStopIdsInTripTimes { get; set; }

        DbSet<WheelchairVehicleEquipment> WheelchairVehicleEquipments { get; set; }

        /// <summary>
        /// Database, ChangeTracker and Configuration match EF6 DbContext members in name and type,
        /// so a class deriving from DbContext already satisfies them.
        /// </summary>
        Database Database { get; }

        /// <summary>
        /// DatabaseConnectionString has no DbContext counterpart.
        /// </summary>
        string DatabaseConnectionString { get; }

        DbChangeTracker ChangeTracker { get; }

        DbContextConfiguration Configuration { get; }

        /// <summary>
        /// The object overload returns an untyped DbEntityEntry; the generic one below returns
        /// DbEntityEntry&lt;TEntity&gt;.
        /// </summary>
        DbEntityEntry Entry(object entity);

        DbEntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class;

        bool DatabaseExists();

        bool DeleteDatabase();

        /// <summary>
        /// Redeclares object.GetType. Every class already has a public GetType, so this member
        /// needs no code to implement.
        /// </summary>
        System.Type GetType();

        System.Collections.Generic.IEnumerable<System.Data.Entity.Validation.DbEntityValidationResult> GetValidationErrors();

        int SaveChanges();

        /// <summary>
        /// SaveChangesAsync comes in two forms, with and without a CancellationToken.
        /// </summary>
        System.Threading.Tasks.Task<int> SaveChangesAsync(System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<int> SaveChangesAsync();

        /// <summary>
        /// Set(Type) returns the non-generic DbSet, for entity types known only at run time;
        /// Set&lt;TEntity&gt;() returns the typed set.
        /// </summary>
        DbSet Set(System.Type entityType);

        DbSet<TEntity> Set<TEntity>() where TEntity : class;

        /// <summary>
        /// The Perform methods take SQL text plus a params array of parameters, which may be empty.
        /// </summary>
        System.Collections.Generic.IEnumerable<TElement> PerformSqlQuery<TElement>(string sql, params object[] parameters);

        int PerformExecuteSqlCommand(string sql, params object[] parameters);

        /// <summary>
        /// Adds EF6's TransactionalBehavior, so the caller chooses whether a transaction is ensured
        /// around the command.
        /// </summary>
        int PerformExecuteSqlCommand(TransactionalBehavior transactionalBehavior, string sql, params object[] parameters);

        /// <summary>
        /// Takes a force flag.
        /// </summary>
        void InitializeDatabase(bool force);
    }
}
