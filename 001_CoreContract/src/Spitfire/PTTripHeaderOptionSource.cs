/*
 * Options for a public transport trip-planning run: construction always sets the calculation mode
 * and copies the working period and frequency type from the LA section of the current settings.
 * XmlSerializer also runs this parameterless constructor, so deserialized values then overwrite
 * the loaded defaults.
 */
using System;

using Core.Common;
using Core.Common.Enumerations;

using GalaSoft.MvvmLight.CommandWpf;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class PTTripHeaderOptionSource : BaseCalculationOptionSource
    {
        private DemographicReportOutputType _reportOutputType;
        public DemographicReportOutputType ReportOutputType
        {
            get { return _reportOutputType; }
            set
            {
                if (_reportOutputType == value) return;
                _reportOutputType = value;
                RaisePropertyChanged();
            }
        }
        public PTTripHeaderOptionSource()
        {
            CalculationMode = CalculationMode.PublicTransportTripPlanning;
            LoadSettings();
        }

        private void LoadSettings()
        {
            var settings = ApplicationLifeTimeService.CurrentSettings.LACalculationSettings;

            WorkingPeriodWeekDay = settings.WorkingPeriodWeekDay;
            // The departure and arrival times are read through .Value, so the settings must hold
            // them.
            WorkingPeriodDepartureTime = settings.WorkingPeriodDepartureTime.Value;
            WorkingPeriodArrivalTime = settings.WorkingPeriodArrivalTime.Value;
            FrequencyType = settings.FrequencyType;
        }
    }
}
