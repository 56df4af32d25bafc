/*
 * Tracks the state, counter and message of a long-running operation and raises change
 * notifications so bound views refresh. A caller creates one instance and then calls the Report
 * methods. Each of them changes the instance in place, passes it to an optional callback and
 * returns it for chaining. ReportStarted and both ReportProgress overloads move the counter
 * without ending the run. The other Report methods set a final state and move CurrentProgress to
 * TotalProgress. Every Report method builds Message through GetMessageTemplate, which also keeps
 * the caller's own text in RawMessage.
 */
using Core.Common;
using FluentValidation.Results;
using Prism.Mvvm;
using System;

namespace Core.Contract.RequirementsChecker.Operations
{
	public class OperationProgress : BindableBase
	{
		/// <summary>
		/// These are the fixed texts used by ReportCancellationRequested and ReportInvalidInput;
		/// the stored Message wraps them in the state and counter prefix.
		/// </summary>
		public const string CancellationRequestMessage = "Could not complete operation, cancellation requested.";
		public const string InvalidInputMessage = "Could not complete operation, input is not valid.";
		private double _currentProgress;
		private Exception _failureException;
		private ValidationResult _inputValidationResult;
		private string _message;
		private string _rawMessage;
		private OperationState _state;
		private double _totalProgress;

		public OperationProgress(double totalProgress, double currentProgress, string message, OperationState state, Exception failureException = null, ValidationResult inputValidationResult = null)
		{
			TotalProgress = totalProgress;
			CurrentProgress = currentProgress;
			Message = message;
			State = state;
			InputValidationResult = inputValidationResult;
			FailureException = failureException;
		}

		public bool Completed => State == OperationState.Completed;

		public bool HasFailure => State == OperationState.FailedByExceptionOccurred;

		public bool HasValidInput => InputValidationResult == null || InputValidationResult.IsValid;

		public double CurrentProgress
		{
			get
			{
				return _currentProgress;
			}
			protected set
			{
				// Each setter returns early on an equal value before calling SetProperty. Only the
				// State and InputValidationResult setters also raise notifications for the
				// read-only flags computed from them.
				if (_currentProgress == value)
				{
					return;
				}
				SetProperty(ref _currentProgress, value);
			}
		}

		public Exception FailureException
		{
			get
			{
				return _failureException;
			}
			set
			{
				if (Equals(_failureException, value))
				{
					return;
				}
				SetProperty(ref _failureException, value);
			}
		}

		public ValidationResult InputValidationResult
		{
			get
			{
				return _inputValidationResult;
			}
			protected set
			{
				if (Equals(_inputValidationResult, value))
				{
					return;
				}
				SetProperty(ref _inputValidationResult, value);
				// HasValidInput is computed from this value, so its change notification has to be
				// raised by hand.
				OnPropertyChanged(nameof(HasValidInput));
			}
		}

		public string Message
		{
			get
			{
				return _message;
			}
			protected set
			{
				if (string.Equals(_message, value, StringComparison.Ordinal))
				{
					return;
				}
				SetProperty(ref _message, value);
			}
		}

		public string RawMessage
		{
			get
			{
				return _rawMessage;
			}
			protected set
			{
				if (string.Equals(_rawMessage, value, StringComparison.Ordinal))
				{
					return;
				}
				SetProperty(ref _rawMessage, value);
			}
		}

		public OperationState State
		{
			get
			{
				return _state;
			}
			protected set
			{
				if (_state == value)
				{
					return;
				}
				SetProperty(ref _state, value);
				// Completed and HasFailure are both derived from State, so bound views need these
				// extra notifications to update.
				OnPropertyChanged(nameof(Completed));
				OnPropertyChanged(nameof(HasFailure));
			}
		}

