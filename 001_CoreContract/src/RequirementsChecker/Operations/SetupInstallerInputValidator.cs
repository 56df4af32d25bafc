/*
 * Checks installer input before use. The file-existence rule runs when validation is called, so a
 * file removed afterwards still passed, and a null ProcessStartInfo fails with a "should be
 * provided" message.
 */
using FluentValidation;
using System.Diagnostics;
using System.IO;
using Core.Common.Validators;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class SetupInstallerInputValidator : ValidatorBase<SetupInstallerInput>
	{
		public SetupInstallerInputValidator()
		{
			RuleFor(x => x.Category).ShouldNotBeNullOrWhitespace();
			RuleFor(x => x.FilePath).ShouldNotBeNullOrWhitespace();
			RuleFor(x => x.FilePath).Must(File.Exists).WithMessage("{PropertyName} should be exist.");
			RuleFor(x => x.ProcessStartInfo).Must(y => y != null).WithMessage("{PropertyName} should be provided.");
		}
	}
}
