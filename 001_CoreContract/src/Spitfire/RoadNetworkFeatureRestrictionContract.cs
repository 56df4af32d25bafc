/*
 * Describes one restriction on a road network feature: the network, the feature, the restriction's
 * own id, an optional instruction and affected head, and an optional second link with its affected
 * head. Every setter stores the value and raises the base class's OnPropertyChanged only when the
 * value really differs. The type is serializable and its nullable members keep "not set" apart
 * from 0.
 */
using System;
using System.ComponentModel;
using PointMap.Wpf;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class RoadNetworkFeatureRestrictionContract : ObservableObject
    {
        #region Properties

        /// <summary>
        /// The three integer ids start at 0 and notify only on a real change.
        /// </summary>
        public int RoadNetworkId
        {
            get { return this._roadNetworkId; }
            set
            {
                if (this._roadNetworkId == value)
                {
                    return;
                }
                this._roadNetworkId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("RoadNetworkId"));
            }
        }

        public int RoadFeatureId
        {
            get { return this._roadFeatureId; }
            set
            {
                if (this._roadFeatureId == value)
                {
                    return;
                }
                this._roadFeatureId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("RoadFeatureId"));
            }
        }

        public int RoadNetworkFeatureRestrictionId
        {
            get { return this._roadNetworkFeatureRestrictionId; }
            set
            {
                if (this._roadNetworkFeatureRestrictionId == value)
                {
                    return;
                }
                this._roadNetworkFeatureRestrictionId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("RoadNetworkFeatureRestrictionId"));
            }
        }

        /// <summary>
        /// The lifted == on int? treats null and null as equal and null and 0 as unequal, so
        /// clearing a value of 5 to null raises one event, and a second null raises none.
        /// </summary>
        public int? Instruction
        {
            get { return this._instruction; }
            set
            {
                // This compares through the getter instead of the field; both read the same value.
                if (this.Instruction == value)
                {
                    return;
                }
                this._instruction = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Instruction"));
            }
        }

        /// <summary>
        /// Null means no affected head was given; 0 is a distinct value that is stored and
        /// notified.
        /// </summary>
        public int? EffectedHead
        {
            get { return this._effectedHead; }
            set
            {
                if (this.EffectedHead == value)
                {
                    return;
                }
                this._effectedHead = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("EffectedHead"));
            }
        }

        /// <summary>
        /// The second link id is a string compared ordinally, so "a1" and "A1" count as different
        /// links, and null differs from an empty string.
        /// </summary>
        public string SecondLinkId
        {
            get { return this._secondLinkId; }
            set
            {
                if (string.Equals(this._secondLinkId, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._secondLinkId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SecondLinkId"));
            }
        }

        /// <summary>
        /// Uses the same nullable comparison as Instruction, so null and 0 are kept apart.
        /// </summary>
        public int? SecondLinkEffectedHead
        {
            get { return this._secondLinkEffectedHead; }
            set
            {
                if (this.SecondLinkEffectedHead == value)
                {
                    return;
                }
                this._secondLinkEffectedHead = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SecondLinkEffectedHead"));
            }
        }

        #endregion

        private int _roadNetworkId;

        private int _roadFeatureId;

        private int _roadNetworkFeatureRestrictionId;

        /// <summary>
        /// The nullable fields start as null, not 0, on a new instance.
        /// </summary>
        private int? _instruction;

        private int? _effectedHead;

        private string _secondLinkId;

        private int? _secondLinkEffectedHead;
    }
}
