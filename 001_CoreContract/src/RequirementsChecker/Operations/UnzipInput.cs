/*
 * Holds the archive path, an optional password and the target folder for an extraction.
 */
namespace Core.Contract.RequirementsChecker.Operations
{
	public class UnzipInput : OperationInput
	{
		public string DestinationDirectory { get; set; }

		public string Password { get; set; }

		public string SourceFilePath { get; set; }
	}
}
