/*
 * Describes a stored public transport network by extending PTNetwork with an extent, projections,
 * vehicle types, per-entity counts, a header id, an active flag, a Guid identity and fares models.
 * Each setter raises PropertyChanged through OnPropertyChanged when its value changes. The default
 * constructor stamps a creation time and a fresh Guid. The second constructor runs the default one
 * first, then copies the network data from an existing PTNetwork and sets both projections (0 when not given). Name
 * and Description reach IBaseSpitfireDatabaseContractObject through explicit members that forward
 * to the inherited PTNetwork properties.
 */
using Basemap.IO.Contract.CIF.Lite;
using Core.Contract.Interfaces.Spitfire;
using NetexFares.Core.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class SpitfirePTNetwork : PTNetwork, IBaseSpitfireDatabaseContractObject, INotifyPropertyChanged
    {
        private string _extent;

        /// <summary>
        /// The geographical extent of the network
        /// </summary>
        public string Extent
        {
            get => _extent;
            set
            {
                // The ordinal comparison counts any difference in case as a change. Two nulls
                // count as equal.
                if (string.Equals(_extent, value, StringComparison.Ordinal)) return;
                _extent = value;
                OnPropertyChanged();
            }
        }

        private List<string> _vehicleTypes;

        /// <summary>
        /// Vehicle types in network model
        /// </summary>
        public List<string> VehicleTypes
        {
            get => _vehicleTypes;
            set
            {
                // Equality is by reference. A new list with the same items notifies, while changes
                // made inside the current list raise nothing.
                if (Equals(VehicleTypes, value)) return;
                _vehicleTypes = value;
                OnPropertyChanged();
            }
        }

        private int _internalProjection;

        /// <summary>
        /// Internal projection type
        /// </summary>
        public int InternalProjection
        {
            get => _internalProjection;
            set
            {
                if (_internalProjection == value) return;
                _internalProjection = value;
                OnPropertyChanged();
            }
        }

        private int _externalProjection;

        /// <summary>
        /// External projection type
        /// </summary>
        public int ExternalProjection
        {
            get => _externalProjection;
            set
            {
                if (_externalProjection == value) return;
                _externalProjection = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The count is stored as given. Nothing in this class derives it from the Stops
        /// collection, so it only matches when the caller keeps the two in step.
        /// </summary>
        private int _numberOfStops;

        public int NumberOfStops
        {
            get => _numberOfStops;
            set
            {
                if (_numberOfStops == value) return;
                _numberOfStops = value;
                OnPropertyChanged();
            }
        }

        private int _numberOfRouteDirections;

        public int NumberOfRouteDirections
        {
            get => _numberOfRouteDirections;
            set
            {
                if (_numberOfRouteDirections == value) return;
                _numberOfRouteDirections = value;
                OnPropertyChanged();
            }
        }

        private int _numberOfRouteHeaders;

        public int NumberOfRouteHeaders
        {
            get => _numberOfRouteHeaders;
            set
            {
                if (_numberOfRouteHeaders == value) return;
                _numberOfRouteHeaders = value;
                OnPropertyChanged();
            }
        }

        private int _numberOfServices;

        public int NumberOfServices
        {
            get => _numberOfServices;
            set
            {
                if (_numberOfServices == value) return;
                _numberOfServices = value;
                OnPropertyChanged();
            }
        }

        private int _numberOfTripHeaders;

        public int NumberOfTripHeaders
        {
            get => _numberOfTripHeaders;
            set
            {
                if (_numberOfTripHeaders == value) return;
                _numberOfTripHeaders = value;
                OnPropertyChanged();
            }
        }

        private int _numberOfTripTimes;

        public int NumberOfTripTimes
        {
            get => _numberOfTripTimes;
            set
            {
                if (_numberOfTripTimes == value) return;
                _numberOfTripTimes = value;
                OnPropertyChanged();
            }
        }




        private DateTime _createdOn;

        public DateTime CreatedOn
        {
            get => _createdOn;
            set
            {
                // DateTime equality compares ticks only, so two values for the same instant with
                // different Kind count as unchanged.
                if (DateTime.Equals(_createdOn, value)) return;
                _createdOn = value;
                OnPropertyChanged();
            }
        }

        private int _headerId;

        public int HeaderId
        {
            get => _headerId;
            set
            {
                if (_headerId == value) return;
                _headerId = value;
                OnPropertyChanged();
            }
        }

        private int _numberOfItems;

        public int NumberOfItems
        {
            get => _numberOfItems;
            set
            {
                if (_numberOfItems == value) return;
                _numberOfItems = value;
                OnPropertyChanged();
            }
        }

        private bool _isActive;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                OnPropertyChanged();
            }
        }

        private Guid _guid;

        public Guid Guid
        {
            get => _guid;
            set
            {
                if (_guid == value) return;
                _guid = value;
                OnPropertyChanged();
            }
        }

        private IEnumerable<FaresModel> _faresModels;
        public IEnumerable<FaresModel> FaresModels
        {
            get => _faresModels;
            set
            {
                // Equality is by reference, so assigning a different sequence object always
                // notifies, even when it holds the same models.
                if (Equals(FaresModels, value)) return;
                _faresModels = value;
                OnPropertyChanged();
            }
        }

        public SpitfirePTNetwork()
            : base()
        {
            // Local time, not UTC. Notifications raised here reach no handler, because none can be
            // attached before construction ends.
            CreatedOn = DateTime.Now;
            Guid = Guid.NewGuid();
        }

        public SpitfirePTNetwork(PTNetwork network, int internalProjection = 0, int externalProjection = 0)
            : this()
        {
            // Chaining to this() sets CreatedOn and Guid before this check, and a null network
            // still ends in ArgumentNullException.
            if (network == null) throw new ArgumentNullException(nameof(network));

            Name = network.Name;
            PTNetworkId = network.PTNetworkId;
            // HeaderId takes the source's PTNetworkId, so both ids start equal.
            HeaderId = network.PTNetworkId;
            Description = network.Description;
            Services = network.Services;
            Stops = network.Stops;
            RouteHeaders = network.RouteHeaders;
            RouteStops = network.RouteStops;
            TripHeaders = network.TripHeaders;
            TripTimes = network.TripTimes;
            UserTickets = network.UserTickets;
            Passes = network.Passes;
            RouteDirections = network.RouteDirections;
            Logs = network.Logs;
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
            // Starts as an empty list, unlike the default constructor, which leaves VehicleTypes
            // null.
            VehicleTypes = new List<string>();

        }

        /// <summary>
        /// The field: NonSerialized attribute keeps subscribed handlers out of the serialized
        /// object graph. After deserialization the event has no subscribers until handlers attach
        /// again.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this with no
        /// argument. The null-conditional skips the raise when nothing is subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// With this explicit implementation, callers that hold the interface type read and write
        /// the inherited PTNetwork Description.
        /// </summary>
        string IBaseSpitfireDatabaseContractObject.Description
        {
            get => base.Description;
            set => base.Description = value;
        }

        /// <summary>
        /// Forwards the interface's Name to the inherited PTNetwork Name in the same way.
        /// </summary>
        string IBaseSpitfireDatabaseContractObject.Name
        {
            get => base.Name;
            set => base.Name = value;
        }
    }
}
