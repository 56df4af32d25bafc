/*
 * Manages demand-responsive services per network: creating them under the next free ServiceId,
 * updating them in place, searching, bulk-setting the suspend flag and deleting them. Deletion
 * goes through the route service first, so a service's routes and their speeds are removed before
 * the service row. Each operation opens its own context for the active project.
 */
using AutoMapper;
using Core.Common;
using Core.Contract.Data;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using NPOI.OpenXmlFormats.Dml;
using System;
using System.Collections.Generic;
using System.Linq;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire
{
    public class DRTServiceService : BaseService, IDRTServiceService
    {
        private IDRTRouteService _drtRouteService;

        /// <summary>
        /// The route service is resolved from the container once, at construction, and is used only
        /// for the cascading delete.
        /// </summary>
        public DRTServiceService()
        {
            _drtRouteService = AutofacDependencyInjector.ResolveService<IDRTRouteService>();
        }

        private int GetValidServiceId(int ptNetworkId)
        {
            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Next id is the network's highest ServiceId plus one; an empty network gives 1.
                // Concurrent adds can collide.
                return (context.DRTServices.Where(x => x.PTNetworkId == ptNetworkId).Max(x => (int?)x.ServiceId) ?? 0) + 1;
            }
        }

        /// <summary>
        /// Copies the contract's values onto the tracked entity found by network and service id, so
        /// only that row is written; First throws if it does not exist.
        /// </summary>
        private void Update(DRTServiceContract serviceContract)
        {
            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                DRTService existingService = context.DRTServices.Where(x => x.PTNetworkId == serviceContract.PTNetworkId)
                    .First(x => x.ServiceId == serviceContract.ServiceId);
                Mapper.Map(serviceContract, existingService);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// A positive ServiceId means the service exists and is updated in place, keeping its id.
        /// Otherwise the contract is mapped to a new entity, given the highest id plus one (ids 1
        /// and 4 give 5), and inserted. The saved entity is mapped back, so the returned contract
        /// carries the new id.
        /// </summary>
        public DRTServiceContract AddOrUpdate(DRTServiceContract serviceContract)
        {
            if (serviceContract.ServiceId > 0)
            {
                Update(serviceContract);
                return serviceContract;
            }

            DRTService service = new DRTService();
            Mapper.Map<DRTServiceContract, DRTService>(serviceContract, service);
            service.ServiceId = GetValidServiceId(service.PTNetworkId);
            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                context.DRTServices.Add(service);
                context.SaveChanges();
                Mapper.Map(service, serviceContract);
                return serviceContract;
            }
        }

        /// <summary>
        /// Routes are removed before the service row, which is then looked up by network and id
        /// with SingleOrDefault.
        /// </summary>
        public void Delete(DRTServiceContract serviceContract)
        {
            _drtRouteService.DeleteRoutesOfService(serviceContract.PTNetworkId, serviceContract.ServiceId);

            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                DRTService service = context.DRTServices.SingleOrDefault(x =>
                    x.PTNetworkId == serviceContract.PTNetworkId && x.ServiceId == serviceContract.ServiceId);
                context.DRTServices.Remove(service);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Filters combine with AND: the network always applies, while substring matches on Number
        /// and OperatorId apply only when those fields are non-empty. A contract with both fields
        /// empty therefore returns every service of the network.
        /// </summary>
        public List<DRTServiceContract> Search(DRTServiceContract serviceContract)
        {
            using (ITRACCDbContext dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var dbData = dbContext.DRTServices.Where(x => x.PTNetworkId == serviceContract.PTNetworkId);

                if (!string.IsNullOrEmpty(serviceContract.Number))
                {
                    dbData = dbData.Where(x => x.Number.Contains(serviceContract.Number));
                }

                if (!string.IsNullOrEmpty(serviceContract.OperatorId))
                {
                    dbData = dbData.Where(x => x.OperatorId.Contains(serviceContract.OperatorId));
                }

                var data = Mapper.Map<IList<DRTService>, IList<DRTServiceContract>>(dbData.ToList());

                return new List<DRTServiceContract>(data);
            }
        }

        /// <summary>
        /// With serviceIds null or empty, every service of the network is changed; otherwise only
        /// the listed ids are. Enumerating the query loads tracked entities, so one SaveChanges
        /// writes all the new flags.
        /// </summary>
        public void UpdateSuspendAll(int ptNetworkId, bool suspended, IEnumerable<int> serviceIds = null)
        {
            using (var ctx = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var services = ctx.DRTServices
                    .Where(x => x.PTNetworkId == ptNetworkId);

                if (serviceIds != null && serviceIds.Any())
                {
                    services = services.Where(s => serviceIds.Contains(s.ServiceId));
                }
                foreach (var service in services)
                {
                    service.Suspend = suspended;
                }

                ctx.SaveChanges();
            }
        }

    }
}
