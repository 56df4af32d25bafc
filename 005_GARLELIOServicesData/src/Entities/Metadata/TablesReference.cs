/*
 * Builds ADO.NET DataTable schemas from entity classes by reflection, copies entity instances into
 * rows of those tables, and maps rows back into typed lists. CreateTable turns each public
 * property of a sample instance into a column. Each per-entity factory method calls it with a
 * predicate naming the properties to leave out, such as related objects, collections and alternate
 * location forms. AddRow fills a new row one column at a time from an instance and converts
 * DbGeometry values to SqlGeometry, and GetItem reverses that conversion when AsList maps rows
 * back to objects. The table must come from the matching factory before AddRow is called, because
 * only the columns that table already has get filled. The nested TestData class pairs a fixed
 * sample instance of each entity with a row built through that entity's factory table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Spatial;
using System.Data.SqlTypes;
using System.Reflection;
using System.Threading;
using Core.Common.Extensions;
using Microsoft.SqlServer.Types;
using GARLELIO.Services.Data.Contract;
using JourneyType = Spitfire.Contract.JourneyType;

namespace GARLELIO.Services.Data.Entities.Metadata
{
    /// <summary>
    /// Holds no state: every member is static, and each factory call builds a new DataTable, so
    /// callers never share a table or a row through this class.
    /// </summary>
    public static class TablesReference
    {
        /// <summary>
        /// Derives the schema from the runtime property set of source. except returns true for a
        /// property that must not become a column; when except is null, every public property
        /// becomes a column.
        /// </summary>
        public static DataTable CreateTable<TSource>(TSource source, string tableName = "",
            Func<PropertyInfo, bool>? except = null)
            where TSource : class,new()
        {
            // The name comes from source.GetType(), not from TSource, so a subclass instance names
            // the table after the subclass. A null or empty tableName falls back to it, so
            // CreateTable(new Census()) yields a table named "Census". source must not be null,
            // because GetType is called on it here and again below.
            var table = new DataTable(string.IsNullOrEmpty(tableName) ? source.GetType().Name : tableName);
            // The parameterless GetProperties returns public properties only, inherited ones
            // included. Column order follows the order in which it returns them.
            var PropertyInfos = source.GetType().GetProperties();
            foreach (var info in PropertyInfos)
            {
                //skip expected columns from table
                if (except is not null && except(info))
                    continue;

                // DataColumn does not accept Nullable<T> as its data type, so int? becomes an int
                // column and DateTime? becomes a DateTime column. A missing value is carried as a
                // DBNull cell instead, which AddRow writes for null property values.
                var colType = Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType;
                // Geometry is stored in the table as SqlGeometry. This is the type AddRow converts
                // DbGeometry values into and the type GetItem looks for when converting back, so
                // the three places have to agree.
                if (colType == typeof(DbGeometry))
                    colType = typeof(SqlGeometry);

                // Each column gets exactly the property's name, which is the only link AddRow and
                // GetItem use to match cells to properties. Renaming a property therefore renames
                // its column.
                table.Columns.Add(info.Name, colType);
            }

            return table;
        }

        /// <summary>
        /// Leaves out the Service object, so the row keeps ServiceId as a plain column but not the
        /// related entity.
        /// </summary>
        public static DataTable AccessibilityBookingTable()
        {
            // The lambda parameter is the PropertyInfo being tested; the "is" pattern compares its
            // Name against the listed string constants.
            var table = CreateTable(new AccessibilityBooking(),
                except: except => except.Name is "Service");

            return table;
        }

        /// <summary>
        /// Excludes the PTNetwork reference while keeping PTNetworkId. The same single exclusion
        /// recurs in several factories below.
        /// </summary>
        public static DataTable AccessVehicleEquipmentTable()
        {
            var table = CreateTable(new AccessVehicleEquipment(),
                except: except => except.Name is "PTNetwork");

            return table;
        }

        /// <summary>
        /// Drops the header link and both LocationGeometry and LocationString, which leaves
        /// Location as the only geometry column. With the sample data that column's type is
        /// SqlGeometry and its cell holds POINT (307040 181843).
        /// </summary>
        public static DataTable CensusTable()
        {
            var table = CreateTable(new Census(),
                except: except => except.Name is "CensusHeaders" or "LocationGeometry" or "LocationString");

            return table;

        }

        /// <summary>
        /// Removes only the CensusHeaders link, so CensusHeaderId, CensusFieldNamesNameId and all
        /// FieldName properties become columns.
        /// </summary>
        public static DataTable CensusFieldNamesTable()
        {
            var table = CreateTable(new CensusFieldNames(),
                except: except => except.Name is "CensusHeaders");

            return table;
        }

        /// <summary>
        /// Both child collections are removed. Extent is a string property, so its WKT text stays a
        /// plain string column and gets no geometry conversion.
        /// </summary>
        public static DataTable CensusHeadersTable()
        {
            var table = CreateTable(new CensusHeaders(),
                except: except => except.Name is "Censuses" or "CensusFieldNames");

            return table;
        }

        /// <summary>
        /// Besides the header link and the alternate location forms, XCoord and YCoord are dropped,
        /// so in this table coordinates exist only inside the Location geometry column.
        /// </summary>
        public static DataTable DestinationTable()
        {
            var table = CreateTable(new Destination(),
                except: except => except.Name is "DestinationHeader" or "LocationGeometry" or "LocationString" or "XCoord" or "YCoord");

            return table;
        }

        /// <summary>
        /// Drops the Destinations collection, so the header table holds only scalar header fields.
        /// </summary>
        public static DataTable DestinationHeaderTable()
        {
            var table = CreateTable(new DestinationHeader(),
                except: except => except.Name is "Destinations");

            return table;
        }

        /// <summary>
        /// Seven names are excluded: the network link, the road-speed collection, the two
        /// pickup-area and two drop-off location forms, and DaysOfOperation. The weekday booleans
        /// (Monday to Sunday) still become columns.
        /// </summary>
        public static DataTable DRTRouteTable()
        {
            var table = CreateTable(new DRTRoute(),
                except: except => except.Name is "PTNetwork" or "DRTRouteRoadSpeeds" or "PickupAreaLocationGeometry" or
                    "PickupAreaLocationString" or "DropOffPointLocationGeometry" or "DropOffPointLocationString"
                    or "DaysOfOperation");

            return table;
        }

        /// <summary>
        /// DRTRoute and RoadType are excluded by exact name, so the key columns DRTRouteId,
        /// RoadTypeId and the RoadTypeCode value all remain.
        /// </summary>
        public static DataTable DRTRouteRoadSpeedTable()
        {
            var table = CreateTable(new DRTRouteRoadSpeed(),
                except: except => except.Name is "DRTRoute" or "RoadType");

            return table;
        }

        /// <summary>
        /// Keeps ServiceId, PTNetworkId and the scalar service fields and drops only the PTNetwork
        /// reference.
        /// </summary>
        public static DataTable DRTServiceTable()
        {
            var table = CreateTable(new DRTService(),
                except: except => except.Name is "PTNetwork");

            return table;
        }

        /// <summary>
        /// StartStop and EndStop are objects and are dropped, while StartStopId and EndStopId stay
        /// as columns, together with UserTicketId and Price.
        /// </summary>
        public static DataTable FareCombinationTable()
        {
            var table = CreateTable(new FareCombination(),
                except: except => except.Name is "FareUserTicket" or "PTNetwork" or "StartStop" or "EndStop");

            return table;
        }

        /// <summary>
        /// Drops the network link and both fare collections, leaving the file summary's own fields
        /// such as FileSummaryId, Description and Filename.
        /// </summary>
        public static DataTable FareFileSummaryTable()
        {
            var table = CreateTable(new FareFileSummary(),
                except: except => except.Name is "PTNetwork" or "FarePasses" or "FareUserTickets");

            return table;
        }

        /// <summary>
        /// Drops the three references (summary, network, route header). Their ids FileSummaryId,
        /// PTNetworkId and RouteHeaderId stay as columns.
        /// </summary>
        public static DataTable FarePassTable()
        {
            var table = CreateTable(new FarePass(),
                except: except => except.Name is "FareFileSummary" or "PTNetwork" or "RouteHeader");

            return table;
        }

        /// <summary>
        /// Same shape as the fare pass table, with the FareCombinations collection also removed.
        /// </summary>
        public static DataTable FareUserTicketTable()
        {
            var table = CreateTable(new FareUserTicket(),
                except: except => except.Name is "FareCombinations" or "FareFileSummary" or "PTNetwork" or "RouteHeader");

            return table;
        }

        /// <summary>
        /// JourneyTypeEnum is excluded while JourneyType is kept, so the journey type reaches the
        /// table only as its numeric value.
        /// </summary>
        public static DataTable JourneyBreakDownsTable()
        {
            var table = CreateTable(new JourneyBreakDowns(),
                except: except => except.Name is "Result" or "JourneyTypeEnum");

            return table;
        }

        /// <summary>
        /// Mirrors DestinationTable: the geometry stays in Location, and XCoord, YCoord and the
        /// alternate location forms are left out.
        /// </summary>
        public static DataTable OriginTable()
        {
            var table = CreateTable(new Origin(),
                except: except => except.Name is "OriginHeader" or "LocationGeometry" or "LocationString" or "XCoord" or "YCoord");

            return table;
        }

        /// <summary>
        /// Drops both child collections, Origins and PTALResultHeaders.
        /// </summary>
        public static DataTable OriginHeaderTable()
        {
            var table = CreateTable(new OriginHeader(),
                except: except => except.Name is "Origins" or "PTALResultHeaders");

            return table;
        }

        /// <summary>
        /// Mixes == comparisons with an "is" pattern; both are exact ordinal string tests, so the
        /// five names behave alike. WorkingDayEnum is dropped while WorkingDay stays, matching the
        /// JourneyType handling.
        /// </summary>
        public static DataTable PTALResultHeadersTable()
        {
            var table = CreateTable(new PTALResultHeaders(),
                except: except => except.Name == "WorkingDayEnum" || except.Name == "OriginHeader" || except.Name == "PTNetwork" || except.Name == "RoadNetwork" || except.Name is "PTALResults");

            return table;
        }

        /// <summary>
        /// Drops the header link, leaving OriginId, PTALResultHeaderId and TotalAccessibilityIndex.
        /// </summary>
        public static DataTable PTALResultsTable()
        {
            var table = CreateTable(new PTALResults(),
                except: except => except.Name is "PTALResultHeaders");

            return table;
        }

        /// <summary>
        /// Lists all twenty-two collection names by hand. Any public property not listed here,
        /// including a collection property added later, is passed to Columns.Add as a column.
        /// </summary>
        public static DataTable PTNetworkTable()
        {
            var table = CreateTable(new PTNetwork(),
                except: except => except.Name is
                    "DRTRoutes" or
                    "DRTServices" or
                    "RouteDirections" or
                    "RouteHeaders" or
                    "RouteStops" or
                    "Services" or
                    "Stops" or
                    "TripHeaders" or
                    "TripTimes" or
                    "AccessVehicleEquipments" or
                    "PTALResultHeaders" or
                    "ServiceAssistanceServices" or
                    "ServiceServiceFacilitySets" or
                    "StopAccessibilities" or
                    "TripHeaderAssistanceServices" or
                    "TripHeaderServiceFacilitySets" or
                    "VehiclePassengerInfoEquipments" or
                    "WheelchairVehicleEquipments" or
                    "FareCombinations" or
                    "FareFileSummaries" or
                    "FarePasses" or
                    "FareUserTickets"
            );

            return table;
        }

        /// <summary>
        /// Drops the breakdown collection, the header link, the alternate location forms and the
        /// origin coordinates, so Location is the only place the point appears.
        /// </summary>
        public static DataTable ResultTable()
        {
            var table = CreateTable(new Result(),
                except: except => except.Name is "JourneyBreakDowns" or "ResultHeader" or "LocationGeometry" or "LocationString" or "OriginXCoord" or "OriginYCoord");

            return table;
        }

        /// <summary>
        /// Only Results and ServiceUsageCounts are removed, so the many scalar settings, including
        /// ResultHeaderId1 and ResultHeaderId2, all become columns.
        /// </summary>
        public static DataTable ResultHeaderTable()
        {
            var table = CreateTable(new ResultHeader(),
                except: except => except.Name is "Results" or "ServiceUsageCounts");

            return table;
        }

        /// <summary>
        /// Drops the features, the area caches and the result-header collection, keeping Path and
        /// the descriptive fields.
        /// </summary>
        public static DataTable RoadNetworkTable()
        {
            var table = CreateTable(new RoadNetwork(),
                except: except => except.Name is "RoadNetworkFeatures" or "RoadNetworkGlobalAreaCaches" or "PTALResultHeaders");

            return table;
        }

        /// <summary>
        /// Besides the link, restrictions and location forms, ShortRoadLinkId and HasRestriction
        /// are excluded. Values set on those properties never reach a row.
        /// </summary>
        public static DataTable RoadNetworkFeatureTable()
        {
            var table = CreateTable(new RoadNetworkFeature(),
                except: except => except.Name is "RoadNetwork" or "RoadNetworkFeatureRestrictions" or "LocationGeometry" or "LocationString" or "ShortRoadLinkId" or "HasRestriction");

            return table;
        }

        /// <summary>
        /// Drops the parent feature object; RoadFeatureId and RoadNetworkId remain as key columns.
        /// </summary>
        public static DataTable RoadNetworkFeatureRestrictionTable()
        {
            var table = CreateTable(new RoadNetworkFeatureRestriction(),
                except: except => except.Name is "RoadNetworkFeature");

            return table;
        }

        /// <summary>
        /// The RoadType exclusion matches only that exact name, so RoadTypeId stays.
        /// </summary>
        public static DataTable RoadNetworkGlobalAreaCachesTable()
        {
            var table = CreateTable(new RoadNetworkGlobalAreaCaches(),
                except: except => except.Name is "RoadNetwork" or "RoadType");

            return table;
        }

        /// <summary>
        /// Drops the two collections that point back at road types; the speed and Car/RevCar fields
        /// all become columns.
        /// </summary>
        public static DataTable RoadTypeTable()
        {
            var table = CreateTable(new RoadType(),
                except: except => except.Name is "DRTRouteRoadSpeeds" or "RoadNetworkGlobalAreaCaches");

            return table;
        }

        /// <summary>
        /// Keeps PTNetworkId, RouteDirectionId and Name.
        /// </summary>
        public static DataTable RouteDirectionTable()
        {
            var table = CreateTable(new RouteDirection(),
                except: except => except.Name is "PTNetwork" or "RouteHeaders");

            return table;
        }

        /// <summary>
        /// Eight related objects and collections are removed; scalar fields such as Code, Suspend
        /// and NumberOfStops remain.
        /// </summary>
        public static DataTable RouteHeaderTable()
        {
            var table = CreateTable(new RouteHeader(),
                except: except => except.Name is "PTNetwork" or "Service" or "RouteDirection" or "RouteStops" or "RouteStopDistances" or "FarePasses" or "FareUserTickets" or "TripHeaders");

            return table;
        }

        /// <summary>
        /// Drops the three references and keeps their ids plus StopSequence.
        /// </summary>
        public static DataTable RouteStopTable()
        {
            var table = CreateTable(new RouteStop(),
                except: except => except.Name is "PTNetwork" or "RouteHeader" or "Stop");

            return table;
        }

        /// <summary>
        /// Only the RouteHeader object is removed; the two route-stop ids, Cost and PTNetworkId
        /// stay.
        /// </summary>
        public static DataTable RouteStopDistancesTable()
        {
            var table = CreateTable(new RouteStopDistances(),
                except: except => except.Name is "RouteHeader");

            return table;
        }

        /// <summary>
        /// Drops the network, the booking collection and the route headers. The equipment and
        /// facility ids stay as plain columns.
        /// </summary>
        public static DataTable ServiceTable()
        {
            var table = CreateTable(new Service(),
                except: except => except.Name is "PTNetwork" or "OperatorAccessibilityBookings" or "RouteHeaders");

            return table;
        }

        /// <summary>
        /// Keeps ServiceId and the assistance fields and drops only the network reference.
        /// </summary>
        public static DataTable ServiceAssistanceServiceTable()
        {
            var table = CreateTable(new ServiceAssistanceService(),
                except: except => except.Name is "PTNetwork");

            return table;
        }

        /// <summary>
        /// Keeps ServiceId and the facility list strings and drops only the network reference.
        /// </summary>
        public static DataTable ServiceServiceFacilitySetTable()
        {
            var table = CreateTable(new ServiceServiceFacilitySet(),
                except: except => except.Name is "PTNetwork");

            return table;
        }

        /// <summary>
        /// Exact matching matters here: "TripHeader" is removed but TripHeader_PTNetworkId and
        /// TripHeader_TripHeaderId are different names, so they stay as columns next to
        /// TripHeaderId.
        /// </summary>
        public static DataTable ServiceUsagesTable()
        {
            var table = CreateTable(new ServiceUsages(),
                except: except => except.Name is
                    "ResultHeader" or
                    "TripHeader"
            );

            return table;
        }

        /// <summary>
        /// Both FareCombinations and FareCombinations1 are listed, because each name has to appear
        /// on its own. Coordinates live only in Location.
        /// </summary>
        public static DataTable StopTable()
        {
            var table = CreateTable(new Stop(),
                except: except => except.Name is "PTNetwork" or "RouteStops" or "TripTimes" or "FareCombinations" or "FareCombinations1" or "LocationGeometry" or "LocationString" or "XCoord" or "YCoord");

            return table;
        }

        /// <summary>
        /// Keeps every accessibility field and drops the network reference.
        /// </summary>
        public static DataTable StopAccessibilityTable()
        {
            var table = CreateTable(new StopAccessibility(),
                except: except => except.Name is "PTNetwork");

            return table;
        }

        /// <summary>
        /// UniqueCode is excluded along with the related objects, so a UniqueCode set on an
        /// instance is not written to the row.
        /// </summary>
        public static DataTable TripHeaderTable()
        {
            var table = CreateTable(new TripHeader(),
                except: except => except.Name is "PTNetwork" or "RouteHeader" or "ServiceUsages" or "TripTimes" or "UniqueCode");

            return table;
        }

        /// <summary>
        /// Keeps TripHeaderId and the assistance fields and drops the network reference.
        /// </summary>
        public static DataTable TripHeaderAssistanceServiceTable()
        {
            var table = CreateTable(new TripHeaderAssistanceService(),
                except: except => except.Name is "PTNetwork");

            return table;
        }

        /// <summary>
        /// Keeps TripHeaderId and the facility strings and drops the network reference.
        /// </summary>
        public static DataTable TripHeaderServiceFacilitySetTable()
        {
            var table = CreateTable(new TripHeaderServiceFacilitySet(),
                except: except => except.Name is "PTNetwork");

            return table;
        }

        /// <summary>
        /// Drops the three references and keeps StopId, TripHeaderId, StopAccessibilityId and the
        /// two times.
        /// </summary>
        public static DataTable TripTimeTable()
        {
            var table = CreateTable(new TripTime(),
                except: except => except.Name is "PTNetwork" or "Stop" or "TripHeader");

            return table;
        }

        /// <summary>
        /// Keeps the passenger-info fields and drops the network reference.
        /// </summary>
        public static DataTable VehiclePassengerInfoEquipmentTable()
        {
            var table = CreateTable(new VehiclePassengerInfoEquipment(),
                except: except => except.Name is "PTNetwork");

            return table;
        }

        /// <summary>
        /// Passes no predicate, so every public property of VehicleType becomes a column.
        /// </summary>
        public static DataTable VehicleTypeTable()
        {
            var table = CreateTable(new VehicleType());

            return table;
        }

        /// <summary>
        /// The only factory that overrides the name: the table is called "vwResultReport" rather
        /// than the type name, and nothing is excluded.
        /// </summary>
        public static DataTable VwResultReportTable()
        {
            var table = CreateTable(new VwResultReport(), "vwResultReport");

            return table;
        }

        /// <summary>
        /// Keeps the wheelchair fields and drops the network reference.
        /// </summary>
        public static DataTable WheelchairVehicleEquipmentTable()
        {
            var table = CreateTable(new WheelchairVehicleEquipment(),
                except: except => except.Name is "PTNetwork");

            return table;
        }

        /// <summary>
        /// Returns a row shaped like table and filled from instance, but NewRow gives a detached
        /// row, so the caller must still add it to table.Rows itself. The loop walks the table's
        /// columns, not the instance's properties, so excluded properties are never read. A column
        /// with no matching property depends on what GetPropValue returns for that name.
        /// </summary>
        public static DataRow AddRow<T>(DataTable table, T instance, CancellationToken cancellationToken = default)
            where T : IDataTableModel, new()
        {
            var row = table.NewRow();

            foreach (var col in table.Columns)
            {
                // Checked before each column. When cancellation is requested,
                // OperationCanceledException is thrown and the partly filled row is never
                // returned.
                cancellationToken.ThrowIfCancellationRequested();

                // DataColumnCollection is non-generic, so the foreach variable is typed object and
                // must be cast back to DataColumn.
                var columnName = (col as DataColumn)!.ColumnName;
                // A null property value becomes DBNull.Value, the marker DataRow uses for an empty
                // cell. val therefore always holds an object, so the GetType call below always has
                // a type to compare.
                var val = instance.GetPropValue(columnName) ?? DBNull.Value;

                // A DbGeometry is turned into WKB bytes and rebuilt as a SqlGeometry with SRID 0,
                // matching the SqlGeometry column type chosen in CreateTable. The sample POINT
                // (307040 181843) comes out as a SqlGeometry point with the same coordinates. The
                // property is read a second time here rather than reusing val.
                if (val.GetType() == typeof(DbGeometry))
                    val = SqlGeometry.STGeomFromWKB(new SqlBytes(((instance.GetPropValue(columnName) as DbGeometry)!).AsBinary()), 0);

                // The DataRow indexer checks the value against the column's type and throws
                // ArgumentException if it cannot be stored, for example when GetPropValue hands
                // back a type the column does not accept.
                row[columnName] = val;
            }

            return row;
        }

        /// <summary>
        /// Extension form of AddRow for call chains such as entity.AsDataRow(table). The returned
        /// row is still detached from the table.
        /// </summary>
        public static DataRow AsDataRow<T>(this T instance, DataTable table, CancellationToken cancellationToken = default)
            where T : IDataTableModel, new()
        {
            return AddRow(table, instance, cancellationToken);
        }

        /// <summary>
        /// Produces one item per row in row order; a table with no rows gives an empty list.
        /// Matching is by column name only, so any table works, not just those built by the
        /// factories above.
        /// </summary>
        public static List<T> AsList<T>(this DataTable dt)
        {
            var list = new List<T>();

            // Rows is non-generic as well, so each element arrives as object and is cast to
            // DataRow before mapping.
            foreach (var dr in dt.Rows)
            {
                var item = GetItem<T>((DataRow)dr);
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Maps one row to a new T by pairing each column with the property of the same name.
        /// Properties with no matching column keep the values the constructor gave them, and
        /// columns with no matching property are ignored.
        /// </summary>
        private static T GetItem<T>(DataRow dr)
        {
            var type = typeof(T);
            // Activator.CreateInstance<T> needs a public parameterless constructor. T has no new()
            // constraint here, so a type without one fails at run time with MissingMethodException
            // instead of at compile time.
            var obj = Activator.CreateInstance<T>();

            // For every column the full property list is scanned, so the cost grows with columns
            // times properties per row. The name comparison is exact and case-sensitive.
            foreach (DataColumn col in dr.Table.Columns)
                foreach (var info in type.GetProperties())
                    if (info.Name == col.ColumnName)
                    {
                        // A SqlGeometry cell is converted back to DbGeometry so it round-trips
                        // with the conversion in AddRow. DBNull cells are passed to SetValue as
                        // null, so empty cells of any type convert.
                        if (dr[col.ColumnName].GetType() == typeof(SqlGeometry))
                        {
                            // STAsBinary returns the WKB as SqlBytes, and its Buffer feeds
                            // DbGeometry.FromBinary, so a point written by AddRow comes back as a
                            // DbGeometry with the same coordinates.
                            var value = DbGeometry.FromBinary(((dr[col.ColumnName] as SqlGeometry)!).STAsBinary().Buffer);
                            info.SetValue(obj, value, null);
                        }
                        else
                            info.SetValue(obj, dr[col.ColumnName] is DBNull ? null : dr[col.ColumnName], null);
                    }

            return obj;
        }

        /// <summary>
        /// Each Get...Row method builds a fresh table through the matching factory and fills a
        /// detached row from the sample instance, so the row holds only that table's columns.
        /// </summary>
        public static class TestData
        {
            /// <summary>
            /// An expression-bodied property, so DateTime.Now is read again on every access.
            /// Destination's Date1, Date2 and Date3, for example, can differ by a few ticks, and
            /// none of them is a fixed value to compare against.
            /// </summary>
            private static DateTime _sampleDateTime => DateTime.Now;

            /// <summary>
            /// Takes the time of day from a fresh Now on each access. A clock reading of
            /// 14:30:05.123 gives the TimeSpan 14:30:05.123, and two reads in one initializer can
            /// differ slightly.
            /// </summary>
            private static TimeSpan _SampleTimeSpan => _sampleDateTime.TimeOfDay;

            /// <summary>
            /// Uses small integers for numeric fields and single letters for strings.
            /// </summary>
            public static AccessibilityBooking GetSampleAccessibilityBooking() => new()
            {
                Id = 1,
                PTNetworkId = 2,
                WheelchairBookingRequired = "a",
                BookingMethod = "b",
                BookingUrl = "c",
                Note = "d",
                TelNationalNumber = "e",
                ServiceId = 3
            };

            /// <summary>
            /// The Service property is not set on the sample, and the table excludes it anyway, so
            /// the row has ServiceId only.
            /// </summary>
            public static DataRow GetAccessibilityBookingRow() => AddRow(AccessibilityBookingTable(),
                GetSampleAccessibilityBooking());


            /// <summary>
            /// Fills every string field of the equipment record with letters a to z in the order
            /// listed.
            /// </summary>
            public static AccessVehicleEquipment GetSampleAccessVehicleEquipment() => new()
            {
                Id = 1,
                PTNetworkId = 2,
                AssistanceNeeded = "a",
                AssistedBoardingLocation = "b",
                AutomaticDoors = "c",
                BoardingHeight = "d",
                DayOffset = "e",
                EndTime = "f",
                Friday = "g",
                GapToPlatform = "h",
                GuideDogsAllowed = "i",
                HeightOfAccessArea = "j",
                Hoist = "k",
                HoistOperatingRadius = "l",
                LowFloor = "m",
                Monday = "n",
                Name = "o",
                NumberOfSteps = "p",
                Ramp = "q",
                RampBearingCapacity = "r",
                Saturday = "s",
                StartTime = "t",
                SuitableFor = "u",
                Sunday = "v",
                Thursday = "w",
                Tuesday = "x",
                Wednesday = "y",
                WidthOfAccessArea = "z"
            };

            /// <summary>
            /// Each call returns a row from a new table, so rows from two calls never belong to the
            /// same DataTable.
            /// </summary>
            public static DataRow GetAccessVehicleEquipmentRow() => AddRow(AccessVehicleEquipmentTable(),
                GetSampleAccessVehicleEquipment());


            /// <summary>
            /// Location is the only geometry set. The Field values run from 3 to 52 in the order
            /// the properties are listed, not in Field number order.
            /// </summary>
            public static Census GetSampleCensus() => new()
            {
                CensusId = 1,
                CensusHeaderId = 2,
                Code = "a",
                Field1 = 3,
                Field10 = 4,
                Field11 = 5,
                Field12 = 6,
                Field13 = 7,
                Field14 = 8,
                Field15 = 9,
                Field16 = 10,
                Field17 = 11,
                Field18 = 12,
                Field19 = 13,
                Field2 = 14,
                Field20 = 15,
                Field21 = 16,
                Field22 = 17,
                Field23 = 18,
                Field24 = 19,
                Field25 = 20,
                Field26 = 21,
                Field27 = 22,
                Field28 = 23,
                Field29 = 24,
                Field3 = 25,
                Field30 = 26,
                Field31 = 27,
                Field32 = 28,
                Field33 = 29,
                Field34 = 30,
                Field35 = 31,
                Field36 = 32,
                Field37 = 33,
                Field38 = 34,
                Field39 = 35,
                Field4 = 36,
                Field40 = 37,
                Field41 = 38,
                Field42 = 39,
                Field43 = 40,
                Field44 = 41,
                Field45 = 42,
                Field46 = 43,
                Field47 = 44,
                Field48 = 45,
                Field49 = 46,
                Field5 = 47,
                Field50 = 48,
                Field6 = 49,
                Field7 = 50,
                Field8 = 51,
                Field9 = 52,
                Location = DbGeometry.FromText("POINT (307040 181843)"),
            };

            /// <summary>
            /// During AddRow the Location value is converted through WKB into the table's
            /// SqlGeometry column.
            /// </summary>
            public static DataRow GetCensusRow() => AddRow(CensusTable(),
                GetSampleCensus());


            /// <summary>
            /// Strings run through the alphabet and continue with two-letter values from "aa".
            /// </summary>
            public static CensusFieldNames GetSampleCensusFieldNames() => new()
            {
                CensusHeaderId = 1,
                CensusFieldNamesNameId = 2,
                FieldName1 = "a",
                FieldName10 = "b",
                FieldName11 = "c",
                FieldName12 = "d",
                FieldName13 = "e",
                FieldName14 = "f",
                FieldName15 = "g",
                FieldName16 = "h",
                FieldName17 = "i",
                FieldName18 = "j",
                FieldName19 = "k",
                FieldName2 = "l",
                FieldName20 = "m",
                FieldName21 = "n",
                FieldName22 = "o",
                FieldName23 = "p",
                FieldName24 = "q",
                FieldName25 = "r",
                FieldName26 = "s",
                FieldName27 = "t",
                FieldName28 = "u",
                FieldName29 = "v",
                FieldName3 = "w",
                FieldName30 = "x",
                FieldName31 = "y",
                FieldName32 = "z",
                FieldName33 = "aa",
                FieldName34 = "ab",
                FieldName35 = "ac",
                FieldName36 = "ad",
                FieldName37 = "ae",
                FieldName38 = "af",
                FieldName39 = "ah",
                FieldName4 = "ai",
                FieldName40 = "aj",
                FieldName41 = "ak",
                FieldName42 = "al",
                FieldName43 = "am",
                FieldName44 = "an",
                FieldName45 = "ao",
                FieldName46 = "ap",
                FieldName47 = "aq",
                FieldName48 = "ar",
                FieldName49 = "as",
                FieldName5 = "at",
                FieldName50 = "au",
                FieldName6 = "av",
                FieldName7 = "aw",
                FieldName8 = "ax",
                FieldName9 = "ay"
            };

            /// <summary>
            /// The row carries CensusHeaderId, CensusFieldNamesNameId and the FieldName columns,
            /// because only CensusHeaders is excluded.
            /// </summary>
            public static DataRow GetCensusFieldNamesRow() => AddRow(CensusFieldNamesTable(),
                GetSampleCensusFieldNames());


            /// <summary>
            /// CreatedOn comes from the current clock. Extent is WKT text stored in a string
            /// column, not a geometry.
            /// </summary>
            public static CensusHeaders GetSampleCensusHeaders() => new()
            {
                CensusHeaderId = 1,
                CreatedOn = _sampleDateTime,
                Description = "a",
                Extent = "POINT (307040 181843)",
                Name = "b"
            };

            public static DataRow GetCensusHeadersRow() => AddRow(CensusHeadersTable(),
                GetSampleCensusHeaders());


            /// <summary>
            /// XCoord and YCoord are set here, but DestinationTable excludes them, so only Location
            /// carries the point into the row.
            /// </summary>
            public static Destination GetSampleDestination() => new()
            {
                DestinationId = 1,
                DestinationHeaderId = 2,
                MatchId = "1",
                Date1 = _sampleDateTime,
                Date2 = _sampleDateTime,
                Date3 = _sampleDateTime,
                Name = "a",
                Description = "b",
                Float1 = 3,
                Float2 = 4,
                Float3 = 5,
                Location = DbGeometry.FromText("POINT (307040 181843)"),
                Str1 = "c",
                Str2 = "d",
                Str3 = "e",
                Suspend = true,
                XCoord = 6,
                YCoord = 7
            };

            /// <summary>
            /// Date1 to Date3 go into the row as the separate clock readings taken when the sample
            /// was built.
            /// </summary>
            public static DataRow GetDestinationRow() => AddRow(DestinationTable(),
                GetSampleDestination());


            /// <summary>
            /// Extent is plain text, as in the other header samples.
            /// </summary>
            public static DestinationHeader GetSampleDestinationHeader() => new()
            {
                DestinationHeaderId = 1,
                CreatedOn = _sampleDateTime,
                Description = "a",
                Extent = "POINT (307040 181843)",
                Name = "b",
                Source = "c"
            };

            public static DataRow GetDestinationHeaderRow() => AddRow(DestinationHeaderTable(),
                GetSampleDestinationHeader());


            /// <summary>
            /// Both location strings are set but excluded by DRTRouteTable, so the row holds none
            /// of the pickup or drop-off geometry.
            /// </summary>
            public static DRTRoute GetSampleDRTRoute() => new()
            {
                ServiceId = 1,
                PTNetworkId = 2,
                RouteId = 3,
                StopId = 4,
                Friday = true,
                DropOffPointLocationString = "POINT (307040 181843)",
                MaximumSpeed = 5,
                Monday = true,
                NumberOfPickUps = 6,
                PickupAreaLocationString = "POINT (307040 181843)",
                ProportionateSpeed = 7,
                Saturday = true,
                Sunday = true,
                Thursday = true,
                TimeOfOperationFrom = 7,
                TimeOfOperationTo = 8,
                TreatAllPickupAreaStatus = "a",
                Tuesday = true,
                VehicleCapacity = 8,
                VehicleType = 9,
                WaitTime = 10,
                Wednesday = true
            };

            public static DataRow GetDRTRouteRow() => AddRow(DRTRouteTable(),
                GetSampleDRTRoute());


            /// <summary>
            /// Sets RoadTypeId and RoadTypeCode, both of which survive the RoadType exclusion.
            /// </summary>
            public static DRTRouteRoadSpeed GetSampleDRTRouteRoadSpeed() => new()
            {
                DRTRouteId = 1,
                DRTRouteSpeedId = 2,
                PTNetworkId = 3,
                RoadTypeId = 4,
                CarSpeed = 5,
                ReverseCarSpeed = 6,
                RoadTypeCode = 7
            };

            public static DataRow GetDRTRouteRoadSpeedRow() => AddRow(DRTRouteRoadSpeedTable(),
                GetSampleDRTRouteRoadSpeed());


            /// <summary>
            /// Fills the scalar service fields only; no network object is attached.
            /// </summary>
            public static DRTService GetSampleDRTService() => new()
            {
                ServiceId = 1,
                PTNetworkId = 2,
                OperatorId = "a",
                BookingInformation = "b",
                Notes = "c",
                Number = "d",
                OperatorLegalName = "e",
                RestrictionsOfUse = "f",
                Suspend = true,
                VehicleType = 3
            };

            public static DataRow GetDRTServiceRow() => AddRow(DRTServiceTable(),
                GetSampleDRTService());


            /// <summary>
            /// Only ids and Price are set; the StartStop and EndStop objects stay unset and are
            /// excluded from the table anyway.
            /// </summary>
            public static FareCombination GetSampleFareCombination() => new()
            {
                EndStopId = 1,
                FareCombinationId = 2,
                PTNetworkId = 3,
                StartStopId = 4,
                UserTicketId = 5,
                Price = 6,
            };

            public static DataRow GetFareCombinationRow() => AddRow(FareCombinationTable(),
                GetSampleFareCombination());


            /// <summary>
            /// Sets the two ids and the description and filename strings.
            /// </summary>
            public static FareFileSummary GetSampleFareFileSummary() => new()
            {
                PTNetworkId = 1,
                FileSummaryId = 2,
                Description = "a",
                Filename = "b",
            };

            public static DataRow GetFareFileSummaryRow() => AddRow(FareFileSummaryTable(),
                GetSampleFareFileSummary());


            /// <summary>
            /// Sets all three foreign ids, which remain columns while their objects are excluded.
            /// </summary>
            public static FarePass GetSampleFarePass() => new()
            {
                FaresPassId = 1,
                FileSummaryId = 2,
                PTNetworkId = 3,
                RouteHeaderId = 4,
                Duration = "a",
                Name = "b",
                Price = 5,
                SalesOfferPackage = "c",
                UserProfile = "d"
            };

            public static DataRow GetFarePassRow() => AddRow(FarePassTable(),
                GetSampleFarePass());


            /// <summary>
            /// Sets the scalar ticket fields; its FareCombinations collection is excluded from the
            /// table.
            /// </summary>
            public static FareUserTicket GetSampleFareUserTicket() => new()
            {
                FileSummaryId = 1,
                RouteHeaderId = 2,
                PTNetworkId = 3,
                UserTicketId = 4,
                Name = "a",
                UserProfile = "b",
                SalesOfferPackage = "c"
            };

            public static DataRow GetFareUserTicketRow() => AddRow(FareUserTicketTable(),
                GetSampleFareUserTicket());


            /// <summary>
            /// Both JourneyType and JourneyTypeEnum are set, but only the numeric JourneyType
            /// reaches the row.
            /// </summary>
            public static JourneyBreakDowns GetSampleJourneyBreakDowns() => new()
            {
                JourneyBreakDownId = 1,
                ResultHeaderId = 2,
                ResultId = 3,
                JourneyTime = 4,
                JourneyType = 5,
                JourneyTypeEnum = JourneyType.WALK_EGRESS
            };

            public static DataRow GetJourneyBreakDownsRow() => AddRow(JourneyBreakDownsTable(),
                GetSampleJourneyBreakDowns());


            /// <summary>
            /// XCoord and YCoord are dropped by OriginTable, leaving Location as the row's only
            /// position.
            /// </summary>
            public static Origin GetSampleOrigin() => new()
            {
                OriginHeaderId = 1,
                OriginId = 2,
                MatchId = "a",
                Location = DbGeometry.FromText("POINT (307040 181843)"),
                Name = "b",
                Suspend = true,
                WeightFactor = 3,
                XCoord = 4,
                YCoord = 5
            };

            public static DataRow GetOriginRow() => AddRow(OriginTable(),
                GetSampleOrigin());


            /// <summary>
            /// CreatedOn is a fresh clock reading, and Extent is WKT text kept as a string.
            /// </summary>
            public static OriginHeader GetSampleOriginHeader() => new()
            {
                OriginHeaderId = 1,
                CreatedOn = _sampleDateTime,
                Extent = "POINT (307040 181843)",
                Name = "a",
                Source = "b"
            };

            public static DataRow GetOriginHeaderRow() => AddRow(OriginHeaderTable(),
                GetSampleOriginHeader());


            /// <summary>
            /// BeginTime and EndTime are two separate reads of the time of day. WorkingDayEnum is
            /// set but excluded, so WorkingDay is the value written to the row.
            /// </summary>
            public static PTALResultHeaders GetSamplePTALResultHeaders() => new()
            {
                OriginHeaderId = 1,
                PTALResultHeaderId = 2,
                PTNetworkId = 3,
                RoadNetworkId = 4,
                BeginTime = _SampleTimeSpan,
                CreatedOn = _sampleDateTime,
                Description = "a",
                EndTime = _SampleTimeSpan,
                Extent = "POINT (307040 181843)",
                GridSize = 5,
                Name = "b",
                VehicleDistanceCatchment = "c",
                VehicleTimeReliability = "d",
                WalkSpeedWhenNotOnNetwork = 6,
                WalkVarianceWhenNotOnNetwork = 7,
                WorkingDay = 7,
                WorkingDayEnum = DayOfWeek.Monday
            };

            public static DataRow GetPTALResultHeadersRow() => AddRow(PTALResultHeadersTable(),
                GetSamplePTALResultHeaders());


            /// <summary>
            /// All three fields are numeric; the header link is not set.
            /// </summary>
            public static PTALResults GetSamplePTALResults() => new()
            {
                OriginId = 1,
                PTALResultHeaderId = 2,
                TotalAccessibilityIndex = 3
            };

            public static DataRow GetPTALResultsRow() => AddRow(PTALResultsTable(),
                GetSamplePTALResults());


            /// <summary>
            /// Only scalar fields are set; every collection is excluded by PTNetworkTable
            /// regardless.
            /// </summary>
            public static PTNetwork GetSamplePTNetwork() => new()
            {
                PTNetworkId = 1,
                CreatedOn = _sampleDateTime,
                Description = "a",
                Extent = "POINT (307040 181843)",
                Name = "b"
            };

            public static DataRow GetPTNetworkRow() => AddRow(PTNetworkTable(),
                GetSamplePTNetwork());


            /// <summary>
            /// OriginXCoord and OriginYCoord are set but excluded, while Location becomes
            /// SqlGeometry in the row.
            /// </summary>
            public static Result GetSampleResult() => new()
            {
                OriginId = 1,
                DestinationHeaderId = 2,
                DestinationId = 3,
                OriginHeaderId = 4,
                ResultHeaderId = 5,
                ResultId = 6,
                IsDirectWalk = true,
                Location = DbGeometry.FromText("POINT (307040 181843)"),
                NumberOfInterchanges = 7,
                OriginXCoord = 8,
                OriginYCoord = 9,
                TotalJourneyDistance = 10,
                TotalJourneyTime = 11,
                TotalJourneyWaitingTime = 12,
                TotalWaitingTime = 13,
                TotalWalkingTime = 13
            };

            public static DataRow GetResultRow() => AddRow(ResultTable(),
                GetSampleResult());


            /// <summary>
            /// The five WorkingPeriod times and CreatedOn are all separate Now readings. Every
            /// other field is a constant.
            /// </summary>
            public static ResultHeader GetSampleResultHeader() => new()
            {
                DestinationHeaderId = 1,
                OriginHeaderId = 2,
                PTNetworkId = 3,
                ResultHeaderId = 4,
                ResultHeaderId1 = 5,
                ResultHeaderId2 = 6,
                RoadNetworkId = 7,
                IsNumberOfDestinationPerOriginLimited = true,
                MaxInternalConnectionDistance = 8,
                AccessibilityType = "a",
                ApplyExtentToRoadNetwork = true,
                ApplyMaxNumberOfFirstStops = true,
                ApplyMaxNumberOfInterchanges = true,
                CalculationMode = "b",
                CalculationType = "c",
                CreatedOn = _sampleDateTime,
                Description = "d",
                Direction = "e",
                DistanceCatchment = 9,
                EnhancedOutput = true,
                Extent = "POINT (307040 181843)",
                ExtentBufferForRoadNetwork = 10,
                HasDistanceCatchment = true,
                HasStopClustering = true,
                HasStopFrequency = true,
                HasTimeCatchment = true,
                IgnoreValue = 11,
                InterchangePenalty = 12,
                IsODMatching = true,
                MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad = 13,
                MaxExternalConnectionDistance = 14,
                MaxNumberOfDestinationPerOrigin = 15,
                MaxNumberOfFirstStops = 16,
                MaxNumberOfInterchanges = 17,
                MaxODCrowFliesDistance = 18,
                MaxValidValue = 19,
                MinValidValue = 20,
                Name = "f",
                NormalizeRoads = true,
                ReturnAccessibleResultOnly = true,
                SelectedDRTServices = "h",
                SelectedPTVehicleTypes = "i",
                SpeedColumn = "j",
                StopClusteringAccuracy = 21,
                StopFrequencyPerHour = 22,
                StopHoppingPenalty = 23,
                TimeCatchment = 24,
                UseRoadNetworkForInternalInterchange = true,
                WalkSpeedWhenNotOnNetwork = 25,
                WalkVarianceWhenNotOnNetwork = 26,
                WorkingPeriodArrivalTime = _sampleDateTime,
                WorkingPeriodDepartureTime = _sampleDateTime,
                WorkingPeriodReturnArrivalTime = _sampleDateTime,
                WorkingPeriodReturnDepartureTime = _sampleDateTime,
                WorkingPeriodWeekDay = "k"
            };

            /// <summary>
            /// ResultHeaderId1 and ResultHeaderId2 are written as their own columns next to
            /// ResultHeaderId.
            /// </summary>
            public static DataRow GetResultHeaderRow() => AddRow(ResultHeaderTable(),
                GetSampleResultHeader());


            /// <summary>
            /// Path is an ordinary string field and survives into the row.
            /// </summary>
            public static RoadNetwork GetSampleRoadNetwork() => new()
            {
                RoadNetworkId = 1,
                CreatedOn = _sampleDateTime,
                Description = "a",
                Extent = "POINT (307040 181843)",
                Name = "b",
                Path = "c"
            };

            public static DataRow GetRoadNetworkRow() => AddRow(RoadNetworkTable(),
                GetSampleRoadNetwork());


            /// <summary>
            /// ShortRoadLinkId and HasRestriction are given values, but RoadNetworkFeatureTable
            /// excludes both, so the row omits them.
            /// </summary>
            public static RoadNetworkFeature GetSampleRoadNetworkFeature() => new()
            {
                RoadNetworkId = 1,
                RoadFeatureId = 2,
                RoadLinkId = "a",
                ShortRoadLinkId = "b",
                Name = "c",
                AGradeSeparation = 3,
                BGradeSeparation = 4,
                Car2 = 5,
                Car3 = 6,
                Car4 = 7,
                Car5 = 8,
                Car6 = 9,
                CarSpeed = 10,
                Code = 11,
                CycleSpeed = 12,
                Direction = 13,
                HasRestriction = 14,
                Length = 15,
                Location = DbGeometry.FromText("POINT (307040 181843)"),
                Nature = 16,
                Number = "d",
                RevCar2 = 17,
                RevCar3 = 18,
                RevCar4 = 19,
                RevCar5 = 20,
                RevCar6 = 21,
                ReverseCarSpeed = 22,
                ReverseCycleSpeed = 23,
                ReverseWalkSpeed = 24,
                Type = 25,
                USRN = "e",
                WalkSpeed = 26,
            };

            public static DataRow GetRoadNetworkFeatureRow() => AddRow(RoadNetworkFeatureTable(),
                GetSampleRoadNetworkFeature());


            /// <summary>
            /// All ids and codes are set; the parent feature object is not.
            /// </summary>
            public static RoadNetworkFeatureRestriction GetSampleRoadNetworkFeatureRestriction() => new()
            {
                RoadFeatureId = 1,
                RoadFeatureRestrictionId = 2,
                RoadNetworkId = 3,
                SecondLinkId = "a",
                EffectedHead = 4,
                Instruction = 5,
                SecondLinkEffectedHead = 6
            };

            public static DataRow GetRoadNetworkFeatureRestrictionRow() => AddRow(RoadNetworkFeatureRestrictionTable(),
                GetSampleRoadNetworkFeatureRestriction());


            /// <summary>
            /// Sets RoadTypeId while the RoadType object stays unset and excluded.
            /// </summary>
            public static RoadNetworkGlobalAreaCaches GetSampleRoadNetworkGlobalAreaCaches() => new()
            {
                Id = 1,
                RoadNetworkId = 2,
                RoadTypeId = 3,
                ReverseSpeed = 4,
                RoadNetworkVehicleTypeValue = 5,
                Speed = 6
            };

            public static DataRow GetRoadNetworkGlobalAreaCachesRow() => AddRow(RoadNetworkGlobalAreaCachesTable(),
                GetSampleRoadNetworkGlobalAreaCaches());


            /// <summary>
            /// Fills every speed and Car/RevCar field with distinct integers from 2 to 18.
            /// </summary>
            public static RoadType GetSampleRoadType() => new()
            {
                Id = 1,
                Car2 = 2,
                Car3 = 3,
                Car4 = 4,
                Car5 = 5,
                Car6 = 6,
                CarSpeed = 7,
                Code = 8,
                CycleSpeed = 9,
                Name = "a",
                RevCar2 = 10,
                RevCar3 = 11,
                RevCar4 = 12,
                RevCar5 = 13,
                RevCar6 = 14,
                ReverseCarSpeed = 15,
                ReverseCycleSpeed = 16,
                ReverseWalkSpeed = 17,
                WalkSpeed = 18
            };

            public static DataRow GetRoadTypeRow() => AddRow(RoadTypeTable(),
                GetSampleRoadType());


            /// <summary>
            /// Sets only the three scalar fields that RouteDirectionTable keeps.
            /// </summary>
            public static RouteDirection GetSampleRouteDirection() => new()
            {
                PTNetworkId = 1,
                RouteDirectionId = 2,
                Name = "a"
            };

            public static DataRow GetRouteDirectionRow() => AddRow(RouteDirectionTable(),
                GetSampleRouteDirection());


            /// <summary>
            /// Sets the four ids plus Code, Description, Suspend and NumberOfStops, all of which
            /// remain columns.
            /// </summary>
            public static RouteHeader GetSampleRouteHeader() => new()
            {
                RouteDirectionId = 1,
                PTNetworkId = 2,
                RouteHeaderId = 3,
                ServiceId = 4,
                Code = "a",
                Description = "b",
                Suspend = true,
                NumberOfStops = 5
            };

            public static DataRow GetRouteHeaderRow() => AddRow(RouteHeaderTable(),
                GetSampleRouteHeader());


            /// <summary>
            /// StopSequence is the only non-id value set.
            /// </summary>
            public static RouteStop GetSampleRouteStop() => new()
            {
                RouteHeaderId = 1,
                PTNetworkId = 2,
                RouteStopId = 3,
                StopId = 4,
                StopSequence = 5
            };

            public static DataRow GetRouteStopRow() => AddRow(RouteStopTable(),
                GetSampleRouteStop());


            /// <summary>
            /// Sets both route-stop ids, which are kept as columns, and a numeric Cost.
            /// </summary>
            public static RouteStopDistances GetSampleRouteStopDistances() => new()
            {
                PTNetworkId = 1,
                RouteHeaderId = 2,
                DestinationRouteStopId = 3,
                OriginRouteStopId = 4,
                RouteStopDistanceId = 5,
                Cost = 6
            };

            public static DataRow GetRouteStopDistancesRow() => AddRow(RouteStopDistancesTable(),
                GetSampleRouteStopDistances());


            /// <summary>
            /// Sets the equipment and facility ids that ServiceTable keeps, and reads the clock
            /// twice for ImportedDate and LastUpdatedDate.
            /// </summary>
            public static Service GetSampleService() => new()
            {
                PTNetworkId = 1,
                AccessVehicleEquipmentId = 2,
                OperatorId = "a",
                ServiceAssistanceServiceId = 3,
                ServiceId = 4,
                ServiceServiceFacilitySetId = 5,
                VehiclePassengerInfoEquipmentId = 6,
                WheelchairVehicleEquipmentId = 7,
                ImportedDate = _sampleDateTime,
                Description = "b",
                HeadSign = "c",
                LastUpdatedDate = _sampleDateTime,
                NameOnVehicle = "d",
                Notes = "e",
                Number = "f",
                NumberOnVehicle = "h",
                OperatorLegalName = "i",
                Route = "j",
                Suspend = true,
                VehicleType = 8,
                VehicleTypeCode = "k",
                WheelchairAccessible = "l"
            };

            public static DataRow GetServiceRow() => AddRow(ServiceTable(),
                GetSampleService());


            /// <summary>
            /// Fills every assistance field with letters a to r.
            /// </summary>
            public static ServiceAssistanceService GetSampleServiceAssistanceService() => new()
            {
                PTNetworkId = 1,
                ServiceAssistanceServiceId = 2,
                ServiceId = 3,
                AccessibilityTools = "a",
                AccessibilityTrainedStaff = "b",
                AssistanceAvailability = "c",
                AssistanceServiceType = "d",
                DayOffset = "e",
                EmergencyServices = "f",
                EndTime = "g",
                Friday = "h",
                Languages = "i",
                Monday = "j",
                Name = "k",
                Saturday = "l",
                Staffing = "m",
                StartTime = "n",
                Sunday = "o",
                Thursday = "p",
                Tuesday = "q",
                Wednesday = "r"
            };

            public static DataRow GetServiceAssistanceServiceRow() => AddRow(ServiceAssistanceServiceTable(),
                GetSampleServiceAssistanceService());


            /// <summary>
            /// Sets the seven facility list strings that ServiceServiceFacilitySetTable keeps.
            /// </summary>
            public static ServiceServiceFacilitySet GetSampleServiceServiceFacilitySet() => new()
            {
                PTNetworkId = 1,
                ServiceId = 2,
                ServiceServiceFacilitySetId = 3,
                ReservationFacilityList = "a",
                SanitaryFacilityList = "b",
                PassengerCommsFacilityList = "c",
                NuisanceFacilityList = "d",
                LuggageCarriageFacilityList = "e",
                CateringFacilityList = "f",
                AccommodationFacilityList = "g"
            };

            public static DataRow GetServiceServiceFacilitySetRow() => AddRow(ServiceServiceFacilitySetTable(),
                GetSampleServiceServiceFacilitySet());


            /// <summary>
            /// TripHeader_PTNetworkId and TripHeader_TripHeaderId are set and, because of exact
            /// name matching, survive into the row.
            /// </summary>
            public static ServiceUsages GetSampleServiceUsages() => new()
            {
                ResultHeaderId = 1,
                ServiceUsageId = 2,
                TripHeaderId = 3,
                TripHeader_PTNetworkId = 4,
                TripHeader_TripHeaderId = 5,
                Frequency = 6
            };

            public static DataRow GetServiceUsagesRow() => AddRow(ServiceUsagesTable(),
                GetSampleServiceUsages());


            /// <summary>
            /// XCoord and YCoord are set but excluded by StopTable.
            /// </summary>
            public static Stop GetSampleStop() => new()
            {
                PTNetworkId = 1,
                StopId = 2,
                Code = "a",
                Location = DbGeometry.FromText("POINT (307040 181843)"),
                Name = "b",
                Suspend = true,
                Town = "c",
                XCoord = 3,
                YCoord = 4
            };

            public static DataRow GetStopRow() => AddRow(StopTable(),
                GetSampleStop());


            /// <summary>
            /// Fills every accessibility field with letters a to v.
            /// </summary>
            public static StopAccessibility GetSampleStopAccessibility() => new()
            {
                Id = 1,
                PTNetworkId = 2,
                AssistanceAvailability = "a",
                AudibleSignalsAvailable = "b",
                DayOffset = "c",
                EndTime = "d",
                EscalatorFreeAccess = "e",
                Friday = "f",
                InfoUrl = "g",
                LiftFreeAccess = "h",
                MobilityImpairedAccess = "i",
                Monday = "j",
                Note = "k",
                OperatorRef = "l",
                Saturday = "m",
                ServicesAtStopAreNormallyAccessible = "n",
                StartTime = "o",
                StepFreeAccess = "p",
                Sunday = "q",
                Thursday = "r",
                Tuesday = "s",
                VisualSignsAvailable = "t",
                Wednesday = "u",
                WheelchairAccess = "v"
            };

            public static DataRow GetStopAccessibilityRow() => AddRow(StopAccessibilityTable(),
                GetSampleStopAccessibility());


            /// <summary>
            /// UniqueCode is set here, but TripHeaderTable excludes it, so the row does not carry
            /// it. StartDate and EndDate are separate clock reads.
            /// </summary>
            public static TripHeader GetSampleTripHeader() => new()
            {
                PTNetworkId = 1,
                RouteHeaderId = 2,
                TripHeaderAssistanceServiceId = 3,
                TripHeaderId = 4,
                TripHeaderServiceFacilitySetId = 5,
                BankHoliday = "a",
                Saturday = "b",
                Monday = "c",
                Friday = "d",
                Code = "e",
                EndDate = _sampleDateTime,
                StartDate = _sampleDateTime,
                Sunday = "f",
                Suspend = true,
                Thursday = "g",
                Tuesday = "h",
                UniqueCode = "i",
                Wednesday = "j"
            };

            public static DataRow GetTripHeaderRow() => AddRow(TripHeaderTable(),
                GetSampleTripHeader());


            /// <summary>
            /// The properties are listed out of alphabetical order, which has no effect because
            /// AddRow reads by column name.
            /// </summary>
            public static TripHeaderAssistanceService GetSampleTripHeaderAssistanceService() => new()
            {
                PTNetworkId = 1,
                TripHeaderAssistanceServiceId = 2,
                TripHeaderId = 3,
                Wednesday = "a",
                Tuesday = "b",
                Thursday = "c",
                AccessibilityTools = "d",
                AccessibilityTrainedStaff = "e",
                AssistanceAvailability = "f",
                AssistanceServiceType = "g",
                DayOffset = "h",
                EmergencyServices = "i",
                EndTime = "j",
                Friday = "k",
                Languages = "l",
                Monday = "m",
                Name = "n",
                Saturday = "o",
                Staffing = "p",
                StartTime = "q",
                Sunday = "r"
            };

            public static DataRow GetTripHeaderAssistanceServiceRow() => AddRow(TripHeaderAssistanceServiceTable(),
                GetSampleTripHeaderAssistanceService());


            /// <summary>
            /// Fills the eight facility strings and FareClasses.
            /// </summary>
            public static TripHeaderServiceFacilitySet GetSampleTripHeaderServiceFacilitySet() => new()
            {
                PTNetworkId = 1,
                TripHeaderId = 2,
                TripHeaderServiceFacilitySetId = 3,
                AccommodationFacilityList = "a",
                CateringFacilityList = "b",
                FareClasses = "c",
                LuggageCarriageFacilityList = "d",
                NuisanceFacilityList = "e",
                PassengerCommsFacilityList = "f",
                ReservationFacilityList = "g",
                SanitaryFacilityList = "h"
            };

            public static DataRow GetTripHeaderServiceFacilitySetRow() => AddRow(TripHeaderServiceFacilitySetTable(),
                GetSampleTripHeaderServiceFacilitySet());


            /// <summary>
            /// ArrivalTime and DepartureTime are plain numbers here, not TimeSpan values.
            /// </summary>
            public static TripTime GetSampleTripTime() => new()
            {
                TripHeaderId = 1,
                PTNetworkId = 2,
                StopAccessibilityId = 3,
                StopId = 4,
                TripTimeId = 5,
                ArrivalTime = 6,
                DepartureTime = 7
            };

            public static DataRow GetTripTimeRow() => AddRow(TripTimeTable(),
                GetSampleTripTime());


            /// <summary>
            /// Fills every passenger-info field with letters.
            /// </summary>
            public static VehiclePassengerInfoEquipment GetSampleVehiclePassengerInfoEquipment() => new()
            {
                Id = 1,
                PTNetworkId = 2,
                AccessibilityInfo = "a",
                DayOffset = "b",
                EndTime = "c",
                Friday = "d",
                Monday = "e",
                Name = "f",
                PassengerInfo = "h",
                Saturday = "i",
                StartTime = "j",
                Sunday = "k",
                Thursday = "l",
                Tuesday = "m",
                Wednesday = "n"
            };

            public static DataRow GetVehiclePassengerInfoEquipmentRow() => AddRow(VehiclePassengerInfoEquipmentTable(),
                GetSampleVehiclePassengerInfoEquipment());


            /// <summary>
            /// Both properties become columns, since VehicleTypeTable passes no exclusions.
            /// </summary>
            public static VehicleType GetSampleVehicleType() => new()
            {
                Id = 1,
                Name = "a"
            };

            public static DataRow GetVehicleTypeRow() => AddRow(VehicleTypeTable(),
                GetSampleVehicleType());


            /// <summary>
            /// Holds coordinates as plain numbers with no geometry, so AddRow performs no
            /// conversion for this entity.
            /// </summary>
            public static VwResultReport GetSampleVwResultReport() => new()
            {
                DestinationId = 1,
                OriginId = 2,
                ResultHeaderId = 3,
                ResultId = 4,
                DestinationDescription = "a",
                DestinationName = "b",
                DestinationXCoord = 5,
                DestinationYCoord = 6,
                OriginName = "c",
                OriginXCoord = 7,
                OriginYCoord = 8,
                TotalJourneyTime = 9
            };

            /// <summary>
            /// The returned row belongs to the table named "vwResultReport".
            /// </summary>
            public static DataRow GetVwResultReportRow() => AddRow(VwResultReportTable(),
                GetSampleVwResultReport());


            /// <summary>
            /// Fills every wheelchair field with letters a to r.
            /// </summary>
            public static WheelchairVehicleEquipment GetSampleWheelchairVehicleEquipment() => new()
            {
                Id = 1,
                PTNetworkId = 2,
                BookingNumber = "a",
                BookingRequired = "b",
                DayOffset = "c",
                EndTime = "d",
                Friday = "e",
                HeightOfAccessArea = "f",
                Monday = "g",
                Name = "h",
                NumberOfWheelChairAreas = "i",
                Saturday = "j",
                StartTime = "k",
                SuitableFor = "l",
                Sunday = "m",
                Thursday = "n",
                Tuesday = "o",
                Wednesday = "p",
                WheelchairTurningCircle = "q",
                WidthOfAccessArea = "r"
            };

            /// <summary>
            /// Like every Get...Row method here, returns a detached row from a newly built table.
            /// </summary>
            public static DataRow GetWheelchairVehicleEquipmentRow() => AddRow(WheelchairVehicleEquipmentTable(),
                GetSampleWheelchairVehicleEquipment());
        }
    }
}
