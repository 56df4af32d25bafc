/*
 * Shared base for operations, with an environment service, a progress command, a history list and
 * a logging call.
 */
using Prism.Commands;

using System.Collections.Generic;

namespace Core.Contract.RequirementsChecker.Operations
{
    public interface IOperationBase
    {
        IEnvironmentService EnvironmentService { get; set; }

        /// <summary>
        /// A Prism DelegateCommand&lt;OperationProgress&gt;, settable, so the owner can replace the
        /// progress handler.
        /// </summary>
        DelegateCommand<OperationProgress> ProgressChangedCommand { get; set; }

        /// <summary>
        /// Read-only property, but the List itself stays mutable by callers.
        /// </summary>
        List<string> History { get; }

        void LogServiceHistory(string serviceName, OperationProgress log);
    }
}
