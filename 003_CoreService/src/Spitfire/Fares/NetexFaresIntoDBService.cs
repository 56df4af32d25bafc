using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading;
using Autofac;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using MoreLinq;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using Stop = GARLELIO.Services.Data.Entities.Stop;

namespace Core.Service.Spitfire.Fares
{
    public class NetexFaresIntoDBService : BaseService, INetexFaresIntoDBService
    {

        #region Constructor

        public NetexFaresIntoDBService()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Bulk inserts data from a DataTable into a database using the BulkCopyService.
        /// </summary>
        /// <param name="dataTable">The DataTable containing the data to be inserted.</param>
        /// <param name="forceInsert">A boolean indicating whether to insert the rows present in the DataTable before the chunk size is reached.</param>
        /// <param name="busyMessage">The busy message service.</param>
        /// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
        private void BulkInsert(DataTable dataTable, bool forceInsert = false, IBusyMessage busyMessage = null, CancellationToken cancellationToken = new CancellationToken())
        {
            if ((forceInsert && dataTable.Rows.Count > 0) || dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
            {
                BulkCopyService.CopyData(dataTable);
                // Clearing after the copy keeps the same table and schema for the next chunk, so
                // rows are never copied twice.
                dataTable.Rows.Clear();
            }
        }

        /// <summary>
        /// Extracts the code from the given ID string, taking the part after the first colon (':'), or the whole ID if there is none.
        /// </summary>
        /// <param name="id">The ID string to extract the code from.</param>
        /// <returns>The extracted code from the ID string.</returns>
        private string ExtractCode(string id)
        {
            // Ordinal comparison and only the first colon count, so "a:b:c" gives "b:c" and "abc"
            // stays "abc". A null id throws here.
            int colonIndex = id.IndexOf(":", StringComparison.Ordinal);
            return colonIndex == -1 ? id : id.Substring(colonIndex + 1);
        }

        /// <summary>
        /// Retrieves the maximum IDs from the database for different fare-related entities.
        /// </summary>
        /// <param name="ptNetworkId">The PTNetwork ID to filter the query.</param>
        /// <returns>A tuple containing the maximum IDs for FareFileSummary, FareUserTicket, FareCombination, and FarePass entities.</returns>
        private (int fileSummaryMaxId, int userTicketMaxId, int fareCombinationMaxId,  int faresPassMaxId) GetDatabaseMaxId(int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // FirstOrDefault on an empty set yields 0, so a network with no rows starts new
                // ids at 1.
                int fileSummaryMaxId = context.FareFileSummaries
                    .Where(f => f.PTNetworkId == ptNetworkId)
                    .Select(f => f.FileSummaryId)
                    .OrderByDescending(f => f)
                    .FirstOrDefault();

                int userTicketMaxId = context.FareUserTickets
                    .Where(f => f.PTNetworkId == ptNetworkId)
                    .Select(f => f.UserTicketId)
                    .OrderByDescending(f => f)
                    .FirstOrDefault();

                int fareCombinationMaxId = context.FareCombinations
                    .Where(f => f.PTNetworkId == ptNetworkId)
                    .Select(f => f.FareCombinationId)
                    .OrderByDescending(f => f)
                    .FirstOrDefault();

                int faresPassMaxId = context.FarePasses
                    .Where(f => f.PTNetworkId == ptNetworkId)
                    .Select(f => f.FaresPassId)
                    .OrderByDescending(f => f)
                    .FirstOrDefault();

                // These maxima seed in-memory counters; every id written during a save comes from
                // incrementing them, not from the database.
                return (fileSummaryMaxId, userTicketMaxId, fareCombinationMaxId, faresPassMaxId);
            }
        }

