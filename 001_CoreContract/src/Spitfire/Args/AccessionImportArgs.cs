using System.Collections.Generic;
using Core.Contract.Spitfire.DataTransferObjects;

namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// An Accession database to import from: its file, its password and the headers (id and name)
    /// chosen for import.
    /// </summary>
    public class AccessionImportArgs : BaseArgs
    {
        public string SelectedFilePath { get; set; }

        public string Password { get; set; }

        public IList<HeaderDto> Headers { get; set; } = new List<HeaderDto>();
    }
}
