using System;
using System.ComponentModel;
using System.Reflection;

namespace Core.Common.Events
{
    public static class EventHelper
    {
        /// <summary>
        /// Detaches every handler from the object's events so that subscribers no longer keep it,
        /// or are kept by it, alive: field-like events of the object's class and its bases are
        /// cleared, and a component's event list is emptied.
        /// </summary>
        public static void RemoveAllEventHandlers(this object source)
        {
            if (source == null)
            {
                return;
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = source.GetType(); type != null; type = type.BaseType)
            {
                foreach (var eventInfo in type.GetEvents(flags))
                {
                    // A field-like event is backed by a delegate field of the same name.
                    var field = type.GetField(eventInfo.Name, flags);
                    if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(source, null);
                    }
                }
            }

            if (source is Component)
            {
                var eventsProperty = typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic);
                (eventsProperty?.GetValue(source, null) as EventHandlerList)?.Dispose();
            }
        }
    }
}