        /// <summary>
        /// Retrieves the route header IDs from the database based on the specified PTNetwork ID, service ID, and Fares model.
        /// </summary>
        /// <param name="ptNetworkId">The PTNetwork ID to filter the query.</param>
        /// <param name="serviceId">The service ID to filter the query.</param>
        /// <param name="fares">The Fares model containing the operator and line codes.</param>
        /// <returns>A list of integers representing the route header IDs.</returns>
        private List<int> GetRouteHeaderId(int ptNetworkId, int serviceId, NetexFares.Core.Model.FaresModel fares)
        {
            // Only external line references of type "TRACC" are used to narrow route headers.
            var linesCodes = fares.Lines.Values
                .Where(r => r.ExternalLineRef != null && r.ExternalLineRef.Value != null && r.ExternalLineRef.Type == "TRACC")
                .Select(l => l.ExternalLineRef.Value)
                .ToList();

            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // When no such references exist, the list is empty and every route header of the
                // service in this network is returned.
                return context.RouteHeaders
                    .Where(routeHeader => routeHeader.ServiceId == serviceId && routeHeader.PTNetworkId == ptNetworkId &&
                    (!linesCodes.Any() || linesCodes.Contains(routeHeader.Code)))
                    .Select(r => r.RouteHeaderId)
                    .ToList();
            }
        }

