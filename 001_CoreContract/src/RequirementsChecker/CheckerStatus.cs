/*
 * Defines checker states where each alias shares a value, such as Unknown with None.
 */
namespace Core.Contract.RequirementsChecker
{
    public enum CheckerStatus
    {
        None = 0,
        Running = 1,
        Completed = 2,
        Failed = 3,
        /// <summary>
        /// With duplicate values, Enum.ToString may return either name for the same number.
        /// </summary>
        Unknown = None,
        InProgress = Running,
        Success = Completed,
        Failure = Failed
    }
}
