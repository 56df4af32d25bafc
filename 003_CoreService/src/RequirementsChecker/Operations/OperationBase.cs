/*
 * Provides shared progress reporting, input validation and logging for operation services. The
 * constructor resolves the injection service and, through it, the environment, file and directory
 * services, and creates one OperationProgress that every Report method delegates to. Each Report
 * method passes a callback that, when invoked, appends a level-tagged entry with the message and
 * the calling member, file and line to History, then executes ProgressChangedCommand if one is
 * set. The operations shown clear History at the start of each call, then validate input with
 * EnsureInputBeValid before reporting further progress.
 */
using Core.Common;
using Core.Common.Validators;
using Core.Contract;
using Core.Contract.DependencyInjection;
using Core.Contract.Data.IO;
using Core.Contract.RequirementsChecker.Operations;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FluentValidation.Results;
using static System.Linq.Enumerable;

namespace Core.Service.RequirementsChecker.Operations {
    public class OperationBase : BindableBase, IOperationBase {
        /// <summary>
        /// Level tags that prefix History entries; the exception overload that takes a message uses
        /// FATAL, the other failures use ERR.
        /// </summary>
        private const string ERR = "ERR";
        private const string FATAL = "FATAL";
        private const string WARN = "WARN";
        private const string INF = "INF";
        private const string COMPLETED = "COMPLETED";

        /// <summary>
        /// A null input yields a result with a single failure named "input", so IsValid is false
        /// without calling the validator; otherwise the validator decides.
        /// </summary>
        protected static ValidationResult EnsureInputBeValid<TInput>(TInput input, ValidatorBase<TInput> validator) where TInput : OperationInput {
            return input == null
                ? new ValidationResult { Errors = { new ValidationFailure(nameof(input), $"{nameof(input)} is null and not provided.") } }
                : validator.Validate(input);
        }

        /// <summary>
        /// The injection service must be resolved first because the other services are resolved
        /// through it.
        /// </summary>
        public OperationBase() {
            DependencyInjectionService = AutofacDependencyInjector.ResolveService<IDependencyInjectionService>();
            // Starts at zero progress with an empty message and the default state; every Report
            // method builds on this one instance.
            Progress = new OperationProgress(0d, 0d, "", default(OperationState), null, null);
            EnvironmentService = DependencyInjectionService.Resolve<IEnvironmentService>();
            FileService = DependencyInjectionService.Resolve<IFileService>();
            DirectoryService = DependencyInjectionService.Resolve<IDirectoryService>();
            History = new List<string>();
        }

        /// <summary>
        /// Gets the dependency injection service.
        /// </summary>
        protected IDependencyInjectionService DependencyInjectionService { get; }

        /// <summary>
        /// Gets the file service.
        /// </summary>
        protected IFileService FileService { get; set; }

        /// <summary>
        /// Gets the directory service.
        /// </summary>
        protected IDirectoryService DirectoryService { get; set; }

        /// <summary>
        /// Gets the progress of this operation.
        /// </summary>
        private OperationProgress Progress { get; }

        /// <summary>
        /// Gets or sets the environment service.
        /// </summary>
        public IEnvironmentService EnvironmentService { get; set; }

        /// <summary>
        /// Gets or sets the command to execute when there are changes to the <see cref="OperationProgress"/>.
        /// </summary>
        public DelegateCommand<OperationProgress> ProgressChangedCommand { get; set; }

        /// <summary>
        /// Shared log of every reported step and logged service result; it is not cleared here, so
        /// callers decide when it starts over.
        /// </summary>
        public List<string> History { get; }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// The caller-info parameters are filled at each call site, so the History entry names the
        /// member, file and line that reported the cancellation.
        /// </summary>
        protected OperationProgress ReportCancellationRequested([CallerMemberName]string callerName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0) {
            return Progress.ReportCancellationRequested(progress => {
                History.Add($"{WARN} - Cancellation Requested by the user -> '{callerFilePath}.{callerName}' at line {callerLineNumber}");
                ProgressChangedCommand?.Execute(progress);
            });
        }

