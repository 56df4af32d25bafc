/*
 * Reads and writes per-road-type speeds for a road network, with one forward and one reverse value
 * for each SpeedColumn. GetRoadEditModel loads one feature per road type Code. FillSpeeds turns
 * those features into a list of RoadSpeedContract per column and names each entry from the road
 * types returned by IRoadNetworkService. One UpdateRoadNetworkSpeeds overload writes a model back
 * through tracked entities and saves once. The other takes a speed dictionary and sends raw UPDATE
 * statements through Index in batches of up to 1000, with each database step opening its own
 * context from DbContextFactory.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;
using AutoMapper;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using Humanizer;
using Spitfire.Contract;
using GARLELIO.Services.Data;
using GARLELIO.Services.Data.Entities;

#endregion

namespace Core.Service.Spitfire
{
    public class RoadNetworkSpeedHelper : BaseService
    {
        #region Fields

        private readonly IRoadNetworkService _roadNetworkService;
        /// <summary>
        /// Forward-speed SQL column name per SpeedColumn, filled in the constructor and read only
        /// when building the raw UPDATE text in the dictionary overload of UpdateRoadNetworkSpeeds.
        /// </summary>
        private readonly Dictionary<SpeedColumn, string> _fieldnameMapper = new Dictionary<SpeedColumn, string>();

        /// <summary>
        /// Reverse-speed counterpart of _fieldnameMapper, filled with the same keys.
        /// </summary>
        private readonly Dictionary<SpeedColumn, string> _reverseieldnameMapper =
            new Dictionary<SpeedColumn, string>();

        #endregion

        #region Constructors

        public RoadNetworkSpeedHelper(IRoadNetworkService roadNetworkService)
        {
            _roadNetworkService = roadNetworkService;
            // Builds the SQL column name for each SpeedColumn. Car, Cycle and Walk map to
            // "<name>Speed" and "Reverse<name>Speed". Car2 to Car6 map to "<name>" and
            // "Rev<name>", for example Car3 becomes Car3 and RevCar3. A new enum value needs a
            // case here, or the batched update will throw KeyNotFoundException. The names are
            // matched, not the values: other spellings share these values, and the text of such
            // a value may be any of its names.
            foreach (var name in Enum.GetNames(typeof(SpeedColumn)))
            {
                var value = (SpeedColumn) Enum.Parse(typeof(SpeedColumn), name);
                switch (name)
                {
                    case nameof(SpeedColumn.Car):
                    case nameof(SpeedColumn.Cycle):
                    case nameof(SpeedColumn.Walk):
                        _fieldnameMapper.Add(value, $"{name}Speed");
                        _reverseieldnameMapper.Add(value, $"Reverse{name}Speed");
                        break;
                    case nameof(SpeedColumn.Car2):
                    case nameof(SpeedColumn.Car3):
                    case nameof(SpeedColumn.Car4):
                    case nameof(SpeedColumn.Car5):
                    case nameof(SpeedColumn.Car6):

                        _fieldnameMapper.Add(value, $"{name}");
                        _reverseieldnameMapper.Add(value, $"Rev{name}");
                        break;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Updates Speeds based on Speedcolum. Speeds collection belongs to specific SpeedColumn.
        /// </summary>
        /// <param name="index">Current Index</param>
        /// <param name="queryList">Query That needs to be Executed.</param>
        /// <param name="updateQuery">Adds Speeds to be updated. </param>
        /// <returns>Updated Index, returns 0 if it executes the query.</returns>
        private int Index(int index, StringBuilder queryList, string updateQuery)
        {
            // A context is opened on every call but used only when the thousandth statement
            // arrives; between flushes it is created and disposed without running a query.
            using (var localContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                index += 1;
                queryList.Append(updateQuery);
                // Example: statements 1 to 999 only accumulate; the 1000th sends all 1000 as one
                // command, because each ends with a space, and resets the count. The caller must
                // flush any remainder below 1000 itself.
                if (index == 1000)
                {
                    localContext.Database.ExecuteSqlCommand(queryList.ToString());
                    queryList.Clear();
                    index = 0;
                }
            }

            return index;
        }

        /// <summary>
        ///     Initate a RoadEdit Model.
        /// </summary>
        /// <param name="roadNetworkFeaturesByCode">
        ///     Collection of Road Network Features that needs to be with respect to their road Types.
        /// </param>
        /// <param name="roadFeatureIds">Selected Road IDs.</param>
        /// <returns>Road Edit Wizard Model.</returns>
        private RoadEditWizardSourceModel InitiateRoadEditWizardSourceModel(IReadOnlyCollection<RoadNetworkFeature>
            roadNetworkFeaturesByCode, IList<int> roadFeatureIds)
        {
            // The features are mapped to contracts before FillSpeeds, and the wizard starts on the
            // Car column. featuresIds is stored as given, so it is null or empty when the whole
            // network was loaded.
            return new RoadEditWizardSourceModel
            {
                SelectedRoadFeatureIds = roadFeatureIds,
                Speeds = FillSpeeds(Mapper.Map<List<RoadNetworkFeatureContract>>(roadNetworkFeaturesByCode)),
                SpeedColumn = SpeedColumn.Car
            };
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Loading Speeds to the Speed dictionary. Adding road Types and its name.
        /// </summary>
        /// <param name="roadNetworkFeatures">Road Network Features.</param>
        /// <returns>Collection of Speed based on the speed column.</returns>
        public Dictionary<SpeedColumn, IList<RoadSpeedContract>> FillSpeeds(
            IList<RoadNetworkFeatureContract> roadNetworkFeatures)
        {
            // Keyed by road type Code; ToDictionary throws ArgumentException if two road types
            // share a Code. A feature whose Code is missing here gets the name Unknown.
            var roadTypeByCode = _roadNetworkService.GetAllRoadTypes().ToDictionary(r => r.Code);
            // Enum.GetValues returns one entry per name, so an aliased value would appear twice;
            // Distinct keeps one key per value, which the ToDictionary on the next line needs to
            // avoid a duplicate key.
            var speedColumns = ((SpeedColumn[]) Enum.GetValues(typeof(SpeedColumn))).Distinct().ToArray();

            var dictionary = speedColumns.ToDictionary(tm => tm, _ => (IList<RoadSpeedContract>) new List<RoadSpeedContract>());
            // Every column list gets one entry per feature, in feature order, so each list is as
            // long as roadNetworkFeatures; with no features, each column maps to an empty list.
            foreach (var roadNetworkFeature in roadNetworkFeatures)
            {
                foreach (var speedColumn in speedColumns)
                {
                    var (speed, reverseSpeed) = roadNetworkFeature.GetSpeed(speedColumn);
                    var roadSpeed = new RoadSpeedContract(speed, reverseSpeed)
                    {
                        Code = roadNetworkFeature.Code,
                        RoadName = roadTypeByCode.ContainsKey(roadNetworkFeature.Code)
                            ? roadTypeByCode[roadNetworkFeature.Code].Name
                            : "Unknown"
                    };
                    dictionary[speedColumn].Add(roadSpeed);
                }
            }

            return dictionary;
        }

        /// <summary>
        ///     Initiate a Road Edit Model for the selected road network Header Id and features.
        /// </summary>
        /// <param name="roadNetworkId">Road Network Header Id.</param>
        /// <param name="featuresIds">Selected Features</param>
        /// <returns>Road Edit Model.</returns>
        public RoadEditWizardSourceModel GetRoadEditModel(int roadNetworkId, List<int> featuresIds)
        {
            using (var localContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The query is not run until ToList, so the filters below compose into one SQL
                // statement.
                var roadFeatureByCodeQuery = localContext.RoadNetworkFeatures.Where(r => r.RoadNetworkId == roadNetworkId);

                // The id filter applies only when the list is non-null and non-empty; otherwise
                // every feature of the network is loaded.
                if (featuresIds?.Count > 0)
                    roadFeatureByCodeQuery = roadFeatureByCodeQuery.Where(r => featuresIds.Contains(r.RoadFeatureId));

                // Keeps one feature per Code, the one with the smallest RoadFeatureId among the
                // already filtered rows. Example: features 7 and 4 with Code 12 and feature 9 with
                // Code 15 give features 4 and 9. The rows are not tracked, since nothing here
                // saves them.
                var roadNetworkFeaturesByCode = roadFeatureByCodeQuery
                    .Where(r => roadFeatureByCodeQuery
                        .GroupBy(x => x.Code)
                        .Select(s =>
                            s.Min(x => x.RoadFeatureId))
                        .Contains(r.RoadFeatureId))
                    .AsNoTracking()
                    .ToList();

                return InitiateRoadEditWizardSourceModel(roadNetworkFeaturesByCode, featuresIds);
            }
        }


        /// <summary>
        ///     Update Road Network Speeds Based on Road Type.
        /// </summary>
        /// <param name="roadEditWizardSourceModel">Road Edit Model with SpeedColumns.</param>
        public void UpdateRoadNetworkSpeeds(RoadEditWizardSourceModel roadEditWizardSourceModel)
        {
            // Only features whose id is in SelectedRoadFeatureIds are changed; an empty list
            // changes nothing.
            var featuresId = roadEditWizardSourceModel.SelectedRoadFeatureIds;
            var roadNetworkId = roadEditWizardSourceModel.ActiveRoadNetwork.HeaderId;
            using (var localContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // These entities are tracked by localContext, so the property assignments below
                // are written by the single SaveChanges at the end.
                var roadFeaturesByCode = localContext.RoadNetworkFeatures
                    .Where(r => r.RoadNetworkId == roadNetworkId && featuresId.Contains(r.RoadFeatureId));
                foreach (var roadNetworkFeature in roadFeaturesByCode)
                {
                    // Enum.GetValues is not made distinct here, so a value with several names is
                    // handled once per name, repeating the same assignments.
                    foreach (var record in Enum.GetValues(typeof(SpeedColumn)))
                    {
                        // Every feature sharing a Code gets the speeds of the first contract with
                        // that Code. First throws InvalidOperationException if the model has no
                        // entry for a feature's Code, and the indexer throws KeyNotFoundException
                        // if a column is missing from Speeds.
                        var roadSpeedContract =
                            roadEditWizardSourceModel.Speeds[(SpeedColumn) record]
                                .First(x => x.Code == roadNetworkFeature.Code);
                        var (col, reverse) = (roadSpeedContract.Speed, roadSpeedContract.ReverseSpeed);
                        // A null speed leaves the stored value unchanged, so only columns that
                        // carry a value are overwritten.
                        if (col != null)
                            switch ((SpeedColumn) record)
                            {
                                case SpeedColumn.Car:
                                    roadNetworkFeature.CarSpeed = col;
                                    break;
                                case SpeedColumn.Cycle:
                                    roadNetworkFeature.CycleSpeed = col;
                                    break;
                                case SpeedColumn.Walk:
                                    roadNetworkFeature.WalkSpeed = col;
                                    break;
                                case SpeedColumn.Car2:
                                    roadNetworkFeature.Car2 = col;
                                    break;
                                case SpeedColumn.Car3:
                                    roadNetworkFeature.Car3 = col;
                                    break;
                                case SpeedColumn.Car4:
                                    roadNetworkFeature.Car4 = col;
                                    break;
                                case SpeedColumn.Car5:
                                    roadNetworkFeature.Car5 = col;
                                    break;
                                case SpeedColumn.Car6:
                                    roadNetworkFeature.Car6 = col;
                                    break;
                                default:
                                    // Reached for a SpeedColumn value with no property here; a new
                                    // enum value needs a case in both switches.
                                    throw new ArgumentOutOfRangeException();
                            }

                        // Reverse speeds follow the same null rule, independently of the forward
                        // speed.
                        if (reverse != null)
                            switch ((SpeedColumn) record)
                            {
                                case SpeedColumn.Car:
                                    roadNetworkFeature.ReverseCarSpeed = reverse;
                                    break;
                                case SpeedColumn.Cycle:
                                    roadNetworkFeature.ReverseCycleSpeed = reverse;
                                    break;
                                case SpeedColumn.Walk:
                                    roadNetworkFeature.ReverseWalkSpeed = reverse;
                                    break;
                                case SpeedColumn.Car2:
                                    roadNetworkFeature.RevCar2 = reverse;
                                    break;
                                case SpeedColumn.Car3:
                                    roadNetworkFeature.RevCar3 = reverse;
                                    break;
                                case SpeedColumn.Car4:
                                    roadNetworkFeature.RevCar4 = reverse;
                                    break;
                                case SpeedColumn.Car5:
                                    roadNetworkFeature.RevCar5 = reverse;
                                    break;
                                case SpeedColumn.Car6:
                                    roadNetworkFeature.RevCar6 = reverse;
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                    }
                }

                // One save covers all features and columns, so an exception thrown above leaves
                // the database unchanged.
                localContext.SaveChanges();
            }
        }


        /// <summary>
        ///     Save Roadnetwork speeds to database.
        /// </summary>
        /// <param name="roadNetworkHeaderId">Road Network Header Id.</param>
        /// <param name="speeds">Contract of road Speed an Road Type Code.</param>
        public void UpdateRoadNetworkSpeeds(int roadNetworkHeaderId, IDictionary<SpeedColumn,
            IList<RoadSpeedContract>> speeds)
        {
            // Not distinct, so a value with several names runs its updates once per name. Each
            // column needs a key in speeds, or the indexer throws KeyNotFoundException; the
            // dictionary built by FillSpeeds has one for every value.
            var speedColumns = (SpeedColumn[]) Enum.GetValues(typeof(SpeedColumn));
            foreach (var tm in speedColumns)
            {
                var queryBuilder = new StringBuilder();
                // One UPDATE per non-null forward speed, setting the column for every feature of
                // the network with that Code. FormattableString.Invariant writes numbers with a
                // period as the decimal separator whatever the current culture. Aggregate threads
                // the pending count through Index, which flushes at every 1000 statements.
                var index = speeds[tm].Where(x => x.Speed != null)
                    .Select(item => FormattableString.Invariant(
                        $"Update [RoadNetworkFeature] set {_fieldnameMapper[tm]}={item.Speed} where RoadNetworkId= {roadNetworkHeaderId} and Code = {item.Code} "))
                    .Aggregate(0, (current, updateQuery) => Index(current, queryBuilder, updateQuery));

                using (var localContext = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    // Flushes the remainder below 1000. Example: 2500 statements give two flushes
                    // inside Index and 500 here.
                    if (index > 0)
                    {
                        localContext.Database.ExecuteSqlCommand(queryBuilder.ToString());
                        queryBuilder.Clear();
                        index = 0;
                    }

                    // Reverse speeds continue from the count left after the forward flush, which
                    // is always 0 at this point, and use the Rev or Reverse column names.
                    index = speeds[tm].Where(x => x.ReverseSpeed != null).Select(item => FormattableString.Invariant(
                            $"Update [RoadNetworkFeature] set {_reverseieldnameMapper[tm]}={item.ReverseSpeed} where RoadNetworkId= {roadNetworkHeaderId} and Code = {item.Code} "))
                        .Aggregate(index, (current, updateQuery) => Index(current, queryBuilder, updateQuery));
                    // Sends the reverse statements left below 1000; the next column starts with a
                    // new builder.
                    if (index > 0)
                    {
                        localContext.Database.ExecuteSqlCommand(queryBuilder.ToString());
                        queryBuilder.Clear();
                    }
                }
            }
        }

        #endregion
    }
}
