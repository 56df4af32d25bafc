/*
 * Holds the state of a road speed editing wizard: the active road network, speed lists per speed
 * column, selected road feature ids, and the current travel mode. Setting TravelMode sets both the
 * title text and SpeedColumn, and SpeedColumn decides which list ActiveSpeed returns and whether
 * IsCar holds. Setters return early on an unchanged value and then notify every property derived
 * from it.
 */
using System.Collections.Generic;
using PointMap.Wpf;

namespace Core.Contract.Spitfire.ObservableObjects
{
    public class RoadEditWizardSourceModel : ViewModelBase
    {
        private RoadNetworkContract _activeRoadNetwork;
        private IDictionary<global::Spitfire.Contract.SpeedColumn, IList<RoadSpeedContract>> _speeds;
        private global::Spitfire.Contract.SpeedColumn _speedColumn;
        private string _speedsTitle;
        private IList<int> _selectedRoadFeatureIds;
        private global::Spitfire.Contract.SpeedColumn _travelMode;

        public RoadNetworkContract ActiveRoadNetwork
        {
            get => _activeRoadNetwork;
            set
            {
                if (Equals(_activeRoadNetwork, value)) return;
                _activeRoadNetwork = value;
                RaisePropertyChanged(nameof(ActiveRoadNetwork));
            }
        }

        public IDictionary<global::Spitfire.Contract.SpeedColumn, IList<RoadSpeedContract>> Speeds
        {
            get => _speeds;
            set
            {
                if (Equals(Speeds, value)) return;
                _speeds = value;
                // ActiveSpeed reads from this dictionary, so it is re-raised before Speeds itself.
                RaisePropertyChanged(nameof(ActiveSpeed));
                RaisePropertyChanged(nameof(Speeds));
            }
        }

        /// <summary>
        /// Indexes Speeds by the current column, so Speeds must be set and hold that column;
        /// otherwise the dictionary lookup throws.
        /// </summary>
        public IList<RoadSpeedContract> ActiveSpeed => Speeds[SpeedColumn];

        /// <summary>
        /// True for CarSpeed and for Congested4 to Congested8; every other column counts as not
        /// car.
        /// </summary>
        public bool IsCar
        {
            get
            {
                var color = SpeedColumn;
                return color == global::Spitfire.Contract.SpeedColumn.CarSpeed || color == global::Spitfire.Contract.SpeedColumn.Congested4 || color == global::Spitfire.Contract.SpeedColumn.Congested5 || color == global::Spitfire.Contract.SpeedColumn.Congested6 || color == global::Spitfire.Contract.SpeedColumn.Congested7 ||
                       color == global::Spitfire.Contract.SpeedColumn.Congested8;
            }
        }

        public IList<int> SelectedRoadFeatureIds
        {
            get => _selectedRoadFeatureIds;
            set
            {
                if (Equals(SelectedRoadFeatureIds, value)) return;
                _selectedRoadFeatureIds = value;
                RaisePropertyChanged(nameof(SelectedRoadFeatureIds));
            }
        }

        public global::Spitfire.Contract.SpeedColumn TravelMode
        {
            get => _travelMode;
            set
            {
                // Order matters: the title is set before SpeedColumn, so the title is already
                // current when ActiveSpeed and IsCar are re-raised. The title uses the enum name,
                // so CarSpeed gives "CarSpeed Speeds".
                if (_travelMode == value) return;
                _travelMode = value;
                RaisePropertyChanged(nameof(TravelMode));
                SpeedsTitle = $"{value} Speeds";
                SpeedColumn = value;
            }
        }

        public global::Spitfire.Contract.SpeedColumn SpeedColumn
        {
            get => _speedColumn;
            set
            {
                // The three derived or own names are raised once by name and again by expression
                // for ActiveSpeed and SpeedColumn.
                if (_speedColumn == value) return;
                _speedColumn = value;
                RaisePropertyChanged(nameof(ActiveSpeed));
                RaisePropertyChanged(nameof(IsCar));
                RaisePropertyChanged(nameof(SpeedColumn));
                RaisePropertyChanged(() => ActiveSpeed);
                RaisePropertyChanged(() => SpeedColumn);
            }
        }

        public string SpeedsTitle
        {
            get => _speedsTitle;
            set
            {
                if (string.Equals(_speedsTitle, value)) return;
                Set(ref _speedsTitle, value);
                RaisePropertyChanged(nameof(SpeedsTitle));
            }
        }

        /// <summary>
        /// The column is set directly, not through TravelMode, so _travelMode keeps its default and
        /// the title "Car Speeds" differs from the text TravelMode would give for CarSpeed.
        /// </summary>
        public RoadEditWizardSourceModel()
        {
            SpeedColumn = global::Spitfire.Contract.SpeedColumn.CarSpeed;
            SpeedsTitle = "Car Speeds";
        }

    }
}
