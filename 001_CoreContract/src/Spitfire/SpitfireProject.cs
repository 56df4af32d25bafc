/*
 * Project that tracks its source collection and the currently selected census header, origin and
 * destination headers, public transport network and road network. Each setter stores a new
 * selection and raises change notifications. ClearSelectedItem resets every selection and empties
 * the sources, and equality rests solely on the project's Guid.
 */
using System;
using GalaSoft.MvvmLight;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class SpitfireProject : Project
    {
        /// <summary>
        /// Created up front, so Sources is non-null unless a caller assigns null, which would make
        /// ClearSelectedItem throw at Sources.Clear().
        /// </summary>
        private SourceCollection                  _sources = new SourceCollection();
        private CensusHeaderContract              _activeCensusHeaderContract;
        private ODHeader<DestinationContract>     _activeDestinationHeaderContract;
        private ODHeader<OriginContract>          _activeOriginHeaderContract;
        private SpitfirePTNetwork                 _activePTNetwork;
        private RoadNetworkContract               _activeRoadNetworkContract;

        public SourceCollection Sources
        {
            get => _sources;
            set
            {
                // object.Equals skips the update when both values are the same reference or both
                // are null; otherwise the collection's own Equals decides.
                if (Equals(_sources, value))
                {
                    return;
                }
                _sources = value;
                OnPropertyChanged(nameof(Sources));
            }
        }

        public CensusHeaderContract ActiveCensusHeaderContract
        {
            get => _activeCensusHeaderContract;
            set
            {
                // A reference check, so an equal but distinct contract still counts as a change.
                // Each real change calls both OnPropertyChanged and RaisePropertyChanged.
                if (ReferenceEquals(value, _activeCensusHeaderContract)) return;
                _activeCensusHeaderContract = value;
                OnPropertyChanged(nameof(ActiveCensusHeaderContract));
                RaisePropertyChanged(() => ActiveCensusHeaderContract);
            }
        }

        public ODHeader<DestinationContract> ActiveDestinationHeaderContract
        {
            get => _activeDestinationHeaderContract;
            set
            {
                // In the origin and destination setters, OnPropertyChanged below fires even when
                // the same header is assigned again, while RaisePropertyChanged fires only on a
                // real change.
                if (!ReferenceEquals(value, _activeDestinationHeaderContract))
                {
                    _activeDestinationHeaderContract = value;
                    RaisePropertyChanged(() => ActiveDestinationHeaderContract);
                }
                OnPropertyChanged(nameof(ActiveDestinationHeaderContract));
            }
        }

        public ODHeader<OriginContract> ActiveOriginHeaderContract
        {
            get => _activeOriginHeaderContract;
            set
            {
                if (!ReferenceEquals(value, _activeOriginHeaderContract))
                {
                    _activeOriginHeaderContract = value;
                    RaisePropertyChanged(() => ActiveOriginHeaderContract);
                }
                OnPropertyChanged(nameof(ActiveOriginHeaderContract));
            }
        }

        public SpitfirePTNetwork ActivePTNetwork
        {
            get => _activePTNetwork;
            set
            {
                if (ReferenceEquals(value, _activePTNetwork)) return;
                _activePTNetwork = value;
                OnPropertyChanged(nameof(ActivePTNetwork));
                RaisePropertyChanged(() => ActivePTNetwork);
            }
        }

        public RoadNetworkContract ActiveRoadNetworkContract
        {
            get => _activeRoadNetworkContract;
            set
            {
                if (ReferenceEquals(value, _activeRoadNetworkContract)) return;
                _activeRoadNetworkContract = value;
                OnPropertyChanged(nameof(ActiveRoadNetworkContract));
                RaisePropertyChanged(() => ActiveRoadNetworkContract);
            }
        }

        public void ClearSelectedItem()
        {
            // Each selection receives null. Already-null selections stay quiet, except the origin
            // and destination headers, which still raise OnPropertyChanged.
            ActivePTNetwork = null;
            ActiveRoadNetworkContract = null;
            ActiveOriginHeaderContract = null;
            ActiveDestinationHeaderContract = null;
            ActiveCensusHeaderContract = null;
            // Empties the existing collection in place instead of replacing it, so any holder of
            // the same instance sees it cleared.
            Sources.Clear();
        }

        public override bool Equals(object obj)
        {
            // Only the Guid is compared, so two projects with the same Guid are equal even if
            // their selections differ; any other type gives false.
            if (obj is SpitfireProject spitfireProject)
            {
                return spitfireProject.Guid.Equals(Guid);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Hashes the same Guid that Equals compares, so equal projects share a hash code.
            return Guid.GetHashCode();
        }
    }
}
