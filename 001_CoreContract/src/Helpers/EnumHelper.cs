/*
 * Lists every declared value of an enum type as a typed sequence, read through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Contract.Helpers
{
    public static class EnumHelper<TEnum> where TEnum : Enum
    {
        public static IEnumerable<TEnum> GetValues()
        {
            return typeof(TEnum).GetEnumValues().OfType<TEnum>();
        }
    }
}
