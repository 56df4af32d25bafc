/*
 * Exports map features to a shapefile or comma-separated text file, either to a path chosen in a
 * save dialog or to a given path. SaveVectorSource gathers features from a vector source or a
 * sector, and SaveFeatures asks for a path. SaveFeaturesToFile picks an exporter by extension,
 * runs it and then raises SavingFeatures with that exporter.
 */
namespace Core.Service
{
    using System;
    using System.IO;
    using System.Linq;
    using Core.Common;
    using Core.Common.Enumerations;
    using Core.Contract;
    using Core.Contract.Interfaces;
    using Core.Contract.Interfaces.Mvvm;
    using Core.Contract.Sector;
    using Core.Contract.Sources;
    using Core.Service.Exporters;
    using ThinkGeo.Core;

    /// <summary>
    /// Service for handling operations to the Sources
    /// </summary>
    public class VectorSourceService : BaseService, IVectorSourceService
    {
        private IDialogService _dialogService;

        public VectorSourceService()
        {
            _dialogService = AutofacDependencyInjector.ResolveService<IDialogService>();
        }

        public event EventHandler<ProgressInfo> SavingFeatures;

        protected virtual void OnSavingFeatures(ProgressInfo e)
        {
            SavingFeatures?.Invoke(this, e);
        }

        public void SaveFeatures(FeatureCollection features, int projection, string defaultFileName = "",
            bool canSaveAsCsv = true)
        {
            // Shapefile is always offered, and CSV is added only when allowed, giving "Shape File
            // (*.shp)|*.shp|CSV File|*.csv".
            _dialogService.Filter = "Shape File (*.shp)|*.shp";
            _dialogService.Filter += canSaveAsCsv ? "|CSV File|*.csv" : "";

            var savePath = _dialogService.Save(defaultFileName, "Save a ShapeFile", true);

            SaveFeaturesToFile(features, projection, savePath);
        }

        public void SaveFeaturesToFile(FeatureCollection features, int projection, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            var extension = Path.GetExtension(path);
            // Paths with no extension are ignored as well, so nothing is written and no event is
            // raised.
            if (string.IsNullOrEmpty(extension))
            {
                return;
            }

            var ext = extension.ToLower();
            IExporter exporter;
            var exportParameters = new Contract.IExporter.ExporterArgs(features, path, projection,
                _dialogService.Projection);
            // Only ".csv" selects the text exporter; every other extension goes to the shapefile
            // exporter.
            if (ext == ".csv")
            {
                exporter = new TextFileExporter(TextDelimeter.Comma);
            }
            else
            {
                exporter = new ShapeFileExporter();
            }

            exporter.Export(exportParameters);
            // The event fires after Export has returned, and its message names shapefile even when
            // CSV was written.
            OnSavingFeatures(new ProgressInfo { DataProcessor = exporter, Title = "Saving", Message = "Saving as ShapeFile" });
        }

        /// <summary>
        /// Saves the vector source data to shapefile.
        /// </summary>
        public void SaveVectorSource(IMapVisual SelectedMapVisual, int projection, bool onlyVisible,
            string filepath = "")
        {
            var filename = "";
            FeatureCollection fillTraffic = null;

            if (SelectedMapVisual is VectorSource vs)
            {
                // Spaces become underscores, so "Bus Stops" is suggested as "Bus_Stops".
                filename = vs.DisplayName.Replace(" ", "_");
                // With onlyVisible set, only visible sectors are exported. The first sector's
                // collection becomes the result, later ones are appended to it, and the feature
                // layer stays open for the whole loop.
                if (onlyVisible && vs.HasSectors)
                {
                    vs.FeatureLayer.Open();
                    foreach (var zip in vs.Sectors.Where(x => x.IsVisible))
                    {
                        var features = zip.GetAllFeatures();
                        if (fillTraffic == null)
                        {
                            fillTraffic = features;
                        }
                        else
                        {
                            fillTraffic.AddFeatures(features);
                        }
                    }

                    vs.FeatureLayer.Close();
                }
                else
                {
                    fillTraffic = vs.GetAllFeatures();
                }
            }
            else//it is a sector instead
            {
                // A visual that is neither a vector source nor a sector leaves the features null
                // and the suggested file name empty.
                if (SelectedMapVisual is Core.Contract.Sector.Sector sector)
                {
                    fillTraffic = sector.GetAllFeatures();
                    filename = sector.DisplayName.Replace(" ", "_");
                }
            }

            if (string.IsNullOrEmpty(filepath))
            {
                SaveFeatures(fillTraffic, projection, filename);//filename is appended
            }
            else
            {
                SaveFeaturesToFile(fillTraffic, projection, filepath);
            }
        }
    }
}
