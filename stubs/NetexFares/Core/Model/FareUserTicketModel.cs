// Replacement for the NetexFares library, written for this project from its callers.
using System.Collections.Generic;
using NetexFares.Core.Contract;

namespace NetexFares.Core.Model
{
    /// <summary>
    /// A ticket for journeys on a line, priced per pair of stops.
    /// </summary>
    public class FareUserTicketModel
    {
        public string Name { get; set; }

        public string SalesOfferPackage { get; set; }

        public string UserProfile { get; set; }

        public string OperatorRef { get; set; }

        public string LineRef { get; set; }

        public TariffStructureEnum TariffStructure { get; set; }

        public List<DestinationCombination> DestinationCombinations { get; set; } = new List<DestinationCombination>();
    }

    /// <summary>
    /// The price of a journey between two scheduled stop points (their ids).
    /// </summary>
    public class DestinationCombination
    {
        public string StartId { get; set; }

        public string EndId { get; set; }

        public float Price { get; set; }
    }
}
