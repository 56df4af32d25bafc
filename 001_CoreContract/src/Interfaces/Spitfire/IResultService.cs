/*
 * Declares writing and reading individual results tied to a result header. One bulk insert takes
 * contract results with origin points, and the other takes stored entity rows by header id. The
 * read members return demographic rows, the header's destinations and an origin search.
 */
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;

using PointMap.Geometry;

using Spitfire.Contract;

using System.Collections.Generic;
using System.Threading;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IResultService
    {
        /// <summary>
        /// Result here is the Spitfire.Contract type, whereas InsertRange takes
        /// GARLELIO.Services.Data.Entities.Result, so the two inserts are not interchangeable.
        /// </summary>
        void InsertResultsAddMissing(IReadOnlyList<Result> results, IEnumerable<BasemapPoint> origins,
            ResultHeaderContract resultHeader, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// notifyProcess defaults to true, busyMessage to null and the token to one that never
        /// cancels.
        /// </summary>
        void InsertRange(IEnumerable<GARLELIO.Services.Data.Entities.Result> results, int resultHeaderId, bool notifyProcess = true,
            IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);

        IList<DemographicResultContractDto> GetDemographicResultsByResultHeaderId(int resultHeaderId, int ignoreValue,
            bool isDistanceResult);

        IEnumerable<DestinationContract> GetResultHeaderDestinations(int resultHeaderId, int destinationHeaderId);

        /// <summary>
        /// The search criteria arrive as an OriginContract instance rather than as separate
        /// parameters.
        /// </summary>
        IEnumerable<OriginContract> SearchInOrigins(int resultHeaderId, OriginContract searchParams);
    }
}
