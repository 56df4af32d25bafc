namespace Core.Contract.Spitfire
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.Serialization;
    using Autofac;
    using Core.Common;
    using PointMap.Wpf;

    /// <summary>
    /// Timetables for each stop time summarised on the network.
    /// </summary>
    public class TripTimeModel : IEquatable<TripTimeModel>, INotifyPropertyChanged
    {
        #region Fields

        private bool invalidArrivalTime;

        private bool invalidDepartureTime;

        private TimeSpan? arrivalTime;

        private TimeSpan? departureTime;

        private RouteStopContract routeStop;

        private TripHeaderModel tripHeaderModel;

        private int ptNetworkId;

        private int? stopId;

        private int? tripHeaderId;

        private int tripTimeId;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the arrival time is invalid.
        /// </summary>
        /// <value><c>true</c> if the arrival time is invalid; otherwise, <c>false</c>.</value>
        public bool InvalidArrivalTime
        {
            get
            {
                return this.invalidArrivalTime;
            }

            set
            {
                if (this.invalidArrivalTime == value)
                {
                    return;
                }

                this.invalidArrivalTime = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.InvalidArrivalTime);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the departure time is invalid.
        /// </summary>
        /// <value><c>true</c> if the departure time is invalid; otherwise, <c>false</c>.</value>
        public bool InvalidDepartureTime
        {
            get
            {
                return this.invalidDepartureTime;
            }

            set
            {
                if (this.invalidDepartureTime == value)
                {
                    return;
                }

                this.invalidDepartureTime = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.InvalidDepartureTime);
            }
        }

        /// <summary>
        /// Gets or sets the arrival time.
        /// </summary>
        /// <value>The arrival time.</value>
        [XmlElement(typeof(XmlTimeSpan))]
        public TimeSpan? ArrivalTime
        {
            get
            {
                return this.arrivalTime;
            }

            set
            {
                if (Nullable.Equals<TimeSpan>(ArrivalTime, value))
                {
                    return;
                }

                this.arrivalTime = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ArrivalTime);
            }
        }

        /// <summary>
        /// Gets or sets the departure time.
        /// </summary>
        /// <value>The departure time.</value>
        [XmlElement(typeof(XmlTimeSpan))]
        public TimeSpan? DepartureTime
        {
            get
            {
                return this.departureTime;
            }

            set
            {
                if (Nullable.Equals<TimeSpan>(DepartureTime, value))
                {
                    return;
                }

                this.departureTime = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.DepartureTime);
            }
        }

        /// <summary>
        /// Gets or sets the route stop.
        /// </summary>
        /// <value>The route stop.</value>
        public RouteStopContract RouteStop
        {
            get
            {
                return this.routeStop;
            }

            set
            {
                if (object.Equals(this.routeStop, value))
                {
                    return;
                }

                this.routeStop = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.RouteStop);
            }
        }

        /// <summary>
        /// Gets or sets the trip header model.
        /// </summary>
        /// <value>The trip header model.</value>
        [XmlIgnore]
        public TripHeaderModel TripHeaderModel
        {
            get
            {
                return this.tripHeaderModel;
            }

            set
            {
                if (object.Equals(this.tripHeaderModel, value))
                {
                    return;
                }

                this.tripHeaderModel = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TripHeaderModel);
            }
        }

        /// <summary>
        /// Gets or sets the PT network id.
        /// </summary>
        /// <value>The PT network id.</value>
        public int PTNetworkId
        {
            get
            {
                return this.ptNetworkId;
            }

            set
            {
                if (this.ptNetworkId == value)
                {
                    return;
                }

                this.ptNetworkId = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.PTNetworkId);
            }
        }

        /// <summary>
        /// Gets or sets the stop id.
        /// </summary>
        /// <value>The stop id.</value>
        public int? StopId
        {
            get
            {
                return this.stopId;
            }

            set
            {
                if (Nullable.Equals<int>(StopId, value))
                {
                    return;
                }

                this.stopId = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.StopId);
            }
        }

        /// <summary>
        /// Gets or sets the trip header id.
        /// </summary>
        /// <value>The trip header id.</value>
        public int? TripHeaderId
        {
            get
            {
                return this.tripHeaderId;
            }

            set
            {
                if (Nullable.Equals<int>(TripHeaderId, value))
                {
                    return;
                }

                this.tripHeaderId = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TripHeaderId);
            }
        }

        /// <summary>
        /// Gets or sets the trip time id.
        /// </summary>
        /// <value>The trip time id.</value>
        public int TripTimeId
        {
            get
            {
                return this.tripTimeId;
            }

            set
            {
                if (this.tripTimeId == value)
                {
                    return;
                }

                this.tripTimeId = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TripTimeId);
            }
        }

        #endregion

        #region Methods

        public static short? GetIntFromTimeSpan(TimeSpan? time)
        {
            return time == null ? (short?)null : short.Parse($"{ (int)time.Value.TotalHours:D2}{time.Value.Minutes:D2}");
        }

        public static TimeSpan? GetTimeSpanFromInt(short? time)
        {
            if (time == null)
            {
                return null;
            }

            var timeString = time.Value.ToString("D4");
            return new TimeSpan(short.Parse(timeString.Substring(0, 2)), short.Parse(timeString.Substring(2)), 0);
        }

        public bool Equals(TripTimeModel other)
        {
            return !ReferenceEquals(other, null) && (other == this || (TripTimeId == other.TripTimeId && TripHeaderId == other.TripHeaderId && PTNetworkId == other.PTNetworkId));
        }

        #endregion

        #region Events

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [GeneratedCode("PropertyChanged.Fody", "4.0.1.0")]
        [DebuggerNonUserCode]
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, eventArgs);
            }
        }

        #endregion
    }
}
