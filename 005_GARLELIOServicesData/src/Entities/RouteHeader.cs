/*
 * Holds one route of a public transport network: its code, description, stop count and suspend
 * flag, plus its stops, stop distances, fares and trip headers. ServiceId and RouteDirectionId are
 * nullable, so a route may exist without a service or a direction. RouteDirectionId pairs with
 * PTNetworkId to reach its RouteDirection.
 */
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class RouteHeader : IDataTableModel
    {
        public RouteHeader()
        {
            // All five child collections start empty, so a new route can take children before it
            // is saved.
            this.RouteStops = new List<RouteStop>();
            this.RouteStopDistances = new List<RouteStopDistances>();
            this.FarePasses = new List<FarePass>();
            this.FareUserTickets = new List<FareUserTicket>();
            this.TripHeaders = new List<TripHeader>();
        }

        public int PTNetworkId { get; set; }
        public int RouteHeaderId { get; set; }
        public int? ServiceId { get; set; }
        public int? RouteDirectionId { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// This count is stored apart from RouteStops, and nothing here keeps the two in step.
        /// </summary>
        public int? NumberOfStops { get; set; }
        public string Description { get; set; }
        public bool Suspend { get; set; }


        public virtual PTNetwork PTNetwork { get; set; }
        public virtual Service Service { get; set; }
        public virtual RouteDirection RouteDirection { get; set; }
        public virtual ICollection<RouteStop> RouteStops { get; set; }
        public virtual ICollection<RouteStopDistances> RouteStopDistances { get; set; }
        public virtual ICollection<FarePass> FarePasses { get; set; }
        public virtual ICollection<FareUserTicket> FareUserTickets { get; set; }
        public virtual ICollection<TripHeader> TripHeaders { get; set; }
    }
}
