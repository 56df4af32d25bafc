/*
 * Binds the generic result to installer input, adding nothing beyond the input and progress pair.
 */
using Core.Contract.RequirementsChecker.Operations;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class SetupInstallerResult : OperationResult<SetupInstallerInput>
	{
		public SetupInstallerResult(SetupInstallerInput input, OperationProgress progress) : base(input, progress)
		{
		}
	}
}
