namespace Core.Contract.RequirementsChecker
{
    /// <summary>
    /// Defines the <see cref="Feedback" />.
    /// </summary>
    public class Feedback
    {
        /// <summary>
        /// Gets or sets the Comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the CompanyName.
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets or sets the EmailAddress.
        /// </summary>
        public string EmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the SenderEmail.
        /// </summary>
        public string SenderEmail { get; set; }
    }
}
