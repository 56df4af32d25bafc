/*
 * Adds a FluentValidation rule that fails a string property when it is null, empty or only
 * whitespace; callers may replace the message.
 */
using FluentValidation;

namespace Core.Common.Validators
{
    public static class StringValidators
    {
        public static IRuleBuilderOptions<T, string> ShouldNotBeNullOrWhitespace<T>(this IRuleBuilder<T, string> ruleBuilder,
            string message = "{PropertyName} should not be null or whitespace.")
        {
            return ruleBuilder.Must(value => !string.IsNullOrWhiteSpace(value)).WithMessage(message);
        }
    }
}
