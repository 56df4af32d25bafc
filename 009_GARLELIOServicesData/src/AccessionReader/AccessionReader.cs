/*
 * Reads T records from an Access file opened by path and password, leaving the table layout to
 * subclasses. Read runs a fixed pipeline: CheckStructure must pass, then ReadTables loads
 * DataTables keyed by table name for the ids, and Convert maps them to T. The base versions of
 * these hooks throw NotImplementedException, so a subclass must override them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Basemap.IO.Core.Importers.Tabular;

using Core.Common.Enumerations;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.AccessionReader;

namespace GARLELIO.Services.Data.AccessionReader
{
    public abstract class AccessionReader<T> : IAccessionReader<T>
    {
        protected readonly AccessImporter AccessFileImporter;
        protected Dictionary<AccessionTableNames, IList<string>> ShouldHaveColumns;

        protected AccessionReader(string path, string password)
        {
            AccessFileImporter = new AccessImporter(path, password, Core.Contract.RuntimeSettings.AccessReaderEngine);
        }

        public IList<T> Read(IList<int> ids)
        {
            // The structure is checked before any table is read, so an invalid file fails with
            // CoreGenericException instead of returning partial data.
            if (!CheckStructure())
            {
                throw new CoreGenericException("Invalid Accession File.");
            }
            var tables = ReadTables(ids);
            return Convert(tables);
        }

        public virtual IList<T> ReadHeaders() => throw new NotImplementedException();

        protected virtual IDictionary<AccessionTableNames, DataTable> ReadTables(IList<int> ids) =>
            throw new NotImplementedException();

        protected virtual IList<T> Convert(IDictionary<AccessionTableNames, DataTable> tables) =>
            throw new NotImplementedException();

        protected virtual bool CheckStructure() => throw new NotImplementedException();

        protected void CheckHeaderExists()
        {
            // Throws when any AccessionTableNames member, matched by its enum name, is missing
            // from the file's data holder names; subclasses can call this from CheckStructure.
            if (Enum.GetValues(typeof(AccessionTableNames))
                .Cast<AccessionTableNames>()
                .Any(table => !AccessFileImporter.GetDataHoldersNames().Contains(table.ToString())))
            {
                throw new CoreGenericException("Invalid Accession File.");
            }
        }
    }
}
