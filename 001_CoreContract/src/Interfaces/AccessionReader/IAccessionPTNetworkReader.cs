/*
 * Declares a reader for public transport networks that adds a read filtered by service ids and a
 * grouping of service ids.
 */
using System.Collections.Generic;
using Core.Contract.Spitfire;

namespace Core.Contract.Interfaces.AccessionReader
{
    public interface IAccessionPTNetworkReader : IAccessionReader<SpitfirePTNetwork>
    {
        IList<SpitfirePTNetwork> Read(int id, List<int> serviceIds);

        List<List<int>> GroupServiceByNumOfTripTime(int ptNetworkId, int num);
    }
}
