// Replacement for the DateTimeProviders library, written for this project from its callers.
using System;

namespace DateTimeProviders
{
    /// <summary>
    /// A clock that consumers ask for the current time, so that the time source can be swapped.
    /// </summary>
    public interface IDateTimeProvider
    {
        /// <summary>The current local time.</summary>
        DateTime Now { get; }

        /// <summary>The current UTC time.</summary>
        DateTime UtcNow { get; }

        /// <summary>The current local date, without time.</summary>
        DateTime Today { get; }
    }
}
