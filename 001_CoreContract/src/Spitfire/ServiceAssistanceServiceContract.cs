/*
 * Describes one assistance service offered on a transit service within a network: its type,
 * availability, trained staff, staffing, tools, languages, emergency services, a value for each
 * weekday, start and end times, and a day offset. Every property except the three integer
 * identifiers is a string stored as given, with no parsing or checks. Each setter returns early on
 * an unchanged value. Otherwise it stores the value in a backing field declared at the foot of the
 * class and calls the base class's OnPropertyChanged with the property's own name, so bound views
 * refresh only on real changes.
 */
using PointMap.Wpf;

namespace Core.Contract.Spitfire
{
    public class ServiceAssistanceServiceContract : ObservableObject
    {
        /// <summary>
        /// Integer setters compare by value, so assigning the current identifier raises nothing.
        /// </summary>
        public int ServiceAssistanceServiceId
        {
            get { return _serviceAssistanceServiceId; }
            set
            {
                if (_serviceAssistanceServiceId == value) return;
                _serviceAssistanceServiceId = value;
                OnPropertyChanged(nameof(ServiceAssistanceServiceId));
            }
        }

        public int ServiceId
        {
            get { return _serviceId; }
            set
            {
                if (_serviceId == value) return;
                _serviceId = value;
                OnPropertyChanged(nameof(ServiceId));
            }
        }


        public string AssistanceServiceType
        {
            get { return _assistanceServiceType; }
            set
            {
                // Ordinal comparison treats "Yes" and "yes" as different values, so either
                // replacing the other raises a change. Assigning null over null raises nothing.
                if (string.Equals(_assistanceServiceType, value, System.StringComparison.Ordinal)) return;
                _assistanceServiceType = value;
                OnPropertyChanged(nameof(AssistanceServiceType));
            }
        }

        public string AssistanceAvailability
        {
            get { return _assistanceAvailability; }
            set
            {
                if (string.Equals(_assistanceAvailability, value, System.StringComparison.Ordinal)) return;
                _assistanceAvailability = value;
                OnPropertyChanged(nameof(AssistanceAvailability));
            }
        }

