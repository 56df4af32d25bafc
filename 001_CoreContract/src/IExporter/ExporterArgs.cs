/*
 * Event data for one export: the features to write, the target file path and the internal and
 * external projection codes. All four are set in the constructor and can still be changed
 * afterwards.
 */
using System;

namespace Core.Contract.IExporter
{
    public class ExporterArgs : EventArgs
    {
        public ExporterArgs(FeatureCollection features, String filePath, Int32 internalProjection, Int32 externalProjection)
        {
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
            Features = features;
            FilePath = filePath;
        }

        public Int32 ExternalProjection { get; set; }
        public Int32 InternalProjection { get; set; }
        public FeatureCollection Features { get; set; }
        public string FilePath { get; set; }
    }
}
