/*
 * Settings for Bing Maps tiles: a required map key and a map type, with the library's Bing zoom
 * level set fixed at construction.
 */
using System.ComponentModel.DataAnnotations;
using ThinkGeo.Core;

namespace Core.Contract.Setting.WMSMapSetting
{
    [System.Serializable]
    public class BingMapSetting : BaseMapSetting
    {
        private string _mapKey;
        /// <summary>
        /// There is no initializer, so MapType holds the enum's zero value until it is assigned.
        /// </summary>
        private BingMapsMapType _mapType;

        public BingMapSetting()
        {
            ZoomLevelSet = new BingMapsZoomLevelSet();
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

        public BingMapsMapType MapType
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
            validationMessage = "Set Bing MapKey in setting.";
            // Only MapKey decides validity; the message is assigned even when the key is present.
            return !string.IsNullOrEmpty(MapKey);
        }

        public override ZoomLevelSet ZoomLevelSet { get; }
    }
}
