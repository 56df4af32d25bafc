namespace Core.Contract.RequirementsChecker.Operations
{
    /// <summary>
    ///     Defines the <see cref="DownloadFileInput" />.
    /// </summary>
    public class DownloadFileInput : OperationInput
    {
        /// <summary>
        ///     Gets or sets the DownloadedFilePath.
        /// </summary>
        public string DownloadedFilePath { get; set; }

        /// <summary>
        ///     Gets or sets the DownloadLink.
        /// </summary>
        public string DownloadLink { get; set; }
    }
}
