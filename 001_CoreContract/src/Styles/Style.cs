/*
 * Abstract base for bindable map-layer styles that carry label appearance (font, colours, outline,
 * background, pixel offsets) and a zoom-level range. Each setter returns early on an unchanged
 * value, then writes the field and notifies through OnPropertyChanged. All setters except
 * DisplayName's also call RaisePropertyChanged. The label appearance setters additionally notify
 * IsDefaultLabelStyle, and the font, colour, outline and back-colour setters finish by firing
 * DisplayTextStyleChanged through OnStyleChanged. Validation goes through IDataErrorInfo and the
 * overridable GetIsValid, both treating -1 as a missing zoom level.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Core.Common.Enumerations;
using Core.Contract.Params;
using Core.Themes;
using PointMap.Wpf;
using Core.Contract.Properties;

namespace Core.Contract.Styles
{
    [Serializable]
    public abstract partial class Style : ObservableObject, IDataErrorInfo
    {
        #region variable

        /// <summary>
        /// These are the defaults the constructor applies: size 8 and family Arial stay the label
        /// font until a setter changes them.
        /// </summary>
        private const float DefaultFontSize = 8f;

        private const string DefaultFontFamilyName = "Arial";
        private const string DefaultLabelColumnName = "";
        private const LabelFontStyle DefaultLabelFontStyle = LabelFontStyle.Regular;

        private const float DefaultLabelOutlineWidth = 0f;
        private const string DefaultLabelBackColor = null;
        /// <summary>
        /// [NonSerialized] leaves the display name out of serialized state, so a style restored
        /// that way comes back with a null DisplayName.
        /// </summary>
        [NonSerialized]
        private string _displayName;
        private bool _isShowingLabels;
        private string _labelBackColor;
        private string _labelColumnName;
        private string _labelFontColor;
        private string _labelFontFamilyName;
        private float _labelFontSize;
        private LabelFontStyle _labelFontStyle;
        private string _labelOutlineColor;
        private float _labelOutlineWidth;

        /// <summary>
        /// The zoom range defaults to 1 through 20. A value of -1 in either field marks that level
        /// as missing for validation.
        /// </summary>
        private int _maxZoomLevel = 20;
        private int _minZoomLevel = 1;

        private string DefaultLabelOutlineColor
        {
            get
            {
                // Returns #F5F5F5 only when the theme is Dark and the background is disabled. Any
                // other theme, or Dark with the background enabled, gives black #000000. For
                // example, Dark with BackgroundEnabled false yields #F5F5F5.
                return ThemeHelper.CurrentTheme != ThemeEnum.Dark || ProjectionArgs.BackgroundEnabled ? "#000000" : "#F5F5F5";
            }
        }

        private string DefaultLabelFontColor
        {
            get
            {
                // Uses the same rule as the outline default, so with default settings the label
                // text and its outline start in the same colour.
                return ThemeHelper.CurrentTheme != ThemeEnum.Dark || ProjectionArgs.BackgroundEnabled ? "#000000" : "#F5F5F5";
            }
        }


        #endregion variable

        #region constructor

        /// <summary>
        /// The theme-dependent defaults are evaluated once here. The stored colours therefore
        /// reflect the theme in effect when the style was created.
        /// </summary>
        protected Style()
        {
            _isShowingLabels = false;

            _labelColumnName = DefaultLabelColumnName;
            _labelFontFamilyName = DefaultFontFamilyName;
            _labelFontSize = DefaultFontSize;
            _labelFontStyle = DefaultLabelFontStyle;
            _labelFontColor = DefaultLabelFontColor;

            _labelOutlineWidth = DefaultLabelOutlineWidth;
            _labelOutlineColor = DefaultLabelOutlineColor;

            _labelBackColor = DefaultLabelBackColor;
        }

        #endregion constructor

        #region public property

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                // The comparison is ordinal, so a case-only change such as "roads" to "Roads"
                // counts as a change and notifies.
                if (string.Equals(_displayName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _displayName = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().DisplayName);
            }
        }

        public bool IsShowingLabels
        {
            get { return _isShowingLabels; }
            set
            {
                if (_isShowingLabels == value)
                {
                    return;
                }
                _isShowingLabels = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsShowingLabels);
                // Notifies through both OnPropertyChanged and the expression-based
                // RaisePropertyChanged, so listeners on either path see the change. Toggling
                // labels does not fire DisplayTextStyleChanged.
                RaisePropertyChanged(() => IsShowingLabels);
            }
        }

        public string LabelColumnName
        {
            get { return _labelColumnName; }
            set
            {
                if (string.Equals(_labelColumnName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _labelColumnName = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LabelColumnName);
                RaisePropertyChanged(() => LabelColumnName);
            }
        }

        public string LabelFontFamilyName
        {
            get { return _labelFontFamilyName; }
            set
            {
                if (string.Equals(_labelFontFamilyName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _labelFontFamilyName = value;
                // IsDefaultLabelStyle is raised so views bound to it re-read it with the font
                // change. OnStyleChanged runs last, so DisplayTextStyleChanged handlers see fully
                // updated state.
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsDefaultLabelStyle);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LabelFontFamilyName);
                RaisePropertyChanged(() => LabelFontFamilyName);
                OnStyleChanged();
            }
        }

        public float LabelFontSize
        {
            get { return _labelFontSize; }
            set
            {
                // Floats are compared exactly, so 8f to 8.0001f counts as a change.
                if (_labelFontSize == value)
                {
                    return;
                }
                _labelFontSize = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsDefaultLabelStyle);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LabelFontSize);
                RaisePropertyChanged(() => LabelFontSize);
                OnStyleChanged();
            }
        }

        public LabelFontStyle LabelFontStyle
        {
            get { return _labelFontStyle; }
            set
            {
                if (_labelFontStyle == value)
                {
                    return;
                }
                _labelFontStyle = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsDefaultLabelStyle);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LabelFontStyle);
                // Font style changes raise DisplayTextStyleChanged, like family, size and
                // colours.
                RaisePropertyChanged(() => LabelFontStyle);
                OnStyleChanged();
            }
        }

        public string LabelFontColor
        {
            get { return _labelFontColor; }
            set
            {
                if (string.Equals(_labelFontColor, value, StringComparison.Ordinal))
                {
                    return;
                }
                _labelFontColor = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsDefaultLabelStyle);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LabelFontColor);
                RaisePropertyChanged(() => LabelFontColor);
                OnStyleChanged();
            }
        }

        public float LabelOutlineWidth
        {
            get { return _labelOutlineWidth; }
            set
            {
                if (_labelOutlineWidth == value)
                {
                    return;
                }
                _labelOutlineWidth = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsDefaultLabelStyle);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LabelOutlineWidth);
                RaisePropertyChanged(() => LabelOutlineWidth);
                OnStyleChanged();
            }
        }

        public string LabelOutlineColor
        {
            get { return _labelOutlineColor; }
            set
            {
                if (string.Equals(_labelOutlineColor, value, StringComparison.Ordinal))
                {
                    return;
                }
                _labelOutlineColor = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsDefaultLabelStyle);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LabelOutlineColor);
                RaisePropertyChanged(() => LabelOutlineColor);
                OnStyleChanged();
            }
        }

        /// <summary>
        /// The offsets start from the DefaultLabelOffset application setting, read when the style
        /// is created. Changing that setting later does not move existing styles.
        /// </summary>
        private float _xOffsetInPixel = Settings.Default.DefaultLabelOffset.X;
        public float XOffsetInPixel
        {
            get { return _xOffsetInPixel; }
            set
            {
                if (_xOffsetInPixel == value)
                {
                    return;
                }
                _xOffsetInPixel = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsDefaultLabelStyle);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().XOffsetInPixel);
                // Offset changes notify IsDefaultLabelStyle and the offset itself but do not call
                // OnStyleChanged, so DisplayTextStyleChanged is not raised for them.
                RaisePropertyChanged(() => XOffsetInPixel);
            }
        }
        private float _yOffsetInPixel = Settings.Default.DefaultLabelOffset.Y;
        public float YOffsetInPixel
        {
            get { return _yOffsetInPixel; }
            set
            {
                if (_yOffsetInPixel == value)
                {
                    return;
                }
                _yOffsetInPixel = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsDefaultLabelStyle);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().YOffsetInPixel);
                RaisePropertyChanged(() => YOffsetInPixel);
            }
        }

        public string LabelBackColor
        {
            get { return _labelBackColor; }
            set
            {
                if (string.Equals(_labelBackColor, value, StringComparison.Ordinal))
                {
                    return;
                }
                _labelBackColor = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsDefaultLabelStyle);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LabelBackColor);
                RaisePropertyChanged(() => LabelBackColor);
                OnStyleChanged();
            }
        }

        public int MinZoomLevel
        {
            get { return _minZoomLevel; }
            set
            {
                if (_minZoomLevel == value)
                {
                    return;
                }
                _minZoomLevel = value;
                // LevelRange and IsValid are computed from both zoom fields, so they are notified
                // here to make bound views refresh them along with the level.
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LevelRange);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsValid);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().MinZoomLevel);
                RaisePropertyChanged(() => MinZoomLevel);
            }
        }

        public int MaxZoomLevel
        {
            get { return _maxZoomLevel; }
            set
            {
                if (_maxZoomLevel == value)
                {
                    return;
                }
                _maxZoomLevel = value;
                OnPropertyChanged(UtilityHelper.GetComponentInstance().LevelRange);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().IsValid);
                OnPropertyChanged(UtilityHelper.GetComponentInstance().MaxZoomLevel);
                RaisePropertyChanged(() => MaxZoomLevel);
            }
        }

        public string LevelRange
        {
            // Formats the range for display. With the defaults it returns "( 1 : 20 )", and a
            // missing level appears as -1, e.g. "( -1 : 20 )".
            get { return "( " + MinZoomLevel + " : " + MaxZoomLevel + " )"; }
        }

        public bool IsValid
        {
            get { return GetIsValid(); }
        }

        #endregion public property

        #region public event

        /// <summary>
        /// Raised by OnStyleChanged after a label font, colour, outline or back-colour change.
        /// Offsets, zoom levels, label visibility, column name and display name do not raise it.
        /// </summary>
        public event EventHandler DisplayTextStyleChanged;

        #endregion public event

        #region protected method

        protected virtual void OnStyleChanged()
        {
            if (DisplayTextStyleChanged != null)
                DisplayTextStyleChanged(this, EventArgs.Empty);
        }

        #endregion protected method

        #region public method

        /// <summary>
        /// Copies one public instance property from another style by reflection. The value goes
        /// through this style's setter, so its usual notifications and any OnStyleChanged call
        /// still fire.
        /// </summary>
        public void CopyFromStyleProperty(Style source, string propertyName)
        {
            Type sourceType = source.GetType();
            Type thisType = GetType();
            // The runtime types must match exactly, so a subclass or base-class instance is
            // rejected with ArgumentException even if it has the property. A null source fails
            // earlier, at GetType, with NullReferenceException.
            if (sourceType != thisType)
            {
                throw new ArgumentException("Source style must be of type " + thisType.Name, "source");
            }

            PropertyInfo sourceProperty = sourceType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            // An unknown property name, or a read-only one such as LevelRange or IsValid, is
            // ignored without an error.
            if (sourceProperty != null && sourceProperty.CanWrite)
            {
                sourceProperty.SetValue(this, sourceProperty.GetValue(source, null), null);
            }
        }

        #endregion public method

        #region Implementing IDataErrorInfo

        /// <summary>
        /// No whole-object error; the errors are given per property.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// IDataErrorInfo's per-property error lookup. It forwards to the virtual CheckValidation,
        /// and an empty string means no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return CheckValidation(columnName);
            }
        }

        /// <summary>
        /// Only the two zoom properties are checked; any other name returns the empty string. For
        /// example, with MaxZoomLevel at -1, the lookup for "MaxZoomLevel" returns "MaxZoomLevel is
        /// required.", while "MinZoomLevel" still returns empty if that level is set.
        /// </summary>
        protected virtual string CheckValidation(string columnName)
        {
            var displayText = string.Empty;

            switch (columnName)
            {
                case "MaxZoomLevel":

                    if (MaxZoomLevel == -1)
                    {
                        displayText = "MaxZoomLevel is required.";
                    }
                    break;

                case "MinZoomLevel":

                    if (MinZoomLevel == -1)
                    {
                        displayText = "MinZoomLevel is required.";
                    }
                    break;
            }
            return displayText;
        }

        /// <summary>
        /// Matches CheckValidation's rule: the style is valid exactly when neither zoom level is
        /// -1, so the defaults 1 and 20 pass. An override of one method is not reflected in the
        /// other.
        /// </summary>
        protected virtual bool GetIsValid()
        {
            return (MaxZoomLevel != -1) && (MinZoomLevel != -1);
        }

        #endregion Implementing IDataErrorInfo
    }
}
