/*
 * The table steps from Result to StopAccessibility that MigrateTables calls, written like the
 * other steps: each creates its table when DatabaseService reports it missing, adds the newer
 * columns to an older table one check at a time, and then requests the table's nonclustered
 * indexes (the ones the entity configurations declare). Column types follow the entity
 * configurations; computed columns read Location as in Origin and Destination.
 */
using System.Data.Entity;
using GARLELIO.Services.Data.ContextBase;

namespace GARLELIO.Services.Data.Migrations.Initializers
{
    internal partial class DatabaseInitializerBase : IDatabaseInitializer<TRACCDbContext>
    {
        /// <summary>
        /// Holds one row per origin and destination pair of a calculation, keyed by (ResultHeaderId,
        /// ResultId). The origin coordinates and LocationString are computed from Location.
        /// </summary>
        protected virtual void MigrateResultTable()
        {
            // The existence check takes the schema-qualified name, so the CREATE branch runs only
            // when dbo.Result itself is missing. A first run gets the whole table, computed
            // columns included, from the CREATE. An existing table goes to the else branch, which
            // brings it up to date one column at a time.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.Result"))
            {
                // The clustered key (ResultHeaderId, ResultId) stores each calculation's rows
                // together. Neither part is an identity, so writers must supply both, and a
                // duplicate pair is rejected because IGNORE_DUP_KEY is OFF. OriginXCoord,
                // OriginYCoord and LocationString are not persisted, so SQL Server evaluates them
                // from Location on every read; STX and STY give NULL when Location is NULL or not
                // a point. TEXTIMAGE_ON is only accepted because the table has a large value
                // column, here the geometry.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[Result](
                    	[ResultHeaderId] [int] NOT NULL,
                    	[ResultId] [int] NOT NULL,
                    	[OriginHeaderId] [int] NULL,
                    	[OriginId] [int] NULL,
                    	[DestinationHeaderId] [int] NULL,
                    	[DestinationId] [int] NULL,
                    	[TotalJourneyWaitingTime] [float] NULL,
                    	[TotalJourneyDistance] [float] NULL,
                    	[TotalJourneyTime] [float] NULL,
                    	[BestVisitTime] [int] NULL,
                    	[IsDirectWalk] [bit] NULL,
                    	[NumberOfInterchanges] [int] NULL,
                    	[TotalWaitingTime] [float] NULL,
                    	[TotalWalkingTime] [float] NULL,
                    	[Location] [geometry] NULL,
                    	[OriginXCoord]  AS ([location].[STX]),
                    	[OriginYCoord]  AS ([location].[STY]),
                    	[LocationString]  AS ([Location].[ToString]()),
                     CONSTRAINT [PK_dbo.Result] PRIMARY KEY CLUSTERED
                    (
                    	[ResultHeaderId] ASC,
                    	[ResultId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            else
            {
                // This branch adds only BestVisitTime; any other column of the CREATE list that an
                // older Result table lacks stays missing. The column is nullable, so existing rows
                // simply read NULL and no default or data rewrite is needed.
                if (!DatabaseService.ColumnExists(ConnectionString, "BestVisitTime", "dbo.Result"))
                {
                    // ALTER TABLE ADD appends at the end of the table. An upgraded Result
                    // therefore lists BestVisitTime after LocationString, while a freshly created
                    // one has it between TotalJourneyTime and IsDirectWalk.
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Result] ADD [BestVisitTime] [int] NULL");
                }
            }

            // The index statements sit outside the if/else, so they are requested on every call,
            // whether the table was just created or already existed. IX_ResultHeaderId serves
            // lookups by calculation alone.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_ResultHeaderId] ON [dbo].[Result]
                (
                	[ResultHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // This index is ordered by header, then origin, then time and distance. A query that
            // fixes ResultHeaderId and OriginId can read that origin's rows already sorted by
            // TotalJourneyTime and then TotalJourneyDistance, for example to take the quickest
            // destination first. A filter on OriginId alone can't seek it, because ResultHeaderId
            // leads.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_ResultHeaderId_OriginId_TotalJourneyTime_TotalJourneyDistance] ON [dbo].[Result]
                (
                	[ResultHeaderId] ASC,
                	[OriginId] ASC,
                	[TotalJourneyTime] ASC,
                	[TotalJourneyDistance] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // The clustered key and the other two indexes all lead with ResultHeaderId. This one
            // leads with DestinationHeaderId instead, so finding the rows that reach a given
            // destination can seek rather than scan.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_DestinationHeaderId_DestinationId] ON [dbo].[Result]
                (
                	[DestinationHeaderId] ASC,
                	[DestinationId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Creates the header of a calculation with its settings; an older table gets the columns added
        /// by later versions.
        /// </summary>
        protected virtual void MigrateResultHeaderTable()
        {
            // ResultHeader is created whole when missing. ResultHeaderId is IDENTITY(1,1), so the
            // server numbers headers 1, 2, 3 and so on, and writers read the value back rather
            // than supplying it. Result and ServiceUsages carry a ResultHeaderId column of the
            // same int type.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.ResultHeader"))
            {
                // In this CREATE, the four working-period datetimes and ResultHeaderId1,
                // ResultHeaderId2, IsODMatching, EnhancedOutput, ContainsHansenWeighting,
                // CreatedOn and Status are NOT NULL with no default, so every insert must give
                // them. The other settings, apart from the identity key, accept NULL. String
                // widths cap what can be stored, for example 10 characters for Direction and 20
                // for AccessibilityType. An over-long value makes the insert fail under SQL
                // Server's default settings.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[ResultHeader](
                    	[ResultHeaderId] [int] IDENTITY(1,1) NOT NULL,
                    	[PTNetworkId] [int] NULL,
                    	[RoadNetworkId] [int] NULL,
                    	[OriginHeaderId] [int] NULL,
                    	[DestinationHeaderId] [int] NULL,
                    	[Extent] [nvarchar](4000) NULL,
                    	[MinValidValue] [float] NULL,
                    	[MaxValidValue] [float] NULL,
                    	[Name] [nvarchar](100) NULL,
                    	[Description] [nvarchar](500) NULL,
                    	[CalculationMode] [nvarchar](50) NULL,
                    	[AccessibilityType] [nvarchar](20) NULL,
                    	[SpeedColumn] [nvarchar](30) NULL,
                    	[SelectedPTVehicleTypes] [nvarchar](150) NULL,
                    	[SelectedDRTServices] [nvarchar](150) NULL,
                    	[WorkingPeriodWeekDay] [nvarchar](10) NULL,
                    	[WorkingPeriodDepartureTime] [datetime] NOT NULL,
                    	[WorkingPeriodArrivalTime] [datetime] NOT NULL,
                    	[WorkingPeriodReturnDepartureTime] [datetime] NOT NULL,
                    	[WorkingPeriodReturnArrivalTime] [datetime] NOT NULL,
                    	[HasStopFrequency] [bit] NULL,
                    	[StopFrequencyPerHour] [int] NULL,
                    	[WalkSpeedWhenNotOnNetwork] [float] NULL,
                    	[WalkVarianceWhenNotOnNetwork] [float] NULL,
                    	[MaxODCrowFliesDistance] [int] NULL,
                    	[HasTimeCatchment] [bit] NULL,
                    	[TimeCatchment] [int] NULL,
                    	[HasDistanceCatchment] [bit] NULL,
                    	[DistanceCatchment] [int] NULL,
                    	[ReturnAccessibleResultOnly] [bit] NULL,
                    	[NormalizeRoads] [bit] NULL,
                    	[IsNumberOfDestinationPerOriginLimited] [bit] NULL,
                    	[MaxNumberOfDestinationPerOrigin] [int] NULL,
                    	[ApplyExtentToRoadNetwork] [bit] NULL,
                    	[ExtentBufferForRoadNetwork] [int] NULL,
                    	[MaxExternalConnectionDistance] [int] NULL,
                    	[MaxInternalConnectionDistance] [int] NULL,
                    	[InterchangePenalty] [int] NULL,
                    	[StopHoppingPenalty] [int] NULL,
                    	[HasStopClustering] [bit] NULL,
                    	[StopClusteringAccuracy] [int] NULL,
                    	[MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad] [int] NULL,
                    	[ApplyMaxNumberOfFirstStops] [bit] NULL,
                    	[MaxNumberOfFirstStops] [int] NULL,
                    	[ApplyMaxNumberOfInterchanges] [bit] NULL,
                    	[MaxNumberOfInterchanges] [int] NULL,
                    	[UseRoadNetworkForInternalInterchange] [bit] NULL,
                    	[Direction] [nvarchar](10) NULL,
                    	[CalculationType] [nvarchar](20) NULL,
                    	[IgnoreValue] [int] NULL,
                    	[ResultHeaderId1] [int] NOT NULL,
                    	[ResultHeaderId2] [int] NOT NULL,
                    	[IsODMatching] [bit] NOT NULL,
                    	[EnhancedOutput] [bit] NOT NULL,
                    	[ContainsHansenWeighting] [bit] NOT NULL,
                    	[CreatedOn] [datetime] NOT NULL,
                    	[Status] [int] NOT NULL,
                    	[MaximumWaitTime] [int] NULL,
                     CONSTRAINT [PK_dbo.ResultHeader] PRIMARY KEY CLUSTERED
                    (
                    	[ResultHeaderId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
            else
            {
                // Each column is checked and added separately. An older table lacking any mix of
                // ContainsHansenWeighting, Status and MaximumWaitTime gets exactly the missing
                // ones, and a later run finds them present and adds nothing. ColumnExists takes
                // the column name before the table name.
                if (!DatabaseService.ColumnExists(ConnectionString, "ContainsHansenWeighting", "dbo.ResultHeader"))
                {
                    // A NOT NULL column can only be added to a table that already has rows if it
                    // has a default. SQL Server fills each existing header with 0, so old rows
                    // read false; without DEFAULT 0 this ALTER would fail on a non-empty table.
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[ResultHeader] ADD [ContainsHansenWeighting] [bit] NOT NULL DEFAULT 0");
                }

                // Status is added the same way, with every existing header set to 0. Both the
                // CREATE and this ALTER make Status NOT NULL, so readers get a value from either
                // kind of table.
                if (!DatabaseService.ColumnExists(ConnectionString, "Status", "dbo.ResultHeader"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[ResultHeader] ADD [Status] [int] NOT NULL DEFAULT 0");
                }

                // MaximumWaitTime is nullable, so it needs no default. Existing headers read NULL,
                // which is distinct from a wait of 0.
                if (!DatabaseService.ColumnExists(ConnectionString, "MaximumWaitTime", "dbo.ResultHeader"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[ResultHeader] ADD [MaximumWaitTime] [int] NULL");
                }
            }
        }

        /// <summary>
        /// Creates the road network header; an older table gets the Status column.
        /// </summary>
        protected virtual void MigrateRoadNetworkTable()
        {
            // RoadNetwork rows are numbered by IDENTITY(1,1). Path and Extent are free text of up
            // to 500 and 4000 characters. CreatedOn and Status must be supplied on insert, since
            // the CREATE gives them no default.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.RoadNetwork"))
            {
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[RoadNetwork](
                    	[RoadNetworkId] [int] IDENTITY(1,1) NOT NULL,
                    	[Name] [nvarchar](100) NULL,
                    	[Description] [nvarchar](500) NULL,
                    	[Path] [nvarchar](500) NULL,
                    	[Extent] [nvarchar](4000) NULL,
                    	[CreatedOn] [datetime] NOT NULL,
                    	[Status] [int] NOT NULL,
                     CONSTRAINT [PK_dbo.RoadNetwork] PRIMARY KEY CLUSTERED
                    (
                    	[RoadNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
            else
            {
                // Status is the only column that can be added to an older RoadNetwork table. It is
                // NOT NULL DEFAULT 0 for the same reason as in ResultHeader, so networks that
                // existed before the column read status 0.
                if (!DatabaseService.ColumnExists(ConnectionString, "Status", "dbo.RoadNetwork"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[RoadNetwork] ADD [Status] [int] NOT NULL DEFAULT 0");
                }
            }
        }

        /// <summary>
        /// Holds the road links of a network, keyed by (RoadNetworkId, RoadFeatureId). LocationString,
        /// ShortRoadLinkId (the link id without its 'osgb' prefix) and HasRestriction (any restriction
        /// other than one-way, through fnHasTurnRestrictions) are computed.
        /// </summary>
        protected virtual void MigrateRoadNetworkFeatureTable()
        {
            // Features are keyed by (RoadNetworkId, RoadFeatureId) with no identity. Writers
            // supply feature ids that must be unique within one network but may repeat across
            // networks.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.RoadNetworkFeature"))
            {
                // SQL Server resolves dbo.fnHasTurnRestrictions when the computed column is
                // defined, so the function has to exist before this step runs or the CREATE fails.
                // HasRestriction is not persisted, so the function is called for each row read,
                // and the value follows whatever the function returns at that moment without any
                // update here. The Car2 to RevCar6 speeds have the same names as in RoadType but
                // are nullable here.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[RoadNetworkFeature](
                    	[RoadNetworkId] [int] NOT NULL,
                    	[RoadFeatureId] [int] NOT NULL,
                    	[RoadLinkId] [nvarchar](50) NULL,
                    	[USRN] [nvarchar](50) NULL,
                    	[Code] [int] NULL,
                    	[Name] [nvarchar](500) NULL,
                    	[Number] [nvarchar](100) NULL,
                    	[Nature] [int] NULL,
                    	[Direction] [int] NULL,
                    	[Type] [int] NULL,
                    	[AGradeSeparation] [int] NULL,
                    	[BGradeSeparation] [int] NULL,
                    	[Length] [float] NULL,
                    	[CarSpeed] [float] NULL,
                    	[ReverseCarSpeed] [float] NULL,
                    	[CycleSpeed] [float] NULL,
                    	[ReverseCycleSpeed] [float] NULL,
                    	[WalkSpeed] [float] NULL,
                    	[ReverseWalkSpeed] [float] NULL,
                    	[Car2] [float] NULL,
                    	[RevCar2] [float] NULL,
                    	[Car3] [float] NULL,
                    	[RevCar3] [float] NULL,
                    	[Car4] [float] NULL,
                    	[RevCar4] [float] NULL,
                    	[Car5] [float] NULL,
                    	[RevCar5] [float] NULL,
                    	[Car6] [float] NULL,
                    	[RevCar6] [float] NULL,
                    	[Location] [geometry] NULL,
                    	[LocationString]  AS ([Location].[ToString]()),
                    	[ShortRoadLinkId]  AS (replace([RoadLinkId],'osgb','')),
                    	[HasRestriction]  AS ([dbo].[fnHasTurnRestrictions]([RoadNetworkId],[RoadFeatureId],(3))),
                     CONSTRAINT [PK_dbo.RoadNetworkFeature] PRIMARY KEY CLUSTERED
                    (
                    	[RoadNetworkId] ASC,
                    	[RoadFeatureId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            else
            {
                // The three computed columns are added one by one. An older table that has
                // Location and RoadLinkId but none of them gets all three, in this order, at the
                // end of the table. Adding a non-persisted computed column changes only metadata,
                // so no existing row is rewritten.
                if (!DatabaseService.ColumnExists(ConnectionString, "LocationString", "dbo.RoadNetworkFeature"))
                {
                    // LocationString returns the geometry as well-known text, for example
                    // 'LINESTRING (0 0, 10 0)' for a straight two-point link, and NULL when
                    // Location is NULL.
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[RoadNetworkFeature] ADD [LocationString]  AS ([Location].[ToString]())");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "ShortRoadLinkId", "dbo.RoadNetworkFeature"))
                {
                    // replace removes every occurrence of 'osgb', not only a leading one. For
                    // example, 'osgb123' becomes '123', a value without the text comes back
                    // unchanged, and a NULL RoadLinkId gives NULL.
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[RoadNetworkFeature] ADD [ShortRoadLinkId]  AS (replace([RoadLinkId],'osgb',''))");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "HasRestriction", "dbo.RoadNetworkFeature"))
                {
                    // This is the same function call as in the CREATE. It needs
                    // dbo.fnHasTurnRestrictions to exist at this point, and it passes the literal
                    // 3 as the third argument for every row.
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[RoadNetworkFeature] ADD [HasRestriction]  AS ([dbo].[fnHasTurnRestrictions]([RoadNetworkId],[RoadFeatureId],(3)))");
                }
            }

            // Both RoadNetworkFeature indexes are requested on either branch. IX_RoadNetworkId
            // finds a whole network's features by id alone. RoadNetworkGlobalAreaCaches uses the
            // same index name, which SQL Server allows because index names only need to be unique
            // within one table.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_RoadNetworkId] ON [dbo].[RoadNetworkFeature]
                (
                	[RoadNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // The clustered key is ordered by the integer RoadFeatureId, so it can't find a link
            // by its text id. IX_RoadNetworkId_RoadLinkId serves that lookup inside one network,
            // matching the stored RoadLinkId rather than the shortened form.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_RoadNetworkId_RoadLinkId] ON [dbo].[RoadNetworkFeature]
                (
                	[RoadNetworkId] ASC,
                	[RoadLinkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the turn restrictions of a road link, keyed by (RoadNetworkId, RoadFeatureId,
        /// RoadFeatureRestrictionId).
        /// </summary>
        protected virtual void MigrateRoadNetworkFeatureRestrictionTable()
        {
            // RoadNetworkFeatureRestriction has no else branch. When the table exists, nothing in
            // it is altered, so a column added to this CREATE would reach new databases only.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.RoadNetworkFeatureRestriction"))
            {
                // The three-part key means restriction ids only have to be unique within one
                // feature. The first link is named by the integer RoadFeatureId. The second is
                // named by SecondLinkId, text of the same 50-character width as RoadLinkId in
                // RoadNetworkFeature.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[RoadNetworkFeatureRestriction](
                    	[RoadNetworkId] [int] NOT NULL,
                    	[RoadFeatureId] [int] NOT NULL,
                    	[RoadFeatureRestrictionId] [int] NOT NULL,
                    	[Instruction] [int] NULL,
                    	[EffectedHead] [int] NULL,
                    	[SecondLinkId] [nvarchar](50) NULL,
                    	[SecondLinkEffectedHead] [int] NULL,
                     CONSTRAINT [PK_dbo.RoadNetworkFeatureRestriction] PRIMARY KEY CLUSTERED
                    (
                    	[RoadNetworkId] ASC,
                    	[RoadFeatureId] ASC,
                    	[RoadFeatureRestrictionId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }

            // This index is requested whether or not the table was just created. It lets all
            // restrictions of one feature be found by network and feature id.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_RoadNetworkId_RoadFeatureId] ON [dbo].[RoadNetworkFeatureRestriction]
                (
                	[RoadNetworkId] ASC,
                	[RoadFeatureId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the speeds per road type of a road network and vehicle type.
        /// </summary>
        protected virtual void MigrateRoadNetworkGlobalAreaCachesTable()
        {
            // The cache table has a surrogate IDENTITY key. Nothing here stops two rows from
            // sharing the same RoadNetworkId, RoadTypeId and RoadNetworkVehicleTypeValue, so
            // writers that want one speed per combination must keep that themselves.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.RoadNetworkGlobalAreaCaches"))
            {
                // Speed and ReverseSpeed are NOT NULL floats for the two directions of travel, so
                // every row must carry both. The vehicle type is stored as a plain int in
                // RoadNetworkVehicleTypeValue.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[RoadNetworkGlobalAreaCaches](
                    	[Id] [int] IDENTITY(1,1) NOT NULL,
                    	[RoadNetworkId] [int] NOT NULL,
                    	[RoadTypeId] [int] NOT NULL,
                    	[Speed] [float] NOT NULL,
                    	[ReverseSpeed] [float] NOT NULL,
                    	[RoadNetworkVehicleTypeValue] [int] NOT NULL,
                     CONSTRAINT [PK_dbo.RoadNetworkGlobalAreaCaches] PRIMARY KEY CLUSTERED
                    (
                    	[Id] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }

            // The table gets two single-column indexes rather than one composite. A query on
            // RoadNetworkId alone or on RoadTypeId alone can seek, and a query on both seeks one
            // index and filters on the other column.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_RoadNetworkId] ON [dbo].[RoadNetworkGlobalAreaCaches]
                (
                	[RoadNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_RoadTypeId] ON [dbo].[RoadNetworkGlobalAreaCaches]
                (
                	[RoadTypeId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the road types with their speeds per mode; the Seed fills its rows.
        /// </summary>
        protected virtual void MigrateRoadTypeTable()
        {
            // RoadType is only created here, never altered or indexed. All sixteen speed columns
            // are NOT NULL, so a row needs every forward and reverse speed: car, walk, cycle, and
            // Car2 to Car6.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.RoadType"))
            {
                // Code is a NOT NULL int, but no constraint here makes it unique; the Id identity
                // is the only key.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[RoadType](
                    	[Id] [int] IDENTITY(1,1) NOT NULL,
                    	[Code] [int] NOT NULL,
                    	[Name] [nvarchar](500) NULL,
                    	[CarSpeed] [float] NOT NULL,
                    	[ReverseCarSpeed] [float] NOT NULL,
                    	[WalkSpeed] [float] NOT NULL,
                    	[ReverseWalkSpeed] [float] NOT NULL,
                    	[CycleSpeed] [float] NOT NULL,
                    	[ReverseCycleSpeed] [float] NOT NULL,
                    	[Car2] [float] NOT NULL,
                    	[RevCar2] [float] NOT NULL,
                    	[Car3] [float] NOT NULL,
                    	[RevCar3] [float] NOT NULL,
                    	[Car4] [float] NOT NULL,
                    	[RevCar4] [float] NOT NULL,
                    	[Car5] [float] NOT NULL,
                    	[RevCar5] [float] NOT NULL,
                    	[Car6] [float] NOT NULL,
                    	[RevCar6] [float] NOT NULL,
                     CONSTRAINT [PK_dbo.RoadType] PRIMARY KEY CLUSTERED
                    (
                    	[Id] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
        }

        /// <summary>
        /// Holds the one-letter route directions of a network.
        /// </summary>
        protected virtual void MigrateRouteDirectionTable()
        {
            // RouteDirection is keyed by PTNetworkId first, like the other network tables below.
            // Each network numbers its own directions, and the same RouteDirectionId can appear in
            // different networks.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.RouteDirection"))
            {
                // Name is nvarchar(1), so a direction name holds a single character. A
                // two-character value such as 'AB' makes the insert fail under SQL Server's
                // default settings.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[RouteDirection](
                    	[PTNetworkId] [int] NOT NULL,
                    	[RouteDirectionId] [int] NOT NULL,
                    	[Name] [nvarchar](1) NULL,
                     CONSTRAINT [PK_dbo.RouteDirection] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[RouteDirectionId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }

            // IX_PTNetworkId lists a network's directions by network id alone. With no else branch
            // before it, an existing table receives only this index request.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[RouteDirection]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the routes of a network; a route points at its service and direction.
        /// </summary>
        protected virtual void MigrateRouteHeaderTable()
        {
            // RouteHeader refers to Service and RouteDirection through the nullable ServiceId and
            // RouteDirectionId columns. No foreign key is declared in this statement, so the
            // database does not check that the referenced rows exist.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.RouteHeader"))
            {
                // Suspend is a NOT NULL bit with no default, so each insert sets it. Code is
                // limited to six characters. Description is nvarchar(max), which is what allows
                // TEXTIMAGE_ON at the end of the CREATE.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[RouteHeader](
                    	[PTNetworkId] [int] NOT NULL,
                    	[RouteHeaderId] [int] NOT NULL,
                    	[ServiceId] [int] NULL,
                    	[RouteDirectionId] [int] NULL,
                    	[Code] [nvarchar](6) NULL,
                    	[NumberOfStops] [int] NULL,
                    	[Description] [nvarchar](max) NULL,
                    	[Suspend] [bit] NOT NULL,
                     CONSTRAINT [PK_dbo.RouteHeader] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[RouteHeaderId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }

            // This index leads with PTNetworkId and then RouteDirectionId, so the routes of one
            // network in one direction are found together. The next index covers the network
            // alone.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_RouteDirectionId] ON [dbo].[RouteHeader]
                (
                	[PTNetworkId] ASC,
                	[RouteDirectionId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // Each statement is a separate call, so an exception from one of them stops the method
            // before the following ones run.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[RouteHeader]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the stops of each route in sequence.
        /// </summary>
        protected virtual void MigrateRouteStopTable()
        {
            // RouteStop gives each stop on a route a row with its StopSequence position. The key
            // is (PTNetworkId, RouteStopId), so RouteStopId is unique per network, not per route.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.RouteStop"))
            {
                // RouteHeaderId, StopId and StopSequence are nullable and carry no constraint, so
                // nothing here stops two rows of one route from sharing a sequence number.
                // Ordering by StopSequence puts such ties in no fixed order.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[RouteStop](
                    	[PTNetworkId] [int] NOT NULL,
                    	[RouteStopId] [int] NOT NULL,
                    	[RouteHeaderId] [int] NULL,
                    	[StopId] [int] NULL,
                    	[StopSequence] [int] NULL,
                     CONSTRAINT [PK_dbo.RouteStop] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[RouteStopId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }

            // (PTNetworkId, StopId) finds every route stop at a given stop, for example all routes
            // calling at stop 42 in network 1.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_StopId] ON [dbo].[RouteStop]
                (
                	[PTNetworkId] ASC,
                	[StopId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // (PTNetworkId, RouteHeaderId) finds the stops of one route. StopSequence is not part
            // of this index, so ordering them by sequence still needs a sort after the seek.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_RouteHeaderId] ON [dbo].[RouteStop]
                (
                	[PTNetworkId] ASC,
                	[RouteHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // The single-column network index is requested here as well, as on Stop, Service and
            // the other network tables, so whole-network reads can seek.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[RouteStop]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the cost and shape between two stops of a route.
        /// </summary>
        protected virtual void MigrateRouteStopDistancesTable()
        {
            // RouteStopDistances uses an identity key. Each segment gets a server-assigned id, and
            // the key does not reject a repeated pair of origin and destination route stops.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.RouteStopDistances"))
            {
                // OriginRouteStopId and DestinationRouteStopId are NOT NULL ints that name the two
                // ends of the segment. Cost must be given on insert, while Shape may be NULL. The
                // geometry column is what makes TEXTIMAGE_ON valid here.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[RouteStopDistances](
                    	[RouteStopDistanceId] [int] IDENTITY(1,1) NOT NULL,
                    	[OriginRouteStopId] [int] NOT NULL,
                    	[DestinationRouteStopId] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[RouteHeaderId] [int] NOT NULL,
                    	[Cost] [float] NOT NULL,
                    	[Shape] [geometry] NULL,
                     CONSTRAINT [PK_dbo.RouteStopDistances] PRIMARY KEY CLUSTERED
                    (
                    	[RouteStopDistanceId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }

            // Segments are looked up per route through (PTNetworkId, RouteHeaderId). No index in
            // this step covers the origin or destination route stop alone.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId_RouteHeaderId] ON [dbo].[RouteStopDistances]
                (
                	[PTNetworkId] ASC,
                	[RouteHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the services of a network; an older table gets the accessibility and equipment
        /// columns.
        /// </summary>
        protected virtual void MigrateServiceTable()
        {
            // Service has the longest upgrade list. The CREATE defines the full column set, and
            // the else branch has fourteen separate checks, one for each column an older table may
            // lack.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.Service"))
            {
                // The key is (PTNetworkId, ServiceId). VehicleType and Suspend are NOT NULL with
                // no default, and the else branch never adds them. ImportedDate is NOT NULL too,
                // so every insert into a fresh table must supply it.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[Service](
                    	[PTNetworkId] [int] NOT NULL,
                    	[ServiceId] [int] NOT NULL,
                    	[HeadSign] [nvarchar](40) NULL,
                    	[NameOnVehicle] [nvarchar](100) NULL,
                    	[NumberOnVehicle] [nvarchar](100) NULL,
                    	[Route] [nvarchar](100) NULL,
                    	[ImportedDate] [datetime] NOT NULL,
                    	[LastUpdatedDate] [datetime] NULL,
                    	[ServiceAssistanceServiceId] [int] NULL,
                    	[ServiceServiceFacilitySetId] [int] NULL,
                    	[Description] [nvarchar](max) NULL,
                    	[VehicleTypeCode] [nvarchar](max) NULL,
                    	[WheelchairAccessible] [nvarchar](max) NULL,
                    	[AccessVehicleEquipmentId] [int] NULL,
                    	[VehiclePassengerInfoEquipmentId] [int] NULL,
                    	[WheelchairVehicleEquipmentId] [int] NULL,
                    	[Number] [nvarchar](40) NULL,
                    	[OperatorId] [nvarchar](4) NULL,
                    	[OperatorLegalName] [nvarchar](500) NULL,
                    	[Notes] [nvarchar](500) NULL,
                    	[VehicleType] [int] NOT NULL,
                    	[Suspend] [bit] NOT NULL,
                     CONSTRAINT [PK_dbo.Service] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[ServiceId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            else
            {
                // The checks follow the order of the CREATE list. A table missing all fourteen
                // columns ends up with them in that same relative order after its existing
                // columns. Widths match the CREATE, for example 40 characters for HeadSign, so
                // both paths accept the same values.
                if (!DatabaseService.ColumnExists(ConnectionString, "HeadSign", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [HeadSign] [nvarchar](40) NULL");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "NameOnVehicle", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [NameOnVehicle] [nvarchar](100) NULL");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "NumberOnVehicle", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [NumberOnVehicle] [nvarchar](100) NULL");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "Route", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [Route] [nvarchar](100) NULL");
                }

                // ImportedDate is NOT NULL, so it needs a default to be added to a table with
                // rows. GETDATE() stamps every existing service with the server's local time at
                // the moment the ALTER runs.
                if (!DatabaseService.ColumnExists(ConnectionString, "ImportedDate", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [ImportedDate] [datetime] NOT NULL DEFAULT GETDATE()");
                }

                // LastUpdatedDate stays nullable with no default, so upgraded rows read NULL until
                // something writes it.
                if (!DatabaseService.ColumnExists(ConnectionString, "LastUpdatedDate", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [LastUpdatedDate] [datetime] NULL");
                }

                // INT here is the same type as [int] in the CREATE. The names match the first key
                // columns of ServiceAssistanceService and ServiceServiceFacilitySet. No foreign
                // key is added, so the values are not checked against those tables.
                if (!DatabaseService.ColumnExists(ConnectionString, "ServiceAssistanceServiceId", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [ServiceAssistanceServiceId] INT NULL");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "ServiceServiceFacilitySetId", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [ServiceServiceFacilitySetId] INT NULL");
                }

                // Description, VehicleTypeCode and WheelchairAccessible are nvarchar(max), so
                // their only length limit is the type's own. Existing rows read NULL in all three.
                if (!DatabaseService.ColumnExists(ConnectionString, "Description", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [Description] [nvarchar](max) NULL");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "VehicleTypeCode", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [VehicleTypeCode] [nvarchar](max) NULL");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "WheelchairAccessible", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [WheelchairAccessible] [nvarchar](max) NULL");
                }

                // The three equipment ids are nullable INTs, so existing services read NULL.
                // Nothing in this step relates them to another table.
                if (!DatabaseService.ColumnExists(ConnectionString, "AccessVehicleEquipmentId", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [AccessVehicleEquipmentId] INT NULL");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "VehiclePassengerInfoEquipmentId", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [VehiclePassengerInfoEquipmentId] INT NULL");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "WheelchairVehicleEquipmentId", "dbo.Service"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Service] ADD [WheelchairVehicleEquipmentId] INT NULL");
                }
            }

            // The network index is requested on both branches, after all the column checks.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[Service]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the assistance services of a network, keyed by (ServiceAssistanceServiceId,
        /// PTNetworkId) like the trip header one.
        /// </summary>
        protected virtual void MigrateServiceAssistanceServiceTable()
        {
            // ServiceAssistanceService has no else branch, so its columns are fixed when the table
            // is created. Its key puts ServiceAssistanceServiceId before PTNetworkId, so the
            // clustered order groups rows by assistance id rather than by network.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.ServiceAssistanceService"))
            {
                // Every descriptive column, including the day columns, StartTime, EndTime and
                // DayOffset, is nvarchar(max). Times are therefore stored as text with no format
                // checked by the database. ServiceId is NOT NULL, so each row must name a service.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[ServiceAssistanceService](
                    	[ServiceAssistanceServiceId] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[ServiceId] [int] NOT NULL,
                    	[AssistanceServiceType] [nvarchar](max) NULL,
                    	[AssistanceAvailability] [nvarchar](max) NULL,
                    	[AccessibilityTrainedStaff] [nvarchar](max) NULL,
                    	[Name] [nvarchar](max) NULL,
                    	[Staffing] [nvarchar](max) NULL,
                    	[AccessibilityTools] [nvarchar](max) NULL,
                    	[Languages] [nvarchar](max) NULL,
                    	[EmergencyServices] [nvarchar](max) NULL,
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
                     CONSTRAINT [PK_dbo.ServiceAssistanceService] PRIMARY KEY CLUSTERED
                    (
                    	[ServiceAssistanceServiceId] ASC,
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }

            // PTNetworkId is second in the clustered key, so finding all rows of one network can't
            // seek that key. IX_PTNetworkId gives that lookup its own index.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[ServiceAssistanceService]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the facility sets of a network's services, keyed by (ServiceServiceFacilitySetId,
        /// PTNetworkId).
        /// </summary>
        protected virtual void MigrateServiceServiceFacilitySetTable()
        {
            // The facility-set table follows the same pattern: it is created once with no upgrade
            // branch, keyed by (ServiceServiceFacilitySetId, PTNetworkId), and holds eight list
            // columns as nvarchar(max) text.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.ServiceServiceFacilitySet"))
            {
                // ServiceId is NOT NULL, so each set must name a service. All eight list columns
                // accept NULL.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[ServiceServiceFacilitySet](
                    	[ServiceServiceFacilitySetId] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[ServiceId] [int] NOT NULL,
                    	[CateringFacilityList] [nvarchar](max) NULL,
                    	[FareClasses] [nvarchar](max) NULL,
                    	[NuisanceFacilityList] [nvarchar](max) NULL,
                    	[PassengerCommsFacilityList] [nvarchar](max) NULL,
                    	[SanitaryFacilityList] [nvarchar](max) NULL,
                    	[AccommodationFacilityList] [nvarchar](max) NULL,
                    	[LuggageCarriageFacilityList] [nvarchar](max) NULL,
                    	[ReservationFacilityList] [nvarchar](max) NULL,
                     CONSTRAINT [PK_dbo.ServiceServiceFacilitySet] PRIMARY KEY CLUSTERED
                    (
                    	[ServiceServiceFacilitySetId] ASC,
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }

            // As in ServiceAssistanceService, PTNetworkId is the second key column. This index is
            // what lets all of a network's facility sets be found by network id.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[ServiceServiceFacilitySet]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Counts how often a calculation used each trip; the TripHeader_ columns point at the trip
        /// header.
        /// </summary>
        protected virtual void MigrateServiceUsagesTable()
        {
            // ServiceUsages rows get an identity id. ResultHeaderId and TripHeaderId are NOT NULL,
            // but the TripHeader_PTNetworkId and TripHeader_TripHeaderId pair is nullable, so a
            // row can carry a TripHeaderId while that pair is empty.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.ServiceUsages"))
            {
                // Frequency is a NOT NULL count per row. Nothing here makes (ResultHeaderId,
                // TripHeaderId) unique, so the same trip can appear in several rows of one
                // calculation, and a total needs a SUM.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[ServiceUsages](
                    	[ServiceUsageId] [int] IDENTITY(1,1) NOT NULL,
                    	[ResultHeaderId] [int] NOT NULL,
                    	[TripHeaderId] [int] NOT NULL,
                    	[Frequency] [int] NOT NULL,
                    	[TripHeader_PTNetworkId] [int] NULL,
                    	[TripHeader_TripHeaderId] [int] NULL,
                     CONSTRAINT [PK_dbo.ServiceUsages] PRIMARY KEY CLUSTERED
                    (
                    	[ServiceUsageId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }

            // This index covers the nullable TripHeader_ pair, not TripHeaderId. Rows where the
            // pair is NULL sort together at the start of the index, because SQL Server places
            // NULLs first in ascending order.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_TripHeader_PTNetworkId_TripHeader_TripHeaderId] ON [dbo].[ServiceUsages]
                (
                	[TripHeader_PTNetworkId] ASC,
                	[TripHeader_TripHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // IX_ResultHeaderId reads all usages of one calculation without a scan. Result has an
            // index of the same name, which is allowed because index names are per table.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_ResultHeaderId] ON [dbo].[ServiceUsages]
                (
                	[ResultHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the stops of a network; XCoord, YCoord and LocationString are computed from Location.
        /// </summary>
        protected virtual void MigrateStopTable()
        {
            // Stop is keyed by (PTNetworkId, StopId), so stop ids can repeat across networks.
            // Suspend is NOT NULL with no default, and Name and Town are capped at 48 and 24
            // characters.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.Stop"))
            {
                // For a point at (530000, 180000), XCoord reads 530000 and YCoord reads 180000.
                // When Location is NULL, all three computed columns read NULL.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[Stop](
                    	[PTNetworkId] [int] NOT NULL,
                    	[StopId] [int] NOT NULL,
                    	[Code] [nvarchar](30) NULL,
                    	[Name] [nvarchar](48) NULL,
                    	[Town] [nvarchar](24) NULL,
                    	[Suspend] [bit] NOT NULL,
                    	[Location] [geometry] NULL,
                    	[XCoord]  AS ([location].[STX]),
                    	[YCoord]  AS ([location].[STY]),
                    	[LocationString]  AS ([Location].[ToString]()),
                     CONSTRAINT [PK_dbo.Stop] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[StopId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            else
            {
                // Older Stop tables get LocationString, XCoord and YCoord independently. As
                // non-persisted computed columns, they need no data change, but each ALTER refers
                // to Location, so that column must already exist.
                if (!DatabaseService.ColumnExists(ConnectionString, "LocationString", "dbo.Stop"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Stop] ADD [LocationString]  AS ([Location].[ToString]())");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "XCoord", "dbo.Stop"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Stop] ADD [XCoord]  AS ([location].[STX])");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "YCoord", "dbo.Stop"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        @"SET QUOTED_IDENTIFIER ON ALTER TABLE [dbo].[Stop] ADD [YCoord]  AS ([location].[STY])");
                }
            }

            // No index in this method covers XCoord or YCoord, so filtering on them computes STX
            // and STY for every row read.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[Stop]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Holds the accessibility of stops per network, keyed by (Id, PTNetworkId).
        /// </summary>
        protected virtual void MigrateStopAccessibilityTable()
        {
            // StopAccessibility has no upgrade branch. Its key (Id, PTNetworkId) puts the row id
            // before the network, so the clustered order groups rows by Id. No constraint here
            // ties Id to StopId in Stop.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.StopAccessibility"))
            {
                // All twenty-two descriptive columns are nullable nvarchar(max), so only Id and
                // PTNetworkId are required on insert. InfoUrl and the time columns are stored as
                // text the database does not check.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[StopAccessibility](
                    	[Id] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[MobilityImpairedAccess] [nvarchar](max) NULL,
                    	[ServicesAtStopAreNormallyAccessible] [nvarchar](max) NULL,
                    	[Note] [nvarchar](max) NULL,
                    	[WheelchairAccess] [nvarchar](max) NULL,
                    	[StepFreeAccess] [nvarchar](max) NULL,
                    	[EscalatorFreeAccess] [nvarchar](max) NULL,
                    	[LiftFreeAccess] [nvarchar](max) NULL,
                    	[AudibleSignalsAvailable] [nvarchar](max) NULL,
                    	[VisualSignsAvailable] [nvarchar](max) NULL,
                    	[AssistanceAvailability] [nvarchar](max) NULL,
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
                    	[OperatorRef] [nvarchar](max) NULL,
                    	[InfoUrl] [nvarchar](max) NULL,
                     CONSTRAINT [PK_dbo.StopAccessibility] PRIMARY KEY CLUSTERED
                    (
                    	[Id] ASC,
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }

            // This last index request runs whether or not the table was just created, like every
            // index statement in these steps.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[StopAccessibility]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }
    }
}
