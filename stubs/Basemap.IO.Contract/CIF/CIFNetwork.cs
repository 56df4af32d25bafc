// Replacement for the Basemap.IO library, written for this project from its callers and the ATCO-CIF record layouts.
using System;
using System.Collections.Generic;
using System.Linq;
using Basemap.IO.Contract.CIF;

namespace Basemap.IO.Contract
{
    /// <summary>An ATCO-CIF network: the file header, the journeys and the locations they call at.</summary>
    public class PTNetwork
    {
        /// <param name="withHeader">Starts with a header stamped now; false when the caller sets ATCOLine.</param>
        public PTNetwork(bool withHeader)
        {
            if (withHeader)
            {
                ATCOLine = new ATCOLine("ATCO-CIF", string.Empty, string.Empty, string.Empty, string.Empty, DateTime.Now, null);
            }
        }

        public ATCOLine ATCOLine { get; set; }
        public List<QsVehicleJourney> Journeys { get; } = new List<QsVehicleJourney>();
        public List<QLGroup> QLGroups { get; } = new List<QLGroup>();

        /// <summary>
        /// Gives each journey the unique journey identifier the function makes from (journey Id, operator code).
        /// With onlyDuplicates, a journey keeps its identifier unless another journey of its operator already has it.
        /// </summary>
        public void MakeUniqueIds(Func<Tuple<int, string>, string> makeId, bool onlyDuplicates)
        {
            var used = new HashSet<string>();
            foreach (var journey in Journeys.Where(j => j.Header != null))
            {
                var header = journey.Header;
                if (!onlyDuplicates || string.IsNullOrWhiteSpace(header.UniqueJourneyIdentifier) || used.Contains(header.OperatorCode + "|" + header.UniqueJourneyIdentifier))
                {
                    header.UniqueJourneyIdentifier = makeId(Tuple.Create(journey.Id, header.OperatorCode)) ?? string.Empty;
                }

                used.Add(header.OperatorCode + "|" + header.UniqueJourneyIdentifier);
            }
        }

        /// <summary>
        /// The records of the file, one a line, in ATCO-CIF order: header, then each journey (QS with its QO, QI and QT
        /// records), then the locations (QL, and QB with their grid references). The flags choose the record groups;
        /// this model holds no notes, alternative locations, clusters, route descriptions, date running, vehicle types,
        /// operators, bank holidays, repetitions or interchanges, so those flags add nothing.
        /// </summary>
        public List<string> ToStringList(bool header, bool journeys, bool journeyNotes, bool locations, bool alternativeLocations,
            bool clusters, bool locationCoordinates, bool routeDescriptions, bool dateRunning, bool vehicleTypes, bool operators,
            bool bankHolidays, bool repetitions, bool interchanges)
        {
            var lines = new List<string>();
            if (header && ATCOLine != null)
            {
                lines.Add(ATCOLine.ToString());
            }

            if (journeys)
            {
                foreach (var journey in Journeys)
                {
                    lines.Add(journey.Header.ToString());
                    lines.AddRange(journey.Lines.Select(l => l.ToString()));
                }
            }

            foreach (var group in QLGroups)
            {
                if (locations)
                {
                    lines.Add(group.QLRecord);
                }

                if (locationCoordinates)
                {
                    lines.Add(group.QBRecord);
                }
            }

            return lines;
        }
    }

    /// <summary>TransXChange schema version.</summary>
    public enum TXCVersion
    {
        TXC21
    }
}
