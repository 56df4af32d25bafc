/*
 * Extraction result whose file list starts empty, so extracted paths can be added without a null
 * check.
 */
using System.Collections.Generic;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class UnzipResult : OperationResult<UnzipInput>
	{
		public UnzipResult(UnzipInput input, OperationProgress progress) : base(input, progress)
		{
			UnzippedFiles = new List<string>();
		}
		public List<string> UnzippedFiles { get; set; }
	}
}
