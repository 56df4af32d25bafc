/*
 * Exposes a TAB file as a read-only vector source whose features are drawn with the styles
 * embedded in the file. The geometry type is derived from the shape that TabFileHelper.GetFdoType
 * returns for the layer and the current extent. Value and range grouping are not supported and
 * throw.
 */
using System;
using System.IO;
using Core.Common.Enumerations;
using Core.Contract.Helpers;
using Core.Contract.Interfaces;
using Core.Contract.Params;
using Core.Contract.Properties;
using Core.Contract.Sector;
using ThinkGeo.Core;

namespace Core.Contract.Sources
{
    [Serializable]
    public class TabVectorSource : VectorSource, IFileSource
    {
        #region Fields

        private readonly string _filePath;

        #endregion

        #region Constructors

        public TabVectorSource(string filePath, ProjectionArgs projectionArgs)
            : base(projectionArgs)
        {
            DisplayName = Path.GetFileNameWithoutExtension(filePath);
            _filePath = filePath;

            // _filePath is assigned before this call, so the path is already available during
            // initialisation.
            base.Initialise();
        }

        #endregion

        #region VectorSource Members

        public override VectorType GetVectorType()
        {
            // Points, lines and areas map to their vector types; any other result, including null,
            // gives None.
            var baseSchape = TabFileHelper.GetFdoType(FeatureLayer, Extent);

            if (baseSchape is PointBaseShape)
            {
                return VectorType.Point;
            }

            if (baseSchape is LineBaseShape)
            {
                return VectorType.Line;
            }

            if (baseSchape is AreaBaseShape)
            {
                return VectorType.Area;
            }

            return VectorType.None;
        }

        public override ValueFilter[] CreateValueGroups(Sector.Column column)
        {
            // Value groups are not available for this source, so callers must not request them.
            throw new NotSupportedException();
        }

        public override RangeFilter[] CreateRangeGroups(Sector.Column column, int factor)
        {
            throw new NotSupportedException();
        }

        public override FeatureLayer CreateFeatureLayer()
        {
            // The file is always opened read-only, whatever access callers might want.
            var featureLayer = TabFileHelper.Load(_filePath, FileAccess.Read);
            // Embedded styling draws features with the styles stored in the file rather than with
            // styles set on the layer.
            featureLayer.StylingType = TabStylingType.EmbeddedStyling;
            featureLayer.MaxRecordsToDraw = Settings.Default.MaxRecordsToDraw;
            return featureLayer;
        }

        public string[] Files => new[] {_filePath};

        #endregion
    } // end of class TabVectorSource
} // end of namespace Core.Contract.Sources
