/*
 * Maps a DayOfWeek to its single DaysEnum flag, for example Wednesday (3) to Wed (4); the
 * numberings differ, since DayOfWeek counts from Sunday as 0 while DaysEnum uses powers of two
 * from Monday. Any other value, such as a cast integer, gives none.
 */
using System;

namespace Core.Common.Enum
{
    public static class DaysEnumExtensions
    {
        public static DaysEnum ToDaysEnum(this DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    return DaysEnum.Mon;
                case DayOfWeek.Tuesday:
                    return DaysEnum.Tue;
                case DayOfWeek.Wednesday:
                    return DaysEnum.Wed;
                case DayOfWeek.Thursday:
                    return DaysEnum.Thu;
                case DayOfWeek.Friday:
                    return DaysEnum.Fri;
                case DayOfWeek.Saturday:
                    return DaysEnum.Sat;
                case DayOfWeek.Sunday:
                    return DaysEnum.Sun;
                default:
                    return DaysEnum.none;
            }
        }
    }
}
