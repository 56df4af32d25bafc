/*
 * Opens a point file as a vector source chosen by its extension, rejects sources that are not
 * point files, and hands back the row count or rows as a DataTable. Only ".shp" and ".tab" create
 * a source; for any other extension _source stays null and the point check is skipped. Every query
 * opens the shared feature layer and closes it in a finally block, so no call leaves it open for
 * the next. A full read also adds X and Y coordinate columns filled from each feature's geometry,
 * while a limited read returns only the file's own columns.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using Core.Contract.Exceptions;
using Core.Contract.Params;
using ThinkGeo.Core;
using Basemap.IO.Core.Importers.Tabular;
using Shape = ThinkGeo.Core.Shape;
using System.Linq;
using System.Collections.Generic;
using Core.Contract.Sources;
using Core.Common.Enumerations;
using PointShape = ThinkGeo.Core.PointShape;

namespace Core.Contract.Importers
{
    [Serializable()]
    public class SpatialFileImporter : ImporterBase
    {
        /// <summary>
        /// Name of the column that a full read fills with each point's X. It is a public mutable
        /// static, so changing it renames the column for every later read.
        /// </summary>
        public static string XCoordName = "XCoord";

        public static string YCoordName = "YCoord";

        readonly VectorSource _source;

        public SpatialFileImporter(string path, ProjectionArgs projectionArgs) : base(path)
        {
            var extension = Path.GetExtension(path);
            // Path.GetExtension returns null only for a null path. Lowercasing lets ".SHP" and
            // ".Tab" match the cases below.
            if (extension != null)
                switch (extension.ToLower())
                {
                    case ".shp":
                        // A new ProjectionArgs is built from the two projection codes with
                        // IgnoreBackGround set, so the caller's object is not altered.
                        _source = new ShapeVectorSource(path, FileAccess.Read, new ProjectionArgs(projectionArgs.InternalProjection, projectionArgs.ExternalProjection) { IgnoreBackGround = true });
                        break;
                    case ".tab":
                        _source = new TabVectorSource(path, new ProjectionArgs(projectionArgs.InternalProjection, projectionArgs.ExternalProjection) { IgnoreBackGround = true });
                        break;
                }
            if (_source != null)
            {
                _source.Initialise();
                // A file that is not point-typed fails here with NotPointFileException, before any
                // rows are read.
                if (_source.VectorType != VectorType.Point)
                    throw new NotPointFileException();
            }
        }

        /// <summary>
        /// One data holder per file, named after the file: "C:\data\stops.shp" gives "stops".
        /// </summary>
        public override List<String> GetDataHoldersNames()
        {
            return new List<String> { Path.GetFileNameWithoutExtension(Filename) };
        }

        /// <summary>
        /// Any failure while opening or counting returns 0 instead of throwing, and the long count
        /// from GetCount is cast to int.
        /// </summary>
        public override Int32 GetRowsCount(string dataHolderName)
        {
            try
            {
                _source.FeatureLayer.Open();
                return (int)_source.FeatureLayer.QueryTools.GetCount();
            }
            catch
            {
                return 0;
            }
            finally
            {
                if (_source.FeatureLayer.IsOpen)
                    _source.FeatureLayer.Close();
            }
        }
        /// <summary>
        /// Builds the table straight from the layer without opening it and without the coordinate
        /// columns.
        /// </summary>
        public DataTable GetRows()
        {
            return new FeatureCollection(_source.FeatureLayer).ToDataTable(false);
        }

        /// <summary>
        /// numberOfRows of -1 reads every feature and adds coordinates. Any other value asks for a
        /// preview by feature id.
        /// </summary>
        public override DataTable GetRows(string dataHolderName, int numberOfRows)
        {
            FeatureCollection featureCollection;
            try
            {
                _source.FeatureLayer.Open();
                if (numberOfRows != -1)
                {
                    // Asks for ids "1" to numberOfRows and widens the range by 100 while nothing
                    // comes back. For example, 5 queries ids 1–5, then 1–105, and so on. The last
                    // query is 1–9905, after which the returned table may be empty.
                    do
                    {
                        List<String> ids = new List<string>();
                        for (int i = 1; i < numberOfRows + 1; i++)
                        {
                            ids.Add(i.ToString(CultureInfo.InvariantCulture));
                        }

                        featureCollection = new FeatureCollection(_source.FeatureLayer.QueryTools.GetFeaturesByIds(ids, ReturningColumnsType.AllColumns).ToArray(),
                            _source.FeatureLayer.QueryTools.GetColumns());
                        
                        numberOfRows += 100;
                    } while (featureCollection.Count == 0 && numberOfRows <= 10000);

                    return featureCollection.ToDataTable(false);
                }
                else
                {
                    var features = _source.FeatureLayer.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns);
                    var dataTable = new FeatureCollection(features.ToArray(), _source.FeatureLayer.QueryTools.GetColumns()).ToDataTable(false);
                    // The columns are added only when missing. If the file already has XCoord or
                    // YCoord, those values are overwritten below.
                    if (!dataTable.Columns.Contains(XCoordName))
                        dataTable.Columns.Add(new DataColumn(XCoordName, typeof(Double)));

                    if (!dataTable.Columns.Contains(YCoordName))
                        dataTable.Columns.Add(new DataColumn(YCoordName, typeof(Double)));

                    // Feature i's coordinates go into row i, so this relies on the table holding
                    // one row per feature, in the same order.
                    for (int i = 0; i < features.Count; i++)
                    {
                        var point = new PointShape();
                        // A multipoint gives only its first point: (1,2),(3,4) stores X=1, Y=2.
                        // Any other shape aborts the whole read, and the finally block still
                        // closes the layer.
                        if (features[i].GetShape() is PointShape)
                            point = features[i].GetShape() as PointShape;
                        else if (features[i].GetShape() is MultipointShape)
                            point = ((MultipointShape)features[i].GetShape()).Points.First();
                        else
                            throw new Exception("File is not Point or Multipoint.");

                        if (point != null)
                        {
                            dataTable.Rows[i][XCoordName] = point.X;
                            dataTable.Rows[i][YCoordName] = point.Y;
                        }
                    }

                    return dataTable;
                }
            }
            finally
            {
                // Runs even when an exception escapes, so the layer is never left open.
                if (_source.FeatureLayer.IsOpen)
                    _source.FeatureLayer.Close();
            }
        }
    }
}
