/*
 * Declares loading NeTEx fare data into the database for a network, matching the fares to
 * services, looking up stop ids by code, and removing existing data by path.
 */
using System.Collections.Generic;
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using NetexFares.Core.Model;
using NetexFares.XmlModel.Model.Netex;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface INetexFaresIntoDBService
    {
        /// <summary>
        /// Returns a list of strings, and both the busy message and the token must be passed.
        /// </summary>
        IList<string> SaveNetexOnDB(SpitfirePTNetwork spitfirePTNetwork, bool replaceExistingData, IBusyMessage busyMessage, CancellationToken cancellationToken);

        (List<int> matchedServices, List<string> unmatchedIds) MatchFaresDataToServices(FaresModel fares, int ptNetworkId);

        IDictionary<string, int> FindStopIds(List<ScheduledStopPoint> stops, int ptNetworkId);

        void RemoveExistingData(string path);
    }
}
