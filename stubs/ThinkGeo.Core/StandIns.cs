// Stand-in for the ThinkGeo GIS library's layers that need a renderer, SQL Server or a MapInfo reader, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace ThinkGeo.Core
{
    public enum DatabaseConnectionMode
    {
        Default = 0,
        Dynamic = 1,
        Pooling = 2
    }

    /// <summary>Stand-in: a SQL Server spatial table. There is no SQL Server here, so opening and queries throw.</summary>
    [Serializable]
    public class SqlServerFeatureSource : FeatureSource
    {
        public SqlServerFeatureSource(string connectionString, string tableName, string featureIdColumn, int srid, DatabaseConnectionMode databaseConnectionMode)
        {
            ConnectionString = connectionString;
            TableName = tableName;
            FeatureIdColumn = featureIdColumn;
            Srid = srid;
            DatabaseConnectionMode = databaseConnectionMode;
        }

        public string ConnectionString { get; set; }

        public string TableName { get; set; }

        public string FeatureIdColumn { get; set; }

        public int Srid { get; set; }

        public DatabaseConnectionMode DatabaseConnectionMode { get; set; }

        public string WhereClause { get; set; }

        public string CustomGeometryColumnName { get; set; }

        public override bool CanExecuteSqlQuery => true;

        protected override void OpenCore() => throw NoServer();

        protected override Collection<Feature> GetAllFeaturesCore(IEnumerable<string> returningColumnNames) => throw NoServer();

        protected override Collection<FeatureSourceColumn> GetColumnsCore() => throw NoServer();

        private static Exception NoServer() => new NotSupportedException("SQL Server feature sources need a SQL Server, which this build does not have.");
    }

    /// <summary>Stand-in: a feature layer over a SQL Server spatial table.</summary>
    [Serializable]
    public class SqlServerFeatureLayer : FeatureLayer
    {
        public SqlServerFeatureLayer(string connectionString, string tableName, string featureIdColumn, int srid, DatabaseConnectionMode databaseConnectionMode)
        {
            FeatureSource = new SqlServerFeatureSource(connectionString, tableName, featureIdColumn, srid, databaseConnectionMode);
        }

        public string WhereClause
        {
            get => (FeatureSource as SqlServerFeatureSource)?.WhereClause;
            set => ((SqlServerFeatureSource)FeatureSource).WhereClause = value;
        }

        public string CustomGeometryColumnName
        {
            get => (FeatureSource as SqlServerFeatureSource)?.CustomGeometryColumnName;
            set => ((SqlServerFeatureSource)FeatureSource).CustomGeometryColumnName = value;
        }

        /// <summary>Stand-in: a spatial index is built by SQL Server, which this build does not have.</summary>
        public void BuildIndex(BuildIndexMode buildIndexMode) => throw new NotSupportedException("Building a SQL Server spatial index needs a SQL Server.");
    }

    /// <summary>Stand-in: a MapInfo TAB file. No TAB reader is available, so opening throws.</summary>
    public class TabFeatureSource : FeatureSource
    {
        public TabFeatureSource(string tabPathFilename, FileAccess readWriteMode)
        {
            TabPathFilename = tabPathFilename;
            ReadWriteMode = readWriteMode;
        }

        public string TabPathFilename { get; set; }

        public FileAccess ReadWriteMode { get; set; }

        protected override void OpenCore() => throw new NotSupportedException("MapInfo TAB files can't be read in this build.");

        protected override Collection<Feature> GetAllFeaturesCore(IEnumerable<string> returningColumnNames) => new Collection<Feature>();

        protected override Collection<FeatureSourceColumn> GetColumnsCore() => new Collection<FeatureSourceColumn>();
    }

    public enum TabStylingType
    {
        StandardStyling = 0,
        EmbeddedStyling = 1
    }

    /// <summary>Stand-in: a feature layer over a MapInfo TAB file.</summary>
    public class TabFeatureLayer : FeatureLayer
    {
        public TabFeatureLayer(string tabPathFilename, FileAccess readWriteMode)
        {
            FeatureSource = new TabFeatureSource(tabPathFilename, readWriteMode);
        }

        public TabStylingType StylingType { get; set; }

        public static void BuildIndexFile(string tabPathFilename, BuildIndexMode buildIndexMode)
        {
            if (!File.Exists(tabPathFilename))
            {
                throw new FileNotFoundException("TAB file not found.", tabPathFilename);
            }
        }
    }

    /// <summary>Stand-in: where a raster layer's image comes from.</summary>
    public class RasterSource
    {
        public ProjectionConverter ProjectionConverter { get; set; }
    }

    /// <summary>Stand-in: an image layer. Raster images are not read here, so the bounding box throws.</summary>
    public abstract class RasterLayer : Layer
    {
        protected RasterLayer(string imagePathFilename)
        {
            ImagePathFilename = imagePathFilename;
        }

        public string ImagePathFilename { get; set; }

        public RasterSource ImageSource { get; } = new RasterSource();

        public double LowerThreshold { get; set; }

        public double UpperThreshold { get; set; } = double.MaxValue;

        public override bool HasBoundingBox => true;

        protected override RectangleShape GetBoundingBoxCore() => throw new NotSupportedException("Raster images can't be read in this build.");
    }

    public class GeoTiffRasterLayer : RasterLayer
    {
        public GeoTiffRasterLayer(string imagePathFilename)
            : base(imagePathFilename)
        {
        }
    }

    public class NativeImageRasterLayer : RasterLayer
    {
        public NativeImageRasterLayer(string imagePathFilename)
            : base(imagePathFilename)
        {
        }
    }

    /// <summary>Stand-in: a layer drawn over the map in screen coordinates.</summary>
    public abstract class AdornmentLayer : Layer
    {
    }

    public enum PrinterPageSize
    {
        AnsiA = 0,
        AnsiB = 1,
        AnsiC = 2,
        AnsiD = 3,
        AnsiE = 4,
        Custom = 5
    }

    public enum PrinterOrientation
    {
        Portrait = 0,
        Landscape = 1
    }

    public enum PrinterResizeMode
    {
        Fixed = 0,
        MaintainAspectRatio = 1,
        Resizable = 2
    }

    public enum PrinterDragMode
    {
        Fixed = 0,
        Draggable = 1
    }

    /// <summary>Stand-in: a layer placed on a printed page.</summary>
    public abstract class PrinterLayer : Layer
    {
        public PrinterResizeMode ResizeMode { get; set; }

        public PrinterDragMode DragMode { get; set; }

        public RectangleShape BoundingBox { get; set; } = new RectangleShape(0, 1, 1, 0);

        public override bool HasBoundingBox => true;

        protected override RectangleShape GetBoundingBoxCore() => BoundingBox;
    }

    /// <summary>Stand-in: an image on a printed page.</summary>
    public class ImagePrinterLayer : PrinterLayer
    {
        public ImagePrinterLayer()
        {
        }

        public ImagePrinterLayer(GeoImage image)
        {
            Image = image;
        }

        public GeoImage Image { get; set; }
    }

    /// <summary>Printing measures.</summary>
    public static class PrinterHelper
    {
        /// <summary>Printer points (1/72 inch) in one map unit.</summary>
        public static double GetPointsPerGeographyUnit(GeographyUnit unit)
        {
            switch (unit)
            {
                case GeographyUnit.Feet: return 72 * 12;
                case GeographyUnit.DecimalDegree: return 72 * 4374754d;
                default: return 72 * 39.3701;
            }
        }
    }

    public enum TileAccessMode
    {
        Default = 0,
        ReadOnly = 1,
        ReadAddDelete = 2,
        CacheFirstThenDownload = 3
    }

    public enum RasterTileFormat
    {
        Png = 0,
        Jpeg = 1
    }

    /// <summary>Stand-in: settings of a folder of map tiles.</summary>
    public class FileRasterTileCache
    {
        public string CacheDirectory { get; set; }

        public string CacheId { get; set; }

        public TileAccessMode TileAccessMode { get; set; }

        public RasterTileFormat ImageFormat { get; set; }
    }
}
