// Replacement for the ThinkGeo GIS library, written for this project from its callers: shapefiles with DBF columns on NetTopologySuite.IO.Esri.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;

namespace ThinkGeo.Core
{
    public enum ShapeFileType
    {
        Null = 0,
        Point = 1,
        Polyline = 3,
        Polygon = 5,
        Multipoint = 8,
        PointZ = 11,
        PolylineZ = 13,
        PolygonZ = 15,
        MultipointZ = 18,
        PointM = 21,
        PolylineM = 23,
        PolygonM = 25,
        MultipointM = 28,
        Multipatch = 31
    }

    public enum BuildIndexMode
    {
        Rebuild = 0,
        DoNotRebuild = 1
    }

    public enum BuildRecordIdMode
    {
        Rebuild = 0,
        DoNotRebuild = 1
    }

    public enum OverwriteMode
    {
        Overwrite = 0,
        DoNotOverwrite = 1
    }

    /// <summary>Lets a handler give another stream for one of the shapefile's files.</summary>
    public class StreamLoadingEventArgs : EventArgs
    {
        public StreamLoadingEventArgs(string alternateStreamName, FileMode fileMode, FileAccess readWriteMode)
        {
            AlternateStreamName = alternateStreamName;
            FileMode = fileMode;
            ReadWriteMode = readWriteMode;
        }

        public string AlternateStreamName { get; set; }

        public Stream AlternateStream { get; set; }

        public FileMode FileMode { get; set; }

        public FileAccess ReadWriteMode { get; set; }
    }

    /// <summary>A shapefile read whole into memory on open; a commit rewrites the file.</summary>
    public class ShapeFileFeatureSource : FeatureSource
    {
        private List<DbfField> fields = new List<DbfField>();
        private List<Record> records = new List<Record>();
        private ShapeType shapeType;

        public ShapeFileFeatureSource(string shapePathFilename)
            : this(shapePathFilename, FileAccess.Read)
        {
        }

        public ShapeFileFeatureSource(string shapePathFilename, FileAccess readWriteMode)
        {
            ShapePathFilename = shapePathFilename;
            ReadWriteMode = readWriteMode;
        }

        public event EventHandler<StreamLoadingEventArgs> StreamLoading;

        public string ShapePathFilename { get; set; }

        public FileAccess ReadWriteMode { get; set; }

        /// <summary>
        /// RequireIndex is stored but never read, so a missing index never stops Open here. In
        /// ThinkGeo, a true value makes opening fail when the shapefile's index file is missing.
        /// </summary>
        public bool RequireIndex { get; set; }

        public Encoding Encoding { get; set; }

        public override bool IsEditable => ReadWriteMode != FileAccess.Read;

        public ShapeFileType GetShapeFileType() => (ShapeFileType)(int)ReadHeaderType();

        protected override void OpenCore() => Load();

        protected override void CloseCore()
        {
            records = new List<Record>();
        }

        /// <summary>
        /// returningColumnNames is ignored and every DBF column is put in each feature, unlike
        /// ThinkGeo, which fills in only the columns named.
        /// </summary>
        protected override Collection<Feature> GetAllFeaturesCore(IEnumerable<string> returningColumnNames)
        {
            var result = new Collection<Feature>();
            foreach (var record in records.Where(r => r.Geometry != null && !r.Geometry.IsEmpty))
            {
                var values = new Dictionary<string, string>();
                for (var i = 0; i < fields.Count; i++)
                {
                    values[fields[i].Name] = FormatValue(record.Values[i]);
                }

                result.Add(new Feature(BaseShape.FromGeometry(Simplify(record.Geometry)).GetWellKnownBinary(), record.Id.ToString(CultureInfo.InvariantCulture), values));
            }

            return result;
        }

        protected override Collection<FeatureSourceColumn> GetColumnsCore()
            => new Collection<FeatureSourceColumn>(fields.Select(f => new FeatureSourceColumn(f.Name, TypeName(f), f.Length)).ToList());

        public override long GetCount() => records.Count;

