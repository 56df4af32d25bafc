/*
 * Collects the settings for a demographic run: selectable census fields, time bands, output type,
 * report format, file names, contour cell size, number of people and calculation option. Every
 * setter returns early on an unchanged value and then raises a notice by name; OutputType also
 * re-raises the two enabled flags derived from it. The parameterless constructor sets the
 * defaults, and the second one chains to it and then replaces the field list. Setting
 * CalculationMode rebuilds the time bands, so it should be set before bands are edited.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Core.Common.Enumerations;
using Core.Contract.Spitfire.Args;
using PointMap.Helpers;

namespace Core.Contract.Spitfire.ObservableObjects
{
    public class DemographicReportArgs : BaseArgs
    {
        private ReportCalculationOptions _calculationOption;
        private ObservableCollection<SelectionItem<CensusFieldInfo>> _censusFieldNames;
        private int _contourCellSize;
        private string _filename;
        private string _cencusToOriginFilename;
        private string _contourPointsByDestinationFilename;
        private ObservableCollection<DemographicReportTimeArgs> _demographicReportTimeArgses;
        private int _numberOfPeople;
        private bool _openReport;
        private OutputReportOptions _outputReportOption;
        private DemographicReportOutputType _outputType;
        private CalculationMode _CalculationMode;

        public ReportCalculationOptions CalculationOption
        {
            get => _calculationOption;
            set
            {
                if (_calculationOption == value) return;
                _calculationOption = value;
                RaisePropertyChanged(nameof(CalculationOption));
            }
        }

        public ObservableCollection<SelectionItem<CensusFieldInfo>> CensusFieldNames
        {
            get => _censusFieldNames;
            set
            {
                // Reference comparison: adding or removing items in the same collection does not
                // pass through here; the collection's own events cover that.
                if (Equals(CensusFieldNames, value)) return;
                _censusFieldNames = value;
                RaisePropertyChanged(nameof(CensusFieldNames));
            }
        }

        public int ContourCellSize
        {
            get => _contourCellSize;
            set
            {
                if (_contourCellSize == value) return;
                _contourCellSize = value;
                RaisePropertyChanged(nameof(ContourCellSize));
            }
        }

        public string Filename
        {
            get => _filename;
            set
            {
                if (string.Equals(_filename, value)) return;
                _filename = value;
                RaisePropertyChanged(nameof(Filename));
            }
        }

        public string CencusToOriginFilename
        {
            get => _cencusToOriginFilename;
            set
            {
                if (string.Equals(_cencusToOriginFilename, value)) return;
                _cencusToOriginFilename = value;
                RaisePropertyChanged(nameof(CencusToOriginFilename));
            }
        }

        public string ContourPointsByDestinationFilename
        {
            get => _contourPointsByDestinationFilename;
            set
            {
                if (string.Equals(_contourPointsByDestinationFilename, value)) return;
                _contourPointsByDestinationFilename = value;
                RaisePropertyChanged(nameof(ContourPointsByDestinationFilename));
            }
        }

        public ObservableCollection<DemographicReportTimeArgs> DemographicReportTimeArgses
        {
            get => _demographicReportTimeArgses;
            set
            {
                // Replacing the collection notifies bound views, which then need to attach to the
                // new instance's change events.
                if (Equals(DemographicReportTimeArgses, value)) return;
                _demographicReportTimeArgses = value;
                RaisePropertyChanged(nameof(DemographicReportTimeArgses));
            }
        }

        /// <summary>
        /// Both flags come from OutputType alone, and at most one of them is true at a time.
        /// </summary>
        public bool IsContourEnabled => OutputType == DemographicReportOutputType.ContourMap;

        public bool IsReportEnabled => OutputType == DemographicReportOutputType.Report;

        public int NumberOfPeople
        {
            get => _numberOfPeople;
            set
            {
                if (_numberOfPeople == value) return;
                _numberOfPeople = value;
                RaisePropertyChanged(nameof(NumberOfPeople));
            }
        }

        public bool OpenReport
        {
            get => _openReport;
            set
            {
                if (_openReport == value) return;
                _openReport = value;
                RaisePropertyChanged(nameof(OpenReport));
            }
        }

        public OutputReportOptions OutputReportOption
        {
            get => _outputReportOption;
            set
            {
                if (_outputReportOption == value) return;
                _outputReportOption = value;
                RaisePropertyChanged(nameof(OutputReportOption));
            }
        }

        public DemographicReportOutputType OutputType
        {
            get => _outputType;
            set
            {
                if (_outputType == value) return;
                _outputType = value;
                RaisePropertyChanged(nameof(IsContourEnabled));
                RaisePropertyChanged(nameof(IsReportEnabled));
                RaisePropertyChanged(nameof(OutputType));
            }
        }

        public IResultHeaderContract ResultHeaderContract { get; set; }

        /// <summary>
        /// Defaults: report opens after the run, cell size 100, plain report output in HTML, 50
        /// people and All calculation options. DemographicReportTimeArgses is not created here and
        /// stays null until CalculationMode first changes.
        /// </summary>
        public DemographicReportArgs()
        {
            // Starts empty so a view can bind to it before any census fields are supplied.
            CensusFieldNames = new ObservableCollection<SelectionItem<CensusFieldInfo>>();
            OpenReport = true;
            ContourCellSize = 100;
            OutputType = DemographicReportOutputType.Report;
            OutputReportOption = OutputReportOptions.HTML;
            NumberOfPeople = 50;
            CalculationOption = ReportCalculationOptions.All;
        }

        /// <summary>
        /// this() runs first, so the defaults are in place and the empty field list is then
        /// replaced. Each field is wrapped in a SelectionItem. A null field sequence throws inside
        /// Select.
        /// </summary>
        public DemographicReportArgs(System.Collections.Generic.IEnumerable<CensusFieldInfo> selectebaleCensusFieldNames, ResultHeaderContract resultHeaderContract) : this()
        {
            CensusFieldNames = new ObservableCollection<SelectionItem<CensusFieldInfo>>(selectebaleCensusFieldNames.Select(censusFieldInfo => new SelectionItem<CensusFieldInfo>(censusFieldInfo)));
            // No change notice is raised for this property.
            ResultHeaderContract = resultHeaderContract;
        }

        public CalculationMode CalculationMode
        {
            get => _CalculationMode;
            set
            {
                // Setting the mode to its current value, including the default before any other
                // assignment, skips the rebuild entirely.
                if (_CalculationMode == value) return;
                _CalculationMode = value;
                RaisePropertyChanged(nameof(CalculationMode));
                // Each real change discards the existing bands and any callbacks attached to them,
                // then builds a fresh collection.
                DemographicReportTimeArgses = new ObservableCollection<DemographicReportTimeArgs>();
                // Every mode except OriginToAllDestinations starts with one band from 0 to 5;
                // OriginToAllDestinations leaves the list empty.
                if (_CalculationMode != CalculationMode.OriginToAllDestinations)
                {
                    // The initializer sets FromTime and then ToTime; no callback is attached yet,
                    // so the ToTime change invokes nothing.
                    DemographicReportTimeArgses.Add(new DemographicReportTimeArgs() { FromTime = 0, ToTime = 5 });
                }
            }
        }
    }
}
