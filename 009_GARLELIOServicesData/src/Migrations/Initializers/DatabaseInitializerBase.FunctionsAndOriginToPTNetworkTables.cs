/*
 * Brings a SQL Server database up to the schema the analysis code expects, using a set of
 * overridable migration steps on the initializer. Each step first checks the current schema
 * through DatabaseService (whether a table, column or function exists) against ConnectionString.
 * It then sends one T-SQL batch per change through the transactional executor in
 * _dbQueryExecutorService. Tables are created only when missing, while Origin also gets any
 * missing columns added one at a time. Functions are always redefined with ALTER or CREATE, and
 * they build on each other: fnFindStops reads trips through fnFindTripHeaders and splits its
 * vehicle type list with fnSplit.
 */
using System;
using Core.Contract.Data;
using System.Data.Entity;
using GARLELIO.Services.Data.ContextBase;

namespace GARLELIO.Services.Data.Migrations.Initializers
{
    internal partial class DatabaseInitializerBase : IDatabaseInitializer<TRACCDbContext>
    {
        /// <summary>
        /// Each call re-issues every function body, and the existence check chooses ALTER or
        /// CREATE, so running it again replaces the definitions in place. fnHasTurnRestrictions
        /// returns 1 when the feature has any restriction row whose Instruction differs from the
        /// given one, and 0 otherwise. fnSplit numbers its pieces from 0: 'a,b' with ',' gives
        /// (0,'a') and (1,'b'), and NULL text gives no rows. fnGetEnvelope reads Extent well-known
        /// text only from the table named by the parameter, takes corners 1 and 3 of each envelope,
        /// and returns their overall min and max; an unmatched name gives one row of NULLs.
        /// </summary>
        protected virtual void MigrateFunctions()
        {
            // This drop is the only table change in this method; the rest only defines functions.
            // fnFindTripHeaders keeps trips whose flag for the named weekday is '1', and a name
            // matching none of the seven keeps every trip. It then removes trips whose trip, route
            // or service is suspended. fnFindStops scans windows of 100 from DepartureTime while
            // it stays below ArrivalTime, matching times t to t+99, so 700 to 900 scans 700 and
            // 800. ByCombinedStops counts trip times per stop, ByService adds one row per stop and
            // service, and any other type adds nothing. Suspended stops are removed last.
            if (DatabaseService.ColumnExists(ConnectionString, "HasRestriction", "dbo.RoadNetworkFeature"))
            {
                //UnUsed column Should not exists
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"ALTER TABLE dbo.RoadNetworkFeature DROP Column HasRestriction");
            }

            // fnHasTurnRestrictions
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, (DatabaseService.FunctionExists(ConnectionString, "fnHasTurnRestrictions") ? "ALTER" : "CREATE") + $@" FUNCTION [dbo].[fnHasTurnRestrictions]
                (
                    @RoadNetworkId		int,
                	@RoadFeatureId		int,
                	@Instruction		int
                )
                RETURNS tinyint 
                AS
                BEGIN	
                	IF NOT EXISTS(	SELECT * FROM [RoadNetworkFeatureRestriction]   WHERE (RoadNetworkId = @RoadNetworkId AND RoadFeatureId = @RoadFeatureId AND Instruction <> @Instruction) )
                	BEGIN
                		RETURN 0
                	END
                	RETURN 1    
                END");

            // fnFindTripHeaders
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, (DatabaseService.FunctionExists(ConnectionString, "fnFindTripHeaders") ? "ALTER" : "CREATE") + $@" FUNCTION [dbo].[fnFindTripHeaders](
			@PTNetworkId	INT, 			
			@WeekDay varchar(20)) 
            RETURNS
            @table TABLE
            (
                [TripHeaderId] INT, 
            	[RouteHeaderId] INT	
            )
            AS 
            BEGIN				
            	INSERT INTO @table
            		SELECT [TripHeaderId], [RouteHeaderId]  FROM [TripHeader] WHERE PTNetworkId=@PTNetworkId AND			
            			(@WeekDay != 'Monday'		OR  [Monday]    = '1') AND
            			(@WeekDay != 'Tuesday'		OR	[Tuesday]   = '1') AND
            			(@WeekDay != 'Wednesday'	OR	[Wednesday] = '1') AND
            			(@WeekDay != 'Thursday'		OR	[Thursday]  = '1') AND
            			(@WeekDay != 'Friday'		OR	[Friday]    = '1') AND
            			(@WeekDay != 'Saturday'		OR	[Saturday]  = '1') AND
            			(@WeekDay != 'Sunday'		OR	[Sunday]    = '1')
            
