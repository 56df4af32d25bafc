/*
 * Settings for the national-survey tile service: a required map key, the map type, a projection
 * and a premium flag that chooses between two zoom level sets. The constructor builds both sets
 * once through CreateZoomLevelSet. ZoomLevelSet picks one of them on every read according to
 * IsPremium, so flipping the flag switches zoom ranges without rebuilding anything.
 */
using System.ComponentModel.DataAnnotations;
using PointMap;
using ThinkGeo.Core;

namespace Core.Contract.Setting.WMSMapSetting
{
    [System.Serializable]
    public class OsDataHubMapSetting : BaseMapSetting
    {
        private string _mapKey;
        private bool _isPremium;
        private ZoomLevelSet _zoomLevelSet;
        private ZoomLevelSet _zoomLevelSetPremium;
        private OsDataHubMapType _mapType = OsDataHubMapType.Road;
        private int _projection = 3857;

        public OsDataHubMapSetting()
        {
            CreateZoomLevelSet();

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

        public OsDataHubMapType MapType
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

        public bool IsPremium
        {
            get => _isPremium;
            set
            {
                if (_isPremium == value)
                    return;

                _isPremium = value;
                // ZoomLevelSet is computed from IsPremium, so its change is raised here as well;
                // otherwise bindings to ZoomLevelSet would keep the old range after the flag
                // flips.
                RaisePropertyChanged(nameof(ZoomLevelSet));
                RaisePropertyChanged(nameof(IsPremium));
            }
        }

        public int Projection
        {
            get => _projection;
            set
            {
                if (_projection == value)
                    return;

                _projection = value;
                RaisePropertyChanged(nameof(Projection));
            }
        }

        /// <summary>
        /// The standard set gets sixteen custom levels. The first seven all carry the ZoomLevel07
        /// scale, so the coarsest seven indices share one scale, and ZoomLevel08 through
        /// ZoomLevel16 follow. The premium set starts from a Clone of it and adds ZoomLevel17
        /// through ZoomLevel20, giving twenty levels. Calling this again replaces both sets but
        /// raises no change notification.
        /// </summary>
        public void CreateZoomLevelSet()
        {
            _zoomLevelSet = new ZoomLevelSet(512);
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel07.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel07.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel07.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel07.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel07.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel07.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel07.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel08.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel09.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel10.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel11.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel12.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel13.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel14.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel15.Scale));
            _zoomLevelSet.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSet.ZoomLevel16.Scale));
            _zoomLevelSetPremium = _zoomLevelSet.Clone();
            _zoomLevelSetPremium.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSetPremium.ZoomLevel17.Scale));
            _zoomLevelSetPremium.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSetPremium.ZoomLevel18.Scale));
            _zoomLevelSetPremium.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSetPremium.ZoomLevel19.Scale));
            _zoomLevelSetPremium.CustomZoomLevels.Add(new ZoomLevel(_zoomLevelSetPremium.ZoomLevel20.Scale));
        }

        /// <summary>
        /// Only MapKey decides validity; the premium flag, map type and projection play no part.
        /// </summary>
        public override bool IsValid(out string validationMessage)
        {
            validationMessage = "Set OSDataHub MapKey in setting.";
            return !string.IsNullOrEmpty(MapKey);
        }

        /// <summary>
        /// The flag is read on every access, so the returned set always follows the current
        /// IsPremium.
        /// </summary>
        public override ZoomLevelSet ZoomLevelSet => IsPremium ? _zoomLevelSetPremium: _zoomLevelSet;
    }
}
