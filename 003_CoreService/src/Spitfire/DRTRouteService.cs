/*
 * Stores demand-responsive route records per network and service, with per-road-type speeds kept
 * in a child table. Saving a route always writes a new row. AddOrUpdate first deletes any saved
 * route (its speeds, then the row) and takes the next free RouteId. It then bulk-copies the route
 * row, sets that id back on the contract, and rebuilds the road speeds through an entity context.
 * CopyRoute follows the same insert path on a mapped copy, while reads map entities to contracts.
 * Each step opens its own short-lived context for the active project.
 */
using AutoMapper;
using Basemap.IO.Contract.CIF.Lite;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Extensions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using GARLELIO.Services.Data.Entities;
using DRTRoute = GARLELIO.Services.Data.Entities.DRTRoute;
using GARLELIO.Services.Data.Entities.Metadata;

namespace Core.Service.Spitfire
{
    public class DRTRouteService : BaseService, IDRTRouteService
    {
        /// <summary>
        /// A RouteId of zero or less marks a route that was never saved, so nothing is deleted;
        /// otherwise the full Delete runs, which throws if no row matches network, service and id.
        /// </summary>
        private void DeleteRouteIfExist(DRTRouteContract drtRouteContract)
        {
            if (drtRouteContract.RouteId > 0)
                Delete(drtRouteContract);
        }

        /// <summary>
        /// One raw SQL statement removes every speed row of one route; ExecuteSqlCommand passes the
        /// {0} and {1} values as command parameters rather than formatting them into the text.
        /// </summary>
        private void DeleteRouteSpeeds(int ptNetworkId, int drtRouteId)
        {
            string deleteDRTRoadSpeedsQuery =
                "Delete from DRTRouteRoadSpeed where PTNetworkId = {0} and DRTRouteId = {1}";
            using (ITRACCDbContext ctx = DbContextFactory.CreateContextBasedonActiveProject())
            {
                ctx.Database.ExecuteSqlCommand(deleteDRTRoadSpeedsQuery, ptNetworkId, drtRouteId);
            }
        }

        /// <summary>
        /// Returns the entity tracked by the caller's context, so later changes to its speed
        /// collection are saved by that context; First throws when the network has no route with
        /// that id.
        /// </summary>
        private DRTRoute GetDRTRoute(ITRACCDbContext ctx, int ptNetworkId, int newDRTRouteId)
        {
            return ctx.DRTRoutes.Where(x => x.PTNetworkId == ptNetworkId).First(x => x.RouteId == newDRTRouteId);
        }

        /// <summary>
        /// Next id is the network's highest RouteId plus one; a network with no routes gives 1.
        /// Two callers running at once can get the same id.
        /// </summary>
        private int GetNewDRTRouteId(int ptNetworkId)
        {
            using (var contextBasedonActiveProject = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return (contextBasedonActiveProject.DRTRoutes.AsNoTracking().Where(x => x.PTNetworkId == ptNetworkId).Max(x => (int?)x.RouteId) ?? 0) + 1;
            }
        }
        /// <summary>
        /// Writes one route row through the bulk-copy path: a DataTable shaped like dbo.DRTRoute
        /// gets a single row built from the contract under the given id, and is then copied in one
        /// go. TreatAllPickupAreaStatus is stored as its ToString text, and both geometries are
        /// converted to database geometry values.
        /// </summary>
        private void SaveToDatabase(DRTRouteContract drtRouteContract, int newDRTRouteId)
        {
            var dt = BulkCopyService.CreateTable("dbo.DRTRoute");
            drtRouteContract.TimeOfOperationFrom = drtRouteContract.TimeOfOperationFrom;
            drtRouteContract.TimeOfOperationTo = drtRouteContract.TimeOfOperationTo;

            dt.Rows.Add(
                TablesReference.AsDataRow(new DRTRoute()
                {
                    PTNetworkId = drtRouteContract.PTNetworkId,
                    RouteId = newDRTRouteId,
                    ServiceId = drtRouteContract.ServiceId,
                    TreatAllPickupAreaStatus = drtRouteContract.TreatAllPickupAreaStatus.ToString(),
                    StopId = drtRouteContract.StopId,
                    VehicleType = drtRouteContract.VehicleType,
                    VehicleCapacity = drtRouteContract.VehicleCapacity,
                    NumberOfPickUps = drtRouteContract.NumberOfPickUps,
                    MaximumSpeed = drtRouteContract.MaximumSpeed,
                    WaitTime = drtRouteContract.WaitTime,
                    TimeOfOperationTo = drtRouteContract.TimeOfOperationTo,
                    TimeOfOperationFrom = drtRouteContract.TimeOfOperationFrom,
                    Monday = drtRouteContract.Monday,
                    Tuesday = drtRouteContract.Tuesday,
                    Wednesday = drtRouteContract.Wednesday,
                    Thursday = drtRouteContract.Thursday,
                    Friday = drtRouteContract.Friday,
                    Saturday = drtRouteContract.Saturday,
                    Sunday = drtRouteContract.Sunday,
                    ProportionateSpeed = drtRouteContract.ProportionateSpeed,
                    PickupAreaLocation = drtRouteContract.PickupAreaGeometry.ToDbGeometry(),
                    DropOffPointLocation = drtRouteContract.DropOffPointGeometry.ToDbGeometry(),
                }, dt));

            BulkCopyService.CopyData(dt);
        }

