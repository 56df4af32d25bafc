/*
 * Holds the data for one service, with its import timestamps, as a bindable object in which each
 * setter stores a value and raises a change notification only when the value differs. The
 * constructor stamps both ImportedDate and LastUpdatedDate with the local current time. Nothing in
 * the class updates LastUpdatedDate afterwards, so callers set it when they change the record.
 * Text fields compare ordinally, and the integer identifiers stay at zero until assigned.
 */
using System;

using Core.Common.Enumerations;

namespace Core.Contract.Spitfire
{
    public class ServiceContract : ServiceBaseContract
    {
        public ServiceContract()
        {
            // These are two separate DateTime.Now calls, so the two stamps can differ slightly and
            // are not guaranteed to be equal.
            ImportedDate = DateTime.Now;
            LastUpdatedDate = DateTime.Now;
        }

        private string _headSign;

        public string HeadSign
        {
            get { return _headSign; }
            set
            {
                // Ordinal comparison, so a change of letter case alone counts as a new value and
                // raises a notification, while two nulls count as equal and raise nothing.
                if (string.Equals(_headSign, value, StringComparison.Ordinal)) return;
                _headSign = value;
                RaisePropertyChanged();
            }
        }

        private DateTime _importedDate;

        public DateTime ImportedDate
        {
            get { return _importedDate; }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs only in Kind (local
                // or UTC) counts as unchanged and is not stored.
                if (DateTime.Equals(_importedDate, value)) return;
                _importedDate = value;
                RaisePropertyChanged();
            }
        }

        private DateTime _lastUpdatedDate;

        public DateTime LastUpdatedDate
        {
            get { return _lastUpdatedDate; }
            set
            {
                // Uses the same ticks-only comparison as ImportedDate, so changing only the Kind
                // is ignored here as well.
                if (DateTime.Equals(_lastUpdatedDate, value)) return;
                _lastUpdatedDate = value;
                RaisePropertyChanged();
            }
        }

        private string _nameOnVehicle;

        public string NameOnVehicle
        {
            get { return _nameOnVehicle; }
            set
            {
                if (string.Equals(_nameOnVehicle, value, StringComparison.Ordinal)) return;
                _nameOnVehicle = value;
                RaisePropertyChanged();
            }
        }

        private string _numberOnVehicle;

        public string NumberOnVehicle
        {
            get { return _numberOnVehicle; }
            set
            {
                if (string.Equals(_numberOnVehicle, value, StringComparison.Ordinal)) return;
                _numberOnVehicle = value;
                RaisePropertyChanged();
            }
        }

        private string _route;

        public string Route
        {
            get { return _route; }
            set
            {
                if (string.Equals(_route, value, StringComparison.Ordinal)) return;
                _route = value;
                RaisePropertyChanged();
            }
        }

        private string _directions;

        public string Directions
        {
            get { return _directions; }
            set
            {
                if (string.Equals(_directions, value, StringComparison.Ordinal)) return;
                _directions = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Identifiers start at 0, and the setter skips a repeated value, so assigning 0 to a new
        /// instance raises no notification.
        /// </summary>
        private int _serviceAssistanceServiceId;

        public int ServiceAssistanceServiceId
        {
            get { return _serviceAssistanceServiceId; }
            set
            {
                if (_serviceAssistanceServiceId == value) return;
                _serviceAssistanceServiceId = value;
                RaisePropertyChanged();
            }
        }

        private int _serviceServiceFacilitySetId;

        public int ServiceServiceFacilitySetId
        {
            get { return _serviceServiceFacilitySetId; }
            set
            {
                if (_serviceServiceFacilitySetId == value) return;
                _serviceServiceFacilitySetId = value;
                RaisePropertyChanged();
            }
        }

        private string _description;

        public string Description
        {
            get { return _description; }
            set
            {
                // Null and an empty string count as different values, so switching between them
                // raises a notification.
                if (string.Equals(_description, value, StringComparison.Ordinal)) return;
                _description = value;
                RaisePropertyChanged();
            }
        }

        private string _vehicleTypeCode;

        public string VehicleTypeCode
        {
            get { return _vehicleTypeCode; }
            set
            {
                if (string.Equals(_vehicleTypeCode, value, StringComparison.Ordinal)) return;
                _vehicleTypeCode = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Kept as free text rather than a flag, and the class neither parses nor checks it.
        /// </summary>
        private string _wheelchairAccessible;

        public string WheelchairAccessible
        {
            get { return _wheelchairAccessible; }
            set
            {
                if (string.Equals(_wheelchairAccessible, value, StringComparison.Ordinal)) return;
                _wheelchairAccessible = value;
                RaisePropertyChanged();
            }
        }

        private int _accessVehicleEquipmentId;

        public int AccessVehicleEquipmentId
        {
            get { return _accessVehicleEquipmentId; }
            set
            {
                if (_accessVehicleEquipmentId == value) return;
                _accessVehicleEquipmentId = value;
                RaisePropertyChanged();
            }
        }

        private int _vehiclePassengerInfoEquipmentId;

        public int VehiclePassengerInfoEquipmentId
        {
            get { return _vehiclePassengerInfoEquipmentId; }
            set
            {
                if (_vehiclePassengerInfoEquipmentId == value) return;
                _vehiclePassengerInfoEquipmentId = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each equipment identifier notifies on its own, so setting several of them raises one
        /// notification per property that changed.
        /// </summary>
        private int _wheelchairVehicleEquipmentId;

        public int WheelchairVehicleEquipmentId
        {
            get { return _wheelchairVehicleEquipmentId; }
            set
            {
                if (_wheelchairVehicleEquipmentId == value) return;
                _wheelchairVehicleEquipmentId = value;
                RaisePropertyChanged();
            }
        }
    }
}
