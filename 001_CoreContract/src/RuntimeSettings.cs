/*
 * One static, process-wide AccessReaderEngine choice, defaulting to UCanAccess.
 */
using Basemap.IO.Contract;

namespace Core.Contract
{
    public class RuntimeSettings
    {
        public static AccessReaderEngine AccessReaderEngine { get; set; } = AccessReaderEngine.UCanAccess;
    }
}
