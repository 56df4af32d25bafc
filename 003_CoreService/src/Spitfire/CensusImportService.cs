/*
 * Imports a census source table into the database, joining each row to a shape-file feature by a
 * shared code. Import first reads every feature of the feature layer into _features, keyed by the
 * lower-cased value of the selected shape-file column. It then inserts a CensusHeaders row to get
 * the header id that every later row carries. SaveCensusValues turns source rows into Census rows
 * and bulk copies them in batches, SaveCensusFieldNames stores the distinct field names, and the
 * spatial index is rebuilt. The header is flagged Complete on success, or Incomplete when the
 * import is cancelled.
 */
using Autofac;
using Basemap.IO.Core.Extensions;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Extensions;
using Core.Contract.Params;
using Core.Contract.Spitfire.DataTransferObjects;
using Core.Service.Extensions;
using PointMap.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Spatial;
using System.Linq;
using System.Threading;
using System.Windows;
using ThinkGeo.Core;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;

namespace Core.Service.Spitfire
{
    public class CensusImportService : HeaderedBaseService
    {
        /// <summary>
        /// Projected features keyed by lower-cased join code, filled by ReadFeatures and read by
        /// GetLocationFromShapeFile. It is not cleared between Import calls, so entries from an
        /// earlier import on the same instance remain unless a later feature has the same key.
        /// </summary>
        readonly Dictionary<string, Feature> _features;

        Dictionary<string, string> _importFeatureExceptions;

        public CensusImportService()
        {
            _features = new Dictionary<string, Feature>();
        }

        /// <summary>
        /// Maps the i-th name to property FieldName{i+1} by reflection, so names ["Pop", "Age"] set
        /// FieldName1 = "Pop" and FieldName2 = "Age". A list longer than the number of FieldName
        /// properties throws ArgumentNullException at the first index that has no property.
        /// </summary>
        static CensusFieldNames GetCensusFieldNames(IList<string> censusNames, int censusHeaderId,
            CancellationToken cancellationToken)
        {
            var censusFieldNames = new CensusFieldNames { CensusHeaderId = censusHeaderId };
            var type = censusFieldNames.GetType();
            for (var i = 0; i < censusNames.Count; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var fieldName = $@"FieldName{i + 1}";
                var value = censusNames[i];

                var fieldNameProperty = type.GetProperty(fieldName);
                if (fieldNameProperty == null)
                {
                    throw new ArgumentNullException($@"Could not find property name '{fieldName}' in CensusFieldNames");
                }
                fieldNameProperty.SetValue(censusFieldNames, value);
            }

            return censusFieldNames;
        }

        /// <summary>
        /// Lower-casing the code matches the keys written by ReadFeatures, so the join ignores
        /// case; a code with no feature yields a null location rather than an error.
        /// </summary>
        DbGeometry GetLocationFromShapeFile(string code)
        {
            return _features.ContainsKey(code.ToLower())
                ? _features[code.ToLower()].ToDbGeometry()
                : null;
        }

        CensusHeaders InsertCensusHeader(ImportDemographicParams importDemographicParams)
        {
            // The layer is opened here only to read its bounding box, which becomes the header's
            // Extent as well-known text.
            importDemographicParams.FeatureLayer.Open();
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var census = new CensusHeaders
                {
                    CreatedOn = DateTime.Now,
                    Name = importDemographicParams.CensusHeaderContract.Name,
                    Description = importDemographicParams.CensusHeaderContract.Description,
                    Extent = importDemographicParams.FeatureLayer.GetBoundingBox().GetWellKnownText()
                };
                dbContext.CensusHeaders.Add(census);
                // SaveChanges fills in the generated CensusHeaderId that Import passes to every
                // Census and CensusFieldNames row.
                dbContext.SaveChanges();
                importDemographicParams.FeatureLayer.Close();
                return census;
            }
        }

        void JoinAndCopyToDB(ImportDemographicParams importDemographicParams,
            int censusHeaderId,
            IBusyMessage busyMessage,
            CancellationToken cancellationToken)
        {
            // Values are saved first because this call returns the field names that
            // SaveCensusFieldNames then stores.
            var censusValues = SaveCensusValues(importDemographicParams, censusHeaderId, busyMessage, cancellationToken);
            SaveCensusFieldNames(censusValues, censusHeaderId, cancellationToken);

            BulkCopyService.ClearNotifications();

            // Rebuilt only after all rows are copied, so the index covers the new data.
            DatabaseService.RebuildSpatialIndex("dbo.CensusHeaders", busyMessage);
        }

