/*
 * Describes how an area layer is drawn: fill colour, outline colour, outline width, outline dash
 * style and whether the outline shows. The constructor takes its start values from the current
 * theme and the application settings. Each setter ignores an unchanged value; otherwise it stores
 * the value and notifies twice, once through OnPropertyChanged with the ci member of the same name
 * and once through RaisePropertyChanged.
 */
using Core.Contract.Properties;
using Core.Themes;
using System;

namespace Core.Contract.Styles
{
    [Serializable]
    public class AreaStyle:Style
    {
        #region Private Properties

        /// <summary>
        /// Colours are held as strings such as "#55999999"; nothing here parses or validates them.
        /// </summary>
        private string _areaColor;
        private string _areaOutlineColor;
        private LineDashStyle _areaOutlineDashStyle;
        private float _areaOutlineWidth;
        /// <summary>
        /// The constructor does not set this, so a new AreaStyle starts with IsShowingOutline
        /// false.
        /// </summary>
        private bool _isShowingOutline;
        #endregion

        #region Public Properties

        public AreaStyle()
        {
            // The grey fill is used only when the theme is Dark and the map background is
            // disabled; a dark theme with the background enabled, or any other theme, uses
            // Settings.Default.DefaultAreaColor.
            _areaColor =
                ThemeHelper.CurrentTheme == ThemeEnum.Dark && !Params.ProjectionArgs.BackgroundEnabled
                    ? "#55999999"
                    : Settings.Default.DefaultAreaColor;
            _areaOutlineColor =
                ThemeHelper.CurrentTheme == ThemeEnum.Dark && !Params.ProjectionArgs.BackgroundEnabled
                    ? "#ffc0c0c0"
                    : Settings.Default.DefaultAreaOutlineColor;
            // Outline width and dash style do not depend on the theme.
            _areaOutlineWidth = Settings.Default.DefaultAreaOutlineWidth;
            _areaOutlineDashStyle = LineDashStyle.Solid;
        }

        /// <summary>
        /// Gets or Sets the AreaColor for the layers
        /// </summary>
        public string AreaColor
        {
            get { return _areaColor; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "#ffc0c0c0" to "#FFC0C0C0"
                // counts as a change and notifies.
                if (String.Equals(_areaColor, value, StringComparison.Ordinal))
                {
                    return;
                }
                _areaColor = value;
                OnPropertyChanged(ci.AreaColor);
                RaisePropertyChanged(() => AreaColor);
            }

        }
        /// <summary>
        /// Gets or Sets the IsShowingOutline for the layers
        /// </summary>
        public bool IsShowingOutline
        {
            get { return _isShowingOutline; }
            set
            {
                if (value == _isShowingOutline)
                {
                    return;
                }
                _isShowingOutline = value;
                OnPropertyChanged(ci.IsShowingOutline);
                RaisePropertyChanged(() => IsShowingOutline);
            }
        }
        /// <summary>
        /// Gets or Sets the AreaOutlineColor for the layers
        /// </summary>
        public string AreaOutlineColor
        {
            get { return _areaOutlineColor; }
            set
            {
                if (String.Equals(_areaOutlineColor, value, StringComparison.Ordinal))
                {
                    return;
                }
                _areaOutlineColor = value;
                OnPropertyChanged(ci.AreaOutlineColor);
                RaisePropertyChanged(() => AreaOutlineColor);
            }
        }
        /// <summary>
        /// Gets or Sets the AreaOutlineDashStyle for the layers
        /// </summary>
        public LineDashStyle AreaOutlineDashStyle
        {
            get
            {
                return _areaOutlineDashStyle;
            }
            set
            {
                if (_areaOutlineDashStyle == value)
                {
                    return;
                }
                _areaOutlineDashStyle = value;
                OnPropertyChanged(ci.AreaOutlineDashStyle);
                RaisePropertyChanged(() => AreaOutlineDashStyle);
            }
        }
        /// <summary>
        /// Gets or Sets the AreaOutlineWidth for the layers
        /// </summary>
        public float AreaOutlineWidth
        {
            get { return _areaOutlineWidth; }
            set
            {
                // The floats are compared exactly, so even a tiny rounding difference raises
                // notifications, while assigning the current width again raises nothing.
                if (_areaOutlineWidth == value)
                {
                    return;
                }
                _areaOutlineWidth = value;
                OnPropertyChanged(ci.AreaOutlineWidth);
                RaisePropertyChanged(() => AreaOutlineWidth);
            }
        }
        #endregion
    }
}
