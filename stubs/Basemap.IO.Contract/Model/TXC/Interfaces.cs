// Replacement for the Basemap.IO library, written for this project from its callers and the TransXChange schema element names.
using System;
using System.Collections.Generic;

namespace Basemap.IO.Contract.Model.TXC.Interfaces
{
    /// <summary>Reads the header facts of a TransXChange file without converting it.</summary>
    public interface ITxcMetaDataReader
    {
        TxcMetaData Read(string fileName);
    }

    /// <summary>Finds the references (…Ref elements) of a TransXChange file that name nothing defined in it.</summary>
    public interface ITxcReferencesChecker
    {
        /// <summary>One message per broken reference; empty when all resolve.</summary>
        IList<string> Check(string fileName);
    }

    public class TxcMetaData
    {
        public string FileName { get; set; }
        public string SchemaVersion { get; set; }
        public string Modification { get; set; }
        public int RevisionNumber { get; set; }
        public DateTime? CreationDateTime { get; set; }
        public DateTime? ModificationDateTime { get; set; }
        public List<string> OperatorCodes { get; set; } = new List<string>();
        public List<string> ServiceCodes { get; set; } = new List<string>();
        public List<string> LineNames { get; set; } = new List<string>();
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int NumberOfVehicleJourneys { get; set; }
    }
}
