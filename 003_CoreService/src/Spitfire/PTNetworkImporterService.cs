/*
 * Imports public transport networks from an accession file, one selected header at a time. Each
 * header's stops are inserted first to get a network id, and its services are then read in groups,
 * reprojected and appended under that id. Import is an iterator, so the reader is opened and work
 * runs only as the caller enumerates, yielding one key per appended group.
 */
using System.Collections.Generic;
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Contract.Controls.Notification;
using Core.Contract.Extensions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Service;
using GARLELIO.Services.Data.AccessionReader;
using Core.Common;
using System.Threading;

namespace Core.Service.Spitfire
{
    public class PTNetworkImporterService: BaseService, IPTNetworkAccessionImporterService
    {
        /// <summary>
        /// Resolved once in the constructor and shared by every Import call for both inserting and
        /// appending.
        /// </summary>
        private IPTNetworkService _iptNetworkkService;
        public PTNetworkImporterService()
        {
            _iptNetworkkService = AutofacDependencyInjector.ResolveService<IPTNetworkService>();
        }
        public IEnumerable<int> Import(AccessionImportArgs accessionImportArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            AccessionPTNetworkReader accessionLinkReader = new AccessionPTNetworkReader(accessionImportArgs.SelectedFilePath, accessionImportArgs.Password);
            
            foreach (var itm in accessionImportArgs.Headers)
            {
                cancellationToken.ThrowIfCancellationRequested();

                SpitfirePTNetwork first = accessionLinkReader.GetPTNetworkStops(itm.Id, cancellationToken);
                // Headers whose stops come back null are skipped entirely, with no insert and
                // nothing yielded.
                if (first != null)
                {
                    // With duplicate ids the name comes from the earliest header with that id;
                    // First cannot throw here because itm itself matches.
                    first.Name = accessionImportArgs.Headers.First(p => p.Id == itm.Id).Name;
                    int savedPTNetworkId = _iptNetworkkService.Insert(first, accessionImportArgs.InternalProjection, accessionImportArgs.ExternalProjection, cancellationToken, busyMessage);
                    var groupped_services = accessionLinkReader.GroupServiceByNumOfTripTime(itm.Id, 50000);
                    foreach (var service_id_group in groupped_services)
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        // Only the first network read for a group is used; an empty result for a
                        // group yields nothing.
                        first = accessionLinkReader.Read(itm.Id, service_id_group).FirstOrDefault();
                        if (first != null)
                        {
                            first.PTNetworkId = savedPTNetworkId;
                            // Projected points are copied back by index, so the projected list
                            // must keep the stops' order and be no longer than Stops.
                            var ptns_stops_project = first.Stops.Project(new Contract.Params.ProjectionArgs(accessionImportArgs.InternalProjection, accessionImportArgs.ExternalProjection)).ToList();
                            for (int i = 0; i < ptns_stops_project.Count; i++)
                            {
                                cancellationToken.ThrowIfCancellationRequested();

                                first.Stops[i].XCoord = ptns_stops_project[i].XCoord;
                                first.Stops[i].YCoord = ptns_stops_project[i].YCoord;
                            }

                            yield return _iptNetworkkService.Append(first, false, false, cancellationToken, busyMessage, false, false).Key;
                        }
                    }
                }
            }
        }

    }
}
