/*
 * Serializable map settings: one settings object for each background map provider, a selector for
 * the active provider, and options for default country, projection and WMS server exceptions.
 * SelectedMapType maps the selector to the matching provider object. HasError and Error combine
 * this object's own validation with the errors of that provider. Those three values derive from
 * the selector and the provider objects, so each setter that changes either raises notifications
 * for all three and bound views read them again.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Core.Common.Mvvm;

namespace Core.Contract.Setting.WMSMapSetting
{
    [Serializable]
    public class MapTypeSettings : DataErrorInfoBase
    {
        private MapType _backgroundMapType;
        /// <summary>
        /// Each provider field starts as a new instance, so on a new object SelectedMapType returns
        /// a non-null setting for every listed type except None.
        /// </summary>
        private BingMapSetting _bingMapSetting = new BingMapSetting();
        private CustomMapSetting _customMapSetting = new CustomMapSetting();

        private string _defaultCountry;
        private int _defaultProjection;
        private GoogleMapSetting _googleMapSetting = new GoogleMapSetting();
        private OpenStreetMapSetting _openStreetMapSetting = new OpenStreetMapSetting();
        private OsDataHubMapSetting _osDataHubSetting = new OsDataHubMapSetting();
        private bool _suppressWmsServerExceptions;

        /// <summary>
        /// The defaults are OpenStreetMap, country "UK" and projection code 27700. They are
        /// assigned through the properties, so the same equality checks and notifications apply.
        /// </summary>
        public MapTypeSettings()
        {
            BackgroundMapType = MapType.OpenStreetMap;
            DefaultCountry = "UK";
            DefaultProjection = 27700;
        }

        [Required]
        public MapType BackgroundMapType
        {
            get { return _backgroundMapType; }
            set
            {
                if (value == _backgroundMapType)
                    return;
                _backgroundMapType = value;
                RaisePropertyChanged(nameof(SelectedMapType));
                RaisePropertyChanged(nameof(HasError));
                RaisePropertyChanged(nameof(Error));
                RaisePropertyChanged(nameof(BackgroundMapType));
                RaisePropertyChanged(() => BackgroundMapType);
                RaisePropertyChanged<BaseMapSetting>(() => SelectedMapType);
            }
        }

        public BaseMapSetting SelectedMapType
        {
            get
            {
                // MapType.None yields null, which HasError and Error treat as having no provider
                // errors. A value outside these cases, such as an undefined integer cast to
                // MapType, throws ArgumentOutOfRangeException, and HasError and Error then throw
                // as well.
                switch (BackgroundMapType)
                {
                    case MapType.None:
                        return null;
                    case MapType.GoogleMap:
                        return GoogleMapSetting;
                    case MapType.BingMap:
                        return BingMapSetting;
                    case MapType.CustomMap:
                        return CustomMapSetting;
                    case MapType.OpenStreetMap:
                        return OpenStreetMapSetting;
                    case MapType.OsDataHub:
                        return OsDataHubMapSetting;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public BingMapSetting BingMapSetting
        {
            get { return _bingMapSetting; }
            set
            {
                if (Equals(_bingMapSetting, value))
                {
                    return;
                }

                _bingMapSetting = value;
                // Replacing any provider object raises these notifications even when that provider
                // is not the active one; bound views then read the same values again.
                RaisePropertyChanged(nameof(SelectedMapType));
                RaisePropertyChanged(nameof(HasError));
                RaisePropertyChanged(nameof(Error));
                RaisePropertyChanged(nameof(BingMapSetting));
            }
        }

        public GoogleMapSetting GoogleMapSetting
        {
            get { return _googleMapSetting; }
            set
            {
                if (Equals(_googleMapSetting, value))
                {
                    return;
                }

                _googleMapSetting = value;
                RaisePropertyChanged(nameof(SelectedMapType));
                RaisePropertyChanged(nameof(HasError));
                RaisePropertyChanged(nameof(Error));
                RaisePropertyChanged(nameof(GoogleMapSetting));
            }
        }

        public OsDataHubMapSetting OsDataHubMapSetting
        {
            get { return _osDataHubSetting; }
            set
            {
                if (Equals(_osDataHubSetting, value))
                {
                    return;
                }

                _osDataHubSetting = value;
                RaisePropertyChanged(nameof(SelectedMapType));
                RaisePropertyChanged(nameof(HasError));
                RaisePropertyChanged(nameof(Error));
                RaisePropertyChanged(nameof(OsDataHubMapSetting));
            }
        }

        public OpenStreetMapSetting OpenStreetMapSetting
        {
            get { return _openStreetMapSetting; }
            set
            {
                if (Equals(_openStreetMapSetting, value))
                {
                    return;
                }

                _openStreetMapSetting = value;
                RaisePropertyChanged(nameof(SelectedMapType));
                RaisePropertyChanged(nameof(HasError));
                RaisePropertyChanged(nameof(Error));
                RaisePropertyChanged(nameof(OpenStreetMapSetting));
            }
        }

        public CustomMapSetting CustomMapSetting
        {
            get { return _customMapSetting; }
            set
            {
                if (Equals(_customMapSetting, value))
                {
                    return;
                }

                _customMapSetting = value;
                RaisePropertyChanged(nameof(SelectedMapType));
                RaisePropertyChanged(nameof(HasError));
                RaisePropertyChanged(nameof(Error));
                RaisePropertyChanged(nameof(CustomMapSetting));
            }
        }

        /// <summary>
        /// Only the active provider's errors count. For example, an invalid Bing setting has no
        /// effect while the background type is OpenStreetMap.
        /// </summary>
        public override bool HasError => base.HasError || (SelectedMapType?.HasError ?? false);

        public override string Error
        {
            get
            {
                // When both have errors, the messages are joined one per line with this object's
                // message first. If only the provider has errors, its message is returned;
                // otherwise this object's own message is returned.
                if (base.HasError && (SelectedMapType?.HasError ?? false))
                {
                    return string.Join(Environment.NewLine, base.Error, SelectedMapType.Error);
                }

                return (SelectedMapType?.HasError ?? false) ? SelectedMapType.Error : base.Error;
            }
        }

        public string DefaultCountry
        {
            get { return _defaultCountry; }
            set
            {
                // The comparison is ordinal, so a change of letter case such as "uk" to "UK"
                // counts as a new value and raises a notification.
                if (string.Equals(_defaultCountry, value, StringComparison.Ordinal))
                {
                    return;
                }

                _defaultCountry = value;
                RaisePropertyChanged(nameof(DefaultCountry));
            }
        }

        public int DefaultProjection
        {
            get { return _defaultProjection; }
            set
            {
                if (_defaultProjection == value)
                {
                    return;
                }

                _defaultProjection = value;
                RaisePropertyChanged(nameof(DefaultProjection));
            }
        }

        public bool SuppressWMSServerExceptions
        {
            get { return _suppressWmsServerExceptions; }
            set
            {
                if (_suppressWmsServerExceptions == value)
                {
                    return;
                }

                _suppressWmsServerExceptions = value;
                RaisePropertyChanged(nameof(SuppressWMSServerExceptions));
            }
        }
    }
}
