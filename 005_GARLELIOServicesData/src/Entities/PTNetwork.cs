/*
 * Entity at the root of a public transport network, carrying the network's name, extent, status
 * and stored element counts. It owns collections for routes, stops, services, trips, DRT data,
 * equipment and facility links, PTAL result headers and fare data. Child rows such as
 * FareUserTicket key on PTNetworkId first, so their own ids only need to be unique within one
 * network. The constructor gives every collection an empty list and marks the network Importing.
 */
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Entities;
using System;
using System.Collections.Generic;

namespace GARLELIO.Services.Data.Entities
{
    /// <summary>
    /// Class for the Public Transport include PT Network id.
    /// </summary>
    public class PTNetwork : IDataTableModel, IHeaderedEntity
    {
        /// <summary>
        /// Collections are created up front so an importer can add children to a new network
        /// without null checks; because they are virtual, EF can also load them lazily when the
        /// network comes from the database.
        /// </summary>
        public PTNetwork()
        {
            // Same starting status as OriginHeader and PTALResultHeaders; CreatedOn is left at its
            // default here.
            Status = RowStatus.Importing;
            DRTRoutes = new List<DRTRoute>();
            DRTServices = new List<DRTService>();
            RouteDirections = new List<RouteDirection>();
            RouteHeaders = new List<RouteHeader>();
            RouteStops = new List<RouteStop>();
            Services = new List<Service>();
            Stops = new List<Stop>();
            TripHeaders = new List<TripHeader>();
            TripTimes = new List<TripTime>();
            AccessVehicleEquipments = new List<AccessVehicleEquipment>();
            PTALResultHeaders = new List<PTALResultHeaders>();
            ServiceAssistanceServices = new List<ServiceAssistanceService>();
            ServiceServiceFacilitySets = new List<ServiceServiceFacilitySet>();
            StopAccessibilities = new List<StopAccessibility>();
            TripHeaderAssistanceServices = new List<TripHeaderAssistanceService>();
            TripHeaderServiceFacilitySets = new List<TripHeaderServiceFacilitySet>();
            VehiclePassengerInfoEquipments = new List<VehiclePassengerInfoEquipment>();
            WheelchairVehicleEquipments = new List<WheelchairVehicleEquipment>();
            FareCombinations = new List<FareCombination>();
            FareFileSummaries = new List<FareFileSummary>();
            FarePasses = new List<FarePass>();
            FareUserTickets = new List<FareUserTicket>();
        }

        #region Columns

        public int PTNetworkId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Extent { get; set; }

        /// <summary>
        /// The Number counts are plain stored columns, and nothing in this class updates them when
        /// Stops or the other collections change, so whatever fills the collections also sets
        /// these.
        /// </summary>
        public int NumberOfStops { get; set; }

        public int NumberOfRouteDirections { get; set; }

        public int NumberOfRouteHeaders { get; set; }

        public int NumberOfServices { get; set; }

        public int NumberOfTripHeaders { get; set; }

        public int NumberOfTripTimes { get; set; }

        public DateTime CreatedOn { get; set; }

        public RowStatus Status { get; set; }

        #endregion

        #region Navigational Properties

        /// <summary>
        /// Core network children, reached through PTNetworkId.
        /// </summary>
        public virtual ICollection<DRTRoute> DRTRoutes { get; set; }
        public virtual ICollection<DRTService> DRTServices { get; set; }
        public virtual ICollection<RouteDirection> RouteDirections { get; set; }
        public virtual ICollection<RouteHeader> RouteHeaders { get; set; }
        public virtual ICollection<RouteStop> RouteStops { get; set; }
        public virtual ICollection<Service> Services { get; set; }
        public virtual ICollection<Stop> Stops { get; set; }
        public virtual ICollection<TripHeader> TripHeaders { get; set; }
        public virtual ICollection<TripTime> TripTimes { get; set; }

        #region New Section Properties AccessVehicleEquipment

        /// <summary>
        /// Equipment, assistance and facility-set links each hang off the network as their own
        /// collection, and each starts empty from the constructor.
        /// </summary>
        public virtual ICollection<AccessVehicleEquipment> AccessVehicleEquipments { get; set; }

        #endregion
        #region New Section Properties PTALResultHeaders

        /// <summary>
        /// The same PTALResultHeaders rows also appear under their OriginHeader, since each run
        /// refers to one PT network, one origin header and one road network.
        /// </summary>
        public virtual ICollection<PTALResultHeaders> PTALResultHeaders { get; set; }

        #endregion
        #region New Section Properties ServiceAssistanceService

        public virtual ICollection<ServiceAssistanceService> ServiceAssistanceServices { get; set; }

        #endregion
        #region New Section Properties ServiceServiceFacilitySet

        public virtual ICollection<ServiceServiceFacilitySet> ServiceServiceFacilitySets { get; set; }

        #endregion
        #region New Section Properties StopAccessibility

        public virtual ICollection<StopAccessibility> StopAccessibilities { get; set; }

        #endregion
        #region New Section Properties TripHeaderAssistanceService

        public virtual ICollection<TripHeaderAssistanceService> TripHeaderAssistanceServices { get; set; }

        #endregion
        #region New Section Properties TripHeaderServiceFacilitySet

        public virtual ICollection<TripHeaderServiceFacilitySet> TripHeaderServiceFacilitySets { get; set; }

        #endregion
        #region New Section Properties VehiclePassengerInfoEquipment

        public virtual ICollection<VehiclePassengerInfoEquipment> VehiclePassengerInfoEquipments { get; set; }

        #endregion
        #region New Section Properties WheelchairVehicleEquipment

        public virtual ICollection<WheelchairVehicleEquipment> WheelchairVehicleEquipments { get; set; }

        #endregion

        #region New Section Properties FareCombination

        /// <summary>
        /// FareUserTicket rows are keyed by (PTNetworkId, UserTicketId), and their FareCombinations
        /// carry that same pair as a foreign key, so a ticket and its combinations stay within one
        /// network.
        /// </summary>
        public virtual ICollection<FareCombination> FareCombinations { get; set; }

        #endregion
        #region New Section Properties FareFileSummary

        public virtual ICollection<FareFileSummary> FareFileSummaries { get; set; }

        #endregion
        #region New Section Properties FarePass

        public virtual ICollection<FarePass> FarePasses { get; set; }

        #endregion
        #region New Section Properties FareUserTicket

        /// <summary>
        /// A ticket points to a FareFileSummary through a nullable FileSummaryId, so tickets can
        /// sit in this collection with no summary.
        /// </summary>
        public virtual ICollection<FareUserTicket> FareUserTickets { get; set; }

        #endregion
        #endregion
    }
}
