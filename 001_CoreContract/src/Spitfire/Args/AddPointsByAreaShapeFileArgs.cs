namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// An area shapefile to fill with origin/destination points: the file, the name of the new
    /// point set and the spacing of the points inside each area.
    /// </summary>
    public class AddPointsByAreaShapeFileArgs : BaseArgs
    {
        public AddPointsByAreaShapeFileArgs()
        {
        }

        public AddPointsByAreaShapeFileArgs(string fileAddress, string name, int distance, int internalProjection, int externalProjection)
        {
            FileAddress = fileAddress;
            Name = name;
            Distance = distance;
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
        }

        public string FileAddress { get; set; }

        public string Name { get; set; }

        public int Distance { get; set; }
    }
}
