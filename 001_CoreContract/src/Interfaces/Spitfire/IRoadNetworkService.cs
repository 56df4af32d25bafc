/*
 * Declares road network operations, on top of IHeaderedService. Features can be read by id, by
 * extent or by name search, and there are three ways to build a properties model for editing.
 * Edits go through add-or-update, delete and speed updates. Whole networks are inserted with
 * internal and external projection ids, and spatial index drop and rebuild are exposed as separate
 * calls.
 */
using Core.Contract.Controls.Notification;
using Core.Contract.ImportingSources;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using PointMap.Helpers;
using Spitfire.Contract;

using System.Collections.Generic;
using System.Threading;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IRoadNetworkService : IHeaderedService
    {
        /// <summary>
        /// Takes the same properties model as AddOrUpdateRoadNetworkFeature and returns a bool for
        /// it.
        /// </summary>
        bool IsRoadLinkUnique(RoadNetworkFeaturePropertiesModel roadNetworkFeaturePropertiesModel);

        void AddOrUpdateRoadNetworkFeature(RoadNetworkFeaturePropertiesModel roadNetworkFeaturePropertiesModel);

        IEnumerable<RoadNetworkContract> GetAll();

        RoadNetworkFeatureContract GetFeatureById(int roadNetworkId, int roadFeatureId);

        IList<RoadTypeContract> GetAllRoadTypes();

        IDictionary<string, string> GetRoadCodeAndName(int roadNetworkId);

        /// <summary>
        /// extent is a string that defaults to "all", and displayProgressOnUI defaults to true; the
        /// features come back keyed by string.
        /// </summary>
        Dictionary<string, BasemapFeature> GetFeaturesByExtent(int roadNetworkId, bool withTurnRestrictions,
            CalculationType calculationType, AccessibilityType accessibilityType, string extent = "all",
            bool displayProgressOnUI = true, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the network id with a list of feature ids and returns one wizard model for them.
        /// </summary>
        RoadEditWizardSourceModel GetRoadEditModel(int roadNetworkId, List<int> featuresId);
        /// <summary>
        /// All three overloads return the same model type: from a FeatureCollection, from an
        /// already loaded feature contract, or from a feature id.
        /// </summary>
        RoadNetworkFeaturePropertiesModel GetRoadNetworkFeaturePropertiesModel(int roadNetworkId, FeatureCollection featureCollection);
        RoadNetworkFeaturePropertiesModel GetRoadNetworkFeaturePropertiesModel(int roadNetworkId, RoadNetworkFeatureContract networkFeatureContract);
        RoadNetworkFeaturePropertiesModel GetRoadNetworkFeaturePropertiesModel(int roadNetworkId, int roadFeatureId);
        void DeleteRoadNetworkFeatures(int roadNetworkId, List<int> roadFeatureIds);
        /// <summary>
        /// The projections are two int values passed separately from the contract; the result is an
        /// int.
        /// </summary>
        int InsertContract(RoadNetworkContract roadNetworkContract, int internalProjection,
            int externalProjection, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Filters by road name, road link id and uSRN strings, and wraps each match in a
        /// SelectionItem.
        /// </summary>
        List<SelectionItem<RoadNetworkFeatureContract>> SearchByNameAndRoadLinkId(int roadNetworkId, string roadName, string roadLinkId, string uSRN);
        void Update(SpitfirerHeaderInformation spitfirerHeaderInformation);
        void UpdateExtent(RoadNetworkContract roadNetworkContract);
        /// <summary>
        /// DropSpatialIndex takes no arguments, while RebuildSpatialIndex takes an optional busy
        /// message but no cancellation token.
        /// </summary>
        void DropSpatialIndex();
        void RebuildSpatialIndex(IBusyMessage busyMessage = null);
        /// <summary>
        /// One overload takes the network contract together with the wizard model, and the other
        /// takes the wizard model alone.
        /// </summary>
        void UpdateRoadNetworkSpeeds(RoadNetworkContract roadNetworkContract, RoadEditWizardSourceModel roadEditWizardSourceModel);
        void UpdateRoadNetworkSpeeds(RoadEditWizardSourceModel roadEditWizardSourceModel);
        /// <summary>
        /// Takes an importing source and the target road network id.
        /// </summary>
        void TrafficMaster(TrafficMasterImportingSource trafficMasterImportingSource, int roadNetworkId);
    }
}
