/*
 * Base arguments for adding a road network. They hold name, description, source path, a
 * blank-network flag, per-mode BothDirectionChecked flags, and three dictionaries mapping source
 * keys to road types, source keys to directions, and columns to names. Every property notifies
 * only on a real change. The mapping constructor stores the given dictionaries by reference. For a
 * two-entry road-type map keyed by the boolean strings, it adds one-letter aliases to that same
 * dictionary, so the caller's dictionary changes too. The parameterless constructor starts with an
 * empty column map and no road-type or direction map.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Core.Common.Enum;

using Basemap.IO.Contract.GMLRoad;

namespace Core.Contract.Spitfire.Args
{
    public class RoadNetworkAddingArgs : BaseArgs
    {
        private string _description;
        private bool _makeActive;
        private string _name;
        private string _path;
        private bool _isBlank;
        private Dictionary<string, RoadTypeContract> _roadTypeMapper;
        private Dictionary<string, RoadDirection> _directionMapper;
        private Dictionary<RoadNetworkColumns, string> _columnMapper;
        private bool _carSpeedBothDirectionChecked;
        private bool _car2BothDirectionChecked;
        private bool _car3BothDirectionChecked;
        private bool _car4BothDirectionChecked;
        private bool _car5BothDirectionChecked;
        private bool _car6BothDirectionChecked;
        private bool _cycleSpeedBothDirectionChecked;
        private bool _walkSpeedBothDirectionChecked;

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                // Ordinal comparison, so a case-only edit counts as a change and notifies.
                if (string.Equals(_description, value, StringComparison.Ordinal))
                {
                    return;
                }

                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        public bool MakeActive
        {
            get
            {
                return _makeActive;
            }
            set
            {
                if (_makeActive == value)
                {
                    return;
                }

                _makeActive = value;
                RaisePropertyChanged("MakeActive");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                // Null and empty are different values here, so switching between them notifies.
                if (string.Equals(_path, value, StringComparison.Ordinal))
                {
                    return;
                }

                _path = value;
                RaisePropertyChanged("Path");
            }
        }

        public bool IsBlank
        {
            get
            {
                return _isBlank;
            }
            set
            {
                if (_isBlank == value)
                {
                    return;
                }

                _isBlank = value;
                RaisePropertyChanged("IsBlank");
            }
        }

        public Dictionary<string, RoadTypeContract> RoadTypeMapper
        {
            get
            {
                return _roadTypeMapper;
            }
            set
            {
                // Dictionaries compare by reference. A new dictionary with the same entries still
                // notifies, while adding or removing entries in the held one raises nothing; the
                // constructor's alias adds are in-place adds of this kind.
                if (Equals(RoadTypeMapper, value))
                {
                    return;
                }

                _roadTypeMapper = value;
                RaisePropertyChanged("RoadTypeMapper");
            }
        }

        public Dictionary<string, RoadDirection> DirectionMapper
        {
            get
            {
                return _directionMapper;
            }
            set
            {
                // Same reference check as RoadTypeMapper.
                if (Equals(DirectionMapper, value))
                {
                    return;
                }

                _directionMapper = value;
                RaisePropertyChanged("DirectionMapper");
            }
        }

        public Dictionary<RoadNetworkColumns, string> ColumnMapper
        {
            get
            {
                return _columnMapper;
            }
            set
            {
                if (Equals(ColumnMapper, value))
                {
                    return;
                }

                _columnMapper = value;
                RaisePropertyChanged("ColumnMapper");
            }
        }

        /// <summary>
        /// Each of these check flags is independent; none of their setters updates another property
        /// or a mapper.
        /// </summary>
        public bool CarSpeedBothDirectionChecked
        {
            get
            {
                return _carSpeedBothDirectionChecked;
            }
            set
            {
                if (_carSpeedBothDirectionChecked == value)
                {
                    return;
                }

                _carSpeedBothDirectionChecked = value;
                RaisePropertyChanged("CarSpeedBothDirectionChecked");
            }
        }

        public bool Car2BothDirectionChecked
        {
            get
            {
                return _car2BothDirectionChecked;
            }
            set
            {
                if (_car2BothDirectionChecked == value)
                {
                    return;
                }

                _car2BothDirectionChecked = value;
                RaisePropertyChanged("Car2BothDirectionChecked");
            }
        }

        public bool Car3BothDirectionChecked
        {
            get
            {
                return _car3BothDirectionChecked;
            }
            set
            {
                if (_car3BothDirectionChecked == value)
                {
                    return;
                }

                _car3BothDirectionChecked = value;
                RaisePropertyChanged("Car3BothDirectionChecked");
            }
        }

        public bool Car4BothDirectionChecked
        {
            get
            {
                return _car4BothDirectionChecked;
            }
            set
            {
                if (_car4BothDirectionChecked == value)
                {
                    return;
                }

                _car4BothDirectionChecked = value;
                RaisePropertyChanged("Car4BothDirectionChecked");
            }
        }

        public bool Car5BothDirectionChecked
        {
            get
            {
                return _car5BothDirectionChecked;
            }
            set
            {
                if (_car5BothDirectionChecked == value)
                {
                    return;
                }

                _car5BothDirectionChecked = value;
                RaisePropertyChanged("Car5BothDirectionChecked");
            }
        }

        public bool Car6BothDirectionChecked
        {
            get
            {
                return _car6BothDirectionChecked;
            }
            set
            {
                if (_car6BothDirectionChecked == value)
                {
                    return;
                }

                _car6BothDirectionChecked = value;
                RaisePropertyChanged("Car6BothDirectionChecked");
            }
        }

        public bool CycleSpeedBothDirectionChecked
        {
            get
            {
                return _cycleSpeedBothDirectionChecked;
            }
            set
            {
                if (_cycleSpeedBothDirectionChecked == value)
                {
                    return;
                }

                _cycleSpeedBothDirectionChecked = value;
                RaisePropertyChanged("CycleSpeedBothDirectionChecked");
            }
        }

        public bool WalkSpeedBothDirectionChecked
        {
            get
            {
                return _walkSpeedBothDirectionChecked;
            }
            set
            {
                if (_walkSpeedBothDirectionChecked == value)
                {
                    return;
                }

                _walkSpeedBothDirectionChecked = value;
                RaisePropertyChanged("WalkSpeedBothDirectionChecked");
            }
        }

        /// <summary>
        /// Chains to the three-dictionary constructor first, so the boolean-key aliases are added
        /// before the two projections are stored.
        /// </summary>
        public RoadNetworkAddingArgs(Dictionary<RoadNetworkColumns, string> columnMapper, Dictionary<string, RoadTypeContract> roadTypeMapper, Dictionary<string, RoadDirection> directionMapper, int internalProjection, int externalProjection)
            : this(columnMapper, roadTypeMapper, directionMapper)
        {
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
        }

        public RoadNetworkAddingArgs(Dictionary<RoadNetworkColumns, string> columnMapper, Dictionary<string, RoadTypeContract> roadTypeMapper, Dictionary<string, RoadDirection> directionMapper)
        {
            // Stored by reference, not copied, so later edits by the caller show up here and the
            // other way round.
            ColumnMapper = columnMapper;
            RoadTypeMapper = roadTypeMapper;
            DirectionMapper = directionMapper;

            // A null RoadTypeMapper throws here. The count is read once, before any alias is
            // added, so both the "T" and "F" branches can run even though the first add makes the
            // count three.
            if (RoadTypeMapper.Count == 2)
            {
                // Example: {"True": A, "False": B} becomes {"True": A, "False": B, "T": A, "F":
                // B}. An existing "T" key is left untouched, and a map with two other keys gets no
                // aliases.
                if (RoadTypeMapper.Any(c => c.Key.Length == 4 && c.Key == bool.TrueString) && !RoadTypeMapper.ContainsKey("T"))
                {
                    // The key match in the lambda is ordinal and case-sensitive, so a "true" key
                    // gets no alias whatever comparer the dictionary uses.
                    RoadTypeMapper.Add("T", RoadTypeMapper.First(c => c.Key.Length == 4 && c.Key == bool.TrueString).Value);
                }

                // Same rule for the false string: a "False" key gets an "F" alias with the same
                // road type.
                if (RoadTypeMapper.Any(c => c.Key.Length == 5 && c.Key == bool.FalseString) && !RoadTypeMapper.ContainsKey("F"))
                {
                    RoadTypeMapper.Add("F", RoadTypeMapper.First(c => c.Key.Length == 5 && c.Key == bool.FalseString).Value);
                }
            }
        }

        /// <summary>
        /// Only ColumnMapper is created; RoadTypeMapper and DirectionMapper stay null until
        /// assigned, and subclasses such as ITNRoadNetworkAddingArgs start from this state.
        /// </summary>
        public RoadNetworkAddingArgs()
        {
            ColumnMapper = new Dictionary<RoadNetworkColumns, string>();
        }
    }
}
