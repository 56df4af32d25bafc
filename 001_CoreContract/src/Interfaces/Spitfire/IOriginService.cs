/*
 * Declares operations on the origins inside an origin header: bulk insert, lookup by origin and
 * header id, a match-id check per header, listing suspended items, search by example, and add,
 * update, delete and suspend. A progress message and cancellation are optional for the bulk insert
 * only.
 */
using System.Collections.Generic;
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IOriginService
    {
        void InsertRange(InsertOriginsRangeArgs insertOriginsRangeArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        OriginContract GetOrigin(int originId, int originHeaderId);

        bool DoesOriginHaveMatchId(int originHeaderId);

        void Update(OriginContract originContract);

        IEnumerable<OriginContract> GetSuspendedItems(int headerId);

        IEnumerable<OriginContract> Search(int headerId, OriginContract searchParams);

        void AddOrUpdate(int headerId, OriginContract originContract);

        void Delete(int headerId, OriginContract originContract);

        void UpdateSuspend(OriginContract originContract);
    }
}
