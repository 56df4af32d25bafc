/*
 * Holds the editable state of one road link for a map properties panel and keeps its direction
 * flags and turn restrictions in step with the feature contract underneath. Assigning
 * RoadNetworkFeatureContract is the entry point. It re-raises the direction properties, drops
 * one-way entries from the contract's restrictions, and maps the rest through AutoMapper into
 * child restriction models. Each child gets the shared neighbour list and is subscribed to, and
 * when it picks a neighbour link its event is forwarded unchanged by the parent. Choosing a road
 * type copies that type's speeds onto the contract. A flat class carries the same link fields with
 * the location as a string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AutoMapper;
using Basemap.IO.Contract.GMLRoad;
using Core.Contract.Extensions;
using PointMap.Wpf;
using Spitfire.Contract;
using Microsoft.SqlServer.Types;
using ThinkGeo.Core;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// Direction is an int on the contract: 0 reads as two-way, while 1 and -1 are the two one-way
    /// states. SpeedLabel, IsOneWay, AtoB and BtoA are all computed from it, so every setter that
    /// writes Direction raises the others.
    /// </summary>
    public class RoadNetworkFeaturePropertiesModel : ObservableObject
    {
        #region events

        /// <summary>
        /// Raised with the restriction model as sender whenever a subscribed restriction picks a
        /// neighbour; the pair holds that neighbour's link id and head value.
        /// </summary>
        public event EventHandler<Pair<string, int>> NeighboursRoadLinkIdChanged;

        #endregion events

        #region private properties

        private RoadTypeContract _selectedRoadType;
        private RoadNetworkFeatureContract _roadNetworkFeatureContract;
        /// <summary>
        /// Each entry pairs a head value (Key, compared with a restriction's EffectedHead) with a
        /// tuple whose Item1 becomes the neighbour link id and Item4 the neighbour's head value;
        /// Item2 and Item3 are not read by these classes.
        /// </summary>
        private List<Pair<int, Tuple<string, string, MultilineShape, int>>> _neighboursRoadLinks;
        #endregion private properties

        #region public properties

        public string SpeedLabel
        {
            get
            {
                // Example: Direction 1 gives "Speed B->A", while 0 or -1 give "Speed A->B".
                return this.RoadNetworkFeatureContract.Direction != 1 ? "Speed A->B" : "Speed B->A";
            }
        }

        public bool IsOneWay
        {
            get
            {
                // Any nonzero Direction counts as one-way; setting true writes 1 and setting false
                // writes 0.
                return this.RoadNetworkFeatureContract.Direction != 0;
            }
            set
            {
                // The early return stops a repeated true from overwriting a -1 Direction with 1.
                if (IsOneWay == value) return;
                this.RoadNetworkFeatureContract.Direction = value == false ? 0 : 1;
                // These three are computed from Direction and have no setter call of their own
                // here, so they are raised explicitly to refresh bindings.
                RaisePropertyChanged(() => SpeedLabel);
                RaisePropertyChanged(() => AtoB);
                RaisePropertyChanged(() => BtoA);
                OnPropertyChanged(nameof(IsOneWay));
            }
        }
        public int AtoB
        {
            get
            {
                // Returns 1 only for Direction -1; together with BtoA, Direction 0 makes both 0.
                return this.RoadNetworkFeatureContract.Direction != -1 ? 0 : 1;
            }
            set
            {
                if (AtoB == value) return;
                this.RoadNetworkFeatureContract.Direction = value == 1 ? -1 : 0;
                RaisePropertyChanged(() => SpeedLabel);
                RaisePropertyChanged(() => IsOneWay);
                RaisePropertyChanged(() => BtoA);
                OnPropertyChanged(nameof(AtoB));
            }
        }
        public int BtoA
        {
            get
            {
                // Returns 1 only for Direction 1.
                return this.RoadNetworkFeatureContract.Direction != 1 ? 0 : 1;
            }
            set
            {
                if (BtoA == value) return;
                this.RoadNetworkFeatureContract.Direction = value == 1 ? 1 : 0;
                RaisePropertyChanged(() => SpeedLabel);
                RaisePropertyChanged(() => IsOneWay);
                RaisePropertyChanged(() => AtoB);
                OnPropertyChanged(nameof(BtoA));
            }
        }


        public List<Pair<int,Tuple<string,string,MultilineShape,int>>> NeighboursRoadLinks
        {
            get => _neighboursRoadLinks;
            set
            {
                // Equals compares the list reference, so adding items to the same list raises
                // nothing. Restrictions already built keep the reference they were given when the
                // contract was assigned.
                if (Equals(NeighboursRoadLinks, value)) return;
                _neighboursRoadLinks = value;
                OnPropertyChanged(nameof(NeighboursRoadLinks));
            }
        }

        private Mode _mode;

        public Mode Mode
        {
            get => _mode;
            set
            {
                if (_mode == value) return;
                _mode = value;
                OnPropertyChanged(nameof(Mode));
            }
        }

        private ObservableCollection<RoadNetworkFeatureRestrictionPropertiesModel> _notOneWayRestrictions;

        public ObservableCollection<RoadNetworkFeatureRestrictionPropertiesModel> NotOneWayRestrictions
        {
            get => _notOneWayRestrictions;
            set
            {
                if (Equals(NotOneWayRestrictions, value)) return;
                _notOneWayRestrictions = value;
                OnPropertyChanged(nameof(NotOneWayRestrictions));
            }
        }

        private int _roadNetworkId;
        public int RoadNetworkId
        {
            get => _roadNetworkId;
            set
            {
                if (_roadNetworkId == value) return;
                _roadNetworkId = value;
                OnPropertyChanged(nameof(RoadNetworkId));
            }
        }

        private ObservableCollection<RoadTypeContract> _roadTypes;

        public ObservableCollection<RoadTypeContract> RoadTypes
        {
            get => _roadTypes;
            set
            {
                if (Equals(RoadTypes, value)) return;
                _roadTypes = value;
                OnPropertyChanged(nameof(RoadTypes));
            }
        }

        public RoadTypeContract SelectedRoadType
        {
            get => _selectedRoadType;
            set
            {
                if (Equals(_selectedRoadType, value)) return;

                _selectedRoadType = value;

                OnPropertyChanged(nameof(SelectedRoadType));

                // Null clears the selection only; speeds already on the contract stay as they are.
                if (value == null) return;


                // Copies every forward and reverse speed (car, the numbered car classes, cycle and
                // walk) from the road type, overwriting the link's own values. Reselecting the
                // same type is stopped by the Equals check above, so it does not restore edited
                // speeds.
                this.RoadNetworkFeatureContract.CarSpeed = value.CarSpeed;
                this.RoadNetworkFeatureContract.ReverseCarSpeed = value.ReverseCarSpeed;

                this.RoadNetworkFeatureContract.CarSpeed = value.CarSpeed;
                this.RoadNetworkFeatureContract.ReverseCarSpeed = value.ReverseCarSpeed;
                this.RoadNetworkFeatureContract.Car2 = value.Car2;
                this.RoadNetworkFeatureContract.RevCar2 = value.RevCar2;
                this.RoadNetworkFeatureContract.Car3 = value.Car3;
                this.RoadNetworkFeatureContract.RevCar3 = value.RevCar3;
                this.RoadNetworkFeatureContract.Car4 = value.Car4;
                this.RoadNetworkFeatureContract.RevCar4 = value.RevCar4;
                this.RoadNetworkFeatureContract.Car5 = value.Car5;
                this.RoadNetworkFeatureContract.RevCar5 = value.RevCar5;
                this.RoadNetworkFeatureContract.Car6 = value.Car6;
                this.RoadNetworkFeatureContract.RevCar6 = value.RevCar6;
                this.RoadNetworkFeatureContract.CycleSpeed = value.CycleSpeed;
                this.RoadNetworkFeatureContract.ReverseCycleSpeed = value.ReverseCycleSpeed;
                this.RoadNetworkFeatureContract.WalkSpeed = value.WalkSpeed;
                this.RoadNetworkFeatureContract.ReverseWalkSpeed = value.ReverseWalkSpeed;

            }
        }

        private SqlGeometry _selectedGeometry;

        public SqlGeometry Location
        {
            get => _selectedGeometry;
            set
            {
                if (Equals(_selectedGeometry, value)) return;
                _selectedGeometry = value;
                OnPropertyChanged(nameof(Location));
            }
        }


        /// <summary>
        /// NeighboursRoadLinks should be assigned first. This setter hands the current list
        /// reference to every restriction, and a restriction with SecondLinkId set reads
        /// NeighboursRoadLinkIds, whose Where throws ArgumentNullException on a null list. The new
        /// contract must not be null, since its restrictions are read right after it is stored.
        /// </summary>
        public RoadNetworkFeatureContract RoadNetworkFeatureContract
        {
            get => _roadNetworkFeatureContract;
            set
            {
                if (Equals(_roadNetworkFeatureContract, value)) return;
                _roadNetworkFeatureContract = value;

                // Raised before restrictions are rebuilt, so direction bindings update even when
                // the contract has no restriction list.
                OnPropertyChanged(nameof(SpeedLabel));

                OnPropertyChanged(nameof(IsOneWay));

                OnPropertyChanged(nameof(AtoB));
                OnPropertyChanged(nameof(BtoA));

                OnPropertyChanged(nameof(RoadNetworkFeatureContract));

                // With no restriction list the setter stops here, after unsubscribing and clearing
                // any existing NotOneWayRestrictions, as on a model that never had a list.
                if (_roadNetworkFeatureContract.RoadNetworkFeatureRestrictions == null)
                {
                    if (NotOneWayRestrictions != null)
                    {
                        foreach (var restrictionPropertiesModel in NotOneWayRestrictions)
                            restrictionPropertiesModel.NeighboursRoadLinkIdChanged -= RestrictionOnNeighboursRoadLinkIdChanged;
                        NotOneWayRestrictions = null;
                    }
                    return;
                }

                // Entries whose Instruction is OneWay are left out, which matches the child's
                // Instructions list that never offers OneWay.
                var list = _roadNetworkFeatureContract.RoadNetworkFeatureRestrictions.Where(r => r.Instruction.Value != (int) Instruction.OneWay);

                if (NotOneWayRestrictions != null)
                    foreach (var restrictionPropertiesModel in NotOneWayRestrictions)
                    {
                        // Handlers come off the outgoing models first, so a model still held
                        // elsewhere can no longer raise NeighboursRoadLinkIdChanged through this
                        // object.
                        restrictionPropertiesModel.NeighboursRoadLinkIdChanged -= RestrictionOnNeighboursRoadLinkIdChanged;
                    }

                // AutoMapper builds new model instances, and this class writes no edits on them
                // back to the contract's restriction list.
                NotOneWayRestrictions = Mapper.Map<ObservableCollection<RoadNetworkFeatureRestrictionPropertiesModel>>(list);

                foreach (var restriction in NotOneWayRestrictions)
                {
                    restriction.AllNeighboursRoadLinks = NeighboursRoadLinks;

                    // Preselection runs before the handler is attached, so restoring a saved
                    // neighbour does not raise the parent event. The match is on link id only and
                    // takes the first entry. If none matches, null is passed and the setter leaves
                    // SecondLinkId unchanged.
                    if (restriction.SecondLinkId != null)
                        restriction.SelectedNeighboursRoadLinkId = restriction.NeighboursRoadLinkIds.FirstOrDefault(rr => rr.Key == restriction.SecondLinkId);

                    restriction.NeighboursRoadLinkIdChanged += RestrictionOnNeighboursRoadLinkIdChanged;
                }


            }
        }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Requires NotOneWayRestrictions to exist, which happens only once a contract with a
        /// restriction list has been assigned. Subscribing first means picks on the new model are
        /// forwarded like those on loaded ones.
        /// </summary>
        public void AddNewRestriction(RoadNetworkFeatureRestrictionPropertiesModel restrictionPropertiesModel)
        {
            restrictionPropertiesModel.NeighboursRoadLinkIdChanged += RestrictionOnNeighboursRoadLinkIdChanged;
            NotOneWayRestrictions.Add(restrictionPropertiesModel);
        }

        #endregion

        #region private methods

        public void RemoveRestriction(RoadNetworkFeatureRestrictionPropertiesModel restrictionPropertiesModel)
        {
            // Unsubscribing means a removed model can no longer raise the parent event.
            restrictionPropertiesModel.NeighboursRoadLinkIdChanged -= RestrictionOnNeighboursRoadLinkIdChanged;
            NotOneWayRestrictions.Remove(restrictionPropertiesModel);
        }

        /// <summary>
        /// Passes the child's sender through rather than this object, so handlers can tell which
        /// restriction changed.
        /// </summary>
        private void RestrictionOnNeighboursRoadLinkIdChanged(object sender, Pair<string,int> e)
        {
            NeighboursRoadLinkIdChanged?.Invoke(sender, e);
        }
        #endregion private methods

        #region constructor

        public RoadNetworkFeaturePropertiesModel()
        {
            Mode = Mode.Edit;
            // An empty contract is set at once because SpeedLabel, IsOneWay, AtoB and BtoA
            // dereference it and would throw on null when first bound.
            RoadNetworkFeatureContract = new RoadNetworkFeatureContract();
            RoadTypes = new ObservableCollection<RoadTypeContract>();
            RaisePropertyChanged(() => SpeedLabel);
        }

        #endregion constructor
    }


    /// <summary>
    /// Adds enum views of the contract's int Instruction and EffectedHead, plus the neighbour links
    /// offered as the second link, filtered by EffectedHead.
    /// </summary>
    public class RoadNetworkFeatureRestrictionPropertiesModel : RoadNetworkFeatureRestrictionContract
    {
        #region events

        public event EventHandler<Pair<string, int>> NeighboursRoadLinkIdChanged;

        #endregion events


        #region public properties

        private List<Pair<int, Tuple<string, string, MultilineShape, int>>> _neighboursRoadLinks;

        /// <summary>
        /// OneWay is excluded so this chooser offers only the instructions the parent keeps.
        /// </summary>
        public static List<Instruction> Instructions => Extensions.Extensions.GetValues<Instruction>().Where(i=>i !=Basemap.IO.Contract.GMLRoad.Instruction.OneWay).ToList();

        public List<Orientation> Heads => Extensions.Extensions.GetValues<Orientation>().ToList();

        public Instruction InstructionString
        {
            get { return (Instruction)this.Instruction; }
            set
            {
                if (InstructionString == value) return;
                Instruction = (int)value;
                OnPropertyChanged(nameof(InstructionString));
            }
        }

        public Orientation EffectedHeadString
        {
            get { return (Orientation)this.EffectedHead; }
            set
            {
                if (EffectedHeadString == value) return;
                EffectedHead = (int)value;
                // NeighboursRoadLinkIds filters on EffectedHead, so changing the head raises it to
                // rebuild the pick list; the current SecondLinkId is not cleared.
                RaisePropertyChanged(() => NeighboursRoadLinkIds);
                OnPropertyChanged(nameof(EffectedHeadString));
            }
        }


        public List<Pair<int, Tuple<string, string, MultilineShape, int>>> AllNeighboursRoadLinks
        {
            get => _neighboursRoadLinks;
            set
            {
                if (Equals(AllNeighboursRoadLinks, value)) return;
                _neighboursRoadLinks = value;
                OnPropertyChanged(nameof(NeighboursRoadLinkIds));
                OnPropertyChanged(nameof(AllNeighboursRoadLinks));
            }
        }


        /// <summary>
        /// Rebuilt on every read. Example: with EffectedHead 1 only entries with Key 1 stay, and
        /// (1, ("L7", _, _, 2)) becomes the pair ("L7", 2). Needs AllNeighboursRoadLinks and
        /// EffectedHead to be non-null.
        /// </summary>
        public List<Pair<string, int>> NeighboursRoadLinkIds =>
            AllNeighboursRoadLinks.Where(n => n.Key == EffectedHead.Value).Select(n => new Pair<string, int>(n.Value.Item1, n.Value.Item4)).ToList();

        public Pair<string, int> SelectedNeighboursRoadLinkId
        {
            get
            {
                // Built fresh from SecondLinkId and SecondLinkEffectedHead on every read; if
                // either is null an empty pair is returned instead of null.
                if (SecondLinkId != null)
                {
                    if (SecondLinkEffectedHead != null)
                        return new Pair<string, int>(SecondLinkId, (int)SecondLinkEffectedHead);
                }
                return new Pair<string, int>();
            }
            set
            {
                if (Equals(SelectedNeighboursRoadLinkId, value)) return;

                // Null leaves the stored ids alone. A non-null pick writes both ids and raises
                // NeighboursRoadLinkIdChanged with this model as sender before the property
                // change.
                if (value != null)
                {
                    SecondLinkId = value.Key;
                    SecondLinkEffectedHead = value.Value;
                    NeighboursRoadLinkIdChanged?.Invoke(this, value);

                }

                OnPropertyChanged(nameof(SelectedNeighboursRoadLinkId));


            }
        }

        #endregion public properties
    }


    /// <summary>
    /// Flat copy of a road link's fields in which Location is a string, not the SqlGeometry used by
    /// the view model.
    /// </summary>
    public class RoadNetworkFeatureWithStringLocation
    {
        #region public properties

        public int RoadNetworkId { get; set; }
        public int RoadFeatureId { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public int? Nature { get; set; }
        public int? Type { get; set; }
        public int? AGradeSeparation { get; set; }
        public int? BGradeSeparation { get; set; }
        public double Length { get; set; }
        public string RoadLinkId { get; set; }
        public int Code { get; set; }
        public int Direction { get; set; }
        public double CarSpeed { get; set; }
        public double ReverseCarSpeed { get; set; }
        public double Car2 { get; set; }
        public double RevCar2 { get; set; }
        public double Car3 { get; set; }
        public double RevCar3 { get; set; }
        public double Car4 { get; set; }
        public double RevCar4 { get; set; }
        public double Car5 { get; set; }
        public double RevCar5 { get; set; }
        public double Car6 { get; set; }
        public double RevCar6 { get; set; }
        public double WalkSpeed { get; set; }
        public double ReverseWalkSpeed { get; set; }
        public double CycleSpeed { get; set; }
        public double ReverseCycleSpeed { get; set; }
        public string Location { get; set; }

        #endregion public properties

    }
}