        /// <summary>
        /// Logs under COMPLETED rather than a severity level, whatever the message says.
        /// </summary>
        protected OperationProgress ReportCompleted(string message, [CallerMemberName]string callerName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0) {
            return Progress.ReportCompleted(message, progress => {
                History.Add($"{COMPLETED} - {message} -> '{callerFilePath}.{callerName}' at line {callerLineNumber}");
                ProgressChangedCommand?.Execute(progress);
            });
        }

        protected OperationProgress ReportException(Exception failureException, [CallerMemberName]string callerName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0) {
            return Progress.ReportException(failureException, progress => {
                History.Add($"{ERR} - {failureException.GetString()} -> '{callerFilePath}.{callerName}' at line {callerLineNumber}");
                ProgressChangedCommand?.Execute(progress);
            });
        }

        /// <summary>
        /// Unlike the single-argument overload, this one tags the entry FATAL and writes the
        /// message before the exception text, separated by "||".
        /// </summary>
        protected OperationProgress ReportException(Exception failureException, string message, [CallerMemberName]string callerName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0) {
            return Progress.ReportException(failureException, message, progress => {
                History.Add($"{FATAL} - {message} || {failureException.GetString()} -> '{callerFilePath}.{callerName}' at line {callerLineNumber}");
                ProgressChangedCommand?.Execute(progress);
            });
        }

        protected OperationProgress ReportInternalFailureOccurred(string message, [CallerMemberName]string callerName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0) {
            return Progress.ReportInternalFailureOccurred(message, progress => {
                History.Add($"{ERR} - {message} -> '{callerFilePath}.{callerName}' at line {callerLineNumber}");
                ProgressChangedCommand?.Execute(progress);
            });
        }

        protected OperationProgress ReportInvalidInput(ValidationResult inputValidationResult, [CallerMemberName]string callerName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0) {
            return Progress.ReportInvalidInput(inputValidationResult, progress => {
                // Each error message is followed by "||", so errors "A" and "B" produce "ERR -
                // A||B|| -> ..." in History.
                History.Add($"{ERR} - {string.Join(string.Empty, inputValidationResult.Errors.Select(x => $"{x.ErrorMessage}||"))} -> '{callerFilePath}.{callerName}' at line {callerLineNumber}");
                ProgressChangedCommand?.Execute(progress);
            });
        }

        protected OperationProgress ReportProgress(string message, [CallerMemberName]string callerName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0) {
            return Progress.ReportProgress(message, progress => {
                History.Add($"{INF} - {message} -> '{callerFilePath}.{callerName}' at line {callerLineNumber}");
                ProgressChangedCommand?.Execute(progress);
            });
        }

        protected OperationProgress ReportProgress(double totalProgress, double currentProgress, string message, [CallerMemberName]string callerName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0) {
            return Progress.ReportProgress(totalProgress, currentProgress, message, progress => {
                // For example, the download service's call with total 100, current 42 and
                // "Downloading file..." logs "INF - Downloading file... <42|100> -> ..." followed
                // by its caller details.
                History.Add($"{INF} - {message} <{currentProgress}|{totalProgress}> -> '{callerFilePath}.{callerName}' at line {callerLineNumber}");
                ProgressChangedCommand?.Execute(progress);
            });
        }

        protected OperationProgress ReportStarted(double totalProgress, string message, [CallerMemberName]string callerName = null, [CallerFilePath]string callerFilePath = null, [CallerLineNumber]int callerLineNumber = 0) {
            return Progress.ReportStarted(totalProgress, message, progress => {
                // Only the total is logged here, in angle brackets, such as "<1>" for the
                // operations shown.
                History.Add($"{INF} - {message} <{totalProgress}> -> '{callerFilePath}.{callerName}' at line {callerLineNumber}");
                ProgressChangedCommand?.Execute(progress);
            });
        }

        /// <summary>
        /// Records another service's result in this History without touching Progress or
        /// ProgressChangedCommand; the exception text is appended after "||&gt;" only when
        /// FailureException is set.
        /// </summary>
        public void LogServiceHistory(string serviceName, OperationProgress log) {
            var message = $"{log.State} - {serviceName} -> '{log.Message}' " + (log.FailureException != null ? "||>" + log.FailureException.GetString() : "");
            History.Add(message);
        }
    }
}
