/*
 * Names the folder to archive, the file pattern and search depth, the output archive path and an
 * optional password.
 */
using System.IO;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class ZipInput : OperationInput
	{
		public string ZipFilePath { get; set; }

		public string Password { get; set; }

		public string SearchPattern { get; set; }

		public SearchOption SearchOption { get; set; }

		public string SourceDirectory { get; set; }
	}
}
