/*
 * Declares saving a map visual or a feature collection in a given projection. Progress is reported
 * through the SavingFeatures event.
 */
using System;

namespace Core.Contract.Interfaces
{
    public interface IVectorSourceService
    {
        void SaveVectorSource(IMapVisual SelectedMapVisual, int projection, bool onlyVisible, string filepath = "");

        void SaveFeatures(FeatureCollection features, int projection, string defaultFileName = "", bool canSaveAsCsv = true);

        event EventHandler<ProgressInfo> SavingFeatures;
    }
}
