/*
 * Declares DRT service management: adding or updating services, deleting them, searching by an
 * example contract, and setting the suspended flag across a network, optionally for given service
 * ids.
 */
using System.Collections.Generic;
using Core.Contract.Spitfire;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IDRTServiceService
    {
        void Delete(DRTServiceContract serviceContract);

        DRTServiceContract AddOrUpdate(DRTServiceContract serviceContract);

        List<DRTServiceContract> Search(DRTServiceContract serviceSearchParams);

        void UpdateSuspendAll(int ptNetworkId, bool suspended, IEnumerable<int> serviceIds = null);
    }
}