        /// <summary>
        /// Removes unreferenced fare file summary records from the database for a specific PTNetwork ID.
        /// </summary>
        /// <param name="ptNetworkId">The PTNetwork ID to filter the query.</param>
        private void RemoveUnreferencedFareFileSummary(int ptNetworkId)
        {
            List<int?> referencedSummaryIds;
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Ids still used by passes or user tickets of this network; a summary missing from
                // both lists is removed.
                referencedSummaryIds = context.FarePasses
                    .Where(f => f.PTNetworkId == ptNetworkId && f.FileSummaryId != null)
                    .Select(f => f.FileSummaryId)
                    .Union(context.FareUserTickets
                        .Where(f => f.PTNetworkId == ptNetworkId && f.FileSummaryId != null)
                        .Select(f => f.FileSummaryId))
                    .Distinct()
                    .ToList();

                context.FareFileSummaries
                    .RemoveRange(context.FareFileSummaries
                        .Where(f => f.PTNetworkId == ptNetworkId && !referencedSummaryIds.Contains(f.FileSummaryId)));

                // Runs after all bulk copies, so summaries added for files that produced no
                // tickets or passes are removed here too.
                context.SaveChanges();
            }

        }

        /// <summary>
        /// Replaces an existing fare in the database with a new fare triangle.
        /// </summary>
        /// <param name="ptNetworkId">The PTNetwork ID to filter the query.</param>
        /// <param name="routeHeaderId">The route header ID associated with the fare.</param>
        /// <param name="fareTriangle">The fare triangle model containing the updated fare information.</param>
        /// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
        private void ReplaceExistingFare(int ptNetworkId, int routeHeaderId, NetexFares.Core.Model.FaresModel fareTriangle, CancellationToken cancellationToken)
        {
            // All removals are tracked in this one context and saved together at the end, so a
            // cancellation part way through saves none of them.
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                foreach (int fileSummaryId in context.FareFileSummaries
                             .Where(f => f.PTNetworkId == ptNetworkId && f.Filename.Equals(fareTriangle.Filename))
                             .Select(f => f.FileSummaryId).WithCancellation(cancellationToken))
                {
                    foreach (var combination in fareTriangle.FareUserTickets.WithCancellation(cancellationToken))
                    {
                        // ToList loads the tickets first so the context is not queried through an
                        // open reader while entities are removed.
                        foreach (FareUserTicket fareUserTicket in context.FareUserTickets
                                     .Where(f => f.PTNetworkId == ptNetworkId && f.FileSummaryId == fileSummaryId && f.RouteHeaderId == routeHeaderId && f.Name.Equals(combination.Name))
                                     .ToList().WithCancellation(cancellationToken))
                        {
                            // Prices of a ticket are removed before the ticket itself, so no
                            // combination is left pointing at a removed ticket id.
                            context.FareCombinations
                                .RemoveRange(context.FareCombinations.Where(f => f.PTNetworkId == ptNetworkId && f.UserTicketId == fareUserTicket.UserTicketId));
                            context.FareUserTickets.Remove(fareUserTicket);
                        }
                    }

                    // Passes are matched by file, route header and name only, so passes with names
                    // not in the new file are kept.
                    foreach (var pass in fareTriangle.Passes.WithCancellation(cancellationToken))
                    {
                        context.FarePasses
                            .RemoveRange(context.FarePasses.Where(f =>
                                f.PTNetworkId == ptNetworkId && f.FileSummaryId == fileSummaryId && f.RouteHeaderId == routeHeaderId && f.Name.Equals(pass.Name)));
                    }
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Finds the stop IDs based on a list of scheduled stop points and a PTNetwork ID.
        /// </summary>
        /// <param name="stops">The list of scheduled stop points to search for.</param>
        /// <param name="ptNetworkId">The PTNetwork ID to filter the stops.</param>
        /// <returns>
        /// A dictionary that maps the ID of each scheduled stop point to its corresponding stop ID in the PTNetwork.
        /// </returns>
        public IDictionary<string, int> FindStopIds(List<NetexFares.XmlModel.Model.Netex.ScheduledStopPoint> stops, int ptNetworkId)
        {
            Dictionary<string, Stop> ptNetworkStopsDictionary;
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // ToDictionary throws if two stops in this network share a code.
                ptNetworkStopsDictionary = context.Stops.Where(s => s.PTNetworkId == ptNetworkId)
                    .ToDictionary(s => s.Code, s => s);
            }

            // DistinctBy keeps the first stop per id so the result dictionary gets no duplicate
            // keys. Stops whose code has no match in the network are left out, and any price
            // between such stops is skipped later.
            return stops.DistinctBy(s => s.Id).Select(stopModel => new
            {
                Id = stopModel.Id,
                StopCode = stopModel.PublicCode?.Value ?? ExtractCode(stopModel.Id)
            }).Where(arg => ptNetworkStopsDictionary.ContainsKey(arg.StopCode)).ToDictionary(arg => arg.Id,
                arg => ptNetworkStopsDictionary[arg.StopCode].StopId);
        }

        /// <summary>
        /// Matches fares data to services based on the provided PTNetwork ID.
        /// </summary>
        /// <param name="fares">The FaresModel object representing the fares data.</param>
        /// <param name="ptNetworkId">The PTNetwork ID.</param>
        /// <returns>
        /// A tuple containing a list of service IDs that match the fares data and a list of new matches.
        /// </returns>
        public (List<int>, List<string>) MatchFaresDataToServices(NetexFares.Core.Model.FaresModel fares, int ptNetworkId)
        {
            List<int> serviceIds = new List<int>();
            List<string> newMatches = new List<string>();
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                List<GARLELIO.Services.Data.Entities.Service> services = context.Services.Where(s => s.PTNetworkId == ptNetworkId).ToList();
                // Every operator is tried against every line; a service id is added only once even
                // when several pairs match it.
                foreach (NetexFares.XmlModel.Model.Netex.Operator operatorCode in fares.OperatorCodes.Values)
                {
                    foreach (NetexFares.XmlModel.Model.Netex.Line line in fares.Lines.Values)
                    {
                        // Find corresponding Service with the matching Number and OperatorCode
                        GARLELIO.Services.Data.Entities.Service service = services.FirstOrDefault(s =>
                            (s.Number == line.PublicCode || s.Number == ExtractCode(line.Id)) &&
                            s.OperatorId == (operatorCode.PublicCode?.Value ?? ExtractCode(operatorCode.Id)));

                        if (service != null)
                        {
                            if (!serviceIds.Contains(service.ServiceId))
                                serviceIds.Add(service.ServiceId);
                            // Field widths of -5 left-align each value in at least five characters
                            // for readable output.
                            newMatches.Add($"New match for line: {line,-5} ---> Service ID: {service.ServiceId,-5} Service Number: {service.Number,-5}");
                        }
                    }
                }
            }
            return (serviceIds, newMatches);
        }

        /// <summary>
        /// Removes existing data associated with a specific file path from the database.
        /// </summary>
        /// <param name="path">The file path to identify the data to be removed.</param>
        public void RemoveExistingData(string path)
        {
            using (ITRACCDbContext spitfireContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Matches on the exact file name across all networks and takes the first summary
                // only.
                FareFileSummary existingFareFileSummary = spitfireContext.FareFileSummaries
                    .FirstOrDefault(f => f.Filename == path);
                if (existingFareFileSummary != null)
                {
                    // Passes, tickets and their prices are removed through the summary's
                    // collections, all in the one SaveChanges below.
                    spitfireContext.FareFileSummaries.Remove(existingFareFileSummary);
                    existingFareFileSummary.FarePasses.ToList().ForEach(f => spitfireContext.FarePasses.Remove(f));
                    existingFareFileSummary.FareUserTickets.ToList().ForEach(u =>
                    {
                        spitfireContext.FareUserTickets.Remove(u);
                        u.FareCombinations.ToList().ForEach(f => spitfireContext.FareCombinations.Remove(f));
                    });
                    spitfireContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Saves the Netex fares data into the database.
        /// </summary>
        /// <param name="spitfirePTNetwork">The SpitfirePTNetwork object containing the Netex fares data.</param>
        /// <param name="replaceExistingData">Indicates whether to replace existing fare data in the database.</param>
        /// <param name="busyMessage">The busy message service.</param>
        /// <param name="cancellationToken">The CancellationToken.</param>
        /// <returns>A list of strings representing the results of the save operation.</returns>
        public IList<string> SaveNetexOnDB(SpitfirePTNetwork spitfirePTNetwork, bool replaceExistingData, IBusyMessage busyMessage, CancellationToken cancellationToken)
        {
            List<string> result = new List<string>();
            // One table per target table; each is filled row by row and copied in chunks by
            // BulkInsert.
            DataTable fileSummaryDataTable = BulkCopyService.CreateTable("dbo.FareFileSummary");
            DataTable passDataTable = BulkCopyService.CreateTable("dbo.FarePass");
            DataTable userTicketDataTable = BulkCopyService.CreateTable("dbo.FareUserTicket");
            DataTable combinationDataTable = BulkCopyService.CreateTable("dbo.FareCombination");

            int ptNetworkId = spitfirePTNetwork.PTNetworkId;
            (int fileSummaryMaxId, int userTicketMaxId, int fareCombinationMaxId,  int faresPassMaxId) = GetDatabaseMaxId(ptNetworkId);

            foreach (var fareTriangle in spitfirePTNetwork.FaresModels.WithCancellation(cancellationToken))
            {
                (List<int> matchedServices, List<string> newMatches) = MatchFaresDataToServices(fareTriangle, ptNetworkId);
                // A file with no matching service adds no summary, so its counter is not advanced.
                if (matchedServices.Count == 0)
                {
                    result.Add("Cannot find any service to match");
                    continue;
                }

                result.AddRange(newMatches);

                // The summary id is taken before its row is copied; tickets and passes below
                // reference it while it still waits in the table.
                fileSummaryMaxId += 1;
                fileSummaryDataTable.Rows.Add(new FareFileSummary
                {
                    PTNetworkId = ptNetworkId,
                    FileSummaryId = fileSummaryMaxId,
                    Filename = fareTriangle.Filename,
                    Description = fareTriangle.Description
                }.AsDataRow(fileSummaryDataTable, cancellationToken));
                BulkInsert(fileSummaryDataTable, false, busyMessage, cancellationToken);

                // Stop lookup is done once per file and shared by every service and route header
                // below.
                IDictionary<string, int> stopCodeToIds = FindStopIds(fareTriangle.Stops.Values.ToList(), ptNetworkId);
                foreach (int serviceId in matchedServices.WithCancellation(cancellationToken))
                {
                    foreach (int routeHeaderId in GetRouteHeaderId(ptNetworkId, serviceId, fareTriangle).WithCancellation(cancellationToken))
                    {
                        // Old fares for this route header are removed just before the new ones are
                        // added, so both never exist together.
                        if (replaceExistingData)
                        {
                            ReplaceExistingFare(ptNetworkId, routeHeaderId, fareTriangle, cancellationToken);
                        }

                        // Tickets without destination combinations produce no rows at all.
                        foreach (var combination in fareTriangle.FareUserTickets.Where(combination => combination.DestinationCombinations?.Any() ?? false).WithCancellation(cancellationToken))
                        {
                            List<NetexFares.Core.Model.DestinationCombination> matchedCombinations = combination.DestinationCombinations.Where(c => stopCodeToIds.ContainsKey(c.StartId) && stopCodeToIds.ContainsKey(c.EndId)).ToList();
                            // A ticket is only written when at least one of its prices has both
                            // stops known in this network.
                            if (!matchedCombinations.Any()) continue;

                            // The ticket id is taken before its prices so each price row can carry
                            // it.
                            userTicketMaxId += 1;
                            userTicketDataTable.Rows.Add(new FareUserTicket
                            {
                                PTNetworkId = ptNetworkId,
                                UserTicketId = userTicketMaxId,
                                FileSummaryId = fileSummaryMaxId,
                                RouteHeaderId = routeHeaderId,
                                Name = combination.Name,
                                SalesOfferPackage = combination.SalesOfferPackage,
                                UserProfile = combination.UserProfile,
                            }.AsDataRow(userTicketDataTable, cancellationToken));
                            BulkInsert(userTicketDataTable, false, busyMessage, cancellationToken);

                            foreach (NetexFares.Core.Model.DestinationCombination matchedCombination in matchedCombinations.WithCancellation(cancellationToken))
                            {
                                int startStopId = stopCodeToIds[matchedCombination.StartId];
                                int endStopId = stopCodeToIds[matchedCombination.EndId];
                                fareCombinationMaxId += 1;

                                combinationDataTable.Rows.Add(new FareCombination
                                {
                                    PTNetworkId = ptNetworkId,
                                    FareCombinationId = fareCombinationMaxId,
                                    UserTicketId = userTicketMaxId,
                                    StartStopId = startStopId,
                                    EndStopId = endStopId,
                                    Price = matchedCombination.Price
                                }.AsDataRow(combinationDataTable, cancellationToken));
                                BulkInsert(combinationDataTable, false, busyMessage, cancellationToken);
                            }
                        }

                        // Passes are written for every route header, independent of stop matching.
                        foreach (NetexFares.Core.Model.FarePassModel pass in fareTriangle.Passes.WithCancellation(cancellationToken))
                        {
                            faresPassMaxId += 1;
                            passDataTable.Rows.Add(new FarePass
                            {
                                PTNetworkId = ptNetworkId,
                                FaresPassId = faresPassMaxId,
                                FileSummaryId = fileSummaryMaxId,
                                RouteHeaderId = routeHeaderId,
                                Name = pass.Name,
                                SalesOfferPackage = pass.SalesOfferPackage,
                                UserProfile = pass.UserProfile,
                                Duration = pass.Duration,
                                Price = pass.Price
                            }.AsDataRow(passDataTable, cancellationToken));

                            BulkInsert(passDataTable, false, busyMessage, cancellationToken);
                        }
                    }
                }
                // Forced copies after each file send any remaining rows, so a file's tickets,
                // prices and passes reach the database before the next file starts.
                BulkInsert(userTicketDataTable, true, busyMessage, cancellationToken);
                BulkInsert(combinationDataTable, true, busyMessage, cancellationToken);
                BulkInsert(passDataTable, true, busyMessage, cancellationToken);
            }
            // Summaries are forced out only after all files, since fewer than a chunk of them
            // usually accumulate.
            BulkInsert(fileSummaryDataTable, true, busyMessage, cancellationToken);

            BulkCopyService.ClearNotifications();

            // Runs last so that it sees every ticket and pass copied above.
            RemoveUnreferencedFareFileSummary(ptNetworkId);

            return result;
        }
        #endregion

    }
}
