namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// Drawn features (points and polygons) to turn into an origin/destination point set: the
    /// name of the set and the spacing of the points generated inside polygons.
    /// </summary>
    public class AddODFromDrawingFeaturesArgs : BaseArgs
    {
        public AddODFromDrawingFeaturesArgs()
        {
        }

        public AddODFromDrawingFeaturesArgs(FeatureCollection drawingFeatures, string name, int distance, int internalProjection, int externalProjection)
        {
            DrawingFeatures = drawingFeatures;
            Name = name;
            Distance = distance;
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
        }

        public FeatureCollection DrawingFeatures { get; set; }

        public string Name { get; set; }

        public int Distance { get; set; }
    }
}
