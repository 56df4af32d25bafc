// Replacement for the DateTimeProviders library, written for this project from its callers.
using System;

namespace DateTimeProviders
{
    /// <summary>
    /// The clock of the static <see cref="DateTime"/> members: the system time.
    /// </summary>
    public class StaticDateTimeProvider : IDateTimeProvider
    {
        public DateTime Now => DateTime.Now;

        public DateTime UtcNow => DateTime.UtcNow;

        public DateTime Today => DateTime.Today;
    }
}
