/*
 * Holds one wheelchair equipment record for a network as bindable properties: booking details,
 * access-area dimensions and turning circle, a text value for each weekday, and a start time, end
 * time and day offset. Each setter compares the incoming value with its backing field and returns
 * early when nothing changed. Otherwise it stores the value and calls OnPropertyChanged with a
 * cached event-args object, so listeners hear only about real changes. Every descriptive value,
 * counts and measurements included, is a string, so no parsing, unit handling or range check
 * happens here. Id and PTNetworkId are the only integers, and both default to 0.
 */
namespace Core.Contract.Spitfire
{
    using PointMap.Wpf;

    /// <summary>
    /// As defined in Spitfire.Software.Base.Model.Equipment.WheelchairVehicleEquipment
    /// </summary>
    public class WheelchairVehicleEquipmentContract : ObservableObject
    {
        /// <summary>
        /// Record identifier, 0 on a new instance.
        /// </summary>
        private int id;

        /// <summary>
        /// SuitableFor and BookingRequired are free text rather than a flag or enum, so the class
        /// accepts any wording, including null.
        /// </summary>
        private string suitableFor;

        private string bookingRequired;

        private string name;

        /// <summary>
        /// The area count and the three measurements are strings, so values such as "2" or "0.9"
        /// are stored as typed and cannot be summed or compared numerically without parsing
        /// elsewhere.
        /// </summary>
        private string numberOfWheelChairAreas;

        private string widthOfAccessArea;

        private string heightOfAccessArea;

        private string wheelchairTurningCircle;

        /// <summary>
        /// BookingNumber is text, so leading zeros and spaces are kept exactly as entered.
        /// </summary>
        private string bookingNumber;

        /// <summary>
        /// The weekday fields are independent strings; nothing ties them to StartTime or EndTime.
        /// </summary>
        private string monday;

        private string tuesday;

        private string wednesday;

        private string thursday;

        private string friday;

        private string saturday;

        private string sunday;

        private string startTime;

        private string endTime;

        private string dayOffset;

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
                // Reassigning the same id returns at once, so no notification is raised.
                if (this.id == value)
                {
                    return;
                }

                this.id = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Id);
            }
        }



        public string SuitableFor
        {
            get
            {
                return this.suitableFor;
            }

            set
            {
                // Ordinal equality compares characters exactly: "Yes" to "yes" notifies, null to
                // null does not, and null to an empty string does, because the two are not equal.
                if (string.Equals(this.suitableFor, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                // Storing the value before notifying lets handlers read it back through the getter
                // during the event.
                this.suitableFor = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.SuitableFor);
            }
        }



        public string BookingRequired
        {
            get
            {
                return this.bookingRequired;
            }

            set
            {
                if (string.Equals(this.bookingRequired, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.bookingRequired = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.BookingRequired);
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
                // Name may be null or empty; the setter stores either without any check.
                if (string.Equals(this.name, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.name = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Name);
            }
        }



        public string NumberOfWheelChairAreas
        {
            get
            {
                return this.numberOfWheelChairAreas;
            }

            set
            {
                // Because the count is compared as text, replacing "2" with "02" counts as a
                // change and notifies even though the number is the same.
                if (string.Equals(this.numberOfWheelChairAreas, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.numberOfWheelChairAreas = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.NumberOfWheelChairAreas);
            }
        }



        public string WidthOfAccessArea
        {
            get
            {
                return this.widthOfAccessArea;
            }

            set
            {
                // Width and height are only compared for equality with their previous values,
                // never with each other or with any limit.
                if (string.Equals(this.widthOfAccessArea, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.widthOfAccessArea = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.WidthOfAccessArea);
            }
        }



        public string HeightOfAccessArea
        {
            get
            {
                return this.heightOfAccessArea;
            }

            set
            {
                if (string.Equals(this.heightOfAccessArea, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.heightOfAccessArea = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.HeightOfAccessArea);
            }
        }



        public string WheelchairTurningCircle
        {
            get
            {
                return this.wheelchairTurningCircle;
            }

            set
            {
                // The turning circle text carries no unit in this class, so whatever unit the
                // caller writes is kept as given.
                if (string.Equals(this.wheelchairTurningCircle, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.wheelchairTurningCircle = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.WheelchairTurningCircle);
            }
        }



        public string BookingNumber
        {
            get
            {
                return this.bookingNumber;
            }

            set
            {
                // Whitespace matters to the ordinal check, so adding a trailing space to the
                // number is reported as a change.
                if (string.Equals(this.bookingNumber, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.bookingNumber = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.BookingNumber);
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
                // Setting all seven days raises one notification for each day whose text actually
                // changed, not one for the whole week.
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
                // StartTime and EndTime are compared as strings, so "9:00" and "09:00" count as
                // different, and an end time earlier than the start time is still accepted.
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
                // EndTime follows the same guard, so clearing it to null notifies once and
                // clearing it again does nothing.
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
                // DayOffset is also plain text; this class does not interpret what it means.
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
                // Changing the network id notifies only for PTNetworkId and leaves every other
                // property as it is.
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