        /// <summary>
        /// Rebuilds the speed rows of a saved route by reloading it, clearing its speed collection
        /// and adding one row per contract speed. DRTRouteSpeedId is numbered from 1 in input
        /// order, so three speeds get 1, 2 and 3. Road-type codes are resolved through a code-to-id
        /// map of all road types, and an unknown code throws KeyNotFoundException.
        /// </summary>
        private void UpdateRoadSpeeds(DRTRouteContract drtRouteContract, int newDRTRouteId)
        {
            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                DRTRoute drtRoute = GetDRTRoute(context, drtRouteContract.PTNetworkId, newDRTRouteId);
                drtRoute.DRTRouteRoadSpeeds.Clear();
                var dictSpeeds = context.RoadTypes.AsNoTracking()
                    .ToDictionary(roadType => roadType.Code, roadType => roadType.Id);


                int cnt = 1;
                foreach (RoadSpeed drtRoadSpeedContract in drtRouteContract.RoadSpeeds)
                {
                    drtRoute.DRTRouteRoadSpeeds.Add(new DRTRouteRoadSpeed()
                    {
                        PTNetworkId = drtRouteContract.PTNetworkId,
                        DRTRouteId = drtRouteContract.RouteId,
                        DRTRouteSpeedId = cnt++,
                        RoadTypeId = dictSpeeds[drtRoadSpeedContract.Code],
                        RoadTypeCode = drtRoadSpeedContract.Code,
                        CarSpeed = Convert.ToDouble(drtRoadSpeedContract.Speed),
                        ReverseCarSpeed = Convert.ToDouble(drtRoadSpeedContract.ReverseSpeed)
                    });
                }

                // A single SaveChanges commits the cleared and the added speed rows together.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// An update is a delete followed by an insert, so the route's id can change. For routes 1,
        /// 2 and 3, updating route 2 deletes it and takes 3 + 1 = 4, while updating route 3 deletes
        /// it and gets 3 again. A contract with RouteId 0 simply gets the highest id plus one.
        /// </summary>
        public DRTRouteContract AddOrUpdate(DRTRouteAddOrUpdateArgs addOrUpdateArgs)
        {
            DeleteRouteIfExist(addOrUpdateArgs.DRTRouteContract);
            var newDRTRouteId = GetNewDRTRouteId(addOrUpdateArgs.DRTRouteContract.PTNetworkId);
            SaveToDatabase(addOrUpdateArgs.DRTRouteContract, newDRTRouteId);
            // Must come before UpdateRoadSpeeds, which reads the route id for its speed rows from
            // the contract.
            addOrUpdateArgs.DRTRouteContract.RouteId = newDRTRouteId;
            UpdateRoadSpeeds(addOrUpdateArgs.DRTRouteContract, newDRTRouteId);
            return addOrUpdateArgs.DRTRouteContract;
        }

        /// <summary>
        /// Maps the source into a new contract and saves it under the next free id, leaving the
        /// source route in place. The copy's speed rows are built from the mapped contract's
        /// RoadSpeeds.
        /// </summary>
        public DRTRouteContract CopyRoute(DRTRouteContract drtRouteContract)
        {
            DRTRouteContract newDRTRouteContract = new DRTRouteContract();
            Mapper.Map<DRTRouteContract, DRTRouteContract>(drtRouteContract, newDRTRouteContract);

            var newDRTRouteId = GetNewDRTRouteId(newDRTRouteContract.PTNetworkId);
            SaveToDatabase(newDRTRouteContract, newDRTRouteId);
            newDRTRouteContract.RouteId = newDRTRouteId;
            UpdateRoadSpeeds(newDRTRouteContract, newDRTRouteId);
            return newDRTRouteContract;
        }

        /// <summary>
        /// Speed rows go first in their own statement. The route row is then found by network,
        /// service and id and removed; if it is missing, First throws after the speeds are already
        /// gone.
        /// </summary>
        public void Delete(DRTRouteContract selectedRoute)
        {
            DeleteRouteSpeeds(selectedRoute.PTNetworkId, selectedRoute.RouteId);

            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                DRTRoute route = context.DRTRoutes.Where(drtRoute => drtRoute.PTNetworkId == selectedRoute.PTNetworkId).Where(drtRoute => drtRoute.ServiceId == selectedRoute.ServiceId).First(drtRoute => drtRoute.RouteId == selectedRoute.RouteId);
                context.DRTRoutes.Remove(route);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Removes every route of one service with one SaveChanges, then deletes each removed
        /// route's speed rows with a separate statement per route; a service with no routes changes
        /// nothing.
        /// </summary>
        public void DeleteRoutesOfService(int ptNetworkId, int serviceId)
        {
            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var drtRoutesToDelete = context.DRTRoutes.Where(x => x.PTNetworkId == ptNetworkId).Where(x => x.ServiceId == serviceId).ToList();
                context.DRTRoutes.RemoveRange(drtRoutesToDelete);
                context.SaveChanges();

                foreach (var route in drtRoutesToDelete)
                {
                    DeleteRouteSpeeds(route.PTNetworkId, route.RouteId);
                }
            }
        }
            
        /// <summary>
        /// Untracked read; returns an empty list when the service has no routes.
        /// </summary>
        public IEnumerable<DRTRouteContract> GetAllContracts(int ptNetworkId, int serviceId)
        {
            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {

                List<DRTRoute> routes = context.DRTRoutes.AsNoTracking().Where(x => x.PTNetworkId == ptNetworkId).Where(x => x.ServiceId == serviceId).ToList();
                List<DRTRouteContract> drtRouteContracts = new List<DRTRouteContract>();
                Mapper.Map<List<DRTRoute>, List<DRTRouteContract>>(routes, drtRouteContracts);
                return drtRouteContracts;
            }
        }

        /// <summary>
        /// Loads the route matching network, service and id (First throws if none) and turns each
        /// stored speed into a RoadSpeed carrying its road type's name and code.
        /// </summary>
        public IEnumerable<RoadSpeed> GetRoadSpeeds(DRTRouteContract drtRouteContract)
        {
            List<RoadSpeed> roadSpeeds = new List<RoadSpeed>();
            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var roadSpeedsDbContracts = context.DRTRoutes.Where(x => x.PTNetworkId == drtRouteContract.PTNetworkId)
                    .Where(x => x.ServiceId == drtRouteContract.ServiceId).Where(z => z.RouteId == drtRouteContract.RouteId).First()
                    .DRTRouteRoadSpeeds.ToList(); 
                roadSpeeds.AddRange((from drtRouteRoadSpeed in roadSpeedsDbContracts
                    select new RoadSpeed()
                    {
                        // Round-trips through invariant text and back with the invariant culture, so
                        // the value is preserved whatever the current culture.
                        Speed = Convert.ToDouble(drtRouteRoadSpeed.CarSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture),
                        ReverseSpeed = Convert.ToDouble(
                            drtRouteRoadSpeed.ReverseCarSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture),
                        RoadName = drtRouteRoadSpeed.RoadType.Name,
                        Code = drtRouteRoadSpeed.RoadType.Code
                    }).ToList());
               // A speed whose forward and reverse values are equal is flagged BothDirection, e.g.
               // 48 and 48; 48 and 30 stays unflagged.
               roadSpeeds.Where(x => x.Speed == x.ReverseSpeed).ToList().ForEach(z=> z.BothDirection = true );


            }

            return roadSpeeds;
        }
    }
}