        IList<string> SaveCensusValues(ImportDemographicParams importDemographicParams,
            int censusHeaderId,
            IBusyMessage busyMessage, CancellationToken cancellationToken)
        {
            // Keyed by original column name to pick which source columns are imported; duplicate
            // original names make ToDictionary throw.
            var columnToKeep = importDemographicParams.DemographicFields.ToDictionary(d => d.OriginalColumnName, d => d);
            var valuesInCensusFieldNames = new HashSet<string>();
            var batchSize = SettingsService.GetBulkCopyChunkSize();
            var censusTable = TablesReference.CensusTable();
            BulkCopyService.NumberOfRecords = importDemographicParams.SourceFileRows.Rows.Count;
            foreach (DataRow sourceRow in importDemographicParams.SourceFileRows.Rows)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The join code comes from the selected demographic column and is looked up
                // against the shape-file keys.
                var code = sourceRow[importDemographicParams.SelectedDemographicFileColumn.ColumnName].ToString();

                var location = GetLocationFromShapeFile(code);
                var census = new Census
                {
                    CensusHeaderId = censusHeaderId,
                    Code = code,
                    Location = location
                };
                var type = census.GetType();
                var currentFieldIndex = 1;
                // Kept columns fill Field1, Field2 and so on in the DataTable's column order, not
                // in the order of DemographicFields; a row with three kept columns fills Field1 to
                // Field3.
                foreach (var column in importDemographicParams.SourceFileRows.Columns.OfType<DataColumn>()
                    .Where(c => columnToKeep.ContainsKey(c.ColumnName))
                    .WithCancellation(cancellationToken))
                {
                    // Each cell is parsed as a double and rounded with Math.Round's default
                    // to-even rule, so 2.5 becomes 2 and 3.5 becomes 4; an empty or non-numeric
                    // cell throws FormatException.
                    var value = Convert.ToInt32(Math.Round(Convert.ToDouble(sourceRow[column].ToString())));
                    var fieldName = $@"Field{currentFieldIndex}";
                    var fieldNameProperty = type.GetProperty(fieldName);
                    if (fieldNameProperty == null)
                    {
                        throw new ArgumentNullException($@"Could not find property name '{fieldName}' in Census");
                    }
                    fieldNameProperty.SetValue(census, value);
                    var fieldInfo = columnToKeep[column.ColumnName].FieldName;
                    // The set keeps each FieldName once, however many rows repeat it.
                    if (!valuesInCensusFieldNames.Contains(fieldInfo))
                    {
                        valuesInCensusFieldNames.Add(fieldInfo);
                    }
                    currentFieldIndex++;
                }

                censusTable.Rows.Add(census.AsDataRow(censusTable, cancellationToken));

                // Flushes a full batch; with 2500 rows and a batch size of 1000, this copies 1000
                // twice, and the last 500 are copied after the loop.
                if (censusTable.Rows.Count == batchSize)
                {
                    BulkCopyAndClearTable(censusTable, busyMessage, cancellationToken);
                }
            }

            if (censusTable.Rows.Count > 0)
            {
                BulkCopyAndClearTable(censusTable, busyMessage, cancellationToken);
            }
            return valuesInCensusFieldNames.ToList();
        }

        void BulkCopyAndClearTable(DataTable censusTable, IBusyMessage busyMessage, CancellationToken cancellationToken)
        {
            BulkCopyService.CopyData(censusTable, false, 0, busyMessage, cancellationToken);
            // Clearing the shared table keeps rows that were already copied out of the next batch.
            censusTable.Rows.Clear();
        }

        void SaveCensusFieldNames(IList<string> censusNames, int censusHeaderId, CancellationToken cancellationToken)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var censusFieldNames = GetCensusFieldNames(censusNames, censusHeaderId, cancellationToken);
                dbContext.CensusFieldNames.Add(censusFieldNames);
                dbContext.SaveChanges();
            }
        }

        void ReadFeatures(ImportDemographicParams importDemographicParams, ProjectionArgs projectionArgs, CancellationToken cancellationToken)
        {
            // The layer is closed in finally, so it is released even when cancellation throws
            // mid-read.
            importDemographicParams.FeatureLayer.Open();
            try
            {
                foreach (var feature in importDemographicParams.FeatureLayer.QueryTools
                                            .GetAllFeatures(ReturningColumnsType.AllColumns)
                                            .WithCancellation(cancellationToken))
                {
                    var newFeature = feature.Project(new ProjectionArgs(projectionArgs.InternalProjection, projectionArgs.ExternalProjection));
                    var featureValue = newFeature.ColumnValues[importDemographicParams.SelectedShapeFileColumn.ColumnName].ToLower();
                    // When two features share a key, the later one replaces the earlier, so the
                    // last feature read wins.
                    if (!_features.ContainsKey(featureValue))
                    {
                        _features.Add(featureValue, newFeature);
                    }
                    else
                    {
                        _features[featureValue] = newFeature;
                    }
                }
            }
            finally
            {
                importDemographicParams.FeatureLayer.Close();
            }
        }

        /// <summary>
        /// This method is the interface for us to import the Census txt file into the database.
        /// </summary>
        public ImportDemographicResult Import(ImportDemographicParams importDemographicParams, IBusyMessage busyMessage, CancellationToken cancellationToken = new CancellationToken())
        {
            _importFeatureExceptions = new Dictionary<string, string>();
            ReadFeatures(importDemographicParams,
                new ProjectionArgs(importDemographicParams.InternalProjection, importDemographicParams.ExternalProjection),
                cancellationToken);

            // The header is committed on its own, before and outside the try, so it exists for the
            // rows and stays in the database even if the copy fails.
            var censusHeaderId = InsertCensusHeader(importDemographicParams).CensusHeaderId;

            try
            {
                JoinAndCopyToDB(importDemographicParams, censusHeaderId, busyMessage, cancellationToken);
                SetStatus(RowStatus.Complete, censusHeaderId);
            }
            catch (OperationCanceledException)
            {
                // Only cancellation marks the header Incomplete before rethrowing; other
                // exceptions propagate without changing its status.
                SetStatus(RowStatus.Incomplete, censusHeaderId);
                throw;
            }

           
            return new ImportDemographicResult
            {
                CensusHeaderId = censusHeaderId,
                ImportFeatureExceptions = _importFeatureExceptions
            };
        }

        public void SetStatus(RowStatus status, int headerId, ITRACCDbContext dbContext = null)
        {
            SetRecordHeaderFlag<CensusHeaders>(status, headerId, dbContext);
        }
    }
}
