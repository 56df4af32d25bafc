/*
 * Holds one road link's attributes, geometry, restriction list and per-mode travel speeds for the
 * forward and reverse directions, and raises change notifications through the MVVM Light base
 * class so bound views refresh. Speeds for every SpeedColumn live in two dictionaries keyed by
 * mode, with a third dictionary of per-mode flags. Each mode's forward, reverse and flag
 * properties read those dictionaries and write through SetSpeed, SetReverseSpeed or
 * SetBothDirection. While a mode's flag is on, a forward write or switching the flag on copies the
 * forward speed into the reverse slot and notifies the reverse property. The three name helpers
 * map each mode back to its property names for these notifications.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.SqlServer.Types;
using Spitfire.Contract;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public partial class RoadNetworkFeatureContract : ViewModelBase
    {
        /// <summary>
        /// Forward speed per mode. The constructor gives every enum member a key, so the property
        /// getters can index without checking that the key exists.
        /// </summary>
        private Dictionary<SpeedColumn, double> _speed = new Dictionary<SpeedColumn, double>();
        /// <summary>
        /// Reverse speed per mode, seeded the same way. While the mode's flag is on, each forward
        /// write overwrites it.
        /// </summary>
        private Dictionary<SpeedColumn, double> _reverseSpeed = new Dictionary<SpeedColumn, double>();
        /// <summary>
        /// Per-mode flag that ties the reverse speed to the forward speed. It is false for every
        /// mode after construction.
        /// </summary>
        private Dictionary<SpeedColumn, bool> _bothDirection = new Dictionary<SpeedColumn, bool>();

        public RoadNetworkFeatureContract()
        {
            // Seeds all three dictionaries for each defined SpeedColumn value, so a new object
            // reports 0 in both directions with every flag off. An enum value outside the defined
            // set has no key and would throw KeyNotFoundException from the getters.
            foreach (SpeedColumn speedColumn in Enum.GetValues(typeof(SpeedColumn)))
            {
                _speed[speedColumn] = 0;
                _reverseSpeed[speedColumn] = 0;
                _bothDirection[speedColumn] = false;
            }
        }


        private int _roadFeatureId;

        public int RoadFeatureId
        {
            get => _roadFeatureId;
            set
            {
                // Setters skip both the assignment and the notification when the value is
                // unchanged, so writing back the current value raises nothing.
                if(_roadFeatureId == value) return;
                _roadFeatureId = value;
                RaisePropertyChanged(nameof(RoadFeatureId));
            }
        }

        private string _roadLinkId;
        public string RoadLinkId
        {
            get => _roadLinkId;
            set
            {
                // The ordinal comparison counts any difference in case or character code as a
                // change. Two nulls count as equal, so null to null raises nothing.
                if (string.Equals(_roadLinkId, value, StringComparison.Ordinal)) return;
                _roadLinkId = value;
                RaisePropertyChanged(nameof(RoadLinkId));
            }
        }

        private string _usrn;

        public string USRN
        {
            get => _usrn;
            set
            {
                if (string.Equals(_usrn, value, StringComparison.Ordinal)) return;
                _usrn = value;
                RaisePropertyChanged(nameof(USRN));
            }
        }

        private int _code;

        public int Code
        {
            get => _code;
            set
            {
                if(_code == value) return;
                _code = value;
                RaisePropertyChanged(nameof(Code));
            }
        }

        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        private string _number;

        public string Number
        {
            get => _number;
            set
            {
                if (string.Equals(_number, value, StringComparison.Ordinal)) return;
                _number = value;
                RaisePropertyChanged(nameof(Number));
            }
        }

        private int _nature;

        public int Nature
        {
            get => _nature;
            set
            {
                if(_nature == value) return;
                _nature = value;
                RaisePropertyChanged(nameof(Nature));
            }
        }

        private int _direction;

        public int Direction
        {
            get => _direction;
            set
            {
                if(_direction == value) return;
                _direction = value;
                RaisePropertyChanged(nameof(Direction));
            }
        }

        private int _type;

        public int Type
        {
            get => _type;
            set
            {
                if(_type == value) return;
                _type = value;
                RaisePropertyChanged(nameof(Type));
            }
        }

        private int _aGradeSeparation;

        public int AGradeSeparation
        {
            get => _aGradeSeparation;
            set
            {
                if(_aGradeSeparation == value) return;
                _aGradeSeparation = value;
                RaisePropertyChanged(nameof(AGradeSeparation));
            }
        }

        private int _bGradeSeparation;

        public int BGradeSeparation
        {
            get => _bGradeSeparation;
            set
            {
                if(_bGradeSeparation == value) return;
                _bGradeSeparation = value;
                RaisePropertyChanged(nameof(BGradeSeparation));
            }
        }

        private double _length;

        public double Length
        {
            get => _length;
            set
            {
                // This is an exact double comparison. NaN never equals itself, so assigning NaN
                // always raises the notification.
                if(_length == value) return;
                _length = value;
                RaisePropertyChanged(nameof(Length));
            }
        }

        public double CarSpeed
        {
            get => _speed[SpeedColumn.CarSpeed];
            set
            {
                // The write goes through SetSpeed rather than straight to the dictionary so the
                // both-direction rule applies. For example, with CarSpeedBothDirection true,
                // setting 48 also sets ReverseCarSpeed to 48 and notifies it.
                if(CarSpeed == value) return;
                SetSpeed(SpeedColumn.CarSpeed, value);
                RaisePropertyChanged(nameof(CarSpeed));
            }
        }

        public double ReverseCarSpeed
        {
            get => _reverseSpeed[SpeedColumn.CarSpeed];
            set
            {
                if (ReverseCarSpeed == value) return;
                SetReverseSpeed(SpeedColumn.CarSpeed, value);
                RaisePropertyChanged(nameof(ReverseCarSpeed));
            }
        }

        public bool CarSpeedBothDirection
        {
            get => _bothDirection[SpeedColumn.CarSpeed];
            set
            {
                // Switching the flag on copies the current CarSpeed into ReverseCarSpeed.
                // Switching it off leaves both speeds as they are, so they can then be edited
                // apart.
                if (CarSpeedBothDirection == value) return;
                SetBothDirection(SpeedColumn.CarSpeed, value);

                RaisePropertyChanged(nameof(CarSpeedBothDirection));
            }
        }

        /// <summary>
        /// The cycle, walk and Car2 to Car6 properties repeat the car pattern, each bound to its
        /// own SpeedColumn key. A new mode needs a key here and a case in all three name helpers.
        /// </summary>
        public double CycleSpeed
        {
            get => _speed[SpeedColumn.CycleSpeed];
            set
            {
                if (CycleSpeed == value) return;
                SetSpeed(SpeedColumn.CycleSpeed, value);
                RaisePropertyChanged(nameof(CycleSpeed));
            }
        }

        public double ReverseCycleSpeed
        {
            get => _reverseSpeed[SpeedColumn.CycleSpeed];
            set
            {
                if (ReverseCycleSpeed == value) return;
                SetReverseSpeed(SpeedColumn.CycleSpeed, value);
                RaisePropertyChanged(nameof(ReverseCycleSpeed));
            }
        }

        public bool CycleSpeedBothDirection
        {
            get => _bothDirection[SpeedColumn.CycleSpeed];
            set
            {
                if (CycleSpeedBothDirection == value) return;
                SetBothDirection(SpeedColumn.CycleSpeed, value);
                RaisePropertyChanged(nameof(CycleSpeedBothDirection));
            }
        }

        public double WalkSpeed
        {
            get => _speed[SpeedColumn.WalkSpeed];
            set
            {
                if (WalkSpeed == value) return;
                SetSpeed(SpeedColumn.WalkSpeed, value);
                RaisePropertyChanged(nameof(WalkSpeed));
            }
        }

        public double ReverseWalkSpeed
        {
            get => _reverseSpeed[SpeedColumn.WalkSpeed];
            set
            {
                if (ReverseWalkSpeed == value) return;
                SetReverseSpeed(SpeedColumn.WalkSpeed, value);
                RaisePropertyChanged(nameof(ReverseWalkSpeed));
            }
        }

        public bool WalkSpeedBothDirection
        {
            get => _bothDirection[SpeedColumn.WalkSpeed];
            set
            {
                if (WalkSpeedBothDirection == value) return;
                SetBothDirection(SpeedColumn.WalkSpeed, value);
                RaisePropertyChanged(nameof(WalkSpeedBothDirection));
            }
        }

        public double Car2
        {
            get => _speed[SpeedColumn.Car2];
            set
            {
                if (Car2 == value) return;
                SetSpeed(SpeedColumn.Car2, value);
                RaisePropertyChanged(nameof(Car2));
            }
        }

        public double RevCar2
        {
            get => _reverseSpeed[SpeedColumn.Car2];
            set
            {
                if (RevCar2 == value) return;
                SetReverseSpeed(SpeedColumn.Car2, value);
                RaisePropertyChanged(nameof(RevCar2));
            }
        }

        public bool Car2BothDirection
        {
            get => _bothDirection[SpeedColumn.Car2];
            set
            {
                if (Car2BothDirection == value) return;
                SetBothDirection(SpeedColumn.Car2, value);
                RaisePropertyChanged(nameof(Car2BothDirection));
            }
        }

        public double Car3
        {
            get => _speed[SpeedColumn.Car3];
            set
            {
                if (Car3 == value) return;
                SetSpeed(SpeedColumn.Car3, value);
                RaisePropertyChanged(nameof(Car3));
            }
        }

        public double RevCar3
        {
            get => _reverseSpeed[SpeedColumn.Car3];
            set
            {
                if (RevCar3 == value) return;
                SetReverseSpeed(SpeedColumn.Car3, value);
                RaisePropertyChanged(nameof(RevCar3));
            }
        }

        public bool Car3BothDirection
        {
            get => _bothDirection[SpeedColumn.Car3];
            set
            {
                if (Car3BothDirection == value) return;
                SetBothDirection(SpeedColumn.Car3, value);
                RaisePropertyChanged(nameof(Car3BothDirection));
            }
        }

        public double Car4
        {
            get => _speed[SpeedColumn.Car4];
            set
            {
                if (Car4 == value) return;
                SetSpeed(SpeedColumn.Car4, value);
                RaisePropertyChanged(nameof(Car4));
            }
        }

        public double RevCar4
        {
            get => _reverseSpeed[SpeedColumn.Car4];
            set
            {
                if (RevCar4 == value) return;
                SetReverseSpeed(SpeedColumn.Car4, value);
                RaisePropertyChanged(nameof(RevCar4));
            }
        }

        public bool Car4BothDirection
        {
            get => _bothDirection[SpeedColumn.Car4];
            set
            {
                if (Car4BothDirection == value) return;
                SetBothDirection(SpeedColumn.Car4, value);
                RaisePropertyChanged(nameof(Car4BothDirection));
            }
        }

        public double Car5
        {
            get => _speed[SpeedColumn.Car5];
            set
            {
                if (Car5 == value) return;
                SetSpeed(SpeedColumn.Car5, value);
                RaisePropertyChanged(nameof(Car5));
            }
        }

        public double RevCar5
        {
            get => _reverseSpeed[SpeedColumn.Car5];
            set
            {
                if (RevCar5 == value) return;
                SetReverseSpeed(SpeedColumn.Car5, value);
                RaisePropertyChanged(nameof(RevCar5));
            }
        }

        public bool Car5BothDirection
        {
            get => _bothDirection[SpeedColumn.Car5];
            set
            {
                if (Car5BothDirection == value) return;
                SetBothDirection(SpeedColumn.Car5, value);
                RaisePropertyChanged(nameof(Car5BothDirection));
            }
        }

        public double Car6
        {
            get => _speed[SpeedColumn.Car6];
            set
            {
                if (Car6 == value) return;
                SetSpeed(SpeedColumn.Car6, value);
                RaisePropertyChanged(nameof(Car6));
            }
        }

        public double RevCar6
        {
            get => _reverseSpeed[SpeedColumn.Car6];
            set
            {
                if (RevCar6 == value) return;
                SetReverseSpeed(SpeedColumn.Car6, value);
                RaisePropertyChanged(nameof(RevCar6));
            }
        }

        public bool Car6BothDirection
        {
            get => _bothDirection[SpeedColumn.Car6];
            set
            {
                if (Car6BothDirection == value) return;
                SetBothDirection(SpeedColumn.Car6, value);
                RaisePropertyChanged(nameof(Car6BothDirection));
            }
        }

        /// <summary>
        /// Starts null. Nothing in this class creates a list, so readers must allow for null until
        /// a caller assigns one.
        /// </summary>
        private List<RoadNetworkFeatureRestrictionContract> _roadNetworkFeatureRestrictions;

        public List<RoadNetworkFeatureRestrictionContract> RoadNetworkFeatureRestrictions
        {
            get => _roadNetworkFeatureRestrictions;
            set
            {
                // List equality is by reference. Assigning a new list with the same items still
                // notifies, while adding to or removing from the current list raises nothing.
                if (Equals(RoadNetworkFeatureRestrictions, value)) return;
                _roadNetworkFeatureRestrictions = value;
                RaisePropertyChanged(nameof(RoadNetworkFeatureRestrictions));
            }
        }
        
        /// <summary>
        /// Starts null until a geometry is assigned.
        /// </summary>
        private SqlGeometry _location;

        public SqlGeometry Location
        {
            get => _location;
            set
            {
                // The static Equals treats two nulls as equal and exactly one null as a change.
                // Otherwise it defers to the geometry's own Equals.
                if (Equals(_location, value)) return;
                _location = value;
                RaisePropertyChanged(nameof(Location));
            }
        }

        /// <summary>
        /// Returns both stored speeds for one mode as a tuple, e.g. (48, 30) for a car link with
        /// different speeds per direction. It raises nothing and ignores the flag.
        /// </summary>
        public (double speed, double reverseSpeed) GetSpeed(SpeedColumn speedColumn)
        {
            return (_speed[speedColumn],_reverseSpeed[speedColumn]);
        }

        private void SetSpeed(SpeedColumn speedColumn, double value)
        {
            // The dictionary is written before the notification so handlers that read the property
            // see the new value. The reverse copy comes last, so its handlers also see the updated
            // forward speed.
            _speed[speedColumn] = value;
            RaisePropertyChanged(SpeedName(speedColumn));
            MakeBothSpeedEqual(speedColumn);
        }

        private void SetReverseSpeed(SpeedColumn speedColumn, double value)
        {
            _reverseSpeed[speedColumn] = value;
            RaisePropertyChanged(ReverseSpeedName(speedColumn));
        }

        private void SetBothDirection(SpeedColumn speedColumn, bool value)
        {
            // The flag is stored before MakeBothSpeedEqual runs, because that method reads it to
            // decide whether to copy.
            _bothDirection[speedColumn] = value;
            RaisePropertyChanged(BothDirectionName(speedColumn));
            MakeBothSpeedEqual(speedColumn);
        }

        private void MakeBothSpeedEqual(SpeedColumn speedColumn)
        {
            // Example: flag on, forward 30, reverse 20 gives a reverse of 30 and a reverse
            // notification. With the flag off nothing changes, so the two directions can differ.
            if (!_bothDirection[speedColumn]) return;
            _reverseSpeed[speedColumn] = _speed[speedColumn];
            RaisePropertyChanged(ReverseSpeedName(speedColumn));
        }

        /// <summary>
        /// Maps a mode to the forward property name used in notifications. A SpeedColumn with no
        /// case throws ArgumentOutOfRangeException, which would surface from SetSpeed.
        /// </summary>
        private string SpeedName(SpeedColumn speedColumn)
        {
            switch (speedColumn)
            {
                case SpeedColumn.CarSpeed:
                    return nameof(CarSpeed);
                case SpeedColumn.CycleSpeed:
                    return nameof(CycleSpeed);
                case SpeedColumn.WalkSpeed:
                    return nameof(WalkSpeed);
                case SpeedColumn.Car2:
                    return nameof(Car2);
                case SpeedColumn.Car3:
                    return nameof(Car3);
                case SpeedColumn.Car4:
                    return nameof(Car4);
                case SpeedColumn.Car5:
                    return nameof(Car5);
                case SpeedColumn.Car6:
                    return nameof(Car6);
                default:
                    throw new ArgumentOutOfRangeException(nameof(speedColumn), speedColumn, null);
            }

        }

        /// <summary>
        /// Used by MakeBothSpeedEqual. Car2 to Car6 map to the Rev-prefixed names and the first
        /// three modes to Reverse-prefixed ones. Each string must match its property name exactly,
        /// or bound views miss the update.
        /// </summary>
        private string ReverseSpeedName(SpeedColumn speedColumn)
        {
            switch (speedColumn)
            {
                case SpeedColumn.CarSpeed:
                    return nameof(ReverseCarSpeed);
                case SpeedColumn.CycleSpeed:
                    return nameof(ReverseCycleSpeed);
                case SpeedColumn.WalkSpeed:
                    return nameof(ReverseWalkSpeed);
                case SpeedColumn.Car2:
                    return nameof(RevCar2);
                case SpeedColumn.Car3:
                    return nameof(RevCar3);
                case SpeedColumn.Car4:
                    return nameof(RevCar4);
                case SpeedColumn.Car5:
                    return nameof(RevCar5);
                case SpeedColumn.Car6:
                    return nameof(RevCar6);
                default:
                    throw new ArgumentOutOfRangeException(nameof(speedColumn), speedColumn, null);
            }

        }

        /// <summary>
        /// Supplies the flag property names for SetBothDirection and follows the same enum coverage
        /// rule as the other two helpers.
        /// </summary>
        private string BothDirectionName(SpeedColumn speedColumn)
        {
            switch (speedColumn)
            {
                case SpeedColumn.CarSpeed:
                    return nameof(CarSpeedBothDirection);
                case SpeedColumn.CycleSpeed:
                    return nameof(CycleSpeedBothDirection);
                case SpeedColumn.WalkSpeed:
                    return nameof(WalkSpeedBothDirection);
                case SpeedColumn.Car2:
                    return nameof(Car2BothDirection);
                case SpeedColumn.Car3:
                    return nameof(Car3BothDirection);
                case SpeedColumn.Car4:
                    return nameof(Car4BothDirection);
                case SpeedColumn.Car5:
                    return nameof(Car5BothDirection);
                case SpeedColumn.Car6:
                    return nameof(Car6BothDirection);
                default:
                    throw new ArgumentOutOfRangeException(nameof(speedColumn), speedColumn, null);
            }
        }
    }
}
