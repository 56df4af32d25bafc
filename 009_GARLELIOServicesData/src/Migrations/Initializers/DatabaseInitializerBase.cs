/*
 * Creates, when absent, the census, destination, accessibility booking, vehicle equipment and
 * demand-responsive route, road speed and service tables of a SQL Server database, acting as an
 * Entity Framework IDatabaseInitializer for TRACCDbContext. Each protected virtual Migrate method
 * asks IDatabaseService whether its table exists, and for some tables whether individual columns
 * exist. It then sends raw T-SQL through IDbQueryExecutorService.ExecuteNonQueryTransactional. All
 * methods share the ConnectionString property, which the constructor never assigns, so it must be
 * set before any Migrate method runs. No CREATE TABLE here declares a foreign key, so the methods
 * can run in any order relative to each other.
 */
using Core.Contract.Data;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;
using GARLELIO.Services.Data.ContextBase;

namespace GARLELIO.Services.Data.Migrations.Initializers
{
    /// <summary>
    /// Initializes the database
    /// </summary>
    internal partial class DatabaseInitializerBase : IDatabaseInitializer<TRACCDbContext>
    {
        /// <summary>
        /// The database query executor service
        /// </summary>
        private readonly IDbQueryExecutorService _dbQueryExecutorService;

        /// <summary>
        /// Constructor to initialise the database
        /// </summary>
        /// <param name="dbQueryExecutorService"></param>
        /// <param name="databaseService"></param>
        /// <param name="dbContextFactory"></param>
        public DatabaseInitializerBase(
            IDbQueryExecutorService dbQueryExecutorService,
            IDatabaseService databaseService,
            ITRACCDbContextFactory dbContextFactory)
        {
            // Every Migrate method below sends its DDL through this executor, while the existence
            // checks go through DatabaseService.
            _dbQueryExecutorService = dbQueryExecutorService;
            // DatabaseService has only a getter, so it is fixed at construction. The Migrate
            // methods call its TableExists and ColumnExists with ConnectionString to decide which
            // statements to send.
            DatabaseService = databaseService;
            // Exposed as a protected get-only property, so derived initializers can read the
            // factory but cannot swap it after construction.
            DbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// The database context factory
        /// </summary>
        protected ITRACCDbContextFactory DbContextFactory { get; }

        /// <summary>
        /// Gets and sets the connection string
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Gets and sets the database service
        /// </summary>
        public IDatabaseService DatabaseService { get; }

        /// <summary>
        /// Data migration for a new Accessibility Booking table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateAccessibilityBookingTable()
        {
            // The check passes the schema-qualified name with ConnectionString. When the table
            // already exists nothing in it is altered, so an existing table keeps whatever columns
            // it had.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.AccessibilityBooking"))
            {
                // The clustered primary key on (Id, PTNetworkId) makes Id unique only within a
                // network: Id 7 may exist in networks 1 and 2, but a second Id 7 in network 1 is
                // rejected. The text columns are nvarchar(max), which is why TEXTIMAGE_ON is
                // given.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[AccessibilityBooking](
                    	[Id] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[WheelchairBookingRequired] [nvarchar](max) NULL,
                    	[BookingMethod] [nvarchar](max) NULL,
                    	[BookingUrl] [nvarchar](max) NULL,
                    	[Note] [nvarchar](max) NULL,
                    	[TelNationalNumber] [nvarchar](max) NULL,
                    	[ServiceId] [int] NOT NULL,
                     CONSTRAINT [PK_dbo.AccessibilityBooking] PRIMARY KEY CLUSTERED
                    (
                    	[Id] ASC,
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }

            // This statement sits outside the existence check, so it is sent on every call, both
            // after creating the table and when the table was already there. The key leads with
            // Id, so this index on (PTNetworkId, ServiceId) is what lets lookups by network and
            // service seek.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(
                ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_ServiceId] ON [dbo].[AccessibilityBooking]
                (
                	[PTNetworkId] ASC,
                	[ServiceId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Data migration for a new Access Vehicle Equipment table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateAccessVehicleEquipmentTable()
        {
            // Same guard as the booking table: an existing AccessVehicleEquipment table is left
            // exactly as found, with no per-column checks.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.AccessVehicleEquipment"))
            {
                // Every equipment attribute, including the day columns, the times and DayOffset,
                // is a nullable nvarchar(max), so the database enforces no format on any of them.
                // The (Id, PTNetworkId) key again makes Id unique only within one network.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[AccessVehicleEquipment](
                    	[Id] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[LowFloor] [nvarchar](max) NULL,
                    	[Hoist] [nvarchar](max) NULL,
                    	[HoistOperatingRadius] [nvarchar](max) NULL,
                    	[Ramp] [nvarchar](max) NULL,
                    	[RampBearingCapacity] [nvarchar](max) NULL,
                    	[NumberOfSteps] [nvarchar](max) NULL,
                    	[BoardingHeight] [nvarchar](max) NULL,
                    	[GapToPlatform] [nvarchar](max) NULL,
                    	[WidthOfAccessArea] [nvarchar](max) NULL,
                    	[HeightOfAccessArea] [nvarchar](max) NULL,
                    	[AutomaticDoors] [nvarchar](max) NULL,
                    	[SuitableFor] [nvarchar](max) NULL,
                    	[AssistanceNeeded] [nvarchar](max) NULL,
                    	[AssistedBoardingLocation] [nvarchar](max) NULL,
                    	[GuideDogsAllowed] [nvarchar](max) NULL,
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
                     CONSTRAINT [PK_dbo.AccessVehicleEquipment] PRIMARY KEY CLUSTERED
                    (
                    	[Id] ASC,
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }

            // Sent on every call, regardless of the check above. SQL Server index names only need
            // to be unique within their table, so reusing IX_PTNetworkId on DRTRoute and
            // DRTService does not clash with this one.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(
                ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[AccessVehicleEquipment]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Data migration for a new Census field names table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateCensusFieldNamesTable()
        {
            // CensusFieldNames is created only when missing. Unlike Census and Destination, it
            // gets no column-level checks afterwards.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.CensusFieldNames"))
            {
                // CensusFieldNamesNameId is IDENTITY(1,1), so SQL Server assigns keys starting at
                // 1 and stepping by 1 (first insert 1, second 2), and inserts normally leave it
                // out. The fifty FieldName columns are text, matching in count the fifty int Field
                // columns of Census. Both tables carry CensusHeaderId.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[CensusFieldNames](
                    	[CensusFieldNamesNameId] [int] IDENTITY(1,1) NOT NULL,
                    	[CensusHeaderId] [int] NOT NULL,
                    	[FieldName1] [nvarchar](max) NULL,
                    	[FieldName2] [nvarchar](max) NULL,
                    	[FieldName3] [nvarchar](max) NULL,
                    	[FieldName4] [nvarchar](max) NULL,
                    	[FieldName5] [nvarchar](max) NULL,
                    	[FieldName6] [nvarchar](max) NULL,
                    	[FieldName7] [nvarchar](max) NULL,
                    	[FieldName8] [nvarchar](max) NULL,
                    	[FieldName9] [nvarchar](max) NULL,
                    	[FieldName10] [nvarchar](max) NULL,
                    	[FieldName11] [nvarchar](max) NULL,
                    	[FieldName12] [nvarchar](max) NULL,
                    	[FieldName13] [nvarchar](max) NULL,
                    	[FieldName14] [nvarchar](max) NULL,
                    	[FieldName15] [nvarchar](max) NULL,
                    	[FieldName16] [nvarchar](max) NULL,
                    	[FieldName17] [nvarchar](max) NULL,
                    	[FieldName18] [nvarchar](max) NULL,
                    	[FieldName19] [nvarchar](max) NULL,
                    	[FieldName20] [nvarchar](max) NULL,
                    	[FieldName21] [nvarchar](max) NULL,
                    	[FieldName22] [nvarchar](max) NULL,
                    	[FieldName23] [nvarchar](max) NULL,
                    	[FieldName24] [nvarchar](max) NULL,
                    	[FieldName25] [nvarchar](max) NULL,
                    	[FieldName26] [nvarchar](max) NULL,
                    	[FieldName27] [nvarchar](max) NULL,
                    	[FieldName28] [nvarchar](max) NULL,
                    	[FieldName29] [nvarchar](max) NULL,
                    	[FieldName30] [nvarchar](max) NULL,
                    	[FieldName31] [nvarchar](max) NULL,
                    	[FieldName32] [nvarchar](max) NULL,
                    	[FieldName33] [nvarchar](max) NULL,
                    	[FieldName34] [nvarchar](max) NULL,
                    	[FieldName35] [nvarchar](max) NULL,
                    	[FieldName36] [nvarchar](max) NULL,
                    	[FieldName37] [nvarchar](max) NULL,
                    	[FieldName38] [nvarchar](max) NULL,
                    	[FieldName39] [nvarchar](max) NULL,
                    	[FieldName40] [nvarchar](max) NULL,
                    	[FieldName41] [nvarchar](max) NULL,
                    	[FieldName42] [nvarchar](max) NULL,
                    	[FieldName43] [nvarchar](max) NULL,
                    	[FieldName44] [nvarchar](max) NULL,
                    	[FieldName45] [nvarchar](max) NULL,
                    	[FieldName46] [nvarchar](max) NULL,
                    	[FieldName47] [nvarchar](max) NULL,
                    	[FieldName48] [nvarchar](max) NULL,
                    	[FieldName49] [nvarchar](max) NULL,
                    	[FieldName50] [nvarchar](max) NULL,
                     CONSTRAINT [PK_dbo.CensusFieldNames] PRIMARY KEY CLUSTERED
                    (
                    	[CensusFieldNamesNameId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            // Runs after the guarded block on every call. The key is the identity column, so this
            // index on CensusHeaderId serves finding all rows for one header. Census gets an index
            // of the same name, which is allowed because the names are per table.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(
                ConnectionString,
                 @"CREATE NONCLUSTERED INDEX [IX_CensusHeaderId] ON [dbo].[CensusFieldNames]
                (
                	[CensusHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

        }

        /// <summary>
        /// Data migration for a new Census header table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateCensusHeadersTable()
        {
            // Only the table is created here, and no index statement follows, so the clustered key
            // on CensusHeaderId is its only index.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.CensusHeaders"))
            {
                // CreatedOn is datetime NOT NULL without a default, so every insert must supply
                // it. Name, Description and Extent are nullable nvarchar(max).
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[CensusHeaders](
                    	[CensusHeaderId] [int] IDENTITY(1,1) NOT NULL,
                    	[Name] [nvarchar](max) NULL,
                    	[Description] [nvarchar](max) NULL,
                    	[Extent] [nvarchar](max) NULL,
                    	[CreatedOn] [datetime] NOT NULL,
                     CONSTRAINT [PK_dbo.CensusHeaders] PRIMARY KEY CLUSTERED
                    (
                    	[CensusHeaderId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
        }

        /// <summary>
        /// Data migration for a new Census table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateCensusTable()
        {
            // Three cases. With no table, the whole table is created. With a table lacking
            // LocationString, only that column is added. With a table that has it, nothing is
            // added. The index statement after the if/else runs in all three, and the middle case
            // needs the existing table to already have a Location column, since the added column
            // is computed from it.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.Census"))
            {
                // LocationString is computed from Location. Geometry ToString returns the
                // Well-Known Text of the shape, so a point at x 3, y 4 reads back as POINT (3 4),
                // and a NULL Location gives NULL. Because the column is not persisted, it is
                // evaluated when read and cannot be written. CensusId is an identity starting at
                // 1.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[Census](
                    	[CensusId] [int] IDENTITY(1,1) NOT NULL,
                    	[Code] [nvarchar](max) NULL,
                    	[CensusHeaderId] [int] NOT NULL,
                    	[Field1] [int] NULL,
                    	[Field2] [int] NULL,
                    	[Field3] [int] NULL,
                    	[Field4] [int] NULL,
                    	[Field5] [int] NULL,
                    	[Field6] [int] NULL,
                    	[Field7] [int] NULL,
                    	[Field8] [int] NULL,
                    	[Field9] [int] NULL,
                    	[Field10] [int] NULL,
                    	[Field11] [int] NULL,
                    	[Field12] [int] NULL,
                    	[Field13] [int] NULL,
                    	[Field14] [int] NULL,
                    	[Field15] [int] NULL,
                    	[Field16] [int] NULL,
                    	[Field17] [int] NULL,
                    	[Field18] [int] NULL,
                    	[Field19] [int] NULL,
                    	[Field20] [int] NULL,
                    	[Field21] [int] NULL,
                    	[Field22] [int] NULL,
                    	[Field23] [int] NULL,
                    	[Field24] [int] NULL,
                    	[Field25] [int] NULL,
                    	[Field26] [int] NULL,
                    	[Field27] [int] NULL,
                    	[Field28] [int] NULL,
                    	[Field29] [int] NULL,
                    	[Field30] [int] NULL,
                    	[Field31] [int] NULL,
                    	[Field32] [int] NULL,
                    	[Field33] [int] NULL,
                    	[Field34] [int] NULL,
                    	[Field35] [int] NULL,
                    	[Field36] [int] NULL,
                    	[Field37] [int] NULL,
                    	[Field38] [int] NULL,
                    	[Field39] [int] NULL,
                    	[Field40] [int] NULL,
                    	[Field41] [int] NULL,
                    	[Field42] [int] NULL,
                    	[Field43] [int] NULL,
                    	[Field44] [int] NULL,
                    	[Field45] [int] NULL,
                    	[Field46] [int] NULL,
                    	[Field47] [int] NULL,
                    	[Field48] [int] NULL,
                    	[Field49] [int] NULL,
                    	[Field50] [int] NULL,
                    	[Location] [geometry] NULL,
                    	[LocationString]  AS ([Location].[ToString]()),
                     CONSTRAINT [PK_dbo.Census] PRIMARY KEY CLUSTERED
                    (
                    	[CensusId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            else
            if(!DatabaseService.ColumnExists(ConnectionString, "LocationString", "dbo.Census"))
            {
                // add the LocationString hidden field to the database table
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"SET QUOTED_IDENTIFIER ON  ALTER TABLE [dbo].[Census] add [LocationString]  AS ([Location].[ToString]())");
            }

            // Same header index as on CensusFieldNames, issued on every call whichever branch
            // above ran.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(
                ConnectionString,
                 @"CREATE NONCLUSTERED INDEX [IX_CensusHeaderId] ON [dbo].[Census]
                (
                	[CensusHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Data migration for a new Destination header table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateDestinationHeaderTable()
        {
            // Created only when missing, with no column checks and no index statement afterwards.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.DestinationHeader"))
            {
                // Unlike the census header, the text columns have fixed limits (Name 100,
                // Description 500, Source 50, Extent 4000 characters), so longer values do not
                // fit. None is a large-value type, so the statement ends at ON [PRIMARY] without
                // TEXTIMAGE_ON, which SQL Server does not accept for tables without such columns.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[DestinationHeader](
                    	[DestinationHeaderId] [int] IDENTITY(1,1) NOT NULL,
                    	[Name] [nvarchar](100) NULL,
                    	[Description] [nvarchar](500) NULL,
                    	[Source] [nvarchar](50) NULL,
                    	[Extent] [nvarchar](4000) NULL,
                    	[CreatedOn] [datetime] NOT NULL,
                     CONSTRAINT [PK_dbo.DestinationHeader] PRIMARY KEY CLUSTERED
                    (
                    	[DestinationHeaderId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
        }

        /// <summary>
        /// Data migration for a new Destination table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateDestinationTable()
        {
            // When the table is missing it is created whole. When it exists, each of
            // LocationString, XCoord, YCoord and MatchId is checked and added on its own, so a
            // table missing any subset of them ends up with all four.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.Destination"))
            {
                // The key is (DestinationHeaderId, DestinationId) with no IDENTITY, so
                // DestinationId need not be unique across headers and the caller supplies both.
                // XCoord and YCoord use STX and STY, which give a point's coordinates and NULL for
                // non-point shapes or a NULL Location. For example, POINT (3 4) yields XCoord 3,
                // YCoord 4 and LocationString POINT (3 4).
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[Destination](
                    	[DestinationHeaderId] [int] NOT NULL,
                    	[DestinationId] [int] NOT NULL,
                    	[Date1] [datetime] NULL,
                    	[Date2] [datetime] NULL,
                    	[Date3] [datetime] NULL,
                    	[Description] [nvarchar](500) NULL,
                    	[Float1] [float] NULL,
                    	[Float2] [float] NULL,
                    	[Float3] [float] NULL,
                    	[Name] [nvarchar](100) NULL,
                    	[Str1] [nvarchar](500) NULL,
                    	[Str2] [nvarchar](500) NULL,
                    	[Str3] [nvarchar](500) NULL,
                    	[Suspend] [bit] NOT NULL,
                    	[MatchId] [nvarchar](max) NULL,
                    	[Location] [geometry] NULL,
                    	[XCoord]  AS ([location].[STX]),
                    	[YCoord]  AS ([location].[STY]),
                    	[LocationString]  AS ([Location].[ToString]()),
                     CONSTRAINT [PK_dbo.Destination] PRIMARY KEY CLUSTERED
                    (
                    	[DestinationHeaderId] ASC,
                    	[DestinationId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            else
            {
                // As in the Census branch, the computed columns below read Location, so this path
                // needs an existing Destination table that already has a Location geometry column.
                // Only the four listed columns are ever added.
                if (!DatabaseService.ColumnExists(ConnectionString, "LocationString", "dbo.Destination"))
                {
                    // add the LocationString hidden field to the database table
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(
                        ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON  ALTER TABLE [dbo].[Destination] add [LocationString]  AS ([Location].[ToString]())");
                }

                // Each column has its own check, so these ALTERs run only for what is absent. SET
                // QUOTED_IDENTIFIER ON is sent in the same batch, so the setting is in force when
                // the ALTER runs.
                if (!DatabaseService.ColumnExists(ConnectionString, "XCoord", "dbo.Destination"))
                {
                    // add the XCoord to the destinations table
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(
                        ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON  ALTER TABLE [dbo].[Destination] add [XCoord]  AS ([location].[STX])");
                }

                // YCoord is computed from the same Location column as XCoord but takes the Y
                // value, so POINT (3 4) reads 4.
                if (!DatabaseService.ColumnExists(ConnectionString, "YCoord", "dbo.Destination"))
                {
                    // add the YCoord to the destinations table
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(
                        ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON  ALTER TABLE [dbo].[Destination] add [YCoord]  AS ([location].[STY])");
                }

                // MatchId is a plain nullable nvarchar(max), not a computed column, so existing
                // rows hold NULL in it once it is added.
                if (!DatabaseService.ColumnExists(ConnectionString, "MatchId", "dbo.Destination"))
                {
                    // add the MatchId to the destinations table
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(
                        ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON  ALTER TABLE dbo.Destination ADD [MatchId] [nvarchar](max) NULL");
                }
            }

            // Sent on every call after either branch, indexing DestinationHeaderId on its own.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(
                ConnectionString,
                 @"CREATE NONCLUSTERED INDEX [IX_DestinationHeaderId] ON [dbo].[Destination]
                (
                	[DestinationHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Data migration for a new DRT Route Road Speed table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateDRTRouteRoadSpeedTable()
        {
            // Created only when missing. Both index statements after the block run on every call.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.DRTRouteRoadSpeed"))
            {
                // The three-part key (PTNetworkId, DRTRouteId, DRTRouteSpeedId) allows one row per
                // speed id within each route of each network. All columns are NOT NULL, so
                // CarSpeed and ReverseCarSpeed must both be given. With no large-value column,
                // TEXTIMAGE_ON is left out.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[DRTRouteRoadSpeed](
                    	[PTNetworkId] [int] NOT NULL,
                    	[DRTRouteId] [int] NOT NULL,
                    	[DRTRouteSpeedId] [int] NOT NULL,
                    	[RoadTypeId] [int] NOT NULL,
                    	[RoadTypeCode] [int] NOT NULL,
                    	[CarSpeed] [float] NOT NULL,
                    	[ReverseCarSpeed] [float] NOT NULL,
                     CONSTRAINT [PK_dbo.DRTRouteRoadSpeed] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[DRTRouteId] ASC,
                    	[DRTRouteSpeedId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }

            // Indexes the network and route pair, for lookups of all speed rows belonging to one
            // route.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(
                ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_DRTRouteId] ON [dbo].[DRTRouteRoadSpeed]
                (
                	[PTNetworkId] ASC,
                	[DRTRouteId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // A separate index on RoadTypeId, for lookups by road type across all routes and
            // networks.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(
                ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_RoadTypeId] ON [dbo].[DRTRouteRoadSpeed]
                (
                	[RoadTypeId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Data migration for a new DRT Route table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateDRTRouteTable()
        {
            // A missing table is created with all four location columns. For an existing table,
            // each absent column among the two geometry columns and the two computed text columns
            // is added, with one check per column.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.DRTRoute"))
            {
                // TreatAllPickupAreaStatus is capped at 15 characters, and StopId is the only
                // nullable int. The two string columns come from the geometry columns through
                // ToString, giving Well-Known Text such as POINT (3 4), or NULL when the geometry
                // is NULL. The key (PTNetworkId, RouteId) makes RouteId unique within a network.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[DRTRoute](
                    	[PTNetworkId] [int] NOT NULL,
                    	[RouteId] [int] NOT NULL,
                    	[ServiceId] [int] NOT NULL,
                    	[StopId] [int] NULL,
                    	[VehicleType] [int] NOT NULL,
                    	[VehicleCapacity] [int] NOT NULL,
                    	[NumberOfPickUps] [int] NOT NULL,
                    	[MaximumSpeed] [float] NOT NULL,
                    	[WaitTime] [float] NOT NULL,
                    	[TimeOfOperationTo] [int] NOT NULL,
                    	[TimeOfOperationFrom] [int] NOT NULL,
                    	[Monday] [bit] NOT NULL,
                    	[Tuesday] [bit] NOT NULL,
                    	[Wednesday] [bit] NOT NULL,
                    	[Thursday] [bit] NOT NULL,
                    	[Friday] [bit] NOT NULL,
                    	[Saturday] [bit] NOT NULL,
                    	[Sunday] [bit] NOT NULL,
                    	[TreatAllPickupAreaStatus] [nvarchar](15) NULL,
                    	[ProportionateSpeed] [float] NOT NULL,
                    	[PickupAreaLocation] [geometry] NULL,
                    	[DropOffPointLocation] [geometry] NULL,
                    	[PickupAreaLocationString]  AS ([PickupAreaLocation].[ToString]()),
                    	[DropOffPointLocationString]  AS ([DropOffPointLocation].[ToString]()),
                     CONSTRAINT [PK_dbo.DRTRoute] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[RouteId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            else
            {
                // The geometry columns are added before the computed columns that read them. On a
                // table lacking both, reversing this order would make the computed-column ALTER
                // refer to a column that does not yet exist.
                if (!DatabaseService.ColumnExists(ConnectionString, "PickupAreaLocation", "dbo.DRTRoute"))
                {
                    // add the PickupAreaLocation to the DRTRoute table
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(
                        ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE dbo.DRTRoute add [PickupAreaLocation] [geometry] NULL");
                }

                // Added as nullable, so existing rows get NULL, and their
                // DropOffPointLocationString then reads NULL too.
                if (!DatabaseService.ColumnExists(ConnectionString, "DropOffPointLocation", "dbo.DRTRoute"))
                {
                    // add the DropOffPointLocation to the DRTRoute table
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(
                        ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE dbo.DRTRoute add [DropOffPointLocation] [geometry] NULL");
                }

                // Reads PickupAreaLocation, which the first step above guarantees exists by the
                // time this runs.
                if (!DatabaseService.ColumnExists(ConnectionString, "PickupAreaLocationString", "dbo.DRTRoute"))
                {
                    // add the PickupAreaLocationString hidden field to the DRTRoute table
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(
                        ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE dbo.DRTRoute add [PickupAreaLocationString]  AS ([PickupAreaLocation].[ToString]())");
                }

                // Reads DropOffPointLocation, which the second step guarantees; keep these four
                // checks in this order.
                if (!DatabaseService.ColumnExists(ConnectionString, "DropOffPointLocationString", "dbo.DRTRoute"))
                {
                    // add the DropOffPointLocationString hidden field to the DRTRoute table
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(
                        ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE dbo.DRTRoute add [DropOffPointLocationString]  AS ([DropOffPointLocation].[ToString]())");
                }
            }

            // Sent on every call after either branch. The name is shared with indexes on other
            // tables, which SQL Server allows because index names are scoped to their table.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(
                ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[DRTRoute]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Data migration for a new DRT Service table, running at application start to add the 
        /// new required tables to the database if they failed to be added by EF migrations for some reason
        /// </summary>
        protected virtual void MigrateDRTServiceTable()
        {
            // Created only when missing; an existing DRTService table is not checked column by
            // column.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.DRTService"))
            {
                // Number is limited to 40 characters, OperatorId to 4 and OperatorLegalName to
                // 200, while the restriction, booking and note text is nvarchar(max), hence
                // TEXTIMAGE_ON. VehicleType and Suspend are NOT NULL without defaults, so every
                // insert must set them. The key (PTNetworkId, ServiceId) makes ServiceId unique
                // within one network.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(
                    ConnectionString,
                    @"CREATE TABLE [dbo].[DRTService](
                    	[PTNetworkId] [int] NOT NULL,
                    	[ServiceId] [int] NOT NULL,
                    	[RestrictionsOfUse] [nvarchar](max) NULL,
                    	[BookingInformation] [nvarchar](max) NULL,
                    	[Number] [nvarchar](40) NULL,
                    	[OperatorId] [nvarchar](4) NULL,
                    	[OperatorLegalName] [nvarchar](200) NULL,
                    	[Notes] [nvarchar](max) NULL,
                    	[VehicleType] [int] NOT NULL,
                    	[Suspend] [bit] NOT NULL,
                     CONSTRAINT [PK_dbo.DRTService] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[ServiceId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }

            // Sent on every call, whether the table was just created or already present.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(
                ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[DRTService]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }
    }
}
