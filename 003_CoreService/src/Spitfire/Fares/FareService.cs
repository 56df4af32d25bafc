/*
 * Keeps the fare between pairs of stops for each user ticket in a network as FareCombination rows.
 * GetFaresData turns those rows into a triangular grid, with one header per stop and a value for
 * each later stop. UpdateFaresValues writes such a grid back by replacing a ticket's rows.
 * InsertFareCombinations bulk-loads imported combinations through a reused DataTable and
 * BulkInsert, numbering new ids from GetMaxFareCombinationId plus one.
 */
using AutoMapper.QueryableExtensions;
using Basemap.IO.Contract.Model.Fare;
using Basemap.IO.Core.Extensions;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Fares;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Core.Contract.Interfaces.Spitfire.Fares;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;

namespace Core.Service.Spitfire.Fares
{
    public class FareService : BaseService, IFareService
    {
        /// <summary>
        /// Row buffer shaped like the FareCombination table, reused across InsertFareCombinations
        /// calls.
        /// </summary>
        private readonly DataTable _fareCombinationTable;

        public FareService()
        {
            _fareCombinationTable = BulkCopyService.CreateTable("dbo.FareCombination");
        }

        private void BulkInsert(DataTable dataTable, bool forceInsert = false, IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Copies on an exactly full chunk, or on a forced call with any rows left. The buffer
            // is emptied after each copy, so the count can reach the chunk size again.
            if ((forceInsert && dataTable.Rows.Count > 0) || dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
            {
                BulkCopyService.CopyData(dataTable, false, 0, busyMessage, cancellationToken);
                dataTable.Rows.Clear();
            }

            if (forceInsert)
            {
                BulkCopyService.ClearNotifications();
            }
        }

        private int GetMaxFareCombinationId(int ptNetworkId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Returns 0 when the network has no combinations, so numbering starts at 1.
                return db.FareCombinations.Where(f => f.PTNetworkId == ptNetworkId)
                    .Select(f => f.FareCombinationId).OrderByDescending(f => f).FirstOrDefault();
            }
        }

        public IList<FareHeaderModel> GetFaresData(int ptNetworkId, int fareUserTicketId, IList<FareStopModel> stops)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Keyed by the (start, end) stop pair; ToDictionary throws if a ticket stores the
                // same ordered pair twice.
                var faresDictionary = db.FareCombinations
                    .Where(f => f.PTNetworkId == ptNetworkId && f.UserTicketId == fareUserTicketId).ToList()
                    .ToDictionary(f => (f.StartStopId, f.EndStopId), f => f);
                var faresModel = new List<FareHeaderModel>(stops.Count);
                // For stops A, B, C this builds header A with values for B and C, header B with C,
                // and header C with none, one column per stop.
                for (var i = 0; i < stops.Count; i++)
                {
                    var stopI = stops[i];
                    var fareHeaderModel = new FareHeaderModel
                    {
                        UserTicketId = fareUserTicketId,
                        ColumnIndex = i,
                        Stop = stops[i],
                        FareValues = new List<FareValueModel>(stops.Count)
                    };

                    // Starting at i + 1 gives each unordered pair once and skips a stop paired
                    // with itself.
                    for (var j = i + 1; j < stops.Count; j++)
                    {
                        var stopJ = stops[j];
                        var fareValueModel = new FareValueModel {Stop = stopJ, FareHeaderModel = fareHeaderModel};

                        // A fare stored in either direction fills the cell. The stored
                        // start-to-end direction wins when both exist, and with neither the price
                        // stays unset.
                        if (faresDictionary.ContainsKey((stopI.StopId, stopJ.StopId)))
                        {
                            fareValueModel.Price = faresDictionary[(stopI.StopId, stopJ.StopId)].Price;
                        }
                        else if (faresDictionary.ContainsKey((stopJ.StopId, stopI.StopId)))
                        {
                            fareValueModel.Price = faresDictionary[(stopJ.StopId, stopI.StopId)].Price;
                        }

                        fareHeaderModel.FareValues.Add(fareValueModel);
                    }

                    faresModel.Add(fareHeaderModel);
                }

                return faresModel;
            }
        }

        public void InsertFareCombinations(int ptNetworkId, IList<DestinationCombination> fareCombinations, IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!fareCombinations.Any())
            {
                return;
            }

            _fareCombinationTable.Clear();
            BulkCopyService.NumberOfRecords = fareCombinations.Count;

            int maxFareCombinationId;
            using (DbContextFactory.CreateContextBasedonActiveProject())
            {
                maxFareCombinationId = GetMaxFareCombinationId(ptNetworkId);
            }

            // Combinations without a price are skipped and take no id, so the assigned ids have no
            // gaps.
            foreach (var fareCombination in fareCombinations.Where(f => f.Price.HasValue).WithCancellation(cancellationToken))
            {
                maxFareCombinationId++;
                // The id is written back onto the input object, so callers can see it.
                fareCombination.CombinationId = maxFareCombinationId;
                _fareCombinationTable.Rows.Add(new FareCombination
                {
                    PTNetworkId = ptNetworkId,
                    FareCombinationId = maxFareCombinationId,
                    UserTicketId = fareCombination.FareTicket.FareTicketId,
                    StartStopId = fareCombination.OriginStop.StopId,
                    EndStopId = fareCombination.DestinationStop.StopId,
                    Price = fareCombination.Price
                }.AsDataRow(_fareCombinationTable, cancellationToken));
                // Flushes each time the buffer reaches the chunk size.
                BulkInsert(_fareCombinationTable, false, busyMessage, cancellationToken);
            }

            // deal with the last amount of data that it is not enough to fill one data table.
            BulkInsert(_fareCombinationTable, true, busyMessage, cancellationToken);
        }

        public void UpdateFaresValues(IList<FareHeaderModel> faresHeaderModels, int ptNetworkId)
        {
            // An empty list returns without opening a context.
            if (faresHeaderModels.Count == 0)
            {
                return;
            }

            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Read once; ids then increase across all headers in this call, e.g. from a
                // maximum of 20 a header with two priced values gets 21 and 22.
                var maxFareCombinationId = GetMaxFareCombinationId(ptNetworkId);
                foreach (var faresHeaderModel in faresHeaderModels)
                {
                    // The query reads the database, so it removes the ticket's saved rows but not
                    // rows added in earlier iterations and not yet saved. Every header of the
                    // ticket therefore keeps its own new rows.
                    db.FareCombinations.RemoveRange(db.FareCombinations.Where(f =>
                        f.UserTicketId == faresHeaderModel.UserTicketId && f.PTNetworkId == ptNetworkId));
                    // Unpriced cells are dropped. Each kept cell becomes a row from the header's
                    // stop to the cell's stop with a fresh id, even if the pair existed before.
                    var fareCombinations = faresHeaderModel.FareValues.Where(fareValue => fareValue.Price.HasValue)
                        .Select(fareValue => new FareCombination
                        {
                            FareCombinationId = ++maxFareCombinationId,
                            PTNetworkId = ptNetworkId,
                            UserTicketId = faresHeaderModel.UserTicketId,
                            StartStopId = faresHeaderModel.Stop.StopId,
                            EndStopId = fareValue.Stop.StopId,
                            Price = fareValue.Price.Value
                        }).ToList();
                    db.FareCombinations.AddRange(fareCombinations);
                }

                // All removals and additions are saved together in one call.
                db.SaveChanges();
            }
        }
    }
}