		public double TotalProgress
		{
			get
			{
				return _totalProgress;
			}
			protected set
			{
				if (_totalProgress == value)
				{
					return;
				}
				SetProperty(ref _totalProgress, value);
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return Message;
		}

		public OperationProgress ReportCancellationRequested(Action<OperationProgress> onChanged)
		{
			// Each terminal Report method uses the same order: state first, so the message prefix
			// shows the new state, then the message, then the counter moved to TotalProgress, then
			// the callback.
			State = OperationState.FailedByCancellationRequested;
			Message = GetMessageTemplate(CancellationRequestMessage);
			CurrentProgress = TotalProgress;
			onChanged?.Invoke(this);
			return this;
		}

		public OperationProgress ReportCompleted(string message, Action<OperationProgress> onChanged)
		{
			State = OperationState.Completed;
			Message = GetMessageTemplate(message);
			CurrentProgress = TotalProgress;
			onChanged?.Invoke(this);
			return this;
		}

		public OperationProgress ReportDisposed(Action<OperationProgress> onChanged)
		{
			State = OperationState.FailedByServiceDisposed;
			Message = GetMessageTemplate("Operation disposed.");
			CurrentProgress = TotalProgress;
			onChanged?.Invoke(this);
			return this;
		}

		public OperationProgress ReportException(Exception failureException, Action<OperationProgress> onChanged)
		{
			// Passes an empty extra message, so the text begins directly with the exception type
			// name.
			return ReportException(failureException, "", onChanged);
		}

		public OperationProgress ReportException(Exception failureException, string message, Action<OperationProgress> onChanged)
		{
			State = OperationState.FailedByExceptionOccurred;
			FailureException = failureException;
			// Example: message "Install" with an InvalidOperationException whose message is "x"
			// gives "Install ->  InvalidOperationException  occurred -> x", then a new line, a tab
			// and the GetString text. A null exception leaves those pieces empty because every
			// access is null-conditional.
			Message = GetMessageTemplate((string.IsNullOrWhiteSpace(message) ? "" : message + " -> ") + " " + failureException?.GetType().Name + "  occurred -> " + failureException?.Message + " " + Environment.NewLine + "\t " + failureException?.GetString());
			CurrentProgress = TotalProgress;
			onChanged?.Invoke(this);
			return this;
		}

		public OperationProgress ReportInternalFailureOccurred(string message, Action<OperationProgress> onChanged)
		{
			State = OperationState.FailedByInternalFailure;
			Message = GetMessageTemplate(message);
			CurrentProgress = TotalProgress;
			onChanged?.Invoke(this);
			return this;
		}

		public OperationProgress ReportInvalidInput(ValidationResult inputValidationResult, Action<OperationProgress> onChanged)
		{
			State = OperationState.FailedByInvalidInput;
			InputValidationResult = inputValidationResult;
			Message = GetMessageTemplate(InvalidInputMessage);
			CurrentProgress = TotalProgress;
			onChanged?.Invoke(this);
			return this;
		}

		public OperationProgress ReportProgress(double totalProgress, double currentProgress, string message, Action<OperationProgress> onChanged)
		{
			// Both counters are set before the message is built, so the prefix shows the new
			// values; State is left unchanged.
			TotalProgress = totalProgress;
			CurrentProgress = currentProgress;
			Message = GetMessageTemplate(message);
			onChanged?.Invoke(this);
			return this;
		}

		public OperationProgress ReportProgress(string message, Action<OperationProgress> onChanged)
		{
			// Advances the counter by one step, but a counter already beyond TotalProgress is
			// pulled back to it instead. Example: with a total of 5, a current value of 2 becomes
			// 3.
			if (CurrentProgress > TotalProgress)
			{
				CurrentProgress = TotalProgress;
			}
			else
			{
				CurrentProgress += 1;
			}
			Message = GetMessageTemplate(message);
			onChanged?.Invoke(this);
			return this;
		}

		public OperationProgress ReportStarted(double totalProgress, string message, Action<OperationProgress> onChanged)
		{
			State = OperationState.Started;
			TotalProgress = totalProgress;
			// The counter starts at 1, so with totalProgress 5 the first message reads "State:
			// Started  | 1/5  | ...".
			CurrentProgress = 1;
			Message = GetMessageTemplate(message);
			onChanged?.Invoke(this);
			return this;
		}

		private string GetMessageTemplate(string message)
		{
			// Returns the text prefixed with the state and counter as they are at call time.
			// Example: state Started, 2 of 5 and "Copying" give "State: Started  | 2/5  |
			// Copying".
			RawMessage = message;
			return $"{nameof(State)}: {State}  | {CurrentProgress}/{TotalProgress}  | {message}";
		}
	}
}