        protected override TransactionResult CommitTransactionCore(TransactionBuffer transactions)
        {
            var result = new TransactionResult();
            foreach (var id in transactions.DeleteBuffer)
            {
                var removed = records.RemoveAll(r => r.Id.ToString(CultureInfo.InvariantCulture) == id);
                if (removed > 0) result.TotalSuccessCount++; else result.TotalFailureCount++;
            }

            foreach (var feature in transactions.EditBuffer.Values)
            {
                var record = records.FirstOrDefault(r => r.Id.ToString(CultureInfo.InvariantCulture) == feature.Id);
                if (record == null)
                {
                    result.TotalFailureCount++;
                    continue;
                }

                record.Geometry = BaseShape.ReadWkb(feature.GetWellKnownBinary());
                record.Values = ToValues(feature, record.Values);
                result.TotalSuccessCount++;
            }

            var nextId = records.Count == 0 ? 1 : records.Max(r => r.Id) + 1;
            foreach (var feature in transactions.AddBuffer.Values)
            {
                try
                {
                    records.Add(new Record { Id = nextId++, Geometry = BaseShape.ReadWkb(feature.GetWellKnownBinary()), Values = ToValues(feature, new object[fields.Count]) });
                    result.TotalSuccessCount++;
                }
                catch (Exception e)
                {
                    result.TotalFailureCount++;
                    result.FailureReasons[feature.Id ?? string.Empty] = e.Message;
                }
            }

            Write(ShapePathFilename, shapeType, fields, records, Encoding);
            return result;
        }

        /// <summary>Creates an empty shapefile with the given DBF columns.</summary>
        public static void CreateShapeFile(ShapeFileType shapeType, string pathFilename, IEnumerable<DbfColumn> databaseColumns, Encoding encoding, OverwriteMode overwriteMode)
        {
            if (overwriteMode == OverwriteMode.DoNotOverwrite && File.Exists(pathFilename))
            {
                throw new IOException($"The file {pathFilename} already exists.");
            }

            var directory = Path.GetDirectoryName(Path.GetFullPath(pathFilename));
            Directory.CreateDirectory(directory);
            Write(pathFilename, ToShapeType(shapeType), databaseColumns.Select(ToField).ToList(), new List<Record>(), encoding);
        }

        public static void CreateShapeFile(ShapeFileType shapeType, string pathFilename, IEnumerable<DbfColumn> databaseColumns)
            => CreateShapeFile(shapeType, pathFilename, databaseColumns, Encoding.UTF8, OverwriteMode.DoNotOverwrite);

        /// <summary>Checks the shapefile is there; its spatial index is kept in memory, so no index file is written.</summary>
        public static void BuildIndexFile(string shapePathFilename, BuildIndexMode buildIndexMode = BuildIndexMode.DoNotRebuild)
        {
            if (!File.Exists(shapePathFilename))
            {
                throw new FileNotFoundException("Shapefile not found.", shapePathFilename);
            }
        }

        /// <summary>Adds an integer column numbering the records from 1 (kept as it is with DoNotRebuild when it exists).</summary>
        public static void BuildRecordIdColumn(string shapePathFilename, string fieldName, BuildRecordIdMode buildRecordIdMode)
        {
            var source = new ShapeFileFeatureSource(shapePathFilename, FileAccess.ReadWrite);
            source.Load();
            var index = source.fields.FindIndex(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));
            if (index >= 0 && buildRecordIdMode == BuildRecordIdMode.DoNotRebuild)
            {
                return;
            }

            if (index < 0)
            {
                source.fields.Add(new DbfNumericInt32Field(fieldName));
                index = source.fields.Count - 1;
                foreach (var record in source.records)
                {
                    record.Values = record.Values.Concat(new object[] { null }).ToArray();
                }
            }

            var id = 1;
            foreach (var record in source.records)
            {
                record.Values[index] = id++;
            }

            Write(shapePathFilename, source.shapeType, source.fields.Select(Copy).ToList(), source.records, source.Encoding);
        }

        private ShapeType ReadHeaderType()
        {
            using (var stream = OpenStream(ShapePathFilename))
            {
                var header = new byte[36];
                stream.Read(header, 0, header.Length);
                return (ShapeType)BitConverter.ToInt32(header, 32);
            }
        }

