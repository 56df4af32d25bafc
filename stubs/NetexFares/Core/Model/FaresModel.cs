// Replacement for the NetexFares library, written for this project from its callers.
using System.Collections.Generic;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Model
{
    /// <summary>
    /// The fares of one NeTEx file: operators, lines and stops by id, the currency, the user
    /// tickets (a price per pair of stops) and the passes (a price per period).
    /// </summary>
    public class FaresModel
    {
        /// <summary>The file the fares were read from.</summary>
        public string Filename { get; set; }

        public string Description { get; set; }

        public string Currency { get; set; }

        public Dictionary<string, Operator> OperatorCodes { get; set; } = new Dictionary<string, Operator>();

        public Dictionary<string, Line> Lines { get; set; } = new Dictionary<string, Line>();

        public Dictionary<string, ScheduledStopPoint> Stops { get; set; } = new Dictionary<string, ScheduledStopPoint>();

        public List<FareUserTicketModel> FareUserTickets { get; set; } = new List<FareUserTicketModel>();

        public List<FarePassModel> Passes { get; set; } = new List<FarePassModel>();
    }
}
