/*
 * Holds the facility set of one service as a group of free-text lists plus the ids that tie it to
 * a service and a network. Every setter stores the value as given and raises OnPropertyChanged
 * from the base class only when the value differs, so views redraw only for real edits. The list
 * properties are plain strings: nothing here splits, trims or checks them, so any format the
 * caller uses is kept exactly. Unlike the restriction contract this type has no Serializable
 * attribute.
 */
using System;
using System.ComponentModel;
using PointMap.Wpf;

namespace Core.Contract.Spitfire
{
    public class ServiceServiceFacilitySetContract : ObservableObject
    {
        #region Properties

        /// <summary>
        /// The set's own id starts at 0, so the first assignment of 0 raises no event.
        /// </summary>
        public int ServiceServiceFacilitySetId
        {
            get { return this._serviceServiceFacilitySetId; }
            set
            {
                if (this._serviceServiceFacilitySetId == value)
                {
                    return;
                }
                this._serviceServiceFacilitySetId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ServiceServiceFacilitySetId"));
            }
        }

        /// <summary>
        /// ServiceId is an integer with no link checked here; any value, including a negative one,
        /// is stored and notified.
        /// </summary>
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
                this.OnPropertyChanged(new PropertyChangedEventArgs("ServiceId"));
            }
        }

        /// <summary>
        /// Ordinal equality means "Bar" and "bar" count as different, so a case-only edit notifies.
        /// </summary>
        public string CateringFacilityList
        {
            get { return this._cateringFacilityList; }
            set
            {
                // Null and empty are unequal under ordinal equality, so changing null to "" stores
                // the empty string and raises an event.
                if (string.Equals(this._cateringFacilityList, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._cateringFacilityList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("CateringFacilityList"));
            }
        }

        /// <summary>
        /// No trimming is done, so "A " and "A" are different values and switching between them
        /// notifies.
        /// </summary>
        public string FareClasses
        {
            get { return this._fareClasses; }
            set
            {
                if (string.Equals(this._fareClasses, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._fareClasses = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("FareClasses"));
            }
        }

        /// <summary>
        /// Each setter builds a new event-args object with the property name as a literal; that
        /// string must match the property name, or bindings to the renamed property stop updating.
        /// </summary>
        public string NuisanceFacilityList
        {
            get { return this._nuisanceFacilityList; }
            set
            {
                if (string.Equals(this._nuisanceFacilityList, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._nuisanceFacilityList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("NuisanceFacilityList"));
            }
        }

        /// <summary>
        /// The list is kept as one string, so adding an entry means setting the whole string again;
        /// changing part of it in place is not possible.
        /// </summary>
        public string PassengerCommsFacilityList
        {
            get { return this._passengerCommsFacilityList; }
            set
            {
                if (string.Equals(this._passengerCommsFacilityList, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._passengerCommsFacilityList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("PassengerCommsFacilityList"));
            }
        }

        /// <summary>
        /// Setting the same text twice raises one event only, because the second call returns at
        /// the equality check.
        /// </summary>
        public string SanitaryFacilityList
        {
            get { return this._sanitaryFacilityList; }
            set
            {
                if (string.Equals(this._sanitaryFacilityList, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._sanitaryFacilityList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SanitaryFacilityList"));
            }
        }

        /// <summary>
        /// The value is stored by reference as given; strings are immutable, so a later change in
        /// the caller cannot alter it.
        /// </summary>
        public string AccommodationFacilityList
        {
            get { return this._accommodationFacilityList; }
            set
            {
                if (string.Equals(this._accommodationFacilityList, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._accommodationFacilityList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("AccommodationFacilityList"));
            }
        }

        /// <summary>
        /// The comparison is ordinal, so culture settings never affect whether a change is
        /// detected.
        /// </summary>
        public string LuggageCarriageFacilityList
        {
            get { return this._luggageCarriageFacilityList; }
            set
            {
                if (string.Equals(this._luggageCarriageFacilityList, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._luggageCarriageFacilityList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("LuggageCarriageFacilityList"));
            }
        }

        /// <summary>
        /// Like the other lists, this starts as null on a new instance.
        /// </summary>
        public string ReservationFacilityList
        {
            get { return this._reservationFacilityList; }
            set
            {
                if (string.Equals(this._reservationFacilityList, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._reservationFacilityList = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ReservationFacilityList"));
            }
        }

        /// <summary>
        /// The network id starts at 0 and follows the same change-only rule as the other ids.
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
                this.OnPropertyChanged(new PropertyChangedEventArgs("PTNetworkId"));
            }
        }

        #endregion

        /// <summary>
        /// All backing fields sit here, after the properties, and are written only by the setters
        /// above.
        /// </summary>
        private int _serviceServiceFacilitySetId;

        private int _serviceId;

        private string _cateringFacilityList;

        private string _fareClasses;

        private string _nuisanceFacilityList;

        private string _passengerCommsFacilityList;

        private string _sanitaryFacilityList;

        private string _accommodationFacilityList;

        private string _luggageCarriageFacilityList;

        private string _reservationFacilityList;

        private int _ptNetworkId;
    }
}
