/*
 * Stores fare passes per network, where a pass id is unique only within its network. Single passes
 * are created, edited, deleted and read through short-lived database contexts. InsertPasses
 * buffers an imported list into a reused DataTable, and BulkInsert copies that table to the
 * database in chunks. Both ways of creating a pass number new ids from GetMaxFarePassId plus one.
 */
using AutoMapper;
using Basemap.IO.Contract.Model.Fare;
using Basemap.IO.Core.Extensions;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire.Fares;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Threading;
using Core.Contract.Interfaces.Spitfire.Fares;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;

namespace Core.Service.Spitfire.Fares
{
    public class FarePassService : BaseService, IFarePassService
    {
        /// <summary>
        /// Row buffer shaped like the FarePass table, built once and reused by every InsertPasses
        /// call.
        /// </summary>
        private readonly DataTable _farePassTable;

        public FarePassService()
        {
            _farePassTable = BulkCopyService.CreateTable("dbo.FarePass");
        }

        private void BulkInsert(DataTable dataTable, bool forceInsert = false, IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Copies when the buffer holds exactly the chunk size. This works because rows arrive
            // one at a time and the buffer is emptied after each copy. A forced call also copies a
            // partial chunk but skips an empty one.
            if ((forceInsert && dataTable.Rows.Count > 0) || dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
            {
                BulkCopyService.CopyData(dataTable, false, 0, busyMessage, cancellationToken);
                dataTable.Rows.Clear();
            }

            if (forceInsert)
            {
                // Runs on every forced call, even when nothing was left to copy.
                BulkCopyService.ClearNotifications();
            }
        }

        private int GetMaxFarePassId(int ptNetworkId)
        {
            // Opens its own context, so only saved rows count, not pending changes in a caller's
            // context.
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // FirstOrDefault yields 0 for a network with no passes, so the first new id is 1.
                return db.FarePasses.Where(f => f.PTNetworkId == ptNetworkId).Select(f => f.FaresPassId)
                    .OrderByDescending(f => f).FirstOrDefault();
            }
        }

        public FarePassModel AddOrUpdatePass(FarePassModel farePassModel)
        {
            // A null or empty name saves nothing and returns null.
            if (string.IsNullOrEmpty(farePassModel.Name))
            {
                return null;
            }

            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                GARLELIO.Services.Data.Entities.FarePass farePass;
                if (farePassModel.FaresPassId != 0)
                {
                    // Single throws unless exactly one pass matches both the id and the network.
                    farePass = db.FarePasses.Single(f =>
                        f.FaresPassId == farePassModel.FaresPassId &&
                        f.PTNetworkId == farePassModel.PTNetworkId);
                    // Only these five fields change; route, network and file summary keep their
                    // stored values.
                    farePass.Name = farePassModel.Name;
                    farePass.SalesOfferPackage = farePassModel.SalesOfferPackage;
                    farePass.UserProfile = farePassModel.UserProfile;
                    farePass.Duration = farePassModel.Duration;
                    farePass.Price = farePassModel.Price;
                    db.FarePasses.AddOrUpdate(farePass);
                }
                else
                {
                    farePass = Mapper.Map<GARLELIO.Services.Data.Entities.FarePass>(farePassModel);
                    // The new id is the network's highest saved id plus one, e.g. 8 when the
                    // highest is 7.
                    var maxId = GetMaxFarePassId(farePassModel.PTNetworkId);
                    farePass.FaresPassId = maxId + 1;
                    db.FarePasses.Add(farePass);
                }

                db.SaveChanges();
                // Mapped from the saved entity, so a new pass comes back with its assigned id.
                return Mapper.Map<FarePassModel>(farePass);
            }
        }

        public bool DeletePass(int farePassId, int ptNetworkId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Both keys are needed because pass ids repeat across networks; when nothing
                // matches, the method returns false without saving.
                var farePass =
                    db.FarePasses.FirstOrDefault(p => p.FaresPassId == farePassId && p.PTNetworkId == ptNetworkId);
                if (farePass != null)
                {
                    db.FarePasses.Remove(farePass);
                    db.SaveChanges();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        ///     Returns all the passes from an specific Route.
        /// </summary>
        public IList<FarePassModel> GetPasses(int ptNetworkId, int routeHeaderId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // ToList loads the rows before the context is disposed, so mapping works on loaded
                // entities.
                return Mapper.Map<IList<FarePassModel>>(db.FarePasses
                    .Where(x => x.PTNetworkId == ptNetworkId && x.RouteHeaderId == routeHeaderId).ToList());
            }
        }

        public void InsertPasses(int ptNetworkId, IList<Basemap.IO.Contract.Model.Fare.FarePass> farePasses, IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (farePasses == null || !farePasses.Any())
            {
                return;
            }

            // The buffer field is shared across calls, so rows left from an earlier run are
            // cleared first.
            _farePassTable.Clear();
            BulkCopyService.NumberOfRecords = farePasses.Count;

            int maxFarePassId;
            using (DbContextFactory.CreateContextBasedonActiveProject())
            {
                maxFarePassId = GetMaxFarePassId(ptNetworkId);
            }

            foreach (var farePass in farePasses.WithCancellation(cancellationToken))
            {
                // Ids continue from the stored maximum: with a maximum of 7, three passes get 8, 9
                // and 10.
                maxFarePassId++;
                _farePassTable.Rows.Add(new GARLELIO.Services.Data.Entities.FarePass
                {
                    PTNetworkId = ptNetworkId,
                    FaresPassId = maxFarePassId,
                    FileSummaryId = null,
                    RouteHeaderId = farePass.RouteHeader.RouteHeaderId,
                    Name = farePass.Name,
                    SalesOfferPackage = farePass.SalesOfferPackage,
                    UserProfile = farePass.UserProfile,
                    Duration = farePass.Duration,
                    Price = farePass.Price
                }.AsDataRow(_farePassTable, cancellationToken));
                // Copies only when this row completes a full chunk.
                BulkInsert(_farePassTable, false, busyMessage, cancellationToken);
            }

            // deal with the last amount of data that it is not enough to fill one data table.
            BulkInsert(_farePassTable, true, busyMessage, cancellationToken);
        }
    }
}
