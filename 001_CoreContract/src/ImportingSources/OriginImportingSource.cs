/*
 * An OD import source for origins that adds a weight factor column choice.
 */
using System;
using Core.Common.Enumerations;

namespace Core.Contract.ImportingSources
{
    [Serializable]
    public class OriginImportingSource : ODImportingSource
    {
        private string _weightFactorColumn;

        public string WeightFactorColumn
        {
            get => _weightFactorColumn;
            set
            {
                if (string.Equals(_weightFactorColumn, value))
                    return;

                _weightFactorColumn = value;
                OnPropertyChanged(nameof(WeightFactorColumn));
            }
        }

        public OriginImportingSource()
        {
            // Runs after the base constructor has set Type to None, so every new origin source
            // ends up as Origins.
            Type = ImportType.Origins;
        }
    }
}
