/*
 * Pairs an operation's input with its progress object. The protected constructor limits creation
 * to subclasses, and ToString returns the progress message, or null when there is no progress.
 */
using System;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class OperationResult<TInput>
		where TInput : OperationInput
	{
		protected OperationResult(TInput input, OperationProgress progress)
		{
			Input = input;
			Progress = progress;
		}

		public TInput Input { get; set; }
		public OperationProgress Progress { get; set; }

		public override string ToString()
		{
			return Progress?.ToString();
		}
	}
}
