/*
 * Settings for OpenStreetMap tiles: the library's OpenStreetMap zoom level set fixed at
 * construction, a configurable user agent string, and the proxy turned off by default.
 */
using ThinkGeo.Core;
using System;

namespace Core.Contract.Setting.WMSMapSetting
{
    [System.Serializable]
    public class OpenStreetMapSetting : BaseMapSetting
    {
        private string _userAgent = "Contoso TRACC";

        public OpenStreetMapSetting()
        {
            ZoomLevelSet = new OpenStreetMapsZoomLevelSet();
            WebProxyEnabled = false;
        }

        public string UserAgent
        {
            get => _userAgent;
            set
            {
                if (string.Equals(_userAgent, value))
                    return;

                _userAgent = value;
                RaisePropertyChanged(nameof(UserAgent));
            }
        }

        /// <summary>
        /// No key is needed, so this provider always reports valid with an empty message.
        /// </summary>
        public override bool IsValid(out string validationMessage)
        {
            validationMessage = "";
            return true;
        }

        public override ZoomLevelSet ZoomLevelSet { get; }
    }
}
