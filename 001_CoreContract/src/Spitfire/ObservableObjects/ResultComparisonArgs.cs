/*
 * Holds the choices for comparing two calculation results. The first result is picked from the
 * full list; the second list is derived from that pick and offers only results that share its
 * origin and destination headers but have a different header id. Selecting or replacing the first
 * result re-raises the derived list and the selection flag so bound pickers refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Common.Enumerations;
using PointMap.Wpf;

namespace Core.Contract.Spitfire.ObservableObjects
{
    public sealed class ResultComparisonArgs : ObservableObject
    {
        private IResultHeaderContract _selectedResult1;
        private string _name;
        private IEnumerable<IResultHeaderContract> _results1;
        private IResultHeaderContract _selectedResult2;
        private ComparisonModes _comparisonMode;
        private bool _returnClosestDestinationOnly;

        /// <summary>
        /// Only the first list is filled here; nothing is selected yet, so Results2 starts empty
        /// and Result1IsSelected is false.
        /// </summary>
        public ResultComparisonArgs(CalculationMode calculationMode, IEnumerable<IResultHeaderContract> resultHeaderContracts)
        {
            CalculationMode = calculationMode;
            Results1 = resultHeaderContracts;
            RaisePropertyChanged(() => Results1);
        }

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value)) return;
                _name = value;
                OnPropertyChanged();
            }
        }

        public CalculationMode CalculationMode { get; }

        public IEnumerable<IResultHeaderContract> Results1
        {
            get => _results1;
            set
            {
                // Replacing the source list also notifies Results2, which is filtered from it.
                if (Equals(Results1, value)) return;
                _results1 = value;
                OnPropertyChanged(nameof(Results2));
                OnPropertyChanged(nameof(Results1));
            }
        }

        /// <summary>
        /// A new filtered list is built on every read. Example: with result 1 having origin 3,
        /// destination 7 and header 10, a result with (3, 7, 11) is kept, while (3, 7, 10) and (3,
        /// 8, 12) are dropped. With no first selection the list is empty. Reading this while
        /// Results1 is null throws.
        /// </summary>
        public IEnumerable<IResultHeaderContract> Results2
        {
            get
            {
                return Results1.Where(r => _selectedResult1 != null
                                       && r.DestinationHeaderId == _selectedResult1.DestinationHeaderId
                                       && r.OriginHeaderId == _selectedResult1.OriginHeaderId
                                       && r.HeaderId != _selectedResult1.HeaderId).ToList();
            }
        }

        /// <summary>
        /// Results2 and Result1IsSelected both depend on this value, so they are re-raised with it.
        /// SelectedResult2 is left as it is.
        /// </summary>
        public IResultHeaderContract SelectedResult1
        {
            get => _selectedResult1;
            set
            {
                if (Equals(_selectedResult1, value)) return;
                _selectedResult1 = value;
                OnPropertyChanged(nameof(Results2));
                OnPropertyChanged(nameof(Result1IsSelected));
                OnPropertyChanged(nameof(SelectedResult1));
                RaisePropertyChanged(() => Result1IsSelected);
                RaisePropertyChanged(() => Results2);
            }
        }

        public IResultHeaderContract SelectedResult2
        {
            get => _selectedResult2;
            set
            {
                if (Equals(_selectedResult2, value)) return;
                _selectedResult2 = value;
                OnPropertyChanged();
            }
        }

        public ComparisonModes ComparisonMode
        {
            get => _comparisonMode;
            set
            {
                if (_comparisonMode == value) return;
                _comparisonMode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Derived only from SelectedResult1, whose setter raises its notice.
        /// </summary>
        public bool Result1IsSelected => SelectedResult1 != null;

        public bool ReturnClosestDestinationOnly
        {
            get => _returnClosestDestinationOnly;
            set
            {
                if (_returnClosestDestinationOnly == value) return;
                _returnClosestDestinationOnly = value;
                OnPropertyChanged();
            }
        }
    }
}
