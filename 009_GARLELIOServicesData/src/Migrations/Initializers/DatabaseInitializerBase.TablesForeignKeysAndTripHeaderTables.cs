/*
 * Brings a SQL Server database up to the schema the application expects by sending hand-written
 * T-SQL through _dbQueryExecutorService against ConnectionString. MigrateTables calls one
 * migration per table. The trip-header migrations here check DatabaseService.TableExists, create
 * the table if it is absent or otherwise add newer columns, and then request a PTNetworkId index.
 * MigrateTablesFKs runs afterwards and adds every foreign key, so all tables and their primary
 * keys must already exist when it starts. Both are protected virtual, so a derived initializer can
 * replace a single table's step or the whole key set.
 */
using System.Data.Entity;
using GARLELIO.Services.Data.ContextBase;
using Core.Contract.Data;

namespace GARLELIO.Services.Data.Migrations.Initializers
{
    internal partial class DatabaseInitializerBase : IDatabaseInitializer<TRACCDbContext>
    {
        /// <summary>
        /// Calls every table migration, in alphabetical order of table name. Every constraint added
        /// in MigrateTablesFKs names tables handled here, so this method must finish before that
        /// one runs. A new table needs its own Migrate call in this list, or adding its keys fails
        /// because the table does not exist.
        /// </summary>
        protected virtual void MigrateTables()
        {
            MigrateAccessibilityBookingTable();
            MigrateAccessVehicleEquipmentTable();
            MigrateCensusTable();
            MigrateCensusFieldNamesTable();
            MigrateCensusHeadersTable();
            MigrateDestinationTable();
            MigrateDestinationHeaderTable();
            MigrateDRTRouteTable();
            MigrateDRTRouteRoadSpeedTable();
            MigrateDRTServiceTable();
            MigrateJourneyBreakDownsTable();
            MigrateOriginTable();
            MigrateOriginHeaderTable();
            MigratePTALResultHeadersTable();
            MigratePTALResultsTable();
            MigratePTNetworkTable();
            MigrateResultTable();
            MigrateResultHeaderTable();
            MigrateRoadNetworkTable();
            MigrateRoadNetworkFeatureTable();
            MigrateRoadNetworkFeatureRestrictionTable();
            MigrateRoadNetworkGlobalAreaCachesTable();
            MigrateRoadTypeTable();
            MigrateRouteDirectionTable();
            MigrateRouteHeaderTable();
            MigrateRouteStopTable();
            MigrateRouteStopDistancesTable();
            MigrateServiceTable();
            MigrateServiceAssistanceServiceTable();
            MigrateServiceServiceFacilitySetTable();
            MigrateServiceUsagesTable();
            MigrateStopTable();
            MigrateStopAccessibilityTable();
            MigrateTripHeaderTable();
            MigrateTripHeaderAssistanceServiceTable();
            MigrateTripHeaderServiceFacilitySetTable();
            MigrateTripTimeTable();
            MigrateVehiclePassengerInfoEquipmentTable();
            MigrateVehicleTypeTable();
            MigrateVwResultReportTable();
            MigrateWheelchairVehicleEquipmentTable();
        }

