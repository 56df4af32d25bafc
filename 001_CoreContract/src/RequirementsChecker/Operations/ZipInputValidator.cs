/*
 * Rules for archive creation: the source folder must exist at validation time. The output path is
 * only checked for a .zip extension, compared in lower case, and is not checked for existence.
 */
using FluentValidation;
using System.IO;
using Core.Common.Validators;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class ZipInputValidator : ValidatorBase<ZipInput>
	{
		public ZipInputValidator()
		{
			RuleFor(x => x.SourceDirectory).ShouldNotBeNullOrWhitespace();
			RuleFor(x => x.SourceDirectory).Must(Directory.Exists);
			RuleFor(x => x.SearchPattern).ShouldNotBeNullOrWhitespace();
			RuleFor(x => x.ZipFilePath).ShouldNotBeNullOrWhitespace();
			RuleFor(x => x.ZipFilePath).Must(y => Path.GetExtension(y)?.ToLower() == ".zip").WithMessage("File Extension should be in *.zip format");
		}
	}
}
