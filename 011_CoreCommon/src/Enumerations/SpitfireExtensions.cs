namespace Core.Common.Enumerations
{
    /// <summary>
    /// Kinds of project data that can be listed and copied between projects.
    /// </summary>
    public enum SpitfireExtensions
    {
        Origin,
        Destination,
        RoadNetwork,
        Census,
        PTComfort,
        Gnaf,
        Precincts,
        Locator,
        OpenStreetMap,
        DemographicResult
    }
}
