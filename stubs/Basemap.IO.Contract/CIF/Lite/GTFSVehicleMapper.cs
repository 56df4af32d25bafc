// Replacement for the Basemap.IO library, written for this project from its callers.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GTFS.Entities.Enumerations;

namespace Basemap.IO.Contract.CIF.Lite
{
    /// <summary>One row of the vehicle type / GTFS route type mapping the user edits.</summary>
    public class GTFSVehicleMapper : INotifyPropertyChanged
    {
        private RouteTypeExtended? _routeType;
        private VehicleType? _vehicleType;

        public GTFSVehicleMapper(RouteTypeExtended? routeType, VehicleType? vehicleType)
        {
            _routeType = routeType;
            _vehicleType = vehicleType;
        }

        public RouteTypeExtended? RouteType
        {
            get => _routeType;
            set
            {
                if (_routeType == value) return;
                _routeType = value;
                OnPropertyChanged();
            }
        }

        public VehicleType? VehicleType
        {
            get => _vehicleType;
            set
            {
                if (_vehicleType == value) return;
                _vehicleType = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