        /// <summary>
        /// Adds all foreign keys, one ALTER TABLE statement per call. WITH CHECK makes SQL Server
        /// validate the rows already in the child table, so an orphan row makes that statement
        /// fail, such as a Census row whose CensusHeaderId has no CensusHeaders row. Each
        /// referenced column list must match a primary key or unique constraint on the parent
        /// table, for example TripHeader's (PTNetworkId, TripHeaderId) key created below.
        /// </summary>
        protected virtual void MigrateTablesFKs()
        {
            // Deleting a Service row removes its AccessibilityBooking rows. Service itself
            // cascades from PTNetwork, so deleting network 5 clears both the Service rows and
            // their AccessibilityBooking rows with PTNetworkId 5.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[AccessibilityBooking]  WITH CHECK ADD  CONSTRAINT [FK_dbo.AccessibilityBooking_dbo.Service_PTNetworkId_ServiceId] FOREIGN KEY([PTNetworkId], [ServiceId])
                    REFERENCES [dbo].[Service] ([PTNetworkId], [ServiceId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[AccessVehicleEquipment]  WITH CHECK ADD  CONSTRAINT [FK_dbo.AccessVehicleEquipment_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            // Census and CensusFieldNames both cascade from CensusHeaders, so deleting one header
            // removes its census rows and its field-name rows together.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[Census]  WITH CHECK ADD  CONSTRAINT [FK_dbo.Census_dbo.CensusHeaders_CensusHeaderId] FOREIGN KEY([CensusHeaderId])
                    REFERENCES [dbo].[CensusHeaders] ([CensusHeaderId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[CensusFieldNames]  WITH CHECK ADD  CONSTRAINT [FK_dbo.CensusFieldNames_dbo.CensusHeaders_CensusHeaderId] FOREIGN KEY([CensusHeaderId])
                    REFERENCES [dbo].[CensusHeaders] ([CensusHeaderId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[Destination]  WITH CHECK ADD  CONSTRAINT [FK_dbo.Destination_dbo.DestinationHeader_DestinationHeaderId] FOREIGN KEY([DestinationHeaderId])
                    REFERENCES [dbo].[DestinationHeader] ([DestinationHeaderId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[DRTRoute]  WITH CHECK ADD  CONSTRAINT [FK_dbo.DRTRoute_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            // Columns pair by position: PTNetworkId goes to DRTRoute.PTNetworkId and DRTRouteId
            // goes to DRTRoute.RouteId. The names differ, but the types must match for the
            // constraint to be accepted.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[DRTRouteRoadSpeed]  WITH CHECK ADD  CONSTRAINT [FK_dbo.DRTRouteRoadSpeed_dbo.DRTRoute_PTNetworkId_DRTRouteId] FOREIGN KEY([PTNetworkId], [DRTRouteId])
                    REFERENCES [dbo].[DRTRoute] ([PTNetworkId], [RouteId])
                    ON DELETE CASCADE");
            // RoadType is referenced through its Id column. Deleting a road type removes its
            // DRTRouteRoadSpeed rows and, through the RoadNetworkGlobalAreaCaches key further
            // down, the cache rows that use it.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[DRTRouteRoadSpeed]  WITH CHECK ADD  CONSTRAINT [FK_dbo.DRTRouteRoadSpeed_dbo.RoadType_RoadTypeId] FOREIGN KEY([RoadTypeId])
                    REFERENCES [dbo].[RoadType] ([Id])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[DRTService]  WITH CHECK ADD  CONSTRAINT [FK_dbo.DRTService_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[JourneyBreakDowns]  WITH CHECK ADD  CONSTRAINT [FK_dbo.JourneyBreakDowns_dbo.Result_ResultHeaderId_ResultId] FOREIGN KEY([ResultHeaderId], [ResultId])
                    REFERENCES [dbo].[Result] ([ResultHeaderId], [ResultId])
                    ON DELETE CASCADE");
            // Origin rows are removed with their header, as Destination rows are above.
            // OriginHeader is also the parent of PTALResultHeaders in the next key.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[Origin]  WITH CHECK ADD  CONSTRAINT [FK_dbo.Origin_dbo.OriginHeader_OriginHeaderId] FOREIGN KEY([OriginHeaderId])
                    REFERENCES [dbo].[OriginHeader] ([OriginHeaderId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[PTALResultHeaders]  WITH CHECK ADD  CONSTRAINT [FK_dbo.PTALResultHeaders_dbo.OriginHeader_OriginHeaderId] FOREIGN KEY([OriginHeaderId])
                    REFERENCES [dbo].[OriginHeader] ([OriginHeaderId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[PTALResultHeaders]  WITH CHECK ADD  CONSTRAINT [FK_dbo.PTALResultHeaders_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            // PTALResultHeaders has three cascading parents. Deleting the matching OriginHeader,
            // PTNetwork or RoadNetwork row each removes the header and, through the next key, its
            // PTALResults rows.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[PTALResultHeaders]  WITH CHECK ADD  CONSTRAINT [FK_dbo.PTALResultHeaders_dbo.RoadNetwork_RoadNetworkId] FOREIGN KEY([RoadNetworkId])
                    REFERENCES [dbo].[RoadNetwork] ([RoadNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[PTALResults]  WITH CHECK ADD  CONSTRAINT [FK_dbo.PTALResults_dbo.PTALResultHeaders_PTALResultHeaderId] FOREIGN KEY([PTALResultHeaderId])
                    REFERENCES [dbo].[PTALResultHeaders] ([PTALResultHeaderId])
                    ON DELETE CASCADE");
            // Removing a ResultHeader cascades to Result and from there to JourneyBreakDowns. It
            // also cascades to ServiceUsages through the key at the ServiceUsages step.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[Result]  WITH CHECK ADD  CONSTRAINT [FK_dbo.Result_dbo.ResultHeader_ResultHeaderId] FOREIGN KEY([ResultHeaderId])
                    REFERENCES [dbo].[ResultHeader] ([ResultHeaderId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RoadNetworkFeature]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RoadNetworkFeature_dbo.RoadNetwork_RoadNetworkId] FOREIGN KEY([RoadNetworkId])
                    REFERENCES [dbo].[RoadNetwork] ([RoadNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RoadNetworkFeatureRestriction]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RoadNetworkFeatureRestriction_dbo.RoadNetworkFeature_RoadNetworkId_RoadFeatureId] FOREIGN KEY([RoadNetworkId], [RoadFeatureId])
                    REFERENCES [dbo].[RoadNetworkFeature] ([RoadNetworkId], [RoadFeatureId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RoadNetworkGlobalAreaCaches]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RoadNetworkGlobalAreaCaches_dbo.RoadNetwork_RoadNetworkId] FOREIGN KEY([RoadNetworkId])
                    REFERENCES [dbo].[RoadNetwork] ([RoadNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RoadNetworkGlobalAreaCaches]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RoadNetworkGlobalAreaCaches_dbo.RoadType_RoadTypeId] FOREIGN KEY([RoadTypeId])
                    REFERENCES [dbo].[RoadType] ([Id])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RouteDirection]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RouteDirection_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RouteHeader]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RouteHeader_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            // This key has no ON DELETE CASCADE. RouteHeader and RouteDirection both already
            // cascade from PTNetwork, and SQL Server rejects a key that would open a second
            // cascade path from PTNetwork to RouteHeader. As a result, a RouteDirection row still
            // referenced by a RouteHeader cannot be deleted on its own.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RouteHeader]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RouteHeader_dbo.RouteDirection_PTNetworkId_RouteDirectionId] FOREIGN KEY([PTNetworkId], [RouteDirectionId])
                    REFERENCES [dbo].[RouteDirection] ([PTNetworkId], [RouteDirectionId])");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RouteStop]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RouteStop_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            // The same multiple-path rule applies here. RouteStop already cascades from PTNetwork,
            // and so do RouteHeader and Stop, so this key and the Stop key below have no cascade.
            // Delete the RouteStop rows before removing their RouteHeader or Stop by itself.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RouteStop]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RouteStop_dbo.RouteHeader_PTNetworkId_RouteHeaderId] FOREIGN KEY([PTNetworkId], [RouteHeaderId])
                    REFERENCES [dbo].[RouteHeader] ([PTNetworkId], [RouteHeaderId])");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RouteStop]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RouteStop_dbo.Stop_PTNetworkId_StopId] FOREIGN KEY([PTNetworkId], [StopId])
                    REFERENCES [dbo].[Stop] ([PTNetworkId], [StopId])");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[RouteStopDistances]  WITH CHECK ADD  CONSTRAINT [FK_dbo.RouteStopDistances_dbo.RouteHeader_PTNetworkId_RouteHeaderId] FOREIGN KEY([PTNetworkId], [RouteHeaderId])
                    REFERENCES [dbo].[RouteHeader] ([PTNetworkId], [RouteHeaderId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[Service]  WITH CHECK ADD  CONSTRAINT [FK_dbo.Service_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[ServiceAssistanceService]  WITH CHECK ADD  CONSTRAINT [FK_dbo.ServiceAssistanceService_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[ServiceServiceFacilitySet]  WITH CHECK ADD  CONSTRAINT [FK_dbo.ServiceServiceFacilitySet_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[ServiceUsages]  WITH CHECK ADD  CONSTRAINT [FK_dbo.ServiceUsages_dbo.ResultHeader_ResultHeaderId] FOREIGN KEY([ResultHeaderId])
                    REFERENCES [dbo].[ResultHeader] ([ResultHeaderId])
                    ON DELETE CASCADE");
            // Links the two TripHeader_ prefixed columns to TripHeader's (PTNetworkId,
            // TripHeaderId) key, with no cascade. Deleting a trip header that ServiceUsages rows
            // still refer to therefore fails, while deleting their ResultHeader removes those
            // usage rows.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[ServiceUsages]  WITH CHECK ADD  CONSTRAINT [FK_dbo.ServiceUsages_dbo.TripHeader_TripHeader_PTNetworkId_TripHeader_TripHeaderId] FOREIGN KEY([TripHeader_PTNetworkId], [TripHeader_TripHeaderId])
                    REFERENCES [dbo].[TripHeader] ([PTNetworkId], [TripHeaderId])");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[Stop]  WITH CHECK ADD  CONSTRAINT [FK_dbo.Stop_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[StopAccessibility]  WITH CHECK ADD  CONSTRAINT [FK_dbo.StopAccessibility_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[TripHeader]  WITH CHECK ADD  CONSTRAINT [FK_dbo.TripHeader_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            // The assistance and facility set tables are tied only to PTNetwork here. TripHeader
            // carries matching id columns, and the set tables' primary keys are (id, PTNetworkId).
            // For example, a TripHeader row with PTNetworkId 3 and TripHeaderAssistanceServiceId 7
            // matches the assistance row (7, 3).
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[TripHeaderAssistanceService]  WITH CHECK ADD  CONSTRAINT [FK_dbo.TripHeaderAssistanceService_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[TripHeaderServiceFacilitySet]  WITH CHECK ADD  CONSTRAINT [FK_dbo.TripHeaderServiceFacilitySet_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[TripTime]  WITH CHECK ADD  CONSTRAINT [FK_dbo.TripTime_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            // TripTime cascades from PTNetwork directly, and Stop and TripHeader each cascade from
            // PTNetwork too, so these two keys carry no cascade. A Stop or TripHeader that still
            // has TripTime rows can only be deleted once those rows are gone.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[TripTime]  WITH CHECK ADD  CONSTRAINT [FK_dbo.TripTime_dbo.Stop_PTNetworkId_StopId] FOREIGN KEY([PTNetworkId], [StopId])
                    REFERENCES [dbo].[Stop] ([PTNetworkId], [StopId])");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[TripTime]  WITH CHECK ADD  CONSTRAINT [FK_dbo.TripTime_dbo.TripHeader_PTNetworkId_TripHeaderId] FOREIGN KEY([PTNetworkId], [TripHeaderId])
                    REFERENCES [dbo].[TripHeader] ([PTNetworkId], [TripHeaderId])");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[VehiclePassengerInfoEquipment]  WITH CHECK ADD  CONSTRAINT [FK_dbo.VehiclePassengerInfoEquipment_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE [dbo].[WheelchairVehicleEquipment]  WITH CHECK ADD  CONSTRAINT [FK_dbo.WheelchairVehicleEquipment_dbo.PTNetwork_PTNetworkId] FOREIGN KEY([PTNetworkId])
                    REFERENCES [dbo].[PTNetwork] ([PTNetworkId])
                    ON DELETE CASCADE");
        }

        /// <summary>
        /// Creates the per-network assistance-service table if it is absent, then always requests
        /// its PTNetworkId index. Rows are keyed by (TripHeaderAssistanceServiceId, PTNetworkId),
        /// so an id may repeat across networks but not within one. For example, id 7 can exist once
        /// in network 1 and once in network 2, but not twice in network 1.
        /// </summary>
        protected virtual void MigrateTripHeaderAssistanceServiceTable()
        {
            // The existence check guards only the CREATE TABLE. Unlike TripHeader, an existing
            // copy of this table gets no column changes here.
            if (!DatabaseService.TableExists(ConnectionString, "dbo.TripHeaderAssistanceService"))
            {
                // All descriptive columns are nullable nvarchar(max), including the weekday, time
                // and DayOffset fields, so values are stored as free text of any length.
                // TEXTIMAGE_ON [PRIMARY] places that large-value data in the PRIMARY filegroup
                // alongside the rows.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"CREATE TABLE [dbo].[TripHeaderAssistanceService](
                    	[TripHeaderAssistanceServiceId] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[TripHeaderId] [int] NOT NULL,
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
                     CONSTRAINT [PK_dbo.TripHeaderAssistanceService] PRIMARY KEY CLUSTERED
                    (
                    	[TripHeaderAssistanceServiceId] ASC,
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            // Runs whether the table was just created or already existed. Index names only need to
            // be unique within their table, so the same IX_PTNetworkId name is used on all three
            // tables here. The clustered key leads with the set id, so this index gives lookups by
            // PTNetworkId alone an index to use, such as those made by a PTNetwork cascade delete.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[TripHeaderAssistanceService]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// Follows the same create-if-missing pattern as the assistance table, keyed by
        /// (TripHeaderServiceFacilitySetId, PTNetworkId). Each facility category is a single
        /// nullable nvarchar(max) column, so a whole list is stored as one text value whose format
        /// this schema does not constrain.
        /// </summary>
        protected virtual void MigrateTripHeaderServiceFacilitySetTable()
        {
            if (!DatabaseService.TableExists(ConnectionString, "dbo.TripHeaderServiceFacilitySet"))
            {
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"CREATE TABLE [dbo].[TripHeaderServiceFacilitySet](
                    	[TripHeaderServiceFacilitySetId] [int] NOT NULL,
                    	[PTNetworkId] [int] NOT NULL,
                    	[TripHeaderId] [int] NOT NULL,
                    	[CateringFacilityList] [nvarchar](max) NULL,
                    	[FareClasses] [nvarchar](max) NULL,
                    	[NuisanceFacilityList] [nvarchar](max) NULL,
                    	[PassengerCommsFacilityList] [nvarchar](max) NULL,
                    	[SanitaryFacilityList] [nvarchar](max) NULL,
                    	[AccommodationFacilityList] [nvarchar](max) NULL,
                    	[LuggageCarriageFacilityList] [nvarchar](max) NULL,
                    	[ReservationFacilityList] [nvarchar](max) NULL,
                     CONSTRAINT [PK_dbo.TripHeaderServiceFacilitySet] PRIMARY KEY CLUSTERED
                    (
                    	[TripHeaderServiceFacilitySetId] ASC,
                    	[PTNetworkId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            }
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[TripHeaderServiceFacilitySet]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }

        /// <summary>
        /// On a fresh database, creates TripHeader with both set-id columns. On an older database,
        /// adds whichever of those columns is missing. Either path ends with the same column set
        /// before the index step.
        /// </summary>
        protected virtual void MigrateTripHeaderTable()
        {
            if (!DatabaseService.TableExists(ConnectionString, "dbo.TripHeader"))
            {
                // The key is (PTNetworkId, TripHeaderId), the pair that TripTime and ServiceUsages
                // reference. The day columns are nvarchar(1) and Code is nvarchar(6), so SQL
                // Server rejects a longer value, such as a seven-character code, on insert or
                // update. VehicleType and Suspend are NOT NULL without defaults, so every insert
                // must supply them. TEXTIMAGE_ON is absent because this table has no large-value
                // column, and SQL Server refuses that option on such a table.
                _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"CREATE TABLE [dbo].[TripHeader](
                    	[PTNetworkId] [int] NOT NULL,
                    	[TripHeaderId] [int] NOT NULL,
                    	[RouteHeaderId] [int] NULL,
                    	[Code] [nvarchar](6) NULL,
                    	[Monday] [nvarchar](1) NULL,
                    	[Tuesday] [nvarchar](1) NULL,
                    	[Wednesday] [nvarchar](1) NULL,
                    	[Thursday] [nvarchar](1) NULL,
                    	[Friday] [nvarchar](1) NULL,
                    	[Saturday] [nvarchar](1) NULL,
                    	[Sunday] [nvarchar](1) NULL,
                    	[BankHoliday] [nvarchar](1) NULL,
                    	[StartDate] [datetime] NULL,
                    	[EndDate] [datetime] NULL,
                    	[VehicleType] [int] NOT NULL,
                    	[Suspend] [bit] NOT NULL,
                    	[TripHeaderAssistanceServiceId] [int] NULL,
                    	[TripHeaderServiceFacilitySetId] [int] NULL,
                     CONSTRAINT [PK_dbo.TripHeader] PRIMARY KEY CLUSTERED
                    (
                    	[PTNetworkId] ASC,
                    	[TripHeaderId] ASC
                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                    ) ON [PRIMARY]");
            }
            else
            {
                // Each column is checked separately, so a table that gained one column in an
                // earlier run only receives the other.
                if (!DatabaseService.ColumnExists(ConnectionString, "TripHeaderAssistanceServiceId", "dbo.TripHeader"))
                {
                    // Added as NULL because SQL Server cannot add a NOT NULL column without a
                    // default to a table that already holds rows. Existing trips get NULL here;
                    // for example, 500 old rows all read NULL in this column until they are
                    // written.
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE dbo.TripHeader ADD [TripHeaderAssistanceServiceId] INT NULL");
                }

                if (!DatabaseService.ColumnExists(ConnectionString, "TripHeaderServiceFacilitySetId", "dbo.TripHeader"))
                {
                    _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"ALTER TABLE dbo.TripHeader ADD [TripHeaderServiceFacilitySetId] INT NULL");
                }
            }

            // Runs after either branch, so the index is requested on new and upgraded tables
            // alike. PTNetworkId already leads the clustered key, and this separate index adds a
            // single-column key on it for network lookups.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, @"CREATE NONCLUSTERED INDEX [IX_PTNetworkId] ON [dbo].[TripHeader]
                (
                	[PTNetworkId] ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
        }
    }
}
