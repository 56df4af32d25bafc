/*
 * Holds the fields common to a transport service record and raises a change notification through
 * the inherited RaisePropertyChanged only when a setter receives a value different from the stored
 * one. Strings are compared ordinally, so a change that differs only in letter case still counts
 * as a change, and null and null count as equal. Numbers, the flag and the vehicle type are
 * compared with ==. The constructor sets nothing, so a new instance starts with null strings, zero
 * ids, Suspend false and the default VehicleType.
 */
using System;
using Basemap.IO.Contract.CIF.Lite;

namespace Core.Contract.Spitfire
{
    public class ServiceBaseContract : Core.Contract.Spitfire.Args.BaseArgs
    {
        #region Propertie

        public string Notes
        {
            get { return this._notes; }
            set
            {
                // Ordinal equality treats "x1" and "X1" as different and raises the event, while
                // setting null when the field is already null returns early without notifying.
                if (string.Equals(this._notes, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._notes = value;
                // The literal name must match the property name exactly, or bound views will not
                // refresh after a rename.
                this.RaisePropertyChanged("Notes");
            }
        }

        public string Number
        {
            get { return this._number; }
            set
            {
                if (string.Equals(this._number, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._number = value;
                this.RaisePropertyChanged("Number");
            }
        }

        public string OperatorId
        {
            get { return this._operatorId; }
            set
            {
                if (string.Equals(this._operatorId, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._operatorId = value;
                this.RaisePropertyChanged("OperatorId");
            }
        }

        public string OperatorLegalName
        {
            get { return this._operatorLegalName; }
            set
            {
                if (string.Equals(this._operatorLegalName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._operatorLegalName = value;
                this.RaisePropertyChanged("OperatorLegalName");
            }
        }

        /// <summary>
        /// An id of 0 is the unset default, so assigning 0 to a fresh instance raises no event.
        /// </summary>
        public int PTNetworkId
        {
            get { return this._ptNetworkId; }
            set
            {
                if (this._ptNetworkId == value)
                {
                    return;
                }
                this._ptNetworkId = value;
                this.RaisePropertyChanged("PTNetworkId");
            }
        }

        /// <summary>
        /// This field sits next to its property, while the other backing fields sit at the end of
        /// the class; both layouts behave the same.
        /// </summary>
        private int _serviceId;

        public int ServiceId
        {
            get { return this._serviceId; }
            set
            {
                if (this._serviceId == value)
                {
                    return;
                }
                this._serviceId = value;
                this.RaisePropertyChanged("ServiceId");
            }
        }

        private bool _suspend;

        /// <summary>
        /// The flag starts false, so only the first assignment of true notifies; setting false
        /// again is ignored.
        /// </summary>
        public bool Suspend
        {
            get { return this._suspend; }
            set
            {
                if (this._suspend == value)
                {
                    return;
                }
                this._suspend = value;
                this.RaisePropertyChanged("Suspend");
            }
        }

        private VehicleType _vehicleType;

        public VehicleType VehicleType
        {
            get { return this._vehicleType; }
            set
            {
                if (this._vehicleType == value)
                {
                    return;
                }
                this._vehicleType = value;
                this.RaisePropertyChanged("VehicleType");
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// No defaults are assigned here, so every property keeps its type default until a caller
        /// sets it.
        /// </summary>
        public ServiceBaseContract()
        {
        }

        #endregion

        /// <summary>
        /// The backing fields start at null or 0 and are written only by the setters above.
        /// </summary>
        private string _notes;

        private string _number;

        private string _operatorId;

        private string _operatorLegalName;

        private int _ptNetworkId;
    }
}
