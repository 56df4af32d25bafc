/*
 * Declares a map visual whose feature layer can be grouped by column values, by value ranges, by
 * filter expressions or by scripts, and optionally split into sectors. It extends IMapVisual, so
 * each filterable item also has an id, an extent and visibility, and must be disposable.
 * CreateFilterGroups and CreateScriptGroups take an existing list and return a list of the same
 * type. CreateValueGroups and CreateRangeGroups instead return arrays built from a single column.
 */
using System.Collections.ObjectModel;
using Core.Common.Enumerations;
using Core.Contract.Sector;
using ThinkGeo.Core;

namespace Core.Contract.Interfaces
{
    public interface IFilterable : IMapVisual
    {
        FeatureLayer FeatureLayer { get; }

        FilterType FilterType { get; set; }

        ObservableCollection<Sector.Sector> Sectors { get; set; }

        bool HasSectors { get; }

        string TableName { get; }

        Column Column { get; set; }

        Collection<Column> Columns { get; set; }

        string[] SelectColumns { get; }

        ValueFilter[] CreateValueGroups(Column column);

        RangeFilter[] CreateRangeGroups(Column column, int factor);

        System.Collections.Generic.List<FilterFilter> CreateFilterGroups(System.Collections.Generic.List<FilterFilter> filterList, Column column, string filterOperator, string value);

        System.Collections.Generic.List<ScriptFilter> CreateScriptGroups(System.Collections.Generic.List<ScriptFilter> scriptList, string script);
    }
}
