/*
 * Describes a public transport network import from a CSV file: the file path, the columns that
 * carry stop identifiers and names, and the existing network header that is selected. The
 * constructor stores the supplied header list and preselects its first entry. Selecting a network
 * pushes that network's description into the inherited header fields, and also its name when the
 * mode is Replace. Every setter returns early on an unchanged value before notifying.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Common.Enumerations;
using Core.Common.Extensions;
using Core.Contract.Spitfire;

namespace Core.Contract.ImportingSources
{
    public  class PTNetworkCSVImportingSource: ImportingSource
    {
        private SpitfirePTNetwork _selectedPtNetwork;
        private string _stopIdColumn;
        private string _stopNameColumn;
        private List<SpitfirePTNetwork> _ptNetworkHeaders;
        public PTNetworkCSVImportingSource(List<SpitfirePTNetwork> ptNetworkHeaders)
        {
            Type = ImportType.PtNetworkCSV;
            ShowImportMode = true;
            PTNetworkHeaders = ptNetworkHeaders;
            // A null or empty list gives null here; because the backing field already starts null,
            // the selection setter then returns early and leaves HeaderDescription and HeaderName
            // untouched.
            SelectedPTNetwork = PTNetworkHeaders?.FirstOrDefault();
        }

        public string StopIdColumn
        {
            get
            {
                return _stopIdColumn;
            }
            set
            {
                if (string.Equals(_stopIdColumn, value, System.StringComparison.Ordinal)) return;
                _stopIdColumn = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(StopIdColumn)));
            }
        }
        public string StopNameColumn
        {
            get
            {
                return _stopNameColumn;
            }
            set
            {
                if (string.Equals(_stopNameColumn, value, System.StringComparison.Ordinal)) return;
                _stopNameColumn = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(StopNameColumn)));
            }
        }

        /// <summary>
        /// Each read builds a new array holding every PTNetworkImportMode value.
        /// </summary>
        public System.Array PTNetworkImportModes => typeof(PTNetworkImportMode).GetEnumValues();

        public List<SpitfirePTNetwork> PTNetworkHeaders
        {
            get
            {
                return _ptNetworkHeaders;
            }
            set
            {
                // The static Equals on List instances compares references, so assigning a new list
                // with the same networks still notifies, while reassigning the same list does not.
                if (Equals(PTNetworkHeaders, value)) return;
                _ptNetworkHeaders = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PTNetworkHeaders)));
            }
        }

        public SpitfirePTNetwork SelectedPTNetwork
        {
            get
            {
                return _selectedPtNetwork;
            }
            set
            {
                if (Equals(_selectedPtNetwork, value)) return;
                _selectedPtNetwork = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedPTNetwork)));
                RaisePropertyChanged(() => SelectedPTNetwork);
                // A null selection yields an empty description rather than null.
                HeaderDescription = _selectedPtNetwork?.Description ?? string.Empty;
                // HeaderName takes the network's name only when SelectedImportType is Replace and
                // is cleared otherwise; this setter recomputes it only when the selection changes,
                // not when the mode does.
                HeaderName = SelectedImportType == PTNetworkImportMode.Replace ? _selectedPtNetwork?.Name : string.Empty;
            }
        }

        private string _filePath;
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (string.Equals(_filePath, value, System.StringComparison.Ordinal)) return;
                _filePath = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FilePath)));
            }
        }
    }
}