        /// <summary>
        /// Held as free text like the other descriptive fields; nothing limits it to a fixed set of
        /// values.
        /// </summary>
        public string AccessibilityTrainedStaff
        {
            get { return _accessibilityTrainedStaff; }
            set
            {
                if (string.Equals(_accessibilityTrainedStaff, value, System.StringComparison.Ordinal)) return;
                _accessibilityTrainedStaff = value;
                OnPropertyChanged(nameof(AccessibilityTrainedStaff));
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, System.StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Staffing
        {
            get { return _staffing; }
            set
            {
                if (string.Equals(_staffing, value, System.StringComparison.Ordinal)) return;
                _staffing = value;
                OnPropertyChanged(nameof(Staffing));
            }
        }

        public string AccessibilityTools
        {
            get { return _accessibilityTools; }
            set
            {
                if (string.Equals(_accessibilityTools, value, System.StringComparison.Ordinal)) return;
                _accessibilityTools = value;
                OnPropertyChanged(nameof(AccessibilityTools));
            }
        }

        /// <summary>
        /// A single string; any list of languages is held inside it in whatever form the source
        /// supplies.
        /// </summary>
        public string Languages
        {
            get { return _languages; }
            set
            {
                if (string.Equals(_languages, value, System.StringComparison.Ordinal)) return;
                _languages = value;
                OnPropertyChanged(nameof(Languages));
            }
        }

        public string EmergencyServices
        {
            get { return _emergencyServices; }
            set
            {
                if (string.Equals(_emergencyServices, value, System.StringComparison.Ordinal)) return;
                _emergencyServices = value;
                OnPropertyChanged(nameof(EmergencyServices));
            }
        }

        public int PTNetworkId
        {
            get { return _pTNetworkId; }
            set
            {
                if (_pTNetworkId == value) return;
                _pTNetworkId = value;
                OnPropertyChanged(nameof(PTNetworkId));
            }
        }

        /// <summary>
        /// Unlike the route contract's boolean day flags, each weekday here is text, so callers
        /// must interpret its contents themselves.
        /// </summary>
        public string Monday
        {
            get { return _monday; }
            set
            {
                if (string.Equals(_monday, value, System.StringComparison.Ordinal)) return;
                _monday = value;
                OnPropertyChanged(nameof(Monday));
            }
        }


        public string Tuesday
        {
            get { return _tuesday; }
            set
            {
                if (string.Equals(_tuesday, value, System.StringComparison.Ordinal)) return;
                _tuesday = value;
                OnPropertyChanged(nameof(Tuesday));
            }
        }


        public string Wednesday
        {
            get { return _wednesday; }
            set
            {
                if (string.Equals(_wednesday, value, System.StringComparison.Ordinal)) return;
                _wednesday = value;
                OnPropertyChanged(nameof(Wednesday));
            }
        }


        public string Thursday
        {
            get { return _thursday; }
            set
            {
                if (string.Equals(_thursday, value, System.StringComparison.Ordinal)) return;
                _thursday = value;
                OnPropertyChanged(nameof(Thursday));
            }
        }


        public string Friday
        {
            get { return _friday; }
            set
            {
                if (string.Equals(_friday, value, System.StringComparison.Ordinal)) return;
                _friday = value;
                OnPropertyChanged(nameof(Friday));
            }
        }


        public string Saturday
        {
            get { return _saturday; }
            set
            {
                if (string.Equals(_saturday, value, System.StringComparison.Ordinal)) return;
                _saturday = value;
                OnPropertyChanged(nameof(Saturday));
            }
        }


        /// <summary>
        /// A change to any one day raises only that day's name; this class builds no combined day
        /// summary that would need refreshing.
        /// </summary>
        public string Sunday
        {
            get { return _sunday; }
            set
            {
                if (string.Equals(_sunday, value, System.StringComparison.Ordinal)) return;
                _sunday = value;
                OnPropertyChanged(nameof(Sunday));
            }
        }

        /// <summary>
        /// Start and end times are plain strings; nothing converts them or checks that EndTime
        /// falls after StartTime.
        /// </summary>
        public string StartTime
        {
            get { return _startTime; }
            set
            {
                if (string.Equals(_startTime, value, System.StringComparison.Ordinal)) return;
                _startTime = value;
                OnPropertyChanged(nameof(StartTime));
            }
        }


        public string EndTime
        {
            get { return _endTime; }
            set
            {
                if (string.Equals(_endTime, value, System.StringComparison.Ordinal)) return;
                _endTime = value;
                OnPropertyChanged(nameof(EndTime));
            }
        }

        /// <summary>
        /// Also text; nothing here converts it to a number.
        /// </summary>
        public string DayOffset
        {
            get { return _dayOffset; }
            set
            {
                if (string.Equals(_dayOffset, value, System.StringComparison.Ordinal)) return;
                _dayOffset = value;
                OnPropertyChanged(nameof(DayOffset));
            }
        }

        /// <summary>
        /// Backing fields sit after the properties, partly in a region of their own; their
        /// placement does not change behaviour.
        /// </summary>
        private string _dayOffset;
        private int _pTNetworkId;
        private string _monday;
        private string _tuesday;
        private string _wednesday;
        private string _thursday;
        private string _friday;
        private string _saturday;
        private string _sunday;
        private string _startTime;
        private string _endTime;

        #region Variable Declaration 

        /// <summary>
        /// Fields for the first group of properties, from the record identifier down to emergency
        /// services.
        /// </summary>
        private int _serviceAssistanceServiceId;
        private int _serviceId;
        private string _assistanceServiceType;
        private string _assistanceAvailability;
        private string _accessibilityTrainedStaff;
        private string _name;
        private string _staffing;
        private string _accessibilityTools;
        private string _languages;
        private string _emergencyServices;

        #endregion

    }
}
