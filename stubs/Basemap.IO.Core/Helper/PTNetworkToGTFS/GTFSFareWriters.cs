// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Contract.Model.Fare;
using Basemap.IO.Core.Helper.PTNetworkToGTFS.Contracts;
using GTFS;
using GTFS.Entities;
using GTFS.Entities.Enumerations;

namespace Basemap.IO.Core.Helper.PTNetworkToGTFS
{
    /// <summary>Fares v1: one fare class per priced origin-destination pair of a ticket (zones are the stops) and one per pass.</summary>
    public class GTFSFareV1Writer : IGTFSFareV1Writer
    {
        public void Write(PTNetwork ptNetwork, GTFSFeed feed)
        {
            var stops = feed.Stops.ToDictionary(s => s.Id);
            var routeIds = new HashSet<string>(feed.Routes.Select(r => r.Id));
            var count = 0;
            foreach (var routeHeader in ptNetwork.RouteHeaders)
            {
                var routeId = PtNetworkToGTFSConverter.Id(routeHeader.ServiceId);
                if (!routeIds.Contains(routeId))
                {
                    continue;
                }

                foreach (var ticket in routeHeader.UserTickets)
                {
                    foreach (var combination in ticket.DestinationCombinations.Where(c => c.Price.HasValue && c.OriginStop != null && c.DestinationStop != null))
                    {
                        var origin = PtNetworkToGTFSConverter.Id(combination.OriginStop.StopId);
                        var destination = PtNetworkToGTFSConverter.Id(combination.DestinationStop.StopId);
                        if (!stops.ContainsKey(origin) || !stops.ContainsKey(destination))
                        {
                            continue;
                        }

                        stops[origin].Zone = origin;
                        stops[destination].Zone = destination;
                        var fareId = "T" + ++count;
                        feed.FareAttributes.Add(new FareAttribute
                        {
                            FareId = fareId, Price = (decimal)combination.Price.Value, CurrencyType = ticket.CurrencyType,
                            PaymentMethod = PaymentMethodType.OnBoard, Transfers = 0
                        });
                        feed.FareRules.Add(new FareRule { FareId = fareId, RouteId = routeId, OriginId = origin, DestinationId = destination });
                    }
                }

                foreach (var pass in routeHeader.Passes)
                {
                    var fareId = "P" + ++count;
                    // Empty transfers: unlimited rides on the route for the pass's duration.
                    feed.FareAttributes.Add(new FareAttribute
                    {
                        FareId = fareId, Price = (decimal)pass.Price, CurrencyType = pass.CurrencyType,
                        PaymentMethod = PaymentMethodType.BeforeBoarding, TransferDuration = FareDuration.ToSeconds(pass.Duration)
                    });
                    feed.FareRules.Add(new FareRule { FareId = fareId, RouteId = routeId });
                }
            }
        }
    }

    /// <summary>
    /// Fares v2: each stop is an area and each route a network; a priced origin-destination pair of a ticket is a fare
    /// product with a leg rule between the two areas; a pass is a product for any leg of its route with free transfers
    /// within its duration.
    /// </summary>
    public class GTFSFareV2Writer : IGTFSFareV2Writer
    {
        public void Write(PTNetwork ptNetwork, GTFSFeed feed)
        {
            var stopIds = new HashSet<string>(feed.Stops.Select(s => s.Id));
            var routeIds = new HashSet<string>(feed.Routes.Select(r => r.Id));
            var areas = new HashSet<string>();
            var networks = new HashSet<string>();
            var count = 0;
            foreach (var routeHeader in ptNetwork.RouteHeaders.Where(r => r.UserTickets.Any() || r.Passes.Any()))
            {
                var routeId = PtNetworkToGTFSConverter.Id(routeHeader.ServiceId);
                if (!routeIds.Contains(routeId))
                {
                    continue;
                }

                var networkId = "N" + routeId;
                if (networks.Add(networkId))
                {
                    feed.Networks.Add(new Network { Id = networkId, Name = routeId });
                    feed.RouteNetworks.Add(new RouteNetwork { NetworkId = networkId, RouteId = routeId });
                }

                foreach (var ticket in routeHeader.UserTickets)
                {
                    foreach (var combination in ticket.DestinationCombinations.Where(c => c.Price.HasValue && c.OriginStop != null && c.DestinationStop != null))
                    {
                        var from = Area(feed, areas, stopIds, combination.OriginStop.StopId);
                        var to = Area(feed, areas, stopIds, combination.DestinationStop.StopId);
                        if (from == null || to == null)
                        {
                            continue;
                        }

                        var productId = AddProduct(feed, ++count, ticket.Name, (decimal)combination.Price.Value, ticket.CurrencyType);
                        feed.FareLegRules.Add(new FareLegRule { LegGroupId = "L" + count, NetworkId = networkId, FromAreaId = from, ToAreaId = to, FareProductId = productId });
                    }
                }

                foreach (var pass in routeHeader.Passes)
                {
                    var productId = AddProduct(feed, ++count, pass.Name, (decimal)pass.Price, pass.CurrencyType);
                    var legGroupId = "L" + count;
                    feed.FareLegRules.Add(new FareLegRule { LegGroupId = legGroupId, NetworkId = networkId, FareProductId = productId });
                    var seconds = FareDuration.ToSeconds(pass.Duration);
                    // Transfer type 0 with no product: later legs of the same group cost nothing within the duration.
                    feed.FareTransferRules.Add(new FareTransferRule
                    {
                        FromLegGroupId = legGroupId, ToLegGroupId = legGroupId, TransferCount = -1,
                        DurationLimit = seconds, DurationLimitType = seconds.HasValue ? 0 : (int?)null, FareTransferType = 0
                    });
                }
            }
        }

        private static string AddProduct(GTFSFeed feed, int number, string name, decimal amount, string currency)
        {
            var product = new FareProduct { Id = "P" + number, Name = name, Amount = amount, Currency = currency };
            feed.FareProducts.Add(product);
            return product.Id;
        }

        private static string Area(GTFSFeed feed, HashSet<string> areas, HashSet<string> stopIds, int stopId)
        {
            var id = PtNetworkToGTFSConverter.Id(stopId);
            if (!stopIds.Contains(id))
            {
                return null;
            }

            if (areas.Add("A" + id))
            {
                feed.Areas.Add(new Area { Id = "A" + id, Name = feed.Stops.First(s => s.Id == id).Name });
                feed.StopAreas.Add(new StopArea { AreaId = "A" + id, StopId = id });
            }

            return "A" + id;
        }
    }

    internal static class FareDuration
    {
        /// <summary>A pass duration (xsd:duration such as P7D or PT24H, or a TimeSpan text) in seconds; null when unreadable.</summary>
        public static int? ToSeconds(string duration)
        {
            if (string.IsNullOrWhiteSpace(duration))
            {
                return null;
            }

            try
            {
                return (int)XmlConvert.ToTimeSpan(duration.Trim()).TotalSeconds;
            }
            catch (FormatException)
            {
                return TimeSpan.TryParse(duration, out var span) ? (int)span.TotalSeconds : (int?)null;
            }
        }
    }
}
