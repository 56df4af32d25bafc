namespace Core.Themes.Controls
{
    /// <summary>
    /// As options when deciding on DataContext for dialog when opening via command binding.
    /// </summary>
    public enum DialogHostOpenDialogCommandDataContextSource
    {
        /// <summary>
        /// Use sender's DataContext - sender is typically a button and holds model in its DataContext.
        /// </summary>
        SenderElement,

        /// <summary>
        /// Use DialogHosts DataContext as DataContext of dialog.
        /// </summary>
        DialogHostInstance,

        /// <summary>
        /// Will use whatever DataContext is defined in DialogContent.
        /// </summary>
        None
    }
}
