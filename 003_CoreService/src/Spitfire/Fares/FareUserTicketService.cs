/*
 * Stores fare user tickets per network, where a ticket id is unique only within its network.
 * Single tickets are created, edited, deleted and read through short-lived contexts.
 * InsertUserTickets bulk-loads an imported list through a reused DataTable that BulkInsert copies
 * in chunks. The import writes each assigned id back onto its input ticket, and
 * InsertFareCombinations later reads that id from a combination's ticket.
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
    public class FareUserTicketService : BaseService, IFareUserTicketService
    {
        /// <summary>
        /// Row buffer shaped like the FareUserTicket table, created once and cleared at the start
        /// of every import.
        /// </summary>
        private readonly DataTable _fareUserTicketsTable;
        
        public FareUserTicketService()
        {
            _fareUserTicketsTable = BulkCopyService.CreateTable("dbo.FareUserTicket");
        }

        private void BulkInsert(DataTable dataTable, bool forceInsert = false, IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // A full chunk is copied as soon as the row count equals the configured size. A forced
            // call copies any remainder, and an empty buffer is never copied.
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

        private int GetMaxUserTicketId(int ptNetworkId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The highest stored id for the network, or 0 when it has none. Read in a separate
                // context, so unsaved changes elsewhere are not counted.
                return db.FareUserTickets.Where(f => f.PTNetworkId == ptNetworkId).Select(f => f.UserTicketId)
                    .OrderByDescending(f => f).FirstOrDefault();
            }
        }

        public UserTicketModel AddOrUpdateUserTicket(UserTicketModel userTicketModel)
        {
            // Without a name nothing is saved and null is returned.
            if (string.IsNullOrEmpty(userTicketModel.Name))
            {
                return null;
            }

            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                FareUserTicket fareUserTicket;
                if (userTicketModel.UserTicketId != 0)
                {
                    // Throws unless exactly one ticket has this id in this network.
                    fareUserTicket = db.FareUserTickets.Single(f =>
                        f.UserTicketId == userTicketModel.UserTicketId &&
                        f.PTNetworkId == userTicketModel.PTNetworkId);
                    // Only name, sales offer package and user profile are updated; the route stays
                    // as stored.
                    fareUserTicket.Name = userTicketModel.Name;
                    fareUserTicket.SalesOfferPackage = userTicketModel.SalesOfferPackage;
                    fareUserTicket.UserProfile = userTicketModel.UserProfile;
                    db.FareUserTickets.AddOrUpdate(fareUserTicket);
                }
                else
                {
                    fareUserTicket = Mapper.Map<FareUserTicket>(userTicketModel);
                    var maxId = GetMaxUserTicketId(userTicketModel.PTNetworkId);
                    // With a highest saved id of 4 the new ticket gets 5; the first ticket in a
                    // network gets 1.
                    fareUserTicket.UserTicketId = maxId + 1;
                    db.FareUserTickets.Add(fareUserTicket);
                }

                db.SaveChanges();
                // Mapped after SaveChanges, so the returned model carries the stored id.
                return Mapper.Map<UserTicketModel>(fareUserTicket);
            }
        }

        public bool DeleteUserTicket(int fareUserTicketId, int ptNetworkId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Ticket ids repeat across networks, so the network is part of the match; a
                // missing ticket returns false.
                var userTicket =
                    db.FareUserTickets.FirstOrDefault(p => p.UserTicketId == fareUserTicketId && p.PTNetworkId == ptNetworkId);
                if (userTicket != null)
                {
                    db.FareUserTickets.Remove(userTicket);
                    db.SaveChanges();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        ///     Returns all the User Tickets from an specific Route.
        /// </summary>
        public IList<UserTicketModel> GetUserTickets(int ptNetworkId, int routeHeaderId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The list is materialized inside the using block, before the context is disposed.
                return Mapper.Map<IList<UserTicketModel>>(db.FareUserTickets
                    .Where(x => x.PTNetworkId == ptNetworkId && x.RouteHeaderId == routeHeaderId).ToList());
            }
        }

        public void InsertUserTickets(int ptNetworkId, IList<FareTicket> userTickets, IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null or empty input leaves the buffer and the database untouched.
            if (userTickets == null || !userTickets.Any())
            {
                return;
            }

            _fareUserTicketsTable.Clear();
            BulkCopyService.NumberOfRecords = userTickets.Count;

            int maxUserTicketId;
            using (DbContextFactory.CreateContextBasedonActiveProject())
            {
                maxUserTicketId = GetMaxUserTicketId(ptNetworkId);
            }

            foreach (var userTicket in userTickets.WithCancellation(cancellationToken))
            {
                maxUserTicketId++;
                // Overwrites the caller's FareTicketId; with a stored maximum of 4, tickets get 5,
                // 6 and 7 in list order.
                userTicket.FareTicketId = maxUserTicketId;
                _fareUserTicketsTable.Rows.Add(new FareUserTicket
                {
                    PTNetworkId = ptNetworkId,
                    UserTicketId = userTicket.FareTicketId,
                    FileSummaryId = null,
                    RouteHeaderId = userTicket.RouteHeader.RouteHeaderId,
                    Name = userTicket.Name,
                    SalesOfferPackage = userTicket.SalesOfferPackage,
                    UserProfile = userTicket.UserProfile
                }.AsDataRow(_fareUserTicketsTable, cancellationToken));
                // A non-forced call, so a copy happens only on a full chunk.
                BulkInsert(_fareUserTicketsTable, false, busyMessage, cancellationToken);
            }

            // deal with the last amount of data that it is not enough to fill one data table.
            BulkInsert(_fareUserTicketsTable, true, busyMessage, cancellationToken);
        }
    }
}
