/*
 * Opens shape files as ThinkGeo feature layers and answers simple questions about them. Load is
 * the shared entry point that GetFeature and HasRows both go through. For read access, Load first
 * prepares a spatial index and a record-id column. If that preparation fails with anything other
 * than CoreGenericException, it falls back to a layer that does not require an index. Read layers
 * also get a StreamLoading handler that may swap in a file stream opened with shared read-write
 * access.
 */
namespace Core.Contract.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using Common.Enumerations;
    using Extensions;
    using Properties;
    using ThinkGeo.Core;
    using Exceptions;

    /// <summary>
    /// Provides simple helper for shape-file.
    /// </summary>
    public static class ShapeFileHelper
    {
        /// <summary>
        /// Get features from the specified file
        /// </summary>
        /// <param name="shapeFilePath">ShapeFile path whose features want.</param>
        /// <returns>List of ShapeFile features.</returns>
        public static List<Feature> GetFeature(string shapeFilePath)
        {
            var shapeFileLayer = Load(shapeFilePath, FileAccess.Read);
            // The layer must be opened before QueryTools can be used, and the finally block closes
            // it even if the query throws.
            shapeFileLayer.Open();
            try
            {
                // ToList builds the whole list before Close runs, so the result does not depend on
                // the layer staying open.
                var featureList = shapeFileLayer.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns).ToList();
                return featureList;
            }
            finally
            {
                shapeFileLayer.Close();
            }
        }

        /// <summary>
        /// Returns a value indicating whether the given shape-file path has and columns.
        /// </summary>
        /// <param name="filePath">The given shape-file file path.</param>
        /// <param name="columnName">The specified column name to check.</param>
        /// <returns>True if the given shape-file path has and columns other wise false.</returns>
        public static bool HasRows(string filePath, string columnName)
        {
            var result = false;
            var shapeFileLayer = Load(filePath, FileAccess.Read);
            // A row counts when the column is neither empty text nor null, and one such row is
            // enough to return true. Unlike GetFeature, this method never calls Open or Close on
            // the layer.
            if (shapeFileLayer.ExecuteSelectQuery(string.Format("Select {0} from {1} where {0} <> '' and {0} IS NOT NULL", columnName, shapeFileLayer.GetTableName())).AsEnumerable().Any())
            {
                result = true;
            }
            
            return result;
        }

        /// <summary>
        /// Load shape-file with the read-write mode.
        /// </summary>
        /// <param name="filePath">The shape-file path that want to load.</param>
        /// <param name="shapeFileReadWriteMode">Specified which mode want to read or write.</param>
        /// <returns>ShapeFile layer which loaded with the given file path.</returns>
        public static ShapeFileFeatureLayer Load(string filePath, FileAccess shapeFileReadWriteMode)
        {
            // A missing file fails at once, before any index or column work touches the disk.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException();
            }

            switch (shapeFileReadWriteMode)
            {
                case FileAccess.Read:
                    try
                    {
                        // DoNotRebuild keeps an index that already exists and builds one only when
                        // none is there.
                        ShapeFileFeatureLayer.BuildIndexFile(filePath, BuildIndexMode.DoNotRebuild);
                        // HasIdColumn also returns false when the file cannot be read, so such a
                        // file goes on to BuildRecordIdColumn as well.
                        if (!HasIdColumn(filePath))
                        {
                            BuildRecordIdColumn(filePath, BuildRecordIdMode.DoNotRebuild);
                        }

                        var layer = new ShapeFileFeatureLayer(filePath, shapeFileReadWriteMode)
                        {
                            RequireIndex = true
                        };

                        ((ShapeFileFeatureSource)layer.FeatureSource).StreamLoading += new EventHandler<StreamLoadingEventArgs>(StreamLoading);

                        return layer;
                    }
                    catch (CoreGenericException)
                    {
                        // A CoreGenericException means BuildRecordIdColumn found a corrupted file,
                        // so it is passed on instead of falling back to an unindexed layer.
                        throw;
                    }
                    catch (Exception)
                    {
                        // Any other preparation failure still gives a readable layer, just without
                        // requiring the index.
                        var layer = new ShapeFileFeatureLayer(filePath, shapeFileReadWriteMode)
                        {
                            RequireIndex = false
                        };
                        ((ShapeFileFeatureSource)layer.FeatureSource).StreamLoading += new EventHandler<StreamLoadingEventArgs>(StreamLoading);

                        return layer;
                    }

                case FileAccess.ReadWrite:
                    // In read-write mode the index is built with the library's default mode, and
                    // the StreamLoading handler is not attached.
                    ShapeFileFeatureLayer.BuildIndexFile(filePath);
                    return new ShapeFileFeatureLayer(filePath, shapeFileReadWriteMode);
            }

            // Only reached for access modes other than Read and ReadWrite, such as Write, so
            // callers get null for those.
            return null;
        }

        /// <summary>
        /// Get layer type of the given type.
        /// </summary>
        /// <param name="shapeFile">The shape-file type to get.</param>
        /// <returns>VectorType of the given type.</returns>
        public static VectorType GetType(ShapeFileType shapeFile)
        {
            // Each geometry keeps its vector type whatever its M or Z variant, so PolygonZ maps to
            // Polygon just as Polygon does.
            switch (shapeFile)
            {
                case ShapeFileType.Polygon:
                case ShapeFileType.PolygonM:
                case ShapeFileType.PolygonZ:
                    return VectorType.Polygon;
                case ShapeFileType.Polyline:
                case ShapeFileType.PolylineM:
                case ShapeFileType.PolylineZ:
                    return VectorType.Line;
                case ShapeFileType.Point:
                case ShapeFileType.PointM:
                case ShapeFileType.PointZ:
                    return VectorType.Point;
            }

            return VectorType.Unknown;
        }

        private static void BuildRecordIdColumn(string filePath, BuildRecordIdMode buildRecordIdMode)
        {
            try
            {
                // The record-id column takes its name from Settings.Default.IndexColumnName, the
                // same name that HasIdColumn looks for.
                ShapeFileFeatureLayer.BuildRecordIdColumn(filePath, Settings.Default.IndexColumnName, buildRecordIdMode);
            }
            catch (ArgumentOutOfRangeException e)
            {
                // An ArgumentOutOfRangeException from the library is reported as a corrupted file,
                // with the original exception kept as the inner exception.
                throw new CoreGenericException("Selected Shape-file is a corrupted file.", Edition.Mapping, e);
            }
        }

        private static bool HasIdColumn(string filePath)
        {
            ShapeFileFeatureLayer layer = null;
            try
            {
                layer = new ShapeFileFeatureLayer(filePath, FileAccess.Read);
                layer.Open();
                // Names are compared in lower case, so a column named "ID" matches a setting of
                // "id".
                return layer.QueryTools.GetColumns().Any(c => c.ColumnName.ToLower() == Settings.Default.IndexColumnName.ToLower());         
            }
            catch
            {
                // Any failure while opening or reading the columns counts as having no id column.
                return false;
            }
            finally
            {
                if (layer != null)
                {
                    layer.Close();
                }
            }
        }

        private static void StreamLoading(object sender, StreamLoadingEventArgs e)
        {
            string fileName = Path.GetFileName(e.AlternateStreamName);
            string directoryName = Path.GetDirectoryName(e.AlternateStreamName);
            // The requested stream name is split into directory and file name and joined again
            // with backslashes. If no file exists at that path, the handler leaves the stream
            // unset.
            if (File.Exists(string.Format("{0}\\\\{1}", directoryName, fileName)))
            {
                // FileShare.ReadWrite lets other handles keep reading and writing the same file
                // while this stream is open.
                e.AlternateStream = new FileStream(string.Format("{0}\\\\{1}", directoryName, fileName), e.FileMode, e.ReadWriteMode, FileShare.ReadWrite);
            }
        }
    }
}
