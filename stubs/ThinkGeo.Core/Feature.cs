// Replacement for the ThinkGeo GIS library, written for this project from its callers: features, columns and keyed collections.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ThinkGeo.Core
{
    /// <summary>A shape (kept as well-known binary) with an id and string column values.</summary>
    [Serializable]
    public class Feature
    {
        private byte[] wellKnownBinary;

        public Feature()
            : this((byte[])null, Guid.NewGuid().ToString(), null)
        {
        }

        public Feature(BaseShape baseShape)
            : this(baseShape, null)
        {
        }

        public Feature(BaseShape baseShape, IDictionary<string, string> columnValues)
            : this(baseShape?.GetWellKnownBinary(), baseShape?.Id ?? Guid.NewGuid().ToString(), columnValues)
        {
        }

        public Feature(string wellKnownText)
            : this(wellKnownText, Guid.NewGuid().ToString(), null)
        {
        }

        public Feature(string wellKnownText, string id)
            : this(wellKnownText, id, null)
        {
        }

        public Feature(string wellKnownText, string id, IDictionary<string, string> columnValues)
            : this(BaseShape.CreateShapeFromWellKnownData(wellKnownText).GetWellKnownBinary(), id, columnValues)
        {
        }

        public Feature(byte[] wellKnownBinary)
            : this(wellKnownBinary, Guid.NewGuid().ToString(), null)
        {
        }

        public Feature(byte[] wellKnownBinary, string id)
            : this(wellKnownBinary, id, null)
        {
        }

        public Feature(byte[] wellKnownBinary, string id, IDictionary<string, string> columnValues)
        {
            this.wellKnownBinary = wellKnownBinary;
            Id = id;
            ColumnValues = columnValues == null ? new Dictionary<string, string>() : new Dictionary<string, string>(columnValues);
        }

        public Feature(double x, double y)
            : this(new PointShape(x, y))
        {
        }

        public Feature(double x, double y, string id)
            : this(new PointShape(x, y).GetWellKnownBinary(), id, null)
        {
        }

        public Feature(Vertex vertex)
            : this(vertex.X, vertex.Y)
        {
        }

        public string Id { get; set; }

        public Dictionary<string, string> ColumnValues { get; }

        public object Tag { get; set; }

        public BaseShape GetShape()
        {
            if (wellKnownBinary == null)
            {
                return null;
            }

            var shape = BaseShape.CreateShapeFromWellKnownData(wellKnownBinary);
            shape.Id = Id;
            return shape;
        }

        public byte[] GetWellKnownBinary() => wellKnownBinary;

        public string GetWellKnownText() => GetShape()?.GetWellKnownText();

        public WellKnownType GetWellKnownType() => wellKnownBinary == null ? WellKnownType.Invalid : BaseShape.GetWellKnownType(BaseShape.ReadWkb(wellKnownBinary));

        public RectangleShape GetBoundingBox() => GetShape()?.GetBoundingBox();

        /// <summary>True when the geometry is valid by the OGC rules.</summary>
        public bool IsGeometryValid() => wellKnownBinary != null && BaseShape.ReadWkb(wellKnownBinary).IsValid;

        public Feature CloneDeep() => new Feature(wellKnownBinary == null ? null : (byte[])wellKnownBinary.Clone(), Id, ColumnValues) { Tag = Tag };

        public static Feature CreateFeatureFromWellKnownData(string wellKnownText) => new Feature(wellKnownText);

        public static Feature CreateFeatureFromWellKnownData(byte[] wellKnownBinary) => new Feature(wellKnownBinary);

        public override string ToString() => GetWellKnownText();
    }

    /// <summary>Which column values a query returns.</summary>
    public enum ReturningColumnsType
    {
        NoColumns = 0,
        AllColumns = 1
    }

    /// <summary>A column of a feature source: name, type name and maximum length.</summary>
    [Serializable]
    public class FeatureSourceColumn
    {
        public FeatureSourceColumn()
        {
        }

        public FeatureSourceColumn(string columnName)
            : this(columnName, "String", 0)
        {
        }

        public FeatureSourceColumn(string columnName, string typeName, int maxLength)
        {
            ColumnName = columnName;
            TypeName = typeName;
            MaxLength = maxLength;
        }

        public string ColumnName { get; set; }

        public string TypeName { get; set; }

        public int MaxLength { get; set; }

        public override string ToString() => ColumnName;
    }

    /// <summary>Column types of a DBF file. Double is the other spelling of Number (a number with decimals).</summary>
    public enum DbfColumnType
    {
        Null = 0,
        Character = 1,
        Date = 2,
        Float = 3,
        Logical = 4,
        Memo = 5,
        Numeric = 6,
        Number = 7,
        ShortDate = 8,
        IntegerInBinary = 9,
        DoubleInBinary = 10,
        Double = Number
    }

    /// <summary>A DBF column of a shapefile.</summary>
    [Serializable]
    public class DbfColumn : FeatureSourceColumn
    {
        public DbfColumn(string columnName, DbfColumnType columnType, int length, int decimalLength)
            : base(columnName, columnType.ToString(), length)
        {
            ColumnType = columnType;
            Length = length;
            DecimalLength = decimalLength;
        }

        public DbfColumnType ColumnType { get; set; }

        public int Length { get; set; }

        public int DecimalLength { get; set; }
    }

    /// <summary>A collection whose items can also be found by a string key (features by their id).</summary>
    [Serializable]
    public class GeoCollection<T> : Collection<T>
    {
        private readonly List<string> keys = new List<string>();

        public GeoCollection()
        {
        }

        public GeoCollection(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        public Collection<string> GetKeys() => new Collection<string>(keys.ToList());

        public T this[string key] => this[keys.IndexOf(key)];

        public void Add(string key, T item)
        {
            Add(item);
            keys[keys.Count - 1] = key;
        }

        public bool Contains(string key) => keys.Contains(key);

        public bool Remove(string key)
        {
            var index = keys.IndexOf(key);
            if (index < 0)
            {
                return false;
            }

            RemoveAt(index);
            return true;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            keys.Insert(index, (item as Feature)?.Id ?? Guid.NewGuid().ToString());
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            keys.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            keys.Clear();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            keys[index] = (item as Feature)?.Id ?? keys[index];
        }
    }
}
