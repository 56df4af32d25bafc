/*
 * Holds the speed unit for the active project in one static, app-wide property.
 */
using Core.Common.Enumerations;

namespace Core.Contract
{
    public static class ActiveProjectSettings
    {
        #region Public Properties

        public static SpeedUnit SpeedUnit { get; set; }

        #endregion Public Properties
    }
}
