/*
 * Configures a user-supplied tile service: its address, a client id, free-form request parameters
 * and the coordinate unit, which defaults to decimal degrees. Parameters is stored as one string,
 * and GetParameters turns it into key-value pairs on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThinkGeo.Core;

namespace Core.Contract.Setting.WMSMapSetting
{
    [System.Serializable]
    public class CustomMapSetting : BaseMapSetting
    {
        private string _customUri;

        private string _clientId;

        /// <summary>
        /// Parameter text is pipe-separated key:value pairs. The default holds one pair followed by
        /// a blank segment, which GetParameters discards.
        /// </summary>
        private string _parameters = "Layers:OSM | ";

        private GeographyUnit _geographyUnit = GeographyUnit.DecimalDegree;

        public string CustomUri
        {
            get => _customUri;
            set
            {
                if (string.Equals(_customUri, value, StringComparison.Ordinal))
                    return;

                _customUri = value;
                RaisePropertyChanged(nameof(CustomUri));
            }
        }

        public string ClientId
        {
            get => _clientId;
            set
            {
                if (string.Equals(_clientId, value, StringComparison.Ordinal))
                    return;

                _clientId = value;
                RaisePropertyChanged(nameof(ClientId));
            }
        }

        public string Parameters
        {
            get => _parameters;
            set
            {
                if (string.Equals(_parameters, value, StringComparison.Ordinal))
                    return;

                _parameters = value;
                RaisePropertyChanged(nameof(Parameters));
            }
        }

        public GeographyUnit GeographyUnit
        {
            get => _geographyUnit;
            set
            {
                if (_geographyUnit == value)
                    return;

                _geographyUnit = value;
                RaisePropertyChanged(nameof(GeographyUnit));
            }
        }

        /// <summary>
        /// Splits on '|', drops blank segments, splits each remaining segment on ':' and keeps only
        /// results with exactly two parts, then removes every space, not just leading and trailing
        /// ones. For the default "Layers:OSM | ", the segments are "Layers:OSM " and " "; the blank
        /// one is dropped and the other becomes Layers=OSM. A value containing a colon, such as a
        /// URL, is skipped. A repeated key makes ToDictionary throw ArgumentException, and a null
        /// Parameters throws NullReferenceException.
        /// </summary>
        public Dictionary<string, string> GetParameters()
        {
            return Parameters.Split('|')
                .Where(s => !string.IsNullOrEmpty(s) && !string.IsNullOrWhiteSpace(s))
                .Select(s => s.Split(':'))
                .Where(parameter => parameter.Length == 2)
                .ToDictionary(parameter => parameter[0].Replace(" ", ""),
                    parameter => parameter[1].Replace(" ", ""));
        }

        /// <summary>
        /// Only CustomUri decides validity; ClientId and Parameters may be empty.
        /// </summary>
        public override bool IsValid(out string validationMessage)
        {
            validationMessage = "Set CustomMap MapKey in setting.";
            return !string.IsNullOrEmpty(CustomUri);
        }

        public override ZoomLevelSet ZoomLevelSet { get; }
    }
}
