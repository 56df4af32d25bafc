// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Basemap.IO.Core.Importers.Tabular
{
    /// <summary>A file read as one or more tables ("data holders").</summary>
    [Serializable]
    public abstract class ImporterBase
    {
        protected ImporterBase(string path)
        {
            Filename = path;
        }

        /// <summary>The file read.</summary>
        public string Filename { get; protected set; }

        /// <summary>Names of the tables (sheets, tables, or the file itself).</summary>
        public abstract List<string> GetDataHoldersNames();

        /// <summary>Rows of a table; numberOfRows -1 reads them all.</summary>
        public abstract DataTable GetRows(string dataHolderName, int numberOfRows = -1);

        public virtual int GetRowsCount(string dataHolderName)
        {
            return GetRows(dataHolderName).Rows.Count;
        }

        public virtual IEnumerable<string> GetColumnsNames(string dataHolderName)
        {
            var names = new List<string>();
            foreach (DataColumn column in GetRows(dataHolderName, 0).Columns)
            {
                names.Add(column.ColumnName);
            }

            return names;
        }
    }
}
