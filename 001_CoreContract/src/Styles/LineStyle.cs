/*
 * Describes how a line layer is drawn: render mode, width, colour, dash style, rounding, an
 * optional outline, and one-way settings made of a column, a column value and an image path. The
 * constructor sets defaults that depend on the theme. Every setter skips an unchanged value, then
 * notifies through OnPropertyChanged with the matching ci member and through RaisePropertyChanged.
 */
using Core.Common.Enumerations;
using Core.Contract.Properties;
using Core.Themes;
using System;

namespace Core.Contract.Styles
{
    [Serializable]
    public class LineStyle : Style
    {
        #region Private Properties
        private LayerRenderMode _lineRenderMode;
        private bool _isRounded;
        /// <summary>
        /// The constructor does not set the three one-way fields, so they start null.
        /// </summary>
        private string _oneWayColumn;
        private string _oneWayColumnValue;
        private string _oneWayImagePath;
        private bool _isShowingOutline;
        private string _lineColor;
        private LineDashStyle _lineDashStyle;
        /// <summary>
        /// Outline colour, width and dash style keep their values even while IsShowingOutline is
        /// false.
        /// </summary>
        private string _lineOutlineColor;
        private LineDashStyle _lineOutlineDashStyle;
        private float _lineOutlineWidth;
        private float _lineWidth;
        #endregion

        #region Public Properties

