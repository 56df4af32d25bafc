namespace Core.Contract.RequirementsChecker.Operations
{
    /// <summary>
    ///     Defines the <see cref="DownloadFileResult" />.
    /// </summary>
    public class DownloadFileResult : OperationResult<DownloadFileInput>
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="DownloadFileResult" /> class.
        /// </summary>
        /// <param name="input">The input<see cref="DownloadFileInput" />.</param>
        /// <param name="progress">The progress<see cref="OperationProgress" />.</param>
        public DownloadFileResult(DownloadFileInput input, OperationProgress progress) : base(input, progress)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the DownloadedFilePath.
        /// </summary>
        public string DownloadedFilePath => Input?.DownloadedFilePath;

        /// <summary>
        ///     Gets the DownloadLink.
        /// </summary>
        public string DownloadLink => Input?.DownloadLink;

        #endregion
    }
}
