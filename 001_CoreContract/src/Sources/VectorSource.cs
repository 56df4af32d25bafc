using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Core.Common.Enumerations;
using Core.Common.Events;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces;
using Core.Contract.Params;
using Core.Contract.Sector;
using Core.Contract.Styles;
using ThinkGeo.Core;
using Style = Core.Contract.Styles.Style;
using PointStyle = Core.Contract.Styles.PointStyle;
using LineStyle = Core.Contract.Styles.LineStyle;
using AreaStyle = Core.Contract.Styles.AreaStyle;

namespace Core.Contract.Sources
{
    [Serializable]
    public abstract partial class VectorSource : ProjectionSource, IStylable
         , IFilterable, IMapVisual, IDisposable
    {
        /// <summary>
        /// Not serialized, so a deserialized copy has no layer until Initialise creates one again.
        /// </summary>
        [NonSerialized]
        private FeatureLayer _featureLayer;
        private FilterType _filterType;
        private ObservableCollection<Sector.Sector> _sectors;
        private string _tableName;
        private Column _column;
        private string[] _selectColumns;
        private Collection<Column> _columns;
        private VectorType _vectorType;
        private SpitfireExtensions _spitfireType;
        private Style _style;
        private List<Style> _styles = new List<Style>();
        private bool _isTiling;

        protected VectorSource(ProjectionArgs projectionArgs) : base(projectionArgs)
        {
            // Tiling is on by default; callers must switch it off to read the data in one piece.
            IsTiling = true;
        }

        /// <summary>
        /// The ThinkGeo FeatureLayer this wraps.
        /// </summary>
        public FeatureLayer FeatureLayer
        {
            get => _featureLayer;
            private set
            {
                if (Equals(_featureLayer, value)) return;
                _featureLayer = value;
                // HasFeatureLayer is derived from this field, so its change is raised along with
                // the layer's own.
                OnPropertyChanged(nameof(HasFeatureLayer));
                OnPropertyChanged(nameof(FeatureLayer));
            }
        }
        /// <summary>
        /// Whether the filters should be ANDED or ORed together
        /// </summary>
        public FilterType FilterType
        {
            get => _filterType;
            set
            {
                if (_filterType == value) return;
                _filterType = value;
                OnPropertyChanged(nameof(FilterType));
            }
        }
        /// <summary>
        /// The filters on this VectorSource
        /// </summary>
        public ObservableCollection<Sector.Sector> Sectors
        {
            get => _sectors;
            set
            {
                if (Equals(Sectors, value)) return;
                _sectors = value;
                // HasSectors is derived from the collection, but it only refreshes when the whole
                // collection is replaced, not when items are added or removed.
                OnPropertyChanged(nameof(HasSectors));
                OnPropertyChanged(nameof(Sectors));
            }
        }
        /// <summary>
        /// Whether there are any filters on this VectorSource.
        /// </summary>
        public bool HasSectors => Sectors?.Any() ?? false;
        /// <summary>
        /// The name of the table this VectorSource pulls its features from
        /// </summary>
        public string TableName
        {
            get => _tableName;
            protected set
            {
                if (string.Equals(_tableName, value, StringComparison.Ordinal)) return;
                _tableName = value;
                OnPropertyChanged(nameof(TableName));
            }
        }
        /// <summary>
        /// The column that is used to identify the feature within the data set
        /// </summary>
        public Column Column
        {
            get => _column;
            set
            {
                if (Equals(_column, value)) return;
                _column = value;
                OnPropertyChanged(nameof(Column));
            }
        }
        public string[] SelectColumns
        {
            get { return _selectColumns; }
            protected set
            {
                if (Equals(SelectColumns, value)) return;
                _selectColumns = value;
                OnPropertyChanged(nameof(SelectColumns));
            }
        }
        /// <summary>
        /// Create a set of filters that represent the range of values on this column.
        /// </summary>
        public abstract ValueFilter[] CreateValueGroups(Column column);
        /// <summary>
        /// Create a set of filters that represent the range of the values on this column.
        /// </summary>
        public abstract RangeFilter[] CreateRangeGroups(Column column, int factor);
        /// <summary>
        /// Creates the ThinkGeo FeatureLayer for this VectorSource.
        /// </summary>
        public abstract FeatureLayer CreateFeatureLayer();
        /// <summary>
        /// Appends to the caller's list and returns that same list, so calls can be chained; a null
        /// list throws.
        /// </summary>
        public virtual List<FilterFilter> CreateFilterGroups(List<FilterFilter> filterList, Column column, string filterOperator, string value)
        {
            filterList.Add(new FilterFilter(this, column, filterOperator, value));
            return filterList;
        }
        public virtual List<ScriptFilter> CreateScriptGroups(List<ScriptFilter> scriptList, string script)
        {
            scriptList.Add(new ScriptFilter(this, script));
            return scriptList;
        }
        /// <summary>
        /// The collection of columns that exist on this VectorSource
        /// </summary>
        public Collection<Column> Columns
        {
            get => _columns;
            set
            {
                if (Equals(Columns, value)) return;
                _columns = value;
                // AllColumns is derived from Columns, so listeners are told of both.
                OnPropertyChanged(nameof(AllColumns));
                OnPropertyChanged(nameof(Columns));
            }
        }
        /// <summary>
        /// Quick access to the names of the columns on this VectorSource
        /// </summary>
        public IEnumerable<string> AllColumns
        {
            get
            {
                var columns = Columns;
                // With no columns the result is empty, without the leading blank entry.
                if (columns?.Any() != true) return Enumerable.Empty<string>();
                var coll = Columns.Select(x => x.Name).ToList();
                // A blank first entry lets a picker offer "no column"; with columns A and B the
                // result is "", A, B.
                coll.Insert(0, string.Empty);
                return coll;
            }
        }
        /// <summary>
        /// The type of vector this VectorSource is.
        /// </summary>
        public VectorType VectorType
        {
            get => _vectorType;
            set
            {
                if (_vectorType == value) return;
                _vectorType = value;
                OnPropertyChanged(nameof(VectorType));
            }
        }
        /// <summary>
        /// Whether the FeatureLayer has been set
        /// </summary>
        public bool HasFeatureLayer => FeatureLayer != null;
        /// <summary>
        /// The type of extensions that this VectorSource can use
        /// </summary>
        public SpitfireExtensions Type
        {
            get => _spitfireType;
            set
            {
                if (_spitfireType == value) return;
                _spitfireType = value;
                OnPropertyChanged(nameof(Type));
            }
        }
        /// <summary>
        /// The geometry type of the layer; a source that cannot tell gives None.
        /// </summary>
        public virtual VectorType GetVectorType() => VectorType.None;

        /// <summary>
        /// Opens the layer only for the length of setup, and the finally block closes it again even
        /// if a step throws.
        /// </summary>
        public override void Initialise()
        {
            try
            {
                if (FeatureLayer == null)
                    FeatureLayer = CreateFeatureLayer();
                FeatureLayer.Open();
                // Columns already set, for example by a subclass or a clone, are kept; the layer
                // is only queried when none are set.
                Columns = Columns ??
                          new Collection<Column>(FeatureLayer.QueryTools.GetColumns().Select(Column.Create).ToList());
                if (Extent == null)
                    Extent = FeatureLayer.GetBoundingBox();
                // The projection converter is attached before GetVectorType, so any query made
                // from there already runs through it.
                var projectionConverter = InitiateProjection();
                FeatureLayer.FeatureSource.ProjectionConverter = projectionConverter;
                VectorType = GetVectorType();
                // An existing style is kept; a default style is only made for a source that has
                // none. Any other VectorType is left with no style.
                if (Style != null)
                    return;
                switch (VectorType)
                {
                    case VectorType.Point:
                        Style = new PointStyle();
                        break;
                    case VectorType.Linear:
                        Style = new LineStyle();
                        break;
                    case VectorType.Area:
                        Style = new AreaStyle();
                        break;
                }
            }
            catch (NullReferenceException e)
            {
                // Only a NullReferenceException is wrapped here; any other exception passes
                // through unchanged.
                throw new CoreGenericException("There is a problem to create this layer.", Edition.None, e, false);
            }
            finally
            {
                if (FeatureLayer != null && FeatureLayer.IsOpen)
                    FeatureLayer.Close();
            }
        }
        /// <summary>
        /// Gets a FeatureCollection of all features in the Source
        /// </summary>
        /// <returns>A filled FeatureCollection.</returns>
        public virtual FeatureCollection GetAllFeatures()
        {
            try
            {
                FeatureLayer.Open();
                // The converter is taken off for this query so features come back in their stored
                // coordinates, and then put back, even if the query throws.
                var projectionConverter = FeatureLayer.FeatureSource.ProjectionConverter;
                FeatureLayer.FeatureSource.ProjectionConverter = null;
                try
                {
                    var featureCollection = new FeatureCollection(FeatureLayer.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns).ToArray(),
                        FeatureLayer.QueryTools.GetColumns());
                    return featureCollection;
                }
                finally
                {
                    FeatureLayer.FeatureSource.ProjectionConverter = projectionConverter;
                }
            }
            finally
            {
                if (FeatureLayer?.IsOpen == true)
                    FeatureLayer.Close();
            }
        }
        /// <summary>
        /// If this layer is a VectorStyleLayer, when the Style changes we want to notifiy the
        /// listeners of this event.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<ItemsChangedEventArgs> StyleChanged;
        /// <summary>
        /// This is for OSM dataset, it retrieves the data as a grid.
        /// </summary>
        public bool IsTiling
        {
            get => _isTiling;
            set
            {
                if (_isTiling == value) return;
                _isTiling = value;
                OnPropertyChanged(nameof(IsTiling));
            }
        }
        /// <summary>
        /// Style for a vector dataset.
        /// </summary>
        public Style Style
        {
            get => _style;
            set
            {
                if (_style == value)
                    return;
                if (_style != null)
                    _style.PropertyChanged -= OnStylePropertyChanged;
                _style = value;
                OnPropertyChanged(nameof(Style));
                // The event is raised before the handler is attached, and setting Style to null
                // throws here. The old style's handler is removed before the new style is set.
                RaiseStyleChanged(new ItemsChangedEventArgs(new[] { this }, ItemsChangedEventArgs.ChangeTypes.Style));
                _style.PropertyChanged += OnStylePropertyChanged;
            }
        }
        /// <summary>
        /// Collection of Styles for a vector dataset.
        /// </summary>
        public List<Style> Styles
        {
            get { return _styles; }
            set
            {
                if (Equals(Styles, value))
                    return;
                _styles = value;
                OnPropertyChanged(nameof(Styles));
            }
        }
        /// <summary>
        /// Call the style changed event
        /// </summary>
        public void RaiseStyleChanged(ItemsChangedEventArgs args)
        {
            StyleChanged?.Invoke(this, args);
        }
        /// <summary>
        /// If a property on this object is changed, then fire the StyleChanged event.
        /// </summary>
        private void OnStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseStyleChanged(new ItemsChangedEventArgs(new[] { this }, ItemsChangedEventArgs.ChangeTypes.Style));
        }
        public override void Dispose()
        {
            // A source whose layer was never created still disposes its sectors and base.
            if (FeatureLayer != null && FeatureLayer.IsOpen)
                FeatureLayer.Close();
            this.RemoveAllEventHandlers();
            // Sectors may be null here, in which case there is nothing to dispose.
            foreach (var filter in this.Sectors ?? Enumerable.Empty<Sector.Sector>())
            {
                filter.Dispose();
            }
            this.Sectors?.Clear();
            base.Dispose();
        }
        public override object Clone()
        {
            var clone = (VectorSource)base.Clone();
            // The clone shares the same layer object as this source.
            clone.FeatureLayer = FeatureLayer;
            return clone;
        }
    }
}
