/*
 * Declares user ticket operations in the same shape as the pass contract: list by network and
 * route header, add or update returning a model, delete with a bool result, and bulk insert.
 */
using Basemap.IO.Contract.Model.Fare;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire.Fares;

using System.Collections.Generic;
using System.Threading;

namespace Core.Contract.Interfaces.Spitfire.Fares
{
    public interface IFareUserTicketService
    {
        IList<UserTicketModel> GetUserTickets(int ptNetworkId, int routeHeaderId);

        UserTicketModel AddOrUpdateUserTicket(UserTicketModel userTicketModel);

        bool DeleteUserTicket(int userTicketId, int ptNetworkId);

        /// <summary>
        /// FareTicket records go in here, while the other members use UserTicketModel, so callers
        /// map between the two types.
        /// </summary>
        void InsertUserTickets(int ptNetworkId, IList<FareTicket> userTickets, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);
    }
}
