/*
 * Registers one rule each for DownloadLink and DownloadedFilePath through
 * StringValidators.ShouldNotBeNullOrWhitespace, each with a message template whose {PropertyName}
 * placeholder FluentValidation fills with the failing property's name.
 */
using Core.Common.Validators;

namespace Core.Contract.RequirementsChecker.Operations
{
    /// <summary>
    ///     Defines the <see cref="DownloadFileInputValidator" />.
    /// </summary>
    public class DownloadFileInputValidator : ValidatorBase<DownloadFileInput>
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="DownloadFileInputValidator" /> class.
        /// </summary>
        public DownloadFileInputValidator()
        {
            RuleFor(x => x.DownloadLink, x => StringValidators.ShouldNotBeNullOrWhitespace<DownloadFileInput>(x, "{PropertyName} should not be null or whitespace."));
            // The rules are registered in the constructor, so every validation run by this
            // instance checks both properties, and each one reports its own failure.
            RuleFor(x => x.DownloadedFilePath, x => StringValidators.ShouldNotBeNullOrWhitespace<DownloadFileInput>(x, "{PropertyName} should not be null or whitespace."));
        }

        #endregion
    }
}
