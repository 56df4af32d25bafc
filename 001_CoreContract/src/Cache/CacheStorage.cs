/*
 * Process-wide static slots for one stop contract and one map click point, shared by all code that
 * reads or sets them.
 */
using Core.Contract.Spitfire;

namespace Core.Contract.Cache
{
    using ThinkGeo.Core;

    public static class CacheStorage
    {
        public static StopContract StopContract { get; set; }

        public static PointShape MainWindowMapLastMouseClickPosition { get; set; }
    }
}
