namespace Core.Contract.RequirementsChecker.Operations
{
    /// <summary>
    /// Values are explicit, so stored or compared numbers stay stable; every failure state is
    /// numbered above Completed. The other names the checkers and installers use are aliases.
    /// </summary>
    public enum OperationState
    {
        None = 0, Started = 1, Completed = 2, FailedByCancellationRequested = 3, FailedByExceptionOccurred = 4,
        FailedByServiceDisposed = 5, FailedByInvalidInput = 6, FailedByInternalFailure = 7,
        Failed = 8, TerminatedBySystem = 9, Warning = 10,
        Ready = None, Running = Started, Ended = Completed, Cancelled = FailedByCancellationRequested,
        UnExpectedFailureOccurred = FailedByExceptionOccurred, Faulted = FailedByExceptionOccurred,
        InternalFailureOccurred = FailedByInternalFailure, WarningOccurred = Warning
    }
}
