// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using Basemap.IO.Contract;

namespace Basemap.IO.Core.Importers.Tabular
{
    /// <summary>
    /// Reads a file through OLE DB (Jet 4.0 or ACE 12.0). This base reads DBF files (the folder is the
    /// database, the file a table) and any other file the provider opens directly.
    /// </summary>
    [Serializable]
    public class OLEDDataReader : ImporterBase
    {
        public OLEDDataReader(string file, AccessReaderEngine engine, string extendedProperties, string password)
            : base(file)
        {
            Engine = engine;
            OledbConnection = new OleDbConnection(BuildConnectionString(file, engine, extendedProperties, password));
        }

        public AccessReaderEngine Engine { get; }

        /// <summary>The connection used by every query; its ConnectionString may be replaced.</summary>
        public OleDbConnection OledbConnection { get; }

        /// <summary>The OLE DB provider of an engine (UCanAccess has none and uses ACE).</summary>
        public static string GetProvider(AccessReaderEngine engine)
        {
            return engine == AccessReaderEngine.OLEDBv4 ? "Microsoft.Jet.OLEDB.4.0" : "Microsoft.ACE.OLEDB.12.0";
        }

        protected virtual string BuildConnectionString(string file, AccessReaderEngine engine, string extendedProperties, string password)
        {
            var builder = new OleDbConnectionStringBuilder { Provider = GetProvider(engine) };
            if (string.Equals(Path.GetExtension(file), ".dbf", StringComparison.OrdinalIgnoreCase))
            {
                builder.DataSource = Path.GetDirectoryName(Path.GetFullPath(file));
                builder["Extended Properties"] = string.IsNullOrEmpty(extendedProperties) ? "dBASE IV" : extendedProperties;
            }
            else
            {
                builder.DataSource = file;
                if (!string.IsNullOrEmpty(extendedProperties))
                {
                    builder["Extended Properties"] = extendedProperties;
                }
            }

            if (!string.IsNullOrEmpty(password))
            {
                builder["Jet OLEDB:Database Password"] = password;
            }

            return builder.ConnectionString;
        }

        public DataTable ExecuteQuery(string query)
        {
            var table = new DataTable();
            Run(() =>
            {
                using (var adapter = new OleDbDataAdapter(query, OledbConnection))
                {
                    adapter.Fill(table);
                }
            });
            return table;
        }

        public int ExecuteScalar(string query)
        {
            object value = null;
            Run(() =>
            {
                using (var command = new OleDbCommand(query, OledbConnection))
                {
                    value = command.ExecuteScalar();
                }
            });
            return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
        }

        public override List<string> GetDataHoldersNames()
        {
            if (string.Equals(Path.GetExtension(Filename), ".dbf", StringComparison.OrdinalIgnoreCase))
            {
                return new List<string> { Path.GetFileName(Filename) };
            }

            var names = new List<string>();
            Run(() =>
            {
                var schema = OledbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                foreach (DataRow row in schema.Rows)
                {
                    names.Add(row["TABLE_NAME"].ToString());
                }
            });
            return names;
        }

        /// <summary>Columns of a table, or of the result of a SELECT query.</summary>
        public override IEnumerable<string> GetColumnsNames(string tableOrQuery)
        {
            var query = tableOrQuery.TrimStart().StartsWith("select", StringComparison.OrdinalIgnoreCase)
                ? tableOrQuery
                : "SELECT * FROM [" + tableOrQuery + "]";
            var names = new List<string>();
            Run(() =>
            {
                using (var command = new OleDbCommand(query, OledbConnection))
                using (var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                {
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        names.Add(reader.GetName(i));
                    }
                }
            });
            return names;
        }

        public override DataTable GetRows(string dataHolderName, int numberOfRows = -1)
        {
            var top = numberOfRows >= 0 ? "TOP " + numberOfRows + " " : string.Empty;
            return ExecuteQuery("SELECT " + top + "* FROM [" + dataHolderName + "]");
        }

        public override int GetRowsCount(string dataHolderName)
        {
            return ExecuteScalar("SELECT COUNT(*) FROM [" + dataHolderName + "]");
        }

        /// <summary>Opens the connection for one action and closes it again.</summary>
        private void Run(Action action)
        {
            var wasOpen = OledbConnection.State == ConnectionState.Open;
            if (!wasOpen)
            {
                OledbConnection.Open();
            }

            try
            {
                action();
            }
            finally
            {
                if (!wasOpen)
                {
                    OledbConnection.Close();
                }
            }
        }
    }

    /// <summary>Excel workbook (.xls with Jet, .xlsx with ACE); each sheet is a table.</summary>
    [Serializable]
    public class ExcelOLEDBDataReader : OLEDDataReader
    {
        public ExcelOLEDBDataReader(string file, AccessReaderEngine engine, string extendedProperties, string password)
            : base(file, engine, extendedProperties, password)
        {
        }
    }

    /// <summary>Access database (.mdb, .accdb).</summary>
    [Serializable]
    public class AccessOLEDBDataREader : OLEDDataReader
    {
        public AccessOLEDBDataREader(string file, AccessReaderEngine engine, string extendedProperties, string password)
            : base(file, engine, extendedProperties, password)
        {
        }
    }

    /// <summary>CSV file through the text driver: the folder is the database, the file a table.</summary>
    [Serializable]
    public class CsvOLEDBDataReader : OLEDDataReader
    {
        public CsvOLEDBDataReader(string file, AccessReaderEngine engine, string extendedProperties, string password)
            : base(file, engine, extendedProperties, password)
        {
        }

        protected override string BuildConnectionString(string file, AccessReaderEngine engine, string extendedProperties, string password)
        {
            var builder = new OleDbConnectionStringBuilder
            {
                Provider = GetProvider(engine),
                DataSource = Path.GetDirectoryName(Path.GetFullPath(file))
            };
            builder["Extended Properties"] = string.IsNullOrEmpty(extendedProperties) ? "text;HDR=YES;FMT=Delimited" : extendedProperties;
            return builder.ConnectionString;
        }

        public override List<string> GetDataHoldersNames()
        {
            return new List<string> { Path.GetFileName(Filename) };
        }
    }
}
