/*
 * Exposes census data for the active project: it lists census headers and their field names,
 * builds an in-memory map layer from census rows, renames headers, and hands import, report,
 * contour and CSV work to an import service and a report service that the constructor creates.
 * Field labels live in FieldName1 to FieldName50 on a CensusFieldNames row, and values live in the
 * matching Field1 to Field50 properties on each Census row. Both are read by reflection through a
 * "FieldName{n}" or "Field{n}" string, so GetDataSource depends on FillColumns adding columns in
 * the same order as the values it later appends. A DbDataReader extension at the end maps reader
 * rows onto objects by property name.
 */
using AutoMapper;
using Core.Contract;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Extensions;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Params;
using Core.Contract.Sources;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Contract.Spitfire.Demographic;
using Core.Contract.Spitfire.ObservableObjects;
using Core.Contract.Styles;
using PointMap.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ThinkGeo.Core;
using GARLELIO.Services.Data.Entities;
using AreaStyle = Core.Contract.Styles.AreaStyle;
using GenericStatus = GARLELIO.Services.Data.Contract.Entities.RowStatus;

namespace Core.Service.Spitfire
{
    /// <summary>
    /// Pairs an area name with a list of numeric values.
    /// </summary>
    public class PerAreaReportResult
    {
        public PerAreaReportResult()
        {
            // Values starts as an empty list, so callers can add to it at once without a null
            // check.
            Values = new List<double>();
        }
        public string AreaName { get; set; }
        public List<double> Values { get; set; }
    }
    public class CensusService : BaseService, ICensusService
    {
        /// <summary>
        /// Both helper services are created once per CensusService instance and reused for every
        /// forwarded call. The read-only properties below return these same instances.
        /// </summary>
        private readonly CensusImportService _censusImportService;
        private readonly CensusReportService _censusReportService;
        public CensusService()
        {
            _censusReportService = new CensusReportService();
            _censusImportService = new CensusImportService();
        }
        public CensusImportService CensusImportService
        {
            get { return _censusImportService; }
        }

        public CensusReportService CensusReportService
        {
            get { return _censusReportService; }
        }

        /// <summary>
        /// Adds one double column per field label, in order from FieldName1, and stops at the first
        /// null label, so any labels after a gap are ignored. The return value is one past the last
        /// index added, and callers use it as an exclusive bound. If FieldName3 is null, columns
        /// come from FieldName1 and FieldName2 and the method returns 3. If all 50 labels are set,
        /// the loop never breaks and the initial 51 is returned. If FieldName1 is null, it returns
        /// 1 and no field columns exist.
        /// </summary>
        private static int FillColumns(CensusFieldNames header, System.Data.DataTable datatable)
        {
            int columnCount = 51;
            for (var i = 1; i <= 50; i++)
            {
                string columnName = string.Format("FieldName{0}", i);
                // The label text itself becomes the column name. Two equal labels would make
                // DataTable.Columns.Add throw a DuplicateNameException.
                object columnValue = PropertyReflectionHelper.GetPropValue(header, columnName);

                if (columnValue != null)
                {
                    datatable.Columns.Add(new System.Data.DataColumn(columnValue.ToString(), typeof(double)));
                }
                else
                {
                    columnCount = i;
                    break;
                }
            }

            return columnCount;
        }

        /// <summary>
        /// Unpacks the argument object and forwards it to the report service. No work is done here.
        /// </summary>
        public StringBuilder CencusToOriginAsCSV(CencusToOriginAsCSVArgs cencusToOriginAsCSVArgs, CancellationToken cancellationToken = default)
        {
            return _censusReportService.CencusToOriginCsv(cencusToOriginAsCSVArgs.CensusOrigins, cencusToOriginAsCSVArgs.CalculationMode, cencusToOriginAsCSVArgs.IsDistanceCalculation, cancellationToken);
        }
        public StringBuilder ContourPointsByDestinationAsCSV(ContourPointsByDestinationAsCSVArgs contourPointsByDestinationAsCSVArgs, CancellationToken cancellationToken = default)
        {
            return _censusReportService.ContourPointsByDestinationAsCsv(contourPointsByDestinationAsCSVArgs.Points, cancellationToken);
        }

        /// <summary>
        /// Forwards each contour argument to the report service unchanged and returns its result as
        /// is.
        /// </summary>
        public Dictionary<int, List<PointShape>> CreateContour(CensusCreateContourArgs censusCreateContourArgs, CancellationToken cancellationToken = default)
        {
            return _censusReportService.CreateContour(censusCreateContourArgs.OriginWithCensusInfo, censusCreateContourArgs.Catchment, censusCreateContourArgs.ResultHeaderId, censusCreateContourArgs.DestinationHeaderId, censusCreateContourArgs.IgnoreValue, censusCreateContourArgs.MaxDummyDistance, cancellationToken);
        }

