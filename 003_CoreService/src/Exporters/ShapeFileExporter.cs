/*
 * Exports a feature collection to a shapefile on a background worker, reporting progress and
 * raising Completed with the written path. The worker step projects the features and drops the
 * location columns. It then builds DBF columns whose names fit the 10-character field limit and
 * whose widths are clamped, and cuts values to those widths. When any name changed, it rebuilds
 * the features under the new names. The first feature sets the shapefile type, features of other
 * types are skipped, and the rest are written one commit at a time. Cancel, Export and the
 * completion handler all use the same worker, which is disposed when a run completes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Core.Common;
using Core.Contract;
using Core.Contract.Exceptions;
using Core.Contract.Extensions;
using Core.Contract.Helpers;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Mvvm;
using Core.Contract.Params;
using Core.Contract.Properties;
using PointMap;
using ThinkGeo.Core;
using DbfColumn = ThinkGeo.Core.DbfColumn;
using IExporter = Core.Contract.IExporter;
using MultipointShape = ThinkGeo.Core.MultipointShape;
using MultipolygonShape = ThinkGeo.Core.MultipolygonShape;
using PointShape = ThinkGeo.Core.PointShape;

namespace Core.Service.Exporters
{
    public class ShapeFileExporter : IShapeFileExporter
    {
        /// <summary>
        /// The DBF field name limit that CreateNewColumnName keeps new names within.
        /// </summary>
        public const int MaxFieldLength = 10;

        private readonly IBackgroundWorkerService _worker;

        public ShapeFileExporter()
        {
            _worker = AutofacDependencyInjector.ResolveService<IBackgroundWorkerService>();
        }

        public event EventHandler<IExporter.ExporterCompletedArgs> Completed;

        public event EventHandler ProgressChanged;

        public int Progress { get; set; }

        public long StartTimeTicks { get; set; }

        public void Cancel()
        {
            _worker.CancelAsync();
        }

        public void Export(IExporter.ExporterArgs args)
        {
            _worker.RunWorkerAsync(args,
                WorkerDoWork,
                (s, e) => ProgressChanged?.Invoke(this, new EventArgs()),
                WorkerRunWorkerCompleted, true);
        }

        private static void ApplyLimitationOnFeatureColumns(FeatureCollection featureCollection)
        {
            // Values longer than their column's MaxLength are cut to it. WorkerDoWork sets
            // MaxLength first, so a 250-character value in a column clamped to 200 keeps its first
            // 200 characters.
            var columnsMaxLength = featureCollection.Columns.ToDictionary(fc => fc.ColumnName, fc => fc.MaxLength);
            featureCollection.ForEach(f =>
            {
                f.ColumnValues.Keys.ToList().ForEach(key =>
                {
                    // Every value key must exist among the columns, otherwise the dictionary
                    // lookup throws.
                    f.ColumnValues[key] = f.ColumnValues[key].Length > columnsMaxLength[key]
                        ? f.ColumnValues[key].Substring(0, columnsMaxLength[key])
                        : f.ColumnValues[key];
                });
            });
        }

        private static string CreateNewColumnName(SortedList<string, string> listOfExistingColumnNames, string newName)
        {
            var nameIndex = 0;
            // Names over the limit are cut first, for example "LongColumnName" becomes
            // "LongColumn".
            newName = newName.Length > MaxFieldLength ? newName.Substring(0, MaxFieldLength) : newName;
            var baseName = newName;

            // A short name keeps all its letters: "Name" with "NAME" taken becomes "Name1".
            while (listOfExistingColumnNames.Values.Select(e => e.ToLower()).Contains(newName.ToLower()))
            {
                // Collisions are checked case-insensitively against the new names already chosen
                // (the dictionary values), not against the source names.
                nameIndex++;
                // The suffix replaces trailing letters so the name stays within 10 characters:
                // "LongColumn" already taken gives "LongColum1", and at index 10 it gives
                // "LongColu10".
                newName = baseName.Substring(0, Math.Min(baseName.Length, MaxFieldLength - nameIndex.ToString().Length)) + nameIndex;
            }

            return newName;
        }

        private static ShapeFileType GetShapeFileTypeFromShape(BaseShape shape)
        {
            // Lines and multilines share the Polyline type, and polygons and multipolygons share
            // Polygon. Any other shape, including a geometry collection, gives Null.
            switch (shape)
            {
                case PointShape _:
                    return ShapeFileType.Point;
                case MultipointShape _:
                    return ShapeFileType.Multipoint;
                case LineShape _:
                case MultilineShape _:
                    return ShapeFileType.Polyline;
                case PolygonShape _:
                case MultipolygonShape _:
                    return ShapeFileType.Polygon;
                default:
                    return ShapeFileType.Null;
            }
        }

        private void RemoveIgnoreColumnsFromFeatures(FeatureCollection featureCollection, List<string> ignoreColumns)
        {
            // Each ignored name is removed from the column list and from every feature's values,
            // so later steps never see it.
            ignoreColumns.ForEach(c =>
            {
                var column = featureCollection.Columns.FirstOrDefault(fc => fc.ColumnName == c);
                if (column != null)
                {
                    featureCollection.Columns.Remove(column);
                    featureCollection.ForEach(f => f.ColumnValues.Remove(column.ColumnName));
                }
            });
        }

        #region Background Worker Methods

        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            StartTimeTicks = DateTime.Now.Ticks;

            // These columns are dropped from the attribute table before the DBF schema is built.
            var ignoreColumns = new List<string> { "LocationString", "LocationGeometry" };

            var arguments = (IExporter.ExporterArgs)e.Argument;

            var features = arguments.Features
                .Project(new ProjectionArgs(arguments.InternalProjection, arguments.ExternalProjection));
            var filePath = arguments.FilePath;

            // A null or empty projected collection ends the run with no file written and a null
            // result, so Completed is not raised.
            if (features == null || !features.Any())
            {
                e.Result = null;
                return;
            }

            RemoveIgnoreColumnsFromFeatures(features, ignoreColumns);

            var columns = new Collection<DbfColumn>();
            var listOfExistingColumnNames = new SortedList<string, string>(features.Columns.Count);
            foreach (var column in features.Columns)
            {
                var newColumnName = CreateNewColumnName(listOfExistingColumnNames, column.ColumnName).Trim();
                // Keys are the trimmed source names, used later to look up each value's new name.
                // Add throws if two source names are equal after trimming.
                listOfExistingColumnNames.Add(column.ColumnName.Trim(), newColumnName.ToProper());

                // Text and date columns get at least 100 characters and others at least 12, capped
                // at 200. A string column with MaxLength 50 gets 100, one with 300 gets 200, and a
                // number column with 5 gets 12.
                var columnLength = column.TypeName.ToLower().Contains("string") ||
                                                   column.TypeName.ToLower().Contains("datetime")
                    ? 100
                    : 12;
                var maxLength = Math.Min(200, Math.Max(columnLength, column.MaxLength));

                // Double columns get two decimal places; every other type gets none.
                var decimalPlaces = column.TypeName.ToDbfColumnType() == DbfColumnType.Double ? 2 : 0;
                var dbfColumn = new DbfColumn(newColumnName, column.TypeName.ToDbfColumnType(), maxLength, decimalPlaces);
                columns.Add(dbfColumn);
                // Writing the clamped width back lets ApplyLimitationOnFeatureColumns cut values
                // to the width the DBF field holds.
                column.MaxLength = maxLength;
            }

            ApplyLimitationOnFeatureColumns(features);
            // The name check ignores case, so a rename that only changes capitalization keeps the
            // original features.
            var columnsGetAltered =
                listOfExistingColumnNames.Any(column => column.Key.ToLower() != column.Value.ToLower());
            List<Feature> featuresWithUpdateNames;
            if (columnsGetAltered)
            {
                featuresWithUpdateNames = new List<Feature>(features.Count);
                for (int i = 0; i < features.Count; i++)
                {
                    var columnValues = new Dictionary<string, string>(features.Columns.Count);
                    foreach (var column in features.Columns)
                    {
                        var columnName = column.ColumnName.Trim();
                        columnValues.Add(listOfExistingColumnNames[columnName],
                            features[i].ColumnValues[column.ColumnName]);
                    }

                    // Each rebuilt feature keeps its shape and carries its values under the new
                    // column names.
                    featuresWithUpdateNames.Add(new Feature(features[i].GetShape(), columnValues));
                }
            }
            else
            {
                featuresWithUpdateNames = features;
            }

            // The first feature decides the file type for the whole export.
            var shapeFileType = GetShapeFileTypeFromShape(featuresWithUpdateNames[0].GetShape());
            ShapeFileFeatureLayer.CreateShapeFile(shapeFileType, filePath, columns, Encoding.UTF8, OverwriteMode.Overwrite);

            var shapeLayer = ShapeFileHelper.Load(filePath, FileAccess.ReadWrite);
            shapeLayer.Open();
            shapeLayer.EditTools.BeginTransaction();

            var recordCount = 0;
            foreach (var feature in featuresWithUpdateNames)
            {
                // On cancel the layer is closed and the run returns with the result unset, leaving
                // the partly written file in place.
                if ((sender as BackgroundWorker)?.CancellationPending == true)
                {
                    shapeLayer.Close();
                    return;
                }

                var shape = feature.GetShape();

                switch (shape)
                {
                    case GeometryCollectionShape collectionShape:
                    {
                        foreach (var element in collectionShape.Shapes)
                        {
                            if (GetShapeFileTypeFromShape(element) == shapeFileType)
                            {
                                // Members of a geometry collection are written as separate records
                                // that share the feature's attribute values, and only members of
                                // the chosen type are kept.
                                shapeLayer.EditTools.Add(element, feature.ColumnValues);
                            }
                        }
                        break;
                    }
                    default:
                    {
                        if (GetShapeFileTypeFromShape(shape) == shapeFileType)
                        {
                            shapeLayer.EditTools.Add(shape, feature.ColumnValues);
                        }

                        break;
                    }
                }


                // Committing after every feature means an attribute failure stops the run at that
                // feature, with earlier records already saved. A new transaction is opened right
                // away for the next feature.
                var transactionResult = shapeLayer.EditTools.CommitTransaction();
                shapeLayer.EditTools.BeginTransaction();
                if (transactionResult?.TotalFailureCount > 0)
                {
                    shapeLayer.Close();
                    Progress = 100;
                    var failedFeatures =
                        transactionResult.FailureReasons.Select(s => s.Key + " : " + s.Value.Substring(0, s.Value.IndexOf('\r')));
                    throw new CoreGenericException($"We have a problem on converting non-spatial attribute of {transactionResult.TotalFailureCount} features(s).\r\n" + string.Join("\r\n", failedFeatures));
                }

                recordCount++;

                // Progress is counted against the source collection's count, for example record 3
                // of 8 gives 37.
                Progress = (recordCount * 100) / arguments.Features.Count;

                _worker.ReportProgress(Progress);
            }

            shapeLayer.Close();

            Progress = 100;
            _worker.ReportProgress(Progress);

            // The record id column is built after the layer is closed, using the index column name
            // from settings in DoNotRebuild mode.
            ShapeFileFeatureLayer.BuildRecordIdColumn(filePath, Settings.Default.IndexColumnName, BuildRecordIdMode.DoNotRebuild);

            e.Result = filePath;
        }

        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // The worker is disposed before the error is rethrown, so it is released on both
                // paths.
                _worker.Dispose();
                throw e.Error;
            }

            // Completed is raised only when a path was produced and a handler is attached.
            if (e.Result != null &&
                Completed != null)
            {
                Progress = 100;
                Completed(this, new IExporter.ExporterCompletedArgs((string)e.Result));
            }
            _worker.Dispose();
        }

        #endregion
    }
}
