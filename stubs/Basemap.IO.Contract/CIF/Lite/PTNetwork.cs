// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using Basemap.IO.Contract.Model.Fare;

namespace Basemap.IO.Contract.CIF.Lite
{
    /// <summary>A public transport network: stops, services, routes, trips and their times.</summary>
    [Serializable]
    public class PTNetwork
    {
        public int PTNetworkId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<Service> Services { get; set; } = new List<Service>();
        public List<Stop> Stops { get; set; } = new List<Stop>();
        public List<RouteDirection> RouteDirections { get; set; } = new List<RouteDirection>();
        public List<RouteHeader> RouteHeaders { get; set; } = new List<RouteHeader>();
        public List<RouteStop> RouteStops { get; set; } = new List<RouteStop>();
        public List<TripHeader> TripHeaders { get; set; } = new List<TripHeader>();
        public List<TripTime> TripTimes { get; set; } = new List<TripTime>();
        public List<BaseRoute> Routes { get; set; } = new List<BaseRoute>();
        public List<FareTicket> UserTickets { get; set; } = new List<FareTicket>();
        public List<FarePass> Passes { get; set; } = new List<FarePass>();
        public List<string> Logs { get; set; } = new List<string>();
    }
}
