/*
 * Declares one export call that writes a list of fare header models to the file at the given path.
 */
using Core.Contract.Spitfire.Fares;

using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire.Fares
{
    public interface IExportFareToExcel
    {
        void ExportToExcel(string filePath, IList<FareHeaderModel> fareHeaderModels);
    }
}
