/*
 * Declares operations on the destinations inside a destination header: lookups, bulk insert,
 * update, add-or-update, delete, search and suspension handling. Most methods identify a
 * destination by its header id together with the destination or its id.
 */
using System.Collections.Generic;
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using GARLELIO.Services.Data.Entities;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IDestinationService
    {
        /// <summary>
        /// Returns the data entity, while GetDestination returns the contract for the same pair of
        /// ids.
        /// </summary>
        Destination GetByDestinationId(int destinationId, int destinationHeaderId);

        Core.Contract.Spitfire.DestinationContract GetDestination(int destinationId, int destinationHeaderId);

        bool DoesDestinationHaveMatchId(int destinationHeaderId);

        IList<DestinationContract> GetSuspendedDestinations(int headerId);

        /// <summary>
        /// The bulk insert takes its data in one arguments object, and progress and cancellation
        /// are optional.
        /// </summary>
        void InsertRange(InsertRangeArgs insertOriginsRangeArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        void Update(DestinationContract destinationContract);

        void AddOrUpdate(int headerId, DestinationContract destinationContract);

        void Delete(int headerId, DestinationContract destinationContract);

        List<DestinationContract> Search(int headerId, DestinationContract searchParams);

        void UpdateSuspend(DestinationContract destinationContract);
    }
}
