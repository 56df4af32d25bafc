/*
 * Holds one stop on a public transport route for editing: its place in the sequence, stop identity
 * and name, map point, distances and trip times. Setters raise PropertyChanged only when the
 * stored value changes, using ordinal string and reference list comparisons. The constructor
 * stamps a new Guid on every instance, and AutoMapper is told to skip TripTimes.
 */
using AutoMapper;
using PointMap.Geometry;
using PointMap.Wpf;
using System;
using System.Collections.Generic;

namespace Core.Contract.Spitfire
{
    public class RouteStopContract : ObservableObject
    {
        private double _distanceFromPrevious;

        public double DistanceFromPrevious
        {
            get => _distanceFromPrevious;
            set
            {
                // Exact double comparison; NaN never equals itself, so writing NaN raises every
                // time. Nothing here derives TotalDistance from this value.
                if (_distanceFromPrevious == value) return;
                _distanceFromPrevious = value;
                OnPropertyChanged(nameof(DistanceFromPrevious));
            }
        }

        private int _ptNetworkId;

        public int PTNetworkId
        {
            get => _ptNetworkId;
            set
            {
                if (_ptNetworkId == value) return;
                _ptNetworkId = value;
                OnPropertyChanged(nameof(PTNetworkId));
            }
        }

        private BasemapPoint _point;

        public BasemapPoint Point
        {
            get => _point;
            set
            {
                // Uses the point's own Equals; null equals only another null.
                if (Equals(_point, value)) return;
                _point = value;
                OnPropertyChanged(nameof(Point));
            }
        }

        private int _routeHeaderId;

        public int RouteHeaderId
        {
            get => _routeHeaderId;
            set
            {
                if (_routeHeaderId == value) return;
                _routeHeaderId = value;
                OnPropertyChanged(nameof(RouteHeaderId));
            }
        }

        private int _routeStopId;

        public int RouteStopId
        {
            get => _routeStopId;
            set
            {
                if (_routeStopId == value) return;
                _routeStopId = value;
                OnPropertyChanged(nameof(RouteStopId));
            }
        }

        private string _stopCode;

        public string StopCode
        {
            get => _stopCode;
            set
            {
                if (string.Equals(_stopCode, value, StringComparison.Ordinal)) return;
                _stopCode = value;
                OnPropertyChanged(nameof(StopCode));
            }
        }

        private int _stopId;

        public int StopId
        {
            get => _stopId;
            set
            {
                if (_stopId == value) return;
                _stopId = value;
                OnPropertyChanged(nameof(StopId));
            }
        }

        private string _stopName;

        public string StopName
        {
            get => _stopName;
            set
            {
                if (string.Equals(_stopName, value, StringComparison.Ordinal)) return;
                _stopName = value;
                OnPropertyChanged(nameof(StopName));
            }
        }

        private int _stopSequence;

        public int StopSequence
        {
            get => _stopSequence;
            set
            {
                // Nothing here checks StopSequence for gaps or duplicates across a route.
                if (_stopSequence == value) return;
                _stopSequence = value;
                OnPropertyChanged(nameof(StopSequence));
            }
        }

        private double _totalDistance;

        public double TotalDistance
        {
            get => _totalDistance;
            set
            {
                if (_totalDistance == value) return;
                _totalDistance = value;
                OnPropertyChanged(nameof(TotalDistance));
            }
        }

        private List<TripTimeModel> _tripTimes;

        /// <summary>
        /// AutoMapper skips this member, so a mapped stop keeps whatever TripTimes it already had,
        /// and a newly created one keeps null until it is filled separately.
        /// </summary>
        [IgnoreMap]
        public List<TripTimeModel> TripTimes
        {
            get => _tripTimes;
            set
            {
                // Reference equality: changing items in the same list raises nothing; only
                // assigning another list does.
                if (Equals(TripTimes, value)) return;
                _tripTimes = value;
                OnPropertyChanged(nameof(TripTimes));
            }
        }

        private Guid _guid;

        public Guid Guid
        {
            get => _guid;
            set
            {
                if (_guid == value) return;
                _guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public RouteStopContract()
        {
            // Runs on every construction, so each instance starts with a distinct Guid even while
            // RouteStopId and StopId are still 0.
            Guid = Guid.NewGuid();
        }
    }
}