        private void Load()
        {
            using (var shp = OpenStream(ShapePathFilename))
            using (var dbf = OpenStream(Path.ChangeExtension(ShapePathFilename, ".dbf")))
            using (var reader = Shapefile.OpenRead(shp, dbf, new ShapefileReaderOptions { Encoding = Encoding }))
            {
                shapeType = reader.ShapeType;
                fields = reader.Fields.Select(Copy).ToList();
                records = new List<Record>();
                var id = 1;
                while (reader.Read(out var deleted))
                {
                    var values = reader.Fields.Select(f => f.Value).ToArray();
                    if (!deleted)
                    {
                        records.Add(new Record { Id = id, Geometry = reader.Geometry, Values = values });
                    }

                    id++;
                }
            }
        }

        private Stream OpenStream(string path)
        {
            var args = new StreamLoadingEventArgs(path, FileMode.Open, FileAccess.Read);
            StreamLoading?.Invoke(this, args);
            return args.AlternateStream ?? new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        private object[] ToValues(Feature feature, object[] current)
        {
            var values = (object[])current.Clone();
            for (var i = 0; i < fields.Count; i++)
            {
                var key = feature.ColumnValues.Keys.FirstOrDefault(k => string.Equals(k, fields[i].Name, StringComparison.OrdinalIgnoreCase));
                if (key != null)
                {
                    values[i] = ParseValue(fields[i], feature.ColumnValues[key]);
                }
            }

            return values;
        }

        private static void Write(string path, ShapeType type, List<DbfField> fields, List<Record> records, Encoding encoding)
        {
            var options = new ShapefileWriterOptions(type, fields.ToArray()) { Encoding = encoding ?? Encoding.UTF8 };
            using (var writer = Shapefile.OpenWrite(path, options))
            {
                foreach (var record in records)
                {
                    writer.Geometry = record.Geometry;
                    for (var i = 0; i < fields.Count; i++)
                    {
                        fields[i].Value = record.Values[i];
                    }

                    writer.Write();
                }
            }
        }

        private static Geometry Simplify(Geometry geometry)
            => (geometry is MultiLineString || geometry is MultiPolygon) && geometry.NumGeometries == 1 ? geometry.GetGeometryN(0) : geometry;

        private static ShapeType ToShapeType(ShapeFileType type)
        {
            switch (type)
            {
                case ShapeFileType.PointZ: return ShapeType.PointZM;
                case ShapeFileType.PolylineZ: return ShapeType.PolyLineZM;
                case ShapeFileType.PolygonZ: return ShapeType.PolygonZM;
                case ShapeFileType.MultipointZ: return ShapeType.MultiPointZM;
                default: return (ShapeType)(int)type;
            }
        }

        private static DbfField ToField(DbfColumn column)
        {
            var length = column.Length;
            switch (column.ColumnType)
            {
                case DbfColumnType.Logical:
                    return new DbfLogicalField(column.ColumnName);
                case DbfColumnType.Date:
                case DbfColumnType.ShortDate:
                    return new DbfDateField(column.ColumnName);
                case DbfColumnType.Numeric:
                case DbfColumnType.Number:
                case DbfColumnType.Float:
                case DbfColumnType.IntegerInBinary:
                case DbfColumnType.DoubleInBinary:
                    length = Math.Max(1, Math.Min(length <= 0 ? 18 : length, 19));
                    var decimals = Math.Max(0, Math.Min(column.DecimalLength, Math.Max(0, length - 2)));
                    return decimals == 0 && column.ColumnType == DbfColumnType.Numeric && length <= 10
                        ? (DbfField)new DbfNumericInt32Field(column.ColumnName, length)
                        : new DbfNumericDoubleField(column.ColumnName, length, decimals);
                default:
                    return new DbfCharacterField(column.ColumnName, Math.Max(1, Math.Min(length <= 0 ? 254 : length, 254)));
            }
        }

        /// <summary>A fresh field of the same definition (the reader's fields belong to the reader).</summary>
        private static DbfField Copy(DbfField field)
        {
            switch (field.FieldType)
            {
                case DbfType.Logical: return new DbfLogicalField(field.Name);
                case DbfType.Date: return new DbfDateField(field.Name);
                case DbfType.Numeric when field.NumericScale == 0 && field.Length <= 10: return new DbfNumericInt32Field(field.Name, field.Length);
                case DbfType.Numeric:
                case DbfType.Float: return new DbfNumericDoubleField(field.Name, field.Length, field.NumericScale);
                default: return new DbfCharacterField(field.Name, field.Length);
            }
        }

        private static string TypeName(DbfField field)
        {
            switch (field.FieldType)
            {
                case DbfType.Logical: return "Logical";
                case DbfType.Date: return "Date";
                case DbfType.Float: return "Float";
                case DbfType.Numeric: return field.NumericScale == 0 ? "Integer" : "Double";
                default: return "Character";
            }
        }

        private static string FormatValue(object value)
        {
            switch (value)
            {
                case null: return string.Empty;
                case DateTime date: return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                case bool logical: return logical ? "T" : "F";
                case IFormattable formattable: return formattable.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString().Trim();
            }
        }

        private static object ParseValue(DbfField field, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            switch (field)
            {
                case DbfNumericInt32Field _:
                    return double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var whole) ? (object)(int)Math.Round(whole) : null;
                case DbfNumericDoubleField _:
                    return double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var number) ? (object)number : null;
                case DbfLogicalField _:
                    return "tTyY1".Contains(text.Trim()[0]);
                case DbfDateField _:
                    return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                        ? (object)date : null;
                default:
                    return text;
            }
        }

        private class Record
        {
            public int Id { get; set; }

            public Geometry Geometry { get; set; }

            public object[] Values { get; set; }
        }
    }

    /// <summary>A feature layer over a shapefile.</summary>
    public class ShapeFileFeatureLayer : FeatureLayer
    {
        public ShapeFileFeatureLayer()
            : this(null, FileAccess.Read)
        {
        }

        public ShapeFileFeatureLayer(string shapePathFilename)
            : this(shapePathFilename, FileAccess.Read)
        {
        }

        public ShapeFileFeatureLayer(string shapePathFilename, FileAccess readWriteMode)
        {
            FeatureSource = new ShapeFileFeatureSource(shapePathFilename, readWriteMode);
        }

        private ShapeFileFeatureSource Source => (ShapeFileFeatureSource)FeatureSource;

        public string ShapePathFilename
        {
            get => Source.ShapePathFilename;
            set => Source.ShapePathFilename = value;
        }

        public FileAccess ReadWriteMode
        {
            get => Source.ReadWriteMode;
            set => Source.ReadWriteMode = value;
        }

        public bool RequireIndex
        {
            get => Source.RequireIndex;
            set => Source.RequireIndex = value;
        }

        public Encoding Encoding
        {
            get => Source.Encoding;
            set => Source.Encoding = value;
        }

        public ShapeFileType GetShapeFileType() => Source.GetShapeFileType();

        public static void CreateShapeFile(ShapeFileType shapeType, string pathFilename, IEnumerable<DbfColumn> databaseColumns, Encoding encoding, OverwriteMode overwriteMode)
            => ShapeFileFeatureSource.CreateShapeFile(shapeType, pathFilename, databaseColumns, encoding, overwriteMode);

        public static void CreateShapeFile(ShapeFileType shapeType, string pathFilename, IEnumerable<DbfColumn> databaseColumns)
            => ShapeFileFeatureSource.CreateShapeFile(shapeType, pathFilename, databaseColumns);

        public static void BuildIndexFile(string shapePathFilename, BuildIndexMode buildIndexMode = BuildIndexMode.DoNotRebuild)
            => ShapeFileFeatureSource.BuildIndexFile(shapePathFilename, buildIndexMode);

        public static void BuildRecordIdColumn(string shapePathFilename, string fieldName, BuildRecordIdMode buildRecordIdMode)
            => ShapeFileFeatureSource.BuildRecordIdColumn(shapePathFilename, fieldName, buildRecordIdMode);
    }
}
