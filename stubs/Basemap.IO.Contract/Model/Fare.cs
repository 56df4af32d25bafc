// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using Basemap.IO.Contract.CIF.Lite;

namespace Basemap.IO.Contract.Model.Fare
{
    /// <summary>A user ticket of a route with its priced origin-destination pairs.</summary>
    [Serializable]
    public class FareTicket
    {
        public int FareTicketId { get; set; }
        public string Name { get; set; }
        public string SalesOfferPackage { get; set; }
        public string UserProfile { get; set; }
        public string CurrencyType { get; set; }
        public RouteHeader RouteHeader { get; set; }
        public List<DestinationCombination> DestinationCombinations { get; set; } = new List<DestinationCombination>();
    }

    /// <summary>The price of travel from one stop to another on a ticket.</summary>
    [Serializable]
    public class DestinationCombination
    {
        public int CombinationId { get; set; }
        public FareTicket FareTicket { get; set; }
        public RouteStop OriginStop { get; set; }
        public RouteStop DestinationStop { get; set; }
        public float? Price { get; set; }
    }

    /// <summary>A pass (travel for a duration) of a route.</summary>
    [Serializable]
    public class FarePass
    {
        public int PassId { get; set; }
        public string Name { get; set; }
        public string SalesOfferPackage { get; set; }
        public string UserProfile { get; set; }
        public string Duration { get; set; }
        public float Price { get; set; }
        public string CurrencyType { get; set; }
        public RouteHeader RouteHeader { get; set; }
    }
}
