// Replacement for the ThinkGeo GIS library, written for this project from its callers: feature sources, query and edit tools.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace ThinkGeo.Core
{
    /// <summary>Features added, edited and deleted in an open transaction.</summary>
    public class TransactionBuffer
    {
        public Dictionary<string, Feature> AddBuffer { get; } = new Dictionary<string, Feature>();

        public Dictionary<string, Feature> EditBuffer { get; } = new Dictionary<string, Feature>();

        public Collection<string> DeleteBuffer { get; } = new Collection<string>();

        public void Clear()
        {
            AddBuffer.Clear();
            EditBuffer.Clear();
            DeleteBuffer.Clear();
        }
    }

    public enum TransactionResultStatus
    {
        Success = 0,
        Failure = 1,
        Cancelled = 2
    }

    /// <summary>Outcome of committing a transaction.</summary>
    public class TransactionResult
    {
        public int TotalSuccessCount { get; set; }

        public int TotalFailureCount { get; set; }

        public TransactionResultStatus TransactionResultStatus { get; set; }

        public Dictionary<string, string> FailureReasons { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Base of feature sources: open/close, queries over the features the subclass returns, optional
    /// reprojection (features leave in the converter's external projection) and a transaction buffer.
    /// </summary>
    public abstract class FeatureSource
    {
        private bool isOpen;

        public string Id { get; set; } = Guid.NewGuid().ToString();

        public bool IsOpen => isOpen;

        public virtual bool IsEditable => false;

        public virtual bool CanExecuteSqlQuery => false;

        public ProjectionConverter ProjectionConverter { get; set; }

        /// <summary>Same as <see cref="ProjectionConverter"/>.</summary>
        public ProjectionConverter Projection
        {
            get => ProjectionConverter;
            set => ProjectionConverter = value;
        }

        public bool IsInTransaction { get; private set; }

        public TransactionBuffer TransactionBuffer { get; } = new TransactionBuffer();

        public Collection<string> FeatureIdsToExclude { get; } = new Collection<string>();

        public void Open()
        {
            OpenCore();
            if (ProjectionConverter != null && !ProjectionConverter.IsOpen)
            {
                ProjectionConverter.Open();
            }

            isOpen = true;
        }

        public void Close()
        {
            CloseCore();
            isOpen = false;
        }

        protected virtual void OpenCore()
        {
        }

        protected virtual void CloseCore()
        {
        }

        /// <summary>All features in the source's own projection, with their column values.</summary>
        protected abstract Collection<Feature> GetAllFeaturesCore(IEnumerable<string> returningColumnNames);

        protected abstract Collection<FeatureSourceColumn> GetColumnsCore();

        protected virtual TransactionResult CommitTransactionCore(TransactionBuffer transactions) => throw new NotSupportedException("This feature source can't be edited.");

        public Collection<FeatureSourceColumn> GetColumns() => GetColumnsCore();

        public Collection<Feature> GetAllFeatures(ReturningColumnsType returningColumnType) => GetAllFeatures(ColumnNames(returningColumnType));

        /// <summary>
        /// Nothing here checks IsOpen, so this and the other query methods return features even
        /// before Open has been called. ThinkGeo instead throws an InvalidOperationException when a
        /// feature source that is not open is queried.
        /// </summary>
        public Collection<Feature> GetAllFeatures(IEnumerable<string> returningColumnNames)
            => Output(GetAllFeaturesCore(returningColumnNames).Where(f => !FeatureIdsToExclude.Contains(f.Id)), returningColumnNames);

        /// <summary>The feature with this id, or an empty feature whose Id is null.</summary>
        public Feature GetFeatureById(string id, ReturningColumnsType returningColumnType) => GetFeatureById(id, ColumnNames(returningColumnType));

        public Feature GetFeatureById(string id, IEnumerable<string> returningColumnNames)
            => GetFeaturesByIds(new[] { id }, returningColumnNames).FirstOrDefault() ?? new Feature((byte[])null, null, null);

        public Collection<Feature> GetFeaturesByIds(IEnumerable<string> ids, ReturningColumnsType returningColumnType) => GetFeaturesByIds(ids, ColumnNames(returningColumnType));

        public Collection<Feature> GetFeaturesByIds(IEnumerable<string> ids, IEnumerable<string> returningColumnNames)
        {
            var byId = GetAllFeaturesCore(returningColumnNames).GroupBy(f => f.Id).ToDictionary(g => g.Key, g => g.First());
            return Output(ids.Where(byId.ContainsKey).Select(id => byId[id]), returningColumnNames);
        }

        public virtual long GetCount() => GetAllFeaturesCore(Enumerable.Empty<string>()).Count(f => !FeatureIdsToExclude.Contains(f.Id));

        public virtual RectangleShape GetBoundingBox()
        {
            RectangleShape box = null;
            foreach (var feature in GetAllFeatures(ReturningColumnsType.NoColumns))
            {
                var featureBox = feature.GetBoundingBox();
                if (featureBox == null)
                {
                    continue;
                }

                if (box == null)
                {
                    box = featureBox;
                }
                else
                {
                    box.ExpandToInclude(featureBox);
                }
            }

            return box;
        }

        public Collection<Feature> GetFeaturesInsideBoundingBox(RectangleShape boundingBox, ReturningColumnsType returningColumnType)
            => new Collection<Feature>(GetAllFeatures(returningColumnType).Where(f => f.GetShape().Intersects(boundingBox)).ToList());

        public Collection<Feature> GetFeaturesWithin(BaseShape targetShape, ReturningColumnsType returningColumnType)
            => new Collection<Feature>(GetAllFeatures(returningColumnType).Where(f => f.GetShape().IsWithin(targetShape)).ToList());

        public Collection<Feature> GetFeaturesIntersecting(BaseShape targetShape, ReturningColumnsType returningColumnType)
            => new Collection<Feature>(GetAllFeatures(returningColumnType).Where(f => f.GetShape().Intersects(targetShape)).ToList());

        public Collection<Feature> GetFeaturesNearestTo(BaseShape targetShape, GeographyUnit unitOfData, int maxItemsToFind, ReturningColumnsType returningColumnType)
            => new Collection<Feature>(GetAllFeatures(returningColumnType)
                .OrderBy(f => f.GetShape().GetDistanceTo(targetShape, unitOfData, DistanceUnit.Meter))
                .Take(maxItemsToFind).ToList());

        public Collection<Feature> GetFeaturesNearestTo(Feature targetFeature, GeographyUnit unitOfData, int maxItemsToFind, ReturningColumnsType returningColumnType)
            => GetFeaturesNearestTo(targetFeature.GetShape(), unitOfData, maxItemsToFind, returningColumnType);

        public DataTable ExecuteQuery(string sqlStatement) => ExecuteQueryCore(sqlStatement);

        public object ExecuteScalar(string sqlStatement) => ExecuteScalarCore(sqlStatement);

        public int ExecuteNonQuery(string sqlStatement) => ExecuteNonQueryCore(sqlStatement);

        protected virtual DataTable ExecuteQueryCore(string sqlStatement) => throw new NotSupportedException("This feature source can't run SQL.");

        protected virtual object ExecuteScalarCore(string sqlStatement) => throw new NotSupportedException("This feature source can't run SQL.");

        protected virtual int ExecuteNonQueryCore(string sqlStatement) => throw new NotSupportedException("This feature source can't run SQL.");

        public void BeginTransaction()
        {
            TransactionBuffer.Clear();
            IsInTransaction = true;
        }

        /// <summary>
        /// AddFeature buffers the feature whether or not BeginTransaction was called and whether or
        /// not the source is open, and UpdateFeature and DeleteFeature below do the same. ThinkGeo
        /// throws an InvalidOperationException when these are called with no transaction in
        /// progress.
        /// </summary>
        public string AddFeature(Feature feature)
        {
            var stored = ProjectionConverter != null ? ProjectionConverter.ConvertToInternalProjection(feature) : feature;
            TransactionBuffer.AddBuffer[stored.Id] = stored;
            return stored.Id;
        }

        public void UpdateFeature(Feature feature) => TransactionBuffer.EditBuffer[feature.Id] = ProjectionConverter != null ? ProjectionConverter.ConvertToInternalProjection(feature) : feature;

        public void DeleteFeature(string id) => TransactionBuffer.DeleteBuffer.Add(id);

        /// <summary>
        /// CommitTransaction runs here even when no transaction is open, committing whatever the
        /// buffer holds. ThinkGeo throws an InvalidOperationException when CommitTransaction is
        /// called outside a transaction.
        /// </summary>
        public TransactionResult CommitTransaction()
        {
            try
            {
                return CommitTransactionCore(TransactionBuffer);
            }
            finally
            {
                TransactionBuffer.Clear();
                IsInTransaction = false;
            }
        }

        public void RollbackTransaction()
        {
            TransactionBuffer.Clear();
            IsInTransaction = false;
        }

        private IEnumerable<string> ColumnNames(ReturningColumnsType returningColumnType)
            => returningColumnType == ReturningColumnsType.AllColumns ? GetColumns().Select(c => c.ColumnName).ToList() : new List<string>();

        /// <summary>Copies features out, keeps only the asked columns and reprojects them.</summary>
        private Collection<Feature> Output(IEnumerable<Feature> features, IEnumerable<string> returningColumnNames)
        {
            var names = new HashSet<string>(returningColumnNames ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            var result = new Collection<Feature>();
            foreach (var feature in features)
            {
                var values = feature.ColumnValues.Where(kv => names.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
                var copy = new Feature(feature.GetWellKnownBinary(), feature.Id, values) { Tag = feature.Tag };
                result.Add(ProjectionConverter != null && ProjectionConverter.IsOpen ? ProjectionConverter.ConvertToExternalProjection(copy) : copy);
            }

            return result;
        }
    }

    /// <summary>Queries on a layer's feature source.</summary>
    public class QueryTools
    {
        private readonly FeatureSource featureSource;

        public QueryTools(FeatureSource featureSource)
        {
            this.featureSource = featureSource;
        }

        public Collection<FeatureSourceColumn> GetColumns() => featureSource.GetColumns();

        public Collection<Feature> GetAllFeatures(ReturningColumnsType returningColumnType) => featureSource.GetAllFeatures(returningColumnType);

        public Collection<Feature> GetAllFeatures(IEnumerable<string> returningColumnNames) => featureSource.GetAllFeatures(returningColumnNames);

        public Feature GetFeatureById(string id, ReturningColumnsType returningColumnType) => featureSource.GetFeatureById(id, returningColumnType);

        public Collection<Feature> GetFeaturesByIds(IEnumerable<string> ids, ReturningColumnsType returningColumnType) => featureSource.GetFeaturesByIds(ids, returningColumnType);

        public long GetCount() => featureSource.GetCount();

        public RectangleShape GetBoundingBox() => featureSource.GetBoundingBox();

        public Collection<Feature> GetFeaturesInsideBoundingBox(RectangleShape boundingBox, ReturningColumnsType returningColumnType) => featureSource.GetFeaturesInsideBoundingBox(boundingBox, returningColumnType);

        public Collection<Feature> GetFeaturesWithin(BaseShape targetShape, ReturningColumnsType returningColumnType) => featureSource.GetFeaturesWithin(targetShape, returningColumnType);

        public Collection<Feature> GetFeaturesIntersecting(BaseShape targetShape, ReturningColumnsType returningColumnType) => featureSource.GetFeaturesIntersecting(targetShape, returningColumnType);

        public Collection<Feature> GetFeaturesNearestTo(BaseShape targetShape, GeographyUnit unitOfData, int maxItemsToFind, ReturningColumnsType returningColumnType)
            => featureSource.GetFeaturesNearestTo(targetShape, unitOfData, maxItemsToFind, returningColumnType);

        public Collection<Feature> GetFeaturesNearestTo(Feature targetFeature, GeographyUnit unitOfData, int maxItemsToFind, ReturningColumnsType returningColumnType)
            => featureSource.GetFeaturesNearestTo(targetFeature, unitOfData, maxItemsToFind, returningColumnType);

        public DataTable ExecuteQuery(string sqlStatement) => featureSource.ExecuteQuery(sqlStatement);

        public object ExecuteScalar(string sqlStatement) => featureSource.ExecuteScalar(sqlStatement);

        public int ExecuteNonQuery(string sqlStatement) => featureSource.ExecuteNonQuery(sqlStatement);
    }

    /// <summary>Edits on a layer's feature source, inside a transaction.</summary>
    public class EditTools
    {
        private readonly FeatureSource featureSource;

        public EditTools(FeatureSource featureSource)
        {
            this.featureSource = featureSource;
        }

        public bool IsInTransaction => featureSource.IsInTransaction;

        public void BeginTransaction() => featureSource.BeginTransaction();

        public string Add(Feature feature) => featureSource.AddFeature(feature);

        public string Add(BaseShape shape) => featureSource.AddFeature(new Feature(shape));

        public string Add(BaseShape shape, IDictionary<string, string> columnValues) => featureSource.AddFeature(new Feature(shape, columnValues));

        public void Update(Feature feature) => featureSource.UpdateFeature(feature);

        public void Update(BaseShape shape, IDictionary<string, string> columnValues) => featureSource.UpdateFeature(new Feature(shape, columnValues));

        public void Delete(string id) => featureSource.DeleteFeature(id);

        public TransactionResult CommitTransaction() => featureSource.CommitTransaction();

        public void RollbackTransaction() => featureSource.RollbackTransaction();
    }

    /// <summary>A feature source over a list held in memory.</summary>
    public class InMemoryFeatureSource : FeatureSource
    {
        private readonly Collection<FeatureSourceColumn> columns;

        public InMemoryFeatureSource(IEnumerable<FeatureSourceColumn> featureSourceColumns)
            : this(featureSourceColumns, Enumerable.Empty<Feature>())
        {
        }

        public InMemoryFeatureSource(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<Feature> features)
        {
            columns = new Collection<FeatureSourceColumn>((featureSourceColumns ?? Enumerable.Empty<FeatureSourceColumn>()).ToList());
            InternalFeatures = new GeoCollection<Feature>(features ?? Enumerable.Empty<Feature>());
        }

        public InMemoryFeatureSource(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<BaseShape> shapes)
            : this(featureSourceColumns, shapes.Select(s => new Feature(s)))
        {
        }

        public override bool IsEditable => true;

        public GeoCollection<Feature> InternalFeatures { get; }

        /// <summary>Nothing to build: queries scan the list.</summary>
        public void BuildIndex()
        {
        }

        public void Clear() => InternalFeatures.Clear();

        protected override Collection<Feature> GetAllFeaturesCore(IEnumerable<string> returningColumnNames) => new Collection<Feature>(InternalFeatures.ToList());

        protected override Collection<FeatureSourceColumn> GetColumnsCore() => columns;

        protected override TransactionResult CommitTransactionCore(TransactionBuffer transactions)
        {
            var result = new TransactionResult();
            foreach (var id in transactions.DeleteBuffer)
            {
                if (InternalFeatures.Remove(id)) result.TotalSuccessCount++; else result.TotalFailureCount++;
            }

            foreach (var feature in transactions.EditBuffer.Values)
            {
                if (InternalFeatures.Remove(feature.Id))
                {
                    InternalFeatures.Add(feature);
                    result.TotalSuccessCount++;
                }
                else
                {
                    result.TotalFailureCount++;
                }
            }

            foreach (var feature in transactions.AddBuffer.Values)
            {
                InternalFeatures.Add(feature);
                result.TotalSuccessCount++;
            }

            return result;
        }
    }
}
