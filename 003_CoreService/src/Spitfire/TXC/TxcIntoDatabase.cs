using System.Collections.Generic;
using System.Threading;
using Basemap.IO.Contract.CIF.Lite;
using Core.Contract.Controls.Notification;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using GARLELIO.Services.Data.Contract.Entities;

namespace Core.Service.Spitfire.TXC
{
    /// <summary>
    /// Stores networks read from TransXChange files into one PT network of the active project.
    /// StartSaveIntoDb names the target network (creating a blank one for an id below 1) and marks
    /// it Importing; Append gathers the read networks; FinishSaveIntoDb writes what was gathered
    /// through PTNetworkService.Append and marks the network Active. Nothing is written before
    /// FinishSaveIntoDb.
    /// </summary>
    public class TxcIntoDatabase : HeaderedBaseService, ITxcIntoDatabase
    {
        private readonly IPTNetworkService _ptNetworkService;
        private SpitfirePTNetwork _pending = new SpitfirePTNetwork();
        private int _networkId;
        private bool _checkForDuplicateServices;
        private bool _ignoreRowChangeOnError;

        public TxcIntoDatabase(IPTNetworkService ptNetworkService)
        {
            _ptNetworkService = ptNetworkService;
        }

        public void InitializeData(PTNetwork ptNetwork)
        {
            _pending = new SpitfirePTNetwork { Name = ptNetwork?.Name, Description = ptNetwork?.Description };
        }

        /// <summary>
        /// Removes from the given network, in place, the services the target network already
        /// holds (same number, operator and direction) and returns them as text.
        /// </summary>
        public List<string> RemoveExistingJourneys(PTNetwork network)
        {
            var view = AsSpitfireNetwork(network);
            view.PTNetworkId = _networkId;
            return ((PTNetworkService)_ptNetworkService).RemoveExisitngJourneys(view, null, CancellationToken.None);
        }

        public int StartSaveIntoDb(int networkId, string name, string description, bool checkForDuplicateServices, CancellationToken cancellationToken, bool ignoreRowChangeOnError = false)
        {
            cancellationToken.ThrowIfCancellationRequested();
            _networkId = networkId > 0 ? networkId : _ptNetworkService.InsertBlank(new SpitfirePTNetwork { Name = name, Description = description });
            _checkForDuplicateServices = checkForDuplicateServices;
            _ignoreRowChangeOnError = ignoreRowChangeOnError;
            SetStatus(RowStatus.Importing, _networkId);
            return _networkId;
        }

        public void Append(PTNetwork network)
        {
            _pending.Services.AddRange(network.Services);
            _pending.Stops.AddRange(network.Stops);
            _pending.RouteDirections.AddRange(network.RouteDirections);
            _pending.RouteHeaders.AddRange(network.RouteHeaders);
            _pending.RouteStops.AddRange(network.RouteStops);
            _pending.TripHeaders.AddRange(network.TripHeaders);
            _pending.TripTimes.AddRange(network.TripTimes);
            _pending.Routes.AddRange(network.Routes);
            _pending.UserTickets.AddRange(network.UserTickets);
            _pending.Passes.AddRange(network.Passes);
            _pending.Logs.AddRange(network.Logs);
        }

        /// <summary>
        /// On failure the network stays marked Importing and the exception goes to the caller.
        /// </summary>
        public void FinishSaveIntoDb(IBusyMessage busyMessage, CancellationToken cancellationToken, bool ignoreRowChangeOnError = false)
        {
            _pending.PTNetworkId = _networkId;
            _ptNetworkService.Append(_pending, true, _checkForDuplicateServices, cancellationToken, busyMessage, ignoreRowChangeOnError || _ignoreRowChangeOnError);
            SetStatus(RowStatus.Active, _networkId);
            _pending = new SpitfirePTNetwork();
        }

        public void SetStatus(RowStatus status, int headerId, Contract.Data.ITRACCDbContext dbContext = null)
        {
            SetRecordHeaderFlag<GARLELIO.Services.Data.Entities.PTNetwork>(status, headerId, dbContext);
        }

        /// <summary>
        /// A SpitfirePTNetwork sharing the given network's lists, so removals show in both.
        /// </summary>
        private static SpitfirePTNetwork AsSpitfireNetwork(PTNetwork network) => new SpitfirePTNetwork
        {
            Name = network.Name, Description = network.Description, Services = network.Services, Stops = network.Stops,
            RouteDirections = network.RouteDirections, RouteHeaders = network.RouteHeaders, RouteStops = network.RouteStops,
            TripHeaders = network.TripHeaders, TripTimes = network.TripTimes, Routes = network.Routes,
            UserTickets = network.UserTickets, Passes = network.Passes, Logs = network.Logs
        };
    }
}
