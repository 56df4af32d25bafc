/*
 * Settings for Google Maps tiles: client id, map key and map type, defaulting to satellite
 * imagery. The library's Google zoom level set is fixed at construction.
 */
using System.ComponentModel.DataAnnotations;
using ThinkGeo.Core;

namespace Core.Contract.Setting.WMSMapSetting
{
    [System.Serializable]
    public class GoogleMapSetting : BaseMapSetting
    {
        private string _mapKey;
        private string _clientId = "";
        private GoogleMapsMapType _mapType = GoogleMapsMapType.Satellite;

        public GoogleMapSetting()
        {
            ZoomLevelSet = new GoogleMapsZoomLevelSet();
        }

        /// <summary>
        /// ClientId starts as an empty string rather than null. Although both properties carry
        /// [Required], IsValid accepts either one being set.
        /// </summary>
        [Required]
        public string ClientId
        {
            get => _clientId;
            set
            {
                if (string.Equals(_clientId, value))
                    return;

                _clientId = value;
                RaisePropertyChanged(nameof(ClientId));

            }
        }

        [Required]
        public string MapKey
        {
            get => _mapKey;
            set
            {
                if (string.Equals(_mapKey, value))
                    return;

                _mapKey = value;
                RaisePropertyChanged(nameof(MapKey));

            }
        }

        public GoogleMapsMapType MapType
        {
            get => _mapType;
            set
            {
                if (_mapType == value)
                    return;

                _mapType = value;
                RaisePropertyChanged(nameof(MapType));
            }
        }

        public override bool IsValid(out string validationMessage)
        {
            validationMessage = "Set GoogleMap ClientId or MapKey in setting.";
            // Valid when at least one of ClientId or MapKey is non-empty; with neither set, the
            // message names both.
            return !string.IsNullOrEmpty(ClientId) || !string.IsNullOrEmpty(MapKey);
        }

        public override ZoomLevelSet ZoomLevelSet { get; }
    }
}
