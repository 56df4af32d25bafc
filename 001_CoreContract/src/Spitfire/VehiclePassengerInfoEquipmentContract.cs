/*
 * Holds one passenger-information equipment record for a network as a set of bindable string and
 * integer values: a text value for each weekday, plus a start time, end time and day offset. Every
 * property follows the same pattern. The setter compares the new value with the stored field and
 * returns without doing anything when they match. Otherwise it stores the value and raises a
 * change notification through OnPropertyChanged with a cached event-args instance. None of the
 * strings is parsed, trimmed or validated here, so whatever text a caller assigns is kept and
 * shown as is.
 */
namespace Core.Contract.Spitfire
{
    using PointMap.Wpf;

    /// <summary>
    /// As defined in Spitfire.Software.Base.Model.Equipment.VehiclePassengerInfoEquipment
    /// </summary>
    public class VehiclePassengerInfoEquipmentContract : ObservableObject
    {
        /// <summary>
        /// Integer identifier of this record; it is 0 on a new instance until assigned.
        /// </summary>
        private int id;

        private string passengerInfo;

        private string accessibilityInfo;

        private string name;

        /// <summary>
        /// Each weekday field is plain text that this class never interprets, so any meaning per
        /// day is left to the code that reads it.
        /// </summary>
        private string monday;

        private string tuesday;

        private string wednesday;

        private string thursday;

        private string friday;

        private string saturday;

        private string sunday;

        /// <summary>
        /// StartTime, EndTime and DayOffset are strings rather than TimeSpan or int, so no range
        /// check applies and an end time earlier than the start time is accepted.
        /// </summary>
        private string startTime;

        private string endTime;

        private string dayOffset;

        /// <summary>
        /// Network this record belongs to; like Id it starts at 0.
        /// </summary>
        private int ptNetworkId;



        #region Properties



        public int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                // Plain integer equality: assigning 5 when Id is already 5 returns here and raises
                // no notification.
                if (this.id == value)
                {
                    return;
                }

                this.id = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Id);
            }
        }



        public string PassengerInfo
        {
            get
            {
                return this.passengerInfo;
            }

            set
            {
                // Ordinal comparison matches characters exactly, so changing "Info" to "info"
                // counts as a change and notifies, while null over null counts as equal and does
                // not.
                if (string.Equals(this.passengerInfo, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                // The field is written before notifying so handlers that read PassengerInfo during
                // the event already see the new text.
                this.passengerInfo = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.PassengerInfo);
            }
        }



        public string AccessibilityInfo
        {
            get
            {
                return this.accessibilityInfo;
            }

            set
            {
                // Null and an empty string are not equal under ordinal comparison, so switching
                // between them counts as a change and notifies.
                if (string.Equals(this.accessibilityInfo, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.accessibilityInfo = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AccessibilityInfo);
            }
        }



        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Name is stored exactly as given, including surrounding spaces, because neither
                // the check nor the assignment trims it.
                if (string.Equals(this.name, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.name = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Name);
            }
        }



        public string Monday
        {
            get
            {
                return this.monday;
            }

            set
            {
                // Each day setter repeats the guard on its own, so updating all seven days raises
                // up to seven separate notifications, one for each day whose text actually
                // changed.
                if (string.Equals(this.monday, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.monday = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Monday);
            }
        }



        public string Tuesday
        {
            get
            {
                return this.tuesday;
            }

            set
            {
                if (string.Equals(this.tuesday, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.tuesday = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Tuesday);
            }
        }



        public string Wednesday
        {
            get
            {
                return this.wednesday;
            }

            set
            {
                if (string.Equals(this.wednesday, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.wednesday = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Wednesday);
            }
        }



        public string Thursday
        {
            get
            {
                return this.thursday;
            }

            set
            {
                if (string.Equals(this.thursday, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.thursday = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Thursday);
            }
        }



        public string Friday
        {
            get
            {
                return this.friday;
            }

            set
            {
                if (string.Equals(this.friday, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.friday = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Friday);
            }
        }



        public string Saturday
        {
            get
            {
                return this.saturday;
            }

            set
            {
                if (string.Equals(this.saturday, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.saturday = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Saturday);
            }
        }



        public string Sunday
        {
            get
            {
                return this.sunday;
            }

            set
            {
                if (string.Equals(this.sunday, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.sunday = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Sunday);
            }
        }



        public string StartTime
        {
            get
            {
                return this.startTime;
            }

            set
            {
                if (string.Equals(this.startTime, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.startTime = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.StartTime);
            }
        }



        public string EndTime
        {
            get
            {
                return this.endTime;
            }

            set
            {
                if (string.Equals(this.endTime, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.endTime = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.EndTime);
            }
        }



        public string DayOffset
        {
            get
            {
                return this.dayOffset;
            }

            set
            {
                // DayOffset is compared as text, so replacing "1" with "01" counts as a change and
                // notifies even though the number is the same.
                if (string.Equals(this.dayOffset, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.dayOffset = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.DayOffset);
            }
        }



        public int PTNetworkId
        {
            get
            {
                return this.ptNetworkId;
            }

            set
            {
                // Assigning the same network id does nothing; a different id replaces it and
                // notifies for this property alone, leaving the other properties untouched.
                if (this.ptNetworkId == value)
                {
                    return;
                }

                this.ptNetworkId = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.PTNetworkId);
            }
        }

        #endregion
    }
}
