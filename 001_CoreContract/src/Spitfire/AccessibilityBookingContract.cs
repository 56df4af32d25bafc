/*
 * Holds an accessibility booking record as a bindable object. Each setter returns early when the
 * new value equals the stored one; otherwise it stores the value and raises a notification named
 * by the matching member of UtilityHelper.GetComponentInstance(). The integer keys Id, PTNetworkId
 * and ServiceId are compared with ==, and the strings with ordinal string.Equals. Nothing is
 * validated or parsed.
 */
using PointMap.Wpf;

namespace Core.Contract.Spitfire
{
    public class AccessibilityBookingContract : ObservableObject
    {
        private int _id;
        private string _wheelchairBookingRequired;
        private string _bookingMethod;
        private string _bookingUrl;
        private string _note;
        private string _telNationalNumber;
        private int _pTNetworkId;
        private int _serviceId;

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Id);
            }
        }

        public string WheelchairBookingRequired
        {
            get { return _wheelchairBookingRequired; }
            set
            {
                // This value is kept as a string, so "true" and "True" are different values and a
                // case-only change still notifies.
                if (string.Equals(_wheelchairBookingRequired, value)) return;
                _wheelchairBookingRequired = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().WheelchairBookingRequired);
            }
        }

        public string BookingMethod
        {
            get { return _bookingMethod; }
            set
            {
                if (string.Equals(_bookingMethod, value)) return;
                _bookingMethod = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().BookingMethod);
            }
        }

        public string BookingUrl
        {
            get { return _bookingUrl; }
            set
            {
                // BookingUrl, like TelNationalNumber, is raw text with no format check, so any
                // string is accepted. Null and an empty string are distinct, and switching between
                // them notifies.
                if (string.Equals(_bookingUrl, value)) return;
                _bookingUrl = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().BookingUrl);
            }
        }

        public string Note
        {
            get { return _note; }
            set
            {
                if (string.Equals(_note, value)) return;
                _note = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().Note);
            }
        }

        public string TelNationalNumber
        {
            get { return _telNationalNumber; }
            set
            {
                if (string.Equals(_telNationalNumber, value)) return;
                _telNationalNumber = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().TelNationalNumber);
            }
        }

        public int PTNetworkId
        {
            get { return _pTNetworkId; }
            set
            {
                if (_pTNetworkId == value) return;
                _pTNetworkId = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().PTNetworkId);
            }
        }

        public int ServiceId
        {
            get { return _serviceId; }
            set
            {
                // ServiceId defaults to 0. Assigning 0 to a fresh instance raises nothing because
                // the value is unchanged.
                if (_serviceId == value) return;
                _serviceId = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().ServiceId);
            }
        }
    }
}
