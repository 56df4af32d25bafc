// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System;

namespace GTFS.Entities
{
    /// <summary>
    /// Names the text file of the feed that holds the rows of an entity (e.g. "stops.txt").
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GTFSFileAttribute : Attribute
    {
        public GTFSFileAttribute(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    /// <summary>
    /// Names the column of the feed file that holds a property (e.g. "stop_id").
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GTFSFieldAttribute : Attribute
    {
        public GTFSFieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
