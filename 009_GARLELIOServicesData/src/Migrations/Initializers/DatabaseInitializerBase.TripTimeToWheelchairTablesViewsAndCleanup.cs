/*
 * Brings a SQL Server database into the schema the TRACC context expects. Table and index changes
 * run through _dbQueryExecutorService, and schema lookups and drops go through DatabaseService,
 * all against the shared ConnectionString field. InitializeDatabase fills that field and turns off
 * Entity Framework's own initializer, so it must run before any Migrate or Remove method. The
 * Migrate methods create missing tables, patch existing ones, add nonclustered indexes, and create
 * or alter reporting views. The Remove methods drop every foreign key, every non-primary index and
 * every view; the unconditional CREATE INDEX statements and the primary-key rebuild below succeed
 * only once those objects are gone.
 */
using Core.Contract.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using GARLELIO.Services.Data.ContextBase;

namespace GARLELIO.Services.Data.Migrations.Initializers
{
    internal partial class DatabaseInitializerBase : IDatabaseInitializer<TRACCDbContext>
    {
        /// <summary>
        /// Creates dbo.TripTime or brings an existing one up to date, then always creates its six
        /// nonclustered indexes.
        /// </summary>
        protected virtual void MigrateTripTimeTable()
        {
            // A new table gets the full current column set at once; only an existing table goes
            // through the column and key patching in the else branch.
            if (!this.DatabaseService.TableExists(this.ConnectionString, "dbo.TripTime"))
            {
                // The composite key (PTNetworkId, TripTimeId) lets the same TripTimeId appear once
                // in each network.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                    @"CREATE TABLE [dbo].[TripTime](
                    	[PTNetworkId] [int] NOT NULL,
                    	[TripTimeId] [int] NOT NULL,
                    	[StopId] [int] NULL,
                    	[TripHeaderId] [int] NULL,
                    	[DepartureTime] [smallint] NULL,
                    	[ArrivalTime] [smallint] NULL,
                    	[VehicleType] [int] NOT NULL,
                    	[StopAccessibilityId] [int] NULL,
                     CONSTRAINT [PK_dbo.TripTime] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[TripTimeId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
            else
            {
                // Older tables may lack StopAccessibilityId. Because the column is added as
                // nullable, the ALTER works on a populated table and existing rows get NULL.
                if (!this.DatabaseService.ColumnExists(this.ConnectionString, "StopAccessibilityId", "dbo.TripTime"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString, @"ALTER TABLE dbo.TripTime ADD [StopAccessibilityId] INT NULL");
                }
                // IX_TripTime is looked up by name only and is removed whenever it is present;
                // none of the indexes created below reuses that name.
                if (this.DatabaseService.IndexExists(this.ConnectionString, "IX_TripTime"))
                {
                    this.DatabaseService.DropIndex(this.ConnectionString, "IX_TripTime", "dbo.TripTime");
                }

                // SQL Server refuses to drop a primary key that a foreign key still references, so
                // this step needs the referencing keys removed first, as RemoveAllFKs does.
                // Dropping the clustered key also turns the table into a heap until the next
                // statement restores it.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                    @"ALTER TABLE [dbo].[TripTime] DROP CONSTRAINT [PK_dbo.TripTime]");
                // The key comes back on the same two columns, rebuilt with the listed options, so
                // callers see the same uniqueness rule as before.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                    @"ALTER TABLE [dbo].[TripTime] ADD  CONSTRAINT [PK_dbo.TripTime] PRIMARY KEY CLUSTERED
                (
                	[PTNetworkId] ASC,
                	[TripTimeId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            }

            // None of these CREATE INDEX statements checks for an existing index. With
            // DROP_EXISTING = OFF, SQL Server raises an error if an index of that name is already
            // on the table, so they expect the indexes to be absent.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_ArrivalTime_DepartureTime_VehicleType_TripHeaderId] ON [dbo].[TripTime]
                (
                	[PTNetworkId] ASC,
                	[ArrivalTime] ASC,
                	[DepartureTime] ASC,
                	[VehicleType] ASC,
                	[TripHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            // Serves lookups of trip times by stop within one network.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_StopId] ON [dbo].[TripTime]
                (
                	[PTNetworkId] ASC,
                	[StopId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            // Unlike the index above, this one leads with StopId and has no network column, so it
            // also serves stop lookups that cross networks.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_StopId_TripHeaderId] ON [dbo].[TripTime]
                (
                	[StopId] ASC,
                	[TripHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_TripHeaderId] ON [dbo].[TripTime]
                (
                	[TripHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            // Orders a trip's rows by vehicle type and then by time, so the times for one trip can
            // be read as an index range.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_TripHeaderId_VehicleType_ArrivalTime_DepartureTime] ON [dbo].[TripTime]
                (
                	[TripHeaderId] ASC,
                	[VehicleType] ASC,
                	[ArrivalTime] ASC,
                	[DepartureTime] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_VehicleType] ON [dbo].[TripTime]
                (
                	[VehicleType] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Creates the passenger information equipment table only when it is absent; an existing
        /// table is never altered here, but its network index is always created.
        /// </summary>
        protected virtual void MigrateVehiclePassengerInfoEquipmentTable()
        {
            if (!this.DatabaseService.TableExists(this.ConnectionString, "dbo.VehiclePassengerInfoEquipment"))
            {
                // Every descriptive and schedule column is nvarchar(max), so day flags and times
                // are stored as text. TEXTIMAGE_ON puts that large-value data in the PRIMARY
                // filegroup.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                    @"CREATE TABLE [dbo].[VehiclePassengerInfoEquipment](
                    	[Id] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[PassengerInfo] [nvarchar](max) NULL,
                    	[AccessibilityInfo] [nvarchar](max) NULL,
                    	[Name] [nvarchar](max) NULL,
                    	[Monday] [nvarchar](max) NULL,
                    	[Tuesday] [nvarchar](max) NULL,
                    	[Wednesday] [nvarchar](max) NULL,
                    	[Thursday] [nvarchar](max) NULL,
                    	[Friday] [nvarchar](max) NULL,
                    	[Saturday] [nvarchar](max) NULL,
                    	[Sunday] [nvarchar](max) NULL,
                    	[StartTime] [nvarchar](max) NULL,
                    	[EndTime] [nvarchar](max) NULL,
                    	[DayOffset] [nvarchar](max) NULL,
                     CONSTRAINT [PK_dbo.VehiclePassengerInfoEquipment] PRIMARY KEY CLUSTERED
                    (
                    	[Id] ASC,
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            // Index names only need to be unique per table, so IX_PTNetworkId can exist here and
            // on WheelchairVehicleEquipment at the same time.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[VehiclePassengerInfoEquipment]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Creates VehicleType only when it is missing. There is no update path, and no index is
        /// added.
        /// </summary>
        protected virtual void MigrateVehicleTypeTable()
        {
            if (!this.DatabaseService.TableExists(this.ConnectionString, "dbo.VehicleType"))
            {
                // With IDENTITY(1,1), SQL Server assigns Id values 1, 2, 3 and so on at insert
                // time, so inserts must not supply Id.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                    @"CREATE TABLE [dbo].[VehicleType](
                    	[Id] [int] IDENTITY(1,1) NOT NULL,
                    	[Name] [nvarchar](50) NULL,
                     CONSTRAINT [PK_dbo.VehicleType] PRIMARY KEY CLUSTERED
                    (
                    	[Id] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
        }

        /// <summary>
        /// Each view is created or altered depending on whether it exists. ALTER keeps an existing
        /// view's permissions and its object identity, which dropping and re-creating would lose.
        /// </summary>
        protected virtual void MigrateViews()
        {
            // The CREATE or ALTER keyword is joined in front of the body. For example, if the view
            // exists, the batch sent starts with "ALTER VIEW [dbo].[VwTripHeadersServiceNumber]".
            // Every join in the view also matches on PTNetworkId, so ids never pair across
            // networks.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                (this.DatabaseService.ViewExists(this.ConnectionString, "vwTripHeadersServiceNumber") ? "ALTER" : "CREATE") +
                @" VIEW [dbo].[VwTripHeadersServiceNumber]
                AS
                SELECT     TripHeader.PTNetworkId, TripHeader.TripHeaderId, Service.Number
                FROM       Service INNER JOIN
                RouteHeader ON Service.ServiceId = RouteHeader.ServiceId AND Service.PTNetworkId = RouteHeader.PTNetworkId INNER JOIN
                TripHeader ON RouteHeader.RouteHeaderId = TripHeader.RouteHeaderId AND RouteHeader.PTNetworkId = TripHeader.PTNetworkId");

            // SELECT * fixes the view's column list when the view is created or altered, so
            // columns added to Stop later show up only after this runs again.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                (this.DatabaseService.ViewExists(this.ConnectionString, "vwTmpPTNetworkStops") ? "ALTER" : "CREATE") +
                @" VIEW [dbo].[vwTmpPTNetworkStops] as SELECT * FROM [Stop]");

            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                (this.DatabaseService.ViewExists(this.ConnectionString, "vwTmpClosestStop") ? "ALTER" : "CREATE") +
                @" VIEW [dbo].[vwTmpClosestStop] as SELECT * FROM stop;");

            // Exposes only the network, id and code of each stop.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                (this.DatabaseService.ViewExists(this.ConnectionString, "vwLimitedStopInfo") ? "ALTER" : "CREATE") +
                @" VIEW [dbo].[vwLimitedStopInfo]
                AS
                SELECT     PTNetworkId, StopId, Code
                FROM         dbo.Stop");

            // Gives one row per PTNetwork, holding the highest id used in each child table. The
            // LEFT OUTER JOINs keep networks that have no child rows, and ISNULL turns the missing
            // maximum into 0. For example, a network with stops up to StopId 40 and no services
            // yields MaxStopId 40 and MaxServiceId 0. SQL Server allows ORDER BY in a view only
            // together with TOP, which is why TOP (100) PERCENT is there.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                (this.DatabaseService.ViewExists(this.ConnectionString, "vwPTNetworkSummary") ? "ALTER" : "CREATE") +
                @" VIEW [dbo].[vwPTNetworkSummary]
                AS
                	SELECT     TOP (100) PERCENT dbo.PTNetwork.PTNetworkId, ISNULL(sservice.MaxServiceId, 0) AS MaxServiceId, ISNULL(srouteheader.MaxRouteHeaderId, 0) 
                						  AS MaxRouteHeaderId, ISNULL(sroutestop.MaxRouteStopId, 0) AS MaxRouteStopId, ISNULL(striptime.MaxTripTimeId, 0) AS MaxTripTimeId, 
                						  ISNULL(stripheader.MaxTripHeaderId, 0) AS MaxTripHeaderId, ISNULL(sstop.MaxStopId, 0) AS MaxStopId, ISNULL(sRouteDirection.MaxRouteDirectionId, 0) 
                						  AS MaxRouteDirectionId
                	FROM         dbo.PTNetwork LEFT OUTER JOIN
                							  (SELECT     PTNetworkId, MAX(ServiceId) AS MaxServiceId	FROM          dbo.Service GROUP BY PTNetworkId) AS sservice ON dbo.PTNetwork.PTNetworkId = sservice.PTNetworkId LEFT OUTER JOIN
                							  (SELECT     PTNetworkId, MAX(RouteHeaderId) AS MaxRouteHeaderId
                								FROM          dbo.RouteHeader
                								GROUP BY PTNetworkId) AS srouteheader ON dbo.PTNetwork.PTNetworkId = srouteheader.PTNetworkId LEFT OUTER JOIN
                							  (SELECT     PTNetworkId, MAX(TripTimeId) AS MaxTripTimeId
                								FROM          dbo.TripTime
                								GROUP BY PTNetworkId) AS striptime ON dbo.PTNetwork.PTNetworkId = striptime.PTNetworkId LEFT OUTER JOIN
                							  (SELECT     PTNetworkId, MAX(RouteStopId) AS MaxRouteStopId
                								FROM          dbo.RouteStop
                								GROUP BY PTNetworkId) AS sroutestop ON dbo.PTNetwork.PTNetworkId = sroutestop.PTNetworkId LEFT OUTER JOIN
                							  (SELECT     PTNetworkId, MAX(StopId) AS MaxStopId
                								FROM          dbo.Stop
                								GROUP BY PTNetworkId) AS sstop ON dbo.PTNetwork.PTNetworkId = sstop.PTNetworkId LEFT OUTER JOIN
                							  (SELECT     PTNetworkId, MAX(TripHeaderId) AS MaxTripHeaderId
                								FROM          dbo.TripHeader
                								GROUP BY PTNetworkId) AS stripheader ON dbo.PTNetwork.PTNetworkId = stripheader.PTNetworkId LEFT OUTER JOIN
                							  (SELECT     PTNetworkId, MAX(RouteDirectionId) AS MaxRouteDirectionId
                								FROM          dbo.RouteDirection
                								GROUP BY PTNetworkId) AS sRouteDirection ON dbo.PTNetwork.PTNetworkId = sRouteDirection.PTNetworkId
                	ORDER BY sservice.PTNetworkId");

            // Filters RoadNetworkFeature to the fixed RoadNetworkId=1.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                (this.DatabaseService.ViewExists(this.ConnectionString, "vwTmpRoadNetworkFeature") ? "ALTER" : "CREATE") +
                @" VIEW [dbo].[vwTmpRoadNetworkFeature] as SELECT * FROM RoadNetworkFeature Where RoadNetworkId=1 ;");

            // Filters Census to the fixed CensusHeaderId=1.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                (this.DatabaseService.ViewExists(this.ConnectionString, "vwTmpCensus") ? "ALTER" : "CREATE") +
                @" VIEW [dbo].[vwTmpCensus] as SELECT * FROM Census Where CensusHeaderId=1 ;");

            // Lists trip times whose StopId does not appear anywhere in dbo.Stop. The match
            // ignores PTNetworkId, so a StopId that exists in any network counts as found. Rows
            // with a NULL StopId make NOT IN evaluate to unknown, so they are not listed.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                (this.DatabaseService.ViewExists(this.ConnectionString, "vwWrongStopIdsInTripTimes") ? "ALTER" : "CREATE") +
                @" VIEW [dbo].[vwWrongStopIdsInTripTimes]
                AS
                SELECT        PTNetworkId, TripTimeId, StopId, TripHeaderId, DepartureTime, ArrivalTime, VehicleType
                FROM            dbo.TripTime
                WHERE        (StopId NOT IN
                                             (SELECT        StopId
                                               FROM            dbo.Stop))");

        }

        /// <summary>
        /// Despite its vw prefix, dbo.vwResultReport is built here as a table with a primary key,
        /// not as a view, so RemoveAllViews leaves it alone.
        /// </summary>
        protected virtual void MigrateVwResultReportTable()
        {
            // Only a missing table is created; an existing one keeps its columns and data.
            if (!this.DatabaseService.TableExists(this.ConnectionString, "dbo.vwResultReport"))
            {
                // The key (ResultHeaderId, ResultId) allows one row per result inside each result
                // header.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                    @"CREATE TABLE [dbo].[vwResultReport](
                    	[ResultHeaderId] [int] NOT NULL,
                    	[ResultId] [int] NOT NULL,
                    	[OriginId] [int] NULL,
                    	[OriginName] [nvarchar](100) NULL,
                    	[OriginXCoord] [float] NULL,
                    	[OriginYCoord] [float] NULL,
                    	[DestinationId] [int] NULL,
                    	[DestinationName] [nvarchar](100) NULL,
                    	[DestinationDescription] [nvarchar](500) NULL,
                    	[DestinationXCoord] [float] NULL,
                    	[DestinationYCoord] [float] NULL,
                    	[TotalJourneyTime] [float] NULL,
                     CONSTRAINT [PK_dbo.VwResultReport] PRIMARY KEY CLUSTERED
                    (
                    	[ResultHeaderId] ASC,
                    	[ResultId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
        }

        /// <summary>
        /// Creates the wheelchair equipment table only when it is absent and then always creates
        /// its network index, the same way as the passenger information equipment method.
        /// </summary>
        protected virtual void MigrateWheelchairVehicleEquipmentTable()
        {
            if (!this.DatabaseService.TableExists(this.ConnectionString, "dbo.WheelchairVehicleEquipment"))
            {
                // Measurements and counts such as NumberOfWheelChairAreas are stored as
                // nvarchar(max) text, so any numeric handling happens outside the database.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                    @"CREATE TABLE [dbo].[WheelchairVehicleEquipment](
                    	[Id] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[SuitableFor] [nvarchar](max) NULL,
                    	[BookingRequired] [nvarchar](max) NULL,
                    	[Name] [nvarchar](max) NULL,
                    	[NumberOfWheelChairAreas] [nvarchar](max) NULL,
                    	[WidthOfAccessArea] [nvarchar](max) NULL,
                    	[HeightOfAccessArea] [nvarchar](max) NULL,
                    	[WheelchairTurningCircle] [nvarchar](max) NULL,
                    	[BookingNumber] [nvarchar](max) NULL,
                    	[Monday] [nvarchar](max) NULL,
                    	[Tuesday] [nvarchar](max) NULL,
                    	[Wednesday] [nvarchar](max) NULL,
                    	[Thursday] [nvarchar](max) NULL,
                    	[Friday] [nvarchar](max) NULL,
                    	[Saturday] [nvarchar](max) NULL,
                    	[Sunday] [nvarchar](max) NULL,
                    	[StartTime] [nvarchar](max) NULL,
                    	[EndTime] [nvarchar](max) NULL,
                    	[DayOffset] [nvarchar](max) NULL,
                     CONSTRAINT [PK_dbo.WheelchairVehicleEquipment] PRIMARY KEY CLUSTERED
                    (
                    	[Id] ASC,
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            // Like the other CREATE INDEX calls, this fails if IX_PTNetworkId already exists on
            // this table.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(this.ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[WheelchairVehicleEquipment]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Drops every foreign key that DatabaseService reports. This clears the way for the
        /// TripTime primary-key rebuild, which SQL Server blocks while foreign keys reference it.
        /// </summary>
        protected virtual void RemoveAllFKs()
        {
            // The list is read once before any drop, so the loop works from a fixed snapshot.
            var allFks = this.DatabaseService.GetAllForeignKeys(this.ConnectionString);

            foreach (var item in allFks)
            {
                // Each key is addressed by its table and name, because a constraint is dropped
                // through its owning table.
                this.DatabaseService.DropForeignKey(this.ConnectionString, item.Table, item.Name);
            }
        }


        /// <summary>
        /// Drops all nonclustered, non-primary-key indexes on user tables, so the later
        /// unconditional CREATE INDEX statements can succeed.
        /// </summary>
        protected virtual void RemoveAllIndexes()
        {
            var allIndexes = this.DatabaseService.GetAllIndexes(this.ConnectionString);

            // Keeps only indexes whose parent is a table. It skips anything on a sysdiagrams table
            // and on __MigrationHistory, skips clustered indexes, and skips names starting with
            // PK_. Primary keys and the table storage therefore survive.
            var nonPrimaryIndexes = allIndexes.Where(x => x.ParentType == "Table" && !x.Parent.Contains("sysdiagrams")).Where(x => x.Parent != "__MigrationHistory").Where(x => x.Type != "Clustered index").Where(x => !x.Name.StartsWith("PK_"));

            foreach (var item in nonPrimaryIndexes)
            {
                // Existence is checked by name at drop time, so an entry from the snapshot that no
                // longer resolves is skipped rather than dropped.
                if (this.DatabaseService.IndexExists(this.ConnectionString, item.Name))
                {
                    this.DatabaseService.DropIndex(this.ConnectionString, item.Name, item.Parent);
                }
            }
        }

        /// <summary>
        /// Drops every view that DatabaseService lists; MigrateViews can then create them fresh.
        /// </summary>
        protected virtual void RemoveAllViews()
        {
            var allViews = this.DatabaseService.GetAllViews(this.ConnectionString);

            foreach (var item in allViews)
            {
                this.DatabaseService.DropView(this.ConnectionString, item);
            }
        }

        /// <summary>
        /// Meets the IDatabaseInitializer contract. Its only work is to disable Entity Framework's
        /// initializer and store the connection string that every other method reads.
        /// </summary>
        public virtual void InitializeDatabase(TRACCDbContext context)
        {
            // Passing null sets no initializer for TRACCDbContext, so Entity Framework does not
            // run its own create or migrate logic for that context type from then on.
            System.Data.Entity.Database.SetInitializer<TRACCDbContext>(null);

            // Every Migrate and Remove method reads this field, so it must be set before any of
            // them runs.
            this.ConnectionString = this.MakeConnectionStringValidForInitializer(context);
        }

        /// <summary>
        /// Returns the context's connection string without the AttachDBFilename keyword, so the
        /// connection goes to the database already on the server instead of naming a file to
        /// attach.
        /// </summary>
        public virtual string MakeConnectionStringValidForInitializer(DbContext context)
        {
            // The builder parses the string into keyword and value pairs, so the keyword can be
            // removed whatever its position or letter case.
            var connectionStringBuilder = new SqlConnectionStringBuilder(context.Database.Connection.ConnectionString);
            // Remove returns false and changes nothing when the keyword is absent, so strings
            // without it pass through. For example, "Data Source=.;AttachDBFilename=a.mdf;Initial
            // Catalog=T" becomes "Data Source=.;Initial Catalog=T".
            connectionStringBuilder.Remove("AttachDBFilename");

            // The builder rebuilds the string from its remaining pairs, so spacing and keyword
            // spelling may differ from the input while the meaning stays the same.
            return connectionStringBuilder.ConnectionString;
        }
    }
}
