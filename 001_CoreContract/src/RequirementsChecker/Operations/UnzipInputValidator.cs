/*
 * Rules for extraction input: the extension check lowercases first, so "A.ZIP" passes, while a
 * null path fails it. The source file must exist on disk at the moment of validation.
 */
using FluentValidation;
using System.IO;
using Core.Common.Validators;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class UnzipInputValidator : ValidatorBase<UnzipInput>
	{
		public UnzipInputValidator()
		{
			RuleFor(x => x.DestinationDirectory).ShouldNotBeNullOrWhitespace();
			RuleFor(x => x.SourceFilePath).ShouldNotBeNullOrWhitespace();
			RuleFor(x => x.SourceFilePath).Must(y => Path.GetExtension(y)?.ToLower() == ".zip").WithMessage("File Extension should be in *.zip format");
			RuleFor(x => x.SourceFilePath).Must(File.Exists);
		}
	}
}
