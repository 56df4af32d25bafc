/*
 * Holds visual state group and state names as constants: a busy-status group with busy and idle
 * states, and a visibility group with visible and hidden states.
 */
namespace Core.Themes.Controls
{
    /// <summary>
    /// Defines all VSM state names used in <see cref="Card"/>.
    /// </summary>
    internal static class VisualStates
    {
        #region Busy-Status

        public const string GroupBusyStatus = "BusyStatusStates";
        public const string StateBusy = "Busy";
        public const string StateIdle = "Idle";

        #endregion

        #region Visibility

        public const string GroupVisibility = "VisibilityStates";
        public const string StateVisible = "Visible";
        public const string StateHidden = "Hidden";

        #endregion
    }
}
