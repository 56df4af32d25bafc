namespace Core.Themes.Misc
{
    /// <summary>
    /// Boxed booleans shared by dependency property defaults, so the same two objects are reused
    /// instead of boxing true or false anew each time.
    /// </summary>
    public static class ValueBoxes
    {
        public static readonly object TrueBox = true;

        public static readonly object FalseBox = false;
    }
}
