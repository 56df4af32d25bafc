/*
 * Holds one public transport route header for editing: code, description, first and last stop
 * codes, network, direction, service and total trip distance. Every setter compares with the
 * stored value and raises PropertyChanged only on a real change, so repeated writes do not refresh
 * bindings. Strings compare ordinally, so a change in letter case counts as a change, and null and
 * empty are distinct values.
 */
using PointMap.Wpf;
using System;
using Basemap.IO.Contract.CIF.Lite;

namespace Core.Contract.Spitfire
{
    public class RouteHeaderContract : ObservableObject
    {

        private String _code;
        private String _description;
        private String _firstStopCode;
        private String _lastStopCode;
        private Int32 _ptNetworkId;
        private Int32 _routeDirectionId;
        private Int32 _routeHeaderId;
        /// <summary>
        /// Direction comes from the CIF Lite contract types and sits beside RouteDirectionId;
        /// nothing here keeps the two in step.
        /// </summary>
        private Direction _selectedDirection;
        private Int32? _serviceId;

        public string Code
        {
            get => _code;
            set
            {
                if (string.Equals(_code, value, System.StringComparison.Ordinal)) return;
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, System.StringComparison.Ordinal)) return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public string FirstStopCode
        {
            get => _firstStopCode;
            set
            {
                if (string.Equals(_firstStopCode, value, System.StringComparison.Ordinal)) return;
                _firstStopCode = value;
                OnPropertyChanged(nameof(FirstStopCode));
            }
        }

        public string LastStopCode
        {
            get => _lastStopCode;
            set
            {
                if (string.Equals(_lastStopCode, value, System.StringComparison.Ordinal)) return;
                _lastStopCode = value;
                OnPropertyChanged(nameof(LastStopCode));
            }
        }

        public int PTNetworkId
        {
            get => _ptNetworkId;
            set
            {
                if (_ptNetworkId == value) return;
                _ptNetworkId = value;
                OnPropertyChanged(nameof(PTNetworkId));
            }
        }

        public int RouteDirectionId
        {
            get => _routeDirectionId;
            set
            {
                if (_routeDirectionId == value) return;
                _routeDirectionId = value;
                OnPropertyChanged(nameof(RouteDirectionId));
            }
        }

        /// <summary>
        /// Defaults to 0, so assigning 0 to a new instance raises nothing.
        /// </summary>
        public int RouteHeaderId
        {
            get => _routeHeaderId;
            set
            {
                if (_routeHeaderId == value) return;
                _routeHeaderId = value;
                OnPropertyChanged(nameof(RouteHeaderId));
            }
        }

        public Direction SelectedDirection
        {
            get => _selectedDirection;
            set
            {
                if (_selectedDirection == value) return;
                _selectedDirection = value;
                OnPropertyChanged(nameof(SelectedDirection));
            }
        }

        public int? ServiceId
        {
            get => _serviceId;
            set
            {
                // Two nulls compare equal, so clearing an already empty ServiceId raises nothing,
                // while null against any number counts as a change.
                if (ServiceId == value) return;
                _serviceId = value;
                OnPropertyChanged(nameof(ServiceId));
            }
        }

        private bool _suspend;

        public bool Suspend
        {
            get => _suspend;
            set
            {
                if (_suspend == value) return;
                _suspend = value;
                OnPropertyChanged(nameof(Suspend));
            }
        }

        private int _serviceVehicleType;

        /// <summary>
        /// A bare int; no mapping to a vehicle kind is defined here.
        /// </summary>
        public int ServiceVehicleType
        {
            get => _serviceVehicleType;
            set
            {
                if (_serviceVehicleType == value) return;
                _serviceVehicleType = value;
                OnPropertyChanged(nameof(ServiceVehicleType));
            }
        }

        private double _totalTripDistance;

        public double TotalTripDistance
        {
            get => _totalTripDistance;
            set
            {
                // Exact double comparison: values differing only by rounding count as a change,
                // and NaN never equals itself, so writing NaN raises every time.
                if (_totalTripDistance == value) return;
                _totalTripDistance = value;
                OnPropertyChanged(nameof(TotalTripDistance));
            }
        }
    }
}
