/*
 * Declares fare table operations for a network. GetFaresData returns header models for one user
 * ticket over a caller-supplied stop list, UpdateFaresValues takes such models back, and
 * InsertFareCombinations bulk-loads DestinationCombination records.
 */
using Basemap.IO.Contract.Model.Fare;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire.Fares;

using System.Collections.Generic;
using System.Threading;

namespace Core.Contract.Interfaces.Spitfire.Fares
{
    public interface IFareService
    {
        IList<FareHeaderModel> GetFaresData(int ptNetworkId, int fareUserTicketId, IList<FareStopModel> stops);

        void UpdateFaresValues(IList<FareHeaderModel> faresHeaderModels, int ptNetworkId);

        /// <summary>
        /// When the optional arguments are left out, busyMessage is null and the token never
        /// cancels.
        /// </summary>
        void InsertFareCombinations(int ptNetworkId, IList<DestinationCombination> fareCombinations, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);
    }
}
