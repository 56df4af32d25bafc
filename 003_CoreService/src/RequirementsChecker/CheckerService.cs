/*
 * Serves as the base class for each prerequisite checker. It holds the progress, status, name and
 * description that derived checks update while they run, and it supplies an always-passing Check
 * that subclasses override. Derived constructors run this one first, so the file and message
 * services are resolved from the container and progress starts as a ready 100-step operation with
 * nothing done.
 */
using Core.Contract.Data.IO;
using Core.Contract.Interfaces.Mvvm;
using Core.Contract.RequirementsChecker;
using Core.Contract.RequirementsChecker.Operations;
using Core.Service.RequirementsChecker.Operations;

namespace Core.Service.RequirementsChecker
{
    public class CheckerService : OperationBase, ICheckerService
    {
        protected IDisplayMessageService DisplayMessageService
        {
            get;
        }

        private OperationProgress _checkerProgress;
        public OperationProgress CheckerProgress
        {
            get => _checkerProgress;
            // These protected setters route through SetProperty, so only a checker itself changes
            // the values.
            protected set => SetProperty(ref _checkerProgress, value);
        }
        private CheckerStatus _checkerStatus;

        public CheckerStatus CheckerStatus
        {
            get => _checkerStatus;
            protected set => SetProperty(ref _checkerStatus, value);
        }

        public string Name { get; set; }

        private string _description;
        public string Description
        {
            get => _description;
            protected set => SetProperty(ref _description, value);
        }

        public CheckerService()
        {
            FileService = DependencyInjectionService.Resolve<IFileService>();
            DisplayMessageService = DependencyInjectionService.Resolve<IDisplayMessageService>();

            CheckerStatus = CheckerStatus.Unknown;
            CheckerProgress = new OperationProgress(100, 0, "Ready to check", OperationState.Ready);
            Description = "Not provided";
        }

        /// <summary>
        /// The base check has nothing to verify and passes; each checker replaces it.
        /// </summary>
        public virtual bool Check()
        {
            return true;
        }


        /// <summary>
        /// Maps an operation state to a checker outcome. Warnings and cancellation count as
        /// failures, and Ready or any unlisted state becomes Unknown.
        /// </summary>
        protected CheckerStatus ToCheckerStatus(OperationState state)
        {
            switch (state)
            {
                case OperationState.Ready:
                    return CheckerStatus.Unknown;
                case OperationState.Started:
                    return CheckerStatus.InProgress;
                case OperationState.Completed:
                    return CheckerStatus.Success;
                case OperationState.UnExpectedFailureOccurred:
                case OperationState.InternalFailureOccurred:
                case OperationState.WarningOccurred:
                case OperationState.Cancelled:
                case OperationState.Failed:
                    return CheckerStatus.Failure;
                default:
                    return CheckerStatus.Unknown;
            }
        }
    }
}
