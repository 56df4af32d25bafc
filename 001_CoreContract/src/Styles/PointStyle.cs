/*
 * Describes how a point layer is drawn: size, shape, fill and outline colours, outline width, an
 * optional image path, glyph text and a render mode. The constructor reads its defaults from the
 * settings and the theme. Setters skip unchanged values, then notify. PointRenderMode also
 * notifies for IsUsingImage, which is computed from it and not stored.
 */
using Core.Common.Enumerations;
using Core.Contract.Properties;
using Core.Themes;
using System;

namespace Core.Contract.Styles
{
    [Serializable]
    public class PointStyle : Style
    {
        #region Private Properties
        private string _pointColor;
        private string _pointImagePath;
        private string _pointOutlineColor;
        private float _pointOutlineWidth;
        private LayerRenderMode _pointRenderMode;
        private PointShape _pointShape;
        private float _pointSize;

        /// <summary>
        /// The field initializer runs before the constructor body, so every new PointStyle starts
        /// with the glyph "A"; the constructor does not change it.
        /// </summary>
        private string _glyphContent = "A";
        #endregion

        #region Public Properties
        public PointStyle()
        {
            _pointRenderMode = LayerRenderMode.Default;
            _pointSize = Settings.Default.DefaultPointSize;
            // Under the Dark theme with the background disabled, fill and outline get the same
            // grey; otherwise each takes its own setting.
            _pointColor = ThemeHelper.CurrentTheme == ThemeEnum.Dark && !Params.ProjectionArgs.BackgroundEnabled
                ? "#FF999999"
                : Settings.Default.DefaultPointColor;
            // Enum.Parse is case-sensitive and throws if the DefaultPointShape setting is null,
            // empty or not the name of a PointShape member, so a bad setting makes every
            // PointStyle construction fail.
            _pointShape = (PointShape)Enum.Parse(typeof(PointShape), Settings.Default.DefaultPointShape);
            _pointOutlineColor = ThemeHelper.CurrentTheme == ThemeEnum.Dark && !Params.ProjectionArgs.BackgroundEnabled
                ? "#FF999999"
                : Settings.Default.DefaultPointOutlineColor;
            _pointOutlineWidth = Settings.Default.DefaultPointOutlineWidth;
        }

        /// <summary>
        /// Gets or Sets the GlyphContent for the layers
        /// </summary>
        public string GlyphContent
        {
            get { return _glyphContent; }
            set
            {
                // This setter notifies only through OnPropertyChanged; it makes no
                // RaisePropertyChanged call.
                if (string.Equals(_glyphContent, value, StringComparison.Ordinal))
                {
                    return;
                }
                _glyphContent = value;
                OnPropertyChanged(ci.GlyphContent);
            }
        }
        public LayerRenderMode PointRenderMode
        {
            get
            {
                return _pointRenderMode;
            }
            set
            {
                if (_pointRenderMode == value)
                {
                    return;
                }
                _pointRenderMode = value;
                // IsUsingImage has no field or setter, so its notifications are raised here when
                // the render mode changes; without them, listeners to IsUsingImage would not learn
                // of the change.
                OnPropertyChanged(ci.IsUsingImage);
                OnPropertyChanged(ci.PointRenderMode);
                RaisePropertyChanged(() => PointRenderMode);
                RaisePropertyChanged(() => IsUsingImage);
            }
        }
        /// <summary>
        /// Gets or Sets the PointSize for the layers
        /// </summary>
        public float PointSize
        {
            get { return _pointSize; }
            set
            {
                // Exact float comparison; assigning the current size again raises nothing.
                if (_pointSize == value)
                {
                    return;
                }
                _pointSize = value;
                OnPropertyChanged(ci.PointSize);
                RaisePropertyChanged(() => PointSize);

            }
        }
        /// <summary>
        /// Gets or Sets the PointColor for the layers
        /// </summary>
        public string PointColor
        {
            get { return _pointColor; }
            set
            {
                // For strings, == is an ordinal comparison, so this check behaves like the
                // string.Equals checks in the other setters.
                if (value == _pointColor)
                {
                    return;
                }
                _pointColor = value;
                OnPropertyChanged(ci.PointColor);
                RaisePropertyChanged(() => PointColor);
            }
        }
        /// <summary>
        /// Gets or Sets the PointShape for the layers
        /// </summary>
        public PointShape PointShape
        {
            get { return _pointShape; }
            set
            {
                if (_pointShape == value)
                {
                    return;
                }
                _pointShape = value;
                OnPropertyChanged(ci.PointShape);
                RaisePropertyChanged(() => PointShape);
            }
        }
        /// <summary>
        /// Gets or Sets the PointOutlineColor for the layers
        /// </summary>
        public string PointOutlineColor
        {
            get { return _pointOutlineColor; }
            set
            {
                if (value == _pointOutlineColor)
                {
                    return;
                }
                _pointOutlineColor = value;
                OnPropertyChanged(ci.PointOutlineColor);
                RaisePropertyChanged(() => PointOutlineColor);
            }
        }
        /// <summary>
        /// Gets or Sets the PointOutlineWidth for the layers
        /// </summary>
        public float PointOutlineWidth
        {
            get { return _pointOutlineWidth; }
            set
            {
                if (_pointOutlineWidth == value)
                {
                    return;
                }
                // Zero or negative widths are accepted; no range is checked.
                _pointOutlineWidth = value;
                OnPropertyChanged(ci.PointOutlineWidth);
                RaisePropertyChanged(() => PointOutlineWidth);
            }
        }

        public bool IsUsingImage
        {
            get
            {
                // True only for LayerRenderMode.Image; Default or any other mode gives false.
                return PointRenderMode == LayerRenderMode.Image;
            }
        }

        public string PointImagePath
        {
            get { return _pointImagePath; }
            set
            {
                // Starts null; changing null to an empty string counts as a change and notifies.
                if (string.Equals(_pointImagePath, value, StringComparison.Ordinal))
                {
                    return;
                }
                _pointImagePath = value;
                OnPropertyChanged(ci.PointImagePath);
                RaisePropertyChanged(() => PointImagePath);
            }
        }

        #endregion

    }
}