        /// <summary>
        /// Defaults are render mode Default, width from settings, a solid dash, a hidden outline
        /// with width 1 and a solid dash; only the two colours depend on the theme.
        /// </summary>
        public LineStyle()
        {
            _lineRenderMode = LayerRenderMode.Default;
            // The grey line colour applies only with the Dark theme and the map background
            // disabled; every other case uses Settings.Default.DefaultLineColor.
            _lineColor = ThemeHelper.CurrentTheme == ThemeEnum.Dark && !Params.ProjectionArgs.BackgroundEnabled 
                ? "#999999" 
                : Settings.Default.DefaultLineColor;
            _lineWidth = Settings.Default.DefaultLineWidth;
            _lineDashStyle = LineDashStyle.Solid;
            _isShowingOutline = false;
            // Unlike the line colour, the outline colour outside the dark case is a fixed opaque
            // black, so changing the settings does not alter it.
            _lineOutlineColor = ThemeHelper.CurrentTheme == ThemeEnum.Dark && !Params.ProjectionArgs.BackgroundEnabled 
                ? "#F5F5F5" 
                : "#FF000000";
            // Outline width always starts at 1, while the main line width comes from
            // Settings.Default.DefaultLineWidth.
            _lineOutlineWidth = 1;
            _lineOutlineDashStyle = LineDashStyle.Solid;
        }
        public LayerRenderMode LineRenderMode
        {
            get
            {
                return _lineRenderMode;
            }
            set
            {
                // Enum comparison: setting the same render mode again raises no notification.
                if (_lineRenderMode == value)
                {
                    return;
                }
                _lineRenderMode = value;
                OnPropertyChanged(ci.LineRenderMode);
                RaisePropertyChanged(() => LineRenderMode);
            }
        }
        /// <summary>
        /// Gets or Sets the IsRounded for the layers
        /// </summary>
        public bool IsRounded
        {
            get { return _isRounded; }
            set
            {
                if (_isRounded == value)
                {
                    return;
                }
                _isRounded = value;
                OnPropertyChanged(ci.IsRounded);
                RaisePropertyChanged(() => IsRounded);
            }
        }
        /// <summary>
        /// Gets or Sets the OneWayColumn for the layers
        /// </summary>
        public string OneWayColumn
        {
            get { return _oneWayColumn; }
            set
            {
                // The ordinal comparison is case-sensitive, so "Oneway" and "OneWay" count as
                // different and notify; null against null counts as equal.
                if (String.Equals(_oneWayColumn, value, StringComparison.Ordinal))
                {
                    return;
                }
                _oneWayColumn = value;
                OnPropertyChanged(ci.OneWayColumn);
                RaisePropertyChanged(() => OneWayColumn);
            }
        }
        /// <summary>
        /// Gets or Sets the OneWayColumnValue for the layers
        /// </summary>
        public string OneWayColumnValue
        {
            get
            {
                return _oneWayColumnValue;
            }
            set
            {
                // Same rule as OneWayColumn: null to null is no change, but null to an empty
                // string is a change.
                if (String.Equals(_oneWayColumnValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _oneWayColumnValue = value;
                OnPropertyChanged(ci.OneWayColumnValue);
                RaisePropertyChanged(() => OneWayColumnValue);
            }
        }

        /// <summary>
        /// Gets or Sets the OneWayImagePath for the layers
        /// </summary>
        public string OneWayImagePath
        {
            get { return _oneWayImagePath; }
            set
            {
                if (String.Equals(_oneWayImagePath, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Stored as given; nothing here checks that the path exists.
                _oneWayImagePath = value;
                OnPropertyChanged(ci.OneWayImagePath);
                RaisePropertyChanged(() => OneWayImagePath);
            }
        }
        /// <summary>
        /// Gets or Sets the LineWidth for the layers
        /// </summary>
        public float LineWidth
        {
            get { return _lineWidth; }
            set
            {
                // Exact float comparison: 2f to 2.0001f notifies, while assigning 2f again does
                // not.
                if (_lineWidth == value)
                {
                    return;
                }
                _lineWidth = value;
                OnPropertyChanged(ci.LineWidth);
                RaisePropertyChanged(() => LineWidth);
            }
        }
        /// <summary>
        /// Gets or Sets the LineColor for the layers
        /// </summary>
        public string LineColor
        {
            get { return _lineColor; }
            set
            {
                if (String.Equals(_lineColor, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Stored as given; an empty or malformed colour string is accepted.
                _lineColor = value;
                OnPropertyChanged(ci.LineColor);
                RaisePropertyChanged(() => LineColor);
            }
        }
        /// <summary>
        /// Gets or Sets the LineDashStyle for the layers
        /// </summary>
        public LineDashStyle LineDashStyle
        {
            get
            {
                return _lineDashStyle;
            }
            set
            {
                if (value == _lineDashStyle)
                {
                    return;
                }
                _lineDashStyle = value;
                OnPropertyChanged(ci.LineDashStyle);
                RaisePropertyChanged(() => LineDashStyle);
            }
        }
        /// <summary>
        /// Gets or Sets the IsShowingOutline for the layers
        /// </summary>
        public bool IsShowingOutline
        {
            get
            {
                return _isShowingOutline;
            }
            set
            {
                // Setting false while the value is already false, as it is after construction,
                // raises no notification.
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
        /// Gets or Sets the LineOutlineColor for the layers
        /// </summary>
        public string LineOutlineColor
        {
            get { return _lineOutlineColor; }
            set
            {
                // Ordinal comparison, so "#F5F5F5" and "#f5f5f5" count as different and notify.
                if (String.Equals(_lineOutlineColor, value, StringComparison.Ordinal))
                {
                    return;
                }
                _lineOutlineColor = value;
                OnPropertyChanged(ci.LineOutlineColor);
                RaisePropertyChanged(() => LineOutlineColor);
            }
        }
        /// <summary>
        /// Gets or Sets the LineOutlineWidth for the layers
        /// </summary>
        public float LineOutlineWidth
        {
            get { return _lineOutlineWidth; }
            set
            {
                // Compared exactly, as LineWidth is; from the starting value 1, assigning 1f again
                // raises nothing.
                if (_lineOutlineWidth == value)
                {
                    return;
                }
                _lineOutlineWidth = value;
                OnPropertyChanged(ci.LineOutlineWidth);
                RaisePropertyChanged(() => LineOutlineWidth);
            }
        }

        /// <summary>
        /// Gets or Sets the LineOutlineDashStyle for the layers
        /// </summary>
        public LineDashStyle LineOutlineDashStyle
        {
            get
            {
                return _lineOutlineDashStyle;
            }
            set
            {
                // This is separate from LineDashStyle; changing one leaves the other and its
                // notifications untouched.
                if (value == _lineOutlineDashStyle)
                {
                    return;
                }
                _lineOutlineDashStyle = value;
                OnPropertyChanged(ci.LineOutlineDashStyle);
                RaisePropertyChanged(() => LineOutlineDashStyle);
            }
        }

        #endregion
    }
}
