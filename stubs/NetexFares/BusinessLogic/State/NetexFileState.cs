// Replacement for the NetexFares library, written for this project from its callers.

namespace NetexFares.BusinessLogic.State
{
    /// <summary>
    /// The state of a NeTEx fares file in an import.
    /// </summary>
    public enum NetexFileState
    {
        NotRead,
        Read,
        Failed
    }
}
