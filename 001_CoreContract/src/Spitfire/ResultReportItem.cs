/*
 * Represents one row of a calculation result report: the origin, the destination, a matched id and
 * the journey totals. Properties marked CSVIgnore are kept out of CSV output, and the breakdown
 * list is exported instead through JourneyBreakDownsCsvString as one flattened string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PointMap.Extensions;
using Spitfire.Contract;
using GARLELIO.Services.Data.Entities;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class ResultReportItem
    {
        public int? OriginId { get; set; }
        public string OriginName { get; set; }
        public double? OriginXCoord { get; set; }
        public double? OriginYCoord { get; set; }
        
        public int DestinationId { get; set; }
        public string DestinationName { get; set; }
        public string DestinationDescription { get; set; }
        public double? DestinationXCoord { get; set; }
        public double? DestinationYCoord { get; set; }

        public string MatchedId { get; set; }
        public bool? IsDirectWalk { get; set; }
        public double? TotalJourneyDistance { get; set; }
        public double? TotalJourneyTime { get; set; }
        public int? BestVisitTime { get; set; }
        public string BestDepartureTime { get; set; }
        public string BestArrivalTime { get; set; }
        
        //extra output
        [CSVIgnore]
        public int ResultHeaderId { get; set; }
        [CSVIgnore]
        public int ResultId { get; set; }
        public int? NumberOfInterchanges { get; set; }
        public double? TotalWaitingTime { get; set; }
        public double? TotalWalkingTime { get; set; }

        [CSVIgnore]
        public List<JourneyBreakDowns> JourneyBreakDowns { get; set; }

        public string JourneyBreakDownsCsvString
        {
            get
            {
                return JourneyBreakDownsToCsvString();
            }
        }

        private string JourneyBreakDownsToCsvString()
        {
            // A null list yields an empty string rather than a row of zeros.
            if (JourneyBreakDowns == null) return string.Empty;

            // There is one slot per JourneyType member except one; type value n goes to slot n-1
            // and type 0 is skipped. This relies on the other values running from 1 up to the
            // member count minus one.
            var breakDowns = new double[Enum.GetValues(typeof(JourneyType)).Length - 1];

            // A type listed twice keeps its last time, and a type that is missing stays 0.
            // Example: members 0, 1 and 2, with 12.5 for type 1 and 3 for type 2, give
            // 12.50","3.00.
            foreach (var breakDown in JourneyBreakDowns)
            {
                if (breakDown.JourneyType == 0)
                    continue;
                breakDowns[breakDown.JourneyType - 1] = breakDown.JourneyTime;
            }

            return String.Join("\",\"", (breakDowns).Select(x => String.Format("{0:F2}", x)));
        }
    }
}