        public void GenerateReport(Dictionary<int?, CensusOriginContract> originWithCensusInfo, DemographicReportArgs demographicReportArgs, CancellationToken cancellationToken = default)
        {
            _censusReportService.GenerateReport(originWithCensusInfo, demographicReportArgs, cancellationToken);
        }
        /// <summary>
        /// Returns only active headers, newest first by descending id, projected to contracts
        /// inside the query. ToList runs the query before the context is disposed at the end of the
        /// using block. A deferred query returned from here would run against a disposed context.
        /// </summary>
        public IList<CensusHeaderContract> GetAll()
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return dbContext.CensusHeaders.Where(x => x.Status == GenericStatus.Active).OrderByDescending(x => x.CensusHeaderId).Select(x => new CensusHeaderContract
                {
                    Name = x.Name,
                    HeaderId = x.CensusHeaderId,
                    Description = x.Description,
                    Extent = x.Extent
                }).ToList();
            }
        }

        /// <summary>
        /// Lists every non-null label among the 50 slots, each with the key "FieldN" and the header
        /// id. Unlike FillColumns, each slot is checked on its own, so a null in one slot does not
        /// hide later ones. An unknown header id makes Find return null and the next member access
        /// throws. A header with no field-name row makes First throw.
        /// </summary>
        public IEnumerable<CensusFieldInfo> GetAllCensusFieldNames(int selectedCensusHeaderId)
        {
            CensusFieldNames censusFields;
            List<CensusFieldInfo> censusFieldInfoList = new List<CensusFieldInfo>();
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                censusFields = dbContext.CensusHeaders.Find(selectedCensusHeaderId).CensusFieldNames.First();
            }

            // The "FieldN" key matches the Census property name that GetDataSource reads by
            // reflection for the same slot.
            if (censusFields.FieldName1 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName1, "Field1", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName2 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName2, "Field2", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName3 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName3, "Field3", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName4 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName4, "Field4", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName5 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName5, "Field5", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName6 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName6, "Field6", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName7 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName7, "Field7", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName8 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName8, "Field8", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName9 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName9, "Field9", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName10 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName10, "Field10", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName11 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName11, "Field11", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName12 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName12, "Field12", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName13 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName13, "Field13", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName14 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName14, "Field14", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName15 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName15, "Field15", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName16 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName16, "Field16", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName17 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName17, "Field17", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName18 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName18, "Field18", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName19 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName19, "Field19", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName20 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName20, "Field20", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName21 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName21, "Field21", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName22 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName22, "Field22", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName23 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName23, "Field23", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName24 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName24, "Field24", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName25 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName25, "Field25", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName26 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName26, "Field26", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName27 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName27, "Field27", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName28 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName28, "Field28", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName29 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName29, "Field29", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName30 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName30, "Field30", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName31 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName31, "Field31", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName32 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName32, "Field32", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName33 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName33, "Field33", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName34 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName34, "Field34", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName35 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName35, "Field35", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName36 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName36, "Field36", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName37 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName37, "Field37", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName38 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName38, "Field38", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName39 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName39, "Field39", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName40 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName40, "Field40", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName41 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName41, "Field41", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName42 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName42, "Field42", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName43 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName43, "Field43", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName44 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName44, "Field44", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName45 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName45, "Field45", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName46 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName46, "Field46", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName47 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName47, "Field47", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName48 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName48, "Field48", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName49 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName49, "Field49", censusFields.CensusHeaderId));
            }
            if (censusFields.FieldName50 != null)
            {
                censusFieldInfoList.Add(new CensusFieldInfo(censusFields.FieldName50, "Field50", censusFields.CensusHeaderId));
            }

            return censusFieldInfoList.ToList();
        }

        /// <summary>
        /// Builds a region layer with one row per census record that has a location string,
        /// carrying its id, shape, code and one double per field column. The geometry column gets a
        /// fresh GUID as its name, so it cannot clash with a column named after a census label.
        /// </summary>
        public IDataSource GetDataSource(CensusHeaderContract censusHeaderContract, string layerId, int projectProjection)
        {
            string geometryColumnName = Guid.NewGuid().ToString();
            System.Data.DataTable datatable;
            datatable = new DataTable("Census");
            // Column order matters: Rows.Add below fills columns by position. The first three
            // values must stay CensusId, shape, Code, followed by the field values in the order
            // FillColumns added them.
            datatable.Columns.Add("CensusId");
            datatable.Columns.Add(geometryColumnName, typeof(BaseShape));
            datatable.Columns.Add("Code");
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Loads the label row without change tracking. First throws if the header has no
                // field-name row.
                var headers2 = dbContext.CensusFieldNames.AsNoTracking().Where(name => name.CensusHeaderId == censusHeaderContract.HeaderId).ToList().First();

                int columnCount = FillColumns(headers2, datatable);

                // Every census row for the header is loaded into memory before filtering, because
                // the location check happens in the loop below.
                List<Census> CensusWithLocationString = dbContext.Censuses.AsNoTracking().Where(x => x.CensusHeaderId == censusHeaderContract.HeaderId).ToList();
                foreach (var item in CensusWithLocationString)
                {
                    // Rows with a null or empty location string are skipped, because a shape
                    // cannot be built for them.
                    if (!string.IsNullOrEmpty(item.LocationString))
                    {
                        // The location string is parsed into a ThinkGeo shape. Malformed text
                        // throws here and aborts the whole layer.
                        List<object> objList = new List<object>() { item.CensusId, BaseShape.CreateShapeFromWellKnownData(item.LocationString), item.Code };
                        // Uses the exclusive bound from FillColumns. With columnCount 3, only
                        // Field1 and Field2 are read, which matches the two label columns added.
                        for (int i = 1; i < columnCount; i++)
                        {
                            string columnName = string.Format("Field{0}", i);
                            double columnValue = Convert.ToDouble(PropertyReflectionHelper.GetPropValue(item, columnName));
                            objList.Add(columnValue);
                        }
                        datatable.Rows.Add(objList.ToArray());
                    }
                }
            }

            datatable.AddIndexColumn();
            // The project projection is passed as both projection arguments.
            var centerToCenterLayer = new InMemoryVectorSource(datatable, geometryColumnName, new ProjectionArgs(projectProjection, projectProjection))
            {
                DisplayName = censusHeaderContract.Name,
                Id = layerId,
                Style = new AreaStyle(),
                VectorType = Core.Common.Enumerations.VectorType.Region,
            };

            return centerToCenterLayer;
        }

        public ImportDemographicResult Import(ImportDemographicParams importDemographicParams, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            return _censusImportService.Import(importDemographicParams, busyMessage, cancellationToken);
        }
        /// <summary>
        /// Awaits the report service's mapping and returns its dictionary unchanged.
        /// </summary>
        public async Task<Dictionary<int?, CensusOriginContract>> MapCensusAreaToOrigin(IList<CensusFieldInfo> selectedFields, int originHeaderId, int ignoreValue, CancellationToken cancellationToken = default)
        {
            return await _censusReportService.MapCensusAreaToOrigin(selectedFields, originHeaderId, ignoreValue, cancellationToken);
        }
        /// <summary>
        /// Changes only the name and description of an existing header and saves them at once.
        /// </summary>
        public void Update(SpitfirerHeaderInformation spitfirerHeaderInformation)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                int census_id = Convert.ToInt32(spitfirerHeaderInformation.Id);
                // Find returns null for an unknown id, so the next line throws.
                var census_header = dbContext.CensusHeaders.Find(census_id);
                census_header.Description = spitfirerHeaderInformation.Description;
                census_header.Name = spitfirerHeaderInformation.Name;
                dbContext.SaveChanges();
            }
        }
    }

    public static class DataReaderExtensions
    {
        /// <summary>
        /// Creates one T per reader row and sets each writable public property whose name matches a
        /// column, ignoring case. Returns null, not an empty list, when the reader is null or has
        /// no rows, so callers must check for null.
        /// </summary>
        public static List<T> MapToList<T>(this System.Data.Common.DbDataReader dr) where T : new()
        {
            if (dr != null && dr.HasRows)
            {
                Type businessEntityType = typeof(T);
                List<T> entities = new List<T>();
                // The property lookup is built once per call and keyed by upper-cased name, which
                // makes column matching case-insensitive. Two properties whose names differ only
                // by case would make ToDictionary throw.
                var hashtable = businessEntityType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).ToDictionary(p => p.Name.ToUpper());
                while (dr.Read())
                {
                    T newObject = new T();
                    for (int index = 0; index < dr.FieldCount; index++)
                    {
                        // Columns without a matching property are skipped silently.
                        if (hashtable.ContainsKey(dr.GetName(index).ToUpper()))
                        {
                            System.Reflection.PropertyInfo info = hashtable[dr.GetName(index).ToUpper()];
                            if ((info != null) && info.CanWrite)
                            {
                                var val = dr.GetValue(index);
                                // For Nullable<T> properties the raw value is set without
                                // conversion, so the reader's type must already match the
                                // underlying type. For example, an Int64 column cannot fill an
                                // int? property.
                                if (Nullable.GetUnderlyingType(info.PropertyType) != null)
                                {
                                    info.SetValue(newObject, (val == DBNull.Value) ? null : val, null);
                                }
                                else
                                {
                                    // Other properties go through Convert.ChangeType, so an Int64
                                    // column can fill an int property. Setting null on a
                                    // non-nullable value-type property through reflection stores
                                    // that type's default, so DBNull becomes 0 for an int.
                                    info.SetValue(newObject, val == DBNull.Value ? null : Convert.ChangeType(val, info.PropertyType), null);
                                }
                            }
                        }
                    }
                    entities.Add(newObject);
                }
                return entities;
            }

            return null;
        }
    }
}
