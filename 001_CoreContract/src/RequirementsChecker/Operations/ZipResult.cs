/*
 * Archive result that starts with an empty file list and exposes the output path from its input,
 * or null when no input is set.
 */
using System.Collections.Generic;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class ZipResult : OperationResult<ZipInput>
	{
		public ZipResult(ZipInput input, OperationProgress progress) : base(input, progress)
		{
			ZippedFiles = new List<string>();
		}
		public string ZipFilePath => Input?.ZipFilePath;
		public List<string> ZippedFiles { get; set; }
	}
}
