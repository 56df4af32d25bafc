/*
 * Declares the public transport network service. It reads networks, stops, services, vehicle types
 * and frequencies, and inserts, appends, deletes and updates networks. It also exports networks as
 * CIF or TXC and maintains the spatial index. Many methods take a network id, and the long-running
 * ones accept optional cancellation and a busy message for progress. The alias makes PointShape
 * mean the ThinkGeo type wherever it is used here.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common.Enumerations;
using Core.Contract.Controls.Notification;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using ThinkGeo.Core;
using PointShape = ThinkGeo.Core.PointShape;

namespace Core.Contract.Interfaces.Spitfire
{
    /// <summary>
    /// Defines the methods specific to the <see cref="SpitfirePTNetwork"/> headered service.
    /// </summary>
    public interface IPTNetworkService : IHeaderedService
    {
        IEnumerable<string> GetStopServiceNumbers(int ptNetworkId, int stopId);

        IEnumerable<SpitfirePTNetwork> GetAll();

        /// <summary>
        /// Returns a single network for the given id.
        /// </summary>
        Core.Contract.Spitfire.SpitfirePTNetwork GetSingle(int id);

        List<VehicleType> GetVehicleTypes(int ptNetworkId);

        /// <summary>
        /// Builds the network for a calculation from route loading parameters rather than from an
        /// id.
        /// </summary>
        SpitfirePTNetwork GetCalculationPtNetwork(LoadPTNetworkRoutesParams ptParams, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Every argument except the cancellation token is required.
        /// </summary>
        IList<Stop> GetLAStops(int ptNetworkId, int originHeaderId, int distance, DayOfWeek workingDay, int beginTime, int endTime, IEnumerable<VehicleType> vehicleTypes, StopFrequency.StopFrequencyTypeEnum frequencyType, int minFrequencyPerHour, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns a nested map from string keys to dictionaries, in which each int key maps to a
        /// number paired with a string.
        /// </summary>
        Dictionary<string, Dictionary<int, KeyValuePair<double, string>>> GetServiceFrequencyPerStops(int id, DayOfWeek workinDay, int departureTime, int arrivalTime, IEnumerable<VehicleType> vehicleTypes, CancellationToken cancellationToken = default(CancellationToken));

        SpitfirePTNetwork GetNetworkWithVehicleTypes(int ptNetworkId);

        Dictionary<string, int> GetStopIdAndCode(int ptNetworkId);

        /// <summary>
        /// Takes a string id, unlike the int network ids used elsewhere.
        /// </summary>
        Dictionary<string, string> GetOtherInfoes(string id);

        bool NetworkHasFare(int ptNetworkId);

        SpitfirePTNetwork GetSpitfirePTNetworkWithChildObjects(int ptNetworkId);

        List<ServiceBaseContract> SearchService(ServiceBaseContract service, ServiceType type);

        /// <summary>
        /// Insert takes both projections explicitly and returns an int, while InsertBlank takes
        /// only the network.
        /// </summary>
        int Insert(SpitfirePTNetwork network, int internalProjection, int externalProjection, CancellationToken cancellationToken = default(CancellationToken), IBusyMessage busyMessage = null);

        int InsertBlank(SpitfirePTNetwork network);

        /// <summary>
        /// Append returns a pair of an int and a list of strings. Its first two boolean flags are
        /// required, and the last two default to false.
        /// </summary>
        Pair<int, List<string>> Append(SpitfirePTNetwork spitfirePTNetwork, bool recalculateExtent, bool removeExactExisitngJourneies, CancellationToken cancellationToken = default(CancellationToken), IBusyMessage busyMessage = null, bool ignoreRowChangeOnError = false, bool updateExistingStops = false);

        void Delete(int ptNetworkId);

        /// <summary>
        /// Takes and returns a network object rather than an id.
        /// </summary>
        SpitfirePTNetwork DeleteUnusedStops(SpitfirePTNetwork selectedHeader);

        void Update(Core.Contract.Spitfire.ObservableObjects.SpitfirerHeaderInformation spitfirerHeaderInformation);

        void UpdateNumberOfItems(int ptNetworkId);

        /// <summary>
        /// Both exports take a network id, the chosen service ids and a file name. CIF adds an
        /// optional vehicle type, while TXC requires a version.
        /// </summary>
        void ExportAsCIF(int ptNetworkId, IEnumerable<int> serviceIds, string filename, string serviceVehicleType = null, CancellationToken cancellationToken = default(CancellationToken), IBusyMessage busyMessage = null);

        void ExportAsTXC(int ptNetworkId, IEnumerable<int> serviceIds, string filename, TXCVersion txcVersion, CancellationToken cancellationToken = default(CancellationToken), IBusyMessage busyMessage = null);

        void RebuildSpatialIndex();

        void ValidateRouteDirection(IEnumerable<RouteDirection> routeDirections);

        PTNetworkSummary FindPTNetworkSummary(int id);

        /// <summary>
        /// Takes only stop points, so no network id is needed to get the extent.
        /// </summary>
        RectangleShape CalculateExtent(IEnumerable<PointShape> stops);
    }
}
