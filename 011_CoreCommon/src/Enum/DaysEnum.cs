using System;

namespace Core.Common.Enum
{
    /// <summary>
    /// Days a trip runs, one flag per day. Callers build a letter string from every nonzero member
    /// in value order, so the enum holds exactly the seven days besides none.
    /// </summary>
    [Flags]
    public enum DaysEnum
    {
        none = 0,
        Mon = 1,
        Tue = 2,
        Wed = 4,
        Thu = 8,
        Fri = 16,
        Sat = 32,
        Sun = 64
    }
}
