/*
 * Entity for one user ticket within a public transport network, tied to a route header, an
 * optional file summary and the fare combinations that use it; FareUserTicketConfiguration keys it
 * by network and ticket id.
 */
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class FareUserTicket : IDataTableModel
    {
        public FareUserTicket()
        {
            // Starts with an empty list so combinations can be added before the ticket is saved.
            FareCombinations = new List<FareCombination>();
        }

        public int PTNetworkId { get; set; }
        public int UserTicketId { get; set; }
        public int RouteHeaderId { get; set; }
        public int? FileSummaryId { get; set; }

        public string Name { get; set; }
        public string SalesOfferPackage { get; set; }
        public string UserProfile { get; set; }

        public virtual ICollection<FareCombination> FareCombinations { get; set; }

        public virtual FareFileSummary FareFileSummary { get; set; }
        public virtual PTNetwork PTNetwork { get; set; }
        public virtual RouteHeader RouteHeader { get; set; }
    }
}
