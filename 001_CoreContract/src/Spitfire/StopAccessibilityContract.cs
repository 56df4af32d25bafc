/*
 * Bindable record of the accessibility details for one stop: access values, assistance and signage
 * availability, a schedule by weekday with start, end and day offset, an operator reference and an
 * info link. Every value except Id and PTNetworkId is kept as raw text, and nothing here parses or
 * validates it. Each setter raises OnPropertyChanged only when the value really changes. The class
 * holds no behaviour beyond storing values and raising notifications.
 */
using PointMap.Wpf;

namespace Core.Contract.Spitfire
{
    public class StopAccessibilityContract : ObservableObject
    {
        /// <summary>
        /// The empty constructor leaves every string null and both integers at 0.
        /// </summary>
        public StopAccessibilityContract() 
        {
        }

        private int _id;

        public int Id
        {
            get { return _id; }
            set
            {
                // Id starts at 0, so assigning 0 to a new instance raises no notification.
                if (_id == value) return;
                _id = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The early return in each setter keeps a repeated assignment of the same value from
        /// raising another change event.
        /// </summary>
        private string _mobilityImpairedAccess;

        public string MobilityImpairedAccess
        {
            get { return _mobilityImpairedAccess; }
            set
            {
                // The two-argument string.Equals compares ordinally and treats two nulls as equal,
                // so an edit that only changes case notifies and null over null does not.
                if (string.Equals(_mobilityImpairedAccess, value)) return;
                _mobilityImpairedAccess = value;
                OnPropertyChanged();
            }
        }

        private string _servicesAtStopAreNormalAccessible;

        public string ServicesAtStopAreNormallyAccessible
        {
            get { return _servicesAtStopAreNormalAccessible; }
            set
            {
                // Null and an empty string count as different, so switching between them raises a
                // notification.
                if (string.Equals(_servicesAtStopAreNormalAccessible, value)) return;
                _servicesAtStopAreNormalAccessible = value;
                OnPropertyChanged();
            }
        }

        private string _note;

        public string Note
        {
            get { return _note; }
            set
            {
                if (string.Equals(_note, value)) return;
                _note = value;
                OnPropertyChanged();
            }
        }

        private string _wheelchairAccess;

        public string WheelchairAccess
        {
            get { return _wheelchairAccess; }
            set
            {
                if (string.Equals(_wheelchairAccess, value)) return;
                _wheelchairAccess = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Step-free, escalator-free and lift-free access are three separate fields, and each one
        /// notifies on its own.
        /// </summary>
        private string _stepFreeAccess;

        public string StepFreeAccess
        {
            get { return _stepFreeAccess; }
            set
            {
                if (string.Equals(_stepFreeAccess, value)) return;
                _stepFreeAccess = value;
                OnPropertyChanged();
            }
        }

        private string _escalatorFreeAccess;

        public string EscalatorFreeAccess
        {
            get { return _escalatorFreeAccess; }
            set
            {
                if (string.Equals(_escalatorFreeAccess, value)) return;
                _escalatorFreeAccess = value;
                OnPropertyChanged();
            }
        }

        private string _liftFreeAccess;

        public string LiftFreeAccess
        {
            get { return _liftFreeAccess; }
            set
            {
                if (string.Equals(_liftFreeAccess, value)) return;
                _liftFreeAccess = value;
                OnPropertyChanged();
            }
        }

        private string _audibleSignalsAvailable;

        public string AudibleSignalsAvailable
        {
            get { return _audibleSignalsAvailable; }
            set
            {
                if (string.Equals(_audibleSignalsAvailable, value)) return;
                _audibleSignalsAvailable = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The availability fields are strings rather than flags, so any wording or spelling is
        /// stored as given.
        /// </summary>
        private string _visualSignsAvailable;

        public string VisualSignsAvailable
        {
            get { return _visualSignsAvailable; }
            set
            {
                if (string.Equals(_visualSignsAvailable, value)) return;
                _visualSignsAvailable = value;
                OnPropertyChanged();
            }
        }

        private string _assistanceAvailability;

        public string AssistanceAvailability
        {
            get { return _assistanceAvailability; }
            set
            {
                if (string.Equals(_assistanceAvailability, value)) return;
                _assistanceAvailability = value;
                OnPropertyChanged();
            }
        }

        private string _monday;

        /// <summary>
        /// The seven weekday fields are separate strings with no shared check, so the class accepts
        /// any mix of values across the days.
        /// </summary>
        public string Monday
        {
            get { return _monday; }
            set
            {
                if (string.Equals(_monday, value)) return;
                _monday = value;
                OnPropertyChanged();
            }
        }

        private string _tuesday;

        public string Tuesday
        {
            get { return _tuesday; }
            set
            {
                if (string.Equals(_tuesday, value)) return;
                _tuesday = value;
                OnPropertyChanged();
            }
        }

        private string _wednesday;

        public string Wednesday
        {
            get { return _wednesday; }
            set
            {
                if (string.Equals(_wednesday, value)) return;
                _wednesday = value;
                OnPropertyChanged();
            }
        }

        private string _thursday;

        public string Thursday
        {
            get { return _thursday; }
            set
            {
                if (string.Equals(_thursday, value)) return;
                _thursday = value;
                OnPropertyChanged();
            }
        }

        private string _friday;

        public string Friday
        {
            get { return _friday; }
            set
            {
                if (string.Equals(_friday, value)) return;
                _friday = value;
                OnPropertyChanged();
            }
        }

        private string _saturday;

        public string Saturday
        {
            get { return _saturday; }
            set
            {
                if (string.Equals(_saturday, value)) return;
                _saturday = value;
                OnPropertyChanged();
            }
        }

        private string _sunday;

        public string Sunday
        {
            get { return _sunday; }
            set
            {
                if (string.Equals(_sunday, value)) return;
                _sunday = value;
                OnPropertyChanged();
            }
        }

        private string _startTime;

        /// <summary>
        /// StartTime and EndTime are text, so no order between them is enforced, and an end earlier
        /// than the start is stored as given.
        /// </summary>
        public string StartTime
        {
            get { return _startTime; }
            set
            {
                if (string.Equals(_startTime, value)) return;
                _startTime = value;
                OnPropertyChanged();
            }
        }

        private string _endTime;

        public string EndTime
        {
            get { return _endTime; }
            set
            {
                if (string.Equals(_endTime, value)) return;
                _endTime = value;
                OnPropertyChanged();
            }
        }

        private string _dayOffset;

        /// <summary>
        /// DayOffset is text as well, and no numeric conversion happens here.
        /// </summary>
        public string DayOffset
        {
            get { return _dayOffset; }
            set
            {
                if (string.Equals(_dayOffset, value)) return;
                _dayOffset = value;
                OnPropertyChanged();
            }
        }

        private string _operatorRef;

        /// <summary>
        /// OperatorRef is a plain string, and nothing in this class links it to another record.
        /// </summary>
        public string OperatorRef
        {
            get { return _operatorRef; }
            set
            {
                if (string.Equals(_operatorRef, value)) return;
                _operatorRef = value;
                OnPropertyChanged();
            }
        }

        private string _infoUrl;

        /// <summary>
        /// InfoUrl is stored without any format check.
        /// </summary>
        public string InfoUrl
        {
            get { return _infoUrl; }
            set
            {
                if (string.Equals(_infoUrl, value)) return;
                _infoUrl = value;
                OnPropertyChanged();
            }
        }

        private int _pTNetworkId;

        /// <summary>
        /// Integer network identifier that starts at 0 and, like Id, notifies only when it changes.
        /// </summary>
        public int PTNetworkId
        {
            get { return _pTNetworkId; }
            set
            {
                if (_pTNetworkId == value) return;
                _pTNetworkId = value;
                OnPropertyChanged();
            }
        }
    }
}
