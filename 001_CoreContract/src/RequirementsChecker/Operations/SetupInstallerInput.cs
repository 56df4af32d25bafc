/*
 * Holds an installer run's category label, installer path and process start settings.
 */
using System.Diagnostics;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class SetupInstallerInput : OperationInput
	{
		public string Category { get; set; }
		public string FilePath { get; set; }
		public ProcessStartInfo ProcessStartInfo { get; set; }
	}
}
