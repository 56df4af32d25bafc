/*
 * Adds census-specific state to an origin: named fields holding pairs, a census id, a dummy flag
 * and a total cost. Each setter returns early when the new value equals the stored one, so bound
 * views are notified only on a real change.
 */
using System.Collections.Generic;

namespace Core.Contract.Spitfire.Demographic
{
    public class CensusOriginContract : OriginContract
    {
        private Dictionary<string, Pair<string, double>> _fields;
        private int _id;
        private bool _isDummy;
        private double _TotalCost;

        public Dictionary<string, Pair<string, double>> Fields
        {
            get => _fields;
            set
            {
                // This compares dictionary references, so adding or changing entries in the
                // existing dictionary raises no notice; only assigning a different dictionary
                // does.
                if (Equals(Fields, value)) return;
                _fields = value;
                OnPropertyChanged();
            }
        }

        public int CensusId
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged();
            }
        }

        public bool IsDummy
        {
            get => _isDummy;
            set
            {
                if (_isDummy == value) return;
                _isDummy = value;
                OnPropertyChanged();
            }
        }

        public double TotalCost
        {
            get => _TotalCost;
            set
            {
                // Exact double equality: any difference, however small, counts as a change and
                // notifies.
                if (_TotalCost == value) return;
                _TotalCost = value;
                OnPropertyChanged();
            }
        }

        public CensusOriginContract()
        {
            // Assigned through the setter, which raises a notice because the null field differs
            // from the new empty dictionary.
            Fields = new Dictionary<string, Pair<string, double>>();
        }
    }
}
