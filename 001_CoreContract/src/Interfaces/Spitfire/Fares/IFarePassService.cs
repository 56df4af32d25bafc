/*
 * Declares pass operations for one network, identified by ptNetworkId: read the passes of a route
 * header, add or update a single pass model and get a model back, delete a pass with a bool
 * result, and bulk-insert FarePass records.
 */
using Basemap.IO.Contract.Model.Fare;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire.Fares;

using System.Collections.Generic;
using System.Threading;

namespace Core.Contract.Interfaces.Spitfire.Fares
{
    public interface IFarePassService
    {
        IList<FarePassModel> GetPasses(int ptNetworkId, int routeHeaderId);

        FarePassModel AddOrUpdatePass(FarePassModel farePassModel);

        bool DeletePass(int farePassId, int ptNetworkId);

        /// <summary>
        /// busyMessage and cancellationToken are optional; when omitted they are null and a token
        /// that never cancels.
        /// </summary>
        void InsertPasses(int ptNetworkId, IList<FarePass> farePasses, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);
    }
}
