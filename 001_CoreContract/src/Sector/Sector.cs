/*
 * Defines a filtered subset of a parent data source's features that can be shown, styled and
 * hidden as a map item. A subclass supplies the WHERE clause. Initialise runs that clause against
 * the parent, either as SQL or by looking up matching ids. It loads the features into an in-memory
 * layer, indexes it, and records its bounding box. The clause that loaded successfully is
 * remembered, and IsInitialized compares it with the current clause, so changing the filter makes
 * the sector stale until Initialise runs again. Dispose clears the loaded features and the event
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Core.Common.Enumerations;
using Core.Common.Events;
using Core.Contract.Exceptions;
using Core.Contract.Extensions;
using Core.Contract.Interfaces;
using Core.Contract.Params;
using Core.Contract.Properties;
using Core.Contract.Sources;
using Core.Contract.Styles;
using Microsoft.SqlServer.Types;
using PointMap.Wpf;
using ThinkGeo.Core;
using Style = Core.Contract.Styles.Style;

namespace Core.Contract.Sector
{
	[Serializable]
	public abstract class Sector : ObservableObject, IMapVisual, IDisposable, IStylable
	{
		private IFilterable _parent;
		private bool _isVisible = true;

		/// <summary>
		/// Not serialized, so after deserialization it is null, IsInitialized is false and the next
		/// Initialise reloads.
		/// </summary>
		[NonSerialized]
		private InMemoryFeatureLayer _featureLayer;
		private string _indexColumnName;
		private string _displayName;
		private string _tooltip;
		private int _drawingProgress;
		/// <summary>
		/// Set only at the end of a load that did not throw. It is compared with the current WHERE
		/// clause to decide whether the loaded features still match.
		/// </summary>
		private string _successfulQuery = "";

		private string _id;

		private RectangleShape _extent;
		private Style _style;
		private List<Style> _styles = new List<Style>();

		private bool _isTiling;

		protected Sector(IFilterable parent)
		{
			Parent = parent;
			IsTiling = true;
			// A SQL Server source supplies its own feature id column. Other parents, or one whose
			// id column is null, fall back to the configured default.
			IndexColumnName = (parent as SQLServerVectorSource)?.FeatureIdColumn ?? Settings.Default.IndexColumnName;
		}

		public IFilterable Parent
		{
			get => _parent;
			set
			{
				if (Equals(_parent, value)) return;
				_parent = value;
				// IsInitialized and Extent both read Parent, so their bindings are refreshed too.
				OnPropertyChanged(nameof(IsInitialized));
				OnPropertyChanged(nameof(Extent));
				OnPropertyChanged(nameof(Parent));
			}
		}

		/// <summary>
		/// True only when features are loaded and were loaded with the WHERE clause that the
		/// current parent column would give now.
		/// </summary>
		public bool IsInitialized => FeatureLayer != null && _successfulQuery == GetWhereClause(Parent.Column);

		public InMemoryFeatureLayer FeatureLayer
		{
			get => _featureLayer;
			set
			{
				if (Equals(_featureLayer, value)) return;
				_featureLayer = value;
				OnPropertyChanged(nameof(IsInitialized));
				OnPropertyChanged(nameof(FeatureLayer));
			}
		}

		public string IndexColumnName
		{
			get => _indexColumnName;
			set
			{
				if (string.Equals(_indexColumnName, value, StringComparison.Ordinal)) return;
				_indexColumnName = value;
				OnPropertyChanged(nameof(IndexColumnName));
			}
		}

		/// <summary>
		/// For example, with SelectColumns {"ID","Pop"}, table Zones and a ValueFilter of "North"
		/// on column Region, this gives "SELECT ID,Pop FROM Zones WHERE [Region] = 'North'". With
		/// allColumns, the list becomes "*".
		/// </summary>
		public string GetSqlQuery(bool allColumns = false)
		{
			string[] columnNames = allColumns ? null : Parent.SelectColumns;
			return $"SELECT {GetSelectClause(columnNames)} FROM {Parent.TableName} WHERE {GetWhereClause(Parent.Column)}";
		}

		private string GetSelectClause(string[] columnNames)
		{
			if (columnNames == null || !columnNames.Any())
				return "*";
			return string.Join(",", columnNames);
		}

		[field: NonSerialized]
		public event EventHandler<ItemsChangedEventArgs> VisibilityChanged;
		public string Id
		{
			// A GUID is made on the first read and kept, so the id stays the same once any code
			// has seen it.
			get => _id ?? (_id = Guid.NewGuid().ToString());
			set
			{
				if (string.Equals(_id, value, StringComparison.Ordinal)) return;
				_id = value;
				OnPropertyChanged(nameof(Id));
			}
		}

		public string DisplayName
		{
			get => _displayName;
			set
			{
				if (value == _displayName) return;
				_displayName = value;
				OnPropertyChanged(nameof(DisplayName));
				RaisePropertyChanged(() => DisplayName);
			}
		}

		public string Tooltip
		{
			get => _tooltip;
			set
			{
				if (value == _tooltip) return;
				_tooltip = value;
				OnPropertyChanged(nameof(Tooltip));
				RaisePropertyChanged(() => Tooltip);
			}
		}

		public bool IsVisible
		{
			get => _isVisible;
			set
			{
				if (_isVisible == value) return;
				_isVisible = value;
				OnPropertyChanged(nameof(IsVisible));
				RaisePropertyChanged(() => IsVisible);
				// VisibilityChanged is raised with this sector as the only changed item.
				RaiseVisibilityChanged(new ItemsChangedEventArgs(new[] { this }, ItemsChangedEventArgs.ChangeTypes.Visibility));
			}
		}

		public RectangleShape Extent
		{
			get
			{
				// The stored extent is returned as is when it is null or the parent is not a
				// VectorSource. Otherwise it is projected on every read from the parent's internal
				// projection, to either the WMS projection (when the background is enabled) or the
				// parent's external projection.
				var parent = Parent as VectorSource;
				if (parent == null || _extent == null)
					return _extent;

				return _extent.Project(new ProjectionArgs(parent.ProjectionArgs.InternalProjection, ProjectionArgs.BackgroundEnabled
					? ProjectionDefinitions.WmsProjectionId : parent.ProjectionArgs.ExternalProjection));
			}
			set
			{
				if (Equals(_extent, value)) return;
				_extent = value;
				OnPropertyChanged(nameof(Extent));
				RaisePropertyChanged(() => Extent);
			}
		}

		public int DrawingProgress
		{
			get => _drawingProgress;
			set
			{
				if (value == _drawingProgress) return;
				_drawingProgress = value;
				OnPropertyChanged(nameof(DrawingProgress));
				RaisePropertyChanged(() => DrawingProgress);
			}
		}

		private void RaiseVisibilityChanged(ItemsChangedEventArgs args) =>
			VisibilityChanged?.Invoke(this, args);

		/// <summary>
		/// Does nothing when already initialized unless forceInit is set. It opens the parent's
		/// layer so that the layer's projection converter can be passed on.
		/// </summary>
		public void Initialise(bool forceInit = false, CancellationToken cancellationToken = default)
		{
			if (!forceInit && IsInitialized)
				return;
			var featureLayer = Parent.FeatureLayer;

			featureLayer.Open();
			Initialise(featureLayer.FeatureSource.ProjectionConverter, cancellationToken);
		}

		private void Initialise(ProjectionConverter projectionConverter, CancellationToken cancellationToken = default)
		{
			try
			{
				var featureCollection = GetFeatureCollectionBySqlQuery(cancellationToken: cancellationToken);

				// The new layer is assigned to the property first, so the finally block below
				// closes it even if a later step throws.
				FeatureLayer = new InMemoryFeatureLayer(featureCollection.Columns, featureCollection);
				FeatureLayer.Open();
				// For InMemoryFeatureLayer, it must build the index first.
				FeatureLayer.BuildIndex();

				// If cancellation arrives after this point, FeatureLayer stays set but
				// _successfulQuery is not updated, so IsInitialized remains false.
				cancellationToken.ThrowIfCancellationRequested();

				// The box is read before any converter is attached, so it is in unprojected
				// coordinates. The Extent getter projects it later.
				Extent = FeatureLayer.GetBoundingBox();
				if (projectionConverter != null)
				{
					// A new converter with the same ids is created, so this layer does not share
					// the parent's converter object.
					FeatureLayer.FeatureSource.ProjectionConverter = new ProjectionConverter(projectionConverter.InternalProjection,
						projectionConverter.ExternalProjection);
				}
				_successfulQuery = GetWhereClause(Parent.Column);
			}
			catch (Exception exception)
			{
				// This SQL Server failure, seen on very large selections, is turned into a
				// readable CoreGenericException that names the layer. Any other failure is
				// rethrown unchanged.
				if (exception.Message.Contains("An expression services limit has been reached."))
					throw new CoreGenericException($"Too many features in [{DisplayName}] layer, we can't load it.", Edition.Advance, exception, false);

				throw;
			}
			finally
			{
				FeatureLayer?.Close();
			}
		}

		/// <summary>
		/// There are two paths. Sources that run SQL return rows whose geometry is read directly.
		/// Other sources first find the matching ids, then fetch those features by id. Any other
		/// source type throws ArgumentException.
		/// </summary>
		public FeatureCollection GetFeatureCollectionBySqlQuery(bool allColumns = false, CancellationToken cancellationToken = default)
		{
			var parentFeatureLayer = Parent.FeatureLayer;
			var parentFeatureSource = parentFeatureLayer.FeatureSource;

			var sql = GetSqlQuery(allColumns);
			FeatureCollection returnValue;
			// Optimization: we use GetDataTableBySql whenever possible.
			if (parentFeatureSource.CanExecuteSqlQuery)
			{
				var columns = Parent.Columns
					.Where(column =>
					{
						// With selected columns and allColumns false, only those columns are
						// described. Otherwise every parent column is.
						if (!allColumns && (Parent.SelectColumns?.Any() ?? false))
						{
							return Parent.SelectColumns.Contains(column.Name);
						}
						return true;
					}).Select(c => new FeatureSourceColumn(c.Name, c.DataType.ToThinkGeoType(), c.MaxLength)).ToArray();

				cancellationToken.ThrowIfCancellationRequested();

				using (var dataTable = parentFeatureSource.ExecuteQuery(sql))
				{
					returnValue = new FeatureCollection(GetFeaturesFromDataTable(dataTable, cancellationToken), columns);
				}
			}
			else
			{
				var columns = parentFeatureSource.GetColumns();
				string[] columnIds;
				if (parentFeatureLayer is ShapeFileFeatureLayer shapeFileLayer)
				{
					var dataRows = shapeFileLayer.ExecuteSelectQuery(sql).Select();
					// Each matching row gives its id from IndexColumnName, so that column must
					// exist in the shape file's table.
					columnIds = dataRows.Select(row => row[IndexColumnName].ToString()).ToArray();
				}
				else if (Parent is InMemoryVectorSource inMemoryVectorSource)
				{
					// The subclass's WHERE clause is used as a DataTable.Select filter expression
					// here, not as SQL.
					var dataRows = inMemoryVectorSource.Data.Select(GetWhereClause(Parent.Column));
					columnIds = dataRows.Select(row => row[IndexColumnName].ToString()).ToArray();
				}
				else
				{
					// For CanExecuteSqlQuery=false feature source, we support where query just like the SQL statement.
					// We need to query our whole feature source to get results.
					// If we can't query, we won't be able to get results back.
					// When it happens development must update their code to account for it.
					throw new ArgumentException($"{parentFeatureSource.GetType()} doesn't support query. Please provide it in TRACC.");
				}

				// The converter is removed while features are fetched, so they come back
				// unprojected, and is put back afterwards, even if GetFeaturesByIds throws.
				var existingConverter = parentFeatureLayer.FeatureSource.ProjectionConverter;
				parentFeatureLayer.FeatureSource.ProjectionConverter = null;

				IEnumerable<Feature> features;
				try
				{
					features = parentFeatureLayer.FeatureSource.GetFeaturesByIds(columnIds, ReturningColumnsType.AllColumns);
				}
				finally
				{
					parentFeatureLayer.FeatureSource.ProjectionConverter = existingConverter;
				}

				returnValue = new FeatureCollection(features, columns);
			}
			return returnValue;
		}

		public FeatureCollection GetAllFeatures()
		{
			return GetFeatureCollectionBySqlQuery(true);
		}

		private List<Feature> GetFeaturesFromDataTable(DataTable dataTable, CancellationToken cancellationToken)
		{
			var columns = dataTable.Columns.OfType<DataColumn>().ToList();
			// The first SqlGeometry column is taken as the geometry. First throws if the result
			// has none.
			var sqlGeoColumn = columns.First(f => f.DataType == typeof(SqlGeometry));

			var returnValue = new List<Feature>(dataTable.Rows.Count);

			foreach (DataRow row in dataTable.Rows)
			{
				cancellationToken.ThrowIfCancellationRequested();

				var sqlBytes = ((SqlGeometry) row[sqlGeoColumn]).STAsBinary();

				// IMPORTANT: Need to explicitly specify ToString() otherwise it causes numerous failures as indexed units loses type data.
				// Optimization: only allocate fields from columns we select.
				var dictionary = columns.Where(c => !c.Equals(sqlGeoColumn)).ToDictionary(c => c.ColumnName, c => row[c].ToString());
				// Each feature is built from the geometry's well-known binary bytes, the id from
				// IndexColumnName, and every other column as a string.
				returnValue.Add(new Feature(sqlBytes.Buffer, row[IndexColumnName].ToString(), dictionary));

				// IMPORTANT: Need to explicitly dispose of SqlBytes stream, depending upon a garbage collector to do it too late quickly exhausts SQLServer resources and Works locally but start to say no on slow connections.
				sqlBytes.Stream.Dispose();
			}

			return returnValue;
		}

		[field: NonSerialized]
		public event EventHandler<ItemsChangedEventArgs> StyleChanged;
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

		public Style Style
		{
			get => _style;
			set
			{
				// The cast to object makes this a reference comparison, so assigning an equal but
				// separate Style still raises StyleChanged.
				if ((object)_style == value) return;
				_style = value;
				OnPropertyChanged(nameof(Style));
				RaiseStyleChanged(new ItemsChangedEventArgs(new[] { this }, ItemsChangedEventArgs.ChangeTypes.Style));
			}
		}

		public List<Style> Styles
		{
			get => _styles;
			set
			{
				// Equals on the lists compares references, and replacing the list does not raise
				// StyleChanged.
				if (Equals(Styles, value)) return;
				_styles = value;
				OnPropertyChanged(nameof(Styles));
			}
		}

		public void RaiseStyleChanged(ItemsChangedEventArgs args) =>
			StyleChanged?.Invoke(this, args);

		/// <summary>
		/// Subclasses return a condition on the given column. It is used both as SQL and as a
		/// DataTable.Select filter.
		/// </summary>
		public abstract string GetWhereClause(Column columnName);

		protected abstract void UpdateDisplayName();

		public void Dispose()
		{
			// Handlers are removed first. After that, the layer is closed if open, its features
			// are cleared and it is set to null, which leaves IsInitialized false.
			EventHelper.RemoveAllEventHandlers(this);

			if (FeatureLayer == null) return;

			if (FeatureLayer.IsOpen)
			{
				FeatureLayer.Close();
			}
			FeatureLayer.InternalFeatures.Clear();
			FeatureLayer = null;
		}
	}
}
