using System;
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Contract.Data;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Data
{
    /// <summary>
    /// Rows of a small PT network put into a project database through its context: stop i (from 1) has the i-th code and lies
    /// at ((i - 1) km, 0), route r stops have ids r*10+1.., trip t times have ids t*10+1..; days are seven "1"/"0" flags, Monday first.
    /// </summary>
    internal sealed class NetworkRows
    {
        private readonly ITRACCDbContext _context;

        public NetworkRows(ITRACCDbContext context, string name = "Network")
        {
            _context = context;
            var network = new Entities.PTNetwork { Name = name, CreatedOn = DateTime.Now };
            context.PTNetworks.Add(network);
            context.SaveChanges();
            Id = network.PTNetworkId;
            foreach (var (direction, i) in new[] { "O", "I", "C" }.Select((d, i) => (d, i)))
                context.RouteDirections.Add(new Entities.RouteDirection { PTNetworkId = Id, RouteDirectionId = i + 1, Name = direction });
        }

        public int Id { get; }

        public NetworkRows Stops(params string[] codes)
        {
            for (var i = 0; i < codes.Length; i++)
                _context.Stops.Add(new Entities.Stop { PTNetworkId = Id, StopId = i + 1, Code = codes[i], Name = codes[i] + " Road", XCoord = 1000 * i, YCoord = 0 });
            return this;
        }

        public NetworkRows Service(int id, string number, string operatorId = "OP1", VehicleType vehicleType = VehicleType.Bus)
        {
            _context.Services.Add(new Entities.Service { PTNetworkId = Id, ServiceId = id, Number = number, OperatorId = operatorId, Description = "Service " + number, VehicleType = (int)vehicleType, ImportedDate = DateTime.Now });
            return this;
        }

        /// <summary>A route of the service; direction 1 outbound, 2 inbound, 3 circular.</summary>
        public NetworkRows Route(int id, int serviceId, string code, int direction, params int[] stopIds)
        {
            _context.RouteHeaders.Add(new Entities.RouteHeader { PTNetworkId = Id, RouteHeaderId = id, ServiceId = serviceId, RouteDirectionId = direction, Code = code, NumberOfStops = stopIds.Length });
            for (var i = 0; i < stopIds.Length; i++)
                _context.RouteStops.Add(new Entities.RouteStop { PTNetworkId = Id, RouteStopId = id * 10 + i + 1, RouteHeaderId = id, StopId = stopIds[i], StopSequence = i + 1 });
            return this;
        }

        /// <summary>A trip of the route calling at (stop, hhmm) with the same arrival and departure.</summary>
        public NetworkRows Trip(int id, int routeId, string days, params (int Stop, short Time)[] calls)
        {
            _context.TripHeaders.Add(new Entities.TripHeader
            {
                PTNetworkId = Id, TripHeaderId = id, RouteHeaderId = routeId, Code = "T" + id, StartDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 12, 31),
                Monday = days.Substring(0, 1), Tuesday = days.Substring(1, 1), Wednesday = days.Substring(2, 1), Thursday = days.Substring(3, 1),
                Friday = days.Substring(4, 1), Saturday = days.Substring(5, 1), Sunday = days.Substring(6, 1)
            });
            for (var i = 0; i < calls.Length; i++)
                _context.TripTimes.Add(new Entities.TripTime { PTNetworkId = Id, TripTimeId = id * 10 + i + 1, TripHeaderId = id, StopId = calls[i].Stop, ArrivalTime = calls[i].Time, DepartureTime = calls[i].Time });
            return this;
        }

        public int Save()
        {
            _context.SaveChanges();
            return Id;
        }
    }
}