            	DELETE From @table WHERE [TripHeaderId] In
            			(SELECT TripHeader.TripHeaderId FROM 
            					[TripHeader] INNER JOIN 
            					[RouteHeader] ON [TripHeader].PTNetworkId =  [RouteHeader].PTNetworkId AND [TripHeader].RouteHeaderId = [RouteHeader].RouteHeaderId INNER JOIN
            					[Service]	  ON [RouteHeader].PTNetworkId = [Service].PTNetworkId     AND [RouteHeader].ServiceId =    [Service].ServiceId
            		     WHERE  [Service].PTNetworkId = @PTNetworkId AND ([Service].Suspend = 1 OR [RouteHeader].Suspend = 1 OR [TripHeader].Suspend = 1))
                RETURN
            END");

            // fnFindStops
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, (DatabaseService.FunctionExists(ConnectionString, "fnFindStops") ? "ALTER" : "CREATE") + $@" FUNCTION [dbo].[fnFindStops](
			@PTNetworkId	INT, 			
			@DepartureTime INT, 
			@ArrivalTime INT, 
			@WeekDay varchar(20),
			@VehicleTypes varchar(500),			
			@FrequencyType varchar(20),			
			@Delimiter varchar(1)) 
            RETURNS
            @table TABLE
            (
                StopId INT, 
            	CNT INT,
            	DepartureTime INT
            )
            AS 
            BEGIN				
            	DECLARE @VehicleTypesTable TABLE (VehicleTypeId INT, Primary KEY(VehicleTypeId))
            	INSERT INTO @VehicleTypesTable SELECT SplitText FROM dbo.fnSplit(@VehicleTypes   ,@Delimiter)
            	
            	DECLARE @TripHeadersTable  TABLE(TripHeaderId INT, RouteHeaderId INT,  Primary KEY(TripHeaderId))	
            	INSERT INTO @TripHeadersTable 
            		SELECT [TripHeaderId], [RouteHeaderId]  FROM dbo.fnFindTripHeaders(@PTNetworkId, @WeekDay)			
            	
            	DECLARE @RouteHeader  TABLE(RouteHeaderId INT, ServiceId INT,  Primary KEY(RouteHeaderId))	
            	INSERT INTO @RouteHeader SELECT RouteHeaderId, ServiceId FROM RouteHeader WHERE PTNetworkId = @PTNetworkId	         
            
            	DECLARE @TripTimeStopIdAndTripHeaderId  TABLE(StopId INT, TripHeaderId INT)	--TripTimeStopIdAndTripHeaderId
            
                WHILE @DepartureTime < @ArrivalTime 
            	BEGIN					
            		IF (@FrequencyType = 'ByCombinedStops') 
            		BEGIN		
            			INSERT INTO @table
            				SELECT StopId, COUNT(TripTimeId), @DepartureTime FROM TripTime  		
            					WHERE PTNetworkId = @PTNetworkId 
            							AND ArrivalTime   <= @DepartureTime + 99 AND ArrivalTime   >= @DepartureTime  AND 
            								DepartureTime <= @DepartureTime + 99 AND DepartureTime >= @DepartureTime  
            							AND VehicleType  IN(SELECT  VehicleTypeId FROM  @VehicleTypesTable)
            							AND TripHeaderId IN(SELECT  TripHeaderId  FROM  @TripHeadersTable)				
            				GROUP BY StopId										
            		END
            		ELSE IF (@FrequencyType = 'ByService')  
            		BEGIN			
            			INSERT INTO @TripTimeStopIdAndTripHeaderId 
            				SELECT StopId, TripHeaderId FROM TripTime WHERE PTNetworkId   =  @PTNetworkId 
            							AND ArrivalTime   <= @DepartureTime + 99 AND  ArrivalTime   >= @DepartureTime   
            							AND	DepartureTime <= @DepartureTime + 99 AND  DepartureTime >= @DepartureTime  
            							AND VehicleType   IN(SELECT  VehicleTypeId FROM  @VehicleTypesTable)
            							AND TripHeaderId  IN(SELECT  TripHeaderId  FROM  @TripHeadersTable)							
            			INSERT INTO @table
            				SELECT TripTimeStopIdAndTripHeaderId.StopId , COUNT(RouteHeader.ServiceId), @DepartureTime
            					FROM @TripTimeStopIdAndTripHeaderId AS TripTimeStopIdAndTripHeaderId INNER JOIN
            							@TripHeadersTable as  TripHeadersTable ON TripTimeStopIdAndTripHeaderId.TripHeaderId = TripHeadersTable.TripHeaderId INNER JOIN
            							@RouteHeader AS RouteHeader ON TripHeadersTable.RouteHeaderId = RouteHeader.RouteHeaderId
            				GROUP BY TripTimeStopIdAndTripHeaderId.StopId, RouteHeader.ServiceId
            			DELETE FROM @TripTimeStopIdAndTripHeaderId			
            		END	
            		SET @DepartureTime = @DepartureTime + 100			
            	END
            	DELETE From @table WHERE [StopId] In (SELECT [StopId] FROM [Stop] WHERE  [PTNetworkId] = @PTNetworkId AND [Suspend] = 1)	 		 
                RETURN
            END");

            // fnSplit
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, (DatabaseService.FunctionExists(ConnectionString, "fnSplit") ? "ALTER" : "CREATE") + $@" FUNCTION [dbo].[fnSplit](@text  nvarchar(Max), @Delimiter nchar(1)) 
                RETURNS
                @table TABLE
                (
                    [Index] int Identity(0,1),
                    [SplitText] nvarchar(Max)
                )
                AS 
                BEGIN
                    declare @current varchar(Max)
                    declare @endIndex int
                    declare @textlength int
                    declare @startIndex int
                 
                    set @startIndex = 1 
                    if(@text is not null)
                    begin
                        set @textlength = datalength(@text)
                 
                        while(1 = 1)
                        begin
                            set @endIndex = charindex(@Delimiter, @text, @startIndex)
                 
                            if(@endIndex != 0)
                            begin
                                set @current = substring(@text,@startIndex, @endIndex - @startIndex)
                                Insert Into @table ([SplitText]) values(@current)
                                set @startIndex = @endIndex + 1   
                            end
                            else
                            begin
                                set @current = substring(@text, @startIndex, datalength(@text)-@startIndex+1)
                                Insert Into @table ([SplitText]) values(@current)
                                break
                            end
                        end 
                    end 
                    return
                END");

            // fnGetEnvelope           

            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, (DatabaseService.FunctionExists(ConnectionString, "fnGetEnvelope") ? "ALTER" : "CREATE") + $@" FUNCTION [dbo].[fnGetEnvelope](@ParentTableName nvarchar(100))
                RETURNS
                @table TABLE
                (
                	[MinX] float, 
                	[MinY] float, 
                	[MaxX] float, 
                	[MaxY] float
                    
                )
                AS 
                BEGIN
                
                	WITH envelope_viewy as 
                	  (
                		SELECT  geometry::STGeomFromText(Extent,0).MakeValid().STEnvelope() as envelope from 
                		(
                			SELECT  Extent FROM RoadNetwork			WHERE   @ParentTableName = 'RoadNetwork'				UNION
                			SELECT  Extent FROM OriginHeader		WHERE   @ParentTableName = 'OriginHeader'				UNION
                			SELECT  Extent FROM DestinationHeader	WHERE   @ParentTableName = 'DestinationHeader'			UNION
                			SELECT  Extent FROM PTNetwork			WHERE   @ParentTableName = 'PTNetwork'					UNION
                			SELECT  Extent FROM ResultHeader		WHERE   @ParentTableName = 'ResultHeader'				UNION
                			SELECT  Extent FROM CensusHeaders		WHERE   @ParentTableName = 'CensusHeaders'		
                				
                			
                		) as a
                	  ),
                	  corner_viewy as 
                	  (
                		SELECT envelope.STPointN(1) as point FROM envelope_viewy  union all 
                		SELECT envelope.STPointN(3) FROM envelope_viewy
                	  )	  
                	  Insert Into @table(MinX, MinY, MaxX, MaxY)
                			SELECT min(point.STX) , min(point.STY) , max(point.STX) , max(point.STY) FROM corner_viewy			
                
                    return
                END");
        }

        /// <summary>
        /// Creates the table that holds one JourneyType and JourneyTime row per journey part, keyed
        /// by its own identity. Rows carry a ResultHeaderId and ResultId pair with no foreign key,
        /// so the database does not tie them to existing results. The nonclustered index that
        /// follows covers lookups by ResultHeaderId alone or by both ids.
        /// </summary>
        protected virtual void MigrateJourneyBreakDownsTable()
        {
            // Only creation is guarded. An existing table keeps its columns as they are, so a
            // changed column list below does not reach databases that already have the table.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.JourneyBreakDowns"))
            {
                // JourneyBreakDownId is IDENTITY(1,1), so inserts leave it out. ResultHeaderId,
                // ResultId, JourneyType and JourneyTime are NOT NULL with no defaults, so every
                // insert must supply them.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    //language=transactSql
                    @"CREATE TABLE [dbo].[JourneyBreakDowns](
                    	[JourneyBreakDownId] [int] IDENTITY(1,1) NOT NULL,
                    	[ResultHeaderId] [int] NOT NULL,
                    	[ResultId] [int] NOT NULL,
                    	[JourneyType] [int] NOT NULL,
                    	[JourneyTime] [float] NOT NULL,
                     CONSTRAINT [PK_dbo.JourneyBreakDowns] PRIMARY KEY CLUSTERED 
                    (
                    	[JourneyBreakDownId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }

            // IX_ResultHeaderId_ResultId
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                //language=transactSql
                @"CREATE NONCLUSTERED INDEX [IX_ResultHeaderId_ResultId] ON [dbo].[JourneyBreakDowns]
                (
                	[ResultHeaderId] ASC,
                	[ResultId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Creates the header that groups origin points. Origin rows and PTALResultHeaders refer to
        /// it through OriginHeaderId, with no foreign keys declared.
        /// </summary>
        protected virtual void MigrateOriginHeaderTable()
        {
            // An existing OriginHeader table is left untouched, without the column-by-column
            // checks that Origin gets.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.OriginHeader"))
            {
                // Extent is text of up to 4000 characters, which fnGetEnvelope parses as
                // well-known text; a value that does not parse makes that function fail when
                // called with 'OriginHeader'. CreatedOn has no default and must be set on insert.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[OriginHeader](
                    	[OriginHeaderId] [int] IDENTITY(1,1) NOT NULL,
                    	[Name] [nvarchar](100) NULL,
                    	[Description] [nvarchar](500) NULL,
                    	[Source] [nvarchar](50) NULL,
                    	[Extent] [nvarchar](4000) NULL,
                    	[CreatedOn] [datetime] NOT NULL,
                     CONSTRAINT [PK_dbo.OriginHeader] PRIMARY KEY CLUSTERED 
                    (
                    	[OriginHeaderId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
        }

        /// <summary>
        /// Unlike the other table steps, this one also upgrades an existing table. Any derived or
        /// added column that is absent gets added, so an existing table ends with the same columns
        /// as a newly created one. The OriginHeaderId index is then requested in either case.
        /// </summary>
        protected virtual void MigrateOriginTable()
        {
            if (!DatabaseService.TableExists(ConnectionString, "dbo.Origin"))
            {
                // The key is the pair (OriginHeaderId, OriginId), so OriginId only has to be
                // unique within one header. XCoord, YCoord and LocationString are computed from
                // Location rather than stored, so writes set only Location. A NULL Location gives
                // NULL in all three computed columns.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[Origin](
                    	[OriginHeaderId] [int] NOT NULL,
                    	[OriginId] [int] NOT NULL,
                    	[Name] [nvarchar](256) NULL,
                    	[Suspend] [bit] NOT NULL,
                    	[WeightFactor] [float] NULL,
                    	[MatchId] [nvarchar](max) NULL,
                    	[Location] [geometry] NULL,
                    	[XCoord]  AS ([location].[STX]),
                    	[YCoord]  AS ([location].[STY]),
                    	[LocationString]  AS ([Location].[ToString]()),
                     CONSTRAINT [PK_dbo.Origin] PRIMARY KEY CLUSTERED 
                    (
                    	[OriginHeaderId] ASC,
                    	[OriginId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            else
            {
                // Runs on every call against an existing table, so Name is always set to
                // nvarchar(256). Existing names longer than 256 characters make this statement
                // fail.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"ALTER TABLE [dbo].[Origin] ALTER COLUMN [Name] nvarchar(256)");
                // Each column is checked and added on its own, so a table that lacks only some of
                // them gets just those.
                if (!DatabaseService.ColumnExists(ConnectionString, "LocationString", "dbo.Origin"))
                {
                    // QUOTED_IDENTIFIER is switched on in the same batch because the computed
                    // column calls a method of the geometry type, and SQL Server requires that
                    // setting for such calls.
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        //language=transactSql
                        @"SET QUOTED_IDENTIFIER ON 
                          ALTER TABLE [dbo].[Origin] add [LocationString]  AS ([Location].[ToString]())");
                }

                // XCoord takes the X of a point Location, so POINT (10 20) gives 10. STX yields
                // NULL when Location is not a point.
                if (!DatabaseService.ColumnExists(ConnectionString, "XCoord", "dbo.Origin"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        //language=transactSql
                        @"SET QUOTED_IDENTIFIER ON 
                          ALTER TABLE [dbo].[Origin] add [XCoord]  AS ([location].[STX])");
                }

                // YCoord takes the Y of the same point, so POINT (10 20) gives 20. It is also NULL
                // for non-point locations.
                if (!DatabaseService.ColumnExists(ConnectionString, "YCoord", "dbo.Origin"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        //language=transactSql
                        @"SET QUOTED_IDENTIFIER ON 
                          ALTER TABLE [dbo].[Origin] add [YCoord]  AS ([location].[STY])");
                }

                // MatchId is an ordinary nullable nvarchar(max) column with no computed
                // expression, so rows that already exist get NULL.
                if (!DatabaseService.ColumnExists(ConnectionString, "MatchId", "dbo.Origin"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                        //language=transactSql
                        @"SET QUOTED_IDENTIFIER ON 
                          ALTER TABLE dbo.Origin ADD [MatchId] [nvarchar](max) NULL");
                }
            }

            // IX_OriginHeaderId on Origin
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                //language=transactSql
                @"CREATE NONCLUSTERED INDEX [IX_OriginHeaderId] ON [dbo].[Origin]
                (
                	[OriginHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Creates the header of an accessibility run, which records the PTNetwork, RoadNetwork and
        /// OriginHeader ids it used, its time window, its settings and its grid size. Nonclustered
        /// indexes on each of those three ids follow, one statement each.
        /// </summary>
        protected virtual void MigratePTALResultHeadersTable()
        {
            // Only creation is guarded. An existing PTALResultHeaders table keeps its columns
            // unchanged.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.PTALResultHeaders"))
            {
                // BeginTime and EndTime are time(7) values, and WorkingDay, both walk factors,
                // GridSize and CreatedOn are NOT NULL without defaults, so inserts must supply
                // them. Extent is limited to 200 characters, compared with 4000 in OriginHeader
                // and PTNetwork. fnGetEnvelope does not list this table.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[PTALResultHeaders](
                    	[PTALResultHeaderId] [int] IDENTITY(1,1) NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[RoadNetworkId] [int] NOT NULL,
                    	[OriginHeaderId] [int] NOT NULL,
                    	[Name] [nvarchar](50) NULL,
                    	[Description] [nvarchar](500) NULL,
                    	[BeginTime] [time](7) NOT NULL,
                    	[EndTime] [time](7) NOT NULL,
                    	[WorkingDay] [int] NOT NULL,
                    	[VehicleDistanceCatchment] [nvarchar](200) NULL,
                    	[VehicleTimeReliability] [nvarchar](200) NULL,
                    	[WalkSpeedWhenNotOnNetwork] [float] NOT NULL,
                    	[WalkVarianceWhenNotOnNetwork] [float] NOT NULL,
                    	[Extent] [nvarchar](200) NULL,
                    	[GridSize] [int] NOT NULL,
                    	[CreatedOn] [datetime] NOT NULL,
                     CONSTRAINT [PK_dbo.PTALResultHeaders] PRIMARY KEY CLUSTERED 
                    (
                    	[PTALResultHeaderId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }

            // IX_OriginHeaderId on PTALResultHeaders
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                //language=transactSql
                @"CREATE NONCLUSTERED INDEX [IX_OriginHeaderId] ON [dbo].[PTALResultHeaders]
                (
                	[OriginHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // IX_PTNetworkId
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                //language=transactSql
                @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[PTALResultHeaders]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");

            // IX_RoadNetworkId
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                //language=transactSql
                @"CREATE NONCLUSTERED INDEX [IX_RoadNetworkId] ON [dbo].[PTALResultHeaders]
                (
                	[RoadNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Stores one TotalAccessibilityIndex per origin per run. The key (PTALResultHeaderId,
        /// OriginId) rejects a second row for the same pair: run 3 and origin 17 can be written
        /// only once. An index on PTALResultHeaderId follows for reading a whole run.
        /// </summary>
        protected virtual void MigratePTALResultsTable()
        {
            // Only creation is guarded, and an existing table is not altered.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.PTALResults"))
            {
                // Neither key column is an identity, so the writer supplies both ids, and the
                // index can be NOT NULL.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[PTALResults](
                    	[PTALResultHeaderId] [int] NOT NULL,
                    	[OriginId] [int] NOT NULL,
                    	[TotalAccessibilityIndex] [float] NOT NULL,
                     CONSTRAINT [PK_dbo.PTALResults] PRIMARY KEY CLUSTERED 
                    (
                    	[PTALResultHeaderId] ASC,
                    	[OriginId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }

            // IX_PTALResultHeaderId
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                //language=transactSql
                @"CREATE NONCLUSTERED INDEX [IX_PTALResultHeaderId] ON [dbo].[PTALResults]
                (
                	[PTALResultHeaderId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Creates the transit network header. Its PTNetworkId is the value that fnFindTripHeaders
        /// and fnFindStops use to filter trip, route, service, stop and trip time rows.
        /// </summary>
        protected virtual void MigratePTNetworkTable()
        {
            // An existing PTNetwork table is left as it is, with no column checks.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.PTNetwork"))
            {
                // The six Number columns are NOT NULL without defaults, so every insert must
                // supply them, using zero for an empty network. Extent is the text that
                // fnGetEnvelope parses when called with 'PTNetwork'.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString,
                    @"CREATE TABLE [dbo].[PTNetwork](
                    	[PTNetworkId] [int] IDENTITY(1,1) NOT NULL,
                    	[Name] [nvarchar](100) NULL,
                    	[Description] [nvarchar](500) NULL,
                    	[Extent] [nvarchar](4000) NULL,
                    	[NumberOfStops] [int] NOT NULL,
                    	[NumberOfRouteDirections] [int] NOT NULL,
                    	[NumberOfRouteHeaders] [int] NOT NULL,
                    	[NumberOfServices] [int] NOT NULL,
                    	[NumberOfTripHeaders] [int] NOT NULL,
                    	[NumberOfTripTimes] [int] NOT NULL,
                    	[CreatedOn] [datetime] NOT NULL,
                     CONSTRAINT [PK_dbo.PTNetwork] PRIMARY KEY CLUSTERED 
                    (
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
        }
    }
}
