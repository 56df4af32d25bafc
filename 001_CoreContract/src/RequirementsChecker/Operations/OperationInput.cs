namespace Core.Contract.RequirementsChecker.Operations
{
    /// <summary>
    ///     Defines the <see cref="OperationInput" />.
    /// </summary>
    public class OperationInput
    {
    }
}
