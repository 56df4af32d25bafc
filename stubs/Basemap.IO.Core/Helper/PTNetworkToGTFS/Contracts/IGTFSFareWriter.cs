// Replacement for the Basemap.IO library, written for this project from its callers.
using Basemap.IO.Contract.CIF.Lite;
using GTFS;

namespace Basemap.IO.Core.Helper.PTNetworkToGTFS.Contracts
{
    /// <summary>Adds the user tickets and passes of a network to a feed as GTFS fares v1 (fare_attributes, fare_rules).</summary>
    public interface IGTFSFareV1Writer
    {
        /// <summary>The feed already holds the network's stops (stop_id = StopId) and routes (route_id = ServiceId).</summary>
        void Write(PTNetwork ptNetwork, GTFSFeed feed);
    }

    /// <summary>Adds the user tickets and passes of a network to a feed as GTFS fares v2 (areas, networks, fare products, leg and transfer rules).</summary>
    public interface IGTFSFareV2Writer
    {
        /// <summary>The feed already holds the network's stops (stop_id = StopId) and routes (route_id = ServiceId).</summary>
        void Write(PTNetwork ptNetwork, GTFSFeed feed);
    }
}
