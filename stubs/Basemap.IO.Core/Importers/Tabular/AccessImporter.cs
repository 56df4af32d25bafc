// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Data;
using Basemap.IO.Contract;

namespace Basemap.IO.Core.Importers.Tabular
{
    /// <summary>Reads the tables of a (password-protected) Access database.</summary>
    [Serializable]
    public class AccessImporter : ImporterBase
    {
        private readonly OLEDDataReader _reader;

        public AccessImporter(string path, string password, AccessReaderEngine engine)
            : base(path)
        {
            _reader = new AccessOLEDBDataREader(path, engine, string.Empty, password);
        }

        public override List<string> GetDataHoldersNames() => _reader.GetDataHoldersNames();

        public override IEnumerable<string> GetColumnsNames(string dataHolderName) => _reader.GetColumnsNames(dataHolderName);

        public override DataTable GetRows(string dataHolderName, int numberOfRows = -1) => _reader.GetRows(dataHolderName, numberOfRows);

        public override int GetRowsCount(string dataHolderName) => _reader.GetRowsCount(dataHolderName);

        public DataTable ExcuteSelectQuery(string query) => _reader.ExecuteQuery(query);

        public int ExecuteScalar(string query) => _reader.ExecuteScalar(query);
    }

    /// <summary>Runs SQL against a DBF file (table name: the file name, e.g. [roads.dbf]).</summary>
    [Serializable]
    public class DBFImporter : ImporterBase
    {
        private readonly OLEDDataReader _reader;

        public DBFImporter(string dbfFile, AccessReaderEngine engine)
            : base(dbfFile)
        {
            _reader = new OLEDDataReader(dbfFile, engine, string.Empty, string.Empty);
        }

        public override List<string> GetDataHoldersNames() => _reader.GetDataHoldersNames();

        public override IEnumerable<string> GetColumnsNames(string dataHolderName) => _reader.GetColumnsNames(dataHolderName);

        public override DataTable GetRows(string dataHolderName, int numberOfRows = -1) => _reader.GetRows(dataHolderName, numberOfRows);

        public DataTable ExcuteSelectQuery(string query) => _reader.ExecuteQuery(query);

        public int ExecuteScalar(string query) => _reader.ExecuteScalar(query);
    }
}
