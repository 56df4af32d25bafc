/*
 * Saves, deletes and reads trip header rows for a network, using a fresh database context from the
 * factory for each operation. Saving sends each model either to an update of its stored row or to
 * an insert that takes the next id in its network and writes that id back to the model. Day flags
 * are booleans on models and "1"/"0" strings on rows: SetDaysOfWeek converts one way,
 * GetTripHeaderModels the other. Reads return either suspended headers with their service number
 * and one trip time, or active headers filtered by vehicle type, day and a time window.
 */
using System.Collections;
using System.Data.Entity;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Contract.Extensions;
using Core.Common.Enum;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using AutoMapper;
    using Core.Contract.Interfaces.StopFrequency;
    using TripHeader = GARLELIO.Services.Data.Entities.TripHeader;
    using TripTime = Basemap.IO.Contract.CIF.Lite.TripTime;
    using VehicleType = Basemap.IO.Contract.CIF.Lite.VehicleType;

    public class TripHeaderService : ITripHeaderService
    {
        /// <summary>
        /// Each method creates and disposes its own context from this factory, so no tracked
        /// entities are shared between calls.
        /// </summary>
        private readonly ITRACCDbContextFactory _dbContextFactory;

        public TripHeaderService(ITRACCDbContextFactory dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Ids count up within each network and gaps are not reused: if network 7 holds ids 1, 2
        /// and 5, the next id is 6.
        /// </summary>
        private int GetValidTripHeaderId(int ptNetworkId)
        {
            using ITRACCDbContext context = _dbContextFactory.CreateContextBasedonActiveProject();
            // A network with no headers gives id 1. The read runs in a separate context from the
            // insert, so two concurrent inserts can get the same id.
            return (context.TripHeaders.Where(x => x.PTNetworkId == ptNetworkId).Max(x => (int?)x.TripHeaderId) ?? 0) + 1;
        }

        private void InsertTripHeaderModel(TripHeaderModel tripHeaderModel)
        {
            using ITRACCDbContext context = _dbContextFactory.CreateContextBasedonActiveProject();

            // Trip times are cleared before Add, so adding the header does not also insert any
            // trip times mapped from the model.
            TripHeader tripHeader = new TripHeader();

            Mapper.Map(tripHeaderModel, tripHeader);

            // Runs after the mapping, so the "1"/"0" strings win over whatever the mapper put in
            // the day fields.
            SetDaysOfWeek(tripHeaderModel, tripHeader);

            tripHeader.TripHeaderId = GetValidTripHeaderId(tripHeaderModel.PTNetworkId);
            tripHeader.TripTimes = null;
            context.TripHeaders.Add(tripHeader);
            context.SaveChanges();

            // The new id goes back into the caller's model, so passing the same model to
            // AddOrUpdateTripHeaders again updates instead of inserting a duplicate.
            tripHeaderModel.TripHeaderId = tripHeader.TripHeaderId;
        }

        private void UpdateTripHeaderModel(TripHeaderModel tripHeaderModel)
        {
            using ITRACCDbContext context = _dbContextFactory.CreateContextBasedonActiveProject();
            // First throws InvalidOperationException if the network has no header with this id.
            // Only Code, the dates, Suspend and the days are copied; RouteHeaderId, UniqueCode and
            // trip times keep their stored values.
            TripHeader tripHeader = context.TripHeaders
                .Where(x => x.PTNetworkId == tripHeaderModel.PTNetworkId)
                .First(x => x.TripHeaderId == tripHeaderModel.TripHeaderId);
            tripHeader.Code = tripHeaderModel.Code;
            tripHeader.StartDate = tripHeaderModel.StartDate;
            tripHeader.EndDate = tripHeaderModel.EndDate;
            tripHeader.Suspend = tripHeaderModel.Suspend;
            SetDaysOfWeek(tripHeaderModel, tripHeader);
            context.SaveChanges();
        }

        public void AddOrUpdateTripHeaders(IList<TripHeaderModel> tripHeaders)
        {
            tripHeaders.ToList().ForEach(tripHeaderModel =>
            {
                // An id of 0 or less means a new header. Each item saves in its own context, so if
                // one item fails, the items before it stay saved.
                if (tripHeaderModel.TripHeaderId > 0)
                {
                    UpdateTripHeaderModel(tripHeaderModel);
                }
                else
                {
                    InsertTripHeaderModel(tripHeaderModel);
                }
            });
        }

        public void Delete(IEnumerable<TripHeaderModel> tripHeaders, int ptNetworkId)
        {
            // A null list does nothing; an empty list opens a transaction and commits no changes.
            if (tripHeaders == null)
            {
                return;
            }

            using ITRACCDbContext context = _dbContextFactory.CreateContextBasedonActiveProject();
            // The raw trip time deletes and the header removals commit together, or not at all.
            using var transaction = context.Database.BeginTransaction();

            foreach (var tripHeaderModel in tripHeaders)
            {
                // First throws if a header is not in ptNetworkId, which stops the loop; the trip
                // times already deleted for earlier items are rolled back with the transaction.
                TripHeader tripheader = context.TripHeaders.Where(x => x.PTNetworkId == ptNetworkId)
                    .First(x => x.TripHeaderId == tripHeaderModel.TripHeaderId);

                // The trip times are deleted with SQL rather than through the context; {0} and {1}
                // are filled from the arguments as command parameters.
                string tripTimeCommand = "delete from TripTime where PTNetworkId= {0} and TripHeaderId= {1}";

                context.Database.ExecuteSqlCommand(tripTimeCommand, ptNetworkId, tripHeaderModel.TripHeaderId);
                context.TripHeaders.Remove(tripheader);
            }

            // SaveChanges runs inside the open transaction; if it throws, the transaction is
            // disposed without Commit and the SQL deletes are undone too.
            context.SaveChanges();
            transaction.Commit();
        }

        public IList<TripHeaderModel> GetSuspendedItems(int headerId)
        {
            using ITRACCDbContext context = _dbContextFactory.CreateContextBasedonActiveProject();

            // The headerId argument is compared with PTNetworkId, so it picks a network, not a
            // single header.
            List<TripHeader> suspendedTripHeaderItems = context.TripHeaders.Where(x => x.PTNetworkId == headerId)
                .Where(x => x.Suspend == true).ToList();

            // ToList materialises the lazy models so the loop below changes the same objects that
            // are returned.
            var tripheaders = GetTripHeaderModels(suspendedTripHeaderItems).ToList();

            foreach (var tripHeaderModel in tripheaders)
            {
                // Each suspended header costs up to three more queries. A missing route row gives
                // null here, which leaves ServiceNumber unset.
                var linkedserviceid = context.RouteHeaders
                    .Where(x => x.RouteHeaderId == tripHeaderModel.RouteHeaderId && x.PTNetworkId == tripHeaderModel.PTNetworkId)
                    .Select(x => x.ServiceId).FirstOrDefault();

                if (linkedserviceid.HasValue)
                {
                    // First throws if the route names a service id that the network does not hold.
                    var servicenumber = context.Services.First(x => x.ServiceId == linkedserviceid && x.PTNetworkId == tripHeaderModel.PTNetworkId).Number;
                    tripHeaderModel.ServiceNumber = servicenumber;
                }

                // With no ordering, the database decides which trip time comes back; TripTimes
                // stays unset when the header has none.
                var trip = context.TripTimes.FirstOrDefault(x => x.PTNetworkId == tripHeaderModel.PTNetworkId && x
                .TripHeaderId == tripHeaderModel.TripHeaderId);

                if (trip != null)
                {
                    tripHeaderModel.TripTimes = new List<TripTimeModel>() {
                        Mapper.Map<TripTimeModel>(trip)
                    };
                }
            }

            return tripheaders;
        }

        /// <summary>
        /// Lazy: each model is built only when enumerated. IsSelected always starts false, and a
        /// day counts only for an exact "1", so "0", null or any other text reads as false.
        /// </summary>
        private IEnumerable<TripHeaderModel> GetTripHeaderModels(IEnumerable<TripHeader> tripHeaders)
        {
            foreach (var tripheader in tripHeaders)
            {
                var tripHeaderModel = new TripHeaderModel
                {
                    UniqueCode = tripheader.UniqueCode,
                    RouteHeaderId = tripheader.RouteHeaderId,
                    PTNetworkId = tripheader.PTNetworkId,
                    TripHeaderId = tripheader.TripHeaderId,
                    StartDate = tripheader.StartDate,
                    EndDate = tripheader.EndDate,
                    Suspend = tripheader.Suspend,
                    IsSelected = false,
                    Code = tripheader.Code,
                    Monday = tripheader.Monday == "1",
                    Tuesday = tripheader.Tuesday == "1",
                    Wednesday = tripheader.Wednesday == "1",
                    Thursday = tripheader.Thursday == "1",
                    Friday = tripheader.Friday == "1",
                    Saturday = tripheader.Saturday == "1",
                    Sunday = tripheader.Sunday == "1",
                };

                yield return tripHeaderModel;
            }
        }

        /// <summary>
        /// Returns headers that are not suspended, whose route and service are not suspended, whose
        /// service vehicle type is in the set and that run on the day, keeping only those with at
        /// least one trip time inside the window.
        /// </summary>
        public IList<TripHeaderWithService> GetTripHeadersForSpecificDay(int ptNetworkId, IEnumerable<VehicleType> vehicleTypes,
            DaysEnum day, int startTime, int endTime, CancellationToken cancellationToken = default)
        {
            // A null or empty set throws ArgumentException, with the parameter name as its
            // message.
            if (!vehicleTypes.IsNotNullOrEmpty())
            {
                throw new ArgumentException(nameof(vehicleTypes));
            }

            // Cast<int> unboxes each enum value, which only works when VehicleType has int as its
            // underlying type; otherwise it throws InvalidCastException.
            var vehicleTypesInt = vehicleTypes.Cast<int>().ToHashSet();

            using var context = _dbContextFactory.CreateContextBasedonActiveProject();
            var getTripHeadersQuery = context.TripHeaders
                .Where(x => x.PTNetworkId == ptNetworkId &&
                            x.Suspend != true &&
                            vehicleTypesInt.Contains(x.RouteHeader.Service.VehicleType) &&
                            x.RouteHeader.Suspend != true &&
                            x.RouteHeader.Service.Suspend != true
                );
            getTripHeadersQuery = ApplyDayFilter(getTripHeadersQuery, day);

            // The window is inclusive and both times must fall inside it: with startTime 600 and
            // endTime 660, a trip time departing at 590 and arriving at 605 is dropped. After
            // AsEnumerable, the Any check and the mapping run in memory, and the kept trip times
            // are ordered by TripTimeId.
            return getTripHeadersQuery.Select(x => new
                {
                    x.TripHeaderId,
                    x.PTNetworkId,
                    x.RouteHeaderId,
                    x.Code,
                    x.RouteHeader.Service.VehicleType,
                    x.RouteHeader.ServiceId,
                    TripTimes = x.TripTimes.Where(t => t.DepartureTime >= startTime &&
                                                       t.ArrivalTime >= startTime &&
                                                       t.DepartureTime <= endTime &&
                                                       t.ArrivalTime <= endTime)
                        .OrderBy(t => t.TripTimeId)
                }).AsNoTracking().AsEnumerable()
                .Where(t => t.TripTimes.Any())
                .Select(x => new Contract.Interfaces.StopFrequency.TripHeaderWithService
                {
                    RouteHeaderId = x.RouteHeaderId.Value,
                    VehicleType = (VehicleType) x.VehicleType,
                    Code = x.Code,
                    TripHeaderId = x.TripHeaderId,
                    PTNetworkId = x.PTNetworkId,
                    ServiceId = x.ServiceId.Value,
                    TripTimes = x.TripTimes.Select(t => new TripTime
                    {
                        PTNetworkId = t.PTNetworkId,
                        TripTimeId = t.TripTimeId,
                        StopId = t.StopId.Value,
                        TripHeaderId = t.TripHeaderId.Value,
                        VehicleType = (VehicleType) x.VehicleType,
                        ArrivalTime = t.ArrivalTime.Value,
                        DepartureTime = t.DepartureTime.Value
                    }).ToList()
                }).ToList();
        }

        /// <summary>
        /// Days of operation are stored as the strings "1" and "0", so only an exact "1" counts as
        /// running. All seven days together apply no day filter.
        /// </summary>
        private IQueryable<TripHeader> ApplyDayFilter(IQueryable<TripHeader> getTripHeadersQuery, DaysEnum day)
        {
            switch (day)
            {
                // Only the exact seven-day combination passes through. Any other mix of days, such
                // as Mon | Tue, matches no case and throws in the default branch.
                case DaysEnum.Mon | DaysEnum.Tue | DaysEnum.Wed | DaysEnum.Thu | DaysEnum.Fri | DaysEnum.Sat | DaysEnum.Sun:
                    break;
                case DaysEnum.Mon:
                    getTripHeadersQuery = getTripHeadersQuery.Where(x => x.Monday == "1");
                    break;
                case DaysEnum.Tue:
                    getTripHeadersQuery = getTripHeadersQuery.Where(x => x.Tuesday == "1");
                    break;
                case DaysEnum.Wed:
                    getTripHeadersQuery = getTripHeadersQuery.Where(x => x.Wednesday == "1");
                    break;
                case DaysEnum.Thu:
                    getTripHeadersQuery = getTripHeadersQuery.Where(x => x.Thursday == "1");
                    break;
                case DaysEnum.Fri:
                    getTripHeadersQuery = getTripHeadersQuery.Where(x => x.Friday == "1");
                    break;
                case DaysEnum.Sat:
                    getTripHeadersQuery = getTripHeadersQuery.Where(x => x.Saturday == "1");
                    break;
                case DaysEnum.Sun:
                    getTripHeadersQuery = getTripHeadersQuery.Where(x => x.Sunday == "1");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(day), day, null);
            }

            return getTripHeadersQuery;
        }

        /// <summary>
        /// Every day is written, so a false flag clears a day stored as "1"; the order of the
        /// assignments does not matter.
        /// </summary>
        private static void SetDaysOfWeek(TripHeaderModel tripHeaderModel, TripHeader tripHeader)
        {
            tripHeader.Friday = tripHeaderModel.Friday ? "1" : "0";
            tripHeader.Sunday = tripHeaderModel.Sunday ? "1" : "0";
            tripHeader.Monday = tripHeaderModel.Monday ? "1" : "0";
            tripHeader.Tuesday = tripHeaderModel.Tuesday ? "1" : "0";
            tripHeader.Wednesday = tripHeaderModel.Wednesday ? "1" : "0";
            tripHeader.Thursday = tripHeaderModel.Thursday ? "1" : "0";
            tripHeader.Saturday = tripHeaderModel.Saturday ? "1" : "0";
        }
    }
}
