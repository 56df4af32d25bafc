/*
 * Declares GTFS import from adding arguments and a feed path, returning a public transport
 * network. It also declares export driven by export arguments. Both can be cancelled.
 */
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IGTFSService
    {
        Core.Contract.Spitfire.SpitfirePTNetwork Import(PTNetworkAddingArgs ptNetworkAddingArgs, string gtfsPath, CancellationToken cancellationToken = default(CancellationToken));

        void Export(GTFSExportArgs gtfsExportArgs, CancellationToken cancellationToken = default(CancellationToken));
    }
}
